/*
 * Salvage area proxy whose load does nothing, whose mfIsLoadFinish always returns true, and whose
 * lookup returns null for any id.
 */
using UnityEngine;

public class battle_salvage_area_mast_Proxy
{
	public battle_salvage_area_mast_Proxy()
	{
	}

	public static void mfLoadAsync()
	{
	}

	public static bool mfIsLoadFinish()
	{
		return true;
	}

	public static void Make()
	{
	}

	public static battle_salvage_area_mast_VO Get_battle_salvage_area_mast_VO_From_area_id(string a_area_id)
	{
		return null;
	}
}
