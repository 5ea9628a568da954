/*
 * Fills a quest detail panel from a RequestQuestVO. It finds the quest's type name in
 * SVO.request_types and writes the name, description and formatted duration into text fields. It
 * also borrows item icons from the shared SA.m_ItemIconPoolCtrl pool for the drop rewards. Icons
 * go back to the pool with their RectTransform reset before each refill and on destroy. OpenRq and
 * CloseRq only set flags; Update fires the Animator trigger once the panel rests in the opposite
 * loop state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RequestQuestInfoCtrl : MonoBehaviour
{
	[SerializeField]
	private int m_ItemListMax = 4;

	[SerializeField]
	private Text m_RequiredTimeText;

	[SerializeField]
	private RectTransform m_ItemListTransform;

	[SerializeField]
	private GridLayoutGroup m_ItemGridLayout;

	[SerializeField]
	private Text m_TypeNameText;
	[SerializeField]
	private Text m_QuestNameText;
	[SerializeField]
	private Text m_QuestDescText;

	[SerializeField]
	public ButtonCtrl m_SortieButton;

	private Animator m_Animator;

	private bool m_OpenRq;
	private bool m_CloseRq;

	/// <summary>
	/// Holds the size read from the most recently borrowed icon; ClearItemIcons writes it back so
	/// returned icons lose their cell-fit scaling.
	/// </summary>
	private Vector2 m_DefaultItemIconSize = new Vector2();
	/// <summary>
	/// Holds the icons borrowed from the pool; they stay owned here until ClearItemIcons hands them
	/// back.
	/// </summary>
	private List<cItemIconController> m_ItemIconCtrls = new List<cItemIconController>();


	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void AllDestroyGameObjectAndCtrl()
	{
		ClearItemIcons();
	}

	private void ClearItemIcons()
	{
		for( int i = 0 ; i < m_ItemIconCtrls.Count ; ++ i )
		{
			if( null != m_ItemIconCtrls[i] )
			{
				// Restores parent, size, scale, anchors and position, so the next borrower gets
				// the icon in a neutral layout.
				RectTransform rt = m_ItemIconCtrls[i].GetComponent<RectTransform>();
				rt.SetParent(null, false);
				rt.sizeDelta = m_DefaultItemIconSize;
				rt.SetLocalScaleX(1.0f);
				rt.SetLocalScaleY(1.0f);
				rt.anchorMax = new Vector2( 0.5f , 0.5f );
				rt.anchorMin = new Vector2( 0.5f , 0.5f );
				rt.localPosition = Vector3.zero;
				SA.m_ItemIconPoolCtrl.Return( m_ItemIconCtrls[i] );
				m_ItemIconCtrls[i] = null;
			}
		}

		m_ItemIconCtrls.Clear();
	}

	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}
	
	/// <summary>
	/// 概要表示データ
	/// </summary>
	/// <param name="questVo">Quest vo.</param>
	public void SetInfomation(RequestQuestVO questVo)
	{
		// Returns icons from any previous quest first, so repeated calls never pile up icons.
		ClearItemIcons();
		RequestTypeVO rt = null;
		// The scan has no break, so if ids repeat the last match wins; no match leaves the type
		// name empty.
		for ( int i = 0; i < SVO.request_types.Count; i++ )
		{
			if (SVO.request_types[i].request_type_id == questVo.request_type_id)
				rt = SVO.request_types[i];
		}

		if ( rt != null ) {
			m_TypeNameText.text = rt.m_request_type_mast_VO.request_type_name;
		} else {
			m_TypeNameText.text = string.Empty;
		}
		m_QuestNameText.text = questVo.m_request_mast_VO.request_name;
		m_QuestDescText.text = questVo.m_request_mast_VO.request_desc;
		m_RequiredTimeText.text = TimeUtil.ConvertMinuteToTimeString((int)questVo.m_request_mast_VO.duration_minute);

		MakeItemIcons(questVo.drop_reward);
	}
		
	private void MakeItemIcons(List<RewardBase> reward)
	{
		for (int i = 0; i < reward.Count; i++)
		{
			if (i >= m_ItemListMax)
				break;

			if (reward[i] == null)
				continue;

			// The icon is reparented with worldPositionStays false, so it takes its local layout
			// from the grid container.
			cItemIconController itemIconController = SA.m_ItemIconPoolCtrl.Request(transform);
			RectTransform rt = itemIconController.GetComponent<RectTransform>();
			m_DefaultItemIconSize = rt.sizeDelta;

			itemIconController.transform.SetParent(m_ItemListTransform, false);
			// Scaling instead of resizing makes the icon fill one grid cell while its own size
			// stays intact. For example, a 100x100 icon in an 80x80 cell gets scale 0.8 on both
			// axes.
			rt.SetLocalScaleX(m_ItemGridLayout.cellSize.x / rt.sizeDelta.x);
			rt.SetLocalScaleY(m_ItemGridLayout.cellSize.y / rt.sizeDelta.y);

			// These defaults are used when no branch matches or master data is missing: icon type
			// 3, rarity N, element NON and the reward id as item id.
			int tmpIconType = 3; // other item.
			string itemId = reward[i].m_RewardId;
			RarityType rarityType = RarityType.N;
			Element elementType = Element.NON;
            if (reward[i].reward_type == OutGameConst.gold_coin || reward[i].reward_type == OutGameConst.silver_coin || reward[i].reward_type == OutGameConst.copper_coin)
			{
                // For coins, the reward type itself is passed as the item id instead of
                // m_RewardId.
                itemId = reward[i].reward_type; // gold_coin or silver_coin
				tmpIconType = 8;
			}
            else if (reward[i].reward_type == OutGameConst.rewardtype_chara)
			{
				// キャラクター
				tmpIconType = 0;
				chara_mast_VO tmpCharaMastVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(reward[i].m_RewardId);
				if (tmpCharaMastVO != null)
				{
					// Master values outside the enum are ignored, which keeps the N and NON
					// defaults.
					if( Enum.IsDefined( typeof(RarityType), (int)tmpCharaMastVO.rarity ) ) {
						rarityType = (RarityType)tmpCharaMastVO.rarity;
					}
					if( Enum.IsDefined( typeof(Element), (int)tmpCharaMastVO.element_type ) ) {
						elementType = (Element)tmpCharaMastVO.element_type;
					}
				}
			}
            else if (reward[i].reward_type == OutGameConst.rewardtype_accessory)
			{
				// アクセサリ
				accessory_mast_VO tmpAccessoryMast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(reward[i].m_RewardId);
				if (tmpAccessoryMast != null)
				{
					// Any other accessory type keeps icon type 3.
					if (tmpAccessoryMast.accessory_type == "skl") // スキル
					{
						tmpIconType = 1;
					}
					else if (tmpAccessoryMast.accessory_type == "equ") // 装備アイテム
					{
						tmpIconType = 2;
					}
					if( Enum.IsDefined( typeof(RarityType), (int)tmpAccessoryMast.rarity ) ) {
						rarityType = (RarityType)tmpAccessoryMast.rarity;
					}
					if( Enum.IsDefined( typeof(Element), (int)tmpAccessoryMast.element_type ) ) {
						elementType = (Element)tmpAccessoryMast.element_type;
					}
				}
			}
            else if (reward[i].reward_type == OutGameConst.rewardtype_item)
			{
				// Unlike the branches above, this one does not check for undefined enum values
				// before casting.
				item_mast_VO itemMasVo = item_mast_Proxy.GetItemMasterFromID(itemId);
				if (itemMasVo != null) {
					rarityType = (RarityType)itemMasVo.rarity;
					elementType = (Element)itemMasVo.element_type;
				}
				// A missing master entry or an unlisted icon_type matches no case and keeps icon
				// type 3.
				switch(itemMasVo != null ? itemMasVo.icon_type : string.Empty){
				case "gft":
					// ギフト
					tmpIconType = 4;
					break;
				case "oth":
					// アイテム.
					tmpIconType = 3;
					break;
				case "bg":
					// ステッカ
					tmpIconType = 6;
					break;
				case "cos":
					// 衣装
					tmpIconType = 5;
					break;
				case "con":
					// 足置き
					tmpIconType = 7;
					break;
				}
			}

			itemIconController.Initialize(tmpIconType, itemId, null, rarityType, elementType, CharacterType.UNDEFINED, CharacterStatusType.None , string.Empty , "normal" , false );
			m_ItemIconCtrls.Add (itemIconController);
		}
	}
	/// <summary>
	/// ロードが完了しているか.
	/// </summary>
	public bool IsLoadCompleted()
	{
		// Returns true only when every borrowed icon has finished loading; with no icons it
		// returns true at once.
		for( int i = 0; i < m_ItemIconCtrls.Count; i++ )
		{
			if( m_ItemIconCtrls[i].IsLoadComplete == false ) {
				return false;
			}
		}
		
		return true;
	}

	private void Update()
	{
		// A request made mid-transition waits here until the Animator settles in CloseLoop.
		if (m_OpenRq)
		{
			if (IsClose())
			{
				Open();
				m_OpenRq = false;
			}
		}

		if (m_CloseRq)
		{
			if (IsOpen())
			{
				Close();
				m_CloseRq = false;
			}
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false; 
	}

	public bool IsOpen()
	{
		// While the Animator is in a transition, neither open nor closed is reported, so Update
		// never fires a trigger mid-blend.
		if (m_Animator.IsInTransition(0))
			return false;

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
			return true;

		return false;
	}

	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}


	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
			return false;

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
			return true;

		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}
}
