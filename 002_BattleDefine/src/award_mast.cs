/** マスターデータ award_mast */
[System.Serializable]
public class award_mast_VO
{
	/// <summary>
	/// Plain row data with no guard copies and no Init or CheckAlteration, so nothing here is
	/// checked for alteration.
	/// </summary>
	public string award_id;
	public string award_name;
	public string ruby;
	public int rarity;
	public int award_category;
	public string description;
}
/** マスターデータ VOs award_mast */
public class award_mast_VOs : UnityEngine.ScriptableObject
{
	public System.Collections.Generic.List<award_mast_VO> elements = new System.Collections.Generic.List<award_mast_VO>();
}
