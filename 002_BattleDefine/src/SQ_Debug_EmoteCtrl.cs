/*
 * Drives a debug scene for previewing a character emote. Run sets the START mode, and Update then
 * advances a state machine once per call. UI_LOAD_INIT requests the AdventureUI prefab, wires
 * every menu and view-input callback, and then waits in UI_LOAD_LOOP until the load callback has
 * filled m_AdventureUI, m_EmoteImageCtrl and m_EmoteCtrl. Button handlers then edit shared fields
 * such as m_FileName, m_FileID and the timeline labels, or switch the mode to EMOTE_LOAD_INIT,
 * which loads the chosen file and returns to input. Closing goes through either the confirm dialog
 * or CloseRq, both ending in CLOSE, which IsFinish reports.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//--------------------------------------------------------------------------
/// <summary>
/// デバッグメニュー
/// </summary>
public class SQ_Debug_EmoteCtrl : MonoBehaviour
{
    /// <summary>									
    /// モード
    /// </summary>
    public enum MODE
    {
        /// <summary>
        /// The steps run forward from START. INPUT_WAIT idles until a button handler changes the
        /// mode, and in CLOSE Update does nothing.
        /// </summary>
        NONE = 0,
        START,
        UI_LOAD_INIT,
        UI_LOAD_LOOP,
        INPUT_INIT,
        INPUT_WAIT,
        EMOTE_LOAD_INIT,
        EMOTE_LOAD_LOOP,
        CLOSE
    };

    /// <summary>
    /// The current step. Set it through ModeChange so the SQ manager also sees the change.
    /// </summary>
    [SerializeField]
    public MODE m_Mode;
    [SerializeField]
    private RectTransform m_UIParent = null;
    [SerializeField]
    private DebugEmoteMainMenuCtrl m_DebugEmoteMainMenuCtrl;
    [SerializeField]
    private DebugEmoteLoadCtrl m_DebugEmoteLoadCtrl;
    [SerializeField]
    private DebugEmoteAnimSelectCtrl m_DebugEmoteAnimSelectCtrl;
    [SerializeField]
    private DebugEmoteEffectSelectCtrl m_DebugEmoteEffectSelectCtrl;
    [SerializeField]
    private CharacterViewInputCtrl m_CharacterViewInputCtrl;
    /// <summary>
    /// These three are set only inside the prefab-load callback, and UI_LOAD_LOOP waits until all
    /// three are non-null.
    /// </summary>
    private AdventureUI m_AdventureUI;
    private EmoteRenderImageCtrl m_EmoteImageCtrl;
    private EmoteCtrl m_EmoteCtrl;

    //デフォルトのレンダリングタイプ
    private bool m_DefaultCameraOrthographic;
    private float m_DefaultCameraOrthographicSize;
    private RenderMode m_DefaultCanvasRenderMode;
    private bool m_DefaultAudioListenerEnabled;

    /// <summary>
    /// Starts false, and the OnClickErace call made right after the UI loads flips it to true.
    /// </summary>
    private bool m_EraceUI = false;
    /// <summary>
    /// m_FileName is the entry picked in the character menu. m_FileID is derived from it in
    /// OnCharaSelectButton and keys the master-data lookups for position, animations and effects.
    /// </summary>
    private string m_FileName;
    private string m_FileID;
    private string m_MainTimeLineLabel;
    private string m_DiffTimeLineLabel;
    /// <summary>
    /// Working scale for pinch input. It is read from the render image once at load, then
    /// OnCharacterScale subtracts from it and writes it back whole.
    /// </summary>
    private Vector3 m_Scale;
    /// <summary>
    /// Cleared on each INPUT_INIT and set by CloseRq. While it is set, OnCharaLoadButton ignores
    /// clicks.
    /// </summary>
    private bool m_ClickLock;
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Destroys the emote, every debug menu, the view input and the AdventureUI, nulling each
    /// reference so a second call finds nothing to do. The null checks skip objects that were never
    /// assigned or were already released. Unity performs the destruction at the end of the frame,
    /// not on the spot.
    /// </summary>
    void AllDestroyGameObjectAndCtrl()
    {
        //エモートを破棄
        if (null != m_EmoteCtrl)
        {
            GameObject.Destroy(m_EmoteCtrl.gameObject);
            m_EmoteCtrl = null;
        }
        if (null != m_DebugEmoteMainMenuCtrl)
        {
            GameObject.Destroy(m_DebugEmoteMainMenuCtrl.gameObject);
            m_DebugEmoteMainMenuCtrl = null;
        }
        if (null != m_DebugEmoteLoadCtrl)
        {
            GameObject.Destroy(m_DebugEmoteLoadCtrl.gameObject);
            m_DebugEmoteLoadCtrl = null;
        }
        if (null != m_DebugEmoteAnimSelectCtrl)
        {
            GameObject.Destroy(m_DebugEmoteAnimSelectCtrl.gameObject);
            m_DebugEmoteAnimSelectCtrl = null;
        }
        if (null != m_DebugEmoteEffectSelectCtrl)
        {
            GameObject.Destroy(m_DebugEmoteEffectSelectCtrl.gameObject);
            m_DebugEmoteEffectSelectCtrl = null;
        }
        if (null != m_CharacterViewInputCtrl)
        {
            GameObject.Destroy(m_CharacterViewInputCtrl.gameObject);
            m_CharacterViewInputCtrl = null;
        }
        //アドベンチャーUIとそれに紐づくデータを破棄
        if (null != m_AdventureUI)
        {
            GameObject.Destroy(m_AdventureUI.gameObject);
            m_AdventureUI = null;
        }
    }

    //--------------------------------------------------
    // シーン管理
    //--------------------------------------------------

    //--------------------------------------------------------------------------
    ///<summary>
    ///破棄
    ///</summary>
    //--------------------------------------------------------------------------
    void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }

    /// <summary>
    /// The labels start empty rather than null, so OnPlayAnimationButton passes empty strings until
    /// a timeline is picked.
    /// </summary>
    void Awake()
    {
        m_BaseDebug.on = true;
        m_MainTimeLineLabel = string.Empty;
        m_DiffTimeLineLabel = string.Empty;
    }

    //--------------------------------------------------------------------------
    ///<summary>
    ///シーンの移行の実行
    ///</summary>
    //--------------------------------------------------------------------------
    public void ModeChange(MODE mode)
    {
        //モードの変更
        m_Mode = mode;
        // The manager may be absent, so the mode is mirrored to it by enum name only when it is
        // present.
        if(SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    //--------------------------------------------------------------------------
    ///<summary>
    ///更新
    ///</summary>
    //--------------------------------------------------------------------------
    void Update()
    {
        //モード別処理
        GameObject obj;
        switch (m_Mode)
        {
            // Initializes and closes the header and turns multi-touch on. The close dialog turns
            // multi-touch off again.
            case MODE.START:
                //メニュー画面
                SA.m_HeaderCtrl.Init(true, true);
                SA.m_HeaderCtrl.CloseRq();
                OutGameUtility.EnabledMultiTouch(true);
                ModeChange(MODE.UI_LOAD_INIT);
                break;
            // Runs once. The prefab request is made, all callbacks below are wired straight away,
            // and the mode moves to UI_LOAD_LOOP whether or not the load callback has fired yet.
            case MODE.UI_LOAD_INIT:
                //UIPrefabのロードをリクエスト
                ResourceUtil.LoadAdventurePrefab("AdventureUI", (string sName, GameObject gobj) =>
                {
                    //UIの本体プレハブを読み込む
                    obj = GameObject.Instantiate(gobj);
                    // SetAsFirstSibling draws the adventure UI behind any other children of
                    // m_UIParent.
                    obj.transform.SetParent(m_UIParent, false);
                    obj.transform.SetAsFirstSibling();
                    m_AdventureUI = obj.GetComponent<AdventureUI>();

                    //--- メッセージウインドウ初期化(キャラクター) ---
                    m_AdventureUI.mfMessWindowAllReset();
                    m_AdventureUI.m_BtnCtrlErace_On.SetOnPointerClickCallback(OnClickErace);
                    m_AdventureUI.m_BtnCtrlErace_Off.SetOnPointerClickCallback(OnClickErace);
                    // Called once here so that the erase buttons and the UI visibility start in a
                    // matching state. Since m_EraceUI starts false, this first call sets it to
                    // true, which hides the On button and shows the Off one.
                    OnClickErace();

                    //--- フェード ---
                    m_AdventureUI.m_Fade2D.SetColor(0, 0, 0);
                    m_AdventureUI.m_Fade2D.StateFadeOut();
                    //画像表示
                    obj = GameObject.Instantiate(m_AdventureUI.m_obj_EmoteRenderImagePrefab01) as GameObject;
                    if (null != obj)
                    {
                        m_EmoteImageCtrl = obj.GetComponent<EmoteRenderImageCtrl>();
                        obj.transform.SetParent(m_AdventureUI.m_CharEmoteBases[0].transform, false);
                        if (null != m_EmoteImageCtrl)
                        {
                            m_EmoteImageCtrl.Init();
                            m_EmoteImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);
                            m_EmoteImageCtrl.OpenRq();
                        }
                        obj.transform.SetLocalScale(1, 1, 1);
                        obj.transform.SetLocalPosition(0, 0, 0);
                        m_EmoteCtrl = m_EmoteImageCtrl.m_EmoteCtrl;
                        m_EmoteCtrl.Init();
                        // Read here, once the load has set m_EmoteImageCtrl and m_EmoteCtrl, as the load may end
                        // a frame after the request.
                        m_Scale = m_EmoteImageCtrl.gameObject.transform.localScale;
                        m_EmoteCtrl.SetOuterForce(m_CharacterViewInputCtrl.m_inputVector);
                    }
                });

                //--- ビューイベント ---
                m_CharacterViewInputCtrl.Init();
                m_CharacterViewInputCtrl.SetClickCallback((PointerEventData e) => { });
                m_CharacterViewInputCtrl.SetDoubleClickCallback(() => { });
                m_CharacterViewInputCtrl.SetMoveCallback(OnCharacterMove);
                m_CharacterViewInputCtrl.SetScaleCallback(OnCharacterScale);

                //--- メインメニュー ---
                m_DebugEmoteMainMenuCtrl.m_CharaSelectButton.SetOnPointerClickCallback(OnCharaSelectOpenButton);
                m_DebugEmoteMainMenuCtrl.m_AnimSelectButton.SetOnPointerClickCallback(OnAnimSelectOpenButton);
                m_DebugEmoteMainMenuCtrl.m_EffectSelectButton.SetOnPointerClickCallback(OnEffectSelectOpenButton);
                m_DebugEmoteMainMenuCtrl.m_SetInputEnableButton.SetOnPointerClickCallback(OnSetEnableEmoteInputButton);
                m_DebugEmoteMainMenuCtrl.m_ResetCharacterTransformButton.SetOnPointerClickCallback(OnResetCharacterTransformButton);
                m_DebugEmoteMainMenuCtrl.m_SceneCloseButton.SetOnPointerClickCallback(OnCloseScene);

                //--- キャラ選択メニュー ---
                m_DebugEmoteLoadCtrl.Init(SA.m_AssetBundleManager.GetAssetFileNameList("character", "psb", ".bytes"), OnCharaSelectButton);
                m_DebugEmoteLoadCtrl.m_LoadButton.SetOnPointerClickCallback(OnCharaLoadButton);
                m_DebugEmoteLoadCtrl.m_CloseButton.SetOnPointerClickCallback(OnCharaSelectOpenButton);
                // The submenus start hidden, so the main menu is what shows first.
                m_DebugEmoteLoadCtrl.gameObject.SetActive(false);

                //--- アニメーションメニュー ---
                m_DebugEmoteAnimSelectCtrl.m_PlayAnimationButton.SetOnPointerClickCallback(OnPlayAnimationButton);
                m_DebugEmoteAnimSelectCtrl.m_CloseButton.SetOnPointerClickCallback(OnAnimSelectOpenButton);
                m_DebugEmoteAnimSelectCtrl.gameObject.SetActive(false);

                //--- エフェクトメニュー ---
                m_DebugEmoteEffectSelectCtrl.Init(OnPlayEffectButton);
                m_DebugEmoteEffectSelectCtrl.m_ClearButton.SetOnPointerClickCallback(OnClearEffectButton);
                m_DebugEmoteEffectSelectCtrl.m_CloseButton.SetOnPointerClickCallback(OnEffectSelectOpenButton);
                m_DebugEmoteEffectSelectCtrl.gameObject.SetActive(false);

                //ループに遷移
                ModeChange(MODE.UI_LOAD_LOOP);
                break;
            case MODE.UI_LOAD_LOOP:
                // Stays in this step until the load callback has set all three references, however
                // many frames that takes.
                if (null == m_AdventureUI)
                    break;
                if (null == m_EmoteImageCtrl)
                    break;
                if (null == m_EmoteCtrl)
                    break;
                ModeChange(MODE.INPUT_INIT);
                break;
            // Both the end of UI loading and each emote load pass through here, releasing the
            // click lock before idling in INPUT_WAIT.
            case MODE.INPUT_INIT:
                m_ClickLock = false;
                ModeChange(MODE.INPUT_WAIT);
                break;
            case MODE.INPUT_WAIT:
                break;
            // Reached only from OnCharaLoadButton, with a non-empty m_FileName.
            case MODE.EMOTE_LOAD_INIT:
                //EPSBの読み込み
                m_EmoteCtrl.LoadPSB(m_FileName);
                ModeChange(MODE.EMOTE_LOAD_LOOP);
                break;
            case MODE.EMOTE_LOAD_LOOP:
                //ロード完了待ち
                if (!m_EmoteCtrl.IsLoadedFile())
                    break;
                // Position and scale come from master data keyed by m_FileID. When there is no
                // row, an error is logged and the emote is placed at the origin at scale 1.
                var vo = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(m_FileID);
                if (vo != null)
                {
                    // Only the first two entries of adv_emote_position are used, as x and y.
                    Vector2 pos = new Vector2(vo.adv_emote_position[0], vo.adv_emote_position[1]);
                    m_EmoteCtrl.SetPosition(pos);
                    m_EmoteCtrl.SetScale(vo.adv_emote_scale);
                }
                else
                {
                    m_BaseDebug.LogError("座標データが見つかりません");
                    m_EmoteCtrl.SetPosition(Vector2.zero);
                    m_EmoteCtrl.SetScale(1.0f);
                }
                // The animation menu is rebuilt for each loaded file. Timeline labels from indices
                // 0 and 1 go to the main and diff handlers, and the file's animation master rows
                // go to OnAnimMastSelectButton.
                m_DebugEmoteAnimSelectCtrl.Init(
                    m_EmoteCtrl.GetTimelineLabels(0),
                    m_EmoteCtrl.GetTimelineLabels(1),
                    chara_anime_mast_Proxy.Get_chara_anim_mast_VOs(m_FileID),
                    OnMainTimelineSelectButton,
                    OnDiffTimelineSelectButton,
                    OnAnimMastSelectButton);
                // View input is reopened after each load, even if it was switched off from the
                // main menu.
                m_CharacterViewInputCtrl.Open();
                m_EmoteCtrl.SetColor(Color.white);
                //インプット開始
                ModeChange(MODE.INPUT_INIT);
                break;
            // Nothing runs here; the owner polls IsFinish to see this step.
            case MODE.CLOSE:
                break;
        }
    }

    /// <summary>
    /// Shows the character menu and hides the main menu, or does the reverse if the character menu
    /// is already active.
    /// </summary>
    private void OnCharaSelectOpenButton()
    {
        if (!m_DebugEmoteLoadCtrl.gameObject.activeSelf)
        {
            m_DebugEmoteLoadCtrl.Open();
            m_DebugEmoteMainMenuCtrl.Close();
        }
        else
        {
            m_DebugEmoteLoadCtrl.Close();
            m_DebugEmoteMainMenuCtrl.Open();
        }
    }

    /// <summary>
    /// Same toggle as OnCharaSelectOpenButton, for the animation menu.
    /// </summary>
    private void OnAnimSelectOpenButton()
    {
        if (!m_DebugEmoteAnimSelectCtrl.gameObject.activeSelf)
        {
            m_DebugEmoteAnimSelectCtrl.Open();
            m_DebugEmoteMainMenuCtrl.Close();
        }
        else
        {
            m_DebugEmoteAnimSelectCtrl.Close();
            m_DebugEmoteMainMenuCtrl.Open();
        }
    }

    /// <summary>
    /// Same toggle as OnCharaSelectOpenButton, for the effect menu.
    /// </summary>
    private void OnEffectSelectOpenButton()
    {
        if (!m_DebugEmoteEffectSelectCtrl.gameObject.activeSelf)
        {
            m_DebugEmoteEffectSelectCtrl.Open();
            m_DebugEmoteMainMenuCtrl.Close();
        }
        else
        {
            m_DebugEmoteEffectSelectCtrl.Close();
            m_DebugEmoteMainMenuCtrl.Open();
        }
    }

    /// <summary>
    /// "epsb" is tested first because it contains "psb". Replace removes every occurrence, so
    /// "c01_epsb" gives the ID "c01_". A name containing neither gives an empty ID.
    /// </summary>
    private void OnCharaSelectButton(string a_loadFileName)
    {
        m_FileName = a_loadFileName;
        if (m_FileName.Contains("epsb"))
        {
            m_FileID = m_FileName.Replace("epsb", string.Empty);
        }
        else if (m_FileName.Contains("psb"))
        {
            m_FileID = m_FileName.Replace("psb", string.Empty);
        }
        else
        {
            m_FileID = string.Empty;
        }
    }

    /// <summary>
    /// Ignores clicks after CloseRq and refuses to load when no character is picked. Otherwise the
    /// next Update starts the load.
    /// </summary>
    private void OnCharaLoadButton()
    {
        if(m_ClickLock)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_FileName))
        {
            m_BaseDebug.LogError("キャラが選択されていません");
            return;
        }
        ModeChange(MODE.EMOTE_LOAD_INIT);
    }

    /// <summary>
    /// These two handlers only record the choice; nothing plays until OnPlayAnimationButton is
    /// pressed.
    /// </summary>
    private void OnMainTimelineSelectButton(string a_mainLabel)
    {
        m_MainTimeLineLabel = a_mainLabel;
    }

    private void OnDiffTimelineSelectButton(string a_diffLabel)
    {
        m_DiffTimeLineLabel = a_diffLabel;
    }

    /// <summary>
    /// Plays the master entry at once and clears both stored labels, so a later press of the play
    /// button starts from empty labels rather than the last picked ones.
    /// </summary>
    private void OnAnimMastSelectButton(int a_animMastId)
    {
        m_MainTimeLineLabel = string.Empty;
        m_DiffTimeLineLabel = string.Empty;
        m_EmoteCtrl.PlayAnimationByCharAnimeMaster(m_FileID, a_animMastId, false);
    }

    private void OnPlayAnimationButton()
    {
        if(m_EmoteCtrl != null)
        {
            m_EmoteCtrl.PlayAnimation(m_MainTimeLineLabel, m_DiffTimeLineLabel, true);
        }
    }

    /// <summary>
    /// Needs a picked character and an effect master row for the pair of m_FileID and effect_no.
    /// The prefab is the AdventureUI effect at the same index, so effect_no also indexes
    /// m_CharEffects. Only one effect shows at a time, because the first effect base is emptied
    /// before each new effect is added.
    /// </summary>
    private void OnPlayEffectButton(int effect_no)
    {
        if (string.IsNullOrEmpty(m_FileName))
        {
            m_BaseDebug.LogError("キャラが選択されていません");
            return;
        }
        var vo = chara_effect_mast_Proxy.Get_chara_effect_mast_VO(m_FileID, effect_no);
        if (vo == null)
        {
            m_BaseDebug.LogError("エフェクトデータが見つかりません");
            return;
        }
        m_AdventureUI.m_CharEffectBases[0].DestroyChildren();
        if (null != m_AdventureUI.m_CharEffectBases[0])
        {
            GameObject obj = GameObject.Instantiate(m_AdventureUI.m_CharEffects[effect_no]) as GameObject;
            obj.transform.SetParent(m_AdventureUI.m_CharEffectBases[0].transform, false);
            //characterの向きから-1を算出
            float mulX = 1.0f;
            // A direction of 1 mirrors the effect on X, giving a local scale of (-1,1,1). Any
            // other value leaves the scale at (1,1,1).
            if (vo.direction == 1)
            {
                mulX = -1.0f;
            }
            obj.transform.SetLocalPosition(vo.effect_position[0], vo.effect_position[1], 0);
            // Effect 8 is rotated instead of mirrored, by -30 degrees per unit of direction about
            // Z. Direction 1 gives -30 degrees, and direction 0 gives no rotation.
            if (effect_no != 8)
            {
                obj.transform.SetLocalScale(mulX, 1, 1);
            }
            else
            {
                //キャラクターの向きによってZ軸で回転
                obj.transform.Rotate(0, 0, -30.0f * vo.direction);
            }
        }
    }

    /// <summary>
    /// Removes every effect under the first effect base, regardless of which button created it.
    /// </summary>
    private void OnClearEffectButton()
    {
        m_AdventureUI.m_CharEffectBases[0].DestroyChildren();
    }

    /// <summary>
    /// Flips whether the view takes touch input and shows the new state on the main menu.
    /// </summary>
    private void OnSetEnableEmoteInputButton()
    {
        if (m_CharacterViewInputCtrl.IsTouchable())
        {
            m_CharacterViewInputCtrl.Close();
        }
        else
        {
            m_CharacterViewInputCtrl.Open();
        }
        m_DebugEmoteMainMenuCtrl.SetInputEnableText(m_CharacterViewInputCtrl.IsTouchable());
    }

    /// <summary>
    /// Puts the render image back at the centre position and resets its local position and scale to
    /// the values set after loading.
    /// </summary>
    private void OnResetCharacterTransformButton()
    {
        if(m_EmoteImageCtrl != null)
        {
            m_EmoteImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);
            m_EmoteImageCtrl.gameObject.transform.SetLocalPosition(0, 0, 0);
            m_EmoteImageCtrl.gameObject.transform.SetLocalScale(1, 1, 1);
        }
    }

    //--------------------------------------------------------------------------
    ///<summary>
    ///UIを隠すボタンを押した
    ///</summary>
    //--------------------------------------------------------------------------
    public void OnClickErace()
    {
        // Each call flips m_EraceUI. The On button shows while the flag is false and the Off
        // button while it is true. The erase mode and the selection visibility receive the negated
        // flag.
        m_EraceUI = !m_EraceUI;
        m_AdventureUI.m_BtnCtrlErace_On.gameObject.SetActive(!m_EraceUI);
        m_AdventureUI.m_BtnCtrlErace_Off.gameObject.SetActive(m_EraceUI);
        m_AdventureUI.mfSetEraseMode(!m_EraceUI);
        m_AdventureUI.m_AdvSelectCtrl.mfSetVisible(!m_EraceUI);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// キャラクターをスケールする
    /// </summary>
    /// <param name="scale"></param>
    public void OnCharacterScale(float scale)
    {
        // Pinch values are multiplied by 5 and subtracted on x and y only. For example, a scale of
        // 0.02 applied to (1,1,1) gives (0.9,0.9,1), so a positive value shrinks the character.
        m_Scale.x -= scale * 5.0f;
        m_Scale.y -= scale * 5.0f;
        m_EmoteImageCtrl.gameObject.transform.SetLocalScale(m_Scale.x, m_Scale.y, m_Scale.z);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// キャラクターを移動する
    /// </summary>
    /// <param name="moveVec"></param>
    private void OnCharacterMove(Vector2 moveVec)
    {
        // Moves the image by a quarter of the drag vector in its local space; for example, (8,4)
        // becomes (2,1).
        m_EmoteImageCtrl.gameObject.transform.Translate(moveVec / 4.0f);
    }

    //--------------------------------------------------------------------------
    ///<summary>
    ///シーン終了
    ///</summary>
    //--------------------------------------------------------------------------
    private void OnCloseScene()
    {
        // Confirming turns multi-touch back off, returns to the title and enters CLOSE. The second
        // button slot is passed false with no label or callback, and the cancel button only closes
        // the dialog.
        SA.m_CommonDialogCtrl.OpenRq(1,
            "デバッグ終了確認",
            "デバッグシーンを終了してタイトルに戻ります",
            true,
            "終わる",
            () =>
            {
                OutGameUtility.EnabledMultiTouch(false);
                SA.m_SQManager.ReturnTitle();
                ModeChange(MODE.CLOSE);
            },
            false,
            string.Empty,
            null,
            true,
            "続ける",
            () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
            });
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// シーンスタート
    /// </summary>
    //--------------------------------------------------------------------------
    public void Run()
    {
        // Starts the sequence from START, which Update picks up on its next call.
        ModeChange(MODE.START);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 終了の確認
    /// </summary>
    /// <returns>isFinish</returns>
    //--------------------------------------------------------------------------
    public bool IsFinish()
    {
        // Returns true once either the close dialog or CloseRq has reached CLOSE.
        return m_Mode == MODE.CLOSE;
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// クローズリクエスト
    /// </summary>
    //--------------------------------------------------------------------------
    public void CloseRq()
    {
        // Locking clicks first makes OnCharaLoadButton ignore any later press.
        m_ClickLock = true;
        ModeChange(MODE.CLOSE);
    }
}
