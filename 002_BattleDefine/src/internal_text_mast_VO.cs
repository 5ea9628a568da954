/*
 * Id-to-text row and its ScriptableObject list, read by internal_text_mast_Proxy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class internal_text_mast_VO
{
    public string id    ;
    public string text_ja;
}

public class internal_text_mast_VOs : ScriptableObject
{
    public List<internal_text_mast_VO> elements = new List<internal_text_mast_VO>();
}
