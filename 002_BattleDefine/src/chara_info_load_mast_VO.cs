/*
 * Row of the character info master and the ScriptableObject list of rows that
 * internal_chara_info_load_Proxy loads and matches by chara_id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class chara_info_load_mast_VO
{
    public string chara_id  ;
    public string chara_name;
    public string chara_kana;
    public string chara_desc;
    public string cv        ;
    public string illustrator;
}

public class chara_info_load_mast_VOs : ScriptableObject
{
    public List<chara_info_load_mast_VO> elements = new List<chara_info_load_mast_VO>();

}
