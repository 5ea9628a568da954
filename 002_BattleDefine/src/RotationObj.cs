using UnityEngine;

/// <summary>
/// 回転を行うコンポーネント
/// </summary>
public class RotationObj : MonoBehaviour
{
    /// <summary>
    /// x方向の回転速度
    /// </summary>
    [SerializeField]
    private float m_XSpeed;

    /// <summary>
    /// ｙ方向の回転速度
    /// </summary>
    [SerializeField]
    private float m_YSpeed;

    /// <summary>
    /// ｚ方向の回転速度
    /// </summary>
    [SerializeField]
    private float m_ZSpeed;

    /// <summary>
    /// 回転速度を設定する
    /// </summary>
    /// <param name="x">x方向の回転速度</param>
    /// <param name="y">ｙ方向の回転速度</param>
    /// <param name="z">ｚ方向の回転速度</param>
    public void SetRotateSpeed(float x, float y, float z)
    {
        m_XSpeed = x;
        m_YSpeed = y;
        m_ZSpeed = z;
    }

    /// <summary>
    /// 回転速度を設定する
    /// </summary>
    /// <param name="speed">回転速度</param>
    public void SetRotateSpeed(Vector3 speed)
    {
        m_XSpeed = speed.x;
        m_YSpeed = speed.y;
        m_ZSpeed = speed.z;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        transform.Rotate(m_XSpeed, m_YSpeed, m_ZSpeed);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }
}
