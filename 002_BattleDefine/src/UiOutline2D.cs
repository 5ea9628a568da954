/*
 * Draws an outline by adding tinted copies of the mesh at every integer offset within a disc of
 * the given radius, beneath the original. The VertexHelper overload copies vertices into a list,
 * the list overload appends the copies, and the result is written back with triangles for each new
 * quad. Parent canvas-group alpha is folded into the outline colour's alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiOutline2D : BaseMeshEffect
{
	[Tooltip("縁取りの色")]
	[SerializeField]
	Color32 color = new Color32(255, 0, 0, 255);

	[Tooltip("縁取りの太さ")]
	[SerializeField]
	float radius = 4F;

	CanvasGroup[] m_CanvasGroup;

	public void SetRadius( float a_radius )
	{
		radius = a_radius;
	}

	/// <summary>
	/// 縁取り色
	/// </summary>
	public Color32 Color
	{
		get { return this.color; }
		set
		{
			this.color = value;
			if( this.graphic != null )
				this.graphic.SetVerticesDirty();
		}
	}


	protected override void Start()
	{
		base.Start();
		m_CanvasGroup = GetComponentsInParent<CanvasGroup>();
	}


	/// <summary>
	/// Draw a shaow under the specified veretx range.
	/// </summary>
	protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
	{
		UIVertex vt;

		// Iterate through all the specified vertices and make an offset copy of them
		for (int i = start; i < end; ++i)
		{
			vt = verts[i];
			// The original is moved to the end and its slot becomes the offset copy, so after
			// every pass the unshifted vertices form the last block and render on top.
			verts.Add(vt);

			Vector3 v = vt.position;
			v.x += x;
			v.y += y;
			vt.position = v;

			// 表示時に半透明にしている メッシュの不透明度とShadowの色で不透明度を調整
			Color32 color2 = color;
			color2.a = (byte)( color.a * verts[i].color.a / 255 );
			vt.color = color2;

			verts[i] = vt;
		}
	}

	public void ModifyMesh( ref List<UIVertex> verts )
	{
		if( !IsActive() ) return;

		// まず必要なUIVerTexの数 数が無い場合は拡張する
		int t = 0;
		for( int i = -(int)radius; i <= radius; i++ )
		{
			for( int j = -(int)radius; j <= radius; j++ )
			{
				// Radius 1 counts 5 points (centre and four neighbours), so capacity becomes five
				// times the vertex count: the original plus four copies.
				if( j * j + i * i > radius * radius )
					continue;
				t++;
			}
		}
		int e = verts.Count * t;
		if( verts.Capacity < e )
			verts.Capacity = e;

		var count = verts.Count;
		t = 0;
		for( int i = -(int)radius; i <= radius; i++ )
		{
			for( int j = -(int)radius; j <= radius; j++ )
			{
				if( j * j + i * i > radius * radius )
					continue;
				if( j == 0 && i == 0 )
					continue;
				// Each pass shadows the block that currently holds the originals, which
				// ApplyShadow has just moved one block further.
				ApplyShadow( verts, color, count * t, count * ( t + 1 ), j, i );
				t++;
			}
		}
	}

	public override void ModifyMesh( VertexHelper helper )
	{
		List<UIVertex> verts = new List<UIVertex>();

		int n_IndexOffset = helper.currentVertCount;

		verts.Capacity = helper.currentVertCount;// 必要なだけの容量を確保

		// 元データを引き継ぐ
		for( int i = 0; i < helper.currentVertCount; i++ )
		{
			var v = new UIVertex();
			helper.PopulateUIVertex( ref v, i );
			verts.Add( v );
		}

		ModifyMesh( ref verts );

		for( int i = 0; i < verts.Count; i++ )
		{
			var v = verts[ i ];
			if( i < helper.currentVertCount )
			{
				helper.SetUIVertex( v, i );
			}
			else
			{
				helper.AddVert( v );
			}
		}

		// 追加した分の三角系情報も追加 上の頂点の間に挿入される
		for( var i = n_IndexOffset / 4; i < verts.Count / 4; i++ )
		{
			helper.AddTriangle( i * 4, i * 4 + 1, i * 4 + 2 );
			helper.AddTriangle( i * 4 + 2, i * 4 + 3, i * 4 );
		}
	}

	protected override void OnCanvasGroupChanged()
	{
		if( m_CanvasGroup == null )
			return;
		if( m_CanvasGroup.Length == 0 )
			return;

		float rate = 1f;
		// Groups come nearest first; alphas multiply outward until one ignores parent groups,
		// whose alpha then replaces the product and ends the search.
		for( int i = 0; i < m_CanvasGroup.Length; ++i )
		{
			if( m_CanvasGroup[ i ].ignoreParentGroups )
			{
				rate = m_CanvasGroup[ i ].alpha;
				break;
			}

			rate *= m_CanvasGroup[ i ].alpha;
		}

		// Squares the rate: 0.5 gives 255 × 0.25 = 63.75, stored as 63; setting Color marks the
		// vertices dirty.
		float n = Lerp( rate, 0, 255 );

		Color32 newC = Color;
		newC.a = (byte)n;
		Color = newC;
	}

	protected override void OnTransformParentChanged()
	{
		m_CanvasGroup = GetComponentsInParent<CanvasGroup>();
	}

	private float Lerp( float r, float pS, float pE )
	{
		pE -= pS;
		return pE * r * r + pS;
	}
}
