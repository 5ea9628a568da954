/*
 * Maps each costume_id to a bgm_name through rows kept in a ScriptableObject list. The row Init
 * and CheckAlteration are empty, so calling them through the asset has no effect beyond running
 * the loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_bgm_mast_VO
{
    public string costume_id;
    public string bgm_name;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_bgm_mast_VOs : ScriptableObject
{
    public List<chara_bgm_mast_VO> elements = new List<chara_bgm_mast_VO >();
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
