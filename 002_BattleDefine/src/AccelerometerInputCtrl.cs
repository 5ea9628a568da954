/*
 * Converts the change in device acceleration since the previous call into a shake velocity; each
 * call measures against the reading saved by the call before it.
 */
using UnityEngine;

public class AccelerometerInputCtrl : MonoBehaviour
{
	[SerializeField]
	private Vector2 m_vShakeThreshold = new Vector2(0.55f, 0.55f);

	[SerializeField]
	private float m_fDivisionRatio = 1.5f;

	private Vector3 m_vAcceleration = Vector3.zero;

	private Vector3 m_vOldAcceleration = Vector3.zero;

	public Vector3 GetShakeVelocity()
	{
		m_vAcceleration = Input.acceleration;

		Vector3 vVectorDiff = m_vAcceleration - m_vOldAcceleration;
		Vector3 vVelocity = Vector3.zero;

		// Axes below threshold contribute nothing: with threshold 0.55 and ratio 1.5, an x change
		// of 0.8 gives 1.2 and a change of 0.5 gives 0. The z axis is never used.
		if ( Mathf.Abs ( vVectorDiff.x ) > m_vShakeThreshold.x )
		{
			vVelocity.x += vVectorDiff.x * m_fDivisionRatio;
		}
		if ( Mathf.Abs ( vVectorDiff.y ) > m_vShakeThreshold.y )
		{
			vVelocity.y += vVectorDiff.y * m_fDivisionRatio;
		}

		m_vOldAcceleration = m_vAcceleration;

		return vVelocity;
	}
}
