/*
 * Describes one exchange entry. exchangeable_from_time and exchangeable_to_time are strings, so
 * any code comparing times must parse them, while stock_num is a signed int. The ScriptableObject
 * list has no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class exchange_mast_VO
{
	public string id;
	public string goods_info;
	public string icon;
	public string name;
	public string description;
	public string goods_type;
	public string item_info;
	public int stock_num;
	public bool featured_flg;
	public bool event_flg;
	public string exchangeable_from_time;
	public string exchangeable_to_time;
}
#endregion

#region
/// <summary>
/// exchange_mast VOの複数保持クラス、VO操作用
/// </summary>
public class exchange_mast_VOs: ScriptableObject
{
	public List<exchange_mast_VO> elements=new List<exchange_mast_VO>();

}
#endregion
