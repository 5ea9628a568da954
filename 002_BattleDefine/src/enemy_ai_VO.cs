/*
 * Defines one enemy AI row as plain serializable fields, plus a ScriptableObject that keeps a list
 * of such rows. The container's Init and CheckAlteration walk the list in order and call the row
 * methods. Those row methods have empty bodies here, so neither call changes a row or writes to
 * the cheat log.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class enemy_ai_VO
{
	public string enemy_id;
	public int ai;
	public string name;
	public string description;
	public int shape_center;
	public int shape_type;
	public float range;
	public float size1;
	public float size2;
	public int move;
	public float end_time;
	public float cooltime;
	public int turn;
	public int target_cond1;
	public int target1;
	public int target_region1;
	public int target_cond2;
	public int target2;
	public int target_region2;
	public int target_cond3;
	public int target3;
	public int target_region3;
	public int target_cond4;
	public int target4;
	public int target_region4;
	public int cond_check_type;
	public int cond_1;
	public int next_ai_1;
	public int weight_1;
	public int cond_2;
	public int next_ai_2;
	public int weight_2;
	public int cond_3;
	public int next_ai_3;
	public int weight_3;
	public int cond_4;
	public int next_ai_4;
	public int weight_4;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
#endregion

#region
/// <summary>
/// enemy_ai VOの複数保持クラス、VO操作用
/// </summary>
public class enemy_ai_VOs: ScriptableObject
{
	/// <summary>
	/// Starts as an empty list, so both loops below make no calls until rows are added.
	/// </summary>
	public List<enemy_ai_VO> elements=new List<enemy_ai_VO>();

	public void Init()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].Init();
		}
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].CheckAlteration(ref cheatLog);
		}
	}
}
#endregion
