/** マスターデータ accessory_rebirth_cost_mast */
[System.Serializable]
public class accessory_rebirth_cost_mast_VO
{
	/// <summary>
	/// All three columns are plain unsigned values with no guard copies, so this table is never
	/// checked for alteration.
	/// </summary>
	public uint rarity;
	public uint limit_over_count;
	public uint rebirth_cost;

	/// <summary>
	/// Empty because no field is guarded. CheckAlteration below is empty too and never adds to the
	/// log.
	/// </summary>
	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs accessory_rebirth_cost_mast */
public class accessory_rebirth_cost_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops call the empty per-row methods, so they change no row and add nothing to the log
	/// for any number of rows.
	/// </summary>
	public System.Collections.Generic.List<accessory_rebirth_cost_mast_VO> elements = new System.Collections.Generic.List<accessory_rebirth_cost_mast_VO>();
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
