/*
 * Lists the event-point rewards of one event chapter in an infinite scroll and slides the panel
 * with an Animator. Init finds the chapter in SVO.event_chapters by event_id, builds the scroll on
 * first use and resizes it after that. OnUpdateItem hands each visible cell its reward through
 * QuestEventRewardCtrl.Init. Open and close requests are queued and fired by Update once the
 * Animator settles in the opposite loop state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestEventRewardListCtrl : MonoBehaviour, IInfiniteScrollSetup
{
    [SerializeField]
    private InfiniteScroll m_InfiniteScroll;
    [SerializeField]
    private CustomScrollRect m_ScrollRect;

    private List<ScenarioEventPointRewardVO> m_RewardList;

    private bool m_IsInitialized = false;
    public bool IsInitialized { get { return this.m_IsInitialized; } }

    private Animator m_Animator;
    private bool m_OpenRq = false;
    private bool m_CloseRq = false;

    private void Awake()
    {
        this.m_Animator = this.GetComponent<Animator>();
        this.m_IsInitialized = false;
    }

    public void Init(string event_id)
    {
        int event_index = -1;
        for (int i = 0; i < SVO.event_chapters.Count; i++)
        {
            if (SVO.event_chapters[i].event_id == event_id)
            {
                event_index = i;
                break;
            }
        }

        // An unknown event_id returns early, leaving the previous list and scroll as they were.
        if (event_index < 0)
        {
            return;
        }

        this.m_RewardList = SVO.event_chapters[event_index].event_point_rewards;

        if (!this.m_IsInitialized)
        {
            this.m_InfiniteScroll.InitForLimited(this, this.m_ScrollRect, this.m_RewardList.Count);
            this.m_IsInitialized = true;
        }
        else
        {
            this.m_InfiniteScroll.UpdateList(this, this.m_ScrollRect.content, this.m_RewardList.Count);
        }
    }

    public void OnPostSetupItems()
    {
        this.m_InfiniteScroll.onUpdateItem.AddListener(this.OnUpdateItem);
    }

    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        // Cells beyond the reward count are hidden. Cells scrolled into view are re-inited, and
        // QuestEventRewardCtrl supports this by resetting its visuals each time.
        if (itemIndex < 0 || itemIndex >= this.m_RewardList.Count)
        {
            obj.SetActive(false);
            return;
        }

        QuestEventRewardCtrl ctrl = obj.GetComponent<QuestEventRewardCtrl>();
        obj.SetActive(true);
        ctrl.Init(this.m_RewardList[itemIndex]);
   }

    void Update()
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
    }

    public void OpenRq()
    {
        // Setting one request clears the other, so only the most recent request is acted on.
        this.m_OpenRq = true;
        this.m_CloseRq = false;
    }

    public bool IsOpen()
    {
        // Any transition counts as neither open nor closed, so requests wait until the Animator
        // rests in a loop state.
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
    }

    public void CloseRq()
    {
        this.m_OpenRq = false;
        this.m_CloseRq = true;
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

    public void Close()
    {
        this.m_Animator.SetTrigger("FrameOut");
    }
}
