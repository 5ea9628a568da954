namespace BattleDefine
{
	/// <summary>
	/// 無敵判定 (motion の invalid)
	/// </summary>
	public enum INVALID_TYPE
	{
		NON = 0,								// 無敵なし
		ALL,									// 全て無効
		SA,										// スーパーアーマー (モーション)
		SUPER_ARMER,							// スーパーアーマー
		RAID_SUPER_ARMER,						// 割り込みとガードとブローを無効
		RAID_SUPER_ARMER_AND_FLYING,			// 割り込みとガードとブローを無効 + 浮遊
		UNAVAILABLE_SUPER_ARMER_AND_BLIND,		// スーパーアーマー無効 + 見えない
		FLYING,									// 浮遊
		FLYING_AND_ALL,							// 浮遊 + 全て無効
		AIR,									// 空中
		DOWN,									// ダウン
		DODGE,									// 回避
		THROWN,									// 投げられ中
		FORCE_GUARD,							// 強制ガード
		FORCE_GUARD_AND_FLYING,					// 強制ガード + 浮遊 (ダメージが返らない)
		FORCE_GUARD_NO_DAMAGE_RETURN,			// 強制ガード (ダメージが返らない)
		FRONT_GUARD,							// 前方ガード
		MUSASHI_GUARD,							// 前方ガード (武蔵)
	}
}
