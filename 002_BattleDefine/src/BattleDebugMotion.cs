using UnityEngine;

// デバッグの設定をデバッグプレハブからバトルに送る
public class BattleDebugMotion : MonoBehaviour
{
    // 攻撃時に使うモーションのID
    [SerializeField]
    int m_AttackId;

    // 攻撃終了時間
    [SerializeField]
    float m_AttackEndTime;

    // モーションを行った時に判定情報を送る中央座標
    [SerializeField]
    Vector3 m_MotionCenterPos;
}
