/*
 * Runs the item box screen as a per-frame state machine built on BaseSQ. Start calls Run, which
 * enters START. Update then creates the drop-location dialog, fetches the item list, builds the
 * background, header and item list prefab, opens the UI and settles in INPUT_WAIT_LOOP. Button
 * callbacks are gated by m_ClickLock, which only INPUT_WAIT_INIT clears. They drive tab switching,
 * drop-location lookup, dialog open/close or CLOSE_INIT, and the tab and dialog paths end back at
 * INPUT_WAIT_INIT. Closing waits on fades and loading, destroys owned objects and loads
 * m_NextScene. API errors resume m_RecoverMode or end in ERROR_FINISH.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQ_ItemBoxCtrl : BaseSQ {

	//ビューのモード
	public const int SCENE_MOVEMODE_MY_PAGE			= 0;	//マイページから遷移
	public const int SCENE_MOVEMODE_CHARACTER_INFO	= 1;	//キャラ情報から遷移

	// シーンモード
	public enum MODE{

		NONE,
		START,

		GET_ITEMLIST_INIT,
		GET_ITEMLIST_LOOP,

		UI_LOAD_INIT,
		UI_LOAD_LOOP,

		UI_CREATE_INIT,
		UI_CREATE_LOOP,

		UI_OPEN_INIT,
		UI_OPEN_LOOP,

		INPUT_WAIT_INIT,
		INPUT_WAIT_LOOP,

		ERROR_DIALOG_LOOP,
		CLOSE_INIT,
		CLOSE_LOOP,

		CHANGE_VIEW_ITEM_CHECK,

		CHANGE_VIEW_ITEM_FADE_INIT,
		CHANGE_VIEW_ITEM_FADE_LOOP,

		CHANGE_VIEW_ITEM_INIT,
		CHANGE_VIEW_ITEM_LOOP,

		GET_DROP_LOCATION_INIT,
		GET_DROP_LOCATION_LOOP,

		DROP_LOCATION_DIALOG_OPEN_INIT,
		DROP_LOCATION_DIALOG_OPEN_LOOP,

		DROP_LOCATION_DIALOG_CLOSE_INIT,
		DROP_LOCATION_DIALOG_CLOSE_LOOP,

		QUEST_KEY_SUCCESS_INIT,
		QUEST_KEY_SUCCESS_LOOP,

		CLOSE,
		RETURN_MY_PAGE,
		MOVE_CHARACTER_INFO,

		ERROR_FINISH
	};
	
	// シーンモード
	[SerializeField]
	public MODE m_Mode;

	// モード変更してエラーから復旧する用
	private MODE m_RecoverMode;

	// アイテム画面表示用
	private static readonly string BGM_NAME = "bgm002001";

	// 次のシーン
	private SQManager.SQ m_NextScene = SQManager.SQ.ITEM_BOX;

	//デバッククラス
	BaseDebug m_BaseDebug = new BaseDebug();

	// 現在表示されているアイテムリストの識別子
	private ItemBoxCtrl.ItemViewType m_ViewType = ItemBoxCtrl.ItemViewType.ConsumptionItem;
	// リクエストされているアイテムリストの識別子
	private ItemBoxCtrl.ItemViewType m_RequestViewType = ItemBoxCtrl.ItemViewType.ConsumptionItem;

	//レイヤー
	[SerializeField] Transform m_BGLayer;

	// アイテムボックスプレハブ
	[SerializeField] ItemBoxCtrl m_ItemBoxCtrl;
	// アイテム詳細画面プレハブ
	[SerializeField] ItemBoxDialog m_ItemBoxDialog;

	// ダイアログの親となるTransform
    [SerializeField] Transform m_DialogParentTransform;

    // 入手場所リストダイアログのインスタンス
    private DropLocationListDialog m_DropLocationDialog;

	// 選択されたアイテムのDropID
	private string m_SearchDropId = string.Empty;

	//NEWアイテムのアイテムIDリスト
	private List<string> m_NewItemIds = new List<string>();

	// アイテムボックスのInitが完了したかどうか
	private bool m_IsItemBoxInit = false;

	// クリック禁止管理用
	public bool m_ClickLock = true;

//親クラスからのオーバーライド
#region Override用
	public override void AllDestroyGameObjectAndCtrl()
	{
		// CreateHeader parents the shared header under the item list's transform, so the header is
		// detached before that GameObject is destroyed.
		SA.m_HeaderCtrl.ResetParent();

		//アイテムリスト
		if ( m_ItemBoxCtrl != null ){
			// Each reference is nulled after Destroy. CLOSE_LOOP calls this method and OnDestroy
			// calls it again, and the second call skips the blocks already handled.
			m_ItemBoxCtrl.AllSpriteRelease();
			Destroy (m_ItemBoxCtrl.gameObject);
			m_ItemBoxCtrl =null;
		}

		//アイテム詳細
		if ( m_ItemBoxDialog != null ){
			m_ItemBoxDialog.AllSpriteRelease();
			Destroy (m_ItemBoxDialog.gameObject);
			m_ItemBoxDialog =null;
		}

        if (m_DropLocationDialog != null) {
            Destroy(m_DropLocationDialog.gameObject);
            m_DropLocationDialog = null;
        }

        base.AllDestroyGameObjectAndCtrl();
	}
#endregion

	void OnDestroy(){
		// The back-key cleanup runs before the owned objects are torn down.
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
		AllDestroyGameObjectAndCtrl();
	}

	void Awake(){
		m_BaseDebug.on = true;	//trueでログをONにする
	}

	// Use this for initialization
	void Start () {
		Run();
	}

	//----------------------------------------------------------
	//モード変更
	//----------------------------------------------------------
	public void ModeChange( MODE mode ){
		m_Mode = mode;

		if ( SA.m_SQManager != null ){
			SA.m_SQManager.SetCurrentSQMode( mode.ToString() );
		}
	}

	// Update is called once per frame
	void Update () {
		switch( m_Mode ){
		case MODE.START:
			// 共通背景をフェードイン
			SA.m_CommonCanvasCtrl.SetFade2DIn();

			// ハードウェアのバックキー設定
			if ( ! SVO.m_IsSceneAdditive ){
				SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
			}
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( OnReturnButtonCallback );

			//入手場所ダイアログ設定
			m_DropLocationDialog = PrefabHolder.InstantiatePrefabTo<DropLocationListDialog>("itembox/DropLocationListDialogPrefab", m_DialogParentTransform);
			m_DropLocationDialog.Init( OnClickGoToQuestPageButton, OnClickGoToRequestPageButton );
            m_DropLocationDialog.SetCloseButtonCallback(OnClickCloseDropLocationDialogCallback);
			m_DropLocationDialog.transform.SetAsLastSibling();

			// アイテムリスト取得APIを呼ぶ
			ModeChange( MODE.GET_ITEMLIST_INIT );
			break;

		case MODE.INPUT_WAIT_INIT:
			// This is the only line that clears m_ClickLock. Every accepted click sets it again,
			// so only one input is handled per trip back here, and all clicks are ignored until
			// the first INPUT_WAIT_INIT.
			m_ClickLock = false;
			ModeChange( MODE.INPUT_WAIT_LOOP );
			break;

		case MODE.INPUT_WAIT_LOOP:
			break;

		// アイテムリスト取得APIを呼ぶ
		case MODE.GET_ITEMLIST_INIT:
			ItemBoxProxy.List();
			ModeChange( MODE.GET_ITEMLIST_LOOP );
			break;

		case MODE.GET_ITEMLIST_LOOP:
			// API終了待ち
			if ( ItemBoxProxy.m_List.m_callback_task_finish == false ){
				break;
			}

			// An error sets ERROR_DIALOG_LOOP, and the retry target GET_ITEMLIST_INIT makes a
			// COMMON dialog result send the list request again.
			if ( ItemBoxProxy.m_List.GetStatusCode() == BaseProxy.STATUS_ERROR ){
				HandleError( ItemBoxProxy.m_List.GetErrorCode() );
				m_RecoverMode = MODE.GET_ITEMLIST_INIT;
				break;
			}

			ModeChange( MODE.UI_LOAD_INIT );
			break;

		// UIロード
		case MODE.UI_LOAD_INIT:
			m_BaseDebug.Log("UIロード");

			// BGプレハブ化
			GameObject BGSprite = Instantiate(Resources.Load("CommonUI/CommonBGPrefab")) as GameObject;
			BGSprite.transform.SetParent( m_BGLayer, false );
			
            // 新規アイテム一覧をロード
            m_NewItemIds = ItemBoxProxy.LoadNewItemIds();
			
            //アイテムリスト生成
            CreateItemBoxCtrl();
			
            // 各ボタンにコールバックを登録する
			SetButtonsCallback();
			// ヘッダー設定
			CreateHeader();

			ModeChange( MODE.UI_LOAD_LOOP );
			break;

		case MODE.UI_LOAD_LOOP:
			// Wait until the item box has run Init in the prefab-load callback.
			if( m_ItemBoxCtrl == null || m_IsItemBoxInit == false ) break;

			ModeChange( MODE.UI_OPEN_INIT );
			break;

		case MODE.UI_OPEN_INIT:
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			SA.m_APILoadingCtrl.CloseRq();
			SA.m_HeaderCtrl.OpenRq();
			SA.m_HeaderCtrl.Init( true, true );

            // Scrollbar.size is the handle's share of the track from 0 to 1. A size of 1 means
            // everything fits, so the bar is hidden; a size of 0.4 shows it.
            if (m_ItemBoxCtrl.scrollbar.size >= 1)
            {
                m_ItemBoxCtrl.SetScrollbarAlpha(false);
            }
            else
            {
                m_ItemBoxCtrl.SetScrollbarAlpha(true);
            }

            m_ItemBoxCtrl.OpenRq();

            SA.m_HeaderCtrl.OpenRq();
			
			ModeChange( MODE.UI_OPEN_LOOP );
			break;

		case MODE.UI_OPEN_LOOP:
			// フェード待ち
			if( SA.m_CommonCanvasCtrl.IsFade2DOut() == false) break;

			// ItemBoxがオープン終わったかどうか
			if ( m_ItemBoxCtrl.IsOpen() == false ) break;

			//フェードイン開始
			m_ItemBoxCtrl.FadeInRq();

			//入力待ちへ
			ModeChange( MODE.INPUT_WAIT_INIT );
			break;


        case MODE.CHANGE_VIEW_ITEM_CHECK:             // 選択アイテムチェック

            // Tapping the tab that is already shown returns to input without a fade or reload.
            if ( m_RequestViewType == m_ViewType )   // 同じリストに遷移しようとしていた場合処理しない
			{
                ModeChange ( MODE.INPUT_WAIT_INIT );
            }
            else
			{
				SA.m_APILoadingCtrl.OpenRq();
                ModeChange( MODE.CHANGE_VIEW_ITEM_FADE_INIT );
            }

            break;

        case MODE.CHANGE_VIEW_ITEM_FADE_INIT:		// フェードアウト開始

            // フェードアウト
            m_ItemBoxCtrl.FadeOutRq();

			// ボタンのスプライトを変更
			m_ItemBoxCtrl.SwitchButtonSprite( m_RequestViewType );

			ModeChange( MODE.CHANGE_VIEW_ITEM_FADE_LOOP );
            break;

        case MODE.CHANGE_VIEW_ITEM_FADE_LOOP:        // フェードアウト中

            if ( m_ItemBoxCtrl.IsFadeOut() == false )   break;
			
			// 表示中のアイテム一覧を更新する
			m_ViewType = m_RequestViewType;
            
			m_ItemBoxCtrl.AllItemDisable();     // 全てのアイテムを非表示に
            
			m_ItemBoxCtrl.ChangeItemView(m_ViewType);
            m_ItemBoxCtrl.SetIcons(m_ViewType);

			ModeChange( MODE.CHANGE_VIEW_ITEM_INIT );
            break;

        case MODE.CHANGE_VIEW_ITEM_INIT:             // 指定リストのフェードイン開始

            // For an empty list the fade-in is skipped, so the LOOP never waits on a fade that
            // would show nothing.
            if ( m_ItemBoxCtrl.HasItemCount(m_ViewType) == false )   // 切り替えた一覧に表示するものがない
			{
				SA.m_APILoadingCtrl.CloseRq();

                // スクロールバーを非表示に
                m_ItemBoxCtrl.SetScrollbarAlpha(false);
                
                // 入力受付モードへ
				ModeChange ( MODE.INPUT_WAIT_INIT );
            }
            else
            {
                m_ItemBoxCtrl.FadeInRq(); 	// フェードイン
            
				SA.m_APILoadingCtrl.CloseRq();

                ModeChange( MODE.CHANGE_VIEW_ITEM_LOOP );
            }
            break;

        case MODE.CHANGE_VIEW_ITEM_LOOP:             // 選択アイテムのフェードイン中

            // フェードイン中
            if ( m_ItemBoxCtrl.IsFadeIn() == false )    break;

            // 表示チェック
            if ( m_ItemBoxCtrl.scrollbar.size >= 1 )    m_ItemBoxCtrl.SetScrollbarAlpha(false);
            else m_ItemBoxCtrl.SetScrollbarAlpha(true);

			// 入力受付モードへ
			ModeChange( MODE.INPUT_WAIT_INIT );
            break;

        
        case MODE.GET_DROP_LOCATION_INIT:
			SA.m_APILoadingCtrl.OpenRq();
            // 入手場所一覧を取得
            DropProxy.DropLocation(m_SearchDropId, (DropLocationVO locationVO) =>
            {
                m_DropLocationDialog.UpdateScrollList(locationVO);
            });
            ModeChange(MODE.GET_DROP_LOCATION_LOOP);
            break;

        case MODE.GET_DROP_LOCATION_LOOP:
            if (DropProxy.m_DropLocation.m_callback_task_finish == false) break;

            // エラー発生
            if (DropProxy.m_DropLocation.GetStatusCode() == BaseProxy.STATUS_ERROR)
            {
                HandleError(DropProxy.m_DropLocation.GetErrorCode());
                // The retry target re-sends the lookup for the same m_SearchDropId.
                m_RecoverMode = MODE.GET_DROP_LOCATION_INIT;
            }
			// ロードは閉じる
            else
            {
                SA.m_APILoadingCtrl.CloseRq();
                ModeChange(MODE.DROP_LOCATION_DIALOG_OPEN_INIT);
            }
            break;

        case MODE.DROP_LOCATION_DIALOG_OPEN_INIT:    // 入手場所ダイアログオープン

            // ダイアログを開く
			m_DropLocationDialog.OpenRq(
				()=>{
					ModeChange( MODE.INPUT_WAIT_INIT );
				}
			);
			ModeChange(MODE.DROP_LOCATION_DIALOG_OPEN_LOOP);
            break;

        case MODE.DROP_LOCATION_DIALOG_OPEN_LOOP:    // 入手場所ダイアログオープン中

			// ダイアログは非同期なのでループは必要ない
			break;

		//入手場所ダイアログクローズ(開いている最中に選ばれたら処理)
		case MODE.DROP_LOCATION_DIALOG_CLOSE_INIT:

			// ダイアログを閉じる
			m_DropLocationDialog.CloseRq(
				()=>{
					ModeChange( MODE.INPUT_WAIT_INIT );
				}
			);
			ModeChange( MODE.DROP_LOCATION_DIALOG_CLOSE_LOOP );
			break;

		case MODE.DROP_LOCATION_DIALOG_CLOSE_LOOP:
			break;

        case MODE.QUEST_KEY_SUCCESS_INIT:

            // This only moves to the LOOP, which waits for the m_QuestKeyRecovery task to finish
            // before closing the loading overlay.
            ModeChange(MODE.QUEST_KEY_SUCCESS_LOOP);
		    break;

        case MODE.QUEST_KEY_SUCCESS_LOOP:

            // apiを叩いている場合処理しない
            if (ItemBoxProxy.m_QuestKeyRecovery.m_callback_task_finish == false)    break;
            SA.m_APILoadingCtrl.CloseRq();

            // 入力受付モードへ
            ModeChange ( MODE.INPUT_WAIT_INIT );
            break;

        //入力待ち終了へ遷移
		case MODE.CLOSE_INIT:

			//共通背景をフェードアウト
			SA.m_CommonCanvasCtrl.Fade2DIn();
			
			//画面遷移ローディングを開く
			SA.m_ChangeViewLoadingCtrl.OpenRq(null);
			
			//アイテムリストを閉じる
			m_ItemBoxCtrl.CloseRq();
			
			ModeChange( MODE.CLOSE_LOOP );
			break;

		case MODE.CLOSE_LOOP:
			//フェード待ち
			if ( SA.m_CommonCanvasCtrl.IsFade() == true ){
				break;
			}

			//ローディング画面が開くの待ち
			if ( SA.m_ChangeViewLoadingCtrl.IsOpen() == false ){
				break;
			}

			//アイテムリスト待ち
			if ( m_ItemBoxCtrl.IsClose() == true ){
				//指定のシーンを読み込む
				AllDestroyGameObjectAndCtrl();	//データの削除
				SA.m_CommonCanvasCtrl.SetFade2DOut();
				// m_NextScene is MY_PAGE, QUEST_PAGE or REQUEST when a button set it; otherwise it
				// keeps its initial ITEM_BOX.
				SA.m_SQManager.LoadAsync( m_NextScene );
				ModeChange( MODE.CLOSE );
			}

			break;
		case MODE.CLOSE:
			//何もしない
			break;
		}
	}

	//ボタンにコールバックを登録する
	private void SetButtonsCallback(){

		// 消費アイテムボタン
        m_ItemBoxCtrl.ConsumptionItemButton.SetOnPointerClickCallback( OnClickConsumptionItemButtonCallback, text_mast_Proxy.Get_string("ITEM_BOX_EXPENDABLE") );

		// 調合素材ボタン
		m_ItemBoxCtrl.MaterialButton.SetOnPointerClickCallback( OnClickMaterialButtonCallback, text_mast_Proxy.Get_string("ITEM_BOX_MATERIAL") );

		// ギフトボタン
		m_ItemBoxCtrl.GiftButton.SetOnPointerClickCallback( OnClickGiftButtonCallback, text_mast_Proxy.Get_string("ITEM_BOX_GIFT") );

		// 衣装ボタン
		m_ItemBoxCtrl.CostumeButton.SetOnPointerClickCallback( OnClickCostumeButtonCallback, text_mast_Proxy.Get_string("ITEM_BOX_COSTUME") );

		// 背景ボタン
		m_ItemBoxCtrl.BackgroundButton.SetOnPointerClickCallback( OnClickBackgroundButtonCallback, text_mast_Proxy.Get_string("ITEM_BOX_BACKGROUND") );
	}

    // アイテムボックスプレハブ生成して各種設定
	private void CreateItemBoxCtrl(){
		
		// The detail dialog is initialized before the asynchronous content load. The item list
		// receives it in the load callback.
		m_ItemBoxDialog.Init( this, m_ItemBoxCtrl );
		m_BaseDebug.Log("アイテム追加開始");

        ResourceUtil.LoadUIPrefab("ItemBox/ItemBoxContent", (GameObject content) => {
			m_ItemBoxCtrl.Init( this, m_ItemBoxDialog, SVO.item_list, content, m_NewItemIds, OnClickGetDropLocationAPICallback );
			m_IsItemBoxInit = true;
		});
	}

	// ヘッダー初期化
	private void CreateHeader(){
		SA.m_HeaderCtrl.SetActiveUiObject( true );
		SA.m_HeaderCtrl.SetActiveBgObject( true );
		
		// ＢＧＭ再生
		if ( ! SA.m_SoundManagerCtrl.IsPlayBGMbyName( BGM_NAME ) ){
			SA.m_SoundManagerCtrl.PlayBGM( BGM_NAME, 1.0f, false );
		}

		SA.m_HeaderCtrl.SetParent( m_ItemBoxCtrl.transform );
		SA.m_HeaderCtrl.Init( true, true );
		SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("ITEM_BOX_TITLE") );
		SA.m_HeaderCtrl.SetCallbackReturnButton( OnReturnButtonCallback);
	}

    // 消費アイテムボタンを押されたときのコールバック
	void OnClickConsumptionItemButtonCallback(){

		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}

		// The five tab callbacks differ only in the requested view type. Each one locks input and
		// hands the comparison with the current tab to CHANGE_VIEW_ITEM_CHECK.
		m_ClickLock = true;
		m_RequestViewType = ItemBoxCtrl.ItemViewType.ConsumptionItem;
        SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_TAB_TAP );
        ModeChange( MODE.CHANGE_VIEW_ITEM_CHECK );
	}

	// 素材ボタンを押されたときのコールバック
	void OnClickMaterialButtonCallback(){
		
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;
		m_RequestViewType = ItemBoxCtrl.ItemViewType.Material;
        SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_TAB_TAP );
        ModeChange( MODE.CHANGE_VIEW_ITEM_CHECK );
	}

	// ギフトボタンを押されたときのコールバック
	void OnClickGiftButtonCallback(){
		
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;
		m_RequestViewType = ItemBoxCtrl.ItemViewType.Gift;
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_TAB_TAP );
        ModeChange( MODE.CHANGE_VIEW_ITEM_CHECK );
	}

	// 衣装ボタンを押されたときのコールバック
	void OnClickCostumeButtonCallback(){
		
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;
		m_RequestViewType = ItemBoxCtrl.ItemViewType.Costume;
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_TAB_TAP );
        ModeChange( MODE.CHANGE_VIEW_ITEM_CHECK );
	}

	// 背景ボタンを押されたときのコールバック
	void OnClickBackgroundButtonCallback(){
		
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;
		m_RequestViewType = ItemBoxCtrl.ItemViewType.Background;
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_TAB_TAP );
        ModeChange( MODE.CHANGE_VIEW_ITEM_CHECK );
	}

    // 入手場所取得ボタンを押されたときAPIを叩いて、入手場所一覧をダイアログに表示
    void OnClickGetDropLocationAPICallback(string dropId)
	{
		
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}

		m_ClickLock = true;
		
		//SEを鳴らす
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );

		//検索ドロップIDの保存
		m_SearchDropId = dropId;
		
		//検索ドロップIDの入手場所を持っているかどうか
		if( m_DropLocationDialog.DropID.Equals(dropId) ){

			//api呼ぶ必要なしダイアログ開く
			ModeChange( MODE.DROP_LOCATION_DIALOG_OPEN_INIT );

		}else{

			//api呼んでダイアログ開く
			ModeChange( MODE.GET_DROP_LOCATION_INIT );
		}
    }

    //入手場所一覧ダイアログを閉じる
    void OnClickCloseDropLocationDialogCallback()
	{
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;

		//SE
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CLOSE );

		//閉じるモードへ遷移
		ModeChange( MODE.DROP_LOCATION_DIALOG_CLOSE_INIT );
    }

    // クエスト画面への遷移アニメーション
    void OnClickGoToQuestPageButton(){

		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;

        m_BaseDebug.Log("任務遷移開始");
        
		//SE
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
		
		// Setting m_NextScene and entering CLOSE_INIT makes CLOSE_LOOP load the quest page once
		// the close finishes.
		m_NextScene = SQManager.SQ.QUEST_PAGE;

        ModeChange( MODE.CLOSE_INIT );
	}
	
    // 依頼画面への遷移アニメーション
    void OnClickGoToRequestPageButton(){

		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;

        m_BaseDebug.Log("依頼遷移開始");
        
		//SE
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
		
		m_NextScene = SQManager.SQ.REQUEST;

        ModeChange( MODE.CLOSE_INIT );
    }

	public override void Run(){
		ModeChange( MODE.START );
	}
	
    public override bool IsClose() {
		// RETURN_MY_PAGE and ERROR_FINISH count as closed as well as CLOSE.
		return m_Mode == MODE.CLOSE || m_Mode == MODE.ERROR_FINISH
			   || m_Mode == MODE.RETURN_MY_PAGE;
    }

	/// <summary>
	/// Input is locked before closing begins. m_NextScene is left unchanged, so the close uses
	/// whatever scene was last set.
	/// </summary>
	public override void CloseRq(){
		
		//クリックロック
		m_ClickLock = true;

		//終了モードへ
		ModeChange( MODE.CLOSE_INIT );
	}
	
	
	//------------------------------------------------
	//エラー処理
	//------------------------------------------------
	public override void HandleError( string responceCode ){
		//モードエラーダイアログ待機
		ModeChange( MODE.ERROR_DIALOG_LOOP );
		
		//エラーダイアログを開く
		SA.m_APIErrorDialogCtrl.OpenErrorDialog( responceCode, ( APIErrorDialogCtrl.ERROR_TYPE errorType )=>{
			//キャンセルした場合
			if ( errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON ){
				ModeChange( m_RecoverMode);
				return;
			}
			//アプリケーション終了の場合
			else if ( errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API ){
				ModeChange( MODE.ERROR_FINISH );
				return;
			}
		});
	}

	/// <summary>
	/// This is registered both as the hardware back-key handler and as the header's return button
	/// callback, so both go through the same click lock.
	/// </summary>
	public void OnReturnButtonCallback() {
		
		//クリックロックされていたら処理しない
		if ( m_ClickLock == true ){
			return;
		}
		
		m_ClickLock = true;

		//SE鳴らす
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );

		m_NextScene = SQManager.SQ.MY_PAGE;

		ModeChange ( MODE.CLOSE_INIT );
	}
}
