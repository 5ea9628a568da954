/*
 * Runs the present box screen as a per-frame state machine: Update switches on m_Mode, and each
 * step is usually an _INIT mode that starts work and a _LOOP mode that polls until that work or an
 * animation is done. Button, dialog and coroutine callbacks do not act directly; they set a new
 * mode through ModeChange, and m_ClickLock keeps them out while a step runs. The first pass loads
 * the UI, fetches the list, builds content, opens the screen and then waits for input. Receiving
 * runs the server call, tallies rewards, plays the new, rank-up and soul dialogs in turn, shows
 * the result dialog and then rebuilds the list. Selling runs the sell dialog, an optional UR
 * warning, the sale call and a result dialog, then rebuilds the sell list. When an API call fails,
 * HandleError returns to m_RecoverMode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SQ_PresentBoxCtrl : BaseSQ
{
	/// <summary>
	/// Indexes into m_RewardTypeCount, so every member before MAX is a counter slot and MAX is the
	/// array length.
	/// </summary>
	enum Priority : int
	{
		CHARA = 0,
		SKILL,
		EQUIP,
		OTHER,
		SOUL,
		/// <summary>
		/// MAX is 5 here (CHARA 0 through SOUL 4), and Awake sizes m_RewardTypeCount with it, so a
		/// new category must be added above MAX.
		/// </summary>
		MAX,
	};

	//-------------
	// 定数
	private const int CONTENTLIST_FIRST      = 0;
	/// <summary>
	/// m_ContentCreateMode holds one of these three. Only CONTENTLIST_FIRST sends
	/// CREATE_CONTENT_NODE_LOOP to UI_OPEN_INIT. RECEIVEALL and NORMAL both go to
	/// GET_PRESENT_UPDATE_INIT.
	/// </summary>
	private const int CONTENTLIST_RECEIVEALL = 1;
	private const int CONTENTLIST_NORMAL     = 2;

	private static readonly string	BGM_NAME = "bgm002001";

	//-------------
	// enum
	public enum MODE
	{
		/// <summary>
		/// Most steps pair an _INIT value, which runs once and moves on, with a _LOOP or _WAIT
		/// value that Update revisits each frame until a condition or a callback moves it on.
		/// CLOSE, RETURN_MY_PAGE and ERROR_FINISH are final; IsClose reports them.
		/// </summary>
		NONE,
		START,
		UI_CREATE_INIT,
		UI_CREATE_LOOP,
		CHECK_RECOVER_IAP_INIT,
		CHECK_RECOVER_IAP_LOOP,
		GET_PRESENT_LIST_INIT,
		GET_PRESENT_LIST_LOOP,
		GET_PRESENT_UPDATE_INIT, 
		GET_PRESENT_UPDATE_LOOP,
		GET_PRESENT_HISTORY_INIT,
		GET_PRESENT_HISTORY_LOOP,
		CREATE_CONTENT_NODE_INIT,
		CREATE_CONTENT_NODE_LOOP,		
		UI_OPEN_INIT,
		UI_OPEN_LOOP,
		INPUT_WAIT_INIT,
		INPUT_WAIT_LOOP,
		RECEIVE_PRESENT_INIT,
		RECEIVE_PRESENT_LOOP,
		RECEIVE_ALLPRESENT_INIT,
		RECEIVE_ALLPRESENT_LOOP,
		ERROR_DIALOG_LOOP,
		ITEM_REWARD_INIT,
		ITEM_REWARD_LOOP,
		ITEM_GET_RESULT_INIT,
		ITEM_GET_RESULT_LOOP,
		GET_EQUIP_DIALOG_INIT,
		GET_EQUIP_DIALOG_LOOP,
		ITEM_GET_DIALOG_INIT,
		ITEM_GET_DIALOG_LOOP,
		ITEM_GET_DIALOG_WAIT_SLIDE_IN,
		ITEM_GET_DIALOG_SLIDE_IN,
		GET_NEW_CHARA_INIT,
		NEW_CHARA_ENTRY_INIT,
		NEW_CHARA_ENTRY_OPEN,
		NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK,
		NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN,
		NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP,
		NEW_CHARA_ENTRY_LOOP,
		NEW_CHARA_ENTRY_WAIT_INIT,
		NEW_CHARA_ENTRY_WAIT_LOOP,
		GET_ALREADY_CHARA_INIT,
		GET_ALREADY_CHARA_LOOP,
		CHARA_RANK_UP_INIT,
		CHARA_RANK_UP_EVENT_INIT,
		CHARA_RANK_UP_EVENT_LOOP,
		CHARA_RANK_UP_DIALOG_LOOP,
		CHARA_SOUL_INIT,
		CHARA_SOUL_EVENT_INIT,
		CHARA_SOUL_EVENT_LOOP,
		CHARA_SOUL_DIALOG_LOOP,
		CHECK_CHARA_TYPE_INIT,
		CHECK_CHARA_TYPE_LOOP,
		CHECK_ACCESSORY_INIT,
		CHECK_ACCESSORY_LOOP,
		SHOP_LIST_API_INIT,
		SHOP_LIST_API_LOOP,
		EXTENSION_CREATE_INIT,
		EXTENSION_CREATE_LOOP,
		EXTENSION_PURCHASE_DIALOG_INIT,
		EXTENSION_PURCHASE_DIALOG_LOOP,
		EXTENSION_PURCHASE_CONFIRM_INIT,
		EXTENSION_PURCHASE_CONFIRM_LOOP,
		EXTENSION_INIT,
		EXTENSION_LOOP,
		EXTENSION_RESULT_CREATE_INIT,
		EXTENSION_RESULT_CREATE_LOOP,
		EXTENSION_RESULT_INIT,
		EXTENSION_RESULT_LOOP,
		EXTENSION_MAX_INIT,
		EXTENSION_MAX_LOOP,
		SHOP_DIALOG_INIT,
		SHOP_DIALOG_LOOP,
		SHOP_IAP_DIALOG_INIT,
		SHOP_IAP_DIALOG_LOOP,
		SHOW_RECOVER_IAP_INIT,
		SHOW_RECOVER_IAP_LOOP,
		RUN_RECOVER_IAP_INIT,
		RUN_RECOVER_IAP_LOOP,
		IAP_SYNC_INIT,
		IAP_SYNC_LOOP,
		FINISHED_RECOVER_INIT,
		FINISHED_RECOVER_LOOP,
		SORT_INIT,
		SORT_LOOP,
		SELL_SORT_INIT,
		SELL_SORT_LOOP,
		OPEN_PRESENT_RECIEVE_FILTERING_INIT,
		OPEN_PRESENT_RECIEVE_FILTERING_LOOP,
		PRESENT_RECIEVE_FILTERING_DO_FILTERING_INIT,
		PRESENT_RECIEVE_FILTERING_DO_FILTERING_LOOP,
		CLOSE_PRESENT_RECIEVE_FILTERING_INIT,
		CLOSE_PRESENT_RECIEVE_FILTERING_LOOP,
		CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_CLOSE,
		CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_CLOSE_WAIT,
		CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_OPEN,
		CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_OPEN_WAIT,
		CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_CLOSE,
		CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_CLOSE_WAIT,
		CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_OPEN,
		CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_OPEN_WAIT,
		CLOSE_SELL_LIST_TO_OPEN_RECEIVE_LIST_INIT,
		CLOSE_SELL_LIST_TO_OPEN_RECEIVE_LIST_LOOP,
		CLOSE_SELL_LIST_TO_OPEN_HISTORY_LIST_INIT,
		CLOSE_SELL_LIST_TO_OPEN_HISTORY_LIST_LOOP,
		UPDATE_PRESENT_SELL_LIST_CLOSE,
		UPDATE_PRESENT_SELL_LIST_CLOSEWAIT,
		UPDATE_PRESENT_SELL_LIST_UPDATE,
		UPDATE_PRESENT_SELL_LIST_UPDATELOOP,
		UPDATE_PRESENT_SELL_LIST_OPEN,
		UPDATE_PRESENT_SELL_LIST_OPENWAIT,
		OPEN_PRESENT_SELL_FILTERING_INIT,
		OPEN_PRESENT_SELL_FILTERING_LOOP,
		PRESENT_SELL_FILTERING_DO_FILTERING_INIT,
		PRESENT_SELL_FILTERING_DO_FILTERING_LOOP,
		CLOSE_PRESENT_SELL_FILTERING_INIT,
		CLOSE_PRESENT_SELL_FILTERING_LOOP,
		OPEN_ACCESSORY_SELL_DIALOG_INIT,
		OPEN_ACCESSORY_SELL_DIALOG_LOOP,
		CLOSE_ACCESSORY_SELL_DIALOG_INIT,
		CLOSE_ACCESSORY_SELL_DIALOG_LOOP,
		OPEN_CAUTION_UR_SELL_DIALOG_INIT,
		OPEN_CAUTION_UR_SELL_DIALOG_LOOP,
		CLOSE_CAUTION_UR_SELL_DIALOG_INIT,
		CLOSE_CAUTION_UR_SELL_DIALOG_LOOP,
		SELL_API_INIT,
		SELL_API_LOOP,
		OPEN_ACCESSORY_RESULT_SELL_DIALOG_INIT,
		OPEN_ACCESSORY_RESULT_SELL_DIALOG_LOOP,
		CLOSE_ACCESSORY_RESULT_SELL_DIALOG_INIT,
		CLOSE_ACCESSORY_RESULT_SELL_DIALOG_LOOP,
		UPDATE_PRESENT_LIST_AFTER_SALE_INIT,
		UPDATE_PRESENT_LIST_AFTER_SALE_LOOP,
		CLOSE_INIT,
		CLOSE_LOOP,
		RETURN_MY_PAGE_INIT,
		RETURN_MY_PAGE_LOOP,
		CLOSE,
		RETURN_MY_PAGE,
		ERROR_FINISH,
	};

	/// <summary>
	/// Logging helper; Awake switches it on, and the state steps log their names through it.
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Serialized so the current state shows in the inspector. Set it through ModeChange rather
	/// than directly, so that SA.m_SQManager is told of every change.
	/// </summary>
	[SerializeField]
	public SQ_PresentBoxCtrl.MODE m_Mode;

	/// <summary>
	/// Starts true, so no input is taken until INPUT_WAIT_INIT clears it. Each input callback
	/// returns early while it is set and sets it itself before starting a step, which keeps a
	/// second tap from starting a second step.
	/// </summary>
	public bool m_ClickLock = true;

	/// <summary>
	/// HandleError jumps back to this mode when the error dialog is dismissed. Each API step stores
	/// its own _INIT here before calling, so a retry reruns the request. EXTENSION_LOOP changes it
	/// on an over-limit error. EXTENSION_MAX_INIT also uses it as a marker for
	/// EXTENSION_RESULT_CREATE_LOOP to return to it.
	/// </summary>
	private MODE m_RecoverMode;//復帰帰後実行モード

	//---------------------
	// ステートデータ用
	private BaseProxy m_BaseProxy;
	/// <summary>
	/// BG parent for the shared background prefab that UI_CREATE_INIT instantiates.
	/// </summary>
	[SerializeField]
	private Transform					m_BGLayer;
	/// <summary>
	/// Parent for the filter, sell, sell-result and shop dialogs that are created at run time.
	/// </summary>
	[SerializeField]
	private Transform					m_DialogLayer;
	/// <summary>
	/// Assigned in the inspector; the main view that holds the present lists, the sell list, the
	/// page state and the reward data. Almost every state reads it, and UI_CREATE_LOOP waits while
	/// it is null.
	/// </summary>
	[SerializeField]
	private PresentBoxUICtrl			m_PresentBoxUICtrl;
	/// <summary>
	/// Reward result dialog. UI_CREATE_INIT hides it; ITEM_GET_DIALOG_INIT shows it only when the
	/// reward list is not empty.
	/// </summary>
	[SerializeField]
	private PresentResultDialogCtrl		m_PresentResultDialogCtrl;

	// プレイヤー UI Prefab
	private GameObject  m_PresentBoxUIPrefab;

	//----------------
	// PresentUI
	private bool		m_FirstCreate_List;
	/// <summary>
	/// Loaded from storage in Awake, which replaces this empty list. GET_NEW_CHARA_INIT appends ids
	/// to it and saves it again after each addition.
	/// </summary>
	private List<string> m_NewCharaIds = new List<string>();
	/// <summary>
	/// Loaded in Awake. After each receive, ITEM_REWARD_INIT merges in every accessory id from the
	/// UI's accessory list, without duplicates, and saves it.
	/// </summary>
	private List<string> m_NewAccessoryIds = new List<string>();
	/// <summary>
	/// Each of these three lists holds indexes into m_PresentBoxUICtrl.rewardList. ITEM_REWARD_INIT
	/// fills them, and they are cleared before each receive. The Load*Dialog methods read them from
	/// the back, using the m_RewardIndex cursor.
	/// </summary>
	private List<int> m_NewCharaIndexList = new List<int>();
	private List<int> m_RankUpCharaIndexList = new List<int>();
	private List<int> m_SoulCharaIndexList = new List<int>();
	private int m_ContentCreateMode = CONTENTLIST_FIRST;
	/// <summary>
	/// Set false for single receives and page moves, so the following rebuild runs without the
	/// entry animation. GET_PRESENT_UPDATE_LOOP and ITEM_GET_DIALOG_SLIDE_IN set it back to true
	/// once content is built.
	/// </summary>
	private bool m_IsContentPlayAnimaton = true;
	/// <summary>
	/// View tab to show. It starts from SVO.m_PresentBoxViewType. OpenHistoryList saves the current
	/// tab here, so CloseHistoryList can return to that tab.
	/// </summary>
	private int m_RequestView;
	/// <summary>
	/// Passed to CoRemoveReceivedContent, so removal knows whether the last receive was a bulk one.
	/// </summary>
	private bool m_IsAllReceive;
	/// <summary>
	/// Shared cursor for the three reward phases (new, rank-up, soul). Each phase resets it to 0
	/// when it hands over to the next one, and each dialog close adds one.
	/// </summary>
	private int m_RewardIndex = 0;
	/// <summary>
	/// Per-category counts of the last receive, indexed by Priority; zeroed before each receive and
	/// filled in ITEM_REWARD_INIT.
	/// </summary>
	private int[] m_RewardTypeCount;
	/// <summary>
	/// True while the reward result dialog is up. The dialog's close callback clears it, and
	/// ITEM_GET_DIALOG_LOOP waits on it.
	/// </summary>
	private bool m_IsOpenDialog;

	//----------
	// 枠拡張ダイアログ
	private int m_ExtensionType = 0;

	//--------
	// 新規巫剣通知ダイアログ
	private NewCharaEntryDialogCtrl m_NewCharaEntryDialogCtrl;
	private CharaRankUpDialogCtrl m_CharaRankUpDialogCtrl;
	private CharaSoulDialogCtrl m_CharaSoulDialogCtrl;
	/// <summary>
	/// Each flag is cleared when its Load*Dialog method starts and set by that dialog's Setup
	/// callback. The _EVENT_LOOP or _OPEN state waits on the flag before going on.
	/// </summary>
	private bool m_LoadNewCharaEntryDialogCtrl = false;
	private bool m_LoadFinishedCharaRankUpDialogCtrl = false;
	private bool m_LoadFinishedCharaSoulDialogCtrl = false;
	/// <summary>
	/// Both are set by the soul dialog's button callback: the first on the last soul item, the
	/// second on every press. CHARA_SOUL_DIALOG_LOOP clears both when it moves the cursor.
	/// </summary>
	private bool m_IsFinishSoulDialog = false;
	private bool m_NextSoulAnimRequest = false;

	//-----------
	// 課金補填
	private bool m_IsExistRecover = false;

	//----------
	// ショップ
	private ShopItemPurchaseDialogCtrl m_ShopItemPurchaseDialogCtrl;
	private ShopItemPurchaseResultDialogCtrl m_ShopItemPurchaseResultDialogCtrl;

	//===============
	// フィルタリング
	private PresentBoxFilteringDialogCtrl	m_PresentBoxFilteringDialogCtrl;
	/// <summary>
	/// True when the filter dialog was closed with the decision button and false when it was closed
	/// without one. CLOSE_PRESENT_RECIEVE_FILTERING_LOOP reads it to choose between rebuilding the
	/// list and just returning to input.
	/// </summary>
	private bool	m_DoFiltering = false;
	/// <summary>
	/// True while the sell tab is active. Back, history, filter and tab callbacks branch on it, so
	/// that they leave and restore the sell list instead of the receive list.
	/// </summary>
	private bool	m_OnSellMode = false;
	private AccessorySellDialogCtrl m_AccessorySellDialogCtrl;
	private AccessoryResultSellCtrl m_AccessoryResultSellCtrl;
	/// <summary>
	/// Set by the sell dialog's Yes button and cleared by No, by the sell button and by No on the
	/// UR warning. The close states read it to decide whether to run the sale call.
	/// </summary>
	private bool	m_IsExecutionOfSaleAPI;

	/// <summary>
	/// Header titles for the receive and sell tabs, swapped in
	/// OnSwitchReceiveSellTabButtonCallback.
	/// </summary>
	private string m_ReceiveTitleText = string.Empty;
	private string m_SellTitleText    = string.Empty;

	/// <summary>
	/// Text for the UR sell warning. OPEN_CAUTION_UR_SELL_DIALOG_INIT picks one of the three from
	/// whether the selection holds skills, equipment or both.
	/// </summary>
	private string m_SellUrCautionTextSkillEquip;
	private string m_SellUrCautionTextSkill;
	private string m_SellUrCautionTextEquip;

	//--------
	// 売却API
	private List<long> m_SellPresentIdList = new List<long>();

	/// <summary>
	/// Exposes m_IsOpenDialog. Setting it false ends the wait in ITEM_GET_DIALOG_LOOP, the same way
	/// the dialog's own close callback does.
	/// </summary>
	public bool isOpenDialog
	{
		set { m_IsOpenDialog = value; }
		get { return (m_IsOpenDialog); }
	}

	/// <summary>
	/// The sell and sell-result dialogs are loaded asynchronously. These checks let UI_CREATE_LOOP
	/// wait for them, and let the Create*Prefab methods skip a second load.
	/// </summary>
	private bool IsInstantiatedAccessorySellDialogCtrl    { get { return m_AccessorySellDialogCtrl   != null; } }
	private bool IsInstantiatedAccessoryResultSellCtrl    { get { return m_AccessoryResultSellCtrl   != null; } }

	//################################################################################

	/**
	 * @brief 全体破棄
	 */
	public override void AllDestroyGameObjectAndCtrl()
	{
		// Runs from CLOSE_LOOP and RETURN_MY_PAGE_LOOP and again from OnDestroy, so it can run
		// more than once per instance. The loading overlay is closed as well, so a teardown during
		// an API wait does not leave it open.
		MemUtil.SafeDestroy(ref m_PresentBoxUICtrl);
		MemUtil.SafeDestroy(ref m_NewCharaEntryDialogCtrl);
		MemUtil.SafeDestroy(ref m_CharaRankUpDialogCtrl);
		MemUtil.SafeDestroy(ref m_CharaSoulDialogCtrl);
		MemUtil.SafeDestroy(ref m_ShopItemPurchaseDialogCtrl);
		MemUtil.SafeDestroy(ref m_ShopItemPurchaseResultDialogCtrl);
		MemUtil.SafeDestroy(ref m_PresentBoxFilteringDialogCtrl);
		MemUtil.SafeDestroy(ref m_AccessorySellDialogCtrl);
		MemUtil.SafeDestroy(ref m_AccessoryResultSellCtrl);
		SA.m_APILoadingCtrl.CloseRq();
		base.AllDestroyGameObjectAndCtrl();
	}

	/// <summary>
	/// Unity calls this when the object is destroyed, so the dialogs created here go with the
	/// screen even when it is unloaded from outside.
	/// </summary>
	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}

	// Awake
	void Awake()
	{
		// Receive-all limit from master data, stored in a static on PresentBoxProxy before any
		// receive can happen.
		PresentBoxProxy.RECEIVE_ALL_MAX_NUM			= game_const_mast_Proxy.Get_int("PRESENT_BOX_RECEIVE_ALL_MAX_NUM");
		m_BaseDebug.on								= true;
		m_RequestView								= SVO.m_PresentBoxViewType;
		// Five slots, one per Priority member before MAX.
		m_RewardTypeCount							= new int[(int)Priority.MAX];

		m_IsOpenDialog								= false;
		m_IsAllReceive								= false;

		m_OnSellMode								= false;
		// Persisted id lists are read here, so later comparisons in GET_NEW_CHARA_INIT and
		// ITEM_REWARD_INIT see earlier sessions.
		m_NewCharaIds								= CharaProxy.LoadNewCharaIds();
		m_NewAccessoryIds							= AccessoryProxy.LoadNewAccessoryIds();

		m_IsExistRecover							= false;

		m_ReceiveTitleText							= text_mast_Proxy.Get_string("PRESENTBOX_SQTITLE_RECEIVE_TEXT");
		m_SellTitleText								= text_mast_Proxy.Get_string("PRESENTBOX_SQTITLE_SELL_TEXT");

		m_SellUrCautionTextSkillEquip				= text_mast_Proxy.Get_string("CAUTION_UR_SKILL_EQUIP_SELL_DIALOG_TEXT");
		m_SellUrCautionTextSkill					= text_mast_Proxy.Get_string("CAUTION_UR_SKILL_SELL_DIALOG_TEXT");
		m_SellUrCautionTextEquip					= text_mast_Proxy.Get_string("CAUTION_UR_EQUIP_SELL_DIALOG_TEXT");
	}

	// Start
	void Start()
	{
		// Run sets MODE.START, which Update picks up on its next frame. INPUT_WAIT_INIT pushes the
		// same back-key callback again each time it runs.
		Run();
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);
	}

	//########################################
	//制御

	/**
	 * @brief モード変更
	 * @param mode 変更するMode
	 */
	public void ModeChange(MODE mode)
	{
		// The mode name is passed on as a string, so renaming a MODE member changes what
		// SA.m_SQManager receives.
		m_Mode = mode;

		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	// 更新
	void Update()
	{
		switch (m_Mode)
		{
		// Sets up the first pass: m_ContentCreateMode FIRST makes CREATE_CONTENT_NODE_LOOP open
		// the screen rather than only refresh it. m_ClickLock stays on until INPUT_WAIT_INIT.
		case MODE.START:
			m_IsExistRecover	= false;
			m_ContentCreateMode = CONTENTLIST_FIRST;
			ModeChange(MODE.UI_CREATE_INIT);
			SA.m_CommonCanvasCtrl.SetFade2DIn();
			m_ClickLock = true;
			break;
		case MODE.UI_CREATE_INIT: 
			// The background prefab loads synchronously from Resources. The false argument keeps
			// its local layout under m_BGLayer.
			GameObject go = GameObject.Instantiate(Resources.Load("CommonUI/CommonBGPrefab")) as GameObject;
			go.transform.SetParent(m_BGLayer, false);

			m_PresentResultDialogCtrl.gameObject.SetActive(false);

			m_PresentBoxUICtrl.historyButton.SetOnPointerClickCallback(OnReceiveHistoryTabButtonCallback,text_mast_Proxy.Get_string("PRESENT_BOX_RECEIVE_HISTORY"));
			m_PresentBoxUICtrl.receivePresentCallback = OnReceivePresentButtonCallback;
			m_PresentBoxUICtrl.receiveAllButton.SetOnPointerClickCallback(OnReceiveAllButtonCallback,text_mast_Proxy.Get_string("PRESENT_RECEIVE_ALL_PAGE"));
			m_PresentBoxUICtrl.forwardPageButton.SetOnPointerClickCallback(OnForwardPageButtonCallback);
			m_PresentBoxUICtrl.backPageButton.SetOnPointerClickCallback(OnBackPageButtonCallback);
			m_PresentBoxUICtrl.m_SortButton.SetOnPointerClickCallback(OnSortListItemCallback);
			// Tab buttons 0 to 4 pass their index as the view type. OnSwitchViewTabButtonCallback
			// compares that index with m_PresentBoxUICtrl.viewType and stores it in
			// SVO.m_PresentBoxViewType.
			m_PresentBoxUICtrl.viewChangeButtons[0].SetOnPointerClickCallback(() => { OnSwitchViewTabButtonCallback(0); },text_mast_Proxy.Get_string("PRESENT_BOX_ALL"));
			m_PresentBoxUICtrl.viewChangeButtons[1].SetOnPointerClickCallback(() => { OnSwitchViewTabButtonCallback(1); },text_mast_Proxy.Get_string("PRESENT_BOX_CHARA"));
			m_PresentBoxUICtrl.viewChangeButtons[2].SetOnPointerClickCallback(() => { OnSwitchViewTabButtonCallback(2); },text_mast_Proxy.Get_string("PRESENT_BOX_SKILL"));
			m_PresentBoxUICtrl.viewChangeButtons[3].SetOnPointerClickCallback(() => { OnSwitchViewTabButtonCallback(3); },text_mast_Proxy.Get_string("PRESENT_BOX_EQUIP"));
			m_PresentBoxUICtrl.viewChangeButtons[4].SetOnPointerClickCallback(() => { OnSwitchViewTabButtonCallback(4); },text_mast_Proxy.Get_string("PRESENT_BOX_OTHER"));

			m_PresentBoxUICtrl.ReceiveTabButton.SetOnPointerClickCallback(() => { OnSwitchReceiveSellTabButtonCallback(true); });
			m_PresentBoxUICtrl.SellTabButton.SetOnPointerClickCallback(() => { OnSwitchReceiveSellTabButtonCallback(false); });

			m_PresentBoxUICtrl.filterButton.SetOnPointerClickCallback(OnFilterButtonCallback,text_mast_Proxy.Get_string("PRESENTBOX_FILTERING_TEXT"));

			// The filter dialog loads asynchronously and is hidden at once. Its close and decision
			// buttons both go through the filtering callbacks, which route by m_OnSellMode.
			ResourceUtil.LoadUIPrefab("PresentBox/PresentBoxFilteringDialogPrefab", (GameObject prefab) =>
			{
				m_PresentBoxFilteringDialogCtrl = PrefabHolder.InstantiatePrefabTo<PresentBoxFilteringDialogCtrl>(prefab, m_DialogLayer);
				m_PresentBoxFilteringDialogCtrl.SetOnCloseButtonCallback(ReceiveFilteringCloseCallback);
				m_PresentBoxFilteringDialogCtrl.SetOnDecisionButtonCallback(ReceiveFilteringDecisionCallback);
				m_PresentBoxFilteringDialogCtrl.gameObject.SetActive(false);
			});

			// Starts building the sell list. Its tab, sort and auto buttons are bound in
			// UI_CREATE_LOOP once IsPresentBoxSellListCreated reports true.
			m_PresentBoxUICtrl.CreatePresentBoxSellListController();

			m_PresentBoxUICtrl.UpdateReceiveSellTabButtonActive(true);
			m_PresentBoxUICtrl.SwitchReceiveAllAndSellButton(true);

			// 売却ダイアログ
			CreateAccessorySellDialogPrefab();
			// 売却結果ダイアログ
			CreateAccessoryResultSellPrefab();

			CreateHeader();

			ModeChange(MODE.UI_CREATE_LOOP);
			break;
			
		// Until every check passes, the mode stays here and returns before anything below runs.
		case MODE.UI_CREATE_LOOP:
			// Waits until the sell list, both sell dialogs and the filter dialog have been created; they load
			// asynchronously in UI_CREATE_INIT.
			if (m_PresentBoxUICtrl == null) { return; }
			if (m_PresentBoxUICtrl.IsPresentBoxSellListCreated() == false) { return; }
			if (IsInstantiatedAccessorySellDialogCtrl == false) { return; }
			if (IsInstantiatedAccessoryResultSellCtrl == false) { return; }
			if (m_PresentBoxFilteringDialogCtrl == null) { return; }

			// 売却リスト
			m_PresentBoxUICtrl.GetSellTabAllButton().SetOnPointerClickCallback(() =>
			{
				OnSwitchAllSkillEquipTabButtonCallback(PresentBoxSellListCtrl.TabType.All);
			});
			m_PresentBoxUICtrl.GetSellTabSkillButton().SetOnPointerClickCallback(() =>
			{
				OnSwitchAllSkillEquipTabButtonCallback(PresentBoxSellListCtrl.TabType.Skill);
			});
			m_PresentBoxUICtrl.GetSellTabEquipButton().SetOnPointerClickCallback(() =>
			{
				OnSwitchAllSkillEquipTabButtonCallback(PresentBoxSellListCtrl.TabType.Equip);
			});
			m_PresentBoxUICtrl.GetSellListSortButton().SetOnPointerClickCallback(OnClickSellListSortButtonCallback);
			// Auto-select reuses the filter decision callback, which on the sell tab applies
			// SellCheckBoxFlag directly. Auto-setting reuses the filter button callback, which on
			// the sell tab opens the sell filter dialog.
			m_PresentBoxUICtrl.GetSellListAutoSelectButton().SetOnPointerClickCallback(ReceiveFilteringDecisionCallback);
			m_PresentBoxUICtrl.GetSellListAutoSettingButton().SetOnPointerClickCallback(OnFilterButtonCallback);
			// 売却リスト選択
			m_PresentBoxUICtrl.SetOnAccessoryClickCallback(OnAccessoryClickCallback);

			// The receive list starts with the filter dialog's current receive flags.
			m_PresentBoxUICtrl.SetFiltering(m_PresentBoxFilteringDialogCtrl.ReceiveCheckBoxFlag);

			// While sound is still loading, the mode stays UI_CREATE_LOOP, so the bindings above
			// are made again on each frame until loading ends.
			if (SA.m_SoundManagerCtrl.m_IsLoading) { break; }

			ModeChange(MODE.GET_PRESENT_LIST_INIT);
			break;

		//課金補填チェック
		case MODE.CHECK_RECOVER_IAP_INIT:
			// Asks for pending purchase state. On success, a pending transaction, or a stored
			// IAP_SYNC_FLAG_KEY of 1 (the default is -1), sets m_IsExistRecover. On failure,
			// nothing is treated as pending. Both paths continue to the list fetch, and the _LOOP
			// mode only waits for those callbacks.
			SA.m_APILoadingCtrl.OpenRq();
			SakashoAPIProxy.GetInAppPurchasingStatus(new Action<Dictionary<string, object>>((Dictionary<string, object> response) =>
			{
				SA.m_APILoadingCtrl.CloseRq();
				m_IsExistRecover = SakashoAPIProxy.IsExistTransaction(response);
				if (m_IsExistRecover == false)
				{
					int syncFlag = PlayerPrefsEx.GetInt("IAP_SYNC_FLAG_KEY", -1);
					m_IsExistRecover = (syncFlag == 1) ? true : false;
				}
				ModeChange(MODE.GET_PRESENT_LIST_INIT);
			}), new Action<SakashoError>((SakashoError error) =>
			{
				SA.m_APILoadingCtrl.CloseRq();
				m_IsExistRecover = false;
 				ModeChange(MODE.GET_PRESENT_LIST_INIT);
			}));
			ModeChange(MODE.CHECK_RECOVER_IAP_LOOP);
			break;

		case MODE.CHECK_RECOVER_IAP_LOOP:
			break;

		case MODE.GET_PRESENT_LIST_INIT:

			m_BaseDebug.Log("プレゼントリスト取得");
			// Storing GET_PRESENT_LIST_INIT makes an error retry send the whole list fetch again.
			m_RecoverMode = m_Mode;
			PresentBoxProxy.GetPresentList_Call(m_PresentBoxUICtrl.presentList, -1, -1);

			ModeChange(MODE.GET_PRESENT_LIST_LOOP);
			break;

		case MODE.GET_PRESENT_LIST_LOOP:

			// STATUS_NONE means the request has not completed, so the loop waits; only
			// STATUS_ERROR counts as failure.
			if (PresentBoxProxy.m_GetPresentList.GetStatusCode() == BaseProxy.STATUS_NONE)
			{
				break;
			}

			if (PresentBoxProxy.m_GetPresentList.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				HandleError(PresentBoxProxy.m_GetPresentList.GetErrorCode());
			}
			else
			{
				// Setup order matters: Init binds this controller, and content and text are set
				// before the view tab and filter button image are applied.
				m_PresentBoxUICtrl.Init(this);
				m_PresentBoxUICtrl.SetupContent();
				// テキスト初期化
				m_PresentBoxUICtrl.SetContentsParameter();
				m_PresentBoxUICtrl.SetSelectViewChangeButton(m_RequestView);
				m_PresentBoxUICtrl.SetFilterButtonImageFirst();

				// 売却リスト生成
				// The sell list is rebuilt with new entries, so a selection left from before (a refused
				// sale) is cleared.
				m_PresentBoxUICtrl.ClearSelectItemListSellListCtrl();
				m_PresentBoxUICtrl.MakePresentBoxSellList();

				ModeChange(MODE.CREATE_CONTENT_NODE_INIT);
			}

			break;
			
		//--------------------
		// コンテンツ更新
		case MODE.GET_PRESENT_UPDATE_INIT:
			
			// No proxy call is made here. UpdateContentsRq rebuilds the content, and the loop
			// polls IsFinishContentsCreated. The loop also closes the loading overlay that the
			// page buttons opened.
			m_BaseDebug.Log("プレゼントリスト更新");
			m_RecoverMode = m_Mode;
			m_PresentBoxUICtrl.UpdateContentsRq(m_IsContentPlayAnimaton);
			m_PresentBoxUICtrl.SetScrollBarActive(true);

			ModeChange(MODE.GET_PRESENT_UPDATE_LOOP);
			break;

		case MODE.GET_PRESENT_UPDATE_LOOP:

			if (m_PresentBoxUICtrl.IsFinishContentsCreated() == false) { break; }

			SA.m_APILoadingCtrl.CloseRq();
			// true puts the receive-all button back in place of the sell button, which the sell
			// list transitions swap out.
			m_PresentBoxUICtrl.SwitchReceiveAllAndSellButton(true);
			m_IsContentPlayAnimaton = true;
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		//---------------------
		// 受取履歴一覧取得
		case MODE.GET_PRESENT_HISTORY_INIT:
			
			m_BaseDebug.Log("プレゼント受取履歴取得");
			m_RecoverMode = m_Mode;

			// History is fetched one page at a time, for the page number the view currently shows.
			PresentBoxProxy.GetReceiveHistoryList_Call(
				m_PresentBoxUICtrl.GetPageNumberOnView(),
				m_PresentBoxUICtrl.presentHistoryList);

			ModeChange(MODE.GET_PRESENT_HISTORY_LOOP);
			break;
			
		case MODE.GET_PRESENT_HISTORY_LOOP:
			if (PresentBoxProxy.m_GetReceiveHistoryList.GetStatusCode() == BaseProxy.STATUS_NONE)
			{
				break;
			}
			
			if (PresentBoxProxy.m_GetReceiveHistoryList.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				HandleError(PresentBoxProxy.m_GetReceiveHistoryList.GetErrorCode());
			}
			else
			{
				// テキスト初期化
				m_PresentBoxUICtrl.SetContentsParameter();
				ModeChange(MODE.CREATE_CONTENT_NODE_INIT);
			}
			break;

		//-------------------------
		// コンテント初期生成
		case MODE.CREATE_CONTENT_NODE_INIT:

			m_BaseDebug.Log("コンテント生成");
			// isLoadComplete is set true right after the request, and the loop only reads it, so
			// the branch on m_ContentCreateMode chooses the next step.
			m_PresentBoxUICtrl.UpdateContentsRq(m_IsContentPlayAnimaton);
			m_PresentBoxUICtrl.isLoadComplete = true;

			ModeChange(MODE.CREATE_CONTENT_NODE_LOOP);
			break;

		case MODE.CREATE_CONTENT_NODE_LOOP:

			if (m_PresentBoxUICtrl.isLoadComplete == false) { break; }

			if (m_ContentCreateMode == CONTENTLIST_FIRST)
			{
				ModeChange(MODE.UI_OPEN_INIT);
			}
			else
			{
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}
			
			break;

		//----------------------
		// 開く
		case MODE.UI_OPEN_INIT:

			// From here on the content mode is NORMAL, so later passes through
			// CREATE_CONTENT_NODE_LOOP only refresh.
			m_ContentCreateMode = CONTENTLIST_NORMAL;
			m_PresentBoxUICtrl.SwitchPresentWindow(m_RequestView);
			m_PresentBoxUICtrl.OpenRq();
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();

			SA.m_HeaderCtrl.OpenRq();
			m_PresentBoxUICtrl.LeftHistoryOpenRq();
			m_PresentBoxUICtrl.LeftOpenRq();
			m_PresentBoxUICtrl.LeftTotalCountOpenRq();
			m_PresentBoxUICtrl.RightUIOpenRq();
			m_PresentBoxUICtrl.RightPageNumUIOpenRq();
			ModeChange(MODE.UI_OPEN_LOOP);
			break;
		 
		case MODE.UI_OPEN_LOOP:

			// Input opens only after both the UI open animation and the 2D fade have finished.
			if (m_PresentBoxUICtrl.IsOpen() == false) { break; }
			if (SA.m_CommonCanvasCtrl.IsFade()) {       break; }

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		//------------------------
		// 入力待ち
		case MODE.INPUT_WAIT_INIT:
			// A pending purchase recovery takes priority over unlocking input.
			// RUN_RECOVER_IAP_INIT and both recovery dialogs clear m_IsExistRecover, so this
			// reroute does not repeat after one recovery attempt.
			if (m_IsExistRecover)
			{
				ModeChange(MODE.SHOW_RECOVER_IAP_INIT);
				break;
			}

			m_BaseDebug.Log("入力待機");
			m_ContentCreateMode = CONTENTLIST_NORMAL;
			// Input is unlocked only here, and in the few callbacks that explicitly clear the
			// lock.
			m_ClickLock         = false;

			SA.m_HeaderCtrl.SetInteractiveHeaderButtons(true);
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);

			ModeChange(MODE.INPUT_WAIT_LOOP);
			break;

		// Stays here until an input callback changes the mode.
		case MODE.INPUT_WAIT_LOOP:
			break;

		//------------------------
		// プレゼント受取
		case MODE.RECEIVE_PRESENT_INIT:

			m_BaseDebug.Log("プレゼント選択受取");
			// The ids to receive come from GetReceivePresentIds on the UI, not from the presentId
			// passed to the button callback.
			m_RecoverMode = m_Mode;
			m_IsAllReceive = false;
			m_IsContentPlayAnimaton = false;

			m_PresentBoxUICtrl.SetAllButtonImage(PresentBoxUICtrl.ButtonType.BUTTON_TYPE_OFF);
			m_PresentBoxUICtrl.isReceiveAll = false;
			PresentBoxProxy.ReceivePresent_Call(m_PresentBoxUICtrl.GetReceivePresentIds(),m_PresentBoxUICtrl);
			SA.m_APILoadingCtrl.OpenRq();

			ModeChange(MODE.RECEIVE_PRESENT_LOOP);
			break;
			
		case MODE.RECEIVE_PRESENT_LOOP:

			// This waits on m_callback_task_finish, not on the status code, so the status below is
			// read only after the callback has run.
			if (PresentBoxProxy.m_ReceivePresent.m_callback_task_finish == false) { break; }

			SA.m_APILoadingCtrl.CloseRq();
			if (PresentBoxProxy.m_ReceivePresent.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				HandleError(PresentBoxProxy.m_ReceivePresent.GetErrorCode());
			}
			else
			{
				//入手結果
				for (int i = 0; i < (int)Priority.MAX; i++)
				{
					m_RewardTypeCount[i] = 0;
				}
				m_RewardIndex = 0;
				m_NewCharaIndexList.Clear();
				m_RankUpCharaIndexList.Clear();
				m_SoulCharaIndexList.Clear();

				ModeChange(MODE.ITEM_REWARD_INIT);
			}

			break;
			
		case MODE.RECEIVE_ALLPRESENT_INIT:
			
			m_BaseDebug.Log("プレゼント一括受取");
			m_RecoverMode = m_Mode;

			m_PresentBoxUICtrl.UpdateExpireButtonInteractableFromPushReceiveAllButton(false);
			m_PresentBoxUICtrl.SetAllButtonImage(PresentBoxUICtrl.ButtonType.BUTTON_TYPE_OFF);
			m_PresentBoxUICtrl.isReceiveAll = true;
			PresentBoxProxy.ReceivePresent_Call(m_PresentBoxUICtrl.GetAllItemIds(), m_PresentBoxUICtrl);

			SA.m_APILoadingCtrl.OpenRq();
			
			m_IsAllReceive = true;

			ModeChange(MODE.RECEIVE_ALLPRESENT_LOOP);
			break;
			
		case MODE.RECEIVE_ALLPRESENT_LOOP:
			if (PresentBoxProxy.m_ReceivePresent.m_callback_task_finish == false) { break; }
			
			SA.m_APILoadingCtrl.CloseRq();
			if (PresentBoxProxy.m_ReceivePresent.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				HandleError(PresentBoxProxy.m_ReceivePresent.GetErrorCode());
			}
			else
			{
				// Keeps the page in range after a bulk receive has shrunk the list. With a maximum
				// of 3 and page 5 the page becomes 2. With a maximum of 1 and page 2, Max(0, 1)
				// makes it 1, so the page never drops below 1.
				if (m_PresentBoxUICtrl.GetPageNumberOnView() > m_PresentBoxUICtrl.GetPageNumberMaxOnView() - 1)
				{
					m_PresentBoxUICtrl.SetPageNumberOnView(Mathf.Max((m_PresentBoxUICtrl.GetPageNumberMaxOnView() - 1), 1));
				}

				// Marks the content as rebuilt after a bulk receive; CREATE_CONTENT_NODE_LOOP
				// treats it like NORMAL.
				m_ContentCreateMode = CONTENTLIST_RECEIVEALL;

				//入手結果
				for (int i = 0; i < (int)Priority.MAX; i++)
				{
					m_RewardTypeCount[i] = 0;
				}
				m_RewardIndex = 0;
				m_NewCharaIndexList.Clear();
				m_RankUpCharaIndexList.Clear();
				m_SoulCharaIndexList.Clear();
				ModeChange(MODE.ITEM_REWARD_INIT);
			}
			
			break;

		case MODE.ERROR_DIALOG_LOOP:
			break;

		//--------------------
		// 入手結果
		case MODE.ITEM_REWARD_INIT:

			// Waits for the loading overlay to close before tallying.
			if (SA.m_APILoadingCtrl.IsClose() == false) { return; }

			m_BaseDebug.Log("入手結果集計: " + m_PresentBoxUICtrl.rewardList.Count);

			// Sorts each reward into the tally and the index lists. A chara is checked for new,
			// then limit-over, then soul, and only the first match counts, so a chara that is new
			// is never queued for rank-up. A chara reward matching none of the three is neither
			// counted nor queued. Accessories count as SKILL or EQUIP from master data, and every
			// other reward type counts as OTHER.
			for (int i = 0; i < m_PresentBoxUICtrl.rewardList.Count; i++)
			{
				switch (m_PresentBoxUICtrl.rewardList[i].m_RewardType)
				{
				case RewardType.CHARA:
					CharaRewardVO charaVO = m_PresentBoxUICtrl.rewardList[i] as CharaRewardVO;
					if (charaVO.isNew)
					{
						m_RewardTypeCount[(int)Priority.CHARA]++;
						m_NewCharaIndexList.Add(i);
					}
					else if (charaVO.isLimitOver)
					{
						m_RewardTypeCount[(int)Priority.CHARA]++;
						m_RankUpCharaIndexList.Add(i);
					}
					else if(charaVO.isSoul)
					{
						m_RewardTypeCount[(int)Priority.SOUL]++;
						m_SoulCharaIndexList.Add(i);
					}
					break;
				case RewardType.ACCESSORY:
					// The accessory cast is null-checked and skipped when it fails; the chara cast
					// above is used without that check.
					AccessoryRewardVO accessoryVO = m_PresentBoxUICtrl.rewardList[i] as AccessoryRewardVO;
					if (accessoryVO != null)
					{
						accessory_mast_VO accessoryMastVo =
							accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(accessoryVO.accessory_id);
						if (accessoryMastVo.accessory_type == OutGameConst.AccessoryType_Skill)
						{
							m_RewardTypeCount[(int)Priority.SKILL]++;
						}
						if (accessoryMastVo.accessory_type == OutGameConst.AccessoryType_Equip)
						{
							m_RewardTypeCount[(int)Priority.EQUIP]++;
						}
					}
					break;
				default:
					m_RewardTypeCount[(int)Priority.OTHER]++;
					break;
				}
			}

			CharaProxy.SaveNewCharaIds(m_NewCharaIds);

			// Adds every accessory id in the UI's accessory list to the stored list once, then
			// saves it.
			for (int i = 0; i < m_PresentBoxUICtrl.accessoryList.accessory.Count; i++)
			{
				string accessoryId = m_PresentBoxUICtrl.accessoryList.accessory[i].accessory_id;
				if (m_NewAccessoryIds.Contains(accessoryId) == false)
				{
					m_NewAccessoryIds.Add(accessoryId);
				}
			}
			AccessoryProxy.SaveNewAccessoryIds(m_NewAccessoryIds);

			m_RewardIndex                = 0;

			// The reward phases run new charas, then rank-ups, then souls, each driven by
			// m_RewardIndex from 0.
			ModeChange(MODE.CHECK_CHARA_TYPE_INIT);
			break;

		case MODE.ITEM_REWARD_LOOP:
			break;
		
		// ITEM_GET_RESULT_INIT, GET_EQUIP_DIALOG_INIT and GET_EQUIP_DIALOG_LOOP each pass straight
		// through in one frame, ending at ITEM_GET_DIALOG_INIT.
		case MODE.ITEM_GET_RESULT_INIT:
			ModeChange(MODE.GET_EQUIP_DIALOG_INIT);
			break;

		// Entered from EXTENSION_PURCHASE_DIALOG_INIT when the extension type is neither equip nor
		// skill. Input reopens at once through INPUT_WAIT_INIT while the coroutine removes the
		// received rows; the coroutine's callback then starts a refresh.
		case MODE.ITEM_GET_RESULT_LOOP:

			m_PresentBoxUICtrl.rewardList.Clear();
			StartCoroutine(
				m_PresentBoxUICtrl.CoRemoveReceivedContent(m_IsAllReceive,
				() =>
				{
					ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
				}));
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.GET_EQUIP_DIALOG_INIT:
			m_BaseDebug.Log("刀装品入手結果");
			SA.m_APILoadingCtrl.CloseRq();
			ModeChange(MODE.GET_EQUIP_DIALOG_LOOP);
			break;

		case MODE.GET_EQUIP_DIALOG_LOOP:
			ModeChange(MODE.ITEM_GET_DIALOG_INIT);
			break;

		case MODE.ITEM_GET_DIALOG_INIT:

			// The result dialog opens only when rewards exist. Its close callback clears
			// m_IsOpenDialog, and ITEM_GET_DIALOG_LOOP waits for that.
			SA.m_APILoadingCtrl.CloseRq();
			m_IsOpenDialog = false;
			if (m_PresentBoxUICtrl.rewardList != null)
			{
				if (m_PresentBoxUICtrl.rewardList.Count > 0)
				{
					//シリアルコードが失敗したら消えちゃうので、情報更新する
					SA.m_HeaderCtrl.UpdateParameter();

					m_PresentResultDialogCtrl.gameObject.SetActive(true);
					m_PresentResultDialogCtrl.Init(this, m_PresentBoxUICtrl.rewardList, m_PresentBoxUICtrl.isReceiveAll, () =>
					{
						m_PresentResultDialogCtrl.CloseRq();
						m_IsOpenDialog = false;
					});
					m_PresentResultDialogCtrl.OpenRq();
					m_IsOpenDialog = true;
				}
			}
			
			ModeChange(MODE.ITEM_GET_DIALOG_LOOP);
			break;
			 
		case MODE.ITEM_GET_DIALOG_LOOP:

			// Both the flag and the dialog's own closed state must allow it before the dialog is
			// hidden.
			if (m_IsOpenDialog)                                           { return; }
			if (m_PresentResultDialogCtrl.gameObject.activeSelf && !m_PresentResultDialogCtrl.IsClose()) { return; }

			m_PresentResultDialogCtrl.gameObject.SetActive(false);
			m_IsOpenDialog = false;
			ModeChange(MODE.ITEM_GET_DIALOG_WAIT_SLIDE_IN);
			// The mode is set to WAIT_SLIDE_IN before the coroutine starts, so Update idles until
			// the callback rebuilds the content and moves on to SLIDE_IN.
			StartCoroutine(
				m_PresentBoxUICtrl.CoRemoveReceivedContent(m_IsAllReceive,
				() =>
				{
					m_RecoverMode = m_Mode;
					m_PresentBoxUICtrl.UpdateContentsRq(m_IsContentPlayAnimaton);
					ModeChange(MODE.ITEM_GET_DIALOG_SLIDE_IN);
				}));

			break;

		case MODE.ITEM_GET_DIALOG_WAIT_SLIDE_IN:
			break;

		case MODE.ITEM_GET_DIALOG_SLIDE_IN:
			if (m_PresentBoxUICtrl.IsFinishContentsCreated() == false) { break; }

			SA.m_APILoadingCtrl.CloseRq();
			m_IsContentPlayAnimaton = true;

			// A non-empty message means some presents could not be received, and their ids are in
			// fail_present_id. The first failed id decides whether the equip or the skill
			// extension flow runs. If that slot type is already at its maximum, the maximum dialog
			// is shown. Otherwise the extension offer shows the failed count. A type of 0 takes
			// the skill message.
			if (string.IsNullOrEmpty(m_PresentBoxUICtrl.message) == false)
			{
				m_IsOpenDialog = true;
				SetExtensionType();
				if((IsEquipExtension() && SVO.user_data.IsEquipExtensionMax()) ||
				   (IsSkillExtension() && SVO.user_data.IsSkillExtensionMax()))
				{
					ModeChange(MODE.EXTENSION_MAX_INIT);
				}
				else
				{
					if(IsEquipExtension())
					{
						OpenExtensionDialog(true, m_PresentBoxUICtrl.fail_present_id.Count);
					}
					else
					{
						OpenExtensionDialog(false, m_PresentBoxUICtrl.fail_present_id.Count);
					}
					ModeChange(MODE.ERROR_DIALOG_LOOP);
				}
			}
			else
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}

			break;

		case MODE.CHECK_CHARA_TYPE_INIT:
			// When a message is present, this waits for the common dialog to close before the
			// reward phases start.
			if (string.IsNullOrEmpty(m_PresentBoxUICtrl.message) == false && !SA.m_CommonDialogCtrl.IsClose()) { return; }
			m_BaseDebug.Log("MODE.CHECK_CHARA_TYPE_INIT");
			m_RewardIndex = 0;

			ModeChange(MODE.CHECK_CHARA_TYPE_LOOP);
			break;

		case MODE.CHECK_CHARA_TYPE_LOOP:
			m_BaseDebug.Log("新規巫剣ステート");

			ModeChange(MODE.GET_NEW_CHARA_INIT);

			break;

		case MODE.GET_NEW_CHARA_INIT:
			// After the last new chara, this waits for the 2D fade-out, then restarts the screen
			// BGM if it is not playing, and hands the reset cursor to the rank-up phase.
			if (m_RewardIndex >= m_NewCharaIndexList.Count)
			{
				if (SA.m_CommonCanvasCtrl.IsFade2DOut() == false) { return; }

				//このSQがひらいているときはBGMをリスタートする。
				//取得演出ダイアログなどで止まる
				if (SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME) == false)
				{
					SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, 1.0f, false);
				}

				m_BaseDebug.Log("巫剣の限界突破ステート");
				m_RewardIndex = 0;
				ModeChange(MODE.CHARA_RANK_UP_INIT);
				return;
			}

			// The id is recorded from the list front to back by m_RewardIndex, while
			// LoadNewCharaEntryDialog shows entries from the back. Over a full pass both visit
			// every entry once.
			int newIndex = m_NewCharaIndexList[m_RewardIndex];
			CharaRewardVO charaRewardVO = m_PresentBoxUICtrl.rewardList[newIndex] as CharaRewardVO;

			m_BaseDebug.Log("新規巫剣の入手");

			// Only charas not already recorded and not of normal rarity are added, and the list is
			// saved at once.
			if (!m_NewCharaIds.Contains(charaRewardVO.chara_id) && !charaRewardVO.IsNormalRarity())
			{
				m_BaseDebug.Log("新規巫剣の入手　ADV再生");
				m_NewCharaIds.Add(charaRewardVO.chara_id);
				CharaProxy.SaveNewCharaIds(m_NewCharaIds);
			}

			ModeChange(MODE.NEW_CHARA_ENTRY_INIT);
			break;

		case MODE.CHARA_RANK_UP_INIT:
			if (m_RewardIndex >= m_RankUpCharaIndexList.Count)
			{
				m_BaseDebug.Log("巫剣の巫魂化ステート");
				m_RewardIndex = 0;
				ModeChange(MODE.CHARA_SOUL_INIT);
				return;
			}
			ModeChange(MODE.CHARA_RANK_UP_EVENT_INIT);
			break;

		case MODE.CHARA_SOUL_INIT:
			if (m_RewardIndex >= m_SoulCharaIndexList.Count)
			{
				m_BaseDebug.Log("受取結果ステート");
				ModeChange(MODE.ITEM_GET_RESULT_INIT);
				return;
			}
			ModeChange(MODE.CHARA_SOUL_EVENT_INIT);
			break;


		case MODE.NEW_CHARA_ENTRY_INIT:
			m_BaseDebug.Log("新規巫剣取得参戦ダイアログ");

			// The dialog prefab is loaded on first use and then reused. The loading overlay stays
			// open until NEW_CHARA_ENTRY_OPEN sees the dialog ready.
			SA.m_APILoadingCtrl.OpenRq();
			if (m_NewCharaEntryDialogCtrl == null)
			{
				ResourceUtil.LoadUIPrefab("CommonUI/NewCharaEntryDialogPrefab", (GameObject obj) =>
				{
					m_NewCharaEntryDialogCtrl = PrefabHolder.InstantiatePrefabTo<NewCharaEntryDialogCtrl>(obj, transform);
					// サイズが変わるので Transform を親と同じ指定に変更
					m_NewCharaEntryDialogCtrl.transform.SetParent(m_PresentBoxUICtrl.transform, false);
					LoadNewCharaEntryDialog();
				});
			}
			else
			{
				LoadNewCharaEntryDialog();
			}

			ModeChange(MODE.NEW_CHARA_ENTRY_OPEN);
			break;

		case MODE.NEW_CHARA_ENTRY_OPEN:
			// Four waits must all pass: the instance exists, the special character has loaded,
			// Setup has called back, and sound loading has finished.
			if (m_NewCharaEntryDialogCtrl == null) { break; }
			if (m_NewCharaEntryDialogCtrl.IsSpecialCharacterLoadComplete() == false) { return; }
			if (m_LoadNewCharaEntryDialogCtrl == false) { break; }

			if(SA.m_SoundManagerCtrl.m_IsLoading == true)
			{
				break;
			}

			SA.m_APILoadingCtrl.CloseRq();
			ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
			break;

		// Load errors are shown one at a time. Each error dialog's close callback returns here,
		// and the entry dialog opens only once the error list is empty.
		case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK:
			if (m_NewCharaEntryDialogCtrl.GetErrorUrlList().Count > 0)
			{
				ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN);
			}
			else
			{
				m_NewCharaEntryDialogCtrl.OpenRq(true);
				ModeChange(MODE.NEW_CHARA_ENTRY_LOOP);
			}
			break;

		case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN:
			List<string> errorUrls = m_NewCharaEntryDialogCtrl.GetErrorUrlList();
			// Taking and removing the first URL shrinks the list by one per dialog, so the
			// LISTCHECK loop ends.
			string errorUrl = errorUrls[0];//次の要素
			errorUrls.RemoveAt(0);//次の要素は削除
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
			{
				ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
			}, errorUrl);
			ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP);
			break;

		case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP:
			break;

		// Waits for the entry dialog to open and then to close before the cursor moves on.
		case MODE.NEW_CHARA_ENTRY_LOOP:
			if (m_NewCharaEntryDialogCtrl.IsOpen() == false)
			{
				break;
			}

			ModeChange(MODE.NEW_CHARA_ENTRY_WAIT_INIT);
			break;

		case MODE.NEW_CHARA_ENTRY_WAIT_INIT:
			if (m_NewCharaEntryDialogCtrl.IsClose() == false)
			{
				break;
			}

			ModeChange(MODE.NEW_CHARA_ENTRY_WAIT_LOOP);
			break;

		case MODE.NEW_CHARA_ENTRY_WAIT_LOOP:
			// Closes with false on the last entry and true otherwise, the same rule the button
			// callback uses. With 3 entries and cursor 2, 2 + 1 >= 3 gives false.
			if (m_RewardIndex + 1 >= m_NewCharaIndexList.Count)
			{
				m_NewCharaEntryDialogCtrl.CloseRq(false);
			}
			else
			{
				m_NewCharaEntryDialogCtrl.CloseRq(true);
			}

			m_RewardIndex++;
			ModeChange(MODE.GET_NEW_CHARA_INIT);

			break;

		case MODE.CHARA_RANK_UP_EVENT_INIT:
			m_BaseDebug.Log("限界突破ダイアログ");

			// Loaded on first use and reused afterwards. LoadCharaRankUpDialog opens the dialog
			// from its Setup callback, so the loop waits for the load flag and for IsOpen.
			if (m_CharaRankUpDialogCtrl == null)
			{
				ResourceUtil.LoadUIPrefab("CommonUI/CharaRankUpDialogPrefab", (GameObject obj) =>
				{
					m_CharaRankUpDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaRankUpDialogCtrl>(obj, transform);
					m_CharaRankUpDialogCtrl.transform.SetParent(m_PresentBoxUICtrl.transform, false);
					LoadCharaRankUpDialog();
				});
			}
			else
			{
				LoadCharaRankUpDialog();
			}
			ModeChange(MODE.CHARA_RANK_UP_EVENT_LOOP);
			break;

		case MODE.CHARA_RANK_UP_EVENT_LOOP:
			if (m_CharaRankUpDialogCtrl == null) { return; }
			if (m_LoadFinishedCharaRankUpDialogCtrl == false) { return; }
			if (m_CharaRankUpDialogCtrl.IsOpen() == false) { return; }

			ModeChange(MODE.CHARA_RANK_UP_DIALOG_LOOP);
			break;

		case MODE.CHARA_RANK_UP_DIALOG_LOOP:
			// Each close moves the cursor one step; CHARA_RANK_UP_INIT ends the phase when the
			// list is used up.
			if (m_CharaRankUpDialogCtrl.IsClose() == false) { return; }

			m_RewardIndex++;
			ModeChange(MODE.CHARA_RANK_UP_INIT);
			break;

		case MODE.CHARA_SOUL_EVENT_INIT:
			m_BaseDebug.Log("巫魂ダイアログ");

			// One soul dialog instance is reused for every soul item. LoadCharaSoulDialog opens it
			// or refreshes it in place.
			if (m_CharaSoulDialogCtrl == null)
			{
				ResourceUtil.LoadUIPrefab("CommonUI/CharaSoulDialogPrefab", (GameObject obj) =>
				{
					m_CharaSoulDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaSoulDialogCtrl>(obj, transform);
					m_CharaSoulDialogCtrl.transform.SetParent(m_PresentBoxUICtrl.transform, false);
					LoadCharaSoulDialog();
				});
			}
			else
			{
				LoadCharaSoulDialog();
			}
			ModeChange(MODE.CHARA_SOUL_EVENT_LOOP);
			break;

		case MODE.CHARA_SOUL_EVENT_LOOP:
			if (m_CharaSoulDialogCtrl == null) { return; }
			if (m_LoadFinishedCharaSoulDialogCtrl == false) { return; }
			// The loop moves on only once the dialog reports IsUpdateItem, after the open or
			// in-place refresh has started.
			if (m_CharaSoulDialogCtrl.IsUpdateItem() == false) { return; }

			ModeChange(MODE.CHARA_SOUL_DIALOG_LOOP);
			break;

		case MODE.CHARA_SOUL_DIALOG_LOOP:
			// The button callback sets m_NextSoulAnimRequest on every press, and
			// m_IsFinishSoulDialog as well on the last item. The finish path also closes the
			// dialog. Both paths clear the flags and move the cursor.
			if (m_IsFinishSoulDialog == true)
			{
				if (m_CharaSoulDialogCtrl.IsClose() == false)
				{
					m_CharaSoulDialogCtrl.Close();
				}

				m_IsFinishSoulDialog = false;
				m_NextSoulAnimRequest = false;
				m_RewardIndex++;
				ModeChange(MODE.CHARA_SOUL_INIT);
			}
			else
			{
				if (m_NextSoulAnimRequest == false)
				{
					return;
				}
				m_IsFinishSoulDialog = false;
				m_NextSoulAnimRequest = false;
				m_RewardIndex++;
				ModeChange(MODE.CHARA_SOUL_INIT);
			}
			break;

		//------------------------
		// 枠拡張
		case MODE.SHOP_LIST_API_INIT:
			// m_BaseProxy holds whichever request is pending: the shop list here, the purchase in
			// EXTENSION_INIT, and the sync in IAP_SYNC_INIT.
			m_RecoverMode = MODE.SHOP_LIST_API_INIT;
			SA.m_APILoadingCtrl.OpenRq();
			m_BaseProxy = ShopProxy.List();
			ModeChange(MODE.SHOP_LIST_API_LOOP);
			break;

		case MODE.SHOP_LIST_API_LOOP:
			if (m_BaseProxy.m_callback_task_finish == false) { break; }

			SA.m_APILoadingCtrl.CloseRq();
			if (m_BaseProxy.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				HandleError(m_BaseProxy.GetErrorCode());
			}
			else
			{
				ModeChange(MODE.EXTENSION_CREATE_INIT);
			}
			break;

		case MODE.EXTENSION_CREATE_INIT:
			// The purchase dialog is created once, hidden, and parented to m_DialogLayer.
			// EXTENSION_CREATE_LOOP waits for the load.
			if (m_ShopItemPurchaseDialogCtrl == null)
			{
				ResourceUtil.LoadUIPrefab("Shop/ShopItemPurchaseDialogPrefab", (GameObject prefab) =>
				{
					m_ShopItemPurchaseDialogCtrl = GameObject.Instantiate<GameObject>(prefab).GetComponent<ShopItemPurchaseDialogCtrl>();
					m_ShopItemPurchaseDialogCtrl.SetActive(false);
					m_ShopItemPurchaseDialogCtrl.transform.SetParent(m_DialogLayer, false);
				});
			}
			ModeChange(MODE.EXTENSION_CREATE_LOOP);
			break;

		case MODE.EXTENSION_CREATE_LOOP:
			if (m_ShopItemPurchaseDialogCtrl == null) { break; }

			ModeChange(MODE.EXTENSION_PURCHASE_DIALOG_INIT);
			break;

		case MODE.EXTENSION_PURCHASE_DIALOG_INIT:
			// With no extension type known there is nothing to offer, so the flow goes to the step
			// that removes received content and reopens input.
			if (IsEquipExtension() == false && IsSkillExtension() == false)
			{
				ModeChange(MODE.ITEM_GET_RESULT_LOOP);
				return;
			}

			m_ShopItemPurchaseDialogCtrl.Init();
			m_ShopItemPurchaseDialogCtrl.SetActive(true);

			// 拡張対象の商品
			var extensionItem = IsEquipExtension() ? SVO.shop_item_list.GetEquipItem() : SVO.shop_item_list.GetSkillItem();
			// Every decision closes the dialog and moves to the purchase confirmation. When
			// isPurchase is false, the flow instead goes to the IAP shop, or shows the OBT shop
			// error while is_obt_progress is set.
			Action<bool> onDecideExtension = (bool isPurchase) =>
			{
				m_ShopItemPurchaseDialogCtrl.CloseRq(false);
				ModeChange(MODE.EXTENSION_PURCHASE_CONFIRM_INIT);
				if (isPurchase) { return; }

				// 通貨不足
				if (SVO.common_defines.is_obt_progress)
				{
					SA.m_CommonDialogCtrl.OpenShopOBTError(null);
					return;
				}
				ModeChange(MODE.SHOP_IAP_DIALOG_INIT);
			};
			// Cancel closes with true; EXTENSION_PURCHASE_DIALOG_LOOP then sees the dialog closed,
			// hides it and refreshes the list.
			m_ShopItemPurchaseDialogCtrl.OpenRqWithItem(extensionItem, onDecideExtension, () =>
			{
				m_ShopItemPurchaseDialogCtrl.CloseRq(true);
			}, false);

			ModeChange(MODE.EXTENSION_PURCHASE_DIALOG_LOOP);
			break;

		case MODE.EXTENSION_PURCHASE_DIALOG_LOOP:
			if (m_ShopItemPurchaseDialogCtrl.IsClose() == false) { break; }

			m_ShopItemPurchaseDialogCtrl.SetActive(false);
			ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			break;

		case MODE.EXTENSION_PURCHASE_CONFIRM_INIT:
			// Yes runs the purchase. No reopens the purchase dialog through
			// EXTENSION_PURCHASE_DIALOG_INIT, which calls Init on it again.
			ShowDialogConfirmPurchaseItem(
				m_ShopItemPurchaseDialogCtrl.GetConfirmMessage(),
				m_ShopItemPurchaseDialogCtrl.IsPurchasedGold(),
				() =>
				{
					ModeChange(MODE.EXTENSION_INIT);
				},
				() =>
				{
					ModeChange(MODE.EXTENSION_PURCHASE_DIALOG_INIT);
				});
			ModeChange(MODE.EXTENSION_PURCHASE_CONFIRM_LOOP);
			break;

		case MODE.EXTENSION_PURCHASE_CONFIRM_LOOP:
			break;

		case MODE.EXTENSION_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			if (IsEquipExtension())
			{
				// Goods id, currency and count all come from the purchase dialog's current
				// selection.
				m_BaseProxy = ShopProxy.Buy(SVO.shop_item_list.GetEquipItem().goods_id,
											m_ShopItemPurchaseDialogCtrl.GetPurchaseCurrency(),
											m_ShopItemPurchaseDialogCtrl.GetSelectedCount());
			}
			else if (IsSkillExtension())
			{
				m_BaseProxy = ShopProxy.Buy(SVO.shop_item_list.GetSkillItem().goods_id,
											m_ShopItemPurchaseDialogCtrl.GetPurchaseCurrency(),
											m_ShopItemPurchaseDialogCtrl.GetSelectedCount());
			}
			// An error retry reruns the purchase, except on an over-limit error, which is handled
			// below.
			m_RecoverMode = MODE.EXTENSION_INIT;
			ModeChange(MODE.EXTENSION_LOOP);
			break;

		case MODE.EXTENSION_LOOP:
			// Polls the status code rather than the callback flag, unlike the receive and sell
			// loops.
			if (m_BaseProxy.GetStatusCode() == BaseProxy.STATUS_NONE) { break; }

			SA.m_APILoadingCtrl.CloseRq();
			if (m_BaseProxy.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				// 購入上限の場合は購入ダイアログに戻る
				if (m_BaseProxy.GetErrorCode() == "errors.shop.overlimit")
				{
					m_RecoverMode = MODE.EXTENSION_PURCHASE_DIALOG_LOOP;
				}
				HandleError(m_BaseProxy.GetErrorCode());
			}
			else
			{
				SA.m_HeaderCtrl.UpdateParameter();
				ModeChange(MODE.EXTENSION_RESULT_CREATE_INIT);
			}
			break;

		case MODE.EXTENSION_RESULT_CREATE_INIT:
			// The result dialog is created and Init'd once, then reused for purchase results and
			// for the maximum notice.
			if (m_ShopItemPurchaseResultDialogCtrl == null)
			{
				ResourceUtil.LoadUIPrefab("Shop/ShopItemPurchaseResultDialogPrefab", (GameObject prefab) =>
				{
					m_ShopItemPurchaseResultDialogCtrl = GameObject.Instantiate<GameObject>(prefab).GetComponent<ShopItemPurchaseResultDialogCtrl>();
					m_ShopItemPurchaseResultDialogCtrl.Init();
					m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
					m_ShopItemPurchaseResultDialogCtrl.transform.SetParent(m_DialogLayer, false);
				});
			}
			ModeChange(MODE.EXTENSION_RESULT_CREATE_LOOP);
			break;

		case MODE.EXTENSION_RESULT_CREATE_LOOP:
			if (m_ShopItemPurchaseResultDialogCtrl == null) { break; }

			m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
			// m_RecoverMode is EXTENSION_MAX_INIT only when that state came here to create the
			// dialog, so this sends the flow back to it.
			if (m_RecoverMode == MODE.EXTENSION_MAX_INIT)
			{
				ModeChange(MODE.EXTENSION_MAX_INIT);
			}
			else
			{
				ModeChange(MODE.EXTENSION_RESULT_INIT);
			}
			break;

		case MODE.EXTENSION_RESULT_INIT:
			// Places the result dialog directly above the purchase dialog in m_DialogLayer's
			// order, so it draws on top.
			m_ShopItemPurchaseResultDialogCtrl.transform.SetSiblingIndex(m_ShopItemPurchaseDialogCtrl.transform.GetSiblingIndex() + 1);
			m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
			if (IsEquipExtension())
			{
				// Closing the result refreshes the purchase dialog's counts and currency, and also
				// closes the purchase dialog when the extension has reached its maximum.
				m_ShopItemPurchaseResultDialogCtrl.OpenRqWithEquipExtension(() =>
				{
					m_ShopItemPurchaseResultDialogCtrl.CloseRq();
					m_ShopItemPurchaseDialogCtrl.UpdateAfterBuy();
					m_ShopItemPurchaseDialogCtrl.UpdateCurrency();
					if (SVO.user_data.IsEquipExtensionMax())
					{
						m_ShopItemPurchaseDialogCtrl.CloseRq(true);
					}
				});
			}
			else if (IsSkillExtension())
			{
				m_ShopItemPurchaseResultDialogCtrl.OpenRqWithSkillExtension(() =>
				{
					m_ShopItemPurchaseResultDialogCtrl.CloseRq();
					m_ShopItemPurchaseDialogCtrl.UpdateAfterBuy();
					m_ShopItemPurchaseDialogCtrl.UpdateCurrency();
					if (SVO.user_data.IsSkillExtensionMax())
					{
						m_ShopItemPurchaseDialogCtrl.CloseRq(true);
					}
				});
			}
			ModeChange(MODE.EXTENSION_RESULT_LOOP);
			break;

		case MODE.EXTENSION_RESULT_LOOP:
			if (m_ShopItemPurchaseResultDialogCtrl.IsClose() == false) { break; }
			// When a maximum is reached, this also waits for the purchase dialog to finish closing
			// before returning to the purchase loop.
			if ((SVO.user_data.IsEquipExtensionMax() || SVO.user_data.IsSkillExtensionMax()) &&
				m_ShopItemPurchaseDialogCtrl.IsClose() == false)
			{
				break;
			}

			m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
			ModeChange(MODE.EXTENSION_PURCHASE_DIALOG_LOOP);
			break;

		case MODE.EXTENSION_MAX_INIT:
			// If the result dialog does not exist yet, it is created first, and m_RecoverMode
			// marks that creation should come back here.
			if (m_ShopItemPurchaseResultDialogCtrl == null)
			{
				m_RecoverMode = m_Mode;
				ModeChange(MODE.EXTENSION_RESULT_CREATE_INIT);
				break;
			}

			// Uses the equip maximum unless the failed present was a skill.
			int maxAccessoryCount = SVO.user_data.max_equ_accessory_cnt;
			if (IsSkillExtension())
			{
				maxAccessoryCount = SVO.user_data.max_skl_accessory_cnt;
			}
			m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
			m_ShopItemPurchaseResultDialogCtrl.OpenRqWithDisableExtension(maxAccessoryCount, () =>
			{
				m_ShopItemPurchaseResultDialogCtrl.CloseRq();
			});
			ModeChange(MODE.EXTENSION_MAX_LOOP);
			break;

		case MODE.EXTENSION_MAX_LOOP:
			if (m_ShopItemPurchaseResultDialogCtrl.IsClose() == false) { break; }

			m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
			// Goes to INPUT_WAIT_LOOP rather than INIT, so the lock is left as it is while the
			// coroutine removes received rows and then starts a refresh.
			ModeChange(MODE.INPUT_WAIT_LOOP);
			StartCoroutine(
				m_PresentBoxUICtrl.CoRemoveReceivedContent(m_IsAllReceive,
				() =>
				{
					ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
				}));
			break;

		//------------------------
		// ショップ
		case MODE.SHOP_DIALOG_INIT:
			// The same cancel action serves the No button and the back key, so both close the
			// dialog and refresh the list.
			Action cancel =
			() =>
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			};

			SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
										 text_mast_Proxy.Get_string("PRESENT_NOT_ENOUGH_GOLD_HEAD"),
										 text_mast_Proxy.Get_string("PRESENT_NOT_ENOUGH_GOLD_MESSAGE"),
										 true, text_mast_Proxy.Get_string("TEXT_NO"),
										 () =>
										 {
											 cancel.Invoke();
										 }, false, " ", () =>
										 {
										 },
										 true,
										 text_mast_Proxy.Get_string("TEXT_YES"),
										 () =>
										 {
											 SA.m_CommonDialogCtrl.CloseRq();
											 SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
											 ModeChange(MODE.SHOP_IAP_DIALOG_INIT);
										 }, true);
			SA.m_SoundManagerCtrl.PlayCommonSE(10);
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(cancel);
			ModeChange(MODE.SHOP_DIALOG_LOOP);
			break;

		case MODE.SHOP_DIALOG_LOOP:
			break;

		case MODE.SHOP_IAP_DIALOG_INIT:
			// The IAP shop loads as an additive sequence. Its close callback returns this screen
			// to a refresh, and SHOP_IAP_DIALOG_LOOP waits until then.
			OpenIapList();
			ModeChange(MODE.SHOP_IAP_DIALOG_LOOP);
			break;

		case MODE.SHOP_IAP_DIALOG_LOOP:
			break;

		//------------------------
		//課金補填実施
		case MODE.SHOW_RECOVER_IAP_INIT:
			// The notice's close button sets RUN_RECOVER_IAP_INIT through the nextMode argument.
			ShowDialogWithRecover(MODE.RUN_RECOVER_IAP_INIT);
			ModeChange(MODE.SHOW_RECOVER_IAP_LOOP);
			break;

		case MODE.SHOW_RECOVER_IAP_LOOP:
			break;

		case MODE.RUN_RECOVER_IAP_INIT:
			// Cleared first, so INPUT_WAIT_INIT does not reroute to recovery again after this
			// attempt. A product id in the response is saved for the sync step; a failure shows
			// the failed-recovery dialog.
			m_IsExistRecover = false;
			SA.m_APILoadingCtrl.OpenRq();
			SakashoAPIProxy.InAppRecover(new Action<Dictionary<string, object>>((Dictionary<string, object> response) =>
			{
				//productId取得
				string productId = SakashoAPIProxy.GetProductIdByResponseRecover(response);
				if (!string.IsNullOrEmpty(productId))
				{
					m_BaseDebug.Log(string.Format("productId:{0}", productId));
					PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", productId);
					PlayerPrefsEx.Save();
				}
				
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.IAP_SYNC_INIT);

			}), new Action<SakashoError>((SakashoError error) =>
			{
				SA.m_APILoadingCtrl.CloseRq();
				ShowDialogFailedRecovery();
			}));
			ModeChange(MODE.RUN_RECOVER_IAP_LOOP);
			break;

		case MODE.RUN_RECOVER_IAP_LOOP:
			break;

		case MODE.IAP_SYNC_INIT:
			
			SA.m_APILoadingCtrl.OpenRq();
			//productId取得
			string buyContentId = PlayerPrefsEx.GetString("IAP_BUY_CONTENT_ID_KEY",string.Empty);
			m_BaseDebug.Log(string.Format("buyContentId:{0}", buyContentId));
			if (!StringExtension.IsNullOrNullStringOrEmpty(buyContentId))
			{
				m_BaseProxy = PurchaseProxy.Sync(buyContentId);
			}
			else
			{
				m_BaseProxy = PurchaseProxy.Sync();
			}

			ModeChange(MODE.IAP_SYNC_LOOP);
			break;

		case MODE.IAP_SYNC_LOOP:
			if (m_BaseProxy.GetStatusCode() == BaseProxy.STATUS_NONE)
			{
				break;
			}
			
			SA.m_APILoadingCtrl.CloseRq();
			if (m_BaseProxy.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				ShowDialogFailedRecovery();
			}
			else
			{
				// Setting 0 clears the pending state that CHECK_RECOVER_IAP_INIT reads as 1.
				PlayerPrefsEx.SetInt("IAP_SYNC_FLAG_KEY", 0);
				PlayerPrefsEx.Save();
				ModeChange(MODE.FINISHED_RECOVER_INIT);
			}

			break;

		case MODE.FINISHED_RECOVER_INIT:
			// The success dialog's close returns to INPUT_WAIT_INIT; the header's gold display is
			// refreshed now.
			ShowDialogSuccessRecovery();
			SA.m_HeaderCtrl.UpdateGoldCoin();
			ModeChange(MODE.FINISHED_RECOVER_LOOP);
			break;

		case MODE.FINISHED_RECOVER_LOOP:
			break;

		//---------------------
		// ソート
		case MODE.SORT_INIT:

			// No request is sent here; SORT_LOOP reads the status that
			// PresentBoxProxy.m_GetPresentList already holds and refreshes the view once it is not
			// STATUS_NONE.
			ModeChange(MODE.SORT_LOOP);
			break;

		case MODE.SORT_LOOP:

			if (PresentBoxProxy.m_GetPresentList.GetStatusCode() == BaseProxy.STATUS_NONE)
			{
				break;
			}
			
			if (PresentBoxProxy.m_GetPresentList.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				HandleError(PresentBoxProxy.m_GetPresentList.GetErrorCode());
			}
			else
			{
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}
			break;

		case MODE.SELL_SORT_INIT:

			ModeChange(MODE.SELL_SORT_LOOP);
			break;

		case MODE.SELL_SORT_LOOP:
			
			break;

		//------------------
		// プレゼントフィルタリング
		case MODE.OPEN_PRESENT_RECIEVE_FILTERING_INIT:
			// The back key is pushed here and popped in the close loop, so it closes the filter
			// dialog while the dialog is up. The open loop only unlocks input; the dialog's
			// callbacks move the mode on.
			m_PresentBoxFilteringDialogCtrl.OpenRq(PresentBoxFilteringDialogCtrl.UseType.Receive);
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickBackKeyForCloseFilteringDialog);
			ModeChange(MODE.OPEN_PRESENT_RECIEVE_FILTERING_LOOP);
			break;
		
		case MODE.OPEN_PRESENT_RECIEVE_FILTERING_LOOP:
			if (m_PresentBoxFilteringDialogCtrl.IsOpen() == false)
			{
				break;
			}
			m_ClickLock = false;
			break;
		
		case MODE.CLOSE_PRESENT_RECIEVE_FILTERING_INIT:
			// Locks input during the close. The close loop pops the back key, then either rebuilds
			// with the new filter or restores the expire buttons and returns to input.
			m_ClickLock = true;
			m_PresentBoxFilteringDialogCtrl.CloseRq();
			ModeChange(MODE.CLOSE_PRESENT_RECIEVE_FILTERING_LOOP);
			break;
			
		case MODE.CLOSE_PRESENT_RECIEVE_FILTERING_LOOP:
			if (m_PresentBoxFilteringDialogCtrl.IsClose() == false)
			{
				break;
			}
			SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
			if (m_DoFiltering)
			{
				ModeChange(MODE.PRESENT_RECIEVE_FILTERING_DO_FILTERING_INIT);
			}
			else
			{
				m_ClickLock = false;
				m_PresentBoxUICtrl.UpdateExpireButtonInteractableFromPushReceiveAllButton(true);
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;
		
		case MODE.PRESENT_RECIEVE_FILTERING_DO_FILTERING_INIT:
			m_ClickLock = true;
			// Contents are disabled before the refresh, and the coroutine's callback starts the
			// refresh once that finishes.
			StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(() =>
			{
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}));
			ModeChange(MODE.PRESENT_RECIEVE_FILTERING_DO_FILTERING_LOOP);
			break;
			
		case MODE.PRESENT_RECIEVE_FILTERING_DO_FILTERING_LOOP:
			break;

		// 受取一覧から売却一覧を開く準備を開始
		case MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_CLOSE:
			// 一覧の終了コンテンツを設定し、受取アイテムリスト一覧をclose
			StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(() =>
			{
				ModeChange(MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_OPEN);
			}));
			m_PresentBoxUICtrl.RightUICloseRq();
			ModeChange(MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_CLOSE_WAIT);
			break;

		case MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_CLOSE_WAIT:
			break;

		// 受取一覧→売却一覧を開くのモード
		case MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_OPEN:
			// 売却リストを開く
			m_PresentBoxUICtrl.OpenPresentBoxSellList();
			m_PresentBoxUICtrl.UpdateSellListContent();
			m_PresentBoxUICtrl.SetScrollBarActive(false);
			ModeChange(MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_OPEN_WAIT);
			break;

		case MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_OPEN_WAIT:
			if (m_PresentBoxUICtrl.IsOpenPresentBoxSellList() == false)
			{
				break;
			}
			m_PresentBoxUICtrl.SwitchReceiveAllAndSellButton(false);

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		// 受取履歴一覧から売却準備を開始
		case MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_CLOSE:
			// 一覧の終了コンテンツを設定し、受取履歴アイテムリスト一覧をclose
			StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(() =>
			{
				ModeChange(MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_OPEN);
			}));
			m_PresentBoxUICtrl.RightUICloseRq();
			m_PresentBoxUICtrl.SwitchReceiveAllAndSellButton(false);
			ModeChange(MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_CLOSE_WAIT);
			break;

		case MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_CLOSE_WAIT:
			break;

		// 受取履歴→売却一覧を開くのモード
		case MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_OPEN:
			// CloseHistoryList restores the receive view. With m_OnSellMode true it leaves the
			// right UI closed, since the sell list takes its place.
			CloseHistoryList();
			// 売却リストを開く
			m_PresentBoxUICtrl.OpenPresentBoxSellList();
			m_PresentBoxUICtrl.ReceiveAllButtonOpenRq();
			m_PresentBoxUICtrl.UpdateSellListContent();
			m_PresentBoxUICtrl.SetAllButtonImage(PresentBoxUICtrl.ButtonType.BUTTON_TYPE_OFF);
			m_PresentBoxUICtrl.SetScrollBarActive(false);
			ModeChange(MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_OPEN_WAIT);
			break;

		case MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_OPEN_WAIT:
			if (m_PresentBoxUICtrl.IsOpenPresentBoxSellList() == false)
			{
				break;
			}

			// Waits both for the sell list and for the receive-all button, which now acts as the
			// sell button, to open.
			if (m_PresentBoxUICtrl.IsReceiveAllButtonOpen() == false)
			{
				break;
			}

			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.CLOSE_SELL_LIST_TO_OPEN_RECEIVE_LIST_INIT:
			// The selection and its count are cleared before closing, so a later sell list starts
			// empty.
			m_PresentBoxUICtrl.ClearSelectItemListSellListCtrl();
			m_PresentBoxUICtrl.UpdateSelectNumberSellListCtrl();
			m_PresentBoxUICtrl.ClosePresentBoxSellList();
			ModeChange(MODE.CLOSE_SELL_LIST_TO_OPEN_RECEIVE_LIST_LOOP);
			break;

		case MODE.CLOSE_SELL_LIST_TO_OPEN_RECEIVE_LIST_LOOP:
			if (m_PresentBoxUICtrl.IsClosePresentBoxSellList() == false)
			{
				break;
			}
			// After the sell list has closed, it is deactivated, the scroll bar and right UI come
			// back, and the receive content is refreshed.
			m_PresentBoxUICtrl.SetPresentBoxSellCtrlActive(false);
			m_PresentBoxUICtrl.SetScrollBarActive(true);
			m_PresentBoxUICtrl.RightUIOpenRq();
			ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			break;

		case MODE.CLOSE_SELL_LIST_TO_OPEN_HISTORY_LIST_INIT:
			m_PresentBoxUICtrl.ClearSelectItemListSellListCtrl();
			m_PresentBoxUICtrl.UpdateSelectNumberSellListCtrl();
			m_PresentBoxUICtrl.ClosePresentBoxSellList();
			ModeChange(MODE.CLOSE_SELL_LIST_TO_OPEN_HISTORY_LIST_LOOP);
			break;

		case MODE.CLOSE_SELL_LIST_TO_OPEN_HISTORY_LIST_LOOP:
			if (m_PresentBoxUICtrl.IsClosePresentBoxSellList() == false)
			{
				break;
			}
			m_PresentBoxUICtrl.SetPresentBoxSellCtrlActive(false);
			m_PresentBoxUICtrl.SetScrollBarActive(true);
			// After the sell list closes, this switches to the history view and fetches the
			// current history page.
			OpenHistoryList();
			ModeChange(MODE.GET_PRESENT_HISTORY_INIT);
			break;

		// 売却リスト内容更新
		case MODE.UPDATE_PRESENT_SELL_LIST_CLOSE:
			// Rebuilds the sell list in four steps: close, clear the selection, update the
			// content, reopen. Paging, sort, tab switches and the post-sale update all start here.
			m_ClickLock = true;
			m_PresentBoxUICtrl.ClosePresentBoxSellList();
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_CLOSEWAIT);
			break;

		case MODE.UPDATE_PRESENT_SELL_LIST_CLOSEWAIT:
			if (m_PresentBoxUICtrl.IsClosePresentBoxSellList() == false)
			{
				break;
			}
			m_PresentBoxUICtrl.ClearSelectItemListSellListCtrl();
			m_PresentBoxUICtrl.UpdateSelectNumberSellListCtrl();
			m_PresentBoxUICtrl.SetPresentBoxSellCtrlActive(false);
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_UPDATE);
			break;

		case MODE.UPDATE_PRESENT_SELL_LIST_UPDATE:
			m_PresentBoxUICtrl.UpdateSellListContent();
			m_PresentBoxUICtrl.SetAllButtonImage(PresentBoxUICtrl.ButtonType.BUTTON_TYPE_OFF);
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_UPDATELOOP);
			break;

		case MODE.UPDATE_PRESENT_SELL_LIST_UPDATELOOP:
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_OPEN);
			break;

		case MODE.UPDATE_PRESENT_SELL_LIST_OPEN:
			m_PresentBoxUICtrl.OpenPresentBoxSellList();
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_OPENWAIT);
			break;

		case MODE.UPDATE_PRESENT_SELL_LIST_OPENWAIT:
			if(m_PresentBoxUICtrl.IsOpenPresentBoxSellList() == false)
			{
				break;
			}
			// Closes the loading overlay the page buttons opened before input reopens.
			SA.m_APILoadingCtrl.CloseRq();
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		// 売却リスト用絞り込みダイアログ
		case MODE.OPEN_PRESENT_SELL_FILTERING_INIT:
			// The same filter dialog is reused in Sell mode; the back key is pushed and popped as
			// for the receive filter.
			m_PresentBoxFilteringDialogCtrl.OpenRq(PresentBoxFilteringDialogCtrl.UseType.Sell);
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickBackKeyForCloseFilteringDialog);
			ModeChange(MODE.OPEN_PRESENT_SELL_FILTERING_LOOP);
			break;

		case MODE.OPEN_PRESENT_SELL_FILTERING_LOOP:
			if (m_PresentBoxFilteringDialogCtrl.IsOpen() == false)
			{
				break;
			}
			m_ClickLock = false;
			break;

		case MODE.CLOSE_PRESENT_SELL_FILTERING_INIT:
			m_ClickLock = true;
			m_PresentBoxFilteringDialogCtrl.CloseRq();
			ModeChange(MODE.CLOSE_PRESENT_SELL_FILTERING_LOOP);
			break;

		case MODE.CLOSE_PRESENT_SELL_FILTERING_LOOP:
			if (m_PresentBoxFilteringDialogCtrl.IsClose() == false)
			{
				break;
			}

			// The sell filter was already applied in ReceiveFilteringDecisionCallback, so closing
			// only pops the back key and returns to input.
			SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		// 売却ダイアログ
		case MODE.OPEN_ACCESSORY_SELL_DIALOG_INIT:
			// The open loop goes on to INPUT_WAIT_INIT, which clears m_ClickLock. The dialog's Yes
			// and No callbacks check that lock, so they respond only after the dialog is fully
			// open.
			m_AccessorySellDialogCtrl.gameObject.SetActive(true);
			m_AccessorySellDialogCtrl.Make(
				m_PresentBoxUICtrl.GetSelectAccessoryData(),
				m_PresentBoxUICtrl.ExistsSkillInSelectItemList(),
				m_PresentBoxUICtrl.ExistsEquipInSelectItemList());
			m_AccessorySellDialogCtrl.OpenRq();
			ModeChange(MODE.OPEN_ACCESSORY_SELL_DIALOG_LOOP);
			break;

		case MODE.OPEN_ACCESSORY_SELL_DIALOG_LOOP:
			if (m_AccessorySellDialogCtrl.IsOpen() == false)
			{
				break;
			}
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.CLOSE_ACCESSORY_SELL_DIALOG_INIT:
			m_AccessorySellDialogCtrl.CloseRq();
			ModeChange(MODE.CLOSE_ACCESSORY_SELL_DIALOG_LOOP);
			break;

		case MODE.CLOSE_ACCESSORY_SELL_DIALOG_LOOP:
			if (m_AccessorySellDialogCtrl.IsClose() == false)
			{
				break;
			}
			m_AccessorySellDialogCtrl.gameObject.SetActive(false);

			// Yes leads to the sale, first through the UR warning when the selection holds a UR
			// item. No returns to input.
			if (m_IsExecutionOfSaleAPI)
			{
				if (m_PresentBoxUICtrl.ExistsURRarityInSelectItemList())
				{
					ModeChange(MODE.OPEN_CAUTION_UR_SELL_DIALOG_INIT);
				}
				else
				{
					ModeChange(MODE.SELL_API_INIT);
				}
			}
			else
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}

			break;

			// 売却にURが含まれているときの注意ダイアログ
		case MODE.OPEN_CAUTION_UR_SELL_DIALOG_INIT:
			bool existsSkill = m_PresentBoxUICtrl.ExistsSkillInSelectItemList();
			bool existEquip  = m_PresentBoxUICtrl.ExistsEquipInSelectItemList();

			// 表示する文章を切替え
			string messageText = m_SellUrCautionTextSkillEquip;
			// Both kinds, or neither, keep the combined text; only skills gives the skill text;
			// only equipment gives the equip text.
			if (existsSkill && !existEquip)
			{
				messageText = m_SellUrCautionTextSkill;
			}
			else if (!existsSkill && existEquip)
			{ 
				messageText = m_SellUrCautionTextEquip;
			}

			// No clears m_IsExecutionOfSaleAPI and Yes keeps it; both close the dialog, and the
			// close loop reads the flag to decide whether the sale runs.
			SA.m_CommonDialogCtrl.OpenRq(
				CommonDialogCtrl.TYPE_SMALL,
				string.Empty,
				messageText,
				true,
				text_mast_Proxy.Get_string("TEXT_NO"),
				() =>
				{
					m_IsExecutionOfSaleAPI = false;
					ModeChange(MODE.CLOSE_CAUTION_UR_SELL_DIALOG_INIT);
				},
				false, string.Empty, () =>
				{
				},
				true,
				text_mast_Proxy.Get_string("TEXT_YES"),
				() =>
				{
					SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
					ModeChange(MODE.CLOSE_CAUTION_UR_SELL_DIALOG_INIT);
				}, false);
			SA.m_CommonDialogCtrl.EnableMessageRichText(true);
			SA.m_CommonDialogCtrl.EnableOutLine(true, OutGameConst.Warning_Text_Outline_color, 3f);



			ModeChange(MODE.OPEN_CAUTION_UR_SELL_DIALOG_LOOP);
			break;

		case MODE.OPEN_CAUTION_UR_SELL_DIALOG_LOOP:
			if (SA.m_CommonDialogCtrl.IsOpen() == false)
			{
				break;
			}
			// As with the sell dialog, input reopens only after the warning is open, so its
			// buttons can act.
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.CLOSE_CAUTION_UR_SELL_DIALOG_INIT:
			SA.m_CommonDialogCtrl.CloseRq();
			ModeChange(MODE.CLOSE_CAUTION_UR_SELL_DIALOG_LOOP);
			break;

		case MODE.CLOSE_CAUTION_UR_SELL_DIALOG_LOOP:
			if (SA.m_CommonDialogCtrl.IsClose() == false)
			{
				break;
			}
			m_AccessorySellDialogCtrl.gameObject.SetActive(false);
			if (m_IsExecutionOfSaleAPI)
			{
				ModeChange(MODE.SELL_API_INIT);
			}
			else
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
			break;

		// ショップ売却処理実施
		case MODE.SELL_API_INIT:
			// m_SellPresentIdList is cleared and refilled with the current selection for each sale.
			m_SellPresentIdList.Clear();
			List<AccessoryData> accessoryData = m_PresentBoxUICtrl.GetSelectAccessoryData();
			for (int i = 0; i < accessoryData.Count; i++)
			{
				m_SellPresentIdList.Add(accessoryData[i].PresentId);
			}
			SA.m_APILoadingCtrl.OpenRq();

			PresentBoxProxy.DirectSale_Call(m_SellPresentIdList);

			ModeChange(MODE.SELL_API_LOOP);
			break;

		case MODE.SELL_API_LOOP:	
			// Waits on the callback flag. On success the copper coin header is refreshed before
			// the result dialog opens; on failure the loading overlay closes and HandleError takes
			// over.
			if (PresentBoxProxy.m_DirectSale.m_callback_task_finish == false) { break; }

			if (PresentBoxProxy.m_DirectSale.GetStatusCode() == BaseProxy.STATUS_ERROR)
			{
				SA.m_APILoadingCtrl.CloseRq();
				HandleError(PresentBoxProxy.m_DirectSale.GetErrorCode());
			}
			else
			{
				//シリアルコードで変わるので情報更新する
				SA.m_HeaderCtrl.UpdateCopperCoin();
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.OPEN_ACCESSORY_RESULT_SELL_DIALOG_INIT);
			}
			break;

		// 売却結果ダイアログ
		case MODE.OPEN_ACCESSORY_RESULT_SELL_DIALOG_INIT:
			// The result dialog is set inactive before OpenRq and Make are called with the sold
			// count and kinds.
			m_AccessoryResultSellCtrl.gameObject.SetActive(false);
			m_AccessoryResultSellCtrl.OpenRq();
			m_AccessoryResultSellCtrl.Make(
				m_PresentBoxUICtrl.GetSelectAccessoryData().Count,
				m_PresentBoxUICtrl.ExistsSkillInSelectItemList(),
				m_PresentBoxUICtrl.ExistsEquipInSelectItemList());
			ModeChange(MODE.OPEN_ACCESSORY_RESULT_SELL_DIALOG_LOOP);
			break;

		case MODE.OPEN_ACCESSORY_RESULT_SELL_DIALOG_LOOP:
			if (m_AccessoryResultSellCtrl.IsOpen() == false)
			{
				break;
			}
			ModeChange(MODE.INPUT_WAIT_INIT);
			break;

		case MODE.CLOSE_ACCESSORY_RESULT_SELL_DIALOG_INIT:
			m_AccessoryResultSellCtrl.CloseRq();
			ModeChange(MODE.CLOSE_ACCESSORY_RESULT_SELL_DIALOG_LOOP);
			break;

		case MODE.CLOSE_ACCESSORY_RESULT_SELL_DIALOG_LOOP:
			if (m_AccessoryResultSellCtrl.IsClose() == false)
			{
				break;
			}
			m_AccessoryResultSellCtrl.gameObject.SetActive(false);

			ModeChange(MODE.UPDATE_PRESENT_LIST_AFTER_SALE_INIT);
			break;

		// リスト更新
		case MODE.UPDATE_PRESENT_LIST_AFTER_SALE_INIT:
			// The mode is set before the coroutine starts, so the callback's change to
			// UPDATE_PRESENT_SELL_LIST_CLOSE wins. The callback clears the sold id list only after
			// the rows are removed.
			ModeChange(MODE.UPDATE_PRESENT_LIST_AFTER_SALE_LOOP);
			StartCoroutine(m_PresentBoxUICtrl.CoRemoveSoldContent(m_SellPresentIdList, () =>
			{
				m_SellPresentIdList.Clear();
				ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_CLOSE);
			}));
			break;

		case MODE.UPDATE_PRESENT_LIST_AFTER_SALE_LOOP:
			break;

			// 閉じる
		case MODE.CLOSE_INIT:

			// CLOSE_LOOP waits for the fade, the loading screen and the UI close before it tears
			// down and loads the PRESENT_BOX sequence.
			m_PresentBoxUICtrl.CloseRq();
			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_ChangeViewLoadingCtrl.OpenRq(null);
			ModeChange(MODE.CLOSE_LOOP);

			break;

		case MODE.CLOSE_LOOP:

			if (SA.m_CommonCanvasCtrl.IsFade() == true) { break; }
			if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false) { break; }

			if (m_PresentBoxUICtrl.IsClose() == true)
			{
				AllDestroyGameObjectAndCtrl();

				SA.m_CommonCanvasCtrl.SetFade2DOut();
				SA.m_SQManager.LoadAsync(SQManager.SQ.PRESENT_BOX, null);

				ModeChange(MODE.CLOSE);
			}
			break;

		// マイページに戻る
		case MODE.RETURN_MY_PAGE_INIT:

			// Unlike CLOSE_LOOP, the loop here does not wait for the fade; it needs the loading
			// screen open and the UI closed before loading MY_PAGE.
			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_ChangeViewLoadingCtrl.OpenRq(null);
			m_PresentBoxUICtrl.CloseRq();
			ModeChange(MODE.RETURN_MY_PAGE_LOOP);

			break;

		case MODE.RETURN_MY_PAGE_LOOP:

			if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false) { break; }

			if (m_PresentBoxUICtrl.IsClose() == true)
			{
				AllDestroyGameObjectAndCtrl();
				SA.m_CommonCanvasCtrl.SetFade2DOut();
				SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE, null);

				ModeChange(MODE.RETURN_MY_PAGE);
			}

			break;

		// Final modes do nothing; IsClose reports them to the caller.
		case MODE.CLOSE:
			break;

		case MODE.RETURN_MY_PAGE:
			break;

		case MODE.ERROR_FINISH:
			break;

		}

	}

	/// <summary>
	/// Entering ERROR_DIALOG_LOOP first makes Update idle while the dialog is up.
	/// </summary>
	public override void HandleError(string responceCode)
	{
		ModeChange(MODE.ERROR_DIALOG_LOOP);
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
		{
			// A COMMON error retries from m_RecoverMode. An APPLICATION_API error does the same
			// and also restores the buttons, the loading overlay, the lock and the header. Other
			// error types leave the mode in ERROR_DIALOG_LOOP.
			if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
			{
				ModeChange(m_RecoverMode);
			}
			else if (errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API)
			{           
				ModeChange(m_RecoverMode);
				m_PresentBoxUICtrl.SetAllButtonImage(PresentBoxUICtrl.ButtonType.BUTTON_TYPE_ON);
				SA.m_APILoadingCtrl.CloseRq();
				m_ClickLock = false;
				SA.m_HeaderCtrl.SetInteractiveHeaderButtons(true);
			}
		}, string.Empty, true);
	}
	
	//########################################

	public override void Run()
	{
		// Restarts the whole flow from START on the next Update.
		ModeChange(MODE.START);
	}

	//########################################

	public override bool IsClose()
	{
		return (m_Mode == MODE.CLOSE || m_Mode == MODE.ERROR_FINISH || m_Mode == MODE.RETURN_MY_PAGE);
	}

	//########################################

	private void ShowDialogMaxCurrency(RewardType type)
	{
		// The name stays empty for any type other than the three coins, and the message is
		// formatted with that empty name.
		string currencyName = string.Empty;
		if (type == RewardType.GOLD_COIN)
		{
			currencyName = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");
		}
		else if (type == RewardType.SILVER_COIN)
		{
			currencyName = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");
		}
		else if (type == RewardType.COPPER_COIN)
		{
			currencyName = text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME");
		}

		// The OK action is also pushed as the back key, so both return to input.
		Action ok =
		() =>
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
			ModeChange(MODE.INPUT_WAIT_INIT);
		};

		string message = string.Format(text_mast_Proxy.Get_string("PRESENT_BOX_CAN_NOT_RECEIVE_CURRENCY_FORMAT"), currencyName);

		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
									text_mast_Proxy.Get_string("TEXT_ERROR"),
									message,
									false, string.Empty, null, 
									true, text_mast_Proxy.Get_string("TEXT_OK"), () =>
									{
										ok.Invoke();
									}, false);

		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(ok);
	}

	/// <summary>
	/// Leaves the history view. On the sell tab it runs the history-to-sell transition; otherwise
	/// it disables the rows, restores the receive view and refreshes.
	/// </summary>
	private void ChangeNotReceive()
	{
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		m_PresentBoxUICtrl.LeftHistoryCloseRq();

		
		// 売却一覧かどうかを判定
		if (m_OnSellMode)
		{
			ModeChange(MODE.CLOSE_HISTORY_LIST_TO_OPEN_SELL_LIST_CLOSE);
		}
		else
		{
			StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(() =>
			{
				// 受取履歴一覧を閉じる
				CloseHistoryList();
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}));
		}
	}

	/// <summary>
	/// Reverses OpenHistoryList: the saved tab comes back, and the history button is rebound to
	/// open history again.
	/// </summary>
	private void CloseHistoryList()
	{
		m_PresentBoxUICtrl.SwitchPresentWindow(m_RequestView);
		m_PresentBoxUICtrl.SwitchScrollViewSize();
		m_PresentBoxUICtrl.historyButton.SetOnPointerClickCallback(OnReceiveHistoryTabButtonCallback);
		m_PresentBoxUICtrl.LeftHistoryOpenRq();
		m_PresentBoxUICtrl.LeftOpenRq();
		m_PresentBoxUICtrl.ReceiveAllButtonOpenRq();

		// 売却一覧かどうかを判定
		if (m_OnSellMode == false)
		{
			m_PresentBoxUICtrl.RightUIOpenRq();
		}
	}

	//プレゼント受取一覧へ
	public void OnNotReceiveButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		// Returns without locking when GetViewType() is 0.
		if (m_PresentBoxUICtrl.GetViewType() == 0)
		{
			return;
		}
		
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_CHANGE_TAP);
		ChangeNotReceive();
	}

	//プレゼント受取履歴へ
	public void OnReceiveHistoryTabButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		if (m_PresentBoxUICtrl.GetViewType() == OutGameConst.present_box_type_history)
		{
			return;
		}
		
		m_ClickLock = true;
		// Side panels close before either the sell list closes or the receive rows are disabled,
		// then the history page is fetched.
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_CHANGE_TAP);
		m_PresentBoxUICtrl.LeftHistoryCloseRq();
		m_PresentBoxUICtrl.LeftCloseRq();
		m_PresentBoxUICtrl.RightUICloseRq();
		m_PresentBoxUICtrl.ReceiveAllButtonCloseRq();

		// 売却一覧かどうかを判定
		if (m_OnSellMode)
		{
			ModeChange(MODE.CLOSE_SELL_LIST_TO_OPEN_HISTORY_LIST_INIT);
		}
		else
		{
			StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(()=>
			{
				// 受取一覧を閉じて受取履歴一覧を開く
				OpenHistoryList();				
				ModeChange(MODE.GET_PRESENT_HISTORY_INIT);
			}));
		}
	}

	/// <summary>
	/// Saves the current tab in m_RequestView for CloseHistoryList, and rebinds the history button
	/// so the next tap leaves history.
	/// </summary>
	private void OpenHistoryList()
	{
		m_PresentBoxUICtrl.SetScrollBarActive(true);
		m_RequestView = m_PresentBoxUICtrl.viewType;
		m_PresentBoxUICtrl.SwitchPresentWindow(OutGameConst.present_box_type_history);
		m_PresentBoxUICtrl.SwitchScrollViewSize();
		m_PresentBoxUICtrl.historyButton.SetOnPointerClickCallback(OnNotReceiveButtonCallback);
		m_PresentBoxUICtrl.LeftHistoryOpenRq();
	}

	//プレゼント受取
	public void OnReceivePresentButtonCallback(long presentId)
	{
		// Only the lock is checked here; RECEIVE_PRESENT_INIT reads which presents to receive from
		// the UI.
		if (m_ClickLock)
		{
			return;
		}

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
		ModeChange(MODE.RECEIVE_PRESENT_INIT);
	}

	//プレゼント一括受取
	public void OnReceiveAllButtonCallback()
	{
		// The empty check runs before the lock, so tapping with nothing to receive neither locks
		// nor plays a sound.
		PresentListVO items = m_PresentBoxUICtrl.GetAllItemList();
		if(items.total_count <= 0)
		{
			return;
		}

		if (m_ClickLock)
		{
			return;
		}

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
		ModeChange(MODE.RECEIVE_ALLPRESENT_INIT);

		SA.m_HadoopLogManager.Add("PRESENT_BOX_CLICK_GET_ALL");
	}
	
	//ページ＞ボタン
	public void OnForwardPageButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		//ページボタンの操作
		if(m_PresentBoxUICtrl.MovePageNumberOnView(OutGameConst.present_page_move_forward) == false)
		{
			return;
		}

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_PAGE_CHANGE);
		SA.m_APILoadingCtrl.OpenRq();

		// 売却リスト絞込
		if (m_PresentBoxUICtrl.IsOpenPresentBoxSellList())
		{
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_CLOSE);
		}
		else
		{
			m_IsContentPlayAnimaton = false;
			int viewType = m_PresentBoxUICtrl.GetViewType();
			if (viewType != OutGameConst.present_box_type_history)
			{
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}
			else
			{
				ModeChange(MODE.GET_PRESENT_HISTORY_INIT);
			}
		}
	}

	//ページ＜ボタン
	public void OnBackPageButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		//ページボタンの操作
		if (m_PresentBoxUICtrl.MovePageNumberOnView(OutGameConst.present_page_move_back) == false)
		{
			return;
		}
		
		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_PAGE_CHANGE);
		SA.m_APILoadingCtrl.OpenRq();

		// 売却リスト絞込
		if (m_PresentBoxUICtrl.IsOpenPresentBoxSellList())
		{
			ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_CLOSE);
		}
		else
		{
			m_IsContentPlayAnimaton = false;
			int viewType = m_PresentBoxUICtrl.GetViewType();
			if (viewType != OutGameConst.present_box_type_history)
			{
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}
			else
			{
				ModeChange(MODE.GET_PRESENT_HISTORY_INIT);
			}
		}
	}
	
	//ソート
	/**
	 * @brief ソートボタン
	 */
	public void OnSortListItemCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		// The sound and the sort button image change before the empty check, so an empty list
		// still toggles the button without locking input.
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
		m_PresentBoxUICtrl.SwitchSortButtonImage();

		//リストにコンテンツがなければ何もせず終了
		if(m_PresentBoxUICtrl.viewPresents.Count <= 0)
		{
			return;
		}

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		m_PresentBoxUICtrl.SetAllButtonImage(PresentBoxUICtrl.ButtonType.BUTTON_TYPE_OFF);
		StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(() =>
		{
			ModeChange(MODE.SORT_INIT);
		}));
	}

	/// <summary>
	/// Toggles the sell list sort and rebuilds the sell list through the close-update-open steps.
	/// </summary>
	public void OnClickSellListSortButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);

		m_PresentBoxUICtrl.SwitchSellListSortButton();
		ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_CLOSE);
	}

	//戻る
	public void OnReturnButtonCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_GO_TO_BACK_PAGE);
		m_PresentBoxUICtrl.LeftHistoryCloseRq();
		// From history, back returns to the receive list; from any other view it leaves for
		// MY_PAGE.
		if (m_PresentBoxUICtrl.m_ViewType == OutGameConst.present_box_type_history)
		{
			ChangeNotReceive();
		}
		else
		{
			SA.m_HeaderCtrl.SetInteractiveHeaderButtons(true);
			ModeChange(MODE.RETURN_MY_PAGE_INIT);
		}
	}

	//閉じル

	public override void CloseRq()
	{
		// Unlocks the header buttons and starts the close that reloads this screen.
		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(true);
		ModeChange(MODE.CLOSE_INIT);
	}

	private bool IsEquipExtension()
	{
		return m_ExtensionType == OutGameConst.EXTEND_TYPE_EQUIP;
	}

	private bool IsSkillExtension()
	{
		return m_ExtensionType == OutGameConst.EXTEND_TYPE_SKILL;
	}

	//------------------
	//枠拡張ダイアログ
	private void OpenExtensionDialog(bool isExtensionEquip, int failedCount)
	{
		// The message puts the failed count ahead of the shop's extension text. The same cancel
		// action serves No and the back key; Yes starts the shop list fetch.
		m_ClickLock = false;
		m_BaseDebug.Log("枠拡張ダイアログを表示");
		string message = string.Empty;

		if(isExtensionEquip)
		{
			//装備枠拡張
			message = string.Format(text_mast_Proxy.Get_string("PRESENT_BOX_FAILED_MAX_EQUIP"), failedCount) +
					  "\n\n" +
					  text_mast_Proxy.Get_string("SHOP_EQUIP_EXTENSION_DIALOG_MESSAGE");
		}
		else
		{
			//スキル枠拡張
			message = string.Format(text_mast_Proxy.Get_string("PRESENT_BOX_FAILED_MAX_SKILL"), failedCount) +
					  "\n\n" +
					  text_mast_Proxy.Get_string("SHOP_SKILL_EXTENSION_DIALOG_MESSAGE");
		}

		Action cancel =
		() =>
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
			SA.m_CommonDialogCtrl.CloseRq();
			m_ClickLock = false;
			SA.m_HeaderCtrl.SetInteractiveHeaderButtons(true);
			ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
		};

		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
									 text_mast_Proxy.Get_string("PRESENT_BOX_OVER_EQUIP"),
									 message, true, text_mast_Proxy.Get_string("TEXT_NO"), 
									 () =>
									 {
										 cancel.Invoke();
									 } ,false, string.Empty, ()=>
									 {
									 } ,
										 true,
									 text_mast_Proxy.Get_string("TEXT_YES"),
									 () =>
									 {
										 SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
										 SA.m_CommonDialogCtrl.CloseRq();
										 m_ClickLock = false;
										 SA.m_HeaderCtrl.SetInteractiveHeaderButtons(true);
										 ModeChange(MODE.SHOP_LIST_API_INIT);
			}
			, false);
		SA.m_CommonDialogCtrl.EnableMessageRichText(true);
		SA.m_CommonDialogCtrl.SetLeftButtonImage(OutGameConst.BUTTON_IMAGE_NORMAL);
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(cancel);
	}

	/// <summary>
	/// Reads only the first failed id, so it relies on fail_present_id being non-empty, which holds
	/// when the message is set. A missing or non-accessory reward leaves the type at 0.
	/// </summary>
	private void SetExtensionType()
	{
		m_ExtensionType = 0;
		//アイテムが落ちた原因をセットする
		RewardBase reward = m_PresentBoxUICtrl.GetRewardFromPresentID(m_PresentBoxUICtrl.fail_present_id[0]);

		if (reward != null && reward.reward_type == OutGameConst.rewardtype_accessory)
		{
			var accessoryMastVo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(reward.m_RewardId);
			if (accessoryMastVo != null)
			{
				if (accessoryMastVo.accessory_type == OutGameConst.AccessoryType_Equip)
				{
					m_ExtensionType = OutGameConst.EXTEND_TYPE_EQUIP;
				}
				if (accessoryMastVo.accessory_type == OutGameConst.AccessoryType_Skill)
				{
					m_ExtensionType = OutGameConst.EXTEND_TYPE_SKILL;
				}
			}
		}
	}

	/// <summary>
	/// Locks input, closes the common dialog and starts the shop list fetch for an extension
	/// purchase.
	/// </summary>
	private void OnCoinExtension()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_CommonDialogCtrl.CloseRq();
		m_IsOpenDialog = false;

		ModeChange(MODE.SHOP_LIST_API_INIT);
	}

	/// <summary>
	/// Closes the common dialog and refreshes the list without a purchase.
	/// </summary>
	private void OnCancelExtension()
	{
		SA.m_CommonDialogCtrl.CloseRq();
		m_IsOpenDialog = false;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
		ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
	}

	//---------
	// TAB切り替え
	private void OnSwitchViewTabButtonCallback(int type)
	{
		if (m_ClickLock) { return; }
		if (type == m_PresentBoxUICtrl.viewType) { return; }

		// アイテムが取得できない状態にしてからパラメータ切り替え
		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_CHANGE_TAP);
		// Written to SVO.m_PresentBoxViewType, which Awake reads, so the tab is kept when the
		// screen is reopened.
		SVO.m_PresentBoxViewType = type;

		m_PresentBoxUICtrl.SetSelectViewChangeButton(type);
		
		m_PresentBoxUICtrl.SetInitTab();

		// With no rows to disable, the coroutine is skipped and the window switches at once.
		if(m_PresentBoxUICtrl.viewPresents.Count <= 0)
		{
			m_PresentBoxUICtrl.SwitchPresentWindow(type);
			ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
		}
		else
		{
			StartCoroutine(m_PresentBoxUICtrl.CoDisableAllContents(()=>
			{
				m_PresentBoxUICtrl.SwitchPresentWindow(type);
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			}));
		}
	}

	// 受取・売却タブ切り替え
	private void OnSwitchReceiveSellTabButtonCallback(bool isReceive)
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_CHANGE_TAP);

		// The receive-all button is rebound on every switch: it receives on the receive tab and
		// opens the sell dialog on the sell tab.
		m_OnSellMode = !isReceive;

		m_PresentBoxUICtrl.UpdateReceiveSellTabButtonActive(isReceive);
		if (m_OnSellMode == false)
		{
			m_PresentBoxUICtrl.receiveAllButton.SetOnPointerClickCallback(OnReceiveAllButtonCallback);
			SA.m_HeaderCtrl.SetTitleName(m_ReceiveTitleText);
			ModeChange(MODE.CLOSE_SELL_LIST_TO_OPEN_RECEIVE_LIST_INIT);
		}
		else
		{
			m_PresentBoxUICtrl.receiveAllButton.SetOnPointerClickCallback(OnAccessorySellClickCallback);
			SA.m_HeaderCtrl.SetTitleName(m_SellTitleText);

			ModeChange(MODE.CLOSE_RECIEVE_LIST_TO_OPEN_SELL_LIST_CLOSE);
		}
	}

	// すべて・スキル・刀装品の切り替えボタン
	private void OnSwitchAllSkillEquipTabButtonCallback(PresentBoxSellListCtrl.TabType tabType)
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_CHANGE_TAP);

		// 切り替え
		m_PresentBoxUICtrl.UpdateAllSkillEquipTabButtonActive(tabType);

		ModeChange(MODE.UPDATE_PRESENT_SELL_LIST_CLOSE);
	}

	private void OnFilterButtonCallback()
	{
		if (m_ClickLock) { return; }
		m_ClickLock = true;
		// On the receive tab the filter button image also switches, and the receive filter opens;
		// on the sell tab the sell filter opens.
		if (!m_OnSellMode)
		{
			m_PresentBoxUICtrl.SwitchFilterButton();
			ModeChange(MODE.OPEN_PRESENT_RECIEVE_FILTERING_INIT);
		}
		else
		{
			ModeChange(MODE.OPEN_PRESENT_SELL_FILTERING_INIT);
		}
	}

	// 新規巫剣体験ダイアログ読み込み
	private void LoadNewCharaEntryDialog()
	{
		// The button callback closes with false on the last entry. Entries are read from the back:
		// with 3 new charas, cursor 0 shows list index 2 and cursor 2 shows index 0.
		m_LoadNewCharaEntryDialogCtrl = false;
				
		m_NewCharaEntryDialogCtrl.SetButtonCallBack(() =>
			{
				if (m_RewardIndex + 1 >= m_NewCharaIndexList.Count)
				{
					m_NewCharaEntryDialogCtrl.CloseRq(false);
				}
				else
				{
					m_NewCharaEntryDialogCtrl.CloseRq(true);
				}
			});

		int REVERSE_INDEX = (m_NewCharaIndexList.Count - 1) - m_RewardIndex;
		int listIndex = m_NewCharaIndexList[REVERSE_INDEX];
		string charaId = m_PresentBoxUICtrl.rewardList[listIndex].m_RewardId;
		chara_mast_VO charaMastVo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(charaId);

		m_NewCharaEntryDialogCtrl.Setup(charaMastVo, NewCharaEntryDialogCtrl.EntryType.NEW, () =>
		{
			m_LoadNewCharaEntryDialogCtrl = true;
		});
	}

	// 巫剣限界突破ダイアログ読み込み
	private void LoadCharaRankUpDialog()
	{
		m_LoadFinishedCharaRankUpDialogCtrl = false;

		m_CharaRankUpDialogCtrl.SetButtonCallBack(() =>
		{
			if (m_RewardIndex + 1 >= m_RankUpCharaIndexList.Count)
			{
				m_CharaRankUpDialogCtrl.CloseRq(false);
			}
			else
			{
				m_CharaRankUpDialogCtrl.CloseRq(true);
			}
		});

		// Swaps an earlier entry with the same reward id into the current slot, so the first of
		// the duplicates is shown first. With ids [X, Y, X], cursor 0 (slot 2) swaps with slot 0
		// and shows the first X; cursor 1 shows Y; cursor 2 shows the other X. Every entry is
		// still shown once.
		int REVERSE_INDEX = (m_RankUpCharaIndexList.Count - 1) - m_RewardIndex;

		for (int i = 0; i < REVERSE_INDEX; i++)
		{
			if (m_PresentBoxUICtrl.rewardList[m_RankUpCharaIndexList[REVERSE_INDEX]].m_RewardId == m_PresentBoxUICtrl.rewardList[m_RankUpCharaIndexList[i]].m_RewardId)
			{
				int temp = m_RankUpCharaIndexList[REVERSE_INDEX];
				m_RankUpCharaIndexList[REVERSE_INDEX] = m_RankUpCharaIndexList[i];
				m_RankUpCharaIndexList[i] = temp;
				break;
			}
		}

		int listIndex = m_RankUpCharaIndexList[REVERSE_INDEX];

		m_CharaRankUpDialogCtrl.Setup(m_PresentBoxUICtrl.rewardList[listIndex], () =>
		{
			// Opening from the Setup callback means CHARA_RANK_UP_EVENT_LOOP sees IsOpen only
			// after the load has finished.
			m_LoadFinishedCharaRankUpDialogCtrl = true;
			// サイズが変わったので開くのを少し遅らせる
			m_CharaRankUpDialogCtrl.OpenRq(true);
		});
	}

	// 巫魂ダイアログ読み込み
	private void LoadCharaSoulDialog()
	{
		m_LoadFinishedCharaSoulDialogCtrl = false;

		m_CharaSoulDialogCtrl.SetButtonCallBack(() =>
		{
			// With 3 soul items, cursor 2 gives 2 >= 2, so the last press sets the finish flag as
			// well as the next request.
			if (m_RewardIndex >= m_SoulCharaIndexList.Count - 1)
			{
				m_IsFinishSoulDialog = true;
			}
			m_NextSoulAnimRequest = true;
		});

		int REVERSE_INDEX = (m_SoulCharaIndexList.Count - 1) - m_RewardIndex;
		int listIndex = m_SoulCharaIndexList[REVERSE_INDEX];

		// A closed dialog is opened and refreshed; an open or updating one is refreshed in place,
		// so the same instance steps through every soul item.
		m_CharaSoulDialogCtrl.Setup(m_PresentBoxUICtrl.rewardList[listIndex], () =>
		{
			m_LoadFinishedCharaSoulDialogCtrl = true;
			if (m_CharaSoulDialogCtrl.IsClose())
			{
				m_CharaSoulDialogCtrl.OpenRq(() =>
				{
					m_CharaSoulDialogCtrl.RequestUpdate();
				});
			}
			else if (m_CharaSoulDialogCtrl.IsOpen() || m_CharaSoulDialogCtrl.IsUpdateItem())
			{
				m_CharaSoulDialogCtrl.RequestUpdate();
			}
		});
	}

	private void CreateHeader()
	{
		SA.m_HeaderCtrl.SetActiveUiObject(true);
		SA.m_HeaderCtrl.SetActiveBgObject(true);

		// The screen BGM starts only if it is not already playing, so it is not restarted on every
		// header setup.
		if (SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME) == false)
		{
			SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, 1.0f, false);
		}

		// The header is moved under the UI's head transform and starts with the receive title and
		// the back action.
		SA.m_HeaderCtrl.SetParent(m_PresentBoxUICtrl.headTransform);
		SA.m_HeaderCtrl.Init(true, true);
		SA.m_HeaderCtrl.SetTitleName(m_ReceiveTitleText);
		SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonCallback);
		SA.m_HeaderCtrl.SetDepthUI(OutGameConst.frontUIPresentBoxHeader);
	}

	private void CreateAccessorySellDialogPrefab()
	{
		// Loads once; the Yes and No bindings and the hidden state are set inside the load
		// callback.
		if (IsInstantiatedAccessorySellDialogCtrl == true)
		{
			return;
		}

		ResourceUtil.LoadUIPrefab("Accessory/AccessorySellDialogPrefab", (GameObject prefab) =>
		{
			m_AccessorySellDialogCtrl = PrefabHolder.InstantiatePrefabTo<AccessorySellDialogCtrl>(prefab, m_DialogLayer);
			m_AccessorySellDialogCtrl.SetOnNoButtonCallback(OnAccessorySellDialogNoButtonCallback);
			m_AccessorySellDialogCtrl.SetOnYesButtonCallback(OnAccessorySellDialogYesButtonCallback);
			m_AccessorySellDialogCtrl.gameObject.SetActive(false);
		});
	}

	private void CreateAccessoryResultSellPrefab()
	{
		if (IsInstantiatedAccessoryResultSellCtrl == true)
		{
			return;
		}

		ResourceUtil.LoadUIPrefab("Accessory/AccessoryResultSellPrefab", (GameObject prefab) =>
		{
			m_AccessoryResultSellCtrl = PrefabHolder.InstantiatePrefabTo<AccessoryResultSellCtrl>(prefab, m_DialogLayer);
			m_AccessoryResultSellCtrl.SetOnCloseButtonCallback(OnAccessoryResultSellDialogCloseButtonCallback);
			m_AccessoryResultSellCtrl.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Either callback may be null, in which case that button only closes the dialog and plays its
	/// sound.
	/// </summary>
	private void ShowDialogConfirmPurchaseItem(string message, bool isPurchaseGold, Action callbackYes, Action callbackNo)
	{
		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("SHOP_PURCHASE_ITEM_DIALOG_TITLE"),
			message,
			true,
			text_mast_Proxy.Get_string("TEXT_NO"),
			delegate()
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_GO_TO_BACK_PAGE);
				if (callbackNo == null)
				{
					return;
				}

				callbackNo();
			},
			false,
			string.Empty,
			null,
			true,
			text_mast_Proxy.Get_string("TEXT_YES"),
			delegate()
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);
				if (callbackYes == null)
				{
					return;
				}

				callbackYes();
			},
			false,
			false);
		SA.m_CommonDialogCtrl.SetLeftButtonImage(OutGameConst.BUTTON_IMAGE_NORMAL);
		SA.m_CommonDialogCtrl.EnableMessageRichText(true);
		// isPurchaseGold decides whether the commercial law button is shown.
		SA.m_CommonDialogCtrl.SetActiveCommercialLawButton(isPurchaseGold);
	}

	private void OpenIapList()
	{
		SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.SHOP_DIALOG, () =>
		{
			SQ_ShopDialogCtrl.Instance.SetCallbackClose(() =>
			{
				ModeChange(MODE.GET_PRESENT_UPDATE_INIT);
			});
		});
	}

	private void ShowDialogWithRecover(MODE nextMode)
	{
		// Uses internal_text_mast_Proxy rather than text_mast_Proxy for these recovery texts.
		string message = internal_text_mast_Proxy.Get_string("SHOP_IAP_EXIST_RECOVER_MESSAGE");
		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL,
			internal_text_mast_Proxy.Get_string("TEXT_CONFIRM"),
			message, false, string.Empty, null, true,
			internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
			{
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange(nextMode);
				SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
			});
	}

	private void ShowDialogSuccessRecovery()
	{
		m_IsExistRecover = false;
		SA.m_CommonDialogCtrl.OpenRq(
				CommonDialogCtrl.TYPE_SMALL,
				string.Empty,
				internal_text_mast_Proxy.Get_string("PURCHASE_RECOVERY_SUCCESS_MESSAGE"), false, string.Empty, null, true,
				internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
					ModeChange(MODE.INPUT_WAIT_INIT);
				});
	}

	private void ShowDialogFailedRecovery()
	{
		// Enters ERROR_DIALOG_LOOP so Update idles until the close button returns to input.
		m_IsExistRecover = false;
		ModeChange(MODE.ERROR_DIALOG_LOOP);
		SA.m_CommonDialogCtrl.OpenRq(
				CommonDialogCtrl.TYPE_SMALL,
				string.Empty,
				internal_text_mast_Proxy.Get_string("PURCHASE_RECOVERY_FAILED_MESSAGE"), false, string.Empty, null, true,
				internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
					ModeChange(MODE.INPUT_WAIT_INIT);
				});
	}

	/**
	 * @brief フィルタボタンが閉じた
	 */
	private void ReceiveFilteringCloseCallback()
	{
		// Closing without a decision clears m_DoFiltering, so the receive close leaves the list
		// unfiltered.
		m_DoFiltering = false;

		//取得一覧ならフィルタ画面閉じる、売却一覧ならフィルタ画面閉じない
		if (m_OnSellMode == false)
		{
			ModeChange(MODE.CLOSE_PRESENT_RECIEVE_FILTERING_INIT);
		}
		else
		{
			ModeChange(MODE.CLOSE_PRESENT_SELL_FILTERING_INIT);
		}
	}

	/**
	 * @brief フィルタを適用
	 */
	private void ReceiveFilteringDecisionCallback()
	{
		if (m_ClickLock)
		{
			return;
		}

		// The receive path stores the flags and closes the dialog, and the close loop rebuilds.
		// The sell path applies the flags at once.
		m_DoFiltering = true;
		if (m_OnSellMode == false)
		{
			// プレゼント受取専用のフィルタ
			m_PresentBoxUICtrl.DisableInteractableSortAndAllButton();
			m_PresentBoxUICtrl.SetFiltering(m_PresentBoxFilteringDialogCtrl.ReceiveCheckBoxFlag);
			ModeChange(MODE.CLOSE_PRESENT_RECIEVE_FILTERING_INIT);
		}
		else
		{
			// 売却リスト用のフィルタ
			m_PresentBoxUICtrl.ApplyFilterForSellListContent(m_PresentBoxFilteringDialogCtrl.SellCheckBoxFlag);
			SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);

			// The auto-select button calls this without the dialog open, so in that case the flow
			// goes straight back to input.
			if (m_PresentBoxFilteringDialogCtrl.IsOpen())
			{
				ModeChange(MODE.CLOSE_PRESENT_SELL_FILTERING_INIT);
			}
			else
			{
				ModeChange(MODE.INPUT_WAIT_INIT);
			}
		}
	}

	public void OnClickBackKeyForCloseFilteringDialog()
	{
		if (m_ClickLock)
		{
			return;
		}
		// Locks before closing so a repeated back key does nothing until the close completes.
		m_ClickLock = true;
		ReceiveFilteringCloseCallback();
	}

	/**
	 * @brief 装備品アイテムアイコンボタンコールバック
	 * @param a_AccessoryData アイコンを保持しているアクセサリーデータ
	 */
	public void OnAccessoryClickCallback(AccessoryData a_AccessoryData)
	{
		// Toggles the tapped item's selection on the sell list without locking input, so several
		// items can be picked in a row.
		if (m_ClickLock) { return; }
		m_PresentBoxUICtrl.UpdateSelectUIDisplaySellListCtrl(a_AccessoryData);
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
	}

	/**
	 * @brief 売却ボタンコールバック
	 */
	private void OnAccessorySellClickCallback()
	{
		if (m_ClickLock) { return; }
		// Clears the sale flag before the sell dialog opens, so only that dialog's Yes sets it.
		m_IsExecutionOfSaleAPI = false;

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_OK);

		ModeChange(MODE.OPEN_ACCESSORY_SELL_DIALOG_INIT);
	}


	/// <summary>
	/// Sets the flag that CLOSE_ACCESSORY_SELL_DIALOG_LOOP reads to run the UR check and then the
	/// sale.
	/// </summary>
	private void OnAccessorySellDialogYesButtonCallback()
	{
		if (m_ClickLock) { return; }

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		m_IsExecutionOfSaleAPI = true;

		SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_SELL, 1.0f, 1.0f);
		ModeChange(MODE.CLOSE_ACCESSORY_SELL_DIALOG_INIT);
	}

	/// <summary>
	/// With the flag cleared, the dialog closes and input reopens without a sale.
	/// </summary>
	private void OnAccessorySellDialogNoButtonCallback()
	{
		if (m_ClickLock) { return; }

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		m_IsExecutionOfSaleAPI = false;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);
		ModeChange(MODE.CLOSE_ACCESSORY_SELL_DIALOG_INIT);
	}


	/// <summary>
	/// Closing the result leads to the removal of the sold rows and a rebuild of the sell list.
	/// </summary>
	private void OnAccessoryResultSellDialogCloseButtonCallback()
	{
		if (m_ClickLock) { return; }

		m_ClickLock = true;
		SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.se_ACCOUNT_CANCEL);

		ModeChange(MODE.CLOSE_ACCESSORY_RESULT_SELL_DIALOG_INIT);
	}
	
}
