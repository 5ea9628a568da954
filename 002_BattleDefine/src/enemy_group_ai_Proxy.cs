/*
 * Loads the enemy group AI master asynchronously into a public static collection and returns rows
 * by integer id. The lookups assume the collection is already present.
 */
using UnityEngine;
//---------------------------------------------------------
// enemy_group_ai_Proxy.cs              2013.1.30       
// 
// 敵グループAIテーブル.
// enemy_group_ai.csv.
// 
//---------------------------------------------------------
public class enemy_group_ai_Proxy
{


	public static enemy_group_ai_VOs m_enemy_group_ai_VOs = null;
	private static bool m_tIsLoadFinish = false;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		// Reset so that a repeat load reports not finished until the callback stores the new data.
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<enemy_group_ai_VOs>("enemy_group_ai_VOs", delegate(enemy_group_ai_VOs aValue)
		{
			m_enemy_group_ai_VOs = aValue;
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
		if (null == m_enemy_group_ai_VOs)
		{
			return;
		}
	}

	public static enemy_group_ai_VOs Get_enemy_group_ai_VOs()
	{
		Make();
		return m_enemy_group_ai_VOs;
	}

	public static enemy_group_ai_VO GetEnemyAiMasterFromID(int a_id)
	{
		Make();

		for (int i = 0; i < m_enemy_group_ai_VOs.elements.Count; i++)
		{
			// Compares integer ids; the first matching row is returned, and an absent id gives
			// null.
			if (m_enemy_group_ai_VOs.elements[i].id == a_id)
			{
				return m_enemy_group_ai_VOs.elements[i];
			}
		}

		return null;
	}
}
