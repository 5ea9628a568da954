/// <summary>
/// Loads the gacha control master asynchronously and looks up rows by gacha_control_id, returning
/// either the whole row or just its name. Both lookups scan the loaded list directly, so
/// mfIsLoadFinish must be true first.
/// </summary>
public class gacha_control_mast_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static gacha_control_mast_VOs m_gacha_control_mast_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<gacha_control_mast_VOs>("gacha_control_mast_VOs", delegate(gacha_control_mast_VOs aValue)
		{
			m_gacha_control_mast_VOs = aValue;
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
		if (null == m_gacha_control_mast_VOs)
		{
			return;
		}
	}

	public static gacha_control_mast_VOs Get_gacha_control_mast_VOs()
	{
		Make();

		return m_gacha_control_mast_VOs;
	}

	public static gacha_control_mast_VO GetGachaControlMasterFromID(string a_GachaGroupId)
	{
		Make();

		for (int i = 0; i < m_gacha_control_mast_VOs.elements.Count; i++)
		{
			// The parameter is compared with gacha_control_id, not with any group id field.
			if (m_gacha_control_mast_VOs.elements[i].gacha_control_id == a_GachaGroupId)
			{
				return m_gacha_control_mast_VOs.elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Same scan as GetGachaControlMasterFromID, but it returns only the name. The result is null
	/// when no row matches, and also when the matching row has a null name.
	/// </summary>
	public static string GetGachaNameFromID(string a_GachaControlId)
	{
		Make();

		for (int i = 0; i < m_gacha_control_mast_VOs.elements.Count; i++)
		{
			if (m_gacha_control_mast_VOs.elements[i].gacha_control_id == a_GachaControlId)
			{
				return m_gacha_control_mast_VOs.elements[i].name;
			}
		}

		return null;
	}
}
