/*
 * A mesh effect that recolors every vertex of the graphic by its height. ModifyMesh copies the
 * vertices out, finds the overall top and bottom, then writes each vertex back with a color
 * blended from bottom to top. The property setters mark the vertices dirty, so the mesh is rebuilt
 * with the new colors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// グラフィック全体に縦のグラデーションをかける.
/// 頂点の高さで上の色と下の色を混ぜるので、文字列全体で上から下へ1本のグラデーションになる.
/// </summary>
public class GradientColor : BaseMeshEffect
{
	[SerializeField]
	private Color m_ColorTop = Color.white;

	[SerializeField]
	private Color m_ColorBottom = Color.black;

	public Color colorTop
	{
		get { return m_ColorTop; }
		set
		{
			m_ColorTop = value;
			if (graphic != null)
			{
				graphic.SetVerticesDirty();
			}
		}
	}

	public Color colorBottom
	{
		get { return m_ColorBottom; }
		set
		{
			m_ColorBottom = value;
			if (graphic != null)
			{
				graphic.SetVerticesDirty();
			}
		}
	}

	public override void ModifyMesh(VertexHelper helper)
	{
		if (!IsActive() || helper.currentVertCount == 0)
		{
			return;
		}

		// The vertices are copied out first because the bounds must be known before any color can
		// be computed.
		List<UIVertex> vertices = new List<UIVertex>();
		UIVertex vertex = new UIVertex();
		for (int i = 0; i < helper.currentVertCount; i++)
		{
			helper.PopulateUIVertex(ref vertex, i);
			vertices.Add(vertex);
		}

		// 全頂点の上端と下端
		float top = vertices[0].position.y;
		float bottom = vertices[0].position.y;
		for (int i = 1; i < vertices.Count; i++)
		{
			top = Mathf.Max(top, vertices[i].position.y);
			bottom = Mathf.Min(bottom, vertices[i].position.y);
		}
		float height = top - bottom;

		for (int i = 0; i < vertices.Count; i++)
		{
			UIVertex v = vertices[i];
			// 高さが無ければ上の色
			float rate = (height > 0f) ? (v.position.y - bottom) / height : 1f;
			v.color = Color.Lerp(m_ColorBottom, m_ColorTop, rate);
			helper.SetUIVertex(v, i);
		}
	}
}
