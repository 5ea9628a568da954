/*
 * Stores chain rows for characters in a ScriptableObject list, each with an end_time and ten
 * numbered pairs of next_condition_type and next_motion_id. Each condition type goes with the
 * motion id that has the same suffix. Init and CheckAlteration on the rows have empty bodies, so
 * the asset's loops only visit rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chain_VO
{
    public string chara_id;
    public int id;
    public float end_time;
    /// <summary>
    /// The pairs are fixed fields rather than a list, so a row always has room for exactly ten
    /// pairs, and an eleventh pair would need new fields here.
    /// </summary>
    public int next_condition_type_1;
    public int next_motion_id_1;
    public int next_condition_type_2;
    public int next_motion_id_2;
    public int next_condition_type_3;
    public int next_motion_id_3;
    public int next_condition_type_4;
    public int next_motion_id_4;
    public int next_condition_type_5;
    public int next_motion_id_5;
    public int next_condition_type_6;
    public int next_motion_id_6;
    public int next_condition_type_7;
    public int next_motion_id_7;
    public int next_condition_type_8;
    public int next_motion_id_8;
    public int next_condition_type_9;
    public int next_motion_id_9;
    public int next_condition_type_10;
    public int next_motion_id_10;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chain_VOs : ScriptableObject
{
    public List<chain_VO> elements = new List<chain_VO >();
    public void Init()
    {
        for(int i=0; i < elements.Count; i++)
        {
            elements[i].Init();
        }
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].CheckAlteration(ref cheatLog);
        }
    }
}
