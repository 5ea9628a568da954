/*
 * Stores character emote rows in a ScriptableObject list, linking a chara_id, face and emote_type
 * to face names, a voice_no and a talk_flg. The row methods are empty, so the asset's Init and
 * CheckAlteration loops visit each row without any effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_emote_mast_VO
{
    public string chara_id;
    public uint face;
    public uint emote_type;
    public string name;
    public string face_name;
    public string sub_face_name;
    public string voice_no;
    public bool talk_flg;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_emote_mast_VOs : ScriptableObject
{
    public List<chara_emote_mast_VO> elements = new List<chara_emote_mast_VO >();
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
