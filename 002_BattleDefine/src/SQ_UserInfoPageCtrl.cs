/*
 * Runs the user profile screen as a state machine that advances once per frame. Start decides
 * whether the scene is additive or standalone and registers the back-key handler. Update then
 * moves START → OPEN_INIT → OPEN_LOOP → CLICK_INIT, and from there the button handlers choose the
 * next mode. Each server action is split in two: an INIT mode stores the awaited proxy in
 * m_CallingProxy and starts the call, and a LOOP mode polls IsApiFinished every frame before it
 * uses the result. Handlers that start work set m_ClickLock, and only CLICK_INIT clears it, so
 * taps are ignored until the machine is idle again. The screen is left either by handing
 * m_NeedRefresh to the caller's callback or by loading another scene once the loading view is
 * open.
 */
using System;
using UnityEngine;

/// <summary>
/// ユーザー情報画面（UserInfoシーン）のコントローラ
/// 自分または他ユーザー（SVO.m_TargetUserId）のプロフィールを表示し、
/// 戦績ボタンで詳細ページ（戦績）を開き、他ユーザーならフォロー・ブロックとその解除、
/// 自分ならユーザー名・自己紹介文の変更、愛刀・護刀の設定（キャラ一覧・キャラ詳細へ）と称号一覧への移動ができる。
/// 加算シーンとして開かれた時は、戻る操作をSetBackKeyCallbackのコールバックに渡し、
/// 閉じるのは呼び出し元（呼び出し元がシーンを破棄する）。
/// 単独のシーンとして開かれた時（メニュー・称号一覧から）は、ヘッダーを持ち、戻るでマイページへ行く。
/// </summary>
public class SQ_UserInfoPageCtrl : MonoBehaviour
{
	/// <summary>
	/// モード
	/// </summary>
	public enum MODE
	{
		NONE,
		START,
		OPEN_INIT,
		OPEN_LOOP,
		CLICK_INIT,
		CLICK_LOOP,
		FOLLOW_API_INIT,		// フォロー・ブロックとその解除
		FOLLOW_API_LOOP,
		SET_NAME_API_INIT,		// ユーザー名の変更
		SET_NAME_API_LOOP,
		SET_PROFILE_API_INIT,	// 自己紹介文の変更
		SET_PROFILE_API_LOOP,
		RECORD_API_INIT,		// 戦績（詳細ページを開く）
		RECORD_API_LOOP,
		BACK_KEY_INIT,			// 戻る
		CLOSE_INIT,				// 閉じる（加算シーン）
		CLOSE_LOOP,
		TO_OTHER_SQ_INIT,		// 別のシーンへ
		TO_OTHER_SQ_LOOP,
		ERROR_DIALOG_WAIT,
		FINISH,
	}

	[SerializeField]
	private UserInfoPageDialog m_UserInfoPageDialog = null;

	private MODE						m_Mode = MODE.NONE;
	/// <summary>
	/// Copied from SVO.m_TargetUserId in START, before any API call reads it.
	/// </summary>
	private long						m_TargetUserId = 0;
	/// <summary>
	/// Gates the handlers: follow and block work only when false, while name, profile and favorite
	/// changes work only when true.
	/// </summary>
	private bool						m_IsMyself = false;
	private bool						m_IsAdditive = false;		// 加算シーンか
	private bool						m_IsAwardListToBackKey = false;	// 称号一覧から戻ってきたか
	/// <summary>
	/// Starts locked, so no button does anything until the first CLICK_INIT, which comes after the
	/// opening animation and the award icon load.
	/// </summary>
	private bool						m_ClickLock = true;
	private bool						m_NeedRefresh = false;		// フォローの状態を変えたか
	private Action<bool>				m_BackKeyCallback = null;	// 加算シーンの時の戻る
	/// <summary>
	/// Written by OnFollowButton and read twice: CallFollowApi uses it to pick the call, and
	/// FOLLOW_API_LOOP uses it to update the buttons.
	/// </summary>
	private UserInfoPageDialog.FollowAction	m_FollowAction;
	/// <summary>
	/// Must be set before any *_API_LOOP mode is entered, because IsApiFinished reads it without a
	/// null check.
	/// </summary>
	private BaseProxy					m_CallingProxy = null;		// 待っているAPI
	private SQManager.SQ				m_JumpSQ = SQManager.SQ.MY_PAGE;
	/// <summary>
	/// Set by Record's callback. RECORD_API_LOOP shows whatever this holds once the proxy reports
	/// that it has finished.
	/// </summary>
	private MemberRecordVO				m_MemberRecordVO = null;

	/// <summary>インスタンス</summary>
	public static SQ_UserInfoPageCtrl Instance { get; private set; }

	void Awake()
	{
		// Set in Awake, so other code can reach this screen before Start runs.
		Instance = this;
	}

	void Start()
	{
		// Kept in a field because OnDestroy needs it later to decide whether to reset the shared
		// SVO flag.
		m_IsAdditive = SVO.m_IsSceneAdditive;
		if (!m_IsAdditive)
		{
			// A standalone scene clears every earlier back-key handler, while an additive scene
			// stacks its handler on top of the caller's.
			SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
		}
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnBackKey);
		// 称号一覧から戻ってきた時は詳細ページで開く
		m_IsAwardListToBackKey = SVO.m_IsAwardListToBackKey;
		// Cleared at once, so the next time this screen opens, by any route, it starts on the
		// basic info page.
		SVO.m_IsAwardListToBackKey = false;
		ModeChange(MODE.START);
	}

	/// <summary>
	/// 積んだ戻るのコールバックを降ろす（加算シーンはCLOSE_INITを通らずに破棄されることもある）
	/// </summary>
	void OnDestroy()
	{
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
		// Undoes the reparenting that SetUpHeader does on the shared header.
		SA.m_HeaderCtrl.ResetParent();
		if (m_IsAdditive)
		{
			// Only the additive instance resets the shared flag, so the next scene to load is not
			// treated as additive.
			SVO.m_IsSceneAdditive = false;
		}
		// Cleared only if it still points here, so a newer instance set by a later Awake is kept.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// 戻る操作のコールバック設定（加算シーンの時。引数はフォローの状態を変えたか）
	/// </summary>
	public void SetBackKeyCallback(Action<bool> a_Callback)
	{
		// A non-null callback sends BACK_KEY_INIT down the additive path. Without one, pressing
		// back loads My Page.
		m_BackKeyCallback = a_Callback;
	}

	/// <summary>
	/// モード変更
	/// </summary>
	public void ModeChange(MODE a_Mode)
	{
		m_Mode = a_Mode;
		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(a_Mode.ToString());
		}
	}

	void Update()
	{
		switch (m_Mode)
		{
			case MODE.START:
				m_TargetUserId = SVO.m_TargetUserId;
				// Example: a target of 0, or a target equal to SVO.user_data.user_id, both show
				// the user's own profile with the editing buttons.
				m_IsMyself = m_TargetUserId == 0 || m_TargetUserId == SVO.user_data.user_id;
				SetUpHeader();
				SetUpButtons();
				ModeChange(MODE.OPEN_INIT);
				break;

			case MODE.OPEN_INIT:
				// For the own profile, -1 is passed in place of a user id and the profile text
				// comes from user_data; otherwise the target id and friend_data are used.
				m_UserInfoPageDialog.Create(
					m_IsMyself ? -1 : m_TargetUserId,
					m_IsMyself ? SVO.user_data.user_profile : SVO.friend_data.user_profile,
					null,
					SVO.m_EnableFollowAndBlock);
				// 愛刀・護刀の枠はCreateで作られる
				m_UserInfoPageDialog.FavoritePage.SetOnPointerClickCallback((index) => OnFavorite(SVO.user_data.favorite.GetCharaVO(index, false)));
				// Only this callback sets IsFinishAwardIconLoad, and OPEN_LOOP waits for that
				// flag.
				m_UserInfoPageDialog.MakeAwardIcon(m_IsMyself ? SVO.user_data.award_id : SVO.friend_data.award_id, (sprite, awardId) =>
				{
					m_UserInfoPageDialog.AwardIconImage.sprite = sprite;
					m_UserInfoPageDialog.IsFinishAwardIconLoad = true;
				});
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				// When returning from the award list, the basic page is skipped. The record fetch
				// runs instead, and RECORD_API_LOOP opens the detail page and then comes back
				// through OPEN_LOOP.
				if (m_IsAwardListToBackKey)
				{
					ModeChange(MODE.RECORD_API_INIT);
					break;
				}
				m_UserInfoPageDialog.InfoUIOpenRq();
				ModeChange(MODE.OPEN_LOOP);
				break;

			case MODE.OPEN_LOOP:
				// Both the open animation and the award icon load must be done before input is
				// unlocked.
				if (m_UserInfoPageDialog.IsAnimation || !m_UserInfoPageDialog.IsFinishAwardIconLoad) break;
				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.CLICK_INIT:
				m_ClickLock = false;
				ModeChange(MODE.CLICK_LOOP);
				break;

			case MODE.CLICK_LOOP:
				break;

			case MODE.FOLLOW_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// CallFollowApi sets m_CallingProxy, which FOLLOW_API_LOOP then polls.
				CallFollowApi();
				ModeChange(MODE.FOLLOW_API_LOOP);
				break;

			case MODE.FOLLOW_API_LOOP:
				if (!IsApiFinished()) break;
				// Reached only on success. On failure, IsApiFinished has already switched to
				// ERROR_DIALOG_WAIT.
				m_UserInfoPageDialog.SetFollowState(m_FollowAction);
				m_NeedRefresh = true;
				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.SET_NAME_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				m_CallingProxy = MemberProxy.m_SetName;
				MemberProxy.SetName(m_UserInfoPageDialog.GetInputtedUserName());
				ModeChange(MODE.SET_NAME_API_LOOP);
				break;

			case MODE.SET_NAME_API_LOOP:
				if (!IsApiFinished()) break;
				// Shows the name stored in user_data rather than the typed text, so the label
				// shows the value as it is after the call.
				m_UserInfoPageDialog.SetUsername(SVO.user_data.user_name);
				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.SET_PROFILE_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				m_CallingProxy = MemberProxy.m_SetProfile;
				MemberProxy.SetProfile(m_UserInfoPageDialog.GetInputtedProfile());
				ModeChange(MODE.SET_PROFILE_API_LOOP);
				break;

			case MODE.SET_PROFILE_API_LOOP:
				if (!IsApiFinished()) break;
				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.RECORD_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				m_CallingProxy = MemberProxy.m_Record;
				// The own record uses user_data.user_id, because m_TargetUserId can be 0 for the
				// own page.
				MemberProxy.Record(m_IsMyself ? SVO.user_data.user_id : m_TargetUserId, (vo) => { m_MemberRecordVO = vo; });
				ModeChange(MODE.RECORD_API_LOOP);
				break;

			case MODE.RECORD_API_LOOP:
				if (!IsApiFinished()) break;
				m_UserInfoPageDialog.ShowMemberRecordData(m_MemberRecordVO);
				m_UserInfoPageDialog.InfoDetailUIOpenRq();
				ModeChange(MODE.OPEN_LOOP);
				break;

			case MODE.BACK_KEY_INIT:
				m_ClickLock = true;
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
				if (m_BackKeyCallback != null)
				{
					// 加算シーン：呼び出し元が閉じる
					ModeChange(MODE.CLICK_LOOP);
					// The mode is set before the callback runs and the lock stays on, so this
					// screen takes no further input while the caller closes it.
					m_BackKeyCallback(m_NeedRefresh);
				}
				else
				{
					m_JumpSQ = SQManager.SQ.MY_PAGE;
					ModeChange(MODE.TO_OTHER_SQ_INIT);
				}
				break;

			case MODE.CLOSE_INIT:
				m_ClickLock = true;
				// Removes the handler that Start pushed.
				SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
				ModeChange(MODE.CLOSE_LOOP);
				break;

			case MODE.CLOSE_LOOP:
				ModeChange(MODE.FINISH);
				break;

			case MODE.TO_OTHER_SQ_INIT:
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.TO_OTHER_SQ_LOOP);
				break;

			case MODE.TO_OTHER_SQ_LOOP:
				// Waits until the loading view is fully open before the scene switch starts, so
				// the switch stays hidden.
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;
				SA.m_SQManager.LoadAsync(m_JumpSQ);
				ModeChange(MODE.FINISH);
				break;
		}
	}

	/// <summary>
	/// ヘッダー（加算シーンの時も親と戻るはこの画面が持ち、閉じた後に呼び出し元が戻す）
	/// </summary>
	private void SetUpHeader()
	{
		if (SVO.m_IsSceneAdditive)
		{
			// In the additive case the header is reparented and its common objects are hidden, but
			// no title or menu callback is set.
			SA.m_HeaderCtrl.SetParent(m_UserInfoPageDialog.transform);
			SA.m_HeaderCtrl.SetActiveCommonObject(false);
			SA.m_HeaderCtrl.SetCallbackReturnButton(OnBackKey);
			return;
		}
		// 称号一覧と同じくヘッダーをこの画面に付ける
		SA.m_HeaderCtrl.SetActiveUiObject(true);
		SA.m_HeaderCtrl.SetActiveBgObject(true);
		SA.m_HeaderCtrl.SetActiveCommonObject(true);
		SA.m_HeaderCtrl.SetParent(m_UserInfoPageDialog.transform);
		SA.m_HeaderCtrl.Init(true, true);
		SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("USER_INFO_TITLE"));
		SA.m_HeaderCtrl.SetCallbackReturnButton(OnBackKey);
		SA.m_HeaderCtrl.SetCallbackMenuButton(OnMenuButton);
		SA.m_HeaderCtrl.OpenRq();
	}

	/// <summary>
	/// ボタンのコールバック
	/// </summary>
	private void SetUpButtons()
	{
		// Wired once in START, before Create runs in OPEN_INIT. Each handler checks the lock and
		// whether the page is the user's own.
		m_UserInfoPageDialog.followButton.SetOnPointerClickCallback(() => OnFollowButton(UserInfoPageDialog.FollowAction.Follow));
		m_UserInfoPageDialog.unFollowButton.SetOnPointerClickCallback(() => OnFollowButton(UserInfoPageDialog.FollowAction.Unfollow));
		m_UserInfoPageDialog.blockButton.SetOnPointerClickCallback(() => OnFollowButton(UserInfoPageDialog.FollowAction.Block));
		m_UserInfoPageDialog.unBlockButton.SetOnPointerClickCallback(() => OnFollowButton(UserInfoPageDialog.FollowAction.Unblock));
		m_UserInfoPageDialog.userNameChangeButton.SetOnPointerClickCallback(OnUserNameChangeButton);
		m_UserInfoPageDialog.AwardListButton.SetOnPointerClickCallback(OnAwardListButton);
		m_UserInfoPageDialog.RecordButton.SetOnPointerClickCallback(OnRecordButton);
		m_UserInfoPageDialog.profileChangeButton.SetOnPointerClickCallback(OnProfileChangeButton);
		// Passing null sends the user to the character list instead of a character's detail page.
		m_UserInfoPageDialog.SetMainFavoriteButton.SetOnPointerClickCallback(() => OnFavorite(null));
	}

	private void OnMenuButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		SA.m_CommonMenuCtrl.OpenRq();
	}

	private void OnBackKey()
	{
		if (m_ClickLock)
		{
			return;
		}
		ModeChange(MODE.BACK_KEY_INIT);
	}

	private void OnFollowButton(UserInfoPageDialog.FollowAction a_Action)
	{
		if (m_ClickLock || m_IsMyself)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_FollowAction = a_Action;
		ModeChange(MODE.FOLLOW_API_INIT);
	}

	private void OnUserNameChangeButton()
	{
		if (m_ClickLock || !m_IsMyself)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		// The lock is taken only inside the submit callback, and only if the name changed, so an
		// unchanged submit leaves the screen usable.
		m_UserInfoPageDialog.ActivateUserNameInputField(() =>
		{
			// 変わっていなければ送らない
			if (m_UserInfoPageDialog.GetInputtedUserName() == SVO.user_data.user_name)
			{
				return;
			}
			m_ClickLock = true;
			ModeChange(MODE.SET_NAME_API_INIT);
		});
	}

	/// <summary>
	/// 戦績：詳細ページを開く（詳細ページならユーザー情報ページへ戻る）
	/// </summary>
	private void OnRecordButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		// The same button toggles between pages. On the detail page it returns to the basic page
		// without an API call.
		if (m_UserInfoPageDialog.IsUserInfoDetail)
		{
			m_UserInfoPageDialog.InfoUIOpenRq();
			ModeChange(MODE.OPEN_LOOP);
			return;
		}
		ModeChange(MODE.RECORD_API_INIT);
	}

	private void OnProfileChangeButton()
	{
		if (m_ClickLock || !m_IsMyself)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_UserInfoPageDialog.ActivateProfileInputField(() =>
		{
			// 変わっていなければ送らない
			if (m_UserInfoPageDialog.GetInputtedProfile() == SVO.user_data.user_profile)
			{
				return;
			}
			m_ClickLock = true;
			ModeChange(MODE.SET_PROFILE_API_INIT);
		});
	}

	/// <summary>
	/// 愛刀・護刀の設定（自分だけ）：キャラのいる枠はそのキャラ詳細へ（愛刀・護刀の設定と解除はそこでする）、
	/// 愛刀設定ボタンと空いている枠はキャラ一覧へ
	/// </summary>
	private void OnFavorite(CharaVO a_Chara)
	{
		if (m_ClickLock || !m_IsMyself)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_JumpSQ = SQManager.SQ.CHARACTER_LIST;
		// Example: tapping an occupied slot goes to CHARACTER_INFO with that character in
		// SVO.on_view_chara, while an empty slot stays on CHARACTER_LIST.
		if (a_Chara != null)
		{
			SVO.on_view_chara = a_Chara;
			SVO.m_CharacterInfoType = CharacterInfoType.Normal;
			m_JumpSQ = SQManager.SQ.CHARACTER_INFO;
		}
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	private void OnAwardListButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_JumpSQ = SQManager.SQ.AWARD_LIST;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	/// <summary>
	/// フォロー・ブロックとその解除のAPI
	/// </summary>
	private void CallFollowApi()
	{
		switch (m_FollowAction)
		{
			case UserInfoPageDialog.FollowAction.Follow:
				m_CallingProxy = FollowProxy.m_Follow;
				// SVO.m_FollowBy is kept as an int and cast to the proxy's enum here.
				FollowProxy.Follow(m_TargetUserId, (FollowProxy.FollowBy)SVO.m_FollowBy);
				break;
			case UserInfoPageDialog.FollowAction.Unfollow:
				m_CallingProxy = FollowProxy.m_Unfollow;
				FollowProxy.Unfollow_Call(m_TargetUserId);
				break;
			case UserInfoPageDialog.FollowAction.Block:
				m_CallingProxy = FollowProxy.m_Block;
				FollowProxy.Block_Call(m_TargetUserId);
				break;
			case UserInfoPageDialog.FollowAction.Unblock:
				m_CallingProxy = FollowProxy.m_Unblock;
				FollowProxy.Unblock_Call(m_TargetUserId);
				break;
		}
	}

	/// <summary>
	/// 待っているAPIが成功で終わったか（失敗ならエラーダイアログを出して操作待ちに戻る）
	/// </summary>
	private bool IsApiFinished()
	{
		// Returns false on every frame until the proxy marks its callback as finished.
		if (!m_CallingProxy.m_callback_task_finish)
		{
			return false;
		}
		SA.m_APILoadingCtrl.CloseRq();
		// On error this returns false after changing the mode, so the LOOP case that called it is
		// not entered again.
		if (m_CallingProxy.GetStatusCode() == (int)APIDefine.ApiDefine_Error_kindOf.error)
		{
			ModeChange(MODE.ERROR_DIALOG_WAIT);
			SA.m_APIErrorDialogCtrl.OpenErrorDialog(m_CallingProxy.GetErrorCode(), (errorType) =>
			{
				ModeChange(MODE.CLICK_INIT);
			});
			return false;
		}
		return true;
	}
}
