/*
 * Drives an Animator-based menu frame and its list of SlideContentCtrl items through opening and
 * closing. OpenRq and CloseRq each set a pending flag and prepare every slide item with its list
 * index. Update holds the request until the animator rests in the opposite loop state, then fires
 * the trigger and starts every item. Setting one flag clears the other, so the later request wins.
 * Awake must cache the Animator before any state query runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryTopMenuCtrl : MonoBehaviour
{
	//  public setting.
	[SerializeField]
	public ButtonCtrl m_EquipButton;
	[SerializeField]
	public ButtonCtrl m_SkillButton;
	[SerializeField]
	public ButtonCtrl m_DropButton;
	
	
	//  private setting.
	private Animator m_Animator = null;
	/// <summary>
	/// Pending open request; it stays set across frames until IsClose reports true, so a request
	/// made mid-transition waits instead of being lost.
	/// </summary>
	private bool m_OpenRq = false;
	private bool m_CloseRq = false;

	[SerializeField]
	private List<SlideContentCtrl> m_SlideContents = null;
	
	//=========================================================================
	//  プロパティ群.
	//=========================================================================
	
	public bool m_IsCompleteSlide
	{
		get
		{
			// True only when every slide item reports finished; an empty list yields true.
			foreach ( SlideContentCtrl ctrl in m_SlideContents )
			{
				if ( ctrl.IsFInish() == false )
				{
					return false;
				}
			}
			return true;
		}
	}

	//=========================================================================
	//  初期化関連.
	//=========================================================================

	////////////////////////////////////////////////////////////
	///	確実に破棄するＧｕｉ
	////////////////////////////////////////////////////////////
	private void AllDestroyGameObjectAndCtrl()
	{
	}
	
	//! 破棄
	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();

		// Each slide item's GameObject is destroyed, then the list is emptied and dropped.
		for( int loop = 0; loop < m_SlideContents.Count; loop++ )
		{
			GameObject.Destroy( m_SlideContents[ loop ].gameObject );
			m_SlideContents[ loop ] = null;
		}
		m_SlideContents.Clear();
		m_SlideContents = null;


		MemUtil.SafeDestroy( ref m_EquipButton );
		MemUtil.SafeDestroy( ref m_SkillButton );
	}

	//=========================================================================
	//  処理関連.
	//=========================================================================

#region プロジェクト固有コード
	
    // Use this for initialization.
	void Awake()
	{
		m_Animator = GetComponent<Animator>();

    }
	
	// Update is called once per frame.
	void Update()
	{
		// Open waits for the settled "FrameOutLoop" state, so the "FrameIn" trigger is only set
		// from the closed pose.
		if ( m_OpenRq == true )
		{
			if ( IsClose() == true )
			{
				Open();
				m_OpenRq = false;
			}
		}		
		
		// Close likewise waits for the settled "FrameInLoop" state before setting "FrameOut".
		if ( m_CloseRq == true )
		{
			if ( IsOpen() == true )
			{
				Close();
				m_CloseRq = false;
			}
		}		
	}

	//  オープン要求.
	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
		// Slide items are prepared now but do not move until Update reaches Open and calls
		// StartSlide.
		SlideInSetUp();
	}
	
	//  オープン状態かどうか.
	public bool IsOpen()
	{
		// During a transition the frame counts as neither open nor closed, so IsOpen and IsClose
		// can both be false.
		if ( m_Animator.IsInTransition(0) == true )
		{
			return false;
		}
		if ( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop") == true )
		{
			return true;
		}
		return false;
	}

	//  開かす。
	public void Open()
	{
		m_Animator.SetTrigger( "FrameIn" );
		// Slide items start moving in the same frame the trigger is set.
		StartSlide();
	}
	
	//  クローズ要求.
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
		SlideOutSetUp();
	}
	
	//  クローズ状態かどうか.
	public bool IsClose()
	{
		if ( m_Animator.IsInTransition(0) == true )
		{
			return false;
		}
		if ( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop") == true )
		{
			return true;
		}
		return false;
	}
	
	//  閉じる。
	public void Close()
	{
		m_Animator.SetTrigger( "FrameOut" );
		StartSlide();
	}

	//  移動スタート.
	public void StartSlide()
	{
		for ( int i = 0; i < m_SlideContents.Count; ++i )
		{
			m_SlideContents[i].OnStartSlide();
		}
	}
	
	//  開始初期設定.
	private void SlideInSetUp()
	{
		for ( int i = 0; i < m_SlideContents.Count; ++i )
		{
			m_SlideContents[i].SlideInSetUp(i);
		}
	}
	
	//  閉じる時の初期設定.
	private void SlideOutSetUp()
	{
		for ( int i = 0; i < m_SlideContents.Count; ++i )
		{
			m_SlideContents[i].SlideOutSetUp(i);
		}
	}
	
	//  強制的に最後のオフル位置へ設定する.
	public void SetTime( float iTime )
	{
		// The same time value goes to every slide item.
		for ( int i = 0; i < m_SlideContents.Count; ++i )
		{
			m_SlideContents[i].SetTime(iTime);
		}
	}
	


#endregion
	
}
