/*
 * Dialog that lists the quest-key items the player holds as buttons and reports a choice, a trip
 * to the shop or a close through the callbacks given to Init. Init rebuilds the list every time it
 * is called. The index it stores is what GetSelectedItemVo, GetSelectedItemId and
 * UpdateSelectedContent read, so those need an item button to have been pressed first. Every
 * button handler ignores input until the BaseUI animator reports the dialog fully open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アクトポイント回復アイテムの選択ダイアログ
/// 所持しているアクトポイント回復アイテム（クエストキー）を並べ、選んだアイテムを返す。
/// ショップへ行くボタンと閉じるボタンを持つ。
/// </summary>
public class ActPointRecoverDialogCtrl : BaseUI
{
	[SerializeField] private ButtonCtrl	m_ItemButtonPrefab = null;	// アイテムのボタン
	[SerializeField] private Transform	m_ListParent = null;		// アイテムのボタンを並べる親
	[SerializeField] private GameObject	m_NoItemObject = null;		// アイテムが無い時の表示
	[SerializeField] private ButtonCtrl	m_ShopButton = null;		// ショップへ行くボタン
	[SerializeField] private ButtonCtrl	m_CloseButton = null;		// 閉じるボタン

	private List<ItemVO>		m_ItemList = new List<ItemVO>();			// 並べているアイテム
	private List<ButtonCtrl>	m_ItemButtonList = new List<ButtonCtrl>();	// アイテムのボタン
	/// <summary>
	/// Stays -1 until an item button is pressed after Init. The getters below index the list with
	/// it, so they need a selection first.
	/// </summary>
	private int					m_SelectedIndex = -1;						// 選んだアイテム
	private bool				m_IsPlaySe = true;							// ボタンのSEを鳴らすか
	private Action				m_OnSelect = null;
	private Action				m_OnGoToShop = null;
	private Action				m_OnClose = null;

	/// <summary>
	/// 初期化：所持しているアクトポイント回復アイテムを並べる
	/// </summary>
	/// <param name="a_OnSelect">アイテムを選んだ</param>
	/// <param name="a_OnGoToShop">ショップへ行く</param>
	/// <param name="a_OnClose">閉じる</param>
	public void Init(Action a_OnSelect, Action a_OnGoToShop, Action a_OnClose)
	{
		m_OnSelect = a_OnSelect;
		m_OnGoToShop = a_OnGoToShop;
		m_OnClose = a_OnClose;

		// Buttons from a previous Init are destroyed so repeated calls do not stack duplicates,
		// and the item list and selection are reset with them.
		foreach (ButtonCtrl button in m_ItemButtonList)
		{
			Destroy(button.gameObject);
		}
		m_ItemButtonList.Clear();
		m_ItemList.Clear();
		m_SelectedIndex = -1;

		string questKeyType = game_const_mast_Proxy.Get_string("ITEM_TYPE_QUEST_KEY");
		foreach (ItemVO itemVO in SVO.item_list.items)
		{
			// Only items whose type equals the master's quest-key type and whose count is above
			// zero get a button.
			if (itemVO.item_type != questKeyType || itemVO.cnt <= 0)
			{
				continue;
			}
			// Each click lambda captures its own index. The index always matches the position in
			// both m_ItemList and m_ItemButtonList because the two lists grow together.
			int index = m_ItemList.Count;
			m_ItemList.Add(itemVO);

			ButtonCtrl button = Instantiate(m_ItemButtonPrefab, m_ListParent, false);
			button.gameObject.SetActive(true);
			button.SetOnPointerClickCallback(() => OnItemButton(index));
			m_ItemButtonList.Add(button);
			UpdateContent(index);
		}
		// The no-item display shows only when no item qualified.
		m_NoItemObject.SetActive(m_ItemList.Count == 0);

		m_ShopButton.SetOnPointerClickCallback(OnShopButton);
		m_CloseButton.SetOnPointerClickCallback(OnCloseButton);
	}

	public void SetActive(bool a_IsActive)
	{
		gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// ボタンのSEを鳴らすか
	/// </summary>
	public void SetPlaySe(bool a_IsPlaySe)
	{
		m_IsPlaySe = a_IsPlaySe;
	}

	/// <summary>
	/// 選んだアイテム
	/// </summary>
	public ItemVO GetSelectedItemVo()
	{
		return m_ItemList[m_SelectedIndex];
	}

	/// <summary>
	/// 選んだアイテムのID
	/// </summary>
	public string GetSelectedItemId()
	{
		return GetSelectedItemVo().item_id;
	}

	/// <summary>
	/// 選んだアイテムの表示を更新（使ってなくなったら隠す）
	/// </summary>
	public void UpdateSelectedContent()
	{
		// Meant to be called after the caller has used the chosen item. It redraws the count label
		// and hides the button once the count reaches zero.
		UpdateContent(m_SelectedIndex);
	}

	private void UpdateContent(int a_Index)
	{
		ItemVO itemVO = m_ItemList[a_Index];
		m_ItemButtonList[a_Index].SetTitle(item_mast_Proxy.GetItemMasterFromID(itemVO.item_id).name + " x" + itemVO.cnt);
		// A hidden entry stays in both lists, so the indexes held by the other buttons remain
		// valid.
		m_ItemButtonList[a_Index].gameObject.SetActive(itemVO.cnt > 0);
	}

	private void OnItemButton(int a_Index)
	{
		if (!IsOpen())
		{
			return;
		}
		// Choosing an item plays no sound here, unlike the shop and close buttons.
		m_SelectedIndex = a_Index;
		if (m_OnSelect != null)
		{
			m_OnSelect();
		}
	}

	private void OnShopButton()
	{
		if (!IsOpen())
		{
			return;
		}
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		}
		if (m_OnGoToShop != null)
		{
			m_OnGoToShop();
		}
	}

	private void OnCloseButton()
	{
		if (!IsOpen())
		{
			return;
		}
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		}
		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}
}
