namespace BattleDefine
{
	/// <summary>
	/// 陣形でのターゲットに対する向きのモーションの切り替え
	/// </summary>
	public enum ANIM_DIR_MODE_OFFSET
	{
		DIRECTLY_IN_FRONT = 0,	// 前
		FRONT,					// 鈍角
		SIDE,					// 横
		BACK,					// 鋭角
		TRUE_BACK,				// 後
	}
}
