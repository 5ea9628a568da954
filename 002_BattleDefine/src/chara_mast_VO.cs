/*
 * Holds the main character rows in a ScriptableObject list: identity and text fields, rarity and
 * level limits, default and max stats, growth ids and display asset names. Ten stats, the default
 * and max of hp, attack, defense, tech and speed, get a private GuardInt copy in Init, read back
 * through the _guard properties. CheckAlteration compares each of those ten public fields with its
 * copy and logs a mismatch into the caller's cheatLog. The asset's Init must run once after
 * loading and before the guarded properties or CheckAlteration are used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GuardProperty;


/// <summary>
/// One row; its public fields are what Unity serializes, while the guard copies below are rebuilt
/// at runtime by Init.
/// </summary>
[Serializable]
public class chara_mast_VO
{
    public string chara_group_id;
    public string chara_id;
    public string chara_name;
    public string chara_kana;
    public string chara_rubi_name;
    public string chara_desc;
    public string chara_type;
    public uint element_type;
    public uint rarity;
    public uint lv_default;
    public uint lv_per_maxlimit;
    public string buff;
    public string birthday;
    public string cv;
    public string illustrator;
    public string sword_hamon;
    public string accessory_default_id;
    public int hp_default;
    /// <summary>
    /// NonSerialized: the copy is not saved with the asset, so after loading it holds nothing
    /// meaningful until Init runs.
    /// </summary>
    [NonSerialized]
    private GuardInt hp_default_guard_param;
    public int attack_default;
    [NonSerialized]
    private GuardInt attack_default_guard_param;
    public int defense_default;
    [NonSerialized]
    private GuardInt defense_default_guard_param;
    public int tech_default;
    [NonSerialized]
    private GuardInt tech_default_guard_param;
    public int speed_default;
    [NonSerialized]
    private GuardInt speed_default_guard_param;
    /// <summary>
    /// luck_default and damage_weight_default have no guard copy, so CheckAlteration never compares
    /// them.
    /// </summary>
    public int luck_default;
    public int damage_weight_default;
    public int hp_max;
    [NonSerialized]
    private GuardInt hp_max_guard_param;
    public int attack_max;
    [NonSerialized]
    private GuardInt attack_max_guard_param;
    public int defense_max;
    [NonSerialized]
    private GuardInt defense_max_guard_param;
    public int tech_max;
    [NonSerialized]
    private GuardInt tech_max_guard_param;
    public int speed_max;
    [NonSerialized]
    private GuardInt speed_max_guard_param;
    /// <summary>
    /// luck_max likewise has no guard copy and no check.
    /// </summary>
    public int luck_max;
    public string hp_growth_id;
    public string attack_growth_id;
    public string defense_growth_id;
    public string tech_growth_id;
    public string speed_growth_id;
    public string luck_growth_id;
    public string minichara_filename_normal;
    public string minichara_skinname_normal;
    public string default_bg;
    public string costume_id;
    /// <summary>
    /// The list has no fixed length here; its entry count comes only from the data.
    /// </summary>
    public List<int > expression;
    public string trust_table_type;
    public int get_type;

    // 通常ユニットのHPの初期値のガード付き入手
    public int hp_default_guard
    {
        get
        {
            // The cast reads the value stored by Init, not the public field, so a change to
            // hp_default after Init does not show through this property.
            return (int)hp_default_guard_param;
        }
    }
    // 通常ユニットの攻撃力の初期値のガード付き入手
    public int attack_default_guard
    {
        get
        {
            return (int)attack_default_guard_param;
        }
    }
    // 通常ユニットの防御力の初期値のガード付き入手
    public int defense_default_guard
    {
        get
        {
            return (int)defense_default_guard_param;
        }
    }
    // 通常ユニットの技の初期値のガード付き入手
    public int tech_default_guard
    {
        get
        {
            return (int)tech_default_guard_param;
        }
    }
    // 通常ユニットのすばやさの初期値のガード付き入手
    public int speed_default_guard
    {
        get
        {
            return (int)speed_default_guard_param;
        }
    }
    // 通常ユニットのHPの最大値のガード付き入手
    public int hp_max_guard
    {
        get
        {
            return (int)hp_max_guard_param;
        }
    }
    // 通常ユニットの攻撃力の最大値のガード付き入手
    public int attack_max_guard
    {
        get
        {
            return (int)attack_max_guard_param;
        }
    }
    // 通常ユニットの防御力の最大値のガード付き入手
    public int defense_max_guard
    {
        get
        {
            return (int)defense_max_guard_param;
        }
    }
    // 通常ユニットの技の最大値のガード付き入手
    public int tech_max_guard
    {
        get
        {
            return (int)tech_max_guard_param;
        }
    }
    // 通常ユニットのすばやさの最大値のガード付き入手
    public int speed_max_guard
    {
        get
        {
            return (int)speed_max_guard_param;
        }
    }
    /// <summary>
    /// Builds all ten guard copies from the current public values; calling Init again after a
    /// change resets the baseline to the changed value, so CheckAlteration would then report no
    /// difference.
    /// </summary>
    public void Init()
    {
        hp_default_guard_param = new GuardInt(hp_default);
        attack_default_guard_param = new GuardInt(attack_default);
        defense_default_guard_param = new GuardInt(defense_default);
        tech_default_guard_param = new GuardInt(tech_default);
        speed_default_guard_param = new GuardInt(speed_default);
        hp_max_guard_param = new GuardInt(hp_max);
        attack_max_guard_param = new GuardInt(attack_max);
        defense_max_guard_param = new GuardInt(defense_max);
        tech_max_guard_param = new GuardInt(tech_max);
        speed_max_guard_param = new GuardInt(speed_max);
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        // 通常ユニットのHPの初期値取得
        if (hp_default != (int)hp_default_guard_param)
        {
            // The key is chara_id alone, so rows sharing a chara_id cannot be told apart in the
            // log.
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "hp_default", (int)hp_default_guard_param, hp_default);
        }
        // 通常ユニットの攻撃力の初期値取得
        if (attack_default != (int)attack_default_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "attack_default", (int)attack_default_guard_param, attack_default);
        }
        // 通常ユニットの防御力の初期値取得
        if (defense_default != (int)defense_default_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "defense_default", (int)defense_default_guard_param, defense_default);
        }
        // 通常ユニットの技の初期値取得
        if (tech_default != (int)tech_default_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "tech_default", (int)tech_default_guard_param, tech_default);
        }
        // 通常ユニットのすばやさの初期値取得
        if (speed_default != (int)speed_default_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "speed_default", (int)speed_default_guard_param, speed_default);
        }
        // 通常ユニットのHPの最大値取得
        if (hp_max != (int)hp_max_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "hp_max", (int)hp_max_guard_param, hp_max);
        }
        // 通常ユニットの攻撃力の最大値取得
        if (attack_max != (int)attack_max_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "attack_max", (int)attack_max_guard_param, attack_max);
        }
        // 通常ユニットの防御力の最大値取得
        if (defense_max != (int)defense_max_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "defense_max", (int)defense_max_guard_param, defense_max);
        }
        // 通常ユニットの技の最大値取得
        if (tech_max != (int)tech_max_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "tech_max", (int)tech_max_guard_param, tech_max);
        }
        // 通常ユニットのすばやさの最大値取得
        if (speed_max != (int)speed_max_guard_param)
        {
            cheatLog.AddMasterDataAlerationString("chara_mast", chara_id, "speed_max", (int)speed_max_guard_param, speed_max);
        }
    }
}

public class chara_mast_VOs : ScriptableObject
{
    public List<chara_mast_VO> elements = new List<chara_mast_VO >();
    public void Init()
    {
        // Walks rows in list order; an empty list leaves nothing guarded and nothing to check.
        for(int i=0; i < elements.Count; i++)
        {
            elements[i].Init();
        }
    }

    public void CheckAlteration(ref CheatLogString cheatLog)
    {
        // cheatLog is passed by ref through every row, so all entries land in the caller's
        // variable, added in list order.
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].CheckAlteration(ref cheatLog);
        }
    }
}
