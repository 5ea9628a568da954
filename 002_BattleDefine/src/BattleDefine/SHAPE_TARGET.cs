namespace BattleDefine
{
	/// <summary>
	/// 形状の中心にするもの (enemy_ai の shape_center の下2桁)
	/// </summary>
	public enum SHAPE_TARGET
	{
		SELF = 0,				// 自分
		SELF_Z0,				// 自分 (奥行き0)
		TARGET,					// ターゲット
		PLAYER,					// プレイヤー
		BOSS,					// ボス
		PLAYER_SYMBOL,			// プレイヤーのシンボル
		ENEMY_SYMBOL,			// 敵のシンボル
		MOTION_CENTER,			// モーションの中心
		BONE_MOVE_ANIM_CENTER,	// ボーン移動アニメの中心
	}
}
