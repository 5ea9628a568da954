using UnityEngine;

/// <summary>
/// GameObject の子の操作.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>子の GameObject をすべて破棄する. 自分は残る.</summary>
	public static void DestroyChildren(this GameObject gameObject)
	{
		foreach (Transform child in gameObject.transform)
		{
			Object.Destroy(child.gameObject);
		}
	}
}
