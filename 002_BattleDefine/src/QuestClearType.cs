/// <summary>
/// クエストのクリア状態.
/// </summary>
public enum QuestClearType
{
	NEW = 0,		// 未挑戦
	CLEARED,		// クリア済み
}
