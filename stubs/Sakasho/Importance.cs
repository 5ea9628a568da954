// Stand-in for Importance (Sakasho SDK): the importance of an Android notification channel.
public enum Importance
{
    IMPORTANCE_NONE,
    IMPORTANCE_HIGH,
}
