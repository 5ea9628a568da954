/*
 * Drives an infinite grid scroll of accessory icons from a list of ContentData. On its first call
 * only, SetList makes one hidden AccessoryCtrl from the prefab under the scroll's item base and
 * one shared, hidden placeholder from noDispIcon. On every call it unlinks the current cells'
 * icons, stores the list and sizes the scroll. As cells come into view, OnUpdateItem fills each
 * cell's AccessoryCtrl from the entry's data, or hides it and moves the single placeholder into
 * the cell for NoDispIcon entries. Because there is one placeholder object, at most one cell shows
 * it at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryScrollCtrl : GridLayoutInfiniteScroll
{
	/// <summary>
	/// An entry with AccessoryData shows an icon. With null data and NoDispIcon set, the entry
	/// shows the placeholder. With neither, OnUpdateItem does nothing beyond the base update.
	/// </summary>
	public class ContentData
	{
		public AccessoryData AccessoryData { get; set; }
		public bool NoDispIcon { get; set; }
	}

	[SerializeField]
	private GameObject		m_ScrollBar;

	[SerializeField]
	private GameObject		m_AccessoryCtrlPrefab;

	[SerializeField]
	private GameObject		m_TopScrollAlpha;

	[SerializeField]
	private GameObject		m_BottomScrollAlpha;

	private List<ContentData>	m_AllContents = null;

	/// <summary>
	/// One placeholder shared by all cells; OnUpdateItem reparents it into whichever cell needs it.
	/// </summary>
	private GameObject		m_NoDispIcon = null;

	private Action<AccessoryCtrl>	m_CallbackOnUpdateIcon = null;
	private bool					m_IsInitialized = false;
	/// <summary>
	/// Taken from the first entry with non-null AccessoryData in SetList and used to choose the
	/// skill or equipment wording of the placeholder text; it keeps its old value when no entry has
	/// data.
	/// </summary>
	private bool					m_IsSkillDisplaying = false;

	//--------------------------------
	// アクリストをセットする
	//--------------------------------
	public void SetList(List<ContentData> contents, GameObject noDispIcon, Action<AccessoryCtrl> callbackOnUpdateIcon)
	{
		// The copies are made once, so on later calls the noDispIcon argument is ignored and the
		// existing placeholder is reused.
		if (!m_IsInitialized)
		{
			//アクアイコンをコピー化
			{
				//親となるRectTransform
				RectTransform accessoryCtrlParentRect;

				//基準点
				Vector2 basePivot = new Vector2(0.5f, 0.5f);

				GameObject accessoryCtrlGameObject;

				accessoryCtrlGameObject = Instantiate(m_AccessoryCtrlPrefab);
				accessoryCtrlGameObject.transform.SetParent(m_TwoAxisInfiniteScroll.GetItemBase(), false);
				accessoryCtrlGameObject.name = "AccessoryCtrl";
				accessoryCtrlGameObject.SetActive(false);

				accessoryCtrlParentRect = accessoryCtrlGameObject.GetComponent<RectTransform>();
				// Centered anchors and pivot with a zero position put the copy in the middle of
				// its parent.
				accessoryCtrlParentRect.anchorMin		= basePivot;
				accessoryCtrlParentRect.anchorMax		= basePivot;
				accessoryCtrlParentRect.pivot			= basePivot;
				accessoryCtrlParentRect.anchoredPosition= Vector2.zero;
			}

			//空欄アイコンをコピー
			{
				//親となるRectTransform
				RectTransform noDispIconParentRect;

				//基準点
				Vector2 basePivot = new Vector2(0.5f, 0.5f);

				// The placeholder has no parent yet; OnUpdateItem moves it into a cell when a
				// NoDispIcon entry is shown.
				m_NoDispIcon = Instantiate(noDispIcon);
				m_NoDispIcon.name = "NoDispIcon";
				m_NoDispIcon.SetActive(false);

				noDispIconParentRect = m_NoDispIcon.GetComponent<RectTransform>();
				noDispIconParentRect.anchorMin			= basePivot;
				noDispIconParentRect.anchorMax			= basePivot;
				noDispIconParentRect.pivot				= basePivot;
				noDispIconParentRect.anchoredPosition	= Vector2.zero;
			}
			
			m_IsInitialized = true;
		}

		m_CallbackOnUpdateIcon = callbackOnUpdateIcon;

		// Calls Unlink on every cell's cached AccessoryCtrl before the new list replaces the old
		// one.
		UnlinkAllAccessoryCtrl();


		m_AllContents = contents;

		//スクロールバーの表示・非表示のため、最小等量オブジェクトの数を渡す
		InitForLimited(m_AllContents.Count, true);

		for (int i = 0; i < m_AllContents.Count; i++)
		{
			if (m_AllContents[i].AccessoryData != null)
			{
				m_IsSkillDisplaying = m_AllContents[i].AccessoryData.AccessoryVo.IsSkill();
				break;
			}
		}
	}

	/// <summary>
	/// Cells whose AccessoryScrollContent has not run Reset yet return null and are skipped.
	/// </summary>
	void UnlinkAllAccessoryCtrl()
	{
		for (int i = 0; i < m_TwoAxisInfiniteScroll.m_ItemList.Count; i++)
		{
			AccessoryScrollContent accessoryScrollContent = m_TwoAxisInfiniteScroll.m_ItemList[i].GetComponent<AccessoryScrollContent>();
			AccessoryCtrl accessoryCtrl = accessoryScrollContent.GetAccessoryCtrl();
			if (accessoryCtrl != null)
			{
				accessoryCtrl.Unlink();
			}
		}
	}

	/// <summary>
	/// Calls ReturnPoolIcon on each cell's cached AccessoryCtrl, skipping cells without one.
	/// </summary>
	public void ReturnAllPoolIcon()
	{
		for (int i = 0; i < m_TwoAxisInfiniteScroll.m_ItemList.Count; i++)
		{
			AccessoryScrollContent accessoryScrollContent = m_TwoAxisInfiniteScroll.m_ItemList[i].GetComponent<AccessoryScrollContent>();
			AccessoryCtrl accessoryCtrl = accessoryScrollContent.GetAccessoryCtrl();
			if (accessoryCtrl != null)
			{
				accessoryCtrl.ReturnPoolIcon();
			}
		}
	}

	//--------------------------------
	// update
	//--------------------------------
	public override void OnUpdateItem(int itemIndex, GameObject obj)
	{
		base.OnUpdateItem(itemIndex, obj);

		// Indices beyond the list's end get only the base update.
		if (0 <= itemIndex && itemIndex < m_AllContents.Count)
		{
			AccessoryScrollContent accessoryScrollContent = obj.GetComponent<AccessoryScrollContent>();

			// Reset caches the cell's AccessoryCtrl on first use, so GetAccessoryCtrl below
			// returns it.
			accessoryScrollContent.Reset();

			if (m_AllContents[itemIndex].AccessoryData != null)
			{
				AccessoryCtrl accessoryCtrl = accessoryScrollContent.GetAccessoryCtrl();
				accessoryCtrl.Make(m_AllContents[itemIndex].AccessoryData);
				accessoryCtrl.gameObject.SetActive(true);
				
				if (m_CallbackOnUpdateIcon != null)
				{
					m_CallbackOnUpdateIcon(accessoryCtrl);
				}

				// If the shared placeholder was last moved into this cell, it is hidden so it does
				// not overlap the real icon; in any other cell it is left alone.
				if (
					m_NoDispIcon.transform.parent != null && 
					m_NoDispIcon.transform.parent.Equals(obj.transform)
					)
				{
					m_NoDispIcon.SetActive(false);
				}

			}
			else if(m_AllContents[itemIndex].NoDispIcon)
			{
				AccessoryCtrl accessoryCtrl = accessoryScrollContent.GetAccessoryCtrl();
				accessoryCtrl.gameObject.SetActive(false);

				// worldPositionStays false keeps the centered layout set in SetList relative to
				// the new cell.
				m_NoDispIcon.transform.SetParent(obj.transform, false);

				// The message format is filled with the skill or equipment type name.
				if (m_IsSkillDisplaying)
				{
					m_NoDispIcon.GetComponentInChildren<Text>().text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_NODISPLAY_MESSAGE"), text_mast_Proxy.Get_string("ACCESSORY_TYPE_SKILL"));
				}
				else
				{
					m_NoDispIcon.GetComponentInChildren<Text>().text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_NODISPLAY_MESSAGE"), text_mast_Proxy.Get_string("ACCESSORY_TYPE_EQUIP"));
				}
				m_NoDispIcon.SetActive(true);
			}
		}
	}

	public void SetActiveScrollBar(bool active)
	{
		m_ScrollBar.SetActive(active);
		// The top and bottom fade objects are optional and toggled only when assigned, while the
		// scroll bar is required.
		if (m_TopScrollAlpha != null)
		{
			m_TopScrollAlpha.SetActive(active);
		}
		if (m_BottomScrollAlpha != null)
		{
			m_BottomScrollAlpha.SetActive(active);
		}
	}

	void OnDestroy()
	{
		// Destroys the placeholder and scroll bar objects; the prefab reference is only cleared.
		MemUtil.SafeDestroyGameObject(ref m_NoDispIcon);
		MemUtil.SafeDestroyGameObject(ref m_ScrollBar);
		m_AccessoryCtrlPrefab = null;
	}

	/// <summary>
	/// Returns the stored list itself, so a caller's changes affect what OnUpdateItem shows later.
	/// </summary>
	public List<ContentData> GetContentList()
	{
		return m_AllContents;
	}
}
