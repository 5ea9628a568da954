/*
 * Plays a zoom-and-fade on an Image. On each frame while it is started and not finished, progress
 * is elapsed time over m_EndTime, capped at 1. Alpha falls from 1 to 0 and scale lerps from one to
 * m_MaxSize. Reset rewinds the time and takes the started flag from m_AwakeStart, and OnStart
 * starts the effect by hand. With looping on, Reset is scheduled after m_WaitTime once the end is
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ズームイン・フェードアウトエフェクト動作クラス
/// </summary>
public class FadeZoomEffect : MonoBehaviour
{
    [SerializeField] bool m_AwakeStart;         // 起動時に開始するかのフラグ
    [SerializeField] float m_EndTime = 0.3f;    // 終了までの時間
    [SerializeField] bool m_IsLoop;     // ループする
    [SerializeField] float m_WaitTime; // 次の待機時間
    [SerializeField] bool m_UseUnscaledTime;    // 自然時間を使う場合のフラグ

    [SerializeField] Vector3 m_MaxSize = Vector3.one * 1.2f;    // 拡大後の最大サイズ
    [SerializeField] Image m_Image; // 対象イメージ

    bool m_IsStart;     // 開始フラグ
    bool m_IsEnd;       // 終了フラグ
    public bool IsEnd { get { return m_IsEnd; } }

    // 共通フィールド
    float m_Alpha;      // α
    float m_CurrentTime; // 開始からの時間経過
    Vector3 m_From;     // サイズzoomの開始
    Vector3 m_To;       // サイズzoomの終了

    /// <summary>
    /// 開始した時
    /// </summary>
    public void OnStart()
    {
        m_IsStart = true;
    }

    /// <summary>
    /// 情報のリセット
    /// </summary>
    public void Reset()
    {
        m_CurrentTime = 0;
        m_From = Vector3.one;
        m_To = m_MaxSize;
        m_IsStart = m_AwakeStart;
        // A zero duration marks the effect as already finished, so Update returns before dividing
        // by m_EndTime.
        m_IsEnd = (m_EndTime == 0);
    }

    void Awake()
    {
        Reset();
    }

    void OnDestroy()
    {
        // 直接メモリ解放する
        if (m_Image == null)
        {
            return;
        }

        m_Image.sprite = null;
    }

    /// <summary>
    /// データの更新
    /// </summary>
    void Update()
    {
        // 開始フラグによる判定
        if (!m_IsStart)
        {
            return;
        }

        // 終了フラグによる判定
        if (m_IsEnd)
        {
            return;
        }

        // 画像の更新
        if (m_Image == null)
        {
            return;
        }
        // Example: m_EndTime 0.3 with 0.15 s elapsed gives 0.5, so alpha 0.5 and, with the default
        // maximum, a scale of 1.1.
        float scale = Mathf.Min(m_CurrentTime / m_EndTime, 1);
        Color color = m_Image.color;
        color.a = Mathf.Max(1f-scale, 0f);
        m_Image.color = color;
        m_Image.transform.localScale = Vector3.Lerp(m_From, m_To, scale);

        // 終了したか？
        m_IsEnd = (scale == 1);

        //ゲーム時間かリアル時間か
        if (!m_UseUnscaledTime)
        {
            m_CurrentTime += Time.smoothDeltaTime;
        }
        else
        {
            m_CurrentTime += Time.unscaledDeltaTime;
        }


        //終わってたらリピートするか
        if (m_IsEnd && m_IsLoop)
        {
            //再起動
            if (!m_UseUnscaledTime)
            {
                Invoke("Reset", m_WaitTime);
            }
            else
            {
                Invoke("Reset", m_WaitTime*Time.timeScale);
            }
        }
    }
}
