/*
 * Plays a configured sequence of Spine animation phases on the SkeletonAnimation beside it. Each
 * phase sets the loop flag and animation name and then advances when its NEXT_CONDITION holds: a
 * time span in Update, a trigger from SetTrigger, or the Spine Complete event. Moving past the
 * last phase raises OnComplete. Awake only subscribes to Complete, so no phase plays until
 * ResetAnim or SetIndex starts one.
 */
using System;
using UnityEngine;

public class BattleSpineAnimator : MonoBehaviour
{
    [Serializable]
    private struct Data
    {
        [SerializeField]
        private bool m_IsLoop;
        [SerializeField]
        private string m_AnimName;
        [SerializeField]
        private NEXT_CONDITION m_Next;
        [SerializeField]
        private float m_Param;

        public bool IsLoop { get { return m_IsLoop; } }
        public string AnimName { get { return m_AnimName; } }
        public NEXT_CONDITION Next { get { return m_Next; } }
        public float Param { get { return m_Param; } }
    }

    private enum NEXT_CONDITION
    {
        /// <summary>
        /// NON phases never advance on their own, only through SetIndex or SetNextLoopAnim.
        /// </summary>
        NON,
        END_ANIME,  // アニメ終了
        TIME,   // Param経過
        TRIGGER,    // SetTriggerによって呼ばれる
        END_ANIME_OR_TRIGGER,   // アニメ終了OR セットトリガー
    }

    [SerializeField]
    private Data[] m_Datas;

    public event System.Action OnComplete;

    /// <summary>
    /// Index of the current phase. A value at or past m_Datas.Length means the sequence has ended,
    /// and Update and the Complete handler then do nothing.
    /// </summary>
    private int m_Index;
    private SkeletonAnimation m_Anim;
    private float m_TimeCount;
    /// <summary>
    /// Stays set until a TRIGGER or END_ANIME_OR_TRIGGER phase consumes it or ResetAnim clears it,
    /// so a trigger sent during a time phase carries over to the next trigger phase.
    /// </summary>
    private bool m_Trigger;


    // Use this for initialization
    void Awake ()
    {
        m_Anim = GetComponent<SkeletonAnimation>();
        m_Anim.state.Complete += AnimationCompleted;

    }

    private bool IsEndData { get { return m_Datas.Length <= m_Index; } }
    private Data CurrentData { get { return m_Datas[m_Index]; } }

	// Update is called once per frame
	void Update ()
    {
        if(IsEndData)
        {
            return;
        }

        // The unscaled delta is used, so TIME phases run at real speed even when game time is
        // scaled.
        m_TimeCount += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
        //条件毎
        if (CurrentData.Next == NEXT_CONDITION.TIME)
        {
            // Param is in seconds. With Param 1.5, the phase advances on the first frame the
            // accumulated time reaches 1.5.
            if(m_TimeCount >= CurrentData.Param)
            {
                SetNext();
            }
        }
        else if(CurrentData.Next == NEXT_CONDITION.END_ANIME_OR_TRIGGER)
        {
            // The trigger is cleared here, so later phases of this kind or TRIGGER phases wait
            // for a new trigger.
            if(m_Trigger)
            {
                m_Trigger = false;
                SetNext();
            }
        }
        else if (CurrentData.Next == NEXT_CONDITION.TRIGGER)
        {
            if (m_Trigger)
            {
                m_Trigger = false;
                SetNext();
            }
        }
    }

    /*
        もう一度開始しなおす
    */
    public void ResetAnim()
    {
        m_Index = 0;
        m_Trigger = false;
        StartCurrentAnim();
    }

    private void SetNext()
    {
        SetIndex(m_Index + 1);
    }

    public void SetIndex(int index)
    {
        // An index past the end finishes the sequence. m_Index keeps that value, so no later
        // update advances it again.
        m_Index = index;
        if(m_Index < m_Datas.Length)
        {// 次回アニメーションがある場合は、再生
            StartCurrentAnim();
        }
        else
        {
            SetEnd();
        }
    }

    public void SetTrigger()
    {
        m_Trigger = true;
    }

    public void SetNextLoopAnim()
    {
        // 次のループアニメを開始する
        for(int i = m_Index + 1;i < m_Datas.Length;i++)
        {
            if(m_Datas[i].IsLoop)
            {
                m_Index = i;
                StartCurrentAnim();
                break;
            }
        }
    }


    public void SetEnd()
    {
        // Only raises the event. It does not move m_Index, so calling it directly leaves the
        // current phase running.
        if(OnComplete != null)
        {
            OnComplete();
        }
    }

    private void StartCurrentAnim()
    {
        var data = CurrentData;
        m_Anim.loop = data.IsLoop;
        m_Anim.AnimationName = data.AnimName;

        // Restarting the timer makes each TIME phase count from its own start.
        m_TimeCount = 0;
    }

    private void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if(IsEndData)
        {
            return;
        }

        //条件毎
        if (CurrentData.Next == NEXT_CONDITION.END_ANIME || CurrentData.Next == NEXT_CONDITION.END_ANIME_OR_TRIGGER)
        {
            // Phases of type END_ANIME and END_ANIME_OR_TRIGGER advance on completion.
            SetNext();
        }
    }
}
