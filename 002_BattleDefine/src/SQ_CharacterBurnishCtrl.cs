/*
 * Runs the character burnish screen as a per-frame state machine. It shows the character and an
 * opening line, then runs a timed tap-and-swipe dusting phase, a wipe phase and a result line, and
 * finally returns to the character info scene. Start calls Run, which sets MODE.START. From then
 * on Update switches on m_Mode: each *_INIT case sends a request to a child controller and moves
 * to its *_LOOP case, which polls that controller until it reports done. Callbacks from the input
 * controller, the tutorial touch screen and the skip button move m_Mode from outside Update, and
 * each one first checks the current mode. The dusting counter, the dusting timer and the voice
 * records read in UI_CREATE_INIT are shared between Update and those callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//==============================================================================
//
/// @file	SQ_CharacterBurnishCtrl.cs
/// @brief	キャラ磨き中画面
/// @date	2016/08/02
//
//==============================================================================
/// <summary>
/// キャラ磨き中画面
/// </summary>
public class SQ_CharacterBurnishCtrl : MonoBehaviour
{
	//--------------------------------------------------------------------------
	// 定数
	//--------------------------------------------------------------------------
	public enum MODE
	{
		/// <summary>
		/// OnClickSkipButton compares modes with &lt; and &gt;, so it depends on this declaration
		/// order: reordering or inserting members changes which states accept a skip.
		/// </summary>
		NONE = 0,               // [外]なし
		START,                  // [外]スタート

		UI_LOAD_INIT,           // [外]UIロード初期化
		UI_LOAD_LOOP,           // [外]UIロード初期化
		UI_CREATE_INIT,         // [ ]UI生成
		UI_CREATE_LOOP,         // [ ]UI生成

		COMMON_BG_OPEN_INIT,    // [外]メニューBGオープン初期化
		COMMON_BG_OPEN_LOOP,    // [外]メニューBGオープン初期化

		BEFORE_CHARA_OPEN_INIT, // [外]キャラオープン初期化
		BEFORE_CHARA_OPEN_LOOP, // [外]キャラオープン終了待ち

		TUTORIAL_LOAD_INIT,     // [外]チュートリアルロード初期化
		TUTORIAL_LOAD_LOOP,     // [外]チュートリアルロード初期化

		TUTORIAL_GUIDE_MESSAGE_INIT,        // [外]ガイドメッセージ初期化
		TUTORIAL_GUIDE_MESSAGE_LOOP,        // [外]ガイドメッセージ設定待ち

		TUTORIAL_PROGRESS_API_INIT,         // [外]チュートリアル進行API初期化
		TUTORIAL_PROGRESS_API_LOOP,         // [外]チュートリアル進行API通信待ち


		BEFORE_MESSAGE_OPEN_INIT,   // [外]セリフ[前]オープン初期化
		BEFORE_MESSAGE_OPEN_LOOP,   // [外]セリフ[前]オープン終了待ち
		BEFORE_MESSAGE_LOOP,        // [外]セリフ[前]はい終了待ち
		BEFORE_MESSAGE_CLOSE_INIT,  // [外]セリフ[前]クローズ初期化
		BEFORE_MESSAGE_CLOSE_LOOP,  // [外]セリフ[前]クローズ終了待ち

		BEFORE_FADE_OUT_INIT,   // [外]フェードアウト初期化
		BEFORE_FADE_OUT_LOOP,   // [外]フェードアウト終了待ち

		DUSTING_FADE_IN_INIT,   // [外]磨きシーン用のフェードイン初期化
		DUSTING_FADE_IN_LOOP,   // [外]磨きシーン用のフェードイン終了待ち

		DUSTING_OPEN_INIT,      // [外]磨きオープン初期化
		DUSTING_OPEN_LOOP,      // [外]磨きオープン終了待ち


		BURNISH_START_OPEN_INIT,  // [外]磨きスタートOPEN初期化
		BURNISH_START_OPEN_LOOP,  // [外]磨きスタートOPEN終了待ち
		BURNISH_START_CLOSE_LOOP, // [外]磨きスタートCLOSE終了待ち

		DUSTING_INPUT_WAIT_LOOP,    // [外]磨き入力待ち
		DUSTING_CLOSE_INIT,         // [外]磨きクローズ初期化
		DUSTING_CLOSE_LOOP,         // [外]磨きクローズ終了待ち


		WIPE_OPEN_INIT,         // [外]拭きオープン初期化
		WIPE_OPEN_LOOP,         // [外]拭きオープン終了待ち
		WIPE_CLOSE_LOOP,        // [外]拭きクローズ終了待ち
		WIPE_INPUT_WAIT_LOOP,   // [外]拭き入力待ち
		WIPE_FADE_OUT_INIT,     // [外]拭きフェードアウト初期化
		WIPE_FADE_OUT_LOOP,     // [外]拭きフェードアウト終了待ち



		RESULT_FADE_IN_INIT,        // [外]リザルトフェードイン初期化
		RESULT_FADE_IN_LOOP,        // [外]リザルトフェードイン終了待ち

		RESULT_TEXT_OPEN_INIT,      // [外]リザルトテキストオープン初期化
		RESULT_TEXT_OPEN_LOOP,      // [外]リザルトテキストオープン終了待ち
		RESULT_TEXT_CLOSE_LOOP,     // [外]リザルトテキストクローズ終了待ち

		RESULT_CHARA_OPEN_INIT,     // [外]リザルトキャラオープン初期化
		RESULT_CHARA_OPEN_LOOP,     // [外]リザルトキャラオープン終了待ち

		RESULT_MESSAGE_OPEN_INIT,   // [外]リザルトセリフオープン初期化
		RESULT_MESSAGE_OPEN_LOOP,   // [外]リザルトセリフオープン終了待ち
		RESULT_MESSAGE_LOOP,        // [外]リザルトセリフはい終了待ち
		RESULT_MESSAGE_CLOSE_INIT,  // [外]リザルトセリフクローズ初期化
		RESULT_MESSAGE_CLOSE_LOOP,  // [外]リザルトセリフクローズ終了待ち

		INPUT_WAIT_INIT,    // [外]入力待ち初期化
		INPUT_WAIT_LOOP,    // [外]入力待ち入力はい待ち

		BURNISH_SKIP,       // [外]ここをスキップ
		CLOSE_INIT,			// [外]クローズ初期化
		CLOSE_LOOP,			// [外]クローズ終了待ち
		CLOSE,				// [外]クローズ
	}

	/// <summary>
	/// Written only through ModeChange, so every transition is also reported to SA.m_SQManager when
	/// that exists.
	/// </summary>
	[SerializeField]
	public MODE m_Mode = MODE.NONE;

	[SerializeField]
	private CharacterBurnishLayerCtrl m_CharacterBurnishLayerCtrl;

	/// <summary>
	/// Not serialized. It is taken from m_EmoteRenderImageCtrl in UI_CREATE_INIT and stays null
	/// before then, which is why Update and AllDestroyGameObjectAndCtrl check it for null.
	/// </summary>
	private EmoteCtrl m_EmoteCtrl;

	[SerializeField]
	private EmoteRenderImageCtrl m_EmoteRenderImageCtrl;

	[SerializeField]
	private CommonSelectBGCtrl m_CommonSelectBGCtrl;

	[SerializeField]
	private CharacterBurnishBGCtrl m_BurnishBGCtrl;

	[SerializeField]
	private CharacterBurnishDustingCtrl m_CharacterBurnishDustingCtrl;

	[SerializeField]
	private CharacterBurnishWipeCtrl m_CharacterBurnishWipeCtrl;

	[SerializeField]
	private CharacterBurnishTextCtrl m_CharacterBurnishTextCtrl;

	[SerializeField]
	private CharacterViewMessageCtrl m_CharacterViewMessageCtrl;

    [SerializeField]
    private DustingItemCtrl m_DustingItemCtrl;

    [SerializeField]
    private CharacterBurnishInputCtrl m_CharacterBurnishInputCtrl;

	[SerializeField]
	private GameObject m_GoNextObject;

	[SerializeField]
	private GameObject m_SkipButtonObject;
	[SerializeField]
	private ButtonCtrl m_SkipButtonCtrl;

	/// <summary>
	/// Pool of DUSTING_CNT_MAX powder effects built in UI_CREATE_INIT. OnDusting reuses them in
	/// turn instead of instantiating one per tap.
	/// </summary>
	private List<DustingPowderCtrl> m_DustingPowderCtrls = new List<DustingPowderCtrl>();

	[SerializeField]
	private EmoteVoiceSynchronicity m_EmoteVoiceSynchronicity;

	//--------------------------------------------------------------------------
	// クリック制御
	//--------------------------------------------------------------------------
	/// <summary>
	/// クリック制御
	/// </summary>
	public bool m_ClickLock = true;

	//--------------------------------------------------------------------------
	// 磨き用変数
	//--------------------------------------------------------------------------
	public const int DUSTING_CNT_MAX = 3;
	/// <summary>
	/// Counts every tap or strong swipe that reaches PlayDusting. OnDusting takes it modulo
	/// DUSTING_CNT_MAX to pick the next powder from the pool.
	/// </summary>
	private int m_DustingCnt = 0;
	
	/// <summary>
	/// Length of the dusting phase in seconds, counted from the first tap or swipe rather than from
	/// when the dusting UI opens.
	/// </summary>
	private const float DUSTING_LIMIT_TIME = 5.0f;
	/// <summary>
	/// Never reset after it starts growing. OnDusting and OnWipe treat 0 as "dusting not yet
	/// started", so once it has passed the limit a later INPUT_WAIT_LOOP cannot re-enter dusting.
	/// </summary>
	private float m_DustingElapseTime = 0.0f;

	//--------------------------------------------------------------------------
	// 声用変数
	//--------------------------------------------------------------------------
	private List<chara_voice_mast_VO>	m_DustingVoiceMasts	= new List<chara_voice_mast_VO>();
	/// <summary>
	/// PlayDusting and OnWipeComplete pick one entry at random from these lists on each call. The
	/// start and result records below are single lookups and may be null.
	/// </summary>
	private List<chara_voice_mast_VO>	m_WipeVoiceMasts	= new List<chara_voice_mast_VO>();
	private chara_voice_mast_VO			m_StartVoiceMast	= null;
	private chara_anime_mast_VO			m_StartAnimMast		= null;
	private chara_voice_mast_VO			m_ResultVoiceMast	= null;
	private chara_anime_mast_VO			m_ResultAnimMast	= null;

	private const string				VOICE_KEY_NAME		= "character_burnish";

	/// <summary>
	/// One parameter object is shared by both EmoteVoiceSynchronicity.Play calls, the start line
	/// and the result line.
	/// </summary>
	private EmoteVoiceParameter			m_EmoteVoiceParameter = new EmoteVoiceParameter();

	private readonly string				START_BGM_NAME	= "bgm001001";
	private readonly string				RESULT_BGM_NAME	= "bgm001004";
	/// <summary>
	/// Mirrors the skip button's visibility. OnClickSkipButton checks this flag, not the
	/// GameObject, so the skip stays disabled even when the button object is missing.
	/// </summary>
	public bool m_SkipActive = false;

	//--------------------------------------------------------------------------
	// メンバ関数
	//--------------------------------------------------------------------------
	public void Run()
	{
		// Restarts the sequence from START. Start calls it once, and nothing here resets the
		// dusting counter or timer before a second run.
		ModeChange( MODE.START );
	}

	#region	デバッグ用変数
	private BaseDebug	m_BaseDebug = new BaseDebug();
	#endregion	// デバッグ用

	/// <summary>
	/// 終了チェック
	/// </summary>
	/// <returns>true:終了 false:途中</returns>
	public bool IsClose()
	{
		// CLOSE is set only at the end of CLOSE_LOOP, after the children are destroyed and the
		// next scene load has been requested.
		return ( m_Mode == MODE.CLOSE );
	}

	/// <summary>
	/// クローズ申請
	/// </summary>
	public void CloseRq()
	{
		// External close request. It skips whatever state is current and goes straight to the
		// loading-screen close path.
		m_ClickLock = true;
		ModeChange( MODE.CLOSE_INIT );
	}

	//--------------------------------------------------------------------------
	// ライフサイクル
	//--------------------------------------------------------------------------
	/// <summary>
	/// 解放
	/// </summary>
	private void AllDestroyGameObjectAndCtrl()
	{
		// The emote object is only deactivated, because it is reached through
		// m_EmoteRenderImageCtrl, which this method does not destroy.
		if( m_EmoteCtrl != null )
		{
			m_EmoteCtrl.gameObject.SetActive( false );
		}
		if( m_CharacterBurnishLayerCtrl != null )
		{
			GameObject.Destroy( m_CharacterBurnishLayerCtrl.gameObject );
			m_CharacterBurnishLayerCtrl = null;
		}
		if( m_CommonSelectBGCtrl != null )
		{
			GameObject.Destroy( m_CommonSelectBGCtrl.gameObject );
			m_CommonSelectBGCtrl = null;
		}
		if( m_BurnishBGCtrl != null )
		{
			GameObject.Destroy( m_BurnishBGCtrl.gameObject );
			m_BurnishBGCtrl = null;
		}
		if( m_CharacterBurnishDustingCtrl != null )
		{
			GameObject.Destroy( m_CharacterBurnishDustingCtrl.gameObject );
			m_CharacterBurnishDustingCtrl = null;
		}
		if( m_CharacterBurnishWipeCtrl != null )
		{
			GameObject.Destroy( m_CharacterBurnishWipeCtrl.gameObject );
			m_CharacterBurnishWipeCtrl = null;
		}
		if( m_CharacterBurnishTextCtrl != null )
		{
			GameObject.Destroy( m_CharacterBurnishTextCtrl.gameObject );
			m_CharacterBurnishTextCtrl = null;
		}
        if( m_CharacterViewMessageCtrl != null )
        {
            GameObject.Destroy( m_CharacterViewMessageCtrl.gameObject );
            m_CharacterViewMessageCtrl = null;
        }
        if( m_DustingItemCtrl != null )
        {
            GameObject.Destroy( m_DustingItemCtrl.gameObject );
            m_DustingItemCtrl = null;
        }
        
		// Runs twice, from CLOSE_LOOP and again from OnDestroy. Each field is nulled and the
		// powder list cleared, so the second pass finds nothing left to destroy.
		for( int i = 0; i < m_DustingPowderCtrls.Count; i++ )
		{
			// Detaching takes effect at once, while GameObject.Destroy waits until the end of the
			// frame, so the powders leave the effect layer in this frame.
			m_DustingPowderCtrls[ i ].transform.SetParent( null, false );
			GameObject.Destroy( m_DustingPowderCtrls[ i ].gameObject );
			m_DustingPowderCtrls[ i ] = null;
		}
		m_DustingPowderCtrls.Clear();

        if ( m_CharacterBurnishInputCtrl != null )
        {
            GameObject.Destroy( m_CharacterBurnishInputCtrl.gameObject );
            m_CharacterBurnishInputCtrl = null;
        }
		if( m_GoNextObject != null )
		{
			GameObject.Destroy( m_GoNextObject.gameObject);
			m_GoNextObject = null;
		}
		if( m_SkipButtonObject != null )
		{
			GameObject.Destroy( m_SkipButtonObject.gameObject);
			m_SkipButtonObject = null;
		}

		// Unlike the destroys above, this runs on every call, including the second one from
		// OnDestroy.
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
	}

	/// <summary>
	/// 解放
	/// </summary>
	private void OnDestroy()
	{
		// Covers a scene teardown that does not pass through CLOSE_LOOP.
		AllDestroyGameObjectAndCtrl();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// Enables m_BaseDebug, so the LogFormat calls in PlayDusting produce output.
		m_BaseDebug.on = true;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
		// The state machine starts in NONE, which Update ignores, until this sets START.
		Run();
	}

	/// <summary>
	/// モード切替
	/// </summary>
	/// <param name="mode"></param>
	public void ModeChange( MODE mode )
	{
		// Callbacks also call this in the middle of a frame, so the next Update picks up whatever
		// mode was set last.
		m_Mode = mode;
		if ( SA.m_SQManager != null )
		{
			SA.m_SQManager.SetCurrentSQMode( mode.ToString() );
		}
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
		// Runs every frame in every mode, before the state switch. The shake force reaches the
		// emote as soon as m_EmoteCtrl exists.
		if ( m_EmoteCtrl != null )
		{
			m_EmoteCtrl.SetOuterForceDirectly( SA.m_ShakePhysicsCtrl.GetShakedPos() );
		}

		// Modes with no case here, such as NONE while an API error dialog is open, leave the
		// machine idle until a callback changes m_Mode.
		switch ( m_Mode ) 
		{
			//
			case MODE.START:
				// SetFade2DIn is used here and again when the wipe phase ends, while Fade2DIn is
				// used for the timed white fade. COMMON_BG_OPEN_INIT and the RESULT/DUSTING
				// fade-in steps call Fade2DOut to clear the screen.
				SA.m_CommonCanvasCtrl.SetFade2DIn();

				SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_BURNISH_PLAY", "chara_id", SVO.on_view_chara.chara_id);

				ModeChange( MODE.UI_LOAD_INIT );
				break;
			
			// These two load states do no work and pass straight through, so UI_CREATE_INIT runs
			// on the third Update.
			case MODE.UI_LOAD_INIT:
				ModeChange( MODE.UI_LOAD_LOOP );
				break;
			case MODE.UI_LOAD_LOOP:
				ModeChange( MODE.UI_CREATE_INIT );
				break;

			case MODE.UI_CREATE_INIT:
				// Runs in a single frame. The controllers are initialised here, but their
				// asynchronous loads finish later and UI_CREATE_LOOP waits for them.
				m_CommonSelectBGCtrl.Init( SVO.on_view_chara.background_id );

				m_BurnishBGCtrl.gameObject.SetActive( false );

				m_CharacterBurnishDustingCtrl.Init();
				m_CharacterBurnishWipeCtrl.Init( OnWipeComplete );
				m_CharacterBurnishWipeCtrl.gameObject.SetActive( false );

				m_EmoteRenderImageCtrl.m_EmoteCtrl.gameObject.SetActive( true );
				m_EmoteRenderImageCtrl.Init();
				m_EmoteRenderImageCtrl.SetPosition( EmoteRenderImageCtrl.AT_CENTER_POSITION );
				m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
				m_EmoteCtrl.Init( false );
				m_EmoteCtrl.LoadPSB( null );

				m_CharacterBurnishTextCtrl.Init();

                m_DustingItemCtrl.Init();

				SetActiveSkipButton( false );
				m_SkipButtonCtrl.SetOnPointerClickCallback( OnClickSkipButton );

				// Builds the pool of DUSTING_CNT_MAX (3) powder effects under the layer's effect
				// transform. UI_CREATE_LOOP waits until the list holds exactly that many.
				for( int i = 0; i < DUSTING_CNT_MAX; i++ )
				{
					DustingPowderCtrl dustingPowderCtrl = GameObject.Instantiate( m_CharacterBurnishLayerCtrl.dustingPowderPrefab ).GetComponent<DustingPowderCtrl>();
					dustingPowderCtrl.transform.SetParent( m_CharacterBurnishLayerCtrl.effectRectTransform, false );
					dustingPowderCtrl.Init();
					m_DustingPowderCtrls.Add( dustingPowderCtrl );
				}

                m_CharacterBurnishInputCtrl.Init();
                m_CharacterBurnishInputCtrl.SetClickCallback( OnClickBeforeBurnish );
				m_CharacterBurnishInputCtrl.SetSwipeCallback( OnWipe );
				
				// Loads the character's voice bank into the VOICE category under VOICE_KEY_NAME.
				// UI_CREATE_LOOP waits on m_IsLoading, and AllDestroyGameObjectAndCtrl unloads the
				// category again.
				SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, VOICE_KEY_NAME, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.voice_key_id), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.voice_key_id));
                
				// スタート
				m_ResultVoiceMast  = chara_voice_mast_Proxy.Get_chara_voice_mast_VO_From_TrustLevel( SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, OutGameConst.burnishResultVoiceKeys, SVO.on_view_chara.user_trust_state );
				// A start or result voice that the table does not hold for this character leaves its
				// line blank and unvoiced.
				m_ResultAnimMast   = m_ResultVoiceMast == null ? null : chara_anime_mast_Proxy.Get_chara_anim_mast_VO( m_ResultVoiceMast.chara_id, ( int )m_ResultVoiceMast.emote_id );
				m_StartVoiceMast   = chara_voice_mast_Proxy.Get_chara_voice_mast_VO_From_TrustLevel( SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, OutGameConst.burnishStartVoiceKeys, SVO.on_view_chara.user_trust_state );
				m_StartAnimMast    = m_StartVoiceMast == null ? null : chara_anime_mast_Proxy.Get_chara_anim_mast_VO( m_StartVoiceMast.chara_id, ( int )m_StartVoiceMast.emote_id );
				// The dusting and wipe lists pass 0 where the start and result lookups pass
				// user_trust_state.
				m_DustingVoiceMasts= chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel( SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, OutGameConst.burnishDustingVoiceKeys , 0);
				m_WipeVoiceMasts   = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel( SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, OutGameConst.burnishWipeVoiceKeys   , 0);
				
				//ヘッダーが非表示
				SA.m_HeaderCtrl.CloseRq();
				
				ModeChange( MODE.UI_CREATE_LOOP );
				break;
			case MODE.UI_CREATE_LOOP:
				// Each check breaks out and retries on the next frame, so the screen stays here
				// until the background, powders, emote file and voice bank are loaded and the
				// header has closed.
				if( !m_CommonSelectBGCtrl.m_IsLoadCompleted ) { break; }
				if( m_DustingPowderCtrls.Count != DUSTING_CNT_MAX ) { break; }
				if( !m_EmoteCtrl.IsLoadedFile() ) { break; }
				if( SA.m_SoundManagerCtrl.m_IsLoading == true ) { break; }
				//ヘッダーの非表示待ち
				if (!SA.m_HeaderCtrl.IsClose()){ break;}
				//ヘッダーはリザルト中のみ表示なので表示させないのでこちらを使っています。
				ModeChange( MODE.COMMON_BG_OPEN_INIT );
				break;

			//
			case MODE.COMMON_BG_OPEN_INIT:
				// Reveals the screen and closes the view-change loading cover that CLOSE_INIT
				// opens on the way out.
				SA.m_CommonCanvasCtrl.Fade2DOut();

				SA.m_ChangeViewLoadingCtrl.CloseRq();

				// The start BGM is played only if it is not already playing, so it does not
				// restart when it is already on.
				if( !SA.m_SoundManagerCtrl.IsPlayBGMbyName( START_BGM_NAME ) )
				{
					SA.m_SoundManagerCtrl.PlayBGM( START_BGM_NAME, 1.0f, false );
				}

				// チュートリアルが終わっているor状態が異常なら
				if( SVO.user_data.IsFinishedTutorial( TutorialManager.CATEGORY.BUNIRSH ) 
					|| SVO.on_view_chara.status != "normal" )
				{
					// This condition is the exact complement of the tutorial test in
					// BEFORE_CHARA_OPEN_LOOP, so the skip button appears only on runs that bypass
					// the tutorial.
					SetActiveSkipButton( true );
				}

				ModeChange( MODE.COMMON_BG_OPEN_LOOP );
				break;
			case MODE.COMMON_BG_OPEN_LOOP:
				if ( SA.m_CommonCanvasCtrl.IsFade() ) { break; }

				ModeChange( MODE.BEFORE_CHARA_OPEN_INIT );
				break;

			//
			case MODE.BEFORE_CHARA_OPEN_INIT:
				m_EmoteRenderImageCtrl.OpenRq();

				ModeChange( MODE.BEFORE_CHARA_OPEN_LOOP );
				break;
			case MODE.BEFORE_CHARA_OPEN_LOOP:
				// Tutorial runs (BUNIRSH not finished and status "normal") reach
				// BEFORE_MESSAGE_OPEN_INIT only after the progress API succeeds. All other runs go
				// there directly.
				if ( !m_EmoteRenderImageCtrl.IsOpen() ) { break; }

				if ( !SVO.user_data.IsFinishedTutorial( TutorialManager.CATEGORY.BUNIRSH ) && SVO.on_view_chara.status == "normal" )
				{
					ModeChange( MODE.TUTORIAL_LOAD_INIT );
				}
				else
				{
					ModeChange( MODE.BEFORE_MESSAGE_OPEN_INIT );
				}
				break;

			case MODE.TUTORIAL_LOAD_INIT:
				// Loads the tutorial prefab under the layer only when no manager exists yet. The
				// loop below polls SA.m_TutorialManager until it is set.
				if ( SA.m_TutorialManager == null )
				{
					ResourceUtil.LoadUIPrefab( "Tutorial/TutorialManager",
						( GameObject prefab ) =>
						{
							PrefabHolder.InstantiatePrefabTo<TutorialManager>( prefab, m_CharacterBurnishLayerCtrl.transform ); 
						} 
					);
				}

				ModeChange( MODE.TUTORIAL_LOAD_LOOP );
				break;
			case MODE.TUTORIAL_LOAD_LOOP:
				// Queues a single guide message, which TUTORIAL_GUIDE_MESSAGE_INIT reads back.
				if ( SA.m_TutorialManager == null ) { break; }

				SA.m_TutorialManager.AddTutorialGuideMessage( text_mast_Proxy.Get_string( "TUTORIAL_CHARA_WORD_BURNISH_2" ) );

				ModeChange( MODE.TUTORIAL_GUIDE_MESSAGE_INIT );
				break;

			case MODE.TUTORIAL_GUIDE_MESSAGE_INIT:
				// The guide window is repositioned even when no message turns out to be available.
				SA.m_TutorialManager.GuideWindow
					.GetComponent<RectTransform>().AnchorAndPositionChange(
						AnchorType.BottomCenter, TutorialGuideWindowCtrl.ANCHOR_BUTTON_CENTER_WHEN_OF_COORDINATE );
				// TutorialTouchScreenCallbakc, registered below, handles each touch that follows.
				string guideMessage = SA.m_TutorialManager.GetGuideMessage();

				// ガイドメッセージがあれば開く
				if ( !guideMessage.IsNullOrNullStringOrEmpty() )
				{
					SA.m_TutorialManager.GuideWindow.gameObject.SetActive( true );
					SA.m_TutorialManager.TutorialGuidWindowOpen( TutorialGuideWindowCtrl.Chara.C01000, guideMessage,
					                                     TutorialManager.CHARA_BURNISH_TUTORIAL_GUID_WINDOW_POSITION );
					SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive( true );
					SA.m_TutorialManager.TutorialTouchScreenCtrl.Init( TutorialTouchScreenCallbakc );
				}
				// Once the window has opened, this path parks in INPUT_WAIT_LOOP. Only
				// TutorialTouchScreenCallbakc moves it on, to TUTORIAL_PROGRESS_API_INIT.
				ModeChange( MODE.TUTORIAL_GUIDE_MESSAGE_LOOP );
				break;

			case MODE.TUTORIAL_GUIDE_MESSAGE_LOOP:
				// ウィンドウが開き切るまで待機
				if ( SA.m_TutorialManager.GuideWindow.IsOpened == false ) { break; }

				// チュートリアルタップ表示開始
				SA.m_TutorialManager.TutorialTouchScreenCtrl.ActiveTapObject();
				ModeChange( MODE.INPUT_WAIT_INIT );
				break;

			case MODE.TUTORIAL_PROGRESS_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// チュートリアル99段階で磨き完了
				MemberProxy.TutorialProgress( (int)TutorialManager.CATEGORY.BUNIRSH, 99 );

				ModeChange( MODE.TUTORIAL_PROGRESS_API_LOOP );
				break;

			case MODE.TUTORIAL_PROGRESS_API_LOOP:
				// Polls the request sent in TUTORIAL_PROGRESS_API_INIT until its callback task
				// finishes.
				if ( MemberProxy.m_TutorialProgress.m_callback_task_finish == false ) { break; }

				SA.m_APILoadingCtrl.CloseRq();

				// エラーが返ってきたら再通信
				if ( MemberProxy.m_TutorialProgress.GetStatusCode() == 1 )
				{
					// Parks the machine in NONE while the error dialog is open. The dialog's
					// callback restarts from TUTORIAL_PROGRESS_API_INIT and sends the request
					// again.
					ModeChange( MODE.NONE );
					SA.m_APIErrorDialogCtrl.OpenErrorDialog( 
						MemberProxy.m_TutorialProgress.GetErrorCode(), ( APIErrorDialogCtrl.ERROR_TYPE errorType ) =>
						{
							ModeChange( MODE.TUTORIAL_PROGRESS_API_INIT );
						} 
					);
				}
				else
				{
					ModeChange( MODE.BEFORE_MESSAGE_OPEN_INIT );
				}
				break;

			//
			case MODE.BEFORE_MESSAGE_OPEN_INIT:
				// With no start voice record, an empty line is still opened and closed, so the
				// flow is the same.
				m_CharacterViewMessageCtrl.SetMessageText( m_StartVoiceMast == null ? string.Empty : m_StartVoiceMast.message, false, false );

				m_CharacterViewMessageCtrl.FallOpenRq();


				ModeChange( MODE.BEFORE_MESSAGE_OPEN_LOOP );
				break;
			case MODE.BEFORE_MESSAGE_OPEN_LOOP:
                if ( !m_CharacterViewMessageCtrl.IsOpen() ) { break; }

				// The start voice plays only after the message has fully opened, and it is played
				// in sync with the emote.
				if( m_StartVoiceMast != null ) { m_EmoteVoiceSynchronicity.Play( m_StartAnimMast.chara_id, m_EmoteCtrl, m_StartVoiceMast.voice_id, m_EmoteVoiceParameter, true ); }

				ModeChange( MODE.BEFORE_MESSAGE_LOOP );
				break;
			case MODE.BEFORE_MESSAGE_LOOP:
				// Waits for the start voice to finish. OnClickBeforeBurnish accepts a tap only in
				// this mode and cuts the wait short.
				if( m_EmoteVoiceSynchronicity.m_IsPlaying )
				{
					break;
				}

				ModeChange( MODE.BEFORE_MESSAGE_CLOSE_INIT );
				break;

			case MODE.BEFORE_MESSAGE_CLOSE_INIT:
				m_CharacterViewMessageCtrl.CloseRq();
				// Ends the skip window: OnClickSkipButton accepts modes only below
				// BEFORE_MESSAGE_CLOSE_INIT.
				SetActiveSkipButton( false );

				ModeChange( MODE.BEFORE_MESSAGE_CLOSE_LOOP );
				break;
			case MODE.BEFORE_MESSAGE_CLOSE_LOOP:
                if ( m_CharacterViewMessageCtrl.IsClose() == false ) { break; }

                // Stops the start voice, which may still be playing if a tap closed the message
                // early.
                m_EmoteVoiceSynchronicity.Stop( m_EmoteCtrl );

				ModeChange( MODE.BEFORE_FADE_OUT_INIT );
				break;

			//
			case MODE.BEFORE_FADE_OUT_INIT:					
				// A 0.5 second white fade. CLOSE_INIT later restores the default speed with
				// ResetFade2DPerSeconds and switches the colour back to black.
				SA.m_CommonCanvasCtrl.SetFade2DPerSeconds( 0.5f, 0.5f );
				SA.m_CommonCanvasCtrl.SetFade2DColor( 1.0f, 1.0f, 1.0f );
				SA.m_CommonCanvasCtrl.Fade2DIn();

				ModeChange( MODE.BEFORE_FADE_OUT_LOOP );
				break;

			case MODE.BEFORE_FADE_OUT_LOOP:					
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
				
				// 拡大に切替
				m_EmoteRenderImageCtrl.SetScale( 2.6f );
				// The zoom, sword hiding and burnish background switch all happen while the screen
				// is fully white, so the change is not seen.
				m_EmoteRenderImageCtrl.SetPosition( EmoteRenderImageCtrl.AT_BURNISH_ZOOM_POSITION );
				m_EmoteRenderImageCtrl.m_EmoteCtrl.SetVisibleSword( false );

				// The burnish background is activated only now. UI_CREATE_INIT left it inactive,
				// and its effect stays off until the wipe has opened.
				m_BurnishBGCtrl.gameObject.SetActive( true );
				m_BurnishBGCtrl.Init( SVO.on_view_chara.background_id );
				m_BurnishBGCtrl.SetActiveEffect( false );
				
				ModeChange( MODE.DUSTING_FADE_IN_INIT );
				break;

			//
			case MODE.DUSTING_FADE_IN_INIT:
				// Fades the white cover away to reveal the zoomed character.
				SA.m_CommonCanvasCtrl.Fade2DOut();

				ModeChange( MODE.DUSTING_FADE_IN_LOOP );
				break;
			case MODE.DUSTING_FADE_IN_LOOP:
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }

				ModeChange( MODE.DUSTING_OPEN_INIT );
				break;
			
			case MODE.DUSTING_OPEN_INIT:
				m_CharacterBurnishDustingCtrl.OpenRq();
                
                // Ducks the BGM category for the dusting and wipe phases. RESULT_TEXT_OPEN_INIT
                // raises it back to 1.0f.
                SA.m_SoundManagerCtrl.PlaySE( "se036" );
                SA.m_SoundManagerCtrl.SetFadeCategoryVolume( Adx2Const.CATEGORY.BGM, 0.1f, 0.5f );

				ModeChange( MODE.DUSTING_OPEN_LOOP );
				break;
			case MODE.DUSTING_OPEN_LOOP:
				if( !m_CharacterBurnishDustingCtrl.IsOpen() ) { break; }

				m_CharacterBurnishTextCtrl.TapLoopOpenRq();
                
                // Swaps the click handler from OnClickBeforeBurnish to OnDusting. The timer stays
                // at 0 until the first tap or swipe moves into DUSTING_INPUT_WAIT_LOOP.
                m_CharacterBurnishInputCtrl.SetInputMode( CharacterBurnishInputCtrl.MODE_DUSTING );
				m_CharacterBurnishInputCtrl.SetClickCallback( OnDusting );

				// INPUT_WAIT_LOOP does nothing by itself. The first OnDusting or strong OnWipe
				// call sees a zero timer and starts the dusting phase.
				ModeChange( MODE.INPUT_WAIT_INIT );
				break;

			case MODE.BURNISH_START_OPEN_INIT:
				// Shows the start text, waits for it to open and then to close by itself, and then
				// arms dusting input exactly as DUSTING_OPEN_LOOP does.
				m_CharacterBurnishTextCtrl.StartOpenRq();
				ModeChange( MODE.BURNISH_START_OPEN_LOOP );
				break;
			case MODE.BURNISH_START_OPEN_LOOP:
				if ( !m_CharacterBurnishTextCtrl.IsStartOpen() ) { break; }

				ModeChange( MODE.BURNISH_START_CLOSE_LOOP );
				break;
			case MODE.BURNISH_START_CLOSE_LOOP:
				if ( !m_CharacterBurnishTextCtrl.IsClose() ) { break; }

				// From here on the setup matches DUSTING_OPEN_LOOP.
				m_CharacterBurnishTextCtrl.TapLoopOpenRq();

				m_CharacterBurnishInputCtrl.SetInputMode( CharacterBurnishInputCtrl.MODE_DUSTING );
				m_CharacterBurnishInputCtrl.SetClickCallback( OnDusting );

				ModeChange( MODE.INPUT_WAIT_INIT );
				break;

			//
			case MODE.DUSTING_INPUT_WAIT_LOOP:
				// smoothDeltaTime accumulates toward DUSTING_LIMIT_TIME. At a steady 60 fps each
				// frame adds about 0.0167, so the phase lasts about 300 frames.
				m_DustingElapseTime += Time.smoothDeltaTime;

                // The dusting item follows the finger only while dragging and closes when the drag
                // ends. OnDusting opens it again at each tap position.
                if ( m_CharacterBurnishInputCtrl.m_OnDrag == false &&
                     m_DustingItemCtrl.IsOpen() == true ) { m_DustingItemCtrl.CloseRq(); } 
				if ( m_CharacterBurnishInputCtrl.m_OnDrag == true )
                {
                    if ( m_DustingItemCtrl.IsOpen() == false ) { m_DustingItemCtrl.OpenLoopRq(); }
                    m_DustingItemCtrl.SetPosition( m_CharacterBurnishInputCtrl.GetDragPosition() );
                }

                // エモートの方で口パクを処理しているが、
                // 複数音声が同時再生されていると止まらない可能性があるので
                // 音源がないならここで止める
				if ( !SA.m_SoundManagerCtrl.IsPlayingAnyVoice() )
				{
					m_EmoteCtrl.PlayerSetVariable( "face_talk", 0f, 0f, 0f );
				}

				// The phase ends on time, not on tap count. It ends in the first frame where the
				// total exceeds 5.0.
				if ( DUSTING_LIMIT_TIME < m_DustingElapseTime )
				{
					ModeChange( MODE.DUSTING_CLOSE_INIT );
				}
				break;

			case MODE.DUSTING_CLOSE_INIT:
				m_CharacterBurnishDustingCtrl.CloseRq();
				m_CharacterBurnishTextCtrl.CloseRq();

				// Both callbacks are cleared, so no tap or swipe during the close animation can
				// reach PlayDusting.
				m_CharacterBurnishInputCtrl.SetClickCallback( null );
				m_CharacterBurnishInputCtrl.SetSwipeCallback( null );

                // 閉じる直前で口パクを停止させる
				m_EmoteCtrl.PlayerSetVariable( "face_talk", 0f, 0f, 0f );

                m_DustingItemCtrl.CloseRq();

				ModeChange( MODE.DUSTING_CLOSE_LOOP );
				break;
			case MODE.DUSTING_CLOSE_LOOP:
				// Waits for the dusting UI, the tap text and the dusting item to finish closing,
				// in any order, before the wipe opens.
				if( !m_CharacterBurnishDustingCtrl.IsClose() ) { break; }
				if( !m_CharacterBurnishTextCtrl.IsClose() ) { break; }
                if( !m_DustingItemCtrl.IsClose() ) { break; }

				ModeChange( MODE.WIPE_OPEN_INIT );
				break;

			//
			case MODE.WIPE_OPEN_INIT:
				// The wipe and dusting UIs are swapped by activation, not destroyed. Both are
				// still destroyed in AllDestroyGameObjectAndCtrl.
				m_CharacterBurnishWipeCtrl.gameObject.SetActive( true );
				m_CharacterBurnishDustingCtrl.gameObject.SetActive( false );

				m_CharacterBurnishWipeCtrl.OpenRq();
				m_EmoteCtrl.PlayDefaultAnimation();

				ModeChange( MODE.WIPE_OPEN_LOOP );
				break;
			
			case MODE.WIPE_OPEN_LOOP:
				if( !m_CharacterBurnishWipeCtrl.IsOpen() ) { break; }

				// As soon as the wipe has opened, the screen is covered, the wipe UI is hidden and
				// the background effect is turned on. RESULT_FADE_IN_INIT then fades back in.
				SA.m_CommonCanvasCtrl.SetFade2DIn();
				m_CharacterBurnishWipeCtrl.gameObject.SetActive( false );
				m_BurnishBGCtrl.SetActiveEffect( true );

				ModeChange( MODE.RESULT_FADE_IN_INIT );
				break;

			case MODE.WIPE_CLOSE_LOOP:
				// Waits for the wipe UI to report closed, then continues the same way as
				// WIPE_OPEN_LOOP.
				if( !m_CharacterBurnishWipeCtrl.IsClose() ) { break; }

				ModeChange( MODE.RESULT_FADE_IN_INIT );
				break;

			//
			case MODE.RESULT_FADE_IN_INIT:
				// The animation is reset under cover, before the fade reveals the result.
				m_EmoteCtrl.PlayDefaultAnimation();
                m_EmoteCtrl.PlayerSetVariable( "face_talk", 0f, 0f, 0f ); // 拭きは別SEを使っているので停止しておく
				SA.m_CommonCanvasCtrl.Fade2DOut();

				ModeChange( MODE.RESULT_FADE_IN_LOOP );
				break;
			
			case MODE.RESULT_FADE_IN_LOOP:
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }

				ModeChange( MODE.RESULT_TEXT_OPEN_INIT );
				break;

			//
			case MODE.RESULT_TEXT_OPEN_INIT:
				m_CharacterBurnishTextCtrl.ResultOpenRq();

				m_EmoteCtrl.PlayPreasureAnimation();

				// Restores the BGM level that DUSTING_OPEN_INIT lowered to 0.1f, then switches to
				// the result BGM unless it is already playing.
				SA.m_SoundManagerCtrl.SetFadeCategoryVolume( Adx2Const.CATEGORY.BGM, 1.0f, 0.5f );

				if( !SA.m_SoundManagerCtrl.IsPlayBGMbyName( RESULT_BGM_NAME ) )
				{
					SA.m_SoundManagerCtrl.PlayBGM( RESULT_BGM_NAME, 1.0f, false );
				}

				ModeChange( MODE.RESULT_TEXT_OPEN_LOOP );
				break;
			
			case MODE.RESULT_TEXT_OPEN_LOOP:
				// The result text opens and then closes by itself. The two loops wait for each
				// stage, and no input is involved.
				if( !m_CharacterBurnishTextCtrl.IsResultOpen() ) { break; }

				ModeChange( MODE.RESULT_TEXT_CLOSE_LOOP );
				break;

			case MODE.RESULT_TEXT_CLOSE_LOOP:
				// The emote image is reopened once the result text has gone.
				if( !m_CharacterBurnishTextCtrl.IsClose() ) { break; }

				ModeChange( MODE.RESULT_CHARA_OPEN_INIT );
				break;

			case MODE.RESULT_CHARA_OPEN_INIT:
				// The render image is activated before OpenRq.
				m_EmoteRenderImageCtrl.gameObject.SetActive( true );
				m_EmoteRenderImageCtrl.OpenRq();

				ModeChange( MODE.RESULT_CHARA_OPEN_LOOP );
				break;

			case MODE.RESULT_CHARA_OPEN_LOOP:
				if( !m_EmoteRenderImageCtrl.IsOpen() ) { break; }

				ModeChange( MODE.RESULT_MESSAGE_OPEN_INIT );
				break;

			//
			case MODE.RESULT_MESSAGE_OPEN_INIT:
				// OnEndResult is set early, but it ignores RESULT_MESSAGE_OPEN_INIT and _LOOP, so
				// taps while the message falls in do nothing.
				m_CharacterBurnishInputCtrl.SetClickCallback( OnEndResult );

				m_CharacterViewMessageCtrl.SetMessageText( m_ResultVoiceMast == null ? string.Empty : m_ResultVoiceMast.message, false, false );

				m_CharacterViewMessageCtrl.FallOpenRq();

				ModeChange( MODE.RESULT_MESSAGE_OPEN_LOOP );
				break;
			case MODE.RESULT_MESSAGE_OPEN_LOOP:
				if( !m_CharacterViewMessageCtrl.IsOpen() ) { break; }

					// The result voice starts once the message is open. In RESULT_MESSAGE_LOOP a
					// tap goes to OnEndResult and closes the screen without waiting for the voice.
					if( m_ResultVoiceMast != null ) { m_EmoteVoiceSynchronicity.Play( m_ResultAnimMast.chara_id, m_EmoteCtrl, m_ResultVoiceMast.voice_id, m_EmoteVoiceParameter, true ); }

					// Switches the input to MODE_MESSAGE_SKIP and keeps OnEndResult as the click
					// handler.
					m_CharacterBurnishInputCtrl.SetInputMode( CharacterBurnishInputCtrl.MODE_MESSAGE_SKIP );
					m_CharacterBurnishInputCtrl.SetClickCallback( OnEndResult );

					ModeChange( MODE.RESULT_MESSAGE_LOOP );
				break;

			case MODE.RESULT_MESSAGE_LOOP:
				// Waits for the result voice to finish on its own.
				if( m_EmoteVoiceSynchronicity.m_IsPlaying )
				{
					break;
				}

				ModeChange( MODE.RESULT_MESSAGE_CLOSE_INIT );
				break;

			case MODE.RESULT_MESSAGE_CLOSE_INIT:
				m_CharacterViewMessageCtrl.CloseRq();

				ModeChange( MODE.RESULT_MESSAGE_CLOSE_LOOP );
				break;
			
			case MODE.RESULT_MESSAGE_CLOSE_LOOP:
				if( !m_CharacterViewMessageCtrl.IsClose() ) { break; }

				// Shows the go-next object and parks in INPUT_WAIT_LOOP. OnEndResult accepts that
				// mode, so the next tap closes the screen.
				m_GoNextObject.SetActive( true );

				ModeChange( MODE.INPUT_WAIT_INIT );
				break;

			// ここをスキップの時
			case MODE.BURNISH_SKIP:
				// メッセージが閉じ切ったら、音声停止
				if ( !m_CharacterViewMessageCtrl.IsClose() ) { break; }

				// OnClickSkipButton already stopped the voice, and this stops it again once the
				// message has fully closed.
				m_EmoteVoiceSynchronicity.Stop( m_EmoteCtrl );
				
				ModeChange( MODE.CLOSE_INIT );
				
				break;

			//
			case MODE.CLOSE_INIT:
				// Undoes the 0.5 second white fade settings from BEFORE_FADE_OUT_INIT before the
				// loading cover opens.
				SA.m_CommonCanvasCtrl.ResetFade2DPerSeconds();
				SA.m_CommonCanvasCtrl.SetFade2DColor( 0.0f, 0.0f, 0.0f );
				SA.m_ChangeViewLoadingCtrl.OpenRq();

				ModeChange( MODE.CLOSE_LOOP );
				break;
			
			case MODE.CLOSE_LOOP:
				// Teardown waits until the loading cover is fully open, so the destruction is not
				// seen.
				if( !SA.m_ChangeViewLoadingCtrl.IsOpen() ) { break; }
                
                // UI隠す
                AllDestroyGameObjectAndCtrl();
                
                // Stops all BGM and voices and resets the BGM sub volume, so the next scene starts
                // without this screen's ducking.
                SA.m_SoundManagerCtrl.StopAllBGM();
                SA.m_SoundManagerCtrl.StopAllVoice();
                SA.m_SoundManagerCtrl.ResetSubVolume( Adx2Const.CATEGORY.BGM );
	
				// キャラ詳細に戻る
				SA.m_SQManager.LoadAsync( SQManager.SQ.CHARACTER_INFO, null );

				// Final state. IsClose returns true from here on, and Update does nothing further.
				ModeChange( MODE.CLOSE );
				break;

            // 入力待ち
            case MODE.INPUT_WAIT_INIT:
                // m_ClickLock is cleared here, and CloseRq sets it again.
                m_ClickLock = false;
                
                ModeChange( MODE.INPUT_WAIT_LOOP );
                break;
            case MODE.INPUT_WAIT_LOOP:
                // Every exit from this state comes from a callback: the tutorial touch, the first
                // dusting tap or swipe, or OnEndResult after the result.
                break;

			case MODE.CLOSE:
				break;

		}
	}

	//--------------------------------------------------------------------------
	// 入力待ち
	//--------------------------------------------------------------------------
	/// <summary>
	/// 入力待ち
	/// -> 磨きモードへ移動
	/// </summary>
	void OnClickBeforeBurnish( Vector2 pos )
	{
		// Lets a tap cut the start line short. Taps in any other mode are ignored.
		if( m_Mode != MODE.BEFORE_MESSAGE_LOOP ) { return; }

		ModeChange( MODE.BEFORE_MESSAGE_CLOSE_INIT );
	}

	/// <summary>
	/// 磨き
	/// </summary>
	void OnDusting( Vector2 position )
	{
		// The first tap starts the dusting phase. The zero-timer check keeps the post-result
		// INPUT_WAIT_LOOP from starting it again.
		if ( m_Mode == MODE.INPUT_WAIT_LOOP &&
			 m_DustingElapseTime <= 0.0f )
		{
            ModeChange( MODE.DUSTING_INPUT_WAIT_LOOP );
        }

		// Taps outside dusting, including those made while it is closing, are dropped here.
		if( m_Mode != MODE.DUSTING_INPUT_WAIT_LOOP ) { return; }

        // パウダーを順番に使い回す
        int cnt = ( m_DustingCnt % DUSTING_CNT_MAX );

        m_DustingItemCtrl.SetPosition( position );
        m_DustingItemCtrl.Open();
        
		// The powder index is taken before PlayDusting increments the counter. The first tap uses
		// powder 0; at m_DustingCnt 4 the index is 4 % 3 = 1.
		m_DustingPowderCtrls[ cnt ].SetPosition( position );
		m_DustingPowderCtrls[ cnt ].OpenRq();

        PlayDusting();
	}
    
	// 拭き
	void OnWipe( float wipePower )
	{
		// Like OnDusting, the first strong-enough swipe can start the dusting phase from
		// INPUT_WAIT_LOOP.
		if ( m_Mode == MODE.INPUT_WAIT_LOOP &&
			 m_DustingElapseTime <= 0.0f )
		{
			ModeChange( MODE.DUSTING_INPUT_WAIT_LOOP );
		}
		if( m_Mode == MODE.DUSTING_INPUT_WAIT_LOOP )
		{
			// 弱い拭きはキャンセル
			if ( wipePower < 40f ){ return; }
			PlayDusting();
		}
	}

    /// <summary>
    /// Shared by taps and swipes. A swipe plays the heart, SE and voice but places no powder,
    /// because no position comes with it.
    /// </summary>
    private void PlayDusting()
    {
        // 切替
        m_DustingCnt++;
        
        m_BaseDebug.LogFormat( "DUSTING_CNT = {0}", m_DustingCnt );
        
        // エフェクト
        GameObject normalEffect = GameObject.Instantiate( m_CharacterBurnishLayerCtrl.dustingHeartPrefab, m_DustingItemCtrl.transform.localPosition, Quaternion.identity ) as GameObject;
        // The heart effect is spawned at the dusting item's local position under the main UI, so
        // it appears wherever the item was last placed.
        normalEffect.transform.SetParent( m_CharacterBurnishLayerCtrl.mainUIRectTransform, false );

        // SE
        SA.m_SoundManagerCtrl.PlaySE( "se043", 0.8f, 1f );
        
        // 口パク
        chara_voice_mast_VO burnishDustVoiceMast = m_DustingVoiceMasts[ UnityEngine.Random.Range( 0, m_DustingVoiceMasts.Count ) ];
        // A voice record is picked on every call, but it plays only when no voice is already
        // playing, so lines never overlap. DUSTING_INPUT_WAIT_LOOP turns face_talk off again once
        // voices stop.
        if( !SA.m_SoundManagerCtrl.IsPlayingAnyVoice() )
        {
            // 声再生
            SA.m_SoundManagerCtrl.PlayVoice( burnishDustVoiceMast.voice_id );
            // Each dusting voice plays an animation chosen by the record's emote_id.
            m_EmoteCtrl.PlayerSetVariable( "face_talk", 5f, OutGameConst.InitialTalkSpan, 0 );

            m_BaseDebug.LogFormat( "Played voice : {0}", burnishDustVoiceMast.voice_id );
            // モーション再生
            m_EmoteCtrl.PlayAnimationByCharAnimeMaster( SVO.on_view_chara.voice_key_id, ( int )burnishDustVoiceMast.emote_id, false );
        }
        
        // Each tap or swipe sends another fade-in request to the burnish background.
        m_BurnishBGCtrl.FadeInBGRq();
    }

    /// <summary>
    /// 磨き終了
    /// -> リザルトに進める
    /// </summary>
	void OnWipeComplete()
	{
        // Registered with the wipe controller in UI_CREATE_INIT. Unlike PlayDusting, it plays its
        // voice without checking for one already playing.
        SA.m_SoundManagerCtrl.PlaySE( "se044", 0.8f, 1f );
        
		// Random.Range with integer bounds excludes the upper bound, so with three records the
		// index is 0, 1 or 2.
		chara_voice_mast_VO burnishWipeVoiceMast = m_WipeVoiceMasts[ UnityEngine.Random.Range( 0, m_WipeVoiceMasts.Count ) ];

		// 声再生
		SA.m_SoundManagerCtrl.PlayVoice( burnishWipeVoiceMast.voice_id, 1.0f, 1.0f, Camera.main.transform.position );

		// モーション再生
		m_EmoteCtrl.PlayAnimationByCharAnimeMaster( SVO.on_view_chara.voice_key_id, ( int )burnishWipeVoiceMast.emote_id, false  );
		// The talk value set here is cleared again in RESULT_FADE_IN_INIT.
		m_EmoteCtrl.PlayerSetVariable( "face_talk", 5f, 0f, 0f );
	}
	
	/// <summary>
	/// リザルト終了
	/// -> キャラ詳細に戻る
	/// </summary>
	void OnEndResult( Vector2 pos )
	{
		// Accepted while the result voice plays, while the result message closes, and in the final
		// INPUT_WAIT_LOOP. A tap during the early result-message open states is ignored.
		if( m_Mode != MODE.RESULT_MESSAGE_LOOP && 
			m_Mode != MODE.RESULT_MESSAGE_CLOSE_INIT && 
			m_Mode != MODE.RESULT_MESSAGE_CLOSE_LOOP && 
			m_Mode != MODE.INPUT_WAIT_LOOP ) { return; }
		
		ModeChange( MODE.CLOSE_INIT );
	}

	//スキップボタン押下
	public void OnClickSkipButton()
	{
		// By enum order this range runs from COMMON_BG_OPEN_LOOP through BEFORE_MESSAGE_LOOP,
		// including all TUTORIAL_* states. m_SkipActive is still false on tutorial runs.
		if( MODE.COMMON_BG_OPEN_INIT < m_Mode && m_Mode < MODE.BEFORE_MESSAGE_CLOSE_INIT )
		{
			// The flag is needed because the button may be visible outside the range, and the
			// range may include runs where the button was never shown.
			if( !m_SkipActive ) { return; }

			SetActiveSkipButton( false );
			// Stops the message and voice at once. BURNISH_SKIP then waits for the message to
			// finish closing before CLOSE_INIT.
			SA.m_CommonCanvasCtrl.SetFade2DOut();
			if ( !m_CharacterViewMessageCtrl.IsClose() ){ m_CharacterViewMessageCtrl.CloseRq(); }
			m_EmoteVoiceSynchronicity.Stop( m_EmoteCtrl );

			ModeChange( MODE.BURNISH_SKIP );
		}
	}

	// スキップボタン表示
	private void SetActiveSkipButton( bool isActive ) 
	{
		// The flag is kept even when m_SkipButtonObject is null, for example after
		// AllDestroyGameObjectAndCtrl.
		m_SkipActive = isActive;
		if ( m_SkipButtonObject != null ) { m_SkipButtonObject.SetActive( isActive ); }
	}

#region TutorialTouchScreenCallback

	// チュートリアルの黒背景タッチ時のコールバック
	private void TutorialTouchScreenCallbakc()
	{
		// Each touch opens the next queued guide message. The touch after the last message closes
		// the window and hides the touch screen.
		if ( !SA.m_TutorialManager.IsEmptyGuideMessage() )
		{
			SA.m_TutorialManager.TutorialGuidWindowOpen( TutorialGuideWindowCtrl.Chara.C01000, 
			                                     SA.m_TutorialManager.GetGuideMessage(),
			                                     TutorialManager.CHARA_BURNISH_TUTORIAL_GUID_WINDOW_POSITION );
		}
		else
		{
			SA.m_TutorialManager.GuideWindow.Close();
			SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive( false );

			// Sends the progress request only after the final guide message has been dismissed.
			ModeChange( MODE.TUTORIAL_PROGRESS_API_INIT );
		}

	}

#endregion TutorialTouchScreenCallback
}
