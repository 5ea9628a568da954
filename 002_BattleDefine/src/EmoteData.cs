/*
 * Groups an emote's data asset, id, character position list and scale.
 */
using System.Collections.Generic;
using UnityEngine;

public struct EmoteData {
	public TextAsset Data;
	public string Id;
	public List<int> Chara_pos;
	public float Chara_scale;
}
