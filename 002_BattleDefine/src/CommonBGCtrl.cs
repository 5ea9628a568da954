/*
 * Animates a shared background: Start plays every particle system, and each FixedUpdate turns the
 * two flower transforms about z at their own speeds. EnabledParticles switches all particle
 * objects on or off together.
 */
using UnityEngine;

public class CommonBGCtrl : MonoBehaviour {
	[SerializeField]	ParticleSystem[] m_Paticles;

	[SerializeField]	private Transform m_FlowerLB;
	[SerializeField]	private float     m_AngleSpeedLB;

	[SerializeField]	private Transform m_FlowerRT;
	[SerializeField]	private float     m_AngleSpeedRT;

	
	// 左下花オブジェのローカルオイラー角を作成
	private Vector3 m_localEulerAnglesLB = new Vector3 (0f, 0f, 0f);

	// 右上花オブジェのローカルオイラー角を作成
	private Vector3 m_localEulerAnglesRT = new Vector3 (0f, 0f, 0f);

	public void  Start() {
		for( int i = 0; i < m_Paticles.Length; i++){
			m_Paticles[i].Play();
		}

	}

	private void FixedUpdate () {
		// Angles build up in the fields and are only written to the transforms, never read back;
		// e.g. a speed of 90 with a smoothDeltaTime of 0.02 lowers z by 1.8 per step.
		m_localEulerAnglesLB.z -= m_AngleSpeedLB * Time.smoothDeltaTime;
		m_localEulerAnglesRT.z -= m_AngleSpeedRT * Time.smoothDeltaTime;
		
		// 左下花オブジェのローカルオイラー角を計算したものをセット
		m_FlowerLB.localEulerAngles = m_localEulerAnglesLB;
		
		// 右上花オブジェのローカルオイラー角を計算したものをセット
		m_FlowerRT.localEulerAngles = m_localEulerAnglesRT;
	}
	
	public	void	EnabledParticles( bool	enabled ) {
		for( int i = 0; i < m_Paticles.Length; i++){
			// Enabling activates the object before playing; disabling stops before deactivating.
			if( enabled ) {
				m_Paticles[i].gameObject.SetActive(true);
				m_Paticles[i].Play();
			} else {
				m_Paticles[i].Stop();
				m_Paticles[i].gameObject.SetActive(false);
			}
		}
	}
}
