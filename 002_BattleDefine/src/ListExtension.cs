using System.Collections.Generic;

/// <summary>
/// リストの判定.
/// </summary>
public static class ListExtension
{
	public static bool IsNullOrEmpty<T>(this List<T> list)
	{
		return list == null || list.Count == 0;
	}
}
