/*
 * Animates a side panel of character-info buttons in and out, and exposes its buttons and foot
 * menu to other controllers. Init must run before any open or close request is handled, because it
 * fetches the Animator that Update, IsOpen and IsClose use. OpenRq and CloseRq only set flags;
 * Update turns a flag into an Open or Close trigger once the animator rests in the opposite loop
 * state.
 */
using UnityEngine;
using UnityEngine.UI;


public class CharacterInfoSideButtonsCtrl : MonoBehaviour
{
    public GameObject BurnishButton { get { return m_BurnishButtonObject; } }
    [SerializeField]
    public ButtonCtrl m_BurnishButton;

    [SerializeField]
    private CharaInfoFootMenuCtrl m_CharaInfoFootMenuCtrl;
    public CharaInfoFootMenuCtrl charaInfoFootMenuCtrl { get { return m_CharaInfoFootMenuCtrl; } }

    [SerializeField]
    private GameObject m_BurnishButtonObject;
    [SerializeField]
    public ButtonCtrl m_EquipButton;
    [SerializeField]
    public ButtonCtrl m_StoryButton;
    [SerializeField]
    public ButtonCtrl m_SoulReviceButton;
    [SerializeField]
    public ButtonCtrl m_GiftButton;

    private Animator m_Animator;
    private BaseDebug m_baseDebug = new BaseDebug();

    private bool m_OpenRq;//アニメーション後に開かれて欲しいとき
    private bool m_CloseRq;//アニメーション後に閉じて欲しいとき

    /// <summary>
    /// Called explicitly rather than from Awake, so m_Animator stays null until this runs.
    /// </summary>
    public void Init()
    {
        m_Animator = GetComponent<Animator>();

        m_baseDebug.on = true;

    }

    void AllDestroyGameObjectAndCtrl()
    {
    }

    private void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }
    /// <summary>
    /// A request waits for the animator to settle in the opposite loop state. A newer request
    /// replaces an older one, because each Rq method clears the other flag.
    /// </summary>
    void Update()
    {
        if (m_OpenRq)
        {
            if (IsClose())
            {
                Open();
                m_OpenRq = false;
            }
        }

        if (m_CloseRq)
        {
            if (IsOpen())
            {
                Close();
                m_CloseRq = false;
            }
        }
    }

    //アニメーション再生
    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }

    public bool IsOpen()
    {

        if (m_Animator.IsInTransition(0))
        {

            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }

    public void Open()
    {
        // Activating first lets the Animator process the Open trigger if the panel was inactive;
        // Close does not deactivate the panel again.
        gameObject.SetActive(true);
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
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        return false;
    }

    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }
}
