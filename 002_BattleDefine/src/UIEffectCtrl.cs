using UnityEngine;

/// <summary>
/// UIエフェクト動作クラス
/// </summary>
public class UIEffectCtrl : MonoBehaviour
{
    /// <summary>
    /// Scheduling happens once in Start, so changing m_DestroySelf or m_DestroyTime after Start has
    /// no effect. The delay is in seconds of scaled game time.
    /// </summary>
    [SerializeField] bool m_DestroySelf;                // 自己破壊フラグ
    [SerializeField] float m_DestroyTime = 5f;          // 自己破壊までの時間

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        if (m_DestroySelf)
        {
            GameObject.Destroy(gameObject, m_DestroyTime); // 破棄予約
        }
    }
}
