/*
 * Serializable salvage area row that adds no fields to request_type_mast_VO.
 */
using System;
using UnityEngine;

[Serializable]
public class battle_salvage_area_mast_VO : request_type_mast_VO
{
}
