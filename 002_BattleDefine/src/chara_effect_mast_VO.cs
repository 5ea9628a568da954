/*
 * Holds character effect rows in a ScriptableObject list; neither type declares Init or
 * CheckAlteration, so this asset takes no part in guard checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class chara_effect_mast_VO
{
    public string chara_id;
    public uint effect_id;
    public string name;
    public List<int > effect_position;
    public uint direction;
}

public class chara_effect_mast_VOs : ScriptableObject
{
    public List<chara_effect_mast_VO> elements = new List<chara_effect_mast_VO >();
}
