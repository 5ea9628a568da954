/*
 * Coordinates the character view screen's thirteen UI sub-controllers by passing each layout
 * request on to them: one-time setup in Start, position resets in Init, orientation animations in
 * VerticalRotate and HorizontalRotate, and the system-button toggle that slides and fades the sub
 * menu. Two flags are shared state. m_IsCliclSystemButton picks which animation variant each
 * controller receives. m_IsUIPositionFlipped is pushed to seven controllers through
 * SetControlsPositionFlipped and decides which side their target positions lie on. A layout flip
 * runs as StartSlideOut followed by StartSlideIn, and only StartSlideIn toggles the flip flag. It
 * also formats counts and sets sprites and tints on the face, voice and animation buttons.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラビューのUIの制御.
/// </summary>
public class CharacterViewUICtrl : MonoBehaviour
{
    /// <summary> タイトルをスライドさせるボタン制御 </summary>
    [SerializeField]
    private CharacterViewWindowRotateButtonCtrl m_CharacterViewWindowRotateButtonCtrl;
    /// <summary> UI表示非表示ボタン制御 </summary>
    [SerializeField]
    private CharacterViewHideButtonCtrl m_CharacterViewHideButtonCtrl;
    /// <summary> マイP一覧ボタンボタン制御 </summary>
    [SerializeField]
    private CharacterViewReturnButtonCtrl m_CharacterViewReturnButtonCtrl;
    /// <summary> システムボタン制御 </summary>
    [SerializeField]
    private CharacterViewSystemButtonCtrl m_CharacterViewSystemButtonCtrl;
    /// <summary> 非表示UIボタン制御 </summary>
    [SerializeField]
    private CharacterViewSubMenuCtrl m_CharacterViewSubMenuCtrl;
    /// <summary> 読み込み中背景制御 </summary>
    [SerializeField]
    private CharacterViewBGCtrl m_CharacterViewBGCtrl;
    /// <summary> 再生ボタン制御 </summary>
    [SerializeField]
    private CharacterViewPlayEmoteButtonCtrl m_CharacterViewPlayEmoteButtonCtrl;
    /// <summary> ファン数やログイン数等の表示する制御 </summary>
    [SerializeField]
    private CharacterViewMessageAnimationCtrl m_CharacterViewMessageAnimationCtrl;
    /// <summary> ARボタン制御 </summary>
    [SerializeField]
    private CharacterViewARButtonCtrl m_CharacterViewARButtonCtrl;
    /// <summary> シャッターボタン制御 </summary>
    [SerializeField]
    private CharacterViewShutterButtonCtrl m_CharacterViewShutterButtonCtrl;
    /// <summary> インカメラ・アウトカメラ変更ボタン制御 </summary>
    [SerializeField]
    private CharacterViewDeviceCameraSwitchButtonCtrl m_CharacterViewDeviceCameraSwitchButtonCtrl;
    /// <summary> レイアウト反転ボタン制御 </summary>
    [SerializeField]
    private CharacterViewUIPositionFlipButtonCtrl m_CharacterViewUIPositionFlipButtonCtrl;
    /// <summary> ARカメラモードのメニュー制御 </summary>
    [SerializeField]
    private CharacterViewARCameraMenuBGCtrl m_CharacterViewARCameraMenuBGCtrl;

    /// <summary> 表示非表示誤差 </summary>
    private const float RANGE_OF_ERROR = 0.1f;

    /// <summary> ボイス再生数を表示するためのボタン制御 </summary>
    [SerializeField]
    private ButtonCtrl m_PlayVoiceButtonCtrl;

    /// <summary> エモート再生数を表示するためのボタン </summary>
    [SerializeField]
    private ButtonCtrl m_FaceButtonCtrl;

    /// <summary> FaceButtonに表示する画像 </summary>
    [SerializeField]
    private Sprite[] m_FaceButtonSprites;

    /// <summary> FaceButton上の画像 </summary>
    [SerializeField]
    private Image m_FaceImage;

    /// <summary> デフォルトのFaceButtonの表示オブジェクト </summary>
    [SerializeField]
    private Image m_FaceDefaultImage;

    /// <summary> アニメーション再生数を表示するためのボタン </summary>
    [SerializeField]
    private ButtonCtrl m_AnimationButtonCtrl;

    /// <summary> デフォルトのAnimationButtonの表示オブジェクト </summary>
    [SerializeField]
    private Image m_AnimationDefaultImage;

    /// <summary> スライドによるUI移動時のペアレント変更フラグ </summary>
    private bool m_IsUIPositionFlipped;

    /// <summary> スライドによるUI移動から元の位置に戻るときのオフセット </summary>
    [SerializeField]
    private Vector3 m_UISlideMoveOffset;

    /// <summary> スライドによるUI移動から元の位置に戻るときのオフセット(iPhoneX用) </summary>
    [SerializeField]
    private Vector3 m_UISlideMoveIphoneXOffset;

    /// <summary> スライドによるUI移動から元の位置に戻るときのオフセット(SystemButtonからの移動時) </summary>
    [SerializeField]
    private Vector3 m_UISlideMoveSystemButtonOffset;

    /// <summary> スライドによるUI移動の移動スピード </summary>
    [SerializeField]
    private float m_UISlideMoveActionSpeed;

    /// <summary> 1回転量(ゲーム起動時は+X軸に配置されているため扱い易いようにZ軸 +90° をデフォルトとする) </summary>
    public readonly Vector3 ROTATE = new Vector3(0, 0, 90);

    /// <summary> 非表示中にアニメーションを流さないようにするためのフラグ </summary>
    private bool m_IsCliclSystemButton = true;

    /// <summary> 残り回数表示の書式 </summary>
    private string m_CurrentAndMaxNum = string.Empty;

    /// <summary> 残り回数表示の文言Key名 </summary>
    private readonly string CURRENT_AND_MAX_NUM = "CURRENT_AND_MAX_NUM";

    /// <summary> ログ用 </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary> HideUIのフェードの制御速度 </summary>
    private static float ACTION_SPEED = 60;

    /// <summary>
    /// SubMenuCtrlプロパティ
    /// </summary>
    public CharacterViewSubMenuCtrl SubMenuCtrl
    {
        get
        {
            return m_CharacterViewSubMenuCtrl;
        }
    }

    /// <summary>
    /// ARButtonCtrlプロパティ
    /// </summary>
    public CharacterViewARButtonCtrl GetViewARButtonCtrl
    {
        get
        {
            return m_CharacterViewARButtonCtrl;
        }
    }

    /// <summary>
    /// ShutterButtonCtrlプロパティ
    /// </summary>
    public CharacterViewShutterButtonCtrl ShutterButtonCtrl
    {
        get
        {
            return m_CharacterViewShutterButtonCtrl;
        }
    }

    /// <summary>
    /// DeviceCameraSwitchButtonCtrlプロパティ
    /// </summary>
    public CharacterViewDeviceCameraSwitchButtonCtrl DeviceCameraSwitchButtonCtrl
    {
        get
        {
            return m_CharacterViewDeviceCameraSwitchButtonCtrl;
        }
    }

    /// <summary>
    /// UIPositionFlipButtonCtrlプロパティ
    /// </summary>
    public CharacterViewUIPositionFlipButtonCtrl UIPositionFlipButtonCtrl
    {
        get
        {
            return m_CharacterViewUIPositionFlipButtonCtrl;
        }
    }
    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // Each sub-controller's Init runs exactly once here. For the flip and rotate buttons, Init
        // captures the current local position as the horizontal layout and derives the other
        // layouts from it, so it must run before any move.
        m_CharacterViewWindowRotateButtonCtrl.Init();
        m_CharacterViewHideButtonCtrl.Init();
        m_CharacterViewReturnButtonCtrl.Init();
        m_CharacterViewSystemButtonCtrl.Init();
        m_CharacterViewSubMenuCtrl.Init();
        m_CharacterViewBGCtrl.Init();
        m_CharacterViewPlayEmoteButtonCtrl.Init();
        m_CharacterViewMessageAnimationCtrl.Init();
        m_CharacterViewARButtonCtrl.Init();
        m_CharacterViewShutterButtonCtrl.Init();
        m_CharacterViewDeviceCameraSwitchButtonCtrl.Init();
        m_CharacterViewUIPositionFlipButtonCtrl.Init();
        m_CharacterViewARCameraMenuBGCtrl.Init();

        // The count format is loaded from the text table here. Until Start runs it stays empty,
        // and string.Format with an empty format returns an empty string, so title setters called
        // earlier produce blank titles.
        m_CurrentAndMaxNum = text_mast_Proxy.Get_string(CURRENT_AND_MAX_NUM);
    }

    /// <summary>
    /// 破棄時呼び出し。
    /// </summary>
    void OnDestroy()
    {
        // Releases the sprites of the serialized face sprite array when this component is
        // destroyed.
        MemUtil.SafeReleaseSprite(m_FaceButtonSprites);
    }

    /// <summary>
    /// UIの位置と状態を初期状態に戻す。
    /// </summary>
    public void Init()
    {
        // Resets go through each controller's InitRectTransform; Init, which derives the layout
        // positions, is not called again here.
        m_CharacterViewWindowRotateButtonCtrl.InitRectTransform();
        m_CharacterViewHideButtonCtrl.InitRectTransform();
        m_CharacterViewReturnButtonCtrl.InitRectTransform();
        m_CharacterViewSystemButtonCtrl.InitRectTransform();
        m_CharacterViewSubMenuCtrl.InitRectTransform();
        m_CharacterViewBGCtrl.InitRectTransform();
        m_CharacterViewPlayEmoteButtonCtrl.InitRectTransform();
        m_CharacterViewMessageAnimationCtrl.InitRectTransform();
        m_CharacterViewARButtonCtrl.InitRectTransform();
        m_CharacterViewShutterButtonCtrl.InitRectTransform();
        m_CharacterViewDeviceCameraSwitchButtonCtrl.InitRectTransform();
        m_CharacterViewUIPositionFlipButtonCtrl.InitRectTransform();
        m_CharacterViewARCameraMenuBGCtrl.InitRectTransform();

        // The two mirrored controls get unmirrored sprites, matching the flip flag cleared below.
        m_CharacterViewARCameraMenuBGCtrl.SetHorizontalFlip(false);
        m_CharacterViewUIPositionFlipButtonCtrl.SetHorizontalFlip(false);

        // Both flags return to their field defaults: the system-button flag true and the layout
        // unflipped. The cleared flip flag is pushed afterwards so that no controller keeps
        // flipped targets from before.
        m_IsCliclSystemButton = true;
        m_IsUIPositionFlipped = false;
        SetControlsPositionFlipped();
    }

    /// <summary>
    /// Hands m_IsUIPositionFlipped on to the controls that lay themselves out by it.
    /// </summary>
    private void SetControlsPositionFlipped()
    {
        // Seven controllers receive the flag; HideButton, ReturnButton, SubMenu, BG, PlayEmote and
        // MessageAnimation do not, so their positions never depend on the layout flip. Whenever
        // m_IsUIPositionFlipped changes, this must run before any controller is asked for a target
        // position.
        m_CharacterViewWindowRotateButtonCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
        m_CharacterViewARButtonCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
        m_CharacterViewARCameraMenuBGCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
        m_CharacterViewShutterButtonCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
        m_CharacterViewDeviceCameraSwitchButtonCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
        m_CharacterViewSystemButtonCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
        m_CharacterViewUIPositionFlipButtonCtrl.IsPositionFlipped = m_IsUIPositionFlipped;
    }

    /// <summary>
    /// 回転したか。
    /// </summary>
    /// <return>回転したならtrue</return>
    public bool IsRotate(ScreenOrientation screen_orientation)
    {
        // Only the window rotate button's z angle is read. The result is true when this angle lies
        // outside a ±0.1 band around the angle expected for the orientation: 90 for Portrait, 270
        // (360 − 90) for PortraitUpsideDown and 0 for every other value. In Portrait, 90.05 gives
        // false and 90.2 gives true; in landscape, -0.3 gives true. The comparisons are inclusive,
        // so exactly 90.1 counts as rotated.
        float rotate_z = m_CharacterViewWindowRotateButtonCtrl.GetRotate().z;

        // 縦
        if (screen_orientation == ScreenOrientation.Portrait)
        {
            //left
            return (ROTATE.z + RANGE_OF_ERROR <= rotate_z || ROTATE.z - RANGE_OF_ERROR >= rotate_z);
        }
        // 上下逆縦
        else if (screen_orientation == ScreenOrientation.PortraitUpsideDown)
        {
            // right
            return (360.0f - ROTATE.z + RANGE_OF_ERROR <= rotate_z || 360.0f - ROTATE.z - RANGE_OF_ERROR >= rotate_z);
        }
        // 横
        else
        {
            // left  right
            return (RANGE_OF_ERROR <= rotate_z || -RANGE_OF_ERROR >= rotate_z);
        }
    }

    /// <summary>
    /// 縦に回転させる。
    /// </summary>
    public void VerticalRotate()
    {
        //横の画面とに合わせて縦に回転させたら横向きに見える。
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            // LandscapeRight selects the Right animation set, and every other orientation,
            // portrait ones included, selects the Left set.
            m_CharacterViewWindowRotateButtonCtrl.RightVerticalAnimation();
            m_CharacterViewHideButtonCtrl.RightVerticalAnimation();
            m_CharacterViewReturnButtonCtrl.RightVerticalAnimation();
            m_CharacterViewSystemButtonCtrl.RightVerticalAnimation();
            m_CharacterViewBGCtrl.RightVerticalAnimation();
            m_CharacterViewMessageAnimationCtrl.RightVerticalAnimation();
            m_CharacterViewARButtonCtrl.RightVerticalAnimation();

            // The sub menu and emote button take their OnSystemButton variant while
            // m_IsCliclSystemButton is true, which OnSystemButton sets when it slides the sub menu
            // off and fades it out.
            if (m_IsCliclSystemButton)
            {
                m_CharacterViewSubMenuCtrl.OnSystemButtonRightVerticalAnimation();
                m_CharacterViewPlayEmoteButtonCtrl.OnSystemButtonRightVerticalAnimation();
            }
            else
            {
                m_CharacterViewSubMenuCtrl.RightVerticalAnimation();
                m_CharacterViewPlayEmoteButtonCtrl.RightVerticalAnimation();
            }
        }
        else
        {
            m_CharacterViewWindowRotateButtonCtrl.LeftVerticalAnimation();
            m_CharacterViewHideButtonCtrl.LeftVerticalAnimation();
            m_CharacterViewReturnButtonCtrl.LeftVerticalAnimation();
            m_CharacterViewSystemButtonCtrl.LeftVerticalAnimation();
            m_CharacterViewBGCtrl.LeftVerticalAnimation();
            m_CharacterViewMessageAnimationCtrl.LeftVerticalAnimation();
            m_CharacterViewARButtonCtrl.LeftVerticalAnimation();

            if (m_IsCliclSystemButton)
            {
                m_CharacterViewSubMenuCtrl.OnSystemButtonLeftVerticalAnimation();
                m_CharacterViewPlayEmoteButtonCtrl.OnSystemButtonLeftVerticalAnimation();
            }
            else
            {
                m_CharacterViewSubMenuCtrl.LeftVerticalAnimation();
                m_CharacterViewPlayEmoteButtonCtrl.LeftVerticalAnimation();
            }
        }

        // The AR camera menu gets the negated flag, so it uses its OnSystemButton variant exactly
        // when the sub menu uses its plain one; the two menus are always placed in opposite
        // states.
        VerticalRotateARCameraMenu(!m_IsCliclSystemButton);
    }

    /// <summary>
    /// 縦に回転させる(ARカメラモード)。
    /// </summary>
    private void VerticalRotateARCameraMenu(bool isClickSystemButton)
    {
        // This uses the same LandscapeRight-versus-other split as VerticalRotate. Here true
        // selects the OnSystemButton positions for the shutter, camera switch, flip button and
        // menu background, and the caller passes the negation of m_IsCliclSystemButton.
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            if (isClickSystemButton)
            {
                m_CharacterViewShutterButtonCtrl.OnSystemButtonRightVerticalAnimation();
                m_CharacterViewDeviceCameraSwitchButtonCtrl.OnSystemButtonRightVerticalAnimation();
                m_CharacterViewUIPositionFlipButtonCtrl.OnSystemButtonRightVerticalAnimation();
                m_CharacterViewARCameraMenuBGCtrl.OnSystemButtonRightVerticalAnimation();
            }
            else
            {
                m_CharacterViewShutterButtonCtrl.RightVerticalAnimation();
                m_CharacterViewDeviceCameraSwitchButtonCtrl.RightVerticalAnimation();
                m_CharacterViewUIPositionFlipButtonCtrl.RightVerticalAnimation();
                m_CharacterViewARCameraMenuBGCtrl.RightVerticalAnimation();
            }
        }
        else
        {
            if (isClickSystemButton)
            {
                m_CharacterViewShutterButtonCtrl.OnSystemButtonLeftVerticalAnimation();
                m_CharacterViewDeviceCameraSwitchButtonCtrl.OnSystemButtonLeftVerticalAnimation();
                m_CharacterViewUIPositionFlipButtonCtrl.OnSystemButtonLeftVerticalAnimation();
                m_CharacterViewARCameraMenuBGCtrl.OnSystemButtonLeftVerticalAnimation();
            }
            else
            {
                m_CharacterViewShutterButtonCtrl.LeftVerticalAnimation();
                m_CharacterViewDeviceCameraSwitchButtonCtrl.LeftVerticalAnimation();
                m_CharacterViewUIPositionFlipButtonCtrl.LeftVerticalAnimation();
                m_CharacterViewARCameraMenuBGCtrl.LeftVerticalAnimation();
            }
        }
    }

    /// <summary>
    /// 横に戻す。
    /// </summary>
    public void HorizontalRotate()
    {
        // The eleven controllers listed first animate back to horizontal regardless of the flag;
        // only the sub menu and emote button choose by it. Unlike VerticalRotate, the four AR
        // camera controls ignore the flag here.
        m_CharacterViewWindowRotateButtonCtrl.HorizontalAnimation();
        m_CharacterViewHideButtonCtrl.HorizontalAnimation();
        m_CharacterViewReturnButtonCtrl.HorizontalAnimation();
        m_CharacterViewSystemButtonCtrl.HorizontalAnimation();
        m_CharacterViewBGCtrl.HorizontalAnimation();
        m_CharacterViewMessageAnimationCtrl.HorizontalAnimation();
        m_CharacterViewARButtonCtrl.HorizontalAnimation();
        m_CharacterViewShutterButtonCtrl.HorizontalAnimation();
        m_CharacterViewDeviceCameraSwitchButtonCtrl.HorizontalAnimation();
        m_CharacterViewUIPositionFlipButtonCtrl.HorizontalAnimation();
        m_CharacterViewARCameraMenuBGCtrl.HorizontalAnimation();

        if (m_IsCliclSystemButton)
        {
            m_CharacterViewSubMenuCtrl.OnSystemButtonHorizontalAnimation();
            m_CharacterViewPlayEmoteButtonCtrl.OnSystemButtonHorizontalAnimation();
        }
        else
        {
            m_CharacterViewSubMenuCtrl.HorizontalAnimation();
            m_CharacterViewPlayEmoteButtonCtrl.HorizontalAnimation();
        }
    }

    /// <summary>
    /// システムボタンが押された。
    /// </summary>
    /// <param name="is_click">クリックした場合は trueクリックしていない場合は false </param>
    /// <param name="direction">Screenの状態</param>
    /// <param name="call_back">終了時に呼び出すメソッド</param>
    public void OnSystemButton(bool is_click, ScreenOrientation direction, Action call_back)
    {
        // The flag is stored first because later rotate, slide and offset calls all branch on it.
        m_IsCliclSystemButton = is_click;

        // ボタンを押して非表示になったら
        if (m_IsCliclSystemButton)
        {
            // 非表示UI すべてを動かして画面横外にスライド
            if (direction == ScreenOrientation.Portrait)
            {
                // Portrait slides the sub menu along the left-vertical path, PortraitUpsideDown
                // along the right-vertical path, and any other orientation horizontally; the same
                // three-way split is used for sliding back in.
                m_CharacterViewSubMenuCtrl.OnSystemButtonLeftVerticalMove();
            }
            else if (direction == ScreenOrientation.PortraitUpsideDown)
            {
                m_CharacterViewSubMenuCtrl.OnSystemButtonRightVerticalMove();
            }
            else
            {
                m_CharacterViewSubMenuCtrl.OnSystemButtonHorizontalMove();
            }

            // UIを非表示
            StartCoroutine(FadeTo(0, call_back));
        }
        else
        {
            // 非表示UI すべてを動かして画面横内にスライド
            if (direction == ScreenOrientation.Portrait)
            {
                m_CharacterViewSubMenuCtrl.LeftVerticalMove();
            }
            else if (direction == ScreenOrientation.PortraitUpsideDown)
            {
                m_CharacterViewSubMenuCtrl.RightVerticalMove();
            }
            else
            {
                m_CharacterViewSubMenuCtrl.HorizontalMove();
            }

            // UIを表示
            StartCoroutine(FadeTo(1, call_back));
        }

        // StartCoroutine runs FadeTo up to its first yield before returning. So call_back fires on
        // a later frame, unless the sub menu alpha already equals the target, in which case it has
        // fired before this line. The AR menu receives the negated flag: hiding the sub menu
        // slides the AR controls in, and showing the sub menu slides them out.
        OnSystemButtonARCameraMenu(!m_IsCliclSystemButton, direction);
    }

    /// <summary>
    /// システムボタンが押された。(ARカメラモード)
    /// </summary>
    private void OnSystemButtonARCameraMenu(bool isClickSystemButton , ScreenOrientation direction)
    {
        // Only two cases move anything. Portrait with the layout unflipped uses the left-vertical
        // moves, and PortraitUpsideDown with it flipped uses the right-vertical moves. Landscape
        // or any other pairing leaves the four AR camera controls where they are.
        if(isClickSystemButton)
        {
            // 非表示UI すべてを動かして画面横外にスライド
            if (direction == ScreenOrientation.Portrait && m_IsUIPositionFlipped == false)
            {
                m_CharacterViewShutterButtonCtrl.OnSystemButtonLeftVerticalMove();
                m_CharacterViewDeviceCameraSwitchButtonCtrl.OnSystemButtonLeftVerticalMove();
                m_CharacterViewUIPositionFlipButtonCtrl.OnSystemButtonLeftVerticalMove();
                m_CharacterViewARCameraMenuBGCtrl.OnSystemButtonLeftVerticalMove();



            }
            else if (direction == ScreenOrientation.PortraitUpsideDown && m_IsUIPositionFlipped == true)
            {
                m_CharacterViewShutterButtonCtrl.OnSystemButtonRightVerticalMove();
                m_CharacterViewDeviceCameraSwitchButtonCtrl.OnSystemButtonRightVerticalMove();
                m_CharacterViewUIPositionFlipButtonCtrl.OnSystemButtonRightVerticalMove();
                m_CharacterViewARCameraMenuBGCtrl.OnSystemButtonRightVerticalMove();

            }
        }
        else
        {
            // The slide-in duration is half of fixedDeltaTime times the shutter button's
            // ActionSpeed, passed to all four controls. For example, 0.02 × 60 / 2 gives 0.6.
            float time = Time.fixedDeltaTime * m_CharacterViewShutterButtonCtrl.ActionSpeed / 2;

            if (direction == ScreenOrientation.Portrait && m_IsUIPositionFlipped == false)
            {
                m_CharacterViewShutterButtonCtrl.LeftVerticalMove(time);
                m_CharacterViewDeviceCameraSwitchButtonCtrl.LeftVerticalMove(time);
                m_CharacterViewUIPositionFlipButtonCtrl.LeftVerticalMove(time);
                m_CharacterViewARCameraMenuBGCtrl.LeftVerticalMove(time);
            }
            else if (direction == ScreenOrientation.PortraitUpsideDown && m_IsUIPositionFlipped == true)
            {
                m_CharacterViewShutterButtonCtrl.RightVerticalMove(time);
                m_CharacterViewDeviceCameraSwitchButtonCtrl.RightVerticalMove(time);
                m_CharacterViewUIPositionFlipButtonCtrl.RightVerticalMove(time);
                m_CharacterViewARCameraMenuBGCtrl.RightVerticalMove(time);
            }
        }
    }


    /// <summary>
    /// UIの透明度を徐々に変化させる。最後にメソッドを実行する。
    /// </summary>
    /// <param name="alpha">透明度</param>
    /// <param name="call_back">終了時に呼び出すメソッド</param>
    private IEnumerator FadeTo(float alpha, Action call_back)
    {
        // 変化値と時間を算出
        float speed = (alpha - m_CharacterViewSubMenuCtrl.GetAlpha()) / (ACTION_SPEED / 4);
        // The per-frame step is the distance to the target divided by 15 (ACTION_SPEED / 4), so a
        // full fade takes about 15 frames. From alpha 1 to 0 the step is −1/15 ≈ −0.067, and the
        // first value applied is about 0.933.
        float color_a = m_CharacterViewSubMenuCtrl.GetAlpha() + speed;

        // アルファのアニメーション
        while (color_a > 0 && color_a < 1)
        {
            // 色を設定
            m_CharacterViewSubMenuCtrl.SetAlpha(color_a);
            // The loop stops once the running value leaves the open range (0, 1). With the alpha
            // already at the target 0 or 1, the step is zero and the starting value is already
            // outside the range, so the loop never runs.
            color_a += speed;

            // Yielding null resumes on the next frame, so exactly one step is applied per frame.
            yield return null;
        }

        // 透明度を確定させる(誤差を完全に無くすため)
        m_CharacterViewSubMenuCtrl.SetAlpha(alpha);

        // コールバックがあれば呼び出す
        if (call_back != null)
        {
            // After the loop the exact target was applied, because the last step usually lands
            // past 0 or 1. The callback runs only after that final alpha is set, and a null
            // callback is skipped.
            call_back();
        }
    }

    /// <summary>
    /// 現在と最大数から残り回数を計算して表示変更。
    /// </summary>
    public void SetPlayVoiceButtonTitle(int count, int max)
    {
        // The current count goes in as format argument 0 and max as argument 1; the wording comes
        // from the text table entry loaded in Start.
        m_PlayVoiceButtonCtrl.SetTitle(string.Format(m_CurrentAndMaxNum, count, max));
    }

    /// <summary>
    /// FaceButtonにemote_typeに応じたFaceImageとタイトルを表示する。
    /// </summary>
    public void SetFaceButtonImageAndTitle(int emoteType, int typeCount)
    {
        // With five sprites, emoteType 0–4 selects a sprite and 5 or more logs an error. On either
        // logged error the face image keeps the sprite it already had, yet the lines below still
        // show it and hide the default image.
        if (m_FaceButtonSprites.Length > emoteType)
        {
            Sprite faceButtonSprite = m_FaceButtonSprites[emoteType];

            //CSVのカラム、もしくはリストに存在しなければ呼ばれる
            if (faceButtonSprite == null)
            {
                m_BaseDebug.LogErrorFormat("表情のカラム、もしくはSpriteがおかしいです。 emote_type = {0}", emoteType);
            }
            else
            {
                m_FaceImage.sprite = faceButtonSprite;
            }
        }
        else
        {
            m_BaseDebug.LogErrorFormat("emote_typeがおかしいです。 emote_type = {0}", emoteType);
        }

        m_FaceImage.gameObject.SetActive(true);
        m_FaceDefaultImage.gameObject.SetActive(false);

        //0の時は表示する必要がないため
        if (typeCount != 0)
        {
            // A zero count shows a blank title rather than "0"; any other value is shown as its
            // decimal text.
            m_FaceButtonCtrl.SetTitle(typeCount.ToString());
        }
        else
        {
            m_FaceButtonCtrl.SetTitle(string.Empty);
        }
    }

    /// <summary>
    /// FaceButtonにデフォルトのFaceを表示する。
    /// </summary>
    public void ShowFaceDefaultImage()
    {
        // This reverses SetFaceButtonImageAndTitle: it hides the emote image, clears the count
        // title and shows the default image.
        m_FaceImage.gameObject.SetActive(false);
        m_FaceButtonCtrl.SetTitle(string.Empty);
        m_FaceDefaultImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// 現在と最大数から残り回数を計算して表示変更
    /// </summary>
    public void SetAnimationButtonTitle(int count, int max)
    {
        // Writes the count title and hides the default image; ShowAnimationDefaultImage undoes
        // both.
        m_AnimationButtonCtrl.SetTitle(string.Format(m_CurrentAndMaxNum, count, max));
        m_AnimationDefaultImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// AnimationButtonにデフォルトのAnimationを表示する
    /// </summary>
    public void ShowAnimationDefaultImage()
    {
        m_AnimationButtonCtrl.SetTitle(string.Empty);
        m_AnimationDefaultImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// キャラクターの色変更に伴って画像の色も変更する
    /// </summary>
    public void SetColorImage(Color32 color)
    {
        // The same Color32 tints all three images, so the face and animation defaults stay in one
        // colour.
        m_FaceImage.color = color;
        m_FaceDefaultImage.color = color;
        m_AnimationDefaultImage.color = color;
    }

    /// <summary>
    /// スライドによるUI移動から元の位置に戻るときのオフセットを取得
    /// </summary>
    private Vector3 GetUISlideMoveOffset(CharaViewWindowDirection windowDirection)
    {
        // The system-button offset is added only when m_IsCliclSystemButton is false and either
        // the direction is Horizontal with the layout flipped, or Vertical_From_Orientation_Left
        // with it unflipped. Every other direction returns the base offset alone. With base
        // (300,0,0) and system offset (100,0,0), a flipped horizontal layout with the flag false
        // gives (400,0,0).
        Vector3 offset = m_UISlideMoveOffset;
        if (m_IsCliclSystemButton == false)
        {
            if (windowDirection == CharaViewWindowDirection.Horizontal)
            {
                if (m_IsUIPositionFlipped == true)
                {
                    offset += m_UISlideMoveSystemButtonOffset;
                }
            }
            else if (windowDirection == CharaViewWindowDirection.Vertical_From_Orientation_Left)
            {
                if (m_IsUIPositionFlipped == false)
                {
                    offset += m_UISlideMoveSystemButtonOffset;
                }
            }
        }

        return offset;
    }

    /// <summary>
    /// UIスライドOUT演出開始
    /// </summary>
    public void StartSlideOut(CharaViewWindowDirection windowDirection)
    {
        // The offset is computed for the current flip state and negated when flipped, so an
        // unflipped layout leaves toward +offset and a flipped one toward −offset. The flip flag
        // itself is not changed here.
        Vector3 offset = GetUISlideMoveOffset(windowDirection);
        if (m_IsUIPositionFlipped == true)
        {
            offset = -offset;
        }

        // Targets come from each controller's current layout, using the same negated system-button
        // flag as StartSlideIn. The duration is fixedDeltaTime × m_UISlideMoveActionSpeed.
        StartSlideMove(windowDirection, !m_IsCliclSystemButton, offset, Time.fixedDeltaTime * m_UISlideMoveActionSpeed);
    }

    /// <summary>
    /// UIスライドIN演出開始
    /// </summary>
    public void StartSlideIn(CharaViewWindowDirection windowDirection)
    {
        // The flip flag is toggled and pushed to the controllers before any target is read, so
        // GetMoveTargetPosition below already returns positions for the new layout.
        m_IsUIPositionFlipped = !m_IsUIPositionFlipped;
        SetControlsPositionFlipped();

        Vector3 offset = GetUISlideMoveOffset(windowDirection);
        // The offset is negated when the new layout is unflipped, the opposite rule to
        // StartSlideOut, so controls enter moving the same way they left. Leaving an unflipped
        // layout with offset (300,0,0), they move to target + 300; the flipped layout then places
        // them at newTarget − 300 and moves them to newTarget.
        if (m_IsUIPositionFlipped == false)
        {
            offset = -offset;
        }

        bool isClickSystemButton = !m_IsCliclSystemButton;

        Vector3 windowRotateButtonPos = m_CharacterViewWindowRotateButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 arButtonPos = m_CharacterViewARButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 systemButtonPos = m_CharacterViewSystemButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 arCameraMenuBGPos = m_CharacterViewARCameraMenuBGCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 shutterButtonPos = m_CharacterViewShutterButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 deviceCameraSwitchButtonPos = m_CharacterViewDeviceCameraSwitchButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 uiPositionFlipButtonPos = m_CharacterViewUIPositionFlipButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);

        // The window rotate, AR and system buttons take part only in horizontal slides; the four
        // AR camera controls are repositioned in every direction.
        if (windowDirection == CharaViewWindowDirection.Horizontal)
        {
            m_CharacterViewWindowRotateButtonCtrl.SetPosition(windowRotateButtonPos - offset);
            m_CharacterViewARButtonCtrl.SetPosition(arButtonPos - offset);
            m_CharacterViewSystemButtonCtrl.SetPosition(systemButtonPos - offset);
        }

        // Each control is snapped to its entry point first, so the slide starts offset from the
        // new target instead of from where StartSlideOut left it.
        m_CharacterViewARCameraMenuBGCtrl.SetPosition(arCameraMenuBGPos - offset);
        m_CharacterViewShutterButtonCtrl.SetPosition(shutterButtonPos - offset);
        m_CharacterViewDeviceCameraSwitchButtonCtrl.SetPosition(deviceCameraSwitchButtonPos - offset);
        m_CharacterViewUIPositionFlipButtonCtrl.SetPosition(uiPositionFlipButtonPos - offset);

        // The menu background and flip button sprites are mirrored to match the new layout.
        m_CharacterViewARCameraMenuBGCtrl.SetHorizontalFlip(m_IsUIPositionFlipped);
        m_CharacterViewUIPositionFlipButtonCtrl.SetHorizontalFlip(m_IsUIPositionFlipped);

        // A zero offset makes this move end exactly on the new layout targets.
        StartSlideMove(windowDirection, isClickSystemButton, Vector3.zero, Time.fixedDeltaTime * m_UISlideMoveActionSpeed);
    }

    /// <summary>
    /// スライド移動
    /// </summary>
    private void StartSlideMove(CharaViewWindowDirection windowDirection, bool isClickSystemButton, Vector3 offset, float time)
    {
        // Targets are read fresh from each controller, so they reflect whatever IsPositionFlipped
        // was last pushed by SetControlsPositionFlipped.
        Vector3 windowRotateButtonPos = m_CharacterViewWindowRotateButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 arButtonPos = m_CharacterViewARButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 systemButtonPos = m_CharacterViewSystemButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 arCameraMenuBGPos = m_CharacterViewARCameraMenuBGCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 shutterButtonPos = m_CharacterViewShutterButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 deviceCameraSwitchButtonPos = m_CharacterViewDeviceCameraSwitchButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);
        Vector3 uiPositionFlipButtonPos = m_CharacterViewUIPositionFlipButtonCtrl.GetMoveTargetPosition(windowDirection, isClickSystemButton);

        // This is the same direction split as the snapping in StartSlideIn, so the set of controls
        // moved matches the set that was snapped.
        if (windowDirection == CharaViewWindowDirection.Horizontal)
        {
            m_CharacterViewWindowRotateButtonCtrl.Move(windowRotateButtonPos + offset, time);
            m_CharacterViewARButtonCtrl.Move(arButtonPos + offset, time);
            m_CharacterViewSystemButtonCtrl.Move(systemButtonPos + offset, time);
        }

        m_CharacterViewARCameraMenuBGCtrl.Move(arCameraMenuBGPos + offset, time);
        m_CharacterViewShutterButtonCtrl.Move(shutterButtonPos + offset, time);
        m_CharacterViewDeviceCameraSwitchButtonCtrl.Move(deviceCameraSwitchButtonPos + offset, time);
        m_CharacterViewUIPositionFlipButtonCtrl.Move(uiPositionFlipButtonPos + offset, time);
    }

    /// <summary>
    /// 動き中かどうか
    /// </summary>
    public bool IsSlideMoving()
    {
        // The seven polled controllers are the same seven that receive the flip flag; the result
        // is true while any one of them is still moving.
        bool isMove = false;
        isMove |= m_CharacterViewWindowRotateButtonCtrl.IsMoving;
        isMove |= m_CharacterViewARButtonCtrl.IsMoving;
        isMove |= m_CharacterViewARCameraMenuBGCtrl.IsMoving;
        isMove |= m_CharacterViewShutterButtonCtrl.IsMoving;
        isMove |= m_CharacterViewDeviceCameraSwitchButtonCtrl.IsMoving;
        isMove |= m_CharacterViewSystemButtonCtrl.IsMoving;
        isMove |= m_CharacterViewUIPositionFlipButtonCtrl.IsMoving;

        return isMove;
    }
}
