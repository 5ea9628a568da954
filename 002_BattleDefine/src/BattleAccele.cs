/*
 * Eases a progress value from 0 to 1 over EndTime, split into Step-long intervals whose increment
 * grows by Acceleration each time. Init sizes the first increment so all increments sum to 1,
 * Update banks one per crossed boundary, and CurrentRate interpolates within the current interval.
 */
using UnityEngine;

public class BattleAccele {

	private float m_Acceleration = 0.0f;
	private float m_Speed = 0.0f;
	private float m_Step = 0.0f;
	private float m_EndTime = 0.0f;
	private float m_Time = 0.0f;
	private float m_Range = 0.0f;
	
	public BattleAccele() {
		Clear();
	}

	public float Acceleration {
		get{ return m_Acceleration; }
	}

	public float Step {
		get{ return m_Step; }
	}

	public float Time {
		get{ return m_Time; }
	}

	public float EndTime {
		get{ return m_EndTime; }
	}

	public float CurrentRate {
		get{
			if (m_Time < m_EndTime) {
				int area = (int)(m_Time / m_Step);
				return m_Range + m_Speed * (m_Time - m_Step* area)/ m_Step;
			}
			return 1.0f;
		}
	}


	public void Clear() {
		m_Time = m_EndTime = 0;
		m_Speed = m_Acceleration = 1.0f;
		m_Step = 1.0f;
	}

	public void Init( float accele,float step,float time ) {
		// With no acceleration, one interval spanning the whole time gives linear progress.
		if( Mathf.Approximately(accele, 1.0f ) ) {step = time;}

		float speed;
		float v = 1.0f;
		float r = 1.0f;
		float rate;

		m_Step = step;
		m_Acceleration = accele;
		rate = time / m_Step;

		int num = (int)rate;
		if( num <= 0 ) {r = 0;}

		// Sums the geometric series plus the partial last interval; accele 2, step 1, time 3 gives
		// r = 1+2+4 = 7, so increments 1/7, 2/7, 4/7.
		for( int i = 1;i<num;i++) {		
			v *= m_Acceleration;
			r += v;
		}
		if( num > 0 ) {v *= m_Acceleration;}
		r += v * (rate - num);
		speed = 1.0f / r;
		m_Speed = speed;


		m_EndTime = time;
		m_Time = 0;
		m_Range = 0;
	}

	public void Update( float deltaTime ) {
		// Counts interval boundaries crossed by this delta.
		int area = (int)((m_Time + deltaTime) / m_Step) - (int)(m_Time / m_Step);
		m_Time += deltaTime;
		
		if( m_Time > m_EndTime ) {m_Range = 1.0f;}
		else {
			for( int i = 0;i<area;i++) {
				m_Range += m_Speed;
				m_Speed *= m_Acceleration;
			}
		}
	}
}
