/*
 * Drives the item-gifting confirmation dialog. It shows a localized title and message, one pooled
 * item icon, yes/no buttons and four counter buttons that step the gift quantity by one or by ten.
 * Init wires every button to callbacks supplied by the caller, then calls SetDisplayCountButton
 * with a starting count of 1. The caller keeps the actual count and calls SetDisplayCountButton
 * again after each change so the buttons match the current limits. The icon is borrowed from the
 * shared item icon pool and handed back in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterGiftingDialogCtrl : BaseDialogCtrl
{
	[SerializeField]
	private Text m_Title;
	[SerializeField]
	private Text m_Description;

	[SerializeField]
	private ButtonCtrl m_YesButton;
	[SerializeField]
	private ButtonCtrl m_NoButton;

	[SerializeField]
	private RectTransform m_IconParent;

	[SerializeField]
	private ExchangerCounterButtonCtrl m_PlusButton;
	[SerializeField]
	private ExchangerCounterButtonCtrl m_PlusTenButton;
	[SerializeField]
	private ExchangerCounterButtonCtrl m_MinusButton;
	[SerializeField]
	private ExchangerCounterButtonCtrl m_MinusTenButton;
	[SerializeField]
	private Text m_GiftCntText;

	public string GiftCntText
	{
		set { this.m_GiftCntText.text = value; }
		get { return this.m_GiftCntText.text; }
	}

	/// <summary>
	/// The pooled icon is requested on the first Init and reused by later Init calls. This dialog
	/// holds it until OnDestroy returns it.
	/// </summary>
	cItemIconController m_Icon;

	protected override void Awake()
	{
		base.Awake();
		// These are localized defaults. Init later replaces the description with its message
		// argument.
		this.m_Title.text = text_mast_Proxy.Get_string("TEXT_PRESENT");
		this.m_Description.text = text_mast_Proxy.Get_string("CHARACTER_GIFT_GIFT_DIALOG_MESSAGE");
	}

	void OnDestroy()
	{
		// The pool may already be gone during teardown. In that case the return is skipped and the
		// icon is left alone.
		if (this.m_Icon != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(this.m_Icon);
			this.m_Icon = null;
		}
	}

	public void Init(string item_id, string message, Action yesCallback, Action noCallback, Sprite sprite, 
		Action<ExchangerCountType> plusMinusDownCallBack, Action plusMinusUpCallBack, int itemCnt)
	{
		this.m_YesButton.SetOnPointerClickCallback(yesCallback, text_mast_Proxy.Get_string("TEXT_YES"));
		this.m_NoButton.SetOnPointerClickCallback(noCallback, text_mast_Proxy.Get_string("TEXT_NO"));
		this.m_Description.text = message;

		if (this.m_Icon == null)
		{
			this.m_Icon = SA.m_ItemIconPoolCtrl.Request(this.m_IconParent);
		}
		if (this.m_Icon != null)
		{
			// A supplied sprite is applied directly. With null, the icon is initialized from
			// item_id alone.
			if (sprite != null)
			{
				this.m_Icon.InitializeWithSprite(4, item_id, sprite, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal");
			}
			else
			{
				this.m_Icon.Initialize(4, item_id, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
			}
		}

		// All four counter buttons share the same press and release callbacks. The press callback
		// tells them apart only by the ExchangerCountType it receives.
		this.m_PlusButton.SetOnPointerCallbacks(ExchangerCountType.Plus, plusMinusDownCallBack, plusMinusUpCallBack);
		this.m_PlusTenButton.SetOnPointerCallbacks(ExchangerCountType.PlusTen, plusMinusDownCallBack, plusMinusUpCallBack);
		this.m_MinusButton.SetOnPointerCallbacks(ExchangerCountType.Minus, plusMinusDownCallBack, plusMinusUpCallBack);
		this.m_MinusTenButton.SetOnPointerCallbacks(ExchangerCountType.MinusTen, plusMinusDownCallBack, plusMinusUpCallBack);

		this.m_PlusButton.EnableButtonActive(true);
		this.m_PlusTenButton.EnableButtonActive(true);
		this.m_MinusButton.EnableButtonActive(true);
		this.m_MinusTenButton.EnableButtonActive(true);

		// The dialog opens with a gift count of 1.
		SetDisplayCountButton(itemCnt, 1);
	}

	/// <summary>
	/// アイテムの個数によって、表示する加算・減算ボタンを制御
	/// </summary>
	/// <param name="itemCnt"></param>
	public void SetDisplayCountButton(int itemCnt, int nowGiftCnt)
	{
		// With no items held, this logs and returns before touching any button, so the buttons
		// keep whatever state they had.
		if (itemCnt <= 0)
		{
			new BaseDebug().LogError("選択されたアイテムを所持していません");

			return;
		}
		//全ボタンをアクティブにする（切り替えで変更）
		this.m_PlusButton.EnableButtonActive(true);
		this.m_PlusTenButton.EnableButtonActive(true);
		this.m_MinusButton.EnableButtonActive(true);
		this.m_MinusTenButton.EnableButtonActive(true);

		// All counters are locked when exactly the minimum gift count is held, or while the
		// character info tutorial is not finished.
		if (itemCnt == OutGameConst.giftMinCnt || !SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.CHARAINFO))
		{
			//アイテムを1つ所持している場合
			//すべてのボタンを使用不可にする
			this.m_PlusButton.EnableButtonActive(false);
			this.m_PlusTenButton.EnableButtonActive(false);
			this.m_MinusButton.EnableButtonActive(false);
			this.m_MinusTenButton.EnableButtonActive(false);
		}

		if (nowGiftCnt <= OutGameConst.giftMinCnt)
		{
			this.m_MinusButton.EnableButtonActive(false);
			this.m_MinusTenButton.EnableButtonActive(false);
		}

		//プレゼント可能個数は、登録可能個数かアイテムの所持数の少ない方
		int maxGiftCnt = SVO.MaxGiftCnt;
		// Example: MaxGiftCnt 10 and itemCnt 5 give a cap of 5. At nowGiftCnt 5, plus and plus-ten
		// are disabled, while the minus buttons stay as set above.
		if (maxGiftCnt > itemCnt)
		{
			maxGiftCnt = itemCnt;
		}
		if (nowGiftCnt >= maxGiftCnt)
		{
			this.m_PlusButton.EnableButtonActive(false);
			this.m_PlusTenButton.EnableButtonActive(false);
		}
	}

}
