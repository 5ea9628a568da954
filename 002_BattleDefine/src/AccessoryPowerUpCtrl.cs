/*
 * Drives a panel that previews how an accessory's level and experience will change when it is
 * powered up. Make builds a display icon from a prefab and fills in the name, level, stars and
 * experience bar. UpdateData then recalculates that preview from a list of material accessories:
 * it adds up their experience, applies an element bonus where one fits, and walks the experience
 * table to find the resulting level. OpenRq and CloseRq only set flags; Update fires the Animator
 * trigger once the panel has settled in the opposite loop state. Make must run before UpdateData,
 * because both read m_AccessoryVO.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryPowerUpCtrl : MonoBehaviour {
	[SerializeField]
	private		GameObject			m_AccessoryRoot;
	[SerializeField]
	public		GameObject			m_AccessoryPrefab;

	[SerializeField]
	private		Text				m_NameText;

	[SerializeField]
	private		Text				m_LvToNumber;

	[SerializeField]
	private		Text				m_LvMaxNumber;

	[SerializeField]
	private		Text				m_GetExpNumber;

	[SerializeField]
	private		Text				m_RestExp;

	[SerializeField]
	private		Text				m_NextNeedExp;

	[SerializeField]
	private		Image				m_GainExpBarMask;

	[SerializeField]
	private		Image				m_NowExpBarMask;

	[SerializeField]
	public		GameObject[]		m_StarOn;

	[SerializeField]
	private		Color				m_NormalTextColor;

	[SerializeField]
	private		Color				m_GainTextColor;

	[SerializeField]
	private		GameObject			m_LvUpIcon;

	[SerializeField]
	private		RectTransform		m_LeftSideBlock;

	/// <summary>
	/// Display icon created by Make; each Make destroys the previous one before creating a new one.
	/// </summary>
	public		AccessoryCtrl		m_AccessoryCtrl		{ get; private set; }

	private		Animator			m_Animator;

	/// <summary>
	/// Pending requests consumed by Update; OpenRq and CloseRq each clear the other flag, so only
	/// the latest request is acted on.
	/// </summary>
	private		bool				m_OpenRq;
	private		bool				m_CloseRq;

	/// <summary>
	/// Set at the end of Make and cleared by Update once the display icon reports that loading has
	/// completed.
	/// </summary>
	private		bool				m_IsMakingContents;

	private		AccessoryVO			m_AccessoryVO;

	/// <summary>
	/// Clears the reference after destroying the icon, so a second call does nothing.
	/// </summary>
	public void AllDestroyGameObjectAndCtrl()
	{
		if( m_AccessoryCtrl != null )
		{
			Destroy( m_AccessoryCtrl.gameObject );
			m_AccessoryCtrl = null;
		}
	}

	void OnDestroy()
	{

		AllDestroyGameObjectAndCtrl();

		MemUtil.SafeDestroyGameObject( ref m_AccessoryRoot );
		m_AccessoryPrefab = null;

		MemUtil.SafeDestroy( ref m_NameText );
		MemUtil.SafeDestroy( ref m_LvToNumber );
		MemUtil.SafeDestroy( ref m_LvMaxNumber );
		MemUtil.SafeDestroy( ref m_GetExpNumber );
		MemUtil.SafeDestroy( ref m_RestExp );
		MemUtil.SafeDestroy( ref m_NextNeedExp );
		MemUtil.SafeDestroyImage( ref m_GainExpBarMask );
		MemUtil.SafeDestroyImage( ref m_NowExpBarMask );


		for( int i = 0; i < m_StarOn.Length; ++i )
		{
			if( m_StarOn[ i ] != null )
			{
				Destroy( m_StarOn[ i ] );
				m_StarOn[ i ] = null;
			}
		}
		m_StarOn = null;
		MemUtil.SafeDestroyGameObject( ref m_LvUpIcon );

		m_AccessoryVO = null;
	}

	private void ReleaseAssets()
	{
	}

	void Awake()
	{
		m_Animator		= this.GetComponent<Animator>();

		// Both bars start full until Make assigns the real values.
		m_GainExpBarMask.fillAmount	= 1.0f;
		m_NowExpBarMask.fillAmount	= 1.0f;
	}
	
	void Update()
	{
		// An open request waits until the panel is fully closed, so the trigger is never fired
		// mid-transition; the flag is cleared only after the trigger is sent.
		if( m_OpenRq == true && this.IsClose() == true )
		{
			this.Open();
			m_OpenRq = false;
		}

		if( m_CloseRq == true && this.IsOpen() == true )
		{
			this.Close();
			m_CloseRq = false;
		}

		// Polls the icon every frame while contents are being made; the icon is always non-null
		// here, because Make sets it before raising the flag.
		if( m_IsMakingContents == true )
		{
			if( m_AccessoryCtrl.IsLoadCompleted() == false )
			{
				return;
			}

			m_IsMakingContents = false;
		}
	}
	
	public bool IsMakingContent()
	{
		return m_IsMakingContents;
	}

	public void OpenRq()
	{
		// The object is activated here so that Update runs and can act on the request.
		this.gameObject.SetActive( true );

		m_OpenRq	= true;
		m_CloseRq	= false;
	}
	
	/// <summary>
	/// Counts as open only when layer 0 is not transitioning and sits in FrameInLoop; every other
	/// state, including mid-animation, counts as not open.
	/// </summary>
	public bool IsOpen()
	{
		if( m_Animator.IsInTransition( 0 ) )
		{
			return false;
		}

		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "FrameInLoop" ) )
		{
			return true;
		}
		
		return false;
	}

	public void Open()
	{
		m_Animator.SetTrigger( "FrameIn" );
	}

	public void CloseRq()
	{
		m_OpenRq	= false;
		m_CloseRq	= true;
	}

	/// <summary>
	/// An inactive object counts as closed without consulting the Animator; otherwise closed means
	/// layer 0 is resting in FrameOutLoop.
	/// </summary>
	public bool IsClose()
	{
		if( this.gameObject.activeSelf == false )
		{
			return true;
		}

		if( m_Animator.IsInTransition( 0 ) )
		{
			return false;
		}

		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "FrameOutLoop" ) )
		{
			return true;
		}
		
		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger( "FrameOut" );
	}

	/// <summary>
	/// Replaces the display icon, switches off its extras and long-press interaction, and resets
	/// the gain preview to zero before drawing the current state.
	/// </summary>
	public void Make( AccessoryVO a_AccessoryVO )
	{
		m_AccessoryVO = a_AccessoryVO;

		if( m_AccessoryCtrl != null )
		{
			UnityEngine.Object.Destroy( m_AccessoryCtrl.gameObject );
			m_AccessoryCtrl = null;
		}
		
		GameObject accessoryObj			= (GameObject)UnityEngine.Object.Instantiate( m_AccessoryPrefab );
		accessoryObj.transform.SetParent( m_AccessoryRoot.transform, false );

		m_AccessoryCtrl					= accessoryObj.GetComponent<AccessoryCtrl>();
		m_AccessoryCtrl.Make( a_AccessoryVO, true );

		m_AccessoryCtrl.SetActiveUnderWindow( false );
		m_AccessoryCtrl.SetActiveIconFrameShadow( false );
		m_AccessoryCtrl.DispSortRule( false, 0 );
		LongPressButtonCtrl longPressButtonCtrl = accessoryObj.GetComponent<LongPressButtonCtrl>();
		longPressButtonCtrl.SetInteractive( false );

		m_NameText.text					= a_AccessoryVO.m_accessory_mast_VO.accessory_name;

		m_LvToNumber.text				= m_AccessoryVO.level.ToString();
		m_LvToNumber.color				= m_NormalTextColor;

		m_LvMaxNumber.text				= "/" + m_AccessoryVO.max_level;

		m_GetExpNumber.text				= "0";
		m_GetExpNumber.color			= m_NormalTextColor;

		m_GainExpBarMask.fillAmount		= 0.0f;

		// A table with one entry is drawn as the max-level display.
		if( m_AccessoryVO.exp_table.Count == 1 )
		{
			UpdateDataLvMax();
		}
		else {
			long expLvUpTable;
			long expExpBar;
			// exp_table is read as cumulative thresholds, with index level-1 as the start of the
			// current level. For table [0,100,250], level 2 and exp 180: span = 250-100 = 150,
			// progress = 80, bar = 80/150.
			if( m_AccessoryVO.level < m_AccessoryVO.max_level )
			{
				expLvUpTable = ( m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level ] - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ] );
			
				expExpBar = ( m_AccessoryVO.exp - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ] );
			}
			else {
				// At max level the last step's span is used for both progress and size, so the bar
				// shows full.
				expLvUpTable = m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ] - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 2 ];
			
				expExpBar	 = expLvUpTable;
			}

			m_NowExpBarMask.fillAmount		= (float)expExpBar / (float)expLvUpTable;

			m_RestExp.text					= expExpBar.ToString();
			m_RestExp.color					= m_NormalTextColor;

			m_NextNeedExp.text				= text_mast_Proxy.Get_string( "ACCESSORY_SLASH" )  + expLvUpTable.ToString();
		}

		// Lights one star per limit_over: with limit_over 2, the first two stars are on and the
		// rest are off.
		for( uint i = 0; i < m_StarOn.Length; ++i )
		{
			if( i < m_AccessoryVO.limit_over )
			{
				m_StarOn[ i ].SetActive( true );
			}
			else {
				m_StarOn[ i ].SetActive( false );
			}
		}

		m_LvUpIcon.SetActive( false );


		m_IsMakingContents = true;
	}

	/// <summary>
	/// Returns true when the preview reaches max level or the table has a single entry; an empty
	/// material list restores the display with no gain.
	/// </summary>
	public bool UpdateData( List<AccessoryData> a_PowerUp_Material )
	{
		bool isLvMax = false;

		if( m_AccessoryVO.exp_table.Count == 1 )
		{
			UpdateDataLvMax();
			isLvMax	= true;
		}
		else if( a_PowerUp_Material.Count > 0 )
		{
			// Sum of the experience from all materials, after any element bonus.
			System.Int64 expt_get		= 0;
			for( int i = 0; i < a_PowerUp_Material.Count; ++i )
			{
				System.Int64 now_get	= (System.Int64)a_PowerUp_Material[ i ].AccessoryVo.material_exp;
			
				// The bonus applies only when the accessory is equipped, has a nonzero element
				// type and the material shares that type; the result is rounded up, so 30 at rate
				// 1.5 gives 45.
				if( m_AccessoryVO.IsEquip() == true && m_AccessoryVO.m_accessory_mast_VO.element_type != 0u )
				{
					if( m_AccessoryVO.m_accessory_mast_VO.element_type == a_PowerUp_Material[ i ].AccessoryVo.m_accessory_mast_VO.element_type )
					{
						now_get			= (System.Int64)System.Math.Ceiling( now_get * m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_element_bonus_rate );
					}
				}
				
				expt_get				+= now_get;
			}

			//獲得経験値の表示
			m_GetExpNumber.text			= expt_get.ToString();
			// Gain values are tinted so they stand apart from the current values.
			m_GetExpNumber.color		= m_GainTextColor;

			m_RestExp.color				= m_GainTextColor;

			//レベル順に次のレベルの必要経験値が、元のそれより上の値になった場合、レベルアップ
			System.Int64 expt_total		= m_AccessoryVO.exp + expt_get;
			// If no threshold exceeds the total, the level stays at max_level.
			int next_level				= m_AccessoryVO.max_level;
			
			// The index of the first threshold above the total is the resulting level: with table
			// [0,100,250,450] and total 260, the loop stops at index 3, giving level 3.
			for( int i = 0; i < m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table.Count; ++i )
			{
				if( expt_total < m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ i ] )
				{
					next_level		= i;
					break;
				}
			}
			
			// Clamps the level so the bar indices below stay inside the table.
			if( next_level >= m_AccessoryVO.max_level )
			{
				next_level	= m_AccessoryVO.max_level;

				isLvMax		= true;
			}
			
			m_LvToNumber.text			= next_level.ToString();


			if( m_AccessoryVO.level < next_level )
			{
				m_LvToNumber.color		= m_GainTextColor;

				m_LvUpIcon.SetActive( true );
			}
			else {
				m_LvToNumber.color		= m_NormalTextColor;

				m_LvUpIcon.SetActive( false );
			}

			// At max level the current bar empties and the gain bar fills; both numbers show the
			// span of the final step, taken from the last two table entries.
			if( isLvMax == true )
			{
				m_NowExpBarMask.fillAmount	= 0.0f;
				m_GainExpBarMask.fillAmount	= 1.0f;

				int lvListCount			= m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table.Count;

				System.Int64 lvToExp	= ( m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ lvListCount - 1 ] - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ lvListCount - 2 ] );
				System.Int64 lvGetExp	= lvToExp;

				m_RestExp.text			= lvGetExp.ToString();
				m_NextNeedExp.text		= text_mast_Proxy.Get_string( "ACCESSORY_SLASH" )  + lvToExp.ToString();
			}
			else {
				// Index next_level-1 is the start of the resulting level and next_level its end.
				// With exp 180, a gain of 80 and the table above: this = 250, next = 450, diff =
				// 200, after = 10.
				int actLvTableIndex		= next_level - 1;

				System.Int64 expt_this	= m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ actLvTableIndex ];
			
				System.Int64 expt_next	= m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ actLvTableIndex + 1 ];

				System.Int64 diff		= expt_next - expt_this;				//必要な経験値
				// Clamped to zero when the preview moves past the current level, so the current
				// bar starts empty; in the example 180-250 becomes 0.
				System.Int64 current	= System.Math.Max( m_AccessoryVO.exp - expt_this, 0 );			//獲得した経験値（現在のレベルにおける）
				System.Int64 after		= expt_total - expt_this;				//現在から獲得した経験値を考慮すると
			
				m_NowExpBarMask.fillAmount	= (float)current / (float)diff;	//現在位置
				m_GainExpBarMask.fillAmount	= (float)after / (float)diff;	//現在から増える位置

				m_RestExp.text			= after.ToString();
				m_NextNeedExp.text		= text_mast_Proxy.Get_string( "ACCESSORY_SLASH" )  + diff.ToString();
			}
		}
		else {

			// With no materials this redraws the same values Make shows, clearing the gain tint
			// and the level-up icon.
			m_LvUpIcon.SetActive( false );

			//獲得経験値のリセット
			m_GetExpNumber.text			= "0";
			m_GetExpNumber.color		= m_NormalTextColor;

			m_RestExp.color				= m_NormalTextColor;

			//経験値バー
			System.Int64 lvExtTotal		= ( m_AccessoryVO.level < m_AccessoryVO.max_level )
											? m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level ] - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ]
											: m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ] - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 2 ];
								
			System.Int64 lvExp			= ( m_AccessoryVO.level < m_AccessoryVO.max_level )
											? ( m_AccessoryVO.exp - m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ] )
											: lvExtTotal;
								
			m_NowExpBarMask.fillAmount	= (float)lvExp / (float)lvExtTotal;
			m_GainExpBarMask.fillAmount	= 0.0f;
								
			//レベル
			m_LvToNumber.text			= m_AccessoryVO.level.ToString();
			m_LvToNumber.color			= m_NormalTextColor;

			//次へ必要な経験値
			m_RestExp.text				= lvExp.ToString();
			m_NextNeedExp.text			= "/" + lvExtTotal.ToString();
		}

		return isLvMax;
	}

	/// <summary>
	/// Fills the current bar and shows the threshold at index level-1 for both the rest and the
	/// next-needed text.
	/// </summary>
	private void UpdateDataLvMax()
	{
		m_NowExpBarMask.fillAmount	= 1.0f;

		//次へ必要な経験値
		m_RestExp.text				= m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ m_AccessoryVO.level - 1 ].ToString();
		m_NextNeedExp.text			= m_RestExp.text;
	}

};
