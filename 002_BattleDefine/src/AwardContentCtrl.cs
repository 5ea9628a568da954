/*
 * Award list entry that shows an award's pooled icon and name, records when the icon has loaded
 * and forwards the award id to a click handler. MakeIcon resets state first, so a reused entry
 * clears its previous award, load flag and handler. SetOnButtonCallback must therefore be called
 * again after each MakeIcon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AwardContentCtrl : MonoBehaviour {

    [SerializeField]
    private ButtonCtrl m_ButtonCtrl;

    [SerializeField]
    private Transform m_PoolIconParent;

    [SerializeField]
    private Text m_AwardName;

    private cItemIconController m_PoolIconCtrl;

    private Action<string> m_OnButtonCallback;

    public AwardVO m_AwardVo { get; private set; }

    public bool m_FinishedLoadAwardIcon { get; private set; }

    private void Init()
    {
        m_AwardVo = null;
        m_FinishedLoadAwardIcon = false;
        m_OnButtonCallback = null;
    }

    public void MakeIcon( AwardVO award )
    {
        Init();
        // The pooled icon is kept across MakeIcon calls and is requested only when none is held.
        if (null == m_PoolIconCtrl)
        {
            m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request( m_PoolIconParent );
        }
        m_PoolIconCtrl.Initialize(
            cItemIconController.TYPE_AWARD,
            award.award_id,
            OnFinishedLoadAwardIcon,
            RarityType.N,
            Element.NON,
            CharacterType.UNDEFINED,
            CharacterStatusType.None,
            string.Empty,
            "normal",
            false
        );
        m_AwardVo = award;
        // The name comes from the award master, looked up by award_id.
        m_AwardName.text = award_mast_proxy.Get_award_mast_VO_From_Id(award.award_id).award_name;
    }

    private void OnDestroy()
    {
        ReturnPoolIcon();
    }

    public void OnFinishedLoadAwardIcon()
    {
        m_FinishedLoadAwardIcon = true;
    }

    private void OnButtonCallback()
    {
        // Init clears the handler, so SetOnButtonCallback must follow each MakeIcon before a click
        // arrives.
        m_OnButtonCallback(m_AwardVo.award_id);
    }

    public void SetOnButtonCallback(System.Action<string> callback)
    {
        m_OnButtonCallback = callback;
        m_ButtonCtrl.SetOnPointerClickCallback(OnButtonCallback);
    }

    public void ReturnPoolIcon()
    {
        // Clearing the field makes repeated calls do nothing, including the call from OnDestroy.
        if (null != m_PoolIconCtrl && null != SA.m_ItemIconPoolCtrl)
        {
            SA.m_ItemIconPoolCtrl.Return( m_PoolIconCtrl );
            m_PoolIconCtrl = null;
        }
    }
}
