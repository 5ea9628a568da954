/// <summary>
/// Loads the enemy AI master asynchronously and returns a row by enemy_id. The getters read the
/// stored collection without a load check, so callers wait for mfIsLoadFinish first.
/// </summary>
public class enemy_ai_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static enemy_ai_VOs m_enemy_ai_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<enemy_ai_VOs>("enemy_ai_VOs", delegate(enemy_ai_VOs aValue)
		{
			m_enemy_ai_VOs = aValue;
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
		if (null == m_enemy_ai_VOs)
		{
			return;
		}
	}

	public static enemy_ai_VOs Get_enemy_ai_VOs()
	{
		Make();

		return m_enemy_ai_VOs;
	}

	public static enemy_ai_VO GetEnemyAiMasterFromID(string a_enemy_id)
	{
		Make();

		// Linear search in master order. It returns the first row with this enemy_id, or null for
		// an id that is not in the master.
		for (int i = 0; i < m_enemy_ai_VOs.elements.Count; i++)
		{
			if (m_enemy_ai_VOs.elements[i].enemy_id == a_enemy_id)
			{
				return m_enemy_ai_VOs.elements[i];
			}
		}

		return null;
	}

}
