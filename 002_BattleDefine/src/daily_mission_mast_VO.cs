/*
 * Stores daily mission rows in a ScriptableObject list, each with an id, type, name, completion
 * text, a times count and clear_item_info. Neither type declares Init or CheckAlteration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class daily_mission_mast_VO
{
    public string daily_mission_id;
    public string daily_mission_type;
    public string mission_name;
    public string complete_cinditon;
    public uint times;
    public string clear_item_info;
}

public class daily_mission_mast_VOs : ScriptableObject
{
    public List<daily_mission_mast_VO> elements = new List<daily_mission_mast_VO >();
}
