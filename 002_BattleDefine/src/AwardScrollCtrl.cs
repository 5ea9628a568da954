/*
 * Feeds a list of award entries into a grid-based infinite scroll that recycles its item objects.
 * On its first call, SetList clones the template icons once; on every call it stores the entries
 * and the callback and sizes the scroll to the entry count. As the scroll shows an item,
 * OnUpdateItem refills that recycled object from the entry at its index and hands the icon to the
 * caller's callback. ReturnAllPoolIcon hides every item object and releases its icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AwardScrollCtrl : GridLayoutInfiniteScroll
{

	public class ContentData
	{

		public AwardVO content { get; set; }

		public bool IsShowNoDisp { get; set; }

	}

	[SerializeField]
	private GameObject m_ScrollBar;

	[SerializeField]
	private GameObject m_AwardPrefab;

	/// <summary>
	/// Holds the caller's list by reference, so later changes to that list are seen on the next
	/// item update.
	/// </summary>
	private List<ContentData> m_ContentList = new List<ContentData>();

	/// <summary>
	/// Guards the one-time IconInit calls, so repeated SetList calls do not clone the prefabs
	/// again.
	/// </summary>
	private bool m_IsInitialized;

	private GameObject m_NoDispIcon;

	/// <summary>
	/// Invoked after each icon is filled; may be null.
	/// </summary>
	private Action<AwardContentCtrl> m_UpdateCallback;

	private const string AWARD_CONTENT_NAME = "AwardContent";

	private const string NO_DISP_ICON_NAME = "NoDispIcon";

	/// <summary>
	/// contents must not be null because its Count is read; for example, 12 entries give the scroll
	/// 12 item slots.
	/// </summary>
	public void SetList(List<ContentData> contents, GameObject noDispIcon, Action<AwardContentCtrl> callbackOnUpdateIcon)
	{
		if (m_IsInitialized == false)
		{
			IconInit(m_AwardPrefab, AWARD_CONTENT_NAME, true);
			if (noDispIcon != null)
			{
				IconInit(noDispIcon, NO_DISP_ICON_NAME, false);
			}
			m_IsInitialized = true;
		}

		// Stored before InitForLimited, so any item update that InitForLimited triggers reads the
		// new list and callback.
		m_ContentList = contents;
		m_UpdateCallback = callbackOnUpdateIcon;
		
		InitForLimited(contents.Count, true);

	}

	/// <summary>
	/// Clones the prefab, can place it under the scroll's item base, names it, leaves it inactive
	/// and centres it.
	/// </summary>
	private void IconInit(GameObject IconPrefab, string IconObjectName, bool isSetParent)
	{
		Vector2 vec2 = new Vector2(0.5f, 0.5f);

		// プールに入れる物
		GameObject icon = Instantiate<GameObject>(IconPrefab);
		// Only the award prefab clone is placed under the item base; the no-display clone is
		// created without a parent.
		if (isSetParent)
		{
			icon.transform.SetParent(m_TwoAxisInfiniteScroll.GetItemBase(), false);
		}

		icon.name = IconObjectName;
		
		icon.SetActive(false);

		RectTransform rectTransform = icon.GetComponent<RectTransform>();
		// With anchors and pivot at (0.5, 0.5) and a zero anchored position, the clone's centre
		// sits on its parent's centre.
		rectTransform.anchorMin = vec2;
		rectTransform.anchorMax = vec2;
		rectTransform.pivot = vec2;
		rectTransform.anchoredPosition = Vector2.zero;
	}

	public override void OnUpdateItem(int itemIndex, GameObject obj)
	{
		base.OnUpdateItem(itemIndex, obj);

		
		// An index outside 0..Count-1 gets only the base update and keeps whatever the object
		// already showed.
		if (0 <= itemIndex && itemIndex < m_ContentList.Count)
		{
			AwardScrollContent awardScrollContent = obj.GetComponent<AwardScrollContent>();
			// Clears what a previous index left in this recycled object before it is refilled.
			awardScrollContent.Reset();

			// An entry with null content stays in its reset state, and the callback is not called
			// for it.
			if (m_ContentList[itemIndex].content != null)
			{
				AwardContentCtrl awardContentScript = awardScrollContent.GetAwardContent();
				  
				awardContentScript.MakeIcon(m_ContentList[itemIndex].content);
				awardContentScript.gameObject.SetActive(true);

				if (m_UpdateCallback != null)
				{
					m_UpdateCallback(awardContentScript);
				}
			}
		}
	}
	public void ReturnAllPoolIcon()
	{
		// Walks every item object the scroll holds, not only those with a matching entry.
		for (int i = 0; i < m_TwoAxisInfiniteScroll.m_ItemList.Count; i++)
		{
			AwardScrollContent awardScrollContent = m_TwoAxisInfiniteScroll.m_ItemList[i].GetComponent<AwardScrollContent>();
			awardScrollContent.gameObject.SetActive(false);
			AwardContentCtrl awardContentScript = awardScrollContent.GetAwardContent();
			if (awardContentScript != null)
			{
				awardContentScript.ReturnPoolIcon();
			}
		}
	}
}
