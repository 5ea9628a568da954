/*
 * Stores timed color rows in a ScriptableObject list: per chara_id and id, an end_time, a
 * target_anim, a fade_time and r, g, b, a components as floats. The row methods are empty, so the
 * asset's Init and CheckAlteration loops change nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class color_VO
{
    public string chara_id;
    public int id;
    public float end_time;
    public int target_anim;
    public float fade_time;
    public float r;
    public float g;
    public float b;
    public float a;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class color_VOs : ScriptableObject
{
    public List<color_VO> elements = new List<color_VO >();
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
