/// <summary>
/// Loads the event control master asynchronously and finds a row either by event_id or by one of
/// the chapter ids listed in its chapter_id field. Lookups read the loaded collection directly, so
/// mfIsLoadFinish must be true first.
/// </summary>
public class event_control_mast_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static event_control_mast_VOs m_event_control_mast_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<event_control_mast_VOs>("event_control_mast_VOs", delegate(event_control_mast_VOs aValue)
		{
			m_event_control_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	// このProxyがロードされた後にtrueとなる.
	public static bool mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/** ローカルVOの初期化.
	 * 一部のProxyではALLにリソースにアクセスする必要があるものがあります.
	 * 全てのクラスをSerializeすると重くなるのでインデキシングが必要なものは.
	 * Makeを呼び出して初期化するようにしてください.
	 */
	public static void Make()
	{
		if (null == m_event_control_mast_VOs)
		{
			return;
		}
	}

	public static event_control_mast_VOs Get_event_control_mast_VOs()
	{
		Make();

		return m_event_control_mast_VOs;
	}

	public static event_control_mast_VO GetEventControlMastFromEventId(string a_event_id)
	{
		Make();
		for (int i = 0; i < m_event_control_mast_VOs.elements.Count; i++)
		{
			if (m_event_control_mast_VOs.elements[i].event_id == a_event_id)
			{
				return m_event_control_mast_VOs.elements[i];
			}
		}
		return null;
	}

	public static event_control_mast_VO GetEventControlMastFromChapterId(string a_chapter_id)
	{
		Make();
		for (int i = 0; i < m_event_control_mast_VOs.elements.Count; i++)
		{
			// chapter_id holds a comma-separated list, so "c1,c2" splits into c1 and c2 and
			// chapter c2 matches that row. Entries are compared exactly, so a space after a comma
			// becomes part of the id.
			string[] tChapterIdList = m_event_control_mast_VOs.elements[i].chapter_id.Split(new char[] { ',' });

			for (int j = 0; j < tChapterIdList.Length; j++)
			{
				if (tChapterIdList[j] == a_chapter_id)
				{
					// The first row that lists the chapter wins.
					return m_event_control_mast_VOs.elements[i];
				}
			}
			
		}
		return null;
	}

}
