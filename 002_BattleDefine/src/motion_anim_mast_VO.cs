/*
 * Names the animation clips and effects for one chara_id, with one string field per motion slot.
 * The rows sit in a ScriptableObject list whose Init and CheckAlteration loops call row methods
 * with empty bodies. Most slots follow the same group of four fields: a _1 and a _2 clip name, an
 * effect name, and a float offset for that effect.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class motion_anim_mast_VO
{
	public string chara_id;
	public string move;
	public string attack1_1;
	public string attack1_2;
	public string effect_attack1;
	/// <summary>
	/// Each _offset float belongs to the effect field just above it.
	/// </summary>
	public float effect_attack1_offset;
	public string attack2_1;
	public string attack2_2;
	public string effect_attack2;
	public float effect_attack2_offset;
	public string attack3_1;
	public string attack3_2;
	public string effect_attack3;
	public float effect_attack3_offset;
	public string attack4_1;
	public string attack4_2;
	public string effect_attack4;
	public float effect_attack4_offset;
	public string attack5_1;
	public string attack5_2;
	public string effect_attack5;
	public float effect_attack5_offset;
	public string ex_attack1_1;
	public string ex_attack1_2;
	public string effect_ex_attack1;
	public float effect_ex_attack1_offset;
	public string ex_attack2_1;
	public string ex_attack2_2;
	public string effect_ex_attack2;
	public float effect_ex_attack2_offset;
	/// <summary>
	/// Charge slots exist only for attack1 and attack3, and they name their clips attackN_charge
	/// and attackN_charge_2 rather than _1 and _2.
	/// </summary>
	public string attack1_charge;
	public string attack1_charge_2;
	public string effect_attack1_charge;
	public float effect_attack1_charge_offset;
	public string attack3_charge;
	public string attack3_charge_2;
	public string effect_attack3_charge;
	public float effect_attack3_charge_offset;
	public string slash_down_1;
	public string slash_down_2;
	public string effect_slash_down;
	public float effect_slash_down_offset;
	public string thrust_1;
	public string thrust_2;
	public string effect_thrust;
	public float effect_thrust_offset;
	public string skill_attack_1;
	public string skill_attack_2;
	public string effect_skill_attack;
	public float effect_skill_attack_offset;
	/// <summary>
	/// dash has five fields: dash_1 and dash_2 with no effect of their own, then dash_attack with
	/// its own effect and offset.
	/// </summary>
	public string dash_1;
	public string dash_2;
	public string dash_attack;
	public string effect_dash_attack;
	public float effect_dash_attack_offset;
	public string upper1_1;
	public string upper1_2;
	public string effect_upper1;
	public float effect_upper1_offset;
	public string skill_magic_1;
	public string skill_magic_2;
	public string effect_skill_magic;
	public float effect_skill_magic_offset;
	/// <summary>
	/// special_attack, thrust_3 and guard are single clip names with no effect or offset, like move
	/// above and copy at the end.
	/// </summary>
	public string special_attack;
	public string thrust_3;
	public string guard;
	public string param1_1;
	public string param1_2;
	public string effect_param1;
	public float effect_param1_offset;
	public string param2_1;
	public string param2_2;
	public string effect_param2;
	public float effect_param2_offset;
	public string copy;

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
/// motion_anim_mast VOの複数保持クラス、VO操作用
/// </summary>
public class motion_anim_mast_VOs: ScriptableObject
{
	public List<motion_anim_mast_VO> elements=new List<motion_anim_mast_VO>();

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
