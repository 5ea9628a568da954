/*
 * Colours UI vertices with a two-colour gradient, each side optionally multiplied by the vertex's
 * existing colour. Awake records whether the object holds an Image or a Text, and the IsHorizontal
 * setter turns that into which vertex pairs get which colour and whether they swap, since the two
 * lay out vertices differently; ModifyMesh then applies the choice to each group of four vertices.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiGradation2D : BaseMeshEffect
{
	[SerializeField]
	private Color32 m_ColorLeft = new Color32(255, 0, 0, 255);

	[SerializeField]
	private Color32 m_ColorRight = new Color32(0, 0, 255, 255);

	//色指定が縦横どっちか
	[SerializeField]
	private bool m_IsHorizontal = true;

	[SerializeField]
	private bool m_MulColorLeft;
	[SerializeField]
	private bool m_MulColorRight;

	//UIVertexの影響で反転
	private bool m_Reverse;

	private bool m_HasImage;
	private bool m_HasText;

	/// <summary>
	/// 縦方向の場合、頂点0,1番目がグラデーション始点、2,3番目が終点になるので
	/// グラデーション始点が2,3番目になっている場合は、TrueをHorizontalに代入
	/// </summary>
	private bool m_Vertex12 = true;


	protected override void Awake()
	{
		base.Awake();
		
		m_HasImage = GetComponent<Image>() != null;
		m_HasText = GetComponent<Text>() != null;
		
		// Must run after the component checks above, since the setter reads them; with neither
		// component the defaults stay (pairs 0,1 and 2,3, not reversed).
		IsHorizontal = m_IsHorizontal;
	}


	public Color32 ColorLeft
	{
		get { return this.m_ColorLeft; }
		set
		{
			this.m_ColorLeft = value;
			
			if( this.graphic != null )
			{
				this.graphic.SetVerticesDirty();
			}
		}
	}

	public Color32 ColorRight
	{
		get { return this.m_ColorRight; }
		set
		{
			this.m_ColorRight = value;
			
			if( this.graphic != null )
			{
				this.graphic.SetVerticesDirty();
			}
		}
	}

	#region Image反映用

	public bool IsHorizontal
	{
		set
		{
			this.m_IsHorizontal = value;
			
			if(this.m_HasImage) {
				// For an Image quad (0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right),
				// horizontal gives vertices 0,1 the left colour and 2,3 the right; vertical gives
				// 1,2 the left colour and 0,3 the right.
				this.m_Vertex12 = this.m_IsHorizontal;
				this.m_Reverse = this.m_IsHorizontal;
			}
			else if(this.m_HasText) {
				this.m_Vertex12 = !this.m_IsHorizontal;
				this.m_Reverse = true;
			}
		}
	}
	#endregion
	
	
	
	
	public override void ModifyMesh( VertexHelper helper )
	{
		if( !IsActive() )
		{
			return;
		}
		
		UIVertex n_Vertex = new UIVertex();

		for( int i = 0; i < helper.currentVertCount; ++ i )
		{
			helper.PopulateUIVertex( ref n_Vertex, i );



			//UIVertex内部のuv0が、偶数、0,2の場合は左下、右上の頂点
			//奇数、1,3の場合は左上、右下の頂点
			if( this.m_Vertex12 )
			{
				if( i % 4 < 2 )
				{
					n_Vertex.color = (!this.m_Reverse) ? GetColorRight( n_Vertex.color ) : GetColorLeft( n_Vertex.color );
				}
				else
				{
					n_Vertex.color = (!this.m_Reverse) ? GetColorLeft( n_Vertex.color ) : GetColorRight( n_Vertex.color );
				}
			}
			else
			{
				if( i % 4 == 1 || i % 4 == 2 )
				{
					n_Vertex.color = (!this.m_Reverse) ? GetColorLeft( n_Vertex.color ) : GetColorRight( n_Vertex.color );
				}
				else
				{
					n_Vertex.color = (!this.m_Reverse) ? GetColorRight( n_Vertex.color ) : GetColorLeft( n_Vertex.color );
				}
			}

			
			
			helper.SetUIVertex( n_Vertex, i );
		}
	}

	public Color32 GetColorRight(Color32 baseColor)
	{
		return m_MulColorRight ? MulColor(baseColor,ColorRight) : ColorRight;
	}

	public Color32 GetColorLeft(Color32 baseColor)
	{
		return m_MulColorLeft ? MulColor(baseColor,ColorLeft) : ColorLeft;
	}

	public Color32 MulColor(Color32 a, Color32 b)
	{
		// Integer product scaled by 255: 200 and 128 give 100; byte operands widen to int, so the
		// product cannot overflow.
		a.r = (byte)(a.r * b.r / 255);
		a.g = (byte)(a.g * b.g / 255);
		a.b = (byte)(a.b * b.b / 255);
		a.a = (byte)(a.a * b.a / 255);

		return a;
	}
}
