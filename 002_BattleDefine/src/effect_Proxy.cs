/// <summary>
/// Loads the effect master asynchronously and finds a row by chara_id. Wait until mfIsLoadFinish is
/// true before calling the getters, which read the loaded collection directly.
/// </summary>
public class effect_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static effect_VOs m_effect_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<effect_VOs>("effect_VOs", delegate(effect_VOs aValue)
		{
			m_effect_VOs = aValue;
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
		if (null == m_effect_VOs)
		{
			return;
		}
	}

	public static effect_VOs Get_effect_VOs()
	{
		Make();

		return m_effect_VOs;
	}

	public static effect_VO GetEffectMasterFromID(string a_chara_id)
	{
		Make();

		// First match wins, so later rows with the same chara_id are never returned; no match
		// yields null.
		for (int i = 0; i < m_effect_VOs.elements.Count; i++)
		{
			if (m_effect_VOs.elements[i].chara_id == a_chara_id)
			{
				return m_effect_VOs.elements[i];
			}
		}

		return null;
	}
}
