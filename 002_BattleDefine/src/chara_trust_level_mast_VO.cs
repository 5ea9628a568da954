/*
 * Holds trust level rows in a ScriptableObject list, each giving a trust_level an incentive_type,
 * a message and a table_type. The row Init and CheckAlteration do nothing, so the asset's loops
 * over them have no effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_trust_level_mast_VO
{
    public uint trust_level;
    public string incentive_type;
    public string message;
    public string table_type;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_trust_level_mast_VOs : ScriptableObject
{
    public List<chara_trust_level_mast_VO> elements = new List<chara_trust_level_mast_VO >();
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
