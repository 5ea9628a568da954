/*
 * Runs the home screen as a frame-driven state machine: Update switches on m_Mode, and each case
 * either starts some work and moves to a matching *_LOOP mode, or waits there until a server call,
 * fade, load or dialog reports it is done. Startup fetches the character list, home data, finished
 * requests and a request proposal, then builds the header, character model, voice bank, background
 * and banners before fading the page in. After the page opens, pending items play in a fixed
 * priority: unread opening events, finished-request renditions, a proposed scenario, then the
 * daily fatigue or left scene. After that the idle click loop or the step-by-step tutorial takes
 * over. Button, banner and dialog callbacks change m_Mode or m_AfterCloseMode from outside Update,
 * and CLOSE_LOOP tears the page down and loads the scene chosen by m_AfterCloseMode. State is
 * shared through the static SVO and SA holders, and PlayerPrefs keys carry the daily fatigue, left
 * and first-login flags between sessions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------
// マイページ
// 開始コルーチン
// リソース(計算必要)
// 依頼挑戦(API)
// 疲労放置吹出し取得
// UIオープンコルーチン
// リソース
// UIオープン演出(UI、モデル、背景)
// ループ中定期的チェック(疲労放置吹出し取得)
// リソース(計算必要)
// 依頼挑戦(API)
// 疲労放置イベント
// UIオープンコルーチン
// ---------------------------------------------

public class SQ_MyPageCtrl : MonoBehaviour 
{
	//---------------------
	// 作業用
	private BaseDebug m_BaseDebug = new BaseDebug();
	
	//---------------------
	// 外部入力

	[SerializeField]
	public MODE m_Mode = MODE.NONE;

	//---------------------
	// 内部変数

	// CLOSEのときの次モード
	private MODE m_AfterCloseMode = MODE.NONE;

	/// <summary>
	/// Mode that the error dialog opened by HandleError sends the machine back to when the error is
	/// a common one. Each API *_INIT case stores itself here before sending, so a retry issues the
	/// same request again. HOME_NEWS_BANNER_INIT stores its close-wait mode instead, and the
	/// tutorial progress senders store CLICK_INIT or TUTORIAL_REWARD_FINISH_API_INIT.
	/// </summary>
	private MODE m_RecoverMode = MODE.NONE;

	// 開いた先のSQソース
	private SQ_AdventureCtrl m_SqAdventureCtrl;

	//---------------------
	// アタッチ

	[SerializeField]
	private MyPageUI m_MyPageUI;
	[SerializeField]
	private MyPageMessageParent m_MyPageMessageParent;
	[SerializeField]
	private MyPageBGCtrl m_MyPageBGCtrl;
	[SerializeField]
	private MyPageTickerCtrl m_MyPageTickerCtrl;
	[SerializeField]
	private MyPageUICtrl m_MyPageUICtrl;
	[SerializeField]
	private MyPageBannerCarouselScroll m_MyPageBannerCarouselScroll;
	[SerializeField]
	private CharacterViewMessageCtrl m_CharacterViewMessageCtrl;
	[SerializeField]
	private EmoteRenderImageCtrl m_EmoteRenderImageCtrl;
	[SerializeField]
	private Transform m_HeaderParent;
	[SerializeField]
	private Transform m_RequestParent;
	[SerializeField]
	private MyPageTouchMaskCtrl m_MyPageTouchMaskCtrl;
	/// <summary>
	/// Not serialized. UI_CREATE_INIT creates it from the prefab held by m_MyPageUI, and only when
	/// finished request slots exist. AllDestroyGameObjectAndCtrl detaches it from its parent and
	/// then destroys it.
	/// </summary>
	private RequestStartEndRenditionCtrl m_RequestEndRenditionCtrl;
	[SerializeField]
	private FatigueAndLeftMessageCtrl m_FatigueAndLeftMessageCtrl;
	[SerializeField]
	private MyPageConfirmReviewDialog	m_MyPageConfirmReviewDialog;
	[SerializeField]
	private CommonSelectBGCtrl m_CommonSelectBGCtrl;
	[SerializeField]
	private RectTransform	m_BackgroundArea;
	/// <summary>
	/// Taken from m_EmoteRenderImageCtrl in UI_CREATE_INIT and null before that, which is why
	/// Update checks it before passing on the shake offset.
	/// </summary>
	private EmoteCtrl m_EmoteCtrl;

	//---------------------

	private List<UnReadOpeningEventData> m_UnReadOpeningEventDatas = new List<UnReadOpeningEventData> ();
	/// <summary>
	/// Queue of finished request slots whose completion rendition has not been shown yet.
	/// REQUEST_CHECK_API_LOOP fills it, the rendition states consume it from index 0, one slot per
	/// pass, and CompletedRequestMiniCharaLoad preloads a mini character for every entry.
	/// </summary>
	private List<RequestSlotVO> m_CompletedRequestSlots = new List<RequestSlotVO>();
	
	/// <summary>
	/// Set only on the first login of the day, from the PlayerPrefs keys checked in
	/// SET_FATIGUE_AND_LEFT_EVENT. FATIGUE_AND_LEFT_EVENT_LOOP clears each flag once its scene has
	/// started, so each scene plays once.
	/// </summary>
	private bool m_DailyLoginPlayFatigueEvent;
	private bool m_DailyLoginPlayLeftEvent;
	/// <summary>
	/// True when the proposal API returned a scenario and the home proposal setting is not OFF.
	/// ADV_EVENT_START_INIT clears it as it starts that scenario, so the proposal plays only once.
	/// </summary>
	private bool m_ProposalEvent;

	/// <summary>
	/// Taken from the "DailyLoginFirst" PlayerPrefs string, where "true" gives true and any other
	/// non-empty value gives false. An empty string leaves the previous value, which starts as
	/// false. SET_FATIGUE_AND_LEFT_EVENT writes "false", so later visits skip the fatigue and left
	/// check.
	/// </summary>
	private bool m_IsDailyFirstLogin;
	/// <summary>
	/// Cleared in UI_OPEN_INIT and set in the no-event branch of MYPAGE_OPEN_MESSAGE_CLOSE_LOOP
	/// once a greeting has been chosen, so the greeting or trust-level line plays once per opening
	/// of the page.
	/// </summary>
	private bool m_IsPlayHomeVoice;

	/// <summary>
	/// Edge detector for CLICK_LOOP. It flips only when the common menu changes between open and
	/// closed, so banner auto-scroll and the ticker are paused and resumed once per change instead
	/// of every frame.
	/// </summary>
	public bool m_isOpenCommonMenu = false;
	
	//---------------------

	private float m_InputWaitElapseTime;
	/// <summary>
	/// Idle timers advanced by UpdateLeaveAnimation. This one resets after every silent sad
	/// animation, while m_InputWaitElapseTime keeps counting until a voiced idle line or a
	/// character tap resets both.
	/// </summary>
	private float m_LeftAnimPlayTime;

	/// <summary>
	/// True while a spoken line is running, whether started by a tap, the greeting, a trust-level
	/// line or a voiced idle line. CLICK_LOOP clears it and closes the balloon once the model stops
	/// animating. A tap made while it is set stops the voice instead of starting a new line.
	/// </summary>
	private bool m_IsAnimClickTalk;
	/// <summary>
	/// Set for the silent sad animation. m_TalkTimer then counts down from LeaveAnimPlayTime, and
	/// CLICK_LOOP returns the model to its default animation when the timer reaches zero.
	/// </summary>
	private bool m_IsAnimLeaveNoVoice;
	private float m_TalkTimer;

	//---------------------

	private bool m_IsFatigueAndLeftEvent;
	/// <summary>
	/// Starts true, so no button works until CLICK_INIT releases it. Each navigation callback sets
	/// it again before acting, so a second tap in the same moment cannot start another transition.
	/// </summary>
	public bool m_ClickLock = true;

	/// <summary>
	/// Voice id of the fatigue or left line being shown. FATIGUE_AND_LEFT_EVENT_OPEN_INIT uses it
	/// to find the master row for the balloon text, and FATIGUE_AND_LEFT_EVENT_OPEN_LOOP plays it.
	/// </summary>
	private string m_FatigueAndLeftVoiceKey = string.Empty;

	private string m_PlayTalkSEKey = string.Empty;

	private string m_CurrentBgmName = string.Empty;

	//---------------------

	private const string MYPAGE_VOICE_KEY = "mypage_voice";
	private const string EVENT_VOICE_KEY = "event_voice";

	/// <summary>
	/// Minimum user rank for the REQUEST tutorial stage. Below this rank, IsTriggerTutorial and
	/// IsExistsMypageTutorialOrADVEvent both treat that stage as inactive.
	/// </summary>
	private const int REQUEST_RELEASE_USER_LEVEL = 5;

	//---------------------

	[SerializeField]
	private EmoteVoiceSynchronicity m_EmoteVoiceSynchronicity;
	/// <summary>
	/// One list of candidate voice rows per touch area, indexed by area number minus one.
	/// InitVoiceMaster builds it and OnCharacterClickCallback picks from it at random.
	/// </summary>
	private List<List<chara_voice_mast_VO>> m_TouchVoices = new List<List<chara_voice_mast_VO>>();
	/// <summary>
	/// Last voice row picked for a greeting, a trust-level line or a fatigue/left line. Its message
	/// text is what the balloon shows.
	/// </summary>
	private chara_voice_mast_VO m_LoginVoiceMast = new chara_voice_mast_VO();
	/// <summary>
	/// Voice bank names passed to UnloadByCategoryAndName in FATIGUE_AND_LEFT_EVENT_END_INIT, which
	/// releases what the fatigue and left scenes loaded.
	/// </summary>
	private List<string> m_FatigueAndLeftVoiceKeys = new List<string>();
	//--------------------------------------------------

	private EmoteVoiceParameter m_EmoteVoiceParameter = new EmoteVoiceParameter();

	//---------------------
	private TutorialManager.PROGRESS_MYPAGE m_TutorialProgress;

	//---------------------

	private string m_NaviCharaId;
	//-----------------------------------------
	public int[] trustLevelArray = new int[3];
	//--------------------

	private bool m_IsPossibleEmoteMove = true;

	//---------------------

	private bool m_IsLoadedMiniChara;

	/// <summary>
	/// Address handed to the web view by the notice cases and by ShowInquiry.
	/// </summary>
	string url = string.Empty;

	//---------------------
	#region Properties
	private bool IsCompleteUnReadEvent
	{
		get {
			// True while unread opening events remain. READ_EVENT_API_LOOP removes the head entry
			// only after the server has accepted the read call, so ADV_EVENT_START_INIT always
			// plays entry 0.
			return m_UnReadOpeningEventDatas.Count > 0;
			}
	}
	private bool IsAnyADVEvent
	{
		get {
			// Only the proposal flag feeds this, so "any ADV event" here means a pending
			// request-proposal scenario.
			return m_ProposalEvent;
			}
	}
	private bool IsFatigueAndLeftEvents
	{
		get {
			return (m_DailyLoginPlayFatigueEvent || m_DailyLoginPlayLeftEvent);
			}
	}
	/// <summary>
	/// Pending slots alone are not enough: when the completed-request setting is OFF the renditions
	/// are skipped, even though the slot numbers have already been saved as played.
	/// </summary>
	private bool IsCompleteQuests
	{
		get {
			if( 0 < this.m_CompletedRequestSlots.Count )
			{
				this.m_BaseDebug.Log( string.Format( "m_CompletedRequestSlots[{0}]", this.m_CompletedRequestSlots.Count ) );
				if( SVO.m_IsPlaySetting_HomeCompletedReq == (int)PlaySetting_ON_OFF.OFF ){
					return false;
				}
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// True when any of the four pending kinds exists. While it holds, UI_OPEN_INIT and
	/// MYPAGE_REOPEN_INIT make the header, page buttons and banners non-interactive and raise a
	/// touch mask. Only the no-event branch of MYPAGE_OPEN_MESSAGE_CLOSE_LOOP turns them back on.
	/// </summary>
	private bool IsEventSequence {
		get
		{
			return (IsAnyADVEvent || IsFatigueAndLeftEvents || IsCompleteQuests || IsCompleteUnReadEvent);
		}
	}
	#endregion
	//---------------------
	/// <summary>
	/// マイページUI及びキャラモデルの削除
	/// </summary>
	private void AllDestroyGameObjectAndCtrl()
	{
		// Called from both CLOSE_LOOP and OnDestroy. Each field is nulled right after Destroy, so
		// the second call skips objects the first call already removed. Mini characters are
		// returned to their manager first.
		if (MiniCharaManagerCtrl.Instance != null)
		{
			MiniCharaManagerCtrl.Instance.ReturnAll();
		}

		if (m_MyPageUI != null)
		{
			Destroy(m_MyPageUI.gameObject);
			m_MyPageUI = null;
		}

		if (m_MyPageMessageParent != null)
		{
			Destroy(m_MyPageMessageParent.gameObject);
			m_MyPageMessageParent = null;
		}

		if (m_MyPageBGCtrl != null)
		{
			Destroy(m_MyPageBGCtrl.gameObject);
			m_MyPageBGCtrl = null;
		}

		if (m_MyPageTickerCtrl != null)
		{
			Destroy(m_MyPageTickerCtrl.gameObject);
			m_MyPageTickerCtrl = null;
		}

		if (m_MyPageUICtrl != null)
		{
			Destroy(m_MyPageUICtrl.gameObject);
			m_MyPageUICtrl = null;
		}

		if (m_MyPageBannerCarouselScroll != null)
		{
			Destroy(m_MyPageBannerCarouselScroll.gameObject);
			m_MyPageBannerCarouselScroll = null;
		}

		if (m_CharacterViewMessageCtrl != null)
		{
			Destroy(m_CharacterViewMessageCtrl.gameObject);
			m_CharacterViewMessageCtrl = null;
		}

		if (m_RequestEndRenditionCtrl != null)
		{
			// Destroy only takes effect at the end of the frame, so the object is taken out of
			// m_RequestParent first and does not stay under it for the rest of that frame.
			m_RequestEndRenditionCtrl.gameObject.transform.SetParent(null, false);
			Destroy(m_RequestEndRenditionCtrl.gameObject);
			m_RequestEndRenditionCtrl = null;
		}

		if (m_FatigueAndLeftMessageCtrl != null)
		{
			Destroy(m_FatigueAndLeftMessageCtrl.gameObject);
			m_FatigueAndLeftMessageCtrl = null;
		}

		if (m_CommonSelectBGCtrl != null)
		{
			Destroy(m_CommonSelectBGCtrl.gameObject);
			m_CommonSelectBGCtrl = null;
		}

		// Releases every voice bank loaded under the VOICE category, covering both the page key
		// and the event key used by SetCharacterVoice.
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
	}

	void OnDestroy()
	{
		// Besides the UI teardown, this clears the back-key callback pushed in START and closes a
		// common dialog left open, such as the quit or warning dialogs opened here.
		AllDestroyGameObjectAndCtrl();
		SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();

		if (SA.m_CommonDialogCtrl.IsOpen())
		{
			SA.m_CommonDialogCtrl.CloseRq();
		}

		if (SA.m_TutorialManager != null)
		{
			// Removes the tutorial highlight that SetTutorialButtonCanvas may have put on the
			// header menu button.
			SA.m_TutorialManager.RemoveCanvasWithCommonMenu(SA.m_HeaderCtrl.GetObjectWithMenuButton());
		}
	}

	void Awake()
	{
		// デバッグログを表示するかどうか
		m_BaseDebug.on = true;
	}

	void Start()
	{
		// Run only sets START; the Update that follows in the next frame performs the start-up
		// work.
		Run();
		SA.m_HadoopLogManager.Add("MY_PAGE_START");
	}



	//---------------------
	// モード切り替え
	
	public void ModeChange( MODE mode )
	{
		// All transitions go through here except the direct assignment in CLOSE_LOOP. The new mode
		// is acted on at the next Update, so when several calls happen in one frame or callback,
		// only the last one counts.
		m_Mode = mode;
		
		// 現在のシーン要素名
		// シーン要素の配下オブジェクトで情報が欲しいものが居た場合に参照してもらいます
		if( SA.m_SQManager != null ) SA.m_SQManager.SetCurrentSQMode( mode.ToString() );
	}
	
	public void AfterCloseModeChange( MODE mode )
	{
		// Only records where to go. ChangeSQ reads it at the end of CLOSE_LOOP, so callers can set
		// it right after ModeChange(MODE.CLOSE_INIT), because the close takes several frames.
		m_AfterCloseMode = mode;
	}

	/// <summary>
	/// Rebuilds SVO.on_view_chara, the character the page shows. On the first set with no
	/// substitute, a salvage main favourite is replaced by the navi character on the favourite's
	/// background; otherwise the owned character is copied, or failing that the favourite. A
	/// substitute id is built from the substitute fields, with the background taken from the owned
	/// character or the favourite. Later sets copy the owned character, or make a bare VO whose
	/// costume id equals chara_id. Every path ends with GetClientMaster on the new VO.
	/// </summary>
	private void SetOnViewCharacter( string chara_id , bool isFirstSet){

		var chara = SVO.chara_list.GetCharaVOByCharaId(chara_id);
		if(isFirstSet){
			//初回ロード時
			if(string.IsNullOrEmpty(SVO.user_data.substitute_chara_id)){
				// The favourite is looked up again here rather than reused from chara, because
				// chara was looked up by chara_id and may be null or a different entry.
				if(SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false).is_salvage)
				{
					SVO.on_view_chara = new CharaVO ();
					SVO.on_view_chara.chara_id = m_NaviCharaId;
					SVO.on_view_chara.costume_id = m_NaviCharaId;
					SVO.on_view_chara.background_id = SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false).background_id;
				}
				else if(chara != null)
				{
					SVO.on_view_chara = new CharaVO(chara);
				}
				else
				{
					chara = new CharaVO(SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false));
					SVO.on_view_chara = chara;
				}
			}else{
				// A substitute character need not be owned, so its level, trust and costume come
				// from user_data, and only the background falls back to the owned copy or the
				// favourite.
				SVO.on_view_chara = new CharaVO ();
				SVO.on_view_chara.chara_id = SVO.user_data.substitute_chara_id;
				SVO.on_view_chara.level = SVO.user_data.substitute_chara_level;
				SVO.on_view_chara.max_level = SVO.user_data.substitute_chara_max_level;
				SVO.on_view_chara.trust_level = SVO.user_data.substitute_chara_trust_level;
				SVO.on_view_chara.trust_state = SVO.user_data.substitute_chara_trust_state;
				SVO.on_view_chara.costume_id = SVO.user_data.substitute_chara_costume_id;
				SVO.on_view_chara.chara_group_id = SVO.user_data.substitute_chara_group_id;
				if(chara != null)
				{
					SVO.on_view_chara.background_id = chara.background_id;
				}
				else
				{
					SVO.on_view_chara.background_id = SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false).background_id;
				}
			}
			SVO.on_view_chara.GetClientMaster();
		}else{
			if(chara != null)
			{
				SVO.on_view_chara = new CharaVO(chara);
			}
			else
			{
				SVO.on_view_chara = new CharaVO ();
				SVO.on_view_chara.chara_id = chara_id;
				SVO.on_view_chara.costume_id = chara_id;
			}
			SVO.on_view_chara.GetClientMaster();
		}
	}

	private void SetCharacterVoice(string voice_id, bool isMyPage)
	{
		// The whole VOICE category is unloaded before the new bank loads, so only one character's
		// voices are resident at a time, whether under the page key or the event key. For example,
		// isMyPage false loads the bank for voice_id under "event_voice".
		string key = isMyPage ? MYPAGE_VOICE_KEY : EVENT_VOICE_KEY;

		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
		SA.m_SoundManagerCtrl.LoadAsync(
			Adx2Const.CATEGORY.VOICE, 
			key,
			string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, voice_id), 
			string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, voice_id),
			false,
			null
			);
	}

	/// <summary>
	/// バックキー押下時の処理
	/// </summary>
	private void OnClickBackKey()
	{
		// メインループの時にのみ処理を受け付ける
		if( MODE.CLICK_LOOP != m_Mode ) return;

		// 一つでも動作中のWebViewが有る場合、遷移を受け付けない
		if( SA.m_WebViewCtrl.IsOpen() ) return;

		if (m_IsFatigueAndLeftEvent)
		{
			return;
		}

		// Reached only from CLICK_LOOP with no web view open and no fatigue or left scene showing.
		// It opens a yes/no quit prompt; yes plays a sound effect and quits the application, no
		// plays a sound effect and closes the dialog.
		SA.m_CommonDialogCtrl.SetLeftButtonImage(1);

		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL
			, null
			, text_mast_Proxy.Get_string( "APPLICATION_QUIT_TEXT" )
			, true
			,  text_mast_Proxy.Get_string( "TEXT_NO" )
			, () => {
				SA.m_SoundManagerCtrl.PlayCommonSE( 1 );
				SA.m_CommonDialogCtrl.CloseRq();
			}
			, false, string.Empty
			, null
			, true
			, text_mast_Proxy.Get_string( "TEXT_YES" )
			, () => {
				SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
				Application.Quit();
			}
			, false, true
			);
	}	
	private void Update()
	{
		if (m_EmoteCtrl != null)
		{
			// Feeds the current shake offset into the model every frame, whatever mode is active,
			// once the model controller exists.
			m_EmoteCtrl.SetOuterForceDirectly(SA.m_ShakePhysicsCtrl.GetShakedPos());
		}

		switch (m_Mode) 
		{
		//---------------
		// 開始
		case MODE.START:
			m_BaseDebug.Log( "開始" );
			// The navi id is read before the character is chosen, because SetOnViewCharacter's
			// salvage branch and the later voice choices compare against it.
			m_NaviCharaId = game_const_mast_Proxy.Get_string("NAVI_CHARA_ID");
			// キャラ初期化
			if(!SVO.user_data.IsFinishedMyPageTutorial()
			   && IsTriggerTutorial(MODE.NONE)){
				// During an unfinished home tutorial, a fixed character id is shown and idle
				// animations and greeting voices are switched off until tutorial code changes the
				// flag.
				m_IsPossibleEmoteMove = false;
				SetOnViewCharacter("c01000", false);
			} else {
				SetOnViewCharacter (SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false).chara_id, true);
			}
			// Loads the locally stored request numbers whose completion rendition has already
			// played. REQUEST_CHECK_API_LOOP compares against this list so each rendition plays
			// once.
			SVO.complete_request_no = RequestProxy.Load_RenditionPlayedRequestNOs();
			//---
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( OnClickBackKey );
			// 次モード設定
			ModeChange( MODE.GET_CHARACTER_LIST_API_INIT );
		break;

		//---------------
		case MODE.GET_CHARACTER_LIST_API_INIT:

			// The API states share one pattern: the INIT case shows the loading indicator, records
			// itself as the recovery mode, sends, and moves to its LOOP. The LOOP waits for
			// m_callback_task_finish, treats a status code of 1 as failure and passes it to
			// HandleError.
			SA.m_APILoadingCtrl.OpenRq();
			m_RecoverMode = MODE.GET_CHARACTER_LIST_API_INIT;
			CharaProxy.List( );
			// 通信待ち
			ModeChange( MODE.GET_CHARACTER_LIST_API_LOOP );

		break;
		
		//---------------
		case MODE.GET_CHARACTER_LIST_API_LOOP:
			
			// API チェック
			if( CharaProxy.m_List.m_callback_task_finish == false ) break;
			
			// ここで エラーハンドリング
			if( CharaProxy.m_List.GetStatusCode() == 1 ){
				// After HandleError the machine sits in ERROR_DIALOG_LOOP, which has no case,
				// until the dialog callback restores m_RecoverMode.
				HandleError (CharaProxy.m_List.GetErrorCode());
			} else {
				// 次モード設定
				ModeChange( MODE.MYPAGE_API_INIT );

			}
			
		break;

		//---------------

		case MODE.MYPAGE_API_INIT:

			SA.m_APILoadingCtrl.OpenRq();
			m_RecoverMode = MODE.MYPAGE_API_INIT;
			// The loading indicator opened here stays up through the request check, which does not
			// open its own, and is closed in REQUEST_CHECK_API_LOOP, or directly below on the
			// tutorial path.
			MemberProxy.GetMypageData();
			// 通信待ち
			ModeChange( MODE.MYPAGE_API_LOOP );

		break;
		
		//---------------
		case MODE.MYPAGE_API_LOOP:
			
			// API チェック
			if( MemberProxy.m_GetMypage.m_callback_task_finish == false ) break;
			
			// ここで エラーハンドリング
			if( MemberProxy.m_GetMypage.GetStatusCode() == 1 ){
				
				HandleError (MemberProxy.m_GetMypage.GetErrorCode());

			} else {
				
				//---------------
				// 未読獲得イベント取得
				for( int i = 0; i < SVO.mypageDataVo.UnReadOpeningEventDatas.Count; ++ i )
				{
					// Only entries where both event_id and opening_scenario_id pass
					// StringExtension.IsNullOrNullStringOrEmpty are queued, because
					// ADV_EVENT_START_INIT and READ_EVENT_API_INIT need both ids.
					if( !StringExtension.IsNullOrNullStringOrEmpty( SVO.mypageDataVo.UnReadOpeningEventDatas[i].event_id )
						&& !StringExtension.IsNullOrNullStringOrEmpty( SVO.mypageDataVo.UnReadOpeningEventDatas[i].opening_scenario_id )
					)
					{
						m_UnReadOpeningEventDatas.Add( SVO.mypageDataVo.UnReadOpeningEventDatas[i] );
					}
				}

				for( int i = 0; i < m_UnReadOpeningEventDatas.Count; ++ i )
				{
					m_BaseDebug.Log( "m_UnReadOpeningEventDatas[" + i + "].event_id:" + m_UnReadOpeningEventDatas[i].event_id );
					m_BaseDebug.Log( "m_UnReadOpeningEventDatas[" + i + "].opening_scenario_id:" + m_UnReadOpeningEventDatas[i].opening_scenario_id );
				}
				// ----
				if(!SVO.user_data.IsFinishedMyPageTutorial()){
					// Opening events are dropped while the home tutorial is unfinished, so they
					// cannot interrupt it.
					m_UnReadOpeningEventDatas.Clear();
				}
				//-----------------
				

				// ショップバナー情報が配信されていれば右上のボタンにつぶやきを設定する
				if( 0 < SVO.m_ShopBannerList.Count )
				{
					// Skipped when no shop banner was delivered, so the balloon text is set only
					// from a non-empty list.
					SA.m_CommonMenuCtrl.SetShopButtonBalloonText( ShopBannerVO.GetSortedListFirstText( SVO.m_ShopBannerList, SQ_ShopCtrl.SHOP_TRANSITION_TYPE.ALL ) );
				}

				// ----
				// セキュアチェックします
				OutGameUtility.SecureCheck( OutGameUtility.SecureCheckScene.MYPAGE, false );

				// ----
				// 依頼チェックを実行するか
				if( SVO.user_data.IsFinishedMyPageTutorial() )
				{
					//--------------
					// 依頼提案ではデータなかった場合はご提案しない。
					if(SVO.m_IsPlaySetting_HomeProposalReq == (int)PlaySetting_ON_OFF.OFF)
					{
						m_BaseDebug.Log("IsPlaySetting_HomeProposalReq");						
						// With the proposal setting OFF, the stored proposal is cleared here;
						// REQUEST_PROPOSAL_API_LOOP clears it again after the proposal call
						// returns.
						SVO.request_proposal = null;
					}
						
					if((SVO.m_IsPlaySetting_HomeBadMode == (int)PlaySetting_ON_OFF.OFF)){
						m_BaseDebug.Log("IsPlaySetting_HomeBadMode");
						// Writing "NULL" makes both daily checks report no event, which turns the
						// fatigue and left scenes off for this login.
						PlayerPrefs.SetString( "DailyLoginPlayFatigueEvent", "NULL");
						PlayerPrefs.SetString( "DailyLoginPlayLeftEvent", "NULL");
					}
					
					//---------------

					// 次モード設定
					ModeChange( MODE.REQUEST_CHECK_API_INIT );
				}
				else
				{
					// The tutorial path skips the request check and proposal calls, clears any
					// proposal and fatigue/left markers, and closes the loading indicator opened
					// in MYPAGE_API_INIT.
					SVO.request_proposal = null;
					PlayerPrefs.SetString( "DailyLoginPlayFatigueEvent", "NULL");
					PlayerPrefs.SetString( "DailyLoginPlayLeftEvent", "NULL");
					
					SA.m_APILoadingCtrl.CloseRq();

					// The first-login read is repeated in REQUEST_PROPOSAL_API_LOOP because the
					// tutorial and non-tutorial paths reach the fatigue/left check by different
					// routes.
					string first_login = PlayerPrefs.GetString( "DailyLoginFirst", string.Empty );
					if(!string.IsNullOrEmpty(first_login)){
						m_IsDailyFirstLogin = (first_login == "true")?true:false;
					}

					if (m_IsDailyFirstLogin)
					{
						ModeChange(MODE.SET_FATIGUE_AND_LEFT_EVENT);
					}
					else
					{
						// シーン要素のUIの初期化
						ModeChange( MODE.UI_LOAD_INIT );
					}
				}
			}
			
		break;
		
		//---------------

		case MODE.REQUEST_CHECK_API_INIT:
			m_BaseDebug.Log("REQUEST CHECK API");

			m_RecoverMode = MODE.REQUEST_CHECK_API_INIT;

			RequestProxy.Check();
			
			// 通信待ち
			ModeChange( MODE.REQUEST_CHECK_API_LOOP );
		break;
		
		
		//---------------
		
		case MODE.REQUEST_CHECK_API_LOOP:
			
			// API チェック
			if( RequestProxy.m_Check.m_callback_task_finish == false ) break;

			// Closes the loading indicator left open by MYPAGE_API_INIT, whether the check failed
			// or succeeded.
			SA.m_APILoadingCtrl.CloseRq();

			// ここで エラーハンドリング
			if( RequestProxy.m_Check.GetStatusCode() == 1 ){
				
				HandleError (RequestProxy.m_Check.GetErrorCode());
				
			} else {
				// Reconciles the server's completed slots with the locally stored played list.
				// Example: stored {10,11}, completed now {11,12}. Slot 12 is new, so it is queued
				// for a rendition and added, giving {10,11,12}. The counts then differ (2 against
				// 3), and the symmetric difference of {10,11,12} and {11,12} is {10}, which is
				// removed, leaving {11,12}.
				var completedSlots = new List<RequestSlotVO>(SVO.request_slots.FindAll(x => { return x.status == RequestSlotVO.STATUS_COMPLETED; }));
				for(int i = 0 ; i < completedSlots.Count ; i ++){
					if(!SVO.complete_request_no.Contains(completedSlots[i].request_no)){
						this.m_CompletedRequestSlots.Add(completedSlots[i]);
						SVO.complete_request_no.Add(completedSlots[i].request_no);
					}
				}
				//SVO.complete_request_noから存在しない依頼は削除
				if(completedSlots.Count != SVO.complete_request_no.Count){
					// Every completed number was already added to the stored list above, so the
					// symmetric difference can only hold stored numbers that are no longer
					// completed on the server; removing them keeps the list from growing.
					var completedDic = new HashSet<long>(SVO.complete_request_no);
					var checkDic = new HashSet<long>(completedSlots.ConvertAll(x=>{ return x.request_no; }));
					completedDic.SymmetricExceptWith(checkDic);
					var delList = new long[completedDic.Count];
					completedDic.CopyTo(delList, 0);
					for(int i = 0 ; i < delList.Length ;i ++){
						SVO.complete_request_no.Remove(delList[i]);
					}
				}
				//---
				RequestProxy.Save_RenditionPlayedRequestNOs(SVO.complete_request_no);
				
				ModeChange( MODE.REQUEST_PROPOSAL_API_INIT );
			}
			
			break;
		
		//---------------
		
		case MODE.REQUEST_PROPOSAL_API_INIT:
			
			m_BaseDebug.Log( "依頼提案抽選" );
			
			// The loading indicator is opened again here because REQUEST_CHECK_API_LOOP has just
			// closed it.
			RequestProxy.Proposal();
			
			m_RecoverMode = MODE.REQUEST_PROPOSAL_API_INIT;
			SA.m_APILoadingCtrl.OpenRq();
			
			// 通信待ち
			ModeChange( MODE.REQUEST_PROPOSAL_API_LOOP );
			break;
		
		
		//---------------
		case MODE.REQUEST_PROPOSAL_API_LOOP:
			
			// API チェック
			if( RequestProxy.m_Proposal.m_callback_task_finish == false ) break;
			
			SA.m_APILoadingCtrl.CloseRq();
			
			// ここで エラーハンドリング
			if( RequestProxy.m_Proposal.GetStatusCode() == 1 ){
				
				HandleError (RequestProxy.m_Proposal.GetErrorCode());
				
			} else {
				// The proposal setting is checked again after the call, so a proposal returned by
				// the server is discarded when the user has turned proposals off.
				if(SVO.m_IsPlaySetting_HomeProposalReq == (int)PlaySetting_ON_OFF.OFF)
				{
					m_ProposalEvent = false;
					SVO.request_proposal = null;
				}
				else
				{
					m_ProposalEvent = !(SVO.request_proposal == null);
				}
				
				
				// An empty first-login string leaves m_IsDailyFirstLogin at its earlier value, so
				// the fatigue/left check runs only when "true" was stored.
				string first_login = PlayerPrefs.GetString( "DailyLoginFirst", string.Empty );
				if(!string.IsNullOrEmpty(first_login)){
					m_IsDailyFirstLogin = (first_login == "true")?true:false;
				}

				if (m_IsDailyFirstLogin)
				{
					ModeChange(MODE.SET_FATIGUE_AND_LEFT_EVENT);
				}
				else
				{
					ModeChange( MODE.UI_LOAD_INIT );
				}
			}
			
			break;
		//---------------
		case MODE.SET_FATIGUE_AND_LEFT_EVENT:
			// Evaluated against SVO.on_view_chara as chosen in START, because the checks skip the
			// event when the shown character is already today's fatigue or left character.
			m_DailyLoginPlayFatigueEvent = CheckDailyLoginPlayFatigueEvent();
			m_DailyLoginPlayLeftEvent = CheckDailyLoginPlayLeftEvent();

			PlayerPrefs.SetString( "DailyLoginFirst", "false");

			ModeChange(MODE.UI_LOAD_INIT);
			break;

		//---------------

		case MODE.UI_LOAD_INIT:

				// The fade is set to covered first, so the header and page build behind it and
				// UI_OPEN_INIT can fade out to reveal the finished page.
				SA.m_CommonCanvasCtrl.SetFade2DIn();
				
				// ヘッダーの初期化と表示
				
				SA.m_HeaderCtrl.Init( false, true );
				SA.m_HeaderCtrl.SetActiveCommonObject(true);
				SA.m_HeaderCtrl.SetActiveUiObject(true);
				SA.m_HeaderCtrl.SetActiveBgObject(false);
				SA.m_HeaderCtrl.OpenRq();
				
				// 次モード設定
				ModeChange( MODE.UI_LOAD_LOOP );
		break;

		//---------------
		
		case MODE.UI_LOAD_LOOP:
			
			// 読み込み待ち
			
			if( m_MyPageUI == null ){
				// Waits for the serialized page UI reference and the header to finish opening.
				// Returning here has the same effect as break, since nothing follows the switch.
				return;
			}
			
			// ヘッダー待ち
			
			if( SA.m_HeaderCtrl.IsOpen() == false ) return;
			
			// 次モード設定

			ModeChange( MODE.UI_CREATE_INIT );

		break;
		
		//---------------

		case MODE.UI_CREATE_INIT:

			m_BaseDebug.Log("UI初期化");
			// Wires the model, voice, buttons and background. Each of these loads asynchronously,
			// and UI_CREATE_LOOP polls them all before the page moves on.
			m_EmoteRenderImageCtrl.Init();
			m_EmoteRenderImageCtrl.SetClickCallback(OnCharacterClickCallback);
			m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
			m_EmoteCtrl.Init(false);
			
			// モデルの読み込み
			m_EmoteCtrl.LoadPSB(null);
			//-----------------	
			InitVoiceMaster();

			// ボイスの読み込み
			SA.m_SoundManagerCtrl.LoadAsync(
				Adx2Const.CATEGORY.VOICE, 
				MYPAGE_VOICE_KEY,
				string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.voice_key_id), 
				string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.voice_key_id),
				false,
				null
				);

			// ティッカー
			m_MyPageTickerCtrl.CloseRq();
			
			// ボタン
			m_MyPageUICtrl.SetButtonCallbacks
			(
				OnGachaButtonCallback
				,OnDailyMissionButtonCallback
				,OnNoticeButtonCallback
				,OnPresentBoxButtonCallback
				,OnRequestButtonCallback
				,OnMissionButtonCallback
			);
			//メニューボタンのコールバック
			SA.m_HeaderCtrl.SetCallbackMenuButton(OnMenuButtonCallback);
			//キャラクターボイスコントローラー
			m_CharacterViewMessageCtrl.Init(false);
		
			//背景
			if(!string.IsNullOrEmpty(SVO.on_view_chara.background_id) && m_CommonSelectBGCtrl != null){
				// The select background is initialised only for a non-empty background id;
				// UI_CREATE_LOOP waits on it under the same condition.
				m_CommonSelectBGCtrl.Init(SVO.on_view_chara.background_id);
			}

			//依頼の完了報告
			if(m_CompletedRequestSlots.Count > 0 && m_RequestEndRenditionCtrl == null)
			{
				// The rendition controller is created once and reused for every queued slot; the
				// null check stops a second instance if this state runs again.
				var newPrefab = GameObject.Instantiate(m_MyPageUI.m_RequestStartEndRenditionPrefab) as GameObject;
				m_RequestEndRenditionCtrl = newPrefab.GetComponent<RequestStartEndRenditionCtrl>();
				m_RequestEndRenditionCtrl.transform.SetParent(m_RequestParent, false);
			}
			
			// ヘッダーがロードしたエリアを共通レイヤーの中にコントローラーごと移動させて
			// 親の制御はキャンバスに任せる状態にしてしまう			
			SA.m_HeaderCtrl.SetParent( m_HeaderParent );

			
			// UI開演出
			m_MyPageUICtrl.OpenRq();
			// Puts the model at the home-page spot; the fatigue/left scenes move it to the centre
			// and FATIGUE_AND_LEFT_EVENT_END_INIT moves it back.
			m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_MYPAGE_POSITION);
			//-- タッチマスク --
			m_MyPageTouchMaskCtrl.SetActive(false);

			// 次モード設定
			ModeChange( MODE.UI_CREATE_LOOP );
		break;

		//---------------

		case MODE.UI_CREATE_LOOP:
			
			// UI開演出終わり待ち
			//-- TICKER WAIT --
			if( m_MyPageTickerCtrl.IsClose() == false ) break;

			// Event
			if( m_CompletedRequestSlots.Count > 0 && m_RequestEndRenditionCtrl == null ) break;

			//-- EMOTE WAIT --
			if( m_EmoteCtrl.IsLoadedFile() == false ) break;

			//-- UI WAIT --
			if( m_MyPageUICtrl.IsOpen() == false ) break;

			//-- SOUND WAIT --
			if( SA.m_SoundManagerCtrl.m_IsLoading ) break;
			
			//-- BACKGROUND WAIT --
			if( m_MyPageBGCtrl.isLoadedBackground == false ) break;

			//--BACKGROUND WAIT --
			if( m_CommonSelectBGCtrl != null)
			{
				// Waits only when a non-empty background id was passed to Init in UI_CREATE_INIT;
				// with an empty id the select background is never loaded, so waiting on it would
				// never end.
				if(!string.IsNullOrEmpty(SVO.on_view_chara.background_id) && m_CommonSelectBGCtrl.m_IsLoadCompleted == false ) break;
			}

			// 次モード設定

			ModeChange( MODE.MINI_CHARA_LOAD_INIT );
			
		break;
			
		//---------------
		case MODE.MINI_CHARA_LOAD_INIT:
			// Cleared before the coroutine starts, so MINI_CHARA_LOAD_LOOP waits for this load and
			// not a flag left from an earlier pass.
			m_IsLoadedMiniChara = false;
			if( m_CompletedRequestSlots.Count > 0 )
			{
				StartCoroutine(CompletedRequestMiniCharaLoad());
				ModeChange(MODE.MINI_CHARA_LOAD_LOOP);
			}else{
				ModeChange( MODE.BANNER_CREATE_INIT );
			}
		break;

		//---------------
		case MODE.MINI_CHARA_LOAD_LOOP:
			// Stays here until CompletedRequestMiniCharaLoad has cached a mini character for every
			// queued slot.
			if (m_IsLoadedMiniChara == false ) break;
			ModeChange( MODE.BANNER_CREATE_INIT );
		break;

		//---------------

		case MODE.BANNER_CREATE_INIT:

			// Copies each delivered banner row into the parameter type the carousel takes. The
			// last argument is a local 0, not the banner's own updateTime, which is passed just
			// before it.
			List<MyPageBannerContentParam> bannerList = new List<MyPageBannerContentParam>();
			for(int i = 0; i < SVO.mypageDataVo.bannerDatas.Count; i++){
				
				BannerData data = SVO.mypageDataVo.bannerDatas[i];
				long updateTIme = 0;
				bannerList.Add(new MyPageBannerContentParam(data.image_path, data.priority, data.banner_type, data.url, data.chapter_id, data.chapter_type, data.difficulty, data.gacha_control_id, data.server_url, data.fileName, data.updateTime, updateTIme));

			}
			// OnBannerClickCallback receives the taps; the carousel loads the banner images
			// itself, and BANNER_CREATE_LOOP waits for that.
			m_MyPageBannerCarouselScroll.Init(bannerList, OnBannerClickCallback);
			m_MyPageBannerCarouselScroll.SetActive(true);

			ModeChange( MODE.BANNER_CREATE_LOOP );

		break;

		//---------------

		case MODE.BANNER_CREATE_LOOP:
			
			// The error list is read only after every banner has finished loading, so failures are
			// collected before any dialog opens.
			if( m_MyPageBannerCarouselScroll.IsLoadCompleted() == false ) break;

			// 次モード設定
			ModeChange( MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK );
			
		break;

		//---------------
		case MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK:
			
			// Banner load failures are shown one dialog at a time. Each dialog's close callback
			// returns here, so the error list is read again after every dialog.
			if( m_MyPageBannerCarouselScroll.GetErrorUrlList().Count > 0)
			{
				ModeChange( MODE.BANNER_LOAD_ERROR_DIALOG_OPEN );
			}else{
				ModeChange( MODE.UI_OPEN_INIT );
			}
			
		break;
		//---------------

		case MODE.BANNER_LOAD_ERROR_DIALOG_OPEN:
			
			// Takes the first failed address, removes it from the returned list and shows it.
			// Example: two failures open one dialog; closing it returns to LISTCHECK with one
			// left; closing the second finds the list empty and goes to UI_OPEN_INIT.
			List<string> errorUrls = m_MyPageBannerCarouselScroll.GetErrorUrlList();
			string url1 = errorUrls[0];
			errorUrls.RemoveAt(0);
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(()=>{
				ModeChange( MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK );
			}, url1);
			// 次モード設定
			ModeChange( MODE.BANNER_LOAD_ERROR_DIALOG_LOOP );
			
		break;

		//---------------
		
		case MODE.BANNER_LOAD_ERROR_DIALOG_LOOP:
		// Idle on purpose: only the banner error dialog's close callback moves the machine on from
		// here.
		break;
		
		//---------------


		case MODE.UI_OPEN_INIT:
			m_BaseDebug.Log("UIオープン");

			//-- FADE2D IN-OUT --
			SA.m_CommonCanvasCtrl.Fade2DOut();

			//読込エリア終わり
			SA.m_ChangeViewLoadingCtrl.CloseRq();

			//モデルのオープン
			// (専用メソッドを使うのは、Live2Dチームが表示開始するまでの
			// タイミングをコントロールするメソッドであるため)
			m_EmoteRenderImageCtrl.OpenRq();

			//ティッカー開始
			if(!IsCompleteUnReadEvent && !IsAnyADVEvent && !IsFatigueAndLeftEvents && SVO.mypageDataVo.marqueeDatas.Count != 0)
			{
				// The ticker opens only when marquee items exist and no pending event will cover
				// the page; otherwise it opens later, in MYPAGE_REOPEN_INIT or
				// FATIGUE_AND_LEFT_EVENT_END_INIT.
				m_MyPageTickerCtrl.Pause(false);
				m_MyPageTickerCtrl.OpenRq();
			}
			
			//---
			SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(!IsEventSequence);
			m_MyPageUICtrl.SetButtonsInteractive(!IsEventSequence);
			m_MyPageBannerCarouselScroll.SetBannerInteractive(!IsEventSequence);
			m_MyPageUICtrl.SetCampaignEffectActive(!IsExistsMypageTutorialOrADVEvent());

			//背景
			if(m_CommonSelectBGCtrl != null)
			{
				// No background id shows the default page background. Otherwise the select
				// background is shown only when the id differs from the character master's
				// default_bg, and the default page background covers the matching case.
				if(string.IsNullOrEmpty(SVO.on_view_chara.background_id))
				{
					m_MyPageBGCtrl.gameObject.SetActive(true);
					m_CommonSelectBGCtrl.gameObject.SetActive(false);
				}else{
					bool isDifferentDefaultBackgroundID = SVO.on_view_chara.background_id != SVO.on_view_chara.m_chara_mast_VO.default_bg;
					m_MyPageBGCtrl.gameObject.SetActive(!isDifferentDefaultBackgroundID);
					m_CommonSelectBGCtrl.gameObject.SetActive(isDifferentDefaultBackgroundID);
				}
			}
			//-----
			SetCharacterVoice(SVO.on_view_chara.voice_key_id, true);
			//BGM
			m_CurrentBgmName = SVO.on_view_chara.GetCostumeSongName(SVO.on_view_chara.costume_id);
			if(StringExtension.IsNullOrNullStringOrEmpty(m_CurrentBgmName))
			{
				m_CurrentBgmName = BGM_NAME;
			}
			if(!SA.m_SoundManagerCtrl.IsPlayBGMbyName(m_CurrentBgmName))
			{
				SA.m_SoundManagerCtrl.PlayBGM(m_CurrentBgmName, 1.0f, false);
			}
			// 次モード
			//ボタンの押せない処理があるのでタッチマスクを貼ってます。
			if(IsEventSequence)SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
			
			// m_IsPlayHomeVoice is cleared here, so the UI_OPEN_LOOP that follows sends this
			// opening through the message states, where the greeting is picked.
			ModeChange( MODE.UI_OPEN_LOOP );
			m_IsPlayHomeVoice = false;
		break;
		
		//---------------
		
		case MODE.UI_OPEN_LOOP:
			
			// UI開き待ち
			if( SA.m_CommonCanvasCtrl.IsFade() 							== true ) break;
			if( SA.m_SoundManagerCtrl.m_IsLoading						== true ) break;
			if( m_EmoteRenderImageCtrl.IsOpen()							== false ) break;
			// Repeats the opening condition from UI_OPEN_INIT, so the wait applies only when the
			// ticker was actually asked to open.
			if( !IsCompleteUnReadEvent && !IsAnyADVEvent && !IsFatigueAndLeftEvents && SVO.mypageDataVo.marqueeDatas.Count != 0
				&& !m_MyPageTickerCtrl.IsOpen()							== true ) break;

			// ローディング終了
			if( !SA.m_ChangeViewLoadingCtrl.IsClose()					== true ) break;
			// Set once the scene-change loading screen has closed; ComicImageCtrl is left showing
			// its comic image for the next loading screen.
			SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = true;

			//-----
			// イベントが無く、ボイスも再生済みならチュートリアルチェックへ
			if( IsEventSequence
				|| !SVO.m_IsVisitMyPageOnce
				|| !m_IsPlayHomeVoice)
			{

				// メッセージオープン処理
				ModeChange( MODE.MYPAGE_OPEN_MESSAGE_OPEN_LOOP );
			}
			else
			{
				// The no-event path lowers the touch mask here itself, because it skips the
				// message states that would otherwise lower it.
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange(MODE.TUTORIAL_CHECK);
			} 

			break;

		// ---------------
		// ニュースを表示

		case MODE.HOME_NEWS_BANNER_INIT:
			// Recovery goes to the close-wait mode, so after an error the page continues once the
			// web view has closed.
			m_RecoverMode = MODE.HOME_NEWS_BANNER_CLOSE_LOOP;
			
			SVO.m_IsNoticeDisplayedMyPageOnce = true;
			url = string.Empty;
			url = "http://notice.example/gameNotice/";
			SA.m_WebViewCtrl.SetUrl( url );
			SA.m_WebViewCtrl.OpenReqWithCloseCallback(
				() =>{
					if(IsEventSequence)SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
					ModeChange( MODE.HOME_NEWS_BANNER_CLOSE_LOOP );
				}
			);
			// The next ModeChange replaces this one in the same frame, so Update never runs
			// CLICK_INIT here. The page waits in HOME_NEWS_BANNER_WAIT until the web view's close
			// callback moves it on.
			ModeChange( MODE.CLICK_INIT );

			ModeChange( MODE.HOME_NEWS_BANNER_WAIT );
		break;

		// ---------------

		case MODE.HOME_NEWS_BANNER_WAIT:
			// Holds the balloon open while an emote voice plays and closes it afterwards. Leaving
			// this mode is done only by callbacks from the web view or the dialogs.
			if( m_EmoteVoiceSynchronicity.m_IsPlaying ) break;

			m_CharacterViewMessageCtrl.CloseRq();

		break;

		// --------------------

		case MODE.HOME_NEWS_BANNER_CLOSE_LOOP:
			// The touch mask raised by the web view close callback is lowered once the web view
			// reports closed; the click lock stays set until CLICK_INIT.
			if( SA.m_WebViewCtrl.IsClose() == false ) return;
			
			m_ClickLock = true;
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
			ModeChange(MODE.UNINSTALL_WARNING_DIALOG_OPEN_INIT);
		break;
		//-----------------
		case MODE.UNINSTALL_WARNING_DIALOG_OPEN_INIT:
			//アンインストール警告
			int lastLoginMonth = PlayerPrefs.GetInt(OutGameConst.key_LastLoginMonth, 0);
			// The warning shows on the first visit in each server-time month. The month is stored
			// only when the dialog is closed, so an app stopped while it is open shows it again.
			int currentMonth = TimeUtil.GetNowDateTimeForSv().Month;
			if(lastLoginMonth != currentMonth){
				SA.m_CommonDialogCtrl.OpenRq(
					CommonDialogCtrl.TYPE_SMALL
					, null
					, text_mast_Proxy.Get_string( "UNINSTALL_WARNING_MESSAGE" )
					, false
					,  string.Empty
					, null
					, true
					, text_mast_Proxy.Get_string( "TEXT_CLOSE" )
					, () => {
						SA.m_SoundManagerCtrl.PlayCommonSE( 1 );
						PlayerPrefs.SetInt(OutGameConst.key_LastLoginMonth, currentMonth);

						// When the link-warning flag is set, the second ModeChange replaces the
						// first. The link warning then opens next, and its own close callback
						// makes the same message-or-tutorial choice.
						if(IsEventSequence || !SVO.m_IsVisitMyPageOnce){
							ModeChange( MODE.MYPAGE_OPEN_MESSAGE_OPEN_LOOP );
						} else {
							ModeChange( MODE.TUTORIAL_CHECK );
						}

						if(SVO.m_DrawLineLinkWarningDialog){
							ModeChange(MODE.LINE_LINK_WARNING_DIALOG_OPEN_INIT);
						}
						SA.m_CommonDialogCtrl.CloseRq();
					}
					, false, string.Empty
					, null
					,false
					);
				// Parks in the idle wait mode while the dialog is open; the close callback picks
				// the real next mode.
				ModeChange( MODE.HOME_NEWS_BANNER_WAIT );
			}else if(IsEventSequence || !SVO.m_IsVisitMyPageOnce){
				ModeChange( MODE.MYPAGE_OPEN_MESSAGE_OPEN_LOOP );
				if(SVO.m_DrawLineLinkWarningDialog){
					ModeChange(MODE.LINE_LINK_WARNING_DIALOG_OPEN_INIT);
				}
			} else {
				ModeChange( MODE.TUTORIAL_CHECK );
				if(SVO.m_DrawLineLinkWarningDialog){
					ModeChange(MODE.LINE_LINK_WARNING_DIALOG_OPEN_INIT);
				}
			}
			break;
		//---------------
		case MODE.LINE_LINK_WARNING_DIALOG_OPEN_INIT:

			// Parks in the idle wait mode while the dialog is open; the close callback in
			// DrawLineLinkWarningDialog picks the next mode.
			DrawLineLinkWarningDialog();

			ModeChange(MODE.HOME_NEWS_BANNER_WAIT);
			break;
		//---------------
		case MODE.MYPAGE_OPEN_MESSAGE_OPEN_LOOP:
			// エモートが鳴ってる間はメッセージなくさない
			if( m_EmoteVoiceSynchronicity.m_IsPlaying ) break;
			
			// メッセージは消します
			m_CharacterViewMessageCtrl.CloseRq();
			// After the balloon is closed, MYPAGE_OPEN_MESSAGE_CLOSE_LOOP chooses the next thing
			// to play.
			ModeChange( MODE.MYPAGE_OPEN_MESSAGE_CLOSE_LOOP );
			
		break;
		
		//---------------
		
		case MODE.MYPAGE_OPEN_MESSAGE_CLOSE_LOOP:
			
			// メッセージ消すまで待ちます
			if( m_CharacterViewMessageCtrl.IsClose() == false ) break;
			
			// This is the dispatch point every event flow returns to. Priority is unread opening
			// events, then finished-request renditions, then the proposal scenario, then the
			// fatigue/left scene. Each flow ends by coming back here, so the next pending kind
			// plays, until none remain and the no-event branch enables the page.
			if ( IsCompleteUnReadEvent)
			{
				m_BaseDebug.Log( "告知用イベント再生開始" );
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				SA.m_CommonCanvasCtrl.Fade2DIn();
				ModeChange(MODE.ADV_EVENT_START_INIT);

			}
			else if(IsCompleteQuests){
				m_BaseDebug.Log("IsPlaySetting_HomeCompletedReq");
				ModeChange( MODE.COMPLETE_REQUEST_RENDITION_LOAD_INIT );
			}
			else if(IsAnyADVEvent)
			{
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				SA.m_CommonCanvasCtrl.Fade2DIn();
				ModeChange(MODE.ADV_EVENT_START_INIT);
			}
			else if(IsFatigueAndLeftEvents)
			{
				ModeChange( MODE.ADV_EVENT_OPEN_INIT );
			}
			else
			{
				// The first home visit of the session plays the time-of-day login voice; later
				// openings play one trust-level line; an opening that has already spoken plays
				// nothing.
				if(!SVO.m_IsVisitMyPageOnce) {
					SVO.m_IsVisitMyPageOnce = true;
					PlayLoginVoice();
				}else if(!m_IsPlayHomeVoice) {
					PlayVoiceTrustLevel();
				}
				//ボイスを流したら発話しない様にする為にフラグを立てます
				m_IsPlayHomeVoice = true;

				//------------
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				// Controls disabled in UI_OPEN_INIT or MYPAGE_REOPEN_INIT are re-enabled only
				// here, once no event is left.
				SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(true);
				m_MyPageUICtrl.SetButtonsInteractive(true);
				m_MyPageUICtrl.SetCampaignEffectActive(!IsExistsMypageTutorialOrADVEvent());
				m_MyPageBannerCarouselScroll.SetBannerInteractive(true);
				ModeChange( MODE.TUTORIAL_CHECK );
				// キャラクターが待機するタイミングでチュートリアルを開始する。
			}

		break;

			#region Fatigue And Left Event
		//---------------
		// 疲労放置イベント開始

		case MODE.ADV_EVENT_OPEN_INIT:
			// Fetches the character list again before the fatigue/left scene and covers the
			// screen, so the character switch happens out of sight.
			CharaProxy.List();
			SA.m_APILoadingCtrl.OpenRq();
			SA.m_CommonCanvasCtrl.Fade2DIn();
			ModeChange( MODE.ADV_EVENT_OPEN_LOOP );

		break;

		//---------------

		case MODE.ADV_EVENT_OPEN_LOOP:
			if( CharaProxy.m_List.m_callback_task_finish == false ) break;
			if( CharaProxy.m_List.GetStatusCode() == 1 ){
				
				HandleError (CharaProxy.m_List.GetErrorCode());
				
			} else {
				// The loading indicator stays up until the fade-in has fully covered the screen.
				if(SA.m_CommonCanvasCtrl.IsFade2DIn() == false) break;
				SA.m_APILoadingCtrl.CloseRq();
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange( MODE.FATIGUE_AND_LEFT_EVENT_INIT );
			}

		break;
		//---------------
		case MODE.FATIGUE_AND_LEFT_EVENT_INIT:
			// The PlayerPrefs value for the pending kind is used as the character id to show.
			// Fatigue plays first, left second. When neither flag is set, this pass restores the
			// favourite and the normal background.
			if(m_DailyLoginPlayFatigueEvent){
				//キャラ設定
				SetOnViewCharacter(PlayerPrefs.GetString( "DailyLoginPlayFatigueEvent" ), false);
				m_FatigueAndLeftVoiceKeys.Add( SVO.on_view_chara.chara_id );
				//背景設定
				m_MyPageBGCtrl.LoadBackground(SVO.on_view_chara.background_id);
			}else if(m_DailyLoginPlayLeftEvent){
				m_FatigueAndLeftVoiceKeys.Add( SVO.on_view_chara.chara_id );
				//キャラ設定
				SetOnViewCharacter(PlayerPrefs.GetString( "DailyLoginPlayLeftEvent" ), false);
				//背景設定
				m_MyPageBGCtrl.LoadBackground(SVO.on_view_chara.background_id);
			}else{
				SetOnViewCharacter (SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false).chara_id, true);
				m_MyPageBGCtrl.ReturnNormalBackground();
			}
			// The model is re-initialised and reloaded for the character just chosen, and its
			// voices load under the event key.
			m_EmoteCtrl.Init(false);
			m_EmoteCtrl.LoadPSB(null);
			SetCharacterVoice(SVO.on_view_chara.voice_key_id, false);
			ModeChange(MODE.FATIGUE_AND_LEFT_EVENT_LOOP);

			break;
		//---------------------
		case MODE.FATIGUE_AND_LEFT_EVENT_LOOP:
			
			// Waits for the message controller, the new model and the background before deciding
			// which line to show.
			if( m_FatigueAndLeftMessageCtrl == null) break;
			if( m_EmoteCtrl.IsLoadedFile() == false ) break;
			if( m_MyPageBGCtrl.isLoadedBackground == false ) break;

			// Cleared while the next scene is prepared; FATIGUE_AND_LEFT_EVENT_OPEN_INIT sets it
			// again once the message window is ready.
			m_IsFatigueAndLeftEvent = false;
			m_FatigueAndLeftMessageCtrl.messageCtrl.Init();

			if ( m_DailyLoginPlayFatigueEvent == true)
			{
				m_FatigueAndLeftVoiceKey = OutGameConst.myPageFatigueVoiceKey;
				m_DailyLoginPlayFatigueEvent = false;
				// Overwriting the stored key with "NULL" means the daily checks report no fatigue
				// event on later visits, even if this scene is cut short.
				PlayerPrefs.SetString( "DailyLoginPlayFatigueEvent", "NULL");
				ModeChange( MODE.FATIGUE_AND_LEFT_EVENT_OPEN_INIT );
			}
			else if( m_DailyLoginPlayLeftEvent == true)
			{
				m_FatigueAndLeftVoiceKey = OutGameConst.myPageLeftVoiceKey;
				m_DailyLoginPlayLeftEvent = false;
				PlayerPrefs.SetString( "DailyLoginPlayLeftEvent", "NULL");

				ModeChange( MODE.FATIGUE_AND_LEFT_EVENT_OPEN_INIT );
			}
			else
			{
				ModeChange( MODE.FATIGUE_AND_LEFT_EVENT_END_INIT );
				break;
			}


			// This part runs only when a scene was chosen above; the else branch leaves the case
			// early. The header, page controls and ticker are closed so only the message window
			// remains.
			if(!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
			{
				SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, 1.0f, false);
			}
			m_FatigueAndLeftMessageCtrl.OpenRq(null);
			SA.m_HeaderCtrl.CloseRq();
			m_MyPageUICtrl.CloseRq();
			
			m_MyPageTickerCtrl.CloseRq();

			break;
			//-----------------------
		
				
		case MODE.FATIGUE_AND_LEFT_EVENT_OPEN_INIT:
			
			// Waits until the message window is open and the header, page controls and ticker have
			// closed.
			if( m_FatigueAndLeftMessageCtrl.IsOpen() == false ) break;
			if( SA.m_HeaderCtrl.IsClose() == false ) break;
			if( m_MyPageUICtrl.IsClose() == false ) break;
			if( m_MyPageTickerCtrl.IsClose() == false ) break;

			m_IsFatigueAndLeftEvent = true;

			// Scans the shown character's voice rows for the chosen key; when several rows match,
			// the last one wins. With no match, m_LoginVoiceMast keeps its previous value.
			for(int i = 0; i < SVO.on_view_chara.m_chara_voice_mast_VOs.Count; i++)
			{
				if(SVO.on_view_chara.m_chara_voice_mast_VOs[i].voice_id ==  m_FatigueAndLeftVoiceKey)
				{
					m_LoginVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs[i];
				}
			}

			// The first three parts of the parsed message fill the window's three text slots, with
			// the character's name.
			string[] messageSplit = OutGameUtility.ParseMessage(m_LoginVoiceMast.message);

			m_FatigueAndLeftMessageCtrl.messageCtrl.SetMessage(messageSplit[0], messageSplit[1], messageSplit[2], SVO.on_view_chara.m_chara_mast_VO.chara_name);
			// The full-screen button's taps go to OnFatigueAndLeftMessage, which skips the text
			// animation or ends the scene.
			m_FatigueAndLeftMessageCtrl.screenButtonCtrl.Init(OnFatigueAndLeftMessage);

			m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);

			SA.m_CommonCanvasCtrl.Fade2DOut();

			ModeChange(MODE.FATIGUE_AND_LEFT_EVENT_OPEN_LOOP);
		
			break;
				//-----------------------
		case MODE.FATIGUE_AND_LEFT_EVENT_OPEN_LOOP:
			
			// The voice starts only after the fade-out has fully revealed the character, so the
			// line is not heard over a covered screen.
			if( SA.m_CommonCanvasCtrl.IsFade2DOut() == false ) break;
			
			m_FatigueAndLeftMessageCtrl.messageCtrl.MessageOpen();
			// CLICK_INIT releases the click lock. CLICK_LOOP then only advances the text
			// animation, because m_IsFatigueAndLeftEvent is set.
			m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl,m_FatigueAndLeftVoiceKey, m_EmoteVoiceParameter, false);
			
			// キャラクターをタップしたらクリア
			ModeChange( MODE.CLICK_INIT );
			break;
			
		//--------------------
		case MODE.FATIGUE_AND_LEFT_EVENT_CLOSE_INIT:
			
			// Covers the screen before going back to FATIGUE_AND_LEFT_EVENT_INIT, so the character
			// switch for the next scene, or the return to the favourite, is hidden.
			SA.m_CommonCanvasCtrl.Fade2DIn();
			ModeChange(MODE.FATIGUE_AND_LEFT_EVENT_CLOSE_LOOP);
			
			break;
		//-------------------
		case MODE.FATIGUE_AND_LEFT_EVENT_CLOSE_LOOP:
			
			if( SA.m_CommonCanvasCtrl.IsFade2DIn() == false ) break;
						
			// Going back to INIT plays the left scene after the fatigue one if both were pending;
			// otherwise the LOOP finds both flags cleared and moves to END_INIT.
			ModeChange(MODE.FATIGUE_AND_LEFT_EVENT_INIT);

			break;
		//------------------------
		case MODE.FATIGUE_AND_LEFT_EVENT_END_INIT:
			// The track saved in m_CurrentBgmName by UI_OPEN_INIT is restored, replacing BGM_NAME
			// started for the scene.
			if(!SA.m_SoundManagerCtrl.IsPlayBGMbyName(m_CurrentBgmName))
			{
				SA.m_SoundManagerCtrl.PlayBGM(m_CurrentBgmName, 1.0f, false);
			}

			SA.m_HeaderCtrl.OpenRq();
			m_MyPageUICtrl.OpenRq();
			SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(true);
			m_MyPageUICtrl.SetButtonsInteractive(true);
			m_MyPageBannerCarouselScroll.SetBannerInteractive(true);

			if(SVO.mypageDataVo.marqueeDatas.Count != 0)
			{
				m_MyPageTickerCtrl.Pause(false);
              m_MyPageTickerCtrl.OpenRq();
            }
			
			// Unloads each voice bank name recorded while the scenes were set up.
			for(int i = 0; i < m_FatigueAndLeftVoiceKeys.Count; i++)
			{
				SA.m_SoundManagerCtrl.UnloadByCategoryAndName(Adx2Const.CATEGORY.VOICE, m_FatigueAndLeftVoiceKeys[i]);
			}

			m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_MYPAGE_POSITION);

			m_FatigueAndLeftMessageCtrl.CloseRq(null);
			m_FatigueAndLeftMessageCtrl.screenButtonCtrl.gameObject.SetActive(false);
			ModeChange(MODE.FATIGUE_AND_LEFT_EVENT_END_LOOP);
			break;
		//-----------------------------
		case MODE.FATIGUE_AND_LEFT_EVENT_END_LOOP:
			// Waits for the message window to close and the header, page controls and, when
			// marquee items exist, the ticker to reopen before fading the page back in.
			if( m_FatigueAndLeftMessageCtrl.IsClose() == false ) break;			
			if( SA.m_HeaderCtrl.IsOpen() == false) break;
			if( m_MyPageUICtrl.IsOpen() == false ) break;
			if(SVO.mypageDataVo.marqueeDatas.Count != 0 && m_MyPageTickerCtrl.IsOpen()==false) break;
			SA.m_CommonCanvasCtrl.Fade2DOut();
			
			// Returns to the dispatch state, which now finds no fatigue/left flag and moves to the
			// next pending kind or to the normal page.
			ModeChange(MODE.MYPAGE_OPEN_MESSAGE_CLOSE_LOOP);

			break;
				#endregion
			// ---------------
			// イベント再生開始

		case MODE.ADV_EVENT_START_INIT:

			m_BaseDebug.Log( "イベント再生" );
			// Stays empty if neither kind is pending; the adventure is then loaded with an empty
			// scenario id.
			string eventKey = string.Empty;
			//============================未読イベント========================================================
			if( IsCompleteUnReadEvent)
			{
				eventKey = m_UnReadOpeningEventDatas[0].opening_scenario_id;
			}
			//==========================依頼提案=======================================
			else if(m_ProposalEvent)
			{
				eventKey = SVO.request_proposal.scenario_id;
				m_ProposalEvent = false;
			}

			// These shared fields tell the adventure scene which scenario to run; the parsed
			// script is reset so an earlier one is not reused.
			SVO._AdventureScriptParsed	= null;
			SVO._AdventureIsReady		= true;
			SVO._AdventureCharaID		= string.Empty;
			SVO._AdventureScenarioID	= eventKey;
			SVO._AdventureCallCsRead	= false;

			// The scene loads additively on top of this page; OnCompletedAdventureLoad starts it
			// and CoroutineAdvIn moves the machine to ADV_EVENT_LOOP.
			SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, OnCompletedAdventureLoad);
			ModeChange( MODE.ADV_EVENT_START_WAIT );
		break;
		

		//---------------

		case MODE.ADV_EVENT_START_WAIT:

			// SQロードが一番最後にするので、loadは関係なし
			if( null != m_SqAdventureCtrl )
			{
				// The same finish check runs in ADV_EVENT_START_WAIT and ADV_EVENT_LOOP, so an
				// adventure that ends before the intro coroutine switches modes is still handled.
				if( m_SqAdventureCtrl.IsFinish() )
				{
					OnFinishAdventure();
				}
			}

			break;

		// ---------------

		case MODE.ADV_EVENT_LOOP:

			// SQロードが一番最後にするので、loadは関係なし
			if( null != m_SqAdventureCtrl )
			{
				if( m_SqAdventureCtrl.IsFinish() )
				{
					OnFinishAdventure();
				}
			}

			break;


		//---------------
		// 隠しイベント取得API発行

		case MODE.READ_EVENT_API_INIT:

			// Marks the head opening event as read on the server; READ_EVENT_API_LOOP removes it
			// from the queue only when the call succeeds.
			SA.m_APILoadingCtrl.OpenRq();
			m_RecoverMode = MODE.READ_EVENT_API_INIT;
			QuestProxy.ScenarioReadCall( m_UnReadOpeningEventDatas[0].event_id, m_UnReadOpeningEventDatas[0].opening_scenario_id, null, null );

			ModeChange( MODE.READ_EVENT_API_LOOP );
		break;

		//---------------

		case MODE.READ_EVENT_API_LOOP:

			// API チェック
			if( QuestProxy.m_ScenarioReadCall.m_callback_task_finish == false ) break;

			// APIエラー判定
			if( QuestProxy.m_ScenarioReadCall.GetStatusCode() == 1 )
			{
				// エラーハンドリング
				HandleError( QuestProxy.m_ScenarioReadCall.GetErrorCode() );

			}
			else
			{
				// The loading indicator is closed only on success; on error, the dialog's retry
				// runs this INIT again for the same head event.
				SA.m_APILoadingCtrl.CloseRq();

				//---
				// 次の未取得イベントへ
				m_UnReadOpeningEventDatas.RemoveAt( 0 );
				
				// 未読イベントが無くなっていたらマイページ再開処理へ戻る
				if( 0 == m_UnReadOpeningEventDatas.Count )
				{
					// 次モード設定
					ModeChange( MODE.MYPAGE_REOPEN_INIT );
				}
				else
				{
					// 次モード設定
					ModeChange( MODE.ADV_EVENT_START_INIT );
				}
			}
			
		break;
		

		//---------------

		case MODE.MYPAGE_REOPEN_INIT:

			m_BaseDebug.Log( "マイページ再オープン" );

			// Reopens the page after an adventure, including the header and page controls hidden
			// by CoroutineAdvIn, and the normal background turned off there.
			SA.m_CommonCanvasCtrl.Fade2DOut();

			SA.m_HeaderCtrl.OpenRq();
			m_MyPageUICtrl.OpenRq();
			
			if( !IsCompleteUnReadEvent && !IsAnyADVEvent && !IsFatigueAndLeftEvents && 0 != SVO.mypageDataVo.marqueeDatas.Count )
			{
				m_MyPageTickerCtrl.Pause( false );
				m_MyPageTickerCtrl.OpenRq();
			}
			
			
			
			SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(!IsEventSequence);
			m_MyPageUICtrl.SetButtonsInteractive(!IsEventSequence);
			m_MyPageBannerCarouselScroll.SetBannerInteractive(!IsEventSequence);
			m_MyPageUICtrl.SetCampaignEffectActive(!IsExistsMypageTutorialOrADVEvent());
			// The select background is not switched back on here; only the default page background
			// is shown after an adventure.
			m_MyPageBGCtrl.gameObject.SetActive( true );

			m_CurrentBgmName = SVO.on_view_chara.GetCostumeSongName(SVO.on_view_chara.costume_id);
			if(StringExtension.IsNullOrNullStringOrEmpty(m_CurrentBgmName))
			{
				m_CurrentBgmName = BGM_NAME;
			}
			if(!SA.m_SoundManagerCtrl.IsPlayBGMbyName(m_CurrentBgmName))
			{
				SA.m_SoundManagerCtrl.PlayBGM(m_CurrentBgmName, 1.0f, false);
			}

			ModeChange( MODE.MYPAGE_REOPEN_LOOP );
		break;
		
		//---------------

		case MODE.MYPAGE_REOPEN_LOOP:
			// Waits for the fade, header, page controls and, when it was asked to open, the ticker
			// before going back to the dispatch state.
			if( SA.m_CommonCanvasCtrl.IsFade2DOut() == false ) break;
			if( SA.m_HeaderCtrl.IsOpen() == false )							break;
			if( m_MyPageUICtrl.IsOpen() == false ) break;
			if( !IsCompleteUnReadEvent && !IsAnyADVEvent && !IsFatigueAndLeftEvents && 0 != SVO.mypageDataVo.marqueeDatas.Count && m_MyPageTickerCtrl.IsOpen() == false ) break;
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
			
			ModeChange( MODE.MYPAGE_OPEN_MESSAGE_CLOSE_LOOP );
		break;

		#region CompleteRequestRendition
		// 依頼完了(ティアラ演出)
		case MODE.COMPLETE_REQUEST_RENDITION_LOAD_INIT:
			// Plays the rendition for the head slot only; that character's voice replaces the
			// shown character's bank until END_WAIT.
			m_RequestEndRenditionCtrl.Init(m_CompletedRequestSlots[0].chara_id, OnSkipRequestRendition);
			SetCharacterVoice(m_CompletedRequestSlots[0].chara_id, false);
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
			ModeChange(MODE.COMPLETE_REQUEST_RENDITION_LOAD_LOOP);

		break;

		//---------------
		case MODE.COMPLETE_REQUEST_RENDITION_LOAD_LOOP:
			// Model Load & Voice Load 待ち
			if( m_RequestEndRenditionCtrl.IsLoading() == true ) break;
			if( SA.m_SoundManagerCtrl.m_IsLoading == true ) break;

			SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);

			// 次
			ModeChange( MODE.COMPLETE_REQUEST_RENDITION_PLAY_INIT );
		break;

		//---------------
		case MODE.COMPLETE_REQUEST_RENDITION_PLAY_INIT:
			m_BaseDebug.LogFormat("RequestSlot {0} is Completed.", this.m_CompletedRequestSlots[0].slot_no);
			// Opens the rendition and plays the completion line from the bank just loaded.
			m_RequestEndRenditionCtrl.OpenRq(1);
			SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.requestEndVoiceKey);
			
			ModeChange( MODE.COMPLETE_REQUEST_RENDITION_PLAY_LOOP );
		break;

		//---------------
		case MODE.COMPLETE_REQUEST_RENDITION_PLAY_LOOP:
			// Waits for the rendition to report open; OnSkipRequestRendition can close it early
			// once it says it is skippable.
			if( m_RequestEndRenditionCtrl.m_IsOpen == false ) break;
			ModeChange( MODE.COMPLETE_REQUEST_RENDITION_END_WAIT );
		break;

		//---------------
		case MODE.COMPLETE_REQUEST_RENDITION_END_WAIT:
			// メッセージ消すまで待ちます
			if( m_RequestEndRenditionCtrl.IsClose() == false ) break;
			// The head slot is dropped only after the rendition has closed and every voice has
			// stopped, so unloading does not cut off speech.
			if( SA.m_SoundManagerCtrl.IsPlayingAnyVoice() ) break;
			SA.m_SoundManagerCtrl.UnloadByCategoryAndName(Adx2Const.CATEGORY.VOICE, m_CompletedRequestSlots[0].chara_id);
			// IsCompleteQuests then decides whether another slot plays. If the setting is OFF, the
			// remaining slots are left unplayed, although their numbers are already stored as
			// played.
			m_CompletedRequestSlots.RemoveAt(0);

			if(IsCompleteQuests){
				m_BaseDebug.Log("IsPlaySetting_HomeCompletedReq");
				ModeChange( MODE.COMPLETE_REQUEST_RENDITION_LOAD_INIT );
			}else{
				// After the last rendition, the played list is saved again and the shown
				// character's voice bank is reloaded under the event key.
				RequestProxy.Save_RenditionPlayedRequestNOs(SVO.complete_request_no);
				SetCharacterVoice(SVO.on_view_chara.voice_key_id, false);
				ModeChange( MODE.COMPLETE_REQUEST_RENDITION_END );
			}
			break;
		//---------------
		case MODE.COMPLETE_REQUEST_RENDITION_END:
			// Waits for that voice bank to finish loading before returning to the dispatch state.
			if( SA.m_SoundManagerCtrl.m_IsLoading == true ) break;
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
			ModeChange( MODE.MYPAGE_OPEN_MESSAGE_CLOSE_LOOP );
			break;
		#endregion
		//---------------
		
		case MODE.CLICK_INIT:
			// Opens input and restarts the idle timers, so the idle animation counts from the
			// moment the page becomes usable.
			m_ClickLock = false;
			m_InputWaitElapseTime = 0f;
			m_LeftAnimPlayTime = 0f;
			ModeChange(MODE.CLICK_LOOP);
		break;
		
		// Runs every frame while the page is idle: it pauses for web views, advances fatigue/left
		// text, tracks the common menu, drives idle animations, and closes balloons when speech
		// ends.
		case MODE.CLICK_LOOP:

			// 一つでも動作中のWebViewが有る場合、遷移を受け付けない
			if( SA.m_WebViewCtrl.IsOpen() ) return;


			// 疲労・放置イベント時にはキャラタップをしない
			if (m_IsFatigueAndLeftEvent)
			{
				// During a fatigue/left scene, only the text animation advances; idle and tap
				// handling are skipped.
				m_FatigueAndLeftMessageCtrl.messageCtrl.UpdateTextSending(false);
				break;
			}
			if(!m_isOpenCommonMenu && SA.m_CommonMenuCtrl.IsOpen())
			{
				m_isOpenCommonMenu = true;
				m_MyPageBannerCarouselScroll.SetTimerScroll(false);
				m_MyPageTickerCtrl.Pause(true);
			}
			if(m_isOpenCommonMenu && SA.m_CommonMenuCtrl.IsClose())
			{
				m_isOpenCommonMenu = false;
				m_MyPageBannerCarouselScroll.SetTimerScroll(true);
				m_MyPageTickerCtrl.Pause(false);
			}
			// Idle timers do not advance while the common menu is open or a spoken line is
			// running.
			if (!m_isOpenCommonMenu && !m_IsAnimClickTalk)
			{
				UpdateLeaveAnimation();
			}

			// The spoken line is over when the model stops animating; the model returns to its
			// default and the balloon closes.
			if (m_IsAnimClickTalk && !m_EmoteCtrl.IsPlayingAnimation() )
			{
				m_IsAnimClickTalk = false;
				m_EmoteCtrl.PlayDefaultAnimation();

				m_CharacterViewMessageCtrl.CloseRq();
			}

			// The silent sad animation has no voice to wait for, so a timer decides when to close
			// it.
			if (m_IsAnimLeaveNoVoice)
			{
				m_TalkTimer -= Time.deltaTime;

				// 発話時間が過ぎたらメッセージを消すよ
				if (m_TalkTimer <= 0)
				{
					m_IsAnimLeaveNoVoice = false;
					m_EmoteCtrl.PlayDefaultAnimation();

					m_CharacterViewMessageCtrl.CloseRq();
				}
			}
		break;

		//---------------
		// ニュースを表示

		case MODE.NEWS_INIT:
			// Opens the notice page without a close callback; NEWS_LOOP returns to CLICK_INIT
			// while the web view is open, and CLICK_LOOP then ignores input until it closes.
			url = string.Empty;
			url = "http://notice.example/gameNotice/";
			SA.m_WebViewCtrl.SetUrl( url );
			SA.m_WebViewCtrl.OpenRq();

			ModeChange( MODE.NEWS_LOOP );

		break;

		// ---------------

		case MODE.NEWS_LOOP:
			
			if( !SA.m_WebViewCtrl.IsOpen() ) return;
			
			// 次モード設定
			ModeChange( MODE.CLICK_INIT );
		break;

		// ---------------

		case MODE.COMMON_MENU_OPEN_INIT:
			// Reinitialises the tutorial manager for this page when one exists, before waiting for
			// the menu to open.
			if(SA.m_TutorialManager != null){
				SA.m_TutorialManager.InitWithMyPage();
			}
			ModeChange(MODE.COMMON_MENU_OPEN_LOOP);
			break;

		// ---------------

		case MODE.COMMON_MENU_OPEN_LOOP:
			if( SA.m_CommonMenuCtrl.IsOpen() == false ) break;
			if(SA.m_TutorialManager != null){
				// In the CHARACTER and ACCESSORY stages, the tap icon is placed on the matching
				// menu button with a fixed offset from the menu's position.
				if(m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.CHARACTER){
					SA.m_TutorialManager.InitWithMyPage();
					SA.m_CommonMenuCtrl.SetActiveTapIcon(true);
					// 座標計算
					// ボタン座標が固定位置のためポジションフリーとする
					SA.m_CommonMenuCtrl.SetPositionTapIcon(SA.m_CommonMenuCtrl.transform.position, TutorialManager.COMMONMENU_CHARACTER_BUTTON_OFFSET);						
				} else if(m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.ACCESSORY){
					SA.m_TutorialManager.InitWithMyPage();
					SA.m_CommonMenuCtrl.SetActiveTapIcon(true);
					// 座標計算
					// ボタン座標が固定位置のためポジションフリーとする
					SA.m_CommonMenuCtrl.SetPositionTapIcon(SA.m_CommonMenuCtrl.transform.position, TutorialManager.COMMONMENU_ACCESSORY_BUTTON_OFFSET);						
				}
			}
			//マイページではCLICK_INIT飛ばして直接CLICK_LOOPへ変更
			ModeChange(MODE.CLICK_LOOP);
			break;

		// ---------------
		// クローズ
		
		case MODE.CLOSE_INIT:
			// Covers the screen, shows the loading screen and stops voices before CLOSE_LOOP
			// destroys the page.
			m_BaseDebug.Log( "クローズ" );
			//-------------------
			// 依頼提案で受けるを押していたらフェードしない(自然に開くため)
			if( SVO.request_proposal == null )
			{
				// When the proposal was accepted, the fade is skipped and CLOSE_LOOP waits for a
				// fade state that this case did not set.
				SA.m_CommonCanvasCtrl.Fade2DIn();
			}
			
			//-------------------

			SA.m_ChangeViewLoadingCtrl.OpenRq( null );
			SA.m_SoundManagerCtrl.StopAllVoice();

			ModeChange( MODE.CLOSE_LOOP );
		break;
		
		case MODE.CLOSE_LOOP:
			
			// Teardown waits until both the loading screen and the fade cover the page.
			if( SA.m_ChangeViewLoadingCtrl.IsOpen() == false ) break;

			if( SA.m_CommonCanvasCtrl.IsFade2DIn() == false ) break;
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
			SA.m_CommonCanvasCtrl.SetFade2DOut();
			// Destroys the page objects, then loads the destination scene; ChangeSQ reads
			// m_AfterCloseMode, and the mode ends as NONE, which no case handles.
			AllDestroyGameObjectAndCtrl();
			m_Mode = m_AfterCloseMode;
			ChangeSQ(); 
			
			ModeChange( MODE.NONE );
			
		break;
		//-----------------
		case MODE.TUTORIAL_CHECK:
			// The REWARD stage first claims the reward through its own API; every other unfinished
			// stage loads the tutorial manager and shows its guide.
			if( IsTriggerTutorial(MODE.CLICK_LOOP) ) {
				
				if( m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.REWARD ) {
					// 最初の報酬はAPIで済ませる
					ModeChange( MODE.TUTORIAL_REWARD_API_INIT );
				} else {
					// その後はマイページチュートリアル
					ModeChange( MODE.TUTORIAL_LOAD_INIT );
				}
			}else{
				// Outside the tutorial, the ticker starts scrolling once and the page becomes
				// usable.
				if(SVO.mypageDataVo.marqueeDatas.Count != 0 && !m_MyPageTickerCtrl.IsStartScroll())
				{
					m_MyPageTickerCtrl.StartScroll();
				}
				ModeChange( MODE.CLICK_INIT );
			}
			
			break;

		//-------------
		// 最初の報酬API
		case MODE.TUTORIAL_REWARD_API_INIT:
			// Claims the reward and sends the tutorial-complete analytics events before waiting on
			// the reply.
			m_RecoverMode = MODE.TUTORIAL_REWARD_API_INIT;

			SA.m_APILoadingCtrl.OpenRq();
			MemberProxy.GetTutorialSkipReward();
			Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventTutorialComplete);
			AdBrixRmAOS.AdBrixRm.events("Tutorial_End");
			AppsFlyer.trackRichEvent("Tutorial_End", null);
			ModeChange(MODE.TUTORIAL_REWARD_API_LOOP);
		break;

		//---------------
		
		case MODE.TUTORIAL_REWARD_API_LOOP:
			
			// API チェック
			if( MemberProxy.m_GetTutorialSkipReward.m_callback_task_finish == false ) break;
			
			// ここで エラーハンドリング
			if( MemberProxy.m_GetTutorialSkipReward.GetStatusCode() == 1 ){
				// The loading indicator is closed before the error dialog; on success it stays up
				// until SendFinishRewardTutorial reopens it and its reply closes it.
				SA.m_APILoadingCtrl.CloseRq();
				HandleError(MemberProxy.m_GetTutorialSkipReward.GetErrorCode());
			} else {

				ModeChange( MODE.TUTORIAL_REWARD_FINISH_API_INIT );
				
			}
			
		break;
		
		// --------------
		
		case MODE.TUTORIAL_REWARD_FINISH_API_INIT:
			// The mode is set before sending because the progress reply can arrive in a later
			// frame and change the mode itself.
			ModeChange(MODE.TUTORIAL_REWARD_FINISH_API_LOOP);
			SendFinishRewardTutorial();
		break;
		
		// --------------
		
		case MODE.TUTORIAL_REWARD_FINISH_API_LOOP:
		// Idle on purpose: the progress reply moves the machine on, to TUTORIAL_LOAD_INIT on
		// success or to the error dialog on failure.
		break;
		//-------------
		// マイページチュートリアル
		case MODE.TUTORIAL_LOAD_INIT:
			// The loading indicator stays up until SA.m_TutorialManager exists, which happens only
			// after the prefab loads.
			SA.m_APILoadingCtrl.OpenRq();
			CreateTutorialManager();
			ModeChange( MODE.TUTORIAL_LOAD_LOOP );
			break;
		
		//---------------
		
		case MODE.TUTORIAL_LOAD_LOOP:
			// Waits until the tutorial manager instantiated by CreateTutorialManager has
			// registered in SA.
			if( SA.m_TutorialManager == null ) break;
			SA.m_APILoadingCtrl.CloseRq();

			ModeChange( MODE.TUTORIAL_INIT );
			break;

		//---------------
		
		case MODE.TUTORIAL_INIT:
			// The manager is moved to the first sibling so it draws behind the page;
			// SetTutorialGuide then builds the stage's messages and highlight.
			SA.m_TutorialManager.InitWithMyPage();
			SA.m_TutorialManager.transform.SetAsFirstSibling();
			SetTutorialGuide();
			
			ModeChange( MODE.CLICK_INIT );
			break;

		//---------------
		
		case MODE.TUTORIAL_LOOP:
			// No work is done in this mode; tutorial steps advance through callbacks.
			break;
		}
	}
	
	//-----------------------------------------------------
	/// <summary>
	/// SQを変更します
	/// </summary>
	private void ChangeSQ()
	{
		// CSで生成して、外部から参照するものは綺麗にしてもらう
		SA.m_HeaderCtrl.ResetParent();
		
		// Maps each destination mode to its scene, and the first match returns. CLOSE and
		// COOP_LOOP have no entry, so no scene is loaded for them.
		if( MODE.QUEST_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.QUEST_PAGE, null );
			return;
		}
		if( MODE.REQUEST_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.REQUEST, null );
			return;
		}
		if( MODE.ACCESSORY_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.ACCESSORY, null );
			return;
		}

		if( MODE.PRESENT_BOX_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.PRESENT_BOX, null );
			return;
		}

		if( MODE.PARTY_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.PARTY, null );
			return;
		}
		
		if( MODE.SHOP_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.SHOP, null );
			return;
		}
		if( MODE.GACHA_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.GACHA, null );
			return;
		}
		
		if( MODE.CHARACTER_INFO_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.CHARACTER_LIST, null );
			return;
		}
		
		if( MODE.DAILY_MISSION_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.DAILY_MISSION, null );
			return;
		}
		
		if( MODE.NOTICE_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.NOTICE, null );
			return;
		}
		
		if( MODE.SCENARIO_MISSION_LOOP == m_AfterCloseMode )
		{
			SA.m_SQManager.LoadAsync( SQManager.SQ.SCENARIO_MISSION, null );
			return;
		}
	}

	//-----------------------------------------------------
	/// <summary>
	/// 疲労放置タッチ
	/// </summary>
	private void OnFatigueAndLeftMessage()
	{
		// First tap while the text is still animating shows it in full and reopens input; a tap
		// after that starts the close sequence for this scene.
		if (m_ClickLock)	return;
		
		m_ClickLock = true;
		
		// The click lock set above is released again by CLICK_INIT, so the next tap can end the
		// scene.
		if (m_FatigueAndLeftMessageCtrl.messageCtrl.isPlay)
		{
			m_BaseDebug.Log("SKIP MESSAGE");
			m_FatigueAndLeftMessageCtrl.messageCtrl.UpdateTextSending(true);
			ModeChange( MODE.CLICK_INIT );
		}
		else
		{
			ModeChange(MODE.FATIGUE_AND_LEFT_EVENT_CLOSE_INIT);
		}
	}

	//-----------------------------------------------------
	/// <summary>
	/// アドベンチャー終わり
	/// </summary>
	private void OnFinishAdventure()
	{

		// The adventure scene is destroyed and unloaded before deciding what plays next, so
		// another adventure can load cleanly.
		Destroy( m_SqAdventureCtrl.gameObject );
		m_SqAdventureCtrl = null;
		
		// 別のAdvのためにクリアしておく
		SA.m_SQManager.Unload( SQManager.SQ.ADVENTURE );


		SA.m_CommonCanvasCtrl.SetFade2DIn();

		// Further unread events go through READ_EVENT_API_INIT first, which marks the current one
		// read before the next plays.
		if( IsCompleteUnReadEvent )
		{
			// 未取得イベントが有ればそちらを処理
			ModeChange( MODE.READ_EVENT_API_INIT );
		}
		else
		if( IsAnyADVEvent == true )
		{
			//--
			// 続けて依頼提案イベントが有るならそれを開く
			ModeChange( MODE.ADV_EVENT_START_INIT );
		}
		else
		{
			m_MyPageBannerCarouselScroll.SetTimerScroll(true);
			
			// 依頼提案に関する処理
			if( null != SVO.request_proposal )
			{
				// The choice made in the proposal scenario decides the outcome: yes closes the
				// page toward the request scene, anything else discards the proposal and reopens
				// the page.
				if( ScriptCommandConst.ANSWER_YES == SVO._AdventureSelectorReturnValue )
				{
					//-----------
					// はいの場合

					// きり戻し
					SVO._AdventureSelectorReturnValue = ScriptCommandConst.ANSWER_DEFAULT;
					
					// 依頼遷移
					m_AfterCloseMode = MODE.REQUEST_LOOP;
										
					// 次モード設定
					ModeChange( MODE.CLOSE_INIT );
				}
				else
				{
					//-------------
					// いいえの場合
					
					// 依頼提案データ消す
					SVO._AdventureSelectorReturnValue = ScriptCommandConst.ANSWER_DEFAULT;
					// The proposal is cleared on refusal, so CLOSE_INIT fades normally on a later
					// exit and IsAnyADVEvent stays false.
					SVO.request_proposal = null;
					
					// きり戻し
					ModeChange( MODE.MYPAGE_REOPEN_INIT );
				}
			}
			else
			{
				// 依頼提案が無ければマイページに戻る
				ModeChange( MODE.MYPAGE_REOPEN_INIT );
			}
		} 
	}
	
	/// <summary>
	/// Runs after the adventure scene has loaded: waits for it to finish loading, hides the header,
	/// fades the page out, waits one second, then starts the adventure and switches to
	/// ADV_EVENT_LOOP.
	/// </summary>
	IEnumerator CoroutineAdvIn()
	{
		// ロード終わり待ち
		
		while( m_SqAdventureCtrl.IsLoadFinish() == false )
		{
			m_BaseDebug.Log( "." );
			yield return null;
		}
		
		// ヘッダーを一時非表示
		
		SA.m_HeaderCtrl.CloseRq();
		
		// ヘッダー閉じ待ち
		
		while( SA.m_HeaderCtrl.IsClose() == false )
		{
			yield return null;
		}

		SA.m_APILoadingCtrl.CloseRq();
		SA.m_CommonCanvasCtrl.Fade2DOut();
		// Waits one second after the fade-out starts before the adventure itself begins.
		yield return new WaitForSeconds( 1f );

		// アドベンチャー側の開始
		
		m_SqAdventureCtrl.StartAdv(true);
		m_MyPageBannerCarouselScroll.SetTimerScroll(false);
		m_MyPageBGCtrl.gameObject.SetActive(false);
		
		// 次モード設定
		
		ModeChange( MODE.ADV_EVENT_LOOP );
	}

	/// <summary>
	/// Drives the idle animations from CLICK_LOOP. Both timers advance only while no animation
	/// plays. Example with wait times of 10 s and 30 s: every 10 s of idle plays the silent sad
	/// animation and resets only the short timer. The first trigger after 30 s plays a voiced line
	/// with its balloon instead and resets both timers.
	/// </summary>
	private void UpdateLeaveAnimation(){
		if(!m_IsPossibleEmoteMove) return;
		if(!m_EmoteCtrl.IsPlayingAnimation())
		{
			m_InputWaitElapseTime += Time.deltaTime;
			m_LeftAnimPlayTime += Time.deltaTime;

			// The navi character draws from its own substitute voice set; other characters pick
			// one of two leave voices with Random.Range(0, 2), which returns 0 or 1.
			if(m_LeftAnimPlayTime >= OutGameConst.myPageLeaveNoVoiceWaitTime && m_InputWaitElapseTime < OutGameConst.myPageLeaveWithVoiceWaitTime)
			{
				m_EmoteCtrl.PlaySadAnimation();
				m_LeftAnimPlayTime = 0f;
				m_IsAnimLeaveNoVoice = true;
				m_TalkTimer = OutGameConst.LeaveAnimPlayTime;
			}
			else if(m_LeftAnimPlayTime >= OutGameConst.myPageLeaveNoVoiceWaitTime && m_InputWaitElapseTime >= OutGameConst.myPageLeaveWithVoiceWaitTime)
			{
				string lastChoice = string.Empty;
				if(SVO.on_view_chara.chara_id == m_NaviCharaId){
					var count = OutGameConst.NaviCharaSubstituteVoices.Length;
					lastChoice = OutGameConst.NaviCharaSubstituteVoices[UnityEngine.Random.Range(0, count)];
					m_EmoteVoiceSynchronicity.Play(m_NaviCharaId, m_EmoteCtrl,lastChoice, m_EmoteVoiceParameter, true);
				}else{
					int choice = UnityEngine.Random.Range(0, 2);
					if(choice == 0)
					{
						lastChoice = OutGameConst.myPageLeaveVoiceKey1;
					}
					if(choice == 1)
					{
						lastChoice = OutGameConst.myPageLeaveVoiceKey2;
					}
					m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, lastChoice, m_EmoteVoiceParameter, true);
				}
				OpenMessage(lastChoice);

				m_TalkTimer = OutGameConst.MessageOpenTime;
				m_IsAnimClickTalk = true;
				m_InputWaitElapseTime = 0f;
				m_LeftAnimPlayTime = 0f;

			}
		}
	}

	/// <summary>
	/// シーン自体のRun
	/// シーン要素ツールからコールされるメソッドと思われます。
	/// </summary>
	public void Run()
	{
		// Called by Start; the first Update then runs the START case.
		ModeChange( MODE.START );
	}

	/// <summary>
	/// シーン要素が終わったかを判定する
	/// シーン要素ツールからコールされるメソッドと思われます。
	/// </summary>
	/// <returns>The finish.</returns>
	public bool IsFinish()
	{
		// Reports finished for CLOSE and for the destination modes, COOP_LOOP included.
		return( MODE.CLOSE == m_Mode || MODE.REQUEST_LOOP == m_Mode || MODE.ACCESSORY_LOOP == m_Mode || MODE.PARTY_LOOP == m_Mode || MODE.SHOP_LOOP == m_Mode || MODE.CHARACTER_INFO_LOOP == m_Mode || MODE.DAILY_MISSION_LOOP == m_Mode || MODE.NOTICE_LOOP == m_Mode || MODE.QUEST_LOOP == m_Mode || MODE.SCENARIO_MISSION_LOOP == m_Mode || MODE.PRESENT_BOX_LOOP == m_Mode || MODE.GACHA_LOOP == m_Mode || MODE.COOP_LOOP == m_Mode );
	}

	//---------------------

	/// <summary>
	/// ボイスマスタ初回ロード
	/// </summary>
	private void InitVoiceMaster()
	{
		// Builds m_TouchVoices from the costume's touch areas. The area_no values must cover
		// exactly 1 to Count, or the index below is out of range. Example: rows with area_no 2 and
		// 1 give len[1] = 0 and len[0] = 1, so list 0 holds the voices for area 1. No rows found
		// leaves the earlier lists in place.
		List<chara_touch_rect_mast_VO> list = chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id (SVO.on_view_chara.costume_id);
		if(list == null)return;
		int[] len = new int[list.Count];
		for(int i = 0; i < list.Count; i++)
		{
			len[list[i].area_no - 1] = i;
		}

		m_TouchVoices = new List<List<chara_voice_mast_VO>>();
		for(int i = 0; i < len.Length; i++)
		{
			// Each area's voice rows are filtered by trust level and trust state, so the lines a
			// tap can play change as trust grows.
			m_TouchVoices.Add(chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel( SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, list[len[i]].voice_id, SVO.on_view_chara.user_trust_state ));
		}
	}

	/// <summary>
	/// キャラクターボイスのアセット名を取得
	/// </summary>
	/// <returns></returns>
	private string[] GetAssetKeyVoice( List<chara_voice_mast_VO> charaVoiceMast )
	{
		// Builds one "<chara_id>/<voice_id>" asset key per row, in row order; for example, chara
		// "x" with voices "v1" and "v2" gives "x/v1" and "x/v2".
		string charaId = SVO.on_view_chara.chara_id;
		string[] assetKeys = new string [charaVoiceMast.Count];

		for( int i = 0; i < assetKeys.Length; ++i )
		{
			assetKeys[i] = string.Format( "{0}/{1}", charaId, charaVoiceMast[i].voice_id );
		}
		
		return assetKeys;
	}
	
	//---------------------
	/// <summary>
	/// 依頼に関するコールバック
	/// </summary>
	public void OnRequestButtonCallback()
	{
		// In the REQUEST tutorial stage, the page closes only after the server has accepted the
		// FINISHED stage; otherwise it closes at once toward the request scene.
		if (m_ClickLock)	return;
		m_ClickLock = true;
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		if(SA.m_TutorialManager != null && m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.REQUEST)
		{
			SendTutorialProgress(TutorialManager.PROGRESS_MYPAGE.FINISHED, 
				() => {
					ModeChange (MODE.CLOSE_INIT);
					AfterCloseModeChange( MODE.REQUEST_LOOP );
				}
			);
		}else{
			ModeChange( MODE.CLOSE_INIT );
			AfterCloseModeChange( MODE.REQUEST_LOOP );
		}

	}

	/// <summary>
	/// 日替わりに関するコールバック
	/// </summary>
	public void OnDailyMissionButtonCallback()
	{
		// In the DAILY_MISSION tutorial stage, the ACCESSORY stage is sent first and the page
		// closes once the server accepts it.
		if (m_ClickLock)	return;
		m_ClickLock = true;
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );

		if(SA.m_TutorialManager != null && m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.DAILY_MISSION)
		{
			SendTutorialProgress(TutorialManager.PROGRESS_MYPAGE.ACCESSORY, () => {
				ModeChange( MODE.CLOSE_INIT );
				AfterCloseModeChange( MODE.DAILY_MISSION_LOOP );
			});
		}else{
			ModeChange( MODE.CLOSE_INIT );
			AfterCloseModeChange( MODE.DAILY_MISSION_LOOP );
		}


	}

	/// <summary>
	/// インフォメーションに関するコールバック
	/// </summary>
	public void OnNoticeButtonCallback()
	{
		// Notice and present box go straight to their scenes, with no tutorial step.
		if (m_ClickLock)	return;
		m_ClickLock = true;
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );

		ModeChange( MODE.CLOSE_INIT );
		AfterCloseModeChange( MODE.NOTICE_LOOP );
	}

	/// <summary>
	/// プレゼントに関するコールバック
	/// </summary>
	public void OnPresentBoxButtonCallback()
	{
		if (m_ClickLock)	return;
		m_ClickLock = true;
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );

		ModeChange( MODE.CLOSE_INIT );
		AfterCloseModeChange( MODE.PRESENT_BOX_LOOP );
	}

	/// <summary>
	/// ゴールドボタンのコールバック
	/// </summary>
	public void OnGoldButtonCallback()
	{
	}

	/// <summary>
	/// Opens the common menu. When a tutorial manager exists, it also installs close and button
	/// callbacks that advance the CHARACTER and ACCESSORY stages and clear the tutorial highlight,
	/// then enters COMMON_MENU_OPEN_INIT.
	/// </summary>
	public void OnMenuButtonCallback(){
		
		if (m_ClickLock)	return;
		SA.m_CommonMenuCtrl.OpenRq();
		
		if(SA.m_TutorialManager != null){
			
			// チュートリアル終わり後のみ、チュートリアルが起動した際のCLOSEフローが発動する
			//----------------
			// キャラ一覧へ
			SA.m_CommonMenuCtrl.SetCallbackClose( () => {
				SA.m_TutorialManager.InitWithMyPage();
				ModeChange(MODE.TUTORIAL_INIT);
			}
			);
			
			// Every branch removes the highlight canvas and closes the menu; only the matching
			// stage first sends the next stage and closes the menu once the server accepts it.
			SA.m_CommonMenuCtrl.SetCallbackButton(
				(SQManager.SQ sq) => {
					//--------------
					switch(sq){
						//-------------
					case SQManager.SQ.CHARACTER_LIST:
						if( m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.CHARACTER ){
							RemoveCanvas();
							// 通信を待つ
							SendTutorialProgress(TutorialManager.PROGRESS_MYPAGE.DAILY_MISSION, 
								() => {
									SA.m_TutorialManager.InitWithMyPage();
									SA.m_CommonMenuCtrl.SetActiveTapIcon(false);
									SA.m_CommonMenuCtrl.SetCallbackClose( null );
									SA.m_CommonMenuCtrl.CloseRqByButton();
								}
							);
						}else{
							RemoveCanvas();
							SA.m_TutorialManager.InitWithMyPage();
							SA.m_CommonMenuCtrl.SetActiveTapIcon(false);
							SA.m_CommonMenuCtrl.SetCallbackClose( null );
							SA.m_CommonMenuCtrl.CloseRqByButton();
						}
						break;
						//-------------
					case SQManager.SQ.ACCESSORY:
						if( m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.ACCESSORY ){
							RemoveCanvas();
							// 通信を待つ
							SendTutorialProgress(TutorialManager.PROGRESS_MYPAGE.REQUEST, 
								() => {
									SA.m_TutorialManager.InitWithMyPage();
									SA.m_CommonMenuCtrl.SetActiveTapIcon(false);
									SA.m_CommonMenuCtrl.SetCallbackClose( null );
									SA.m_CommonMenuCtrl.CloseRqByButton();
								}
							);
						}else{
							RemoveCanvas();
							SA.m_TutorialManager.InitWithMyPage();
							SA.m_CommonMenuCtrl.SetActiveTapIcon(false);
							SA.m_CommonMenuCtrl.SetCallbackClose( null );
							SA.m_CommonMenuCtrl.CloseRqByButton();
						}
						break;
						//-------------
					default:
						RemoveCanvas();
						SA.m_TutorialManager.InitWithMyPage();
						SA.m_CommonMenuCtrl.SetActiveTapIcon(false);
						SA.m_CommonMenuCtrl.SetCallbackClose( null );
						SA.m_CommonMenuCtrl.CloseRqByButton();
						break;
					}
				}
			);
			
			ModeChange(MODE.COMMON_MENU_OPEN_INIT);
		}
	}

	/// <summary>
	/// The co-op destination has no entry in ChangeSQ, so no scene is loaded for it.
	/// </summary>
	public void OnCoopButtonCallback(){
		if (m_ClickLock)	return;
		m_ClickLock = true;
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		
		ModeChange( MODE.CLOSE_INIT );
		AfterCloseModeChange( MODE.COOP_LOOP );
	}

	/// <summary>
	/// ガチャボタンのコールバック
	/// </summary>
	public void OnGachaButtonCallback()
	{
		if (m_ClickLock)	return;
		m_ClickLock = true;
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		
		ModeChange( MODE.CLOSE_INIT );
		AfterCloseModeChange( MODE.GACHA_LOOP );
	}
	
	/// <summary>
	/// ミッションボタンのコールバック
	/// </summary>
	public void OnMissionButtonCallback()
	{
		// The jump info starts with default chapter values. Outside the BATTLE tutorial stage, the
		// stored chapter category and part number are added after LoadQuestPageHierarchy.
		if (m_ClickLock)	return;
		m_ClickLock = true;
	
        //------
        SVO.m_JumpInfoToScene = new Dictionary<string, object>();
        SVO.m_JumpInfoToScene.Add("chapter_id", string.Empty);
        SVO.m_JumpInfoToScene.Add("chapter_type", "N");
        SVO.m_JumpInfoToScene.Add("difficulty", 1);
        //------
        
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		
		//------
		if(SA.m_TutorialManager != null)
		{
			// In the BATTLE stage, the CHARACTER stage is sent and the quest scene opens without
			// the category and part entries.
			if( m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.BATTLE ){
				// 通信を待つ
				SendTutorialProgress(TutorialManager.PROGRESS_MYPAGE.CHARACTER, 
					() => {
						ModeChange( MODE.CLOSE_INIT );
						AfterCloseModeChange( MODE.QUEST_LOOP );
					}
				);
			}else{
				QuestProxy.LoadQuestPageHierarchy();
				SVO.m_JumpInfoToScene.Add("chapter_category_type", SVO.m_SelectChapterCategoryId);
				SVO.m_JumpInfoToScene.Add("part_no", SVO.m_SelectQuestPartNo);
				ModeChange( MODE.CLOSE_INIT );
				AfterCloseModeChange( MODE.QUEST_LOOP );
			}
			
		}
		else
		{
			QuestProxy.LoadQuestPageHierarchy();
			SVO.m_JumpInfoToScene.Add("chapter_category_type", SVO.m_SelectChapterCategoryId);
			SVO.m_JumpInfoToScene.Add("part_no", SVO.m_SelectQuestPartNo);
			ModeChange( MODE.CLOSE_INIT );
			AfterCloseModeChange( MODE.QUEST_LOOP );
		}
		//------
	}

	/// <summary>
	/// キャラクタータッチ
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnCharacterClickCallback( int id){
		// Taps are ignored when idle animation is off, during a fatigue/left scene, or while input
		// is locked. A tap made while a spoken line runs stops it instead of starting another.
		if (!m_IsPossibleEmoteMove) return;
		if (m_IsFatigueAndLeftEvent)
		{
			// 疲労放置タッチは触れなくする
			// ここに処理は来ないけど保険
			return;
		}
		if (m_ClickLock)	return;
		// 喋っている時はストップ
		if (m_IsAnimClickTalk)
		{
			m_EmoteCtrl.PlayDefaultAnimation();
			SA.m_SoundManagerCtrl.StopAllVoice();
			return;
		}
		
		// 首元と頭中に該当しない場合抜ける
		if( id <= 0) return;
		
		//down tap sound
		if(id == OutGameConst.touchRectId_Body)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE( 13 );
		}
		else
		{
			SA.m_SoundManagerCtrl.PlayCommonSE( 12 );
		}
		//-------------
		// ノーマル(PSB)UIキャラクター一覧画面
		// ------------------
		
		chara_voice_mast_VO charaVoiceMast = null;
		
		// A fatigue or left character answers with a fixed line for the bust area or another fixed
		// line for every other area. Other characters pick at random from the touched area's list.
		if( SVO.on_view_chara.status == "fatigue" || SVO.on_view_chara.status == "left" )
		{
			if( id == OutGameConst.touchRectId_Bust )
			{
				charaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.abnomalStateCharaTouchVoiceKey_Bust);
			}
			else
			{
				charaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.abnomalStateCharaTouchVoiceKey_Other);
			}
		}
		else
		{
			// Touch ids are 1-based. Example: id 2 reads m_TouchVoices[1]. Ids of 0 or below were
			// rejected above.
			int index = id - 1;
			int rnd = UnityEngine.Random.Range(0, m_TouchVoices[index].Count);
			charaVoiceMast = m_TouchVoices[index][rnd];
		}
		
		
		// No matching voice row means nothing plays and the idle timers keep running.
		if (charaVoiceMast == null) return;

		// A voice already playing is not interrupted, but the balloon below still switches to the
		// new text.
		if (!m_EmoteVoiceSynchronicity.m_IsPlaying)
		{
			m_PlayTalkSEKey = charaVoiceMast.voice_id;
			m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl,m_PlayTalkSEKey, m_EmoteVoiceParameter, true);
		}

		// A tap resets both idle timers and cancels a pending silent-animation close.
		m_InputWaitElapseTime = 0f;
		m_LeftAnimPlayTime = 0f;
		m_IsAnimLeaveNoVoice = false;
		m_MyPageMessageParent.ChangePosition( false );
		m_CharacterViewMessageCtrl.SetMessageText( charaVoiceMast.message, false );
		m_CharacterViewMessageCtrl.FallOpenRq();
		m_IsAnimClickTalk = true;
		SA.m_HadoopLogManager.Add("MY_PAGE_CHARA_TOUCH", "favorite_chara_id", SVO.on_view_chara.chara_id, "touch_area", id.ToString());
	}

	/// <summary>
	/// Shows the text of the row whose chara_id equals the shown character's voice_key_id and whose
	/// voice_id equals key, stopping at the first match; with no match, no balloon opens.
	/// </summary>
	private void OpenMessage(string key)
	{
		string keyID = SVO.on_view_chara.voice_key_id;
		List<chara_voice_mast_VO> list = SVO.on_view_chara.m_chara_voice_mast_VOs;
		for(int i = 0; i < list.Count; i++)
		{
			if(keyID == list[i].chara_id)
			{
				if(key == list[i].voice_id){
					m_MyPageMessageParent.ChangePosition(false);
						
						
					m_CharacterViewMessageCtrl.SetMessageText(list[i].message, false);
					m_CharacterViewMessageCtrl.FallOpenRq();
					break;
				}
			}
		}
	}

	/// <summary>
	/// バナーカルーセルタッチ
	/// </summary>
	/// <param name="banner">Banner.</param>
	public void OnBannerClickCallback( MyPageBannerContent a_Banner )
	{
		
		// The banner's type string selects the destination. Type "1" is gacha, "3" request, "2"
		// and "4" quest with difficulty, "5" and "6" quest without difficulty, "7" in-app web
		// view, "8" the common menu's own web view, "9" the device browser, and "10" shop. Other
		// values only log the tap.
		if (m_IsFatigueAndLeftEvent)
		{
			// 疲労放置タッチは触れなくする
			// ここに処理は来ないけど保険
			return;
		}
		
		if( m_ClickLock ) return;

		m_BaseDebug.Log( string.Format( "banner click{0},{1}", a_Banner.GetNo(), a_Banner.GetID() ) );
		
		
		string gachaControlId = string.Empty;
		
		SQManager.SQ jumpSq = SQManager.SQ.NONE;
		
		// 渡されてきた画像の種類によって処理を分ける
		string moveType = a_Banner.GetMoveType();
		
		if( moveType != null )
		{
				switch(moveType)
				{
				case "1":
					//---
					SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
					
					ModeChange( MODE.CLOSE_INIT );
					
					
					// ガチャ情報の送り込み
					gachaControlId = a_Banner.GetGachaControlId();
					// A gacha control id is passed on only when the banner has one; without it the
					// gacha scene opens with no jump info set here.
					if( false == StringExtension.IsNullOrNullStringOrEmpty( gachaControlId ) )
					{
                        SVO.m_JumpInfoToScene = new Dictionary<string, object>();
                        SVO.m_JumpInfoToScene.Add("gacha_control_id", gachaControlId);
					}

					jumpSq = SQManager.SQ.GACHA;
					
					AfterCloseModeChange( MODE.GACHA_LOOP );
					break;
				case "3":
					//
					SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
					
					ModeChange( MODE.CLOSE_INIT );
					
					AfterCloseModeChange( MODE.REQUEST_LOOP );
					
					break;
				case "4":
				case "2":
					SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
					
					// クエストからの呼び出しの場合付加情報を付けて送る
					
					// 送る儀を明確にする為にマップを使う
                    SVO.m_JumpInfoToScene = new Dictionary<string, object>();
                    SVO.m_JumpInfoToScene.Add("chapter_id", a_Banner.GetChapterID());
                    SVO.m_JumpInfoToScene.Add("chapter_type", a_Banner.GetChapterType());
                    // Difficulty is stored as a string here, while OnMissionButtonCallback stores
                    // the integer 1 under the same key.
                    SVO.m_JumpInfoToScene.Add("difficulty", a_Banner.GetDifficulty().ToString());
					m_BaseDebug.LogFormat( "{0}, {1}, {2}"
					             , a_Banner.GetChapterID()
					             , a_Banner.GetChapterType()
					             , a_Banner.GetDifficulty() );
					
					jumpSq = SQManager.SQ.QUEST_PAGE;
					
					ModeChange( MODE.CLOSE_INIT );
					AfterCloseModeChange( MODE.QUEST_LOOP );
					break;
				case "5":
				case "6":
					// バナー情報を送る
					SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
					
                    SVO.m_JumpInfoToScene = new Dictionary<string, object>();
                    SVO.m_JumpInfoToScene.Add("chapter_id", a_Banner.GetChapterID());
                    SVO.m_JumpInfoToScene.Add("chapter_type", a_Banner.GetChapterType());

					jumpSq = SQManager.SQ.QUEST_PAGE;

					ModeChange( MODE.CLOSE_INIT );
					AfterCloseModeChange( MODE.QUEST_LOOP );
					break;
				case "7":
					// WebViewで開く
					SA.m_WebViewCtrl.SetUrl( a_Banner.GetUrl() );
					SA.m_WebViewCtrl.OpenRq();
					break;
				case "8":
					// 独自WebViewで開く
					SA.m_CommonMenuCtrl.LoadOrginalWebView( a_Banner.GetUrl() );
					break;
				case "9":
					// 端末のブラウザで開く
					Application.OpenURL (a_Banner.GetUrl());

					break;
				case "10":
					// ショップに遷移する
					SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
					SVO.m_TransformShopToExchange = false;
					ModeChange( MODE.CLOSE_INIT );
					AfterCloseModeChange( MODE.SHOP_LOOP );			
					jumpSq = SQManager.SQ.SHOP;
					break;
				}
		}
		// The logged scene id is NONE for the request, web and browser types, because jumpSq is
		// set only for gacha, quest and shop.
		SA.m_HadoopLogManager.Add("MY_PAGE_CLICK_BANNER", "banner_id", a_Banner.GetID(), "banner_type", a_Banner.GetMoveType(), "sq_id", ((int)jumpSq).ToString());
	}
	
	//---------------------
	
	public void CloseRq()
	{
		// CLOSE has no entry in ChangeSQ, so closing this way tears the page down without loading
		// another scene.
		m_ClickLock = true;
		ModeChange( MODE.CLOSE_INIT );
		AfterCloseModeChange( MODE.CLOSE );
	}
	//----------------
	private bool IsNeedDailyLoginAPI()
	{
		// Needed when nothing is stored under "DailyLogin", or when the server time falls on a
		// later game day than the stored time, which is read with DateTime.FromBinary. Same-day
		// logins return false.
		var lastLogin = PlayerPrefs.GetString( "DailyLogin" );

		if( string.IsNullOrEmpty(lastLogin) ){
			return true;
		}
		var lastSave = System.DateTime.FromBinary( System.Convert.ToInt64( lastLogin ) );
		var svDateTime = TimeUtil.UnixTimeToDateTime( SVO.server_time );

		if(this.GetGameDateTime(svDateTime) > this.GetGameDateTime(lastSave)){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds 9 hours and treats 04:00 as the start of the day. Example: 18:30 on day D becomes 03:30
	/// on D+1, the hour 3 is below 4, so the result is day D. 20:00 on day D becomes 05:00 on D+1,
	/// so the result is D+1.
	/// </summary>
	private System.DateTime GetGameDateTime(System.DateTime date){
		// ゲーム内基準時間(+9時間後の4時で日付が切り替わる)
		var  diff= new System.TimeSpan(9, 0, 0);
		var now = date + diff;
		var today = new System.DateTime(now.Year, now.Month, now.Day);
		var one = new System.TimeSpan(24, 0, 0);
		var yesterday = today - one;
		if(now.Hour >= 4){
			return today;
		}else{
			return yesterday;
		}
	}
	//---------------------------
	private void HandleError( string responceCode ){
		// ｴﾗｰの時に何をさせるか分からないため
		// 処理を止める
		ModeChange( MODE.ERROR_DIALOG_LOOP );
		
		// エラーダイヤログオープン
		SA.m_APIErrorDialogCtrl.OpenErrorDialog( responceCode, ( APIErrorDialogCtrl.ERROR_TYPE errorType )
		                                        => {
			// Only the common error type retries, by returning to m_RecoverMode; any other type
			// leaves the machine in ERROR_DIALOG_LOOP.
			if( APIErrorDialogCtrl.ERROR_TYPE.COMMON == errorType )
			{
				ModeChange(m_RecoverMode);
			}
		}
		                                        );
	}


	private void PlayVoiceTrustLevel()
	{
		// 制限時には何もしない
		if(!m_IsPossibleEmoteMove) return;
		if(SVO.on_view_chara.chara_id == m_NaviCharaId)
		{
			var count = OutGameConst.NaviCharaSubstituteVoices.Length;
			string key = OutGameConst.NaviCharaSubstituteVoices[UnityEngine.Random.Range(0,count)];
			m_EmoteVoiceSynchronicity.Play(m_NaviCharaId, m_EmoteCtrl,key, m_EmoteVoiceParameter, true);
			m_LoginVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == key);
			m_CharacterViewMessageCtrl.SetMessageText( m_LoginVoiceMast.message, false );
			m_CharacterViewMessageCtrl.FallOpenRq();
			m_IsAnimClickTalk = true;
			return;
		}

		int trustLevel = SVO.on_view_chara.trust_level;
		List<chara_voice_mast_VO> list = SVO.on_view_chara.m_chara_voice_mast_VOs;

		// A positive trust state replaces the raw level with the normalised one from
		// SpecifiedTrustLvBasedOnNormalization before the band is chosen.
		if(SVO.on_view_chara.user_trust_state > 0)
		{
			trustLevel = chara_voice_mast_Proxy.SpecifiedTrustLvBasedOnNormalization(SVO.on_view_chara.user_trust_state, trustLevel);
		}

		// A threshold whose voice row is missing keeps the value left from an earlier call, or 0
		// on the first call.
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].voice_id == OutGameConst.trustLevelOneVoiceKey)
			{
				trustLevelArray[0] = (int)list[i].trust_level;
			}
			if(list[i].voice_id == OutGameConst.trustLevelFourVoiceKey)
			{
				trustLevelArray[1] = (int)list[i].trust_level;
			}
			if(list[i].voice_id == OutGameConst.trustLevelSevenVoiceKey)
			{
				trustLevelArray[2] = (int)list[i].trust_level;
			}
		}

		if(trustLevel < trustLevelArray[0])
		{
			//信頼度1
			PlayVoiceRandom(VoiceRandomRange.OneThree);
		}
		else if(trustLevel >= trustLevelArray[0] && trustLevel < trustLevelArray[1])
		{
			//信頼度4
			PlayVoiceRandom(VoiceRandomRange.OneThree);
		}
		else if(trustLevel >= trustLevelArray[1] && trustLevel < trustLevelArray[2])
		{
			//信頼度7
			PlayVoiceRandom(VoiceRandomRange.FourSix);
		}
		else if(trustLevel >= trustLevelArray[2])
		{
			//信頼度9
			PlayVoiceRandom(VoiceRandomRange.SevenNine);
		}
		else
		{
			//--------------
			// エラー対応も兼ねて信頼度1のボイスをセットしとく
			m_BaseDebug.LogWarning("NO VOICE TRUST LEVEL MY PAGE");
			PlayVoiceRandom(VoiceRandomRange.OneThree);
		}
	}

	void PlayVoiceRandom(VoiceRandomRange range)
	{
		// 制限時には何もしない
		if(!m_IsPossibleEmoteMove) return;

		var index = 0;
		switch(range)
		{
		case VoiceRandomRange.OneThree:
			// Random.Range with integer bounds excludes the upper bound, so the three ranges pick
			// 0-2, 3-5 and 6-8 from trustLevelVoiceArray.
			index = UnityEngine.Random.Range(0,3);
			break;
		case VoiceRandomRange.FourSix:
			index = UnityEngine.Random.Range(3,6);
			break;
		case VoiceRandomRange.SevenNine:
			index = UnityEngine.Random.Range(6,9);
			break;
		}

		//念の為範囲内に丸めています。
		if(index < 0) index = 0;
		//0-8=9(9種類)指定なので最大値が変数外なので不等号は>です
		if(index > 8) index = 8;

		EmoteVoiceParameter param = new EmoteVoiceParameter();
		string id = SVO.on_view_chara.chara_id;
		// The chosen row is looked up by voice id; its id is what plays, and its message fills the
		// balloon.
		m_LoginVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.trustLevelVoiceArray[index]);
		m_EmoteVoiceSynchronicity.Play(id ,m_EmoteCtrl, m_LoginVoiceMast.voice_id, param, true);
		m_MyPageMessageParent.ChangePosition( false );
		m_CharacterViewMessageCtrl.SetMessageText( m_LoginVoiceMast.message, false );
		m_CharacterViewMessageCtrl.FallOpenRq();
		m_IsAnimClickTalk = true;
	}

	/// <summary>
	/// Picks the greeting: the navi character uses a random substitute line, fatigue or left
	/// characters use their state lines, and everyone else gets a line for the server time-of-day
	/// window.
	/// </summary>
	private void PlayLoginVoice()
	{
		// 制限時には何もしない
		if(!m_IsPossibleEmoteMove) return;
		string voiceKey = string.Empty;
		
		if(SVO.on_view_chara.chara_id == m_NaviCharaId){

			var count = OutGameConst.NaviCharaSubstituteVoices.Length;
			voiceKey = OutGameConst.NaviCharaSubstituteVoices[UnityEngine.Random.Range(0,count)];
		}else if(SVO.on_view_chara.status == "fatigue"){
			m_BaseDebug.Log("疲労");
			voiceKey = OutGameConst.myPageFatigueVoiceKey;
			
		}else if(SVO.on_view_chara.status == "left"){
			m_BaseDebug.Log("放置");
			voiceKey = OutGameConst.myPageLeftVoiceKey;

		}else{
			System.DateTime now = TimeUtil.GetNowDateTimeForSv();

			System.TimeSpan ts = now.TimeOfDay;

			// The four windows use inclusive bounds; a time in none of them leaves voiceKey empty.
			if(ts >= OutGameConst.gozen1 && ts <= OutGameConst.gozen2)
			{
				m_BaseDebug.Log("午前");
				voiceKey = OutGameConst.myPageGozenVoiceKey;
			}else if (ts >= OutGameConst.gogo1 && ts <= OutGameConst.gogo2)
			{
				m_BaseDebug.Log("午後");
				voiceKey = OutGameConst.myPageGogoVoiceKey;
			}else if (ts >= OutGameConst.yoru1 && ts <= OutGameConst.yoru2)
			{	
				m_BaseDebug.Log("夜");
				voiceKey = OutGameConst.myPageYoruVoiceKey;
			}else if (ts >= OutGameConst.shinya1 && ts <= OutGameConst.shinya2)
			{
				m_BaseDebug.Log("深夜");
				voiceKey = OutGameConst.myPageShinyaVoiceKey;

			}
		}
		// The row lookup below needs a row whose voice_id equals voiceKey.
		string charaId =  SVO.on_view_chara.chara_id;
		m_EmoteVoiceSynchronicity.Play(charaId ,m_EmoteCtrl, voiceKey, m_EmoteVoiceParameter, true);
		m_LoginVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == voiceKey);
		m_CharacterViewMessageCtrl.SetMessageText( m_LoginVoiceMast.message, false );
		m_CharacterViewMessageCtrl.FallOpenRq();
		m_IsAnimClickTalk = true;
	}

	//------------- チュートリアル ---------------
	private void CreateTutorialManager()
	{
		// The prefab loads asynchronously under m_RequestParent; TUTORIAL_LOAD_LOOP waits for
		// SA.m_TutorialManager to appear.
		if( SA.m_TutorialManager == null )
		{
			ResourceUtil.LoadUIPrefab(
				"Tutorial/TutorialManager",
				prefab => {
					PrefabHolder.InstantiatePrefabTo<TutorialManager>( prefab, m_RequestParent);
				}
			);
		}
	}
	
	/// <summary>
	/// Builds one tutorial stage: disables idle animation, highlights the header and balloon,
	/// raises the touch mask, queues rewards and messages, then shows the first message and finger.
	/// Screen taps step through messages, then rewards. A stage whose last message has been shown
	/// switches from screen taps to highlighting its button.
	/// </summary>
	private void SetTutorialGuide()
	{
		if( SA.m_TutorialManager == null )
		{
			return;
		}
		m_IsPossibleEmoteMove = false;

		// use tutorial and add switch canvas
		SetTutorialUICanvas();

		m_MyPageTouchMaskCtrl.SetActive(true);
		m_MyPageTouchMaskCtrl.transform.SetAsLastSibling();
		m_MyPageTouchMaskCtrl.OpenRq();

		// set reward
		SetTutorialReward();
		
		// set message data
		SetTutorialMessageList();
		
		// show tutorial message
		ShowTutorialMessage();
		
		// set finger
		SetTutorialFingerPosition();

		// With more messages queued, screen taps advance them; with none, the stage's button is
		// highlighted at once.
		if( SA.m_TutorialManager.IsExistNextMessageWithMyPage() )
		{
			SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive( true );
		}
		else
		{
			SetTutorialButtonCanvas();

			SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive( false );
		}

		SA.m_TutorialManager.TutorialTouchScreenCtrl.Init( () => {
			if( SA.m_TutorialManager.IsExistNextMessageWithMyPage() )
			{
				m_CharacterViewMessageCtrl.gameObject.SetActive( false );
				// show next tutorial message
				ShowTutorialMessage();
				
				// set finger
				SetTutorialFingerPosition();

				// The REWARD stage keeps screen taps after its messages, so the reward windows can
				// follow; other stages hand over to the button once the message count reaches
				// zero.
				if( TutorialManager.PROGRESS_MYPAGE.REWARD != m_TutorialProgress && 0 == SA.m_TutorialManager.GetMessageCount() )
				{
					SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive( false );
					
					SetTutorialButtonCanvas();
				}
			}
			else if( SA.m_TutorialManager.IsExistNextRewardWithMyPage() )
			{
				ShowTutorialReward();
				
				SetTutorialFingerPosition();
			}
			else
			{
				//----------------

				SA.m_TutorialManager.TutorialRewardWindowCtrl.SetActive( false );
				
				// Once the REWARD stage has shown everything, the stage advances locally to BATTLE
				// and TUTORIAL_INIT builds the next guide.
				if( TutorialManager.PROGRESS_MYPAGE.REWARD == m_TutorialProgress )
				{
					m_CharacterViewMessageCtrl.gameObject.SetActive( false );

					m_TutorialProgress = TutorialManager.PROGRESS_MYPAGE.BATTLE;
						
					ModeChange( MODE.TUTORIAL_INIT );
				}
				
			}
		});
	}
	
	/// <summary>
	/// Moves every pending tutorial reward into the manager, then clears the source list so the
	/// rewards are not added twice.
	/// </summary>
	private void SetTutorialReward()
	{
		if( null == SVO.m_TutorialRewardList )
		{
			return;
		}
		
		if( 0 == SVO.m_TutorialRewardList.Count )
		{
			return;
		}
		
		for( int i = 0; i < SVO.m_TutorialRewardList.Count; ++i )
		{
			SA.m_TutorialManager.AddRewardWithMyPage( SVO.m_TutorialRewardList[i] );
		}

		SVO.m_TutorialRewardList.Clear();
	}
	/// <summary>
	/// Shows the next reward window and adds coin rewards to the local user totals. A character
	/// reward sets SVO.m_CallCharaProxyList to false.
	/// </summary>
	private void ShowTutorialReward()
	{
		SA.m_HeaderCtrl.UpdateParameter();
		RewardBase rewardBase = SA.m_TutorialManager.GetNextRewardMyPage();
		
		SA.m_TutorialManager.TutorialRewardWindowCtrl.Init( rewardBase );
		SA.m_TutorialManager.TutorialRewardWindowCtrl.OpenRq();


		if( rewardBase.reward_type == OutGameConst.gold_coin )
		{
			SVO.user_data.gold_coin += rewardBase.m_RewardCount.Value;
		}
		else if( rewardBase.reward_type == OutGameConst.silver_coin )
		{
			SVO.user_data.silver_coin += rewardBase.m_RewardCount.Value;
		}
		else if( rewardBase.reward_type == OutGameConst.copper_coin )
		{
			SVO.user_data.copper_coin += rewardBase.m_RewardCount.Value;
		}
		else if( rewardBase.reward_type == OutGameConst.rewardtype_chara )
		{
			SVO.m_CallCharaProxyList = false;
		}
	}
	/// <summary>
	/// Queues the stage's lines; the REQUEST, CHARACTER and ACCESSORY stages move the balloon to
	/// their own positions. Only the first REWARD line carries a voice key.
	/// </summary>
	private void SetTutorialMessageList()
	{
		Vector3 position = TutorialManager.MYPAGE_MESSAGE_DEFAULT_POS;
		
		if( TutorialManager.PROGRESS_MYPAGE.REWARD == m_TutorialProgress )
		{
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_SMILE        , text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_REWARD_1" ), "v8002"	, position );
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_SMILE , text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_REWARD_2" ), position );
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_HAPPY1, text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_REWARD_3" ), position );
		}
		else if( TutorialManager.PROGRESS_MYPAGE.BATTLE == m_TutorialProgress )
		{
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_CONSENT , text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_MISSION" ), position );
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_SMILE   , text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_MISSION_2" ), position );
		}
		else if( TutorialManager.PROGRESS_MYPAGE.DAILY_MISSION == m_TutorialProgress )
		{
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_SMILE , text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_DAILY_MISSION" ), position );
		}
		else if( TutorialManager.PROGRESS_MYPAGE.REQUEST == m_TutorialProgress )
		{
			position = TutorialManager.MYPAGE_MESSAGE_REQUEST_POS;
			
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_NORMAL       , text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_REQUEST_1" ), position );
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_HAPPY1, text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_REQUEST_2" ), position );
		}
		else if( TutorialManager.PROGRESS_MYPAGE.CHARACTER == m_TutorialProgress )
		{
			position = TutorialManager.MYPAGE_MESSAGE_CHARACTER_POS;
			
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_HAPPY2, text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_CHARACTER" ), position );
		}
		else if( TutorialManager.PROGRESS_MYPAGE.ACCESSORY == m_TutorialProgress )
		{
			position = TutorialManager.MYPAGE_MESSAGE_ACCESSORY_POS;
			
			SA.m_TutorialManager.AddMessageWithMyPage( TutorialManager.EMOTE_MOTION_ID_FAINT_CONSENT, text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_ACCESSORY" ), position );
		}
	}

	/// <summary>
	/// Plays the message's motion and shows its text at the message's own position; a voice plays
	/// only when the message has a key.
	/// </summary>
	private void ShowTutorialMessage()
	{
		if( SA.m_TutorialManager == null )
		{
			return;
		}

		TutorialManager.MessageData data = SA.m_TutorialManager.GetNextMessageWithMyPage();
		
		m_EmoteCtrl.PlayAnimationByMotionId( data.MotionId );
		
		m_CharacterViewMessageCtrl.gameObject.SetActive( true );
		m_CharacterViewMessageCtrl.SetMessageText( data.Message,true );
		m_CharacterViewMessageCtrl.AdjustMessage( 1 );
		m_CharacterViewMessageCtrl.FallOpenRq();
		
		// 全座標に対応しているこちらで設定
		m_CharacterViewMessageCtrl.SetWindowPosition( data.Position );
		
		if( false == StringExtension.IsNullOrNullStringOrEmpty( data.VoiceKey ) )
		{
			SA.m_SoundManagerCtrl.PlayVoice( data.VoiceKey );
		}
	}

	/// <summary>
	/// Resets the finger and tap-message positions, then points at the stage's button. The two menu
	/// stages rotate the finger by -65 degrees and move the tap message beside the header menu
	/// button.
	/// </summary>
	private void SetTutorialFingerPosition()
	{
		if( SA.m_TutorialManager == null )
		{
			return;
		}
		
		SA.m_TutorialManager.TutorialTapIcon.SetActive( false );
		SA.m_TutorialManager.TutorialTapIcon.SetRotationFinger( 0.0f );
		SA.m_TutorialManager.TutorialTapIcon.SetPositionTabMasseage( TutorialManager.MYPAGE_TAP_MESSAGE_DEFAULT_POS );

		if( TutorialManager.PROGRESS_MYPAGE.BATTLE == m_TutorialProgress )
		{
			SA.m_TutorialManager.TutorialTapIcon.SetPosition( m_MyPageUICtrl.GetMissionButtonPosition()
			                                                 , TutorialManager.MYPAGE_MISSION_BUTTON_OFFSET
			                                                 );
		}
		else if( TutorialManager.PROGRESS_MYPAGE.DAILY_MISSION == m_TutorialProgress )
		{
			SA.m_TutorialManager.TutorialTapIcon.SetPosition( m_MyPageUICtrl.GetDailyMissionButtonPosition()
			                                                 , TutorialManager.MYPAGE_DAILYMISSION_BUTTON_OFFSET
			                                                 );	
		}
		else if( TutorialManager.PROGRESS_MYPAGE.REQUEST == m_TutorialProgress )
		{
			SA.m_TutorialManager.TutorialTapIcon.SetPosition( m_MyPageUICtrl.GetRequestButtonPosition()
			                                                 , TutorialManager.MYPAGE_REQUEST_BUTTON_OFFSET
			                                                 );	
		}
		else if( TutorialManager.PROGRESS_MYPAGE.CHARACTER == m_TutorialProgress
			|| TutorialManager.PROGRESS_MYPAGE.ACCESSORY == m_TutorialProgress)
		{
			SA.m_TutorialManager.TutorialTapIcon.SetPosition( SA.m_HeaderCtrl.GetMenuButtonPosition()
			                                                 , TutorialManager.MYPAGE_COMMONMENU_BUTTON_OFFSET
			                                                 );
			SA.m_TutorialManager.TutorialTapIcon.SetRotationFinger( -65.0f );
			SA.m_TutorialManager.TutorialTapIcon.SetPositionTabMasseage( TutorialManager.MYPAGE_TAP_MESSAGE_COMMONMENU_POS );	


		}
	}
	/// <summary>
	/// Sets m_TutorialProgress from the stored progress under key 9001, defaulting to REWARD. GACHA
	/// maps to ACCESSORY and NONE maps to REWARD. It returns true for any unfinished tutorial,
	/// except the REQUEST stage below rank REQUEST_RELEASE_USER_LEVEL.
	/// </summary>
	private bool IsTriggerTutorial(MODE tutorialRecoverMode)
	{
		m_TutorialProgress = TutorialManager.PROGRESS_MYPAGE.REWARD;
		if (SVO.user_data.tutorial_progress.ContainsKey (9001)) {
			m_TutorialProgress = (TutorialManager.PROGRESS_MYPAGE)SVO.user_data.tutorial_progress [9001];
			if(m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.GACHA)
			{
				m_TutorialProgress = TutorialManager.PROGRESS_MYPAGE.ACCESSORY;
			}
		}
		if( m_TutorialProgress == TutorialManager.PROGRESS_MYPAGE.NONE )
		{
			m_TutorialProgress = TutorialManager.PROGRESS_MYPAGE.REWARD;
		}
		if( !SVO.user_data.IsFinishedMyPageTutorial() ){
			if( TutorialManager.PROGRESS_MYPAGE.REQUEST == m_TutorialProgress
			   && SVO.user_data.rank < REQUEST_RELEASE_USER_LEVEL)
			{
				//lv4以下は依頼選択がないからチュートリアルを発生させない
				return false;
			}
			return true;
		}
		return false;
	}
	
	
	private void SendFinishRewardTutorial()
	{
		// 通信を待つ
		SendPostTutorialProgress(TutorialManager.PROGRESS_MYPAGE.BATTLE, 
			() => {
				ModeChange( MODE.TUTORIAL_LOAD_INIT );
			}
		);
		// Set after the send on purpose: SendPostTutorialProgress sets CLICK_INIT, and this
		// overrides it so a retry re-sends the reward-finish step.
		m_RecoverMode = MODE.TUTORIAL_REWARD_FINISH_API_INIT;
	}

	/// <summary>
	/// Updates the local stage before sending, so later taps see the new stage while the request is
	/// pending.
	/// </summary>
	private void SendTutorialProgress(TutorialManager.PROGRESS_MYPAGE progress, System.Action callbackSuccess)
	{
		m_TutorialProgress = progress;

		SendPostTutorialProgress(progress, callbackSuccess);
	}

	private void SendPostTutorialProgress(TutorialManager.PROGRESS_MYPAGE progress, System.Action callbackSuccess)
	{
		// Progress sends started from button taps recover to CLICK_INIT, which clears the click
		// lock so the page is usable after a failed retry.
		m_RecoverMode = MODE.CLICK_INIT;
		SA.m_APILoadingCtrl.OpenRq();

		//通信
		MemberProxy.TutorialProgress(9001,(int)progress,
			(isSuccess) => {
					// The loading indicator closes on every reply; success runs the caller's
					// continuation, and failure opens the error dialog that returns to
					// m_RecoverMode.
					SA.m_APILoadingCtrl.CloseRq();
					if (isSuccess == false) {
						HandleError (MemberProxy.m_TutorialProgress.GetErrorCode ());
			} else {
				if(callbackSuccess != null)
				{
					callbackSuccess();
				}
			}
		});
	}
	/// <summary>
	/// Adds the tutorial canvas to the header area and the balloon, so they draw above the touch
	/// mask.
	/// </summary>
	private void SetTutorialUICanvas()
	{
		SA.m_TutorialManager.AddCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject);
	}
	/// <summary>
	/// Shows the finger and highlights the one button that the current stage expects to be tapped.
	/// </summary>
	private void SetTutorialButtonCanvas()
	{
		SA.m_TutorialManager.TutorialTapIcon.SetActive(true);
		if(TutorialManager.PROGRESS_MYPAGE.BATTLE == m_TutorialProgress){
			SA.m_TutorialManager.AddCanvasButtonWithMyPage(m_MyPageUICtrl.GetObjectWithMissionButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.DAILY_MISSION == m_TutorialProgress){
			SA.m_TutorialManager.AddCanvasButtonWithMyPage(m_MyPageUICtrl.GetObjectWithDailyMissionButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.REQUEST == m_TutorialProgress){
			SA.m_TutorialManager.AddCanvasButtonWithMyPage(m_MyPageUICtrl.GetObjectWithRequestButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.CHARACTER == m_TutorialProgress
		          || TutorialManager.PROGRESS_MYPAGE.ACCESSORY == m_TutorialProgress){
			SA.m_TutorialManager.AddCanvasButtonWithMyPage(SA.m_HeaderCtrl.GetObjectWithMenuButton());
		}
	}
	/// <summary>
	/// Removes the highlight canvases added for the current stage; REWARD had no button
	/// highlighted, so none is passed.
	/// </summary>
	private void RemoveCanvas()
	{
		if(TutorialManager.PROGRESS_MYPAGE.REWARD == m_TutorialProgress){
			SA.m_TutorialManager.RemoveCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject, null);
		} else if(TutorialManager.PROGRESS_MYPAGE.BATTLE == m_TutorialProgress){
			SA.m_TutorialManager.RemoveCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject, m_MyPageUICtrl.GetObjectWithMissionButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.DAILY_MISSION == m_TutorialProgress){
			SA.m_TutorialManager.RemoveCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject, m_MyPageUICtrl.GetObjectWithDailyMissionButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.REQUEST == m_TutorialProgress){
			SA.m_TutorialManager.RemoveCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject, m_MyPageUICtrl.GetObjectWithRequestButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.CHARACTER == m_TutorialProgress){
			SA.m_TutorialManager.RemoveCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject, SA.m_HeaderCtrl.GetObjectWithMenuButton());
		} else if(TutorialManager.PROGRESS_MYPAGE.ACCESSORY == m_TutorialProgress){
			SA.m_TutorialManager.RemoveCanvasWithMyPage(m_HeaderParent.gameObject, m_CharacterViewMessageCtrl.gameObject, SA.m_HeaderCtrl.GetObjectWithMenuButton());
		}
	}
	/// <summary>
	/// Shows the review prompt only once per install, and only when reviews are enabled,
	/// next_quest_id has two dash-separated parts, the chapter number after the first character is
	/// above 4, and a UR character is owned. Example: "A5-3" gives 5 and continues, while "A3-1"
	/// returns. A chapter part that does not parse does not block the prompt. All three buttons
	/// store the shown flag.
	/// </summary>
	private void ShowReviewDialog(){
		if(!SVO.common_defines.is_show_review)
			return;

		var showReview = PlayerPrefsEx.GetInt(OutGameConst.myPageShowReviewKey, 0);
		if(showReview != 0)
			return;

		var questId = SVO.user_data.next_quest_id.Split(new char[]{'-'});
		if(questId.Length != 2) return;

		var chapterId = questId[0];
		int stageRank;

		if(int.TryParse(chapterId.Substring(1),out stageRank)){
			if(stageRank <= 4)
				return;
		}

		//UR
		if(!SVO.chara_list.IsHasRarityUR())return;

		m_MyPageConfirmReviewDialog.Init(
			() =>{
				m_MyPageConfirmReviewDialog.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE( 2 );
				Application.OpenURL( SVO.common_defines.store_url);
				PlayerPrefsEx.SetInt(OutGameConst.myPageShowReviewKey, 1);
				PlayerPrefsEx.Save();
			},
			() =>{
				m_MyPageConfirmReviewDialog.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE( 1 );
				PlayerPrefsEx.SetInt(OutGameConst.myPageShowReviewKey, 1);
				PlayerPrefsEx.Save();
			},
			() =>{
				m_MyPageConfirmReviewDialog.CloseRq();
				ShowInquiry();
				PlayerPrefsEx.SetInt(OutGameConst.myPageShowReviewKey, 1);
				PlayerPrefsEx.Save();
			});
		m_MyPageConfirmReviewDialog.gameObject.SetActive(true);
		m_MyPageConfirmReviewDialog.OpenRq();
	}

	/// <summary>
	/// Opens the inquiry page for the user in the web view and reopens input.
	/// </summary>
	private void ShowInquiry(){
		//--- 
		url = CSHelper.CsUrl(SVO.user_data.user_uqid);
		
		// リンクさせるアドレスを記述する
		SA.m_WebViewCtrl.SetUrl( url );
		SA.m_WebViewCtrl.OpenRq();
		
		// 次モード設定
		ModeChange( MODE.CLICK_INIT );
	}
	/// <summary>
	/// The force close is applied only once the rendition says it can be skipped; any voice is
	/// stopped first.
	/// </summary>
	private void OnSkipRequestRendition()
	{
		//クローズ中は動かないようにしています
		if(m_RequestEndRenditionCtrl.m_IsSkippable)
		{
			//ここで止めないと次のVoiceが聞こえる為強制的に止める
			if(SA.m_SoundManagerCtrl.IsPlayingAnyVoice()) SA.m_SoundManagerCtrl.StopAllVoice();
			m_RequestEndRenditionCtrl.ForceClose();
		}

	}


	/// <summary>
	/// Keeps the adventure controller and starts it with the intro coroutine; if no instance
	/// exists, the machine stays in ADV_EVENT_START_WAIT.
	/// </summary>
	private void OnCompletedAdventureLoad()
	{
		m_SqAdventureCtrl = SQ_AdventureCtrl.Instance;
		
		if( null != m_SqAdventureCtrl )
		{
			m_SqAdventureCtrl.Run( false, true, false );
			
			StartCoroutine (CoroutineAdvIn ());
		}
	}
	
	/// <summary>
	/// Requests each slot's mini character in turn and waits, a frame at a time, until it is cached
	/// before starting the next, then raises the flag MINI_CHARA_LOAD_LOOP waits on.
	/// </summary>
	private IEnumerator CompletedRequestMiniCharaLoad()
	{
		for( int i = 0; i < m_CompletedRequestSlots.Count; ++ i )
		{
			ResourceUtil.LoadMiniChara(m_CompletedRequestSlots[i].chara_id, null);
			while(!MiniCharaManagerCtrl.Instance.HasCached(m_CompletedRequestSlots[i].chara_id, true))	yield return true;
		}

		m_IsLoadedMiniChara = true;
	}
	//---------------
	/// <summary>
	/// 疲労状態のときの疲労放置イベント条件チェック
	/// </summary>
	/// <returns></returns>
	private bool  CheckDailyLoginPlayFatigueEvent()
	{
		// True only when a non-"NULL" character id is stored and the shown character is not
		// today's fatigue character. A missing key or the shown character being that one gives
		// false.
		string FatigueKey = PlayerPrefs.GetString( "DailyLoginPlayFatigueEvent" );
		
		if(!string.IsNullOrEmpty(FatigueKey)){
			
			if(SVO.on_view_chara.chara_id != SVO.user_data.today_fatigue_chara_id)	{
				
				return (FatigueKey != "NULL")? true : false;
				
			}
		}
		
		return false;
	}
	/// <summary>
	/// 放置状態のときの疲労放置イベント条件チェック
	/// </summary>
	/// <returns></returns>
	private bool CheckDailyLoginPlayLeftEvent()
	{
		// Mirrors the fatigue check for the left key, against today's left character.
		string LeftKey = PlayerPrefs.GetString( "DailyLoginPlayLeftEvent" );
		
		if(!string.IsNullOrEmpty(LeftKey)){
			
			if(SVO.on_view_chara.chara_id != SVO.user_data.today_left_chara_id){
				
				return (LeftKey != "NULL")? true : false;
			}
		}
		
		return false;
	}
	/// <summary>
	/// LINE連携を促す警告のダイヤログ表示です。
	/// </summary>
	private void DrawLineLinkWarningDialog(){
		// Closing the warning stores its shown flag and makes the same message-or-tutorial choice
		// as the uninstall warning.
		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL
			,text_mast_Proxy.Get_string("LINE_LINK_WARNING_DIALOG_TITLE")
			, text_mast_Proxy.Get_string( "LINE_LINK_WARNING_DIALOG_MESSAGE" )
			, false
			,  string.Empty
			, null
			, true
			, text_mast_Proxy.Get_string( "TEXT_CLOSE" )
			, () => {
				SA.m_SoundManagerCtrl.PlayCommonSE( 1 );
				PlayerPrefs.SetInt(OutGameConst.key_DrawedLineLinkWarningDialog, 1);
				if(IsEventSequence || !SVO.m_IsVisitMyPageOnce){
					ModeChange( MODE.MYPAGE_OPEN_MESSAGE_OPEN_LOOP );
				} else {
					ModeChange(MODE.TUTORIAL_CHECK);
				}
				SA.m_CommonDialogCtrl.CloseRq();
			}
			, false, string.Empty
			, null
			,false
			);		
	}
	/// <summary>
	/// 触れなくなるチュートリアルとADVイベントを判定させます
	/// </summary>
	/// <returns><c>true</c>, if exists mypage tutorial or AD v event was ised, <c>false</c> otherwise.</returns>
	private bool IsExistsMypageTutorialOrADVEvent(){
		// True while an event is pending or an unfinished tutorial stage lies between NONE and
		// FINISHED, except the REQUEST stage below the release rank. Callers use it to turn
		// campaign effects off.
		bool ret = false;
		//--- IsEvent
		if( IsEventSequence
		   || ( TutorialManager.PROGRESS_MYPAGE.NONE < m_TutorialProgress
		   && TutorialManager.PROGRESS_MYPAGE.FINISHED > m_TutorialProgress))
		{
			if( SVO.user_data.rank < REQUEST_RELEASE_USER_LEVEL
			   && TutorialManager.PROGRESS_MYPAGE.REQUEST == m_TutorialProgress)
			{
				//Lv4以下は依頼選択がないからチュートリアルを発生させない
				ret = false;
			}
			else
			{
				ret = true;
			}
		}
		return ret;
	}

	/// <summary>
	/// Default track used when the costume has no song, and the track played during the fatigue and
	/// left scenes.
	/// </summary>
	private static readonly string BGM_NAME = "bgm002001";

	/// <summary>
	/// The numeric values are fixed. Destination modes such as REQUEST_LOOP are only stored in
	/// m_AfterCloseMode for ChangeSQ. ERROR_DIALOG_LOOP has no Update case, so the machine idles
	/// there until the error dialog returns it to m_RecoverMode.
	/// </summary>
	public enum MODE : int
	{
		NONE = 0,
		START = 1,
		GET_CHARACTER_LIST_API_INIT = 2,
		GET_CHARACTER_LIST_API_LOOP = 3,
		MYPAGE_API_INIT = 4,
		MYPAGE_API_LOOP = 5,
		REQUEST_CHECK_API_INIT = 6,
		REQUEST_CHECK_API_LOOP = 7,
		REQUEST_PROPOSAL_API_INIT = 8,
		REQUEST_PROPOSAL_API_LOOP = 9,
		SET_FATIGUE_AND_LEFT_EVENT = 10,
		FATIGUE_AND_LEFT_EVENT_INIT = 11,
		FATIGUE_AND_LEFT_EVENT_LOOP = 12,
		FATIGUE_AND_LEFT_EVENT_OPEN_INIT = 13,
		FATIGUE_AND_LEFT_EVENT_OPEN_LOOP = 14,
		FATIGUE_AND_LEFT_EVENT_CLOSE_INIT = 15,
		FATIGUE_AND_LEFT_EVENT_CLOSE_LOOP = 16,
		FATIGUE_AND_LEFT_EVENT_END_INIT = 17,
		FATIGUE_AND_LEFT_EVENT_END_LOOP = 18,
		UI_LOAD_INIT = 19,
		UI_LOAD_LOOP = 20,
		UI_CREATE_INIT = 21,
		UI_CREATE_LOOP = 22,
		MINI_CHARA_LOAD_INIT = 23,
		MINI_CHARA_LOAD_LOOP = 24,
		BANNER_CREATE_INIT = 25,
		BANNER_CREATE_LOOP = 26,
		BANNER_LOAD_ERROR_DIALOG_LISTCHECK = 27,
		BANNER_LOAD_ERROR_DIALOG_OPEN = 28,
		BANNER_LOAD_ERROR_DIALOG_LOOP = 29,
		UI_OPEN_INIT = 30,
		UI_OPEN_LOOP = 31,
		HOME_NEWS_BANNER_INIT = 32,
		HOME_NEWS_BANNER_WAIT = 33,
		HOME_NEWS_BANNER_CLOSE_LOOP = 34,
		MYPAGE_OPEN_MESSAGE_OPEN_LOOP = 35,
		MYPAGE_OPEN_MESSAGE_CLOSE_LOOP = 36,
		UNINSTALL_WARNING_DIALOG_OPEN_INIT = 37,
		UNINSTALL_WARNING_DIALOG_OPEN_LOOP = 38,
		LINE_LINK_WARNING_DIALOG_OPEN_INIT = 39,
		READ_EVENT_API_INIT = 40,
		READ_EVENT_API_LOOP = 41,
		COMPLETE_REQUEST_RENDITION_LOAD_INIT = 42,
		COMPLETE_REQUEST_RENDITION_LOAD_LOOP = 43,
		COMPLETE_REQUEST_RENDITION_PLAY_INIT = 44,
		COMPLETE_REQUEST_RENDITION_PLAY_LOOP = 45,
		COMPLETE_REQUEST_RENDITION_END_WAIT = 46,
		COMPLETE_REQUEST_RENDITION_END = 47,
		ADV_EVENT_OPEN_INIT = 48,
		ADV_EVENT_OPEN_LOOP = 49,
		ADV_EVENT_START_INIT = 50,
		ADV_EVENT_START_WAIT = 51,
		ADV_EVENT_LOOP = 52,
		MYPAGE_REOPEN_INIT = 53,
		MYPAGE_REOPEN_LOOP = 54,
		NEWS_INIT = 55,
		NEWS_LOOP = 56,
		COMMON_MENU_OPEN_INIT = 57,
		COMMON_MENU_OPEN_LOOP = 58,
		REQUEST_LOOP = 59,
		CHARACTER_INFO_LOOP = 60,
		DAILY_MISSION_LOOP = 61,
		NOTICE_LOOP = 62,
		PRESENT_BOX_LOOP = 63,
		GOLD_INIT = 64,
		GOLD_LOOP = 65,
		COOP_LOOP = 66,
		GACHA_LOOP = 67,
		QUEST_LOOP = 68,
		SCENARIO_MISSION_LOOP = 69,
		ACCESSORY_LOOP = 70,
		PARTY_LOOP = 71,
		SHOP_LOOP = 72,
		CLOSE_INIT = 73,
		CLOSE_LOOP = 74,
		CLICK_INIT = 75,
		CLICK_LOOP = 76,
		CLOSE = 77,
		ERROR_DIALOG_LOOP = 78,
		TUTORIAL_CHECK = 79,
		TUTORIAL_LOAD_INIT = 80,
		TUTORIAL_LOAD_LOOP = 81,
		TUTORIAL_INIT = 82,
		TUTORIAL_LOOP = 83,
		TUTORIAL_PROGRESS_API_INIT = 84,
		TUTORIAL_PROGRESS_API_LOOP = 85,
		TUTORIAL_REWARD_API_INIT = 86,
		TUTORIAL_REWARD_API_LOOP = 87,
		TUTORIAL_REWARD_FINISH_API_INIT = 88,
		TUTORIAL_REWARD_FINISH_API_LOOP = 89,
	}
}
