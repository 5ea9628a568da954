/*
 * Runs a shop purchase dialog that shows either a shop item or an accessory-box extension, lets
 * the player pick a quantity, and reports which currency the player chose: silver, gold or copper.
 * Init must run first, because it requests the pooled icon that CreateIcon fills and it wires
 * every button. Each of the three OpenRqWith methods loads prices into m_ShopItemVO, refreshes the
 * panels that read it, and then calls OpenRq. OpenRq stores the callbacks, fires the Open trigger
 * and pushes a back-key handler. The quantity buttons change m_SelectedCount, clamp it, and
 * refresh the totals and the enabled state of the buttons. A purchase button records
 * m_PurchaseType and invokes the purchase callback once; the caller then reads GetConfirmMessage
 * or GetSelectedCount, and calls UpdateAfterBuy and CloseRq.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップアイテム購入ダイアログ制御.
/// </summary>
public class ShopItemPurchaseDialogCtrl : BaseDialogCtrl
{
	#region [Serialize] フィールド

	/// <summary>
	/// Layer 0 of this animator is polled for the OpenLoop and CloseLoop states, and the Open and
	/// Close triggers drive it.
	/// </summary>
	[SerializeField] private Animator m_Animator = null;

	[SerializeField] private Text m_TextTitle = null;
	[SerializeField] private Text m_TextMessage = null;

	[SerializeField] private Text m_TextOwnSilverCoinParam = null;
	[SerializeField] private Text m_TextOwnSilverCoinValue = null;
	[SerializeField] private Text m_TextOwnGoldCoinParam = null;
	[SerializeField] private Text m_TextOwnGoldCoinValue = null;
	[SerializeField] private Text m_TextOwnCopperCoinParam = null;
	[SerializeField] private Text m_TextOwnCopperCoinValue = null;
	/// <summary>
	/// Shown instead of m_ObjectOwnOthers when the item has neither a gold price nor a silver
	/// price.
	/// </summary>
	[SerializeField] private GameObject m_ObjectOwnOnlyCopper;
	[SerializeField] private GameObject m_ObjectOwnOthers;

	[SerializeField] private Transform m_ParentItemIconCtrl = null;
	[SerializeField] private GameObject m_ItemIconCtrlPrefab = null;
	[SerializeField] private Text m_TextItemName = null;
	[SerializeField] private Text m_TextItemDescription = null;
	[SerializeField] private Text m_TextItemOwnCountParam = null;
	[SerializeField] private Text m_TextItemOwnCountValue = null;
	[SerializeField] private Text m_TextItemPriceSilverParam = null;
	[SerializeField] private Text m_TextItemPriceSilverValue = null;
	[SerializeField] private Text m_TextItemPriceGoldParam = null;
	[SerializeField] private Text m_TextItemPriceGoldValue = null;
	[SerializeField] private Text m_TextItemPriceCopperParam;
	[SerializeField] private Text m_TextItemPriceCopperValue;
	[SerializeField] private GameObject m_ObjectItemPriceOnlyCopper;
	[SerializeField] private GameObject m_ObjectItemPriceOthers;
	/// <summary>
	/// The extension texts live under m_ObjectExtensionDescriptionParent and are filled only by the
	/// two extension openers and UpdateExtensionCount.
	/// </summary>
	[SerializeField] private Text m_TextExtensionMessage = null;
	[SerializeField] private Text m_TextExtensionParam = null;
	[SerializeField] private Text m_TextExtensionCurrentValue = null;
	[SerializeField] private Text m_TextExtensionNextValue = null;
	[SerializeField] private Text m_TextExtensionMaxParam = null;
	[SerializeField] private Text m_TextSelectedCount = null;
	[SerializeField] private Image m_ImagePurchaseSilver = null;
	[SerializeField] private Text m_TextPurchaseSilverParam = null;
	[SerializeField] private Text m_TextPurchaseSilverValue = null;
	[SerializeField] private Text m_TextPurchaseGoldParam = null;
	[SerializeField] private Text m_TextPurchaseGoldValue = null;
	[SerializeField] private Image m_ImagePurchaseCopper;
	[SerializeField] private Text m_TextPurchaseCopperParam;
	[SerializeField] private Text m_TextPurchaseCopperValue;
	[SerializeField] private Text m_TextIteminfoParam;

	[SerializeField] private ButtonCtrl m_ButtonMinusOne = null;
	[SerializeField] private ButtonCtrl m_ButtonMinusTen = null;
	[SerializeField] private ButtonCtrl m_ButtonPlusOne = null;
	[SerializeField] private ButtonCtrl m_ButtonPlusTen = null;
	[SerializeField] private ButtonCtrl m_ButtonClose = null;
	/// <summary>
	/// This second close button shares OnClickClose with m_ButtonClose, so both close buttons
	/// follow the same once-only callback rule.
	/// </summary>
	[SerializeField] private ButtonCtrl m_ButtonCloseWithCopper;
	[SerializeField] private ButtonCtrl m_ButtonPurchaseGold = null;
	/// <summary>
	/// The On and Off silver buttons are swapped by IsEnoughSilver, but both call the same handler,
	/// which checks the balance again.
	/// </summary>
	[SerializeField] private ButtonCtrl m_ButtonPurchaseSilverOn = null;
	[SerializeField] private ButtonCtrl m_ButtonPurchaseSilverOff = null;
	/// <summary>
	/// The copper buttons follow the same On/Off pattern as the silver pair, based on
	/// IsEnoughCopper.
	/// </summary>
	[SerializeField] private ButtonCtrl m_ButtonPurchaseCopperOn;
	[SerializeField] private ButtonCtrl m_ButtonPurchaseCopperOff;
	[SerializeField] private ButtonCtrl m_ButtonIteminfo;

	[SerializeField] private Text m_TextButtonPurchaseGold = null;
	[SerializeField] private GameObject m_ObjectPurchaseOnlyCopper;
	[SerializeField] private GameObject m_ObjectPurchaseOthers;
	/// <summary>
	/// These two children are toggled only while the gold/silver purchase layout is visible.
	/// </summary>
	[SerializeField] private GameObject m_ObjectPurchaseOthers_Silver;
	[SerializeField] private GameObject m_ObjectPurchaseOthers_ItemInfo;

	/// <summary>
	/// Receives the discount and sale-period text built by UpdateLeftTime, which is empty when
	/// neither applies.
	/// </summary>
	[SerializeField] private Text m_TextSaleValue = null;

	/// <summary>
	/// UpdateParent shows exactly one of these two parents for the ITEM and extension types, and
	/// neither of them for NONE.
	/// </summary>
	[SerializeField] private GameObject m_ObjectItemDescriptionParent = null;
	[SerializeField] private GameObject m_ObjectExtensionDescriptionParent = null;

	#endregion [Serialize] フィールド

	#region 変数

	// 購入個数
	private int m_SelectedCount = 0;

	// 購入コールバック
	private Action<bool> m_CallbackPurchase = null;

	// 閉じるコールバック
	private Action m_CallbackClose = null;

	// ダイアログタイプ
	private DIALOG_TYPE m_DialogType = DIALOG_TYPE.NONE;

	// 購入通貨タイプ.
	private PURCHASE_TYPE m_PurchaseType = PURCHASE_TYPE.SILVER;

	// ダイアログに表示しているアイテムアイコン
	private cItemIconController m_ItemIcon = null;

	// ダイアログに表示しているアイテム情報
	private ShopItemListVO.ShopItemVO m_ShopItemVO = null;

	#endregion 変数

	#region Unity標準メソッド
	/// <summary>
	/// 破棄.
	/// </summary>
	void OnDestroy()
	{
		// The icon came from the shared pool in Init, so it is handed back there instead of being
		// destroyed with the dialog.
		if (m_ItemIcon != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_ItemIcon);
		}
	}
	#endregion Unity標準メソッド

	#region プライベートメソッド

	/// <summary>
	/// アイテムアイコンの生成.
	/// </summary>
	private void CreateIcon(string itemId)
	{
		// The value 3 is kept for any icon_type that the switch doesn't list.
		int merch_type = 3;
		uint rarity = 10;
		item_mast_VO item_mast_VO = item_mast_Proxy.GetItemMasterFromID(itemId);
		// The default rarity of 10 is overwritten right away by the master value, so it only
		// matters if this line changes.
		rarity = item_mast_VO.rarity;

		// Maps the master icon_type string to the merch_type code that Initialize expects; an
		// unmatched string keeps the default.
		switch (item_mast_VO.icon_type)
		{
			case "gft":
				merch_type = 4;
				break;

			case "oth":
				merch_type = 3;
				break;

			case "bg":
				merch_type = 6;
				break;

			case "cos":
				merch_type = 5;
				break;

			case "con":
				merch_type = 7;
				break;
		}

		// 装備とスキルアクセサリ拡張はレアリティ外
		if (item_mast_Proxy.IsEquipExtensionItem(itemId) || item_mast_Proxy.IsSkillExtensionItem(itemId))
		{
			// Both kinds of extension item ignore the master rarity and get this fixed value
			// instead.
			rarity = 40;
		}

		// m_ItemIcon must already exist from Init; calling OpenRqWithItem before Init would
		// dereference null here.
		m_ItemIcon.Initialize(merch_type, itemId, null, (RarityType)rarity, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
		// The rarity display is hidden for every icon, whatever rarity was passed above.
		m_ItemIcon.SetActiveRarity(false);
	}

	#endregion プライベートメソッド

	#region 公開メソッド

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		// The count starts at 1 so that the label written below never shows zero on first display.
		m_SelectedCount = 1;

		// メッセージ表示
		m_TextMessage.text = text_mast_Proxy.Get_string("SHOP_PURCHASE_ITEM_DIALOG_MESSAGE");

		// 所持通貨表示
		m_TextOwnSilverCoinParam.text = text_mast_Proxy.Get_string("SHOP_OWN_SILVER_CURRENCY_LABEL");
		m_TextOwnGoldCoinParam.text = text_mast_Proxy.Get_string("SHOP_OWN_GOLD_CURRENCY_LABEL");
		m_TextOwnCopperCoinParam.text = text_mast_Proxy.Get_string("SHOP_OWN_COPPER_CURRENCY_LABEL");

		m_TextItemOwnCountParam.text = text_mast_Proxy.Get_string("SHOP_ITEM_OWN_LABEL");
		m_TextItemPriceSilverParam.text = text_mast_Proxy.Get_string("SHOP_COST_TEXT");
		m_TextItemPriceGoldParam.text = text_mast_Proxy.Get_string("SHOP_COST_TEXT");
		m_TextItemPriceCopperParam.text = text_mast_Proxy.Get_string("SHOP_COST_TEXT");

		// 所持している個数の初期化
		UpdateSelectedCount(m_SelectedCount);

		m_TextPurchaseSilverParam.text = text_mast_Proxy.Get_string("SHOP_CONSUMPTION_TEXT");
		m_TextPurchaseGoldParam.text = text_mast_Proxy.Get_string("SHOP_CONSUMPTION_TEXT");
		m_TextPurchaseCopperParam.text = text_mast_Proxy.Get_string("SHOP_CONSUMPTION_TEXT");
		m_TextIteminfoParam.text = text_mast_Proxy.Get_string("SHOP_JUMP_ITEMINFO");

		// アイテムアイコンの初期化
		if (m_ItemIcon == null)
		{
			// Requested only once and then reused on every later opening; OnDestroy returns it to
			// the pool.
			m_ItemIcon = SA.m_ItemIconPoolCtrl.Request(m_ParentItemIconCtrl);
		}

		// ボタンの初期化
		m_ButtonMinusOne.SetOnPointerClickCallback(OnClickMinusOne);
		m_ButtonMinusTen.SetOnPointerClickCallback(OnClickMinusTen);
		m_ButtonPlusOne.SetOnPointerClickCallback(OnClickPlusOne);
		m_ButtonPlusTen.SetOnPointerClickCallback(OnClickPlusTen);
		m_ButtonClose.SetOnPointerClickCallback(OnClickClose);
		m_ButtonCloseWithCopper.SetOnPointerClickCallback(OnClickClose);
		m_ButtonPurchaseGold.SetOnPointerClickCallback(OnClickPurchaseWithGoldCoin);
		m_ButtonPurchaseSilverOn.SetOnPointerClickCallback(OnClickPurchaseWithSilverCoin);
		m_ButtonPurchaseSilverOff.SetOnPointerClickCallback(OnClickPurchaseWithSilverCoin);
		m_ButtonPurchaseCopperOn.SetOnPointerClickCallback(OnClickPurchaseWithCopperCoin);
		m_ButtonPurchaseCopperOff.SetOnPointerClickCallback(OnClickPurchaseWithCopperCoin);
		m_ButtonIteminfo.SetOnPointerClickCallback(OnClickPurchaseWithIteminfo);
		
	}

	/// <summary>
	/// ダイアログを開く予約.
	/// </summary>
	private void OpenRq(Action<bool> callbackPurchase,Action callbackClose,bool isPlaySe = true)
	{
		// IsOpen reports true only after the animator has settled in OpenLoop following this
		// trigger.
		m_Animator.SetTrigger("Open");

		// コールバックの設定
		m_CallbackPurchase = callbackPurchase;
		// Both callbacks are replaced on every open, and the handlers null them after one use, so
		// each opening yields at most one purchase call and one close call.
		m_CallbackClose = callbackClose;

		// SE
		if (isPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		}

		// Paired with the pop in CloseRq, so each OpenRq is expected to be matched by one CloseRq.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickClose);
	}

	/// <summary>
	/// Opens the dialog for a normal shop item, showing its icon, stock, prices, discount text and
	/// quantity controls.
	/// </summary>
	public void OpenRqWithItem(ShopItemListVO.ShopItemVO shopItemVO, Action<bool> callbackPurchase, Action callbackClose, bool isPlaySe = true)
	{
		// 初期化
		m_SelectedCount = 1;

		// The caller's object is kept itself, not a copy, so UpdateAfterBuy lowers stock_num on
		// the caller's instance too.
		m_ShopItemVO = shopItemVO;
		// The dialog type has to be set before UpdateParent runs, because that method chooses the
		// visible panel from it.
		m_DialogType = DIALOG_TYPE.ITEM;

		// タイトル表示
		m_TextTitle.text = text_mast_Proxy.Get_string("SHOP_PURCHASE_ITEM_DIALOG_TITLE");

		// アイテム情報
		shop_mast_VO item_mast_VO = shop_mast_Proxy.GetItemMasterFromGoodsId(shopItemVO.goods_id);
		m_TextItemName.text = item_mast_VO.name;
		m_TextItemDescription.text = item_mast_VO.desc.ToCorrectLine();
		// The icon is looked up by item_id, while the name and description come from the shop
		// master by goods_id.
		CreateIcon(shopItemVO.item_id);
		// Every Update call below reads m_ShopItemVO, so it must be assigned above before any of
		// them run.
		UpdateStock();

		// 情報更新
		UpdateOwnCoinList();
		UpdatePurchaseButtonList();
		UpdateItemPriceList();
		UpdateLeftTime();
		UpdateSelectedCount(m_SelectedCount);
		UpdateEstimateCost();
		UpdateCurrency();
		UpdateParent();

		// Opening last means the animation starts with all the texts already filled in.
		OpenRq(callbackPurchase, callbackClose, isPlaySe);
	}

	/// <summary>
	/// スキルアクセサリ拡張用ダイアログを開く.
	/// </summary>
	public void OpenRqWithSkillExtension(Action<bool> callbackPurchase, Action callbackClose, bool isPlaySe = true)
	{
		// 初期化
		m_SelectedCount = 1;
		// Extension dialogs skip the icon, the stock, the price list and the time text, because
		// UpdateParent hides the item panel they belong to.
		m_DialogType = DIALOG_TYPE.SKILL_EXTENSION;

		// タイトル表示
		m_TextTitle.text = text_mast_Proxy.Get_string("SHOP_SKILL_EXTENSION_DIALOG_TITLE");

		// メッセージ表示
		m_TextExtensionMessage.text = string.Format(text_mast_Proxy.Get_string("SHOP_SKILL_EXTENSION_DIALOG_MESSAGE"), SVO.gold_shop.GetSkillExtensionCount());
		// The message is formatted with the number of slots a single purchase adds.
		m_TextExtensionParam.text = text_mast_Proxy.Get_string("SHOP_SKILL_EXTENSION_DIALOG_LABEL");

		// A fresh object that carries only prices; the remaining fields keep their defaults.
		m_ShopItemVO = new ShopItemListVO.ShopItemVO();

		m_ShopItemVO.gold_price = SVO.gold_shop.GetCost(GoldShopListVO.CATEGORY.ADD_SKILL_ACCESSORY_BOX);
		m_ShopItemVO.silver_price = SVO.gold_shop.GetCostSilver(GoldShopListVO.CATEGORY.ADD_SKILL_ACCESSORY_BOX);
		// With copper_price set to 0, the estimated copper total is always 0 for extensions.
		m_ShopItemVO.copper_price = 0;

		// 情報更新
		UpdateOwnCoinList();
		UpdatePurchaseButtonList();
		UpdateEstimateCost();
		UpdateCurrency();
		UpdateParent();
		// Must follow the m_DialogType assignment, since it picks the skill or equip counters from
		// it.
		UpdateExtensionCount();

		OpenRq(callbackPurchase, callbackClose, isPlaySe);
	}

	/// <summary>
	/// 装備アクセサリ拡張用ダイアログを開く.
	/// </summary>
	public void OpenRqWithEquipExtension(Action<bool> callbackPurchase, Action callbackClose, bool isPlaySe = true)
	{
		// 初期化
		m_SelectedCount = 1;
		// The equip opener mirrors the skill opener above and differs only in its text keys, its
		// category and its counters.
		m_DialogType = DIALOG_TYPE.EQUIP_EXTENSION;

		// タイトル表示
		m_TextTitle.text = text_mast_Proxy.Get_string("SHOP_EQUIP_EXTENSION_DIALOG_TITLE");

		// メッセージ表示
		m_TextExtensionMessage.text = string.Format(text_mast_Proxy.Get_string("SHOP_EQUIP_EXTENSION_DIALOG_MESSAGE"), SVO.gold_shop.GetEquipExtensionCount());
		m_TextExtensionParam.text = text_mast_Proxy.Get_string("SHOP_EQUIP_EXTENSION_DIALOG_LABEL");

		m_ShopItemVO = new ShopItemListVO.ShopItemVO();

		m_ShopItemVO.gold_price = SVO.gold_shop.GetCost(GoldShopListVO.CATEGORY.ADD_EQUIP_ACCESSORY_BOX);
		m_ShopItemVO.silver_price = SVO.gold_shop.GetCostSilver(GoldShopListVO.CATEGORY.ADD_EQUIP_ACCESSORY_BOX);
		m_ShopItemVO.copper_price = 0;

		// 情報更新
		UpdateOwnCoinList();
		UpdatePurchaseButtonList();
		UpdateEstimateCost();
		UpdateCurrency();
		UpdateParent();
		UpdateExtensionCount();

		OpenRq(callbackPurchase, callbackClose, isPlaySe);
	}

	/// <summary>
	/// 購入したら表示を更新する.
	/// </summary>
	public void UpdateAfterBuy()
	{
		// For example, a stock of 5 with 3 selected leaves 2, and the count goes back to 1 for the
		// next purchase.
		m_ShopItemVO.stock_num -= m_SelectedCount;
		m_SelectedCount = 1;

		// The prices don't change after a purchase, so the layout and price-list methods are not
		// called again.
		UpdateStock();
		UpdateCurrency();
		UpdateEstimateCost();
		UpdateSelectedCount(m_SelectedCount);
		UpdatePurchaseButtonList();
	}

	/// <summary>
	/// ストックが満タンかどうか.
	/// </summary>
	public bool IsFull()
	{
		// A max_stock_num of -1 marks unlimited stock, which is never reported as full.
		if (m_ShopItemVO.max_stock_num == -1)
		{
			return false;
		}

		// For limited stock, the method returns true once the remaining stock_num has reached
		// exactly 0.
		return m_ShopItemVO.stock_num == 0;
	}

	/// <summary>
	/// 拡張数情報更新.
	/// </summary>
	public void UpdateExtensionCount()
	{
		int current = 0;
		int next = 0;
		int limit = 0;
		// Every type other than SKILL_EXTENSION, including ITEM and NONE, reads the equip
		// counters.
		if(m_DialogType == DIALOG_TYPE.SKILL_EXTENSION)
		{
			current = SVO.user_data.max_skl_accessory_cnt;
			// The next value is the current value plus what one purchase adds; for example, 20
			// plus 5 gives 25.
			next = SVO.user_data.max_skl_accessory_cnt + SVO.gold_shop.GetSkillExtensionCount();
			limit = SVO.user_data.max_skl_accessory_cnt_limit;
		}
		else
		{
			current = SVO.user_data.max_equ_accessory_cnt;
			next = SVO.user_data.max_equ_accessory_cnt + SVO.gold_shop.GetEquipExtensionCount();
			limit = SVO.user_data.max_equ_accessory_cnt_limit;
		}

		m_TextExtensionCurrentValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_EXTENSION_DIALOG_COUNT_FORMAT"), current);
		m_TextExtensionNextValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_EXTENSION_DIALOG_COUNT_YELLOW_FORMAT"), next);

		m_TextExtensionMaxParam.text = text_mast_Proxy.Get_string("SHOP_EXTENSION_MAX_TEXT");
		// The MAX label appears when the next value reaches the limit; for example, next 25 with
		// limit 25 shows it.
		UITextExtension.SetActive(m_TextExtensionMaxParam, next >= limit);
	}

	/// <summary>
	/// 所持通貨情報更新.
	/// </summary>
	public void UpdateCurrency()
	{
		// Silver and gold both pass 6 to ToStringNumberDigit, while copper uses the length set in
		// OutGameConst.
		m_TextOwnSilverCoinValue.text = SVO.user_data.silver_coin.ToStringNumberDigit(6);
		m_TextOwnGoldCoinValue.text = SVO.user_data.gold_coin.ToStringNumberDigit(6);
		m_TextOwnCopperCoinValue.text = SVO.user_data.copper_coin.ToStringNumberDigit(OutGameConst.CopperStringLength);
	}

	/// <summary>
	/// 見積もり価格更新.
	/// </summary>
	public void UpdateEstimateCost()
	{
		// Each total is the unit price times the count; for example, a silver price of 120 with 3
		// selected shows 360.
		m_TextPurchaseSilverValue.text = (m_ShopItemVO.silver_price * m_SelectedCount).ToString();
		m_TextPurchaseGoldValue.text = (m_ShopItemVO.gold_price * m_SelectedCount).ToString();
		m_TextPurchaseCopperValue.text = (m_ShopItemVO.copper_price * m_SelectedCount).ToString();
	}
	#endregion 公開メソッド
	#region プライベートメソッド

	/// <summary>
	/// 親の更新.
	/// </summary>
	private void UpdateParent()
	{
		// NONE hides both parents.
		m_ObjectItemDescriptionParent.SetActive(m_DialogType == DIALOG_TYPE.ITEM);
		m_ObjectExtensionDescriptionParent.SetActive(m_DialogType == DIALOG_TYPE.EQUIP_EXTENSION || m_DialogType == DIALOG_TYPE.SKILL_EXTENSION);
	}

	/// <summary>
	/// 所持コインリスト更新.
	/// </summary>
	private void UpdateOwnCoinList()
	{
		// isActiveOthers is true when both gold and silver prices are zero, which selects the
		// copper-only layout.
		bool isActiveOthers = ! IsActiveGoldAndSilver();
		m_ObjectOwnOnlyCopper.SetActive(isActiveOthers);
		m_ObjectOwnOthers.SetActive(! isActiveOthers);
	}

	/// <summary>
	/// 在庫情報更新.
	/// </summary>
	private void UpdateStock()
	{
		// The infinite text replaces the stock/max pair whenever max_stock_num is -1.
		if (m_ShopItemVO.max_stock_num == -1)
		{
			m_TextItemOwnCountValue.text = text_mast_Proxy.Get_string("SHOP_ITEM_OWN_INFINITE_VALUE");
		}
		else
		{
			// The format receives the remaining stock first and the maximum second.
			m_TextItemOwnCountValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_ITEM_OWN_VALUE_FORMAT"), m_ShopItemVO.stock_num, m_ShopItemVO.max_stock_num);
		}
	}

	/// <summary>
	/// 値段リスト更新.
	/// </summary>
	private void UpdateItemPriceList()
	{
		bool isActiveOthers = !(IsActiveGoldAndSilver());
		m_ObjectItemPriceOnlyCopper.SetActive(isActiveOthers);
		m_ObjectItemPriceOthers.SetActive(!isActiveOthers);

		// Only the format key differs for discounts; the same stored prices are shown in both
		// branches.
		if (m_ShopItemVO.is_discount)
		{
			m_TextItemPriceSilverValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_CURRENCY_FORMAT"), m_ShopItemVO.silver_price);
			m_TextItemPriceGoldValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_CURRENCY_FORMAT"), m_ShopItemVO.gold_price);
			m_TextItemPriceCopperValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_CURRENCY_FORMAT"), m_ShopItemVO.copper_price);
		}
		else
		{
			m_TextItemPriceSilverValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_NOT_DISCOUNT_CURRENCY_FORMAT"), m_ShopItemVO.silver_price);
			m_TextItemPriceGoldValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_NOT_DISCOUNT_CURRENCY_FORMAT"), m_ShopItemVO.gold_price);
			m_TextItemPriceCopperValue.text = string.Format(text_mast_Proxy.Get_string("SHOP_NOT_DISCOUNT_CURRENCY_FORMAT"), m_ShopItemVO.copper_price);
		}
	}

	/// <summary>
	/// 購入ボタンリスト更新.
	/// </summary>
	private void UpdatePurchaseButtonList()
	{
		// The same copper-only test as UpdateOwnCoinList is used, so the owned-coin panel and the
		// purchase panel always switch together.
		bool isActiveOthers = ! IsActiveGoldAndSilver();
		m_ObjectPurchaseOnlyCopper.gameObject.SetActive(isActiveOthers);
		m_ObjectPurchaseOthers.gameObject.SetActive(!isActiveOthers);

		// The silver and item-info children are set only while the gold/silver layout is visible.
		if(!isActiveOthers)
		{
			m_ObjectPurchaseOthers_Silver.SetActive(IsActiveSilver());
			m_ObjectPurchaseOthers_ItemInfo.SetActive(IsActiveIteminfo());
		}

		// The On/Off pairs are rechecked on every count change, because the enough-checks multiply
		// by m_SelectedCount.
		if(IsEnoughSilver())
		{
			m_ButtonPurchaseSilverOn.gameObject.SetActive(true);
			m_ButtonPurchaseSilverOff.gameObject.SetActive(false);
		}
		else
		{
			m_ButtonPurchaseSilverOn.gameObject.SetActive(false);
			m_ButtonPurchaseSilverOff.gameObject.SetActive(true);
		}

		if (IsEnoughCopper())
		{
			m_ButtonPurchaseCopperOn.gameObject.SetActive(true);
			m_ButtonPurchaseCopperOff.gameObject.SetActive(false);
		}
		else
		{
			m_ButtonPurchaseCopperOn.gameObject.SetActive(false);
			m_ButtonPurchaseCopperOff.gameObject.SetActive(true);
		}

		// The gold button is never swapped out; only its label changes, and its handler passes the
		// same check to the callback.
		if (IsEnoughGold())
		{
			m_TextButtonPurchaseGold.text = text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUTTON_LABEL");
		}
		else
		{
			m_TextButtonPurchaseGold.text = text_mast_Proxy.Get_string("SHOP_PURCHASE_NOT_ENOUGH_GOLD_BUTTON_LABEL");
		}
	}

	/// <summary>
	/// 残り時間更新.
	/// </summary>
	private void UpdateLeftTime()
	{
		// Both parts are appended into this one string, so it stays empty when the item has
		// neither a discount nor a sale period.
		string text = string.Empty;

		if (m_ShopItemVO.is_discount)
		{
			// The Unix time is converted to local time, and only its month and day reach the
			// format.
			DateTime discountLimitTime = TimeUtil.UnixTimeToDateTime(m_ShopItemVO.discount_to).ToLocalTime();
			text += string.Format(text_mast_Proxy.Get_string("SHOP_DISCOUNT_EVENT_LIMIT_FORMAT"), m_ShopItemVO.discount_rate, discountLimitTime.Month, discountLimitTime.Day);
		}

		if (m_ShopItemVO.is_validation)
		{
			DateTime saleLimitTime = TimeUtil.UnixTimeToDateTime(m_ShopItemVO.validation_to_time).ToLocalTime();
			// The sale-period text goes after the discount text when both flags are set.
			text += string.Format(text_mast_Proxy.Get_string("SHOP_VALIDATION_LIMIT_FORMAT"), saleLimitTime.Month, saleLimitTime.Day);
		}

		m_TextSaleValue.text = text;
	}

	/// <summary>
	/// ゴールドが足りてるかどうか.
	/// </summary>
	private bool IsEnoughGold()
	{
		// A zero balance counts as not enough even when the total cost is 0.
		if(SVO.user_data.gold_coin == 0)
		{
			return false;
		}

		// For example, with 100 gold, a price of 30 and 3 selected gives 90, which is enough; 4
		// selected gives 120, which is not.
		if (SVO.user_data.gold_coin < m_ShopItemVO.gold_price * m_SelectedCount)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// シルバーが足りてるかどうか.
	/// </summary>
	private bool IsEnoughSilver()
	{
		if (SVO.user_data.silver_coin == 0)
		{
			return false;
		}

		if (SVO.user_data.silver_coin < m_ShopItemVO.silver_price * m_SelectedCount)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 銅貨が足りてるかどうか.
	/// </summary>
	private bool IsEnoughCopper()
	{
		// Copper is compared against a long zero, so the copper balance is a long, unlike the int
		// price fields.
		if (SVO.user_data.copper_coin == 0L)
		{
			return false;
		}

		if (SVO.user_data.copper_coin < m_ShopItemVO.copper_price * m_SelectedCount)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ゴールドとシルバーコインの表示の判定.
	/// </summary>
	private bool IsActiveGoldAndSilver()
	{
		// Copper-only items are the ones where both the gold and the silver price are zero.
		return (m_ShopItemVO.gold_price != 0 || m_ShopItemVO.silver_price != 0);
	}

	/// <summary>
	/// シルバー表示の判定.
	/// </summary>
	private bool IsActiveSilver()
	{
		return (m_ShopItemVO.silver_price != 0);
	}

	/// <summary>
	/// ショップ情報遷移の判定.
	/// </summary>
	private bool IsActiveIteminfo()
	{
		// The item-info jump is offered only for items without a silver price whose goods_id
		// passes the happybox test.
		if (!IsActiveSilver() && OutGameUtility.isHappyboxByItemId(m_ShopItemVO.goods_id))
		{
			return true;
		}

		return false;
	}
	#endregion プライベートメソッド
	#region 外部アクセサ

	/// <summary>
	/// 開いているかどうか.
	/// </summary>
	public bool IsOpen()
	{
		// The method returns false while a transition is running, so it becomes true only once
		// layer 0 is settled in OpenLoop.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// ダイアログを閉じる予約.
	/// </summary>
	public void CloseRq(bool isPlaySe = true)
	{
		// IsClose becomes true after this trigger once the animator settles in CloseLoop.
		m_Animator.SetTrigger("Close");

		// SE
		if (isPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		}

		// Removes the back-key handler that OpenRq pushed.
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
	}

	/// <summary>
	/// 閉じ終わってるかどうか.
	/// </summary>
	public bool IsClose()
	{
		// Mirrors IsOpen, waiting on the CloseLoop state instead.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// アクティブ設定.
	/// </summary>
	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	/// <summary>
	/// ゴールドで購入したかどうか.
	/// </summary>
	public bool IsPurchasedGold()
	{
		// m_PurchaseType isn't reset on open, so it holds the last choice made, starting from
		// SILVER.
		return m_PurchaseType == PURCHASE_TYPE.GOLD;
	}

	/// <summary>
	/// 購入通貨取得.
	/// </summary>
	public string GetPurchaseCurrency()
	{
		// COPPER reaches the final else, as would any PURCHASE_TYPE value that isn't listed.
		if (m_PurchaseType == PURCHASE_TYPE.GOLD)
		{
			return "G";
		}
		else if (m_PurchaseType == PURCHASE_TYPE.SILVER)
		{
			return "S";
		}
		else
		{
			return "C";
		}
	}

	/// <summary>
	/// 選択したアイテム名を取得.
	/// </summary>
	public string GetSelectItemName()
	{
		// The name is fetched from the master again by goods_id instead of being read from
		// m_TextItemName.
		shop_mast_VO item_mast_VO = shop_mast_Proxy.GetItemMasterFromGoodsId(m_ShopItemVO.goods_id);
		return item_mast_VO.name;
	}

	/// <summary>
	/// 選択個数を取得.
	/// </summary>
	public int GetSelectedCount()
	{
		return m_SelectedCount;
	}

	#endregion 外部アクセサ

	#region コールバック

	/// <summary>
	/// 選択個数更新.
	/// </summary>
	private void UpdateSelectedCount(int count)
	{
		// The extension count format key is reused for the quantity label.
		m_TextSelectedCount.text = string.Format(text_mast_Proxy.Get_string("SHOP_EXTENSION_DIALOG_COUNT_FORMAT"), count);
	}

	/// <summary>
	/// -1ボタンがクリックされた時.
	/// </summary>
	private void OnClickMinusOne()
	{
		// The count can drop below 1 for a moment; UpdateMinusButton clamps it before anything
		// reads it.
		m_SelectedCount -= 1;

		// 限界確認
		UpdateMinusButton();
	}

	/// <summary>
	///-10ボタンがクリックされた時.
	/// </summary>
	private void OnClickMinusTen()
	{
		// For example, a count of 4 becomes -6 here and is clamped back to 1.
		m_SelectedCount -= 10;

		// 限界確認
		UpdateMinusButton();
	}

	/// <summary>
	///+1ボタンがクリックされた時.
	/// </summary>
	private void OnClickPlusOne()
	{
		// Upper limits are applied afterwards by UpdatePlusButton.
		m_SelectedCount += 1;

		// 限界確認
		UpdatePlusButton();
	}

	/// <summary>
	///+10ボタンがクリックされた時.
	/// </summary>
	private void OnClickPlusTen()
	{
		m_SelectedCount += 10;

		// 限界確認
		UpdatePlusButton();
	}

	/// <summary>
	/// Clamps the count after an increase, then refreshes the displays and plays the select sound.
	/// </summary>
	private void UpdatePlusButton()
	{
		if (m_ShopItemVO.max_stock_num != -1)
		{
			// For limited stock, the cap is the remaining stock; for example, a stock of 7 with 3
			// selected plus 10 gives 13, which clamps to 7.
			if (m_SelectedCount >= m_ShopItemVO.stock_num)
			{
				m_SelectedCount = m_ShopItemVO.stock_num;
			}
		}else if (m_SelectedCount >= OutGameConst.purchaseMaxCount)
		{
			m_SelectedCount = OutGameConst.purchaseMaxCount;
		}

		// The totals and labels are refreshed before the buttons, and all three read the clamped
		// count.
		UpdateEstimateCost();
		UpdateSelectedCount(m_SelectedCount);
		UpdatePurchaseButtonList();

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
	}

	/// <summary>
	/// Lower bound only: a decrease never needs the stock cap that UpdatePlusButton applies.
	/// </summary>
	private void UpdateMinusButton()
	{
		if (m_SelectedCount < 1)
		{
			m_SelectedCount = 1;
			// With no stock left, the floor is 0 instead of 1, so the selected count can't exceed
			// the empty stock.
			if (m_ShopItemVO.stock_num == 0)
			{
				m_SelectedCount = 0;
			}
		}

		UpdateEstimateCost();
		UpdateSelectedCount(m_SelectedCount);
		UpdatePurchaseButtonList();

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
	}

	/// <summary>
	/// 購入確認メッセージを取得.
	/// </summary>
	public string GetConfirmMessage()
	{
		string formatText = string.Empty;
		string currency = string.Empty;
		int price = 0;

		// The three ifs are independent, so a type that matches none of them leaves an empty
		// format and a price of 0.
		if (m_PurchaseType == PURCHASE_TYPE.GOLD)
		{
			currency = text_mast_Proxy.Get_string("SHOP_GOLD_CURRENCY");
			price = m_ShopItemVO.gold_price * m_SelectedCount;
			formatText = text_mast_Proxy.Get_string("SHOP_ITEM_PURCHASE_CONFIRM_MESSAGE_GOLD");
		}

		if (m_PurchaseType == PURCHASE_TYPE.SILVER)
		{
			currency = text_mast_Proxy.Get_string("SHOP_SILVER_CURRENCY");
			price = m_ShopItemVO.silver_price * m_SelectedCount;
			formatText = text_mast_Proxy.Get_string("SHOP_ITEM_PURCHASE_CONFIRM_MESSAGE_SILVER");
		}

		if (m_PurchaseType == PURCHASE_TYPE.COPPER)
		{
			currency = text_mast_Proxy.Get_string("SHOP_COPPER_CURRENCY");
			price = m_ShopItemVO.copper_price * m_SelectedCount;
			formatText = text_mast_Proxy.Get_string("SHOP_ITEM_PURCHASE_CONFIRM_MESSAGE_COPPER");
		}
		// The format arguments are, in order, the currency name, the total price, the displayed
		// item name and the count.
		string message = string.Format(formatText,	currency,price,m_TextItemName.text, m_SelectedCount);

		return message;
	}

	/// <summary>
	/// 閉じるボタンを押した時.
	/// </summary>
	private void OnClickClose()
	{
		// Clearing the callback after one call means repeated taps or back-key presses close at
		// most once per opening.
		if (this.m_CallbackClose == null)
		{
			return;
		}
		this.m_CallbackClose();
		this.m_CallbackClose = null;

		// The cancel sound plays only when a close callback actually ran.
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
	}

	/// <summary>
	/// シルバーで購入するための確認ダイアログボタンを押した時.
	/// </summary>
	private void OnClickPurchaseWithSilverCoin()
	{
		// The purchase callback is cleared after one use, so extra taps are ignored until the next
		// open.
		if (this.m_CallbackPurchase == null)
		{
			return;
		}

		// 持ってないと進めない
		if (! IsEnoughSilver())
		{
			return;
		}

		m_PurchaseType = PURCHASE_TYPE.SILVER;

		this.m_CallbackPurchase(true);
		this.m_CallbackPurchase = null;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
	}

	/// <summary>
	/// ゴールドコインで購入するための確認ダイアログボタンを押した時.
	/// </summary>
	private void OnClickPurchaseWithGoldCoin()
	{
		if (this.m_CallbackPurchase == null)
		{
			return;
		}

		// OBT進行中本番金が足りない場合購入ダイアログの戻り値が0になるからチェック
		if (SVO.common_defines.is_obt_progress && !IsEnoughGold())
		{
			SA.m_CommonDialogCtrl.OpenShopOBTError(null);
			return;
		}
		m_PurchaseType = PURCHASE_TYPE.GOLD;
		// Outside that case, the callback receives false when gold is short, which leaves the
		// shortage for the caller to handle.
		this.m_CallbackPurchase(this.IsEnoughGold());
		this.m_CallbackPurchase = null;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
	}

	/// <summary>
	/// 銅貨で購入するための確認ダイアログボタンを押した時.
	/// </summary>
	private void OnClickPurchaseWithCopperCoin()
	{
		if (this.m_CallbackPurchase == null)
		{
			return;
		}

		// 持ってないと進めない
		if (!IsEnoughCopper())
		{
			return;
		}

		m_PurchaseType = PURCHASE_TYPE.COPPER;

		this.m_CallbackPurchase(true);
		this.m_CallbackPurchase = null;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
	}

	/// <summary>
	/// ギフト詳細から購入するとき.
	/// </summary>
	private void OnClickPurchaseWithIteminfo()
	{
		// Leaves both callbacks untouched and opens a web view keyed by the item's goods_id.
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

		SA.m_CommonMenuCtrl.LoadOrginalWebView(OutGameUtility.getHappyboxWebSKey(m_ShopItemVO.goods_id));
	}

	#endregion コールバック

	/// <summary>
	/// ダイアログタイプ.
	/// </summary>
	public enum DIALOG_TYPE
	{
		/// <summary>
		/// NONE is the value until one of the open methods sets a type.
		/// </summary>
		NONE,
		ITEM,
		SKILL_EXTENSION,
		EQUIP_EXTENSION,
	}

	/// <summary>
	/// 購入通貨タイプ.
	/// </summary>
	public enum PURCHASE_TYPE
	{
		/// <summary>
		/// SILVER comes first, and m_PurchaseType starts with it.
		/// </summary>
		SILVER,
		GOLD,
		COPPER,
	}
}
