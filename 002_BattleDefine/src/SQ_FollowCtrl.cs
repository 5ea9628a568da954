/*
 * Runs the follow screen as a state machine that advances once per frame: Update switches on
 * m_Mode, INIT states send requests once, and LOOP states poll animations, fades and API flags
 * until they finish and then call ModeChange. Button and back-key handlers only check and set
 * m_ClickLock, fill the continuation slots m_NextMode and m_AfterMode, and switch the mode, so all
 * real work happens inside Update. The follow, follower and search APIs fill m_TargetViewList,
 * which is sorted with m_FollowSortVO and passed to the UI controller. A failed call goes through
 * HandleError, which either retries from m_RecoverMode or returns to the my page. The user profile
 * opens as an additive scene, and closing it can trigger a list refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SQ_FollowCtrl : BaseSQ
{
    /// <summary>
    /// Update has a case for most of these states. NONE, ERROR_DIALOG_LOOP and MOVE_CHARACTER_INFO
    /// fall to the default branch, so while m_Mode holds one of them the machine waits until a
    /// callback or handler calls ModeChange.
    /// </summary>
    public enum MODE
    {
        NONE = 0,
        START,
        UI_LOAD_INIT,
        UI_LOAD_LOOP,
        UI_OPEN_INIT,
        UI_OPEN_LOOP,
        UPDATE_VIEW_LIST_INIT,
        OPEN_SORT_DIALOG_INIT,
        SORT_ENTER_INIT,
        SEARCH_WINDOW_UI_INIT,
        SEARCH_WINDOW_INIT,
        SEARCH_WINDOW_LOOP,
        CHANGE_TAB_FOLLOW_INIT,
        CHANGE_TAB_RECOMMENDED_INIT,
        CHANGE_TAB_INIT,
        CHANGE_TAB_LOOP,
        CHANGE_VIEW_WINDOW_INIT,
        CHANGE_VIEW_WINDOW_LOOP,
        BACK_KEY_SEARCH_WINDOW_UI_INIT,
        BACK_KEY_SEARCH_WINDOW_STATE_INIT,
        BACK_KEY_SEARCH_WINDOW_STATE_LOOP,
        BACK_KEY_SEARCH_RESULT_UI_INIT,
        BACK_KEY_SEARCH_RESULT_STATE_INIT,
        BACK_KEY_SEARCH_RESULT_STATE_LOOP,
        CALL_SEARCH_USER_API_INIT,
        CALL_SEARCH_USER_API_LOOP,
        CALL_SEARCH_USER_API_COMPLETE,
        CALL_FOLLOW_LIST_API_INIT,
        CALL_FOLLOW_LIST_API_LOOP,
        CALL_FOLLOWER_LIST_API_INIT,
        CALL_FOLLOWER_LIST_API_LOOP,
        CALL_SAKASHO_USER_DATA_INIT,
        CALL_SAKASHO_USER_DATA_LOOP,
        OPEN_USER_PROFILE_DIALOG_INIT,
        OPEN_PROFILE_DIALOG_LOOP,
        CLOSE_USER_PROFILE_DIALOG_INIT,
        CLOSE_USER_PROFILE_DIALOG_LOOP,
        WAIT_FOR_CONTENT_DISABLE,
        PAGE_CHANGE_INIT,
        PAGE_CHANGE_LOOP,
        INPUT_WAIT_INIT,
        INPUT_WAIT_LOOP,
        ERROR_DIALOG_LOOP,
        CLOSE_INIT,
        CLOSE_LOOP,
        RETURN_MY_PAGE_INIT,
        RETURN_MY_PAGE_LOOP,
        CLOSE,
        MY_PAGE_LOOP,
        MOVE_CHARACTER_INFO,
    }

    // デバッグ編集可能
    [SerializeField]
    public MODE m_Mode;

    /// <summary>
    /// ステートマシン
    /// </summary>
    private MODE m_NextMode = MODE.NONE;
    /// <summary>
    /// Continuation slots. m_NextMode is the state entered once a tab change or content slide-out
    /// is done, and m_AfterMode is the state entered after an API loop or CHANGE_TAB_LOOP
    /// completes. INPUT_WAIT_INIT resets both to NONE, so each user action has to set them again
    /// before it switches the mode.
    /// </summary>
    private MODE m_AfterMode = MODE.NONE;
    /// <summary>
    /// Set just before each API request to that request's INIT state. When HandleError's dialog
    /// reports a COMMON error, the machine returns here and the request is sent again.
    /// </summary>
    private MODE m_RecoverMode = MODE.NONE;

    public FollowUICtrl followUICtrl { get { return m_FollowUICtrl; } }

    // 背景
    [SerializeField]
    private RectTransform m_BGTransform;
    [SerializeField]
    private FollowUICtrl m_FollowUICtrl;
    [SerializeField]
    private FollowSortDialogCtrl m_FollowSortDialogCtrl;

    /// <summary>
    /// Records which part of the screen is showing, and OnReturnButtonCallback uses it to pick the
    /// back path: FollowTop leaves for the my page, SearchWindow returns to the follow list, and
    /// SearchResult returns to the search window (or to the follow list for Recommended).
    /// </summary>
    public enum ViewState
    {
        FollowTop = 0,
        SearchWindow,
        SearchResult,
    }
    private ViewState m_ViewState = ViewState.FollowTop;
    public ViewState viewState { get { return m_ViewState; } }

    // オープンしたユーザーID
    private long m_OpenUserId = 0;
    // ユーザー情報からFriendListに戻るときにリフレッシュ処理をするかフラグ
    private bool m_NeedRefreshList = false;

    // 操作可能かフラグ
    private bool m_ClickLock = true;
    /// <summary>
    /// Every handler that starts a transition returns early while this lock is true and sets it to
    /// true itself, so a second tap cannot start an overlapping transition. INPUT_WAIT_INIT and
    /// SEARCH_WINDOW_LOOP clear it, and so do the sort dialog's back, reset and no-change enter
    /// paths.
    /// </summary>
    public bool clockLock { get { return m_ClickLock; } }

    // 表示リスト
    private List<FollowDataVO> m_TargetViewList = new List<FollowDataVO>();

    /// <summary>
    /// When false, UPDATE_VIEW_LIST_INIT skips the wait for the old contents to slide out and
    /// passes false to UpdateContentsInfo. PAGE_CHANGE_INIT clears it, and UPDATE_VIEW_LIST_INIT
    /// and SORT_ENTER_INIT set it back to true after each use, so only one page change at a time
    /// skips the animation.
    /// </summary>
    private bool m_SlideInAnimation = true;

    // サカショAPI関連
    private List<FollowDataVO> m_GettingPlayerDataOriginalList = null;
    /// <summary>
    /// Batch queue for CALL_SAKASHO_USER_DATA_INIT: each pass takes up to
    /// m_SakashoGetPlayerDataMaxCount entries from the front, and the response callback writes
    /// profiles into m_GettingPlayerDataOriginalList.
    /// </summary>
    private List<FollowDataVO> m_GetPlayerDataWorkList = null;
    /// <summary>
    /// The state entered after the last batch's response has been written, once the work list is
    /// empty.
    /// </summary>
    private MODE m_GetPlayerDataAfterMode = MODE.NONE;
    /// <summary>
    /// Batch size read from the master table in Awake.
    /// </summary>
    private int m_SakashoGetPlayerDataMaxCount = 0;

    // BGM
    private static readonly string BGM_NAME = "bgm002001";
    /// <summary>
    /// Text captured from the search input when the condition search button is pressed. Tab changes
    /// reset it to empty, and the search states read it to build the request and to pick the
    /// empty-result dialog.
    /// </summary>
    private string m_SearchCondition = string.Empty;

    BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Holds the sort kind and order. START and the back-from-search path load the follow copy, the
    /// search button loads the search copy, and the sort enter and reverse handlers save it back to
    /// whichever store matches the current tab.
    /// </summary>
    public FollowSortVO m_FollowSortVO = new FollowSortVO();

    /// <summary>
    /// 全てのゲームオブジェクトを破棄する
    /// </summary>
    public override void AllDestroyGameObjectAndCtrl()
    {
        // The header was reparented under the follow UI in UI_LOAD_INIT. It is reset first because
        // destroying a Unity GameObject also destroys its children, which would take the header
        // with the follow UI.
        SA.m_HeaderCtrl.ResetParent();
        // The null checks and the nulling of the fields let this method run more than once:
        // RETURN_MY_PAGE_LOOP and CLOSE_LOOP call it, and OnDestroy calls it again later.
        if (m_FollowUICtrl != null)
        {
            Destroy(m_FollowUICtrl.gameObject);
            m_FollowUICtrl = null;
        }
        if (m_FollowSortDialogCtrl != null)
        {
            Destroy(m_FollowSortDialogCtrl.gameObject);
            m_FollowSortDialogCtrl = null;
        }
        base.AllDestroyGameObjectAndCtrl();
    }

    /// <summary>
    /// コントローラ破棄時
    /// </summary>
    private void OnDestroy()
    {
        // The back-key callbacks are cleaned up before the objects are destroyed.
        // OnReturnButtonCallback was pushed onto that stack in START, and it touches
        // m_FollowUICtrl.
        SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
        AllDestroyGameObjectAndCtrl();
    }

    /// <summary>
    /// コントローラー開始時
    /// </summary>
    private void Awake()
    {
        m_BaseDebug.on = true;

        // Fixes the batch size for player-data requests for the rest of this controller's life.
        // For example, a value of 50 means at most 50 user ids per request.
        m_SakashoGetPlayerDataMaxCount = game_const_mast_Proxy.Get_int("SAKASHO_GET_PLAYER_DATA_MAX_COUNT");
        m_BaseDebug.LogFormat("m_SakashoGetPlayerDataMaxCount = {0}", m_SakashoGetPlayerDataMaxCount);
    }

    void Start()
    {
        // Run puts the machine into START, so the first Update after Start begins the screen flow.
        Run();
    }

    /// <summary>
    /// ステートマシンの切り替え
    /// </summary>
    /// <param name="mode">切り替え先のシーケンス</param>
    public void ModeChange(MODE mode)
    {
        // All state changes pass through here. The new state takes effect on the next Update call
        // unless the current case keeps running. The mode name is also handed to the SQ manager
        // when one exists.
        m_Mode = mode;

        if (SA.m_SQManager != null)
        {
            // SQ名を保存しておく
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // Each case either waits (break without changing mode) or does its work once and moves on.
        // INIT/LOOP pairs separate sending a request from polling for its completion.
        switch (m_Mode)
        {
            case MODE.START:
                {
                    // The lock stays on from here through UI load and list fetch until
                    // INPUT_WAIT_INIT, so no handler can start a transition while the screen is
                    // still building.
                    m_ClickLock = true;                                // 操作ロック

                    // 前の画面で設定したソートVOを読みだしておく
                    m_FollowSortVO = FollowProxy.LoadFollowSortVO_Follow();

                    SA.m_CommonCanvasCtrl.SetFade2DIn();                 // 2D面フェードイン

                    // Androidバックキーボタン押下
                    if (!SVO.m_IsSceneAdditive)
                    {
                        // The back-key stack is cleared only when this screen is not loaded
                        // additively, which keeps the callbacks of a screen underneath intact.
                        // OnReturnButtonCallback is then pushed in both cases.
                        SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
                    }
                    SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);

                    // ユーザー詳細からの遷移ならステートを変更する
                    if (!StringExtension.IsNullOrNullStringOrEmpty(SVO.m_JumpFollowUserId))
                    {
                        // A jump from another screen with a target user id skips UI load and the
                        // list fetch and goes straight to the profile. When the profile closes,
                        // CLOSE_USER_PROFILE_DIALOG_LOOP clears the id and routes back to START
                        // for the normal load.
                        ModeChange(MODE.OPEN_USER_PROFILE_DIALOG_INIT);
                    }
                    else
                    {
                        // 通常のUIロードへ
                        m_AfterMode = MODE.UI_LOAD_INIT;
                        // The normal path fetches the follow list first, and
                        // CALL_FOLLOW_LIST_API_LOOP continues to UI_LOAD_INIT through m_AfterMode.
                        ModeChange(MODE.CALL_FOLLOW_LIST_API_INIT);
                    }
                }
                break;

            // 待機
            case MODE.INPUT_WAIT_INIT:
                {
                    m_BaseDebug.Log("待機");

                    // This is where the click lock is normally released. Both continuation slots
                    // are reset so that stale values from the previous action cannot leak into the
                    // next one.
                    m_ClickLock = false;   // 操作ロック解除

                    m_NextMode = MODE.NONE;                                // 次に実行するモードを初期化する
                    m_AfterMode = MODE.NONE;                               // 次に実行するモードを初期化する
                    ModeChange(MODE.INPUT_WAIT_LOOP);
                }
                break;
            case MODE.INPUT_WAIT_LOOP:
                {
                    // Runs every frame while idle and closes any API loading indicator still open.
                    // OPEN_USER_PROFILE_DIALOG_INIT parks the machine here while the profile scene
                    // loads.
                    if (SA.m_APILoadingCtrl.IsOpen())
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                    }
                }
                break;

            // UIロード
            case MODE.UI_LOAD_INIT:
                {
                    m_BaseDebug.Log("UIロード");

                    // Each controller is initialised with this screen before its buttons get their
                    // callbacks. The sort dialog is set up the same way, so both are ready before
                    // UI_LOAD_LOOP checks them.
                    m_FollowUICtrl.Init(this);
                    m_FollowUICtrl.UpdateSortTypeDisplay();
                    SetButtonsCallback();

                    m_FollowSortDialogCtrl.Init(this);
                    SetDialogButtonsCallback();

                    // BGM
                    if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
                    {
                        SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
                    }

                    // ヘッダー

                    SA.m_HeaderCtrl.Init(true, true);   // ヘッダ初期化
                    SA.m_HeaderCtrl.SetActiveBgObject(true);
                    // The header is parented under the follow UI. AllDestroyGameObjectAndCtrl and
                    // the profile close path depend on this parenting and reset or reapply it.
                    SA.m_HeaderCtrl.SetParent(m_FollowUICtrl.transform);

                    // ヘッダー
                    {
                        string titleCaption = text_mast_Proxy.Get_string("FOLLOW_TITLE");  // 「フォローリスト」
                        SA.m_HeaderCtrl.SetTitleName(titleCaption); // ページ名をセットする
                    }

                    SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonCallback);

                    SA.m_HeaderCtrl.UpdateChangedParent();

                    ModeChange(MODE.UI_LOAD_LOOP);
                }
                break;
            case MODE.UI_LOAD_LOOP:
                {
                    // 全てのUIがロードできたら
                    if (m_FollowUICtrl == null ||
                        m_FollowSortDialogCtrl == null)
                    {
                        break;
                    }

                    ModeChange(MODE.UI_OPEN_INIT);
                }
                break;

            // UIオープン
            case MODE.UI_OPEN_INIT:
                {
                    m_BaseDebug.Log("UIオープン");

                    // Fade-out, header open and closing both loading indicators are requested
                    // together. UI_OPEN_LOOP then waits only for the fade.
                    SA.m_CommonCanvasCtrl.Fade2DOut();    // 2D面フェードアウト

                    // ヘッダを開く
                    SA.m_HeaderCtrl.OpenRq();

                    // APIローディングを閉じる
                    SA.m_APILoadingCtrl.CloseRq();

                    // 画面遷移ローディングを閉じる
                    SA.m_ChangeViewLoadingCtrl.CloseRq();

                    ModeChange(MODE.UI_OPEN_LOOP);
                }
                break;
            case MODE.UI_OPEN_LOOP:
                {
                    // 全てのフェードアウトが完了するまで待機する
                    if (!SA.m_CommonCanvasCtrl.IsFade2DOut())
                    {
                        break;
                    }
                    ModeChange(MODE.UPDATE_VIEW_LIST_INIT);
                }
                break;

            // リストの表示内容更新開始
            case MODE.UPDATE_VIEW_LIST_INIT:
                {
                    // スライドアウトアニメーション待機
                    if (m_SlideInAnimation)
                    {
                        if (!WaitForAllContentDisable())
                        {
                            break;
                        }
                    }

                    m_BaseDebug.Log("表示リスト更新");

                    // The logs record the current sort kind and order only for the Follow and
                    // Follower tabs. Search and Recommended results are shown without a log entry.
                    if (m_FollowUICtrl.followViewType == FollowUICtrl.FollowViewType.Follow)
                    {
                        SA.m_HadoopLogManager.Add("FOLLOW_VIEW_FOLLOW", "sort_kind", m_FollowSortVO.m_SortKind.ToString(), "sort_order", m_FollowSortVO.m_SortOrderMode.ToString());
                    }
                    else if (m_FollowUICtrl.followViewType == FollowUICtrl.FollowViewType.Follower)
                    {
                        SA.m_HadoopLogManager.Add("FOLLOW_VIEW_FOLLOWER", "sort_kind", m_FollowSortVO.m_SortKind.ToString(), "sort_order", m_FollowSortVO.m_SortOrderMode.ToString());
                    }

                    // The list is passed to the UI together with the profile-open callback and the
                    // sort dialog controller. The flag is reset to true right afterwards, so the
                    // next refresh animates by default.
                    m_FollowUICtrl.UpdateContentsInfo(m_TargetViewList, OnClickOpenUserProfileButtonCallback, m_FollowSortDialogCtrl, m_SlideInAnimation);       // コンテンツ更新
                    m_SlideInAnimation = true;

                    // ウィンドウ切り替え
                    ModeChange(MODE.CHANGE_VIEW_WINDOW_INIT);
                }
                break;

            // 並び替えダイアログ表示
            case MODE.OPEN_SORT_DIALOG_INIT:
                {
                    // The sort button calls OpenSortDialog and then comes here. The lock stays on
                    // until the dialog reports open, so the dialog's back, reset and enter buttons
                    // do nothing while it is still opening.
                    if (m_FollowSortDialogCtrl == null)
                    {
                        break;
                    }
                    if (!m_FollowSortDialogCtrl.IsOpen())
                    {
                        break;
                    }

                    m_BaseDebug.Log("並び替えダイアログ表示");

                    // 入力待機へ
                    ModeChange(MODE.INPUT_WAIT_INIT);
                }
                break;

            // 並び替え決定
            case MODE.SORT_ENTER_INIT:
                {
                    // Reached from the dialog enter and reverse-sort handlers, which have already
                    // requested content disable. This state waits for the dialog to close and the
                    // contents to slide out, then sorts the list currently shown, without another
                    // API call.
                    if (!m_FollowSortDialogCtrl.IsClose())
                    {
                        break;
                    }
                    if (!WaitForAllContentDisable())
                    {
                        break;
                    }

                    m_BaseDebug.Log("並び替えダイアログの決定ボタン");

                    // 並び替え
                    m_TargetViewList = m_FollowSortDialogCtrl.SortList(m_FollowSortVO, m_TargetViewList);

                    m_FollowUICtrl.UpdateContentsInfo(m_TargetViewList, OnClickOpenUserProfileButtonCallback, m_FollowSortDialogCtrl, m_SlideInAnimation);       // コンテンツ更新
                    m_SlideInAnimation = true;

                    // ウィンドウ切り替え
                    ModeChange(MODE.CHANGE_VIEW_WINDOW_INIT);
                }
                break;

            // 検索ウィンドウの状態にする前にウィンドウを閉じるリクエストを出す
            case MODE.SEARCH_WINDOW_UI_INIT:
                {
                    // 左上、左下、右上、右下を閉じるリクエスト
                    m_FollowUICtrl.LeftTopCloseRq();
                    // Three corners receive close requests and the left-bottom one receives an
                    // open request. SEARCH_WINDOW_INIT waits for exactly these end states before
                    // it shows the search window.
                    m_FollowUICtrl.LeftBottomOpenRq();
                    m_FollowUICtrl.RightTopCloseRq();
                    m_FollowUICtrl.RightBottomCloseRq();

                    // コンテンツを閉じるリクエストを出す
                    m_FollowUICtrl.AllContentDisable();

                    ModeChange(MODE.SEARCH_WINDOW_INIT);
                }
                break;

            // 検索ウィンドウの状態にする前のウィンドウが閉じるまで待つ
            case MODE.SEARCH_WINDOW_INIT:
                {
                    // 左上が閉じるまで待つ
                    if (!m_FollowUICtrl.IsLeftTopClose())
                    {
                        break;
                    }
                    // 左下が開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftBottomOpen())
                    {
                        break;
                    }
                    // 右上が閉じるまで待つ
                    if (!m_FollowUICtrl.IsRightTopClose())
                    {
                        break;
                    }
                    // 右下が閉じるまで待つ
                    if (!m_FollowUICtrl.IsRightBottomClose())
                    {
                        break;
                    }

                    // 全てのコンテンツが閉じるまで待つ
                    if (!WaitForAllContentDisable())
                    {
                        break;
                    }

                    m_BaseDebug.Log("検索画面表示");

                    // 検索ウィンドウを表示する
                    m_FollowUICtrl.ShowSearchWindow();

                    ModeChange(MODE.SEARCH_WINDOW_LOOP);
                }
                break;
            // 検索ウィンドウ表示中
            case MODE.SEARCH_WINDOW_LOOP:
                {
                    // 左上が開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftTopOpen())
                    {
                        break;
                    }
                    // 検索ウィンドウが開ききるまで待つ
                    if (!m_FollowUICtrl.IsSearchWindowOpen())
                    {
                        break;
                    }

                    // テキストが空で「Search」を表示する
                    if (m_ViewState == ViewState.SearchWindow)
                    {
                        SwitchInputText();
                    }

                    m_ClickLock = false;
                }
                break;

            // フォロー画面へタブ切り替え開始
            case MODE.CHANGE_TAB_FOLLOW_INIT:
                {
                    // Used for both the Follow and Follower tabs. The page number is reset to 1
                    // and control passes to m_NextMode, which the tab lambda set to the matching
                    // list API state.
                    m_ViewState = ViewState.FollowTop;
                    m_FollowUICtrl.RightTopOpenRq();
                    m_FollowUICtrl.RightBottomOpenRq();

                    // ページを１に戻す
                    m_FollowUICtrl.InitPageNumber();

                    // 次の処理
                    ModeChange(m_NextMode);
                }
                break;

            // おすすめ画面へタブ切り替え開始
            case MODE.CHANGE_TAB_RECOMMENDED_INIT:
                {
                    // The Recommended tab is treated as a result view right away, so the back
                    // button takes the SearchResult path. m_NextMode, set by the tab lambda,
                    // starts the recommended search.
                    m_ViewState = ViewState.SearchResult;

                    // ボタンのスプライトを検索からフォローへ切り替える
                    m_FollowUICtrl.SwitchButtonSprite(FollowUICtrl.FollowViewType.Recommended);

                    m_FollowUICtrl.SearchWindowCloseRq();
                    m_FollowUICtrl.RightBottomCloseRq();

                    // 次の処理
                    ModeChange(m_NextMode);
                }
                break;
            // タブ切り替え「検索」「ユーザーID」「プレイヤーレベル」
            case MODE.CHANGE_TAB_INIT:
                {
                    // Used for the UserID, Name and PlayerLv tabs. m_NextMode is CHANGE_TAB_LOOP,
                    // which waits for the slide-out and then enters m_AfterMode, which is
                    // CHANGE_VIEW_WINDOW_INIT.
                    m_ViewState = ViewState.SearchWindow;

                    m_FollowUICtrl.RightTopCloseRq();
                    m_FollowUICtrl.RightBottomCloseRq();

                    // 名前表記を消す
                    m_FollowUICtrl.SetNonUserLabelActive(false);

                    // 次の処理
                    ModeChange(m_NextMode);
                }
                break;
            // タブ切り替え終了待機
            case MODE.CHANGE_TAB_LOOP:
                {
                    // 全てのスライドアウトが終了するまで待つ
                    if (!WaitForAllContentDisable())
                    {
                        break;
                    }

                    ModeChange(m_AfterMode);
                }
                break;

            // 表示するウィンドウを切り替える
            case MODE.CHANGE_VIEW_WINDOW_INIT:
                {
                    m_BaseDebug.Log("タブ切り替え");

                    // 入力欄の初期化
                    m_FollowUICtrl.searchWindowInput.text = string.Empty;
                    m_FollowUICtrl.searchWindowInputText.text = string.Empty;

                    // ウィンドウ切り替え
                    ModeChange(MODE.CHANGE_VIEW_WINDOW_LOOP);
                }
                break;

            // ウィンドウ切り替え_ループ
            case MODE.CHANGE_VIEW_WINDOW_LOOP:
                {
                    // ボタンのスプライトを切り替える
                    m_FollowUICtrl.SwitchButtonSprite(m_FollowUICtrl.followViewType);

                    // Only a search tab in SearchWindow state shows the search window again. The
                    // follow tabs and Recommended close it and go to input wait, which releases
                    // the click lock.
                    if (m_ViewState == ViewState.SearchWindow &&
                        m_FollowUICtrl.followViewType != FollowUICtrl.FollowViewType.Recommended)
                    {
                        // 検索ウィンドウなら前回の入力テキストを表示する
                        m_FollowUICtrl.ChangeSearchWindow(m_FollowUICtrl.followViewType, () =>
                        {
                            //検索ウィンドウのループへ
                            ModeChange(MODE.SEARCH_WINDOW_LOOP);
                        });
                        ModeChange(MODE.SEARCH_WINDOW_LOOP);
                    }
                    // フォローウィンドウかおすすめなら
                    else
                    {
                        m_FollowUICtrl.SearchWindowCloseRq();
                        ModeChange(MODE.INPUT_WAIT_INIT);
                    }
                    break;
                }

            // 検索ウィンドウ状態 -> 戻るキー -> 検索状態へ　「UI状態の変更」
            case MODE.BACK_KEY_SEARCH_WINDOW_UI_INIT:
                {
                    // The search window and left-top are closed and the contents are disabled in
                    // the same frame. BACK_KEY_SEARCH_WINDOW_STATE_INIT waits for all three before
                    // it shows the follow window.
                    m_FollowUICtrl.SearchWindowCloseRq();

                    m_FollowUICtrl.LeftTopCloseRq();

                    // 全てのコンテンツを非表示にする
                    m_FollowUICtrl.AllContentDisable();

                    ModeChange(MODE.BACK_KEY_SEARCH_WINDOW_STATE_INIT);
                }
                break;

            // 検索ウィンドウ状態 -> 戻るキー -> フォロー状態へ　「もろもろ開始」
            case MODE.BACK_KEY_SEARCH_WINDOW_STATE_INIT:
                {
                    // 全てのコンテンツの非表示が完了するまで待つ
                    if (!WaitForAllContentDisable())
                    {
                        break;
                    }
                    // 検索ウィンドウが閉じるまで待つ
                    if (!m_FollowUICtrl.IsSearchWindowClose())
                    {
                        break;
                    }
                    // 左上のボタンが閉じきるまで待つ
                    if (!m_FollowUICtrl.IsLeftTopClose())
                    {
                        break;
                    }

                    m_BaseDebug.Log("検索画面状態のときに戻るキーを押した");

                    // フォロー画面の表示に切り替える
                    m_FollowUICtrl.ShowFollowWindow();

                    // 前のページでセットしたソートを反映
                    m_FollowSortVO = FollowProxy.LoadFollowSortVO_Follow();
                    m_FollowUICtrl.UpdateSortTypeDisplay();

                    // ボタンが開ききるまで待つ
                    ModeChange(MODE.BACK_KEY_SEARCH_WINDOW_STATE_LOOP);
                }
                break;
            // 検索ウィンドウ状態 -> 戻るキー -> フォロー状態へ　「ボタン開ききるまで待つ」
            case MODE.BACK_KEY_SEARCH_WINDOW_STATE_LOOP:
                {
                    // 左上のボタンが開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftTopOpen())
                    {
                        break;
                    }
                    // 左下のボタンが開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftBottomOpen())
                    {
                        break;
                    }
                    // 右上のボタンが開ききるまで待つ
                    if (!m_FollowUICtrl.IsRightTopOpen())
                    {
                        break;
                    }

                    m_ViewState = ViewState.FollowTop;
                    // フォロー一覧を取得する
                    m_AfterMode = MODE.UPDATE_VIEW_LIST_INIT;
                    ModeChange(MODE.CALL_FOLLOW_LIST_API_INIT);
                }
                break;

            // 検索結果状態 -> 戻るキー -> 検索状態へ　「UI状態の変更」
            case MODE.BACK_KEY_SEARCH_RESULT_UI_INIT:
                {
                    // Going back from results to the search window: the result contents are
                    // disabled, left-top opens, and both right corners close. The next two states
                    // wait for these end states.
                    m_FollowUICtrl.AllContentDisable();

                    m_FollowUICtrl.LeftTopOpenRq();
                    m_FollowUICtrl.RightTopCloseRq();
                    m_FollowUICtrl.RightBottomCloseRq();

                    ModeChange(MODE.BACK_KEY_SEARCH_RESULT_STATE_INIT);
                }
                break;
            // 検索結果状態 -> 戻るキー -> 検索状態へ　「もろもろ開始」
            case MODE.BACK_KEY_SEARCH_RESULT_STATE_INIT:
                {
                    // 全てのコンテンツの非表示が完了するまで待つ
                    if (!WaitForAllContentDisable())
                    {
                        break;
                    }

                    // 右上のボタンが閉じきるまで待つ
                    if (!m_FollowUICtrl.IsRightTopClose())
                    {
                        break;
                    }
                    // 右下のボタンが閉じきるまで待つ
                    if (!m_FollowUICtrl.IsRightBottomClose())
                    {
                        break;
                    }
                    // おすすめならIDを再セットしておく
                    if (GetViewTabType() == FollowUICtrl.FollowViewType.Recommended)
                    {
                        m_FollowUICtrl.ChangeSearchWindow(FollowUICtrl.FollowViewType.UserID);
                    }

                    m_BaseDebug.Log("検索結果画面状態のときに戻るキーを押した");

                    // ボタンと検索ウィンドウを開くリクエスト
                    m_FollowUICtrl.SearchWindowOpenRq();

                    // 名前表記を消す
                    m_FollowUICtrl.SetNonUserLabelActive(false);

                    ModeChange(MODE.BACK_KEY_SEARCH_RESULT_STATE_LOOP);
                }
                break;
            // 検索結果状態 -> 戻るキー -> 検索状態へ　「ボタン開ききるまで待つ」
            case MODE.BACK_KEY_SEARCH_RESULT_STATE_LOOP:
                {
                    // 検索ウィンドウが開ききるまで待つ
                    if (!m_FollowUICtrl.IsSearchWindowOpen())
                    {
                        break;
                    }
                    // 左上のボタンが開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftTopOpen())
                    {
                        break;
                    }
                    // 右上のボタンが閉じきるまで待つ
                    if (!m_FollowUICtrl.IsRightTopClose())
                    {
                        break;
                    }
                    // 右下のボタンが閉じきるまで待つ
                    if (!m_FollowUICtrl.IsRightBottomClose())
                    {
                        break;
                    }

                    m_ViewState = ViewState.SearchWindow;
                    ModeChange(MODE.SEARCH_WINDOW_LOOP);
                }
                break;

            #region 検索API

            // 検索API開始
            case MODE.CALL_SEARCH_USER_API_INIT:
                {
                    // 全てのスライドアウトが終了するまで待つ
                    if (!WaitForAllContentDisable())
                    {
                        break;
                    }

                    // 検索API開始
                    m_BaseDebug.Log("ユーザー検索API");

                    switch (m_FollowUICtrl.followViewType)
                    {
                        case FollowUICtrl.FollowViewType.UserID:
                            // Searching for one's own id is caught before any request is sent. The
                            // dialog's close callback reopens the search window, while the machine
                            // moves to input wait at once. The return also skips the loading open
                            // and the move to the LOOP state below.
                            if (m_SearchCondition.Equals(SVO.user_data.user_uqid))
                            {
                                SA.m_CommonDialogCtrl.OpenRq(11, text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT"), text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT_OWN_ID"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
                                {
                                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                    m_ViewState = ViewState.SearchWindow;

                                    SA.m_CommonDialogCtrl.CloseRq();

                                    m_FollowUICtrl.SearchWindowOpenRq();
                                    m_FollowUICtrl.RightBottomCloseRq();
                                });
                                // ローディングを消しておく
                                SA.m_APILoadingCtrl.CloseRq();
                                ModeChange(MODE.INPUT_WAIT_INIT);
                                return;
                            }
                            else
                            {
                                // The search condition goes into the first argument for an ID
                                // search and into the third for a name search. The numeric second
                                // argument is -1 when no level is given.
                                m_RecoverMode = MODE.CALL_SEARCH_USER_API_INIT;
                                FollowProxy.Search_Call(m_SearchCondition, -1, string.Empty);
                            }
                            break;
                        case FollowUICtrl.FollowViewType.Name:
                            m_RecoverMode = MODE.CALL_SEARCH_USER_API_INIT;
                            FollowProxy.Search_Call(string.Empty, -1, m_SearchCondition);
                            break;
                        case FollowUICtrl.FollowViewType.PlayerLv:
                            // An empty level shows the no-result dialog without a request. Text
                            // that does not parse as an int, for example "-", goes back to input
                            // wait without a request and without a dialog. "25" is sent as level
                            // 25.
                            if (StringExtension.IsNullOrNullStringOrEmpty(m_SearchCondition))
                            {
                                // ローディングを消しておく
                                SA.m_APILoadingCtrl.CloseRq();

                                SA.m_CommonDialogCtrl.OpenRq(11, text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT"), text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT_NOTHING"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
                                {
                                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                    m_ViewState = ViewState.SearchWindow;

                                    SA.m_CommonDialogCtrl.CloseRq();

                                    m_FollowUICtrl.SearchWindowOpenRq();
                                    m_FollowUICtrl.RightBottomCloseRq();

                                    // ローディングを消しておく
                                    SA.m_APILoadingCtrl.CloseRq();
                                    ModeChange(MODE.INPUT_WAIT_INIT);
                                });
                                ModeChange(MODE.INPUT_WAIT_INIT);
                                return;
                            }

                            int result;
                            if (int.TryParse(m_SearchCondition, out result))
                            {
                                m_RecoverMode = MODE.CALL_SEARCH_USER_API_INIT;
                                FollowProxy.Search_Call(string.Empty, result, null);
                            }
                            else
                            {
                                ModeChange(MODE.INPUT_WAIT_INIT);
                                return;
                            }
                            break;
                        case FollowUICtrl.FollowViewType.Recommended:
                            m_RecoverMode = MODE.CALL_SEARCH_USER_API_INIT;
                            // Recommended passes null for both text arguments and -1 for the
                            // level, so the request carries no condition.
                            FollowProxy.Search_Call(null, -1, null);
                            break;
                        default:
                            break;
                    }

                    // ローディング開始
                    SA.m_APILoadingCtrl.OpenRq();
                    ModeChange(MODE.CALL_SEARCH_USER_API_LOOP);
                }
                break;

            // 検索API終了待ち
            case MODE.CALL_SEARCH_USER_API_LOOP:
                {
                    // 検索ウィンドウが閉じるまで待つ
                    if (!m_FollowUICtrl.IsSearchWindowClose())
                    {
                        break;
                    }

                    // APIが完了するまで待機する
                    if (!FollowProxy.m_Search.m_callback_task_finish)
                    {
                        break;
                    }

                    // ローディング終了
                    SA.m_APILoadingCtrl.CloseRq();

                    // ステータス判定（1:エラー）
                    int status = FollowProxy.m_Search.GetStatusCode();
                    // A status of 1 hands the error code to HandleError, which parks the machine
                    // in ERROR_DIALOG_LOOP. The break here leaves Update's switch, not only the
                    // if.
                    if (status == 1)
                    {
                        HandleError(FollowProxy.m_Search.GetErrorCode());
                        break;
                    }

                    if (m_FollowUICtrl.followViewType != FollowUICtrl.FollowViewType.Recommended)
                    {
                        // 検索結果が０人の場合またはIDが入力されていなければ「0人です」のダイアログを表示する
                        if (SVO.m_FollowUserSearch.search_result_list.Count <= 0 ||
                            StringExtension.IsNullOrNullStringOrEmpty(m_SearchCondition) || SVO.user_data.user_uqid == m_SearchCondition)
                        {
                            SA.m_CommonDialogCtrl.OpenRq(11, text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT"), text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT_NOTHING"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
                            {
                                SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                m_ViewState = ViewState.SearchWindow;

                                SA.m_CommonDialogCtrl.CloseRq();

                                m_FollowUICtrl.SearchWindowOpenRq();
                                m_FollowUICtrl.RightBottomCloseRq();
                            });

                            ModeChange(MODE.INPUT_WAIT_INIT);
                            break;
                        }

                        // IDが空ではない場合
                        if (m_FollowUICtrl.followViewType == FollowUICtrl.FollowViewType.UserID && SVO.m_FollowUserSearch.search_result_list.Count > 0)
                        {
                            // フォローしているなら「フォローしています」のダイアログを表示する
                            int relation = SVO.m_FollowUserSearch.search_result_list[0].relation;
                            // Only the first result of an ID search is checked. Relation 1 or 3
                            // opens the FOLLOWED_ID dialog and relation 2 the FOLLOWER_ID dialog.
                            // Any other value falls through and the result is shown.
                            if (relation == 1 || relation == 3)
                            {
                                SA.m_CommonDialogCtrl.OpenRq(11, text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT"), text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT_FOLLOWED_ID"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
                                {
                                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                    m_ViewState = ViewState.SearchWindow;

                                    SA.m_CommonDialogCtrl.CloseRq();

                                    m_FollowUICtrl.SearchWindowOpenRq();
                                    m_FollowUICtrl.RightBottomCloseRq();
                                });

                                ModeChange(MODE.INPUT_WAIT_INIT);
                                break;
                            }
                            // フォロワーなら「フォローされていません」のダイアログを表示する
                            else if (relation == 2)
                            {
                                SA.m_CommonDialogCtrl.OpenRq(11, text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT"), text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT_FOLLOWER_ID"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
                                {
                                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                    m_ViewState = ViewState.SearchWindow;

                                    SA.m_CommonDialogCtrl.CloseRq();

                                    m_FollowUICtrl.SearchWindowOpenRq();
                                    m_FollowUICtrl.RightBottomCloseRq();
                                });

                                ModeChange(MODE.INPUT_WAIT_INIT);
                                break;
                            }
                        }

                    }

                    // Results are sorted with the current m_FollowSortVO. After the result window
                    // opens, CALL_SEARCH_USER_API_COMPLETE waits for the corners and then enters
                    // m_AfterMode to fill the list.
                    m_TargetViewList = SVO.m_FollowUserSearch.search_result_list;
                    // ソートする
                    m_TargetViewList = m_FollowSortDialogCtrl.SortList(m_FollowSortVO, m_TargetViewList);

                    m_FollowUICtrl.ShowSearchResultWindow();

                    ModeChange(MODE.CALL_SEARCH_USER_API_COMPLETE);
                    break;
                }

            // 検索API処理完了
            case MODE.CALL_SEARCH_USER_API_COMPLETE:
                {
                    // 左上が開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftTopOpen())
                    {
                        break;
                    }
                    // 左下が開ききるまで待つ
                    if (!m_FollowUICtrl.IsLeftBottomOpen())
                    {
                        break;
                    }
                    // 右上が開ききるまで待つ
                    if (!m_FollowUICtrl.IsRightTopOpen())
                    {
                        break;
                    }

                    ModeChange(m_AfterMode);
                    break;
                }
            #endregion

            // 通常のフォローリストAPI開始
            case MODE.CALL_FOLLOW_LIST_API_INIT:
                {
                    // フォローリストAPI開始
                    m_BaseDebug.Log("フォローリストAPI");
                    // Retry point for a COMMON error. The follow list is requested again from
                    // scratch, with the loading indicator open until the LOOP state sees the task
                    // finish.
                    m_RecoverMode = MODE.CALL_FOLLOW_LIST_API_INIT;
                    FollowProxy.FollowList_Call();

                    SA.m_APILoadingCtrl.OpenRq(); // ローディング開始

                    ModeChange(MODE.CALL_FOLLOW_LIST_API_LOOP);
                }
                break;

            // フォローAPI終了待ち
            case MODE.CALL_FOLLOW_LIST_API_LOOP:
                {
                    // APIが完了するまで待機する
                    if (!FollowProxy.m_FollowList.m_callback_task_finish)
                    {
                        break;
                    }

                    // 表示リストをセット
                    m_TargetViewList = SVO.m_Followlist.follow_list;
                    // ソートする
                    m_TargetViewList = m_FollowSortDialogCtrl.SortList(m_FollowSortVO, m_TargetViewList);

                    SA.m_APILoadingCtrl.CloseRq(); // ローディング終了

                    // ステータス判定（1:エラー）
                    int status = FollowProxy.m_FollowList.GetStatusCode();
                    if (status == 1)
                    {
                        HandleError(FollowProxy.m_FollowList.GetErrorCode());
                        break;
                    }

                    // フォロワーページの数を取得し表記する
                    m_FollowUICtrl.SetFollowCountText(SVO.m_Followlist.curr_follow_cnt, SVO.m_Followlist.max_follow_cnt);

                    // m_AfterMode is UI_LOAD_INIT on first entry from START and
                    // UPDATE_VIEW_LIST_INIT for a tab change, back navigation or refresh.
                    ModeChange(m_AfterMode);
                }
                break;

            // フォロワーリストAPI開始
            case MODE.CALL_FOLLOWER_LIST_API_INIT:
                {
                    // フォローワーリストAPI開始
                    m_BaseDebug.Log("フォロワーリストAPI");
                    // Unlike the follow list path, this path does not update the follow count
                    // text.
                    m_RecoverMode = MODE.CALL_FOLLOWER_LIST_API_INIT;
                    FollowProxy.Followerlist_Call();

                    SA.m_APILoadingCtrl.OpenRq(); // ローディング開始

                    ModeChange(MODE.CALL_FOLLOWER_LIST_API_LOOP);
                }
                break;

            // フォローワーAPI終了待ち
            case MODE.CALL_FOLLOWER_LIST_API_LOOP:
                {
                    // APIが完了するまで待機する
                    if (!FollowProxy.m_Followerlist.m_callback_task_finish)
                    {
                        break;
                    }

                    // 表示リストをセット
                    m_TargetViewList = SVO.m_Followerlist.follow_list;
                    // ソートする
                    m_TargetViewList = m_FollowSortDialogCtrl.SortList(m_FollowSortVO, m_TargetViewList);

                    SA.m_APILoadingCtrl.CloseRq(); // ローディング終了

                    // ステータス判定（1:エラー）
                    int status = FollowProxy.m_Followerlist.GetStatusCode();
                    if (status == 1)
                    {
                        HandleError(FollowProxy.m_Followerlist.GetErrorCode());
                        break;
                    }

                    ModeChange(m_AfterMode);
                }
                break;

            #region サカショAPI関連
            // サカショプレイヤーデータ取得
            case MODE.CALL_SAKASHO_USER_DATA_INIT:
                {
                    // サーバーに投げるのはユーザーIDのみなので抜き出す
                    List<int> user_ids = new List<int>();
                    // Example: with a batch size of 50 and 120 queued entries, the first pass
                    // sends 50 ids and leaves 70, the second sends 50 and leaves 20, and the third
                    // sends the last 20 and clears the queue.
                    if (m_GetPlayerDataWorkList.Count <= m_SakashoGetPlayerDataMaxCount)
                    {
                        for (int i = 0; i < m_GetPlayerDataWorkList.Count; i++)
                        {
                            user_ids.Add((int)m_GetPlayerDataWorkList[i].user_id);
                        }
                        m_GetPlayerDataWorkList.Clear();
                    }
                    else
                    {
                        for (int i = 0; i < m_SakashoGetPlayerDataMaxCount; i++)
                        {
                            user_ids.Add((int)m_GetPlayerDataWorkList[i].user_id);
                        }
                        m_GetPlayerDataWorkList.RemoveRange(0, m_SakashoGetPlayerDataMaxCount);
                    }

                    // サカショAPI実行
                    SakashoAPIProxy.GetPlayerData(user_ids.ToArray(), response =>
                    {
                        // データ保存
                        List<FollowDataVO> followDataList = m_GettingPlayerDataOriginalList;
                        // The work list has already been shortened when this callback runs, so an
                        // empty queue means this was the last batch and the machine continues to
                        // m_GetPlayerDataAfterMode. Otherwise it re-enters INIT for the next
                        // batch.
                        MODE nextMode = (m_GetPlayerDataWorkList.Count <= 0) ? m_GetPlayerDataAfterMode : MODE.CALL_SAKASHO_USER_DATA_INIT;
                        SetSakashoData(ref followDataList, response, nextMode);
                        m_GettingPlayerDataOriginalList = followDataList;
                    }, error =>
                   {
                       // ローディング終了
                       SA.m_APILoadingCtrl.CloseRq();

                       HandleError(error.ErrorCode);
                   });

                    // 通信終わるまで待つ
                    ModeChange(MODE.CALL_SAKASHO_USER_DATA_LOOP);
                }
                break;
            // サカショプレイヤーデータ取得終了待ち
            case MODE.CALL_SAKASHO_USER_DATA_LOOP:
                {
                    break;
                }
            #endregion
            // ユーザープロフィール画面を開く
            case MODE.OPEN_USER_PROFILE_DIALOG_INIT:
                {
                    // 2D面が遷移した完了したらダイアログを開く
                    if (!SA.m_CommonCanvasCtrl.IsFade2DIn())
                    {
                        break;
                    }
                    // サーバーからの応答が帰ってくるまで待つ（-1:通信中）
                    if (MemberProxy.m_GetFriendData.GetStatusCode() == -1)
                    {
                        break;
                    }
                    // 1:エラー
                    if (MemberProxy.m_GetFriendData.GetStatusCode() == 1)
                    {
                        // After the error is shown, the request is sent again with the jump id
                        // when there is one, or else the tapped id. The COMMON retry back into
                        // this state then waits for the new answer. A non-empty jump id must parse
                        // as a long.
                        m_RecoverMode = MODE.OPEN_USER_PROFILE_DIALOG_INIT;
                        HandleError(MemberProxy.m_GetFriendData.GetErrorCode());
                        // 再試行時に応答を待てるよう、ユーザーデータの取得を再度リクエストしておく
                        MemberProxy.GetFriendData(StringExtension.IsNullOrNullStringOrEmpty(SVO.m_JumpFollowUserId) ? m_OpenUserId : long.Parse(SVO.m_JumpFollowUserId));
                    }
                    else
                    {
                        m_BaseDebug.Log("ユーザー詳細画面を開く");

                        // フォローから遷移した場合は「SVO.m_JumpFollowUserId」にIDが詰まっている
                        // 通常時は「SVO.m_JumpFollowUserId」は空で「m_OpenUserId」に値が入っている
                        if (!StringExtension.IsNullOrNullStringOrEmpty(SVO.m_JumpFollowUserId))
                        {
                            SVO.m_TargetUserId = long.Parse(SVO.m_JumpFollowUserId);
                        }
                        else
                        {
                            SVO.m_TargetUserId = m_OpenUserId;
                        }

                        // 待機中であることを表示しプレイヤーの操作と裏のSQがオープンされるのを抑制する
                        ModeChange(MODE.INPUT_WAIT_LOOP);

                        // GetFollowBy maps the entry route to a number: the jump route, then the
                        // current tab.
                        SVO.m_FollowBy = GetFollowBy();
                        SVO.m_EnableFollowAndBlock = true;          // フォロー・解除ボタン表示可能
                        SVO.m_IsSceneAdditive = true;               // シーン追加でプレイヤー詳細JUMP

                        // SQの読み込み開始  完了したらコールバック内でユーザープロフィールのセットアップ
                        SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.USER_INFO, () =>
                        {
                            // The profile's back callback switches this screen to
                            // CLOSE_USER_PROFILE_DIALOG_INIT and then stores needRefresh. The flag
                            // is read only in CLOSE_USER_PROFILE_DIALOG_LOOP on a later frame, so
                            // setting it after the call still takes effect.
                            SQ_UserInfoPageCtrl.Instance.SetBackKeyCallback((needRefresh) =>
                            {
                                OnClickCloseUserProfileButtonCallback();
                                m_NeedRefreshList = needRefresh;
                            });
                            // ヘッダー
                            {
                                string titleCaption = text_mast_Proxy.Get_string("USER_INFO_TITLE");
                                SA.m_HeaderCtrl.SetTitleName(titleCaption);    // ページ名をセットする
                            }
                            SA.m_HeaderCtrl.SetActiveCommonObject(false);           // ボタンの非表示
                            // While the profile is open, the header's return button drives the
                            // profile's own back-key state instead of OnReturnButtonCallback. The
                            // close path restores the follow callback.
                            SA.m_HeaderCtrl.SetCallbackReturnButton(() =>
                            {
                                SQ_UserInfoPageCtrl.Instance.ModeChange(SQ_UserInfoPageCtrl.MODE.BACK_KEY_INIT);
                            });

                            ModeChange(MODE.OPEN_PROFILE_DIALOG_LOOP);
                        });
                    }
                }
                break;
            // ユーザープロフィール画面を開くのループ中
            case MODE.OPEN_PROFILE_DIALOG_LOOP:
                {
                    // Moving to input wait here releases the click lock, which the profile back
                    // callback needs in order to get past its lock check.
                    ModeChange(MODE.INPUT_WAIT_INIT);
                }
                break;

            // ユーザープロフィール画面を閉じる
            case MODE.CLOSE_USER_PROFILE_DIALOG_INIT:
                {
                    m_BaseDebug.Log("ユーザー詳細画面を閉じる");

                    // 2dがフェードアウトしているなら
                    if (SA.m_CommonCanvasCtrl.IsFade2DOut())
                    {
                        SA.m_CommonCanvasCtrl.Fade2DIn();     // ２Ｄ面フェードイン
                    }

                    ModeChange(MODE.CLOSE_USER_PROFILE_DIALOG_LOOP);
                }
                break;
            // ユーザープロフィール画面を閉じるループ中
            case MODE.CLOSE_USER_PROFILE_DIALOG_LOOP:
                {
                    // プロフィールDialogを閉じた
                    if (!SA.m_CommonCanvasCtrl.IsFade2DIn())
                    {
                        break;
                    }

                    SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("FOLLOW_TITLE"));
                    SA.m_HeaderCtrl.SetActiveCommonObject(true);
                    // After a jump from another screen the follow UI was never opened, so it is
                    // not faded out here. START reopens it through the normal load.
                    if (StringExtension.IsNullOrNullStringOrEmpty(SVO.m_JumpFollowUserId))
                    {
                        SA.m_CommonCanvasCtrl.Fade2DOut();        // 2D面フェードアウト
                        SA.m_ChangeViewLoadingCtrl.CloseRq(); // 画面遷移ローディングを閉じる
                    }

                    MODE nextMode = MODE.INPUT_WAIT_INIT;

                    // The jump id is cleared so the next START takes the normal path. The machine
                    // goes through WAIT_FOR_CONTENT_DISABLE to START.
                    if (!StringExtension.IsNullOrNullStringOrEmpty(SVO.m_JumpFollowUserId))
                    {
                        SVO.m_JumpFollowUserId = string.Empty;
                        m_NextMode = MODE.START;
                        nextMode = MODE.WAIT_FOR_CONTENT_DISABLE;
                    }

                    // フォロワーリストを更新する
                    if (m_NeedRefreshList)
                    {
                        m_NeedRefreshList = false;

                        // 現在のコンテンツはすべて無効にしておく
                        m_FollowUICtrl.AllContentDisable();

                        // スライドイン開始ステートを更新開始にしておく
                        m_AfterMode = MODE.UPDATE_VIEW_LIST_INIT;

                        // 表示タブによってリスト更新開始ステートを変更
                        switch (GetViewTabType())
                        {
                            case FollowUICtrl.FollowViewType.Follow:
                                m_NextMode = MODE.CALL_FOLLOW_LIST_API_INIT;
                                // When a refresh is needed, the tab decides which API runs. This
                                // m_NextMode assignment comes later and wins over START from the
                                // jump path. For a Follow tab whose UI was never initialised,
                                // m_AfterMode becomes START instead of the list update.
                                if (m_FollowUICtrl.m_Initialized == false)
                                {
                                    m_AfterMode = MODE.START;
                                }
                                break;
                            case FollowUICtrl.FollowViewType.Follower:
                                m_NextMode = MODE.CALL_FOLLOWER_LIST_API_INIT;
                                break;
                            default:
                                m_NextMode = MODE.CALL_SEARCH_USER_API_INIT;
                                break;
                        }

                        // 全てのコンテンツが無効になるまで待機
                        nextMode = MODE.WAIT_FOR_CONTENT_DISABLE;
                    }

                    // The profile scene is unloaded only after the next state has been chosen. The
                    // header is then reparented and given the follow return callback again, as in
                    // UI_LOAD_INIT.
                    SA.m_SQManager.Unload(SQManager.SQ.USER_INFO);
                    SA.m_HeaderCtrl.SetParent(m_FollowUICtrl.transform);
                    SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonCallback);

                    // フェードが完了したら終了する
                    ModeChange(nextMode);
                }
                break;

            // 各コントローラが消えたかループで確かめる
            case MODE.WAIT_FOR_CONTENT_DISABLE:
                {
                    // An empty content list counts as fully slid out, so a screen with no rows
                    // continues to m_NextMode on the first pass.
                    if (WaitForAllContentDisable())
                    {
                        ModeChange(m_NextMode);
                    }
                }
                break;

            // ページ切り替えのスライドイン開始
            case MODE.PAGE_CHANGE_INIT:
                {
                    m_BaseDebug.Log("ページ切り替え");
                    // ローディング開始
                    SA.m_APILoadingCtrl.OpenRq();
                    // The new page is shown without the slide-out wait. The page number was
                    // already changed by MovePageNumberOnView in the button handler, so no API
                    // call is made here.
                    m_SlideInAnimation = false;

                    ModeChange(MODE.PAGE_CHANGE_LOOP);
                }
                break;
            case MODE.PAGE_CHANGE_LOOP:
                {
                    ModeChange(MODE.UPDATE_VIEW_LIST_INIT);
                }
                break;

            // ここから共用遷移処理
            case MODE.RETURN_MY_PAGE_INIT:
                {
                    m_BaseDebug.Log("マイページに戻る");

                    SA.m_CommonCanvasCtrl.Fade2DIn();                   // 全体に暗転
                    // VIEW切り替わり用LOAD表示チェック
                    SA.m_ChangeViewLoadingCtrl.OpenRq();

                    ModeChange(MODE.RETURN_MY_PAGE_LOOP);
                }
                break;
            case MODE.RETURN_MY_PAGE_LOOP:
                {
                    // フォロー画面がフェードしていたら待つ
                    if (SA.m_CommonCanvasCtrl.IsFade())
                    {
                        break;
                    }

                    // ルーレットを消すまで待つ
                    if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
                    {
                        break;
                    }

                    // 解体
                    AllDestroyGameObjectAndCtrl();
                    SA.m_CommonCanvasCtrl.SetFade2DOut();    // マイページへ遷移
                    SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE, null);
                    ModeChange(MODE.MY_PAGE_LOOP);
                }
                break;
            case MODE.MY_PAGE_LOOP:
                {
                    // そのまま待つ
                }
                break;

            // クローズ（BIGROOMはメッセージを出して強制ログアウトさせるため、ここには通らないようにする事。）
            case MODE.CLOSE_INIT:
                {
                    m_BaseDebug.Log("クローズ");

                    SA.m_CommonCanvasCtrl.Fade2DIn();        // ２Ｄ面フェードイン
                    ModeChange(MODE.CLOSE_LOOP);
                }
                break;
            // クローズループ（なにもしない）
            case MODE.CLOSE_LOOP:
                {
                    // フォロー画面がフェードしていたら待つ
                    if (SA.m_CommonCanvasCtrl.IsFade())
                    {
                        break;
                    }

                    AllDestroyGameObjectAndCtrl();
                    SA.m_CommonCanvasCtrl.SetFade2DOut();    // 2D面フェードアウト
                    ModeChange(MODE.CLOSE);
                }
                break;
            case MODE.CLOSE:
                {
                    // 何もしない
                }
                break;
            default:
                break;
        }
    }
    // 正常に帰ってきたらデータを書き込む
    private void SetSakashoData(ref List<FollowDataVO> followDataList, Dictionary<string, object> response, MODE nextMode)
    {
        // For each list entry, the players array is searched for a matching player_id and that
        // player's base profile text is copied in. For example, with entries 10 and 20 and only
        // player 20 in the response, only entry 20 changes. The unboxing cast requires player_id
        // to be stored as a long.
        for (int i = 0; i < followDataList.Count; i++)
        {
            List<System.Object> players = response["players"] as List<System.Object>;
            for (int j = 0; j < players.Count; j++)
            {
                var playerData = players[j] as Dictionary<string, object>;
                if (followDataList[i].user_id == (long)playerData["player_id"])
                {
                    var playerDetailData = playerData["player_data"] as Dictionary<string, object>;
                    var baseDetailData = playerDetailData["base"] as Dictionary<string, object>;
                    followDataList[i].user_profile = DictionaryUtil.GetString(baseDetailData, "player_profile");
                    break;
                }
            }
        }

        // Changing mode from inside the response callback lets the batch loop resume: INIT for the
        // next batch, or the after-mode once the queue is empty.
        ModeChange(nextMode);
    }
    // ボタンのコールバックをセット
    private void SetButtonsCallback()
    {
        // 「フォロー」タブ
        m_FollowUICtrl.GetTabButton(FollowUICtrl.FollowViewType.Follow).SetOnPointerClickCallback(() =>
        {
            // フォロー画面なら処理をしない
            if (GetViewTabType() == FollowUICtrl.FollowViewType.Follow)
            {
                return;
            }
            // Each tab lambda ignores a tap on the tab already selected. The slots are written
            // before OnClickTabButtonCallback checks its guards, so a tap that the lock rejects
            // still leaves them set until INPUT_WAIT_INIT clears them.
            m_NextMode = MODE.CALL_FOLLOW_LIST_API_INIT;
            m_AfterMode = MODE.UPDATE_VIEW_LIST_INIT;

            // 「フォロー」のコールバック
            OnClickTabButtonCallback(FollowUICtrl.FollowViewType.Follow);
        }, text_mast_Proxy.Get_string("FOLLOW_FOLLOW_TAB"));

        // 「フォロワー」タブ
        m_FollowUICtrl.GetTabButton(FollowUICtrl.FollowViewType.Follower).SetOnPointerClickCallback(() =>
        {
            // フォロワー画面なら処理をしない
            if (GetViewTabType() == FollowUICtrl.FollowViewType.Follower)
            {
                return;
            }
            m_NextMode = MODE.CALL_FOLLOWER_LIST_API_INIT;
            m_AfterMode = MODE.UPDATE_VIEW_LIST_INIT;

            // 「フォロワー」のコールバック
            OnClickTabButtonCallback(FollowUICtrl.FollowViewType.Follower);
        }, text_mast_Proxy.Get_string("FOLLOW_FOLLOWER_TAB"));

        // 「ユーザーID」タブ
        m_FollowUICtrl.GetTabButton(FollowUICtrl.FollowViewType.UserID).SetOnPointerClickCallback(() =>
        {
            // ユーザーIDの検索画面なら処理をしない
            if (GetViewTabType() == FollowUICtrl.FollowViewType.UserID)
            {
                return;
            }
            // Search tabs only change the window: CHANGE_TAB_INIT goes to CHANGE_TAB_LOOP, which
            // goes to CHANGE_VIEW_WINDOW_INIT. The search itself waits for the condition search
            // button.
            m_NextMode = MODE.CHANGE_TAB_LOOP;
            m_AfterMode = MODE.CHANGE_VIEW_WINDOW_INIT;

            // Each search tab reconfigures the shared input field: 12 digits for an ID, 12
            // characters of any text for a name, 3 digits for a level.
            m_FollowUICtrl.searchWindowInput.characterLimit = 12;
            m_FollowUICtrl.searchWindowInput.contentType = InputField.ContentType.IntegerNumber;

            // 「ユーザーID」のコールバック
            OnClickTabButtonCallback(FollowUICtrl.FollowViewType.UserID);
        }, text_mast_Proxy.Get_string("FOLLOW_USER_ID"));

        // 「名前」タブ
        m_FollowUICtrl.GetTabButton(FollowUICtrl.FollowViewType.Name).SetOnPointerClickCallback(() =>
        {
            // 名前の検索画面なら処理をしない
            if (GetViewTabType() == FollowUICtrl.FollowViewType.Name)
            {
                return;
            }
            m_NextMode = MODE.CHANGE_TAB_LOOP;
            m_AfterMode = MODE.CHANGE_VIEW_WINDOW_INIT;

            m_FollowUICtrl.searchWindowInput.characterLimit = 12;
            m_FollowUICtrl.searchWindowInput.contentType = InputField.ContentType.Standard;

            // 「名前」のコールバック
            OnClickTabButtonCallback(FollowUICtrl.FollowViewType.Name);
        }, text_mast_Proxy.Get_string("FOLLOW_NAME"));

        // 「プレイヤーレベル」タブ
        m_FollowUICtrl.GetTabButton(FollowUICtrl.FollowViewType.PlayerLv).SetOnPointerClickCallback(() =>
        {
            // プレイヤーレベルの検索画面なら処理をしない
            if (GetViewTabType() == FollowUICtrl.FollowViewType.PlayerLv)
            {
                return;
            }

            m_NextMode = MODE.CHANGE_TAB_LOOP;
            m_AfterMode = MODE.CHANGE_VIEW_WINDOW_INIT;

            m_FollowUICtrl.searchWindowInput.characterLimit = 3;
            m_FollowUICtrl.searchWindowInput.contentType = InputField.ContentType.IntegerNumber;

            // 「プレイヤーレベル」のコールバック
            OnClickTabButtonCallback(FollowUICtrl.FollowViewType.PlayerLv);
        }, text_mast_Proxy.Get_string("FOLLOW_PLAYER_LV"));

        // 「おすすめ」タブ
        m_FollowUICtrl.GetTabButton(FollowUICtrl.FollowViewType.Recommended).SetOnPointerClickCallback(() =>
        {
            // おすすめ画面なら処理をしない
            if (GetViewTabType() == FollowUICtrl.FollowViewType.Recommended)
            {
                return;
            }

            // おすすめのAPI設定
            m_NextMode = MODE.CALL_SEARCH_USER_API_INIT;
            // Recommended searches at once with no condition. CALL_SEARCH_USER_API_COMPLETE then
            // continues to UPDATE_VIEW_LIST_INIT through this slot.
            m_AfterMode = MODE.UPDATE_VIEW_LIST_INIT;

            // 「おすすめ」のコールバック
            OnClickTabButtonCallback(FollowUICtrl.FollowViewType.Recommended);
        }, text_mast_Proxy.Get_string("FOLLOW_RECOMMENDED"));

        // 「検索」ボタン
        m_FollowUICtrl.searchButton.SetOnPointerClickCallback(OnClickSearchButtonCallback, text_mast_Proxy.Get_string("FOLLOW_SEARCH"));

        // 「並び順」ボタン
        m_FollowUICtrl.sortButton.SetOnPointerClickCallback(OnClickSortButtonCallback, text_mast_Proxy.Get_string("FOLLOW_SORT_KIND"));

        // 「昇順」「降順」ボタン
        m_FollowUICtrl.reverseSortButton.SetOnPointerClickCallback(OnClickReverseSortButtonCallback);

        // 「検索条件で検索」ボタン
        m_FollowUICtrl.conditionwSearchButton.SetOnPointerClickCallback(() =>
        {
            // m_NextMode decides what OnClickConditionSearchButtonCallback starts, so it is set
            // here just before that call.
            m_NextMode = MODE.CALL_SEARCH_USER_API_INIT;
            m_AfterMode = MODE.UPDATE_VIEW_LIST_INIT;

            // 検索のコールバック
            OnClickConditionSearchButtonCallback();
        }, text_mast_Proxy.Get_string("FOLLOW_SEARCH"));

        // 次ボタン
        m_FollowUICtrl.forwardPageButton.SetOnPointerClickCallback(OnForwardPageButtonCallback);

        // 前ボタン
        m_FollowUICtrl.backPageButton.SetOnPointerClickCallback(OnBackPageButtonCallback);
    }

    // ダイアログボタンのコールバックをセット
    private void SetDialogButtonsCallback()
    {
        // チェックボックス
        // 「プレイヤーレベルで並び替え」ボタン
        m_FollowSortDialogCtrl.GetSortCheckBoxButton(FollowSortDialogCtrl.SortType.PlayerLv).SetOnPointerClickCallback(() =>
        {
            // プレイヤーレベルによる並び替えボタンのコールバック
            OnClickSortCheckBoxButtonCallback(FollowSortDialogCtrl.SortType.PlayerLv);
        }, text_mast_Proxy.Get_string("PLAYER_LEVEL"));

        // 「好きキャラレベルで並び替え」ボタン
        m_FollowSortDialogCtrl.GetSortCheckBoxButton(FollowSortDialogCtrl.SortType.FavoriteCharaLv).SetOnPointerClickCallback(() =>
        {
            // 好きキャラレベルによる並び替えボタンのコールバック
            OnClickSortCheckBoxButtonCallback(FollowSortDialogCtrl.SortType.FavoriteCharaLv);
        }, text_mast_Proxy.Get_string("FOLLOW_FAVORITE_CHARA_LV"));

        // 「最終ログイン時刻で並び替え」ボタン
        m_FollowSortDialogCtrl.GetSortCheckBoxButton(FollowSortDialogCtrl.SortType.LastLogin).SetOnPointerClickCallback(() =>
        {
            // 最終ログイン時刻による並び替えボタンのコールバック
            OnClickSortCheckBoxButtonCallback(FollowSortDialogCtrl.SortType.LastLogin);
        }, text_mast_Proxy.Get_string("FOLLOW_LAST_LOGIN_TIME"));

        // 「フォロー登録順で並び替え」ボタン
        m_FollowSortDialogCtrl.GetSortCheckBoxButton(FollowSortDialogCtrl.SortType.FollowRegistationOrder).SetOnPointerClickCallback(() =>
        {
            // フォロー登録順による並び替えボタンのコールバック
            OnClickSortCheckBoxButtonCallback(FollowSortDialogCtrl.SortType.FollowRegistationOrder);
        }, text_mast_Proxy.Get_string("FOLLOW_REGISTASION_ORDER"));

        // 「ブラックリストの表示、非表示」ボタン
        m_FollowSortDialogCtrl.GetSwitchViewCheckBoxButton(FollowSortDialogCtrl.SwitchViewType.BlockList).SetOnPointerClickCallback(() =>
        {
            // ブラックリスト表示切り替えボタンのコールバック
            OnClickSwitchViewCheckBoxButtonCallback(FollowSortDialogCtrl.SwitchViewType.BlockList);
        }, text_mast_Proxy.Get_string("FOLLOW_DISPLAY_BLACKLIST_RAGISTRATION"));

        // ダイアログ「戻る」ボタン
        m_FollowSortDialogCtrl.backButton.SetOnPointerClickCallback(OnClickDialogBackButtonCallback, text_mast_Proxy.Get_string("FOLLOW_BACK"));

        // ダイアログ「リセット」ボタン
        m_FollowSortDialogCtrl.resetButton.SetOnPointerClickCallback(OnClickDialogResetButtonCallback, text_mast_Proxy.Get_string("RESET_BUTTON_CAPTION"));

        // ダイアログ「決定」ボタン
        m_FollowSortDialogCtrl.enterButton.SetOnPointerClickCallback(OnClickDialogEnterButtonCallback, text_mast_Proxy.Get_string("DECIDE_BUTTON_CAPTION"));
    }

    /// <summary>
    /// タブボタンが押されたとき
    /// </summary>
    /// <param name="type">押されたタブ</param>
    private void OnClickTabButtonCallback(FollowUICtrl.FollowViewType type)
    {
        // The tab is ignored until the UI reports its content update complete, and before the
        // click lock is taken. A tab tap made during a list refresh is lost rather than queued.
        if (!m_FollowUICtrl.ContentUpdateComplete)
        {
            return;
        }

        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("タブ：" + type);

        // SE
        SA.m_SoundManagerCtrl.PlayCommonSE(8);

        // 選択したタブを格納しておく
        m_FollowUICtrl.followViewType = type;

        // The default is used only when a caller has not set m_NextMode. The tab lambdas shown
        // always set it first.
        if (m_NextMode == MODE.NONE)
        {
            m_NextMode = MODE.CHANGE_VIEW_WINDOW_INIT;
        }

        // 検索用条件を空にしておく
        m_SearchCondition = string.Empty;

        // 検索結果を下げる
        m_FollowUICtrl.AllContentDisable();

        // フォロー画面に戻る
        if (type == FollowUICtrl.FollowViewType.Follow ||
            type == FollowUICtrl.FollowViewType.Follower)
        {
            // followViewType was updated above, so the CHANGE_* states and GetViewTabType already
            // see the new tab when they run.
            ModeChange(MODE.CHANGE_TAB_FOLLOW_INIT);
        }
        // おすすめ
        else if (type == FollowUICtrl.FollowViewType.Recommended)
        {
            ModeChange(MODE.CHANGE_TAB_RECOMMENDED_INIT);
        }
        // 検索
        else
        {
            ModeChange(MODE.CHANGE_TAB_INIT);
        }
    }

    /// <summary>
    /// 検索ボタンが押されたとき
    /// </summary>
    private void OnClickSearchButtonCallback()
    {
        // Opening the search view: the state becomes SearchWindow, and the input is prepared as a
        // 12-digit integer field, which matches the UserID tab's settings.
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("検索画面表示ボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_ViewState = ViewState.SearchWindow;

        m_FollowUICtrl.searchWindowInput.characterLimit = 12;
        m_FollowUICtrl.searchWindowInput.contentType = InputField.ContentType.IntegerNumber;

        // 検索用ソート情報を読み出す
        m_FollowSortVO = FollowProxy.LoadFollowSortVO_Search();

        // もし前回のソートが名前ならIDへ変更する
        if (m_FollowSortVO.m_SortKind == 3)
        {
            // A stored search sort kind of 3 is replaced by 0 before the label is refreshed.
            m_FollowSortVO.m_SortKind = 0;
        }
        // 表示更新
        m_FollowUICtrl.UpdateSortTypeDisplay();

        // The SEARCH_WINDOW_* chain animates the corners, waits for the contents to slide out, and
        // finally unlocks clicks in SEARCH_WINDOW_LOOP.
        ModeChange(MODE.SEARCH_WINDOW_UI_INIT);

        SA.m_HadoopLogManager.Add("FOLLOW_CLICK_SEARCH");
    }

    /// <summary>
    /// 並び替えボタンが押されたとき
    /// </summary>
    private void OnClickSortButtonCallback()
    {
        // The dialog is asked to open here, and OPEN_SORT_DIALOG_INIT keeps the lock on until it
        // reports open.
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("並び替えボタン");

        m_FollowSortDialogCtrl.OpenSortDialog();

        ModeChange(MODE.OPEN_SORT_DIALOG_INIT);
    }

    /// <summary>
    /// チェックボックスが選択されたとき
    /// </summary>
    /// <param name="type">押されたチェックボックス</param>
    private void OnClickSortCheckBoxButtonCallback(FollowSortDialogCtrl.SortType type)
    {
        m_BaseDebug.Log("並び替えチェックボックスボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(4);

        // The check boxes take no click lock, so they react even while another transition holds
        // it.
        m_FollowSortDialogCtrl.SetSelectSortCheckBoxActive(type);
    }
    /// <summary>
    /// ダイアログ表示切り替えチェックボックスが押されたとき
    /// </summary>
    /// <param name="type">押されたチェックボックス</param>
    private void OnClickSwitchViewCheckBoxButtonCallback(FollowSortDialogCtrl.SwitchViewType type)
    {
        m_BaseDebug.Log("表示 ON/OFFチェックボックスボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(4);

        m_FollowSortDialogCtrl.SetSelectSwitchViewCheckBoxActive(type);
    }

    /// <summary>
    /// ダイアログの「戻る」ボタンが押されたとき
    /// </summary>
    private void OnClickDialogBackButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("ダイアログ戻るボタン");

        // SE
        SA.m_SoundManagerCtrl.PlayCommonSE(6);

        // The lock is released only in the dialog's close callback, so the screen stays locked
        // until the dialog is gone.
        m_FollowSortDialogCtrl.CloseRq(() =>
        {
            m_ClickLock = false;   // 操作ロック解除
        });
    }
    /// <summary>
    /// ダイアログの「リセット」ボタンが押されたとき
    /// </summary>
    private void OnClickDialogResetButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("ダイアログリセットボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(4);

        // 並び替え情報を初期値に戻す
        m_FollowSortDialogCtrl.ResetEditingSortVO();

        // The reset only rewrites the dialog's editing copy and starts no state change, so the
        // lock is released at once.
        m_ClickLock = false;    // 操作ロック解除
    }
    /// <summary>
    /// ダイアログの「決定」ボタンが押されたとき
    /// </summary>
    private void OnClickDialogEnterButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("ダイアログ決定ボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        // ダイアログを閉じるリクエストを出す
        m_FollowSortDialogCtrl.CloseRq();

        // 降順によってはスライドアニメーションをしない
        if (m_FollowSortDialogCtrl.CopyTempSortVOToSVO())
        {
            // A true return from CopyTempSortVOToSVO ends here with no save, no refresh and no
            // slide animation. Only the dialog close request stays in effect.
            m_ClickLock = false;    // 操作ロック解除
            return;
        }

        // ファイルに書き込んでおく
        // フォロー画面なら
        if (GetViewTabType() == FollowUICtrl.FollowViewType.Follow)
        {
            // The settings are saved to the follow store only on the Follow tab. Every other tab,
            // Follower included, saves to the search store.
            FollowProxy.SaveFollowSortVO_Follow(m_FollowSortVO);
        }
        else
        {
            FollowProxy.SaveFollowSortVO_Search(m_FollowSortVO);
        }

        // 表示更新
        m_FollowUICtrl.UpdateSortTypeDisplay();

        // 検索結果を一旦下げる
        m_FollowUICtrl.AllContentDisable();
        m_SlideInAnimation = true;

        ModeChange(MODE.SORT_ENTER_INIT);
    }

    /// <summary>
    /// 降順昇順切り替えボタンが押されたとき
    /// </summary>
    private void OnClickReverseSortButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("降順昇順ボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        // 現在の値が1なら0へ、それ以外なら1へ切り替える
        if (m_FollowSortVO.m_SortOrderMode == 1)
        {
            // Toggles the order: 1 becomes 0, and any other value, for example 0 or 2, becomes 1.
            m_FollowSortVO.m_SortOrderMode = 0;
        }
        else
        {
            m_FollowSortVO.m_SortOrderMode = 1;

        }

        // ファイルに書き込んでおく
        // フォロー画面なら
        if (GetViewTabType() == FollowUICtrl.FollowViewType.Follow)
        {
            // Same save rule as the dialog enter. The list is then hidden and re-sorted locally in
            // SORT_ENTER_INIT.
            FollowProxy.SaveFollowSortVO_Follow(m_FollowSortVO);
        }
        else
        {
            FollowProxy.SaveFollowSortVO_Search(m_FollowSortVO);
        }

        // 表示更新
        m_FollowUICtrl.UpdateSortTypeDisplay();

        // 検索結果を一旦下げる
        m_FollowUICtrl.AllContentDisable();
        m_SlideInAnimation = true;

        ModeChange(MODE.SORT_ENTER_INIT);
    }

    /// <summary>
    /// 検索ビューを開いている時の検索ボタンが押された時
    /// </summary>
    private void OnClickConditionSearchButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("検索画面の検索ボタン");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        // The state becomes SearchResult before the search runs, so a back press during the search
        // takes the result back path.
        m_ViewState = ViewState.SearchResult;

        m_FollowUICtrl.SearchWindowCloseRq();
        m_FollowUICtrl.RightBottomCloseRq();

        // 検索条件を格納
        m_SearchCondition = m_FollowUICtrl.searchWindowInput.text;

        // m_NextMode was set to CALL_SEARCH_USER_API_INIT by the button lambda just before this
        // call, so the search starts on the next Update.
        ModeChange(m_NextMode);
    }

    /// <summary>
    /// 「プロフィールを開く」ボタンが押されたとき
    /// </summary>
    /// <param name="id">開くユーザーのID</param>
    public void OnClickOpenUserProfileButtonCallback(long id)
    {
        // The friend data request is sent here, and OPEN_USER_PROFILE_DIALOG_INIT polls its status
        // after the fade-in started here completes.
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック

        m_BaseDebug.Log("ユーザー詳細画面開く");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        // ユーザープロフィールデータを取得するリクエストを送る
        m_OpenUserId = id;
        MemberProxy.GetFriendData(m_OpenUserId);

        SA.m_CommonCanvasCtrl.Fade2DIn(); // 全体暗転アニメーション開始

        ModeChange(MODE.OPEN_USER_PROFILE_DIALOG_INIT);
    }

    /// <summary>
    /// 「プロフィールを閉じる」ボタンが押されたとき
    /// </summary>
    private void OnClickCloseUserProfileButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;   // 操作ロック


        m_BaseDebug.Log("フォローユーザー詳細画面閉じる");

        // SE 
        SA.m_SoundManagerCtrl.PlayCommonSE(1);

        // 現在のフォロー数を表記する
        m_FollowUICtrl.SetFollowCountText(SVO.m_FollowReleaseResultCount.curr_follow_cnt_after, SVO.m_Followlist.max_follow_cnt);

        // The follow count shown is refreshed from the post-release count before the profile
        // closes.
        ModeChange(MODE.CLOSE_USER_PROFILE_DIALOG_INIT);
    }

    // 入力テキストの切り替え
    private void SwitchInputText()
    {
        // 入力フォームが空なら「Search」を表示する
        if (string.IsNullOrEmpty(m_FollowUICtrl.searchWindowInputText.text))
        {
            // Clears the field only when its displayed text is already empty.
            m_FollowUICtrl.searchWindowInput.text = string.Empty;
            m_FollowUICtrl.searchWindowInputText.text = string.Empty;
        }
    }

    public override void Run()
    {
        // Entry point for the state machine. Start calls it, and any outside caller can restart
        // the screen from START.
        ModeChange(SQ_FollowCtrl.MODE.START);
    }

    public override bool IsClose()
    {
        // Closed means either the local teardown finished or the my page load was started.
        return m_Mode == SQ_FollowCtrl.MODE.CLOSE || m_Mode == SQ_FollowCtrl.MODE.MY_PAGE_LOOP;
    }

    public override void CloseRq()
    {
        // Locks input before closing, so no handler can start another transition during the fade.
        m_ClickLock = true;    // 操作ロック
        ModeChange(SQ_FollowCtrl.MODE.CLOSE_INIT);
    }


    public override void HandleError(string responceCode)
    {
        m_BaseDebug.Log("エラー");
        // The machine waits in ERROR_DIALOG_LOOP, which Update does nothing for, until the dialog
        // reports an error type. COMMON retries m_RecoverMode, and all other types return to the
        // my page.
        ModeChange(SQ_FollowCtrl.MODE.ERROR_DIALOG_LOOP);

        SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (errorType) =>
        {
            if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
            {
                ModeChange(m_RecoverMode);
            }
            else if (errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API)
            {
                // エラーの解除ボタンが押されたらマイページへ戻る
                ModeChange(MODE.RETURN_MY_PAGE_INIT);
            }
            else
            {
                m_BaseDebug.LogError("定義されていないエラーコードです : " + errorType);
                ModeChange(MODE.RETURN_MY_PAGE_INIT);
            }
        });
    }

    // 全てのコンテンツが下がり切っているかチェック
    private bool WaitForAllContentDisable()
    {
        // Returns true only when every content entry reports slid out. With no entries, for
        // example 0 rows, it returns true immediately.
        for (int i = 0; i < m_FollowUICtrl.contentList.Count; i++)
        {
            if (!m_FollowUICtrl.contentList[i].IsSlideOut())
            {
                return false;
            }
        }

        return true;
    }

    // 次のページボタンが押されたとき
    public void OnForwardPageButtonCallback()
    {
        // The lock and the sound come only after MovePageNumberOnView succeeds. A tap at the last
        // page changes nothing and leaves the screen unlocked.
        if (m_ClickLock)
        {
            return;
        }

        // ページ数を増やすのと、リクエストの取得を行う処理に分ける
        if (!m_FollowUICtrl.MovePageNumberOnView(true))
        {
            return;
        }

        m_ClickLock = true;   // 操作ロック

        SA.m_SoundManagerCtrl.PlayCommonSE(9);

        // ページング開始
        ModeChange(MODE.PAGE_CHANGE_INIT);
    }

    // 前のページボタンが押された時
    public void OnBackPageButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }

        // Same as the forward button, with false for the previous page, so a tap on page 1 returns
        // without locking.
        if (!m_FollowUICtrl.MovePageNumberOnView(false))
        {
            return;
        }

        m_ClickLock = true;   // 操作ロック

        SA.m_SoundManagerCtrl.PlayCommonSE(9);

        // ページング開始
        ModeChange(MODE.PAGE_CHANGE_INIT);
    }

    // 戻るボタンが押された
    public void OnReturnButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;      // 操作ロック

        m_BaseDebug.Log("戻る");

        SA.m_SoundManagerCtrl.PlayCommonSE(1);

        // 現在のフォロー数を表記する
        m_FollowUICtrl.SetFollowCountText(SVO.m_FollowReleaseResultCount.curr_follow_cnt_after, SVO.m_Followlist.max_follow_cnt);

        // 現在のステートによって戻る処理を変化させる
        switch (m_ViewState)
        {
            // フォロー関連画面なら戻る
            case ViewState.FollowTop:
                {
                    m_BaseDebug.Log("フォロー画面トップから戻る");
                    // From the follow top, back means leaving the screen for the my page.
                    ModeChange(MODE.RETURN_MY_PAGE_INIT);
                    break;
                }
            // 検索画面なら戻る
            case ViewState.SearchWindow:
                {
                    m_BaseDebug.Log("検索画面から戻る");
                    ModeChange(MODE.BACK_KEY_SEARCH_WINDOW_UI_INIT);
                    break;
                }
            // 検索結果画面なら戻る
            case ViewState.SearchResult:
                {
                    m_BaseDebug.Log("検索結果から戻る");

                    // おすすめの場合
                    if (GetViewTabType() == FollowUICtrl.FollowViewType.Recommended)
                    {
                        // A Recommended result has no search window to return to, so it goes back
                        // to the follow list like the search window path.
                        ModeChange(MODE.BACK_KEY_SEARCH_WINDOW_UI_INIT);
                    }
                    else
                    {
                        ModeChange(MODE.BACK_KEY_SEARCH_RESULT_UI_INIT);
                    }
                    break;
                }
        }

    }

    public FollowUICtrl.FollowViewType GetViewTabType()
    {
        // The tab is read from the UI controller, so this requires m_FollowUICtrl to be alive.
        return m_FollowUICtrl.followViewType;
    }

    // フォロー遷移ログのためのステートを取得
    private int GetFollowBy()
    {
        // A jump from another screen returns 6 whatever tab is set. Otherwise the follow and
        // follower tabs share 5, and each search tab has its own number.
        if (!StringExtension.IsNullOrNullStringOrEmpty(SVO.m_JumpFollowUserId))
        {
            return 6;
        }

        FollowUICtrl.FollowViewType type = GetViewTabType();

        switch (GetViewTabType())
        {
            case FollowUICtrl.FollowViewType.Follow:
            case FollowUICtrl.FollowViewType.Follower:
                return 5;
            case FollowUICtrl.FollowViewType.UserID:
                return 1;
            case FollowUICtrl.FollowViewType.Name:
                return 2;
            case FollowUICtrl.FollowViewType.PlayerLv:
                return 3;
            case FollowUICtrl.FollowViewType.Recommended:
                return 4;
            default:
                m_BaseDebug.LogError("不明なフォロー経路です : " + type);
                return 4;   // おすすめ
        }
    }
}
