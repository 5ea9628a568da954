/*
 * Press-and-release button for changing an exchange count. SetOnPointerCallbacks stores which
 * count type it changes and the down and up handlers. EnableButtonActive swaps its sprite and
 * gates input, and the pointer overrides forward presses only while the button is active and
 * Interactive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ExchangerCounterButtonCtrl : ButtonCtrl
{
	/// <summary>ボタンにセットするイメージ</summary>
	[SerializeField]
	Image m_Button;

	/// <summary>ボタンの有効、無効切り替え用</summary>
	[SerializeField]
	Sprite[] m_Sprites;

	private Action<ExchangerCountType> m_OnPointerDownCallback;
	private Action m_OnPointerUpCallback;

	private ExchangerCountType m_CountType;
	private bool m_IsActive;
	
	public void SetOnPointerCallbacks(ExchangerCountType type, Action<ExchangerCountType> onPointerDownCallback, Action onPointerUpCallback)
	{
		this.m_CountType = type;
		this.m_OnPointerDownCallback = onPointerDownCallback;
		this.m_OnPointerUpCallback = onPointerUpCallback;
	}
	
	/// <summary>
	/// ボタンの画像を無効化する
	/// </summary>
	public void EnableButtonActive(bool enabled)
	{
		this.m_IsActive = enabled;
		// Index 0 is the active sprite and index 1 the inactive one, so the array needs at least
		// two entries.
		this.m_Button.sprite = (this.m_IsActive) ? this.m_Sprites[0] : this.m_Sprites[1];
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		//カウント値が最大、最小の時はボタンを無効化にする
		if (!this.m_IsActive)
		{
			// Returning before the base call means an inactive button gets no base press handling
			// at all.
			return;
		}

		base.OnPointerDown(eventData);

		//タブ表示中は処理を止める
		if (!Interactive)
		{
			return;
		}

		// Invoked without a null check, so SetOnPointerCallbacks must run before the button can be
		// pressed.
		this.m_OnPointerDownCallback(this.m_CountType);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		//カウント値が最大、最小の時はボタンを無効化にする
		if (!this.m_IsActive)
		{
			return;
		}

		base.OnPointerUp(eventData);

		//タブ表示中は処理を止める
		if (!Interactive)
		{
			return;
		}

		m_OnPointerUpCallback();
	}
}
