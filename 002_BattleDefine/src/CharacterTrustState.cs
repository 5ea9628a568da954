/// <summary>
/// キャラクターの絆状態
/// </summary>
public enum CharacterTrustState
{
    /// <summary>
    /// Starts at 1, so the default value 0 names no state.
    /// </summary>
    Normal	= 1,
    Like	= 2,
    Love	= 3,
}
