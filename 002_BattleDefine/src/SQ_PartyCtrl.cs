/*
 * Runs the party-edit screen as a per-frame state machine driven by m_Mode: Update performs one
 * step for the current MODE, and callbacks from buttons, flicks and dialogs move it to another
 * mode through ModeChange. On start it loads the character list, then the party list. It copies
 * the chosen party into a working PartyVO and builds the party group view, the sortable character
 * list and the sort dialog. Each edit changes the working copy, sends it with PartyProxy.SetParty,
 * then swaps the view back and fades changed slots out and in. Leaving sends SetDefault if the
 * party differs from the loaded snapshot, then loads the next scene. m_ClickLock is shared by all
 * handlers: each sets it, and only CLICK_INIT or a dialog's OK clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SQ_PartyCtrl : MonoBehaviour
{
	//
	// 定数
	//
	private static readonly string DEFAULT_BGM_NAME = "bgm002001";
	/// <summary>
	/// Category key under which the selected character's voice bank is loaded in
	/// OnPartyIconClickCallback.
	/// </summary>
	private const string VOICE_KEY = "party_voice";

	/// <summary>
	/// Cue name used by both PlayVoice and StopVoice.
	/// </summary>
	private const string VOICE_PLAY_KEY = "v0901";

	//
	// Enum
	//
	public enum MODE
	{
		/// <summary>
		/// Most steps come in INIT/LOOP pairs: the INIT case runs once and moves straight to its
		/// LOOP, which polls each frame until a condition holds. NONE, CLOSE, ERROR_DIALOG_LOOP,
		/// MY_PAGE_LOOP and QUEST_PAGE_LOOP have no case in Update, so the machine idles in them
		/// until a callback calls ModeChange.
		/// </summary>
		NONE		= 0,
		START		, //開始
		CHARA_LIST_API_INIT		, //キャラリストAPI初期化
		CHARA_LIST_API_LOOP		, //キャラリストAPIループ中
		PARTY_LIST_API_INIT		, //パーティーAPI初期化
		PARTY_LIST_API_LOOP		, //パーティーAPIループ中
		PARTY_SET_PARTY_API_INIT, //パーティーセットAPI
		PARTY_SET_PARTY_API_LOOP,
		PARTY_SET_DEFAULT_API_INIT, //パーティーセットAPI
		PARTY_SET_DEFAULT_API_LOOP,

		UI_LOAD_INIT,
		UI_LOAD_LOOP,

		UI_CREATE_INIT,
		UI_CREATE_LOOP,

		CHAR_GROUP_OPEN_INIT,
		CHAR_GROUP_OPEN_LOOP,

		CHAR_GROUP_CLOSE_INIT,
		CHAR_GROUP_CLOSE_LOOP,

		CHAR_LIST_MAKE_INIT,
		CHAR_LIST_MAKE_LOOP,

		CHAR_LIST_OPEN_INIT,
		CHAR_LIST_OPEN_LOOP,

		SORT_DIALOG_OPEN_INIT,
		SORT_DIALOG_OPEN_LOOP,

		SORT_DIALOG_CLOSE_INIT,
		SORT_DIALOG_CLOSE_LOOP,

		CHAR_LIST_CLOSE_INIT,
		CHAR_LIST_CLOSE_LOOP,

		PARTY_GROUP_SLIDE_LOOP,

		// パーティー変更避けられない処理
		REMOVE_CHARA_FADE_OUT_INIT,
		REMOVE_CHARA_FADE_OUT_LOOP,
		CHANGE_CHARA_INIT,
		CHANGE_CHARA_LOOP,
		ADD_CHARA_FADE_IN_INIT,
		ADD_CHARA_FADE_IN_LOOP,

		CLOSE_INIT,
		CLOSE_LOOP,

		GO_TO_SQ_CHARA_INFO_INIT,
		GO_TO_SQ_CHARA_INFO_LOOP,

		GO_TO_SQ_QUEST_PAGE_INIT,
		GO_TO_SQ_QUEST_PAGE_LOOP,

		ERROR_DIALOG_LOOP,

		MY_PAGE_LOOP,
		QUEST_PAGE_LOOP,

		CLICK_INIT,
		CLICK_LOOP,

		CLOSE,

	};

	//
	// SerializeField
	//
	[SerializeField] private MODE	m_Mode;

	/// <summary>
	/// Parents for the instantiated background, sort dialog, shared header and character list.
	/// </summary>
	[SerializeField] private Transform m_BGLayer;
	[SerializeField] private Transform m_DialogLayer;
	[SerializeField] private Transform m_HeaderLayer;
	[SerializeField] private Transform m_CharListLayerLayer;


	/// <summary>
	/// Shows the three party slots (index 0 leader, 1 sub1, 2 sub2) and reports slot taps, flicks
	/// and page changes back to this class.
	/// </summary>
	[SerializeField] private PartyCharaGroupCtrl m_PartyCharaGroupCtrl;
	[SerializeField] private PartySetCtrl m_PartySetCtrl;

	//
	// 内部変数
	//
	private SQ_PartyCtrl.MODE m_AfterCloseMode				= MODE.MY_PAGE_LOOP;
	private CharaSortDialogCtrl m_PartySortDialogCtrl;
	private SortableCharaListCtrl m_PartySortAbleCharaList;
	/// <summary>
	/// Decides what the return button does: in party-list mode it closes the character list and
	/// returns to the group; otherwise it leaves the screen.
	/// </summary>
	private int m_SceneMovemode				= 0; //(シーンにより、別処理)=0:OtherScene =1:Party一覧
	public const int SCENE_MOVEMODE_CLOSE = 0;
	public const int SCENE_MOVEMODE_PARTY_LIST = 1;
	/// <summary>
	/// Each API INIT case stores its own mode here, so the error dialog's callback in HandleError
	/// re-enters that INIT and resends the request.
	/// </summary>
	private SQ_PartyCtrl.MODE m_RecoverMode 					= MODE.NONE; // エラー復帰

	/// <summary>
	/// Snapshot taken when the party list loads and refreshed after a successful menu SetDefault;
	/// IsChangedParty compares the working copy against it.
	/// </summary>
	private PartyVO m_OriginPartyVO 				= null;
	/// <summary>
	/// Copy of the working party taken just before each add or remove, so the fade cases can find
	/// which slot ids changed.
	/// </summary>
	private PartyVO m_PrevPartyVO 				= null;
	/// <summary>
	/// Working copy that every edit changes and every SetParty/SetDefault request sends; arrows and
	/// flicks overwrite it with another party from the list.
	/// </summary>
	private PartyVO m_CurrentPartyVO = null;

	/// <summary>
	/// Starts true so input is ignored until the first CLICK_INIT.
	/// </summary>
	public bool m_ClickLock						= true;

	//
	// テキスト管理ID
	//
	public string	m_TitlePartyEdit				= string.Empty;


	//
	// デバッグ用
	//
	private BaseDebug m_BaseDebug = new BaseDebug();


	//
	// キャラクター
	//
	private bool m_IsChangeChara			= false;
	/// <summary>
	/// Icon last picked in the character list; its CharaVO is the character being placed.
	/// </summary>
	private cCharaIconCtrl m_PartyIconCtrl = null;
	/// <summary>
	/// Party slot tapped to open the character list; its m_Index (0 to 2) chooses which slot an add
	/// or remove edits.
	/// </summary>
	private PartyCharaOneCtrl m_SelectPartyCharaOneCtrl = null;
	/// <summary>
	/// Three entries indexed like the slots; an entry stays null when that slot's id did not
	/// change, and every fade loop skips null entries.
	/// </summary>
	private PartyCharaOneCtrl[] m_ChangedCharaList		= null;

	/// <summary>
	/// Non-null only when SVO.QuestJumpState is 1; it is passed to the list and slot views.
	/// </summary>
	private QuestVO m_QuestVO = null;


	/// <summary>
	/// Releases what this screen acquired: back-key callbacks for this additive scene, all mini
	/// characters, the three proxy request states and the loaded voice banks.
	/// </summary>
	void OnDestroy()
	{
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
		if( MiniCharaManagerCtrl.Instance != null )
		{
			MiniCharaManagerCtrl.Instance.ReturnAll();
		}
		CharaProxy.m_List.Reset();
		PartyProxy.m_List.Reset();
		PartyProxy.m_SetParty.Reset();

		SA.m_SoundManagerCtrl.UnloadByCategory( Adx2Const.CATEGORY.VOICE );
	}


	// Awake
	void Awake()
	{
		m_BaseDebug.on = true;
    }
	
	void Start()
	{
		Run();
	}
	
	/// <summary>
	/// Every mode change except the direct assignment in CLOSE_LOOP goes through here, so the scene
	/// manager, when present, gets the new mode's name.
	/// </summary>
	public void ModeChange(MODE a_Mode)
	{
		m_Mode	= a_Mode;

		if (SA.m_SQManager != null)	{
			SA.m_SQManager.SetCurrentSQMode(a_Mode.ToString());
		}
	}

	public void AfterCloseModeChange(MODE a_Mode)
	{
		m_AfterCloseMode	= a_Mode;
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// Only the case for the current mode runs each frame, and a case that only breaks waits
		// for its condition on a later frame.
		switch( m_Mode )
		{
		case MODE.START:
			m_BaseDebug.Log("開始");
			// A non-additive scene starts with an empty back-key stack; an additive one keeps the
			// underlying scene's callbacks and pushes its own on top.
			if( ! SVO.m_IsSceneAdditive ) {
				SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
			}
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( OnReturnButtonClickCallback );

			m_IsChangeChara = false;

			CharaProxy.LoadCharaSortVO(SortableCharaListType.PARTY);

			m_QuestVO = null;
			// QuestJumpState 1 means the screen was opened from quest flow: the quest is kept, the
			// quest BGM plays, and leaving goes back to the quest page instead of closing.
			if (SVO.QuestJumpState == 1)	{
				m_QuestVO = SVO.m_SelectQuestVO;
				SA.m_SoundManagerCtrl.PlayBGM(SQ_QuestPageCtrl.QUEST_BGM_NAME, 1.0f, false);
			}
			else {
				SA.m_SoundManagerCtrl.PlayBGM(DEFAULT_BGM_NAME, 1.0f, false);
			}



			ModeChange( MODE.CHARA_LIST_API_INIT );

			break;

		case MODE.CHARA_LIST_API_INIT:
			m_BaseDebug.Log("CHARA LIST API");

			CharaProxy.List();
			// Records CHARA_LIST_API_INIT so an error dialog retries this request.
			m_RecoverMode = m_Mode;
			// The loading overlay stays open across both list requests and is closed only when the
			// party list succeeds.
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange( MODE.CHARA_LIST_API_LOOP );
			break;

		case MODE.CHARA_LIST_API_LOOP:
			if (CharaProxy.m_List.m_callback_task_finish)
			{
				if (CharaProxy.m_List.GetStatusCode() == BaseProxy.STATUS_ERROR ) {
					HandleError(CharaProxy.m_List.GetErrorCode());
				}
				else {
					ModeChange(MODE.PARTY_LIST_API_INIT);
				}
			}
			break;

		case MODE.PARTY_LIST_API_INIT:
			m_BaseDebug.Log("PARTY LIST API");

			PartyProxy.List( null, null, false );
			m_RecoverMode = m_Mode;
			ModeChange( MODE.PARTY_LIST_API_LOOP );

			break;

		case MODE.PARTY_LIST_API_LOOP:

			if( PartyProxy.m_List.m_callback_task_finish )
			{
				if( PartyProxy.m_List.GetStatusCode() == BaseProxy.STATUS_ERROR )	{
					HandleError( PartyProxy.m_List.GetErrorCode() );
				}
				else {
					if (m_CurrentPartyVO == null) {
						m_CurrentPartyVO = new PartyVO();
					}
					// A party number of 0 selects the default party; any other value, such as one
					// stored before opening character info, reopens that party.
					if (SVO.m_TransratePartyNo == 0) {
						m_CurrentPartyVO.Copy(SVO.party_list.default_party);
						m_CurrentPartyVO.SetReference();
					}
					else {
						m_CurrentPartyVO.Copy(PartyListVO.GetPartyVoByPartyNo(SVO.m_TransratePartyNo));
						m_CurrentPartyVO.SetReference();
					}

					// Separate copy so later edits to the working party do not change the snapshot
					// IsChangedParty compares against.
					m_OriginPartyVO	= new PartyVO();
					m_OriginPartyVO.Copy( m_CurrentPartyVO );

					SA.m_APILoadingCtrl.CloseRq();
					ModeChange( MODE.UI_LOAD_INIT );
				}
			}
	        
			break;

		case MODE.PARTY_SET_PARTY_API_INIT:
			m_BaseDebug.Log("PARTY SET_PARTY API");

			// OpenRq is issued on every frame spent here, because the sound-loading check below
			// breaks out before the mode changes.
			SA.m_APILoadingCtrl.OpenRq();

			// Waits for a voice bank started in OnPartyIconClickCallback to finish loading before
			// the request goes out.
			if( SA.m_SoundManagerCtrl.m_IsLoading )
			{
				break;
			}

			PartyProxy.SetParty( m_CurrentPartyVO, null, null );
			m_RecoverMode = m_Mode;
			ModeChange( MODE.PARTY_SET_PARTY_API_LOOP );
			break;

		case MODE.PARTY_SET_PARTY_API_LOOP:

			if( PartyProxy.m_SetParty.m_callback_task_finish )
			{
				if( PartyProxy.m_SetParty.GetStatusCode() == BaseProxy.STATUS_ERROR )	{
					HandleError( PartyProxy.m_SetParty.GetErrorCode() );
				}
				else {
					// The list closes only after both the server accepted the party and the group
					// view reports complete.
					if(m_PartyCharaGroupCtrl.IsComplete()) {
						SA.m_APILoadingCtrl.CloseRq();
						ModeChange( MODE.CHAR_LIST_CLOSE_INIT );
					}
				}
			}

			break;

		case MODE.PARTY_SET_DEFAULT_API_INIT:
			m_BaseDebug.Log("PARTY SET_DEFAULT API");

			// Unlike SetParty, this request is sent at once without waiting for sound loading.
			PartyProxy.SetDefault( m_CurrentPartyVO, null, null );
			m_RecoverMode = m_Mode;
			ModeChange( MODE.PARTY_SET_DEFAULT_API_LOOP );
			break;

		case MODE.PARTY_SET_DEFAULT_API_LOOP:

			if( PartyProxy.m_SetDefault.m_callback_task_finish ) {
				if( PartyProxy.m_SetDefault.GetStatusCode() == BaseProxy.STATUS_ERROR ) {
					HandleError( PartyProxy.m_SetDefault.GetErrorCode() );
				}
				else {
					SA.m_APILoadingCtrl.CloseRq();

					// After a successful save, quest flow returns to the quest page; otherwise the
					// touch mask blocks input while CLOSE_INIT fades out.
					if (SVO.QuestJumpState == 1)
					{
						ModeChange(MODE.GO_TO_SQ_QUEST_PAGE_INIT);
					}
					else
					{
						SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
						ModeChange(MODE.CLOSE_INIT);
					}

				}
			}

			break;

		case MODE.UI_LOAD_INIT:
			// The fade-in covers the screen while the prefabs below are instantiated and set up
			// over the next frames.
			SA.m_CommonCanvasCtrl.SetFade2DIn();

			GameObject BG = Instantiate(Resources.Load("CommonUI/CommonBGPrefab")) as GameObject;
			BG.transform.SetParent(m_BGLayer, false);

			m_PartySortAbleCharaList = PrefabHolder.InstantiatePrefabTo<SortableCharaListCtrl>("CommonUI/SortAbleCharaListPrefab", m_CharListLayerLayer);

			m_PartySortDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaSortDialogCtrl>("CommonUI/CharaSortDialogPrefab", m_DialogLayer);

			ModeChange( MODE.UI_LOAD_LOOP );
			break;
		
		// Passes exactly one frame so the newly instantiated prefabs exist before UI_CREATE_INIT
		// initializes them.
		case MODE.UI_LOAD_LOOP:
			ModeChange( MODE.UI_CREATE_INIT );
			break;

		case MODE.UI_CREATE_INIT:
			m_BaseDebug.Log("UI作成");
			m_PartySortAbleCharaList.Init(SortableCharaListType.PARTY, m_CurrentPartyVO, m_QuestVO, OnSortButtonCallback, OnPartyIconClickCallback, OnPartyRemoveCallback);
			// The ascending button writes sort order 1 and the descending button writes 0, then
			// OnSwicthSortOrderButtonCallback saves and re-sorts.
			m_PartySortAbleCharaList.AscendingSwitchButton.SetOnPointerClickCallback(delegate ()
			{
				m_PartySortAbleCharaList.GetCharaSortVO().m_SortOrderMode = 1;
				OnSwicthSortOrderButtonCallback();
			});
			m_PartySortAbleCharaList.DescendingSwitchButton.SetOnPointerClickCallback(delegate ()
			{
				m_PartySortAbleCharaList.GetCharaSortVO().m_SortOrderMode = 0;
				OnSwicthSortOrderButtonCallback();
			});
			m_PartySortAbleCharaList.Sort();
			// The list and the sort dialog are built now but stay inactive until their open modes
			// show them.
			m_PartySortAbleCharaList.gameObject.SetActive(false);
			m_PartySortDialogCtrl.Init( SortDialog_OnReturnButtonCallback, SortDialog_OnDecesionButtonCallback, m_PartySortAbleCharaList );
			m_PartySortDialogCtrl.gameObject.SetActive( false );

			SA.m_HeaderCtrl.SetActiveUiObject(true);
			SA.m_HeaderCtrl.SetActiveBgObject(true);
			SA.m_HeaderCtrl.SetParent(m_HeaderLayer);
			SA.m_HeaderCtrl.Init(true ,true );
			SA.m_HeaderCtrl.SetTitleName(m_TitlePartyEdit, false);
			SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonClickCallback);

			// The header's common objects are shown only outside quest flow.
			SA.m_HeaderCtrl.SetActiveCommonObject(SVO.QuestJumpState != 1);
			SA.m_HeaderCtrl.SetCallbackMenuButton(CallbackCommonMenu);

			m_PartyCharaGroupCtrl.SetOnPartyCharaOneButtonCallback (OnPartyCharaOneButtonCallback);	
			m_PartyCharaGroupCtrl.SetOnPartyCharaOneSkillButtonCallback(OnPartyCharaOneSkillButtonCallback);
			m_PartyCharaGroupCtrl.SetLeftFlickCallback(OnFlickLeftButtonCallback);
			m_PartyCharaGroupCtrl.SetRightFlickCallback(OnFlickRightButtonCallback);
	
			m_PartyCharaGroupCtrl.SetPageChange(OnSetIndex);
			m_PartyCharaGroupCtrl.Make( m_CurrentPartyVO, m_QuestVO );

			m_PartySetCtrl.SetIndex( PartyListVO.GetPartyIndex(m_CurrentPartyVO.party_no));
			m_PartySetCtrl.m_ArrowLeft.SetOnPointerClickCallback(OnArrowLeftButtonCallback);
			m_PartySetCtrl.m_ArrowRight.SetOnPointerClickCallback(OnArrowRightButtonCallback);


			SA.m_HadoopLogManager.Add("PARTY_START_SHOW", "party_no", m_CurrentPartyVO.party_no.ToString());

			ModeChange( MODE.UI_CREATE_LOOP );
			break;

		case MODE.UI_CREATE_LOOP:
			// Waits for the party group to finish building and for any sound load, such as the BGM
			// started in START, before fading in.
			if( m_PartyCharaGroupCtrl.IsComplete() ) {

				if( SA.m_SoundManagerCtrl.m_IsLoading )
				{
					break;
				}

				ModeChange( MODE.CHAR_GROUP_OPEN_INIT );
			}
			break;	
			
		case MODE.CHAR_GROUP_OPEN_INIT:
			m_PartyCharaGroupCtrl.gameObject.SetActive( true );
			m_PartySetCtrl.gameObject.SetActive( true );

			SA.m_HeaderCtrl.OpenRq();
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();

			ModeChange( MODE.CHAR_GROUP_OPEN_LOOP );
			break;

		case MODE.CHAR_GROUP_OPEN_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) {
				break;
			}
			
			// Once the fade ends and the header is open, the return button leaves the screen
			// again; a pending member change runs its fade sequence before input is unlocked.
			if( SA.m_HeaderCtrl.IsOpen() ) {
				m_SceneMovemode	= SCENE_MOVEMODE_CLOSE; //OtherScene
				if( m_IsChangeChara ) {
					ModeChange( MODE.REMOVE_CHARA_FADE_OUT_INIT );
				}
				else {
					ModeChange( MODE.CLICK_INIT );
				}
			}
			break;

		case MODE.CHAR_GROUP_CLOSE_INIT:
			m_BaseDebug.Log("キャラクターリストアップ");
			SA.m_CommonCanvasCtrl.Fade2DIn();
			ModeChange( MODE.CHAR_GROUP_CLOSE_LOOP );
			break;

		// The group and page indicator are hidden only after the fade-in fully covers them.
		case MODE.CHAR_GROUP_CLOSE_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) {
				break;
			}
			
			m_PartyCharaGroupCtrl.gameObject.SetActive( false );
			m_PartySetCtrl.gameObject.SetActive( false );
			ModeChange( MODE.CHAR_LIST_MAKE_INIT );
			break;

		// Re-sorts before opening so the list reflects the slot just selected and the current sort
		// setting.
		case MODE.CHAR_LIST_MAKE_INIT:
			m_PartySortAbleCharaList.gameObject.SetActive( true );
			m_PartySortAbleCharaList.Sort();
			m_PartySortAbleCharaList.OpenRq();
			ModeChange( MODE.CHAR_LIST_MAKE_LOOP );
			break;
			
		case MODE.CHAR_LIST_MAKE_LOOP:
			ModeChange( MODE.CHAR_LIST_OPEN_INIT );
			break;

		case MODE.CHAR_LIST_OPEN_INIT:
			SA.m_CommonCanvasCtrl.Fade2DOut();
			ModeChange( MODE.CHAR_LIST_OPEN_LOOP );
			break;

		case MODE.CHAR_LIST_OPEN_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) {
				break;
			}

			// From here the return button closes the list instead of leaving the screen.
			m_SceneMovemode	= SCENE_MOVEMODE_PARTY_LIST;
			ModeChange( MODE.CLICK_INIT );
			break;


		case MODE.SORT_DIALOG_OPEN_INIT:
			m_BaseDebug.Log("ソートダイアログオープン");
			m_PartySortDialogCtrl.gameObject.SetActive( true );
			m_PartySortDialogCtrl.OpenRq();
			ModeChange( MODE.SORT_DIALOG_OPEN_LOOP );
			break;

		case MODE.SORT_DIALOG_OPEN_LOOP:
			if( m_PartySortDialogCtrl.IsOpen () ) {
				ModeChange( MODE.CLICK_INIT );
			}
			break;

		case MODE.SORT_DIALOG_CLOSE_INIT:
			m_BaseDebug.Log("ソートダイアログクローズ");
			m_PartySortDialogCtrl.CloseRq();
			ModeChange( MODE.SORT_DIALOG_CLOSE_LOOP );
			break;

		case MODE.SORT_DIALOG_CLOSE_LOOP:
			if( m_PartySortDialogCtrl.IsClose () ) {
				m_PartySortDialogCtrl.gameObject.SetActive( false );
				ModeChange( MODE.CLICK_INIT );
			}
			break;

		// Fades in while the list closes; CHAR_LIST_CLOSE_LOOP waits for both before showing the
		// group again.
		case MODE.CHAR_LIST_CLOSE_INIT:
			m_PartySortAbleCharaList.CloseRq();
			SA.m_CommonCanvasCtrl.Fade2DIn();
			ModeChange( MODE.CHAR_LIST_CLOSE_LOOP );
			break;

		case MODE.CHAR_LIST_CLOSE_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) {
				break;
			}
			
			if( m_PartySortAbleCharaList.IsClose() ) {
				m_PartySortAbleCharaList.gameObject.SetActive( false );
				ModeChange( MODE.CHAR_GROUP_OPEN_INIT );
			}
			break;

		// Touch mask and lock from an arrow or flick are released only after the slide animation
		// completes.
		case MODE.PARTY_GROUP_SLIDE_LOOP:
			if( m_PartyCharaGroupCtrl.IsComplete() ) {
				SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );
				ModeChange( MODE.CLICK_INIT );
			}
			break;






		// パーティー変更避けられない処理


		case MODE.REMOVE_CHARA_FADE_OUT_INIT:
			// Finds changed slots by comparing each id with the snapshot taken before the edit;
			// string.Compare treats null as less than any string, so an empty slot gaining a
			// character counts as changed.
			m_ChangedCharaList = new PartyCharaOneCtrl[ 3 ];
			if( string.Compare( m_CurrentPartyVO.leader_chara_id, m_PrevPartyVO.leader_chara_id ) != 0 ) {
				m_ChangedCharaList[0]	= m_PartyCharaGroupCtrl.GetCharaOneCtrlByIndex(0);
				m_ChangedCharaList[0].SetIgnoreCanvasGroups( ! m_CurrentPartyVO.leader_chara_id.IsNullOrNullStringOrEmpty() );
			}
			if( string.Compare( m_CurrentPartyVO.sub1_chara_id, m_PrevPartyVO.sub1_chara_id ) != 0 ) {
				m_ChangedCharaList[1]	= m_PartyCharaGroupCtrl.GetCharaOneCtrlByIndex(1);
				m_ChangedCharaList[1].SetIgnoreCanvasGroups( ! m_CurrentPartyVO.sub1_chara_id.IsNullOrNullStringOrEmpty() );
			}
			if( string.Compare( m_CurrentPartyVO.sub2_chara_id , m_PrevPartyVO.sub2_chara_id ) != 0 ) {
				m_ChangedCharaList[2]	= m_PartyCharaGroupCtrl.GetCharaOneCtrlByIndex(2);
				m_ChangedCharaList[2].SetIgnoreCanvasGroups( ! m_CurrentPartyVO.sub2_chara_id.IsNullOrNullStringOrEmpty() );
			}
			// Slots without a mini character object are skipped, as there is nothing to fade.
			for( int i=0; i<m_ChangedCharaList.Length; ++i ) {
				if( m_ChangedCharaList[i] == null ) { 
					continue;
				}
				
				if( m_ChangedCharaList[i].GetMiniCharaGameObject() == null ) {
					continue;
				}
				m_ChangedCharaList[i].StopParticle();
				m_ChangedCharaList[i].FadeOut();
			}
			ModeChange( MODE.REMOVE_CHARA_FADE_OUT_LOOP );
			break;

		// return rather than break ends this frame's Update while any changed slot is still
		// fading, so the next state starts only when every fade has finished.
		case MODE.REMOVE_CHARA_FADE_OUT_LOOP:
			for( int i=0; i<m_ChangedCharaList.Length; ++i ) {
				if( m_ChangedCharaList[i] == null ) { 
					continue;
				}
				
				if( m_ChangedCharaList[i].GetMiniCharaGameObject() == null ) {
					continue;
				}
				
				if( ! m_ChangedCharaList[i].IsFadeFinished() ) {
					return;
				}
			}
			ModeChange( MODE.CHANGE_CHARA_INIT );
			break;

		// Rebuilds each changed slot from the working party's character for that index.
		case MODE.CHANGE_CHARA_INIT:
			for( int i=0; i<m_ChangedCharaList.Length; ++i ) {
				if( m_ChangedCharaList[i] == null ) { 
					continue;
				}
				if( i == 0 ) {
					m_ChangedCharaList[i].MakeUpdate( m_CurrentPartyVO.leader_chara, m_QuestVO, false );
					m_ChangedCharaList[i].SetIgnoreCanvasGroups( ! m_CurrentPartyVO.leader_chara_id.IsNullOrNullStringOrEmpty() );
				}
				else if( i == 1 ) {
					m_ChangedCharaList[i].MakeUpdate( m_CurrentPartyVO.sub1_chara, m_QuestVO, false );
					m_ChangedCharaList[i].SetIgnoreCanvasGroups( ! m_PrevPartyVO.sub1_chara_id.IsNullOrNullStringOrEmpty() );
				}
				else if( i == 2 ) {
					m_ChangedCharaList[i].MakeUpdate( m_CurrentPartyVO.sub2_chara, m_QuestVO, false ) ;
					m_ChangedCharaList[i].SetIgnoreCanvasGroups( ! m_PrevPartyVO.sub2_chara_id.IsNullOrNullStringOrEmpty() );
				}
			}
			ModeChange( MODE.CHANGE_CHARA_LOOP );
			break;

		// Waits until the group reports its rebuilt slots loaded before fading them in.
		case MODE.CHANGE_CHARA_LOOP:
			if( ! m_PartyCharaGroupCtrl.IsLoaded() ) {
				break;
			}
			
			ModeChange( MODE.ADD_CHARA_FADE_IN_INIT );
			break;
			
		case MODE.ADD_CHARA_FADE_IN_INIT:
			for( int i=0; i<m_ChangedCharaList.Length; ++i ) {
				if( m_ChangedCharaList[i] == null ) { 
					continue;
				}
				
				if( m_ChangedCharaList[i].GetMiniCharaGameObject() == null ) {
					continue;
				}
				m_ChangedCharaList[i].StopParticle();
				m_ChangedCharaList[i].SetActiveMiniChara(true);
				m_ChangedCharaList[i].FadeIn();
			}
			ModeChange( MODE.ADD_CHARA_FADE_IN_LOOP );
			break;

		// Like the fade-out loop, it returns early until every fade is finished, so particles and
		// voice start only once all slots are visible.
		case MODE.ADD_CHARA_FADE_IN_LOOP:
			for( int i=0; i<m_ChangedCharaList.Length; ++i ) {
				if( m_ChangedCharaList[i] == null ) { 
					continue;
				}
				
				if( m_ChangedCharaList[i].GetMiniCharaGameObject() == null ) {
					continue;
				}
				
				if( ! m_ChangedCharaList[i].IsFadeFinished() ) {
					return;
				}
				// The particle plays only on a changed slot whose character id matches that of the
				// slot the player tapped.
				if( m_SelectPartyCharaOneCtrl.m_CharaVO.chara_id == m_ChangedCharaList[i].m_CharaVO.chara_id ) {
                    m_ChangedCharaList[i].PlayParticle();
				}
                m_ChangedCharaList[i].SetActiveMiniChara(true);
            }
            // Invoke finds the method by its name string, so renaming PlayVoice makes this call
            // find nothing; the 0.2 second delay starts the voice just after the fade.
            Invoke("PlayVoice", 0.2f);
            
			ModeChange( MODE.CLICK_INIT );
			m_IsChangeChara = false;
			break;

		// The one place in the state machine that unlocks input and re-enables flicks; every
		// handler waits for it after its action.
		case MODE.CLICK_INIT:
			m_BaseDebug.Log("クリック待ち");
			m_ClickLock = false;
			m_PartyCharaGroupCtrl.SetFlickEnabled(true);
			ModeChange( MODE.CLICK_LOOP );
			break;

		case MODE.CLICK_LOOP:
			break;

		case MODE.CLOSE_INIT:
			m_BaseDebug.Log("クローズ");

			// Keeps the list's current sort setting before the screen closes.
			CharaProxy.SaveCharaSortVO(SortableCharaListType.PARTY);

			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_ChangeViewLoadingCtrl.OpenRq();

			ModeChange( MODE.CLOSE_LOOP );
			break;

		// Waits for the fade and for the scene-change loading view to be fully open, so the scene
		// switch is hidden.
		case MODE.CLOSE_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) {
				break;
			}
			
			if( ! SA.m_ChangeViewLoadingCtrl.IsOpen() ) {
				break;
			}
			
			SA.m_CommonCanvasCtrl.SetFade2DOut();

			// Assigned directly instead of through ModeChange, so the scene manager is not told
			// about the after-close mode.
			m_Mode	= m_AfterCloseMode;

			// Resets the stored party number so the next entry starts from the default party.
			SVO.m_TransratePartyNo = 0;

			SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );

			
			if( m_AfterCloseMode == MODE.MY_PAGE_LOOP ) {
				SA.m_SQManager.LoadAsync( SQManager.SQ.MY_PAGE, null );
				ModeChange( MODE.NONE );
			}
			break;
			
			
			
		// Opens the scene-change loading view, waits for it, then loads the character info scene
		// with the SVO values set in the skill callback.
		case MODE.GO_TO_SQ_CHARA_INFO_INIT:
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange( MODE.GO_TO_SQ_CHARA_INFO_LOOP );
			break;

		case MODE.GO_TO_SQ_CHARA_INFO_LOOP:
			if( ! SA.m_ChangeViewLoadingCtrl.IsOpen() ) {
				break;
			}
			
			SA.m_SQManager.LoadAsync( SQManager.SQ.CHARACTER_INFO, null );
			ModeChange( MODE.NONE );
			break;

		// Same sequence as the character info exit, but loads the quest page.
		case MODE.GO_TO_SQ_QUEST_PAGE_INIT:
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(MODE.GO_TO_SQ_QUEST_PAGE_LOOP);
			break;

		case MODE.GO_TO_SQ_QUEST_PAGE_LOOP:
			if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				break;
			}

			SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE, null);
			ModeChange(MODE.NONE);
			break;

		}

	}
	
	/// <summary>
	/// Entry point called from Start; START's case runs on the next Update.
	/// </summary>
	public void Run()
	{
		ModeChange( MODE.START );
	}
	
	/// <summary>
	/// CloseRq
	/// </summary>
	public void CloseRq()
	{
		m_ClickLock = true;

		ModeChange( MODE.PARTY_SET_DEFAULT_API_INIT );
		AfterCloseModeChange(MODE.CLOSE);
    }

	
	/// <summary>
	/// True once the machine has settled in one of the modes left after closing.
	/// </summary>
	public bool IsClose()
	{
		return (m_Mode == MODE.CLOSE || m_Mode == MODE.MY_PAGE_LOOP || m_Mode == MODE.QUEST_PAGE_LOOP );
	}

	/// <summary>
	/// OnReturnButtonClickCallback
	/// </summary>
	public void OnReturnButtonClickCallback()
	{
		if( m_ClickLock ) {
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE( 1 );


		if( m_SceneMovemode == SCENE_MOVEMODE_PARTY_LIST ) { //Party一覧用
			ModeChange( MODE.CHAR_LIST_CLOSE_INIT );
			return;
		}


		if (IsEmptyReaderInParty())
		{
			// The dialog's OK first sets CLICK_INIT, then this callback replaces that mode with
			// the exit mode.
			ShowEmptyLeaderInPartyDialog(()=>
			{
				if (SVO.QuestJumpState == 1)
				{
					ModeChange(MODE.GO_TO_SQ_QUEST_PAGE_INIT);
				}
				else
				{
					SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
					ModeChange(MODE.CLOSE_INIT);
				}
			});
			return;
		}

		// ここからは編成一覧以外の戻る処理
		AfterCloseModeChange(MODE.MY_PAGE_LOOP);

		StopVoice();

		if (IsChangedParty())
		{
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.PARTY_SET_DEFAULT_API_INIT);
		}
		else
		{
			if (SVO.QuestJumpState == 1) {
				ModeChange(MODE.GO_TO_SQ_QUEST_PAGE_INIT);
			}
			else {
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
				ModeChange(MODE.CLOSE_INIT);
			}
		}

	}

	/// <summary>
	/// Party
	/// </summary>
	public void OnPartyCharaOneButtonCallback(PartyCharaOneCtrl a_PartyCharaOneCtrl)//クリックされた画像のIndex受取り
	{
		if (m_PartyCharaGroupCtrl.IsSlide())	{
			return;
		}
		if( m_ClickLock ) {
			return;
		}

		m_ClickLock = true;
		m_PartyCharaGroupCtrl.SetFlickEnabled(false);
		m_SelectPartyCharaOneCtrl	= a_PartyCharaOneCtrl;

		// The list gets the slot's current character for comparison and highlighting; an empty
		// slot passes an empty id.
		m_PartySortAbleCharaList.SetCompareOriginCharaVO(m_SelectPartyCharaOneCtrl.m_CharaVO);
		if( a_PartyCharaOneCtrl.m_CharaVO != null ) {
			m_PartySortAbleCharaList.SetSelectedCharaId(m_SelectPartyCharaOneCtrl.m_CharaVO.chara_id);
		}
		else {
			m_PartySortAbleCharaList.SetSelectedCharaId( string.Empty );
		}
		ModeChange( MODE.CHAR_GROUP_CLOSE_INIT );

		StopVoice();
		SA.m_SoundManagerCtrl.PlayCommonSE(2);

		if( a_PartyCharaOneCtrl.m_CharaVO != null ) {
			SA.m_HadoopLogManager.Add("PARTY_CLICK_CHANGE_CHARA", "party_no", m_CurrentPartyVO.party_no.ToString(), "chara_id", a_PartyCharaOneCtrl.m_CharaVO.chara_id);
		}
		else {
			SA.m_HadoopLogManager.Add("PARTY_CLICK_CHANGE_CHARA", "party_no", m_CurrentPartyVO.party_no.ToString(), "chara_id", string.Empty );
		}
	}

	/// <summary>
	/// Ignored for empty slots. It stores the character, the EquipToParty info type and the current
	/// party number in SVO before going to character info, so a later START reopens the same party.
	/// </summary>
	public void OnPartyCharaOneSkillButtonCallback( PartyCharaOneCtrl	a_PartyCharaOneCtrl )
	{
		if (m_PartyCharaGroupCtrl.IsSlide())	{
			return;
		}
		if( a_PartyCharaOneCtrl == null ) {
			return;
		}
		
		if( a_PartyCharaOneCtrl.m_CharaVO == null ) {
			return;
		}
		
		if( m_ClickLock ) {
			return;
		}
		m_ClickLock = true;
		
		SVO.m_TransrateCharacterInfoId = a_PartyCharaOneCtrl.m_CharaVO.chara_id;
		SVO.m_CharacterInfoType		= CharacterInfoType.EquipToParty;
		SVO.m_TransratePartyNo	= m_CurrentPartyVO.party_no;

		ModeChange( MODE.GO_TO_SQ_CHARA_INFO_INIT );

		StopVoice();
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 2 );
		
		SA.m_HadoopLogManager.Add("PARTY_CLICK_CHANGE_SKILL", "party_no", m_CurrentPartyVO.party_no.ToString(), "chara_id", a_PartyCharaOneCtrl.m_CharaVO.chara_id);
	}

	/// <summary>
	/// Snapshots the party before the edit, then applies it through OnSetPartyCallback. Only if the
	/// edit is accepted does it update the header and replace the loaded voice bank with the picked
	/// character's, which PARTY_SET_PARTY_API_INIT waits for.
	/// </summary>
	public void OnPartyIconClickCallback(cCharaIconCtrl a_PartyIconCtrl )
	{
		m_PartyIconCtrl	= a_PartyIconCtrl;
		m_IsChangeChara = true;

		m_PrevPartyVO = new PartyVO();
		m_PrevPartyVO.Copy(m_CurrentPartyVO);

		bool isset = OnSetPartyCallback();
		if( isset ) {
			SA.m_SoundManagerCtrl.PlayCommonSE( 2 );
		}
		else {
			return;
		}
		
		if( m_IsChangeChara ) {
			m_PartyCharaGroupCtrl.UpdateHeader(m_CurrentPartyVO);
		}
		SA.m_SoundManagerCtrl.UnloadByCategory( Adx2Const.CATEGORY.VOICE );
		if( m_PartyIconCtrl != null )
		{
			SA.m_SoundManagerCtrl.LoadAsync(
				Adx2Const.CATEGORY.VOICE , VOICE_KEY ,
				string.Format( Adx2Const.OUTGAME_VOICE_ACB_FORMAT , m_PartyIconCtrl.CharaVO.voice_key_id ) ,
				string.Format( Adx2Const.OUTGAME_VOICE_AWB_FORMAT , m_PartyIconCtrl.CharaVO.voice_key_id ) ,
				false ,null );

		}
	}

	/// <summary>
	/// Snapshots the party like the add path, then removes through OnSetPartyRemoveButtonCallback.
	/// </summary>
	public void OnPartyRemoveCallback(cCharaIconCtrl a_PartyIconCtrl)
	{
		m_PartyIconCtrl = a_PartyIconCtrl;
		m_IsChangeChara = true;

		m_PrevPartyVO = new PartyVO();
		m_PrevPartyVO.Copy(m_CurrentPartyVO);

		OnSetPartyRemoveButtonCallback();
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
		SA.m_SoundManagerCtrl.PlayCommonSE(2);
		m_PartyCharaGroupCtrl.UpdateHeader(m_CurrentPartyVO);
	}

	/// <summary>
	/// OnSortButtonCallback
	/// </summary>
	public void OnSortButtonCallback()
	{
		if( m_ClickLock ) {
			return;
		}
		
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		ModeChange( MODE.SORT_DIALOG_OPEN_INIT );
	}

	/// <summary>
	/// Saves the sort order the button lambda has just written, then re-sorts; it does not take the
	/// click lock.
	/// </summary>
	private void OnSwicthSortOrderButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}
		CharaProxy.SaveCharaSortVO(SortableCharaListType.PARTY);
		m_PartySortAbleCharaList.Sort();
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}
	
	public void SortDialog_OnReturnButtonCallback()
	{
		if( m_ClickLock ) {
			return;
		}
		
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE( 1 );
		ModeChange( MODE.SORT_DIALOG_CLOSE_INIT );
	}
	
	/// <summary>
	/// Applies the chosen sort before saving it and closing the dialog.
	/// </summary>
	public void SortDialog_OnDecesionButtonCallback()
	{
		if( m_ClickLock ) {
			return;
		}
		
		m_ClickLock = true;

		m_PartySortAbleCharaList.Sort();
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		
		CharaProxy.SaveCharaSortVO(SortableCharaListType.PARTY);
		ModeChange( MODE.SORT_DIALOG_CLOSE_INIT );
	}

	/// <summary>
	/// OnArrowLeftButtonCallback
	/// </summary>
	public void OnArrowLeftButtonCallback()
	{
		if( m_ClickLock ) {
			return;
		}

		m_ClickLock = true;
		
		SA.m_CommonCanvasCtrl.SetActiveTouchMask( true );
		
		// Looks up the list entry by party number and copies its neighbour into the working copy,
		// replacing its contents.
		PartyVO	currentVO	= PartyListVO.GetPartyVoByPartyNo( m_CurrentPartyVO.party_no );
		PartyVO	nextVO	=PartyListVO.GetPrevPartyVO( currentVO );
		
		m_CurrentPartyVO.Copy( nextVO );
		m_CurrentPartyVO.SetReference();
		
		m_PartyCharaGroupCtrl.SetSlide(m_CurrentPartyVO , PartyCharaGroupCtrl.SLIDE_MODE.RIGHT_OUT );

		SA.m_SoundManagerCtrl.PlayCommonSE( 9 );
		
		ModeChange( MODE.PARTY_GROUP_SLIDE_LOOP );

		StopVoice();
	}
	
	/// <summary>
	/// OnArrowRightButtonCallback
	/// </summary>
	public void OnArrowRightButtonCallback()
	{
		if( m_ClickLock ) {
			return;
		}

		m_ClickLock = true;

		SA.m_CommonCanvasCtrl.SetActiveTouchMask( true );
		
		PartyVO	currentVO	= PartyListVO.GetPartyVoByPartyNo( m_CurrentPartyVO.party_no );
		PartyVO nextVO	=PartyListVO.GetNextPartyVO( currentVO );
		
		m_CurrentPartyVO.Copy( nextVO );
		m_CurrentPartyVO.SetReference();
		
		m_PartyCharaGroupCtrl.SetSlide(m_CurrentPartyVO , PartyCharaGroupCtrl.SLIDE_MODE.LEFT_OUT );
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 9 );
		
		ModeChange( MODE.PARTY_GROUP_SLIDE_LOOP );

		StopVoice();
	}

	/// <summary>
	/// Same as the left arrow but does not check or set m_ClickLock; flicks are gated by
	/// SetFlickEnabled, which CLICK_INIT turns on and a slot tap turns off.
	/// </summary>
	public void OnFlickRightButtonCallback()
	{
		SA.m_CommonCanvasCtrl.SetActiveTouchMask( true );
		
		PartyVO	currentVO	= PartyListVO.GetPartyVoByPartyNo( m_CurrentPartyVO.party_no );
		PartyVO	nextVO	=PartyListVO.GetPrevPartyVO( currentVO );
		
		m_CurrentPartyVO.Copy( nextVO );
		m_CurrentPartyVO.SetReference();
		
		m_PartyCharaGroupCtrl.SetSlide(m_CurrentPartyVO , PartyCharaGroupCtrl.SLIDE_MODE.RIGHT_OUT );

		SA.m_SoundManagerCtrl.PlayCommonSE( 9 );
		
		ModeChange( MODE.PARTY_GROUP_SLIDE_LOOP );

		StopVoice();
	}
	
	/// <summary>
	/// OnFlickLeftButtonCallback
	/// </summary>
	public void OnFlickLeftButtonCallback()
	{
		SA.m_CommonCanvasCtrl.SetActiveTouchMask( true );
		
		PartyVO	currentVO	= PartyListVO.GetPartyVoByPartyNo( m_CurrentPartyVO.party_no );
		PartyVO nextVO	=PartyListVO.GetNextPartyVO( currentVO );
		
		m_CurrentPartyVO.Copy( nextVO );
		m_CurrentPartyVO.SetReference();
		
		m_PartyCharaGroupCtrl.SetSlide(m_CurrentPartyVO , PartyCharaGroupCtrl.SLIDE_MODE.LEFT_OUT );
		
		SA.m_SoundManagerCtrl.PlayCommonSE( 9 );
		
		ModeChange( MODE.PARTY_GROUP_SLIDE_LOOP );

		StopVoice();
	}

	/// <summary>
	/// Page-change callback from the group; keeps the page indicator on the working party's index.
	/// </summary>
	public void OnSetIndex()
	{
		m_PartySetCtrl.SetIndex( PartyListVO.GetPartyIndex(m_CurrentPartyVO.party_no));
	}
	/// <summary>
	/// OnSetPartyRemoveButtonCallback
	/// </summary>
	public void OnSetPartyRemoveButtonCallback()
	{
		if( m_ClickLock ) {
			return;
		}

		m_ClickLock = true;

		if( m_CurrentPartyVO.leader_chara == m_SelectPartyCharaOneCtrl.m_CharaVO ) {
			SA.m_CommonDialogCtrl.OpenRq(
				11,
				text_mast_Proxy.Get_string( "PARTY_REMOVE_DIALOG_TITLE" ),
				text_mast_Proxy.Get_string( "PARTY_REMOVE_DIALOG_CANNOT_LEADER_MESSAGE" ),
				false,
				" ",
				null,
				true,
				text_mast_Proxy.Get_string( "TEXT_CONFIRMATION" ),
				()=>
				{
					SA.m_CommonDialogCtrl.CloseRq();
					m_ClickLock	= false;
				},
				false,
				" ",
				null,
				false,
				true
			);
			
			return;
		}
		
		if( m_SelectPartyCharaOneCtrl.m_CharaVO == null ) {
				SA.m_CommonDialogCtrl.OpenRq(
					11,
					text_mast_Proxy.Get_string( "PARTY_REMOVE_DIALOG_TITLE" ),
					text_mast_Proxy.Get_string( "PARTY_REMOVE_DIALOG_ALREADY_MESSAGE" ),
					false,
					" ",
					null,
					true,
					text_mast_Proxy.Get_string( "TEXT_CONFIRMATION" ),
					()=>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						m_ClickLock	= false;
					},
					false,
					" ",
					null,
					false,
					true
				);
			return;
		}

		if( m_SelectPartyCharaOneCtrl.m_Index == 1 ) {
			m_CurrentPartyVO.sub1_chara_id			= null;
			m_CurrentPartyVO.sub1_chara_group_id	= null;
			m_CurrentPartyVO.sub1_chara				= null;
		}
		
		if( m_SelectPartyCharaOneCtrl.m_Index == 2 ) {
			m_CurrentPartyVO.sub2_chara_id			= null;
			m_CurrentPartyVO.sub2_chara_group_id	= null;
			m_CurrentPartyVO.sub2_chara				= null;
		}

		UpdatePrivateParty();
		
		ModeChange( MODE.PARTY_SET_PARTY_API_INIT );
	}

	/// <summary>
	/// Returns true only when the working party was changed and a SetParty request was queued.
	/// Every false return leaves m_ClickLock set; the dialog's OK then clears it directly or
	/// through CLICK_INIT.
	/// </summary>
	public bool OnSetPartyCallback()
	{
		if( m_ClickLock ) {
			return false;
		}
		
		m_ClickLock = true;

		// Becomes the retry target only until PARTY_SET_PARTY_API_INIT overwrites it with its own
		// mode.
		m_RecoverMode	= MODE.CLICK_INIT;
		
		if( m_PartyIconCtrl == null ) {
			SA.m_CommonDialogCtrl.OpenRq(
				11,
				text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_TITLE" ),
				text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_NOT_SELECTED_MESSAGE" ),
				false,
				" ",
				null,
				true,
				text_mast_Proxy.Get_string( "TEXT_OK" ),
				()=>
				{
					SA.m_SoundManagerCtrl.PlayCommonSE(0);
					SA.m_CommonDialogCtrl.CloseRq();
					m_ClickLock	= false;
				},
				false,
				" ",
				null,
				false,
				true
			);
			return false;
		}

		// Refuses a character whose origin matches another party member's. It skips characters not
		// in the party, the picked character itself, characters with a different origin, and any
		// that share an origin with the slot being replaced, since that one is leaving.
		CharaVO	setCharaVO	= null;
		for( int i=0 ; i<SVO.chara_list.chara.Count ; ++i ) {
			setCharaVO	= SVO.chara_list.chara[i];

			if( m_CurrentPartyVO.GetByID( setCharaVO.chara_id ) == null ) {
				continue;
			}

			if( setCharaVO.chara_id == m_PartyIconCtrl.CharaVO.chara_id ) {
				continue;
			}
			
			if( ! setCharaVO.IsSameOriginCharaId( m_PartyIconCtrl.CharaVO ) ) { // 違うオリジンキャラなら飛ばす
				continue;
			}

			if( setCharaVO.IsSameOriginCharaId( m_SelectPartyCharaOneCtrl.m_CharaVO ) ) {
				continue;
			}

			ShowSelectedSameOriginChara();

			return false;
		}

		// Records which slot, if any, already holds the picked character, using reference equality
		// on CharaVO, before any field is rewritten.
		bool isChara				= false;
		bool isLeader				= false;
		bool isSub1					= false;
		bool isSub2					= false;
		if( m_CurrentPartyVO.leader_chara == m_PartyIconCtrl.CharaVO ) {
			isLeader	= true;
			isChara		= true;
		}
		if( m_CurrentPartyVO.sub1_chara == m_PartyIconCtrl.CharaVO ) {
			isSub1		= true;
			isChara		= true;
		}
		if( m_CurrentPartyVO.sub2_chara == m_PartyIconCtrl.CharaVO ) {
			isSub2		= true;
			isChara		= true;
		}
		
		// Leader slot: a character already in a sub slot swaps places with the old leader.
		// Example: leader A, sub1 B, picking B for the leader sets sub1 to A and the leader to B.
		if( m_SelectPartyCharaOneCtrl.m_Index == 0 ) { // Reader
			if( m_CurrentPartyVO.leader_chara == m_PartyIconCtrl.CharaVO ) {
				SA.m_CommonDialogCtrl.OpenRq(
					11,
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_TITLE" ),
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_ALREADY_INCLUDED_MESSAGE" ),
					false,
					" ",
					null,
					true,
					text_mast_Proxy.Get_string("TEXT_OK"),
					()=>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						SA.m_CommonDialogCtrl.CloseRq();
						m_ClickLock	= false;
					},
					false,
					" ",
					null,
					false,
					true
				);
				return false;
			}

			if( isChara ) {
				if( isSub1 ) {
					m_CurrentPartyVO.sub1_chara_id			= m_CurrentPartyVO.leader_chara_id       ;
					m_CurrentPartyVO.sub1_chara_group_id	= m_CurrentPartyVO.leader_chara_group_id ;
				}
				if( isSub2 ) {
					m_CurrentPartyVO.sub2_chara_id			= m_CurrentPartyVO.leader_chara_id       ;
					m_CurrentPartyVO.sub2_chara_group_id	= m_CurrentPartyVO.leader_chara_group_id ;
				}
			}

			m_CurrentPartyVO.leader_chara_id		= m_PartyIconCtrl.CharaVO.chara_id        ;
			m_CurrentPartyVO.leader_chara_group_id	= m_PartyIconCtrl.CharaVO.chara_group_id  ;
		}
		
		// Sub1 slot: the leader may move here only if sub1 is filled, so the leader slot gets
		// sub1's character and is never left empty; a character in sub2 trades places with sub1.
		if( m_SelectPartyCharaOneCtrl.m_Index == 1 ) { // Sub1
			if( m_CurrentPartyVO.sub1_chara == m_PartyIconCtrl.CharaVO ) {
				SA.m_CommonDialogCtrl.OpenRq(
					11,
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_TITLE" ),
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_ALREADY_INCLUDED_MESSAGE" ),
					false,
					" ",
					null,
					true,
					text_mast_Proxy.Get_string("TEXT_OK"),
					()=>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						SA.m_CommonDialogCtrl.CloseRq();
						m_ClickLock	= false;
					},
					false,
					" ",
					null,
					false,
					true
				);

				return false;
			}

			if( isChara && isLeader && m_CurrentPartyVO.sub1_chara == null ) {
				SA.m_CommonDialogCtrl.OpenRq(
					11,
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_TITLE" ),
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_CANNOT_READER_SUB_MESSAGE" ),
					false,
					" ",
					null,
					true,
					text_mast_Proxy.Get_string("TEXT_OK"),
					()=>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						SA.m_CommonDialogCtrl.CloseRq();
						m_ClickLock	= false;
					},
					false,
					" ",
					null,
					false,
					true
				);
				return false;
			}
			
			if( isChara ) {
				if( isLeader ) {
					m_CurrentPartyVO.leader_chara_id		= m_CurrentPartyVO.sub1_chara_id       ;
					m_CurrentPartyVO.leader_chara_group_id	= m_CurrentPartyVO.sub1_chara_group_id ;
				}
				if( isSub2 ) {
					m_CurrentPartyVO.sub2_chara_id			= m_CurrentPartyVO.sub1_chara_id    ;
					m_CurrentPartyVO.sub2_chara_group_id	= m_CurrentPartyVO.sub1_chara_group_id    ;
				}
			}

			// Only the id and group id fields are written; the leader_chara and sub*_chara fields
			// compared above are not touched until UpdatePrivateParty calls SetReference.
			m_CurrentPartyVO.sub1_chara_id			= m_PartyIconCtrl.CharaVO.chara_id        ;
			m_CurrentPartyVO.sub1_chara_group_id	= m_PartyIconCtrl.CharaVO.chara_group_id  ;
		}
		
		// Sub2 slot: same rules as sub1, with sub2 as the target.
		if( m_SelectPartyCharaOneCtrl.m_Index == 2 ) { // Sub2
			if( m_CurrentPartyVO.sub2_chara == m_PartyIconCtrl.CharaVO ) {
				SA.m_CommonDialogCtrl.OpenRq(
					11,
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_TITLE" ),
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_ALREADY_INCLUDED_MESSAGE" ),
					false,
					" ",
					null,
					true,
					text_mast_Proxy.Get_string("TEXT_OK"),
					()=>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						SA.m_CommonDialogCtrl.CloseRq();
						m_ClickLock	= false;

					},
					false,
					" ",
					null,
					false,
					true
				);
				return false;
			}

			if( isChara && isLeader && m_CurrentPartyVO.sub2_chara == null ) {
				SA.m_CommonDialogCtrl.OpenRq(
					11,
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_TITLE" ),
					text_mast_Proxy.Get_string( "PARTY_CHANGE_DIALOG_CANNOT_READER_SUB_MESSAGE" ),
					false,
					" ",
					null,
					true,
					text_mast_Proxy.Get_string("TEXT_OK"),
					()=>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						SA.m_CommonDialogCtrl.CloseRq();
						m_ClickLock	= false;
					},
					false,
					" ",
					null,
					false,
					true
				);
				return false;
			}

			if( isChara ) {
				if( isLeader ) {
					m_CurrentPartyVO.leader_chara_id		= m_CurrentPartyVO.sub2_chara_id       ;
					m_CurrentPartyVO.leader_chara_group_id	= m_CurrentPartyVO.sub2_chara_group_id ;
				}
				if( isSub1 ) {
					m_CurrentPartyVO.sub1_chara_id			= m_CurrentPartyVO.sub2_chara_id       ;
					m_CurrentPartyVO.sub1_chara_group_id	= m_CurrentPartyVO.sub2_chara_group_id ;
				}
			}

			m_CurrentPartyVO.sub2_chara_id			= m_PartyIconCtrl.CharaVO.chara_id        ;
			m_CurrentPartyVO.sub2_chara_group_id	= m_PartyIconCtrl.CharaVO.chara_group_id  ;
		}

		UpdatePrivateParty();
		
		ModeChange( MODE.PARTY_SET_PARTY_API_INIT );
		return true;
	}

    /// <summary>
    /// Called by name through Invoke in ADD_CHARA_FADE_IN_LOOP.
    /// </summary>
    void PlayVoice()
    {
        SA.m_SoundManagerCtrl.PlayVoice( VOICE_PLAY_KEY , 1.0f , 1.0f );
    }

    /// <summary>
    /// Stops the party voice cue only when some voice is playing.
    /// </summary>
    void StopVoice()
    {
		if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
		{
			SA.m_SoundManagerCtrl.StopVoice(VOICE_PLAY_KEY);
		}
	}

	private void UpdatePrivateParty()
	{
		m_CurrentPartyVO.SetReference();
	}

	/// <summary>
	/// Moves to ERROR_DIALOG_LOOP, which has no case, so the machine idles while a dialog is up.
	/// The duplicate-party response closes the loading overlay and shows the same-origin dialog,
	/// which returns to CLICK_INIT. Any other code opens the API error dialog, whose callback
	/// resends the request stored in m_RecoverMode.
	/// </summary>
	private void HandleError( string a_strResponceCode )
	{
		ModeChange( MODE.ERROR_DIALOG_LOOP );

		if( a_strResponceCode == "errors.party.duplicate" ) {
			SA.m_APILoadingCtrl.CloseRq();
			ShowSelectedSameOriginChara();
			return;
		}
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(
			a_strResponceCode,
			(APIErrorDialogCtrl.ERROR_TYPE a_type)=>
			{
				ModeChange(m_RecoverMode);
			}
		);
	}

	private void OnPageChange()
	{
		if( m_CurrentPartyVO == null ) {
			return;
		}
		
		m_PartySetCtrl.SetIndex( PartyListVO.GetPartyIndex(m_CurrentPartyVO.party_no));
	}

	/// <summary>
	/// With an empty leader, the menu opens only after the warning. While the group is visible and
	/// the party differs from the snapshot, it is saved with SetDefault first, and on success the
	/// snapshot is refreshed so later comparisons use the saved state. Otherwise the menu opens at
	/// once.
	/// </summary>
	private void CallbackCommonMenu()
	{
		if (IsEmptyReaderInParty())
		{
			ShowEmptyLeaderInPartyDialog(()=>
				{
					// ヘッダー：共通メニュー
					SA.m_CommonMenuCtrl.OpenRq();
				});
			return;
		}

		if (m_PartyCharaGroupCtrl.gameObject.activeSelf && IsChangedParty()) {
			SA.m_APILoadingCtrl.OpenRq();
			PartyProxy.SetDefault(
				m_CurrentPartyVO, 
				() => {
					SA.m_APILoadingCtrl.CloseRq();
					// ヘッダー：共通メニュー
					SA.m_CommonMenuCtrl.OpenRq();

					if (m_OriginPartyVO == null)
					{
						m_OriginPartyVO = new PartyVO();
					}
					m_OriginPartyVO.Copy(m_CurrentPartyVO);

				},
				() => {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(PartyProxy.m_SetDefault.GetErrorCode());
				}
			);
		}
		else {
			// ヘッダー：共通メニュー
			SA.m_CommonMenuCtrl.OpenRq();
		}
		
	}

	/// <summary>
	/// Compares the party number and the three slot ids; C# string != compares values, so a copied
	/// id equal to the original counts as unchanged.
	/// </summary>
	private bool IsChangedParty()
	{
		if (m_OriginPartyVO.party_no != m_CurrentPartyVO.party_no)
		{
			return true;
		}
		if (m_OriginPartyVO.leader_chara_id != m_CurrentPartyVO.leader_chara_id)
		{
			return true;
		}
		if (m_OriginPartyVO.sub1_chara_id != m_CurrentPartyVO.sub1_chara_id)
		{
			return true;
		}
		if (m_OriginPartyVO.sub2_chara_id != m_CurrentPartyVO.sub2_chara_id)
		{
			return true;
		}
		return false;
	}

	private bool IsEmptyParty()
	{
		if (m_CurrentPartyVO.leader_chara != null ) {
			return false;
		}
		if (m_CurrentPartyVO.sub1_chara != null) {
			return false;
		}
		if (m_CurrentPartyVO.sub2_chara != null) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks the resolved leader character, not its id.
	/// </summary>
	private bool IsEmptyReaderInParty()
	{
		return (m_CurrentPartyVO.leader_chara == null);
	}

	/// <summary>
	/// Its OK button sets CLICK_INIT, which unlocks input after a refused pick or a duplicate-party
	/// error.
	/// </summary>
	private void ShowSelectedSameOriginChara()
	{
		SA.m_CommonDialogCtrl.OpenRq(
			11,
			string.Empty,
			text_mast_Proxy.Get_string("PARTY_CHANGE_DIALOG_CANNOT_SAME_ORIGIN_CHARA"),
			false,
			string.Empty,
			null,
			true,
			text_mast_Proxy.Get_string("TEXT_OK"),
			() =>
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				ModeChange(MODE.CLICK_INIT);
			},
			false,
			string.Empty,
			null,
			false,
			true
		);
	}

	/// <summary>
	/// The callback runs after CLICK_INIT is set, so any mode change it makes replaces CLICK_INIT.
	/// </summary>
	private void ShowEmptyLeaderInPartyDialog(System.Action callback)
	{
		SA.m_CommonDialogCtrl.OpenRq(
			11,
			string.Empty,
			text_mast_Proxy.Get_string("QUEST_CANNOT_START_EMPTY_LEADER_MESSAGE"),
			false,
			string.Empty,
			null,
			true,
			text_mast_Proxy.Get_string("TEXT_OK"),
			() =>
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				ModeChange(MODE.CLICK_INIT);

				if (callback != null)
				{
					callback();
				}
			},
			false,
			string.Empty,
			null,
			false,
			true
			);
	}
}
