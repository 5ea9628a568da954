/// <summary>
/// Loads the color master asynchronously and finds a row by chara_id; mfIsLoadFinish must be true
/// before any getter is used, since the lookup reads the loaded collection directly.
/// </summary>
public class color_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static color_VOs m_color_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<color_VOs>("color_VOs", delegate(color_VOs aValue)
		{
			m_color_VOs = aValue;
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
		if (null == m_color_VOs)
		{
			return;
		}
	}

	public static color_VOs Get_color_VOs()
	{
		Make();

		return m_color_VOs;
	}

	public static color_VO GetColorMasterFromID(string a_chara_id)
	{
		Make();

		// Linear scan that returns the first matching row, so later rows with the same chara_id
		// are never reached; an unknown id yields null.
		for (int i = 0; i < m_color_VOs.elements.Count; i++)
		{
			if (m_color_VOs.elements[i].chara_id == a_chara_id)
			{
				return m_color_VOs.elements[i];
			}
		}

		return null;
	}
}
