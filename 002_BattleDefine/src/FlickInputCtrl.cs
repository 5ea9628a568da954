/*
 * Tracks a pointer drag on a UI element and reports, through the flick callback, the offset from
 * the drag start to the latest pointer position. Pointer down clears the state and begin drag
 * records the start. Each drag event sets the flick flag and end point, and reports the offset
 * live unless the current scene is PARTY. Pointer up reports the final offset if a drag happened.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;


/// <summary>
/// 触ったり、フリックしたりしたコールバックを実装する
/// </summary>
public class FlickInputCtrl :
    MonoBehaviour,
    IBeginDragHandler,
    IDragHandler,
    IPointerDownHandler,
    IPointerUpHandler
{
    // フリック、ドラッグ開始位置・終了位置
    Vector2 m_StartPoint;
    Vector2 m_EndPoint;
    // フリック、ドラッグそれぞれのコールバック
    Action<Vector2> m_CallBackFlick;
    Action<Vector2> m_CallBackMove;
    // フリックしたかの判定
    bool m_IsFlick;

    #region Public API

    /// <summary>
    /// フリック時に呼ぶコールバック
    /// </summary>
    public void SetCallbackFlick(Action<Vector2> callBackFlick)
    {
        m_CallBackFlick = callBackFlick;
    }

    /// <summary>
    /// ドラッグした時に呼ぶコールバック
    /// </summary>
    public void SetCallbackMove(Action<Vector2> callBackMove)
    {
        m_CallBackMove = callBackMove;
    }

    /// <summary>
    /// 押した時
    /// </summary>
    public void OnPointerDown(PointerEventData e)
    {
        // Clearing the flag here means a tap with no drag reports nothing on release.
        m_IsFlick = false;
        m_StartPoint = Vector2.zero;
        m_EndPoint = Vector2.zero;
    }

    /// <summary>
    /// 指を離した時
    /// </summary>
    public void OnPointerUp(PointerEventData e)
    {
        // フリックしたら、
        if (m_IsFlick
            && m_CallBackFlick != null)
        {
            m_CallBackFlick(m_EndPoint - m_StartPoint);
        }
        m_StartPoint = Vector2.zero;
        m_EndPoint = Vector2.zero;
    }

    /// <summary>
    /// ドラッグを開始した時
    /// </summary>
    public void OnBeginDrag(PointerEventData e)
    {
        // A drag starts from the point where dragging began, not where the pointer went down, so
        // the offset excludes the movement before the drag threshold.
        m_StartPoint = e.position;
        m_EndPoint = Vector2.zero;
    }


    /// <summary>
    /// ドラッグした時
    /// </summary>
    public void OnDrag(PointerEventData e)
    {
        m_IsFlick = true;
        m_EndPoint = e.position;
        // In the PARTY scene only the release reports the offset. Elsewhere the callback fires on
        // every drag event and once more on release.
        if (SA.m_SQManager.GetCurrentSQ() == SQManager.SQ.PARTY)
        {
            // 必要なし
            return;
        }
        if (m_CallBackFlick != null)
        {
            m_CallBackFlick(m_EndPoint - m_StartPoint);
        }
    }

    /// <summary>
    /// Stays true after release until the next pointer down, so it can still be read after
    /// OnPointerUp.
    /// </summary>
    public bool IsFlick()
    {
        return m_IsFlick;
    }

    #endregion
}
