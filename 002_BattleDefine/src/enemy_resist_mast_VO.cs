/*
 * Holds one enemy's resistance values, an integer per attack kind plus an ex_resist string and
 * critical_resist, and a ScriptableObject list of such rows. Unlike enemy_mast_VO, these integers
 * have no guard copies. Init and CheckAlteration are forwarded by the container to each row but do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class enemy_resist_mast_VO
{
	public string enemy_id;
	public int common_attack_resist;
	public int skill_attack_resist;
	public int spe_skill_attack_resist;
	public int throw_resist;
	public int bow_attack_resist;
	public int throw_bullet_resist;
	public int high_attack_resist;
	public string ex_resist;
	public int critical_resist;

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
/// enemy_resist_mast VOの複数保持クラス、VO操作用
/// </summary>
public class enemy_resist_mast_VOs: ScriptableObject
{
	public List<enemy_resist_mast_VO> elements=new List<enemy_resist_mast_VO>();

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
