/*
 * Keeps the per-screen state of an accessory list: the list mode, the selected tab and, for each
 * tab, a sort kind, a sort direction and a row of filter flags. m_TabMode, m_SortKind,
 * m_SortOrderMode and m_FilterKind are parallel lists that share one tab index. The constructor
 * leaves them empty, so Init must run before any setter that indexes by tab. Copy duplicates a
 * whole state, and SetSortInfo moves one tab's settings over from another instance.
 */
using System.Collections.Generic;

public class AccessoryEnvironmentVO
{
	// 一覧モード
	public const int LIST_MODE_LIST = 0;
	public const int LIST_MODE_POWER_UP = 1;
	public const int LIST_MODE_LIMIT_OVER = 2;
	public const int LIST_MODE_SELL = 3;
	public const int LIST_MODE_MATERIAL_POWER_UP = 4;
	public const int LIST_MODE_MATERIAL_LIMIT_OVER = 5;
	public const int LIST_MODE_CHARACTER_INFO = 6;

	// タブモード
	public const int TAB_MODE_SKILL = 0;
	public const int TAB_MODE_EQUIPMENT = 1;
	public const int TAB_MODE_MAX = 2;

	// ソート種類
	public const int SORT_KIND_ACCESSORY_LEVEL = 0;
	public const int SORT_KIND_LIMIT_BREAK = 1;
	public const int SORT_KIND_RARITY = 2;
	public const int SORT_KIND_POW = 3;
	public const int SORT_KIND_HP = 4;
	public const int SORT_KIND_POWER = 5;
	public const int SORT_KIND_DEFENSE = 6;
	public const int SORT_KIND_CRITICAL = 7;
	public const int SORT_KIND_COOL_TIME = 8;
	public const int SORT_KIND_GET_ORDER = 9;
	public const int SORT_KIND_TOTAL_POWER = 10;

	// フィルター種類
	public const int FILTER_KIND_ONLY_LEVEL_ONE = 0;
	public const int FILTER_KIND_NO_LIMIT_OVER = 1;
	public const int FILTER_KIND_N = 2;
	public const int FILTER_KIND_R = 3;
	public const int FILTER_KIND_SR = 4;
	public const int FILTER_KIND_UR = 5;
	public const int FILTER_KIND_JIN = 6;
	public const int FILTER_KIND_GI = 7;
	public const int FILTER_KIND_REI = 8;
	public const int FILTER_KIND_CHI = 9;
	public const int FILTER_KIND_SHIN = 10;
	public const int FILTER_KIND_MU = 11;
	public const int FILTER_KIND_TOKU = 12;
	public const int FILTER_KIND_EXP_MATERIAL = 13;
	public const int FILTER_KIND_KAGO = 14;
	public const int FILTER_KIND_NON_KAGO = 15;
	public const int FILTER_KIND_ATTACK_SKILL = 16;
	public const int FILTER_KIND_SUPPORT_SKILL = 17;
	public const int FILTER_KIND_LIMITOVER_MATERIAL = 18;
	public const int FILTER_KIND_COUNT = 19;
	
	// ソート順モード
	public const int SORT_ORDER_MODE_ASCENDING = 0;
	public const int SORT_ORDER_MODE_DESCENDING = 1;

	/// <summary>
	/// Until Init adds entries, the tab-indexed setters throw from the List indexer.
	/// </summary>
	public AccessoryEnvironmentVO()
	{
		m_ListMode = LIST_MODE_LIST;
		m_TabIndex = 0;
		m_TabMode = new List<int>();
		m_SortKind = new List<int>();
		m_SortOrderMode = new List<int>();
		m_FilterKind = new List<List<bool>>();

		isInitialize = false;
	}

	// 一覧モード
	public int m_ListMode
	{
		get;
		set;
	}

	// 選んでいるタブインデックス
	public int m_TabIndex
	{
		get;
		set;
	}

	// タブモードのリスト
	public List<int> m_TabMode
	{
		get;
		set;
	}

	// ソート種類のリスト
	public List<int> m_SortKind
	{
		get;
		set;
	}

	// 降順昇順モードのリスト
	public List<int> m_SortOrderMode
	{
		get;
		set;
	}

	// フィルターのリスト
	public List<List<bool>> m_FilterKind
	{
		get;
		set;
	}

	// 初期化済みかどうか
	public bool isInitialize
	{
		get;
		set;
	}

	/// <summary>
	/// 初期化します。
	/// </summary>
	public void Init(int listMode)
	{
		// Appends to the lists the constructor created, so it expects them empty; after one call
		// each per-tab list holds two entries, index 0 for the skill tab and index 1 for the
		// equipment tab.
		m_ListMode = listMode;
		m_TabIndex = 0;
		m_TabMode.Add(TAB_MODE_SKILL);
		m_TabMode.Add(TAB_MODE_EQUIPMENT);
		
		for (int ii = 0; ii < m_TabMode.Count; ii++)
		{
			// 内部のリストも初期化する。
			m_SortKind.Add(SORT_KIND_ACCESSORY_LEVEL);
			m_SortOrderMode.Add(SORT_ORDER_MODE_DESCENDING);
			
			List<bool> total_filter = new List<bool>();
			for (int jj = 0; jj < FILTER_KIND_COUNT; jj++)
			{
				// Four flags start off and the other 15 start on; for example position 2
				// (FILTER_KIND_N) is true and position 13 (FILTER_KIND_EXP_MATERIAL) is false.
				if (jj == FILTER_KIND_ONLY_LEVEL_ONE
				    || jj == FILTER_KIND_NO_LIMIT_OVER
				    || jj == FILTER_KIND_EXP_MATERIAL
				    || jj == FILTER_KIND_LIMITOVER_MATERIAL)
				{
					total_filter.Add(false);
				}
				else
				{
					total_filter.Add(true);
				}
			}
			m_FilterKind.Add(total_filter);
		}
		
		isInitialize = true;
	}
	
	/// <summary>
	/// コピーします。
	/// </summary>
	/// <param name="a_AccessoryEnvironmentVO">コピー元の環境.</param>
	public void Copy(AccessoryEnvironmentVO a_AccessoryEnvironmentVO)
	{
		// Rebuilds every list, including new inner filter rows, instead of sharing references, so
		// later edits to either instance leave the other unchanged; isInitialize is not copied.
		m_ListMode = a_AccessoryEnvironmentVO.m_ListMode;
		m_TabIndex = a_AccessoryEnvironmentVO.m_TabIndex;
		
		m_TabMode.Clear();
		for (int ii = 0; ii < a_AccessoryEnvironmentVO.m_TabMode.Count; ii++)
		{
			m_TabMode.Add(a_AccessoryEnvironmentVO.m_TabMode[ii]);
		}
		
		m_SortKind.Clear();
		for(int ii = 0; ii < a_AccessoryEnvironmentVO.m_SortKind.Count; ii++)
		{
			m_SortKind.Add(a_AccessoryEnvironmentVO.m_SortKind[ii]);
		}
		
		m_SortOrderMode.Clear();
		for(int ii = 0; ii < a_AccessoryEnvironmentVO.m_SortOrderMode.Count; ii++)
		{
			m_SortOrderMode.Add(a_AccessoryEnvironmentVO.m_SortOrderMode[ii]);
		}
		
		m_FilterKind.Clear();
		for (int ii = 0; ii < a_AccessoryEnvironmentVO.m_FilterKind.Count; ii++)
		{
			List<bool> src_total_filter = a_AccessoryEnvironmentVO.m_FilterKind[ii];
			List<bool> total_filter = new List<bool>();
			for (int filter = 0; filter < src_total_filter.Count; filter++)
			{
				total_filter.Add(src_total_filter[filter]);
			}
			m_FilterKind.Add(total_filter);
		}
	}
	
	/// <summary>
	/// ソート情報をセットします。
	/// </summary>
	public void SetSortInfo(AccessoryEnvironmentVO a_srcVO, int a_TabMode)
	{
		// 対象となるタブインデックスの値を取得する。
		int target_tab_index = GetTabIndexFromTabMode(a_TabMode);

		// 対象となるタブインデックスのデータを変更する
		m_SortKind[target_tab_index] = a_srcVO.m_SortKind[target_tab_index];
		// The index found in this instance is also used on a_srcVO, so both need the same tab
		// layout; a tab mode absent from m_TabMode gives -1, and the indexers throw.
		m_SortOrderMode[target_tab_index] = a_srcVO.m_SortOrderMode[target_tab_index];

		// Writes into the existing row for as many positions as this instance's row holds, so
		// a_srcVO's row must be at least that long.
		for (int ii = 0; ii < m_FilterKind[target_tab_index].Count; ii++)
		{
			m_FilterKind[target_tab_index][ii] = a_srcVO.m_FilterKind[target_tab_index][ii];
		}
	}

	/// <summary>
	/// タブインデックスをセットします。
	/// </summary>
	public void SetTabIndexFromTabMode(int a_TabMode)
	{
		// An unknown mode leaves m_TabIndex unchanged; when a mode appears twice, the first match
		// wins.
		for (int ii = 0; ii < m_TabMode.Count; ii++)
		{
			if (m_TabMode[ii] == a_TabMode)
			{
				m_TabIndex = ii;
				break;
			}
		}
	}

	/// <summary>
	/// タブモードからタブインデックスを取得する
	/// </summary>
	public int GetTabIndexFromTabMode(int a_TabMode)
	{
		for (int ii = 0; ii < m_TabMode.Count; ii++)
		{
			if (m_TabMode[ii] == a_TabMode)
			{
				return ii;
			}
		}
		return -1;
	}

	/// <summary>
	/// ソートの種類をセットします。
	/// </summary>
	/// <param name="a_SortKind">ソートの種類.</param>
	public void SetSortKind(int a_SortKind)
	{
		// Only the selected tab's slot changes, so m_TabIndex must lie within the lists Init built
		// (0 or 1).
		m_SortKind[m_TabIndex] = a_SortKind;
	}

	/// <summary>
	/// ソートの並び順をセットします。
	/// </summary>
	/// <param name="a_SortOrderMode">ソート順.</param>
	public void SetSortOrderMode(int a_SortOrderMode)
	{
		m_SortOrderMode[m_TabIndex] = a_SortOrderMode;
	}
}
