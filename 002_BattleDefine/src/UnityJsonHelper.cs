using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JsonUtilityでリストを読み書きする（JsonUtilityは最上位の配列を扱えないので包んで書く）
/// </summary>
public static class UnityJsonHelper
{
	[System.Serializable]
	private class Wrapper<T>
	{
		public List<T> items;
	}

	/// <summary>
	/// ToJsonで書いた文字列からリストを読む
	/// </summary>
	public static List<T> FromJson<T>(string a_Json)
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(a_Json);
		return (wrapper != null && wrapper.items != null) ? wrapper.items : new List<T>();
	}

	/// <summary>
	/// リストを文字列にする
	/// </summary>
	public static string ToJson<T>(List<T> a_List)
	{
		return JsonUtility.ToJson(new Wrapper<T> { items = a_List });
	}
}
