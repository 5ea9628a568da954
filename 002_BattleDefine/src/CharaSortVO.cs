/*
 * Holds one character list's sort kind, sort order and three sets of filter flags, and copies them
 * between instances. The constructor turns every filter on: five element flags, two rarity flags
 * and one type flag per distinct description in the sort master. The master is read only when it
 * has finished loading. m_CharaFilterType and m_TypeFilter grow together, so the same index names
 * a type and switches it.
 */
using System.Collections.Generic;

/// <summary>
/// キャラ一覧の並び替え・絞り込みの設定。
/// </summary>
public class CharaSortVO
{
	// 並び替えの種類(CHARACTER_SORT_0～8の文言の順)
	public const int SORT_KIND_LEVEL_INDEX = 0;
	public const int SORT_KIND_HP_INDEX = 1;
	public const int SORT_KIND_ATTACK_INDEX = 2;
	public const int SORT_KIND_DEFENSE_INDEX = 3;
	public const int SORT_KIND_TOTAL_INDEX = 4;
	public const int SORT_KIND_LIMIT_OVER_INDEX = 5;
	public const int SORT_KIND_GET_INDEX = 6;
	public const int SORT_KIND_TRUST_INDEX = 7;
	public const int SORT_KIND_RARITY_INDEX = 8;
	/// <summary>
	/// The number of sort kinds above, one past the last index.
	/// </summary>
	public const int SORT_KIND_COUNT = 9;

	// 並び順(m_SortOrderMode。ボタンが入れる値はPlayerPrefsKey.SortOrder)
	public const int SORT_ORDER_ASCENDING_INDEX = 0;
	public const int SORT_ORDER_DESCENDING_INDEX = 1;

	/// <summary>
	/// 属性フィルターの並び(m_ElementFilterの添字)
	/// </summary>
	public enum eCharaSortElement
	{
		FILTER_ELEMENT_JIN = 0,
		FILTER_ELEMENT_GI,
		FILTER_ELEMENT_REI,
		FILTER_ELEMENT_CHI,
		FILTER_ELEMENT_SHIN,
	}

	/// <summary>
	/// 呼び出し元が固定する絞り込み。固定中はプレイヤーの選択より優先する。
	/// </summary>
	public class FixedSortFilter
	{
		public bool isElementFirter;
		public eCharaSortElement element;
		public bool isTypeFilter;
		public string type;
	}

	private const int RARITY_FILTER_COUNT = 2;

	public int m_SortKind = SORT_KIND_LEVEL_INDEX;
	public int m_SortOrderMode = SORT_ORDER_DESCENDING_INDEX;
	public List<bool> m_ElementFilter = new List<bool>();
	public List<bool> m_RarityFilter = new List<bool>();
	/// <summary>キャラタイプ名(m_TypeFilterと同じ並び)</summary>
	public List<string> m_CharaFilterType = new List<string>();
	public List<bool> m_TypeFilter = new List<bool>();
	public FixedSortFilter m_FixedSortFilter = new FixedSortFilter();

	/// <summary>
	/// 絞り込みはすべてON(一覧はどれかONの種類のキャラだけを出す)。タイプはマスターのもの(読込前は無し)。
	/// </summary>
	public CharaSortVO()
	{
		// The bound is FILTER_ELEMENT_SHIN inclusive, which gives one flag per enum value as long
		// as SHIN stays last.
		for (int i = 0; i <= (int)eCharaSortElement.FILTER_ELEMENT_SHIN; i++)
		{
			m_ElementFilter.Add(true);
		}
		for (int i = 0; i < RARITY_FILTER_COUNT; i++)
		{
			m_RarityFilter.Add(true);
		}
		if (!chara_sort_mast_Proxy.mfIsLoadFinish()) { return; }
		for (int i = 0; i < chara_sort_mast_Proxy.m_chara_sort_mast_VOs.elements.Count; i++)
		{
			string name = chara_sort_mast_Proxy.m_chara_sort_mast_VOs.elements[i].description;
			// Master rows that share a description yield one type entry, so type flags are per
			// name, not per row.
			if (!m_CharaFilterType.Contains(name))
			{
				m_CharaFilterType.Add(name);
				m_TypeFilter.Add(true);
			}
		}
	}

	/// <summary>
	/// 内容を写す(リストは中身を写すので元とは共有しない)
	/// </summary>
	public void Copy(CharaSortVO a_src)
	{
		m_SortKind = a_src.m_SortKind;
		m_SortOrderMode = a_src.m_SortOrderMode;
		m_ElementFilter = new List<bool>(a_src.m_ElementFilter);
		m_RarityFilter = new List<bool>(a_src.m_RarityFilter);
		m_CharaFilterType = new List<string>(a_src.m_CharaFilterType);
		m_TypeFilter = new List<bool>(a_src.m_TypeFilter);
		// The fixed filter is shared by reference, unlike the lists, so changing it through either
		// instance affects both.
		m_FixedSortFilter = a_src.m_FixedSortFilter;
	}
}
