/*
 * Drives the title screen's button panel. Init sets the button labels from the internal text
 * master, and the caller attaches a callback to each button. OpenRq shows or hides the buttons
 * depending on whether the game can be played and on the OBT flag, then opens the panel through
 * the Animator. Open and Close triggers fire only when the animator is settled in the opposite
 * loop state, so a request made during a transition is dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStartButtonCtrl : MonoBehaviour
{
    [SerializeField] private Animator m_Animator;
    [SerializeField] private ButtonCtrl m_ButtonScreen;
    [SerializeField] private ButtonCtrl m_ButtonDeleteResources;
    [SerializeField] private ButtonCtrl m_ButtonTakeOver;
    [SerializeField] private ButtonCtrl m_ButtonInquiry;
    [SerializeField] private ButtonCtrl m_ButtonNews;
    [SerializeField] private ButtonCtrl m_ButtonGpgs;
    [SerializeField] private NewCtrl m_InquiryCountCtrl;
    [SerializeField] private GameObject m_ObjectStart;     // タップして始めるのゲームオブジェクト
    [SerializeField] private GameObject m_ObjectGpgs; // GPGSログインゲームオブジェクト

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // The screen button and the GPGS button get no title here.
        m_ButtonDeleteResources.SetTitle(internal_text_mast_Proxy.Get_string("GAME_START_BUTTON_CACHECLEAR"));
        m_ButtonTakeOver.SetTitle(internal_text_mast_Proxy.Get_string("GAME_START_BUTTON_TAKEOVER"));
        m_ButtonInquiry.SetTitle(internal_text_mast_Proxy.Get_string("GAME_START_BUTTON_INQUIRY"));
        m_ButtonNews.SetTitle(internal_text_mast_Proxy.Get_string("GAME_START_BUTTON_NEWS"));
    }

    public void SetInquiryCount(int count)
    {
        // Shows the inquiry count through NewCtrl.
        m_InquiryCountCtrl.Set(count);
    }

    /// <summary>
    /// リソース削除ボタンコールバックの設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallbackDeleteResourcesButton(System.Action callback)
    {
        m_ButtonDeleteResources.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// 引き継ぎボタンコールバックの設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallbackTakeOverButton(System.Action callback)
    {
        m_ButtonTakeOver.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// お問い合わせボタンコールバックの設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallbackInquiryButton(System.Action callback)
    {
        m_ButtonInquiry.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// お知らせボタンコールバックの設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallbackNewsButton(System.Action callback)
    {
        m_ButtonNews.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// 画面タップコールバックの設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallbackScreenButton(System.Action callback)
    {
        m_ButtonScreen.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// タップして始めるの表示設定
    /// </summary>
    /// <param name="isActive"></param>
    public void SetEnableStartButton(bool isActive)
    {
        // The prompt and the full-screen tap button are shown or hidden together, so a tap on the
        // screen only works while the prompt is visible.
        m_ObjectStart.SetActive(isActive);
        m_ButtonScreen.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// GPGSログインボタンコールバックの設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallbackGpgsButton(System.Action callback)
    {
        m_ButtonGpgs.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// GPGSログインボタンの表示設定
    /// </summary>
    /// <param name="isActive"></param>
    public void SetEnableGpgsButton(bool isActive)
    {
        // The GPGS object and its button are also toggled together.
        m_ObjectGpgs.SetActive(isActive);
        m_ButtonGpgs.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 遊べたらボタンが出現する。
    /// </summary>
    public void OpenRq(bool isPossibleGame)
    {
        m_ButtonDeleteResources.gameObject.SetActive(isPossibleGame);
        m_ButtonTakeOver.gameObject.SetActive(isPossibleGame);
        m_ButtonInquiry.gameObject.SetActive(isPossibleGame);
        // The news button is always shown, even when the game cannot be played.
        m_ButtonNews.gameObject.SetActive(true);

        // This check runs after the isPossibleGame settings, so during OBT it hides the takeover
        // button even when play is possible.
        if (SVO.common_defines.is_obt_progress)
        {
            // OBT期間中は引き継ぎボタンを非表示
            m_ButtonTakeOver.gameObject.SetActive(false);
        }

        // The Open trigger is set only when the animator is settled in CloseLoop. A request made
        // while open or in transition does nothing and leaves no trigger pending.
        if (IsClose())
        {
            m_Animator.SetTrigger("Open");
        }
    }
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0)) return false;
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")) return true;
        return false;
    }
    public void CloseRq()
    {
        // Close is requested only when the panel is settled in OpenLoop, for the same reason as
        // the guard in OpenRq.
        if (IsOpen())
        {
            m_Animator.SetTrigger("Close");
        }
    }
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0)) return false;
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) return true;
        return false;
    }
}
