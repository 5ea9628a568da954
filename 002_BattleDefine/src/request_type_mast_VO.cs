/*
 * Gives each request_type_id a name and description, stored in a ScriptableObject list that has no
 * Init or CheckAlteration methods.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class request_type_mast_VO
{
	public string request_type_id;
	public string request_type_name;
	public string request_type_desc;
}
#endregion

#region
/// <summary>
/// request_type_mast VOの複数保持クラス、VO操作用
/// </summary>
public class request_type_mast_VOs: ScriptableObject
{
	public List<request_type_mast_VO> elements=new List<request_type_mast_VO>();

}
#endregion
