/*
 * Loads the character emote master into a static field and returns all emote rows of a character.
 * Though it is a MonoBehaviour, it is used only through static members. The finished flag is set
 * after the table is stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class chara_emote_mast_Proxy : MonoBehaviour
{
	public static chara_emote_mast_VOs m_chara_emote_mast_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		chara_emote_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_emote_mast_VOs>("chara_emote_mast_VOs", delegate(chara_emote_mast_VOs aValue)
		{
			chara_emote_mast_Proxy.m_chara_emote_mast_VOs = aValue;
			chara_emote_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return chara_emote_mast_Proxy.m_tIsLoadFinish;
	}

	public static void Make()
	{
		if (chara_emote_mast_Proxy.m_chara_emote_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// Rows come back in table order, and an empty list means the character has none. Called before
	/// the table loads, it throws.
	/// </summary>
	public static List<chara_emote_mast_VO> Get_chara_emote_mast_VOs_From_chara_id(string a_chara_id)
	{
		chara_emote_mast_Proxy.Make();
		List<chara_emote_mast_VO> list = new List<chara_emote_mast_VO>();
		for (int i = 0; i < chara_emote_mast_Proxy.m_chara_emote_mast_VOs.elements.Count; i++)
		{
			if (chara_emote_mast_Proxy.m_chara_emote_mast_VOs.elements[i].chara_id == a_chara_id)
			{
				list.Add(chara_emote_mast_Proxy.m_chara_emote_mast_VOs.elements[i]);
			}
		}
		return list;
	}
}
