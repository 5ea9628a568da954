/*
 * Loads the character BGM master and finds a row by costume id. Init stores a table and marks
 * loading finished. The load callback goes through Init, and Init can also be called directly with
 * a table that is already built.
 */
using UnityEngine;

public class chara_bgm_mast_Proxy
{
	private static readonly string VO_NAME = "chara_bgm_mast_VOs";

	public static chara_bgm_mast_VOs m_chara_bgm_mast_VOs;

	private static bool m_tIsLoadFinish;

	public chara_bgm_mast_Proxy()
	{
	}

	public static void Init(chara_bgm_mast_VOs vos)
	{
		chara_bgm_mast_Proxy.m_chara_bgm_mast_VOs = vos;
		chara_bgm_mast_Proxy.m_tIsLoadFinish = true;
	}

	public static void mfLoadAsync()
	{
		chara_bgm_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_bgm_mast_VOs>(chara_bgm_mast_Proxy.VO_NAME, delegate(chara_bgm_mast_VOs aValue)
		{
			chara_bgm_mast_Proxy.Init(aValue);
		});
	}

	public static void Make()
	{
		if (chara_bgm_mast_Proxy.m_chara_bgm_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// Returns the first row whose costume_id matches, or null. Throws if no table has been set
	/// yet.
	/// </summary>
	public static chara_bgm_mast_VO GetCostumeBgmMast(string a_costume_id)
	{
		chara_bgm_mast_Proxy.Make();
		for (int i = 0; i < chara_bgm_mast_Proxy.m_chara_bgm_mast_VOs.elements.Count; i++)
		{
			if (chara_bgm_mast_Proxy.m_chara_bgm_mast_VOs.elements[i].costume_id == a_costume_id)
			{
				return chara_bgm_mast_Proxy.m_chara_bgm_mast_VOs.elements[i];
			}
		}
		return null;
	}

	public static bool mfIsLoadFinish()
	{
		return chara_bgm_mast_Proxy.m_tIsLoadFinish;
	}
}
