/*
 * Serialized per-character settings: a bow particle object and a mini HP height.
 */
using UnityEngine;

public class BattleCharacterImageParam : MonoBehaviour {
	[SerializeField]
	public GameObject m_BowParticle;
	[SerializeField]
	public float m_MiniHpHeight = 1.1f;

	void OnDestroy() {
		m_BowParticle = null;
	}
}
