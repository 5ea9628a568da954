/*
 * Spins a UI element about Z at m_AngleSpeed degrees per second in FixedUpdate; 90 with a 0.02 s
 * step turns 1.8 degrees each step.
 */
using UnityEngine;

public class FlowerCtrl : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private RectTransform m_CacheRectTransform = null;
	[SerializeField]
	private float m_AngleSpeed = 0.0f;
	#endregion

	#region Function
	private void FixedUpdate()
	{
		m_CacheRectTransform.Rotate( 0f, 0f, m_AngleSpeed * Time.fixedDeltaTime );
	}
	#endregion
}
