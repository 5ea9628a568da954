/*
 * Builds the favorite page's cards once: one SUB_DEFAULT card under m_FavoriteParent and one card
 * per entry of m_FavoriteIndexList under m_FavoriteListParent. ContentUpdate then fills them from
 * a FavoriteVO. The other methods pass a button state or a click callback out to every card. Init
 * must run before these methods, since m_ContentCtrl stays null until CreateContent has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserInfoFavoritePageCtrl : MonoBehaviour
{
	[SerializeField]
	private GameObject m_ContentPrefab;

	[SerializeField]
	private Transform m_FavoriteParent;

	[SerializeField]
	private Transform m_FavoriteListParent;

	[SerializeField]
	private List<FavoriteCharaIndex> m_FavoriteIndexList = new List<FavoriteCharaIndex>();

	private bool m_IsContentCreated;

	private UserInfoFavoriteContentCtrl m_ContentCtrl;

	private List<UserInfoFavoriteContentCtrl> m_ContentCtrlList = new List<UserInfoFavoriteContentCtrl>();

	private void OnDestroy()
	{
		this.m_ContentPrefab = null;
	}

	public void Init()
	{
		this.CreateContent();
	}

	private void CreateContent()
	{
		// This guard stops repeated Init calls from creating a second set of cards.
		if (this.m_IsContentCreated)
		{
			return;
		}
		this.m_ContentCtrl = PrefabHolder.InstantiatePrefabTo<UserInfoFavoriteContentCtrl>(this.m_ContentPrefab, this.m_FavoriteParent);
		this.m_ContentCtrl.SetContentType(FavoriteCharaIndex.SUB_DEFAULT);
		// m_ContentCtrlList is filled in list order, so its index i matches
		// m_FavoriteIndexList[i]. ContentUpdate relies on that pairing.
		for (int i = 0; i < this.m_FavoriteIndexList.Count; i++)
		{
			UserInfoFavoriteContentCtrl userInfoFavoriteContentCtrl = PrefabHolder.InstantiatePrefabTo<UserInfoFavoriteContentCtrl>(this.m_ContentPrefab, this.m_FavoriteListParent);
			userInfoFavoriteContentCtrl.SetContentType(this.m_FavoriteIndexList[i]);
			this.m_ContentCtrlList.Add(userInfoFavoriteContentCtrl);
		}
		this.m_IsContentCreated = true;
	}

	public void ContentUpdate(FavoriteVO a_favorite)
	{
		// The single card passes true as GetCharaVO's second argument, while the list cards pass
		// false.
		this.m_ContentCtrl.SetCharacter(a_favorite.GetCharaVO(FavoriteCharaIndex.SUB_DEFAULT, true));
		for (int i = 0; i < this.m_ContentCtrlList.Count; i++)
		{
			this.m_ContentCtrlList[i].SetCharacter(a_favorite.GetCharaVO(this.m_FavoriteIndexList[i], false));
		}
	}

	public void SetButtonActive(bool isActive)
	{
		this.m_ContentCtrl.SetButtonActive(isActive);
		for (int i = 0; i < this.m_ContentCtrlList.Count; i++)
		{
			this.m_ContentCtrlList[i].SetButtonActive(isActive);
		}
	}

	public void SetOnPointerClickCallback(Action<FavoriteCharaIndex> onClickFavorite)
	{
		// Assignment replaces any earlier callback on each card rather than adding to it.
		Action<UserInfoFavoriteContentCtrl> action = delegate(UserInfoFavoriteContentCtrl contentCtrl)
		{
			contentCtrl.m_OnClickFavoriteCallback = onClickFavorite;
		};
		action(this.m_ContentCtrl);
		for (int i = 0; i < this.m_ContentCtrlList.Count; i++)
		{
			action(this.m_ContentCtrlList[i]);
		}
	}
}
