/*
 * Dialog that shows one award's icon, name and description, with an attach-or-remove button and a
 * close button. MakeInfoDialog fills it from an AwardVO, borrowing an icon from the shared pool on
 * first use and choosing the button label from whether the award is set. OpenRq and CloseRq store
 * requests, and Update plays the Open or Close trigger only once the animator has settled in the
 * opposite loop state. SetOnCloseButtonCallback pushes the close handler onto the Android back-key
 * stack, and each CloseRq pops one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardInfoDialogCtrl : BaseDialogCtrl
{
    [SerializeField]
    private Transform m_IconTransform;

    [SerializeField]
    private UnityEngine.UI.Text m_AwardDesc;

    [SerializeField]
    private ButtonCtrl m_AttachOrRemoveButtonCtrl;

    [SerializeField]
    private Text m_AttachOrRemoveButtonText;

    [SerializeField]
    private Text m_AwardNameText;

    [SerializeField]
    private ButtonCtrl m_CloseButtonCtrl;

    [SerializeField]
    private Text m_CloseButtonText;

    [SerializeField]
    private Animator m_Animator;

    private cItemIconController m_IconCtrl;

    private bool m_OpenRq;
    private bool m_CloseRq;

    private AwardVO m_AwardVO;

    /// <summary>
    /// Set true by the icon load callback and cleared only in Awake, so later MakeInfoDialog calls
    /// leave it true.
    /// </summary>
    public bool m_FinishedIconLoad { get; private set; }

    private void Awake()
    {
        m_CloseButtonText.text = text_mast_Proxy.Get_string("TEXT_CLOSE");

        m_FinishedIconLoad = false;
    }

    private void Update()
    {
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
        // The object is activated here because Update, which carries out the request, does not run
        // on an inactive object.
        gameObject.SetActive(true);
        m_OpenRq = true;
        m_CloseRq = false;
    }

    private void Open()
    {
        m_Animator.SetTrigger("Open");
    }

    public bool IsOpen()
    {
        //現在遷移中かどうか
        if (m_Animator.IsInTransition(0)) return false;

        //アニメーションが特定の状態になったかどうか
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CloseRq()
    {
        // Pops the back-key entry that SetOnCloseButtonCallback pushed.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();

        m_OpenRq = false;
        m_CloseRq = true;
    }

    private void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    public bool IsClose()
    {
        //active=false になった後はIsInTransitionいじれないっぽい
        if (false == gameObject.activeSelf) return true;

        //現在遷移中かどうか
        if (m_Animator.IsInTransition(0)) return false;

        //アニメーションが特定の状態になったかどうか
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void MakeInfoDialog( AwardVO award )
    {
        m_AwardVO = award;

        //アイコンのPoolから取得
        if (null == m_IconCtrl)
        {
            // The icon is requested only on first use and then reused for later awards.
            m_IconCtrl = SA.m_ItemIconPoolCtrl.Request( m_IconTransform );
        }
        m_IconCtrl.Initialize(
                cItemIconController.TYPE_AWARD,
                award.award_id, 
                OnFinishedLoadIconImageCallback,
                RarityType.N,
                Element.NON,
                CharacterType.UNDEFINED,
                CharacterStatusType.None,
                string.Empty,
                "normal",
                false
            );

        award_mast_VO award_m = award_mast_proxy.Get_award_mast_VO_From_Id(award.award_id);
        m_AwardNameText.text = award_m.award_name;
        m_AwardDesc.text = award_m.description;

        // The label reads attach for an award that is not set and remove for one that is.
        if (false == m_AwardVO.is_set)
        { 
            m_AttachOrRemoveButtonText.text = text_mast_Proxy.Get_string("AWARD_INFO_DIALOG_ATTACH_TEXT");
        }
        else
        {
            m_AttachOrRemoveButtonText.text = text_mast_Proxy.Get_string("AWARD_INFO_DIALOG_REMOVE_TEXT");
        }
    }

    private void OnFinishedLoadIconImageCallback()
    {
        m_FinishedIconLoad = true;
    }

    public void SetOnAttachOrRemoveButtonCallback( System.Action callback )
    {
        m_AttachOrRemoveButtonCtrl.SetOnPointerClickCallback(callback);
    }

    public void SetOnCloseButtonCallback(System.Action callback)
    {
        m_CloseButtonCtrl.SetOnPointerClickCallback(callback);

        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( callback );
    }
}
