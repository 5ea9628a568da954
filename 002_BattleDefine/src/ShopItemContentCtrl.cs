/*
 * Renders one shop row. Init stores the item record in m_ShopItemVO, takes an icon from the shared
 * pool once, and fills the name, prices, stock, currency visibility and time-limit text.
 * UpdateStock, UpdateCurrencyList and UpdateLeftTime all read m_ShopItemVO, so Init must run
 * before them. A click hands this row and its record to the callback given to Init. The pooled
 * icon goes back to the pool in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemContentCtrl : MonoBehaviour
{
	[SerializeField]
	private SlideContentCtrl m_SlideContentCtrl;

	[SerializeField]
	private ButtonCtrl m_ButtonCtrl;

	[SerializeField]
	private Transform m_ParentItemIconCtrl;

	[SerializeField]
	private Text m_TextItemName;

	[SerializeField]
	private Text m_TextItemDescription;

	[SerializeField]
	private Text m_TextOwnItemParam;

	[SerializeField]
	private Text m_TextOwnItemValue;

	[SerializeField]
	private Text m_TextPriceSilverParam;

	[SerializeField]
	private Text m_TextPriceSilverValue;

	[SerializeField]
	private Text m_TextPriceGoldParam;

	[SerializeField]
	private Text m_TextPriceGoldValue;

	[SerializeField]
	private Text m_TextPriceCopperParam;

	[SerializeField]
	private Text m_TextPriceCopperValue;

	[SerializeField]
	private Text m_TextValidationValue;

	[SerializeField]
	private Image m_ImageValidationMark;

	[SerializeField]
	private GameObject m_ObjectDisable;

	[SerializeField]
	private GameObject m_ObjectGoldPrice;

	[SerializeField]
	private GameObject m_ObjectSilverPrice;

	[SerializeField]
	private GameObject m_ObjectCopperPrice;

	/// <summary>
	/// Taken from SA.m_ItemIconPoolCtrl on the first Init and reused on later Inits of the same
	/// row.
	/// </summary>
	private cItemIconController m_ItemIcon;

	private Action<ShopItemContentCtrl, ShopItemListVO.ShopItemVO> m_CallbackIntent;

	private ShopItemListVO.ShopItemVO m_ShopItemVO;

	private void OnDestroy()
	{
		if (m_ItemIcon != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_ItemIcon);
		}
	}

	private void CreateIcon(string itemId)
	{
		// The defaults are overwritten: rare always comes from the master record, and type stays 3
		// for any icon_type not matched below, just as it does for "oth".
		int type = 3;
		uint rare = 10u;
		item_mast_VO itemMasterFromID = item_mast_Proxy.GetItemMasterFromID(itemId);
		rare = itemMasterFromID.rarity;
		switch (itemMasterFromID.icon_type)
		{
		case "gft":
			type = 4;
			break;
		case "oth":
			type = 3;
			break;
		case "bg":
			type = 6;
			break;
		case "cos":
			type = 5;
			break;
		case "con":
			type = 7;
			break;
		}
		// Extension items get rarity 40 whatever their master rarity is, e.g. a master rarity of
		// 10 still becomes 40.
		if (item_mast_Proxy.IsEquipExtensionItem(itemId) || item_mast_Proxy.IsSkillExtensionItem(itemId))
		{
			rare = 40u;
		}
		m_ItemIcon.Initialize(type, itemId, null, (RarityType)rare, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal");
		m_ItemIcon.SetActiveRarity(false);
	}

	public void Init(ShopItemListVO.ShopItemVO itemVO, Action<ShopItemContentCtrl, ShopItemListVO.ShopItemVO> callbackIntent)
	{
		m_ShopItemVO = itemVO;
		// Rows are re-initialised as the scroll recycles them, so the icon is requested only once,
		// and CreateIcon re-initialises the existing one.
		if (m_ItemIcon == null)
		{
			m_ItemIcon = SA.m_ItemIconPoolCtrl.Request(m_ParentItemIconCtrl);
		}
		CreateIcon(itemVO.item_id);
		shop_mast_VO itemMasterFromGoodsId = shop_mast_Proxy.GetItemMasterFromGoodsId(itemVO.goods_id);
		m_TextItemName.text = itemMasterFromGoodsId.name;
		m_TextItemDescription.text = itemMasterFromGoodsId.desc.ToCorrectLine();
		// The discount flag chooses one format key for all three prices. Every price is formatted
		// here, even ones UpdateCurrencyList will hide.
		if (itemVO.is_discount)
		{
			m_TextPriceSilverValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_CURRENCY_FORMAT"), itemVO.silver_price);
			m_TextPriceGoldValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_CURRENCY_FORMAT"), itemVO.gold_price);
			m_TextPriceCopperValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_CURRENCY_FORMAT"), itemVO.copper_price);
		}
		else
		{
			m_TextPriceSilverValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_NOT_DISCOUNT_CURRENCY_FORMAT"), itemVO.silver_price);
			m_TextPriceGoldValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_NOT_DISCOUNT_CURRENCY_FORMAT"), itemVO.gold_price);
			m_TextPriceCopperValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_NOT_DISCOUNT_CURRENCY_FORMAT"), itemVO.copper_price);
		}
		m_ImageValidationMark.gameObject.SetActive(itemVO.is_validation);
		m_TextOwnItemParam.text = text_mast_Proxy.Get_string("SHOP_ITEM_OWN_LABEL");
		m_TextPriceGoldParam.text = text_mast_Proxy.Get_string("SHOP_COST_TEXT");
		m_TextPriceSilverParam.text = text_mast_Proxy.Get_string("SHOP_COST_TEXT");
		m_TextPriceCopperParam.text = text_mast_Proxy.Get_string("SHOP_COST_TEXT");
		UpdateStock();
		UpdateCurrencyList();
		UpdateLeftTime();
		m_CallbackIntent = callbackIntent;
		m_ButtonCtrl.SetOnPointerClickCallback(OnClickContent);
	}

	private void UpdateLeftTime()
	{
		// Discount text and validation text are appended one after the other, so an item with both
		// shows both, and an item with neither gets an empty string.
		string limitText = string.Empty;
		if (m_ShopItemVO.is_discount)
		{
			// The Unix timestamp is converted to local time, and only its month and day go into
			// the text.
			DateTime discountTo = TimeUtil.UnixTimeToDateTime(m_ShopItemVO.discount_to).ToLocalTime();
			limitText += string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_EVENT_LIMIT_FORMAT"), m_ShopItemVO.discount_rate, discountTo.Month, discountTo.Day);
		}
		if (m_ShopItemVO.is_validation)
		{
			DateTime validationTo = TimeUtil.UnixTimeToDateTime(m_ShopItemVO.validation_to_time).ToLocalTime();
			limitText += string.Format(text_mast_Proxy.Get_string("SHOP_VALIDATION_LIMIT_FORMAT"), validationTo.Month, validationTo.Day);
		}
		m_TextValidationValue.text = limitText;
	}

	public void UpdateStock()
	{
		// The colour is reset first because a recycled row may still be red from a sold-out item.
		m_TextOwnItemValue.color = Color.white;
		// A max_stock_num of -1 means unlimited stock: the row stays clickable and the disabled
		// overlay is hidden.
		if (m_ShopItemVO.max_stock_num == -1)
		{
			m_TextOwnItemValue.text = text_mast_Proxy.Get_string("SHOP_ITEM_OWN_INFINITE_VALUE");
			m_ButtonCtrl.SetInteractiveExceptColor(true);
			m_ObjectDisable.SetActive(false);
			return;
		}
		m_TextOwnItemValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_ITEM_OWN_VALUE_FORMAT"), m_ShopItemVO.stock_num, m_ShopItemVO.max_stock_num);
		// Only exactly zero counts as sold out. For example, stock 0 of max 5 disables the button,
		// shows the overlay and turns the text red, while stock 3 of 5 keeps the button clickable.
		bool isSoldOut = m_ShopItemVO.stock_num == 0;
		m_ButtonCtrl.SetInteractiveExceptColor(!isSoldOut);
		m_ObjectDisable.SetActive(isSoldOut);
		if (isSoldOut)
		{
			m_TextOwnItemValue.color = Color.red;
		}
	}

	public void UpdateCurrencyList()
	{
		// Traced cases: gold 0 and silver 0 shows only copper. Gold 100 and silver 0 shows only
		// gold. Gold 0 and silver 50 shows gold and silver, because the gold object follows
		// !isCopperOnly rather than gold_price.
		bool isCopperOnly = m_ShopItemVO.gold_price == 0 && m_ShopItemVO.silver_price == 0;
		bool isSilverShown = !isCopperOnly && m_ShopItemVO.silver_price != 0;
		m_ObjectGoldPrice.gameObject.SetActive(!isCopperOnly);
		m_ObjectSilverPrice.gameObject.SetActive(isSilverShown);
		m_ObjectCopperPrice.gameObject.SetActive(isCopperOnly);
	}

	public SlideContentCtrl GetSlideContent()
	{
		return m_SlideContentCtrl;
	}

	public ShopItemListVO.ShopItemVO GetShopItemVO()
	{
		return m_ShopItemVO;
	}

	public void OnClickContent()
	{
		// The sound plays only when a callback was given, and only after the callback returns.
		if (m_CallbackIntent != null)
		{
			m_CallbackIntent(this, m_ShopItemVO);
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
		}
	}
}
