/// <summary>
/// デイリーミッションの達成状態.
/// </summary>
public enum eDailyMissionContentClearState
{
	UN_ATTAIN = 0,	// 未達成
	NOATTAIN = UN_ATTAIN,
	ATTAINED,		// 達成 (未受け取り)
	RECEIVED,		// 受け取り済み
}
