/*
 * Runs app startup as a state machine that advances at most one mode per frame. Start sets up
 * tracking, server definitions and common sound, then enters START. Update then waits for SDK
 * initialization, loads internal master data and common sound, and requests the player's status
 * from the server. An uncreated player leads to a create-player call; both paths reach FINISH,
 * which requests the LOGO scene and parks the machine in NONE. API failures go through
 * HandleError, which holds the machine in ERROR_DIALOG_LOOP until the dialog callback returns it
 * to the failed INIT mode.
 */
using UnityEngine;

public class SQ_IntroCtrl : MonoBehaviour {

	// シーンモード
	public enum MODE{
		NONE,

		START,

		// 内部マスターデータの初期化
		// ScriptableObject
		LOAD_INTERNAL_MASTER_DATA_INIT,
		LOAD_INTERNAL_MASTER_DATA_LOOP,

		//サウンド内部データの初期化
		LOAD_INTERNAL_SOUND_INIT,
		LOAD_INTERNAL_SOUND_LOOP,

		// Sakasho API プレーヤー取得
		SAKASHO_GET_PLAYER_STATUS_INIT,
		SAKASHO_GET_PLAYER_STATUS_LOOP,

		// ユーザー作成API
		CREATE_USER_INIT,
		CREATE_USER_LOOP,

		//FOXのようやくリンクする
		FOX_URL_INIT,
		FOX_URL_LOOP,

		ERROR_DIALOG_LOOP,

		FINISH


	};
	// シーンモード
	[SerializeField]
	public MODE m_Mode;

	#region Start内部から呼び出される
	// Use this for initialization
	void Start () {
        //-----------------------------------------------------
        // AppsFlyerのinit
        //-----------------------------------------------------
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY",
                            "AppsFlyerTrackerCallbacks");

		//-----------------------------------------------------
		//プロキシ初期化
		//-----------------------------------------------------
		MemberProxy.LoadServerDefine();

		//-----------------------------------------------------
		//サウンド軽読み
		//-----------------------------------------------------
		SA.m_SoundManagerCtrl.LoadCommonSoundAsync();

        
        // Setting START here means the first Update call begins the sequence instead of finding
        // the serialized default.
        ModeChange( MODE.START );

        //アプリがスリープしないように
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        SA.m_HadoopLogManager.Add("INTRO_START");
    }
	#endregion


	#region Update内部から呼び出される
	// Update is called once per frame
	void Update () {
		// An INIT case issues work and moves to its LOOP. A LOOP case either polls a flag or does
		// nothing, in which case a callback must call ModeChange to move on.
		switch( m_Mode ){
		case MODE.START:
			// Sakasho SDKの初期化が終わったらマスターデータを読み込む
			if ( OutGameUtility.ChangeSakashoInitialized() ){
				ModeChange( MODE.LOAD_INTERNAL_MASTER_DATA_INIT );
			}
			break;

		case MODE.LOAD_INTERNAL_MASTER_DATA_INIT:
			ExcelMasterUtil.mfLoadInternalAll();

			ModeChange( MODE.LOAD_INTERNAL_MASTER_DATA_LOOP );
			break;

		case MODE.LOAD_INTERNAL_MASTER_DATA_LOOP:
			if ( ! ExcelMasterUtil.mfIsLoadInternalAllFinish() ){
				break;
			}

			ModeChange( MODE.LOAD_INTERNAL_SOUND_INIT );
			break;

		case MODE.LOAD_INTERNAL_SOUND_INIT:
			SA.m_SoundManagerCtrl.LoadCommonSoundAsync();

			ModeChange( MODE.LOAD_INTERNAL_SOUND_LOOP );
			break;

		case MODE.LOAD_INTERNAL_SOUND_LOOP:
			if ( SA.m_SoundManagerCtrl.m_IsLoading ){
				break;
			}

			ModeChange( MODE.SAKASHO_GET_PLAYER_STATUS_INIT );
			break;


		// Sakasho API プレーヤー取得
		case MODE.SAKASHO_GET_PLAYER_STATUS_INIT:
			// The mode moves to the LOOP right after the request is issued. That LOOP does
			// nothing, so only one of these callbacks can move the machine forward.
			SakashoAPIProxy.GetPlayerStatus_Call(

				// 成功
				(Response_GetPLayerStatus)=>{
					// ユーザー作成済みか?
					int iIsCreated = DictionaryUtil.GetInt( Response_GetPLayerStatus, "is_created" );

					// サーヴァー上のユーザーIDを保存しておく
					SVO.user_id = DictionaryUtil.GetInt( Response_GetPLayerStatus, "player_id" );

					// Only a value of exactly 0 triggers player creation; any other value skips
					// straight to FINISH.
					if ( iIsCreated == 0 ){
						// ユーザー自体が作成されていなかったらユーザーを作成する
						ModeChange( MODE.CREATE_USER_INIT );
					}
					else{
						ModeChange( MODE.FINISH );
					}
					return;
				},

				// 失敗
				(Error_GetPLayerStatus)=>{
					//ロードを閉じる
					SA.m_APILoadingCtrl.CloseRq();

					// エラーダイアログを開く
					HandleError( Error_GetPLayerStatus.ErrorCode, MODE.SAKASHO_GET_PLAYER_STATUS_INIT);

					return;
				}

			);

			ModeChange( MODE.SAKASHO_GET_PLAYER_STATUS_LOOP );
			break;

		case MODE.SAKASHO_GET_PLAYER_STATUS_LOOP:
			break;


		// ユーザー作成
		case MODE.CREATE_USER_INIT:

			SakashoAPIProxy.CreatePlayer_Call(

				// 成功
				(Response_CreatePlayer)=>{
					//ロードを閉じる
					SA.m_APILoadingCtrl.CloseRq();

					ModeChange( MODE.FINISH );
					return;
				},

				// 失敗
				(Error_CreatePlayer)=>{
					//ロードを閉じる
					SA.m_APILoadingCtrl.CloseRq();

					// エラーダイアログを開く
					HandleError( Error_CreatePlayer.ErrorCode, MODE.CREATE_USER_INIT);

					return;
				},

				new System.Collections.Generic.List<int>(){ 
					409 
				},

				true

			);
			ModeChange( MODE.CREATE_USER_LOOP );
			break;

		case MODE.CREATE_USER_LOOP:

			break;

		//FOXのようやくリンクする
		case MODE.FOX_URL_INIT:
			//初期化が終わったかどうか
			if (SakashoInitializer.IsInitialized() == false) return;

			//アプリが起動した時のURLを取得
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// Reads the data string of the intent that launched the current Android activity
			// through Unity's Java bridge.
			AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject intent = ca.Call<AndroidJavaObject>("getIntent");
			string url = intent.Call<string>("getDataString");

			//FOXに渡す
			SakashoAd.SetLaunchURL(url);

			//FOXコールバック
			SakashoAd.SendLaunchEventWithFOX("");

			//スタート
			ModeChange( MODE.FOX_URL_LOOP );

			break;

		case MODE.FOX_URL_LOOP:

			ModeChange( MODE.FINISH );

			break;



		case MODE.FINISH:
			// NONE has no case, so Update does nothing once the LOGO load has been requested.
			SA.m_SQManager.LoadAsync( SQManager.SQ.LOGO );
			ModeChange( MODE.NONE );
			break;
		}
	}
	#endregion

	//----------------------------------------------------------
	//モード変更
	//----------------------------------------------------------
	public void ModeChange( MODE mode ){
		m_Mode = mode;

		// With the null check, mode changes still work if the scene manager does not exist yet;
		// only the report is skipped.
		if ( SA.m_SQManager != null ){
			SA.m_SQManager.SetCurrentSQMode( mode.ToString() );
		}
	}


	//----------------------------------------------------------
	// エラー処理
	//----------------------------------------------------------
	private void HandleError( string responceCode, MODE recoverMode ){
		//モードエラーダイアログ待機
		ModeChange( MODE.ERROR_DIALOG_LOOP );

		//エラーダイアログを開く
		SA.m_APIErrorDialogCtrl.OpenErrorDialog( responceCode, ( APIErrorDialogCtrl.ERROR_TYPE errorType )=>{
			//指定のモードに戻る
			ModeChange( recoverMode );
			return;
		});
	}
}
