/*
 * Shows one event-menu button whose sprite and click action depend on the destination kind passed
 * in. SetDeliveryPageButton takes that kind as an index into the sprite array, then hands the
 * caller's callback to the ButtonCtrl, so the same object can serve every destination.
 */
using System;
using UnityEngine;

/// <summary>
/// イベントのメニューの「遷移先ページへ」ボタン
/// 遷移先（ガチャ・出撃履歴・交換所）によってボタンの画像を切り替える
/// </summary>
public class MenuButtonParent : MonoBehaviour
{
	/// <summary>
	/// ボタンの画像の種類
	/// </summary>
	public enum DeliveryPageButtonImageType
	{
		/// <summary>
		/// The numeric order of these members is the index into m_DeliveryPageButtonSprites, so
		/// reordering or inserting members shifts which sprite each one shows.
		/// </summary>
		GACHA,			// ガチャへ
		SORTIE_HISTORY,	// 出撃履歴
		EXCHANGE,		// 交換所へ
	}

	[SerializeField] private ButtonCtrl	m_DeliveryPageButton = null;
	[SerializeField][Header("DeliveryPageButtonImageTypeの順の画像")]
	private Sprite[]					m_DeliveryPageButtonSprites = new Sprite[3];

	/// <summary>
	/// ボタンの画像とコールバックの設定
	/// </summary>
	public void SetDeliveryPageButton(Action a_Callback, DeliveryPageButtonImageType a_ImageType)
	{
		// The enum value is cast straight to an array index: GACHA reads slot 0, SORTIE_HISTORY
		// slot 1 and EXCHANGE slot 2, so the sprites must be assigned in that order.
		m_DeliveryPageButton.SetImageSprite(m_DeliveryPageButtonSprites[(int)a_ImageType]);
		m_DeliveryPageButton.SetOnPointerClickCallback(a_Callback);
	}
}
