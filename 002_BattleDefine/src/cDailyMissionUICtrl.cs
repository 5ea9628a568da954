/*
 * Drives a mission list panel that shows either daily missions or achievements (plain or event) in
 * an InfiniteScroll, sorted into receivable, not-yet-achieved and received groups, each list
 * ending with one blank row. Init runs its full setup once, the UpdateList overloads then choose
 * m_Category and rebuild the data, and the scroll pulls each row's content through OnUpdateItem.
 * Open, close and fade requests only set m_AnimationStatus, and Update polls the Animator and the
 * CanvasGroup each frame until the request can run or finishes. After a reward is received,
 * UpdateAchievementList queues follow-up achievements and the owner calls
 * UpdateInsertAnimationMode each frame; this steps a phase machine that scrolls, opens a gap and
 * slides in one row per entry until isAnimationFinish is set. m_ContentControllers, rebuilt by
 * SetSlideContents, is the row set used by the slide, button and insertion code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Passes itself as the setup object to InfiniteScroll.InitForLimited and UpdateList, and takes row
/// refreshes through OnUpdateItem once OnPostSetupItems has registered it.
/// </summary>
public class cDailyMissionUICtrl : MonoBehaviour, IInfiniteScrollSetup
{
    // アニメーションの状態
    private enum MissionUIAnimationStatus
    {
        /// <summary>
        /// NONE means no pending work, and UpdateOpenCloseAnimations then does nothing. The four
        /// open and close values stay pending until the animator reaches the state each one
        /// requires, while the two fade values advance alpha every frame until they reset
        /// themselves to NONE.
        /// </summary>
        NONE,
        OPEN,
        CLOSE,
        RIGHT_OPEN,
        RIGHT_CLOSE,
        FADE_IN,
        FADE_OUT,
    }

    // debug用クラス名
    private const string CLASS_NAME = "cDailyMissionUICtrl:";

    [SerializeField]
    private Animator  m_ThisAnimator    = null;
    [SerializeField]
    private CanvasGroup m_CanvasGroup = null;

    /// <summary>
    /// A request value is cleared to NONE only at the moment its trigger fires or its fade
    /// completes.
    /// </summary>
    private MissionUIAnimationStatus m_AnimationStatus = MissionUIAnimationStatus.NONE; // 現在のアニメーション状態

    [SerializeField]
    private float m_FadeTime = 0.5f;    // フェードにかかる時間
    /// <summary>
    /// Elapsed seconds of the running fade. It is reset to 0 by both fade starters and both
    /// immediate setters.
    /// </summary>
    private float m_CurrentFadeTime = 0.0f; // 現在のフェード時間


    // ミッションスクロール
    [SerializeField]
    private InfiniteScroll m_DailyMissionContentInfiniteScroll = null;
    [SerializeField]
    private CustomScrollRect m_DailyMissionContentScrollRect = null; 

    // アチーブメントがない時に表示用GO
    [SerializeField]
    private GameObject m_NoMissionGO = null;
    [SerializeField]
    private Text m_NoMissionGOText = null;

    // 受け取り期限表示用GO
    [SerializeField]
    private GameObject m_RemainingTimePanelGO = null;   // 受け取り期限表示用GO
    [SerializeField]
    private Text m_RemainingTimeText = null;
    /// <summary>
    /// Unix-time threshold read from the constants table in Awake. Event lists ending before it
    /// show a receive deadline.
    /// </summary>
    private long m_TimeStampToHideReceiveTimeLimit = 0;
    /// <summary>
    /// Format string with four placeholders, filled with month, day, hour and minute. It is loaded
    /// on the first Init and kept after that.
    /// </summary>
    private string m_ReceiveTimeLimitString = null;
    /// <summary>
    /// Local time of the deadline currently shown. It holds the daily to_time or an event's
    /// disp_end, depending on the last update.
    /// </summary>
    private DateTime m_MissionReceiveTimeLimit;

    /// <summary>
    /// Changed only through SetTabCurrency. SetClearedDisplay keys on this value, while row
    /// refreshes key on m_Category.
    /// </summary>
    private eDailyMission_TabCategory m_CurrentTabCategory = eDailyMission_TabCategory.NONE; // 現在のタブカテゴリ
    public DateTime MissionReceiveTimeLimit { get { return m_MissionReceiveTimeLimit; } }

    // エリア：一括受け取りボタン------------------------
    [SerializeField][Header("一括受け取りボタン")]
    private ButtonCtrl m_ReceiveAllMissionButton = null;
    public ButtonCtrl ReceiveAllMissionButton { get { return m_ReceiveAllMissionButton; } private set { m_ReceiveAllMissionButton = value; } }
    [SerializeField][Header("一括受け取りボタンスプライト")]
    private Sprite[] m_ReceiveAllButtonSprite = new Sprite[2];
    [SerializeField][Header("一括受け取りボタンのテキスト")]
    private Text m_ReceiveAllMissionButtonText = null;


    // エリア：バナー------------------------
    [SerializeField][Header("ミッション切り替え用バナースクローラー")]
    private cDailyMissionBannerScrollerCtrl m_BannerScrollerCtrl = null;

    // バナーの矢印ボタン：左
    public ButtonCtrl BannerArrowLeftButton { get { return m_BannerScrollerCtrl.ArrowLeftButton; } }
    // バナーの矢印ボタン：右
    public ButtonCtrl BannerArrowRightButton { get { return m_BannerScrollerCtrl.ArrowRightButton; } }
    // バナーのロードが完了しているかどうか
    public bool IsBannerLoadCompleted { get { return m_BannerScrollerCtrl.IsLoadCompleted; } }
    // バナーのロードに失敗した時のURLリスト
    public List<string> BannerErrorUrlList { get { return m_BannerScrollerCtrl.ErrorUrlList; } }
    // バナーがスクロール中かどうか
    public bool IsBannerScrolling { get { return !m_BannerScrollerCtrl.ScrollSelector.isEndScrollTime; } }
    // バナーをドラッグ中かどうか
    public bool IsBannerDragging { get { return m_BannerScrollerCtrl.ScrollSelector.IsDragging || m_BannerScrollerCtrl.ScrollSelector.moving; } }
    // 現在の切り替え用バナーのカテゴリタブ
    public eDailyMission_TabCategory CurrentBannerTabCategory { get { return m_BannerScrollerCtrl.CurrentTabCategory; } }
    // 現在のイベント関連のアチーブメント全般管理リスト用id
    public string CurrentBannerEventAchievementControlId { get { return m_BannerScrollerCtrl.CurrentEventAchievementControlId; } }
    // エリア：宝箱------------------------
    [SerializeField][Header("バナースクローラー右上に表示させるクリア数")]
    private NewCtrl m_MissionClearedCtrl = null;   

    // エリア：リスト格納------------------------
    private DailyMissionListVO m_DailyMissionListVO = null;
    /// <summary>
    /// Rebuilt by the daily UpdateList in sorted order with one blank DailyMissionVO appended, so
    /// its count is one more than the missions shown.
    /// </summary>
    private List<DailyMissionVO> m_DailyMissionVOList = new List<DailyMissionVO>();
    /// <summary>
    /// Stored by the achievement UpdateList and only null-checked there. BuildAchievementList reads
    /// the SVO lists instead of this field.
    /// </summary>
    private AchievementListVO m_AchievementListVO = null;
    /// <summary>
    /// Rows built by BuildAchievementList, ending in a blank AchievementVO. The FINISH insertion
    /// phase grows it by one row per inserted follow-up.
    /// </summary>
    private List<AchievementVO> m_AchievementVOList = new List<AchievementVO>();
    /// <summary>
    /// Refilled by SetClearedDisplay. On the daily tab it is reassigned to the list that SVO
    /// returns rather than filled in place.
    /// </summary>
    private List<string> m_ReceivePossibleIdList = new List<string>();   // 受取可能ID格納用
    public List<string> ReceivePossibleIdList { get { return m_ReceivePossibleIdList; } }
    /// <summary>
    /// Compared with event_achievement_control_id to pick the event list. It is empty for plain
    /// achievements.
    /// </summary>
    private string m_EventMissionId = string.Empty;

    // エリア：アニメーション------------------------
    public bool isAnimationFinish = false;
    /// <summary>
    /// Set by the first Init. Later Init calls only refresh the daily deadline text.
    /// </summary>
    private bool m_IsCreateList = false;                        // リストを構築済みかどうか
    /// <summary>
    /// Data source for row refreshes, BuildAchievementList and InitBanner. Init and every
    /// UpdateList overload assign it.
    /// </summary>
    private eDailyMission_TabCategory m_Category = eDailyMission_TabCategory.NONE;
    public Action<cDailyMissionContentCtrl> m_OnStartButtonClickCallback = null;        // 挑戦ボタンが押された時のコールバック
    public Action<cDailyMissionContentCtrl> m_OnInfoButtonClickCallback = null;         // 詳細ボタンが押された時のコールバック

    private enum INSERT_ANIMATION_PHASE
    {
        /// <summary>
        /// Runtime order is INIT, WAIT_FOR_RECEVIEDMARK, MOVE_DOWN, SLIDE_INIT, SLIDE, INSERT,
        /// FINISH and then back to INIT, which is not the declaration order.
        /// </summary>
        INIT,
        MOVE_DOWN,
        WAIT_FOR_RECEVIEDMARK,
        SLIDE_INIT,
        SLIDE,
        INSERT,
        FINISH,
    }
    [SerializeField]
    private INSERT_ANIMATION_PHASE m_CurrentParse = INSERT_ANIMATION_PHASE.INIT;    // 現在の動作シーケンスフラグ
    [SerializeField]
    private cDailyMissionContentCtrl m_InsertObject = null;                         // 差し込まれるオブジェクト
    [SerializeField][Header("挿入すべき場所へスクロールするスピード")]
    private float m_ScrollSpeed = 0.005f;                                           // コンテンツをスクロールさせるスピード
    [SerializeField][Header("挿入スペースを開けるベクトル")]
    private Vector3 m_SlideSpeed = new Vector3(0, -5.0f,0);                         // スライド方向スピード
    [SerializeField][Header("挿入オブジェが入ってくるスピード")]
    private Vector3 m_InsertSpeed = new Vector3(-1.5f, 0, 0);                       // 挿入オブジェを挿入直後片側に寄せる時の移動ベクトル
    private int m_SlideDownStartObjIndex = -1;                                      // 挿入位置下にあるオブジェのインデックス
    private float m_SlideDownStartObjPositionY = 0;                                 // 挿入位置下にあるオブジェのｙ座標
    private float m_TotalSideDistanceBuff = 0;                                      // 挿入オブジェの直下にあるオブジェが動いた合計移動距離
    private float m_InsertObjDefaultPosionX = 0;                                    // 挿入オブジェのデフォルト座標
    /// <summary>
    /// Overwritten from the constants table in Awake. It is the divisor that turns the scroll
    /// distance into a per-frame step.
    /// </summary>
    private int m_ScrollUpFrame = 5;                                                // ↑にスクロールさせるフレーム 
    /// <summary>
    /// Computed as 1 - index / row count. For example, row 2 of 10 gives 0.8.
    /// </summary>
    private float m_ScrollUpTargetPos = 0;                                          // ↑にスクロールさせる際の目標の正規化座標
    private bool m_IsScrollUp = false;                                              // 一番下から目標のゲームオブジェクトまでスクロールするかどうか
    private float m_ScrollSpeedThreshold = 0.000001f;                               // 丸め込みする基準値

    // 挿入アニメーションが可能となったIDと、挿入されたときの内容が格納される
    private Dictionary<int, AchievementVO> m_NewAchievements = new Dictionary<int, AchievementVO>();

    // エリア：受け取りの確認------------------------
    public string RequestReceivedAchievementId { get; set; }

    // エリア：スライダー系で必要となるマネージャー------------------------
    private List<cDailyMissionContentCtrl> m_ContentControllers = new List<cDailyMissionContentCtrl>();
    private List<SlideContentCtrl>         m_SlideContents = new List<SlideContentCtrl>();         // タブごとのスライダー保持用

    // -----外部メソッド群-----------------------------------------------

    /// <summary>
    /// アニメーション系更新
    /// </summary>
    private void UpdateOpenCloseAnimations()
    {
        // Runs every frame from Update. Each open or close request waits until the animator has
        // settled in the opposite loop state, then fires its trigger exactly once and returns to
        // NONE.
        switch( m_AnimationStatus )
        {
        case MissionUIAnimationStatus.OPEN:
            // A request made during a transition is not lost: IsClosed stays false until the
            // transition ends, so the trigger fires on a later frame instead of cutting into the
            // running animation.
            if( IsClosed() )
            {
                Open();
                m_AnimationStatus = MissionUIAnimationStatus.NONE;
            }
            break;

        case MissionUIAnimationStatus.CLOSE:
            if( IsOpened() )
            {
                Close();
                m_AnimationStatus = MissionUIAnimationStatus.NONE;
            }
            break;

        case MissionUIAnimationStatus.RIGHT_OPEN:
            if( IsRightSideClosed() )
            {
                RightOpen();
                m_AnimationStatus = MissionUIAnimationStatus.NONE;
            }
            break;

        case MissionUIAnimationStatus.RIGHT_CLOSE:
            // A right-side close also waits for FrameInLoop, the normal opened state, since no
            // separate right-opened state is checked.
            if( IsOpened() )
            {
                RightClose();
                m_AnimationStatus = MissionUIAnimationStatus.NONE;
            }
            break;

        case MissionUIAnimationStatus.FADE_OUT:
            // Fade values are not cleared here. The step methods set NONE themselves once the fade
            // time has passed.
            ScrollFadeOut();
            break;

        case MissionUIAnimationStatus.FADE_IN:
            ScrollFadeIn();
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Records the request only, while the slide-in positions are prepared right away, so they are
    /// ready before Open starts the sliders.
    /// </summary>
    public void OpenReq()
    {
        m_BaseDebug.Log( CLASS_NAME + "OpenReq" );
        m_AnimationStatus = MissionUIAnimationStatus.OPEN;
        SlideInSetUp();

    }
    /// <summary>
    /// Same as OpenReq, except that the request waits for RightFrameOutLoop and then fires RightIn.
    /// </summary>
    public void RightOpenReq()
    {
        m_BaseDebug.Log(CLASS_NAME + "RightOpenReq");
        m_AnimationStatus = MissionUIAnimationStatus.RIGHT_OPEN;
        SlideInSetUp();

    }
    /// <summary>
    /// When called directly, the trigger fires at once with no wait for FrameOutLoop. StartSlide
    /// also disables every row button until UpdateButtonsInteractivity runs.
    /// </summary>
    public void Open()
    {
        m_BaseDebug.Log( CLASS_NAME + "Open" );
        m_ThisAnimator.SetTrigger( "FrameIn" );
        StartSlide();
    }
    public void RightOpen()
    {
        m_BaseDebug.Log(CLASS_NAME + "RightOpen");
        m_ThisAnimator.SetTrigger("RightIn");
        StartSlide();
    }
    /// <summary>
    /// True only when layer 0 is not in a transition and is in FrameInLoop. A state that is still
    /// blending in returns false.
    /// </summary>
    public bool IsOpened()
    {    
        // アニメーション遷移中は常にfalse
        if( m_ThisAnimator.IsInTransition( 0 ) )
        { return false; }

        // 目的のステートにいるかどうか
        if( m_ThisAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "FrameInLoop" ) )
        { return true; }

        return false;
    }
    
    /// <summary>
    /// StopMovement halts scroll inertia first, so rows are not still moving while their slide-out
    /// start positions are taken.
    /// </summary>
    public void CloseReq()
    {
        m_BaseDebug.Log( CLASS_NAME + "CloseReq" );
        m_DailyMissionContentScrollRect.StopMovement();
        m_AnimationStatus = MissionUIAnimationStatus.CLOSE;
        SlideOutSetUp();
    }
    /// <summary>
    /// Unlike CloseReq, this prepares no slide-out, and RightClose does not start the sliders.
    /// </summary>
    public void RightCloseReq()
    {
        m_BaseDebug.Log( CLASS_NAME + "RightCloseReq" );
        m_DailyMissionContentScrollRect.StopMovement();
        m_AnimationStatus = MissionUIAnimationStatus.RIGHT_CLOSE;
    }

    /// <summary>
    /// Fires FrameOut and starts the sliders prepared by the last SlideInSetUp or SlideOutSetUp.
    /// </summary>
    public void Close()
    {
        m_BaseDebug.Log( CLASS_NAME + "Close" );
        m_ThisAnimator.SetTrigger( "FrameOut" );
        StartSlide();
    }
    public void RightClose()
    {
        m_BaseDebug.Log(CLASS_NAME + "RightClose");
        m_ThisAnimator.SetTrigger("RightOut");
    }

    /// <summary>
    /// True only when layer 0 has settled in FrameOutLoop, the state OPEN requests wait for.
    /// </summary>
    public bool IsClosed()
    {
        // アニメーション遷移中は常にfalse
        if( m_ThisAnimator.IsInTransition( 0 ) )
        { return false; }

        // 目的のステートにいるかどうか
        if( m_ThisAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "FrameOutLoop" ) )
        { return true; }

        return false;
    }
    /// <summary>
    /// True only when layer 0 has settled in RightFrameOutLoop, the state RIGHT_OPEN requests wait
    /// for.
    /// </summary>
    public bool IsRightSideClosed()
    {
        // アニメーション遷移中は常にfalse
        if (m_ThisAnimator.IsInTransition(0))
        { return false; }

        // 目的のステートにいるかどうか
        if (m_ThisAnimator.GetCurrentAnimatorStateInfo(0).IsName("RightFrameOutLoop"))
        { return true; }

        return false;
    }

    public void SetTime( float iTime )
    {
        m_BaseDebug.Log( CLASS_NAME + "SetTime" );
        // Applies to the sliders of the last SetSlideContents call. With none collected, the loop
        // does nothing.
        for( int i = 0; i < m_SlideContents.Count; i++ )
        {
            m_SlideContents[i].SetTime(iTime);
        }
    }

    public bool IsCompleteSlide()
    {
        // With no sliders, for example while the scroll is hidden, the method returns true at
        // once.
        for( int i = 0; i < m_SlideContents.Count; i++ )
        {
            if( m_SlideContents[i].IsFInish() == false )
            { return false; }   // １つでも終了していないものがあれば false
        }
        return true;
    }

    public void StartSlide()
    {
        m_BaseDebug.Log( CLASS_NAME + "StartSlide" );
        for( int i = 0; i < m_SlideContents.Count; i++ )
        {
            m_SlideContents[i].OnStartSlide();
        }

        // Row buttons stay disabled for the whole slide. UpdateButtonsInteractivity is the
        // counterpart that re-enables them.
        for( int i = 0; i < m_ContentControllers.Count; i++ )
        {
            m_ContentControllers[i].SetButtonInteractivity( false );
        }
    }

    /// <summary>
    /// スライドインの下準備
    /// </summary>
    private void SlideInSetUp()
    {
        m_BaseDebug.Log( CLASS_NAME + "SlideInSetUp" );
        // Rebuilt on every request, because pooled rows may have been activated or hidden since
        // the last slide.
        SetSlideContents();

        for( int i = 0; i < m_SlideContents.Count; i++ )
        {
            // Passes each slider's position within the list of active rows, not its pool index.
            m_SlideContents[i].SlideInSetUp( i );
        }
    }

    /// <summary>
    /// スライドアウトの下準備
    /// </summary>
    private void SlideOutSetUp()
    {
        m_BaseDebug.Log( CLASS_NAME + "SlideOutSetUp" );
        // Rebuilds the same way as the slide-in setup, so each slider gets its position among the
        // currently active rows.
        SetSlideContents();

        for( int i = 0; i < m_SlideContents.Count; i++ )
        {
            m_SlideContents[i].SlideOutSetUp( i );
        }
    }

    /// <summary>
    /// アクティブなスライダーを構築
    /// </summary>
    private void SetSlideContents()
    {
        m_BaseDebug.Log( CLASS_NAME + "SetSlideContents" );
        // Both lists are emptied before the early return, so a hidden scroll leaves no stale rows
        // for the slide, button or insertion code.
        if( m_SlideContents != null )
        {
            m_SlideContents.Clear();
            m_ContentControllers.Clear();
        }

        // スクロールが非表示の場合は何もしない
        if( m_DailyMissionContentScrollRect.gameObject.activeSelf == false )
        {
            return;
        }

        // For example, a pool of 8 items with 6 active yields 8 controllers and 6 sliders.
        int max = m_DailyMissionContentInfiniteScroll.m_ItemList.Count;

        // すべての要素のコントローラを登録し、アクティブなもののスライダーを追加
        for( int i = 0; i < max; i++ )
        {
            cDailyMissionContentCtrl l_DailyMissionContentCtrl = m_DailyMissionContentInfiniteScroll.m_ItemList[i].GetComponent<cDailyMissionContentCtrl>();
            m_ContentControllers.Add( l_DailyMissionContentCtrl );

            if (m_DailyMissionContentInfiniteScroll.m_ItemList[i].gameObject.activeSelf)
            {
                m_SlideContents.Add(l_DailyMissionContentCtrl.SlideContentCtrl);
            }
        }
    }

    /// <summary>
    /// スクロールがフェードアウトしたか？
    /// </summary>
    public bool IsFadeOut()
    {
        // Uses a less-or-equal test, which also covers alpha values snapped to 0.
        if ( m_CanvasGroup.alpha <= 0.0f ) 
        { return true; }
        else
        { return false; }
    }

    /// <summary>
    /// スクロールがフェードインしたか？
    /// </summary>
    public bool IsFadeIn()
    {
        // Becomes true once a fade-in ends, because ScrollFadeIn snaps alpha to exactly 1.
        if ( m_CanvasGroup.alpha >= 1.0f )
        { return true; }
        else
        { return false; }
    }

    /// <summary>
    /// スクロールがフェードアウト開始
    /// </summary>
    public void StartScrollFadeOut()
    {
        m_BaseDebug.Log( CLASS_NAME + "StartScrollFadeOut" );
        // The fade always starts from full opacity, whatever alpha currently is, and Update then
        // advances it.
        m_CurrentFadeTime = 0.0f;
        m_CanvasGroup.alpha = 1.0f;
        m_AnimationStatus = MissionUIAnimationStatus.FADE_OUT;
    }

    /// <summary>
    /// スクロールがフェードイン開始
    /// </summary>
    public void StartScrollFadeIn()
    {
        m_BaseDebug.Log( CLASS_NAME + "StartScrollFadeIn" );
        // The fade always starts from fully transparent, whatever alpha currently is.
        m_CurrentFadeTime = 0.0f;
        m_CanvasGroup.alpha = 0.0f;
        m_AnimationStatus = MissionUIAnimationStatus.FADE_IN;
    }



    /// <summary>
    /// スクロールが即座にフェードアウト
    /// </summary>
    public void ChangeImmediatelyScrollFadeOut()
    {
        m_BaseDebug.Log( CLASS_NAME + "ScrollFadeOut" );
        // m_AnimationStatus is left unchanged, so a fade still running keeps writing alpha on the
        // frames that follow.
        m_CurrentFadeTime = 0.0f;
        m_CanvasGroup.alpha = 0.0f;
    }
    /// <summary>
    /// スクロールが即座にフェードイン
    /// </summary>
    public void ChangeImmediatelyScrollFadeIn()
    {
        m_BaseDebug.Log( CLASS_NAME + "ScrollFadeIn" );
        // As with the immediate fade-out, a fade still in progress keeps overriding this alpha.
        m_CurrentFadeTime = 0.0f;
        m_CanvasGroup.alpha =1.0f ;
    }

    /// <summary>
    /// スクロールがフェードアウト
    /// </summary>
    private void ScrollFadeOut()
    {
        // Time.smoothDeltaTime is the smoothed frame time. With m_FadeTime 0.5, after 0.2 s alpha
        // is 1 - 0.2/0.5 = 0.6, and at 0.5 s alpha snaps to 0 and the status returns to NONE.
        m_CurrentFadeTime += Time.smoothDeltaTime;
        m_CanvasGroup.alpha = 1.0f - m_CurrentFadeTime / m_FadeTime;

        if( m_CurrentFadeTime >= m_FadeTime )
        {
            m_BaseDebug.Log( "ExitFadeOut" );
            m_CanvasGroup.alpha = 0.0f;
            m_AnimationStatus = MissionUIAnimationStatus.NONE;
            return;
        }
    }

    /// <summary>
    /// スクロールがフェードイン
    /// </summary>
    private void ScrollFadeIn()
    {
        // Mirrors the fade-out: after 0.2 s of a 0.5 s fade, alpha is 0.4, and on the final frame
        // it is snapped to exactly 1.
        m_CurrentFadeTime += Time.smoothDeltaTime;
        m_CanvasGroup.alpha = m_CurrentFadeTime / m_FadeTime;

        if( m_CurrentFadeTime >= m_FadeTime )
        {
            m_BaseDebug.Log( "ExitFadeIn" );
            m_CanvasGroup.alpha = 1.0f;
            m_AnimationStatus = MissionUIAnimationStatus.NONE;
            return;
        }
    }

    /// <summary>
    /// 現在のカテゴリタブを返す
    /// </summary>
    public eDailyMission_TabCategory CurrentTabCategory
    {
        get { return m_CurrentTabCategory; }
        // The setter is private, so SetTabCurrency is the only way the tab changes.
        private set { m_CurrentTabCategory = value; }
    }

    private void Awake()
    {
        // アチーブメントの表示・日数・受取受付終了となる期間を提示できるようにする
        m_TimeStampToHideReceiveTimeLimit = game_const_mast_Proxy.Get_long( "MISSION_TIME_STAMP_TO_HIDE_RECEIVE_TIME_LIMIT" );
        m_ScrollUpFrame = game_const_mast_Proxy.Get_int("MISSION_REWARD_ANIMATION_SCROLL_SPEED");
        m_ScrollSpeedThreshold = game_const_mast_Proxy.Get_float("MISSION_REWARD_ANIMATION_SCROLL_SPEED_THRESHOLD");

        m_ReceiveAllMissionButtonText.text = text_mast_Proxy.Get_string("DAILY_MISSION_RECEIVE_ALL_PAGE");
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="_dailyMissionListVO"></param>
    /// <param name="_initCategory"></param>
    /// <param name="_eventMissionId"></param>
    public void Init( DailyMissionListVO _dailyMissionListVO, eDailyMission_TabCategory _initCategory, string _eventMissionId)
    {
        // The format string is fetched on the first call and kept for the deadline text of all
        // later updates.
        if( StringExtension.IsNullOrNullStringOrEmpty( m_ReceiveTimeLimitString ) )
        {
            m_ReceiveTimeLimitString = text_mast_Proxy.Get_string( "DAILY_MISSION_RESET_TIME" );
        }

        // すでに一度呼ばれていたら、受取期限表示のみ更新
        if( m_IsCreateList == true )
        {
            // Repeat calls read SVO.dailyMission_list directly, ignoring the list, category and id
            // passed in.
            m_MissionReceiveTimeLimit = TimeUtil.ConvertUnixtimeToLocalDateTime( SVO.dailyMission_list.to_time );
            m_RemainingTimeText.text = string.Format( m_ReceiveTimeLimitString, m_MissionReceiveTimeLimit.Month, m_MissionReceiveTimeLimit.Day, m_MissionReceiveTimeLimit.Hour, m_MissionReceiveTimeLimit.Minute );

            return;
        }

        m_BaseDebug.Log( CLASS_NAME + "Init" );
        // Registers this controller and its scroll rect with the InfiniteScroll once, guarded by
        // the flag set on the next line.
        m_DailyMissionContentInfiniteScroll.InitForLimited( this, m_DailyMissionContentScrollRect, 0 );
        m_IsCreateList = true;

        m_DailyMissionListVO = _dailyMissionListVO;
        // to_time is a Unix timestamp converted to local time for display.
        m_MissionReceiveTimeLimit = TimeUtil.ConvertUnixtimeToLocalDateTime( _dailyMissionListVO.to_time );

        // 受取期限表示
        m_RemainingTimeText.text = string.Format( m_ReceiveTimeLimitString, m_MissionReceiveTimeLimit.Month, m_MissionReceiveTimeLimit.Day, m_MissionReceiveTimeLimit.Hour, m_MissionReceiveTimeLimit.Minute );


        // Only stored here. The list itself is built by a later UpdateList call, and InitBanner
        // reads both values.
        m_Category = _initCategory;
        m_EventMissionId = _eventMissionId;

        // ミッションが見つからない時に表示用
        m_NoMissionGOText.text = text_mast_Proxy.Get_string( "DAILY_MISSION_SEARCH_NOTHING" );
    }

    /// <summary>
    /// 対象カテゴリのクリア数を表示する。
    /// </summary>
    public void SetClearedDisplay()
    {
        // Keyed by the tab category, not m_Category. For achievements and events it counts rows
        // with a nonzero achievement_dt and a zero incentive_receive_dt; for example, rows (5, 0),
        // (5, 7) and (0, 0) give a count of 1. Any other tab leaves the count at 0.
        m_ReceivePossibleIdList.Clear();

        int clearCount = 0;

        switch( CurrentTabCategory )
        {
        case eDailyMission_TabCategory.DAILY_MISSION:
            clearCount = SVO.dailyMission_list.GetClearedCount();
            m_ReceivePossibleIdList = SVO.dailyMission_list.GetCleardMissionIdList();
            break;

        case eDailyMission_TabCategory.ACHIEVEMENT:
        case eDailyMission_TabCategory.EVENT_MISSION:

            for( int i = 0; i < m_AchievementVOList.Count; i++ )
            {
                if( m_AchievementVOList[i].achievement_dt != 0 && m_AchievementVOList[i].incentive_receive_dt == 0 )
                {
                    m_ReceivePossibleIdList.Add( m_AchievementVOList[i].achievement_id );
                    ++clearCount;
                }
            }
            break;
        }
        // The same count drives the badge and the button, and the button is enabled only when the
        // count is positive.
        m_MissionClearedCtrl.Set( clearCount );

        // 一括受け取りボタン
        SetReceiveAllMissionButtonEnable( clearCount > 0 );
    }

    private void SetReceiveAllMissionButtonEnable( bool enable )
    {
        // Interactivity is set here, and the sprite, text color and outline color are set
        // explicitly below for each state.
        m_ReceiveAllMissionButton.SetInteractiveExceptColor( enable );

        if( enable == true )
        {
            m_ReceiveAllMissionButton.SetImageSprite( m_ReceiveAllButtonSprite[1] );
            m_ReceiveAllMissionButton.SetTextColor( OutGameConst.ValidCollectivelyReceiveColorText );
            m_ReceiveAllMissionButton.SetTextOutlineColor(OutGameConst.ValidCollectivelyReceiveColorOutline);
        }
        else
        {
            m_ReceiveAllMissionButton.SetImageSprite( m_ReceiveAllButtonSprite[0] );
            m_ReceiveAllMissionButton.SetTextColor( OutGameConst.InvalidCollectivelyReceiveColorText );
            m_ReceiveAllMissionButton.SetTextOutlineColor(OutGameConst.InvalidCollectivelyReceiveColorOutline);
        }
    }

    /// <summary>
    /// Reads the daily list stored by Init or the daily UpdateList. It can differ from
    /// MissionReceiveTimeLimit, which may hold an event deadline.
    /// </summary>
    public DateTime GetDailyMissionTimeLimit()
    {
        return TimeUtil.ConvertUnixtimeToLocalDateTime( m_DailyMissionListVO.to_time );
    }

    /// <summary>
    /// 要素のセットアップ完了後の処理
    /// </summary>
    public void OnPostSetupItems()
    {
        m_BaseDebug.Log( CLASS_NAME + "OnPostSetupItems" );

        // OnUpdateItemのListenerを登録
        m_DailyMissionContentInfiniteScroll.onUpdateItem.AddListener( OnUpdateItem );
    }

    /// <summary>
    /// インスタンスのデータを更新する
    /// </summary>
    /// <param name="itemIndex"></param>
    /// <param name="obj"></param>
    public void OnUpdateItem( int itemIndex, GameObject obj )
    {
        // Called for each pooled row with its data index. With m_Category at NONE, nothing is
        // updated.
        switch( m_Category )
        {
        case eDailyMission_TabCategory.DAILY_MISSION:
            _updateItemWithDaily( itemIndex, obj );
            break;

        case eDailyMission_TabCategory.ACHIEVEMENT:
        case eDailyMission_TabCategory.EVENT_MISSION:
            _updateItemWithAchievement( itemIndex, obj );
            break;
        }
    }

    private void _updateItemWithDaily( int itemIndex, GameObject obj )
    {
        if( m_DailyMissionVOList == null )
        { return; }

        // An empty list hides the scroll and shows the no-mission view on every row refresh.
        if( m_DailyMissionVOList.Count == 0 )
        {
            m_DailyMissionContentScrollRect.gameObject.SetActive( false );
            m_NoMissionGO.SetActive( true );
            return;
        }
        else
        {
            m_DailyMissionContentScrollRect.gameObject.SetActive( true );
            m_NoMissionGO.SetActive( false );
        }

        // Called after the active states change, so the overlays follow the new visibility.
        CheckScrollAlphaDisable();
        cDailyMissionContentCtrl l_DailyMissionContentCtrl = obj.GetComponent<cDailyMissionContentCtrl>();

        // 配列範囲外の場合は表示しない
        if( itemIndex < 0 || itemIndex >= m_DailyMissionVOList.Count )
        {
            l_DailyMissionContentCtrl.SlideContentCtrl.SetForceFinish();
            obj.SetActive( false );
            return;
        }

        obj.SetActive( true );
        DailyMissionVO l_DailyMissionVO = m_DailyMissionVOList[itemIndex];

        // The callbacks are attached on every refresh because a pooled object may now show a
        // different mission.
        l_DailyMissionContentCtrl.Set( itemIndex, l_DailyMissionVO, this );
        l_DailyMissionContentCtrl.SetOnStartButtonClickCallback( OnStartButtonClickCallback );
        l_DailyMissionContentCtrl.SetOnInfoButtonClickCallback( OnInfoButtonClickCallback );
    }

    private void _updateItemWithAchievement( int itemIndex, GameObject obj )
    {
        if( m_AchievementVOList == null )
        { return; }

        // Same empty-list handling as the daily rows, applied to the achievement list.
        if( m_AchievementVOList.Count == 0 )
        {
            m_DailyMissionContentScrollRect.gameObject.SetActive( false );
            m_NoMissionGO.SetActive( true );
            return;
        }
        else
        {
            m_DailyMissionContentScrollRect.gameObject.SetActive( true );
            m_NoMissionGO.SetActive( false );
        }

        CheckScrollAlphaDisable();
        cDailyMissionContentCtrl l_DailyMissionContentCtrl = obj.GetComponent<cDailyMissionContentCtrl>();

        // 配列範囲外の場合は表示しない
        if( itemIndex < 0 || itemIndex >= m_AchievementVOList.Count )
        {
            // Same out-of-range handling as the daily rows: the slider is forced finished and the
            // object hidden.
            l_DailyMissionContentCtrl.SlideContentCtrl.SetForceFinish();
            obj.SetActive( false );
            return;
        }

        obj.SetActive( true );
        AchievementVO l_AchievementVO = m_AchievementVOList[itemIndex];

        // 受け取った場合は表示を更新する。
        if( RequestReceivedAchievementId != null
        && RequestReceivedAchievementId == l_AchievementVO.achievement_id )
        {
            l_DailyMissionContentCtrl.IsNeedUpdate = true;
            RequestReceivedAchievementId = string.Empty;
        }

        l_DailyMissionContentCtrl.Set( itemIndex, l_AchievementVO, this );
        l_DailyMissionContentCtrl.SetOnStartButtonClickCallback( OnStartButtonClickCallback );
        l_DailyMissionContentCtrl.SetOnInfoButtonClickCallback( OnInfoButtonClickCallback );

    }

    /// <summary>
    /// デイリーミッションのリストを更新する
    /// </summary>
    /// <param name="_dailyMissionListVO"></param>
    public void UpdateList( DailyMissionListVO _dailyMissionListVO )
    {
        // The category is switched first, so row refreshes triggered below read from the daily
        // list.
        m_Category = eDailyMission_TabCategory.DAILY_MISSION;

        m_DailyMissionListVO = _dailyMissionListVO;

        m_RemainingTimePanelGO.SetActive(true);
        m_MissionReceiveTimeLimit = TimeUtil.ConvertUnixtimeToLocalDateTime( _dailyMissionListVO.to_time );
        m_RemainingTimeText.text = string.Format( m_ReceiveTimeLimitString, m_MissionReceiveTimeLimit.Month, m_MissionReceiveTimeLimit.Day, m_MissionReceiveTimeLimit.Hour, m_MissionReceiveTimeLimit.Minute );


        if( m_DailyMissionListVO == null )
        {
            m_DailyMissionContentScrollRect.gameObject.SetActive( false );
            m_NoMissionGO.SetActive( true );
            return;
        }
        else
        {
            m_NoMissionGO.SetActive( false );
        }

        CheckScrollAlphaDisable();
        if( m_DailyMissionVOList != null )
        {
            m_DailyMissionVOList.Clear();
            // A new list replaces the old one, so the rows start from an empty set each time.
            m_DailyMissionVOList = new List<DailyMissionVO>();

            // ソートを行う 受取可能、未達成、受取済でソートする
            List<DailyMissionVO> receiveAbleMissions = new List<DailyMissionVO>();
            List<DailyMissionVO> unAttainMissions = new List<DailyMissionVO>();
            List<DailyMissionVO> receivedMissions = new List<DailyMissionVO>();

            // Groups are filled in server order. For example, states [RECEIVED a, ATTAINED b,
            // UN_ATTAIN c, ATTAINED d] give b, d, c, a and then the blank row.
            for( int i = 0;i < _dailyMissionListVO.mission_list.Count ;i++ )
            {
                if( _dailyMissionListVO.mission_list[i].clear_state == eDailyMissionContentClearState.ATTAINED )
                {
                    receiveAbleMissions.Add( _dailyMissionListVO.mission_list[i] );
                }
                else if( _dailyMissionListVO.mission_list[i].clear_state == eDailyMissionContentClearState.UN_ATTAIN )
                {
                    unAttainMissions.Add( _dailyMissionListVO.mission_list[i] );
                }
                else if( _dailyMissionListVO.mission_list[i].clear_state == eDailyMissionContentClearState.RECEIVED )
                {
                    receivedMissions.Add( _dailyMissionListVO.mission_list[i] );
                }
                else
                {
                    // An unknown state logs and returns with the list left empty and the scroll
                    // not refreshed.
                    m_BaseDebug.LogErrorFormat( "ミッション状況が不正です clear_state{0}" , _dailyMissionListVO.mission_list[i].clear_state );
                    return;
                }
            }

            m_DailyMissionVOList.AddRange(receiveAbleMissions);
            m_DailyMissionVOList.AddRange(unAttainMissions);
            m_DailyMissionVOList.AddRange(receivedMissions);

            // The blank trailing row is counted in the item total passed to the scroll.
            DailyMissionVO l_NullVO = new DailyMissionVO();
            m_DailyMissionVOList.Add( l_NullVO );
        }
        // Full rebuilds pass true here, while the insertion refreshes in UpdateAchievementList and
        // FINISH pass false.
        m_DailyMissionContentInfiniteScroll.UpdateList( this, m_DailyMissionContentScrollRect.content, m_DailyMissionVOList.Count, true );
    }

    public void BuildAchievementList()
    {
        // Rows come from SVO, chosen by m_Category and m_EventMissionId. Every source entry has
        // its next_achievement_vo link reset before the new links are made.
        if( m_AchievementVOList == null )
        { return; }

        m_AchievementVOList.Clear();

        // カテゴリ判定
        AchievementListVO l_AchievementListVO = null;

        if( m_Category == eDailyMission_TabCategory.EVENT_MISSION )
        {
            for( int i = 0; i < SVO.event_achievement_list.Count; i++ )
            {
                // Takes the first event list whose control id matches. If none matches, the list
                // stays null and the error below is logged.
                if( m_EventMissionId.Equals( SVO.event_achievement_list[i].event_achievement_control_id ) )
                {
                    l_AchievementListVO = SVO.event_achievement_list[i];
                    break;
                }
            }
        }
        else
        {
            l_AchievementListVO = SVO.achievement_list;
        }

        if( l_AchievementListVO == null )
        {
            m_BaseDebug.LogErrorFormat( "アチーブメントリストが見つかりません!! category:{0}, id:{1}", m_Category, m_EventMissionId );
            return;
        }

        // The last entry that was listed or chained. Level-above-1 entries of the same series are
        // compared against it.
        AchievementVO l_NonReceiveableVO = null;

        // 受取可能
        List<AchievementVO> l_BeforeAchievementList = new List<AchievementVO>();
        // 受取済
        List<AchievementVO> l_AfterAchievementList = new List<AchievementVO>();
        // 未達成
        List<AchievementVO> l_ReceivedAchievementList = new List<AchievementVO>();

        for( int i = 0; i < l_AchievementListVO.list.Count; i++ )
        {
            l_AchievementListVO.list[i].next_achievement_vo = null;
            achievement_mast_VO achievement_mast_vo = achievement_mast_proxy.GetById( l_AchievementListVO.list[i].achievement_id );
            if( achievement_mast_vo == null )
            {
                m_BaseDebug.LogErrorFormat( "対象のアチーブメントが見つかりません！！ id:{0}", l_AchievementListVO.list[i].achievement_id );
                continue;
            }

            // 同じカテゴリの連続するアチーブメントは直前のものに繋げる
            if( achievement_mast_vo.level != 1 && l_NonReceiveableVO != null )
            {
                // The predecessor always passed the master lookup above, so its master record was
                // found before.
                achievement_mast_VO before_mast_vo = achievement_mast_proxy.GetById( l_NonReceiveableVO.achievement_id );
                if( before_mast_vo.achievement_category == achievement_mast_vo.achievement_category
                && before_mast_vo.achievement_category_num == achievement_mast_vo.achievement_category_num )
                {
                    if( l_NonReceiveableVO.achievement_dt == 0 )
                    {
                        // The predecessor is not advanced here, so every later level of the same
                        // series is skipped against that same unachieved entry.
                        continue;
                    }
                    else
                    {
                        if( l_NonReceiveableVO.achievement_dt != 0 && l_NonReceiveableVO.incentive_receive_dt == 0 )
                        {
                            l_NonReceiveableVO.next_achievement_vo = l_AchievementListVO.list[i];
                            l_NonReceiveableVO = l_AchievementListVO.list[i];
                            continue;
                        }
                    }
                }
            }

            // ソートを行う 受取可能、未達成、受取済でソートする
            if( l_AchievementListVO.list[i].achievement_dt != 0 )
            {
                if( l_AchievementListVO.list[i].incentive_receive_dt == 0 )
                {
                    l_BeforeAchievementList.Add( l_AchievementListVO.list[i] );
                }
                else
                {
                    l_AfterAchievementList.Add( l_AchievementListVO.list[i] );
                }
            }
            else
            {
                l_ReceivedAchievementList.Add( l_AchievementListVO.list[i] );
            }

            l_NonReceiveableVO = l_AchievementListVO.list[i];
        }

        // The output order is receivable rows, then unachieved rows, then received rows.
        for( int i = 0; i < l_BeforeAchievementList.Count; i++ )
        {
            m_AchievementVOList.Add( l_BeforeAchievementList[i] );
        }

        for( int i = 0; i < l_ReceivedAchievementList.Count; i++ )
        {
            m_AchievementVOList.Add( l_ReceivedAchievementList[i] );
        }

        for( int i = 0; i < l_AfterAchievementList.Count; i++ )
        {
            m_AchievementVOList.Add( l_AfterAchievementList[i] );
        }

        // The blank row ends the list, matching the daily list layout.
        AchievementVO l_NullVO = new AchievementVO();
        m_AchievementVOList.Add( l_NullVO );
    }

    public void UpdateList( AchievementListVO _achievementListVO, string _eventMissionId = "" )
    {
        m_RemainingTimePanelGO.SetActive(false);
        // An empty event id means plain achievements, with no deadline panel. Any other id makes
        // this an event list.
        if( StringExtension.IsNullOrNullStringOrEmpty( _eventMissionId ) )
        {
            m_Category = eDailyMission_TabCategory.ACHIEVEMENT;
            m_EventMissionId = string.Empty;
        }
        else
        {
            m_Category = eDailyMission_TabCategory.EVENT_MISSION;
            m_EventMissionId = _eventMissionId;
            // The deadline is shown only when disp_end is below the threshold from the constants
            // table.
            if( _achievementListVO.disp_end < m_TimeStampToHideReceiveTimeLimit )
            {
                m_RemainingTimePanelGO.SetActive( true );
                m_MissionReceiveTimeLimit = TimeUtil.ConvertUnixtimeToLocalDateTime( _achievementListVO.disp_end );
                
                // 受取期限表示
                m_RemainingTimeText.text = string.Format( m_ReceiveTimeLimitString, m_MissionReceiveTimeLimit.Month, m_MissionReceiveTimeLimit.Day, m_MissionReceiveTimeLimit.Hour, m_MissionReceiveTimeLimit.Minute );
            }
        }

        m_AchievementListVO = _achievementListVO;

        // 実態が無いときはゼロクリア
        if( m_AchievementListVO == null )
        {
            m_DailyMissionContentScrollRect.gameObject.SetActive( false );
            m_NoMissionGO.SetActive( true );
            return;
        }
        else
        {
            m_NoMissionGO.SetActive( false );
        }

        CheckScrollAlphaDisable();
        // The rows are rebuilt from the SVO lists selected by m_Category and m_EventMissionId.
        BuildAchievementList();

        m_DailyMissionContentInfiniteScroll.UpdateList( this, m_DailyMissionContentScrollRect.content, m_AchievementVOList.Count, true );
    }


    /// <summary>
    /// アチーブメントの差し込みリストを作り、差し込むかどうか
    /// </summary>
    public bool UpdateAchievementList()
    {
        // Queues each row that is achieved, received and still linked to a next achievement, then
        // clears the link so it is queued only once. For example, row 0 received with next X gives
        // {0: X}.
        m_NewAchievements.Clear();

        for( int i = 0; i < m_AchievementVOList.Count; i++ )
        {
            if( m_AchievementVOList[i].achievement_dt != 0
            && m_AchievementVOList[i].incentive_receive_dt != 0
            && m_AchievementVOList[i].next_achievement_vo != null )
            {
                m_NewAchievements.Add( i, m_AchievementVOList[i].next_achievement_vo );
                isAnimationFinish = false;                                              // アニメーション終了データをリセット
                // The phase and finish flag are reset only when something is queued, so an empty
                // result leaves isAnimationFinish as it was.
                m_CurrentParse = INSERT_ANIMATION_PHASE.INIT;                          // 受取済みアチーブメントが開かれた状態で残っていたとしても Init になるよう調整
                m_AchievementVOList[i].next_achievement_vo = null;
            }
        }
        m_DailyMissionContentInfiniteScroll.UpdateList( this, m_DailyMissionContentScrollRect.content, m_AchievementVOList.Count, false );
        // The scroll is refreshed without a full rebuild, and the return value tells the caller
        // whether to start driving UpdateInsertAnimationMode.
        return ( m_NewAchievements.Count > 0 );
    }

    public void UpdateList()
    {
        // Handles an event tab with no data: it shows the no-mission view and leaves the stored
        // lists as they are.
        m_Category = eDailyMission_TabCategory.EVENT_MISSION;

        m_RemainingTimePanelGO.SetActive( false );
        m_DailyMissionContentScrollRect.gameObject.SetActive( false );
        m_NoMissionGO.SetActive( true );
        CheckScrollAlphaDisable();
    }

    /// <summary>
    /// カテゴリタブの表示にする
    /// </summary>
    /// <param name="_currentTab"></param>
    public void SetTabCurrency( eDailyMission_TabCategory _currentTab )
    {
        m_BaseDebug.Log( CLASS_NAME + "SetTabDisplay:" + _currentTab.ToString() );

        // Also records a DAILY_MISSION_VIEW log entry with the tab's integer value as category_id.
        CurrentTabCategory = _currentTab;
        SA.m_HadoopLogManager.Add( "DAILY_MISSION_VIEW", "category_id", ((int)CurrentTabCategory).ToString() );
    }

 
    /// <summary>
    /// 挑戦ボタンが押された時のコールバック関数を指定
    /// </summary>
    /// <param name="a_OnStartButtonClickCallback"></param>
    public void SetOnStartButtonClickCallback( Action<cDailyMissionContentCtrl> a_OnStartButtonClickCallback )
    {
        m_BaseDebug.Log( CLASS_NAME + "SetOnStartButtonClickCallback" );
        // Rows are given the private wrapper, not this delegate, so replacing it later also
        // affects rows set up earlier.
        m_OnStartButtonClickCallback = a_OnStartButtonClickCallback;
    }

    private void OnStartButtonClickCallback( cDailyMissionContentCtrl _dailyMissionContent)
    {
        m_BaseDebug.Log( CLASS_NAME + "OnStartButtonClickCallback" );
        // Reads the field at call time, so the delegate set most recently is the one that runs.
        m_OnStartButtonClickCallback( _dailyMissionContent );
    }

    /// <summary>
    /// 詳細ボタンが押された時のコールバック関数を指定。
    /// </summary>
    /// <param name="a_OnInfoButtonClickCallback"></param>
    public void SetOnInfoButtonClickCallback( Action<cDailyMissionContentCtrl> a_OnInfoButtonClickCallback )
    {
        m_BaseDebug.Log( CLASS_NAME + "SetOnInfoButtonClickCallback" );
        m_OnInfoButtonClickCallback = a_OnInfoButtonClickCallback;
    }

    private void OnInfoButtonClickCallback( cDailyMissionContentCtrl _dailyMissionContent )
    {
        m_BaseDebug.Log( CLASS_NAME + "OnInfoButtonClickCallback" );
        // Forwards to the info delegate current at the time of the click.
        m_OnInfoButtonClickCallback( _dailyMissionContent );
    }   

    public void UpdateButtonsInteractivity()
    {
        // Works on the controllers from the last SetSlideContents. Rows with an empty m_ID, such
        // as the blank trailing row, stay disabled.
        if( m_ContentControllers == null || m_ContentControllers.Count <= 0 )
        { return; }

        for( int j = 0; j < m_ContentControllers.Count; j++ )
        {
            if( !StringExtension.IsNullOrNullStringOrEmpty( m_ContentControllers[j].m_ID ) )
            {
                m_ContentControllers[j].SetButtonInteractivity( true );
            }
            else
            {
                m_ContentControllers[j].SetButtonInteractivity( false );
            }
        }
    }

    #region アチーブメント関係のメソッド一覧
    /// <summary>
    /// The owner calls this once per frame. It takes one entry from the dictionary and advances its
    /// phase by one step, and it sets isAnimationFinish once no entries remain.
    /// </summary>
    public void UpdateInsertAnimationMode()
    {
        // 差し込みアニメーションは1件ずつ処理する
        if( m_NewAchievements.Count > 0 )
        {
            foreach( KeyValuePair<int, AchievementVO> node in m_NewAchievements )
            {
                InsertAnimation( node.Key, node.Value );
                break;
            }
        }
        else
        {
            isAnimationFinish = true;
        }
    }

    /// <summary>
    /// アチーブメントの挿入アニメーション
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_target"></param>
    private void InsertAnimation( int _index, AchievementVO _target )
    {
        // All progress is kept in fields. The same index and target come back each frame until
        // FINISH removes the entry.
        if( m_InsertObject == null )
        {
            m_BaseDebug.LogWarning( "m_InsertObject is null!!" );
            return;
        }

        switch( m_CurrentParse )
        {
        case INSERT_ANIMATION_PHASE.INIT:

            m_ScrollUpTargetPos = 0;
            m_SlideDownStartObjIndex = -1;
            m_SlideDownStartObjPositionY = 0;
            m_TotalSideDistanceBuff = 0;
            // The insert object's starting local x is remembered so it can be restored after the
            // slide-in.
            m_InsertObjDefaultPosionX = m_InsertObject.transform.localPosition.x;

            if( m_InsertObject != null )
            {
                m_InsertObject.Init( _target, this );
            }

            // The row's follow-up content is prepared before any movement starts.
            m_CurrentParse = INSERT_ANIMATION_PHASE.WAIT_FOR_RECEVIEDMARK;
            break;

        // 受け取り済みマークが表示されるのを待つ
        case INSERT_ANIMATION_PHASE.WAIT_FOR_RECEVIEDMARK:
            bool isExist = false;
            // Waits for the row showing the received achievement to finish its received animation
            // before scrolling.
            for( int i = 0; i < m_ContentControllers.Count; i++ )
            {
                // ボタンに何も設定されていない場合は、次の要素を参照
                if( m_ContentControllers[i].ThisAchievementVO == null )
                {
                    continue;
                }

                if( m_ContentControllers[i].ThisAchievementVO.achievement_id == m_AchievementVOList[_index].achievement_id )
                {
                    isExist = true;

                    if( m_ContentControllers[i].IsReceivedAnimeEnd() )
                    {
                        m_CurrentParse = INSERT_ANIMATION_PHASE.MOVE_DOWN;
                        // For example, index 2 of 10 rows gives a target of 0.8; from position 1.0
                        // with m_ScrollUpFrame 5, the step is 0.2 / 5 = 0.04 per frame.
                        m_ScrollUpTargetPos = 1.0f - (float)_index / (float)m_AchievementVOList.Count;
                        m_ScrollSpeed = ( m_DailyMissionContentScrollRect.verticalNormalizedPosition - m_ScrollUpTargetPos ) / m_ScrollUpFrame;
                        m_IsScrollUp = true;

                        // 丸め込み
                        if( Mathf.Abs( m_ScrollSpeed ) <= m_ScrollSpeedThreshold )
                        {
                            m_BaseDebug.Log( "***丸め込み***" );
                            m_ScrollSpeed = 0;
                            m_IsScrollUp = false;
                        }

                        break;
                    }
                }
            }

            // If no row shows the id, all row ids are logged and the phase stays in the wait
            // state, retrying on the next call.
            if( !isExist )
            {
                m_BaseDebug.LogError( "*****一致するIDがありません*****" );
                m_BaseDebug.LogError( "ID群" );
                for(int i = 0;i < m_ContentControllers.Count;i++)
                {
                    if( m_ContentControllers[i].ThisAchievementVO == null )
                    {
                        continue;
                    }
                    m_BaseDebug.LogError( m_ContentControllers[i].ThisAchievementVO.achievement_id );
                }
                m_BaseDebug.LogErrorFormat( "index{0}, 指定ID{1}",_index, m_AchievementVOList[_index].achievement_id );
            }

            break;

        case INSERT_ANIMATION_PHASE.MOVE_DOWN:
            // Steps down toward the target each frame, taking about five frames in the example
            // above, and moves on once it reaches or passes the target.
            if( m_DailyMissionContentScrollRect.verticalNormalizedPosition > m_ScrollUpTargetPos && m_IsScrollUp == true )
            {
                float colculate = m_DailyMissionContentScrollRect.verticalNormalizedPosition;
                m_DailyMissionContentScrollRect.verticalNormalizedPosition -= m_ScrollSpeed;

                // 0未満にしない
                if( m_DailyMissionContentScrollRect.verticalNormalizedPosition <= 0 )
                {
                    m_DailyMissionContentScrollRect.verticalNormalizedPosition = 0;
                }

                // If the position did not change, for example when held at 0 by the clamp, the
                // phase advances instead of waiting.
                if( Mathf.Abs( colculate - m_DailyMissionContentScrollRect.verticalNormalizedPosition ) <= 0 )
                {
                    m_CurrentParse = INSERT_ANIMATION_PHASE.SLIDE_INIT;
                }
            }
            else
            {
                m_CurrentParse = INSERT_ANIMATION_PHASE.SLIDE_INIT;
            }
            break;

        case INSERT_ANIMATION_PHASE.SLIDE_INIT:
            // 挿入位置のオブジェクトのインデックスを取得
            for( int i = 0; i < m_ContentControllers.Count; i++ )
            {
                // The index found is a pool index into m_ContentControllers, not the data index.
                if( m_ContentControllers[i].gameObject.activeInHierarchy && m_ContentControllers[i].ThisAchievementVO.achievement_id == m_AchievementVOList[_index].achievement_id )
                {
                    m_SlideDownStartObjIndex = i;
                    break;
                }
            }

            // 挿入するオブジェクトの座標を初期化する
            if( _index < m_AchievementVOList.Count - 1 )
            {
                // 挿入対象の後の位置（長さ不定）からスタートする
                m_InsertObject.gameObject.transform.position = m_ContentControllers[ ( m_SlideDownStartObjIndex + 1 ) % m_ContentControllers.Count  ].gameObject.transform.position;
            }
            else
            {
                // 挿入対象の位置（長さ不定）からスタートする
                m_InsertObject.gameObject.transform.position = m_ContentControllers[ m_SlideDownStartObjIndex ].gameObject.transform.position;
            }
            m_InsertObject.transform.SetLocalPositionX( m_InsertObjDefaultPosionX );
            m_InsertObject.gameObject.SetActive( true );

            // ステップ確認
            if( m_SlideDownStartObjIndex < 0 )
            {
                // 初期化失敗
                m_BaseDebug.LogWarning( "slideDownStartObjIndex 取得失敗" );
            }
            else
            {
                // If the lookup failed, a warning is logged and this phase repeats on the next
                // call.
                m_SlideDownStartObjPositionY = m_ContentControllers[ m_SlideDownStartObjIndex ].gameObject.transform.localPosition.y;
                // The insert object's height is the distance to open. With a height of 100 and a
                // slide y of -5, SLIDE runs for 20 frames.
                m_TotalSideDistanceBuff = m_InsertObject.GetComponent<RectTransform>().sizeDelta.y;
                m_CurrentParse = INSERT_ANIMATION_PHASE.SLIDE;
            }
            break;

        // Each frame, every row except the matched one whose local y is below the matched row
        // moves by m_SlideSpeed, opening a gap under it.
        case INSERT_ANIMATION_PHASE.SLIDE:
            // 全てのオブジェクトを対象にする
            for( int i = 0; i < m_ContentControllers.Count; i++ )
            {
                if( _index < m_AchievementVOList.Count )
                {
                    // 挿入位置下以外のものはｙ座標が挿入位置下のｙ座標より小さくなったら座標加算
                    if( i != m_SlideDownStartObjIndex )
                    {
                        if( m_ContentControllers[i].transform.localPosition.y < m_SlideDownStartObjPositionY )
                        {
                            m_ContentControllers[i].transform.localPosition += m_SlideSpeed;
                        }
                    }
                }
                else if( m_ContentControllers[i].transform.localPosition.y >= m_SlideDownStartObjPositionY )
                {
                    m_ContentControllers[i].transform.localPosition -= m_SlideSpeed;
                }
            }

            // m_SlideSpeed.y is negative by default, so this counts the remaining distance down to
            // 0.
            m_TotalSideDistanceBuff += m_SlideSpeed.y;

            if( m_TotalSideDistanceBuff <= 0.0f )
            {
                m_CurrentParse = INSERT_ANIMATION_PHASE.INSERT;
            }
            break;

        case INSERT_ANIMATION_PHASE.INSERT:
            // Moves the row each frame until it passes the x of pool entry 0, then snaps it
            // exactly to that x.
            m_InsertObject.gameObject.transform.position += m_InsertSpeed;

            if( m_InsertObject.gameObject.transform.position.x < m_ContentControllers[0].transform.position.x )
            {
                m_InsertObject.gameObject.transform.SetPositionX( m_ContentControllers[0].transform.position.x );
                m_CurrentParse = INSERT_ANIMATION_PHASE.FINISH;
            }
            break;

        case INSERT_ANIMATION_PHASE.FINISH:
            // The follow-up achievement is placed directly after the received one. Afterwards,
            // keys in m_NewAchievements below this row are moved down by one row.
            m_AchievementVOList.Insert( _index + 1, _target );
            // For example, with pending {2: A, 5: B}, finishing entry 2 inserts A at row 3 and
            // moves B's row from 5 to 6, so B's key becomes 6 while keys at or below 2 stay the
            // same.
            m_NewAchievements.Remove( _index );
            Dictionary<int, AchievementVO> l_ShiftedAchievements = new Dictionary<int, AchievementVO>();
            foreach( KeyValuePair<int, AchievementVO> pending in m_NewAchievements )
            {
                l_ShiftedAchievements.Add( pending.Key > _index ? pending.Key + 1 : pending.Key, pending.Value );
            }
            m_NewAchievements = l_ShiftedAchievements;
            // The scroll is refreshed with the new count, and the cleared count is recomputed from
            // the updated rows.
            m_DailyMissionContentInfiniteScroll.UpdateList( this, m_DailyMissionContentScrollRect.content, m_AchievementVOList.Count, false );
            SetClearedDisplay();

            // The phase returns to INIT, so the next pending entry starts on the next call.
            m_InsertObject.gameObject.SetActive( false );
            m_InsertObject.transform.SetLocalPositionX( m_InsertObjDefaultPosionX );
            m_CurrentParse = INSERT_ANIMATION_PHASE.INIT;

            break;
        }
    }
    #endregion


    /// <summary>
    /// デイリーミッションのリストの受け取り可能なミッションを受け取り済みにしてデータを更新
    /// </summary>
    /// <param name="receivePossibleId"></param>
    public void UpdateDailyMissionVOListToReceiveAll( string receivePossibleId )
    {
        // Updates only the first matching row in place: it sets the receive time to now and marks
        // the row RECEIVED. The list is not re-sorted, and an id with no match changes nothing.
        for( int i = 0 ; i < m_DailyMissionVOList.Count; i++ )
        {
            if( m_DailyMissionVOList[i].daily_mission_id.Equals( receivePossibleId ) == false )
            {
                continue;
            }
            m_DailyMissionVOList[i].UpdateReceiveDt( (long)TimeUtil.GetNowUnixTimeStamp() );
            m_DailyMissionVOList[i].clear_state = eDailyMissionContentClearState.RECEIVED;
            break;
        }
    }

    /// <summary>
    /// アチーブメントのリストの受け取り可能なミッションを受け取り済みにしてデータを更新
    /// </summary>
    /// <param name="receivePossibleId"></param>
    public void UpdateAchievementVOListToReceiveAll( string receivePossibleId )
    {
        // Sets the receive time of the first matching row in place. The rows are not re-sorted,
        // and an unmatched id changes nothing.
        for( int i = 0; i < m_AchievementVOList.Count; i++ )
        {
            if( m_AchievementVOList[i].achievement_id.Equals( receivePossibleId ) == false )
            {
                continue;
            }
            m_AchievementVOList[i].UpdateIncentiveReceiveDt( (long)TimeUtil.GetNowUnixTimeStamp() );
            break;
        }
    }

    public void CheckScrollAlphaDisable()
    {
            // Both overlays are shown only while the no-mission view is not active in the
            // hierarchy, so callers toggle that view first.
            m_ScrollAlphaTop.gameObject.SetActive( !m_NoMissionGO.activeInHierarchy );
            m_ScrollAlphaBottom.gameObject.SetActive( !m_NoMissionGO.activeInHierarchy );
    }

    /// <summary>
    /// 切り替え用バナーのセットアップ
    /// </summary>
    public void InitBanner()
    {
        // Passes the current category and event id, so it needs to run after Init or an UpdateList
        // call has set them.
        m_BannerScrollerCtrl.Init( m_Category, m_EventMissionId );
    }

    public void SetBeginBannerDragCallback( System.Action callback )
    {
        m_BannerScrollerCtrl.SetBeginBannerDragCallback( callback );
    }

    public void OnBannerHorizontalPrev()
    {
        m_BannerScrollerCtrl.ScrollSelector.OnHorizontalPrev(false);
    }

    public void OnBannerHorizontalNext()
    {
        m_BannerScrollerCtrl.ScrollSelector.OnHorizontalNext(false);
    }

    /// <summary>
    /// The top and bottom scroll overlays shown or hidden by CheckScrollAlphaDisable.
    /// </summary>
    [SerializeField]
    private GameObject m_ScrollAlphaTop = null;
    [SerializeField]
    private GameObject m_ScrollAlphaBottom = null;

    [SerializeField]
    private RectTransform m_HeaderRectTransform = null;
    public RectTransform HeaderRectTransform{ get { return m_HeaderRectTransform; } }

    [SerializeField]
    private cDailyMissionResourceManager m_ResourceManager = null;
    public cDailyMissionResourceManager ResourceManager { get { return m_ResourceManager; } }

    void Start()
    {
        // The panel starts fully opaque, whatever alpha the CanvasGroup was saved with.
        m_CanvasGroup.alpha = 1.0f;
    }

    void OnDestroy()
    {
        m_BaseDebug.Log( CLASS_NAME + "OnDestroy" );

        // Releases the two button sprites and drops the slider references.
        MemUtil.SafeReleaseSprite( m_ReceiveAllButtonSprite );
        m_SlideContents.Clear();
    }

    void Update()
    {
        // The only per-frame driver in this class. Insertion steps come only from external calls
        // to UpdateInsertAnimationMode.
        UpdateOpenCloseAnimations();
    }


    /// <summary>
    /// Created by the field initializer, so logging already works in Awake.
    /// </summary>
    protected BaseDebug     m_BaseDebug = new BaseDebug();
}
