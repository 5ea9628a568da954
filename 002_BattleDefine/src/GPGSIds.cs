/// <summary>
/// Holds seven achievement ID strings in a fixed order, exposed as one shared static array.
/// </summary>
public static class GPGSIds{

    public static readonly string[] achievements = {
        "YOUR_ACHIEVEMENT_ID_1",
        "YOUR_ACHIEVEMENT_ID_2",
        "YOUR_ACHIEVEMENT_ID_3",
        "YOUR_ACHIEVEMENT_ID_4",
        "YOUR_ACHIEVEMENT_ID_5",
        "YOUR_ACHIEVEMENT_ID_6",
        "YOUR_ACHIEVEMENT_ID_7"
    };
}
