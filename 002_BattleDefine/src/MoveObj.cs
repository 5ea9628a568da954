/*
 * Moves this object by m_MovePower every frame and wraps it across the main camera's view. This
 * keeps its viewport position between -0.4 and 1.4 on x and y.
 */
using UnityEngine;

/// <summary>
/// 移動させるコンポーネント
/// </summary>
public class MoveObj : MonoBehaviour
{
    /// <summary>
    /// 移動力
    /// </summary>
    [SerializeField]
    private Vector3 m_MovePower = Vector3.zero;

    /// <summary>
    /// 移動力を設定する
    /// </summary>
    /// <param name="x">x方向の移動力</param>
    /// <param name="y">ｙ方向の移動力</param>
    /// <param name="z">ｚ方向の移動力</param>
    public void SetMovePower(float x, float y, float z)
    {
        // Update passes this to Translate on every frame, so it moves the object in its own local
        // space.
        m_MovePower = new Vector3(x, y, z);
    }

    /// <summary>
    /// 移動力を設定する
    /// </summary>
    /// <param name="power">移動力</param>
    public void SetMovePower(Vector3 power)
    {
        m_MovePower = power;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // 移動
        transform.Translate(m_MovePower);

        // -0.4f~1.4fの範囲に収める
        var pos = Camera.main.WorldToViewportPoint(this.transform.position);
        // Each axis wraps to the opposite edge. For example, x at -0.41 is placed at 1.4 with y
        // and depth kept, and x above 1.4 goes to -0.4.
        if (pos.x < -0.4f)
        {
            this.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(1.4f, pos.y, pos.z));
        }
        if (pos.x > 1.4f)
        {
            this.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(-0.4f, pos.y, pos.z));
        }
        if (pos.y < -0.4f)
        {
            this.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(pos.x, 1.4f, pos.z));
        }
        if (pos.y > 1.4f)
        {
            this.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(pos.x, -0.4f, pos.z));
        }
    }
}
