using UnityEngine;

/// <summary>
/// 矢印のアニメ
/// </summary>
public class ArrowAnimCtrl : MonoBehaviour
{
    [SerializeField]
    private float m_Speed;    //対象の再生速度

    [SerializeField]
    private float m_Width;    //移動量

    private Vector3 m_BasePos;

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        // The start position is the centre of the swing, so the arrow moves by up to m_Width on
        // each side.
        m_BasePos = this.transform.localPosition;
    }

    /// <summary>
    /// アニメーション
    /// </summary>
    // Update is called once per frame
    void Update()
    {
        // The swing is tied to the frame count, not time, so its speed changes with the frame
        // rate. With m_Speed 0.1 one full cycle takes about 63 frames.
        this.transform.localPosition = new Vector3(m_BasePos.x + m_Width * Mathf.Sin(Time.frameCount * m_Speed), m_BasePos.y, m_BasePos.z);
    }
}
