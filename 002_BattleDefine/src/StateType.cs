/// <summary>
/// 他の画面からクエスト画面へ戻る時のジャンプ状態 (SVO.QuestJumpState).
/// 1 ～ 6 はクエストスキップの各段階.
/// </summary>
public enum StateType
{
	NONE = 0,
	DAILYMISSION = 7,		// デイリーミッションから
}
