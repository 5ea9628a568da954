/*
 * Cache entry holding an image file name with its texture and sprite.
 */
using UnityEngine;

public class AdventureCache_IMG
{
	public string _filename;

	public Texture2D _sTex2D;

	public Sprite _sSpr;
}
