/*
 * Runs the gacha top page. Init picks the starting page from a web jump, a quest jump or index 0
 * and wires the buttons; LoadGachaTopImage then shows that page. Each frame, Update lets
 * LeapValueInit start a fade-out when the banner scroller leaves m_PageIndex, or a fade-in when
 * they match again, while LeapInTime steps the background color, particle tints, character alpha,
 * button grid and right header over CHANGE_COLOR_TIME. When a fade-out ends, FixedContent moves
 * m_PageIndex to the scroller's page and ChangeContent rebuilds the box state, help flag and
 * header. Fade state lives in fields and in static color arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaCarouselScroll : BaseUI
{
    /// <summary>
    /// Text and outline colors for the reset button. ChangeBoxGachaResetTextEnable applies the
    /// ENABLE pair when a reset is allowed and the UNENABLE pair otherwise, together with the
    /// matching sprite.
    /// </summary>
    private static readonly Color RESET_BUTTON_ENABLE_TEXT_COLOR = Color.white;
    private static readonly Color32 RESET_BUTTON_ENABLE_OUTLINE_COLOR = new Color32(0xCD, 0x24, 0x24, 0xFF);
    private static readonly Color RESET_BUTTON_UNENABLE_TEXT_COLOR = new Color(68f / 255f, 68f / 255f, 68f / 255f, 255f / 255f);
    private static readonly Color32 RESET_BUTTON_UNENABLE_OUTLINE_COLOR = new Color32(0x89, 0x89, 0x89, 0xFF);

    [SerializeField, Header("ガチャ詳細ボタン")] private ButtonCtrl m_GachaInfoButton;
    [SerializeField, Header("ガチャ詳細ボタンのテキスト")] private Text m_GachaInfoButtonText;
    [SerializeField, Header("ガチャの詳細情報")] private GachaInfoFrameCtrl m_GachaInfoFrameCtrl;

    [SerializeField, Header("ガチャ履歴ボタン")] private ButtonCtrl m_GachaHistoryButton;
    [SerializeField, Header("ガチャ履歴ボタンのテキスト")] private Text m_GachaHistoryButtonText;
    [SerializeField, Header("ガチャ履歴ダイアログ")] private GachaHistoryCtrl m_GachaHistoryCtrl;

    [SerializeField, Header("ステップ詳細ダイアログ")] private GachaStepInfoDialog m_StepInfoDialog;
    [SerializeField, Header("ステップ詳細ボタン")] private ButtonCtrl m_StepInfoButton;
    [SerializeField, Header("ステップ詳細ボタンのテキスト")] private Text m_StepInfoButtonText;
    /// <summary>
    /// Initialized in ChangeContent with the group's current step number, only for currencies other
    /// than GACHA_TICKET.
    /// </summary>
    [SerializeField, Header("ステップ回数のオブジェクト")] private GachaStepInfoCtrl m_StepInfoCtrl;

    [SerializeField, Header("ガチャのヘルプ画像ボタン")] private ButtonCtrl m_GachaHelpButton;

    [SerializeField, Header("抽選箱リセットボタン")] private ButtonCtrl m_BoxGachaResetButton;
    [SerializeField, Header("抽選箱リセットボタンのテキスト")] private Text m_BoxGachaResetButtonText;
    [SerializeField, Header("抽選箱リセットボタンのアウトライン")] private UiOutline2D m_BoxGachaResetButtonTextOutline;
    /// <summary>
    /// Sprite set on the reset button when a reset is allowed; m_UnEnableResetButtonImage is used
    /// in every other case.
    /// </summary>
    [SerializeField, Header("リセット可能")] private Sprite m_EnableResetButtonImage;
    [SerializeField, Header("リセット不可能")] private Sprite m_UnEnableResetButtonImage;

    [SerializeField, Header("アイテム一覧ボタン")] private ButtonCtrl m_BoxItemListButton;
    [SerializeField, Header("アイテム一覧ボタンのテキスト")] private Text m_BoxItemListButtonText;
    [SerializeField, Header("Boxガチャアイテム一覧コントローラー")] private GachaBoxItemListCtrl m_GachaBoxItemListCtrl;
    /// <summary>
    /// Initialized in ChangeContent with the box reset count plus one, only when a box response was
    /// found for the group.
    /// </summary>
    [SerializeField, Header("Boxガチャ抽選箱コントローラー")] private GachaStepInfoCtrl m_BoxStepInfoCtrl;

    [SerializeField, Header("背景画像")] private Image m_BG;

    [SerializeField] private GachaContent m_GachaContent;
    [SerializeField] private RectTransform m_RightHeader;

    /// <summary>
    /// Owner screen, set in Init. It supplies the probability button, the right header switch, item
    /// currency icons and the ticket count.
    /// </summary>
    private GachaTopScreenCtrl m_GachaTopScreenCtrl;
    /// <summary>
    /// Box responses that ChangeContent searches by gacha_control_id. A box group with no matching
    /// entry is shown with a null box response.
    /// </summary>
    private List<GachaBoxResponseVO> m_GachaBoxItemList;

    /// <summary>
    /// Length of each fade in seconds. LeapInTime interpolates with elapsed / CHANGE_COLOR_TIME, so
    /// at 0.15 s every faded value is halfway between its start and its target.
    /// </summary>
    private const float CHANGE_COLOR_TIME = 0.3f;
    /// <summary>
    /// Background targets chosen by currency: COPPER_COIN uses BG_FREE_COLOR, GACHA_TICKET uses
    /// BG_TICKET_COLOR, and every other type uses BG_PAY_COLOR.
    /// </summary>
    private static readonly Color32 BG_PAY_COLOR = new Color32(0xFF, 0xC8, 0x41, 0xFF);
    private static readonly Color32 BG_FREE_COLOR = new Color32(0x8B, 0xF1, 0xFA, 0xFF);
    private static readonly Color32 BG_TICKET_COLOR = new Color32(0xFF, 0xA3, 0xFF, 0xFF);
    /// <summary>
    /// All four channels are zero. It is the fade-out target, and LeapInTime and FixedContent
    /// compare against it to tell a fade-out from a fade-in.
    /// </summary>
    private static readonly Color32 BG_BLACK_COLOR = new Color32(0x00, 0x00, 0x00, 0x00);
    private Color m_StartColor;
    private Color m_TargetColor;
    /// <summary>
    /// True from the start of a fade-out until m_BG.color reaches BG_BLACK_COLOR. While it is set,
    /// LeapValueInit will not start a fade-in, so a fade-out runs to its end even if the user
    /// scrolls back.
    /// </summary>
    private bool m_ToColorWhite;
    /// <summary>
    /// Seconds since the current fade started. InitBackgroundObjects resets it to 0, and LeapInTime
    /// stops stepping once it reaches CHANGE_COLOR_TIME.
    /// </summary>
    private float m_ElapsedTime;
    /// <summary>
    /// Index into SVO.m_GachaList of the group on screen. It lags behind the banner scroller's
    /// CurrentIndex until a fade-out finishes and FixedContent catches it up.
    /// </summary>
    private int m_PageIndex;

    /// <summary>
    /// Tint written to each particle material in Init; each material's default color is then read
    /// back from the material.
    /// </summary>
    private static readonly Color PERTICLE_MATERIAL_INIT_COLOR = (Color)new Color32(0x80, 0x80, 0x80, 0x80);
    /// <summary>
    /// The static color arrays below have three slots each and are indexed in step with this array,
    /// so this array must not hold more than three materials.
    /// </summary>
    [SerializeField, Header("パーティクルに使ってるマテリアル")] private Material[] m_ParticleMaterials = new Material[3];
    /// <summary>
    /// Static, so every instance of this class shares them. InitBackgroundObjects fills START and
    /// TARGET for the current fade; Init fills DEFAULT once.
    /// </summary>
    private static readonly Color[] PERTICLE_MATERIAL_START_COLOR = new Color[3];
    private static readonly Color[] PERTICLE_MATERIAL_TARGET_COLOR = new Color[3];
    private static readonly Color[] PERTICLE_MATERIAL_DEFAULT_COLOR = new Color[3];

    /// <summary>
    /// Ids whose help has already been opened automatically, one list for box gachas and one for
    /// the rest. Each is set once from outside and appended to by GachaHelpAutoOpen.
    /// </summary>
    private List<string> m_ViewedBoxGachaIdList;
    private List<string> m_ViewedNotBoxGachaIdList;
    /// <summary>
    /// Set by ChangeContent each time a page is shown. It is true when GachaHelpAutoOpen ran for an
    /// id not yet in the viewed list, except for the id b1701, and false otherwise.
    /// </summary>
    public bool m_IsAutoOpenGachaHelp;

    /// <summary>
    /// Holds !enable from the last InitBackgroundObjects call: true once a fade-out has started,
    /// false once a fade-in has started. Because it starts true, LeapValueInit begins a fade-in on
    /// the first frame the indexes match.
    /// </summary>
    private bool m_IsDragging = true;
    private float m_StartGachaButtonPositionX = GACHA_BUTTON_OPEN_POSITION_X;
    private float m_TargetGachaButtonPositionX = GACHA_BUTTON_OPEN_POSITION_X;
    /// <summary>
    /// Start and target values for the character alpha and the right header. InitBackgroundObjects
    /// captures them and LeapInTime interpolates between them.
    /// </summary>
    private float m_StartPickCharaImageAlpha;
    private float m_TargetPickCharaImageAlpha;
    private float m_StartRightHeaderPositionY;
    private float m_TargetRightHeaderPositionY;

    //ガチャボタンの座標
    private const float GACHA_BUTTON_OPEN_POSITION_X = -1334f;
    /// <summary>
    /// LeapInTime writes both values to the button grid parent's sizeDelta.x: a fade-in moves it to
    /// the CLOSE value and a fade-out moves it to the OPEN value.
    /// </summary>
    private const float GACHA_BUTTON_CLOSE_POSITION_X = -600f;

    //右上の時計の座標（ガチャの抽選箱のようなコンテンツがない場合は時計が上に移動する）
    private const float RIGHT_HEADER_OPEN_POSITION_Y = -750f;
    /// <summary>
    /// LeapInTime writes both values to m_RightHeader's sizeDelta.y: a fade-in moves it to the
    /// CLOSE value and a fade-out moves it to the OPEN value.
    /// </summary>
    private const float RIGHT_HEADER_CLOSE_POSITION_Y = -841f;

    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Set at the end of Init; Update does nothing until it is true.
    /// </summary>
    private bool m_IsLoadCompleted;

    public bool IsLoadCompleted
    {
        get { return m_IsLoadCompleted; }
    }

    public bool IsGachaImageLoadCompleted
    {
        get { return m_GachaContent.IsGachaImageLoadCompleted; }
    }

    public bool IsExitChangeGacha
    {
        // False while a fade is running. It turns true once m_ElapsedTime passes CHANGE_COLOR_TIME
        // and goes back to false when InitBackgroundObjects starts the next fade.
        get { return m_ElapsedTime > CHANGE_COLOR_TIME; }
    }

    public bool IsUpdateGahca
    {
        get { return m_GachaContent.IsUpdateGacha; }
    }

    public List<string> ErrorGachaImageUrlList
    {
        get { return m_GachaContent.ErrorUrlList; }
    }

    [SerializeField, Header("バナースクローラー")]
    private GachaBannerHorizontalScroller m_GachaBannerScroller;

    /// <summary>
    /// FixedContent sets it when a finished fade-in used a background target that no longer matches
    /// the group's currency. Update then snaps the color and clears the flag.
    /// </summary>
    private bool m_IsForceChangeBGColor;

    public GachaGroupVO GetViewGachaGroupVO()
    {
        return m_GachaContent.GachaGroupVO;
    }

    public string GetViewGachaControlId()
    {
        return m_GachaContent.GachaGroupVO.gacha_control_id;
    }

    /// <summary>
    /// During a fade-out this still returns the old page; it moves to the scroller's index when the
    /// fade-out ends.
    /// </summary>
    public int GetPageIndex()
    {
        return m_PageIndex;
    }

    public ButtonCtrl GetGachaInfoButton()
    {
        return m_GachaInfoButton;
    }

    public ButtonCtrl GetGachaHistoryButton()
    {
        return m_GachaHistoryButton;
    }

    /// <summary>
    /// Must run before LoadGachaTopImage and Update. It fixes m_PageIndex, registers every button
    /// callback and resets the particle tints, and only then sets m_IsLoadCompleted.
    /// </summary>
    public void Init(GachaTopScreenCtrl a_GachaTopScreenCtrl, List<GachaBoxResponseVO> a_GachaBoxItemList,Action callbackGachaHistory, Action<GachaVO> a_callbackProbabilityWeb,
        Action callbackGachaInfoButton,Action callbackGachaStepInfoButton,Action callbackBoxGachaInfoButton,Action callbackBoxGachaResetButton,Action callbackBoxItemListButton)
    {
        m_GachaTopScreenCtrl = a_GachaTopScreenCtrl;
        m_GachaBoxItemList = a_GachaBoxItemList;
        // A pending web jump takes priority over a quest jump. With neither, the first group in
        // SVO.m_GachaList is shown.
        if (SVO.m_JumpInfoToScene != null)
        {
            TransitionFromWebview();
        }
        else if (SVO.QuestJumpState == SQ_QuestPageCtrl.JUMP_STATE_FROM_GACHA)
        {
            TransitionFromEventQuest();
        }
        else
        {
            m_PageIndex = 0;
        }

        InitProbabilityButton(a_callbackProbabilityWeb);
        InitGachaInfoAndGachaInfoButton(a_callbackProbabilityWeb, callbackGachaInfoButton);
        InitGachaHistoryButton(callbackGachaHistory);
        InitGachaStepInfoButton(callbackGachaStepInfoButton);
        InitBoxGachaInfoButton(callbackBoxGachaInfoButton);
        InitBoxGachaResetButton(callbackBoxGachaResetButton);
        InitBoxItemListButton(callbackBoxItemListButton);

        // Each material's tint is forced to the init color. The value read back becomes the target
        // used when a pay-currency page fades in.
        for (int idx = 0; idx < m_ParticleMaterials.Length; idx++)
        {
            m_ParticleMaterials[idx].SetColor("_TintColor", PERTICLE_MATERIAL_INIT_COLOR);
            PERTICLE_MATERIAL_DEFAULT_COLOR[idx] = m_ParticleMaterials[idx].GetColor("_TintColor");
        }

        m_IsLoadCompleted = true;
    }

    /// <summary>
    /// ガチャのバナー画像のロードを開始する(C#コルーチン不使用版）
    /// </summary>
    public void LoadGachaTopImage()
    {
        // The callback shows the group at m_PageIndex, as chosen by Init, and starts a fade-in.
        // ChangeContent reads both viewed id lists, so they must be set before this callback runs.
        m_GachaContent.LoadGachaImage(() =>
        {
            GachaGroupVO gachaGroupVO = SVO.m_GachaList[m_PageIndex];
            ChangeContent(gachaGroupVO);
            InitBackgroundObjects(true);
        });
    }

    /// <summary>
    /// Only the first list passed is kept and later calls are ignored. The stored list is the
    /// caller's own object, so ids added by GachaHelpAutoOpen appear in it too.
    /// </summary>
    public void SetViewedBoxGachaIdList(List<string> idList)
    {
        if (m_ViewedBoxGachaIdList == null)
        {
            m_ViewedBoxGachaIdList = idList;
        }
    }

    public void SetViewedNotBoxGachaIdList(List<string> idList)
    {
        if (m_ViewedNotBoxGachaIdList == null)
        {
            m_ViewedNotBoxGachaIdList = idList;
        }
    }

    public void UpdateButtonDisplay()
    {
        m_GachaContent.UpdateButtonDisplay();
    }

    public void SetGachaButtonCallBack(Action<GachaGroupVO, GachaButtonStruct, bool> gachaButtonCallBack)
    {
        m_GachaContent.SetGachaButtonCallBack(gachaButtonCallBack);
    }

    /// <summary>
    /// ガチャの詳細情報をセットする
    /// </summary>
    public void SetUpGachaInfo()
    {
        // The second argument reflects the probability button as SwitchActiveProbabilityButton
        // last left it during Update.
        m_GachaInfoFrameCtrl.Init(m_GachaContent.GachaGroupVO,m_GachaTopScreenCtrl.GetProbabilityButton().gameObject.activeSelf);
    }

    public override void AllDestroyGameObjectAndCtrl()
    {
        // Sprites are released first, while m_BG and the material array are still referenced. Each
        // child is then destroyed and its field nulled, so a second call skips it.
        AllSpriteRelease();

        if (m_StepInfoDialog != null)
        {
            Destroy(m_StepInfoDialog.gameObject);
            m_StepInfoDialog = null;
        }

        if (m_GachaInfoFrameCtrl != null)
        {
            Destroy(m_GachaInfoFrameCtrl.gameObject);
            m_GachaInfoFrameCtrl = null;
        }


        if (m_GachaContent != null)
        {
            Destroy(m_GachaContent.gameObject);
            m_GachaContent = null;
        }

        if (m_GachaBannerScroller != null)
        {
            Destroy(m_GachaBannerScroller.gameObject);
            m_GachaBannerScroller = null;
        }
    }

    #region  ボタンのコールバック登録系メソッド

    private void InitProbabilityButton(Action<GachaVO> callback)
    {
        // The group is read when the click happens, not when the callback is registered, so the
        // button targets the page on screen at that moment.
        m_GachaTopScreenCtrl.GetProbabilityButton().SetOnPointerClickCallback(() =>
        {
            GachaVO gachaVO = m_GachaContent.GachaGroupVO.nowStepGacha;
            callback.Invoke(gachaVO);
        }, null);
    }

    private void InitGachaInfoAndGachaInfoButton(Action<GachaVO> probabilityCallback, Action callback)
    {
        m_GachaInfoFrameCtrl.SetProbabilityButtonCallback(() =>
        {
            GachaVO gachaVO = m_GachaContent.GachaGroupVO.nowStepGacha;
            probabilityCallback.Invoke(gachaVO);
        });

        m_GachaInfoButton.SetOnPointerClickCallback(callback, null);

        m_GachaInfoButtonText.text = text_mast_Proxy.Get_string("GACHA_INFO_TITLE");
    }

    private void InitGachaHistoryButton(Action callback)
    {
        m_GachaHistoryButton.SetOnPointerClickCallback(callback,null);
        m_GachaHistoryButtonText.text = text_mast_Proxy.Get_string("GACHA_HISTORY_TITLE");
    }

    private void InitGachaStepInfoButton(Action callback)
    {
        m_StepInfoButton.SetOnPointerClickCallback(callback,null);
        m_StepInfoButtonText.text = text_mast_Proxy.Get_string("GACHA_STEP_INFO_TITLE");
    }

    private void InitBoxGachaInfoButton(Action callback)
    {
        m_GachaHelpButton.SetOnPointerClickCallback(callback,null);
    }

    private void InitBoxGachaResetButton(Action callback)
    {
        m_BoxGachaResetButton.SetOnPointerClickCallback(callback,null);
        m_BoxGachaResetButtonText.text = text_mast_Proxy.Get_string("GACHA_BOX_LOTTERY_RESET");
    }

    private void InitBoxItemListButton(Action callback)
    {
        m_BoxItemListButton.SetOnPointerClickCallback(callback,null);
        m_BoxItemListButtonText.text = text_mast_Proxy.Get_string("GACHA_BOX_ITEM_LIST");
    }

    #endregion

    /// <summary>
    /// Webから来た場合の遷移
    /// </summary>
    private void TransitionFromWebview()
    {
        if (SVO.m_JumpInfoToScene == null)
        {
            m_BaseDebug.LogWarning("m_JumpInfoToScene is null");
            return;
        }

        // The jump data is read, then cleared and dropped, so the jump is used only once. If the
        // id is empty or matches nothing, m_PageIndex keeps its current value; if ids repeat, the
        // first match wins.
        string jumpGachaControlId = DictionaryUtil.GetString(SVO.m_JumpInfoToScene,"gacha_control_id");
        SVO.m_JumpInfoToScene.Clear();
        SVO.m_JumpInfoToScene = null;

        if (jumpGachaControlId.IsNullOrNullStringOrEmpty())
        {
            m_BaseDebug.LogError("gacha_control_id is empty");
            return;
        }

        for (int listIdx = 0; listIdx < SVO.m_GachaList.Count; listIdx++)
        {
            GachaGroupVO gachaGroupVO = SVO.m_GachaList[listIdx];
            if (gachaGroupVO.gacha_control_id == jumpGachaControlId)
            {
                m_PageIndex = listIdx;
                return;
            }
        }

        m_BaseDebug.LogErrorFormat("gacha_control_idがリストと一致しませんでした : {0}", jumpGachaControlId);
    }

    /// <summary>
    /// クエストの終了画面から来た場合の遷移
    /// </summary>
    private void TransitionFromEventQuest()
    {
        // Starting at page 0 makes every failure below fall back to the first group. The event's
        // control mast entry names the gacha to open, and the first list entry with that id is
        // used.
        m_PageIndex = 0;
        event_control_mast_VO controlMastVO = event_control_mast_Proxy.GetEventControlMastFromEventId(SVO.m_SelectQuestListVO.event_id);
        if (controlMastVO == null)
        {
             m_BaseDebug.LogErrorFormat("event_control_mast_VOが見つかりません id:{0}", SVO.m_SelectQuestListVO.event_id);
            return;
        }

        string jumpGachaControlId = controlMastVO.gacha_control_id;
        if (jumpGachaControlId.IsNullOrNullStringOrEmpty())
        {
             m_BaseDebug.LogErrorFormat("gacha_control_id is empty eventId:{0}", controlMastVO.event_id);
            return;
        }

        for (int listIdx = 0; listIdx < SVO.m_GachaList.Count; listIdx++)
        {
            GachaGroupVO gachaGroupVO = SVO.m_GachaList[listIdx];
            if (gachaGroupVO.gacha_control_id == jumpGachaControlId)
            {
                m_PageIndex = listIdx;
                return;
            }
        }

        m_BaseDebug.LogErrorFormat("gacha_control_idがリストと一致しませんでした : {0}", jumpGachaControlId);
    }

    private void ChangeBoxGachaResetTextEnable(bool enable)
    {
        // Interactivity is set through SetInteractiveNoChangeColor, so each branch sets the
        // sprite, text color and outline by hand.
        m_BoxGachaResetButton.SetInteractiveNoChangeColor(enable);
        if (enable)
        {
            m_BoxGachaResetButton.SetImageSprite(m_EnableResetButtonImage);
            m_BoxGachaResetButtonText.color = RESET_BUTTON_ENABLE_TEXT_COLOR;
            m_BoxGachaResetButtonTextOutline.Color = RESET_BUTTON_ENABLE_OUTLINE_COLOR;
        }
        else
        {
            m_BoxGachaResetButton.SetImageSprite(m_UnEnableResetButtonImage);
            m_BoxGachaResetButton.SetInteractiveNoChangeColor(false);
            m_BoxGachaResetButtonText.color = RESET_BUTTON_UNENABLE_TEXT_COLOR;
            m_BoxGachaResetButtonTextOutline.Color = RESET_BUTTON_UNENABLE_OUTLINE_COLOR;
        }
    }

    /// <summary>
    /// ガチャの内容を変更する
    /// </summary>
    /// <param name="gachaGroupVO"></param>
    private void ChangeContent(GachaGroupVO gachaGroupVO)
    {
        GachaBoxResponseVO gachaBoxResponseVO = null;
        // Only box gachas look up a box response. For other types gachaBoxResponseVO stays null;
        // m_GachaContent.Init receives null and m_BoxStepInfoCtrl is skipped below.
        if (gachaGroupVO.gacha_type.Equals("box"))
        {
            for (int boxIdx = 0; boxIdx < m_GachaBoxItemList.Count; boxIdx++)
            {
                // The variable is assigned before the id check. If no entry matches, it is set back
                // to null before the next entry.
                gachaBoxResponseVO = m_GachaBoxItemList[boxIdx];
                if (gachaGroupVO.gacha_control_id.Equals(gachaBoxResponseVO.gacha_control_id))
                {
                    if (gachaGroupVO.can_reset_box)
                    {
                        // A max_time of zero or below allows resets whatever the count. Otherwise
                        // the count must stay under it: with max_time 3, a count of 2 enables the
                        // button and a count of 3 disables it.
                        if (gachaGroupVO.max_time <= 0 || (gachaGroupVO.max_time > 0 && gachaGroupVO.max_time > gachaGroupVO.current_reset_box_count))
                        {
                            ChangeBoxGachaResetTextEnable(true);
                        }
                        else
                        {
                            ChangeBoxGachaResetTextEnable(false);
                        }
                    }
                    else
                    {
                        ChangeBoxGachaResetTextEnable(false);
                    }

                    m_GachaBoxItemListCtrl.UpdateBoxItemList(gachaBoxResponseVO);
                    break;
                }
                gachaBoxResponseVO = null;
            }
        }

        m_GachaContent.Init(gachaGroupVO, gachaBoxResponseVO);

        if(gachaBoxResponseVO != null)
        {
            // Passes the reset count plus one, so a box that has never been reset is passed 1.
            m_BoxStepInfoCtrl.Init(gachaGroupVO.gacha_control_id,gachaGroupVO.current_reset_box_count + 1);
        }

        // Hidden first, then shown for every box gacha and for other types only when gacha_help is
        // set. The ticket branch below may override this.
        m_GachaHelpButton.gameObject.SetActive(false);
        if (gachaGroupVO.gacha_type.Equals("box") ||
            (!gachaGroupVO.gacha_type.Equals("box") && gachaGroupVO.gacha_help))
        {
            m_GachaHelpButton.gameObject.SetActive(true);
        }

        // Both lists are read here, so both must have been set. An id is added the first time its
        // help opens automatically, so later visits fall through to the else branch and clear the
        // flag.
        if (!m_ViewedBoxGachaIdList.Contains(gachaGroupVO.gacha_control_id) && gachaGroupVO.gacha_type.Equals("box"))
        {
            //まだ表示したことがないボックスガチャの場合は説明画面を自動で表示する
            GachaHelpAutoOpen(m_ViewedBoxGachaIdList,gachaGroupVO, OutGameConst.key_ViewedBoxGachaIds);

            //問題が出た箱ガチャだけチュートリアル に出てしまうので自動表示は無効にする
            if (gachaGroupVO.gacha_control_id.Equals("b1701"))
            {
                // The id has still been added to the viewed list above, so later visits to this
                // page take the else branch.
                m_IsAutoOpenGachaHelp = false;
            }
        }
        else if (!m_ViewedNotBoxGachaIdList.Contains(gachaGroupVO.gacha_control_id) &&
            !gachaGroupVO.gacha_type.Equals("box") && gachaGroupVO.gacha_help)
        {
            GachaHelpAutoOpen(m_ViewedNotBoxGachaIdList, gachaGroupVO, OutGameConst.key_ViewedNotBoxGachaIds);
        }
        else
        {
            m_IsAutoOpenGachaHelp = false;
        }

        // Currencies other than GACHA_TICKET show the step counter and a right header with an
        // empty item id. GACHA_TICKET pages show the item from GachaTicketItemIcon instead.
        if (gachaGroupVO.m_CurrencyType != CurrencyType.GACHA_TICKET)
        {
            m_StepInfoCtrl.Init(gachaGroupVO.gacha_control_id,gachaGroupVO.current_step_no);
            m_GachaTopScreenCtrl.SwitchRightHeader(m_GachaContent.GachaGroupVO.m_CurrencyType,string.Empty);
        }
        else
        {
            // The else branch treats the page as a box: it reads gachaBoxResponseVO, sets the help
            // button again (hidden only for b1701), and hides all gacha buttons when IsAllGetItem
            // is true.
            if (gachaGroupVO.nowStepGacha.IsTicketGacha(gachaGroupVO))
            {
                if(!GachaTicketItemIcon(gachaGroupVO))
                {
                    return;
                }
            }
            else
            {

                if (gachaGroupVO.gacha_control_id.Equals("b1701"))
                {
                    m_GachaHelpButton.gameObject.SetActive(false);
                }
                else
                {
                    m_GachaHelpButton.gameObject.SetActive(true);
                }

                if(gachaBoxResponseVO.IsAllGetItem())
                {
                    m_GachaContent.SetActiveAllGachaButton(false);
                }

                if(!GachaTicketItemIcon(gachaGroupVO))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// リソース解放
    /// </summary>
    private void AllSpriteRelease()
    {
        MemUtil.SafeReleaseSprite(m_BG);
        // SafeReleaseSprite only empties the array slots; the Material objects themselves are not
        // destroyed here.
        SafeReleaseSprite(m_ParticleMaterials);
    }


    /// <summary>
    /// マテリアルの解放
    /// </summary>
    /// <param name="materials"></param>
    private void SafeReleaseSprite(Material[] materials)
    {
        for (int idx = 0; idx < materials.Length; idx++)
        {
            materials[idx] = null;
        }
    }


    protected override void Update()
    {
        base.Update();

        // Nothing animates until Init has run and both the banner scroller and the gacha images
        // report that they have loaded.
        if (!m_IsLoadCompleted || !m_GachaBannerScroller.IsLoadCompleted || !m_GachaContent.IsGachaImageLoadCompleted) return;


        //LeapInTimeからLeapValueInit の順番が変わるとおかしくなるよ
        LeapInTime();

        // LeapInTime has already run, so on the frame a fade ends, FixedContent has moved
        // m_PageIndex and m_ToColorWhite has been cleared. LeapValueInit then sees the settled
        // state and can start the next fade in the same frame.
        LeapValueInit();

        // Runs every frame, so the probability button follows the current group's currency and
        // step even without a page change.
        SwitchActiveProbabilityButton();

        //復帰後に背景カラーが変更されていない場合は強制で変更させる（ボタン通信後の場合も変更されないので）
        if (m_IsForceChangeBGColor)
        {
            // Snaps both the target and the background straight to the currency's color; the
            // particle tints are left as they are.
            if (m_GachaContent.GachaGroupVO.m_CurrencyType == CurrencyType.COPPER_COIN)
            {
                m_TargetColor = BG_FREE_COLOR;
                m_BG.color = BG_FREE_COLOR;
            }
            else if (m_GachaContent.GachaGroupVO.m_CurrencyType == CurrencyType.GACHA_TICKET)
            {
                m_TargetColor = BG_TICKET_COLOR;
                m_BG.color = BG_TICKET_COLOR;
            }
            else
            {
                m_TargetColor = BG_PAY_COLOR;
                m_BG.color = BG_PAY_COLOR;
            }
            m_IsForceChangeBGColor = false;
        }

    }

    private void LeapValueInit()
    {
        // If the scroller is on another page, a fade-out starts unless one is already running.
        // Example: a swipe from page 2 to page 3 fades out, at 0.3 s FixedContent shows page 3,
        // and on the same frame a fade-in starts.
        if (m_PageIndex != m_GachaBannerScroller.CurrentIndex)
        {
            if (!m_IsDragging)
            {
                InitBackgroundObjects(false);
            }
        }
        else
        {
            // On the same page, a fade-in starts only after the fade-out has reached black and no
            // fade-in has started since.
            if (m_ToColorWhite) return;
            if (!m_IsDragging) return;
            InitBackgroundObjects(true);
        }
    }

    private void InitBackgroundObjects(bool enable)
    {
        // Restarting m_ElapsedTime reopens the LeapInTime window. m_IsDragging records the
        // direction, so LeapValueInit does not restart the same fade every frame.
        m_ElapsedTime = 0;
        m_IsDragging = !enable;
        m_StartColor = m_BG.color;

        if (enable)
        {
            m_StartPickCharaImageAlpha = m_GachaContent.CharaCanvasGroup.alpha;
            m_TargetPickCharaImageAlpha = 1f;
            // The start value is read from the grid's current size and not from the last target,
            // so a fade that was cut short carries on from where it stopped.
            m_StartGachaButtonPositionX = m_GachaContent.GachaButtonGridsParent.sizeDelta.x;
            m_TargetGachaButtonPositionX = GACHA_BUTTON_CLOSE_POSITION_X;
            m_StartRightHeaderPositionY = m_RightHeader.sizeDelta.y;
            m_TargetRightHeaderPositionY = RIGHT_HEADER_CLOSE_POSITION_Y;
            // COPPER_COIN and GACHA_TICKET fade the particle tints to transparent while keeping
            // their RGB; every other currency fades them back to the defaults captured in Init.
            if (m_GachaContent.GachaGroupVO.m_CurrencyType == CurrencyType.COPPER_COIN)
            {
                m_TargetColor = BG_FREE_COLOR;
                for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
                {
                    Color currentColor = m_ParticleMaterials[matIdx].GetColor("_TintColor");
                    PERTICLE_MATERIAL_START_COLOR[matIdx] = currentColor;
                    PERTICLE_MATERIAL_TARGET_COLOR[matIdx] = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
                }
            }
            else if (m_GachaContent.GachaGroupVO.m_CurrencyType == CurrencyType.GACHA_TICKET)
            {
                m_TargetColor = BG_TICKET_COLOR;
                for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
                {
                    Color currentColor = m_ParticleMaterials[matIdx].GetColor("_TintColor");
                    PERTICLE_MATERIAL_START_COLOR[matIdx] = currentColor;
                    PERTICLE_MATERIAL_TARGET_COLOR[matIdx] = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
                }
            }
            else
            {
                m_TargetColor = BG_PAY_COLOR;
                for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
                {
                    Color currentColor = m_ParticleMaterials[matIdx].GetColor("_TintColor");
                    PERTICLE_MATERIAL_START_COLOR[matIdx] = currentColor;
                    PERTICLE_MATERIAL_TARGET_COLOR[matIdx] = PERTICLE_MATERIAL_DEFAULT_COLOR[matIdx];
                }
            }
        }
        else
        {
            // Fade-out: background to BG_BLACK_COLOR, character alpha to 0, grid and header to
            // their OPEN values, and particle tints to transparent.
            m_ToColorWhite = true;
            m_TargetColor = BG_BLACK_COLOR;
            m_StartPickCharaImageAlpha = m_GachaContent.CharaCanvasGroup.alpha;
            m_TargetPickCharaImageAlpha = 0f;
            m_StartGachaButtonPositionX = m_GachaContent.GachaButtonGridsParent.sizeDelta.x;
            m_TargetGachaButtonPositionX = GACHA_BUTTON_OPEN_POSITION_X;
            m_StartRightHeaderPositionY = m_RightHeader.sizeDelta.y;
            m_TargetRightHeaderPositionY = RIGHT_HEADER_OPEN_POSITION_Y;
            for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
            {
                Color currentColor = m_ParticleMaterials[matIdx].GetColor("_TintColor");
                PERTICLE_MATERIAL_START_COLOR[matIdx] = currentColor;
                PERTICLE_MATERIAL_TARGET_COLOR[matIdx] = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
            }
        }
    }

    private void LeapInTime()
    {
        // Guarded by m_ElapsedTime, so nothing is written after a fade has ended until
        // InitBackgroundObjects resets it.
        if (m_ElapsedTime < CHANGE_COLOR_TIME)
        {
            m_ElapsedTime += Time.deltaTime;
            Color colorLeap;
            // Allocated on each frame while a fade runs. It holds one interpolated tint per
            // material, which is applied after the branch.
            Color[] colorLeapArray = new Color[m_ParticleMaterials.Length];
            float pickCharaImageAlpha;
            float gachaButtonPositionX;
            float rightHeaderPositionY;

            // Example with start alpha 0.2, target 1 and elapsed 0.15: value is 0.5, so the
            // character alpha becomes 0.2 + 0.8 × 0.5 = 0.6.
            if (m_ElapsedTime < CHANGE_COLOR_TIME)
            {
                var value = m_ElapsedTime / CHANGE_COLOR_TIME;
                colorLeap = Color.Lerp(m_StartColor, m_TargetColor, value);
                pickCharaImageAlpha = m_StartPickCharaImageAlpha + (m_TargetPickCharaImageAlpha - m_StartPickCharaImageAlpha) * value;
                m_GachaContent.CharaCanvasGroup.alpha = pickCharaImageAlpha;
                gachaButtonPositionX = m_StartGachaButtonPositionX + (m_TargetGachaButtonPositionX - m_StartGachaButtonPositionX) * value;
                m_GachaContent.GachaButtonGridsParent.sizeDelta = new Vector2(gachaButtonPositionX, m_GachaContent.GachaButtonGridsParent.rect.height);
                rightHeaderPositionY = m_StartRightHeaderPositionY + (m_TargetRightHeaderPositionY - m_StartRightHeaderPositionY) * value;
                m_RightHeader.sizeDelta = new Vector2(m_RightHeader.sizeDelta.x,rightHeaderPositionY);
                for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
                {
                    colorLeapArray[matIdx] = Color.Lerp(PERTICLE_MATERIAL_START_COLOR[matIdx], PERTICLE_MATERIAL_TARGET_COLOR[matIdx], value);
                }
            }
            else
            {
                // On the frame the time runs out, every value is snapped to its target so frame
                // timing cannot leave a fade short, and FixedContent then settles the page.
                colorLeap = m_TargetColor;
                for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
                {
                    m_ParticleMaterials[matIdx].SetColor("_TintColor", PERTICLE_MATERIAL_TARGET_COLOR[matIdx]);
                    colorLeapArray[matIdx] = PERTICLE_MATERIAL_TARGET_COLOR[matIdx];
                }

                pickCharaImageAlpha = m_TargetPickCharaImageAlpha;
                m_GachaContent.CharaCanvasGroup.alpha = pickCharaImageAlpha;
                gachaButtonPositionX = m_TargetGachaButtonPositionX;
                m_GachaContent.GachaButtonGridsParent.sizeDelta = new Vector2(gachaButtonPositionX, m_GachaContent.GachaButtonGridsParent.rect.height);
                rightHeaderPositionY = m_TargetRightHeaderPositionY;
                m_RightHeader.sizeDelta = new Vector2(m_RightHeader.sizeDelta.x, m_TargetRightHeaderPositionY);

                FixedContent();
            }

            m_BG.color = colorLeap;
            for (int matIdx = 0; matIdx < m_ParticleMaterials.Length; matIdx++)
            {
                m_ParticleMaterials[matIdx].SetColor("_TintColor", colorLeapArray[matIdx]);
            }
        }

        // Checked outside the timed block, so the flag clears once a fade-out has ended on black.
        // LeapValueInit may then start the fade-in.
        if (m_ToColorWhite && m_BG.color == BG_BLACK_COLOR)
        {
            m_ToColorWhite = false;
        }
    }

    //どのタイミングでどの内容にするかを確定する
    private void FixedContent()
    {
        // Runs when every fade ends. After a fade-out the page catches up with the scroller and
        // the new group is shown, so the fade-in that follows uses the new currency's colors.
        if (m_PageIndex != m_GachaBannerScroller.CurrentIndex)
        {
            m_PageIndex = m_GachaBannerScroller.CurrentIndex;
            m_BaseDebug.LogFormat("ガチャ内容更新 {0}",m_PageIndex);

            GachaGroupVO gachaGroupVO = SVO.m_GachaList[m_PageIndex];
            ChangeContent(gachaGroupVO);
        }

        // After a fade-out the target is black and the method returns here, so the view log below
        // is written only when a fade-in ends. If the currency no longer matches the color chosen
        // when that fade-in began, Update is asked to correct it.
        if (m_ElapsedTime >= CHANGE_COLOR_TIME)
        {
            if (m_TargetColor == BG_BLACK_COLOR) return;
            if (m_GachaContent.GachaGroupVO.m_CurrencyType == CurrencyType.COPPER_COIN)
            {
                if (m_TargetColor != BG_FREE_COLOR)
                {
                    m_BaseDebug.Log("水色に強制変更");
                    m_IsForceChangeBGColor = true;
                }
            }
            else if(m_GachaContent.GachaGroupVO.m_CurrencyType == CurrencyType.GACHA_TICKET)
            {
                if(m_TargetColor != BG_TICKET_COLOR)
                {
                    m_BaseDebug.Log("紫色に強制変更");
                    m_IsForceChangeBGColor = true;
                }
            }
            else
            {
                if (m_TargetColor != BG_PAY_COLOR)
                {
                    m_BaseDebug.Log("金色に強制変更");
                    m_IsForceChangeBGColor = true;
                }
            }
        }
        // Records a GACHA_TOP_VIEW entry carrying the control id of the group now on screen.
        SA.m_HadoopLogManager.Add("GACHA_TOP_VIEW", "gacha_control_id", m_GachaContent.GachaGroupVO.gacha_control_id);
    }

    /// <summary>
    /// ガチャ詳細ボタンと、ガチャ説明
    /// </summary>
    private void SwitchActiveProbabilityButton()
    {
        // COPPER_COIN and GACHA_TICKET show the button only when the current step is a ticket
        // gacha. GOLD_COIN and SILVER_COIN always show it. Any other type hides it and logs an
        // error on every frame.
        switch (m_GachaContent.GachaGroupVO.m_CurrencyType)
        {
            case CurrencyType.COPPER_COIN:
            case CurrencyType.GACHA_TICKET:
                {
                    m_GachaTopScreenCtrl.GetProbabilityButton().gameObject.SetActive(false);
                    if (m_GachaContent.GachaGroupVO.nowStepGacha.IsTicketGacha(m_GachaContent.GachaGroupVO))
                    {
                        m_GachaTopScreenCtrl.GetProbabilityButton().gameObject.SetActive(true);
                    }
                    break;
                }
            case CurrencyType.GOLD_COIN:
            case CurrencyType.SILVER_COIN:
                {
                    m_GachaTopScreenCtrl.GetProbabilityButton().gameObject.SetActive(true);
                    break;
                }
            default:
                {
                    m_BaseDebug.LogErrorFormat("通貨タイプが異常です type:{0}, id:{1}",m_GachaContent.GachaGroupVO.m_CurrencyType,m_GachaContent.GachaGroupVO.gacha_control_id);
                    m_GachaTopScreenCtrl.GetProbabilityButton().gameObject.SetActive(false);
                    break;
                }
        }
    }

    //引換チケット状態のボックスガチャはヘッダーにアイテムを表示する
    private bool GachaTicketItemIcon(GachaGroupVO gachaGroupVO)
    {
        // use_item_id_one is preferred and use_item_id_n is the fallback. If both are empty, the
        // error is logged and false is returned before the header is touched.
        string itemId = gachaGroupVO.nowStepGacha.use_item_id_one;
        if (itemId.IsNullOrNullStringOrEmpty())
        {
            itemId = gachaGroupVO.nowStepGacha.use_item_id_n;
            if (itemId.IsNullOrNullStringOrEmpty())
            {
                m_BaseDebug.LogErrorFormat("ガチャで使用するアイテムIDが見つかりません!! gacha_control_mast:{0}, gacha_step:{1}", gachaGroupVO.gacha_control_id, gachaGroupVO.current_step_no);
                return false;
            }
        }

        m_GachaTopScreenCtrl.SwitchRightHeader(m_GachaContent.GachaGroupVO.m_CurrencyType, itemId);
        m_GachaContent.SetItemCurrencyIcon(m_GachaTopScreenCtrl.GetItemCurrencyIcon(itemId));
        ItemVO itemVO = SVO.item_list.GetItemVoFromId(itemId);
        // An item missing from SVO.item_list shows a count of 0.
        m_GachaTopScreenCtrl.SetTicketNum(itemVO == null ? 0 : itemVO.cnt);

        return true;
    }

    private void GachaHelpAutoOpen(List<string> viewedHelpList,GachaGroupVO gachaGroupVO,string saveKey)
    {
        // The list is saved under saveKey before the flag is set, so the id counts as viewed
        // whether or not the help is then opened.
        viewedHelpList.Add(gachaGroupVO.gacha_control_id);
        GachaProxy.SaveViewedHelpGachaIds(viewedHelpList, saveKey);
        m_IsAutoOpenGachaHelp = true;
    }
}
