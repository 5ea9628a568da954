/*
 * Drives a sliding list panel through an Animator, turning open and close requests into animation
 * triggers once the panel has settled. Callers set a request flag with OpenRq, RightOpenRq,
 * CloseRq or RightCloseRq, and each of these also prepares the slide contents. Update fires the
 * matching trigger only when the Animator is out of transition and resting in the opposite loop
 * state. Firing a trigger tells every SlideContentCtrl in m_SlideContents to start, and
 * IsCompleteSlide reports when all of them have finished. Subclasses fill m_SlideContents by
 * overriding SetSlideContents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestBaseListCtrl : MonoBehaviour
{
    [SerializeField]
    protected InfiniteScroll m_InfiniteScroll;
    [SerializeField]
    protected CustomScrollRect m_ScrollRect;

    [SerializeField]
    protected GameObject m_NotExistListText;

    [SerializeField]
    protected GameObject m_LeftObject;

    [SerializeField]
    protected Sprite m_NonSprite;

    protected Animator m_Animator;

    /// <summary>
    /// Pending requests that Update consumes. Each flag is cleared only after its trigger fires, so
    /// a request made mid-animation waits rather than being dropped.
    /// </summary>
    protected bool m_OpenRq = false;
    protected bool m_CloseRq = false;
    protected bool m_RightOpenRq = false;
    protected bool m_RightCloseRq = false;
    protected List<SlideContentCtrl> m_SlideContents;
    protected bool m_IsCreateList = false;

    protected virtual void Awake()
    {
        this.m_Animator = this.GetComponent<Animator>();
        this.m_SlideContents = new List<SlideContentCtrl>();
    }

    protected virtual void Update()
    {
        if (this.m_OpenRq && this.IsClose())
        {
            this.Open();
            this.m_OpenRq = false;
        }

        if (this.m_CloseRq && this.IsOpen())
        {
            this.Close();
            this.m_CloseRq = false;
        }

        if (this.m_RightOpenRq && this.IsRightClose())
        {
            this.RightOpen();
            this.m_RightOpenRq = false;
        }

        // A right close waits for IsOpen, the FrameInLoop state, just as a normal close does.
        if (this.m_RightCloseRq && this.IsOpen())
        {
            this.RightClose();
            this.m_RightCloseRq = false;
        }
    }

    /// <summary>
    /// Cancels any pending close so the latest request wins, then prepares the contents before
    /// Update can start the slide.
    /// </summary>
    public virtual void OpenRq()
    {
        this.m_OpenRq = true;
        this.m_CloseRq = false;
        this.SlideInSetUp();
    }

    public virtual void RightOpenRq()
    {
        this.m_RightOpenRq = true;
        this.m_RightCloseRq = false;
        this.SlideInSetUp();
    }

    public bool IsOpen()
    {
        // A state that is mid-transition counts as not open, even if it is heading into
        // FrameInLoop.
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }

    public void Open()
    {
        this.m_Animator.SetTrigger("FrameIn");
        this.OnStartSlide();
    }

    public void RightOpen()
    {
        this.m_Animator.SetTrigger("RightIn");
        this.OnStartSlide();
    }

    public virtual void CloseRq()
    {
        // Halts scroll inertia so the list is not still moving while it slides out.
        this.m_ScrollRect.StopMovement();
        this.m_OpenRq = false;
        this.m_CloseRq = true;
        this.SlideOutSetUp();
    }

    public virtual void RightCloseRq()
    {
        this.m_ScrollRect.StopMovement();
        this.m_RightOpenRq = false;
        this.m_RightCloseRq = true;
        this.SlideOutSetUp();
    }

    public bool IsClose()
    {
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    public bool IsRightClose()
    {
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("RightFrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    public void Close()
    {
        this.m_Animator.SetTrigger("FrameOut");
        this.OnStartSlide();
    }

    public void RightClose()
    {
        this.m_Animator.SetTrigger("RightOut");
        this.OnStartSlide();
    }

    public bool IsCompleteSlide()
    {
        // Returns true for an empty list.
        for (int i = 0; i < this.m_SlideContents.Count; i++)
        {
            if (!this.m_SlideContents[i].IsFInish())
            {
                return false;
            }
        }
        return true;
    }

    protected virtual void SetSlideContents() { }

    /// <summary>
    /// SetSlideContents runs first so the list is rebuilt before each content receives its position
    /// index i.
    /// </summary>
    public void SlideInSetUp()
    {
        this.SetSlideContents();
        for (int i = 0; i < this.m_SlideContents.Count; i++)
        {
            this.m_SlideContents[i].SlideInSetUp(i);
        }
    }
    void SlideOutSetUp()
    {
        this.SetSlideContents();
        for (int i = 0; i < this.m_SlideContents.Count; i++)
        {
            this.m_SlideContents[i].SlideOutSetUp(i);
        }
    }
    public void OnStartSlide()
    {
        for (int i = 0; i < this.m_SlideContents.Count; i++)
        {
            this.m_SlideContents[i].OnStartSlide();
        }
    }

    /// <summary>
    /// Forwards the same time value to every slide content.
    /// </summary>
    public void SetTime(float iTime)
    {
        for (int i = 0; i < this.m_SlideContents.Count; i++)
        {
            this.m_SlideContents[i].SetTime(iTime);
        }
    }


}
