/*
 * Holds the state of the accessory screen and sets it up and tears it down. Serialized prefabs are
 * paired with the controllers made from them. Int and MODE fields track which sub-screen is open
 * and where closing or returning should lead. Lists hold the accessories picked for power-up,
 * limit-over and selling, and further fields hold emote, voice, tutorial and exchange state. Start
 * hands control to Run. CreateHeader wires the shared header buttons, each gated by m_ClickLock.
 * OnDestroy saves sort settings and then releases the controllers, lists, background and voice
 * sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アクセサリーシーンコントローラ.
/// </summary>
public partial class SQ_AccessoryCtrl : MonoBehaviour
{
    /// <summary>
    /// パワーアップ合成選択最大数.
    /// </summary>
    public const int POWER_UP_SELECT_MAX_CNT = 50;
    /// <summary>
    /// リミットオーバー合成選択最大数.
    /// </summary>
    public const int LIMIT_OVER_SELECT_MAX_CNT = 3;
    /// <summary>
    /// 売るリスト選択最大数.
    /// </summary>
    public const int SELL_SELECT_MAX_CNT = 50;

    private int m_ListMode;
    /// <summary>
    /// OnDestroy saves sort info for list modes 0 through LIST_MODE_MAX - 1, so raising the number
    /// of list modes needs this raised too.
    /// </summary>
    public const int LIST_MODE_MAX = 6;


    private int m_OpenMode;

    public const int RETURN_BUTTON_MODE_MY_PAGE = 0;
    public const int RETURN_BUTTON_MODE_TOP = 1;
    public const int RETURN_BUTTON_MODE_LIST_TO_LIST = 3;
    public const int RETURN_BUTTON_MODE_LIST_TO_DETAIL = 4;
    public const int RETURN_BUTTON_MODE_TOP_SUB_TO_TYPE = 5;
    public const int RETURN_BUTTON_MODE_EXCHANGE_LIST_TO_TOP_TYPE = 6;


    private const string VOICE_KEY_NAME = "accessory_voice";

    private int m_ReturnButtonMode;

    /// <summary>
    /// Serialized and public. ModeChange is the setter that also reports the mode name to
    /// SA.m_SQManager, and a direct assignment skips that report.
    /// </summary>
    [SerializeField]
    public MODE m_Mode;
    private MODE                        m_RecoverMode;
    private MODE                        m_AfterCloseMode;
    private AccessoryType m_AccessoryType;

    /// <summary>
    /// Each serialized prefab here has a matching controller field, and AllDestroyGameObjectAndCtrl
    /// releases those controllers through MemUtil.SafeDestroy.
    /// </summary>
    [SerializeField]
    private GameObject                  m_AccessoryPageLayerPrefab;
    private AccessoryPageLayerCtrl      m_AccessoryPageLayerCtrl;

    [SerializeField]
    private Transform                   m_BgLayer;
    /// <summary>
    /// Not serialized, unlike the other prefab fields, so it gets no inspector value.
    /// </summary>
    private GameObject                  m_CommonBGPrefab;
    private CommonBGCtrl                m_CommonBGCtrl;

    [SerializeField]
    private GameObject                  m_AccessorySortDialogPrefab;
    private AccessorySortDialogCtrl     m_AccessorySortDialogCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryMoviePrefab;
    private AccessoryMovieCtrl          m_AccessoryMovieCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryConsumeMaterialDialogPrefab;
    private AccessoryConsumeMaterialDialogCtrl m_AccessoryConsumeMaterialDialogCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryResultPrefab;
    private AccessoryResultCtrl         m_AccessoryResultCtrl;

    [SerializeField]
    private GameObject                  m_AccessorySellDialogPrefab;
    private AccessorySellDialogCtrl     m_AccessorySellDialogCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryResultSellPrefab;
    private AccessoryResultSellCtrl     m_AccessoryResultSellCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryTopMenuPrefab;
    private AccessoryTopMenuCtrl        m_AccessoryTopMenuCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryTopMenuSubPrefab;
    private AccessoryTopMenuSubCtrl     m_AccessoryTopMenuSubCtrl;

    private CharacterViewMessageCtrl m_CharacterViewMessageCtrl;

    [SerializeField]
    private Transform m_DialogLayer;
    private ItemBoxDialog m_ExchangeMaterialDialog;
    private DropLocationListDialog m_DropLocationDialog;
    
    [SerializeField]
    private GameObject                  m_AccessoryListPrefab;
    private AccessoryListCtrl           m_AccessoryListCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryDetailPrefab;
    private AccessoryDetailCtrl         m_AccessoryDetailCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryPowerUpPrefab;
    private AccessoryPowerUpCtrl        m_AccessoryPowerUpCtrl;

    [SerializeField]
    private GameObject                  m_AccessoryPowerUpUnderPrefab;
    private AccessoryUnderInfoCtrl      m_AccessoryPowerUpUnderCtrl;

    [SerializeField]
    private GameObject m_AccessoryLimitOverPrefab;
    private AccessoryLimitOverCtrl m_AccessoryLimitOverCtrl;

    [SerializeField]
    private GameObject m_AccessoryLimitOverUnderPrefab;
    private AccessoryUnderInfoCtrl m_AccessoryLimitOverUnderCtrl;

    [SerializeField]
    private GameObject                  m_AccessorySellPrefab;
    private AccessoryUnderInfoCtrl      m_AccessorySellUnderCtrl;


    /// <summary>
    /// Typed as the dialog component itself and assigned in the inspector, unlike the
    /// prefab-plus-controller pairs above.
    /// </summary>
    [SerializeField]
    private AccessoryAutoSelectDialog m_AccessoryAutoSelectDialog;

    [SerializeField]
    private GameObject m_AccessoryDropExchangeList;
    private AccessoryDropExchangeListCtrl m_AccessoryDropExchangeListCtrl;

    [SerializeField]
    private Shop_ExchangeDialogCtrl m_ShopExchangeDialogCtrl;

    private BaseDebug                   m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Starts true, so the header menu, return and gold coin callbacks ignore taps until it is
    /// cleared.
    /// </summary>
    public bool         m_ClickLock = true;
    /// <summary>
    /// Scene move modes are plain ints from -1 (none) to 12. m_SceneMovemode holds one of them and
    /// defaults to SCENE_MOVEMODE_TOP_MENU (1).
    /// </summary>
    public const int    SCENE_MOVEMODE_NONE                      = -1;
    public const int    SCENE_MOVEMODE_CLOSE                     = 0;
    public const int    SCENE_MOVEMODE_TOP_MENU                  = 1;
    public const int    SCENE_MOVEMODE_TOP_MENU_SUB              = 2;
    public const int    SCENE_MOVEMODE_POWER_UP_BASE_TO_MATERIAL = 3;
    public const int    SCENE_MOVEMODE_POWER_UP_MATERIAL_TO_BASE = 4;
    public const int    SCENE_MOVEMODE_POWER_UP_DETAIL_TO_MATERIAL = 5;
    public const int    SCENE_MOVEMODE_POWER_UP_MOVIE_TO_MATERIAL = 6;
    public const int    SCENE_MOVEMODE_SELL_SELL_TO_SELL        = 7;
    public const int    SCENE_MOVEMODE_SELL_DETAIL_TO_SELL      = 8;
    public const int    SCENE_MOVEMODE_LIMIT_OVER_BASE_TO_MATERIAL = 9;
    public const int    SCENE_MOVEMODE_LIMIT_OVER_MATERIAL_TO_BASE = 10;
    public const int    SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL = 11;
    public const int    SCENE_MOVEMODE_LIMIT_OVER_MOVIE_TO_MATERIAL = 12;

    private string m_SearchDropId = string.Empty;

    [SerializeField]
    private int         m_SceneMovemode         = SCENE_MOVEMODE_TOP_MENU;
    private float       m_CurrentTime;
    /// <summary>
    /// The three close-after modes start at MODE.CLICK_INIT until set.
    /// </summary>
    private MODE        m_TopMenuCloseAfterMode = MODE.CLICK_INIT;
    private MODE        m_ListCloseAfterMode    = MODE.CLICK_INIT;
    private MODE        m_DetailCloseAfterMode  = MODE.CLICK_INIT;
    private bool        m_IsNeedCloseHeader;
    /// <summary>
    /// Only setter shown for m_ListCloseAfterMode. It stores the mode and does nothing else.
    /// </summary>
    void SetListCloseAfterMode(MODE mode)
    {
        m_ListCloseAfterMode = mode;
    }


    private AccessoryVO                 m_SelectAccessoryVO;
    private AccessoryData               m_SelectAccessoryData;
    private AccessoryData               m_DetailAccessoryData;
    private AccessoryEnvironmentVO      m_AccessoryEnvironmentVO;
    /// <summary>
    /// The three selection lists are emptied and set to null by AllDestroyGameObjectAndCtrl, so
    /// code reading them after teardown sees null.
    /// </summary>
    private List<AccessoryData>         m_PowerUp_Material;
    private List<AccessoryData>         m_LimitOver_Material;
    private List<AccessoryData>         m_SellList;

    bool                                m_ReleaseProtect;
    int                                 m_ResultOpenMode;

    EmoteCtrl m_EmoteCtrl;
    EmoteRenderImageCtrl m_EmoteRenderImageCtrl;
    [SerializeField]
    EmoteVoiceSynchronicity m_EmoteVoiceSynchronicity;
    EmoteVoiceParameter m_EmoteVoiceParameter;
    private bool m_IsPlayAppearAnimation = true;
    
    DialogResult m_DialogResult;
    List<List<chara_voice_mast_VO>> m_TouchVoices;
    /// <summary>
    /// Both tutorial fields are written by IsTriggerTutorial on every call, whatever it returns.
    /// </summary>
    TutorialManager.CATEGORY m_TutorialCategory;
    private MODE m_TutorialRecoverMode;
    
    private Camera mainCamera;

    [SerializeField]
    private GameObject m_AccBackGroundPrefab;
    AccessoryBackGroundCtrl m_AccBackGroundCtrl;
    [SerializeField]
    ButtonCtrl m_HelpButtonCtrl;

    #region IPhoneX対応用
    [SerializeField]
    [Space(5f)]
    [Header("IPhoneX対応用")]
    RectTransform m_AccessoryResultMovieBlackTransform;

    [SerializeField]
    RectTransform m_AccessoryResultMovieBGTransform;
    #endregion

    /// <summary>
    /// Timers for input waiting, animation and talk playback. All start at zero, and no talk SE key
    /// is set at first.
    /// </summary>
    private float m_InputWaitElapseTime = 0.0f;
    private float m_LeftAnimPlayTime = 0;
    bool m_IsAnimClickTalk = false, m_IsAnimLeaveNoVoice = false;
    string m_PlayTalkSEKey = string.Empty;
    float m_TalkTimer = 0;

    ExchangerDisplayType m_CurrentExchangerDisplayType;
    /// <summary>
    /// Exchange state holds the current display type, a flag, the chosen reward and that reward's
    /// index.
    /// </summary>
    bool m_IsExchange;
    RewardBase m_ExchangeReward;
    private int m_ExchangeRewardIndex;

    /// <summary>
    /// 破棄処理.
    /// </summary>
    private void AllDestroyGameObjectAndCtrl()
    {
        // Each controller is passed by ref, so MemUtil.SafeDestroy can clear the field itself as
        // well as the object.
        MemUtil.SafeDestroy(ref m_AccessoryPageLayerCtrl);
        MemUtil.SafeDestroy(ref m_CommonBGCtrl);
        MemUtil.SafeDestroy(ref m_AccessorySortDialogCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryMovieCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryResultCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryPowerUpCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryPowerUpUnderCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryLimitOverCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryLimitOverUnderCtrl);
        MemUtil.SafeDestroy(ref m_AccessorySellUnderCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryTopMenuCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryTopMenuSubCtrl);
        MemUtil.SafeDestroy(ref m_CharacterViewMessageCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryListCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryDetailCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryConsumeMaterialDialogCtrl);
        MemUtil.SafeDestroy(ref m_AccessorySellDialogCtrl);
        MemUtil.SafeDestroy(ref m_AccessoryResultSellCtrl);

        // Each entry is set to null, then the list is cleared and the field is dropped. The two
        // lists below follow the same three steps.
        if (m_PowerUp_Material != null)
        {
            for (int i = 0; i < m_PowerUp_Material.Count; i++)
            {
                if (m_PowerUp_Material[i] != null)
                {
                    m_PowerUp_Material[i] = null;
                }
            }
            m_PowerUp_Material.Clear();
            m_PowerUp_Material = null;
        }

        if (m_LimitOver_Material != null)
        {
            for (int i = 0; i < m_LimitOver_Material.Count; i++)
            {
                if (m_LimitOver_Material[i] != null)
                {
                    m_LimitOver_Material[i] = null;
                }
            }
            m_LimitOver_Material.Clear();
            m_LimitOver_Material = null;
        }


        if (m_SellList != null)
        {
            for (int i = 0; i < m_SellList.Count; i++)
            {
                if (m_SellList[i] != null)
                {
                    m_SellList[i] = null;
                }
            }
            m_SellList.Clear();
            m_SellList = null;
        }

        if (m_EmoteRenderImageCtrl != null)
        {
            // The emote object is only hidden here, not destroyed.
            m_EmoteCtrl.gameObject.SetActive(false);
        }

        if (m_AccBackGroundCtrl != null)
        {
            // The background is destroyed through its GameObject and the field is cleared, so a
            // later null check sees it gone.
            GameObject.Destroy(m_AccBackGroundCtrl.gameObject);
            m_AccBackGroundCtrl = null;
        }

        // Resets the shared accessory list and the known unique IDs, so the next visit starts from
        // empty state.
        AccessoryProxy.m_List.Reset();
        SVO.m_KnownAccessoryUniqueIDs = null;

        // Every sound in the voice category is unloaded when the screen is torn down.
        SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
    }

    /// <summary>
    /// シーン切替直前.
    /// </summary>
    private void OnDestroy()
    {
        // Saves sort info for each list mode and for both j values, 0 and 1. With LIST_MODE_MAX =
        // 6 that is 12 calls.
        for (int i = 0; i < LIST_MODE_MAX; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                AccessoryProxy.SaveAccessorySortInfo(i, j);
            }
        }

        // Back-key callbacks are cleaned up before the controllers are destroyed.
        SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
        AllDestroyGameObjectAndCtrl();
    }

    private void Awake()
    {
        m_BaseDebug.on = true;
        m_EmoteVoiceParameter = new EmoteVoiceParameter();
    }

    /// <summary>
    /// 起動時処理.
    /// </summary>
    private void Start()
    {
        // Run is called first, and the ACCESSORY_START log entry is added after it returns.
        Run();
        SA.m_HadoopLogManager.Add("ACCESSORY_START");
    }

    /// <summary>
    /// ヘッダー生成.
    /// </summary>
    void CreateHeader()
    {
        // Without a header the method warns and returns, so no button callbacks are wired and the
        // header is not re-parented.
        if (SA.m_HeaderCtrl == null)
        {
            Debug.LogWarning("header null");
            return;
        }

        SA.m_HeaderCtrl.SetActiveUiObject(true);
        SA.m_HeaderCtrl.SetActiveBgObject(true);

        SA.m_HeaderCtrl.Init(true, true);
        // All three callbacks return at once while m_ClickLock is true, before any sound or
        // action. The menu button plays common SE 5 and the return button plays SE 1.
        SA.m_HeaderCtrl.SetCallbackMenuButton(() =>
        {
            if (m_ClickLock) { return; }
            SA.m_SoundManagerCtrl.PlayCommonSE(5);
            SA.m_CommonMenuCtrl.OpenRq();
        });
        SA.m_HeaderCtrl.SetCallbackReturnButton(() =>
        {
            if (m_ClickLock) { return; }
            SA.m_SoundManagerCtrl.PlayCommonSE(1);
            OnReturnButtonClickCallback();
        });
        SA.m_HeaderCtrl.SetCallbackAddGoidCoinButton(() =>
        {
            if (m_ClickLock) { return; }
            SA.m_HeaderCtrl.OnAddGoldCoinButtonCallback();
        });
        // Reads m_AccessoryPageLayerCtrl.m_HeadRectTransform, so the page layer controller must
        // exist before this runs.
        SA.m_HeaderCtrl.SetParent(m_AccessoryPageLayerCtrl.m_HeadRectTransform);
    }
    /// <summary>
    /// チュートリアル
    /// </summary>
    bool IsTriggerTutorial(TutorialManager.CATEGORY category, MODE tutorialRecoverMode)
    {
        // The category and recover mode are stored before the check, so they hold the latest
        // request even when this returns false.
        m_TutorialCategory = category;
        m_TutorialRecoverMode = tutorialRecoverMode;
        // Returns true only when the user has not finished the tutorial for the category, for
        // example a first visit.
        if (!SVO.user_data.IsFinishedTutorial(m_TutorialCategory))
        {
            return true;
        }
        return false;
    }

    public void ModeChange(MODE mode)
    {
        m_Mode = mode;
        
        // The mode is recorded locally first. Its name is passed on only when SA.m_SQManager
        // exists.
        if(SA.m_SQManager != null) { 
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    public void AfterCloseModeChange(MODE mode)
    {
        // Only stores the mode and triggers no change itself.
        m_AfterCloseMode = mode;
    }
}
