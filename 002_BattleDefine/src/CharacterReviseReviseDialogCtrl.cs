/*
 * Builds the confirmation dialog for one soul release entry. Make parses the entry's material
 * list, checks the viewed character's level and the player's item stock against it, and picks one
 * of three display modes. It then fills the texts, the release icon and one material icon per
 * requirement. Material icons persist across calls: existing ones are reused, surplus ones hidden
 * and missing ones instantiated. Update clears the making flag once every icon has finished
 * loading, which callers poll through IsMakingContent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterReviseReviseDialogCtrl : BaseDialogCtrl
{
	/// <summary>
	/// One parsed material requirement: the item id, how many are needed, and how many the player
	/// holds.
	/// </summary>
	private class ItemInfo
	{
		public string item_id;

		public int needNum;

		public int stockNum;
	}

	[SerializeField]
	private Text m_DialogTitle;

	[SerializeField]
	private Text m_OpenedTitle;

	[SerializeField]
	private CharacterReviseIconCtrl m_ReviseIconCtrl;

	[SerializeField]
	private GameObject m_CharacterReviseItemIconPrefab;

	[SerializeField]
	private RectTransform m_ItemIconGroup;

	[SerializeField]
	private Text m_ConsumeMaterialText;

	[SerializeField]
	private Text m_Type;

	[SerializeField]
	private Text m_Explain;

	[SerializeField]
	private Text[] m_Condition;

	[SerializeField]
	private Text[] m_Warning;

	[SerializeField]
	private ButtonCtrl m_YesButton;

	[SerializeField]
	private ButtonCtrl m_NoButton;

	[SerializeField]
	private ButtonCtrl m_CloseButton;

	[SerializeField]
	private GameObject m_ReleaseMark;

	[SerializeField]
	private RectTransform m_ReviseRoot;

	[SerializeField]
	private RectTransform m_InReviseIconRoot;

	[SerializeField]
	private RectTransform[] m_TransrateItems;

	[SerializeField]
	private RectTransform m_ItemParentRect;

	/// <summary>
	/// Set at the end of Make and cleared by Update once the release icon and every item icon
	/// report loading complete.
	/// </summary>
	private bool m_IsMakingContents;

	/// <summary>
	/// Holds one of the DISP_TYPE_* values; Make assigns the plain numbers 0, 1 and 2, which match
	/// these constants.
	/// </summary>
	private int m_DispType;

	private SoulSheetVO.SoulRelease m_soulRelease;

	private List<ItemInfo> m_ItemInfoList;

	private List<CharacterReviseItemIconCtrl> m_ItemIconCtrl;

	private bool m_IsValidLevel;

	private bool m_IsValidItem;

	private const int DISP_TYPE_NORMAL = 0;

	private const int DISP_TYPE_NO_REVISE = 1;

	private const int DISP_TYPE_RELEASE_REVISE = 2;

	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}

	/// <summary>
	/// Each field is nulled after its objects are destroyed, so a second call, such as the one from
	/// OnDestroy, skips what is already gone.
	/// </summary>
	public void AllDestroyGameObjectAndCtrl()
	{
		if (m_ReviseIconCtrl != null)
		{
			UnityEngine.Object.DestroyObject(m_ReviseIconCtrl.gameObject);
			m_ReviseIconCtrl = null;
		}
		if (m_ItemIconCtrl != null)
		{
			for (int i = 0; i < m_ItemIconCtrl.Count; i++)
			{
				UnityEngine.Object.DestroyObject(m_ItemIconCtrl[i].gameObject);
				m_ItemIconCtrl[i] = null;
			}
			m_ItemIconCtrl.Clear();
			m_ItemIconCtrl = null;
		}
		m_CharacterReviseItemIconPrefab = null;
	}

	/// <summary>
	/// Both arrays need at least three entries, in the order yes, no, close.
	/// </summary>
	public void SetButtonCallback(Action[] callbacks, string[] texts)
	{
		m_YesButton.SetOnPointerClickCallback(callbacks[0], texts[0]);
		m_NoButton.SetOnPointerClickCallback(callbacks[1], texts[1]);
		m_CloseButton.SetOnPointerClickCallback(callbacks[2], texts[2]);
	}

	public void Make(SoulSheetVO.SoulRelease soulRelease, Action<ItemVO> callback)
	{
		m_Condition[0].text = text_mast_Proxy.Get_string("CHARACTER_REVISE_CONDITION_TITLE");
		m_DialogTitle.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_TITLE");
		m_ConsumeMaterialText.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_CONSUME_MATERIAL");
		m_Warning[0].text = text_mast_Proxy.Get_string("CHARACETR_REVISE_COSUME_NO_MATERIAL");
		m_Warning[1].text = text_mast_Proxy.Get_string("CHARACETR_REVISE_WARING_CHARA_LEVEL");
		m_OpenedTitle.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_OPENED_TITLE");
		if (m_ItemIconCtrl == null)
		{
			m_ItemIconCtrl = new List<CharacterReviseItemIconCtrl>();
		}
		m_soulRelease = soulRelease;
		chara_soul_mast_VO chara_soul_mast_VO = chara_soul_mast_Proxy.Get_chara_soul_mast_VO_From_soul_type(m_soulRelease.soul_type);
		// An unknown soul type returns here before any state below is touched, so the dialog keeps
		// its previous contents and making flag.
		if (chara_soul_mast_VO == null)
		{
			return;
		}
		m_ItemInfoList = MakeItemInfoList();
		m_IsValidLevel = true;
		m_IsValidItem = true;
		if (SVO.on_view_chara.level < m_soulRelease.release_level)
		{
			m_IsValidLevel = false;
		}
		// A single shortfall is enough, for example need 5 and hold 3, to mark the materials as
		// insufficient.
		for (int i = 0; i < m_ItemInfoList.Count; i++)
		{
			if (m_ItemInfoList[i].stockNum < m_ItemInfoList[i].needNum)
			{
				m_IsValidItem = false;
			}
		}
		// An already released entry takes priority; otherwise the entry is normal (0) only when
		// both the level and the materials pass, else no-revise (1).
		if (m_soulRelease.release)
		{
			m_DispType = 2;
		}
		else if (IsRevise())
		{
			m_DispType = 0;
		}
		else
		{
			m_DispType = 1;
		}
		m_ReviseIconCtrl.Make(m_soulRelease, false, string.Empty, false);
		// Icons beyond the new requirement count are hidden rather than destroyed, for example 4
		// existing icons and 2 requirements hides icons 2 and 3.
		if (m_ItemInfoList.Count < m_ItemIconCtrl.Count)
		{
			for (int j = m_ItemInfoList.Count; j < m_ItemIconCtrl.Count; j++)
			{
				m_ItemIconCtrl[j].gameObject.SetActive(false);
			}
		}
		for (int k = 0; k < m_ItemInfoList.Count; k++)
		{
			if (k < m_ItemIconCtrl.Count)
			{
				m_ItemIconCtrl[k].gameObject.SetActive(true);
				m_ItemIconCtrl[k].Make(m_ItemInfoList[k].item_id, m_ItemInfoList[k].needNum, m_ItemInfoList[k].stockNum, callback);
				continue;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(m_CharacterReviseItemIconPrefab);
			gameObject.transform.SetParent(m_ItemIconGroup, false);
			CharacterReviseItemIconCtrl component = gameObject.GetComponent<CharacterReviseItemIconCtrl>();
			component.Make(m_ItemInfoList[k].item_id, m_ItemInfoList[k].needNum, m_ItemInfoList[k].stockNum, callback);
			m_ItemIconCtrl.Add(component);
		}
		m_Type.text = chara_soul_mast_VO.name;
		// For set values 1 to 3 the description is a format string, and its placeholder receives
		// the value wrapped in yellow rich-text color tags.
		if (chara_soul_mast_VO.set == 1u || chara_soul_mast_VO.set == 2u || chara_soul_mast_VO.set == 3u)
		{
			m_Explain.text = string.Format(chara_soul_mast_VO.desc, "<color=yellow>" + chara_soul_mast_VO.value.ToString() + "</color>");
		}
		else
		{
			m_Explain.text = chara_soul_mast_VO.desc;
		}
		SetConditionText();
		SetReleaseMark();
		// Both warnings are hidden first so that SetDisplayType switches on at most one of them.
		m_Warning[0].gameObject.SetActive(false);
		m_Warning[1].gameObject.SetActive(false);
		SetDisplayType();
		m_IsMakingContents = true;
	}

	private void SetConditionText()
	{
		if (m_soulRelease.release)
		{
			m_Condition[0].enabled = false;
			m_Condition[1].text = string.Empty;
			m_Condition[2].text = string.Empty;
			return;
		}
		m_Condition[0].enabled = true;
		m_Condition[1].text = text_mast_Proxy.Get_string("CHARACTER_REVISE_LEVEL");
		m_Condition[2].text = string.Format(text_mast_Proxy.Get_string("CHARACTER_REVISE_RELEASE_LEVEL"), m_soulRelease.release_level.ToString());
	}

	/// <summary>
	/// In mode 1 the level warning (index 1) wins over the material warning (index 0) when the
	/// level check failed. Mode 2 also reparents the movable items under the in-revise icon root.
	/// </summary>
	private void SetDisplayType()
	{
		switch (m_DispType)
		{
		case 0:
			m_ConsumeMaterialText.gameObject.SetActive(true);
			m_YesButton.gameObject.SetActive(true);
			m_NoButton.gameObject.SetActive(true);
			m_CloseButton.gameObject.SetActive(false);
			break;
		case 1:
			m_ConsumeMaterialText.gameObject.SetActive(false);
			if (m_IsValidLevel)
			{
				m_Warning[0].gameObject.SetActive(true);
			}
			else
			{
				m_Warning[1].gameObject.SetActive(true);
			}
			m_YesButton.gameObject.SetActive(false);
			m_NoButton.gameObject.SetActive(false);
			m_CloseButton.gameObject.SetActive(true);
			break;
		case 2:
			m_ConsumeMaterialText.gameObject.SetActive(false);
			m_YesButton.gameObject.SetActive(false);
			m_NoButton.gameObject.SetActive(false);
			m_CloseButton.gameObject.SetActive(true);
			SetPosition(false);
			break;
		}
	}

	/// <summary>
	/// Reparents each listed item without keeping its world position, so it takes its local layout
	/// under the new parent.
	/// </summary>
	private void SetPosition(bool isRevise)
	{
		for (int i = 0; i < m_TransrateItems.Length; i++)
		{
			m_TransrateItems[i].SetParent(isRevise ? m_ReviseRoot : m_InReviseIconRoot, false);
		}
	}

	/// <summary>
	/// Released entries show the release mark and move the material group and its parent to the
	/// released layout positions; others use the default positions.
	/// </summary>
	private void SetReleaseMark()
	{
		if (m_soulRelease.release)
		{
			m_ReleaseMark.gameObject.SetActive(true);
			m_ItemIconGroup.anchoredPosition = OutGameConst.reviseDialogMaterialItemGrounpPositions[1];
			m_ItemParentRect.anchoredPosition = OutGameConst.reviseDialogReleasedPosition;
		}
		else
		{
			m_ItemParentRect.anchoredPosition = Vector2.zero;
			m_ReleaseMark.gameObject.SetActive(false);
			m_ItemIconGroup.anchoredPosition = OutGameConst.reviseDialogMaterialItemGrounpPositions[0];
		}
	}

	private void Update()
	{
		if (!m_IsMakingContents)
		{
			return;
		}
		if (m_ReviseIconCtrl != null && !m_ReviseIconCtrl.IsLoadCompleted())
		{
			return;
		}
		for (int i = 0; i < m_ItemIconCtrl.Count; i++)
		{
			if (!m_ItemIconCtrl[i].IsLoadCompleted())
			{
				return;
			}
		}
		m_IsMakingContents = false;
	}

	/// <summary>
	/// item_info holds entries separated by ';', each with exactly three ':' fields. The second
	/// field is the item id and the third the needed count, for example "x:101:5" yields id "101"
	/// needing 5. Entries with any other field count, such as an empty trailing one, are skipped,
	/// and a non-numeric count makes int.Parse throw.
	/// </summary>
	private List<ItemInfo> MakeItemInfoList()
	{
		string[] entries = m_soulRelease.item_info.Split(';');
		List<ItemInfo> itemInfos = new List<ItemInfo>();
		for (int i = 0; i < entries.Length; i++)
		{
			string[] fields = entries[i].Split(':');
			if (fields == null || fields.Length != 3)
			{
				continue;
			}
			ItemInfo itemInfo = new ItemInfo();
			itemInfo.item_id = fields[1];
			itemInfo.needNum = int.Parse(fields[2]);
			ItemVO itemVoFromId = SVO.item_list.GetItemVoFromId(itemInfo.item_id);
			if (itemVoFromId != null)
			{
				// Items missing from the player's item list count as zero in stock.
				itemInfo.stockNum = itemVoFromId.cnt;
			}
			else
			{
				itemInfo.stockNum = 0;
			}
			itemInfos.Add(itemInfo);
		}
		return itemInfos;
	}

	/// <summary>
	/// Depends on m_IsValidLevel and m_IsValidItem having already been computed in Make.
	/// </summary>
	private bool IsRevise()
	{
		if (!m_IsValidLevel)
		{
			return false;
		}
		if (!m_IsValidItem)
		{
			return false;
		}
		return true;
	}

	public bool IsMakingContent()
	{
		return m_IsMakingContents;
	}

	/// <summary>
	/// Applies to every icon in the list, including ones hidden by Make.
	/// </summary>
	private void SetActiveItemIconStockNum(bool active)
	{
		for (int i = 0; i < m_ItemIconCtrl.Count; i++)
		{
			m_ItemIconCtrl[i].SetActiveStockNum(active);
		}
	}
}
