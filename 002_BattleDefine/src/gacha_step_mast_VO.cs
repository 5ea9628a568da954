/*
 * Describes one step of a gacha control by step_no. A _1 set and an _n set each hold consume,
 * discount and weight ids, and k_discount_item_info_n exists for the _n side only. Rows live in a
 * ScriptableObject list with no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class gacha_step_mast_VO
{
	public string gacha_control_id;
	public uint step_no;
	public string image_id;
	public string consume_item_info_1;
	public string discount_item_info_1;
	public string gacha_weight_id_1;
	public string consume_item_info_n;
	public string discount_item_info_n;
	public string gacha_weight_id_n;
	public uint step_disp;
	public uint rate_type;
	public string k_discount_item_info_n;
}
#endregion

#region
/// <summary>
/// gacha_step_mast VOの複数保持クラス、VO操作用
/// </summary>
public class gacha_step_mast_VOs: ScriptableObject
{
	public List<gacha_step_mast_VO> elements=new List<gacha_step_mast_VO>();

}
#endregion
