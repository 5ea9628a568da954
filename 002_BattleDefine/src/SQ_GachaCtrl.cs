/*
 * Runs the gacha screen as a state machine that advances once per frame. Update switches on
 * m_Mode. Each *_INIT case starts one piece of work (an API request, an asset load, a dialog) and
 * moves to a *_LOOP case, which polls until that work is done. Startup fetches the gacha list,
 * then each box gacha's check, then the item list, then the legal URL, then images, and stops in
 * INPUT_WAIT_LOOP. Button callbacks set the click lock and call ModeChange, and INPUT_WAIT_INIT
 * releases the lock afterwards. A spin calls the spin API, loads the rendition scene on top, then
 * fetches the list again. API failures go through HandleError, which resumes from m_RecoverMode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class SQ_GachaCtrl : BaseSQ
{ 
	#region variable
	// Control
	[SerializeField]
	private GachaTopScreenCtrl m_GachaTopScreenCtrl				= null;
	[SerializeField]
	private GachaConfirmDialogCtrl m_GachaConfirmDialogCtrl 	= null;

    [SerializeField]
    private GameObject m_MainCamera = null;

    [SerializeField]
    private Transform m_BGLayer = null;

	[SerializeField]
	[Header("ガチャ全体の切り替え用")]
	private GachaCarouselScroll m_GachaCarouselScroll 			= null;
	[SerializeField]
	[Header("ガチャバナー")]
	private GachaBannerHorizontalScroller m_BannerScroller		= null;

	[SerializeField]
	[Header("ガチャ履歴ダイアログ")]
	private GachaHistoryCtrl m_GachaHistoryCtrl 				= null;
	
	[SerializeField]
	[Header("ガチャ詳細ダイアログ")]
	private GachaInfoFrameCtrl m_GachaInfoFrameCtrl				= null;
	
	[SerializeField]
	[Header("ステップ詳細ダイアログ")]
	private GachaStepInfoDialog m_GachaStepInfoDialog			= null;
	
	[SerializeField]
	[Header("ガチャヘルプ画像ダイアログ")]
	private GachaHelpViewCtrl m_GachaHelpViewCtrl				= null;
	
	[SerializeField]
	[Header("Boxガチャアイテム一覧リスト")]
	private GachaBoxItemListCtrl m_BoxItemListCtrl				= null;

	[SerializeField]
	[Header("ClickLock時に画面全体に展開するImage")]
	private GameObject m_ClickLockImage							= null;

	// Variable
	public string m_TitleGacha = string.Empty;

	/// <summary>
	/// State that Update reads every frame. It is changed through ModeChange so that SQManager also
	/// receives the mode name.
	/// </summary>
	public MODE m_Mode		= MODE.NONE;
	/// <summary>
	/// Mode that HandleError's dialog resumes when it closes. API INIT states store their own mode
	/// here. The spin state stores GACHA_LIST_API_INIT instead, so a failed spin restarts from the
	/// list fetch rather than sending the spin again.
	/// </summary>
	private MODE m_RecoverMode = MODE.NONE;
	/// <summary>
	/// CLOSE_LOOP reads this to pick the next scene. The default CLOSE reloads the gacha scene. The
	/// return button and the empty-list dialog overwrite it before CLOSE_INIT runs.
	/// </summary>
	private MODE m_AfterCloseMode = MODE.CLOSE;
	
	/// <summary>
	/// Kept across later list refreshes. Once it is non-empty, SAKASHO_GET_TOKUSHO_URL_INIT skips
	/// the request and goes straight on to loading.
	/// </summary>
	private string m_TokushoUrl = null;
	/// <summary>
	/// Four placeholders filled in order by RequestProbabilityWebView: base URL, gacha control id,
	/// step number, then the VO's rate type.
	/// </summary>
	private const string m_ProbabilityWeb = "{0}/gachainfo?gachaControlId={1}&stepNo={2}&isOneSpin={3}";

	// State
	private Dictionary<CurrencyType, int> m_DefaultConsume = new Dictionary<CurrencyType, int>();

	
	/// <summary>
	/// Gacha whose probability page opens next. ProbabilityButtonCallBack sets it before
	/// PROBABILITY_WEB_VIEW_OPEN_INIT reads it.
	/// </summary>
	private GachaVO m_GachaVO = null;
	/// <summary>
	/// One response per box gacha, appended by the GachaBoxCheck callback. BOX_GACHA_LIST_API_LOOP
	/// compares its count with m_BoxGachaControlIdList to know when every box has been checked.
	/// GACHA_LIST_API_END clears it before each round.
	/// </summary>
	private List<GachaBoxResponseVO> m_GachaBoxItemList = new List<GachaBoxResponseVO>();

	/// <summary>
	/// Position in m_BoxGachaControlIdList of the box gacha being checked. With three box ids it
	/// goes 0, 1, 2, and goes back to 0 when the third response arrives.
	/// </summary>
	private int m_CurrentBoxGachaIdIndex = 0;
	private List<string> m_BoxGachaControlIdList = new List<string>();

	/// <summary>
	/// Choice made in the reset dialogs. While it is SELECT_WAIT, the matching LOOP states return
	/// early. The Yes and No handlers set RESET or CANCEL.
	/// </summary>
	private BoxGachaResetState m_BoxGachaResetState = BoxGachaResetState.SELECT_WAIT;
	/// <summary>
	/// Set when a box reset finishes while the box item list is open. Closing that list then
	/// fetches the gacha list again instead of returning to input wait. GACHA_LIST_API_INIT and
	/// GACHA_LIST_API_SKIP clear it.
	/// </summary>
	private bool m_IsUpdateGachaList = false;
	/// <summary>
	/// Set after the box checks when the box gacha spun last meets the reset-alert condition.
	/// UI_OPEN_LOOP uses it once and clears it.
	/// </summary>
	private bool m_IsShowBoxGachaResetAlertDialog = false;
	/// <summary>
	/// Tracks box gacha ids, their reset flag and the box spun last. It decides whether the reset
	/// notification opens, and its ResetIdList runs after each successful reset.
	/// </summary>
	private GachaBoxResetCheckCtrl m_GachaBoxResetCheckCtrl = new GachaBoxResetCheckCtrl();
	
	/// <summary>
	/// Ids whose help view counts as seen. START loads them from storage, the carousel receives
	/// them, and GACHA_LIST_API_END drops ids that are no longer live and saves the rest.
	/// </summary>
	private List<string> m_ViewedBoxGachaIdList = new List<string>();
	private List<string> m_ViewedNotBoxGachaIdList = new List<string>();

	/// <summary>
	/// Last spin request. It stays set after the spin so that the next GACHA_LIST_API_END can find
	/// the box gacha that was just spun.
	/// </summary>
	private GachaSpinStruct m_GachaSpinStruct = null;
	/// <summary>
	/// Action the confirm dialog runs after its close animation. It is cleared before each new
	/// dialog opens.
	/// </summary>
	private System.Action m_GachaSpinCheckCallback = null;

	/// <summary>
	/// Set when a gacha button is accepted and cleared on cancel, on shortage dialogs, on errors,
	/// and when the rendition closes. While it is set, a second gacha press and the return button
	/// are ignored, and the list-changed prompt is held back.
	/// </summary>
	private bool m_IsGachaAnimation = false;

	private GachaResultResponseVO m_GachaResultResponseVO = null;

	private const int m_GachaResultNeedRewards = 1;

	/// <summary>
	/// Button type of the current spin. It is passed to SQ_GachaRenditionCtrl.Init when the
	/// rendition scene loads.
	/// </summary>
	private GachaButtonType m_GachaButtonType = GachaButtonType.UNDEFIND;
	/// <summary>
	/// Draw count logged to analytics in GACHA_SPIN_API_LOOP and reset to 0 straight after.
	/// GetSakashoLogToGachaSpinCount computes it.
	/// </summary>
	private uint m_GachaSpinCount = 0;

	/// <summary>
	/// Character whose voice bank is loaded. A second tap on the same id only stops playback.
	/// GACHA_INFO_CLOSE_INIT clears it so the next dialog loads the voice again.
	/// </summary>
	private string m_VoiceCharaId = string.Empty;
	private System.Action m_VoiceLoadedCallback = null;
	/// <summary>
	/// Key under which voice banks are loaded in GACHA_INFO_VOICE_LOAD_INIT.
	/// </summary>
	public static readonly string VOICE_LOAD_KEY = "gacha_info_voice";
	/// <summary>
	/// BGM keys: BGM_NAME on normal entry, TUTORIAL_BGM when the tutorial navigator must open on
	/// entry, and TUTORIAL_BGM_NAME once the gacha-before tutorial message starts.
	/// </summary>
	private static readonly string BGM_NAME			= "bgm008001";
	private static readonly string TUTORIAL_BGM_NAME = "t_bgm008001";
	private static readonly string TUTORIAL_BGM		= "bgm000001";

	/// <summary>
	/// History page to request, counted from 1. The history and pager buttons set it, and a
	/// successful fetch sets it back to 0. GACHA_HISTORY_LIST_API_INIT refuses values of 0 or
	/// below.
	/// </summary>
	private int m_GachaHistoryPageIndex = 0;
	private int m_GachaHistoryTotalCount = 0;
	private List<GachaHistoryVO> m_GachaHistoryList = new List<GachaHistoryVO>();

	/// <summary>
	/// Set by OnApplicationPause when the app returns to the foreground. INPUT_WAIT_LOOP acts on
	/// it, and INPUT_WAIT_INIT clears it, so a resume that happens during another flow is dropped.
	/// </summary>
	private bool m_HasResumedFromBackground = false;

	// ボタン連打対策フラグ
	private bool m_ClickLock = false;

	// 背景オブジェクト
	private GameObject m_BG	= null;

	// Debug
	BaseDebug m_BaseDebug = new BaseDebug();

	#region tutorial
	/// <summary>
	/// Navigator scene controller, taken from its singleton in TUTORIAL_NAVI_LOAD_LOOP. It is used
	/// only in tutorial states.
	/// </summary>
	private SQ_TutorialNavigatorCtrl m_NaviCtrl	= null;

	/// <summary>
	/// Current tutorial stage. Any value other than NONE makes IsTutorial true. The stages move
	/// forward through TutorialUpdate and GACHA_RENDITION_CLOSE_LOOP.
	/// </summary>
	private TutorialProgress m_TutorialProgress = TutorialProgress.NONE;
	#endregion

	#endregion

	#region MonoBehaviour
	
	// Use this for initialization
	void Start ()
	{
		// Only moves m_Mode to START. The work begins on the next Update call.
		Run();
	}

	// Update is called once per frame
	void Update()
	{
		// Each INIT case does its work once and switches to its LOOP case. A LOOP case either
		// polls a condition every frame or just breaks and waits for a dialog or load callback to
		// call ModeChange.
		switch (m_Mode)
		{
		case MODE.START:
			m_BaseDebug.Log(MODE.START);
			// When this scene is added on top of another one, that scene's back-key callbacks stay
			// in place and this handler is pushed above them.
			if (!SVO.m_IsSceneAdditive)
			{
				// Android戻るボタンチェックのReset
				SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
			}
			// Android戻るボタンチェック
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonClickCallback);
			
			// Stays locked through all loading. The first INPUT_WAIT_INIT unlocks it.
			ClickLock();

			// 初回時処理
			{
				// The defaults are added here only, so Run must not send the same instance back to
				// START.
				m_DefaultConsume.Add(CurrencyType.COPPER_COIN, game_const_mast_Proxy.Get_int("GACHA_COPPER_DEFAULT_CONSUME"));
				m_DefaultConsume.Add(CurrencyType.SILVER_COIN, game_const_mast_Proxy.Get_int("GACHA_SILVER_DEFAULT_CONSUME"));
				m_DefaultConsume.Add(CurrencyType.GOLD_COIN	 , game_const_mast_Proxy.Get_int("GACHA_GOLD_DEFAULT_CONSUME"));
				
				m_ViewedBoxGachaIdList = GachaProxy.LoadViewedHelpGacha(OutGameConst.key_ViewedBoxGachaIds);
				m_ViewedNotBoxGachaIdList = GachaProxy.LoadViewedHelpGacha(OutGameConst.key_ViewedNotBoxGachaIds);

				// Tutorial mode starts when the stored progress value for this key is below the
				// limit. TUTORIAL_PROGRESS_API_INIT later sends the same key and value.
				if (SVO.user_data.tutorial_progress[8001] < 26)
				{
					m_TutorialProgress = TutorialProgress.BATTLE_AFTER;
				}
			}

			ModeChange(MODE.GACHA_LIST_API_INIT);
			break;
		case MODE.GACHA_LIST_API_INIT:
			m_BaseDebug.Log(MODE.GACHA_LIST_API_INIT);
			// リカバリー値設定
			m_RecoverMode = m_Mode;
			// Cleared so that a previous reset flow cannot redirect what happens when the box item
			// list closes.
			m_IsUpdateGachaList = false;
			m_BoxGachaResetState = BoxGachaResetState.SELECT_WAIT;

			SA.m_APILoadingCtrl.OpenRq();

			// The response fills SVO.m_GachaList. The LOOP state polls the proxy's finish flag
			// rather than using a callback.
			GachaProxy.GachaList(m_DefaultConsume);

			ModeChange(MODE.GACHA_LIST_API_LOOP);
			break;
		case MODE.GACHA_LIST_API_SKIP:
			m_IsUpdateGachaList = false;
			m_BoxGachaResetState = BoxGachaResetState.SELECT_WAIT;
			ModeChange(MODE.GACHA_LIST_API_END);
			break;
		case MODE.GACHA_LIST_API_LOOP:
			// For every proxy polled in this class, a status code of 1 means the call failed, and
			// HandleError takes over.
			if (GachaProxy.m_GachaList.m_callback_task_finish)
			{
				// APIエラー
				if (GachaProxy.m_GachaList.GetStatusCode() == 1)
				{
					HandleError(GachaProxy.m_GachaList.GetErrorCode());
					break;
				}
				// ガチャリスト情報が0件だったときに空のリストである警告を表示する
				if (SVO.m_GachaList.Count <= 0)
				{
					ModeChange(MODE.GACHA_EMPTY_LIST_ERROR_DIALOG_INIT);
				}
				else
				{
					// In the tutorial the list is cut down to the one gacha whose id starts with
					// the configured key. If there is none and the player is already at the GACHA
					// stage, the empty-list dialog opens. Otherwise the tutorial progress is
					// reported.
					if (IsTutorial)
					{
						var tutorialGachaKey = game_const_mast_Proxy.Get_string("TUTORIAL_NEW_PLAYER_GACHA_KEY");
						var tutorialGacha =
							SVO.m_GachaList.Find(gacha => gacha.gacha_control_id.StartsWith(tutorialGachaKey));
						if (tutorialGacha != null)
						{
							// ReferenceEquals keeps exactly the instance Find returned, even when
							// other entries share the same id prefix.
							SVO.m_GachaList.RemoveAll(gacha => !ReferenceEquals(gacha, tutorialGacha));
						}
						else
						{
							if (m_TutorialProgress == TutorialProgress.GACHA)
							{
								ModeChange(MODE.GACHA_EMPTY_LIST_ERROR_DIALOG_INIT);
								break;
							}

							ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
							break;
						}
					}
					ModeChange(MODE.GACHA_LIST_API_END);
				}
			}
			break;
		case MODE.GACHA_LIST_API_END:
			// Splits the list into box ids, which are queued for the per-box checks, and non-box
			// ids that have help. Both lists are then used to prune the saved viewed-help ids.
			m_CurrentBoxGachaIdIndex = 0;
			List<string> notBoxGachaControlIdList = new List<string>();

			for (int i = 0; i < SVO.m_GachaList.Count; i++)
			{
				if (SVO.m_GachaList[i].gacha_type.Equals("box"))
				{
					string controlId = SVO.m_GachaList[i].gacha_control_id;
					bool canAllGetBox = SVO.m_GachaList[i].can_reset_box;
					
					m_BoxGachaControlIdList.Add(controlId);
					m_GachaBoxResetCheckCtrl.SetGachaControlId(controlId, canAllGetBox);
					
					// 引いたBoxガチャを取得していたら、全部取得済み情報をセットしておく
					if (m_GachaSpinStruct != null && m_GachaSpinStruct.gacha_control_id.Equals(controlId))
					{
						m_GachaBoxResetCheckCtrl.SetPreSpinGachaGroupVO(SVO.m_GachaList[i]);
					}
				}
				else
				{
					if (SVO.m_GachaList[i].gacha_help)
					{
						notBoxGachaControlIdList.Add(SVO.m_GachaList[i].gacha_control_id);
					}
				}
			}

			// 期間終了しているガチャの既読情報を削除して保存
			CheckHelpViewedGachaList(m_ViewedBoxGachaIdList, m_BoxGachaControlIdList, OutGameConst.key_ViewedBoxGachaIds);
			CheckHelpViewedGachaList(m_ViewedNotBoxGachaIdList, notBoxGachaControlIdList, OutGameConst.key_ViewedNotBoxGachaIds);

			// Cleared so the count comparison in BOX_GACHA_LIST_API_LOOP starts from zero on every
			// refresh.
			m_GachaBoxItemList.Clear();
			
			// Without any box gacha the per-box API calls are skipped entirely.
			if (m_BoxGachaControlIdList.Count <= 0)
			{
				ModeChange(MODE.ITEM_LIST_API_INIT);
			}
			else
			{
				ModeChange(MODE.BOX_GACHA_LIST_API_INIT);
			}
			break;
		case MODE.BOX_GACHA_LIST_API_INIT:
			m_BaseDebug.Log(MODE.BOX_GACHA_LIST_API_INIT);
			m_RecoverMode = m_Mode;
			// One check request per pass, whose callback appends the response. With ids [A, B]: A
			// is checked, the loop sees 1 < 2 and moves to index 1, B is checked, the loop sees 2
			// >= 2 and finishes.
			GachaProxy.GachaBoxCheck(m_BoxGachaControlIdList[m_CurrentBoxGachaIdIndex], responseVO => { m_GachaBoxItemList.Add(responseVO); });
			ModeChange(MODE.BOX_GACHA_LIST_API_LOOP);
			break;
		case MODE.BOX_GACHA_LIST_API_LOOP:
			if (GachaProxy.m_GachaBoxCheck.m_callback_task_finish)
			{
				// After an error, m_RecoverMode is BOX_GACHA_LIST_API_INIT and the index is
				// unchanged, so the same box is requested again.
				if (GachaProxy.m_GachaBoxCheck.GetStatusCode() == 1)
				{
					HandleError(GachaProxy.m_GachaBoxCheck.GetErrorCode());
					break;
				}

				// Boxガチャ情報ゲット
				if (m_GachaBoxItemList.Count >= m_BoxGachaControlIdList.Count)
				{
					// 全てのBoxガチャ情報取得完了
					m_CurrentBoxGachaIdIndex = 0;
					// Emptied once all responses are in, so the next GACHA_LIST_API_END rebuilds
					// it without duplicate ids.
					m_BoxGachaControlIdList.Clear();

					// 直前に引いたBoxガチャのリセット可能状態と残り数を事前チェック
					if (m_GachaBoxResetCheckCtrl.CanResetPreSpinBoxGacha())
					{
						for (int i = 0; i < m_GachaBoxItemList.Count; i++)
						{
							// IDの同一化判定
							if (m_GachaBoxItemList[i].gacha_control_id.Equals(m_GachaBoxResetCheckCtrl.GetPreSpinBoxGachaControlId()))
							{
								// 通知ダイアログのフラグ更新
								m_IsShowBoxGachaResetAlertDialog = m_GachaBoxResetCheckCtrl.CheckShowBoxGacgaResetDialog(m_GachaBoxItemList[i].remain_cnt);

								break;
							}
						}
					}
					
					ModeChange(MODE.ITEM_LIST_API_INIT);
				}
				else
				{
					// 次のガチャボックスをセット
					m_CurrentBoxGachaIdIndex++;
					ModeChange(MODE.BOX_GACHA_LIST_API_INIT);
				}
			}
			break;
		case MODE.ITEM_LIST_API_INIT:
			m_BaseDebug.Log(MODE.ITEM_LIST_API_INIT);
			m_RecoverMode = m_Mode;
			// The item list has to be current before the screen shows ticket counts and before the
			// spin confirmation reads item counts.
			ItemBoxProxy.List();
			ModeChange(MODE.ITEM_LIST_API_LOOP);
			break;
		case MODE.ITEM_LIST_API_LOOP:
			if (ItemBoxProxy.m_List.m_callback_task_finish)
			{
				// The loading indicator opened in GACHA_LIST_API_INIT stays up through the box and
				// item fetches and is closed here.
				SA.m_APILoadingCtrl.CloseRq();

				// APIエラー
				if (ItemBoxProxy.m_List.GetStatusCode() == 1)
				{
					HandleError(ItemBoxProxy.m_List.GetErrorCode());
					break;
				}
				// 特定商法URL取得
				ModeChange(MODE.SAKASHO_GET_TOKUSHO_URL_INIT);
			}
			break;
		case MODE.SAKASHO_GET_TOKUSHO_URL_INIT:
			m_BaseDebug.Log(MODE.SAKASHO_GET_TOKUSHO_URL_INIT);
			//リカバリー値設定
			m_RecoverMode = m_Mode;
			// The URL is already cached, so the request is skipped.
			if (!m_TokushoUrl.IsNullOrNullStringOrEmpty())
			{
				ModeChange(MODE.DATA_LOAD_INIT);
			}
			else
			{
				// The success callback stores the URL and the LOOP state waits until it is
				// non-empty. On failure HandleError moves to ERROR_FINISH, and the dialog then
				// resumes this INIT through m_RecoverMode.
				SakashoAPIProxy.GetCommonTemplateURL_Call("tokusho_ho_android",
				(response_GetURL) =>
				{
					m_TokushoUrl = (string)response_GetURL["url_with_token"];
					m_BaseDebug.Log("特商法URL取得完了");
				},
				(error_GetURL) =>
				{
					HandleError(error_GetURL.ErrorCode);
				});
				ModeChange(MODE.SAKASHO_GET_TOKUSHO_URL_LOOP);
			}
			break;
		case MODE.SAKASHO_GET_TOKUSHO_URL_LOOP:
			{
				if (!m_TokushoUrl.IsNullOrNullStringOrEmpty())
				{
					ModeChange(MODE.DATA_LOAD_INIT);
				}
			}
			break;
		case MODE.DATA_LOAD_INIT:
			m_BaseDebug.Log(MODE.DATA_LOAD_INIT);
			// Fades in so the screen is covered while the background, the top screen and the
			// images load.
			SA.m_CommonCanvasCtrl.SetFade2DIn();
			// The background is created only once per instance. DATA_LOAD_LOOP waits until the
			// load callback has set it.
			if (m_BG == null)
			{
				ResourceUtil.LoadUIPrefab("CommonUI/CommonBGPrefab", background =>
				{
					m_BG = GameObject.Instantiate(background);
					m_BG.transform.SetParent(m_BGLayer, false);
				});
			}

			// The banner page-change sound stays off during setup so that moving to the start page
			// makes no sound. UI_OPEN_LOOP turns it back on.
			m_BannerScroller.SetPlayPageChangeSE(false);
			m_GachaCarouselScroll.SetViewedBoxGachaIdList(m_ViewedBoxGachaIdList);
			m_GachaCarouselScroll.SetViewedNotBoxGachaIdList(m_ViewedNotBoxGachaIdList);

			// Init
			m_GachaTopScreenCtrl.Init(m_GachaBoxItemList, AddGoldCoinCallback, GachaHistoryButtonCallBack, ProbabilityButtonCallBack, GachaInfoOpenButtonCallback, GachaStepInfoOpenButtonCallback, GachaHelpViewOpenButtonCallback, BoxGachaResetButtonCallback, BoxGachaItemListButtonCallback);
			// 特定商法ボタン
			m_GachaTopScreenCtrl.GetSpecificSaleButton().SetOnPointerClickCallback(TokushoButtonCallBack);
			// ヒストリーダイアログ
			m_GachaHistoryCtrl.SetPagerButtonCallback(GachaHistoryPagerButtonCallback);
			m_GachaHistoryCtrl.SetCloseButtonCallback(GachaHistoryCloseButtonCallBack);
			// 詳細ダイアログ
			m_GachaInfoFrameCtrl.SetCloseButtonCallback(GachaInfoCloseButtonCallback);
			m_GachaInfoFrameCtrl.SetVoiceButtonCallback(GachaInfoVoiceButtonCallback);
			// バナー
			m_BannerScroller.SetArrowButtonCallback(IsClickLock, ClickLock, ClickUnLock);
			// 抽選内容ダイアログ
			m_GachaHelpViewCtrl.SetCloseButtonCallback(BoxGachaHelpViewCloseButtonCallback);

			// The header is moved under the top screen and made its first sibling, so it draws
			// beneath later siblings. Its back button uses the same handler as the Android back
			// key.
			SA.m_HeaderCtrl.SetActiveUiObject(true);
			SA.m_HeaderCtrl.SetActiveBgObject(false);
			SA.m_HeaderCtrl.SetParent(m_GachaTopScreenCtrl.transform);
			SA.m_HeaderCtrl.Init(true);
			SA.m_HeaderCtrl.SetActiveCommonObject(false);
			SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("GACHA_TITLE"));
			SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonClickCallback);
			SA.m_HeaderCtrl.transform.SetAsFirstSibling();

			ModeChange(MODE.DATA_LOAD_LOOP);
			break;
		case MODE.DATA_LOAD_LOOP:
			// Waits for three things: the background, the top screen's own loads, and any sound
			// load still running. Only then does BGM start.
			if (m_BG == null)
			{
				break;
			}

			if (!m_GachaTopScreenCtrl.IsLoadCompleted)
			{
				break;
			}

			if (SA.m_SoundManagerCtrl.m_IsLoading)
			{
				break;
			}

			// The tutorial music is used while a navigator message will open on entry, otherwise
			// the normal gacha BGM.
			if (NeedToOpenTutorialNavi)
			{
				PlayBGM(TUTORIAL_BGM);
			}
			else
			{
				PlayBGM(BGM_NAME);
			}

			ModeChange(MODE.BANNER_DATA_LOAD_INIT);
			break;
		case MODE.BANNER_DATA_LOAD_INIT:
		{
			m_BaseDebug.Log(MODE.BANNER_DATA_LOAD_INIT);
			// The banner scroller starts on the carousel's current page so the two stay in step.
			m_BannerScroller.Init(m_GachaCarouselScroll.GetPageIndex());
			ModeChange(MODE.BANNER_DATA_LOAD_LOOP);
			break;
		}
		case MODE.BANNER_DATA_LOAD_LOOP:
		{
			if (!m_BannerScroller.IsLoadCompleted) break;
			ModeChange(MODE.BANNER_DATA_ERROR_DIALOG_LIST_CHECK);
			break;
		}
		case MODE.BANNER_DATA_ERROR_DIALOG_LIST_CHECK:
		{
			// エラーが起きてないなら次の画像読み込み
			if (m_BannerScroller.ErrorUrlList.Count <= 0)
			{
				ModeChange(MODE.GACHA_IMAGE_DATA_LOAD_INIT);
				break;
			}

			ModeChange(MODE.BANNER_DATA_ERROR_DIALOG_OPEN);
			break;
		}
		case MODE.BANNER_DATA_ERROR_DIALOG_OPEN:
		{
			string currentLoadErrorUrl = m_BannerScroller.ErrorUrlList[0];
			m_BannerScroller.ErrorUrlList.RemoveAt(0);
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
			{
				ModeChange(MODE.BANNER_DATA_ERROR_DIALOG_LIST_CHECK);
			}, currentLoadErrorUrl);
			ModeChange(MODE.BANNER_DATA_ERROR_DIALOG_LOOP);
			break;
		}
		// Waiting state. The error dialog's close callback leaves it.
		case MODE.BANNER_DATA_ERROR_DIALOG_LOOP:
			break;
		case MODE.GACHA_IMAGE_DATA_LOAD_INIT:
		{
			m_BaseDebug.Log(MODE.GACHA_IMAGE_DATA_LOAD_INIT);
			// The images of the gacha list entries load after the banners, with their own error
			// list.
			m_GachaCarouselScroll.LoadGachaTopImage();
			ModeChange(MODE.GACHA_IMAGE_DATA_LOAD_LOOP);
			break;
		}
		case MODE.GACHA_IMAGE_DATA_LOAD_LOOP:
		{
			if (!m_GachaCarouselScroll.IsGachaImageLoadCompleted) break;
			ModeChange(MODE.GACHA_IMAGE_ERROR_DIALOG_LIST_CHECK);
			break;
		}
		case MODE.GACHA_IMAGE_ERROR_DIALOG_LIST_CHECK:
		{
			// エラーが起きてないなら次の報酬ステップ読み込み
			if (m_GachaCarouselScroll.ErrorGachaImageUrlList.Count <= 0)
			{
				ModeChange(MODE.DATA_LOAD_DETAIL_INIT);
				break;
			}

			ModeChange(MODE.GACHA_IMAGE_ERROR_DIALOG_OPEN);
			break;
		}
		case MODE.GACHA_IMAGE_ERROR_DIALOG_OPEN:
		{
			string currentLoadErrorUrl = m_GachaCarouselScroll.ErrorGachaImageUrlList[0];
			m_GachaCarouselScroll.ErrorGachaImageUrlList.RemoveAt(0);
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
			{
				ModeChange(MODE.GACHA_IMAGE_ERROR_DIALOG_LIST_CHECK);
			}, currentLoadErrorUrl);
			ModeChange(MODE.GACHA_IMAGE_ERROR_DIALOG_LOOP);
			break;
		}
		// Waiting state. The error dialog's close callback leaves it.
		case MODE.GACHA_IMAGE_ERROR_DIALOG_LOOP:
			break;
		case MODE.DATA_LOAD_DETAIL_INIT:
			m_BaseDebug.Log(MODE.DATA_LOAD_DETAIL_INIT);
			// Step info is prepared during loading so that opening it later needs no load.
			m_GachaStepInfoDialog.Init();
			m_GachaStepInfoDialog.SetCloseButtonCallback(GachaStepInfoCloseButtonCallback);
			ModeChange(MODE.DATA_LOAD_DETAIL_LOOP);
			break;
		case MODE.DATA_LOAD_DETAIL_LOOP:
			if (!m_GachaStepInfoDialog.IsLoadCompleted) break;
			ModeChange(MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_LIST_CHECK);
			break;
		case MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_LIST_CHECK:
		{
			// エラーが起きてないならOpen
			if (m_GachaStepInfoDialog.ErrorUrlList.Count <= 0)
			{
				// In the tutorial the navigator loads first. Its load loop then continues to
				// UI_OPEN_INIT.
				if (IsTutorial)
				{
					ModeChange(MODE.TUTORIAL_NAVI_LOAD_INIT);
				}
				else
				{
					ModeChange(MODE.UI_OPEN_INIT);
				}
				break;
			}

			ModeChange(MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_OPEN);
			break;
		}
		case MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_OPEN:
		{
			string currentLoadErrorUrl = m_GachaStepInfoDialog.ErrorUrlList[0];
			m_GachaStepInfoDialog.ErrorUrlList.RemoveAt(0);
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
			{
				ModeChange(MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_LIST_CHECK);
			}, currentLoadErrorUrl);
			ModeChange(MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_LOOP);
			break;
		}
		// Waiting state. The error dialog's close callback leaves it.
		case MODE.DATA_LOAD_DETAIL_ERROR_DIALOG_LOOP:
			break;
		case MODE.UI_OPEN_INIT:
			m_BaseDebug.Log(MODE.UI_OPEN_INIT);
			// Removes the loading fade and cover and shows the header. The gacha buttons work only
			// from here on.
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			SA.m_HeaderCtrl.OpenRq();

			// ガチャボタンのコールバック
			m_GachaTopScreenCtrl.SetGachaButtonCallBack(OnClickGachaButton);

			// Cleared so the first gacha press after opening, or after a refresh, is accepted.
			m_IsGachaAnimation = false;
			
			ModeChange(MODE.UI_OPEN_LOOP);
			break;

		case MODE.UI_OPEN_LOOP:
			if (SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}
			// バナーページ変更SEをON
			m_BannerScroller.SetPlayPageChangeSE(true);

			// After the fade-out, this is the order: the tutorial navigator if needed, otherwise a
			// pending box reset alert, otherwise plain input wait.
			if (NeedToOpenTutorialNavi)
			{
				ModeChange(MODE.TUTORIAL_NAVI_OPEN_INIT);
			}
			else
			{
				if (m_IsShowBoxGachaResetAlertDialog)
				{
					m_IsShowBoxGachaResetAlertDialog = false;
					ModeChange(MODE.GACHA_BOX_RESET_NOTIFICATION_DIALOG_INIT);
				}
				else
				{
					ModeChange(MODE.INPUT_WAIT_INIT);
				}
			}

			break;

		case MODE.GACHA_SPIN_API_INIT:
			m_BaseDebug.Log(MODE.GACHA_SPIN_API_INIT);

			// A failed spin goes back to the list fetch, so current prices and counts are loaded
			// before the player can try again.
			m_RecoverMode = MODE.GACHA_LIST_API_INIT;

			SA.m_APILoadingCtrl.OpenRq();
			
			// Cleared before the request so the LOOP cannot see a finished state left over from an
			// earlier spin.
			GachaProxy.m_GachaSpin.m_callback_task_finish = false;
			GachaProxy.GachaSpin(m_GachaSpinStruct,
			(VO) =>
			{
				m_GachaResultResponseVO = VO;
			});
			ModeChange(MODE.GACHA_SPIN_API_LOOP);

			break;

		case MODE.GACHA_SPIN_API_LOOP:
			if (!(GachaProxy.m_GachaSpin.m_callback_task_finish)) return;

			// Logged before the status check, so failed spins are logged too. The count is zeroed
			// right after.
			SA.m_HadoopLogManager.Add("GACHA_CLICK_RUN", "gacha_control_id", GetViewGachaControlId(), "count", m_GachaSpinCount.ToString());
			
			// リセット
			m_GachaSpinCount = 0;
			
			OutGameUtility.SecureCheck(OutGameUtility.SecureCheckScene.GACHA);

			// APIエラー
			if (GachaProxy.m_GachaSpin.GetStatusCode() == 1)
			{
				HandleError(GachaProxy.m_GachaSpin.GetErrorCode());
				break;
			}

			// Rewards and coin changes are written to user data and the header before the
			// rendition plays.
			SyncConsumedCurrencyToUserData(m_GachaResultResponseVO);

			// 成功時ガチャ情報更新
			m_GachaTopScreenCtrl.UpdateGachaContentDisplays(m_GachaSpinStruct.item_id);
			
			// In the tutorial, progress is reported first. That state's success path loads the
			// rendition itself. The analytics events are sent in the same frame.
			if (IsTutorial)
			{
				ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			
				// adbrix
				AdBrixRmAOS.AdBrixRm.events("Tutorial_Gacha_Complete");
				// アプスフライヤーでも送信
				AppsFlyer.trackRichEvent("Tutorial_Gacha_Complete", null);
				break;
			}

			// Normal path: the API indicator is swapped for a fade-in and the change-view cover,
			// and the rendition loads once the fade-in has finished.
			SA.m_APILoadingCtrl.CloseRq();
			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(MODE.GACHA_RENDITION_LOAD_INIT);
			break;

		case MODE.GACHA_RENDITION_LOAD_INIT:
			m_BaseDebug.Log(MODE.GACHA_RENDITION_LOAD_INIT);
			// Waits until the fade-in is complete so that the scene change happens behind the
			// cover.
			if(!SA.m_CommonCanvasCtrl.IsFade2DIn())
			{
				break;
			}
			// The load callback starts the rendition with the result and button type, hides the
			// UI, header, camera and background of this scene, and moves to
			// GACHA_RENDITION_LOAD_LOOP. Until then the mode is INPUT_WAIT_LOOP.
			SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.GACHA_RENDITION,
			() =>
			{
				// 演出起動
				SQ_GachaRenditionCtrl.Instance.Init(this, m_GachaResultResponseVO, m_GachaButtonType);
				SQ_GachaRenditionCtrl.Instance.Run();
				
				m_GachaTopScreenCtrl.gameObject.SetActive(false);
				SA.m_HeaderCtrl.SetActiveUiObject(false);
				SA.m_HeaderCtrl.SetActiveBgObject(false);
				m_MainCamera.SetActive(false);
				m_BG.SetActive(false);

				ModeChange(MODE.GACHA_RENDITION_LOAD_LOOP);
			}
			);
			ModeChange(MODE.INPUT_WAIT_LOOP);
			break;

		case MODE.GACHA_RENDITION_LOAD_LOOP:
			// 演出シーンの準備完了
			if (!SQ_GachaRenditionCtrl.Instance.IsLoadCompleted())
			{
				break;
			}
			// レアリティ演出が準備完了
			if (!GachaRenditionResultCtrl.Instance.IsLoadFinished())
			{
				break;
			}

			RenditionCameraSettings();
			// Gives the rendition the finish callback, then removes the fade and cover to reveal
			// it.
			SQ_GachaRenditionCtrl.Instance.SetGachaRenditionFinishCallback(GachaRenditionFinishCallBack);
			
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			
			ModeChange(MODE.GACHA_RENDITION_INIT);
			break;
		case MODE.GACHA_RENDITION_INIT:
			m_BaseDebug.Log(MODE.GACHA_RENDITION_INIT);
			// Once the fade-out ends, this state parks in input wait. The rendition's finish
			// callback drives the next steps.
			if (SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;
		// Moves straight on to opening the result.
		case MODE.GACHA_RENDITION_LOOP:
			ModeChange(MODE.GACHA_RESULT_INIT);
			break;
		case MODE.GACHA_RENDITION_CLOSE_INIT:
			// Waits for the fade-in that GachaRenditionFinishCallBack started, so the scene tears
			// down under cover.
			if (!SA.m_CommonCanvasCtrl.IsFade2DIn())
			{
				break;
			}
			
			RestoreCameraSettings();
				
			m_BaseDebug.Log("== ガチャ結果コールバック ==");
			// The result screen closes first and then requests the rendition scene's close. The
			// LOOP waits for both.
			GachaRenditionResultCtrl.Instance.CloseRq(() =>
			{
				SQ_GachaRenditionCtrl.Instance.CloseRq();
			});
			ModeChange(MODE.GACHA_RENDITION_CLOSE_LOOP);
			break;
		case MODE.GACHA_RENDITION_CLOSE_LOOP:
			// The rendition scene is taken to be gone once its singleton instance becomes null.
			if (SQ_GachaRenditionCtrl.Instance != null)
			{
				break;
			}
			if (!GachaRenditionResultCtrl.Instance.IsClose())
			{
				break;
			}

			m_IsGachaAnimation = false;
			m_BG.SetActive(true);
			
			if (SA.m_HeaderCtrl != null)
			{
				SA.m_HeaderCtrl.SetActiveUiObject(true);
				SA.m_HeaderCtrl.SetActiveBgObject(false);
			}
			
			// Icon lists are reset before the top screen shows again.
			m_GachaInfoFrameCtrl.ResetItemListIcon();
			m_BoxItemListCtrl.ResetItemListIcon();
			m_GachaTopScreenCtrl.gameObject.SetActive(true);
			
			// チュートリアルならば終了
			if (IsTutorial)
			{
				m_TutorialProgress = TutorialProgress.GACHA_AFTER;
				ModeChange(MODE.GACHA_LIST_API_SKIP);
				break;
			}
			
			ModeChange(MODE.GACHA_LIST_API_INIT);
			break;

		case MODE.GACHA_RESULT_INIT:
			m_BaseDebug.Log(MODE.GACHA_RESULT_INIT);
			// Once the result opens, its finish callback is chosen. With bonus rewards the
			// rendition's own close handler runs. Otherwise GachaRenditionFinishCallBack runs
			// directly.
			GachaRenditionResultCtrl.Instance.OpenRq(() =>
			{
				// ボーナス報酬がある場合は演出側の閉じ処理へ
				if (m_GachaResultResponseVO.HasRewardBonus())
				{
					GachaRenditionResultCtrl.Instance.SetGachaRenditionFinishCallBack(SQ_GachaRenditionCtrl.Instance.CloseGachaRenditionResultCallback);
				}
				else
				{
					GachaRenditionResultCtrl.Instance.SetGachaRenditionFinishCallBack(GachaRenditionFinishCallBack);
				}
			});

			ModeChange(MODE.GACHA_RESULT_LOOP);
			break;

		case MODE.GACHA_RESULT_LOOP:
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.GACHA_HISTORY_LIST_API_INIT:
			m_BaseDebug.Log(MODE.GACHA_HISTORY_LIST_API_INIT);
			// リカバリー値設定
			m_RecoverMode = m_Mode;

			// Guard for a missing page request. The history callbacks set 1 or the pager's index
			// before coming here.
			if (m_GachaHistoryPageIndex <= 0)
			{
				m_BaseDebug.LogErrorFormat("取得ページインデックスが異常です!! m_GachaHistoryPageIndex:{0}", m_GachaHistoryPageIndex);
				ModeChange(MODE.INPUT_WAIT_INIT);
				break;
			}
			
			SA.m_APILoadingCtrl.OpenRq();

			// The callback stores the total and the page. The LOOP shows them once the proxy
			// reports that it has finished.
			GachaProxy.GachaHistory(m_GachaHistoryPageIndex, (totalCount, gachaHistoryList) =>
			{
				m_GachaHistoryTotalCount = totalCount;
				m_GachaHistoryList = gachaHistoryList;
			});

			ModeChange(MODE.GACHA_HISTORY_LIST_API_LOOP);
			break;
		case MODE.GACHA_HISTORY_LIST_API_LOOP:
			if (GachaProxy.m_GachaHistory.m_callback_task_finish)
			{
				SA.m_APILoadingCtrl.CloseRq();

				// APIエラー
				if (GachaProxy.m_GachaHistory.GetStatusCode() == 1)
				{
					HandleError(GachaProxy.m_GachaHistory.GetErrorCode());
					break;
				}

				m_GachaHistoryCtrl.SetHistoryData(m_GachaHistoryTotalCount, m_GachaHistoryList);
				// The page is marked as used. If the dialog is already open, as when paging, it is
				// refreshed in place. Otherwise it opens.
				m_GachaHistoryPageIndex = 0;
				
				if (m_GachaHistoryCtrl.IsOpen())
				{
					m_GachaHistoryCtrl.UpdateHistory();
					ModeChange(MODE.INPUT_WAIT_INIT);
				}
				else
				{
					ModeChange(MODE.GACHA_HISTORY_OPEN_INIT);
				}
			}
			break;
		case MODE.GACHA_HISTORY_OPEN_INIT:
			m_BaseDebug.Log(MODE.GACHA_HISTORY_OPEN_INIT);
			// The open callback returns to input wait, and that releases the click lock.
			m_GachaHistoryCtrl.OpenRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_HISTORY_OPEN_LOOP);
			break;
		case MODE.GACHA_HISTORY_OPEN_LOOP:
			break;
		case MODE.GACHA_HISTORY_CLOSE_INIT:
			m_BaseDebug.Log(MODE.GACHA_HISTORY_CLOSE_INIT);
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
			m_GachaHistoryCtrl.CloseRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_HISTORY_CLOSE_LOOP);
			break;
		case MODE.GACHA_HISTORY_CLOSE_LOOP:
			break;

		case MODE.GACHA_INFO_OPEN_INIT:
			m_BaseDebug.Log(MODE.GACHA_INFO_OPEN_INIT);
			m_GachaCarouselScroll.SetUpGachaInfo();
			m_GachaInfoFrameCtrl.OpenRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_INFO_OPEN_LOOP);
			break;
		case MODE.GACHA_INFO_OPEN_LOOP:
			break;
		case MODE.GACHA_INFO_CLOSE_INIT:
			m_BaseDebug.Log(MODE.GACHA_INFO_CLOSE_INIT);
			// ボイスを止める
			SA.m_SoundManagerCtrl.StopAllVoice();
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
			m_VoiceCharaId = string.Empty;
			m_VoiceLoadedCallback = null;

			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
			m_GachaInfoFrameCtrl.CloseRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_INFO_CLOSE_LOOP);
			break;
		case MODE.GACHA_INFO_CLOSE_LOOP:
			break;
		case MODE.GACHA_INFO_VOICE_LOAD_INIT:
			m_BaseDebug.Log(MODE.GACHA_INFO_VOICE_LOAD_INIT);

			// 再生中のボイスを止める
			if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
			{
				SA.m_SoundManagerCtrl.StopAllVoice();
			}
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

			SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE,VOICE_LOAD_KEY,
				string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, m_VoiceCharaId),
				string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, m_VoiceCharaId));

			ModeChange(MODE.GACHA_INFO_VOICE_LOAD_LOOP);
			break;
		case MODE.GACHA_INFO_VOICE_LOAD_LOOP:
			// ボイスのロード完了
			if(SA.m_SoundManagerCtrl.m_IsLoading)
			{
				break;
			}

			// Callback from the info dialog, called only after the voice load has finished.
			m_VoiceLoadedCallback();

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.GACHA_STEP_INFO_OPEN_INIT:
			m_BaseDebug.Log(MODE.GACHA_STEP_INFO_OPEN_INIT);
			// Step details for whichever gacha the carousel is showing at this moment.
			m_GachaStepInfoDialog.SetGachaControlId(m_GachaCarouselScroll.GetViewGachaControlId());
			m_GachaStepInfoDialog.OpenRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_STEP_INFO_OPEN_LOOP);
			break;
		case MODE.GACHA_STEP_INFO_OPEN_LOOP:
			break;
		case MODE.GACHA_STEP_INFO_CLOSE_INIT:
			m_BaseDebug.Log(MODE.GACHA_STEP_INFO_CLOSE_INIT);
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
			m_GachaStepInfoDialog.CloseRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_STEP_INFO_CLOSE_LOOP);
			break;
		case MODE.GACHA_STEP_INFO_CLOSE_LOOP:
			break;
			
		case MODE.GACHA_BOX_INFO_LOAD_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_INFO_LOAD_INIT);
			
			SA.m_APILoadingCtrl.OpenRq();
			// The help view is switched on and loaded. The second Init argument is true when the
			// user tapped, not for an automatic open. The back key is pushed here and popped in
			// GACHA_BOX_INFO_CLOSE_INIT.
			m_GachaHelpViewCtrl.gameObject.SetActive(true);
			m_GachaHelpViewCtrl.Init(m_GachaCarouselScroll.GetViewGachaControlId(), !m_GachaCarouselScroll.m_IsAutoOpenGachaHelp);
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(BoxGachaHelpViewCloseButtonCallback);
			ModeChange(MODE.GACHA_BOX_INFO_LOAD_LOOP);
			break;
		case MODE.GACHA_BOX_INFO_LOAD_LOOP:
			{
				if (!m_GachaHelpViewCtrl.IsCompletedLoad)
				{
					break;
				}

				// Clears the auto-open flag so INPUT_WAIT_LOOP does not open help again on every
				// frame.
				m_GachaCarouselScroll.m_IsAutoOpenGachaHelp = false;

				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.GACHA_BOX_INFO_ERROR_DIALOG_LIST_CHECK);
				break;
			}
		case MODE.GACHA_BOX_INFO_ERROR_DIALOG_LIST_CHECK:
		{
			// エラーが起きてないならOpen
			if (m_GachaHelpViewCtrl.ErrorUrlList.Count <= 0)
			{
				ModeChange(MODE.GACHA_BOX_INFO_OPEN_INIT);
				break;
			}

			ModeChange(MODE.GACHA_BOX_INFO_ERROR_DIALOG_OPEN);
			break;
		}
		case MODE.GACHA_BOX_INFO_ERROR_DIALOG_OPEN:
		{
			string currentLoadErrorUrl = m_GachaHelpViewCtrl.ErrorUrlList[0];
			m_GachaHelpViewCtrl.ErrorUrlList.RemoveAt(0);
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
			{
				ModeChange(MODE.GACHA_BOX_INFO_ERROR_DIALOG_LIST_CHECK);
			}, currentLoadErrorUrl);
			ModeChange(MODE.GACHA_BOX_INFO_ERROR_DIALOG_LOOP);
			break;
		}
		// Waiting state. The error dialog's close callback leaves it.
		case MODE.GACHA_BOX_INFO_ERROR_DIALOG_LOOP:
			break;
		case MODE.GACHA_BOX_INFO_OPEN_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_INFO_OPEN_INIT);
			m_GachaHelpViewCtrl.OpenRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
			ModeChange(MODE.GACHA_BOX_INFO_OPEN_LOOP);
			break;
		case MODE.GACHA_BOX_INFO_OPEN_LOOP:
			// Input is held back until the open animation reports that the view is open.
			if (!m_GachaHelpViewCtrl.IsOpen())
			{
				break;
			}

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;
		case MODE.GACHA_BOX_INFO_CLOSE_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_INFO_CLOSE_INIT);
			
			m_GachaHelpViewCtrl.CloseRq();
			SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
			ModeChange(MODE.GACHA_BOX_INFO_CLOSE_LOOP);
			break;
		case MODE.GACHA_BOX_INFO_CLOSE_LOOP:
			if (!m_GachaHelpViewCtrl.IsClose())
			{
				break;
			}
			// The view is switched off once its close finishes, matching the SetActive(true) in
			// GACHA_BOX_INFO_LOAD_INIT.
			m_GachaHelpViewCtrl.gameObject.SetActive(false);

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.GACHA_SPIN_CHECK_OPEN_INIT:
			m_BaseDebug.Log(MODE.GACHA_SPIN_CHECK_OPEN_INIT);
			m_GachaConfirmDialogCtrl.OpenRq(() =>
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			});
			ModeChange(MODE.GACHA_SPIN_CHECK_OPEN_LOOP);
			break;
		case MODE.GACHA_SPIN_CHECK_OPEN_LOOP:
			break;
		case MODE.GACHA_SPIN_CHECK_CLOSE_INIT:
			m_BaseDebug.Log(MODE.GACHA_SPIN_CHECK_CLOSE_INIT);
			// CloseRq runs whichever action OpenGachaConfirmDialog stored: the spin on Yes, or
			// clearing the spin flag and going to input wait on No.
			m_GachaConfirmDialogCtrl.CloseRq(m_GachaSpinCheckCallback);
			ModeChange(MODE.GACHA_SPIN_CHECK_CLOSE_LOOP);
			break;
		case MODE.GACHA_SPIN_CHECK_CLOSE_LOOP:
			break;

		case MODE.GACHA_LIST_UPDATE_INIT:
			m_BaseDebug.Log(MODE.GACHA_LIST_UPDATE_INIT);
			// The only button shows the top screen and fetches the list again, so the carousel
			// matches the server.
			SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, text_mast_Proxy.Get_string("GACHA_LIST_UPDATE_MESSAGE"), false,
			                             string.Empty, null,
			                             true, text_mast_Proxy.Get_string("GACHA_CLOSE"), () =>
			{
				m_GachaTopScreenCtrl.gameObject.SetActive(true);
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange(MODE.GACHA_LIST_API_INIT);
			});
			ModeChange(MODE.GACHA_LIST_UPDATE_LOOP);
			break;
		case MODE.GACHA_LIST_UPDATE_LOOP:
			break;
			
		case MODE.GACHA_BOX_ITEM_LIST_OPEN_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_ITEM_LIST_OPEN_INIT);
			m_BoxItemListCtrl.OpenBoxItemList();
			ModeChange(MODE.GACHA_BOX_ITEM_LIST_OPEN_LOOP);
			break;
		case MODE.GACHA_BOX_ITEM_LIST_OPEN_LOOP:
			// The slide animation finishing is what signals that the list is open.
			if (m_BoxItemListCtrl.IsExitSlideAnimation)
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		case MODE.GACHA_BOX_ITEM_LIST_CLOSE_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_ITEM_LIST_CLOSE_INIT);
			m_BoxItemListCtrl.CloseBoxItemList();
			ModeChange(MODE.GACHA_BOX_ITEM_LIST_CLOSE_LOOP);
			break;
		case MODE.GACHA_BOX_ITEM_LIST_CLOSE_LOOP:
			if (m_BoxItemListCtrl.IsExitSlideAnimation)
			{
				// After a reset, closing the list fetches the gacha list again. A plain close goes
				// back to input wait.
				if (m_IsUpdateGachaList)
				{
					ModeChange(MODE.GACHA_LIST_API_INIT);
				}
				else
				{
					ModeChange(MODE.INPUT_WAIT_INIT);
				}
			}
			break;

		case MODE.GACHA_BOX_RESET_CHECK_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_RESET_CHECK_INIT);
			m_BoxGachaResetState = BoxGachaResetState.SELECT_WAIT;
			string resetText = string.Empty;
			// When the view group's max_time is above 0 the message shows the resets left. For
			// example, max_time 5 and current_reset_box_count 2 show 3.
			if (m_GachaCarouselScroll.GetViewGachaGroupVO().max_time > 0)
			{
				resetText = string.Format(text_mast_Proxy.Get_string("GACHA_BOX_RESET_TEXT_TO_LIMIT"), m_GachaCarouselScroll.GetViewGachaGroupVO().max_time - m_GachaCarouselScroll.GetViewGachaGroupVO().current_reset_box_count);
			}
			else
			{
				resetText = text_mast_Proxy.Get_string("GACHA_BOX_RESET_TEXT");
			}
			SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, resetText, true,
			                             text_mast_Proxy.Get_string("TEXT_NO"), () =>
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
				SA.m_CommonDialogCtrl.CloseRq();
				m_BoxGachaResetState = BoxGachaResetState.CANCEL;
			}, false,
			                             string.Empty, null,
			                             true, text_mast_Proxy.Get_string("TEXT_YES"), () =>
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				SA.m_CommonDialogCtrl.CloseRq();
				m_BoxGachaResetState = BoxGachaResetState.RESET;
			}, false, true);
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			SA.m_CommonDialogCtrl.EnableMessageRichText(true);
			ModeChange(MODE.GACHA_BOX_RESET_CHECK_LOOP);
			break;
		case MODE.GACHA_BOX_RESET_CHECK_LOOP:
			// Waits for both a button choice and the dialog finishing its close before going on.
			if (m_BoxGachaResetState == BoxGachaResetState.SELECT_WAIT || SA.m_CommonDialogCtrl.IsOpen())
			{
				return;
			}

			SA.m_CommonDialogCtrl.EnableMessageRichText(false);
			if (m_BoxGachaResetState == BoxGachaResetState.RESET)
			{
				ModeChange(MODE.GACHA_BOX_RESET_INIT);
			}
			else if (m_BoxGachaResetState == BoxGachaResetState.CANCEL)
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			else
			{
				m_BaseDebug.LogErrorFormat("リセット選択値が異常です state:{0}", m_BoxGachaResetState);
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		case MODE.GACHA_BOX_RESET_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_RESET_INIT);
			SA.m_APILoadingCtrl.OpenRq();
			// Resets the box of the gacha currently on the carousel, which is the one whose reset
			// button was pressed.
			GachaProxy.GachaBoxReset(m_GachaCarouselScroll.GetViewGachaGroupVO().gacha_control_id);
			ModeChange(MODE.GACHA_BOX_RESET_LOOP);
			break;
		case MODE.GACHA_BOX_RESET_LOOP:
			if (GachaProxy.m_GachaBoxReset.m_callback_task_finish)
			{
				// APIエラー
				if (GachaProxy.m_GachaBoxReset.GetStatusCode() == 1)
				{
					HandleError(GachaProxy.m_GachaBoxReset.GetErrorCode());
					break;
				}
				
				// Clears the reset checker's ids after the reset. The next list fetch registers
				// them again.
				m_GachaBoxResetCheckCtrl.ResetIdList();

				SA.m_APILoadingCtrl.CloseRq();
				SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, text_mast_Proxy.Get_string("GACHA_BOX_RESET_COMPLETE"), false,
				                             string.Empty, null,
				                             true, text_mast_Proxy.Get_string("GACHA_CLOSE"), () =>
				{
					SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
					SA.m_CommonDialogCtrl.CloseRq();
					
					// ガチャリスト更新
					if (m_BoxItemListCtrl.IsShow)
					{
						// ガチャアイテムリストは「ガチャリスト再取得」ではなく「ガチャアイテムリストを閉じてからガチャリスト再取得」
						m_IsUpdateGachaList = true;
						ModeChange(MODE.GACHA_BOX_ITEM_LIST_CLOSE_INIT);
					}
					else
					{
						ModeChange(MODE.GACHA_LIST_API_INIT);
					}
				}, false,
				                             string.Empty, null,
				                             false, true, AnimatorUpdateMode.Normal, null);
				SA.m_CommonDialogCtrl.SetCenterButtonImage(1);
				SA.m_CommonDialogCtrl.SetLeftButtonImage(1);

				ModeChange(MODE.GACHA_BOX_RESET_DIALOG_LOOP);
			}
			break;
		case MODE.GACHA_BOX_RESET_DIALOG_LOOP:
			break;
		case MODE.GACHA_BOX_RESET_NOTIFICATION_DIALOG_INIT:
			m_BaseDebug.Log(MODE.GACHA_BOX_RESET_NOTIFICATION_DIALOG_INIT);
			m_BoxGachaResetState = BoxGachaResetState.SELECT_WAIT;
			// The notification has only a close button, which sets CANCEL. After it closes,
			// IsAllGetBoxItem decides whether the reset API runs anyway.
			m_GachaBoxResetCheckCtrl.ShowDialog(() =>
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
				SA.m_CommonDialogCtrl.CloseRq();
				m_BoxGachaResetState = BoxGachaResetState.CANCEL;
			});
			ModeChange(MODE.GACHA_BOX_RESET_NOTIFICATION_DIALOG_LOOP);
			break;
		case MODE.GACHA_BOX_RESET_NOTIFICATION_DIALOG_LOOP:
			if (m_BoxGachaResetState == BoxGachaResetState.SELECT_WAIT || SA.m_CommonDialogCtrl.IsOpen())
			{
				return;
			}

			SA.m_CommonDialogCtrl.EnableMessageRichText(false);
			if (m_GachaBoxResetCheckCtrl.IsAllGetBoxItem)
			{
				ModeChange(MODE.GACHA_BOX_RESET_INIT);
			}
			else
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		case MODE.TOKUSHO_WEB_VIEW_OPEN_INIT:
			m_BaseDebug.Log(MODE.TOKUSHO_WEB_VIEW_OPEN_INIT);
			// Uses the URL cached during startup.
			SA.m_WebViewCtrl.SetUrl(m_TokushoUrl);
			SA.m_WebViewCtrl.OpenRq();
			ModeChange(MODE.TOKUSHO_WEB_VIEW_OPEN_LOOP);
			break;
		case MODE.TOKUSHO_WEB_VIEW_OPEN_LOOP:
			// The state advances once the web view reports that it is open. Input is enabled again
			// while the web view is showing.
			if (!SA.m_WebViewCtrl.IsOpen())
			{
				return;
			}
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.PROBABILITY_WEB_VIEW_OPEN_INIT:
			m_BaseDebug.Log(MODE.PROBABILITY_WEB_VIEW_OPEN_INIT);
			// Builds the URL from m_GachaVO, which ProbabilityButtonCallBack set, and opens the
			// web view.
			RequestProbabilityWebView();
			ModeChange(MODE.PROBABILITY_WEB_VIEW_OPEN_LOOP);
			break;
		case MODE.PROBABILITY_WEB_VIEW_OPEN_LOOP:
			if (!SA.m_WebViewCtrl.IsOpen())
			{
				return;
			}
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;
			
		case MODE.ACCESSORY_LIST_API_INIT:
			m_BaseDebug.Log(MODE.ACCESSORY_LIST_API_INIT);
			m_RecoverMode = m_Mode;
			// On success this path leads to rendition loading, in the same way as after a spin.
			AccessoryProxy.List();
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.ACCESSORY_LIST_API_LOOP);
			break;
		case MODE.ACCESSORY_LIST_API_LOOP:
			if (AccessoryProxy.m_List.m_callback_task_finish)
			{
				SA.m_APILoadingCtrl.CloseRq();

				// APIエラー
				if (AccessoryProxy.m_List.GetStatusCode() == 1)
				{
					HandleError(AccessoryProxy.m_List.GetErrorCode());
					break;
				}

				ModeChange(MODE.GACHA_RENDITION_LOAD_INIT);
			}
			break;

		case MODE.SHOP_IAP_LIST_INIT:
			// The shop scene loads on top of this one, and its close callback returns to
			// INPUT_WAIT_INIT. Until then the mode waits in SHOP_API_LIST_LOOP.
			OpenIapList();
			ModeChange(MODE.SHOP_API_LIST_LOOP);
			break;
		case MODE.SHOP_API_LIST_LOOP:
			break;

		case MODE.INPUT_WAIT_INIT:
			m_BaseDebug.Log(MODE.INPUT_WAIT_INIT);
			// Most flows end here, and this is where their click lock is released. The resume flag
			// is cleared so that a resume during the flow is dropped.
			ClickUnLock();

			m_HasResumedFromBackground = false;
			ModeChange(MODE.INPUT_WAIT_LOOP);
			break;

		case MODE.INPUT_WAIT_LOOP:
			// ボタンロック状態監視
			UpdateClickLock();

			// 演出中、アプリがバックグラウンドから復帰したら演出を最初から流したいのでページを閉じてAPI再接続
			if (m_HasResumedFromBackground)
			{
				if (m_IsGachaAnimation)
				{
					m_HasResumedFromBackground = false;
					break;
				}

				m_BaseDebug.Log("*****ガチャリスト更新*****");
				m_GachaTopScreenCtrl.gameObject.SetActive(true);
				ModeChange(MODE.GACHA_LIST_API_INIT);
				break;
			}

			// ガチャリストが更新されたら確認ダイアログを表示して更新
			if (!m_IsGachaAnimation && m_GachaCarouselScroll.IsUpdateGahca)
			{
				ClickLock();
				ModeChange(MODE.GACHA_LIST_UPDATE_INIT);
				break;
			}

			// ガチャヘルプの自動表示
			if (m_GachaCarouselScroll.m_IsAutoOpenGachaHelp)
			{
				ClickLock();
				ModeChange(MODE.GACHA_BOX_INFO_LOAD_INIT);
				break;
			}

			break;

		case MODE.GACHA_EMPTY_LIST_ERROR_DIALOG_INIT:
			m_BaseDebug.Log(MODE.GACHA_EMPTY_LIST_ERROR_DIALOG_INIT);
			// The close button ends the scene, going to my page normally or to the title in the
			// tutorial, through CLOSE_INIT and m_AfterCloseMode.
			SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, IsTutorial ? text_mast_Proxy.Get_string("TUTORIAL_GACHA_EMPTY_LIST") : text_mast_Proxy.Get_string("GACHA_EMPTY_LIST"), false,
				string.Empty, null,
				true, text_mast_Proxy.Get_string("GACHA_CLOSE"), () =>
				{
					SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
					SA.m_CommonDialogCtrl.CloseRq();
					
					// チュートリアルの場合はタイトルへ戻る
					if (!IsTutorial)
					{
						m_AfterCloseMode = MODE.RETURN_MY_PAGE;
					}
					else
					{
						m_AfterCloseMode = MODE.RETURN_TITLE;
					}
					ModeChange(mode:MODE.CLOSE_INIT);
				}, false,
				string.Empty, null,
				false, true, AnimatorUpdateMode.Normal, null);
				SA.m_CommonDialogCtrl.SetCenterButtonImage(1);
				ModeChange(MODE.GACHA_EMPTY_LIST_ERROR_DIALOG_LOOP);
				break;
		case MODE.GACHA_EMPTY_LIST_ERROR_DIALOG_LOOP:
				break;
		case MODE.CLOSE_INIT:
			m_BaseDebug.Log(MODE.CLOSE_INIT);
			// Covers the screen and stops and unloads voices before the scene is torn down.
			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			
			// 再生するキャラクターのボイスがある時はボイスを止める
			if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
			{
				SA.m_SoundManagerCtrl.StopAllVoice();
			}
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
			
			ModeChange(MODE.CLOSE_LOOP);
			break;
		case MODE.CLOSE_LOOP:
			// Teardown waits until both the fade-in and the loading cover have finished.
			if (SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}
			
			if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				break;
			}

			AllDestroyGameObjectAndCtrl();
			SA.m_CommonCanvasCtrl.SetFade2DOut();
			
			// m_AfterCloseMode picks the scene to load. The mode then becomes that value, and
			// IsClose reports true only for CLOSE and RETURN_MY_PAGE.
			if (m_AfterCloseMode == MODE.RETURN_QUEST_PAGE)
			{
				SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE, null);
			}
			else if (m_AfterCloseMode == MODE.RETURN_MY_PAGE)
			{
				SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE, null);
			}
			else if (m_AfterCloseMode == MODE.RETURN_TITLE)
			{
				SA.m_SQManager.ReturnTitle();
			}
			else if (m_AfterCloseMode == MODE.CLOSE)
			{
				SA.m_SQManager.LoadAsync(SQManager.SQ.GACHA, null);
			}

			ModeChange(mode:m_AfterCloseMode);
			break;
		case MODE.RETURN_MY_PAGE:
			// 何もしない
			break;
		case MODE.RETURN_QUEST_PAGE:
			// 何もしない
			break;
		case MODE.RETURN_TITLE:
			// 何もしない
			break;
		case MODE.CLOSE:
			// 何もしない
			break;
		// HandleError parks here while the error dialog is open, and the dialog callback leaves
		// it.
		case MODE.ERROR_FINISH:
			// 何もしない
			break;

		#region tutorial
		// TutorialNavigator
		case MODE.TUTORIAL_NAVI_LOAD_INIT:
		case MODE.TUTORIAL_NAVI_LOAD_LOOP:
		case MODE.TUTORIAL_NAVI_OPEN_INIT:
		case MODE.TUTORIAL_NAVI_OPEN_LOOP:
		case MODE.TUTORIAL_NAVI_LOOP:
		case MODE.TUTORIAL_NAVI_CLOSE_INIT:
		case MODE.TUTORIAL_NAVI_CLOSE_LOOP:
		// - チュートリアル進捗
		case MODE.TUTORIAL_PROGRESS_API_INIT:
		case MODE.TUTORIAL_PROGRESS_API_LOOP:
		// - エラーダイアログ
		case MODE.TUTORIAL_PROGRESS_API_ERROR_DIALOG_INIT:
		case MODE.TUTORIAL_PROGRESS_API_ERROR_DIALOG_LOOP:
		// - チュートリアル終了
		case MODE.TUTORIAL_CLOSE_INIT:
		case MODE.TUTORIAL_CLOSE_LOOP:
			TutorialUpdate();
			break;
		#endregion	/* tutorial */
		}
	}
		
	/// <summary>
	/// Unity calls this with true when the app goes to the background and with false when it
	/// returns. Only the return sets the flag.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			// バックグラウンドに行ったらなにもしない
			return;
		}
		
		// バックグラウンドから復帰したら処理開始
		this.m_HasResumedFromBackground = true;
	}
	
	#endregion

	#region public functions

	// オブジェクトの完全破棄
	public override void AllDestroyGameObjectAndCtrl()
	{
		// The header was placed under the top screen in DATA_LOAD_INIT. ResetParent runs before
		// that object is destroyed, and Unity's Destroy also removes child objects.
		if (SA.m_HeaderCtrl != null)
		{
			SA.m_HeaderCtrl.ResetParent();
		}

		if (m_GachaTopScreenCtrl != null)
		{
			m_GachaTopScreenCtrl.AllDestroyGameObject();
			Destroy(m_GachaTopScreenCtrl.gameObject);
			m_GachaTopScreenCtrl = null;
		}
		
		if (m_GachaConfirmDialogCtrl != null)
		{
			Destroy(m_GachaConfirmDialogCtrl.gameObject);
			m_GachaConfirmDialogCtrl = null;
		}
		
		// The background is destroyed and set to null, so a new instance would create it again in
		// DATA_LOAD_INIT.
		Destroy(m_BG);
		m_BG = null;

		// The tutorial navigator scene is unloaded only if it was loaded.
		if (SQ_TutorialNavigatorCtrl.Instance != null)
		{
			SA.m_SQManager.Unload(SQManager.SQ.TUTORIAL_NAVIGATOR);
		}

		base.AllDestroyGameObjectAndCtrl();
	}
	
	/// <summary>
	/// The single place that changes m_Mode. The mode name is also sent to SQManager for debugging
	/// when a manager exists.
	/// </summary>
	public void ModeChange(MODE mode)
	{
		// 次のモードに切り替え
		m_Mode = mode;
		
		// SQManagerにデバッグログ用のモードを設定する
		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	public override void Run()
	{
		ModeChange(MODE.START);
	}

	/// <summary>
	/// Only CLOSE and RETURN_MY_PAGE count as closed. RETURN_QUEST_PAGE, RETURN_TITLE and
	/// ERROR_FINISH return false.
	/// </summary>
	public override bool IsClose()
	{
		if (m_Mode == MODE.CLOSE || m_Mode == MODE.RETURN_MY_PAGE)
		{
			return true;
		}
		
		return false;
	}

	public override void CloseRq()
	{
		// Starts the same fade-in and teardown as the return button, keeping whatever
		// m_AfterCloseMode holds.
		ModeChange(MODE.CLOSE_INIT);
	}

	// APIエラー発生時の処理
	// API通信を安全に止めステートを解除
	// エラーダイアログを閉じたらリカバリー値のモードから再開する
	public override void HandleError(string responceCode)
	{
		// Closes the loading indicator, clears the spin flag and parks in ERROR_FINISH while the
		// dialog is open. Closing the dialog resumes m_RecoverMode whatever the error type. For
		// example, a failure in ITEM_LIST_API_LOOP resumes ITEM_LIST_API_INIT.
		SA.m_APILoadingCtrl.CloseRq();
		m_IsGachaAnimation = false;
		ModeChange(MODE.ERROR_FINISH);

		SA.m_APIErrorDialogCtrl.OpenErrorDialog
		(
			responceCode,
			errorType =>
			{
				ModeChange(m_RecoverMode);
			},
			string.Empty,
			true
		);
	}

	#endregion

	#region private functions

	private void ClickLock()
	{
		// The flag and the overlay always change together, so the overlay's visibility matches the
		// lock state.
		m_ClickLock						= true;
		m_ClickLockImage.SetActive(true);
	}
	private void ClickUnLock()
	{
		m_ClickLock						= false;
		m_ClickLockImage.SetActive(false);
	}

	private bool IsClickLock()
	{
		return m_ClickLock;
	}

	private bool CheckOpenDialog()
	{
		// Used by the buttons that open a dialog. It returns false while locked, and otherwise
		// plays the open sound. The caller then sets the lock.
		if (IsClickLock())
		{
			return false;
		}
		
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);

		return true;
	}
	
	private string GetViewGachaControlId()
	{
		return m_GachaCarouselScroll.GetViewGachaControlId();
	}

	private uint GetSakashoLogToGachaSpinCount(uint times, GachaButtonStruct gachaButtonStruct)
	{
		// Count for analytics. Bad input gives 0. An explicit times above 1 wins. Otherwise the
		// draw count for the button is used. For example, times 10 gives 10, and times 1 on the
		// multi-draw button gives times_n.
		if (times <= 0)
		{
			m_BaseDebug.LogErrorFormat("timesの値が異常です times:{0}", times);
			return 0;
		}

		if (gachaButtonStruct == null)
		{
			m_BaseDebug.LogErrorFormat("ガチャ情報がnullです id:{0}", GetViewGachaControlId());
			return 0;
		}

		if (times > 1)
		{
			return times;
		}
		
		if (gachaButtonStruct.isOneSpin)
		{
			// 1回引くボタン
			return (uint)gachaButtonStruct.gachaVO.times_one;
		}
		else
		{
			// 複数回引くボタン
			return (uint)gachaButtonStruct.gachaVO.times_n;
		}
	}

	/// <summary>
	/// Userdataへ減少した通貨・獲得したリソースを即時反映
	/// </summary>
	/// <param name="a_GachaResultResponseVO"></param>
	private void SyncConsumedCurrencyToUserData(GachaResultResponseVO a_GachaResultResponseVO)
	{
		// 報酬と魂の獲得数を反映
		SVO.user_data.AppliyReward(a_GachaResultResponseVO.m_RewardApplicationResponseVO, m_GachaResultResponseVO.m_AddSoul);

		// ヘッダーに反映
		SA.m_HeaderCtrl.UpdateParameter();
	}

	/// <summary>
	/// ガチャ演出開始カメラ設定
	/// </summary>
	private void RenditionCameraSettings()
	{
		// Only the main camera is switched off, so the rendition scene's camera is the one that
		// renders.
		m_MainCamera.gameObject.SetActive(false);
	}

	/// <summary>
	/// ガチャ演出終了後カメラ設定
	/// </summary>
	private void RestoreCameraSettings()
	{
		m_MainCamera.gameObject.SetActive(true);
	}

	/// <summary>
	/// ガチャ確率WebViewを要求
	/// </summary>
	private void RequestProbabilityWebView()
	{
		// For example, base "B", id "X", step 2 and rate type "T" give
		// "B/gachainfo?gachaControlId=X&stepNo=2&isOneSpin=T".
		string requestProbabilityWeb = string.Format(m_ProbabilityWeb, new object[]
		{
			APIProxy.m_baseUrl,
			m_GachaVO.gacha_control_id,
			m_GachaVO.step_no,
			m_GachaVO.rate_type
		});
		m_BaseDebug.Log(requestProbabilityWeb);
		SA.m_WebViewCtrl.SetUrl(requestProbabilityWeb);
		SA.m_WebViewCtrl.OpenRq();
	}

	private void PlayBGM(string _key)
	{
		// Starts the track only when it is not already playing, so music carries on across list
		// refreshes.
		if(!SA.m_SoundManagerCtrl.IsPlayBGMbyName(_key))
		{
			SA.m_SoundManagerCtrl.PlayBGM(_key);
		}
	}

	#region Callback
	private void OnReturnButtonClickCallback()
	{
		// The return button and back key are ignored while a spin runs, during the tutorial, and
		// while input is locked. An open box item list is closed first.
		if (m_IsGachaAnimation)
		{
			return;
		}

		// チュートリアル中は戻れない
		if (IsTutorial)
		{
			return;
		}

		if (IsClickLock())
		{
			return;
		}
		ClickLock();

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		// BOXガチャ一覧が開いている場合は閉じるだけ
		if (m_BoxItemListCtrl.IsShow)
		{
			ModeChange(MODE.GACHA_BOX_ITEM_LIST_CLOSE_INIT);
			return;
		}
		
		// CLOSE_INIT only fades in on this frame. CLOSE_LOOP reads m_AfterCloseMode on later
		// frames, so setting it after the mode change still works.
		ModeChange(MODE.CLOSE_INIT);

		// クエスト画面へ戻る
		if (SVO.QuestJumpState == 5)
		{
			m_AfterCloseMode  = MODE.RETURN_QUEST_PAGE;
		}
		else
		{
			m_AfterCloseMode  = MODE.RETURN_MY_PAGE;
		}
	}

	private void OnClickGachaButton(GachaGroupVO a_GachaGroupVO, GachaButtonStruct a_GachaButtonStruct, bool a_CanGachaSpin)
	{
		// The spin flag is set at once so a second tap is ignored. Every shortage path and the
		// cancel handlers clear it again.
		if (m_IsGachaAnimation)
		{
			return;
		}
		m_IsGachaAnimation = true;
		m_GachaButtonType = a_GachaButtonStruct.buttonType;

		if (a_CanGachaSpin)
		{
			// ガチャ演出に入るSE
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
			// When the first price is zero, the confirm dialog is skipped and the spin starts
			// straight away.
			if(a_GachaButtonStruct.gachaVO.IsFirstPriceZero())
			{
				OnGachaSpinButtonCallback(GetGachaSpinStruct(a_GachaGroupVO, a_GachaButtonStruct), a_GachaButtonStruct);
				return;
			}
			// 可能であり追加でガチャ回せる
			m_GachaButtonType = a_GachaButtonStruct.buttonType;
			OpenGachaConfirmDialog(a_GachaGroupVO, a_GachaButtonStruct, GetGachaSpinStruct(a_GachaGroupVO, a_GachaButtonStruct));
		}
		else
		{
			int priceValue		= 0;
			string dialogTitle	= string.Empty;
			string dialogMessage = string.Empty;
			// UNDEFINED is -1, so each `UNDEFINED >= 0` test below is false and the price always
			// comes from GetGachaPriceToDraw.
			const int UNDEFINED = -1;

			if (a_GachaButtonStruct.buttonType == GachaButtonType.GOLD_COIN_BUTTON)
			{
				// With is_obt_progress set, gold purchases show the OBT error instead, and the
				// spin flag is cleared because no dialog follows.
				if (SVO.common_defines.is_obt_progress)
				{
					m_IsGachaAnimation = false;
					SA.m_CommonDialogCtrl.OpenShopOBTError();
					return;
				}

				priceValue = (UNDEFINED >= 0) ? UNDEFINED : (int)a_GachaButtonStruct.gachaVO.GetGachaPriceToDraw(CurrencyType.GOLD_COIN, a_GachaButtonStruct.isOneSpin);
				dialogMessage = text_mast_Proxy.Get_string("GACHA_DEFICIENT_GOLD_COIN");
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
				// No runs OnCancelBuyGoldCoin and Yes runs OnBuyGoldCoin, which opens the shop.
				// Both clear the spin flag.
				SA.m_CommonDialogCtrl.OpenRq(1, dialogTitle, dialogMessage, true,
				                             text_mast_Proxy.Get_string("GACHA_DONT_BUY_GOLD_COIN"), OnCancelBuyGoldCoin, false,
				                             string.Empty, null,
				                             true, text_mast_Proxy.Get_string("GACHA_BUY_GOLD_COIN"), OnBuyGoldCoin, false, false);
				SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			}
			else
			{
				if (a_GachaButtonStruct.buttonType == GachaButtonType.SILVER_COIN_BUTTON)
				{
					priceValue = (UNDEFINED >= 0) ? UNDEFINED : (int)a_GachaButtonStruct.gachaVO.GetGachaPriceToDraw(CurrencyType.SILVER_COIN, a_GachaButtonStruct.isOneSpin);
					// Shows the shortfall. For example, price 300 with 120 silver owned shows 180.
					dialogMessage = string.Format(text_mast_Proxy.Get_string("GACHA_DEFICIENT_SILVER_COIN"), priceValue - SVO.user_data.silver_coin);
				}
				else if (a_GachaButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_BUTTON || a_GachaButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON)
				{
					priceValue = (UNDEFINED >= 0) ? UNDEFINED : (int)a_GachaButtonStruct.gachaVO.GetGachaPriceToDraw(CurrencyType.GACHA_TICKET, a_GachaButtonStruct.isOneSpin);
					if (a_GachaButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON)
					{
						// Multi-ticket price is the single-draw price times the rounded count. For
						// example, 1 × 10 = 10, and with 4 tickets owned the message shows 6.
						int roundTime = GachaUtil.RoundSpinCount(a_GachaButtonStruct.buttonType, a_GachaGroupVO, a_GachaButtonStruct.gachaVO);
						priceValue = (int)a_GachaButtonStruct.gachaVO.GetGachaPriceToDraw(CurrencyType.GACHA_TICKET, true) * roundTime;
					}
					string itemId = a_GachaButtonStruct.isOneSpin ? a_GachaButtonStruct.gachaVO.use_item_id_one : a_GachaButtonStruct.gachaVO.use_item_id_n;
					var currentItem = SVO.item_list.GetItemVoFromId(itemId);
					// A ticket that is not in the item list counts as 0 owned.
					var currentCount = currentItem == null ? 0 : currentItem.cnt;
					dialogMessage = string.Format("チケットが{0}枚足りません。", priceValue - currentCount);
				}
				else
				{
					priceValue = (UNDEFINED >= 0) ? UNDEFINED : (int)a_GachaButtonStruct.gachaVO.GetGachaPriceToDraw(CurrencyType.COPPER_COIN, a_GachaButtonStruct.isOneSpin);
					if (a_GachaButtonStruct.buttonType == GachaButtonType.COPPER_COIN_MANY_BUTTON)
					{
						int roundTime = GachaUtil.RoundSpinCount(a_GachaButtonStruct.buttonType, a_GachaGroupVO, a_GachaButtonStruct.gachaVO);
						priceValue = (int)a_GachaButtonStruct.gachaVO.GetGachaPriceToDraw(CurrencyType.COPPER_COIN, true) * roundTime;
					}
					dialogMessage = string.Format(text_mast_Proxy.Get_string("GACHA_DEFICIENT_COPPER_COIN"), priceValue - SVO.user_data.copper_coin);
				}
				// A single close button that goes through OnCancelBuyGoldCoin, so the spin flag is
				// cleared.
				SA.m_CommonDialogCtrl.OpenRq(1, dialogTitle, dialogMessage, false,
				                             string.Empty, null,
				                             true, text_mast_Proxy.Get_string("GACHA_CLOSE"), OnCancelBuyGoldCoin, false,
				                             string.Empty, null,
				                             false, true, AnimatorUpdateMode.Normal, null);
			}
		}
	}

	// ガチャ確認をYESで演出を開始する
	private void OnGachaSpinButtonCallback(GachaSpinStruct a_GachaSpinStruct, GachaButtonStruct a_GachaButtonStruct)
	{
		// スピン情報をメンバ変数に格納
		m_GachaSpinStruct = a_GachaSpinStruct;
		
		// ガチャ回した回数
		m_GachaSpinCount = GetSakashoLogToGachaSpinCount(a_GachaSpinStruct.times, a_GachaButtonStruct);
		
		// ガチャスピンAPIに接続
		ModeChange(MODE.GACHA_SPIN_API_INIT);
	}
	// ガチャ演出が終了したタイミングで呼ばれる
	private void GachaRenditionFinishCallBack()
	{
		// クリック連打防止
		if (IsClickLock())
		{
			// Both the rendition and the result controller are given this callback, so the lock
			// lets only the first call go through.
			return;
		}
		
		ClickLock();

		m_BaseDebug.Log("== ガチャ演出コールバック ==");
		// 演出閉じる音を鳴らす
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
		// アクセサリ獲得数加算
		UpdateAccessoryCount(m_GachaResultResponseVO.gacha);
		// ボーナス報酬があればアクセサリ獲得数を加算
		if (m_GachaResultResponseVO.HasRewardBonus())
		{
			UpdateAccessoryCount(m_GachaResultResponseVO.bonus);
		}

		SA.m_CommonCanvasCtrl.Fade2DIn();
		SQ_GachaRenditionCtrl.Instance.FadeInRendition(null);

		ModeChange(MODE.GACHA_RENDITION_CLOSE_INIT);
	}

	/// <summary>
	/// アクセサリ獲得数加算
	/// </summary>
	private void UpdateAccessoryCount(List<RewardBase> rewardList)
	{
		// Each accessory reward adds 1 to the skl or equ counter up to its maximum. For example,
		// 99 of 100 becomes 100, and a second one leaves it at 100. Other reward types and other
		// accessory types are skipped.
		for (int i = 0; i < rewardList.Count; i++)
		{
			// アクセサリ以外は対象外
			if (rewardList[i].m_RewardType != RewardType.ACCESSORY)
			{
				continue;
			}
			
			accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardList[i].m_RewardId);
			
			if (accessoryVO.accessory_type == "skl")
			{
				if (SVO.user_data.curr_skl_accessory_cnt + 1 <= SVO.user_data.max_skl_accessory_cnt)
				{
					SVO.user_data.curr_skl_accessory_cnt += 1;
				}
			}
			else if (accessoryVO.accessory_type == "equ")
			{
				if (SVO.user_data.curr_equ_accessory_cnt + 1 <= SVO.user_data.max_equ_accessory_cnt)
				{
					SVO.user_data.curr_equ_accessory_cnt += 1;
				}
			}
		}
	}
	
	private void AddGoldCoinCallback()
	{
		// Under is_obt_progress, only the OBT error dialog is shown and the lock is left as it
		// was.
		if (SVO.common_defines.is_obt_progress)
		{
			SA.m_CommonDialogCtrl.OpenShopOBTError();
			return;
		}

		ClickLock();
		ModeChange(MODE.SHOP_IAP_LIST_INIT);
	}
	
	private void GachaHistoryButtonCallBack()
	{
		// 開けるかどうか
		if (!CheckOpenDialog())
		{
			return;
		}

		ClickLock();
		// History always opens at page 1. The pager then asks for other pages.
		m_GachaHistoryPageIndex = 1;
		ModeChange(MODE.GACHA_HISTORY_LIST_API_INIT);
		return;
	}

	private void GachaHistoryPagerButtonCallback(int pageIndex)
	{
		// ロック判定
		if (IsClickLock())
		{
			return;
		}

		ClickLock();
		// Paging logs the view and fetches the requested page. GACHA_HISTORY_LIST_API_LOOP
		// refreshes the dialog that is already open.
		SA.m_HadoopLogManager.Add("GACHA_CLICK_HISTORY", "gacha_control_id", GetViewGachaControlId());
		m_GachaHistoryPageIndex = pageIndex;
		ModeChange(MODE.GACHA_HISTORY_LIST_API_INIT);
	}

	//ガチャ履歴を閉じる
	private void GachaHistoryCloseButtonCallBack()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();
		ModeChange(MODE.GACHA_HISTORY_CLOSE_INIT);
	}

	private void GachaInfoOpenButtonCallback()
	{
		//開けるかどうか
		if (!CheckOpenDialog())
		{
			return;
		}

		ClickLock();

		SA.m_HadoopLogManager.Add("GACHA_CLICK_DETAIL", "gacha_control_id", GetViewGachaControlId());
		ModeChange(MODE.GACHA_INFO_OPEN_INIT);
	}
	private void GachaInfoCloseButtonCallback()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();
		ModeChange(MODE.GACHA_INFO_CLOSE_INIT);
	}
	private void GachaInfoVoiceButtonCallback(string chara_id, Action voiceLoadedCallback)
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();

		// 同じキャラのボイスボタンをタップした場合はボイスだけ止める
		if (m_VoiceCharaId == chara_id)
		{
			SA.m_SoundManagerCtrl.StopAllVoice();
			voiceLoadedCallback();
		}
		else
		{
			// New character: the id and callback are stored, and GACHA_INFO_VOICE_LOAD_LOOP calls
			// the callback after loading.
			m_VoiceCharaId = chara_id;
			m_VoiceLoadedCallback = voiceLoadedCallback;
			ModeChange(MODE.GACHA_INFO_VOICE_LOAD_INIT);
		}
	}

	private void GachaStepInfoOpenButtonCallback()
	{
		//開けるかどうか
		if (!CheckOpenDialog())
		{
			return;
		}

		ClickLock();

		ModeChange(MODE.GACHA_STEP_INFO_OPEN_INIT);
	}
	private void GachaStepInfoCloseButtonCallback()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();
		ModeChange(MODE.GACHA_STEP_INFO_CLOSE_INIT);
	}

	private void GachaHelpViewOpenButtonCallback()
	{
		// ロック判定
		if (IsClickLock())
		{
			return;
		}

		ClickLock();
		// The same load path as automatic opening, except that m_IsAutoOpenGachaHelp is false
		// here.
		ModeChange(MODE.GACHA_BOX_INFO_LOAD_INIT);
	}
	private void BoxGachaHelpViewCloseButtonCallback()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();

		ModeChange(MODE.GACHA_BOX_INFO_CLOSE_INIT);
	}

	private void BoxGachaResetButtonCallback()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();

		// Only opens the confirmation. The reset API runs after Yes in GACHA_BOX_RESET_CHECK_LOOP.
		ModeChange(MODE.GACHA_BOX_RESET_CHECK_INIT);
	}

	private void BoxGachaItemListButtonCallback()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
		ModeChange(MODE.GACHA_BOX_ITEM_LIST_OPEN_INIT);
	}

	// 特定商取引法ボタン
	private void TokushoButtonCallBack()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();
		// Opens the web view with the legal URL cached during startup.
		ModeChange(MODE.TOKUSHO_WEB_VIEW_OPEN_INIT);
	}
	
	// ガチャ確率ボタン
	private void ProbabilityButtonCallBack(GachaVO gachaVO)
	{
		if (IsClickLock())
		{
			return;
		}

		ClickLock();
		
		// 再生するキャラクターのボイスがある時はボイスを止める
		if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
		{
			// Voices are stopped so they do not keep playing under the web view.
			SA.m_SoundManagerCtrl.StopAllVoice();
		}

		m_GachaVO = gachaVO;
		ModeChange(MODE.PROBABILITY_WEB_VIEW_OPEN_INIT);
	}

	/// <summary>
	/// Builds the spin request. The symbol encodes the currency: S, G, C or I. times stays 1 except
	/// for the multi-draw buttons. Ticket spins choose an item id, and box gachas always use the
	/// one-draw item. An unlisted button type gives an empty symbol and item.
	/// </summary>
	private GachaSpinStruct GetGachaSpinStruct(GachaGroupVO a_GachaGroupVO, GachaButtonStruct a_GachaButtonStruct)
	{
		int times = 1;
		string symbol = string.Empty;
		string itemId = string.Empty;

		switch (a_GachaButtonStruct.buttonType)
		{
		case GachaButtonType.SILVER_COIN_BUTTON:
			symbol = "S";
			break;
		case GachaButtonType.GOLD_COIN_BUTTON:
			symbol = "G";
			break;
		case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
			symbol = "C";
			break;
		case GachaButtonType.COPPER_COIN_MANY_BUTTON:
			// Copper multi-draw asks for the VO's maximum copper count in one request.
			times = a_GachaButtonStruct.gachaVO.m_MaxGachaCopperCount;
			symbol = "C";
			break;
		case GachaButtonType.GACHA_TICKET_BUTTON:
		case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
			symbol = "I";
			
			if (a_GachaGroupVO.gacha_type.Equals("box"))
			{
				// Boxガチャは1回分のアイテムIDのみ使用する
				itemId = a_GachaButtonStruct.gachaVO.use_item_id_one;
			}
			else
			{
				itemId = a_GachaButtonStruct.isOneSpin ? a_GachaButtonStruct.gachaVO.use_item_id_one : a_GachaButtonStruct.gachaVO.use_item_id_n;
			}
			break;
		case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
			// The multi-ticket count comes from GachaUtil and takes into account the box's
			// remaining count and spin type.
			times = GachaUtil.RoundSpinCount(a_GachaButtonStruct.buttonType, a_GachaGroupVO, a_GachaButtonStruct.gachaVO, a_GachaButtonStruct.boxRemainCount, a_GachaButtonStruct.boxSpinType);

			// チケットボタンと同じ
			symbol = "I";
			if (a_GachaGroupVO.gacha_type.Equals("box"))
			{
				// Boxガチャは1回分のアイテムIDのみ使用する
				itemId = a_GachaButtonStruct.gachaVO.use_item_id_one;
			}
			else
			{
				itemId = a_GachaButtonStruct.isOneSpin ? a_GachaButtonStruct.gachaVO.use_item_id_one : a_GachaButtonStruct.gachaVO.use_item_id_n;
			}
			break;
		}

		return new GachaSpinStruct(a_GachaGroupVO.gacha_control_id, a_GachaButtonStruct.gachaVO.step_no.ToString(), (uint)times, symbol, itemId, a_GachaButtonStruct.isOneSpin, a_GachaButtonStruct.isDiscount, a_GachaButtonStruct.isFixed);
	}

	private void OpenGachaConfirmDialog(GachaGroupVO a_GachaGroupVO, GachaButtonStruct a_GachaButtonStruct, GachaSpinStruct a_SpinStruct)
	{
		var vo = a_GachaButtonStruct.gachaVO;
		var buttonType = a_GachaButtonStruct.buttonType;

		// Cleared before the dialog opens. Yes stores the spin call and No stores the cancel, and
		// each then starts the dialog's close.
		m_GachaSpinCheckCallback = null;
		m_GachaConfirmDialogCtrl.Init(() =>
		{
			m_GachaSpinCheckCallback = () => OnGachaSpinButtonCallback(a_SpinStruct, a_GachaButtonStruct);
			ModeChange(MODE.GACHA_SPIN_CHECK_CLOSE_INIT);
		}, () =>
		{
			m_GachaSpinCheckCallback = () =>
			{
				m_IsGachaAnimation = false;
				ModeChange(MODE.INPUT_WAIT_INIT);
			};
			ModeChange(MODE.GACHA_SPIN_CHECK_CLOSE_INIT);
		}, false);

		long current = 0;
		long remain = 0;
		// The display count starts at times_one or times_n. The multi-draw cases below replace it
		// with the rounded count.
		int spinTime = a_SpinStruct.is_one_spin ? vo.times_one : vo.times_n;
		int digit = 0;
		var currencyType = GachaFunctionPresenter.ConvertGachaButtonTypeIntoCurrencyType(buttonType);
		var priceValue = vo.GetGachaPriceToDraw(currencyType, a_SpinStruct.is_one_spin);
		switch (buttonType)
		{
			case GachaButtonType.UNDEFIND: break;
			case GachaButtonType.GOLD_COIN_BUTTON:
				current = SVO.user_data.gold_coin;
				digit = OutGameConst.GoldStringLength;
				remain = current - priceValue;
				break;
			case GachaButtonType.SILVER_COIN_BUTTON:
				current = SVO.user_data.silver_coin;
				digit = OutGameConst.SilverStringLength;
				remain = current - priceValue;
				break;
			case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
				current = SVO.user_data.copper_coin;
				digit = OutGameConst.CopperStringLength;
				remain = current - priceValue;
				// Copper: remain is worked out from the raw amount, and only then is current
				// replaced with its display form.
				current = OutGameUtility.GetDispCopperCoin(SVO.user_data.copper_coin);
				break;
			case GachaButtonType.COPPER_COIN_MANY_BUTTON:
				current = SVO.user_data.copper_coin;
				spinTime = GachaUtil.RoundSpinCount(buttonType, a_GachaGroupVO, vo);
				digit = OutGameConst.CopperStringLength;
				// For example, price 100 × 10 draws with 1500 copper leaves 500.
				remain = current - priceValue * spinTime;
				current = OutGameUtility.GetDispCopperCoin(SVO.user_data.copper_coin);
				break;
			case GachaButtonType.GACHA_TICKET_BUTTON:
			case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
				current = SVO.item_list.GetItemVoFromId(a_SpinStruct.item_id).cnt;
				digit = OutGameConst.TicketStringLength;
				remain = current - priceValue;
				break;
			case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
				current = SVO.item_list.GetItemVoFromId(a_SpinStruct.item_id).cnt;
				spinTime = GachaUtil.RoundSpinCount(buttonType, a_GachaGroupVO, vo, a_GachaButtonStruct.boxRemainCount, a_GachaButtonStruct.boxSpinType);
				digit = OutGameConst.TicketStringLength;
				// Discounted multi-ticket: for example, normal price 1, maximum count 10 and a
				// GetGachaPriceToDraw value of 2 subtract 1 × 10 − 2 = 8 from current.
				if (vo.discount_type.Equals("discount"))
				{
					// 割引時の消費数 = 通常価格 * 最大回数 - 割引価格
					int roundTime = (int)vo.GetGachaPriceToDraw(currencyType, a_GachaButtonStruct.isOneSpin);
					int beforePrice = (int)vo.m_NormalGachaPrice(buttonType, a_GachaButtonStruct.isOneSpin);
					int maxTime = vo.m_MaxGachaTicketCount;
					int rickCount = beforePrice * maxTime - roundTime;
					remain = current - rickCount;
				}
				else
				{
					remain = current - priceValue * spinTime;
				}
				break;
		}

		// Both numbers are formatted to the digit width set for that currency above.
		string currentStr = NumberExtension.ToStringNumberDigit(current, digit);
		string remainStr = NumberExtension.ToStringNumberDigit(remain, digit);
		// An item icon is passed only for ticket spins, which are the ones that carry an item id.
		if (StringExtension.IsNullOrNullStringOrEmpty(a_SpinStruct.item_id))
		{
			m_GachaConfirmDialogCtrl.SetDisplay(buttonType, currentStr, remainStr, spinTime, null);
		}
		else
		{
			m_GachaConfirmDialogCtrl.SetDisplay(buttonType, currentStr, remainStr, spinTime, m_GachaTopScreenCtrl.GetItemCurrencyIcon(a_SpinStruct.item_id));
		}

		m_GachaButtonType = buttonType;
		ModeChange(MODE.GACHA_SPIN_CHECK_OPEN_INIT);
	}

	// ショップボタン
	private void OnBuyGoldCoin()
	{
		if (IsClickLock())
		{
			return;
		}
		ClickLock();

		// Opens the shop, clears the spin flag, and closes the shortage dialog. The shop's close
		// callback later returns to input wait.
		ModeChange(MODE.SHOP_IAP_LIST_INIT);

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
		m_IsGachaAnimation = false;
		SA.m_CommonDialogCtrl.CloseRq();
	}
	// 購入しない
	private void OnCancelBuyGoldCoin()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		// Lets the next gacha press through after a shortage or cancel dialog.
		m_IsGachaAnimation = false;
		SA.m_CommonDialogCtrl.CloseRq();
	}
	
	private void OpenIapList()
	{
		// このシーン上に追加でシーンを表示
		SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.SHOP_DIALOG,
			() =>
			{
				// After a purchase the gacha buttons and money text are refreshed, because owned
				// amounts may have changed.
				SQ_ShopDialogCtrl.Instance.SetCallbackClose(() => ModeChange(MODE.INPUT_WAIT_INIT));
				SQ_ShopDialogCtrl.Instance.SetCallbackPurchaseSuccess(() =>
				{
					// 所持通貨数が変わる可能性があるので更新
					m_GachaTopScreenCtrl.UpdateButtonDisplay();
					m_GachaTopScreenCtrl.UpdateMoneyText(string.Empty);
				});
			}
		);
	}

	#endregion

	// ボタンロック状態を更新
	private void UpdateClickLock()
	{
		// ボタンがアニメーション中ではなく、BGも移動していなければロック解除
		if (!m_BannerScroller.IsMovingBanner && m_GachaCarouselScroll.IsExitChangeGacha)
		{
			// 解除
			if (!IsClickLock())
			{
				return;
			}
			// Runs on every INPUT_WAIT_LOOP frame. A lock set by a button callback is therefore
			// released here once banner and carousel are still, unless the callback has already
			// changed the mode.
			ClickUnLock();
		}
		// 何か動いていたらロック
		else
		{
			if (IsClickLock())
			{
				return;
			}
			// Any banner or carousel movement locks input until it stops.
			ClickLock();
		}
	}

	// 未読確認済みガチャリストを、トップ画面から取得したガチャリストとマージして保存し直す
	private void CheckHelpViewedGachaList(List<string> beforeUseGachaIdList, List<string> nowUseGachaIdList, string saveKey)
	{
		// Goes backward so removals do not skip entries. For example, [A, B, C] with current ids
		// [C] drops B, then A, and saves [C].
		for (int i = beforeUseGachaIdList.Count - 1; i >= 0; i--)
		{
			if (!nowUseGachaIdList.Contains(beforeUseGachaIdList[i]))
			{
				beforeUseGachaIdList.Remove(beforeUseGachaIdList[i]);
			}
		}

		GachaProxy.SaveViewedHelpGachaIds(beforeUseGachaIdList, saveKey);
	}

	#endregion
	#region tutorial

	/// <summary>
	/// Any stage other than NONE counts, including PROGRESS_API after a failed progress report.
	/// </summary>
	private bool IsTutorial
	{
		get { return m_TutorialProgress != TutorialProgress.NONE; }
	}
	
	/// <summary>
	/// True only for the stages whose navigator message opens as the UI appears. GACHA_BEFORE opens
	/// from the close of the BATTLE_AFTER message instead.
	/// </summary>
	private bool NeedToOpenTutorialNavi
	{
		get
		{
			return m_TutorialProgress == TutorialProgress.BATTLE_AFTER
				|| m_TutorialProgress == TutorialProgress.GACHA_AFTER;
		}
	}

	/// <summary>
	/// Tutorial flow: BATTLE_AFTER message, then GACHA_BEFORE message, then GACHA input. A spin
	/// reports progress and plays the rendition. GACHA_AFTER then reloads through the skip path and
	/// shows its message, and closing that message loads the new-player scene.
	/// </summary>
	private void TutorialUpdate()
	{
		switch (m_Mode)
		{
		// The guide UI and navigator scene load only if they are missing, so the second pass after
		// the spin reuses them. Any tip loading screen is asked to close.
		case MODE.TUTORIAL_NAVI_LOAD_INIT:
			// ガイドUI
			if (SA.m_TutorialManager == null) { TutorialManager.LoadUIPrefab(transform); }
			
			// ナビゲータ
			if (SQ_TutorialNavigatorCtrl.Instance == null)
			{
				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.TUTORIAL_NAVIGATOR, null);
			}

            // チュートリアル　ロード画面
            if (!SA.m_TipLoadingCtrl.IsClose())
            {
				SA.m_TipLoadingCtrl.CloseRq();
			}

			ModeChange(MODE.TUTORIAL_NAVI_LOAD_LOOP);
			break;
		case MODE.TUTORIAL_NAVI_LOAD_LOOP:
			// ガイド
			if (SA.m_TutorialManager == null) { break; }

			// シーン
			if (SQ_TutorialNavigatorCtrl.Instance == null) { break; }
			// Waits for the guide, the navigator's setup and the tip screen's close before taking
			// the navigator.
			if (!SQ_TutorialNavigatorCtrl.Instance.IsSetupComplete) { break; }

            // ロード画面が消えたか
            if (!SA.m_TipLoadingCtrl.IsClose())
            {
				break;
			}

            // ナビゲータ
			m_NaviCtrl	= SQ_TutorialNavigatorCtrl.Instance;
			// The navigator background shows only for the stages that open a message on entry.
			m_NaviCtrl.SetBGActive(NeedToOpenTutorialNavi);
			m_NaviCtrl.SetOnTouchScreenCallback(OnClickTutorialNavi);

			ModeChange(MODE.UI_OPEN_INIT);

			break;
		case MODE.TUTORIAL_NAVI_OPEN_INIT:
			// メッセージ登録 
			switch (m_TutorialProgress)
			{
			// Only GACHA_BEFORE fades out here and changes the BGM, because closing BATTLE_AFTER
			// faded in.
			case TutorialProgress.BATTLE_AFTER:
				m_NaviCtrl.MessageSetup(SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.BATTLE_AFTER);
				break;
			case TutorialProgress.GACHA_BEFORE:
				m_NaviCtrl.MessageSetup(SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.GACHA_BEFORE);
				SA.m_CommonCanvasCtrl.Fade2DOut();
				PlayBGM(TUTORIAL_BGM_NAME);
				break;
			case TutorialProgress.GACHA_AFTER:
				m_NaviCtrl.MessageSetup(SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.GACHA_AFTER);
				break;
			}

			// ナビ表示
			m_NaviCtrl.UIOpenRq();
			// Header, info, history and add-gold buttons are disabled while the tutorial message
			// is open.
			this.SetTutorialUI();

			ModeChange(MODE.TUTORIAL_NAVI_OPEN_LOOP);
			break;
		case MODE.TUTORIAL_NAVI_OPEN_LOOP:
			// Waits for the open animation and any fade before playing the first message.
			if (m_NaviCtrl.IsUIOpenRq()) { return; }
			if (SA.m_CommonCanvasCtrl.IsFade()) { return; }
			
			// 最初のトークを再生する
			m_NaviCtrl.NextMessage();

			ModeChange(MODE.TUTORIAL_NAVI_LOOP);
			break;

		// - close
		case MODE.TUTORIAL_NAVI_CLOSE_INIT:
			m_NaviCtrl.UICloseRq();
			// Closing BATTLE_AFTER fades in, to cover the change to the GACHA_BEFORE message.
			if (m_TutorialProgress == TutorialProgress.BATTLE_AFTER)
			{
				SA.m_CommonCanvasCtrl.Fade2DIn();
			}
			ModeChange(MODE.TUTORIAL_NAVI_CLOSE_LOOP);
			break;
		case MODE.TUTORIAL_NAVI_CLOSE_LOOP:
			if (m_NaviCtrl.IsUICloseRq()) { return; }
			if (SA.m_CommonCanvasCtrl.IsFade()) { return; }
			m_NaviCtrl.SetBGActive(false);

			// BATTLE_AFTER moves on to the GACHA_BEFORE message. GACHA_BEFORE moves on to GACHA,
			// which allows the single spin.
			if (m_TutorialProgress == TutorialProgress.BATTLE_AFTER)
			{
				m_TutorialProgress = TutorialProgress.GACHA_BEFORE;
				ModeChange(MODE.TUTORIAL_NAVI_OPEN_INIT);
			}
			else if (m_TutorialProgress == TutorialProgress.GACHA_BEFORE)
			{
				m_TutorialProgress = TutorialProgress.GACHA;
				ModeChange(MODE.INPUT_WAIT_INIT);
			}

			break;
		case MODE.TUTORIAL_PROGRESS_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			// Sends the same key and value that START compares against when deciding tutorial
			// mode.
			MemberProxy.TutorialProgress(8001, 26);
			ModeChange(MODE.TUTORIAL_PROGRESS_API_LOOP);
			break;
		case MODE.TUTORIAL_PROGRESS_API_LOOP:
			if (!MemberProxy.m_TutorialProgress.m_callback_task_finish) { return; }

			SA.m_APILoadingCtrl.CloseRq();
			if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1)
			{
				ModeChange(MODE.TUTORIAL_PROGRESS_API_ERROR_DIALOG_INIT);
				break;
			}

			// 演出画面へ
			SA.m_APILoadingCtrl.CloseRq();
			// On success the rendition loads behind the fade and cover, as on the normal spin
			// path.
			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_ChangeViewLoadingCtrl.OpenRq();

			ModeChange(MODE.GACHA_RENDITION_LOAD_INIT);
			break;
		case MODE.TUTORIAL_PROGRESS_API_ERROR_DIALOG_INIT:
			// The stage becomes PROGRESS_API. A COMMON error retries the report, and any other
			// type ends in ERROR_FINISH.
			m_TutorialProgress = TutorialProgress.PROGRESS_API;
			SA.m_APIErrorDialogCtrl.OpenErrorDialog(
				MemberProxy.m_TutorialProgress.GetErrorCode(),
				(APIErrorDialogCtrl.ERROR_TYPE errorType) => 
				{
					if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
					{
						ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
						return;
					}
					ModeChange(MODE.ERROR_FINISH);
				},
				string.Empty,
				true
			);
			ModeChange(MODE.TUTORIAL_PROGRESS_API_ERROR_DIALOG_LOOP);
			break;
		case MODE.TUTORIAL_PROGRESS_API_ERROR_DIALOG_LOOP:
			break;

		// - tutorial close
		case MODE.TUTORIAL_CLOSE_INIT:
			m_BaseDebug.Log(MODE.TUTORIAL_CLOSE_INIT);
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			
			// 再生するキャラクターのボイスがある時はボイスを止める
			if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
			{
				SA.m_SoundManagerCtrl.StopAllVoice();
			}
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

			// ヘッダー非同期エラー対策（アニメーションイベントからSetActiveされる）
			SA.m_HeaderCtrl.SetActiveUiObject(false);

			ModeChange(MODE.TUTORIAL_CLOSE_LOOP);
			break;
		case MODE.TUTORIAL_CLOSE_LOOP:
			// Once the cover is open, everything is destroyed, the new-player scene loads, and the
			// mode parks in CLOSE.
			if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) { break; }
			
			AllDestroyGameObjectAndCtrl();
			SA.m_SQManager.LoadAsync(SQManager.SQ.NEW_PLAYER, null);

			ModeChange(MODE.CLOSE);
			break;
		}
	}
	
	/// <summary>
	/// Turns off the header buttons, the info and history buttons, and the add-gold button, and
	/// tints the add-gold button gray by hand, so that the tutorial spin is the only thing that can
	/// be pressed.
	/// </summary>
	private void SetTutorialUI()
	{
		// header
		SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(false);
		this.m_GachaCarouselScroll.GetGachaInfoButton().SetInteractiveWithText(1, false);
		this.m_GachaCarouselScroll.GetGachaHistoryButton().SetInteractiveWithText(1, false);

		// - add gold
		ButtonCtrl addGoldCoinButton = m_GachaTopScreenCtrl.GetAddGoldCoinButton();
		addGoldCoinButton.SetInteractiveNoChangeColor(false);
		addGoldCoinButton.GetComponent<Image>().color = Color.gray;
	}

	/// <summary>
	/// Taps do nothing until a message is showing. The remaining messages are shown first. After
	/// the last one, GACHA_AFTER ends the tutorial, while the two earlier stages close the
	/// navigator and move to their next stage.
	/// </summary>
	private void OnClickTutorialNavi()
	{
		if (!m_NaviCtrl.IsMessageOpen()) { return; }

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
		
		// 次のメッセージが存在するなら送る
		if (m_NaviCtrl.IsExistNextMessage())
		{
			m_NaviCtrl.NextMessage();
			return;
		}

		// チュートリアル進行度にしたがって終了アニメーションを変える
		if (m_TutorialProgress == TutorialProgress.GACHA_AFTER)
		{
			ModeChange(MODE.TUTORIAL_CLOSE_INIT);
		}
		else if (m_TutorialProgress == TutorialProgress.BATTLE_AFTER
			|| m_TutorialProgress == TutorialProgress.GACHA_BEFORE)
		{
			ModeChange(MODE.TUTORIAL_NAVI_CLOSE_INIT);
		}
	}

	/// <summary>
	/// Stages in the order they are normally passed through. PROGRESS_API is set only when the
	/// progress report fails.
	/// </summary>
	private enum TutorialProgress
	{
		NONE		= 0,		// チュートリアル外
		BATTLE_AFTER,			// 単発クエスト終了後
		GACHA_BEFORE,			// ガチャ初回開始前
		GACHA,					// ガチャ初回中
		GACHA_AFTER,			// ガチャ初回後
		PROGRESS_API,			// チュートリアル進行状態通知API中
	}
	
	#endregion

	/// <summary>
	/// Choice made in the reset dialogs. SELECT_WAIT holds the LOOP states until a button is
	/// pressed.
	/// </summary>
	private enum BoxGachaResetState
	{
		SELECT_WAIT	= 0,		// 選択待ち
		CANCEL,					// キャンセル
		RESET,					// リセット実行
	}

	/// <summary>
	/// Most steps come as INIT and LOOP pairs. ModeChange sends each name to SQManager through
	/// ToString, so renaming a value changes those debug logs.
	/// </summary>
	public enum MODE
	{
		NONE = 0,
		START,
		GACHA_LIST_API_INIT,
		GACHA_LIST_API_LOOP,
		GACHA_LIST_API_SKIP,
		GACHA_LIST_API_END,
		BOX_GACHA_LIST_API_INIT,
		BOX_GACHA_LIST_API_LOOP,
		ITEM_LIST_API_INIT,
		ITEM_LIST_API_LOOP,
		DATA_LOAD_INIT,
		DATA_LOAD_LOOP,
		BANNER_DATA_LOAD_INIT,
		BANNER_DATA_LOAD_LOOP,
		BANNER_DATA_ERROR_DIALOG_LIST_CHECK,
		BANNER_DATA_ERROR_DIALOG_OPEN,
		BANNER_DATA_ERROR_DIALOG_LOOP,
		GACHA_IMAGE_DATA_LOAD_INIT,
		GACHA_IMAGE_DATA_LOAD_LOOP,
		GACHA_IMAGE_ERROR_DIALOG_LIST_CHECK,
		GACHA_IMAGE_ERROR_DIALOG_OPEN,
		GACHA_IMAGE_ERROR_DIALOG_LOOP,
		DATA_LOAD_DETAIL_INIT,
		DATA_LOAD_DETAIL_LOOP,
		DATA_LOAD_DETAIL_ERROR_DIALOG_LIST_CHECK,
		DATA_LOAD_DETAIL_ERROR_DIALOG_OPEN,
		DATA_LOAD_DETAIL_ERROR_DIALOG_LOOP,
		UI_OPEN_INIT,
		UI_OPEN_LOOP,
		SAKASHO_GET_TOKUSHO_URL_INIT,
		SAKASHO_GET_TOKUSHO_URL_LOOP,
		GACHA_SPIN_API_INIT,
		GACHA_SPIN_API_LOOP,
		GACHA_RENDITION_LOAD_INIT,
		GACHA_RENDITION_LOAD_LOOP,
		GACHA_RENDITION_INIT,
		GACHA_RENDITION_LOOP,
		GACHA_RENDITION_CLOSE_INIT,
		GACHA_RENDITION_CLOSE_LOOP,
		GACHA_RESULT_INIT,
		GACHA_RESULT_LOOP,
		GACHA_HISTORY_LIST_API_INIT,
		GACHA_HISTORY_LIST_API_LOOP,
		GACHA_HISTORY_OPEN_INIT,
		GACHA_HISTORY_OPEN_LOOP,
		GACHA_HISTORY_CLOSE_INIT,
		GACHA_HISTORY_CLOSE_LOOP,
		GACHA_INFO_OPEN_INIT,
		GACHA_INFO_OPEN_LOOP,
		GACHA_INFO_CLOSE_INIT,
		GACHA_INFO_CLOSE_LOOP,
		GACHA_INFO_VOICE_LOAD_INIT,
		GACHA_INFO_VOICE_LOAD_LOOP,
		GACHA_STEP_INFO_OPEN_INIT,
		GACHA_STEP_INFO_OPEN_LOOP,
		GACHA_STEP_INFO_CLOSE_INIT,
		GACHA_STEP_INFO_CLOSE_LOOP,
		GACHA_BOX_INFO_LOAD_INIT,
		GACHA_BOX_INFO_LOAD_LOOP,
		GACHA_BOX_INFO_ERROR_DIALOG_LIST_CHECK,
		GACHA_BOX_INFO_ERROR_DIALOG_OPEN,
		GACHA_BOX_INFO_ERROR_DIALOG_LOOP,
		GACHA_BOX_INFO_OPEN_INIT,
		GACHA_BOX_INFO_OPEN_LOOP,
		GACHA_BOX_INFO_CLOSE_INIT,
		GACHA_BOX_INFO_CLOSE_LOOP,
		GACHA_SPIN_CHECK_OPEN_INIT,
		GACHA_SPIN_CHECK_OPEN_LOOP,
		GACHA_SPIN_CHECK_CLOSE_INIT,
		GACHA_SPIN_CHECK_CLOSE_LOOP,
		GACHA_LIST_UPDATE_INIT,
		GACHA_LIST_UPDATE_LOOP,
		GACHA_BOX_ITEM_LIST_OPEN_INIT,
		GACHA_BOX_ITEM_LIST_OPEN_LOOP,
		GACHA_BOX_ITEM_LIST_CLOSE_INIT,
		GACHA_BOX_ITEM_LIST_CLOSE_LOOP,
		GACHA_BOX_RESET_CHECK_INIT,
		GACHA_BOX_RESET_CHECK_LOOP,
		GACHA_BOX_RESET_INIT,
		GACHA_BOX_RESET_LOOP,
		GACHA_BOX_RESET_DIALOG_LOOP,
		GACHA_BOX_RESET_NOTIFICATION_DIALOG_INIT,
		GACHA_BOX_RESET_NOTIFICATION_DIALOG_LOOP,
		TOKUSHO_WEB_VIEW_OPEN_INIT,
		TOKUSHO_WEB_VIEW_OPEN_LOOP,
		PROBABILITY_WEB_VIEW_OPEN_INIT,
		PROBABILITY_WEB_VIEW_OPEN_LOOP,
		ACCESSORY_LIST_API_INIT,
		ACCESSORY_LIST_API_LOOP,
		SHOP_IAP_LIST_INIT,
		SHOP_API_LIST_LOOP,
		INPUT_WAIT_INIT,
		INPUT_WAIT_LOOP,
		GACHA_EMPTY_LIST_ERROR_DIALOG_INIT,
		GACHA_EMPTY_LIST_ERROR_DIALOG_LOOP,
		CLOSE_INIT,
		CLOSE_LOOP,
		RETURN_MY_PAGE,
		RETURN_QUEST_PAGE,
		RETURN_TITLE,
		CLOSE,
		ERROR_FINISH,
		TUTORIAL_NAVI_LOAD_INIT,
		TUTORIAL_NAVI_LOAD_LOOP,
		TUTORIAL_NAVI_OPEN_INIT,
		TUTORIAL_NAVI_OPEN_LOOP,
		TUTORIAL_NAVI_LOOP,
		TUTORIAL_NAVI_CLOSE_INIT,
		TUTORIAL_NAVI_CLOSE_LOOP,
		TUTORIAL_PROGRESS_API_INIT,
		TUTORIAL_PROGRESS_API_LOOP,
		TUTORIAL_PROGRESS_API_ERROR_DIALOG_INIT,
		TUTORIAL_PROGRESS_API_ERROR_DIALOG_LOOP,
		TUTORIAL_CLOSE_INIT,
		TUTORIAL_CLOSE_LOOP,
	}
}
