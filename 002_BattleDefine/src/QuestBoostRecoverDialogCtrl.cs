/*
 * Builds and runs a dialog that offers silver and gold coin options for a quest boost recovery.
 * Init reads the first shop entry whose category is "expboost", turns its silver and gold prices
 * into list items, and passes the item count to the infinite scroll. The scroll then calls
 * OnUpdateItem for each row, which wires the content callback and records the touched item for
 * GetSelectedItem. OpenRq and CloseRq fire animator triggers and push or pop the Android back-key
 * callback, so they are meant to be called in pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestBoostRecoverDialogCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;
	[SerializeField]
	private ScrollRect m_ScrollRect;

	[SerializeField]
	private Animator m_Animator;

	//! クエストアイコンを押した時のコールバック
	private Action m_CallbackContent;
	//! 課金クエストを押した時のコールバック
	private Action m_CallbackPurchaseIap;
	//! 閉じるボタンを押した時のコールバック
	private Action m_CallbackClose;

	[SerializeField]
	private ButtonCtrl m_ButtonClose;

	[SerializeField]
	private Text m_TextTitle;
	[SerializeField]
	private Text m_TextMessage;

	private List<BoostCurrencyItem> m_BoostCurrencyItems;

	// タッチしたアイテム
	private BoostCurrencyItem m_SelectedBoostCurrencyItem;

	/// <summary>
	/// False until the first Init, which registers the close button and builds the scroll with
	/// InitForLimited. Later Init calls only refresh the rows with UpdateList and keep the current
	/// item index.
	/// </summary>
	private bool m_IsCreateList = false;

	private bool m_IsPlaySe;

	public void Init(Action callbackContent, Action callbackPurchaseIap, Action callbackClose)
	{
		m_ScrollRect.StopMovement();

		m_CallbackContent = callbackContent;
		m_CallbackPurchaseIap = callbackPurchaseIap;
		m_CallbackClose = callbackClose;

		// 上部テキスト表示
		{
			m_TextTitle.text = text_mast_Proxy.Get_string("QUEST_BOOST_RECOVER_LIST_TITLE");
			m_TextMessage.text = text_mast_Proxy.Get_string("QUEST_BOOST_RECOVER_LIST_MESSAGE");
		}

		m_BoostCurrencyItems = new List<BoostCurrencyItem>();
		int goldCoin = 0;
		int silverCoin = 0;
		int amount = 0;
		// The loop stops at the first "expboost" entry. If there is none, all three values stay 0,
		// no item is added, and the list is empty.
		for (int i = 0; i < SVO.gold_shop.gold_shop_list.Count; i++)
		{
			if (SVO.gold_shop.gold_shop_list[i].category != "expboost")
			{
				continue;
			}

			goldCoin = SVO.gold_shop.gold_shop_list[i].gold_coin;
			silverCoin = SVO.gold_shop.gold_shop_list[i].silver_coin;
			amount = SVO.gold_shop.gold_shop_list[i].apply_num;
			break;
		}
		// Silver is added before gold, so silver is row 0 when both prices are nonzero. For
		// example, silver 100 and gold 0 gives a single silver row.
		if (silverCoin != 0)
		{
			// シルバー
			{
				BoostCurrencyItem boostCurrencyItem = new BoostCurrencyItem();
				boostCurrencyItem.Type = "S";
				boostCurrencyItem.OwnCount = SVO.user_data.silver_coin;
				boostCurrencyItem.UseCount = silverCoin;
				boostCurrencyItem.Amount = amount;
				boostCurrencyItem.ItemName = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");
				boostCurrencyItem.ItemDescription = string.Format(text_mast_Proxy.Get_string("QUEST_BOOST_RECOVER_ITEM_DESCRIPTION_FORMAT"), boostCurrencyItem.UseCount, boostCurrencyItem.Amount);
				m_BoostCurrencyItems.Add(boostCurrencyItem);
			}
		}
		if (goldCoin != 0)
		{
			// ゴールド
			{
				BoostCurrencyItem boostCurrencyItem = new BoostCurrencyItem();
				boostCurrencyItem.Type = "G";
				boostCurrencyItem.OwnCount = SVO.user_data.gold_coin;
				boostCurrencyItem.UseCount = goldCoin;
				boostCurrencyItem.Amount = amount;
				boostCurrencyItem.ItemName = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");
				boostCurrencyItem.ItemDescription = string.Format(text_mast_Proxy.Get_string("QUEST_BOOST_RECOVER_ITEM_DESCRIPTION_GOLD_COIN_FORMAT"), boostCurrencyItem.UseCount, boostCurrencyItem.Amount);
				m_BoostCurrencyItems.Add(boostCurrencyItem);
			}
		}

		if (m_IsCreateList == false)
		{
			// The first Init sets this to true, which overwrites any SetPlaySe call made before
			// it.
			m_IsPlaySe = true;
			m_ButtonClose.SetOnPointerClickCallback(OnClickCloseButton, null);
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_BoostCurrencyItems.Count);
			m_IsCreateList = true;
		}
		else
		{
			m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_BoostCurrencyItems.Count, keepItemIndex: true);
		}
	}

	public void SetPlaySe(bool isPlaySe)
	{
		m_IsPlaySe = isPlaySe;
	}

	// 選んだアイテムの情報を取得
	public BoostCurrencyItem GetSelectedItem()
	{
		return m_SelectedBoostCurrencyItem;
	}

	public bool IsSelectedGold()
	{
		// This throws if no row has been touched yet, because the selected item is still null.
		return (m_SelectedBoostCurrencyItem.Type == "G");
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	private void Update()
	{
		// The open check is false during every transition and every state other than OpenLoop.
		// While it is false, the content is stopped and pinned to y = 0, so the list always opens
		// scrolled to the top.
		if (IsOpen() == false)
		{
			m_ScrollRect.StopMovement();

			Vector2 anchoredPosition = m_ScrollRect.content.anchoredPosition;
			anchoredPosition.y = 0.0f;
			m_ScrollRect.content.anchoredPosition = anchoredPosition;
		}
	}

	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		// Any index outside the list hides the row object instead of filling it.
		if (itemIndex < 0 || itemIndex >= m_BoostCurrencyItems.Count)
		{
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);

		QuestBoostRecoverContentCtrl questBoostRecoverContentCtrl = obj.GetComponent<QuestBoostRecoverContentCtrl>();
		questBoostRecoverContentCtrl.Init(m_BoostCurrencyItems[itemIndex], (content, boostCurrencyItem) =>
		{
			// The content callback runs before the selection is stored. Inside it, GetSelectedItem
			// still returns the previous item, which is null on the first touch.
			m_CallbackContent();
			// 選択されたアイテムを格納
			m_SelectedBoostCurrencyItem = boostCurrencyItem;
		}, m_CallbackPurchaseIap);
	}

	// 開く要求.
	public void OpenRq()
	{
		m_Animator.SetTrigger("Open");
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		}

		// This is matched by the PopBackKeyCallback in CloseRq.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickCloseButton);
	}

	// 開いているか.
	public bool IsOpen()
	{
		// The method returns true only after the animator has settled in OpenLoop.
		if (m_Animator.IsInTransition(0) == true)
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") == true)
		{
			return true;
		}
		return false;
	}

	// 閉じる要求.
	public void CloseRq()
	{
		m_Animator.SetTrigger("Close");
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		}
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
	}

	// 閉じているか.
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0) == true)
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") == true)
		{
			return true;
		}
		return false;
	}


	private void OnClickCloseButton()
	{
		// With no close callback set, the cancel sound is skipped as well.
		if (m_CallbackClose == null)
		{
			return;
		}
		m_CallbackClose();
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
	}
}
