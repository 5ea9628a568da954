/*
 * Holds buff cap rows in a ScriptableObject list; each row carries a cap, a cap_type and a
 * down_cap for one buff_type. The row-level Init and CheckAlteration are empty, so the list-level
 * calls do nothing beyond iterating and never write to cheatLog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class buff_cap_mast_VO
{
    public int buff_type;
    public float cap;
    public int cap_type;
    public float down_cap;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class buff_cap_mast_VOs : ScriptableObject
{
    public List<buff_cap_mast_VO> elements = new List<buff_cap_mast_VO >();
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
