/*
 * Runs the startup splash sequence as a per-frame state machine. Update switches on m_Mode: each
 * *_INIT state does one-time work and moves to a *_LOOP state, which either polls a condition or
 * idles until a dialog button callback, the skip button or the permission coroutine calls
 * ModeChange. After three logos play or are skipped, advertisement sound files are deleted, and an
 * optional cache-clear flow with two confirmation dialogs can wipe local asset bundles. The
 * storage permission is then checked and requested, with a second refusal quitting the app, and on
 * first run the user is asked about push notices through Firebase topic subscription. The sequence
 * ends by loading GAME_START once the loading view opened earlier reports open; because all
 * dialogs share SA.m_CommonDialogCtrl, several states wait for IsClose before opening the next
 * dialog.
 */
using System.Threading.Tasks;
using System.Collections;
using Firebase.Messaging;

using UnityEngine;
using UnityEngine.UI;


public class SQ_LogoCtrl : MonoBehaviour
{
    /// <summary>
    /// States come mostly in INIT/LOOP pairs: an INIT case runs once and switches to its LOOP, and
    /// LOOP cases with an empty body wait only for callbacks. NONE has no case in Update, so once
    /// it is reached this component does no more per-frame work.
    /// </summary>
    public enum MODE
    {
        NONE,

        START,

        LOGO0_INIT,
        LOGO0_LOOP,

        LOGO1_INIT,
        LOGO1_LOOP,

        LOGO2_INIT,
        LOGO2_LOOP,

        LOGO_SKIP,

        DELETE_ADV_SOUND_RESOURCE,
        DELETE_ALL_RESOURCES_DIALOG_INIT,
        DELETE_ALL_RESOURCES_DIALOG_LOOP,
        DELETE_ALL_RESOURCES_CONFIRM_DIALOG_INIT,
        DELETE_ALL_RESOURCES_CONFIRM_DIALOG_LOOP,
        DELETE_ALL_RESOURCES_INIT,
        DELETE_ALL_RESOURCES_LOOP,
        DELETE_ALL_RESOURCES_DIALOG_CLOSE_INIT,
        DELETE_ALL_RESOURCES_DIALOG_CLOSE_LOOP,

        PERMISSION_CHECK_INIT,
        PERMISSION_CHECK_LOOP,
        PERMISSION_DESCRIPTION_INIT,
        PERMISSION_DESCRIPTION_LOOP,

        PUSH_CHECK_INIT,
        PUSH_CHECK_LOOP,

        FINISH,
    }

    /// <summary>
    /// Serialized so the current state shows in the Inspector; all changes go through ModeChange so
    /// SQManager is told as well.
    /// </summary>
    [SerializeField]
    private MODE m_Mode;

    BaseDebug m_BaseDebug = new BaseDebug();

    [SerializeField]
    private LogoCtrl m_LogoCtrl0;
    [SerializeField]
    private LogoCtrl m_LogoCtrl1;
    [SerializeField]
    private LogoCtrl m_LogoCtrl2;

    [SerializeField]
    private LogoCacheClearTouchCtrl m_LogoCacheClearTouchCtrl;
    [SerializeField]
    private Text m_CacheClearWarning;

    [SerializeField]
    private ButtonCtrl m_ButtonCtrl;
    [SerializeField]
    private GameObject m_ButtonPlane;

    /// <summary>
    /// Set to true when the user confirms the permission description dialog for the first time;
    /// reaching PERMISSION_DESCRIPTION_INIT again with it set quits the application.
    /// </summary>
    bool IsPermissionDenied = false;

    [SerializeField, Space(5), Header("IPhoneX対応用")]
    private RectTransform m_BackgroundTransform;


    private void Awake()
    {
        m_BaseDebug.on = true;

        // Wired in Awake so the skip button already has its handler before Start puts the machine
        // into START.
        m_ButtonCtrl.SetOnPointerClickCallback(OnClickButtonSkip);
    }

    private void Start()
    {
        ModeChange(MODE.START);
        SA.m_HadoopLogManager.Add("LOGO_START");
    }

    /// <summary>
    /// Every state change in this class passes through here, so SQManager receives the enum name as
    /// a string (e.g. "LOGO1_LOOP") each time; the null check lets the scene run without an
    /// SQManager.
    /// </summary>
    public void ModeChange(MODE mode)
    {
        m_Mode = mode;
        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    private void Update()
    {
        switch (m_Mode)
        {
            case MODE.START:
                {
                    m_BaseDebug.Log("開始");

                    // Initialized before any logo runs; its IsActiveClear result later decides
                    // whether the cache-clear dialogs appear.
                    m_LogoCacheClearTouchCtrl.Init();

                    ModeChange(MODE.LOGO0_INIT);
                }
                break;

            case MODE.LOGO0_INIT:
                {
                    m_BaseDebug.Log("Logo0");

                    m_LogoCtrl0.Run();

                    ModeChange(MODE.LOGO0_LOOP);

                    // 処理を進めた時点で操作ボタンを表示しておく
                    SetActiveButtonPlane(true);
                }
                break;

            case MODE.LOGO0_LOOP:
                // Polled every frame; the next logo starts only after this one reports finished,
                // so the three logos play strictly one after another.
                if (m_LogoCtrl0.IsFinish() == true)
                {
                    ModeChange(MODE.LOGO1_INIT);
                }
                break;

            case MODE.LOGO1_INIT:
                {
                    m_BaseDebug.Log("Logo1");

                    m_LogoCtrl1.Run();

                    ModeChange(MODE.LOGO1_LOOP);

                    SetActiveButtonPlane(true);
                }
                break;

            case MODE.LOGO1_LOOP:
                if (m_LogoCtrl1.IsFinish() == true)
                {
                    ModeChange(MODE.LOGO2_INIT);
                }
                break;

            // Unlike the first two logos, the button plane is not shown again here; it keeps
            // whatever state it had, unless skip has already hidden it.
            case MODE.LOGO2_INIT:
                {
                    m_BaseDebug.Log("Logo2");

                    m_LogoCtrl2.Run();

                    ModeChange(MODE.LOGO2_LOOP);
                }
                break;

            case MODE.LOGO2_LOOP:
                // Normal end of the logo run: hides the skip controls and joins the same state
                // that LOGO_SKIP leads to.
                if (m_LogoCtrl2.IsFinish() == true)
                {
                    // 操作ボタンを削除
                    SetActiveButtonPlane(false);

                    ModeChange(MODE.DELETE_ADV_SOUND_RESOURCE);
                }
                break;

            // Entered from OnClickButtonSkip. Only logos 1 and 2 are checked; logo 0 gets no
            // SkipOn call and is not waited on here.
            case MODE.LOGO_SKIP:
                {
                    if (m_LogoCtrl1.IsFinishOrNone() == true && m_LogoCtrl2.IsFinishOrNone() == true)
                    {
                        ModeChange(MODE.DELETE_ADV_SOUND_RESOURCE);
                    }
                }
                break;

            case MODE.DELETE_ADV_SOUND_RESOURCE:
                {
                    // Runs on both the normal and the skip path, before the cache-clear decision.
                    SA.m_Adx2Manager.DeleteAllAdvFiles();

                    // Without cache clear, the loading view opens now so FINISH can later wait on
                    // IsOpen; the cache-clear path opens it in
                    // DELETE_ALL_RESOURCES_DIALOG_CLOSE_LOOP instead.
                    if (m_LogoCacheClearTouchCtrl.IsActiveClear() == false)
                    {
                        SA.m_ChangeViewLoadingCtrl.OpenRq(null);
                        ModeChange(MODE.PERMISSION_CHECK_INIT);
                    }
                    else
                    {
                        ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_INIT);
                    }
                }
                break;

            case MODE.DELETE_ALL_RESOURCES_DIALOG_INIT:
                {
                    // The warning Text is optional; when assigned, it is attached to the dialog
                    // through AddDialogObject and shown only during this first dialog.
                    if (m_CacheClearWarning != null)
                    {
                        m_CacheClearWarning.text = internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_MESSAGE2");
                        SA.m_CommonDialogCtrl.AddDialogObject(m_CacheClearWarning.transform);
                        m_CacheClearWarning.gameObject.SetActive(true);
                    }

                    // First dialog: the left No button goes straight to the close path, and the
                    // right Yes button closes this dialog and moves to the confirmation step,
                    // which waits for that close.
                    SA.m_CommonDialogCtrl.OpenRq(
                        CommonDialogCtrl.TYPE_SMALL,
                        internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_TITLE"),    // タイトル
                        internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_MESSAGE"),  // メッセージ
                        true,
                        internal_text_mast_Proxy.Get_string("TEXT_NO"),                     // 左側のテキスト
                        () =>
                    {
                        // 左側のテキスト

                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_ERROR);

                        // This callback does not call CloseRq itself;
                        // DELETE_ALL_RESOURCES_DIALOG_CLOSE_INIT issues it on the next Update.
                        ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_CLOSE_INIT);
                    },
                        false, string.Empty, null, // 中側のテキスト
                        true, internal_text_mast_Proxy.Get_string("TEXT_YES"),              // 右側のテキスト
                        () =>
                    {
                        // 右側のテキスト

                        SA.m_CommonDialogCtrl.CloseRq();

                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);

                        ModeChange(MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_INIT);
                    }
                    );

                    // These styling calls come after OpenRq, so they apply to the dialog just
                    // requested.
                    SA.m_CommonDialogCtrl.EnableMessageRichText(true);
                    SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
                    SA.m_CommonDialogCtrl.SetMessageAlignment(TextAnchor.UpperCenter);

                    ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_LOOP);
                }
                break;

            // Idle: only the two button callbacks above leave this state.
            case MODE.DELETE_ALL_RESOURCES_DIALOG_LOOP:
                break;

            case MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_INIT:
                {
                    // Waits until the shared dialog reports closed after the Yes callback's
                    // CloseRq, so the second OpenRq does not overlap the first dialog.
                    if (SA.m_CommonDialogCtrl.IsClose() == true)
                    {
                        if (m_CacheClearWarning != null)
                        {
                            m_CacheClearWarning.gameObject.SetActive(false);
                        }
                        
                        SA.m_CommonDialogCtrl.OpenRq(
                            CommonDialogCtrl.TYPE_SMALL,
                            null,  // タイトル
                            internal_text_mast_Proxy.Get_string("CACHE_CLEAR_CONFIRM_DIALOG_MESSAGE"),  // メッセージ
                            true,
                            internal_text_mast_Proxy.Get_string("TEXT_NO"),                     // 左側のテキスト
                            () =>
                            {
                            // 左側のテキスト

                            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_ERROR);

                                ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_CLOSE_INIT);
                            },
                            false, string.Empty, null, // 中側のテキスト
                            true, internal_text_mast_Proxy.Get_string("TEXT_YES"),              // 右側のテキスト
                            () =>
                            {
                            // 右側のテキスト

                            SA.m_CommonDialogCtrl.CloseRq();

                                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);

                                ModeChange(MODE.DELETE_ALL_RESOURCES_INIT);
                            }
                        );

                        SA.m_CommonDialogCtrl.EnableOutLine(true, OutGameConst.Warning_Text_Outline_color);
                        SA.m_CommonDialogCtrl.EnableMessageRichText(true);

                        ModeChange(MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_LOOP);
                    }
                }
                break;

            // Reapplies the white left button image every frame while the confirmation dialog is
            // open, whereas the first dialog sets it once after OpenRq.
            case MODE.DELETE_ALL_RESOURCES_CONFIRM_DIALOG_LOOP:
                SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

                break;

            case MODE.DELETE_ALL_RESOURCES_INIT:
                {
                    // Same wait as in the confirmation step; nothing is deleted until the
                    // confirmation dialog has closed.
                    if (SA.m_CommonDialogCtrl.IsClose() == true)
                    {
                        // 更新情報含め削除
                        SA.m_AssetBundleManager.mfAssetBundleDeleteAll();
                        // Besides the bundles, the local asset bundle list for update type NOW and
                        // the zip list JSON are both cleared.
                        SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.NOW);
                        SA.m_AssetBundleManager.mfClearAssetBundleZipListJsonToLocal();

                        // The result dialog has only a middle OK button, and its callback leads
                        // into the shared close path.
                        SA.m_CommonDialogCtrl.OpenRq(
                            CommonDialogCtrl.TYPE_SMALL,
                            internal_text_mast_Proxy.Get_string("CACHE_CLEAR_DIALOG_TITLE"),    // タイトル
                            internal_text_mast_Proxy.Get_string("CACHE_CLEAR_RESULT_DIALOG_MESSAGE"),  // メッセージ
                            false, string.Empty, null, // 左側のテキスト
                            true, internal_text_mast_Proxy.Get_string("TEXT_OK"),              // 中側のテキスト
                            () =>
                            {
                                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);

                                ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_CLOSE_INIT);
                            },
                            false, string.Empty, null, // 右側のテキスト
                            false, true);

                        ModeChange(MODE.DELETE_ALL_RESOURCES_LOOP);
                    }
                }
                break;

            // Idle until the OK callback of the result dialog moves on.
            case MODE.DELETE_ALL_RESOURCES_LOOP:
                break;

            // Shared exit for every cache-clear branch: No on either dialog, or OK on the result
            // dialog.
            case MODE.DELETE_ALL_RESOURCES_DIALOG_CLOSE_INIT:
                {
                    SA.m_CommonDialogCtrl.CloseRq();

                    ModeChange(MODE.DELETE_ALL_RESOURCES_DIALOG_CLOSE_LOOP);
                }
                break;

            case MODE.DELETE_ALL_RESOURCES_DIALOG_CLOSE_LOOP:
                {
                    // Once the dialog is closed, the warning Text is destroyed through
                    // MemUtil.SafeDestroy by ref and the loading view is opened, and the flow then
                    // rejoins the no-clear path at the permission check.
                    if (SA.m_CommonDialogCtrl.IsClose() == true)
                    {
                        if (m_CacheClearWarning != null)
                        {
                            MemUtil.SafeDestroy(ref m_CacheClearWarning);
                        }

                        SA.m_ChangeViewLoadingCtrl.OpenRq(null);
                        ModeChange(MODE.PERMISSION_CHECK_INIT);
                    }
                }
                break;

            case MODE.PERMISSION_CHECK_INIT:
                {
                    // Only WRITE_EXTERNAL_STORAGE decides the outcome; if it is already granted,
                    // all permission dialogs are skipped.
                    if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE) == true)
                    {
                        ModeChange(MODE.PUSH_CHECK_INIT);
                    }
                    else
                    {
                        // Consent dialog text is hard-coded in Korean rather than looked up
                        // through internal_text_mast_Proxy; its single middle button closes the
                        // dialog, requests the permission and moves to PERMISSION_CHECK_LOOP.
                        SA.m_CommonDialogCtrl.OpenRq(
                            CommonDialogCtrl.TYPE_SMALL,
                            "권한 사용을 위한 동의",    // タイトル
                            "게임을 플레이하기 위해서는 아래의 권한이 필요합니다.\n\n필수 권한 : 사진, 미디어, 파일 엑세스\n게임 설치, 업데이트 데이터 저장\n\n선택 권한 : 카메라\nAR 카메라 기능 사용",  // メッセージ
                            false, null, null, // 左側のテキスト
                            true, "승인",              // 中側のテキスト
                            () =>
                            {
                                SA.m_CommonDialogCtrl.CloseRq();

                                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);

                                // The result is not read here; OnApplicationPause reads it when
                                // the app resumes from the Android permission prompt.
                                UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
                                ModeChange(MODE.PERMISSION_CHECK_LOOP);
                            },
                            false, null, null, // 右側のテキスト
                            false, true);

                        // Waits here until the consent button is pressed.
                        ModeChange(MODE.PERMISSION_DESCRIPTION_LOOP);
                    }
                }
                break;

            // Idle until OnApplicationPause(false) starts OnPermissionRequestResult, which leaves
            // this state through OnPermissionAllow or OnPermissionDeny.
            case MODE.PERMISSION_CHECK_LOOP:
                break;

            case MODE.PERMISSION_DESCRIPTION_INIT:
                {
                    // On the second visit the app quits. m_Mode is not changed in this branch, so
                    // it runs again each frame until the quit takes effect.
                    if (IsPermissionDenied == true)
                    {
                        // 2번 거부 시, 종료
                        Application.Quit();
                    }
                    else
                    {
                        SA.m_CommonDialogCtrl.OpenRq(
                            CommonDialogCtrl.TYPE_SMALL,
                            null,    // タイトル
                            internal_text_mast_Proxy.Get_string("PERMISSION_DESC_MESSAGE"),  // メッセージ
                            false, null, null, // 左側のテキスト
                            true, "확인",              // 中側のテキスト
                            () =>
                            {
                                SA.m_CommonDialogCtrl.CloseRq();

                                // Plays the error sound, then returns to PERMISSION_CHECK_INIT,
                                // which shows the consent dialog and requests the permission once
                                // more.
                                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_ERROR);

                                ModeChange(MODE.PERMISSION_CHECK_INIT);
                                // Both statements run in the same callback before the next Update,
                                // so setting the flag after ModeChange still takes effect before
                                // PERMISSION_DESCRIPTION_INIT can run again.
                                IsPermissionDenied = true;
                            },
                            false, null, null, // 右側のテキスト
                            false, true);

                        ModeChange(MODE.PERMISSION_DESCRIPTION_LOOP);
                    }
                }
                break;

            case MODE.PERMISSION_DESCRIPTION_LOOP:
                break;

            case MODE.PUSH_CHECK_INIT:
                {
                    // Reading with a default of 0 and writing the value back creates the key if it
                    // is missing. 0 means the push question has not been answered; every result
                    // dialog in SetupPush sets it to 1, so the question is asked only once.
                    PlayerPrefs.SetInt("PUSH_FLAG", PlayerPrefs.GetInt("PUSH_FLAG", 0));
                    if (PlayerPrefs.GetInt("PUSH_FLAG") == 0)
                    {
                        SetupPush();
                        ModeChange(MODE.PUSH_CHECK_LOOP);
                    }
                    else
                    {
                        ModeChange(MODE.FINISH);
                    }
                }
                break;

            // Idle; only the OK buttons of the result dialogs opened by SetupPush move on to
            // FINISH.
            case MODE.PUSH_CHECK_LOOP:
                break;

            case MODE.FINISH:
                {
                    // Both routes into the permission check opened the loading view with
                    // OpenRq(null); the scene load waits until that view reports open.
                    if (SA.m_ChangeViewLoadingCtrl.IsOpen() == true)
                    {
                        SA.m_SQManager.LoadAsync(SQManager.SQ.GAME_START);

                        // NONE has no case, so Update stops here and LoadAsync is called only
                        // once.
                        ModeChange(MODE.NONE);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hooked to m_ButtonCtrl in Awake. Hides the skip plane, calls SkipOn on logos 1 and 2 when
    /// they are assigned, and switches to LOGO_SKIP whatever the current logo state.
    /// </summary>
    public void OnClickButtonSkip()
    {
        SetActiveButtonPlane(false);

        // NONEでなければ
        if (null != m_LogoCtrl1)
        {
            m_LogoCtrl1.SkipOn();
        }

        if (null != m_LogoCtrl2)
        {
            m_LogoCtrl2.SkipOn();
        }

        ModeChange(MODE.LOGO_SKIP);
    }

    /// <summary>
    /// Called with true at LOGO0_INIT and LOGO1_INIT, and with false when logo 2 finishes or skip
    /// is pressed.
    /// </summary>
    public void SetActiveButtonPlane(bool isActive)
    {
        m_ButtonPlane.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Called from OnPermissionRequestResult when storage permission is granted; moves on to the
    /// push check.
    /// </summary>
    public void OnPermissionAllow()
    {
        Debug.LogWarning("OnPermissionAllow");
        ModeChange(MODE.PUSH_CHECK_INIT);
    }

    /// <summary>
    /// Called when permission is still not granted after resume; PERMISSION_DESCRIPTION_INIT then
    /// shows the explanation, or quits on the second refusal.
    /// </summary>
    public void OnPermissionDeny()
    {
        Debug.LogWarning("OnPermissionDeny");
        ModeChange(MODE.PERMISSION_DESCRIPTION_INIT);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // The check starts only when the app resumes while waiting on the permission request;
        // pauses and resumes in any other mode are ignored.
        if (pauseStatus == false && m_Mode == MODE.PERMISSION_CHECK_LOOP)
        {
            StartCoroutine(OnPermissionRequestResult());
        }
    }

    /// <summary>
    /// 権限リクエストの結果を待つ
    /// ※ 権限の結果要求をしただけでは、権限のチェック結果が返ってこない模様。
    /// </summary>
    private IEnumerator OnPermissionRequestResult()
    {
        // WaitForSeconds counts scaled time, so this 0.3 s delay depends on Time.timeScale;
        // afterwards exactly one of the two handlers is called.
        yield return new WaitForSeconds(0.3f);

        if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE) == true)
        {
            OnPermissionAllow();
        }
        else
        {
            OnPermissionDeny();
        }
    }

    /// <summary>
    /// Asks whether to receive notice pushes: No unsubscribes from the Firebase topic "pushlive"
    /// and Yes subscribes to it. The dialog closes before the async call starts, and the outcome
    /// appears in a follow-up dialog whose OK button saves PlayerPrefs and switches to FINISH.
    /// </summary>
    private void SetupPush()
    {
        SA.m_CommonDialogCtrl.OpenRq(
                CommonDialogCtrl.TYPE_SMALL,
                "공지사항 알림",    // タイトル
                "공지사항 알림(운영 푸쉬 메세지)를 받으시겠습니까?\n\n공지사항 알림은 설정에서 다시 바꾸실 수 있습니다.",  // メッセージ

                true, "아니요", () =>
                {
                // 左側のテキスト

                SA.m_CommonDialogCtrl.CloseRq();

                    // The continuation checks IsCanceled first, then IsFaulted, and treats any
                    // other completion as success.
                    var unsubscribeTask = FirebaseMessaging.UnsubscribeAsync("pushlive");
                    // FromCurrentSynchronizationContext captures the context of the thread running
                    // this button callback, so the continuation that opens dialogs and writes
                    // PlayerPrefs runs there rather than on a thread-pool thread.
                    unsubscribeTask.ContinueWith(
                      (Task task) =>
                      {
                          if (task.IsCanceled == true)
                          {
                              SA.m_CommonDialogCtrl.OpenRq(
                                  CommonDialogCtrl.TYPE_SMALL,
                                  "공지사항 알림",    // タイトル
                                  "공지사항 알림 끄기에 실패하였습니다.",  // メッセージ
                                  false, null, null, // 左側のテキスト
                                  true, "확인",              // 中側のテキスト
                                  () =>
                                  {
                                      // On failure the stored switch keeps its value (written back
                                      // with a default of 0 when missing), but PUSH_FLAG still
                                      // becomes 1, so the question is not asked again.
                                      PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", 0));
                                      PlayerPrefs.SetInt("PUSH_FLAG", 1);
                                      PlayerPrefs.Save();

                                      SA.m_CommonDialogCtrl.CloseRq();
                                      ModeChange(MODE.FINISH);
                                  },
                                  false, null, null, // 右側のテキスト
                                  false, true);
                          }
                          else if (task.IsFaulted == true)
                          {
                              // Only the faulted branches close the API loading view before
                              // showing their dialog.
                              SA.m_APILoadingCtrl.CloseRq();

                              SA.m_CommonDialogCtrl.OpenRq(
                                  CommonDialogCtrl.TYPE_SMALL,
                                  "공지사항 알림",    // タイトル
                                  "공지사항 알림 끄기에 실패하였습니다.",  // メッセージ
                                  false, null, null, // 左側のテキスト
                                  true, "확인",              // 中側のテキスト
                                  () =>
                                  {
                                      PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", 0));
                                      PlayerPrefs.SetInt("PUSH_FLAG", 1);
                                      PlayerPrefs.Save();

                                      SA.m_CommonDialogCtrl.CloseRq();
                                      ModeChange(MODE.FINISH);
                                  },
                                  false, null, null, // 右側のテキスト
                                  false, true);
                          }
                          else
                          {
                              // The success message appends the current local time in yyyy/MM/dd
                              // HH:mm:ss format.
                              SA.m_CommonDialogCtrl.OpenRq(
                                  CommonDialogCtrl.TYPE_SMALL,
                                  "공지사항 알림",    // タイトル
                                  "공지사항 알림 끄기에 성공하였습니다.\n거부 시간 : " + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),  // メッセージ
                                  false, null, null, // 左側のテキスト
                                  true, "확인",              // 中側のテキスト
                                  () =>
                                  {
                                      // A successful unsubscribe stores the switch as 0; the
                                      // subscribe path stores 1.
                                      PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", 0);
                                      PlayerPrefs.SetInt("PUSH_FLAG", 1);
                                      PlayerPrefs.Save();

                                      SA.m_CommonDialogCtrl.CloseRq();
                                      ModeChange(MODE.FINISH);
                                  },
                                  false, null, null, // 右側のテキスト
                                  false, true);
                          }
                      }, TaskScheduler.FromCurrentSynchronizationContext());
                },
                false, null, null, // 中側のテキスト
                true, "예", () =>
                {
                // 右側のテキスト

                SA.m_CommonDialogCtrl.CloseRq();

                    // Mirrors the unsubscribe path, with the same cancel, fault and success
                    // branches, and stores a switch value of 1 on success.
                    var subscribeTask = FirebaseMessaging.SubscribeAsync("pushlive");
                    subscribeTask.ContinueWith(
                      (Task task) =>
                      {
                          if (task.IsCanceled == true)
                          {
                              SA.m_CommonDialogCtrl.OpenRq(
                                  CommonDialogCtrl.TYPE_SMALL,
                                  "공지사항 알림",    // タイトル
                                  "공지사항 알림 켜기에 실패하였습니다.",  // メッセージ
                                  false, null, null, // 左側のテキスト
                                  true, "확인",              // 中側のテキスト
                                  () =>
                                  {
                                      PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", 0));
                                      PlayerPrefs.SetInt("PUSH_FLAG", 1);
                                      PlayerPrefs.Save();

                                      SA.m_CommonDialogCtrl.CloseRq();
                                      ModeChange(MODE.FINISH);
                                  },
                                  false, null, null, // 右側のテキスト
                                  false, true);
                          }
                          else if (task.IsFaulted == true)
                          {
                              SA.m_APILoadingCtrl.CloseRq();

                              SA.m_CommonDialogCtrl.OpenRq(
                                  CommonDialogCtrl.TYPE_SMALL,
                                  "공지사항 알림",    // タイトル
                                  "공지사항 알림 켜기에 실패하였습니다.",  // メッセージ
                                  false, null, null, // 左側のテキスト
                                  true, "확인",              // 中側のテキスト
                                  () =>
                                  {
                                      PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", 0));
                                      PlayerPrefs.SetInt("PUSH_FLAG", 1);
                                      PlayerPrefs.Save();

                                      SA.m_CommonDialogCtrl.CloseRq();
                                      ModeChange(MODE.FINISH);
                                  },
                                  false, null, null, // 右側のテキスト
                                  false, true);
                          }
                          else
                          {
                              SA.m_CommonDialogCtrl.OpenRq(
                                  CommonDialogCtrl.TYPE_SMALL,
                                  "공지사항 알림",    // タイトル
                                  "공지사항 알림 켜기에 성공하였습니다.\n허가 시간 : " + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),  // メッセージ
                                  false, null, null, // 左側のテキスト
                                  true, "확인",              // 中側のテキスト
                                  () =>
                                  {
                                      PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", 1);
                                      PlayerPrefs.SetInt("PUSH_FLAG", 1);
                                      PlayerPrefs.Save();

                                      SA.m_CommonDialogCtrl.CloseRq();
                                      ModeChange(MODE.FINISH);
                                  },
                                  false, null, null, // 右側のテキスト
                                  false, true);
                          }
                      }, TaskScheduler.FromCurrentSynchronizationContext());
                },
                false,
                true
            );
    }
}
