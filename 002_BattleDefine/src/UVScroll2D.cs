/*
 * Remaps a quad's UVs to a sub-rectangle of its own original UV range, with m_UV given as
 * fractions of that range, so changing it scrolls or crops the texture; the setters mark vertices
 * dirty so ModifyMesh runs again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVScroll2D : BaseMeshEffect
{
	[SerializeField]
	private Rect m_UV;

	/// <summary>
	/// 設定されているUV rect を取得、または設定
	/// </summary>
	public Rect UVRect
	{
		get { return m_UV; }
		set { m_UV = value; if( graphic != null ) graphic.SetVerticesDirty(); }
	}

	public float Top
	{
		get { return m_UV.yMax; }
		// Setting yMax moves only the top edge; yMin stays, so the height changes.
		set { m_UV.yMax = value; if( graphic != null ) graphic.SetVerticesDirty(); }
	}

	public float Right
	{
		get { return m_UV.xMax; }
		set { m_UV.xMax = value; if( graphic != null ) graphic.SetVerticesDirty(); }
	}

	/// <summary>
	/// 頂点情報の処理
	/// </summary>
	/// <param name="helper"></param>
	public override void ModifyMesh( VertexHelper helper )
	{
		if( !IsActive() ) return;
		Rect rect_WorldUV = new Rect();
		var n_Vertex = new UIVertex();
		// Needs at least three vertices; vertex 0 and vertex 2 supply the original bottom-left and
		// top-right UVs.
		helper.PopulateUIVertex( ref n_Vertex, 0 );
		rect_WorldUV.xMin = n_Vertex.uv0.x;// 左下座標
		rect_WorldUV.yMin = n_Vertex.uv0.y;
		helper.PopulateUIVertex( ref n_Vertex, 2 );
		rect_WorldUV.xMax = n_Vertex.uv0.x;// 右上座標
		rect_WorldUV.yMax = n_Vertex.uv0.y;
		for( int i = 0; i < helper.currentVertCount; i++ )
		{
			helper.PopulateUIVertex( ref n_Vertex, i );
			switch( i )
			{
			case 0:// 左下
				// With original u from 0 to 1 and m_UV xMin 0.25, xMax 0.75, the left vertices get
				// u 0.25 and the right ones 0.75.
				n_Vertex.uv0 = new Vector2( rect_WorldUV.xMin + m_UV.xMin * rect_WorldUV.width, rect_WorldUV.yMin + m_UV.yMin * rect_WorldUV.height );
				break;
			case 1:// 左上
				n_Vertex.uv0 = new Vector2( rect_WorldUV.xMin + m_UV.xMin * rect_WorldUV.width, rect_WorldUV.yMin + m_UV.yMax * rect_WorldUV.height );
				break;
			case 2:// 右上
				n_Vertex.uv0 = new Vector2( rect_WorldUV.xMin + m_UV.xMax * rect_WorldUV.width, rect_WorldUV.yMin + m_UV.yMax * rect_WorldUV.height );
				break;
			case 3:// 右下
				n_Vertex.uv0 = new Vector2( rect_WorldUV.xMin + m_UV.xMax * rect_WorldUV.width, rect_WorldUV.yMin + m_UV.yMin * rect_WorldUV.height );
				break;
			}
			helper.SetUIVertex( n_Vertex, i );
		}
	}
}
