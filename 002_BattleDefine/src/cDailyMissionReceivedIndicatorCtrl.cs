/*
 * Reports whether the received indicator's Animator on layer 0 has settled in the "OpenLoop"
 * state, not mid-transition; with no Animator it reports true.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class cDailyMissionReceivedIndicatorCtrl : MonoBehaviour {

    [SerializeField]
    protected Animator m_Animator;

   protected virtual void Awake()
	{
        m_Animator = GetComponent<Animator>();
    }

    public bool IsOpen()
    {
        if(m_Animator == null)
        {
            return true;
        }
        if(m_Animator.IsInTransition(0))
        {
            return false;
        }
        if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }
}
