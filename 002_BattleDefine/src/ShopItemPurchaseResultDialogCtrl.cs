/*
 * Result dialog for shop purchases. Each public OpenRqWith method fills the title and message from
 * text master keys, then the shared OpenRq stores the close callback, fires the Animator "Open"
 * trigger, plays a sound and pushes the close handler as the Android back key action. CloseRq pops
 * that back key entry, so each open must be matched by one close. IsClose reports true only once
 * the close animation has settled. Init must run first so the close button is wired.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップの購入結果ダイアログ
/// アイテム購入、課金、課金アイテムの受け取り、月額上限エラー、所持枠拡張の結果を表示する。
/// 開閉はAnimatorの"Open"/"Close"トリガーで行い、"OpenLoop"/"CloseLoop"ステートで開き（閉じ）切ったとみなす。
/// </summary>
public class ShopItemPurchaseResultDialogCtrl : BaseDialogCtrl
{
	[SerializeField] private Animator	m_Animator = null;
	[SerializeField] private Text		m_TextTitle = null;
	[SerializeField] private Text		m_TextMessage = null;
	[SerializeField] private Transform	m_ParentItemIconCtrl = null;	// アイテムアイコンの親
	[SerializeField] private ButtonCtrl	m_ButtonClose = null;

	/// <summary>
	/// Taken from the icon pool on the first item-get open and kept for later opens; SetTexts hides
	/// it, so only the item-get case shows it.
	/// </summary>
	private cItemIconController	m_ItemIcon = null;
	private Action				m_CallbackClose = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Hides an icon left visible by an earlier item-get result.
		if (m_ItemIcon != null)
		{
			m_ItemIcon.gameObject.SetActive(false);
		}
		m_ButtonClose.SetOnPointerClickCallback(OnClickClose);
	}

	#region 開く
	/// <summary>
	/// アイテム購入の結果
	/// </summary>
	public void OpenRqWithItem(Action callbackClose, string itemName, int count)
	{
		SetTexts(text_mast_Proxy.Get_string("SHOP_PURCHASE_ITEM_DIALOG_TITLE"),
			itemName + "\n" + string.Format(text_mast_Proxy.Get_string("SHOP_EXTENSION_DIALOG_COUNT_FORMAT"), count));
		OpenRq(callbackClose);
	}

	/// <summary>
	/// 課金の結果（所持ゴールドを表示）
	/// </summary>
	public void OpenRqWithIap(Action callbackClose)
	{
		SetTexts(text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUY_TITLE"),
			text_mast_Proxy.Get_string("SHOP_OWN_GOLD_CURRENCY_LABEL") + " " + SVO.user_data.gold_coin);
		OpenRq(callbackClose);
	}

	/// <summary>
	/// 課金で受け取ったアイテム
	/// </summary>
	public void OpenRqWithIapItemGet(string itemId, string itemName, string itemType, string iconType, RarityType rarity, int count, Action callbackClose)
	{
		// SetTexts hides the icon, so it must run before the icon is initialized and shown below.
		SetTexts(text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUY_TITLE"),
			itemName + "\n" + string.Format(text_mast_Proxy.Get_string("SHOP_EXTENSION_DIALOG_COUNT_FORMAT"), count));
		// アイコンはアイテムを見せる時だけプールから取る(プールにプレハブの無いバトル上でも開けるように)
		if (m_ItemIcon == null)
		{
			m_ItemIcon = SA.m_ItemIconPoolCtrl.Request(m_ParentItemIconCtrl);
		}
		// The string icon type is converted first, and the same icon object is reinitialized for
		// each new item.
		m_ItemIcon.Initialize(cItemIconController.GetIconType(iconType), itemId, null, rarity);
		m_ItemIcon.gameObject.SetActive(true);
		OpenRq(callbackClose);
	}

	/// <summary>
	/// 月額の課金上限を超えた
	/// </summary>
	public void OpenRqWithIapMonthlyError(int age, int monthlyLimitAmount, Action callbackClose)
	{
		SetTexts(text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUY_TITLE"),
			string.Format(text_mast_Proxy.Get_string("SHOP_BUY_GOLD_OVER_AMOUNT_MESSAGE"), age, monthlyLimitAmount));
		OpenRq(callbackClose);
	}

	/// <summary>
	/// 装備アクセサリ所持枠の拡張結果(拡張後の枠数はShopBuyの応答でユーザーデータに入っている)
	/// </summary>
	public void OpenRqWithEquipExtension(Action callbackClose)
	{
		SetTexts(text_mast_Proxy.Get_string("SHOP_EQUIP_EXTENSION_DIALOG_TITLE"), ExtensionText("SHOP_EQUIP_EXTENSION_DIALOG_LABEL", SVO.user_data.max_equ_accessory_cnt));
		OpenRq(callbackClose);
	}

	/// <summary>
	/// スキルアクセサリ所持枠の拡張結果
	/// </summary>
	public void OpenRqWithSkillExtension(Action callbackClose)
	{
		SetTexts(text_mast_Proxy.Get_string("SHOP_SKILL_EXTENSION_DIALOG_TITLE"), ExtensionText("SHOP_SKILL_EXTENSION_DIALOG_LABEL", SVO.user_data.max_skl_accessory_cnt));
		OpenRq(callbackClose);
	}

	/// <summary>
	/// 所持枠がもう拡張できない
	/// </summary>
	public void OpenRqWithDisableExtension(int maxCount, Action callbackClose)
	{
		// Reuses the equipment title, paired with the max-reached text and the cap passed in.
		SetTexts(text_mast_Proxy.Get_string("SHOP_EQUIP_EXTENSION_DIALOG_TITLE"), ExtensionText("SHOP_EXTENSION_MAX_TEXT", maxCount));
		OpenRq(callbackClose);
	}
	#endregion

	/// <summary>
	/// 閉じる予約
	/// </summary>
	public void CloseRq()
	{
		m_Animator.SetTrigger("Close");
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		// OpenRqで積んだものを降ろす
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
	}

	/// <summary>
	/// 閉じ終わってるかどうか
	/// </summary>
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0)) return false;
		// Only a settled "CloseLoop" state counts; during any transition the result is false, so
		// polling right after CloseRq returns false until the animation ends.
		return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop");
	}

	/// <summary>
	/// アクティブ設定
	/// </summary>
	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	/// <summary>
	/// 開く予約
	/// </summary>
	private void OpenRq(Action callbackClose)
	{
		m_CallbackClose = callbackClose;
		m_Animator.SetTrigger("Open");
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		// The back key behaves exactly like the close button, including its one-shot callback.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickClose);
	}

	/// <summary>
	/// 所持枠の表示: ラベルと枠数
	/// </summary>
	private static string ExtensionText(string labelId, int count)
	{
		// Example: with a count of 20, the result is the label text, a newline, then the count
		// format filled with 20.
		return text_mast_Proxy.Get_string(labelId) + "\n" + string.Format(text_mast_Proxy.Get_string("SHOP_EXTENSION_DIALOG_COUNT_FORMAT"), count);
	}

	private void SetTexts(string title, string message)
	{
		m_TextTitle.text = title;
		m_TextMessage.text = message;
		// Every open starts with the icon hidden; only OpenRqWithIapItemGet turns it back on.
		if (m_ItemIcon != null)
		{
			m_ItemIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 閉じるボタン（コールバックは1回だけ）
	/// </summary>
	private void OnClickClose()
	{
		if (m_CallbackClose == null)
		{
			return;
		}
		// The field is cleared before invoking, so a second tap or back key press does nothing,
		// while a new OpenRq inside the callback can still store a fresh one.
		Action callback = m_CallbackClose;
		m_CallbackClose = null;
		callback();
	}
}
