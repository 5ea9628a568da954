/*
 * Row of the load main master and the ScriptableObject list internal_load_main_Proxy loads and
 * matches by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class load_main_mast_VO
{
    public string id    ;
    public string title ;
    public string character;
    public string img   ;
}

public class load_main_mast_VOs : ScriptableObject
{
    public List<load_main_mast_VO> elements = new List<load_main_mast_VO>();

}
