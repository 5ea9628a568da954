/** マスターデータ attack */
[System.Serializable]
public class attack_VO
{
	/// <summary>
	/// chara_id, not id, is the key written to the cheat log. Entries for different attacks of one
	/// character share that key and differ only by field name and values.
	/// </summary>
	public string chara_id;
	public int id;
	public float end_time;
	/// <summary>
	/// power and const_power are the only guarded values. critical, the buff values and the shape,
	/// size, damage and effect values are neither captured by Init nor checked.
	/// </summary>
	public float power;
	[System.NonSerialized] private GuardProperty.GuardFloat power_guard_param;
	public float power_guard { get { return (float)power_guard_param; } }
	public float const_power;
	[System.NonSerialized] private GuardProperty.GuardFloat const_power_guard_param;
	public float const_power_guard { get { return (float)const_power_guard_param; } }
	public float critical;
	public string buff;
	public float buff_param;
	public float buff_time;
	public string characteristic;
	public int region;
	public int shape_type;
	public float shape_x;
	public float shape_y;
	public float shape_z;
	public float size_x;
	public float size_y;
	public float size_z;
	public int max_hit_num;
	public int damage_motion;
	public int damage_return;
	public float damage_time;
	public float damage_move_x;
	public float damage_move_y;
	public float damage_move_z;
	public float hit_stop_time;
	public float chara_vib;
	public string hit_effect;
	public float hit_effect_angle;
	public string hit_se;
	public float pitch;
	public float camera_vib;
	public float camera_vib_time;
	public int buff_param_type;
	public string attack_elements;

	/// <summary>
	/// Takes a snapshot of power and const_power. It must run after loading and before
	/// CheckAlteration or the _guard getters, which return the snapshot rather than the live field.
	/// </summary>
	public void Init()
	{
		this.power_guard_param = new GuardProperty.GuardFloat(power);
		this.const_power_guard_param = new GuardProperty.GuardFloat(const_power);
	}

	/// <summary>
	/// Uses exact float comparison under table "attack". For example, power loaded as 1.5 and later
	/// set to 1.6 logs snapshot 1.5 and current 1.6.
	/// </summary>
	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		if (this.power != (float)this.power_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("attack", this.chara_id, "power", (float)this.power_guard_param, this.power);
		}
		if (this.const_power != (float)this.const_power_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("attack", this.chara_id, "const_power", (float)this.const_power_guard_param, this.const_power);
		}
	}
}
/** マスターデータ VOs attack */
public class attack_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Each call is applied to every row in list order, with one shared log for CheckAlteration.
	/// </summary>
	public System.Collections.Generic.List<attack_VO> elements = new System.Collections.Generic.List<attack_VO>();
	public void Init()
	{
		for(int i = 0; i < this.elements.Count; i++)
		{
			this.elements[i].Init();
		}
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		for(int i = 0; i < this.elements.Count; i++)
		{
			this.elements[i].CheckAlteration(ref cheatLog);
		}
	}
}
