/*
 * Fades the alpha of the Image on this object up to m_AlphaMax and back down to m_AlphaMin,
 * without end. Start takes the Image and works out a step per call. Update adds or subtracts that
 * step, and at each bound it flips the direction and switches to the other step.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 明滅を行うコンポーネント
/// </summary>
public class AlphaBlinkImageCtrl : MonoBehaviour
{
    /// <summary>
    /// Lower alpha bound. Reaching it switches back to fading in.
    /// </summary>
    [SerializeField]
    private float m_AlphaMin = 0f;

    /// <summary>
    /// 出現終了時のアルファ
    /// </summary>
    [SerializeField]
    private float m_AlphaMax = 1f;
    /// <summary>
    /// Time.fixedDeltaTime is divided by this time, and by m_ToDisapperTime, to give the step
    /// applied on each Update in that direction.
    /// </summary>
    [SerializeField]
    private float m_ToApperTime = 1f;
    [SerializeField]
    private float m_ToDisapperTime = 1f;

    private Image m_Image;

    /// <summary>
    /// 向き
    /// </summary>
    private bool m_ToApper = true;

    /// <summary>
    /// 使いまわし用のアルファ用カラー
    /// </summary>
    private Color m_Alpha = new Color(0, 0, 0, 1);

    /// <summary>
    ///Initialize
    /// </summary>
    void Start()
    {
        m_Image = GetComponent<Image>();

        // 毎回の値
        if (m_ToApper)
        {
            // For example, fixedDeltaTime 0.02 with m_ToApperTime 1 gives a step of 0.02, so
            // fading from 0 to 1 takes 50 Update calls.
            m_Alpha.a = Time.fixedDeltaTime / m_ToApperTime;
        }
        else
        {
            m_Alpha.a = Time.fixedDeltaTime / m_ToDisapperTime;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if (m_ToApper)
        {
            // m_Alpha has zero RGB, so only the alpha channel changes.
            m_Image.color += m_Alpha;
            if (m_Image.color.a >= m_AlphaMax)
            {
                m_ToApper = false;
                m_Alpha.a = Time.fixedDeltaTime / m_ToDisapperTime;
            }
        }
        else
        {
            m_Image.color -= m_Alpha;
            if (m_Image.color.a <= m_AlphaMin)
            {
                m_ToApper = true;
                m_Alpha.a = Time.fixedDeltaTime / m_ToApperTime;
            }
        }
    }
}
