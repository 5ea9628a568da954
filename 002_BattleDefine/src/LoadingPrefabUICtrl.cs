/*
 * Spins this object about its local Z axis at 180 degrees per second, one full turn every two
 * seconds.
 */
using UnityEngine;


public class LoadingPrefabUICtrl : MonoBehaviour
{
	Vector3 m_localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
	
	
	void Update()
	{
		m_localEulerAngles.z += 180.0f * Time.smoothDeltaTime;
		m_localEulerAngles.z = Mathf.Repeat(m_localEulerAngles.z, 360.0f);
		transform.localEulerAngles = m_localEulerAngles;
	}
}
