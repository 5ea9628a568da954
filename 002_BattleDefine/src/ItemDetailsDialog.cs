/*
 * Shows an exchange item's details inside a StandardDialogCtrl dialog. SetExchangeItem takes an
 * icon from the shared pool on first use and builds it from exchange_mast through
 * InitializeItemIconCtrl. It then reads the name and description from item_mast using the id in
 * goods_info, and shows or hides the expiration date. The icon and the text come from separate
 * lookups, so one can succeed while the other fails. OnDestroy returns the pooled icon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムの詳細を表示するダイアログのクラス
/// </summary>
public class ItemDetailsDialog : StandardDialogCtrl
{
	[SerializeField, Header("ItemIcon Parent")]
	private Transform m_ItemIconParent;

	private cItemIconController m_ItemIconCtrl;

	[SerializeField, Header("テキスト")]
	private Text m_ItemName;

	[SerializeField]
	private Text m_Description;

	[SerializeField]
	private Text m_ExpirationDate;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// OnDestroy
	/// </summary>
	private void OnDestroy()
	{
		// The icon and parent references are cleared only when the icon was actually returned to
		// the pool.
		if (m_ItemIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_ItemIconCtrl);
			m_ItemIconCtrl = null;
			m_ItemIconParent = null;
		}
	}

	/// <summary>
	/// 交換アイテムの情報をセット
	/// </summary>
	public void SetExchangeItem(ExchangerVO exchangeItem)
	{
		if (m_ItemIconCtrl == null)
		{
			m_ItemIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_ItemIconParent);
		}
		// Runs before the item_mast lookup, so a missing item still leaves the icon initialized if
		// the exchange lookups succeed.
		InitializeItemIconCtrl(exchangeItem.exchange_id, exchangeItem.goods_type);

		string[] strSplit = exchangeItem.goods_info.Split(':');
		// goods_info holds the item id as its second ':'-separated field; with no ':' the index
		// throws.
		string goodsID = strSplit[1];
		item_mast_VO item = item_mast_Proxy.GetItemMasterFromID(goodsID);
		// On failure the name, description and expiration text are left untouched.
		if (item == null)
		{
			m_BaseDebug.LogErrorFormat(
				"<b>item_mast</b>に指定したIDのアイテムが存在しませんでした" +
				"\nExchangeVO.exchange_id = {0}" +
				"\nExchangeVO.goods_info = {1}", exchangeItem.exchange_id, exchangeItem.goods_info);
			return;
		}

		m_ItemName.text = item.name;
		m_Description.text = StringExtension.ToCorrectLine(item.description);
		SetExpirationDate(exchangeItem.validation_to_time);
	}

	/// <summary>
	/// アイテムのアイコンを初期化
	/// </summary>
	private void InitializeItemIconCtrl(string exchangeID, ExchangerVO.GoodsType goodsType)
	{
		// These defaults apply when a case leaves a value unset. A gft item keeps rarity 10 and
		// element 0, and a goodsType with no matching case passes iconType 0 with both defaults.
		int iconType = 0;

		uint rarity = 10;
		uint elementType = 0;

		exchange_mast_VO exchange = ExchangerProxy.Get_exchange_mast_VO(exchangeID);
		// With no exchange_mast row, and in each case below whose lookup fails, the method returns
		// before Initialize, so the icon is not set up here.
		if (exchange == null)
		{
			return;
		}

		switch (goodsType)
		{
			// Each case looks up exchange.icon in the master that matches its goods type. All
			// cases but gft copy rarity and element from that row.
			case ExchangerVO.GoodsType.cha:
				{
					// 巫剣アイテムは基本の巫剣名が入っているのでchara_mastから取得
					chara_mast_VO VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>chara_mast_VO</b>に該当するIDの巫剣が存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					rarity = VO.rarity;
					elementType = VO.element_type;
					iconType = cItemIconController.TYPE_CHARA;
				}
				break;
			case ExchangerVO.GoodsType.ski:
				{
					accessory_mast_VO VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>accessory_mast_VO</b>に該当するIDの技が存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					rarity = VO.rarity;
					elementType = VO.element_type;
					iconType = cItemIconController.TYPE_ACCESSORY_SKILL;
				}
				break;
			case ExchangerVO.GoodsType.acc:
				{
					accessory_mast_VO VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>accessory_mast_VO</b>に該当するIDの刀装が存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					rarity = VO.rarity;
					elementType = VO.element_type;
					iconType = cItemIconController.TYPE_ACCESSORY_EQUIP;
				}
				break;
			case ExchangerVO.GoodsType.gft:
				{
					item_mast_VO VO = item_mast_Proxy.GetItemMasterFromID(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>item_mast_VO</b>に該当するIDの贈物が存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					iconType = cItemIconController.TYPE_ITEM_GIFT;
				}
				break;
			case ExchangerVO.GoodsType.bg:
				{
					item_mast_VO VO = item_mast_Proxy.GetItemMasterFromID(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>item_mast_VO</b>に該当するIDの背景が存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					rarity = VO.rarity;
					elementType = VO.element_type;
					iconType = cItemIconController.TYPE_ITEM_BG;
				}
				break;
			case ExchangerVO.GoodsType.oth:
				{
					item_mast_VO VO = item_mast_Proxy.GetItemMasterFromID(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>item_mast_VO</b>に該当するIDのその他アイテムが存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					rarity = VO.rarity;
					elementType = VO.element_type;
					// oth items take their icon type from the row's icon_type string rather than
					// from a fixed type.
					iconType = SetOthItemIconType(VO.icon_type);
				}
				break;
			case ExchangerVO.GoodsType.sol:
				{
					// 巫魂ノ雫に関連するアイテムは種別を消費アイテムにする
					item_mast_VO VO = item_mast_Proxy.GetItemMasterFromID(exchange.icon);
					if (VO == null)
					{
						m_BaseDebug.LogErrorFormat(
							"<b>item_mast_VO</b>に該当するIDの巫魂ノ雫関連アイテムが存在しません:::<b>exchange_mast.icon = {0}</b>",
							exchange.icon);
						return;
					}
					rarity = VO.rarity;
					elementType = VO.element_type;
					iconType = cItemIconController.TYPE_ITEM_CONSUME;
				}
				break;
		}

		m_ItemIconCtrl.Initialize(
			iconType,
			exchange.icon,
			null,
			(RarityType)rarity,
			(Element)elementType,
			CharacterType.UNDEFINED,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);
	}

	/// <summary>
	/// othタイプのアイコンの種類を取得
	/// </summary>
	private int SetOthItemIconType(string iconType)
	{
		// The string is compared in order against the OutGameConst icon strings; any string that
		// matches none of them falls back to TYPE_ITEM_OTHER.
		if (iconType == OutGameConst.item_icon_costume) return cItemIconController.TYPE_ITEM_COSTUME;
		if (iconType == OutGameConst.item_icon_bg) return cItemIconController.TYPE_ITEM_BG;
		if (iconType == OutGameConst.item_icon_gift) return cItemIconController.TYPE_ITEM_GIFT;
		if (iconType == OutGameConst.item_icon_consume) return cItemIconController.TYPE_ITEM_CONSUME;

		return cItemIconController.TYPE_ITEM_OTHER;
	}

	/// <summary>
	/// 有効期限をテキストに設定
	/// </summary>
	private void SetExpirationDate(long validationToTime)
	{
		// A time of zero or less means no expiry, and the label is hidden.
		if (validationToTime > 0)
		{
			System.DateTime dt = TimeUtil.ConvertUnixtimeToLocalDateTime(validationToTime);
			// The time is converted from Unix time to local time, and the localized format
			// receives year, month, day, hour and minute as arguments 0 to 4.
			m_ExpirationDate.text = string.Format(
				text_mast_Proxy.Get_string("ITEM_BOX_EXPIRATION_DATE"),
				dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute);
			m_ExpirationDate.SetActive(true);
		}
		else
		{
			m_ExpirationDate.SetActive(false);
		}
	}
}
