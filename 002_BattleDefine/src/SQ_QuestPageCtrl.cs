/*
 * Holds the shared state for a partial MonoBehaviour quest page: a static Instance, the current
 * MODE, return-button and jump-state codes, the selected part, chapter, quest and helper, and the
 * coop matching and Photon reconnect flags. Start calls Run and then logs a page-start event.
 * OnDestroy clears Instance, resets the quest list and turns the header buttons back on. Unless a
 * coop battle has started, it also disconnects Photon and drops the coop party, then logs a
 * matching result. ModeChange keeps the local mode and SQManager's mode name in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public partial class SQ_QuestPageCtrl : MonoBehaviour
{
	public static SQ_QuestPageCtrl Instance { get; private set; }

	/// <summary>
	/// Input is blocked while m_ClickLock is set or an owner change is running; m_ClickLock starts
	/// true, so clicks stay locked until other code clears it.
	/// </summary>
	bool ClickLock { get { return m_ClickLock || m_RunOwnerChange ; }}
	private bool m_ClickLock = true;

	[SerializeField]
	public MODE m_Mode;

	private MODE m_PhotonAfterMode;	//フォトンから復帰後に開きたいモード

	private MODE m_AfterCloseMode;

	private MODE m_RecoverMode;

	const string VOICE_KEY = "quest_page";

	/// <summary>
	/// Codes stored in m_ReturnButtonMode that choose what the return button does; they run from 0
	/// to 9, and 0 (my page) is the default.
	/// </summary>
	public const int RETURN_BUTTON_MODE_MY_PAGE = 0;
	public const int RETURN_BUTTON_MODE_CHAPTER_LIST = 1;
	public const int RETURN_BUTTON_MODE_HELPER_SELECT = 2;
	public const int RETURN_BUTTON_MODE_QUEST_LIST = 3;
	public const int RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST = 4;
	public const int RETURN_BUTTON_MODE_CLOSE_HELP_VIEW = 5;
	public const int RETURN_BUTTON_MODE_PART_LIST = 6;
	public const int RETURN_BUTTON_MODE_CLOSE_CHARA_LIST = 7;
	public const int RETURN_BUTTON_MODE_CLOSE_CONTINUAL_BATTLE_ROOM_PARTY = 8;
	public const int RETURN_BUTTON_MODE_CLOSE_CONTINUAL_BATTLE_ROOM_CHARA_LIST = 9;

	/// <summary>
	/// Codes for the screen the page was jumped to from; 0 means there was no jump.
	/// </summary>
	public const int JUMP_STATE_NONE = 0;
	public const int JUMP_STATE_FROM_PARTY = 1;
	public const int JUMP_STATE_FROM_SHOP = 2;
	public const int JUMP_STATE_FROM_EXCHANGE = 3;
	public const int JUMP_STATE_FROM_MISSION = 4;
	public const int JUMP_STATE_FROM_GACHA = 5;
	public const int JUMP_STATE_FROM_CHARA_INFO = 6;

	string m_SelectChapterType = "N";

	Dictionary<string, string> m_EventInfoWebViewUrl = new Dictionary<string, string>();		// 閲覧したイベントIDとWEBビューに表示しているURLの辞書

	List<string> m_ViewedEventIds = new List<string>();	// 閲覧したイベントID

	QuestOpenCoopCheckCtrl m_OpenCoopCheckCtrl = new QuestOpenCoopCheckCtrl();

	// *Coop用
	[SerializeField][Space(5)][Header("以下はCoop用")]
	private string m_SelectRoomName = string.Empty;

	bool m_IsJoinRoomToOtherMutualFollow = true;
	public CoopForceSortieCountDownInfo	m_CoopForceSortieCountDownInfo
																				= new CoopForceSortieCountDownInfo() ;  
	/// <summary>
	/// Starts with three zero entries, so indexes 0 to 2 are valid before anything is added.
	/// </summary>
	List<int>	m_CoopPartyPhaseList = new List<int>(){ 0, 0, 0 };

	private COOP_SORTIE m_CoopSortie;

	[SerializeField]
	private int m_ReturnButtonMode = RETURN_BUTTON_MODE_MY_PAGE;	// 初期はマイページ戻る

	[SerializeField]
	private Transform m_BGLayer;

	[SerializeField]
	private Transform m_HeaderLayer;
	[SerializeField]
	private Transform m_DialogLayer;
	[SerializeField]
	private Transform m_RadioChatRoot;

	[SerializeField]
	private QuestPartListCtrl m_QuestPartListCtrl;

	[SerializeField]
	private QuestChapterListCtrl m_QuestChapterListCtrl;

	[SerializeField]
	private QuestCategoryButtonListCtrl m_QuestCategoryButtonListCtrl;

	[SerializeField]
	private QuestListCtrl m_QuestListCtrl;

	[SerializeField]
	private QuestPartyGroupCtrl m_QuestPartyGroupCtrl;

	[SerializeField]
	private QuestHelperListCtrl m_QuestHelperListCtrl;

	[SerializeField]
	private QuestHelperTabCtrl m_QuestHelperTabCtrl;

	[SerializeField]
	private QuestBoostRecoverDialogCtrl m_QuestBoostRecoverDialogCtrl;

	[SerializeField]
	private QuestEventBGCtrl m_QuestEventBGCtrl;

	[SerializeField]
	private QuestEventCommonInfoCtrl m_QuestEventCommonInfoCtrl;

	[SerializeField]
	private QuestEventCommonMenuCtrl m_QuestEventCommonMenuCtrl;

	[SerializeField]
	private QuestEventFooterMenuCtrl m_QuestEventFooterMenuCtrl;

	[SerializeField]
	private QuestEventRewardListCtrl m_QuestEventRewardListCtrl;

	[SerializeField]
	private QuestEventHelpCtrl m_QuestEventHelpCtrl;

	[SerializeField]
	private GameObject m_AlphaMask_Top;				// 	トップのアルファマスク
	[SerializeField]
	private GameObject m_AlphaMask_Bottom;			// 	ボトムのアルファマスク
	[SerializeField]
	private GameObject m_AlphaMask_BossTop;			// 	ボスが存在するエリアのアルファマスク

	[SerializeField]
	private Image m_EventBossImage;					// 	ボスの画像

	[SerializeField]
	private Image m_EventBackgroundImage;			// 	背景の画像

	[SerializeField]
	private Material m_UIHorizontalAlphaGradation;	// 	アルファグラデーション(横)

	[SerializeField]
	private CoopSortieLimitCtrl m_CoopSortieLimitCtrl;

	[SerializeField]
	private SortieHistoryDialogCtrl m_SortieHistoryDialogCtrl;

	private QuestInfoDialogCtrl		m_QuestInfoDialogCtrl;

	private GameObject m_BgGameObject;

	bool m_RunOwnerChange = false;

	int	m_CurrentDifficulty;
	float m_CurrentTime;

	int m_SelectChapterCategoryId;
	[SerializeField]
	private int m_SelectPartNo;
	public int m_SelectQuestChapterNo;
	public QuestListVO m_SelectQuestListVO;
	private QuestVO m_SelectQuestVO;

	private bool m_IsReturnedScene;

	private bool m_IsShowHelper;
	private PartyVO m_PartyVO;
	public HelperVO m_SelectHelperVO;
	private bool m_IsRightSlide;

	private bool m_NeedQuestPageReload;

	private bool m_InitializedUI;

	private bool m_OpenHelp;

	private bool m_OpenEventRewardList;

	private bool m_OpenEventBossQuest;

	private bool m_RewardAPItoQuestList;

	private int m_PreReturnButton; //一時保存用ReturnButton値

	private bool m_IsFinishedOnlyScenarioQuest;											// シナリオクエストのみ全クリかチェック

	private string m_ResetChapterID;													// リセットしたチャプターのIDを保持

	// *救助依頼履歴
	private MODE m_ChangeModeFromSortieHistoryFinished;


	//　*共闘バトルルーム関連
	PartyVO m_ContinualBattleRoomPartyVO;

	private MODE m_ChangeModeFromContinualBattleRoomPartyClose;

	ContinualBattleRoomVO.PARTY_INDEX m_ChangePartyCharaIndex;							// 置き換え対象のパーティキャラのインデックス

	bool m_IsFinishedContinualBattleRoomUnlock;

	// *共闘バトルルーム検索用　--------------
	List<string> m_SearchRoomNames;

	// *共闘ボスクエスト　--------------------
	[SerializeField]
	private long m_CoopRoomNo;															// 共闘ボスクエストのルーム番号

	// *並び替え画面
	[SerializeField]
	private Transform m_SortableCharaListTransform;										// 並び替え画面の差し込みTransform
	private SortableCharaListCtrl m_SortableCharaListCtrl;								// 並び替え画面の差し込みCtrl
	private CharaSortDialogCtrl m_CharaSortDialogCtrl;									// 並び替えの操作ダイアログ

	private bool m_ChangeToUseCoopChara;

	//　*共闘メインクエストマッチング関連
	bool m_StartCoopQuest;

	public List<CoopReadyCheck> m_CoopReadyChecks;

	float m_CoopReadyTimeCount = 0.0f;

	int	m_JoinRoomRetryCount;

	long m_CoopQuestNo;

	private bool m_IsMatchingMode = false;

	private bool m_IsPhotonReConnenct;

	private MODE m_PhotonReConnectAfterMode;

	private bool m_ShowPhotonErrorDialogFlag;

	private int m_RoomJoinedMomentPlayerCount;

	// *API連携関連
	BaseProxy m_BaseProxy;

	private Dictionary<string,object>	m_JumpQuestInfo;

	private BaseDebug m_BaseDebug = new BaseDebug();

	private bool CanMoveToNormalQuestPartOneOrLater
	{
		// True only with more than one main quest entry; for example, a Count of 2 allows moving
		// to part 1 or later.
		get { return SVO.main_quests.Count > 1; }
	}

	private bool IsOpenNormalQuestPartList(int nowCategoryId)
	{
		// The normal part list opens only when later parts exist, the category id is 0 and part 0
		// is selected; with two main quests, category 0 and part 0 gives true, while part 1 gives
		// false.
		return CanMoveToNormalQuestPartOneOrLater && nowCategoryId == 0 && m_SelectPartNo == 0;
	}

	private void HadoopLogForCoop(int roomMemberNum, int result)
	{
		// Both numbers are logged as strings; OnDestroy passes result 1 when a coop battle has
		// started and 5 when the page closes during matching.
		SA.m_HadoopLogManager.Add("COOP_MATCHING_RESULT", "matching_uu_num", roomMemberNum.ToString(), "result", result.ToString());
	}

	void OnDestroy()
	{
		
		// The static reference is cleared only if it still points to this object, so a newer
		// instance stays registered.
		if (Instance == this)
		{
			Instance = null;
		}

		m_UIHorizontalAlphaGradation = null;

		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();

		QuestProxy.m_List.Reset();

		SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(true);

		// The member count is read before the coop party may be set to null below, so the log
		// still gets it; with no party it is 0.
		int memberNum = SVO.battle_coop_party != null ? SVO.battle_coop_party.PlayerNum : 0;

		if (false == m_StartCoopQuest)		// 戦闘を開始したらサーバー接続を切らない
		{
			// フォトン接続
			if (SA.m_PhotonNetworkCtrl != null && SA.m_PhotonNetworkCtrl.IsConnected() == true)
			{
				SA.m_PhotonNetworkCtrl.Disconnect(null);
			}
			// The coop party is kept when a battle has started and dropped otherwise.
			SVO.battle_coop_party = null;
		}

		RadioChatCtrl.Destroy();

		// Because of the early returns below, sortie history sprites are released only when
		// neither a coop battle started nor matching was running.
		if( m_StartCoopQuest ) 
		{
			HadoopLogForCoop( memberNum, 1 ) ;					//正規戦闘開始
			return;
		}
		if( m_IsMatchingMode == true )
		{
			HadoopLogForCoop( memberNum, 5 ) ;
			return;
		}
		if (m_SortieHistoryDialogCtrl != null)
		{
			m_SortieHistoryDialogCtrl.AllSpriteRelease();
		}
	}

	private void Awake()
	{
		m_BaseDebug.on = true;
	}

	private void Start()
	{
		// Run is called before the start event is logged.
		Run();

		SA.m_HadoopLogManager.Add("QUEST_PAGE_START");
	}

	/// <summary>
	/// SQManager用のステータス変更
	/// </summary>
	/// <param name="mode"></param>
	public void ModeChange(MODE mode)
	{
		// The mode is stored locally first, then its enum name is sent to SQManager when one
		// exists; with no manager, only the local mode changes.
		m_Mode = mode;
		if(SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	public void AfterCloseModeChange(MODE mode)
	{
		m_AfterCloseMode = mode;
	}
	public void CoopSortieChange(COOP_SORTIE coop_sortie)
	{
		m_CoopSortie = coop_sortie;
	}
}
