/// <summary>
/// Three emote quality levels, numbered High=0, Low=1 and SuperLow=2.
/// </summary>
public enum EmoteQualityState {
    High,
    Low,
    SuperLow
};
