namespace BattleDefine
{
	/// <summary>
	/// 攻撃の当たり判定の形状 (attack / move の shape_type の下4桁)
	/// 10000 以上は W サイドの印 (BattleShape)。
	/// ELEMENT_PROPER_DAMAGE_R ～ ELEMENT_DAMAGE_R は ELEMENT_DAMAGE_R からの差の絶対値が Element になる。
	/// 323, 223, 224 はデータの特殊値 (BattleAttackData) なので使わない。
	/// </summary>
	public enum ATTACK_SHAPE
	{
		ONLY_PARENT = 1,
		ATTACKER_EXTERN,
		EXTERN,
		EXTERN_OFFSET_POS,
		BULLET_THROWN,
		PARENT_THROWN,
		LINE_TO_MOVE_3D,
		YIN_YANG,

		FRONT_RECT = 100,
		TARGET_FRONT_RECT,
		ABS_RECT,

		CENTER_RECT = 200,
		TARGET_CENTER_RECT,
		CENTER_RECT3D,
		CENTER_RECTXZ,
		DEPTH_CENTER_RECT,

		CIRCLE = 300,
		TARGET_CIRCLE,
		CENTER_CIRCLE3D,
		TARGET_DOUGHNUT,

		FAN = 400,
		FAN_INPUT_AGNLE3D,

		ELEMENT_PROPER_DAMAGE_R = 900,
		ELEMENT_DAMAGE_R = ELEMENT_PROPER_DAMAGE_R + (int)Element.MU,
	}
}
