/*
 * Rotates a transform's local Euler angles from the current angle to a target over a set time. The
 * progress is raised to an exponent for easing. RotateToUpdate sets up the move and each
 * UpdateManual call advances it.
 */
using UnityEngine;

public class BattleEventObjectRot {
    public Vector3 CurrentRot{ get { return m_CurrentRot; } }

    private Transform m_SelfObject;
    private Vector3 m_RotStart;
    private Vector3 m_RotEnd;
    private Vector3 m_CurrentRot;

    private float m_Time;
    private float m_EndTime;
    private float m_Accele;
    public virtual void Init( Transform self ) {
        m_SelfObject = self;
    }

    public void UpdateManual(float deltTime) {
        if( m_Time < m_EndTime ) {
            m_Time += deltTime;
            if( m_Time >= m_EndTime ) {
                SetRotate(m_RotEnd);
            } else {
                float rate = m_Time / m_EndTime;
                rate = Mathf.Pow(rate, m_Accele);
                // Angles are blended per component. On one axis, going from 350 to 10 turns back
                // through 180 rather than 20 degrees forward.
                SetRotate(m_RotStart + (m_RotEnd - m_RotStart) * rate);
            }
        }
    }

    public void SetRotate(Vector3 angle) {
        m_CurrentRot = angle;
        m_SelfObject.localEulerAngles = m_CurrentRot;
    }
    public void RotateToUpdate(Vector3 angle , float time , float accele) {
        m_Time = 0;
        m_EndTime = time;
        m_Accele = accele;
        m_RotStart = CurrentRot;
        m_RotEnd = angle;

        if(time <= 0) {
            m_Time = 0;
            SetRotate(angle);
            return;
        }
    }
}
