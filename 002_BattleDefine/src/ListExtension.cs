using System;
using System.Collections.Generic;

/// <summary>
/// リストの判定と写像.
/// </summary>
public static class ListExtension
{
	public static bool IsNullOrEmpty<T>(this List<T> list)
	{
		return list == null || list.Count == 0;
	}

	/// <summary>
	/// ランダムに 1 つ選んで返す (リストはそのまま). 空なら既定値.
	/// </summary>
	public static T GetAtRandom<T>(this List<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// ランダムに 1 つ選んでリストから取り除き, それを返す. 空なら既定値 (null).
	/// </summary>
	public static T GetAndRemoveAtRandom<T>(this List<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		int index = UnityEngine.Random.Range(0, list.Count);
		T item = list[index];
		list.RemoveAt(index);
		return item;
	}

	/// <summary>
	/// 各要素を selector で写したものを順に返す. source が null なら何も返さない.
	/// </summary>
	public static IEnumerable<TResult> Map<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
	{
		if (source == null)
		{
			yield break;
		}
		foreach (T item in source)
		{
			yield return selector(item);
		}
	}
}
