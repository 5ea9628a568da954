/*
 * Drives a button that tells a short tap from a hold of 0.5 seconds or more, shrinks its target
 * while pressed and swaps the colours of its images and gradient texts. Awake copies each image
 * and gradient colour into lists indexed like the serialized arrays, along with darkened versions,
 * and SetColor later writes one of those sets back. The pointer handlers start a press timer.
 * Update ends the timer either by running the long-press callback once the time is reached or by
 * dropping the press when the pointer drifts too far. SetDisableColor may be called before Awake;
 * the request is stored and replayed at the end of Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 長押しする事が出来るボタンのコントロールクラス
/// </summary>
public class LongPressButtonCtrl : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    #region フィールド
    /// <summary>長押し判定をする時間</summary>
    private static readonly float   LONG_PRESS_TIME                 = 0.5f;
    /// <summary>長押しをキャンセルする移動量</summary>
    private static readonly float   LONG_PRESS_CANCEL_MOVE_AMOUNT   = 20.0f;
    /// <summary>長押しをキャンセルする移動量（2乗値）</summary>
    private static readonly float   LONG_PRESS_CANCEL_MOVE_AMOUNT_SQR = LONG_PRESS_CANCEL_MOVE_AMOUNT * LONG_PRESS_CANCEL_MOVE_AMOUNT;
    /// <summary>
    /// Multiplier for the RGB channels of the pressed colour set built in Awake; alpha is kept.
    /// With 0.5, an image colour of (1, 0.8, 0.2) becomes (0.5, 0.4, 0.1).
    /// </summary>
    [SerializeField]                private float                   m_DownColorRate         = 0.5f;
    /// <summary>
    /// Same multiplier for the disabled colour set that SetDisableColor applies.
    /// </summary>
    [SerializeField]                private float                   m_DisableColorRate      = 0.5f;
    /// <summary>拡縮対象のRectTransform</summary>
    [SerializeField]                private RectTransform           m_RectTransform         = null;
    /// <summary>拡縮させないオブジェクト</summary>
    [SerializeField]                private GameObject[]            m_NonScaleObjs          = null;
    /// <summary>色の変更対象のImageコンポーネント</summary>
    [SerializeField]                private Image[]                 m_Images                = null;
    /// <summary>色の変更対象のText</summary>
    [SerializeField]                private UiGradation2D[]         m_TextGrads             = null;
    /// <summary>
    /// Inverse of the pressed scale, recomputed in OnPointerDown and given to every object in
    /// m_NonScaleObjs.
    /// </summary>
    private   Vector3                       m_CorrectionScale       = Vector3.one;
    /// <summary>
    /// Scales of m_RectTransform at rest and while pressed; OnPointerDown divides the first by the
    /// second per axis, so the pressed scale needs non-zero components.
    /// </summary>
    private   Vector3                       m_NormalScale           = new Vector3( 1.0f, 1.0f, 1.0f );
    private   Vector3                       m_DownScale             = new Vector3( 0.95f, 0.95f, 0.95f );
    /// <summary>元の色</summary>
    private   List<Color>                   m_OrgColorImage         = null;
    /// <summary>ホールド中の色</summary>
    private   List<Color>                   m_DownColorImage        = null;
    /// <summary>無効の色</summary>
    private   List<Color>                   m_DisableColorImage     = null;
    /// <summary>元の色</summary>
    private   List<Color32>                 m_OrgColorTextL         = null;
    /// <summary>元の色</summary>
    private   List<Color32>                 m_OrgColorTextR         = null;
    /// <summary>ホールド中の色</summary>
    private   List<Color32>                 m_DownColorTextL        = null;
    /// <summary>ホールド中の色</summary>
    private   List<Color32>                 m_DownColorTextR        = null;
    /// <summary>無効の色</summary>
    private   List<Color32>                 m_DisableColorTextL     = null;
    /// <summary>無効の色</summary>
    private   List<Color32>                 m_DisableColorTextR     = null;
    /// <summary>無効の色を使用するか</summary>
    private   bool                          m_IsUseDisableColor     = false;
    /// <summary>ボタンが操作可能かどうか</summary>
    private   bool                          m_Interactive           = true;
    /// <summary>初期化が完了しているか</summary>
    private   bool                          m_IsInitialized         = false;
    /// <summary>初期化前にSetDisableColorが呼び出されたかどうか</summary>
    private   bool                          m_RequestApplyDisableColor  = false;
    /// <summary>
    /// Optional callbacks; each is checked for null before it runs, and calling a setter again
    /// replaces the previous callback.
    /// </summary>
    private   System.Action                 m_OnPointerClickCallback = null;
    private   System.Action                 m_OnPointerLongPressCallback = null;
    private   System.Action                 m_OnPointerUpCallback = null;
    /// <summary>
    /// Seconds the current press has lasted; Update adds to it only while pressed is true, so it
    /// stops growing once the long press fires or is cancelled.
    /// </summary>
    private           float                 m_PressTime         = 0.0f;
    /// <summary>
    /// Screen position where the press began, which Update compares against the current pointer
    /// position to detect drift.
    /// </summary>
    private           Vector3               m_StartClickPos     = new Vector3();
    private   BaseDebug                     m_BaseDebug         = new BaseDebug();
    #endregion

    #region プロパティ
    /// <summary>無効の色を使用するかどうか</summary>
    public bool IsUseDisableColor{ get{ return( m_IsUseDisableColor ); } }
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        this.m_BaseDebug.on = false;

        // 配列の数だけリストに要素を追加
        m_OrgColorImage         = new List<Color>();
        m_DownColorImage        = new List<Color>();
        m_DisableColorImage     = new List<Color>();
        // Each list gets one entry per array slot, null slots included, so index i in a list
        // always matches index i in m_Images and SetColor can use the same index for both.
        for ( int count = 0; count < m_Images.Length; count++ )
        {
            m_OrgColorImage.Add( new Color() );
            m_DownColorImage.Add( new Color() );
            m_DisableColorImage.Add( new Color());
        }

        // 配列の数だけ要素セット
        for ( int count = 0; count < m_Images.Length; count++ )
        {
            // A null slot keeps the default zero colour in every list; SetColor skips the same
            // slots, so those values are never written to anything.
            if ( m_Images[count] == null ) {  continue; }

            m_DownColorImage[count]     = CreateColorFade( m_Images[count].color, m_DownColorRate );
            m_DisableColorImage[count]  = CreateColorFade( m_Images[count].color, m_DisableColorRate );
            m_OrgColorImage[count]      = m_Images[count].color;
        }

        // 配列の数だけリストに要素を追加
        m_OrgColorTextL         = new List<Color32>();
        m_OrgColorTextR         = new List<Color32>();
        m_DownColorTextL        = new List<Color32>();
        m_DownColorTextR        = new List<Color32>();
        m_DisableColorTextL     = new List<Color32>();
        m_DisableColorTextR     = new List<Color32>();
        // Six lists for the left and right gradient colours, sized the same way so they stay
        // parallel to m_TextGrads.
        for ( int count = 0; count < m_TextGrads.Length; count++ )
        {
            m_OrgColorTextL.Add( new Color32() );
            m_OrgColorTextR.Add( new Color32() );
            m_DownColorTextL.Add( new Color32() );
            m_DownColorTextR.Add( new Color32() );
            m_DisableColorTextL.Add( new Color32() );
            m_DisableColorTextR.Add( new Color32() );
        }

        // 配列の数だけ要素セット
        for ( int count = 0; count < m_TextGrads.Length; count++ )
        {
            if ( m_TextGrads[count] == null ) {  continue; }

            m_OrgColorTextL[count]      = m_TextGrads[count].ColorLeft;
            m_OrgColorTextR[count]      = m_TextGrads[count].ColorRight;
            m_DownColorTextL[count]     = CreateColor32Fade( m_TextGrads[count].ColorLeft, m_DownColorRate );
            m_DownColorTextR[count]     = CreateColor32Fade( m_TextGrads[count].ColorRight, m_DownColorRate );
            m_DisableColorTextL[count]  = CreateColor32Fade( m_TextGrads[count].ColorLeft, m_DisableColorRate );
            m_DisableColorTextR[count]  = CreateColor32Fade( m_TextGrads[count].ColorRight, m_DisableColorRate );
        }

        //--------------------------------
        m_IsInitialized = true;
        // Replays a SetDisableColor call made before this point. isForce is required because
        // m_IsUseDisableColor already holds the requested value, so the unforced check would skip
        // the call.
        if ( m_RequestApplyDisableColor == true )
        {
            SetDisableColor( m_IsUseDisableColor, true );
            m_RequestApplyDisableColor = false;
        }
        //--------------------------------
    }

    /// <summary>
    /// クリック時のコールバック設定
    /// </summary>
    public void SetOnPointerClickCallback( System.Action a_OnPointerClickCallback )
    {
        m_OnPointerClickCallback = a_OnPointerClickCallback;
    }

    /// <summary>
    /// 長押しのコールバック設定
    /// </summary>
    public void SetOnPointerLongPressCallback( System.Action a_OnPointerLongPressCallback )
    {
        m_OnPointerLongPressCallback = a_OnPointerLongPressCallback;
    }

    /// <summary>
    /// 指を離した時のコールバック設定
    /// </summary>
    public void SetOnPointerUpCallback( System.Action a_OnPointerUpCallback )
    {
        m_OnPointerUpCallback = a_OnPointerUpCallback;
    }

    /// <summary>
    /// True from pointer down until the press ends by long press, drift, pointer up or click.
    /// </summary>
    public bool pressed { get; private set; }

    void Update()
    {
        if ( pressed )
        {
            m_PressTime += Time.deltaTime;
            // The long-press callback runs in the frame where the accumulated time reaches 0.5
            // seconds. Clearing pressed afterwards makes it run at most once per press.
            if ( m_PressTime >= LONG_PRESS_TIME )
            {
                if ( m_OnPointerLongPressCallback != null )
                {
                    m_OnPointerLongPressCallback();
                }

                m_BaseDebug.Log( "long" );

                pressed = false;
            }
            else if( (Input.mousePosition - m_StartClickPos).sqrMagnitude >= LONG_PRESS_CANCEL_MOVE_AMOUNT_SQR )
            {
                // The pointer moved 20 pixels or more from its start (a squared distance of 400 or
                // more), so the hold is dropped. m_PressTime stays below 0.5, so a later
                // OnPointerClick treats the press as a tap.
                pressed = false;
            }
        }
    }

    /// <summary>
    /// 指が触れた瞬間に呼ばれる
    /// </summary>
    public void OnPointerDown( PointerEventData eventData )
    {
        // The press is armed before the interactive check, so Update counts the hold and can run
        // the long-press callback even while the button is non-interactive.
        pressed = true;
        m_PressTime = 0.0f;

        m_BaseDebug.Log( "down" );
        m_StartClickPos = Input.mousePosition;

        // 無効モードなら何もしない
        if ( m_Interactive == false )
        {
            return;
        }

        m_RectTransform.localScale = m_DownScale;

        // 親の影響で変になってしまうので、リセットしておく
        m_CorrectionScale.x = m_NormalScale.x / m_DownScale.x;
        m_CorrectionScale.y = m_NormalScale.y / m_DownScale.y;
        m_CorrectionScale.z = m_NormalScale.z / m_DownScale.z;
        if ( m_NonScaleObjs != null )
        {
            for ( int count = 0; count < m_NonScaleObjs.Length; count++ )
            {
                 m_NonScaleObjs[count].transform.localScale = m_CorrectionScale;
            }
        }
    }

    /// <summary>
    /// クリック時に呼ばれる
    /// </summary>
    public void OnPointerClick( PointerEventData eventData )
    {
        // Unity's EventSystem delivers OnPointerUp before OnPointerClick, so scale and colours are
        // normally already restored when this runs. The objects in m_NonScaleObjs are reset only
        // in OnPointerUp.
        pressed = false;

        // 無効モードなら何もしない
        if ( m_Interactive == false )
        {
            return;
        }
        
        m_RectTransform.localScale = m_NormalScale;

        // 無効色を使用する場合、元の色に戻す必要がない
        if ( m_IsUseDisableColor == false )
        {
            RestoreColor();
        }
        
        // A click after a hold of 0.5 seconds or more has already had its long-press callback
        // run by Update, so neither callback runs here.
        if ( m_PressTime >= LONG_PRESS_TIME )
        {
            m_BaseDebug.Log( "long" );
        }
        else
        {
            // A hold that ended under 0.5 seconds counts as a tap, including one dropped because
            // of drift.
            if ( m_OnPointerClickCallback != null )
            {
                m_OnPointerClickCallback();
            }
            m_BaseDebug.Log( "short" );
        }

        m_BaseDebug.Log( "up" );

        // Cleared for the next press; OnPointerDown clears it as well.
        m_PressTime = 0.0f;
    }

    /// <summary>
    /// 指が離れた瞬間に呼ばれる
    /// </summary>
    public void OnPointerUp( PointerEventData eventData )
    {
        // Ends the hold timing even when the button is non-interactive, so releasing before 0.5
        // seconds stops the long-press callback from running.
        pressed = false;

        // 無効モードなら何もしない
        if ( m_Interactive == false )
        {
            return;
        }

        // Undoes OnPointerDown: the target returns to normal scale, and the protected objects go
        // back to 1 because the correction is no longer needed.
        m_RectTransform.localScale = m_NormalScale;
        if ( m_NonScaleObjs != null )
        {
            for ( int count = 0; count < m_NonScaleObjs.Length; count++ )
            {
                 m_NonScaleObjs[count].transform.localScale = m_NormalScale;
            }
        }

        // 無効色を使用する場合、元の色に戻す必要がない
        if ( m_IsUseDisableColor == false )
        {
            RestoreColor();
        }

        // Runs after every release of an interactive button, whether the press counted as a tap, a
        // long press or a cancelled hold.
        if ( m_OnPointerUpCallback != null )
        {
            m_OnPointerUpCallback();
        }
    }

    /// <summary>
    /// ボタンが操作出来るかどうかを設定する
    /// </summary>
    public void SetInteractive( bool value )
    {
        // Gates the scale changes, the colour restore and the click and up callbacks in the
        // pointer handlers. It changes no colours itself; that is SetDisableColor's job.
        m_Interactive = value;
    }

    /// <summary>
    /// 色をセットする
    /// </summary>
    private void SetColor( List<Color> imageColor, List<Color32> textColorL, List<Color32> textColorR )
    {
        // イメージの色を変える
        for ( int count = 0; count < m_Images.Length; count++ )
        {
            // The colour lists are indexed by the same position as the arrays, so Awake must have
            // built them before this runs.
            if ( m_Images[count] == null ) {  continue; }

            m_Images[count].color   = imageColor[count];
        }

        for ( int count = 0; count < m_TextGrads.Length; count++ )
        {
            if ( m_TextGrads[count] == null ) {  continue; }

            m_TextGrads[count].ColorLeft    = textColorL[count];
            m_TextGrads[count].ColorRight   = textColorR[count];
        }
    }

    /// <summary>
    /// 色を元に戻す
    /// </summary>
    private void RestoreColor()
    {
        SetColor( m_OrgColorImage, m_OrgColorTextL, m_OrgColorTextR );
    }

    /// <summary>
    /// テキストの元のグラデーションカラーを変更
    /// </summary>
    public void SetOriginalTextGradationColor( int index, Color topColor, Color bottomColor )
    {
        m_TextGrads[index].ColorLeft    = topColor;
        m_TextGrads[index].ColorRight   = bottomColor;
        // If this is called before Awake, the cached lists are still null, so only the component
        // changes and Awake later records these colours as the originals. After Awake, the
        // original, pressed and disabled entries for this index are rebuilt from the values read
        // back from the component.
        if ( m_OrgColorTextL != null && m_OrgColorTextR != null )
        {
            m_OrgColorTextL[index]  = m_TextGrads[index].ColorLeft;
            m_OrgColorTextR[index]  = m_TextGrads[index].ColorRight;
        }
        if ( m_DownColorTextL != null && m_DownColorTextR != null )
        {
            m_DownColorTextL[index] = CreateColor32Fade( m_TextGrads[index].ColorLeft, m_DownColorRate );
            m_DownColorTextR[index] = CreateColor32Fade( m_TextGrads[index].ColorRight, m_DownColorRate );
        }
        if ( m_DisableColorTextL != null && m_DisableColorTextR != null )
        {
            m_DisableColorTextL[index]  = CreateColor32Fade( m_TextGrads[index].ColorLeft, m_DisableColorRate );
            m_DisableColorTextR[index]  = CreateColor32Fade( m_TextGrads[index].ColorRight, m_DisableColorRate );
        }
    }

    /// <summary>
    /// 無効の色を適用させる
    /// </summary>
    public void SetDisableColor( bool disable, bool isForce = false )
    {
        // 既に要求された状態である場合は、何もしない
        if ( m_IsUseDisableColor != disable || isForce == true )
        {
            // Storing the flag first lets Awake replay it and lets the pointer handlers skip
            // RestoreColor while the disabled colours are showing.
            m_IsUseDisableColor = disable;

            // 初期化が完了していない場合
            if ( m_IsInitialized == false )
            {
                m_RequestApplyDisableColor = true;
            }
            else if ( disable == true )
            {
                SetColor( m_DisableColorImage, m_DisableColorTextL, m_DisableColorTextR );
            }
            else
            {
                RestoreColor();
            }
        }
    }
    
    private Color CreateColorFade( Color color, float rate )
    {
        // Scales RGB by rate and keeps alpha: (0.8, 0.6, 0.4, 1) at rate 0.5 gives (0.4, 0.3, 0.2,
        // 1).
        return new Color( color.r * rate, color.g * rate, color.b * rate, color.a );
    }

    private Color32 CreateColor32Fade( Color32 color, float rate )
    {
        // Byte version of the same fade. The cast drops the fraction, so 255 at rate 0.5 gives 127
        // and 3 gives 1.
        return new Color32( (byte)(color.r * rate), (byte)(color.g * rate), (byte)(color.b * rate), color.a );
    }
}
