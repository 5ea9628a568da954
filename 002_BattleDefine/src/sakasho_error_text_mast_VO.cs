/*
 * Row of the sakasho error text master and the ScriptableObject list that
 * internal_sakasho_error_text_Proxy matches by error_code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class sakasho_error_text_mast_VO
{
    public string response_code ;
    public string error_code    ;
    public string discrimination_code   ;
    public string text_ja       ;
}

public class sakasho_error_text_mast_VOs : ScriptableObject
{
    public List<sakasho_error_text_mast_VO> elements = new List<sakasho_error_text_mast_VO>();

}
