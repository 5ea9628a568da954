/*
 * Loads the quest mission master table into a static field through ResourceUtil and finds a row by
 * mission type id. The callback stores the table before setting the finished flag, so
 * mfIsLoadFinish is true only once the data is readable. A lookup made before that dereferences a
 * null table and throws.
 */
using UnityEngine;

public class battle_quest_mission_mast_Proxy
{
	public static battle_quest_mission_mast_VOs m_battle_quest_mission_mast_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		battle_quest_mission_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<battle_quest_mission_mast_VOs>("battle_quest_mission_mast_VOs", delegate(battle_quest_mission_mast_VOs aValue)
		{
			battle_quest_mission_mast_Proxy.m_battle_quest_mission_mast_VOs = aValue;
			battle_quest_mission_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return battle_quest_mission_mast_Proxy.m_tIsLoadFinish;
	}

	public static void Make()
	{
		if (battle_quest_mission_mast_Proxy.m_battle_quest_mission_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// Returns the first row with the given mission_type_id, or null.
	/// </summary>
	public static battle_quest_mission_mast_VO Get_VO_From_id(string a_mission_type_id)
	{
		battle_quest_mission_mast_Proxy.Make();
		for (int i = 0; i < battle_quest_mission_mast_Proxy.m_battle_quest_mission_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mission_mast_Proxy.m_battle_quest_mission_mast_VOs.elements[i].mission_type_id == a_mission_type_id)
			{
				return battle_quest_mission_mast_Proxy.m_battle_quest_mission_mast_VOs.elements[i];
			}
		}
		return null;
	}
}
