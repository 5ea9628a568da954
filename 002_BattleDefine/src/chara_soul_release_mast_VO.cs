/*
 * Holds soul release rows in a ScriptableObject list, with the rank and level needed for release
 * and the cost items as plain fields. Neither type declares Init or CheckAlteration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class chara_soul_release_mast_VO
{
    public string soul_id;
    public string soul_name;
    public string soul_desc;
    public string soul_type;
    // 解放可能ランク
    public uint release_rank;
    // 解放可能レベル
    public uint release_level;
    // 解放コストアイテムリスト
    public string item_info;
}

public class chara_soul_release_mast_VOs : ScriptableObject
{
    public List<chara_soul_release_mast_VO> elements = new List<chara_soul_release_mast_VO >();
}
