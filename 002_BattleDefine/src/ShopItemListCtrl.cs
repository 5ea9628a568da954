/*
 * Lists shop items from SVO.shop_item_list. ChangeList stores that list in m_cur_item_list,
 * switches between the empty placeholder and the scroll, and sizes the scroll. The scroll then
 * calls OnUpdateItem for each pooled row, which initialises the row with a closure that records
 * the clicked row and record and notifies the owner. GetSelectedItemVO and UpdateSelectedContent
 * read that recorded selection. ChangeList must run before UpdateList or OnUpdateItem, since both
 * dereference m_cur_item_list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemListCtrl : ShopListCtrlBase
{
	[SerializeField]
	private GameObject m_ObjectEmptyList;

	[SerializeField]
	private GameObject m_ObjectScrollbar;

	[SerializeField]
	private Text m_TextEmptyList;

	private Action m_CallbackContent;

	private ShopItemListVO.ShopItemVO m_SelectedItemVO;

	private ShopItemContentCtrl m_SelectedContentCtrl;

	/// <summary>
	/// Holds a reference to SVO.shop_item_list taken in ChangeList. UpdateList re-reads its List,
	/// so a replaced list needs ChangeList again.
	/// </summary>
	private ShopItemListVO m_cur_item_list;

	public void Init(Action callbackContent)
	{
		m_CallbackContent = callbackContent;
		m_SlideContentCtrls = new List<SlideContentCtrl>();
		m_TextEmptyList.text = text_mast_Proxy.Get_string("SHOP_ITEM_NO_LIST");
	}

	public void ChangeList(ShopItemType type)
	{
		m_cur_item_list = SVO.shop_item_list;
		// With a null List, the scroll is hidden and never initialised for this list.
		if (m_cur_item_list.List == null)
		{
			m_ObjectEmptyList.gameObject.SetActive(true);
			base.m_InfiniteScroll.gameObject.SetActive(false);
			return;
		}
		m_ObjectEmptyList.gameObject.SetActive(m_cur_item_list.List.Count == 0);
		base.m_InfiniteScroll.gameObject.SetActive(m_cur_item_list.List.Count != 0);
		m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_cur_item_list.List.Count);
	}

	public override void UpdateList()
	{
		// Refreshes the existing scroll with the current count and does not re-initialise it as
		// ChangeList does.
		if (m_cur_item_list.List == null)
		{
			m_ObjectEmptyList.gameObject.SetActive(true);
			base.m_InfiniteScroll.gameObject.SetActive(false);
		}
		else
		{
			m_ObjectEmptyList.gameObject.SetActive(m_cur_item_list.List.Count == 0);
			base.m_InfiniteScroll.gameObject.SetActive(m_cur_item_list.List.Count != 0);
			m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_cur_item_list.List.Count, true);
		}
	}

	public void UpdateSelectedContent()
	{
		// Requires an earlier click to have set m_SelectedContentCtrl.
		m_SelectedContentCtrl.UpdateStock();
	}

	public override void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public override void OnUpdateItem(int itemIndex, GameObject obj)
	{
		ShopItemContentCtrl component = obj.GetComponent<ShopItemContentCtrl>();
		// The pool can hold more rows than there are items. Surplus rows have their slide
		// animation force-finished and are hidden.
		if (itemIndex < 0 || itemIndex >= m_cur_item_list.List.Count)
		{
			component.GetSlideContent().SetForceFinish();
			obj.SetActive(false);
		}
		else
		{
			obj.SetActive(true);
			// The closure records the clicked row and its record before notifying the owner, so
			// the owner's callback can read them through GetSelectedItemVO.
			component.Init(m_cur_item_list.List[itemIndex], delegate(ShopItemContentCtrl content, ShopItemListVO.ShopItemVO selectedItemVO)
			{
				m_SelectedContentCtrl = content;
				m_SelectedItemVO = selectedItemVO;
				if (m_CallbackContent != null)
				{
					m_CallbackContent();
				}
			});
		}
	}

	public ShopItemListVO.ShopItemVO GetSelectedItemVO()
	{
		return m_SelectedItemVO;
	}

	public bool SetSelectedItemVOForJump(bool isEquipExtension)
	{
		// Only active rows currently in the pool are searched, not the whole item list, and the
		// first match in pool order wins.
		for (int i = 0; i < m_InfiniteScroll.m_ItemList.Count; i++)
		{
			ShopItemContentCtrl component = m_InfiniteScroll.m_ItemList[i].GetComponent<ShopItemContentCtrl>();
			if (!m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
			{
				continue;
			}
			string goods_id = component.GetShopItemVO().goods_id;
			// Split()[1] takes the text between the first and second colon, e.g. "a:b:c" gives
			// "b".
			string itemId = shop_mast_Proxy.GetItemMasterFromGoodsId(goods_id).item_info.Split(new char[1]
			{
				':'
			})[1];
			if (isEquipExtension)
			{
				if (item_mast_Proxy.IsEquipExtensionItem(itemId))
				{
					// The match is selected through the same click path a user tap takes, so the
					// selection fields and the owner callback update as for a tap.
					component.OnClickContent();
					return true;
				}
				continue;
			}
			if (item_mast_Proxy.IsSkillExtensionItem(itemId))
			{
				component.OnClickContent();
				return true;
			}
		}
		// Returns false when no active row holds the requested kind of extension item.
		return false;
	}

	protected override void SetSlideContents()
	{
		if (m_SlideContentCtrls != null)
		{
			m_SlideContentCtrls.Clear();
		}
		if (!base.m_ScrollRect.gameObject.activeSelf)
		{
			return;
		}
		for (int i = 0; i < base.m_InfiniteScroll.m_ItemList.Count; i++)
		{
			ShopItemContentCtrl component = base.m_InfiniteScroll.m_ItemList[i].GetComponent<ShopItemContentCtrl>();
			// As in the IAP list, only visible pooled rows contribute their slide controls.
			if (base.m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
			{
				m_SlideContentCtrls.Add(component.GetSlideContent());
			}
		}
	}
}
