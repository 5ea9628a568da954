/*
 * Interpolates a Vector3 from a start value to an end value over time and passes each value to the
 * callback from Init. A BattleAcceleFlip supplies the progress rate. AcceleTo begins a move and
 * UpdateManual advances it while IsMoving is true.
 */
using UnityEngine;

public class BattleEventObjectVector3 {
    public Vector3 Start{ get { return m_Start; } }
    public Vector3 End{ get { return m_End; } }
    public Vector3 Current{ get { return m_Current; } }
    public float CurrentRate{ get { return m_Accele.CurrentRate; } }
    public bool IsMoving{ get { return m_Accele.Time < m_Accele.EndTime; } }

    private System.Action<Vector3> m_SetFunc;
    private Vector3 m_Start;
    private Vector3 m_End;
    private Vector3 m_Current;

    private BattleAcceleFlip m_Accele = new BattleAcceleFlip();

    public virtual void Init(Vector3 defVal , System.Action<Vector3> func ) {
        m_Current = defVal;
        m_SetFunc = func;
    }

    public void UpdateManual(float deltTime) {
        if(m_Accele.Time < m_Accele.EndTime) {
            m_Accele.Update(deltTime);
            // Each component moves by the same rate. Example: rate 0.5 from (0,0,0) to (4,2,0)
            // gives (2,1,0).
            Set( m_Start + (m_End - m_Start) * m_Accele.CurrentRate);
        }
    }


    private void Set(Vector3 val ) {
        m_Current = val;
        m_SetFunc.Invoke(val);
    }
    
    public void AcceleTo(Vector3 start , Vector3 end , float time , float accele , float step , BattleAcceleFlip.ACCELE_TYPE accType=BattleAcceleFlip.ACCELE_TYPE.LINEAR) {
        m_Current = start;
        m_Start = Current;
        m_End = end;

        // A time of zero or less applies the end value at once and clears the progress, so
        // IsMoving turns false.
        if(time <= 0) {
            Set(end);
            m_Accele.Clear();
        } else {
            m_Accele.Init(accele, step, time, accType);
        }
    }
}
