using UnityEngine.UI;

/// <summary>
/// Text の表示切り替え.
/// </summary>
public static class UITextExtension
{
	/// <summary>Text の GameObject を出し入れする. null なら何もしない.</summary>
	public static void SetActive(this Text text, bool isActive)
	{
		if (text != null)
		{
			text.gameObject.SetActive(isActive);
		}
	}
}
