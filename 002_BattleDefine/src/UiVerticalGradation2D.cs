/*
 * Gives each group of four vertices a vertical gradient, replacing the existing colour including
 * alpha: within each group, vertices 1 and 2 take the top colour and 0 and 3 the bottom; the
 * setters mark vertices dirty so the mesh rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiVerticalGradation2D : BaseMeshEffect
{
	[SerializeField]
	private Color32 colorTop = new Color32(255, 0, 0, 255);

	[SerializeField]
	private Color32 colorBottom = new Color32(0, 0, 255, 255);


	public Color32 ColorTop
	{
		get { return this.colorTop; }
		set
		{
			this.colorTop = value;

			if( this.graphic != null )
			{
				this.graphic.SetVerticesDirty();
			}
		}
	}

	public Color32 ColorBottom
	{
		get { return this.colorBottom; }
		set
		{
			this.colorBottom = value;

			if( this.graphic != null )
			{
				this.graphic.SetVerticesDirty();
			}
		}
	}

	public override void ModifyMesh( VertexHelper helper )
	{
		if( !IsActive() )
		{
			return;
		}

		var vertex = new UIVertex();

		for( int i = 0; i < helper.currentVertCount; ++ i )
		{
			helper.PopulateUIVertex( ref vertex, i );

			//UI_ColRectの頂点はuv0の4のあまりが1,2の頂点がグラデーションの上頂点(紫)
			//3,4の頂点がグラデーションの下頂点(青)となっている
			if( i % 4 == 1 || i % 4 == 2 )
			{
				vertex.color = ColorTop;
			}
			else
			{
				vertex.color = ColorBottom;
			}

			helper.SetUIVertex( vertex, i );
		}
	}
}
