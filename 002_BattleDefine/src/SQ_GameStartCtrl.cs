/*
 * Runs the title screen as a per-frame state machine: Update switches on m_Mode, an INIT case
 * starts one step and changes mode at once, and the paired LOOP case either polls a proxy status
 * or sits idle until an async callback calls ModeChange. The main path loads sounds and static
 * data, shows the character and buttons, signs the player in through status, creation, token, UUID
 * or session and token registration, reads user data, checks bans and waits for a tap. A tap leads
 * through a signature check to closing the screen and loading the next scene in FINISH, and the
 * purchase-recovery states chain among themselves to that same close or back to the click wait.
 * Most INIT steps store themselves in m_RecoverMode, and HandleError returns there when the player
 * retries a COMMON error. Button callbacks act only while m_Mode is CLICK_LOOP, except the screen
 * tap while maintenance is flagged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Firebase.Analytics;
using Firebase.Auth;
using Google;

using UnityEngine.SceneManagement;

/// <summary>
/// SQシーン：ゲームスタート
/// </summary>
public class SQ_GameStartCtrl : MonoBehaviour
{
    #region 定数

    // BGM
    private const string BGM_NAME = "bgm000001";

    // 音声キー名
    private const string VOICE_KEY_NAME = "title_logo_voice";

    // SNS連携種別：Twitter
    private const int TWITTER_LINK = 1;
    // SNS連携種別：Line
    private const int LINE_LINK = 2;

    // 引き継ぎのリトライ上限
    private const int TAKEOVER_RETRY_MAX_COUNT = 3;

    #endregion // 定数

    #region フィールド：値

    // モード
    [SerializeField]
    public MODE m_Mode = MODE.NONE;

    // エラー復帰時のモード
    private MODE m_RecoverMode;

    // 無効なUUIDか
    private bool m_Isinvaliduuid;

    // 静的データ取得に失敗したか
    private bool m_IsFailedGetStaticData;

    // プッシュ通知設定
    private int m_PushSetting;

    // メンテナンス中か
    private bool m_IsMaintenance;

    // アカウント規制中か
    private bool m_IsBan;

    // ログインのリトライか
    private bool m_IsRetryLogin;

    // Twitter連携状況を確認するか
    private bool m_CheckTwitterLink;
    // Line連携状況を確認するか
    private bool m_CheckLineLink;

    // Line連携済みか
    private bool m_IsLineLinkage;

    // 引き継ぎ元のアプリ名
    private string m_TakeoverDevitedIdForAppName;

    // 課金関連のレスポンス
    private Dictionary<string, object> response_GetInAppPurchasingStatus;
    /// <summary>
    /// Copy of the InAppRecover success response, written inside the RUN_RECOVER_IAP_INIT callback
    /// and read on a later frame by RUN_RECOVER_IAP_NEXT, which extracts the product id from it.
    /// </summary>
    private Dictionary<string, object> response_InAppRecover;
    /// <summary>
    /// Copy of the InAppGetPayments success response, written inside the GET_PAYMENTS_NEXT callback
    /// and read by GET_PAYMENTS_NEX2 to find the product id of the last payment.
    /// </summary>
    private Dictionary<string, object> response_InAppGetPayments;

    // 課金同期用プロキシ
    private BaseProxy m_BaseProxy;

    // 音声キー：ロゴ
    private string m_LogoVoiceKey = string.Empty;

    // 音声キー：ゲームスタート
    private string m_GameStartVoiceKey = string.Empty;

    // プレイヤーステータス
    private int m_PlayerStatus = -1;
    // レスポンスコード
    private string m_ResponceCode = string.Empty;

    // 達成状況の参照先
    public readonly string BEGINNER_ACHIEVEMENT_CONTROL_ID = "ea99000";
    // Twitter連携ミッション
    public readonly string TWITTER_LINK_MISSION_ID = "ac60201";
    // Line連携ミッション
    public readonly string LINE_LINK_MISSION_ID = "ac60202";

	// 現在連携するSNS
    private int m_LinkSNSType = -1;
    // Twitter連携実行済みか
    private int m_IsLinkTwitter = -1;
    // Line連携実行済みか
    private int m_IsLinkLine = -1;

    // デバッグ
    private BaseDebug m_BaseDebug = new BaseDebug();

    // WebViewのURL
    private string url = string.Empty;

    #endregion //　フィールド：値

    #region フィールド：参照

    // ゲームスタート
    [SerializeField] private GameStartCtrl m_GameStartCtrl = null;
    // ゲームスタートボタン
    [SerializeField] private GameStartButtonCtrl m_GameStartButtonCtrl = null;

    // キャッシュクリアの警告
    [SerializeField] private Text m_CacheClearWarning = null;

    /// <summary>
    /// These layout references are assigned in the Inspector; Space and Header only change how the
    /// Inspector draws the fields and have no effect at runtime.
    /// </summary>
    [Space(5f)]
    [Header("IPhoneX対応用")]
    [SerializeField] private RectTransform m_FullbackTransform = null;
    [SerializeField] private RectTransform m_BackTransform = null;
    [SerializeField] private RectTransform m_FlushTransform = null;

    [Space(5f)]
    [Header("セーフエリア対応用")]
    [SerializeField] private RectTransform m_NoRideOnSafeAreaParent = null;

    #endregion // フィールド：参照


    #region MonoBehaviour

    /// <summary>
    /// Runs before Start, so the pool setup and the push setting are ready before the first Update
    /// frame; the push preference reads as Merge_PushList.ON when the key was never saved, and the
    /// ACCEPT_PUSH_NOTIFICATION states compare against that same ON value.
    /// </summary>
    private void Awake()
    {
        // 共通パラメータの生成
        SA.poolDictionaryCtrl.Init();

        // デバッグ有効化
        m_BaseDebug.on = true;

        // プッシュ通知設定の読み込み
        m_PushSetting = PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", (int)Merge_PushList.ON);
    }

    /// <summary>
    /// スタート(1回目)
    /// </summary>
    private void Start()
    {
        //初期化開始
        m_IsRetryLogin = false;

        // Setting START makes the first Update frame run the START case; m_IsRetryLogin is cleared
        // first because GAME_START_BUTTON_OPEN_LOOP branches on it to skip the click wait.
        ModeChange(MODE.START);

        // 起動ログ
        SA.m_HadoopLogManager.Add("GAME_START_START");

        // OnSceneChanged then runs on every active-scene change, including the switch away from
        // this scene after FINISH, which is where the Google-link device check is made.
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    /// <summary>
    /// アプリケーションを終了
    /// </summary>
    private void OnApplicationQuit()
    {
        // Only writes a log line; no mode or saved setting is touched on quit.
        this.m_BaseDebug.Log("アプリケーション強制終了");
    }

    /// <summary>
    /// モードチェンジ
    /// </summary>
    public void ModeChange(MODE mode)
    {
        // モード変更
        this.m_Mode = mode;

        // SQマネージャの更新モード設定
        if (SA.m_SQManager != null)
        {
            // The mode is passed as its enum identifier text, so MODE.CLICK_LOOP is sent as
            // "CLICK_LOOP"; the null check lets ModeChange work even when the manager is not
            // present.
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    private void OpenErrorDialog()
    {
        // A dialog opens only when no server type is defined; the caller in SAKASHO_INITIALIZED
        // moves on to sound loading in the same frame either way, so startup continues behind the
        // dialog.
        if (SVO.server_define_type == ServerDefineType.None)
        {
            // The single active button here just closes the dialog and changes no mode.
            SA.m_CommonDialogCtrl.OpenRq(
                                     11,
                                     internal_text_mast_Proxy.Get_string("ERROR_APPLICATION_TITLE"),
                                     internal_text_mast_Proxy.Get_string("NOT_DEFINED_SERVER_TYPE"),
                                     false,
                                     string.Empty,
                                     () => { },
                                     true,
                                     internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
                                     () => {
                                            SA.m_CommonDialogCtrl.CloseRq();
                                     },
                                     false,
                                     string.Empty,
                                     () => { },
                                     false,
                                     true
                                    );
        }
    }

    /// <summary>
    /// キャッシュクリアの警告メッセージ表示
    /// </summary>
    public void SetCacheClearWarningMessage()
    {
        // Returns early when the Inspector field is unassigned, so callers need no null check of
        // their own.
        if (m_CacheClearWarning == null)
        {
            return;
        }

        // Shows the warning, sets its text, then hands its transform to the dialog controller
        // through AddDialogObject; FINISH reparents it back under this object before the scene
        // changes.
        m_CacheClearWarning.gameObject.SetActive(true);
        m_CacheClearWarning.text = internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_MESSAGE2");
        SA.m_CommonDialogCtrl.AddDialogObject(m_CacheClearWarning.transform);
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // Each case runs once per frame. A LOOP that polls treats status -1 as still pending, 1 as
        // failure and any other value as success; a LOOP with an empty body waits for a callback
        // from the async call started in its INIT to perform the next ModeChange.
        switch (m_Mode)
        {
            case MODE.START:
                m_BaseDebug.Log("開始");

                // SetDefault runs before m_FPS is read two lines below, so the frame-rate target
                // is taken after that call.
                SVO.SetDefault();
                SVO.m_CodeDigest_SecureLib = "ignore";
                Application.targetFrameRate = SVO.m_FPS;
                // Voice-category sounds are unloaded here, before LOAD_INIT plays and loads the
                // title voices.
                SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

                // All three header parts are hidden while the title screen is up.
                SA.m_HeaderCtrl.SetActiveUiObject(false);
                SA.m_HeaderCtrl.SetActiveBgObject(false);
				SA.m_HeaderCtrl.SetActiveCommonObject(false);

                // Reads the saved SNS mission flags into m_IsLinkTwitter and m_IsLinkLine; each
                // reads 0 when never saved, and the SNS states skip the mission check only when
                // both equal 1.
                LoadSNSLinkStatus();
                ModeChange(MODE.SAKASHO_INITIALIZED);

                break;

            case MODE.SAKASHO_INITIALIZED:
                // Stays in this case, one frame at a time, until ChangeSakashoInitialized returns
                // true; only then does startup continue.
                if (!OutGameUtility.ChangeSakashoInitialized()) { break; }

                // エラーダイアログ
                OpenErrorDialog();

                ModeChange(MODE.LOAD_INTERNAL_SOUND_INIT);
                break;

            case MODE.LOAD_INTERNAL_SOUND_INIT:
                // 内部サウンドロード開始
                SA.m_SoundManagerCtrl.LoadCommonSoundAsync();

                // The LOOP case polls m_IsLoading, so the static-data request starts only after
                // the common sounds finish loading.
                ModeChange(MODE.LOAD_INTERNAL_SOUND_LOOP);
                break;

            case MODE.LOAD_INTERNAL_SOUND_LOOP:
                // 内部サウンドロード完了待ち
                if (SA.m_SoundManagerCtrl.m_IsLoading) { break; }

                ModeChange(MODE.FIRST_GET_STATIC_DATA_API_INIT);
                break;

            case MODE.FIRST_GET_STATIC_DATA_API_INIT:
                // 静的データ取得 API 通信開始
                m_IsFailedGetStaticData = false;
                m_BaseDebug.Log("静的データ取得");
                // m_RecoverMode holds FIRST_GET_STATIC_DATA_API_INIT from here, and no later state
                // changes it before BEFORE_CALL_APIS_INIT, so it is still the retry target if the
                // Google session call fails.
                m_RecoverMode = m_Mode;
                CommonProxy.GetStaticData();

                ModeChange(MODE.FIRST_GET_STATIC_DATA_API_LOOP);
                break;

            case MODE.FIRST_GET_STATIC_DATA_API_LOOP:
                // 静的データ取得 API 通信も完了待ち
                if (CommonProxy.m_GetStaticData.GetStatusCode() == -1) { break; }

                // A failure here does not stop startup; it is only remembered, and
                // GET_STATIC_DATA_API_INIT repeats the request after the screen opens, where a
                // second failure goes to HandleError.
                if (CommonProxy.m_GetStaticData.GetStatusCode() == 1)
                {
                    m_IsFailedGetStaticData = true;
                }

                //守護機能
                OutGameUtility.SecureCheck(OutGameUtility.SecureCheckScene.TITLE, false);
                // The secure check above runs on both success and failure, then loading starts.
                ModeChange(MODE.LOAD_INIT);
                break;

            case MODE.GPGS_SYSTEM_INIT:
                KGpgsUtil.ActivateGpgs();

                // Either signs in now or only shows the sign-in button; both paths reach
                // GPGS_SYSTEM_FINISH, which moves to LOAD_INIT.
                if(!KGpgsUtil.IsAutologinSkip())
                {
                    ModeChange(MODE.GPGS_LOGIN_START);
                }
                else 
                {
                    ModeChange(MODE.GPGS_LOGIN_BTN_ON);
                }
                break;

            case MODE.GPGS_SYSTEM_FINISH:
                ModeChange(MODE.LOAD_INIT);
                break;

            case MODE.GPGS_LOGIN_START:
                // The start buttons are hidden and the sign-in button disabled while signing in.
                m_GameStartButtonCtrl.gameObject.SetActive(false);
                m_GameStartButtonCtrl.SetEnableGpgsButton(false);
                // When SignInGpgs returns false the mode stays GPGS_LOGIN_START, so the sign-in
                // call is made again on the next frame.
                if (KGpgsUtil.SignInGpgs())
                {
                    ModeChange(MODE.GPGS_LOGIN_LOOP);
                }

                break;

            case MODE.GPGS_LOGIN_LOOP:
                // Waits while IsBusy is true; the authentication result then picks whether the
                // sign-in button stays available.
                if (!KGpgsUtil.IsBusy())
                {
                    if (KGpgsUtil.IsAuthenticated())
                    {
                        ModeChange(MODE.GPGS_LOGIN_BTN_OFF);
                    }
                    else
                    {
                        ModeChange(MODE.GPGS_LOGIN_BTN_ON);
                    }
                }
                break;

            case MODE.GPGS_LOGIN_BTN_ON:
                m_GameStartButtonCtrl.SetEnableGpgsButton(true);
                // The installed callback restarts sign-in only while CLICK_LOOP is active, so taps
                // during loading, API calls or dialogs are ignored.
                m_GameStartButtonCtrl.SetCallbackGpgsButton(() =>
                {
                    if(m_Mode != MODE.CLICK_LOOP)
					{
						return;
					}
                    ModeChange(MODE.GPGS_LOGIN_START);
                });

                ModeChange(MODE.GPGS_SYSTEM_FINISH);
                break;

            case MODE.GPGS_LOGIN_BTN_OFF:
                m_GameStartButtonCtrl.SetEnableGpgsButton(false);
                // Passing null removes the sign-in callback once the player is authenticated.
                m_GameStartButtonCtrl.SetCallbackGpgsButton(null);
                ModeChange(MODE.GPGS_SYSTEM_FINISH);
                break;

            case MODE.LOAD_INIT:
                m_BaseDebug.Log("ロード開始");

                // Random.Range with int bounds excludes the upper bound, so with three titles the
                // index is 0, 1 or 2; the same index picks from voice_gameStarts, which therefore
                // needs at least as many entries as voice_titles.
                int int_result = UnityEngine.Random.Range(0, OutGameConst.voice_titles.Length);

                m_LogoVoiceKey        = OutGameConst.voice_titles[int_result];
                m_GameStartVoiceKey = OutGameConst.voice_gameStarts[int_result];

                // ゲームスタートの初期化
                m_GameStartCtrl.Init(
                    () =>
                    {
                        // ロゴの音声再生
                        SA.m_SoundManagerCtrl.PlayVoice(m_LogoVoiceKey, 1f, 1f);
                    }
                );

                // キャラクター画像のロード
                m_GameStartCtrl.LoadCharaImage((bool isSuccess) =>
                {
                    // On a successful character-image load the random keys are replaced with fixed
                    // keys, and the voice bank for the loaded character id is loaded under
                    // VOICE_KEY_NAME, with the ACB and AWB file names formatted from that id;
                    // LOAD_LOOP waits for this load.
                    if (isSuccess)
                    {
                        // 音声キーを再設定する
                        m_LogoVoiceKey = "v0002";
                        m_GameStartVoiceKey = "v0001";

                        // 开始画面的语音
                        SA.m_SoundManagerCtrl.LoadAsync(
                              Adx2Const.CATEGORY.VOICE
                            , VOICE_KEY_NAME
                            , string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, m_GameStartCtrl.GetLoadedCharaId())
                            , string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, m_GameStartCtrl.GetLoadedCharaId())
                            , false
                            , null
                        );
                    }
                }
                );

                // UIの初期化
                m_GameStartButtonCtrl.Init();
                // The inquiry badge starts at 0 and the start button starts enabled;
                // BAN_USER_CHECK_INIT may disable it later.
                m_GameStartButtonCtrl.SetInquiryCount(0);
                m_GameStartButtonCtrl.SetEnableStartButton(true);
                // This and the following button callbacks return early unless m_Mode is
                // CLICK_LOOP, so they act only while the screen is waiting for input.
                m_GameStartButtonCtrl.SetCallbackDeleteResourcesButton(() =>
                {
                    if (m_Mode != MODE.CLICK_LOOP)
                    {
                        return;
                    }

                    ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_INIT);
                });
                m_GameStartButtonCtrl.SetCallbackTakeOverButton(() =>
                {
                    if (m_Mode != MODE.CLICK_LOOP)
                    {
                        return;
                    }

                    // Loads the takeover scene; on login success the flow re-reads user data, and
                    // on a deviated id it shows the takeover dialog only while the shared retry
                    // count is below TAKEOVER_RETRY_MAX_COUNT (3), so after a third failure the
                    // callback does nothing.
                    LoadTakeover(
                        () => {
                            ModeChange(MODE.GET_USER_DATA_API_INIT);
                        },
                        () => {
                            if (SVO.m_DeviatedIdRetryCount < TAKEOVER_RETRY_MAX_COUNT)
                            {
                                ModeChange(MODE.TAKEOVER_DEVIATED_ID_DIALOG_INIT);
                            }
                        }
                    );

                });
                m_GameStartButtonCtrl.SetCallbackInquiryButton(() =>
                {
                    if (m_Mode != MODE.CLICK_LOOP)
                    {
                        return;
                    }
                    OnInformation();
                });
                m_GameStartButtonCtrl.SetCallbackNewsButton(() =>
                {
                    if (m_Mode != MODE.CLICK_LOOP)
                    {
                        return;
                    }

                    ModeChange(MODE.NEWS_INIT);
                });
                m_GameStartButtonCtrl.SetCallbackScreenButton(() =>
                {
                    // The maintenance test comes before the CLICK_LOOP gate, so a tap while
                    // maintenance is flagged restarts from GET_STATIC_DATA_API_INIT with
                    // m_IsRetryLogin set, and GAME_START_BUTTON_OPEN_LOOP then goes straight to
                    // CHECK_SIGNATURE_INIT without waiting for a second tap.
                    if (m_IsMaintenance == true)
                    {
                        m_IsRetryLogin = true;
                        m_IsMaintenance = false;
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);
                        ModeChange(MODE.GET_STATIC_DATA_API_INIT);
                        return;
                    }

                    if (m_Mode != MODE.CLICK_LOOP)
                    {
                        return;
                    }

                    // A nonzero saved deviated-id flag sends the tap to the takeover dialog
                    // instead of starting the game; TAKEOVER_ACTIVATE_DEVICE_API_LOOP writes
                    // Merge_TakeOver.OFF to this key after a successful activation.
                    if (PlayerPrefs.GetInt(OutGameConst.key_TakeoverDeviatedId, 0) != 0)
                    {
                        ModeChange(MODE.TAKEOVER_DEVIATED_ID_DIALOG_INIT);
                    }
                    else
                    {
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);
                        // The game-start voice chosen in LOAD_INIT plays with the decide sound
                        // before the signature check.
                        SA.m_SoundManagerCtrl.PlayVoice(m_GameStartVoiceKey, 1f, 1f);
                        ModeChange(MODE.CHECK_SIGNATURE_INIT);
                    }
                });

                // ゲームスタート操作無効化
                m_GameStartButtonCtrl.gameObject.SetActive(false);

                // The start buttons stay hidden until GAME_START_BUTTON_OPEN_INIT shows them after
                // sign-in.
                ModeChange(MODE.LOAD_LOOP);
                break;

            // Waits for the character image, then for the voice load only when a character id was
            // loaded; moving the button controller to the sibling index just after m_GameStartCtrl
            // draws the buttons over the start screen, and BGM starts only after both waits.
            case MODE.LOAD_LOOP:
                // ゲームスタートのロード完了待ち
                if (!m_GameStartCtrl.IsLoadedChara()) { break; }

                // 音声のロード完了待ち
                if (!StringExtension.IsNullOrNullStringOrEmpty(m_GameStartCtrl.GetLoadedCharaId()) && SA.m_SoundManagerCtrl.m_IsLoading) { break; }

                // 画面の描き順を調整
                m_GameStartButtonCtrl.transform.SetSiblingIndex(m_GameStartCtrl.transform.GetSiblingIndex() + 1);

                // BGMを再生
                SA.m_SoundManagerCtrl.PlayBGMForce(BGM_NAME, 1f);

                ModeChange(MODE.GAME_START_OPEN_INIT);
                break;

            case MODE.GAME_START_OPEN_INIT:
                m_BaseDebug.Log("スタート画面オープン");

                // Reset to -1 so no value from an earlier pass remains before the player-status
                // response sets it again.
                m_PlayerStatus = -1;

                // ロード画面を閉じる
                SA.m_ChangeViewLoadingCtrl.CloseRq();
                // The loading view close and the start screen open are requested together; the
                // LOOP case waits for both.
                m_GameStartCtrl.OpenRq();

                ModeChange(MODE.GAME_START_OPEN_LOOP);
                break;

            // Three waits in order: the start screen is open, the loading view is fully closed,
            // and no voice (such as the logo voice) is playing; only then does the API sequence
            // begin.
            case MODE.GAME_START_OPEN_LOOP:

                // ゲームスタート開始待ち
                if (!m_GameStartCtrl.IsOpen()) { break; }

                // ロード画面の完全終了待ち
                if (!SA.m_ChangeViewLoadingCtrl.IsClose()) { break; }

                // 再生中の音声が終わるの待ち
                if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice()) { break; }

                // コミック表示OFF
                SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = false;

                ModeChange(MODE.BEFORE_CALL_APIS_INIT);
                break;

            case MODE.BEFORE_CALL_APIS_INIT:
                // A Google login goes to the Google session first and skips
                // GET_STATIC_DATA_API_INIT, including the repeat of a failed first static-data
                // fetch; other logins start with static data. Both paths meet at
                // SAKASHO_GET_PLAYER_STATUS_INIT.
                if (SA.m_GoogleLoginFlag.Flag)
                {
                    ModeChange(MODE.GOOGLE_CREATE_SESSION_INIT);
                }
                else
                {
                    ModeChange(MODE.GET_STATIC_DATA_API_INIT);
                }
                break;

            case MODE.BEFORE_CALL_APIS_LOOP:
                break;

            case MODE.GET_STATIC_DATA_API_INIT:
                // 静的データ取得 API 通信開始
                SA.m_APILoadingCtrl.OpenRq();
                // When the first fetch in FIRST_GET_STATIC_DATA_API_LOOP succeeded, the request is
                // not sent again and the flow goes straight to player status.
                if (!m_IsFailedGetStaticData)
                {
                    ModeChange(MODE.SAKASHO_GET_PLAYER_STATUS_INIT);
                    break;
                }
                else
                {
                    m_BaseDebug.Log("静的データ取得");
                    // Recording this INIT state means a retried error sends the request again, and
                    // m_IsFailedGetStaticData stays true so this branch is taken on the retry.
                    m_RecoverMode = m_Mode;
                    CommonProxy.GetStaticData();

                    ModeChange(MODE.GET_STATIC_DATA_API_LOOP);
                }
                break;

            case MODE.GET_STATIC_DATA_API_LOOP:
                // 静的データ取得 API 通信完了待ち
                if (CommonProxy.m_GetStaticData.GetStatusCode() == -1) { break; }

                // 静的データ取得 API 通信失敗時
                if (CommonProxy.m_GetStaticData.GetStatusCode() == 1)
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    // HandleError shows the API error dialog; a COMMON error type returns to
                    // GET_STATIC_DATA_API_INIT, stored in m_RecoverMode above.
                    HandleError(CommonProxy.m_GetStaticData.GetErrorCode());
                    break;
                }

                ModeChange(MODE.SAKASHO_GET_PLAYER_STATUS_INIT);
                break;

            case MODE.SAKASHO_GET_PLAYER_STATUS_INIT:
                // A Google login goes through the Google session first. GOOGLE_CREATE_SESSION_LOOP
                // comes back here on success with itself as m_RecoverMode, so this branch is
                // skipped on that second visit and the two states do not loop.
                if (SA.m_GoogleLoginFlag.Flag && m_RecoverMode != MODE.GOOGLE_CREATE_SESSION_LOOP)
                {
                    ModeChange(MODE.GOOGLE_CREATE_SESSION_INIT);
                    break;
                }

                var Recover = this.m_Mode;
                // From here an error retry re-reads the UUID and salt and asks again; this also
                // replaces GOOGLE_CREATE_SESSION_LOOP, so a retry after a Google login passes
                // through the Google session call again.
                m_RecoverMode = Recover;

                OutGameUtility.LoadUUIDAndSalt();

                m_BaseDebug.Log("プレイヤーデータ取得");
                m_BaseDebug.Log("prefs uuid : " + SVO.uuid);
                // Only whether the salt is empty is logged; its value is masked.
                m_BaseDebug.Log("prefs salt : " + (string.IsNullOrEmpty(SVO.salt) ? "empty" : "****"));
                SA.m_APILoadingCtrl.OpenRq();
                SakashoAPIProxy.GetPlayerStatus_Call((Dictionary<string, object> response_GetPLayerStatus) =>
                {
                    // A response that arrives after the mode moved on, for example after an error
                    // dialog parked it, is dropped.
                    if (m_Mode != MODE.SAKASHO_GET_PLAYER_STATUS_LOOP)
                    { // 処理抜け
                        return;
                    }

                    // The previous user id is kept before being overwritten, so the device-change
                    // message shows the id this device had.
                    int player_id = SVO.user_id;
                    m_PlayerStatus = DictionaryUtil.GetInt(response_GetPLayerStatus, "is_created");
                    SVO.user_id = DictionaryUtil.GetInt(response_GetPLayerStatus, "player_id");

                    m_BaseDebug.Log("created status( 0 = not yet, 1 = done, 2 = model changed ) : " + m_PlayerStatus);
                    m_BaseDebug.Log("created player id : " + SVO.user_id);

                    // is_created picks the branch: 0 creates a player, 1 fetches a linkage token,
                    // and any other value, 2 by the log text above, opens a dialog whose close
                    // button deletes the saved prefs and ends at ERROR_FINISH.
                    if (m_PlayerStatus == 0)
                    { // プレーヤー作成
                        m_BaseDebug.Log("プレイヤー未作成");
                        this.ModeChange(MODE.SAKASHO_CREATE_PLAYER_INIT);
                    }
                    else if (m_PlayerStatus == 1)
                    { // トークン発行
                        m_BaseDebug.Log("ユーザートークン発行");
                        this.ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
                    }
                    else
                    { // 機種変更登録中
                        m_BaseDebug.Log("機種変更登録中");
                        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                            a_Title: internal_text_mast_Proxy.Get_string("PLAYER_STAUS_TAKEOVER_TITLE"),
                            a_Message: string.Format(internal_text_mast_Proxy.Get_string("PLAYER_STAUS_TAKEOVER_NOTE"), player_id),
                            a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
                            a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
                            {
                                SA.m_CommonDialogCtrl.CloseRq();
                                OutGameUtility.DeletePlayerPrefs();
                                this.ModeChange(MODE.ERROR_FINISH);
                            },
                            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);
                    }
                }, (SakashoError error_GetPLayerStatus) =>
                {
                    // The loading view is closed before HandleError, which retries from this state
                    // on a COMMON error.
                    m_BaseDebug.LogError("Player status get failed.");
                    SA.m_APILoadingCtrl.CloseRq();
                    this.HandleError(error_GetPLayerStatus.ErrorCode);
                });

                // The LOOP case does nothing; the callbacks above move the flow on, and the
                // success callback's mode check expects exactly this value.
                this.ModeChange(MODE.SAKASHO_GET_PLAYER_STATUS_LOOP);
                break;

            case MODE.SAKASHO_GET_PLAYER_STATUS_LOOP:
                break;

            case MODE.SAKASHO_CREATE_PLAYER_INIT:
                m_BaseDebug.Log("Sakasho新規ユーザー作成");
                // A retry after a failed create comes back here and sends CreatePlayer again.
                m_RecoverMode = m_Mode;
                SA.m_APILoadingCtrl.OpenRq();
                SakashoAPIProxy.CreatePlayer_Call((Dictionary<string, object> response_CreatePlayer) =>
                {
                    if (m_Mode != MODE.SAKASHO_CREATE_PLAYER_LOOP)
                    { // 処理抜け
                        return;
                    }
                    m_BaseDebug.Log("created player id :" + response_CreatePlayer["player_id"]);
                    SVO.user_id = DictionaryUtil.GetInt(response_CreatePlayer, "player_id");
                    ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
                }, (SakashoError error_CreatePlayer) =>
                {
					// A 409 response is treated as success and the flow continues to the linkage
					// token, without updating SVO.user_id, which keeps the player_id from the
					// status response.
					if(error_CreatePlayer.ResponseCode == 409) // ユーザ作成時点で、gameLinkageユーザは作成済み。
					{
						ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
					}
					else // gameLinkageユーザが作っていない場合。
					{
						SA.m_APILoadingCtrl.CloseRq();
						HandleError(error_CreatePlayer.ErrorCode);
					}
                }, null, true);
                ModeChange(MODE.SAKASHO_CREATE_PLAYER_LOOP);
                break;

            case MODE.SAKASHO_CREATE_PLAYER_LOOP:
                break;

            case MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT:
                m_BaseDebug.Log("サーバー通信用トークン取得");
                // Both the main path and the expired-token path in CREATE_UUID_LOOP come here, and
                // a retried error repeats the token fetch.
                m_RecoverMode = m_Mode;
                SakashoAPIProxy.GetLinkagePlayerToken_Call((Dictionary<string, object> response_GetLinkageToken) =>
                {
                    if (m_Mode != MODE.SAKASHO_GET_LINKAGE_TOKEN_LOOP)
                    { // 処理抜け
                        return;
                    }
                    // The token is stored, then SetSakashoPlayerToken writes it to a PlayerPrefs
                    // key that depends on the server type.
                    SVO.sakasho_player_token = DictionaryUtil.GetString(response_GetLinkageToken, "sakasho_player_game_linkage_token");
                    m_BaseDebug.Log("sakasho_user_token :" + (string.IsNullOrEmpty(SVO.sakasho_player_token) ? "empty" : "****"));
                    SetSakashoPlayerToken();
                    // An empty stored uuid means a new one is created; otherwise a session is
                    // created with the existing one. The CREATE_UUID path goes straight to user
                    // data and skips CREATE_SESSION and UPDATE_SAKASHO_TOKEN.
                    if (string.IsNullOrEmpty(SVO.uuid))
                    {
                        ModeChange(MODE.CREATE_UUID_INIT);
                    }
                    else
                    {
                        ModeChange(MODE.CREATE_SESSION_INIT);
                    }
                }, (SakashoError error_GetLinkageToken) =>
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    HandleError(error_GetLinkageToken.ErrorCode);
                });
                ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_LOOP);
                break;

            case MODE.SAKASHO_GET_LINKAGE_TOKEN_LOOP:
                break;

            case MODE.CREATE_UUID_INIT:
                m_BaseDebug.Log("新規UUID作成");
                m_RecoverMode = m_Mode;
                // The request runs through AuthProxy.m_CreateUUID, which the LOOP case polls.
                AuthProxy.CreateUUID_Call();
                ModeChange(MODE.CREATE_UUID_LOOP);
                break;

            case MODE.CREATE_UUID_LOOP:
                // The error code is read before the pending check, but it is used only when the
                // status is 1.
                var errorCode = AuthProxy.m_CreateUUID.GetErrorCode();
                // UUID作成 API 通信完了待ち
                if (AuthProxy.m_CreateUUID.GetStatusCode() == -1) { break; }

                if (AuthProxy.m_CreateUUID.GetStatusCode() == 1)
                { // 通信エラー
                    // An expired linkage token goes back to SAKASHO_GET_LINKAGE_TOKEN_INIT without
                    // an error dialog, and that state picks CREATE_UUID_INIT again while SVO.uuid
                    // is empty.
                    if (errorCode == "errors.sakashoplayertoken.expired")
                    { //トークン期限切れ
                        this.ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
                    }
                    else
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        HandleError(errorCode);
                    }
                    break;
                }

                ModeChange(MODE.GET_USER_DATA_API_INIT);
                break;

            case MODE.CREATE_SESSION_INIT:
                m_BaseDebug.Log("セッション発行");
                m_RecoverMode = m_Mode;
                AuthProxy.CreateSession_Call();
                ModeChange(MODE.CREATE_SESSION_LOOP);
                break;

            case MODE.CREATE_SESSION_LOOP:
                // セッション発行 API 通信完了待ち
                if (AuthProxy.m_CreateSession.GetStatusCode() == -1) { break; }

                if (AuthProxy.m_CreateSession.GetStatusCode() == 1)
                { // 通信エラー
                    m_BaseDebug.Log("CREATE_SESSION_LOOP ERROR");
                    SA.m_APILoadingCtrl.CloseRq();

                    // A retry returns to CREATE_SESSION_INIT, stored in m_RecoverMode.
                    HandleError(AuthProxy.m_CreateSession.GetErrorCode());
                    break;
                }

                // After a session is created the linkage token is registered next.
                ModeChange(MODE.UPDATE_SAKASHO_TOKEN_INIT);
                break;

            case MODE.GOOGLE_CREATE_SESSION_INIT:
                // This INIT does not set m_RecoverMode, so a failure below retries whatever state
                // set it last; when reached from BEFORE_CALL_APIS_INIT that is
                // FIRST_GET_STATIC_DATA_API_INIT.
                GoogleProxy.Google_CreateSession_Call();
                ModeChange(MODE.GOOGLE_CREATE_SESSION_LOOP);
                break;

            case MODE.GOOGLE_CREATE_SESSION_LOOP:
                if (GoogleProxy.m_Google_CreateSession.GetStatusCode() == -1) { break; }

                if (GoogleProxy.m_Google_CreateSession.GetStatusCode() == 1)
                { // 通信エラー
                    // The error dialog opens without a loading-view close on this path.
                    HandleError(GoogleProxy.m_Google_CreateSession.GetErrorCode());
                    break;
                }
                else
                {
                    m_RecoverMode = m_Mode;
                    ModeChange(MODE.SAKASHO_GET_PLAYER_STATUS_INIT);
                    break;
                }

            case MODE.UPDATE_SAKASHO_TOKEN_INIT:
                m_BaseDebug.Log("Sakashoユーザートークン登録");
                m_RecoverMode = m_Mode;
                AuthProxy.UpdateSakashoToken_Call();
                ModeChange(MODE.UPDATE_SAKASHO_TOKEN_LOOP);
                break;

            case MODE.UPDATE_SAKASHO_TOKEN_LOOP:
                // Polls AuthProxy.m_UpdateSakashoToken the same way as the other LOOP cases.
                if (AuthProxy.m_UpdateSakashoToken.GetStatusCode() == -1) { break; }

                // トークン登録 API 通信失敗時
                if (AuthProxy.m_UpdateSakashoToken.GetStatusCode() == 1)
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    HandleError(AuthProxy.m_UpdateSakashoToken.GetErrorCode());
                }
                else if (PlayerPrefs.GetInt(OutGameConst.key_TakeoverDeviatedId, 0) != 0 
                    && SVO.m_DeviatedIdRetryCount < TAKEOVER_RETRY_MAX_COUNT)
                {
                    // After a successful token registration, a pending takeover with fewer than 3
                    // recorded retries shows the takeover dialog; once SVO.m_DeviatedIdRetryCount
                    // reaches 3, the flow goes on to user data instead.
                    ModeChange(MODE.TAKEOVER_DEVIATED_ID_DIALOG_INIT);
                }
                else
                {
                    ModeChange(MODE.GET_USER_DATA_API_INIT);
                    break;
                }

                break;

            case MODE.GET_USER_DATA_API_INIT:
                m_BaseDebug.Log("ユーザ基本情報取得");
                m_RecoverMode = m_Mode;
                // The request runs through MemberProxy.m_GetUserData, which the LOOP case polls.
                MemberProxy.GetUserData();
                ModeChange(MODE.GET_USER_DATA_API_LOOP);
                break;

            case MODE.GET_USER_DATA_API_LOOP:
                if (MemberProxy.m_GetUserData.GetStatusCode() == -1) { break; }

                // The loading view is closed as soon as the call finishes, on both failure and
                // success.
                SA.m_APILoadingCtrl.CloseRq();

                // ユーザ基本情報取得 API 通信失敗時
                if (MemberProxy.m_GetUserData.GetStatusCode() == 1)
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    HandleError(MemberProxy.m_GetUserData.GetErrorCode());
                }
                else
                { // 通信成功時
                    // The user id is written and saved at once, so the local copy exists even if a
                    // later step fails.
                    PlayerPrefsEx.SetString(OutGameConst.keySaveUserId, SVO.user_data.user_uqid); //バックアップ用にuserIdを保存
                    PlayerPrefsEx.Save();

					m_GameStartCtrl.UpdateUserIdAndVersion();

					// LOAD_USERDATA_TO_SAKASHO_INIT and GET_INQUIRY_COUNT_API_INIT each only pass
					// the mode on, so a success reaches BAN_USER_CHECK_INIT after two pass-through
					// frames.
					ModeChange(MODE.LOAD_USERDATA_TO_SAKASHO_INIT);
                }

                break;

            case MODE.LOAD_USERDATA_TO_SAKASHO_INIT:
                ModeChange(MODE.GET_INQUIRY_COUNT_API_INIT);

                break;

            case MODE.LOAD_USERDATA_TO_SAKASHO_LOOP:
                break;

            case MODE.GET_INQUIRY_COUNT_API_INIT:
                ModeChange(MODE.BAN_USER_CHECK_INIT);
                break;

            case MODE.GET_INQUIRY_COUNT_API_LOOP:
                break;

            case MODE.ACCEPT_PUSH_NOTIFICATION_IOS_SET:
                // The iOS push setup call is made only when the setting is ON;
                // ACCEPT_PUSH_NOTIFICATION_INIT follows either way.
                if(m_PushSetting == (int)Merge_PushList.ON) 
                {    
                    SakashoAPIProxy.IOSPushNotification_Set();
                }
                ModeChange(MODE.ACCEPT_PUSH_NOTIFICATION_INIT);
                break;

            case MODE.ACCEPT_PUSH_NOTIFICATION_INIT:
                m_BaseDebug.Log("プッシュ通知設定");

                // プッシュ通知設定がONなら通知発行する
                if(m_PushSetting == (int)Merge_PushList.ON) 
                {
					// With push ON, success saves ON and goes to the ban check; failure saves OFF,
					// and DEVICE_TOKEN_NOT_READY still continues to the ban check without a dialog
					// while any other code goes to HandleError.
					SakashoAPIProxy.GetAcceptPushNotifications_Call(
					(Dictionary<string, object> response_Success) =>
					{
						if (m_Mode != MODE.ACCEPT_PUSH_NOTIFICATION_LOOP)
						{ // 処理抜け
							return;
						}

						// 端末・ユーザー共に正常にプッシュ通知した際のみ保存
						PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", (int)Merge_PushList.ON);

						SA.m_APILoadingCtrl.CloseRq();

						ModeChange(MODE.BAN_USER_CHECK_INIT);
					},
					(SakashoError response_Error) =>
					{
						// ユーザーが設定を許可しても端末がエラーを吐けばオフで保存
						PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", (int)Merge_PushList.OFF);

						if(response_Error.ErrorCode == "DEVICE_TOKEN_NOT_READY") // デバイストークン未設定
						{
						    m_BaseDebug.LogWarning("端末は通知許可していません");

						    // エラー表示は無しでスタート画面へ遷移
						    ModeChange(MODE.BAN_USER_CHECK_INIT);
						}
						else // 通信耐性ないか端末関連のエラー
						{
						    HandleError(response_Error.ErrorCode);
						}
						SA.m_APILoadingCtrl.CloseRq();
					});
					// The LOOP case is empty; the success callback checks for this value before
					// acting.
					ModeChange(MODE.ACCEPT_PUSH_NOTIFICATION_LOOP);
				}
				else 
				{
					// With push OFF no request is made and the ban check follows in the next
					// frame.
					SA.m_APILoadingCtrl.CloseRq();
					ModeChange(MODE.BAN_USER_CHECK_INIT);
				}

                break;

            case MODE.ACCEPT_PUSH_NOTIFICATION_LOOP:
                break;

            case MODE.BAN_USER_CHECK_INIT:
                m_IsBan = false;

                // A non-null accountBanVo sets m_IsBan; the start button is disabled only when
                // IsCannotPlay is true, so a ban that still allows play keeps the button on but
                // the warning is still shown later.
                if (SVO.user_data.accountBanVo != null)
                {
                    m_IsBan = true;

                    m_GameStartButtonCtrl.SetEnableStartButton(!this.IsCannotPlayGameWithAccountBan());
                }

                this.ModeChange(MODE.BAN_USER_CHECK_LOOP);
                break;

            case MODE.BAN_USER_CHECK_LOOP:

                // The next frame opens the start buttons.
                this.ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
                break;

            case MODE.GET_SAKASHO_ASSET_BASE_URL_INIT:
                SakashoAPIProxy.GetSakashoAssetURL(
                (Dictionary<string, object> response) =>
                    {
                        // base_url is stored first; then both saved SNS flags equal to 1 skip the
                        // mission check, while any other value, such as 0 from LoadSNSLinkStatus
                        // or the initial -1, goes to GET_SNS_MISSION_STATUS_INIT.
                        SVO.m_SakashoAssetBaseUrl = DictionaryUtil.GetString(response, "base_url");
                        m_BaseDebug.Log("Base_URL:" + SVO.m_SakashoAssetBaseUrl);

                        if(m_IsLinkTwitter == 1 && m_IsLinkLine == 1)
                        {
                            ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
                        }
                        else
                        {
                            ModeChange(MODE.GET_SNS_MISSION_STATUS_INIT);
                        }
                    },
                    (error) =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        HandleError(error.ErrorCode);
                    });
                ModeChange(MODE.GET_SAKASHO_ASSET_BASE_URL_LOOP);
                break;

            case MODE.GET_SAKASHO_ASSET_BASE_URL_LOOP:
                break;

            case MODE.GET_LINE_LINK_STATUS_INIT:

                m_RecoverMode = m_Mode;
                SA.m_APILoadingCtrl.OpenRq();
                SA.m_APILoadingCtrl.OpenRq();
                SakashoAPIProxy.GetLineLinkageStatus(
                    (Dictionary<string, object> response) =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        // line_linkage is kept in m_IsLineLinkage, which
                        // CheckLineLinkStatusModeChange reads to decide whether to send the Line
                        // mission request.
                        m_IsLineLinkage = DictionaryUtil.GetBool(response, "line_linkage");

                        if(m_IsLineLinkage == true)
                        {
                            int revision = 0;
                            revision = DictionaryUtil.GetInt(response, "line_linkage_version");

                            // The warning flag is true only when line_linkage_version is 1 and a
                            // daily login API is still needed; any other version gives false.
                            bool isNotCompletedApi = 
                                revision == 1      // サーバーとの連携バージョン
                                && OutGameUtility.IsNeedDailyLoginAPI();             // デイリーログインAPIが必要

                            SVO.m_DrawLineLinkWarningDialog = isNotCompletedApi;

                            // Marks Line as the SNS to link if the mission request is sent.
                            m_LinkSNSType = LINE_LINK;
                        }

                        // 各ミッションを達成済みならミッション取得のリクエストを省く
                        if (m_IsLinkTwitter == 1 && m_IsLinkLine == 1)
                        {
                            ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
                        }
                        else
                        {
                            // Unless both missions are already marked done, their status is
                            // fetched next.
                            ModeChange(MODE.GET_SNS_MISSION_STATUS_INIT);
                        }
                    },
                    (error) =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        HandleError(error.ErrorCode);
                    });

                ModeChange(MODE.GET_LINE_LINK_STATUS_LOOP);

                break;

            case MODE.GET_LINE_LINK_STATUS_LOOP:
                break;

            case MODE.GET_SNS_MISSION_STATUS_INIT:

                m_RecoverMode = m_Mode;
                // The loading view stays open until the mission list is handled in the LOOP case.
                SA.m_APILoadingCtrl.OpenRq();
                // 初心者ミッションチェック
                AchievementProxy.EventAchievementListCall(null, null);

                ModeChange(MODE.GET_SNS_MISSION_STATUS_LOOP);
                break;

            case MODE.GET_SNS_MISSION_STATUS_LOOP:
                // Completion is read from m_callback_task_finish; the status code is checked only
                // after it is set.
                if (!AchievementProxy.EventAchievementListProxy.m_callback_task_finish)
                {
                    break;
                }

                if (AchievementProxy.EventAchievementListProxy.GetStatusCode() == 1)
                { // 通信エラー
                    SA.m_APILoadingCtrl.CloseRq();
                    HandleError(AchievementProxy.EventAchievementListProxy.GetErrorCode());
                    break;
                }

			    // 進行中のイベント達成状況の一覧を見つける
			    AchievementListVO achievementInfo = null;
				// Linear search for the first entry whose control id equals
				// BEGINNER_ACHIEVEMENT_CONTROL_ID; achievementInfo stays null when the list is
				// empty or no entry matches.
				for (int i = 0; i < SVO.event_achievement_list.Count; ++i)
				{
					if (SVO.event_achievement_list[i].event_achievement_control_id == BEGINNER_ACHIEVEMENT_CONTROL_ID)
					{
						achievementInfo = SVO.event_achievement_list[i];
						break;
					}
				}

                // 初心者ミッションが存在してない（イベント期間外）ならSNSリンクミッションのチェックをしない
                if(achievementInfo == null)
                {
                    // With no beginner entry both missions are marked done and saved as 1, so the
                    // saved flags make later mission checks stop in the states that test for both
                    // being 1.
                    m_IsLinkTwitter = 1;
                    m_IsLinkLine = 1;
                    SaveSNSLinkStatus();
                    ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
                }
                else
                {
                    // achievement_dt above 0 counts a mission as done and sets its flag to 1;
                    // otherwise its check flag is set. A mission absent from the list sets neither
                    // flag.
                    for (int i = 0; i < achievementInfo.list.Count; ++i)
                    {
                        // 連携完了段階なら連携APIのコールを省く
                        if (achievementInfo.list[i].achievement_id == TWITTER_LINK_MISSION_ID)
                        {
                            if (achievementInfo.list[i].achievement_dt > 0)
                            {
                                m_IsLinkTwitter = 1;
                            }
                            else
                            {
                                m_CheckTwitterLink = true;
                            }
                        }
                        else if (achievementInfo.list[i].achievement_id == LINE_LINK_MISSION_ID)
                        {
                            if (achievementInfo.list[i].achievement_dt > 0 )
                            {
                                m_IsLinkLine = 1;
                            }
                            else
                            {
                                m_CheckLineLink = true;
                            }
                        }
                    }

                    // Twitter is checked first; its path later calls
                    // CheckLineLinkStatusModeChange(false), so Line is handled after Twitter in
                    // both branches.
                    if (m_CheckTwitterLink == true)
                    {
                        ModeChange(MODE.TWITTER_LINK_STATUS_CHECK_INIT);
                    }
                    else
                    {
                        // Passing true saves the flags, which may have just changed to 1 in the
                        // loop above.
                        CheckLineLinkStatusModeChange(true);
                    }

                    // The loading view closes after the mode change, in the same frame; the states
                    // that follow open it again when they make a request.
                    SA.m_APILoadingCtrl.CloseRq();
                }

                break;

            case MODE.TWITTER_LINK_STATUS_CHECK_INIT:
                m_RecoverMode = m_Mode;
                SA.m_APILoadingCtrl.OpenRq();
                SakashoAPIProxy.GetTwitterLinkageStatus(
                    (Dictionary<string, object> response) =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        // A linked Twitter account sends the mission request as TWITTER_LINK;
                        // otherwise Line is considered without saving the flags.
                        bool isLinkage = DictionaryUtil.GetBool(response, "twitter_linkage");
                        if(isLinkage == true)
                        {
                            m_LinkSNSType = TWITTER_LINK;
                            ModeChange(MODE.SNS_LINK_MISSION_API_INIT);
                        }
                        else
                        {
                            CheckLineLinkStatusModeChange(false);
                        }
                    },
                    (error) =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        HandleError(error.ErrorCode);
                    });

                ModeChange(MODE.TWITTER_LINK_STATUS_CHECK_LOOP);
                break;

            case MODE.TWITTER_LINK_STATUS_CHECK_LOOP:
                break;

            case MODE.SNS_LINK_MISSION_API_INIT:
                SA.m_APILoadingCtrl.OpenRq();
                // m_LinkSNSType decides which mission the request completes and, in the LOOP case,
                // which flag is set on success.
                MemberProxy.SNSLinkCall(m_LinkSNSType);

                ModeChange(MODE.SNS_LINK_MISSION_API_LOOP);
                break;

            case MODE.SNS_LINK_MISSION_API_LOOP:

                if (!MemberProxy.m_SNSLinkProxy.m_callback_task_finish)
                {
                    break;
                }

                SA.m_APILoadingCtrl.CloseRq();
                
                if (MemberProxy.m_SNSLinkProxy.GetStatusCode() == 1)
                { // 通信エラー
                    // A failed mission request retries from SNS_LINK_MISSION_API_INIT, except
                    // errors.snslink.invalid, whose retry goes straight to opening the start
                    // buttons.
                    m_RecoverMode = MODE.SNS_LINK_MISSION_API_INIT;

                    if(MemberProxy.m_SNSLinkProxy.GetErrorCode() == "errors.snslink.invalid")
                    {
                        m_RecoverMode = MODE.GAME_START_BUTTON_OPEN_INIT;
                    }

                    HandleError(MemberProxy.m_SNSLinkProxy.GetErrorCode());
                }
                else
                {
                    // そのまま連携ミッション完了したら連携完了フラグ上げる
                    if(m_LinkSNSType == TWITTER_LINK)
                    {
                        // After Twitter succeeds, Line is still considered; after any other type
                        // the buttons open directly.
                        m_IsLinkTwitter = 1;
                        SaveSNSLinkStatus();
                        CheckLineLinkStatusModeChange(false);
                    }
                    else
                    {
                        m_IsLinkLine = 1;
                        SaveSNSLinkStatus();
                        ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
                    }
                }
                break;

            case MODE.GAME_START_BUTTON_OPEN_INIT:
                {
                    m_GameStartButtonCtrl.gameObject.SetActive(true);

                    // IsPossiblePlayGame is false under maintenance or a ban that forbids play,
                    // and OpenRq receives that value.
                    m_GameStartButtonCtrl.OpenRq(this.IsPossiblePlayGame());
                }

                ModeChange(MODE.GAME_START_BUTTON_OPEN_LOOP);
                break;

            case MODE.GAME_START_BUTTON_OPEN_LOOP:

                if (!m_GameStartButtonCtrl.IsOpen())
                {
                    break;
                }

                // Order of checks: maintenance first, then ban, then retry login; a banned player
                // under maintenance therefore sees only the maintenance dialog.
                if (m_IsMaintenance == true)
                {
                    ModeChange(MODE.MAINTENANCE_INIT);
                    break;
                }

                if(m_IsBan == true)
                {
                    // The ban warning opens and the click wait begins at once; its terms and
                    // inquiry buttons set m_RecoverMode to GAME_START_BUTTON_OPEN_LOOP, so closing
                    // the web view repeats these checks and shows the warning again.
                    this.ShowBanLevelWarning(SVO.user_data.accountBanVo.title, SVO.user_data.accountBanVo.message);
                    ModeChange(MODE.CLICK_INIT);
                    break;
                }

                if (m_IsRetryLogin == true)
                {
                    // m_IsRetryLogin, set by the screen tap during maintenance, skips the click
                    // wait and starts the game directly.
                    ModeChange(MODE.CHECK_SIGNATURE_INIT);
                    break;
                }
                else
                {
                    ModeChange(MODE.CLICK_INIT);
                }
                break;

            case MODE.INFORMATION_WEB_VIEW_OPEN_INIT:

                // The support URL is built from SVO.user_data.user_uqid, so user data must already
                // be loaded when this state runs.
                url = CSHelper.CsUrl(SVO.user_data.user_uqid);

                SA.m_WebViewCtrl.SetUrl(url);
                SA.m_WebViewCtrl.OpenRq();

                // The wait reuses NEWS_LOOP, which returns to m_RecoverMode; each caller sets that
                // first, for example OnInformation sets CLICK_INIT.
                ModeChange(MODE.NEWS_LOOP);
                break;

            case MODE.INFORMATION_WEB_VIEW_OPEN_LOOP:
                break;

            case MODE.TAKEOVER_DEVIATED_ID_DIALOG_INIT:
                // The app name is kept in a field because the retry-limit and success dialogs
                // format their messages with it.
                m_TakeoverDevitedIdForAppName = PlayerPrefs.GetString(OutGameConst.key_TakeoverDeviatedIdForAppName);

                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                    a_Title: null,
                    a_Message: string.Format(internal_text_mast_Proxy.Get_string("TAKEOVER_DEVIATED_ID"), m_TakeoverDevitedIdForAppName),
                    a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
                    a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
                    {
                        // The dialog has one button, so closing it is the only way on, and it
                        // starts the takeover token request.
                        SA.m_CommonDialogCtrl.CloseRq();
                        ModeChange(MODE.TAKEOVER_SAKASHO_GET_LINKAGE_TOKEN_INIT);
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                    },
                    a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);

                ModeChange(MODE.TAKEOVER_DEVIATED_ID_DIALOG_LOOP);
                break;

            case MODE.TAKEOVER_DEVIATED_ID_DIALOG_LOOP:
                break;

            case MODE.TAKEOVER_SAKASHO_GET_LINKAGE_TOKEN_INIT:
                // When the debug hook fakes a failure for this step it has already changed the
                // mode, so this case stops without calling the API.
                if (DebugDeviatedIdError(SVO.DeviatedIdErrorMode.GET_TOKEN))
                {
                    break;
                }

                SA.m_APILoadingCtrl.OpenRq();

                SakashoAPIProxy.GetLinkagePlayerToken_Call((Dictionary<string, object> response_GetLinkageToken) =>
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    SVO.sakasho_player_token = DictionaryUtil.GetString(response_GetLinkageToken, "sakasho_player_game_linkage_token");
                    m_BaseDebug.Log("sakasho_user_token :" + (string.IsNullOrEmpty(SVO.sakasho_player_token) ? "empty" : "****"));
                    SetSakashoPlayerToken();

                    ModeChange(MODE.TAKEOVER_ACTIVATE_DEVICE_API_INIT);
                }, (SakashoError error_GetLinkageToken) =>
                {
                    SA.m_APILoadingCtrl.CloseRq();

                    // Each failed takeover step adds one to the shared retry count; counts 1 and 2
                    // show the normal error dialog, and at 3 the retry-limit dialog appears
                    // instead.
                    SVO.m_DeviatedIdRetryCount++;

                    if (SVO.m_DeviatedIdRetryCount >= TAKEOVER_RETRY_MAX_COUNT)
                    {
                        this.ShowTakeoverInformationDialog();
                    }
                    else {
                        HandleError(error_GetLinkageToken.ErrorCode);
                    }
                });
                ModeChange(MODE.TAKEOVER_SAKASHO_GET_LINKAGE_TOKEN_LOOP);
                break;

            case MODE.TAKEOVER_SAKASHO_GET_LINKAGE_TOKEN_LOOP:
                break;

            case MODE.TAKEOVER_ACTIVATE_DEVICE_API_INIT:
                if(DebugDeviatedIdError(SVO.DeviatedIdErrorMode.ACTIVATE_DEVICE))
                {
                    break;
                }

                SA.m_APILoadingCtrl.OpenRq();
                // The request runs through AuthProxy.m_ActivateDevice, which the LOOP case polls.
                AuthProxy.GetActivateDevice();

                ModeChange(MODE.TAKEOVER_ACTIVATE_DEVICE_API_LOOP);
                break;

            case MODE.TAKEOVER_ACTIVATE_DEVICE_API_LOOP:
                if (AuthProxy.m_ActivateDevice.GetStatusCode() == -1) { break; }

                // The loading view closes once the call finishes, on both outcomes.
                SA.m_APILoadingCtrl.CloseRq();

                if (AuthProxy.m_ActivateDevice.GetStatusCode() == 1)
                {
                    SVO.m_DeviatedIdRetryCount++;

                    if (SVO.m_DeviatedIdRetryCount >= TAKEOVER_RETRY_MAX_COUNT)
                    {
                        this.ShowTakeoverInformationDialog();
                    }
                    else
                    {
                        HandleError(AuthProxy.m_ActivateDevice.GetErrorCode());
                    }
                }
                else
                {
                    // Success clears the saved takeover flag and resets the retry count to 0, so
                    // the next screen tap starts the game normally.
                    PlayerPrefs.SetInt(OutGameConst.key_TakeoverDeviatedId, (int)Merge_TakeOver.OFF);
                    SVO.m_DeviatedIdRetryCount = 0;

                    ModeChange(MODE.TAKEOVER_SUCCESS_DIALOG_INIT);

                    break;
                }

                break;

            case MODE.TAKEOVER_SUCCESS_DIALOG_INIT:

                // The message stays null unless the saved app name matches one of the two takeover
                // app names.
                string successMessage = null;

                if (!StringExtension.IsNullOrNullStringOrEmpty(m_TakeoverDevitedIdForAppName))
                {
                    if (m_TakeoverDevitedIdForAppName == OutGameConst.takeoverAppNameTwiiter)
                    {
                        successMessage = internal_text_mast_Proxy.Get_string("TAKEOEVER_SUCCESS_TWITTER_LOGIN_MESSAGE");
                    }
                    else if (m_TakeoverDevitedIdForAppName == OutGameConst.takeoverAppNameLine)
                    {
                        successMessage = internal_text_mast_Proxy.Get_string("TAKEOEVER_SUCCESS_LINE_LOGIN_MESSAGE");
                    }
                }
                
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                    a_Title: null,
                    a_Message: successMessage,
                    a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
                    a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
                    {
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                        // Closing re-reads user data, so the usual flow resumes from
                        // GET_USER_DATA_API_INIT with the taken-over account.
                        ModeChange(MODE.GET_USER_DATA_API_INIT);
                        SA.m_CommonDialogCtrl.CloseRq();
                    },
                    a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);

                ModeChange(MODE.TAKEOVER_SUCCESS_DIALOG_LOOP);
                break;

            case MODE.TAKEOVER_SUCCESS_DIALOG_LOOP:
                break;

            case MODE.NEWS_INIT:
                {
                    url = string.Empty;

                    url = "http://game.example/gameNotice/";
                    // The return mode is set before the web view opens; news reached from the
                    // maintenance dialog therefore also returns to CLICK_INIT.
                    m_RecoverMode = MODE.CLICK_INIT;

                    SA.m_WebViewCtrl.SetUrl(url);
                    SA.m_WebViewCtrl.OpenRq();

                    ModeChange(MODE.NEWS_LOOP);
                }
                break;

            case MODE.NEWS_LOOP:
                // The mode waits here until the web view reports open and then moves to the
                // recorded recover mode. The information and terms views reuse this state.
                if (!SA.m_WebViewCtrl.IsOpen()){
                    // return ends this Update call; nothing follows the switch, so it has the same
                    // effect as break here.
                    return;
                }
                ModeChange(m_RecoverMode);
                break;

            case MODE.CLICK_INIT:
                m_BaseDebug.Log("クリック待ち");
                this.ModeChange(MODE.CLICK_LOOP);
                break;

            case MODE.CLICK_LOOP:
                // While waiting for input, the quit flag opens the quit dialog instead.
                if (SVO.m_IsQuitApplicationAtTittle)
                {
                    this.ModeChange(MODE.QUITDIALOG_INIT);
                }
                break;

            case MODE.CHECK_SIGNATURE_INIT:
                // A true result from SecureApplicationQuitCheck leads to the quit dialog;
                // otherwise CHECK_RECOVER_IAP_INIT follows.
                if (OutGameUtility.SecureApplicationQuitCheck(OutGameUtility.SecureCheckScene.TITLE)) {
                    this.ModeChange(MODE.QUITDIALOG_INIT);
                }
                else {
                    this.ModeChange(MODE.CHECK_RECOVER_IAP_INIT);
                }
                break;

            case MODE.GET_PAYMENTS_INIT:
                // 復旧対象のコンテンツＩＤを取得する
                var contentId = PlayerPrefsEx.GetString("IAP_TRY_CONTENT_ID_KEY", string.Empty);
                m_BaseDebug.Log("tryContentId:" + contentId);
                // With no saved try-content id there is nothing to recover, and GET_PAYMENTS_SKIP
                // moves on to closing the screen.
                if (StringExtension.IsNullOrNullStringOrEmpty(contentId))
                {
                    // 復旧対象がない場合はスキップする
                    this.ModeChange(MODE.GET_PAYMENTS_SKIP);
                }
                else {
                    // 進む
                    this.ModeChange(MODE.GET_PAYMENTS_NEXT);
                }
                break;

            case MODE.GET_PAYMENTS_NEXT:
                // 購入（支払）情報を取得する
                SA.m_APILoadingCtrl.OpenRq();
                // The success callback copies the response and moves to GET_PAYMENTS_NEX2; failure
                // closes the loading view and shows the failed-recovery dialog.
                SakashoAPIProxy.InAppGetPayments(string.Empty, (response) =>
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    response_InAppGetPayments = new Dictionary<string, object>(response);
                    ModeChange(MODE.GET_PAYMENTS_NEX2);
                }, (error) =>
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    ShowDialogFailedRecovery();
                });
                ModeChange(MODE.GET_PAYMENTS_LOOP);
                break;

            case MODE.GET_PAYMENTS_NEX2:
                // 復旧対象のコンテンツＩＤを取得する
                var contentId2 = PlayerPrefsEx.GetString("IAP_TRY_CONTENT_ID_KEY", string.Empty);
                m_BaseDebug.Log(string.Format("contentId:{0}", contentId2));

                // サーバ最終購入アイテムのプロダクトＩＤを取得する
                bool isTryRecover = false;
                // Recovery is tried only when the last payment's product id equals the saved try
                // id; saved X and last X stores X as the buy id, while saved X and last Y only
                // logs a warning and skips.
                var productId = SakashoAPIProxy.GetProductIdByPaymentLast(response_InAppGetPayments);
                if (!string.IsNullOrEmpty(productId)) 
                {
                    m_BaseDebug.Log(string.Format("lastproductId:{0}", productId));

                    // 復旧対象のコンテンツＩＤと最終的に購入したコンテンツＩＤが同じかチェックする
                    if (contentId2 == productId)
                    {
                        PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", productId);
                        PlayerPrefsEx.Save();
                        isTryRecover = true;
                    }
                    else 
                    {
                        m_BaseDebug.LogWarning(string.Format("tryContentId[{0}] != {1}", contentId2, productId));
                    }
                }
                m_BaseDebug.Log(string.Format("tryRecover:{0}", isTryRecover));

                if (isTryRecover) 
                {
                    // 復旧を試みる
                    ModeChange(MODE.SHOW_RECOVER_IAP_INIT);
                }
                else 
                {
                    // スキップする
                    this.ModeChange(MODE.GET_PAYMENTS_SKIP);
                }
                break;

            case MODE.GET_PAYMENTS_LOOP:
                break;

            case MODE.GET_PAYMENTS_SKIP:
                // 復旧処理が完了している場合
                ModeChange(MODE.GAME_START_CLOSE_INIT);
                break;

            case MODE.QUITDIALOG_INIT:
                // Whatever result the dialog reports, the callback parks the mode in
                // QUITDIALOG_EXIT and quits the application.
                SA.m_APIErrorDialogCtrl.OpenErrorDialogSL(errorType =>
				{
					this.ModeChange(MODE.QUITDIALOG_EXIT);

					Application.Quit();
				}, string.Empty, true);

                ModeChange(MODE.QUITDIALOG_WAIT);
                break;

            case MODE.QUITDIALOG_WAIT:
                break;

            case MODE.QUITDIALOG_EXIT:
                break;

            case MODE.CHECK_RECOVER_IAP_INIT:

                // m_Isinvaliduuid is set by ErrorFinish for errors.createsession.invaliduuid; the
                // start tap then shows the device-change note with SVO.user_id and returns to the
                // click wait instead of starting.
                if (m_Isinvaliduuid)
                {
                    SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                                                  a_Title: internal_text_mast_Proxy.Get_string("PLAYER_STAUS_TAKEOVER_TITLE"),
                                                  a_Message: string.Format(internal_text_mast_Proxy.Get_string("PLAYER_STAUS_TAKEOVER_NOTE"), SVO.user_id),
                                                  a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: () => { },
                                                  a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
                                                  {
                                                      SA.m_CommonDialogCtrl.CloseRq();
                                                      ModeChange(MODE.CLICK_INIT);
                                                  },
                                                  a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: () => { });

                    // ERROR_DIALOG_LOOP has no case in the switch, so Update does nothing until
                    // the dialog callback changes the mode.
                    ModeChange(MODE.ERROR_DIALOG_LOOP);
                }
                else {
                    // 結果を返す
                    ModeChange(MODE.GAME_START_CLOSE_INIT);
                }
                break;

            case MODE.CHECK_RECOVER_IAP_NEXT:
                // 復旧の必要の有無を取得する
                var isExistRecover = SakashoAPIProxy.IsExistTransaction(response_GetInAppPurchasingStatus);
                // Without a pending transaction, a saved IAP_SYNC_FLAG_KEY of 1 still leads to
                // recovery; the key reads -1 when absent, and IAP_SYNC_LOOP writes 0 after a
                // successful sync.
                if (!isExistRecover) 
                {
                    // 復旧が完了している場合
                    int isSyncFlag = PlayerPrefsEx.GetInt("IAP_SYNC_FLAG_KEY", -1);
                    isExistRecover = (isSyncFlag == 1);
                }
                else 
                {
                    // 購入対象のコンテンツＩＤを取得する
                    var buyProductId = SakashoAPIProxy.GetProductIdByResponse(response_GetInAppPurchasingStatus);
                    // A pending transaction's product id, when present, is saved as the buy id
                    // that IAP_SYNC_INIT reads.
                    if (!string.IsNullOrEmpty(buyProductId))
                    {
                        m_BaseDebug.Log(string.Format("productId:{0}", buyProductId));
                        PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", buyProductId);
                        PlayerPrefsEx.Save();
                    }
                }
                m_BaseDebug.Log(string.Format("isExistRecover[{0}]", isExistRecover));

                if (isExistRecover)
                {
                    ModeChange(MODE.SHOW_RECOVER_IAP_INIT);
                }
                else
                {
                    ModeChange(MODE.GET_PAYMENTS_INIT);
                }
                break;

            case MODE.CHECK_RECOVER_IAP_LOOP:
                break;

            case MODE.SHOW_RECOVER_IAP_INIT:
                // The dialog's close button moves to RUN_RECOVER_IAP_INIT, so recovery runs after
                // the player closes it.
                ShowDialogWithRecover(MODE.RUN_RECOVER_IAP_INIT);
                ModeChange(MODE.SHOW_RECOVER_IAP_LOOP);
                break;

            case MODE.SHOW_RECOVER_IAP_LOOP:
                break;

            case MODE.RUN_RECOVER_IAP_INIT:
                SA.m_APILoadingCtrl.OpenRq();
                // On success the loading view stays open until RUN_RECOVER_IAP_NEXT closes it;
                // failure closes it here and shows the failed-recovery dialog.
                SakashoAPIProxy.InAppRecover((response) => {
                    response_InAppRecover = new Dictionary<string, object>(response);
                    ModeChange(MODE.RUN_RECOVER_IAP_NEXT);
                }, (error) => {
                    SA.m_APILoadingCtrl.CloseRq();
                    ShowDialogFailedRecovery();
                });
                ModeChange(MODE.RUN_RECOVER_IAP_LOOP);
                break;

            case MODE.RUN_RECOVER_IAP_NEXT:
                // 購入対象のコンテンツＩＤを取得する
                var productID = SakashoAPIProxy.GetProductIdByResponseRecover(response_InAppRecover);
                // The recovered product id, when present, overwrites the saved buy id that
                // IAP_SYNC_INIT sends.
                if (!string.IsNullOrEmpty(productID)) 
                {
                    m_BaseDebug.Log(string.Format("productID:{0}", productID));
                    PlayerPrefsEx.SetString("IAP_BUY_CONTENT_ID_KEY", productID);
                    PlayerPrefsEx.Save();
                }

                // サーバの購入訂正のため中断する
                SA.m_APILoadingCtrl.CloseRq();
                ModeChange(MODE.IAP_SYNC_INIT);
                break;

            case MODE.RUN_RECOVER_IAP_LOOP:
                break;

            case MODE.IAP_SYNC_INIT:
                SA.m_APILoadingCtrl.OpenRq();
                // 購入済みコンテンツをサーバへ同期する
                string buyContentId = PlayerPrefsEx.GetString("IAP_BUY_CONTENT_ID_KEY", string.Empty);
                // Sync gets the saved buy id when one exists, otherwise no id; the returned proxy
                // is kept in m_BaseProxy for IAP_SYNC_LOOP to poll.
                if(!StringExtension.IsNullOrNullStringOrEmpty(buyContentId)) 
                {
                    m_BaseProxy = PurchaseProxy.Sync(buyContentId, null, null);
                }
                else 
                {
                    m_BaseProxy = PurchaseProxy.Sync(null, null);
                }
                ModeChange(MODE.IAP_SYNC_LOOP);
                break;

            case MODE.IAP_SYNC_LOOP:
                if (m_BaseProxy.GetStatusCode() == -1) { break; }


                SA.m_APILoadingCtrl.CloseRq();

                if (m_BaseProxy.GetStatusCode() == 1)
                { // 通信エラー
                    // The failed-recovery dialog moves to GAME_START_CLOSE_INIT when closed, so
                    // the game still continues to the next scene after a failed sync.
                    ShowDialogFailedRecovery();

                }
                else 
                { // ゲーム起動完了
                    // Success sets the sync flag to 0 and deletes both content ids, so the next
                    // recovery check finds nothing left to recover.
                    PlayerPrefsEx.SetInt("IAP_SYNC_FLAG_KEY", 0);
                    PlayerPrefsEx.DeleteKey("IAP_BUY_CONTENT_ID_KEY");
                    PlayerPrefsEx.DeleteKey("IAP_TRY_CONTENT_ID_KEY");
                    PlayerPrefsEx.Save();

                    ModeChange(MODE.FINISHED_RECOVER_INIT);
                }

                break;

            // The success dialog opens and the mode returns to the click wait in the same frame,
            // so the player taps again, passes the signature check and reaches the screen close.
            case MODE.FINISHED_RECOVER_INIT:

            // 復元成功を表示する
            ShowDialogSuccessRecovery();

				// ゴールド表示更新
				SA.m_HeaderCtrl.UpdateGoldCoin();

				// ゲームスタートに戻る
				ModeChange(MODE.CLICK_INIT);
                break;

            case MODE.FINISHED_RECOVER_LOOP:
                break;

            case MODE.GAME_START_CLOSE_INIT:
                m_BaseDebug.Log("スタート画面クローズ");

                SA.m_ChangeViewLoadingCtrl.OpenRq(null);

                // Shake physics is on only when both settings equal 1; each reads 1 when unset, so
                // a fresh install enables it.
                bool isEnableShake = PlayerPrefs.GetInt("SETTING_EMOTE_ANIMATION_SWITCH", 1) == 1 && PlayerPrefs.GetInt("SETTING_ACCELEROMETER_SHAKE_SWITCH", 1) == 1;
                SA.m_ShakePhysicsCtrl.SetActive( isEnableShake );

                ModeChange(MODE.GAME_START_CLOSE_LOOP);
                break;


            // FINISH runs only after the loading view reports open.
            case MODE.GAME_START_CLOSE_LOOP:

                // ロード画面の表示完了待ち
                if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) { break; }

                ModeChange(MODE.FINISH);
                break;

            case MODE.DELETE_ALL_RESOURCES_DIALOG_INIT:
                // The warning text is attached to the dialog before it opens; the NO button
                // returns to CLICK_INIT and hides the warning, and YES goes to a second
                // confirmation.
                if (m_CacheClearWarning != null)
                {
                    m_CacheClearWarning.text = internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_MESSAGE2");
                    SA.m_CommonDialogCtrl.AddDialogObject(m_CacheClearWarning.transform);
                    m_CacheClearWarning.gameObject.SetActive(true);
                }

                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_MIDDLE,
                    internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_TITLE"),
                    internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_MESSAGE"),
                    true, internal_text_mast_Proxy.Get_string("TEXT_NO"), () => {
                        SA.m_CommonDialogCtrl.CloseRq();
                        ModeChange(MODE.CLICK_INIT);
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                        m_CacheClearWarning.gameObject.SetActive(false);
                    },
                    false, string.Empty, null,
                    true, internal_text_mast_Proxy.Get_string("TEXT_YES"), () => {
                        SA.m_CommonDialogCtrl.CloseRq();
                        ModeChange(MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_INIT);
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                    },
                    true,
                    true);

                // These style calls are made after OpenRq, on the dialog just opened.
                SA.m_CommonDialogCtrl.EnableMessageRichText(true);
                SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_RED);
                SA.m_CommonDialogCtrl.SetMessageAlignment(TextAnchor.UpperCenter);
                ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_LOOP);
                break;

            case MODE.DELETE_ALL_RESOURCES_DIALOG_LOOP:

                break;

            case MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_INIT:
                // Hides the warning, then stays in this case each frame until the first dialog
                // reports closed before the confirmation opens.
                if(m_CacheClearWarning != null)
                {
                    m_CacheClearWarning.gameObject.SetActive(false);
                }

                if (!SA.m_CommonDialogCtrl.IsClose())
                {
                    break;
                }

                SA.m_CommonDialogCtrl.OpenRq(
                    CommonDialogCtrl.TYPE_SMALL,
                    null,
                    internal_text_mast_Proxy.Get_string("CACHE_CLEAR_CONFIRM_DIALOG_MESSAGE"),
                    true,
                    internal_text_mast_Proxy.Get_string("TEXT_NO"),
                    () =>
                    {
                        SA.m_CommonDialogCtrl.CloseRq();
                        ModeChange(MODE.CLICK_INIT);
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                    },
                    false,
                    string.Empty,
                    null,
                    true,
                    internal_text_mast_Proxy.Get_string("TEXT_YES"),
                    () =>
                    {
                        SA.m_CommonDialogCtrl.CloseRq();
                        ModeChange(MODE.DELETE_ALL_RESOURCES_INIT);
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                    },
                    true,
                    true);
                // Outline width 3 in the configured warning colour is applied to the confirmation
                // dialog.
                SA.m_CommonDialogCtrl.EnableOutLine(true, OutGameConst.Warning_Text_Outline_color, 3f);
                SA.m_CommonDialogCtrl.EnableMessageRichText(true);
                ModeChange(MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_LOOP);
                break;

            case MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_LOOP:
                // The red button image is set again on every frame while the confirmation is open.
                SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_RED);
                break;

            case MODE.DELETE_ALL_RESOURCES_INIT:
                // Waits for the confirmation to close, then deletes all asset bundles and clears
                // both local list files before showing the result; OK returns to CLICK_INIT.
                if (!SA.m_CommonDialogCtrl.IsClose())
                {
                    break;
                }
                SA.m_AssetBundleManager.mfAssetBundleDeleteAll();
                SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.NOW, string.Empty);
                SA.m_AssetBundleManager.mfClearAssetBundleZipListJsonToLocal();

                SA.m_CommonDialogCtrl.OpenRq(
                    CommonDialogCtrl.TYPE_SMALL,
                    a_Title: internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_TITLE"),
                    a_Message: internal_text_mast_Proxy.Get_string("CACHE_CLEAR_RESULT_DIALOG_MESSAGE"),
                    a_L_Active: false,
                    a_L_Label: string.Empty,
                    a_L_Callback: null,
                    a_R_Active: true,
                    a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_OK"),
                    a_R_Callback: () =>
                    {
                        SA.m_CommonDialogCtrl.CloseRq();
                        ModeChange(MODE.CLICK_INIT);
                        SA.m_SoundManagerCtrl.PlayCommonSE((int)OutGameConst.SE_COMMON.REQSTLIST_RECEIVE_2);
                    },
                    a_C_Active: false,
                    a_C_Label: string.Empty,
                    a_C_Callback: null);
                ModeChange(MODE.DELETE_ALL_RESOURCES_LOOP);
                break;

            case MODE.DELETE_ALL_RESOURCES_LOOP:
                break;

            case MODE.MAINTENANCE_INIT:
                // The maintenance dialog's news button goes to NEWS_INIT and its close button to
                // CLICK_INIT; m_IsMaintenance stays true, so the next screen tap retries login.
                this.ShowMaintenance(MODE.NEWS_INIT);
                this.ModeChange(MODE.MAINTENANCE_LOOP);
                break;

            case MODE.MAINTENANCE_LOOP:
                break;

            case MODE.TERMS_OF_SERVICE_WEBVIEW_INIT:
                url = "http://down.game.example/www/policy.html";
                SA.m_WebViewCtrl.SetUrl(url);
                SA.m_WebViewCtrl.OpenRq();
                // Returns through NEWS_LOOP to m_RecoverMode, which the ban warning sets to
                // GAME_START_BUTTON_OPEN_LOOP.
                ModeChange(MODE.NEWS_LOOP);
                break;

            case MODE.TERMS_OF_SERVICE_WEBVIEW_LOOP:
                break;

            case MODE.FINISH:
                if (m_CacheClearWarning != null)
                {
                    // The warning text was handed to the dialog controller earlier; it is moved
                    // back under this object before the next scene loads.
                    m_CacheClearWarning.transform.SetParent(this.transform);
                }

                // Tutorial progress entry 8001 picks the next scene: 26 or more loads DATA_LOAD
                // and anything lower loads NEW_PLAYER, so 25 still goes to NEW_PLAYER.
                if (SVO.user_data.tutorial_progress[8001] >= 26)
                {
                    SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD, null);
                }
                else
                {
                    SA.m_SQManager.LoadAsync(SQManager.SQ.NEW_PLAYER, null);
                }
                // ログイン解析
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
                // NONE has no case in the switch, so Update stays idle while the next scene loads.
                this.ModeChange(MODE.NONE);
                break;

            case MODE.ERROR_FINISH:
                // ERROR_FINISH returns to the title through the manager and then idles in NONE.
                SA.m_SQManager.ReturnTitle();
                this.ModeChange(MODE.NONE);
                break;
        }
    }

    #endregion // MonoBehaviour

    #region OnCallback

    /// <summary>
    /// 情報ボタンタップ時
    /// </summary>
    private void OnInformation()
    {
        // The return mode is set before opening, so NEWS_LOOP brings the flow back to the click
        // wait once the web view is open.
        m_RecoverMode = MODE.CLICK_INIT;
        ModeChange(MODE.INFORMATION_WEB_VIEW_OPEN_INIT);
    }

    #endregion // OnCalbback

    private void SetSakashoPlayerToken()
    {
        // The key depends on SVO.server_define_type; Stage and the default branch share the plain
        // key, so any type without its own case writes there.
        switch (SVO.server_define_type)
        {
            case ServerDefineType.Stage: // Stage環境
                PlayerPrefs.SetString("sakasho_user_token", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Staging2:    // Staging2環境
                PlayerPrefs.SetString("sakasho_user_tokenStaging2", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage2: // Stage2環境
                PlayerPrefs.SetString("sakasho_user_token2", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage3: // Stage3環境
                PlayerPrefs.SetString("sakasho_user_token3", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Dev3:	// Dev3環境
                PlayerPrefs.SetString("sakasho_user_tokenDev3", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Dev4:	// Dev4環境
                PlayerPrefs.SetString("sakasho_user_tokenDev4", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage4:	// Stage4環境
                PlayerPrefs.SetString("sakasho_user_token4", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage5:	// Stage5環境
                PlayerPrefs.SetString("sakasho_user_token5", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage6:	// Stage6環境
                PlayerPrefs.SetString("sakasho_user_token6", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage7:	// Stage7環境
                PlayerPrefs.SetString("sakasho_user_token7", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage8:   // Stage8環境
                PlayerPrefs.SetString("sakasho_user_token8", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage9:   // Stage9環境
                PlayerPrefs.SetString("sakasho_user_token9", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Stage10:	// Stage10環境
                PlayerPrefs.SetString("sakasho_user_token10", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Asia: //  Asia環境
                PlayerPrefs.SetString("sakasho_user_tokenAsia", SVO.sakasho_player_token);
                break;
            case ServerDefineType.Korea: //  Korea環境
                PlayerPrefs.SetString("sakasho_user_tokenKorea", SVO.sakasho_player_token);
                break;
			case ServerDefineType.KoreaQA: //  KoreaQA環境
                PlayerPrefs.SetString("sakasho_user_tokenKoreaQA", SVO.sakasho_player_token);
                break;
			default: // Product環境
                PlayerPrefs.SetString("sakasho_user_token", SVO.sakasho_player_token);
                break;
        }
        // Save writes the token to disk right away, not only at application exit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 未返信の問い合わせ件数取得
    /// </summary>
    private void GetInquiryResponsesNumber(System.Action successCallback)
    {
        // Shows the loading view during the request; success sets the inquiry badge from
        // num_replies and calls successCallback, and failure goes to HandleError with whatever
        // m_RecoverMode holds.
        SA.m_APILoadingCtrl.OpenRq();
        SakashoAPIProxy.GetInquiryResponsesNumber(
        (Dictionary<string, object> response) =>
        {
            SA.m_APILoadingCtrl.CloseRq();

             int count = DictionaryUtil.GetInt(response, "num_replies");

            m_GameStartButtonCtrl.SetInquiryCount(count);

            successCallback();
        },
        (error) =>
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(error.ErrorCode);
        });
    }

    /// <summary>
    /// エラーハンドリング
    /// </summary>
    private void HandleError(string responceCode)
    {
        // Maintenance is not shown as an error: it flags m_IsMaintenance and reopens the start
        // buttons, where GAME_START_BUTTON_OPEN_LOOP shows the maintenance dialog.
        if (responceCode == "errors.maintenance")
        {
            m_IsMaintenance = true;
            ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
            return;
        }

        // The code is kept for ErrorFinish, and the mode is parked before the dialog opens, so
        // pending API callbacks whose mode check expects a LOOP state drop their results.
        m_ResponceCode = responceCode;
        ModeChange(MODE.ERROR_DIALOG_LOOP);

        // A device-change error uses its own dialog instead of the API error dialog.
        if(responceCode == "errors.createsession.already_changed_device")
        {
            ShowErrorChangedDevice(responceCode);
            return;
        }

        SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode,
            (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
            {
                // COMMON errors retry from m_RecoverMode, so a failed CREATE_SESSION retries
                // CREATE_SESSION_INIT; any other error type goes to ErrorFinish.
                if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
                {
                    ModeChange(m_RecoverMode);
                }
                else
                {
                    this.ErrorFinish();
                }
            }, string.Empty, true);
    }

    private void ShowErrorChangedDevice(string responseCode)
    {
        app_error_text_mast_VO errorData = internal_app_error_text_Proxy.GetById(responseCode);
        // The message is formatted from the error entry's text_ja, with line breaks corrected, and
        // its discrimination_code.
        string message = string.Format(internal_text_mast_Proxy.Get_string("ERROR_MESSAGE_FORMAT"), StringExtension.ToCorrectLine(errorData.text_ja), errorData.discrimination_code);
        SA.m_CommonDialogCtrl.OpenRq(
            CommonDialogCtrl.TYPE_SMALL,
            a_Message: message,
            a_Title: string.Empty,
            a_L_Active: true,
            a_L_Label: internal_text_mast_Proxy.Get_string("TEXT_OK"),
            a_L_Callback: () =>
                {
                    // The OK button calls ErrorFinish, which for this code deletes the saved prefs
                    // and goes to ERROR_FINISH.
                    this.ErrorFinish();
                    SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                    SA.m_CommonDialogCtrl.CloseRq();
                },
            a_R_Active: true,
            a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_INQUIRY"),
            a_R_Callback: () => {
                // ErrorFinish first sets ERROR_FINISH, then the mode is overwritten with the
                // support web view before the next frame, and m_RecoverMode brings the flow to
                // ERROR_FINISH after the web view opens.
                this.ErrorFinish();
                m_RecoverMode = MODE.ERROR_FINISH;
                ModeChange(MODE.INFORMATION_WEB_VIEW_OPEN_INIT);
            },
            a_C_Active: false,
            a_C_Label: string.Empty,
            a_C_Callback: null);
        SA.m_CommonDialogCtrl.EnableMessageRichText(true);
        SA.m_CommonDialogCtrl.SetLeftButtonImage((int)OutGameConst.TITLE_COMMON_DIALOG.REDBTN);
    }

    /// <summary>
    /// アプリケーションダウンロード確認
    /// </summary>
    private void ShowConfirmAppDownload()
    {
        // The only button opens SVO.common_defines.store_url and plays a sound; it neither closes
        // the dialog nor changes the mode.
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
            a_Title: internal_text_mast_Proxy.Get_string("UPDATE_APP_DIALOG_TITLE"),
            a_Message: internal_text_mast_Proxy.Get_string("UPDATE_APP_DIALOG_MESSAGE"),
            a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
            a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("GO_TO_STORE_BUTTON_TEXT"), a_R_Callback: () =>
            {
                Application.OpenURL(SVO.common_defines.store_url);
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
            },
            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);
    }

    /// <summary>
    /// アカウント規制時の警告を表示
    /// </summary>
    private void ShowBanLevelWarning(string title, string message)
    {
        // Close only closes the dialog; the terms and inquiry buttons open a web view that returns
        // to GAME_START_BUTTON_OPEN_LOOP.
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_MIDDLE,
            a_Title: title,
            a_Message: message ,
            a_L_Active: true, a_L_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_L_Callback: () => {
                                                    SA.m_CommonDialogCtrl.CloseRq();
                                                    SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                                                },
            a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_TERMS_OF_SERVICE"), a_R_Callback: () =>
            {
                m_RecoverMode = MODE.GAME_START_BUTTON_OPEN_LOOP;
                ModeChange(MODE.TERMS_OF_SERVICE_WEBVIEW_INIT);
            },
            a_C_Active: true, a_C_Label: internal_text_mast_Proxy.Get_string("TEXT_INQUIRY"), a_C_Callback: () =>
            {
                m_RecoverMode = MODE.GAME_START_BUTTON_OPEN_LOOP;
                ModeChange(MODE.INFORMATION_WEB_VIEW_OPEN_INIT);
            });
        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_RED);
    }

    /// <summary>
    /// メンテナンスの通知
    /// </summary>
    private void ShowMaintenance(MODE recoverMode)
    {
        // Dialog type 2 is used when SVO.m_MaintenanceMessage has text; an empty or null message
        // gives type 1 with the local errors.maintenance text.
        int dialogType = 2;
        string maintenanceMessage = SVO.m_MaintenanceMessage;
        if(StringExtension.IsNullOrNullStringOrEmpty(maintenanceMessage))
        {
            dialogType = 1;
            maintenanceMessage = internal_app_error_text_Proxy.Get_string("errors.maintenance");
        }
        SA.m_CommonDialogCtrl.OpenRq(dialogType,
            a_Title: internal_text_mast_Proxy.Get_string("TEXT_MAINTENANCE"),
            a_Message: maintenanceMessage,
            a_L_Active: true, a_L_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_L_Callback: () => {
                                                    SA.m_CommonDialogCtrl.CloseRq();
                                                    SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                                                    ModeChange(MODE.CLICK_INIT);
                                                },
            a_R_Active: false, a_R_Label: string.Empty, a_R_Callback: null,
            a_C_Active: true, a_C_Label: internal_text_mast_Proxy.Get_string("TEXT_NEWS"), a_C_Callback: () => 
            {
                                                            SA.m_CommonDialogCtrl.CloseRq();
                                                            ModeChange(recoverMode);
                                                        });
        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_RED);
    }

    /// <summary>
    /// エラー時の終了
    /// </summary>
    private void ErrorFinish()
    {
        // Any open common dialog is closed first, then the end state is chosen from the code
        // stored by the last HandleError.
        if (SA.m_CommonDialogCtrl.IsOpen()) {
            SA.m_CommonDialogCtrl.CloseRq();
        }

        if (m_ResponceCode == "errors.createsession.invaliduuid")
        {
            // An invalid uuid does not end the title: it sets m_Isinvaliduuid and resumes at the
            // ban check, so the start buttons still open and the start tap shows the note in
            // CHECK_RECOVER_IAP_INIT.
            m_Isinvaliduuid = true;
            ModeChange(MODE.BAN_USER_CHECK_INIT);
        }
        else if(m_ResponceCode == "errors.createsession.already_changed_device")
        {
            // Deleting the saved prefs before returning to the title clears this device's stored
            // login values.
            OutGameUtility.DeletePlayerPrefs();
            ModeChange(MODE.ERROR_FINISH);
        }
        else
        {
            ModeChange(MODE.ERROR_FINISH);
        }
    }

    /// <summary>
    /// ゲーム開始可能かチェック
    /// </summary>
    private bool IsPossiblePlayGame()
    {
        // Maintenance is checked before the ban, though either one returns false.
        if (m_IsMaintenance == true)
        {
            return false;
        }

        if(IsCannotPlayGameWithAccountBan())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// アカウント規制によるゲームのプレイ不可チェック
    /// </summary>
    private bool IsCannotPlayGameWithAccountBan()
    {
        // No ban record means play is allowed; otherwise the ban's own IsCannotPlay decides.
        if (SVO.user_data.accountBanVo == null)
        {
            return false;
        }

        return SVO.user_data.accountBanVo.IsCannotPlay();
    }

    /// <summary>
    /// 引き継ぎロード
    /// </summary>
    private void LoadTakeover(System.Action callbackSuccess, System.Action callbackTakeoverDeviatedId)
    {
        // The loading view and a touch mask block input during the server calls, then the takeover
        // scene loads additively.
        SA.m_APILoadingCtrl.OpenRq();

        // サーバ通信中の操作を防止
        SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);

        SA.m_SQManager.LoadAsyncAdditive(
            SQManager.SQ.TAKEOVER
            , () =>
            {
                // Login starts before the two callbacks are handed to SQ_Takeover.Instance, all
                // inside the load-complete callback.
                SQ_Takeover.Instance.StartLogin();

                SQ_Takeover.Instance.SetCallbackLoginSuccess(callbackSuccess);
                SQ_Takeover.Instance.SetCallbackTakeoverDeviatedId(callbackTakeoverDeviatedId);
            }
        );
    }

    /// <summary>
    /// ダイアログで復旧する
    /// </summary>
    private void ShowDialogWithRecover(MODE nextMode)
    {
        // The dialog has one button, which closes it and moves to nextMode.
        var message = internal_text_mast_Proxy.Get_string("SHOP_IAP_EXIST_RECOVER_MESSAGE");
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
            a_Title: internal_text_mast_Proxy.Get_string("TEXT_CONFIRM"),
            a_Message: message,
            a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
            a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                ModeChange(nextMode);
                SA.m_SoundManagerCtrl.PlayCommonSE((int)OutGameConst.SE_COMMON.REQSTLIST_RECEIVE_2);
            },
            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);
    }

    /// <summary>
    /// ダイアログで復元成功
    /// </summary>
    private void ShowDialogSuccessRecovery()
    {
        // Closing only closes the dialog; FINISHED_RECOVER_INIT has already moved to CLICK_INIT.
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
            a_Title: string.Empty,
            a_Message: internal_text_mast_Proxy.Get_string("PURCHASE_RECOVERY_SUCCESS_MESSAGE"),
            a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
            a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE((int)OutGameConst.SE_COMMON.REQSTLIST_RECEIVE_2);
            },
            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);
    }

    /// <summary>
    /// ダイアログで復元失敗
    /// </summary>
    private void ShowDialogFailedRecovery()
    {
        // Parks the mode first so Update idles; closing moves to GAME_START_CLOSE_INIT, so a
        // failed recovery still proceeds to the next scene.
        ModeChange(MODE.ERROR_DIALOG_LOOP);
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
            a_Title: string.Empty,
            a_Message: internal_text_mast_Proxy.Get_string("PURCHASE_RECOVERY_FAILED_MESSAGE"),
            a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null,
            a_R_Active: true, a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), a_R_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE((int)OutGameConst.SE_COMMON.REQSTLIST_RECEIVE_2);
                ModeChange(MODE.GAME_START_CLOSE_INIT);
            },
            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null);
    }

    private void LoadSNSLinkStatus()
    {
        // A missing key reads as 0, so only a saved 1 counts as a completed mission.
        m_IsLinkTwitter = PlayerPrefs.GetInt(OutGameConst.key_CompleteTwitterLinkMission, 0);
        m_IsLinkLine = PlayerPrefs.GetInt(OutGameConst.key_CompleteLineLinkMission, 0);
    }

    private void SaveSNSLinkStatus()
    {
        // Both flags are written together and saved at once.
        PlayerPrefs.SetInt(OutGameConst.key_CompleteTwitterLinkMission, m_IsLinkTwitter);
        PlayerPrefs.SetInt(OutGameConst.key_CompleteLineLinkMission, m_IsLinkLine);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Lineの連携状況を確認し、ゲームスタート表示フローを進める
    /// </summary>
    private void CheckLineLinkStatusModeChange(bool isSaveLinkStatus = false)
    {
        // 未連携のミッションがあれば
        if (m_CheckLineLink == true)
        {
            // Line連携済みならミッション達成リクエストを送る
            if (m_IsLineLinkage == true)
            {
                // A pending Line mission with a linked Line account sends the mission request; in
                // the other cases the flags are saved only when isSaveLinkStatus is true, and the
                // start buttons open.
                m_LinkSNSType = LINE_LINK;
                ModeChange(MODE.SNS_LINK_MISSION_API_INIT);
            }
            else
            {
                if(isSaveLinkStatus == true)
                {
                    SaveSNSLinkStatus();
                }

                ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
            }
        }
        else
        {
            if (isSaveLinkStatus == true)
            {
                SaveSNSLinkStatus();
            }

            ModeChange(MODE.GAME_START_BUTTON_OPEN_INIT);
        }
    }

    /// <summary>
    /// 引き継ぎのリトライ上限に達した場合にプレイヤーに向けて表示するダイアログを表示
    /// </summary>
    private void ShowTakeoverInformationDialog()
    {
        // Parks the mode, formats the message with the saved app name, and the close button calls
        // ErrorFinish, whose outcome depends on m_ResponceCode from the last HandleError.
        ModeChange(MODE.ERROR_DIALOG_LOOP);
        string message = string.Format(internal_text_mast_Proxy.Get_string("TAKE_OVER_DEVIATED_ID_RETRY"), m_TakeoverDevitedIdForAppName);

        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
            a_Title: null,
            a_Message: message,
            a_L_Active: false,
            a_L_Label: string.Empty,
            a_L_Callback: null,
            a_R_Active: true,
            a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
            a_R_Callback: () =>
            {
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                ErrorFinish();
            },
            a_C_Active: false,
            a_C_Label: string.Empty,
            a_C_Callback: null); 
    }

    /// <summary>
    /// 引き継ぎエラーのデバッグで擬似的にエラー発生
    /// 設定タブでエラーを選択不可能に設定している場合でもタイトルでエラー発生できるようにする処理
    /// </summary>
    private bool DebugDeviatedIdError(SVO.DeviatedIdErrorMode errorMode)
    {
        // When the debug mode matches this step it acts like a failed step: closes loading, counts
        // a retry and shows either the limit dialog or HandleError("testError"); true tells the
        // caller to stop.
        if (SVO.m_DeviatedDebugModde == errorMode)
        {
            SA.m_APILoadingCtrl.CloseRq();
            SVO.m_DeviatedIdRetryCount++;

            if (SVO.m_DeviatedIdRetryCount >= TAKEOVER_RETRY_MAX_COUNT)
            {
                this.ShowTakeoverInformationDialog();
            }
            else
            {
                HandleError("testError");
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// シーン遷移監視
    /// </summary>
    private void OnSceneChanged(Scene scene1, Scene scene2)
    {
        // Every scene change sets landscape-only auto-rotation.
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;

        // 次にSQ_GameStart画面以外に遷移しようとした時にチェックを走らせる
        if (!SA.m_GoogleLoginFlag.Flag && !scene2.name.Equals("SQ_GameStart"))
        {
            // Googleログイン関連
            FirebaseAuth auth = FirebaseAuth.DefaultInstance;

            // The Google flag must be off, the new scene must not be SQ_GameStart, and a Firebase
            // user must be signed in; then the account is looked up, and a match on both device id
            // and SVO.user_id does nothing.
            if (auth.CurrentUser != null)
            {
                GoogleProxy.Search_Call(
                    auth.CurrentUser.UserId,
                    (int memid, string deviceid) =>
                    {
                        if (deviceid.Equals(SystemInfo.deviceUniqueIdentifier) && memid == SVO.user_id)
                        {
                            return;
                        }

                        // Otherwise a fixed-text dialog opens whose one button signs out of
                        // Firebase and Google, clears local login data and saved prefs, counts
                        // down pooled items and quits the application.
                        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_MIDDLE,
                                                     "Google 타기기 연동 관련 안내",
                                                     "해당 Google 아이디의 연동이 다른 기계에서 이루어져 이 기기의 연동을 종료합니다.\n\n게임을 종료합니다.",
                                                     false,
                                                     null,
                                                     null,
                                                     true,
                                                     "확인",
                                                     () => {

                                                         // 端末のログステータス初期化
                                                         auth.SignOut();
                                                         GoogleSignIn.DefaultInstance.SignOut();

                                                         // ローカルログイン情報の初期化
                                                         SakashoUserToken.ClearDeviceLoginData();
                                                         // プレイヤーステータスの初期化
                                                         OutGameUtility.DeletePlayerPrefs();

                                                         SA.poolDictionaryCtrl.CountDownPoolItems(true);

                                                         Application.Quit();
                                                     },
                                                     false,
                                                     null,
                                                     null,
                                                     false,
                                                     true);
                    },
                    null
                    );
            }
        }
    }

    /// <summary>
    /// モード
    /// </summary>
    public enum MODE
    {
        /// <summary>
        /// NONE is the field's initial value and the end state after FINISH or ERROR_FINISH; each
        /// member name reaches SetCurrentSQMode as text, so renaming a member changes the string
        /// sent.
        /// </summary>
        NONE,
        START,
        SAKASHO_INITIALIZED,
        LOAD_INTERNAL_SOUND_INIT,
        LOAD_INTERNAL_SOUND_LOOP,
        FIRST_GET_STATIC_DATA_API_INIT,
        FIRST_GET_STATIC_DATA_API_LOOP,
        GET_SAKASHO_ASSET_BASE_URL_INIT,
        GET_SAKASHO_ASSET_BASE_URL_LOOP,
        GPGS_SYSTEM_INIT,
        GPGS_SYSTEM_FINISH,
        GPGS_LOGIN_START,
        GPGS_LOGIN_LOOP,
        GPGS_LOGIN_BTN_ON,
        GPGS_LOGIN_BTN_OFF,
        LOAD_INIT,
        LOAD_LOOP,
        GAME_START_OPEN_INIT,
        GAME_START_OPEN_LOOP,
        GAME_START_BUTTON_OPEN_INIT,
        GAME_START_BUTTON_OPEN_LOOP,
        GET_LINE_LINK_STATUS_INIT,
        GET_LINE_LINK_STATUS_LOOP,
        GET_SNS_MISSION_STATUS_INIT,
        GET_SNS_MISSION_STATUS_LOOP,
        TWITTER_LINK_STATUS_CHECK_INIT,
        TWITTER_LINK_STATUS_CHECK_LOOP,
        SNS_LINK_MISSION_API_INIT,
        SNS_LINK_MISSION_API_LOOP,
        BAN_USER_CHECK_INIT,
        BAN_USER_CHECK_LOOP,
        BEFORE_CALL_APIS_INIT,
        BEFORE_CALL_APIS_LOOP,
        GET_STATIC_DATA_API_INIT,
        GET_STATIC_DATA_API_LOOP,
        SAKASHO_GET_PLAYER_STATUS_INIT,
        SAKASHO_GET_PLAYER_STATUS_LOOP,
        SAKASHO_CREATE_PLAYER_INIT,
        SAKASHO_CREATE_PLAYER_LOOP,
        SAKASHO_GET_LINKAGE_TOKEN_INIT,
        SAKASHO_GET_LINKAGE_TOKEN_LOOP,
        CREATE_UUID_INIT,
        CREATE_UUID_LOOP,
        CREATE_SESSION_INIT,
        CREATE_SESSION_LOOP,
        GOOGLE_CREATE_SESSION_INIT,
        GOOGLE_CREATE_SESSION_LOOP,
        UPDATE_SAKASHO_TOKEN_INIT,
        UPDATE_SAKASHO_TOKEN_LOOP,
        GET_INQUIRY_COUNT_API_INIT,
        GET_INQUIRY_COUNT_API_LOOP,
        ACCEPT_PUSH_NOTIFICATION_IOS_SET,
        ACCEPT_PUSH_NOTIFICATION_INIT,
        ACCEPT_PUSH_NOTIFICATION_LOOP,
        INFORMATION_WEB_VIEW_OPEN_INIT,
        INFORMATION_WEB_VIEW_OPEN_LOOP,
        NEWS_INIT,
        NEWS_LOOP,
        GET_USER_DATA_API_INIT,
        GET_USER_DATA_API_LOOP,
        LOAD_USERDATA_TO_SAKASHO_INIT,
        LOAD_USERDATA_TO_SAKASHO_LOOP,
        CLICK_INIT,
        CLICK_LOOP,
        CHECK_SIGNATURE_INIT,
        GET_PAYMENTS_INIT,
        GET_PAYMENTS_NEXT,
        GET_PAYMENTS_NEX2,
        GET_PAYMENTS_LOOP,
        GET_PAYMENTS_SKIP,
        QUITDIALOG_INIT,
        QUITDIALOG_WAIT,
        QUITDIALOG_EXIT,
        CHECK_RECOVER_IAP_INIT,
        CHECK_RECOVER_IAP_NEXT,
        CHECK_RECOVER_IAP_LOOP,
        SHOW_RECOVER_IAP_INIT,
        SHOW_RECOVER_IAP_LOOP,
        RUN_RECOVER_IAP_INIT,
        RUN_RECOVER_IAP_NEXT,
        RUN_RECOVER_IAP_LOOP,
        IAP_SYNC_INIT,
        IAP_SYNC_LOOP,
        FINISHED_RECOVER_INIT,
        FINISHED_RECOVER_LOOP,
        GAME_START_CLOSE_INIT,
        GAME_START_CLOSE_LOOP,
        DELETE_ALL_RESOURCES_DIALOG_INIT,
        DELETE_ALL_RESOURCES_DIALOG_LOOP,
        DELETE_ALL_RESOURCES_CONFIRM_DIALOG_INIT,
        DELETE_ALL_RESOURCES_CONFIRM_DIALOG_LOOP,
        DELETE_ALL_RESOURCES_INIT,
        DELETE_ALL_RESOURCES_LOOP,
        MAINTENANCE_INIT,
        MAINTENANCE_LOOP,
        TERMS_OF_SERVICE_WEBVIEW_INIT,
        TERMS_OF_SERVICE_WEBVIEW_LOOP,
        TAKEOVER_DEVIATED_ID_DIALOG_INIT,
        TAKEOVER_DEVIATED_ID_DIALOG_LOOP,
        TAKEOVER_SAKASHO_GET_LINKAGE_TOKEN_INIT,
        TAKEOVER_SAKASHO_GET_LINKAGE_TOKEN_LOOP,
        TAKEOVER_ACTIVATE_DEVICE_API_INIT,
        TAKEOVER_ACTIVATE_DEVICE_API_LOOP,
        TAKEOVER_SUCCESS_DIALOG_INIT,
        TAKEOVER_SUCCESS_DIALOG_LOOP,
        /// <summary>
        /// Target of HandleError and the dialog helpers while a dialog waits for the player.
        /// </summary>
        ERROR_DIALOG_LOOP,
        FINISH,
        ERROR_FINISH,
    }
}
