namespace BattleDefine
{
	/// <summary>
	/// 敵ランクのカテゴリ
	/// CONDITION.HOSHITUKI_FATAL_COMMON からの差と同じ並び (BattleCharacterBase)。
	/// </summary>
	public enum ENEMY_RANK
	{
		COMMON = 0,		// ザコ
		ELITE,			// 精鋭
		BOSS,			// ボス
		SCENARIO_BOSS,	// シナリオ
		NAMED_BOSS,		// 名有
	}
}
