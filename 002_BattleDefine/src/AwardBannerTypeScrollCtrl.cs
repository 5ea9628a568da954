/*
 * Shows a filtered, sorted list of awards as pages of up to ten banners, with page buttons, an
 * empty-list message, and open, close and slide animations. Init filters the given awards by
 * category and rarity checkboxes into m_AwardOnceCategoryList, sorts the list, resets to page one
 * and calls Make, which instantiates banners for the current page into m_ContentList. A page
 * change creates no new objects: UpadatePage refills the existing banners with the next slice and
 * hides the leftovers. Open and close requests are stored as flags and carried out from Update
 * only once the animator has settled in the opposite loop state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AwardBannerTypeScrollCtrl : MonoBehaviour {

    /// <summary>
    /// Banners per page. This is also the stride that turns a page number into a starting index.
    /// </summary>
    private const int ONE_PAGE_CONTENT_NUM_MAX    = 10;
    private const int CHANGE_PAGE_BUTTON_TYPE_OFF = 0;
    private const int CHANGE_PAGE_BUTTON_TYPE_ON  = 1;
    /// <summary>
    /// Size of m_ChangePageButtonSprite, which is indexed by the OFF and ON constants.
    /// </summary>
    private const int CHANGE_PAGE_BUTTON_TYPE_MAX = 2;
    private const int MIN_PAGE_NUM                = 1;

    [SerializeField]
    private UnityEngine.GameObject m_BannerTypeContentPrefab;

    [SerializeField]
    private Transform m_BannerParent;

    [SerializeField]
    private Text m_NowPageNumText;

    [SerializeField]
    private Text m_MaxPageNumText;

    [SerializeField]
    private ButtonCtrl m_ForwardPageButtonCtrl;

    [SerializeField]
    private ButtonCtrl m_BackPageButtonCtrl;

    [SerializeField]
    private GameObject m_NoDispGameObject;

    [SerializeField]
    private Text m_NoDispText;

    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private Sprite[] m_ChangePageButtonSprite = new Sprite[CHANGE_PAGE_BUTTON_TYPE_MAX];

    private List<AwardBannerTypeContentCtrl> m_ContentList = new List<AwardBannerTypeContentCtrl>();
    /// <summary>
    /// One-based current page, kept between MIN_PAGE_NUM and m_MaxPageNum by the forward and back
    /// handlers.
    /// </summary>
    private int m_NowPageNum = 1;
    /// <summary>
    /// Number of banners Make creates on a page: the list size capped at ONE_PAGE_CONTENT_NUM_MAX.
    /// For example, 23 awards give 10 and 4 awards give 4.
    /// </summary>
    private int m_ShowOnePageNum;
    private int m_MaxPageNum;

    /// <summary>
    /// Pending open and close requests that Update consumes; setting one clears the other.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;

    /// <summary>
    /// The filtered, sorted awards that all paging works from; each Init rebuilds it.
    /// </summary>
    private List<AwardVO> m_AwardOnceCategoryList = new List<AwardVO>();

    /// <summary>
    /// Handler given to every banner that is built or refilled. If it is set after Make, only
    /// banners refilled by a later page change receive it.
    /// </summary>
    private System.Action<string> m_OnContentButtonCallback;

    private void Awake()
    {
        // The empty-list label takes its text from the text master and is set once.
        m_NoDispText.text = text_mast_Proxy.Get_string("NO_DISP_AWARD_TEXT");
    }

    // アイテム獲得画面が呼ばれたときに前履歴で渡された値を渡してリストをつくる 
    public void Init(
        List<AwardVO> awardList,
        AwardVO.CATEGORY selectCategory,
        AwardConst.SORT_TYPE sortType,
        AwardConst.SORT_KIND sortKind,
        AwardSortDialogCtrl.CHECKBOX_FLAG filter
    )
    {
        m_AwardOnceCategoryList.Clear();

        MakeSelectCategoryAwardList(
            awardList,
            selectCategory,
            sortType,
            sortKind,
            filter
        );

        m_ShowOnePageNum = m_AwardOnceCategoryList.Count > ONE_PAGE_CONTENT_NUM_MAX ? ONE_PAGE_CONTENT_NUM_MAX : m_AwardOnceCategoryList.Count;

        m_NowPageNum = MIN_PAGE_NUM;
        // Total pages come from MathUtil.GetPageNum, using the full count and the page size.
        m_MaxPageNum = MathUtil.GetPageNum(m_AwardOnceCategoryList.Count, ONE_PAGE_CONTENT_NUM_MAX);

        m_NowPageNumText.text  = m_NowPageNum.ToString();
        m_MaxPageNumText.text  = m_MaxPageNum.ToString();

        // Button states must be set after both page numbers are known.
        ChangePageButtonSetting();

        Make();
    }

    private void ContentListClear()
    {
        // Each banner's pooled icon is returned before its object is destroyed, and then the list
        // is dropped. The field is left null, so Make must replace m_ContentList right after this
        // call.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            m_ContentList[i].ReturnPoolIcon();
            Destroy( m_ContentList[i].gameObject  );
        }
        m_ContentList.Clear();
        m_ContentList = null;

    }

    private void MakeSelectCategoryAwardList(
        List<AwardVO> awardList, 
        AwardVO.CATEGORY selectCategory, 
        AwardConst.SORT_TYPE sortType,
        AwardConst.SORT_KIND sortKind,
        AwardSortDialogCtrl.CHECKBOX_FLAG filter
    )
    {
        // An award is kept when its category equals selectCategory and its rarity value 0, 1, 2 or
        // 3 matches a checked platinum, gold, silver or bronze flag. Any other award is dropped.
        // Example: with only GOLD and BRONZE checked, rarities 1 and 3 pass and rarities 0 and 2
        // do not.
        m_AwardOnceCategoryList.Clear();

        // fliterでしめて最終的なリストを作る
        for (int award_index = 0; award_index < awardList.Count; award_index++)
        {
            if (awardList[award_index].category == (int)selectCategory &&
                awardList[award_index].category == (int)selectCategory)
            {
                if (AwardSortDialogCtrl.IsHasFlag(filter, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_PLATINUM) &&
                    awardList[award_index].rarity == 0)
                {
                    m_AwardOnceCategoryList.Add(awardList[award_index]);
                }

                if (AwardSortDialogCtrl.IsHasFlag(filter, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_GOLD) &&
                    awardList[award_index].rarity == 1)
                {
                    m_AwardOnceCategoryList.Add(awardList[award_index]);
                }

                if (AwardSortDialogCtrl.IsHasFlag(filter, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_SILVER) &&
                    awardList[award_index].rarity == 2)
                {
                    m_AwardOnceCategoryList.Add(awardList[award_index]);
                }

                if (AwardSortDialogCtrl.IsHasFlag(filter, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_BRONZE) &&
                    awardList[award_index].rarity == 3)
                {
                    m_AwardOnceCategoryList.Add(awardList[award_index]);
                }
            }
        }

        // The list is sorted by the chosen kind and then reversed for ASCEND, so ASCEND gives the
        // opposite of AwardSortMethods' order.
        AwardSortMethods.Sort(m_AwardOnceCategoryList, sortKind);

        if(sortType == AwardConst.SORT_TYPE.ASCEND) m_AwardOnceCategoryList.Reverse();
    }

    // ページ数、表示する数はもう計算がすんだものが渡されてくる
    public void Make()
    {
        // Destroys the current banners, then builds new ones starting at index (m_NowPageNum - 1)
        // * 10. It stops after m_ShowOnePageNum banners or at the end of the list. Example: page 2
        // of 23 awards builds items 10 to 19. If nothing is built, the no-display message is shown
        // instead.
        ContentListClear();
        m_ContentList = new List<AwardBannerTypeContentCtrl>();
        m_NoDispGameObject.SetActive(false);
        int once_num = 0;

        // ページング単品で考えるとこのfor文で処理できる
        for (int award_index = (m_NowPageNum - 1) * ONE_PAGE_CONTENT_NUM_MAX; award_index < m_AwardOnceCategoryList.Count; award_index++)
        {
            // Logs and stops if the index leaves the list range, such as a negative start from a
            // page number below one.
            if (award_index >= m_AwardOnceCategoryList.Count || 0 > award_index)
            {
                new BaseDebug().LogErrorFormat("参照しようとしたリストの添え字が異常な値です{0}", award_index);
                break;
            }

            var pool_content_go = Instantiate(m_BannerTypeContentPrefab);
            // Passing false as worldPositionStays keeps the prefab's local layout under the banner
            // parent.
            pool_content_go.transform.SetParent(m_BannerParent, false);
            var pool_content = pool_content_go.GetComponent<AwardBannerTypeContentCtrl>();
            pool_content.Make(m_AwardOnceCategoryList[award_index]);

            if (null != m_OnContentButtonCallback)
            {
                pool_content.SetOnButtonCallback(m_OnContentButtonCallback);
            }

            m_ContentList.Add(pool_content);
            ++once_num;

            // Stops at the per-page cap.
            if(once_num >= m_ShowOnePageNum)
            {
                break;
            }
        }

        if (m_ContentList.Count == 0)
        {
            m_NoDispGameObject.SetActive(true);
        }
    }

    public void ListUpadateFromForwardPage()
    {
        // Forward and back clamp the page, so a press at either end shows the same page again.
        m_NowPageNum = Mathf.Min(m_NowPageNum + 1, m_MaxPageNum);

        UpadatePage();
    }

    public void ListUpadateFromBackPage()
    {
        m_NowPageNum = Mathf.Max(m_NowPageNum - 1, MIN_PAGE_NUM);

        UpadatePage();
    }

    /// <summary>
    /// Reuses the banners built by Make instead of creating new ones: slot i receives award
    /// now_add_award_num + i, and slots past the page's item count are hidden. Example: 23 awards
    /// on page 3 give now_add_award_num 20 and last_time_add_award_num 3. Slots 0 to 2 then show
    /// awards 20 to 22, and slots 3 to 9 are hidden.
    /// </summary>
    private void UpadatePage()
    {
        m_NowPageNumText.text = m_NowPageNum.ToString();

        ChangePageButtonSetting();

        // Scrolls back to the top for the new page.
        m_ScrollRect.verticalNormalizedPosition = 1.0f;

        int now_add_award_num = (m_NowPageNum - 1) * ONE_PAGE_CONTENT_NUM_MAX;

        int last_time_add_award_num = 
            ((m_AwardOnceCategoryList.Count - now_add_award_num) > ONE_PAGE_CONTENT_NUM_MAX ?
            ONE_PAGE_CONTENT_NUM_MAX : m_AwardOnceCategoryList.Count - now_add_award_num);

        for (int i = 0; i < m_ContentList.Count; i++)
        {
            if (i >= last_time_add_award_num)
            {
                // Hidden banners are parked in SlideOutLoop with their animator off. Because the
                // object is inactive, IsFinishedSlideOut also reports them as finished.
                m_ContentList[i].ContentAnimator.Play("SlideOutLoop");
                m_ContentList[i].ContentAnimator.enabled = false;
                m_ContentList[i].gameObject.SetActive(false);
                continue;
            }

            // Make on a reused banner keeps its pooled icon and reloads it for the new award.
            m_ContentList[i].Make(m_AwardOnceCategoryList[now_add_award_num]);

            if (null != m_OnContentButtonCallback)
            {
                m_ContentList[i].SetOnButtonCallback(m_OnContentButtonCallback);
            }

            m_ContentList[i].gameObject.SetActive(true);
            m_ContentList[i].ContentAnimator.enabled = true;

            ++now_add_award_num;
        }

        // Shown banners are put straight into SlideInLoop, one per frame, instead of replaying the
        // slide-in.
        StartCoroutine(AllContentSlideInLoopRq());
    }

    public bool AllFinishedIconLoad()
    {
        // True once every banner's icon callback has fired; also true for an empty list.
        for( int i=0; i < m_ContentList.Count; i++ )
        {
            if( false == m_ContentList[ i ].FinishedIconLoad )
            {
                return false;
            }
        }
        return true;
    }

    public IEnumerator AllContentSlideInRq()
    {
        // Staggers the slide-in. Each banner gets a request; the coroutine waits a frame if that
        // banner has not finished, then waits 0.05 s before the next one. The banner's own Update
        // carries out the request once the banner is in SlideOutLoop.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            m_ContentList[i].SlideInRq();

            if (false == m_ContentList[i].IsFinishedSlideIn())
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    public IEnumerator AllContentSlideInLoopRq()
    {
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            if (m_ContentList[i].gameObject.activeSelf)
            {
                m_ContentList[i].ContentAnimator.Play("SlideInLoop");

                yield return null;

            }
        }
    }

    public IEnumerator AllContentSlideOutRq()
    {
        // Counterpart of AllContentSlideInRq for sliding out, with the same 0.05 s stagger.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            m_ContentList[i].SlideOutRq();

            if (false == m_ContentList[i].IsFinishedSlideOut())
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    public bool IsAllContentSlindIn()
    {
        // Hidden banners are skipped, so only the active ones must be in SlideInLoop.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            if (m_ContentList[i].gameObject.activeSelf && false == m_ContentList[i].IsFinishedSlideIn())
            {
                return false;
            }
        }

        return true;
    }

    public bool IsAllContentSlideOut()
    {
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            if (m_ContentList[i].gameObject.activeSelf && false == m_ContentList[i].IsFinishedSlideOut())
            {
                return false;
            }
        }

        return true;
    }

    private void Update()
    {
        // An open request is acted on only from the closed state, and a close request only from
        // the open state.
        if (m_OpenRq && true == IsClose())
        {
            Open();
            m_OpenRq = false;
        }

        if (m_CloseRq && true == IsOpen())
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

    public void Open()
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
        m_OpenRq = false;
        m_CloseRq = true;
    }

    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    public bool IsClose()
    {
        // An inactive panel counts as closed.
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

    private void ChangePageButtonSetting()
    {
        // Sets sprite and interactivity for both page buttons from the current position. A single
        // page disables both buttons, the first of several pages enables only forward, a middle
        // page enables both, and the last page enables only back. Example: page 2 of 3 enables
        // both, and page 3 of 3 enables only back.
        if (m_MaxPageNum == 1)
        {
            m_ForwardPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_OFF]);
            m_ForwardPageButtonCtrl.SetInteractiveExceptColor(false);
            
            m_BackPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_OFF]);
            m_BackPageButtonCtrl.SetInteractiveExceptColor(false);
        }
        else if (m_NowPageNum == 1 && m_MaxPageNum > 1)
        {
            m_ForwardPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_ON]);
            m_ForwardPageButtonCtrl.SetInteractiveExceptColor(true);

            m_BackPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_OFF]);
            m_BackPageButtonCtrl.SetInteractiveExceptColor(false);
        }
        else if (m_NowPageNum > 1 && m_NowPageNum != m_MaxPageNum)
        {
            m_ForwardPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_ON]);
            m_ForwardPageButtonCtrl.SetInteractiveExceptColor(true);

            m_BackPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_ON]);
            m_BackPageButtonCtrl.SetInteractiveExceptColor(true);
        }
        else if (m_NowPageNum == m_MaxPageNum)
        {
            m_ForwardPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_OFF]);
            m_ForwardPageButtonCtrl.SetInteractiveExceptColor(false);

            m_BackPageButtonCtrl.SetImageSprite(m_ChangePageButtonSprite[CHANGE_PAGE_BUTTON_TYPE_ON]);
            m_BackPageButtonCtrl.SetInteractiveExceptColor(true);
        }
    }

    public void SetOnContentButtnCallback( System.Action<string> callback )
    {
        // Must be called before Make or a page change if the banners are to receive the handler.
        m_OnContentButtonCallback = callback;
    }

    public void SetOnPageForwardButtonCallback( System.Action callback )
    {
        m_ForwardPageButtonCtrl.SetOnPointerClickCallback(callback);
    }

    public void SetOnPageBackButtonCallback(System.Action callback)
    {
        m_BackPageButtonCtrl.SetOnPointerClickCallback(callback);
    }

    public void ReturnAllPoolIcon()
    {
        // Returns the icons but keeps the banner objects.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            m_ContentList[i].ReturnPoolIcon();
        }
    }
}
