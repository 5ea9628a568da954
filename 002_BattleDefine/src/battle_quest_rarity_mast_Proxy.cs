/*
 * Holds the quest rarity master table in a singleton and answers three questions for a chapter,
 * quest and difficulty: the row for a given rarity, the list of rarities present, and how many
 * rows exist. Each static method forwards to an instance method on the singleton, which the load
 * callback creates. Calling them before mfIsLoadFinish returns true throws, because the singleton
 * is still null. The list and the count scan the same three keys, so for equal arguments
 * GetRareWaveMaximumValue equals the Count of Get_battle_quest_rarity_List_From_id.
 */
using System.Collections.Generic;
using UnityEngine;

public class battle_quest_rarity_mast_Proxy
{
	private static battle_quest_rarity_mast_Proxy singletonInstance;

	public battle_quest_rarity_mast_VOs m_battle_quest_rarity_VOs_local;

	public static battle_quest_rarity_mast_VOs m_battle_quest_rarity_VOs
	{
		get
		{
			return battle_quest_rarity_mast_Proxy.singletonInstance.m_battle_quest_rarity_VOs_local;
		}
	}

	public static void mfLoadAsync()
	{
		// Nulling the singleton first makes mfIsLoadFinish false until the new table arrives.
		battle_quest_rarity_mast_Proxy.singletonInstance = null;
		ResourceUtil.LoadExcelMasterAny<battle_quest_rarity_mast_VOs>("battle_quest_rarity_mast_VOs", delegate(battle_quest_rarity_mast_VOs aValue)
		{
			battle_quest_rarity_mast_Proxy.singletonInstance = new battle_quest_rarity_mast_Proxy();
			battle_quest_rarity_mast_Proxy.singletonInstance.m_battle_quest_rarity_VOs_local = aValue;
			battle_quest_rarity_mast_Proxy.singletonInstance.mfDebugParamSet();
		});
	}

	public static bool mfIsLoadFinish()
	{
		return !(battle_quest_rarity_mast_Proxy.singletonInstance == null);
	}

	private void mfDebugParamSet()
	{
	}

	public static void Make()
	{
		if (battle_quest_rarity_mast_Proxy.singletonInstance != null)
		{
			if (battle_quest_rarity_mast_Proxy.m_battle_quest_rarity_VOs == null)
			{
			}
		}
	}

	public static battle_quest_rarity_mast_VO Get_battle_quest_rarity_VO_From_id(string chapter_id, string quest_id, int dificality, int rarity)
	{
		battle_quest_rarity_mast_Proxy.Make();
		return battle_quest_rarity_mast_Proxy.singletonInstance.Get_battle_quest_rarity_VO_From_id_local(chapter_id, quest_id, dificality, rarity);
	}

	/// <summary>
	/// Linear scan matching all four keys. Returns the first match in table order, or null when
	/// none exists.
	/// </summary>
	public battle_quest_rarity_mast_VO Get_battle_quest_rarity_VO_From_id_local(string chapter_id, string quest_id, int dificality, int rarity)
	{
		for (int i = 0; i < this.m_battle_quest_rarity_VOs_local.elements.Count; i++)
		{
			if (this.m_battle_quest_rarity_VOs_local.elements[i].chapter_id == chapter_id && this.m_battle_quest_rarity_VOs_local.elements[i].quest_id == quest_id && this.m_battle_quest_rarity_VOs_local.elements[i].dificality == dificality && this.m_battle_quest_rarity_VOs_local.elements[i].rarity == rarity)
			{
				return this.m_battle_quest_rarity_VOs_local.elements[i];
			}
		}
		return null;
	}

	public static List<int> Get_battle_quest_rarity_List_From_id(string chapter_id, string quest_id, int dificality)
	{
		battle_quest_rarity_mast_Proxy.Make();
		return battle_quest_rarity_mast_Proxy.singletonInstance.Get_battle_quest_rarity_List_From_id_local(chapter_id, quest_id, dificality);
	}

	/// <summary>
	/// Rarity values of all matching rows in table order, with duplicates kept: rows with rarity 1,
	/// 2, 2 give [1, 2, 2]. Returns an empty list when nothing matches.
	/// </summary>
	public List<int> Get_battle_quest_rarity_List_From_id_local(string chapter_id, string quest_id, int dificality)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < this.m_battle_quest_rarity_VOs_local.elements.Count; i++)
		{
			if (this.m_battle_quest_rarity_VOs_local.elements[i].chapter_id == chapter_id && this.m_battle_quest_rarity_VOs_local.elements[i].quest_id == quest_id && this.m_battle_quest_rarity_VOs_local.elements[i].dificality == dificality)
			{
				list.Add(this.m_battle_quest_rarity_VOs_local.elements[i].rarity);
			}
		}
		return list;
	}

	public static int GetRareWaveMaximumValue(string chapter_id, string quest_id, int difficulty)
	{
		battle_quest_rarity_mast_Proxy.Make();
		return battle_quest_rarity_mast_Proxy.singletonInstance.ReturnRareWaveMaximumValue(chapter_id, quest_id, difficulty);
	}

	/// <summary>
	/// Counts matching rows instead of taking the largest rarity: for rows with rarity 1, 3 and 5
	/// the result is 3, not 5. Returns 0 when nothing matches.
	/// </summary>
	public int ReturnRareWaveMaximumValue(string chapter_id, string quest_id, int difficulty)
	{
		int count = 0;
		for (int i = 0; i < this.m_battle_quest_rarity_VOs_local.elements.Count; i++)
		{
			if (this.m_battle_quest_rarity_VOs_local.elements[i].chapter_id == chapter_id && this.m_battle_quest_rarity_VOs_local.elements[i].quest_id == quest_id && this.m_battle_quest_rarity_VOs_local.elements[i].dificality == difficulty)
			{
				count++;
			}
		}
		return count;
	}
}
