/*
 * Runs the new-player onboarding as a state machine that advances once per frame. Update switches
 * on m_Mode: an INIT mode starts one piece of work (opens a dialog, sends a request, loads a
 * scene) and moves to a LOOP mode, which either polls for completion or does nothing until a
 * callback calls ModeChange. The step reached is stored server-side in tutorial_progress[8001]. It
 * selects the entry mode, and each finished step saves the next value through
 * TUTORIAL_PROGRESS_API_INIT/LOOP, which then branches on that value. Failures go through
 * HandleError, which either re-enters a recovery mode or returns to the title. The flow ends by
 * loading the next tutorial scene or DATA_LOAD.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SQ_NewPlayerCtrl : MonoBehaviour
{
	/// <summary>
	/// Played in CHECK_STATUS_INIT and again in SOUND_FILE_CHECK_INIT.
	/// </summary>
	private const string BGM_NAME = "bgm000001";

	private const string COPY_STREAMING_ASSET_DIRECTORY = "Tutorial/";

	private const string ASSET_LIST_JSON_FILE_DIRECTORY_PATH = "ArcList";

	private const string COPY_STREAMING_ASSET_LIST_FILE_NAME = "CopyFileList.json";

	/// <summary>
	/// Read by Update every frame; assign it through ModeChange so the scene manager's mode name
	/// stays in step.
	/// </summary>
	[SerializeField]
	public MODE m_Mode;

	/// <summary>
	/// Target of CLOSE_WAIT; set only in TUTORIAL_PROGRESS_API_LOOP just before entering
	/// CLOSE_WAIT.
	/// </summary>
	private MODE m_CloseCompMode;

	[SerializeField]
	private InputUserNameDialogCtrl m_InputUserNameDialogCtrl;

	[SerializeField]
	private TermsOfServiceDialogCtrl m_TermsOfServiceDialogCtrl;

	[SerializeField]
	private EmoteOnOffDialogCtrl m_EmoteOnOffDialogCtrl;

	[SerializeField]
	private GameObject m_BgLayer;

	private MoviePlayerCtrl m_MoviePlayer;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Copied from tutorial_progress[8001], then overwritten with the next step before
	/// TUTORIAL_PROGRESS_API_INIT sends it. Values below 21 mean the terms are not yet accepted,
	/// and 21 to 26 are the steps handled here.
	/// </summary>
	private int m_ProcessStatus;

	/// <summary>
	/// True unless CHECK_TUTORIAL_INIT finds the battle tutorial unfinished. CLOSE_LOOP goes to
	/// FINISH when true and to NEXT_TUTORIAL when false.
	/// </summary>
	private bool m_IsTutorialSkip = true;

	/// <summary>
	/// Filled from the "cdrf_token" entry of the LoadPlayerData response and passed to
	/// SavePlayerData. It is emptied before each load.
	/// </summary>
	private string m_SakashoSaveUserDataToken = string.Empty;

	/// <summary>
	/// Chooses the navigator's message set, and after the navigator closes decides the next mode:
	/// INTRODUCTION leads to name input, anything else to CHECK_TUTORIAL_INIT.
	/// </summary>
	private SQ_TutorialNavigatorCtrl.MESSAGE_TYPE m_NaviMessageType;

	private SQ_TutorialNavigatorCtrl m_NaviCtrl;

	/// <summary>
	/// Loaded by NEXT_TUTORIAL; set to GACHA only when the progress is 25.
	/// </summary>
	private SQManager.SQ m_NextTutorialScene = SQManager.SQ.QUEST_PAGE;

	/// <summary>
	/// Set only after progress 26 is saved. FINISH then stores 0 instead of the login month.
	/// </summary>
	private bool m_IsTutorialFinishFromBattle;

	/// <summary>
	/// Modes with no case in Update (NONE, ERROR_DIALOG_LOOP, TUTORIAL_NAVI_LOOP) leave Update idle
	/// until a callback or tap changes the mode.
	/// </summary>
	public enum MODE
	{
		NONE,
		START,
		CHECK_STATUS_INIT,
		CHECK_STATUS_LOOP,
		CLOSE_WAIT,
		LOAD_EXCEL_MASTER_INIT,
		LOAD_EXCEL_MASTER_LOOP,
		TERMS_OF_SERVICE_CONFIRM_INIT,
		TERMS_OF_SERVICE_CONFIRM_LOOP,
		TERMS_OF_SERVICE_WEBVIEW_INIT,
		TERMS_OF_SERVICE_WEBVIEW_LOOP,
		MESSAGE_NEW_PLAYER_INTRODUCTION,
		MESSAGE_BATTLE_INTRODUCTION,
		MESSAGE_GACHA_INTRODUCTION,
		INPUT_USER_NAME_INIT,
		INPUT_USER_NAME_LOOP,
		LOAD_USERDATA_TO_SAKASHO_INIT,
		LOAD_USERDATA_TO_SAKASHO_LOOP,
		SAVE_USERDATA_TO_SAKASHO_INIT,
		SAVE_USERDATA_TO_SAKASHO_LOOP,
		SET_NAME_API_INIT,
		SET_NAME_API_LOOP,
		CHECK_TUTORIAL_INIT,
		CHECK_TUTORIAL_LOOP,
		FINISH_SET_TUTORIAL_API_INIT,
		FINISH_SET_TUTORIAL_API_LOOP,
		TUTORIAL_NAVI_LOAD_INIT,
		TUTORIAL_NAVI_LOAD_LOOP,
		TUTORIAL_NAVI_OPEN_INIT,
		TUTORIAL_NAVI_OPEN_LOOP,
		TUTORIAL_NAVI_LOOP,
		TUTORIAL_NAVI_CLOSE_INIT,
		TUTORIAL_NAVI_CLOSE_LOOP,
		SOUND_FILE_CHECK_INIT,
		SOUND_FILE_CHECK_LOOP,
		ASSET_BUNDLE_LIST_RELOAD_INIT,
		ASSET_BUNDLE_LIST_RELOAD_LOOP,
		CLOSE_INIT,
		CLOSE_LOOP,
		FINISH,
		FINISH_LOOP,
		ERROR_DIALOG_LOOP,
		ERROR_FINISH,
		NEXT_TUTORIAL,
		TUTORIAL_PROGRESS_API_INIT,
		TUTORIAL_PROGRESS_API_LOOP,
		DEBUG_CHARA_LIST_API_INIT,
		DEBUG_CHARA_LIST_API_LOOP
	}

	/// <summary>
	/// Destroys the movie player object if one is held, unloads the navigator scene only if it was
	/// attached, and unloads the voice sounds.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_MoviePlayer != null)
		{
			UnityEngine.Object.Destroy(this.m_MoviePlayer.gameObject);
			this.m_MoviePlayer = null;
		}
		if (this.m_NaviCtrl != null)
		{
			SA.m_SQManager.Unload(SQManager.SQ.TUTORIAL_NAVIGATOR);
			this.m_NaviCtrl = null;
		}
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
	}

	private void Awake()
	{
		this.m_BaseDebug.on = true;
	}

	private void Start()
	{
		this.ModeChange(MODE.START);
	}

	/// <summary>
	/// The null check lets transitions work when no scene manager is present.
	/// </summary>
	private void ModeChange(MODE mode)
	{
		this.m_Mode = mode;
		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	private void Update()
	{
		switch (this.m_Mode)
		{
		case MODE.START:
			this.m_InputUserNameDialogCtrl.gameObject.SetActive(false);
			this.m_TermsOfServiceDialogCtrl.gameObject.SetActive(false);
			this.m_EmoteOnOffDialogCtrl.gameObject.SetActive(false);
			this.m_BaseDebug.Log("開始");
			// Masters and the navigator are loaded only if the battle tutorial is unfinished,
			// progress is not 99, and the previous scene was GAME_START. Otherwise
			// CHECK_STATUS_INIT is entered with no navigator attached.
			if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE) && SVO.user_data.tutorial_progress[8001] != 99 && SA.m_SQManager.PreviousSQ == SQManager.SQ.GAME_START)
			{
				this.ModeChange(MODE.LOAD_EXCEL_MASTER_INIT);
			}
			else
			{
				this.ModeChange(MODE.CHECK_STATUS_INIT);
			}
			break;
		case MODE.CLOSE_WAIT:
			// Stays here until each active dialog has finished closing and both loading overlays
			// are closed; inactive dialogs are not waited on.
			if (this.m_TermsOfServiceDialogCtrl.gameObject.GetActive() && !this.m_TermsOfServiceDialogCtrl.IsClose())
			{
				return;
			}
			if (this.m_InputUserNameDialogCtrl.gameObject.GetActive() && !this.m_InputUserNameDialogCtrl.IsClose())
			{
				return;
			}
			if (!SA.m_ChangeViewLoadingCtrl.IsClose())
			{
				return;
			}
			if (!SA.m_APILoadingCtrl.IsClose())
			{
				return;
			}
			this.ModeChange(this.m_CloseCompMode);
			break;
		case MODE.LOAD_EXCEL_MASTER_INIT:
			ExcelMasterUtil.mfLoadAll();
			this.ModeChange(MODE.LOAD_EXCEL_MASTER_LOOP);
			break;
		case MODE.LOAD_EXCEL_MASTER_LOOP:
			if (!ExcelMasterUtil.mfIsLoadAllFinish())
			{
				return;
			}
			this.ModeChange(MODE.TUTORIAL_NAVI_LOAD_INIT);
			break;
		case MODE.TUTORIAL_NAVI_LOAD_INIT:
			this.m_ProcessStatus = SVO.user_data.tutorial_progress[8001];
			// Above 24, CHECK_STATUS_INIT routes only to CHECK_TUTORIAL_INIT or CLOSE_INIT, and
			// neither shows the navigator, so loading it is skipped.
			if (this.m_ProcessStatus > 24)
			{
				this.ModeChange(MODE.CHECK_STATUS_INIT);
			}
			else
			{
				if (SA.m_TutorialManager == null)
				{
					// The manager is created under this object only if none exists. The load is
					// asynchronous, so TUTORIAL_NAVI_LOAD_LOOP waits for the manager to appear.
					ResourceUtil.LoadUIPrefab("Tutorial/TutorialManager", delegate(GameObject prefab)
					{
						PrefabHolder.InstantiatePrefabTo<TutorialManager>(prefab, base.transform);
					});
				}
				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.TUTORIAL_NAVIGATOR, null);
				this.ModeChange(MODE.TUTORIAL_NAVI_LOAD_LOOP);
			}
			break;
		case MODE.TUTORIAL_NAVI_LOAD_LOOP:
			// Waits for the manager, the navigator instance and its setup, so the calls below
			// never act on a half-built navigator.
			if (SA.m_TutorialManager != null && SQ_TutorialNavigatorCtrl.Instance != null && SQ_TutorialNavigatorCtrl.Instance.IsSetupComplete)
			{
				this.m_NaviCtrl = SQ_TutorialNavigatorCtrl.Instance;
				this.m_NaviCtrl.SetBGLayer("Default", -3);
				this.m_NaviCtrl.SetBGActive(true);
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				this.ModeChange(MODE.CHECK_STATUS_INIT);
			}
			break;
		case MODE.CHECK_STATUS_INIT:
			this.m_ProcessStatus = SVO.user_data.tutorial_progress[8001];
			// Below 21 (0 included) leads to terms; 21 to the intro step; 22 to name input; 23 to
			// the battle intro; 24, 25 and anything above 26 to CHECK_TUTORIAL_INIT; 26 to
			// CLOSE_INIT. For example, 23 saves 24, and the API loop then goes to
			// CHECK_TUTORIAL_INIT.
			if (this.m_ProcessStatus == 0 || this.m_ProcessStatus < 21)
			{
				this.m_TermsOfServiceDialogCtrl.SetPlaySe(true);
				this.ModeChange(MODE.TERMS_OF_SERVICE_CONFIRM_INIT);
			}
			else if (this.m_ProcessStatus == 21)
			{
				this.ModeChange(MODE.MESSAGE_NEW_PLAYER_INTRODUCTION);
			}
			else if (this.m_ProcessStatus == 22)
			{
				this.m_InputUserNameDialogCtrl.SetPlayOpenSe(true);
				this.ModeChange(MODE.INPUT_USER_NAME_INIT);
			}
			else if (this.m_ProcessStatus == 23)
			{
				this.ModeChange(MODE.MESSAGE_BATTLE_INTRODUCTION);
			}
			else if (this.m_ProcessStatus == 24)
			{
				this.ModeChange(MODE.CHECK_TUTORIAL_INIT);
			}
			else if (this.m_ProcessStatus == 25)
			{
				this.ModeChange(MODE.CHECK_TUTORIAL_INIT);
			}
			else if (this.m_ProcessStatus == 26)
			{
				this.ModeChange(MODE.CLOSE_INIT);
			}
			else
			{
				this.ModeChange(MODE.CHECK_TUTORIAL_INIT);
			}
			// BGM starts only on the paths that show UI here, not on those heading to
			// CHECK_TUTORIAL_INIT.
			if (this.m_Mode != MODE.CHECK_TUTORIAL_INIT)
			{
				SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, 1f, false);
			}
			break;
		case MODE.CHECK_STATUS_LOOP:
			break;
		case MODE.TERMS_OF_SERVICE_CONFIRM_INIT:
			this.m_TermsOfServiceDialogCtrl.gameObject.SetActive(true);
			// The first callback opens the web view. The second accepts: it records 21, logs the
			// tutorial-begin event to the analytics SDKs, and saves progress. The third closes the
			// dialog with its sound off and re-enters this mode to show it again.
			this.m_TermsOfServiceDialogCtrl.Init(delegate
			{
				this.ModeChange(MODE.TERMS_OF_SERVICE_WEBVIEW_INIT);
			}, delegate
			{
				this.m_TermsOfServiceDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				this.m_NaviMessageType = SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.INTRODUCTION;
				this.m_ProcessStatus = 21;
				Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventTutorialBegin);
				AdBrixRmAOS.AdBrixRm.events("Tutorial_Begin");
				AppsFlyer.trackRichEvent("Tutorial_Begin", null);
				this.ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			}, delegate
			{
				this.m_TermsOfServiceDialogCtrl.SetPlaySe(false);
				this.m_TermsOfServiceDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(1);
				this.ModeChange(MODE.TERMS_OF_SERVICE_CONFIRM_INIT);
			});
			this.m_TermsOfServiceDialogCtrl.OpenRq();
			this.ModeChange(MODE.TERMS_OF_SERVICE_CONFIRM_LOOP);
			break;
		case MODE.TERMS_OF_SERVICE_CONFIRM_LOOP:
			break;
		case MODE.TERMS_OF_SERVICE_WEBVIEW_INIT:
		{
			string url = "http://terms.example/www/policy.html";
			SA.m_WebViewCtrl.SetUrl(url);
			SA.m_WebViewCtrl.OpenRq();
			this.ModeChange(MODE.TERMS_OF_SERVICE_WEBVIEW_LOOP);
			break;
		}
		case MODE.TERMS_OF_SERVICE_WEBVIEW_LOOP:
			break;
		case MODE.MESSAGE_NEW_PLAYER_INTRODUCTION:
			// No message is shown here; progress 22 is saved, and the API loop then opens name
			// input.
			this.m_ProcessStatus = 22;
			this.ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			break;
		case MODE.MESSAGE_BATTLE_INTRODUCTION:
			// Saves 24; the API loop then goes to CHECK_TUTORIAL_INIT.
			this.m_ProcessStatus = 24;
			this.ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			break;
		case MODE.MESSAGE_GACHA_INTRODUCTION:
			// Closes the tip overlay and saves 26; the API loop then starts
			// FINISH_SET_TUTORIAL_API_INIT.
			this.m_ProcessStatus = 26;
			SA.m_TipLoadingCtrl.CloseRq();
			this.ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			break;
		case MODE.INPUT_USER_NAME_INIT:
			this.m_InputUserNameDialogCtrl.gameObject.SetActive(true);
			// With a name entered, the dialog closes and the Sakasho load starts. With no name,
			// the dialog closes, its open sound is muted, and a message leads back to this mode.
			this.m_InputUserNameDialogCtrl.Init(delegate
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(2);
				if (this.m_InputUserNameDialogCtrl.IsInputtedName())
				{
					this.m_InputUserNameDialogCtrl.CloseRq();
					this.m_NaviMessageType = SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.BATTLE_BEFORE;
					this.ModeChange(MODE.LOAD_USERDATA_TO_SAKASHO_INIT);
				}
				else
				{
					this.m_InputUserNameDialogCtrl.CloseRq();
					this.m_InputUserNameDialogCtrl.SetPlayOpenSe(false);
					this.ShowInputUserNameErrorMessage(MODE.INPUT_USER_NAME_INIT);
				}
			});
			this.m_InputUserNameDialogCtrl.OpenRq();
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			this.ModeChange(MODE.INPUT_USER_NAME_LOOP);
			break;
		case MODE.INPUT_USER_NAME_LOOP:
			break;
		case MODE.LOAD_USERDATA_TO_SAKASHO_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			this.m_SakashoSaveUserDataToken = string.Empty;
			SakashoAPIProxy.LoadPlayerData(delegate(Dictionary<string, object> response)
			{
				this.m_SakashoSaveUserDataToken = (string)response["cdrf_token"];
				this.ModeChange(MODE.SAVE_USERDATA_TO_SAKASHO_INIT);
			}, delegate(SakashoError error)
			{
				SA.m_APILoadingCtrl.CloseRq();
				this.HandleError(error.ErrorCode, MODE.LOAD_USERDATA_TO_SAKASHO_INIT);
			});
			// Parks in SAVE_USERDATA_TO_SAKASHO_LOOP, an empty case, until a callback moves on;
			// the success callback starts the save with the fetched token.
			this.ModeChange(MODE.SAVE_USERDATA_TO_SAKASHO_LOOP);
			break;
		case MODE.LOAD_USERDATA_TO_SAKASHO_LOOP:
			break;
		case MODE.SAVE_USERDATA_TO_SAKASHO_INIT:
		{
			SA.m_APILoadingCtrl.OpenRq();
			// The payload is the typed name plus the default profile text from the text master.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("player_name", this.m_InputUserNameDialogCtrl.GetInputtedUserName());
			dictionary.Add("player_profile", text_mast_Proxy.Get_string("DEFAULT_PROFILE_TEXT"));
			SakashoAPIProxy.SavePlayerData(this.m_SakashoSaveUserDataToken, dictionary, delegate(Dictionary<string, object> response)
			{
				this.ModeChange(MODE.SET_NAME_API_INIT);
			}, delegate(SakashoError error)
			{
				SA.m_APILoadingCtrl.CloseRq();
				// These two codes mean the name was rejected, so the player returns to name input.
				// Other errors retry the save with the same token.
				if (error.ErrorCode.CompareTo("PLAYER_INCLUDED_NG_WORDS") == 0 || error.ErrorCode.CompareTo("PLAYER_VALIDATION_FAILED") == 0)
				{
					this.ShowNgWordErrorMessage(MODE.INPUT_USER_NAME_INIT);
				}
				else
				{
					this.HandleError(error.ErrorCode, MODE.SAVE_USERDATA_TO_SAKASHO_INIT);
				}
			});
			this.ModeChange(MODE.SAVE_USERDATA_TO_SAKASHO_LOOP);
			break;
		}
		case MODE.SAVE_USERDATA_TO_SAKASHO_LOOP:
			break;
		case MODE.SET_NAME_API_INIT:
			// The API loading overlay opened for the save stays up until SET_NAME_API_LOOP
			// finishes.
			MemberProxy.SetName(this.m_InputUserNameDialogCtrl.GetInputtedUserName());
			this.ModeChange(MODE.SET_NAME_API_LOOP);
			break;
		case MODE.SET_NAME_API_LOOP:
			if (!MemberProxy.m_SetName.m_callback_task_finish)
			{
				return;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// Status code 1 is this code's failure check. Recovery returns to name input rather
			// than resending the same name.
			if (MemberProxy.m_SetName.GetStatusCode() == 1)
			{
				this.HandleError(MemberProxy.m_SetName.GetErrorCode(), MODE.INPUT_USER_NAME_INIT);
			}
			else
			{
				// Default character ids are stored before progress 23 is saved. The API loop then
				// shows the BATTLE_BEFORE navigator.
				this.SetDefaultCharaIds();
				this.m_ProcessStatus = 23;
				this.ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			}
			break;
		case MODE.CHECK_TUTORIAL_INIT:
			this.m_IsTutorialSkip = true;
			this.m_IsTutorialFinishFromBattle = false;
			// Example: progress 25 with the battle tutorial unfinished sets GACHA and clears the
			// skip flag, so CLOSE_LOOP loads the gacha scene. With the battle tutorial finished,
			// the flow ends in FINISH.
			if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
			{
				if (this.m_ProcessStatus == 25)
				{
					this.m_NextTutorialScene = SQManager.SQ.GACHA;
				}
				else
				{
					this.m_NextTutorialScene = SQManager.SQ.QUEST_PAGE;
				}
				this.ModeChange(MODE.CLOSE_INIT);
				this.m_IsTutorialSkip = false;
			}
			else
			{
				this.ModeChange(MODE.CLOSE_INIT);
			}
			break;
		case MODE.CHECK_TUTORIAL_LOOP:
			break;
		case MODE.FINISH_SET_TUTORIAL_API_INIT:
			// Sends nothing itself; the loop below reads MemberProxy.m_TutorialProgress, the same
			// result that TUTORIAL_PROGRESS_API_LOOP just read for the 26 save.
			SA.m_APILoadingCtrl.OpenRq();
			this.ModeChange(MODE.FINISH_SET_TUTORIAL_API_LOOP);
			break;
		case MODE.FINISH_SET_TUTORIAL_API_LOOP:
			if (!MemberProxy.m_TutorialProgress.m_callback_task_finish)
			{
				return;
			}
			if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1)
			{
				SA.m_APILoadingCtrl.CloseRq();
				this.HandleError(MemberProxy.m_TutorialProgress.GetErrorCode(), MODE.FINISH_SET_TUTORIAL_API_INIT);
			}
			else
			{
				// These four flags are cleared only after a successful result.
				SVO.m_CallAccessoryProxyList = false;
				SVO.m_CallCharaProxyList = false;
				SVO.m_CallItemBoxProxyList = false;
				SVO.m_CallPartyProxyList = false;
				if (!this.m_IsTutorialFinishFromBattle)
				{
					SA.m_APILoadingCtrl.CloseRq();
					this.ModeChange(MODE.CLOSE_INIT);
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					this.ModeChange(MODE.CLOSE_INIT);
				}
			}
			break;
		case MODE.TUTORIAL_NAVI_OPEN_INIT:
			// The touch callback is registered before opening. Taps then drive TUTORIAL_NAVI_LOOP
			// through OnClickTutorialNavi, since Update has no case for that mode.
			this.m_NaviCtrl.MessageSetup(this.m_NaviMessageType);
			this.m_NaviCtrl.SetOnTouchScreenCallback(new Action(this.OnClickTutorialNavi));
			this.m_NaviCtrl.UIOpenRq();
			this.ModeChange(MODE.TUTORIAL_NAVI_OPEN_LOOP);
			break;
		case MODE.TUTORIAL_NAVI_OPEN_LOOP:
			// The first message is advanced only after the open request finishes, so it is not
			// shown mid-animation.
			if (!this.m_NaviCtrl.IsUIOpenRq())
			{
				this.m_NaviCtrl.NextMessage();
				this.ModeChange(MODE.TUTORIAL_NAVI_LOOP);
			}
			break;
		case MODE.TUTORIAL_NAVI_CLOSE_INIT:
			this.m_NaviCtrl.UICloseRq();
			// After any message set other than INTRODUCTION, the scene-change overlay covers the
			// screen for the step that follows.
			if (this.m_NaviMessageType != SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.INTRODUCTION)
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq(null);
			}
			this.ModeChange(MODE.TUTORIAL_NAVI_CLOSE_LOOP);
			break;
		case MODE.TUTORIAL_NAVI_CLOSE_LOOP:
			if (!this.m_NaviCtrl.IsUICloseRq())
			{
				// For non-INTRODUCTION sets, waits until that overlay is fully open.
				if (this.m_NaviMessageType != SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.INTRODUCTION && !SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					return;
				}
				if (this.m_NaviMessageType == SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.INTRODUCTION)
				{
					this.ModeChange(MODE.INPUT_USER_NAME_INIT);
				}
				else
				{
					this.m_NaviCtrl.SetBGActive(false);
					this.ModeChange(MODE.CHECK_TUTORIAL_INIT);
				}
			}
			break;
		case MODE.CLOSE_INIT:
			this.m_BaseDebug.Log("データロードクローズ");
			// From 26 on, the scene-change overlay is used and incremental API calls are turned
			// off. Below that, the tip overlay opens with tip 1, or tip 2 when progress is 25.
			if (this.m_ProcessStatus >= 26)
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq(null);
				OutGameUtility.OffIncrementalCallApi();
			}
			else
			{
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				uint tipsIdForTutorial = 1u;
				if (this.m_ProcessStatus == 25)
				{
					tipsIdForTutorial = 2u;
				}
				SA.m_TipLoadingCtrl.SetTipsIdForTutorial(tipsIdForTutorial);
				SA.m_TipLoadingCtrl.OpenRqExceptSetTips();
			}
			this.ModeChange(MODE.CLOSE_LOOP);
			break;
		case MODE.CLOSE_LOOP:
			// Waits on the overlay that matches the stored progress in user data, rather than
			// m_ProcessStatus.
			if (SVO.user_data.tutorial_progress[8001] >= 26)
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					return;
				}
			}
			else if (!SA.m_TipLoadingCtrl.IsOpen())
			{
				return;
			}
			// Sound files are checked and the asset list reloaded only before a gacha tutorial,
			// and only in server asset bundle mode.
			if (this.m_NextTutorialScene == SQManager.SQ.GACHA && SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.SERVER_ASSETBUNDLE)
			{
				this.ModeChange(MODE.SOUND_FILE_CHECK_INIT);
			}
			else if (!this.m_IsTutorialSkip)
			{
				this.ModeChange(MODE.NEXT_TUTORIAL);
			}
			else
			{
				this.ModeChange(MODE.FINISH);
			}
			break;
		case MODE.SOUND_FILE_CHECK_INIT:
			SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, 1f, false);
			// A null error message becomes empty so CompareTo can be called. A timeout shows its
			// own error, and every other failure shows a network error with the detail. Both retry
			// through the installer, and success moves on to the asset list reload.
			base.StartCoroutine(SA.m_Adx2Installer.CoCheckFiles(delegate(string errorMessage)
			{
				if (string.IsNullOrEmpty(errorMessage))
				{
					errorMessage = string.Empty;
				}
				if (errorMessage.CompareTo("errors.timeout") == 0)
				{
					this.HandleError("errors.timeout", delegate
					{
						SA.m_Adx2Installer.Retry();
					}, string.Empty);
				}
				else
				{
					this.HandleError("errors.assetbundle.network", delegate
					{
						SA.m_Adx2Installer.Retry();
					}, errorMessage);
				}
			}, delegate
			{
				this.ModeChange(MODE.ASSET_BUNDLE_LIST_RELOAD_INIT);
			}));
			this.ModeChange(MODE.SOUND_FILE_CHECK_LOOP);
			break;
		case MODE.SOUND_FILE_CHECK_LOOP:
			break;
		case MODE.ASSET_BUNDLE_LIST_RELOAD_INIT:
			// Rebuilds the asset list and version; the loop waits until the manager reports
			// standby.
			SA.m_AssetBundleManager.InitAssetbundleList();
			SA.m_AssetBundleManager.mfUpdateAssetVersion();
			this.ModeChange(MODE.ASSET_BUNDLE_LIST_RELOAD_LOOP);
			break;
		case MODE.ASSET_BUNDLE_LIST_RELOAD_LOOP:
			if (!SA.m_AssetBundleManager.mfIsStandby())
			{
				return;
			}
			this.ModeChange(MODE.NEXT_TUTORIAL);
			break;
		case MODE.FINISH:
		{
			// Adds the current local UTC offset to the converted login time before taking Month.
			// For example, 23:30 on a month's last day with a +1 hour offset yields the next
			// month.
			TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
			DateTime dateTime = TimeUtil.UnixTimeToDateTime(SVO.user_data.last_login_time) + utcOffset;
			int value = dateTime.Month;
			if (this.m_IsTutorialFinishFromBattle)
			{
				PlayerPrefs.SetInt(OutGameConst.key_LastLoginMonth, 0);
			}
			else
			{
				PlayerPrefs.SetInt(OutGameConst.key_LastLoginMonth, value);
			}
			// NONE stops all further Update work while the scene loads.
			SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD, null);
			this.ModeChange(MODE.NONE);
			break;
		}
		case MODE.NEXT_TUTORIAL:
			SA.m_SQManager.LoadAsync(this.m_NextTutorialScene, null);
			this.ModeChange(MODE.NONE);
			break;
		case MODE.TUTORIAL_PROGRESS_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			// m_ProcessStatus already holds the new step here; the API loading overlay opened here
			// is closed in the loop.
			MemberProxy.TutorialProgress(8001, this.m_ProcessStatus, null);
			this.ModeChange(MODE.TUTORIAL_PROGRESS_API_LOOP);
			break;
		case MODE.TUTORIAL_PROGRESS_API_LOOP:
			if (!MemberProxy.m_TutorialProgress.m_callback_task_finish)
			{
				return;
			}
			SA.m_APILoadingCtrl.CloseRq();
			if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1)
			{
				this.HandleError(MemberProxy.m_TutorialProgress.GetErrorCode(), MODE.TUTORIAL_PROGRESS_API_INIT);
			}
			else
			{
				// 21 and 23 wait in CLOSE_WAIT, then open the navigator with INTRODUCTION or
				// BATTLE_BEFORE. 22 opens name input, 24 goes to CHECK_TUTORIAL_INIT, 25 to the
				// gacha step, and 26 to FINISH_SET_TUTORIAL_API_INIT.
				if (this.m_ProcessStatus == 21)
				{
					this.m_CloseCompMode = MODE.TUTORIAL_NAVI_OPEN_INIT;
					this.m_NaviMessageType = SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.INTRODUCTION;
					this.ModeChange(MODE.CLOSE_WAIT);
					return;
				}
				if (this.m_ProcessStatus == 22)
				{
					this.ModeChange(MODE.INPUT_USER_NAME_INIT);
					return;
				}
				if (this.m_ProcessStatus == 23)
				{
					this.m_CloseCompMode = MODE.TUTORIAL_NAVI_OPEN_INIT;
					this.m_NaviMessageType = SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.BATTLE_BEFORE;
					this.ModeChange(MODE.CLOSE_WAIT);
					return;
				}
				if (this.m_ProcessStatus == 24)
				{
					this.ModeChange(MODE.CHECK_TUTORIAL_INIT);
				}
				else if (this.m_ProcessStatus == 25)
				{
					this.ModeChange(MODE.MESSAGE_GACHA_INTRODUCTION);
				}
				else if (this.m_ProcessStatus == 26)
				{
					this.ModeChange(MODE.FINISH_SET_TUTORIAL_API_INIT);
					this.m_IsTutorialFinishFromBattle = true;
				}
			}
			break;
		case MODE.ERROR_FINISH:
			SA.m_SQManager.ReturnTitle();
			this.ModeChange(MODE.NONE);
			break;
		case MODE.DEBUG_CHARA_LIST_API_INIT:
			this.m_BaseDebug.Log("DEBUG_CHARA LIST API");
			// Uses the same polling pattern; on success it returns to CHECK_STATUS_INIT.
			CharaProxy.List();
			this.ModeChange(MODE.DEBUG_CHARA_LIST_API_LOOP);
			break;
		case MODE.DEBUG_CHARA_LIST_API_LOOP:
			if (!CharaProxy.m_List.m_callback_task_finish)
			{
			}
			else if (CharaProxy.m_List.GetStatusCode() == 1)
			{
				this.HandleError(CharaProxy.m_List.GetErrorCode(), MODE.DEBUG_CHARA_LIST_API_INIT);
			}
			else
			{
				this.ModeChange(MODE.CHECK_STATUS_INIT);
			}
			break;
		}
	}

	/// <summary>
	/// Enters ERROR_DIALOG_LOOP before opening the dialog, so a recovery mode set by the dialog
	/// callback is not overwritten. A COMMON error re-enters recoverMode, and any other type goes
	/// to ERROR_FINISH, which returns to the title.
	/// </summary>
	private void HandleError(string errorMessage, MODE recoverMode)
	{
		string currentErrorMessage = errorMessage;
		this.ModeChange(MODE.ERROR_DIALOG_LOOP);
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(currentErrorMessage, delegate(APIErrorDialogCtrl.ERROR_TYPE errorType)
		{
			if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
			{
				this.ModeChange(recoverMode);
			}
			else
			{
				this.ModeChange(MODE.ERROR_FINISH);
			}
		}, string.Empty, true);
	}

	/// <summary>
	/// Shown when confirm is pressed with no name; closing it plays a sound and re-enters
	/// recoverMode.
	/// </summary>
	private void ShowInputUserNameErrorMessage(MODE recoverMode)
	{
		SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("INPUT_USER_NAME_DIALOG_TITLE"), text_mast_Proxy.Get_string("INPUT_USER_NAME_MESSAGE"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(1);
			this.ModeChange(recoverMode);
		}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
	}

	/// <summary>
	/// Shown when the save rejects the name; closing it re-enters recoverMode.
	/// </summary>
	private void ShowNgWordErrorMessage(MODE recoverMode)
	{
		SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("INPUT_USER_NAME_DIALOG_TITLE"), text_mast_Proxy.Get_string("INPUT_USER_NAME_NG_WORD_ERROR_MESSAGE"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			this.ModeChange(recoverMode);
			SA.m_SoundManagerCtrl.PlayCommonSE(1);
		}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
	}

	/// <summary>
	/// Clears three stored keys, saves the default character ids, then calls PlayerPrefs.Save to
	/// flush everything to disk.
	/// </summary>
	private void SetDefaultCharaIds()
	{
		PlayerPrefs.DeleteKey("NewCharaIds");
		PlayerPrefs.DeleteKey(OutGameConst.ownCharaIds);
		PlayerPrefs.DeleteKey(OutGameConst.titleImageCostumeId);
		global::System.Collections.Generic.List<string> list = new global::System.Collections.Generic.List<string>();
		// With != the loop runs for any array length, including zero.
		for (int num = 0; num != OutGameConst.defaultCharaIdList.Length; num++)
		{
			list.Add(OutGameConst.defaultCharaIdList[num]);
		}
		CharaProxy.SaveNewCharaIds(list);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Two-button dialog; each button closes it and plays sound 0 before running its callback.
	/// </summary>
	private void ShowTutorialMessage(Action callbackSkip, Action callbackOK)
	{
		SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("TUTORIAL_CONFIRM_TITLE"), text_mast_Proxy.Get_string("TUTORIAL_CONFIRM_MESSAGE"), true, text_mast_Proxy.Get_string("TUTORIAL_SKIP_BUTTON"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			callbackSkip();
		}, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			callbackOK();
		}, false, true, AnimatorUpdateMode.Normal, null);
	}

	private void OnClickTutorialNavi()
	{
		// Taps are ignored outside TUTORIAL_NAVI_LOOP, for example during the open or close
		// animation.
		if (this.m_Mode != MODE.TUTORIAL_NAVI_LOOP)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		if (this.m_NaviCtrl.IsExistNextMessage())
		{
			this.m_NaviCtrl.NextMessage();
		}
		else
		{
			this.ModeChange(MODE.TUTORIAL_NAVI_CLOSE_INIT);
		}
	}

	/// <summary>
	/// The size string fills the text master's format; the font size is set after OpenRq.
	/// </summary>
	private void ShowConfirmDownLoadSizeMessage(string downLoadSize, Action callback)
	{
		SA.m_CommonDialogCtrl.OpenRq(2, internal_text_mast_Proxy.Get_string("DATA_FIRST_DOWNLOAD_TITLE"), string.Format(internal_text_mast_Proxy.Get_string("DATA_FIRST_DOWNLOAD_MESSAGE"), downLoadSize), false, string.Empty, null, true, internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(1);
			callback();
		}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
		SA.m_CommonDialogCtrl.SetMessageFontSize(35);
	}

	/// <summary>
	/// Unlike the mode-based overload, this sets ERROR_DIALOG_LOOP after opening and runs the
	/// callback for every error type. The mode stays ERROR_DIALOG_LOOP unless a later callback
	/// changes it.
	/// </summary>
	private void HandleError(string errorMessage, Action callback, string optionMessage = "")
	{
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(errorMessage, delegate(APIErrorDialogCtrl.ERROR_TYPE errorType)
		{
			callback();
		}, optionMessage, true);
		this.ModeChange(MODE.ERROR_DIALOG_LOOP);
	}
}
