namespace BattleDefine
{
	/// <summary>
	/// 敵 AI のターゲットの選び方 (enemy_ai の target1～4、move の shape_type の5～6桁目)
	/// </summary>
	public enum ENEMY_AI_TARGET
	{
		NON = 0,
		NONE = NON,					// move データの 0 (LOW_RANGE として扱う)
		RANDOM,						// ランダム
		LOW_RANGE,					// 近い順
		HIGH_RANGE,					// 遠い順
		LOW_HP,						// HP の少ない順
		HIGH_HP,					// HP の多い順
		DAMAGE_TARGET,				// ダメージを与えた相手
		DAMAGE_TARGET_DUMMY,
		DAMAGE_TARGET_DOWN,
		DAMAGE_ROOT_PARENT_TARGET,
		DAMAGE_ROOT_PARENT_TARGET_DUMMY,
		DODGE_TARGET,				// 回避した相手
		GIMMICK_BLOCK_BOX,			// ブロックボックス

		// 回復できる仲間の HP 率未満 (130 からの差 * 10%)
		ANY_HEALABLE_ENEMY_HP_LESS_00 = 130,
		ANY_HEALABLE_ENEMY_HP_LESS_10,
		ANY_HEALABLE_ENEMY_HP_LESS_20,
		ANY_HEALABLE_ENEMY_HP_LESS_30,
		ANY_HEALABLE_ENEMY_HP_LESS_40,
		ANY_HEALABLE_ENEMY_HP_LESS_50,
		ANY_HEALABLE_ENEMY_HP_LESS_60,
		ANY_HEALABLE_ENEMY_HP_LESS_70,
		ANY_HEALABLE_ENEMY_HP_LESS_80,
		ANY_HEALABLE_ENEMY_HP_LESS_90,
	}
}
