/*
 * Stores one event row whose fields are all strings, among them a gacha_control_id named like the
 * key of gacha_control_mast_VO. The ScriptableObject list of rows has no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class event_control_mast_VO
{
	public string event_id;
	public string chapter_id;
	public string event_type;
	public string webview_url;
	public string gacha_control_id;
	public string event_name;
}
#endregion

#region
/// <summary>
/// event_control_mast VOの複数保持クラス、VO操作用
/// </summary>
public class event_control_mast_VOs: ScriptableObject
{
	public List<event_control_mast_VO> elements=new List<event_control_mast_VO>();

}
#endregion
