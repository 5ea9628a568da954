/*
 * Serializable salvage row that adds name, description, difficulty and area id to request_mast_VO.
 */
using System;

[Serializable]
public class battle_salvage_mast_VO : request_mast_VO
{
	public string salvage_name;

	public string salvage_desc;

	public int difficulty;

	public string area_id;
}
