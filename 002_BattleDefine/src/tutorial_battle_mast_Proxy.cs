/// <summary>
/// バトルチュートリアルマスター(tutorial_battle_mast)の保持クラス。
/// stage_idは"チャプターID-クエストID"。
/// </summary>
public class tutorial_battle_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static tutorial_battle_mast_VOs	m_tutorial_battle_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		// Both lookups below scan the table assigned here, so wait until mfIsLoadFinish returns
		// true.
		ResourceUtil.LoadExcelMasterAny<tutorial_battle_mast_VOs>("tutorial_battle_mast_VOs", (tutorial_battle_mast_VOs aValue) =>
		{
			m_tutorial_battle_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// ステージ・ウェーブ・発生タイミングの一致するチュートリアルを返す。無い時はnull。
	/// </summary>
	public static tutorial_battle_mast_VO GetTutorialBattle(string a_chapter_id, string a_quest_id, int a_wave, int a_timing)
	{
		// Builds the stage_id key, so chapter "c01" with quest "q02" becomes "c01-q02".
		string stageId = string.Format("{0}-{1}", a_chapter_id, a_quest_id);
		for (int i = 0; i < m_tutorial_battle_mast_VOs.elements.Count; i++)
		{
			tutorial_battle_mast_VO vo = m_tutorial_battle_mast_VOs.elements[i];
			// All three fields must match, and the first such row is returned, so a duplicate row
			// for the same wave and timing is never reached.
			if (vo.stage_id == stageId && vo.wave == a_wave && vo.timing == a_timing)
			{
				return vo;
			}
		}
		return null;
	}

	/// <summary>
	/// ステージにチュートリアルが1つでもあるか
	/// </summary>
	public static bool HasTutorialBattle(string a_chapter_id, string a_quest_id)
	{
		// Same key as GetTutorialBattle, but wave and timing are ignored, so any row for the stage
		// is enough.
		string stageId = string.Format("{0}-{1}", a_chapter_id, a_quest_id);
		for (int i = 0; i < m_tutorial_battle_mast_VOs.elements.Count; i++)
		{
			if (m_tutorial_battle_mast_VOs.elements[i].stage_id == stageId)
			{
				return true;
			}
		}
		return false;
	}
}
