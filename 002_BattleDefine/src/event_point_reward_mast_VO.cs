/*
 * Lists rewards per event_id, and event_point is a ulong, so it can't be negative. The
 * ScriptableObject list of rows has no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class event_point_reward_mast_VO
{
	public string event_id;
	public ulong event_point;
	public string item_info;
}
#endregion

#region
/// <summary>
/// event_point_reward_mast VOの複数保持クラス、VO操作用
/// </summary>
public class event_point_reward_mast_VOs: ScriptableObject
{
	public List<event_point_reward_mast_VO> elements=new List<event_point_reward_mast_VO>();

}
#endregion
