/*
 * Runs the act point recovery scene as a per-frame state machine: it fetches the item box list,
 * builds and opens the recovery dialog, confirms the chosen item in the common dialog, calls the
 * recovery API, shows the result, and then either unloads the scene or moves to the shop. Update
 * switches on m_Mode. Each INIT state issues a request and moves to a LOOP state, which polls
 * until the request or animation has finished. Button callbacks given to the dialogs also change
 * the mode, so transitions come both from Update and from UI events. Instance is set in Awake and
 * cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------
/** 
 * @file     SQ_ActPointRecoverCtrl.cs
 * @brief    アクトポイント回復シーンコントローラ
 * @par Update
 *    2016/11/01
 *    - NewCreate
 * @par Class-List
 *    -class-
 *        SQ_ActPointRecoverCtrl
 *            -This class is SQ_ActPointRecoverCtrl.
 */
//---------------------------------------------------------------------------------------

/**
 * @class  SQ_ActPointRecoverCtrl
 */
public class SQ_ActPointRecoverCtrl : MonoBehaviour
{
	//+--------------------------------------------------------------------------------------
	/** 
	 * @enum     MODE
	 * @brief    現在のモード
	 */
	//+--------------------------------------------------------------------------------------
	public enum MODE
	{
		NONE, //!< なし
		START, //!< 開始
		ACT_ITEM_LIST_API_INIT, //!< アクトポイント回復アイテムリストAPI初期化
		ACT_ITEM_LIST_API_LOOP, //!< アクトポイント回復アイテムリストAPIループ
		UI_INIT, //!< UI初期化
		UI_LOOP, //!< UIループ
		ACT_ITEM_LIST_OPEN_INIT, //!< アクトポイント回復アイテムリスト開く初期化
		ACT_ITEM_LIST_OPEN_LOOP, //!< アクトポイント回復アイテムリスト開くループ
		ACT_ITEM_LIST_INIT, //!< アクトポイント回復アイテムリスト初期化
		ACT_ITEM_LIST_LOOP, //!< アクトポイント回復アイテムリストループ
		ACT_ITEM_USE_CONFIRM_INIT, //!< アクトポイント回復アイテム利用可否初期化
		ACT_ITEM_USE_CONFIRM_LOOP, //!< アクトポイント回復アイテム利用可否ループ
		ACT_ITEM_USE_API_INIT, //!< アクトポイント回復アイテム利用API初期化
		ACT_ITEM_USE_API_LOOP, //!< アクトポイント回復アイテム利用APIループ
		ACT_ITEM_USE_RESULT_INIT, //!< アクトポイント回復アイテム利用結果初期化
		ACT_ITEM_USE_RESULT_LOOP, //!< アクトポイント回復アイテム利用結果ループ
		ACT_ITEM_LIST_CLOSE_INIT, //!< アクトポイント回復アイテムリスト閉める初期化
		ACT_ITEM_LIST_CLOSE_LOOP, //!< アクトポイント回復アイテムリスト閉めるループ
		CLOSE_INIT, //!< 閉める初期化
		CLOSE_LOOP, //!< 閉めるループ
		GO_TO_SHOP_INIT, //!< ショップへ行く初期化
		GO_TO_SHOP_LOOP, //!< ショップへ行くループ
		CLOSE, //!< 閉める
		ERROR_DIALOG, //!< エラーダイアログ
	};

	/// <summary>
	/// Public and serialized, but changes should go through ModeChange so the scene manager sees
	/// the same mode name.
	/// </summary>
	[SerializeField]
	public MODE m_Mode;
	[SerializeField]
	private ActPointRecoverDialogCtrl m_ActPointRecoverDialogCtrl; //!< アクトポイント回復ダイアログコントローラ
	/// <summary>
	/// Read only in GO_TO_SHOP_LOOP, so it must be set before that state runs to take effect; null
	/// skips the call.
	/// </summary>
	private System.Action m_CallbackGoToShop; //!< ショップへ行くコールバック
	/**
	 * @brief インスタンス
	 */
	public static SQ_ActPointRecoverCtrl Instance
	{
		get;
		private set;
	}	
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        起動時
	 */
	//---------------------------------------------------------------------------------------
	private void Awake()
	{
		// The last instance to awake becomes Instance. NONE has no case in Update, so nothing runs
		// until Start sets START.
		Instance = this;
		ModeChange(SQ_ActPointRecoverCtrl.MODE.NONE);
	}
//---------------------------------------------------------------------------------------
	/** 
	 * @brief        初期化
	 */
	//---------------------------------------------------------------------------------------
	private void Start()
	{
		// The first Update after this moves straight on to the list API request.
		ModeChange(SQ_ActPointRecoverCtrl.MODE.START);

		//Hadoopログ
		SA.m_HadoopLogManager.Add("ACT_POINT_RECOVER_START");
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        終了時
	 */
	//---------------------------------------------------------------------------------------
	private void OnDestroy() 
	{
		// After destruction Instance reads null, so outside callers must null-check it.
		Instance = null;
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        ショップへ行くコールバック設定
	 */
	//---------------------------------------------------------------------------------------
	public void SetCallbackGoToShop(System.Action callback)
	{
		m_CallbackGoToShop = callback;
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        開いているか
	 * @return       開いていればtrue、開いていなければfalse
	 */
	//---------------------------------------------------------------------------------------
	public bool IsOpen()
	{
		// Reflects only the recovery dialog, not the confirm or result dialogs shown through the
		// common dialog.
		return m_ActPointRecoverDialogCtrl.IsOpen();
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        閉じているか
	 * @return       閉じていればtrue、閉じていなければfalse
	 */
	//---------------------------------------------------------------------------------------
	public bool IsClose()
	{
		// While the confirm dialog is up, the recovery dialog is closed but the mode is not NONE,
		// so this returns false. It becomes true only after CLOSE has reset the mode and both
		// dialogs have closed.
		return m_ActPointRecoverDialogCtrl.IsClose() &&
			SA.m_CommonDialogCtrl.IsClose() &&
			m_Mode == MODE.NONE;
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        モードを変更する
	 * @param  [in]  mode モード
	 */
	//---------------------------------------------------------------------------------------
	private void ModeChange(MODE mode)
	{
		m_Mode = mode;
		// m_Mode is always updated; the mode name is mirrored only when a scene manager exists.
		if(SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        エラー処理
	 * @param  [in]  responceCode レスポンスコード
	 * @param  [in]  recoverMode 回復モード
	 */
	//---------------------------------------------------------------------------------------
	private void HandleError( string responceCode, MODE recoverMode )
	{
		// ERROR_DIALOG has no case in Update, so the machine idles until the error dialog's
		// callback sets recoverMode. A failed list fetch retries from ACT_ITEM_LIST_API_INIT, and
		// a failed use reopens the item list.
		ModeChange( MODE.ERROR_DIALOG );
		SA.m_APIErrorDialogCtrl.OpenErrorDialog( responceCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) => {
			ModeChange( recoverMode );
		}, string.Empty, true );
	}
	//---------------------------------------------------------------------------------------
	/** 
	 * @brief        更新処理
	 */
	//---------------------------------------------------------------------------------------
	private void Update()
	{
		switch (m_Mode)
		{
		case MODE.START:
			ModeChange( MODE.ACT_ITEM_LIST_API_INIT );
			break;
		case MODE.ACT_ITEM_LIST_API_INIT:
			// This overlay is closed in the LOOP state as soon as the finish flag is set, before
			// the status is checked, so it also closes on the error path.
			SA.m_APILoadingCtrl.OpenRq();
			// No callback is passed; the outcome is read back from ItemBoxProxy.m_List by polling.
			ItemBoxProxy.List(
				null
			);
			ModeChange( MODE.ACT_ITEM_LIST_API_LOOP );
			break;
		case MODE.ACT_ITEM_LIST_API_LOOP:
			if( ItemBoxProxy.m_List.m_callback_task_finish )
			{
				SA.m_APILoadingCtrl.CloseRq();
				if( ItemBoxProxy.m_List.GetStatusCode() == (int)APIDefine.ApiDefine_Error_kindOf.error )
				{
					HandleError( ItemBoxProxy.m_List.GetErrorCode(), MODE.ACT_ITEM_LIST_API_INIT );
				}
				else
				{
					ModeChange( MODE.UI_INIT );
				}
			}
			break;
		case MODE.UI_INIT:
			// The three callbacks map to: item chosen goes to confirm, shop button goes to
			// GO_TO_SHOP_INIT, close button goes to ACT_ITEM_LIST_CLOSE_INIT.
			m_ActPointRecoverDialogCtrl.Init(() => 
				{
					ModeChange( MODE.ACT_ITEM_USE_CONFIRM_INIT );
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
				}, () => 
				{
					ModeChange( MODE.GO_TO_SHOP_INIT );
				},
				() => 
				{
					ModeChange( MODE.ACT_ITEM_LIST_CLOSE_INIT );
				});
			// Kept inactive until ACT_ITEM_LIST_OPEN_INIT activates it and requests the open
			// animation.
			m_ActPointRecoverDialogCtrl.SetActive( false );
			ModeChange( MODE.UI_LOOP );
			break;
		case MODE.UI_LOOP:
			// Sound is enabled only here. The confirm step disables it, and reopening through No
			// or a failed use goes through ACT_ITEM_LIST_OPEN_INIT without enabling it again.
			m_ActPointRecoverDialogCtrl.SetPlaySe( true );
			ModeChange( MODE.ACT_ITEM_LIST_OPEN_INIT );
			break;
		case MODE.ACT_ITEM_LIST_OPEN_INIT:
			m_ActPointRecoverDialogCtrl.SetActive( true );
			m_ActPointRecoverDialogCtrl.OpenRq();
			ModeChange( MODE.ACT_ITEM_LIST_OPEN_LOOP );
			break;
		case MODE.ACT_ITEM_LIST_OPEN_LOOP:
			if( m_ActPointRecoverDialogCtrl.IsOpen() )
			{
				ModeChange( MODE.ACT_ITEM_LIST_INIT );
			}
			break;
		case MODE.ACT_ITEM_LIST_INIT:
			ModeChange( MODE.ACT_ITEM_LIST_LOOP );
			break;
		// Idles here; it leaves only through the dialog callbacks set in UI_INIT.
		case MODE.ACT_ITEM_LIST_LOOP:
			break;
		case MODE.ACT_ITEM_USE_CONFIRM_INIT:
			// The recovery dialog closes while the confirm dialog is shown.
			m_ActPointRecoverDialogCtrl.SetPlaySe( false );
			m_ActPointRecoverDialogCtrl.CloseRq();
			// The message gets the item master name as {0} and the selected item's param as {1}.
			// The middle button pair is passed false, a single-space label and an empty callback.
			SA.m_CommonDialogCtrl.OpenRq( 
				1,
				text_mast_Proxy.Get_string( "ACT_RECOVER_CONFIRM_TITLE" ),
				string.Format( text_mast_Proxy.Get_string( "ACT_RECOVER_CONFIRM_MESSAGE" ), item_mast_Proxy.GetItemMasterFromID(m_ActPointRecoverDialogCtrl.GetSelectedItemVo().item_id).name, m_ActPointRecoverDialogCtrl.GetSelectedItemVo().param ), 
				true,
				text_mast_Proxy.Get_string( "TEXT_NO" ),
				() =>
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
					ModeChange( MODE.ACT_ITEM_LIST_OPEN_INIT );
				},
				false,
				" ",
				() =>
				{
				},
				true,
				text_mast_Proxy.Get_string( "TEXT_YES" ),
				() =>
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
					ModeChange( MODE.ACT_ITEM_USE_API_INIT );
				},
				false,
				true,
				AnimatorUpdateMode.Normal,
				null );
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1); //リストに戻るボタンにする
			SA.m_CommonDialogCtrl.EnableMessageRichText(true); //リッチテキストを有効化
			ModeChange( MODE.ACT_ITEM_USE_CONFIRM_LOOP );
			break;
		// Idles until the No or Yes callback changes the mode.
		case MODE.ACT_ITEM_USE_CONFIRM_LOOP:
			break;
		case MODE.ACT_ITEM_USE_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			// Uses one unit of the selected item per confirmation.
			ItemBoxProxy.QuestKeyRecovery(
				m_ActPointRecoverDialogCtrl.GetSelectedItemId(),
				1,
				null,
				null );
			ModeChange( MODE.ACT_ITEM_USE_API_LOOP );
			break;
		case MODE.ACT_ITEM_USE_API_LOOP:
			if( ItemBoxProxy.m_QuestKeyRecovery.m_callback_task_finish )
			{
				SA.m_APILoadingCtrl.CloseRq();
				if( ItemBoxProxy.m_QuestKeyRecovery.GetStatusCode() == (int)APIDefine.ApiDefine_Error_kindOf.error )
				{
					// On failure it returns to a reopened item list instead of retrying the use
					// request.
					HandleError( ItemBoxProxy.m_QuestKeyRecovery.GetErrorCode(), MODE.ACT_ITEM_LIST_OPEN_INIT );
				}
				else
				{
					ModeChange( MODE.ACT_ITEM_USE_RESULT_INIT );
				}
			}
			break;
		case MODE.ACT_ITEM_USE_RESULT_INIT:
			// Runs only after a successful use, so the header and the selected entry show the new
			// counts before the result dialog appears.
			SA.m_HeaderCtrl.UpdateActPoint();
			m_ActPointRecoverDialogCtrl.UpdateSelectedContent();
			SA.m_CommonDialogCtrl.OpenRq( 
				1, 
				text_mast_Proxy.Get_string( "ACT_RECOVER_RESULT_TITLE" ),
				string.Format( text_mast_Proxy.Get_string( "ACT_RECOVER_RESULT_MESSAGE" ), m_ActPointRecoverDialogCtrl.GetSelectedItemVo().param ),
				false,
				" ",
				() =>
				{
				},
				true,
				text_mast_Proxy.Get_string( "TEXT_CLOSE" ),
				() =>
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
					// Goes straight to CLOSE with no list close step, because the list dialog was
					// already closed when the confirm dialog opened.
					ModeChange( MODE.CLOSE );
				},
				false,
				" ",
				() =>
				{
				},
				false,
				true,
				AnimatorUpdateMode.Normal,
				null );
			SA.m_CommonDialogCtrl.EnableMessageRichText(true); //リッチテキストを有効化
			ModeChange( MODE.ACT_ITEM_USE_RESULT_LOOP );
			break;
		case MODE.ACT_ITEM_USE_RESULT_LOOP:
			break;
		case MODE.ACT_ITEM_LIST_CLOSE_INIT:
			m_ActPointRecoverDialogCtrl.CloseRq();
			ModeChange( MODE.ACT_ITEM_LIST_CLOSE_LOOP );
			break;
		case MODE.ACT_ITEM_LIST_CLOSE_LOOP:
			if( m_ActPointRecoverDialogCtrl.IsClose() )
			{
				m_ActPointRecoverDialogCtrl.SetActive( false );
				// The dialog is deactivated only after its close animation reports closed.
				ModeChange( MODE.CLOSE );
			}
			break;
		case MODE.GO_TO_SHOP_INIT:
			// The loading overlay and the dialog close are requested together, and GO_TO_SHOP_LOOP
			// waits for both to finish.
			SA.m_ChangeViewLoadingCtrl.OpenRq( null );
			m_ActPointRecoverDialogCtrl.CloseRq();
			ModeChange( MODE.GO_TO_SHOP_LOOP );
			break;
		case MODE.GO_TO_SHOP_LOOP:
			if( m_ActPointRecoverDialogCtrl.IsClose() )
			{
				if( SA.m_ChangeViewLoadingCtrl.IsOpen() )
				{
					if( m_CallbackGoToShop != null )
					{
						// The caller's callback runs before the shop scene load is requested.
						m_CallbackGoToShop();
					}
					// This scene is unloaded on the next Update through CLOSE, after the shop load
					// has been started.
					SA.m_SQManager.LoadAsync( SQManager.SQ.SHOP, null );
					ModeChange( MODE.CLOSE );
				}
			}
			break;
		case MODE.CLOSE:
			// CLOSE lasts one frame: it requests the unload and then sets NONE, which lets IsClose
			// turn true.
			SA.m_SQManager.Unload( SQManager.SQ.ACT_POINT_RECOVER );
			ModeChange( MODE.NONE );
			break;	
		}
	}
}
