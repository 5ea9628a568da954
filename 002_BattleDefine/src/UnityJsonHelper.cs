/*
 * Wraps a list in an object with an Items field so that JsonUtility, which needs an object at the
 * top level, can write it and read it back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JsonUtility で読み書きできないリストを, {"Items":[...]} の形に包んで読み書きする.
/// </summary>
public static class UnityJsonHelper
{
	[System.Serializable]
	private class Wrapper<T>
	{
		public List<T> Items;
	}

	/// <summary>ToJson で書いた文字列をリストに戻す. 中身が無ければ空のリスト.</summary>
	public static List<T> FromJson<T>(string json)
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
		// A missing object or a missing Items field gives an empty list, so callers never get
		// null.
		if (wrapper == null || wrapper.Items == null)
		{
			return new List<T>();
		}
		return wrapper.Items;
	}

	public static string ToJson<T>(List<T> list)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.Items = list;
		return JsonUtility.ToJson(wrapper);
	}
}
