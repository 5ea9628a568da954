/*
 * Lets the user choose one of nine sort kinds and toggle element, rarity and type filters for a
 * character list. The choices are kept in a working copy, m_SortVO_Temp, and only written back to
 * the list controller's sort settings when the decision button is pressed. Awake wires the buttons
 * and captions. Init must run before OpenRq, because OpenRq reads the list controller. OpenRq and
 * CloseRq only raise requests, which Update carries out once the Animator rests in CloseLoop or
 * OpenLoop. Each toggle flips one flag in the working copy and then redraws through SortRaidio or
 * FilterDisp.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaSortDialogCtrl : BaseDialogCtrl 
{

	/// <summary>
	/// Awake writes to entries 0 and 1, so this array needs at least two elements.
	/// </summary>
	[SerializeField] Text[] m_TitleTexts;

	#region Button
	/// <summary>
	/// Awake and SortRaidio loop over indexes 0 to 8. The pressed index becomes m_SortKind, so
	/// m_SortImage, m_SortOffOffImage and m_SortTexts also need at least nine entries.
	/// </summary>
	[SerializeField] private SimpleButtonCtrl[] m_SortButton = new SimpleButtonCtrl[9];
	/// <summary>
	/// Paired with m_ElementButtonOff by index. SetElementButton keeps exactly one of each pair
	/// active, and both buttons call the same toggle.
	/// </summary>
	[SerializeField] private SimpleButtonCtrl[] m_ElementButton = new SimpleButtonCtrl[5];
	[SerializeField] private SimpleButtonCtrl[] m_ElementButtonOff = new SimpleButtonCtrl[5];
	/// <summary>
	/// Two entries, indexed the same way as m_RarityFilter, m_RarityImage and m_RarityOffImage.
	/// </summary>
	[SerializeField] private SimpleButtonCtrl[] m_RarityButton = new SimpleButtonCtrl[2];
	[SerializeField] private ButtonCtrl m_ReturnButton;
	[SerializeField] private ButtonCtrl m_ResetButton;
	[SerializeField] private ButtonCtrl m_DecisionButton;
	#endregion

	#region Image
	[SerializeField] private Image[] m_SortImage;
	[SerializeField] private Image[] m_SortOffOffImage;
	[SerializeField] private Text[] m_SortTexts;
	/// <summary>
	/// Shown while a fixed element filter is in force. It may be left unassigned, because
	/// SetElementButton checks it for null.
	/// </summary>
	[SerializeField] private GameObject m_FixedElementFilterCover;
	[SerializeField] private Image[] m_RarityImage;
	[SerializeField] private Image[] m_RarityOffImage;
	/// <summary>
	/// Init wires one button here for each entry of m_TypeFilter. SetCharaTypeButton walks
	/// m_TypeText.Length, so m_TypeImage, m_TypeOffImage and this array need at least that many
	/// entries.
	/// </summary>
	[SerializeField] private SimpleButtonCtrl[] m_TypeFilterButton;
	[SerializeField] private Text[] m_TypeText;
	[SerializeField] private Image[] m_TypeImage;
	[SerializeField] private Image[] m_TypeOffImage;
	[SerializeField] private GameObject m_FixedTypeFilterCover;
	#endregion

	[SerializeField] private RectTransform m_FilterBlock;
	[SerializeField] private RectTransform m_SortBlock;

	private Animator m_Animator;

	/// <summary>
	/// Pending requests consumed by Update. OpenRq clears the close flag and CloseRq clears the
	/// open flag, so the latest request wins.
	/// </summary>
	private bool m_OpenRq = false;
	private bool m_CloseRq = false;

	public System.Action m_OnReturnButtonCallback = null;
	public System.Action m_OnDecisionButtonCallback = null;
	/// <summary>
	/// The working copy that the buttons edit. It is refilled from the list controller in Init and
	/// on every OpenRq, and copied back only in OnDecesionButtonCallback.
	/// </summary>
	public CharaSortVO m_SortVO_Temp = null;
	
	private SortableCharaListCtrl m_SortAbleCharaListCtrl;
	
	
	
	#region 更新

	protected override void Awake()
	{
		base.Awake();

		m_Animator = GetComponent<Animator>();

		m_ResetButton.SetOnPointerClickCallback(OnResetButtonCallback, text_mast_Proxy.Get_string("RESET_BUTTON_CAPTION"));
		m_DecisionButton.SetOnPointerClickCallback(OnDecesionButtonCallback, text_mast_Proxy.Get_string("DECIDE_BUTTON_CAPTION"));
		m_ReturnButton.SetOnPointerClickCallback(OnReturnButtonCallback, text_mast_Proxy.Get_string("TEXT_OK"));
		
		m_TitleTexts[0].text = text_mast_Proxy.Get_string("CHARACTER_SORT_KIND_TITLE");
		m_TitleTexts[1].text = text_mast_Proxy.Get_string("CHARACTER_SORT_FILTER_TITLE");

		for(int n = 0; n < 9; n++)
		{
			// C# for loops share one loop variable across iterations, so each lambda captures this
			// per-iteration copy. Without it, every button would see the final value, 9.
			int data = n;
			m_SortButton[n].SetOnPointerClickCallback( () => {this.OnSortButtonCallback(data);});
			m_SortTexts[n].text = text_mast_Proxy.Get_string("CHARACTER_SORT_TITLE_" + n.ToString());
		}

		for(int n = 0; n < 5; n++)
		{
			int data = n;
			m_ElementButton[n].SetOnPointerClickCallback( () => {this.OnElementButtonCallback(data);});
			m_ElementButtonOff[n].SetOnPointerClickCallback( () => {this.OnElementButtonCallback(data);});
		}
		
		for(int n = 0; n < 2; n++)
		{
			int data = n;
			m_RarityButton[n].SetOnPointerClickCallback( () => {this.OnRarityButtonCallback(data);});
		}

		// Created here so that Init and OpenRq have an instance to Copy into; Awake therefore has
		// to run before Init.
		m_SortVO_Temp = new CharaSortVO();
	}
	//=============================================================
	public void Init( System.Action a_OnReturnButtonCallback, System.Action a_OnDecesionButtonCallback
	                 , SortableCharaListCtrl a_PartyCharaListCtrl )
	{
		m_OnReturnButtonCallback  = a_OnReturnButtonCallback;
		m_OnDecisionButtonCallback  = a_OnDecesionButtonCallback;
		m_SortAbleCharaListCtrl  = a_PartyCharaListCtrl;
		// Fills the dialog's own CharaSortVO from the list controller's settings; the decision
		// button copies in the other direction.
		m_SortVO_Temp.Copy( m_SortAbleCharaListCtrl.GetCharaSortVO() );

		// Type buttons are wired here rather than in Awake because their count comes from the sort
		// settings.
		for( int n = 0; n < m_SortVO_Temp.m_TypeFilter.Count; n ++ )
		{
			int data = n;
			m_TypeFilterButton[n].SetOnPointerClickCallback( () => {this.OnTypeButtonCallback(data);});
		}
	}
	//=============================================================
	void Update()
	{
		if( true == m_OpenRq )
		{
			// An open request raised during a close transition stays set until the Animator
			// settles in CloseLoop.
			if( true == IsClose() )
			{
				Open();
				m_OpenRq = false;
			}
		}
		
		if( true == m_CloseRq )
		{
			// Likewise, the Close trigger waits until the Animator is resting in OpenLoop.
			if( true == IsOpen() )
			{
				Close();
				m_CloseRq = false;
			}
		}
	}
	//=============================================================
	public void OpenRq(  )
	{
		// The object is activated first so that Update can run and service the request.
		this.gameObject.SetActive( true );
		
		m_OpenRq = true;
		m_CloseRq = false;
		
		// Re-reading the settings on every open discards edits left over from a session that ended
		// with Return, then redraws both the sort and filter groups.
		m_SortVO_Temp.Copy( m_SortAbleCharaListCtrl.GetCharaSortVO() );
		SortRaidio();
		FilterDisp();

		// Pushes onto the Android back-key stack; CloseRq pops it, so each OpenRq should be
		// matched by one CloseRq.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( this.m_OnReturnButtonCallback );
	}
	//=============================================================
	public bool IsOpen()
	{
		// Returns false during any transition on layer 0, and true only while the state named
		// OpenLoop is playing.
		if( true == m_Animator.IsInTransition(0) )
		{
			return false;
		}
		
		if( true == m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") )
		{
			return true;	
		}
		
		return false;
	}
	//=============================================================
	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}
	//=============================================================
	public void CloseRq( )
	{
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();

		m_OpenRq = false;
		m_CloseRq = true;
	}
	//=============================================================
	public bool IsClose()
	{
		if( true == m_Animator.IsInTransition(0) )
		{
			return false;
		}
		
		if( true == m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") )
		{
			return true;	
		}
		
		return false;
	}
	//=============================================================
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}
	//=============================================================
	#endregion	
	
	#region コールバック
	public void OnReturnButtonCallback()
	{
		// This only forwards to the caller. The dialog closes only through CloseRq.
		if( null != m_OnReturnButtonCallback )
		{
			m_OnReturnButtonCallback();
		}
	}
	//=============================================================
	public void OnResetButtonCallback()
	{
		CharaSortVO charaSortVO_Init = new CharaSortVO();

		#region 固定ソートフィルター
		// A reset returns everything to CharaSortVO defaults except the fixed sort filter, so a
		// filter imposed by the caller survives it.
		charaSortVO_Init.m_FixedSortFilter = m_SortVO_Temp.m_FixedSortFilter;
		#endregion
		
		m_SortVO_Temp.Copy(charaSortVO_Init);
		
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		
		SortRaidio();
		FilterDisp();
	}
	//=============================================================
	public void OnDecesionButtonCallback()
	{
		// The working copy is written back whether or not a decision callback exists. Sorting,
		// however, happens only when one was supplied.
		m_SortAbleCharaListCtrl.GetCharaSortVO().Copy(m_SortVO_Temp);

		if( null != m_OnDecisionButtonCallback )
		{
			// The list is sorted before the callback so that the callback already sees the new
			// order.
			m_SortAbleCharaListCtrl.Sort();
			m_OnDecisionButtonCallback();
		}
	}
	//=============================================================
	public void OnSortButtonCallback( int a_SortKind )
	{
		// There is no range check here; SortRaidio indexes the nine-entry arrays with this value,
		// so it must be 0 to 8.
		m_SortVO_Temp.m_SortKind = a_SortKind;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

		SortRaidio();
	}
	//=============================================================
	public void SortRaidio()
	{
		// Works as a radio group: every option is shown as off, then the selected one is switched
		// on. For example, m_SortKind 3 enables m_SortImage[3] and hides m_SortOffOffImage[3].
		int n_Select = m_SortVO_Temp.m_SortKind;
		for( int n = 0; n < 9; n ++ )
		{
			m_SortImage[n].enabled = false;
			m_SortOffOffImage[n].enabled = true;
		}

		m_SortImage[n_Select].enabled = true;
		m_SortOffOffImage[n_Select].enabled = false;
	}
	//=============================================================
	public void OnElementButtonCallback( int a_ElementFilterKind )
	{
		// The flag flips even while a fixed element filter is active. SetElementButton then
		// ignores it and disables the buttons.
		bool flag = m_SortVO_Temp.m_ElementFilter[a_ElementFilterKind];
		m_SortVO_Temp.m_ElementFilter[a_ElementFilterKind] = ! flag;
		
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		
		FilterDisp();
	}
	//=============================================================
	public void OnRarityButtonCallback( int a_RarityFilterKind )
	{
		bool rarirtyFlag = m_SortVO_Temp.m_RarityFilter[a_RarityFilterKind];
		m_SortVO_Temp.m_RarityFilter[a_RarityFilterKind] = !rarirtyFlag;
		
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		
		FilterDisp();
	}
	//=============================================================
	public void OnTypeButtonCallback( int a_TypeFilterKind )
	{
		bool flag = m_SortVO_Temp.m_TypeFilter[a_TypeFilterKind];
		m_SortVO_Temp.m_TypeFilter[a_TypeFilterKind] = !flag;
		
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		
		FilterDisp();
	}
	//=============================================================
	#endregion	
	
	#region 表示
	public void FilterDisp()
	{
		//属性フィルター
		SetElementButton();

		//キャラフィルター
		SetCharaTypeButton();

		//レアリティ
		for(int n = 0; n < 2; n++){
			// Rarity has no fixed override; each flag drives its own on and off images directly.
			bool rarityFlag = m_SortVO_Temp.m_RarityFilter[n];
			m_RarityImage[n].enabled = rarityFlag;
			m_RarityOffImage[n].enabled = !rarityFlag;
		}
	}

	void SetElementButton()
	{
		// While the fixed element filter is set, the display ignores m_ElementFilter and marks
		// only the fixed element as on. For example, a fixed element casting to 2 shows only index
		// 2 as selected.
		bool isDisableFilter = m_SortVO_Temp.m_FixedSortFilter.isElementFirter;

		if( null != m_FixedElementFilterCover )
		{
			m_FixedElementFilterCover.SetActive( isDisableFilter );
		}
		for(int n = 0; n < 5; n ++ )
		{
			bool isFilterOn = m_SortVO_Temp.m_ElementFilter[n];
			if( true == isDisableFilter )
			{
				isFilterOn = (n == (int)m_SortVO_Temp.m_FixedSortFilter.element);
			}
			// On and off states are shown by swapping two separate button objects rather than
			// changing one button's image.
			m_ElementButton[n].gameObject.SetActive(isFilterOn);
			m_ElementButtonOff[n].gameObject.SetActive(!isFilterOn);
			// Disabling both components stops clicks from toggling a filter that is forced.
			m_ElementButton[n].enabled = !isDisableFilter;
			m_ElementButtonOff[n].enabled = !isDisableFilter;
		}
	}
	//=============================================================
	void SetCharaTypeButton()
	{
		// The same override rule as for elements, but types are matched by comparing strings with
		// m_FixedSortFilter.type.
		bool isDisableFilter = m_SortVO_Temp.m_FixedSortFilter.isTypeFilter;
		
		if( null != m_FixedTypeFilterCover )
		{
			m_FixedTypeFilterCover.SetActive( isDisableFilter );
		}

		for( int n = 0; n < m_TypeText.Length; n ++ )
		{
			// Slots beyond the number of available types are blanked, have both images hidden and
			// have their button disabled.
			if( n < m_SortVO_Temp.m_CharaFilterType.Count )
			{
				bool isFilterOn = m_SortVO_Temp.m_TypeFilter[n];
				if( true == isDisableFilter )
				{
					isFilterOn = (m_SortVO_Temp.m_CharaFilterType[n] == m_SortVO_Temp.m_FixedSortFilter.type);
				}

				m_TypeText[n].text = m_SortVO_Temp.m_CharaFilterType[n];
				m_TypeImage[n].enabled = isFilterOn;
				m_TypeOffImage[n].enabled = !isFilterOn;
				m_TypeFilterButton[n].enabled = !isDisableFilter;
			}
			else
			{
				m_TypeText[n].text = string.Empty;
				m_TypeImage[n].enabled = false;
				m_TypeOffImage[n].enabled = false;
				m_TypeFilterButton[n].enabled = false;
			}
		}
	}
	#endregion



}
