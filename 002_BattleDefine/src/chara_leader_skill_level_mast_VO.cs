/*
 * Holds leader skill rows per chara_id and chara_rank in a ScriptableObject list, each with up to
 * three buff ids and float buff params. Init copies every buff param into a private GuardFloat,
 * and CheckAlteration compares each public value with its copy and logs any difference into the
 * shared cheatLog. The asset's Init must run before CheckAlteration or the guarded properties are
 * used, since the copies are set only there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_leader_skill_level_mast_VO
{
    public string chara_id;
    public uint chara_rank;
    public string leader_skill_name;
    public string leader_skill_desc;
    public string buff_id;
    public float buff_param;
    /// <summary>
    /// NonSerialized keeps the guard copy out of Unity serialization, so it holds the loaded value
    /// only after Init fills it at runtime.
    /// </summary>
    [NonSerialized]
    private GuardFloat buff_param_guard_param;
    public string buff_id2;
    public float buff_param2;
    [NonSerialized]
    private GuardFloat buff_param2_guard_param;
    public string buff_id3;
    public float buff_param3;
    [NonSerialized]
    private GuardFloat buff_param3_guard_param;

    // 不正データ対策のガード付き取得
    public float buff_param_guard
    {
        get
        {
            return (float)buff_param_guard_param;
        }
    }
    // 不正データ対策のガード付き取得
    public float buff_param2_guard
    {
        get
        {
            return (float)buff_param2_guard_param;
        }
    }
    // 不正データ対策のガード付き取得
    public float buff_param3_guard
    {
        get
        {
            return (float)buff_param3_guard_param;
        }
    }
    public void Init()
    {
        // Snapshots the loaded values; a later write to buff_param does not reach the copy, and
        // CheckAlteration relies on that difference.
        buff_param_guard_param = new GuardFloat(buff_param);
        buff_param2_guard_param = new GuardFloat(buff_param2);
        buff_param3_guard_param = new GuardFloat(buff_param3);
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        // buff_param取得
        if (buff_param != (float)buff_param_guard_param)
        {
            // Arguments are table name, row key, field name, guarded value, then current value;
            // the key is only chara_id, so rows of one character at different chara_rank values
            // log the same key.
            cheatLog.AddMasterDataAlerationString("chara_leader_skill_level_mast", chara_id, "buff_param", (float)buff_param_guard_param, buff_param);
        }
        // buff_param2取得
        if (buff_param2 != (float)buff_param2_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_leader_skill_level_mast", chara_id, "buff_param2", (float)buff_param2_guard_param, buff_param2);
        }
        // buff_param3取得
        if (buff_param3 != (float)buff_param3_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_leader_skill_level_mast", chara_id, "buff_param3", (float)buff_param3_guard_param, buff_param3);
        }
    }
}

public class chara_leader_skill_level_mast_VOs : ScriptableObject
{
    public List<chara_leader_skill_level_mast_VO> elements = new List<chara_leader_skill_level_mast_VO >();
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
