/*
 * Lists prizes under a gacha_weight_id, each with prize_id, rarity, item_info and an unsigned
 * weight. The rows sit in a ScriptableObject list without Init or CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class gacha_weight_mast_VO
{
	public string gacha_weight_id;
	public uint prize_id;
	public uint rarity;
	public string item_info;
	public uint weight;
}
#endregion

#region
/// <summary>
/// gacha_weight_mast VOの複数保持クラス、VO操作用
/// </summary>
public class gacha_weight_mast_VOs: ScriptableObject
{
	public List<gacha_weight_mast_VO> elements=new List<gacha_weight_mast_VO>();

}
#endregion
