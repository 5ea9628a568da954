/*
 * Plays a party panel's open and close animations through an Animator and moves a Pager between
 * party pages. Callers only set a request; Update fires the matching trigger once the animator
 * rests in the opposite loop state. A later request cancels the earlier one.
 */
using UnityEngine;

public class PartySetCtrl : MonoBehaviour
{
    [SerializeField] private Pager m_Pager;

    [SerializeField] public ButtonCtrl m_ArrowLeft;
    [SerializeField] public ButtonCtrl m_ArrowRight;

    private Animator m_Animator;
    private bool m_OpenRq;
    private bool m_CloseRq;

    // Use this for initialization
    void Awake ()
	{
	    m_Animator = GetComponent<Animator>();
        m_Pager.Reset();
        m_Pager.Init(OutGameConst.MAX_PARTY_COUNT, 0);
	}
	
	// Update is called once per frame
	void Update () {

	    // The request stays set while the animator is transitioning or in another state, so Update
	    // retries it every frame.
	    if (m_OpenRq && IsClose())
	    {
	        Open();
	        m_OpenRq = false;
	    }

	    if (m_CloseRq && IsOpen())
	    {
	        Close();
	        m_CloseRq = false;
	    }
	}

    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }

    public bool IsOpen()
    {
        // Mid-transition, the current state is the one being left, so this reports not open until
        // the blend finishes.
        if (m_Animator.IsInTransition(0))
            return false;

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
            return true;

        return false;
    }

    public void Open()
    {
        m_Animator.SetTrigger("Open");
    }

    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
            return false;

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
            return true;

        return false;
    }

    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    public void SetIndex(int a_Index)
    {
        m_Pager.SetPageDisplayFromIndex(a_Index);
    }
}
