/*
 * Stores quest rarity rows as Unity-serialized data: battle_quest_rarity_mast_VO is one row and
 * battle_quest_rarity_mast_VOs is the ScriptableObject asset that holds them in a list. Both row
 * methods have empty bodies, so the asset's Init and CheckAlteration only walk the list and change
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class battle_quest_rarity_mast_VO
{
    public string chapter_id;
    public string quest_id;
    public int dificality;
    public int rarity;
    public string map_file;
    public int map_add_lv;
    public int map_mul_lv;
    public uint map_num;
    public uint aim_time;
    public int friend_appear_map;
    public uint evaluation_type;
    public uint map_clear_add_lv;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class battle_quest_rarity_mast_VOs : ScriptableObject
{
    public List<battle_quest_rarity_mast_VO> elements = new List<battle_quest_rarity_mast_VO >();
    public void Init()
    {
        // Calls each row in list order; with an empty list the loop body never runs.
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
