/*
 * Builds and manages the icon grid of an item box screen split into five tabs. Init makes one icon
 * for each item that has a nonzero count and has not expired, records which of them are new, and
 * then shows the consumption tab. IconRunForEachTab is the one filter that maps item type strings
 * to tabs, and ChangeItemView, SetIcons and HasItemCount all go through it. Those type strings are
 * read in Awake, so the filter depends on Awake having run. Clicking an icon opens the shared item
 * dialog and marks the item as seen. UsedItemUpdate refreshes or removes an icon after the item is
 * used. Fade requests are flags that Update applies once the animator has settled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemBoxCtrl : BaseUI
{
	private enum ButtonType
	{
		OFF,
		ON,
		MAX
	}

	public enum ItemViewType
	{
		ConsumptionItem,
		Material,
		Gift,
		Costume,
		Background,
		Max
	}

	[SerializeField]
	[Header("遷移時のアニメーター")]
	private Animator m_ContentFadeAnimator;

	[SerializeField]
	[Header("アイコンを格納する親オブジェクト")]
	private Transform m_IconParent;

	[SerializeField]
	[Header("表示するアイテムが存在しないことを表すテキストの親オブジェクト")]
	private GameObject m_NothingTextParent;

	[SerializeField]
	[Header("表示するアイテムが存在しないことを表すテキスト")]
	private Text m_NothingText;

	[SerializeField]
	[Header("消費アイテムボタン")]
	private ButtonCtrl m_ConsumptionItemButton;

	/// <summary>
	/// Each tab button has two sprites: index 0 is the normal look and index 1 the selected look,
	/// as SwitchButtonSprite uses them.
	/// </summary>
	[SerializeField]
	[Header("消費アイテムボタンの画像")]
	private Sprite[] m_ConsumptionItemSprites = new Sprite[2];

	[SerializeField]
	[Header("素材ボタン")]
	private ButtonCtrl m_MaterialButton;

	[SerializeField]
	[Header("素材ボタン")]
	private Sprite[] m_MaterialSprites = new Sprite[2];

	[SerializeField]
	[Header("贈り物ボタン")]
	private ButtonCtrl m_GiftButton;

	[SerializeField]
	[Header("贈り物ボタン")]
	private Sprite[] m_GiftSprites = new Sprite[2];

	[SerializeField]
	[Header("衣装ボタン")]
	private ButtonCtrl m_CostumeButton;

	[SerializeField]
	[Header("衣装ボタン")]
	private Sprite[] m_CostumeSprites = new Sprite[2];

	[SerializeField]
	[Header("背景ボタン")]
	private ButtonCtrl m_BackgroundButton;

	[SerializeField]
	[Header("背景ボタン")]
	private Sprite[] m_BackgroundSprites = new Sprite[2];

	[SerializeField]
	[Header("Scrollbar")]
	private Scrollbar m_Scrollbar;

	[SerializeField]
	[Header("ScrollbarCanvasGroup")]
	private CanvasGroup m_ScrollbarCanvasGroup;

	[SerializeField]
	[Header("TopScrollAlpha")]
	private RectTransform m_TopScrollAlpha;

	[SerializeField]
	[Header("BottomScrollAlpha")]
	private RectTransform m_BottomScrollAlpha;

	/// <summary>
	/// Handed to the item dialog together with an item id string.
	/// </summary>
	private Action<string> m_DropLocationCallback;

	/// <summary>
	/// Every icon made by Init across all tabs; changing tabs only toggles which icons are active.
	/// </summary>
	private List<cItemBoxIconCtrl> m_IconList = new List<cItemBoxIconCtrl>();

	private bool m_FadeInRq;

	private bool m_FadeOutRq;

	/// <summary>
	/// New item ids, added to on each icon click and saved through ItemBoxProxy.
	/// </summary>
	private List<string> m_NewItemIds = new List<string>();

	private SQ_ItemBoxCtrl m_SQ_ItemBoxCtrl;

	private ItemBoxDialog m_ItemBoxDialog;

	/// <summary>
	/// Item type strings from the game constants, compared against each item's type in
	/// IconRunForEachTab.
	/// </summary>
	private string m_ITEM_TYPE_QUEST_KEY;

	private string m_ITEM_TYPE_SOUL;

	private string m_ITEM_TYPE_MATERIAL;

	private string m_ITEM_TYPE_GIFT;

	private string m_ITEM_TYPE_GACHA_TICKET;

	private string m_ITEM_TYPE_BG;

	private string m_ITEM_TYPE_COSTUME;

	private string m_ITEM_TYPE_SCT;

	private string m_ITEM_TYPE_SOUL_SP;

	/// <summary>
	/// The tab currently shown; UsedItemUpdate uses it to re-check the empty text.
	/// </summary>
	private ItemViewType m_ViewType;

	public ButtonCtrl ConsumptionItemButton
	{
		get
		{
			return m_ConsumptionItemButton;
		}
	}

	public ButtonCtrl MaterialButton
	{
		get
		{
			return m_MaterialButton;
		}
	}

	public ButtonCtrl GiftButton
	{
		get
		{
			return m_GiftButton;
		}
	}

	public ButtonCtrl CostumeButton
	{
		get
		{
			return m_CostumeButton;
		}
	}

	public ButtonCtrl BackgroundButton
	{
		get
		{
			return m_BackgroundButton;
		}
	}

	public Scrollbar scrollbar
	{
		get
		{
			return m_Scrollbar;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_ITEM_TYPE_MATERIAL = game_const_mast_Proxy.Get_string("ITEM_TYPE_MATERIAL");
		m_ITEM_TYPE_GIFT = game_const_mast_Proxy.Get_string("ITEM_TYPE_GIFT");
		m_ITEM_TYPE_SOUL = game_const_mast_Proxy.Get_string("ITEM_TYPE_SOUL");
		m_ITEM_TYPE_GACHA_TICKET = game_const_mast_Proxy.Get_string("ITEM_TYPE_GACHA_TICKET");
		m_ITEM_TYPE_QUEST_KEY = game_const_mast_Proxy.Get_string("ITEM_TYPE_QUEST_KEY");
		m_ITEM_TYPE_BG = game_const_mast_Proxy.Get_string("ITEM_TYPE_BG");
		m_ITEM_TYPE_COSTUME = game_const_mast_Proxy.Get_string("ITEM_TYPE_COSTUME");
		m_ITEM_TYPE_SCT = game_const_mast_Proxy.Get_string("ITEM_TYPE_SCT");
		m_ITEM_TYPE_SOUL_SP = game_const_mast_Proxy.Get_string("ITEM_TYPE_SOUL_SP");
	}

	public void Init(SQ_ItemBoxCtrl sq_ItemBoxCtrl, ItemBoxDialog dialog, ItemListVO itemListVO, GameObject content, List<string> newItemIds, Action<string> dropLocationCallback)
	{
		m_SQ_ItemBoxCtrl = sq_ItemBoxCtrl;
		m_ItemBoxDialog = dialog;
		m_DropLocationCallback = dropLocationCallback;
		m_NothingText.text = text_mast_Proxy.Get_string("ITEM_BOX_NO_ITEM");
		// This first setting comes from the raw item count, before zero-count and expired items
		// are skipped; ChangeItemView below sets it again from the icons actually made.
		m_NothingTextParent.SetActive(itemListVO.items.Count <= 0);
		for (int i = 0; i < itemListVO.items.Count; i++)
		{
			if (itemListVO.items[i].cnt != 0)
			{
				// A positive validation_to_time is a Unix time. Once its local time is at or
				// before the server's current time, the item is skipped as expired. A value of
				// zero or less means the item has no time limit.
				if (itemListVO.items[i].validation_to_time > 0)
				{
					DateTime dateTime = TimeUtil.UnixTimeToDateTime(itemListVO.items[i].validation_to_time).ToLocalTime();
					if ((dateTime - TimeUtil.GetNowDateTimeForSv()).TotalSeconds <= 0.0)
					{
						continue;
					}
				}
				cItemBoxIconCtrl cItemBoxIconCtrl = PrefabHolder.InstantiatePrefabTo<cItemBoxIconCtrl>(content, m_IconParent);
				ItemVO itemVO = itemListVO.items[i];
				cItemBoxIconCtrl.Make(m_SQ_ItemBoxCtrl, itemVO, newItemIds, OnIconClickCallback);
				m_IconList.Add(cItemBoxIconCtrl);
				// New items that are shown are tracked so later saves keep them.
				if (newItemIds.Contains(itemVO.item_id))
				{
					m_NewItemIds.Add(itemVO.item_id);
				}
			}
		}
		ChangeItemView(ItemViewType.ConsumptionItem);
		// Only the consumption tab's icons get SetIcon here.
		SetIcons(ItemViewType.ConsumptionItem);
		SwitchButtonSprite(ItemViewType.ConsumptionItem);
		m_ViewType = ItemViewType.ConsumptionItem;
	}

	public void AllSpriteRelease()
	{
		for (int i = 0; i < m_IconList.Count; i++)
		{
			m_IconList[i].AllSpriteRelease();
		}
		MemUtil.SafeReleaseSprite(m_ConsumptionItemSprites);
		MemUtil.SafeReleaseSprite(m_MaterialSprites);
		MemUtil.SafeReleaseSprite(m_GiftSprites);
		MemUtil.SafeReleaseSprite(m_CostumeSprites);
		MemUtil.SafeReleaseSprite(m_BackgroundSprites);
	}

	/// <summary>
	/// Returns true when at least one icon belongs to the tab; the delegate only flags a match.
	/// </summary>
	public bool HasItemCount(ItemViewType type)
	{
		bool itemExists = false;
		IconRunForEachTab(type, delegate
		{
			itemExists = true;
		});
		return itemExists;
	}

	/// <summary>
	/// Hides every icon and shows the empty text and hidden scrollbar, whatever the tab.
	/// </summary>
	public void AllItemDisable()
	{
		for (int i = 0; i < m_IconList.Count; i++)
		{
			m_IconList[i].gameObject.SetActive(false);
		}
		m_NothingTextParent.SetActive(true);
		SetScrollbarAlpha(false);
	}

	public void ChangeItemView(ItemViewType type)
	{
		m_ViewType = type;
		bool itemExists = false;
		for (int i = 0; i < m_IconList.Count; i++)
		{
			m_IconList[i].gameObject.SetActive(false);
		}
		// Hides all icons first, then shows only the icons of the tab, so icons from the previous
		// tab never stay visible.
		IconRunForEachTab(type, delegate(cItemBoxIconCtrl icon)
		{
			icon.gameObject.SetActive(true);
			itemExists = true;
		});
		m_NothingTextParent.SetActive(!itemExists);
		// Logs the tab as its enum number; for example, Gift is sent as "2".
		SA.m_HadoopLogManager.Add("ITEM_BOX_VIEW", "view_id", ((int)m_ViewType).ToString());
	}

	public void SetIcons(ItemViewType type)
	{
		IconRunForEachTab(type, delegate(cItemBoxIconCtrl icon)
		{
			icon.SetIcon();
		});
	}

	public void SwitchButtonSprite(ItemViewType type)
	{
		// All five buttons are reset to sprite 0, the normal outline and interactive. Only the
		// chosen tab's button then gets sprite 1, a red outline and interaction turned off, so the
		// current tab cannot be pressed again. Max matches no case, so every button stays in its
		// normal look.
		m_ViewType = type;
		m_ConsumptionItemButton.SetImageSprite(m_ConsumptionItemSprites[0]);
		m_MaterialButton.SetImageSprite(m_MaterialSprites[0]);
		m_GiftButton.SetImageSprite(m_GiftSprites[0]);
		m_CostumeButton.SetImageSprite(m_CostumeSprites[0]);
		m_BackgroundButton.SetImageSprite(m_BackgroundSprites[0]);
		m_ConsumptionItemButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_MaterialButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_GiftButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_CostumeButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_BackgroundButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_ConsumptionItemButton.SetInteractiveNoChangeColor(true);
		m_MaterialButton.SetInteractiveNoChangeColor(true);
		m_GiftButton.SetInteractiveNoChangeColor(true);
		m_CostumeButton.SetInteractiveNoChangeColor(true);
		m_BackgroundButton.SetInteractiveNoChangeColor(true);
		switch (type)
		{
		case ItemViewType.ConsumptionItem:
			m_ConsumptionItemButton.SetImageSprite(m_ConsumptionItemSprites[1]);
			m_ConsumptionItemButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
			m_ConsumptionItemButton.SetInteractiveNoChangeColor(false);
			break;
		case ItemViewType.Material:
			m_MaterialButton.SetImageSprite(m_MaterialSprites[1]);
			m_MaterialButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
			m_MaterialButton.SetInteractiveNoChangeColor(false);
			break;
		case ItemViewType.Gift:
			m_GiftButton.SetImageSprite(m_GiftSprites[1]);
			m_GiftButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
			m_GiftButton.SetInteractiveNoChangeColor(false);
			break;
		case ItemViewType.Costume:
			m_CostumeButton.SetImageSprite(m_CostumeSprites[1]);
			m_CostumeButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
			m_CostumeButton.SetInteractiveNoChangeColor(false);
			break;
		case ItemViewType.Background:
			m_BackgroundButton.SetImageSprite(m_BackgroundSprites[1]);
			m_BackgroundButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
			m_BackgroundButton.SetInteractiveNoChangeColor(false);
			break;
		}
	}

	public void OnIconClickCallback(ItemVO itemVO)
	{
		// Clicks are ignored while the controller holds its click lock.
		if (m_SQ_ItemBoxCtrl.m_ClickLock)
		{
			return;
		}
		// The dialog is only rebuilt and opened when it is closed. The item is marked as seen and
		// saved even if the dialog was already open.
		if (m_ItemBoxDialog.IsClose())
		{
			m_ItemBoxDialog.Make(itemVO, true, null, m_DropLocationCallback, null);
			m_ItemBoxDialog.OpenRq();
		}
		SVO.item_list.GetItemVoFromId(itemVO.item_id).IsNew = false;
		m_NewItemIds.Add(itemVO.item_id);
		ItemBoxProxy.SaveNewItemIds(m_NewItemIds);
	}

	public void UsedItemUpdate(string itemId)
	{
		// Only the first icon whose id matches is updated.
		for (int i = 0; i < m_IconList.Count; i++)
		{
			if (m_IconList[i].ItemID == itemId)
			{
				m_IconList[i].SetCount(m_IconList[i].ItemCount);
				// At zero, the item dialog is closed, the icon is destroyed and removed, the empty
				// text is checked again for the current tab, and the controller is switched to its
				// view re-init mode. The loop breaks right after the removal, so no shifted index
				// is read.
				if (m_IconList[i].ItemCount <= 0)
				{
					m_ItemBoxDialog.CloseRq();
					UnityEngine.Object.Destroy(m_IconList[i].gameObject);
					m_IconList.Remove(m_IconList[i]);
					m_NothingTextParent.SetActive(!HasItemCount(m_ViewType));
					m_SQ_ItemBoxCtrl.ModeChange(SQ_ItemBoxCtrl.MODE.CHANGE_VIEW_ITEM_INIT);
				}
				break;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		// A fade-in waits for the faded-out loop and a fade-out waits for the faded-in loop, so a
		// trigger is never fired in the middle of a transition.
		if (m_FadeInRq && IsFadeOut())
		{
			FadeIn();
			m_FadeInRq = false;
		}
		if (m_FadeOutRq && IsFadeIn())
		{
			FadeOut();
			m_FadeOutRq = false;
		}
	}

	public void SetScrollbarAlpha(bool enabled)
	{
		// The scrollbar is hidden through alpha, so it keeps its layout.
		m_ScrollbarCanvasGroup.alpha = ((!enabled) ? 0f : 1f);
	}

	public void FadeInRq()
	{
		// Each request clears the opposite flag, so only the latest fade request applies.
		m_FadeInRq = true;
		m_FadeOutRq = false;
	}

	public bool IsFadeIn()
	{
		if (m_ContentFadeAnimator.IsInTransition(0))
		{
			return false;
		}
		if (m_ContentFadeAnimator.GetCurrentAnimatorStateInfo(0).IsName("FadeInLoop"))
		{
			return true;
		}
		return false;
	}

	private void FadeIn()
	{
		m_ContentFadeAnimator.SetTrigger("FadeIn");
	}

	public void FadeOutRq()
	{
		m_FadeInRq = false;
		m_FadeOutRq = true;
	}

	public bool IsFadeOut()
	{
		// An inactive object counts as faded out, so a fade-in request on it is not blocked by an
		// animator that is not running.
		if (!base.gameObject.activeSelf)
		{
			return true;
		}
		if (m_ContentFadeAnimator.IsInTransition(0))
		{
			return false;
		}
		if (m_ContentFadeAnimator.GetCurrentAnimatorStateInfo(0).IsName("FadeOutLoop"))
		{
			return true;
		}
		return false;
	}

	private void FadeOut()
	{
		m_ContentFadeAnimator.SetTrigger("FadeOut");
	}

	/// <summary>
	/// Calls the delegate for each icon whose item type belongs to the tab. Consumption takes the
	/// quest key, soul, gacha ticket and SCT types. Material takes the material and soul SP types.
	/// Gift, Costume and Background take one type each. An item with any other type, or a tab of
	/// Max, matches nothing, so that item appears in no tab.
	/// </summary>
	private void IconRunForEachTab(ItemViewType type, Action<cItemBoxIconCtrl> iconDelegate)
	{
		for (int i = 0; i < m_IconList.Count; i++)
		{
			ItemVO itemVO = m_IconList[i].ItemVO;
			switch (type)
			{
			case ItemViewType.ConsumptionItem:
				if (m_ITEM_TYPE_QUEST_KEY == itemVO.item_type || m_ITEM_TYPE_SOUL == itemVO.item_type || m_ITEM_TYPE_GACHA_TICKET == itemVO.item_type || m_ITEM_TYPE_SCT == itemVO.item_type)
				{
					iconDelegate(m_IconList[i]);
				}
				break;
			case ItemViewType.Material:
				if (m_ITEM_TYPE_MATERIAL == itemVO.item_type || m_ITEM_TYPE_SOUL_SP == itemVO.item_type)
				{
					iconDelegate(m_IconList[i]);
				}
				break;
			case ItemViewType.Gift:
				if (m_ITEM_TYPE_GIFT == itemVO.item_type)
				{
					iconDelegate(m_IconList[i]);
				}
				break;
			case ItemViewType.Costume:
				if (m_ITEM_TYPE_COSTUME == itemVO.item_type)
				{
					iconDelegate(m_IconList[i]);
				}
				break;
			case ItemViewType.Background:
				if (m_ITEM_TYPE_BG == itemVO.item_type)
				{
					iconDelegate(m_IconList[i]);
				}
				break;
			}
		}
	}
}
