/** マスターデータ accessory_mast */
[System.Serializable]
public class accessory_mast_VO
{
	/// <summary>
	/// accessory_id is the row identifier passed to every cheat log entry this class writes. Every
	/// field of a row reports under the same id, so entries for one row differ only by field name
	/// and values.
	/// </summary>
	public string accessory_id;
	public string accessory_name;
	public string accessory_desc;
	public string accessory_type;
	public string accessory_sub_type;
	public int accessory_skill_type;
	public uint rarity;
	public uint element_type;
	public string attack_elements;
	public string battle_icon_id;
	public string motion_id;
	/// <summary>
	/// Each guarded stat uses the same three members: the serialized public field, a non-serialized
	/// guard copy, and a read-only _guard property. Adding a guarded stat needs all three, plus one
	/// line in Init and one block in CheckAlteration. Without the Init line the copy is never
	/// filled. Without the CheckAlteration block a change to the field goes unreported.
	/// </summary>
	public int power_default;
	/// <summary>
	/// NonSerialized keeps the guard copy out of Unity serialization. The asset never loads or
	/// saves it, so Init is the only place in this class that sets it.
	/// </summary>
	[System.NonSerialized] private GuardProperty.GuardInt power_default_guard_param;
	/// <summary>
	/// Returns the value Init captured, not the live field. A later write to power_default does not
	/// change what this property returns until Init runs again.
	/// </summary>
	public int power_default_guard { get { return (int)power_default_guard_param; } }
	public int critical_default;
	[System.NonSerialized] private GuardProperty.GuardInt critical_default_guard_param;
	public int critical_default_guard { get { return (int)critical_default_guard_param; } }
	/// <summary>
	/// Float fields use GuardFloat and int fields use GuardInt, so each guard type matches its
	/// field. The cast back yields the same type the comparison in CheckAlteration expects.
	/// </summary>
	public float buff_time_default;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_time_default_guard_param;
	public float buff_time_default_guard { get { return (float)buff_time_default_guard_param; } }
	public float cooltime_default;
	[System.NonSerialized] private GuardProperty.GuardFloat cooltime_default_guard_param;
	public float cooltime_default_guard { get { return (float)cooltime_default_guard_param; } }
	/// <summary>
	/// count_default is a float with a GuardFloat copy, while count_add below is an int with a
	/// GuardInt copy. A guard's type must follow a change to its field's type.
	/// </summary>
	public float count_default;
	[System.NonSerialized] private GuardProperty.GuardFloat count_default_guard_param;
	public float count_default_guard { get { return (float)count_default_guard_param; } }
	public float revision_default;
	[System.NonSerialized] private GuardProperty.GuardFloat revision_default_guard_param;
	public float revision_default_guard { get { return (float)revision_default_guard_param; } }
	/// <summary>
	/// through and characteristic have no guard copy. Init does not capture them and
	/// CheckAlteration does not compare them.
	/// </summary>
	public uint through;
	public string characteristic;
	public int power_max;
	[System.NonSerialized] private GuardProperty.GuardInt power_max_guard_param;
	public int power_max_guard { get { return (int)power_max_guard_param; } }
	public int critical_max;
	[System.NonSerialized] private GuardProperty.GuardInt critical_max_guard_param;
	public int critical_max_guard { get { return (int)critical_max_guard_param; } }
	public float buff_time_max;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_time_max_guard_param;
	public float buff_time_max_guard { get { return (float)buff_time_max_guard_param; } }
	public float revision_max;
	[System.NonSerialized] private GuardProperty.GuardFloat revision_max_guard_param;
	public float revision_max_guard { get { return (float)revision_max_guard_param; } }
	/// <summary>
	/// The growth_id strings are plain data with no guard copies, so no change to them is ever
	/// logged.
	/// </summary>
	public string power_growth_id;
	public string critical_growth_id;
	public string buff_time_growth_id;
	public string revision_growth_id;
	public float cooltime_add;
	[System.NonSerialized] private GuardProperty.GuardFloat cooltime_add_guard_param;
	public float cooltime_add_guard { get { return (float)cooltime_add_guard_param; } }
	/// <summary>
	/// count_add is one of the int fields covered by both Init and CheckAlteration.
	/// </summary>
	public int count_add;
	[System.NonSerialized] private GuardProperty.GuardInt count_add_guard_param;
	public int count_add_guard { get { return (int)count_add_guard_param; } }
	public int hp_default;
	[System.NonSerialized] private GuardProperty.GuardInt hp_default_guard_param;
	public int hp_default_guard { get { return (int)hp_default_guard_param; } }
	public int attack_default;
	[System.NonSerialized] private GuardProperty.GuardInt attack_default_guard_param;
	public int attack_default_guard { get { return (int)attack_default_guard_param; } }
	public int defense_default;
	[System.NonSerialized] private GuardProperty.GuardInt defense_default_guard_param;
	public int defense_default_guard { get { return (int)defense_default_guard_param; } }
	public int tech_default;
	[System.NonSerialized] private GuardProperty.GuardInt tech_default_guard_param;
	public int tech_default_guard { get { return (int)tech_default_guard_param; } }
	public int speed_default;
	[System.NonSerialized] private GuardProperty.GuardInt speed_default_guard_param;
	public int speed_default_guard { get { return (int)speed_default_guard_param; } }
	public int luck_default;
	[System.NonSerialized] private GuardProperty.GuardInt luck_default_guard_param;
	public int luck_default_guard { get { return (int)luck_default_guard_param; } }
	public int hp_max;
	[System.NonSerialized] private GuardProperty.GuardInt hp_max_guard_param;
	public int hp_max_guard { get { return (int)hp_max_guard_param; } }
	public int attack_max;
	[System.NonSerialized] private GuardProperty.GuardInt attack_max_guard_param;
	public int attack_max_guard { get { return (int)attack_max_guard_param; } }
	public int defense_max;
	[System.NonSerialized] private GuardProperty.GuardInt defense_max_guard_param;
	public int defense_max_guard { get { return (int)defense_max_guard_param; } }
	public int tech_max;
	[System.NonSerialized] private GuardProperty.GuardInt tech_max_guard_param;
	public int tech_max_guard { get { return (int)tech_max_guard_param; } }
	public int speed_max;
	[System.NonSerialized] private GuardProperty.GuardInt speed_max_guard_param;
	public int speed_max_guard { get { return (int)speed_max_guard_param; } }
	/// <summary>
	/// Unlike hp_max through speed_max, luck_max has no guard copy. Init does not capture it and
	/// CheckAlteration never reports a change to it.
	/// </summary>
	public int luck_max;
	public string hp_growth_id;
	public string attack_growth_id;
	public string defense_growth_id;
	public string tech_growth_id;
	public string speed_growth_id;
	public string luck_growth_id;
	/// <summary>
	/// no, max_limit_over, chara_id and buff_id are stored as loaded and are not part of the
	/// alteration check.
	/// </summary>
	public uint no;
	public uint max_limit_over;
	public string chara_id;
	public string buff_id;
	/// <summary>
	/// Each of the three buff slots guards its param, param_max and param_limit_add values. Its
	/// buff_id and growth_id strings are left unguarded.
	/// </summary>
	public float buff_param;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param_guard_param;
	public float buff_param_guard { get { return (float)buff_param_guard_param; } }
	public float buff_param_max;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param_max_guard_param;
	public float buff_param_max_guard { get { return (float)buff_param_max_guard_param; } }
	public string buff_param_growth_id;
	public float buff_param_limit_add;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param_limit_add_guard_param;
	public float buff_param_limit_add_guard { get { return (float)buff_param_limit_add_guard_param; } }
	public string buff_id2;
	public float buff_param2;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param2_guard_param;
	public float buff_param2_guard { get { return (float)buff_param2_guard_param; } }
	public float buff_param2_max;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param2_max_guard_param;
	public float buff_param2_max_guard { get { return (float)buff_param2_max_guard_param; } }
	public string buff_param2_growth_id;
	public float buff_param2_limit_add;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param2_limit_add_guard_param;
	public float buff_param2_limit_add_guard { get { return (float)buff_param2_limit_add_guard_param; } }
	public string buff_id3;
	public float buff_param3;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param3_guard_param;
	public float buff_param3_guard { get { return (float)buff_param3_guard_param; } }
	public float buff_param3_max;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param3_max_guard_param;
	public float buff_param3_max_guard { get { return (float)buff_param3_max_guard_param; } }
	public string buff_param3_growth_id;
	/// <summary>
	/// protection_desc sits among the third buff slot's fields but is a plain string and is not
	/// checked.
	/// </summary>
	public string protection_desc;
	public float buff_param3_limit_add;
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param3_limit_add_guard_param;
	public float buff_param3_limit_add_guard { get { return (float)buff_param3_limit_add_guard_param; } }
	/// <summary>
	/// lv_default, lv_per_maxlimit and sell_price are unguarded values and never appear in the
	/// cheat log.
	/// </summary>
	public uint lv_default;
	public uint lv_per_maxlimit;
	public int sell_price;
	/// <summary>
	/// None of the chara_type fields, including the three chara_type_buff slots, has a guard copy.
	/// They are outside Init and CheckAlteration.
	/// </summary>
	public int chara_type_group;
	public string chara_type_buff_id;
	public float chara_type_buff_param;
	public float chara_type_buff_param_max;
	public string chara_type_buff_param_growth_id;
	public float chara_type_buff_param_limit_add;
	public string chara_type_buff_id2;
	public float chara_type_buff_param2;
	public float chara_type_buff_param2_max;
	public string chara_type_buff_param2_growth_id;
	public float chara_type_buff_param2_limit_add;
	public string chara_type_buff_id3;
	public float chara_type_buff_param3;
	public float chara_type_buff_param3_max;
	public string chara_type_buff_param3_growth_id;
	public float chara_type_buff_param3_limit_add;
	/// <summary>
	/// coop_skill_control and buff_once are plain ints with no guard copies.
	/// </summary>
	public int coop_skill_control;
	public int buff_once;

	/// <summary>
	/// Takes a snapshot of each guarded field into its copy. It must run after the row's data is
	/// loaded and before CheckAlteration or any _guard getter is used. Calling it again takes a
	/// fresh snapshot of the current values. For example, if power_default was set from 120 to 999
	/// before a second Init, both field and copy hold 999 afterwards, and the change is no longer
	/// reported.
	/// </summary>
	public void Init()
	{
		// Each assignment reads only its own field, so the order of these lines does not affect
		// the result.
		this.power_default_guard_param = new GuardProperty.GuardInt(power_default);
		this.critical_default_guard_param = new GuardProperty.GuardInt(critical_default);
		this.buff_time_default_guard_param = new GuardProperty.GuardFloat(buff_time_default);
		this.cooltime_default_guard_param = new GuardProperty.GuardFloat(cooltime_default);
		this.count_default_guard_param = new GuardProperty.GuardFloat(count_default);
		this.revision_default_guard_param = new GuardProperty.GuardFloat(revision_default);
		this.power_max_guard_param = new GuardProperty.GuardInt(power_max);
		this.critical_max_guard_param = new GuardProperty.GuardInt(critical_max);
		this.buff_time_max_guard_param = new GuardProperty.GuardFloat(buff_time_max);
		this.revision_max_guard_param = new GuardProperty.GuardFloat(revision_max);
		this.cooltime_add_guard_param = new GuardProperty.GuardFloat(cooltime_add);
		this.count_add_guard_param = new GuardProperty.GuardInt(count_add);
		this.hp_default_guard_param = new GuardProperty.GuardInt(hp_default);
		this.attack_default_guard_param = new GuardProperty.GuardInt(attack_default);
		this.defense_default_guard_param = new GuardProperty.GuardInt(defense_default);
		this.tech_default_guard_param = new GuardProperty.GuardInt(tech_default);
		this.speed_default_guard_param = new GuardProperty.GuardInt(speed_default);
		this.luck_default_guard_param = new GuardProperty.GuardInt(luck_default);
		this.hp_max_guard_param = new GuardProperty.GuardInt(hp_max);
		this.attack_max_guard_param = new GuardProperty.GuardInt(attack_max);
		this.defense_max_guard_param = new GuardProperty.GuardInt(defense_max);
		this.tech_max_guard_param = new GuardProperty.GuardInt(tech_max);
		this.speed_max_guard_param = new GuardProperty.GuardInt(speed_max);
		this.buff_param_guard_param = new GuardProperty.GuardFloat(buff_param);
		this.buff_param_max_guard_param = new GuardProperty.GuardFloat(buff_param_max);
		this.buff_param_limit_add_guard_param = new GuardProperty.GuardFloat(buff_param_limit_add);
		this.buff_param2_guard_param = new GuardProperty.GuardFloat(buff_param2);
		this.buff_param2_max_guard_param = new GuardProperty.GuardFloat(buff_param2_max);
		this.buff_param2_limit_add_guard_param = new GuardProperty.GuardFloat(buff_param2_limit_add);
		this.buff_param3_guard_param = new GuardProperty.GuardFloat(buff_param3);
		this.buff_param3_max_guard_param = new GuardProperty.GuardFloat(buff_param3_max);
		this.buff_param3_limit_add_guard_param = new GuardProperty.GuardFloat(buff_param3_limit_add);
	}

	/// <summary>
	/// Compares each guarded field with its snapshot. For every mismatch it appends an entry with
	/// the table name "accessory_mast", this row's accessory_id, the field name, the snapshot value
	/// and the current value, in that order. Fields that still match add nothing, so an unchanged
	/// row leaves cheatLog as it was. Example: power_default loaded as 120 and later set to 999
	/// gives one entry with snapshot 120 and current 999.
	/// </summary>
	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		// The guard copy is cast back to int so both sides compare as plain ints.
		if (this.power_default != (int)this.power_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "power_default", (int)this.power_default_guard_param, this.power_default);
		}
		if (this.critical_default != (int)this.critical_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "critical_default", (int)this.critical_default_guard_param, this.critical_default);
		}
		// Float fields are compared with exact inequality, so any difference is reported, however
		// small. A buff_time_default loaded as 3.0 and later set to 3.01 produces an entry.
		if (this.buff_time_default != (float)this.buff_time_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_time_default", (float)this.buff_time_default_guard_param, this.buff_time_default);
		}
		if (this.cooltime_default != (float)this.cooltime_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "cooltime_default", (float)this.cooltime_default_guard_param, this.cooltime_default);
		}
		if (this.count_default != (float)this.count_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "count_default", (float)this.count_default_guard_param, this.count_default);
		}
		if (this.revision_default != (float)this.revision_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "revision_default", (float)this.revision_default_guard_param, this.revision_default);
		}
		if (this.power_max != (int)this.power_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "power_max", (int)this.power_max_guard_param, this.power_max);
		}
		if (this.critical_max != (int)this.critical_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "critical_max", (int)this.critical_max_guard_param, this.critical_max);
		}
		if (this.buff_time_max != (float)this.buff_time_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_time_max", (float)this.buff_time_max_guard_param, this.buff_time_max);
		}
		if (this.revision_max != (float)this.revision_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "revision_max", (float)this.revision_max_guard_param, this.revision_max);
		}
		if (this.cooltime_add != (float)this.cooltime_add_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "cooltime_add", (float)this.cooltime_add_guard_param, this.cooltime_add);
		}
		if (this.count_add != (int)this.count_add_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "count_add", (int)this.count_add_guard_param, this.count_add);
		}
		// The base-stat blocks cover hp, attack, defense, tech, speed and luck for the default
		// values. For the max values they cover every stat except luck.
		if (this.hp_default != (int)this.hp_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "hp_default", (int)this.hp_default_guard_param, this.hp_default);
		}
		if (this.attack_default != (int)this.attack_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "attack_default", (int)this.attack_default_guard_param, this.attack_default);
		}
		if (this.defense_default != (int)this.defense_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "defense_default", (int)this.defense_default_guard_param, this.defense_default);
		}
		if (this.tech_default != (int)this.tech_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "tech_default", (int)this.tech_default_guard_param, this.tech_default);
		}
		if (this.speed_default != (int)this.speed_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "speed_default", (int)this.speed_default_guard_param, this.speed_default);
		}
		if (this.luck_default != (int)this.luck_default_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "luck_default", (int)this.luck_default_guard_param, this.luck_default);
		}
		if (this.hp_max != (int)this.hp_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "hp_max", (int)this.hp_max_guard_param, this.hp_max);
		}
		if (this.attack_max != (int)this.attack_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "attack_max", (int)this.attack_max_guard_param, this.attack_max);
		}
		if (this.defense_max != (int)this.defense_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "defense_max", (int)this.defense_max_guard_param, this.defense_max);
		}
		if (this.tech_max != (int)this.tech_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "tech_max", (int)this.tech_max_guard_param, this.tech_max);
		}
		if (this.speed_max != (int)this.speed_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "speed_max", (int)this.speed_max_guard_param, this.speed_max);
		}
		// These nine blocks check the guarded values of the three buff slots in slot order. The
		// field name in each entry matches the public field it compares.
		if (this.buff_param != (float)this.buff_param_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param", (float)this.buff_param_guard_param, this.buff_param);
		}
		if (this.buff_param_max != (float)this.buff_param_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param_max", (float)this.buff_param_max_guard_param, this.buff_param_max);
		}
		if (this.buff_param_limit_add != (float)this.buff_param_limit_add_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param_limit_add", (float)this.buff_param_limit_add_guard_param, this.buff_param_limit_add);
		}
		if (this.buff_param2 != (float)this.buff_param2_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param2", (float)this.buff_param2_guard_param, this.buff_param2);
		}
		if (this.buff_param2_max != (float)this.buff_param2_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param2_max", (float)this.buff_param2_max_guard_param, this.buff_param2_max);
		}
		if (this.buff_param2_limit_add != (float)this.buff_param2_limit_add_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param2_limit_add", (float)this.buff_param2_limit_add_guard_param, this.buff_param2_limit_add);
		}
		if (this.buff_param3 != (float)this.buff_param3_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param3", (float)this.buff_param3_guard_param, this.buff_param3);
		}
		if (this.buff_param3_max != (float)this.buff_param3_max_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param3_max", (float)this.buff_param3_max_guard_param, this.buff_param3_max);
		}
		if (this.buff_param3_limit_add != (float)this.buff_param3_limit_add_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_mast", this.accessory_id, "buff_param3_limit_add", (float)this.buff_param3_limit_add_guard_param, this.buff_param3_limit_add);
		}
	}
}
/** マスターデータ VOs accessory_mast */
public class accessory_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Holds the table's rows as stored in the asset. The list starts empty, so on a new asset with
	/// no rows both loops below do nothing.
	/// </summary>
	public System.Collections.Generic.List<accessory_mast_VO> elements = new System.Collections.Generic.List<accessory_mast_VO>();
	/// <summary>
	/// Takes a snapshot of every row once, in list order. It must run after the rows are loaded and
	/// before the first CheckAlteration. Init does not reach a row added to elements later.
	/// </summary>
	public void Init()
	{
		for(int i = 0; i < this.elements.Count; i++)
		{
			this.elements[i].Init();
		}
	}

	/// <summary>
	/// Runs the check on each row with the same cheatLog. Entries from all rows accumulate in one
	/// log, in list order and then field order.
	/// </summary>
	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		for(int i = 0; i < this.elements.Count; i++)
		{
			this.elements[i].CheckAlteration(ref cheatLog);
		}
	}
}
