/*
 * Fades a logo in, holds it, and fades it out by driving the alpha of the CanvasGroup on the same
 * GameObject. Run puts the machine in START, and Update then steps through FADE_IN, LOOP and
 * FADE_OUT to FINISH, writing the alpha to the CanvasGroup every frame; in NONE nothing changes.
 * SkipOn doubles the speed and sends each running stage straight toward the fade-out or the end.
 * IsFinish and IsFinishOrNone let a caller poll for completion.
 */
using UnityEngine;

public class LogoCtrl : MonoBehaviour
{
    // ------------------------------------------------------------
    // 定数
    // ------------------------------------------------------------

    /// <summary>
    /// フェードイン: 0.5秒で突入
    /// </summary>
    private const float FADE_IN_PER_SEC = 2.0f;

    /// <summary>
    /// ループ: 2Sec
    /// </summary>
    private const float LOOP_SEC = 2.0f;

    /// <summary>
    /// フェードアウト 0.5秒で終了
    /// </summary>
    private const float FADE_OUT_PER_SEC = 2.0f;

    /// <summary>
    /// 処理スピード 通常
    /// </summary>
    private const float SPEED_COE_NORMAL = 1.0f;

    /// <summary>
    /// 処理スピード 最速
    /// </summary>
    private const float SPEED_COE_HIGH = 2.0f;

    // ------------------------------------------------------------
    // パブリック
    // ------------------------------------------------------------
    /// <summary>
    /// モード
    /// </summary>
    [SerializeField]
    public MODE m_Mode;

    /// <summary>
    /// モード
    /// </summary>
    public enum MODE {
        NONE,
        START,
        FADE_IN,
        LOOP,
        FADE_OUT,
        FINISH,
    }
    
    // ------------------------------------------------------------
    // プライベート
    // ------------------------------------------------------------
    
    /// <summary>
    /// キャンバス群
    /// </summary>
    private CanvasGroup m_CanvasGroup;

    /// <summary>
    /// 透明度
    /// </summary>
    private float m_alpha;

    /// <summary>
    /// ループの秒数
    /// </summary>
    private float m_LoopSec;

    /// <summary>
    /// スキップ要求
    /// </summary>
    private bool m_IsSkip;

    /// <summary>
    /// 処理スピード係数
    /// </summary>
    private float m_SpeedCoe = SPEED_COE_NORMAL;

    void Awake()
    {
        // Awake needs a CanvasGroup on this GameObject, or every alpha write fails. The alpha
        // starts at 0, so the logo stays hidden until Run.
        m_CanvasGroup = GetComponent<CanvasGroup>();
        m_alpha = 0.0f;
        m_LoopSec = 0.0f;
        m_IsSkip = false;
        m_SpeedCoe = SPEED_COE_NORMAL;

        m_CanvasGroup.alpha = m_alpha;
    }

    /// <summary>
    /// モードの変更
    /// </summary>
    /// <param name="mode">変更するモード</param>
    public void ModeChange(MODE mode)
    {
        m_Mode = mode;
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update () {
		switch(m_Mode)
        {
            // START resets the alpha and the hold time so that Run can restart the sequence. If
            // skip is already set, the sequence finishes at once without showing the logo.
            case MODE.START:
                m_alpha = 0.0f;
                m_LoopSec = 0.0f;
                if (m_IsSkip)   ModeChange(MODE.FINISH);
                else            ModeChange(MODE.FADE_IN);
                break;
            case MODE.FADE_IN:
                // A skip during the fade-in jumps to FADE_OUT from the current alpha.
                if (m_IsSkip)
                {
                    // スキップが有効になったらフェードに移行
                    ModeChange(MODE.FADE_OUT);
                }
                else
                {

                    // At 2 per second, a full fade-in takes 0.5 s at normal speed.
                    // Time.smoothDeltaTime follows Time.timeScale.
                    m_alpha += FADE_IN_PER_SEC * m_SpeedCoe * Time.smoothDeltaTime;
                    if (m_alpha >= 1.0f)
                    {
                        m_alpha = 1.0f;
                        ModeChange(MODE.LOOP);
                    }
                }
                break;
            case MODE.LOOP:
                if (m_IsSkip)
                {
                    ModeChange(MODE.FADE_OUT);
                }
                else
                {
                    // The hold time grows by smoothDeltaTime each frame, so at the normal
                    // coefficient the logo stays fully visible for 2 s.
                    m_LoopSec += Time.smoothDeltaTime;
                    if (m_LoopSec * m_SpeedCoe >= LOOP_SEC)
                    {
                        ModeChange(MODE.FADE_OUT);
                    }
                }
                break;
            case MODE.FADE_OUT:
                m_alpha -= FADE_OUT_PER_SEC * m_SpeedCoe * Time.smoothDeltaTime;
                // A skip forces the alpha to 0 after the subtraction, so the fade-out ends in the
                // same frame.
                if (m_IsSkip)
                {
                    m_alpha = 0.0f;
                }

                // Clamping to 0 keeps the CanvasGroup alpha from going negative before FINISH.
                if (m_alpha <= 0.0f)
                {
                    m_alpha = 0.0f;
                    ModeChange(MODE.FINISH);
                }
                break;
            // FINISH holds the final alpha of 0 until Run starts the sequence again.
            case MODE.FINISH:
                break;
        }

        // キャンバス群のアルファを反映する
        m_CanvasGroup.alpha = m_alpha;
	}

    /// <summary>
    /// 演出の有効化要求
    /// </summary>
    public void Run()
    {
        ModeChange(MODE.START);
    }

    /// <summary>
    /// 演出が完了しているか
    /// </summary>
    /// <returns>true: 完了, false: 未完了</returns>
    public bool IsFinish()
    {
        return m_Mode == MODE.FINISH;
    }

    /// <summary>
    /// 演出が完了しているかもしくは、未開始であるか
    /// </summary>
    /// <returns>true: 完了 or 未開始, false: 動作中</returns>
    public bool IsFinishOrNone()
    {
        // NONE counts as done here, so a logo that was never run also reports true.
        return m_Mode == MODE.FINISH || m_Mode == MODE.NONE;
    }

    /// <summary>
    /// 演出スキップ有効
    /// </summary>
    public void SkipOn()
    {
        // SkipOn does not change the mode itself; Update applies the flag on the next frame. The
        // flag is never cleared outside Awake, so a later Run goes from START straight to FINISH.
        m_IsSkip = true;
        m_SpeedCoe = SPEED_COE_HIGH;

    }
}
