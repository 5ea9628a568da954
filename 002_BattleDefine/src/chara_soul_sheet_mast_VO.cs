/*
 * Holds per-character soul sheet rows in a ScriptableObject list, each with a sheet_id, rank and
 * level release conditions with their soul point amounts, and linked soul ids. Neither type
 * declares Init or CheckAlteration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class chara_soul_sheet_mast_VO
{
    public string chara_id;
    public uint sheet_id;
    public string sheet_name;
    public uint release_sheet_rank;
    public uint release_sheet_rank_soul_point;
    public uint release_sheet_level;
    public uint release_sheet_level_soul_point;
    public string soul_id;
    // 素材アイテムリスト
    public string comp_item_info;
    public string comp_soul_id;
}

public class chara_soul_sheet_mast_VOs : ScriptableObject
{
    public List<chara_soul_sheet_mast_VO> elements = new List<chara_soul_sheet_mast_VO >();
}
