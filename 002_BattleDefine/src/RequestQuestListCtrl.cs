/*
 * Builds the list of quests for one request type and animates it in and out. MakeRq stores the
 * type id and sets a flag, and on the next Update LoadContentResource calls Make. Make destroys
 * the previous rows and instantiates one m_RequestQuestObject copy per quest under m_ContentRoot,
 * handing each one the click callback. Each row's SlideContentCtrl, when present, is collected so
 * the row slides move together with the frame animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RequestQuestListCtrl : MonoBehaviour
{
	[SerializeField]
	public RectTransform m_ContentRoot;
	[SerializeField]
	public GameObject m_RequestQuestObject;

	private Animator m_Animator;

	private bool m_OpenRq;
	private bool m_CloseRq;

	private bool m_MakeContentRq;
	private bool m_IsMakingContents;
	private string m_SelectedRequestTypeId;

	/// <summary>
	/// Holds the rows created by Make; this controller owns their GameObjects and destroys them in
	/// Clear.
	/// </summary>
	private List<RequestQuestCtrl> m_RequestQuestCtrls = new List<RequestQuestCtrl>();
	/// <summary>
	/// Each row receives this at creation, so SetQuestClickCallback must run before Make.
	/// </summary>
	private Action<string> m_OnQuestClickCallback = null;
	
	/// <summary>
	/// すべてのクエストのスライド終了検査
	/// </summary>
	public bool m_IsCompleteSlide
	{
		get{ 
			// Returns true when there are no slide contents.
			foreach( SlideContentCtrl slide in m_SlideContents ) {
				if( false == slide.IsFInish() ) {
					return false;
				}
			}
			return true;
		}
	}


	public void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}
	
	private void AllDestroyGameObjectAndCtrl()
	{
		Clear();
		m_RequestQuestObject = null;
	}
	
	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < m_RequestQuestCtrls.Count; i++)
		{
			GameObject.Destroy( m_RequestQuestCtrls[i].gameObject );
			m_RequestQuestCtrls[i] = null;
		}
		
		m_RequestQuestCtrls.Clear();

		// The slide contents belonged to the destroyed rows, so they are dropped too.
		m_SlideContents.Clear();
	}
	
	/// <summary>
	/// Sets the quest click callback.
	/// </summary>
	/// <param name="questClickCallback">Quest click callback.</param>
	public void SetQuestClickCallback(Action<string> questClickCallback)
	{
		m_OnQuestClickCallback = questClickCallback;
	}

	public void MakeRq(string a_SelectedTypeId)
	{
		m_SelectedRequestTypeId = a_SelectedTypeId;
		m_MakeContentRq = true;
	}


	public bool IsMakingContent()
	{
		return m_IsMakingContents;
	}
	private void LoadContentResource()
	{
		// If a build is in progress or no prefab is set, nothing is built, and Update still clears
		// the request flag, so it is not retried.
		if (m_IsMakingContents)
		{
			return;
		}
		if (m_RequestQuestObject == null)
		{
			return;
		}

		Make();
		m_IsMakingContents = false;
	}

	/// <summary>
	/// Make this instance.
	/// </summary>
	public void Make()
	{
		Clear();
		
		GameObject target;
		RequestQuestCtrl tmpCtrl;
		List<RequestQuestVO> questList = new List<RequestQuestVO>();

		// An unknown type id leaves questList empty, so Make only clears the list.
		for ( int i = 0; i < SVO.request_types.Count; i++ )
		{
			if (m_SelectedRequestTypeId == SVO.request_types[i].request_type_id)
				questList = SVO.request_types[i].requests;
		}

		for (int i = 0; i < questList.Count; i++)
		{
			target = GameObject.Instantiate( m_RequestQuestObject );
			target.transform.SetParent(m_ContentRoot, false);
			tmpCtrl = target.GetComponent<RequestQuestCtrl>();
			tmpCtrl.Init( m_OnQuestClickCallback, questList[i] );
			m_RequestQuestCtrls.Add( tmpCtrl );

			// Index i points at the row just added because Clear emptied the list first.
			SlideContentCtrl slide = m_RequestQuestCtrls[i].m_SlideCtrl;
			if( null != slide )
			{
				m_SlideContents.Add( slide );
			}
		}
	}
	
	public void UpdateView()
	{
		for (int i = 0; i < m_RequestQuestCtrls.Count; i++)
		{
			m_RequestQuestCtrls[i].UpdateView();
		}
	}
	
	private void Update()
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

		// OpenRq runs SlideInSetUp on the rows that exist at that moment. Rows built here are
		// created a frame later, so they need building before OpenRq if they are to slide in.
		if (m_MakeContentRq)
		{
			LoadContentResource();
			m_MakeContentRq = false;
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;

		// Places the rows at their start state now, before Update triggers the frame animation.
		SlideInSetUp();
	}

	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
			return false;

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
			return true;

		return false;
	}

	public void Open()
	{
		m_Animator.SetTrigger("FrameIn");
		StartSlide();
	}


	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;

		SlideOutSetUp();
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
			return false;

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
			return true;

		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("FrameOut");
		StartSlide();
	}

	/// <summary>
	/// スライド開始
	/// </summary>
	public void StartSlide()
	{
		for( int i = 0; i < m_SlideContents.Count; ++ i )
		{
			m_SlideContents[i].OnStartSlide();
		}
	}

	/// <summary>
	/// スライド時間を指定
	/// </summary>
	/// <param name="a_Time">A_ time.</param>
	public void SetSlideTime( float a_Time )
	{
		for( int i = 0; i < m_SlideContents.Count; ++ i )
		{
			m_SlideContents[i].SetTime( a_Time );
		}
	}

	/// <summary>
	/// スライドコンテンツ
	/// </summary>
	private List<SlideContentCtrl> m_SlideContents = new List<SlideContentCtrl>();

	/// <summary>
	/// スライド開始状態にセット
	/// </summary>
	private void SlideInSetUp()
	{
		for( int i = 0; i < m_SlideContents.Count; ++ i )
		{
			// Each row receives its position in the list.
			m_SlideContents[i].SlideInSetUp( i );
		}
	}

	/// <summary>
	/// スライド終了状態にセット
	/// </summary>
	private void SlideOutSetUp()
	{
		for( int i = 0; i < m_SlideContents.Count; ++ i )
		{
			m_SlideContents[i].SlideOutSetUp( i );
		}
	}
}
