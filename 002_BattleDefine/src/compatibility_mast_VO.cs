/*
 * Holds element compatibility rows in a ScriptableObject list, each giving a float bonus for an
 * attack_element against a target_race. Init copies bonus into a private GuardFloat, and
 * CheckAlteration logs the row when the public bonus differs from that copy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class compatibility_mast_VO
{
    public string attack_element;
    public string target_race;
    public float bonus;
    [NonSerialized]
    private GuardFloat bonus_guard_param;

    // 相性計算における倍率のガード付き入手
    public float bonus_guard
    {
        get
        {
            return (float)bonus_guard_param;
        }
    }
    public void Init()
    {
        bonus_guard_param = new GuardFloat(bonus);
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        // 相性計算における倍率取得
        if (bonus != (float)bonus_guard_param)
        {
            // The log key is attack_element alone, so two rows with the same attack_element and
            // different target_race produce entries with the same key.
            cheatLog.AddMasterDataAlerationString("compatibility_mast", attack_element, "bonus", (float)bonus_guard_param, bonus);
        }
    }
}

public class compatibility_mast_VOs : ScriptableObject
{
    public List<compatibility_mast_VO> elements = new List<compatibility_mast_VO >();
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
