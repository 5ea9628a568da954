/*
 * Stores per-character attack rate rows in a ScriptableObject list: for each chara_id, integer
 * rates for common, skill, spe_skill and throw attacks. None of these values has a guard copy and
 * the row methods are empty, so CheckAlteration on this asset never adds anything to cheatLog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_attack_rate_mast_VO
{
    public string chara_id;
    public int common_attack_rate;
    public int skill_attack_rate;
    public int spe_skill_attack_rate;
    public int throw_attack_rate;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_attack_rate_mast_VOs : ScriptableObject
{
    public List<chara_attack_rate_mast_VO> elements = new List<chara_attack_rate_mast_VO >();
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
