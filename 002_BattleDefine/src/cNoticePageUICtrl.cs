/*
 * Drives the notice screen's main panel. UpdateList filters the NewsboxVO's notices by the tab
 * last given to SetTabDisplay, cuts out one page, updates the page label and buttons, and hands
 * that page to the InfiniteScroll, which fills each row through OnUpdateItem. OpenReq,
 * RightOpenReq and RightCloseReq only record a request. Update then fires the Animator trigger
 * once the animator allows it and starts the row slide-ins that were prepared when the request was
 * made. Callers poll IsOpened, IsRightSideClosed and IsCompleteSlide to learn when the motion has
 * finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせ画面のメインパネル
/// タブで絞り込んだお知らせを1ページ分（SQ_NoticeCtrl.NOTICE_PER_PAGE件）並べる。
/// 開閉はAnimatorの"FrameIn"/"RightIn"/"RightOut"トリガーで行い、
/// "FrameInLoop"/"RightFrameOutLoop"ステートで開き（閉じ）切ったとみなす。
/// </summary>
public class cNoticePageUICtrl : MonoBehaviour, IInfiniteScrollSetup
{
	// アニメーションの状態
	private enum NoticeUIAnimationStatus
	{
		NONE,
		OPEN,
		RIGHT_OPEN,
		RIGHT_CLOSE,
	}

	[SerializeField] private Animator			m_ThisAnimator = null;
	[SerializeField] private InfiniteScroll		m_InfiniteScroll = null;
	[SerializeField] private CustomScrollRect	m_ScrollRect = null;
	[SerializeField] private GameObject			m_NoNoticeGO = null;		// お知らせが無い時の表示
	[SerializeField] private Text				m_PageText = null;			// ページ表示
	[SerializeField] private RectTransform		m_HeaderRectTransform = null;

	[SerializeField] private ButtonCtrl m_PreviousPageButton = null;
	[SerializeField] private ButtonCtrl m_NextPageButton = null;
	[SerializeField] private ButtonCtrl m_ReadAllButton = null;
	[SerializeField] private ButtonCtrl m_DeleteAllButton = null;
	[SerializeField] private ButtonCtrl m_TabAllNoticeButton = null;
	[SerializeField] private ButtonCtrl m_TabAdminNoticeButton = null;
	[SerializeField] private ButtonCtrl m_TabFollowNoticeButton = null;
	[SerializeField] private ButtonCtrl m_TabStoryNoticeButton = null;

	/// <summary>
	/// ChangeAllReadButtonSprite reads index 0 and index 1 directly, so both entries must be set;
	/// the same holds for m_TabSprites in SetTabDisplay.
	/// </summary>
	[SerializeField][Header("まとめて既読ボタンのスプライト 0:未読あり 1:未読なし")]
	private Sprite[] m_ReadAllButtonSprites = new Sprite[2];
	[SerializeField][Header("タブのスプライト 0:選択中 1:非選択")]
	private Sprite[] m_TabSprites = new Sprite[2];

	// タブの未読件数
	[SerializeField] private NewCtrl m_NewAll = null;
	[SerializeField] private NewCtrl m_NewAdmin = null;
	[SerializeField] private NewCtrl m_NewFollow = null;
	[SerializeField] private NewCtrl m_NewStory = null;

	/// <summary>まとめて既読にしたか</summary>
	public bool isAllRead = false;

	private NewsboxVO						m_NewsVO = null;
	private eNoticePage_TabCategory			m_TabCategory;
	/// <summary>
	/// Holds only the page on screen, and OnUpdateItem indexes it by row number; UpdateList clears
	/// and refills this same list instance.
	/// </summary>
	private List<NoticeVO>					m_PageNoticeList = new List<NoticeVO>();	// 表示中のページのお知らせ
	/// <summary>
	/// Set by the first UpdateList so that InitForLimited runs only once; later calls just refresh
	/// the existing rows.
	/// </summary>
	private bool							m_IsCreateList = false;
	private Action<cNoticeContentCtrl>		m_OnStartButtonClickCallback = null;
	/// <summary>
	/// A pending open or close request; Update acts on it and sets it back to NONE once the trigger
	/// has fired, so each request fires only once.
	/// </summary>
	private NoticeUIAnimationStatus			m_AnimationStatus = NoticeUIAnimationStatus.NONE;
	/// <summary>
	/// Slide controllers of the rows that were active at the last open request, in display order;
	/// SetTime, StartSlide and IsCompleteSlide all work on this list.
	/// </summary>
	private List<SlideContentCtrl>			m_SlideContents = new List<SlideContentCtrl>();

	public ButtonCtrl PreviousPageButton	{ get { return m_PreviousPageButton; } }
	public ButtonCtrl NextPageButton		{ get { return m_NextPageButton; } }
	public ButtonCtrl ReadAllButton			{ get { return m_ReadAllButton; } }
	public ButtonCtrl DeleteAllButton		{ get { return m_DeleteAllButton; } }
	public ButtonCtrl TabAllNoticeButton	{ get { return m_TabAllNoticeButton; } }
	public ButtonCtrl TabAdminNoticeButton	{ get { return m_TabAdminNoticeButton; } }
	public ButtonCtrl TabFollowNoticeButton	{ get { return m_TabFollowNoticeButton; } }
	public ButtonCtrl TabStoryNoticeButton	{ get { return m_TabStoryNoticeButton; } }
	public RectTransform HeaderRectTransform { get { return m_HeaderRectTransform; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(NewsboxVO a_NewsVO)
	{
		// Init or UpdateList must run before SetNewNoticeDisplay, because that method reads
		// m_NewsVO.
		m_NewsVO = a_NewsVO;
		isAllRead = false;
	}

	#region 表示
	/// <summary>
	/// タブの未読件数を表示
	/// </summary>
	public void SetNewNoticeDisplay()
	{
		// The new_* fields are read right after this call, so the tab badges show whatever counts
		// it leaves on m_NewsVO.
		m_NewsVO.GetCountByUnread();
		m_NewAll.Set(m_NewsVO.new_all);
		m_NewAdmin.Set(m_NewsVO.new_admin);
		m_NewFollow.Set(m_NewsVO.new_follow);
		m_NewStory.Set(m_NewsVO.new_story);
	}

	/// <summary>
	/// タブの未読件数を消す
	/// </summary>
	public void ResetNewNoticeDisplay()
	{
		m_NewAll.Set(0);
		m_NewAdmin.Set(0);
		m_NewFollow.Set(0);
		m_NewStory.Set(0);
	}

	/// <summary>
	/// まとめて既読ボタンの表示（未読があるかで切り替え）
	/// </summary>
	public void ChangeAllReadButtonSprite()
	{
		// Uses the user's overall unread count, not the current tab's, so the button stays active
		// while any tab has unread notices; with none it shows sprite 1 and cannot be pressed.
		bool hasUnread = SVO.user_data.news_cnt > 0;
		m_ReadAllButton.SetImageSprite(m_ReadAllButtonSprites[hasUnread ? 0 : 1]);
		m_ReadAllButton.SetInteractiveNoChangeColor(hasUnread);
	}

	/// <summary>
	/// 選択中のタブの表示
	/// </summary>
	public void SetTabDisplay(eNoticePage_TabCategory a_TabCategory)
	{
		// IsTabNotice filters by this stored value, so when switching tabs call this before
		// UpdateList, or the list is still filtered by the old tab.
		m_TabCategory = a_TabCategory;
		ButtonCtrl selected = GetTabButton(a_TabCategory);
		foreach (ButtonCtrl tab in new ButtonCtrl[] { m_TabAllNoticeButton, m_TabAdminNoticeButton, m_TabFollowNoticeButton, m_TabStoryNoticeButton })
		{
			// Compared by reference with the button chosen by GetTabButton; any category other
			// than ADMIN, FOLLOW or STORY highlights the all-notices tab.
			tab.SetImageSprite(m_TabSprites[tab == selected ? 0 : 1]);
		}
	}

	/// <summary>
	/// ページの表示（ページ / 全ページ）、お知らせが無ければ無い表示
	/// </summary>
	public void SetPageText(int a_Page, int a_TotalPage, int a_NoticeCount)
	{
		// Max keeps the label from showing 0. With no notices totalPage is 0, so the label reads
		// "1/1", and Next stays disabled because 1 < 0 is false.
		m_PageText.text = string.Format("{0}/{1}", a_Page, Mathf.Max(a_TotalPage, 1));
		m_PreviousPageButton.SetInteractive(a_Page > 1);
		m_NextPageButton.SetInteractive(a_Page < a_TotalPage);
		m_NoNoticeGO.SetActive(a_NoticeCount == 0);
		m_ScrollRect.gameObject.SetActive(a_NoticeCount > 0);
	}
	#endregion

	#region リスト
	/// <summary>
	/// 選択中のタブのページのお知らせでリストを作り直す
	/// </summary>
	public void UpdateList(NewsboxVO a_NewsVO, int a_Page)
	{
		m_NewsVO = a_NewsVO;

		// タブで絞り込み
		List<NoticeVO> tabList = new List<NoticeVO>();
		foreach (NoticeVO notice in a_NewsVO.notice_list)
		{
			if (IsTabNotice(notice))
			{
				tabList.Add(notice);
			}
		}

		// ページ分を取り出す
		int perPage = SQ_NoticeCtrl.NOTICE_PER_PAGE;
		// With 20 per page and 45 matching notices, totalPage = CeilToInt(2.25) = 3. Page 3 starts
		// at index 40 and the loop stops at Count, so it takes 5 notices. Without the float cast,
		// integer division would give 2.
		int totalPage = Mathf.CeilToInt((float)tabList.Count / perPage);
		int start = (a_Page - 1) * perPage;
		m_PageNoticeList.Clear();
		// Both bounds are checked, so a page past the end gives an empty list rather than reading
		// outside tabList.
		for (int i = start; i < tabList.Count && i < start + perPage; i++)
		{
			m_PageNoticeList.Add(tabList[i]);
		}

		// Receives the whole tab's count, so the "no notices" view depends on the tab and not on
		// this page alone.
		SetPageText(a_Page, totalPage, tabList.Count);

		if (!m_IsCreateList)
		{
			m_IsCreateList = true;
			// The scroll is built once, with the first page's count; every later page goes through
			// UpdateList only.
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_PageNoticeList.Count);
		}
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_PageNoticeList.Count, false);
		// Stops any scrolling left over from the previous page.
		m_ScrollRect.StopMovement();
	}

	/// <summary>
	/// お知らせを押した時のコールバック設定
	/// </summary>
	public void SetOnStartButtonClickCallback(Action<cNoticeContentCtrl> a_Callback)
	{
		// Stored so that rows filled later by OnUpdateItem get it too, and applied now to every
		// row that already exists.
		m_OnStartButtonClickCallback = a_Callback;
		foreach (RectTransform item in m_InfiniteScroll.m_ItemList)
		{
			item.GetComponent<cNoticeContentCtrl>().SetOnClickCallback(m_OnStartButtonClickCallback);
		}
	}

	/// <summary>
	/// 要素のセットアップ完了後の処理
	/// </summary>
	public void OnPostSetupItems()
	{
		// From here on, every row update from the scroll goes through OnUpdateItem.
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	/// <summary>
	/// インスタンスのデータを更新する
	/// </summary>
	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		cNoticeContentCtrl content = obj.GetComponent<cNoticeContentCtrl>();

		// 配列範囲外の場合は表示しない
		if (itemIndex < 0 || itemIndex >= m_PageNoticeList.Count)
		{
			// Rows beyond the page's notices, such as spare rows on a short last page, have their
			// slide ended and are hidden; SlideInSetUp skips them because it takes only active
			// rows.
			content.SlideContentCtrl.SetForceFinish();
			obj.SetActive(false);
			return;
		}

		obj.SetActive(true);
		content.Set(m_PageNoticeList[itemIndex]);
		content.SetOnClickCallback(m_OnStartButtonClickCallback);
	}
	#endregion

	#region 開閉
	public void OpenReq()
	{
		m_AnimationStatus = NoticeUIAnimationStatus.OPEN;
		// Slide-ins are prepared from the rows that are active at request time; Update starts them
		// when it fires the trigger.
		SlideInSetUp();
	}

	public void RightOpenReq()
	{
		m_AnimationStatus = NoticeUIAnimationStatus.RIGHT_OPEN;
		SlideInSetUp();
	}

	public void RightCloseReq()
	{
		// Scrolling stops at once, even though the close trigger may wait in Update until the
		// panel is fully open.
		m_ScrollRect.StopMovement();
		m_AnimationStatus = NoticeUIAnimationStatus.RIGHT_CLOSE;
	}

	/// <summary>
	/// 開き切ったか
	/// </summary>
	public bool IsOpened()
	{
		// A transition counts as not open, even one heading into FrameInLoop, so this returns true
		// only when the state has settled.
		if (m_ThisAnimator.IsInTransition(0)) return false;
		return m_ThisAnimator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop");
	}

	/// <summary>
	/// 右へ閉じ切ったか
	/// </summary>
	public bool IsRightSideClosed()
	{
		if (m_ThisAnimator.IsInTransition(0)) return false;
		return m_ThisAnimator.GetCurrentAnimatorStateInfo(0).IsName("RightFrameOutLoop");
	}

	/// <summary>
	/// スライド演出の時間を設定
	/// </summary>
	public void SetTime(float a_Time)
	{
		for (int i = 0; i < m_SlideContents.Count; i++)
		{
			m_SlideContents[i].SetTime(a_Time);
		}
	}

	/// <summary>
	/// スライド演出が全て終わったか
	/// </summary>
	public bool IsCompleteSlide()
	{
		// With no active rows the list is empty and this returns true at once.
		for (int i = 0; i < m_SlideContents.Count; i++)
		{
			if (m_SlideContents[i].IsFInish() == false)
			{
				return false;
			}
		}
		return true;
	}

	void Update()
	{
		switch (m_AnimationStatus)
		{
			case NoticeUIAnimationStatus.OPEN:
			case NoticeUIAnimationStatus.RIGHT_OPEN:
				// 閉じ切ってから開く
				if (m_ThisAnimator.IsInTransition(0))
				{
					break;
				}
				// Fires FrameIn for OPEN and RightIn for RIGHT_OPEN, clears the request, then
				// starts the slides prepared by SlideInSetUp in the same frame.
				m_ThisAnimator.SetTrigger(m_AnimationStatus == NoticeUIAnimationStatus.OPEN ? "FrameIn" : "RightIn");
				m_AnimationStatus = NoticeUIAnimationStatus.NONE;
				StartSlide();
				break;

			case NoticeUIAnimationStatus.RIGHT_CLOSE:
				// 開き切ってから閉じる
				if (!IsOpened())
				{
					break;
				}
				// Because of the IsOpened wait, a close requested during the opening animation is
				// held until FrameInLoop, so RightOut does not cut into the opening.
				m_ThisAnimator.SetTrigger("RightOut");
				m_AnimationStatus = NoticeUIAnimationStatus.NONE;
				break;
		}
	}
	#endregion

	/// <summary>
	/// 選択中のタブに入るお知らせか
	/// </summary>
	private bool IsTabNotice(NoticeVO a_Notice)
	{
		switch (m_TabCategory)
		{
			case eNoticePage_TabCategory.ADMIN:		return a_Notice.NoticeCategory == eNoticeCategory.ADMIN;
			case eNoticePage_TabCategory.FOLLOW:	return a_Notice.NoticeCategory == eNoticeCategory.FOLLOW;
			case eNoticePage_TabCategory.STORY:		return a_Notice.NoticeCategory == eNoticeCategory.STORY;
			// The all-notices tab, and any unlisted value, accepts every notice.
			default:								return true;
		}
	}

	private ButtonCtrl GetTabButton(eNoticePage_TabCategory a_TabCategory)
	{
		switch (a_TabCategory)
		{
			case eNoticePage_TabCategory.ADMIN:		return m_TabAdminNoticeButton;
			case eNoticePage_TabCategory.FOLLOW:	return m_TabFollowNoticeButton;
			case eNoticePage_TabCategory.STORY:		return m_TabStoryNoticeButton;
			default:								return m_TabAllNoticeButton;
		}
	}

	/// <summary>
	/// 表示中のアイテムのスライドインの下準備
	/// </summary>
	private void SlideInSetUp()
	{
		// Rebuilt on every open request, so rows hidden since the last open are no longer tracked.
		m_SlideContents.Clear();
		foreach (RectTransform item in m_InfiniteScroll.m_ItemList)
		{
			if (!item.gameObject.activeSelf)
			{
				continue;
			}
			SlideContentCtrl slide = item.GetComponent<cNoticeContentCtrl>().SlideContentCtrl;
			// The count is passed before the add, so the active rows get 0, 1, 2, and so on, with
			// no gaps where inactive rows were skipped.
			slide.SlideInSetUp(m_SlideContents.Count);
			m_SlideContents.Add(slide);
		}
	}

	private void StartSlide()
	{
		for (int i = 0; i < m_SlideContents.Count; i++)
		{
			m_SlideContents[i].OnStartSlide();
		}
	}
}
