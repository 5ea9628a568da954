using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カメラと UI の座標変換.
/// </summary>
public static class CameraUtil
{
	/// <summary>
	/// バトルのワールド座標を, UI キャンバス上の parent のローカル座標にする.
	/// battleCamera で画面座標にし, キャンバスのカメラ (Screen Space - Overlay なら無し) で parent へ写す.
	/// </summary>
	public static Vector2 WorldPosToCanvasLocalPosForBattle(Camera battleCamera, CanvasScaler canvasScaler, Vector3 worldPos, RectTransform parent)
	{
		Vector2 screenPos = battleCamera.WorldToScreenPoint(worldPos);
		Canvas canvas = canvasScaler.GetComponent<Canvas>();
		Camera uiCamera = (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay) ? canvas.worldCamera : null;
		Vector2 localPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, uiCamera, out localPos);
		return localPos;
	}
}
