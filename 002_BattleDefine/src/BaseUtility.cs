using UnityEngine;

/// <summary>
/// 汎用の計算
/// </summary>
public static class BaseUtility
{
	/// <summary>
	/// 度をラジアンに
	/// </summary>
	public static float Deg2Rad(float degree)
	{
		return degree * Mathf.Deg2Rad;
	}
}
