/*
 * Holds inspector references to the main UI and effect layer RectTransforms and to two dusting
 * effect prefabs, and exposes them through read-only properties.
 */
using UnityEngine;

/// <summary>
/// 図鑑キャラ強化演出：レイヤーオブジェクトの保持クラス
/// </summary>
public class CharacterBurnishLayerCtrl : MonoBehaviour
{

	[SerializeField]
	private RectTransform m_MainUIRectTransform; //! メインUIレイヤーのRectTransform
	[SerializeField]
	private RectTransform m_EffectRectTransform; //! エフェクトレイヤーのRectTransform

	// エフェクト用Prefab
	[SerializeField]
	private GameObject m_DustingPowderPrefab;
	[SerializeField]
	private GameObject m_DustingHeartPrefab;

	public RectTransform mainUIRectTransform
	{
		get { return m_MainUIRectTransform; }
	}
	public RectTransform effectRectTransform
	{
		get { return m_EffectRectTransform; }
	}
	public GameObject dustingPowderPrefab
	{
		get { return m_DustingPowderPrefab; }
	}
	public GameObject dustingHeartPrefab
	{
		get { return m_DustingHeartPrefab; }
	}

	/// <summary>
	/// ロード後のシーンにPrefabの参照が残らないようにする
	/// </summary>
	private void OnDestroy()
	{
		// Clears the prefab fields when the object is destroyed, so they no longer hold the
		// references.
		m_DustingPowderPrefab = null;
		m_DustingHeartPrefab = null;
	}
}
