/*
 * One damped spring step per call: acceleration is twice the pull toward zero minus 0.1 times the
 * kept velocity. From (1,0) at rest with deltaTime 0.02, velocity becomes (-2,0) and position
 * 0.96.
 */
using UnityEngine;


public class SpringPhysics
{
	private Vector2 m_vDefaultPos = Vector2.zero;

	private Vector2 m_vPos		= Vector2.zero;
	private Vector2 m_vVelocity	= Vector2.zero;

	private Vector2 m_vGravity = new Vector2( 0f, 0f );
	private float m_fMass = 1f;

	private float m_fStretchSmoothness = 2f;
	private float m_fFriction = 0.1f;

	public Vector2 RecalculateStretchedPos( Vector2 vCurrentPos )
	{
		Vector2 accel = Vector2.zero;

		m_vPos = vCurrentPos;
		accel += ( m_vDefaultPos - m_vPos ) * m_fStretchSmoothness;
		accel -= m_vGravity * m_fMass;
		accel -= m_vVelocity * m_fFriction;

		m_vVelocity += accel / m_fMass;
		m_vPos += m_vVelocity * Time.deltaTime;

		return m_vPos;
	}
}
