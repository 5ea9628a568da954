namespace BattleDefine
{
	/// <summary>
	/// 形状で判定する相手 (enemy_ai の shape_center の百の位)
	/// </summary>
	public enum SHAPE_TARGET_TO_TARGET
	{
		TO_TARGET = 0,	// ターゲットが入っているか
		TO_SELF,		// 自分が入っているか
	}
}
