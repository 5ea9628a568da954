/*
 * Drives a follow and user-search screen: five animated panels (four corners and a search window),
 * a tab strip, a pool of ten user rows filled one page at a time, and a scrollbar that fades in
 * and out. A caller asks for a panel with an OpenRq or CloseRq method, which stores a callback and
 * a flag. Update fires the Animator trigger only once the panel rests in the opposite loop state,
 * then polls until the target loop state is reached before calling back. Page numbers are kept per
 * view type. Init must run first, because paging and the scrollbar fade read the SQ_FollowCtrl it
 * stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FollowUICtrl : MonoBehaviour
{
	/// <summary>
	/// Off gives the text colour of the selected tab and On the colour of the others; Max sizes the
	/// colour and page-button sprite arrays.
	/// </summary>
	enum ButtonType
	{
		Off,
		On,
		Max
	}

	/// <summary>
	/// Each value is an index into the tab arrays and the per-view page arrays, so the inspector
	/// order of those arrays must follow this order; Max is the count, six.
	/// </summary>
	public enum FollowViewType
	{
		Follow,
		Follower,
		UserID,
		Name,
		PlayerLv,
		Recommended,
		Max
	}

	private const float SOUNDCRITERION = 0.05f;

	[SerializeField, Header("左上のアニメーター")]
	private Animator m_LeftTopAnimator;

	[SerializeField, Header("左下のアニメーター")]
	private Animator m_LeftBottomAnimator;

	[SerializeField, Header("右上のアニメーター")]
	private Animator m_RightTopAnimator;

	[SerializeField, Header("右下のアニメーター")]
	private Animator m_RightBottomAnimator;

	[SerializeField, Header("検索画面のアニメーター")]
	private Animator m_SearchWindowAnimator;

	/// <summary>
	/// Indexed by FollowViewType; SwitchButtonSprite and the tab properties read it by index, so it
	/// needs all six entries.
	/// </summary>
	[SerializeField, Header("タブボタン/ 0:フォロー 1:フォロワー 2:ユーザーID 3:名前 4:プレイヤーLv 5:おすすめ")]
	private ButtonCtrl[] m_TabButtons = new ButtonCtrl[(int)FollowViewType.Max];

	[SerializeField, Header("タブテキスト/ 0:フォロー 1:フォロワー 2:ユーザーID 3:名前 4:プレイヤーLv 5:おすすめ")]
	private UiOutline2D[] m_TabButtonsOutlines = new UiOutline2D[(int)FollowViewType.Max];

	/// <summary>
	/// Indexed by ButtonType: entry Off colours the selected tab's outline and entry On colours
	/// every other tab.
	/// </summary>
	[SerializeField]
	private Color[] m_TextHexColor = new Color[(int)ButtonType.Max];

	[Serializable]
	private struct TabButton
	{
		public Sprite active;
		public Sprite inactive;
	}

	[SerializeField, Header("タブボタンの画像/ 0:フォロー 1:フォロワー 2:ユーザーID 3:名前 4:プレイヤーLv 5:おすすめ")]
	private TabButton[] m_TabButtonSprites = new TabButton[(int)FollowViewType.Max];

	[SerializeField, Header("検索ボタン")]
	private ButtonCtrl m_SearchButton;

	[SerializeField, Header("並び替えボタン")]
	private ButtonCtrl m_SortButton;

	[SerializeField, Header("並べ換え方法の説明文")]
	private Text m_TextDisplay;

	[SerializeField, Header("降順昇順ボタン")]
	private ButtonCtrl m_ReverseSortButton;

	/// <summary>
	/// Indexed by the sort order mode in UpdateSortTypeDisplay, so only modes 0 and 1 have a
	/// sprite.
	/// </summary>
	[SerializeField, Header("降順昇順ボタンの画像")]
	private Sprite[] m_ReverseSortSprites = new Sprite[2];

	[SerializeField, Header("フォロー画面タブ")]
	private GameObject m_FollowWindowTab;

	[SerializeField, Header("フォロー検索画面タブ")]
	private GameObject m_SearchWindowTab;

	[SerializeField, Header("自分のユーザーID画面")]
	private GameObject m_MyUserIdWindow;

	[SerializeField, Header("自分のユーザーIDタイトルテキスト")]
	private Text m_MyUserIdTitleText;

	[SerializeField, Header("自分のユーザーID")]
	private Text m_MyUserIdText;

	[SerializeField, Header("自分のユーザーIDコーピボタン")]
	private ButtonCtrl m_ButtonMyUserIdCopy;

	[SerializeField, Header("検索画面の種類")]
	private Text m_SearchWindowInfoText;

	[SerializeField, Header("検索画面の検索ボタン")]
	private ButtonCtrl m_ConditionSearchButton;

	[SerializeField, Header("検索画面に入力されたテキスト")]
	private Text m_SearchWindowInputText;

	[SerializeField]
	private Text m_SearchWindowTextFieldDefautlText;

	[SerializeField, Header("検索画面に入力されたテキストの編集用")]
	private InputField m_SearchWindowInput;

    [SerializeField, Header("コンテンツを格納する親オブジェクト")]
    private Transform m_ContentParent;

	[SerializeField, Header("コンテントプレハブ")]
	private GameObject m_ContentPrefab;

	[SerializeField, Header("次のページボタン")]
    private ButtonCtrl m_ForwardPageButton;

	[SerializeField, Header("前のページボタン")]
	private ButtonCtrl m_BackPageButton;

	[SerializeField, Header("現在のページ数")]
	private Text m_PageNowNumberText;
	
	[SerializeField, Header("最大のページ数")]
    private Text m_PageMaxNumberText;

	/// <summary>
	/// Entry 0 is shown on a disabled page button and entry 1 on an enabled one, as chosen in
	/// SetPageNumberText.
	/// </summary>
	[SerializeField, Header("進む戻るボタンの画像")]
	private Sprite[] m_PageButtonSprite = new Sprite[(int)ButtonType.Max];

	[SerializeField, Header("ソート状態")]
	private Text m_SortTypeText; 

	[SerializeField, Header("フォロー数")]
	private Text m_FollowCoutntText;

	[SerializeField, Header("フォロー数ラベル")]
	private Text m_FollowCoutntLabelText;

	[SerializeField, Header("スクロールバー")]
	private Scrollbar m_Scrollbar;

	[SerializeField, Header("スクロールバーのアルファを調整")]
	private CanvasGroup m_ScrollbarCanvasGroup;

	/// <summary>
	/// Alpha change applied once per frame in Update, not scaled by frame time; from 0 it takes
	/// about four frames to reach full opacity.
	/// </summary>
	private static readonly float m_ScrollbarFadeSpeed = 0.33f;
	
	[SerializeField, Header("ユーザーがいませんラベルオブジェクト")]
	private GameObject m_NonUserLabel;	// テキストのオブジェクト

	[SerializeField, Header("ユーザーがいませんラベルテキスト")]
	private Text m_NonUserLabelText;	// テキスト

	[SerializeField] 
    private ScrollRect m_ScrollRect;

	/// <summary>
	/// Guards CreateContents so a second Init does not add a second set of rows.
	/// </summary>
	private bool m_IsContentCreated = false;

	/// <summary>
	/// The current tab; it picks which slot of m_PageNum and m_PageNumMax is read and written, and
	/// how each row is filled.
	/// </summary>
	private FollowViewType m_FollowViewType = FollowViewType.Follow;

	/// <summary>
	/// One callback per panel, shared by its open and close requests, so a new request for a panel
	/// replaces a callback that has not run yet.
	/// </summary>
	private Action m_OnLeftTopComplete;
	private Action m_OnLeftBottomComplete;
	private Action m_OnRightTopComplete;
	private Action m_OnRightBottomComplete;
	private Action m_OnSearchWindowComplete;

	/// <summary>
	/// Pending requests; Update consumes an open request only when the panel rests in CloseLoop and
	/// a close request only when it rests in OpenLoop.
	/// </summary>
	private bool m_LeftTopOpenRq = false;
	private bool m_LeftTopCloseRq = false;
	private bool m_LeftBottomOpenRq = false;
	private bool m_LeftBottomCloseRq = false;
	private bool m_RightTopOpenRq = false;
	private bool m_RightTopCloseRq = false;
	private bool m_RightBottomOpenRq = false;
	private bool m_RightBottomCloseRq = false;
	private bool m_SearchWindowOpenRq = false;
	private bool m_SearchWindowCloseRq = false;

	/// <summary>
	/// Set once a trigger has fired; Update then waits for the target loop state to run the panel's
	/// callback, or clears the flag at once if there is none.
	/// </summary>
	private bool m_CheckLeftTopOpenCompleteRq = false;
	private bool m_CheckLeftTopCloseCompleteRq = false;
	private bool m_CheckLeftBottomOpenCompleteRq = false;
	private bool m_CheckLeftBottomCloseCompleteRq = false;
	private bool m_CheckRightTopOpenCompleteRq = false;
	private bool m_CheckRightTopCloseCompleteRq = false;
	private bool m_CheckRightBottomOpenCompleteRq = false;
	private bool m_CheckRightBottomCloseCompleteRq = false;
	private bool m_CheckSearchWindowOpenCompleteRq = false;
	private bool m_CheckSearchWindowCloseCompleteRq = false;

	private bool m_ScrollbarFadeInRequest = false;

	/// <summary>
	/// True while a non-empty page is shown; Update turns it into a fade-in request unless the
	/// search window view is active.
	/// </summary>
	private bool m_CanDispScrollbar = false;
    
	public bool m_Initialized = false;

	private List<FollowContentCtrl> m_ContentList = new List<FollowContentCtrl>();

	private SQ_FollowCtrl m_SQ_FollowCtrl = null;

	/// <summary>
	/// One-based current page per view type, clamped by CreatePageItemList to the pages that exist.
	/// </summary>
	private int[] m_PageNum = new int[(int)FollowViewType.Max];
	private int[] m_PageNumMax = new int[(int)FollowViewType.Max];
	/// <summary>
	/// Rebuilt on each CreatePageItemList call; the list handed to the row coroutine is one of its
	/// entries.
	/// </summary>
	private List<List<FollowDataVO>> m_PageList = new List<List<FollowDataVO>>();

	#region プロパティ

	public Color[] TextHexColor
	{
		get { return m_TextHexColor; }
	}

	public FollowViewType followViewType
	{
		get { return m_FollowViewType; }
		set { m_FollowViewType = value; }
	}

	/// <summary>
	/// The fixed indices 0 to 5 here match the FollowViewType order.
	/// </summary>
	public ButtonCtrl followButton
	{
		get { return m_TabButtons[0]; }
	}

	public ButtonCtrl followerButton
	{
		get { return m_TabButtons[1]; }
	}

	public ButtonCtrl userIdButton
	{
		get { return m_TabButtons[2]; }
	}

	public ButtonCtrl nameButton
	{
		get { return m_TabButtons[3]; }
	}

	public ButtonCtrl playerLvButton
	{
		get { return m_TabButtons[4]; }
	}

	public ButtonCtrl recommendedButton
	{
		get { return m_TabButtons[5]; }
	}

	public ButtonCtrl searchButton
	{
		get { return m_SearchButton; }
	}

	public ButtonCtrl sortButton
	{
		get { return m_SortButton; }
	}

	public ButtonCtrl reverseSortButton
	{
		get { return m_ReverseSortButton; }
	}

	public ButtonCtrl conditionwSearchButton
	{
		get { return m_ConditionSearchButton; }
	}

	public Text searchWindowInputText
	{
		get { return m_SearchWindowInputText; }
	}

	public InputField searchWindowInput
	{
		get { return m_SearchWindowInput; }
	}

	public List<FollowContentCtrl> contentList
	{
		get { return m_ContentList; }
	}

	public ButtonCtrl forwardPageButton
	{
		get { return m_ForwardPageButton; }
	}

	public ButtonCtrl backPageButton
	{
		get { return m_BackPageButton; }
	}

	public Text sortTypeText
	{
		get { return m_SortTypeText; }
	}

	/// <summary>
	/// False from UpdateContentsInfo until its coroutine has filled every row, so callers can poll
	/// ContentUpdateComplete.
	/// </summary>
	private bool m_ContentUpdateComplete = true;

    public bool ContentUpdateComplete
	{
		get { return m_ContentUpdateComplete; }
	}

	#endregion

	/// <summary>
	/// Stores the controller first, since CreatePageItemList and Update read it, then resets every
	/// page to 1 of 1, builds the row pool once and queues the follow-view panel animations.
	/// </summary>
	public void Init(SQ_FollowCtrl sq_FollowCtrl)
	{
		m_SQ_FollowCtrl = sq_FollowCtrl;

        chara_mast_Proxy.Make();

        InitPageNumber();

        CreateContents(); // コンテンツを作る

        ShowFollowWindow();
        
        m_MyUserIdText.text = SVO.user_data.user_uqid;          // 自分のユーザーIDを表示

        m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_USER_ID_TEXT");       // ユーザーIDで検索をういう説明テキスト
        m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_ID");

        // The copy button plays the OK sound and puts the user's own ID on the clipboard; the
        // second argument is the button's label.
        m_ButtonMyUserIdCopy.SetOnPointerClickCallback(delegate ()
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
            UniClipboard.SetText(SVO.user_data.user_uqid);
        }, text_mast_Proxy.Get_string("FOLLOW_COPY_ID"));           // 自分のユーザーIDコピーボタンに文言設定

        m_TextDisplay.text = text_mast_Proxy.Get_string("FOLLOW_SORT_FILTER");                         // 並べ換え、絞り込み

        m_MyUserIdTitleText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_RESULT_OWN_ID");                 // 検索結果上の自分ID
        m_FollowCoutntLabelText.text = text_mast_Proxy.Get_string("FOLLOW_NUMBER");                           // フォロー数という文言
        m_NonUserLabelText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_NOTHING");                        // 該当者なし

		// Set last so it only turns true after every label and callback above has been assigned.
		m_Initialized = true;
	}

	public void OnTextFieldClick()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
	}

	/// <summary>
	/// ユーザー情報コンテンツを生成しておく
	/// </summary>
	private void CreateContents()
	{
		if (m_IsContentCreated) {
			return;
		} 
		// The pool size must match the ten items per page used in CoDelayContentSlide, because
		// rows are picked by the index of an entry within its page.
		const int contentsCount = 10;
		for (int i = 0; i < contentsCount; i++) {
			GameObject contentObj = GameObject.Instantiate(m_ContentPrefab);
			// Passing false keeps the prefab's local layout under the new parent instead of
			// preserving its world position.
			contentObj.transform.SetParent(m_ContentParent, false);
			FollowContentCtrl contentCtrl = contentObj.GetComponent<FollowContentCtrl>();
			m_ContentList.Add(contentCtrl);
		}

		m_IsContentCreated = true;
	}

	/// <summary>
	/// Returns at once; the rows are filled over several frames by the coroutine, which sets
	/// ContentUpdateComplete back to true.
	/// </summary>
	public void UpdateContentsInfo(List<FollowDataVO> followDataVOList, Action<long> buttonCallback, FollowSortDialogCtrl _sortDialog, bool _slideInAnimation = true)
	{
		m_ContentUpdateComplete	= false;
	
		StartCoroutine(CoDelayContentSlide(followDataVOList, buttonCallback, _sortDialog, _slideInAnimation));

	}

	private IEnumerator CoDelayContentSlide(List<FollowDataVO> followDataVOList, Action<long> buttonCallback, 
	                                        FollowSortDialogCtrl _sortDialog, bool _slideInAnimation = true)
	{
		// Scrolls to the top so a new page is not shown part-way down.
		m_ScrollRect.verticalNormalizedPosition = 1f;
		m_PageNumMax[(int)m_FollowViewType]			= MathUtil.GetPageNum(followDataVOList.Count, 10);
		// Shows the new maximum right away; CreatePageItemList may still clamp the current page
		// and refreshes the text again.
		SetPageNumberText();
		int viewCount	= 0;
		// Returns at most ten entries, one page, so indexing m_ContentList by ii stays within the
		// ten-row pool.
		List<FollowDataVO> pageList				= CreatePageItemList(followDataVOList, _sortDialog, 10);

		for(int ii = 0; ii < pageList.Count; ++ii){
			m_ContentList[ii].gameObject.SetActive(true);

			m_ContentList[ii].UpdateInfo(m_FollowViewType, pageList[ii], buttonCallback);
			// With animation each row slides in; without it the row jumps straight to its slid-in
			// loop.
			if(_slideInAnimation){
				m_ContentList[ii].SlideInRq();
			}else{
				m_ContentList[ii].SetAnimationToSlideInLoop();
			}

			viewCount++;
			// Waits between rows so they appear one after another rather than all at once.
			yield return OutGameConst.contentSlideWaitTime;
		}

		// Rows past the entries of this page are hidden; on an empty page viewCount stays 0 and
		// all ten are hidden.
		for (int i = viewCount; i < m_ContentList.Count; i++) {
			m_ContentList[i].gameObject.SetActive(false);
		}

		// An empty page shows the no-user label and keeps the scrollbar hidden.
		if(pageList.Count <= 0){
			m_NonUserLabel.gameObject.SetActive(true);
			m_CanDispScrollbar	= false;
		} else {
			m_NonUserLabel.gameObject.SetActive(false);
			m_CanDispScrollbar	= true;
		}

		m_ContentUpdateComplete	= true;		// アップデート終了
	}

	/// <summary>
	/// Hides the scrollbar first, then slides out each row that is currently active, one after
	/// another.
	/// </summary>
	public void AllContentDisable()
	{
		m_CanDispScrollbar	= false;

		StartCoroutine(CoAllContentDisable());
	}

	private IEnumerator CoAllContentDisable()
	{
        for (int ii = 0; ii < m_ContentList.Count; ++ii)
        {
            if (m_ContentList[ii].isActiveAndEnabled)
            {
                m_ContentList[ii].SlideOutRq();
                // Rows that are already inactive are skipped without waiting, so the pause happens
                // only between visible rows.
                yield return OutGameConst.contentSlideWaitTime;
            }
        }
    }



	/// <summary>
	/// フォロー画面を表示する
	/// </summary>
	public void ShowFollowWindow()
	{
		// Shows the follow tab group and hides the search tab group, selects the Follow tab, opens
		// the four corner panels and closes the search window.
		m_FollowWindowTab.SetActive(true);
		m_SearchWindowTab.SetActive(false);

		SwitchButtonSprite(FollowViewType.Follow);

		LeftTopOpenRq();
		LeftBottomOpenRq();
		RightTopOpenRq();
		RightBottomOpenRq();
		SearchWindowCloseRq();
	}

	/// <summary>
	/// 検索画面を表示する
	/// </summary>
	public void ShowSearchWindow()
	{
		// Only the top-left panel is opened here; the other corner panels are left as they are.
		m_MyUserIdWindow.SetActive(true);
		m_FollowWindowTab.SetActive(false);
		m_SearchWindowTab.SetActive(true);

		// Also sets m_FollowViewType to UserID, which SearchWindowOpen reads to pick its texts.
		SwitchButtonSprite(FollowViewType.UserID);

		LeftTopOpenRq();
		m_NonUserLabel.gameObject.SetActive(false);

		SearchWindowOpenRq();
	}

	/// <summary>
	/// 検索画面のフェードアウト後にタブ状態に応じて検索画面を切り替える
	/// </summary>
	/// <param name="type">検索タイプ</param>
	public void ChangeSearchWindow(FollowViewType type, Action onComplete = null)
	{
		// Runs while the search window is closed, so the text swap is not seen; Follow and
		// Follower match no case and leave the texts unchanged.
		Action changeAct = delegate () {
			switch (type) {
				case FollowViewType.UserID:
					m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_USER_ID_TEXT");
					m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_ID");
					break;
				case FollowViewType.Name:
					m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_NAME_TEXT");
					m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_NAME");
					break;
				case FollowViewType.PlayerLv:
					m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_PLAYER_LV_TEXT");
					m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_LV");
					break;
			}

			// The own-ID box is shown only for the UserID search.
			m_MyUserIdWindow.SetActive(type == FollowViewType.UserID);

			// Recommended keeps the search window closed and reports completion at once; every
			// other type closes the top-right panel and reopens the search window, passing
			// onComplete on.
			if (type == FollowViewType.Recommended) {
				// おすすめ表示する場合、完了コールバック実行
				if (onComplete != null) {
					onComplete();
				}
			} else {
				RightTopCloseRq();
				SearchWindowOpenRq(onComplete);
			}
		};

		// If the window already rests in CloseLoop the change runs now; otherwise it is queued as
		// the close callback and runs once the window reaches CloseLoop.
		if (IsSearchWindowClose()) {
			changeAct();
		} else {
			SearchWindowCloseRq(changeAct);
		}
	}

	/// <summary>
	/// 検索結果画面を表示する
	/// </summary>
	public void ShowSearchResultWindow(Action onComplete = null)
	{
		// onComplete goes only to the top-right panel, so it runs once that panel reaches
		// OpenLoop.
		LeftTopOpenRq();
		LeftBottomOpenRq();
		RightTopOpenRq(onComplete);
		
		// Only a name search opens the bottom-right panel, and it resets the page numbers of every
		// view type to 1 of 1.
		if(m_FollowViewType == FollowViewType.Name){
			RightBottomOpenRq();
			InitPageNumber();
		}else{
			RightBottomCloseRq(null);
		}
	}

	/// <summary>
	/// ボタン画像を切り替える
	/// </summary>
	/// <param name="type">ボタンのタイプ</param>
	public void SwitchButtonSprite(FollowViewType type)
	{
        // Updates the current view type too, so later paging and row filling use this tab.
        m_FollowViewType = type;

        // Every tab but the selected one gets its inactive sprite and the On colour and stays
        // clickable.
        for ( int jj = 0; jj < (int)FollowViewType.Max;jj++)
        {
			if((int)type != jj){
				Sprite setSprite = m_TabButtonSprites[jj].inactive;
				m_TabButtons[jj].SetImageSprite(setSprite);
				m_TabButtonsOutlines[jj].Color = m_TextHexColor[(int)ButtonType.On];
				m_TabButtons[jj].SetInteractiveExceptColor(true);
			}
        }

		// The selected tab gets its active sprite and the Off colour and cannot be clicked again.
		Sprite sprite = m_TabButtonSprites[(int)type].active;
		m_TabButtons[(int)type].SetImageSprite(sprite);
		m_TabButtonsOutlines[(int)type].Color = m_TextHexColor[(int)ButtonType.Off];
		m_TabButtons[(int)type].SetInteractiveExceptColor(false);
	}

	public ButtonCtrl GetTabButton(FollowViewType type)
	{
		return m_TabButtons[(int)type];
	}


	/// <summary>
	/// Moves the current view's page by one and returns false, leaving the label unchanged, when
	/// that would leave 1 to max. Example: on page 3 of 3, forward makes 4, which is reset to 3
	/// with false; back from page 1 makes 0, reset to 1 with false.
	/// </summary>
	public bool MovePageNumberOnView(bool toForward)
	{
        if (toForward)
        {
            m_PageNum[(int)m_FollowViewType]++;
			if (m_PageNum[(int)m_FollowViewType] > m_PageNumMax[(int)m_FollowViewType])
			{
				m_PageNum[(int)m_FollowViewType] = m_PageNumMax[(int)m_FollowViewType];
				return false;
			}
        } else {
			m_PageNum[(int)m_FollowViewType]--;
            if (m_PageNum[(int)m_FollowViewType] <= 0) {
                m_PageNum[(int)m_FollowViewType] = 1;
                return false;
            }
		}

		SetPageNumberText();

		return true;
	}

    /// <summary>
    /// Writes both page numbers and enables each arrow only when there is a page in that direction;
    /// on page 1 of 1 both arrows are disabled.
    /// </summary>
    private void SetPageNumberText() {
		const int enableSprite = 1;
		const int disableSprite = 0;

		m_PageNowNumberText.text = m_PageNum[(int)m_FollowViewType].ToString();
        m_PageMaxNumberText.text = m_PageNumMax[(int)m_FollowViewType].ToString();

        if (m_PageNum[(int)m_FollowViewType] <= 1)
        {
            m_BackPageButton.SetImageSprite(m_PageButtonSprite[disableSprite]);
            m_BackPageButton.SetInteractiveNoChangeColor(false);
        }
        else
        {
            m_BackPageButton.SetImageSprite(m_PageButtonSprite[enableSprite]);
            m_BackPageButton.SetInteractiveNoChangeColor(true);
        }

        if (m_PageNum[(int)m_FollowViewType] >= m_PageNumMax[(int)m_FollowViewType])
        {
            m_ForwardPageButton.SetImageSprite(m_PageButtonSprite[disableSprite]);
            m_ForwardPageButton.SetInteractiveNoChangeColor(false);
        }
        else
        {
            m_ForwardPageButton.SetImageSprite(m_PageButtonSprite[enableSprite]);
            m_ForwardPageButton.SetInteractiveNoChangeColor(true);
        }
    }

    /// <summary>
    /// Splits the list into pages of maxNumPerPage by position, drops blacklisted users unless the
    /// first view filter is on, and returns the page stored for the current view.
    /// </summary>
    private List<FollowDataVO> CreatePageItemList(List<FollowDataVO> list, FollowSortDialogCtrl _sortDialog, int maxNumPerPage) {
		int pageIndex	= 0;
		m_PageList.Clear();
		// Page 0 is always added, so an empty input yields one empty page and the caller shows the
		// no-user label.
		m_PageList.Add(new List<FollowDataVO>());
		
        for (int ii = 0; ii < list.Count; ++ii)
        {
			// Page breaks follow the index in the unfiltered list, not the count of kept items, so
			// skipped entries still use up slots. With 10 per page and 2 blacklisted users among
			// the first 10, page one holds only 8 entries. The break comes before a blacklisted user
			// is skipped, so no page holds more than maxNumPerPage entries.
			if(ii != 0 && (ii % maxNumPerPage) == 0){
				++pageIndex;
				m_PageList.Add(new List<FollowDataVO>());
			}

            // The first view filter flag lets blacklisted users through; when it is off they are
            // skipped.
            if (!m_SQ_FollowCtrl.m_FollowSortVO.m_ViewFilter[0] && list[ii].is_blacklisted_user) {
                continue;
            }
			
			m_PageList[pageIndex].Add(list[ii]);
		}

		// Clamps the stored page to the pages just built and writes the result back. Example: page
		// 3 stored but only 2 pages built, so index 2 becomes 1 and the page is set to 2.
		int viewIndex	=  m_PageNum[(int)m_FollowViewType] - 1;
        viewIndex = Math.Max(0, Math.Min(m_PageList.Count - 1, viewIndex));
		m_PageNum[(int)m_FollowViewType]	= viewIndex + 1;
		SetPageNumberText();

        return m_PageList[viewIndex];

	}

	/// <summary>
	/// Resets every view type to page 1 of 1; called from Init and when a name search result is
	/// shown.
	/// </summary>
	public void InitPageNumber()
	{
		for (int ii = 0; ii < (int)FollowViewType.Max; ++ii)
		{
			m_PageNum[ii] = 1;
			m_PageNumMax[ii] = 1;
		}
	}

	public void UpdateSortTypeDisplay()
	{
		// The stored sort kind is cast to the dialog's SortType; a value that matches no case
		// leaves the label as it was.
		switch ((FollowSortDialogCtrl.SortType)m_SQ_FollowCtrl.m_FollowSortVO.m_SortKind)
		{
		    case FollowSortDialogCtrl.SortType.Non:
			    m_SortTypeText.text = string.Empty;
			    break;
		    case FollowSortDialogCtrl.SortType.PlayerLv:
			    m_SortTypeText.text = text_mast_Proxy.Get_string("FOLLOW_PLAYER_LV");										//プレイヤーレベル
			    break;
		    case FollowSortDialogCtrl.SortType.FavoriteCharaLv:
			    m_SortTypeText.text = text_mast_Proxy.Get_string("FOLLOW_FAVORITE_CHARA_LV");									//最愛レベル
			    break;
		    case FollowSortDialogCtrl.SortType.LastLogin:
			    m_SortTypeText.text = text_mast_Proxy.Get_string("FOLLOW_LAST_LOGIN_TIME");									//最終ログイン時間
			    break;
		    case FollowSortDialogCtrl.SortType.FollowRegistationOrder:
			    m_SortTypeText.text = text_mast_Proxy.Get_string("FOLLOW_REGISTASION_ORDER");									//フォロー登録順
			    break;
		}

		// The sort order mode is used directly as an index into the two direction sprites.
		m_ReverseSortButton.SetImageSprite(m_ReverseSortSprites[m_SQ_FollowCtrl.m_FollowSortVO.m_SortOrderMode]);
	}

	public void SetFollowCountText(int nowCount, int maxCount)
	{
		// The localized format string gets nowCount as argument 0 and maxCount as argument 1.
		m_FollowCoutntText.text = string.Format(text_mast_Proxy.Get_string("FOLLOW_FOLLOW_STATE"),nowCount,maxCount);							// フォロー数
	}

	public void SetNonUserLabelActive(bool isActive)
	{
		m_NonUserLabel.gameObject.SetActive(isActive);
	}

	/// --------------------------------------------------------
	/// 左上アニメーション
	/// --------------------------------------------------------
	#region LeftTopAnim

	public void LeftTopOpenRq(Action onComplete = null)
	{
		// Each Rq method replaces the panel's callback and flags, so the latest request for a
		// panel wins over an earlier one still pending.
		m_OnLeftTopComplete = null;
		m_OnLeftTopComplete = onComplete;
		m_LeftTopOpenRq = true;
        m_LeftTopCloseRq = false;
	}

	/// <summary>
	/// True only when layer 0 is not mid-transition and its current state is OpenLoop; a panel
	/// moving between states counts as neither open nor closed, and the other panels' checks follow
	/// the same rule.
	/// </summary>
	public bool IsLeftTopOpen()
	{
        if (m_LeftTopAnimator.IsInTransition(0)){
            return false;
        }

		if(m_LeftTopAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")){
            return true;
        }

		return false;
	}

	private void LeftTopOpen()
	{
		m_LeftTopAnimator.SetTrigger("Open");
	}

	public void LeftTopCloseRq(Action onComplete = null)
	{
		m_OnLeftTopComplete = null;
		m_OnLeftTopComplete = onComplete;
		m_LeftTopOpenRq = false;
		m_LeftTopCloseRq = true;
	}

	public bool IsLeftTopClose()
	{
		if(m_LeftTopAnimator.IsInTransition(0)){
			return false;
		}

		if(m_LeftTopAnimator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")){
			return true;
		}

		return false;
	}

	private void LeftTopClose()
	{
		m_LeftTopAnimator.SetTrigger("Close");
	}

	#endregion


	/// --------------------------------------------------------
	/// 左下アニメーション
	/// --------------------------------------------------------
	#region LeftBottomAnim

	public void LeftBottomOpenRq(Action onComplete = null)
	{
		m_OnLeftBottomComplete = null;
		m_OnLeftBottomComplete = onComplete;
		m_LeftBottomOpenRq = true;
        m_LeftBottomCloseRq = false;
	}

	public bool IsLeftBottomOpen()
	{
		if(m_LeftBottomAnimator.IsInTransition(0)){
			return false;
		}

		if(m_LeftBottomAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")){
			return true;
		}

		return false;
	}

	private void LeftBottomOpen()
	{
		m_LeftBottomAnimator.SetTrigger("Open");
	}

	public void LeftBottomCloseRq(Action onComplete = null)
	{
		m_OnLeftBottomComplete = null;
		m_OnLeftBottomComplete = onComplete;
		m_LeftBottomOpenRq = false;
		m_LeftBottomCloseRq = true;
	}

	public bool IsLeftBottomClose()
	{
		if(m_LeftBottomAnimator.IsInTransition(0)){
			return false;
		}

		if(m_LeftBottomAnimator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")){
			return true;
		}

		return false;
	}

	private void LeftBottomClose()
	{
		m_LeftBottomAnimator.SetTrigger("Close");
	}
	#endregion


	/// --------------------------------------------------------
	/// 右上アニメーション
	/// --------------------------------------------------------
	#region RightTopAnim

	public void RightTopOpenRq(Action onComplete = null)
	{
		m_OnRightTopComplete = null;
		m_OnRightTopComplete = onComplete;
		m_RightTopOpenRq = true;
		m_RightTopCloseRq = false;
	}

	public bool IsRightTopOpen()
	{
		if (m_RightTopAnimator.IsInTransition(0))
		{
			return false;
		}

		if (m_RightTopAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}

		return false;
	}

	private void RightTopOpen()
	{
		m_RightTopAnimator.SetTrigger("Open");
	}

	public void RightTopCloseRq(Action onComplete = null)
	{
		m_OnRightTopComplete = null;
		m_OnRightTopComplete = onComplete;
		m_RightTopOpenRq = false;
		m_RightTopCloseRq = true;
	}

	public bool IsRightTopClose()
	{
		if (m_RightTopAnimator.IsInTransition(0))
		{
			return false;
		}

		if (m_RightTopAnimator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}

		return false;
	}

	private void RightTopClose()
	{
		m_RightTopAnimator.SetTrigger("Close");
	}

	#endregion


	/// --------------------------------------------------------
	/// 右下アニメーション
	/// --------------------------------------------------------
	#region RightBottomAnim

	public void RightBottomOpenRq(Action onComplete = null)
	{
		m_OnRightBottomComplete = null;
		m_OnRightBottomComplete = onComplete;
		m_RightBottomOpenRq = true;
		m_RightBottomCloseRq = false;
	}

	public bool IsRightBottomOpen()
	{
		if (m_RightBottomAnimator.IsInTransition(0))
		{
			return false;
		}

		if (m_RightBottomAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}

		return false;
	}

	private void RightBottomOpen()
	{
		m_RightBottomAnimator.SetTrigger("Open");
	}

	public void RightBottomCloseRq(Action onComplete = null)
	{
		m_OnRightBottomComplete = null;
		m_OnRightBottomComplete = onComplete;
		m_RightBottomOpenRq = false;
		m_RightBottomCloseRq = true;
	}

	public bool IsRightBottomClose()
	{
		if (m_RightBottomAnimator.IsInTransition(0))
		{
			return false;
		}

		if (m_RightBottomAnimator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}

		return false;
	}

	private void RightBottomClose()
	{
		m_RightBottomAnimator.SetTrigger("Close");
	}

	#endregion


	/// --------------------------------------------------------
	/// 検索画面アニメーション
	/// --------------------------------------------------------
	#region SearchWindowAnim

	public void SearchWindowOpenRq(Action onComplete = null)
	{
		m_OnSearchWindowComplete = null;
		m_OnSearchWindowComplete = onComplete;
		m_SearchWindowOpenRq = true;
		m_SearchWindowCloseRq = false;
	}

	public bool IsSearchWindowOpen()
	{
		if (m_SearchWindowAnimator.IsInTransition(0))
		{
			return false;
		}

		if (m_SearchWindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}

		return false;
	}

	private void SearchWindowOpen()
	{
		// Sets the texts for the current view type just before the trigger, so a reopen matches
		// the selected tab even when ChangeSearchWindow did not set them.
		switch (followViewType)
		{
			case FollowViewType.UserID:
				m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_USER_ID_TEXT");
				m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_ID");
				break;
			case FollowViewType.Name:
				m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_NAME_TEXT");
				m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_NAME");
				break;
			case FollowViewType.PlayerLv:
				m_SearchWindowInfoText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_PLAYER_LV_TEXT");
				m_SearchWindowTextFieldDefautlText.text = text_mast_Proxy.Get_string("FOLLOW_SEARCH_WINDOW_TEXT_DEFAULT_LV");
				break;
		}
		m_SearchWindowAnimator.SetTrigger("Open");
	}

	public void SearchWindowCloseRq(Action onComplete = null)
	{
		m_OnSearchWindowComplete = null;
		m_OnSearchWindowComplete = onComplete;
		m_SearchWindowOpenRq = false;
		m_SearchWindowCloseRq = true;
	}

	public bool IsSearchWindowClose()
	{
		if (m_SearchWindowAnimator.IsInTransition(0))
		{
			return false;
		}

		if (m_SearchWindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}

		return false;
	}

	private void SearchWindowClose()
	{
		m_SearchWindowAnimator.SetTrigger("Close");
	}

	#endregion

	void Update()
	{
		// An open request fires only from a resting CloseLoop; if the panel already rests in
		// OpenLoop, the request stays pending and does nothing until the panel is closed by other
		// means.
		if (m_LeftTopOpenRq && IsLeftTopClose())
		{
			LeftTopOpen();
			m_LeftTopOpenRq = false;
			m_CheckLeftTopOpenCompleteRq = true;
		}

		if (m_LeftTopCloseRq && IsLeftTopOpen())
		{
			LeftTopClose();
			m_LeftTopCloseRq = false;
			m_CheckLeftTopCloseCompleteRq = true;
		}

		if (m_LeftBottomOpenRq && IsLeftBottomClose())
		{
			LeftBottomOpen();
			m_LeftBottomOpenRq = false;
			m_CheckLeftBottomOpenCompleteRq = true;
		}

		if (m_LeftBottomCloseRq && IsLeftBottomOpen())
		{
			LeftBottomClose();
			m_LeftBottomCloseRq = false;
			m_CheckLeftBottomCloseCompleteRq = true;
		}

		if (m_RightTopOpenRq && IsRightTopClose())
		{
			RightTopOpen();
			m_RightTopOpenRq = false;
			m_CheckRightTopOpenCompleteRq = true;
		}

		if (m_RightTopCloseRq && IsRightTopOpen())
		{
			RightTopClose();
			m_RightTopCloseRq = false;
			m_CheckRightTopCloseCompleteRq = true;
		}

		if (m_RightBottomOpenRq && IsRightBottomClose())
		{
			RightBottomOpen();
			m_RightBottomOpenRq = false;
			m_CheckRightBottomOpenCompleteRq = true;
		}

		if (m_RightBottomCloseRq && IsRightBottomOpen())
		{
			RightBottomClose();
			m_RightBottomCloseRq = false;
			m_CheckRightBottomCloseCompleteRq = true;
		}

		if (m_SearchWindowOpenRq && IsSearchWindowClose())
		{
			SearchWindowOpen();
			m_SearchWindowOpenRq = false;
			m_CheckSearchWindowOpenCompleteRq = true;
		}

		if (m_SearchWindowCloseRq && IsSearchWindowOpen())
		{
			SearchWindowClose();
			m_SearchWindowCloseRq = false;
			m_CheckSearchWindowCloseCompleteRq = true;
		}

		// With no callback the check is cleared at once; otherwise it is polled every frame until
		// the panel reaches its target loop state, and the callback then runs once.
		if (m_CheckLeftTopOpenCompleteRq)
		{
			if (m_OnLeftTopComplete != null)
			{
				if (IsLeftTopOpen())
				{
					m_OnLeftTopComplete();
					m_CheckLeftTopOpenCompleteRq = false;
				}
			}
			else
			{
				m_CheckLeftTopOpenCompleteRq = false;
			}
		}

		if (m_CheckLeftTopCloseCompleteRq)
		{
			if (m_OnLeftTopComplete != null)
			{
				if (IsLeftTopClose())
				{
					m_OnLeftTopComplete();
					m_CheckLeftTopCloseCompleteRq = false;
				}
			}
			else
			{
				m_CheckLeftTopCloseCompleteRq = false;
			}
		}

		if (m_CheckLeftBottomOpenCompleteRq)
		{
			if (m_OnLeftBottomComplete != null)
			{
				if (IsLeftBottomOpen())
				{
					m_OnLeftBottomComplete();
					m_CheckLeftBottomOpenCompleteRq = false;
				}
			}
			else
			{
				m_CheckLeftBottomOpenCompleteRq = false;
			}
		}

		if (m_CheckLeftBottomCloseCompleteRq)
		{
			if (m_OnLeftBottomComplete != null)
			{
				if (IsLeftBottomClose())
				{
					m_OnLeftBottomComplete();
					m_CheckLeftBottomCloseCompleteRq = false;
				}
			}
			else
			{
				m_CheckLeftBottomCloseCompleteRq = false;
			}
		}

		if (m_CheckRightTopOpenCompleteRq)
		{
			if (m_OnRightTopComplete != null)
			{
				if (IsRightTopOpen())
				{
					m_OnRightTopComplete();
					m_CheckRightTopOpenCompleteRq = false;
				}
			}
			else
			{
				m_CheckRightTopOpenCompleteRq = false;
			}
		}

		if (m_CheckRightTopCloseCompleteRq)
		{
			if (m_OnRightTopComplete != null)
			{
				if (IsRightTopClose())
				{
					m_OnRightTopComplete();
					m_CheckRightTopCloseCompleteRq = false;
				}
			}
			else
			{
				m_CheckRightTopCloseCompleteRq = false;
			}
		}

		if (m_CheckRightBottomOpenCompleteRq)
		{
			if (m_OnRightBottomComplete != null)
			{
				if (IsRightBottomOpen())
				{
					m_OnRightBottomComplete();
					m_CheckRightBottomOpenCompleteRq = false;
				}
			}
			else
			{
				m_CheckRightBottomOpenCompleteRq = false;
			}
		}

		if (m_CheckRightBottomCloseCompleteRq)
		{
			if (m_OnRightBottomComplete != null)
			{
				if (IsRightBottomClose())
				{
					m_OnRightBottomComplete();
					m_CheckRightBottomCloseCompleteRq = false;
				}
			}
			else
			{
				m_CheckRightBottomCloseCompleteRq = false;
			}
		}

		if (m_CheckSearchWindowOpenCompleteRq)
		{
			if (m_OnSearchWindowComplete != null)
			{
				if (IsSearchWindowOpen())
				{
					m_OnSearchWindowComplete();
					m_CheckSearchWindowOpenCompleteRq = false;
				}
			}
			else
			{
				m_CheckSearchWindowOpenCompleteRq = false;
			}
		}

		if (m_CheckSearchWindowCloseCompleteRq)
		{
			if (m_OnSearchWindowComplete != null)
			{
				if (IsSearchWindowClose())
				{
					m_OnSearchWindowComplete();
					m_CheckSearchWindowCloseCompleteRq = false;
				}
			}
			else
			{
				m_CheckSearchWindowCloseCompleteRq = false;
			}
		}
		
		// Until Init has stored the controller, only the panel animations run and the scrollbar is
		// left as it is.
		if (m_SQ_FollowCtrl == null)
		{
			return;
		}

		// The scrollbar fades in only while a non-empty page is shown and the view is not the
		// search window.
		if (m_CanDispScrollbar)
		{
			if (m_SQ_FollowCtrl.viewState == SQ_FollowCtrl.ViewState.SearchWindow)
			{
				m_ScrollbarFadeInRequest = false;
			}
			else
			{
				m_ScrollbarFadeInRequest = true;
			}
		}
		else
		{
			m_ScrollbarFadeInRequest = false;
		}

		
		// Alpha moves by a fixed step each frame toward 1 or 0 until it reaches that bound.
		if (m_ScrollbarFadeInRequest	&& m_ScrollbarCanvasGroup.alpha < 1.0f) {
			m_ScrollbarCanvasGroup.alpha	+= m_ScrollbarFadeSpeed;
		}
		if (!m_ScrollbarFadeInRequest	&& m_ScrollbarCanvasGroup.alpha > 0.0f) {
			m_ScrollbarCanvasGroup.alpha	-= m_ScrollbarFadeSpeed;
		}
	}

	private void OnDestroy()
	{
		m_ContentPrefab = null;
	}

	public void OnEndEdit()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
	}
}
