/*
 * Gives one gacha its name, its desc and two weight ids, gacha_weight_id and
 * first_gacha_weight_id. The rows are stored in a ScriptableObject list lacking Init or
 * CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class gacha_mast_VO
{
	public string gacha_id;
	public string name;
	public string desc;
	public string gacha_weight_id;
	public string first_gacha_weight_id;
}
#endregion

#region
/// <summary>
/// gacha_mast VOの複数保持クラス、VO操作用
/// </summary>
public class gacha_mast_VOs: ScriptableObject
{
	public List<gacha_mast_VO> elements=new List<gacha_mast_VO>();

}
#endregion
