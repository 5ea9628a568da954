/*
 * Runs the accessory scene as a per-frame state machine: each Update call runs the case for the
 * current m_Mode, where an _INIT case starts work (an API request, an open or close animation, an
 * asset load) and its _LOOP case polls until that work is done and then calls ModeChange. Startup
 * fetches the character, accessory, item box and exchanger lists in turn, then loads voice and
 * BGM, wires every UI controller, opens the top menu and settles in CLICK_INIT, where button
 * callbacks move the flow on. Shared fields such as m_SceneMovemode, m_ListMode, m_ResultOpenMode,
 * m_DialogResult and the material and sell lists carry choices from one state to the next. Before
 * each API request, m_RecoverMode is written for HandleError. The close states save the sort
 * settings and the known accessory IDs before destroying the UI and loading the next scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

//==============================================================================
/**
 * コア魔法一覧シーンコントローラー.
 */
public partial class SQ_AccessoryCtrl : MonoBehaviour
{
	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// Runs on every frame before the mode switch, whatever the mode. m_EmoteCtrl stays null
		// until the emote prefab callback in TOP_MENU_EMOTE_LOAD_INIT assigns it, so this check
		// keeps the startup modes from using it.
		if( null != m_EmoteCtrl )
		{
			m_EmoteCtrl.SetOuterForceDirectly( SA.m_ShakePhysicsCtrl.GetShakedPos() );	//タッチインタラクトが切れないようにしながら他のは止める
		}

		// Each case does one step and then requests the next mode. A _LOOP case that breaks early
		// stays in the same mode and is checked again on the next frame, so waiting never blocks
		// the main thread.
		switch( m_Mode )
		{
		case MODE.START:
			m_BaseDebug.Log("開始");
			// When the scene is not loaded additively, every earlier back-key callback is cleared
			// first. When it is additive, the callbacks below are kept, so this scene's return
			// handler sits on top of them.
			if( SVO.m_IsSceneAdditive == false )
			{
				SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback(); //一括クリア
			}
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonClickCallback);
			AllDestroyGameObjectAndCtrl();

			//ソート条件保存
			for( int type = 0; type < 6; ++type )
			{
				// The nested loops cover 6 types × 2 orders, so 12 sort settings are loaded.
				// CLOSE_LOOP saves the same 12 pairs before the scene is torn down.
				for( int order = 0; order < 2; ++order )
				{
					AccessoryProxy.LoadAccessorySortInfo( type, order );
				}
			}

			ModeChange(MODE.CHARA_LIST_API_INIT);
			break;
		case MODE.CHARA_LIST_API_INIT:
			m_BaseDebug.Log("CHARA LIST API");
			// This request opens no loading indicator. The error branch of the loop still calls
			// CloseRq before handing the error code to HandleError.
			CharaProxy.List();
			m_RecoverMode = MODE.CHARA_LIST_API_INIT;
			ModeChange(MODE.CHARA_LIST_API_LOOP);
			break;
		case MODE.CHARA_LIST_API_LOOP:
			// Until the request's finish flag is set, the case breaks and is retried on the next
			// frame. A status code of 1 takes the error path. Any other status moves on to the
			// accessory list request.
			if(CharaProxy.m_List.m_callback_task_finish == false) { break; }
			if( CharaProxy.m_List.GetStatusCode() == 1 ) //endpoint error catch 
			{
				SA.m_APILoadingCtrl.CloseRq();
				HandleError(CharaProxy.m_List.GetErrorCode());
			}
			else ModeChange(MODE.ACCESSORY_LIST_API_INIT); 
			break;
		case MODE.ACCESSORY_LIST_API_INIT:
			m_BaseDebug.Log("ACCESSORY LIST API");
			// Each API INIT state writes m_RecoverMode before moving on. Most point back at their
			// own INIT state, while the power-up, limit-over, sale and protect requests set
			// CLICK_INIT instead.
			m_RecoverMode = MODE.ACCESSORY_LIST_API_INIT;
			AccessoryProxy.List(null, null);
			SA.m_APILoadingCtrl.OpenRq();

			ModeChange(MODE.ACCESSORY_LIST_API_LOOP);
			break;
		case MODE.ACCESSORY_LIST_API_LOOP:
			if(AccessoryProxy.m_List.m_callback_task_finish == false) { break; }
			// The indicator opened in ACCESSORY_LIST_API_INIT is closed before the status is
			// checked, so it closes on both the success and the error path.
			SA.m_APILoadingCtrl.CloseRq();
			if( AccessoryProxy.m_List.GetStatusCode() == 1 ) //endpoint error catch 
				HandleError(AccessoryProxy.m_List.GetErrorCode()); else
			{
				// The known IDs are read into SVO only after the accessory list succeeds.
				// DETAIL_OPEN_INIT adds to this list, and CLOSE_LOOP writes it back.
				SVO.m_KnownAccessoryUniqueIDs = AccessoryProxy.LoadKnownAccessoryUniqueIDs();
				ModeChange(MODE.ITEMBOXLIST_API_INIT);
			}
			break;
		case MODE.ITEMBOXLIST_API_INIT:
			m_BaseDebug.Log("アイテム一覧取得API");
			m_RecoverMode = MODE.ITEMBOXLIST_API_INIT;
			// The indicator opened here stays open through the exchanger request, which opens none
			// of its own. On success it is closed in EXCHANGE_LIST_API_LOOP; on error it is closed
			// in the item box loop.
			SA.m_APILoadingCtrl.OpenRq();
			// Besides startup, this state is re-entered after the exchange receive dialog closes
			// and on an expired exchange error, so the item box and exchanger lists are fetched
			// again in that order.
			ItemBoxProxy.List(null);
			ModeChange(MODE.ITEMBOXLIST_API_LOOP);
			break;
		case MODE.ITEMBOXLIST_API_LOOP:
			if(ItemBoxProxy.m_List.m_callback_task_finish == false) { break; }
			if( ItemBoxProxy.m_List.GetStatusCode() == 1 ) //endpoint error catch 
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(ItemBoxProxy.m_List.GetErrorCode());
				}
				else ModeChange(MODE.EXCHANGE_LIST_API_INIT); 	//素材取得成功
			break;
		case MODE.EXCHANGE_LIST_API_INIT:
			m_BaseDebug.Log("EXCHANGE LIST API");
			m_RecoverMode = MODE.EXCHANGE_LIST_API_INIT;
			ExchangerProxy.List();
			ModeChange(MODE.EXCHANGE_LIST_API_LOOP);
			break;
		case MODE.EXCHANGE_LIST_API_LOOP:
			// m_IsExchange picks between the two successful outcomes. On the first pass at startup
			// it is false and the flow goes to LOAD_INIT. After a successful exchange it is true,
			// so the refreshed exchanger list is pushed into the open dialog instead.
			if(ExchangerProxy.m_ExchangerList.m_callback_task_finish == false) { break; }
			SA.m_APILoadingCtrl.CloseRq();
			if( ExchangerProxy.m_ExchangerList.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( ExchangerProxy.m_ExchangerList.GetErrorCode() );
			}
			else
			{
				//交換
				if( m_IsExchange == true ) {
					//交換後のタッチ遷移迷惑なのでマスクを再度ON(DROP_EXCHANGE_UPDATE_INITでOFF)
					SA.m_CommonCanvasCtrl.SetActiveTouchMask( true );

					// The flag is cleared before the list is searched, so a later refresh only
					// takes this branch again if EXCHANGE_API_LOOP sets it after another
					// successful exchange.
					m_IsExchange = false;
					// exist starts true and becomes false only when an entry with the selected
					// exchange_id is found. The loop does not break, so with duplicate ids the
					// last match is what the list and dialog keep. Example: selected id 7 missing
					// from the refreshed list leaves exist true, and both the selection and the
					// dialog are set to null.
					bool exist = true;
					for( int i = 0; i < SVO.m_ExchangerList.Count; i++ ) {
						if( SVO.m_ExchangerList[i].exchange_id == m_AccessoryDropExchangeListCtrl.GetSelectedItemVO().exchange_id )
						{
							m_AccessoryDropExchangeListCtrl.UpdateSelectedItemVO( SVO.m_ExchangerList[i] );
							m_ShopExchangeDialogCtrl.SetInformation( SVO.m_ExchangerList[i], OnMaterialItemButton );
							m_ShopExchangeDialogCtrl.LoadIcons();
							exist = false;
						}
					}

					if( exist == true )
					{
						m_AccessoryDropExchangeListCtrl.UpdateSelectedItemVO( null );
						m_ShopExchangeDialogCtrl.SetInformation( null, OnMaterialItemButton );
					}

					// DROP_EXCHANGE_UPDATE_INIT rebuilds the list with the current display type
					// and turns off the touch mask that was turned on above.
					ModeChange( MODE.DROP_EXCHANGE_UPDATE_INIT );
				}
				else
				{
					ModeChange( MODE.LOAD_INIT );
				}
			}

			break;
		case MODE.ACCESSORY_POWER_UP_CHECK_API_INIT:
			m_BaseDebug.Log("ACCESSORY POWER_UP_CHECK API");
			m_RecoverMode = MODE.ACCESSORY_POWER_UP_CHECK_API_INIT;
			// The check result is routed by m_SceneMovemode. 3 closes only the list, 5 closes the
			// detail and reloads the list as a power-up material list, and any other value returns
			// to CLICK_INIT. Example: after a power-up, m_SceneMovemode is 6, so RESULT_CLOSE_LOOP
			// comes here and ends in CLICK_INIT.
			AccessoryProxy.PowerUpCheck(m_SelectAccessoryVO, null, null);
			SA.m_APILoadingCtrl.OpenRq();

			ModeChange(MODE.ACCESSORY_POWER_UP_CHECK_API_LOOP);
			break;
		case MODE.ACCESSORY_POWER_UP_CHECK_API_LOOP:
			if(AccessoryProxy.m_PowerUpCheck.m_callback_task_finish == false) { break; }
			SA.m_APILoadingCtrl.CloseRq();
			if( AccessoryProxy.m_PowerUpCheck.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( AccessoryProxy.m_PowerUpCheck.GetErrorCode() );
			}
			else
			{
				if( m_SceneMovemode == 3 )
				{
					ModeChange(MODE.LIST_ONLY_CLOSE_INIT);
				}
				else if( m_SceneMovemode == 5 )
				{
					// This sets up a chain. DETAIL_CLOSE_LOOP jumps to m_DetailCloseAfterMode
					// (LIST_CLOSE_INIT), and LIST_CLOSE_LOOP then jumps to the after-mode passed
					// to SetListCloseAfterMode (LIST_LOAD_INIT). That load reads the list mode and
					// environment set here. m_IsNeedCloseHeader makes LIST_CLOSE_INIT close the
					// header on the way.
					ModeChange( MODE.DETAIL_CLOSE_INIT );
					m_DetailCloseAfterMode = MODE.LIST_CLOSE_INIT;
					SetListCloseAfterMode( MODE.LIST_LOAD_INIT );
					m_IsNeedCloseHeader = true;
					// In LIST_LOAD_INIT, list mode 4 shows the power-up window built from
					// m_SelectAccessoryVO and puts the under bar in MATERIAL display.
					m_ListMode = 4;
					m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_PowerUpMaterial;
					InitTabMode();
					m_OpenMode = 1;
					m_ReturnButtonMode = 3;
				}
				else
				{
					ModeChange( MODE.CLICK_INIT );
				}
			}

			break;
		case MODE.ACCESSORY_POWER_UP_API_INIT:
			m_BaseDebug.Log("ACCESSORY POWER_UP API");
			m_RecoverMode = MODE.CLICK_INIT;
			// The accessory's exp and level are handed to the movie controller before the power-up
			// request is sent, so the movie is given the values the accessory had going in.
			m_AccessoryMovieCtrl.SetPreInfo( m_SelectAccessoryVO.exp, m_SelectAccessoryVO.level );
			AccessoryProxy.PowerUp( m_SelectAccessoryVO, m_PowerUp_Material, null, null );
			SA.m_APILoadingCtrl.OpenRq();

			ModeChange(MODE.ACCESSORY_POWER_UP_API_LOOP);
			break;
		case MODE.ACCESSORY_POWER_UP_API_LOOP:
			if(AccessoryProxy.m_PowerUp.m_callback_task_finish == false) { break; }
			SA.m_APILoadingCtrl.CloseRq();
			if( AccessoryProxy.m_PowerUp.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( AccessoryProxy.m_PowerUp.GetErrorCode() );
			}
			else
			{
				SA.m_HeaderCtrl.UpdateParameter();

				//消費素材を「新規所持魔法マーク削除」のリストから除去.マークの削除は即座に行う
				RemoveNewAccessoryUqId( m_PowerUp_Material );

				// m_ResultOpenMode 0 selects the power-up branches of MOVIE_LOAD_INIT,
				// FADE_OUT_INIT, RESULT_LOAD_INIT, RESULT_OPEN_INIT and RESULT_CLOSE_LOOP. Setting
				// m_SceneMovemode to 6 makes the later power-up check fall through to CLICK_INIT.
				m_ResultOpenMode = 0;
				m_SceneMovemode = 6;
				ModeChange(MODE.FADE_IN_INIT);
			}
			break;

		case MODE.ACCESSORY_LIMIT_OVER_CHECK_API_INIT:
			m_BaseDebug.Log("ACCESSORY LIMIT_OVER_CHECK API");
			m_RecoverMode = MODE.CLICK_INIT;
			AccessoryProxy.LimitOverCheck(m_SelectAccessoryVO, null, null);
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.ACCESSORY_LIMIT_OVER_CHECK_API_LOOP);
			break;
		case MODE.ACCESSORY_LIMIT_OVER_CHECK_API_LOOP:
			if(AccessoryProxy.m_LimitOverCheck.m_callback_task_finish == false) { break; }
			SA.m_APILoadingCtrl.CloseRq();
			if( AccessoryProxy.m_LimitOverCheck.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( AccessoryProxy.m_LimitOverCheck.GetErrorCode() );
			}
			else
			{
				// This mirrors the power-up check. 9 closes only the list,
				// SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL closes the detail and reloads as a
				// limit-over material list (list mode 5), and any other value returns to
				// CLICK_INIT.
				if( m_SceneMovemode == 9 )
				{
					ModeChange(MODE.LIST_ONLY_CLOSE_INIT);
				}
				else if( m_SceneMovemode == SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL )
				{
					ModeChange( MODE.DETAIL_CLOSE_INIT );
					m_DetailCloseAfterMode = MODE.LIST_CLOSE_INIT;
					SetListCloseAfterMode( MODE.LIST_LOAD_INIT );
					m_IsNeedCloseHeader = true;
					m_ListMode = 5;
					m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_LimitOverMaterial;
					InitTabMode();
					m_OpenMode = 1;
					m_ReturnButtonMode = 3;
				}
				else
				{
					ModeChange( MODE.CLICK_INIT );
				}
			}

			break;
		case MODE.ACCESSORY_LIMIT_OVER_API_INIT:
			m_BaseDebug.Log("ACCESSORY LIMIT_OVER API");
			m_RecoverMode = MODE.CLICK_INIT;
			AccessoryProxy.LimitOver(m_SelectAccessoryVO, m_LimitOver_Material, null, null);
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.ACCESSORY_LIMIT_OVER_API_LOOP);
			break;
		case MODE.ACCESSORY_LIMIT_OVER_API_LOOP:
			if(AccessoryProxy.m_LimitOver.m_callback_task_finish == false) { break; }
			SA.m_APILoadingCtrl.CloseRq();
			if( AccessoryProxy.m_LimitOver.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( AccessoryProxy.m_LimitOver.GetErrorCode() );
			}
			else
			{
				SA.m_HeaderCtrl.UpdateParameter();
				// m_ResultOpenMode 1 sends the shared fade, movie and result states down their
				// limit-over branches. Unlike the power-up success path, m_SceneMovemode is left
				// as it was.
				m_ResultOpenMode = 1;
				//消費素材を「新規所持魔法マーク削除」のリストから除去.マークの削除は即座に行う
				RemoveNewAccessoryUqId( m_LimitOver_Material );
				ModeChange(MODE.FADE_IN_INIT);
			}
			break;
		case MODE.ACCESSORY_SALE_API_INIT:
			m_BaseDebug.Log("ACCESSORY SALE API");
			m_RecoverMode = MODE.CLICK_INIT;
			// The sell list is sent as it stands. After a successful sale it is still needed by
			// RESULT_SELL_OPEN_INIT for its count, and it is only cleared once the sell result
			// closes.
			AccessoryProxy.Sale( m_SellList, null, null );
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.ACCESSORY_SALE_API_LOOP);
			break;
		case MODE.ACCESSORY_SALE_API_LOOP:
			if(AccessoryProxy.m_Sale.m_callback_task_finish == false) { break; }
			SA.m_APILoadingCtrl.CloseRq();
			if( AccessoryProxy.m_Sale.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( AccessoryProxy.m_Sale.GetErrorCode() );
			}
			else
			{
				SA.m_HeaderCtrl.UpdateParameter();

				//消費素材を「新規所持魔法マーク削除」のリストから除去.マークの削除は即座に行う
				RemoveNewAccessoryUqId( m_SellList );

				ModeChange(MODE.RESULT_SELL_OPEN_INIT);
			}
			break;
		case MODE.ACCESSORY_PROTECT_API_INIT:
			m_BaseDebug.Log("ACCESSORY PROTECT API");
			m_RecoverMode = MODE.CLICK_INIT;
			// This request opens no loading indicator. In the loop, the detail toggle and the list
			// icon are refreshed before the status is checked, so they are refreshed even when
			// HandleError is called.
			AccessoryProxy.Protect(m_DetailAccessoryData.AccessoryVo, m_ReleaseProtect, null, null);
			ModeChange(MODE.ACCESSORY_PROTECT_API_LOOP);
			break;
		case MODE.ACCESSORY_PROTECT_API_LOOP:
			if(AccessoryProxy.m_Protect.m_callback_task_finish == false) { break; }
			//トグルの矯正
			m_AccessoryDetailCtrl.ReleaseProtect( true );
			m_AccessoryListCtrl.UpdateInfoAccessory( m_DetailAccessoryData.AccessoryVo );

			if( AccessoryProxy.m_Protect.GetStatusCode() == 1 ) //endpoint error catch 
			{
				HandleError( AccessoryProxy.m_Protect.GetErrorCode() );
			}
			else
			{
				ModeChange( MODE.CLICK_INIT );
			}
			break;

		case MODE.LOAD_INIT:
			m_BaseDebug.Log("ロード開始");
			SA.m_CommonCanvasCtrl.SetFade2DIn();

			// 画面開始時ボイスの再生準備
			InitVoice();

			// キャラ専用のボイス再生を行う
			string charaName = SVO.on_view_chara.chara_id;
			// The voice bank file names are built by putting the chara_id into the ACB and AWB
			// format strings. LOAD_LOOP waits on m_IsLoading before the BGM starts.
			SA.m_SoundManagerCtrl.LoadAsync(
					Adx2Const.CATEGORY.VOICE,
					VOICE_KEY_NAME,
					string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, charaName),
					string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, charaName),
					false,
					null
			);

			ModeChange(MODE.LOAD_LOOP);
			break;
		case MODE.LOAD_LOOP:
			if( SA.m_SoundManagerCtrl.m_IsLoading ) { break; }

			// ボイスのロード待ち
			if( SA.m_SoundManagerCtrl.m_IsLoading ) { break; }

			// BGM 再生
			if( SA.m_SoundManagerCtrl.IsPlayBGMbyName( BGM_NAME ) == false ) {
				// The BGM is only started when it is not already playing, so returning to this
				// scene keeps the current track running instead of restarting it. MOVIE_CLOSE_LOOP
				// repeats the same check.
				SA.m_SoundManagerCtrl.PlayBGM( BGM_NAME, 1.0f, false );
			}

			ModeChange(MODE.COM_UI_INIT);
			break;
		case MODE.COM_UI_INIT:
			m_BaseDebug.Log("共通UI");

			//参照先ビューをアタッチしてない可能性がある
			if(m_AccessoryPageLayerCtrl == null )
			{
				// If the page layer controller was not assigned in the Inspector, it is taken from
				// the prefab's component. Later states read its navi and message RectTransforms.
				m_AccessoryPageLayerCtrl = m_AccessoryPageLayerPrefab.GetComponent<AccessoryPageLayerCtrl>();
			}

			// Each controller is taken from its prefab, given its callbacks and hidden here. Later
			// states turn them on when their screen opens, so this case must run before any list,
			// detail or dialog state.
			m_AccessoryListCtrl = m_AccessoryListPrefab.GetComponent<AccessoryListCtrl>();
			m_AccessoryListCtrl.SetOnAccessoryClickCallback( OnAccessoryClickCallback );
			m_AccessoryListCtrl.SetOnAccessoryLongPressCallback( OnAccessoryLongPressCallback );
			m_AccessoryListCtrl.SetOnSortButtonCallback( OnSortButtonCallback );
			m_AccessoryListCtrl.SetOnAutoSelectCallback( SetOnAutoSelectCallback );
			m_AccessoryListCtrl.SetOnAutoSettingCallback( SetOnAutoSettingCallback );
			m_AccessoryListCtrl.gameObject.SetActive(false);

			//背景
			ResourceUtil.LoadUIPrefab("CommonUI/CommonBGPrefab",
			(background) => {
				// プレハブのインスタンス
				m_CommonBGPrefab = GameObject.Instantiate(background) as GameObject;
				// The background arrives through an asynchronous callback, so m_CommonBGCtrl is
				// only assigned once the callback has run. Passing false to SetParent keeps the
				// prefab's local layout under m_BgLayer.
				m_CommonBGPrefab.transform.SetParent(m_BgLayer,false);
				m_CommonBGCtrl = m_CommonBGPrefab.GetComponent<CommonBGCtrl>();
				m_CommonBGCtrl.gameObject.SetActive(false);
			});

			m_AccessorySortDialogCtrl = m_AccessorySortDialogPrefab.GetComponent<AccessorySortDialogCtrl>();
			m_AccessorySortDialogCtrl.SetOnDecisionButtonCallback( SortDialog_OnDecisionButtonCallback );
			m_AccessorySortDialogCtrl.SetOnCloseButtonCallback( SortDialog_OnCloseButtonCallback );
			m_AccessorySortDialogCtrl.gameObject.SetActive(false);

			m_AccessoryMovieCtrl = m_AccessoryMoviePrefab.GetComponent<AccessoryMovieCtrl>();
			m_AccessoryMovieCtrl.SetOnCloseButtonCallback( Movie_OnCloseButtonCallback );
			m_AccessoryMovieCtrl.gameObject.SetActive(false);

			m_AccessoryResultCtrl = m_AccessoryResultPrefab.GetComponent<AccessoryResultCtrl>();
			m_AccessoryResultCtrl.SetOnCloseButtonCallback( Result_OnCloseButtonCallback );
			m_AccessoryResultCtrl.gameObject.SetActive(false);

			m_AccessoryPowerUpCtrl = m_AccessoryPowerUpPrefab.GetComponent<AccessoryPowerUpCtrl>();
			m_AccessoryPowerUpCtrl.gameObject.SetActive(false);

			m_AccessoryPowerUpUnderCtrl = m_AccessoryPowerUpUnderPrefab.GetComponent<AccessoryUnderInfoCtrl>();
			m_AccessoryPowerUpUnderCtrl.DecideButton.SetOnPointerClickCallback( OnPowerUpRunButtonCallback );
			m_AccessoryPowerUpUnderCtrl.gameObject.SetActive(false);

			m_AccessoryLimitOverCtrl = m_AccessoryLimitOverPrefab.GetComponent<AccessoryLimitOverCtrl>();
			m_AccessoryLimitOverCtrl.gameObject.SetActive(false);

			m_AccessoryLimitOverUnderCtrl = m_AccessoryLimitOverUnderPrefab.GetComponent<AccessoryUnderInfoCtrl>();
			m_AccessoryLimitOverUnderCtrl.DecideButton.SetOnPointerClickCallback( OnLimitOverRunButtonCallback );
			m_AccessoryLimitOverUnderCtrl.gameObject.SetActive(false);

			m_AccessoryConsumeMaterialDialogCtrl = m_AccessoryConsumeMaterialDialogPrefab.GetComponent<AccessoryConsumeMaterialDialogCtrl>();
			// The yes and no callbacks start out null. Each CONFIRM_CONSUME_MATERIAL_*_OPEN_INIT
			// state installs its own pair just before the dialog opens.
			m_AccessoryConsumeMaterialDialogCtrl.SetOnYesButtonCallback( null );
			m_AccessoryConsumeMaterialDialogCtrl.SetOnNoButtonCallback( null );

			m_AccessorySellUnderCtrl = m_AccessorySellPrefab.GetComponent<AccessoryUnderInfoCtrl>();
			m_AccessorySellUnderCtrl.DecideButton.SetOnPointerClickCallback( OnSellRunButtonCallback );
			m_AccessorySellUnderCtrl.gameObject.SetActive(false);

			m_AccessorySellDialogCtrl = m_AccessorySellDialogPrefab.GetComponent<AccessorySellDialogCtrl>();
			m_AccessorySellDialogCtrl.SetOnYesButtonCallback( SellDialog_OnYesButtonCallback );
			m_AccessorySellDialogCtrl.SetOnNoButtonCallback( SellDialog_OnNoButtonCallback );

			m_AccessoryResultSellCtrl = m_AccessoryResultSellPrefab.GetComponent<AccessoryResultSellCtrl>();
			m_AccessoryResultSellCtrl.SetOnCloseButtonCallback( ResultSell_OnCloseButtonCallback );

			// ユーザーステータス
			CreateHeader();			

			// アクセサリー詳細
			m_AccessoryDetailCtrl = m_AccessoryDetailPrefab.GetComponent<AccessoryDetailCtrl>();
			m_AccessoryDetailCtrl.m_PowerUpButton.SetOnPointerClickCallback( OnPowerUpButtonCallback );
			m_AccessoryDetailCtrl.m_LimitButton.SetOnPointerClickCallback( OnLimitButtonCallback );
			m_AccessoryDetailCtrl.m_SellButton.SetOnPointerClickCallback( OnSellButtonCallback );
			m_AccessoryDetailCtrl.m_CloseButton.SetOnPointerClickCallback( OnDetailCloseButtonCallback );
			m_AccessoryDetailCtrl.SetOnReleaseProtectButtonCallback( OnReleaseProtectButtonCallback );
			m_AccessoryDetailCtrl.gameObject.SetActive(false);

			// 巫魂ノ雫商品リスト
			m_AccessoryDropExchangeListCtrl = m_AccessoryDropExchangeList.GetComponent<AccessoryDropExchangeListCtrl>();
			m_AccessoryDropExchangeListCtrl.CheckExistsSoulTypeGoodsInExchangeList();
			m_AccessoryDropExchangeList.SetActive( false );

			// 交換アイテム一覧ダイアログ
			m_ExchangeMaterialDialog = PrefabHolder.InstantiatePrefabTo<ItemBoxDialog>( "itembox/ItemBoxDialogPrefab", m_DialogLayer );
			m_ExchangeMaterialDialog.Init();
			m_ExchangeMaterialDialog.gameObject.SetActive( false );

			// 入手場所ダイアログ
			m_DropLocationDialog = PrefabHolder.InstantiatePrefabTo<DropLocationListDialog>( "itembox/DropLocationListDialogPrefab", m_DialogLayer );
			m_DropLocationDialog.Init( OnClickGoToQuestPageButton, OnClickGoToRequestPageButton );
			m_DropLocationDialog.SetCloseButtonCallback( OnClickCloseDropLocationDialogButton );

			// The next mode is requested part way through the case. The statements that follow
			// still run in this same frame before the break, so the help background and the
			// auto-select dialog are set up before COM_UI_LOOP runs.
			ModeChange(MODE.COM_UI_LOOP);

			// ヘルプ
			m_AccBackGroundCtrl = m_AccBackGroundPrefab.GetComponent<AccessoryBackGroundCtrl>();
			m_AccBackGroundCtrl.Init();
			// The auto-select dialog is optional. Both of its callbacks close it, and the setting
			// callback also runs SetOnAutoSelectCallback after requesting the close.
			if( m_AccessoryAutoSelectDialog != null )
			{
				m_AccessoryAutoSelectDialog.Init();
				m_AccessoryAutoSelectDialog.SetCallbackClose( new Action( ()=>
				{
					ModeChange( MODE.AUTO_SELECT_DIALOG_CLOSE_INIT );
				}));
				m_AccessoryAutoSelectDialog.SetCallbackSetting( new Action( ()=>
				{
					ModeChange( MODE.AUTO_SELECT_DIALOG_CLOSE_INIT );
					SetOnAutoSelectCallback();
				}));
			}

			m_HelpButtonCtrl.SetOnPointerClickCallback( HelpButtonCallbackProcess );
			break;
		case MODE.COM_UI_LOOP:
			// COM_UI_LOOP waits for nothing and only adds one frame before the top menu load.
			ModeChange(MODE.TOP_MENU_LOAD_INIT);
			break;

		case MODE.TOP_MENU_LOAD_INIT:
			m_BaseDebug.Log("トップメニューロード開始");
			// 初回はヘルプボタンの生成
			HelpButtonOpenRq();

			ModeChange(MODE.TOP_MENU_LOAD_LOOP);
			break;
		case MODE.TOP_MENU_LOAD_LOOP:
			// The null check comes before IsFinishedLoad because this loop dereferences the
			// background controller assigned in COM_UI_INIT.
			if( m_AccBackGroundCtrl == null ) { break; }
			if( m_AccBackGroundCtrl.IsFinishedLoad() == false ) { break; }
			m_AccBackGroundCtrl.gameObject.SetActive(true);

			ModeChange(MODE.TOP_MENU_EMOTE_LOAD_INIT);
			break;
		case MODE.TOP_MENU_EMOTE_LOAD_INIT:
			m_BaseDebug.Log("キャラクターのロード");
			// On the first visit the emote prefab is loaded asynchronously, and
			// m_EmoteRenderImageCtrl and m_EmoteCtrl are only set inside the callback. On later
			// visits the existing object is just reactivated.
			if( m_EmoteRenderImageCtrl == null ) {
				ResourceUtil.LoadUIPrefab("Emote/EmoteImagePrefab", 
				(emote) => {
					m_EmoteRenderImageCtrl = (GameObject.Instantiate(emote) as GameObject).GetComponent<EmoteRenderImageCtrl>();

					m_EmoteRenderImageCtrl.transform.SetParent(m_AccessoryPageLayerCtrl.m_NaviRectTransform,false);
					m_EmoteRenderImageCtrl.Init();
					m_EmoteRenderImageCtrl.SetClickCallback( OnCharacterClickCallback );
					m_EmoteRenderImageCtrl.SetPosition( EmoteRenderImageCtrl.AT_ACCESSORY_LIST_POSITION );

					m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
					m_EmoteCtrl.Init(false);
					m_EmoteCtrl.SetCheckTrust( false );
					m_EmoteCtrl.LoadPSB();
				});
			} else {
				m_EmoteRenderImageCtrl.gameObject.SetActive( true );
				// メニューからキャラを変えて移動、すぐ戻るとキャラの切り替わりが起きない。
			}

			ModeChange(MODE.TOP_MENU_EMOTE_LOAD_LOOP);
			break;
		case MODE.TOP_MENU_EMOTE_LOAD_LOOP:
			// The null test covers the frames before the load callback has assigned m_EmoteCtrl.
			// Without it, this loop would dereference null while the prefab is still loading.
			if( ( m_EmoteCtrl == null ) || ( m_EmoteCtrl.IsLoadedFile() == false ) ) { break; }

			ModeChange(MODE.TOP_MENU_OPEN_INIT);
			break;
		case MODE.TOP_MENU_OPEN_INIT:
			m_BaseDebug.Log("トップメニューオープン");
			SA.m_CommonCanvasCtrl.SetFade2DIn();
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();

			//ヘッダー
			SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("ACCESSORY_TITLE"), false ) ;
			//背景の生成OFF
			m_CommonBGCtrl.gameObject.SetActive( false );

			// トップメニュー
			if( m_AccessoryTopMenuCtrl == null ) {
				// The button callbacks are wired only when the controller is first fetched.
				m_AccessoryTopMenuCtrl = m_AccessoryTopMenuPrefab.GetComponent<AccessoryTopMenuCtrl>();
				m_AccessoryTopMenuCtrl.m_EquipButton.SetOnPointerClickCallback( OnTopMenuEquipButtonCallback );
				m_AccessoryTopMenuCtrl.m_SkillButton.SetOnPointerClickCallback( OnTopMenuSkillButtonCallback );
				m_AccessoryTopMenuCtrl.m_DropButton.SetOnPointerClickCallback( OnTopMenuDropButtonCallback );
			} else {
				// TOP_MENU_CLOSE_LOOP hides the menus by scaling them to zero rather than
				// deactivating them, so on re-entry only the scale is restored to one.
				m_AccessoryTopMenuCtrl.gameObject.transform.localScale = Vector3.one;
			}

			// トップメニューサブ
			if( m_AccessoryTopMenuSubCtrl == null ) {
				m_AccessoryTopMenuSubCtrl = m_AccessoryTopMenuSubPrefab.GetComponent<AccessoryTopMenuSubCtrl>();
				// The equip and skill button sets share the same four callbacks.
				// TOP_MENU_SUB_OPEN_INIT chooses which set is shown from m_AccessoryType.
				m_AccessoryTopMenuSubCtrl.m_EquipListButton.SetOnPointerClickCallback( OnTopMenuListButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_EquipPowerUpButton.SetOnPointerClickCallback( OnTopMenuPowerUpButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_EquipLimitOverButton.SetOnPointerClickCallback( OnTopMenuLimitOverButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_EquipSellButton.SetOnPointerClickCallback( OnTopMenuSellButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_SkillListButton.SetOnPointerClickCallback( OnTopMenuListButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_SkillPowerUpButton.SetOnPointerClickCallback( OnTopMenuPowerUpButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_SkillLimitOverButton.SetOnPointerClickCallback( OnTopMenuLimitOverButtonCallback );
				m_AccessoryTopMenuSubCtrl.m_SkillSellButton.SetOnPointerClickCallback( OnTopMenuSellButtonCallback );
			} else {
				m_AccessoryTopMenuSubCtrl.gameObject.transform.localScale = Vector3.one;
			}

			// メッセージ
			if( m_CharacterViewMessageCtrl == null ) {
				// The message view is created once under the page layer's message transform and
				// reused on later returns to the top menu.
				m_CharacterViewMessageCtrl = PrefabHolder.InstantiatePrefabTo<CharacterViewMessageCtrl>( "CommonUI/CharacterViewMessageMiniPrefab", m_AccessoryPageLayerCtrl.m_MessageRectTransform );
			}
		
            // キャラの絵
			m_EmoteRenderImageCtrl.gameObject.SetActive( true );
			m_EmoteRenderImageCtrl.OpenRq();

			ModeChange(MODE.TOP_MENU_OPEN_LOOP);
			break;
		case MODE.TOP_MENU_OPEN_LOOP:
			//ヘッダーのアニメーションよりも前に進めると、ヘッダーのアニメーションを見れない
			if( SA.m_CommonCanvasCtrl.IsFade() ||
				m_CharacterViewMessageCtrl == null ) { break; }

			// The message controller is tested as well as the fade because the next state
			// activates it and resets its transform.
			ModeChange( MODE.TOP_MENU_HEADER_OPEN_INIT );
			break;
		case MODE.TOP_MENU_HEADER_OPEN_INIT:
			SA.m_HeaderCtrl.OpenRq();

			SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("ACCESSORY_TITLE"), false );
			ModeChange( MODE.TOP_MENU_HEADER_OPEN_LOOP );

			m_CharacterViewMessageCtrl.gameObject.SetActive( true );
			m_CharacterViewMessageCtrl.gameObject.transform.Reset();

			// ヘルプボタン移動(最前面)
			m_HelpButtonCtrl.transform.SetParent( m_AccessoryPageLayerCtrl.m_NaviRectTransform );
			m_AccessoryPageLayerCtrl.m_MessageRectTransform.SetParent( m_AccessoryPageLayerCtrl.m_NaviRectTransform );

			// トップ画面開始時の音声(ロードからだとフェードイン前になってしまうので)
			if( IsTriggerTutorial( TutorialManager.CATEGORY.ACCESSORY, MODE.NONE ) == false ) {
			// The top-view voice is skipped when a tutorial is about to trigger. In that case
			// TUTORIAL_PROGRESS_API_LOOP plays it once the tutorial has been reported as finished.
			PlayVoiceWithTopView();
			}
			break;
		case MODE.TOP_MENU_HEADER_OPEN_LOOP:
			if( SA.m_HeaderCtrl.IsOpen() == false ) { break; }

			// With m_SceneMovemode 1 the type menu opens first. Any other value goes straight to
			// the sub menu, using whatever m_AccessoryType is already set.
			if( m_SceneMovemode == 1 ) {
				ModeChange(MODE.TOP_MENU_TYPE_OPEN_INIT);
			}
			else {
				ModeChange(MODE.TOP_MENU_SUB_OPEN_INIT);
			}
			break;
		case MODE.TOP_MENU_TYPE_OPEN_INIT:
			// The slide animation is driven by m_CurrentTime. The loop passes the current value to
			// SetTime and then adds Time.smoothDeltaTime, so the first frame sees 0 and each later
			// frame sees the time accumulated so far.
			m_CurrentTime = 0.0f;
			m_AccessoryTopMenuCtrl.OpenRq();

			SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("ACCESSORY_TITLE"), false );
			ModeChange( MODE.TOP_MENU_TYPE_OPEN_LOOP );		
			break;
		case MODE.TOP_MENU_TYPE_OPEN_LOOP:
			m_AccessoryTopMenuCtrl.SetTime( m_CurrentTime );
			m_CurrentTime += Time.smoothDeltaTime;

			// Time keeps advancing on every frame even while these checks hold the state, so the
			// slide carries on while the flow waits for the character view to open.
			if( m_EmoteRenderImageCtrl.IsOpen() == false ) { break; }
			if( m_AccessoryTopMenuCtrl.m_IsCompleteSlide == false ) { break; }

			// The appear animation plays only once per raised flag, because the flag is cleared
			// right after it plays.
			if( m_IsPlayAppearAnimation == true ) {
				m_EmoteCtrl.PlayAppearAnimation();
				m_IsPlayAppearAnimation = false;
			}

			// Clearing the type here means nothing is chosen at this menu level yet. The sub menu
			// later reads the type set by the button callbacks.
			m_AccessoryType = AccessoryType.None;
			m_ReturnButtonMode = 0;

			// チュートリアルのトリガー確認
			if( IsTriggerTutorial( TutorialManager.CATEGORY.ACCESSORY, MODE.CLICK_INIT ) ) 
			{
				// カテゴリー紐付きなのでEXIT時にカテゴリー指定しない
				ModeChange(MODE.TUTORIAL_LOAD_INIT);
			}
			else 
			{
				ModeChange( MODE.CLICK_INIT );
			}
			break;
		case MODE.TOP_MENU_TYPE_CLOSE_INIT:
			m_CurrentTime = 0.0f;
			m_AccessoryTopMenuCtrl.CloseRq();

			ModeChange( MODE.TOP_MENU_TYPE_CLOSE_LOOP );	
			break;
		case MODE.TOP_MENU_TYPE_CLOSE_LOOP:
			m_AccessoryTopMenuCtrl.SetTime( m_CurrentTime );
			m_CurrentTime += Time.smoothDeltaTime;
			if( m_AccessoryTopMenuCtrl.m_IsCompleteSlide == false ) { break; }

			// Closing the type menu always leads into the sub menu open, using m_AccessoryType as
			// set by the button that started the close.
			ModeChange( MODE.TOP_MENU_SUB_OPEN_INIT );	
			break;
		case MODE.TOP_MENU_SUB_OPEN_INIT:
			m_CurrentTime = 0.0f;
			AccessoryTopMenuSubCtrl.DispType dispType;
			// Only Equip picks the equip layout. Any other value, None included, shows the skill
			// layout.
			if( m_AccessoryType == AccessoryType.Equip ) {
				dispType = AccessoryTopMenuSubCtrl.DispType.Equip;
			}
			else {
				dispType = AccessoryTopMenuSubCtrl.DispType.Skill;
			}
			m_AccessoryTopMenuSubCtrl.Make( dispType );
			m_AccessoryTopMenuSubCtrl.OpenRq();

			SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("ACCESSORY_TITLE"), false );
			ModeChange( MODE.TOP_MENU_SUB_OPEN_LOOP );		
			break;
		case MODE.TOP_MENU_SUB_OPEN_LOOP:
			m_AccessoryTopMenuSubCtrl.SetTime( m_CurrentTime );
			m_CurrentTime += Time.smoothDeltaTime;

			if( SA.m_CommonCanvasCtrl.IsFade() == true ) { break; }
			if( m_EmoteRenderImageCtrl.IsOpen() == false ) { break; }
			if( m_AccessoryTopMenuSubCtrl.m_IsCompleteSlide == false ) { break; }

			// トップ画面に戻った時のボタン設定
			m_ReturnButtonMode = 5;

			ModeChange(MODE.CLICK_INIT);
			break;
		case MODE.TOP_MENU_SUB_CLOSE_INIT:
			m_CurrentTime = 0.0f;
			m_AccessoryTopMenuSubCtrl.CloseRq();

			ModeChange( MODE.TOP_MENU_SUB_CLOSE_LOOP );	
			break;
		case MODE.TOP_MENU_SUB_CLOSE_LOOP:
			m_AccessoryTopMenuSubCtrl.SetTime( m_CurrentTime );
			m_CurrentTime += Time.smoothDeltaTime;
			if( m_AccessoryTopMenuSubCtrl.m_IsCompleteSlide == false ) { break; }

			// Closing the sub menu goes back to the type menu open, so the pair of states lets the
			// user step from the sub menu back up a level.
			ModeChange( MODE.TOP_MENU_TYPE_OPEN_INIT );	
			break;
		case MODE.TOP_MENU_CLOSE_INIT:
			m_BaseDebug.Log("トップメニュークローズ");

			// The header close, the fade, the sub menu slide and the help button close all start
			// together. The loop waits for the slide and the fade before it hides anything.
			SA.m_CommonCanvasCtrl.Fade2DIn();
			SA.m_HeaderCtrl.CloseRq();
			m_CurrentTime = 0.0f;
			m_AccessoryTopMenuSubCtrl.CloseRq();
			
			// 元に戻る時にヘルプボタンを閉じる
			HelpButtonCloseRq();

			ModeChange(MODE.TOP_MENU_CLOSE_LOOP);
			break;
		case MODE.TOP_MENU_CLOSE_LOOP:
			m_AccessoryTopMenuSubCtrl.SetTime( m_CurrentTime );
			m_CurrentTime += Time.smoothDeltaTime;
			if( m_AccessoryTopMenuSubCtrl.m_IsCompleteSlide == false ) { break; }

			if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
			SA.m_CommonCanvasCtrl.SetFade2DIn();

			m_EmoteRenderImageCtrl.gameObject.SetActive( false );

			// These are scaled to zero rather than deactivated, which matches the scale restore in
			// TOP_MENU_OPEN_INIT. The next mode comes from m_TopMenuCloseAfterMode, which is set
			// outside this method.
			m_AccessoryTopMenuCtrl.gameObject.transform.localScale = Vector3.zero;
			m_AccessoryTopMenuSubCtrl.gameObject.transform.localScale = Vector3.zero;
			m_CharacterViewMessageCtrl.gameObject.transform.localScale = Vector3.zero;
			m_AccBackGroundCtrl.gameObject.SetActive( false );

			ModeChange(m_TopMenuCloseAfterMode);
			break;

		case MODE.LIST_LOAD_INIT:
			m_BaseDebug.Log("一覧ロード");
			SA.m_SoundManagerCtrl.StopAllVoice();

			// Modes 3, 4, 9 and 10 skip setting the fade. These are the values that LIST_LOAD_LOOP
			// sends to a window or list-only open, which never passes through the fade-out state.
			switch( m_SceneMovemode ) {
				case 3:
				case 4:
				case 9:
				case 10:
					break;
				default:
					SA.m_CommonCanvasCtrl.SetFade2DIn();
					break;
			}

			//ヘッダー
			SA.m_HeaderCtrl.SetTitleName( GetTitleForList(), false ) ;

			// Each of the three selection lists is emptied and replaced with a new one, so every
			// list load starts with no materials and nothing to sell. Example: picking two
			// power-up materials and then leaving leaves both lists empty on the next load.
			if( m_PowerUp_Material != null ) {
				m_PowerUp_Material.Clear();
				m_PowerUp_Material = null;
			}
			m_PowerUp_Material = new List<AccessoryData>();

			if( m_LimitOver_Material != null ) {
				m_LimitOver_Material.Clear();
				m_LimitOver_Material = null;
			}
			m_LimitOver_Material = new List<AccessoryData>();

			if( m_SellList != null ) {
				m_SellList.Clear();
				m_SellList = null;
			}
			m_SellList = new List<AccessoryData>();

			m_AccessoryListCtrl.gameObject.SetActive(true);
			// Make builds the icons over several frames. LIST_LOAD_LOOP waits for IsMakingContent
			// to turn false before anything opens.
			m_AccessoryListCtrl.Make(m_AccessoryEnvironmentVO, m_SelectAccessoryVO, m_OpenMode);

			// m_ListMode picks the under bar. Modes 1 and 2 show a BASE bar with no target, modes
			// 4 and 5 show a MATERIAL bar plus the upper window for m_SelectAccessoryVO, mode 3
			// shows the SELL bar, and mode 0 shows none. Each bar is shown only when the list is
			// not empty.
			if( m_ListMode == 1 ) {
				m_AccessoryPowerUpUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.BASE, null );
				m_AccessoryPowerUpUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );
			}
			else if( m_ListMode == 4 ) {
				m_AccessoryPowerUpCtrl.gameObject.SetActive(true);
				m_AccessoryPowerUpCtrl.Make( m_SelectAccessoryVO );

				m_AccessoryPowerUpUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.MATERIAL, m_SelectAccessoryVO );
				m_AccessoryPowerUpUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );

				// A tap and a long press on the target icon in the window both lead to
				// OnReturnIconClickCallback.
				m_AccessoryPowerUpCtrl.m_AccessoryCtrl.SetOnAccessoryClickCallback( OnReturnIconClickCallback );
				m_AccessoryPowerUpCtrl.m_AccessoryCtrl.SetOnAccessoryLongPressCallback( OnReturnIconClickCallback );
			}
			else if( m_ListMode == 2 ) {
				m_AccessoryLimitOverUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.BASE, null );
				m_AccessoryLimitOverUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );
			}
			else if( m_ListMode == 5 ) {
				m_AccessoryLimitOverCtrl.Make(m_SelectAccessoryVO);
				m_AccessoryLimitOverCtrl.gameObject.SetActive(true);

				m_AccessoryLimitOverUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.MATERIAL, m_SelectAccessoryVO );
				m_AccessoryLimitOverUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );

				m_AccessoryLimitOverCtrl.m_AccessoryCtrl.SetOnAccessoryClickCallback( OnReturnIconClickCallback );
				m_AccessoryLimitOverCtrl.m_AccessoryCtrl.SetOnAccessoryLongPressCallback( OnReturnIconClickCallback );
			}
			else if( m_ListMode == 3 ) {
				m_AccessorySellUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.SELL, null );
				m_AccessorySellUnderCtrl.UpdateData( m_SellList );
				m_AccessorySellUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );
			}

			m_CommonBGCtrl.gameObject.SetActive( true );
			m_CommonBGCtrl.Start();

			ModeChange(MODE.LIST_LOAD_LOOP);
			break;
		case MODE.LIST_LOAD_LOOP://アイコン生成
			if( m_AccessoryListCtrl.IsMakingContent() ) { break; }
			// For list modes 4 and 5, the upper window must also finish building its content
			// before the flow moves on.
			if( m_ListMode == 4 ) {
				if( m_AccessoryPowerUpCtrl.IsMakingContent() ) { break; }
			}
			else if( m_ListMode == 5 ) {
				if( m_AccessoryLimitOverCtrl.IsMakingContent() ) { break; }				
			}

			switch( m_SceneMovemode ) {
				case 3: 
					ModeChange( MODE.POWER_UP_WINDOW_OPEN_INIT );
					break;
				case 9:
					ModeChange( MODE.LIMIT_OVER_WINDOW_OPEN_INIT );
					break;
				case 4:
				case 10:
					ModeChange( MODE.LIST_ONLY_OPEN_INIT );
					break;
				default:
					ModeChange(MODE.LIST_OPEN_FADE_OUT_INIT);
					break;
			}
			break;
		case MODE.LIST_OPEN_FADE_OUT_INIT:
			m_BaseDebug.Log("一覧オープン用フェード");
			SA.m_CommonCanvasCtrl.Fade2DOut();
			m_AccessoryListCtrl.gameObject.SetActive(true);
			SA.m_HeaderCtrl.OpenRq();
			ModeChange(MODE.LIST_OPEN_FADE_OUT_LOOP);
			break;
		case MODE.LIST_OPEN_FADE_OUT_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
			if( SA.m_HeaderCtrl.IsOpen() == false ) { break; }

			// Modes 5 and 11 are not among the values LIST_LOAD_LOOP handles itself, so they
			// arrive here through the fade-out and then open their window. Any other value opens
			// the list normally.
			switch( m_SceneMovemode ) {
			case 5:
				ModeChange( MODE.POWER_UP_WINDOW_OPEN_INIT );
				break;
			case 11: 
				ModeChange( MODE.LIMIT_OVER_WINDOW_OPEN_INIT );
				break;
			default:
				ModeChange(MODE.LIST_OPEN_INIT);
				break;
			}
			break;
		case MODE.LIST_OPEN_INIT:
			m_BaseDebug.Log("一覧オープン");

			//ヘッダーは常駐させてて良いので、最後にCloseするように修正
			m_IsNeedCloseHeader = false;
			m_AccessoryListCtrl.OpenRq();
			// The navi voice depends on the list mode. Modes 1 and 2 use a different key when the
			// list is empty, and modes 4 and 5 play no voice here.
			switch( m_ListMode ) {
				case 0:
					PlayNaviVoice( OutGameConst.AccessoryListVoiceKey );
					break;
				case 1:
					// リストが空の場合 
					if( m_AccessoryListCtrl.IsBlankList() == true ) {
						PlayNaviVoice( OutGameConst.AccessoryNoThingPowerUpVoiceKey );
					} else {
						PlayNaviVoice( OutGameConst.AccessoryPowerUpVoiceKey );
					}
					break;
				case 2:
					// リストが空の場合 
					if( m_AccessoryListCtrl.IsBlankList() == true ) {
						PlayNaviVoice( OutGameConst.AccessoryNoThingLimitOverVoiceKey );
					} else {
						PlayNaviVoice( OutGameConst.AccessoryLimitOverVoiceKey );
					}
					break;
				case 3:
					PlayNaviVoice( OutGameConst.AccessorySellVoiceKey );
					break;
			}
			ModeChange(MODE.LIST_OPEN_LOOP);
			break;
		case MODE.LIST_OPEN_LOOP:
			if( m_AccessoryListCtrl.IsOpen() == false ) { break; }
			// List modes 0 to 3 set return button mode 1. Modes 4 and 5 keep the value set before
			// their load, which is 3.
			switch( m_ListMode ) {
				case 0:
				case 1:
				case 2:
				case 3:
					m_ReturnButtonMode = 1; 
					break;
			}
			ModeChange( MODE.CLICK_INIT );
			break;
		case MODE.LIST_CLOSE_INIT:
			m_BaseDebug.Log("一覧クローズ");

			SA.m_CommonCanvasCtrl.Fade2DIn();

			// The header closes only when a check result path has set the flag. Otherwise it stays
			// open across list changes.
			if( m_IsNeedCloseHeader ) {
				SA.m_HeaderCtrl.CloseRq();
			}
			m_AccessoryListCtrl.CloseRq();
			ModeChange(MODE.LIST_CLOSE_LOOP);
			break;
		case MODE.LIST_CLOSE_LOOP:
			if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
			if( m_AccessoryListCtrl.IsClose() == false ) { break; }

			//アイコンの解放漏れ対策を強化
			m_AccessoryListCtrl.ReturnAllPoolIcon();

			// Every list-related panel is hidden whatever list mode was showing, so the next load
			// starts from a hidden state. The flag is reset so a later close keeps the header open
			// unless it is set again.
			m_IsNeedCloseHeader = false;
			m_AccessoryListCtrl.gameObject.SetActive(false);
			m_AccessoryPowerUpCtrl.gameObject.SetActive(false);
			m_AccessoryPowerUpUnderCtrl.gameObject.SetActive(false);
			m_AccessoryLimitOverCtrl.gameObject.SetActive(false);
			m_AccessoryLimitOverUnderCtrl.gameObject.SetActive(false);
			m_AccessorySellUnderCtrl.gameObject.SetActive(false);
            m_AccessoryDropExchangeList.gameObject.SetActive( false );

			ModeChange(m_ListCloseAfterMode);
			break;
		case MODE.LIST_ONLY_OPEN_INIT:
			m_BaseDebug.Log("一覧のみのオープン");

			m_AccessoryListCtrl.OpenRq();
			ModeChange(MODE.LIST_ONLY_OPEN_LOOP);
			break;
		case MODE.LIST_ONLY_OPEN_LOOP:
			if( m_AccessoryListCtrl.IsOpen() == false ) { break; }
			// Reaching this point with one of these move modes sets m_SceneMovemode to -1. A later
			// power-up or limit-over check then falls through to its CLICK_INIT branch.
			switch( m_SceneMovemode ) {
				case 3:
				case 4:
				case 5:
				case 9:
				case 10:
				case 11:
					m_SceneMovemode = -1; 
					ModeChange(MODE.CLICK_INIT);
					break;
			}
			break;
			case MODE.LIST_ONLY_CLOSE_INIT:
				m_BaseDebug.Log("一覧のみのクローズ");

				m_AccessoryListCtrl.CloseRq();
				ModeChange(MODE.LIST_ONLY_CLOSE_LOOP);
				break;
			case MODE.LIST_ONLY_CLOSE_LOOP:
				if( m_AccessoryListCtrl.IsClose() == false ) { break; }

				//アイコンの解放漏れ対策を強化
				m_AccessoryListCtrl.ReturnAllPoolIcon();

				// After a list-only close, move mode 3 reloads as a power-up material list (mode
				// 4) and move mode 9 reloads as a limit-over material list (mode 5). Both use open
				// mode 1 and return button mode 3.
				switch( m_SceneMovemode ) {
					case 3:
						ModeChange(MODE.LIST_LOAD_INIT);
						m_ListMode = 4;
						m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_PowerUpMaterial;
						InitTabMode();
						m_OpenMode = 1;
						m_ReturnButtonMode = 3; 
						break;
					case 9:
						ModeChange(MODE.LIST_LOAD_INIT);
						m_ListMode = 5;
						m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_LimitOverMaterial;
						InitTabMode();
						m_OpenMode = 1;
						m_ReturnButtonMode = 3; 
						break;
				}
				break;
			case MODE.DETAIL_LOAD_INIT:
				m_BaseDebug.Log("詳細ロード");
				m_AccessoryDetailCtrl.gameObject.SetActive(true);

				//ログを送信
				SetDetailLogInfo();

				// The detail is built from the chosen accessory and the current list mode.
				// DETAIL_LOAD_LOOP waits for IsLoadCompleted before opening it.
				m_AccessoryDetailCtrl.Make(m_DetailAccessoryData.AccessoryVo, m_ListMode);
				ModeChange(MODE.DETAIL_LOAD_LOOP);
				break;
			case MODE.DETAIL_LOAD_LOOP:
				if( m_AccessoryDetailCtrl.IsLoadCompleted() == false ) { break; }
				ModeChange(MODE.DETAIL_OPEN_INIT);
				break;
			case MODE.DETAIL_OPEN_INIT:
				m_BaseDebug.Log("詳細オープン");


				// 新規所持アクセサリーマーク表示更新
				m_DetailAccessoryData.SetActiveNewMark( false );

				// 最後に見たアクセサリー群リスト保存
				string accessoryUqIdStr = m_DetailAccessoryData.AccessoryVo.accessory_uqid.ToString();
				// The unique ID is stored as a string. The Contains test adds each ID once, and
				// the list is saved only when it actually grows. Example: opening the same
				// accessory twice saves on the first open only.
				if(!SVO.m_KnownAccessoryUniqueIDs.Contains(accessoryUqIdStr))
				{
					SVO.m_KnownAccessoryUniqueIDs.Add(accessoryUqIdStr);
					AccessoryProxy.SaveKnownAccessoryUniqueIDs( SVO.m_KnownAccessoryUniqueIDs );
				}

                m_AccessoryDetailCtrl.OpenRq();
				ModeChange(MODE.DETAIL_OPEN_LOOP);
				break;
			case MODE.DETAIL_OPEN_LOOP:
				if( m_AccessoryDetailCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.DETAIL_CLOSE_INIT:
				m_BaseDebug.Log("詳細クローズ");
				m_AccessoryDetailCtrl.CloseRq();
				ModeChange(MODE.DETAIL_CLOSE_LOOP);
				break;
			case MODE.DETAIL_CLOSE_LOOP:
				if( m_AccessoryDetailCtrl.IsClose() == false ) { break; }
				// The after-mode is used once and reset to NONE, so a later detail close without a
				// new assignment goes to NONE.
				ModeChange(m_DetailCloseAfterMode);
				m_DetailCloseAfterMode = MODE.NONE;
				break;
			case MODE.SORT_DIALOG_OPEN_INIT:
				m_BaseDebug.Log("ソートダイアログオープン");
				m_AccessorySortDialogCtrl.gameObject.SetActive(true);
				// The dialog's close callback is pushed onto the back-key stack when the dialog
				// opens. SORT_DIALOG_CLOSE_LOOP pops it, so the back key closes this dialog first.
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(SortDialog_OnCloseButtonCallback);
				m_AccessorySortDialogCtrl.OpenRq( m_AccessoryEnvironmentVO );
				ModeChange(MODE.SORT_DIALOG_OPEN_LOOP);
				break;
			case MODE.SORT_DIALOG_OPEN_LOOP:
				// Once a dialog is open the flow returns to CLICK_INIT and waits there with the
				// dialog showing. The dialog's button callbacks then request its close state.
				if( m_AccessorySortDialogCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.SORT_DIALOG_CLOSE_INIT:
				m_BaseDebug.Log("ソートダイアログクローズ");
				m_AccessorySortDialogCtrl.CloseRq();
				ModeChange(MODE.SORT_DIALOG_CLOSE_LOOP);
				break;
			case MODE.SORT_DIALOG_CLOSE_LOOP:
				if( m_AccessorySortDialogCtrl.IsClose() == false ) { break; }

				SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
				m_AccessorySortDialogCtrl.gameObject.SetActive(false);
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.POWER_UP_WINDOW_OPEN_INIT:
				m_BaseDebug.Log("強化ウィンドウオープン");
				m_AccessoryPowerUpCtrl.OpenRq();
				ModeChange(MODE.POWER_UP_WINDOW_OPEN_LOOP);
				break;
			case MODE.POWER_UP_WINDOW_OPEN_LOOP:
				if( m_AccessoryPowerUpCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.LIST_ONLY_OPEN_INIT);
				break;
			case MODE.POWER_UP_MATERIAL_CLOSE_INIT:
				m_BaseDebug.Log("強化素材画面クローズ");
				m_AccessoryListCtrl.CloseRq();
				m_AccessoryPowerUpCtrl.CloseRq();
				ModeChange(MODE.POWER_UP_MATERIAL_CLOSE_LOOP);
				break;
			case MODE.POWER_UP_MATERIAL_CLOSE_LOOP:
				if( m_AccessoryPowerUpCtrl.IsClose() == false ) { break; }
				if( m_AccessoryListCtrl.IsClose() == false ) { break; }
				m_AccessoryListCtrl.ReturnAllPoolIcon();

				// After both the window and the list have closed and their icons are returned, the
				// base power-up list is reloaded with return button mode 1.
				InitPowerUpBase();
				m_ReturnButtonMode = 1;
				ModeChange(MODE.LIST_LOAD_INIT);
				break;
			case MODE.LIMIT_OVER_WINDOW_OPEN_INIT:
				m_BaseDebug.Log("限界突破ウィンドウオープン");
				m_AccessoryLimitOverCtrl.OpenRq();
				ModeChange(MODE.LIMIT_OVER_WINDOW_OPEN_LOOP);
				break;
			case MODE.LIMIT_OVER_WINDOW_OPEN_LOOP:
				if( m_AccessoryLimitOverCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.LIST_ONLY_OPEN_INIT);
				break;
			case MODE.LIMIT_OVER_MATERIAL_CLOSE_INIT:
				m_BaseDebug.Log("限界突破素材画面クローズ");
				m_AccessoryListCtrl.CloseRq();
				m_AccessoryLimitOverCtrl.CloseRq();
				ModeChange(MODE.LIMIT_OVER_MATERIAL_CLOSE_LOOP);
				break;
			case MODE.LIMIT_OVER_MATERIAL_CLOSE_LOOP:
				if( m_AccessoryLimitOverCtrl.IsClose() == false ) { break; }
				if( m_AccessoryListCtrl.IsClose() == false ) { break; }
				m_AccessoryListCtrl.ReturnAllPoolIcon();

				// Returning from limit-over materials clears the selected accessory and switches
				// back to the limit-over base list (list mode 2, open mode 0).
				m_SelectAccessoryVO = null;
				m_ListMode = 2;
				m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_LimitOver;
				m_OpenMode = 0;
				m_ReturnButtonMode = 1;
				InitTabMode();
				ModeChange(MODE.LIST_LOAD_INIT);
				break;
			case MODE.DROP_EXCHANGE_LIST_OPEN_FADE_IN_INIT:
				SA.m_CommonCanvasCtrl.Fade2DIn();
				HelpButtonCloseRq();
				ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_FADE_IN_LOOP);
				break;
			case MODE.DROP_EXCHANGE_LIST_OPEN_FADE_IN_LOOP:
				// The top menu's slide time keeps advancing while the fade runs. The state moves
				// on only when both the fade and the slide have finished.
				m_AccessoryTopMenuCtrl.SetTime( m_CurrentTime );
				m_CurrentTime += Time.smoothDeltaTime;

				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
				if( m_AccessoryTopMenuCtrl.m_IsCompleteSlide == false ) { break; }

				m_EmoteRenderImageCtrl.gameObject.SetActive( false );
				m_CharacterViewMessageCtrl.gameObject.SetActive( false );
				ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_FADE_OUT_INIT);
				break;
			case MODE.DROP_EXCHANGE_LIST_OPEN_FADE_OUT_INIT:
				SA.m_CommonCanvasCtrl.Fade2DOut();
				// The list is refreshed for the current display type before Make binds the content
				// and display-type callbacks.
				m_AccessoryDropExchangeListCtrl.UpdateList( m_CurrentExchangerDisplayType );
				m_AccessoryDropExchangeListCtrl.Make( OnDropExchangeContentCallback, OnClickExchangerDisplyTypeButton, m_CurrentExchangerDisplayType );

				SA.m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string("ACCESSORY_DROP_LIST_TITLE"), false );
				SA.m_HeaderCtrl.OpenRq();
				ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_FADE_OUT_LOOP);
				break;
			case MODE.DROP_EXCHANGE_LIST_OPEN_FADE_OUT_LOOP:
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
				if( SA.m_HeaderCtrl.IsOpen() == false ) { break; }

				m_AccessoryDropExchangeList.SetActive( true );
				m_EmoteRenderImageCtrl.gameObject.SetActive( false );

				ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_INIT);
				break;
			case MODE.DROP_EXCHANGE_LIST_OPEN_INIT:
				m_BaseDebug.Log("巫魂ノ雫商品リスト画面オープン");
				m_CharacterViewMessageCtrl.gameObject.SetActive( false );

				m_AccessoryDropExchangeListCtrl.OpenDropEnableButton();
				m_AccessoryDropExchangeListCtrl.OpenRq();
				ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_LOOP);
				break;
			case MODE.DROP_EXCHANGE_LIST_OPEN_LOOP:
				if( m_AccessoryDropExchangeListCtrl.IsOpen() == false ) { break; }
				
				m_AccBackGroundCtrl.gameObject.SetActive( true );
				m_ReturnButtonMode = 6; 
				ModeChange( MODE.CLICK_INIT );
				break;
			case MODE.DROP_EXCHANGE_LIST_CLOSE_INIT:
				m_BaseDebug.Log("巫魂ノ雫商品リスト画面クローズ");
				m_AccessoryDropExchangeListCtrl.CloseRq();
				ModeChange(MODE.DROP_EXCHANGE_LIST_CLOSE_LOOP);
				break;
			case MODE.DROP_EXCHANGE_LIST_CLOSE_LOOP:
				if( m_AccessoryDropExchangeListCtrl.IsClose() == false ) { break; }
				// Closing and then reopening with the current display type rebuilds the list. The
				// reopen goes through DROP_EXCHANGE_LIST_OPEN_INIT, which calls
				// OpenDropEnableButton again.
				m_AccessoryDropExchangeListCtrl.UpdateList( m_CurrentExchangerDisplayType );
				ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_INIT);
				break;
			case MODE.EXCHANGE_DIALOG_OPEN_INIT:
				m_BaseDebug.Log("交換ダイアログオープン");
				m_ShopExchangeDialogCtrl.OpenRq(null);
				ModeChange(MODE.EXCHANGE_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_DIALOG_OPEN_LOOP:
				if( m_ShopExchangeDialogCtrl.IsOpen() == false ) { break; }
				// The dialog's icons are loaded only after the open animation has finished.
				m_ShopExchangeDialogCtrl.LoadIcons();
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.EXCHANGE_DIALOG_LOOP:
				break;
			case MODE.EXCHANGE_DIALOG_CLOSE_INIT:
				m_BaseDebug.Log("交換ダイアログオープン");
				m_ShopExchangeDialogCtrl.CloseRq(null);
				ModeChange(MODE.EXCHANGE_DIALOG_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_DIALOG_CLOSE_LOOP:
				if( m_ShopExchangeDialogCtrl.IsClose() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.EXCHANGE_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// The request uses the exchange_id of the item selected in the list and the count
				// chosen in the exchange dialog.
				ExchangerProxy.Execute( m_AccessoryDropExchangeListCtrl.GetSelectedItemVO().exchange_id, m_ShopExchangeDialogCtrl.countNumber);
				ModeChange(MODE.EXCHANGE_API_LOOP);
				break;
			case MODE.EXCHANGE_API_LOOP:
				if(ExchangerProxy.m_ExchangerExecute.m_callback_task_finish == false) { break; }
				SA.m_APILoadingCtrl.CloseRq();
				if( ExchangerProxy.m_ExchangerExecute.GetStatusCode() == 1 ) {
					m_ShopExchangeDialogCtrl.CloseRq(null);
					// The dialog is closed on any error. An expired exchange sets m_RecoverMode to
					// ITEMBOXLIST_API_INIT so the lists are fetched again, and any other error
					// sets it to EXCHANGE_DIALOG_OPEN_INIT.
					if( ExchangerProxy.m_ExchangerExecute.GetErrorCode() != "errors.exchange.expired" ) {
						m_RecoverMode = MODE.EXCHANGE_DIALOG_OPEN_INIT;
						HandleError( ExchangerProxy.m_ExchangerExecute.GetErrorCode() );
					} else {
						m_RecoverMode = MODE.ITEMBOXLIST_API_INIT;
						HandleError( ExchangerProxy.m_ExchangerExecute.GetErrorCode() );
					}
				}
				else {
					// Setting m_IsExchange makes the exchange-list refresh that follows take its
					// update branch. The reward cursor is reset to the start of the reward list.
					m_IsExchange = true;
					m_ExchangeReward = null;
					m_ExchangeRewardIndex = 0;
					m_ShopExchangeDialogCtrl.CloseRq(null);
					ModeChange( MODE.EXCHANGE_LIST_CHECK_INIT );
				}
				break;
			case MODE.EXCHANGE_LIST_CHECK_INIT:
				// Each pass takes at most one reward and advances the cursor. The receive dialog's
				// close leads to ITEMBOXLIST_API_INIT rather than back here, so only the first
				// reward of an exchange is looked at. Example: with 2 rewards, entry 0 is taken
				// and the index becomes 1.
				if( SVO.m_ExchangeRewardList.Count <= m_ExchangeRewardIndex ) {
					ModeChange( MODE.EXCHANGE_RECEIVE_DIALOG_OPEN_INIT );
				} else {
					if( SVO.m_ExchangeRewardList != null && SVO.m_ExchangeRewardList[m_ExchangeRewardIndex] != null ) {
						m_ExchangeReward = SVO.m_ExchangeRewardList[m_ExchangeRewardIndex];
						m_ExchangeRewardIndex++;
					}
					ModeChange( MODE.EXCHANGE_RECEIVE_DIALOG_OPEN_INIT );
				}
				break;
			case MODE.EXCHANGE_RECEIVE_DIALOG_OPEN_INIT:

				string exchangeItemDialogMessage = string.Empty;

				exchange_mast_VO exchange_mast_VO = ExchangerProxy.Get_exchange_mast_VO( m_AccessoryDropExchangeListCtrl.GetSelectedItemVO().exchange_id );
				// With no reward, or a reward whose present flag is false, the normal message is
				// used. Otherwise the MAX message is used. Both fill in the exchange name and the
				// chosen count.
				if( m_ExchangeReward == null || m_ExchangeReward.present == false ) {
					exchangeItemDialogMessage = string.Format( text_mast_Proxy.Get_string("EXCHANGE_RECEIVE_DIALOG_DECISION_EXPLANATION"), exchange_mast_VO.name, m_ShopExchangeDialogCtrl.countNumber.ToString() );
				} else {
					exchangeItemDialogMessage = string.Format( text_mast_Proxy.Get_string("EXCHANGE_RECEIVE_DIALOG_DECISION_EXPLANATION_MAX"), exchange_mast_VO.name, m_ShopExchangeDialogCtrl.countNumber.ToString() );
				}

				SA.m_CommonDialogCtrl.OpenRq( 
					CommonDialogCtrl.TYPE_SMALL,
					text_mast_Proxy.Get_string("EXCHANGE_DIALOG_DECISION_TITLE"),
					exchangeItemDialogMessage,
					false,
					string.Empty,
					null,
					true,																						//OKのフラグを立てる
					text_mast_Proxy.Get_string("TEXT_OK"),
					() => 								// okボタンの処理
					{ 
						// The guard drops OK presses unless the dialog is still waiting, so a
						// second press after the close has started does not request the close
						// twice.
						if( m_Mode != MODE.EXCHANGE_RECEIVE_DIALOG_OPEN_LOOP ) { return; }
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
						ModeChange( MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT );
					},
					false,
					string.Empty,
					null,
					false 
				);
				SA.m_CommonDialogCtrl.EnableMessageRichText( true );

				ModeChange(MODE.EXCHANGE_RECEIVE_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_RECEIVE_DIALOG_OPEN_LOOP:
				// This state does nothing. Only the OK callback above moves the flow on.
				break;
			case MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT:
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange( MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP );
				break;
			case MODE.EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP:
				if( SA.m_CommonDialogCtrl.IsClose() == false ) { break; }

				// 交換後のリスト更新を行うためにAPIをもう一度呼ぶ
				ModeChange( MODE.ITEMBOXLIST_API_INIT );
				break;
			case MODE.DROP_EXCHANGE_UPDATE_INIT:
				m_AccessoryDropExchangeListCtrl.UpdateList( m_CurrentExchangerDisplayType );
				// This turns off the touch mask that EXCHANGE_LIST_API_LOOP turned on before the
				// refresh.
				SA.m_CommonCanvasCtrl.SetActiveTouchMask( false );
				ModeChange( MODE.CLICK_INIT );
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_INIT:
				m_ExchangeMaterialDialog.gameObject.SetActive( true );
				// Moving the dialog to the last sibling draws it in front of the other dialogs
				// under m_DialogLayer.
				m_ExchangeMaterialDialog.transform.SetAsLastSibling();
				m_ExchangeMaterialDialog.OpenRq();
				ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP:
				if( m_ExchangeMaterialDialog.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_INIT:
				m_ExchangeMaterialDialog.CloseRq();
				ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_LOOP:
				if( m_ExchangeMaterialDialog.IsClose() == false ) { break; }
				m_ExchangeMaterialDialog.gameObject.SetActive( false );
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				m_RecoverMode = MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT;
				// The callback fills the dialog's scroll list when the response arrives. The loop
				// only watches the finish flag and the status.
				DropProxy.DropLocation( m_SearchDropId, ( DropLocationVO locationVO ) =>
				{
					m_DropLocationDialog.UpdateScrollList( locationVO );
				} );
				ModeChange( MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_LOOP );
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_LOOP:
				if( DropProxy.m_DropLocation.m_callback_task_finish == false ) { break; }
				if( DropProxy.m_DropLocation.GetStatusCode() == 1 )
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError( DropProxy.m_DropLocation.GetErrorCode() );
				}
				else
				{
					// The loading indicator closes on both the error and the success path.
					SA.m_APILoadingCtrl.CloseRq();
					ModeChange( MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT );
				}
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT:
				m_DropLocationDialog.transform.SetAsLastSibling();
				// The open callback, not the loop, moves the flow to CLICK_INIT. Until it fires,
				// the OPEN_LOOP state does nothing.
				m_DropLocationDialog.OpenRq( () =>
				{
					ModeChange( MODE.CLICK_INIT );
				} );
				ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_LOOP);
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_LOOP:
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_INIT:
				m_DropLocationDialog.CloseRq( () =>
				{
					// The close callback returns to EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP. That state
					// goes on to CLICK_INIT once the item box dialog underneath reports that it is
					// open.
					ModeChange( MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP );
				} );
				ModeChange( MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_LOOP );
				break;
			case MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_LOOP:
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_INIT:
				// Limit-over confirmation checks the limit-over warning first and then the level
				// warning, and shows at most one dialog. With neither warning the limit-over
				// request is sent at once.
				if( m_AccessoryConsumeMaterialDialogCtrl.IsNeedWarningLimitOverDialog(m_LimitOver_Material) ) {
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OPEN );
					m_AccessoryConsumeMaterialDialogCtrl.OpenRq();
					m_AccessoryConsumeMaterialDialogCtrl.MakeWarningLimitOver( m_ListMode, GetTitleForList(), m_AccessoryType );
					m_AccessoryConsumeMaterialDialogCtrl.SetOnYesButtonCallback( ()=>{
						// The first yes or no press sets m_ClickLock, and later presses return
						// early. The lock is cleared in CLICK_INIT, which the OPEN_LOOP enters
						// once the dialog is open, so the buttons only respond after the dialog
						// has finished opening.
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.YES;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT );
					});
					m_AccessoryConsumeMaterialDialogCtrl.SetOnNoButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.NO;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT );
					});

					PlayNaviVoice( OutGameConst.AccessoryConfirmDialogVoiceKey );

					// The result is reset after the callbacks are installed, so the close loop
					// sees YES or NO only from a press made in this dialog.
					m_DialogResult = DialogResult.NONE;
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_LOOP);
				} else if( m_AccessoryConsumeMaterialDialogCtrl.IsNeedWarningLevelDialog(m_LimitOver_Material) ) {
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OPEN );
					m_AccessoryConsumeMaterialDialogCtrl.OpenRq();
					m_AccessoryConsumeMaterialDialogCtrl.MakeWarningLevel( m_ListMode, GetTitleForList(), m_AccessoryType );
					m_AccessoryConsumeMaterialDialogCtrl.SetOnYesButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.YES;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT );
					});
					m_AccessoryConsumeMaterialDialogCtrl.SetOnNoButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.NO;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT );
					});

					PlayNaviVoice( OutGameConst.AccessoryConfirmDialogVoiceKey );

					m_DialogResult = DialogResult.NONE;
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_LOOP);
				} else {
					ModeChange(MODE.ACCESSORY_LIMIT_OVER_API_INIT);
				}
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_LOOP:
				if( m_AccessoryConsumeMaterialDialogCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT:
				m_BaseDebug.Log("素材消費確認ダイアログクローズ");
				m_AccessoryConsumeMaterialDialogCtrl.CloseRq();
				ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_LOOP);
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_LOOP:
				if( m_AccessoryConsumeMaterialDialogCtrl.IsClose() == false ) { break; }

				// CLICK_INIT is requested first. On YES, ACCESSORY_LIMIT_OVER_API_INIT is
				// requested right after it.
				ModeChange( MODE.CLICK_INIT );
				if( m_DialogResult == DialogResult.YES ) {
					ModeChange(MODE.ACCESSORY_LIMIT_OVER_API_INIT);
				}
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_INIT:
				// Power-up confirmation runs in up to two steps: either the limit-over or the
				// level warning, then the rarity warning in its own state. YES on the first dialog
				// leads to the rarity check. Example: materials that trigger both the limit-over
				// and level warnings show only the limit-over dialog, then the rarity one.
				if( m_AccessoryConsumeMaterialDialogCtrl.IsNeedWarningLimitOverDialog( m_PowerUp_Material ) ) {
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OPEN );
					m_AccessoryConsumeMaterialDialogCtrl.OpenRq();
					m_AccessoryConsumeMaterialDialogCtrl.MakeWarningLimitOver( m_ListMode, GetTitleForList(), m_AccessoryType );
					m_AccessoryConsumeMaterialDialogCtrl.SetOnYesButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.YES;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_INIT );
					});
					m_AccessoryConsumeMaterialDialogCtrl.SetOnNoButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.NO;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_INIT );
					});

					PlayNaviVoice( OutGameConst.AccessoryConfirmDialogVoiceKey );

					m_DialogResult = DialogResult.NONE;
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_LOOP);
				} else if( m_AccessoryConsumeMaterialDialogCtrl.IsNeedWarningLevelDialog( m_PowerUp_Material ) ) {
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OPEN );
					m_AccessoryConsumeMaterialDialogCtrl.OpenRq();
					m_AccessoryConsumeMaterialDialogCtrl.MakeWarningLevel( m_ListMode, GetTitleForList(), m_AccessoryType );
					m_AccessoryConsumeMaterialDialogCtrl.SetOnYesButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.YES;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_INIT );
					});
					m_AccessoryConsumeMaterialDialogCtrl.SetOnNoButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.NO;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_INIT );
					});

					PlayNaviVoice( OutGameConst.AccessoryConfirmDialogVoiceKey );

					m_DialogResult = DialogResult.NONE;
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_LOOP);
				} else {
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_INIT);
				}
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_LOOP:
				if( m_AccessoryConsumeMaterialDialogCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_INIT:
				m_BaseDebug.Log("素材消費確認ダイアログクローズ");
				m_AccessoryConsumeMaterialDialogCtrl.CloseRq();
				ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_LOOP);
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_LOOP:
				if( m_AccessoryConsumeMaterialDialogCtrl.IsClose() == false ) { break; }

				ModeChange( MODE.CLICK_INIT );
				if( m_DialogResult == DialogResult.YES ) {
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_INIT);
				}
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_INIT:
				// With no rarity warning, the OK sound plays and the request starts at once. List
				// mode 5 sends the limit-over request, and any other mode sends the power-up
				// request.
				if( m_AccessoryConsumeMaterialDialogCtrl.IsNeedWarningRarityDialog(m_PowerUp_Material) ) {
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OPEN );
					m_AccessoryConsumeMaterialDialogCtrl.OpenRq();
					m_AccessoryConsumeMaterialDialogCtrl.MakeWarningRarity( m_ListMode, GetTitleForList(), m_AccessoryType );
					m_AccessoryConsumeMaterialDialogCtrl.SetOnYesButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.YES;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_INIT );
					});
					m_AccessoryConsumeMaterialDialogCtrl.SetOnNoButtonCallback( ()=>{
						if( m_ClickLock == true ) { return; }	//最速でロックはかける
						m_ClickLock = true;
						m_DialogResult = DialogResult.NO;
						SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
						ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_INIT );
					});

					PlayNaviVoice( OutGameConst.AccessoryConfirmDialogVoiceKey );

					m_DialogResult = DialogResult.NONE;
					ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_LOOP);
				} else {
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
					if( m_ListMode == 5 ) { 
						ModeChange(MODE.ACCESSORY_LIMIT_OVER_API_INIT);
					} else {
						ModeChange(MODE.ACCESSORY_POWER_UP_API_INIT);
					}
				}
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_LOOP:
				if( m_AccessoryConsumeMaterialDialogCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_INIT:
				m_BaseDebug.Log("素材消費確認ダイアログクローズ");
				m_AccessoryConsumeMaterialDialogCtrl.CloseRq();
				ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_LOOP);
				break;
			case MODE.CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_LOOP:
				if( m_AccessoryConsumeMaterialDialogCtrl.IsClose() == false ) { break; }

				// Only YES leads to the request. NO returns to CLICK_INIT with the selected
				// materials still in place.
				if( m_DialogResult == DialogResult.YES ) {
					if( m_ListMode == 5 ) { 
						ModeChange(MODE.ACCESSORY_LIMIT_OVER_API_INIT);
					} else {
						ModeChange(MODE.ACCESSORY_POWER_UP_API_INIT);
					}
				}
				else {
					ModeChange(MODE.CLICK_INIT);
				}
				break;
			case MODE.FADE_IN_INIT:
				m_BaseDebug.Log("フェードイン");
				SA.m_CommonCanvasCtrl.Fade2DIn();
				ModeChange(MODE.FADE_IN_LOOP);
				break;
			case MODE.FADE_IN_LOOP:
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
				ModeChange(MODE.MOVIE_LOAD_INIT);
				break;
			case MODE.MOVIE_LOAD_INIT:
				m_BaseDebug.Log("演出ロード");
				// The loading indicator opens only when the movie data is not already loaded.
				// MOVIE_LOAD_LOOP closes it once loading completes.
				if( !m_AccessoryMovieCtrl.IsLoadCompleteData() ){
					SA.m_APILoadingCtrl.OpenRq();
				}

				AccessoryMovieCtrl.DispType movieDispType;
				if( m_ResultOpenMode == 1 ) {
					movieDispType = AccessoryMovieCtrl.DispType.LIMIT_OVER;
					m_AccessoryMovieCtrl.Make(movieDispType, m_SelectAccessoryVO, m_LimitOver_Material.Count);
				}
				else {
					// "excellent" selects the excellent movie. "success" and any other value fall
					// back to the success movie. The material count sets up the movie in both
					// branches.
					if( SVO.m_AccessoryPowerUpResponseVO.success_degree == "success" ) {
						movieDispType = AccessoryMovieCtrl.DispType.POWER_UP_SUCCESS;
					}
					else if( SVO.m_AccessoryPowerUpResponseVO.success_degree == "excellent" ) {
						movieDispType = AccessoryMovieCtrl.DispType.POWER_UP_EXCELLENT;
					}
					else {
						movieDispType = AccessoryMovieCtrl.DispType.POWER_UP_SUCCESS;
					}
					m_AccessoryMovieCtrl.Make(movieDispType, m_SelectAccessoryVO, m_PowerUp_Material.Count);
				}
				m_AccessoryMovieCtrl.gameObject.SetActive(true);

				ModeChange(MODE.MOVIE_LOAD_LOOP);
				break;
			case MODE.MOVIE_LOAD_LOOP:
				if( !m_AccessoryMovieCtrl.IsLoadCompleteData() ) { break; }
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.MOVIE_OPEN_INIT);
				break;
			case MODE.MOVIE_OPEN_INIT:
				m_BaseDebug.Log("演出オープン");
				m_AccessoryMovieCtrl.OpenRq();
				// During the movie the main camera clears depth only, the page layer is scaled to
				// zero and the background is hidden. FADE_OUT_INIT restores all three, using the
				// camera cached here.
				mainCamera = Camera.main;
				mainCamera.clearFlags = CameraClearFlags.Depth;
				SA.m_CommonCanvasCtrl.Fade2DOut();
				m_AccessoryPageLayerCtrl.gameObject.transform.localScale = Vector3.zero;
				m_CommonBGCtrl.gameObject.SetActive( false );

				ModeChange(MODE.MOVIE_OPEN_LOOP);
				break;
			case MODE.MOVIE_OPEN_LOOP:
				if( ( m_AccessoryMovieCtrl.IsOpen() ) == false ) { break; }
				ModeChange(MODE.MOVIE_CLOSE_INIT);
				break;
			case MODE.MOVIE_CLOSE_INIT:
				m_BaseDebug.Log("演出クローズ");
				m_AccessoryMovieCtrl.CloseRq();
				ModeChange(MODE.MOVIE_CLOSE_LOOP);
				break;
			case MODE.MOVIE_CLOSE_LOOP:
				if( m_AccessoryMovieCtrl.IsClose() == false ) { break; }
				m_AccessoryMovieCtrl.gameObject.SetActive(false);

				//演出がBGMを止めるので、それをリセットする
				if( SA.m_SoundManagerCtrl.IsPlayBGMbyName( BGM_NAME ) == false ) {
					SA.m_SoundManagerCtrl.PlayBGM( BGM_NAME, 1.0f, false );
				}

				ModeChange(MODE.FADE_OUT_INIT);
				break;
			case MODE.FADE_OUT_INIT:
				m_BaseDebug.Log("フェードアウト");
				mainCamera.clearFlags = CameraClearFlags.SolidColor;
				SA.m_CommonCanvasCtrl.Fade2DOut();
				m_AccessoryPageLayerCtrl.gameObject.transform.localScale = Vector3.one;
				m_CommonBGCtrl.gameObject.SetActive( true );

				// After the result, the consumed material list is emptied and the list, window and
				// under bar are rebuilt for the same selected accessory. FADE_OUT_LOOP waits for
				// the list to finish building.
				if( m_ResultOpenMode == 0 ) {
					m_PowerUp_Material.Clear();
					m_AccessoryListCtrl.Make(m_AccessoryEnvironmentVO, m_SelectAccessoryVO, m_OpenMode);
					m_AccessoryPowerUpCtrl.Make(m_SelectAccessoryVO);
					m_AccessoryPowerUpUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.MATERIAL, m_SelectAccessoryVO );
					m_AccessoryPowerUpUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );
				}
				else {
					m_LimitOver_Material.Clear();
					m_AccessoryListCtrl.Make(m_AccessoryEnvironmentVO, m_SelectAccessoryVO, m_OpenMode);
					m_AccessoryLimitOverCtrl.Make(m_SelectAccessoryVO);
					m_AccessoryLimitOverUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.MATERIAL, m_SelectAccessoryVO );
					m_AccessoryLimitOverUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );
				}
				ModeChange(MODE.FADE_OUT_LOOP);
				break;
			case MODE.FADE_OUT_LOOP:
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
				if( m_AccessoryListCtrl.IsMakingContent() ) { break; }
				ModeChange(MODE.RESULT_LOAD_INIT);
				break;
			case MODE.RESULT_LOAD_INIT:
				m_BaseDebug.Log("結果ロード");
				m_AccessoryResultCtrl.Make( m_SelectAccessoryVO, m_ResultOpenMode );
				ModeChange(MODE.RESULT_LOAD_LOOP);
				break;
			case MODE.RESULT_LOAD_LOOP:
				if( m_AccessoryResultCtrl.IsLoadCompleted() == false ) { break; }
				ModeChange(MODE.RESULT_OPEN_INIT);
				break;
			case MODE.RESULT_OPEN_INIT:
				m_BaseDebug.Log("結果オープン");
				m_AccessoryResultCtrl.OpenRq();
				// A limit-over always plays its success voice. A power-up plays a voice only for
				// "success" or "excellent", so any other degree shows the result in silence.
				if( m_ResultOpenMode == 1 ) {
					PlayNaviVoice( OutGameConst.AccessoryLimitOverSuccessVoiceKey );
				}
				else {
					if( SVO.m_AccessoryPowerUpResponseVO.success_degree == "success" ) {
						PlayNaviVoice( OutGameConst.AccessoryPowerUpSuccessVoiceKey );
					}
					else if( SVO.m_AccessoryPowerUpResponseVO.success_degree == "excellent" ) {
						PlayNaviVoice( OutGameConst.AccessoryPowerUpExcellentVoiceKey );
					}
				}
				ModeChange(MODE.RESULT_OPEN_LOOP);
				break;
			case MODE.RESULT_OPEN_LOOP:
				if( m_AccessoryResultCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.RESULT_CLOSE_INIT:
				m_BaseDebug.Log("結果クローズ");
				m_AccessoryResultCtrl.CloseRq();
				ModeChange(MODE.RESULT_CLOSE_LOOP);
				break;
			case MODE.RESULT_CLOSE_LOOP:
				if( m_AccessoryResultCtrl.IsClose() == false ) { break; }
				m_AccessoryResultCtrl.gameObject.SetActive(false);

				// A limit-over result goes back through the material close to the limit-over base
				// list. A power-up result runs the power-up check again, which routes by
				// m_SceneMovemode.
				if( m_ResultOpenMode == 1 ) {
					m_SceneMovemode = SCENE_MOVEMODE_LIMIT_OVER_MATERIAL_TO_BASE;

					ModeChange( MODE.LIMIT_OVER_MATERIAL_CLOSE_INIT );
				}
				else {
					ModeChange( MODE.ACCESSORY_POWER_UP_CHECK_API_INIT );
				}
				break;
			case MODE.SELL_DIALOG_OPEN_INIT:
				m_BaseDebug.Log("売却ダイアログオープン");
				m_AccessorySellDialogCtrl.OpenRq();
				m_AccessorySellDialogCtrl.Make(m_AccessoryType, m_SellList);
				// The result is reset to NONE each time the dialog opens. SELL_DIALOG_CLOSE_LOOP
				// reads it to decide whether the sale request is sent.
				m_DialogResult = DialogResult.NONE;
				ModeChange(MODE.SELL_DIALOG_OPEN_LOOP);

				PlayNaviVoice( OutGameConst.AccessorySellConfirmVoiceKey );
				break;
			case MODE.SELL_DIALOG_OPEN_LOOP:
				if( m_AccessorySellDialogCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.SELL_DIALOG_CLOSE_INIT:
				m_BaseDebug.Log("売却ダイアログクローズ");
				m_AccessorySellDialogCtrl.CloseRq();
				ModeChange(MODE.SELL_DIALOG_CLOSE_LOOP);
				break;
			case MODE.SELL_DIALOG_CLOSE_LOOP:
				if( m_AccessorySellDialogCtrl.IsClose() == false ) { break; }
				
				// YES sends the sale request. Otherwise, move mode 8 reloads the detail view, and
				// any other value returns to CLICK_INIT.
				if( m_DialogResult == DialogResult.YES ) {
					ModeChange( MODE.ACCESSORY_SALE_API_INIT );
				}
				else if( m_SceneMovemode == 8 ) {
					ModeChange(MODE.DETAIL_LOAD_INIT); 
				}
				else {
					ModeChange(MODE.CLICK_INIT);
				}
				break;
			case MODE.RESULT_SELL_OPEN_INIT:
				m_BaseDebug.Log("売却結果オープン");
				m_AccessoryResultSellCtrl.OpenRq();
				m_AccessoryResultSellCtrl.Make(m_AccessoryType, m_SellList.Count);

				PlayNaviVoice( OutGameConst.AccessorySellResultVoiceKey );
				ModeChange(MODE.RESULT_SELL_OPEN_LOOP);
				break;
			case MODE.RESULT_SELL_OPEN_LOOP:
				if( m_AccessoryResultSellCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.RESULT_SELL_CLOSE_INIT:
				m_BaseDebug.Log("売却結果クローズ");
				m_AccessoryResultSellCtrl.CloseRq();
				ModeChange(MODE.RESULT_SELL_CLOSE_LOOP);
				break;
			case MODE.RESULT_SELL_CLOSE_LOOP:
				if( m_AccessoryResultSellCtrl.IsClose() == false ) { break; }
				m_SellList.Clear();
				
				ModeChange(MODE.SELL_END_FADE_IN_INIT);
				break;
			// After a sale the list is closed, its icons are returned, and it is rebuilt and
			// reopened without a fade, so the sold accessories disappear from it.
			case MODE.SELL_END_FADE_IN_INIT:
				m_BaseDebug.Log("売却終了フェード開始");
				m_AccessoryListCtrl.CloseRq();
				ModeChange(MODE.SELL_END_FADE_IN_LOOP);
				break;
			case MODE.SELL_END_FADE_IN_LOOP:
				if( m_AccessoryListCtrl.IsClose() == false ) { break; }
				m_AccessoryListCtrl.ReturnAllPoolIcon();
				ModeChange(MODE.SELL_END_LOAD_INIT);
				break;
			case MODE.SELL_END_LOAD_INIT:
				m_BaseDebug.Log("売却終了時ロード");
				m_AccessoryListCtrl.Make(m_AccessoryEnvironmentVO, m_SelectAccessoryVO, m_OpenMode);
				// Move mode 7 also rebuilds the under bar in SELL display. The bar is then given
				// the emptied sell list, and it is shown only in list mode 3 with a non-empty
				// list.
				if( m_SceneMovemode == 7 ) {
					m_AccessorySellUnderCtrl.Make( AccessoryUnderInfoCtrl.DispType.SELL, null );
				}
				m_SellList.Clear();
				m_AccessorySellUnderCtrl.UpdateData( m_SellList );
				if( m_ListMode == 3 ) {
					m_AccessorySellUnderCtrl.gameObject.SetActive( m_AccessoryListCtrl.IsBlankList() == false );
				}
				ModeChange(MODE.SELL_END_LOAD_LOOP);
				break;
			case MODE.SELL_END_LOAD_LOOP:
				if( m_AccessoryListCtrl.IsMakingContent() ) { break; }
				ModeChange(MODE.SELL_END_FADE_OUT_INIT);
				break;
			case MODE.SELL_END_FADE_OUT_INIT:
				m_BaseDebug.Log("売却終了フェード終了");
				m_AccessoryListCtrl.OpenRq();
				ModeChange(MODE.SELL_END_FADE_OUT_LOOP);
				break;
			case MODE.SELL_END_FADE_OUT_LOOP:
				if( m_AccessoryListCtrl.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.AUTO_SELECT_DIALOG_OPEN_INIT:
				m_BaseDebug.Log("ソートダイアログオープン");
				m_AccessoryAutoSelectDialog.gameObject.SetActive(true);
				m_AccessoryAutoSelectDialog.OpenRq();
				// The back key closes this dialog while it is open. AUTO_SELECT_DIALOG_CLOSE_LOOP
				// pops the callback again.
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( ()=>
				{
					ModeChange( MODE.AUTO_SELECT_DIALOG_CLOSE_INIT );
				});
				ModeChange(MODE.AUTO_SELECT_DIALOG_OPEN_LOOP);
				break;
			case MODE.AUTO_SELECT_DIALOG_OPEN_LOOP:
				if( m_AccessoryAutoSelectDialog.IsOpen() == false ) { break; }
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.AUTO_SELECT_DIALOG_CLOSE_INIT:
				m_BaseDebug.Log("ソートダイアログクローズ");
				m_AccessoryAutoSelectDialog.CloseRq();
				ModeChange(MODE.AUTO_SELECT_DIALOG_CLOSE_LOOP);
				break;
			case MODE.AUTO_SELECT_DIALOG_CLOSE_LOOP:
				if( m_AccessoryAutoSelectDialog.IsClose() == false ) { break; }

				SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
				m_AccessoryAutoSelectDialog.gameObject.SetActive(false);
				ModeChange(MODE.CLICK_INIT);
				break;
			case MODE.CLICK_INIT:

				m_BaseDebug.Log("クリック待ち");
				// Every open loop passes through here, so the click lock is released and the idle
				// timers restart each time the scene returns to waiting for input.
				m_ClickLock = false;

				m_InputWaitElapseTime = 0f;
				m_LeftAnimPlayTime = 0f;

				ModeChange(MODE.CLICK_LOOP);
				break;
			case MODE.CLICK_LOOP:

				// The idle animation only advances while the common menu is closed, no click-talk
				// animation is running and the character view is active.
				if( SA.m_CommonMenuCtrl.IsOpen() == false &&
					m_IsAnimClickTalk == false &&
					m_EmoteRenderImageCtrl.gameObject.activeInHierarchy == true ) //animationが終わり、でClickを待つ
				{
					UpdateLeaveAnimation();		
				}

				// When the click-talk animation has finished, the character returns to its default
				// animation and the message closes.
				if( m_IsAnimClickTalk == true && m_EmoteCtrl.IsPlayingAnimation() == false ) //animationがなくなったら離しをする
				{
					m_IsAnimClickTalk = false;
					m_EmoteCtrl.PlayDefaultAnimation();
					m_CharacterViewMessageCtrl.CloseRq();
				}

				if( m_IsAnimLeaveNoVoice == true )
				{
					// The talk timer counts down with Time.deltaTime. When it reaches zero or
					// below, the same reset runs as when a click-talk animation ends.
					m_TalkTimer -= Time.deltaTime;
					if( m_TalkTimer <= 0.0f ) //離しアニメーションに入ったら離しをする
					{
						m_IsAnimLeaveNoVoice = false;
						m_EmoteCtrl.PlayDefaultAnimation();
						m_CharacterViewMessageCtrl.CloseRq();
					}	
				}

				break;
			// This state waits without doing anything. The mode is changed outside this switch.
			case MODE.ERROR_DIALOG_LOOP:
				break;
// Close

			case MODE.CLOSE_INIT:
				m_BaseDebug.Log("クローズ");
				SA.m_CommonCanvasCtrl.SetFade2DOut();
				SA.m_CommonCanvasCtrl.Fade2DIn();
				SA.m_ChangeViewLoadingCtrl.OpenRq(null);

				// The menus are null when the scene closes before the top menu was ever built, so
				// they are only closed when they exist.
				if(m_AccessoryTopMenuCtrl != null) m_AccessoryTopMenuCtrl.CloseRq();
				if(m_AccessoryTopMenuSubCtrl != null) m_AccessoryTopMenuSubCtrl.CloseRq();
				SA.m_HeaderCtrl.CloseRq();

				ModeChange(MODE.CLOSE_LOOP);
				break;
			case MODE.CLOSE_LOOP:
				// All four conditions must hold before teardown. Menus that were never created
				// count as closed.
				if( SA.m_CommonCanvasCtrl.IsFade() ) { break; }
				if( SA.m_ChangeViewLoadingCtrl.IsOpen() == false ) { break; } 
				if( m_AccessoryTopMenuCtrl != null && m_AccessoryTopMenuCtrl.IsClose() == false) { break; }
				if( m_AccessoryTopMenuSubCtrl != null && m_AccessoryTopMenuSubCtrl.IsClose() == false) { break; }

				//破棄の前に保存させる
				for( int type = 0; type < 6; ++type )
				{
					for( int order = 0; order < 2; ++order )
					{
						// The 12 sort settings and the known IDs are saved first because
						// AllDestroyGameObjectAndCtrl runs in this same step.
						AccessoryProxy.SaveAccessorySortInfo( type, order );
					}
				}
				AccessoryProxy.SaveKnownAccessoryUniqueIDs(SVO.m_KnownAccessoryUniqueIDs);

				AllDestroyGameObjectAndCtrl();
				SA.m_CommonCanvasCtrl.SetFade2DOut();
				// m_Mode is set directly rather than through ModeChange. m_AfterCloseMode picks
				// the scene to load: CLOSE loads the accessory scene again, and any value not
				// listed loads nothing.
				m_Mode = m_AfterCloseMode;
				if(m_Mode == MODE.MY_PAGE_LOOP)
					SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);
				else if(m_Mode == MODE.CLOSE)
					SA.m_SQManager.LoadAsync(SQManager.SQ.ACCESSORY);
				else if(m_Mode == MODE.RETURN_QUEST)
					SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE);
				else if(m_Mode == MODE.RETURN_REQUEST)
					SA.m_SQManager.LoadAsync(SQManager.SQ.REQUEST);

				break;

			case MODE.TUTORIAL_LOAD_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// CreateTutorialManager is called here, and TUTORIAL_LOAD_LOOP waits until
				// SA.m_TutorialManager is no longer null before setting up the scroll window.
				CreateTutorialManager();

				ModeChange( MODE.TUTORIAL_LOAD_LOOP );
				break;

			case MODE.TUTORIAL_LOAD_LOOP:
				if( SA.m_TutorialManager == null ) { break; }
				SA.m_TutorialManager.InitScrollWindow( m_TutorialCategory );

				ModeChange( MODE.TUTORIAL_INIT );
				break;

			case MODE.TUTORIAL_INIT:
				if( SA.m_TutorialManager.ScrollWindow.IsLoadCompleted() == false ) { break; }
				SA.m_APILoadingCtrl.CloseRq();

				ModeChange( MODE.TUTORIAL_LOOP );
				break;

			case MODE.TUTORIAL_LOOP:

				// チュートリアル終了待ち
				if( SA.m_TutorialManager.IsFinishedScrollTutorial() == false ) { break; }

				ModeChange( MODE.TUTORIAL_PROGRESS_API_INIT );
				break;

			// チュートリアル終了送信
			case MODE.TUTORIAL_PROGRESS_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				m_RecoverMode = MODE.TUTORIAL_PROGRESS_API_INIT;
				// Finishing the tutorial is reported with the category cast to int. m_RecoverMode
				// points back here for HandleError.
				MemberProxy.TutorialProgress( (int)m_TutorialCategory, 99, null );
				ModeChange( MODE.TUTORIAL_PROGRESS_API_LOOP );
				break;

			case MODE.TUTORIAL_PROGRESS_API_LOOP:
				// return ends Update just as break would, because nothing follows the switch.
				if(MemberProxy.m_TutorialProgress.m_callback_task_finish == false) { return; }
				SA.m_APILoadingCtrl.CloseRq();

				if( MemberProxy.m_TutorialProgress.GetStatusCode() == 1 ) { //endpoint error catch 
					HandleError( MemberProxy.m_TutorialProgress.GetErrorCode() );
				} else {
					// チュートリアル終了時は音声を流す
					PlayVoiceWithTopView();
					// After the progress is saved, the top-view voice skipped in
					// TOP_MENU_HEADER_OPEN_INIT is played and the flow resumes at
					// m_TutorialRecoverMode.
					ModeChange( m_TutorialRecoverMode );
				}
				break;

			// ヘルプボタン用Mode------------------------------------
			case MODE.TUTORIAL_HELP_IMAGE_INIT:
				// The help flow reuses the tutorial scroll window but sends no progress request.
				// It waits for the window to open, for a close request and for the tutorial to
				// finish, then returns to CLICK_INIT.
				CreateTutorialManager();

				ModeChange( MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT );
				break;
			case MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT:
				if( SA.m_TutorialManager == null ) { break; }
				SA.m_TutorialManager.InitScrollWindow( m_TutorialCategory );

				ModeChange( MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP );
				break;
			case MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP:

				if( SA.m_TutorialManager.TutorialScrollIsOpen() == false ) { break; }

				ModeChange( MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP );
				break;
			case MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP:

				// チュートリアル終了リクエスト待ち
				if( SA.m_TutorialManager.TutorialScrollIsCloseRq() == false ) { break; }

				ModeChange( MODE.TUTORIAL_HELP_IMAGE_END_LOOP );
				break;
			case MODE.TUTORIAL_HELP_IMAGE_END_LOOP:

				// チュートリアル終了待ち
				if( SA.m_TutorialManager.IsFinishedScrollTutorial() == false ) { break; }

				ModeChange( MODE.CLICK_INIT );
				break;
		}
	}
}
