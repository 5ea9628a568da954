/*
 * Drives one tab button of the exchanger top menu. Init stores the exchanger type and a click
 * callback, picks which pair of background sprites to use and sets the localized label.
 * OnPointerClick then reports the stored type back through that callback. SelectButtonChangeSprite
 * switches the background and the label outline colour between the selected and unselected states.
 * Init must run before SelectButtonChangeSprite, because the outline component is only fetched in
 * Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ExchangerButtonCtrl : ButtonCtrl
{
	/// <summary>ボタンにセットするイメージ</summary>
	[SerializeField]
	Image m_ButtonImage;
	/// <summary>テキスト</summary>
	[SerializeField]
	Text m_ButtonText;
	/// <summary>
	/// Outline on the label text, looked up in Init rather than serialized.
	/// </summary>
	UiOutline2D m_TextOutline2D;

	/// <summary>選択した時のボタンイメージ</summary>
	[SerializeField]
	Sprite m_SelectButtonSprite;

	/// <summary>選択してない時のボタンイメージ</summary>
	[SerializeField]
	Sprite m_UnselectButtonSprite;

	/// <summary>選択した時のボタンイメージ</summary>
	[SerializeField]
	[Header("以下は中心と右端の両方になる可能性があるボタンのみ設定する")]
	[Space(5)]
	Sprite m_RightEndSelectButtonSprite;

	/// <summary>選択してない時のボタンイメージ</summary>
	[SerializeField]
	Sprite m_RightEndUnselectButtonSprite;

	/// <summary>
	/// Click handler set by Init; it stays null until then, so clicks before Init report nothing.
	/// </summary>
	private Action<ExchangerType> m_Action;

	/// <summary>真ん中か右端の画像を使うか</summary>
	private bool m_IsUseRightEndSprite;
	/// <summary>顕現中のフォントカラー</summary>
	readonly Color32 EnableColor = new Color32(175, 30, 20, 255);
	/// <summary>顕現中以外のフォントカラー</summary>
	readonly Color32 UnEnableColor = new Color32(18, 74, 82, 255);

	public ExchangerType ExchangerType { get; private set; }

	#region Monobehavior
	/// <summary>
	/// Preliminary choice made from the serialized sprites alone; Init recomputes the flag with the
	/// ticket condition and replaces this value.
	/// </summary>
	private void Awake()
	{
		//真ん中、右端の両方を持つかどうかで処理分ける
		if (m_RightEndSelectButtonSprite != null && m_RightEndUnselectButtonSprite != null)
		{
			m_IsUseRightEndSprite = true;
		}
		else
		{
			m_IsUseRightEndSprite = false;
		}
	}
	
	void OnDestroy()
	{
		m_ButtonImage.sprite = null;
		//Ctrl側にあるスプライトはResources.UnloadUnusedAssestsで破棄される
		m_SelectButtonSprite = null;
		m_UnselectButtonSprite = null;
	}
	#endregion

	public void Init(ExchangerType exchangerType, bool hasSupriseTicket, Action<ExchangerType> action)
	{
		this.ExchangerType = exchangerType;
		this.m_Action = action;
		m_TextOutline2D = m_ButtonText.GetComponent<UiOutline2D>();

		//リリース・フレンド機能制御
		//星5確定チケット/特攻確定チケットが所持していない場合は右端の配色は使用できない(制御もれ防止の為)
		if (!hasSupriseTicket && m_RightEndSelectButtonSprite != null && m_RightEndUnselectButtonSprite != null)
		{
			// The right-end pair is used only when no such ticket is held and both right-end
			// sprites are assigned; for example, passing hasSupriseTicket = true falls back to the
			// normal pair even when the right-end sprites exist.
			m_IsUseRightEndSprite = true;
		}
		else
		{
			m_IsUseRightEndSprite = false;
		}

		// Exchanger types not listed in this switch leave the label text as it was.
		switch (exchangerType)
		{
			case ExchangerType.Event:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_EVENT");
				break;
			case ExchangerType.Character:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_CHARA");
				break;
			case ExchangerType.SkillAndEquip:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_SKILL_AND_EQUIP");
				break;
			case ExchangerType.Gift:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_GIFT");
				break;
			case ExchangerType.Background:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_BACKGROUND");
				break;
			case ExchangerType.Special:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_SPECIAL");
				break;
			case ExchangerType.Featured:
				m_ButtonText.text = text_mast_Proxy.Get_string("EXCHANGER_TOPBUTTON_FEATURED");
				break;
		}
	}
	
	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		
		if (m_Action != null)
		{
			// Runs after the base click handling and passes the type stored by Init.
			m_Action(this.ExchangerType);
		}
	}
	
	/// <summary>
	/// 背景、フォント、フォント型抜きのスプライトを変更する
	/// </summary>
	public void SelectButtonChangeSprite(bool enabled)
	{
		//フォントカラー変更
		m_TextOutline2D.Color = (enabled) ? this.EnableColor : this.UnEnableColor;
		//落背景変更
		if (m_IsUseRightEndSprite)
		{
			// Both sprites of the chosen pair should be assigned, since an unassigned one clears
			// the button image in that state.
			m_ButtonImage.sprite = (enabled) ? m_RightEndSelectButtonSprite : m_RightEndUnselectButtonSprite;
		}
		else
		{
			m_ButtonImage.sprite = (enabled) ? m_SelectButtonSprite : m_UnselectButtonSprite;
		}
	}
	
}
