/*
 * Stores per-character image placement rows in a ScriptableObject list: integer position lists for
 * emote, adv emote, battle cutin, stare and favorite views, plus scales and a
 * mini_chara_position_y. The row methods are empty, so the asset's calls only iterate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_image_position_mast_VO
{
    public string chara_id;
    /// <summary>
    /// These position lists have no fixed length in this type, so how many entries a row carries
    /// comes only from the data.
    /// </summary>
    public List<int > emote_position;
    public float emote_scale;
    /// <summary>
    /// Unlike the other position lists, face_position_pacentage holds floats.
    /// </summary>
    public List<float> face_position_pacentage;
    public List<int > adv_emote_position;
    public float adv_emote_scale;
    public List<int > battle_cutin_position;
    public List<int > stare_position;
    public List<int > favorite_position;
    public float mini_chara_position_y;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class chara_image_position_mast_VOs : ScriptableObject
{
    public List<chara_image_position_mast_VO> elements = new List<chara_image_position_mast_VO >();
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
