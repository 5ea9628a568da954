/*
 * Loads the character effect master into static fields and finds a row by character and effect id.
 * The class derives from MonoBehaviour, but every member here is static and needs no instance. The
 * callback sets the table before the finished flag.
 */
using UnityEngine;

public class chara_effect_mast_Proxy : MonoBehaviour
{
	public static chara_effect_mast_VOs m_chara_effect_mast_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		chara_effect_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_effect_mast_VOs>("chara_effect_mast_VOs", delegate(chara_effect_mast_VOs aValue)
		{
			chara_effect_mast_Proxy.m_chara_effect_mast_VOs = aValue;
			chara_effect_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return chara_effect_mast_Proxy.m_tIsLoadFinish;
	}

	public static void Make()
	{
		if (chara_effect_mast_Proxy.m_chara_effect_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// Returns the first row matching both chara_id and effect_id, or null.
	/// </summary>
	public static chara_effect_mast_VO Get_chara_effect_mast_VO(string chara_id, int effect_id)
	{
		chara_effect_mast_Proxy.Make();
		for (int i = 0; i < chara_effect_mast_Proxy.m_chara_effect_mast_VOs.elements.Count; i++)
		{
			if (chara_effect_mast_Proxy.m_chara_effect_mast_VOs.elements[i].chara_id == chara_id)
			{
				if (chara_effect_mast_Proxy.m_chara_effect_mast_VOs.elements[i].effect_id == effect_id)
				{
					return chara_effect_mast_Proxy.m_chara_effect_mast_VOs.elements[i];
				}
			}
		}
		return null;
	}
}
