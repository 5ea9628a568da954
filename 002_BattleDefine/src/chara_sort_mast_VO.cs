/*
 * Holds character sort rows in a ScriptableObject list, each pairing a chara_sort_id with a
 * chara_type and a description. The row methods are empty, so the asset's Init and CheckAlteration
 * only loop over the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_sort_mast_VO
{
    public string chara_sort_id;
    public string chara_type;
    public string description;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_sort_mast_VOs : ScriptableObject
{
    public List<chara_sort_mast_VO> elements = new List<chara_sort_mast_VO >();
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
