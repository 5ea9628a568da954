/*
 * Pushes a serialized sorting layer name and order onto every Renderer of its GameObject, in play
 * mode and, through ExecuteInEditMode and OnValidate, while editing. Awake and OnValidate both go
 * through the property setters, which store the value and then apply it to all renderers.
 */
using UnityEngine;

/// <summary>
/// オブジェクトのレイヤー管理オンのときはここから
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class BattleSortingLayer : MonoBehaviour
{
	[SerializeField]
	[SortingLayerAttribute]
	private string layerName = "Default";

	[SerializeField]
	private int orderInLayer = 0;

	private Renderer _renderer;             // セットするレンダラーの参照



	/// <summary>
	/// 最初の更新処理前に呼ばれる。
	/// </summary>
	void Awake()
	{
		LayerName = layerName; 
		OrderInLayer = orderInLayer; 
	}



	/// <summary>
	/// コンポーネントインスペクター変更時に呼ばれる。
	/// </summary>
	void OnValidate()
	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}



	/// <summary>
	/// オブジェクトレイヤープロパティー。
	/// </summary>
	public string LayerName
	{
		get { return layerName; }
		set
		{
			layerName = value;

			// GetComponents covers all Renderer components on this object, not only the one
			// RequireComponent guarantees.
			var renderers = GetComponents<Renderer>();
			foreach( var renderer in renderers )
			{
				renderer.sortingLayerName = layerName;
			}
		}
	}



	/// <summary>
	/// オブジェクトオーダインレイヤープロパティー。
	/// </summary>
	public int OrderInLayer
	{
		get { return orderInLayer; }
		set
		{
			orderInLayer = value;

			var renderers = GetComponents<Renderer>();
			foreach( var renderer in renderers )
			{
				renderer.sortingOrder = orderInLayer;
			}
		}
	}
}


/// <summary>
/// 【インスペクター表示用】レイヤー機能属性クラス。
/// </summary>
class SortingLayerAttribute : PropertyAttribute
{

}
