/*
 * Shakes a transform around a center point, using anchoredPosition3D when a RectTransform is
 * present and localPosition otherwise. SetVib starts a shake. ManualUpdate then flips and shrinks
 * the offset every 1/30 s of unscaled battle time until the time runs out, and then snaps back to
 * the center. Start records the center, and ManualUpdate does nothing before Start has run.
 */
using UnityEngine;

public class BattleVib : MonoBehaviour {

	RectTransform m_RectTransform;
	Vector3 m_VibCenter;
	float m_VibTime;
	Vector3 m_VibVector;
	float m_VibStepCount;
	bool m_IsInit = false;

	public Vector3 VibCenter {
		get { return m_VibCenter; }
		set { 
			m_VibCenter = value;
			// Always writes localPosition, even when the object has a RectTransform.
			transform.localPosition = m_VibCenter;
		}
	}

	public Vector3 VibVector {
		get { return m_VibVector; }
	}

	public bool IsVib {
		get { return m_VibTime > 0f; }
	}

	public bool IsAutoUpdate { get; set; }

	void Start () {
	
		m_RectTransform = gameObject.GetComponent<RectTransform>();
		if (m_RectTransform != null) {
			m_VibCenter = m_RectTransform.anchoredPosition3D;
		} else {
			m_VibCenter = transform.localPosition;
		}

		m_IsInit = true;
	}

	public void SetVib(float vec, float time) {
		// Picks a random direction in the XY plane with magnitude vec.
		float angle = Random.Range(0f, 2f * Mathf.PI);
		m_VibVector = new Vector3(vec * Mathf.Cos(angle), vec * Mathf.Sin(angle), 0f);
		m_VibTime = time;
		m_VibStepCount = 0f;
	}

	public void SetVib(Vector3 vec, float time) {
		m_VibVector = vec;
		m_VibTime = time;
		m_VibStepCount = 0f;
	}

	void Update () {

		if (IsAutoUpdate) {
			ManualUpdate();
		}
	}

	public void ManualUpdate () {
		if (!m_IsInit) return;

		m_VibTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
		if (m_VibTime > 0f) {
			if (m_RectTransform != null) {
				m_RectTransform.anchoredPosition3D = m_VibCenter + m_VibVector;
			} else {
				transform.localPosition = m_VibCenter + m_VibVector;
			}
			m_VibStepCount += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
			if (m_VibStepCount >= 1f / 30f) {
				// Example: an offset of 10 becomes -9, then 8.1, alternating sides while it
				// decays.
				m_VibVector *= -0.9f;
				m_VibStepCount = 0f;
			}
		} else {
			if (m_RectTransform != null) {
				m_RectTransform.anchoredPosition3D = m_VibCenter;
			} else {
				transform.localPosition = m_VibCenter;
			}
		}
	}
}
