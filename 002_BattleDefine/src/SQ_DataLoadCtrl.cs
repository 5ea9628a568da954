/*
 * Runs the data-loading screen as a per-frame state machine. Update switches on m_Mode: each
 * *_INIT step starts some work, such as a downloader, a coroutine, a dialog or an API call, and
 * then moves to a *_LOOP step. That loop step either polls for completion or idles until a
 * callback calls ModeChange. The usual order is: local asset check, ZIP list, permission, free
 * space, ZIP download and extraction, asset info JSON, asset bundle and Adx2 sound diff lists,
 * size confirmation, bundle and sound downloads, loading comic images, opening movie download,
 * Excel masters, resident resources, tap-to-start, optional opening movie and tutorial progress
 * API, and finally loading the next sequence. The value held in ZipDownloadStatus and a few
 * PlayerPrefs flags decides which of these steps are skipped or resumed. Errors open a dialog and
 * park the machine in ERROR_DIALOG_LOOP. For a retryable error, the dialog callback sends it back
 * to the loop step; otherwise it returns to the title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

/// <summary>
/// MonoBehaviour whose only public entry points, besides Unity messages, are OnPermissionAllow and
/// OnPermissionDeny; all other progress is made from Update or from callbacks registered there.
/// </summary>
public class SQ_DataLoadCtrl : MonoBehaviour 
{
    /// <summary>
    /// Each value is one step of the loading flow. Steps ending in INIT run once and change the
    /// mode in the same frame. Steps ending in LOOP are revisited every frame until polling or a
    /// callback advances them. Modes with no case in Update, such as ERROR_DIALOG_LOOP and NONE,
    /// make Update do nothing. ModeChange reports the value's name to SQManager, so renaming a
    /// value changes the reported string.
    /// </summary>
    public enum MODE
    {
        NONE = 0,                                       // なし

        START,                                          // 開始

        UI_LOAD_INIT,                                   // UIロード開始
        UI_OPEN_INIT,                                   // UI開始
        UI_OPEN_LOOP,                                   // UIオープン中
        UI_TOTAL_DOWNLOAD_LOAD_INIT,                    // UI一括DL画面開始
        UI_TOTAL_DOWNLOAD_OPEN_INIT,                    // UI一括DLオープン開始
        UI_TOTAL_DOWNLOAD_OPEN_LOOP,                    // UI一括DLオープン中

        ZIP_ASSET_CLEAR_CHECK_INIT,                     // ZIP・ダウンロード済みアセット不正チェック開始
        ZIP_ASSET_CLEAR_CHECK_LOOP,                     // ZIP・ダウンロード済みアセット不正チェック処理

        ZIP_DOWNLOAD_CHECK_INIT,                        // ZIPダウンロードチェック開始
        ZIP_DOWNLOAD_CHECK_LOOP,                        // ZIPダウンロードチェック中

        PERMISSION_CHECK_INIT,                          // Permissionチェック開始
        PERMISSION_CHECK_LOOP,                          // Permissionチェック中
        PERMISSION_DESCRIPTION_INIT,                    // Permissionの説明開始
        PERMISSION_DESCRIPTION_LOOP,                    // Permissionの説明中

        FREE_SIZE_CHECK_INIT,                           // フリーサイズチェック開始
        FREE_SIZE_CHECK_LOOP,                           // フリーサイズチェック中
        DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_INIT,           // 差分ダウンロードを行うサイズチェックダイアログ開始
        DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_LOOP,           // 差分ダウンロードを行うサイズチェックダイアログ中
        ZIP_DOWNLOAD_INIT,                              // ZIPダウンロード開始
        ZIP_DOWNLOAD_LOOP,                              // ZIPダウンロード中
        ZIP_EXTRACT_INIT,                               // ZIP解凍開始
        ZIP_EXTRACT_LOOP,                               // ZIP解凍中
        ZIP_EXTRACT_RETRY,                              // ZIP解凍再挑戦
        ZIP_EXTRACT_TITLE,                              // ZIP解凍タイトル戻り

        JSON_DOWNLOAD_ASSET_INFO_LIST_INIT,             // Json アセット情報リストダウンロード開始
        JSON_DOWNLOAD_ASSET_INFO_LIST_LOOP,             // Json アセット情報リストダウンロード中
        JSON_DOWNLOAD_ASSET_ONE_INFO_INIT,              // Json アセット一つずつの情報ダウンロード開始
        JSON_DOWNLOAD_ASSET_ONE_INFO_LOOP,              // Json アセット一つずつの情報ダウンロード中
        ZIP_ERROR,                                      // ZIP解凍エラー

        ASSETBUNDLEMANEGER_CHECK_LIST_INIT,             // アセットバンドルマネージャーのアセット差分リスト作成開始
        ASSETBUNDLEMANEGER_CHECK_LIST_LOOP,             // アセットバンドルマネージャーのアセット差分リスト作成中
        ASSETBUNDLEMANEGER_LOADALL_INIT,                // アセットバンドルマネージャーの差分ダウンロード中開始

        ASSETBUNDLEMANEGER_LOADALL_LOOP,                // アセットバンドルマネージャーの差分ダウンロード中ループ
        EXTERNAL_SOUND_CHECK_LIST_INIT,                 // Adx2の差分リスト作成開始
        EXTERNAL_SOUND_CHECK_LIST_LOOP,                 // Adx2の差分リスト作成中
        EXTERNAL_SOUND_INSTALL_INIT,                    // Adx2のサウンドのインストール開始
        EXTERNAL_SOUND_INSTALL_LOOP,                    // Adx2のサウンドのインストール中
        EXTERNAL_SOUND_INSTALL_END,                     // Adx2のサウンドのインストール終了

        LOADING_COMIC_IMAGE_API_INIT,                   // 読み込み画面用の漫画画像のAPI開始
        LOADING_COMIC_IMAGE_API_LOOP,                   // 読み込み画面用の漫画画像のAPI中

        LOADING_COMIC_IMAGE_DOWNLOAD_INIT,              // 読み込み画面用の漫画画像のダウンロード開始
        LOADING_COMIC_IMAGE_DOWNLOAD_LOOP,              // 読み込み画面用の漫画画像のダウンロード中

        LOADING_COMIC_IMAGE_ERROR_DIALOG_LISTCHECK,     // 読み込み画面用のダウンロード失敗URLリストのチェック開始
        LOADING_COMIC_IMAGE_ERROR_DIALOG_OPEN,          // 読み込み画面用のダウンロード失敗画像のエラーダイアログ開始
        LOADING_COMIC_IMAGE_ERROR_DIALOG_LOOP,          // 読み込み画面用のダウンロード失敗画像のエラーダイアログ中

        MOVIE_DOWNLOAD_INIT,                            // Movieダウンロード開始
        MOVIE_DOWNLOAD_LOOP,                            // Movieダウンロード中

        EXCELMASTER_LOADALL_INIT,                       // Excelマスター一括DL開始
        EXCELMASTER_LOADALL_LOOP,                       // Excelマスター一括DL中

        RESIDENT_RESOURCE_LOAD_INIT,                    // 常駐リソース読み込み開始
        RESIDENT_RESOURCE_LOAD_LOOP,                    // 常駐リソース読み込み中

        BUTTON_WAIT_INIT,                               // ボタン待機開始
        BUTTON_WAIT_LOOP,                               // ボタン待機ループ

        CLOSE_WAIT_INIT,                                // 閉じる待機開始
        CLOSE_WAIT_LOOP,                                // 閉じる待機中

        MOVIE_TUTORIAL_PROGRESS_CHECK,                  // オープニングビデオ用tutorial_progressチェック
        MOVIE_FADE_IN,                                  // オープニング再生前のフェードイン
        MOVIE_PLAY_INIT,                                // オープニング再生開始
        MOVIE_PLAY_PREPARE_WAIT,                        // オープニング再生準備中
        MOVIE_PLAY_LOOP,                                // オープニング再生中
        MOVIE_FADE_OUT,                                 // オープニング後のフェードアウト
        TUTORIAL_PROGRESS_API_INIT,                     // tutorial_progress開始
        TUTORIAL_PROGRESS_API_LOOP,                     // tutorial_progress中

        FINISH,                                         // 終了
        FINISH_LOOP,                                    // 終了ループ

        ERROR_DIALOG_LOOP,                              // API実行中エラーダイアログ表示
        ERROR_FINISH,                                   // エラー終了
    }

    /// <summary>
    /// Played when either UI path starts, when the opening movie is switched off, and again after
    /// the movie fades out.
    /// </summary>
    private const string BGM_NAME = "bgm000001";

    // ダウンロード容量表記のダイアログの文字サイズ
    private const int DOWNLOAD_CAPACITY_NOTATION_DIALOG_FONT_SIZE = 35;

    #region UI
    /// <summary>
    /// Serialized so the current step is visible in the inspector; write it only through ModeChange
    /// so SQManager stays in step.
    /// </summary>
    [SerializeField]
    private MODE m_Mode;

    /// <summary>
    /// Shared downloader handed by Init to the ZIP list, ZIP, asset list, asset info and movie
    /// downloaders before each of them runs.
    /// </summary>
    [SerializeField]
    private CommonDownloader m_CommonDownloader;
    /// <summary>
    /// Integer progress marker for the ZIP pipeline, written after each successful step
    /// (DOWNLOAD_SUCCESS, EXTRACT_SUCCESS, then one of the two ONE_INFO successes). Its value
    /// chooses where ZIP_DOWNLOAD_CHECK_INIT resumes and whether the UI paths treat the ZIP work as
    /// finished.
    /// </summary>
    [SerializeField]
    private ZipDownloadStatus m_ZipDownloadStatus;
    [SerializeField]
    private ZipListDownloader m_ZipListDownloader;
    [SerializeField]
    private ZipDownloader m_ZipDownloader;
    [SerializeField]
    private ZipExtractor m_ZipExtractor;
    [SerializeField]
    private ZipAssetListDownloader m_ZipAssetListDownloader;
    [SerializeField]
    private ZipAssetInfoDownloader m_ZipAssetInfoDownloader;
    [SerializeField]
    private MovieDownloader m_MovieDownloader;

    /// <summary>
    /// Each phase gives the bar a percentage range with SetRangePercentage or
    /// SetContinueRangePercentage, then feeds SetProgress within it. For example, the ZIP download
    /// uses 0 to 50, extraction continues to 80, per-asset info to 81, sounds to 90, Excel masters
    /// to 99 and resident resources to 100.
    /// </summary>
    [SerializeField]
    private DataLoadProcessBarCtrl m_DataLoadProcessBarCtrl;

    BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Queue length sampled once in ASSETBUNDLEMANEGER_LOADALL_INIT. Progress is this value minus
    /// the current count; a maximum of 40 with 10 still queued shows 30 of 40.
    /// </summary>
    int m_AssetBundleMaxQueueCount = 0;

    /// <summary>
    /// Name of the ZIP the extractor reported as failing to unzip; it is removed from the download
    /// list before the retry dialog opens.
    /// </summary>
    private string m_ZipTargetName = string.Empty;

    /// <summary>
    /// Set to 0 when the ZIP check starts from a UI open step, and incremented by
    /// ZIP_EXTRACT_RETRY. Any value above 0 makes FREE_SIZE_CHECK_INIT skip the size confirmation
    /// dialog.
    /// </summary>
    private int m_ZipRetryCount = 0;

    /// <summary>
    /// Sum of queued bundle bytes and sound install bytes, added in the Adx2 check callback and
    /// shown in the asset size dialog. It is only added to in this class, so if the dialog is
    /// reached without passing that callback's download branch it still shows 0.
    /// </summary>
    private long m_DownLoadTotalFileSize = 0;
    #endregion UI

    [SerializeField]
    PictureBookCtrl m_PictureBook;
    [SerializeField]
    ButtonCtrlColorManager m_TapToStart;
    [SerializeField]
    GameObject m_BackgroundObject;

    /// <summary>
    /// Sequence loaded in FINISH. It is LOGIN_BONUS unless the player cancels a ZIP download that
    /// began from the settings screen, which switches it to SETTING.
    /// </summary>
    private SQManager.SQ m_NextSQ = SQManager.SQ.LOGIN_BONUS;

    /// <summary>
    /// Set once the permission explanation dialog has been acknowledged. After that, a further
    /// denial sends the player to the title instead of explaining again.
    /// </summary>
    bool IsPermissionDenied = false;

    /// <summary>
    /// Created from the MoviePlayerPrefab resource in MOVIE_PLAY_INIT. It is destroyed after the
    /// fade-out, before a new one is made, or in OnDestroy.
    /// </summary>
    MoviePlayerCtrl m_MoviePlayer;

    /// <summary>
    /// 終了
    /// </summary>
    private void OnDestroy()
    {
        // The player lives on its own instantiated GameObject, so it is destroyed here to keep it
        // from outliving this screen; voice category sounds are unloaded afterwards.
        if (m_MoviePlayer != null)
        {
            Destroy(m_MoviePlayer.gameObject);
            m_MoviePlayer = null;
        }

        SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
    }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Turns on m_BaseDebug so the Log, LogWarning and LogError calls in this class produce
        // output.
        m_BaseDebug.on = true;
    }

	/// <summary>
	/// Start
	/// </summary>
	private void Start () 
    {
        // Setting START means the first Update begins the flow. The tap-to-start button stays
        // disabled until BUTTON_WAIT_INIT, and its handler ignores clicks in every other mode.
        ModeChange(MODE.START);

        SA.m_HadoopLogManager.Add("DATA_LOAD_START");

        IsPermissionDenied = false;

        m_TapToStart.enable = false;

        m_TapToStart.SetOnPointerClickCallback(() =>
        {
            if (m_Mode != MODE.BUTTON_WAIT_LOOP)
            {
                return;
            }
            // A valid tap hands over to the tutorial progress check, which chooses between the
            // opening movie and closing the screen.
            ModeChange(MODE.MOVIE_TUTORIAL_PROGRESS_CHECK);
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
        },
        internal_text_mast_Proxy.Get_string("DATA_DOWNLOAD_FINISH_BUTTON"));
    }

    /// <summary>
    /// モード変更
    /// </summary>
    /// <param name="mode"></param>
    private void ModeChange(MODE mode)
    {
        // The only writer of m_Mode. Downloader, dialog and coroutine callbacks call it directly,
        // so a mode set inside a callback is acted on at the next Update. The mode name is passed
        // to SQManager only when that manager exists.
        m_Mode = mode;

        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// ZIPのダウンロードが完了しているか
    /// </summary>
    /// <returns>true:success , false:fail</returns>
    private bool IsFinishedZipDownload()
    {
        // True only for DOWNLOAD_ASSET_ONE_INFO_SUCCESS, the status written after per-asset info
        // finishes when the run did not come from settings. Earlier statuses such as
        // DOWNLOAD_SUCCESS or EXTRACT_SUCCESS count as unfinished.
        int status = m_ZipDownloadStatus.Get();
        return status == (int)ZipDownloadStatus.STATUS.DOWNLOAD_ASSET_ONE_INFO_SUCCESS;
    }

    private bool IsFinishedZipDownloadFromTotalDownload()
    {
        // Counterpart for runs started from the settings screen. JSON_DOWNLOAD_ASSET_ONE_INFO_INIT
        // writes SETTING_DOWNLOAD_ASSET_ONE_INFO_SUCCESS instead of the plain success when the
        // previous sequence was SETTING.
        int status = m_ZipDownloadStatus.Get();
        return status == (int)ZipDownloadStatus.STATUS.SETTING_DOWNLOAD_ASSET_ONE_INFO_SUCCESS;
    }

    /// <summary>
    /// アセットクリアチェック
    /// </summary>
    private void CheckAssetClear()
    {
        // Reads the locally saved bundle list for the NOW update type; an empty result skips all
        // checks. If the parsed version name differs from the server's and the server flag
        // is_force_delete_assetbundles is set, all bundles and both local lists are deleted, so
        // the later diff sees everything as missing. A parse exception is only logged, and nothing
        // is deleted.
        string _json = SA.m_AssetBundleManager.mfLoadAssetBundleListJsonByLocal(AssetBundleConst.enUpdateType.NOW, string.Empty);
        if (!string.IsNullOrEmpty(_json))
        {
            try
            {
                clsAssetBundleDirList bundle_list = JsonUtility.FromJson<clsAssetBundleDirList>(_json);
                if (bundle_list != null)
                {
                    if (AssetBundleConst.GetServerAssetVersionName() != bundle_list._sAssetVersionName)
                    {
                        //バージョン違いのやつを一旦削除
                        if (SVO.common_defines.is_force_delete_assetbundles)
                        {
                            //アセットバンドルを削除
                            SA.m_AssetBundleManager.mfAssetBundleDeleteAll();
                            //リストを削除
                            SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.NOW, string.Empty);
                            //ZIPリスト削除
                            SA.m_AssetBundleManager.mfClearAssetBundleZipListJsonToLocal();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_BaseDebug.LogWarning("データが破損しています");
                m_BaseDebug.LogWarning(e);
            }
        }
    }

	/// <summary>
	/// Update
	/// </summary>
	private void Update () 
    {
        // One step per frame: most INIT cases change the mode before breaking, so the following
        // step runs on the next call.
        switch (m_Mode)
        {
            // 開始
            case MODE.START:
                m_BaseDebug.Log("開始");

                // Hides the header's UI, background and common objects for the whole loading
                // screen.
                SA.m_HeaderCtrl.SetActiveUiObject(false);
                SA.m_HeaderCtrl.SetActiveBgObject(false);
                SA.m_HeaderCtrl.SetActiveCommonObject(false);

                ModeChange(MODE.ZIP_ASSET_CLEAR_CHECK_INIT);
                break;

            // ZIPやアセットが不完全なローカルファイルの状態で進行しないように不正チェック関係
            case MODE.ZIP_ASSET_CLEAR_CHECK_INIT:
                // Stores the current file list name as the previous one before any checks run.
                SVO.prevFileListName = SVO.fileListName;

                m_DataLoadProcessBarCtrl.ResetBar();
                m_DataLoadProcessBarCtrl.SetTextStatus(internal_text_mast_Proxy.Get_string("DATA_DOWNLOADING_MESSAGE"));

                CheckAssetClear();

                // Order matters here. The tutorial test runs first and, when it holds, wipes every
                // local bundle and both lists, then jumps straight to the tutorial progress API.
                // LOCAL_ASSET load mode goes directly to the diff. Otherwise the two ZIP status
                // checks and the settings origin pick a path. For example, with status
                // DOWNLOAD_ASSET_ONE_INFO_SUCCESS and previous sequence SETTING, the third test
                // fails and the fourth holds, so the total download UI opens.
                if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE) == false && SVO.user_data.tutorial_progress[8001] < 27)
                {
                    // チュートリアル1戦終了前に、アプリ更新しなかった場合の対処
                    SA.m_AssetBundleManager.mfAssetBundleDeleteAll();
                    SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.NOW, string.Empty);
                    SA.m_AssetBundleManager.mfClearAssetBundleZipListJsonToLocal();
                    ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
                }
                else if (SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
                {
                    ModeChange(MODE.ASSETBUNDLEMANEGER_CHECK_LIST_INIT);
                }
                else if (IsFinishedZipDownload() == false && IsFinishedZipDownloadFromTotalDownload() == false && IsPreviousSQFromSetting() == false)
                {
                    ModeChange(MODE.UI_LOAD_INIT);
                }
                else if (IsFinishedZipDownloadFromTotalDownload() == false && IsPreviousSQFromSetting() == true)
                {
                    ModeChange(MODE.UI_TOTAL_DOWNLOAD_LOAD_INIT);
                }
                else
                {
                    ModeChange(MODE.ASSETBUNDLEMANEGER_CHECK_LIST_INIT);
                }
                break;

            // No case work: nothing sets this mode in this class.
            case MODE.ZIP_ASSET_CLEAR_CHECK_LOOP:
                break;

            // アセットバンドルマネージャーの差分リスト作成初期化
            case MODE.ASSETBUNDLEMANEGER_CHECK_LIST_INIT:
                // Resets the manager and updates the asset version, then pauses the queue so the
                // diff can be built and measured without transferring anything. The queue is
                // resumed later by StartAssetDifferenceDownloadCallback, by the no-download branch
                // of the sound check, or by EXCELMASTER_LOADALL_INIT.
                SA.m_AssetBundleManager.mfResetStatusAtFirst();
                SA.m_AssetBundleManager.mfUpdateAssetVersion();

                SA.m_AssetBundleManager.mfPauseQueueDownload();
                ModeChange(MODE.ASSETBUNDLEMANEGER_CHECK_LIST_LOOP);
                break;

            // アセットバンドルマネージャーの差分リスト作成処理
            case MODE.ASSETBUNDLEMANEGER_CHECK_LIST_LOOP:
                // Standby is taken to mean the diff list is ready; until then this step simply
                // waits.
                if (SA.m_AssetBundleManager.mfIsStandby() == true)
                {
                    ModeChange(MODE.EXTERNAL_SOUND_CHECK_LIST_INIT);
                }
                break;
			
            // Adx2の差分リスト初期化
            case MODE.EXTERNAL_SOUND_CHECK_LIST_INIT:
				// The mode moves to LOOP before the coroutine starts, so this INIT case cannot
				// start a second check on the next frame. All further moves come from the two
				// callbacks.
				ModeChange(MODE.EXTERNAL_SOUND_CHECK_LIST_LOOP);
				StartCoroutine(SA.m_Adx2Installer.CoCheckFiles(errorMessage =>
				{
					// Error callback: a null message becomes empty so CompareTo can run.
					// "errors.timeout" opens the timeout dialog; any other message is shown as a
					// network error with the original text as option text. The retry action only
					// calls Retry and does not change the mode, so the next move is left to the
					// success callback.
					if(string.IsNullOrEmpty(errorMessage))
					{
						errorMessage = string.Empty;
					}
					if(errorMessage.CompareTo("errors.timeout") == 0)
					{
						HandleError("errors.timeout", () =>
						{
							SA.m_Adx2Installer.Retry();
						});
					}
					else
					{
						HandleError("errors.assetbundle.network", () =>
						{
							SA.m_Adx2Installer.Retry();
						}, errorMessage);
					}
				}, () =>
				{
                    // Success callback. LOCAL_ASSET mode skips straight to the sound end step.
                    // Otherwise the same ZIP status and settings checks as in
                    // ZIP_ASSET_CLEAR_CHECK_INIT send unfinished ZIP work back through a UI path
                    // before any bundle download is queued.
                    if (SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
                    {
                        ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                        return;
                    }

                    if (IsFinishedZipDownload() == false && IsFinishedZipDownloadFromTotalDownload() == false && IsPreviousSQFromSetting() == false)
                    {
                        ModeChange(MODE.UI_LOAD_INIT);
                        return;
                    }
                    else if (IsFinishedZipDownloadFromTotalDownload() == false && IsPreviousSQFromSetting() == true)
                    {
                        ModeChange(MODE.UI_TOTAL_DOWNLOAD_LOAD_INIT);
                        return;
                    }

                    //強制で解凍をしておく事でMovie,APP,Chara,Background,Sound,UI(/UI_OutGame/以下のみ)をDLする
                    SA.m_AssetBundleManager.mfDownloadAllAssetBundles();

                    //※※※AssetBundle、サウンドのダウンロード確認※※※
                    if (IsNeedDownloadAssetOrSoundResource())
                    {
                        // Something must be fetched, so the bundle and sound byte totals are
                        // summed for the size dialog. UI_OPEN_LOOP then finds pending work and
                        // opens that dialog.
                        m_DownLoadTotalFileSize += SA.m_AssetBundleManager.mfGetQueuesDownloadTotalFileSize();
                        m_DownLoadTotalFileSize += SA.m_Adx2Installer.GetInstallListTotalSize();
                        ModeChange(MODE.UI_LOAD_INIT);
                        return;
                    }
                    else
                    {
                        // Even with nothing else to fetch, a missing opening movie file or a movie
                        // flag still at 0 routes through UI_LOAD_INIT. This opens the progress bar
                        // before MOVIE_DOWNLOAD_INIT runs.
                        if (
                            !LocalFileManager.Exists(System.IO.Path.Combine("Movies", SVO.common_defines.opening_movie_file_name ?? string.Empty)) ||
                            PlayerPrefsEx.GetInt(OutGameConst.flag_FinishedMovieDownload, 0) == 0
                        )
                        {
                            ModeChange(MODE.UI_LOAD_INIT);
                            return;
                        }
                    }

                    // DL不要なのでそのまま進める
                    SA.m_AssetBundleManager.mfRunQueueDownload();
                    // Nothing to download: the paused queue is resumed and the UI is skipped
                    // entirely.
                    ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                }));
                break;
            case MODE.EXTERNAL_SOUND_CHECK_LIST_LOOP:
                break;

            #region サウンド・アセットバンドルを除くデータロード初期化
            // UI初期化
            case MODE.UI_LOAD_INIT:
                // Starts the loading BGM at full volume before the progress UI is opened.
                SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, volume : 1.0f);
                ModeChange(MODE.UI_OPEN_INIT);
                break;

            // UIオープン初期化
            case MODE.UI_OPEN_INIT:
                m_BaseDebug.Log("UI OpenInit");

                // Closes the screen-change loading overlay and requests the progress bar.
                // UI_OPEN_LOOP waits for IsOpen before doing anything else.
                SA.m_ChangeViewLoadingCtrl.CloseRq();

                m_DataLoadProcessBarCtrl.OpenRq();

                ModeChange(MODE.UI_OPEN_LOOP);
                break;

            // UIオープンループ
            case MODE.UI_OPEN_LOOP:
                // Waits for the bar to finish opening, then activates the picture book. Unfinished
                // ZIP work restarts the ZIP check with the retry count cleared. Pending bundles or
                // sounds open the size dialog. Otherwise the flow continues at the sound end step.
                if (m_DataLoadProcessBarCtrl.IsOpen() == false)
                {
                    break;
                }
                m_PictureBook.Activate();
                if (IsFinishedZipDownload() == false)
                {
                    // Clearing the count makes FREE_SIZE_CHECK_INIT show the size confirmation
                    // again for this new attempt.
                    m_ZipRetryCount = 0;
                    ModeChange(MODE.ZIP_DOWNLOAD_CHECK_INIT);
                }
                else if (IsNeedDownloadAssetOrSoundResource())
                {
                    ModeChange(MODE.DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_INIT);
                }
                else
                {
                    // Whether or not the movie is downloaded, the sequence continues from the
                    // sound install end step.
                    if (
                        !LocalFileManager.Exists(System.IO.Path.Combine("Movies", SVO.common_defines.opening_movie_file_name ?? string.Empty)) ||
                        PlayerPrefsEx.GetInt(OutGameConst.flag_FinishedMovieDownload, 0) == 0
                    )
                    {
                        ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                        break;
                    }
                    ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                }
                break;

            // UI一括DL初期化
            case MODE.UI_TOTAL_DOWNLOAD_LOAD_INIT:
                // The total download path from settings mirrors the normal UI path, but it tests
                // the settings-specific ZIP status.
                SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, volume : 1.0f);
                ModeChange(MODE.UI_TOTAL_DOWNLOAD_OPEN_INIT);
                break;

            // UI一括DLオープン初期化
            case MODE.UI_TOTAL_DOWNLOAD_OPEN_INIT:
                m_BaseDebug.Log("UI OpenInit");

                SA.m_ChangeViewLoadingCtrl.CloseRq();

                m_DataLoadProcessBarCtrl.OpenRq();

                ModeChange(MODE.UI_TOTAL_DOWNLOAD_OPEN_LOOP);
                break;
            // UI一括DLオープンループ
            case MODE.UI_TOTAL_DOWNLOAD_OPEN_LOOP:
                if (m_DataLoadProcessBarCtrl.IsOpen() == false)
                {
                    break;
                }

                // With a dummy proxy, every download step is skipped and the screen closes
                // directly.
                if (SVO.IsDummyProxy)
                {
                    ModeChange(MODE.CLOSE_WAIT_INIT);
                    break;
                }

                m_PictureBook.Activate();
                // Unfinished settings-origin ZIP work restarts the ZIP check with the retry count
                // cleared; otherwise this follows the same choices as UI_OPEN_LOOP.
                if (IsFinishedZipDownloadFromTotalDownload() == false)
                {
                    m_ZipRetryCount = 0;
                    ModeChange(MODE.ZIP_DOWNLOAD_CHECK_INIT);
                }
                else if (IsNeedDownloadAssetOrSoundResource())
                {
                    ModeChange(MODE.DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_INIT);
                }
                else
                {
                    if (
                        !LocalFileManager.Exists(System.IO.Path.Combine("Movies", SVO.common_defines.opening_movie_file_name ?? string.Empty)) ||
                        PlayerPrefsEx.GetInt(OutGameConst.flag_FinishedMovieDownload, 0) == 0
                    )
                    {
                        ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                        break;
                    }
                    ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                }
                break;
            #endregion

            // ※※※AssetBundle、サウンドのダウンロード確認※※※
            case MODE.DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_INIT:
                // Shows m_DownLoadTotalFileSize as text from StorageUtil. Cancel resets the
                // manager and returns to the title; accepting resumes the queue and picks the next
                // download step.
                ShowConfirmDownLoadSizeMessageToAsset(
                    StorageUtil.GetStringConvert(m_DownLoadTotalFileSize),
                    new Action(CancelAssetDownloadCallback), // ×ボタン
                    new Action(StartAssetDifferenceDownloadCallback) // ダウンロードボタン
                    );
                // Idle until one of the dialog's buttons changes the mode.
                ModeChange(MODE.DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_LOOP);
                break;
            case MODE.DOWNLOAD_ASSET_SIZE_SHOW_DIALOG_LOOP:
                break;

            // ZIPのダウンロード初期化
            case MODE.ZIP_DOWNLOAD_CHECK_INIT:
                // On success the stored status chooses the resume point. From settings with
                // DOWNLOAD_ASSET_ONE_INFO_SUCCESS, the empty branch keeps that status and falls
                // through to the permission check. DOWNLOAD_SUCCESS resumes at extraction and
                // EXTRACT_SUCCESS at the asset info JSON. Any other status is set to 1 before the
                // permission check. Retryable errors rerun the list download and return to LOOP;
                // all other errors end at the title.
                m_ZipListDownloader.Init(m_CommonDownloader);
                m_ZipListDownloader.Run(errorMessage =>
                {
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        int status = m_ZipDownloadStatus.Get();
                        // 一括ダウンロード完了後の場合は、ステータスを戻さずに進める
                        if (IsPreviousSQFromSetting() == true && status == (int)ZipDownloadStatus.STATUS.DOWNLOAD_ASSET_ONE_INFO_SUCCESS)
                        {
                        }
                        else
                        if (status == (int)ZipDownloadStatus.STATUS.DOWNLOAD_SUCCESS)
                        {
                            ModeChange(MODE.ZIP_EXTRACT_INIT);
                            return;
                        }
                        else if (status == (int)ZipDownloadStatus.STATUS.EXTRACT_SUCCESS)
                        {
                            ModeChange(MODE.JSON_DOWNLOAD_ASSET_INFO_LIST_INIT);
                            return;
                        }
                        else
                        {
                            m_ZipDownloadStatus.Set(1);
                        }
                        ModeChange(MODE.PERMISSION_CHECK_INIT);
                    }
                    else
                    {
                        if (IsRetryError(errorMessage))
                        {
                            HandleError(errorMessage, () =>
                            {
                                m_ZipListDownloader.Retry();
                                ModeChange(MODE.ZIP_DOWNLOAD_CHECK_LOOP);
                            });
                        }
                        else
                        {
                            HandleError(errorMessage);
                        }
                    }
                });
                // Idles in LOOP until the Run callback above picks the next step.
                ModeChange(MODE.ZIP_DOWNLOAD_CHECK_LOOP);

                break;

            // ZIPのダウンロードチェック
            case MODE.ZIP_DOWNLOAD_CHECK_LOOP:
                break;

            case MODE.PERMISSION_CHECK_INIT:
                // 権限の許可状態を確認
                if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                {
                    // 許可済みなので、ダウンロードサイズ確認へ
                    ModeChange(MODE.FREE_SIZE_CHECK_INIT);
                }
                else
                {
                    // ロジッククラスの処理でコールバック処理
                    UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE, null, null);

                    // 権限要求の処理結果がくるまで待つ
                    ModeChange(MODE.PERMISSION_CHECK_LOOP);
                }
                break;

            case MODE.PERMISSION_CHECK_LOOP:
                // 権限要求の結果をまつ
                break;

            case MODE.PERMISSION_DESCRIPTION_INIT:
                // A denial after the explanation was already acknowledged returns to the title.
                // The first denial shows the explanation, and its OK button requests the
                // permission again and marks the denial.
                if(IsPermissionDenied == true)
                {
                    ReturnTitle();
                }
                else
                {
                    SA.m_CommonDialogCtrl.OpenRq(
                        CommonDialogCtrl.TYPE_SMALL, a_Title: string.Empty,
                        a_Message: internal_text_mast_Proxy.Get_string("PERMISSION_DESC_MESSAGE"),
                        a_L_Active: false, a_L_Label: string.Empty, a_L_Callback: null, a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null,
                        a_R_Active: true,
                        a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_OK"),
                        a_R_Callback: () =>
                        {
                            SA.m_CommonDialogCtrl.CloseRq();
                            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_LISE_SCROLL);
                            ModeChange(MODE.PERMISSION_CHECK_INIT);
                            IsPermissionDenied = true;
                        }
                    );
                    ModeChange(MODE.PERMISSION_DESCRIPTION_LOOP);
                }
                break;

            case MODE.PERMISSION_DESCRIPTION_LOOP:
                break;

            case MODE.FREE_SIZE_CHECK_INIT:
                // ダウンロードサイズ確認ループへ
                ModeChange(MODE.FREE_SIZE_CHECK_LOOP);

                // ダウンロードリストを作成しておく
                m_ZipDownloader.SetDownloadList();

                // ダウンロードリストに入っているデータサイズを取得
                long allZipTotalBytes = m_ZipDownloader.GetTotalBytesZipList();

                // 空き容量を確認
                long minusFreeSize = StorageUtil.GetMinusFromFreeSize(allZipTotalBytes);
                // A positive shortfall from GetMinusFromFreeSize is fatal and is shown as the
                // error's option text. A zero or negative value lets the download go ahead.
                if(minusFreeSize > 0)
                {
                    // 足りない場合は警告してゲームを終了する
                    HandleError("errors.notenough.free.size", minusFreeSize.ToString());
                }
                else if (0 < m_ZipRetryCount)
                {
                    // リトライの場合は確認不要
                    ModeChange(MODE.ZIP_DOWNLOAD_INIT);
                }
                else
                {
                    // Zipダウンロードサイズを表示
                    long mainZipTotalBytes = m_ZipDownloader.GetMainBytesZipList();

                    // The dialog shows the main ZIP bytes when they are nonzero, otherwise the
                    // total of all ZIPs. For example, main 0 and all 500 MB shows 500 MB, while
                    // main 120 MB shows 120 MB.
                    long totalSize = 0;
                    if(mainZipTotalBytes != 0)
                    {
                        totalSize = mainZipTotalBytes;
                        m_BaseDebug.Log("<color=green> メインダウンロード </color>");
                    }
                    else
                    {
                        totalSize = allZipTotalBytes;
                        m_BaseDebug.Log("<color=green> 一括ダウンロード </color>");
                    }


                    // Cancel goes to CancelZipDownloadCallback; yes goes to
                    // StartZipDownloadCallback, which starts ZIP_DOWNLOAD_INIT.
                    ShowConfirmDownLoadSizeMessage(
                        StorageUtil.GetStringConvert(totalSize),
                        new Action(CancelZipDownloadCallback), // ×ボタン
                        new Action(StartZipDownloadCallback) // ダウンロードボタン
                    );
                }
                break;

            case MODE.FREE_SIZE_CHECK_LOOP:
                break;

            // ZIPのダウンロード初期化
            case MODE.ZIP_DOWNLOAD_INIT:
                // The download fills 0 to 50 percent. No progress callback is set, because
                // ZIP_DOWNLOAD_LOOP polls GetProgress every frame. Success writes DOWNLOAD_SUCCESS
                // before extraction begins, so the next ZIP check resumes at extraction.
                m_DataLoadProcessBarCtrl.SetRangePercentage(0f, 50f);
                m_ZipDownloader.Init(m_CommonDownloader);
                m_ZipDownloader.SetCallbackProgress(null);
                m_ZipDownloader.SetCallbackFinished(errorMessage =>
                {
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        m_ZipDownloadStatus.Set((int)ZipDownloadStatus.STATUS.DOWNLOAD_SUCCESS);
                        ModeChange(MODE.ZIP_EXTRACT_INIT);
                    }
                    else
                    {
                        if (IsRetryError(errorMessage))
                        {
                            HandleError(errorMessage, () =>
                            {
                                m_ZipDownloader.Retry();
                                ModeChange(MODE.ZIP_DOWNLOAD_LOOP);
                            });
                        }
                        else
                        {
                            HandleError(errorMessage);
                        }
                    }
                });
                m_ZipDownloader.Run();
                ModeChange(MODE.ZIP_DOWNLOAD_LOOP);
                break;

            // ZIPのダウンロードループ
            case MODE.ZIP_DOWNLOAD_LOOP:
                m_DataLoadProcessBarCtrl.SetProgress(m_ZipDownloader.GetProgress());
                break;

            // ZIP解凍初期化
            case MODE.ZIP_EXTRACT_INIT:
                // LOOP is set before Run, so a finished callback that fires during Run is not
                // overwritten. Extraction progress continues the bar to 80 percent.
                ModeChange(MODE.ZIP_EXTRACT_LOOP);
                m_DataLoadProcessBarCtrl.SetContinueRangePercentage(80f);
                m_ZipExtractor.SetCallbackProgress((cur, max) =>
                {
                    m_DataLoadProcessBarCtrl.SetProgress(cur, max);
                });
                m_ZipExtractor.SetCallbackFinished((errorMessage, optionMessage) =>
                {
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        // Success records EXTRACT_SUCCESS and goes to the diff, not the JSON
                        // steps. The JSON steps are reached later: the sound check sees the ZIP as
                        // unfinished, UI_OPEN_LOOP restarts the ZIP check, and that check resumes
                        // at JSON_DOWNLOAD_ASSET_INFO_LIST_INIT.
                        m_ZipDownloadStatus.Set((int)ZipDownloadStatus.STATUS.EXTRACT_SUCCESS);
                        ModeChange(MODE.ASSETBUNDLEMANEGER_CHECK_LIST_INIT);
                    }
                    else
                    {
                        // On an unzip failure, the ZIP named by the extractor is excluded from the
                        // list, the local ZIP list is cleared and the status is reset to
                        // NOT_DOWNLOADED before the retry dialog opens. Any other extraction error
                        // is fatal.
                        if ("errors.assetbundle.unzip" == errorMessage)
                        {
                            m_ZipTargetName = optionMessage;
                            m_ZipDownloader.ExcludeFileFromDownloadList(m_ZipTargetName);
                            SA.m_AssetBundleManager.mfClearAssetBundleZipListJsonToLocal();
                            m_ZipDownloadStatus.Set((int)ZipDownloadStatus.STATUS.NOT_DOWNLOADED);
                            HandleErrorZipRetry(errorMessage, optionMessage);
                        }
                        else
                        {
                            HandleError(errorMessage, optionMessage);
                        }
                    }
                });
                m_ZipExtractor.Run();
                break;

            // ZIP解凍ループ
            case MODE.ZIP_EXTRACT_LOOP:
                break;
            case MODE.ZIP_EXTRACT_RETRY:
                // The incremented count makes FREE_SIZE_CHECK_INIT skip the size dialog on this
                // retry; the ZIP list check runs again from the start.
                m_ZipRetryCount++;
                m_BaseDebug.Log(string.Format("Zip Download Retry[{0}]", m_ZipRetryCount));
                ModeChange(MODE.ZIP_DOWNLOAD_CHECK_INIT);
                break;
            case MODE.ZIP_EXTRACT_TITLE:
                // The NG button of the retry dialog ends here and goes to the title through
                // ERROR_FINISH.
                ModeChange(MODE.ERROR_FINISH);
                break;

            // Json アセット情報リストダウンロード開始
            case MODE.JSON_DOWNLOAD_ASSET_INFO_LIST_INIT:
                // Downloads the asset list JSON. Success moves to the per-asset info step;
                // retryable errors rerun the download and return to LOOP.
                m_ZipAssetListDownloader.Init(m_CommonDownloader);
                m_ZipAssetListDownloader.SetCallbackFinished(errorMessage =>
                {
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        ModeChange(MODE.JSON_DOWNLOAD_ASSET_ONE_INFO_INIT);
                    }
                    else
                    {
                        if (IsRetryError(errorMessage))
                        {
                            HandleError(errorMessage, () =>
                            {
                                m_ZipAssetListDownloader.Retry();
                                ModeChange(MODE.JSON_DOWNLOAD_ASSET_INFO_LIST_LOOP);
                            });
                        }
                        else
                        {
                            HandleError(errorMessage);
                        }
                    }
                });
                m_ZipAssetListDownloader.Run();
                ModeChange(MODE.JSON_DOWNLOAD_ASSET_INFO_LIST_LOOP);
                break;

            // Json アセット情報リストダウンロード中
            case MODE.JSON_DOWNLOAD_ASSET_INFO_LIST_LOOP:
                break;

            // Json アセット一つずつの情報ダウンロード開始
            case MODE.JSON_DOWNLOAD_ASSET_ONE_INFO_INIT:
                // Per-asset info continues the bar to 81 percent. Success writes the plain or the
                // settings ONE_INFO status according to the previous sequence, then builds the
                // diff.
                m_DataLoadProcessBarCtrl.SetContinueRangePercentage(81f);
                m_ZipAssetInfoDownloader.Init(m_CommonDownloader);
                m_ZipAssetInfoDownloader.SetCallbackProgress((cur, max) =>
                {
                    m_DataLoadProcessBarCtrl.SetProgress(cur, max);
                });
                m_ZipAssetInfoDownloader.SetCallbackFinished(errorMessage =>
                {
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        if(IsPreviousSQFromSetting() == false)
                        {
                            m_ZipDownloadStatus.Set((int)ZipDownloadStatus.STATUS.DOWNLOAD_ASSET_ONE_INFO_SUCCESS);
                        }
                        else
                        {
                            m_ZipDownloadStatus.Set((int)ZipDownloadStatus.STATUS.SETTING_DOWNLOAD_ASSET_ONE_INFO_SUCCESS);
                        }

                        ModeChange(MODE.ASSETBUNDLEMANEGER_CHECK_LIST_INIT);
                    }
                    else
                    {
                        if (IsRetryError(errorMessage))
                        {
                            HandleError(errorMessage, () =>
                            {
                                m_ZipAssetInfoDownloader.Retry();
                                ModeChange(MODE.JSON_DOWNLOAD_ASSET_ONE_INFO_LOOP);
                            });
                        }
                        else
                        {
                            HandleError(errorMessage);
                        }
                    }
                });
                m_ZipAssetInfoDownloader.Run();

                ModeChange(MODE.JSON_DOWNLOAD_ASSET_ONE_INFO_LOOP);
                break;

            // Json アセット一つずつの情報ダウンロードループ
            case MODE.JSON_DOWNLOAD_ASSET_ONE_INFO_LOOP:
                break;

            // アセットバンドルマネージャーの全ダウンロード初期化
            case MODE.ASSETBUNDLEMANEGER_LOADALL_INIT:
                m_DataLoadProcessBarCtrl.SetTextStatus(internal_text_mast_Proxy.Get_string("DATA_DOWNLOADING_MESSAGE"));
                // The bar continues to 86 percent, or to 70 when IsFirst is true. The queue length
                // is captured here as the progress maximum.
                if(!m_DataLoadProcessBarCtrl.IsFirst())
                {
                    m_DataLoadProcessBarCtrl.SetContinueRangePercentage(86f);
                }
                else
                {
                    m_DataLoadProcessBarCtrl.SetContinueRangePercentage(70f);
                }
                
                m_AssetBundleMaxQueueCount = SA.m_AssetBundleManager.mfGetQueuesCount();
                ModeChange(MODE.ASSETBUNDLEMANEGER_LOADALL_LOOP);
                break;

            // アセットバンドルマネージャーの全ダウンロード処理
            case MODE.ASSETBUNDLEMANEGER_LOADALL_LOOP:
                // Progress is the number of items removed from the queue. Both an empty queue and
                // standby are required, because the queue can reach 0 while the manager is still
                // busy.
                int queueNowCount = SA.m_AssetBundleManager.mfGetQueuesCount();

                m_DataLoadProcessBarCtrl.SetProgress(m_AssetBundleMaxQueueCount - queueNowCount, m_AssetBundleMaxQueueCount);

                // キュー1以下
                // アセット削除中も、止まってしまう可能性が高いので、末尾に付加する2014/12/30
                if (SA.m_AssetBundleManager.mfGetQueuesCount() <= 0 && SA.m_AssetBundleManager.mfIsStandby())
                {
                    // アセットまで終了したのでサウンドのインストールモードへ
                    if (SA.m_Adx2Installer.GetInstallListCount() > 0)
                    {
                        ModeChange(MODE.EXTERNAL_SOUND_INSTALL_INIT);
                    }
                    else
                    {
                        ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
                    }
                }
                break;
            case MODE.EXTERNAL_SOUND_INSTALL_INIT:
                // Sound installs continue the bar to 90 percent. Both retry actions set LOOP
                // again, because the error dialog moved the mode to ERROR_DIALOG_LOOP.
                m_DataLoadProcessBarCtrl.SetTextStatus(internal_text_mast_Proxy.Get_string("DATA_DOWNLOADING_MESSAGE"));
	            m_DataLoadProcessBarCtrl.SetContinueRangePercentage(90f);
                ModeChange(MODE.EXTERNAL_SOUND_INSTALL_LOOP);
				StartCoroutine(SA.m_Adx2Installer.CoExecute(errorMessage =>
				{
					if(string.IsNullOrEmpty(errorMessage))
					{
						errorMessage = string.Empty;
					}
					if(errorMessage.CompareTo("errors.timeout") == 0)
					{
						HandleError("errors.timeout", () =>
						{
							SA.m_Adx2Installer.Retry();
							ModeChange(MODE.EXTERNAL_SOUND_INSTALL_LOOP);
						});
					}
					else
					{
						HandleError("errors.assetbundle.network", () =>
						{
							SA.m_Adx2Installer.Retry();
							ModeChange(MODE.EXTERNAL_SOUND_INSTALL_LOOP);
						}, errorMessage);
					}
				}, () =>
				{
					ModeChange(MODE.EXTERNAL_SOUND_INSTALL_END);
				}));
				break;
			case MODE.EXTERNAL_SOUND_INSTALL_LOOP:
				// Shows installed files out of the maximum, both taken from the installer each
				// frame.
				m_DataLoadProcessBarCtrl.SetProgress(SA.m_Adx2Installer.GetCurrentInstallCount(), SA.m_Adx2Installer.GetMaxInstallCount());
				break;
            case MODE.EXTERNAL_SOUND_INSTALL_END:
                // サウンドを全て読み込む
                SA.m_SoundManagerCtrl.LoadExternalSe(false);
                SA.m_SoundManagerCtrl.LoadExternalBgm();
                SA.m_SoundManagerCtrl.LoadExternalOutgameSe(false, null);

                // ロード画面ダウンロード
                ModeChange(MODE.LOADING_COMIC_IMAGE_API_INIT);
                break;
            // ロード画面漫画画像のAPI
            case MODE.LOADING_COMIC_IMAGE_API_INIT:
                // The API result is handed to the comic image controller through the callback.
                // LOOP waits for m_callback_task_finish; a status code of 1 opens the fatal error
                // dialog with the API's error code.
                ResourceProxy.LoadingImageList(SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.SetComicImageInfoList);
                ModeChange(MODE.LOADING_COMIC_IMAGE_API_LOOP);
                break;
            case MODE.LOADING_COMIC_IMAGE_API_LOOP:
                if (ResourceProxy.m_LoadingImageList.m_callback_task_finish == false)
                {
                    break;
                }
                if(ResourceProxy.m_LoadingImageList.GetStatusCode() == 1)
                {
                    HandleError(ResourceProxy.m_LoadingImageList.GetErrorCode());
                }
                else
                {
                    ModeChange(MODE.LOADING_COMIC_IMAGE_DOWNLOAD_INIT);
                }
                break;
            // ロード画面漫画画像のダウンロード
            case MODE.LOADING_COMIC_IMAGE_DOWNLOAD_INIT:
                // Starts refreshing the local comic image cache. The LOOP step waits for that to
                // finish and also for the bundle queue to be empty and idle, so bundle loading
                // takes priority.
                SA.m_ChangeViewLoadingCtrl.UpdateComicImageForLocalCache();

                ModeChange(MODE.LOADING_COMIC_IMAGE_DOWNLOAD_LOOP);
                break;
            case MODE.LOADING_COMIC_IMAGE_DOWNLOAD_LOOP:

                if(SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.FinishLoadingComicImage == false)
                {
                    break;
                }
                if(SA.m_AssetBundleManager.mfGetQueuesCount() > 0 || SA.m_AssetBundleManager.mfIsStandby() == false)
                {
                    //通常のファイルのロードが優先される
                    break;
                }

                // Deactivates the overlay object only once it reports closed, so a closing
                // animation is not cut short.
                if (SA.m_ChangeViewLoadingCtrl.IsClose())
                {
                    SA.m_ChangeViewLoadingCtrl.gameObject.SetActive(false);
                }

                ModeChange(MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_LISTCHECK);

                break;

            // ロード画面漫画のエラーダイアログ
            case MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_LISTCHECK:
                // Failed image URLs are shown one at a time. OPEN removes the first URL, and
                // closing its dialog returns here, so two failed URLs give two dialogs and then
                // the movie step.
                if (SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.ErrorUrlList.Count > 0)
                {
                    ModeChange(MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_OPEN);
                }
                else
                {
                    ModeChange(MODE.MOVIE_DOWNLOAD_INIT);
                }
                break;
            case MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_OPEN:
                string url = SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.ErrorUrlList[0];
                SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.ErrorUrlList.RemoveAt(0);
                SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(
                    closeCallback: () => ModeChange(MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_LISTCHECK),
                    errorString: url);
                ModeChange(MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_LOOP);
                break;
            case MODE.LOADING_COMIC_IMAGE_ERROR_DIALOG_LOOP:
                break;

            // Movieのダウンロード
            case MODE.MOVIE_DOWNLOAD_INIT:
                // The movie counts as present only when the file exists and the flag is 1.
                // Otherwise the flag is reset to 0 and saved before downloading, so an interrupted
                // download is redone on the next run. The bar uses 0 to 98 when IsFirst is true,
                // or continues to 95.
                string path = System.IO.Path.Combine("Movies", SVO.common_defines.opening_movie_file_name ?? string.Empty);
                if (LocalFileManager.Exists(path) && PlayerPrefsEx.GetInt(OutGameConst.flag_FinishedMovieDownload, 0) == 1)
                {
                    // ダウンロード済み
                    SaveLibraryMovieFinishedDownload(SVO.common_defines.opening_movie_file_name);
                    ModeChange(MODE.EXCELMASTER_LOADALL_INIT);
                }
                else
                {
                    // ダウンロード未完了
                    PlayerPrefsEx.SetInt(OutGameConst.flag_FinishedMovieDownload, 0);
                    PlayerPrefsEx.Save();
                    if (m_DataLoadProcessBarCtrl.IsFirst())
                    {
                        m_DataLoadProcessBarCtrl.SetRangePercentage(0f, 98f);
                    }
                    else
                    {
                        m_DataLoadProcessBarCtrl.SetContinueRangePercentage(95f);
                    }
                    m_MovieDownloader.Init(m_CommonDownloader);
                    m_MovieDownloader.SetCallbackFinished(errorMessage =>
                    {
                        // Success saves flag 1 and records the movie in the library data, then
                        // moves to the Excel masters with the bar forced full.
                        if (errorMessage.IsNullOrNullStringOrEmpty())
                        {
                            PlayerPrefsEx.SetInt(OutGameConst.flag_FinishedMovieDownload, 1);
                            PlayerPrefsEx.Save();
                            SaveLibraryMovieFinishedDownload(SVO.common_defines.opening_movie_file_name);

                            ModeChange(MODE.EXCELMASTER_LOADALL_INIT);
                            m_DataLoadProcessBarCtrl.SetProgress(1, 1);
                        }
                        else
                        {
                            if (IsRetryError(errorMessage))
                            {
                                HandleError(errorMessage, () =>
                                {
                                    m_MovieDownloader.Retry();
                                    ModeChange(MODE.MOVIE_DOWNLOAD_LOOP);
                                });
                            }
                            else
                            {
                                HandleError(errorMessage);
                            }
                        }
                    });
                    m_MovieDownloader.Run();
                    ModeChange(MODE.MOVIE_DOWNLOAD_LOOP);
                }
                break;

            // Movieのダウンロード
            case MODE.MOVIE_DOWNLOAD_LOOP:
                m_DataLoadProcessBarCtrl.SetProgress(m_MovieDownloader.GetProgress());
                break;

            // Excelマスター一括DL初期化
            case MODE.EXCELMASTER_LOADALL_INIT:
                // Resumes the bundle queue, shows a fixed status text and continues the bar to 99
                // percent. When mfLoadAll has already finished by the check below, the favourite
                // character list is deserialized once; isfavoriteCharaDeserialized prevents
                // repeats.
                SA.m_AssetBundleManager.mfRunQueueDownload();
                m_DataLoadProcessBarCtrl.SetTextStatus("데이터 로딩중");
                m_DataLoadProcessBarCtrl.SetContinueRangePercentage(99f);

                m_DataLoadProcessBarCtrl.SetMessage(string.Empty);

                //Excelマスターの読み込み初期か
                ExcelMasterUtil.mfLoadAll();
                if (ExcelMasterUtil.mfIsLoadAllFinish())
                {
                    if (SVO.isfavoriteCharaDeserialized == false)
                    {
                        // コンティニュー復帰時DeserializeFailedの可能性があるので封じ手。
                        CharaProxy.ContinueListDeserialize_chara(SVO.favoriteCharaDictionary, SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN));
                        SVO.isfavoriteCharaDeserialized = true;
                    }
                }

                ModeChange(MODE.EXCELMASTER_LOADALL_LOOP);
                break;

            // Excelマスター一括DL中
            case MODE.EXCELMASTER_LOADALL_LOOP:
                if (ExcelMasterUtil.mfIsLoadAllFinish())
                {
                    // Progress is set after the mode change, so the final counts are still shown
                    // on the frame where loading finishes.
                    mfExcelMaster_LoadAll_Finish();
                    ModeChange(MODE.RESIDENT_RESOURCE_LOAD_INIT);
                }
                m_DataLoadProcessBarCtrl.SetProgress(ExcelMasterUtil.mfIsLoadAllGetCountNow(), ExcelMasterUtil.mfIsLoadAllGetCountMax());
                break;

            // 常駐リソース読み込み初期化
            case MODE.RESIDENT_RESOURCE_LOAD_INIT:
                // The resident resource coroutine fills the last range up to 100 percent. The LOOP
                // step moves on when the bar reports IsFinished, not when the load counts match.
                m_DataLoadProcessBarCtrl.SetContinueRangePercentage(100f);
                StartCoroutine(SA.m_ResidentResourceManager.LoadAll());
                ModeChange(MODE.RESIDENT_RESOURCE_LOAD_LOOP);
                break;

            // 常駐リソース読み込み中
            case MODE.RESIDENT_RESOURCE_LOAD_LOOP:
                m_DataLoadProcessBarCtrl.SetProgress(SA.m_ResidentResourceManager.GetLoadedCount(), SA.m_ResidentResourceManager.GetRequestCount());
                if (m_DataLoadProcessBarCtrl.IsFinished())
                {
                    ModeChange(MODE.BUTTON_WAIT_INIT);
                }
                break;

            // ボタン待機初期化
            case MODE.BUTTON_WAIT_INIT:
                // チュートリアル時に先頭以外から始まるので
                if (m_DataLoadProcessBarCtrl.IsOpen() == false)
                {
                    // If the bar never opened, for example in LOCAL_ASSET mode or when nothing
                    // needed downloading, there is no tap wait and the tutorial check runs at
                    // once.
                    ModeChange(MODE.MOVIE_TUTORIAL_PROGRESS_CHECK);
                    break;
                }

                // Enables the button; its click handler from Start advances the flow only while
                // the mode is BUTTON_WAIT_LOOP.
                m_TapToStart.enable = true;
                ModeChange(MODE.BUTTON_WAIT_LOOP);
                break;

            // ボタン待機ループ
            case MODE.BUTTON_WAIT_LOOP:
                break;

            case MODE.MOVIE_TUTORIAL_PROGRESS_CHECK:
                // Tutorial entry 8001 below 28 goes toward the opening movie; any higher value
                // closes the screen.
                if (SVO.user_data.tutorial_progress[8001] < 28)
                {
                    ModeChange(MODE.MOVIE_FADE_IN);
                }
                else
                {
                    ModeChange(MODE.CLOSE_WAIT_INIT);
                }
                break;

            case MODE.MOVIE_FADE_IN:
                // When the opening movie is switched off, BGM restarts and the screen closes
                // without calling the tutorial progress API.
                if( SVO.common_defines.is_show_opening_movie == false )
                {
                    SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, volume : 1.0f);
                    ModeChange(MODE.CLOSE_WAIT_INIT);
                    break;
                }
                ModeChange(MODE.MOVIE_PLAY_INIT);
                break;
            // オープニング前ロード開始
            case MODE.MOVIE_PLAY_INIT:
                // Any old player is destroyed and all BGM stopped before the new player is
                // created. An empty configured name falls back to a fixed file name. If the file
                // is missing, playback is skipped: the overlay opens and the flow goes to the
                // fade-out.
                SA.m_ChangeViewLoadingCtrl.CloseRq();

                if (m_MoviePlayer != null)
                {
                    Destroy(m_MoviePlayer.gameObject);
                    m_MoviePlayer = null;
                }

                SA.m_SoundManagerCtrl.StopAllBGM();

                GameObject movieObj = Instantiate(Resources.Load("MoviePlayerPrefab")) as GameObject;
                m_MoviePlayer = movieObj.GetComponent<MoviePlayerCtrl>();

				string movieFileName  = SVO.common_defines.opening_movie_file_name;
				
				if (StringExtension.IsNullOrNullStringOrEmpty (movieFileName))
				{
					movieFileName = "tenhyaku_OP_1280x720.usm";
				}

                if (!m_MoviePlayer.IsExistMovieFile(movieFileName))
                {
                    SA.m_ChangeViewLoadingCtrl.OpenRq();
                    ModeChange(MODE.MOVIE_FADE_OUT);
                    break;
                }

                // 初期化
                m_MoviePlayer.Init( movieFileName, 800, 450, true );

                // 再生する
                m_MoviePlayer.Play();

                // オープニング表示中は背景を消す
                m_PictureBook.gameObject.SetActive(false);
                // The picture book, tap button, progress bar and background are hidden while the
                // movie plays.
                m_TapToStart.gameObject.SetActive(false);
                m_DataLoadProcessBarCtrl.gameObject.SetActive(false);
                m_BackgroundObject.SetActive(false);

                ModeChange(MODE.MOVIE_PLAY_PREPARE_WAIT);
                break;

            case MODE.MOVIE_PLAY_PREPARE_WAIT:
                // The overlay is closed only once playback has actually started, so the player
                // never shows a blank screen.
                if (m_MoviePlayer.IsStarted() == true)
                {
                    SA.m_ChangeViewLoadingCtrl.CloseRq();
                    ModeChange(MODE.MOVIE_PLAY_LOOP);
                }
                break;

            // オープニング再生待ち
            case MODE.MOVIE_PLAY_LOOP:
                // When the movie ends, the overlay is requested. MOVIE_FADE_OUT waits for it to be
                // fully open before destroying the player and restarting BGM.
                if (m_MoviePlayer.IsEnd() == false)
                {
                    break;
                }
                // 不可視レイヤーにして非同期ロード以下フェード
                SA.m_ChangeViewLoadingCtrl.OpenRq();
                ModeChange(MODE.MOVIE_FADE_OUT);
                break;

            // フェードアウト
            case MODE.MOVIE_FADE_OUT:
                if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
                {
                    break;
                }

                Destroy(m_MoviePlayer.gameObject);
                m_MoviePlayer = null;

                // BGM 再生
                SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME, volume : 1.0f);

                ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
                break;

            // tutorial_progress API初期化
            case MODE.TUTORIAL_PROGRESS_API_INIT:
                // Value sent for entry 8001: below 27 sends 27, exactly 27 sends 99, and anything
                // higher sends 0. For example, progress 20 sends 27.
                int completed_tutorial = 0;
                if (SVO.user_data.tutorial_progress[8001] < 27)
                {
                    completed_tutorial = 27;
                }
                else if (SVO.user_data.tutorial_progress[8001] < 28)
                {
                    completed_tutorial = 99;
                }
                MemberProxy.TutorialProgress(8001, completed_tutorial, null);
                ModeChange(MODE.TUTORIAL_PROGRESS_API_LOOP);
                break;

            // tutorial_progress API終了待ち
            case MODE.TUTORIAL_PROGRESS_API_LOOP:
                // Waits for the API task; returning here has the same effect as break.
                if (MemberProxy.m_TutorialProgress.m_callback_task_finish == false)
                {
                    return;
                }

                if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1)
                {
                    HandleError(MemberProxy.m_TutorialProgress.GetErrorCode());
                }
                else
                {
                    // After the API, the progress value is read again. A value of exactly 27
                    // restarts the download flow, at the diff in LOCAL_ASSET mode or through the
                    // UI otherwise; any other value closes the screen.
                    if (SVO.user_data.tutorial_progress[8001] == 27)
                    {
                        if (SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
                        {
                            ModeChange(MODE.ASSETBUNDLEMANEGER_CHECK_LIST_INIT);
                        }
                        else
                        {
                            ModeChange(MODE.UI_LOAD_INIT);
                        }
                    }
                    else
                    {
                        ModeChange(MODE.CLOSE_WAIT_INIT);
                    }
                }
                break;

            // 閉じる待機初期化
            case MODE.CLOSE_WAIT_INIT:
                // 通信終了タイミングで消すように調整したため、OPなどから来た場合を想定して、
                // AppCommonMenu.prefabにある各Strategy.prefabをリセットするように修正。
                // ※ロジック上、最後に実行されるのは「施設レベルアップ」
                SA.m_ChangeViewLoadingCtrl.OpenRq();
                // Resets the common menu while the overlay opens. CLOSE_WAIT_LOOP moves to FINISH
                // once the overlay reports open.
                SA.m_CommonMenuCtrl.Init();
                ModeChange(MODE.CLOSE_WAIT_LOOP);
                break;

            // 閉じる待機ちゅう
            case MODE.CLOSE_WAIT_LOOP:
                if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
                {
                    break;
                }
                ModeChange(MODE.FINISH);
                break;

            // 終了
            case MODE.FINISH:
                // Starts loading the next sequence and parks in NONE, so Update does nothing
                // further.
                SA.m_SQManager.LoadAsync(m_NextSQ);
                ModeChange(MODE.NONE);
                break;

            case MODE.ERROR_FINISH:
                // Returns to the title, which also parks the machine in NONE.
                ReturnTitle();
                break;
        }
    }

    /// <summary>
    /// Fatal error path: the dialog's close callback sets ERROR_FINISH, which returns to the title.
    /// ERROR_DIALOG_LOOP has no case, so Update idles while the dialog is shown.
    /// </summary>
    private void HandleError(string errorMessage, string optionMessage="")
    {
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(errorMessage, errorType =>
        {
            ModeChange(MODE.ERROR_FINISH);
        }, optionMessage);
        ModeChange(MODE.ERROR_DIALOG_LOOP);
    }

    /// <summary>
    /// Retry path: the given callback runs when the dialog closes and decides what happens next. If
    /// it does not set a mode, the machine stays in ERROR_DIALOG_LOOP.
    /// </summary>
    private void HandleError(string errorMessage, Action callback, string optionMessage="")
    {
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(errorMessage, errorType =>
        {
            callback.Invoke();
        }, optionMessage);
        ModeChange(MODE.ERROR_DIALOG_LOOP);
    }

    private void HandleErrorZipRetry(string errorMessage, string optionMessage = "")
    {
        // Two-button dialog: the left button leads to ZIP_EXTRACT_RETRY and the right button to
        // ZIP_EXTRACT_TITLE. The machine idles in ERROR_DIALOG_LOOP until one is pressed.
        string message = internal_text_mast_Proxy.Get_string("DATA_DOWNLOAD_RETRY_MESSAGE");
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "", message, true, internal_text_mast_Proxy.Get_string("DATA_DOWNLOAD_RETRY_OK"), () =>
        {
            SA.m_CommonDialogCtrl.CloseRq();
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
            ModeChange(MODE.ZIP_EXTRACT_RETRY);
        }, false, " ", () => { },
            true, internal_text_mast_Proxy.Get_string("DATA_DOWNLOAD_RETRY_NG"), () =>
        {
            SA.m_CommonDialogCtrl.CloseRq();
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_LISE_SCROLL);
            ModeChange(MODE.ZIP_EXTRACT_TITLE);
        }, false);
        ModeChange(MODE.ERROR_DIALOG_LOOP);
    }

    /// <summary>
    /// リトライできるエラーか
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns>false:リトライしない , true:リトライする</returns>
    private bool IsRetryError(string errorMessage)
    {
        // Only these two exact messages can be retried; every other message, including an empty
        // one, is treated as fatal by the callers.
        if(errorMessage == "errors.assetbundle.network")
        {
            return true;
        }

        if(errorMessage == "errors.timeout")
        {
            return true;
        }

        return false;
    }
	
	#region メソッド（対象を絞れて高速化できる分</summary>

	/// <summary>
	/// Excelマスターの全読み込み:全て終了した際に行われる処理
	/// </summary>
	private void mfExcelMaster_LoadAll_Finish(){
	}
	
	#endregion
    /// <summary>
    /// ダウンロード確認メッセージ表示
    /// </summary>
    /// <param name="mainDownLoadSize">メインダウンロードサイズ</param>
    /// <param name="cancelCallback">キャンセルコールバック</param>
    /// <param name="startDownloadCallback">ダウンロード開始コールバック</param>
    private void ShowConfirmDownLoadSizeMessage(string mainDownLoadSize, Action cancelCallback, Action startDownloadCallback)
    {
        // The size dialog for ZIP downloads. Its yes button also changes flag_IsDownloadAll from 0
        // to 1; existing values 1 or 2 are left unchanged. The button image and message font size
        // are applied after OpenRq.
        SA.m_CommonDialogCtrl.OpenRq(
            CommonDialogCtrl.TYPE_SMALL,
            internal_text_mast_Proxy.Get_string("DATA_FIRST_DOWNLOAD_TITLE"),
            a_Message: string.Format(internal_text_mast_Proxy.Get_string("DATA_FIRST_DOWNLOAD_MESSAGE"), mainDownLoadSize),
            // 「いいえ」ボタン
            a_L_Active: true,
            a_L_Label: internal_text_mast_Proxy.Get_string("TEXT_NO"),
            a_L_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_LISE_SCROLL);
                cancelCallback();
            },
            // 「はい」ボタン
            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null, a_R_Active: true,
            a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_YES"),
            a_R_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
                startDownloadCallback();
                if(PlayerPrefsEx.GetInt(OutGameConst.flag_IsDownloadAll, 0) == 0)
                {
                    PlayerPrefsEx.SetInt(OutGameConst.flag_IsDownloadAll, 1);
                    PlayerPrefsEx.Save();
                }
            }
        );
        // ダイアログのボタンを画像で表示
        SA.m_CommonDialogCtrl.SetLeftButtonImage(1);

        // ダウンロード容量表記のダイアログの文字サイズ calcel
        SA.m_CommonDialogCtrl.SetMessageFontSize(DOWNLOAD_CAPACITY_NOTATION_DIALOG_FONT_SIZE);
    }

    /// <summary>
    /// アセットのダウンロード確認メッセージ表示
    /// </summary>
    /// <param name="mainDownLoadSize">メインダウンロードサイズ</param>
    /// <param name="cancelCallback">キャンセルコールバック</param>
    /// <param name="startDownloadCallback">ダウンロード開始コールバック</param>
    private void ShowConfirmDownLoadSizeMessageToAsset(string mainDownLoadSize, Action cancelCallback, Action startDownloadCallback)
    {
        // Same dialog as ShowConfirmDownLoadSizeMessage, but the yes button does not touch
        // flag_IsDownloadAll.
        SA.m_CommonDialogCtrl.OpenRq(
            CommonDialogCtrl.TYPE_SMALL,
            internal_text_mast_Proxy.Get_string("DATA_FIRST_DOWNLOAD_TITLE"),
            a_Message: string.Format(internal_text_mast_Proxy.Get_string("DATA_FIRST_DOWNLOAD_MESSAGE"), mainDownLoadSize),
            // 「いいえ」ボタン
            a_L_Active: true,
            a_L_Label: internal_text_mast_Proxy.Get_string("TEXT_NO"),
            a_L_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_LISE_SCROLL);
                cancelCallback();
            },
            // 「はい」ボタン
            a_C_Active: false, a_C_Label: string.Empty, a_C_Callback: null, a_R_Active: true,
            a_R_Label: internal_text_mast_Proxy.Get_string("TEXT_YES"),
            a_R_Callback: () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
                startDownloadCallback();
            }
                
        );
        // ダイアログのボタンを画像で表示
        SA.m_CommonDialogCtrl.SetLeftButtonImage(1);

        // ダウンロード容量表記のダイアログの文字サイズ calcel
        SA.m_CommonDialogCtrl.SetMessageFontSize(DOWNLOAD_CAPACITY_NOTATION_DIALOG_FONT_SIZE);
    }

    private void SaveLibraryMovieFinishedDownload(string fileName)
    {
        // Tries OutGameUtility.ChangeFinishedMovieDownload first and stores any non-empty result.
        // If nothing is stored yet, it writes a one-entry JSON object keyed by the file name.
        // Otherwise it parses the stored JSON with MiniJSON and adds a missing key through
        // AddFinishedMovieDownload.
        string modifyData = OutGameUtility.ChangeFinishedMovieDownload(fileName, true);
        if (!modifyData.IsNullOrNullStringOrEmpty())
        {
            PlayerPrefs.SetString(OutGameConst.finishedLibraryMovieDownload, modifyData);
            PlayerPrefs.Save();
            return;
        }

        string datas = PlayerPrefs.GetString(OutGameConst.finishedLibraryMovieDownload);
        if (datas.IsNullOrNullStringOrEmpty())
        {
            datas = "{\"" + fileName + "\":true}";
            PlayerPrefs.SetString(OutGameConst.finishedLibraryMovieDownload, datas);
            PlayerPrefs.Save();
            return;
        }

        Dictionary<string, object> jsonData = Json.Deserialize(datas) as Dictionary<string, object>;
        if (jsonData.ContainsKey(fileName))
        {
            jsonData[fileName] = true;
        }
        else
        {
            // 新規パターン
            datas = OutGameUtility.AddFinishedMovieDownload(fileName, true);
            PlayerPrefs.SetString(OutGameConst.finishedLibraryMovieDownload, datas);
            PlayerPrefs.Save();
            return;
        }
    }

    public void OnPermissionAllow()
    {
        // Reached from OnPermissionRequestResult once the permission is granted; it continues with
        // the free space check.
        Debug.LogWarning("OnPermissionAllow");
        ModeChange(MODE.FREE_SIZE_CHECK_INIT);
    }

    public void OnPermissionDeny()
    {
        // Routes to the explanation step, which either explains once or returns to the title after
        // a second denial.
        Debug.LogWarning("OnPermissionDeny");
        ModeChange(MODE.PERMISSION_DESCRIPTION_INIT);
    }

    /// <summary>
    /// このゲーム自体のフォーカスが当たった際に呼ばれる
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Runs only when the app regains focus while waiting for a permission answer; the check is
        // delayed by 0.3 seconds in the coroutine.
        if(!pauseStatus && m_Mode == MODE.PERMISSION_CHECK_LOOP)
        {
            StartCoroutine(OnPermissionRequestResult());
        }
    }

    private IEnumerator OnPermissionRequestResult()
    {
        // このタイミングでは権限がダイアログが消えたばかりで許可状態が反映されていないので
        // ちょっと待ってから確認する
        yield return new WaitForSeconds(0.3f);

        // 権限の許可状態を確認
        if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            OnPermissionAllow();
        }
        else
        {
            OnPermissionDeny();
        }
    }

    /// <summary>
    /// AssetBunldeまたはサウンドのダウンロードが必要な状態か
    /// </summary>
    /// <returns></returns>
    private bool IsNeedDownloadAssetOrSoundResource()
    {
        // True when any bundle is queued or any sound install is listed; both must be empty for
        // false.
        if(0 < SA.m_AssetBundleManager.mfGetQueuesCount())
        {
            return true;
        }
        if(0 < SA.m_Adx2Installer.GetInstallListCount())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// アセットバンドルのダウンロード許可コールバック
    /// </summary>
    private void StartAssetDifferenceDownloadCallback()
    {
        // Resumes the queue, then downloads bundles first when any are queued, or sounds
        // otherwise. With neither, it logs and still goes to LOADALL, which ends at once because
        // the queue is empty.
        SA.m_AssetBundleManager.mfRunQueueDownload();
        if (SA.m_AssetBundleManager.mfGetQueuesCount() != 0)
        {
            ModeChange(MODE.ASSETBUNDLEMANEGER_LOADALL_INIT);
        }
        else if (SA.m_Adx2Installer.GetInstallListCount() != 0)
        {
            ModeChange(MODE.EXTERNAL_SOUND_INSTALL_INIT);
        }
        else
        {
            m_BaseDebug.LogError("ダウンロードするものがありません");
            ModeChange(MODE.ASSETBUNDLEMANEGER_LOADALL_INIT);
        }
    }
    /// <summary>
    /// アセットバンドルのダウンロードキャンセルコールバック
    /// </summary>
    private void CancelAssetDownloadCallback()
    {
        // Clears the asset manager status before leaving, so the next visit starts its diff from a
        // reset state.
        SA.m_AssetBundleManager.mfResetStatusAtFirst();
        // メニュー画面へ戻る
        ReturnTitle();
    }


    /// <summary>
    /// Zipのダウンロード許可コールバック
    /// </summary>
    private void StartZipDownloadCallback()
    {
        // From settings, the status is set to 1 and flag_IsDownloadAll to 2 before the download
        // starts.
        if (IsPreviousSQFromSetting() == true)
        {
            m_ZipDownloadStatus.Set(1);
            PlayerPrefsEx.SetInt(OutGameConst.flag_IsDownloadAll, 2);
            PlayerPrefsEx.Save();
        }

        ModeChange(MODE.ZIP_DOWNLOAD_INIT);
    }
    /// <summary>
    /// Zipのダウンロードキャンセルコールバック
    /// </summary>
    private void CancelZipDownloadCallback()
    {
        // Cancelling from settings restores DOWNLOAD_ASSET_ONE_INFO_SUCCESS, sets
        // flag_IsDownloadAll to 1 and closes toward the SETTING sequence. Any other origin returns
        // to the title.
        if (IsPreviousSQFromSetting() == true)
        {
            m_ZipDownloadStatus.Set((int)ZipDownloadStatus.STATUS.DOWNLOAD_ASSET_ONE_INFO_SUCCESS);
            PlayerPrefsEx.SetInt(OutGameConst.flag_IsDownloadAll, 1);
            PlayerPrefsEx.Save();
            m_NextSQ = SQManager.SQ.SETTING;
            ModeChange(MODE.CLOSE_WAIT_INIT);
        }
        else
        {
            // メニュー画面へ戻る
            ReturnTitle();
        }
    }

    private bool IsPreviousSQFromSetting()
    {
        // Settings origin is judged only by SQManager.PreviousSQ, so it holds for the whole time
        // this screen is active.
        return SA.m_SQManager.PreviousSQ == SQManager.SQ.SETTING;
    }

    /// <summary>
    /// タイトル画面に戻る
    /// </summary>
    private void ReturnTitle()
    {
        // Setting NONE after the title request stops Update from driving any further step.
        SA.m_SQManager.ReturnTitle();

        ModeChange(MODE.NONE);
    }
}
