/*
 * Runs the award list screen as a state machine that Update steps through once per frame. Each
 * *_INIT state starts one action, such as an API request or an open or close animation, and then
 * moves to its *_LOOP state, which polls every frame until that action is done. Button callbacks
 * do no work themselves: they check m_ClickLock or the DIALOG_LOOP mode, store a choice in a field
 * and call ModeChange, so the actual work happens on the next Update. The list API callback fills
 * m_AwardList, which the UI controller, the info dialog and the attach and remove steps all share
 * by index. Leaving the screen goes through CLOSE_INIT and ends by loading the user info scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SQ_AwardList : MonoBehaviour
{
	/// <summary>
	/// Most states come in INIT/LOOP pairs: INIT runs for a single frame and switches at once,
	/// while LOOP is checked again each frame until its condition holds. INPUT_WAIT_LOOP and
	/// DIALOG_LOOP do nothing and are left only through callbacks; CLOSE is never left.
	/// </summary>
	public enum MODE
	{
		NONE = 0,
		START = 1,
		AWARD_LIST_API_INIT = 2,
		AWARD_LIST_API_LOOP = 3,
		UI_CREATE_INIT = 4,
		UI_CREATE_LOOP = 5,
		AWARD_LIST_OPEN_INIT = 6,
		AWARD_LIST_OPEN_LOOP = 7,
		CHANGE_VIEW_CATEGORY_AWARD_LIST_INIT = 8,
		CHANGE_VIEW_CATEGORY_AWARD_LIST_LOOP = 9,
		AWARD_LIST_CLOSE_FROM_CHANGE_LIST_TYPE_INIT = 10,
		AWARD_LIST_CLOSE_FROM_CHANGE_LIST_TYPE_LOOP = 11,
		CHANGE_LIST_TYPE_OPEN_INIT = 12,
		CHANGE_LIST_TYPE_OPEN_LOOP = 13,
		AWARD_LIST_CHANGE_PAGE_INIT = 14,
		AWARD_LIST_CHANGE_PAGE_LOOP = 15,
		CHANGE_SORT_FILTER_AWARD_LIST_INIT = 16,
		CHANGE_SORT_FILTER_AWARD_LIST_LOOP = 17,
		CHANGE_SORT_TYPE_AWARD_LIST_INIT = 18,
		CHANGE_SORT_TYPE_AWARD_LIST_LOOP = 19,
		AWARD_INFO_DIALOG_OPEN_INIT = 20,
		AWARD_INFO_DIALOG_OPEN_LOOP = 21,
		AWARD_INFO_DIALOG_CLOSE_INIT = 22,
		AWARD_INFO_DIALOG_CLOSE_LOOP = 23,
		AWARD_SORT_DIALOG_OPEN_INIT = 24,
		AWARD_SORT_DIALOG_OPEN_LOOP = 25,
		AWARD_SORT_DIALOG_CLOSE_INIT = 26,
		AWARD_SORT_DIALOG_CLOSE_LOOP = 27,
		AWARD_ATTACH_API_INIT = 28,
		AWARD_ATTACH_API_LOOP = 29,
		AWARD_REMOVE_API_INIT = 30,
		AWARD_REMOVE_API_LOOP = 31,
		INPUT_WAIT_INIT = 32,
		INPUT_WAIT_LOOP = 33,
		DIALOG_LOOP = 34,
		CLOSE_INIT = 35,
		CLOSE_LOOP = 36,
		CLOSE = 37
	}

	/// <summary>
	/// Page direction set by the page buttons and read in AWARD_LIST_CHANGE_PAGE_INIT.
	/// </summary>
	private enum CHANGE_PAGE_TYPE
	{
		FORWARD_TYPE = 0,
		BACK_TYPE = 1,
		MAX_TYPE = 2
	}

	/// <summary>
	/// Change this through ModeChange, not by assigning it directly, so the scene manager's
	/// recorded mode stays in step with it.
	/// </summary>
	[SerializeField]
	public MODE m_Mode;

	[SerializeField]
	private AwardUICtrl m_AwardUICtrl;

	[SerializeField]
	private AwardInfoDialogCtrl m_InfoDialogCtrl;

	[SerializeField]
	private AwardSortDialogCtrl m_SortDialog;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Starts true so no button acts before the list is shown. Each accepted click sets it, and it
	/// is cleared in INPUT_WAIT_INIT, so one click is handled per return to input wait.
	/// </summary>
	private bool m_ClickLock = true;

	/// <summary>
	/// OnSuccessAwardListAPICallback replaces this whole reference. Later, is_set flags are edited
	/// only locally, after attach or remove succeeds.
	/// </summary>
	private List<AwardVO> m_AwardList = new List<AwardVO>();

	/// <summary>
	/// Position in m_AwardList of the award shown in the info dialog, found by award_id; the attach
	/// and remove steps use it too.
	/// </summary>
	private int m_PlayerAttachAwardIndex;

	private AwardVO.CATEGORY m_ChangeCategory;

	private CHANGE_PAGE_TYPE m_ChangePage;

	private string m_AwardAttachDialogStr = string.Empty;

	private string m_AwardRemoveDialogStr = string.Empty;

	/// <summary>
	/// Texts are read once, before Start, so later steps only pass along the cached strings.
	/// </summary>
	private void Awake()
	{
		SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("AWARD_SCENE_TITLE_NAME"));
		m_AwardAttachDialogStr = text_mast_Proxy.Get_string("AWARD_ATTACH_DIALOG_TEXT");
		m_AwardRemoveDialogStr = text_mast_Proxy.Get_string("AWARD_REMOVE_DIALOG_TEXT");
	}

	/// <summary>
	/// All state moves go through here; the mode's name is also reported to the scene manager when
	/// one exists.
	/// </summary>
	public void ModeChange(MODE mode)
	{
		m_Mode = mode;
		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	private void Start()
	{
		ModeChange(MODE.START);
	}

	/// <summary>
	/// Releases the back-key callbacks and the header's parent first, then frees sprites before
	/// destroying the UI object.
	/// </summary>
	private void OnDestroy()
	{
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
		SA.m_HeaderCtrl.ResetParent();
		if ((bool)m_AwardUICtrl)
		{
			m_AwardUICtrl.AllSpriteRelease();
			UnityEngine.Object.Destroy(m_AwardUICtrl.gameObject);
			m_AwardUICtrl = null;
		}
		if ((bool)m_InfoDialogCtrl)
		{
			UnityEngine.Object.Destroy(m_InfoDialogCtrl);
			m_InfoDialogCtrl = null;
		}
	}

	private void Update()
	{
		switch (m_Mode)
		{
		// The tab and sort buttons are wired here but stay inert, because m_ClickLock is still
		// true.
		case MODE.START:
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);
			m_AwardUICtrl.SetOnCharaTabButtonCallback(OnCharaTabButtonCallback);
			m_AwardUICtrl.SetOnEnemyTabButtonCallback(OnEnemyTabButtonCallback);
			m_AwardUICtrl.SetOnQuestTabButtonCallback(OnQuestTabButtonCallback);
			m_AwardUICtrl.SetOnSpecialTabButtonCallback(OnSpecialTabButtonCallback);
			m_AwardUICtrl.SetOnViewChangeButtonCallback(OnViewChangeButtonCallback);
			m_AwardUICtrl.SetOnSortOrderButtonCallback(OnSortOrderButtonCallback);
			m_AwardUICtrl.SetOnSortButtonCallback(OnSortButtonCallback);
			ModeChange(MODE.AWARD_LIST_API_INIT);
			break;
		// The reply arrives through OnSuccessAwardListAPICallback, which swaps in a new list.
		case MODE.AWARD_LIST_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			m_AwardList.Clear();
			AwardProxy.AwardList(OnSuccessAwardListAPICallback);
			ModeChange(MODE.AWARD_LIST_API_LOOP);
			break;
		case MODE.AWARD_LIST_API_LOOP:
			if (!AwardProxy.m_List.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// The mode moves on only when the status code is not 1; otherwise it stays in this
			// state.
			if (AwardProxy.m_List.GetStatusCode() != 1)
			{
				ModeChange(MODE.UI_CREATE_INIT);
			}
			break;
		// The header is reparented under the award UI, and the sort dialog's kind and filter flags
		// are copied in before Make, so the first list is built with those settings.
		case MODE.UI_CREATE_INIT:
			SA.m_HeaderCtrl.SetActiveUiObject(isActive: true);
			SA.m_HeaderCtrl.SetActiveBgObject(isActive: true);
			SA.m_HeaderCtrl.SetActiveCommonObject(isActive: true);
			SA.m_HeaderCtrl.SetParent(m_AwardUICtrl.HeaderTransform());
			SA.m_HeaderCtrl.Init(true, true);
			SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonCallback);
			SA.m_HeaderCtrl.SetCallbackMenuButton(OnMenuButtonCallback);
			SA.m_HeaderCtrl.OpenRq();
			m_AwardUICtrl.SetOnAwardIconButtonCallback(OnAwardIconButtonCallback);
			m_AwardUICtrl.SetOnAwardBannerButtonCallback(OnAwardIconButtonCallback);
			m_AwardUICtrl.SetOnForwardPageButtonCallback(OnForwardPageButtonCallback);
			m_AwardUICtrl.SetOnBackPageButtonCallback(OnBackPageButtonCallback);
			m_AwardUICtrl.Init();
			m_AwardUICtrl.m_SortKind = m_SortDialog.sortKind;
			m_AwardUICtrl.m_FilterFlg = m_SortDialog.CheckBoxFlg;
			m_AwardUICtrl.Make(m_AwardList);
			m_InfoDialogCtrl.SetOnAttachOrRemoveButtonCallback(OnAwardInfoAttachOrRemoveButtonCallback);
			m_InfoDialogCtrl.SetOnCloseButtonCallback(OnAwardInfoDialogCloseButtonCallback);
			m_SortDialog.SetOnDecisionButtonCallback(OnSortDialogDecisionButtonCallback);
			m_SortDialog.SetOnCloseButtonCallback(OnSortDialogCloseButtonCallback);
			ModeChange(MODE.UI_CREATE_LOOP);
			break;
		case MODE.UI_CREATE_LOOP:
			// The view-change loading cover closes only after the header has finished opening.
			if (!SA.m_HeaderCtrl.IsOpen())
			{
				break;
			}
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			ModeChange(MODE.AWARD_LIST_OPEN_INIT);
			break;
		case MODE.AWARD_LIST_OPEN_INIT:
			m_AwardUICtrl.OpenRq();
			ModeChange(MODE.AWARD_LIST_OPEN_LOOP);
			break;
		case MODE.AWARD_LIST_OPEN_LOOP:
			if (m_AwardUICtrl.IsOpen())
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		case MODE.CHANGE_VIEW_CATEGORY_AWARD_LIST_INIT:
			m_AwardUICtrl.CloseRq();
			ModeChange(MODE.CHANGE_VIEW_CATEGORY_AWARD_LIST_LOOP);
			break;
		case MODE.CHANGE_VIEW_CATEGORY_AWARD_LIST_LOOP:
			// Pooled icons are returned and the list rebuilt for m_ChangeCategory only once the
			// list is fully closed; it then reopens through AWARD_LIST_OPEN_INIT.
			if (!m_AwardUICtrl.IsClose())
			{
				break;
			}
			m_AwardUICtrl.ReturnAllPoolIcon();
			m_AwardUICtrl.ChangeListFromCategory(m_ChangeCategory, m_AwardList);
			ModeChange(MODE.AWARD_LIST_OPEN_INIT);
			break;
		case MODE.AWARD_LIST_CLOSE_FROM_CHANGE_LIST_TYPE_INIT:
			m_AwardUICtrl.CloseRq();
			ModeChange(MODE.AWARD_LIST_CLOSE_FROM_CHANGE_LIST_TYPE_LOOP);
			break;
		case MODE.AWARD_LIST_CLOSE_FROM_CHANGE_LIST_TYPE_LOOP:
			if (!m_AwardUICtrl.IsClose())
			{
				break;
			}
			ModeChange(MODE.CHANGE_LIST_TYPE_OPEN_INIT);
			break;
		case MODE.CHANGE_LIST_TYPE_OPEN_INIT:
			m_AwardUICtrl.ChangeListType(m_AwardList);
			ModeChange(MODE.CHANGE_LIST_TYPE_OPEN_LOOP);
			break;
		case MODE.CHANGE_LIST_TYPE_OPEN_LOOP:
			if (m_AwardUICtrl.IsOpen())
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		// Paging keeps the list open; the API loading cover stays up until every icon has finished
		// loading.
		case MODE.AWARD_LIST_CHANGE_PAGE_INIT:
			if (m_ChangePage == CHANGE_PAGE_TYPE.FORWARD_TYPE)
			{
				m_AwardUICtrl.BannerTypeListForwardPage();
			}
			else if (m_ChangePage == CHANGE_PAGE_TYPE.BACK_TYPE)
			{
				m_AwardUICtrl.BannerTypeListBackPage();
			}
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.AWARD_LIST_CHANGE_PAGE_LOOP);
			break;
		case MODE.AWARD_LIST_CHANGE_PAGE_LOOP:
			if (m_AwardUICtrl.AllFinishedIconLoad())
			{
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		// The decided sort kind and filter flags are copied now, and the rebuild waits until both
		// the dialog and the list have closed.
		case MODE.CHANGE_SORT_FILTER_AWARD_LIST_INIT:
			m_SortDialog.CloseRq();
			m_AwardUICtrl.CloseRq();
			m_AwardUICtrl.m_SortKind = m_SortDialog.sortKind;
			m_AwardUICtrl.m_FilterFlg = m_SortDialog.CheckBoxFlg;
			ModeChange(MODE.CHANGE_SORT_FILTER_AWARD_LIST_LOOP);
			break;
		case MODE.CHANGE_SORT_FILTER_AWARD_LIST_LOOP:
			if (m_SortDialog.IsClose() && m_AwardUICtrl.IsClose())
			{
				m_AwardUICtrl.ReturnAllPoolIcon();
				m_AwardUICtrl.MakeListFromListType(m_AwardList);
				ModeChange(MODE.AWARD_LIST_OPEN_INIT);
			}
			break;
		// The sort type is switched while the list closes, so the rebuild in the LOOP state uses
		// the new order.
		case MODE.CHANGE_SORT_TYPE_AWARD_LIST_INIT:
			m_AwardUICtrl.CloseRq();
			m_AwardUICtrl.ChangeSortType();
			m_AwardUICtrl.ChangeSortButtonSprite();
			ModeChange(MODE.CHANGE_SORT_TYPE_AWARD_LIST_LOOP);
			break;
		case MODE.CHANGE_SORT_TYPE_AWARD_LIST_LOOP:
			if (m_AwardUICtrl.IsClose())
			{
				m_AwardUICtrl.ReturnAllPoolIcon();
				m_AwardUICtrl.MakeListFromListType(m_AwardList);
				ModeChange(MODE.AWARD_LIST_OPEN_INIT);
			}
			break;
		case MODE.AWARD_INFO_DIALOG_OPEN_INIT:
			// The index stored by OnAwardIconButtonCallback chooses which award the dialog shows.
			m_InfoDialogCtrl.MakeInfoDialog(m_AwardList[m_PlayerAttachAwardIndex]);
			m_InfoDialogCtrl.OpenRq();
			ModeChange(MODE.AWARD_INFO_DIALOG_OPEN_LOOP);
			break;
		case MODE.AWARD_INFO_DIALOG_OPEN_LOOP:
			if (m_InfoDialogCtrl.IsOpen())
			{
				ModeChange(MODE.DIALOG_LOOP);
			}
			break;
		case MODE.AWARD_INFO_DIALOG_CLOSE_INIT:
			m_InfoDialogCtrl.CloseRq();
			ModeChange(MODE.AWARD_INFO_DIALOG_CLOSE_LOOP);
			break;
		case MODE.AWARD_INFO_DIALOG_CLOSE_LOOP:
			if (m_InfoDialogCtrl.IsClose())
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		case MODE.AWARD_SORT_DIALOG_OPEN_INIT:
			m_SortDialog.OpenRq();
			ModeChange(MODE.AWARD_SORT_DIALOG_OPEN_LOOP);
			break;
		case MODE.AWARD_SORT_DIALOG_OPEN_LOOP:
			if (m_SortDialog.IsOpen())
			{
				ModeChange(MODE.DIALOG_LOOP);
			}
			break;
		case MODE.AWARD_SORT_DIALOG_CLOSE_INIT:
			m_SortDialog.CloseRq();
			ModeChange(MODE.AWARD_SORT_DIALOG_CLOSE_LOOP);
			break;
		case MODE.AWARD_SORT_DIALOG_CLOSE_LOOP:
			if (m_SortDialog.IsClose())
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		case MODE.AWARD_ATTACH_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			AwardProxy.AwardAttach(m_AwardList[m_PlayerAttachAwardIndex].award_id);
			ModeChange(MODE.AWARD_ATTACH_API_LOOP);
			break;
		case MODE.AWARD_ATTACH_API_LOOP:
			if (!AwardProxy.m_Attach.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// On success every entry's is_set is cleared before the chosen one is set, so at most
			// one award is marked. The mode becomes DIALOG_LOOP so the result dialog's close
			// delegate passes its check.
			if (AwardProxy.m_Attach.GetStatusCode() != 1)
			{
				ResetAwardIsSet();
				m_AwardList[m_PlayerAttachAwardIndex].is_set = true;
				m_InfoDialogCtrl.CloseRq();
				ShowAwardAttachRemoveDialog(m_AwardAttachDialogStr);
				ModeChange(MODE.DIALOG_LOOP);
			}
			break;
		case MODE.AWARD_REMOVE_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			// No award id is sent here. On success only the selected entry's flag is cleared.
			AwardProxy.AwardRemove();
			ModeChange(MODE.AWARD_REMOVE_API_LOOP);
			break;
		case MODE.AWARD_REMOVE_API_LOOP:
			if (!AwardProxy.m_Remove.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			if (AwardProxy.m_Remove.GetStatusCode() != 1)
			{
				m_AwardList[m_PlayerAttachAwardIndex].is_set = false;
				m_InfoDialogCtrl.CloseRq();
				ShowAwardAttachRemoveDialog(m_AwardRemoveDialogStr);
				ModeChange(MODE.DIALOG_LOOP);
			}
			break;
		// m_ClickLock is released here after a handled action, so buttons respond again.
		case MODE.INPUT_WAIT_INIT:
			m_ClickLock = false;
			ModeChange(MODE.INPUT_WAIT_LOOP);
			break;
		case MODE.INPUT_WAIT_LOOP:
			break;
		case MODE.DIALOG_LOOP:
			break;
		case MODE.CLOSE_INIT:
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(MODE.CLOSE_LOOP);
			break;
		case MODE.CLOSE_LOOP:
			// Only once the loading cover is fully open is the return flag set and the user info
			// scene loaded; after that the mode stays in CLOSE.
			if (SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				SVO.m_IsAwardListToBackKey = true;
				SA.m_SQManager.LoadAsync(SQManager.SQ.USER_INFO);
				ModeChange(MODE.CLOSE);
			}
			break;
		case MODE.CLOSE:
			break;
		}
	}

	/// <summary>
	/// Returns whether a switch was made; the tab callbacks store this in m_ClickLock. Example:
	/// pressing CHARA while CHARA is already selected returns false, so input stays unlocked and no
	/// sound plays.
	/// </summary>
	private bool ModeChangeFromSelectCategory(AwardVO.CATEGORY category)
	{
		if (m_AwardUICtrl.m_SelectCategory != category)
		{
			m_ChangeCategory = category;
			SA.m_SoundManagerCtrl.PlayCommonSE(8);
			ModeChange(MODE.CHANGE_VIEW_CATEGORY_AWARD_LIST_INIT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both the Android back key and the header return button use this.
	/// </summary>
	private void OnReturnButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(1);
			ModeChange(MODE.CLOSE_INIT);
		}
	}

	/// <summary>
	/// Opens the common menu without locking input or changing mode.
	/// </summary>
	private void OnMenuButtonCallback()
	{
		if (!m_ClickLock)
		{
			SA.m_CommonMenuCtrl.OpenRq();
		}
	}

	private void OnSuccessAwardListAPICallback(List<AwardVO> awardList)
	{
		m_AwardList = awardList;
	}

	private void OnCharaTabButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = ModeChangeFromSelectCategory(AwardVO.CATEGORY.CHARA);
		}
	}

	private void OnEnemyTabButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = ModeChangeFromSelectCategory(AwardVO.CATEGORY.ENEMY);
		}
	}

	private void OnQuestTabButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = ModeChangeFromSelectCategory(AwardVO.CATEGORY.QUEST);
		}
	}

	private void OnSpecialTabButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = ModeChangeFromSelectCategory(AwardVO.CATEGORY.SPECIAL);
		}
	}

	private void OnViewChangeButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(8);
			ModeChange(MODE.AWARD_LIST_CLOSE_FROM_CHANGE_LIST_TYPE_INIT);
		}
	}

	private void OnSortOrderButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(5);
			ModeChange(MODE.AWARD_SORT_DIALOG_OPEN_INIT);
		}
	}

	private void OnSortButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
			ModeChange(MODE.CHANGE_SORT_TYPE_AWARD_LIST_INIT);
		}
	}

	/// <summary>
	/// Searches by award_id; if the id is at index 3, m_PlayerAttachAwardIndex becomes 3. If no
	/// entry matches, it logs an error and goes through INPUT_WAIT_INIT, which unlocks input again.
	/// </summary>
	private void OnAwardIconButtonCallback(string awardId)
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(5);
			int i = 0;
			while (i < m_AwardList.Count)
			{
				if (m_AwardList[i].award_id != awardId)
				{
					i++;
					continue;
				}
				m_PlayerAttachAwardIndex = i;
				ModeChange(MODE.AWARD_INFO_DIALOG_OPEN_INIT);
				return;
			}
			m_BaseDebug.LogErrorFormat("タッチされた称号が見つかりませんでした。称号ID：{0}", awardId);
			ModeChange(MODE.INPUT_WAIT_INIT);
		}
	}

	/// <summary>
	/// Only stores the direction; AWARD_LIST_CHANGE_PAGE_INIT turns the page.
	/// </summary>
	private void OnForwardPageButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			m_ChangePage = CHANGE_PAGE_TYPE.FORWARD_TYPE;
			ModeChange(MODE.AWARD_LIST_CHANGE_PAGE_INIT);
		}
	}

	private void OnBackPageButtonCallback()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			m_ChangePage = CHANGE_PAGE_TYPE.BACK_TYPE;
			ModeChange(MODE.AWARD_LIST_CHANGE_PAGE_INIT);
		}
	}

	/// <summary>
	/// Dialog callbacks check for DIALOG_LOOP instead of m_ClickLock, because the lock stays true
	/// while a dialog is open. An award not yet set is attached; one already set is removed.
	/// </summary>
	private void OnAwardInfoAttachOrRemoveButtonCallback()
	{
		if (m_Mode == MODE.DIALOG_LOOP)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
			if (!m_AwardList[m_PlayerAttachAwardIndex].is_set)
			{
				m_ClickLock = true;
				ModeChange(MODE.AWARD_ATTACH_API_INIT);
			}
			else
			{
				m_ClickLock = true;
				ModeChange(MODE.AWARD_REMOVE_API_INIT);
			}
		}
	}

	/// <summary>
	/// Starts the info dialog's close path; input unlocks once it has closed.
	/// </summary>
	private void OnAwardInfoDialogCloseButtonCallback()
	{
		if (m_Mode == MODE.DIALOG_LOOP)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(6);
			ModeChange(MODE.AWARD_INFO_DIALOG_CLOSE_INIT);
		}
	}

	/// <summary>
	/// Clears is_set on every entry; runs only before a successful attach marks the new award.
	/// </summary>
	private void ResetAwardIsSet()
	{
		for (int i = 0; i < m_AwardList.Count; i++)
		{
			m_AwardList[i].is_set = false;
		}
	}

	/// <summary>
	/// Shows a small common dialog with a close button. Its delegate acts only in DIALOG_LOOP,
	/// closes the common dialog and sends the info dialog down its close path back to input wait.
	/// </summary>
	private void ShowAwardAttachRemoveDialog(string desc)
	{
		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, null, desc, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), delegate
		{
			if (m_Mode == MODE.DIALOG_LOOP)
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(1);
				ModeChange(MODE.AWARD_INFO_DIALOG_CLOSE_INIT);
				SA.m_CommonDialogCtrl.CloseRq();
			}
		});
	}

	/// <summary>
	/// Applies the dialog's sort and filter through CHANGE_SORT_FILTER_AWARD_LIST_INIT, which also
	/// closes this dialog.
	/// </summary>
	private void OnSortDialogDecisionButtonCallback()
	{
		if (m_Mode == MODE.DIALOG_LOOP)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
			ModeChange(MODE.CHANGE_SORT_FILTER_AWARD_LIST_INIT);
		}
	}

	/// <summary>
	/// Closes the dialog without applying its settings.
	/// </summary>
	private void OnSortDialogCloseButtonCallback()
	{
		if (m_Mode == MODE.DIALOG_LOOP)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(6);
			ModeChange(MODE.AWARD_SORT_DIALOG_CLOSE_INIT);
		}
	}
}
