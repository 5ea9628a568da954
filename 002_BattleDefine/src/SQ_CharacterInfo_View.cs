/*
 * Runs the character viewing screen as a state machine driven from outside. Each OnUpdate call
 * handles the current mode held in the shared m_CharacterInfo_Common: an INIT case does its setup
 * and writes the next mode, and a LOOP case returns until a fade, dialog, slide, rotation or
 * camera condition is met. Button and input callbacks are registered in UI_CREATE_INIT and
 * CHARACTER_VIEW_OPEN_INIT. They step the voice, animation and face counters and play emotes
 * directly, or they set clickLock and write a new mode for OnUpdate to continue. Separate mode
 * chains cover the burnish-cancel presentation, AR mode with camera permission checks that resume
 * through OnApplicationPause, and screenshots taken by a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Fields such as m_EmoteCtrl, m_EmoteRenderImageCtrl, m_CharacterInfo_Common, m_HeaderCtrl and
/// m_BaseDebug are not declared here and come from the base class.
/// </summary>
public class SQ_CharacterInfo_View : SQ_CharacterInfo_Base
{
    /// <summary>
    /// Reset is the first member, so it has value 0 and a default-initialised FaceStatus is Reset.
    /// </summary>
    public enum FaceStatus
    {
        Reset,
        Normal,
        Smile,
        Angry,
        Sad,
        Shy,
    }

    /// <summary>
    /// A tap in the burnish-cancel flow reads this flag. When it is true, the tap opens the
    /// tutorial instead of closing the flow. TUTORIAL_BURNISH_CANCEL_LOOP clears it, so the
    /// tutorial appears at most once per time it is set.
    /// </summary>
    public bool IsProgresBurnishCancelTutorial
    {
        get { return m_IsProgresBurnishCancelTutorial; }
        set { m_IsProgresBurnishCancelTutorial = value; }
    }

    [SerializeField]
    private CharacterViewInputCtrl m_CharacterViewInputCtrl;
    [SerializeField]
    private GameObject m_TapScreenUIObject;
    [SerializeField]
    private RectTransform m_MessageRect;
    /// <summary>
    /// Set once in UI_CREATE_INIT by finding the viewed character's voice whose voice_id equals
    /// OutGameConst.commonBadmoodVoiceKey. It stays null when no voice matches.
    /// </summary>
    private chara_voice_mast_VO m_BurnishCancelVoiceMast;
    private bool m_IsProgresBurnishCancelTutorial;

    [SerializeField]
    private CharacterViewUICtrl m_CharacterViewUICtrl;

    [SerializeField]
    private ButtonCtrl m_WindowRotateButtonCtrl;

    [SerializeField]
    private ButtonCtrl m_PlayVoiceButtonCtrl;
    /// <summary>
    /// Filled by CreatePlayVoiceList in the order of OutGameConst.characterViewVoiceList. It holds
    /// only the voices that exist for the character and whose trust level has been reached.
    /// </summary>
    private List<chara_voice_mast_VO> m_CharacterViewPlayVoiceList = new List<chara_voice_mast_VO>();
    /// <summary>
    /// Index into m_CharacterViewPlayVoiceList. CharaViewReset sets it to 0 before any button can
    /// use it, and the button title shows it plus one.
    /// </summary>
    private int m_PlayVoiceCount = 1;
    /// <summary>
    /// False means no voice has been played since the last reset, so the next voice-button press
    /// starts at index 0 instead of advancing.
    /// </summary>
    private bool m_isPlayVoice;

    [SerializeField]
    private ButtonCtrl m_AnimationButtonCtrl;
    // Animationの数を定数で持っておく(この方法はとてもアンチパターンです)
    private int m_AnimationCount;
    /// <summary>
    /// m_AnimationCount cycles through 0 to ANIMATION_MAX inclusive, which is 23 states. State 0
    /// means the animation that belongs to the current voice line.
    /// </summary>
    private const int ANIMATION_MAX = 22;

    [SerializeField]
    private ButtonCtrl m_FaceButtonCtrl;
    /// <summary>
    /// Emote entries for the viewed character, reloaded each time the view opens. Index 0 is
    /// treated as the default face.
    /// </summary>
    private List<chara_emote_mast_VO> m_chara_emote_mast_VOs = new List<chara_emote_mast_VO>();
    /// <summary>
    /// m_EmoteTypeNow and m_EmoteTypeCount hold the emote type of the selected face and its running
    /// number within consecutive entries of that type. They only feed the face button's image and
    /// title.
    /// </summary>
    private int m_EmoteTypeNow;
    private int m_EmoteTypeCount;
    /// <summary>
    /// Index into m_chara_emote_mast_VOs. The getters below check this index against the list
    /// bounds before they read the list.
    /// </summary>
    private int m_FaceCount;

    [SerializeField]
    private ButtonCtrl m_PlayButtonCtrl;
    [SerializeField]
    private RectTransform m_PlayButtonRect;
    /// <summary>
    /// True from a play-button press until CoPlay sees playback end or the show button stops it.
    /// While it is true the UI is hidden and the show button is visible.
    /// </summary>
    public bool m_IsPressedPlayButton { get; set; }
    /// <summary>
    /// Kept so that OnShowButton can stop the running CoPlay coroutine.
    /// </summary>
    private IEnumerator m_CoPlay;

    /// <summary>システムボタン</summary>
    [SerializeField]
    private ButtonCtrl m_SystemButton;
    /// <summary>
    /// Toggled by OnSystemButton. The play, animation, voice and face buttons are made interactive
    /// with the inverse value, so they respond only while this is false.
    /// </summary>
    public bool m_IsClickSystemButton = true;

    [SerializeField]
    private ButtonCtrl m_HiddenButtonCtrl;

    [SerializeField]
    private ButtonCtrl m_ShowButtonCtrl;

    /// <summary> 横向き、縦向き時のRectTransform </summary>
    [SerializeField]
    private RectTransform m_CharacterViewHorizontalRectTransfrom;
    [SerializeField]
    private RectTransform m_CharacterViewVerticalRectTransform;
    /// <summary>
    /// Logical orientation of the view, written only by this class's own code and the setter.
    /// AutoRotation stands for horizontal, Portrait for vertical rotated from the left, and
    /// PortraitUpsideDown for vertical rotated from the right. It picks the message position and is
    /// passed to the UI controller's rotate check.
    /// </summary>
    private ScreenOrientation m_ScreenOrientation = ScreenOrientation.AutoRotation;
    private CharaViewWindowDirection m_CharaViewWindowDirection = CharaViewWindowDirection.Horizontal;

    [SerializeField]
    private RectTransform m_CharacterInfoBGArae;
    [SerializeField]
    private CharacterInfoARBGCtrl m_CharacterInfoARBGCtrl;
    /// <summary>
    /// Changed only by SetARMode. OnARButton reads it to decide between turning AR off and starting
    /// the camera boot chain.
    /// </summary>
    private bool m_IsARMode = false;

    private const float IPHONEX_VERTICAL_MESSAGE_POSITION_X = -250.0f;
    /// <summary>
    /// Multiplies the y part of the normalised drag direction before it is applied as outer force.
    /// For a drag of (3, 4), the direction (0.6, 0.8) becomes (-0.6, 1.2) after the x flip and this
    /// factor.
    /// </summary>
    private const float m_OuterforceCorrectionY = 1.5f;

    /// <summary>
    /// Invoked once in CHARA_BURNISH_CANCEL_MESSAGE_INIT with the burnish-cancel voice and false.
    /// It may be left null, and then it is skipped.
    /// </summary>
    private Action<chara_voice_mast_VO, bool> m_BurnishCancelAction;

    public CharaViewWindowDirection GetCharaViewWindowDirection()
    {
        return m_CharaViewWindowDirection;
    }

    public ScreenOrientation ScreenOrientation
    {
        get { return m_ScreenOrientation; }
        set { m_ScreenOrientation = value; }
    }

    public void SetBurnishCancelAction(Action<chara_voice_mast_VO, bool> action)
    {
        m_BurnishCancelAction = action;
    }

    public bool IsClickSystemButton
    {
        get { return m_IsClickSystemButton; }
    }

    /// <summary>ビューのインプット管理</summary>
    public CharacterViewInputCtrl characterViewInputCtrl
    {
        get { return m_CharacterViewInputCtrl; }
        set { m_CharacterViewInputCtrl = value; }
    }

    /// <summary>
    /// Returns the face to show while a line is spoken. An out-of-range m_FaceCount is logged and
    /// falls back to emote entry 0. At index 0 the face comes from the animation master entry keyed
    /// by the current voice's emote_id, so the default face follows whichever line is selected. Any
    /// other index returns that emote entry's face_name; for example, m_FaceCount 2 returns entry
    /// 2's face.
    /// </summary>
    public string GetCharaViewFaceName()
    {
        if (m_FaceCount > m_chara_emote_mast_VOs.Count - 1 || m_FaceCount < 0)
        {
            m_BaseDebug.LogFormat("m_FaceCountの値がおかしいです。 m_FaceCount = {0}", m_FaceCount);
            return m_chara_emote_mast_VOs[0].face_name;
        }
        if (m_FaceCount == 0)
        {
            return chara_anime_mast_Proxy.Get_chara_anim_mast_VO(
                SVO.on_view_chara.voice_key_id,
                (int)m_CharacterViewPlayVoiceList[m_PlayVoiceCount].emote_id).face_name;
        }
        return m_chara_emote_mast_VOs[m_FaceCount].face_name;
    }

    /// <summary>
    /// Same bounds rule as GetCharaViewFaceName but without the voice-dependent case. At index 0 it
    /// returns emote entry 0's face_name, which is used as the face to return to after an animation
    /// or line ends.
    /// </summary>
    public string GetCharaViewReturnFaceName()
    {
        if (m_FaceCount > m_chara_emote_mast_VOs.Count - 1 || m_FaceCount < 0)
        {
            m_BaseDebug.LogFormat("m_FaceCountの値がおかしいです。 m_FaceCount = {0}", m_FaceCount);
            return m_chara_emote_mast_VOs[0].face_name;
        }
        return m_chara_emote_mast_VOs[m_FaceCount].face_name;
    }

    /// <summary>
    /// 再生中の表情アニメーション名を取得
    /// </summary>
    private string GetCharaViewFaceAnimation()
    {
        if (m_FaceCount > m_chara_emote_mast_VOs.Count - 1 || m_FaceCount < 0)
        {
            m_BaseDebug.LogFormat("m_FaceCountの値がおかしいです。 m_FaceCount = {0}", m_FaceCount);
            return null;
        }

        if (m_FaceCount == 0)
        {
            return null;
        }
        return m_chara_emote_mast_VOs[m_FaceCount].sub_face_name;
    }

    /// <summary>
    /// 生成した全部のゲームオブジェクトとコントローラーを消す
    /// </summary>
    public override void AllDestroyGameObjectAndCtrl()
    {
        // 入力管理
        if (characterViewInputCtrl != null)
        {
            GameObject.Destroy( characterViewInputCtrl.gameObject );
            characterViewInputCtrl = null;
        }
        // UIオブジェクト
        if (m_TapScreenUIObject != null)
        {
            GameObject.Destroy( m_TapScreenUIObject );
            m_TapScreenUIObject = null;
        }
    }

    /// <summary>
    /// 生成した全部のゲームオブジェクトとコントローラーがnullじゃないかチェックをします。
    /// </summary>
    /// <returns>ture:正常.nullがあったとき.</returns>
    public override bool IsNullCheckController()
    {
        // Only the input controller is checked: true when it exists, false once
        // AllDestroyGameObjectAndCtrl has removed it.
        if (m_CharacterViewInputCtrl != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called repeatedly with the current mode. A LOOP case that returns or breaks without writing
    /// a mode is simply run again on the next call, so waiting costs nothing beyond the check.
    /// </summary>
    public override void OnUpdate( CharacterInfo_Common.MODE mode )
    {
        switch (mode)
        {
            case CharacterInfo_Common.MODE.UI_CREATE_INIT :
                // Button callbacks are bound only here, so this mode must run before the view is
                // opened. The input controller is initialised again on every view open.
                m_CharacterViewInputCtrl.Init(null);
                m_BurnishCancelVoiceMast = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.commonBadmoodVoiceKey);
                m_PlayVoiceButtonCtrl.SetOnPointerClickCallback(OnPlayVoiceButton);
                m_AnimationButtonCtrl.SetOnPointerClickCallback(OnAnimationButton);
                m_FaceButtonCtrl.SetOnPointerClickCallback(OnFaceButton);
                m_PlayButtonCtrl.SetOnPointerClickCallback(OnPlayButton);
                m_HiddenButtonCtrl.SetOnPointerClickCallback(OnHiddenButton);
                m_ShowButtonCtrl.SetOnPointerClickCallback(OnShowButton);
                // Both start hidden. The UI controller is shown only when the view opens, and the
                // show button only when the UI has been hidden.
                m_ShowButtonCtrl.gameObject.SetActive(false);
                m_CharacterViewUICtrl.gameObject.SetActive(false);
                m_WindowRotateButtonCtrl.SetOnPointerClickCallback(OnWindowRotateButton);
                m_SystemButton.SetOnPointerClickCallback(OnSystemButton);
                //AR系
                m_CharacterViewUICtrl.GetViewARButtonCtrl.SetARButtonCallback(OnARButton);
                m_CharacterViewUICtrl.ShutterButtonCtrl.SetCallback(OnShutterButton);
                m_CharacterViewUICtrl.DeviceCameraSwitchButtonCtrl.SetCallback(OnFrontBackDeviceCameraButton);
                m_CharacterViewUICtrl.UIPositionFlipButtonCtrl.SetCallback(OnUIPositionFlipButton);
                //AR系終わり
                m_IsClickSystemButton = true;
                m_IsPressedPlayButton = false;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_OPEN_INIT :
                // Input callbacks are bound on every open and cleared in
                // CHARACTER_VIEW_CLOSE_INIT, so drag, scale and tap reach the character only while
                // the view is open. A double click recentres it in horizontal layout.
                m_CharacterViewInputCtrl.SetClickCallback(OnCharacterInputClick);
                m_CharacterViewInputCtrl.SetDoubleClickCallback(m_EmoteRenderImageCtrl.TweenCenterPosition);
                m_CharacterViewInputCtrl.SetPointerUpCallback(OnPointerUp);
                m_CharacterViewInputCtrl.SetMoveCallback(OnCharacterMove);
                m_CharacterViewInputCtrl.SetScaleCallback(OnScaling);
                m_CharacterViewInputCtrl.Init(null);
                m_CharacterViewUICtrl.gameObject.SetActive(true);
                m_HeaderCtrl.SetActiveCommonObject(false);
                m_HeaderCtrl.SetActiveBgObject(false);
                m_EmoteRenderImageCtrl.TweenCenterPosition();
                SA.m_CommonCanvasCtrl.Fade2DOut();
                // Must run before CreatePlayVoiceList and CharacterViewUIInit. CharaViewReset
                // reads element 0 of this list and uses the voice list's count for the button
                // title.
                m_chara_emote_mast_VOs = chara_emote_mast_Proxy.Get_chara_emote_mast_VOs_From_chara_id(SVO.on_view_chara.voice_key_id);
                if (m_chara_emote_mast_VOs.Count == 0)
                {
                    m_BaseDebug.LogErrorFormat("chara_emote_mastの取得に失敗しました chara_id = {0}", SVO.on_view_chara.voice_key_id);
                }
                CreatePlayVoiceList();
                m_CharacterViewUICtrl.Init();
                CharacterViewUIInit();

                // キャラView画面の描画順序にSubMenuがあるが、常に手前に表示させる
                m_CharacterViewUICtrl.SubMenuCtrl.SetBlocksRaycasts(false);
                
                // The mode moves on within this call, and the next call waits for the fade started
                // above.
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_OPEN_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_OPEN_LOOP :
                // Input is opened only after the fade-out finishes, so the character cannot be
                // touched during the transition.
                if (SA.m_CommonCanvasCtrl.IsFade())
                {
                    return;
                }
                m_CharacterViewInputCtrl.Open();
                m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW;
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_CLOSE_INIT :
                // Undoes the open step in reverse: input closed, callbacks cleared, tween and
                // animation reset, voices stopped, message close requested, fade-in started and
                // multi-touch turned off.
                m_CharacterViewInputCtrl.Close();
                m_CharacterViewInputCtrl.SetClickCallback(null);
                m_CharacterViewInputCtrl.SetDoubleClickCallback(null);
                m_CharacterViewInputCtrl.SetPointerUpCallback(null);
                m_CharacterViewInputCtrl.SetMoveCallback(null);
                m_CharacterViewInputCtrl.SetScaleCallback(null);
                // Restores the hidden button's title text to the ADV_UI_ERASE_OFF entry from the
                // text master.
                m_HiddenButtonCtrl.SetTitle( text_mast_Proxy.Get_string( "ADV_UI_ERASE_OFF" ) );
                m_EmoteRenderImageCtrl.ResetTween();
                m_EmoteCtrl.PlayDefaultAnimation();
                SA.m_SoundManagerCtrl.StopAllVoice();
                m_CharacterViewMessageCtrl.CloseRq();
                SA.m_CommonCanvasCtrl.Fade2DIn();
                OutGameUtility.EnabledMultiTouch(false);
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_CLOSE_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_CLOSE_LOOP :
                // Both the message close and the fade must be complete before the header returns,
                // so neither shows over the other.
                if (!m_CharacterViewMessageCtrl.IsClose())
                {
                    return; 
                }
                if (SA.m_CommonCanvasCtrl.IsFade())
                {
                    return;
                }
                m_HeaderCtrl.SetActiveCommonObject(true);
                m_HeaderCtrl.SetActiveBgObject(true);
                // Puts the character back at the left position with default scale and no rotation,
                // and unrotates the message. The view UI is re-initialised so the next open starts
                // from reset counters and horizontal layout. AR is turned off and its background
                // unloaded.
                m_EmoteCtrl.SetOuterForce(Vector2.zero);
                m_EmoteCtrl.PlayDefaultAnimation();
                m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);
                m_EmoteRenderImageCtrl.SetScale(m_EmoteRenderImageCtrl.m_DefaultScale);
                m_EmoteRenderImageCtrl.ResetRotate();
                m_MessageRect.localRotation = Quaternion.Euler(Vector3.zero);
                m_CharacterViewUICtrl.gameObject.SetActive(false);
                CharacterViewUIInit();
                m_CharacterViewUICtrl.Init();
                SetARMode(false);
                m_CharacterInfoARBGCtrl.UnloadBackground();
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT;
                break;
            // Entered from OnWindowRotateButton, which set clickLock. The lock is released only
            // once the UI controller reports the rotation has finished.
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_ROTATE_LOOP:
                if (!m_CharacterViewUICtrl.IsRotate(m_ScreenOrientation))
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                    m_CharacterInfo_Common.clickLock = false;
                }
                break;
            case CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_INIT:
                // Already permitted leads straight to the camera boot. Otherwise a request is
                // made: a true result waits in CAMERA_PERMISSION_CHECK_LOOP for the app to resume,
                // and a false result opens the explanation dialog.
                if (!DeviceCameraUtil.IsCameraPermitted())
                {
                    if (DeviceCameraUtil.RequestCameraPermission())
                    {
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_LOOP;
                    }
                    else
                    {
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CAMERA_PERMISSION_DIALOG_OPEN_INIT;
                    }
                }
                else
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_AR_CAMERA_BOOT_INIT;
                }
                break;
            case CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_LOOP:
                //状態が切り替わってしまうとOnApplicationPauseが呼ばれないまま終わってしまうようなのでケツを固定しておく。
                break;
            case CharacterInfo_Common.MODE.CAMERA_PERMISSION_DIALOG_OPEN_INIT:
                // The OK handler ignores taps while clickLock is set. It then sets the lock itself
                // and moves to COMMON_DIALOG_CLOSE_INIT. The mode below waits for the dialog to
                // finish opening.
                SA.m_CommonDialogCtrl.OpenRq(
                    CommonDialogCtrl.TYPE_SMALL,
                    null,
                    text_mast_Proxy.Get_string("CAMERA_PERMISSION_DESC_MESSAGE"),
                    false,
                    null,
                    null,
                    true,
                    text_mast_Proxy.Get_string("TEXT_OK"),
                    () =>
                    {
                        if (m_CharacterInfo_Common.clickLock) return;

                        m_CharacterInfo_Common.clickLock = true;
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_CLOSE_INIT;
                    });
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_OPEN_LOOP;
                break;
            // The camera roll check goes directly to the screenshot chain without asking for
            // permission. So does the camera roll dialog case below.
            case CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_CHECK_INIT:
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_HIDE_UI;
                break;
            case CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_CHECK_LOOP:
                //状態が切り替わってしまうとOnApplicationPauseが呼ばれないまま終わってしまうようなのでケツを固定しておく。
                break;
            case CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_DIALOG_OPEN_INIT:
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_HIDE_UI;
                break;
            case CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_DIALOG_OPEN_LOOP:
                // Once the dialog is open, input waiting resumes. The dialog's own OK callback
                // later leads to the close modes.
                if (!SA.m_CommonDialogCtrl.IsOpen()) { return; }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                break;
            case CharacterInfo_Common.MODE.NO_CAMERA_AVAILABLE_DIALOG_OPEN_INIT:
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                    null,
                    text_mast_Proxy.Get_string("NO_CAMERA_AVAILABLE_DIALOG_MESSAGE"),
                    false,
                    null,
                    null,
                    true,
                    text_mast_Proxy.Get_string("TEXT_OK"),
                    () =>
                    {
                        if (m_CharacterInfo_Common.clickLock) return;

                        m_CharacterInfo_Common.clickLock = true;
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_CLOSE_INIT;
                    });
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_OPEN_LOOP;
                break;
            case CharacterInfo_Common.MODE.COMMON_DIALOG_OPEN_LOOP:
                // Shared by every dialog opened in this class. Each dialog's OK callback later
                // writes COMMON_DIALOG_CLOSE_INIT.
                if (!SA.m_CommonDialogCtrl.IsOpen()) { return; }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                break;
            case CharacterInfo_Common.MODE.COMMON_DIALOG_CLOSE_INIT:
                // Requests the close, then the loop below waits for IsClose before input waiting
                // resumes.
                SA.m_CommonDialogCtrl.CloseRq();
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_CLOSE_LOOP;
                break;
            case CharacterInfo_Common.MODE.COMMON_DIALOG_CLOSE_LOOP:
                if (!SA.m_CommonDialogCtrl.IsClose()) { return; }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_AR_CAMERA_BOOT_INIT:
                // The AR background is loaded only when it is not already loaded, and the device
                // camera is started every time.
                if(!m_CharacterInfoARBGCtrl.IsCompleteLoad)
                {
                    m_CharacterInfoARBGCtrl.LoadBackground();
                }
                m_CharacterInfoARBGCtrl.PlayDeviceCamera();
                
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_AR_CAMERA_BOOT_WAIT;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_AR_CAMERA_BOOT_WAIT :
                // Polls until the camera is actually delivering. Only then is AR mode switched on,
                // so the AR background is never shown without a running camera.
                if(m_CharacterInfoARBGCtrl.IsPlayingDeviceCamera())
                {
                    SetARMode(true);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                }
            break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_HIDE_UI:
                // The view UI and the input effect are hidden one OnUpdate call before the
                // screenshot coroutine starts, so they are not in the captured frame.
                m_CharacterViewUICtrl.gameObject.SetActive(false);
                SA.m_InputEffectCtrl.gameObject.SetActive(false);
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_INIT;
            break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_INIT :
                // The coroutine itself writes CHARACTER_VIEW_SCREENSHOT_SHOW_UI when it finishes,
                // so the loop case below does nothing.
                StartCoroutine(ScreenshotAtEndOfFrame());
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_LOOP;
            break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_LOOP :
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_SHOW_UI:
                // The UI is restored first. A non-empty DeviceCameraUtil.m_ErrorLog means the
                // capture reported an error, which leads to the error dialog.
                m_CharacterViewUICtrl.gameObject.SetActive(true);
                SA.m_InputEffectCtrl.gameObject.SetActive(true);

                if (!DeviceCameraUtil.m_ErrorLog.IsNullOrNullStringOrEmpty())
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_ERROR_DIALOG_OPEN_INIT;
                }
                else
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                }
            break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_ERROR_DIALOG_OPEN_INIT:
                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
                    null,
                    text_mast_Proxy.Get_string("SCREENSHOT_ERROR_DESC_MESSAGE"),
                    false,
                    null,
                    null,
                    true,
                    text_mast_Proxy.Get_string("TEXT_OK"),
                    () =>
                    {
                        if (m_CharacterInfo_Common.clickLock) return;

                        m_CharacterInfo_Common.clickLock = true;
                        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_CLOSE_INIT;
                    });
                // The log is cleared after it is written, so a later successful screenshot does
                // not show the same error again.
                m_BaseDebug.LogWarning(string.Format("スクショ処理が失敗しました。ログ：{0}", DeviceCameraUtil.m_ErrorLog));
                DeviceCameraUtil.m_ErrorLog = string.Empty;
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.COMMON_DIALOG_OPEN_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_UI_SLIDE_OUT_LOOP:
                // Waits for the slide-out to finish, then slides the UI back in for the current
                // window direction and waits for that slide as well before input resumes.
                if (m_CharacterViewUICtrl.IsSlideMoving())
                {
                    break;
                }
                m_CharacterViewUICtrl.StartSlideIn(m_CharaViewWindowDirection);
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_UI_SLIDE_IN_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARACTER_VIEW_UI_SLIDE_IN_LOOP:
                if (m_CharacterViewUICtrl.IsSlideMoving())
                {
                    break;
                }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                break;
            //錬成解除キャラビュー
            case CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_OPEN_INIT:
                // Taps are routed to OnBurnishCancelClick instead of the normal view handlers. The
                // whole header is hidden, and the character is centred at default scale.
                m_CharacterViewInputCtrl.SetClickCallback(OnBurnishCancelClick);
                m_HeaderCtrl.gameObject.SetActive(false);
                m_EmoteRenderImageCtrl.ResetTween();
                m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);
                m_EmoteRenderImageCtrl.SetScale(m_EmoteRenderImageCtrl.m_DefaultScale);
                SA.m_CommonCanvasCtrl.Fade2DOut();
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_OPEN_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_OPEN_LOOP:
                if (SA.m_CommonCanvasCtrl.IsFade())
                {
                    break;
                }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_MESSAGE_INIT;
                break;
            case CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_MESSAGE_INIT:
                m_CharacterViewInputCtrl.Open();
                // Plays the emote whose id is the burnish-cancel voice's emote_id, then notifies
                // the registered action with that voice.
                m_EmoteCtrl.PlayAnimationByCharAnimeMaster(SVO.on_view_chara.voice_key_id, (int)m_BurnishCancelVoiceMast.emote_id, true);
                if (m_BurnishCancelAction != null)
                {
                    m_BurnishCancelAction(m_BurnishCancelVoiceMast, false);
                }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_MESSAGE_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_MESSAGE_LOOP:
                // Waits until the tap prompt is inactive and no voice is playing. The mode is
                // written before the delayed call starts, so OpenTapScreenUI finds
                // CHARA_BURNISH_CANCEL_INPUT_WAIT unless a tap changed the mode during the delay.
                if(!m_TapScreenUIObject.activeSelf && !SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_INPUT_WAIT;
                    StartCoroutine(OutGameUtility.CoWaitTime(OutGameConst.burnishCancelMessageCloseDelayTime, OpenTapScreenUI));
                }
                break;
            case CharacterInfo_Common.MODE.TUTORIAL_BURNISH_CANCEL_INIT:
                // Opens the tutorial guide window with the TUTORIAL_CHARA_WORD_BURNISH_CANCEL text
                // at the burnish tutorial position.
                SA.m_TutorialManager.TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara.C01000, text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_BURNISH_CANCEL"),
                            TutorialManager.CHARA_BURNISH_TUTORIAL_GUID_WINDOW_POSITION);
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TUTORIAL_BURNISH_CANCEL_LOOP;
                break;
            case CharacterInfo_Common.MODE.TUTORIAL_BURNISH_CANCEL_LOOP:
                // Clearing the flag means the next tap in CHARA_BURNISH_CANCEL_INPUT_WAIT closes
                // the flow instead of reopening the tutorial.
                m_IsProgresBurnishCancelTutorial = false;
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_INPUT_WAIT;
                StartCoroutine(OutGameUtility.CoWaitTime(OutGameConst.burnishCancelMessageCloseDelayTime, OpenTapScreenUI));
                break;
            case CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_CLOSE_INIT:
                // Closes input and the message, hides the tap prompt, starts the fade-in and
                // closes any tutorial window.
                m_CharacterViewInputCtrl.Close();
                m_CharacterViewInputCtrl.SetClickCallback(null);
                m_CharacterViewMessageCtrl.CloseRq();
                m_TapScreenUIObject.gameObject.SetActive(false);
                SA.m_CommonCanvasCtrl.Fade2DIn();

                //チュートリアルウィンドウ非アクティブ
                if (SA.m_TutorialManager != null)
                {
                    SA.m_TutorialManager.GuideWindow.Close();
                }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_CLOSE_LOOP;
                break;
            case CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_CLOSE_LOOP:
                // Waits for both the message close and the fade before restoring the header and
                // moving the character back to the left at default scale.
                if (!m_CharacterViewMessageCtrl.IsClose())
                {
                    break;
                }
                if (SA.m_CommonCanvasCtrl.IsFade())
                {
                    break;
                }
                m_HeaderCtrl.gameObject.SetActive(true);
                m_EmoteCtrl.SetOuterForce(Vector2.zero);
                m_EmoteCtrl.PlayDefaultAnimation();
                m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);
                m_EmoteRenderImageCtrl.SetScale(m_EmoteRenderImageCtrl.m_DefaultScale);
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT;
                break;
        }
    }

    /// <summary>
    /// Only the AR background controller needs initialising when the character info loads.
    /// </summary>
    public override void CharacterInfoLoadInit()
    {
        m_CharacterInfoARBGCtrl.Init();
    }

    #region キャラクタービューのクリックコールバック

    public void OnCharacterInputClick( PointerEventData e )
    {
        m_EmoteRenderImageCtrl.OnPointerClick(e);
    }

    public void OnPointerUp(PointerEventData e)
    {
        // Clearing the outer force on release stops the character from being pushed by the last
        // drag direction.
        m_EmoteRenderImageCtrl.OnPointerUp(e);
        m_EmoteCtrl.SetOuterForce(Vector2.zero);
    }

    /// <summary>
    /// Drags are ignored while a message is open. The render image moves by the raw vector, while
    /// the emote only gets the normalised direction with x negated and y scaled by
    /// m_OuterforceCorrectionY, so drag speed does not change the force.
    /// </summary>
    private void OnCharacterMove(Vector2 moveVec)
    {
        if (m_CharacterViewMessageCtrl.IsOpen())
        {
            return;
        }
        m_EmoteRenderImageCtrl.Move(moveVec);
        moveVec = moveVec.normalized;
        moveVec.x *= -1;
        //モバイルだとy軸のみ、アウターフォース掛かりが極端に弱い。無理やり数値を補正。
        moveVec.y *= m_OuterforceCorrectionY;
        m_EmoteCtrl.SetOuterForce(moveVec);
    }

    private void OnScaling(float scale)
    {
        m_EmoteRenderImageCtrl.Scaling(scale);
    }

    /// <summary>
    /// Runs after a delay. Acting only in CHARA_BURNISH_CANCEL_INPUT_WAIT keeps the prompt from
    /// appearing if a tap already moved the flow on during the wait.
    /// </summary>
    private void OpenTapScreenUI()
    {
        if(CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_INPUT_WAIT == m_CharacterInfo_Common.mode)
        {
            m_CharacterViewMessageCtrl.CloseRq();
            m_TapScreenUIObject.SetActive(true);
        }
    }

    /// <summary>
    /// Taps during the open or fade modes are ignored. Without a pending tutorial, a tap closes the
    /// guide window and the flow. With the tutorial flag set, it closes the message and shows the
    /// tutorial first.
    /// </summary>
    public void OnBurnishCancelClick(PointerEventData e)
    {
        if (m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_MESSAGE_LOOP || m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_INPUT_WAIT)
        {
            if (!m_IsProgresBurnishCancelTutorial)
            {
                //チュートリアルウィンドウ非アクティブ
                if (SA.m_TutorialManager != null)
                {
                    SA.m_TutorialManager.GuideWindow.Close();
                }
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_CLOSE_INIT;
            }
            else
            {
                m_CharacterViewMessageCtrl.CloseRq();
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TUTORIAL_BURNISH_CANCEL_INIT;
            }
        }
    }
    #endregion

    #region キャラクタービューのUI押下コールバック
    /// <summary>
    /// /キャラクタービューUIの初期セット
    /// </summary>
    private void CharacterViewUIInit()
    {
        CharaViewReset();
        m_SystemButton.SetInteractive(true);
        m_IsClickSystemButton = true;
        m_IsPressedPlayButton = false;
        m_CharacterViewUICtrl.DeviceCameraSwitchButtonCtrl.SetActive(false);
        m_CharaViewWindowDirection = CharaViewWindowDirection.Horizontal;
        m_ScreenOrientation = ScreenOrientation.AutoRotation;
        m_EmoteRenderImageCtrl.windowDirection = (EmoteRenderImageCtrl.WindowDirection)m_CharaViewWindowDirection;
    }

    /// <summary>
    /// キャラクタービューをリセット
    /// </summary>
    private void CharaViewReset()
    {
        m_PlayVoiceCount = 0;
        m_isPlayVoice = false;
        // With the index at 0 the title shows the first of the list count; for example, 1 of 4.
        m_CharacterViewUICtrl.SetPlayVoiceButtonTitle(m_PlayVoiceCount + 1, m_CharacterViewPlayVoiceList.Count);
        m_AnimationCount = 0;
        m_CharacterViewUICtrl.ShowAnimationDefaultImage();
        m_FaceCount = 0;
        m_CharacterViewUICtrl.ShowFaceDefaultImage();
        m_EmoteTypeNow = (int)m_chara_emote_mast_VOs[m_FaceCount].emote_type;
        m_EmoteTypeCount = 0;
    }

    /// <summary>
    /// キャラクタービューの台詞リストを生成
    /// </summary>
    private void CreatePlayVoiceList()
    {
        m_CharacterViewPlayVoiceList.Clear();
        for (int i = 0; i < OutGameConst.characterViewVoiceList.Length; i++)
        {
            chara_voice_mast_VO companionVoiceMastVo = SVO.on_view_chara.m_chara_voice_mast_VOs.Find(x => x.voice_id == OutGameConst.characterViewVoiceList[i]);

            // 指定IDがキャラクタの台詞に存在しない
            if (companionVoiceMastVo == null)
            {
                m_BaseDebug.LogErrorFormat("chara_id = {0}のvoice_id = {1}が存在しません", 
                    SVO.on_view_chara.voice_key_id, OutGameConst.characterViewVoiceList[i]);
            }
            // 指定IDは仲好し度に達している
            else if (SVO.on_view_chara.trust_level >= companionVoiceMastVo.trust_level)
            {
                //ルビパースタグを取り除く。<Ruby="よみ">kanji</Ruby> → kanji
                Regex regRuby = new Regex("<RUBY:(?<rubi>.*?)>(?<name>.*?)</RUBY>");
                // The matches are taken from the original text. Each Replace call with count 1
                // rewrites the first remaining tag, which is the k-th original match, because
                // every earlier tag is already gone. For example, "<RUBY:a>b</RUBY>" becomes "b".
                // The result is written back into the voice master object itself.
                MatchCollection rubyMatches = regRuby.Matches(companionVoiceMastVo.message);
                for (int k = 0; k < rubyMatches.Count; k++)
                {
                    Match rubyMatch = rubyMatches[k];
                    companionVoiceMastVo.message = regRuby.Replace(companionVoiceMastVo.message, rubyMatch.Groups["name"].Value, 1);
                }

                // 台詞リストに追加
                m_CharacterViewPlayVoiceList.Add(companionVoiceMastVo);
            }
        }
    }

    /// <summary>
    /// 台詞ボタン
    /// </summary>
    private void OnPlayVoiceButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;
        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.burnishPressedSE, 1);

        // 演技中はボタンを無効にする
        if (m_CharacterViewMessageCtrl.m_IsShield || m_EmoteVoiceSynchronicity.m_IsPlaying)
        {
            m_EmoteCtrl.StopTalkAnimation();
            SA.m_SoundManagerCtrl.StopAllVoice();
            return;
        }

        // 初期値もしくは最後まで再生した状態で押下した場合(最初に戻る)
        if (m_PlayVoiceCount + 1 >= m_CharacterViewPlayVoiceList.Count || !m_isPlayVoice)
        {
            m_PlayVoiceCount = 0;
            m_isPlayVoice = true;
        }
        // それ以外(次に送る)
        else
        {
            m_PlayVoiceCount++;
        }

        ShowMessage(m_CharacterViewPlayVoiceList[m_PlayVoiceCount].message);

        // Animation 0 plays the line's own animation chain with any face animation prepended. A
        // chosen animation number plays only the face animation, or passes null when there is
        // none.
        List<string> animationList = null;
        string faceAnimation = GetCharaViewFaceAnimation();
        // アニメーションが初期値の場合は台詞用アニメーションを繋げ、それ以外は表情アニメーションのみ再生する
        if (m_AnimationCount == 0)
        {
            animationList = GetConnectAnimation();
        }
        else if (!faceAnimation.IsNullOrNullStringOrEmpty())
        {
            animationList = new List<string>();
            animationList.Add(faceAnimation);
        }
        m_EmoteVoiceSynchronicity.Play(
            SVO.on_view_chara.voice_key_id,
            m_EmoteCtrl,
            m_CharacterViewPlayVoiceList[m_PlayVoiceCount].voice_id,
            GetCharaViewFaceName(),
            animationList,
            GetCharaViewReturnFaceName(),
            faceAnimation,
            m_EmoteVoiceParameter,
            true);

        // Refreshes the counter title after the index change, so it matches the line now playing.
        m_CharacterViewUICtrl.SetPlayVoiceButtonTitle(m_PlayVoiceCount + 1, m_CharacterViewPlayVoiceList.Count);
    }

    /// <summary>
    /// アニメーションボタン
    /// </summary>
    private void OnAnimationButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;
        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.burnishPressedSE, 1);

        // 範囲を超えたら初期値に戻す
        if (ANIMATION_MAX <= m_AnimationCount)
        {
            m_AnimationCount = 0;
        }
        else
        {
            m_AnimationCount++;
        }

        if (m_AnimationCount != 0)
        {
            m_EmoteCtrl.PlayAnimation(GetCharaViewFaceName(), GetConnectAnimation(), GetCharaViewReturnFaceName(), GetCharaViewFaceAnimation(), false);
            m_CharacterViewUICtrl.SetAnimationButtonTitle(m_AnimationCount, ANIMATION_MAX);
        }
        else
        {
            m_CharacterViewUICtrl.ShowAnimationDefaultImage();
        }
    }

    /// <summary>
    /// 再生ボタン
    /// </summary>
    private void OnPlayButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;

        // 演技中はボタンを無効にする
        if (m_CharacterViewMessageCtrl.m_IsShield || m_EmoteVoiceSynchronicity.m_IsPlaying)
        {
            m_EmoteCtrl.StopTalkAnimation();
            SA.m_SoundManagerCtrl.StopAllVoice();
            return;
        }

        m_IsPressedPlayButton = true;

        // UIを非表示にする
        m_CharacterViewUICtrl.gameObject.SetActive(false);
        m_ShowButtonCtrl.gameObject.SetActive(true);

        // 再生処理
        m_EmoteVoiceSynchronicity.Play(
            SVO.on_view_chara.voice_key_id,
            m_EmoteCtrl,
            m_CharacterViewPlayVoiceList[m_PlayVoiceCount].voice_id,
            GetCharaViewFaceName(),
            GetConnectAnimation(),
            GetCharaViewReturnFaceName(),
            GetCharaViewFaceAnimation(),
            m_EmoteVoiceParameter,
            true);
        ShowMessage(m_CharacterViewPlayVoiceList[m_PlayVoiceCount].message);

        m_CoPlay = CoPlay();
        StartCoroutine(m_CoPlay);
    }

    /// <summary>
    /// Checks the playing flag once per frame. When it clears, the UI comes back and the show
    /// button is hidden again.
    /// </summary>
    private IEnumerator CoPlay()
    {
        while (m_EmoteVoiceSynchronicity.m_IsPlaying)
        {
            yield return null;
        }
        m_IsPressedPlayButton = false;
        m_CoPlay = null;
        m_CharacterViewUICtrl.gameObject.SetActive(true);
        m_ShowButtonCtrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// アニメーションのコネクト
    /// </summary>
    private List<string> GetConnectAnimation()
    {
        List<string> animationList = new List<string>();

        string faceAnimation = GetCharaViewFaceAnimation();
        if (faceAnimation.IsNullOrNullStringOrEmpty())
        {
            return GetAnimationList();
        }
        animationList.Add(faceAnimation);
        animationList.AddRange(GetAnimationList());

        return animationList;
    }

    /// <summary>
    /// アニメーションリスト取得
    /// </summary>
    /// <returns></returns>
    private List<string> GetAnimationList()
    {
        List<string> animationList = new List<string>();
        chara_anime_mast_VO charaAnimeMastVo =
            chara_anime_mast_Proxy.Get_chara_anim_mast_VO(SVO.on_view_chara.voice_key_id, m_AnimationCount);

        // 台詞用
        if (m_AnimationCount == 0)
        {
            charaAnimeMastVo =
                chara_anime_mast_Proxy.Get_chara_anim_mast_VO(SVO.on_view_chara.voice_key_id,
                    (int)m_CharacterViewPlayVoiceList[m_PlayVoiceCount].emote_id);
        }

        if (!charaAnimeMastVo.action_name1.IsNullOrNullStringOrEmpty())
        {
            animationList.Add(charaAnimeMastVo.action_name1);
        }
        if (!charaAnimeMastVo.action_name2.IsNullOrNullStringOrEmpty())
        {
            animationList.Add(charaAnimeMastVo.action_name2);
        }
        if (!charaAnimeMastVo.action_name3.IsNullOrNullStringOrEmpty())
        {
            animationList.Add(charaAnimeMastVo.action_name3);
        }
        if (!charaAnimeMastVo.action_name4.IsNullOrNullStringOrEmpty())
        {
            animationList.Add(charaAnimeMastVo.action_name4);
        }
        if (!charaAnimeMastVo.action_name5.IsNullOrNullStringOrEmpty())
        {
            animationList.Add(charaAnimeMastVo.action_name5);
        }

        if (animationList.Count <= 0)
        {
            m_BaseDebug.Log(string.Format("Not Animation : chara_id = {0} , animation_count = {1} ", SVO.on_view_chara.voice_key_id, m_AnimationCount));
            return null;
        }
        return animationList;
    }

    /// <summary>
    /// 表情ボタン
    /// </summary>
    private void OnFaceButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;

        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.burnishPressedSE, 1);

        // 表情カウント
        if (m_FaceCount >= m_chara_emote_mast_VOs.Count - 1)
        {
            m_FaceCount = 0;
            m_EmoteTypeNow = (int)m_chara_emote_mast_VOs[m_FaceCount].emote_type;
            m_EmoteTypeCount = 0;
        }
        else
        {
            m_FaceCount++;
            if (m_FaceCount == 1)
            {
                m_EmoteTypeNow = (int)m_chara_emote_mast_VOs[m_FaceCount].emote_type;
                m_EmoteTypeCount = 0;
            }
            else if (m_EmoteTypeNow == (int)m_chara_emote_mast_VOs[m_FaceCount].emote_type)
            {
                m_EmoteTypeCount = m_EmoteTypeCount + 1;
            }
            else
            {
                m_EmoteTypeNow = (int)m_chara_emote_mast_VOs[m_FaceCount].emote_type;
                m_EmoteTypeCount = 1;
            }
        }

        // ボタン表記変更
        if (m_FaceCount == 0)
        {
            m_CharacterViewUICtrl.ShowFaceDefaultImage();
        }
        else
        {
            m_CharacterViewUICtrl.SetFaceButtonImageAndTitle(m_EmoteTypeNow, m_EmoteTypeCount);
        }

        // 表情アニメーション作成
        List<string> animationList = null;
        // The selected emote's sub face, when present, is played as a one-item animation list.
        if (!m_chara_emote_mast_VOs[m_FaceCount].sub_face_name.IsNullOrNullStringOrEmpty())
        {
            animationList = new List<string>();
            animationList.Add(m_chara_emote_mast_VOs[m_FaceCount].sub_face_name);
        }

        m_BaseDebug.LogFormat("表情:{0}", GetCharaViewReturnFaceName());

        // 演技中は台詞用の表情で再生する
        if (m_CharacterViewMessageCtrl.m_IsShield || m_EmoteVoiceSynchronicity.m_IsPlaying)
        {
            m_EmoteCtrl.PlayAnimation(GetCharaViewFaceName(), animationList, true);
        }
        else
        {
            m_EmoteCtrl.PlayAnimation(GetCharaViewReturnFaceName(), animationList, true);
        }
        // Stores the return face and face animation in the emote controller along with the
        // selection.
        m_EmoteCtrl.SetSpecifiedFaceNameAndAnimation(GetCharaViewReturnFaceName(), GetCharaViewFaceAnimation());
    }

    /// <summary>
    /// 非表示ボタン
    /// </summary>
    private void OnHiddenButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;

        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        m_CharacterViewUICtrl.gameObject.SetActive(false);
        m_ShowButtonCtrl.gameObject.SetActive(true);
    }

    /// <summary>
    /// 表示ボタン
    /// </summary>
    private void OnShowButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;

        m_CharacterViewUICtrl.gameObject.SetActive(true);
        m_ShowButtonCtrl.gameObject.SetActive(false);
        if (m_IsPressedPlayButton)
        {
            m_IsPressedPlayButton = false;
            StopCoroutine(m_CoPlay);
            m_CoPlay = null;
            m_EmoteCtrl.StopTalkAnimation();
            SA.m_SoundManagerCtrl.StopAllVoice();
        }
    }
    
    /// <summary>
    /// 回転ボタン
    /// </summary>
    private void OnWindowRotateButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;

        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

        if (m_CharaViewWindowDirection == CharaViewWindowDirection.Horizontal)
        {
            m_CharacterViewUICtrl.VerticalRotate();
            
            
            if (Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                m_EmoteRenderImageCtrl.TweenRotation(m_CharacterViewUICtrl.ROTATE * -1);
                m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CHARA_VIEW_VERTICAL_POSITION * -1);
                m_CharacterViewInputCtrl.SetDoubleClickCallback(m_EmoteRenderImageCtrl.TweenVerticalRightPosition);
                m_CharaViewWindowDirection = CharaViewWindowDirection.Vertical_From_Orientation_Right;
                m_ScreenOrientation = ScreenOrientation.PortraitUpsideDown;
            }
            else
            {
                m_EmoteRenderImageCtrl.TweenRotation(m_CharacterViewUICtrl.ROTATE);
                m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CHARA_VIEW_VERTICAL_POSITION);
                m_CharacterViewInputCtrl.SetDoubleClickCallback(m_EmoteRenderImageCtrl.TweenVerticalLeftPosition);
                m_CharaViewWindowDirection = CharaViewWindowDirection.Vertical_From_Orientation_Left;
                m_ScreenOrientation = ScreenOrientation.Portrait;

            }
        }
        else
        {
            m_CharacterViewUICtrl.HorizontalRotate();
            m_EmoteRenderImageCtrl.TweenRotation(Vector3.zero);
            m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);
            // The double-click recentre target is rebound for each layout, so it always returns
            // the character to the position that fits the current rotation.
            m_CharacterViewInputCtrl.SetDoubleClickCallback(m_EmoteRenderImageCtrl.TweenCenterPosition);
            m_CharaViewWindowDirection = CharaViewWindowDirection.Horizontal;
            m_ScreenOrientation = ScreenOrientation.AutoRotation;
        }
        m_EmoteRenderImageCtrl.windowDirection = (EmoteRenderImageCtrl.WindowDirection)m_CharaViewWindowDirection;
        m_CharacterInfo_Common.clickLock = true;
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_ROTATE_LOOP;
    }

    /// <summary>
    /// システムボタン
    /// </summary>
    private void OnSystemButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;

        // 台詞中は終了させておく
        if (m_CharacterViewMessageCtrl.IsOpen())
        {
            m_EmoteCtrl.StopTalkAnimation();
            SA.m_SoundManagerCtrl.StopAllVoice();
        }

        // 待機状態にしておく
        m_EmoteCtrl.PlayDefaultAnimation();

        m_CharacterInfo_Common.clickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        m_IsClickSystemButton = !m_IsClickSystemButton;
        m_SystemButton.SetInteractive(false);
        m_CharacterViewUICtrl.OnSystemButton(m_IsClickSystemButton, m_ScreenOrientation,
            () => {
                       m_SystemButton.SetInteractive(true);
                       m_CharacterInfo_Common.clickLock = false;
                   });

        if (!m_IsClickSystemButton)
        {
            CharaViewReset();
        }
        m_PlayButtonCtrl.SetInteractiveExceptColor(!m_IsClickSystemButton);
        m_AnimationButtonCtrl.SetInteractiveExceptColor(!m_IsClickSystemButton);
        m_PlayVoiceButtonCtrl.SetInteractiveExceptColor(!m_IsClickSystemButton);
        m_FaceButtonCtrl.SetInteractiveExceptColor(!m_IsClickSystemButton);

        // サブメニューはレイキャストを受け付ける
        m_CharacterViewUICtrl.SubMenuCtrl.ChangeBlocksRaycasts();
    }
    #endregion

    #region ARボタン関係の処理

    /// <summary>
    /// Turning AR off happens at once without a click lock. Turning it on locks clicks and starts
    /// either the permission chain or, with no device camera, the no-camera dialog.
    /// </summary>
    private void OnARButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        if (m_IsARMode)
        {
            SetARMode(false);
            m_CharacterInfoARBGCtrl.StopDeviceCamera();
        }
        else
        {
            if (DeviceCameraUtil.HasDeviceCamera)
            {
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_INIT;
            }
            else
            {
                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.NO_CAMERA_AVAILABLE_DIALOG_OPEN_INIT;
            }
            m_CharacterInfo_Common.clickLock = true;
        }
    }

    /// <summary>
    /// Locks clicks and starts the screenshot chain at the step that hides the UI.
    /// </summary>
    private void OnShutterButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;
        m_CharacterInfo_Common.clickLock = true;
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_HIDE_UI;
    }

    /// <summary>
    /// Hides and unloads the AR background before switching cameras, then reruns
    /// CHARACTER_VIEW_AR_CAMERA_BOOT_INIT, which loads the background when IsCompleteLoad is false
    /// and restarts the camera.
    /// </summary>
    private void OnFrontBackDeviceCameraButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

        m_CharacterInfoARBGCtrl.gameObject.SetActive(false);

        m_CharacterInfoARBGCtrl.UnloadBackground();
        m_CharacterInfoARBGCtrl.SwitchDeviceCamera();
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_AR_CAMERA_BOOT_INIT;
        m_CharacterInfo_Common.clickLock = true;
    }

    /// <summary>
    /// Slides the UI out. OnUpdate then slides it back in for the current window direction.
    /// </summary>
    private void OnUIPositionFlipButton()
    {
        if (m_CharacterInfo_Common.clickLock) return;
        m_CharacterInfo_Common.clickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        m_CharacterViewUICtrl.StartSlideOut(m_CharaViewWindowDirection);
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_UI_SLIDE_OUT_LOOP;
    }
    #endregion

    /// <summary>
    /// In horizontal layout the message takes the horizontal rect's anchored position. In vertical
    /// layout it takes the vertical rect's world position, with x negated for the upside-down case;
    /// for example, x 300 becomes -300. The text is set before the open request.
    /// </summary>
    private void ShowMessage( string message )
    {
        m_CharacterViewMessageCtrl.SetMessageText(message);
        if (m_ScreenOrientation == ScreenOrientation.AutoRotation)
        {
            m_CharacterInfoLayerCtrl.m_MessageRectTransform.anchoredPosition = m_CharacterViewHorizontalRectTransfrom.anchoredPosition;
        }
        else
        {
            var orientationPosition = m_CharacterViewVerticalRectTransform.position;

            //逆向きの縦表示ではメッセージの位置を反転させる
            if (m_ScreenOrientation == ScreenOrientation.PortraitUpsideDown)
            {
                orientationPosition.x *= -1;
            }
            m_CharacterInfoLayerCtrl.m_MessageRectTransform.position = orientationPosition;
        }
        m_CharacterViewMessageCtrl.FallOpenRq();
    }

    /// <summary>
    /// Swaps the AR background for the normal one. The camera switch button appears only when the
    /// AR controller reports that switching is possible, and the AR button's displayed state is
    /// kept in line with m_IsARMode.
    /// </summary>
    private void SetARMode( bool isARMode )
    {
        if( isARMode )
        {
            m_CharacterInfoARBGCtrl.gameObject.SetActive( true );
            m_CharacterInfoBGCtrl.gameObject.SetActive( false );
            // フロント<->リアカメラ切り替えボタンが触れる状態の場合は、カメラ切り替えボタンを表示させる
            bool canSwitchDeviceCamera = m_CharacterInfoARBGCtrl.CanSwitchDeviceCamera();
            m_CharacterViewUICtrl.DeviceCameraSwitchButtonCtrl.SetActive(canSwitchDeviceCamera);
        }
        else
        {
            m_CharacterInfoARBGCtrl.gameObject.SetActive( false );
            m_CharacterInfoBGCtrl.gameObject.SetActive( true );
            m_CharacterViewUICtrl.DeviceCameraSwitchButtonCtrl.SetActive(false);
        }

        m_CharacterViewUICtrl.GetViewARButtonCtrl.SetARMode( isARMode );
        m_IsARMode = isARMode;
    }

    #region デバイスカメラ関係
    /// <summary>
    /// Permission granted: continue to the camera boot.
    /// </summary>
    private void OnCameraPermissionAllow()
    {
        m_BaseDebug.LogWarning("OnCameraPermissionAllow");
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_AR_CAMERA_BOOT_INIT;
    }

    /// <summary>
    /// Permission refused: show the camera permission explanation dialog.
    /// </summary>
    private void OnCameraPermissionDeny()
    {
        m_BaseDebug.LogWarning("OnCameraPermissionDeny");
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CAMERA_PERMISSION_DIALOG_OPEN_INIT;
    }

    /// <summary>
    /// Camera roll permission granted: return to input waiting.
    /// </summary>
    private void OnCameraRollPermissionAllow()
    {
        m_BaseDebug.LogWarning("OnCameraRollPermissionAllow");
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
    }

    /// <summary>
    /// Camera roll permission refused: go to the camera roll dialog mode, which continues to the
    /// screenshot chain.
    /// </summary>
    private void OnCameraRollPermissionDeny()
    {
        m_BaseDebug.LogWarning("OnCameraRollPermissionDeny");
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_DIALOG_OPEN_INIT;
    }

    /// <summary>
    /// Unity passes false when the app resumes. Only the two permission check loops react, by
    /// checking the result after a short wait.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        m_BaseDebug.LogWarning("OnApplicationPause pauseStatus : " + pauseStatus);
        if (pauseStatus == false)
        {
            if (m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_LOOP)
            {
                StartCoroutine(OnPermissionRequestResult(CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_LOOP));
            }
            else if (m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_CHECK_LOOP)
            {
                StartCoroutine(OnPermissionRequestResult(CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_CHECK_LOOP));
            }
        }
    }

    /// <summary>
    /// Waits 0.3 seconds before reading the permission state, then sends the camera or camera roll
    /// result to the matching handler.
    /// </summary>
    IEnumerator OnPermissionRequestResult(CharacterInfo_Common.MODE onMode)
    {
        yield return new WaitForSeconds(0.3f);

        if (onMode == CharacterInfo_Common.MODE.CAMERA_PERMISSION_CHECK_LOOP)
        {
            if (DeviceCameraUtil.IsCameraPermitted())
            {
                OnCameraPermissionAllow();
            }
            else
            {
                OnCameraPermissionDeny();
            }

        }
        else if (onMode == CharacterInfo_Common.MODE.CAMERA_ROLL_PERMISSION_CHECK_LOOP)
        {
            //権限許可の判定
            if (DeviceCameraUtil.IsCameraRollPermitted())
            {
                OnCameraRollPermissionAllow();
            }
            else
            {
                OnCameraRollPermissionDeny();
            }
        }
    }

    //EndOfFrame を利用して、スクリーンショットを撮影
    IEnumerator ScreenshotAtEndOfFrame()
    {
        // After the rendered frame is captured, one more frame passes before the mode moves to
        // CHARACTER_VIEW_SCREENSHOT_SHOW_UI to restore the UI.
        yield return new WaitForEndOfFrame();
        DeviceCameraUtil.TakeScreenshot();
        yield return null;
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_SCREENSHOT_SHOW_UI;
    }
    #endregion
}
