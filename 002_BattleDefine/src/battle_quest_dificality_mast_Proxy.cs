/*
 * Holds the per-difficulty quest master table in a singleton, loaded through ResourceUtil, and
 * answers lookups by chapter id, quest id and difficulty. mfLoadAsync first clears the singleton.
 * The load callback then creates a new instance and stores the table in it, so mfIsLoadFinish
 * turns true only once data is present. The static accessor and every lookup dereference the
 * singleton, so callers must wait until mfIsLoadFinish returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class battle_quest_dificality_mast_Proxy
{
	private static battle_quest_dificality_mast_Proxy singletonInstance;

	public battle_quest_dificality_mast_VOs m_battle_quest_dificality_VOs_local;

	/// <summary>
	/// Static view of the loaded table. It throws NullReferenceException while singletonInstance is
	/// null, which is before the first callback or after a reload has started.
	/// </summary>
	public static battle_quest_dificality_mast_VOs m_battle_quest_dificality_VOs
	{
		get
		{
			return battle_quest_dificality_mast_Proxy.singletonInstance.m_battle_quest_dificality_VOs_local;
		}
	}

	public static void mfLoadAsync()
	{
		// Clearing first makes mfIsLoadFinish report false until the new table arrives.
		battle_quest_dificality_mast_Proxy.singletonInstance = null;
		ResourceUtil.LoadExcelMasterAny<battle_quest_dificality_mast_VOs>("battle_quest_dificality_mast_VOs", delegate(battle_quest_dificality_mast_VOs aValue)
		{
			battle_quest_dificality_mast_Proxy.singletonInstance = new battle_quest_dificality_mast_Proxy();
			battle_quest_dificality_mast_Proxy.singletonInstance.m_battle_quest_dificality_VOs_local = aValue;
			battle_quest_dificality_mast_Proxy.singletonInstance.mfDebugParamSet();
		});
	}

	public static bool mfIsLoadFinish()
	{
		return !(battle_quest_dificality_mast_Proxy.singletonInstance == null);
	}

	private void mfDebugParamSet()
	{
	}

	public static void Make()
	{
		if (battle_quest_dificality_mast_Proxy.singletonInstance != null)
		{
			if (battle_quest_dificality_mast_Proxy.m_battle_quest_dificality_VOs == null)
			{
			}
		}
	}

	public static battle_quest_dificality_mast_VO Get_battle_quest_dificality_VO_From_id(string a_area_id, string a_quest_id, int dificality)
	{
		battle_quest_dificality_mast_Proxy.Make();
		return battle_quest_dificality_mast_Proxy.singletonInstance.Get_battle_quest_dificality_VO_From_id_local(a_area_id, a_quest_id, dificality);
	}

	public battle_quest_dificality_mast_VO Get_battle_quest_dificality_VO_From_id_local(string a_area_id, string a_quest_id, int dificality)
	{
		// Linear scan in table order: the first row matching all three keys wins, and later
		// duplicates are never returned. Returns null when nothing matches.
		for (int i = 0; i < this.m_battle_quest_dificality_VOs_local.elements.Count; i++)
		{
			if (this.m_battle_quest_dificality_VOs_local.elements[i].chapter_id == a_area_id && this.m_battle_quest_dificality_VOs_local.elements[i].quest_id == a_quest_id && this.m_battle_quest_dificality_VOs_local.elements[i].dificality == dificality)
			{
				return this.m_battle_quest_dificality_VOs_local.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Collects every difficulty row of one chapter and quest in table order. An empty list, not
	/// null, means there are no rows.
	/// </summary>
	public static List<battle_quest_dificality_mast_VO> Get_battle_quest_dificality_VOs(string a_area_id, string a_quest_id)
	{
		List<battle_quest_dificality_mast_VO> list = new List<battle_quest_dificality_mast_VO>();
		for (int i = 0; i < battle_quest_dificality_mast_Proxy.m_battle_quest_dificality_VOs.elements.Count; i++)
		{
			if (battle_quest_dificality_mast_Proxy.m_battle_quest_dificality_VOs.elements[i].chapter_id == a_area_id && battle_quest_dificality_mast_Proxy.m_battle_quest_dificality_VOs.elements[i].quest_id == a_quest_id)
			{
				list.Add(battle_quest_dificality_mast_Proxy.m_battle_quest_dificality_VOs.elements[i]);
			}
		}
		return list;
	}
}
