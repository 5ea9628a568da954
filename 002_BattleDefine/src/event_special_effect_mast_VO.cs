/*
 * Holds drop_rate, incident_rate and pointup_rate as unsigned integers for an event_id, chara_id
 * and item_id. The rows are kept in a ScriptableObject list that has no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class event_special_effect_mast_VO
{
	public string event_id;
	public string chara_id;
	public string item_id;
	public uint drop_rate;
	public uint incident_rate;
	public uint pointup_rate;
}
#endregion

#region
/// <summary>
/// event_special_effect_mast VOの複数保持クラス、VO操作用
/// </summary>
public class event_special_effect_mast_VOs: ScriptableObject
{
	public List<event_special_effect_mast_VO> elements=new List<event_special_effect_mast_VO>();

}
#endregion
