/*
 * Debug component holding inspector-set pairs of animation and effect animation names, view and
 * auto flags, and a start and end master index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleDebugMotionCheck : MonoBehaviour {
	[SerializeField] AnimName[]		m_AnimNames			= null;
	[SerializeField] bool			m_IsAttackView		= true;
	[SerializeField] bool			m_IsAuto			= true;
	[SerializeField] int			m_MasterIndexStart	= -1;
	[SerializeField] int			m_MasterIndexEnd	= -1;

	[System.Serializable]
	struct AnimName {
		[SerializeField] public string	m_AnimName;
		[SerializeField] public string	m_EffectAnimName;
	}
}
