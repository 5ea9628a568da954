/// <summary>
/// 並べ替えできるキャラ一覧の定義.
/// </summary>
public static class SortableCharaList
{
	/// <summary>
	/// 並べ替えの種類. 値は CharaSortVO の並べ替え番号 (SORT_KIND_*_INDEX) と同じ順.
	/// 入手順 (EXP_DOWN) とレア度順 (DEFAULT) はアイコンにレベルを出す.
	/// </summary>
	public enum SortType
	{
		LEVEL_DOWN = CharaSortVO.SORT_KIND_LEVEL_INDEX,
		HP_DOWN = CharaSortVO.SORT_KIND_HP_INDEX,
		ATTACK_DOWN = CharaSortVO.SORT_KIND_ATTACK_INDEX,
		DEFENSE_DOWN = CharaSortVO.SORT_KIND_DEFENSE_INDEX,
		TOTAL_DOWN = CharaSortVO.SORT_KIND_TOTAL_INDEX,
		LIMIT_OVER = CharaSortVO.SORT_KIND_LIMIT_OVER_INDEX,
		EXP_DOWN = CharaSortVO.SORT_KIND_GET_INDEX,
		TRUST_DOWN = CharaSortVO.SORT_KIND_TRUST_INDEX,
		DEFAULT = CharaSortVO.SORT_KIND_RARITY_INDEX,
	}
}
