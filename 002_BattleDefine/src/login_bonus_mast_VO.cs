/*
 * Defines one login bonus sheet with seven daily item_info fields and seven matching add_item_info
 * fields. These are numbered day1 to day7 as separate strings rather than an array, so code that
 * picks a day must map the day number to a field itself. The ScriptableObject list of sheets has
 * no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class login_bonus_mast_VO
{
	public string sheet_id;
	public int order;
	public uint sheet_type;
	public string bonus_name;
	public string campaign_name;
	public string campaign_desc;
	public string item_info_day1;
	public string item_info_day2;
	public string item_info_day3;
	public string item_info_day4;
	public string item_info_day5;
	public string item_info_day6;
	public string item_info_day7;
	public string add_item_info_day1;
	public string add_item_info_day2;
	public string add_item_info_day3;
	public string add_item_info_day4;
	public string add_item_info_day5;
	public string add_item_info_day6;
	public string add_item_info_day7;
	public string sheet_group_id;
	public int no;
}
#endregion

#region
/// <summary>
/// login_bonus_mast VOの複数保持クラス、VO操作用
/// </summary>
public class login_bonus_mast_VOs: ScriptableObject
{
	public List<login_bonus_mast_VO> elements=new List<login_bonus_mast_VO>();

}
#endregion
