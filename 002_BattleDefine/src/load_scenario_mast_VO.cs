/*
 * Scenario row, grouped by id and ordered by no, with the ScriptableObject list
 * internal_load_scenario_Proxy reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class load_scenario_mast_VO
{
    public string   id    ;
    public int      no    ;
    public string   text;
}

public class load_scenario_mast_VOs : ScriptableObject
{
    public List<load_scenario_mast_VO> elements = new List<load_scenario_mast_VO>();

}
