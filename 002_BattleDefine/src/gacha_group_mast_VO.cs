/*
 * Ties a gacha_group_id to a gacha_id, a pp_gacha_id, display text and an image_id. The
 * ScriptableObject list of rows has no Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class gacha_group_mast_VO
{
	public string gacha_group_id;
	public string gacha_id;
	public string name;
	public string desc;
	public string pp_gacha_id;
	public string image_id;
}
#endregion

#region
/// <summary>
/// gacha_group_mast VOの複数保持クラス、VO操作用
/// </summary>
public class gacha_group_mast_VOs: ScriptableObject
{
	public List<gacha_group_mast_VO> elements=new List<gacha_group_mast_VO>();

}
#endregion
