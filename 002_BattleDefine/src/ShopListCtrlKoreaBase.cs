/*
 * Base behaviour for a shop list panel that opens and closes by Animator triggers while starting a
 * set of slide-content controllers rebuilt by the subclass on each request. It follows the same
 * flow as ShopListCtrlBase: OpenRq or CloseRq sets a trigger, SetSlideContents refills
 * m_SlideContentCtrls, each controller is primed with its index and started, and callers poll
 * IsOpen, IsClose and IsCompleteSlide for completion. It differs only in holding an
 * InfiniteScrollKorea, implementing IInfiniteScrollKoreaSetup as well as IInfiniteScrollSetup, and
 * offering the extra empty hook OnUpdateItemKorea.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップ画面用スクロールリスト
/// </summary>
public class ShopListCtrlKoreaBase : MonoBehaviour, IInfiniteScrollKoreaSetup, IInfiniteScrollSetup
{
    /// <summary>
    /// Kept for subclasses; this class itself never calls it.
    /// </summary>
    [SerializeField]
    protected InfiniteScrollKorea m_InfiniteScroll;

    /// <summary>
    /// Halted in CloseRq so the list stops drifting before the close animation plays.
    /// </summary>
    [SerializeField]
    protected CustomScrollRect m_ScrollRect;

    /// <summary>
    /// Driven by FrameIn and FrameOut; its layer 0 state decides IsOpen and IsClose.
    /// </summary>
    [SerializeField]
    protected Animator m_Animator;

    /// <summary>アニメーションが完了か</summary>
    public bool isAnimationCompleted { get; set; }

    /// <summary>スライドコンテンツ管理リスト</summary>
    protected List<SlideContentCtrl> m_SlideContentCtrls;

    //--------------------------------------------
    //リスト処理
    //--------------------------------------------

    public virtual void UpdateList()
    {
    }

    //InfiniteScrollセットアップ処理
    public virtual void OnPostSetupItems()
    {
    }

    //InfiniteScrollセットアップ処理
    public virtual void OnUpdateItem(int itemIndex, GameObject obj)
    {
    }
    /// <summary>
    /// Empty per-item hook kept alongside OnUpdateItem for subclasses to override.
    /// </summary>
    public virtual void OnUpdateItemKorea(int itemIndex, GameObject obj)
    {
    }
    //------------------------------
    //スライドボタン用callback
    //------------------------------
    /// <summary>
    /// 全てのスライドのアニメーションが完了したかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsCompleteSlide()
    {
        // Returns true at once when no controllers are registered; a null list throws here.
        for (int iCounter = 0; iCounter < m_SlideContentCtrls.Count; ++iCounter)
        {
            if (m_SlideContentCtrls[iCounter].IsFInish() == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 展開要求
    /// </summary>
    public void OpenRq()
    {
        // Reset first; only a later IsOpen poll that finds FrameInLoop sets it back to true.
        isAnimationCompleted = false;

        //展開要求トリガー
        m_Animator.SetTrigger("FrameIn");

        // Runs before StartSlide because it replaces the list that StartSlide iterates.
        SlideInSetUp();

        StartSlide();
    }

    /// <summary>
    /// 展開が完了しているかどうか
    /// </summary>
    /// <returns> 展開が完了したか </returns>
    public bool IsOpen()
    {
        // During a transition the reported state is still the previous one, so this answers false.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        // FrameInLoop means the open animation has settled; the flag is updated only when this is
        // polled.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            isAnimationCompleted = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 格納要求
    /// </summary>
    public void CloseRq()
    {
        isAnimationCompleted = false;
        // Same reset as OpenRq, with FrameOutLoop later confirming the close.
        m_ScrollRect.StopMovement();

        //格納要求トリガー
        m_Animator.SetTrigger("FrameOut");

        SlideOutSetUp();

        StartSlide();
    }

    /// <summary>
    /// 格納完了しているかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        // Mirrors IsOpen, checking for FrameOutLoop instead.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            isAnimationCompleted = true;
            return true;
        }

        return false;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// 破棄時に呼ばれます
    /// </summary>
    private void OnDestroy()
    {
        // The list may never have been assigned if no subclass filled it, hence the null check.
        if (m_SlideContentCtrls != null)
        {
            m_SlideContentCtrls.Clear();
            m_SlideContentCtrls = null;
        }
    }

    /// <summary>
    /// 登録対象となるスライドコンテンツのリストを作成する
    /// </summary>
    protected virtual void SetSlideContents()
    {
    }

    /// <summary>
    /// スライドスタート
    /// </summary>
    public void StartSlide()
    {
        // Each controller is started in list order.
        foreach (var SlideContent in m_SlideContentCtrls)
        {
            SlideContent.OnStartSlide();
        }
    }

    /// <summary>
    /// 経過時間を設定
    /// </summary>
    /// <param name="iTime">経過時間</param>
    public void SetTime(float iTime)
    {
        foreach (var SlideContent in m_SlideContentCtrls)
        {
            SlideContent.SetTime(iTime);
        }
    }

    /// <summary>
    /// スライドイン時の初期セット
    /// </summary>
    private void SlideInSetUp()
    {
        // Subclass fills m_SlideContentCtrls here, on every open request.
        SetSlideContents();

        for (int iCounter = 0; iCounter < m_SlideContentCtrls.Count; ++iCounter)
        {
            // Each controller is told its index, for example 0, 1, 2 for three entries.
            m_SlideContentCtrls[iCounter].SlideInSetUp(iCounter);
        }
    }

    /// <summary>
    /// スライドアウト時の初期セット
    /// </summary>
    private void SlideOutSetUp()
    {
        SetSlideContents();

        for (int iCounter = 0; iCounter < m_SlideContentCtrls.Count; ++iCounter)
        {
            // Indexed the same way as the slide-in setup, for the outward slide.
            m_SlideContentCtrls[iCounter].SlideOutSetUp(iCounter);
        }
    }
}
