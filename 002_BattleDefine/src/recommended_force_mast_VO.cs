/*
 * Holds recommended strength per dificality, with hp, attack and defense in _default and _max
 * form, a growth id for each, and an integer correction. Unlike the same-named fields in
 * enemy_mast_VO, these have no GuardInt copies. Init and CheckAlteration are forwarded by the
 * container to every row but check nothing.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class recommended_force_mast_VO
{
	public int dificality;
	public int hp_default;
	public int attack_default;
	public int defense_default;
	public int hp_max;
	public int attack_max;
	public int defense_max;
	public string hp_growth_id;
	public string attack_growth_id;
	public string defense_growth_id;
	public int correction;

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
/// recommended_force_mast VOの複数保持クラス、VO操作用
/// </summary>
public class recommended_force_mast_VOs: ScriptableObject
{
	public List<recommended_force_mast_VO> elements=new List<recommended_force_mast_VO>();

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
