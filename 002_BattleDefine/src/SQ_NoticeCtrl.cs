/*
 * Runs the notice screen as a per-frame state machine: Update dispatches on the current MODE, each
 * *_INIT step starts some work (an API call, a slide animation, a loading cover) and switches to
 * its *_LOOP step, which polls until that work is done and picks the next mode. On start it
 * fetches the notice list, then the request list and the owned character list when the notices
 * need them, builds the page UI, background and header, slides the list in and idles in
 * CLICK_LOOP. Button callbacks set m_ClickLock and request a mode, and CLICK_LOOP clears the lock
 * every frame. Any API failure goes through HandleError, which resumes at m_ErrorRecoveryMode as
 * set by the last API init step. Leaving the screen opens the change-view loading cover, destroys
 * the owned objects and loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides BaseSQ's Run, HandleError, IsClose, CloseRq and AllDestroyGameObjectAndCtrl; IsClose
/// turns true once the mode reaches FINISH.
/// </summary>
public class SQ_NoticeCtrl : BaseSQ
{
	/// <summary>
	/// Page size used by TotalPageNumber, which divides the current tab's notice count by it and
	/// rounds up, e.g. 23 notices give 3 pages.
	/// </summary>
	public static readonly int NOTICE_PER_PAGE = 10;

	// モード
	public enum MODE : int
	{
		/// <summary>
		/// Update has no case for NONE, so nothing happens until Start calls Run and sets START.
		/// </summary>
		NONE = 0,
		START,


		NOTICE_LIST_API_INIT,
		NOTICE_LIST_API_LOOP,

		REQUEST_LIST_API_INIT,
		REQUEST_LIST_API_LOOP,

		CHARA_LIST_API_INIT,
		CHARA_LIST_API_LOOP,

		NOTICE_DETAIL_API_INIT,
		NOTICE_DETAIL_API_LOOP,

		NOTICE_READ_API_INIT,
		NOTICE_READ_API_LOOP,


		NOTICE_READ_ALL_API_INIT,
		NOTICE_READ_ALL_API_LOOP,

		NOTICE_DELETE_API_INIT,
		NOTICE_DELETE_API_LOOP,

		NOTICE_DELETE_ALL_API_INIT,
		NOTICE_DELETE_ALL_API_LOOP,

		NOTICE_GET_USER_DATA_API_INIT,
		NOTICE_GET_USER_DATA_API_LOOP,


		COMMON_UI_INIT,
		COMMON_UI_LOOP,

		CLICK_INIT,
		CLICK_LOOP,

		CLOSE_INIT,
		CLOSE_LOOP,

		/// <summary>
		/// Update has no case for this mode, so the machine idles while the API error dialog is
		/// shown; the dialog's callback moves on to m_ErrorRecoveryMode.
		/// </summary>
		ERROR_DIALOG_WAIT,


		NOTICE_LIST_OPEN_INIT,
		NOTICE_LIST_OPEN_LOOP,

		NOTICE_LIST_CLOSE_INIT,
		NOTICE_LIST_CLOSE_LOOP,

		/// <summary>
		/// Single-step modes: each one rebuilds the list and then hands over to CLICK_INIT or
		/// NOTICE_LIST_OPEN_LOOP within the same frame.
		/// </summary>
		NOTICE_LIST_CHANGE_PAGE,
		NOTICE_LIST_CHANGE_TAB,


		ALL_READ_CONFIRM_DIALOG_INIT,
		ALL_READ_CONFIRM_DIALOG_LOOP,
		ALL_READ_CONFIRM_DIALOG_CLOSE_INIT,
		ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP,

		ALL_READ_CHANGE_ANIM_INIT,
		ALL_READ_CHANGE_ANIM_LOOP,


		TO_OTHER_SQ_INIT,
		TO_OTHER_SQ_LOOP,

		TO_MY_PAGE_INIT,
		TO_MY_PAGE_LOOP,

		/// <summary>
		/// End state: Update does nothing here and IsClose returns true.
		/// </summary>
		FINISH
	}

	/// <summary>
	/// SerializeField lets the live mode be seen in the Unity Inspector while the machine runs.
	/// </summary>
	[SerializeField]
	private MODE m_CurrentMode = MODE.NONE;
	/// <summary>
	/// Mode entered after the list-close slide or the full close finishes; _ChangeTab sets
	/// NOTICE_LIST_CHANGE_TAB and CloseRq sets FINISH.
	/// </summary>
	private MODE m_AfterCloseMode;
	/// <summary>
	/// Mode HandleError resumes after the error dialog. Most API init steps set it to themselves,
	/// so the call is sent again, but the detail API sets CLICK_INIT and simply returns to input.
	/// </summary>
	private MODE m_ErrorRecoveryMode;

	// HEADER
	[SerializeField]
	private RectTransform m_BGRectTransform = null;

	// BG
	private GameObject m_BGObject;

	// メインパネル
	[SerializeField]
	private cNoticePageUICtrl m_NoticePageUICtrl = null;

	// 各ダイアログ系
	[SerializeField]
	private cNoticeDetailDialogCtrl m_NoticeDetailDialogCtrl = null;

	// ダイアログモーダル
	[SerializeField]
	private RectTransform m_DialogModalBGRectTransform = null;

	// 連打ロックフラグ
	private bool m_ClickLock = true;

	// 遷移先
	private SQManager.SQ m_JumpSQ;

	// UIアニメーション計算用
	private float m_CurrentTime;
	/// <summary>
	/// Picks RightOpenReq over OpenReq in _initNoticeList; list close sets it to true, and each
	/// open resets it to false.
	/// </summary>
	private bool m_IsRightSlide;

	// お知らせダイアログでNOが押されたか
	private bool m_IsConfirmDialogNo;

	// 現在のタブ種別
	private eNoticePage_TabCategory m_CurrentTabCategory;

	// ページ遷移
	private int m_NextPage = 1;
	/// <summary>
	/// Page buttons move m_NextPage by one, and Do_NOTICE_LIST_CHANGE_PAGE then copies it into
	/// m_CurrentPage; START and tab changes reset both to 1.
	/// </summary>
	private int m_CurrentPage = 1;

	// 取得済みのうちキャラ情報も閲覧用に必要な通知なのかどうか
	private bool m_IsCharaList;

	// 選択中の通知ランプ
	private cNoticeContentCtrl m_SelectedNoticeContentCtrl;

	BaseDebug m_BaseDebug = new BaseDebug();

	// ========================================================================================
	// ボタンコールバック

	// FOLLOW
	public void OnNoticeCategory_FOLLOW_Callback()
	{
		// Like the other handlers, it drops the tap while m_ClickLock is set and sets the lock
		// itself, so repeated taps do nothing until CLICK_LOOP clears it on a later frame.
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		// For FOLLOW notices the second notice_info entry holds the user id, which is passed to
		// the next scene through SVO.
		SVO.m_JumpFollowUserId = m_NoticeDetailDialogCtrl.noticeVO.notice_info[1];

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_JumpSQ = SQManager.SQ.FOLLOW;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	// STORY
	public void OnNoticeCategory_STORY_Callback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		// For STORY notices the second notice_info entry is a chara_id; it is resolved to its
		// master data so the owned character can be found by chara_group_id.
		chara_mast_VO charaMastVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_SelectedNoticeContentCtrl.ThisNoticeVO.notice_info[1]);

		CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaGroupId(charaMastVO.chara_group_id);
		// If no owned character of that group exists, the error is logged, input is reopened and
		// the screen stays as it is.
		if (null == charaVO)
		{
			m_BaseDebug.LogErrorFormat("キャラが所持リスト内にありません chara_id:{0}", m_SelectedNoticeContentCtrl.ThisNoticeVO.notice_info[1]);
			m_ClickLock = false;
			return;
		}

		// The owned character's own id is used rather than the notice's id, and the character info
		// scene is asked to open its Story view.
		SVO.m_TransrateCharacterInfoId = charaVO.chara_id;
		SVO.m_CharacterInfoType = CharacterInfoType.Story;
		m_JumpSQ = SQManager.SQ.CHARACTER_INFO;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	// オススメミッション
	public void OnNoticeCategory_REQUEST_Callback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		m_JumpSQ = SQManager.SQ.REQUEST;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	// ルーレット
	public void OnNoticeCategory_GACHA_Callback()
	{
		// The lock is checked here but only set after the gacha id has been stored.
		if (m_ClickLock) { return; }

		string gachaID = m_SelectedNoticeContentCtrl.ThisNoticeVO.gacha_control_id;
		// The gacha_control_id is passed on only when it has a value; otherwise m_JumpInfoToScene
		// is left as it was.
		if (false == StringExtension.IsNullOrNullStringOrEmpty(gachaID))
		{
			SVO.m_JumpInfoToScene = new Dictionary<string, object>();
			SVO.m_JumpInfoToScene.Add("gacha_control_id", gachaID);
		}
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		m_JumpSQ = SQManager.SQ.GACHA;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}


	// 共通Callback
	private void OnReturnButtonClickCallback()
	{
		// Reached from the Android back key and from the header return button, and always leads to
		// my page.
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		m_BaseDebug.Log("OnReturnButtonClickCallback");

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		ModeChange(MODE.TO_MY_PAGE_INIT);
	}


	// お知らせクリック
	public void OnNoticeClickCallback(cNoticeContentCtrl _noticeContentCtrl)
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		// Taps that arrive while the list is still sliding are not handled. The mode stays
		// CLICK_LOOP, so the lock is cleared again on the next frame.
		if (false == m_NoticePageUICtrl.IsCompleteSlide())
		{ return; }

		// SQでは一回しかセットしない
		_SetDetailDialog();

		m_BaseDebug.Log("OnNoticeClickCallback");

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		// The chosen entry backs SelectedNoticeVO, which the read, detail, user data and delete
		// steps all use.
		m_SelectedNoticeContentCtrl = _noticeContentCtrl;

		// The read API is sent first, and Do_NOTICE_READ_API_LOOP then branches on the notice
		// category to decide how the detail is shown.
		ModeChange(MODE.NOTICE_READ_API_INIT);

		SA.m_HadoopLogManager.Add("NOTICE_CLICK_DETAIL", "title", m_SelectedNoticeContentCtrl.GetTitle());
	}
	// 全お知らせ削除クリック
	public void OnDeleteAllClickCallback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		m_BaseDebug.Log("OnDeleteAllClickCallback");

		ModeChange(MODE.NOTICE_DELETE_ALL_API_INIT);
	}

	// 「前のページへ」クリック
	public void OnPreviousPageClickCallback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		m_BaseDebug.Log("OnPreviousPageClickCallback");

		// On page 1 nothing changes, and because CLICK_LOOP keeps running, the lock set above is
		// cleared again on the next frame.
		if (CurrentPageNumber > 1)
		{
			m_NextPage--;
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
			ModeChange(MODE.NOTICE_LIST_CHANGE_PAGE);
		}
	}

	// 「次のページへ」クリック
	public void OnNextPageClickCallback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		m_BaseDebug.Log("OnNextPageClickCallback");

		// With 10 notices in the tab, TotalPageNumber is 1, so this has no effect. With 0 notices
		// it is 0, and 1 < 0 is false as well.
		if (m_CurrentPage < TotalPageNumber)
		{
			m_NextPage++;
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
			ModeChange(MODE.NOTICE_LIST_CHANGE_PAGE);
		}
	}

	// 「まとめて既読にする」クリック
	public void OnReadAllButtonClickCallback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		m_BaseDebug.Log("OnReadAllButtonClickCallback");

		ModeChange(MODE.ALL_READ_CONFIRM_DIALOG_INIT);

		SA.m_HadoopLogManager.Add("NOTICE_CLICK_READ_ALL");
	}

	public void OnClickAllReadConfirmYes()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		m_BaseDebug.Log("OnClickAllReadConfirmYes");
		// Read by Do_ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP to decide whether the read-all API is sent
		// after the dialog closes.
		m_IsConfirmDialogNo = false;

		// 最後のキャラの情報が残ってしまうのでフラグオン
		m_NoticePageUICtrl.isAllRead = true;

		ModeChange(MODE.ALL_READ_CONFIRM_DIALOG_CLOSE_INIT);
	}

	public void OnClickAllReadConfirmNo()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

		m_BaseDebug.Log("OnClickAllReadConfirmNo");
		m_IsConfirmDialogNo = true;

		ModeChange(MODE.ALL_READ_CONFIRM_DIALOG_CLOSE_INIT);
	}

	public void OnTabAllClickCallback()
	{
		m_BaseDebug.Log("OnTabAllClickCallback");
		_ChangeTab(eNoticePage_TabCategory.ALL);
	}

	public void OnTabAdminClickCallback()
	{
		m_BaseDebug.Log("OnTabAdminClickCallback");
		_ChangeTab(eNoticePage_TabCategory.ADMIN);
	}

	public void OnTabFollowClickCallback()
	{
		m_BaseDebug.Log("OnTabFollowClickCallback");
		_ChangeTab(eNoticePage_TabCategory.FOLLOW);
	}

	public void OnTabStoryClickCallback()
	{
		m_BaseDebug.Log("OnTabStoryClickCallback");
		_ChangeTab(eNoticePage_TabCategory.STORY);
	}


	/// <summary>
	/// Closes the current list with a slide, and m_AfterCloseMode then routes to
	/// NOTICE_LIST_CHANGE_TAB, which rebuilds page 1 of the new tab.
	/// </summary>
	private void _ChangeTab(eNoticePage_TabCategory _newTab, bool _forceUpdate = false)
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;

		m_BaseDebug.Log("_ChangeTab: " + _newTab.ToString());

		// 同じ画面なら無視
		if (CurrentTabCategory == _newTab && false == _forceUpdate) { return; }

		// Set before the list is rebuilt so that TotalPageNumber and UpdateList count notices from
		// the new tab.
		CurrentTabCategory = _newTab;
		m_NoticePageUICtrl.SetTabDisplay(CurrentTabCategory);

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

		// 一覧を作りなおす
		m_AfterCloseMode = MODE.NOTICE_LIST_CHANGE_TAB;
		ModeChange(MODE.NOTICE_LIST_CLOSE_INIT);
	}

	// お知らせダイアログ表示準備
	void _SetDetailDialog()
	{
		// The detail dialog object is also the all-read confirmation dialog, and
		// _openConfirmDialog registers other callbacks on it, so the detail callbacks are
		// registered again on each notice click. The first callback refreshes the unread marks and
		// then jumps by category; categories without a jump close the dialog and return to input.
		// The second callback only refreshes the marks and closes the dialog.
		m_NoticeDetailDialogCtrl.Init(() =>
		{
			// リストの表示更新
			m_NoticePageUICtrl.SetNewNoticeDisplay();
			// ForceUpdateContent receives true only for GACHA notices.
			m_SelectedNoticeContentCtrl.ForceUpdateContent(eNoticeCategory.GACHA == m_SelectedNoticeContentCtrl.ThisNoticeVO.NoticeCategory);

			// カテゴリ別の遷移
			switch (m_SelectedNoticeContentCtrl.ThisNoticeVO.NoticeCategory)
			{
				// These handlers run while the mode is CLICK_LOOP, so their lock check passes and
				// they set the lock themselves before jumping.
				case eNoticeCategory.FOLLOW: OnNoticeCategory_FOLLOW_Callback(); break;
				case eNoticeCategory.STORY: OnNoticeCategory_STORY_Callback(); break;
				case eNoticeCategory.REQUEST: OnNoticeCategory_REQUEST_Callback(); break;
				case eNoticeCategory.GACHA: OnNoticeCategory_GACHA_Callback(); break;
				default:
					m_NoticeDetailDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
					ModeChange(MODE.CLICK_INIT);
					break;
			}
		}, () =>
		{
			m_NoticePageUICtrl.SetNewNoticeDisplay();
			m_SelectedNoticeContentCtrl.ForceUpdateContent(eNoticeCategory.GACHA == m_SelectedNoticeContentCtrl.ThisNoticeVO.NoticeCategory);

			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
			m_NoticeDetailDialogCtrl.CloseRq();
			ModeChange(MODE.CLICK_INIT);
		}, false);
	}

	/// <summary>
	/// Read by Update for dispatch and by IsClose.
	/// </summary>
	public MODE CurrentMode
	{
		get { return m_CurrentMode; }
		private set { m_CurrentMode = value; }
	}

	/// <summary>
	/// Only stores the mode; the matching Do_ step runs on the next Update, so each INIT/LOOP pair
	/// costs at least one frame per step.
	/// </summary>
	public void ModeChange(MODE _newMode)
	{
		m_CurrentMode = _newMode;
	}

	public void AfterCloseModeChange(MODE _mode)
	{
		m_AfterCloseMode = _mode;
	}

	public eNoticePage_TabCategory CurrentTabCategory
	{
		get { return m_CurrentTabCategory; }
		private set { m_CurrentTabCategory = value; }
	}

	/// <summary>
	/// Never returns less than 1, even if m_CurrentPage is 0 or negative.
	/// </summary>
	public int CurrentPageNumber
	{
		get
		{
			if (m_CurrentPage <= 0)
			{ return 1; }
			else
			{ return m_CurrentPage; }
		}
	}

	/// <summary>
	/// Returns 1 when no news data exists. Otherwise it returns the ceiling of the tab count over
	/// NOTICE_PER_PAGE; the float cast matters, since 11 notices give 2 here, whereas integer
	/// division would give 1. An empty tab gives 0.
	/// </summary>
	public int TotalPageNumber
	{
		get
		{
			if (null == SVO.m_NewsVO)
			{ return 1; }

			return Mathf.CeilToInt((float)SVO.m_NewsVO.GetCountByCategory(CurrentTabCategory) / NOTICE_PER_PAGE);
		}
	}

	/// <summary>
	/// Requires a selected entry; the delete steps set m_SelectedNoticeContentCtrl to null, after
	/// which this getter throws.
	/// </summary>
	public NoticeVO SelectedNoticeVO
	{
		get
		{
			return m_SelectedNoticeContentCtrl.ThisNoticeVO;
		}
	}

	// ============================================================
	// ゲームループ

	private void Start() { Run(); }
	/// <summary>
	/// Also destroys the owned objects when the scene object goes away; AllDestroyGameObjectAndCtrl
	/// skips anything it has already destroyed.
	/// </summary>
	private void OnDestroy() { AllDestroyGameObjectAndCtrl(); }

	private void Update()
	{
		switch (CurrentMode)
		{
			case MODE.START:
				// The back key stack is cleared only when this screen is not loaded additively,
				// and then this screen's return handler is pushed onto it.
				if (false == SVO.m_IsSceneAdditive)
				{ SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback(); }
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonClickCallback);
				// Do_START moves straight to NOTICE_LIST_API_INIT, so START runs only once per
				// Run.
				Do_START();
				break;
			case MODE.NOTICE_LIST_API_INIT: Do_NOTICE_LIST_API_INIT(); break;
			case MODE.NOTICE_LIST_API_LOOP: Do_NOTICE_LIST_API_LOOP(); break;
			case MODE.REQUEST_LIST_API_INIT: Do_REQUEST_LIST_API_INIT(); break;
			case MODE.REQUEST_LIST_API_LOOP: Do_REQUEST_LIST_API_LOOP(); break;
			case MODE.CHARA_LIST_API_INIT: Do_CHARA_LIST_API_INIT(); break;
			case MODE.CHARA_LIST_API_LOOP: Do_CHARA_LIST_API_LOOP(); break;
			case MODE.NOTICE_DETAIL_API_INIT: Do_NOTICE_DETAIL_API_INIT(); break;
			case MODE.NOTICE_DETAIL_API_LOOP: Do_NOTICE_DETAIL_API_LOOP(); break;
			case MODE.NOTICE_READ_API_INIT: Do_NOTICE_READ_API_INIT(); break;
			case MODE.NOTICE_READ_API_LOOP: Do_NOTICE_READ_API_LOOP(); break;
			case MODE.ALL_READ_CONFIRM_DIALOG_INIT: Do_ALL_READ_CONFIRM_DIALOG_INIT(); break;
			case MODE.ALL_READ_CONFIRM_DIALOG_LOOP: Do_ALL_READ_CONFIRM_DIALOG_LOOP(); break;
			case MODE.ALL_READ_CONFIRM_DIALOG_CLOSE_INIT: Do_ALL_READ_CONFIRM_DIALOG_CLOSE_INIT(); break;
			case MODE.ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP: Do_ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP(); break;
			case MODE.NOTICE_READ_ALL_API_INIT: Do_NOTICE_READ_ALL_API_INIT(); break;
			case MODE.NOTICE_READ_ALL_API_LOOP: Do_NOTICE_READ_ALL_API_LOOP(); break;
			case MODE.ALL_READ_CHANGE_ANIM_INIT: Do_READ_ALL_CHANGE_ANIM_INIT(); break;
			case MODE.ALL_READ_CHANGE_ANIM_LOOP: Do_READ_ALL_CHANGE_ANIM_LOOP(); break;
			case MODE.NOTICE_DELETE_API_INIT: Do_NOTICE_DELETE_API_INIT(); break;
			case MODE.NOTICE_DELETE_API_LOOP: Do_NOTICE_DELETE_API_LOOP(); break;
			case MODE.NOTICE_DELETE_ALL_API_INIT: Do_NOTICE_DELETE_ALL_API_INIT(); break;
			case MODE.NOTICE_DELETE_ALL_API_LOOP: Do_NOTICE_DELETE_ALL_API_LOOP(); break;
			case MODE.NOTICE_GET_USER_DATA_API_INIT: Do_NOTICE_GET_USER_DATA_API_INIT(); break;
			case MODE.NOTICE_GET_USER_DATA_API_LOOP: Do_NOTICE_GET_USER_DATA_API_LOOP(); break;
			case MODE.COMMON_UI_INIT: Do_COMMON_UI_INIT(); break;
			case MODE.COMMON_UI_LOOP: Do_COMMON_UI_LOOP(); break;
			case MODE.CLICK_INIT: Do_CLICK_INIT(); break;
			case MODE.CLICK_LOOP: Do_CLICK_LOOP(); break;
			case MODE.CLOSE_INIT: Do_CLOSE_INIT(); break;
			case MODE.CLOSE_LOOP: Do_CLOSE_LOOP(); break;
			case MODE.NOTICE_LIST_OPEN_INIT: Do_NOTICE_LIST_OPEN_INIT(); break;
			case MODE.NOTICE_LIST_OPEN_LOOP: Do_NOTICE_LIST_OPEN_LOOP(); break;
			case MODE.NOTICE_LIST_CLOSE_INIT: Do_NOTICE_LIST_CLOSE_INIT(); break;
			case MODE.NOTICE_LIST_CLOSE_LOOP: Do_NOTICE_LIST_CLOSE_LOOP(); break;
			case MODE.NOTICE_LIST_CHANGE_PAGE: Do_NOTICE_LIST_CHANGE_PAGE(); break;
			case MODE.NOTICE_LIST_CHANGE_TAB: Do_NOTICE_LIST_CHANGE_TAB(); break;
			case MODE.TO_OTHER_SQ_INIT: Do_TO_OTHER_SQ_INIT(); break;
			case MODE.TO_OTHER_SQ_LOOP: Do_TO_OTHER_SQ_LOOP(); break;
			case MODE.TO_MY_PAGE_INIT: Do_TO_MY_PAGE_INIT(); break;
			case MODE.TO_MY_PAGE_LOOP: Do_TO_MY_PAGE_LOOP(); break;
			case MODE.FINISH: break;
		}
	}


	/// <summary>
	/// ゲームループ内で破棄しなければいけないものを全て破棄する.
	/// </summary>
	public override void AllDestroyGameObjectAndCtrl()
	{
		// Each reference is nulled after Destroy, so a second call (for example from OnDestroy
		// after a close) does nothing.
		if (null != m_NoticeDetailDialogCtrl)
		{ Destroy(m_NoticeDetailDialogCtrl.gameObject); m_NoticeDetailDialogCtrl = null; }

		if (null != m_BGObject)
		{ Destroy(m_BGObject); m_BGObject = null; }

		if (null != m_NoticePageUICtrl)
		{ Destroy(m_NoticePageUICtrl.gameObject); m_NoticePageUICtrl = null; }
	}

	private void CreateHeader()
	{
		SA.m_HeaderCtrl.SetActiveUiObject(true);
		SA.m_HeaderCtrl.SetActiveBgObject(true);
		SA.m_HeaderCtrl.Init();


		// タイトル名変更
		SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("NOTICE_TITLE"), false);


		// メニューボタン
		SA.m_HeaderCtrl.SetCallbackMenuButton(() =>
		{
			// The header buttons check the lock without setting it; the return handler they call
			// sets it.
			if (m_ClickLock) { return; }

			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
			SA.m_CommonMenuCtrl.OpenRq();
		});


		// 戻るボタン
		SA.m_HeaderCtrl.SetCallbackReturnButton(() =>
		{
			if (m_ClickLock) { return; }

			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
			OnReturnButtonClickCallback();
		});

		// The shared header is reparented under this page's header anchor.
		SA.m_HeaderCtrl.SetParent(m_NoticePageUICtrl.HeaderRectTransform);
	}

	public override void Run()
	{
		ModeChange(MODE.START);
	}

	public override void HandleError(string _responseCode)
	{
		ModeChange(MODE.ERROR_DIALOG_WAIT);

		// After the dialog, the mode always resumes at m_ErrorRecoveryMode. Only APPLICATION_API
		// errors also reopen input and close the API loading overlay.
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(_responseCode, (errorType) =>
		{
			ModeChange(m_ErrorRecoveryMode);

			if (errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API)
			{
				m_ClickLock = false;
				SA.m_APILoadingCtrl.CloseRq();
			}
		});
	}

	public override bool IsClose()
	{
		return (CurrentMode == MODE.FINISH);
	}

	public override void CloseRq()
	{
		// Input stays locked for the rest of the screen's life. CLOSE_INIT covers the screen,
		// CLOSE_LOOP destroys the objects, and m_AfterCloseMode (FINISH) ends the machine.
		m_ClickLock = true;

		ModeChange(MODE.CLOSE_INIT);

		AfterCloseModeChange(MODE.FINISH);
	}


	// ============================================================
	// MODE_DRIVEN.

	// ----------------------------------------
	// START.

	private void Do_START()
	{
		m_BaseDebug.Log("Do_START");

		m_ClickLock = true;

		// Both page values are reset so the first list built shows page 1.
		m_NextPage = m_CurrentPage = 1;
		ModeChange(MODE.NOTICE_LIST_API_INIT);
	}


	// ----------------------------------------
	// COMMON_UI_INIT.

	private void Do_COMMON_UI_INIT()
	{
		m_BaseDebug.Log("Do_COMMON_UI_INIT");

		// UIの初期化
		m_NoticePageUICtrl.Init(SVO.m_NewsVO);

		// 最初に既読、未読の表示更新
		m_NoticePageUICtrl.SetNewNoticeDisplay();
		m_NoticePageUICtrl.SetPageText(1, 1, SVO.m_NewsVO.notice_list.Count); // 最初は1，未読モードでの数はこの時点ではまだ不明
		m_NoticePageUICtrl.PreviousPageButton.SetOnPointerClickCallback(this.OnPreviousPageClickCallback);
		m_NoticePageUICtrl.NextPageButton.SetOnPointerClickCallback(this.OnNextPageClickCallback);
		m_NoticePageUICtrl.ReadAllButton.SetOnPointerClickCallback(this.OnReadAllButtonClickCallback);
		// Some layouts have no delete-all button, so the callback is wired only when one is
		// present.
		if (null != m_NoticePageUICtrl.DeleteAllButton)
		{
			m_NoticePageUICtrl.DeleteAllButton.SetOnPointerClickCallback(this.OnDeleteAllClickCallback);
		}

		// タブ表示
		m_NoticePageUICtrl.SetTabDisplay(CurrentTabCategory);
		m_NoticePageUICtrl.TabAllNoticeButton.SetOnPointerClickCallback(this.OnTabAllClickCallback);
		m_NoticePageUICtrl.TabAdminNoticeButton.SetOnPointerClickCallback(this.OnTabAdminClickCallback);
		m_NoticePageUICtrl.TabFollowNoticeButton.SetOnPointerClickCallback(this.OnTabFollowClickCallback);
		m_NoticePageUICtrl.TabStoryNoticeButton.SetOnPointerClickCallback(this.OnTabStoryClickCallback);

		// 連打音制御をダイアログに渡す
		m_NoticeDetailDialogCtrl.SetUseCustomSE(true);


		// The background is loaded through a callback, and Do_COMMON_UI_LOOP waits until this sets
		// m_BGObject.
		ResourceUtil.LoadUIPrefab("CommonUI/CommonBGPrefab", (background) =>
		{
			m_BGObject = Instantiate(background) as GameObject;
			m_BGObject.transform.SetParent(m_BGRectTransform, false);
		});

		CreateHeader();

		ModeChange(MODE.COMMON_UI_LOOP);
	}


	// ----------------------------------------
	// COMMON_UI_LOOP.

	private void Do_COMMON_UI_LOOP()
	{
		if (null == m_NoticePageUICtrl)
		{ return; }

		if (null == m_BGObject)
		{ return; }

		// The BGM starts only when a key is configured and that track is not already playing, so a
		// running track is not restarted.
		if (false == StringExtension.IsNullOrNullStringOrEmpty(OutGameConst.NoticeBgmKey))
		{
			if (false == SA.m_SoundManagerCtrl.IsPlayBGMbyName(OutGameConst.NoticeBgmKey))
			{
				SA.m_SoundManagerCtrl.PlayBGM(OutGameConst.NoticeBgmKey);
			}
		}

		ModeChange(MODE.NOTICE_LIST_OPEN_INIT);
	}


	// ----------------------------------------
	// NOTICE_LIST_OPEN_INIT.

	private void Do_NOTICE_LIST_OPEN_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_LIST_OPEN_INIT");

		// Removes the change-view loading cover left from the previous scene and opens the header.
		SA.m_ChangeViewLoadingCtrl.CloseRq();
		SA.m_HeaderCtrl.OpenRq();

		// _initNoticeList builds the list, starts the open slide and sets NOTICE_LIST_OPEN_LOOP
		// itself.
		_initNoticeList();

		ModeChange(MODE.NOTICE_LIST_OPEN_LOOP);
	}


	// ----------------------------------------
	// NOTICE_LIST_OPEN_LOOP.

	private void Do_NOTICE_LIST_OPEN_LOOP()
	{
		// ここでアニメーションを作る
		m_NoticePageUICtrl.SetTime(m_CurrentTime);
		// SetTime receives the time from before this frame's smoothDeltaTime is added, so the
		// first frame animates from 0.
		m_CurrentTime += Time.smoothDeltaTime;

		// 通知のアニメーション終了チェック
		if (false == m_NoticePageUICtrl.IsOpened()) { return; }

		// 生成の待ち時間チェック
		if (false == m_NoticePageUICtrl.IsCompleteSlide())
		{ return; }

		// Input opens only after the open animation has ended and the slide has settled.
		ModeChange(MODE.CLICK_INIT);
	}


	// ----------------------------------------
	// NOTICE_LIST_CLOSE_INIT.

	private void Do_NOTICE_LIST_CLOSE_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_LIST_CLOSE_INIT");

		// 閉じる方向はデフォルトは右から左にする
		m_CurrentTime = 0f;
		// Makes the following _initNoticeList open with RightOpenReq.
		m_IsRightSlide = true;

		// 閉じる中は大きさが変わるリストは操作できないようにする
		m_NoticePageUICtrl.RightCloseReq();

		ModeChange(MODE.NOTICE_LIST_CLOSE_LOOP);
	}


	// ----------------------------------------
	// NOTICE_LIST_CLOSE_LOOP.

	private void Do_NOTICE_LIST_CLOSE_LOOP()
	{
		// ここでアニメーションを作る
		m_NoticePageUICtrl.SetTime(m_CurrentTime);
		m_CurrentTime += Time.smoothDeltaTime;

		// 閉じるアニメーション終了チェック
		if (false == m_NoticePageUICtrl.IsRightSideClosed()) { return; }

		// 破棄の待ち時間チェック
		if (false == m_NoticePageUICtrl.IsCompleteSlide())
		{ return; }


		ModeChange(m_AfterCloseMode);
	}


	// ----------------------------------------
	// NOTICE_LIST_CHANGE_PAGE.

	private void Do_NOTICE_LIST_CHANGE_PAGE()
	{
		// This loading overlay is closed by Do_CLICK_LOOP once it reports open.
		SA.m_APILoadingCtrl.OpenRq();

		// Page changes only redraw the list from the data already fetched; no API is called.
		m_CurrentPage = m_NextPage;
		m_NoticePageUICtrl.UpdateList(SVO.m_NewsVO, CurrentPageNumber);

		ModeChange(MODE.CLICK_INIT);
	}

	// ----------------------------------------
	// NOTICE_LIST_CHANGE_TAB.

	private void Do_NOTICE_LIST_CHANGE_TAB()
	{
		// A new tab always starts at page 1; the list is rebuilt and then opened again with
		// RightOpenReq, skipping NOTICE_LIST_OPEN_INIT.
		m_CurrentPage = m_NextPage = 1;
		m_NoticePageUICtrl.UpdateList(SVO.m_NewsVO, CurrentPageNumber);


		// AnimationをOpenに戻す
		m_CurrentTime = 0f;
		m_NoticePageUICtrl.RightOpenReq();
		m_IsRightSlide = false;

		ModeChange(MODE.NOTICE_LIST_OPEN_LOOP);
	}


	// ----------------------------------------
	// CLICK_INIT.

	private void Do_CLICK_INIT()
	{
		m_BaseDebug.Log("Do_CLICK_INIT");

		ModeChange(MODE.CLICK_LOOP);
	}


	// ----------------------------------------
	// CLICK_LOOP.

	private void Do_CLICK_LOOP()
	{
		// クリックを許可する
		m_ClickLock = false;

		// Closes any loading overlay still left open, such as the one opened by a page change.
		if (SA.m_APILoadingCtrl.IsOpen())
		{ SA.m_APILoadingCtrl.CloseRq(); }
	}


	// ----------------------------------------
	// CLOSE_INIT.

	private void Do_CLOSE_INIT()
	{
		m_BaseDebug.Log("Do_CLOSE_INIT");

		// The cover is opened first, and CLOSE_LOOP waits for it so that the objects are destroyed
		// behind it.
		SA.m_ChangeViewLoadingCtrl.OpenRq();

		ModeChange(MODE.CLOSE_LOOP);
	}


	// ----------------------------------------
	// CLOSE_LOOP.

	private void Do_CLOSE_LOOP()
	{

		if (false == SA.m_ChangeViewLoadingCtrl.IsOpen())
		{ return; }

		AllDestroyGameObjectAndCtrl();

		ModeChange(m_AfterCloseMode);
	}


	// ----------------------------------------
	// TO_OTHER_SQ_INIT.

	private void Do_TO_OTHER_SQ_INIT()
	{
		m_BaseDebug.Log("Do_TO_OTHER_SQ_INIT");

		SA.m_ChangeViewLoadingCtrl.OpenRq();

		ModeChange(MODE.TO_OTHER_SQ_LOOP);
	}


	// ----------------------------------------
	// TO_OTHER_SQ_LOOP.

	private void Do_TO_OTHER_SQ_LOOP()
	{
		if (false == SA.m_ChangeViewLoadingCtrl.IsOpen())
		{ return; }

		AllDestroyGameObjectAndCtrl();

		// m_JumpSQ was set by the category handler that requested this jump.
		SA.m_SQManager.LoadAsync(m_JumpSQ);

		ModeChange(MODE.FINISH);
	}


	// ----------------------------------------
	// TO_MY_PAGE_INIT.

	private void Do_TO_MY_PAGE_INIT()
	{
		m_BaseDebug.Log("Do_TO_MY_PAGE_INIT");

		SA.m_ChangeViewLoadingCtrl.OpenRq();

		ModeChange(MODE.TO_MY_PAGE_LOOP);
	}


	// ----------------------------------------
	// TO_MY_PAGE_LOOP.

	private void Do_TO_MY_PAGE_LOOP()
	{
		if (false == SA.m_ChangeViewLoadingCtrl.IsOpen())
		{ return; }

		AllDestroyGameObjectAndCtrl();

		SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);

		ModeChange(MODE.FINISH);
	}

	// ----------------------------------------
	// NOTICE_LIST_API_INIT.

	private void Do_NOTICE_LIST_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_LIST_API_INIT API");

		// Starts the request only; the LOOP step polls m_callback_task_finish each frame.
		NewsboxProxy.NoticeListCall();

		m_ErrorRecoveryMode = MODE.NOTICE_LIST_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.NOTICE_LIST_API_LOOP);
	}


	// ----------------------------------------
	// NOTICE_LIST_API_LOOP.

	private void Do_NOTICE_LIST_API_LOOP()
	{
		if (false == NewsboxProxy.NoticeListProxy.m_callback_task_finish)
		{ return; }

		// A status code of 1 is treated as a failure, and the error code is handed to HandleError.
		if (NewsboxProxy.NoticeListProxy.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(NewsboxProxy.NoticeListProxy.GetErrorCode());
			return;
		}


		SA.m_APILoadingCtrl.CloseRq();

		// SQ側ではなく、階層の深い方でやらないといけないことがあるのは、未読件数がこのAPIしか更新されないから。このタイミングで確実に未読件数を最新にしておかないいけない。
		SVO.user_data.news_cnt = SVO.m_NewsVO.GetCountByUnread();

		// 更新した未読件数を元に未読一括ボタンの表示を更新
		m_NoticePageUICtrl.ChangeAllReadButtonSprite();

		// リクエストページの確認
		bool hasRequest = false;
		m_IsCharaList = false;
		// The scan stops as soon as both kinds have been seen; e.g. [ADMIN, STORY, REQUEST] sets
		// both flags, so the request list runs, then the character list.
		for (int i = 0; i < SVO.m_NewsVO.notice_list.Count; ++i)
		{
			if (eNoticeCategory.REQUEST == SVO.m_NewsVO.notice_list[i].NoticeCategory)
			{ hasRequest = true; }

			if (eNoticeCategory.STORY == SVO.m_NewsVO.notice_list[i].NoticeCategory)
			{ m_IsCharaList = true; }

			//両方とも確認済みなら中断
			if (hasRequest && m_IsCharaList) { break; }
		}

		// オススメミッションお知らせがあったら、補充APIを叩く
		if (hasRequest)
		{ ModeChange(MODE.REQUEST_LIST_API_INIT); }
		else if (m_IsCharaList)
		{ ModeChange(MODE.CHARA_LIST_API_INIT); }
		else
		{ ModeChange(MODE.COMMON_UI_INIT); }
	}


	// ----------------------------------------
	// REQUEST_LIST_API_INIT.

	private void Do_REQUEST_LIST_API_INIT()
	{
		m_BaseDebug.Log("Do_REQUEST_LIST_API_INIT API");

		// オススメミッション
		RequestProxy.List();

		m_ErrorRecoveryMode = MODE.REQUEST_LIST_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.REQUEST_LIST_API_LOOP);
	}


	// ----------------------------------------
	// REQUEST_LIST_API_LOOP.

	private void Do_REQUEST_LIST_API_LOOP()
	{
		if (false == RequestProxy.m_List.m_callback_task_finish)
		{ return; }

		if (RequestProxy.m_List.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(RequestProxy.m_List.GetErrorCode());
			return;
		}


		SA.m_APILoadingCtrl.CloseRq();

		// m_IsCharaList comes from the notice scan in Do_NOTICE_LIST_API_LOOP.
		if (m_IsCharaList)
		{ ModeChange(MODE.CHARA_LIST_API_INIT); }
		else
		{ ModeChange(MODE.COMMON_UI_INIT); }
	}

	// ----------------------------------------
	// CHARA_LIST_API_INIT.

	private void Do_CHARA_LIST_API_INIT()
	{
		m_BaseDebug.Log("Do_REQUEST_LIST_API_INIT API");

		// 所持キャラ一覧
		CharaProxy.List();

		m_ErrorRecoveryMode = MODE.CHARA_LIST_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.CHARA_LIST_API_LOOP);
	}


	// ----------------------------------------
	// CHARA_LIST_API_LOOP.

	private void Do_CHARA_LIST_API_LOOP()
	{
		if (false == CharaProxy.m_List.m_callback_task_finish)
		{ return; }

		if (CharaProxy.m_List.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(CharaProxy.m_List.GetErrorCode());
			return;
		}

		SA.m_APILoadingCtrl.CloseRq();

		ModeChange(MODE.COMMON_UI_INIT);
	}

	// ----------------------------------------
	// NOTICE_DETAIL_API_INIT.

	private void Do_NOTICE_DETAIL_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_LIST_API_INIT API");

		NewsboxProxy.NoticeDetailCall(SelectedNoticeVO);

		// On a detail failure, the error dialog returns to input instead of retrying.
		m_ErrorRecoveryMode = MODE.CLICK_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.NOTICE_DETAIL_API_LOOP);
	}


	// ----------------------------------------
	// NOTICE_DETAIL_API_LOOP.

	private void Do_NOTICE_DETAIL_API_LOOP()
	{
		if (false == NewsboxProxy.NoticeDetailProxy.m_callback_task_finish)
		{ return; }

		if (NewsboxProxy.NoticeDetailProxy.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(NewsboxProxy.NoticeDetailProxy.GetErrorCode());
			return;
		}

		SA.m_APILoadingCtrl.CloseRq();

		// The unread count is recomputed from local data once the detail has loaded.
		SVO.user_data.news_cnt = SVO.m_NewsVO.GetCountByUnread();

		_openDetailDialog();

		ModeChange(MODE.CLICK_INIT);
	}


	// ----------------------------------------
	// NOTICE_READ_API_INIT.

	private void Do_NOTICE_READ_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_READ_API_INIT API");

		NewsboxProxy.NoticeReadCall(new long[] { SelectedNoticeVO.notice_id });

		m_ErrorRecoveryMode = MODE.NOTICE_READ_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.NOTICE_READ_API_LOOP);
	}

	// ----------------------------------------
	// NOTICE_READ_API_LOOP.

	private void Do_NOTICE_READ_API_LOOP()
	{
		if (false == NewsboxProxy.NoticeReadProxy.m_callback_task_finish)
		{ return; }

		if (NewsboxProxy.NoticeReadProxy.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(NewsboxProxy.NoticeReadProxy.GetErrorCode());
			return;
		}
		
		// ADMIN notices fetch their detail and FOLLOW notices fetch the user's data before the
		// dialog opens; the other categories open it at once. The loading overlay stays up for the
		// first two, and the next API's loop step closes it.
		if (SelectedNoticeVO.NoticeCategory == eNoticeCategory.ADMIN)
		{
			ModeChange(MODE.NOTICE_DETAIL_API_INIT);
		}
		else if (SelectedNoticeVO.NoticeCategory == eNoticeCategory.FOLLOW)
		{
			// フォローは個人情報が必要
			ModeChange(MODE.NOTICE_GET_USER_DATA_API_INIT);
		}
		else
		{
			SA.m_APILoadingCtrl.CloseRq();


			// APIが無い場合はクライアント更新
			SelectedNoticeVO.read_time = TimeUtil.GetNowUnixTimeStamp();
			SVO.user_data.news_cnt = SVO.m_NewsVO.GetCountByUnread();
			_openDetailDialog();

			ModeChange(MODE.CLICK_INIT);
		}
	}


	// ----------------------------------------
	// ALL_READ_CONFIRM_DIALOG_INIT.

	private void Do_ALL_READ_CONFIRM_DIALOG_INIT()
	{
		_openConfirmDialog();

		ModeChange(MODE.ALL_READ_CONFIRM_DIALOG_LOOP);
	}

	// ----------------------------------------
	// ALL_READ_CONFIRM_DIALOG_LOOP.

	private void Do_ALL_READ_CONFIRM_DIALOG_LOOP()
	{
		// Waits until the confirmation dialog is open before reopening input, so that its Yes/No
		// handlers can pass the lock check.
		if (false == m_NoticeDetailDialogCtrl.IsOpen())
		{ return; }

		ModeChange(MODE.CLICK_INIT);
	}

	// ----------------------------------------
	// ALL_READ_CONFIRM_DIALOG_CLOSE_INIT.

	private void Do_ALL_READ_CONFIRM_DIALOG_CLOSE_INIT()
	{
		m_NoticeDetailDialogCtrl.CloseRq();

		ModeChange(MODE.ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP);
	}
	// ----------------------------------------
	// ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP.

	private void Do_ALL_READ_CONFIRM_DIALOG_CLOSE_LOOP()
	{
		// Waits for the dialog to close fully; No returns to input and Yes sends the read-all API.
		if (false == m_NoticeDetailDialogCtrl.IsClose())
		{ return; }

		if (m_IsConfirmDialogNo)
		{ ModeChange(MODE.CLICK_INIT); }
		else
		{ ModeChange(MODE.NOTICE_READ_ALL_API_INIT); }
	}


	// ----------------------------------------
	// NOTICE_READ_ALL_API_INIT.

	private void Do_NOTICE_READ_ALL_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_READ_ALL_API_INIT API");

		NewsboxProxy.NoticeReadAllCall();

		m_ErrorRecoveryMode = MODE.NOTICE_READ_ALL_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.NOTICE_READ_ALL_API_LOOP);
	}


	// ----------------------------------------
	// NOTICE_READ_ALL_API_LOOP.

	private void Do_NOTICE_READ_ALL_API_LOOP()
	{
		if (false == NewsboxProxy.NoticeReadAllProxy.m_callback_task_finish)
		{ return; }

		if (NewsboxProxy.NoticeReadAllProxy.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(NewsboxProxy.NoticeReadAllProxy.GetErrorCode());
			return;
		}

		SA.m_APILoadingCtrl.CloseRq();

		// APIが無い場合はクライアント更新
		foreach (NoticeVO tempNoticeVO in SVO.m_NewsVO.notice_list)
		{
			tempNoticeVO.read_time = TimeUtil.GetNowUnixTimeStamp();
		}
		// When isAllRead was set by the Yes handler, the count is forced to 0 instead of being
		// recounted.
		SVO.user_data.news_cnt = m_NoticePageUICtrl.isAllRead ? 0 : SVO.m_NewsVO.GetCountByUnread();

		// 未読件数を元に未読一括ボタンの表示を更新
		m_NoticePageUICtrl.ChangeAllReadButtonSprite();
		m_NoticePageUICtrl.UpdateList(SVO.m_NewsVO, CurrentPageNumber);
		// The new-notice marks are reset only when isAllRead is set.
		if (m_NoticePageUICtrl.isAllRead)
		{
			m_NoticePageUICtrl.ResetNewNoticeDisplay();
		}

		ModeChange(MODE.ALL_READ_CHANGE_ANIM_INIT);
	}

	// ----------------------------------------
	// ALL_READ_CHANGE_ANIM_INIT.

	private void Do_READ_ALL_CHANGE_ANIM_INIT()
	{
		// The read-all animation steps pass straight through, taking one frame each before input
		// reopens.
		ModeChange(MODE.ALL_READ_CHANGE_ANIM_LOOP);
	}

	// ----------------------------------------
	// ALL_READ_CHANGE_ANIM_LOOP.

	private void Do_READ_ALL_CHANGE_ANIM_LOOP()
	{
		ModeChange(MODE.CLICK_INIT);
	}


	// ----------------------------------------
	// NOTICE_DELETE_API_INIT.

	private void Do_NOTICE_DELETE_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_DELETE_API_INIT API");

		NewsboxProxy.NoticeDeleteCall(new long[] { SelectedNoticeVO.notice_id });

		m_ErrorRecoveryMode = MODE.NOTICE_DELETE_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.NOTICE_DELETE_API_LOOP);
	}

	// ----------------------------------------
	// NOTICE_DELETE_API_LOOP.

	private void Do_NOTICE_DELETE_API_LOOP()
	{
		if (false == NewsboxProxy.NoticeDeleteProxy.m_callback_task_finish)
		{ return; }

		if (NewsboxProxy.NoticeDeleteProxy.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(NewsboxProxy.NoticeDeleteProxy.GetErrorCode());
			return;
		}

		SA.m_APILoadingCtrl.CloseRq();


		// The selected notice is kept before the selected entry is cleared, so the local delete
		// below still has it.
		NoticeVO deletedNoticeVO = SelectedNoticeVO;
		// The entry is cleared because the deleted notice's row no longer exists after UpdateList.
		m_SelectedNoticeContentCtrl = null;

		// If the local delete fails, the whole chain restarts from the list API, including the
		// request list, character list and UI build.
		if (SVO.m_NewsVO.DeleteNotice(deletedNoticeVO))
		{
			// APIが無い場合はクライアント更新
			SVO.user_data.news_cnt = SVO.m_NewsVO.GetCountByUnread();

			m_NoticePageUICtrl.UpdateList(SVO.m_NewsVO, CurrentPageNumber);

			ModeChange(MODE.CLICK_INIT);
		}
		else
		{
			// listAPIの状態と齟齬があったため
			ModeChange(MODE.NOTICE_LIST_API_INIT);
		}
	}

	// ----------------------------------------
	// NOTICE_DELETE_ALL_API_INIT.

	private void Do_NOTICE_DELETE_ALL_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_DELETE_ALL_API_INIT API");

		NewsboxProxy.NoticeDeleteAllCall();

		m_ErrorRecoveryMode = MODE.NOTICE_DELETE_ALL_API_INIT;

		SA.m_APILoadingCtrl.OpenRq();

		ModeChange(MODE.NOTICE_DELETE_ALL_API_LOOP);
	}

	// ----------------------------------------
	// NOTICE_DELETE_ALL_API_LOOP.

	private void Do_NOTICE_DELETE_ALL_API_LOOP()
	{
		if (false == NewsboxProxy.NoticeDeleteAllProxy.m_callback_task_finish)
		{ return; }

		if (NewsboxProxy.NoticeDeleteAllProxy.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(NewsboxProxy.NoticeDeleteAllProxy.GetErrorCode());
			return;
		}

		SA.m_APILoadingCtrl.CloseRq();

		// Every notice is removed, so no selection can remain.
		m_SelectedNoticeContentCtrl = null;

		// The local list is emptied to match the server, then the unread count and the list
		// display are refreshed from it.
		SVO.m_NewsVO.DeleteAllNotice();
		SVO.user_data.news_cnt = SVO.m_NewsVO.GetCountByUnread();
		m_NoticePageUICtrl.UpdateList(SVO.m_NewsVO, CurrentPageNumber);

		ModeChange(MODE.CLICK_INIT);
	}


	// ----------------------------------------
	// NOTICE_GET_USER_DATA_API_INIT.

	private void Do_NOTICE_GET_USER_DATA_API_INIT()
	{
		m_BaseDebug.Log("Do_NOTICE_DELETE_ALL_API_INIT API");

		long id = 0;

		// The second notice_info entry must parse as a long user id; if it does not, no API is
		// sent and input returns.
		if (long.TryParse(SelectedNoticeVO.notice_info[1], out id))
		{
			MemberProxy.GetFriendData(id);

			m_ErrorRecoveryMode = MODE.NOTICE_GET_USER_DATA_API_INIT;

			SA.m_APILoadingCtrl.OpenRq();

			ModeChange(MODE.NOTICE_GET_USER_DATA_API_LOOP);
		}
		// 来ないハズ
		else
		{
			// 抜ける
			ModeChange(MODE.CLICK_INIT);
		}
	}

	// ----------------------------------------
	// NOTICE_GET_USER_DATA_API_LOOP.

	private void Do_NOTICE_GET_USER_DATA_API_LOOP()
	{
		if (false == MemberProxy.m_GetFriendData.m_callback_task_finish)
		{ return; }

		if (MemberProxy.m_GetFriendData.GetStatusCode() == 1)
		{
			SA.m_APILoadingCtrl.CloseRq();
			HandleError(MemberProxy.m_GetFriendData.GetErrorCode());
			return;
		}

		SA.m_APILoadingCtrl.CloseRq();

		// APIが無い場合はクライアント更新
		SelectedNoticeVO.read_time = TimeUtil.GetNowUnixTimeStamp();
		SVO.user_data.news_cnt = SVO.m_NewsVO.GetCountByUnread();
		_openDetailDialog();

		ModeChange(MODE.CLICK_INIT);
	}

	// ============================================================
	// フロー処理
	private void _initNoticeList()
	{
		// 呼び出した時には消してまた作る
		_createNoticeList();

		// The open animation is restarted from time 0 for every rebuild.
		m_CurrentTime = 0f;
		// 開きながら表示更新
		// 開き方向を計算
		if (m_IsRightSlide)
		{
			m_NoticePageUICtrl.RightOpenReq();
		}
		else
		{
			m_NoticePageUICtrl.OpenReq();
		}
		// Reset so that later opens use OpenReq unless a list close sets it again.
		m_IsRightSlide = false;

		ModeChange(MODE.NOTICE_LIST_OPEN_LOOP);
	}

	private void _createNoticeList()
	{
		// 先にセットして、表示順でListにアイテムを作る
		m_NoticePageUICtrl.UpdateList(SVO.m_NewsVO, CurrentPageNumber);

		// ボタンのセットは、作られたリストに対して行うので、先に表示してから中身のコールバックのセットを行う
		m_NoticePageUICtrl.SetOnStartButtonClickCallback(OnNoticeClickCallback);
	}

	private void _openDetailDialog()
	{
		// ダイアログにお知らせ情報を渡して開く
		m_NoticeDetailDialogCtrl.SetDisplay(SelectedNoticeVO);

		m_NoticeDetailDialogCtrl.OpenRq();
	}

	private void _openConfirmDialog()
	{
		// ダイアログにお知らせ情報を渡して開く
		m_NoticeDetailDialogCtrl.SetDisplayAllReadConfirm();

		// Replaces the detail callbacks with the Yes/No confirmation handlers; the third argument
		// is true here and false in _SetDetailDialog.
		m_NoticeDetailDialogCtrl.Init(OnClickAllReadConfirmYes, OnClickAllReadConfirmNo, true);

		m_NoticeDetailDialogCtrl.OpenRq();
	}
}
