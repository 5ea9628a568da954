/// <summary>
/// 他の画面からクエスト画面へ戻る時のジャンプ状態 (SVO.QuestJumpState).
/// 1 ～ 6 はクエスト画面から開いた画面 (SQ_QuestPageCtrl.JUMP_STATE_FROM_*).
/// </summary>
public enum StateType
{
	NONE = 0,
	DAILYMISSION = 4,		// デイリーミッションから
}
