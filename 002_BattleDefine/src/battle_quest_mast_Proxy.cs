/*
 * Holds the quest master table in a singleton filled by the ResourceUtil load callback. It offers
 * lookups by chapter and quest id, by tutorial progress and by chapter, and gives a quest's
 * position within its chapter. Every lookup scans the elements list in table order, so row order
 * decides which duplicate is found and what index a quest gets. The singleton is null between
 * mfLoadAsync and its callback, and any lookup in that window throws on the static accessor, so
 * wait for mfIsLoadFinish first.
 */
using System.Collections.Generic;
using UnityEngine;

public class battle_quest_mast_Proxy
{
	public const string BATTLE_TYPE_ONLY_SCENARIO = "S";

	public const string BATTLE_TYPE_EXIST_BOSS = "B";

	public const string BATTLE_TYPE_DEFENSE = "G";

	public const string BATTLE_TYPE_NORMAL = "N";

	public const string BATTLE_TYPE_ETC = "O";

	private static battle_quest_mast_Proxy singletonInstance;

	public battle_quest_mast_VOs m_battle_quest_mast_VOs_local;

	public static battle_quest_mast_VOs m_battle_quest_mast_VOs
	{
		get
		{
			return battle_quest_mast_Proxy.singletonInstance.m_battle_quest_mast_VOs_local;
		}
	}

	public static void mfLoadAsync()
	{
		// Nulling the singleton makes mfIsLoadFinish false until the callback installs the new
		// table.
		battle_quest_mast_Proxy.singletonInstance = null;
		ResourceUtil.LoadExcelMasterAny<battle_quest_mast_VOs>("battle_quest_mast_VOs", delegate(battle_quest_mast_VOs aValue)
		{
			battle_quest_mast_Proxy.singletonInstance = new battle_quest_mast_Proxy();
			battle_quest_mast_Proxy.singletonInstance.m_battle_quest_mast_VOs_local = aValue;
			battle_quest_mast_Proxy.singletonInstance.mfDebugParamSet();
		});
	}

	public static bool mfIsLoadFinish()
	{
		return !(battle_quest_mast_Proxy.singletonInstance == null);
	}

	private void mfDebugParamSet()
	{
	}

	public static void Make()
	{
		if (battle_quest_mast_Proxy.singletonInstance != null)
		{
			if (battle_quest_mast_Proxy.m_battle_quest_mast_VOs == null)
			{
			}
		}
	}

	public static battle_quest_mast_VO Get_battle_quest_VO_From_id(string a_chapter_id, string a_quest_id)
	{
		battle_quest_mast_Proxy.Make();
		return battle_quest_mast_Proxy.singletonInstance.Get_battle_quest_VO_From_id_local(a_chapter_id, a_quest_id);
	}

	/// <summary>
	/// Returns the first row whose chapter_id and quest_id both match, or null.
	/// </summary>
	public battle_quest_mast_VO Get_battle_quest_VO_From_id_local(string a_chapter_id, string a_quest_id)
	{
		for (int i = 0; i < this.m_battle_quest_mast_VOs_local.elements.Count; i++)
		{
			if (this.m_battle_quest_mast_VOs_local.elements[i].chapter_id == a_chapter_id && this.m_battle_quest_mast_VOs_local.elements[i].quest_id == a_quest_id)
			{
				return this.m_battle_quest_mast_VOs_local.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first row whose tutorial_progress equals the argument, or null. With progress 0
	/// it returns the first row whose tutorial_progress is 0, a row that the list method below
	/// excludes.
	/// </summary>
	public static battle_quest_mast_VO Get_battle_quest_VO_From_tutorial_progress(int progress)
	{
		battle_quest_mast_Proxy.Make();
		for (int i = 0; i < battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i].tutorial_progress == progress)
			{
				return battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// All quests of one chapter in table order, or an empty list when the chapter has none.
	/// </summary>
	public static List<battle_quest_mast_VO> Get_battle_quest_VO_list_From_id(string a_chapter_id)
	{
		battle_quest_mast_Proxy.Make();
		List<battle_quest_mast_VO> list = new List<battle_quest_mast_VO>();
		for (int i = 0; i < battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i].chapter_id == a_chapter_id)
			{
				list.Add(battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Takes no argument and returns every row whose tutorial_progress is nonzero, in table order.
	/// </summary>
	public static List<battle_quest_mast_VO> Get_battle_quest_VOs_From_tutorial_progress()
	{
		battle_quest_mast_Proxy.Make();
		List<battle_quest_mast_VO> list = new List<battle_quest_mast_VO>();
		for (int i = 0; i < battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i].tutorial_progress != 0)
			{
				list.Add(battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// The first row with the quest id supplies the chapter. Returns string.Empty when the quest id
	/// is absent.
	/// </summary>
	public static string Get_chapter_id_From_quest_id(string a_quest_id)
	{
		battle_quest_mast_Proxy.Make();
		for (int i = 0; i < battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i].quest_id == a_quest_id)
			{
				return battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i].chapter_id;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Zero-based position of a quest among its chapter's rows in table order. Example: if the
	/// chapter's rows are q1, q2, q3, then q3 gives 2. A quest id that is not in the table also
	/// gives 0, the same as the first quest, so 0 alone does not prove the quest exists.
	/// </summary>
	public static int Get_quest_number_From_quest_id(string a_quest_id)
	{
		battle_quest_mast_Proxy.Make();
		// Resolves the chapter first so the position is counted only among that chapter's rows.
		string a_chapter_id = battle_quest_mast_Proxy.Get_chapter_id_From_quest_id(a_quest_id);
		List<battle_quest_mast_VO> list = new List<battle_quest_mast_VO>();
		for (int i = 0; i < battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements.Count; i++)
		{
			if (battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i].chapter_id == a_chapter_id)
			{
				list.Add(battle_quest_mast_Proxy.m_battle_quest_mast_VOs.elements[i]);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j].quest_id == a_quest_id)
			{
				return j;
			}
		}
		return 0;
	}
}
