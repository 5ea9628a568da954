/*
 * Loads the growth master and groups its rows by growth_id into lists sorted by ascending level.
 * mfLoadAsync clears the flag and the index before it requests the data. The callback stores the
 * table and calls its Init, and then Setup builds the index and sets the finish flag as its last
 * step.
 */
using System.Collections.Generic;

public class growth_mast_Proxy
{
	private static void Init(growth_mast_VOs vos)
	{
		m_growth_mast_VOs = vos;
		m_growth_mast_VOs.Init();

		Setup();
	}

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		GrowthTableByID.Clear();
        ResourceUtil.LoadExcelMasterAny<growth_mast_VOs>("growth_mast_VOs", (growth_mast_VOs aValue) =>
        {
            Init(aValue);
        });
    }

	public static bool mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}



	public static void	Make()
	{
		if(m_growth_mast_VOs == null)
		{
        }
    }

	public static void CheckAlteration(ref CheatLogString	cheatLog)
	{
		m_growth_mast_VOs.CheckAlteration(ref cheatLog);
	}

	private static void	Setup()
	{
		for(int i = 0; i < m_growth_mast_VOs.elements.Count; i++)
		{
			growth_mast_VO value = m_growth_mast_VOs.elements[i];
			List<growth_mast_VO> table					= null;
			if(!GrowthTableByID.TryGetValue(value.growth_id, out table))
			{
				table							= new List<growth_mast_VO>();
				GrowthTableByID[value.growth_id]	= table;
			}

			// A row object that is already in the list is not added again.
			if(!table.Contains(value))
			{
				table.Add(value);
			}
		}

		foreach(List<growth_mast_VO> table in GrowthTableByID.Values)
		{
			table.Sort((growth_mast_VO a, growth_mast_VO b) => {
				// Subtracting the levels sorts in ascending order. For levels 3 and 1 the result
				// is 2, so the row with level 1 comes first.
				return a.level - b.level;
			});
		}

		m_tIsLoadFinish = true;
	}

	public static List<growth_mast_VO>	GetGrowthTable(string growthId) {
		List<growth_mast_VO> table = null;
		if(GrowthTableByID.TryGetValue(growthId, out table)) {
			return table;
		}

		// An unknown growth id is logged and returns null, not an empty list.
		UnityEngine.Debug.LogErrorFormat("成長ID[{0}]のテーブルが見つかりません", growthId);
		return null;
	}


	private static	growth_mast_VOs	m_growth_mast_VOs = null;

    /// <summary>
    /// ロードが終わったかどうか
    /// </summary>
	private static bool m_tIsLoadFinish = false;

	private static Dictionary<string, List<growth_mast_VO>> GrowthTableByID = new Dictionary<string, List<growth_mast_VO> >();
}
