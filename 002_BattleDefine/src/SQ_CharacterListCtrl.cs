/*
 * Runs the character list screen as a per-frame state machine. Update dispatches on CurrentMode:
 * each INIT case starts some work and moves to its LOOP case, which polls until that work
 * finishes. The flow fetches the list from the API, loads three prefabs asynchronously, wires the
 * header, list and sort dialog, opens them and waits for input. Button callbacks set m_ClickLock
 * and switch modes. Leaving saves the sort settings, covers the view, destroys the created
 * objects, and either loads another scene or stops in an end state that IsClose reports.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [SQ] キャラクター一覧
/// </summary>
public class SQ_CharacterListCtrl : MonoBehaviour
{
    /// <summary>
    /// Compared with the playing BGM in UI_CREATE_LOOP, so the track starts only if it is not
    /// already running.
    /// </summary>
    private static readonly string BGM_NAME = "bgm002001";

    /// <summary>
    /// INIT modes run once and advance immediately, and LOOP modes stay until their condition
    /// holds. The four modes from CLOSE onward are end states that Update leaves unchanged.
    /// </summary>
    public enum MODE
    {
        NONE,
        START,
        GET_CHARACTER_LIST_API_INIT,         //"キャラクター一覧API(chara/list) " form.json に入っているレスポンスでなく直接APIで取る
        GET_CHARACTER_LIST_API_LOOP,
        UI_LOAD_INIT,
        UI_LOAD_LOOP,
        UI_CREATE_INIT,
        UI_CREATE_LOOP,
        UI_OPEN_INIT,
        UI_OPEN_LOOP,

        MAKE_ICON_INIT,
        MAKE_ICON_LOOP,
        SORT_DIALOG_OPEN_INIT,
        SORT_DIALOG_OPEN_LOOP,
        SORT_DIALOG_CLOSE_INIT,
        SORT_DIALOG_CLOSE_LOOP,

        INPUT_WAIT_INIT,
        INPUT_WAIT_LOOP,

        DIALOG_LOOP,
        ERROR_DIALOG_LOOP,
        CLOSE_INIT,
        CLOSE_LOOP,

        //----------------------

        RETURN_MY_PAGE_INIT,
        RETURN_MY_PAGE_LOOP,
        MOVE_CHARACTER_INFO_INIT,
        MOVE_CHARACTER_INFO_LOOP,

        CLOSE,
        RETURN_MY_PAGE,
        MOVE_CHARACTER_INFO,
        ERROR_FINISH,
    }
    /// <summary>
    /// Serialized, so it is visible in the inspector. It keeps its serialized value until Start
    /// calls Run; NONE has no case in Update.
    /// </summary>
    [SerializeField]
    private MODE m_CurrentMode;
    [SerializeField]
    private MODE m_AfterCloseMode;
    /// <summary>
    /// Mode re-entered when the API error dialog is dismissed. GET_CHARACTER_LIST_API_INIT stores
    /// itself here, so dismissing the dialog re-sends the list request.
    /// </summary>
    [SerializeField]
    private MODE m_ErrorRecoveryMode;

    /// <summary>
    /// Assigned in the inspector, not loaded. UI_LOAD_LOOP waits while it is null, and CreateHeader
    /// parents the header under its m_HeadTransform.
    /// </summary>
    [SerializeField] private CharacterListUICtrl m_CharacterListUICtrl;


    //シーン遷移モードの配列
    public const int SCENE_MOVEMODE_MY_PAGE = 0;
    public const int SCENE_MOVEMODE_CHARACTER_INFO = 1;

    /// <summary>
    /// Only SCENE_MOVEMODE_MY_PAGE lets OnReturnButtonCallback start the return sequence. An icon
    /// tap switches this field to SCENE_MOVEMODE_CHARACTER_INFO.
    /// </summary>
    private int m_SceneMovemode = SCENE_MOVEMODE_MY_PAGE;           //どのページからシーン遷移してきたのかを覚えておくための変数。初期値はmypageから。（マイページから遷移しなかった場合はこの状態で置くこと）

    /// <summary>
    /// 背景生成用
    /// </summary>
    [SerializeField] private UnityEngine.RectTransform m_BGRectTransform;
    private GameObject m_BGObject;
    /// <summary>
    /// キャラクター一覧内CellScroll
    /// </summary>
    [SerializeField] private UnityEngine.RectTransform m_CharaListRectTransform;
    private SortableCharaListCtrl m_CharaListCtrl;
    /// <summary>
    /// ソート内容ダイアログ
    /// </summary>
    [SerializeField] private UnityEngine.RectTransform m_CharaSortRectTransform;
    private CharaSortDialogCtrl m_CharaSortDialogCtrl;

    private BaseDebug m_BaseDebug = new BaseDebug();

    // タップ入力許可フラグ
    public bool m_ClickLock = true;

    /// <summary>
    /// 現在のモード
    /// </summary>
    public MODE CurrentMode
    {
        get
        {
            return this.m_CurrentMode;
        }

        private set
        {
            this.m_CurrentMode = value;
        }
    }

    /// <summary>
    /// 閉じた後に遷移するモード
    /// </summary>
    public MODE AfterCloseMode
    {
        get
        {
            return this.m_AfterCloseMode;
        }

        private set
        {
            this.m_AfterCloseMode = value;
        }
    }

    /// <summary>
    /// エラー回復する後に遷移するモード
    /// </summary>
    public MODE ErrorRecoveryMode
    {
        get
        {
            return this.m_ErrorRecoveryMode;
        }

        private set
        {
            this.m_ErrorRecoveryMode = value;
        }
    }

    /// <summary>
    /// Changes only the mode; the matching case runs on the next Update call.
    /// </summary>
    public void ModeChange(MODE _newMode)
    {
        this.m_CurrentMode = _newMode;
    }

    /// <summary>
    /// 閉じた後に遷移するモードを変更する
    /// </summary>
    public void AfterCloseModeChange(MODE _mode)
    {
        this.m_AfterCloseMode = _mode;
    }

    void Update()
    {
        switch (this.CurrentMode)
        {
            case MODE.START:
                //ボタン加工不可
                this.m_ClickLock = true;

                // Runs once per entry, before UI_CREATE_INIT initializes and sorts the list, using
                // the same CHARAINFO type the list is later initialized with.
                CharaProxy.LoadCharaSortVO(SortableCharaListType.CHARAINFO);
                // Android端末の戻るボタン監視登録をクリーンアップする
                if (!SVO.m_IsSceneAdditive) { SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback(); }

                // Android端末の戻るボタン監視登録
                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);

                this.ModeChange(MODE.GET_CHARACTER_LIST_API_INIT);
                break;

            case MODE.GET_CHARACTER_LIST_API_INIT:
                //キャラクター達を取得

                this.m_BaseDebug.Log("Get CharacterList API");
                // Starts the request. Its completion is polled in GET_CHARACTER_LIST_API_LOOP
                // through CharaProxy.m_List.
                CharaProxy.List();
                ErrorRecoveryMode = MODE.GET_CHARACTER_LIST_API_INIT;
                SA.m_APILoadingCtrl.OpenRq();
                this.ModeChange(MODE.GET_CHARACTER_LIST_API_LOOP);
                break;

            case MODE.GET_CHARACTER_LIST_API_LOOP:
                // Stays in this mode every frame until the request's callback task reports it has
                // finished.
                if (!CharaProxy.m_List.m_callback_task_finish)
                { break; }

                // Status code 1 is treated as failure: the loading indicator is closed and the
                // error dialog takes over.
                if (CharaProxy.m_List.GetStatusCode() == 1)
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    this.HandleError(CharaProxy.m_List.GetErrorCode());
                }
                else
                {
                    //キャラクター情報更新

                    for (var i = 0; i < SVO.chara_list.chara.Count; i++)
                    {
                        // Replaces the viewed character with the freshly fetched entry that has
                        // the same chara_id. If no id matches, SVO.on_view_chara is left
                        // unchanged.
                        if (SVO.on_view_chara.chara_id == SVO.chara_list.chara[i].chara_id)
                        {
                            SVO.on_view_chara = SVO.chara_list.chara[i];
                        }
                    }

                    SA.m_APILoadingCtrl.CloseRq();

                    this.ModeChange(MODE.UI_LOAD_INIT);
                }
                break;

            // All three loads start in the same frame. Each callback fills one field, and
            // UI_LOAD_LOOP treats those fields becoming non-null as its completion signal.
            case MODE.UI_LOAD_INIT:
                {
                    //キャラ一覧のPrefab読み込みロード開始
                    ResourceUtil.LoadUIPrefab("CommonUI/SortAbleCharaListPrefab", prefab => 
                    {
                        GameObject gameObject = Instantiate<GameObject>(prefab) as GameObject;
                        m_CharaListCtrl = gameObject.GetComponent<SortableCharaListCtrl>();
                        m_CharaListCtrl.transform.SetParent(m_CharaListRectTransform, false);
                    });

                    //ソートダイアログのPrefab読み込みロード開始
                    ResourceUtil.LoadUIPrefab("CommonUI/CharaSortDialogPrefab", prefab => 
                    {
                        GameObject gameObject = Instantiate<GameObject>(prefab) as GameObject;
                        m_CharaSortDialogCtrl = gameObject.GetComponent<CharaSortDialogCtrl>();
                        m_CharaSortDialogCtrl.transform.SetParent(m_CharaSortRectTransform, false);

                    });

                    //BGのPrefab読み込みロード開始
                    ResourceUtil.LoadUIPrefab("CommonUI/CommonBGPrefab", (background) => 
                    {
                        this.m_BGObject = Instantiate<GameObject>(background);
                        this.m_BGObject.transform.SetParent(this.m_BGRectTransform, false);
                    });

                    this.ModeChange(MODE.UI_LOAD_LOOP);
                }
                break;

            // Advances only once all four references are set. If m_CharacterListUICtrl was not
            // assigned in the inspector, the screen stays in this mode.
            case MODE.UI_LOAD_LOOP:
                //キャラ一覧プレハブ読み込みが終わった時
                if (this.m_CharaListCtrl == null) { break; }
                //ソートプレハブのロードが終わった時
                if (this.m_CharaSortDialogCtrl == null) { break; }
                //プレハブのロードが終わった時
                if (this.m_CharacterListUICtrl == null) { break; }
                //BGプレハブ読み込みが終わった時
                if (this.m_BGObject == null) { break; }

                this.ModeChange(MODE.UI_CREATE_INIT);
                break;

            // CreateHeader runs first because it needs m_CharacterListUICtrl. The list is then
            // initialized with only the sort and icon callbacks, given its order buttons and
            // sorted once.
            case MODE.UI_CREATE_INIT:
                {
                    //ヘッダー生成
                    CreateHeader();

                    Action onSortButton = OnSortButtonCallback;
                    Action<cCharaIconCtrl> onCharaIcon = OnCharaIconClickCallback;
                    // The sort button and icon taps are handled here. The party, quest and party-remove
                    // arguments are left null.
                    m_CharaListCtrl.Init(SortableCharaListType.CHARAINFO,
                        null,
                        null,
                        onSortButton,
                        onCharaIcon,
                        null);

                    //昇順降順ボタン生成
                    m_CharaListCtrl.AscendingSwitchButton.SetOnPointerClickCallback(() => 
                    {
                        // The ascending button sets SortOrderMode to 1 and the descending button
                        // sets it to 0, each before the re-sort.
                        this.m_CharaListCtrl.GetCharaSortVO().m_SortOrderMode = 1;
                        this.OnSwicthSortOrderButtonCallback();
                    });
                    m_CharaListCtrl.DescendingSwitchButton.SetOnPointerClickCallback(() => 
                    {
                        this.m_CharaListCtrl.GetCharaSortVO().m_SortOrderMode = 0;
                        this.OnSwicthSortOrderButtonCallback();
                    });

                    //ソート内容初期化
                    m_CharaListCtrl.Sort();

                    //ダイアログボタンのコールバック登録
                    Action onCancelCallback = OnSortDialogCancelButtonCallback;
                    Action onConfirmCallback = OnSortDialogConfirmButtonCallback;
                    SortableCharaListCtrl sortAbleCharaListCtrl = m_CharaListCtrl; 
                    // The dialog is given the same list controller the screen shows. It is then
                    // deactivated so it stays hidden until SORT_DIALOG_OPEN_INIT reactivates it.
                    m_CharaSortDialogCtrl.Init(onCancelCallback,
                                                onConfirmCallback,
                                                sortAbleCharaListCtrl);
                    //一旦非表示
                    m_CharaSortDialogCtrl.gameObject.SetActive(false);
                    this.ModeChange(MODE.UI_CREATE_LOOP);
                    break;
                }

            // Waits for the sound manager to finish loading before touching the BGM. The return on
            // a missing dialog ends this Update just as break would.
            case MODE.UI_CREATE_LOOP:
                //キャラクター一覧が終わった段階
                if (this.m_CharaListCtrl == null) { break; }
                //ソートダイアログのコントローラが居ない時
                if (this.m_CharaSortDialogCtrl == null) { return; }
                //サウンドのロードが終わった段階
                if (SA.m_SoundManagerCtrl.m_IsLoading) { break; }

                // Skips PlayBGM when this track is already playing, so arriving from a screen that
                // plays it does not restart it.
                if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(SQ_CharacterListCtrl.BGM_NAME))
                {
                    SA.m_SoundManagerCtrl.PlayBGM(SQ_CharacterListCtrl.BGM_NAME, 1.0f, false);
                }

                this.ModeChange(MODE.UI_OPEN_INIT);
                break;

            case MODE.UI_OPEN_INIT:

                // Closing the scene-change cover, opening the header and opening the list are
                // requested together. UI_OPEN_LOOP then waits for all three to finish.
                SA.m_ChangeViewLoadingCtrl.CloseRq();

                SA.m_HeaderCtrl.OpenRq();

                //キャラ一覧オープン UIElementのレイヤーを上げるためにコールバックを登録する
                m_CharaListCtrl.OpenRq(this.OnCharaListOpenCallBack);
                this.ModeChange(MODE.UI_OPEN_LOOP);
                break;

            case MODE.UI_OPEN_LOOP:
                //チェンジビューローディングが閉じきった時
                if (!SA.m_ChangeViewLoadingCtrl.IsClose()) { break; }
                //ヘッダーのオープンが終わった時
                if (!SA.m_HeaderCtrl.IsOpen()) { break; }
                //キャラクター一覧のオープンが終わった時
                if (!m_CharaListCtrl.IsOpen()) { break; }

                //次のモードに遷移
                this.ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.INPUT_WAIT_INIT:
                this.m_BaseDebug.Log("入力待機");
                // Input is unlocked only here, after everything is open. Until then, every
                // callback returns at its m_ClickLock check.
                m_ClickLock = false;
                this.ModeChange(MODE.INPUT_WAIT_LOOP);
                break;

            case MODE.INPUT_WAIT_LOOP:
                // Clears the lock every frame while idle. A callback that sets m_ClickLock without
                // changing mode, as OnReturnButtonCallback does outside the my-page case, is
                // therefore unlocked again on the next frame.
                m_ClickLock = false;
                break;

            case MODE.RETURN_MY_PAGE_INIT:
                // Sort settings are saved before the scene-change cover starts opening.
                CharaProxy.SaveCharaSortVO(SortableCharaListType.CHARAINFO);
                SA.m_ChangeViewLoadingCtrl.OpenRq();
                this.ModeChange(MODE.RETURN_MY_PAGE_LOOP);
                break;

            case MODE.RETURN_MY_PAGE_LOOP:
                //チェンジビューローディングが開いた時
                if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) { break; }

                // Objects are destroyed and the next scene is loaded only once the cover reports
                // it is fully open.
                AllDestroyGameObjectAndCtrl();
                SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);

                this.ModeChange(MODE.RETURN_MY_PAGE);
                break;

            case MODE.SORT_DIALOG_OPEN_INIT:
                {
                    this.m_BaseDebug.Log("ソートダイアログオープン");

                    // Reactivated before OpenRq because UI_CREATE_INIT left the dialog inactive.
                    m_CharaSortDialogCtrl.gameObject.SetActive(true);
                    m_CharaSortDialogCtrl.OpenRq();

                    this.ModeChange(MODE.SORT_DIALOG_OPEN_LOOP);
                    break;
                }

            case MODE.SORT_DIALOG_OPEN_LOOP:
                if (!m_CharaSortDialogCtrl.IsOpen()) { break; }

                // Returns to INPUT_WAIT_INIT once the dialog is open. That unlocks input, so the
                // dialog's buttons get past their lock checks.
                this.ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.SORT_DIALOG_CLOSE_INIT:
                {
                    this.m_BaseDebug.Log("ソートダイアログクローズ");

                    m_CharaSortDialogCtrl.CloseRq();


                    this.ModeChange(MODE.SORT_DIALOG_CLOSE_LOOP);
                    break;
                }

            case MODE.SORT_DIALOG_CLOSE_LOOP:
                if (!m_CharaSortDialogCtrl.IsClose()) { break; }

                // Deactivated again only after IsClose reports true, restoring the hidden state
                // that UI_CREATE_INIT set up.
                m_CharaSortDialogCtrl.gameObject.SetActive(false);
                this.ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.DIALOG_LOOP:
                break;

            // Idle while the error dialog is shown. Only the dialog callback in HandleError moves
            // the screen out of this mode.
            case MODE.ERROR_DIALOG_LOOP:
                break;

            // Unlike the return path, this sequence loads no scene. It destroys the objects,
            // closes the cover again and stops in CLOSE, where IsClose reports true.
            case MODE.CLOSE_INIT:
                CharaProxy.SaveCharaSortVO(SortableCharaListType.CHARAINFO);
                SA.m_ChangeViewLoadingCtrl.OpenRq();
                this.ModeChange(MODE.CLOSE_LOOP);
                break;

            case MODE.CLOSE_LOOP:
                //チェンジビューローディングが開いた時
                if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) { break; }

                this.AllDestroyGameObjectAndCtrl();
                SA.m_ChangeViewLoadingCtrl.CloseRq();
                this.ModeChange(MODE.CLOSE);
                break;

            case MODE.MOVE_CHARACTER_INFO_INIT:

                SA.m_ChangeViewLoadingCtrl.OpenRq();
                this.ModeChange(MODE.MOVE_CHARACTER_INFO_LOOP);
                break;

            case MODE.MOVE_CHARACTER_INFO_LOOP:

                //チェンジビューローディングが開いた時
                if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) { break; }

                // Set before the CHARACTER_INFO scene load is requested.
                SVO.m_CharacterInfoType = CharacterInfoType.Normal;

                this.AllDestroyGameObjectAndCtrl();
                SA.m_SQManager.LoadAsync(SQManager.SQ.CHARACTER_INFO);

                this.ModeChange(MODE.MOVE_CHARACTER_INFO);
                break;

            // End states: Update does nothing in them, and IsClose returns true for all four.
            case MODE.CLOSE:
                break;

            case MODE.RETURN_MY_PAGE:
                break;

            case MODE.MOVE_CHARACTER_INFO:
                break;

            case MODE.ERROR_FINISH:
                break;
        }
    }

    void Awake()
    {
        // Turns on m_BaseDebug, which is used for the mode logs.
        this.m_BaseDebug.on = true;
    }

    void Start()
    {
        // Start begins the state machine. Run can also be called directly to restart it from
        // START.
        this.Run();
    }

    //マネージャー有る場合ここから始める
    public void Run()
    {
        this.ModeChange(MODE.START);
    }

    void OnDestroy()
    {
        // Back-key callbacks are cleaned up first, then the created objects are destroyed.
        SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
        AllDestroyGameObjectAndCtrl();
    }

    /// <summary>
    /// オブジェクトとコントローラーを削除するメソッド
    /// </summary>
    private void AllDestroyGameObjectAndCtrl()
    {
        // Each controller reference is cleared after Destroy, so a second call skips it.
        if (this.m_CharaListCtrl != null)
        {
            Destroy(this.m_CharaListCtrl.gameObject);
            this.m_CharaListCtrl = null;
        }

        if (this.m_CharacterListUICtrl != null)
        {
            Destroy(this.m_CharacterListUICtrl.gameObject);
            this.m_CharacterListUICtrl = null;
        }
        if (this.m_CharaSortDialogCtrl != null)
        {
            Destroy(this.m_CharaSortDialogCtrl.gameObject);
            this.m_CharaSortDialogCtrl = null;
        }
        if (this.m_BGObject != null)
        {
            Destroy(this.m_BGObject.gameObject);
        }
    }

    // ヘッダー生成
    void CreateHeader()
    {
        // Header callbacks are guarded by m_ClickLock like the screen's own buttons. The header is
        // finally moved under m_CharacterListUICtrl.m_HeadTransform, so this relies on
        // UI_LOAD_LOOP having confirmed that controller.
        SA.m_HeaderCtrl.SetActiveUiObject(true);
        SA.m_HeaderCtrl.SetActiveBgObject(true);
        SA.m_HeaderCtrl.SetActiveCommonObject(true);
        SA.m_HeaderCtrl.Init(true,
        true);
        SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_TITLE"), false);
        SA.m_HeaderCtrl.SetCallbackMenuButton((() =>
        {
            if (this.m_ClickLock)
            {
                return;
            }
            SA.m_SoundManagerCtrl.PlayCommonSE(5);
            SA.m_CommonMenuCtrl.OpenRq();
        }));

        // The return button shares OnReturnButtonCallback with the Android back key registered in
        // START.
        SA.m_HeaderCtrl.SetCallbackReturnButton(this.OnReturnButtonCallback);
        SA.m_HeaderCtrl.SetCallbackAddGoidCoinButton((() =>
        {
            if (this.m_ClickLock)
            {
                return;
            }
            SA.m_HeaderCtrl.OnAddGoldCoinButtonCallback();
        }));

        SA.m_HeaderCtrl.SetParent(this.m_CharacterListUICtrl.m_HeadTransform);
    }

    public void OnCharaIconClickCallback(cCharaIconCtrl a_PartyIconCtrl)
    {
        // The lock is checked and set together, so a second tap before the next mode runs is
        // ignored.
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        //クリックした際のコールバック

        CharaVO vo = a_PartyIconCtrl.CharaVO;
        // A copy of the tapped character is stored only when its image position data is present.
        // Otherwise SVO.on_view_chara keeps its earlier value.
        if (vo.m_chara_image_position_mast_VO != null)
        {
            SVO.on_view_chara = new CharaVO(vo);
        }

        m_SceneMovemode = SCENE_MOVEMODE_CHARACTER_INFO;    //キャラクター詳細から飛んできた
        this.ModeChange(MODE.MOVE_CHARACTER_INFO_INIT);
    }

    public void OnSortButtonCallback()
    {
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(5);
        //ボタン加工不可

        this.ModeChange(MODE.SORT_DIALOG_OPEN_INIT);
    }

    void OnReturnButtonCallback()
    {
        // The lock is set before the mode check. When m_SceneMovemode is not MY_PAGE, the sound
        // still plays and input stays locked until INPUT_WAIT_LOOP clears it on the next frame.
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        //ボタン加工不可

        //  ホームからの遷移
        if (this.m_SceneMovemode == SCENE_MOVEMODE_MY_PAGE)
        {
            this.ModeChange(MODE.RETURN_MY_PAGE_INIT);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Closes the dialog without calling SaveCharaSortVO; the confirm button below saves first.
    /// </summary>
    public void OnSortDialogCancelButtonCallback()
    {
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        //ボタン加工不可

        this.ModeChange(MODE.SORT_DIALOG_CLOSE_INIT);
    }

    public void OnSortDialogConfirmButtonCallback()
    {
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        //ボタン加工不可
        CharaProxy.SaveCharaSortVO(SortableCharaListType.CHARAINFO);
        this.ModeChange(MODE.SORT_DIALOG_CLOSE_INIT);
    }

    public bool IsClose()
    {
        // True only in the four end states.
        return (this.CurrentMode == MODE.CLOSE ||
        this.CurrentMode == MODE.ERROR_FINISH ||
        this.CurrentMode == MODE.RETURN_MY_PAGE ||
        this.CurrentMode == MODE.MOVE_CHARACTER_INFO);
    }

    public void CloseRq()
    {
        // Can be called in any mode; it locks input and jumps straight to CLOSE_INIT.
        m_ClickLock = true;
        this.ModeChange(MODE.CLOSE_INIT);
    }

    void OnSwicthSortOrderButtonCallback()
    {
        // Only checks the lock and never sets it, and stays in the current mode. The new order is
        // saved and applied to the list at once.
        if (m_ClickLock) { return; }
        // S.E.再生
        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        //昇順降順切り替えボタンを押した場合ここを通る
        CharaProxy.SaveCharaSortVO(SortableCharaListType.CHARAINFO);
        m_CharaListCtrl.Sort();
    }

    //一覧画面オープンコールバック
    void OnCharaListOpenCallBack()
    {
        //レアリティでのソートの場合はガイドを表示する
        if (m_CharaListCtrl.SortAbleCharaListType == SortableCharaListType.CHARAINFO)
        {
            // Passed to OpenRq in UI_OPEN_INIT. The list was initialized with CHARAINFO in
            // UI_CREATE_INIT, which is the type this check compares against.
            m_CharaListCtrl.SetReviseGuideEffects();
        }
    }

    void HandleError(string responseCode)
    {
        // ERROR_DIALOG_LOOP does nothing, so the screen waits until the dialog callback below
        // runs.
        this.ModeChange(MODE.ERROR_DIALOG_LOOP);

        // エラー処理を連鎖させない為にCommonButtonCallback外部に移動
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(
        responseCode,
        (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
        {
            // Dismissing the dialog re-enters ErrorRecoveryMode, which for the list request sends
            // it again. For APPLICATION_API errors, input is also unlocked and the API loading
            // indicator is closed.
            this.ModeChange(this.ErrorRecoveryMode);
            // 通信時のロック操作が妨げない為ここで再びunlock
            if (errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API)
            {
                m_ClickLock = false;
                SA.m_APILoadingCtrl.CloseRq();
            }
        },
        string.Empty,
        true
        );
    }
}
