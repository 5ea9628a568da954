/** マスターデータ achievement_mast */
[System.Serializable]
public class achievement_mast_VO
{
	/// <summary>
	/// Plain row data with no guard copies, no Init and no CheckAlteration, so this table takes no
	/// part in the alteration check.
	/// </summary>
	public string achievement_id;
	public string event_achievement_control_id;
	public string achievement_category;
	public uint achievement_category_num;
	public uint level;
	public string desc;
	public int gpgs_type;
}
/** マスターデータ VOs achievement_mast */
public class achievement_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Only holds the rows. The container has no Init or CheckAlteration to call.
	/// </summary>
	public System.Collections.Generic.List<achievement_mast_VO> elements = new System.Collections.Generic.List<achievement_mast_VO>();
}
