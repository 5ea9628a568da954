/// <summary>
/// RectTransform のアンカーの位置.
/// </summary>
public enum AnchorType
{
	BottomCenter = 0,
}
