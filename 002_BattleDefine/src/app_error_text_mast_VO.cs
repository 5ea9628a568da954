/*
 * Row of the app error text master, and the ScriptableObject list of rows that
 * internal_app_error_text_Proxy loads and searches by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class app_error_text_mast_VO
{
    public string id                    ;
    public string category              ;
    public string discrimination_code   ;
    public string text_ja               ;
}

public class app_error_text_mast_VOs : ScriptableObject
{
    public List<app_error_text_mast_VO> elements = new List<app_error_text_mast_VO>();

}
