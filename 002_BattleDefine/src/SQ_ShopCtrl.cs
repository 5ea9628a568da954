/*
 * Runs the shop scene as a state machine driven by frames. Each Update switches on m_Mode. An INIT
 * state starts work such as an API call, an animation or a dialog, and a LOOP state polls until
 * that work finishes or waits for a callback to choose the next mode. Startup fetches the shop
 * lists, checks PlayerPrefsEx for an unsynced in-app purchase, and loads the backgrounds, the navi
 * character and its voice bank. It then opens the top menu, or the exchanger directly when
 * SVO.m_TransformShopToExchange is set. From the top, ChangeView leads into the gold item list,
 * the in-app purchase list or the exchanger, and each of these closes back to the top. In-app
 * purchases keep a try key, a buy key and a sync flag in PlayerPrefsEx so that an interrupted
 * purchase can be recovered and synced on a later visit, and after the switch each frame the
 * character's idle animation, voice lines and message balloon are updated.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Awake sets NONE, which has no case in Update, and Start sets START, so no shop logic runs before
/// Start. Most controllers are scene references set in the inspector. The material, drop location,
/// message balloon, new character, rank up and soul dialogs are created at runtime.
/// </summary>
public class SQ_ShopCtrl : MonoBehaviour {
	/// <summary>
	/// An INIT state does its one-shot work and switches away in the same frame. A LOOP state polls
	/// each frame, and an empty LOOP state is left only when a callback calls ModeChange.
	/// ModeChange also sends the member name as a string to SQManager, so renaming a member changes
	/// what SQManager receives.
	/// </summary>
	public enum MODE {
		NONE,
		START,

		ITEM_LIST_API_INIT,
		ITEM_LIST_API_LOOP,

		GOLD_SHOP_LIST_API_INIT,
		GOLD_SHOP_LIST_API_LOOP,

		IAP_LIST_API_INIT,
		IAP_LIST_API_LOOP,

		/// <summary>
		/// The startup path jumps from IAP_LIST_API_INIT to the sync flag check and skips this
		/// state. It is entered as the retry target when reading payments fails or when its own
		/// store query fails, and its success callback is the only place that sets m_IsExistRecover
		/// to true.
		/// </summary>
		CHECK_RECOVER_IAP_INIT,
		CHECK_RECOVER_IAP_LOOP,
		CHECK_NOT_FINISHED_SYNC_IAP_INIT,

		/// <summary>
		/// PREFAB_LOAD_INIT instantiates the dialog prefabs and registers every UI callback. It
		/// runs once per scene on the startup path, so entering it again would create those objects
		/// a second time.
		/// </summary>
		PREFAB_LOAD_INIT,
		PREFAB_LOAD_LOOP,

		SHOP_BANNER_LOAD_INIT,
		SHOP_BANNER_LOAD_LOOP,
		SHOP_BANNER_LOAD_ERROR_DIALOG_INIT,
		SHOP_BANNER_LOAD_ERROR_DIALOG_LOOP,

		OPEN_INIT,
		OPEN_LOOP,

		SHOW_RECOVER_IAP_INIT,
		SHOW_RECOVER_IAP_LOOP,

		/// <summary>
		/// Recovery sequence started from the recovery notice. INIT checks for a saved attempt,
		/// NEXT fetches payments, NEX2 compares them, and SKIP goes straight on. Every branch that
		/// does not fail ends in RUN_RECOVER_IAP_INIT.
		/// </summary>
		GET_PAYMENTS_INIT,
		GET_PAYMENTS_NEXT,
		GET_PAYMENTS_NEX2,
		GET_PAYMENTS_LOOP,
		GET_PAYMENTS_SKIP,

		RUN_RECOVER_IAP_INIT,
		RUN_RECOVER_IAP_LOOP,
		/// <summary>
		/// INPUT_WAIT_LOOP is the settled top-menu state. In a normal shop entry this is the only
		/// mode in which the back button leaves the shop.
		/// </summary>
		INPUT_WAIT_INIT,
		INPUT_WAIT_LOOP,

		TOP_OPEN_INIT,
		TOP_OPEN_LOOP,
		TOP_INIT,
		TOP_LOOP,
		TOP_CLOSE_INIT,
		TOP_CLOSE_LOOP,

		ITEM_LIST_OPEN_INIT,
		ITEM_LIST_OPEN_LOOP,
		ITEM_LIST_INIT,
		ITEM_LIST_LOOP,
		ITEM_LIST_CLOSE_INIT,
		ITEM_LIST_CLOSE_LOOP,

		/// <summary>
		/// Gold purchase flow: the quantity dialog, then a yes/no confirmation, then the buy API
		/// and a result dialog. ITEM_CANNOT_PURCHASE closes the quantity dialog when IsFull reports
		/// true after a buy.
		/// </summary>
		ITEM_PURCHASE_DIALOG_INIT,
		ITEM_PURCHASE_DIALOG_LOOP,
		ITEM_PURCHASE_CONFIRM_INIT,
		ITEM_PURCHASE_CONFIRM_LOOP,

		ITEM_PURCHASE_INIT,
		ITEM_PURCHASE_LOOP,
		ITEM_PURCHASE_RESULT_INIT,
		ITEM_PURCHASE_RESULT_LOOP,
		ITEM_CANNOT_PURCHASE_INIT,
		ITEM_CANNOT_PURCHASE_LOOP,

		IAP_LIST_OPEN_INIT,
		IAP_LIST_OPEN_LOOP,
		IAP_LIST_INIT,
		IAP_LIST_LOOP,
		IAP_LIST_CLOSE_INIT,
		IAP_LIST_CLOSE_LOOP,

		/// <summary>
		/// Shows the age and the monthly limit that the store error carried, then returns to the
		/// list.
		/// </summary>
		IAP_PURCHASE_INIT,
		IAP_PURCHASE_LOOP,
		IAP_PURCHASE_MONTHLY_ERROR_INIT,
		IAP_PURCHASE_MONTHLY_ERROR_LOOP,

		/// <summary>
		/// IAP_SYNC asks the game server to grant what the store charged. The result states then
		/// show the gold received and, for packages whose group_key reaches SUP_TICKET_GROUP_KEY,
		/// the granted item.
		/// </summary>
		IAP_SYNC_INIT,
		IAP_SYNC_LOOP,
		IAP_PURCHASE_RESULT_INIT,
		IAP_PURCHASE_RESULT_LOOP,
		IAP_ITEM_SEND_RESULT_INIT,
		IAP_ITEM_SEND_RESULT_LOOP,

		/// <summary>
		/// The exchanger starts by refetching the item box, because the surprise ticket ids are
		/// read from SVO.item_list right after.
		/// </summary>
		ITEMBOXLIST_API_INIT,
		ITEMBOXLIST_API_LOOP,

		EXCHANGE_LIST_OPEN_INIT,
		EXCHANGE_LIST_OPEN_LOOP,

		EXCHANGE_LIST_API_INIT,
		EXCHANGE_LIST_API_LOOP,

		EXCHANGE_BANNER_LOAD_INIT,
		EXCHANGE_BANNER_LOAD_LOOP,

		EXCHANGE_CONTENTS_INIT,
		EXCHANGE_CONTENTS_LOOP,

		EXCHANGE_LIST_INIT,
		EXCHANGE_LIST_LOOP,
		EXCHANGE_LIST_CLOSE_INIT,
		EXCHANGE_LIST_CLOSE_LOOP,
		EXCHANGE_LIST_CHANGE_CLOSE_INIT,
		EXCHANGE_LIST_CHANGE_CLOSE_LOOP,

		EXCHANGE_DIALOG_OPEN_INIT,
		EXCHANGE_DIALOG_OPEN_LOOP,
		EXCHANGE_DIALOG_LOOP,

		EXCHANGE_ITEM_DETAIL_DIALOG_OPEN_INIT,
		EXCHANGE_ITEM_DETAIL_DIALOG_OPEN_LOOP,
		EXCHANGE_ITEM_DETAIL_DIALOG_CLOSE_INIT,
		EXCHANGE_ITEM_DETAIL_DIALOG_CLOSE_LOOP,
		EXCHANGE_ITEM_DETAIL_DIALOG_LOOP,

		EXCHANGE_MATERIAL_DIALOG_OPEN_INIT,
		EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP,
		EXCHANGE_MATERIAL_DIALOG_CLOSE_INIT,
		EXCHANGE_MATERIAL_DIALOG_CLOSE_LOOP,

		EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT,
		EXCHANGE_MATERIAL_DROP_LOCATION_API_LOOP,

		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_LOOP,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_INIT,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_LOOP,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT,

		/// <summary>
		/// EXCHANGE_API runs the exchange. EXCHANGE_LIST_CHECK then walks the reward list and
		/// detours through NEW_CHARA_ENTRY, CHARA_RANK_UP or CHARA_SOUL for qualifying character
		/// rewards before the receive dialog.
		/// </summary>
		EXCHANGE_API_INIT,
		EXCHANGE_API_LOOP,

		EXCHANGE_LIST_CHECK_INIT,
		EXCHANGE_LIST_CHECK_LOOP,

		EXCHANGE_UPDATE_INIT,
		EXCHANGE_UPDATE_LOOP,

		EXCHANGE_RECEIVE_DIALOG_OPNE_INIT,
		EXCHANGE_RECEIVE_DIALOG_OPNE_LOOP,
		EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT,
		EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP,

		NEW_CHARA_ENTRY_INIT,
		NEW_CHARA_ENTRY_OPEN,
		NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK,
		NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN,
		NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP,
		NEW_CHARA_ENTRY_LOOP,
		NEW_CHARA_ENTRY_WAIT,

		CHARA_RANK_UP_EVENT_INIT,
		CHARA_RANK_UP_EVENT_LOOP,
		CHARA_RANK_UP_DIALOG_LOOP,

		CHARA_SOUL_EVENT_INIT,
		CHARA_SOUL_EVENT_LOOP,
		CHARA_SOUL_DIALOG_LOOP,

		EXCHANGE_DIALOG_CLOSE_INIT,
		EXCHANGE_DIALOG_CLOSE_LOOP,
		
		/// <summary>
		/// Birthday registration is inserted before an IAP purchase when
		/// SVO.shop_iap_list.IsRegisterBirthDay is false. After the API succeeds, the purchase
		/// resumes at IAP_PURCHASE_INIT.
		/// </summary>
		REGISTER_BIRTHDAY_INIT,
		REGISTER_BIRTHDAY_LOOP,

		REGISTER_BIRTHDAY_CONFIRM_INIT,
		REGISTER_BIRTHDAY_CONFIRM_LOOP,
		
		REGISTER_BIRTHDAY_API_INIT,
		REGISTER_BIRTHDAY_API_LOOP,

		WEBVIEW_COMMERCIAL_INIT,
		WEBVIEW_COMMERCIAL_LOOP,
		WEBVIEW_SETTLEMENT_INIT,
		WEBVIEW_SETTLEMENT_LOOP,
		
		/// <summary>
		/// Scene exits: each INIT opens the loading cover, and its LOOP requests the next scene
		/// only once the cover is fully open, so the scene switch stays hidden.
		/// </summary>
		CLOSE_INIT,
		CLOSE_LOOP,

		RETURN_MY_PAGE_INIT,
		RETURN_MY_PAGE_LOOP,
		
		RETURN_QUEST_INIT,
		RETURN_QUEST_LOOP,
		
		RETURN_REQUEST_INIT,
		RETURN_REQUEST_LOOP,		
		
		/// <summary>
		/// CLOSE, RETURN_MY_PAGE and ERROR_DIALOG have no case in Update, so the machine idles in
		/// them. ERROR_DIALOG is left only through the close callback of whichever dialog was
		/// opened.
		/// </summary>
		CLOSE,
		RETURN_MY_PAGE,
		ERROR_DIALOG,
		ERROR_FINISH,
		
		/// <summary>
		/// Both tutorial paths share one TutorialManager. The first path reports progress to the
		/// server and resumes at m_TutorialRecoverMode. The help image path only shows the pages
		/// and returns to EXCHANGE_LIST_INIT.
		/// </summary>
		TUTORIAL_LOAD_INIT,
		TUTORIAL_LOAD_LOOP,
		TUTORIAL_INIT,
		TUTORIAL_LOOP,
		TUTORIAL_PROGRESS_API_INIT,
		TUTORIAL_PROGRESS_API_LOOP,
		
		TUTORIAL_HELP_IMAGE_INIT,
		TUTORIAL_HELP_IMAGE_OPEN_INIT,
		TUTORIAL_HELP_IMAGE_OPEN_LOOP,
		TUTORIAL_HELP_IMAGE_WAIT_LOOP,
		TUTORIAL_HELP_IMAGE_END_LOOP
	}

	/// <summary>
	/// Chooses which sub-screen TOP_CLOSE_LOOP opens. It starts as TOP for a normal entry and as
	/// EXCHANGE for a direct exchanger entry.
	/// </summary>
	public enum VIEW {
		TOP,
		ITEM,
		IAP,
		EXCHANGE
	}

	/// <summary>
	/// PURCHASE_ITEMS and IAP choose which banner's text goes into each top button's balloon.
	/// </summary>
	public enum SHOP_TRANSITION_TYPE {
		NOT_TRANSITION,
		PURCHASE_ITEMS,
		IAP,
		ALL
	}

	/// <summary>
	/// Cue sheet key for the navi character's voice bank. Every reload after a dialog that unloads
	/// the VOICE category uses this same key.
	/// </summary>
	private const string VOICE_KEY_NAME = "shop_character";

	private BaseDebug m_BaseDebug = new BaseDebug();
	/// <summary>
	/// Set after a successful exchange so that the next exchanger list refresh binds the selection
	/// to its fresh entry. That refresh clears it again.
	/// </summary>
	private bool m_IsExchange;
	/// <summary>
	/// False until the exchanger's first opening animation finishes. While it is false, banner
	/// loading and the top-button setup run. EXCHANGE_LIST_CLOSE_LOOP sets it back to false, so the
	/// next visit repeats that work.
	/// </summary>
	private bool m_IsInitialize;
	// 交換所の状態
	private ExchangerType m_CurrentExchangerType;
	/// <summary>
	/// Makes the exchanger greeting voice play only on the first EXCHANGE_LIST_INIT of this scene
	/// instance.
	/// </summary>
	private bool m_IsFirstExchange;
	
	/// <summary>
	/// The display button toggles it between Exchangable and All, and every list update receives
	/// it.
	/// </summary>
	private ExchangerDisplayType m_CurrentExchangerDisplayType;
	// タッチボイスリスト
	private List<List<chara_voice_mast_VO>> m_TouchVoices = new List<List<chara_voice_mast_VO>>();
	// ドロップ場所ダイアログ用
	private string m_SearchDropId = string.Empty;
	// サプライズチケットを持っているのか
	private List<string> m_SupriseTicketIdList = new List<string>();
	/// <summary>
	/// Filled from SVO.item_list after the item box API, but only while the view is EXCHANGE. The
	/// top buttons receive this value once, when they are set up.
	/// </summary>
	private bool HasSupriseTicket {
		get {
			return m_SupriseTicketIdList.Count > 0;
		}
	}
	/// <summary>
	/// Copy of the payments response made inside the store callback. GET_PAYMENTS_NEX2 reads it on
	/// a later frame.
	/// </summary>
	private Dictionary< string, object > response_InAppGetPayments;

#region MEMBER_VARIABLES
	/// <summary>
	/// Public, so other code can read it. ModeChange is the setter used here, because it also
	/// reports the name to SQManager.
	/// </summary>
	[SerializeField] public MODE		m_Mode;
	[SerializeField] private VIEW 		m_View;
	[SerializeField] private Transform 	m_BGLayer;
	[SerializeField] private Transform 	m_CharacterMessageLayer;
	[SerializeField] private Transform 	m_DialogLayer;
	[SerializeField] private Transform	m_HeaderLayer;
	
	[SerializeField] private EmoteRenderImageCtrl 			m_EmoteRenderImageCtrl;
	[SerializeField] private EmoteVoiceSynchronicity 		m_EmoteVoiceSynchronicity;

	[SerializeField] private ShopBackGroundCtrl				m_ShopBackGroundCtrl;
	[SerializeField] private ShopFrontBackGroundCtrl		m_ShopFrontBackGroundCtrl;
	[SerializeField] private ShopTopCtrl					m_ShopTopCtrl;
	[SerializeField] private ShopBannerCtrl					m_ShopBannerCtrl;
	[SerializeField] private ShopItemListCtrl 				m_ShopItemListCtrl;
	[SerializeField] private ShopIapListCtrl 				m_ShopIapListCtrl;
	[SerializeField] private Shop_ExchangeItemListCtrl 		m_ExchangeItemListCtrl;
	[SerializeField] private Shop_ExchangeTopButtons 		m_ExchangeTopButtonsCtrl;
	[SerializeField] private Shop_ExchangeDialogCtrl 		m_ExchangerDialogCtrl;
	[SerializeField] private Shop_ExchangeBannerCtrl		m_ExchangeBannerCtrl;
	[SerializeField] private Shop_ExchangeBannerCtrl		m_ExchangeSummonBannerCtrl;
	[SerializeField] private ItemDetailsConfirmCtrl			m_ItemDetailsConfirmCtrl;
	[SerializeField] private ShopItemPurchaseResultDialogCtrl	m_ShopItemPurchaseResultDialogCtrl;
	[SerializeField] private ShopItemPurchaseDialogCtrl		m_ShopItemPurchaseDialogCtrl;
	[SerializeField] private ShopRegisterBirthDayDialogCtrl	m_ShopRegisterBirthDayDialogCtrl;

	[SerializeField] private ButtonCtrl m_HelpButtonCtrl;
	
	/// <summary>
	/// Created in PREFAB_LOAD_INIT under m_DialogLayer. The material dialog's content is filled per
	/// item by Make.
	/// </summary>
	private ItemBoxDialog					m_ExchangeMaterialDialog;
	private DropLocationListDialog 			m_DropLocationDialog;
	private CharacterViewMessageCtrl 		m_CharacterViewMessageCtrl;
	/// <summary>
	/// Loaded on the first reward that needs them and reused for later rewards. OnDestroy destroys
	/// the entry and rank up instances.
	/// </summary>
	private NewCharaEntryDialogCtrl			m_NewCharaEntryDialogCtrl;
	private CharaRankUpDialogCtrl 			m_CharaRankUpDialogCtrl;
	private CharaSoulDialogCtrl				m_CharaSoulDialogCtrl;
	/// <summary>
	/// Each Load*Dialog call sets its flag to false, and the matching Setup completion callback
	/// sets it to true. The NEW_CHARA_ENTRY_OPEN and *_EVENT_LOOP states wait on them.
	/// </summary>
	private bool 							m_LoadNewCharaEntryDialogCtrl = false;
	private bool 							m_LoadFinishedCharaRankUpDialogCtrl = false;
	private bool 							m_LoadFinishedCharaSoulDialogCtrl = false;
	/// <summary>
	/// Cursor over SVO.m_ExchangeRewardList. m_ExchangeRewardIndex is the next entry to examine and
	/// m_ExchangeReward the entry last taken. Both are reset after each successful exchange.
	/// </summary>
	private RewardBase						m_ExchangeReward;
	private int								m_ExchangeRewardIndex;
	private EmoteCtrl						m_EmoteCtrl;

	private EmoteVoiceParameter				m_EmoteVoiceParameter;
	
	/// <summary>
	/// Handle of the proxy request in flight. The LOOP states read GetStatusCode, where -1 means
	/// pending, 1 means error and any other value means success.
	/// </summary>
	private BaseProxy m_BaseProxy;
	
	/// <summary>
	/// Startup recovery flags. When either is set, TOP_INIT shows the recovery notice instead of
	/// the greeting, and the sync and result states clear them and return to the top input wait.
	/// </summary>
	private bool m_IsExistRecover;
	private bool m_IsExistNotFinishedSync;
	/// <summary>
	/// Set to false when the purchase dialog reports too little gold and the user accepts buying
	/// gold. ITEM_LIST_CLOSE_LOOP then opens the IAP list instead of the top.
	/// </summary>
	private bool m_IsEnoughGold;
	
	/// <summary>
	/// Animation clock. Every open or close INIT resets it to zero, and the matching LOOP advances
	/// it by Time.smoothDeltaTime and passes it to the sliding controller's SetTime.
	/// </summary>
	private float		m_CurrentTime = 0.0f;
	
	/// <summary>
	/// Set from the moment this class starts a talk (a view voice, a tap or a voiced leave line)
	/// until the emote animation stops. While it is set, UpdateLeaveAnimation is not called.
	/// </summary>
	private bool m_IsAnimClickTalk;
	private string m_PlayTalkSEKey = string.Empty;
	
	/// <summary>
	/// Age and monthly limit parsed from a MONTHLY_TOTAL_AMOUNT_OVER error and shown by the monthly
	/// error dialog.
	/// </summary>
	private int m_IapAge;
	private int m_IapMonthlyLimitAmount;
	/// <summary>
	/// The IAP id being synced. IAP_SYNC_INIT chooses it, the result callbacks parse it, and they
	/// clear it when done.
	/// </summary>
	private string m_SyncIapID;

	/// <summary>
	/// m_InputWaitElapseTime counts toward a voiced leave line and m_LeftAnimPlayTime toward a
	/// silent leave animation. m_TalkTimer counts down how long a silent leave animation stays
	/// before the default animation returns.
	/// </summary>
	private float		m_InputWaitElapseTime;
	private float		m_LeftAnimPlayTime;
	private bool		m_IsAnimLeaveNoVoice;
	private float		m_TalkTimer;

	/// <summary>
	/// Stored by IsTriggerTutorial. The tutorial states read the category from here and resume at
	/// the stored mode.
	/// </summary>
	TutorialManager.CATEGORY m_TutorialCategory;
	MODE m_TutorialRecoverMode;

	/// <summary>
	/// Set when the store reports an existing transaction during a purchase from the list.
	/// ModeChangeFromIsExistRecover then returns to the IAP list rather than the top.
	/// </summary>
	private bool m_IsExistRecoverFromIapList;
	/// <summary>
	/// Kept so that the list-change close can pick the first summon banner when Special has no
	/// banner chosen yet.
	/// </summary>
	private List<ExchangerSummonBannerParam> m_bannerSummonParams;

#endregion MEMBER_VARIABLES

	//--------------------------------------------------------------------------
	private void OnDestroy() {
		//メモリリークするのでキャラ図鑑用に確保したオブジェクトはシーン破棄でフレームーク側で破棄させる
		if(m_NewCharaEntryDialogCtrl != null)
		{
			Destroy(m_NewCharaEntryDialogCtrl.gameObject);
			m_NewCharaEntryDialogCtrl = null;
		}

		if(m_CharaRankUpDialogCtrl != null)
		{
			Destroy(m_CharaRankUpDialogCtrl.gameObject);
			m_CharaRankUpDialogCtrl = null;
		}

		// Empties the shared reward list so that no exchange rewards outlive this scene.
		SVO.m_ExchangeRewardList.Clear();
		
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();

		// Unloads the navi voice bank along with the scene.
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
	}

	//--------------------------------------------------------------------------
	private void Awake() {
		// Nothing runs until Start switches to START.
		ModeChange(MODE.NONE);
		// A direct exchanger entry starts in the EXCHANGE view, so TOP_OPEN_INIT later skips the
		// top menu.
		m_View = SVO.m_TransformShopToExchange ? VIEW.EXCHANGE : VIEW.TOP;
		m_BaseDebug.on = true;

		// QuestJumpState 3 marks an entry from a quest. It preselects the Event exchanger here and
		// makes the header back button return to the quest page.
		if (SVO.QuestJumpState == 3)
		{
			m_CurrentExchangerType = ExchangerType.Event;
		}

		// The gold flag starts true so that closing the item list returns to the top. START clears
		// the recovery flags again.
		m_IsEnoughGold = true;
		m_IsExistRecover = false;
		m_IsExistNotFinishedSync = false;
		m_CurrentTime = 0.0f;

		m_IsAnimClickTalk = false;
		m_PlayTalkSEKey = string.Empty;

		m_EmoteVoiceParameter = new EmoteVoiceParameter();
	}

	//--------------------------------------------------------------------------
	private void Start() {
		ModeChange(MODE.START);
		SA.m_HadoopLogManager.Add("SHOP_START");
	}

	//--------------------------------------------------------------------------
	private void HandleError(string responceCode, MODE recoverMode, bool isPurchaseApi = false, bool isPlaySe = true)
	{
		// ERROR_DIALOG is set before the dialog opens, so Update idles while the dialog is shown
		// and the dialog callback chooses the next mode.
		ModeChange(MODE.ERROR_DIALOG);

		//課金APIで未定義エラーなら、エラーコード差し替え
		if(isPurchaseApi && responceCode == "STORE_SERVER_ERROR") {
			// For purchase calls, a generic STORE_SERVER_ERROR is shown with a purchase-specific
			// text key.
			responceCode = "STORE_SERVER_ERROR_PURCHASE_ANDROID";
		}
		
		// The usual outcome is a retry, because recoverMode is mostly the INIT state that failed.
		// For example, a failed item list API reopens at ITEM_LIST_API_INIT when the dialog
		// closes. Only a SAKASHO_API error from a call that is not a purchase, with a code
		// containing STORE_SERVER_ERROR, goes to ERROR_FINISH and back to the title.
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (errorType)=>{
			//SAKASHOAPIエラーで未定義エラーが発生したら、終了ダイアログ表示へ遷移
			if(errorType == APIErrorDialogCtrl.ERROR_TYPE.SAKASHO_API &&
				!isPurchaseApi && responceCode.Contains("STORE_SERVER_ERROR")) {
				ModeChange(MODE.ERROR_FINISH);
				return;
			}
			
			ModeChange(recoverMode);
		});
		// Exchange failures pass false here to silence the dialog's open sound.
		SA.m_CommonDialogCtrl.SetNeedsPlayOpenSE(isPlaySe);
	}

	//--------------------------------------------------------------------------
	public void ModeChange( MODE mode )
	{
		// Transitions made here are also reported to SQManager by name, but only when
		// SA.m_SQManager exists.
		m_Mode = mode;
		if(SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	//--------------------------------------------------------------------------
	private bool IsTriggerTutorial(TutorialManager.CATEGORY category, MODE tutorialRecoverMode) {
		// The category and return mode are stored even when the tutorial is already finished, so
		// the help-image path later reuses the category stored last.
		m_TutorialCategory = category;
		m_TutorialRecoverMode = tutorialRecoverMode;

		if (!SVO.user_data.IsFinishedTutorial(m_TutorialCategory)) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Shared by the header back button and the Android back key. In a direct exchanger entry it
	/// leaves from any mode. Otherwise only four settled modes react, and any other mode ignores
	/// the press, so it cannot fire during a slide animation.
	/// </summary>
	private void CallbackHeaderBackButton()
	{
		if(SVO.m_TransformShopToExchange == true)
		{
			// A quest entry (state 3) returns to the quest page, and any other value returns to my
			// page.
			if(SVO.QuestJumpState == 3)
			{
				//クエストで入場した場合、クエスト退場処理
				ModeChange(MODE.RETURN_QUEST_INIT);
			} else {
				ModeChange(MODE.RETURN_MY_PAGE_INIT);
			}

			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
			return;
		}
		switch (m_Mode) 
		{
			// Each list closes back to the top menu rather than leaving the shop.
			case MODE.ITEM_LIST_LOOP:
				ModeChange(MODE.ITEM_LIST_CLOSE_INIT);
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				break;
			case MODE.IAP_LIST_LOOP:
				ModeChange(MODE.IAP_LIST_CLOSE_INIT);
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				break;
			case MODE.EXCHANGE_LIST_LOOP:
				ModeChange(MODE.EXCHANGE_LIST_CLOSE_INIT);
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				break;
			case MODE.INPUT_WAIT_LOOP:
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				// From the top menu, QuestJumpState 2 returns to the quest page and any other
				// value returns to my page.
				if(SVO.QuestJumpState == 2)
				{
					//クエストで入場した場合、クエスト退場処理
					ModeChange(MODE.RETURN_QUEST_INIT);
				} else {
					ModeChange(MODE.RETURN_MY_PAGE_INIT);
				}
				break;
		}
	}
	
	//--------------------------------------------------------------------------
	private void Update() {

		// Passes the device shake to the character each frame. m_EmoteCtrl stays null until
		// PREFAB_LOAD_INIT.
		if(m_EmoteCtrl != null) {
			m_EmoteCtrl.SetOuterForceDirectly(SA.m_ShakePhysicsCtrl.GetShakedPos());
		}

		switch( m_Mode )
		{
			case MODE.START:
				m_IsExistRecover = false;
				m_IsExistNotFinishedSync = false;
				
				// In an additive load, the back-key stack of the scene underneath is kept and this
				// shop's handler is pushed on top of it.
				if (!SVO.m_IsSceneAdditive) {
					SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
				}

				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(CallbackHeaderBackButton);

				// Voices are unloaded before InitVoice picks the navi character whose bank
				// PREFAB_LOAD_INIT loads.
				SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

				InitVoice();

				ModeChange(MODE.ITEM_LIST_API_INIT);
				break;
			case MODE.ITEM_LIST_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				
				m_BaseProxy = ShopProxy.List();
				
				ModeChange(MODE.ITEM_LIST_API_LOOP);
				break;
			case MODE.ITEM_LIST_API_LOOP:
				// -1 means pending, and the loading indicator stays open until a result arrives.
				if (m_BaseProxy.GetStatusCode() == -1) {
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				if (m_BaseProxy.GetStatusCode() == 1) {
					HandleError(m_BaseProxy.GetErrorCode(), MODE.ITEM_LIST_API_INIT);
				} else {
					// A direct exchanger entry skips the gold shop list and the IAP sync check.
					if(SVO.m_TransformShopToExchange){
						ModeChange(MODE.PREFAB_LOAD_INIT);
					}else{
				    	ModeChange(MODE.GOLD_SHOP_LIST_API_INIT);
					}
				}
				break;
			case MODE.GOLD_SHOP_LIST_API_INIT:
				HelpButtonCloseRq();
				m_BaseProxy = GoldShopProxy.List();

				SA.m_APILoadingCtrl.OpenRq();
				ModeChange(MODE.GOLD_SHOP_LIST_API_LOOP);
				break;
			case MODE.GOLD_SHOP_LIST_API_LOOP:
				// This request is polled on m_callback_task_finish rather than on its status code.
				if (!m_BaseProxy.m_callback_task_finish) {
					break;
				}
				
				SA.m_APILoadingCtrl.CloseRq();
				if (m_BaseProxy.GetStatusCode() == 1) {
					HandleError(m_BaseProxy.GetErrorCode(), MODE.GOLD_SHOP_LIST_API_INIT);
				} else {
					ModeChange(MODE.IAP_LIST_API_INIT);
				}
				break;
			case MODE.IAP_LIST_API_INIT:
				//iOS更新保留が消えているので、走っていないかを判定する
				ModeChange(MODE.CHECK_NOT_FINISHED_SYNC_IAP_INIT);
				break;
			case MODE.IAP_LIST_API_LOOP:
				break;
			case MODE.CHECK_RECOVER_IAP_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// The result arrives through these callbacks. CHECK_RECOVER_IAP_LOOP does nothing,
				// and the callbacks move the mode on.
				SakashoAPIProxy.GetInAppPurchasingStatus (
					(response) => { //success
						SA.m_APILoadingCtrl.CloseRq();

						m_IsExistRecover = SakashoAPIProxy.IsExistTransaction(response);
						ModeChange(MODE.CHECK_NOT_FINISHED_SYNC_IAP_INIT);
					},
					(error) => { // error
						SA.m_APILoadingCtrl.CloseRq();
						HandleError(error.ErrorCode, MODE.CHECK_RECOVER_IAP_INIT);
					}
				);
				ModeChange(MODE.CHECK_RECOVER_IAP_LOOP);
				break;
			case MODE.CHECK_RECOVER_IAP_LOOP:
				break;
			case MODE.CHECK_NOT_FINISHED_SYNC_IAP_INIT:
				// IAP_SYNC_FLAG_KEY becomes 1 right after a store purchase succeeds and 0 after a
				// successful sync. A value of 1 here means a paid purchase was never synced, and a
				// missing key reads as -1.
				int isProgress = PlayerPrefsEx.GetInt("IAP_SYNC_FLAG_KEY", -1);
				m_IsExistNotFinishedSync = (isProgress == 1); 
				ModeChange(MODE.PREFAB_LOAD_INIT);
				break;
			case MODE.PREFAB_LOAD_INIT:
				// Initialises and wires every sub-controller. The callbacks registered here run
				// later from UI input.
				m_ShopBackGroundCtrl.Init();
				m_ShopFrontBackGroundCtrl.Init();

				m_EmoteRenderImageCtrl.Init();
				m_EmoteRenderImageCtrl.SetClickCallback(CallbackOnClickCharacter);
				if (SVO.m_TransformShopToExchange) {
					m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_EXCHANGE_POSITION);
				} else {
					m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_SHOP_POSITION);
				}

				// From here on m_EmoteCtrl is non-null, which enables the shake input and the idle
				// animation logic in Update.
				m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
				m_EmoteCtrl.Init(false);
				m_EmoteCtrl.SetCheckTrust(false);
				m_EmoteCtrl.LoadPSB();

				// ShopTop
				m_ShopTopCtrl.SetCallbackItemButton( () => { CallbackTopButtons(VIEW.ITEM); } );
				m_ShopTopCtrl.SetCallbackIapButton( () => { CallbackTopButtons(VIEW.IAP); } );

				m_HelpButtonCtrl.SetOnPointerClickCallback(HelpButtonCallbackProcess );
				
				// ShopItemList
				m_ShopItemListCtrl.Init( () => {
					ModeChange(MODE.ITEM_PURCHASE_DIALOG_INIT);
				} );
				m_ShopItemListCtrl.SetActive(false);
				
				// ShopIapList
				m_ShopIapListCtrl.Init(
					() => { //call back purchase
						// IAP_PURCHASE_INIT is set first and replaced by REGISTER_BIRTHDAY_INIT
						// when no birthday is registered. The birthday flow later resumes at
						// IAP_PURCHASE_INIT.
						ModeChange(MODE.IAP_PURCHASE_INIT);

						if(!SVO.shop_iap_list.IsRegisterBirthDay)
						{
							ModeChange(MODE.REGISTER_BIRTHDAY_INIT);
						}
					},
					() => { //call back Commercial
						ModeChange(MODE.WEBVIEW_COMMERCIAL_INIT);
					},
					() => { //call back Settlement
						ModeChange(MODE.WEBVIEW_SETTLEMENT_INIT);
					}
				);
				m_ShopIapListCtrl.SetActive(false);
				
				// ShopExchangeList
				m_ExchangeItemListCtrl.SetActive(false);
				
				// ShopExchangeDialog
				m_ExchangerDialogCtrl.InitDialog(
					() => { //call back execute
						// Only the open exchange dialog or the list may trigger the exchange, so a
						// second tap after the mode has moved on is ignored.
						if (m_Mode != MODE.EXCHANGE_DIALOG_LOOP && m_Mode != MODE.EXCHANGE_LIST_LOOP) {
							return;
						}
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
						ModeChange(MODE.EXCHANGE_API_INIT);
					}, 
					() => { //call back cancel
						if (m_Mode != MODE.EXCHANGE_DIALOG_LOOP && m_Mode != MODE.EXCHANGE_LIST_LOOP) {
							return;
						}
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
						ModeChange(MODE.EXCHANGE_DIALOG_CLOSE_INIT);
					},
					OnClickItemDetailsConfirmDialogOpenButton
				);
				m_ExchangerDialogCtrl.gameObject.SetActive(false);
				
				// ShopExchangeMaterialDialog
				m_ExchangeMaterialDialog = PrefabHolder.InstantiatePrefabTo<ItemBoxDialog>("itembox/ItemBoxDialogPrefab", m_DialogLayer);
				m_ExchangeMaterialDialog.Init(null);
				m_ExchangeMaterialDialog.gameObject.SetActive(false);
				
				// ShopExchangeMaterialDialog
				m_DropLocationDialog = PrefabHolder.InstantiatePrefabTo<DropLocationListDialog>("itembox/DropLocationListDialogPrefab", m_DialogLayer);
				// Each of the drop location dialog's buttons checks for
				// EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT before acting.
				m_DropLocationDialog.Init(OnClickGoToQuestPageButton, OnClickGoToRequestPageButton);
				m_DropLocationDialog.SetCloseButtonCallback(OnClickCloseDropLocationDialogButton);
				
				// ShopPurchaseResultDialog
				m_ShopItemPurchaseResultDialogCtrl.Init();
				m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
				
				// ShopItemPurchaseDialog
				m_ShopItemPurchaseDialogCtrl.Init();
				m_ShopItemPurchaseDialogCtrl.SetActive(false);

				// ShopRegisterBirthDayDialog
				m_ShopRegisterBirthDayDialogCtrl.Init();
				m_ShopRegisterBirthDayDialogCtrl.SetActive(false);

				// CharacterViewMessageCtrl
				m_CharacterViewMessageCtrl = PrefabHolder.InstantiatePrefabTo<CharacterViewMessageCtrl>("CommonUI/CharacterViewMessageMiniPrefab", m_CharacterMessageLayer);
				m_CharacterViewMessageCtrl.SetWindowPosition(Vector3.zero);
				
				// Header
				SA.m_HeaderCtrl.SetActiveUiObject(true);
				SA.m_HeaderCtrl.SetActiveBgObject(true);
				SA.m_HeaderCtrl.Init(true);
				
				if(!SVO.m_TransformShopToExchange) {
					SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("SHOP_TOP_HEADER_TITLE"));
				} else {
					SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("EXCHANGER_TITLE"));
				}
				SA.m_HeaderCtrl.SetCallbackReturnButton(CallbackHeaderBackButton);
				SA.m_HeaderCtrl.SetParent(m_HeaderLayer);

				// voice load
				SA.m_SoundManagerCtrl.LoadAsync(
					Adx2Const.CATEGORY.VOICE, VOICE_KEY_NAME, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.chara_id),
					string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.chara_id), false,
					null
				);

				ModeChange(MODE.PREFAB_LOAD_LOOP);
				break;
			case MODE.PREFAB_LOAD_LOOP:
				// The background, the front background and the character file must all be loaded
				// before the shop opens.
				if (!m_ShopBackGroundCtrl.IsFinishedLoad()) {
					break;
				}
				if (!m_ShopFrontBackGroundCtrl.IsFinishedLoad()) {
					break;
				}
				if (!m_EmoteCtrl.IsLoadedFile()) {
					break;
				}
				// The shop BGM is started only if it is not already playing, so a track that is
				// already running continues uninterrupted.
				if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(OutGameConst.bgm_Shop)) {

					SA.m_SoundManagerCtrl.PlayBGM(OutGameConst.bgm_Shop);
				}

				// Shop banners are loaded only outside the exchanger, and only when there is at
				// least one.
				if(m_View != VIEW.EXCHANGE && 0 < SVO.m_ShopBannerList.Count) {
					m_ShopBannerCtrl.gameObject.SetActive(true);
					ModeChange(MODE.SHOP_BANNER_LOAD_INIT);
				} else {
					m_ShopBannerCtrl.gameObject.SetActive(false);
					ModeChange(MODE.OPEN_INIT);
				}
				break;

			case MODE.SHOP_BANNER_LOAD_INIT:
				// Banner taps lead to the same views as the top buttons.
				List<ShopBannerParam> shopBannerList = CreateShopBannerParamList();
				m_ShopBannerCtrl.Initialize(shopBannerList, () =>
				{
					CallbackTopButtons(VIEW.ITEM);
				},
				() =>
				{
					CallbackTopButtons(VIEW.IAP);
				});

				// Each top button's balloon gets the text of the first banner of its type, as
				// ShopBannerVO sorts them.
				string firstItemText = ShopBannerVO.GetSortedListFirstText(SVO.m_ShopBannerList, SHOP_TRANSITION_TYPE.PURCHASE_ITEMS);
				string firstIapText = ShopBannerVO.GetSortedListFirstText(SVO.m_ShopBannerList, SHOP_TRANSITION_TYPE.IAP);
				m_ShopTopCtrl.SetButtonBalloonText(firstItemText, firstIapText);
				ModeChange(MODE.SHOP_BANNER_LOAD_LOOP);
				break;
			case MODE.SHOP_BANNER_LOAD_LOOP:
				if(m_ShopBannerCtrl.m_IsLoadCompleted)
				{
					if(0 < m_ShopBannerCtrl.GetErrorUrlList().Count)
					{
						ModeChange(MODE.SHOP_BANNER_LOAD_ERROR_DIALOG_INIT);
					}else
					{
						ModeChange(MODE.OPEN_INIT);
					}
				}
				break;
			case MODE.SHOP_BANNER_LOAD_ERROR_DIALOG_INIT:
				// Shows one failed URL per dialog. The first URL is removed, and the dialog's
				// close re-enters this state. With two failed URLs, two dialogs appear in turn,
				// and once the list read here is empty the shop opens.
				List<string> errorUrlList = m_ShopBannerCtrl.GetErrorUrlList();
				if(errorUrlList.Count == 0)
				{
					ModeChange(MODE.OPEN_INIT);
					break;
				}

				string url = errorUrlList.First();
				errorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() => { ModeChange(MODE.SHOP_BANNER_LOAD_ERROR_DIALOG_INIT); }, url);

				ModeChange(MODE.SHOP_BANNER_LOAD_ERROR_DIALOG_LOOP);
			break;
			case MODE.SHOP_BANNER_LOAD_ERROR_DIALOG_LOOP:
			break;

			case MODE.OPEN_INIT:
				// Closes the scene-change cover and opens the header and the character. OPEN_LOOP
				// waits until the cover reports closed.
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				
				SA.m_HeaderCtrl.OpenRq();
				m_EmoteRenderImageCtrl.OpenRq();
				ModeChange(MODE.OPEN_LOOP);
				break;
			case MODE.OPEN_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsClose()) {
					break;
				}
				ModeChange(MODE.TOP_OPEN_INIT);
				break;
			case MODE.SHOW_RECOVER_IAP_INIT:
				// Closing the notice starts the recovery sequence at GET_PAYMENTS_INIT.
				ShowDialogWithRecover(MODE.GET_PAYMENTS_INIT);
				ModeChange(MODE.SHOW_RECOVER_IAP_LOOP);
				break;
			case MODE.SHOW_RECOVER_IAP_LOOP:
				break;
			case MODE.GET_PAYMENTS_INIT:
				// IAP_TRY_CONTENT_ID_KEY is saved just before the store call and deleted after a
				// success, a known error or a sync. A value here means a purchase was interrupted,
				// so payments are checked; an empty value goes straight to recovery.
				string tryContentId = PlayerPrefsEx.GetString("IAP_TRY_CONTENT_ID_KEY", string.Empty);
				
				m_BaseDebug.Log(string.Format("tryContentId:{0}", tryContentId));
				
				if(StringExtension.IsNullOrNullStringOrEmpty(tryContentId)) {
					ModeChange(MODE.GET_PAYMENTS_SKIP);
				} else {
					ModeChange(MODE.GET_PAYMENTS_NEXT);
				}
				break;
			case MODE.GET_PAYMENTS_NEXT:
				SA.m_APILoadingCtrl.OpenRq();
				
				SakashoAPIProxy.InAppGetPayments(string.Empty, 
					(response)=>{ //success
						SA.m_APILoadingCtrl.CloseRq();
						
						response_InAppGetPayments = new Dictionary<string, object>(response);

						ModeChange(MODE.GET_PAYMENTS_NEX2);
					},
					(error) => { // error
						SA.m_APILoadingCtrl.CloseRq();
						// A failure here retries from the store's pending-transaction query.
						HandleError(error.ErrorCode, MODE.CHECK_RECOVER_IAP_INIT);
					}
				);
				ModeChange(MODE.GET_PAYMENTS_LOOP);
				break;
			case MODE.GET_PAYMENTS_NEX2:
				// When the last payment's product matches the saved attempt, it is stored as
				// IAP_BUY_CONTENT_ID_KEY, which IAP_SYNC_INIT prefers over the list selection. For
				// example, attempt 105 with last payment 105 stores 105, while last payment 104
				// only logs a warning. Both outcomes reach RUN_RECOVER_IAP_INIT; the unmatched one
				// goes through SKIP.
				string contentId = PlayerPrefsEx.GetString("IAP_TRY_CONTENT_ID_KEY", string.Empty);
				m_BaseDebug.Log(string.Format("contentId:{0}", contentId));
				bool tryRecover = false;
				string productId = SakashoAPIProxy.GetProductIdByPaymentLast(response_InAppGetPayments);
				if(!string.IsNullOrEmpty(productId)) {

					m_BaseDebug.Log(string.Format("lastproductId:{0}", productId));
					
					if(contentId == productId) {
						PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", productId);
						PlayerPrefsEx.Save();
						tryRecover = true;
					} else {
						m_BaseDebug.LogWarning(string.Format("tryContentId[{0}] != {1}", contentId, productId));
					}
				}
				
				m_BaseDebug.Log(string.Format("tryRecover:{0}", tryRecover));
				
				if(tryRecover) {
					ModeChange(MODE.RUN_RECOVER_IAP_INIT);
				} else {
					ModeChange(MODE.GET_PAYMENTS_SKIP);
				}
				break;
			case MODE.GET_PAYMENTS_LOOP:
				break;
			case MODE.GET_PAYMENTS_SKIP:
				ModeChange(MODE.RUN_RECOVER_IAP_INIT);
				break;
			case MODE.RUN_RECOVER_IAP_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				
				// The recover response may name a product. If it does, that id overwrites the buy
				// key before the sync.
				SakashoAPIProxy.InAppRecover( 
					(response) => { //success
						//PlayerPrefs保存内容をresponseにある内容に書き換える(sync用)
						string recoverProductId = SakashoAPIProxy.GetProductIdByResponseRecover(response);
						if(!string.IsNullOrEmpty(recoverProductId)) {

							m_BaseDebug.Log(string.Format("productId:{0}", recoverProductId));
							
							PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", recoverProductId);
							PlayerPrefsEx.Save();
						}
						SA.m_APILoadingCtrl.CloseRq();
						
						ModeChange(MODE.IAP_SYNC_INIT);
					},
					(error)=>{ //error
						SA.m_APILoadingCtrl.CloseRq();
						
						HandleError(error.ErrorCode, MODE.RUN_RECOVER_IAP_INIT);
					}
				);
				ModeChange(MODE.RUN_RECOVER_IAP_LOOP);
				break;
			case MODE.RUN_RECOVER_IAP_LOOP:
				break;
			case MODE.INPUT_WAIT_INIT:
				ModeChange(MODE.INPUT_WAIT_LOOP);
				break;
			case MODE.INPUT_WAIT_LOOP:
				break;
			case MODE.TOP_OPEN_INIT:
				// A direct exchanger entry never shows the top menu. ChangeView with EXCHANGE runs
				// the top close states, whose end opens the exchanger.
				if( SVO.m_TransformShopToExchange ) {
					ChangeView( m_View);
				} else {
					m_CurrentTime = 0.0f;
					m_ShopTopCtrl.SetActive(true);
					m_ShopTopCtrl.OpenRq();
					ModeChange(MODE.TOP_OPEN_LOOP);
				}
				break;
			case MODE.TOP_OPEN_LOOP:
				// The top menu counts as open only when both its open state and its slide have
				// completed.
				m_ShopTopCtrl.SetTime( m_CurrentTime );
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ShopTopCtrl.IsOpen()) {
					break;
				}
				if (!m_ShopTopCtrl.IsCompleteSlide()) {
					break;
				}
				ModeChange(MODE.TOP_INIT);
				break;
			case MODE.TOP_INIT:
				// When recovery is pending, the recovery notice opens instead of the greeting, and
				// the touch mask is left as it is.
				if (m_IsExistRecover || m_IsExistNotFinishedSync) {
					//現在リストは読み込めない前提
					ModeChange(MODE.SHOW_RECOVER_IAP_INIT);
				} else {
					PlayVoiceWithTopView();
					SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
					ModeChange(MODE.INPUT_WAIT_INIT);
				}
				break;
			case MODE.TOP_LOOP:
				break;
			case MODE.TOP_CLOSE_INIT:
				// The touch mask blocks input during the slide out. The view that opens next
				// clears it.
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);

				m_CurrentTime = 0.0f;
				m_ShopTopCtrl.CloseRq();
				ModeChange(MODE.TOP_CLOSE_LOOP);
				break;
			case MODE.TOP_CLOSE_LOOP:
				m_ShopTopCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ShopTopCtrl.IsClose()) {
					break;
				}
				if (!m_ShopTopCtrl.IsCompleteSlide()) {
					break;
				}
				
				m_ShopTopCtrl.SetActive(false);

				// m_View, set by ChangeView, picks the next view. The item list is reset to the
				// NORMAL type each time, and the exchanger begins with the item box API.
				if (m_View == VIEW.ITEM) {
					m_ShopItemListCtrl.ChangeList(ShopItemType.NORMAL);
					ModeChange(MODE.ITEM_LIST_OPEN_INIT);
				} else if (m_View == VIEW.IAP) {
					ModeChange(MODE.IAP_LIST_OPEN_INIT);
				} else if (m_View == VIEW.EXCHANGE) {
					ModeChange(MODE.ITEMBOXLIST_API_INIT);
				}
				break;

			case MODE.ITEM_LIST_OPEN_INIT:
				m_CurrentTime = 0.0f;
				// The gold flag is reset each time the list opens, so only a shortage from this
				// visit redirects to the IAP list.
				m_IsEnoughGold = true;
				m_ShopItemListCtrl.UpdateList();
				m_ShopItemListCtrl.SetActive(true);
				m_ShopItemListCtrl.OpenRq();
				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("SHOP_ITEM_LIST_HEADER_TITLE") );
				ModeChange(MODE.ITEM_LIST_OPEN_LOOP);
				break;
			case MODE.ITEM_LIST_OPEN_LOOP:

				m_ShopItemListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ShopItemListCtrl.IsOpen()) {
					break;
				}
				if (!m_ShopItemListCtrl.IsCompleteSlide()) {
					break;
				}

				PlayVoiceWithItemListView();
				SA.m_HadoopLogManager.Add("SHOP_ITEM_LIST_VIEW");
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);

				ModeChange(MODE.ITEM_LIST_INIT);
				break;
			case MODE.ITEM_LIST_INIT:
				ModeChange(MODE.ITEM_LIST_LOOP);
				break;
			case MODE.ITEM_LIST_LOOP:
				break;
			case MODE.ITEM_LIST_CLOSE_INIT:
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);

				m_CurrentTime = 0.0f;
				m_ShopItemListCtrl.CloseRq();
				ModeChange(MODE.ITEM_LIST_CLOSE_LOOP);
				break;
			case MODE.ITEM_LIST_CLOSE_LOOP:
				m_ShopItemListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ShopItemListCtrl.IsClose()) {
					break;
				}
				if (!m_ShopItemListCtrl.IsCompleteSlide()) {
					break;
				}
				
				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("SHOP_TOP_HEADER_TITLE") );
				m_ShopItemListCtrl.SetActive(false);
				ModeChange(MODE.TOP_OPEN_INIT);

				// TOP_OPEN_INIT is set first and replaced by IAP_LIST_OPEN_INIT when gold ran
				// short. During OBT the error dialog opens instead and the top menu reopens.
				if(!m_IsEnoughGold) {
					// ゴールドが足りなかったら課金リストへ遷移
					if (SVO.common_defines.is_obt_progress) {
						SA.m_CommonDialogCtrl.OpenShopOBTError();
					} else {
						ModeChange(MODE.IAP_LIST_OPEN_INIT);
					}
				}
				break;
			case MODE.ITEM_PURCHASE_DIALOG_INIT:
				m_ShopItemPurchaseDialogCtrl.SetActive(true);
				// The callback receives whether the gold is enough. Enough goes to the
				// confirmation. Not enough asks whether to buy gold: No reopens this dialog, and
				// Yes closes the item list with m_IsEnoughGold false so that the IAP list opens
				// next.
				m_ShopItemPurchaseDialogCtrl.OpenRqWithItem(
					m_ShopItemListCtrl.GetSelectedItemVO(), 
					(isEnough) => { 
						m_ShopItemPurchaseDialogCtrl.CloseRq(false);

						m_IsEnoughGold = isEnough;
						if (isEnough) {
							ModeChange(MODE.ITEM_PURCHASE_CONFIRM_INIT);
						} else {
							ShowDialogWithIapShop(
								() => { ModeChange(MODE.ITEM_PURCHASE_DIALOG_INIT); },
								() => { 
									m_ShopItemListCtrl.CloseRq();
									ModeChange(MODE.ITEM_LIST_LOOP); 

									if(!m_IsEnoughGold) {
										ModeChange(MODE.ITEM_LIST_CLOSE_INIT);
									}
								}
							);
						}
					},
					() => { // call back cancel
						// Cancel resets the flag, so closing the list later returns to the top.
						m_IsEnoughGold = true;
						m_ShopItemPurchaseDialogCtrl.CloseRq(true);
						ModeChange(MODE.ITEM_LIST_LOOP);
					},
					false
				);
				
				ModeChange(MODE.ITEM_PURCHASE_DIALOG_LOOP);
				break;
			case MODE.ITEM_PURCHASE_DIALOG_LOOP:
				break;
			case MODE.ITEM_PURCHASE_CONFIRM_INIT:
				// The purchase dialog's IsPurchasedGold value toggles the commercial-law button in
				// the confirmation. No reopens the quantity dialog.
				ShowDialogConfirmPurchaseItem(m_ShopItemPurchaseDialogCtrl.GetConfirmMessage(), m_ShopItemPurchaseDialogCtrl.IsPurchasedGold(),
					() => { // callback ok
						ModeChange(MODE.ITEM_PURCHASE_INIT);
					},
					() => { // callback cancel
						ModeChange(MODE.ITEM_PURCHASE_DIALOG_INIT);
					}
				);
				ModeChange(MODE.ITEM_PURCHASE_CONFIRM_LOOP);
				break;

			case MODE.ITEM_PURCHASE_CONFIRM_LOOP:
				break;

			case MODE.ITEM_PURCHASE_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				
				// The goods id, currency and count are read from the controllers at the moment of
				// sending.
				m_BaseProxy = ShopProxy.Buy(
					m_ShopItemListCtrl.GetSelectedItemVO().goods_id,
					m_ShopItemPurchaseDialogCtrl.GetPurchaseCurrency(),
					m_ShopItemPurchaseDialogCtrl.GetSelectedCount()
				);
				
				ModeChange(MODE.ITEM_PURCHASE_LOOP);
				break;
			case MODE.ITEM_PURCHASE_LOOP:
				if (m_BaseProxy.GetStatusCode() == -1) {
					break;
				}
				
				SA.m_APILoadingCtrl.CloseRq();
				
				if (m_BaseProxy.GetStatusCode() == 1) {
					// A failed buy is retried from the error dialog.
					HandleError(m_BaseProxy.GetErrorCode(), MODE.ITEM_PURCHASE_INIT);
				} else {
					ModeChange(MODE.ITEM_PURCHASE_RESULT_INIT);
				}
				break;
			case MODE.ITEM_PURCHASE_RESULT_INIT:
				m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
				// The close callback refreshes the purchase dialog and the selected list row after
				// the buy. The header's counters refresh at once.
				m_ShopItemPurchaseResultDialogCtrl.OpenRqWithItem(() => { 
														m_ShopItemPurchaseResultDialogCtrl.CloseRq(); 
														m_ShopItemPurchaseDialogCtrl.UpdateAfterBuy();
														m_ShopItemListCtrl.UpdateSelectedContent();
													},
													m_ShopItemPurchaseDialogCtrl.GetSelectItemName(),
													m_ShopItemPurchaseDialogCtrl.GetSelectedCount()
													);
				
				SA.m_HeaderCtrl.UpdateParameter();
				
				ModeChange(MODE.ITEM_PURCHASE_RESULT_LOOP);
				break;
			case MODE.ITEM_PURCHASE_RESULT_LOOP:
				if (!m_ShopItemPurchaseResultDialogCtrl.IsClose()) {
					break;
				}
				
				m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
				
				PlayVoiceAfterPurchase();

				// When IsFull reports true, the purchase dialog gets its own close-and-deactivate
				// pass. Otherwise control returns to the list directly.
				if (m_ShopItemPurchaseDialogCtrl.IsFull()) {
					ModeChange(MODE.ITEM_CANNOT_PURCHASE_INIT);
				} else {
					ModeChange(MODE.ITEM_LIST_LOOP);
				}
				break;

			case MODE.ITEM_CANNOT_PURCHASE_INIT:
				m_ShopItemPurchaseDialogCtrl.CloseRq(false);
				ModeChange(MODE.ITEM_CANNOT_PURCHASE_LOOP);
				break;
			case MODE.ITEM_CANNOT_PURCHASE_LOOP:
				if (!m_ShopItemPurchaseDialogCtrl.IsClose()) {
					break;
				}

				m_ShopItemPurchaseDialogCtrl.SetActive(false);
				ModeChange(MODE.ITEM_LIST_LOOP);
				break;

			case MODE.IAP_LIST_OPEN_INIT:
				m_CurrentTime = 0.0f;
				m_ShopIapListCtrl.UpdateList();
				m_ShopIapListCtrl.SetActive(true);
				m_ShopIapListCtrl.OpenRq();
				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("SHOP_IAP_LIST_HEADER_TITLE") );
				ModeChange(MODE.IAP_LIST_OPEN_LOOP);
				break;
			case MODE.IAP_LIST_OPEN_LOOP:
				m_ShopIapListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ShopIapListCtrl.IsOpen()) {
					break;
				}
				if (!m_ShopIapListCtrl.IsCompleteSlide()) {
					break;
				}
				
				SA.m_HadoopLogManager.Add("SHOP_PURCHASE_LIST_VIEW");
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange(MODE.IAP_LIST_INIT);
				break;
			case MODE.IAP_LIST_INIT:
				ModeChange(MODE.IAP_LIST_LOOP);
				break;
			case MODE.IAP_LIST_LOOP:
				break;
			case MODE.IAP_LIST_CLOSE_INIT:
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
				m_CurrentTime = 0.0f;
				m_ShopIapListCtrl.CloseRq();
				ModeChange(MODE.IAP_LIST_CLOSE_LOOP);
				break;
			case MODE.IAP_LIST_CLOSE_LOOP:
				m_ShopIapListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				if (!m_ShopIapListCtrl.IsClose()) {
					break;
				}
				if (!m_ShopIapListCtrl.IsCompleteSlide()) {
					break;
				}
				
				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("SHOP_TOP_HEADER_TITLE") );
				m_ShopIapListCtrl.SetActive(false);
				ModeChange(MODE.TOP_OPEN_INIT);
				break;
			case MODE.IAP_PURCHASE_INIT:
				// Refuses the purchase before the store is called if it would push gold past
				// BUY_GOLD_COIN_MAX_AMOUNT. Holding 9,000 with a 1,000 package and a cap of 9,500
				// gives 10,000 > 9,500, so the over-amount dialog opens and its close returns to
				// IAP_LIST_LOOP. Reaching the cap exactly is allowed.
				int currentGold = SVO.user_data.gold_coin;
				int addGold = SVO.shop_iap_list.GetVoById(m_ShopIapListCtrl.GetSelectedIapId()).label;
				int maxGold = game_const_mast_Proxy.Get_int("BUY_GOLD_COIN_MAX_AMOUNT");
				
				// 所持上限を超えないかをチェック
				if(currentGold + addGold > maxGold) {
					ShowDialogOverPurchaseIapAmount(MODE.IAP_LIST_LOOP);
					ModeChange(MODE.ERROR_DIALOG);
					break;
				}
				
				//ここで試行したのを保存して、セーブしておく
				PlayerPrefsEx.SetString("IAP_TRY_CONTENT_ID_KEY", m_ShopIapListCtrl.GetSelectedIapId().ToString());
				PlayerPrefsEx.Save();
				
				SA.m_APILoadingCtrl.OpenRq();
				
				SakashoAPIProxy.InAppPurchase(m_ShopIapListCtrl.GetSelectedIapId(), 
					(response) => { //success
						// Sets the sync flag and the buy key and drops the try key, all in one
						// save before syncing. If the sync never finishes, the flag stays at 1 and
						// the next visit's check finds it.
						PlayerPrefsEx.SetInt("IAP_SYNC_FLAG_KEY", 1);
						PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", m_ShopIapListCtrl.GetSelectedIapId().ToString());

						// 念のため、試行中データをはく
						PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
						PlayerPrefsEx.Save();
						
						SA.m_APILoadingCtrl.CloseRq();
						
						ModeChange(MODE.IAP_SYNC_INIT);
					},
					(error) => { // error
						SA.m_APILoadingCtrl.CloseRq();

						// An existing transaction leads to the recovery notice and back to the
						// list. A monthly limit parses the limit details. Any other code goes to
						// HandleError as a purchase error and back to IAP_LIST_LOOP.
						if(error.ErrorCode == "PRODUCT_TRANSACTION_EXISTS") {
							PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
							PlayerPrefsEx.Save();
							
							m_IsExistRecoverFromIapList = true;
							ModeChange(MODE.SHOW_RECOVER_IAP_INIT);
							
						}else if(error.ErrorCode == "MONTHLY_TOTAL_AMOUNT_OVER") {
							
							PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
							PlayerPrefsEx.Save();
							
							// The detail JSON is parsed with MiniJSON, and the age and
							// payment_limit_yen fields are read from it.
							var dict = MiniJSON.Json.Deserialize(error.ErrorDetailJSON) as Dictionary<string, object>;
							m_IapAge = DictionaryUtil.GetInt(dict, "age");
							m_IapMonthlyLimitAmount = DictionaryUtil.GetInt(dict, "payment_limit_yen");
							
							ModeChange(MODE.IAP_PURCHASE_MONTHLY_ERROR_INIT);
							
						} else {
							HandleError(error.ErrorCode, MODE.IAP_LIST_LOOP, true);
						}
					}
				);
				ModeChange(MODE.IAP_PURCHASE_LOOP);
				break;
			case MODE.IAP_PURCHASE_LOOP:
				break;
				
			case MODE.IAP_PURCHASE_MONTHLY_ERROR_INIT:
				m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
				m_ShopItemPurchaseResultDialogCtrl.OpenRqWithIapMonthlyError(m_IapAge, m_IapMonthlyLimitAmount, 
					() => { 
						m_ShopItemPurchaseResultDialogCtrl.CloseRq(); 
					});
				
				ModeChange(MODE.IAP_PURCHASE_MONTHLY_ERROR_LOOP);
				break;
				
			case MODE.IAP_PURCHASE_MONTHLY_ERROR_LOOP:
				if (!m_ShopItemPurchaseResultDialogCtrl.IsClose()) {
					break;
				}
				
				m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
				
				// Returns to the settled list through IAP_LIST_INIT.
				ModeChange(MODE.IAP_LIST_INIT);
				
				break;
			
			case MODE.IAP_SYNC_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				//お詫び処理などのため、購入したIAPのIDを覚えておく
				m_SyncIapID = string.Empty;

				//アプリ再起動でブランクだったelseパターンに来る
				string buyContentId = PlayerPrefsEx.GetString("IAP_BUY_CONTENT_ID_KEY", string.Empty);
				if(!StringExtension.IsNullOrNullStringOrEmpty(buyContentId)) {
					m_SyncIapID = buyContentId;
				} else {
					m_SyncIapID = m_ShopIapListCtrl.GetSelectedIapId().ToString();
				}

				// The sync sends the chosen id. A failure retries from IAP_SYNC_INIT and leaves
				// all saved keys in place.
				m_BaseProxy = PurchaseProxy.Sync(m_SyncIapID, null, null);	
				
				ModeChange(MODE.IAP_SYNC_LOOP);
				break;
			case MODE.IAP_SYNC_LOOP:
				if (m_BaseProxy.GetStatusCode() == -1) {
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				if (m_BaseProxy.GetStatusCode() == 1) {
					HandleError(m_BaseProxy.GetErrorCode(), MODE.IAP_SYNC_INIT);
				} else {
					// After a successful sync, all three keys are cleared so that the next visit
					// finds nothing to recover.
					PlayerPrefsEx.SetInt("IAP_SYNC_FLAG_KEY", 0);
					PlayerPrefsEx.DeleteKey("IAP_BUY_CONTENT_ID_KEY");
					// ここで試行中データをはく
					PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
					PlayerPrefsEx.Save();
					
					int goldAfter = SVO.purchase_sync_response.gold_coin_after;
					int goldBefore = SVO.purchase_sync_response.gold_coin_before;
					
					// Gold gained by the sync, for example before 500 and after 1,500 gives 1,000,
					// which opens the result dialog. Zero or less means nothing was granted, and
					// the flow returns to the top input wait when it came from startup recovery,
					// or to the IAP list otherwise.
					int deltaGold = goldAfter - goldBefore;
					if( deltaGold <= 0) {
						// Syncが成功しても付与されない場合
						m_SyncIapID = string.Empty;
						if( m_IsExistRecover || m_IsExistNotFinishedSync) {
							m_IsExistRecover = false;
							m_IsExistNotFinishedSync = false;
							ModeChange(MODE.INPUT_WAIT_INIT);
						} else {
							m_IsExistRecover = false;
							m_IsExistNotFinishedSync = false;
							ModeChange(MODE.IAP_LIST_LOOP);
						}
					} else {
						ModeChange(MODE.IAP_PURCHASE_RESULT_INIT);
					}
				}
				break;
				
			case MODE.IAP_PURCHASE_RESULT_INIT:
				// The purchase sound plays as the result dialog opens. The header refreshes below.
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ShopPurchaseGold);
				m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
				m_ShopItemPurchaseResultDialogCtrl.OpenRqWithIap(() => { 
					m_ShopItemPurchaseResultDialogCtrl.CloseRq();

					//キラキラアイテムの受け取りへ飛ばす
					ShopIapListVO.IapItemVO iapVO = SVO.shop_iap_list.GetVoById(int.Parse(m_SyncIapID));
					if(iapVO == null) {
						m_SyncIapID = string.Empty;
						ModeChangeFromIsExistRecover();
					} else {
						if(iapVO.group_key >= game_const_mast_Proxy.Get_int("SUP_TICKET_GROUP_KEY")) {
							ModeChange(MODE.IAP_ITEM_SEND_RESULT_INIT);
						} else {
							//IapIDをクリアして、リストに戻す
							m_SyncIapID = string.Empty;
							ModeChangeFromIsExistRecover();
						}
					}
				});
				
				SA.m_HeaderCtrl.UpdateParameter();
				
				ModeChange(MODE.IAP_PURCHASE_RESULT_LOOP);
				break;
				
			case MODE.IAP_ITEM_SEND_RESULT_INIT:
				// When the granted item or its master row is missing, the error is logged and the
				// flow goes back to the IAP list without the item dialog.
				if(SVO.purchase_sync_response.iapGetItem == null) {
					m_BaseDebug.LogError("iapGetItem is null!");
					ModeChange(MODE.IAP_LIST_LOOP);
				}else{
					
					item_mast_VO itemVO = item_mast_Proxy.GetItemMasterFromID(SVO.purchase_sync_response.iapGetItem.item_id);
					if(itemVO == null) {
						m_BaseDebug.LogError(string.Format("item[{0}] is Not found at master", SVO.purchase_sync_response.iapGetItem.item_id));
						ModeChange(MODE.IAP_LIST_LOOP);
					} else {
						// The count shown is the change in holdings, for example 3 before and 5
						// after shows 2.
						int num = SVO.purchase_sync_response.iapGetItem.cnt_after - SVO.purchase_sync_response.iapGetItem.cnt_before;
						m_ShopItemPurchaseResultDialogCtrl.OpenRqWithIapItemGet
						(itemVO.item_id, itemVO.name, itemVO.item_type, itemVO.icon_type, (RarityType)itemVO.rarity, num, 
							() => {
							//課金アイテムを受け取りましたというダイアログを出し、その後のアクション
							ShopIapListVO.IapItemVO iapVO = SVO.shop_iap_list.GetVoById(int.Parse(m_SyncIapID));
							if(iapVO != null) {
								
								// buy_limit above zero marks a limited package. Its bought count
								// is taken from the sync response, and it leaves the list once the
								// count reaches the limit, so limit 1 with count 1 removes it.
								if(0 < iapVO.buy_limit) {
									iapVO.bought_quantity = SVO.purchase_sync_response.purchase_count;

									if(iapVO.buy_limit <= iapVO.bought_quantity) {
										SVO.shop_iap_list.List.Remove(iapVO);
									}

									m_ShopIapListCtrl.UpdateList();

									ModeChangeFromIsExistRecover();
								} else {
									ModeChangeFromIsExistRecover();
								}
							} else {
								ModeChangeFromIsExistRecover();
							}
							
							// The dialog closes and the id is cleared after the next mode has been
							// chosen.
							m_ShopItemPurchaseResultDialogCtrl.CloseRq();
							m_SyncIapID = string.Empty;
						});
						
						ModeChange(MODE.IAP_ITEM_SEND_RESULT_LOOP);
					}
				}
				break;
				
			case MODE.IAP_ITEM_SEND_RESULT_LOOP:
				break;
				
			case MODE.IAP_PURCHASE_RESULT_LOOP:
				//ここはlogicMODEから抜けられるので、個別に遷移で対応
				break;
				
			case MODE.ITEMBOXLIST_API_INIT:
				m_BaseDebug.Log("アイテム一覧取得API");
				SA.m_APILoadingCtrl.OpenRq();
				// ItemBoxProxy keeps the request in its static m_List, which the next state polls.
				ItemBoxProxy.List(null);
				ModeChange(MODE.ITEMBOXLIST_API_LOOP);
				break;
			case MODE.ITEMBOXLIST_API_LOOP:
				if (!ItemBoxProxy.m_List.m_callback_task_finish) {
					break;
				}
				// On success the loading indicator stays open through the exchanger list API and
				// is closed in EXCHANGE_LIST_API_LOOP.
				if (ItemBoxProxy.m_List.GetStatusCode() == 1) {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(ItemBoxProxy.m_List.GetErrorCode(), MODE.ITEMBOXLIST_API_INIT);
				} else {
					if (m_View == VIEW.EXCHANGE) {
						// Surprise tickets are gathered only for the exchanger view, and
						// HasSupriseTicket reads them.
						m_SupriseTicketIdList = SVO.item_list.GetSupriseTicketIdList();
					}
					ModeChange(MODE.EXCHANGE_LIST_API_INIT);
				}
				break;
			case MODE.EXCHANGE_LIST_API_INIT:
				m_BaseDebug.Log("交換所一覧取得API");
				// ExchangerProxy keeps the request in its static m_ExchangerList.
				ExchangerProxy.List();
				ModeChange(MODE.EXCHANGE_LIST_API_LOOP);
				break;
			case MODE.EXCHANGE_LIST_API_LOOP:
				if (!ExchangerProxy.m_ExchangerList.m_callback_task_finish) {
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				if (ExchangerProxy.m_ExchangerList.GetStatusCode() == 1) {
					HandleError(ExchangerProxy.m_ExchangerList.GetErrorCode(), MODE.EXCHANGE_LIST_API_INIT);
				} else {
					// After an exchange, the selected exchanger is looked up by exchange_id in the
					// fresh list so that the dialog shows updated data. If that id is no longer
					// listed, the selection and the dialog information become null.
					if (m_IsExchange) {
						SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
						m_IsExchange = false;
						bool isNull = true;
						for (int i = 0; i < SVO.m_ExchangerList.Count; i++) {
							if (SVO.m_ExchangerList[i].exchange_id == m_ExchangeItemListCtrl.m_SelectedExchangerVO.exchange_id) {
								m_ExchangeItemListCtrl.m_SelectedExchangerVO = SVO.m_ExchangerList[i];
								m_ExchangerDialogCtrl.SetInformation(SVO.m_ExchangerList[i], OnMaterialItemButton);
								m_ExchangerDialogCtrl.LoadIcons();
								isNull = false;
							}
						}
						if (isNull) {
							m_ExchangeItemListCtrl.m_SelectedExchangerVO = null;
							m_ExchangerDialogCtrl.SetInformation(null, OnMaterialItemButton);
						}
					}
					// The first visit loads banners and builds the list. Later refreshes only
					// update the items in place.
					if (!m_IsInitialize) {
						ModeChange(MODE.EXCHANGE_BANNER_LOAD_INIT);
					} else {
						ModeChange(MODE.EXCHANGE_UPDATE_INIT);
					}
				}
				break;
			case MODE.EXCHANGE_BANNER_LOAD_INIT:
				List<ExchangerBannerParam> eventBannerList = CreateEventBannerParamList();
				// Both banner controllers report the id of a tapped banner to
				// OnUpdateBannerContent.
				m_ExchangeBannerCtrl.Initialize(eventBannerList, OnUpdateBannerContent);

				m_bannerSummonParams = new List<ExchangerSummonBannerParam>();
				m_bannerSummonParams = CreateSummonBannerList();
				m_ExchangeSummonBannerCtrl.Initialize(m_bannerSummonParams,OnUpdateBannerContent);

				ModeChange(MODE.EXCHANGE_BANNER_LOAD_LOOP);
				break;
			case MODE.EXCHANGE_BANNER_LOAD_LOOP:
				// Waits until both banner controllers finish loading.
				if(!m_ExchangeBannerCtrl.m_IsLoadCompleted)
				{
					break;
				}

				if(!m_ExchangeSummonBannerCtrl.m_IsLoadCompleted)
				{
					break;
				}

				ModeChange(MODE.EXCHANGE_CONTENTS_INIT);
				break;
			case MODE.EXCHANGE_CONTENTS_INIT:
				m_ExchangeItemListCtrl.SetActive(true);
				// The list controller is initialised once. Its item tap is accepted only in
				// EXCHANGE_LIST_LOOP, where it plays the confirm voice and opens the exchange
				// dialog.
				if (!m_ExchangeItemListCtrl.isInitListComplete) {
					m_ExchangeItemListCtrl.Init(() =>
					{
						if (m_Mode != MODE.EXCHANGE_LIST_LOOP) {
							return;
						}

						PlayVoiceConfirmExchangeItem();
						ModeChange(MODE.EXCHANGE_DIALOG_OPEN_INIT);
					}, m_CurrentExchangerType, m_CurrentExchangerDisplayType, m_SupriseTicketIdList);

				}
				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("EXCHANGER_TITLE") );
				ModeChange(MODE.EXCHANGE_CONTENTS_LOOP);
				break;
			case MODE.EXCHANGE_CONTENTS_LOOP:
				if (!m_ExchangeItemListCtrl.isInitListComplete) {
					break;
				}
				ModeChange(MODE.EXCHANGE_LIST_OPEN_INIT);
				break;
				
			case MODE.EXCHANGE_UPDATE_INIT:
				// Refreshes with the current type, display mode and banner filter, then goes to
				// EXCHANGE_LIST_INIT without a slide animation.
				m_ExchangeItemListCtrl.UpdateListItem(m_CurrentExchangerType, m_CurrentExchangerDisplayType, m_SelectedEventBanenrId);

				UpdateEventBannerExchageableIcon();

				ModeChange(MODE.EXCHANGE_LIST_INIT);
				break;
			case MODE.EXCHANGE_UPDATE_LOOP:
				ModeChange(MODE.EXCHANGE_LIST_INIT);
				break;
			case MODE.EXCHANGE_LIST_OPEN_INIT:
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
				m_CurrentTime = 0.0f;
				m_ExchangeItemListCtrl.OpenRq();

				// On the first open, the top buttons get the current type and the ticket flag, and
				// only the event banner opens. The summon banner is marked closed so that a later
				// switch to Special reopens it.
				if (!m_IsInitialize) {
					m_ExchangeTopButtonsCtrl.Init(m_CurrentExchangerType, HasSupriseTicket, OnClickExchangerTypeButton, OnClickExchangerDisplyTypeButton);
					m_ExchangeTopButtonsCtrl.OpenRq();
					m_ExchangeBannerCtrl.OpenRq();
					m_ExchangeSummonBannerCtrl.m_IsClosed = true;
				}
				else
				{
					m_ExchangeItemListCtrl.UpdateListItem(m_CurrentExchangerType, m_CurrentExchangerDisplayType, m_SelectedEventBanenrId);
					// On later opens, the banner that belongs to the current type is reopened if
					// it was closed by a type switch.
					if(m_CurrentExchangerType == ExchangerType.Event && m_ExchangeBannerCtrl.m_IsClosed)
					{
						m_ExchangeBannerCtrl.OpenRq();
					}
					else if(m_CurrentExchangerType == ExchangerType.Special && m_ExchangeSummonBannerCtrl.m_IsClosed)
					{
						m_ExchangeSummonBannerCtrl.OpenRq();
					}
				}
				UpdateEventBannerExchageableIcon();

				ModeChange(MODE.EXCHANGE_LIST_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_LIST_OPEN_LOOP:

				m_ExchangeItemListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ExchangeItemListCtrl.IsOpen()) {
					break;
				}
				if (!m_ExchangeItemListCtrl.IsCompleteSlide()) {
					break;
				}

				// The first open also waits for the top buttons' and the event banner's animations
				// before marking the exchanger as initialised.
				if(!m_IsInitialize)
				{
					if (!m_ExchangeTopButtonsCtrl.isAnimationCompleted) {
					break;
					}
					
					if(!m_ExchangeBannerCtrl.m_IsAnimationCompleted)
					{
						break;
					}

					m_IsInitialize = true;
				}

				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange(MODE.EXCHANGE_LIST_INIT);

				break;
			case MODE.EXCHANGE_LIST_INIT:
				// An unfinished exchanger tutorial runs first and then returns to this same state,
				// where the finished check lets it pass.
				if(IsTriggerTutorial(TutorialManager.CATEGORY.EXCHANGER, MODE.EXCHANGE_LIST_INIT))
				{
					ModeChange(MODE.TUTORIAL_LOAD_INIT);
				}
				else
				{
					// The greeting is chosen once per scene: a new-item line if the list has new
					// items, otherwise the normal exchanger line.
					if (!m_IsFirstExchange) {

						if (!m_ExchangeItemListCtrl.IsExistNewItems()) {
							PlayVoiceWithExchangeTopView();
						} else {
							PlayVoiceAddedNewExchangeItem();
						}
						m_IsFirstExchange = true;
					}
					// Banners are made interactive again here after OnUpdateBannerContent disabled
					// them. The summon banner accepts taps only for Special.
					m_ExchangeBannerCtrl.SetInteractive(true);
					m_ExchangeSummonBannerCtrl.SetInteractive(m_CurrentExchangerType == ExchangerType.Special);
					SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );
					ModeChange(MODE.EXCHANGE_LIST_LOOP);
				}
				break;
			case MODE.EXCHANGE_LIST_LOOP:
				break;
			case MODE.EXCHANGE_DIALOG_OPEN_INIT:
				m_ExchangerDialogCtrl.gameObject.SetActive(true);
				m_ExchangerDialogCtrl.SetInformation(m_ExchangeItemListCtrl.m_SelectedExchangerVO, OnMaterialItemButton);
				m_ExchangerDialogCtrl.OpenRq();
				
				ModeChange(MODE.EXCHANGE_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_DIALOG_OPEN_LOOP:
				if (!m_ExchangerDialogCtrl.IsOpen()) {
					break;
				}
				// Icons are loaded only after the dialog reports open.
				m_ExchangerDialogCtrl.LoadIcons();
				ModeChange(MODE.EXCHANGE_DIALOG_LOOP);
				break;
			case MODE.EXCHANGE_DIALOG_LOOP:
				break;
			case MODE.EXCHANGE_ITEM_DETAIL_DIALOG_OPEN_INIT:
				// The detail dialog shows the exchanger that the exchange dialog currently holds.
				m_ItemDetailsConfirmCtrl.InitializeDialog(m_ExchangerDialogCtrl.selectedExchangerVo, OnClickItemDetailsConfirmDialogCloseButton);
				ModeChange(MODE.EXCHANGE_ITEM_DETAIL_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_ITEM_DETAIL_DIALOG_OPEN_LOOP:
				if(!m_ItemDetailsConfirmCtrl.IsOpenDialog())
				{
					break;
				}
				ModeChange(MODE.EXCHANGE_ITEM_DETAIL_DIALOG_LOOP);
				break;
			case MODE.EXCHANGE_ITEM_DETAIL_DIALOG_CLOSE_INIT:
				m_ItemDetailsConfirmCtrl.CloseDialogRq();

				// ボイスを再度読み込み
				SA.m_SoundManagerCtrl.StopAllVoice();
				SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
				SA.m_SoundManagerCtrl.LoadAsync(
					Adx2Const.CATEGORY.VOICE, VOICE_KEY_NAME, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.chara_id),
					string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.chara_id), false,
					null
				);

				ModeChange(MODE.EXCHANGE_ITEM_DETAIL_DIALOG_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_ITEM_DETAIL_DIALOG_CLOSE_LOOP:
				// Waits only while the dialog is still closing and the voice load is still
				// running. Either one finishing lets it continue.
				if (!m_ItemDetailsConfirmCtrl.IsCloseDialog() && SA.m_SoundManagerCtrl.m_IsLoading) {
					break;
				}

				m_ItemDetailsConfirmCtrl.DisableDialog();
				ModeChange(MODE.EXCHANGE_DIALOG_LOOP);
				break;
				
			case MODE.EXCHANGE_ITEM_DETAIL_DIALOG_LOOP:
				break;
				
			case MODE.EXCHANGE_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// Exchanges the selected exchanger with the count chosen in the dialog.
				ExchangerProxy.Execute(m_ExchangeItemListCtrl.m_SelectedExchangerVO.exchange_id, m_ExchangerDialogCtrl.countNumber);
				ModeChange(MODE.EXCHANGE_API_LOOP);
				break;
			case MODE.EXCHANGE_API_LOOP:
				if (!ExchangerProxy.m_ExchangerExecute.m_callback_task_finish) {
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				if (ExchangerProxy.m_ExchangerExecute.GetStatusCode() == 1) {
					m_ExchangerDialogCtrl.CloseRq();
					// On an expired error, retry goes to the item box refresh, which reloads the
					// lists. Any other error reopens the exchange dialog. Both errors suppress the
					// dialog's open sound.
					if (ExchangerProxy.m_ExchangerExecute.GetErrorCode() != "errors.exchange.expired") {
						HandleError(ExchangerProxy.m_ExchangerExecute.GetErrorCode(), MODE.EXCHANGE_DIALOG_OPEN_INIT, false, false);
					} else {
						HandleError(ExchangerProxy.m_ExchangerExecute.GetErrorCode(), MODE.ITEMBOXLIST_API_INIT, false, false);
					}
				} else {
					// Success resets the reward cursor and flags the next list refresh to rebind
					// the selection.
					m_IsExchange = true;
					m_ExchangeReward = null;
					m_ExchangeRewardIndex = 0;
					
					m_ExchangerDialogCtrl.CloseRq();
					ModeChange(MODE.EXCHANGE_LIST_CHECK_INIT);
				}
				break;
				
			case MODE.EXCHANGE_LIST_CHECK_INIT:

				// Handles one reward per pass. Once the index reaches the count, the receive
				// dialog follows. Example: with [new character A, item], A's entry dialog opens,
				// its close returns here, and index 1 (the item) leads to the receive dialog. A
				// character reward with none of the three flags, or any non-character reward, ends
				// the walk at once.
				if (SVO.m_ExchangeRewardList.Count <= m_ExchangeRewardIndex) {
					ModeChange(MODE.EXCHANGE_LIST_CHECK_LOOP);
				} else {
					if (SVO.m_ExchangeRewardList != null
						&& SVO.m_ExchangeRewardList [m_ExchangeRewardIndex] != null) {
						m_ExchangeReward = SVO.m_ExchangeRewardList [m_ExchangeRewardIndex];
						++m_ExchangeRewardIndex;
					}

					if (m_ExchangeReward != null) {
						if (m_ExchangeReward.m_RewardType == RewardType.CHARA) {
							CharaRewardVO charaRewardVO = m_ExchangeReward as CharaRewardVO;
							if (charaRewardVO.isNew) {
								// isNew takes priority over isLimitOver, and isLimitOver over
								// isSoul.
								ModeChange (MODE.NEW_CHARA_ENTRY_INIT);
							}else if (charaRewardVO.isLimitOver) {
								ModeChange (MODE.CHARA_RANK_UP_EVENT_INIT);
							}else if (charaRewardVO.isSoul) {
								ModeChange(MODE.CHARA_SOUL_EVENT_INIT);
							} else {
								ModeChange(MODE.EXCHANGE_LIST_CHECK_LOOP);
							}
						} else {
							ModeChange (MODE.EXCHANGE_LIST_CHECK_LOOP);
						}
					} else {
						ModeChange (MODE.EXCHANGE_LIST_CHECK_LOOP);
					}
				}
				break;
				
			case MODE.EXCHANGE_LIST_CHECK_LOOP:
				ModeChange(MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_INIT);
				break;

			case MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_INIT:
				m_ExchangeMaterialDialog.gameObject.SetActive(true);
				// Moves the dialog to the last sibling so it draws above the other dialogs on the
				// layer.
				m_ExchangeMaterialDialog.transform.SetAsLastSibling();
				m_ExchangeMaterialDialog.OpenRq();
				ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP:
				// The settled state while the material dialog is shown. Its close and drop
				// location buttons act only here.
				if (!m_ExchangeMaterialDialog.IsOpen()) {
					break;
				}
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_INIT:
				m_ExchangeMaterialDialog.CloseRq();
				ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_LOOP:
				if (!m_ExchangeMaterialDialog.IsClose()) {
					break;
				}
				m_ExchangeMaterialDialog.gameObject.SetActive(false);
				ModeChange(MODE.EXCHANGE_DIALOG_LOOP);
				break;
				
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// The callback fills the dialog's list. The next state polls DropProxy's static
				// m_DropLocation for completion.
				DropProxy.DropLocation(m_SearchDropId, (locationVO)=>{
					m_DropLocationDialog.UpdateScrollList(locationVO);
				});
				ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_LOOP:
				if(!DropProxy.m_DropLocation.m_callback_task_finish) {
					break;
				}
				
				// The loading overlay is closed on both the error and the success path.
				if(DropProxy.m_DropLocation.GetStatusCode() == 1) {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(DropProxy.m_DropLocation.GetErrorCode(), MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT);
				} else {
					SA.m_APILoadingCtrl.CloseRq();
					
					ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT);
				}
				break;
				
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT:
				m_DropLocationDialog.transform.SetAsLastSibling();
				// The open callback enters the WAIT state, where the dialog's jump and close
				// buttons act.
				m_DropLocationDialog.OpenRq(() => {
					ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT);	
				});
				ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_LOOP:
				break;
				
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_INIT:
				// The close callback returns to the settled material dialog state.
				m_DropLocationDialog.CloseRq(() => { ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP); });
				ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_LOOP:
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT:
				break;
			case MODE.EXCHANGE_DIALOG_CLOSE_INIT:
				m_ExchangerDialogCtrl.CloseRq();
				ModeChange(MODE.EXCHANGE_DIALOG_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_DIALOG_CLOSE_LOOP:
				if (!m_ExchangerDialogCtrl.IsClose()) {
					break;
				}
				m_ExchangerDialogCtrl.gameObject.SetActive(false);
				// Reset runs after the dialog has fully closed and been hidden.
				m_ExchangerDialogCtrl.Reset();
				ModeChange(MODE.EXCHANGE_LIST_LOOP);
				break;
				
			case MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_INIT:
				string message = string.Empty;
				// Four texts are chosen by whether the selection is a character and whether the
				// reward's present flag is set. The flag picks the *_MAX text; for example, a
				// character with present set uses the CHARA_MAX text. Each is formatted with the
				// item name and the count.
				if (m_ExchangeItemListCtrl.IsTypeCharacter()) {
					if (m_ExchangeReward == null || m_ExchangeReward.present == false) {
						message = string.Format(text_mast_Proxy.Get_string("EXCHANGE_RECEIVE_DIALOG_DECISION_EXPLANATION_CHARA"), 
							m_ExchangeItemListCtrl.GetSelectItemName(), m_ExchangerDialogCtrl.countNumber.ToString());
					} else {
						message = string.Format(text_mast_Proxy.Get_string("EXCHANGE_RECEIVE_DIALOG_DECISION_EXPLANATION_CHARA_MAX"), 
							m_ExchangeItemListCtrl.GetSelectItemName(), m_ExchangerDialogCtrl.countNumber.ToString());
					}
				} else {
					if (m_ExchangeReward == null || m_ExchangeReward.present == false) {
						message = string.Format(text_mast_Proxy.Get_string("EXCHANGE_RECEIVE_DIALOG_DECISION_EXPLANATION"), 
							m_ExchangeItemListCtrl.GetSelectItemName(), m_ExchangerDialogCtrl.countNumber.ToString());
					} else {
						message = string.Format(text_mast_Proxy.Get_string("EXCHANGE_RECEIVE_DIALOG_DECISION_EXPLANATION_MAX"), 
							m_ExchangeItemListCtrl.GetSelectItemName(), m_ExchangerDialogCtrl.countNumber.ToString());
					}
				}
				
				SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
					text_mast_Proxy.Get_string("EXCHANGE_DIALOG_DECISION_TITLE"),
					message, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), 
					() => { 
						// Accepts OK only in the receive dialog's loop, so a repeated press is
						// ignored once closing has begun.
						if (m_Mode != MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_LOOP) {
							return;
						}
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
						ModeChange(MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT);
						PlayVoiceResultExchangeItem();
					},
					false, string.Empty, null, false, false);
				SA.m_CommonDialogCtrl.EnableMessageRichText(true);
				ModeChange(MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_LOOP);
				break;
				
			case MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_LOOP:
				break;
				
			case MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT:
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange(MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP);
				break;
				
			case MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP:
				if (!SA.m_CommonDialogCtrl.IsClose()) {
					break;
				}
				// Refetches the item box and the exchanger list. Because the exchanger is
				// initialised, this reaches EXCHANGE_UPDATE_INIT rather than the banner load.
				ModeChange(MODE.ITEMBOXLIST_API_INIT);
				break;
				
			case MODE.NEW_CHARA_ENTRY_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
				// The prefab is loaded once and kept for later rewards. The dialog is set up
				// immediately if it already exists.
				if(m_NewCharaEntryDialogCtrl == null)
				{
					ResourceUtil.LoadUIPrefab("CommonUI/NewCharaEntryDialogPrefab", (obj)=>{
						m_NewCharaEntryDialogCtrl = PrefabHolder.InstantiatePrefabTo<NewCharaEntryDialogCtrl>(obj, transform);
						m_NewCharaEntryDialogCtrl.transform.SetParent( m_DialogLayer, false );
						LoadNewCharaEntryDialog(m_ExchangeReward.m_RewardId);
					});
				}
				else
				{
					LoadNewCharaEntryDialog(m_ExchangeReward.m_RewardId);
				}

				ModeChange(MODE.NEW_CHARA_ENTRY_OPEN);
			break;

			case MODE.NEW_CHARA_ENTRY_OPEN:
				// Opens only when the instance exists, its special character load is complete,
				// Setup has finished and no sound is loading.
				if(m_NewCharaEntryDialogCtrl == null)
				{
					break;
				}
				if(!m_NewCharaEntryDialogCtrl.IsSpecialCharacterLoadComplete())
				{
					break;
				}
				if(!m_LoadNewCharaEntryDialogCtrl)
				{
					break;
				}
				if(SA.m_SoundManagerCtrl.m_IsLoading) {
					break;
				}
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
				break;
			case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK:
				// Failed URLs are shown one dialog at a time, in the same way as the shop banners,
				// before the entry dialog opens.
				if(m_NewCharaEntryDialogCtrl.GetErrorUrlList().Count > 0)
				{
					ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN);
				}else
				{
					m_NewCharaEntryDialogCtrl.OpenRq(true);
					ModeChange(MODE.NEW_CHARA_ENTRY_LOOP);
				}
			break;
			case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN:
				List<string> entryErrorUrlList = m_NewCharaEntryDialogCtrl.GetErrorUrlList();
				string entryErrorUrl = entryErrorUrlList[0];
				entryErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() => { ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK); }, entryErrorUrl);

				ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP);
			break;
			case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP:
			break;
			case MODE.NEW_CHARA_ENTRY_LOOP:
				if(!m_NewCharaEntryDialogCtrl.IsOpen())
				{
					break;
				}
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange(MODE.NEW_CHARA_ENTRY_WAIT);
				break;
				
			case MODE.NEW_CHARA_ENTRY_WAIT:
				
				// After the dialog closes, the reward walk continues with the next entry.
				if(!m_NewCharaEntryDialogCtrl.IsClose())
				{
					break;
				}
				ModeChange(MODE.EXCHANGE_LIST_CHECK_INIT);
				break;
			
			case MODE.CHARA_RANK_UP_EVENT_INIT:
				m_BaseDebug.Log("限界突破ダイアログ");
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
				if(m_CharaRankUpDialogCtrl == null)
				{
					ResourceUtil.LoadUIPrefab("CommonUI/CharaRankUpDialogPrefab", (obj)=>{
						m_CharaRankUpDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaRankUpDialogCtrl>(obj, transform);
						m_CharaRankUpDialogCtrl.transform.SetParent( m_DialogLayer, false );
						LoadCharaRankUpDialog(m_ExchangeReward);
					});
				}
				else
				{
					LoadCharaRankUpDialog(m_ExchangeReward);
				}

				ModeChange(MODE.CHARA_RANK_UP_EVENT_LOOP);
				break;
			
			case MODE.CHARA_RANK_UP_EVENT_LOOP:
				// These waits use return rather than break, so the idle-animation and talk code
				// after the switch is skipped while they wait.
				if(m_CharaRankUpDialogCtrl == null) {
					return;
				}
				if(!m_LoadFinishedCharaRankUpDialogCtrl) {
					return;
				}
				if(!m_CharaRankUpDialogCtrl.IsOpen())
				{
					return;
				}
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange(MODE.CHARA_RANK_UP_DIALOG_LOOP);
				break;

			case MODE.CHARA_RANK_UP_DIALOG_LOOP:
				if(!m_CharaRankUpDialogCtrl.IsClose())
				{
					return;
				}
				ModeChange(MODE.EXCHANGE_LIST_CHECK_INIT);
				break;
			
			case MODE.CHARA_SOUL_EVENT_INIT:
				m_BaseDebug.Log("巫魂ダイアログ");
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
				if(m_CharaSoulDialogCtrl == null)
				{
					ResourceUtil.LoadUIPrefab("CommonUI/CharaSoulDialogPrefab", (obj)=>{
						m_CharaSoulDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaSoulDialogCtrl>(obj, transform);
						m_CharaSoulDialogCtrl.transform.SetParent( m_DialogLayer, false );
						LoadCharaSoulDialog(m_ExchangeReward);
					});
				}
				else
				{
					LoadCharaSoulDialog(m_ExchangeReward);
				}
				ModeChange(MODE.CHARA_SOUL_EVENT_LOOP);
			break;
			
			case MODE.CHARA_SOUL_EVENT_LOOP:
				if(m_CharaSoulDialogCtrl == null) {
					return;
				}
				if(!m_LoadFinishedCharaSoulDialogCtrl) {
					return;
				}
				// The soul dialog counts as ready once it reports its item update. The Setup
				// callback in LoadCharaSoulDialog requests that update.
				if(!m_CharaSoulDialogCtrl.IsUpdateItem())
				{
					return;
				}
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
				ModeChange(MODE.CHARA_SOUL_DIALOG_LOOP);
				break;

			case MODE.CHARA_SOUL_DIALOG_LOOP:
				if(!m_CharaSoulDialogCtrl.IsClose())
				{
					return;
				}
				ModeChange(MODE.EXCHANGE_LIST_CHECK_INIT);
				break;
				
			case MODE.EXCHANGE_LIST_CLOSE_INIT:
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);

				m_CurrentTime = 0.0f;
				
				// Closes the list, the top buttons and both banners together.
				m_ExchangeItemListCtrl.CloseRq();
				m_ExchangeTopButtonsCtrl.CloseRq();
				m_ExchangeBannerCtrl.CloseRq();
				m_ExchangeSummonBannerCtrl.CloseRq();
				ModeChange(MODE.EXCHANGE_LIST_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_LIST_CLOSE_LOOP:
				m_ExchangeItemListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ExchangeItemListCtrl.IsClose()) {
					break;
				}
				if (!m_ExchangeItemListCtrl.IsCompleteSlide()) {
					break;
				}
				// Proceeds only when the list has finished closing and the top buttons and both
				// banner controllers are active and enabled.
				if (!m_ExchangeTopButtonsCtrl.isActiveAndEnabled) {
					break;
				}
				if(!m_ExchangeBannerCtrl.isActiveAndEnabled) {
					break;
				}
				if(!m_ExchangeSummonBannerCtrl.isActiveAndEnabled) {
					break;
				}
				
				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("SHOP_TOP_HEADER_TITLE") );
				m_ShopItemListCtrl.SetActive(false);
				// Clearing the flag makes the next exchanger visit load banners and set up the top
				// buttons again.
				m_IsInitialize = false;
				ModeChange(MODE.TOP_OPEN_INIT);
				break;
				
			case MODE.EXCHANGE_LIST_CHANGE_CLOSE_INIT:
				m_CurrentTime = 0.0f;
				
				m_ExchangeItemListCtrl.CloseRq();
				// Closes the banner that does not belong to the new type if it is open. The
				// else-if means at most one banner is closed per switch.
				if( m_CurrentExchangerType != ExchangerType.Event && m_ExchangeBannerCtrl.m_IsClosed == false )
				{
					m_ExchangeBannerCtrl.CloseRq();
				}
				else if( m_CurrentExchangerType != ExchangerType.Special && m_ExchangeSummonBannerCtrl.m_IsClosed == false )
				{
					m_ExchangeSummonBannerCtrl.CloseRq();
				}
				ModeChange(MODE.EXCHANGE_LIST_CHANGE_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_LIST_CHANGE_CLOSE_LOOP:
				m_ExchangeItemListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				
				if (!m_ExchangeItemListCtrl.IsClose()) {
					break;
				}
				if (!m_ExchangeItemListCtrl.IsCompleteSlide()) {
					break;
				}
				// スペシャル表示で何もバナーが選ばれていない場合に最初のバナーを選択する
				if(m_CurrentExchangerType == ExchangerType.Special && StringExtension.IsNullOrNullStringOrEmpty(m_tempSelectedSummonBannerId))
				{
					if(0 < m_bannerSummonParams.Count) {
						m_SelectedEventBanenrId = m_bannerSummonParams[0].BannerId;
						m_tempSelectedSummonBannerId = m_SelectedEventBanenrId;
					}
				}
				// Each type restores its own remembered banner. Event starts at
				// ALL_EVENT_BANNER_ID, and Special falls back to its first banner; for example,
				// the first switch to Special with banners [T1, T2] selects T1.
				m_SelectedEventBanenrId = m_CurrentExchangerType == ExchangerType.Event ? m_tempSelectedEventBannerId : m_tempSelectedSummonBannerId;
				m_ExchangeItemListCtrl.UpdateListItem(m_CurrentExchangerType, m_CurrentExchangerDisplayType, m_SelectedEventBanenrId);
				
				ModeChange(MODE.EXCHANGE_LIST_OPEN_INIT);
				break;

			case MODE.REGISTER_BIRTHDAY_INIT:
				m_ShopRegisterBirthDayDialogCtrl.SetActive(true);
				m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
				// Three callbacks are passed. The first closes the dialog and goes to the
				// confirmation when no error is reported. The second reopens this state. The third
				// closes the dialog, after which REGISTER_BIRTHDAY_LOOP returns to the IAP list.
				m_ShopRegisterBirthDayDialogCtrl.OpenRqWithRegister(
					(isError) => {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
						m_ShopRegisterBirthDayDialogCtrl.CloseRq();
						if(!isError)
						{
							m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
							ModeChange(MODE.REGISTER_BIRTHDAY_CONFIRM_INIT);
						}
					},
					() => {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
						ModeChange(MODE.REGISTER_BIRTHDAY_INIT);
					},
					() => {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
						m_ShopRegisterBirthDayDialogCtrl.CloseRq();
					});
				ModeChange(MODE.REGISTER_BIRTHDAY_LOOP);
				break;
			case MODE.REGISTER_BIRTHDAY_LOOP:
				if(m_ShopRegisterBirthDayDialogCtrl == null)
				{
					break;
				}
				if(!m_ShopRegisterBirthDayDialogCtrl.IsClose())
				{
					break;
				}

				m_ShopRegisterBirthDayDialogCtrl.SetActive(false);
				ModeChange(MODE.IAP_LIST_LOOP);
				break;

			case MODE.REGISTER_BIRTHDAY_CONFIRM_INIT:

				// The same dialog object is reused, so the confirmation waits for the registration
				// form to close before reopening in confirm form.
				if(!m_ShopRegisterBirthDayDialogCtrl.IsClose())
				{
					break;
				}

				m_ShopRegisterBirthDayDialogCtrl.SetActive(true);
				m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
				m_ShopRegisterBirthDayDialogCtrl.OpenRqWithConfirm(
					(isError) => {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
						m_ShopRegisterBirthDayDialogCtrl.CloseRq();
						ModeChange(MODE.REGISTER_BIRTHDAY_API_INIT);
					},
					() => {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
						m_ShopRegisterBirthDayDialogCtrl.CloseRq();
					});
				ModeChange(MODE.REGISTER_BIRTHDAY_CONFIRM_LOOP);
				break;
			case MODE.REGISTER_BIRTHDAY_CONFIRM_LOOP:
				if(!m_ShopRegisterBirthDayDialogCtrl.IsClose())
				{
					break;
				}
				m_ShopRegisterBirthDayDialogCtrl.SetActive(false);
				ModeChange(MODE.IAP_LIST_LOOP);
				break;
			case MODE.REGISTER_BIRTHDAY_API_INIT:
				// Waits for the confirmation to close before calling the API with the entered year
				// and month.
				if(!m_ShopRegisterBirthDayDialogCtrl.IsClose())
				{
					break;
				}
				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.SetBirthday(
					m_ShopRegisterBirthDayDialogCtrl.GetInputtedYear(),
					m_ShopRegisterBirthDayDialogCtrl.GetInputtedMonth(),
					(response) => {
						//誕生日登録完了したので、変数セット
						SVO.shop_iap_list.IsRegisterBirthDay = true;
						SA.m_APILoadingCtrl.CloseRq();
						// After success, the finish dialog's close resumes the purchase of the
						// package still selected in the list. On failure, HandleError retries from
						// the confirmation.
						ShowDialogWithRegisterBirthdayFinish(() => {
							ModeChange(MODE.IAP_PURCHASE_INIT);
						});
					}, 
					(error) => {
						SA.m_APILoadingCtrl.CloseRq();
						HandleError(error.ErrorCode, MODE.REGISTER_BIRTHDAY_CONFIRM_INIT);
					});
				ModeChange(MODE.REGISTER_BIRTHDAY_API_LOOP);
				break;
			case MODE.REGISTER_BIRTHDAY_API_LOOP:
				break;

			case MODE.WEBVIEW_COMMERCIAL_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// Fetches a URL with a token for the given template key and opens it in the web
				// view. The LOOP returns to IAP_LIST_LOOP as soon as the web view reports open.
				SakashoAPIProxy.GetCommonTemplateURL_Call(
					"tokusho_ho_android",
					(response_GetURL) => { //info success
						SA.m_APILoadingCtrl.CloseRq();
											
						string urlWithToken = response_GetURL["url_with_token"] as string;
						SA.m_WebViewCtrl.SetUrl(urlWithToken);
						SA.m_WebViewCtrl.OpenRq();
					}, 
					(error_GetURL) => { //info error
						SA.m_APILoadingCtrl.CloseRq();
						HandleError(error_GetURL.ErrorCode, MODE.WEBVIEW_COMMERCIAL_INIT);
					}
				);
				ModeChange(MODE.WEBVIEW_COMMERCIAL_LOOP);
				break;
			case MODE.WEBVIEW_COMMERCIAL_LOOP:
				if(!SA.m_WebViewCtrl.IsOpen())
				{
					break;
				}
				ModeChange(MODE.IAP_LIST_LOOP);
				break;

			case MODE.WEBVIEW_SETTLEMENT_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				SakashoAPIProxy.GetCommonTemplateURL_Call(
					"shikin_kessai_ho",
					(response_GetURL) => { //info success
						SA.m_APILoadingCtrl.CloseRq();
											
						string urlWithToken = response_GetURL["url_with_token"] as string;
						SA.m_WebViewCtrl.SetUrl(urlWithToken);
						SA.m_WebViewCtrl.OpenRq();
					}, 
					(error_GetURL) => { //info error
						SA.m_APILoadingCtrl.CloseRq();
						HandleError(error_GetURL.ErrorCode, MODE.WEBVIEW_SETTLEMENT_INIT);
					}
				);
				ModeChange(MODE.WEBVIEW_SETTLEMENT_LOOP);
				break;
			case MODE.WEBVIEW_SETTLEMENT_LOOP:
				if(!SA.m_WebViewCtrl.IsOpen())
				{
					break;
				}
				ModeChange(MODE.IAP_LIST_LOOP);
				break;

			case MODE.CLOSE_INIT:
				// Clears the back-key stack and covers the screen before the shop scene is
				// requested again.
				SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();

				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.CLOSE_LOOP);
				break;
			case MODE.CLOSE_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) {
					break;
				}

				SA.m_SQManager.LoadAsync(SQManager.SQ.SHOP);

				ModeChange(MODE.CLOSE);
				break;
			
			case MODE.RETURN_MY_PAGE_INIT:
            	SA.m_ChangeViewLoadingCtrl.OpenRq();
            	ModeChange(MODE.RETURN_MY_PAGE_LOOP);
            break;
            case MODE.RETURN_MY_PAGE_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) {
					break;
				}
            	
            	SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);
            	
            	ModeChange(MODE.RETURN_MY_PAGE);
            break;
            
            
            case MODE.RETURN_QUEST_INIT:
            	SA.m_ChangeViewLoadingCtrl.OpenRq();
            	ModeChange(MODE.RETURN_QUEST_LOOP);
            break;
            case MODE.RETURN_QUEST_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) {
					break;
				}
            	
            	
            	SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE);
            	
            	// Ends in CLOSE, which has no case, so the machine idles while the next scene
            	// loads.
            	ModeChange(MODE.CLOSE);
            break;
            
            
            case MODE.RETURN_REQUEST_INIT:
            	SA.m_ChangeViewLoadingCtrl.OpenRq();
            	ModeChange(MODE.RETURN_REQUEST_LOOP);
            break;
            
            case MODE.RETURN_REQUEST_LOOP:
            
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) {
					break;
				}

            	SA.m_SQManager.LoadAsync(SQManager.SQ.REQUEST);
            	
            	ModeChange(MODE.CLOSE);
            break;

			case MODE.ERROR_FINISH:
				// Returns to the title and parks the machine in NONE.
				SA.m_SQManager.ReturnTitle();
				ModeChange(MODE.NONE);
			break;


			case MODE.TUTORIAL_LOAD_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// CreateTutorialManager loads the prefab asynchronously. TUTORIAL_LOAD_LOOP waits
				// until SA.m_TutorialManager is set.
				CreateTutorialManager();

				ModeChange(MODE.TUTORIAL_LOAD_LOOP);
			break;

			case MODE.TUTORIAL_LOAD_LOOP:
				if (SA.m_TutorialManager == null) {
					break;
				}

				SA.m_TutorialManager.InitScrollWindow(m_TutorialCategory);

				ModeChange(MODE.TUTORIAL_INIT);
			break;

			case MODE.TUTORIAL_INIT:
				// The loading indicator opened in TUTORIAL_LOAD_INIT closes once the scroll window
				// has loaded.
				if (!SA.m_TutorialManager.ScrollWindow.IsLoadCompleted()) {
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();

				ModeChange(MODE.TUTORIAL_LOOP);
			break;

			case MODE.TUTORIAL_LOOP:
				if (!SA.m_TutorialManager.IsFinishedScrollTutorial()) {
					break;
				}

				ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
			break;

			case MODE.TUTORIAL_PROGRESS_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// Reports the value 99 for the current category. Success resumes at
				// m_TutorialRecoverMode, and failure retries this state.
				MemberProxy.TutorialProgress((int)m_TutorialCategory, 99);

				ModeChange(MODE.TUTORIAL_PROGRESS_API_LOOP);
			break;

			case MODE.TUTORIAL_PROGRESS_API_LOOP:
				if (!MemberProxy.m_TutorialProgress.m_callback_task_finish) {
					// Uses return, which skips the character updates after the switch while the
					// request is pending.
					return;
				}

				SA.m_APILoadingCtrl.CloseRq();

				if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1) {
					HandleError(MemberProxy.m_TutorialProgress.GetErrorCode(), MODE.TUTORIAL_PROGRESS_API_INIT);
				} else {
					ModeChange(m_TutorialRecoverMode);
				}
			break;

			case MODE.TUTORIAL_HELP_IMAGE_INIT:
				// The help path reuses the stored category and does not call the progress API.
				CreateTutorialManager();

				ModeChange(MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT);
			break;

			case MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT:
				if (SA.m_TutorialManager == null) {
					break;
				}

				SA.m_TutorialManager.InitScrollWindow(m_TutorialCategory);

				ModeChange(MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP);
			break;

			case MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP:
				// Advances as the help scroll reports open, then a close request, then finished,
				// and finally returns to the exchanger list.
				if(SA.m_TutorialManager.TutorialScrollIsOpen()) {
					ModeChange(MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP);
				}
			break;

			case MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP:
				if(SA.m_TutorialManager.TutorialScrollIsCloseRq()) {
					ModeChange(MODE.TUTORIAL_HELP_IMAGE_END_LOOP);
				}
			break;

			case MODE.TUTORIAL_HELP_IMAGE_END_LOOP:
				if(SA.m_TutorialManager.IsFinishedScrollTutorial()) {
					ModeChange(MODE.EXCHANGE_LIST_INIT);
				}
			break;
		}
		
		// Idle leave animations run only while the common menu is closed and no talk is active.
		if(!SA.m_CommonMenuCtrl.IsOpen() && !m_IsAnimClickTalk) {
			UpdateLeaveAnimation();
		}
		
		//タップアニメーションは再生と同時に終了するので、ここで
		if(m_IsAnimClickTalk && !m_EmoteCtrl.IsPlayingAnimation()) {
			m_IsAnimClickTalk = false;
			
			m_EmoteCtrl.PlayDefaultAnimation();
			m_CharacterViewMessageCtrl.CloseRq();
		}
		
		// A silent leave animation lasts until m_TalkTimer runs out, then the default animation
		// and a closed balloon return.
		if(m_IsAnimLeaveNoVoice) {
			m_TalkTimer -= Time.deltaTime;
			if(m_TalkTimer <= 0.0f) {
				m_IsAnimLeaveNoVoice = false;
				
				m_EmoteCtrl.PlayDefaultAnimation();
				m_CharacterViewMessageCtrl.CloseRq();
			}
		}
	}
	
	/// <summary>
	/// Notice with a single close button. Closing it moves to nextMode and plays the cancel sound.
	/// </summary>
	private void ShowDialogWithRecover(MODE nextMode)
	{
		string message = text_mast_Proxy.Get_string("SHOP_IAP_EXIST_RECOVER_MESSAGE");
		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("TEXT_CONFIRM"),
			message, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange(nextMode);
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
			},
			false, string.Empty, null, false, true);
	}
	
	/// <summary>
	/// No (the left, white button) runs callbackCancel, and Yes (the right button) runs
	/// callbackShop. Both close the dialog first.
	/// </summary>
	private void ShowDialogWithIapShop(Action callbackCancel, Action callbackShop) 
	{
		string message = text_mast_Proxy.Get_string("SHOP_NOT_ENOUGH_GOLD_WITH_PURCHASE_ITEM");
		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUY_TITLE"),
			message, true, text_mast_Proxy.Get_string("TEXT_NO"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				if(callbackCancel != null) {
					callbackCancel();
				}
			},
			false, string.Empty, null, 
			true, text_mast_Proxy.Get_string("TEXT_YES"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
				if(callbackShop != null) {
					callbackShop();
				}
			},
			false, false);
		SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
	}
	
	/// <summary>
	/// Shown when a package would exceed the gold cap. Its close moves to nextMode, which leaves
	/// ERROR_DIALOG.
	/// </summary>
	private void ShowDialogOverPurchaseIapAmount (MODE nextMode)
	{
		string message = text_mast_Proxy.Get_string("SHOP_BUY_GOLD_OVER_AMOUNT_MESSAGE");
		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUY_TITLE"),
			message, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
				ModeChange(nextMode);
			},
			false, string.Empty, null, false, true);
	}
	
	/// <summary>
	/// Used after birthday registration. The close callback continues the purchase.
	/// </summary>
	private void ShowDialogWithRegisterBirthdayFinish(Action callbackClose) 
	{
		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("SHOP_FINISH_REGISTER_BIRTHDAY_TITLE"),
			text_mast_Proxy.Get_string("SHOP_FINISH_REGISTER_BIRTHDAY_MESSAGE"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
				if(callbackClose != null) {
					callbackClose();
				}
			},
			false, string.Empty, null, false, false);
	}
	
	/// <summary>
	/// Confirmation with rich-text message. isPurchaseGold shows or hides the commercial-law
	/// button.
	/// </summary>
	private void ShowDialogConfirmPurchaseItem (string message, bool isPurchaseGold, Action callbackYes, Action callbackNo) 
	{
		SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("SHOP_PURCHASE_ITEM_DIALOG_TITLE"),
			message, true, text_mast_Proxy.Get_string("TEXT_NO"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
				if(callbackNo != null) {
					callbackNo();
				}
			},
			false, string.Empty, null, 
			true, text_mast_Proxy.Get_string("TEXT_YES"), 
			() => { 
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
				if(callbackYes != null) {
					callbackYes();
				}
			},
			false, false);
		SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
		SA.m_CommonDialogCtrl.EnableMessageRichText ( true );
		SA.m_CommonDialogCtrl.SetActiveCommercialLawButton(isPurchaseGold);
	}
	
	// CALLBACK
	private void CallbackTopButtons(VIEW view) 
	{
		// Plays the page-change sound, then lets ChangeView apply the OBT check and the
		// transition.
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
		ChangeView(view);
	}
	
	private void ChangeView(VIEW view) 
	{
		// During OBT the IAP view is refused with an error dialog and m_View is left unchanged.
		if(view == VIEW.IAP
			&& SVO.common_defines.is_obt_progress) {
			SA.m_CommonDialogCtrl.OpenShopOBTError();
			return;
		}
		
		m_View = view;
		// Every view except TOP starts by closing the top menu. TOP leaves the mode unchanged.
		switch(m_View) {
		case VIEW.ITEM:
		case VIEW.IAP:
		case VIEW.EXCHANGE:
			ModeChange(MODE.TOP_CLOSE_INIT);
			break;
		}
	}
	
	private void InitVoice() {
		// Rebuilds SVO.on_view_chara from scratch. After OutGameUtility.NaviCharaIdConfig runs,
		// costume_id is set equal to chara_id and the master data for that id is attached.
		SVO.on_view_chara = new CharaVO();
		OutGameUtility.NaviCharaIdConfig(game_const_mast_Proxy.Get_string("NAVI_CHARA_ID"));
		SVO.on_view_chara.costume_id = SVO.on_view_chara.chara_id;

		SVO.on_view_chara.m_chara_image_position_mast_VO	= chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(SVO.on_view_chara.chara_id);
		SVO.on_view_chara.m_chara_touch_rect_mast_VOs		= chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
		SVO.on_view_chara.m_chara_zoom_rect_mast_VOs		= chara_zoom_rect_mast_Proxy.Get_chara_zoom_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
		SVO.on_view_chara.m_chara_voice_mast_VOs			= chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);

		List<chara_touch_rect_mast_VO> touchrectList = chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
		// Without touch rects, m_TouchVoices keeps its previous contents.
		if (touchrectList == null) return;
		// listNo maps area number minus one to the rect's index, so area numbers must run from 1
		// to Count without gaps. For example, rects with area_no [2, 1] give listNo[1] = 0 and
		// listNo[0] = 1, so m_TouchVoices[0] holds the lines for area 1.
		int[] listNo = new int[touchrectList.Count];
		for (int i = 0; i < touchrectList.Count; i++) {
			listNo[touchrectList[i].area_no - 1] = i;
		}

		m_TouchVoices = new List<List<chara_voice_mast_VO>>();
		for(int i=0;i<listNo.Length;i++) {
			m_TouchVoices.Add(chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel(
				SVO.on_view_chara.voice_key_id,
				SVO.on_view_chara.trust_level,
				touchrectList[listNo[i]].voice_id
			));
		}
	}

	/// <summary>
	/// Skipped while a voice is playing. Otherwise it picks a random entry, because Range with int
	/// bounds excludes Length, shows its message, marks the talk active and restarts the idle
	/// timers. The other PlayVoice methods below follow the same steps.
	/// </summary>
	private void PlayVoiceWithTopView() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}

		int id = UnityEngine.Random.Range( 0, OutGameConst.shopTopViewVoiceList.Length);

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopTopViewVoiceList[id], m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopTopViewVoiceList[id]);
		
		m_IsAnimClickTalk = true;
		
		ResetLeaveAnimationParam();
	}
	
	private void PlayVoiceWithExchangeTopView() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}

		int id = UnityEngine.Random.Range( 0, OutGameConst.shopExchangeTopViewVoiceList.Length);

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopExchangeTopViewVoiceList[id], m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopExchangeTopViewVoiceList[id]);

		m_IsAnimClickTalk = true;

		ResetLeaveAnimationParam();
	}
	
	private void PlayVoiceWithItemListView() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}

		int id = UnityEngine.Random.Range( 0, OutGameConst.shopItemListViewVoiceList.Length);

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopItemListViewVoiceList[id], m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopItemListViewVoiceList[id]);

		m_IsAnimClickTalk = true;
		
		ResetLeaveAnimationParam();
	}
	
	/// <summary>
	/// Uses a single fixed line rather than a random one.
	/// </summary>
	private void PlayVoiceAfterPurchase() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}
		
		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopAfterPurchaseVoice, m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopAfterPurchaseVoice);

		m_IsAnimClickTalk = true;
		
		ResetLeaveAnimationParam();
	}
	
	private void PlayVoiceAddedNewExchangeItem() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}

		int id = UnityEngine.Random.Range( 0, OutGameConst.shopAddedNewExchangeItemVoiceList.Length);

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopAddedNewExchangeItemVoiceList[id], m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopAddedNewExchangeItemVoiceList[id]);

		m_IsAnimClickTalk = true;

		ResetLeaveAnimationParam();
	}
	
	/// <summary>
	/// Plays when an exchanger item is tapped in the list.
	/// </summary>
	private void PlayVoiceConfirmExchangeItem() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopConfirmExchangeItem, m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopConfirmExchangeItem);

		m_IsAnimClickTalk = true;

		ResetLeaveAnimationParam();
	}
	
	/// <summary>
	/// Plays when the receive dialog's OK is pressed.
	/// </summary>
	private void PlayVoiceResultExchangeItem() {
		
		if(m_EmoteVoiceSynchronicity.m_IsPlaying) {
			return;
		}

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopResultExchangeItem, m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.shopResultExchangeItem);

		m_IsAnimClickTalk = true;

		ResetLeaveAnimationParam();
	}
	
	/// <summary>
	/// Restarts both idle timers after any talk, so the leave animations count again from zero.
	/// </summary>
	private void ResetLeaveAnimationParam() {
		m_InputWaitElapseTime = 0.0f;
		m_LeftAnimPlayTime = 0.0f;
	}

	/// <summary>
	/// Counts idle time only while the character is loaded, no animation plays and the item detail
	/// dialog is closed.
	/// </summary>
	private void UpdateLeaveAnimation() {
		
		if(m_EmoteCtrl == null) {
			return;
		}
		
		if(!m_EmoteCtrl.IsLoadedFile()) {
			return;
		}
		
		if(m_EmoteCtrl.IsPlayingAnimation()) {
			return;
		}

		if (m_ItemDetailsConfirmCtrl.IsOpenDialog()) {
			return;
		}
		
		m_InputWaitElapseTime += Time.deltaTime;
		m_LeftAnimPlayTime += Time.deltaTime;
		
		// If the constants were 10 and 30 seconds, a silent leave animation would play after each
		// 10 seconds of idle time, until 30 seconds had built up. The next 10-second point then
		// plays a voiced line and resets both timers.
		if(   OutGameConst.shopLeaveNoVoiceWaitTime <= m_LeftAnimPlayTime
			&& m_InputWaitElapseTime < OutGameConst.shopLeaveWithVoiceWaitTime) {
			m_LeftAnimPlayTime = 0.0f;
			m_IsAnimLeaveNoVoice = true;

			// A changed navi costume uses the sleep variant, whose play time comes from
			// OutGameUtility; otherwise the sad animation uses LeaveAnimPlayTime.
			if(SVO.m_IsChangedNaviCharaCostume) {
				bool isSleep = OutGameUtility.IsPlayNaveCharaSleepAnimetion();
				m_EmoteCtrl.PlayNaviCostumeSleepAnimation(isSleep);
				m_TalkTimer = OutGameUtility.GetNaviCharaLeaveAnimationPlayTime(isSleep);
			} else {
				m_EmoteCtrl.PlaySadAnimation();
				m_TalkTimer = OutGameConst.LeaveAnimPlayTime;
			}
		} else if(   OutGameConst.shopLeaveNoVoiceWaitTime <= m_LeftAnimPlayTime
			      && OutGameConst.shopLeaveWithVoiceWaitTime <= m_InputWaitElapseTime) {
			int id = UnityEngine.Random.Range( 0, OutGameConst.shopLeaveVoiceList.Length);
			OpenMessage(OutGameConst.shopLeaveVoiceList[id]);

			m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.shopLeaveVoiceList[id], m_EmoteVoiceParameter, true);
			m_TalkTimer = OutGameConst.MessageOpenTime;
			
			m_IsAnimClickTalk = true;
			
			ResetLeaveAnimationParam();
		}
	}
	
	/// <summary>
	/// Shows the message of the first voice row whose chara_id and voice_id match. When no row
	/// matches, no balloon opens.
	/// </summary>
	private void OpenMessage(string key) {
		
		string charaId = SVO.on_view_chara.chara_id;
		List<chara_voice_mast_VO> _voiceList = SVO.on_view_chara.m_chara_voice_mast_VOs;
		
		for(int j=0; j<_voiceList.Count; j++) {
			
			if(charaId != _voiceList[j].chara_id) {
				continue;
			}
			
			if(key == _voiceList[j].voice_id) {
				CharacterViewMessage(_voiceList[j].message);
				break;
			}
		}
	}
	
	/// <summary>
	/// A tap during a talk stops the voice and resets the animation. The talk flag is cleared later
	/// in Update, once the animation stops.
	/// </summary>
	private void CallbackOnClickCharacter (int id) {
		if(m_IsAnimClickTalk) {
			m_EmoteCtrl.PlayDefaultAnimation();
			SA.m_SoundManagerCtrl.StopAllVoice();
			return;
		}
		
		// An id of zero or below means the tap hit no touch area.
		if (id <= 0) {
			return;
		}

		if(id == OutGameConst.touchRectId_Body) {
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CHARA_TAP_OTHER);
		} else {
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CHARA_TAP_FACE);
		}

		chara_voice_mast_VO vo = null;
		// The touch id is one-based, so area 1 reads m_TouchVoices[0], and a random line from that
		// area is chosen.
		int index = id - 1;
		int no = UnityEngine.Random.Range( 0, m_TouchVoices[index].Count );
		vo = m_TouchVoices[index][ no ];
		
		if (vo == null) {
			return;
		}
		
		// The voice plays only if none is playing, but the balloon still shows the chosen line's
		// message.
		if (m_EmoteVoiceSynchronicity != null
			&& !m_EmoteVoiceSynchronicity.m_IsPlaying) {
			m_PlayTalkSEKey = vo.voice_id;
			m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, m_PlayTalkSEKey, m_EmoteVoiceParameter, true);
		}
		
		ResetLeaveAnimationParam();
		m_IsAnimLeaveNoVoice = false;
		
		CharacterViewMessage(vo.message);

		m_IsAnimClickTalk = true;
	}

	private void CharacterViewMessage(string message) {
		
		// The balloon sits at the origin on the top menu and is shifted 80 units left in every
		// other mode.
		if(m_Mode == MODE.INPUT_WAIT_LOOP) {
			m_CharacterViewMessageCtrl.SetWindowPosition(Vector3.zero);
		} else {
			m_CharacterViewMessageCtrl.SetWindowPosition(new Vector3(-80.0f, 0.0f, 0.0f));
		}
		
		m_CharacterViewMessageCtrl.SetMessageText(message, false, false);

		m_CharacterViewMessageCtrl.FallOpenRq();
	}

	// コールバック
	// 交換所の種類変更ボタン
	private void OnClickExchangerTypeButton(ExchangerType type) { 
		// Switching is refused while the other type's banner is still animating in, which keeps
		// the two banners from overlapping.
		if (m_Mode != MODE.EXCHANGE_LIST_LOOP) {
			return;
		}
		if( m_ExchangeBannerCtrl.m_IsClosed == true 
			&&  m_ExchangeSummonBannerCtrl.m_IsAnimationCompleted == false 
			&& m_CurrentExchangerType == ExchangerType.Special )
		{
			return;
		}
		if( m_ExchangeSummonBannerCtrl.m_IsClosed == true 
			&& m_ExchangeBannerCtrl.m_IsAnimationCompleted == false 
			&& m_CurrentExchangerType == ExchangerType.Event )
		{
			return;
		}
		m_BaseDebug.Log("EXCHANGE TYPE :" + type);
		m_CurrentExchangerType = type;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_ERROR);
		m_ExchangeTopButtonsCtrl.ChangeDisplayExchangeType(type);
		ModeChange(MODE.EXCHANGE_LIST_CHANGE_CLOSE_INIT);
	}

	// 報酬交換所のアイテム全表示切り替えボタン
	private void OnClickExchangerDisplyTypeButton() {
		if (m_Mode != MODE.EXCHANGE_LIST_LOOP) {
			return;
		}
		if (m_ExchangeItemListCtrl.isAnimationCompleted == false) {
			return;
		}
		// Toggles between Exchangable and All and refreshes the list through the change-close
		// states.
		m_CurrentExchangerDisplayType = m_CurrentExchangerDisplayType == ExchangerDisplayType.Exchangable ? ExchangerDisplayType.All : ExchangerDisplayType.Exchangable;
		m_ExchangeTopButtonsCtrl.ChangeSpriteDisplayButton(m_CurrentExchangerDisplayType == ExchangerDisplayType.All);
		m_BaseDebug.Log("EXCHANGE DISPLAY TYPE :" + m_CurrentExchangerDisplayType);
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
		// 全表示か単体表示かだけの違いなのでバナーを閉じる必要はない
		ModeChange(MODE.EXCHANGE_LIST_CHANGE_CLOSE_INIT);
	}

	// 素材アイテムボタン
	private void OnMaterialItemButton(ItemVO itemVo) {
		// Accepted only while the exchange dialog is settled.
		if (m_Mode != MODE.EXCHANGE_DIALOG_LOOP) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
		m_ExchangeMaterialDialog.Make(itemVo, false, OnCloseMaterialDialogButton, OnClickDropLocationButton);
		ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_INIT);
	}
	
	// 素材アイテムダイアログの閉じるボタン
	private void OnCloseMaterialDialogButton() {
		if (m_Mode != MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_INIT);
	}
	
	// 素材アイテムダイアログのドロップ場所ボタン
	private void OnClickDropLocationButton(string dropId) {
		if (m_Mode != MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP) {
			return;
		}
		
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
		
		m_SearchDropId = dropId;
		
		// If the dialog already holds this drop id, it reopens without calling the API again.
		if(m_DropLocationDialog.DropID.Equals(dropId)) {
			
			ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT);	
			
		} else {
			
			ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT);
		}
	}
	// ドロップ場所ダイアログの閉じるボタン
	private void OnClickCloseDropLocationDialogButton() {
		// Accepted only in the WAIT state that the drop location dialog's open callback sets.
		if (m_Mode != MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_INIT);
	}
	
	// 新規キャラ獲得時、限界突破時ダイアログ用

	private void LoadNewCharaEntryDialog(string charaId)
	{
		// The flag is cleared before Setup so NEW_CHARA_ENTRY_OPEN waits for this Setup. The
		// dialog's button closes it and reloads the navi voice bank.
		m_LoadNewCharaEntryDialogCtrl = false;
		m_NewCharaEntryDialogCtrl.SetButtonCallBack(()=>{
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
			m_NewCharaEntryDialogCtrl.CloseRq(false);
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
			SA.m_SoundManagerCtrl.LoadAsync(
				Adx2Const.CATEGORY.VOICE, VOICE_KEY_NAME, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.chara_id),
				string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.chara_id), false,
				null
			);
		});
		chara_mast_VO charaVo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(charaId);
		m_NewCharaEntryDialogCtrl.Setup(charaVo, NewCharaEntryDialogCtrl.EntryType.NEW, ()=>{
			m_LoadNewCharaEntryDialogCtrl = true;
		});
	}
	
	private void LoadCharaRankUpDialog(RewardBase rewardBase)
	{
		// The Setup callback both marks loading as done and opens the dialog itself.
		m_LoadFinishedCharaRankUpDialogCtrl = false;
		m_CharaRankUpDialogCtrl.SetButtonCallBack(()=>{
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
			m_CharaRankUpDialogCtrl.CloseRq(false);
		});
		m_CharaRankUpDialogCtrl.Setup(rewardBase, ()=>{
			m_LoadFinishedCharaRankUpDialogCtrl = true;
			m_CharaRankUpDialogCtrl.OpenRq(true);
		});
	}

	private void LoadCharaSoulDialog(RewardBase rewardBase)
	{
		m_LoadFinishedCharaSoulDialogCtrl = false;
		m_CharaSoulDialogCtrl.SetButtonCallBack(() => {
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
			m_CharaSoulDialogCtrl.CloseRq();
		});
		// When Setup finishes, a closed dialog opens and then requests its item update. A dialog
		// that is already open or updating requests the update directly.
		m_CharaSoulDialogCtrl.Setup(rewardBase, () => {
											m_LoadFinishedCharaSoulDialogCtrl = true;

											if(m_CharaSoulDialogCtrl.IsClose()) {
												m_CharaSoulDialogCtrl.OpenRq(
													()=> {
														m_CharaSoulDialogCtrl.RequestUpdate();
													}
												);
											} else if(m_CharaSoulDialogCtrl.IsOpen()) {
												m_CharaSoulDialogCtrl.RequestUpdate();
											} else if(m_CharaSoulDialogCtrl.IsUpdateItem()) {
												m_CharaSoulDialogCtrl.RequestUpdate();
											}
										});
	}

	
	// ドロップ場所ダイアログからのジャンプ
	// クエストへ
	private void OnClickGoToQuestPageButton() {
		// The jump is accepted only while the drop location dialog is waiting for input.
		if (m_Mode != MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
		m_BaseDebug.Log("任務遷移開始");
		ModeChange(MODE.RETURN_QUEST_INIT);
	}
	// 依頼へ
	private void OnClickGoToRequestPageButton() {
		if (m_Mode != MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_WAIT) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
		m_BaseDebug.Log("依頼遷移開始");
		ModeChange(MODE.RETURN_REQUEST_INIT);
	}
	
	
	//--- 報酬交換所ヘルプ（アクティブ非アクティブのみ。画像の変更はShop_ExchangeTopButtons側）-------------
	private void HelpButtonOpenRq()
	{
		m_HelpButtonCtrl.gameObject.SetActive(true);
	}

	private void HelpButtonCloseRq()
	{
		m_HelpButtonCtrl.gameObject.SetActive(false);
	}

	private void HelpButtonCallbackProcess()
	{
		// Help opens only from the settled exchanger list.
		if(m_Mode != MODE.EXCHANGE_LIST_LOOP) {
			return;
		}
		ModeChange(MODE.TUTORIAL_HELP_IMAGE_INIT);
	}

	//--- チュートリアル -------------
	private void CreateTutorialManager() {
		// Loads the prefab only when no manager exists, and instantiates it under the header
		// layer.
		if (SA.m_TutorialManager == null) {
			ResourceUtil.LoadUIPrefab("Tutorial/TutorialManager",
				(prefab) => { 
					PrefabHolder.InstantiatePrefabTo<TutorialManager>(prefab, m_HeaderLayer);
				}
			);
		}
	}

	private void OnClickItemDetailsConfirmDialogOpenButton() {
		// Ignored only when the detail dialog is already open. In any other mode it opens the
		// dialog.
		if(m_Mode == MODE.EXCHANGE_ITEM_DETAIL_DIALOG_LOOP) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		ModeChange(MODE.EXCHANGE_ITEM_DETAIL_DIALOG_OPEN_INIT);
	}

	private void OnClickItemDetailsConfirmDialogCloseButton() {
		if(m_Mode != MODE.EXCHANGE_ITEM_DETAIL_DIALOG_LOOP) {
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		ModeChange(MODE.EXCHANGE_ITEM_DETAIL_DIALOG_CLOSE_INIT);
	}
	
	/// <summary>
	/// Accepted only in the settled list once its animation is done. The id is remembered
	/// separately for Event and Special, and both banners stay non-interactive until
	/// EXCHANGE_LIST_INIT turns them back on.
	/// </summary>
	private void OnUpdateBannerContent(string eventBannerId) {
		if (m_Mode != MODE.EXCHANGE_LIST_LOOP) {
			return;
		}
		if (m_ExchangeItemListCtrl.isAnimationCompleted == false) {
			return;
		}
		
		m_SelectedEventBanenrId = eventBannerId;
		
		if(m_CurrentExchangerType == ExchangerType.Event)
		{
			m_tempSelectedEventBannerId = m_SelectedEventBanenrId;
		}else if (m_CurrentExchangerType == ExchangerType.Special)
		{
			m_tempSelectedSummonBannerId = m_SelectedEventBanenrId;
		}
		
		ModeChange(MODE.EXCHANGE_LIST_CHANGE_CLOSE_INIT);
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
		m_ExchangeBannerCtrl.SetInteractive(false);
		m_ExchangeSummonBannerCtrl.SetInteractive(false);

		m_BaseDebug.LogFormat("<b>イベントID {0} のみ表示</b>", eventBannerId);
	}
	
	/// <summary>
	/// One param per non-null event, built from its event_achievement_control_id and image_url.
	/// </summary>
	private List<ExchangerBannerParam> CreateEventBannerParamList () {
		List<ExchangerBannerParam> part = new List<ExchangerBannerParam>();

		for (int i = 0; i < SVO.m_ExchangerEventList.Count; i++) {
			ExchangerEventVO email = SVO.m_ExchangerEventList[i];
			if (email == null) {
				continue;
			}
			part.Add(new ExchangerBannerParam(email.event_achievement_control_id, email.image_url, null, false));
		}
		return part;
	}

	/// <summary>
	/// 報酬交換所仕様：サプライズ表示バナー用
	/// リストを渡して、存在ししないバナーを表示しない
	/// </summary>
	private List<ExchangerSummonBannerParam> CreateSummonBannerList () {
		// Builds the order as follows: tickets with an expiry, soonest first, with expired ones
		// dropped; then tickets without an expiry, in item list order; then only those with an
		// exchange_ticket master row are kept. For example, A with 3600 s left, B with 60 s, C
		// with no expiry and D expired give [B, A, C].
		List<string> itemIdList = SVO.item_list.GetSupriseTicketIdList();

		if (itemIdList.Count == 0) {
			List<ExchangerSummonBannerParam> emptyList = new List<ExchangerSummonBannerParam>();
			return emptyList;
		}
		List<IDTime> list = new List<IDTime>();

		for (int i = 0; i < itemIdList.Count; i++) {
			ItemVO item = SVO.item_list.GetItemVoFromId(itemIdList[i]);
			if (item != null) {
				if (item.validation_to_time > 0) {
					// The expiry is converted from Unix time to local time and compared with the
					// server's current time.
					DateTime time = TimeUtil.UnixTimeToDateTime(item.validation_to_time).ToLocalTime();
					var calcDate = time - TimeUtil.GetNowDateTimeForSv();
					double leftSec = calcDate.TotalSeconds;
					
					if (leftSec < 0) {
						continue;
					}
					
					list.Add(new IDTime(item.item_id, leftSec));
				}
			}
		}
		
		var sortDic = list.OrderBy(item => item.leftSec).ToList();
		for (int i = 0; i < itemIdList.Count; i++) {
			var item = SVO.item_list.GetItemVoFromId(itemIdList[i]);
			if (item != null) {
				if (item.validation_to_time > 0) {
					continue;
				}
				//限定期限のないサプライズチケットは有効期限ナシとして、ランダム表示のリストに加えておく
				sortDic.Add(new IDTime(item.item_id, 0.0f));
			}
		}

		List<ExchangerSummonBannerParam> part = new List<ExchangerSummonBannerParam>();
		var ticketsList = exchange_ticket_mast_Proxy.GetVOs().elements;
		for (int i = 0; i < sortDic.Count; i++) {
			exchange_ticket_mast_VO temp = exchange_ticket_mast_Proxy.GetVOs().elements.SingleOrDefault(id => id.item_id == sortDic[i].itemId);
			if (temp != null) {
				part.Add( new ExchangerSummonBannerParam(temp.item_id, null));
			}
		}
		return part;
	}
	
	/// <summary>
	/// Outside Event the exchangeable icon is hidden. In Event it shows when the list has any
	/// exchangeable item.
	/// </summary>
	private void UpdateEventBannerExchageableIcon () {
		// (目当て交換所を除く)特殊交換所表示時にはバナーを表示しない
		if (m_CurrentExchangerType != ExchangerType.Event) {
			m_ExchangeBannerCtrl.SetExchangeableIconActive(false);
			return;
		}

		bool isExchageable = m_ExchangeItemListCtrl.IsExistsExchangeableItemList();
		m_ExchangeBannerCtrl.SetExchangeableIconActive(isExchageable);
		// スペシャルは止めたのでfalse固定
		m_ExchangeSummonBannerCtrl.SetExchangeableIconActive(false);
	}

	
	//--- バナー関連 -------------
	private List<ShopBannerParam> CreateShopBannerParamList() {
		// The banner id is the list index as a string.
		List<ShopBannerParam> part = new List<ShopBannerParam>();
		
		for(int i = 0; i < SVO.m_ShopBannerList.Count; ++i) {
			part.Add(new ShopBannerParam(i.ToString(), SVO.m_ShopBannerList[i].shop_type, SVO.m_ShopBannerList[i].priority, SVO.m_ShopBannerList[i].text, SVO.m_ShopBannerList[i].image_url, SVO.m_ShopBannerList[i].validation_from_time, null, false));
		}
		
		return part;
	}
	
	/// <summary>
	/// Startup recovery takes priority and returns to the top input wait. Recovery from the IAP
	/// list returns to that list. With neither flag set, the mode does not change.
	/// </summary>
	private void ModeChangeFromIsExistRecover() {
		
		if(m_IsExistRecover || m_IsExistNotFinishedSync) {
			m_IsExistRecover = false;
			m_IsExistNotFinishedSync = false;
			
			ModeChange(MODE.INPUT_WAIT_INIT);
			
		} else if(m_IsExistRecoverFromIapList) {
			m_IsExistRecoverFromIapList = false;
			
			ModeChange(MODE.IAP_LIST_LOOP);
		}
	}

	#region EXCHANGER_BANNER
	/// <summary>
	/// Filter value that shows items from every event. It is also the initial selection.
	/// </summary>
	public static readonly string ALL_EVENT_BANNER_ID = "AllEvent";
	// イベントバナー選択ID
	private string m_SelectedEventBanenrId = ALL_EVENT_BANNER_ID;
	private string m_tempSelectedEventBannerId = ALL_EVENT_BANNER_ID;
	private string m_tempSelectedSummonBannerId = string.Empty;

	/// <summary>
	/// Pairs a ticket item id with its remaining seconds so CreateSummonBannerList can sort by
	/// expiry.
	/// </summary>
	private class IDTime {
		public string itemId;
		public double leftSec;
		public IDTime(string id, double sec) {
			itemId = id;
			leftSec = sec;
		}
	}
	#endregion
}
