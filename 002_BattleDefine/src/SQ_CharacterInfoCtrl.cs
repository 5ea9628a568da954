/*
 * Runs a character info screen as a per-frame state machine whose current mode lives in a
 * CharacterInfo_Common object shared with every SQ_CharacterInfo_Base panel found among this
 * object's children. Each Update first passes the mode to every panel's OnUpdate, then runs this
 * controller's own case for that mode. Startup goes START, then the character list, item list and
 * visit requests (with the voice bank loaded alongside), then message prefab loading, shared UI
 * setup, emote loading and background loading, and finally a branch on the entry type. UI
 * callbacks (return button, Android back key, character tap and zoom) change modes from outside
 * Update. Closing waits for a loading cover to open, destroys the shared scene objects, and loads
 * the next scene chosen by the shared sceneMovemode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Many modes, such as CHARACTER_GIFT_RENDITION_OPEN_LOOP or CHARACTER_STORY_LIST_OPEN_LOOP, have
/// no case in the switch below; this controller only forwards them to each panel's OnUpdate.
/// </summary>
public class SQ_CharacterInfoCtrl : MonoBehaviour
{
    /// <summary>
    /// Inspector-visible copy of the shared mode, refreshed once per Update before the switch runs.
    /// OnCharacterClick reads this copy, so it sees the mode as it was at the start of the last
    /// Update, not a change made later in that frame.
    /// </summary>
    [SerializeField]
    CharacterInfo_Common.MODE m_Mode;
    /// <summary>
    /// Reads the shared CharacterInfo_Common mode, not the serialized copy above, so it is current
    /// even between Updates.
    /// </summary>
    public CharacterInfo_Common.MODE mode { get { return m_CharacterInfo_Common.mode; } }

    /// <summary>
    /// The one state object handed to every panel in START. Panels and this controller coordinate
    /// through its mode, recoverMode, TutorialRecoverMode, sceneMovemode and clickLock fields.
    /// </summary>
    CharacterInfo_Common m_CharacterInfo_Common = new CharacterInfo_Common();

    /// <summary>
    /// Direct panel references are used for panel-specific calls: info board buttons, view
    /// orientation and flags, and the gift tutorial flag. Per-mode calls that apply to all panels
    /// go through m_SQ_CharacterInfo_Bases instead.
    /// </summary>
    [SerializeField]
    SQ_CharacterInfo_InfoBoard m_SQ_characterInfo_InfoBoard = null;

    [SerializeField]
    SQ_CharacterInfo_View m_SQ_characterInfo_View = null;

    [SerializeField]
    SQ_CharacterInfo_Gift m_SQ_characterInfo_Gift = null;

    [SerializeField]
    SQ_CharacterInfo_Story m_SQ_characterInfo_Story = null;

    [SerializeField]
    SQ_CharacterInfo_Equip m_SQ_characterInfo_Equip = null;

    [SerializeField]
    SQ_CharacterInfo_Revise m_SQ_characterInfo_Revise = null;

    /// <summary>
    /// Filled in Awake and null before then. Update, OnReturnButtonCallback and
    /// AllDestroyGameObjectAndCtrl all index it without a null check, so they depend on Awake
    /// having run first.
    /// </summary>
    SQ_CharacterInfo_Base[] m_SQ_CharacterInfo_Bases = null;

    /// <summary>
    /// The objects from here down to m_CharacterInfoDialogParent are given to every panel in
    /// DATA_LOAD_LOOP. They are destroyed and nulled in AllDestroyGameObjectAndCtrl.
    /// </summary>
    [SerializeField]
    private CharacterInfoLayerCtrl m_CharacterInfoLayerCtrl;

    [SerializeField]
    private CharacterInfoBGCtrl m_characterInfoBgCtrl;

    [SerializeField]
    private CharacterInfoUnderLeftObjects m_CharacterInfoUnderLeftObjects;

    [SerializeField]
    private CharacterInfoDialogParent m_CharacterInfoDialogParent;

    /// <summary>
    /// Created asynchronously from a prefab in DATA_LOAD_INIT. DATA_LOAD_LOOP polls this field
    /// until the load callback has assigned it.
    /// </summary>
    private CharacterViewMessageCtrl m_CharacterViewMessageCtrl = null;

    [SerializeField]
    private CharacterInfoBoardCtrl m_CharacterInfoBoardCtrl = null;

    /// <summary>
    /// Taken from m_EmoteRenderImageCtrl in UI_CREATE_COMMON_INIT. Until then Update skips all
    /// shake handling because this is null.
    /// </summary>
    private EmoteCtrl m_EmoteCtrl = null;

    [SerializeField]
    EmoteRenderImageCtrl m_EmoteRenderImageCtrl = null;

    [SerializeField]
    EmoteVoiceSynchronicity m_EmoteVoiceSynchronicity = null;
    /// <summary>
    /// One parameter instance handed to every panel in Setup_CommonUi and to every voice play call,
    /// so all callers share it.
    /// </summary>
    EmoteVoiceParameter m_EmoteVoiceParameter = new EmoteVoiceParameter();

    [SerializeField]
    ButtonCtrl m_CharaViewReturnButtonCtrl;

    /// <summary>
    /// Anchors for the message window in the visit view. The horizontal one supplies an
    /// anchoredPosition for landscape or burnish-cancel placement. The vertical one supplies a
    /// world position for portrait placement.
    /// </summary>
    [SerializeField]
    RectTransform m_CharacterViewHorizontalRectTransfrom;
    [SerializeField]
    RectTransform m_CharacterViewVerticalRectTransform;
    /// <summary>
    /// Fixed anchoredPosition for the message window in every sceneMovemode except CHARA_VIEW and
    /// BURNISH_CANCEL (see PlayVoiceWithWindow).
    /// </summary>
    readonly Vector3 CHARACTER_INFO_POSIIOTN = new Vector3(454.0f, 192.0f, 0.0f);

    /// <summary>
    /// Together with the next flag, this selects which tutorial guide runs next. It starts true
    /// when the entry type is BurnishToInfo and is also set once the burnish guide has been shown.
    /// </summary>
    bool m_IsFinishedTutorialBurnishCancel = false;
    /// <summary>
    /// Set in TUTORIAL_GIFT_TAP_LOOP, after the gift button tap hint has been shown.
    /// </summary>
    bool m_IsFinishedTutorialGift = false;

    BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Called from CLOSE_LOOP and again from OnDestroy. Each shared object is nulled right after
    /// Destroy, so the second call skips the objects already removed. The emote object is only
    /// deactivated, because it belongs to m_EmoteRenderImageCtrl.
    /// </summary>
    void AllDestroyGameObjectAndCtrl()
    {
        // Panels release their own objects before the shared parents they were given in
        // DATA_LOAD_LOOP are destroyed.
        for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
        {
            m_SQ_CharacterInfo_Bases[i].AllDestroyGameObjectAndCtrl();
        }

        if (m_CharacterInfoLayerCtrl != null)
        {
            Destroy(m_CharacterInfoLayerCtrl.gameObject);
            m_CharacterInfoLayerCtrl = null;
        }

        if (m_CharacterInfoBoardCtrl != null)
        {
            Destroy(m_CharacterInfoBoardCtrl.gameObject);
            m_CharacterInfoBoardCtrl = null;
        }

        if (m_characterInfoBgCtrl != null)
        {
            Destroy(m_characterInfoBgCtrl.gameObject);
            m_characterInfoBgCtrl = null;
        }

        if (m_CharacterInfoUnderLeftObjects != null)
        {
            Destroy(m_CharacterInfoUnderLeftObjects.gameObject);
            m_CharacterInfoUnderLeftObjects = null;
        }

        if (m_CharacterInfoDialogParent != null)
        {
            Destroy(m_CharacterInfoDialogParent.gameObject);
            m_CharacterInfoDialogParent = null;
        }

        if (m_CharacterViewMessageCtrl != null)
        {
            Destroy(m_CharacterViewMessageCtrl.gameObject);
            m_CharacterViewMessageCtrl = null;
        }

        // Checks both references because m_EmoteCtrl stays null if the screen closes before
        // UI_CREATE_COMMON_INIT has run.
        if (m_EmoteRenderImageCtrl != null && m_EmoteCtrl != null)
        {
            m_EmoteCtrl.gameObject.SetActive(false);
        }

        // Releases the voice bank loaded under the VOICE category in VISIT_API_INIT or on return
        // from the novel scene.
        SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
    }

    private void OnDestroy()
    {
        // Clears back-key callbacks tied to the additive scene count before the objects they may
        // reference are destroyed.
        SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();

        AllDestroyGameObjectAndCtrl();
    }

    void Awake()
    {
        // Turns on the debug logger used by the m_BaseDebug.Log calls in the state machine.
        m_BaseDebug.on = true;
        // GetComponentsInChildren without includeInactive skips inactive GameObjects, so a panel
        // on a child that is inactive at Awake never joins the state machine. The array is never
        // rebuilt after this.
        m_SQ_CharacterInfo_Bases = gameObject.GetComponentsInChildren<SQ_CharacterInfo_Base>();
    }

    void Start()
    {
        // Sets START. The first Update then runs the START case, after every panel has received an
        // OnUpdate with START.
        Run();
    }

    /// <summary>
    /// Every transition through here also reports the mode name to SQManager when one exists. The
    /// few direct assignments to m_CharacterInfo_Common.mode (entry branches, INPUT_WAIT_INIT)
    /// change the mode without this report.
    /// </summary>
    public void ModeChange(CharacterInfo_Common.MODE mode)
    {
        m_CharacterInfo_Common.mode = mode;

        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// 画面上に表示されるキャラのデータをセットする
    /// </summary>
    void SetCharaData()
    {
        // Equip and Story entries replace on_view_chara with a bare CharaVO holding only the id
        // passed in. GET_CHARACTERLIST_API_LOOP later swaps it for a full copy from the list. Gift
        // and Revise keep the existing object and only overwrite its id. Other types leave
        // on_view_chara as it was.
        switch (SVO.m_CharacterInfoType)
        {
            case CharacterInfoType.Equip:
            case CharacterInfoType.Story:
            case CharacterInfoType.EquipToParty:
            case CharacterInfoType.EquipToQuest:
                {
                    SVO.on_view_chara = new CharaVO();
                    SVO.on_view_chara.chara_id = SVO.m_TransrateCharacterInfoId;
                    break;
                }
            case CharacterInfoType.Gift:
            case CharacterInfoType.Revise:
                {
                    // A non-empty substitute id wins; for example, an empty substitute_chara_id
                    // falls back to the id of the MAIN favorite character.
                    SVO.on_view_chara.chara_id = String.IsNullOrEmpty(SVO.user_data.substitute_chara_id) ?
                        SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN).chara_id : SVO.user_data.substitute_chara_id;
                    break;
                }
            // Entering from the burnish screen counts the burnish-cancel tutorial as already done,
            // so TUTORIAL_LOAD_LOOP and TUTORIAL_LOOP go to the gift guide instead.
            case CharacterInfoType.BurnishToInfo:
                m_IsFinishedTutorialBurnishCancel = true;
                break;
            default:
                break;
        }

        // Only the Normal entry type logs a screen-view event with the character id.
        if (SVO.m_CharacterInfoType == CharacterInfoType.Normal)
        {
            SA.m_HadoopLogManager.Add("CHARACTER_INFO_TOP", "chara_id", SVO.on_view_chara.chara_id);
        }
    }

    private void Update()
    {
        // Device-shake offset is applied to the emote as an outer force, rotated to match the
        // view's screen orientation.
        if (m_EmoteCtrl != null)
        {
            Vector2 pos = SA.m_ShakePhysicsCtrl.GetShakedPos();

            Vector2 adjustPos = pos;
            // Portrait maps (x, y) to (-y, x), so (1, 0) becomes (0, 1). PortraitUpsideDown maps
            // (x, y) to (y, -x), so (1, 0) becomes (0, -1). Other orientations pass the vector
            // unchanged.
            if (m_SQ_characterInfo_View.ScreenOrientation == ScreenOrientation.Portrait)
            {
                adjustPos.x = -pos.y;
                adjustPos.y = pos.x;
            }
            else if (m_SQ_characterInfo_View.ScreenOrientation == ScreenOrientation.PortraitUpsideDown)
            {
                adjustPos.x = pos.y;
                adjustPos.y = -pos.x;
            }

            // The test uses the unrotated pos; a zero vector means no shake this frame and nothing
            // is applied.
            if (pos != Vector2.zero)
            {
                // While the user drags the character and shake physics is not currently shaking,
                // the stored offset is reset instead of applied, so it cannot build up and jolt
                // the model after the drag.
                if (m_SQ_characterInfo_View.characterViewInputCtrl.m_OnDrag && !SA.m_ShakePhysicsCtrl.m_bIsShaking)
                {
                    // ドラッグ中は揺らさない
                    SA.m_ShakePhysicsCtrl.ResetShakedPos();
                }
                else
                {
                    m_EmoteCtrl.SetOuterForceDirectly(adjustPos);
                }
            }
        }

        m_Mode = m_CharacterInfo_Common.mode;

        // Panels tick before the switch below. If a panel changes the shared mode in OnUpdate, the
        // switch handles the new mode in the same frame.
        for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
        {
            m_SQ_CharacterInfo_Bases[i].OnUpdate(m_CharacterInfo_Common.mode);
        }

        switch (m_CharacterInfo_Common.mode)         //開始
        {
            case CharacterInfo_Common.MODE.START:
                // When the screen is not loaded additively, the back-key stack is cleared first,
                // so this screen's callback is the only one. An additive load keeps the caller's
                // callbacks beneath it.
                if (!SVO.m_IsSceneAdditive)
                {
                    SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
                }
                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonCallback);

                //キャラのデータをセット
                SetCharaData();

                SA.m_CommonCanvasCtrl.SetFade2DIn();

                for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                {
                    m_SQ_CharacterInfo_Bases[i].Setup_CharacterInfo_Common(m_CharacterInfo_Common);
                }

                // Opens the API loading overlay for the whole startup request chain. It is closed
                // only when the item list request succeeds.
                SA.m_APILoadingCtrl.OpenRq();
                if (SVO.m_CharacterInfoType != CharacterInfoType.Normal ||
                    SVO.m_CharacterInfoType != CharacterInfoType.GiftToBurnish &&
                    SVO.m_CharacterInfoType != CharacterInfoType.BurnishToInfo)
                {
                    ModeChange(CharacterInfo_Common.MODE.GET_CHARACTERLIST_API_INIT);
                }
                else
                {
                    ModeChange(CharacterInfo_Common.MODE.GET_ITEMLIST_API_INIT);
                }

                break;

            // Each request uses an INIT/LOOP pair. INIT sends the request and moves to LOOP, and
            // LOOP leaves the switch every frame until the request's callback has finished. On
            // error, HandleError runs and recoverMode is set to the INIT mode, so a retry sends
            // the request again.
            case CharacterInfo_Common.MODE.GET_CHARACTERLIST_API_INIT:
                {
                    m_BaseDebug.Log("キャラリスト取得");

                    CharaProxy.List();

                    ModeChange(CharacterInfo_Common.MODE.GET_CHARACTERLIST_API_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.GET_CHARACTERLIST_API_LOOP:
                {
                    if (CharaProxy.m_List.m_callback_task_finish == false)
                    {
                        break;
                    }

                    if (CharaProxy.m_List.GetStatusCode() == BaseProxy.STATUS_ERROR)
                    {
                        m_CharacterInfo_Common.HandleError(CharaProxy.m_List.GetErrorCode());
                        m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.GET_CHARACTERLIST_API_INIT;
                    }
                    else
                    {
                        // Replaces on_view_chara with a copy of the first list entry whose id
                        // matches. If no entry matches, the object set by SetCharaData stays in
                        // place.
                        for (int i = 0; i < SVO.chara_list.chara.Count; ++i)
                        {
                            if (SVO.on_view_chara.chara_id == SVO.chara_list.chara[i].chara_id)
                            {
                                SVO.on_view_chara = new CharaVO(SVO.chara_list.chara[i]);
                                break;
                            }
                        }

                        ModeChange(CharacterInfo_Common.MODE.GET_ITEMLIST_API_INIT);
                    }
                }
                break;
            case CharacterInfo_Common.MODE.GET_ITEMLIST_API_INIT:
                {
                    m_BaseDebug.Log("アイテムリスト取得API");

                    ItemBoxProxy.List();

                    ModeChange(CharacterInfo_Common.MODE.GET_ITEMLIST_API_LOOP);
                }
                break;
            case CharacterInfo_Common.MODE.GET_ITEMLIST_API_LOOP:
                {
                    if (ItemBoxProxy.m_List.m_callback_task_finish == false)
                    {
                        break;
                    }
                    if (ItemBoxProxy.m_List.GetStatusCode() == BaseProxy.STATUS_ERROR)
                    {
                        m_CharacterInfo_Common.HandleError(ItemBoxProxy.m_List.GetErrorCode());
                        m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.GET_ITEMLIST_API_INIT;
                    }
                    else
                    {
                        // On error this close is skipped, so the startup overlay stays up through
                        // the retry.
                        SA.m_APILoadingCtrl.CloseRq();

                        ModeChange(CharacterInfo_Common.MODE.VISIT_API_INIT);
                    }

                }
                break;

            case CharacterInfo_Common.MODE.VISIT_API_INIT:
                {
                    m_BaseDebug.Log("訪問API");

                    // The visit request and the voice bank load run at the same time. Unloading
                    // the VOICE category first leaves only this character's bank under
                    // VOICE_LOAD_KEY. The bank names are built from on_view_chara.voice_key_id,
                    // which is the full record after the list step.
                    CharaProxy.Visit();
                    SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
                    SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, CharacterInfo_Common.VOICE_LOAD_KEY, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.voice_key_id), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.voice_key_id));

                    ModeChange(CharacterInfo_Common.MODE.VISIT_API_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.VISIT_API_LOOP:
                {
                    // Both the sound load and the visit request must finish before the screen goes
                    // on. An error from the visit request is reported only after the sound load
                    // has completed.
                    if (SA.m_SoundManagerCtrl.m_IsLoading)
                    {
                        break;
                    }

                    if (CharaProxy.m_Visit.m_callback_task_finish == false)
                    {
                        break;
                    }
                    if (CharaProxy.m_Visit.GetStatusCode() == BaseProxy.STATUS_ERROR)
                    {
                        m_CharacterInfo_Common.HandleError(CharaProxy.m_Visit.GetErrorCode());
                        m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.VISIT_API_INIT;
                    }
                    else
                    {
                        ModeChange(CharacterInfo_Common.MODE.DATA_LOAD_INIT);
                    }

                }
                break;

            case CharacterInfo_Common.MODE.DATA_LOAD_INIT:

                // Puts the info board on its Info tab and builds the header inside the input
                // layer, so the header is laid out with this screen's input layer.
                m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Info);

                //ヘッダ開始
                SA.m_HeaderCtrl.Init(true, true);

                SA.m_HeaderCtrl.SetActiveUiObject(true);
                SA.m_HeaderCtrl.SetActiveBgObject(true);

                // The header return button, the view's return button and the Android back key
                // (pushed in START) all lead to OnReturnButtonCallback, so they share its
                // clickLock and panel lock checks.
                SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButtonCallback);
                SA.m_HeaderCtrl.SetParent(m_CharacterInfoLayerCtrl.m_InputRectTransform);

                m_CharaViewReturnButtonCtrl.SetOnPointerClickCallback(OnReturnButtonCallback, null);

                // 定型HUD閉じる
                m_CharacterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.None);

                // 訪問時メッセージ生成
                ResourceUtil.LoadUIPrefab("CommonUI/CharacterViewMessageMiniPrefab", (GameObject obj) =>
                {
                    m_CharacterViewMessageCtrl = PrefabHolder.InstantiatePrefabTo<CharacterViewMessageCtrl>(obj, m_CharacterInfoLayerCtrl.m_MessageRectTransform);
                    m_CharacterViewMessageCtrl.Init(false);
                });

                ModeChange(CharacterInfo_Common.MODE.DATA_LOAD_LOOP);

                break;
            case CharacterInfo_Common.MODE.DATA_LOAD_LOOP:
                {
                    // Waits for the message controller because it is one of the objects passed to
                    // every panel's Initialize.
                    if (m_CharacterViewMessageCtrl == null) break;

                    // SQ_Base 初期化
                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                    {
                        m_SQ_CharacterInfo_Bases[i].Initialize (SA.m_HeaderCtrl, m_characterInfoBgCtrl, m_CharacterInfoLayerCtrl, m_CharacterInfoDialogParent, m_CharacterViewMessageCtrl, m_CharacterInfoBoardCtrl, m_CharacterInfoUnderLeftObjects);
                    }

                    // Lets the view panel play a voice with the message window through the same
                    // path as character taps.
                    m_SQ_characterInfo_View.SetBurnishCancelAction(PlayVoiceWithWindow);

                    ModeChange(CharacterInfo_Common.MODE.UI_CREATE_COMMON_INIT);
                }
                break;

            case CharacterInfo_Common.MODE.UI_CREATE_COMMON_INIT:
                {

                    // From here on m_EmoteCtrl is non-null, so Update starts applying shake.
                    m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
                    m_EmoteRenderImageCtrl.Init ();
                    // Taps and zooms on the rendered character go to OnCharacterClick and
                    // OnCharacterZoomUp with a touch area number.
                    m_EmoteRenderImageCtrl.SetClickCallback(OnCharacterClick);
                    m_EmoteRenderImageCtrl.SetZoomUpCallback(OnCharacterZoomUp);
                    m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);

                    m_EmoteCtrl.Init(false);
                    // VoiceWindowはまだ存在しないので、脳死でnullでOpenRqする
                    m_EmoteCtrl.LoadPSB(null);

                    ModeChange(CharacterInfo_Common.MODE.UI_CREATE_COMMON_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.UI_CREATE_COMMON_LOOP:
                {
                    // Waits for the emote file before choosing music. The costume's song is used
                    // unless it is null, the string "null" or empty, in which case infoBgmKey
                    // plays. A track that is already playing is not restarted.
                    if (!m_EmoteCtrl.IsLoadedFile()) break;

                    string bgmName = SVO.on_view_chara.GetCostumeSongName(SVO.on_view_chara.costume_id);
                    if (StringExtension.IsNullOrNullStringOrEmpty(bgmName))
                    {
                        bgmName = OutGameConst.infoBgmKey;
                    }
                    if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(bgmName))
                    {
                        SA.m_SoundManagerCtrl.PlayBGM(bgmName);
                    }

                    // Panels receive the emote, render image, voice sync and shared voice
                    // parameter only after the emote file has loaded.
                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                        m_SQ_CharacterInfo_Bases[i].Setup_CommonUi(m_EmoteCtrl, m_EmoteRenderImageCtrl, m_EmoteVoiceSynchronicity, m_EmoteVoiceParameter);
                    
                    ModeChange(CharacterInfo_Common.MODE.UI_CREATE_INIT);
                }
                break;

            // Passes straight to UI_CREATE_LOOP without work of its own.
            case CharacterInfo_Common.MODE.UI_CREATE_INIT:
                {
                    ModeChange(CharacterInfo_Common.MODE.UI_CREATE_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.UI_CREATE_LOOP:
                {
                    // Stays in this mode until every panel's IsNullCheckController returns true.
                    // Any false result leaves Update at once.
                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                    {
                        if (!m_SQ_CharacterInfo_Bases[i].IsNullCheckController())
                        {
                            return;
                        }
                    }

                    ModeChange(CharacterInfo_Common.MODE.CHARACTER_INFO_LOAD_INIT);
                }
                break;

            case CharacterInfo_Common.MODE.CHARACTER_INFO_LOAD_INIT:
                // Each panel starts its own loading here. The next mode waits only on the
                // background controller.
                for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                {
                    m_SQ_CharacterInfo_Bases[i].CharacterInfoLoadInit();
                }

                ModeChange(CharacterInfo_Common.MODE.CHARACTER_INFO_LOAD_LOOP);
                break;

            case CharacterInfo_Common.MODE.CHARACTER_INFO_LOAD_LOOP:
                // The character image stays hidden until the background has loaded, then is shown
                // together with the info board content.
                if (!m_characterInfoBgCtrl.IsCompleteLoad)
                {
                    break;
                }

                m_EmoteRenderImageCtrl.gameObject.SetActive(true);
                m_SQ_characterInfo_InfoBoard.CharacterInfoLoadLoop();

                // Equip and Gift entries set the mode directly, without the SQManager report that
                // ModeChange makes. Revise and Normal take the default route to
                // CHARACTER_INFO_OPEN_INIT.
                switch (SVO.m_CharacterInfoType)
                {
                    case CharacterInfoType.Equip:
                    case CharacterInfoType.EquipToParty:
                    case CharacterInfoType.EquipToQuest:
                        {
                            m_CharacterInfo_Common.isFirstVisit = true;
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST;
                        }
                        break;
                    case CharacterInfoType.Gift:
                    case CharacterInfoType.GiftToBurnish:
                    case CharacterInfoType.BurnishToInfo:
                        {
                            m_CharacterInfo_Common.isFirstVisit = true;
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
                        }
                        break;
                    case CharacterInfoType.Story:
                        {
                            m_CharacterInfo_Common.isFirstVisit = true;
                            ModeChange(CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_LOAD_INIT);
                        }
                        break;
                    default:
                        {
                            ModeChange(CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT);
                        }
                        break;
                }

                break;

            // The overlay closes before the status check, so it is closed on success and on error.
            // On error the screen returns to input wait instead of retrying the gift.
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFTING_API_LOOP:
                {
                    if (CharaProxy.m_Gifting.m_callback_task_finish == false)
                    {
                        break;
                    }

                    SA.m_APILoadingCtrl.CloseRq();

                    if (CharaProxy.m_Gifting.GetStatusCode() == BaseProxy.STATUS_ERROR)
                    {
                        m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                        m_CharacterInfo_Common.HandleError(CharaProxy.m_Gifting.GetErrorCode());
                    }
                    else
                    {
                        for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                        {
                            m_SQ_CharacterInfo_Bases[i].CharacterGiftGiftingApiLoop();
                        }

                        // During the gift tutorial a successful gift first sends the tutorial
                        // progress request. TutorialRecoverMode makes that request's LOOP go on to
                        // the gift rendition, and clearing the flag makes the detour happen only
                        // once.
                        if (m_SQ_characterInfo_Gift.IsProgresGiftTutorial)
                        {
                            ModeChange(CharacterInfo_Common.MODE.TUTORIAL_PROGRESS_API_INIT);
                            m_CharacterInfo_Common.TutorialRecoverMode = CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_OPEN_INIT;
                            m_SQ_characterInfo_Gift.IsProgresGiftTutorial = false;
                        }
                        else
                        {
                            ModeChange(CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_OPEN_INIT);
                        }
                    }
                }
                break;

            // Same pattern as the gifting request. On success the gifting dialog opens; on error
            // the screen returns to input wait.
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFT_MAX_CNT_API_LOOP:
                {
                    if (CharaProxy.m_MaxGiftCnt.m_callback_task_finish == false)
                    {
                        break;
                    }

                    SA.m_APILoadingCtrl.CloseRq();

                    if (CharaProxy.m_MaxGiftCnt.GetStatusCode() == BaseProxy.STATUS_ERROR)
                    {
                        m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                        m_CharacterInfo_Common.HandleError(CharaProxy.m_MaxGiftCnt.GetErrorCode());
                    }
                    else
                    {
                        ModeChange(CharacterInfo_Common.MODE.GIFTING_DIALOG_OPEN_INIT);
                    }
                }
                break;

            // Each panel starts the gifting rendition. The LOOP mode has no case here, so panels
            // handle what follows.
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_OPEN_INIT:
                {
                    m_BaseDebug.Log("ギフティング演出オープン");

                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                    {
                        m_SQ_CharacterInfo_Bases[i].CharacterGiftRenditionOpenInit();
                    }

                    ModeChange(CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_OPEN_LOOP);
                }
                break;

            // After the gift panels close, a story sceneMovemode reopens the header with the story
            // title and goes back to the story list. Any other sceneMovemode returns to the info
            // top.
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_END:
                {
                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                    {
                        m_SQ_CharacterInfo_Bases[i].CharacterGiftCloseLoop();
                    }

                    if ( m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY )
                    {
                        SA.m_HeaderCtrl.OpenRq();
                        SA.m_HeaderCtrl.SetActiveCommonObject(false);
                        SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_STORY"), false);

                        ModeChange(CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_LOAD_INIT);
                    }
                    else
                    {
                        ModeChange(CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT);                        
                    }
                }
                break;

            case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP:
                {
                    // Slides the character back to the left position used on the info top,
                    // matching SetPosition in UI_CREATE_COMMON_INIT.
                    m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);

                    ModeChange(CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT);
                }
                break;

            case CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_OPEN_INIT:
                {
                    // Stops calling the remaining panels at the first one that returns false. The
                    // mode advances either way.
                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                    {
                        if (!m_SQ_CharacterInfo_Bases[i].CharacterStoryListOpenInit())
                        {
                            break;
                        }
                    }

                    ModeChange(CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_OPEN_LOOP);
                }
                break;
            case CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_RETURN_ADV_OPEN_INIT:
                {
                    for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
                    {
                        if (!m_SQ_CharacterInfo_Bases[i].CharacterStoryListOpenInit())
                        {
                            break;
                        }
                    }

                    //NOTE:長い間NovelScene内にいたので読みこみなおす
                    SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, CharacterInfo_Common.VOICE_LOAD_KEY, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.voice_key_id), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.voice_key_id));

                    ModeChange(CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_RETURN_ADV_OPEN_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.CLOSE_INIT:
                {
                    // Opens the full-screen loading cover. For the burnish transition the comic
                    // image on that cover is hidden.
                    SA.m_ChangeViewLoadingCtrl.OpenRq();
                    if( m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH )
                    {
                        SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = false;
                    }
                    ModeChange(CharacterInfo_Common.MODE.CLOSE_LOOP);
                    break;
                }
            case CharacterInfo_Common.MODE.CLOSE_LOOP:
                {
                    // Destruction waits until the cover is fully open, so the teardown cannot be
                    // seen.
                    if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
                    {
                        break;
                    }

                    AllDestroyGameObjectAndCtrl();

                    // CLOSE and LIST both load the character list but end in different terminal
                    // modes, CLOSE and RETURN_LIST. Only CLOSE saves the known accessory ids.
                    // EQUIP and CHARA_REVISE load no scene here and only set a MOVE_ mode, which
                    // IsClose reports.
                    if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CLOSE)
                    {
                        // キャラ訪問はここでセーブ && キャラ一覧に遷移
                        AccessoryProxy.SaveKnownAccessoryUniqueIDs(SVO.m_KnownAccessoryUniqueIDs);
                        SA.m_SQManager.LoadAsync(SQManager.SQ.CHARACTER_LIST);

                        ModeChange(CharacterInfo_Common.MODE.CLOSE);
                    }
                    else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_LIST)
                    {
                        // キャラ一覧に戻る
                        SA.m_SQManager.LoadAsync(SQManager.SQ.CHARACTER_LIST);
                        ModeChange(CharacterInfo_Common.MODE.RETURN_LIST);
                    }
                    else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH)
                    {
                        // 限界突破画面に飛ぶ
                        SA.m_SQManager.LoadAsync(SQManager.SQ.CHARACTER_BURNISH);
                        ModeChange(CharacterInfo_Common.MODE.MOVE_CHARACTER_BURNISH);
                    }
                    else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP)
                    {
                        // 装備画面に移る
                        ModeChange(CharacterInfo_Common.MODE.MOVE_CHARACTER_EQUIP);
                    }
                    else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE)
                    {
                        // 変更解放画面に移る
                        ModeChange(CharacterInfo_Common.MODE.MOVE_CHARACTER_REVISE);
                    }
                    else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_QUEST)
                    {
                        // 訪問先からクエストに戻る
                        SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE);
                        ModeChange(CharacterInfo_Common.MODE.CLOSE);
                    }
                    else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_REQUEST)
                    {
                        // 訪問先から依頼に戻る
                        SA.m_SQManager.LoadAsync(SQManager.SQ.REQUEST);
                        ModeChange(CharacterInfo_Common.MODE.CLOSE);
                    }
                }
                break;

            //クリック 入力待ち
            case CharacterInfo_Common.MODE.INPUT_WAIT_INIT:
                // Clicks unlock here, after whatever operation set clickLock. The mode is assigned
                // directly, so SQManager is not told about this step.
                m_CharacterInfo_Common.clickLock = false;
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_LOOP;
                break;

            //クリック 入力待ち
            case CharacterInfo_Common.MODE.INPUT_WAIT_LOOP:
                // 声再生中にキャラクターが喋りおわったらステート変更
                if (!SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
                {
                    if (m_EmoteCtrl.IsTalking)
                    {
                        m_EmoteCtrl.StopTalkAnimation();
                    }

                    if (m_CharacterViewMessageCtrl.IsOpen())
                    {
                        m_CharacterViewMessageCtrl.CloseRq();
                    }
                }
                // Giftingメッセージをタイプライター管理する
                if (m_SQ_characterInfo_Gift.giftingMessageCtrl.isPlay)
                    m_SQ_characterInfo_Gift.giftingMessageCtrl.UpdateTextSending(false);
                break;

            case CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_PARTY_INIT:
                {
                    // Clears the id that SetCharaData uses for Equip-type entries and saves known
                    // accessory ids before leaving for the party screen. The quest path below does
                    // the same.
                    SVO.m_TransrateCharacterInfoId = null;
                    AccessoryProxy.SaveKnownAccessoryUniqueIDs(SVO.m_KnownAccessoryUniqueIDs);
                    SA.m_ChangeViewLoadingCtrl.OpenRq();
                    ModeChange(CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_PARTY_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_PARTY_LOOP:
                {
                    if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
                    {
                        break;
                    }

                    // NONE is not one of the modes IsClose reports, so callers polling IsClose do
                    // not see this exit as closed.
                    SA.m_SQManager.LoadAsync(SQManager.SQ.PARTY);
                    ModeChange(CharacterInfo_Common.MODE.NONE);
                }
                break;
            case CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_QUEST_INIT:
                {
                    SVO.m_TransrateCharacterInfoId = null;
                    AccessoryProxy.SaveKnownAccessoryUniqueIDs(SVO.m_KnownAccessoryUniqueIDs);
                    SA.m_ChangeViewLoadingCtrl.OpenRq();
                    ModeChange(CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_QUEST_LOOP);
                }
                break;
            case CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_QUEST_LOOP:
                {
                    if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
                    {
                        break;
                    }

                    SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE);
                    ModeChange(CharacterInfo_Common.MODE.NONE);
                }
                break;

            // チュートリアル
            case CharacterInfo_Common.MODE.TUTORIAL_LOAD_INIT:
                // The overlay stays open until the tutorial manager exists and its scroll window
                // has loaded, or until the shortcut below is taken.
                SA.m_APILoadingCtrl.OpenRq();

                CreateTutorialManager();
                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_LOAD_LOOP);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_LOAD_LOOP:
                // CreateTutorialManager does not store the instance itself. This polls until
                // SA.m_TutorialManager becomes non-null.
                if (SA.m_TutorialManager == null) break;

                // チュートリアル済み
                if (SVO.on_view_chara.burnish_flg &&
                    PlayerPrefs.GetInt(OutGameConst.key_FinishedCharacterInfoTutorialTips, 0) != 0)
                {
                    if (!m_IsFinishedTutorialBurnishCancel)
                    {
                        ModeChange(CharacterInfo_Common.MODE.TUTORIAL_BURNISH_GUIDE_INIT);
                    }
                    else if (!m_IsFinishedTutorialGift)
                    {
                        ModeChange(CharacterInfo_Common.MODE.TUTORIAL_GIFT_GUIDE_INIT);
                    }

                    SA.m_APILoadingCtrl.CloseRq();
                }
                else
                {
                    SA.m_TutorialManager.InitScrollWindow(m_CharacterInfo_Common.TutorialCategory);
                    ModeChange(CharacterInfo_Common.MODE.TUTORIAL_INIT);
                }
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_INIT:
                // Waits for the scroll window to finish loading before removing the overlay.
                if (!SA.m_TutorialManager.ScrollWindow.IsLoadCompleted()) break;

                SA.m_APILoadingCtrl.CloseRq();
                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_LOOP);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_LOOP:
                // After the scroll tips end, the guide window stops blocking raycasts and the flag
                // is stored, so later visits with a burnishable character skip the scroll.
                if (!SA.m_TutorialManager.IsFinishedScrollTutorial()) break;

                SA.m_TutorialManager.GuideWindow.SetBlocksRaycasts(false);
                PlayerPrefs.SetInt(OutGameConst.key_FinishedCharacterInfoTutorialTips, 1);

                // 共鳴可能なキャラではない場合
                if (!SVO.on_view_chara.burnish_flg)
                {
                    // A non-burnishable character returns to whatever mode TutorialRecoverMode was
                    // set to before the tutorial began.
                    ModeChange(m_CharacterInfo_Common.TutorialRecoverMode);
                }
                // 共鳴可能なキャラの場合
                else
                {
                    // 解放取り消しするかのガイドを開く
                    if (!m_IsFinishedTutorialBurnishCancel)
                    {
                        ModeChange(CharacterInfo_Common.MODE.TUTORIAL_BURNISH_GUIDE_INIT);
                    }
                    else if (!m_IsFinishedTutorialGift)
                    {
                        ModeChange(CharacterInfo_Common.MODE.TUTORIAL_GIFT_GUIDE_INIT);
                    }
                }
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_BURNISH_GUIDE_INIT:
                // ガイドウィンドウを解放取り消しボタンに重ねる
                RectTransformExtension.AnchorAndPositionChange(
                        SA.m_TutorialManager.GuideWindow.GetComponent<RectTransform>(),
                        AnchorType.BottomCenter,
                        TutorialGuideWindowCtrl.ANCHOR_BUTTON_CENTER_WHEN_OF_COORDINATE
                    );

                m_SQ_characterInfo_InfoBoard.LeaveModeDisable();
                // Sets the recovery target to closing and disables the info board buttons while
                // the guide is shown.
                m_CharacterInfo_Common.TutorialRecoverMode = CharacterInfo_Common.MODE.CLOSE_INIT;
                m_SQ_characterInfo_InfoBoard.SetEnabledButton(false, m_CharacterInfo_Common.mode);

                // シナリオウィンドウを開く
                SA.m_TutorialManager.TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara.C01000,
                    text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_BURNISH"),
                    TutorialManager.CHARA_INFO_TUTORIAL_GUID_WINDOW_POSITION
                );

                // タップアイコンを表示
                SA.m_TutorialManager.TutorialMiniTapIcon.gameObject.SetActive(true);
                // Converts the fixed offset from the burnish button's local space into world space
                // through its localToWorldMatrix, so the tap icon follows wherever the button is
                // laid out.
                SA.m_TutorialManager.TutorialMiniTapIcon.transform.position =
                    m_SQ_characterInfo_InfoBoard.characterInfoSubMenuCtrl.GetBurnishButtonTransform().transform.localToWorldMatrix.MultiplyPoint(TutorialManager.CHARA_INFO_BURNISH_BUTTON_OFFSET);
                SA.m_TutorialManager.TutorialMiniTapIcon.transform.rotation = TutorialManager.CHARA_INFO_BURNISH_BUTTON_ROTATION;

                // Sets the view panel's burnish-cancel tutorial flag.
                m_SQ_characterInfo_View.IsProgresBurnishCancelTutorial = true;

                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_BURNISH_GUIDE_LOOP);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_BURNISH_GUIDE_LOOP:
                // The guide stays on screen while the mode returns to input wait on the next
                // frame, and the burnish step is marked done.
                m_IsFinishedTutorialBurnishCancel = true;
                ModeChange(CharacterInfo_Common.MODE.INPUT_WAIT_INIT);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_GIFT_GUIDE_INIT:
                m_SQ_characterInfo_InfoBoard.SetEnabledButton(false, m_CharacterInfo_Common.mode);

                // シナリオウィンドウを開く
                SA.m_TutorialManager.AddTutorialGuideMessage(text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_GIFT"));
                SA.m_TutorialManager.AddTutorialGuideMessage(text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_GIFT_2"));
                SA.m_TutorialManager.AddTutorialGuideMessage(text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_GIFT_3"));
                SA.m_TutorialManager.TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara.C01000,
                    SA.m_TutorialManager.GetGuideMessage(),
                    TutorialManager.CHARA_INFO_TUTORIAL_GUID_WINDOW_POSITION
                );

                // A full-screen touch catcher advances the messages; its callback starts the gift
                // tap step once the queue is empty.
                SA.m_TutorialManager.TutorialTouchScreenCtrl.SetActive(true);
                SA.m_TutorialManager.TutorialTouchScreenCtrl.Init(TutorialGiftGuidTouchScreenCallback);
                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_GIFT_GUIDE_LOOP);

                break;

            case CharacterInfo_Common.MODE.TUTORIAL_GIFT_GUIDE_LOOP:
                ModeChange(CharacterInfo_Common.MODE.INPUT_WAIT_INIT);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_GIFT_TAP_INIT:
                m_SQ_characterInfo_InfoBoard.SetEnabledButton(false, m_CharacterInfo_Common.mode);

                // タップアイコンを表示
                SA.m_TutorialManager.TutorialMiniTapIcon.gameObject.SetActive(true);
                // Places the tap icon on the gift button with the same offset and rotation
                // constants used for the burnish button.
                SA.m_TutorialManager.TutorialMiniTapIcon.transform.position =
                    m_SQ_characterInfo_InfoBoard.characterInfoSubMenuCtrl.GetGiftButtonTransform().transform.localToWorldMatrix.MultiplyPoint(TutorialManager.CHARA_INFO_BURNISH_BUTTON_OFFSET);
                SA.m_TutorialManager.TutorialMiniTapIcon.transform.rotation = TutorialManager.CHARA_INFO_BURNISH_BUTTON_ROTATION;

                // Read in CHARACTER_GIFT_GIFTING_API_LOOP, which sends the progress request after
                // the first successful gift.
                m_SQ_characterInfo_Gift.IsProgresGiftTutorial = true;

                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_GIFT_TAP_LOOP);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_GIFT_TAP_LOOP:
                m_IsFinishedTutorialGift = true;
                ModeChange(CharacterInfo_Common.MODE.INPUT_WAIT_INIT);
                break;

            // チュートリアル完了APIのリクエスト・レスポンス待ち
            case CharacterInfo_Common.MODE.TUTORIAL_PROGRESS_API_INIT:
                SA.m_APILoadingCtrl.OpenRq();
                // Reports progress for the current TutorialCategory, cast to int, with the fixed
                // value passed as the second argument.
                MemberProxy.TutorialProgress((int)m_CharacterInfo_Common.TutorialCategory, 99);

                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_PROGRESS_API_LOOP);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_PROGRESS_API_LOOP:
                // Uses return rather than break; the effect is the same because nothing follows
                // the switch.
                if (!MemberProxy.m_TutorialProgress.m_callback_task_finish) return;

                // The overlay closes before the status check. On error it is not reopened until
                // TUTORIAL_PROGRESS_API_INIT runs again through recoverMode.
                SA.m_APILoadingCtrl.CloseRq();
                if (MemberProxy.m_TutorialProgress.GetStatusCode() == BaseProxy.STATUS_ERROR)
                {
                    m_CharacterInfo_Common.HandleError(MemberProxy.m_TutorialProgress.GetErrorCode());
                    m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.TUTORIAL_PROGRESS_API_INIT;
                }
                else
                {
                    ModeChange(m_CharacterInfo_Common.TutorialRecoverMode);
                }
                break;

            // Help image flow: create the manager if needed, wait for it, open the scroll window,
            // wait for it to open, wait for a close request, wait for the scroll to finish, then
            // return to input wait.
            case CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_INIT:
                CreateTutorialManager();
                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT);
                break;
            case CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_OPEN_INIT:
                if (SA.m_TutorialManager == null) break;

                SA.m_TutorialManager.InitScrollWindow(m_CharacterInfo_Common.TutorialCategory);
                ModeChange(CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP);
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_OPEN_LOOP:
                if (SA.m_TutorialManager.TutorialScrollIsOpen())
                {
                    ModeChange(CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP:
                if (SA.m_TutorialManager.TutorialScrollIsCloseRq())
                {
                    ModeChange(CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_END_LOOP);
                }
                break;

            case CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_END_LOOP:
                if (SA.m_TutorialManager.IsFinishedScrollTutorial())
                {
                    ModeChange(CharacterInfo_Common.MODE.INPUT_WAIT_INIT);
                }
                break;
        }
    }

    /// <summary>
    /// Shared handler for the header return button, the view return button and the Android back
    /// key. Any panel holding a back-key lock stops it first, and clickLock blocks repeats until
    /// INPUT_WAIT_INIT clears the lock. The lock is set before the transition; the branches that
    /// stay on this screen clear it again.
    /// </summary>
    void OnReturnButtonCallback()
    {
        for (int i = 0; i < m_SQ_CharacterInfo_Bases.Length; ++i)
        {
            if (m_SQ_CharacterInfo_Bases[i].AndroidBackKeyLock ())
            {
                return;
            }
        }

        // クリックロック状態の場合は抜ける。
        if (m_CharacterInfo_Common.clickLock == true)
        {
            return;
        }

        m_CharacterInfo_Common.clickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);

        // 装備一覧 → 限界突破
        if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT)
        {
            ModeChange(CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_INIT);
        }
        // 装備一覧 → 戻る
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP)
        {
            // Equip entries that came from the party or quest screens leave the scene directly.
            // Any other equip entry returns to the info top.
            if (SVO.m_CharacterInfoType == CharacterInfoType.EquipToParty)
            {
                ModeChange(CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_PARTY_INIT);
            }
            else if (SVO.m_CharacterInfoType == CharacterInfoType.EquipToQuest)
            {
                ModeChange(CharacterInfo_Common.MODE.CLOSE_GOTO_SQ_QUEST_INIT);
            }
            else
            {
                ModeChange(CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP_INIT);
            }
        }
        // 装備トップ → 戻る
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
        {
            ModeChange(CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_CLOSE_INIT);
        }
        // ストーリー → 限界突破
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY )
        {
            ModeChange(CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_CLOSE_INIT);
        }
        // ストーリー → キャラクター訪問
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW )
        {
            ModeChange(CharacterInfo_Common.MODE.CHARACTER_VIEW_CLOSE_INIT);
        }
        // キャラクター訪問
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO)
        {
            // From the info top, sceneMovemode is switched to LIST, so CLOSE_LOOP loads the
            // character list and ends in RETURN_LIST.
            m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_LIST;
            ModeChange(CharacterInfo_Common.MODE.CLOSE_INIT);
        }
        // 変更解放
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE)
        {
            ModeChange(CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_CLOSE_INIT);
        }
        // 3Dスタンプ -> 戻る
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHANGE_COSTUME)
        {
            // Costume and background pickers close inside this screen, so the lock is released at
            // once.
            m_CharacterInfo_Common.clickLock = false;
            m_SQ_characterInfo_InfoBoard.OnCancelCostumeButton();
        }
        // 3D背景選択 ->戻る
        else if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHANGE_BACKGROUND)
        {
            m_CharacterInfo_Common.clickLock = false;
            m_SQ_characterInfo_InfoBoard.OnCancelBackgroundButton();
        }
        else
        {
            m_CharacterInfo_Common.clickLock = false;
        }
    }

    void OnCharacterClick( int id )
    {
        // Because && binds tighter than ||, this passes when sceneMovemode is CHARA_VIEW, or when
        // it is none of EQUIP, STORY, GIFT and CHARA_REVISE.
        if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW
            || m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP
            && m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY
            && m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT
            && m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE)
        {
            // Taps count only in input wait, judged by the copy taken at the last Update, and not
            // while the view's play button is pressed.
            if (m_Mode != CharacterInfo_Common.MODE.INPUT_WAIT_LOOP ||
                m_SQ_characterInfo_View.m_IsPressedPlayButton) return;

            // A tap while the message is open dismisses it: the expression resets, the talk
            // animation stops and all voices stop.
            if (m_CharacterViewMessageCtrl.IsOpen())
            {
                if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW)
                {
                    // user_trust_state, when positive, overrides trust_state. For example,
                    // trust_state 3 with user_trust_state 0 gives index 2, while user_trust_state
                    // 5 gives index 4. An index outside the expression list plays 0 and logs the
                    // values.
                    int faceIndex = SVO.on_view_chara.trust_state - 1;
                    if (SVO.on_view_chara.user_trust_state > 0)
                    {
                        faceIndex = SVO.on_view_chara.user_trust_state - 1;
                    }

                    // 画面側で最大値調整していて、外すと表情データがおかしくなって落ちる。
                    if (faceIndex >= 0 &&
                        faceIndex < SVO.on_view_chara.m_chara_mast_VO.expression.Count)
                    {
                        m_EmoteCtrl.PlayAnimation(m_SQ_characterInfo_View.GetCharaViewFaceName(),
                            SVO.on_view_chara.m_chara_mast_VO.expression[faceIndex], true);
                    }
                    else
                    {
                        m_EmoteCtrl.PlayAnimation (m_SQ_characterInfo_View.GetCharaViewFaceName (), 0, true);
                        m_BaseDebug.LogFormat("chara_id = {0}のtrust_state = {1}の値がおかしいです。", SVO.on_view_chara.chara_id, faceIndex);
                    }
                }
                else
                {
                    m_EmoteCtrl.PlayDefaultAnimation();
                }
                m_EmoteCtrl.StopTalkAnimation();
                SA.m_SoundManagerCtrl.StopAllVoice();
            }
            else if (m_CharacterViewMessageCtrl.IsClose() && m_SQ_characterInfo_View.IsClickSystemButton)
            {
                m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);

                chara_touch_rect_mast_VO rect = SVO.on_view_chara.m_chara_touch_rect_mast_VOs.Find((chara_touch_rect_mast_VO mast) => mast.area_no == id);

                // タッチエリア番号から声リストを取得
                List<chara_voice_mast_VO> voicelist = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel(SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, rect.voice_id, SVO.on_view_chara.user_trust_state);
                // そのリストからランダムで声とメッセージを決める
                chara_voice_mast_VO voice = voicelist[UnityEngine.Random.Range(0, voicelist.Count)];

                PlayVoiceWithWindow(voice);

                // タッチしたエリアによって効果音を再生する（仮）
                if (id == OutGameConst.touchRectId_Body)
                {
                    SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                }
                else
                {
                    SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                }

                // Logs the tap with the character id and touch area number.
                SA.m_HadoopLogManager.Add("CHARACTER_INFO_TOUCH_CHARA", "chara_id", SVO.on_view_chara.chara_id, "touch_area", id.ToString());
            }
        }
    }

    /// <summary>
    /// Zoom works like a tap, but it is gated only by the view's touchable and system-button state,
    /// not by mode or sceneMovemode. An open message always resets to the default animation.
    /// </summary>
    void OnCharacterZoomUp(int id)
    {
        if (m_SQ_characterInfo_View.characterViewInputCtrl.IsTouchable() &&
            m_SQ_characterInfo_View.IsClickSystemButton)
        {
            if (m_CharacterViewMessageCtrl.IsOpen())
            {
                m_EmoteCtrl.PlayDefaultAnimation();
                m_EmoteCtrl.StopTalkAnimation();
                SA.m_SoundManagerCtrl.StopAllVoice();
            }
            else
            {
                m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);

                // Looks up the zoom rect list rather than the touch rect list; the voice choice
                // then follows the same rules as a tap.
                chara_zoom_rect_mast_VO rect = SVO.on_view_chara.m_chara_zoom_rect_mast_VOs.Find((chara_zoom_rect_mast_VO mast) => mast.area_no == id);
                List<chara_voice_mast_VO> voicelist = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel(SVO.on_view_chara.voice_key_id, SVO.on_view_chara.trust_level, rect.voice_id, SVO.on_view_chara.user_trust_state);
                // そのリストからランダムで声とメッセージを決める
                chara_voice_mast_VO voice = voicelist[UnityEngine.Random.Range(0, voicelist.Count)];

                PlayVoiceWithWindow(voice);
            }
        }
    }

    public void Run()
    {
        // Starting again from START reruns the whole startup request chain.
        ModeChange(CharacterInfo_Common.MODE.START);
    }

    public bool IsClose()
    {
        // Terminal modes that mean this screen has finished or handed off. NONE, used after the
        // party and quest exits, is not among them.
        return (m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CLOSE ||
            m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.ERROR_FINISH ||
            m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.RETURN_LIST ||
            m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.MOVE_CHARACTER_BURNISH ||
            m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.MOVE_CHARACTER_EQUIP ||
            m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.MOVE_CHARACTER_REVISE);
    }

    /// <summary>
    /// Locks input and closes with SCENE_MOVEMODE_CLOSE, for which CLOSE_LOOP loads the character
    /// list.
    /// </summary>
    public void CloseRq()
    {
        // Unlike OnReturnButtonCallback, it checks neither panel back-key locks nor an existing
        // clickLock, so it overrides whatever mode is running.
        m_CharacterInfo_Common.clickLock = true;
        m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CLOSE;
        ModeChange(CharacterInfo_Common.MODE.CLOSE_INIT);
    }

    //----------------------------------------------
    private void PlayVoiceWithWindow(chara_voice_mast_VO voiceVO, bool resetAnim = true)
    {
        // The voice plays in every sceneMovemode except CHARA_VIEW, where it also needs the view's
        // system-button flag. The message text is set and the window opened either way.
        if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW ||
             m_SQ_characterInfo_View.IsClickSystemButton)
        {
            m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, voiceVO.voice_id, m_EmoteVoiceParameter, resetAnim);
        }

        m_CharacterViewMessageCtrl.SetMessageText(voiceVO.message);

        // 訪問 以外は常に位置をリセットする。
        if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW
            && m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH_CANCEL)
        {
            m_CharacterInfoLayerCtrl.m_MessageRectTransform.anchoredPosition = CHARACTER_INFO_POSIIOTN;
        }
        // 訪問 or 解放取り消しの時
        else if (m_SQ_characterInfo_View.ScreenOrientation == ScreenOrientation.AutoRotation ||
                    m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH_CANCEL)
        {
            m_CharacterInfoLayerCtrl.m_MessageRectTransform.anchoredPosition = m_CharacterViewHorizontalRectTransfrom.anchoredPosition;
        }
        // 訪問 かつ 縦画面 の時
        else
        {
            Vector3 msgPosion = m_CharacterViewVerticalRectTransform.position;
            if (m_SQ_characterInfo_View.ScreenOrientation == ScreenOrientation.PortraitUpsideDown)
            {
                // Upside-down portrait mirrors the world x about zero; for example, an anchor at x
                // = 120 puts the window at x = -120.
                msgPosion.x *= -1;
            }

            m_CharacterInfoLayerCtrl.m_MessageRectTransform.position = msgPosion;
        }

        m_CharacterViewMessageCtrl.FallOpenRq();
    }

    /// <summary>
    /// Plays through the overload without a character id and applies no sceneMovemode gate.
    /// Placement depends only on orientation: AutoRotation uses the horizontal anchor, any other
    /// orientation uses the vertical anchor.
    /// </summary>
    private void PlayVoiceWithWindowOnly(chara_voice_mast_VO voiceVO, bool loopAnim = false)
    {
        m_EmoteVoiceSynchronicity.Play(m_EmoteCtrl, voiceVO.voice_id, m_EmoteVoiceParameter, loopAnim);

        m_CharacterViewMessageCtrl.SetMessageText(voiceVO.message);


        if (m_SQ_characterInfo_View.ScreenOrientation == ScreenOrientation.AutoRotation)
        {
            m_CharacterInfoLayerCtrl.m_MessageRectTransform.anchoredPosition = m_CharacterViewHorizontalRectTransfrom.anchoredPosition;
        }
        else
        {
            Vector3 msgPosion = m_CharacterViewVerticalRectTransform.position;
            if (m_SQ_characterInfo_View.ScreenOrientation == ScreenOrientation.PortraitUpsideDown)
            {
                msgPosion.x *= -1;
            }

            m_CharacterInfoLayerCtrl.m_MessageRectTransform.position = msgPosion;
        }

        m_CharacterViewMessageCtrl.FallOpenRq();
    }

    /// <summary>
    /// Passes the labels and flags straight to the emote controller's PlayAnimation.
    /// </summary>
    private void PlayAnimation(string mainAnimLabel, List<string> diffAnimLabel = null, bool loopAnim = false, int animationFlag = 0)
    {
        m_EmoteCtrl.PlayAnimation(mainAnimLabel, diffAnimLabel, loopAnim, animationFlag);
    }

    /// <summary>
    /// Each tap on the tutorial touch screen shows the next queued guide message. Once the queue is
    /// empty it closes the guide, hides the touch screen, pops the top back-key callback and moves
    /// on to the gift button tap step.
    /// </summary>
    private void TutorialGiftGuidTouchScreenCallback()
    {
        if (!SA.m_TutorialManager.IsEmptyGuideMessage())
        {
            SA.m_TutorialManager.TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara.C01000,
                SA.m_TutorialManager.GetGuideMessage(),
                TutorialManager.CHARA_INFO_TUTORIAL_GUID_WINDOW_POSITION
            );
        }
        else
        {
            SA.m_TutorialManager.GuideWindow.Close();
            SA.m_TutorialManager.TutorialTouchScreenCtrl.gameObject.SetActive(false);
            SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
            ModeChange(CharacterInfo_Common.MODE.TUTORIAL_GIFT_TAP_INIT);
        }
    }

    /// <summary>
    /// Loads only when no manager exists, so re-entering tutorial or help modes reuses the current
    /// one. The instance goes under the main dialog layer, and its reference is not kept here;
    /// callers poll SA.m_TutorialManager instead.
    /// </summary>
    private void CreateTutorialManager()
    {
        if (SA.m_TutorialManager == null)
        {
            ResourceUtil.LoadUIPrefab("Tutorial/TutorialManager", prefab =>
            {
                PrefabHolder.InstantiatePrefabTo<TutorialManager>(prefab, m_CharacterInfoLayerCtrl.m_MainDialogRectTransform);
            });
        }
    }
}
