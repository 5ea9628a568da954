/*
 * Displays a character emote image on a UI canvas and lets the player drag, pinch-scale, tween and
 * tap it. Init must run first, because it caches the Animator, the RectTransform and the parent
 * Canvas and builds the click and gaze rectangles from SVO.on_view_chara, which later calls read.
 * Open and close requests are either applied at once through Animator triggers or queued and
 * settled by Update once the Animator sits in CloseLoop or OpenLoop. On pointer-up the code checks
 * whether a gaze rectangle covers the screen; Update then times that gaze and fires the zoom
 * callback, while any move, scale or tween clears it. Canvas-local target positions pass through
 * SlidePosition, which adds the viewed character's offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// エモート画像表示クラス
/// </summary>
public partial class EmoteRenderImageCtrl : MonoBehaviour, IPointerClickHandler, IPointerUpHandler
{
    [SerializeField]
    private RectTransform m_ImageRectTransform = null;

    /// <summary>
    /// Released through UnloadPSB in OnDestroy, and recoloured by OpenRq and CloseRq in step-update
    /// mode.
    /// </summary>
    [SerializeField]
    public EmoteCtrl m_EmoteCtrl = null;
    private Animator m_Animator;
    private RectTransform m_rectTransform;
    private Canvas m_MainCanvas;
    /// <summary>
    /// Current uniform scale that Scaling builds on; SetScale and every position tween overwrite
    /// it, so pinch scaling resumes from the new value.
    /// </summary>
    private float m_Scale;
    private RectTransform m_MainCanvasRect = null;

    /// <summary>
    /// エモートのデフォルトスケール
    /// </summary>
    public Vector3 m_DefaultScale { get; private set; }

    [SerializeField]
    public const float SCALE_MAX = 4f;
    /// <summary>
    /// 本文行枚数時エモートスケール
    /// </summary>
    [SerializeField]
    public const float BURNISH_SCALE = 2.6f;
    /// <summary>
    /// 水平スケール最低値
    /// </summary>
    [SerializeField]
    public const float HORIZONTAL_SCALE_MIN = 1f;
    
    /// <summary>
    /// 垂直スケール最低値
    /// </summary>
    [SerializeField]
    public const float VERTICAL_SCALE_MIN = 1f;

    /// <summary>
    /// Drag multiplier used by Move only for Screen Space Overlay canvases; other render modes use
    /// a fixed 0.1 instead.
    /// </summary>
    [SerializeField]
    private float MOVE_POWER = 768;
    /// <summary>
    /// Multiplier for the Scaling input; because it is negative by default, a positive input
    /// shrinks the emote and a negative one enlarges it.
    /// </summary>
    [SerializeField]
    private float SCALE_POWER = -2f;
    /// <summary>
    /// Pending open and close requests, set by OpenRq and CloseRq when SVO.m_EmoteStepUpdate is
    /// false and consumed by Update; setting one clears the other.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;
    /// <summary>
    /// Built by InitDecisionRects in the image's local space. Index 0 is the fallback area in
    /// OnPointerClick and the reference area for Move's clamping, so Move needs at least one entry.
    /// </summary>
    private List<Rect> m_ClickRects = new List<Rect>();
    /// <summary>
    /// Holds -1 when nothing is gazed at, otherwise the 1-based index of the gaze rectangle found
    /// by IsOnViewZoomUpPoint; this is the value the zoom callback receives.
    /// </summary>
    private int m_GazingRectId = -1;
    private float m_GazingTime;
    private Action<int> m_ClickCallback;
    private Action<int> m_GazeCallback;
    /// <summary>
    /// Seconds a gaze must last before the zoom callback fires. While nothing is gazed at, Update
    /// re-rolls it between 3 and 5 every frame, so each gaze gets a fresh random delay.
    /// </summary>
    private float m_Const_Gazing_Time = 3f;
    private List<Rect> m_GazeRects = new List<Rect>();
    private BaseDebug m_baseDebug = new BaseDebug();

    /// <summary>
    /// ウィンドウの向き
    /// </summary>
    public enum WindowDirection
    {
        /// <summary>
        /// 左方向の縦型
        /// </summary>
        Vertical_From_Orientation_Right,
        /// <summary>
        /// 右方向の縦型
        /// </summary>
        Vertical_From_Orientation_Left,
        /// <summary>
        /// 横型
        /// </summary>
        Horizontal,
    }

    /// <summary>
    /// Picks the minimum scale in Scaling and, when not Horizontal, makes Move swap the click
    /// area's width and height.
    /// </summary>
    private WindowDirection m_WindowDirection = WindowDirection.Horizontal;


    /// <summary>
    /// ウィンドウの向き
    /// </summary>
    public WindowDirection windowDirection
    {
        get
        {
            return m_WindowDirection;
        }
        set
        {
            m_WindowDirection = value;
        }
    }

    /// <summary>
    /// Tween durations are these multipliers times Time.fixedDeltaTime; with a fixed step of 0.02 s
    /// a move takes 1.2 s and a scale change 0.24 s.
    /// </summary>
    public const float ROTATE_ANIMATION_SPEED = 60f;
    public const float SCALE_SPEED = 12f;
    // 配置位置情報
    public static Vector3 AT_CENTER_POSITION = new Vector3(0f, -555f, 0f);
    /// <summary>
    /// Canvas-local anchored targets; the tween methods pass all of them through SlidePosition
    /// except the vertical view position and its negation.
    /// </summary>
    public static Vector3 AT_LEFT_POSITION = new Vector3(-224f, -555f, 0f);
    public static Vector3 AT_RIGHT_POSITION = new Vector3(224f, -555f, 0f);
    public static Vector3 AT_RIGHT_EDGE_POSITION = new Vector3(424f, -555f, 0f);
    public static Vector3 AT_CHARA_VIEW_VERTICAL_POSITION = new Vector3(260f, 0f, 0f);
    public static Vector3 AT_CHARA_EQUIP_POSITION = new Vector3(-370f, -555f, 0f);
    public static Vector3 AT_ACCESSORY_LIST_POSITION = new Vector3(-323f, -555f, 0f);
    public static Vector3 AT_CHARA_REVISE_POSITION = new Vector3(-420f, -555f, 0f);
    public static Vector3 AT_REQUEST_POSITION = new Vector3(-64f, -280f, 0);
    public static Vector3 AT_MYPAGE_POSITION = new Vector3(-165f, -555f, 0f);
    public static Vector3 AT_BURNISH_ZOOM_POSITION = new Vector3(0, -720f, 0);
    public static Vector3 AT_SHOP_POSITION = new Vector3(-323f, -555f, 0);
    public static Vector3 AT_EXCHANGE_POSITION = new Vector3(-341.4f, -611.5f, 0);
    public static Vector3 AT_ARCHIVE_POSITION = new Vector3(-390f, -555f, 0);
    private const float WINDOW_SCALE_IN_CHARACTER_LARGE = 0.5f;
    private const float WINDOW_SCALE_IN_CHARACTER_SMALL = 0.6f;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        m_Animator = GetComponent<Animator>();
        m_rectTransform = GetComponent<RectTransform>();
        if (m_MainCanvas == null)
            m_MainCanvas = GetComponentInParent<Canvas>();

        // The default scale comes from OutGameConst.normalEmoteScale rather than from the prefab,
        // and m_Scale starts from its y component.
        m_rectTransform.localScale = OutGameConst.normalEmoteScale;
        m_MainCanvasRect = m_MainCanvas.GetComponent<RectTransform>();
        m_DefaultScale = m_rectTransform.localScale;
        m_Scale = m_DefaultScale.y;
        // The rectangles are rebuilt from whichever character SVO.on_view_chara holds at this
        // moment.
        InitDecisionRects();

        // view_emote_by_render_rexture フラグに従う.
        if( SVO.view_emote_by_render_rexture == false )
        { 
            // With render-texture display turned off, the RawImage starts without a texture;
            // SetTexture can still assign one later.
            this.m_ImageRectTransform.GetComponent<RawImage>().texture = null;
        }
        m_baseDebug.on = true;
    }

    /// <summary>
    /// 矩形を初期化
    /// </summary>
    public void InitDecisionRects()
    {
        // クリック検知用の矩形
        m_ClickRects.Clear();
        // Each area_rect holds x, y, width and height in that order, matching the Rect
        // constructor. The lists are cleared first, so a repeated call for another character
        // leaves no stale areas behind.
        for (int i = 0; i < SVO.on_view_chara.m_chara_touch_rect_mast_VOs.Count; i++)
        {
            m_ClickRects.Add(new Rect(
                SVO.on_view_chara.m_chara_touch_rect_mast_VOs[i].area_rect[0],
                SVO.on_view_chara.m_chara_touch_rect_mast_VOs[i].area_rect[1],
                SVO.on_view_chara.m_chara_touch_rect_mast_VOs[i].area_rect[2],
                SVO.on_view_chara.m_chara_touch_rect_mast_VOs[i].area_rect[3]));
        }
        // 拡大注目されているか検知する矩形
        m_GazeRects.Clear();
        // Gaze rectangles keep the master's order, and IsOnViewZoomUpPoint reports a match as its
        // position in this list plus one.
        for (int i = 0; i < SVO.on_view_chara.m_chara_zoom_rect_mast_VOs.Count; i++)
        {
            m_GazeRects.Add(new Rect(
                SVO.on_view_chara.m_chara_zoom_rect_mast_VOs[i].area_rect[0],
                SVO.on_view_chara.m_chara_zoom_rect_mast_VOs[i].area_rect[1],
                SVO.on_view_chara.m_chara_zoom_rect_mast_VOs[i].area_rect[2],
                SVO.on_view_chara.m_chara_zoom_rect_mast_VOs[i].area_rect[3]));
        }
    }

    /// <summary>
    /// 消去
    /// </summary>
    void OnDestroy()
    {
        if (m_EmoteCtrl != null)
        {
            m_EmoteCtrl.UnloadPSB();
        }
    }

    /// <summary>
    /// テクスチャ割り当て
    /// </summary>
    /// <param name="tex">割り当てるテクスチャ</param>
    public void SetTexture(Texture tex)
    {
        // A null texture is ignored so the current image stays; a missing RawImage is skipped in
        // the same way.
        if (tex == null)
        {
            return;
        }
        RawImage image = this.m_ImageRectTransform.GetComponent<RawImage>();
        if (image != null)
        {
            image.texture = tex;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // A queued open fires only once the Animator has settled in CloseLoop, and a queued close
        // only once it is in OpenLoop, so neither trigger is set during a transition.
        if (m_OpenRq == true && IsClose() == true)
        {
            Open();
            m_OpenRq = false;
        }
        if (m_CloseRq == true && IsOpen() == true)
        {
            Close();
            m_CloseRq = false;
        }
        // While a gaze id is held, time accumulates. When it reaches the random threshold, the
        // callback gets the id and the id is cleared, so the next frame resets the timer. With no
        // callback set, the id stays and the time keeps growing.
        if (m_GazingRectId >= 0)
        {
            if (m_GazingTime >= m_Const_Gazing_Time)
            {
                if (m_GazeCallback != null)
                {
                    m_GazeCallback(m_GazingRectId);
                    m_GazingRectId = -1;
                }
            }
            m_GazingTime += Time.deltaTime;
        }
        else
        {
            m_Const_Gazing_Time = UnityEngine.Random.Range(3f, 5f);
            m_GazingTime = 0;
        }
    }

    /// <summary>
    /// 位置を取得
    /// </summary>
    /// <returns>取得した位置</returns>
    public Vector3 GetPosition()
    {
        return m_rectTransform.anchoredPosition;
    }

    /// <summary>
    /// 位置を設定
    /// </summary>
    /// <param name="pos">設定する位置</param>
    public void SetPosition(Vector3 pos)
    {
        // Sets the anchored position plus the character offset; SetPositionRaw skips the offset.
        pos = SlidePosition(pos);
        m_rectTransform.anchoredPosition = pos;
    }

    /// <summary>
    /// 位置を設定（生）
    /// </summary>
    /// <param name="pos">設定する位置</param>
    public void SetPositionRaw(Vector3 pos)
    {
        m_rectTransform.anchoredPosition = pos;
    }

    /// <summary>
    /// スケールを設定
    /// </summary>
    /// <param name="scale">設定する値</param>
    public void SetScale(float scale)
    {
        SetScale(new Vector3(scale, scale, 1f));
    }

    /// <summary>
    /// スケールを設定
    /// </summary>
    /// <param name="scale">設定する値</param>
    public void SetScale(Vector3 scale)
    {
        // m_Scale takes only x, so after a non-uniform vector Scaling continues from the x value.
        m_Scale = scale.x;
        m_rectTransform.localScale = scale;
    }

    /// <summary>
    /// 回転を設定
    /// </summary>
    /// <param name="rotate">設定する値</param>
    public void SetRotation(Vector3 rotate)
    {
        m_rectTransform.localRotation = Quaternion.Euler(rotate);
    }

    /// <summary>
    /// アニメーションで画面中央に配置
    /// </summary>
    public void TweenCenterPosition()
    {
        // The slid centre is converted from canvas-local to world space because the iTween MoveTo
        // call here moves in world space.
        Vector3 tmpPosition = SlidePosition(AT_CENTER_POSITION);
        iTween.MoveTo(gameObject, m_MainCanvasRect.TransformPoint(tmpPosition), Time.fixedDeltaTime * ROTATE_ANIMATION_SPEED);
        iTween.ScaleTo(gameObject, this.m_DefaultScale, Time.fixedDeltaTime * SCALE_SPEED);
        // m_Scale takes the target value at once rather than when the tween ends, and the gaze is
        // cleared because the image is moving.
        m_Scale = m_DefaultScale.x;
        m_GazingRectId = -1;
    }

    /// <summary>
    /// アニメーションで画面の縦型左側(メイン右)に移動
    /// </summary>
    public void TweenVerticalLeftPosition()
    {
        iTween.MoveTo(gameObject, m_MainCanvasRect.TransformPoint(AT_CHARA_VIEW_VERTICAL_POSITION), Time.fixedDeltaTime * ROTATE_ANIMATION_SPEED);
        iTween.ScaleTo(gameObject, m_DefaultScale, Time.fixedDeltaTime * SCALE_SPEED);
        m_Scale = m_DefaultScale.x;
        m_GazingRectId = -1;
    }

    /// <summary>
    /// アニメーションで画面の縦型右側(メイン左)に移動
    /// </summary>
    public void TweenVerticalRightPosition()
    {
        // Mirrors the left vertical target: (260,0,0) negated gives (-260,0,0). Neither vertical
        // target goes through SlidePosition.
        iTween.MoveTo(gameObject, m_MainCanvasRect.TransformPoint(AT_CHARA_VIEW_VERTICAL_POSITION*-1), Time.fixedDeltaTime * ROTATE_ANIMATION_SPEED);
        iTween.ScaleTo(gameObject, m_DefaultScale, Time.fixedDeltaTime * SCALE_SPEED);
        m_Scale = m_DefaultScale.x;
        m_GazingRectId = -1;
    }


    /// <summary>
    /// アニメーションで任意の座標に移動
    /// </summary>
    /// <param name="position">移動先の座標</param>
    public void TweenPosition( Vector3 position )
    {
        // Only the two vertical view positions bypass SlidePosition; any other target gets the
        // character offset.
        if (position != AT_CHARA_VIEW_VERTICAL_POSITION && position != AT_CHARA_VIEW_VERTICAL_POSITION * -1f)
        {
            // 俯瞰撮影用の座標は移動させない
            position = SlidePosition(position);
        }
        iTween.MoveTo(gameObject, m_MainCanvasRect.TransformPoint(position), Time.fixedDeltaTime * ROTATE_ANIMATION_SPEED);
        iTween.ScaleTo(gameObject, m_DefaultScale, Time.fixedDeltaTime * SCALE_SPEED);
        m_Scale = m_DefaultScale.x;
        m_GazingRectId = -1;
    }

    /// <summary>
    /// アニメーションで任意の回転に移動
    /// </summary>
    /// <param name="rotation">回転先</param>
    public void TweenRotation(Vector3 rotation)
    {
        iTween.RotateTo(gameObject, rotation, Time.fixedDeltaTime * ROTATE_ANIMATION_SPEED);
        m_GazingRectId = -1;
    }

    /// <summary>
    /// エモートの動きをリセット
    /// </summary>
    public void ResetTween()
    {
        // Stops every iTween running on this object, including moves, scales and rotations started
        // by the tween methods.
        iTween.Stop(gameObject);
        m_GazingRectId = -1;
    }

    /// <summary>
    /// エモートの回転をリセット
    /// </summary>
    public void ResetRotate()
    {
        gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.one);
    }

    /// <summary>
    /// 移動させる
    /// </summary>
    /// <param name="moveVector">移動方向ベクトル</param>
    public void Move(Vector2 moveVector)
    {
        Vector2 wallMax = new Vector2();
        Vector2 wallMin = new Vector2();
        // Bounds from GetMaxMinPosition are used only by the overlay early-out below.
        GetMaxMinPosition(out wallMin, out wallMax);
        Vector2 canvasSize;
        // Canvas size in world units, found by multiplying the rect size by the canvas scale.
        canvasSize.x = m_MainCanvasRect.rect.width * m_MainCanvasRect.localScale.x;
        canvasSize.y = m_MainCanvasRect.rect.height * m_MainCanvasRect.localScale.y;

        // In overlay mode the input is multiplied by MOVE_POWER and the whole move is skipped if
        // any of the four bound tests holds; other render modes only scale it by 0.1.
        if (m_MainCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            moveVector *= MOVE_POWER;
            if (wallMax.x + moveVector.x >= 0 || wallMin.x + moveVector.x <= canvasSize.x ||
                wallMax.y + moveVector.y >= 0 || wallMin.y + moveVector.y <= canvasSize.y)
                return;
        }
        else
        {
            moveVector *= 0.1f;
        }

        m_rectTransform.position += new Vector3(moveVector.x, moveVector.y);

        // Size of click area 0 in world units, using the canvas x scale for both axes times
        // m_Scale. For a vertical window the sides are swapped because the image is turned
        // sideways.
        Vector2 imageSize = new Vector2(m_ClickRects[0].width, m_ClickRects[0].height) * m_MainCanvasRect.localScale.x * m_Scale;
        if (m_WindowDirection != WindowDirection.Horizontal)
        {
            float tmp = imageSize.x;
            imageSize.x = imageSize.y;
            imageSize.y = tmp;
        }
        Vector2 clickCenter = m_ImageRectTransform.TransformPoint(m_ClickRects[0].center);
        // offset is the gap from the object's pivot to the centre of click area 0. Clamping the
        // pivot with it keeps that centre within canvas centre ± (canvas + area)/2; for example, a
        // canvas width of 1080 and an area width of 600 give ±840, so the area can leave the
        // canvas until only its edge still touches it.
        Vector2 offset = (Vector2)m_rectTransform.position - clickCenter;
        Vector2 halfClampSize = (canvasSize + imageSize) * 0.5f;
        Vector3 pos = new Vector3
        {
            x = Mathf.Clamp(m_rectTransform.position.x, m_MainCanvasRect.rect.center.x - halfClampSize.x + offset.x, m_MainCanvasRect.rect.center.x + halfClampSize.x + offset.x),
            y = Mathf.Clamp(m_rectTransform.position.y, m_MainCanvasRect.rect.center.y - halfClampSize.y + offset.y, m_MainCanvasRect.rect.center.y + halfClampSize.y + offset.y),
            z = m_rectTransform.position.z
        };
        m_rectTransform.position = pos;
        m_GazingRectId = -1;
    }

    /// <summary>
    /// 拡大・縮小する
    /// </summary>
    /// <param name="scale">スケール</param>
    public void Scaling(float scale)
    {
        // Example: m_Scale 2 and input 0.25 give 2 + 0.25 × -2 = 1.5, which is then applied to
        // localScale.
        m_Scale += scale * SCALE_POWER;
        float minScale = HORIZONTAL_SCALE_MIN;  // 最小値

        switch (m_WindowDirection)
        {
            case WindowDirection.Horizontal:
                minScale = HORIZONTAL_SCALE_MIN;
                break;
            case WindowDirection.Vertical_From_Orientation_Left:
            case WindowDirection.Vertical_From_Orientation_Right:
                minScale = VERTICAL_SCALE_MIN;
                break;
            default:
                break;
        }

        // At a limit, m_Scale is clamped and the method returns before writing localScale or
        // clearing the gaze. For example, at 1.2 an input of 0.5 gives 0.2, clamped to 1, while
        // the transform stays at 1.2.
        if (m_Scale <= minScale)
        {
            m_Scale = minScale;
            return;
        }
        else if (m_Scale >= SCALE_MAX)
        {
            m_Scale = SCALE_MAX;
            return;
        }
        Vector3 scl = new Vector3(m_Scale, m_Scale, 1f);

        m_rectTransform.localScale = scl;
        m_GazingRectId = -1;
    }

    /// <summary>
    /// 拡大確認矩形の中にスマホの画面が入ったか
    /// </summary>
    public void IsOnViewZoomUpPoint()
    {
        // The screen rectangle is built in world units, starting at the origin in overlay mode and
        // at the canvas rect's scaled min otherwise.
        float scale = m_MainCanvasRect.localScale.x;
        Rect worldScreenRect;
        if (m_MainCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            worldScreenRect = new Rect(Vector2.zero, m_MainCanvasRect.rect.size * scale);
        }
        else
        {
            worldScreenRect = new Rect(m_MainCanvasRect.rect.min * scale, m_MainCanvasRect.rect.size * scale);
        }
        
        // A gaze rectangle counts only when all four of its corners lie outside the screen and its
        // centre lies inside, that is, when it is enlarged past the screen edges around the
        // visible area. The first such rectangle wins; if none matches, the id becomes -1.
        for (int i = 0; i < m_GazeRects.Count; i++)
        {
            if (worldScreenRect.Contains(m_ImageRectTransform.TransformPoint(m_GazeRects[i].min.x, m_GazeRects[i].min.y, 0)))
            {
                continue;
            }
            if (worldScreenRect.Contains(m_ImageRectTransform.TransformPoint(m_GazeRects[i].max.x, m_GazeRects[i].max.y, 0)))
            {
                continue;
            }
            if (worldScreenRect.Contains(m_ImageRectTransform.TransformPoint(m_GazeRects[i].min.x, m_GazeRects[i].max.y, 0)))
            {
                continue;
            }
            if (worldScreenRect.Contains(m_ImageRectTransform.TransformPoint(m_GazeRects[i].max.x, m_GazeRects[i].min.y, 0)))
            {
                continue;
            }
            if (worldScreenRect.Contains(m_ImageRectTransform.TransformPoint(m_GazeRects[i].center.x, m_GazeRects[i].center.y, 0)))
            {
                // Stored 1-based, so the rectangle at index 0 reports 1.
                m_GazingRectId = i + 1;
                return;
            }
        }
        m_GazingRectId = -1;
    }

    /// <summary>
    /// クリックイベント
    /// </summary>
    /// <param name="e">クリックしたイベントデータ</param>
    public void OnPointerClick(PointerEventData e)
    {
        Vector3 pos;
        // For overlay canvases world space matches screen pixels, so the screen point is converted
        // directly; other modes need Camera.main to project it.
        if (m_MainCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            pos = m_ImageRectTransform.InverseTransformPoint(e.position);
        }
        else
        {
            Vector2 localPoint = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ImageRectTransform, e.position, Camera.main, out localPoint);
            pos = new Vector3(localPoint.x, localPoint.y, 0f);
        }

        // Areas from index 1 upward take priority: on the first pass every later area is tested,
        // and the first hit calls back with its area_no and returns. Area 0 is used only if none
        // of them hit or no callback is set, so a tap inside areas 0 and 2 reports area 2's
        // area_no.
        for (int i = 0; i < m_ClickRects.Count; i++)
        {
            if (i == 0)
            {
                for (int j = 1; j < m_ClickRects.Count; j++)
                {
                    if (m_ClickRects[j].Contains(new Vector2(pos.x, pos.y)))
                    {
                        if (m_ClickCallback != null)
                        {
                            m_ClickCallback((int)SVO.on_view_chara.m_chara_touch_rect_mast_VOs[j].area_no);
                            m_GazingRectId = -1;
                            return;
                        }
                    }
                }
            }
            if (m_ClickRects[i].Contains(new Vector2(pos.x, pos.y)))
            {
                if (m_ClickCallback != null)
                {
                    m_ClickCallback((int)SVO.on_view_chara.m_chara_touch_rect_mast_VOs[i].area_no);
                    m_GazingRectId = -1;
                }
            }
        }
    }
    /// <summary>
    /// Gaze detection runs on pointer-up so that it covers drags as well as taps.
    /// </summary>
    public void OnPointerUp(PointerEventData e)
    {
        // 注目チェックはドラッグでも使うので共通に持ってきた
        IsOnViewZoomUpPoint();
    }

    /// <summary>
    /// クリック時のコールバックを設定
    /// </summary>
    /// <param name="callback">コールバック</param>
    public void SetClickCallback(Action<int> callback)
    {
        m_ClickCallback = callback;
    }

    /// <summary>
    /// 拡大イベント時のコールバックを設定
    /// </summary>
    /// <param name="callback">コールバック</param>
    public void SetZoomUpCallback(Action<int> callback)
    {
        m_GazeCallback = callback;
    }

    /// <summary>
    /// エモートの表示を要求
    /// </summary>
    public void OpenRq()
    {
        // オープンしていた場合
        if (SVO.m_EmoteStepUpdate == true)
        {
            // In step-update mode the emote is shown at once: it is made opaque white and forced
            // open unless already settled in OpenLoop. Otherwise the request is queued for Update
            // and any pending close is dropped.
            if (IsOpen() == true)
            {
                return;
            }
            m_EmoteCtrl.SetColor(Color.white);

            m_Animator.SetTrigger("ForceOpen");
        }
        else
        {
            m_OpenRq = true;
            m_CloseRq = false;
        }
    }

    /// <summary>
    /// エモートが開かれているかを返す
    /// </summary>
    /// <returns>開かれているか</returns>
    public bool IsOpen()
    {
        // A transition counts as neither open nor closed, so IsOpen and IsClose can both return
        // false at the same time.
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// エモートの表示を開始
    /// </summary>
    public void Open()
    {
        // The object is activated before the trigger is set so that the Animator is running when
        // it receives it.
        gameObject.SetActive(true);
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// エモートの非表示を要求
    /// </summary>
    public void CloseRq()
    {
        // クローズしていた場合
        if (SVO.m_EmoteStepUpdate == true)
        {
            // Mirrors OpenRq: the emote is made fully transparent and its mouth animation stopped
            // before the forced close.
            if (IsClose() == true)
            {
                return;
            }
            m_EmoteCtrl.SetColor(new Color(1f, 1f, 1f, 0f));
            m_EmoteCtrl.StopTalkAnimation();

            m_Animator.SetTrigger("ForceClose");
        }
        else
        {
            m_OpenRq = false;
            m_CloseRq = true;
        }
    }

    /// <summary>
    /// エモートが閉じられているかを返す
    /// </summary>
    /// <returns>閉じられているか</returns>
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// エモートの非表示を開始
    /// </summary>
    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// 表示位置のスライドを行い、その結果の座標を返す
    /// </summary>
    /// <param name="position">
    /// スライド対象の座標
    /// </param>
    /// <returns>
    /// スライド結果
    /// </returns>
    public Vector3 SlidePosition(Vector3 position)
    {
        // Adds the viewed character's stare_position[0] and [1]; for example, (0,-555,0) with
        // (10,20) gives (10,-535,0). Without a position master the input comes back unchanged.
        if (SVO.on_view_chara.m_chara_image_position_mast_VO != null)
        {
            position.x += SVO.on_view_chara.m_chara_image_position_mast_VO.stare_position[0];
            position.y += SVO.on_view_chara.m_chara_image_position_mast_VO.stare_position[1];
        }

        return position;
    }
}
