/*
 * Pairs an event_achievement_control_id with a title, and keeps a ScriptableObject list of those
 * rows that has no Init or CheckAlteration methods.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class event_achievement_control_mast_VO
{
	public string event_achievement_control_id;
	public string title;
}
#endregion

#region
/// <summary>
/// event_achievement_control_mast VOの複数保持クラス、VO操作用
/// </summary>
public class event_achievement_control_mast_VOs: ScriptableObject
{
	public List<event_achievement_control_mast_VO> elements=new List<event_achievement_control_mast_VO>();

}
#endregion
