/*
 * Interpolates a float from a start value to an end value over time and passes each new value to
 * the callback given to Init. A BattleAcceleFlip supplies the progress rate. AcceleTo sets up a
 * move and UpdateManual advances it, so Init must run first to set the callback.
 */
using UnityEngine;

public class BattleEventObjectFloat {
    public float Current{ get { return m_Current; } }
    public float CurrentTime{ get { return m_Accele.Time; } }
    public float CurrentRate{ get { return m_Accele.CurrentRate; } }
    public float Start{ get { return m_Start; } }
    public float End{ get { return m_End; } }
    public bool IsMoving{ get { return m_Accele.Time < m_Accele.EndTime; } }


    private System.Action<float> m_SetFunc;
    private float m_Start;
    private float m_End;
    private float m_Current;
    private BattleAcceleFlip m_Accele = new BattleAcceleFlip();

    public virtual void Init( float defVal, System.Action<float> func ) {
        m_Current = defVal;
        m_SetFunc = func;
    }
    public void UpdateManual(float deltTime) {
        if(m_Accele.Time < m_Accele.EndTime) {
            m_Accele.Update(deltTime);
            Set( m_Start + (m_End - m_Start) * m_Accele.CurrentRate);
        }
    }
    private void Set(float val) {
        m_Current = val;
        m_SetFunc.Invoke(val);
    }
    
    public void AcceleTo(float start , float end , float time , float accele, float step , BattleAcceleFlip.ACCELE_TYPE accType=BattleAcceleFlip.ACCELE_TYPE.LINEAR) {
        // The start value becomes the current value at once, before any update runs.
        m_Current = start;
        m_Start = Current;
        m_End = end;

        // A time of zero or less jumps straight to the end and clears the progress object.
        // IsMoving then reads false and UpdateManual does nothing.
        if(time <= 0) {
            Set(end);
            m_Accele.Clear();
        } else {
            m_Accele.Init(accele, step, time, accType);
        }
    }
}
