/*
 * Stores soul rows in a ScriptableObject list, each with a soul_type, name, effect, float value,
 * desc, type, set and remarks; neither type declares Init or CheckAlteration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class chara_soul_mast_VO
{
    public string soul_type;
    public string name;
    public string effect;
    public float value;
    public string desc;
    public string type;
    public uint set;
    public string remarks;
}

public class chara_soul_mast_VOs : ScriptableObject
{
    public List<chara_soul_mast_VO> elements = new List<chara_soul_mast_VO >();
}
