/*
 * Runs the in-app purchase shop dialog as a per-frame state machine. Update switches on m_Mode:
 * each *_INIT state starts work once, such as opening a child dialog or an async API call, then
 * moves to its *_LOOP state. Each LOOP state either polls a child dialog or waits for a callback
 * to call ModeChange. Purchase progress is kept in PlayerPrefsEx under try, buy and sync-flag
 * keys, so a purchase cut off before sync is found on the next open and finished through the sync
 * step. API failures go through HandleError, which parks the machine until the error dialog
 * chooses a retry mode or ERROR_FINISH.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップダイアログのステートクラス.
/// </summary>
public class SQ_ShopDialogCtrl : MonoBehaviour
{
	/// <summary>
	/// モード.
	/// </summary>
	public enum MODE
	{
		/// <summary>
		/// States mostly come in INIT/LOOP pairs. INIT lasts exactly one frame and then switches
		/// away, so the work it starts is never repeated. NONE and ERROR_DIALOG have no case in
		/// Update, so the machine idles in them until a callback changes the mode.
		/// </summary>
		NONE,
		START,
		IAP_LIST_API_INIT,
		IAP_LIST_API_LOOP,
		CHECK_RECOVER_IAP_INIT,
		CHECK_RECOVER_IAP_LOOP,
		CHECK_NOT_FINISHED_SYNC_IAP_INIT,
		PREFAB_LOAD_INIT,
		PREFAB_LOAD_LOOP,
		SHOW_RECOVER_IAP_INIT,
		SHOW_RECOVER_IAP_LOOP,
		RUN_RECOVER_IAP_INIT,
		RUN_RECOVER_IAP_LOOP,
		INPUT_WAIT_INIT,
		INPUT_WAIT_LOOP,
		IAP_LIST_OPEN_INIT,
		IAP_LIST_OPEN_LOOP,
		IAP_LIST_INIT,
		IAP_LIST_LOOP,
		IAP_PURCHASE_INIT,
		IAP_PURCHASE_LOOP,
		IAP_PURCHASE_MONTHLY_ERROR_INIT,
		IAP_PURCHASE_MONTHLY_ERROR_LOOP,
		IAP_SYNC_INIT,
		IAP_SYNC_LOOP,
		IAP_PURCHASE_RESULT_INIT,
		IAP_PURCHASE_RESULT_LOOP,
		IAP_ITEM_SEND_RESULT_INIT,
		IAP_ITEM_SEND_RESULT_LOOP,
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
		CLOSE_INIT,
		CLOSE_LOOP,
		CLOSE,
		ERROR_DIALOG,
		ERROR_FINISH,
    }
	/// <summary>
	/// モード.
	/// </summary>
	[SerializeField]
	public MODE								m_Mode;

	/// <summary>
	/// アイテムリストコントローラ.
	/// </summary>
	[SerializeField]
	private ShopIapListDialogCtrl			m_ShopIapListDialogCtrl;

	/// <summary>
	/// アイテム購入結果コントローラ.
	/// </summary>
	[SerializeField]
	private ShopItemPurchaseResultDialogCtrl m_ShopItemPurchaseResultDialogCtrl;

	/// <summary>
	/// 誕生日登録コントローラ.
	/// </summary>
	[SerializeField]
	private ShopRegisterBirthDayDialogCtrl	m_ShopRegisterBirthDayDialogCtrl;

	/// <summary>
	/// 同期に使う通信クラス.
	/// </summary>
	private BaseProxy						m_BaseProxy;

	/// <summary>
	/// リカバー情報があるかどうか.
	/// </summary>
	private bool							m_IsExistRecover;

	/// <summary>
	/// 保持しているデバッグクラス.
	/// </summary>
	private BaseDebug						m_BaseDebug = new BaseDebug();

	/// <summary>
	/// 完了待ちの同期情報があるかどうか.
	/// </summary>
	private bool							m_IsExistNotFinishedSync;

	/// <summary>
	/// 閉じた時に呼ぶコールバック.
	/// </summary>
	private Action							m_CallbackClose;

	/// <summary>
	/// 購入が成功した時に呼ぶコールバック.
	/// </summary>
	private Action							m_CallbackPurchaseSuccess;

	/// <summary>
	/// IAP_API_ERROR_PURCHASE_AGE.
	/// </summary>
	private int								m_IapAge;

	/// <summary>
	/// MONTHLY_TOTAL_AMOUNT_OVER_MORE_THAN_20等の価格.
	/// </summary>
	private int								m_IapMonthlyLimitAmount;

	/// <summary>
	/// IAPのstringの売却ID.
	/// </summary>
	private string							m_SyncIapID;

	/// <summary>
	/// 唯一の本クラスインスタンス.
	/// </summary>
	public static SQ_ShopDialogCtrl Instance { get; private set; }

	/// <summary>
	/// 破棄する.
	/// </summary>
	private void OnDestroy()
	{
		// Clearing the static reference keeps Instance from pointing at a destroyed component
		// after the dialog is unloaded.
		Instance = null; // ##### SYSTEM #####
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
        // 初期化
        ModeChange(MODE.NONE); 
		// The machine starts at NONE, where Update does nothing, until Start switches it to START.
		m_IsExistRecover        = false;
		m_IsExistNotFinishedSync = false;

		// ##### SYSTEM #####
		Instance = this;			// インスタンスを格納.
	}

	/// <summary>
	/// 1フレーム目の更新前.
	/// </summary>
	private void Start()
	{
		// 開始.
		ModeChange( MODE.START );
		SA.m_HadoopLogManager.Add( "SHOP_DIALOG_START" );

	}

	/// <summary>
	/// 購入が成功した時に呼ぶコールバックをセットする.
	/// </summary>
	public void SetCallbackPurchaseSuccess( Action callback )
	{
		// Invoked in IAP_PURCHASE_RESULT_INIT each time a coin sync succeeds, before the result
		// dialog is dismissed.
		m_CallbackPurchaseSuccess = callback;
	}

	/// <summary>
	/// 閉じた時に呼ぶコールバックをセットする.
	/// </summary>
	/// <param name="callback">閉じた時に呼ぶコールバック.</param>
	public void SetCallbackClose(Action callback)
	{
		// 閉じた時に呼ぶコールバックをセットする.
		m_CallbackClose = callback;
	}

	/// <summary>
	/// 閉じているかどうか.
	/// </summary>
	/// <returns>true = 閉じている.</returns>
	public bool IsClose()
	{
		// 閉じているかどうか.
		return ( m_Mode == MODE.CLOSE );
	}

	/// <summary>
	/// 非表示リクエスト.
	/// </summary>
	public void CloseRq()
	{
	}
	/// <summary>
	/// エラー処理処理.
	/// </summary>
	/// <param name="responceCode">レスポンスコード.</param>
	/// <param name="recoverMode">リトライする場合のモード.</param>
	void HandleError(string responceCode, MODE recoverMode, bool isPurchaseApi = false){
		// Setting ERROR_DIALOG first makes Update idle while the error dialog is shown, since that
		// mode has no case.
		ModeChange(MODE.ERROR_DIALOG);

		// For the purchase call, the generic store error is renamed before lookup, so it is
		// reported under a purchase-specific code.
		if(isPurchaseApi && responceCode == "STORE_SERVER_ERROR"){
			responceCode = "STORE_SERVER_ERROR_PURCHASE_ANDROID";
		}

		// エラーダイアログを開く.
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, 
			(errorType) => {
				// Store-server errors of the SAKASHO_API type from non-purchase calls end the
				// session through ERROR_FINISH. For example, a failed recovery call with
				// STORE_SERVER_ERROR returns to the title. The same code from the purchase call
				// was already renamed and has isPurchaseApi set, so it retries at IAP_LIST_LOOP.
				if(errorType == APIErrorDialogCtrl.ERROR_TYPE.SAKASHO_API
					&& !isPurchaseApi 
					&& responceCode.Contains("STORE_SERVER_ERROR")) {
				
					ModeChange(MODE.ERROR_FINISH);
					return;
				}
				ModeChange(recoverMode);
		});
	}

	/// <summary>
	/// モード変更.
	/// </summary>
	/// <param name="mode">次のモード.</param>
	public void ModeChange( MODE mode )
	{
		// Every transition goes through here, so the manager, when present, always holds the name
		// of the current state.
		m_Mode = mode;
		if (SA.m_SQManager != null) {
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// モード.

		switch( m_Mode ) {
		case MODE.START:
			// Both recovery flags are cleared each time the shop opens, so stale values from an
			// earlier session never route to recovery.
			m_IsExistRecover = false;
			m_IsExistNotFinishedSync = false;
			ModeChange( MODE.IAP_LIST_API_INIT );
			break;
		case MODE.IAP_LIST_API_INIT:
			// A fresh list object replaces any earlier one; IsRegisterBirthDay and GetVoById later
			// read from it.
			SVO.shop_iap_list = new ShopIapListVO();
			ModeChange(MODE.CHECK_NOT_FINISHED_SYNC_IAP_INIT);
			break;
		case MODE.IAP_LIST_API_LOOP:
			break;
		case MODE.PREFAB_LOAD_INIT:
			// 子ダイアログクラスのセットアップを行う.
			m_ShopIapListDialogCtrl.Init(
				() => { 
					// Both ModeChange calls run in the same callback, so the later one wins.
					// Without a registered birthday the purchase is deferred until registration
					// resumes it through IAP_PURCHASE_INIT.
					ModeChange( MODE.IAP_PURCHASE_INIT );
					if (!SVO.shop_iap_list.IsRegisterBirthDay) {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
						m_ShopIapListDialogCtrl.SetPlaySe(false);
						ModeChange(MODE.REGISTER_BIRTHDAY_INIT);
					}
				},
				() => { ModeChange( MODE.CLOSE_INIT ); },
				() => { ModeChange (MODE.WEBVIEW_COMMERCIAL_INIT); }, // 特定商取引法を表示する.
				() => { ModeChange (MODE.WEBVIEW_SETTLEMENT_INIT); } //  決済手段（クレジットカード会社）を表示する.
			);
			// The result and birthday dialogs are set up now but kept inactive until a later state
			// shows them.
			m_ShopItemPurchaseResultDialogCtrl.Init();
			m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
			m_ShopRegisterBirthDayDialogCtrl.Init();
			m_ShopRegisterBirthDayDialogCtrl.SetActive(false);
			ModeChange( MODE.PREFAB_LOAD_LOOP );
			break;
		case MODE.PREFAB_LOAD_LOOP:
			m_ShopIapListDialogCtrl.SetPlaySe(true);
			// Either a store-side pending transaction or the local sync flag sends the user to the
			// recovery prompt before the list opens.
			if (m_IsExistRecover || m_IsExistNotFinishedSync) {
				ModeChange( MODE.SHOW_RECOVER_IAP_INIT );
			}
			else {
				ModeChange( MODE.IAP_LIST_OPEN_INIT );
			}
			break;
		case MODE.CHECK_RECOVER_IAP_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			SakashoAPIProxy.GetInAppPurchasingStatus (
				(response) => {
					SA.m_APILoadingCtrl.CloseRq();
					// Records whether the store status response reports an unfinished transaction.
					m_IsExistRecover = SakashoAPIProxy.IsExistTransaction(response);
					ModeChange( MODE.CHECK_NOT_FINISHED_SYNC_IAP_INIT );
				}, 
				(SakashoError error) => {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.CHECK_RECOVER_IAP_INIT);
			});
			ModeChange( MODE.CHECK_RECOVER_IAP_LOOP );
			break;
		case MODE.CHECK_NOT_FINISHED_SYNC_IAP_INIT:
			// The flag is 1 only between a store purchase success and a successful sync. A missing
			// key reads as -1, and a finished sync writes 0, so only an explicit 1 counts.
			int iapSyncFlag = PlayerPrefsEx.GetInt("IAP_SYNC_FLAG_KEY", -1);
			m_IsExistNotFinishedSync = (iapSyncFlag == 1);
			ModeChange( MODE.PREFAB_LOAD_INIT );
			break;
		case MODE.CHECK_RECOVER_IAP_LOOP:
			break;
		case MODE.SHOW_RECOVER_IAP_INIT:
			SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
			// The prompt's close button moves to RUN_RECOVER_IAP_INIT; SHOW_RECOVER_IAP_LOOP idles
			// until then.
			ShowDialogWithRecover(MODE.RUN_RECOVER_IAP_INIT);
			ModeChange( MODE.SHOW_RECOVER_IAP_LOOP );
			break;
		case MODE.SHOW_RECOVER_IAP_LOOP:
			break;
		case MODE.RUN_RECOVER_IAP_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			SakashoAPIProxy.InAppRecover(
				(response) => {
					// The recovered product id is stored under the buy key, so IAP_SYNC_INIT syncs
					// that product rather than the current list selection. An empty id leaves the
					// key untouched, and the flow goes to sync either way.
					string productId = SakashoAPIProxy.GetProductIdByResponseRecover(response);
					if (!string.IsNullOrEmpty(productId)) {
						m_BaseDebug.Log(string.Format("productId:{0}", productId));
						PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", productId);
						PlayerPrefsEx.Save();
					}
					SA.m_APILoadingCtrl.CloseRq();
					ModeChange( MODE.IAP_SYNC_INIT );

				},
				(SakashoError error) => {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.RUN_RECOVER_IAP_INIT);
			});
			ModeChange( MODE.RUN_RECOVER_IAP_LOOP );
			break;
		case MODE.RUN_RECOVER_IAP_LOOP:
			break;
		case MODE.INPUT_WAIT_INIT:
			// タッチ待ち.
			SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );
			ModeChange( MODE.INPUT_WAIT_LOOP );
			break;
		case MODE.INPUT_WAIT_LOOP:
			break;
		case MODE.IAP_LIST_OPEN_INIT:
			m_ShopIapListDialogCtrl.OpenRq();
			ModeChange( MODE.IAP_LIST_OPEN_LOOP );
			break;
		case MODE.IAP_LIST_OPEN_LOOP:
			if (!m_ShopIapListDialogCtrl.IsOpen()) {									// 設定したフラグを待つ.
				break;
			}
			ModeChange( MODE.IAP_LIST_INIT );
			break;
		case MODE.IAP_LIST_INIT:
			ModeChange( MODE.IAP_LIST_LOOP );											// 入力待ち.
			break;
		case MODE.IAP_LIST_LOOP:
			ModeChange( MODE.INPUT_WAIT_INIT );
			break;
		case MODE.IAP_PURCHASE_INIT:
			int haveCoin = SVO.user_data.gold_coin;
			// The item's label is used as its coin amount. For example, 9,000 held plus a label of
			// 1,000 against a limit of 9,500 gives 10,000 > 9,500, which opens the over-amount
			// dialog. That dialog's close button returns to IAP_LIST_LOOP.
			int purchaseCoin = SVO.shop_iap_list.GetVoById(m_ShopIapListDialogCtrl.GetSelectedIapId()).label;
			int coinMaxLimit = game_const_mast_Proxy.Get_int("BUY_GOLD_COIN_MAX_AMOUNT");
			if(haveCoin+purchaseCoin > coinMaxLimit){
				ShowDialogOverPurchaseIapAmount(MODE.IAP_LIST_LOOP);
				ModeChange( MODE.ERROR_DIALOG );
			}else{
				// もしここでアプリを閉じたら 復帰した時はIAP_BUY_CONTENT_ID_KEYが空で 037エラーが出る
				// なので購入しようとした時にこっちに入れておいて
				// 完了しているかどうかを検知して消して、info一覧で使ったら消す
				PlayerPrefsEx.SetString("IAP_TRY_CONTENT_ID_KEY", m_ShopIapListDialogCtrl.GetSelectedIapId().ToString());
				PlayerPrefsEx.Save();

				SA.m_APILoadingCtrl.OpenRq();
				SakashoAPIProxy.InAppPurchase (
					m_ShopIapListDialogCtrl.GetSelectedIapId(), 
					(response) => {
						// The flag and buy key are saved before sync starts, so if the app stops
						// now, the next open sees flag 1 and recovers this product.
						PlayerPrefsEx.SetInt("IAP_SYNC_FLAG_KEY", 1);
						PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", m_ShopIapListDialogCtrl.GetSelectedIapId().ToString());
						PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
						PlayerPrefsEx.Save();

						SA.m_APILoadingCtrl.CloseRq();
						ModeChange( MODE.IAP_SYNC_INIT );
					}, 
					(SakashoError error) => {
						// On store failure the try key is removed, since no purchase is pending.
						PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
						PlayerPrefsEx.Save();

						SA.m_APILoadingCtrl.CloseRq();
						// The store reports an existing transaction, so the recovery prompt is
						// shown instead of an error.
						if (error.ErrorCode == "PRODUCT_TRANSACTION_EXISTS") {
							m_IsExistRecover = true;
							ModeChange( MODE.SHOW_RECOVER_IAP_INIT );
						}
						else if (error.ErrorCode == "MONTHLY_TOTAL_AMOUNT_OVER") {
							// 年齢制限地域エラー表示.
							Dictionary<string, object> response = MiniJSON.Json.Deserialize(error.ErrorDetailJSON) as Dictionary<string, object>;
							// The age and yen limit from the error detail JSON feed the
							// monthly-limit dialog.
							m_IapAge = DictionaryUtil.GetInt(response, "age");
							m_IapMonthlyLimitAmount = DictionaryUtil.GetInt(response, "payment_limit_yen");
							ModeChange(MODE.IAP_PURCHASE_MONTHLY_ERROR_INIT);
						} else {
							// Any other store error retries at IAP_LIST_LOOP, which drops back to
							// input wait.
							HandleError(error.ErrorCode, MODE.IAP_LIST_LOOP, true);
						}
				});
				ModeChange( MODE.IAP_PURCHASE_LOOP );
				break;
			}
			break;
		case MODE.IAP_PURCHASE_LOOP:
			break;
		case MODE.IAP_PURCHASE_MONTHLY_ERROR_INIT:
			m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
			m_ShopItemPurchaseResultDialogCtrl.OpenRqWithIapMonthlyError (m_IapAge, m_IapMonthlyLimitAmount,
				() => {
					// This close callback only requests the close; IAP_PURCHASE_MONTHLY_ERROR_LOOP
					// polls IsClose and then returns to the list.
					m_ShopItemPurchaseResultDialogCtrl.CloseRq();
			});
			ModeChange( MODE.IAP_PURCHASE_MONTHLY_ERROR_LOOP );
			break;
		case MODE.IAP_PURCHASE_MONTHLY_ERROR_LOOP:
			// 購入結果ダイアログが閉じられたら.
			if( !m_ShopItemPurchaseResultDialogCtrl.IsClose() ) {
				break;
			}
			m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
			ModeChange( MODE.IAP_LIST_INIT );
			break;
		case MODE.IAP_SYNC_INIT:
			SA.m_APILoadingCtrl.OpenRq();
            m_SyncIapID = string.Empty;
            // 購入しようとしていたIAPIDしか復旧対象にしない.
            string committedPPPurchaseContentId = PlayerPrefsEx.GetString("IAP_BUY_CONTENT_ID_KEY", string.Empty);
            if(!committedPPPurchaseContentId.IsNullOrNullStringOrEmpty()) {
                m_SyncIapID = committedPPPurchaseContentId;
            } else {
                m_SyncIapID = m_ShopIapListDialogCtrl.GetSelectedIapId().ToString();
            }
			// The returned proxy is polled in IAP_SYNC_LOOP.
			m_BaseProxy = PurchaseProxy.Sync (m_SyncIapID, null, null); 
			ModeChange( MODE.IAP_SYNC_LOOP );
			break;
		case MODE.IAP_SYNC_LOOP:
			// A status of -1 means the request is still running. A status of 1 is a failure, which
			// retries from IAP_SYNC_INIT. Any other value is treated as success.
			if( m_BaseProxy.GetStatusCode () == -1 ) {	// 通信中.
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			if( m_BaseProxy.GetStatusCode () == 1 ) {
				HandleError(m_BaseProxy.GetErrorCode (), MODE.IAP_SYNC_INIT);
			} else {
				// successの場合
				PlayerPrefsEx.SetInt("IAP_SYNC_FLAG_KEY", 0);
				PlayerPrefsEx.DeleteKey("IAP_BUY_CONTENT_ID_KEY");
				PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
				PlayerPrefsEx.Save();
											
				// 購入前後の所持金数の差分をチェックしている
				int amountDiff = SVO.purchase_sync_response.gold_coin_after - SVO.purchase_sync_response.gold_coin_before;

				// For example, 500 before and 1,500 after gives a difference of 1,000 and shows
				// the result dialog. A difference of 0 or less resets the recovery state and
				// reopens the list without a result dialog.
				if (amountDiff <= 0) {
					// amountが0以下は想定外だが通常フローに任せる
					m_SyncIapID = string.Empty;
					m_IsExistRecover = false;
					m_IsExistNotFinishedSync = false;
					ModeChange( MODE.IAP_LIST_OPEN_INIT );
				} else {
					ModeChange( MODE.IAP_PURCHASE_RESULT_INIT );
				}
			}
			break;
		case MODE.IAP_PURCHASE_RESULT_INIT:
			// The list is closed with its sound off before the result dialog appears over it.
			if (m_ShopIapListDialogCtrl.IsOpen()) {
				m_ShopIapListDialogCtrl.SetPlaySe(false);
				m_ShopIapListDialogCtrl.CloseRq();
			}
			SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );
			m_ShopItemPurchaseResultDialogCtrl.SetActive(true);
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ShopPurchaseGold, 1.0f, 1.0f);
			m_ShopItemPurchaseResultDialogCtrl.OpenRqWithIap(
				() => {
					// 復旧待っているものも死んだので終了.
					m_IsExistRecover = false;
					m_IsExistNotFinishedSync = false;
					m_ShopItemPurchaseResultDialogCtrl.CloseRq();
					m_ShopIapListDialogCtrl.SetPlaySe(false);

					// m_SyncIapID must parse as an int here. Products whose group_key is at or
					// above SUP_TICKET_GROUP_KEY continue to the item-received dialog; the others
					// clear the id and reopen the list.
					ShopIapListVO.IapItemVO data = SVO.shop_iap_list.GetVoById(int.Parse(m_SyncIapID));
					if (data != null && data.group_key >= game_const_mast_Proxy.Get_int("SUP_TICKET_GROUP_KEY")) {
						// PrefabLoadで Prefab無いよって言われるのでPrefab読み直しも同時に行っている
						ModeChange(MODE.IAP_ITEM_SEND_RESULT_INIT);
					} else {
						m_SyncIapID = string.Empty;
						ModeChange(MODE.IAP_LIST_OPEN_INIT);
					}
				}
			);
			// 購入成功のコールバックがセットされているなら呼ぶ.
			if (m_CallbackPurchaseSuccess != null)
			{
				m_CallbackPurchaseSuccess.Invoke();
			}
			SA.m_HeaderCtrl.UpdateParameter();
			m_ShopIapListDialogCtrl.UpdateGold();
			ModeChange( MODE.IAP_PURCHASE_RESULT_LOOP );
			break;
		case MODE.IAP_PURCHASE_RESULT_LOOP:
			// 購入結果ダイアログが閉じられたら.
			if( !m_ShopItemPurchaseResultDialogCtrl.IsClose() ) {
				break;
			}
			m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
			m_IsExistRecover = false;
			m_IsExistNotFinishedSync = false;
			ModeChange( MODE.IAP_LIST_LOOP );
			break;
		case MODE.IAP_ITEM_SEND_RESULT_INIT:
			// A missing item or master record logs an error and skips the item dialog, returning
			// to the list loop.
			if (SVO.purchase_sync_response.iapGetItem == null) {
				m_BaseDebug.LogError("iapGetItem is null!");
				ModeChange( MODE.IAP_LIST_LOOP );
				break;
			}
			item_mast_VO item = item_mast_Proxy.GetItemMasterFromID(SVO.purchase_sync_response.iapGetItem.item_id);
			if (item == null) {
				m_BaseDebug.LogError(string.Format("item[{0}] is Not found at master", SVO.purchase_sync_response.iapGetItem.item_id));
				ModeChange( MODE.IAP_LIST_LOOP );
				break;
			}
			// The count shown is the change in held quantity; for example, 2 before and 5 after
			// shows 3.
			int itemCount = SVO.purchase_sync_response.iapGetItem.cnt_after - SVO.purchase_sync_response.iapGetItem.cnt_before;

			m_ShopItemPurchaseResultDialogCtrl.OpenRqWithIapItemGet (item.item_id, item.name, item.item_type, item.icon_type, (RarityType)item.rarity, itemCount,
				() => {
					ShopIapListVO.IapItemVO data = SVO.shop_iap_list.GetVoById(int.Parse(m_SyncIapID));
					// 購入回数制限あったら.
					if (data != null && 0 < data.buy_limit) {
						data.bought_quantity = SVO.purchase_sync_response.purchase_count;
						if (data.buy_limit <= data.bought_quantity) {
							SVO.shop_iap_list.List.Remove(data);
						}
						m_ShopIapListDialogCtrl.UpdateList();
						// PrefabLoadしてIAPリスト開くところまで行わないと、途中でエラーが起きると次回購入時開くことが出来なくなる
						ModeChange(MODE.PREFAB_LOAD_INIT);
					} else {
						ModeChange( MODE.IAP_LIST_OPEN_INIT );
					}

					m_ShopItemPurchaseResultDialogCtrl.CloseRq();
					// The id is cleared after use, so a later sync without a stored key falls back
					// to the selection.
					m_SyncIapID = string.Empty;
				}
			);

			ModeChange( MODE.IAP_ITEM_SEND_RESULT_LOOP );
			break;
		case MODE.IAP_ITEM_SEND_RESULT_LOOP:
			// 購入結果ダイアログが閉じられたら.
			if( !m_ShopItemPurchaseResultDialogCtrl.IsClose() ) {
				break;
			}
			// As with the coin result, the callback normally changes the mode before this branch
			// is reached.
			ModeChange( MODE.IAP_LIST_LOOP );
			break;
		case MODE.REGISTER_BIRTHDAY_INIT:
			// The list is closed first, so only the birthday dialog is visible.
			if ( m_ShopIapListDialogCtrl.IsOpen() ) {
				m_ShopIapListDialogCtrl.CloseRq();
			}
			m_ShopRegisterBirthDayDialogCtrl.SetActive(true);
			m_ShopRegisterBirthDayDialogCtrl.OpenRqWithRegister(
				(isError) => {
					m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
					m_ShopRegisterBirthDayDialogCtrl.CloseRq();
					if (!isError) {
						m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
						ModeChange (MODE.REGISTER_BIRTHDAY_CONFIRM_INIT);
					}
				},
				() => {
					// This callback sets REGISTER_BIRTHDAY_INIT, so the registration dialog is
					// rebuilt from scratch.
					m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
					ModeChange (MODE.REGISTER_BIRTHDAY_INIT);
				},
				() => {
					// Cancelling returns to the list without purchasing.
					m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
					m_ShopRegisterBirthDayDialogCtrl.CloseRq();
					m_ShopIapListDialogCtrl.SetPlaySe(false);
					ModeChange(MODE.IAP_LIST_OPEN_INIT);
				}
			);
			ModeChange ( MODE.REGISTER_BIRTHDAY_LOOP );
			break;
		case MODE.REGISTER_BIRTHDAY_LOOP:
			// 誕生日登録ダイアログが閉じられたら.
			if ( !m_ShopRegisterBirthDayDialogCtrl.IsClose() ) {
				break;
			}
			m_ShopRegisterBirthDayDialogCtrl.SetActive(false);
			ModeChange ( MODE.IAP_LIST_LOOP );
			break;
		case MODE.REGISTER_BIRTHDAY_CONFIRM_INIT:
			// 誕生日登録ダイアログが閉じられたら.
			if ( !m_ShopRegisterBirthDayDialogCtrl.IsClose() ) {
				break;
			}
			m_ShopRegisterBirthDayDialogCtrl.SetActive(true);
			m_ShopRegisterBirthDayDialogCtrl.OpenRqWithConfirm(
				(isError) => {
					m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(false);
					m_ShopRegisterBirthDayDialogCtrl.CloseRq();
					// The confirm callback ignores isError and always proceeds to the API call.
					ModeChange(MODE.REGISTER_BIRTHDAY_API_INIT);
				},
				() => {
					m_ShopRegisterBirthDayDialogCtrl.SetPlaySe(true);
					m_ShopRegisterBirthDayDialogCtrl.CloseRq();
					m_ShopIapListDialogCtrl.SetPlaySe(false);
					ModeChange (MODE.IAP_LIST_OPEN_INIT);
				}
			);
			ModeChange ( MODE.REGISTER_BIRTHDAY_CONFIRM_LOOP );
			break;
		case MODE.REGISTER_BIRTHDAY_CONFIRM_LOOP:
			// 誕生日登録ダイアログが閉じられたら.
			if ( !m_ShopRegisterBirthDayDialogCtrl.IsClose() ) {
				break;
			}
			m_ShopRegisterBirthDayDialogCtrl.SetActive(false);
			ModeChange ( MODE.IAP_LIST_LOOP );
			break;
		case MODE.REGISTER_BIRTHDAY_API_INIT:
			// 誕生日登録ダイアログが閉じられたら.
			if ( !m_ShopRegisterBirthDayDialogCtrl.IsClose() ) {
				break;
			}
			SA.m_APILoadingCtrl.OpenRq();
			SakashoAPIProxy.SetBirthday(
				m_ShopRegisterBirthDayDialogCtrl.GetInputtedYear(),
				m_ShopRegisterBirthDayDialogCtrl.GetInputtedMonth(),
				response => {
					// Setting IsRegisterBirthDay keeps the list's purchase callback from routing
					// back to registration. The finish dialog then resumes the purchase of the
					// still-selected item, while a failure retries from confirmation.
					SVO.shop_iap_list.IsRegisterBirthDay = true;
					SA.m_APILoadingCtrl.CloseRq();
					ShowDialogWithRegisterBirthdayFinish( () => { 
						m_ShopItemPurchaseResultDialogCtrl.SetActive(false);
						m_ShopIapListDialogCtrl.OpenRq();
						ModeChange( MODE.IAP_PURCHASE_INIT );
					});
				},
				error => {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.REGISTER_BIRTHDAY_CONFIRM_INIT);
				}
			);
			ModeChange ( MODE.REGISTER_BIRTHDAY_API_LOOP );
			break;
		case MODE.REGISTER_BIRTHDAY_API_LOOP:
			break;
		case MODE.WEBVIEW_COMMERCIAL_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			// The URL comes from the response's url_with_token field and is shown in the web view.
			// WEBVIEW_COMMERCIAL_LOOP waits for the web view to open and then returns to input
			// wait.
			SakashoAPIProxy.GetCommonTemplateURL_Call ("tokusho_ho_android",
				response_GetURL => {
					SA.m_APILoadingCtrl.CloseRq();
					string url = response_GetURL["url_with_token"] as string;
					SA.m_WebViewCtrl.SetUrl(url);
					SA.m_WebViewCtrl.OpenRq();
				},
				error_GetURL => {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error_GetURL.ErrorCode, MODE.WEBVIEW_COMMERCIAL_INIT);
				});
			ModeChange ( MODE.WEBVIEW_COMMERCIAL_LOOP );
			break;
		case MODE.WEBVIEW_COMMERCIAL_LOOP:
			if (!SA.m_WebViewCtrl.IsOpen()) {
				break;
			}
			// WebView表示後のボタン操作は行っていないのでSE鳴らさない
			ModeChange ( MODE.INPUT_WAIT_INIT );
			break;
		case MODE.WEBVIEW_SETTLEMENT_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			// This follows the same flow as the commercial page, with a different template key and
			// its own retry mode.
			SakashoAPIProxy.GetCommonTemplateURL_Call ("shikin_kessai_ho",
				response_GetURL => {
					SA.m_APILoadingCtrl.CloseRq();
					string url = response_GetURL["url_with_token"] as string;
					SA.m_WebViewCtrl.SetUrl(url);
					SA.m_WebViewCtrl.OpenRq();
				},
				error_GetURL => {
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error_GetURL.ErrorCode, MODE.WEBVIEW_SETTLEMENT_INIT);
				});
			ModeChange ( MODE.WEBVIEW_SETTLEMENT_LOOP );
			break;
		case MODE.WEBVIEW_SETTLEMENT_LOOP:
			if (!SA.m_WebViewCtrl.IsOpen()) {
				break;
			}
			// WebView表示後のボタン操作は行っていないのでSE鳴らさない
			ModeChange ( MODE.INPUT_WAIT_INIT );
			break;
		case MODE.CLOSE_INIT:
			// ゲーム情報ダイアログを閉じるリクエストを送って、閉じるまで待つ.
			m_ShopIapListDialogCtrl.CloseRq();
			ModeChange( MODE.CLOSE_LOOP );
			break;
		case MODE.CLOSE_LOOP:
			if( !m_ShopIapListDialogCtrl.IsClose() ) {									// 設定したフラグを待つ.
				break;
			}
			ModeChange( MODE.CLOSE );
			break;
		case MODE.CLOSE:
			// 閉じる時に呼ぶコールバックがセットされていたら...
			if ( m_CallbackClose != null ) {
				// 閉じる時に呼ぶコールバックを呼ぶ.
				m_CallbackClose();
			}
			SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );
			SA.m_SQManager.Unload(SQManager.SQ.SHOP_DIALOG);
			break;
		case MODE.ERROR_FINISH:
			// 閉じる時に呼ぶコールバックがセットされていたら...
			if ( m_CallbackClose != null ) {
				// 閉じる時に呼ぶコールバックを呼ぶ.
				m_CallbackClose();
			}
			// Setting NONE after the return to title makes this case run only once.
			SA.m_SQManager.ReturnTitle();
			ModeChange(MODE.NONE);
			break;
		}
	}

	/// <summary>
	/// 復旧ダイアログを表示する.
	/// </summary>
	private void ShowDialogWithRecover(MODE nextMode)
	{
		string msg = text_mast_Proxy.Get_string ("SHOP_IAP_EXIST_RECOVER_MESSAGE");
		// This is a one-button prompt; its close button plays a sound and hands control to
		// nextMode.
		SA.m_CommonDialogCtrl.OpenRq( 1, 
			text_mast_Proxy.Get_string("TEXT_CONFIRM"), 
			msg, 
			false, string.Empty,null,
			true, text_mast_Proxy.Get_string ("TEXT_CLOSE"), () => {
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange (nextMode);
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
			},
			false, string.Empty, null);
	}
	/// <summary>
	/// アイエムのお金を溜めすぎてるダイアログを表示する.
	/// </summary>
	private void ShowDialogOverPurchaseIapAmount(MODE nextMode)
	{
		// 00345 アイエムのお金を所持数を超えて購入できません.
		string msg =text_mast_Proxy.Get_string("SHOP_BUY_GOLD_OVER_AMOUNT_MESSAGE");
		// The caller sets ERROR_DIALOG right after this call, so the machine idles until this
		// close button sets nextMode.
		SA.m_CommonDialogCtrl.OpenRq( 1, 
			text_mast_Proxy.Get_string("SHOP_PURCHASE_GOLD_BUY_TITLE"), 
			msg,
			false, string.Empty,null,
			true, text_mast_Proxy.Get_string ("TEXT_CLOSE"), () => {
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
				ModeChange(nextMode);
			},
			false, string.Empty, null);
	}

	/// <summary>
	/// 誕生日登録完了ダイアログを表示する.
	/// </summary>
	/// <param name="callbackClose">ダイアログを閉じた時のコールバック.</param>
	private void ShowDialogWithRegisterBirthdayFinish(Action callbackClose)
	{
		SA.m_CommonDialogCtrl.OpenRq( 1, 
			text_mast_Proxy.Get_string("SHOP_FINISH_REGISTER_BIRTHDAY_TITLE"), 
			text_mast_Proxy.Get_string("SHOP_FINISH_REGISTER_BIRTHDAY_MESSAGE"), 
			false, string.Empty,null,
			true, text_mast_Proxy.Get_string ("TEXT_CLOSE"), () => {
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
				// A null callback is allowed; the dialog then just closes.
				if ( callbackClose == null ) {
					return;
				}
				callbackClose();
			},
			false, string.Empty, null);
	}
}
