/// <summary>
/// Loads the gacha master asynchronously and finds a row by gacha_id. The getters read the stored
/// collection without a load check, so wait for mfIsLoadFinish first.
/// </summary>
public class gacha_mast_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static gacha_mast_VOs m_gacha_mast_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<gacha_mast_VOs>("gacha_mast_VOs", delegate(gacha_mast_VOs aValue)
		{
			m_gacha_mast_VOs = aValue;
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
		if (null == m_gacha_mast_VOs)
		{
			return;
		}
	}

	/// <summary>
	/// Returns the shared collection itself, or null before loading finishes.
	/// </summary>
	public static gacha_mast_VOs Get_gacha_mast_VOs()
	{
		Make();

		return m_gacha_mast_VOs;
	}

	public static gacha_mast_VO GetGachaMasterFromID(string a_GachaId)
	{
		Make();

		// Returns the first row whose gacha_id equals the argument, or null if no row does.
		for (int i = 0; i < m_gacha_mast_VOs.elements.Count; i++)
		{
			if (m_gacha_mast_VOs.elements[i].gacha_id == a_GachaId)
			{
				return m_gacha_mast_VOs.elements[i];
			}
		}

		return null;
	}

}
