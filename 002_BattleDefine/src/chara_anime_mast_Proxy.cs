/*
 * Loads the character animation master into a static field and looks up rows by character. The
 * callback stores the table before setting the finished flag. Lookups made before loading throw on
 * the null table.
 */
using System.Collections.Generic;
using UnityEngine;

public class chara_anime_mast_Proxy
{
	public static chara_anime_mast_VOs m_chara_anime_mast_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		chara_anime_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_anime_mast_VOs>("chara_anime_mast_VOs", delegate(chara_anime_mast_VOs aValue)
		{
			chara_anime_mast_Proxy.m_chara_anime_mast_VOs = aValue;
			chara_anime_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return chara_anime_mast_Proxy.m_tIsLoadFinish;
	}

	public static void Make()
	{
		if (chara_anime_mast_Proxy.m_chara_anime_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// motion_id is compared against each row's face field. Returns the first row matching both
	/// chara_id and face, or null.
	/// </summary>
	public static chara_anime_mast_VO Get_chara_anim_mast_VO(string chara_id, int motion_id)
	{
		chara_anime_mast_Proxy.Make();
		for (int i = 0; i < chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements.Count; i++)
		{
			if (chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements[i].chara_id == chara_id)
			{
				if (chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements[i].face == motion_id)
				{
					return chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Every row for the character in table order, or an empty list when none match.
	/// </summary>
	public static List<chara_anime_mast_VO> Get_chara_anim_mast_VOs(string chara_id)
	{
		List<chara_anime_mast_VO> list = new List<chara_anime_mast_VO>();
		for (int i = 0; i < chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements.Count; i++)
		{
			if (chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements[i].chara_id == chara_id)
			{
				list.Add(chara_anime_mast_Proxy.m_chara_anime_mast_VOs.elements[i]);
			}
		}
		return list;
	}
}
