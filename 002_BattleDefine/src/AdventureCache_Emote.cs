/*
 * Cache entry pairing an emote file name with its loaded text asset.
 */
using UnityEngine;

public class AdventureCache_Emote
{
	public string _filename;

	public TextAsset _psb;
}
