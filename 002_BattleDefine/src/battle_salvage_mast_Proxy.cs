/*
 * Salvage proxy whose load does nothing, whose mfIsLoadFinish always returns true, and whose
 * salvage lookup returns null for any id.
 */
using UnityEngine;

public class battle_salvage_mast_Proxy
{
	public battle_salvage_mast_Proxy()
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

	public static battle_salvage_mast_VO Get_battle_salvage_mast_VO_From_salvage_id(string a_salvage_id)
	{
		return null;
	}
}
