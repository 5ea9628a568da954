namespace BattleDefine
{
	/// <summary>
	/// 形状の向き (enemy_ai の shape_center の千の位)
	/// </summary>
	public enum SHAPE_SIGN
	{
		SELF_SIGN = 0,				// 自分の向き
		TARGET_SIGN,				// ターゲットの向き
		POS_SIGN,					// 位置関係の向き
		SELF_FORWARD_AND_BACK,		// 自分の前後
	}
}
