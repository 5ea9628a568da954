/*
 * Manages the gift item board on a character info screen. It builds one icon for each owned item
 * whose item_type equals the gift type constant, tracks the selected item, and reports a selection
 * through a callback set by the owner. Icons are built once: MakeGiftingItems and
 * MakeTutorialGiftingItems both return early while any icons exist, and the tutorial version
 * disables every gift icon except the one matching the given item ID. Selection goes through
 * SelectGiftItem, which reads and sets clickLock on the CharacterInfo_Common passed to
 * SetIconClickCallback, so that call must come before any icon is tapped.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterGiftBoardCtrl : MonoBehaviour {

	//***********************************************************************
	// プロパティ
	//***********************************************************************
	public bool m_IsDialogOpen { get; set; }

	//***********************************************************************
	// Inspecter で割り当てるオブジェクト
	//***********************************************************************
	[SerializeField]
	[Header("グリッド表示部分")]
	private Transform m_ItemGrid = null;
	[SerializeField]
	[Header("グリッド表示のアイテム部分")]
	private cCharacterGiftIconCtrl m_GiftItemCtrl = null;
	[SerializeField]
	[Header("演出のエフェクト部分")]
	private GameObject m_GiftingReactionEffect = null;
	[SerializeField]
	private GameObject m_StatusObject = null;
	[SerializeField]
	private Text m_InactiveText = null;
	[SerializeField]
	private GameObject m_InactiveObject = null;
	/// <summary>
	/// Holds the sprite of the most recently selected icon, written by SelectGiftItem for the owner
	/// to read.
	/// </summary>
	public Sprite m_SelectItemSprites;

	//***********************************************************************
	// IPhoneX対応用
	//***********************************************************************
	[Space(5)]
	[SerializeField]
	[Header("IPhoneX対応用")]
	private Image m_BoardImage = null;
	[SerializeField]
	private RectTransform m_ScrollTransform = null;
	[SerializeField]
	private RectTransform m_IphoneXBoardRectTransform = null;

	//***********************************************************************
	// メンバ変数宣言
	//***********************************************************************
	public ItemVO m_SelectedItem = null;
	/// <summary>
	/// Invoked after each accepted selection, once m_SelectedItem and the sprite are set.
	/// </summary>
	private Action m_IconClickCallback = null;
	private CharacterInfo_Common m_CharacterInfo_Common = null;		// 色々な初期化や初期表示を担当するコントローラです
	/// <summary>
	/// Each icon's object name is its position in this list, and SelectGiftItem indexes into this
	/// list.
	/// </summary>
	private List<cCharacterGiftIconCtrl> m_GiftItemCtrls = new List<cCharacterGiftIconCtrl>();

	public GameObject statusObject {
		get { return m_StatusObject; }
	}
	
	void Start()
	{
	}
	void OnDestroy()
	{
		// Destroys the icon objects this board created under the grid.
		for(int i = 0; i < m_GiftItemCtrls.Count; i++)
		{
			GameObject.Destroy(m_GiftItemCtrls[i].gameObject);
		}
		m_GiftItemCtrls = null;
		m_GiftingReactionEffect = null;
	}

	//-----------------------------------------------------------------------
	// @brief   アイコンが押されたときの処理
	//-----------------------------------------------------------------------
	public void SetIconClickCallback(CharacterInfo_Common common, Action callback)
	{
		m_CharacterInfo_Common = common;
		m_IconClickCallback = callback;
	}

	//-----------------------------------------------------------------------
	// @brief   アイテム作成
	//-----------------------------------------------------------------------
	public void MakeGiftingItems()
	{
		// Returns while icons exist, so a second call neither rebuilds nor refreshes them;
		// DisposeGiftItems only runs on an empty list.
		if(m_GiftItemCtrls.Count != 0)
		{
			return;
		}
		DisposeGiftItems();
		string gift_atype = game_const_mast_Proxy.Get_string("ITEM_TYPE_GIFT");
		List<ItemVO> itemVOs = SVO.item_list.items;
		int count = 0;
		for(int i = 0; i < itemVOs.Count; i++)
		{
			if(itemVOs[i].item_type == gift_atype)
			{
				cCharacterGiftIconCtrl ctrl = PrefabHolder.InstantiatePrefabTo<cCharacterGiftIconCtrl>(m_GiftItemCtrl.gameObject, m_ItemGrid);
				// The name matches the list index, so the third gift icon is named "2".
				ctrl.gameObject.name = "" + count;
				ctrl.Make(itemVOs[i].item_id, SelectGiftItem);
				m_GiftItemCtrls.Add(ctrl);
				count += 1;
			}
		}
		m_InactiveText.text = text_mast_Proxy.Get_string("CHARACTER_GIFT_NO_ITEM_MESSAGE");
		// The inactive overlay with the no-item message is shown only when no gift item was found.
		m_InactiveObject.SetActive(count == 0);
	}

	//-----------------------------------------------------------------------
	// @brief   アイテム作成(チュートリアル用)
	//-----------------------------------------------------------------------
	public Transform MakeTutorialGiftingItems(string burnishItemId)
	{
		// Stays null when icons already exist or when no gift item matches burnishItemId.
		Transform transform = null;
		if(m_GiftItemCtrls.Count != 0)
		{
			return transform;
		}
		DisposeGiftItems();
		string gift_atype = game_const_mast_Proxy.Get_string("ITEM_TYPE_GIFT");
		List<ItemVO> itemVOs = SVO.item_list.items;
		int count = 0;
		for(int i = 0; i < itemVOs.Count; i++)
		{
			if(itemVOs[i].item_type == gift_atype)
			{
				cCharacterGiftIconCtrl ctrl = PrefabHolder.InstantiatePrefabTo<cCharacterGiftIconCtrl>(m_GiftItemCtrl.gameObject, m_ItemGrid);
				ctrl.gameObject.name = "" + count;
				ctrl.Make(itemVOs[i].item_id, SelectGiftItem);
				m_GiftItemCtrls.Add(ctrl);
				count += 1;
				// Icons whose item_id differs from burnishItemId are disabled; the matching icon's
				// transform is returned.
				if(itemVOs[i].item_id.Equals(burnishItemId) == false)
				{
					ctrl.DisableSelect();
				}
				else
				{
					transform = ctrl.transform;
				}
			}
		}
		m_InactiveText.text = text_mast_Proxy.Get_string("CHARACTER_GIFT_NO_ITEM_MESSAGE");
		m_InactiveObject.SetActive(count == 0);
		return transform;
	}

	//-----------------------------------------------------------------------
	// @brief   アイテム情報の更新
	//-----------------------------------------------------------------------
	public void UpdateGiftingItems()
	{
		// With no selection, every icon is deselected. Otherwise only icons holding the selected
		// item are refreshed and deselected. The selection is cleared in both cases.
		for(int i = 0; i < m_GiftItemCtrls.Count; i++)
		{
			if(m_SelectedItem == null)
			{
				m_GiftItemCtrls[i].Deselect();
				continue;
			}

			if(m_GiftItemCtrls[i].m_ItemVo != null && m_GiftItemCtrls[i].m_ItemVo.item_id == m_SelectedItem.item_id)
			{
				m_GiftItemCtrls[i].UpdateInfomation();
				m_GiftItemCtrls[i].Deselect();
			}
		}
		m_SelectedItem = null;
	}

	//-----------------------------------------------------------------------
	// @brief   演出のエフェクトの生成
	//-----------------------------------------------------------------------
	public void CreateGiftingReactionEffect()
	{
		// The effect is created as a sibling of the board under its parent, and no reference to it
		// is kept.
		PrefabHolder.InstantiatePrefabTo<MonoBehaviour>(m_GiftingReactionEffect, this.transform.parent);
	}

	//-----------------------------------------------------------------------
	// @brief   アイテムを選択（アイテム作成時にコールバックとして渡している）
	//-----------------------------------------------------------------------
	private void SelectGiftItem(int index, Sprite sprite)
	{
		// A tap is ignored while clickLock is set; this method sets it and nothing in this class
		// clears it.
		if(m_CharacterInfo_Common.clickLock) {return;}
		m_CharacterInfo_Common.clickLock = true;
		// All icons are deselected before the tapped one is selected, so at most one is
		// highlighted.
		m_SelectedItem = m_GiftItemCtrls[index].m_ItemVo;
		m_SelectItemSprites = sprite;
		for(int i = 0; i < m_GiftItemCtrls.Count; i++)
		{
			m_GiftItemCtrls[i].Deselect();
		}
		m_GiftItemCtrls[index].Select();
		if(m_IconClickCallback != null)
		{
			m_IconClickCallback();
		}
	}

	//-----------------------------------------------------------------------
	// @brief	アイテム破棄
	//-----------------------------------------------------------------------
	private void DisposeGiftItems()
	{
		for(int i = 0; i < m_GiftItemCtrls.Count; i++)
		{
			GameObject.Destroy(m_GiftItemCtrls[i].gameObject);
		}
		// Replaces the list with a new one instead of clearing the existing list.
		m_GiftItemCtrls = new List<cCharacterGiftIconCtrl>();
	}
}
