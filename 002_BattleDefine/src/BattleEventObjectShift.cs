/*
 * Moves a set of transforms together toward a target local position over a set time, with eased
 * progress. Each transform keeps its own offset from the shared position. Init fixes the
 * transforms and sizes the offset array, SetOffset fills that array, ShiftToUpdate sets up a move
 * and UpdateManual advances it.
 */
using UnityEngine;

public class BattleEventObjectShift {
    /// <summary>
    /// Reports the first transform's local position, or zero when there are no transforms.
    /// ShiftToUpdate uses this value as the start of a move.
    /// </summary>
    public Vector3 Current{ get { return m_SelfObject.Length> 0?m_SelfObject[0].localPosition:Vector3.zero; } }

    private Transform[] m_SelfObject;
    private Vector3[] m_Offsets;
    private Vector3 m_RotStart;
    private Vector3 m_RotEnd;

    private float m_Time;
    private float m_EndTime;
    private float m_Accele;
    public virtual void Init( Transform[] self ) {
        m_SelfObject = self;
        m_Offsets = new Vector3[self.Length];
    }
    public virtual void SetOffset(int index , Vector3 offset ) {
        m_Offsets[index] = offset;
    }
    public void UpdateManual(float deltTime) {
        if( m_Time < m_EndTime ) {
            m_Time += deltTime;
            if( m_Time >= m_EndTime ) {
                Set(m_RotEnd);
            } else {
                float rate = m_Time / m_EndTime;
                rate = Mathf.Pow(rate, m_Accele);
                Set(m_RotStart + (m_RotEnd - m_RotStart) * rate);
            }
        }
    }

    public void Set(Vector3 angle) {
        int current = 0;
        for(int i=0;i< m_SelfObject.Length;++i) {
            Transform t = m_SelfObject[i];
            // Example: a position of (1,0,0) with an offset of (0,2,0) puts that transform at
            // (1,2,0).
            t.localPosition = angle + m_Offsets[current];
            ++current;
        }
    }
    public void ShiftToUpdate(Vector3 angle , float time , float accele) {
        m_Time = 0;
        m_EndTime = time;
        m_Accele = accele;
        m_RotStart = Current;
        m_RotEnd = angle;

        // A time of zero or less places every transform at once. UpdateManual then has nothing to
        // advance.
        if(time <= 0) {
            m_Time = 0;
            Set(angle);
            return;
        }
    }
}
