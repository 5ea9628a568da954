/// <summary>
/// チュートリアル固定パーティマスター(tutorial_party_mast)の保持クラス。
/// stage_idは"チャプターID-クエストID"。表にステージを持つチャプターのうち、
/// IDが"t"で始まるもの(t00001)がチュートリアル、それ以外がプロローグ。
/// </summary>
public class tutorial_party_mast_Proxy
{
	/// <summary>
	/// Chapters whose ids start with this prefix are tutorials; other chapters that appear in the
	/// table are prologues.
	/// </summary>
	private const string TUTORIAL_CHAPTER_PREFIX = "t";

	static bool	m_tIsLoadFinish;

	static tutorial_party_mast_VOs	m_tutorial_party_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		// Every lookup below scans the table stored here, so wait until mfIsLoadFinish returns
		// true.
		ResourceUtil.LoadExcelMasterAny<tutorial_party_mast_VOs>("tutorial_party_mast_VOs", (tutorial_party_mast_VOs aValue) =>
		{
			m_tutorial_party_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// ステージの固定パーティを返す。無い時はnull。
	/// </summary>
	public static tutorial_party_mast_VO GetTutorialPartyByStageId(string a_stage_id)
	{
		for (int i = 0; i < m_tutorial_party_mast_VOs.elements.Count; i++)
		{
			if (m_tutorial_party_mast_VOs.elements[i].stage_id == a_stage_id)
			{
				return m_tutorial_party_mast_VOs.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// チュートリアルのチャプターか
	/// </summary>
	public static bool IsTutorialChapter(string a_chapter_id)
	{
		// Both conditions must hold: a "t"-prefixed id with no stages in the table is neither a
		// tutorial nor a prologue.
		return HasChapter(a_chapter_id) && a_chapter_id.StartsWith(TUTORIAL_CHAPTER_PREFIX);
	}

	/// <summary>
	/// プロローグ(固定パーティで遊ぶ通常チャプター)か
	/// </summary>
	public static bool IsPrologueChapter(string a_chapter_id)
	{
		// For example, a chapter whose id does not start with "t" but has stages here is a
		// prologue.
		return HasChapter(a_chapter_id) && !a_chapter_id.StartsWith(TUTORIAL_CHAPTER_PREFIX);
	}

	/// <summary>
	/// 表にチャプターのステージがあるか
	/// </summary>
	private static bool HasChapter(string a_chapter_id)
	{
		// Null or empty ids return false, so both IsTutorialChapter and IsPrologueChapter are
		// false for them.
		if (string.IsNullOrEmpty(a_chapter_id)) { return false; }
		// The "-" keeps one chapter id from matching a longer one: "t00001-1" does not start with
		// "t0000-".
		string prefix = a_chapter_id + "-";
		for (int i = 0; i < m_tutorial_party_mast_VOs.elements.Count; i++)
		{
			if (m_tutorial_party_mast_VOs.elements[i].stage_id.StartsWith(prefix))
			{
				return true;
			}
		}
		return false;
	}
}
