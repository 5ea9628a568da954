/*
 * Describes one item by item_id, with rarity and element_type as uint and display_flg as int. The
 * rows are kept in a ScriptableObject list that has no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class item_mast_VO
{
	public string item_id;
	public uint rarity;
	public string item_type;
	public string icon_type;
	public uint element_type;
	public string name;
	public string description;
	public int display_flg;
	public int no;
}
#endregion

#region
/// <summary>
/// item_mast VOの複数保持クラス、VO操作用
/// </summary>
public class item_mast_VOs: ScriptableObject
{
	public List<item_mast_VO> elements=new List<item_mast_VO>();

}
#endregion
