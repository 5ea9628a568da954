/*
 * Alternately fades two canvas groups in and out on unscaled time: one rises from 0 to 1, holds
 * for the delay, falls to 0, then the other takes its turn while the idle group stays at 0. Init
 * must set a positive speed first.
 */
using UnityEngine;

public class SwitchTweenAlpha : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup m_CanvasGroupA;
	[SerializeField]
	private CanvasGroup m_CanvasGroupB;

	private float m_DelayTime;
	private float m_Speed;

	private float m_Ratio;
	private float m_Direction;
	private bool m_IsDelay;
	private float m_DelayElapsedTime;
	private bool m_IsSwitch;
	
	public void Init(float delay, float speed)
	{
		m_Ratio = 0.0f;
		m_Direction = 1.0f;
		m_IsSwitch = false;
		m_IsDelay = false;
		m_DelayElapsedTime = 0.0f;

		m_DelayTime = delay;
		m_Speed = speed;
	}

	public void ResetCanvasGroups()
	{
		m_CanvasGroupA.alpha = 1.0f;
		m_CanvasGroupB.alpha = 1.0f;
	}
	
	private void Update()
	{
		// Speed is the fraction of a fade done per second; at 2, a fade in or out takes 0.5 s.
		if(m_Speed <= 0.0f) {
			return;
		}
		
		if(!m_CanvasGroupA.gameObject.activeSelf) {
			return;
		}
		
		if(!m_CanvasGroupB.gameObject.activeSelf) {
			return;
		}
		
		// Alpha is not written during the hold, so the shown group stays at 1 until the fade out
		// begins.
		if(m_IsDelay) {
			m_DelayElapsedTime += Time.unscaledDeltaTime;
			if(m_DelayElapsedTime >= m_DelayTime) {
				m_IsDelay = false;
			}
			return;
		}
		
		m_Ratio += Time.unscaledDeltaTime * m_Direction * m_Speed;
		
		if(m_Ratio >= 1.0f) {
			m_Ratio = 1.0f;
			m_Direction = -1.0f;
			m_IsDelay = true;
			m_DelayElapsedTime = 0.0f;
		}
		
		if(m_Ratio <= 0.0f) {
			m_Ratio = 0.0f;
			m_Direction = 1.0f;
			m_IsSwitch = !m_IsSwitch;
		}

		if(!m_IsSwitch) {
			m_CanvasGroupA.alpha = m_Ratio;
			m_CanvasGroupB.alpha = 0.0f;
		}
		else {
			m_CanvasGroupA.alpha = 0.0f;
			m_CanvasGroupB.alpha = m_Ratio;
		}
	}
}
