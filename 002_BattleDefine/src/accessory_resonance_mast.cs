/** マスターデータ accessory_resonance_mast */
[System.Serializable]
public class accessory_resonance_mast_VO
{
	/// <summary>
	/// accessory_id is the id written to the cheat log. chara_id and slot are not included, so rows
	/// that share an accessory_id log under the same key.
	/// </summary>
	public string accessory_id;
	public string chara_id;
	public int slot;
	public string buff_name;
	public string buff_icon;
	public string buff_id;
	public float buff_param;
	/// <summary>
	/// buff_param is the only guarded field in this row. Init captures it and CheckAlteration
	/// compares against that copy.
	/// </summary>
	[System.NonSerialized] private GuardProperty.GuardFloat buff_param_guard_param;
	public float buff_param_guard { get { return (float)buff_param_guard_param; } }
	public string buff_desc;

	public void Init()
	{
		this.buff_param_guard_param = new GuardProperty.GuardFloat(buff_param);
	}

	/// <summary>
	/// Reports under table "accessory_resonance_mast" when buff_param no longer equals its
	/// snapshot. For example, snapshot 0.15 with current 0.5 adds one entry. Comparison is exact.
	/// </summary>
	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		if (this.buff_param != (float)this.buff_param_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("accessory_resonance_mast", this.accessory_id, "buff_param", (float)this.buff_param_guard_param, this.buff_param);
		}
	}
}
/** マスターデータ VOs accessory_resonance_mast */
public class accessory_resonance_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Init must run over all rows before CheckAlteration. Both loops visit each row once in list
	/// order and share one log.
	/// </summary>
	public System.Collections.Generic.List<accessory_resonance_mast_VO> elements = new System.Collections.Generic.List<accessory_resonance_mast_VO>();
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
