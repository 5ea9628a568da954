/*
 * Runs one panel of soul releases for a character. Make builds a revise icon for each release on a
 * normal sheet, or for each soul group's next release on an evolve sheet. It also shows the
 * completion state, the released count, and a reward icon borrowed from a shared pool. Opening and
 * closing are driven by an Animator: OpenRq and CloseRq queue a request, and Update fires it once
 * the animator rests in the opposite loop state. The UpdateInfo methods refresh the lock display,
 * the icons, or both without rebuilding. Clicks on icons and on the unlock button are forwarded to
 * callbacks set by the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterReviseSheetCtrl : MonoBehaviour
{
	[SerializeField]
	private GameObject m_CharacterReviseIconPrefab;

	[SerializeField]
	private RectTransform m_IconGroup;

	[SerializeField]
	public ButtonCtrl m_UnlockButton;

	[SerializeField]
	private Text m_SheetName;

	[SerializeField]
	private GameObject m_ActiveObject;

	[SerializeField]
	private GameObject m_InactiveObject;

	[SerializeField]
	private Image[] m_RankupImages;

	[SerializeField]
	private GameObject m_UnCompleteObject;

	[SerializeField]
	private GameObject m_CompleteObject;

	[SerializeField]
	private Text m_ReviseOpenCount;

	[SerializeField]
	private Text m_ReviseOpenMessage;

	[SerializeField]
	private Text m_ReviseInActiveMessage;

	[SerializeField]
	private Text m_ReviseDisCompleteMessage;

	[SerializeField]
	private Text m_ReviseRankupCountMessage;

	[SerializeField]
	private RectTransform m_CompleteIconParent;

	[SerializeField]
	private Image m_SheetBg;

	[SerializeField]
	private ButtonCtrl m_EvolveButton;

	[SerializeField]
	private Sprite m_EvolveSheetBgSprite;

	/// <summary>
	/// Ordered like soul_release on normal sheets and like GetSoulGroupIDs on evolve sheets. The
	/// UpdateInfo methods index into it with those same lists, so a later sheet with more entries
	/// than at Make would go out of range.
	/// </summary>
	private List<CharacterReviseIconCtrl> m_CharacterReviseIconCtrl;

	private Action<CharacterReviseIconCtrl> m_OnReviseIconClickCallback;

	private Action<int> m_OnUnlockButtonClickCallback;

	/// <summary>
	/// Requested from the shared pool the first time it is needed, then reused; OnDestroy returns
	/// it.
	/// </summary>
	private cItemIconController m_CompleteIcon;

	private Animator m_Animator;

	/// <summary>
	/// OpenRq and CloseRq each clear the other flag, so at most one request is pending.
	/// </summary>
	private bool m_OpenRq;

	private bool m_CloseRq;

	private bool m_IsMakingContents;

	private SoulSheetVO m_SoulSheet;

	private bool m_IsEvolveSheet;

	public Vector2 SheetSize
	{
		get
		{
			return m_SheetBg.rectTransform.sizeDelta;
		}
	}

	public bool isEvolveSheet
	{
		get
		{
			return m_IsEvolveSheet;
		}
	}

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void OnDestroy()
	{
		// The icon goes back to the pool only while the pool still exists.
		if (m_CompleteIcon != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_CompleteIcon);
			m_CompleteIcon = null;
		}
		m_CharacterReviseIconPrefab = null;
	}

	/// <summary>
	/// A request waits until the animator settles. For example, OpenRq during a closing transition
	/// fires the Open trigger only once CloseLoop is reached. The making flag stays set until every
	/// revise icon has loaded.
	/// </summary>
	private void Update()
	{
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
		if (m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq = false;
		}
		if (m_IsMakingContents)
		{
			for (int i = 0; i < m_CharacterReviseIconCtrl.Count; i++)
			{
				if (!m_CharacterReviseIconCtrl[i].IsLoadCompleted())
				{
					return;
				}
			}
			m_IsMakingContents = false;
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	/// <summary>
	/// Any transition on layer 0 counts as not open, even one heading into OpenLoop.
	/// </summary>
	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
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
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// Refreshes both the lock and completion display and every icon, reusing the icons built by
	/// Make.
	/// </summary>
	public void UpdateInfo(SoulSheetVO sheetVO)
	{
		m_SoulSheet = sheetVO;
		SetLockInformation();
		if (m_IsEvolveSheet)
		{
			List<string> soulGroupIds = m_SoulSheet.GetSoulGroupIDs();
			for (int i = 0; i < soulGroupIds.Count; i++)
			{
				SoulSheetVO.SoulRelease nextReleaseGroupForSoulGroupId = m_SoulSheet.GetNextReleaseGroupForSoulGroupId(soulGroupIds[i]);
				m_CharacterReviseIconCtrl[i].UpdateInfo(nextReleaseGroupForSoulGroupId, m_IsEvolveSheet);
			}
		}
		else
		{
			for (int j = 0; j < m_SoulSheet.soul_release.Count; j++)
			{
				m_CharacterReviseIconCtrl[j].UpdateInfo(m_SoulSheet.soul_release[j], m_IsEvolveSheet);
			}
		}
	}

	/// <summary>
	/// Same icon refresh as UpdateInfo, but leaves the lock and completion display untouched.
	/// </summary>
	public void UpdateInfoIcon(SoulSheetVO sheetVO)
	{
		m_SoulSheet = sheetVO;
		if (m_IsEvolveSheet)
		{
			List<string> soulGroupIds = m_SoulSheet.GetSoulGroupIDs();
			for (int i = 0; i < soulGroupIds.Count; i++)
			{
				SoulSheetVO.SoulRelease nextReleaseGroupForSoulGroupId = m_SoulSheet.GetNextReleaseGroupForSoulGroupId(soulGroupIds[i]);
				m_CharacterReviseIconCtrl[i].UpdateInfo(nextReleaseGroupForSoulGroupId, m_IsEvolveSheet);
			}
		}
		else
		{
			for (int j = 0; j < m_SoulSheet.soul_release.Count; j++)
			{
				m_CharacterReviseIconCtrl[j].UpdateInfo(m_SoulSheet.soul_release[j], m_IsEvolveSheet);
			}
		}
	}

	public void UpdateInfoSheet(SoulSheetVO sheetVO)
	{
		m_SoulSheet = sheetVO;
		SetLockInformation();
	}

	/// <summary>
	/// Destroys any icons from an earlier Make before building a fresh list, so the sheet can be
	/// rebuilt in place.
	/// </summary>
	public void Make(SoulSheetVO sheetVO, bool isEvolveSheet)
	{
		m_SoulSheet = sheetVO;
		m_IsEvolveSheet = isEvolveSheet;
		m_ReviseDisCompleteMessage.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_COMPLETE_MESSAGE");
		if (m_CharacterReviseIconCtrl != null)
		{
			for (int i = 0; i < m_CharacterReviseIconCtrl.Count; i++)
			{
				if (!(m_CharacterReviseIconCtrl[i] == null))
				{
					UnityEngine.Object.DestroyObject(m_CharacterReviseIconCtrl[i].gameObject);
					m_CharacterReviseIconCtrl[i] = null;
				}
			}
		}
		m_ReviseRankupCountMessage.text = text_mast_Proxy.Get_string("CHARACTER_SORT_TITLE_5");
		m_SheetName.text = m_SoulSheet.m_chara_soul_sheet_mast_VO.sheet_name;
		SetLockInformation();
		// The unlock button passes this sheet's id to the owner through
		// OnUnlockButtonClickCallback.
		m_UnlockButton.SetOnPointerClickCallback(OnUnlockButtonClickCallback, null);
		m_CharacterReviseIconCtrl = new List<CharacterReviseIconCtrl>();
		m_CharacterReviseIconCtrl.Clear();
		bool isAllReleased = true;
		int releasedCount = 0;
		// On normal sheets each released entry counts toward releasedCount. Evolve sheets never
		// increment it, so their count text shows 0.
		if (!m_IsEvolveSheet)
		{
			for (int j = 0; j < m_SoulSheet.soul_release.Count; j++)
			{
				CharacterReviseIconCtrl characterReviseIconCtrl = PrefabHolder.InstantiatePrefabTo<CharacterReviseIconCtrl>(m_CharacterReviseIconPrefab, m_IconGroup);
				characterReviseIconCtrl.Make(m_SoulSheet.soul_release[j], true, m_SoulSheet.sheet_id.ToString(), isEvolveSheet);
				characterReviseIconCtrl.SetOnIconClickCallback(OnReviseIconClickCallback);
				m_CharacterReviseIconCtrl.Add(characterReviseIconCtrl);
				if (!m_SoulSheet.soul_release[j].release)
				{
					isAllReleased = false;
				}
				else
				{
					releasedCount++;
				}
			}
		}
		else
		{
			List<string> soulGroupIds = m_SoulSheet.GetSoulGroupIDs();
			// Each soul group is shown by a single icon for its next release, and that release
			// decides whether the sheet counts as complete.
			for (int k = 0; k < soulGroupIds.Count; k++)
			{
				SoulSheetVO.SoulRelease nextReleaseGroupForSoulGroupId = m_SoulSheet.GetNextReleaseGroupForSoulGroupId(soulGroupIds[k]);
				CharacterReviseIconCtrl groupReviseIconCtrl = PrefabHolder.InstantiatePrefabTo<CharacterReviseIconCtrl>(m_CharacterReviseIconPrefab, m_IconGroup);
				groupReviseIconCtrl.Make(nextReleaseGroupForSoulGroupId, true, m_SoulSheet.sheet_id.ToString(), isEvolveSheet);
				groupReviseIconCtrl.SetOnIconClickCallback(OnReviseIconClickCallback);
				m_CharacterReviseIconCtrl.Add(groupReviseIconCtrl);
				if (!nextReleaseGroupForSoulGroupId.release)
				{
					isAllReleased = false;
				}
			}
		}
		if (!m_IsEvolveSheet)
		{
			m_UnCompleteObject.SetActive(!isAllReleased);
			m_CompleteObject.SetActive(isAllReleased);
			m_EvolveButton.gameObject.SetActive(false);
		}
		else
		{
			m_UnCompleteObject.SetActive(false);
			m_CompleteObject.SetActive(false);
			m_SheetBg.sprite = m_EvolveSheetBgSprite;
		}
		// The progress text uses the total of soul_release, for example 3 released out of 5
		// formats as "3" and "5". The reward icon is set up again here after SetLockInformation
		// already prepared it.
		if (!isAllReleased)
		{
			m_ReviseOpenCount.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_EQUIP_ITEM_LEVEL"), releasedCount.ToString(), m_SoulSheet.soul_release.Count.ToString());
			if (m_CompleteIcon == null)
			{
				m_CompleteIcon = SA.m_ItemIconPoolCtrl.Request(m_CompleteIconParent);
			}
			int comp_item_type = m_SoulSheet.comp_item_type;
			string comp_item_id = m_SoulSheet.comp_item_id;
			m_CompleteIcon.Initialize(comp_item_type, comp_item_id, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
			m_CompleteIcon.SetItemFontSize(40);
			m_CompleteIcon.SetItemCount(m_SoulSheet.comp_item_count, false);
		}
		m_IsMakingContents = true;
	}

	/// <summary>
	/// Sets the lock state, rank images, completion markers and reward icon. It shows the first
	/// release_sheet_rank - 1 rank images, so rank 3 enables images 0 and 1. On evolve sheets the
	/// active object is always shown, whatever the open flag says, and both completion markers are
	/// hidden.
	/// </summary>
	private void SetLockInformation()
	{
		m_ReviseOpenMessage.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_CONDITION_TITLE");
		m_ReviseInActiveMessage.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_INACTIVE_SHEET_MESSAGE");
		m_ActiveObject.SetActive(m_SoulSheet.open);
		m_InactiveObject.SetActive(!m_SoulSheet.open);
		for (int i = 0; i < m_RankupImages.Length; i++)
		{
			if (i < m_SoulSheet.m_chara_soul_sheet_mast_VO.release_sheet_rank - 1)
			{
				m_RankupImages[i].enabled = true;
			}
			else
			{
				m_RankupImages[i].enabled = false;
			}
		}
		bool isAllReleased = true;
		if (!m_IsEvolveSheet)
		{
			int releasedCount = 0;
			for (int j = 0; j < m_SoulSheet.soul_release.Count; j++)
			{
				if (!m_SoulSheet.soul_release[j].release)
				{
					isAllReleased = false;
				}
				else
				{
					releasedCount++;
				}
			}
			m_UnCompleteObject.SetActive(!isAllReleased);
			m_CompleteObject.SetActive(isAllReleased);
			m_ReviseOpenCount.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_EQUIP_ITEM_LEVEL"), releasedCount.ToString(), m_SoulSheet.soul_release.Count.ToString());
		}
		else
		{
			List<string> soulGroupIds = m_SoulSheet.GetSoulGroupIDs();
			for (int k = 0; k < soulGroupIds.Count; k++)
			{
				if (!m_SoulSheet.GetNextReleaseGroupForSoulGroupId(soulGroupIds[k]).release)
				{
					isAllReleased = false;
				}
			}
			m_ActiveObject.SetActive(true);
			m_InactiveObject.SetActive(false);
			m_UnCompleteObject.SetActive(false);
			m_CompleteObject.SetActive(false);
		}
		// The reward icon is prepared on every call, whether or not the sheet is complete.
		if (m_CompleteIcon == null)
		{
			m_CompleteIcon = SA.m_ItemIconPoolCtrl.Request(m_CompleteIconParent);
		}
		int comp_item_type = m_SoulSheet.comp_item_type;
		string comp_item_id = m_SoulSheet.comp_item_id;
		m_CompleteIcon.Initialize(comp_item_type, comp_item_id, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
		m_CompleteIcon.SetItemFontSize(40);
		m_CompleteIcon.SetItemCount(m_SoulSheet.comp_item_count, false);
	}

	public void ReviseIconsSetActive(bool isActive)
	{
		for (int i = 0; i < m_CharacterReviseIconCtrl.Count; i++)
		{
			m_CharacterReviseIconCtrl[i].gameObject.SetActive(isActive);
		}
	}

	public bool IsMakingContent()
	{
		return m_IsMakingContents;
	}

	public void SetOnReviseIconClickCallback(Action<CharacterReviseIconCtrl> cb)
	{
		m_OnReviseIconClickCallback = cb;
	}

	/// <summary>
	/// SetOnReviseIconClickCallback must be called before any icon is clicked, because invoking an
	/// unset delegate throws a NullReferenceException.
	/// </summary>
	public void OnReviseIconClickCallback(CharacterReviseIconCtrl a_ReviseIconCtrl)
	{
		m_OnReviseIconClickCallback(a_ReviseIconCtrl);
	}

	public void SetOnUnlockButtonClickCallback(Action<int> cb)
	{
		m_OnUnlockButtonClickCallback = cb;
	}

	/// <summary>
	/// Likewise requires SetOnUnlockButtonClickCallback to have been called first; it reports the
	/// id of the sheet last passed in.
	/// </summary>
	public void OnUnlockButtonClickCallback()
	{
		m_OnUnlockButtonClickCallback(m_SoulSheet.sheet_id);
	}
}
