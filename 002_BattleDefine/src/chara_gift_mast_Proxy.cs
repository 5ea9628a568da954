/*
 * Loads the character gift master and finds the row for a character and an item. When no exact row
 * exists, it logs warnings and falls back to the character's row whose item_id is the literal
 * "ETC".
 */
using System;
using UnityEngine;

public class chara_gift_mast_Proxy
{
	public static chara_gift_mast_VOs m_chara_gift_mast_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		chara_gift_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_gift_mast_VOs>("chara_gift_mast_VOs", delegate(chara_gift_mast_VOs aValue)
		{
			chara_gift_mast_Proxy.m_chara_gift_mast_VOs = aValue;
			chara_gift_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return chara_gift_mast_Proxy.m_tIsLoadFinish;
	}

	public static void Make()
	{
		if (chara_gift_mast_Proxy.m_chara_gift_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// An exact match on chara_id and item_id returns at once, without logging.
	/// </summary>
	public static chara_gift_mast_VO Get_chara_gift_mast_VO(string chara_id, string item_id)
	{
		chara_gift_mast_Proxy.Make();
		for (int i = 0; i < chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements.Count; i++)
		{
			if (chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements[i].chara_id == chara_id)
			{
				if (chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements[i].item_id == item_id)
				{
					return chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements[i];
				}
			}
		}
		// Reached only on a miss: logs both ids and the table size before trying the fallback.
		Debug.LogWarning("NOT ELEMENT!");
		Debug.LogWarning("charaID:" + chara_id);
		Debug.LogWarning("item_id:" + item_id);
		Debug.LogWarning("ElementCount:" + chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements.Count);
		// The second pass takes the first row with item_id "ETC" for the same character. Returns
		// null if the character has no such row either.
		for (int j = 0; j < chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements.Count; j++)
		{
			if (chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements[j].item_id == "ETC")
			{
				if (chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements[j].chara_id == chara_id)
				{
					return chara_gift_mast_Proxy.m_chara_gift_mast_VOs.elements[j];
				}
			}
		}
		return null;
	}
}
