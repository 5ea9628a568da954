/*
 * Measures how long the pointer is held on this object and reports when a press has lasted at
 * least two seconds. OnPointerDown stores the start time, and both OnPointerUp and any
 * IsActiveClear poll during the press update the elapsed time. The elapsed time keeps only its
 * largest value until Init resets it, so once it reaches two seconds IsActiveClear stays true.
 * Times come from Time.realtimeSinceStartup, which ignores Time.timeScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoCacheClearTouchCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Field

    /// <summary>
    /// キャッシュクリアを有効にする最大時間
    /// </summary>
    private const float TOUCH_MAX_SEC = 2.0f;

    /// <summary>
    /// タッチしたタイミングの時間
    /// </summary>
    private float m_TouchStartTime;

    /// <summary>
    /// 経過したタッチ時間
    /// </summary>
    private float m_ElapsedTouchTime;

    /// <summary>
    /// タッチ判定
    /// </summary>
    private bool m_IsTouching;

    #endregion // Field

    #region Mono

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        m_TouchStartTime = 0.0f;
        m_ElapsedTouchTime = 0.0f;
        m_IsTouching = false;
    }

    #endregion // Mono

    /// <summary>
    /// タッチによるキャッシュクリアを行うかどうか
    /// </summary>
    public bool IsActiveClear()
    {
        // タッチ中の場合は
        if (m_IsTouching)
        {
            // 現在のタッチと比較して大きかったら更新する
            SetElapsedTouchTime();
        }

        // Example: a press starting at 10.0 s gives 1.5 and false when polled at 11.5, and 2.1 and
        // true when polled at 12.1.
        return m_ElapsedTouchTime >= TOUCH_MAX_SEC;
    }

    #region Interface

    /// <summary>
    /// 画面にタッチ開始
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        // タッチ開始時間を保管する
        m_TouchStartTime = Time.realtimeSinceStartup;
        // タッチ判定にする
        m_IsTouching = true;
    }

    /// <summary>
    /// 画面にタッチ終了
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        // タッチを終了したときの時間を見る
        SetElapsedTouchTime();
        // タッチを終了した
        m_IsTouching = false;
    }

    /// <summary>
    /// 経過したタッチ時間を設定
    /// </summary>
    private void SetElapsedTouchTime()
    {
        // タッチ開始からどれぐらい時間が経過しているか
        float realTimeElapsed = Time.realtimeSinceStartup - m_TouchStartTime;

        // Keeping the maximum means a later short press cannot lower a long press already
        // recorded.
        if (m_ElapsedTouchTime < realTimeElapsed)
        {
            m_ElapsedTouchTime = realTimeElapsed;
        }
    }

    #endregion // Interface
}
