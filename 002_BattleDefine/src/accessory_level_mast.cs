/*
 * Holds accessory level master rows (experience table type, level and reinforcement cost) as
 * serializable entries in a ScriptableObject list. The container's Init and CheckAlteration
 * forward to every element in list order, but the per-row versions do nothing. An empty list makes
 * both container methods return at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// アクセサリーレベルマスタのボックスです。
/// </summary>
[Serializable]
public class accessory_level_mast_VO
{
    public string exp_table_type;

    public uint level;

    public uint reinforce_cost;
    
    public accessory_level_mast_VO()
    {
    }

    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

/// <summary>
/// アクセサリーレベルマスタのHashTable的なもの。
/// それ以上でもそれ以下でもない。
/// </summary>
public class accessory_level_mast_VOs : ScriptableObject
{
    public List<accessory_level_mast_VO> elements = new List<accessory_level_mast_VO>();

    public void Init()
    {
        for (int i = 0; i < this.elements.Count; ++i)
        {
            this.elements[i].Init();
        }
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        for (int i = 0; i < this.elements.Count; ++i)
        {
            this.elements[i].CheckAlteration(ref cheatLog);
        }
    }
}
