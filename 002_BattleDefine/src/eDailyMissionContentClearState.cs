/// <summary>
/// デイリーミッションの達成状態.
/// </summary>
public enum eDailyMissionContentClearState
{
	UN_ATTAIN = 0,	// 未設定
	NOATTAIN,		// 未達成
	ATTAINED,		// 達成 (未受け取り)
	RECEIVED,		// 受け取り済み
}
