/*
 * One award banner: it shows the award's pooled icon, name and description, reports when its icon
 * has loaded, passes the award id to a click handler and runs slide-in and slide-out animations.
 * Make fills it from an AwardVO and may be called again on the same banner, reusing the icon it
 * already holds. Slide requests are stored as flags and played from Update only once the animator
 * sits in the opposite loop state.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardBannerTypeContentCtrl : MonoBehaviour {

    [SerializeField]
    private Transform m_IconParent;

    [SerializeField]
    private UnityEngine.UI.Text m_AwardNameText;

    [SerializeField]
    private UnityEngine.UI.Text m_AwardDescText;

    [SerializeField]
    private ButtonCtrl m_ButtonCtrl;

    [SerializeField]
    private Animator m_Animator;

    /// <summary>
    /// Icon borrowed from the shared pool; null when none is held.
    /// </summary>
    private cItemIconController m_IconCtrl;
    private bool m_SlideInRq;
    private bool m_SlideOutRq;

    private AwardVO m_AwardVo;

    private System.Action<string> m_OnButtonCallback;

    private bool m_FinishedIconLoad;

    public bool FinishedIconLoad
    {
        get{ return m_FinishedIconLoad; }
    }

    public Animator ContentAnimator
    {
        get{ return m_Animator;}
    }

	private void OnDestroy () {
        ReturnPoolIcon();
	}

    /// <summary>
    /// Clearing the field after the return makes a second call do nothing, such as OnDestroy after
    /// an explicit return.
    /// </summary>
    public void ReturnPoolIcon()
    {
        if (null != m_IconCtrl && null != SA.m_ItemIconPoolCtrl)
        {
            SA.m_ItemIconPoolCtrl.Return(m_IconCtrl);
            m_IconCtrl = null;
        }
    }

    public void Make( AwardVO award )
    {
        // Reset so that FinishedIconLoad reflects this call's icon; OnFinishedIconLoadCallback
        // sets it again.
        m_FinishedIconLoad = false;
        if (null == m_IconCtrl)
        {
            m_IconCtrl = SA.m_ItemIconPoolCtrl.Request(m_IconParent);
        }
        m_IconCtrl.Initialize(
                cItemIconController.TYPE_AWARD, // 決め打ち
                award.award_id, 
                OnFinishedIconLoadCallback,
                RarityType.N,
                Element.NON,
                CharacterType.UNDEFINED,
                CharacterStatusType.None,
                string.Empty,
                "normal",
                false
            );
        m_AwardVo = award;

        // Name and description come from the award master, looked up by award_id.
        award_mast_VO award_m = award_mast_proxy.Get_award_mast_VO_From_Id(award.award_id);
        m_AwardNameText.text = award_m.award_name;
        m_AwardDescText.text = award_m.description;
    }

    private void OnFinishedIconLoadCallback()
    {
        m_FinishedIconLoad = true;
    }

    /// <summary>
    /// A slide-in request waits until the banner reaches SlideOutLoop, and a slide-out request
    /// waits until it reaches SlideInLoop. Each trigger is therefore set only from the settled
    /// opposite state.
    /// </summary>
    private void Update()
    {
        if (m_SlideInRq && IsFinishedSlideOut())
        {
            SlideIn();
            m_SlideInRq = false;
        }

        if (m_SlideOutRq && IsFinishedSlideIn())
        {
            SlideOut();
            m_SlideOutRq = false;
        }
    }

    /// <summary>
    /// Setting one request cancels the other, so only the latest one takes effect.
    /// </summary>
    public void SlideInRq()
    {
        m_SlideInRq  = true;
        m_SlideOutRq = false;
    }

    private void SlideIn()
    {
        m_Animator.SetTrigger("SlideIn");
    }

    public bool IsFinishedSlideIn()
    {
        if (m_Animator.IsInTransition(0)) return false;

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("SlideInLoop"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SlideOutRq()
    {
        m_SlideInRq  = false;
        m_SlideOutRq = true;
    }

    private void SlideOut()
    {
        m_Animator.SetTrigger("SlideOut");
    }

    public bool IsFinishedSlideOut()
    {
        // An inactive banner counts as slid out.
        if (false == gameObject.activeSelf) return true;

        //現在遷移中かどうか
        if (m_Animator.IsInTransition(0)) return false;

        //アニメーションが特定の状態になったかどうか
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("SlideOutLoop"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Needs Make to have set m_AwardVo and SetOnButtonCallback to have stored the handler.
    /// </summary>
    private void OnButtonCallback()
    {
        m_OnButtonCallback(m_AwardVo.award_id);
    }

    public void SetOnButtonCallback( System.Action<string> callback )
    {
        m_OnButtonCallback = callback;
        m_ButtonCtrl.SetOnPointerClickCallback( OnButtonCallback );
    }
}
