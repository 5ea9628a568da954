/*
 * Loads the chain master into a private static field and offers the whole table plus a first-match
 * lookup by chara_id. The table is null until the load callback runs, so before that Get_chain_VOs
 * returns null and GetChainMasterFromID throws.
 */
using UnityEngine;

public class chain_Proxy
{
	private static chain_VOs m_chain_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		chain_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chain_VOs>("chain_VOs", delegate(chain_VOs aValue)
		{
			chain_Proxy.m_chain_VOs = aValue;
			chain_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return chain_Proxy.m_tIsLoadFinish;
	}

	public static void Make()
	{
		if (chain_Proxy.m_chain_VOs == null)
		{
		}
	}

	public static chain_VOs Get_chain_VOs()
	{
		chain_Proxy.Make();
		return chain_Proxy.m_chain_VOs;
	}

	/// <summary>
	/// Returns the first row whose chara_id matches, or null.
	/// </summary>
	public static chain_VO GetChainMasterFromID(string a_chara_id)
	{
		chain_Proxy.Make();
		for (int i = 0; i < chain_Proxy.m_chain_VOs.elements.Count; i++)
		{
			if (chain_Proxy.m_chain_VOs.elements[i].chara_id == a_chara_id)
			{
				return chain_Proxy.m_chain_VOs.elements[i];
			}
		}
		return null;
	}
}
