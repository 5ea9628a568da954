/*
 * Draws its rect as a single quad whose bottom-left and top-right corners can be pulled inward,
 * giving a slanted speech-box shape.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBackGround : Graphic
{
	[SerializeField, Header("上辺の長さ")]
	private float m_UpperSideLength = 0.0f;

	[SerializeField, Header("下辺の長さ")]
	private float m_LowerSideLength = 0.0f;

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();

		var rect = rectTransform.rect;

		var v0 = UIVertex.simpleVert;
		// Both offsets are clamped into the rect, so a length larger than the width stops at the
		// opposite edge.
		v0.position = new Vector3(Mathf.Clamp(rect.xMin + m_LowerSideLength, rect.xMin, rect.xMax), rect.yMin, 0.0f);
		v0.color = color;

		var v1 = UIVertex.simpleVert;
		v1.position = new Vector3(rect.xMin, rect.yMin, 0.0f);
		v1.color = color;

		var v2 = UIVertex.simpleVert;
		v2.position = new Vector3(Mathf.Clamp(rect.xMax - m_UpperSideLength, rect.xMin, rect.xMax), rect.yMax, 0.0f);
		v2.color = color;

		var v3 = UIVertex.simpleVert;
		v3.position = new Vector3(rect.xMax, rect.yMax, 0.0f);
		v3.color = color;

		vh.AddUIVertexQuad(new[] { v0, v1, v2, v3 });
	}
}
