/*
 * Holds per-character story condition rows in a ScriptableObject list: scenario identity and title
 * fields plus the chara_level, chara_trust_level and achievement_id tied to each. Neither type
 * declares Init or CheckAlteration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class chara_story_condition_mast_VO
{
    public string chara_id;
    public string scenario_id;
    public string scenario_type;
    public uint scenario_num;
    public string scenario_title;
    public string scenario_name;
    public string relation_chara_id;
    public int chara_level;
    public int chara_trust_level;
    public string achievement_id;
}

public class chara_story_condition_mast_VOs : ScriptableObject
{
    public List<chara_story_condition_mast_VO> elements = new List<chara_story_condition_mast_VO >();
}
