/*
 * Describes one group AI row, keyed by an integer id rather than a string, and a ScriptableObject
 * list of such rows. The container forwards Init and CheckAlteration to each row, but the row
 * bodies are empty, so no value is guarded or checked.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class enemy_group_ai_VO
{
	public int id;
	public string description;
	public int attack_target;
	public float attack_cool_time;
	public int attacker_num;
	public float put_attack_cool_time;
	public float wait_cool_time;
	public int damage_wait;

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
/// enemy_group_ai VOの複数保持クラス、VO操作用
/// </summary>
public class enemy_group_ai_VOs: ScriptableObject
{
	public List<enemy_group_ai_VO> elements=new List<enemy_group_ai_VO>();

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
