/*
 * Stores special skill rows per chara_id in a ScriptableObject list, with default and max power,
 * revision and buff time values, growth ids and charge data. Init copies power_default and
 * power_max into private GuardInt fields, and CheckAlteration logs either one when its public
 * value no longer matches its copy. The revision and buff time floats have no guard copies and are
 * never checked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


[Serializable]
public class chara_special_skill_level_mast_VO
{
    public string chara_id;
    public string special_skill_name;
    public string special_skill_desc;
    public string motion_id;
    public int power_default;
    /// <summary>
    /// Not serialized, so the copy holds the loaded value only after Init sets it.
    /// </summary>
    [NonSerialized]
    private GuardInt power_default_guard_param;
    public float revision_default;
    public float buff_time_default;
    public int power_max;
    [NonSerialized]
    private GuardInt power_max_guard_param;
    public float revision_max;
    public float buff_time_max;
    public string power_growth_id;
    public string revision_growth_id;
    public string buff_time_growth_id;
    public string attack_elements;
    public string characteristic;
    public uint max_charge;
    public string battle_icon_id;
    // 通常ユニットのスキル攻撃力の初期値のガード付き入手
    public int power_default_guard
    {
        get
        {
            // Returns the copy made in Init rather than power_default, so a later change to the
            // field does not appear here.
            return (int)power_default_guard_param;
        }
    }
    // 通常ユニットのスキル攻撃力の最大値のガード付き入手
    public int power_max_guard
    {
        get
        {
            return (int)power_max_guard_param;
        }
    }
    public void Init()
    {
        // Init must run after the data is loaded; running it again after a change makes the
        // changed value the new baseline.
        power_default_guard_param = new GuardInt(power_default);
        power_max_guard_param = new GuardInt(power_max);
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        // 通常ユニットのスキル攻撃力の初期値取得
        if (power_default != (int)power_default_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_special_skill_level_mast", chara_id, "power_default", (int)power_default_guard_param, power_default);
        }
        // 通常ユニットのスキル攻撃力の最大値取得
        if (power_max != (int)power_max_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_special_skill_level_mast", chara_id, "power_max", (int)power_max_guard_param, power_max);
        }
    }
}

public class chara_special_skill_level_mast_VOs : ScriptableObject
{
    public List<chara_special_skill_level_mast_VO> elements = new List<chara_special_skill_level_mast_VO >();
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
