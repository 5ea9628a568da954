/*
 * Stores touch area rows in a ScriptableObject list, each tying a chara_id and area_no to an
 * integer area_rect and a list of voice ids. The row methods are empty, so the asset's calls only
 * iterate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_touch_rect_mast_VO
{
    public string chara_id;
    public uint area_no;
    /// <summary>
    /// This type fixes no length for area_rect; its entry count comes from the data.
    /// </summary>
    public List<int > area_rect;
    public List<string > voice_id;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_touch_rect_mast_VOs : ScriptableObject
{
    public List<chara_touch_rect_mast_VO> elements = new List<chara_touch_rect_mast_VO >();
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
