/// <summary>
/// Loads the character zoom-rectangle master asynchronously into a public static collection and
/// returns every row for a chara_id, sorted by area_no. Callers start mfLoadAsync and wait until
/// mfIsLoadFinish is true, because the lookup reads the collection directly and throws while it is
/// still null.
/// </summary>
public class chara_zoom_rect_mast_Proxy
{
	private static bool m_tIsLoadFinish = false;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		// Cleared first so that during a reload the flag stays false until the new data arrives.
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_zoom_rect_mast_VOs>("chara_zoom_rect_mast_VOs", delegate(chara_zoom_rect_mast_VOs aValue)
		{
			m_chara_zoom_rect_mast_VOs = aValue;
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
		if (null == m_chara_zoom_rect_mast_VOs)
		{
			return;
		}
	}

	public static System.Collections.Generic.List<chara_zoom_rect_mast_VO> Get_chara_zoom_rect_mast_VOs_From_chara_id(string a_chara_id)
	{
		Make();

		int i = 0;
		System.Collections.Generic.List<chara_zoom_rect_mast_VO> tVoList = new System.Collections.Generic.List<chara_zoom_rect_mast_VO>();

		// 検索.
		for (i = 0; i < m_chara_zoom_rect_mast_VOs.elements.Count; i++)
		{
			if (m_chara_zoom_rect_mast_VOs.elements[i].chara_id == a_chara_id)
			{
				tVoList.Add(m_chara_zoom_rect_mast_VOs.elements[i]);
			}
		}

		// area_noでソートしておく
		tVoList.Sort(AscendingSortByAreaNo);

		return tVoList;
	}

	/// <summary>
	/// Ascending comparer for List.Sort: area_no 3 against 1 gives 1, so lower area numbers come
	/// first. The sort is not stable, so rows with equal area_no keep no fixed order.
	/// </summary>
	private static int AscendingSortByAreaNo(chara_zoom_rect_mast_VO a, chara_zoom_rect_mast_VO b)
	{
		if (a.area_no > b.area_no)
		{
			return 1;
		}
		if (a.area_no < b.area_no)
		{
			return -1;
		}
		return 0;
	}

	public static chara_zoom_rect_mast_VOs m_chara_zoom_rect_mast_VOs = null;

}
