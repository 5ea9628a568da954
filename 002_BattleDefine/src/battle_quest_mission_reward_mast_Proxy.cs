/*
 * Loads the quest mission reward master into a static field and returns all reward rows for one
 * chapter, quest and difficulty. mfLoadAsync resets the finished flag, but the previous table
 * stays readable until the callback replaces it. The callback assigns the table, runs
 * mfDebugParamSet, and only then sets the flag, so mfIsLoadFinish stays false until both steps are
 * done.
 */
using System.Collections.Generic;
using UnityEngine;

public class battle_quest_mission_reward_mast_Proxy
{
	public static battle_quest_mission_reward_mast_VOs m_battle_quest_mission_reward_mast_VOs = null;

	private static bool m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		battle_quest_mission_reward_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<battle_quest_mission_reward_mast_VOs>("battle_quest_mission_reward_mast_VOs", delegate(battle_quest_mission_reward_mast_VOs aValue)
		{
			battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs = aValue;
			battle_quest_mission_reward_mast_Proxy.mfDebugParamSet();
			battle_quest_mission_reward_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return battle_quest_mission_reward_mast_Proxy.m_tIsLoadFinish;
	}

	private static void mfDebugParamSet()
	{
	}

	public static void Make()
	{
		if (battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs == null)
		{
		}
	}

	/// <summary>
	/// The nested checks act as one AND over chapter id, quest id and difficulty. Every match is
	/// added in table order, duplicates included, and no match yields an empty list.
	/// </summary>
	public static List<battle_quest_mission_reward_mast_VO> Get_VO_list_From_id(string a_chapter_id, string a_quest_id, int a_dificality)
	{
		battle_quest_mission_reward_mast_Proxy.Make();
		List<battle_quest_mission_reward_mast_VO> list = new List<battle_quest_mission_reward_mast_VO>();
		for (int i = 0; i < battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs.elements[i].chapter_id == a_chapter_id)
			{
				if (battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs.elements[i].quest_id == a_quest_id)
				{
					if (battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs.elements[i].dificality == a_dificality)
					{
						list.Add(battle_quest_mission_reward_mast_Proxy.m_battle_quest_mission_reward_mast_VOs.elements[i]);
					}
				}
			}
		}
		return list;
	}
}
