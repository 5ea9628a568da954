using UnityEngine;

/// <summary>
/// Holds the layer containers of the request page so other screens can parent their UI in draw
/// order.
/// </summary>
public class RequestPageLayerCtrl : MonoBehaviour
{
	#region Public Parameter
	/// <summary> 共通背景用Rect </summary>
	[SerializeField]
	public RectTransform m_CommonBGRectTransform;

	/// <summary> エモート演出用Rect </summary>
	[SerializeField]
	public RectTransform m_EmoteRectTransform;

	/// <summary> 参戦メンバースロット用Rect </summary>
	[SerializeField]
	public RectTransform m_SlotRectTransform;

	/// <summary> クエスト一覧用Rect </summary>
	[SerializeField]
	public RectTransform m_QuestRectTransform;

	/// <summary> キャラ一覧用Rect </summary>
	[SerializeField]
	public RectTransform m_CharaRectTransform;

	/// <summary> 結果専用用Rect </summary>
	[SerializeField]
	public RectTransform m_ResultRectTransform;

	/// <summary> メッセージ用表示用Rect </summary>
	[SerializeField]
	public RectTransform m_MessageRectTransform;

	/// <summary> ダイアログ表示用Rect </summary>
	[SerializeField]
	public RectTransform m_DialogRectTransform;
	#endregion

	#region Private Parameter
	/// <summary> 依頼開始演出プレハブ </summary>
	[SerializeField]
	public GameObject m_RequestStartRenditionPrefab;
	#endregion

	#region Publicメソッド
	/// <summary> 解放 </summary>
	private void OnDestroy()
	{
		// Only the prefab reference is dropped; the RectTransforms are scene objects owned by the
		// hierarchy.
		this.m_RequestStartRenditionPrefab = null;
	}
	#endregion
}
