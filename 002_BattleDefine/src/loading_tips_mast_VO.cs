/*
 * Tip row keyed by a numeric tips_id, with the ScriptableObject list internal_loading_tips_Proxy
 * loads and searches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class loading_tips_mast_VO
{
    public uint  tips_id     ;
    public string title      ;
    public string message;
}

public class loading_tips_mast_VOs : ScriptableObject
{
    public List<loading_tips_mast_VO> elements = new List<loading_tips_mast_VO>();

}
