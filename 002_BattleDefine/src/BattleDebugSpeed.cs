/*
 * Holds only private inspector-serialized fields in two matching groups, plain and Fixed-prefixed:
 * speed, per-second speed, position, velocity and delta time. Nothing in the class reads or writes
 * them.
 */
using UnityEngine;

// デバッグの設定をデバッグプレハブからバトルに送る
public class BattleDebugSpeed : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_Speed;

    [SerializeField]
    private Vector3 m_SpeedParSec;

    [SerializeField]
    private Vector3 m_Pos;

    [SerializeField]
    private Vector3 m_Velocity;

    [SerializeField]
    private float m_DeltaTime;

    [SerializeField]
    private Vector3 m_FixedSpeed;

    [SerializeField]
    private Vector3 m_FixedSpeedParSec;

    [SerializeField]
    private Vector3 m_FixedPos;

    [SerializeField]
    private Vector3 m_FixedVelocity;

    [SerializeField]
    private float m_FixedDeltaTime;
}
