/*
 * Drives the in-app-purchase shop list. Init checks SVO.shop_iap_list, wires the two info buttons
 * and sizes the infinite scroll. The scroll then calls back into this class for each pooled row,
 * and SetSlideContents collects the slide controls of the rows currently shown. Init must run
 * first, because it creates m_SlideContentCtrls, which SetSlideContents appends to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopIapListCtrl : ShopListCtrlKoreaBase
{
	[SerializeField]
	private ButtonCtrl m_ButtonCommercialLaw;

	[SerializeField]
	private ButtonCtrl m_ButtonSettlementFund;

	private int m_PurchaseIapId;

	private Action m_CallbackIapContent;

	private BaseDebug m_BaseDebug = new BaseDebug();

	public void Init(Action callbackIapContent, Action callbackCommercial, Action callackSettlement)
	{
		m_CallbackIapContent = callbackIapContent;
		m_SlideContentCtrls = new List<SlideContentCtrl>();
		// If the server object or its List is null, the method only logs a message: no button
		// callbacks are set and the scroll is never initialised.
		if (SVO.shop_iap_list == null)
		{
			m_BaseDebug.Log("課金アイテムリストありません。");
		}
		else if (SVO.shop_iap_list.List == null)
		{
			m_BaseDebug.Log("課金アイテムリストありません。");
		}
		else if (SVO.shop_iap_list.List.Count == 0)
		{
			// An empty list still gets working buttons and a scroll built with 15 rows, the same
			// count UpdateList uses.
			m_ButtonCommercialLaw.SetOnPointerClickCallback(callbackCommercial);
			m_ButtonSettlementFund.SetOnPointerClickCallback(callackSettlement);
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, 15);
		}
		else
		{
			m_ButtonCommercialLaw.SetOnPointerClickCallback(callbackCommercial);
			m_ButtonSettlementFund.SetOnPointerClickCallback(callackSettlement);
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, SVO.shop_iap_list.List.Count);
		}
	}

	public override void UpdateList()
	{
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, 15, true);
	}

	public override void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItemKorea);
	}

	public override void OnUpdateItem(int itemIndex, GameObject obj)
	{
		// A negative index means the scroll has no data for this pooled row, so the row is hidden
		// instead of filled.
		if (itemIndex < 0)
		{
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);
		CaltavexShopIapContentCtrl component = obj.GetComponent<CaltavexShopIapContentCtrl>();
		component.Init();
	}

	public override void OnUpdateItemKorea(int itemIndex, GameObject obj)
	{
	}

	public int GetSelectedIapId()
	{
		return m_PurchaseIapId;
	}

	protected override void SetSlideContents()
	{
		if (m_SlideContentCtrls != null)
		{
			m_SlideContentCtrls.Clear();
		}
		// When the scroll is hidden, the list stays empty after the Clear above, so no slide
		// content is reported.
		if (!base.m_ScrollRect.gameObject.activeSelf)
		{
			return;
		}
		for (int i = 0; i < base.m_InfiniteScroll.m_ItemList.Count; i++)
		{
			CaltavexShopIapContentCtrl component = base.m_InfiniteScroll.m_ItemList[i].GetComponent<CaltavexShopIapContentCtrl>();
			// Inactive pooled rows are skipped, so the list holds exactly the visible rows, in
			// pool order.
			if (base.m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
			{
				m_SlideContentCtrls.Add(component.GetSlideContent());
			}
		}
	}
}
