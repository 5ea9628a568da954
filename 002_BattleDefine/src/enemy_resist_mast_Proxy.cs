using UnityEngine;

/// <summary>
/// Enemy resist mast proxy.
/// </summary>
public class enemy_resist_mast_Proxy
{
	/// <summary>
	/// The single.
	/// </summary>
	static enemy_resist_mast_Proxy singletonInstance;

	/// <summary>
	/// The m_enemy_resist_mast_V os.
	/// </summary>
	public enemy_resist_mast_VOs m_enemy_resist_mast_VOs_local;

	/// <summary>
	/// Gets the m_enemy_resist_mast_V os.
	/// </summary>
	/// <value>The m_enemy_resist_mast_V os.</value>
	public static enemy_resist_mast_VOs m_enemy_resist_mast_VOs
	{
		get
		{
			return singletonInstance.m_enemy_resist_mast_VOs_local;
		}
	}

	/// <summary>
	/// マスタを非同期でロードする.
	/// ロード完了後にmfIsLoadFinish()がtrueとなる.
	/// </summary>
	public static void mfLoadAsync()
	{
		singletonInstance = null;
		ResourceUtil.LoadExcelMasterAny<enemy_resist_mast_VOs>("enemy_resist_mast_VOs", delegate(enemy_resist_mast_VOs aValue)
		{
			singletonInstance = new enemy_resist_mast_Proxy();
			singletonInstance.m_enemy_resist_mast_VOs_local = aValue;
			// Only finished loads are visible through mfIsLoadFinish, because the instance is
			// assigned inside the callback.
			singletonInstance.Make();
		});
	}
	
	/// <summary>
	/// このProxyがロードされた後にtrueとなる.
	/// </summary>
	public static bool mfIsLoadFinish()
	{
		return singletonInstance != null;
	}

	private void Make()
	{
		if (null == m_enemy_resist_mast_VOs)
		{ // マスターがない.
			return;
		}
	}

	/// <summary>
	/// Gets the specified a_enemy_id.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="a_enemy_id">The a_enemy_id.</param>
	public static enemy_resist_mast_VO Get(string a_enemy_id)
	{
		// Exact, case-sensitive match on enemy_id. Returns the first match or null.
		for (int i = 0; i < m_enemy_resist_mast_VOs.elements.Count; ++i)
		{
			if (m_enemy_resist_mast_VOs.elements[i].enemy_id == a_enemy_id)
			{
				return m_enemy_resist_mast_VOs.elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the or default.
	/// </summary>
	/// <returns>The or default.</returns>
	/// <param name="a_enemy_id">A_enemy_id.</param>
	public static enemy_resist_mast_VO GetOrDefault(string a_enemy_id)
	{
		enemy_resist_mast_VO resistVo = Get(a_enemy_id);
		if (resistVo != null)
		{
			return resistVo;
		}

		// When an enemy has no row of its own, it falls back to the shared row for its rank
		// category.
		var rank = BattleUtili.GetEnemyRankCategory(a_enemy_id);
		switch (rank)
		{
		case BattleDefine.ENEMY_RANK.COMMON:
			{
				return Get("common");
			}
		case BattleDefine.ENEMY_RANK.ELITE:
			{
				return Get("elite");
			}
		case BattleDefine.ENEMY_RANK.BOSS:
			{
				return Get("boss");
			}
		case BattleDefine.ENEMY_RANK.SCENARIO_BOSS:
			{
				return Get("scenario_boss");
			}
		case BattleDefine.ENEMY_RANK.NAMED_BOSS:
			{
				return Get("named_boss");
			}
		}

		// Ranks not listed above use the common row. This still returns null if the master has no
		// common row.
		return Get("common");
	}

}
