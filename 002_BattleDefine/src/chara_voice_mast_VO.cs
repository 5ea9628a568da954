/*
 * Stores character voice rows in a ScriptableObject list, each linking a chara_id and voice_id to
 * a trust_level, a number, a message, an emotion, an emote_id and apple_flg. The row methods are
 * empty, so the asset's Init and CheckAlteration only walk the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_voice_mast_VO
{
    public string chara_id;
    public string voice_id;
    public uint trust_level;
    public uint no;
    public string message;
    public int emotion;
    public uint emote_id;
    public uint apple_flg;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_voice_mast_VOs : ScriptableObject
{
    public List<chara_voice_mast_VO> elements = new List<chara_voice_mast_VO >();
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
