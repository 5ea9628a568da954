/*
 * Holds character animation rows in a ScriptableObject list, each giving one chara_id a face, a
 * face_name, up to five action names and loop and talk_flg flags. The per-row Init and
 * CheckAlteration have empty bodies, so the asset-level calls only iterate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_anime_mast_VO
{
    public string chara_id;
    public uint face;
    public string name;
    public string face_name;
    /// <summary>
    /// The five action slots are separate string fields, so a row carries at most five action
    /// names.
    /// </summary>
    public string action_name1;
    public string action_name2;
    public string action_name3;
    public string action_name4;
    public string action_name5;
    public bool loop;
    public bool talk_flg;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_anime_mast_VOs : ScriptableObject
{
    public List<chara_anime_mast_VO> elements = new List<chara_anime_mast_VO >();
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
