/*
 * Runs a filter dialog for received or sold items. Eight checkboxes toggle bits in a working flag
 * set. The decision button copies that set into a separate saved set for the current use type,
 * which ReceiveCheckBoxFlag and SellCheckBoxFlag expose. OpenRq reparents the shared layout blocks
 * under the receive or sell roots and restores the checkboxes from the saved set, so changes left
 * undecided are dropped on reopen. Opening and closing are requests that Update carries out once
 * the Animator rests in the opposite loop state. IsFilter applies a saved set to one accessory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresentBoxFilteringDialogCtrl : BaseDialogCtrl
{
	public enum UseType {
		Receive,
		Sell,
	}

	/// <summary>
	/// One bit per checkbox lets a whole selection fit in one value. The PowerUp checkbox drives
	/// IS_MATERIAL and the NonPowerUp checkbox drives NON_MATERIAL.
	/// </summary>
	[System.FlagsAttribute]
	public enum CHECKBOX_FLAG {
		NONE            = 0,
		RARITY_NONE     = 1 << 0,
		RARITY_N        = 1 << 1,
		RARITY_R        = 1 << 2,
		RARITY_SR       = 1 << 3,
		RARITY_UR       = 1 << 4,
		HAS_RECEIVE_LIMIT = 1 << 5,
		IS_MATERIAL     = 1 << 6,
		NON_MATERIAL    = 1 << 7,
	}

	/// <summary>
	/// Chosen in OpenRq, this selects which saved set is loaded and written and which defaults
	/// Reset applies. Before any OpenRq it holds Receive, the enum's zero value.
	/// </summary>
	private UseType m_UseType;

	// 選択中のチェックボックスフラグ
	private CHECKBOX_FLAG m_SelectedCheckBoxFlag;

	// 前回保存したチェックボックスフラグ
	private CHECKBOX_FLAG m_SavedCheckBoxFlag_Receive;
	private CHECKBOX_FLAG m_SavedCheckBoxFlag_Sell;

	/// <summary>
	/// These report the last decided selection, not the checkboxes as currently toggled.
	/// </summary>
	public CHECKBOX_FLAG ReceiveCheckBoxFlag{ get{ return m_SavedCheckBoxFlag_Receive; } } 
	public CHECKBOX_FLAG SellCheckBoxFlag{ get{ return m_SavedCheckBoxFlag_Sell; } } 

	[SerializeField]
	private ButtonCtrl		m_DecisionButton		= null;
	[SerializeField]
	private ButtonCtrl		m_CloseButton			= null;
	[SerializeField]
	private ButtonCtrl		m_ResetButton			= null;

	[SerializeField]
	private CheckBoxCtrl	m_RarityNoneCheckBox	= null;
	[SerializeField]
	private CheckBoxCtrl	m_RarityNCheckBox		= null;
	[SerializeField]
	private CheckBoxCtrl	m_RarityRCheckBox		= null;
	[SerializeField]
	private CheckBoxCtrl	m_RaritySRCheckBox		= null;
	[SerializeField]
	private CheckBoxCtrl	m_RarityURCheckBox		= null;
	[SerializeField]
	private CheckBoxCtrl	m_ReceiveLimitCheckBox	= null;
	[SerializeField]
	private CheckBoxCtrl	m_PowerUpCheckBox			= null;
	[SerializeField]
	private CheckBoxCtrl	m_NonPowerUpCheckBox		= null;

	[SerializeField]
	private GameObject		m_RarityNoneObjectRoot	= null;

	[SerializeField]
	private GameObject		m_ReceiveRarityLayoutRoot	= null;
	[SerializeField]
	private GameObject		m_ReceiveLimitLayoutRoot	= null;
	[SerializeField]
	private GameObject		m_ReceivePowerUpLayoutRoot	= null;
	[SerializeField]
	private GameObject		m_SellRarityLayoutRoot	= null;
	[SerializeField]
	private GameObject		m_SellLimitLayoutRoot	= null;
	[SerializeField]
	private GameObject		m_SellPowerUpLayoutRoot	= null;

	[SerializeField]
	private GameObject		m_RarityLayoutObject	= null;
	[SerializeField]
	private GameObject		m_LimitLayoutObject		= null;
	[SerializeField]
	private GameObject		m_PowerUpLayoutObject		= null;

	[SerializeField]
	private Text			m_RarityNoneText		= null;
	[SerializeField]
	private Text			m_ReceiveLimitText			= null;
	[SerializeField]
	private Text			m_PowerUpText				= null;
	[SerializeField]
	private Text			m_NonPowerUpText				= null;
	[SerializeField]
	private Text			m_CloseText				= null;
	[SerializeField]
	private Text			m_ResetText				= null;
	[SerializeField]
	private Text			m_DecisionText			= null;

	[SerializeField]
	private Text			m_TitleText = null;
	[SerializeField]
	private Text			m_SellLimitText			= null;

	private Animator m_Animator = null;

	/// <summary>
	/// These are pending requests that Update consumes. Setting one clears the other, so only the
	/// latest request acts.
	/// </summary>
	private bool m_OpenRq = false;
	private bool m_CloseRq = false;
	/// <summary>
	/// Both are supplied by the caller and invoked by the close and decision button handlers.
	/// </summary>
	public System.Action m_OnCloseButtonCallback = null;
	public System.Action m_OnDecisionButtonCallback = null;

	private string m_ReceiveTitleText = string.Empty;
	private string m_SellTitleText = string.Empty;

	/// <summary>
	/// True only when every bit of compareFlag is set in sourceFlag. With NONE as compareFlag it is
	/// always true.
	/// </summary>
	public static bool IsHasFlag(CHECKBOX_FLAG sourceFlag, CHECKBOX_FLAG compareFlag) {
		return (sourceFlag & compareFlag) == compareFlag;
	}

	/// <summary>
	/// Returns true when the accessory passes the given selection. Rarity bits are not read here;
	/// only the limit bit and the two material bits matter. An accessory counts as material when
	/// its master sub type is "exp".
	/// </summary>
	public static bool IsFilter( CHECKBOX_FLAG sourceFlag, AccessoryData accessoryData ) {
		string accessoryID = accessoryData.AccessoryVo.accessory_id;
		accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id( accessoryID );
		// チェックボックスフラグ設定による除外
		if( IsHasFlag( sourceFlag, CHECKBOX_FLAG.HAS_RECEIVE_LIMIT ) && ! accessoryData.AccessoryVo.has_expire_time ) {
			return false; // フィルターに引っかからない
		}
		// The material bits give four outcomes. Both set passes every item. IS_MATERIAL alone
		// passes only "exp" items. NON_MATERIAL alone passes only the rest. Neither set excludes
		// everything.
		if( IsHasFlag( sourceFlag, CHECKBOX_FLAG.IS_MATERIAL ) ) {
			if( accessoryVO.accessory_sub_type != "exp" && ! IsHasFlag( sourceFlag, CHECKBOX_FLAG.NON_MATERIAL ) ) {
				return false; // フィルターに引っかからない
			}
		} else {
			if( IsHasFlag( sourceFlag, CHECKBOX_FLAG.NON_MATERIAL ) ) {
				if( accessoryVO.accessory_sub_type == "exp" && ! IsHasFlag( sourceFlag, CHECKBOX_FLAG.IS_MATERIAL ) ) {
					return false; // フィルターに引っかからない
				}
			} else {
				return false; // フィルターに引っかからない
			}
		}
		return true;
	}

	private void AddFlag( CHECKBOX_FLAG flag ) {
		m_SelectedCheckBoxFlag |= flag;
	}

	private void RemoveFlag( CHECKBOX_FLAG flag ) {
		m_SelectedCheckBoxFlag &= ~flag;
	}

	/// <summary>
	/// Flips one bit, keeping the working set in step with the checkbox its click handler has just
	/// toggled.
	/// </summary>
	private void SetFlag( CHECKBOX_FLAG flag ) {
		if( ! IsHasFlag( m_SelectedCheckBoxFlag, flag ) ) {
			// OFF -> ON
			AddFlag( flag );
		} else {
			// ON -> OFF
			RemoveFlag( flag );
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_Animator = GetComponent<Animator>();

		// Every click callback is wired here, and OnDestroy unregisters each one.
		m_DecisionButton	.SetOnPointerClickCallback(OnDecisionButtonCallback);
		m_CloseButton		.SetOnPointerClickCallback(OnCloseButtonCallback);
		m_ResetButton		.SetOnPointerClickCallback(OnResetButtonCallback);

		m_RarityNoneCheckBox.SetButtonClickCallback (OnClickRarityNoneCallback);
		m_RarityNCheckBox	.SetButtonClickCallback (OnClickRarityNCallback);
		m_RarityRCheckBox	.SetButtonClickCallback (OnClickRarityRCallback);
		m_RaritySRCheckBox	.SetButtonClickCallback (OnClickRaritySRCallback);
		m_RarityURCheckBox	.SetButtonClickCallback (OnClickRarityURCallback);
		m_ReceiveLimitCheckBox		.SetButtonClickCallback (OnClickReceiveLimitCallback);
		m_PowerUpCheckBox	.SetButtonClickCallback (OnClickPowerUpCallback);
		m_NonPowerUpCheckBox	.SetButtonClickCallback (OnClickNonPowerUpCallback);

		// These are the defaults before any decision. Receive includes every rarity and both
		// material bits. Sell leaves out SR and UR. Neither includes the limit bit.
		m_SavedCheckBoxFlag_Receive = CHECKBOX_FLAG.NONE;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.RARITY_NONE;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.RARITY_N;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.RARITY_R;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.RARITY_SR;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.RARITY_UR;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.IS_MATERIAL;
		m_SavedCheckBoxFlag_Receive |= CHECKBOX_FLAG.NON_MATERIAL;

		m_SavedCheckBoxFlag_Sell = CHECKBOX_FLAG.NONE;
		m_SavedCheckBoxFlag_Sell |= CHECKBOX_FLAG.RARITY_NONE;
		m_SavedCheckBoxFlag_Sell |= CHECKBOX_FLAG.RARITY_N;
		m_SavedCheckBoxFlag_Sell |= CHECKBOX_FLAG.RARITY_R;
		m_SavedCheckBoxFlag_Sell |= CHECKBOX_FLAG.IS_MATERIAL;
		m_SavedCheckBoxFlag_Sell |= CHECKBOX_FLAG.NON_MATERIAL;

		// m_UseType is still Receive here, so the checkboxes start in the receive reset state.
		// OpenRq later overwrites them from the saved set.
		ResetFilteringToggleState();

		InitText();
	}

	void OnDestroy()
	{
		m_DecisionButton.SetOnPointerClickCallback(null,null);
		m_CloseButton	.SetOnPointerClickCallback(null,null);
		m_ResetButton	.SetOnPointerClickCallback(null,null);
		
		m_RarityNoneCheckBox	.SetButtonClickCallback (null);
		m_RarityNCheckBox	.SetButtonClickCallback (null);
		m_RarityRCheckBox	.SetButtonClickCallback (null);
		m_RaritySRCheckBox	.SetButtonClickCallback (null);
		m_RarityURCheckBox	.SetButtonClickCallback (null);
		m_ReceiveLimitCheckBox	.SetButtonClickCallback (null);
		m_PowerUpCheckBox	.SetButtonClickCallback (null);
		m_NonPowerUpCheckBox	.SetButtonClickCallback (null);
	}

	private void InitText() {
		m_RarityNoneText .text = text_mast_Proxy.Get_string( "PRESENTBOX_RARITY_NONE_TEXT" );
		m_ReceiveLimitText	 .text = text_mast_Proxy.Get_string( "PRESENTBOX_RECEIVE_LIMIT_TEXT" );
		m_PowerUpText .text = text_mast_Proxy.Get_string( "PRESENTBOX_POWERUP_TEXT" );
		m_NonPowerUpText .text = text_mast_Proxy.Get_string( "PRESENTBOX_NON_POWERUP_TEXT" );
		m_CloseText	.text = text_mast_Proxy.Get_string( "TEXT_CLOSE" );
		m_ResetText	.text = text_mast_Proxy.Get_string( "RESET_BUTTON_CAPTION" );
		m_DecisionText.text = text_mast_Proxy.Get_string( "DECIDE_BUTTON_CAPTION" );
		m_SellLimitText	 .text = text_mast_Proxy.Get_string( "PRESENTBOX_SELL_LIMIT_TEXT" );

		// Titles are cached here and assigned in OpenRq, since the title depends on the use type.
		m_ReceiveTitleText = text_mast_Proxy.Get_string( "PRESENTBOX_RECEIVE_TITLE_TEXT" );
		m_SellTitleText = text_mast_Proxy.Get_string( "PRESENTBOX_SELL_TITLE_TEXT" );
	}

	private void Update()
	{
		// An open request waits until the Animator rests in CloseLoop, and a close request waits
		// for OpenLoop, so neither trigger fires during a transition.
		if(m_OpenRq)
		{
			if(IsClose())
			{
				Open();
				m_OpenRq = false;
			}
		}
		if(m_CloseRq)
		{
			if(IsOpen())
			{
				Close();
				m_CloseRq = false;
			}
		}
	}

	public void OpenRq( UseType type ) {
		// Activates the object so Update runs and can act on the request.
		this.gameObject.SetActive(true);
		m_UseType = type;
		if( type == UseType.Receive ) {
			m_TitleText.text = m_ReceiveTitleText;
			m_RarityNoneObjectRoot.SetActive(true);
			// The rarity, limit and material blocks are shared between modes and moved under the
			// current mode's roots. Local position and scale are reset so each block sits at its
			// root's origin at unit scale.
			m_RarityLayoutObject.transform.SetParent( m_ReceiveRarityLayoutRoot.transform );
			m_RarityLayoutObject.transform.localPosition = Vector3.zero;
			m_RarityLayoutObject.transform.localScale = Vector3.one;
			m_LimitLayoutObject.transform.SetParent( m_ReceiveLimitLayoutRoot.transform );
			m_LimitLayoutObject.transform.localPosition = Vector3.zero;
			m_LimitLayoutObject.transform.localScale = Vector3.one;
			m_PowerUpLayoutObject.transform.SetParent( m_ReceivePowerUpLayoutRoot.transform );
			m_PowerUpLayoutObject.transform.localPosition = Vector3.zero;
			m_PowerUpLayoutObject.transform.localScale = Vector3.one;
			// The rarity-none row and the sell limit text are each shown in only one mode.
			m_SellLimitText.SetActive( false );
		} else if( type == UseType.Sell ) {
			m_TitleText.text = m_SellTitleText;
			m_RarityNoneObjectRoot.SetActive(false);
			m_RarityLayoutObject.transform.SetParent( m_SellRarityLayoutRoot.transform );
			m_RarityLayoutObject.transform.localPosition = Vector3.zero;
			m_RarityLayoutObject.transform.localScale = Vector3.one;
			m_LimitLayoutObject.transform.SetParent( m_SellLimitLayoutRoot.transform );
			m_LimitLayoutObject.transform.localPosition = Vector3.zero;
			m_LimitLayoutObject.transform.localScale = Vector3.one;
			m_PowerUpLayoutObject.transform.SetParent( m_SellPowerUpLayoutRoot.transform );
			m_PowerUpLayoutObject.transform.localPosition = Vector3.zero;
			m_PowerUpLayoutObject.transform.localScale = Vector3.one;
			m_SellLimitText.SetActive( true );
		}
		// Restores the checkboxes from this mode's saved set, discarding undecided toggles from
		// the previous opening.
		InitFilteringToggleStateByCheckList();
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		// Only layer 0 is checked. During a transition the dialog counts as neither open nor
		// closed.
		if( m_Animator.IsInTransition(0) )
			return false;

		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") )
			return true;

		return false;
	}

	public void Open()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(5);
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// Mirrors IsOpen but waits for the CloseLoop state instead.
	/// </summary>
	public bool IsClose()
	{
		if( m_Animator.IsInTransition(0) )
			return false;

		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") )
			return true;

		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// Only notifies the caller; this handler does not itself request closing.
	/// </summary>
	public void OnCloseButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(6);
		m_OnCloseButtonCallback();
	}

	public void SetOnCloseButtonCallback (System.Action a_OnCloseButtonCallback) {
		m_OnCloseButtonCallback = a_OnCloseButtonCallback;
	}

	public void OnDecisionButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		// Saving comes before the callback, so ReceiveCheckBoxFlag or SellCheckBoxFlag already
		// holds the new selection when the caller reads it.
		SaveCheckBoxState();

		m_OnDecisionButtonCallback();
	}

	/// <summary>
	/// Reads the checkboxes live in the order none, N, R, SR, UR. These states can differ from the
	/// saved set until a decision is made.
	/// </summary>
	public List<bool> GetRarityToggleStateList() {
		return new List<bool> {
			m_RarityNoneCheckBox.IsOn(),
			m_RarityNCheckBox.IsOn(),
			m_RarityRCheckBox.IsOn(),
			m_RaritySRCheckBox.IsOn(),
			m_RarityURCheckBox.IsOn()
		};
	}

	public bool GetReceiveLimitState()
	{
		return m_ReceiveLimitCheckBox.IsOn();
	}

	public bool GetPowerUpState()
	{
		return m_PowerUpCheckBox.IsOn();
	}

	public bool GetNonPowerUpState()
	{
		return m_NonPowerUpCheckBox.IsOn();
	}

	public void SetOnDecisionButtonCallback (System.Action a_OnDecisionButtonCallback) {
		m_OnDecisionButtonCallback = a_OnDecisionButtonCallback;
	}

	/// <summary>
	/// Reset changes only the working set and the checkboxes. Nothing is saved until the decision
	/// button is pressed.
	/// </summary>
	public void OnResetButtonCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		ResetFilteringToggleState ();
	}

	/// <summary>
	/// Each click handler toggles the checkbox and its bit together. The bit, not the checkbox, is
	/// what gets saved, so the two must change in step.
	/// </summary>
	public void OnClickRarityNoneCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_RarityNoneCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.RARITY_NONE );
	}

	public void OnClickRarityNCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_RarityNCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.RARITY_N );
	}

	public void OnClickRarityRCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_RarityRCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.RARITY_R );
	}

	public void OnClickRaritySRCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_RaritySRCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.RARITY_SR );
	}

	public void OnClickRarityURCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_RarityURCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.RARITY_UR );
	}

	public void OnClickReceiveLimitCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_ReceiveLimitCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.HAS_RECEIVE_LIMIT );
	}

	public void OnClickPowerUpCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_PowerUpCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.IS_MATERIAL );
	}

	public void OnClickNonPowerUpCallback() {
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		m_NonPowerUpCheckBox.ToggleOnOff();

		SetFlag( CHECKBOX_FLAG.NON_MATERIAL );
	}

	/// <summary>
	/// Rebuilds the working set from NONE to the mode's defaults. In Sell mode, SR and UR are
	/// unchecked and left out, which gives RARITY_NONE, N, R and both material bits, the same as
	/// the Sell startup default. The limit checkbox always ends up off.
	/// </summary>
	private void ResetFilteringToggleState () {
		// チェックボックスフラグ全OFF初期化
		m_SelectedCheckBoxFlag = CHECKBOX_FLAG.NONE;

		// 全ゴミ以外ON
		m_RarityNoneCheckBox.SetOn (true);
		m_RarityNCheckBox.SetOn (true);
		m_RarityRCheckBox.SetOn (true);
		AddFlag( CHECKBOX_FLAG.RARITY_NONE );
		AddFlag( CHECKBOX_FLAG.RARITY_N );
		AddFlag( CHECKBOX_FLAG.RARITY_R );
		if( m_UseType == UseType.Receive ) {
			// 受け取る
			m_RaritySRCheckBox.SetOn (true);
			m_RarityURCheckBox.SetOn (true);
			AddFlag( CHECKBOX_FLAG.RARITY_SR );
			AddFlag( CHECKBOX_FLAG.RARITY_UR );
		} else {
			// 売却
			m_RaritySRCheckBox.SetOn (false);
			m_RarityURCheckBox.SetOn (false);
		}
		m_ReceiveLimitCheckBox.SetOn (false);
		m_PowerUpCheckBox.SetOn (true);
		m_NonPowerUpCheckBox.SetOn (true);
		AddFlag( CHECKBOX_FLAG.IS_MATERIAL );
		AddFlag( CHECKBOX_FLAG.NON_MATERIAL );
	}

	/// <summary>
	/// Writes the working set into the current mode's saved set only, leaving the other mode's
	/// saved set untouched.
	/// </summary>
	private void SaveCheckBoxState() {
		if( m_UseType == UseType.Receive ) {
			m_SavedCheckBoxFlag_Receive = m_SelectedCheckBoxFlag;
		} else {
			m_SavedCheckBoxFlag_Sell = m_SelectedCheckBoxFlag;
		}
	}

	/// <summary>
	/// Copies the saved set into the working set, then mirrors each bit onto its checkbox so the
	/// display and the flags agree.
	/// </summary>
	private void InitFilteringToggleStateByCheckList()
	{
		if( m_UseType == UseType.Receive ) {
			m_SelectedCheckBoxFlag = m_SavedCheckBoxFlag_Receive;
		} else {
			m_SelectedCheckBoxFlag = m_SavedCheckBoxFlag_Sell;
		}

		m_RarityNoneCheckBox	.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.RARITY_NONE ));
		m_RarityNCheckBox		.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.RARITY_N ));
		m_RarityRCheckBox		.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.RARITY_R ));
		m_RaritySRCheckBox		.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.RARITY_SR ));
		m_RarityURCheckBox		.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.RARITY_UR ));
		m_ReceiveLimitCheckBox			.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.HAS_RECEIVE_LIMIT ));
		m_PowerUpCheckBox			.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.IS_MATERIAL ));
		m_NonPowerUpCheckBox		.SetOn (IsHasFlag( m_SelectedCheckBoxFlag, CHECKBOX_FLAG.NON_MATERIAL ));
	}

}
