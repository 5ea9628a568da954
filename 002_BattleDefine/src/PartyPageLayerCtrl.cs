using UnityEngine;

/// <summary>
/// パーティー編成画面でのレイヤー管理
/// </summary>
public class PartyPageLayerCtrl : MonoBehaviour
{
	// ヘッダー
	[SerializeField] public RectTransform m_HeadRectTransform;

	// パーティグループ
	[SerializeField] public RectTransform m_CharaGroupRectTransform;

	// キャラリストrect
	[SerializeField] public RectTransform m_CharListRectTransform;

	// パーティグループ
	[SerializeField] public RectTransform m_PartyRectTransform;

	// メニューrect
	[SerializeField] public RectTransform m_MenuRectTransform;

	// メニューの下部分のrect
	[SerializeField] public RectTransform m_UnderMenuRectTransform;

	// ダイアログ
	[SerializeField] public RectTransform m_DialogRectTransform;
}
