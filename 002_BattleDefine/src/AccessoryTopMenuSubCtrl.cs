/*
 * Runs the same request-then-wait open/close cycle as the top menu, but on a working slide list
 * that Make rebuilds from either the equip set or the skill set. Make also shows one group and its
 * title and hides the other, and it records the choice for GetDispType. OpenRq and CloseRq prepare
 * the items in m_SlideContents, so Make must run first or those calls act on whatever the list
 * last held. OnDestroy destroys both groups, their buttons, titles and slide items.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryTopMenuSubCtrl : MonoBehaviour
{
	//  public setting.
	
	[SerializeField]
	public GameObject m_EquipGroup = null;
	[SerializeField]
	public ButtonCtrl m_EquipListButton = null;
	[SerializeField]
	public ButtonCtrl m_EquipPowerUpButton = null;
	[SerializeField]
	public ButtonCtrl m_EquipLimitOverButton = null;
	[SerializeField]
	public ButtonCtrl m_EquipSellButton = null;
	[SerializeField]
	private GameObject m_TitleEquip = null;

	[SerializeField]
	private List<SlideContentCtrl> m_EquipSlideContents = null;
	
	[SerializeField]
	public GameObject m_SkillGroup = null;
	[SerializeField]
	public ButtonCtrl m_SkillListButton = null;
	[SerializeField]
	public ButtonCtrl m_SkillPowerUpButton = null;
	[SerializeField]
	public ButtonCtrl m_SkillLimitOverButton = null;
	[SerializeField]
	public ButtonCtrl m_SkillSellButton = null;
	[SerializeField]
	private GameObject m_TitleSkill = null;

	[SerializeField]
	private List<SlideContentCtrl> m_SkillSlideContents = null;




	//  private setting.
	private Animator m_Animator = null;
	private bool m_OpenRq = false;
	private bool m_CloseRq = false;

	public enum DispType
	{
		Equip,
		Skill,
	}
	/// <summary>
	/// Holds the last value passed to Make; before any call it is Equip, the enum's zero value.
	/// </summary>
	private DispType m_DispType;

	[SerializeField]
	private List<SlideContentCtrl> m_SlideContents = null;
	
	//=========================================================================
	//  プロパティ群.
	//=========================================================================
	
	public bool m_IsCompleteSlide
	{
		get
		{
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

	//! 開始
	private void Awake()
	{
		m_Animator = GetComponent<Animator>();

    }

	public void Make( DispType a_Type )
	{
		// Clearing first stops a second Make call from adding the other set's items on top of the
		// first set.
		m_SlideContents.Clear();
		m_DispType = a_Type;
		
		// Any value other than Equip takes the skill branch.
		if ( a_Type == DispType.Equip )
		{
			m_EquipGroup.SetActive(true);
			m_TitleEquip.SetActive(true);

			m_SkillGroup.SetActive(false);
			m_TitleSkill.SetActive(false);

			for ( int i = 0; i < m_EquipSlideContents.Count; ++i )
			{
				m_SlideContents.Add( m_EquipSlideContents[ i ] );
			}
		}
		else
		{
			m_EquipGroup.SetActive(false);
			m_TitleEquip.SetActive(false);

			m_SkillGroup.SetActive(true);
			m_TitleSkill.SetActive(true);
			for ( int i = 0; i < m_SkillSlideContents.Count; ++i )
			{
				m_SlideContents.Add( m_SkillSlideContents[ i ] );
			}
		}
	}
	public DispType GetDispType()
	{
		return m_DispType;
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

		MemUtil.SafeDestroyGameObject( ref m_EquipGroup );
		MemUtil.SafeDestroy( ref m_EquipListButton );
		MemUtil.SafeDestroy( ref m_EquipPowerUpButton );
		MemUtil.SafeDestroy( ref m_EquipLimitOverButton );
		MemUtil.SafeDestroy( ref m_EquipSellButton);
		MemUtil.SafeDestroyGameObject( ref m_TitleEquip );

		for( int loop = 0; loop < m_EquipSlideContents.Count; loop++ )
		{
			GameObject.Destroy( m_EquipSlideContents[ loop ].gameObject );
			m_EquipSlideContents[ loop ] = null;
		}
		m_EquipSlideContents.Clear();
		m_EquipSlideContents = null;

		MemUtil.SafeDestroyGameObject( ref m_SkillGroup );
		MemUtil.SafeDestroy( ref m_SkillListButton );
		MemUtil.SafeDestroy( ref m_SkillPowerUpButton );
		MemUtil.SafeDestroy( ref m_SkillLimitOverButton );
		MemUtil.SafeDestroy( ref m_SkillSellButton );
		MemUtil.SafeDestroyGameObject( ref m_TitleSkill );

		for( int loop = 0; loop < m_SkillSlideContents.Count; loop++ )
		{
			GameObject.Destroy( m_SkillSlideContents[ loop ].gameObject );
			m_SkillSlideContents[ loop ] = null;
		}
		m_SkillSlideContents.Clear();
		m_SkillSlideContents = null;



		for( int loop = 0; loop < m_SlideContents.Count; loop++ )
		{
			GameObject.Destroy( m_SlideContents[ loop ].gameObject );
			m_SlideContents[ loop ] = null;
		}
		m_SlideContents.Clear();
		m_SlideContents = null;
	}

	//=========================================================================
	//  処理関連.
	//=========================================================================

#region プロジェクト固有コード
	
	// Update is called once per frame.
	void Update()
	{
		if ( m_OpenRq == true )
		{
			// Open fires only from the settled "FrameOutLoop" state, and the flag is kept until
			// then.
			if ( IsClose() == true )
			{
				Open();
				m_OpenRq = false;
			}
		}		
		
		if ( m_CloseRq == true )
		{
			// Close fires only from the settled "FrameInLoop" state.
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
		// Clearing the close flag means that if both requests arrive before Update acts, the
		// latest one wins.
		m_CloseRq = false;
		// Prepares whichever set Make last selected, each item given its index in that set.
		SlideInSetUp();
	}
	
	//  オープン状態かどうか.
	public bool IsOpen()
	{
		// A running transition counts as neither open nor closed.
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
		// Slide items start together with the "FrameOut" trigger.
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
		// Every item in the current working list gets the same time.
		for ( int i = 0; i < m_SlideContents.Count; ++i )
		{
			m_SlideContents[i].SetTime(iTime);
		}
	}
	


#endregion
	
}
