/*
 * Moves the object along the line from m_StartPos to m_EndPos at a fixed step per frame, wrapping
 * back to the start. Start works out the current progress from the initial position, and divides
 * the speed by local Z so objects further away move slower.
 */
using UnityEngine;

public class BattleMapScroll : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_StartPos;

	[SerializeField]
	private Vector3 m_EndPos;

	[SerializeField]
	private float m_Speed;

	private float m_Current;

	private float m_End;

	private void Start()
	{
		float magnitude = (base.transform.localPosition - m_StartPos).magnitude;
		float magnitude2 = (base.transform.localPosition - m_EndPos).magnitude;
		m_End = (m_StartPos - m_EndPos).magnitude;
		// Progress as a fraction of the path length. Example: if the object is 2 from start and 6
		// from end, with a path length of 8, m_Current = 8 * 2/8 = 2.
		m_Current = m_End * magnitude / (magnitude + magnitude2);
		m_Speed /= base.transform.localPosition.z;
	}

	private void Update()
	{
		// The step is per frame and not scaled by delta time. Local Z must be non-zero, or Start
		// divides by zero.
		m_Current += m_Speed;
		while (m_End <= m_Current)
		{
			m_Current -= m_End;
		}
		base.transform.localPosition = m_StartPos + (m_EndPos - m_StartPos) * (m_Current / m_End);
	}
}
