/*
 * Runs the request screen as a state machine driven one frame at a time. Update switches on
 * m_Mode: an *_INIT case starts a piece of work once (an API call through RequestProxy, CharaProxy
 * or MemberProxy, a prefab load, or an open or close request) and then switches to a *_LOOP case,
 * which polls every frame until that work reports it is done. UI callbacks wired in UI_INIT and
 * COMMON_UI_LOAD_INIT only record the selection in the m_Selected* fields, set m_ClickLock and
 * call ModeChange; INPUT_WAIT_INIT is the only place that clears the lock again. m_SceneMovemode
 * records which sub-screen is up, and each close sequence reads it to choose where to go next,
 * which is also how the return button walks back one level. API failures pass through HandleError,
 * whose dialog resumes at m_RecoverMode, while data flows through the shared SVO store: slots,
 * request types, the last result and a pending proposal that can jump straight to the departure
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SQ_RequestCtrl : MonoBehaviour
{
    /// <summary>
    /// Played in COMMON_UI_OPEN_INIT only when this track is not already playing, so coming back to
    /// the top screen from a sub-screen or a result does not restart it.
    /// </summary>
    private static readonly string BGM_NAME = "bgm002001";

    /// <summary>
    /// Starts as SCENE_MOVEMODE_MYPAGE, which is neither STATUS_LIST nor RESULT, so the first pass
    /// through REQUEST_LIST_API_LOOP goes to COMMON_UI_LOAD_INIT and builds the shared UI.
    /// Afterwards each open loop overwrites it once its screen has fully opened, and click handlers
    /// set it just before starting a close.
    /// </summary>
    private int m_SceneMovemode = SCENE_MOVEMODE_MYPAGE;

    /// <summary>
    /// Most steps come in INIT/LOOP pairs. Some modes have an empty case or none at all
    /// (ADV_EVENT_START_WAIT, SHOP_DIALOG_LOOP, SHOP_IAP_DIALOG_LOOP,
    /// REQUEST_TIME_REDUCTION_CONFIRM_LOOP, ERROR_DIALOG_LOOP, MY_PAGE_LOOP, CLOSE). In those modes
    /// the machine idles until a dialog callback or a coroutine calls ModeChange.
    /// </summary>
    public enum MODE
    {
        NONE,
        START,
        UI_INIT,
        UI_INIT_WAIT,
        CHARA_LIST_API_INIT,
        CHARA_LIST_API_LOOP,
        REQUEST_LIST_API_INIT,
        REQUEST_LIST_API_LOOP,
        REQUEST_CHECK_API_INIT,
        REQUEST_CHECK_API_LOOP,
        REQUEST_START_API_INIT,
        REQUEST_START_API_LOOP,
        REQUEST_PICKUP_API_INIT,
        REQUEST_PICKUP_API_LOOP,
        REQUEST_TIME_REDUCTION_CONFIRM_INIT,
        REQUEST_TIME_REDUCTION_CONFIRM_LOOP,
        REQUEST_TIME_REDUCTION_API_INIT,
        REQUEST_TIME_REDUCTION_API_LOOP,
        REQUEST_ABORT_API_INIT,
        REQUEST_ABORT_API_LOOP,
        REQUEST_SUPPORT_API_INIT,
        REQUEST_SUPPORT_API_LOOP,
        COMMON_UI_LOAD_INIT,
        COMMON_UI_LOAD_LOOP,
        COMMON_UI_OPEN_INIT,
        COMMON_UI_OPEN_LOOP,
        SLOT_LIST_LOAD_INIT,
        SLOT_LIST_LOAD_LOOP,
        SLOT_LIST_OPEN_INIT,
        SLOT_LIST_OPEN_LOOP,
        ABORT_DIALOG_OPEN_INIT,
        ABORT_DIALOG_OPEN_LOOP,
        ABORT_DIALOG_CLOSE_INIT,
        ABORT_DIALOG_CLOSE_LOOP,
        TIME_REDUCTION_DIALOG_OPEN_INIT,
        TIME_REDUCTION_DIALOG_OPEN_LOOP,
        TIME_REDUCTION_DIALOG_CLOSE_INIT,
        TIME_REDUCTION_DIALOG_CLOSE_LOOP,
        SLOT_LIST_CLOSE_INIT,
        SLOT_LIST_CLOSE_LOOP,
        TYPE_LIST_LOAD_INIT,
        TYPE_LIST_LOAD_LOOP,
        TYPE_LIST_OPEN_INIT,
        TYPE_LIST_OPEN_LOOP,
        TYPE_LIST_CLOSE_INIT,
        TYPE_LIST_CLOSE_LOOP,
        QUEST_LIST_LOAD_INIT,
        QUEST_LIST_LOAD_LOOP,
        QUEST_LIST_OPEN_INIT,
        QUEST_LIST_OPEN_LOOP,
        QUEST_LIST_CLOSE_INIT,
        QUEST_LIST_CLOSE_LOOP,
        CHARA_SELECT_LOAD_INIT,
        CHARA_SELECT_LOAD_LOOP,
        CHARA_LIST_OPEN_INIT,
        CHARA_LIST_OPEN_LOOP,
        CHARA_SORT_DIALOG_OPEN_INIT,
        CHARA_SORT_DIALOG_OPEN_LOOP,
        CHARA_SORT_DIALOG_CLOSE_INIT,
        CHARA_SORT_DIALOG_CLOSE_LOOP,
        CHARA_LIST_CLOSE_INIT,
        CHARA_LIST_CLOSE_LOOP,
        SORTIE_OPEN_INIT,
        SORTIE_OPEN_LOOP,
        START_REQUEST_RENDITION_LOAD_INIT,
        START_REQUEST_RENDITION_LOAD_LOOP,
        START_REQUEST_RENDITION_PLAY_INIT,
        START_REQUEST_RENDITION_PLAY_LOOP,
        START_REQUEST_RENDITION_END_WAIT,
        SORTIE_CLOSE_INIT,
        SORTIE_CLOSE_LOOP,
        RESULT_LOAD_INIT,
        RESULT_LOAD_LOOP,
        RESULT_FADE_OPEN_INIT,
        RESULT_FADE_OPEN_LOOP,
        RESULT_UI_OPEN_INIT,
        RESULT_UI_OPEN_LOOP,
        RESULT_SUCCESS_DEGREE_INIT,
        RESULT_SUCCESS_DEGREE_LOOP,
        RESULT_EXP_INIT,
        RESULT_EXP_LOOP,
        RESULT_LEVELUP_DIALOG_OPEN_INIT,
        RESULT_LEVELUP_DIALOG_OPEN_LOOP,
        RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_INIT,
        RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_LOOP,
        RESULT_LEVELUP_REWARD_PRODUCTION_CLOSE_INIT,
        RESULT_LEVELUP_REWARD_PRODUCTION_CLOSE_LOOP,
        RESULT_LEVELUP_DIALOG_CLOSE_INIT,
        RESULT_LEVELUP_DIALOG_CLOSE_LOOP,
        RESULT_REWARD_INIT,
        RESULT_REWARD_LOOP,
        RESULT_NEW_REWARD_LOOP,
        RESULT_NEW_REWARD_DIAROG_OPEN_INIT,
        RESULT_NEW_REWARD_DIAROG_OPEN_LOOP,
        RESULT_NEW_REWARD_DIAROG_CLOSE_INIT,
        RESULT_NEW_REWARD_DIAROG_CLOSE_LOOP,
        RESULT_CLOSE_INIT,
        RESULT_CLOSE_LOOP,
        REDO_REQUEST_INIT,
        REDO_REQUEST_LOOP,
        ADV_EVENT_INIT,
        ADV_EVENT_START_WAIT,
        ADV_EVENT_LOOP,
        SHOP_DIALOG_INIT,
        SHOP_DIALOG_LOOP,
        SHOP_IAP_DIALOG_INIT,
        SHOP_IAP_DIALOG_LOOP,
        INPUT_WAIT_INIT,
        INPUT_WAIT_LOOP,
        DIALOG_LOOP,
        ERROR_DIALOG_LOOP,
        CLOSE_INIT,
        CLOSE_LOOP,
        CLOSE,
        MY_PAGE_LOOP,
        ERROR_FINISH,
    
        TUTORIAL_LOAD_INIT,
        TUTORIAL_LOAD_LOOP,
        TUTORIAL_INIT,
        TUTORIAL_LOOP,
        TUTORIAL_WARNING_INIT,
        TUTORIAL_WARNING_LOOP,
        TUTORIAL_PROGRESS_API_INIT,
        TUTORIAL_PROGRESS_API_LOOP,
        TUTORIAL_HELP_IMAGE_INIT,
        TUTORIAL_HELP_IMAGE_OPEN_INIT,
        TUTORIAL_HELP_IMAGE_OPEN_LOOP,
        TUTORIAL_HELP_IMAGE_WAIT_LOOP,
        TUTORIAL_HELP_IMAGE_END_LOOP,
    }

    /// <summary>
    /// Serialized so the current step is visible in the inspector. All changes go through
    /// ModeChange so that SQManager is told the new mode name as well.
    /// </summary>
    [SerializeField]
    public MODE m_Mode;
    /// <summary>
    /// The mode HandleError returns to once the error dialog is dismissed. Each API INIT step sets
    /// it before calling its proxy. The list, check, support and tutorial-progress steps point it
    /// at themselves, so the call is retried. Abort, time reduction, pickup and start point it at
    /// INPUT_WAIT_INIT, so the user just gets control back.
    /// </summary>
    private MODE m_RecoverMode;
    /// <summary>
    /// Values stored in m_SceneMovemode. The close sequences and OnReturnButtonCallback compare
    /// against them to decide the next screen, for example a return press in
    /// SCENE_MOVEMODE_QUEST_LIST ends in TYPE_LIST_LOAD_INIT.
    /// </summary>
    public const int SCENE_MOVEMODE_CLOSE = 0;
    public const int SCENE_MOVEMODE_MYPAGE = 1;
    public const int SCENE_MOVEMODE_STATUS_LIST = 2;
    public const int SCENE_MOVEMODE_AREA_LIST = 3;
    public const int SCENE_MOVEMODE_QUEST_LIST = 4;
    public const int SCENE_MOVEMODE_CHARA_SELECT = 5;
    public const int SCENE_MOVEMODE_CHARA_SORTIE = 6;
    public const int SCENE_MOVEMODE_RESULT = 7;
    /// <summary>
    /// Starts true, so no button acts before the first INPUT_WAIT_INIT. Handlers that start a
    /// transition set it back to true, which keeps a second tap from starting a second transition
    /// while the first is still animating.
    /// </summary>
    public bool m_ClickLock = true;
    /// <summary>
    /// Set by OnApplicationPause when the app resumes during INPUT_WAIT_LOOP. That loop then runs
    /// REQUEST_CHECK_API. In SLOT_LIST_LOAD_INIT a true value makes an already built slot list
    /// refresh with UpdateView instead of being rebuilt with MakeRq.
    /// </summary>
    private bool m_NeedSlotListReload;
    /// <summary>
    /// Holds the entry found in SVO.request_slots rather than a copy. Writing scenario_id on it in
    /// REQUEST_SUPPORT_API_LOOP therefore changes the shared slot list too. It is reassigned by the
    /// slot, abort and time-reduction click handlers and from a proposal, and later read by the API
    /// steps and by RESULT_LOAD_INIT.
    /// </summary>
    private RequestSlotVO m_SelectedSlotVO = new RequestSlotVO();

    /// <summary>
    /// Scene-placed controllers wired in the inspector. They stay alive across sub-screens, are
    /// shown and hidden by the state machine, and are destroyed by AllDestroyGameObjectAndCtrl.
    /// </summary>
    [SerializeField]
    private RequestPageLayerCtrl m_RequestPageLayerCtrl;
    [SerializeField]
    private RequestBGCtrl m_RequestBGCtrl;
    [SerializeField]
    private RequestSlotListCtrl m_RequestSlotListCtrl;
    [SerializeField]
    private RequestTimeReductionDialogCtrl m_RequestTimeReductionDialogCtrl;
    [SerializeField]
    private RequestTypeListCtrl m_RequestTypeListCtrl;
    [SerializeField]
    private RequestQuestListCtrl m_RequestQuestListCtrl;
    [SerializeField]
    private RequestBGCharaCtrl m_RequestBGCharaCtrl;
    [SerializeField]
    private RequestCharaInfoCtrl m_RequestCharaInfoCtrl;
    [SerializeField]
    private RequestQuestInfoCtrl m_RequestQuestInfoCtrl;
    [SerializeField]
    private RequestResultHeadCtrl m_RequestResultHeadCtrl;
    [SerializeField]
    private GameObject m_RequestResultHeaderBG;
    [SerializeField]
    private RequestResultTextCtrl m_RequestResultTextCtrl;
    [SerializeField]
    private RequestResultInfoCtrl m_RequestResultInfoCtrl;
    [SerializeField]
    private RequestResultButtonCtrl m_RequestResultButtonCtrl;
    /// <summary>
    /// Dialog for the trust level-up sequence. It is activated and set up in RESULT_LOAD_INIT only
    /// when the result reports a trust level-up.
    /// </summary>
    [SerializeField]
    private CharacterInfoProductionDialogCtrl m_CharaTrustLvUpDialogCtrl;
    /// <summary>
    /// Full-screen button over the result screen. Its click callback is swapped between
    /// OnSkipClickCallback while an animation plays and OnNextClickCallback when the screen waits
    /// for the user to advance to m_ResultNextMode.
    /// </summary>
    [SerializeField]
    private SimpleButtonCtrl m_RequestScreenInput;
    [SerializeField]
    private GameObject m_RequestGoNextObject;
    /// <summary>
    /// Plays a voice together with a matching emote animation. OnCharaMessageOpen checks its
    /// m_IsPlaying flag so that a new line does not cut into one already playing.
    /// </summary>
    [SerializeField]
    private EmoteVoiceSynchronicity m_EmoteVoiceSynchronicity;
    [SerializeField]
    private RectTransform m_BackgroundArea;
    [SerializeField]
    private ButtonCtrl m_HelpButtonCtrl;

    /// <summary>
    /// Created at run time from prefabs in COMMON_UI_LOAD_INIT. Each stays null until its load
    /// callback has run, which is what COMMON_UI_LOAD_LOOP polls for.
    /// </summary>
    private CommonBGCtrl m_CommonBGCtrl;
    private CanvasGroupTweenAlpha m_RequestResultHeaderBGCanvasGroup;
    private EmoteRenderImageCtrl m_EmoteRenderImageCtrl;
    private EmoteCtrl m_EmoteCtrl;
    private CharacterViewMessageCtrl m_CharacterViewMessageCtrl;
    private SortableCharaListCtrl m_CharaListCtrl;
    private CharaSortDialogCtrl m_CharaSortDialogCtrl;
    /// <summary>
    /// Instantiated directly from a prefab held by the page layer, not loaded by path, so it exists
    /// as soon as COMMON_UI_LOAD_INIT returns.
    /// </summary>
    private RequestStartEndRenditionCtrl m_RequestStartRenditionCtrl;
    private NewItemDialogCtrl m_NewItemDialogCtrl;
    /// <summary>
    /// Controller of the additively loaded adventure scene. It is set in the LoadAsyncAdditive
    /// callback and cleared in ADV_EVENT_LOOP after the adventure finishes and its object is
    /// destroyed.
    /// </summary>
    private SQ_AdventureCtrl m_SqAdventureCtrl;

    /// <summary>
    /// Last voice entry picked for the navigation character. The Find calls that fill it can leave
    /// it null when no entry matches.
    /// </summary>
    private chara_voice_mast_VO m_NaviCharaVoiceMast = new chara_voice_mast_VO();
    /// <summary>
    /// The three adventure flags are read by ADV_EVENT_INIT in the order proposal, trust-up,
    /// support. The first two are cleared there when consumed. The support flag stays set until
    /// ADV_EVENT_LOOP, which uses it to call the support API.
    /// </summary>
    private bool m_SupportAdvEvent;
    private bool m_TrustUpAdvEvent;
    private bool m_ProposalAdvEvent;
    /// <summary>
    /// Set when a proposal is pending at START or accepted in an adventure. Together with
    /// m_RedoRequest it makes IsGoingStraightToRequestConfirmationScreen true, which skips the
    /// slot, type, quest and character lists and goes straight to the departure screen.
    /// </summary>
    private bool m_StartAtSortie;
    private bool m_RedoRequest;
    /// <summary>
    /// Set when an accepted proposal names a request that the cached type does not contain.
    /// REQUEST_LIST_API_LOOP then selects the proposal's type and goes to character select instead
    /// of the slot list.
    /// </summary>
    private bool m_IsProposalRequestListReload;
    private RequestTypeVO m_SelectedRequestTypeVO;
    private string m_SelectedRequestQuestId;
    private CharaVO m_ResultChara;
    private string m_SelectedCharaId;
    private string m_SelectedCharaGroupId;
    /// <summary>
    /// Set to RequestProxy.CURRENCY_SILVER or CURRENCY_GOLD by the time-reduction dialog buttons.
    /// ShowReductionConfirm reads it to pick the fee and message, and
    /// REQUEST_TIME_REDUCTION_API_INIT sends it.
    /// </summary>
    private string m_TimeReductionCurrency;
    /// <summary>
    /// Target of OnNextClickCallback. Each result step assigns it right before pointing the screen
    /// input at OnNextClickCallback and entering INPUT_WAIT_INIT.
    /// </summary>
    private MODE m_ResultNextMode = MODE.RESULT_EXP_INIT;
    /// <summary>
    /// Raised by a tap on the screen input and consumed by the result loops. Each loop finishes its
    /// current animation at once and lowers the flag again.
    /// </summary>
    private bool m_IsSkip;
    private bool m_IsTrustLevelup;
    /// <summary>
    /// Index into SVO.request_result.trust_level_up_reward. It advances only when a trust-level
    /// message of incentive type "item" is shown.
    /// </summary>
    private int m_RewardItemProductionCount;
    /// <summary>
    /// Index into m_TrustLevelMasts of the next message to show. The level-up sequence ends when it
    /// equals the list's Count.
    /// </summary>
    private int m_MessageDisplayCount;
    private chara_voice_mast_VO m_CharaTrustLVUpVoiceMast = new chara_voice_mast_VO();
    /// <summary>
    /// One entry per trust level gained, filled in RESULT_LOAD_INIT in ascending level order.
    /// </summary>
    private List<chara_trust_level_mast_VO> m_TrustLevelMasts = new List<chara_trust_level_mast_VO>();
    /// <summary>
    /// Candidate touch voices per touch area. Index n holds the voices for area_no n + 1, so
    /// OnCharacterClickCallback uses id - 1 as the index.
    /// </summary>
    private List<List<chara_voice_mast_VO>> m_TouchVoices;
    private EmoteVoiceParameter m_EmoteVoiceParameter = new EmoteVoiceParameter();
    /// <summary>
    /// True while a voiced navigation line plays. It blocks the idle "leave" animation and is
    /// cleared after Update sees the emote animation stop.
    /// </summary>
    private bool m_IsAnimatedNaviChara;
    /// <summary>
    /// Time without interaction that decides whether an idle reaction is silent or voiced. It is
    /// reset on touch, on a voiced idle line and whenever the slot list opens or closes.
    /// </summary>
    private float m_InputWaitElapseTime;
    /// <summary>
    /// Time since the last idle reaction. A reaction fires each time it reaches
    /// OutGameConst.shopLeaveNoVoiceWaitTime.
    /// </summary>
    private float m_LeftAnimPlayTime;
    /// <summary>
    /// True while a silent idle animation runs. m_TalkTimer then counts down its length, and when
    /// it reaches zero Update restores the default animation.
    /// </summary>
    private bool m_IsAnimLeaveNoVoice;
    private float m_TalkTimer;
    /// <summary>
    /// Index of the reward being revealed on the result screen. It is reset in RESULT_LOAD_INIT and
    /// advanced in RESULT_REWARD_LOOP.
    /// </summary>
    private int m_RewardIndex;
    /// <summary>
    /// Elapsed time fed each frame to the slot, type and quest lists while they slide. It is reset
    /// to zero by every open and close INIT of those lists.
    /// </summary>
    private float m_SlideAnimTime;
    private BaseDebug m_BaseDebug = new BaseDebug();

    // チュートリアルに関する変数
    private TutorialManager.CATEGORY m_TutorialCategory;
    // チュートリアル終了後に戻るモード
    private MODE m_TutorialRecoverMode;

    /// <summary>
    /// Called from CLOSE_LOOP and again from OnDestroy, so it runs on objects that may already be
    /// gone. It returns the mini characters, destroys every controller this screen owns, and
    /// unloads the voice sound category.
    /// </summary>
    private void AllDestroyGameObjectAndCtrl()
    {
        // ミニキャラを全て消す
        if (MiniCharaManagerCtrl.Instance != null)
        {
            MiniCharaManagerCtrl.Instance.ReturnAll();
        }

        MemUtil.SafeDestroy(ref m_RequestPageLayerCtrl);
        MemUtil.SafeDestroy(ref m_CommonBGCtrl);
        MemUtil.SafeDestroy(ref m_EmoteCtrl);
        MemUtil.SafeDestroy(ref m_EmoteRenderImageCtrl);
        MemUtil.SafeDestroy(ref m_CharacterViewMessageCtrl);

        MemUtil.SafeDestroy(ref m_RequestBGCtrl);
        MemUtil.SafeDestroy(ref m_RequestResultHeadCtrl);
        MemUtil.SafeDestroy(ref m_RequestSlotListCtrl);
        MemUtil.SafeDestroy(ref m_RequestTimeReductionDialogCtrl);
        MemUtil.SafeDestroy(ref m_RequestTypeListCtrl);
        MemUtil.SafeDestroy(ref m_RequestQuestListCtrl);
        MemUtil.SafeDestroy(ref m_RequestBGCharaCtrl);
        MemUtil.SafeDestroy(ref m_CharaListCtrl);
        MemUtil.SafeDestroy(ref m_CharaSortDialogCtrl);
        MemUtil.SafeDestroy(ref m_RequestQuestInfoCtrl);
        MemUtil.SafeDestroy(ref m_RequestResultTextCtrl);
        MemUtil.SafeDestroy(ref m_CharaTrustLvUpDialogCtrl);
        MemUtil.SafeDestroy(ref m_RequestResultInfoCtrl);
        MemUtil.SafeDestroy(ref m_RequestResultButtonCtrl);
        MemUtil.SafeDestroy(ref m_NewItemDialogCtrl);
        MemUtil.SafeDestroy(ref m_RequestScreenInput);
        MemUtil.SafeDestroy(ref m_RequestResultButtonCtrl);
        MemUtil.SafeDestroy(ref m_RequestResultHeaderBGCanvasGroup);

        MemUtil.SafeDestroyGameObject(ref m_RequestResultHeaderBG);
        MemUtil.SafeDestroyGameObject(ref m_RequestGoNextObject);

        if (m_RequestStartRenditionCtrl != null)
        {
            // Unity defers Destroy to the end of the frame. Detaching first takes the rendition
            // out of the dialog layer immediately.
            m_RequestStartRenditionCtrl.gameObject.transform.SetParent(null, false);
            Destroy(m_RequestStartRenditionCtrl.gameObject);
            m_RequestStartRenditionCtrl = null;
        }

        // Voice cue sheets are loaded per character by this screen, so the whole voice category is
        // dropped when it is torn down.
        SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
    }

    /// <summary>
    /// Clears the back-key callbacks that belong to this additive scene before destroying its
    /// objects, so the back key does not call into a destroyed screen.
    /// </summary>
    private void OnDestroy()
    {
        SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();

        AllDestroyGameObjectAndCtrl();
    }

    private void Awake()
    {
        // Enables m_BaseDebug, which logs each step the state machine enters.
        m_BaseDebug.on = true;
    }

    private void Start()
    {
        // Run puts the machine into START, so the first Update begins the flow.
        Run();
        SA.m_HadoopLogManager.Add("REQUEST_START");
    }

    // チュートリアルの発動条件を満たしているかどうかの確認メソッド
    private bool IsTriggerTutorial(TutorialManager.CATEGORY category, MODE tutorialRecoverMode)
    {
        // Stores the category and the return mode even when this returns false. The TUTORIAL_*
        // steps and the help button read m_TutorialCategory later, so every call overwrites what
        // the previous tutorial check left. It returns true while the user has not finished that
        // category.
        m_TutorialCategory = category;
        m_TutorialRecoverMode = tutorialRecoverMode;
        if (!SVO.user_data.IsFinishedTutorial(m_TutorialCategory))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called from inside Update and from callbacks. In both cases the new case first runs on the
    /// next Update, so each INIT/LOOP hop costs at least one frame.
    /// </summary>
    public void ModeChange(MODE mode)
    {
        m_Mode = mode;
        if (SA.m_SQManager != null)
        {
            // The mode name is passed as its enum identifier string, for example
            // "SLOT_LIST_OPEN_LOOP".
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// Gives the shared header its menu, return and add-coin callbacks, each of which does nothing
    /// while m_ClickLock is set. It then moves the header into the dialog layer as its first
    /// sibling so that dialogs opened in that layer draw on top of it.
    /// </summary>
    private void InitCommmonHeader()
    {
        SA.m_HeaderCtrl.Init(true, true);
        SA.m_HeaderCtrl.SetCallbackMenuButton(() =>
        {
            if (m_ClickLock)
            {
                return;
            }

            SA.m_SoundManagerCtrl.PlayCommonSE(5);

            SA.m_CommonMenuCtrl.OpenRq();
        });

        SA.m_HeaderCtrl.SetCallbackReturnButton(() =>
        {
            if (m_ClickLock)
            {
                return;
            }
            SA.m_SoundManagerCtrl.PlayCommonSE(1);

            OnReturnButtonCallback();
        });

        SA.m_HeaderCtrl.SetCallbackAddGoidCoinButton(() =>
        {
            if (m_ClickLock)
            {
                return;
            }

            SA.m_HeaderCtrl.OnAddGoldCoinButtonCallback();
        });

        SA.m_HeaderCtrl.SetActiveUiObject(true);
        SA.m_HeaderCtrl.SetActiveBgObject(true);

        SA.m_HeaderCtrl.SetParent(m_RequestPageLayerCtrl.m_DialogRectTransform);
        SA.m_HeaderCtrl.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// True when every released slot is empty. Unreleased slots are skipped, so an empty slot list
    /// or one made only of unreleased slots also gives true. For example, slots [EMPTY, UNRELEASED]
    /// give true and [EMPTY, REQUESTING] give false.
    /// </summary>
    private bool IsEmptyAllSlot()
    {
        for (int i = 0; i < SVO.request_slots.Count; i++)
        {
            if (SVO.request_slots[i].status == RequestSlotVO.STATUS_UNRELEASED)
            {
                continue;
            }

            if (SVO.request_slots[i].status != RequestSlotVO.STATUS_EMPTY)
            {
                return false;
            }
        }

        return true;
    }

    private void Update()
    {
        if (m_EmoteCtrl != null)
        {
            // Fed every frame before the mode switch so the emote physics follow the shared shake
            // position on every screen.
            m_EmoteCtrl.SetOuterForceDirectly(SA.m_ShakePhysicsCtrl.GetShakedPos());
        }

        switch (m_Mode)
        {
            case MODE.START:
                // Sets the fade to its faded-in state right away. Later open steps test IsFade2DIn
                // to know whether this is the first reveal and must fade out.
                SA.m_CommonCanvasCtrl.SetFade2DIn();

                // A scene loaded additively keeps the back-key stack of the screen under it. Only
                // a standalone load clears the stack before pushing this screen's handler.
                if (!SVO.m_IsSceneAdditive)
                {
                    SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
                }

                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);

                SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

                // A proposal in SVO at entry makes the screen open straight on the departure
                // screen for that proposal once the data has loaded.
                if (SVO.request_proposal != null)
                {
                    m_StartAtSortie = true;
                }

                // Loads the saved sort settings before the character list is created in
                // COMMON_UI_LOAD_INIT, so the list's first Sort uses them.
                CharaProxy.LoadCharaSortVO(SortableCharaListType.REQUEST);

                ModeChange(MODE.UI_INIT);
                break;

            // Wires the callbacks of the scene-placed controllers and starts the type-image loads.
            // This runs once per scene entry; later passes through the flow do not come back here.
            case MODE.UI_INIT:
                m_RequestSlotListCtrl.SetSlotClickCallback(OnRequestSlotClickCallback);
                m_RequestSlotListCtrl.SetAbortButtonClickCallback(OnAbortButtonClickCallback);
                m_RequestSlotListCtrl.SetTimeRedctionButtonClickCallback(OnTimeReductionButtonClickCallback);
                m_RequestSlotListCtrl.LoadTypeImage();

                m_RequestTimeReductionDialogCtrl.RunTimeRedctionBySilverButton.SetOnPointerClickCallback(OnTimeRedctionDialogSilverButton);
                m_RequestTimeReductionDialogCtrl.RunTimeRedctionByGoldButton.SetOnPointerClickCallback(OnTimeRedctionDialogGoldButton);
                m_RequestTimeReductionDialogCtrl.DialogCloseButton.SetOnPointerClickCallback(OnTimeRedctionDialogCloseButtonClickCallback);

                m_RequestTypeListCtrl.SetTypeClickCallback(OnRequestTypeClickCallback);
                m_RequestTypeListCtrl.LoadTypeImage();

                m_RequestQuestListCtrl.SetQuestClickCallback(OnRequestQuestClickCallback);

                m_RequestQuestInfoCtrl.m_SortieButton.SetOnPointerClickCallback(OnSortieButtonClickCallback);

                m_RequestScreenInput.gameObject.SetActive(false);

                m_HelpButtonCtrl.SetOnPointerClickCallback(HelpButtonCallbackProcess);

                m_RequestResultButtonCtrl.m_OnceMoreButton.SetOnPointerClickCallback(OnDoThisRequestOnceMoreButtonClickCallback);
                m_RequestResultButtonCtrl.m_CloseButton.SetOnPointerClickCallback(OnCloseResultScreenButtonClickCallback);

                // Cached for RESULT_LOAD_INIT and REDO_REQUEST_INIT, which reset and close the
                // header background through it.
                m_RequestResultHeaderBGCanvasGroup = m_RequestResultHeaderBG.GetComponent<CanvasGroupTweenAlpha>();

                ModeChange(MODE.UI_INIT_WAIT);
                break;

            // Waits until both lists have finished loading their type images before any API call
            // is made.
            case MODE.UI_INIT_WAIT:
                if (m_RequestSlotListCtrl.m_IsLoadingTypeImages)
                {
                    break;
                }

                if (m_RequestTypeListCtrl.m_IsLoadingTypeImages)
                {
                    break;
                }

                ModeChange(MODE.CHARA_LIST_API_INIT);
                break;

            // The character list is fetched before the request list. The later steps look
            // characters up in SVO.chara_list by id, for example the proposal's character and the
            // result's grown character.
            case MODE.CHARA_LIST_API_INIT:
                m_BaseDebug.Log("CHARA LIST API");
                m_RecoverMode = MODE.CHARA_LIST_API_INIT;

                CharaProxy.List();

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.CHARA_LIST_API_LOOP);
                break;
            case MODE.CHARA_LIST_API_LOOP:
                if (CharaProxy.m_List.m_callback_task_finish == false) break;

                // A status code of 1 routes to HandleError. On success the loading indicator stays
                // up, and REQUEST_LIST_API_LOOP closes it after the second call.
                if (CharaProxy.m_List.GetStatusCode() == 1)
                {
                    HandleError(CharaProxy.m_List.GetErrorCode());

                    SA.m_APILoadingCtrl.CloseRq();
                }
                else
                {
                    ModeChange(MODE.REQUEST_LIST_API_INIT);
                }
                break;

            case MODE.REQUEST_LIST_API_INIT:
                m_BaseDebug.Log("REQUEST LIST API");
                m_RecoverMode = MODE.REQUEST_LIST_API_INIT;

                RequestProxy.List();

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.REQUEST_LIST_API_LOOP);
                break;

            case MODE.REQUEST_LIST_API_LOOP:
                if (RequestProxy.m_List.m_callback_task_finish == false) break;

                SA.m_APILoadingCtrl.CloseRq();

                if (RequestProxy.m_List.GetStatusCode() == 1)
                {
                    HandleError(RequestProxy.m_List.GetErrorCode());
                }
                else
                {
                    // Reload requested after an accepted proposal named a request missing from the
                    // cached type. The selection is taken from the proposal and the slot list is
                    // skipped.
                    if (m_IsProposalRequestListReload)
                    {
                        m_IsProposalRequestListReload = false;

                        m_SelectedRequestTypeVO = SVO.request_types.Find(x => x.request_type_id == SVO.request_proposal.request_type_id);
                        ModeChange(MODE.CHARA_SELECT_LOAD_INIT);
                    }
                    else
                    {
                        // Defaults the selected type to the first one so that TYPE_LIST_LOAD_INIT
                        // has a value to highlight. With no types the previous selection is kept.
                        if (SVO.request_types.Count != 0)
                        {
                            m_SelectedRequestTypeVO = SVO.request_types[0];
                        }

                        // Coming back from the status list or a result, the shared UI already
                        // exists, so only the slot list is built again. Clearing the reload flag
                        // makes SLOT_LIST_LOAD_INIT rebuild it with MakeRq rather than UpdateView.
                        if (m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST || m_SceneMovemode == SCENE_MOVEMODE_RESULT)
                        {
                            m_NeedSlotListReload = false;
                            ModeChange(MODE.SLOT_LIST_LOAD_INIT);
                        }
                        else
                        {
                            ModeChange(MODE.COMMON_UI_LOAD_INIT);
                        }
                    }
                }
                break;

            // Entered from INPUT_WAIT_LOOP after the app resumes, to refresh slot states that may
            // have changed while paused.
            case MODE.REQUEST_CHECK_API_INIT:
                m_BaseDebug.Log("REQUEST CHECK API");
                m_RecoverMode = MODE.REQUEST_CHECK_API_INIT;

                RequestProxy.Check();

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.REQUEST_CHECK_API_LOOP);
                break;

            case MODE.REQUEST_CHECK_API_LOOP:
                if (RequestProxy.m_Check.m_callback_task_finish == false)
                {
                    break;
                }

                SA.m_APILoadingCtrl.CloseRq();

                if (RequestProxy.m_Check.GetStatusCode() == 1)
                {
                    HandleError(RequestProxy.m_Check.GetErrorCode());
                }
                else
                {
                    // m_NeedSlotListReload is still true here because INPUT_WAIT_INIT has not run
                    // since the resume. On the status list, SLOT_LIST_LOAD_INIT therefore calls
                    // UpdateView on the existing list instead of rebuilding it.
                    if (m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST)
                    {
                        ModeChange(MODE.SLOT_LIST_LOAD_INIT);
                    }
                    else
                    {
                        ModeChange(MODE.INPUT_WAIT_INIT);
                    }
                }
                break;

            // Starts every shared-UI prefab load at once. Each load callback assigns its field,
            // and COMMON_UI_LOAD_LOOP waits until all are non-null, so the order in which the
            // loads finish does not matter for that check.
            case MODE.COMMON_UI_LOAD_INIT:
                m_BaseDebug.Log("共通UI生成");
                SA.m_ChangeViewLoadingCtrl.OpenRq(null);

                InitCommmonHeader();

                // Must run before the voice load below, because it replaces SVO.on_view_chara,
                // whose chara_id names the cue sheet to load.
                InitNaviCharaInfo();

                SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, SVO.on_view_chara.chara_id,
                    string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.chara_id),
                    string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.chara_id));

                ResourceUtil.LoadUIPrefab(
                                "CommonUI/CommonBGPrefab",
                                (GameObject background) =>
                                {
                                    // 生成.
                                    m_CommonBGCtrl = Instantiate(background).GetComponent<CommonBGCtrl>();
                                    m_CommonBGCtrl.gameObject.transform.SetParent(m_RequestPageLayerCtrl.m_CommonBGRectTransform, false);
                                    m_CommonBGCtrl.gameObject.transform.SetAsFirstSibling();
                                }
                                );

                ResourceUtil.LoadUIPrefab(
                                "Emote/EmoteImagePrefab",
                                (GameObject emote) =>
                                {
                                    // 生成.
                                    m_EmoteRenderImageCtrl = Instantiate(emote).GetComponent<EmoteRenderImageCtrl>();
                                    m_EmoteRenderImageCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_EmoteRectTransform, false);
                                    m_EmoteRenderImageCtrl.Init();
                                    m_EmoteRenderImageCtrl.SetClickCallback(OnCharacterClickCallback);
                                    // The message prefab is loaded separately below, so a touch on
                                    // the emote may arrive before m_CharacterViewMessageCtrl
                                    // exists. OnCharacterClickCallback is guarded only by
                                    // m_ClickLock, which is still set at this point.
                                    m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_REQUEST_POSITION);
                                    m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
                                    m_EmoteCtrl.Init(false);
                                    m_EmoteCtrl.SetCheckTrust(false);
                                    // Starts the emote file load. COMMON_UI_LOAD_LOOP waits for
                                    // IsLoadedFile before continuing.
                                    m_EmoteCtrl.LoadPSB(null);
                                }
                                );

                ResourceUtil.LoadUIPrefab(
                                "CommonUI/CharacterViewMessageMiniPrefab",
                                (GameObject message) =>
                                {
                                    // 生成.
                                    m_CharacterViewMessageCtrl = Instantiate(message).GetComponent<CharacterViewMessageCtrl>();
                                    m_CharacterViewMessageCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_MessageRectTransform, false);
                                }
                                );

                ResourceUtil.LoadUIPrefab(
                                "CommonUI/SortAbleCharaListPrefab",
                                (GameObject charaList) =>
                                {
                                    // 生成.
                                    m_CharaListCtrl = Instantiate(charaList).GetComponent<SortableCharaListCtrl>();
                                    m_CharaListCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_CharaRectTransform, false);
                                    // Character taps go to OnRequestCharaClickCallback and the
                                    // sort button to OnSortButtonCallback. The other slots are
                                    // passed as null.
                                    m_CharaListCtrl.Init(SortableCharaListType.REQUEST, null, null, OnSortButtonCallback,
                                                         OnRequestCharaClickCallback, null);
                                    m_CharaListCtrl.AscendingSwitchButton.SetOnPointerClickCallback(() =>
                                    {
                                        // The ascending button writes order mode 1 and the
                                        // descending button writes 0.
                                        // OnSwicthSortOrderButtonCallback then saves the settings
                                        // and re-sorts.
                                        m_CharaListCtrl.GetCharaSortVO().m_SortOrderMode = 1;
                                        OnSwicthSortOrderButtonCallback();
                                    });
                                    m_CharaListCtrl.DescendingSwitchButton.SetOnPointerClickCallback(() =>
                                    {
                                        m_CharaListCtrl.GetCharaSortVO().m_SortOrderMode = 0;
                                        OnSwicthSortOrderButtonCallback();
                                    });
                                    m_CharaListCtrl.Sort();
                                }
                                );

                ResourceUtil.LoadUIPrefab(
                                "CommonUI/CharaSortDialogPrefab",
                                (GameObject dialog) =>
                                {
                                    // 生成.
                                    m_CharaSortDialogCtrl = Instantiate(dialog).GetComponent<CharaSortDialogCtrl>();
                                    m_CharaSortDialogCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_DialogRectTransform, false);
                                    // Gets the character list so that the dialog's decision can
                                    // act on its sort settings.
                                    // SortDialog_OnDecesionButtonCallback then calls Sort on the
                                    // same list.
                                    m_CharaSortDialogCtrl.Init(SortDialog_OnReturnButtonCallback, SortDialog_OnDecesionButtonCallback, m_CharaListCtrl);
                                }
                                );

                // Created only once. It survives later passes through COMMON_UI_LOAD_INIT and is
                // destroyed only in AllDestroyGameObjectAndCtrl.
                if (m_RequestStartRenditionCtrl == null)
                {
                    // 演出生成.
                    m_RequestStartRenditionCtrl = Instantiate(m_RequestPageLayerCtrl.m_RequestStartRenditionPrefab).GetComponent<RequestStartEndRenditionCtrl>();
                    m_RequestStartRenditionCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_DialogRectTransform, false);
                }

                ResourceUtil.LoadUIPrefab(
                   "CommonUI/NewItemDialogPrefab",
                   (GameObject dialog) =>
                   {
                       // 生成.
                       m_NewItemDialogCtrl = Instantiate(dialog).GetComponent<NewItemDialogCtrl>();
                       m_NewItemDialogCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_DialogRectTransform, false);
                       // Taps on the new-item dialog go to OnNewItemDialogClickCallback, which
                       // moves the result flow on to RESULT_NEW_REWARD_DIAROG_CLOSE_INIT.
                       m_NewItemDialogCtrl.Init(OnNewItemDialogClickCallback);
                       m_NewItemDialogCtrl.SetUseCustomSE(true);
                   }
                   );

                ModeChange(MODE.COMMON_UI_LOAD_LOOP);
                break;

            // Polls every object created in COMMON_UI_LOAD_INIT, plus the emote file and the voice
            // load, leaving the frame at the first one that is not ready.
            case MODE.COMMON_UI_LOAD_LOOP:
                if (m_CommonBGCtrl == null)
                {
                    break;
                }

                if (m_EmoteRenderImageCtrl == null)
                {
                    break;
                }

                if (m_EmoteCtrl == null)
                {
                    break;
                }

                if (!m_EmoteCtrl.IsLoadedFile())
                {
                    break;
                }

                if (SA.m_SoundManagerCtrl.m_IsLoading)
                {
                    break;
                }

                if (m_CharacterViewMessageCtrl == null)
                {
                    break;
                }

                if (m_EmoteCtrl == null)
                {
                    break;
                }

                if (m_CharaListCtrl == null)
                {
                    break;
                }

                if (m_CharaSortDialogCtrl == null)
                {
                    break;
                }

                if (m_NewItemDialogCtrl == null)
                {
                    break;
                }

                if (m_RequestStartRenditionCtrl == null)
                {
                    break;
                }

                // The character list is only shown during character select, so it is hidden as
                // soon as it exists.
                m_CharaListCtrl.gameObject.SetActive(false);

                ModeChange(MODE.SLOT_LIST_LOAD_INIT);
                break;

            // An already built list with the reload flag set is refreshed in place. Any other
            // case, including the first entry, builds the list with MakeRq. The flag is then
            // cleared so a later pass rebuilds.
            case MODE.SLOT_LIST_LOAD_INIT:
                m_BaseDebug.Log("依頼状況一覧ロード");

                if (m_RequestSlotListCtrl.IsCompletedMakingContent() == true && m_NeedSlotListReload == true)
                {
                    m_RequestSlotListCtrl.UpdateView();
                }
                else
                {
                    m_RequestSlotListCtrl.MakeRq();
                }

                m_NeedSlotListReload = false;

                // On a normal first entry the screen is still under the START fade. The navigation
                // character starts opening now so it is already up when the fade clears. The
                // proposal path skips it because it goes straight to departure.
                if (m_StartAtSortie == false && SA.m_CommonCanvasCtrl.IsFade2DIn() == true)
                {
                    m_EmoteRenderImageCtrl.OpenRq();
                }

                ModeChange(MODE.SLOT_LIST_LOAD_LOOP);
                break;

            case MODE.SLOT_LIST_LOAD_LOOP:
                if (m_RequestSlotListCtrl.IsMakingContent() == true)
                {
                    break;
                }

                // Waits for the navigation character only in the case where SLOT_LIST_LOAD_INIT
                // started opening it.
                if (m_StartAtSortie == false && SA.m_CommonCanvasCtrl.IsFade2DIn() == true && m_EmoteRenderImageCtrl.IsOpen() == false)
                {
                    break;
                }

                // Copies the whole selection from the proposal so that the departure screen and
                // the start API use it. For example, slot_no, request_type_id, request_id,
                // chara_id and chara_group_id all come from SVO.request_proposal.
                if (m_StartAtSortie == true)
                {
                    m_SelectedSlotVO = SVO.request_slots.Find(x => x.slot_no == SVO.request_proposal.slot_no);
                    m_SelectedRequestTypeVO = SVO.request_types.Find(x => x.request_type_id == SVO.request_proposal.request_type_id);
                    m_SelectedRequestQuestId = SVO.request_proposal.request_id;
                    m_SelectedCharaId = SVO.request_proposal.chara_id;
                    m_SelectedCharaGroupId = SVO.request_proposal.chara_group_id;

                    ModeChange(MODE.CHARA_SELECT_LOAD_INIT);
                }
                else
                {
                    ModeChange(MODE.COMMON_UI_OPEN_INIT);
                }
                break;

            case MODE.COMMON_UI_OPEN_INIT:
                m_BaseDebug.Log("共通UIオープン");
                SA.m_HeaderCtrl.gameObject.SetActive(true);

                // On the direct path the header title is the departure title for the chosen type,
                // otherwise the top title.
                if (IsGoingStraightToRequestConfirmationScreen())
                {
                    SA.m_HeaderCtrl.SetTitleName(string.Format(text_mast_Proxy.Get_string("REQUEST_DEPARTURE"), m_SelectedRequestTypeVO.m_request_type_mast_VO.request_type_name), false);
                }
                else
                {
                    SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("REQUEST_TOP"), false);
                }

                SA.m_HeaderCtrl.OpenRq();

                m_CommonBGCtrl.gameObject.SetActive(true);
                m_CommonBGCtrl.EnabledParticles(true);

                // Only the first reveal has the screen still faded in. Later visits skip the fade
                // and the loading close.
                if (SA.m_CommonCanvasCtrl.IsFade2DIn())
                {
                    SA.m_CommonCanvasCtrl.Fade2DOut();
                    SA.m_ChangeViewLoadingCtrl.CloseRq();
                }

                if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
                {
                    SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
                }

                ModeChange(MODE.COMMON_UI_OPEN_LOOP);
                break;

            // Waits for the header and the fade to settle. On the direct path both flags are
            // cleared here, so the next visit to the slot list takes the normal route.
            case MODE.COMMON_UI_OPEN_LOOP:
                if (SA.m_HeaderCtrl.IsOpen() == false)
                {
                    break;
                }

                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                if (IsGoingStraightToRequestConfirmationScreen())
                {
                    m_StartAtSortie = false;
                    m_RedoRequest = false;
                    ModeChange(MODE.SORTIE_OPEN_INIT);
                }
                else
                {
                    ModeChange(MODE.SLOT_LIST_OPEN_INIT);
                }
                break;

            // The help button is shown only on the slot list. Resetting the idle timers makes the
            // navigation character's idle reactions count from this open. When returning from a
            // dialog the list is already open, so it is only opened again when closed.
            case MODE.SLOT_LIST_OPEN_INIT:
                m_BaseDebug.Log("依頼状況一覧オープン");

                HelpButtonOpenRq();

                SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("REQUEST_TOP"), false);

                m_EmoteRenderImageCtrl.OpenRq();
                ResetLeaveAnimationParam();

                if (m_RequestSlotListCtrl.IsOpen() == false)
                {
                    m_RequestSlotListCtrl.OpenRq();
                }

                m_SlideAnimTime = 0.0f;

                ModeChange(MODE.SLOT_LIST_OPEN_LOOP);
                break;

            case MODE.SLOT_LIST_OPEN_LOOP:
                // The list positions its rows from the elapsed time. m_IsCompleteSlide turns true
                // when the slide is done.
                m_RequestSlotListCtrl.SetSlideTime(m_SlideAnimTime);
                m_SlideAnimTime += Time.smoothDeltaTime;

                if (m_RequestSlotListCtrl.IsOpen() == false)
                {
                    break;
                }

                if (m_RequestSlotListCtrl.m_IsCompleteSlide == false)
                {
                    break;
                }

                if (m_EmoteRenderImageCtrl.IsOpen() == false)
                {
                    break;
                }

                // Marked as the status list only once fully open. This enables the idle navigation
                // animation after the switch and makes the return button leave the scene.
                m_SceneMovemode = SCENE_MOVEMODE_STATUS_LIST;

                // If the request tutorial is unfinished, it plays first and
                // TUTORIAL_PROGRESS_API_LOOP plays the greeting afterwards, so the greeting below
                // is skipped here.
                if (IsTriggerTutorial(TutorialManager.CATEGORY.REQUEST, MODE.INPUT_WAIT_INIT))
                {
                    // チュートリアルへ移動する
                    ModeChange(MODE.TUTORIAL_LOAD_INIT);
                    break;
                }

                PlayNaviCharaTopViewVoice();

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // Stops any navigation line before the abort confirmation opens. "No" goes to
            // OnAbortDialogCloseButtonClickCallback and "Yes" to
            // OnAbortDialogRunButtonClickCallback.
            case MODE.ABORT_DIALOG_OPEN_INIT:
                m_BaseDebug.Log("依頼中止ダイアログオープン");

                OnCharaMessageCancel();

                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                    text_mast_Proxy.Get_string("REQUEST_ABORT_TITLE"),
                    text_mast_Proxy.Get_string("REQUEST_ABORT_DESC"),
                    true,
                    text_mast_Proxy.Get_string("TEXT_NO"), OnAbortDialogCloseButtonClickCallback,
                    false, string.Empty, null,
                    true, text_mast_Proxy.Get_string("TEXT_YES"), OnAbortDialogRunButtonClickCallback,
                    true);

                SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

                ModeChange(MODE.ABORT_DIALOG_OPEN_LOOP);
                break;

            // Both dialog buttons check m_ClickLock, so the flow passes through INPUT_WAIT_INIT
            // once the dialog is open in order to make them usable.
            case MODE.ABORT_DIALOG_OPEN_LOOP:
                if (SA.m_CommonDialogCtrl.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.ABORT_DIALOG_CLOSE_INIT:
                m_BaseDebug.Log("依頼中止ダイアログクローズ");

                SA.m_CommonDialogCtrl.CloseRq();

                ModeChange(MODE.ABORT_DIALOG_CLOSE_LOOP);
                break;

            // Also waits for any slot list rebuild that is still running, so input is not handed
            // back over a half-built list.
            case MODE.ABORT_DIALOG_CLOSE_LOOP:
                if (m_RequestSlotListCtrl.IsMakingContent())
                {
                    break;
                }

                if (SA.m_CommonDialogCtrl.IsClose() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // Pushes a back-key handler so the Android back key closes this dialog.
            // TIME_REDUCTION_DIALOG_CLOSE_INIT pops it.
            case MODE.TIME_REDUCTION_DIALOG_OPEN_INIT:
                OnCharaMessageCancel();

                m_RequestTimeReductionDialogCtrl.OpenRq();

                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnTimeRedctionDialogCloseButtonClickCallback);

                ModeChange(MODE.TIME_REDUCTION_DIALOG_OPEN_LOOP);
                break;

            case MODE.TIME_REDUCTION_DIALOG_OPEN_LOOP:
                if (m_RequestTimeReductionDialogCtrl.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // Pops the back-key handler pushed when this dialog opened, so the back key goes back
            // to the screen's return handler.
            case MODE.TIME_REDUCTION_DIALOG_CLOSE_INIT:
                m_RequestTimeReductionDialogCtrl.CloseRq();

                SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();

                ModeChange(MODE.TIME_REDUCTION_DIALOG_CLOSE_LOOP);
                break;

            case MODE.TIME_REDUCTION_DIALOG_CLOSE_LOOP:
                if (m_RequestTimeReductionDialogCtrl.IsClose() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;


            // Shuts everything that belongs to the slot list. The screen is faded in when leaving
            // for a result or when staying on the status list to reload it, for example after an
            // abort. On the status list the list itself stays open under the fade and is rebuilt
            // once REQUEST_LIST_API has run again.
            case MODE.SLOT_LIST_CLOSE_INIT:
                m_BaseDebug.Log("依頼状況一覧クローズ");

                m_RequestTimeReductionDialogCtrl.CloseRq();

                HelpButtonCloseRq();

                OnCharaMessageCancel();
                m_EmoteRenderImageCtrl.CloseRq();
                m_CharacterViewMessageCtrl.CloseRq();
                m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);

                ResetLeaveAnimationParam();

                if (m_SceneMovemode == SCENE_MOVEMODE_RESULT || m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST)
                {
                    SA.m_CommonCanvasCtrl.Fade2DIn();
                }

                if (m_SceneMovemode != SCENE_MOVEMODE_STATUS_LIST)
                {
                    m_RequestSlotListCtrl.CloseRq();
                }

                m_SlideAnimTime = 0.0f;

                ModeChange(MODE.SLOT_LIST_CLOSE_LOOP);
                break;

            case MODE.SLOT_LIST_CLOSE_LOOP:
                m_RequestSlotListCtrl.SetSlideTime(m_SlideAnimTime);
                m_SlideAnimTime += Time.smoothDeltaTime;

                if (m_RequestTimeReductionDialogCtrl.IsClose() == false)
                {
                    break;
                }

                if (m_EmoteRenderImageCtrl.IsClose() == false)
                {
                    break;
                }

                if (m_CharacterViewMessageCtrl.IsClose() == false)
                {
                    break;
                }

                // The fade is only waited for in the two cases where SLOT_LIST_CLOSE_INIT started
                // one.
                if ((m_SceneMovemode == SCENE_MOVEMODE_RESULT ||
                    m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST) &&
                    SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                if (m_SceneMovemode != SCENE_MOVEMODE_STATUS_LIST)
                {
                    if (m_RequestSlotListCtrl.m_IsCompleteSlide == false)
                    {
                        break;
                    }

                    if (m_RequestSlotListCtrl.IsClose() == false)
                    {
                        break;
                    }
                }

                // A result hides the header and loads the result screen. The status list fetches
                // the request list again and then rebuilds the slot list. An empty slot tapped
                // earlier set AREA_LIST and leads to the type list.
                if (m_SceneMovemode == SCENE_MOVEMODE_RESULT)
                {
                    SA.m_HeaderCtrl.gameObject.SetActive(false);
                    ModeChange(MODE.RESULT_LOAD_INIT);
                }
                else if (m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST)
                {
                    ModeChange(MODE.REQUEST_LIST_API_INIT);
                }
                else if (m_SceneMovemode == SCENE_MOVEMODE_AREA_LIST)
                {
                    ModeChange(MODE.TYPE_LIST_LOAD_INIT);
                }
                break;

            // Highlights the currently selected type, so m_SelectedRequestTypeVO must already be
            // set. REQUEST_LIST_API_LOOP sets it from the first type.
            case MODE.TYPE_LIST_LOAD_INIT:
                m_BaseDebug.Log("依頼タイプ一覧ロード");

                m_RequestBGCtrl.LoadBGImage("type_list");
                m_RequestTypeListCtrl.MakeRq(m_SelectedRequestTypeVO.request_type_id);

                ModeChange(MODE.TYPE_LIST_LOAD_LOOP);
                break;

            case MODE.TYPE_LIST_LOAD_LOOP:
                if (m_RequestTypeListCtrl.IsMakingContent())
                {
                    break;
                }

                ModeChange(MODE.TYPE_LIST_OPEN_INIT);
                break;

            case MODE.TYPE_LIST_OPEN_INIT:
                m_BaseDebug.Log("依頼タイプ一覧オープン");

                m_RequestTypeListCtrl.gameObject.SetActive(true);
                m_RequestTypeListCtrl.OpenRq();

                m_RequestBGCtrl.OpenRq();

                SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("REQUEST_TYPE_SELECT"), false);

                m_SlideAnimTime = 0.0f;

                ModeChange(MODE.TYPE_LIST_OPEN_LOOP);
                break;

            case MODE.TYPE_LIST_OPEN_LOOP:
                m_RequestTypeListCtrl.SetSlideTime(m_SlideAnimTime);
                m_SlideAnimTime += Time.smoothDeltaTime;

                if (m_RequestTypeListCtrl.IsOpen() == false)
                {
                    break;
                }

                if (m_RequestTypeListCtrl.m_IsCompleteSlide == false)
                {
                    break;
                }

                // Once the type list is open, the return button maps AREA_LIST to
                // TYPE_LIST_CLOSE_INIT.
                m_SceneMovemode = SCENE_MOVEMODE_AREA_LIST;
                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.TYPE_LIST_CLOSE_INIT:
                m_BaseDebug.Log("依頼タイプ一覧クローズ");

                m_RequestBGCtrl.CloseRq();
                m_RequestTypeListCtrl.CloseRq();

                m_SlideAnimTime = 0.0f;

                ModeChange(MODE.TYPE_LIST_CLOSE_LOOP);
                break;

            // The caller chose the destination before starting the close.
            // OnRequestTypeClickCallback set QUEST_LIST, which opens the quest list. A return
            // press left AREA_LIST, which goes back to the slot list.
            case MODE.TYPE_LIST_CLOSE_LOOP:
                m_RequestTypeListCtrl.SetSlideTime(m_SlideAnimTime);
                m_SlideAnimTime += Time.smoothDeltaTime;

                if (m_RequestTypeListCtrl.IsClose() == false)
                {
                    break;
                }

                if (m_RequestTypeListCtrl.m_IsCompleteSlide == false)
                {
                    break;
                }

                if (m_SceneMovemode == SCENE_MOVEMODE_QUEST_LIST)
                {
                    ModeChange(MODE.QUEST_LIST_LOAD_INIT);
                }

                if (m_SceneMovemode == SCENE_MOVEMODE_AREA_LIST)
                {
                    ModeChange(MODE.SLOT_LIST_LOAD_INIT);
                }
                break;

            case MODE.QUEST_LIST_LOAD_INIT:
                m_BaseDebug.Log("依頼クエスト一覧ロード");

                // The background and the quest list are both keyed by the selected type id.
                m_RequestBGCtrl.LoadBGImage(m_SelectedRequestTypeVO.request_type_id);
                m_RequestQuestListCtrl.MakeRq(m_SelectedRequestTypeVO.request_type_id);

                SA.m_HeaderCtrl.SetTitleName(string.Format(text_mast_Proxy.Get_string("REQUEST_QUEST_SELECT"), m_SelectedRequestTypeVO.m_request_type_mast_VO.request_type_name), false);

                ModeChange(MODE.QUEST_LIST_LOAD_LOOP);
                break;

            case MODE.QUEST_LIST_LOAD_LOOP:
                if (m_RequestQuestListCtrl.IsMakingContent())
                {
                    break;
                }

                ModeChange(MODE.QUEST_LIST_OPEN_INIT);
                break;

            case MODE.QUEST_LIST_OPEN_INIT:
                m_BaseDebug.Log("依頼クエスト一覧オープン");

                // Coming back from character select, CHARA_LIST_CLOSE_INIT left the screen faded
                // in, so the fade is cleared while the quest list opens.
                if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT)
                {
                    SA.m_CommonCanvasCtrl.Fade2DOut();
                }

                m_RequestBGCtrl.OpenRq();
                m_RequestQuestListCtrl.gameObject.SetActive(true);
                m_RequestQuestListCtrl.OpenRq();

                m_SlideAnimTime = 0.0f;

                ModeChange(MODE.QUEST_LIST_OPEN_LOOP);
                break;

            case MODE.QUEST_LIST_OPEN_LOOP:
                m_RequestQuestListCtrl.SetSlideTime(m_SlideAnimTime);
                m_SlideAnimTime += Time.smoothDeltaTime;

                if (m_RequestQuestListCtrl.IsOpen() == false)
                {
                    break;
                }

                if (m_RequestQuestListCtrl.m_IsCompleteSlide == false)
                {
                    break;
                }

                if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT && SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                m_SceneMovemode = SCENE_MOVEMODE_QUEST_LIST;
                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // A quest tap set CHARA_SELECT, so the screen fades in to cover the switch to
            // character select. A return press left QUEST_LIST, and the close loop goes back to
            // the type list.
            case MODE.QUEST_LIST_CLOSE_INIT:
                m_BaseDebug.Log("依頼クエスト一覧クローズ");
                m_RequestQuestListCtrl.CloseRq();

                m_SlideAnimTime = 0.0f;

                m_RequestBGCtrl.CloseRq();

                if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT)
                {
                    SA.m_CommonCanvasCtrl.Fade2DIn();
                }

                ModeChange(MODE.QUEST_LIST_CLOSE_LOOP);
                break;

            case MODE.QUEST_LIST_CLOSE_LOOP:
                m_RequestQuestListCtrl.SetSlideTime(m_SlideAnimTime);
                m_SlideAnimTime += Time.smoothDeltaTime;

                if (m_RequestQuestListCtrl.IsClose() == false)
                {
                    break;
                }

                if (m_RequestQuestListCtrl.m_IsCompleteSlide == false)
                {
                    break;
                }

                if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT && SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                m_RequestQuestListCtrl.gameObject.SetActive(false);

                if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT)
                {
                    ModeChange(MODE.CHARA_SELECT_LOAD_INIT);
                }
                else if (m_SceneMovemode == SCENE_MOVEMODE_QUEST_LIST)
                {
                    ModeChange(MODE.TYPE_LIST_LOAD_INIT);
                }
                break;

            // The background character may still sit in the result layer after a redo, so it is
            // moved back into the character layer behind the character info.
            case MODE.CHARA_SELECT_LOAD_INIT:
                m_BaseDebug.Log("依頼巫剣選択ロード");

                m_RequestBGCharaCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_CharaRectTransform, false);
                m_RequestBGCharaCtrl.transform.SetAsFirstSibling();

                m_RequestCharaInfoCtrl.transform.SetAsLastSibling();

                // Looks up the selected quest by id in the selected type. If there is no match,
                // the quest info keeps whatever it showed before.
                for (int i = 0; i < m_SelectedRequestTypeVO.requests.Count; i++)
                {
                    if (m_SelectedRequestQuestId == m_SelectedRequestTypeVO.requests[i].request_id)
                    {
                        m_RequestQuestInfoCtrl.SetInfomation(m_SelectedRequestTypeVO.requests[i]);
                        break;
                    }
                }

                // On the direct path the header and type background are closed, because the
                // departure screen opens without them.
                if (IsGoingStraightToRequestConfirmationScreen())
                {
                    SA.m_HeaderCtrl.gameObject.SetActive(true);
                    SA.m_HeaderCtrl.CloseRq();
                    m_RequestBGCtrl.CloseRq();
                }

                ModeChange(MODE.CHARA_SELECT_LOAD_LOOP);
                break;

            case MODE.CHARA_SELECT_LOAD_LOOP:
                if (m_RequestQuestInfoCtrl.IsLoadCompleted() == false)
                {
                    break;
                }

                if (SA.m_SoundManagerCtrl.m_IsLoading)
                {
                    break;
                }

                // Header and background closing are only waited for on the direct path, where this
                // step started them.
                if (IsGoingStraightToRequestConfirmationScreen() && SA.m_HeaderCtrl.IsClose() == false)
                {
                    break;
                }

                if (IsGoingStraightToRequestConfirmationScreen() && m_RequestBGCtrl.IsClose() == false)
                {
                    break;
                }

                m_CharaListCtrl.Sort();
                m_CharaListCtrl.gameObject.SetActive(false);

                // On a redo the character info and background character already show the result's
                // character, so they stay as they are.
                if (m_RedoRequest == false)
                {
                    m_RequestCharaInfoCtrl.gameObject.SetActive(false);
                    m_RequestBGCharaCtrl.gameObject.SetActive(false);
                }

                m_RequestQuestInfoCtrl.gameObject.SetActive(false);
                m_CommonBGCtrl.gameObject.SetActive(true);
                m_CommonBGCtrl.EnabledParticles(true);

                // The direct path fills the character info and starts the character image load for
                // the chosen character, then goes through COMMON_UI_OPEN_INIT, whose loop
                // continues to SORTIE_OPEN_INIT.
                if (IsGoingStraightToRequestConfirmationScreen())
                {
                    CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId(m_SelectedCharaId);
                    m_RequestCharaInfoCtrl.Init(charaVO, null);
                    m_RequestBGCharaCtrl.MakeCharaImageRq(charaVO.costume_id);
                    ModeChange(MODE.COMMON_UI_OPEN_INIT);
                    break;
                }

                ModeChange(MODE.CHARA_LIST_OPEN_INIT);
                break;

            case MODE.CHARA_LIST_OPEN_INIT:
                m_BaseDebug.Log("依頼巫剣リストオープン");

                m_CharaListCtrl.gameObject.SetActive(true);
                SA.m_CommonCanvasCtrl.Fade2DOut();
                SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("REQUEST_CHARACTER_SELECT"), false);

                ModeChange(MODE.CHARA_LIST_OPEN_LOOP);
                break;

            // The list opens only after the fade has cleared. Then the screen is marked as
            // character select for the return button.
            case MODE.CHARA_LIST_OPEN_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                m_CharaListCtrl.OpenRq();

                m_SceneMovemode = SCENE_MOVEMODE_CHARA_SELECT;
                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // The dialog object is kept inactive while closed, so it is activated before its open
            // animation.
            case MODE.CHARA_SORT_DIALOG_OPEN_INIT:
                m_BaseDebug.Log("依頼巫剣ソートダイアログオープン");

                m_CharaSortDialogCtrl.gameObject.SetActive(true);
                m_CharaSortDialogCtrl.OpenRq();

                ModeChange(MODE.CHARA_SORT_DIALOG_OPEN_LOOP);
                break;

            case MODE.CHARA_SORT_DIALOG_OPEN_LOOP:
                if (m_CharaSortDialogCtrl.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.CHARA_SORT_DIALOG_CLOSE_INIT:
                m_BaseDebug.Log("依頼巫剣ソートダイアログクローズ");

                m_CharaSortDialogCtrl.CloseRq();

                ModeChange(MODE.CHARA_SORT_DIALOG_CLOSE_LOOP);
                break;

            case MODE.CHARA_SORT_DIALOG_CLOSE_LOOP:
                if (m_CharaSortDialogCtrl.IsClose() == false)
                {
                    break;
                }

                m_CharaSortDialogCtrl.gameObject.SetActive(false);

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // Fades in to cover the switch. The close loop reads m_SceneMovemode: CHARA_SORTIE,
            // set by a character tap, goes to departure, and CHARA_SELECT, left by a return press,
            // goes back to the quest list.
            case MODE.CHARA_LIST_CLOSE_INIT:
                m_BaseDebug.Log("依頼巫剣リストクローズ");

                SA.m_CommonCanvasCtrl.Fade2DIn();

                ModeChange(MODE.CHARA_LIST_CLOSE_LOOP);
                break;

            case MODE.CHARA_LIST_CLOSE_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                m_CharaListCtrl.gameObject.SetActive(false);

                if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SORTIE)
                {
                    ModeChange(MODE.SORTIE_OPEN_INIT);
                }
                else if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT)
                {
                    ModeChange(MODE.QUEST_LIST_LOAD_INIT);
                }
                break;

            // This INIT stays active until the background character image requested for the chosen
            // character has loaded, so it runs, and logs, every frame until then.
            case MODE.SORTIE_OPEN_INIT:
                m_BaseDebug.Log("出発画面オープン");

                if (m_RequestBGCharaCtrl.IsLoadComplete == false)
                {
                    break;
                }

                m_RequestCharaInfoCtrl.gameObject.SetActive(true);
                m_RequestQuestInfoCtrl.gameObject.SetActive(true);
                m_RequestBGCharaCtrl.gameObject.SetActive(true);

                SA.m_HeaderCtrl.SetTitleName(string.Format(text_mast_Proxy.Get_string("REQUEST_DEPARTURE"), m_SelectedRequestTypeVO.m_request_type_mast_VO.request_type_name), false);

                if (SA.m_CommonCanvasCtrl.IsFade2DIn())
                {
                    SA.m_CommonCanvasCtrl.Fade2DOut();
                }

                ModeChange(MODE.SORTIE_OPEN_LOOP);
                break;

            case MODE.SORTIE_OPEN_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                // On a redo or a repeated visit these may already be open, so each is only opened
                // when closed.
                if (m_RequestBGCharaCtrl.IsClose())
                {
                    m_RequestBGCharaCtrl.OpenRq();
                }

                if (m_RequestQuestInfoCtrl.IsClose())
                {
                    m_RequestQuestInfoCtrl.OpenRq();
                }

                m_SceneMovemode = SCENE_MOVEMODE_CHARA_SORTIE;

                // The first departure screen shows a warning tutorial before the user can start.
                if (IsTriggerTutorial(TutorialManager.CATEGORY.REQUEST_WARNING, MODE.INPUT_WAIT_INIT))
                {
                    // チュートリアルへ移動する
                    ModeChange(MODE.TUTORIAL_LOAD_INIT);
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            // Queues two warning messages, disables the start and header buttons until
            // TUTORIAL_PROGRESS_API_LOOP re-enables them, and hands further taps to
            // TutorialTouchScreenCallback, which shows the queued messages and then reports
            // progress.
            case MODE.TUTORIAL_WARNING_INIT:
                SA.m_TutorialManager.GuideWindow.gameObject.SetActive(true);
                SA.m_TutorialManager.AddTutorialGuideMessage(text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_REQUEST_WARNING"));
                SA.m_TutorialManager.AddTutorialGuideMessage(text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_REQUEST_WARNING_2"));
                SetInteractiveSortie_HeaderButton(false);
                SA.m_TutorialManager.TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara.C01000, SA.m_TutorialManager.GetGuideMessage(), TutorialManager.REQUEST_TRAP_TUTORIAL_GUID_WINDOW_POSITION);
                SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive(true);
                SA.m_TutorialManager.TutorialTouchScreenCtrl.Init(TutorialTouchScreenCallback);
                ModeChange(MODE.TUTORIAL_WARNING_LOOP);
                break;

            case MODE.TUTORIAL_WARNING_LOOP:
                // Only clears the click lock. The touch screen callback drives the rest of the
                // warning.
                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.START_REQUEST_RENDITION_LOAD_INIT:

                // The callback force-closes the rendition when tapped, but only while it reports
                // that it can be skipped.
                m_RequestStartRenditionCtrl.Init(m_SelectedCharaId, () =>
                {
                    if (m_RequestStartRenditionCtrl.m_IsSkippable == true)
                    {
                        m_RequestStartRenditionCtrl.ForceClose();
                    }
                });

                // Falls back to the character id as the voice key when the character is not in the
                // list. The load is registered under m_SelectedCharaId, which is the name
                // SORTIE_CLOSE_LOOP unloads.
                string voiceKeyId = m_SelectedCharaId;
                CharaVO selectedChara = SVO.chara_list.GetCharaVOByCharaId(m_SelectedCharaId);
                if (selectedChara != null)
                {
                    voiceKeyId = selectedChara.voice_key_id;
                }

                // ボイスロード開始.
                SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, m_SelectedCharaId,
                                    string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, voiceKeyId),
                                    string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, voiceKeyId));

                // Blocks touches while the rendition and voice load. The mask is lifted once
                // playback starts.
                SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);

                ModeChange(MODE.START_REQUEST_RENDITION_LOAD_LOOP);
                break;

            case MODE.START_REQUEST_RENDITION_LOAD_LOOP:
                // 演出Prefabの読み込み完了を待つ
                if (m_RequestStartRenditionCtrl.IsLoading())
                {
                    break;
                }

                // ボイスの読み込み完了を待つ
                if (SA.m_SoundManagerCtrl.m_IsLoading)
                {
                    break;
                }

                ModeChange(MODE.START_REQUEST_RENDITION_PLAY_INIT);
                break;

            case MODE.START_REQUEST_RENDITION_PLAY_INIT:
                // 演出開始.
                m_RequestStartRenditionCtrl.OpenRq(0);

                // Plays the departure line for the selected character, with both numeric arguments
                // at 1.0.
                SA.m_SoundManagerCtrl.PlayVoice(m_SelectedCharaId, OutGameConst.requestStartVoiceKey, 1.0f, 1.0f);

                SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);

                ModeChange(MODE.START_REQUEST_RENDITION_PLAY_LOOP);
                break;

            // Waits until the rendition reports it is open. END_WAIT then waits for it to close
            // and for the voice to finish, so the screen does not move on while the character is
            // still speaking.
            case MODE.START_REQUEST_RENDITION_PLAY_LOOP:
                // 演出の再生が終了した
                if (m_RequestStartRenditionCtrl.m_IsOpen == false)
                {
                    break;
                }

                ModeChange(MODE.START_REQUEST_RENDITION_END_WAIT);
                break;

            case MODE.START_REQUEST_RENDITION_END_WAIT:
                if (m_RequestStartRenditionCtrl.IsClose() == false)
                {
                    break;
                }

                if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice() == true)
                {
                    break;
                }

                ModeChange(MODE.SORTIE_CLOSE_INIT);
                break;

            // Reached after a start has finished (m_SceneMovemode is STATUS_LIST) or when the
            // return button is pressed on the departure screen (CHARA_SORTIE).
            case MODE.SORTIE_CLOSE_INIT:
                m_BaseDebug.Log("出発画面クローズ");

                SA.m_CommonCanvasCtrl.Fade2DIn();

                ModeChange(MODE.SORTIE_CLOSE_LOOP);
                break;

            case MODE.SORTIE_CLOSE_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                m_RequestQuestInfoCtrl.gameObject.SetActive(false);
                m_RequestCharaInfoCtrl.gameObject.SetActive(false);

                // 遅延読み込みを行っている
                if (m_RequestBGCharaCtrl.IsLoadComplete == false)
                {
                    // If the user leaves before the background character finished loading, the
                    // pending async load is stopped.
                    ResourceUtil.StopLoadAsync();
                }

                m_RequestBGCharaCtrl.gameObject.SetActive(false);

                // Drops the voice loaded for the departure rendition, under the same name used in
                // START_REQUEST_RENDITION_LOAD_INIT.
                SA.m_SoundManagerCtrl.UnloadByCategoryAndName(Adx2Const.CATEGORY.VOICE, m_SelectedCharaId);

                // After a start the flow returns to the slot list. A return press goes back to the
                // character list.
                if (m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST)
                {
                    ModeChange(MODE.SLOT_LIST_LOAD_INIT);
                }
                else if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SORTIE)
                {
                    ModeChange(MODE.CHARA_LIST_OPEN_INIT);
                }
                break;

            // Builds the whole result screen hidden behind the fade. The background character
            // moves into the result layer, and the looked-up character is reused when it is
            // already the grown one.
            case MODE.RESULT_LOAD_INIT:
                m_BaseDebug.Log("依頼リザルトロード");

                if (m_RequestBGCharaCtrl != null)
                {
                    m_RequestBGCharaCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_ResultRectTransform, false);
                    m_RequestBGCharaCtrl.transform.SetAsFirstSibling();
                }

                m_RequestResultHeaderBG.transform.SetAsFirstSibling();

                if (m_ResultChara == null || m_ResultChara.chara_id != SVO.request_result.grown_chara.chara_id)
                {
                    m_ResultChara = SVO.chara_list.GetCharaVOByCharaId(SVO.request_result.grown_chara.chara_id);
                }

                // Both the voice key and the costume fall back to the grown character's id when
                // the character is missing from the list.
                string resultVoiceKeyId = SVO.request_result.grown_chara.chara_id;
                string resultCostumeId = SVO.request_result.grown_chara.chara_id;
                if (m_ResultChara != null)
                {
                    resultVoiceKeyId = m_ResultChara.voice_key_id;
                    resultCostumeId = m_ResultChara.costume_id;
                }

                m_RequestResultTextCtrl.gameObject.SetActive(true);
                m_RequestResultTextCtrl.Init(SVO.request_result.success_degree);

                m_RequestBGCharaCtrl.gameObject.SetActive(true);
                m_RequestBGCharaCtrl.MakeCharaImageRq(resultCostumeId);

                m_RequestResultTextCtrl.transform.SetAsFirstSibling();

                m_RequestResultHeadCtrl.gameObject.SetActive(true);
                m_RequestResultHeadCtrl.CanvasResetToVisible();

                m_RequestResultHeaderBG.SetActive(true);
                m_RequestResultHeaderBGCanvasGroup.ResetToVisible();

                // The header title is set only when both the cleared type and the cleared quest
                // are found.
                RequestTypeVO type = SVO.request_types.Find(x => x.request_type_id == SVO.request_result.cleared_request_type_id);
                if (type != null)
                {
                    RequestQuestVO quest = type.GetRequestQuest(SVO.request_result.cleared_request_id);
                    if (quest != null)
                    {
                        m_RequestResultHeadCtrl.SetTitleName(type.m_request_type_mast_VO.request_type_name, quest.m_request_mast_VO.request_name);
                    }
                }

                m_RequestCharaInfoCtrl.transform.SetParent(m_RequestPageLayerCtrl.m_ResultRectTransform, false);
                m_RequestCharaInfoCtrl.gameObject.SetActive(true);
                // The left-hand info uses the character of the selected slot. The grown_chara data
                // supplies the before and after values that the gauge animates between.
                m_RequestCharaInfoCtrl.Init(SVO.chara_list.GetCharaVOByCharaId(m_SelectedSlotVO.chara_id), SVO.request_result.grown_chara);

                m_RequestResultInfoCtrl.gameObject.SetActive(true);
                m_RequestResultInfoCtrl.Init();
                m_RequestResultInfoCtrl.CreateRewardItems(SVO.request_result.pickup_reward);

                m_RequestResultButtonCtrl.gameObject.SetActive(true);
                m_RequestResultButtonCtrl.Init(SVO.request_result.success_degree);

                // During the animations a tap only skips. Steps that wait for input swap the
                // callback to OnNextClickCallback.
                m_RequestScreenInput.gameObject.SetActive(true);
                m_RequestScreenInput.SetOnPointerClickCallback(OnSkipClickCallback);
                m_RequestGoNextObject.gameObject.SetActive(true);

                m_MessageDisplayCount = 0;
                m_RewardItemProductionCount = 0;

                m_TrustLevelMasts.Clear();
                // A non-empty trust level-up character id means a level-up happened. For example,
                // levels 3 to 5 give a difference of 2, and the loop below collects the masters
                // for levels 4 and 5.
                m_IsTrustLevelup = !string.IsNullOrEmpty(SVO.request_result.GetTrustLevelupCharaId());
                if (m_IsTrustLevelup)
                {
                    int trustLevelBefore = SVO.request_result.grown_chara.trust_level_before;
                    int trustlevelAfter = SVO.request_result.grown_chara.trust_level_after;

                    int level = trustlevelAfter - trustLevelBefore;

                    // trustLVUpDialogを開く
                    m_CharaTrustLvUpDialogCtrl.gameObject.SetActive(true);
                    m_CharaTrustLvUpDialogCtrl.SetupTrustLv(trustLevelBefore, trustlevelAfter, resultCostumeId);
                    m_CharaTrustLvUpDialogCtrl.SetButtonCallBack(OnLvUpDialogClickCallback);

                    // 信頼レベルに対応するメッセージの取得準備.
                    chara_mast_VO chara = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(SVO.request_result.grown_chara.chara_id);
                    string trustMastType = chara.trust_table_type;
                    for (int i = 1; i < level + 1; i++)
                    {
                        m_TrustLevelMasts.Add(chara_trust_level_mast_Proxy.Get_chara_trust_level_mast_VOs_From_TrustLevel(trustLevelBefore + i,
                                                                                                                          trustMastType));
                    }

                    // The trust state of the character after growth picks the voice variant. It
                    // stays 0 when the character is not in the list.
                    int trustState = 0;
                    CharaVO afterChara = SVO.chara_list.GetCharaVOByCharaId(SVO.request_result.grown_chara.chara_id);
                    if (afterChara != null)
                    {
                        trustState = afterChara.user_trust_state;
                    }

                    m_CharaTrustLVUpVoiceMast = chara_voice_mast_Proxy.Get_chara_voice_mast_VO_From_TrustLevel(resultVoiceKeyId,
                                                                                                               SVO.request_result.grown_chara.trust_level_after,
                                                                                                               OutGameConst.trustLVUpVoiceKeys,
                                                                                                               trustState);
                }

                m_RewardIndex = 0;
                m_IsSkip = false;
                // Loads the grown character's voices under its chara_id. RESULT_CLOSE_LOOP unloads
                // them under the same name when no adventure follows.
                SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, SVO.request_result.grown_chara.chara_id,
                                                 string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, resultVoiceKeyId),
                                                 string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, resultVoiceKeyId));

                ModeChange(MODE.RESULT_LOAD_LOOP);
                break;

            // Waits for the background character image, the reward items, the level-up dialog
            // (only when used) and the voice load.
            case MODE.RESULT_LOAD_LOOP:
                if (m_RequestBGCharaCtrl.IsLoadComplete == false)
                {
                    break;
                }

                if (m_RequestResultInfoCtrl.m_IsLoadComplete == false)
                {
                    break;
                }

                if (m_IsTrustLevelup && m_CharaTrustLvUpDialogCtrl.IsCompletedLoad == false)
                {
                    break;
                }

                if (SA.m_SoundManagerCtrl.m_IsLoading)
                {
                    break;
                }

                ModeChange(MODE.RESULT_FADE_OPEN_INIT);
                break;

            case MODE.RESULT_FADE_OPEN_INIT:
                m_BaseDebug.Log("依頼リザルトオープン");

                SA.m_CommonCanvasCtrl.Fade2DOut();

                ModeChange(MODE.RESULT_FADE_OPEN_LOOP);
                break;

            case MODE.RESULT_FADE_OPEN_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                // Marked as the result screen only after the fade has cleared.
                m_SceneMovemode = SCENE_MOVEMODE_RESULT;

                ModeChange(MODE.RESULT_UI_OPEN_INIT);
                break;

            case MODE.RESULT_UI_OPEN_INIT:
                m_RequestBGCharaCtrl.OpenRq();
                m_RequestResultInfoCtrl.OpenRq();
                m_RequestResultButtonCtrl.OpenRq();

                ModeChange(MODE.RESULT_UI_OPEN_LOOP);
                break;

            case MODE.RESULT_UI_OPEN_LOOP:
                if (m_RequestBGCharaCtrl.IsOpen() == false)
                {
                    break;
                }

                if (m_RequestResultInfoCtrl.IsOpen() == false)
                {
                    break;
                }

                if (m_RequestResultButtonCtrl.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.RESULT_SUCCESS_DEGREE_INIT);
                break;

            // Matches "success", "excellent" and "failure". Any other degree plays neither a sound
            // effect nor a voice. Each voice starts after its own delay through a coroutine.
            case MODE.RESULT_SUCCESS_DEGREE_INIT:
                m_BaseDebug.Log("依頼リザルト　結果表示");

                m_RequestScreenInput.SetOnPointerClickCallback(OnSkipClickCallback);

                m_RequestResultTextCtrl.OpenRq();

                m_IsSkip = false;

                if (SVO.request_result.success_degree == "success")
                {
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestSuccessSEKey);
                    StartCoroutine(
                        SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.RequestSuccessVoiceDelayTime, 
                                                              SVO.request_result.grown_chara.chara_id, 
                                                              OutGameConst.requestSuccessVoiceKey)
                        );
                }
                else if (SVO.request_result.success_degree == "excellent")
                {
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestExcellentSEKey);
                    StartCoroutine(
                        SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.RequestExcellentVoiceDelayTime,
                                                              SVO.request_result.grown_chara.chara_id,
                                                              OutGameConst.requestExcellentVoiceKey)
                        );
                }
                else if (SVO.request_result.success_degree == "failure")
                {
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestFailureSEKey);
                    StartCoroutine(
                        SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.RequestFailureVoiceDelayTime,
                                                              SVO.request_result.grown_chara.chara_id,
                                                              OutGameConst.requestFailureVoiceKey)
                        );
                }

                ModeChange(MODE.RESULT_SUCCESS_DEGREE_LOOP);
                break;

            // A tap completes the degree text at once. The next frame finds it open, points the
            // screen input at OnNextClickCallback with RESULT_EXP_INIT as the target, and unlocks
            // input.
            case MODE.RESULT_SUCCESS_DEGREE_LOOP:
                if (m_IsSkip)
                {
                    m_RequestResultTextCtrl.OpenComplete();

                    m_IsSkip = false;
                }
                else
                {
                    if (m_RequestResultTextCtrl.m_IsOpen == false)
                    {
                        break;
                    }

                    m_ResultNextMode = MODE.RESULT_EXP_INIT;
                    m_RequestScreenInput.SetOnPointerClickCallback(OnNextClickCallback);

                    ModeChange(MODE.INPUT_WAIT_INIT);
                }
                break;

            case MODE.RESULT_EXP_INIT:
                // When neither trust level nor trust exp changed, the gauge animation is skipped
                // and rewards come next.
                if ((SVO.request_result.grown_chara.trust_level_before == SVO.request_result.grown_chara.trust_level_after) &&
                    (SVO.request_result.grown_chara.trust_exp_before == SVO.request_result.grown_chara.trust_exp_after))
                {
                    // 経験値が加算されていない場合にはスキップ
                    ModeChange(MODE.RESULT_REWARD_INIT);
                }
                else
                {
                    m_BaseDebug.Log("依頼リザルト　経験値加算");

                    m_RequestScreenInput.SetOnPointerClickCallback(OnSkipClickCallback);

                    m_RequestCharaInfoCtrl.PlayExpAnimation();

                    m_IsSkip = false;

                    ModeChange(MODE.RESULT_EXP_LOOP);
                }
                break;

            // A tap stops the gauge at its end value. After that, a trust level-up opens the
            // level-up dialog without waiting for a tap, while other results wait for a tap before
            // the rewards.
            case MODE.RESULT_EXP_LOOP:
                if (m_IsSkip)
                {
                    m_RequestCharaInfoCtrl.StopExpAnimation();

                    m_IsSkip = false;
                }
                else
                {
                    if (m_RequestCharaInfoCtrl.m_IsGaugeAnimComplete == false)
                    {
                        break;
                    }

                    if (m_IsTrustLevelup)
                    {
                        m_ResultNextMode = MODE.RESULT_LEVELUP_DIALOG_CLOSE_INIT;
                        m_RequestScreenInput.SetOnPointerClickCallback(OnNextClickCallback);
                        ModeChange(MODE.RESULT_LEVELUP_DIALOG_OPEN_INIT);
                    }
                    else
                    {
                        m_ResultNextMode = MODE.RESULT_REWARD_INIT;
                        m_RequestScreenInput.SetOnPointerClickCallback(OnNextClickCallback);

                        ModeChange(MODE.INPUT_WAIT_INIT);
                    }
                }
                break;

            // The back key is routed to OnLvUpDialogClickCallback, which pops it again after the
            // last message. The level-up voice id is passed as null when no voice master was
            // found.
            case MODE.RESULT_LEVELUP_DIALOG_OPEN_INIT:
                m_BaseDebug.Log("LVUP OPEN");
                m_CharaTrustLvUpDialogCtrl.OpenRq(null);

                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnLvUpDialogClickCallback);

                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.trustLevelupSE);
                StartCoroutine(
                    SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.CharaTrustUpVoiceDelayTime,
                                                          SVO.request_result.grown_chara.chara_id,
                                                          m_CharaTrustLVUpVoiceMast == null ? null : m_CharaTrustLVUpVoiceMast.voice_id)
                    );

                ModeChange(MODE.RESULT_LEVELUP_DIALOG_OPEN_LOOP);
                break;

            case MODE.RESULT_LEVELUP_DIALOG_OPEN_LOOP:
                if (m_CharaTrustLvUpDialogCtrl.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_INIT);
                break;

            // Shows the next page. An item entry shows one reward icon and formats its message
            // with the reward title in yellow. Other entries pass up to three messages to SetText,
            // stopping at the end of the list or before the next item. For masts [text, text,
            // item, text] the pages cover indexes 0–1, then 2 with reward 0, then 3. The rewards
            // list must hold one reward per item entry, in order.
            case MODE.RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_INIT:
                if (m_TrustLevelMasts[m_MessageDisplayCount].incentive_type == "item")
                {
                    m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetDisplay(true);

                    m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetIcon(
                        SVO.request_result.trust_level_up_reward[m_RewardItemProductionCount]);

                    m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetInactiveMessage();

                    string rewardTitle = "<color=yellow>" + SVO.request_result.trust_level_up_reward[m_RewardItemProductionCount].m_RewardTitle + "</color>";

                    var text = string.Format(m_TrustLevelMasts[m_MessageDisplayCount].message, rewardTitle);

                    m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetText(text);

                    m_MessageDisplayCount++;
                    m_RewardItemProductionCount++;
                }
                else
                {
                    m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetInactiveMessage();

                    m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetDisplay(false);

                    for (int i = 0; i < 3; i++)
                    {
                        m_CharaTrustLvUpDialogCtrl.rewardProductionItem.SetText(m_TrustLevelMasts[m_MessageDisplayCount].message);
                        m_MessageDisplayCount++;

                        if (m_TrustLevelMasts.Count == m_MessageDisplayCount)
                        {
                            break;
                        }

                        if (m_TrustLevelMasts[m_MessageDisplayCount].incentive_type == "item")
                        {
                            break;
                        }
                    }
                }

                m_BaseDebug.Log("メッセージ表示回数：" + m_TrustLevelMasts.Count);
                m_BaseDebug.Log("現在のメッセージ表示回数：" + m_MessageDisplayCount);
                m_BaseDebug.Log("アイテム表示回数：" + m_RewardItemProductionCount);

                m_CharaTrustLvUpDialogCtrl.rewardProductionItem.OpenRq(null);

                ModeChange(MODE.RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_LOOP);
                break;

            // Input is unlocked once the page is open. A tap on the dialog's button then calls
            // OnLvUpDialogClickCallback, which closes this page.
            case MODE.RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_LOOP:
                if (m_CharaTrustLvUpDialogCtrl.rewardProductionItem.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.RESULT_LEVELUP_REWARD_PRODUCTION_CLOSE_INIT:
                m_CharaTrustLvUpDialogCtrl.rewardProductionItem.CloseRq(null);

                ModeChange(MODE.RESULT_LEVELUP_REWARD_PRODUCTION_CLOSE_LOOP);
                break;

            case MODE.RESULT_LEVELUP_REWARD_PRODUCTION_CLOSE_LOOP:
                if (m_CharaTrustLvUpDialogCtrl.rewardProductionItem.IsClose() == false)
                {
                    break;
                }

                // More messages loop back for another page. When the counter reaches Count, the
                // whole dialog closes.
                if (m_TrustLevelMasts.Count != m_MessageDisplayCount)
                {
                    ModeChange(MODE.RESULT_LEVELUP_REWARD_PRODUCTION_OPEN_INIT);
                }
                else
                {
                    ModeChange(MODE.RESULT_LEVELUP_DIALOG_CLOSE_INIT);
                }
                break;

            case MODE.RESULT_LEVELUP_DIALOG_CLOSE_INIT:
                m_BaseDebug.Log("LVUP CLOSE");
                m_CharaTrustLvUpDialogCtrl.CloseRq(null);

                ModeChange(MODE.RESULT_LEVELUP_DIALOG_CLOSE_LOOP);
                break;

            case MODE.RESULT_LEVELUP_DIALOG_CLOSE_LOOP:
                if (m_CharaTrustLvUpDialogCtrl.IsClose() == false)
                {
                    break;
                }

                ModeChange(MODE.RESULT_REWARD_INIT);
                break;

            // Reveals one reward per pass, using m_RewardIndex. When none are left, or the list is
            // null, the screen input is hidden and the result buttons are enabled; a failure
            // enables only the close button.
            case MODE.RESULT_REWARD_INIT:
                m_BaseDebug.Log("依頼リザルト　報酬");

                if (SVO.request_result.pickup_reward == null || SVO.request_result.pickup_reward.Count <= m_RewardIndex)
                {
                    m_RequestScreenInput.gameObject.SetActive(false);
                    m_RequestGoNextObject.SetActive(false);

                    if (SVO.request_result.success_degree == "failure")
                    {
                        m_RequestResultButtonCtrl.m_CloseButton.SetInteractiveWithText(RequestResultButtonCtrl.CLOSE_BUTTON_IMAGE.CLOSE, true);
                    }
                    else
                    {
                        m_RequestResultButtonCtrl.SetInteractiveAllButton(true);
                    }

                    ModeChange(MODE.INPUT_WAIT_INIT);
                }
                else
                {

                    m_RequestScreenInput.SetOnPointerClickCallback(OnSkipClickCallback);

                    RewardBase reward = SVO.request_result.pickup_reward[m_RewardIndex];

                    // 宝箱開ける音
                    if (reward.box_rarity == 3)
                    {
                        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Rare);
                    }
                    else
                    {
                        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Normal);
                    }

                    m_RequestResultInfoCtrl.RewardItemOpen(m_RewardIndex);

                    // A new reward that is not of normal rarity gets the extra new-item effect and
                    // dialog, and the next tap closes that dialog. Other rewards play a get sound
                    // after a delay, unless the user has skipped by then.
                    if (reward.m_IsNew && !reward.IsNormalRarity())
                    {
                        // NEWゲット演出へ
                        m_ResultNextMode = MODE.RESULT_NEW_REWARD_DIAROG_CLOSE_INIT;
                        m_RequestScreenInput.SetOnPointerClickCallback(OnNextClickCallback);

                        m_RequestResultInfoCtrl.NewRewardOpen(m_RewardIndex);

                        m_RequestResultInfoCtrl.SetTreasureBoxOpendCallBack(m_RewardIndex, () =>
                        {
                            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_NewItem);
                        });

                        m_NewItemDialogCtrl.CreateRewardItem(reward);

                        ModeChange(MODE.RESULT_NEW_REWARD_LOOP);

                        m_IsSkip = false;
                    }
                    else
                    {
                        ModeChange(MODE.RESULT_REWARD_LOOP);
                        // The delayed sound reads the reward at m_RewardIndex when it fires, and
                        // picks separate sounds for gold coins and copper coins.
                        StartCoroutine(OutGameUtility.CoWaitTime(OutGameConst.delayTime_RewardGetSE, () =>
                        {
                            // 演出スキップで追加されていなかったらアイテム獲得音
                            if (!m_IsSkip)
                            {
                                switch (SVO.request_result.pickup_reward[m_RewardIndex].reward_type)
                                {
                                    case OutGameConst.gold_coin:
                                        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_GoldCoin);
                                        break;
                                    case OutGameConst.copper_coin:
                                        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_CopperCoin);
                                        break;
                                    default:
                                        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_OtherItem);
                                        break;
                                }
                                
                            }
                        }));
                    }
                }
                break;

            // Uses return, not break, so the navigation-animation checks after the switch are
            // skipped too while the effect runs.
            case MODE.RESULT_NEW_REWARD_LOOP:
                // 演出完了で次へ.
                if (!m_RequestResultInfoCtrl.IsFinishNewEffect())
                {
                    return;
                }

                ModeChange(MODE.RESULT_NEW_REWARD_DIAROG_OPEN_INIT);
                break;

            case MODE.RESULT_NEW_REWARD_DIAROG_OPEN_INIT:
                m_BaseDebug.Log("NEW GET");
                m_NewItemDialogCtrl.OpenRq(null);

                ModeChange(MODE.RESULT_NEW_REWARD_DIAROG_OPEN_LOOP);
                break;

            // Input is unlocked once the dialog is open, so its tap callback can close it.
            case MODE.RESULT_NEW_REWARD_DIAROG_OPEN_LOOP:
                if (m_NewItemDialogCtrl.IsOpen() == false)
                {
                    break;
                }

                ModeChange(MODE.INPUT_WAIT_INIT);
                break;

            case MODE.RESULT_NEW_REWARD_DIAROG_CLOSE_INIT:
                m_NewItemDialogCtrl.CloseRq(null);

                ModeChange(MODE.RESULT_NEW_REWARD_DIAROG_CLOSE_LOOP);
                break;

            case MODE.RESULT_NEW_REWARD_DIAROG_CLOSE_LOOP:
                if (m_NewItemDialogCtrl.IsClose() == false)
                {
                    break;
                }

                ModeChange(MODE.RESULT_REWARD_LOOP);
                break;

            // Branches on m_IsNew alone. A reward that is not new waits for its drop animation,
            // and a skip tap jumps to the end of it. A new reward waits until the new-item dialog
            // is closed.
            case MODE.RESULT_REWARD_LOOP:
                if (SVO.request_result.pickup_reward[m_RewardIndex].m_IsNew == false)
                {
                    if (m_IsSkip == false)
                    {
                        if (m_RequestResultInfoCtrl.IsOpen(m_RewardIndex) == false)
                        {
                            break;
                        }
                    }
                    else
                    {
                        m_RequestResultInfoCtrl.DropItemAnimSkip(m_RewardIndex);
                    }
                }
                else
                {
                    if (m_NewItemDialogCtrl.IsClose() == false)
                    {
                        break;
                    }
                }

                // 取得した報酬idをローカルに保存する

                LocalDataManager.SaveGotUserRewardList(SVO.request_result.pickup_reward[m_RewardIndex].m_RewardId);


                // The reward id has just been saved locally. Moving to the next index and back to
                // RESULT_REWARD_INIT reveals the next reward, or ends the reveal.
                m_RewardIndex++;

                ModeChange(MODE.RESULT_REWARD_INIT);
                break;

            // Fades in to cover the teardown of the result screen.
            case MODE.RESULT_CLOSE_INIT:
                m_BaseDebug.Log("依頼リザルトクローズ");

                SA.m_CommonCanvasCtrl.Fade2DIn();

                ModeChange(MODE.RESULT_CLOSE_LOOP);
                break;

            case MODE.RESULT_CLOSE_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                m_RequestScreenInput.gameObject.SetActive(false);
                m_RequestGoNextObject.SetActive(false);
                m_RequestResultHeadCtrl.gameObject.SetActive(false);
                m_RequestResultHeaderBG.SetActive(false);
                m_RequestResultTextCtrl.gameObject.SetActive(false);
                m_RequestBGCharaCtrl.gameObject.SetActive(false);
                m_RequestCharaInfoCtrl.gameObject.SetActive(false);
                m_RequestResultInfoCtrl.gameObject.SetActive(false);
                m_RequestResultButtonCtrl.gameObject.SetActive(false);
                if (m_CharaTrustLvUpDialogCtrl != null)
                {
                    m_CharaTrustLvUpDialogCtrl.gameObject.SetActive(false);
                }

                // A proposal with a scenario or a trust-up event makes an adventure play before
                // the list is fetched again. SVO.request_result is kept for that, because the
                // trust-up scenario id lives on it.
                if (SVO.request_proposal != null)
                {
                    m_ProposalAdvEvent = !string.IsNullOrEmpty(SVO.request_proposal.scenario_id);
                }

                m_TrustUpAdvEvent = SVO.request_result.trust_up_event;

                if (m_ProposalAdvEvent || m_TrustUpAdvEvent)
                {
                    ModeChange(MODE.ADV_EVENT_INIT);
                }
                else
                {
                    // Without an adventure, the result's voices are unloaded and the result is
                    // cleared. m_SceneMovemode is still RESULT, so REQUEST_LIST_API_LOOP then
                    // rebuilds the slot list directly.
                    SA.m_SoundManagerCtrl.UnloadByCategoryAndName(Adx2Const.CATEGORY.VOICE, SVO.request_result.grown_chara.chara_id);

                    SVO.request_result = null;

                    ModeChange(MODE.REQUEST_LIST_API_INIT);
                }
                break;

            // Selects the same character, quest and type again from the result, and sets
            // m_RedoRequest so that character select goes straight to departure. The grown
            // character is expected to be in the character list.
            case MODE.REDO_REQUEST_INIT:
                if (m_ResultChara == null || m_ResultChara.chara_id != SVO.request_result.grown_chara.chara_id)
                {
                    m_ResultChara = SVO.chara_list.GetCharaVOByCharaId(SVO.request_result.grown_chara.chara_id);
                }

                m_SelectedCharaId = m_ResultChara.chara_id;
                m_SelectedCharaGroupId = m_ResultChara.chara_group_id;
                m_SelectedRequestQuestId = SVO.request_result.cleared_request_id;
                m_SelectedRequestTypeVO = SVO.request_types.Find(x => x.request_type_id == SVO.request_result.cleared_request_type_id);
                m_RedoRequest = true;

                m_RequestScreenInput.gameObject.SetActive(false);
                m_RequestGoNextObject.SetActive(false);

                m_RequestResultInfoCtrl.CloseRq();
                m_RequestResultButtonCtrl.CloseRq();
                m_RequestResultTextCtrl.FadeOut();
                m_RequestResultHeadCtrl.FadeOut();
                m_RequestResultHeaderBGCanvasGroup.CloseRq(null);

                ModeChange(MODE.REDO_REQUEST_LOOP);
                break;

            case MODE.REDO_REQUEST_LOOP:
                // A controller that is inactive counts as already closed.
                if (m_RequestResultInfoCtrl.isActiveAndEnabled && m_RequestResultInfoCtrl.IsClose() == false)
                {
                    break;
                }

                if (m_RequestResultButtonCtrl.isActiveAndEnabled && m_RequestResultButtonCtrl.IsClose() == false)
                {
                    break;
                }

                if (m_RequestResultTextCtrl.IsFadedOut() == false)
                {
                    break;
                }

                if (m_RequestResultHeadCtrl.IsFadedOut() == false)
                {
                    break;
                }

                if (m_RequestResultHeaderBGCanvasGroup.IsClose() == false)
                {
                    break;
                }

                // Only the result elements are hidden. The background character and the character
                // info stay up and are reused by the departure screen.
                m_RequestResultHeaderBG.gameObject.SetActive(false);
                m_RequestResultInfoCtrl.gameObject.SetActive(false);
                m_RequestResultButtonCtrl.gameObject.SetActive(false);
                m_RequestResultTextCtrl.gameObject.SetActive(false);
                m_RequestResultHeadCtrl.gameObject.SetActive(false);

                ModeChange(MODE.CHARA_SELECT_LOAD_INIT);
                break;

            // Picks the scenario in the order proposal, trust-up, support, clearing the first two
            // flags as they are consumed. With no scenario id the method returns and the mode is
            // left unchanged, so this case runs again next frame.
            case MODE.ADV_EVENT_INIT:
                m_BaseDebug.Log("イベント再生");

                SA.m_HeaderCtrl.CloseRq();

                OnCharaMessageCancel();

                string scenarioId = string.Empty;

                if (m_ProposalAdvEvent)
                {
                    scenarioId = SVO.request_proposal.scenario_id;
                    m_ProposalAdvEvent = false;
                }
                else if (m_TrustUpAdvEvent)
                {
                    scenarioId = SVO.request_result.scenario_id;
                    m_TrustUpAdvEvent = false;
                }
                else if (m_SupportAdvEvent)
                {
                    scenarioId = m_SelectedSlotVO.scenario_id;
                }

                if (string.IsNullOrEmpty(scenarioId))
                {
                    return;
                }

                // Hands the scenario to the adventure scene through SVO before it loads. Its
                // callback starts the adventure, and CoroutineAdvIn later switches to
                // ADV_EVENT_LOOP.
                SVO._AdventureScriptParsed = null;
                SVO._AdventureIsReady      = true;
                SVO._AdventureCharaID      = string.Empty;
                SVO._AdventureScenarioID   = scenarioId;
                SVO._AdventureCallCsRead   = false;

                SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, () =>
                {
                    m_SqAdventureCtrl = SQ_AdventureCtrl.Instance;
                    if (null != m_SqAdventureCtrl)
                    {
                        m_SqAdventureCtrl.Run(false, true, false);
                        StartCoroutine(CoroutineAdvIn());
                    }
                });

                ModeChange(MODE.ADV_EVENT_START_WAIT);
                break;

            // Idles while CoroutineAdvIn waits for the header and the adventure load.
            case MODE.ADV_EVENT_START_WAIT:
                break;

            // Once the adventure finishes, its scene is torn down behind an instant fade. A
            // support event goes on to the support API. A proposal is checked for acceptance, and
            // a trust-up event that is still pending plays next. Otherwise the result and the
            // proposal are cleared and the list is fetched again.
            case MODE.ADV_EVENT_LOOP:
                if ((null != m_SqAdventureCtrl) && m_SqAdventureCtrl.IsFinish())
                {
                    Destroy(m_SqAdventureCtrl.gameObject);
                    m_SqAdventureCtrl = null;

                    SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);

                    SA.m_CommonCanvasCtrl.SetFade2DIn();

                    if (m_SupportAdvEvent)
                    {
                        m_SupportAdvEvent = false;

                        ModeChange(MODE.REQUEST_SUPPORT_API_INIT);
                    }
                    else
                    {
                        if (SVO.request_proposal != null && !string.IsNullOrEmpty(SVO.request_proposal.scenario_id))
                        {
                            // An accepted proposal resets the selector value so it is not read
                            // again. If the proposed request is in the cached type, character
                            // select opens directly; otherwise the list is fetched first.
                            if (IsAcceptedProposal())
                            {
                                SVO._AdventureSelectorReturnValue = ScriptCommandConst.ANSWER_DEFAULT;

                                if (m_SelectedRequestTypeVO.requests.Exists(vo => vo.request_id == SVO.request_proposal.request_id))
                                {
                                    // 提案された依頼がローカルに保存されている場合
                                    ModeChange(MODE.CHARA_SELECT_LOAD_INIT);
                                }
                                else
                                {
                                    // ローカルに保存されていない場合
                                    // 依頼タイプリストを再取得し最新の状態にする
                                    m_BaseDebug.Log("提案された依頼がローカルに保存されていないので一覧再取得");
                                    m_IsProposalRequestListReload = true;
                                    ModeChange(MODE.REQUEST_LIST_API_INIT);
                                }
                                break;
                            }

                            // When a proposal and a trust-up event come from the same result, the
                            // proposal plays first and a declined proposal leads here to the
                            // trust-up event.
                            if (m_TrustUpAdvEvent)
                            {
                                // Trust Demand Event
                                ModeChange(MODE.ADV_EVENT_INIT);
                                break;
                            }
                        }

                        SVO.request_result   = null;
                        SVO.request_proposal = null;

                        ModeChange(MODE.REQUEST_LIST_API_INIT);
                    }
                }
                break;

            case MODE.SHOP_DIALOG_INIT:
                // Waits until any open common dialog has closed, since this confirmation reuses
                // the same dialog.
                if (SA.m_CommonDialogCtrl.IsClose() == false)
                {
                    break;
                }

                // "No" closes the dialog and returns to input. "Yes" closes it and opens the
                // purchase list in SHOP_IAP_DIALOG_INIT.
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                                     text_mast_Proxy.Get_string("REQUEST_TEXT_SHORT_GOLD_HEAD"),
                                     text_mast_Proxy.Get_string("REQUEST_TEXT_SHORT_GOLD_TITLE"),
                                     true, text_mast_Proxy.Get_string("TEXT_NO"),
                                     () =>
                                     {
                                         SA.m_CommonDialogCtrl.CloseRq();
                                         SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                         ModeChange(MODE.INPUT_WAIT_INIT);
                                     },
                                     false, " ",
                                     () =>
                                     {
                                     },
                                     true, text_mast_Proxy.Get_string("TEXT_YES"),
                                     () =>
                                     {
                                         SA.m_CommonDialogCtrl.CloseRq();
                                         SA.m_SoundManagerCtrl.PlayCommonSE(0);
                                         ModeChange(MODE.SHOP_IAP_DIALOG_INIT);
                                     },
                                     false);
                SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
                ModeChange(MODE.SHOP_DIALOG_LOOP);
                break;

            case MODE.SHOP_DIALOG_LOOP:
                break;

            case MODE.SHOP_IAP_DIALOG_INIT:
                OpenIapList();
                ModeChange(MODE.SHOP_IAP_DIALOG_LOOP);
                break;

            case MODE.SHOP_IAP_DIALOG_LOOP:
                break;

            // The only place that clears m_ClickLock. Every flow hands control back to the user by
            // passing through here.
            case MODE.INPUT_WAIT_INIT:
                m_BaseDebug.Log("入力待機");
                m_ClickLock = false;

                m_NeedSlotListReload = false;

                ModeChange(MODE.INPUT_WAIT_LOOP);
                break;

            // Reacts only to the reload flag that OnApplicationPause sets after a resume.
            case MODE.INPUT_WAIT_LOOP:
                if (m_NeedSlotListReload)
                {
                    ModeChange(MODE.REQUEST_CHECK_API_INIT);
                }
                break;

            // Sends the adventure's selector value for the chosen slot. Unlike the other API
            // steps, it opens no loading indicator.
            case MODE.REQUEST_SUPPORT_API_INIT:
                m_BaseDebug.Log("REQUEST SUPPORT API");
                m_RecoverMode = MODE.REQUEST_SUPPORT_API_INIT;

                RequestProxy.Support(m_SelectedSlotVO.request_no, SVO._AdventureSelectorReturnValue);

                ModeChange(MODE.REQUEST_SUPPORT_API_LOOP);
                break;

            case MODE.REQUEST_SUPPORT_API_LOOP:
                if (RequestProxy.m_Support.m_callback_task_finish == false) break;

                if (RequestProxy.m_Support.GetStatusCode() == 1)
                {
                    // These codes mean the support can no longer be given. The slot's scenario is
                    // cleared, and the recovery mode is pointed at the check API so that
                    // dismissing the error refreshes the slots instead of sending the support
                    // again.
                    if (RequestProxy.m_Support.GetErrorCode() == "errors.request.failed_support_already_completed" ||
                        RequestProxy.m_Support.GetErrorCode() == "errors.request.nosuch_supportid" ||
                        RequestProxy.m_Support.GetErrorCode() == "errors.request.already_supported")
                    {
                        m_SelectedSlotVO.scenario_id = string.Empty;
                        m_SelectedSlotVO             = null;

                        m_RecoverMode = MODE.REQUEST_CHECK_API_INIT;
                    }

                    HandleError(RequestProxy.m_Support.GetErrorCode());
                }
                else
                {
                    // On success the scenario is cleared on the shared slot entry, and the check
                    // API refreshes the slots.
                    m_SelectedSlotVO.scenario_id = string.Empty;
                    m_SelectedSlotVO             = null;

                    ModeChange(MODE.REQUEST_CHECK_API_INIT);
                }
                break;

            case MODE.REQUEST_ABORT_API_INIT:
                m_BaseDebug.Log("REQUEST ABORT API");
                m_RecoverMode = MODE.INPUT_WAIT_INIT;

                RequestProxy.Abort(m_SelectedSlotVO.request_no);

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.REQUEST_ABORT_API_LOOP);
                break;

            case MODE.REQUEST_ABORT_API_LOOP:
                if (RequestProxy.m_Abort.m_callback_task_finish == false) break;

                SA.m_APILoadingCtrl.CloseRq();

                if (RequestProxy.m_Abort.GetStatusCode() == 1)
                {
                    HandleError(RequestProxy.m_Abort.GetErrorCode());
                }
                else
                {
                    // Cancels the local notification for the aborted slot. For slot 2 the key is
                    // "ID_REQUEST_SLOT_2". m_SceneMovemode is STATUS_LIST, so the slot list
                    // reloads under a fade.
                    LocalPushManager.Remove(string.Format("ID_REQUEST_SLOT_{0}", m_SelectedSlotVO.slot_no));

                    ModeChange(MODE.SLOT_LIST_CLOSE_INIT);
                }
                break;

            case MODE.REQUEST_TIME_REDUCTION_CONFIRM_INIT:
                // "Yes" goes on to the API. "No" reopens the time-reduction dialog. CONFIRM_LOOP
                // idles until one of them is pressed.
                ShowReductionConfirm(
                () =>
                {
                    // 確認画面ではい
                    ModeChange(MODE.REQUEST_TIME_REDUCTION_API_INIT);
                },
                () =>
                {
                    // 確認画面いいえ
                    ModeChange(MODE.TIME_REDUCTION_DIALOG_OPEN_INIT);
                });

                ModeChange(MODE.REQUEST_TIME_REDUCTION_CONFIRM_LOOP);
                break;

            case MODE.REQUEST_TIME_REDUCTION_CONFIRM_LOOP:
                // 何もしない。
                break;

            case MODE.REQUEST_TIME_REDUCTION_API_INIT:
                m_BaseDebug.Log("REQUEST TIME REDCTION API");
                m_RecoverMode = MODE.INPUT_WAIT_INIT;

                RequestProxy.TimeReduction(m_SelectedSlotVO.request_no, m_TimeReductionCurrency);

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.REQUEST_TIME_REDUCTION_API_LOOP);
                break;

            case MODE.REQUEST_TIME_REDUCTION_API_LOOP:
                if (RequestProxy.m_TimeReduction.m_callback_task_finish == false) break;

                SA.m_APILoadingCtrl.CloseRq();

                if (RequestProxy.m_TimeReduction.GetStatusCode() == 1)
                {
                    HandleError(RequestProxy.m_TimeReduction.GetErrorCode());
                }
                else
                {
                    // The request is finished early, so its notification is removed, and
                    // m_SceneMovemode is set to RESULT so that closing the slot list leads to the
                    // result screen.
                    LocalPushManager.Remove(string.Format("ID_REQUEST_SLOT_{0}", m_SelectedSlotVO.slot_no));

                    m_SceneMovemode = SCENE_MOVEMODE_RESULT;

                    ModeChange(MODE.SLOT_LIST_CLOSE_INIT);
                }
                break;

            // Collects a finished request. On success the flow takes the same path to the result
            // screen as time reduction.
            case MODE.REQUEST_PICKUP_API_INIT:
                m_BaseDebug.Log("REQUEST PICKUP API");
                m_RecoverMode = MODE.INPUT_WAIT_INIT;

                RequestProxy.Pickup(m_SelectedSlotVO.request_no);

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.REQUEST_PICKUP_API_LOOP);
                break;

            case MODE.REQUEST_PICKUP_API_LOOP:
                if (RequestProxy.m_Pickup.m_callback_task_finish == false) break;

                SA.m_APILoadingCtrl.CloseRq();

                if (RequestProxy.m_Pickup.GetStatusCode() == 1)
                {
                    HandleError(RequestProxy.m_Pickup.GetErrorCode());
                }
                else
                {
                    m_SceneMovemode = SCENE_MOVEMODE_RESULT;

                    LocalPushManager.Remove(string.Format("ID_REQUEST_SLOT_{0}", m_SelectedSlotVO.slot_no));

                    ModeChange(MODE.SLOT_LIST_CLOSE_INIT);
                }
                break;

            case MODE.REQUEST_START_API_INIT:
                m_BaseDebug.Log("REQUEST START API");
                m_RecoverMode = MODE.INPUT_WAIT_INIT;

                // 依頼先提案されていた依頼だった場合、持っておいたrequest_proposal_noを送信
                if (SVO.request_proposal != null &&
                    SVO.request_proposal.slot_no == m_SelectedSlotVO.slot_no &&
                    SVO.request_proposal.request_type_id == m_SelectedRequestTypeVO.request_type_id &&
                    SVO.request_proposal.request_id == m_SelectedRequestQuestId &&
                    SVO.request_proposal.chara_group_id == m_SelectedCharaGroupId)
                {
                    // The proposal number is sent only when slot, type, request and character
                    // group all match the pending proposal.
                    RequestProxy.Start(m_SelectedSlotVO.slot_no, m_SelectedRequestTypeVO.request_type_id, m_SelectedRequestQuestId, m_SelectedCharaGroupId, SVO.request_proposal.request_proposal_no);
                }
                else
                {
                    RequestProxy.Start(m_SelectedSlotVO.slot_no, m_SelectedRequestTypeVO.request_type_id, m_SelectedRequestQuestId, m_SelectedCharaGroupId);
                }

                SA.m_APILoadingCtrl.OpenRq();

                ModeChange(MODE.REQUEST_START_API_LOOP);
                break;

            case MODE.REQUEST_START_API_LOOP:
                if (RequestProxy.m_Start.m_callback_task_finish == false) break;

                SA.m_APILoadingCtrl.CloseRq();

                if (RequestProxy.m_Start.GetStatusCode() == 1)
                {
                    HandleError(RequestProxy.m_Start.GetErrorCode());
                }
                else
                {
                    // Schedules a local notification at the started slot's to_time, named after
                    // the chosen character. The character must be in the list for its name lookup.
                    for (int i = 0; i < SVO.request_slots.Count; i++)
                    {
                        if (SVO.request_slots[i].slot_no == m_SelectedSlotVO.slot_no)
                        {
                            string charaName = SVO.chara_list.GetCharaVOByCharaId(m_SelectedCharaId).m_chara_mast_VO.chara_name;
                            string localPushMessage = string.Format(internal_text_mast_Proxy.Get_string("LOCAL_PUSH_REQUEST_MESSAGE"), charaName);
                            LocalPushManager.Add(string.Format("ID_REQUEST_SLOT_{0}", m_SelectedSlotVO.slot_no), localPushMessage, SVO.request_slots[i].to_time);
                            break;
                        }
                    }

                    // 出発させた巫剣がバトル時の支援巫剣に設定されていた場合は支援巫剣の設定を解除
                    if (SVO.battle_coop_chara != null &&
                        SVO.battle_coop_chara.chara_id == m_SelectedCharaId)
                    {
                        // A character sent on a request is no longer kept as the battle support
                        // character.
                        SVO.battle_coop_chara = null;
                    }

                    // Makes SORTIE_CLOSE_LOOP return to the slot list once the departure rendition
                    // has played.
                    m_SceneMovemode = SCENE_MOVEMODE_STATUS_LIST;

                    ModeChange(MODE.START_REQUEST_RENDITION_LOAD_INIT);
                }
                break;

            // Stops pending async loads that may still be running, saves the sort settings, and
            // covers the screen with the fade and the loading view.
            case MODE.CLOSE_INIT:
                m_BaseDebug.Log("シーンクローズ");

                if (m_RequestBGCharaCtrl.IsLoadComplete == false || m_RequestBGCtrl.IsLoading)
                {
                    ResourceUtil.StopLoadAsync();
                }
                CharaProxy.SaveCharaSortVO(SortableCharaListType.REQUEST);

                SA.m_CommonCanvasCtrl.Fade2DIn();
                SA.m_ChangeViewLoadingCtrl.OpenRq(null);

                ModeChange(MODE.CLOSE_LOOP);
                break;

            case MODE.CLOSE_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade() == true)
                {
                    break;
                }

                if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
                {
                    break;
                }

                // Teardown happens only once the loading view is fully open. The fade is then
                // cleared at once because the loading view now covers the screen.
                AllDestroyGameObjectAndCtrl();

                SA.m_CommonCanvasCtrl.SetFade2DOut();

                // Leaving from the status list goes to My Page. Any other value, including
                // SCENE_MOVEMODE_CLOSE from CloseRq, loads SQ.REQUEST and ends in CLOSE.
                if (m_SceneMovemode == SCENE_MOVEMODE_MYPAGE)
                {
                    SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE, null);
                    ModeChange(MODE.MY_PAGE_LOOP);
                }
                else
                {
                    SA.m_SQManager.LoadAsync(SQManager.SQ.REQUEST, null);
                    ModeChange(MODE.CLOSE);
                }
                break;

            case MODE.MY_PAGE_LOOP:
                break;

            case MODE.CLOSE:
                break;

            // CreateTutorialManager loads the prefab only when none exists. The loop waits until
            // SA.m_TutorialManager is set.
            case MODE.TUTORIAL_LOAD_INIT:
                SA.m_APILoadingCtrl.OpenRq();
                CreateTutorialManager();
                ModeChange(MODE.TUTORIAL_LOAD_LOOP);
                break;
            case MODE.TUTORIAL_LOAD_LOOP:
                if (SA.m_TutorialManager == null)
                {
                    break;
                }
                // The warning category uses the guide-window sequence. Other categories use the
                // scroll window.
                if (m_TutorialCategory == TutorialManager.CATEGORY.REQUEST_WARNING)
                {
                    SA.m_APILoadingCtrl.CloseRq();
                    ModeChange(MODE.TUTORIAL_WARNING_INIT);
                }
                else
                {
                    SA.m_TutorialManager.InitScrollWindow(m_TutorialCategory);
                    ModeChange(MODE.TUTORIAL_INIT);
                }
                break;
            case MODE.TUTORIAL_INIT:
                if (!SA.m_TutorialManager.ScrollWindow.IsLoadCompleted())
                {
                    break;
                }
                SA.m_APILoadingCtrl.CloseRq();
                ModeChange(MODE.TUTORIAL_LOOP);
                break;
            case MODE.TUTORIAL_LOOP:
                if (!SA.m_TutorialManager.IsFinishedScrollTutorial())
                {
                    break;
                }
                ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
                break;
            // Reports the finished category to the server. The recovery mode points here, so an
            // error retries the call.
            case MODE.TUTORIAL_PROGRESS_API_INIT:
                SA.m_APILoadingCtrl.OpenRq();

                m_RecoverMode = MODE.TUTORIAL_PROGRESS_API_INIT;

                MemberProxy.TutorialProgress((int)m_TutorialCategory, 99);

                ModeChange(MODE.TUTORIAL_PROGRESS_API_LOOP);

                break;

            // Uses return while the call is pending. On success the request tutorial plays the
            // greeting that SLOT_LIST_OPEN_LOOP skipped, the warning tutorial re-enables the start
            // and header buttons, and the flow continues at the mode saved by IsTriggerTutorial.
            case MODE.TUTORIAL_PROGRESS_API_LOOP:
                if (MemberProxy.m_TutorialProgress.m_callback_task_finish == false)
                {
                    return;
                }

                SA.m_APILoadingCtrl.CloseRq();

                if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1)
                {
                    HandleError(MemberProxy.m_TutorialProgress.GetErrorCode());
                }
                else
                {
                    if (m_TutorialCategory != TutorialManager.CATEGORY.REQUEST_WARNING)
                    {
                        PlayNaviCharaTopViewVoice();
                    }
                    else
                    {
                        SetInteractiveSortie_HeaderButton(true);
                    }
                    ModeChange(m_TutorialRecoverMode);
                }
                break;
            // Shows the scroll tutorial for the category last stored by IsTriggerTutorial. The
            // help button is only active on the slot list, whose open loop stores REQUEST.
            case MODE.TUTORIAL_HELP_IMAGE_INIT:
                CreateTutorialManager();
                ModeChange(MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT);
                break;
            case MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT:
                if (SA.m_TutorialManager == null)
                {
                    break;
                }
                SA.m_TutorialManager.InitScrollWindow(m_TutorialCategory);
                ModeChange(MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP);
                break;
            // Waits for the scroll window to open, then for it to request closing, then for it to
            // finish, before input is handed back.
            case MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP:
                if (SA.m_TutorialManager.TutorialScrollIsOpen())
                {
                    ModeChange(MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP);
                }
                break;
            case MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP:
                if (SA.m_TutorialManager.TutorialScrollIsCloseRq())
                {
                    ModeChange(MODE.TUTORIAL_HELP_IMAGE_END_LOOP);
                }
                break;
            case MODE.TUTORIAL_HELP_IMAGE_END_LOOP:
                if (SA.m_TutorialManager.IsFinishedScrollTutorial())
                {
                    ModeChange(MODE.INPUT_WAIT_INIT);
                }
                break;
        }

        // Idle reactions run only on the status list, while the common menu is closed, no voiced
        // line is playing and no adventure runs.
        if (!SA.m_CommonMenuCtrl.IsOpen() &&
            !m_IsAnimatedNaviChara &&
            m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST && 
            m_Mode != MODE.ADV_EVENT_LOOP)
        {
            UpdateLeaveAnimation();
        }

        // When a voiced line's animation ends, the character returns to the default pose and the
        // message bubble closes.
        if (m_IsAnimatedNaviChara && m_EmoteCtrl != null && !m_EmoteCtrl.IsPlayingAnimation())
        {
            m_IsAnimatedNaviChara = false;

            // デフォルトのアニメーションを再生
            m_EmoteCtrl.PlayDefaultAnimation();
            m_CharacterViewMessageCtrl.CloseRq();
        }

        if (m_IsAnimLeaveNoVoice)
        {
            // A silent idle animation has no end event, so it is stopped after m_TalkTimer runs
            // out.
            m_TalkTimer -= Time.deltaTime;

            if (m_TalkTimer <= 0.0f && m_EmoteCtrl != null)
            {
                m_IsAnimLeaveNoVoice = false;

                // デフォルトのアニメーションを再生
                m_EmoteCtrl.PlayDefaultAnimation();
                m_CharacterViewMessageCtrl.CloseRq();
            }
        }
    }

    private bool IsAcceptedProposal()
    {
        // Only a "yes" answer copies the proposal into the selection and sets m_StartAtSortie. Any
        // other answer returns false.
        if (SVO._AdventureSelectorReturnValue == ScriptCommandConst.ANSWER_YES)
        {
            m_SelectedSlotVO = SVO.request_slots.Find(x => x.slot_no == SVO.request_proposal.slot_no);
            m_SelectedRequestTypeVO = SVO.request_types.Find(x => x.request_type_id == SVO.request_proposal.request_type_id);
            m_SelectedRequestQuestId = SVO.request_proposal.request_id;
            m_SelectedCharaId = SVO.request_proposal.chara_id;
            m_SelectedCharaGroupId = SVO.request_proposal.chara_group_id;

            m_StartAtSortie = true;
            return true;
        }
        else if (SVO._AdventureSelectorReturnValue == ScriptCommandConst.ANSWER_NO)
        {
            return false;
        }
        return false;
    }

    // この画面でのNaviキャラの情報を初期設定します。
    private void InitNaviCharaInfo()
    {
        // 画面ごとに情報が異なるため、ここで設定します。
        SVO.on_view_chara = new CharaVO();
        // Configures the navigation character from the master id, uses the character id as its
        // costume, and attaches its image, touch, zoom and voice masters. Without touch rects
        // m_TouchVoices is not rebuilt.
        OutGameUtility.NaviCharaIdConfig(game_const_mast_Proxy.Get_string("NAVI_CHARA_ID"));
        SVO.on_view_chara.costume_id = SVO.on_view_chara.chara_id;
        SVO.on_view_chara.m_chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_touch_rect_mast_VOs = chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_zoom_rect_mast_VOs = chara_zoom_rect_mast_Proxy.Get_chara_zoom_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_voice_mast_VOs = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);

        List<chara_touch_rect_mast_VO> tocuhs = SVO.on_view_chara.m_chara_touch_rect_mast_VOs;
        if (tocuhs == null)
        {
            return;
        }

        // Maps each area_no to its position in the list, so area numbers must run from 1 to Count.
        // For example, area_no values [2, 1, 3] give [1, 0, 2], and m_TouchVoices[0] holds the
        // voices for area 1.
        int[] areaNo2Index = new int[tocuhs.Count];
        for (int i = 0; i < tocuhs.Count; i++)
        {
            areaNo2Index[(int)tocuhs[i].area_no - 1] = i;
        }

        m_TouchVoices = new List<List<chara_voice_mast_VO>>();
        for (int i = 0; i < areaNo2Index.Length; i++)
        {
            m_TouchVoices.Add(chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel(SVO.on_view_chara.voice_key_id,
                              SVO.on_view_chara.trust_level,
                              tocuhs[areaNo2Index[i]].voice_id,
                              SVO.on_view_chara.user_trust_state));
        }
    }

    // 最初にNAVIキャラが話をする
    private void PlayNaviCharaTopViewVoice()
    {
        // Picks the greeting in priority order: a completed slot, then a slot with a scenario,
        // then all slots busy, then all slots free, then a random normal line. The chosen entry is
        // shown and voiced.
        m_NaviCharaVoiceMast = null;

        if (SVO.request_slots.Exists(x => x.status == RequestSlotVO.STATUS_COMPLETED))
        {
            // 完了している依頼が1つ以上ある場合
            m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.requestNaviCompletedSlotVoiceKey);
        }
        else if (SVO.request_slots.Exists(x => !string.IsNullOrEmpty(x.scenario_id)))
        {
            // 面白トレインが1つ以上ある場合
            m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.requestNaviCheerEventVoiceKey);
        }
        else if (IsBusyAllSlot())
        {
            // すべてのスロットが使用中の場合
            m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.requestNaviAllSlotBusyVoiceKey);
        }
        else if (IsFreeAllSlot())
        {
            // 未解放以外のすべてのスロットが空室の場合
            int rand = UnityEngine.Random.Range(0, OutGameConst.requestNaviNormalVoiceKeys.Length + 1);
            if (rand != 3)
            {
                m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.requestNaviNormalVoiceKeys[rand]);
            }
            else
            {
                // すべてのスロットが空室専用
                m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.requestNaviAllSlotFreeVoiceKey);
            }
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, OutGameConst.requestNaviNormalVoiceKeys.Length);
            m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.requestNaviNormalVoiceKeys[rand]);
        }

        OnCharaMessageOpen(m_NaviCharaVoiceMast);
    }

    private bool IsBusyAllSlot()
    {
        // False as soon as a slot is empty, and also when every slot is unreleased, which includes
        // an empty list (0 == 0). For example, [REQUESTING, COMPLETED, UNRELEASED] gives true.
        int num_no_release = 0;
        for (int i = 0; i < SVO.request_slots.Count; i++)
        {
            if (SVO.request_slots[i].status == RequestSlotVO.STATUS_EMPTY)
            {
                return false;
            }

            if (SVO.request_slots[i].status == RequestSlotVO.STATUS_UNRELEASED)
            {
                num_no_release++;
                continue;
            }
        }

        if (num_no_release == SVO.request_slots.Count)
        {
            return false;
        }

        return true;
    }

    private bool IsFreeAllSlot()
    {
        // False as soon as a slot is requesting or completed, and also when every slot is
        // unreleased. For example, [EMPTY, UNRELEASED] gives true.
        int num_no_release = 0;
        for (int i = 0; i < SVO.request_slots.Count; i++)
        {
            if (SVO.request_slots[i].status == RequestSlotVO.STATUS_REQUESTING ||
                SVO.request_slots[i].status == RequestSlotVO.STATUS_COMPLETED)
            {
                return false;
            }

            if (SVO.request_slots[i].status == RequestSlotVO.STATUS_UNRELEASED)
            {
                num_no_release++;
            }
        }

        if (num_no_release == SVO.request_slots.Count)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Both timers grow only while no animation plays. Each time m_LeftAnimPlayTime reaches the
    /// no-voice wait, a silent sad or sleep animation plays until the total idle time passes the
    /// with-voice wait. After that a voiced leave line plays and both timers restart.
    /// </summary>
    private void UpdateLeaveAnimation()
    {
        if (m_EmoteCtrl == null)
        {
            return;
        }
        if (!m_EmoteCtrl.IsLoadedFile())
        {
            return;
        }
        if (m_EmoteCtrl.IsPlayingAnimation())
        {
            return;
        }

        m_InputWaitElapseTime += Time.deltaTime;
        m_LeftAnimPlayTime += Time.deltaTime;
        if (m_LeftAnimPlayTime >= OutGameConst.shopLeaveNoVoiceWaitTime && m_InputWaitElapseTime < OutGameConst.shopLeaveWithVoiceWaitTime)
        {
            m_LeftAnimPlayTime = 0.0f;
            m_IsAnimLeaveNoVoice = true;
            if (SVO.m_IsChangedNaviCharaCostume)
            {
                // After a costume change the sleep or leave animation is chosen by OutGameUtility,
                // and its play time sets m_TalkTimer.
                bool checker = OutGameUtility.IsPlayNaveCharaSleepAnimetion();
                m_EmoteCtrl.PlayNaviCostumeSleepAnimation(checker);
                m_TalkTimer = OutGameUtility.GetNaviCharaLeaveAnimationPlayTime(checker);
            }
            else
            {
                m_EmoteCtrl.PlaySadAnimation();

                m_TalkTimer = OutGameConst.LeaveAnimPlayTime;
            }
        }
        else if (m_LeftAnimPlayTime >= OutGameConst.shopLeaveNoVoiceWaitTime && m_InputWaitElapseTime >= OutGameConst.shopLeaveWithVoiceWaitTime)
        {
            // The same draw indexes NaviCharaLeaveVoiceKeys and shopLeaveVoiceList, so the two
            // arrays must stay parallel.
            int rand = UnityEngine.Random.Range(0, OutGameConst.NaviCharaLeaveVoiceKeys.Length);
            m_NaviCharaVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.NaviCharaLeaveVoiceKeys[rand]);
            OnCharaMessageOpen(m_NaviCharaVoiceMast);

            m_EmoteVoiceSynchronicity.Play(
                    SVO.on_view_chara.chara_id, m_EmoteCtrl, 
                    OutGameConst.shopLeaveVoiceList[rand], m_EmoteVoiceParameter,
                    true);

            m_TalkTimer = OutGameConst.MessageOpenTime;
            m_IsAnimatedNaviChara = true;
            ResetLeaveAnimationParam();
        }
    }

    private void ResetLeaveAnimationParam()
    {
        m_InputWaitElapseTime = 0.0f;
        m_LeftAnimPlayTime = 0.0f;
    }

    public void OnCharacterClickCallback(int id)
    {
        // While locked, touches are ignored. While a line plays, a touch cancels it. Ids of zero
        // or below select no voice. Body touches and other touches play different common sound
        // effects.
        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        if (m_IsAnimatedNaviChara)
        {
            OnCharaMessageCancel();
            return;
        }

        if (id <= 0)
        {
            return;
        }

        if (id == OutGameConst.touchRectId_Body)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(13);
        }
        else
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(12);
        }

        m_NaviCharaVoiceMast = null;
        // Touch id n maps to area index n - 1. An area with no voices gives Random.Range(0, 0) =
        // 0, which fails the second check and returns.
        int area_no_idx = id - 1;
        if (area_no_idx >= m_TouchVoices.Count)
        {
            m_BaseDebug.Log("idx1 >= m_TouchVoices.Count");
            return;
        }

        int idx1 = UnityEngine.Random.Range(0, m_TouchVoices[area_no_idx].Count);
        if (idx1 >= m_TouchVoices[area_no_idx].Count)
        {
            m_BaseDebug.Log("idx2 >= m_TouchVoices[idx1].Count");
            return;
        }

        m_NaviCharaVoiceMast = m_TouchVoices[area_no_idx][idx1];

        if (m_NaviCharaVoiceMast == null)
        {
            return;
        }

        // A touch counts as interaction, so the idle timers restart and any silent idle animation
        // is replaced by the new line.
        ResetLeaveAnimationParam();
        m_IsAnimLeaveNoVoice = false;
        OnCharaMessageOpen(m_NaviCharaVoiceMast);
    }

    private void OnCharaMessageCancel()
    {
        // Returns the character to its default pose and stops every voice. The message bubble
        // closes when Update sees the animation stop.
        m_EmoteCtrl.PlayDefaultAnimation();
        SA.m_SoundManagerCtrl.StopAllVoice();
    }

    private void OnCharaMessageOpen(chara_voice_mast_VO charaVoiceMast)
    {
        // A new voice starts only when no synchronized line is playing. The text and the bubble
        // update regardless.
        if (m_EmoteVoiceSynchronicity.m_IsPlaying == false)
        {
            m_EmoteVoiceSynchronicity.Play(
                    SVO.on_view_chara.chara_id, m_EmoteCtrl, 
                    charaVoiceMast.voice_id, m_EmoteVoiceParameter, 
                    true);
        }

        m_CharacterViewMessageCtrl.SetMessageText(charaVoiceMast.message);
        m_CharacterViewMessageCtrl.FallOpenRq();
        m_IsAnimatedNaviChara = true;
    }

    /// <summary>
    /// Shared by the header return button and the Android back key. On the result screen the header
    /// is inactive, so the check below returns first. Each branch closes the current sub-screen,
    /// and its close loop reads the unchanged m_SceneMovemode to open the previous one.
    /// </summary>
    private void OnReturnButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        if (SA.m_HeaderCtrl.isActiveAndEnabled == false)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(1);

        // Only the top-level status list leaves the scene, going to My Page.
        if (m_SceneMovemode == SCENE_MOVEMODE_STATUS_LIST)
        {
            m_SceneMovemode = SCENE_MOVEMODE_MYPAGE;
            ModeChange(MODE.CLOSE_INIT);
            return;
        }

        if (m_SceneMovemode == SCENE_MOVEMODE_AREA_LIST)
        {
            ModeChange(MODE.TYPE_LIST_CLOSE_INIT);
            return;
        }

        if (m_SceneMovemode == SCENE_MOVEMODE_QUEST_LIST)
        {
            ModeChange(MODE.QUEST_LIST_CLOSE_INIT);
            return;
        }

        if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SELECT)
        {
            ModeChange(MODE.CHARA_LIST_CLOSE_INIT);
            return;
        }

        if (m_SceneMovemode == SCENE_MOVEMODE_CHARA_SORTIE)
        {
            ModeChange(MODE.SORTIE_CLOSE_INIT);
            return;
        }
    }

    /// <summary>
    /// Looks up the tapped slot. An empty slot leads to the type list, a requesting slot with a
    /// scenario plays its support adventure, and a completed slot is collected. A requesting slot
    /// without a scenario is ignored and input stays unlocked.
    /// </summary>
    private void OnRequestSlotClickCallback(int slot_no)
    {
        if (m_ClickLock)
        {
            return;
        }

        m_SelectedSlotVO = null;
        for (int i = 0; i < SVO.request_slots.Count; i++)
        {
            if (SVO.request_slots[i].slot_no == slot_no)
            {
                m_SelectedSlotVO = SVO.request_slots[i];
                break;
            }
        }

        if (m_SelectedSlotVO == null)
        {
            return;
        }

        if (m_SelectedSlotVO.status == RequestSlotVO.STATUS_EMPTY)
        {
            m_SceneMovemode = SCENE_MOVEMODE_AREA_LIST;

            ModeChange(MODE.SLOT_LIST_CLOSE_INIT);
        }
        else if (m_SelectedSlotVO.status == RequestSlotVO.STATUS_REQUESTING)
        {
            if (string.IsNullOrEmpty(m_SelectedSlotVO.scenario_id))
            {
                m_SelectedSlotVO = null;
                return;
            }

            m_SupportAdvEvent = true;

            ModeChange(MODE.ADV_EVENT_INIT);
        }
        else if (m_SelectedSlotVO.status == RequestSlotVO.STATUS_COMPLETED)
        {
            ModeChange(MODE.REQUEST_PICKUP_API_INIT);
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_ClickLock = true;

        SA.m_HadoopLogManager.Add("REQUEST_CLICK_SLOT",
                                    "slot_no", slot_no.ToString());
    }

    /// <summary>
    /// Selects the slot by request number and opens the abort confirmation. The request number is
    /// sent later by REQUEST_ABORT_API_INIT.
    /// </summary>
    private void OnAbortButtonClickCallback(long request_no)
    {
        if (m_ClickLock)
        {
            return;
        }

        m_SelectedSlotVO = null;
        for (int i = 0; i < SVO.request_slots.Count; i++)
        {
            if (SVO.request_slots[i].request_no == request_no)
            {
                m_SelectedSlotVO = SVO.request_slots[i];
                break;
            }
        }

        if (m_SelectedSlotVO == null)
        {
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        ModeChange(MODE.ABORT_DIALOG_OPEN_INIT);
    }

    /// <summary>
    /// Closes the confirmation and calls the abort API, whose recovery mode returns to input on
    /// error.
    /// </summary>
    private void OnAbortDialogRunButtonClickCallback()
    {
        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        SA.m_CommonDialogCtrl.CloseRq();

        ModeChange(MODE.REQUEST_ABORT_API_INIT);
    }

    /// <summary>
    /// Only closes the confirmation. Nothing is sent.
    /// </summary>
    private void OnAbortDialogCloseButtonClickCallback()
    {
        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(6);

        ModeChange(MODE.ABORT_DIALOG_CLOSE_INIT);
    }

    /// <summary>
    /// Selects the slot by request number and fills the dialog with its data before opening it.
    /// </summary>
    private void OnTimeReductionButtonClickCallback(long request_no)
    {
        if (m_ClickLock)
        {
            return;
        }

        m_SelectedSlotVO = null;
        for (int i = 0; i < SVO.request_slots.Count; i++)
        {
            if (SVO.request_slots[i].request_no == request_no)
            {
                m_SelectedSlotVO = SVO.request_slots[i];
                break;
            }
        }

        if (m_SelectedSlotVO == null)
        {
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_RequestTimeReductionDialogCtrl.SetInfomation(m_SelectedSlotVO);

        ModeChange(MODE.TIME_REDUCTION_DIALOG_OPEN_INIT);
    }

    /// <summary>
    /// Records silver as the currency and moves to the fee confirmation.
    /// </summary>
    private void OnTimeRedctionDialogSilverButton()
    {
        if (m_ClickLock == true)
        {
            return;
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_ClickLock = true;

        m_TimeReductionCurrency = RequestProxy.CURRENCY_SILVER;

        m_RequestTimeReductionDialogCtrl.CloseRq();

        ModeChange(MODE.REQUEST_TIME_REDUCTION_CONFIRM_INIT);
    }

    private void OnTimeRedctionDialogGoldButton()
    {
        // This check comes before the click lock. When is_obt_progress is set, a gold payment
        // shows the OBT shop error instead, and closing that error reopens the time-reduction
        // dialog.
        if (SVO.common_defines.is_obt_progress == true)
        {
            m_RequestTimeReductionDialogCtrl.CloseRq();
            SA.m_CommonDialogCtrl.OpenShopOBTError(() =>
            {
                ModeChange(MODE.TIME_REDUCTION_DIALOG_OPEN_INIT);
            });
            return;
        }

        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_ClickLock = true;

        m_TimeReductionCurrency = RequestProxy.CURRENCY_GOLD;

        m_RequestTimeReductionDialogCtrl.CloseRq();

        ModeChange(MODE.REQUEST_TIME_REDUCTION_CONFIRM_INIT);
    }

    private void OnTimeRedctionDialogCloseButtonClickCallback()
    {
        if (m_ClickLock == true)
        {
            return;
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(6);

        m_ClickLock = true;

        ModeChange(MODE.TIME_REDUCTION_DIALOG_CLOSE_INIT);
    }

    /// <summary>
    /// Selects the tapped type and marks the quest list as the destination that
    /// TYPE_LIST_CLOSE_LOOP reads.
    /// </summary>
    private void OnRequestTypeClickCallback(string request_type_id)
    {
        if (m_ClickLock == true)
        {
            return;
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_ClickLock = true;

        m_SelectedRequestTypeVO = SVO.request_types.Find(x => x.request_type_id == request_type_id);
        m_SceneMovemode = SCENE_MOVEMODE_QUEST_LIST;

        ModeChange(MODE.TYPE_LIST_CLOSE_INIT);
    }

    private void OnRequestQuestClickCallback(string salvage_id)
    {
        if (m_ClickLock)
        {
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        // The parameter value becomes the selected request id. m_SceneMovemode CHARA_SELECT makes
        // the quest-list close open character select.
        m_SelectedRequestQuestId = salvage_id;
        m_SceneMovemode = SCENE_MOVEMODE_CHARA_SELECT;

        ModeChange(MODE.QUEST_LIST_CLOSE_INIT);

        SA.m_HadoopLogManager.Add("REQUEST_CLICK_LIST",
                                    "request_type_id", m_SelectedRequestTypeVO.request_type_id,
                                    "salvage_id", m_SelectedRequestQuestId);
    }

    private void OnRequestCharaClickCallback(cCharaIconCtrl charaIcon)
    {
        // Characters flagged is_salvage cannot be chosen. This check comes before the lock.
        if (charaIcon.CharaVO.is_salvage)
        {
            return;
        }

        if (m_ClickLock)
        {
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_RequestCharaInfoCtrl.Init(charaIcon.CharaVO, null);

        m_SelectedCharaId = charaIcon.CharaVO.chara_id;
        m_SelectedCharaGroupId = charaIcon.CharaVO.chara_group_id;

        // Starts loading the chosen character's image now. SORTIE_OPEN_INIT waits for
        // IsLoadComplete.
        m_RequestBGCharaCtrl.MakeCharaImageRq(charaIcon.CharaVO.costume_id);

        m_SceneMovemode = SCENE_MOVEMODE_CHARA_SORTIE;

        ModeChange(MODE.CHARA_LIST_CLOSE_INIT);
    }

    public void OnSortButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        ModeChange(MODE.CHARA_SORT_DIALOG_OPEN_INIT);
    }

    /// <summary>
    /// Does not take the click lock, because no mode change follows. It only saves the order value
    /// set by the switch button and re-sorts the list.
    /// </summary>
    private void OnSwicthSortOrderButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        CharaProxy.SaveCharaSortVO(SortableCharaListType.REQUEST);

        m_CharaListCtrl.Sort();

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
    }

    public void SortDialog_OnReturnButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(1);

        ModeChange(MODE.CHARA_SORT_DIALOG_CLOSE_INIT);
    }

    /// <summary>
    /// Applies the dialog's choice to the list, saves it, and closes the dialog.
    /// </summary>
    public void SortDialog_OnDecesionButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_CharaListCtrl.Sort();

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        CharaProxy.SaveCharaSortVO(SortableCharaListType.REQUEST);

        ModeChange(MODE.CHARA_SORT_DIALOG_CLOSE_INIT);
    }

    private void OnSortieButtonClickCallback()
    {
        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(2);

        // Logs the full selection before the start API is called.
        SA.m_HadoopLogManager.Add("REQUEST_CLICK_LIST",
                                    "request_type_id", m_SelectedRequestTypeVO.request_type_id,
                                    "salvage_id", m_SelectedRequestQuestId,
                                    "chara_id", m_SelectedCharaId);

        ModeChange(MODE.REQUEST_START_API_INIT);
    }

    public void OnNewItemDialogClickCallback()
    {
        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        m_ClickLock = true;

        ModeChange(MODE.RESULT_NEW_REWARD_DIAROG_CLOSE_INIT);
    }

    // ダイアログが開いた時にはそれまで使用していたm_Mode=MODE.INPUT_WAIT_LOOP
    // にダイアログが使用するモードに渡して操作を受け付けた。
    // 巫剣の獲得ダイアログをタップすると、コールバックを取る日ダイアログが無いので
    // 状態が復元されないので、ここで強制的にセットする。
    private void OnLvUpDialogClickCallback()
    {
        // The back-key handler pushed in RESULT_LEVELUP_DIALOG_OPEN_INIT must stay while pages
        // remain. It is popped only on the tap that closes the last page.
        if (m_ClickLock == true)
        {
            // ロック中
            return;
        }

        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        if (m_TrustLevelMasts.Count == m_MessageDisplayCount)
        {
            SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
        }

        ModeChange(MODE.RESULT_LEVELUP_REWARD_PRODUCTION_CLOSE_INIT);
    }

    private void OnDoThisRequestOnceMoreButtonClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_ClickLock = true;

        ModeChange(MODE.REDO_REQUEST_INIT);
    }

    private void OnCloseResultScreenButtonClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(6);

        m_ClickLock = true;

        ModeChange(MODE.RESULT_CLOSE_INIT);
    }

    /// <summary>
    /// Jumps to the step chosen by the result step that is waiting for input.
    /// </summary>
    private void OnNextClickCallback()
    {
        if (m_ClickLock)
        {
            return;
        }

        m_ClickLock = true;

        ModeChange(m_ResultNextMode);
    }

    private void OnSkipClickCallback()
    {
        // Not guarded by the lock, so taps during an animation always register. The current result
        // loop consumes the flag.
        m_IsSkip = true;
    }

    /// <summary>
    /// True on the proposal path and on a redo. Both skip the lists and go straight to departure.
    /// </summary>
    private bool IsGoingStraightToRequestConfirmationScreen()
    {
        return m_StartAtSortie || m_RedoRequest;
    }

    private IEnumerator CoroutineAdvIn()
    {
        // Waits for the header's close, started in ADV_EVENT_INIT, but only when the header is
        // active; an inactive header never reports closing.
        if (SA.m_HeaderCtrl != null && SA.m_HeaderCtrl.gameObject.activeSelf == true)
        {
            while (SA.m_HeaderCtrl.IsClose() == false)
            {
                yield return null;
            }
        }

        while (m_SqAdventureCtrl.IsLoadFinish() == false)
        {
            yield return null;
        }

        SA.m_APILoadingCtrl.CloseRq();

        // Hides the common background and waits one second after starting the fade before the
        // adventure begins. Switching to ADV_EVENT_LOOP lets Update watch for the end of the
        // adventure.
        m_CommonBGCtrl.gameObject.SetActive(false);
        SA.m_CommonCanvasCtrl.Fade2DOut();
        yield return new WaitForSeconds(1.0f);

        m_SqAdventureCtrl.StartAdv(true);
        ModeChange(MODE.ADV_EVENT_LOOP);
    }

    private void HandleError(string responceCode)
    {
        // ERROR_DIALOG_LOOP has no case in Update, so the machine idles until the dialog callback
        // sets m_RecoverMode. A gold-coin shortage skips the error dialog and offers the shop
        // instead.
        ModeChange(MODE.ERROR_DIALOG_LOOP);

        if (responceCode == "errors.member.shortgoldcoin")
        {
            ModeChange(MODE.SHOP_DIALOG_INIT);
            return;
        }

        SA.m_APIErrorDialogCtrl.OpenErrorDialog(
            responceCode,
            (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
        {
            ModeChange(m_RecoverMode);
        }
        );
    }

    public void Run()
    {
        ModeChange(MODE.START);
    }

    /// <summary>
    /// True once CLOSE_LOOP has started loading the next scene.
    /// </summary>
    public bool IsClose()
    {
        return m_Mode == MODE.CLOSE || m_Mode == MODE.MY_PAGE_LOOP;
    }

    /// <summary>
    /// Lets the owning scene close this screen. SCENE_MOVEMODE_CLOSE makes CLOSE_LOOP load
    /// SQ.REQUEST.
    /// </summary>
    public void CloseRq()
    {
        m_ClickLock = true;
        m_SceneMovemode = SCENE_MOVEMODE_CLOSE;
        ModeChange(MODE.CLOSE_INIT);
    }

    private void OnApplicationPause(bool pauseState)
    {
        // Only resuming counts. When it happens during input wait, the slots are re-checked on the
        // next frame.
        if (pauseState == true)
        {
            return;
        }

        if (m_Mode == MODE.INPUT_WAIT_LOOP)
        {
            m_NeedSlotListReload = true;
        }
    }

    private void ShowReductionConfirm(Action callbackYes, Action callbackNo)
    {
        string return_fee_coin = string.Empty;
        string string_format = string.Empty;
        // Gold uses the slot's gold fee and message, and silver its silver fee and message. The
        // fee fills the message's first placeholder.
        if (m_TimeReductionCurrency == RequestProxy.CURRENCY_GOLD)
        {
            return_fee_coin = m_SelectedSlotVO.return_fee_gold_coin.ToString();
            string_format = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_CONFIRM_GOLD_MESSAGE");
        }
        else
        {
            return_fee_coin = m_SelectedSlotVO.return_fee_silver_coin.ToString();
            string_format = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_CONFIRM_SILVER_MESSAGE");
        }
        string message = string.Format(string_format, return_fee_coin);

        // "No" closes the dialog and runs callbackNo, and "Yes" closes it and runs callbackYes.
        // Each callback is skipped when it is null.
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                                     text_mast_Proxy.Get_string("TEXT_CONFIRM"),
                                     message,
                                     true, text_mast_Proxy.Get_string("TEXT_NO"),
                                     ()=>
                                     {
                                         // いいえの時の処理.
                                         SA.m_CommonDialogCtrl.CloseRq();
                                         SA.m_SoundManagerCtrl.PlayCommonSE(1);
                                         if (callbackNo != null)
                                         {
                                             callbackNo();
                                         }
                                         
                                     },
                                     false, string.Empty,
                                     null,
                                     true, text_mast_Proxy.Get_string("TEXT_YES"),
                                     ()=>
                                     {
                                         // はいの時の処理.
                                         SA.m_CommonDialogCtrl.CloseRq();
                                         SA.m_SoundManagerCtrl.PlayCommonSE(2);
                                         if (callbackYes != null)
                                         {
                                             callbackYes();
                                         }
                                     },
                                     false);
        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
        SA.m_CommonDialogCtrl.EnableMessageRichText(true);
        // The commercial-law button is shown only for gold payments.
        SA.m_CommonDialogCtrl.SetActiveCommercialLawButton(m_TimeReductionCurrency == RequestProxy.CURRENCY_GOLD);
    }

    private void OpenIapList()
    {
        // Loads the shop dialog additively. When it closes, input is handed back through
        // INPUT_WAIT_INIT.
        SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.SHOP_DIALOG, () =>
        {
            SQ_ShopDialogCtrl.Instance.SetCallbackClose(() =>
            {
                ModeChange(MODE.INPUT_WAIT_INIT);
            });
        });
    }

    private void SetInteractiveSortie_HeaderButton(bool enabled)
    {
        // Toggles the start button and the header buttons together, with a colour change on the
        // header.
        m_RequestQuestInfoCtrl.m_SortieButton.SetInteractive(enabled);
        SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(enabled);
    }

    private void TutorialTouchScreenCallback()
    {
        // Shows the next queued guide message at the second window position. When the queue is
        // empty it closes the guide and reports tutorial progress.
        if (!SA.m_TutorialManager.IsEmptyGuideMessage())
        {
            SA.m_TutorialManager.TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara.C01000, SA.m_TutorialManager.GetGuideMessage(), TutorialManager.REQUEST_TRAP_TUTORIAL_GUID_WINDOW_POSITION_2);
        }
        else
        {
            SA.m_TutorialManager.GuideWindow.Close();
            SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive(false);
            ModeChange(MODE.TUTORIAL_PROGRESS_API_INIT);
        }
    }

    private void HelpButtonOpenRq()
    {
        // The help button is shown only while the slot list is up.
        m_HelpButtonCtrl.gameObject.SetActive(true);
    }

    private void HelpButtonCloseRq()
    {
        m_HelpButtonCtrl.gameObject.SetActive(false);
    }

    private void HelpButtonCallbackProcess()
    {
        // Takes the lock and runs the help scroll through the TUTORIAL_HELP_IMAGE steps, which end
        // in INPUT_WAIT_INIT.
        if (m_ClickLock)
        {
            return;
        }

        m_ClickLock = true;

        ModeChange(MODE.TUTORIAL_HELP_IMAGE_INIT);
    }

    private void CreateTutorialManager()
    {
        // Loads the manager only when none exists and places it in the dialog layer. Callers poll
        // SA.m_TutorialManager until it is set.
        if (SA.m_TutorialManager == null)
        {
            ResourceUtil.LoadUIPrefab(
               "Tutorial/TutorialManager",
               (GameObject prefab) =>
               {
                   PrefabHolder.InstantiatePrefabTo<TutorialManager>(prefab, m_RequestPageLayerCtrl.m_DialogRectTransform);
               });
        }
    }
}
