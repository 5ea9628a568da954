/*
 * Keeps one enemy master row and a ScriptableObject list of them, with alteration checks on
 * fourteen stats: hp, attack, defense, armor, super_armor, tech and speed, each in _default and
 * _max form. Init copies each checked public field into a private GuardInt. CheckAlteration later
 * compares the public field with its copy and reports every mismatch to the CheatLogString. Init
 * must therefore run before CheckAlteration, and before any _guard property is read. The container
 * provides both calls for the whole list.
 */
using System.Collections.Generic;
using UnityEngine;
using GuardProperty;

#region
[System.Serializable]
public class enemy_mast_VO
{
	public string enemy_id;
	public string enemy_name;
	public string enemy_ruby;
	public string motion_id;
	public string anime_id;
	public string skin_name;
	public string buff;
	public string buff_time_rate;
	public string races;
	/// <summary>
	/// Each guarded stat is a public serialized field followed by a NonSerialized private GuardInt,
	/// so the copy is not saved with the asset and exists only after Init.
	/// </summary>
	public int hp_default; [System.NonSerialized] private GuardInt hp_default_guard_param;
	public int hp_default_guard
	{
		// Returns the value captured at Init through GuardInt's int conversion, not the public
		// field, so later writes to hp_default don't change what this returns.
		get { return (int)hp_default_guard_param; }
	}
	public int attack_default; [System.NonSerialized] private GuardInt attack_default_guard_param;
	public int attack_default_guard
	{
		get { return (int)attack_default_guard_param; }
	}
	public int defense_default; [System.NonSerialized] private GuardInt defense_default_guard_param;
	public int defense_default_guard
	{
		get { return (int)defense_default_guard_param; }
	}
	public int armor_default; [System.NonSerialized] private GuardInt armor_default_guard_param;
	public int armor_default_guard
	{
		get { return (int)armor_default_guard_param; }
	}
	public int super_armor_default; [System.NonSerialized] private GuardInt super_armor_default_guard_param;
	public int super_armor_default_guard
	{
		get { return (int)super_armor_default_guard_param; }
	}
	public int tech_default; [System.NonSerialized] private GuardInt tech_default_guard_param;
	public int tech_default_guard
	{
		get { return (int)tech_default_guard_param; }
	}
	public int speed_default; [System.NonSerialized] private GuardInt speed_default_guard_param;
	public int speed_default_guard
	{
		get { return (int)speed_default_guard_param; }
	}
	/// <summary>
	/// luck_default and damage_weight_default have no guard copy, so Init and CheckAlteration skip
	/// them.
	/// </summary>
	public int luck_default;
	public int damage_weight_default;
	public int hp_max; [System.NonSerialized] private GuardInt hp_max_guard_param;
	public int hp_max_guard
	{
		get { return (int)hp_max_guard_param; }
	}
	public int attack_max; [System.NonSerialized] private GuardInt attack_max_guard_param;
	public int attack_max_guard
	{
		get { return (int)attack_max_guard_param; }
	}
	public int defense_max; [System.NonSerialized] private GuardInt defense_max_guard_param;
	public int defense_max_guard
	{
		get { return (int)defense_max_guard_param; }
	}
	public int armor_max; [System.NonSerialized] private GuardInt armor_max_guard_param;
	public int armor_max_guard
	{
		get { return (int)armor_max_guard_param; }
	}
	public int super_armor_max; [System.NonSerialized] private GuardInt super_armor_max_guard_param;
	public int super_armor_max_guard
	{
		get { return (int)super_armor_max_guard_param; }
	}
	public int tech_max; [System.NonSerialized] private GuardInt tech_max_guard_param;
	public int tech_max_guard
	{
		get { return (int)tech_max_guard_param; }
	}
	public int speed_max; [System.NonSerialized] private GuardInt speed_max_guard_param;
	public int speed_max_guard
	{
		get { return (int)speed_max_guard_param; }
	}
	/// <summary>
	/// luck_max is likewise unguarded, and the growth id, gauge and rate fields that follow are not
	/// checked either.
	/// </summary>
	public int luck_max;
	public string hp_growth_id;
	public string attack_growth_id;
	public string defense_growth_id;
	public string armor_growth_id;
	public string super_armor_growth_id;
	public string tech_growth_id;
	public string speed_growth_id;
	public string luck_growth_id;
	public int hp_gauge_num;
	public string hp_gauge_rate;
	public string form_prefix;
	public string buff_param_rate;

	/// <summary>
	/// Builds a fresh GuardInt from the current value of each of the fourteen guarded fields.
	/// Calling it again replaces every copy with the field values of that moment, so a change made
	/// before the second call is no longer reported.
	/// </summary>
	public void Init()
	{
		hp_default_guard_param = new GuardInt(hp_default);
		attack_default_guard_param = new GuardInt(attack_default);
		defense_default_guard_param = new GuardInt(defense_default);
		armor_default_guard_param = new GuardInt(armor_default);
		super_armor_default_guard_param = new GuardInt(super_armor_default);
		tech_default_guard_param = new GuardInt(tech_default);
		speed_default_guard_param = new GuardInt(speed_default);
		hp_max_guard_param = new GuardInt(hp_max);
		attack_max_guard_param = new GuardInt(attack_max);
		defense_max_guard_param = new GuardInt(defense_max);
		armor_max_guard_param = new GuardInt(armor_max);
		super_armor_max_guard_param = new GuardInt(super_armor_max);
		tech_max_guard_param = new GuardInt(tech_max);
		speed_max_guard_param = new GuardInt(speed_max);
	}

	/// <summary>
	/// Compares each guarded field with its Init copy in a fixed order, from hp_default to
	/// speed_max, and adds one log entry per mismatch; equal values add nothing. Example: if Init
	/// saw hp_default as 500 and the field now reads 9999, the first check fails and the log gets
	/// enemy_mast, this enemy_id, hp_default, 500, 9999. Nothing here updates the copies, so a
	/// deliberate write to a guarded field after Init is reported on every later call.
	/// </summary>
	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		if (hp_default != (int)hp_default_guard_param)
		{
			// Argument order is table name, row key, field name, the value captured at Init, then
			// the current field value.
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "hp_default", (int)hp_default_guard_param, hp_default);
		}
		if (attack_default != (int)attack_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "attack_default", (int)attack_default_guard_param, attack_default);
		}
		if (defense_default != (int)defense_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "defense_default", (int)defense_default_guard_param, defense_default);
		}
		if (armor_default != (int)armor_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "armor_default", (int)armor_default_guard_param, armor_default);
		}
		if (super_armor_default != (int)super_armor_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "super_armor_default", (int)super_armor_default_guard_param, super_armor_default);
		}
		if (tech_default != (int)tech_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "tech_default", (int)tech_default_guard_param, tech_default);
		}
		if (speed_default != (int)speed_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "speed_default", (int)speed_default_guard_param, speed_default);
		}
		if (hp_max != (int)hp_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "hp_max", (int)hp_max_guard_param, hp_max);
		}
		if (attack_max != (int)attack_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "attack_max", (int)attack_max_guard_param, attack_max);
		}
		if (defense_max != (int)defense_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "defense_max", (int)defense_max_guard_param, defense_max);
		}
		if (armor_max != (int)armor_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "armor_max", (int)armor_max_guard_param, armor_max);
		}
		if (super_armor_max != (int)super_armor_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "super_armor_max", (int)super_armor_max_guard_param, super_armor_max);
		}
		if (tech_max != (int)tech_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "tech_max", (int)tech_max_guard_param, tech_max);
		}
		if (speed_max != (int)speed_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("enemy_mast", enemy_id, "speed_max", (int)speed_max_guard_param, speed_max);
		}
	}
}
#endregion

#region
/// <summary>
/// enemy_mast VOの複数保持クラス、VO操作用
/// </summary>
public class enemy_mast_VOs: ScriptableObject
{
	/// <summary>
	/// Empty until rows are added, and Init must run over the list before CheckAlteration so that
	/// every row has its copies.
	/// </summary>
	public List<enemy_mast_VO> elements=new List<enemy_mast_VO>();

	public void Init()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].Init();
		}
	}

	/// <summary>
	/// Passes the same cheatLog by reference to each row in list order, so all rows add to one log.
	/// </summary>
	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].CheckAlteration(ref cheatLog);
		}
	}
}
#endregion
