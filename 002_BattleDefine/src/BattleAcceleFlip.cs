/*
 * Eases a value from 0 to 1 over a set time by driving one BattleAccele. LINEAR passes its rate
 * straight through. INOUT splits the run into two halves of half the time. The first half is
 * mapped to 0–0.5. The second half restarts the same curve with the reciprocal acceleration and is
 * mapped to 0.5–1. Init must run before Update so that the type and half flag are set.
 */
using UnityEngine;

public class BattleAcceleFlip
{
    public enum ACCELE_TYPE
    {
        LINEAR,
        INOUT,
    }

    private BattleAccele m_Accele;
    private ACCELE_TYPE m_Type;
    private bool m_IsOverHalf;

    public BattleAcceleFlip()
    {
        m_Accele = new BattleAccele();
    }

    public float EndTime
    {
        get { return m_Accele.EndTime; }
    }

    public float Time
    {
        get { return m_Accele.Time; }
    }

    /// <summary>
    /// For INOUT, the inner rate covers only one half. In the second half, an inner rate of 0.4
    /// reads as 0.5 + 0.2 = 0.7.
    /// </summary>
    public float CurrentRate
    {
        get 
        { 
            switch(m_Type)
            {
                case ACCELE_TYPE.INOUT:
                    if(m_IsOverHalf)
                    {
                        return 0.5f + (m_Accele.CurrentRate / 2.0f);
                    }
                    return m_Accele.CurrentRate / 2.0f;
                case ACCELE_TYPE.LINEAR:
                             break;
            }
            return m_Accele.CurrentRate;
        }
    }

    /**
     * NOTE:
     * 1.0が基準
     * accele : 変化の速さ 2だと2秒かけて終了 1秒以下で
     * step : 一気に変化させたい場合 0.5で0.5秒のときに半分変化させる 1で最初から半分変化
     * time : 全体時間
     * 
     * 時間基準
     */
    public void Init(float accele, float step, float time, ACCELE_TYPE accType = ACCELE_TYPE.LINEAR)
    {
        m_Type = accType;
        m_IsOverHalf = false;
        switch(accType)
        {
            case ACCELE_TYPE.INOUT:  
                // Each INOUT half gets half of the total time, so both halves together take the
                // full time.
                time /= 2.0f;
                break;
        }
        m_Accele.Init(accele, step, time);
    }

    public void Clear()
    {
        m_Accele.Clear();
    }

    public void Update(float deltaTime)
    {
        switch(m_Type)
        {
            case ACCELE_TYPE.INOUT:
                // This branch runs once per Init, when a step would cross the end of the first
                // half. For example, Time 0.9, EndTime 1.0 and delta 0.3 leave an overshoot of
                // 0.2, which is the delta passed to the restarted curve.
                if(!m_IsOverHalf && m_Accele.Time + deltaTime > m_Accele.EndTime)
                {
                    m_IsOverHalf = true;
                    deltaTime = m_Accele.Time + deltaTime - m_Accele.EndTime;
                    m_Accele.Init(1.0f / (float)m_Accele.Acceleration, m_Accele.Step, m_Accele.EndTime);  
                }
                break;
        }
        m_Accele.Update(deltaTime);
    }
}
