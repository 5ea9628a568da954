/*
 * Loads the out-game tutorial table asynchronously and returns its pages filtered by category id,
 * keeping table order. The table is set only in the load callback, so wait for mfIsLoadFinish
 * first.
 */
using System.Collections.Generic;

/// <summary>
/// アウトゲームのチュートリアルマスター(tutorial_outgame_mast)の保持クラス
/// </summary>
public class tutorial_outgame_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static tutorial_outgame_mast_VOs	m_tutorial_outgame_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<tutorial_outgame_mast_VOs>("tutorial_outgame_mast_VOs", (tutorial_outgame_mast_VOs aValue) =>
		{
			m_tutorial_outgame_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// カテゴリの一致するページを表の順に全て返す。
	/// </summary>
	public static List<tutorial_outgame_mast_VO> GetTutorialsByCategoryId(int a_category)
	{
		// A new list is built on each call; an unknown category gives an empty list, never null.
		List<tutorial_outgame_mast_VO> result = new List<tutorial_outgame_mast_VO>();
		for (int i = 0; i < m_tutorial_outgame_mast_VOs.elements.Count; i++)
		{
			if (m_tutorial_outgame_mast_VOs.elements[i].category == a_category)
			{
				result.Add(m_tutorial_outgame_mast_VOs.elements[i]);
			}
		}
		return result;
	}
}
