/*
 * Holds zoom area rows in a ScriptableObject list; each row ties a chara_id and area_no to an
 * integer area_rect, a point_center and voice ids. The row methods are empty, so asset-level calls
 * only iterate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_zoom_rect_mast_VO
{
    public string chara_id;
    public uint area_no;
    public List<int > area_rect;
    /// <summary>
    /// Like area_rect, point_center has no fixed length in this type.
    /// </summary>
    public List<int > point_center;
    public List<string > voice_id;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_zoom_rect_mast_VOs : ScriptableObject
{
    public List<chara_zoom_rect_mast_VO> elements = new List<chara_zoom_rect_mast_VO >();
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
