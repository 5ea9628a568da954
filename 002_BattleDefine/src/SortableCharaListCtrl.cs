/*
 * Shows the player's characters in an infinite-scroll icon list that can be filtered, sorted and
 * pinned, for the screen kinds in SortableCharaListType (PARTY, FAVORITE, CONTINUAL_BATTLE_ROOM).
 * Awake loads the sort titles and the saved new-character ids. Init stores the screen context and
 * callbacks and builds the scroll once. Sort rebuilds m_CharaVOList from the global list in SVO
 * using the shared sort settings, orders and pins it, then pushes the count to the scroll. The
 * scroll calls OnUpdateItem for each visible icon, which reads m_CharaVOList by index, so the list
 * must be rebuilt before the scroll refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SortableCharaListCtrl : BaseUI, IInfiniteScrollSetup
{
	protected BaseDebug m_BaseDebug = new BaseDebug();
	private List<string> m_SortKindTitles = new List<string>();
	private List<CharaVO> m_CharaVOList = new List<CharaVO>();
	/// <summary>
	/// Ids of characters still flagged as new. They are loaded in Awake, and the list is shrunk and
	/// saved again whenever a new character's icon is clicked.
	/// </summary>
	private List<string> m_NewCharaIds;
	/// <summary>
	/// Filter and sort settings read by Sort. Init calls Copy with the global settings, while Sort
	/// points this field at SVO.m_CharaSortVO.
	/// </summary>
	private CharaSortVO m_CharaSortVO = new CharaSortVO();
	[SerializeField]
	private Text m_DescText;
	[SerializeField]
	private cSortableCharaListScrollCtrl m_ContentInfiniteScroll;
	[SerializeField]
	private ScrollRect m_ContentScrollRect;
	[SerializeField]
	private GameObject m_NoItemDisp;
	/// <summary>
	/// Set after the first Init so that new-flag marking and scroll setup happen only once per
	/// instance.
	/// </summary>
	private bool m_IsCreateList;
	private PartyVO m_CurrentPartyVo;
	private System.Action m_OnSortButtonCallback;
	private System.Action<cCharaIconCtrl> m_IconClickCallback;
	private QuestVO m_QuestVo;
	private CharaVO m_SelectedOriginCharaVo;
	private CharaVO m_CurrentFavoriteCharaVO;
	private System.Action<cCharaIconCtrl> m_PartyRemoveButtonCallback;
	/// <summary>
	/// When true, the FAVORITE entry is left out of the list instead of being pinned at the top.
	/// </summary>
	private bool m_IsSubDefaultFavorite;
	[SerializeField]
	private Text m_SortTypeText;
	[SerializeField]
	private ButtonCtrl m_SortButton;
	[SerializeField]
	private ButtonCtrl m_AscendingSwitchButton;
	[SerializeField]
	private ButtonCtrl m_DescendingSwitchButton;
	/// <summary>
	/// When true, OnUpdateItem stops greying out characters whose group is in the continual battle
	/// room all-clear list.
	/// </summary>
	private bool m_IsAllClearContinualBattleRoom;

	public List<string> SortKindTitles { get { return this.m_SortKindTitles; } }
	public ButtonCtrl AscendingSwitchButton { get { return this.m_AscendingSwitchButton; } }
	public ButtonCtrl DescendingSwitchButton { get { return this.m_DescendingSwitchButton; } }
	public SortableCharaListType SortAbleCharaListType { get; private set; }

	/// <summary>
	/// Stores the screen context and callbacks on every call. Marking new characters and calling
	/// InitForLimited run only on the first call, guarded by m_IsCreateList. m_NewCharaIds must
	/// already be loaded, which Awake does. The scroll starts with 0 items; Sort or UpdateList
	/// supplies the real count.
	/// </summary>
	public void Init(
		SortableCharaListType a_SortAbleCharaListType,
		PartyVO a_CurrentPartyVo,
		QuestVO a_QuestVo,
		System.Action a_OnSortButtonCallback,
		System.Action<cCharaIconCtrl> a_OnCharaIconClickCallback,
		System.Action<cCharaIconCtrl> a_OnPartyRemoveCallback)
	{
		this.m_DescText.text = text_mast_Proxy.Get_string("CHARA_LIST_DESC");

		this.m_OnSortButtonCallback = a_OnSortButtonCallback;
		this.m_IconClickCallback = a_OnCharaIconClickCallback;

		this.SortAbleCharaListType = a_SortAbleCharaListType;
		this.m_CurrentPartyVo = a_CurrentPartyVo;
		this.m_QuestVo = a_QuestVo;
		this.m_SelectedOriginCharaVo = null;

		this.m_PartyRemoveButtonCallback = a_OnPartyRemoveCallback;

		// Resets the local sort settings from the global ones each time the list is initialised.
		this.m_CharaSortVO.Copy(SVO.m_CharaSortVO);

		if (this.m_IsCreateList)
		{
			return;
		}

		// Flags every owned character whose id is in the saved new-id list.
		for (int i = 0; i < SVO.chara_list.chara.Count; i++)
		{
			if (this.m_NewCharaIds.Contains(SVO.chara_list.chara[i].chara_id))
			{
				SVO.chara_list.chara[i].IsNew = true;
			}
		}

		this.m_ContentInfiniteScroll.InitForLimited(this, this.m_ContentScrollRect, 0);

		this.m_IsCreateList = true;
	}

	public void SetCompareOriginCharaVO(CharaVO charaVO)
	{
		this.m_SelectedOriginCharaVo = charaVO;
	}

	public void SetCurrentFavoriteChara(CharaVO charaVO, bool isSubDefaultFavorite)
	{
		this.m_CurrentFavoriteCharaVO = charaVO;
		this.m_IsSubDefaultFavorite = isSubDefaultFavorite;
	}

	/// <summary>
	/// Called by the scroll after it creates its items; it hooks OnUpdateItem so each recycled icon
	/// is filled from m_CharaVOList.
	/// </summary>
	public void OnPostSetupItems()
	{
		this.m_ContentInfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	/// <summary>
	/// Fills one pooled icon for entry itemIndex of m_CharaVOList. An empty list hides the whole
	/// scroll view, and an index past the end hides only that icon. For example, with 7 characters
	/// and 10 pooled icons, indices 7 to 9 are hidden.
	/// </summary>
	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		if (this.m_CharaVOList == null)
		{
			return;
		}

		if (this.m_CharaVOList.Count == 0)
		{
			this.m_ContentScrollRect.gameObject.SetActive(false);
			return;
		}

		this.m_ContentScrollRect.gameObject.SetActive(true);

		cCharaIconCtrl charaIconCtrl = obj.GetComponent<cCharaIconCtrl>();

		if (itemIndex < 0 || itemIndex >= this.m_CharaVOList.Count)
		{
			obj.SetActive(false);
			return;
		}

		obj.SetActive(true);

		CharaVO charaVO = this.m_CharaVOList[itemIndex];

		charaIconCtrl.Set(
			itemIndex,
			charaVO,
			this,
			SortAbleCharaListType,
			m_CurrentPartyVo,
			m_QuestVo,
			m_SelectedOriginCharaVo,
			m_CurrentFavoriteCharaVO
			);

		// During the gifting tutorial, only characters whose group id is in the tutorial list stay
		// selectable.
		if (TutorialManager.IsNotEndGiftingTutorial())
		{
			bool isSupport = false;

			isSupport = OutGameConst.presentTutorialCharaIdList.Contains(charaVO.chara_group_id);

			if(!isSupport)
			{
				charaIconCtrl.SetNonSelectableView();
			}
		}

		// The click handler is set on every refresh because the icon object is reused for other
		// characters. A new character loses its flag in the global list and in the saved ids
		// before the screen's callback runs.
		charaIconCtrl.SetClickCallback(delegate (cCharaIconCtrl clickedIconCtrl)
		{
			if (clickedIconCtrl.CharaVO.IsNew)
			{
				SVO.chara_list.GetCharaVOByCharaId(clickedIconCtrl.CharaVO.chara_id).IsNew = false;
				this.m_NewCharaIds.Remove(clickedIconCtrl.CharaVO.chara_id);
				CharaProxy.SaveNewCharaIds(this.m_NewCharaIds);
			}
			this.m_IconClickCallback.Invoke(clickedIconCtrl);
		});

		// In the continual battle room, characters whose group is in the all-clear list are greyed
		// out unless the room is marked all cleared.
		if (SortAbleCharaListType == SortableCharaListType.CONTINUAL_BATTLE_ROOM && !m_IsAllClearContinualBattleRoom)
		{
			List<string> allClearCharaGroupId = SVO.continual_battle_room.GetAllClearCharaGroupID();
			if (allClearCharaGroupId.Contains(charaIconCtrl.CharaVO.chara_group_id))
			{
				charaIconCtrl.SetNonSelectableViewFromDefending();
			}
		}

		charaIconCtrl.SetActiveName(true);
		charaIconCtrl.SetPartyRemoveButtonCallback(this.m_PartyRemoveButtonCallback);
	}

	/// <summary>
	/// Refills m_CharaVOList with every owned character in SVO order, with no filtering, sorting or
	/// pinning, and resizes the scroll to match. Without a global character list, the scroll view
	/// is hidden.
	/// </summary>
	public void UpdateList()
	{
		if (SVO.chara_list == null)
		{
			this.m_ContentScrollRect.gameObject.SetActive(false);
			return;
		}

		if (this.m_CharaVOList != null)
		{
			this.m_CharaVOList.Clear();
			for (int i = 0; i < SVO.chara_list.chara.Count; i++)
			{
				CharaVO charaVO = SVO.chara_list.chara[i];
				this.m_CharaVOList.Add(charaVO);
			}
		}

		this.m_ContentInfiniteScroll.UpdateList(this, this.m_ContentScrollRect.content, this.m_CharaVOList.Count);
	}

	/// <summary>
	/// Returns true when originCharaVo must be hidden because a party slot already holds a
	/// character of the same origin. compareCharaId only gates the check: an empty id gives false,
	/// and a candidate sharing its origin with compareCharaId is never hidden. Each occupied slot
	/// is compared unless it holds the candidate itself (same chara_id). m_CurrentPartyVo must be
	/// non-null, and Sort only calls this when it is.
	/// </summary>
	private bool IsExistSameChara(CharaVO originCharaVo, string compareCharaId)
	{
		if (compareCharaId.IsNullOrNullStringOrEmpty())
		{
			return false;
		}

		if (!originCharaVo.IsSameOriginCharaId(compareCharaId))
		{
			if (this.m_CurrentPartyVo.leader_chara != null) if (this.m_CurrentPartyVo.leader_chara_id != originCharaVo.chara_id)
				{
					if (this.m_CurrentPartyVo.leader_chara.IsSameOriginCharaId(originCharaVo))
					{
						return true;
					}
				}
			if (this.m_CurrentPartyVo.sub1_chara != null) if (this.m_CurrentPartyVo.sub1_chara_id != originCharaVo.chara_id)
				{
					if (this.m_CurrentPartyVo.sub1_chara.IsSameOriginCharaId(originCharaVo))
					{
						return true;
					}
				}
			if (this.m_CurrentPartyVo.sub2_chara != null) if (this.m_CurrentPartyVo.sub2_chara_id != originCharaVo.chara_id)
				{
					if (this.m_CurrentPartyVo.sub2_chara.IsSameOriginCharaId(originCharaVo))
					{
						return true;
					}
				}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds m_CharaVOList from SVO.chara_list through exclusion, rarity, element and type
	/// checks. It then sorts by the chosen kind and order, moves the pinned and tutorial characters
	/// to the front, and refreshes the scroll, label and order buttons. A character is listed only
	/// when all three display flags end up true.
	/// </summary>
	public void Sort()
	{
		this.m_CharaSortVO = SVO.m_CharaSortVO;

		if (this.m_CharaVOList == null)
		{
			return;
		}

		this.m_CharaVOList.Clear();
		// These flags are declared outside the loop, so once any filter flag is seen set they stay
		// false for every later character.
		bool isRarityFilterClear = true;
		bool isTypeFilterClear = true;
		bool isElementFilterClear = true;
		// Set when the selected or favorite character is left out entirely; it is passed to
		// UpdateNoDispIcon.
		bool isExistFavoriteChara = false;

		bool isElementFixed = this.m_CharaSortVO.m_FixedSortFilter.isElementFirter;
		bool isTypeFixed = this.m_CharaSortVO.m_FixedSortFilter.isTypeFilter;

		// Built only when the element or type is fixed. It holds characters that pass just the
		// fixed filters and is passed to UpdateNoDispIcon.
		List<CharaVO> allDispList = (isElementFixed || isTypeFixed) ? new List<CharaVO>(SVO.chara_list.chara.Count) : null;

		for ( int index = 0; index < SVO.chara_list.chara.Count; index++)
		{
			bool isBaseDisp = true;
			bool isElementDisp = true;
			bool isTypeDisp = true;

			bool isFavorite = false;

			if ((this.SortAbleCharaListType == SortableCharaListType.PARTY) && (this.m_CurrentPartyVo != null))
			{
				// This is the character being replaced: as leader it is left out, and as sub1 or
				// sub2 it is kept and exempted from the filters like a favorite.
				if (SVO.chara_list.chara[index].chara_id == this.SelectedCharaID)
				{
					isBaseDisp = isTypeDisp = true;

					if (SVO.chara_list.chara[index].chara_id == this.m_CurrentPartyVo.leader_chara_id)
					{
						// リーダー
						isExistFavoriteChara = true;
						continue;
					}
					else if ((SVO.chara_list.chara[index].chara_id == this.m_CurrentPartyVo.sub1_chara_id) ||
							(SVO.chara_list.chara[index].chara_id == this.m_CurrentPartyVo.sub2_chara_id))
					{
						isFavorite = true;
					}
				}
				else if (!this.SelectedCharaID.IsNullOrNullStringOrEmpty())
				{
					// With another character selected, a character is hidden if its origin already
					// sits in a different party slot.
					if (IsExistSameChara(SVO.chara_list.chara[index], this.SelectedCharaID))
					{
						continue;
					}
				}
				else
				{
					// With nothing selected, each slot id is tested in turn, and any hit hides the
					// character.
					if (IsExistSameChara(SVO.chara_list.chara[index], this.m_CurrentPartyVo.leader_chara_id))
					{
						continue;
					}
					if (IsExistSameChara(SVO.chara_list.chara[index], this.m_CurrentPartyVo.sub1_chara_id))
					{
						continue;
					}
					if (IsExistSameChara(SVO.chara_list.chara[index], this.m_CurrentPartyVo.sub2_chara_id))
					{
						continue;
					}
				}
			}
			else if ((this.SortAbleCharaListType == SortableCharaListType.FAVORITE) && (this.m_CurrentFavoriteCharaVO != null))
			{
				// The current favorite is dropped when m_IsSubDefaultFavorite is set; otherwise it
				// is kept and exempted from the filters.
				if (SVO.chara_list.chara[index].chara_id == this.m_CurrentFavoriteCharaVO.chara_id)
				{
					if (this.m_IsSubDefaultFavorite)
					{
						isExistFavoriteChara = true;
						continue;
					}
					else
					{
						isFavorite = true;
					}
				}
			}

			List<bool> rarityFilter = this.m_CharaSortVO.m_RarityFilter;

			for (int i = 0; i < rarityFilter.Count; i++)
			{
				if (rarityFilter[i])
				{
					isRarityFilterClear = false;
				}
			}

			// With any rarity flag set, flag 0 admits rarity 30 and flag 1 admits rarity 40. With
			// no flag set, only the favorite passes this check.
			if(!isRarityFilterClear && !isFavorite)
			{
				isBaseDisp = false;

				if (rarityFilter[0] && SVO.chara_list.chara[index].m_chara_mast_VO.rarity == 30)
				{
					isBaseDisp = true;
				}

				if (rarityFilter[1] && SVO.chara_list.chara[index].m_chara_mast_VO.rarity == 40)
				{
					isBaseDisp = true;
				}
			}
			else
			{
				if (isFavorite)
				{
					isBaseDisp = true;
				}
				else
				{
					isBaseDisp = false;
				}
			}

			List<bool> elementFilter = this.m_CharaSortVO.m_ElementFilter;

			for (int i = 0; i < elementFilter.Count; i++)
			{
				if (elementFilter[i])
				{
					isElementFilterClear = false;
				}
			}

			// Marks the element check passed when the character's element equals element and
			// sortElement is enabled. With a fixed element, only the fixed one counts, whatever
			// the flags say. For example, with REI fixed a REI character passes, but a JIN
			// character fails even when the JIN flag is on.
			Action<CharaSortVO.eCharaSortElement, Element> FilterElement = (CharaSortVO.eCharaSortElement sortElement, Element element) =>
			{
				bool isSortElement = elementFilter[(int)sortElement];
				if (isElementFixed)
				{
					isSortElement = (sortElement == this.m_CharaSortVO.m_FixedSortFilter.element);
				}
				if (isSortElement && (SVO.chara_list.chara[index].m_chara_mast_VO.element_type == (uint)element))
				{
					isElementDisp = true;
				}
			};

			// A fixed element overrides the favorite exemption, so even the favorite must match
			// it. Otherwise the rule mirrors rarity: with no flag set, only the favorite passes.
			if (!isElementFilterClear && !isFavorite || isElementFixed)
			{
				isElementDisp = false;

				FilterElement(CharaSortVO.eCharaSortElement.FILTER_ELEMENT_JIN, Element.JIN);
				FilterElement(CharaSortVO.eCharaSortElement.FILTER_ELEMENT_GI, Element.GI);
				FilterElement(CharaSortVO.eCharaSortElement.FILTER_ELEMENT_REI, Element.REI);
				FilterElement(CharaSortVO.eCharaSortElement.FILTER_ELEMENT_CHI, Element.CHI);
				FilterElement(CharaSortVO.eCharaSortElement.FILTER_ELEMENT_SHIN, Element.SHIN);
			}
			else
			{
				if (isFavorite)
				{
					isElementDisp = true;
				}
				else
				{
					isElementDisp = false;
				}
			}

			List<bool> typeFilter = this.m_CharaSortVO.m_TypeFilter;

			for (int i = 0; i < typeFilter.Count; i++)
			{
				if (typeFilter[i])
				{
					isTypeFilterClear = false;
				}
			}

			// Type uses the same scheme. Flag i pairs with m_CharaFilterType[i], which is compared
			// as a string with the character's type, and a fixed type replaces the flags.
			if (!isTypeFilterClear && !isFavorite || isTypeFixed)
			{
				isTypeDisp = false;

				for (int i = 0; i < typeFilter.Count; i++)
				{
					bool isSortType = typeFilter[i];
					if ( isTypeFixed )
					{
						isSortType = (m_CharaSortVO.m_CharaFilterType[i] == this.m_CharaSortVO.m_FixedSortFilter.type);
					}

					if (isSortType && SVO.chara_list.chara[index].m_CharacterTypeString == this.m_CharaSortVO.m_CharaFilterType[i])
					{
						isTypeDisp = true;
					}
				}
			}
			else
			{
				if (isFavorite)
				{
					isTypeDisp = true;
				}
				else
				{
					isTypeDisp = false;
				}
			}

			if (isBaseDisp && isTypeDisp && isElementDisp)
			{
				this.m_CharaVOList.Add(SVO.chara_list.chara[index]);
			}

			// This reduces to "include unless a fixed filter exists and fails", so rarity and
			// non-fixed filters are ignored for this list.
			if ( null != allDispList )
			{
				if ( isElementFixed ? (isElementFixed && isElementDisp) : true )
				{
					if ( isTypeFixed ? (isTypeFixed && isTypeDisp) : true )
					{
						allDispList.Add(SVO.chara_list.chara[index]);
					}
				}
			}
		}

		// ソート順
		if (this.m_CharaSortVO.m_SortOrderMode == CharaSortVO.SORT_ORDER_ASCENDING_INDEX)
		{
			// In ascending mode, an unrecognised sort kind falls back to level.
			if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_LEVEL_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_LEVEL);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_HP_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_HP);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_ATTACK_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_ATTACK);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_DEFENSE_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_DEFENSE);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_TOTAL_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_TOTAL);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_LIMIT_OVER_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_LIMIT_OVER);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_GET_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_GET_ORDER);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_TRUST_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_TRUST_LEVEL);
			}
            else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_RARITY_INDEX)
            {
                this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_RARITY);
            }
            else
			{
				this.m_CharaVOList.Sort(CharaSortMethods.A_SORT_KIND_LEVEL);
			}
		}

		// In descending mode, an unrecognised kind falls back to total. An order mode matching
		// neither index leaves the list in SVO order.
		if (this.m_CharaSortVO.m_SortOrderMode == CharaSortVO.SORT_ORDER_DESCENDING_INDEX)
		{
			if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_LEVEL_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_LEVEL);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_HP_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_HP);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_ATTACK_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_ATTACK);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_DEFENSE_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_DEFENSE);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_TOTAL_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_TOTAL);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_LIMIT_OVER_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_LIMIT_OVER);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_GET_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_GET_ORDER);
			}
			else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_TRUST_INDEX)
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_TRUST_LEVEL);
			}
            else if (this.m_CharaSortVO.m_SortKind == CharaSortVO.SORT_KIND_RARITY_INDEX)
            {
                this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_RARITY);
            }
            else
			{
				this.m_CharaVOList.Sort(CharaSortMethods.D_SORT_KIND_TOTAL);
			}
		}

		// PARTY and CONTINUAL_BATTLE_ROOM pin the selected id. FAVORITE pins the current favorite
		// unless it was dropped as sub default. The first match is moved to index 0.
		string favoriteCharaId = string.Empty;

		switch (this.SortAbleCharaListType)
		{
			case SortableCharaListType.PARTY:
				favoriteCharaId = this.SelectedCharaID;
				break;
			case SortableCharaListType.FAVORITE:
				if (!this.m_IsSubDefaultFavorite && this.m_CurrentFavoriteCharaVO != null)
				{
					favoriteCharaId = this.m_CurrentFavoriteCharaVO.chara_id;
				}
				break;
			case SortableCharaListType.CONTINUAL_BATTLE_ROOM:
				favoriteCharaId = this.SelectedCharaID;
				break;
		}

		if (!favoriteCharaId.IsNullOrNullStringOrEmpty())
		{
			for (int i = 0; i < this.m_CharaVOList.Count; i++)
			{
				if (this.m_CharaVOList[i].chara_id == favoriteCharaId)
				{
					CharaVO favoriteCharaVO = this.m_CharaVOList[i];
					this.m_CharaVOList.RemoveAt(i);
					this.m_CharaVOList.Insert(0, favoriteCharaVO);
					break;
				}
			}
		}

		if (TutorialManager.IsNotEndGiftingTutorial())
		{
			// Walks the tutorial list backwards and moves each first match to index 0, so those
			// characters end in list order ahead of the pinned one. For example, the list [A, B]
			// moves B first, then A, giving A, B, pinned, and so on.
			for (int i = OutGameConst.presentTutorialCharaIdList.Length - 1; i >= 0; i--)
			{
				for (int j = 0; j < this.m_CharaVOList.Count; j++)
				{
					if (this.m_CharaVOList[j].chara_group_id == OutGameConst.presentTutorialCharaIdList[i])
					{
						CharaVO presentTutorialCharaVo = this.m_CharaVOList[j];
						this.m_CharaVOList.RemoveAt(j);
						this.m_CharaVOList.Insert(0, presentTutorialCharaVo);
						break;
					}
				}
			}
		}

		// The no-item display and scroll size follow the final list. UpdateNoDispIcon receives the
		// first and last ids, so it runs only when at least one character remains.
		this.m_NoItemDisp.SetActive(this.m_CharaVOList.Count <= 0);
		this.m_ContentInfiniteScroll.UpdateList(this, this.m_ContentScrollRect.content, this.m_CharaVOList.Count);
		if( 0 < this.m_CharaVOList.Count )
		{
			this.m_ContentInfiniteScroll.UpdateNoDispIcon(
				this.m_ContentScrollRect.content,
				this.m_CharaVOList[0].chara_id,
				this.m_CharaVOList[this.m_CharaVOList.Count - 1].chara_id,
				 this.m_CharaVOList.Count,
				isExistFavoriteChara,
				allDispList);
		}
		this.m_SortTypeText.text = _getSortTypeText();

		this.SwitchSortOrderButton();

		// HADOP
		SA.m_HadoopLogManager.Add("CHARACTER_LIST_TOP", "sort_kind", SVO.m_CharaSortVO.m_SortKind.ToString(), "sort_order", SVO.m_CharaSortVO.m_SortOrderMode.ToString());

		return;
	}

	/// <summary>
	/// Returns the title for the current sort kind from the list Awake fills; an out-of-range kind
	/// yields an empty label.
	/// </summary>
	private string _getSortTypeText()
	{
		if (this.m_CharaSortVO.m_SortKind >= 0 && this.m_CharaSortVO.m_SortKind < CharaSortVO.SORT_KIND_COUNT)
		{
			return this.m_SortKindTitles[this.m_CharaSortVO.m_SortKind];
		}
		return string.Empty;
	}

	/// <summary>
	/// Exactly one of the two buttons is shown: ascending mode shows the ascending button, and any
	/// other mode shows the descending one.
	/// </summary>
	public void SwitchSortOrderButton()
	{
		bool isAscent = (this.m_CharaSortVO.m_SortOrderMode == CharaSortVO.SORT_ORDER_ASCENDING_INDEX) ? true : false;

		this.m_AscendingSwitchButton.gameObject.SetActive(isAscent);
		this.m_DescendingSwitchButton.gameObject.SetActive(!isAscent);
	}

	public void OnSortButtonCallback()
	{
		this.m_OnSortButtonCallback.Invoke();
	}

	/// <summary>
	/// Only affects the icons the scroll currently holds.
	/// </summary>
	public void SetReviseGuideEffects()
	{
		for (int i = 0; i < this.m_ContentInfiniteScroll.CharaIconCtrls.Count; i++)
		{
			this.m_ContentInfiniteScroll.CharaIconCtrls[i].SetReviseGuideEffect();
		}
	}

	/// <summary>
	/// Used by Sort for PARTY exclusion and for pinning in PARTY and CONTINUAL_BATTLE_ROOM; a
	/// change takes effect at the next Sort.
	/// </summary>
	public string SelectedCharaID { get; private set; }
	public void SetSelectedCharaId(string a_CharaID)
	{
		this.SelectedCharaID = a_CharaID;
	}

	public CharaSortVO GetCharaSortVO()
	{
		return m_CharaSortVO;
	}

	public void SetIconClickCallback(System.Action<cCharaIconCtrl> callback)
	{
		this.m_IconClickCallback = callback;
	}

	/// <summary>
	/// Greys out held icons whose group id is in the all-clear list, stopping at the first icon
	/// with no character assigned.
	/// </summary>
	public void DisableIconFromDefendingChara()
	{
		List<string> allClearCharaGroupId = SVO.continual_battle_room.GetAllClearCharaGroupID();

		for (int i = 0; i < this.m_ContentInfiniteScroll.CharaIconCtrls.Count; i++)
		{
			if (this.m_ContentInfiniteScroll.CharaIconCtrls[i].CharaVO == null)
			{
				break;
			}

			if (allClearCharaGroupId.Contains(this.m_ContentInfiniteScroll.CharaIconCtrls[i].CharaVO.chara_group_id))
			{
				this.m_ContentInfiniteScroll.CharaIconCtrls[i].SetNonSelectableViewFromDefending();
			}
		}
	}

	public void SetSortableCharaListType(SortableCharaListType type)
	{
		SortAbleCharaListType = type;
	}

	public void SetRemoveButtonClickCallback(System.Action<cCharaIconCtrl> callback)
	{
		m_PartyRemoveButtonCallback = callback;
	}

	public void SetIsAllClear(bool isAllClear)
	{
		m_IsAllClearContinualBattleRoom = isAllClear;
	}

	/// <summary>
	/// Prepares what Init and Sort rely on: one title per sort kind indexed by kind number, the
	/// sort button handler, and the saved new-character ids.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		string sortTypeText = string.Empty;
		for (int i = 0; i < CharaSortVO.SORT_KIND_COUNT; i++)
		{
			sortTypeText = text_mast_Proxy.Get_string("CHARACTER_SORT_" + i.ToString());
			this.m_SortKindTitles.Add(sortTypeText);
		}

		this.m_SortButton.SetOnPointerClickCallback(OnSortButtonCallback);

		this.m_NewCharaIds = CharaProxy.LoadNewCharaIds();
	}
}
