using UnityEngine;

public class BattleEffectDelayActive : MonoBehaviour
{
    [SerializeField] private GameObject m_Target;
    [SerializeField] private float m_ActiveTime;

    private float m_TimeCount;

	// Use this for initialization
	void Start ()
    {
        m_TimeCount = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_TimeCount += SQ_BattleCtrl.Instance.GameDeltTime;
        // The target activates on the first frame after the delay has passed, using scaled game
        // time, and then the component stops.
        if(m_TimeCount > m_ActiveTime)
        {
            m_Target.SetActive(true);
            enabled = false;
        }
	}
}
