using UnityEngine;

/// <summary>
/// RectTransform の配置.
/// </summary>
public static class RectTransformExtension
{
	/// <summary>
	/// アンカーとピボットを anchorType の位置にして, そこから position の位置に置く.
	/// </summary>
	public static void AnchorAndPositionChange(this RectTransform rectTransform, AnchorType anchorType, Vector2 position)
	{
		Vector2 anchor;
		switch (anchorType)
		{
			case AnchorType.BottomCenter:
			default:
				anchor = new Vector2(0.5f, 0f);
				break;
		}
		rectTransform.anchorMin = anchor;
		rectTransform.anchorMax = anchor;
		rectTransform.pivot = anchor;
		rectTransform.anchoredPosition = position;
	}
}
