/*
 * Runs the daily mission, achievement and event mission screen as a per-frame state machine.
 * Update dispatches on m_CurrentMode, and ModeChange picks the next mode: each INIT step starts
 * work (an API call, a dialog, a slide) and each LOOP step polls until it has finished. Startup
 * fetches the daily mission list, then the achievement list, then the event achievement list,
 * builds the page UI, header, background and banners, then slides the list in and unlocks input.
 * Every user callback checks m_ClickLock, sets it and moves the machine on, and the CLICK_INIT and
 * CLICK_LOOP modes release it again. A received achievement reward is shown in a fixed order, one
 * item at a time: character stories, then new, limit-break and soul character dialogs, then the
 * award and reward dialogs. Leaving the screen covers it with the change-view loading screen,
 * destroys the UI and loads another SQ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Scene controller for the mission screen; all of its control flow runs through the MODE value
/// held in m_CurrentMode, and most methods only set the next mode for Update to act on.
/// </summary>
public class SQ_DailyMissionCtrl : BaseSQ
{
    /// <summary>
    /// Modes usually come in INIT/LOOP pairs: the INIT handler runs once and switches to LOOP, and
    /// the LOOP handler returns early each frame until its condition holds. Some modes have no
    /// handler in Update (SHOW_ALL_RECEIVE_REWARD_DIALOG_LOOP, SHOW_REWARD_INFO_DIALOG_LOOP,
    /// ERROR_DIALOG_WAIT, REWARD_CHARA_STORY_ADV_START_WAIT, FINISH), so the machine parks there
    /// until a dialog callback or coroutine calls ModeChange.
    /// </summary>
    public enum MODE
    {
        NONE = 0
        , START // スタート開始判定ループ
        , DAILY_MISSION_LIST_API_INIT // デイリーミッションリスト取得初期化
        , DAILY_MISSION_LIST_API_LOOP // デイリーミッションリスト取得実行ループ
        , DAILY_MISSION_RECEIVE_REWARD_API_INIT // デイリーミッション報酬受け取り初期化
        , DAILY_MISSION_RECEIVE_REWARD_API_LOOP // デイリーミッション報酬受け取りループ
        , ACHIEVEMENT_LIST_API_INIT // 実績リスト取得初期化
        , ACHIEVEMENT_LIST_API_LOOP // 実績リスト取得実行ループ
        , ACHIEVEMENT_RECEIVE_REWARD_API_INIT // 実績報酬受け取り初期化
        , ACHIEVEMENT_RECEIVE_REWARD_API_LOOP // 実績報酬受け取りループ
        , EVENT_ACHIEVEMENT_LIST_API_INIT // イベント実績リスト取得初期化
        , EVENT_ACHIEVEMENT_LIST_API_LOOP // イベント実績リスト取得実行ループ
        , ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_INIT // 実績リスト報酬受け取りアニメーション初期化
        , ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_LOOP // 実績リスト報酬受け取りアニメーションループ
        , DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_INIT // デイリーミッションリスト全報酬受け取り初期化
        , DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_LOOP // デイリーミッションリスト全報酬受け取りループ
        , ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_INIT // 実績リスト全報酬受け取り初期化
        , ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_LOOP // 実績リスト全報酬受け取りループ

        , ACHIEVEMENT_RESULT // 報酬獲得処理

        , REWARD_CHARA_STORY_OPEN_INIT // 巫魂語オープン
        , REWARD_CHARA_STORY_OPEN_LOOP // 巫魂語オープン
        , REWARD_CHARA_STORY_ADV_START_INIT // 巫魂語スタート
        , REWARD_CHARA_STORY_ADV_START_WAIT // 巫魂語スタート
        , REWARD_CHARA_STORY_ADV_LOOP // 巫魂語ループ
        , REWARD_CHARA_STORY_CLOSE_INIT // 巫魂語クローズ
        , REWARD_CHARA_STORY_CLOSE_LOOP // 巫魂語クローズ

        , REWARD_NEW_CHARA_ENTRY_INIT // 新規/覚醒巫剣取得参戦ダイアログ準備
        , REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_INIT // 新規/覚醒巫剣取得参戦ダイアログ読み込みの初期化
        , REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_LOOP // 新規/覚醒巫剣取得参戦ダイアログ読み込みのループ
        , REWARD_NEW_CHARA_ENTRY_SETUP_INIT // 新規/覚醒巫剣取得参戦ダイアログ初期設定
        , REWARD_NEW_CHARA_ENTRY_SETUP_LOOP // 新規/覚醒巫剣取得参戦ダイアログ初期設定
        , REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK // ヘルプダイアログのエラー処理リストチェック
        , REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN // ヘルプダイアログのエラー処理オープン
        , REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP // ヘルプダイアログのエラー処理ループ
        , REWARD_NEW_CHARA_ENTRY_OPEN_INIT // 新規/覚醒巫剣取得参戦ダイアログオープン
        , REWARD_NEW_CHARA_ENTRY_OPEN_LOOP // 新規/覚醒巫剣取得参戦ダイアログオープン
        , REWARD_NEW_CHARA_ENTRY_CLOSE_INIT // 新規/覚醒巫剣取得参戦ダイアログクローズ
        , REWARD_NEW_CHARA_ENTRY_CLOSE_LOOP // 新規/覚醒巫剣取得参戦ダイアログクローズ

        , REWARD_CHARA_RANK_UP_INIT // 限凸巫剣ダイアログ準備
        , REWARD_CHARA_RANK_UP_DIALOG_LOAD_INIT // 限凸巫剣ダイアログ準備
        , REWARD_CHARA_RANK_UP_DIALOG_LOAD_LOOP // 限凸巫剣ダイアログ準備
        , REWARD_CHARA_RANK_UP_SETUP_INIT // 限凸巫剣ダイアログ初期設定
        , REWARD_CHARA_RANK_UP_SETUP_LOOP // 限凸巫剣ダイアログ初期設定
        , REWARD_CHARA_RANK_UP_OPEN_INIT // 限凸巫剣ダイアログオープン
        , REWARD_CHARA_RANK_UP_OPEN_LOOP // 限凸巫剣ダイアログオープン
        , REWARD_CHARA_RANK_UP_CLOSE_INIT // 限凸巫剣ダイアログクローズ
        , REWARD_CHARA_RANK_UP_CLOSE_LOOP // 限凸巫剣ダイアログクローズ

        , REWARD_CHARA_SOUL_INIT // 巫魂ダイアログ準備
        , REWARD_CHARA_SOUL_DIALOG_LOAD_INIT // 巫魂ダイアログ準備
        , REWARD_CHARA_SOUL_DIALOG_LOAD_LOOP // 巫魂ダイアログ準備
        , REWARD_CHARA_SOUL_SETUP_INIT // 巫魂ダイアログ初期設定
        , REWARD_CHARA_SOUL_SETUP_LOOP // 巫魂ダイアログ初期設定
        , REWARD_CHARA_SOUL_OPEN_INIT // 巫魂ダイアログオープン
        , REWARD_CHARA_SOUL_OPEN_LOOP // 巫魂ダイアログオープン
        , REWARD_CHARA_SOUL_UPDATE_ITEM_INIT // 巫魂アイテム更新
        , REWARD_CHARA_SOUL_UPDATE_ITEM_LOOP // 巫魂アイテム更新
        , REWARD_CHARA_SOUL_CLOSE_INIT // 巫魂ダイアログクローズ
        , REWARD_CHARA_SOUL_CLOSE_LOOP // 巫魂ダイアログクローズ

        , REWARD_ALL_RECEIVE_TO_AWARD_DIALOG_LOOP
        , REWARD_AWARD_DIALOG_INIT // 褒賞ダイアログ
        , REWARD_AWARD_DIALOG_CLOSE_INIT // 褒賞ダイアログ
        , REWARD_AWARD_DIALOG_CLOSE_LOOP // 褒賞ダイアログ

        , SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT // ミッション全て受け取りダイアログ表示初期化
        , SHOW_ALL_RECEIVE_REWARD_DIALOG_LOOP // ミッション全て受け取りダイアログ表示ループ
        , LIST_FADE_OUT_INIT // リスト画面をフェードアウトする初期化
        , LIST_FADE_OUT_LOOP // リスト画面をフェードアウトするループ
        , LIST_FADE_IN_INIT // リスト画面をフェードインする初期化
        , LIST_FADE_IN_LOOP // リスト画面をフェードインするループ
        , SHOW_REWARD_INFO_DIALOG_INIT // 報酬情報ダイアログ表示初期化
        , SHOW_REWARD_INFO_DIALOG_LOOP // 報酬情報ダイアログ表示ループ
        , COMMON_UI_INIT // コモンUIセットアップ
        , COMMON_UI_LOOP // コモンUIループ
        , BANNER_LOAD_INIT // バナー読み込み初期化
        , BANNER_LOAD_LOOP // バナー読み込みループ
        , BANNER_LOAD_ERROR_DIALOG_LISTCHECK // バナー読み込みのエラー処理リストチェック
        , BANNER_LOAD_ERROR_DIALOG_OPEN // バナー読み込みのエラー処理オープン
        , BANNER_LOAD_ERROR_DIALOG_LOOP // バナー読み込みのエラー処理ループ
        , CLICK_INIT // クリック確定初期化
        , CLICK_LOOP // クリック確定ループ
        , CLOSE_INIT // 終了初期化
        , CLOSE_LOOP // 終了ループ
        , ERROR_DIALOG_WAIT // エラーダイアログ待機ループ
        , BANNER_SCROLL_INIT // バナーボタンスクロール初期化
        , BANNER_SCROLL_LOOP // バナーボタンスクロールループ
        , BANNER_DRAG_INIT // バナードラッグ初期化
        , BANNER_DRAG_LOOP // バナードラッグループ
        , DAILY_MISSION_LIST_OPEN_INIT // デイリーミッションスクロールオープン初期化
        , DAILY_MISSION_LIST_OPEN_LOOP // デイリーミッションスクロールオープンループ
        , DAILY_MISSION_CHANGE_TAB_INIT // デイリーミッションタブ切り替え初期化
        , DAILY_MISSION_CHANGE_TAB_LOOP // デイリーミッションタブ切り替えループ
        , DAILY_MISSION_CONTENT_UPDATE_INIT // デイリーミッションのコンテンツ更新初期化
        , DAILY_MISSION_CONTENT_UPDATE_LOOP // デイリーミッションのコンテンツ更新ループ
        , DAILY_MISSION_TIMEOVER_CLOSE_INIT // デイリーミッション更新のため閉じる初期化
        , DAILY_MISSION_TIMEOVER_CLOSE_LOOP // デイリーミッション更新のため閉じるループ
        , DAILY_MISSION_TIMEOVER_UPDATE // デイリーミッション更新
        , DAILY_MISSION_TIMEOVER_OPEN_LOOP // デイリーミッション更新のため開くループ
        , TO_OTHER_SQ_INIT // 他のSQへ行く初期化
        , TO_OTHER_SQ_LOOP // 他のSQへ行くループ
        , FINISH // シーン終了
    }

    /// <summary>
    /// Mode that Update dispatches on each frame; it is set only through ModeChange so the SQ
    /// manager also sees the mode name.
    /// </summary>
    [SerializeField]
    private MODE m_CurrentMode;

    /// <summary>
    /// Where Do_DAILY_MISSION_LIST_API_LOOP goes after a successful fetch:
    /// ACHIEVEMENT_LIST_API_INIT during startup, DAILY_MISSION_TIMEOVER_UPDATE after the daily list
    /// has expired.
    /// </summary>
    [SerializeField]
    private MODE m_AfterMode;

    /// <summary>
    /// Mode taken by Do_CLOSE_LOOP once the UI is destroyed; CloseRq sets it to FINISH.
    /// </summary>
    [SerializeField]
    private MODE m_AfterCloseMode;

    /// <summary>
    /// Mode that HandleError returns to once the error dialog is dismissed. List fetch INIT steps
    /// store themselves here, so a failed fetch is retried; reward receive INIT steps store
    /// CLICK_INIT, so a failure just returns control to the user.
    /// </summary>
    [SerializeField]
    private MODE m_ErrorRecoveryMode;

    /// <summary>
    /// Logging helper used for step traces and for error messages.
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Parent for the common background prefab that Do_COMMON_UI_INIT loads.
    /// </summary>
    [SerializeField]
    private RectTransform m_BGRectTransform;

    /// <summary>
    /// Background instance created in the prefab load callback; Do_COMMON_UI_LOOP waits until it is
    /// non-null before going on.
    /// </summary>
    private GameObject m_BGObject;

    [SerializeField]
    private cDailyMissionUICtrl m_DailyMissionPageUICtrl;

    [SerializeField]
    private cDailyMissionRewardDialogCtrl m_DailyMissionRewardDialogCtrl;

    [SerializeField]
    private cDailyMissionRewardInfoDialogCtrl m_DailyMissionRewardInfoDialogCtrl;

    /// <summary>
    /// Overlay object shown together with m_ClickLock by SetClickLock.
    /// </summary>
    [SerializeField]
    private GameObject m_ClickLockImage;

    /// <summary>
    /// Input gate. It starts true so no callback acts before the first CLICK_INIT.
    /// SetClickLock(false) is called only in Do_CLICK_INIT, CLICK_LOOP and HandleError. Because
    /// CLICK_LOOP clears it every frame, a handler that locks but leaves the mode unchanged (for
    /// example a click on an already received mission) is unlocked again on the next frame.
    /// </summary>
    private bool m_ClickLock = true;

    /// <summary>
    /// Seconds elapsed in the current slide animation; it is reset to 0 before each slide and
    /// advanced by Time.smoothDeltaTime in the slide LOOP handlers, which pass it to the page UI's
    /// SetTime.
    /// </summary>
    private float m_CurrentTime = 0.0f;

    /// <summary>
    /// When true, the list reopens with RightOpenReq instead of OpenReq. The tab change and
    /// timeover paths set it; Do_DAILY_MISSION_CHANGE_TAB_LOOP clears it after using it.
    /// </summary>
    private bool m_IsRightSlide = false;

    /// <summary>
    /// Set after the list has faded out at the end of a reward flow, so the next open step calls
    /// ChangeImmediatelyScrollFadeIn and clears it.
    /// </summary>
    private bool m_IsFadeOutScrollList = false;

    /// <summary>
    /// Tab whose list is shown; it selects which list the open and tab-change steps build and which
    /// reward API a click or receive-all uses.
    /// </summary>
    private eDailyMission_TabCategory m_CurrentTabCategory;

    public eDailyMission_TabCategory CurrentTabCategory
    {
        get
        {
            return m_CurrentTabCategory;
        }

        private set
        {
            m_CurrentTabCategory = value;
        }
    }

    /// <summary>
    /// Mission row last clicked through OnContentClickCallback; the receive API steps,
    /// _updateContents and the scene-change log all read it.
    /// </summary>
    public cDailyMissionContentCtrl SelectedMissionContent { get; private set; }

    // イベント実績ID格納
    private string m_EventAchievementControlId = string.Empty;

    // 挿入アニメーション再生用フラグ
    private bool m_IsNeedInsertAnimation = false;

    // 報酬受け取り可能件数
    private int m_ReceivePossibleCount = 0;

    // 遷移先SQ
    private SQManager.SQ m_JumpSQ;

    // 報酬巫剣の画面表示情報
    private CharaRewardVO m_ShowCharaRewardVO = null;

    // 再会のアドベンチャー
    private SQ_AdventureCtrl m_SqAdventureCtrl = null;

    // 報酬巫剣のイベントキーリストVO
    private CharaStoryVO m_ShowCharaStory = null;

    // 既存の巫剣IDリスト格納
    private List<string> m_NewCharaIdList = new List<string>();

    // 報酬で取得した新規巫剣IDリスト格納
    private List<CharaRewardVO> m_NewCharaList = new List<CharaRewardVO>();

    // 報酬で取得した限凸巫剣IDリスト格納
    private List<CharaRewardVO> m_RankUpCharaList = new List<CharaRewardVO>();

    // 報酬で取得した魂化巫剣IDリスト格納
    private List<CharaRewardVO> m_SoulCharaList = new List<CharaRewardVO>();

    // 報酬で取得した覚醒巫剣が存在するか
    private bool m_IsRewardAwakeChara = false;

    // 表示の為の整形に使う変数
    private RewardBase m_ShowRewardBase = null;

    // 報酬で取得した巫魂語が存在するか
    private bool m_IsRewardCharaStory = false;

    // 参戦Viewの読み込み終了判定
    private bool m_IsNewCharaEntryDialogSetupComplete = false;

    // NewCharaEntryDialogCtrl
    private NewCharaEntryDialogCtrl m_NewCharaEntryDialogCtrl;

    // 限界突破Viewの読み込み終了判定
    private bool m_IsCharaRankUpDialogSetupComplete = false;

    // CharaRankUpDialogCtrl
    private CharaRankUpDialogCtrl m_CharaRankUpDialogCtrl;

    // 魂化Viewの読み込み終了判定
    private bool m_IsCharaSoulDialogSetupComplete = false;

    // CharaSoulDialogCtrl
    private CharaSoulDialogCtrl m_CharaSoulDialogCtrl;

    // 報酬ダイアログで表示する報酬
    private List<AwardRewardVO> m_AwardList = new List<AwardRewardVO>();

    // 表示用報酬ダイアログのコールバック
    private Action m_AwardDialogCallBack = null;

    /// <summary>
    /// Reads the stored new character IDs once, before Start, so SaveNewCharaIds can tell which IDs
    /// are not stored yet.
    /// </summary>
    private void Awake()
    {
        m_NewCharaIdList = CharaProxy.LoadNewCharaIds();
    }

    /// <summary>
    /// Entering START here begins the startup chain on the next Update.
    /// </summary>
    void Start()
    {
        Run();
    }

    /// <summary>
    /// Destroys the background and the three UI controllers that this scene holds and nulls each
    /// reference, so a second call does nothing. Do_CLOSE_LOOP and Do_TO_OTHER_SQ_LOOP call it once
    /// the loading cover is fully open.
    /// </summary>
    public override void AllDestroyGameObjectAndCtrl()
    {
        if (m_BGObject != null)
        {
            Destroy(m_BGObject);
            m_BGObject = null;
        }
        if (m_DailyMissionRewardDialogCtrl != null)
        {
            Destroy(m_DailyMissionRewardDialogCtrl.gameObject);
            m_DailyMissionRewardDialogCtrl = null;
        }
        if (m_DailyMissionRewardInfoDialogCtrl != null)
        {
            Destroy(m_DailyMissionRewardInfoDialogCtrl.gameObject);
            m_DailyMissionRewardInfoDialogCtrl = null;
        }
        if (m_DailyMissionPageUICtrl != null)
        {
            Destroy(m_DailyMissionPageUICtrl.gameObject);
            m_DailyMissionPageUICtrl = null;
        }
    }

    /// <summary>
    /// Restarts the machine from START, which fetches every list again.
    /// </summary>
    public override void Run()
    {
        ModeChange(MODE.START);
    }

    /// <summary>
    /// Parks the machine in ERROR_DIALOG_WAIT, which has no handler, so no step runs while the API
    /// error dialog is shown; the dialog callback picks the next mode.
    /// </summary>
    public override void HandleError(string _responseCode)
    {
        ModeChange(MODE.ERROR_DIALOG_WAIT);
        // Callback run when the error dialog is dismissed. For application API errors it releases
        // input and closes the loading indicator before deciding where to go.
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(_responseCode, delegate (APIErrorDialogCtrl.ERROR_TYPE errorType) {
            if (errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API)
            {
                SetClickLock(false);
                SA.m_APILoadingCtrl.CloseRq();
                // An expired daily mission reward is not retried: input is locked again and the
                // list is closed, fetched again and reopened through the DAILY_MISSION_TIMEOVER
                // modes.
                if(_responseCode == "errors.receivedailymissionreward.expired")
                {
                    SetClickLock(true);
                    ModeChange(MODE.DAILY_MISSION_TIMEOVER_CLOSE_INIT);
                    return;
                }
            }
            // Every other error, including ones that are not APPLICATION_API, resumes at the mode
            // the failed request stored.
            ModeChange(m_ErrorRecoveryMode);
        });
    }


    /// <summary>
    /// Keeps the flag and the overlay object in step; m_ClickLockImage must be assigned or this
    /// throws.
    /// </summary>
    private void SetClickLock(bool flag)
    {
        m_ClickLock = flag;
        m_ClickLockImage.SetActive(flag);
    }

    /// <summary>
    /// Go-to button for main quest missions: it targets the quest page and puts an empty
    /// chapter_id, chapter type "N" and difficulty 1 in the jump info read by the next scene.
    /// </summary>
    public void OnMissionType_MAIN_Callback()
    {
        m_JumpSQ = SQManager.SQ.QUEST_PAGE;

        // Replaces any jump info left from earlier. Its empty chapter_id also makes
        // Do_TO_OTHER_SQ_INIT reset QuestJumpState.
        SVO.m_JumpInfoToScene = new Dictionary<string, object>();
        SVO.m_JumpInfoToScene.Add("chapter_id", string.Empty);
        SVO.m_JumpInfoToScene.Add("chapter_type", "N");
        SVO.m_JumpInfoToScene.Add("difficulty", 1);

        ModeChange(MODE.TO_OTHER_SQ_INIT);
    }

    /// <summary>
    /// The go-to callbacks for the other mission types set only the target SQ and start the scene
    /// change, without jump info.
    /// </summary>
    public void OnMissionType_PWUP_Callback()
    {
        m_JumpSQ = SQManager.SQ.ACCESSORY;

        ModeChange(MODE.TO_OTHER_SQ_INIT);
    }

    public void OnMissionType_SLV_Callback()
    {
        m_JumpSQ = SQManager.SQ.REQUEST;

        ModeChange(MODE.TO_OTHER_SQ_INIT);
    }

    public void OnMissionType_GFT_Callback()
    {
        m_JumpSQ = SQManager.SQ.CHARACTER_LIST;

        ModeChange(MODE.TO_OTHER_SQ_INIT);
    }

    public void OnMissionType_FGCH_Callback()
    {
        m_JumpSQ = SQManager.SQ.GACHA;

        ModeChange(MODE.TO_OTHER_SQ_INIT);
    }

    /// <summary>
    /// Return handler, used by the Android back key (registered in the START case of Update) and by
    /// the header return button. It returns to the quest page when QuestJumpState is DAILYMISSION
    /// and to My Page otherwise.
    /// </summary>
    private void OnReturnButtonClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_BaseDebug.Log("OnReturnButtonClickCallback");
        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        // QuestJumpState is DAILYMISSION when this screen was reached from the quest page; the
        // same flag makes TransitionByJumpSQ open the event tab.
        if (SVO.QuestJumpState == (int)StateType.DAILYMISSION)
        {
            m_JumpSQ = SQManager.SQ.QUEST_PAGE;
        }
        else
        {
            m_JumpSQ = SQManager.SQ.MY_PAGE;
        }

        ModeChange(MODE.TO_OTHER_SQ_INIT);
    }

    /// <summary>
    /// Arrow buttons move the banner strip one step and then wait in BANNER_SCROLL_LOOP; once the
    /// scroll stops, that loop switches to the banner's tab.
    /// </summary>
    public void OnBannerArrowRightButtonClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_DailyMissionPageUICtrl.OnBannerHorizontalNext();

        ModeChange(MODE.BANNER_SCROLL_INIT);
    }

    public void OnBannerArrowLeftButtonClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_DailyMissionPageUICtrl.OnBannerHorizontalPrev();

        ModeChange(MODE.BANNER_SCROLL_INIT);
    }

    /// <summary>
    /// A drag is handled like an arrow scroll: BANNER_DRAG_LOOP waits until dragging ends and then
    /// switches to the tab of the banner that is shown.
    /// </summary>
    public void OnBeginBannerDrag()
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        ModeChange(MODE.BANNER_DRAG_INIT);
    }

    /// <summary>
    /// Switches the shown list. isBannerScrolled lets the banner loops call this while they still
    /// hold the click lock that they set; tab clicks must find the lock released. Every path ends
    /// in a mode that eventually reaches CLICK_INIT.
    /// </summary>
    private void _ChangeTab(eDailyMission_TabCategory _newTab, string eventMissionId = "", bool isBannerScrolled = false)
    {
        // The lock is skipped only for banner calls, which locked input when the scroll or drag
        // began.
        if ( (!isBannerScrolled)
          && (m_ClickLock) )
        {
            return;
        }
        SetClickLock(true);
        m_BaseDebug.Log("_ChangeTab: " + _newTab);

        // Choosing the current tab again does nothing and just unlocks. For the event tab the
        // event ID must also match, because several event banners share that one category; for
        // example, going from event "A" to event "B" still rebuilds the list.
        if (CurrentTabCategory == _newTab)
        {
            if(CurrentTabCategory != eDailyMission_TabCategory.EVENT_MISSION)
            {
                ModeChange(MODE.CLICK_INIT);
                return;
            }
            else if(m_EventAchievementControlId.Equals(eventMissionId))
            {
                ModeChange(MODE.CLICK_INIT);
                return;
            }
        }

        // State is updated before the slide starts, because Do_DAILY_MISSION_CHANGE_TAB_LOOP
        // builds the new list from CurrentTabCategory and m_EventAchievementControlId.
        CurrentTabCategory = _newTab;
        m_EventAchievementControlId = eventMissionId;

        m_DailyMissionPageUICtrl.SetTabCurrency(CurrentTabCategory);
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

        // デイリーミッションタブ、かつデイリーミッション更新確認
        if (_newTab == eDailyMission_TabCategory.DAILY_MISSION)
        {
            // When the daily missions have passed their time limit by server time, the list is
            // fetched again through the timeover path instead of showing outdated entries.
            if (TimeUtil.GetNowDateTimeForSv() > m_DailyMissionPageUICtrl.GetDailyMissionTimeLimit())
            {
                ModeChange(MODE.DAILY_MISSION_TIMEOVER_CLOSE_INIT);
                return;
            }
        }

        // Normal case: slide the list out to the right, rebuild it for the new tab and slide it
        // back in.
        ModeChange(MODE.DAILY_MISSION_CHANGE_TAB_INIT);
    }

    /// <summary>
    /// Close callback of the single-reward dialog. It marks the received entry on the client
    /// without fetching the list again, closes the dialog and refreshes the row. It is ignored
    /// while input is locked, so the dialog must be opened through a path that ends in CLICK_INIT.
    /// </summary>
    private void _updateContents()
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_BaseDebug.Log("_UpdateContents");

        // The daily mission is marked RECEIVED with the current Unix time as its receive time, and
        // IsNeedUpdate makes ForceUpdateContent redraw it.
        if (CurrentTabCategory == eDailyMission_TabCategory.DAILY_MISSION)
        {
            SelectedMissionContent.IsNeedUpdate = true;
            SelectedMissionContent.ThisMissionVO.UpdateReceiveDt(TimeUtil.GetNowUnixTimeStamp());
            SelectedMissionContent.ThisMissionVO.clear_state = eDailyMissionContentClearState.RECEIVED;
            SVO.dailyMission_reward = null;
        }

        // For achievements, the receive time and RequestReceivedAchievementId let
        // UpdateAchievementList find the entry just received. Receive-all clears that ID to an
        // empty string instead.
        if (
            (CurrentTabCategory == eDailyMission_TabCategory.ACHIEVEMENT)
            || (CurrentTabCategory == eDailyMission_TabCategory.EVENT_MISSION)
        )
        {
            SelectedMissionContent.ThisAchievementVO.UpdateIncentiveReceiveDt(TimeUtil.GetNowUnixTimeStamp());
            SVO.achievement_reward = null;
            // 全て獲得処理と分けた為の判定
            m_DailyMissionPageUICtrl.RequestReceivedAchievementId = SelectedMissionContent.ThisAchievementVO.achievement_id;
        }

        // SetClearedDisplay runs after the local state has changed so that it reflects the newly
        // received entry.
        m_DailyMissionRewardDialogCtrl.CloseRq();
        m_DailyMissionPageUICtrl.SetClearedDisplay();
        ModeChange(MODE.DAILY_MISSION_CONTENT_UPDATE_INIT);
    }

    /// <summary>
    /// Row tap. The row is stored in SelectedMissionContent before dispatch, because the receive
    /// API steps read it later.
    /// </summary>
    public void OnContentClickCallback(cDailyMissionContentCtrl _dailyMissionContent)
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_BaseDebug.Log("OnContentClickCallback");
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        SelectedMissionContent = _dailyMissionContent;
        // The two tests are disjoint, so each tap reaches at most one handler; the lock stays set
        // until the chosen path reaches CLICK_INIT or CLICK_LOOP clears it.
        if (CurrentTabCategory == eDailyMission_TabCategory.DAILY_MISSION)
        {
            _dailyMissionClickCallback(_dailyMissionContent);
        }
        if (
            (CurrentTabCategory == eDailyMission_TabCategory.ACHIEVEMENT)
            || (CurrentTabCategory == eDailyMission_TabCategory.EVENT_MISSION)
        )
        {
            _achievementClickCallback(_dailyMissionContent);
        }
    }

    /// <summary>
    /// Receive-all button. The daily tab uses the daily mission API; achievement and event tabs
    /// both use the achievement API.
    /// </summary>
    private void OnReceiveAllMissionButtonClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_BaseDebug.Log("OnReceiveAllMissionButtonClickCallback");
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        if (CurrentTabCategory == eDailyMission_TabCategory.DAILY_MISSION)
        {
            ModeChange(MODE.DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_INIT);
        }
        else
        {
            ModeChange(MODE.ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_INIT);
        }
    }


    /// <summary>
    /// Maps the row's clear state to an action: an unattained mission jumps to the screen where it
    /// can be done, an attained one claims its reward, and a received one does nothing (CLICK_LOOP
    /// then releases the lock).
    /// </summary>
    private void _dailyMissionClickCallback(cDailyMissionContentCtrl _missionContent)
    {
        m_BaseDebug.Log("_dailyMissionClickCallback");
        // Any clear state not listed here is also ignored.
        switch (_missionContent.ThisMissionVO.clear_state)
        {
            case eDailyMissionContentClearState.NOATTAIN:
                _onReceiveButtonClickCallback_NOATTAIN(_missionContent);
                break;
            case eDailyMissionContentClearState.ATTAINED:
                ModeChange(MODE.DAILY_MISSION_RECEIVE_REWARD_API_INIT);
                break;
            case eDailyMissionContentClearState.RECEIVED:
                break;
        }
    }

    /// <summary>
    /// Achievement rows use timestamps rather than a state enum: achievement_dt 0 means not
    /// achieved yet, and incentive_receive_dt 0 means achieved but not claimed.
    /// </summary>
    private void _achievementClickCallback(cDailyMissionContentCtrl _missionContent)
    {
        m_BaseDebug.Log("_achievementClickCallback");
        // Taps on unachieved rows are ignored; CLICK_LOOP releases the lock on the next frame.
        if (_missionContent.ThisAchievementVO.achievement_dt == 0)
        {
            return;
        }
        // Only an achieved and unclaimed row starts the achievement receive API.
        if (_missionContent.ThisAchievementVO.incentive_receive_dt == 0)
        {
            ModeChange(MODE.ACHIEVEMENT_RECEIVE_REWARD_API_INIT);
        }
        // NOT_RECEIVED以外が見つかることはない：処理せず
    }

    /// <summary>
    /// Info button: fills the reward info dialog from the daily mission or the achievement data,
    /// depending on the tab, and opens it through SHOW_REWARD_INFO_DIALOG_INIT.
    /// </summary>
    public void OnContentInfoClickCallback(cDailyMissionContentCtrl _dailyMissionContent)
    {
        if (m_ClickLock)
        {
            return;
        }
        SetClickLock(true);
        m_BaseDebug.Log("OnContentInfoClickCallback");
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_TAB_TAP);
        if (CurrentTabCategory == eDailyMission_TabCategory.DAILY_MISSION)
        {
            m_DailyMissionRewardInfoDialogCtrl.SetDailyMissionData(_dailyMissionContent.ThisMissionVO);
        }
        else
        {
            m_DailyMissionRewardInfoDialogCtrl.SetAchievementData(_dailyMissionContent.ThisAchievementVO);
        }
        ModeChange(MODE.SHOW_REWARD_INFO_DIALOG_INIT);
    }

    private void _onRewardInfoDialogCloseButtonClickCallback()
    {
        m_DailyMissionRewardInfoDialogCtrl.CloseRq();
    }


    /// <summary>
    /// Chooses the go-to handler from the daily mission type; a type with no case leaves the mode
    /// unchanged, so input is freed on the next CLICK_LOOP frame.
    /// </summary>
    private void _onReceiveButtonClickCallback_NOATTAIN(cDailyMissionContentCtrl _dailyMission)
    {
        m_BaseDebug.Log("_onReceiveButtonClickCallback_NOATTAIN " + _dailyMission.ThisMissionVO.DailyMissionType);
        switch (_dailyMission.ThisMissionVO.DailyMissionType)
        {
            case eDailyMissionType.MAIN_QUEST:
                OnMissionType_MAIN_Callback();
                break;
            case eDailyMissionType.ACC_LEVEL_UP:
                OnMissionType_PWUP_Callback();
                break;
            case eDailyMissionType.REQUEST:
                OnMissionType_SLV_Callback();
                break;
            case eDailyMissionType.GIFTING:
                OnMissionType_GFT_Callback();
                break;
            case eDailyMissionType.FREE_GACHA:
                OnMissionType_FGCH_Callback();
                break;
        }
    }

    #region モードチェンジ

    /// <summary>
    /// Takes the next character from the new-character queue and shows its entry dialog.
    /// DO_ACHIEVEMENT_RESULT and the close loop call this only when the list is not empty, because
    /// it reads index 0 without a check.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_INIT() // 新規/覚醒巫剣取得参戦ダイアログ準備
    {
        m_BaseDebug.Log("新規/覚醒巫剣取得参戦ダイアログ");
        SetClickLock(true);

        // Taking the head off the queue here lets DO_REWARD_NEW_CHARA_ENTRY_CLOSE_INIT and
        // CLOSE_LOOP use the remaining count to decide whether another dialog follows.
        m_ShowCharaRewardVO = m_NewCharaList[0];
        m_NewCharaList.RemoveAt(0);

        // The loading indicator stays open until DO_REWARD_NEW_CHARA_ENTRY_SETUP_LOOP sees the
        // dialog ready.
        SA.m_APILoadingCtrl.OpenRq();

        // ダイアログの準備
        if (m_NewCharaEntryDialogCtrl == null)
        {
            // The dialog prefab is loaded only once per screen; later characters reuse the same
            // controller and go straight to setup.
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_INIT);
        }
        else
        {
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_SETUP_INIT);
        }
    }

    /// <summary>
    /// Loads the dialog prefab and creates it under the page UI; the LOAD_LOOP step polls until the
    /// callback has set m_NewCharaEntryDialogCtrl.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_INIT() // 新規/覚醒巫剣取得参戦ダイアログ読み込みの初期化
    {
        ResourceUtil.LoadUIPrefab("CommonUI/NewCharaEntryDialogPrefab", delegate (GameObject obj) {
            m_NewCharaEntryDialogCtrl = PrefabHolder.InstantiatePrefabTo<NewCharaEntryDialogCtrl>(obj, m_DailyMissionPageUICtrl.transform);
            return;
        });
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_LOOP);
    }

    /// <summary>
    /// Waits for the asynchronous prefab load to set the controller.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_LOOP() // 新規/覚醒巫剣取得参戦ダイアログ読み込みのループ
    {
        if (m_NewCharaEntryDialogCtrl == null)
        {
            return;
        }
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_SETUP_INIT);
    }

    /// <summary>
    /// Sets up the dialog for m_ShowCharaRewardVO. The completion flag is reset before Setup so
    /// that the SETUP_LOOP step waits for this setup and not an earlier one.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_SETUP_INIT() // 新規/覚醒巫剣取得参戦ダイアログ初期設定
    {
        m_IsNewCharaEntryDialogSetupComplete = false;
        // The dialog button is ignored while input is locked; otherwise it starts closing the
        // dialog.
        m_NewCharaEntryDialogCtrl.SetButtonCallBack(delegate () {
            if (m_ClickLock)
            {
                return;
            }
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_CLOSE_INIT);
        });

        chara_mast_VO charaMastVo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_ShowCharaRewardVO.chara_id);
        // The character master's get_type picks the dialog variant: a value equal to
        // CharaGetType.AWAKE shows the AWAKE entry, and any other value shows NEW.
        NewCharaEntryDialogCtrl.EntryType entryType = (charaMastVo.get_type == (int)CharaGetType.AWAKE) ? NewCharaEntryDialogCtrl.EntryType.AWAKE : NewCharaEntryDialogCtrl.EntryType.NEW;

        // An awakened character becomes the reward shown in the final reward dialog, and the flag
        // changes the receive-all message and the final dialog's close path.
        if(entryType == NewCharaEntryDialogCtrl.EntryType.AWAKE)
        {
            m_IsRewardAwakeChara = true;
            m_ShowRewardBase = m_ShowCharaRewardVO;
        }

        // Setup finishes asynchronously; its callback sets the flag that
        // DO_REWARD_NEW_CHARA_ENTRY_SETUP_LOOP waits for.
        m_NewCharaEntryDialogCtrl.Setup(charaMastVo, entryType, delegate () {
            m_IsNewCharaEntryDialogSetupComplete = true;
        });
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_SETUP_LOOP);
    }

    /// <summary>
    /// Waits for three things: the special character load, the Setup callback and the sound
    /// manager's loading. Only then does it close the loading indicator and check for help image
    /// errors.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_SETUP_LOOP() // 新規/覚醒巫剣取得参戦ダイアログ初期設定
    {
        if (m_NewCharaEntryDialogCtrl.IsSpecialCharacterLoadComplete() == false)
        {
            return;
        }
        if (!m_IsNewCharaEntryDialogSetupComplete)
        {
            return;
        }
        if (SA.m_SoundManagerCtrl.m_IsLoading)
        {
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
    }

    /// <summary>
    /// Re-locks input, because the help error dialog path passes through CLICK_INIT and its
    /// callback may come back here. The entry dialog opens once no error URLs are left.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK() // ヘルプダイアログのエラー処理リストチェック
    {
        SetClickLock(true);
        if (m_NewCharaEntryDialogCtrl.GetErrorUrlList().Count > 0)
        {
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN);
        }
        else
        {
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_OPEN_INIT);
        }
    }

    /// <summary>
    /// Takes one failed URL from the dialog's list for each error dialog, so the check and open
    /// steps repeat once per URL; two failed URLs mean two error dialogs before the entry dialog
    /// opens.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN() // ヘルプダイアログのエラー処理オープン
    {
        List<string> urlList = m_NewCharaEntryDialogCtrl.GetErrorUrlList();
        string url = urlList[0];
        urlList.RemoveAt(0);

        // Dismissing the error dialog returns to the list check, which shows the next URL or opens
        // the entry dialog.
        SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() => {
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
        }, url);
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP);
    }

    /// <summary>
    /// Switches to CLICK_INIT straight away, so the machine idles in CLICK_LOOP while the error
    /// dialog is open; the dialog callback then moves it to the list check.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP() // ヘルプダイアログのエラー処理実行
    {
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// Requests the entry dialog's opening; the OPEN_LOOP step waits until IsOpen reports true and
    /// then unlocks input for the dialog button.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_OPEN_INIT() // 新規/覚醒巫剣取得参戦ダイアログオープン
    {
        m_NewCharaEntryDialogCtrl.OpenRq();
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_OPEN_LOOP);
    }

    private void DO_REWARD_NEW_CHARA_ENTRY_OPEN_LOOP() // 新規/覚醒巫剣取得参戦ダイアログオープン
    {
        if (m_NewCharaEntryDialogCtrl.IsOpen() == false)
        {
            return;
        }
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// CloseRq gets true while more new characters are queued and false for the last one.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_CLOSE_INIT() // 新規/覚醒巫剣取得参戦ダイアログクローズ
    {
        SetClickLock(true);
        // Because DO_REWARD_NEW_CHARA_ENTRY_INIT removed the shown character, this count holds
        // only the characters still waiting.
        if (m_NewCharaList.Count > 0)
        {
            m_NewCharaEntryDialogCtrl.CloseRq(true);
        }
        else
        {
            m_NewCharaEntryDialogCtrl.CloseRq(false);
        }
        ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_CLOSE_LOOP);
    }

    /// <summary>
    /// After the dialog has closed, shows the next queued character, or goes back to
    /// DO_ACHIEVEMENT_RESULT, which goes on with limit-break and soul characters.
    /// </summary>
    private void DO_REWARD_NEW_CHARA_ENTRY_CLOSE_LOOP() // 新規/覚醒巫剣取得参戦ダイアログクローズ
    {
        if (m_NewCharaEntryDialogCtrl.IsClose() == false)
        {
            return;
        }
        if (m_NewCharaList.Count > 0)
        {
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_INIT);
        }
        else
        {
            ModeChange(MODE.ACHIEVEMENT_RESULT);
        }
    }

    /// <summary>
    /// Limit-break version of the new-character dialog flow: takes the head of m_RankUpCharaList,
    /// loads the prefab only the first time, sets it up with the reward itself, opens it, waits for
    /// the button, and repeats until the queue is empty.
    /// </summary>
    private void DO_REWARD_CHARA_RANK_UP_INIT() // 限凸巫剣ダイアログ準備
    {
        m_BaseDebug.Log("限凸巫剣ダイアログ");
        SetClickLock(true);

        // The caller guarantees the list is not empty; index 0 is read without a check.
        m_ShowCharaRewardVO = m_RankUpCharaList[0];
        m_RankUpCharaList.RemoveAt(0);


        SA.m_APILoadingCtrl.OpenRq();
        if (m_CharaRankUpDialogCtrl == null)
        {
            ModeChange(MODE.REWARD_CHARA_RANK_UP_DIALOG_LOAD_INIT);
        }
        else
        {
            ModeChange(MODE.REWARD_CHARA_RANK_UP_SETUP_INIT);
        }
    }

    /// <summary>
    /// Same lazy prefab load as the entry dialog, using the limit-break dialog prefab.
    /// </summary>
    private void DO_REWARD_CHARA_RANK_UP_DIALOG_LOAD_INIT() // 限凸巫剣ダイアログ準備
    {
        ResourceUtil.LoadUIPrefab("CommonUI/CharaRankUpDialogPrefab", delegate (GameObject obj) {
            m_CharaRankUpDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaRankUpDialogCtrl>(obj, m_DailyMissionPageUICtrl.transform);
            return;
        });
        ModeChange(MODE.REWARD_CHARA_RANK_UP_DIALOG_LOAD_LOOP);
    }

    private void DO_REWARD_CHARA_RANK_UP_DIALOG_LOAD_LOOP() // 限凸巫剣ダイアログ準備
    {
        if (m_CharaRankUpDialogCtrl == null)
        {
            return;
        }
        ModeChange(MODE.REWARD_CHARA_RANK_UP_SETUP_INIT);
    }

    /// <summary>
    /// Resets the setup flag, sets the guarded close button and passes the reward to Setup, whose
    /// callback sets the flag.
    /// </summary>
    private void DO_REWARD_CHARA_RANK_UP_SETUP_INIT() // 限凸巫剣ダイアログ初期設定
    {
        m_IsCharaRankUpDialogSetupComplete = false;
        m_CharaRankUpDialogCtrl.SetButtonCallBack(delegate () {
            if (m_ClickLock)
            {
                return;
            }
            ModeChange(MODE.REWARD_CHARA_RANK_UP_CLOSE_INIT);
        });
        m_CharaRankUpDialogCtrl.Setup(m_ShowCharaRewardVO, delegate () {
            m_IsCharaRankUpDialogSetupComplete = true;
        });
        ModeChange(MODE.REWARD_CHARA_RANK_UP_SETUP_LOOP);
    }

    /// <summary>
    /// Unlike the entry dialog, this waits only for the Setup callback before closing the loading
    /// indicator.
    /// </summary>
    private void DO_REWARD_CHARA_RANK_UP_SETUP_LOOP() // 限凸巫剣ダイアログ初期設定
    {
        if (!m_IsCharaRankUpDialogSetupComplete)
        {
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        ModeChange(MODE.REWARD_CHARA_RANK_UP_OPEN_INIT);
    }

    private void DO_REWARD_CHARA_RANK_UP_OPEN_INIT() // 限凸巫剣ダイアログオープン
    {
        m_CharaRankUpDialogCtrl.OpenRq();
        ModeChange(MODE.REWARD_CHARA_RANK_UP_OPEN_LOOP);
    }

    private void DO_REWARD_CHARA_RANK_UP_OPEN_LOOP() // 限凸巫剣ダイアログオープン
    {
        if (m_CharaRankUpDialogCtrl.IsOpen() == false)
        {
            return;
        }
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// CloseRq gets true while more limit-break characters are queued.
    /// </summary>
    private void DO_REWARD_CHARA_RANK_UP_CLOSE_INIT() // 限凸巫剣ダイアログクローズ
    {
        SetClickLock(true);
        if (m_RankUpCharaList.Count > 0)
        {
            m_CharaRankUpDialogCtrl.CloseRq(true);
        }
        else
        {
            m_CharaRankUpDialogCtrl.CloseRq(false);
        }
        ModeChange(MODE.REWARD_CHARA_RANK_UP_CLOSE_LOOP);
    }

    private void DO_REWARD_CHARA_RANK_UP_CLOSE_LOOP() // 限凸巫剣ダイアログクローズ
    {
        if (m_CharaRankUpDialogCtrl.IsClose() == false)
        {
            return;
        }
        if (m_RankUpCharaList.Count > 0)
        {
            ModeChange(MODE.REWARD_CHARA_RANK_UP_INIT);
        }
        else
        {
            ModeChange(MODE.ACHIEVEMENT_RESULT);
        }
    }

    /// <summary>
    /// Soul version of the dialog flow. Unlike the other two, one soul dialog stays open across
    /// several queued characters and only its items are updated between them.
    /// </summary>
    private void DO_REWARD_CHARA_SOUL_INIT() // 巫魂ダイアログ準備
    {
        m_BaseDebug.Log("巫魂ダイアログ");
        SetClickLock(true);

        // The caller guarantees the list is not empty; index 0 is read without a check.
        m_ShowCharaRewardVO = m_SoulCharaList[0];
        m_SoulCharaList.RemoveAt(0);

        SA.m_APILoadingCtrl.OpenRq();
        if (m_CharaSoulDialogCtrl == null)
        {
            ModeChange(MODE.REWARD_CHARA_SOUL_DIALOG_LOAD_INIT);
        }
        else
        {
            ModeChange(MODE.REWARD_CHARA_SOUL_SETUP_INIT);
        }
    }

    private void DO_REWARD_CHARA_SOUL_DIALOG_LOAD_INIT() // 巫魂ダイアログ準備
    {
        ResourceUtil.LoadUIPrefab("CommonUI/CharaSoulDialogPrefab", delegate (GameObject obj) {
            m_CharaSoulDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaSoulDialogCtrl>(obj, m_DailyMissionPageUICtrl.transform);
            return;
        });
        ModeChange(MODE.REWARD_CHARA_SOUL_DIALOG_LOAD_LOOP);
    }

    private void DO_REWARD_CHARA_SOUL_DIALOG_LOAD_LOOP() // 巫魂ダイアログ準備
    {
        if (m_CharaSoulDialogCtrl == null)
        {
            return;
        }
        ModeChange(MODE.REWARD_CHARA_SOUL_SETUP_INIT);
    }

    /// <summary>
    /// Resets the setup flag, sets the guarded close button and sets up the dialog for the next
    /// soul reward.
    /// </summary>
    private void DO_REWARD_CHARA_SOUL_SETUP_INIT() // 巫魂ダイアログ初期設定
    {
        m_IsCharaSoulDialogSetupComplete = false;
        m_CharaSoulDialogCtrl.SetButtonCallBack(delegate () {
            if (m_ClickLock)
            {
                return;
            }
            ModeChange(MODE.REWARD_CHARA_SOUL_CLOSE_INIT);
        });
        m_CharaSoulDialogCtrl.Setup(m_ShowCharaRewardVO, delegate () {
            m_IsCharaSoulDialogSetupComplete = true;
        });
        ModeChange(MODE.REWARD_CHARA_SOUL_SETUP_LOOP);
    }

    /// <summary>
    /// After setup, a dialog that is already open (or reports IsUpdateItem) goes straight to the
    /// item update instead of being opened again.
    /// </summary>
    private void DO_REWARD_CHARA_SOUL_SETUP_LOOP() // 巫魂ダイアログ初期設定
    {
        if (!m_IsCharaSoulDialogSetupComplete)
        {
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        // While queued soul rewards are shown one after another, the dialog stays open, so this
        // branch is the one taken from the second character on.
        if ((m_CharaSoulDialogCtrl.IsOpen()) || (m_CharaSoulDialogCtrl.IsUpdateItem()))
        {
            ModeChange(MODE.REWARD_CHARA_SOUL_UPDATE_ITEM_INIT);
        }
        else
        {
            ModeChange(MODE.REWARD_CHARA_SOUL_OPEN_INIT);
        }
    }

    private void DO_REWARD_CHARA_SOUL_OPEN_INIT() // 巫魂ダイアログオープン
    {
        m_CharaSoulDialogCtrl.OpenRq();
        ModeChange(MODE.REWARD_CHARA_SOUL_OPEN_LOOP);
    }

    private void DO_REWARD_CHARA_SOUL_OPEN_LOOP() // 巫魂ダイアログオープン
    {
        if (m_CharaSoulDialogCtrl.IsOpen() == false)
        {
            return;
        }
        ModeChange(MODE.REWARD_CHARA_SOUL_UPDATE_ITEM_INIT);
    }

    /// <summary>
    /// Requests the item refresh; the UPDATE_ITEM_LOOP step waits for IsUpdateItem and then unlocks
    /// input for the button.
    /// </summary>
    private void DO_REWARD_CHARA_SOUL_UPDATE_ITEM_INIT() // 巫魂アイテム更新
    {
        m_CharaSoulDialogCtrl.RequestUpdate();
        ModeChange(MODE.REWARD_CHARA_SOUL_UPDATE_ITEM_LOOP);
    }

    private void DO_REWARD_CHARA_SOUL_UPDATE_ITEM_LOOP() // 巫魂アイテム更新
    {
        if (m_CharaSoulDialogCtrl.IsUpdateItem() == false)
        {
            return;
        }
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// While more soul characters are queued, the dialog is not closed: the flow goes back to
    /// REWARD_CHARA_SOUL_INIT, which refills the open dialog. Only the last one closes it.
    /// </summary>
    private void DO_REWARD_CHARA_SOUL_CLOSE_INIT() // 巫魂ダイアログクローズ
    {
        SetClickLock(true);
        if (m_SoulCharaList.Count > 0)
        {
            ModeChange(MODE.REWARD_CHARA_SOUL_INIT);
        }
        else
        {
            m_CharaSoulDialogCtrl.CloseRq();
            ModeChange(MODE.REWARD_CHARA_SOUL_CLOSE_LOOP);
        }
    }

    /// <summary>
    /// After the last soul dialog has closed, DO_ACHIEVEMENT_RESULT finds every character queue
    /// empty and shows the final reward.
    /// </summary>
    private void DO_REWARD_CHARA_SOUL_CLOSE_LOOP() // 巫魂ダイアログクローズ
    {
        if (m_CharaSoulDialogCtrl.IsClose() == false)
        {
            return;
        }
        ModeChange(MODE.ACHIEVEMENT_RESULT);
    }

    /// <summary>
    /// The only way the mode changes. The new mode takes effect on the next Update, so every
    /// ModeChange call advances the flow by at most one handler per frame. The mode name is also
    /// passed to the SQ manager when one exists.
    /// </summary>
    public void ModeChange(MODE _newMode)
    {
        m_CurrentMode = _newMode;
        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(m_CurrentMode.ToString());
        }
    }

    /// <summary>
    /// Sets where the daily mission list fetch goes after it succeeds.
    /// </summary>
    public void AfterModeChange(MODE _mode)
    {
        m_AfterMode = _mode;
    }

    /// <summary>
    /// Sets where Do_CLOSE_LOOP goes once the UI is destroyed.
    /// </summary>
    public void AfterCloseModeChange(MODE _mode)
    {
        m_AfterCloseMode = _mode;
    }

    /// <summary>
    /// Step between the receive-all message dialog and the award dialogs: it returns while IsClose
    /// reports true and otherwise goes on to REWARD_AWARD_DIALOG_INIT.
    /// </summary>
    private void DO_REWARD_ALL_RECEIVE_TO_AWARD_DIALOG_LOOP()
    {
        if (SA.m_CommonDialogCtrl.IsClose())
        {
            return;
        }
        ModeChange(MODE.REWARD_AWARD_DIALOG_INIT);
    }

    /// <summary>
    /// Shows the next award from m_AwardList. While more remain, the button closes this dialog and
    /// comes back here; for the last one it uses m_AwardDialogCallBack. For example, three awards
    /// give two close-and-repeat dialogs, and the third runs the stored callback.
    /// </summary>
    private void DO_REWARD_AWARD_DIALOG_INIT()
    {
        m_DailyMissionRewardDialogCtrl.SetMissionRewardAward(m_AwardList[0]);
        m_AwardList.RemoveAt(0);

        // The count is checked after RemoveAt, so it counts only the awards still to show.
        if (m_AwardList.Count > 0)
        {
            m_DailyMissionRewardDialogCtrl.Init(null, delegate ()
            {
                if (m_ClickLock)
                {
                    return;
                }
                SetClickLock(true);
                ModeChange(MODE.REWARD_AWARD_DIALOG_CLOSE_INIT);
            }
            , true);
        }
        else
        {
            // For the last award the caller's callback decides what follows: _updateContents after
            // a single achievement, or the list fade-out after receive-all.
            m_DailyMissionRewardDialogCtrl.Init(null, m_AwardDialogCallBack, true);
        }
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// Requests closing of the shared reward dialog before the next award is loaded into it.
    /// </summary>
    private void DO_REWARD_AWARD_DIALOG_CLOSE_INIT()
    {
        m_DailyMissionRewardDialogCtrl.CloseRq();
        ModeChange(MODE.REWARD_AWARD_DIALOG_CLOSE_LOOP);
    }

    /// <summary>
    /// Returns while IsClose reports true; otherwise it loops to REWARD_AWARD_DIALOG_INIT for the
    /// next award.
    /// </summary>
    private void DO_REWARD_AWARD_DIALOG_CLOSE_LOOP()
    {
        if (m_DailyMissionRewardDialogCtrl.IsClose())
        {
            return;
        }
        ModeChange(MODE.REWARD_AWARD_DIALOG_INIT);
    }

    /// <summary>
    /// Runs one handler per frame for the current mode. Some short steps are written inline in the
    /// switch, and modes that wait for a dialog or coroutine have no handler.
    /// </summary>
    private void Update()
    {
        switch (m_CurrentMode)
        {
            // Do_START has already changed the mode, so the back key setup below runs once. Unless
            // this scene was loaded additively, earlier back key callbacks are cleared before the
            // return handler is pushed.
            case MODE.START: // スタート開始判定ループ
                Do_START();
                if (!SVO.m_IsSceneAdditive)
                {
                    SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
                }
                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonClickCallback);
                break;
            case MODE.DAILY_MISSION_LIST_API_INIT: // デイリーミッションリスト取得初期化
                Do_DAILY_MISSION_LIST_API_INIT();
                break;
            case MODE.DAILY_MISSION_LIST_API_LOOP: // デイリーミッションリスト取得実行ループ
                Do_DAILY_MISSION_LIST_API_LOOP();
                break;
            case MODE.DAILY_MISSION_RECEIVE_REWARD_API_INIT: // デイリーミッション報酬受け取り初期化
                Do_DAILY_MISSION_RECEIVE_REWARD_API_INIT();
                break;
            case MODE.DAILY_MISSION_RECEIVE_REWARD_API_LOOP: // デイリーミッション報酬受け取りループ
                Do_DAILY_MISSION_RECEIVE_REWARD_API_LOOP();
                break;
            case MODE.ACHIEVEMENT_LIST_API_INIT: // 実績リスト取得初期化
                Do_ACHIEVEMENT_LIST_API_INIT();
                break;
            case MODE.ACHIEVEMENT_LIST_API_LOOP: // 実績リスト取得実行ループ
                Do_ACHIEVEMENT_LIST_API_LOOP();
                break;
            case MODE.EVENT_ACHIEVEMENT_LIST_API_INIT: // イベント実績リスト取得初期化
                Do_EVENT_ACHIEVEMENT_LIST_API_INIT();
                break;
            case MODE.EVENT_ACHIEVEMENT_LIST_API_LOOP: // イベント実績リスト取得実行ループ
                Do_EVENT_ACHIEVEMENT_LIST_API_LOOP();
                break;
            case MODE.ACHIEVEMENT_RECEIVE_REWARD_API_INIT: // 実績報酬受け取り初期化
                Do_ACHIEVEMENT_RECEIVE_REWARD_API_INIT();
                break;
            case MODE.ACHIEVEMENT_RECEIVE_REWARD_API_LOOP: // 実績報酬受け取りループ
                Do_ACHIEVEMENT_RECEIVE_REWARD_API_LOOP();
                break;
            case MODE.ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_INIT: // 実績リスト報酬受け取りアニメーション初期化
                Do_ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_INIT();
                break;
            case MODE.ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_LOOP: // 実績リスト報酬受け取りアニメーションループ
                Do_ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_LOOP();
                break;
            case MODE.DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_INIT: // デイリーミッションリスト全報酬受け取り初期化
                Do_DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_INIT();
                break;
            case MODE.DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_LOOP: // デイリーミッションリスト全報酬受け取りループ
                Do_DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_LOOP();
                break;
            case MODE.ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_INIT: // 実績リスト全報酬受け取り初期化
                Do_ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_INIT();
                break;
            case MODE.ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_LOOP: // 実績リスト全報酬受け取りループ
                Do_ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_LOOP();
                break;
            case MODE.SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT: // ミッション全て受け取りダイアログ表示初期化
                Do_SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT();
                break;
            // Waiting for the OK button of the receive-all message dialog; its callback chooses
            // the next mode.
            case MODE.SHOW_ALL_RECEIVE_REWARD_DIALOG_LOOP: // ミッション全て受け取りダイアログ表示ループ

                break;
            case MODE.LIST_FADE_OUT_INIT: // リスト画面をフェードアウトする初期化
                Do_LIST_FADE_OUT_INIT();
                break;
            case MODE.LIST_FADE_OUT_LOOP: // リスト画面をフェードアウトするループ
                Do_LIST_FADE_OUT_LOOP();
                break;
            case MODE.LIST_FADE_IN_INIT: // リスト画面をフェードインする初期化
                Do_LIST_FADE_IN_INIT();
                break;
            case MODE.LIST_FADE_IN_LOOP: // リスト画面をフェードインするループ
                Do_LIST_FADE_IN_LOOP();
                break;
            case MODE.SHOW_REWARD_INFO_DIALOG_INIT: // 報酬情報ダイアログ表示初期化
                Do_SHOW_REWARD_INFO_DIALOG_INIT();
                break;
            case MODE.SHOW_REWARD_INFO_DIALOG_LOOP: // 報酬情報ダイアログ表示ループ

                break;
            case MODE.COMMON_UI_INIT: // コモンUIセットアップ
                Do_COMMON_UI_INIT();
                break;
            case MODE.COMMON_UI_LOOP: // コモンUIループ
                Do_COMMON_UI_LOOP();
                break;
            case MODE.BANNER_LOAD_INIT: // バナー読み込み初期化
                Do_BANNER_LOAD_INIT();
                break;
            case MODE.BANNER_LOAD_LOOP: // バナー読み込みループ
                Do_BANNER_LOAD_LOOP();
                break;
            case MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK: // バナー読み込みのエラー処理リストチェック
                Do_BANNER_LOAD_ERROR_DIALOG_LISTCHECK();
                break;
            case MODE.BANNER_LOAD_ERROR_DIALOG_OPEN: // バナー読み込みのエラー処理オープン
                Do_BANNER_LOAD_ERROR_DIALOG_OPEN();
                break;
            case MODE.BANNER_LOAD_ERROR_DIALOG_LOOP: // バナー読み込みのエラー処理ループ
                Do_BANNER_LOAD_ERROR_DIALOG_LOOP();
                break;
            case MODE.CLICK_INIT: // クリック確定初期化
                Do_CLICK_INIT();
                break;
            // Idle state: clearing the lock every frame means a handler that locked input without
            // changing the mode is unlocked on the next frame.
            case MODE.CLICK_LOOP: // クリック確定ループ
                SetClickLock(false);
                break;
            case MODE.CLOSE_INIT: // 終了初期化
                Do_CLOSE_INIT();
                break;
            case MODE.CLOSE_LOOP: // 終了ループ
                Do_CLOSE_LOOP();
                break;
            // No handler; HandleError's dialog callback leaves this mode.
            case MODE.ERROR_DIALOG_WAIT: // エラーダイアログ待機ループ

                break;
            case MODE.BANNER_SCROLL_INIT: // バナーボタンスクロール初期化
                Do_BANNER_SCROLL_INIT();
                break;
            case MODE.BANNER_SCROLL_LOOP: // バナーボタンスクロールループ
                Do_BANNER_SCROLL_LOOP();
                break;
            case MODE.BANNER_DRAG_INIT: // バナードラッグ初期化
                Do_BANNER_DRAG_INIT();
                break;
            case MODE.BANNER_DRAG_LOOP: // バナードラッグループ
                Do_BANNER_DRAG_LOOP();
                break;
            case MODE.DAILY_MISSION_LIST_OPEN_INIT: // デイリーミッションスクロールオープン初期化
                Do_DAILY_MISSION_LIST_OPEN_INIT();
                break;
            case MODE.DAILY_MISSION_LIST_OPEN_LOOP: // デイリーミッションスクロールオープンループ
                Do_DAILY_MISSION_LIST_OPEN_LOOP();
                break;
            case MODE.DAILY_MISSION_CHANGE_TAB_INIT: // デイリーミッションタブ切り替え初期化
                Do_DAILY_MISSION_CHANGE_TAB_INIT();
                break;
            case MODE.DAILY_MISSION_CHANGE_TAB_LOOP: // デイリーミッションタブ切り替えループ
                Do_DAILY_MISSION_CHANGE_TAB_LOOP();
                break;
            case MODE.DAILY_MISSION_CONTENT_UPDATE_INIT: // デイリーミッションのコンテンツ更新初期化
                Do_DAILY_MISSION_CONTENT_UPDATE_INIT();
                break;
            case MODE.DAILY_MISSION_CONTENT_UPDATE_LOOP: // デイリーミッションのコンテンツ更新
                Do_DAILY_MISSION_CONTENT_UPDATE_LOOP();
                break;
            case MODE.TO_OTHER_SQ_INIT: // 他のSQへ行く初期化
                Do_TO_OTHER_SQ_INIT();
                break;
            case MODE.TO_OTHER_SQ_LOOP: // 他のSQへ行くループ
                Do_TO_OTHER_SQ_LOOP();
                break;
            // Timeover refresh, first step: slide the list out to the right before fetching the
            // daily missions again.
            case MODE.DAILY_MISSION_TIMEOVER_CLOSE_INIT: // デイリーミッション更新のため閉じる初期化
                m_BaseDebug.Log("DAILY_MISSION_TIMEOVER_CLOSE_INIT");
                m_CurrentTime = 0.0f;
                m_IsRightSlide = true;
                m_DailyMissionPageUICtrl.RightCloseReq();
                ModeChange(MODE.DAILY_MISSION_TIMEOVER_CLOSE_LOOP);
                break;
            // Advances the slide timer and waits until the right side has closed and the slide has
            // finished.
            case MODE.DAILY_MISSION_TIMEOVER_CLOSE_LOOP: // デイリーミッション更新のため閉じるループ
                m_DailyMissionPageUICtrl.SetTime(m_CurrentTime);
                m_CurrentTime += Time.smoothDeltaTime;
                if (m_DailyMissionPageUICtrl.IsRightSideClosed() == false)
                {
                    break;
                }
                if (m_DailyMissionPageUICtrl.IsCompleteSlide() == false)
                {
                    break;
                }
                // Reuses the normal list fetch, with m_AfterMode sending the result to
                // DAILY_MISSION_TIMEOVER_UPDATE instead of the startup chain. If that fetch fails,
                // HandleError retries it.
                AfterModeChange(MODE.DAILY_MISSION_TIMEOVER_UPDATE);
                ModeChange(MODE.DAILY_MISSION_LIST_API_INIT);

                break;
            // Rebuilds the daily list from the fresh data and slides it back in from the right;
            // DAILY_MISSION_LIST_OPEN_LOOP then unlocks input.
            case MODE.DAILY_MISSION_TIMEOVER_UPDATE: // デイリーミッション更新
                m_DailyMissionPageUICtrl.UpdateList(SVO.dailyMission_list);
                m_CurrentTime = 0.0f;
                m_DailyMissionPageUICtrl.RightOpenReq();
                ModeChange(MODE.DAILY_MISSION_LIST_OPEN_LOOP);
                break;
            case MODE.ACHIEVEMENT_RESULT: // 実績獲得処理
                DO_ACHIEVEMENT_RESULT();
                break;
            case MODE.REWARD_CHARA_STORY_OPEN_INIT: // 巫魂語オープン
                DO_REWARD_CHARA_STORY_OPEN_INIT();
                break;
            case MODE.REWARD_CHARA_STORY_OPEN_LOOP: // 巫魂語オープン
                DO_REWARD_CHARA_STORY_OPEN_LOOP();
                break;
            case MODE.REWARD_CHARA_STORY_ADV_START_INIT: // 巫魂語スタート
                DO_REWARD_CHARA_STORY_ADV_START_INIT();
                break;
            // No handler: the adventure load callback and CoroutineAdvIn move the flow on to
            // REWARD_CHARA_STORY_ADV_LOOP.
            case MODE.REWARD_CHARA_STORY_ADV_START_WAIT: // 巫魂語スタート
                break;
            case MODE.REWARD_CHARA_STORY_ADV_LOOP: // 巫魂語ループ
                DO_REWARD_CHARA_STORY_ADV_LOOP();
                break;
            case MODE.REWARD_CHARA_STORY_CLOSE_INIT: // 巫魂語クローズ
                DO_REWARD_CHARA_STORY_CLOSE_INIT();
                break;
            case MODE.REWARD_CHARA_STORY_CLOSE_LOOP: // 巫魂語クローズ
                DO_REWARD_CHARA_STORY_CLOSE_LOOP();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_INIT: // 新規/覚醒巫剣取得参戦ダイアログ準備
                DO_REWARD_NEW_CHARA_ENTRY_INIT();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_INIT: // 新規/覚醒巫剣取得参戦ダイアログ読み込みの初期化
                DO_REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_INIT();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_LOOP: // 新規/覚醒巫剣取得参戦ダイアログ読み込みのループ
                DO_REWARD_NEW_CHARA_ENTRY_DIALOG_LOAD_LOOP();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_SETUP_INIT: // 新規/覚醒巫剣取得参戦ダイアログ初期設定
                DO_REWARD_NEW_CHARA_ENTRY_SETUP_INIT();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_SETUP_LOOP: // 新規/覚醒巫剣取得参戦ダイアログ初期設定
                DO_REWARD_NEW_CHARA_ENTRY_SETUP_LOOP();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK: // ヘルプダイアログのエラー処理リストチェック
                DO_REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN: // ヘルプダイアログのエラー処理オープン
                DO_REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP: // ヘルプダイアログのエラー処理実行
                DO_REWARD_NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_OPEN_INIT: // 新規/覚醒巫剣取得参戦ダイアログオープン
                DO_REWARD_NEW_CHARA_ENTRY_OPEN_INIT();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_OPEN_LOOP: // 新規/覚醒巫剣取得参戦ダイアログオープン
                DO_REWARD_NEW_CHARA_ENTRY_OPEN_LOOP();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_CLOSE_INIT: // 新規/覚醒巫剣取得参戦ダイアログクローズ
                DO_REWARD_NEW_CHARA_ENTRY_CLOSE_INIT();
                break;
            case MODE.REWARD_NEW_CHARA_ENTRY_CLOSE_LOOP: // 新規/覚醒巫剣取得参戦ダイアログクローズ
                DO_REWARD_NEW_CHARA_ENTRY_CLOSE_LOOP();
                break;
            case MODE.REWARD_CHARA_RANK_UP_INIT: // 限凸巫剣ダイアログ準備
                DO_REWARD_CHARA_RANK_UP_INIT();
                break;
            case MODE.REWARD_CHARA_RANK_UP_DIALOG_LOAD_INIT: // 限凸巫剣ダイアログ準備
                DO_REWARD_CHARA_RANK_UP_DIALOG_LOAD_INIT();
                break;
            case MODE.REWARD_CHARA_RANK_UP_DIALOG_LOAD_LOOP: // 限凸巫剣ダイアログ準備
                DO_REWARD_CHARA_RANK_UP_DIALOG_LOAD_LOOP();
                break;
            case MODE.REWARD_CHARA_RANK_UP_SETUP_INIT: // 限凸巫剣ダイアログ初期設定
                DO_REWARD_CHARA_RANK_UP_SETUP_INIT();
                break;
            case MODE.REWARD_CHARA_RANK_UP_SETUP_LOOP: // 限凸巫剣ダイアログ初期設定
                DO_REWARD_CHARA_RANK_UP_SETUP_LOOP();
                break;
            case MODE.REWARD_CHARA_RANK_UP_OPEN_INIT: // 限凸巫剣ダイアログオープン
                DO_REWARD_CHARA_RANK_UP_OPEN_INIT();
                break;
            case MODE.REWARD_CHARA_RANK_UP_OPEN_LOOP: // 限凸巫剣ダイアログオープン
                DO_REWARD_CHARA_RANK_UP_OPEN_LOOP();
                break;
            case MODE.REWARD_CHARA_RANK_UP_CLOSE_INIT: // 限凸巫剣ダイアログクローズ
                DO_REWARD_CHARA_RANK_UP_CLOSE_INIT();
                break;
            case MODE.REWARD_CHARA_RANK_UP_CLOSE_LOOP: // 限凸巫剣ダイアログクローズ
                DO_REWARD_CHARA_RANK_UP_CLOSE_LOOP();
                break;
            case MODE.REWARD_CHARA_SOUL_INIT: // 巫魂ダイアログ準備
                DO_REWARD_CHARA_SOUL_INIT();
                break;
            case MODE.REWARD_CHARA_SOUL_DIALOG_LOAD_INIT: // 巫魂ダイアログ準備
                DO_REWARD_CHARA_SOUL_DIALOG_LOAD_INIT();
                break;
            case MODE.REWARD_CHARA_SOUL_DIALOG_LOAD_LOOP: // 巫魂ダイアログ準備
                DO_REWARD_CHARA_SOUL_DIALOG_LOAD_LOOP();
                break;
            case MODE.REWARD_CHARA_SOUL_SETUP_INIT: // 巫魂ダイアログ初期設定
                DO_REWARD_CHARA_SOUL_SETUP_INIT();
                break;
            case MODE.REWARD_CHARA_SOUL_SETUP_LOOP: // 巫魂ダイアログ初期設定
                DO_REWARD_CHARA_SOUL_SETUP_LOOP();
                break;
            case MODE.REWARD_CHARA_SOUL_OPEN_INIT: // 巫魂ダイアログオープン
                DO_REWARD_CHARA_SOUL_OPEN_INIT();
                break;
            case MODE.REWARD_CHARA_SOUL_OPEN_LOOP: // 巫魂ダイアログオープン
                DO_REWARD_CHARA_SOUL_OPEN_LOOP();
                break;
            case MODE.REWARD_CHARA_SOUL_UPDATE_ITEM_INIT: // 巫魂アイテム更新
                DO_REWARD_CHARA_SOUL_UPDATE_ITEM_INIT();
                break;
            case MODE.REWARD_CHARA_SOUL_UPDATE_ITEM_LOOP: // 巫魂アイテム更新
                DO_REWARD_CHARA_SOUL_UPDATE_ITEM_LOOP();
                break;
            case MODE.REWARD_CHARA_SOUL_CLOSE_INIT: // 巫魂ダイアログクローズ
                DO_REWARD_CHARA_SOUL_CLOSE_INIT();
                break;
            case MODE.REWARD_CHARA_SOUL_CLOSE_LOOP: // 巫魂ダイアログクローズ
                DO_REWARD_CHARA_SOUL_CLOSE_LOOP();
                break;
            case MODE.REWARD_ALL_RECEIVE_TO_AWARD_DIALOG_LOOP:
                DO_REWARD_ALL_RECEIVE_TO_AWARD_DIALOG_LOOP();
                break;
            case MODE.REWARD_AWARD_DIALOG_INIT:
                DO_REWARD_AWARD_DIALOG_INIT();
                break;
            case MODE.REWARD_AWARD_DIALOG_CLOSE_INIT:
                DO_REWARD_AWARD_DIALOG_CLOSE_INIT();
                break;
            case MODE.REWARD_AWARD_DIALOG_CLOSE_LOOP:
                DO_REWARD_AWARD_DIALOG_CLOSE_LOOP();
                break;
            case MODE.FINISH: // シーン終了

                break;
        }
    }

    /// <summary>
    /// Startup locks input and fetches the daily mission list; m_AfterMode chains the fetch on to
    /// the achievement list fetch.
    /// </summary>
    private void Do_START()
    {
        m_BaseDebug.Log("Do_START");
        SetClickLock(true);
        AfterModeChange(MODE.ACHIEVEMENT_LIST_API_INIT);
        ModeChange(MODE.DAILY_MISSION_LIST_API_INIT);
    }

    /// <summary>
    /// Starts the daily mission list request and records this mode as the recovery mode, so a
    /// failed fetch is retried after the error dialog.
    /// </summary>
    private void Do_DAILY_MISSION_LIST_API_INIT() // デイリーミッションリスト取得初期化
    {
        m_BaseDebug.Log("Do_DAILY_MISSION_LIST_API_INIT API");
        DailyMissionProxy.DailyMissionListCall();
        // The recovery mode is set after the call; this holds only because the result is polled in
        // the LOOP step on a later frame.
        m_ErrorRecoveryMode = MODE.DAILY_MISSION_LIST_API_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.DAILY_MISSION_LIST_API_LOOP);
    }

    /// <summary>
    /// Polls the request. GetStatusCode 1 is treated as failure and sent to HandleError; any other
    /// status goes on to m_AfterMode.
    /// </summary>
    private void Do_DAILY_MISSION_LIST_API_LOOP() // デイリーミッションリスト取得実行ループ
    {
        if (DailyMissionProxy.DailyMissionListProxy.m_callback_task_finish == false)
        {
            return;
        }
        // The loading indicator is closed on both paths, before the error dialog opens or the next
        // step runs.
        if (DailyMissionProxy.DailyMissionListProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(DailyMissionProxy.DailyMissionListProxy.GetErrorCode());
            return;
        }
        else
        {
            SA.m_APILoadingCtrl.CloseRq();
            // m_AfterMode decides whether this is part of startup or of a timeover refresh.
            ModeChange(m_AfterMode);
        }
    }

    /// <summary>
    /// Fetches the achievement list, and on success the event achievement list. Both record
    /// themselves as recovery modes, so each is retried on failure.
    /// </summary>
    private void Do_ACHIEVEMENT_LIST_API_INIT() // 実績リスト取得初期化
    {
        m_BaseDebug.Log("Do_ACHIEVEMENT_LIST_API_INIT API");
        AchievementProxy.AchievementListCall();
        m_ErrorRecoveryMode = MODE.ACHIEVEMENT_LIST_API_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.ACHIEVEMENT_LIST_API_LOOP);
    }

    private void Do_ACHIEVEMENT_LIST_API_LOOP() // 実績リスト取得実行ループ
    {
        if (AchievementProxy.AchievementListProxy.m_callback_task_finish == false)
        {
            return;
        }
        if (AchievementProxy.AchievementListProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(AchievementProxy.AchievementListProxy.GetErrorCode());
            return;
        }
        else
        {
            SA.m_APILoadingCtrl.CloseRq();
            ModeChange(MODE.EVENT_ACHIEVEMENT_LIST_API_INIT);
        }
    }
    /// <summary>
    /// The event achievement fetch is the last startup request; on success the common UI is built.
    /// </summary>
    private void Do_EVENT_ACHIEVEMENT_LIST_API_INIT() // イベント実績リスト取得初期化
    {
        m_BaseDebug.Log("Do_EVENT_ACHIEVEMENT_LIST_API_INIT API");
        AchievementProxy.EventAchievementListCall();
        m_ErrorRecoveryMode = MODE.EVENT_ACHIEVEMENT_LIST_API_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.EVENT_ACHIEVEMENT_LIST_API_LOOP);
    }

    private void Do_EVENT_ACHIEVEMENT_LIST_API_LOOP() // イベント実績リスト取得実行ループ
    {
        if (AchievementProxy.EventAchievementListProxy.m_callback_task_finish == false)
        {
            return;
        }
        if (AchievementProxy.EventAchievementListProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(AchievementProxy.EventAchievementListProxy.GetErrorCode());
            return;
        }
        else
        {
            SA.m_APILoadingCtrl.CloseRq();
            ModeChange(MODE.COMMON_UI_INIT);
        }
    }

    /// <summary>
    /// Builds the page UI once every list is loaded. A pending jump from another scene is applied
    /// first, so Init, SetTabCurrency and the first list use the requested tab and event ID.
    /// </summary>
    private void Do_COMMON_UI_INIT() // コモンUIセットアップ
    {
        m_BaseDebug.Log("Do_COMMON_UI_INIT");
        // Jump info from another scene, or a return from the quest page with QuestJumpState
        // DAILYMISSION, chooses the starting tab.
        if (SVO.m_JumpInfoToScene != null
            || SVO.QuestJumpState == (int)StateType.DAILYMISSION)
        {
            TransitionByJumpSQ();
        }

        // UIの作成
        m_DailyMissionPageUICtrl.Init(SVO.dailyMission_list, CurrentTabCategory, m_EventAchievementControlId);
        // Single reward dialogs close through _updateContents by default; DO_ACHIEVEMENT_RESULT
        // and the award flow pass other callbacks when they need them.
        m_DailyMissionPageUICtrl.SetTabCurrency(CurrentTabCategory);
        m_DailyMissionPageUICtrl.ReceiveAllMissionButton.SetOnPointerClickCallback(OnReceiveAllMissionButtonClickCallback);
        
        // 報酬ダイアログの作成
        m_DailyMissionRewardDialogCtrl.Init(null, _updateContents, false);
        // 報酬情報ダイアログの作成
        m_DailyMissionRewardInfoDialogCtrl.Init(null, _onRewardInfoDialogCloseButtonClickCallback, false);
        // BGの描画
        ResourceUtil.LoadUIPrefab("CommonUI/CommonBGPrefab", delegate (GameObject background) {
            // The background is created in the load callback and parented without keeping world
            // position; Do_COMMON_UI_LOOP waits for this reference before going on.
            m_BGObject = Instantiate(background);
            m_BGObject.transform.SetParent(m_BGRectTransform, false);
            return;
        });
        CreateHeader();
        ModeChange(MODE.COMMON_UI_LOOP);
    }

    /// <summary>
    /// Waits for the asynchronous background, starts the daily mission BGM when a key is set and it
    /// is not already playing, then loads the banners.
    /// </summary>
    private void Do_COMMON_UI_LOOP() // コモンUIループ
    {
        if (m_DailyMissionPageUICtrl == null)
        {
            return;
        }
        // A null background means the prefab callback has not run yet; the loop retries every
        // frame.
        if (m_BGObject == null)
        {
            return;
        }

        // BGMとSEのセットアップ
        if (!StringExtension.IsNullOrNullStringOrEmpty(OutGameConst.DailyMissionBgmKey))
        {
            // Checking IsPlayBGMbyName keeps a track that is already playing from restarting.
            if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(OutGameConst.DailyMissionBgmKey))
            {
                SA.m_SoundManagerCtrl.PlayBGM(OutGameConst.DailyMissionBgmKey, 1f, false);
            }
        }

        // BANNERコモンUIロード
        ModeChange(MODE.BANNER_LOAD_INIT);
    }

    /// <summary>
    /// Builds the banners and hooks the arrows and the drag start to their handlers. Input is still
    /// locked, so those handlers ignore events until the list has opened.
    /// </summary>
    private void Do_BANNER_LOAD_INIT() // バナー読み込み初期化
    {
        m_BaseDebug.Log("Do_BANNER_LOAD_INIT");
        // バナー情報の作成
        m_DailyMissionPageUICtrl.InitBanner();
        m_DailyMissionPageUICtrl.BannerArrowLeftButton.SetOnPointerClickCallback(OnBannerArrowLeftButtonClickCallback);
        m_DailyMissionPageUICtrl.BannerArrowRightButton.SetOnPointerClickCallback(OnBannerArrowRightButtonClickCallback);
        m_DailyMissionPageUICtrl.SetBeginBannerDragCallback(OnBeginBannerDrag);
        ModeChange(MODE.BANNER_LOAD_LOOP);
    }

    /// <summary>
    /// Waits until every banner image has finished loading, whether it succeeded or failed.
    /// </summary>
    private void Do_BANNER_LOAD_LOOP() // バナー読み込みループ
    {
        if (m_DailyMissionPageUICtrl.IsBannerLoadCompleted == false)
        {
            return;
        }
        ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK);
    }

    /// <summary>
    /// One error dialog is shown for each banner URL that failed to load; with none left, the list
    /// opens.
    /// </summary>
    private void Do_BANNER_LOAD_ERROR_DIALOG_LISTCHECK() // バナー読み込みのエラー処理リストチェック
    {
        if (m_DailyMissionPageUICtrl.BannerErrorUrlList.Count > 0)
        {
            ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_OPEN);
        }
        else
        {
            ModeChange(MODE.DAILY_MISSION_LIST_OPEN_INIT);
        }
    }

    /// <summary>
    /// Takes the first failed URL off the list, so the check and open steps repeat once per URL.
    /// </summary>
    private void Do_BANNER_LOAD_ERROR_DIALOG_OPEN() // バナー読み込みのエラー処理オープン
    {
        string url = m_DailyMissionPageUICtrl.BannerErrorUrlList[0];
        m_DailyMissionPageUICtrl.BannerErrorUrlList.RemoveAt(0);

        // The dialog callback returns to the list check; BANNER_LOAD_ERROR_DIALOG_LOOP idles until
        // then.
        SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() => {
            ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK);
        }, url);
        ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_LOOP);
    }

    /// <summary>
    /// Waits here; the error dialog's callback moves the flow on.
    /// </summary>
    private void Do_BANNER_LOAD_ERROR_DIALOG_LOOP() // バナー読み込みのエラー処理実行
    {
        // Do nothing here...
    }

    /// <summary>
    /// Opens the list for the first time: removes the change-view loading cover, opens the header,
    /// fills the list for the current tab and starts the slide-in.
    /// </summary>
    private void Do_DAILY_MISSION_LIST_OPEN_INIT() // デイリーミッションスクロールオープン初期化
    {
        m_BaseDebug.Log("Do_DAILY_MISSION_LIST_OPEN_INIT");
        SA.m_ChangeViewLoadingCtrl.CloseRq();
        SA.m_HeaderCtrl.OpenRq();

        switch (CurrentTabCategory)
        {
            case eDailyMission_TabCategory.DAILY_MISSION:
                m_DailyMissionPageUICtrl.UpdateList(SVO.dailyMission_list);
                break;

            case eDailyMission_TabCategory.ACHIEVEMENT:
                m_DailyMissionPageUICtrl.UpdateList(SVO.achievement_list, string.Empty);
                break;

            // The event tab needs a matching event achievement entry. An empty or unknown ID logs
            // an error and falls back to the daily tab, so the screen still opens with a valid
            // list.
            case eDailyMission_TabCategory.EVENT_MISSION:
                if (StringExtension.IsNullOrNullStringOrEmpty(m_EventAchievementControlId))
                {
                    m_BaseDebug.LogError("イベントミッションIDが空です");
                    CurrentTabCategory = eDailyMission_TabCategory.DAILY_MISSION;
                    m_DailyMissionPageUICtrl.UpdateList(SVO.dailyMission_list);
                }
                else
                {
                    bool isMatch = false;
                    // Linear search by control ID; the first match is used.
                    for (int i = 0; i < SVO.event_achievement_list.Count; ++i)
                    {
                        if (m_EventAchievementControlId.Equals(SVO.event_achievement_list[i].event_achievement_control_id))
                        {
                            m_DailyMissionPageUICtrl.UpdateList(SVO.event_achievement_list[i], m_EventAchievementControlId);
                            isMatch = true;
                            break;
                        }
                    }
                    // The break leaves only the switch; the steps after it still run for the daily
                    // list used as fallback.
                    if (isMatch == false)
                    {
                        m_BaseDebug.LogErrorFormat("イベントミッションIDが合致しませんでした id:{0}", m_EventAchievementControlId);
                        CurrentTabCategory = eDailyMission_TabCategory.DAILY_MISSION;
                        m_DailyMissionPageUICtrl.UpdateList(SVO.dailyMission_list);
                        break;
                    }
                }
                break;
        }

        m_DailyMissionPageUICtrl.SetClearedDisplay();

        m_DailyMissionPageUICtrl.SetOnStartButtonClickCallback(OnContentClickCallback);
        m_DailyMissionPageUICtrl.SetOnInfoButtonClickCallback(OnContentInfoClickCallback);

        // Timer reset before the slide, which Do_DAILY_MISSION_LIST_OPEN_LOOP advances.
        m_CurrentTime = 0.0f;

        if (m_IsRightSlide)
        {
            m_DailyMissionPageUICtrl.RightOpenReq();
        }
        else
        {
            m_DailyMissionPageUICtrl.OpenReq();
        }
        // A list faded out by a reward flow is made visible at once, so the new content is not
        // left transparent.
        if (m_IsFadeOutScrollList)
        {
            m_DailyMissionPageUICtrl.ChangeImmediatelyScrollFadeIn();
            m_IsFadeOutScrollList = false;
        }
        ModeChange(MODE.DAILY_MISSION_LIST_OPEN_LOOP);
    }

    /// <summary>
    /// Advances the slide timer until the list is open and the slide has finished, then refreshes
    /// button states and unlocks input.
    /// </summary>
    private void Do_DAILY_MISSION_LIST_OPEN_LOOP() // デイリーミッションスクロールオープンループ
    {
        m_DailyMissionPageUICtrl.SetTime(m_CurrentTime);
        m_CurrentTime += Time.smoothDeltaTime;
        if (m_DailyMissionPageUICtrl.IsOpened() == false)
        {
            return;
        }
        if (m_DailyMissionPageUICtrl.IsCompleteSlide() == false)
        {
            return;
        }
        m_DailyMissionPageUICtrl.UpdateButtonsInteractivity();
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// Shared end point of most flows: releases input and idles in CLICK_LOOP.
    /// </summary>
    private void Do_CLICK_INIT() // クリック確定初期化
    {
        m_BaseDebug.Log("Do_CLICK_INIT");
        SetClickLock(false);
        ModeChange(MODE.CLICK_LOOP);
    }

    /// <summary>
    /// Shuts the screen down: opens the change-view loading cover and, once it is fully shown,
    /// destroys the UI and goes to m_AfterCloseMode.
    /// </summary>
    private void Do_CLOSE_INIT() // 終了初期化
    {
        m_BaseDebug.Log("Do_CLOSE_INIT");
        SA.m_ChangeViewLoadingCtrl.OpenRq();
        ModeChange(MODE.CLOSE_LOOP);
    }

    /// <summary>
    /// Destroying the UI only once the cover is fully open keeps the teardown hidden.
    /// </summary>
    private void Do_CLOSE_LOOP() // 終了ループ
    {
        if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
        {
            return;
        }
        AllDestroyGameObjectAndCtrl();
        ModeChange(m_AfterCloseMode);
    }

    /// <summary>
    /// The arrow handler has already started the scroll; this step only switches to polling it.
    /// </summary>
    private void Do_BANNER_SCROLL_INIT() // バナーボタンスクロール初期化
    {
        m_BaseDebug.Log("Do_BANNER_SCROLL_INIT");
        ModeChange(MODE.BANNER_SCROLL_LOOP);
    }

    /// <summary>
    /// When the banner has stopped, switches to the banner's tab and event ID. The true argument
    /// lets _ChangeTab run although this flow still holds the click lock.
    /// </summary>
    private void Do_BANNER_SCROLL_LOOP() // バナーボタンスクロールループ
    {
        if (m_DailyMissionPageUICtrl.IsBannerScrolling)
        {
            return;
        }
        // Selecting a banner that is already the current tab ends in CLICK_INIT inside _ChangeTab.
        _ChangeTab(m_DailyMissionPageUICtrl.CurrentBannerTabCategory, m_DailyMissionPageUICtrl.CurrentBannerEventAchievementControlId, true);
    }

    private void Do_BANNER_DRAG_INIT() // バナードラッグ初期化
    {
        m_BaseDebug.Log("Do_BANNER_DRAG_INIT");
        ModeChange(MODE.BANNER_DRAG_LOOP);
    }

    /// <summary>
    /// Same as the scroll loop, but waiting for the drag to end.
    /// </summary>
    private void Do_BANNER_DRAG_LOOP() // バナードラッグループ
    {
        if (m_DailyMissionPageUICtrl.IsBannerDragging)
        {
            return;
        }
        _ChangeTab(m_DailyMissionPageUICtrl.CurrentBannerTabCategory, m_DailyMissionPageUICtrl.CurrentBannerEventAchievementControlId, true);
    }

    /// <summary>
    /// Starts sliding the list out to the right; m_IsRightSlide makes the reopen slide in from the
    /// same side.
    /// </summary>
    private void Do_DAILY_MISSION_CHANGE_TAB_INIT() // デイリーミッションタブ切り替え初期化
    {
        m_BaseDebug.Log("Do_DAILY_MISSION_CHANGE_TAB_INIT");
        m_CurrentTime = 0.0f;
        m_IsRightSlide = true;
        m_DailyMissionPageUICtrl.RightCloseReq();
        ModeChange(MODE.DAILY_MISSION_CHANGE_TAB_LOOP);
    }

    /// <summary>
    /// Once the list is off screen, rebuilds it for CurrentTabCategory and slides it back in. The
    /// fade-out after a reward flow also comes through here to redraw the list.
    /// </summary>
    private void Do_DAILY_MISSION_CHANGE_TAB_LOOP() // デイリーミッションタブ切り替えループ
    {
        m_DailyMissionPageUICtrl.SetTime(m_CurrentTime);
        m_CurrentTime += Time.smoothDeltaTime;
        if (m_DailyMissionPageUICtrl.IsRightSideClosed() == false)
        {
            return;
        }
        if (m_DailyMissionPageUICtrl.IsCompleteSlide() == false)
        {
            return;
        }

        m_DailyMissionPageUICtrl.UpdateButtonsInteractivity();

        // Same list choice as the first open, except for the event tab case below.
        switch (CurrentTabCategory)
        {
            case eDailyMission_TabCategory.DAILY_MISSION:
                m_DailyMissionPageUICtrl.UpdateList(SVO.dailyMission_list);
                break;

            case eDailyMission_TabCategory.ACHIEVEMENT:
                m_DailyMissionPageUICtrl.UpdateList(SVO.achievement_list, string.Empty);
                break;

            // Unlike the first open, an empty or unknown event ID here keeps the event tab and
            // calls UpdateList with no arguments rather than falling back to the daily tab.
            case eDailyMission_TabCategory.EVENT_MISSION:
                if (StringExtension.IsNullOrNullStringOrEmpty(m_EventAchievementControlId))
                {
                    // Reached with an empty ID when a banner or jump supplied no event ID.
                    m_DailyMissionPageUICtrl.UpdateList();
                }
                else
                {
                    bool isMatch = false;
                    for (int i = 0; i < SVO.event_achievement_list.Count; ++i)
                    {
                        if (m_EventAchievementControlId.Equals(SVO.event_achievement_list[i].event_achievement_control_id))
                        {
                            m_DailyMissionPageUICtrl.UpdateList(SVO.event_achievement_list[i], m_EventAchievementControlId);
                            isMatch = true;
                            break;
                        }
                    }
                    if (isMatch == false)
                    {
                        m_BaseDebug.LogErrorFormat("指定のイベントIDが見つかりませんでした {0}", m_EventAchievementControlId);
                        m_DailyMissionPageUICtrl.UpdateList();
                    }
                    break;
                }
                break;
        }

        m_DailyMissionPageUICtrl.SetClearedDisplay();
        m_CurrentTime = 0.0f;
        if (m_IsRightSlide)
        {
            m_DailyMissionPageUICtrl.RightOpenReq();
        }
        else
        {
            m_DailyMissionPageUICtrl.OpenReq();
        }
        // Cleared after use, so a later open that does not set it uses the normal OpenReq.
        m_IsRightSlide = false;
        if (m_IsFadeOutScrollList)
        {
            m_DailyMissionPageUICtrl.ChangeImmediatelyScrollFadeIn();
            m_IsFadeOutScrollList = false;
        }
        ModeChange(MODE.DAILY_MISSION_LIST_OPEN_LOOP);
    }

    /// <summary>
    /// Claims the selected daily mission's reward. Failures return to CLICK_INIT through
    /// HandleError, except the expired code, which starts a timeover refresh.
    /// </summary>
    private void Do_DAILY_MISSION_RECEIVE_REWARD_API_INIT() // デイリーミッション報酬受け取り初期化
    {
        m_BaseDebug.Log("Do_DAILY_MISSION_RECEIVE_REWARD_API_INIT API");
        DailyMissionProxy.DailyMissionReceiveRewardCall(SelectedMissionContent.ThisMissionVO.daily_mission_id);
        // Failed receive requests are not retried automatically; the user can tap again.
        m_ErrorRecoveryMode = MODE.CLICK_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.DAILY_MISSION_RECEIVE_REWARD_API_LOOP);
    }

    /// <summary>
    /// On success, refreshes the header coins and shows the reward dialog, whose button runs
    /// _updateContents to mark the mission received.
    /// </summary>
    private void Do_DAILY_MISSION_RECEIVE_REWARD_API_LOOP() // デイリーミッション報酬受け取りループ
    {
        if (DailyMissionProxy.DailyMissionReceiveProxy.m_callback_task_finish == false)
        {
            return;
        }
        if (DailyMissionProxy.DailyMissionReceiveProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(DailyMissionProxy.DailyMissionReceiveProxy.GetErrorCode());
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        UpdateHeaderCoin();

        // The false, false arguments show a plain reward, with no character story or awakened
        // character form.
        m_DailyMissionRewardDialogCtrl.SetMissionRewardItem(SVO.dailyMission_reward.daily_mission_reward, SVO.dailyMission_reward.reward_List, false, false);
        m_DailyMissionRewardDialogCtrl.Init(null, _updateContents, true);
        ModeChange(MODE.CLICK_INIT);

        SA.m_HadoopLogManager.Add("DAILY_MISSION_GET_REWARD_MISSION", "mission_id", SelectedMissionContent.ThisMissionVO.daily_mission_id);
    }

    /// <summary>
    /// Claims the selected achievement's reward; a failure returns control to the user.
    /// </summary>
    private void Do_ACHIEVEMENT_RECEIVE_REWARD_API_INIT() // 実績報酬受け取り初期化
    {
        m_BaseDebug.Log("Do_ACHIEVEMENT_RECEIVE_REWARD_API_INIT API");
        AchievementProxy.AchievementReceiveRewardCall(SelectedMissionContent.ThisAchievementVO.achievement_id);
        m_ErrorRecoveryMode = MODE.CLICK_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.ACHIEVEMENT_RECEIVE_REWARD_API_LOOP);
    }

    /// <summary>
    /// On success, AchievementResultInit queues the rewarded characters and awards, and
    /// DO_ACHIEVEMENT_RESULT plays them in order.
    /// </summary>
    private void Do_ACHIEVEMENT_RECEIVE_REWARD_API_LOOP() // 実績報酬受け取りループ
    {
        if (AchievementProxy.AchievementReceiveProxy.m_callback_task_finish == false)
        {
            return;
        }
        if (AchievementProxy.AchievementReceiveProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(AchievementProxy.AchievementReceiveProxy.GetErrorCode());
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        UpdateHeaderCoin();
        // Must run before ACHIEVEMENT_RESULT, because that step reads the queues filled here.
        AchievementResultInit();

        SA.m_HadoopLogManager.Add("DAILY_MISSION_GET_REWARD_MISSION", "achievement_id", SelectedMissionContent.ThisAchievementVO.achievement_id);

        ModeChange(MODE.ACHIEVEMENT_RESULT);
    }

    /// <summary>
    /// Turns on the common touch mask for the insert animation; it is turned off in the LOOP step
    /// when the animation finishes.
    /// </summary>
    private void Do_ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_INIT() // 実績リスト報酬受け取りアニメーション初期化
    {
        m_BaseDebug.Log("Do_ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_INIT");
        SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
        ModeChange(MODE.ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_LOOP);
    }

    /// <summary>
    /// Advances the page UI's insert animation once per frame until isAnimationFinish is set.
    /// </summary>
    private void Do_ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_LOOP() // 実績リスト報酬受け取りアニメーションループ
    {
        m_DailyMissionPageUICtrl.UpdateInsertAnimationMode();
        if (m_DailyMissionPageUICtrl.isAnimationFinish == false)
        {
            return;
        }
        m_BaseDebug.Log("Do_ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_LOOP_END");
        SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// Receives every daily mission in the page's receivable ID list with one request.
    /// </summary>
    private void Do_DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_INIT() // デイリーミッションリスト全報酬受け取り初期化
    {
        m_BaseDebug.Log("Do_DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_INIT");
        // The count is kept for the receive-all message, which puts it into its format string;
        // four receivable missions give the value 4.
        m_ReceivePossibleCount = m_DailyMissionPageUICtrl.ReceivePossibleIdList.Count;
        DailyMissionProxy.DailyMissionReceiveAllRewardCall(m_DailyMissionPageUICtrl.ReceivePossibleIdList);
        m_ErrorRecoveryMode = MODE.CLICK_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_LOOP);
    }

    /// <summary>
    /// On success, marks each requested ID as received in the local lists, clears the single-reward
    /// data and shows the receive-all message dialog.
    /// </summary>
    private void Do_DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_LOOP() // デイリーミッションリスト全報酬受け取りループ
    {
        if (DailyMissionProxy.DailyMissionReceiveAllProxy.m_callback_task_finish == false)
        {
            return;
        }
        if (DailyMissionProxy.DailyMissionReceiveAllProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(DailyMissionProxy.DailyMissionReceiveAllProxy.GetErrorCode());
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        UpdateHeaderCoin();
        // The loop reads ReceivePossibleIdList while the update calls run; it assumes those calls
        // leave the list unchanged.
        for (int i = 0; i < m_DailyMissionPageUICtrl.ReceivePossibleIdList.Count; ++i)
        {
            m_DailyMissionPageUICtrl.UpdateDailyMissionVOListToReceiveAll(m_DailyMissionPageUICtrl.ReceivePossibleIdList[i]);
        }
        // Daily receive-all shows no character dialogs; it goes straight to the message dialog.
        SVO.dailyMission_reward = null;
        m_BaseDebug.Log("Do_DAILY_MISSION_LIST_ALL_RECEIVE_REWARD_API_LOOP_END");

        ModeChange(MODE.SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT);
    }

    /// <summary>
    /// Receives every achievement in the receivable ID list with one request; achievement and event
    /// tabs both use it.
    /// </summary>
    private void Do_ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_INIT() // 実績リスト全報酬受け取り初期化
    {
        m_BaseDebug.Log("Do_ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_INIT");
        m_ReceivePossibleCount = m_DailyMissionPageUICtrl.ReceivePossibleIdList.Count;
        AchievementProxy.AchievementReceiveAllRewardCall(m_DailyMissionPageUICtrl.ReceivePossibleIdList);
        m_ErrorRecoveryMode = MODE.CLICK_INIT;
        SA.m_APILoadingCtrl.OpenRq();
        ModeChange(MODE.ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_LOOP);
    }

    /// <summary>
    /// On success, marks the achievements received locally, queues the rewarded characters and
    /// awards, and lets DO_ACHIEVEMENT_RESULT play them.
    /// </summary>
    private void Do_ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_LOOP() // 実績リスト全報酬受け取りループ
    {
        if (AchievementProxy.AchievementReceiveAllProxy.m_callback_task_finish == false)
        {
            return;
        }
        if (AchievementProxy.AchievementReceiveAllProxy.GetStatusCode() == 1)
        {
            SA.m_APILoadingCtrl.CloseRq();
            HandleError(AchievementProxy.AchievementReceiveAllProxy.GetErrorCode());
            return;
        }
        SA.m_APILoadingCtrl.CloseRq();
        UpdateHeaderCoin();
        for (int i = 0; i < m_DailyMissionPageUICtrl.ReceivePossibleIdList.Count; ++i)
        {
            m_DailyMissionPageUICtrl.UpdateAchievementVOListToReceiveAll(m_DailyMissionPageUICtrl.ReceivePossibleIdList[i]);
        }

        // The empty string tells the page that the update came from receive-all and not from one
        // tapped achievement.
        m_DailyMissionPageUICtrl.RequestReceivedAchievementId = string.Empty;
        AchievementResultInit();
        m_BaseDebug.Log("Do_ACHIEVEMENT_LIST_ALL_RECEIVE_REWARD_API_LOOP_END");

        ModeChange(MODE.ACHIEVEMENT_RESULT);
    }

    /// <summary>
    /// Shows the receive-all message dialog. Its OK button then plays any queued awards or goes
    /// straight to fading the list out.
    /// </summary>
    private void Do_SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT() // ミッション全て受け取りダイアログ表示初期化
    {
        m_BaseDebug.Log("Do_SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT");
        string message;

        // The message is chosen in order: awakened character first, then character story, then the
        // count message.
        if (m_IsRewardAwakeChara)
        {
            message = text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_AWAKE_CHARA_DIALOG_MESSAGE");
        }
        else if (m_IsRewardCharaStory)
        {
            message = text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_CHARA_STORY_DIALOG_MESSAGE");
        }
        else
        {
            message = string.Format(text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_ALL_DIALOG_MESSAGE"), m_ReceivePossibleCount);
        }

        // The dialog button plays the select sound and closes the dialog; the closing step is
        // followed by the award dialogs or the list fade-out.
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, null, message, false, null, null, true, text_mast_Proxy.Get_string("TEXT_OK"), delegate () {
            m_BaseDebug.Log("Do_SHOW_ALL_RECEIVE_REWARD_DIALOG_LOOP_END");
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
            SA.m_CommonDialogCtrl.CloseRq();

            // With awards queued, the fade-out is stored as the last award's callback; its lock
            // check keeps a second tap from starting the fade twice.
            if (m_AwardList.Count > 0)
            {
                m_AwardDialogCallBack = delegate ()
                {
                    if (m_ClickLock)
                    {
                        return;
                    }
                    SetClickLock(true);
                    ModeChange(MODE.LIST_FADE_OUT_INIT);
                };
                ModeChange(MODE.REWARD_ALL_RECEIVE_TO_AWARD_DIALOG_LOOP);
            }
            else
            {
                ModeChange(MODE.LIST_FADE_OUT_INIT);
            }
        });
        SA.m_CommonDialogCtrl.EnableMessageRichText(true);
        ModeChange(MODE.SHOW_ALL_RECEIVE_REWARD_DIALOG_LOOP);
    }

    /// <summary>
    /// Starts fading the list out; once it has faded, the tab change path redraws it from current
    /// data.
    /// </summary>
    private void Do_LIST_FADE_OUT_INIT() // リスト画面をフェードアウトする初期化
    {
        m_BaseDebug.Log("Do_LIST_FADE_OUT_INIT");
        m_DailyMissionPageUICtrl.StartScrollFadeOut();
        ModeChange(MODE.LIST_FADE_OUT_LOOP);
    }

    /// <summary>
    /// The flag set here makes the reopen step restore the list's visibility immediately.
    /// </summary>
    private void Do_LIST_FADE_OUT_LOOP() // リスト画面をフェードアウトするループ
    {
        if (m_DailyMissionPageUICtrl.IsFadeOut() == false)
        {
            return;
        }
        m_BaseDebug.Log("Do_LIST_FADE_OUT_LOOP_END");
        m_IsFadeOutScrollList = true;
        ModeChange(MODE.DAILY_MISSION_CHANGE_TAB_INIT);
    }

    /// <summary>
    /// Fades the list in and unlocks input when done; m_IsFadeOutScrollList is cleared.
    /// </summary>
    private void Do_LIST_FADE_IN_INIT() // リスト画面をフェードインする初期化
    {
        m_BaseDebug.Log("Do_LIST_FADE_IN_INIT");
        m_DailyMissionPageUICtrl.StartScrollFadeIn();
        ModeChange(MODE.LIST_FADE_IN_LOOP);
    }

    private void Do_LIST_FADE_IN_LOOP() // リスト画面をフェードインするループ
    {
        if (m_DailyMissionPageUICtrl.IsFadeIn() == false)
        {
            return;
        }
        m_BaseDebug.Log("Do_LIST_FADE_IN_LOOP_END");
        m_IsFadeOutScrollList = false;
        ModeChange(MODE.CLICK_INIT);
    }

    /// <summary>
    /// Opens the reward info dialog, which was filled by OnContentInfoClickCallback; the dialog's
    /// callback unlocks input and SHOW_REWARD_INFO_DIALOG_LOOP waits until then.
    /// </summary>
    private void Do_SHOW_REWARD_INFO_DIALOG_INIT() // 報酬情報ダイアログ表示初期化
    {
        m_BaseDebug.Log("Do_SHOW_REWARD_INFO_DIALOG_INIT");
        m_DailyMissionRewardInfoDialogCtrl.OpenRq(() => ModeChange(MODE.CLICK_INIT));
        ModeChange(MODE.SHOW_REWARD_INFO_DIALOG_LOOP);
    }

    /// <summary>
    /// Refreshes the list after a single reward has been claimed; with no selected row, it only
    /// unlocks.
    /// </summary>
    private void Do_DAILY_MISSION_CONTENT_UPDATE_INIT() // デイリーミッションのコンテンツ更新初期化
    {
        m_BaseDebug.Log("Do_DAILY_MISSION_CONTENT_UPDATE_INIT");
        // SelectedMissionContent stays null until the first row tap.
        if (SelectedMissionContent == null)
        {
            ModeChange(MODE.CLICK_INIT);
            return;
        }
        switch (CurrentTabCategory)
        {
            case eDailyMission_TabCategory.DAILY_MISSION:
                SelectedMissionContent.ForceUpdateContent();
                break;

            case eDailyMission_TabCategory.ACHIEVEMENT:
            case eDailyMission_TabCategory.EVENT_MISSION:
                // The return value tells whether the changed achievement list needs the insert
                // animation.
                m_IsNeedInsertAnimation = m_DailyMissionPageUICtrl.UpdateAchievementList();
                break;
        }
        ModeChange(MODE.DAILY_MISSION_CONTENT_UPDATE_LOOP);
    }

    /// <summary>
    /// Plays the insert animation when the update asked for it; otherwise unlocks at once.
    /// </summary>
    private void Do_DAILY_MISSION_CONTENT_UPDATE_LOOP() // デイリーミッションのコンテンツ更新ループ
    {
        if (m_IsNeedInsertAnimation)
        {
            ModeChange(MODE.ACHIEVEMENT_RECEIVE_REWARD_ANIMATION_INIT);
        }
        else
        {
            ModeChange(MODE.CLICK_INIT);
        }
    }

    /// <summary>
    /// Leaves for m_JumpSQ: resets QuestJumpState where needed and opens the change-view loading
    /// cover, after which the LOOP step loads the target.
    /// </summary>
    private void Do_TO_OTHER_SQ_INIT() // 他のSQへ行く初期化
    {
        m_BaseDebug.Log("Do_CLOSE_INIT");
        // QuestJumpState is kept only when going to the quest page with a non-empty chapter_id or
        // with no jump info; OnMissionType_MAIN_Callback stores an empty chapter_id, so that path
        // resets it too.
        if (m_JumpSQ != SQManager.SQ.QUEST_PAGE || (SVO.m_JumpInfoToScene != null && string.IsNullOrEmpty(SVO.m_JumpInfoToScene.GetString("chapter_id")))) // MISSION_MAINから来た遷移ではなく、メインミッションで遷移してなかった時は戻す
        {
            SVO.QuestJumpState = (int)StateType.NONE;
        }
        SA.m_ChangeViewLoadingCtrl.OpenRq();
        ModeChange(MODE.TO_OTHER_SQ_LOOP);
    }

    /// <summary>
    /// Once the cover is fully open, destroys this UI, stores the total cleared mission count,
    /// loads the target SQ and finishes.
    /// </summary>
    private void Do_TO_OTHER_SQ_LOOP() // 他のSQへ行くループ
    {
        if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
        {
            return;
        }
        AllDestroyGameObjectAndCtrl();
        // Cleared count = daily + achievement + the sum over every event list; for example 2 + 3 +
        // (1 + 0) gives 6.
        int eventAchievementCount = 0;
        for (int i = 0; i < SVO.event_achievement_list.Count; ++i)
        {
            eventAchievementCount += SVO.event_achievement_list[i].GetClearedCount();
        }
        SVO.user_data.ClearedMissionCnt = SVO.dailyMission_list.GetClearedCount() + SVO.achievement_list.GetClearedCount() + eventAchievementCount;
        SA.m_HeaderCtrl.SetActiveCommonObject(true);
        SA.m_SQManager.LoadAsync(m_JumpSQ);
        ModeChange(MODE.FINISH);

        // The move is logged only when a daily mission row was tapped before leaving; achievement
        // rows have no ThisMissionVO.
        if ( (SelectedMissionContent != null)
          && (SelectedMissionContent.ThisMissionVO != null) )
        {
            SA.m_HadoopLogManager.Add("DAILY_MISSION_MOVE_SCENE", "mission_id", SelectedMissionContent.ThisMissionVO.daily_mission_id
                , "sq_id", ((int)m_JumpSQ).ToString());
        }
    }
    

    #endregion

    /// <summary>
    /// 全アニメーションのセットアップ
    /// </summary>
    private void AchievementResultInit()
    {
        // Rebuilt from the latest achievement reward response, so the queues and flags from an
        // earlier claim are reset first.
        m_NewCharaList.Clear();
        m_RankUpCharaList.Clear();
        m_SoulCharaList.Clear();
        m_IsRewardCharaStory = false;
        m_IsRewardAwakeChara = false;
        m_ShowRewardBase = null;

        List<CharaRewardVO> rewardCharaList = SVO.achievement_reward.reward_chara_list;
        // Each character goes into at most one queue, chosen in order: new, then limit-break, then
        // soul. A character with none of these flags is not queued.
        foreach (CharaRewardVO charaRewardVo in rewardCharaList)
        {
            if (charaRewardVo.isNew)
            {
                m_NewCharaList.Add(charaRewardVo);
            }
            else if (charaRewardVo.isLimitOver)
            {
                m_RankUpCharaList.Add(charaRewardVo);
            }
            else if (charaRewardVo.isSoul)
            {
                m_SoulCharaList.Add(charaRewardVo);
            }
        }
        // New character IDs are stored before any dialog is shown.
        SaveNewCharaIds(m_NewCharaList);

        // 報酬画面用
        m_AwardList.Clear();
        // Copies the awards into a list of this screen's own, so the award dialogs can remove them
        // one by one.
        m_AwardList.AddRange(SVO.achievement_reward.reward_award_list);
    }

    /// <summary>
    /// Central dispatcher for achievement rewards. It shows the next queued kind of reward
    /// (stories, new characters, limit-break, soul); each flow returns here when it is done. Once
    /// all queues are empty, it shows the final dialog.
    /// </summary>
    private void DO_ACHIEVEMENT_RESULT() // 実績獲得処理
    {
        m_ShowCharaRewardVO = null;

        // Stories come first; each story flow removes its entry from the response list, so this
        // check fails once all have been played.
        if (SVO.achievement_reward.reward_chara_story_List.Count > 0)
        {
            ModeChange(MODE.REWARD_CHARA_STORY_OPEN_INIT);
            return;
        }
        if (m_NewCharaList.Count > 0)
        {
            ModeChange(MODE.REWARD_NEW_CHARA_ENTRY_INIT);
            return;
        }
        if (m_RankUpCharaList.Count > 0)
        {
            ModeChange(MODE.REWARD_CHARA_RANK_UP_INIT);
            return;
        }
        if (m_SoulCharaList.Count > 0)
        {
            ModeChange(MODE.REWARD_CHARA_SOUL_INIT);
            return;
        }

        // True when the response carries no single achievement_reward, as after the receive-all
        // achievement call. That case ends with the list fade-out; the single-claim case ends with
        // _updateContents.
        bool isAchievementReward = (SVO.achievement_reward.achievement_reward == null);
        // An awakened character, set during the entry dialogs, takes precedence over the
        // response's reward as the item shown.
        if (m_ShowRewardBase == null)
        {
            m_ShowRewardBase = SVO.achievement_reward.achievement_reward;
        }

        // With no story and no awakened character, the summary message dialog is shown instead of
        // a reward dialog.
        if (isAchievementReward)
        {
            if ((!m_IsRewardCharaStory) && (!m_IsRewardAwakeChara))
            {
                SVO.achievement_reward = null;
                ModeChange(MODE.SHOW_ALL_RECEIVE_REWARD_DIALOG_INIT);
            }
            else
            {
                // For a story with no reward chosen yet, the first entry of reward_List,
                // deserialized with 1 as the second argument, is used as the displayed reward.
                if (m_IsRewardCharaStory && m_ShowRewardBase == null)
                {
                    m_ShowRewardBase = ItemBoxProxy.DeserializeReward(SVO.achievement_reward.reward_List[0], 1);
                }
                m_DailyMissionRewardDialogCtrl.SetMissionRewardItem(m_ShowRewardBase, SVO.achievement_reward.reward_List, m_IsRewardCharaStory, m_IsRewardAwakeChara);
                m_DailyMissionRewardDialogCtrl.Init(null, delegate ()
                {
                    if (m_ClickLock)
                    {
                        return;
                    }
                    SetClickLock(true);
                    ModeChange(MODE.LIST_FADE_OUT_INIT);
                }, true);
                ModeChange(MODE.CLICK_INIT);
            }
        }
        else
        {
            // A single claim with awards shows them first; the last award's button runs
            // _updateContents to mark the achievement received.
            if (m_AwardList.Count > 0)
            {
                m_AwardDialogCallBack = _updateContents;
                ModeChange(MODE.REWARD_AWARD_DIALOG_INIT);
            }
            else
            {
                m_DailyMissionRewardDialogCtrl.SetMissionRewardItem(m_ShowRewardBase, SVO.achievement_reward.reward_List, m_IsRewardCharaStory, m_IsRewardAwakeChara);
                m_DailyMissionRewardDialogCtrl.Init(null, _updateContents, true);
                ModeChange(MODE.CLICK_INIT);
            }
        }
    }

    #region 巫魂処理

    /// <summary>
    /// Starts playing the story rewards: sets the story flag used by the final dialog and fades the
    /// 2D layer before the adventure scene is loaded.
    /// </summary>
    private void DO_REWARD_CHARA_STORY_OPEN_INIT() // 巫魂語オープン
    {
        m_IsRewardCharaStory = true;
        SA.m_CommonCanvasCtrl.SetFade2DOut();
        SA.m_CommonCanvasCtrl.Fade2DIn();
        ModeChange(MODE.REWARD_CHARA_STORY_OPEN_LOOP);
    }

    /// <summary>
    /// Waits for the fade to finish.
    /// </summary>
    private void DO_REWARD_CHARA_STORY_OPEN_LOOP() // 巫魂語オープン
    {
        if (SA.m_CommonCanvasCtrl.IsFade())
        {
            return;
        }
        ModeChange(MODE.REWARD_CHARA_STORY_ADV_START_INIT);
    }

    /// <summary>
    /// Takes the first story from the response, prepares the adventure settings and loads the
    /// adventure scene additively. The mode waits in ADV_START_WAIT until CoroutineAdvIn moves it
    /// to ADV_LOOP.
    /// </summary>
    private void DO_REWARD_CHARA_STORY_ADV_START_INIT() // 巫魂語スタート
    {
        // The head entry is read and then removed, so OnFinishRewardAdventure can tell from the
        // count whether another story follows.
        m_ShowCharaStory = CharaProxy.ListDeserialize_CharaStory(SVO.achievement_reward.reward_chara_story_List[0]);
        
        SVO.achievement_reward.reward_chara_story_List.RemoveAt(0);

        // These fields are set before the load, because the adventure scene reads them when it
        // runs.
        SVO._AdventureScriptParsed = null;
        SVO._AdventureIsReady = true;
        SVO._AdventureCharaID = m_ShowCharaStory.m_chara_story_condition_mast_VO.chara_id;
        SVO._AdventureScenarioID = m_ShowCharaStory.scenario_id;
        SVO._AdventureCallCsRead = true;

        // The load callback takes the adventure controller and starts it; CoroutineAdvIn runs only
        // when the controller is found.
        SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, delegate()
        {
            m_SqAdventureCtrl = SQ_AdventureCtrl.Instance;
            if (m_SqAdventureCtrl != null)
            {
                m_SqAdventureCtrl.Run(false, true, false);
                StartCoroutine(CoroutineAdvIn());
            }
        });
        // While parked here, Update runs nothing until the coroutine changes the mode.
        ModeChange(MODE.REWARD_CHARA_STORY_ADV_START_WAIT);
    }

    /// <summary>
    /// Keeps the screen faded while the adventure loads, closes the loading indicator, fades back
    /// in, waits one second and then starts the story and switches to ADV_LOOP.
    /// </summary>
    private IEnumerator CoroutineAdvIn()
    {
        SA.m_CommonCanvasCtrl.SetFade2DIn();

        // Checks every 0.1 seconds.
        while (m_SqAdventureCtrl.IsLoadFinish() == false)
        {
            m_BaseDebug.Log(".");
            yield return new WaitForSeconds(0.1f);
        }

        SA.m_APILoadingCtrl.CloseRq();

        SA.m_CommonCanvasCtrl.Fade2DOut();

        // The one-second wait comes before StartAdv.
        yield return new WaitForSeconds(1);
        m_SqAdventureCtrl.StartAdv(true);
        ModeChange(MODE.REWARD_CHARA_STORY_ADV_LOOP);
    }

    /// <summary>
    /// Polls the adventure each frame and finishes the story when it reports IsFinish.
    /// </summary>
    private void DO_REWARD_CHARA_STORY_ADV_LOOP() // 巫魂語ループ
    {
        if (m_SqAdventureCtrl.IsFinish() == false)
        {
            return;
        }
        OnFinishRewardAdventure();
    }

    /// <summary>
    /// リワードADVの終了
    /// </summary>
    private void OnFinishRewardAdventure()
    {
        // アドベンチャー終了処理
        Destroy(m_SqAdventureCtrl.gameObject);
        // Destroys and unloads the adventure, marks the story read for its character and plays the
        // next story or closes the story section.
        m_SqAdventureCtrl = null;

        SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);

        // The story's scenario is marked read on the character's local data.
        CharaVO charaVo = SVO.chara_list.GetCharaVOByCharaId(m_ShowCharaStory.m_chara_story_condition_mast_VO.chara_id);
        charaVo.chara_story.UpdateReadFlag(m_ShowCharaStory.scenario_id);

        m_ShowCharaStory = null;
        SA.m_CommonCanvasCtrl.SetFade2DIn();
        // Another queued story starts without fading back to the mission screen.
        if (SVO.achievement_reward.reward_chara_story_List.Count > 0)
        {
            ModeChange(MODE.REWARD_CHARA_STORY_ADV_START_INIT);
        }
        else
        {
            // After the last story the mission BGM is started again unless it is already playing.
            if (!StringExtension.IsNullOrNullStringOrEmpty(OutGameConst.DailyMissionBgmKey))
            {
                if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(OutGameConst.DailyMissionBgmKey))
                {
                    SA.m_SoundManagerCtrl.PlayBGM(OutGameConst.DailyMissionBgmKey, 1f, false);
                }
            }

            ModeChange(MODE.REWARD_CHARA_STORY_CLOSE_INIT);
        }
    }

    /// <summary>
    /// Fades back from the story to the mission screen; once the fade ends, DO_ACHIEVEMENT_RESULT
    /// goes on with the character queues.
    /// </summary>
    private void DO_REWARD_CHARA_STORY_CLOSE_INIT() // 巫魂語クローズ
    {
        SA.m_CommonCanvasCtrl.SetFade2DIn();
        SA.m_CommonCanvasCtrl.Fade2DOut();
        ModeChange(MODE.REWARD_CHARA_STORY_CLOSE_LOOP);
    }

    /// <summary>
    /// Waits for the fade; DO_ACHIEVEMENT_RESULT then finds the story list empty.
    /// </summary>
    private void DO_REWARD_CHARA_STORY_CLOSE_LOOP() // 巫魂語クローズ
    {
        if (SA.m_CommonCanvasCtrl.IsFade())
        {
            return;
        }

        ModeChange(MODE.ACHIEVEMENT_RESULT);
    }
    #endregion

    /// <summary>
    /// 保存されていない親密度0の巫剣IDを保存する
    /// </summary>
    private void SaveNewCharaIds(List<CharaRewardVO> _newCharaList)
    {
        // Adds each reward character ID that is not stored yet and writes the list only when it
        // grew. For example, stored [A, B] plus rewards [B, C] gives [A, B, C]; the count goes
        // from 2 to 3, so it is saved.
        int initCount = m_NewCharaIdList.Count;
        for (int i = 0; i < _newCharaList.Count; i++)
        {
            CharaRewardVO charaVo = _newCharaList[i];
            if (!m_NewCharaIdList.Contains(charaVo.chara_id))
            {
                m_NewCharaIdList.Add(charaVo.chara_id);
            }
        }

        // No write happens when every ID was already stored.
        if (m_NewCharaIdList.Count > initCount)
        {
            CharaProxy.SaveNewCharaIds(m_NewCharaIdList);
        }
    }

    #region Callback

    /// <summary>
    /// 遷移先のシーンを一時的に格納する
    /// </summary>
    private void TransitionByJumpSQ()
    {
        // Turns a jump into this screen into a starting tab. mission_type "daily", "achievement"
        // or "event" selects the tab; the jump info is then cleared so it is applied only once.
        string missionType = string.Empty;
        if (SVO.m_JumpInfoToScene != null)
        {
            missionType = SVO.m_JumpInfoToScene.GetString("mission_type");
        }
        else if (SVO.QuestJumpState == (int)StateType.DAILYMISSION)
        {
            missionType = "event";
        }

        // An empty mission type logs an error and clears the jump info without changing the tab.
        if (StringExtension.IsNullOrNullStringOrEmpty(missionType))
        {
            m_BaseDebug.LogError("ミッションタイプが空です!!");
            SVO.m_JumpInfoToScene.Clear();
            SVO.m_JumpInfoToScene = null;
            return;
        }

        // An unknown mission type is logged and leaves the current tab as it is.
        switch (missionType)
        {
            case "daily":
                CurrentTabCategory = eDailyMission_TabCategory.DAILY_MISSION;
                break;

            case "achievement":
                CurrentTabCategory = eDailyMission_TabCategory.ACHIEVEMENT;
                break;

            case "event":
                CurrentTabCategory = eDailyMission_TabCategory.EVENT_MISSION;
                if (SVO.m_JumpInfoToScene != null)
                {
                    m_EventAchievementControlId = SVO.m_JumpInfoToScene.GetString("event_id");
                }
                else if (SVO.QuestJumpState == (int)StateType.DAILYMISSION)
                {
                    // When coming back from the quest page, the event tab shows the event
                    // achievement list whose event_id matches the selected quest; with no match
                    // the ID stays unchanged.
                    for(int i = 0; i < SVO.event_achievement_list.Count; ++i)
                    {
                        if (SVO.event_achievement_list[i].event_id == SVO.m_SelectQuestListVO.event_id)
                        {
                            m_EventAchievementControlId = SVO.event_achievement_list[i].event_achievement_control_id;
                            break;
                        }
                    }
                }
                break;

            default:
                m_BaseDebug.LogErrorFormat("ミッションタイプが異常です!! missionType:{0}", missionType);
                break;
        }

        // The jump info is cleared once read, so the next visit does not apply it again.
        if (SVO.m_JumpInfoToScene != null)
        {
            SVO.m_JumpInfoToScene.Clear();
            SVO.m_JumpInfoToScene = null;
        }
    }

    #endregion
    #region UI作成

    /// <summary>
    /// ヘッダーを作成し、設定を適応する
    /// </summary>
    private void CreateHeader()
    {
        // Sets up the shared header for this screen. Each button callback ignores presses while
        // m_ClickLock is set.
        SA.m_HeaderCtrl.SetActiveUiObject(true);
        SA.m_HeaderCtrl.SetActiveBgObject(true);
        SA.m_HeaderCtrl.Init(true, true);
        SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("DAILY_MISSION_DAILY_MISSION_TITLE"));
        // The menu button opens the common menu without changing this screen's mode.
        SA.m_HeaderCtrl.SetCallbackMenuButton(delegate () {
            if (m_ClickLock)
            {
                return;
            }
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_TAB_TAP);
            SA.m_CommonMenuCtrl.OpenRq();
        });
        SA.m_HeaderCtrl.SetCallbackReturnButton(delegate () {
            if (m_ClickLock)
            {
                return;
            }
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
            OnReturnButtonClickCallback();
        });
        SA.m_HeaderCtrl.SetCallbackAddGoidCoinButton(delegate () {
            if (m_ClickLock)
            {
                return;
            }
            SA.m_HeaderCtrl.OnAddGoldCoinButtonCallback();
        });
        // Places the header under the page UI's header transform.
        SA.m_HeaderCtrl.SetParent(m_DailyMissionPageUICtrl.HeaderRectTransform);
    }

    #endregion
    /// <summary>
    /// The scene counts as closed only once it has reached FINISH.
    /// </summary>
    public override bool IsClose()
    {
        return m_CurrentMode == MODE.FINISH;
    }

    /// <summary>
    /// デイリーミッション更新中の判定
    /// </summary>
    /// <returns>更新中：true</returns>
    private bool IsUpdatingDailyMission()
    {
        // True during the modes used for startup and for the daily mission timeover refresh:
        // START, the timeover close and update modes, and the daily list fetch modes.
        return m_CurrentMode == MODE.START || m_CurrentMode == MODE.DAILY_MISSION_TIMEOVER_CLOSE_INIT || m_CurrentMode == MODE.DAILY_MISSION_TIMEOVER_CLOSE_LOOP || m_CurrentMode == MODE.DAILY_MISSION_LIST_API_INIT || m_CurrentMode == MODE.DAILY_MISSION_LIST_API_LOOP || m_CurrentMode == MODE.DAILY_MISSION_TIMEOVER_UPDATE;
    }

    /// <summary>
    /// ヘッダーのコイン数を更新する
    /// </summary>
    private void UpdateHeaderCoin()
    {
        // Updates the gold, silver and copper coin displays after a reward has been claimed.
        SA.m_HeaderCtrl.UpdateGoldCoin();
        SA.m_HeaderCtrl.UpdateSilverCoin();
        SA.m_HeaderCtrl.UpdateCopperCoin();
    }

    /// <summary>
    /// External close: locks input, sends the flow to CLOSE_INIT and makes FINISH the mode to take
    /// once the UI is destroyed.
    /// </summary>
    public override void CloseRq()
    {
        m_ClickLock = true;
        ModeChange(MODE.CLOSE_INIT);
        AfterCloseModeChange(MODE.FINISH);
    }
}
