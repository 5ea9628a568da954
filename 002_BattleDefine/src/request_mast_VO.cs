/*
 * Describes one request under a request_type_id, with duration_minute and progress as uint and
 * success conditions given as strings. The rows are kept in a ScriptableObject list with no Init
 * or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class request_mast_VO
{
	public string request_type_id;
	public string request_id;
	public uint duration_minute;
	public string success_condition_status;
	public string success_condition_chara_id;
	public string request_name;
	public string request_desc;
	public uint progress;
}
#endregion

#region
/// <summary>
/// request_mast VOの複数保持クラス、VO操作用
/// </summary>
public class request_mast_VOs: ScriptableObject
{
	public List<request_mast_VO> elements=new List<request_mast_VO>();

}
#endregion
