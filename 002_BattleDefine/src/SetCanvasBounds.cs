/*
 * Fits the listed RectTransform panels to a screen rectangle by turning it into normalized
 * anchors. GetSafeArea returns the full screen from origin (0,0).
 */
using UnityEngine;
using System.Linq;

public class SetCanvasBounds : MonoBehaviour
{

	public RectTransform[] panel;

	Rect lastSafeArea = new Rect(0, 0, 0, 0);

	void Awake()
	{
	}

	Rect GetSafeArea()
	{
		float originX = 0;
		float originY = 0;
		float fullWidth = Screen.width;
		float fullHeight = Screen.height;
		return new Rect( originX, originY, fullWidth, fullHeight );
	}


	void ApplySafeArea(Rect area)
	{
		Vector2 anchorMin = new Vector2(0,0);
		Vector2 anchorMax = new Vector2(0, 0);

		//Convert the rectangle from screen space to normalized space.
		//スクリーン空間から正規化空間に長方形を変換します。
		anchorMin = area.position;
		// Dividing by the screen size maps pixels to 0–1 anchors. Example: a (0,0,1080,1920) area
		// on a 1080×1920 screen gives anchors (0,0) to (1,1), which stretches each panel over its
		// parent.
		anchorMax = area.position + area.size;
		anchorMin.x /= Screen.width;
		anchorMin.y /= Screen.height;
		anchorMax.x /= Screen.width;
		anchorMax.y /= Screen.height;

		//Set the anchors.
		//アンカーを設定します。
		panel.ToList ().ForEach (e => e.anchorMin = anchorMin);
		panel.ToList ().ForEach (e => e.anchorMax = anchorMax);

		lastSafeArea = area;
	}
}
