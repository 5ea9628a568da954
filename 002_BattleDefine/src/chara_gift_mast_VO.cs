/*
 * Holds character gift reaction rows in a ScriptableObject list, one row per chara_id and item_id.
 * Each row has three face, voice and message triples, one each for the gift, bunish and return
 * reactions. The row Init and CheckAlteration do nothing, so the asset's loops only iterate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_gift_mast_VO
{
    public string chara_id;
    public string item_id;
    public string gift_reaction_face;
    public string gift_reaction_voice;
    public string gift_reaction_message;
    public string bunish_reaction_face;
    public string bunish_reaction_voice;
    public string bunish_reaction_message;
    public string return_reaction_face;
    public string return_reaction_voice;
    public string return_reaction_message;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_gift_mast_VOs : ScriptableObject
{
    public List<chara_gift_mast_VO> elements = new List<chara_gift_mast_VO >();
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
