/*
 * Manages the quest helper selection list. Init sets the titles and, on its first call only,
 * prepares an InfiniteScroll with zero items. UpdateList keeps the helpers that have a character
 * at the chosen favorite index and refreshes the scroll. OnUpdateItem then fills each recycled row
 * with QuestHelperCtrl.Make followed by SetFavoriteChara. OpenRq and CloseRq collect the visible
 * rows' slide contents straight away, and Update waits until the frame animator rests in the
 * opposite loop state before triggering the frame and starting the slides. Row clicks are
 * forwarded to the callbacks set on this list, and the empty-helper button reports null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestHelperListCtrl : MonoBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// IN and OUT mean a list slide animation was started. The LOOP values mean it rests in that
    /// position. IsListSlideIn and IsListSlideOut move to a LOOP value once the animator reaches
    /// the matching loop state.
    /// </summary>
    private enum ListSlideState
    {
        IN_LOOP,
        IN,
        OUT_LOOP,
        OUT,
    };

	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private Animator m_ListAnimator;

    [SerializeField]
    private RectTransform m_ListRootRectTransform;

	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;

	[SerializeField]
	private CustomScrollRect m_ScrollRect;

	[SerializeField]
	private ButtonCtrl m_EmptyHelper;
	
	[SerializeField]
	private Text m_TextHelperTitle;

	[SerializeField]
	private Text m_TextNotGoTakeButton;

	[SerializeField]
	private Text m_NoListText;

	[SerializeField]
	private GameObject m_ObjectNoList;

	[SerializeField]
	private Text m_LimitQuestText;

    [SerializeField]
    private RectTransform m_HelperTitleBg;

	[SerializeField]
	public Image m_TopMask;

	/// <summary>
	/// These are pending requests that Update consumes. Setting one clears the other, so only the
	/// latest request survives.
	/// </summary>
	private bool m_OpenRq;

	private bool m_CloseRq;

	private Action<HelperVO> m_OnHelperClickCallback;
	
	private Action<HelperVO> m_OnHelperDetailClickCallback;

	/// <summary>
	/// Makes the scroll setup in Init run once. Later Init calls only refresh the texts and the
	/// title background.
	/// </summary>
	private bool m_IsCreateList;

	private ListSlideState m_ListSlideState;

	/// <summary>
	/// The wider background is used when the limit-quest text is shown beside the title.
	/// </summary>
	private readonly Vector2 HELPER_TITLE_BG_SIZE_NORMAL = new Vector2(640.0f, 42.0f);
    private readonly Vector2 HELPER_TITLE_BG_SIZE_LIMIT_QUEST = new Vector2(900.0f, 42.0f);

    private List<SlideContentCtrl> m_SlideContents = new List<SlideContentCtrl>();

	private List<HelperVO> m_DisplayHelperList = new List<HelperVO>();

	private QuestVO m_QuestVO;

	private FavoriteCharaIndex m_HelperIndex;//タブ時ヘルパーリストをフィルタイングするのに使用

	private void OnDestroy()
	{
		m_SlideContents.Clear();
		m_DisplayHelperList.Clear();
	}

	private void Awake()
	{
		m_SlideContents = new List<SlideContentCtrl>();
	}

	//ヘルパーリストの初期化
	public void Init(QuestVO questVO)
	{
		// Null is passed to mean that no helper is chosen. The click callback is invoked without a
		// check, so SetOnHelperClickCallback must run before this button can be clicked.
		m_EmptyHelper.SetOnPointerClickCallback(() =>
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			m_OnHelperClickCallback(null);
		});
		m_QuestVO = questVO;
		m_TextHelperTitle.text = text_mast_Proxy.Get_string("QUEST_HELPER_LIST_TITLE");
		m_TextNotGoTakeButton.text = text_mast_Proxy.Get_string("QUEST_HELPER_NOT_GO_TAKE_BUTTON_TEXT");
		if (m_QuestVO != null && m_QuestVO.IsLimitQuest())
		{
			m_LimitQuestText.text = text_mast_Proxy.Get_string("QUEST_HELP_LIST_LIMIT_QUEST_TEXT");
            m_HelperTitleBg.sizeDelta = HELPER_TITLE_BG_SIZE_LIMIT_QUEST;
		}
        else
        {
            m_HelperTitleBg.sizeDelta = HELPER_TITLE_BG_SIZE_NORMAL;
        }
		this.m_LimitQuestText.SetActive(m_QuestVO != null && m_QuestVO.IsLimitQuest());

		if (m_IsCreateList)
		{
			return;
		}

		// Until UpdateList runs, the no-list message is shown and the scroll is hidden with zero
		// items.
		m_NoListText.text = text_mast_Proxy.Get_string("QUEST_HELP_NOLIST_TEXT");
		m_ObjectNoList.gameObject.SetActive(true);
		m_ScrollRect.gameObject.SetActive(false);

		m_InfiniteScroll.InitForLimited(this, m_ScrollRect, 0);
		m_IsCreateList = true;
	}

	//ヘルパーリストの更新
	public void UpdateList(FavoriteCharaIndex favoriteCharaIndex)
	{
		// FindAll returns a new list that replaces the cleared one. For example, with 10 helpers
		// of whom 3 lack a character at the index, 7 rows are shown. With 0 matches, the no-list
		// object is shown and the scroll is hidden.
		m_DisplayHelperList.Clear();

		m_DisplayHelperList = SVO.helper_list.FindAll(delegate (HelperVO vo) {
            return vo.favorite.GetCharaVO(favoriteCharaIndex, favoriteCharaIndex == FavoriteCharaIndex.SUB_DEFAULT) != null;
		});

		// Stored before the scroll update because OnUpdateItem reads it when it fills rows.
		m_HelperIndex = favoriteCharaIndex;
        var dataCount = m_DisplayHelperList.Count;

		bool listUpdate = dataCount != 0;
		m_NoListText.text = text_mast_Proxy.Get_string("QUEST_HELP_NOLIST_TEXT");
		m_ObjectNoList.gameObject.SetActive(!listUpdate);
		m_ScrollRect.gameObject.SetActive(listUpdate);
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_DisplayHelperList.Count, true);
	}

	// スライド完了チェック
	public bool IsCompleteSlide()
	{
		// This also returns true when no slide contents were collected, such as when the list is
		// hidden.
		for (int loop = 0; loop < m_SlideContents.Count;loop++ )
		{
			if (!m_SlideContents[loop].IsFInish())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A request whose animator is mid-transition or in another state stays set and is checked
	/// again on the next frame.
	/// </summary>
	void Update()
	{
        // 強制オープンチェック
		if (m_OpenRq)
		{
			if (IsClose())
			{
				this.Open();
				m_OpenRq = false;
			}
		}
        // 強制クローズチェック
		if (m_CloseRq)
		{
			if (IsOpen())
			{
				this.Close();
				m_CloseRq = false;
			}
		}
	}

	//開く:開くアニメーションOn
	public void OpenRq()
	{
        m_OpenRq = true;
        m_CloseRq = false;
		// Rows are collected at request time, not when Update later calls Open.
		this.SlideInSetUp();
    }

	public bool IsOpen()
	{
		// Any transition on layer 0 counts as not open, even one heading into FrameInLoop.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
		{
			return true;
		}
		return false;
	}

	//開く
	public void Open()
	{
        // エフェクトを Start()
		m_Animator.SetTrigger("FrameIn");

        // ヘルパーリストのエフェクトを処理
        m_ListAnimator.Play("SlideInLoop");
        m_ListSlideState = ListSlideState.IN_LOOP;

        this.StartSlide();		
	}

	//閉じる:閉じるアニメーションOn
	public void CloseRq()
	{
        m_OpenRq = false;
        m_CloseRq = true;
		this.SlideOutSetUp();
    }

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
		{
			return true;
		}
		return false;
	}

	//閉じる
	public void Close()
	{
		m_Animator.SetTrigger("FrameOut");
        
        // The list animator is left unchanged. Only the rows collected by CloseRq are started.
        this.StartSlide();        

	}

    public void OnPostSetupItems()
    {
    	// Each call adds another listener, so repeated calls would make OnUpdateItem run more than
    	// once per item.
    	m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		// With no data, the row object is left untouched.
		if (m_DisplayHelperList == null)
		{
			return;
		}
		if (m_DisplayHelperList.Count == 0)
		{
			return;
		}

		QuestHelperCtrl questHelperCtrl = obj.GetComponent<QuestHelperCtrl>();

		// Indices outside the data get their slide force-finished and the row hidden.
		if (itemIndex < 0 || itemIndex >= m_DisplayHelperList.Count)
		{
			questHelperCtrl.GetSlideContent().SetForceFinish();
			obj.SetActive(false);
			return;
		} 
		else
		{		
			obj.SetActive(true);

			HelperVO helperVO = m_DisplayHelperList[itemIndex];

			// Make must come before SetFavoriteChara, which reads the HelperVO and QuestVO that
			// Make stores.
			questHelperCtrl.Make(helperVO, m_QuestVO);

			questHelperCtrl.SetFavoriteChara(m_HelperIndex);

			// Rows call this list's forwarders, which invoke the stored actions without checks, so
			// both actions must be set before any row is clicked.
			questHelperCtrl.SetOnHelperClickCallback(OnHelperClickCallback);
			
			questHelperCtrl.SetOnClickHelperDetaolCallback(OnHelperDetailClickCallback);
		}
	}

	public void SetOnHelperClickCallback(Action<HelperVO> a_OnHelperClickCallback)
	{
		this.m_OnHelperClickCallback = a_OnHelperClickCallback;
	}

	public void OnHelperClickCallback(HelperVO a_HelperVO)
	{
		m_OnHelperClickCallback(a_HelperVO);
	}

	public void SetOnHelperDetailCallback(Action<HelperVO> a_OnHelperClick)
	{
		this.m_OnHelperDetailClickCallback = a_OnHelperClick;
	}
	
	public void OnHelperDetailClickCallback(HelperVO a_HelperVO)
	{
		m_OnHelperDetailClickCallback(a_HelperVO);
	}

	// スライドオブジェクトのリストを取り出す
	private void SetSlideContents()
	{
		if (m_SlideContents != null)
		{
			m_SlideContents.Clear();
		}
		if (!m_ScrollRect.gameObject.activeSelf)
		{
			return;
		}
		// スライドオブジェクトのリストを取り出す
		for (var i = 0; i < m_InfiniteScroll.m_ItemList.Count; ++i)
		{
			if (m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
			{
				QuestHelperCtrl helperCtrl = m_InfiniteScroll.m_ItemList[i].GetComponent<QuestHelperCtrl>();
				if (m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
				{
					m_SlideContents.Add(helperCtrl.GetSlideContent());
				}
			}
		}
	}

	public void StartSlide()
	{
		for (int i = 0; i < m_SlideContents.Count; i++)
		{
			m_SlideContents[i].OnStartSlide();
		}
	}

	//手動アニメーション用
	public void SetTime(float iTime)
	{
		// Every collected content gets the same time value.
		for (int i=0;i<m_SlideContents.Count;i++)
		{
			m_SlideContents[i].SetTime(iTime);
		}
	}

	// スライドイン時に設定
	private void SlideInSetUp()
	{
		// スライド直前に参照を取り出す
		this.SetSlideContents();
		//-------------------------------------------
		// スライドオブジェクトを初期化
		//-------------------------------------------
		for (var i = 0; i < m_SlideContents.Count; ++i)
		{
			// Each content gets its position among the collected active rows, not its data index.
			// For example, with active rows 0, 1 and 3 and row 2 inactive, the indices are 0, 1
			// and 2.
			m_SlideContents[i].SlideInSetUp(i);
		}
	}

	// スライドアウトの初期化
	private void SlideOutSetUp()
	{
		// スライド直前に参照を取り出す
		this.SetSlideContents();
		//-------------------------------------------
		// スライドオブジェクトを初期化
		//-------------------------------------------
		for (var i = 0; i < m_SlideContents.Count; ++i)
		{
			m_SlideContents[i].SlideOutSetUp(i);
		}
	}

    public void ListSlideIn()
    {
		// With the animator object inactive, no animation plays and the state jumps to IN_LOOP, so
		// IsListSlideIn reports true at once.
		if (m_ListAnimator.gameObject.activeSelf)
		{
			m_ListAnimator.Play("SlideIn");
			m_ListSlideState = ListSlideState.IN;
		}
		else
		{
			m_ListSlideState = ListSlideState.IN_LOOP;
		}
    }

    public bool IsListSlideIn()
    {
        // The state is promoted only while no transition is running. Otherwise the last recorded
        // state decides the result.
        if (!m_ListAnimator.IsInTransition(0))
        {
            if (m_ListAnimator.GetCurrentAnimatorStateInfo(0).IsName("SlideInLoop"))
            {
                m_ListSlideState = ListSlideState.IN_LOOP;
            }
        }

        return m_ListSlideState == ListSlideState.IN_LOOP;
    }

    public void ListSlideOut()
    {
		// Same as ListSlideIn: an inactive animator object goes straight to OUT_LOOP.
		if (m_ListAnimator.gameObject.activeSelf)
		{
			m_ListAnimator.Play("SlideOut");
			m_ListSlideState = ListSlideState.OUT;
		}
		else
		{
			m_ListSlideState = ListSlideState.OUT_LOOP;
		}
    }

    public bool IsListSlideOut()
    {
        if (!m_ListAnimator.IsInTransition(0))
        {
            if (m_ListAnimator.GetCurrentAnimatorStateInfo(0).IsName("SlideOutLoop"))
            {
                m_ListSlideState = ListSlideState.OUT_LOOP;
            }
        }

        return m_ListSlideState == ListSlideState.OUT_LOOP;
    }
}
