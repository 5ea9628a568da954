/*
 * Loads the recommended-force table asynchronously and filters its rows by difficulty. The table
 * field is assigned only in the load callback, so callers wait for mfIsLoadFinish before
 * filtering.
 */
using System.Collections.Generic;

/// <summary>
/// 推奨戦力マスター(recommended_force_mast)の保持クラス
/// </summary>
public class recommended_force_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static recommended_force_mast_VOs	m_recommended_force_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<recommended_force_mast_VOs>("recommended_force_mast_VOs", (recommended_force_mast_VOs aValue) =>
		{
			m_recommended_force_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// 難易度の一致する行を表の順に全て返す。
	/// </summary>
	public static List<recommended_force_mast_VO> GetRecommendedForceMasterFromDificality(int a_dificality)
	{
		// A new list is built on each call, so callers may change it freely; no matching
		// difficulty gives an empty list, never null.
		List<recommended_force_mast_VO> result = new List<recommended_force_mast_VO>();
		for (int i = 0; i < m_recommended_force_mast_VOs.elements.Count; i++)
		{
			if (m_recommended_force_mast_VOs.elements[i].dificality == a_dificality)
			{
				result.Add(m_recommended_force_mast_VOs.elements[i]);
			}
		}
		return result;
	}
}
