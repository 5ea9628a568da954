/*
 * Maps an item_id to a group_name, held in a ScriptableObject list with no Init or CheckAlteration
 * methods.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class exchange_ticket_mast_VO
{
	public string item_id;
	public string group_name;
}
#endregion

#region
/// <summary>
/// exchange_ticket_mast VOの複数保持クラス、VO操作用
/// </summary>
public class exchange_ticket_mast_VOs: ScriptableObject
{
	public List<exchange_ticket_mast_VO> elements=new List<exchange_ticket_mast_VO>();

}
#endregion
