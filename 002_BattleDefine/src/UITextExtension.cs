using UnityEngine;

/// <summary>
/// Text などの UI 部品の表示切り替え.
/// </summary>
public static class UITextExtension
{
	/// <summary>部品の GameObject を出し入れする. null なら何もしない.</summary>
	public static void SetActive(this Component component, bool isActive)
	{
		if (component != null)
		{
			component.gameObject.SetActive(isActive);
		}
	}
}
