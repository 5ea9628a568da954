/*
 * Holds one gacha control row in a ScriptableObject list without Init or CheckAlteration.
 * term_display and gacha_help are uint, and gacha_group_id names a group.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class gacha_control_mast_VO
{
	public string gacha_control_id;
	public string name;
	public uint term_display;
	public uint gacha_help;
	public string gacha_group_id;
}
#endregion

#region
/// <summary>
/// gacha_control_mast VOの複数保持クラス、VO操作用
/// </summary>
public class gacha_control_mast_VOs: ScriptableObject
{
	public List<gacha_control_mast_VO> elements=new List<gacha_control_mast_VO>();

}
#endregion
