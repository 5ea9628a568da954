/*
 * Holds timed effect rows in a ScriptableObject list: per chara_id and id, an end_time, effect and
 * anime ids with speed and timing, turn and start modes, and a position, angle, scale and RGBA
 * color as separate floats. The row methods are empty, so the asset's loops only visit rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class effect_VO
{
    public string chara_id;
    public int id;
    public float end_time;
    /// <summary>
    /// type is a float, while the other mode fields such as turn_type and start_mode are ints.
    /// </summary>
    public float type;
    public string effect_id;
    public string effect_param;
    public string anime_id;
    public float anime_speed;
    public float offset_time;
    public float anime_time;
    public int turn_type;
    public int start_mode;
    public float x;
    public float y;
    public float z;
    public float angle_x;
    public float angle_y;
    public float angle_z;
    public float scale_x;
    public float scale_y;
    public float scale_z;
    public float color_r;
    public float color_g;
    public float color_b;
    public float color_a;
    public void Init()
    {
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
    }
}

public class effect_VOs : ScriptableObject
{
    public List<effect_VO> elements = new List<effect_VO >();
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
