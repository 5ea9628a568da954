/*
 * Runs a sort-and-filter dialog for an accessory list. OpenRq takes the caller's
 * AccessoryEnvironmentVO and copies it into a private working copy. Each check box click edits
 * only that copy, for the current tab index, and then redraws the boxes from it. The decision
 * button copies the working copy back to the caller and invokes the decision callback. The close
 * button only invokes the close callback, so unconfirmed edits are dropped when the next OpenRq
 * copies again. Open and close are queued requests that Update applies once the Animator rests in
 * the opposite loop state.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Calls BaseDialogCtrl.Awake first. Expects an Animator on the same GameObject, with states named
/// OpenLoop and CloseLoop on layer 0 and triggers named Open and Close.
/// </summary>
public class AccessorySortDialogCtrl : BaseDialogCtrl
{
	// ウィンドウの高さ
	private const int DIALOG_H_L = 750;
	private const int DIALOG_H_M = 660;
	private const int DIALOG_H_S = 570;

    [SerializeField]
    private ButtonCtrl m_DecisionButton;

    [SerializeField]
    private ButtonCtrl m_CloseButton;

    [SerializeField]
    private ButtonCtrl m_ResetButton;

    /// <summary>
    /// SetupFilterButtons moves this to one of the two ITEMS_OFFSET positions, depending on the
    /// list mode of the working copy.
    /// </summary>
    [SerializeField]
    private RectTransform m_ItemRoot;

    /// <summary>
    /// SetupFilterButtons hides these five filter windows and the two check box GameObjects after
    /// them, then shows only those that the tab mode and list mode call for.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject m_WindowEquipElementFilter;

    [SerializeField]
    private UnityEngine.GameObject m_WindowSkillRarityFilter;

    [SerializeField]
    private UnityEngine.GameObject m_WindowEquipKagoAndRarityFilter;

    [SerializeField]
    private UnityEngine.GameObject m_WindowSkillTypeFilter;

    [SerializeField]
    private UnityEngine.GameObject m_WindowOtherFilter;   

    [SerializeField]
    private UnityEngine.GameObject m_OtherExpCheckBox;   

    [SerializeField]
    private UnityEngine.GameObject m_OtherLimitOverCheckBox;   

    /// <summary>
    /// After UpdateSortButtons handles a known list mode and tab mode, only one of these two roots
    /// is active. In any other case both keep whatever state they had before.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject m_SkillSortRoot;

    [SerializeField]
    private UnityEngine.GameObject m_EquipSortRoot;
    
    /// <summary>
    /// The skill and equipment sort boxes form one radio group, keyed by the single sort kind
    /// stored for the current tab. The level, limit break, get order and rarity pairs share
    /// handlers and light up together.
    /// </summary>
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillLevelCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillCoolTimeCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillPowCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillLimitBreakCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillGetOrderCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillRarityCheckBox;
        
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipLevelCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipHpCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipPowerCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipDefenseCheckBox;
	
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipTotalPowerCheckBox;
	
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipLimitBreakCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipGetOrderCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipRarityCheckBox;
        
    /// <summary>
    /// Each filter box maps to one bool in the current tab's filter list of the working copy, and a
    /// click flips that bool.
    /// </summary>
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_JinCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_GiCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_ReiCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_ChiCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_ShinCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_NonGotokuCheckBox;

    /// <summary>
    /// The skill and equipment rarity boxes share handlers and filter entries, so both sets always
    /// show the same on or off state.
    /// </summary>
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillNCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillRCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillSRCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SkillURCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipKagoCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipNonKagoCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipNCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipRCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipSRCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_EquipURCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_AttackSkillCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_SupportSkillCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_LvOnlyCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_NotLimitOverCheckBox;
		
    [SerializeField]
    private AccessorySortCheckBoxCtrl m_ExpMaterialCheckBox;

    [SerializeField]
    private AccessorySortCheckBoxCtrl m_LimitOverMaterialCheckBox;
					
    /// <summary>
    /// InitText fills these captions once, from text_mast_Proxy keys.
    /// </summary>
    [SerializeField]
    private Text m_SortKintText;

    [SerializeField]
    private Text m_Filter1Text;

    [SerializeField]
    private Text m_Filter2Text;

    [SerializeField]
    private Text m_BackButtonText;

    [SerializeField]
    private Text m_ResetButtonText;

    [SerializeField]
    private Text m_DecideButtonText;

	/// <summary>
	/// In the material list modes, m_ItemRoot sits at zero. In every other list mode it moves 46
	/// units down on y.
	/// </summary>
	private static readonly Vector2 ITEMS_OFFSET_ON_NON_MATERIAL_MODE = new Vector2( 0f, -46f );
	private static readonly Vector2 ITEMS_OFFSET_ON_MATERIAL_MODE = Vector2.zero;

    /// <summary>
    /// Cached in Awake. IsOpen and IsClose read only layer 0 of it.
    /// </summary>
    private Animator m_Animator;
    /// <summary>
    /// Pending open and close requests. OpenRq and CloseRq each set their own flag and clear the
    /// other. Update clears a flag only after it has fired that flag's trigger.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;

    /// <summary>
    /// The button handlers invoke these directly, without a null check. The owner must assign them,
    /// directly or through the setters, before the buttons can be pressed.
    /// </summary>
    public System.Action m_OnCloseButtonCallback;
    public System.Action m_OnDecisionButtonCallback;

    /// <summary>
    /// The caller's settings object, held by reference. Only OnDecisionButtonCallback writes to it.
    /// </summary>
    private AccessoryEnvironmentVO m_AccessoryEnvironmentVO;
    /// <summary>
    /// The working copy is created once in Awake and refilled by Copy on every OpenRq. Every sort
    /// and filter handler reads and writes only this object, never the caller's.
    /// </summary>
    private AccessoryEnvironmentVO m_AccessoryEnvironmentVO_Temp;

    protected override void Awake()
    {
        base.Awake();

        m_Animator = GetComponent<Animator>();

        // The three dialog buttons use separate handlers. Only the decision handler writes
        // anything back to the caller's object.
        m_DecisionButton.SetOnPointerClickCallback(OnDecisionButtonCallback);
        m_CloseButton.SetOnPointerClickCallback(OnCloseButtonCallback);
        m_ResetButton.SetOnPointerClickCallback(OnResetButtonCallback);
        // Skill and equipment boxes for the same sort kind are wired to the same handler. Either
        // panel therefore updates the one sort kind stored for the tab.
        m_SkillLevelCheckBox.m_Button.SetOnPointerClickCallback(OnAccessoryLevelButtonCallback); 
        m_SkillCoolTimeCheckBox.m_Button.SetOnPointerClickCallback(OnCoolTimeButtonCallback); 
        m_SkillPowCheckBox.m_Button.SetOnPointerClickCallback(OnPowButtonCallback); 
        m_SkillLimitBreakCheckBox.m_Button.SetOnPointerClickCallback(OnLimitBreakButtonCallback); 
        m_SkillGetOrderCheckBox.m_Button.SetOnPointerClickCallback(OnGetOrderButtonCallback); 
        m_SkillRarityCheckBox.m_Button.SetOnPointerClickCallback(OnRarityButtonCallback); 
        m_EquipLevelCheckBox.m_Button.SetOnPointerClickCallback(OnAccessoryLevelButtonCallback); 
        m_EquipHpCheckBox.m_Button.SetOnPointerClickCallback(OnHPButtonCallback); 
        m_EquipPowerCheckBox.m_Button.SetOnPointerClickCallback(OnPowerButtonCallback); 
        m_EquipDefenseCheckBox.m_Button.SetOnPointerClickCallback(OnDefenseButtonCallback); 
        m_EquipTotalPowerCheckBox.m_Button.SetOnPointerClickCallback(OnTotalPowerButtonCallback); 
        m_EquipLimitBreakCheckBox.m_Button.SetOnPointerClickCallback(OnLimitBreakButtonCallback); 
        m_EquipGetOrderCheckBox.m_Button.SetOnPointerClickCallback(OnGetOrderButtonCallback); 
        m_EquipRarityCheckBox.m_Button.SetOnPointerClickCallback(OnRarityButtonCallback);
        
        // The element boxes map one-to-one to FILTER_KIND entries. The box named
        // m_NonGotokuCheckBox goes to the handler for FILTER_KIND_MU.
        m_JinCheckBox.m_Button.SetOnPointerClickCallback(OnJinButtonCallback); 
        m_GiCheckBox.m_Button.SetOnPointerClickCallback(OnGiButtonCallback); 
        m_ReiCheckBox.m_Button.SetOnPointerClickCallback(OnReiButtonCallback); 
        m_ChiCheckBox.m_Button.SetOnPointerClickCallback(OnChiButtonCallback); 
        m_ShinCheckBox.m_Button.SetOnPointerClickCallback(OnShinButtonCallback); 
        m_NonGotokuCheckBox.m_Button.SetOnPointerClickCallback(OnNonElementButtonCallback); 

        // The equipment rarity boxes and the skill rarity boxes below use the same four handlers.
        // Toggling a rarity in either panel flips one shared filter entry.
        m_EquipNCheckBox.m_Button.SetOnPointerClickCallback(OnNButtonCallback); 
        m_EquipRCheckBox.m_Button.SetOnPointerClickCallback(OnRButtonCallback); 
        m_EquipSRCheckBox.m_Button.SetOnPointerClickCallback(OnSRButtonCallback); 
        m_EquipURCheckBox.m_Button.SetOnPointerClickCallback(OnURButtonCallback); 
        m_EquipKagoCheckBox.m_Button.SetOnPointerClickCallback(OnKagoButtonCallback); 
        m_EquipNonKagoCheckBox.m_Button.SetOnPointerClickCallback(OnNonKagoButtonCallback); 

        m_SkillNCheckBox.m_Button.SetOnPointerClickCallback(OnNButtonCallback); 
        m_SkillRCheckBox.m_Button.SetOnPointerClickCallback(OnRButtonCallback); 
        m_SkillSRCheckBox.m_Button.SetOnPointerClickCallback(OnSRButtonCallback); 
        m_SkillURCheckBox.m_Button.SetOnPointerClickCallback(OnURButtonCallback); 

        m_AttackSkillCheckBox.m_Button.SetOnPointerClickCallback(OnAttackSkillButtonCallback);
        m_SupportSkillCheckBox.m_Button.SetOnPointerClickCallback(OnSupportSkillButtonCallback);

        // These four boxes toggle the entries that OnResetButtonCallback sets to false; every
        // other entry is reset to true.
        m_LvOnlyCheckBox.m_Button.SetOnPointerClickCallback(OnLvOnlyButtonCallback); 
        m_NotLimitOverCheckBox.m_Button.SetOnPointerClickCallback(OnNotLimitButtonCallback); 
        m_ExpMaterialCheckBox.m_Button.SetOnPointerClickCallback(OnExpMaterialButtonCallback); 
        m_LimitOverMaterialCheckBox.m_Button.SetOnPointerClickCallback(OnLimitOverMaterialButtonCallback); 

        // The working copy is created here, before any OpenRq can fill it. OpenRq calls
        // SetActive(true) before Copy, and on a first activation Unity runs Awake during that
        // call, so the copy already exists.
        m_AccessoryEnvironmentVO_Temp = new AccessoryEnvironmentVO();

        // Captions are set once here and not refreshed on later opens.
        InitText();
    }

    /// <summary>
    /// At teardown, each listed serialized reference is passed by ref to a MemUtil helper.
    /// GameObject fields go through SafeDestroyGameObject and component fields through SafeDestroy.
    /// </summary>
    private void OnDestroy()
    {
        MemUtil.SafeDestroy(ref m_DecisionButton);
        MemUtil.SafeDestroy(ref m_CloseButton);
        MemUtil.SafeDestroy(ref m_ResetButton);
        MemUtil.SafeDestroyGameObject(ref m_WindowEquipElementFilter);
        MemUtil.SafeDestroyGameObject(ref m_WindowSkillRarityFilter);
        MemUtil.SafeDestroyGameObject(ref m_WindowEquipKagoAndRarityFilter);
        MemUtil.SafeDestroyGameObject(ref m_WindowSkillTypeFilter);
        MemUtil.SafeDestroyGameObject(ref m_WindowOtherFilter);
        MemUtil.SafeDestroyGameObject(ref m_SkillSortRoot);
        MemUtil.SafeDestroyGameObject(ref m_EquipSortRoot);
        MemUtil.SafeDestroy(ref m_SkillLevelCheckBox);
        MemUtil.SafeDestroy(ref m_SkillCoolTimeCheckBox);
        MemUtil.SafeDestroy(ref m_SkillPowCheckBox);
        MemUtil.SafeDestroy(ref m_SkillLimitBreakCheckBox);
        MemUtil.SafeDestroy(ref m_SkillGetOrderCheckBox);
        MemUtil.SafeDestroy(ref m_SkillRarityCheckBox);
        MemUtil.SafeDestroy(ref m_EquipLevelCheckBox);
        MemUtil.SafeDestroy(ref m_EquipHpCheckBox);
        MemUtil.SafeDestroy(ref m_EquipPowerCheckBox);
        MemUtil.SafeDestroy(ref m_EquipDefenseCheckBox);
        MemUtil.SafeDestroy(ref m_EquipTotalPowerCheckBox);
        MemUtil.SafeDestroy(ref m_EquipLimitBreakCheckBox);
        MemUtil.SafeDestroy(ref m_EquipGetOrderCheckBox);
        MemUtil.SafeDestroy(ref m_EquipRarityCheckBox);
        MemUtil.SafeDestroy(ref m_JinCheckBox);
        MemUtil.SafeDestroy(ref m_GiCheckBox);
        MemUtil.SafeDestroy(ref m_ReiCheckBox);
        MemUtil.SafeDestroy(ref m_ChiCheckBox);
        MemUtil.SafeDestroy(ref m_ShinCheckBox);
        MemUtil.SafeDestroy(ref m_NonGotokuCheckBox);
        MemUtil.SafeDestroy(ref m_EquipNCheckBox);
        MemUtil.SafeDestroy(ref m_EquipRCheckBox);
        MemUtil.SafeDestroy(ref m_EquipSRCheckBox);
        MemUtil.SafeDestroy(ref m_EquipURCheckBox);
        MemUtil.SafeDestroy(ref m_EquipKagoCheckBox);
        MemUtil.SafeDestroy(ref m_EquipNonKagoCheckBox);
        MemUtil.SafeDestroy(ref m_SkillNCheckBox);
        MemUtil.SafeDestroy(ref m_SkillRCheckBox);
        MemUtil.SafeDestroy(ref m_SkillSRCheckBox);
        MemUtil.SafeDestroy(ref m_SkillURCheckBox);
        MemUtil.SafeDestroy(ref m_AttackSkillCheckBox);
        MemUtil.SafeDestroy(ref m_SupportSkillCheckBox);
        MemUtil.SafeDestroy(ref m_LvOnlyCheckBox);
        MemUtil.SafeDestroy(ref m_NotLimitOverCheckBox);
        MemUtil.SafeDestroy(ref m_ExpMaterialCheckBox);
        MemUtil.SafeDestroy(ref m_LimitOverMaterialCheckBox);
        MemUtil.SafeDestroy(ref m_SortKintText);
        MemUtil.SafeDestroy(ref m_Filter1Text);
        MemUtil.SafeDestroy(ref m_Filter2Text);
    }

    /// <summary>
    /// Fills every caption and check box label from text_mast_Proxy keys. Paired skill and
    /// equipment boxes get the same key: the level pair uses ACCESSORY_SORT_SKILL_LV for both, and
    /// limit break, get order and rarity share keys too.
    /// </summary>
    private void InitText()
    {
        m_SortKintText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_KIND");
        m_Filter1Text.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_FILTER_1");
        m_Filter2Text.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_FILTER_2");
        m_SkillLevelCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_SKILL_LV" ) );
        m_SkillCoolTimeCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_COOL_TIME") );
        m_SkillPowCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_POW") );
        m_SkillLimitBreakCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_LIMIT_OVER") );
        m_SkillGetOrderCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_GET_ORDER") );
        m_SkillRarityCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_RARITY") );

        m_EquipLevelCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_SKILL_LV" ) );
        m_EquipHpCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_HP") );
        m_EquipPowerCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_ATK") );
        m_EquipDefenseCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_DEF") );
        m_EquipTotalPowerCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_TOTAL_POWER" ) );
        m_EquipLimitBreakCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_LIMIT_OVER") );
        m_EquipGetOrderCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_GET_ORDER") );
        m_EquipRarityCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_RARITY") );
        
        m_JinCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_ELEMENT_JIN") );
        m_GiCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_ELEMENT_GI") );
        m_ReiCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_ELEMENT_REI") );
        m_ChiCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_ELEMENT_CHI") );
        m_ShinCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_ELEMENT_SHIN") );
        m_NonGotokuCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_ELEMENT_NON") );

        m_EquipKagoCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_PASSIVE_BUFF") );
        m_EquipNonKagoCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_NO_PASSIVE_BUFF") );

        m_AttackSkillCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_SKILLTYPE_ATTACK") );
        m_SupportSkillCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_SKILLTYPE_SUPPORT") );

        m_LvOnlyCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_LV1") );
        m_NotLimitOverCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_NO_LIMIT_OVER") );
        m_ExpMaterialCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_EXP_MATERIAL") );
        m_LimitOverMaterialCheckBox.SetLabel( text_mast_Proxy.Get_string("ACCESSORY_SORT_LIMITOVER_MATERIAL") );
        m_BackButtonText.text = text_mast_Proxy.Get_string("TEXT_CLOSE");
        m_ResetButtonText.text = text_mast_Proxy.Get_string("RESET_BUTTON_CAPTION");
        m_DecideButtonText.text = text_mast_Proxy.Get_string("DECIDE_BUTTON_CAPTION");    
    }
    /// <summary>
    /// Applies at most one pending request per frame. An open request waits for the CloseLoop rest
    /// state and a close request waits for OpenLoop. A request made mid-transition is simply
    /// retried on each later frame until the Animator allows it.
    /// </summary>
    private void Update()
    {
        if (m_OpenRq)
        {
            if (IsClose())
            {
                // The flag is cleared only after the trigger is set, so a request fires exactly
                // once.
                Open();
                m_OpenRq = false;
            }
        }

        // OpenRq and CloseRq each clear the other flag, so at most one of these two branches has
        // pending work.
        if (m_CloseRq)
        {
            if (IsOpen())
            {
                Close();
                m_CloseRq = false;
            }
        }
    }

    /// <summary>
    /// Activates the dialog, queues the open animation, loads the caller's settings into the
    /// working copy, and redraws every box from that copy. Because of the reload, edits from a
    /// session closed without the decision button never reappear.
    /// </summary>
    public void OpenRq(AccessoryEnvironmentVO a_AccessoryEnvironmentVO)
    {
        // Activation comes first so that Update runs and so that Awake has created the working
        // copy before Copy uses it.
        gameObject.SetActive(true);
        m_OpenRq = true;
        m_CloseRq = false;

        m_AccessoryEnvironmentVO = a_AccessoryEnvironmentVO;
        // Copy refills the existing working object instead of replacing it, so the reference made
        // in Awake stays valid.
        m_AccessoryEnvironmentVO_Temp.Copy(m_AccessoryEnvironmentVO);

        // Passing false suppresses the click sound that UpdateSortButtons plays by default, since
        // no button was pressed.
        UpdateSortButtons(false);
        SetupFilterButtons();
    }

    /// <summary>
    /// Returns true only when layer 0 is not in a transition and its current state is named
    /// OpenLoop. During the opening animation, or during any transition, it returns false.
    /// </summary>
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Plays the open sound and sets the Open trigger. Update calls this only after IsClose is
    /// true; a direct call skips that check.
    /// </summary>
    public void Open()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// Replaces any pending open request. The close trigger fires from Update once IsOpen is true,
    /// so a close requested during the opening animation waits until OpenLoop is reached.
    /// </summary>
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    /// <summary>
    /// Mirrors IsOpen: true only when layer 0 is out of any transition and its current state is
    /// named CloseLoop.
    /// </summary>
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets only the Close trigger, with no sound. The close sound comes from OnCloseButtonCallback
    /// instead.
    /// </summary>
    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// Plays the close sound and hands control to the owner. It neither copies the working copy
    /// back nor calls CloseRq, so hiding the dialog is left to the callback.
    /// </summary>
    public void OnCloseButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
        m_OnCloseButtonCallback();
    }

    public void SetOnCloseButtonCallback(System.Action a_OnCloseButtonCallback)
    {
        m_OnCloseButtonCallback = a_OnCloseButtonCallback;
    }

    /// <summary>
    /// Each sort handler stores one sort kind constant in the current tab's slot of the working
    /// copy, then redraws with the default click sound. For example, with m_TabIndex 1 a click sets
    /// m_SortKind[1] and leaves the other tabs' sort kinds as they were.
    /// </summary>
    public void OnAccessoryLevelButtonCallback()
    {
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_ACCESSORY_LEVEL;
        UpdateSortButtons();
    }

    /// <summary>
    /// Shared by the skill and equipment limit break boxes, which UpdateSortButtons lights
    /// together.
    /// </summary>
    public void OnLimitBreakButtonCallback()
    {
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_LIMIT_BREAK;
        UpdateSortButtons();
    }

    /// <summary>
    /// Shared by the skill and equipment rarity sort boxes.
    /// </summary>
    public void OnRarityButtonCallback()
    {
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_RARITY;
        UpdateSortButtons();
    }

    /// <summary>
    /// Only the skill panel's box is wired here, and for this kind UpdateSortButtons lights only
    /// that box.
    /// </summary>
    public void OnPowButtonCallback()
    {        
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_POW;
        UpdateSortButtons();
    }

    /// <summary>
    /// The HP, power, defense and total power kinds are reached only from equipment boxes. Each
    /// lights just its own equipment box.
    /// </summary>
    public void OnHPButtonCallback()
    {        
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_HP;
        UpdateSortButtons();
    }

    public void OnPowerButtonCallback()
    {        
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_POWER;
        UpdateSortButtons();
    }

    public void OnDefenseButtonCallback()
    {        
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_DEFENSE;
        UpdateSortButtons();
    }
    
    public void OnTotalPowerButtonCallback()
    {        
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_TOTAL_POWER;
        UpdateSortButtons();
    }
    
    /// <summary>
    /// Reached only from the skill panel. For this kind UpdateSortButtons lights just
    /// m_SkillCoolTimeCheckBox.
    /// </summary>
    public void OnCoolTimeButtonCallback()
    {
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_COOL_TIME;
        UpdateSortButtons();
    }

    /// <summary>
    /// Shared by both get order boxes, which light together.
    /// </summary>
    public void OnGetOrderButtonCallback()
    {
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_GET_ORDER;
        UpdateSortButtons();
    }

    /// <summary>
    /// Commits the session. The working copy replaces the caller's settings for every tab edited
    /// since OpenRq, then the OK sound plays and the decision callback runs.
    /// </summary>
    public void OnDecisionButtonCallback()
    {
        m_AccessoryEnvironmentVO.Copy(m_AccessoryEnvironmentVO_Temp);
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        m_OnDecisionButtonCallback();
    }

    public void SetOnDecisionButtonCallback(System.Action a_OnDecisionButtonCallback)
    {
        m_OnDecisionButtonCallback = a_OnDecisionButtonCallback;
    }

    /// <summary>
    /// Resets only the current tab of the working copy. Its sort kind returns to accessory level
    /// and its filter entries return to their defaults. Other tabs stay as edited, and nothing
    /// reaches the caller until the decision button.
    /// </summary>
    public void OnResetButtonCallback()
    {
        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex] = AccessoryEnvironmentVO.SORT_KIND_ACCESSORY_LEVEL;

        // Walks the filter list by position, so this relies on the FILTER_KIND constants being
        // indexes into that list.
        int l_Count = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex].Count;
        for (int l_I = 0; l_I < l_Count; l_I++)
        {
            bool include = true;
            // The loop index is compared with the FILTER_KIND constants. For example, the entry at
            // index FILTER_KIND_JIN becomes true and the entry at FILTER_KIND_EXP_MATERIAL becomes
            // false. An exclusion index at or beyond Count is never visited.
            switch (l_I)
            {
                // 除外フィルター群
                case AccessoryEnvironmentVO.FILTER_KIND_ONLY_LEVEL_ONE:
                case AccessoryEnvironmentVO.FILTER_KIND_NO_LIMIT_OVER:
                case AccessoryEnvironmentVO.FILTER_KIND_EXP_MATERIAL:
                case AccessoryEnvironmentVO.FILTER_KIND_LIMITOVER_MATERIAL:
                    include = false;
                    break;
                default:
                    break;
            }
            m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][l_I] = include;
        }
        // The cancel sound plays once here, and false is passed below so the redraw does not play
        // it a second time.
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
        UpdateSortButtons(false);
        SetupFilterButtons();
    }

    /// <summary>
    /// Redraws the sort boxes as a radio group. All fourteen boxes are cleared, then the box or
    /// pair matching the tab's sort kind is turned on, and finally the skill or equipment sort root
    /// is shown. An unknown sort kind leaves every box off.
    /// </summary>
    private void UpdateSortButtons(bool _playSE = true)
    {
        // Defaults to true because the sort handlers call this without arguments right after a
        // click.
        if( _playSE ) 
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
        }

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        int l_SortKind = m_AccessoryEnvironmentVO_Temp.m_SortKind[l_TabIndex];

        // Clearing every box first means that moving from one kind to another never leaves two
        // boxes on.
        m_SkillLevelCheckBox.SetOn(false);
        m_SkillCoolTimeCheckBox.SetOn(false);
        m_SkillPowCheckBox.SetOn(false);
        m_SkillLimitBreakCheckBox.SetOn(false);
        m_SkillGetOrderCheckBox.SetOn(false);
        m_SkillRarityCheckBox.SetOn(false);
        
        m_EquipLevelCheckBox.SetOn(false);
        m_EquipHpCheckBox.SetOn(false);
        m_EquipPowerCheckBox.SetOn(false);
        m_EquipDefenseCheckBox.SetOn(false);
        m_EquipTotalPowerCheckBox.SetOn(false);
        m_EquipLimitBreakCheckBox.SetOn(false);
        m_EquipGetOrderCheckBox.SetOn(false);
        m_EquipRarityCheckBox.SetOn(false);

        switch (l_SortKind)
        {
            // Kinds that appear in both panels light both boxes, so the panel shown matches the
            // stored kind whichever tab mode is active.
            case AccessoryEnvironmentVO.SORT_KIND_ACCESSORY_LEVEL:
                m_SkillLevelCheckBox.SetOn(true);
                m_EquipLevelCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_LIMIT_BREAK:
                m_SkillLimitBreakCheckBox.SetOn(true);
                m_EquipLimitBreakCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_RARITY:
                m_SkillRarityCheckBox.SetOn(true);
                m_EquipRarityCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_POW:
                m_SkillPowCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_HP:
                m_EquipHpCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_POWER:
                m_EquipPowerCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_DEFENSE:
                m_EquipDefenseCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_TOTAL_POWER:
                m_EquipTotalPowerCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_COOL_TIME:
                m_SkillCoolTimeCheckBox.SetOn(true);
                break;
            case AccessoryEnvironmentVO.SORT_KIND_GET_ORDER:
                m_SkillGetOrderCheckBox.SetOn(true);
                m_EquipGetOrderCheckBox.SetOn(true);
                break;
            default:
                break;
        }

        // Every list mode handled below chooses the panel the same way, from the tab mode. A list
        // mode outside these cases, or a tab mode that is neither skill nor equipment, leaves both
        // roots untouched.
        int l_ListMode = m_AccessoryEnvironmentVO_Temp.m_ListMode;
        int l_TabMode = m_AccessoryEnvironmentVO_Temp.m_TabMode[l_TabIndex];

        switch (l_ListMode)
        {
            // 交換考察装備下画面
            case AccessoryEnvironmentVO.LIST_MODE_CHARACTER_INFO:
            // 交換考察スキル玉下画面
            case AccessoryEnvironmentVO.LIST_MODE_LIST:
            // ベース装備選択
            case AccessoryEnvironmentVO.LIST_MODE_LIMIT_OVER:
                if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_SKILL)
                {
                    SetupSortButtonsForSkill();
                }
                else if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_EQUIPMENT)
                {
                    SortSortButtonsForEquip();
                }
                break;
            // エンハンス下画面
            case AccessoryEnvironmentVO.LIST_MODE_POWER_UP:
                if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_SKILL)
                {
                    SetupSortButtonsForSkill();
                }
                else if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_EQUIPMENT)
                {
                    SortSortButtonsForEquip();
                }
                break;
            // 強化下画面
            // 限界突破下画面
            case AccessoryEnvironmentVO.LIST_MODE_MATERIAL_POWER_UP:
            case AccessoryEnvironmentVO.LIST_MODE_MATERIAL_LIMIT_OVER:
                if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_SKILL)
                {
                    SetupSortButtonsForSkill();
                }
                else if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_EQUIPMENT)
                {
                    SortSortButtonsForEquip();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the skill sort root and hides the equipment root. SortSortButtonsForEquip does the
    /// reverse, so exactly one root is visible after either call.
    /// </summary>
    private void SetupSortButtonsForSkill()
    {
        m_SkillSortRoot.SetActive(true);
        m_EquipSortRoot.SetActive(false);
    }

    private void SortSortButtonsForEquip()
    {
        m_EquipSortRoot.SetActive(true);
        m_SkillSortRoot.SetActive(false);
    }

    /// <summary>
    /// Each filter toggle plays the cancel sound, flips one bool in the current tab's filter list,
    /// and redraws every filter box. For example, if the entry is false, a click sets it to true
    /// and turns this box on.
    /// </summary>
    public void OnLvOnlyButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_ONLY_LEVEL_ONE];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_ONLY_LEVEL_ONE] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// Toggles FILTER_KIND_NO_LIMIT_OVER, one of the four entries that reset sets to false.
    /// </summary>
    public void OnNotLimitButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_NO_LIMIT_OVER];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_NO_LIMIT_OVER] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// Flips FILTER_KIND_EXP_MATERIAL regardless of the list mode.
    /// </summary>
    public void OnExpMaterialButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_EXP_MATERIAL];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_EXP_MATERIAL] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// Flips FILTER_KIND_LIMITOVER_MATERIAL regardless of the list mode.
    /// </summary>
    public void OnLimitOverMaterialButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_LIMITOVER_MATERIAL];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_LIMITOVER_MATERIAL] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// The four rarity toggles serve both the skill and equipment boxes, since both sets share one
    /// entry per rarity.
    /// </summary>
    public void OnNButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_N];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_N] = !b;
        SetupFilterButtons();
    }

    public void OnRButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_R];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_R] = !b;
        SetupFilterButtons();
    }

    public void OnSRButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SR];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SR] = !b;
        SetupFilterButtons();
    }

    public void OnURButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_UR];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_UR] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// The element toggles each flip their own entry. Reset sets all of them back to true.
    /// </summary>
    public void OnJinButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_JIN];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_JIN] = !b;
        SetupFilterButtons();
    }

    public void OnGiButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_GI];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_GI] = !b;
        SetupFilterButtons();
    }

    public void OnReiButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_REI];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_REI] = !b;
        SetupFilterButtons();
    }

    public void OnChiButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_CHI];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_CHI] = !b;
        SetupFilterButtons();
    }

    public void OnShinButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SHIN];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SHIN] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// Bound to m_NonGotokuCheckBox and flips FILTER_KIND_MU.
    /// </summary>
    public void OnNonElementButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_MU];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_MU] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// The two Kago toggles are separate entries, so both can be on or both off at the same time.
    /// </summary>
    public void OnKagoButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_KAGO];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_KAGO] = !b;
        SetupFilterButtons();
    }

    public void OnNonKagoButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_NON_KAGO];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_NON_KAGO] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// The attack and support skill toggles are independent entries. Reset sets both back to true.
    /// </summary>
    public void OnAttackSkillButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_ATTACK_SKILL];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_ATTACK_SKILL] = !b;
        SetupFilterButtons();
    }

    public void OnSupportSkillButtonCallback()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        bool b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SUPPORT_SKILL];
        m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SUPPORT_SKILL] = !b;
        SetupFilterButtons();
    }

    /// <summary>
    /// Redraws every filter box from the current tab's filter list. Then it hides all filter
    /// windows, shows those that the tab mode and list mode select, and moves m_ItemRoot to the
    /// matching offset.
    /// </summary>
    private void SetupFilterButtons()
    {
        bool b;

        int l_TabIndex = m_AccessoryEnvironmentVO_Temp.m_TabIndex;

        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_JIN];
        m_JinCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_GI];
        m_GiCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_REI];
        m_ReiCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_CHI];
        m_ChiCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SHIN];
        m_ShinCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_MU];
        m_NonGotokuCheckBox.SetOn(b);

        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_KAGO];
        m_EquipKagoCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_NON_KAGO];
        m_EquipNonKagoCheckBox.SetOn(b);

        // Each rarity entry drives both the skill box and the equipment box.
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_N];
        m_SkillNCheckBox.SetOn(b);
        m_EquipNCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_R];
        m_SkillRCheckBox.SetOn(b);
        m_EquipRCheckBox.SetOn(b);

        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SR];
        m_SkillSRCheckBox.SetOn(b);
        m_EquipSRCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_UR];
        m_SkillURCheckBox.SetOn(b);
        m_EquipURCheckBox.SetOn(b);

        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_ATTACK_SKILL];
        m_AttackSkillCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_SUPPORT_SKILL];
        m_SupportSkillCheckBox.SetOn(b);

        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_ONLY_LEVEL_ONE];
        m_LvOnlyCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_NO_LIMIT_OVER];
        m_NotLimitOverCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_EXP_MATERIAL];
        m_ExpMaterialCheckBox.SetOn(b);
        b = m_AccessoryEnvironmentVO_Temp.m_FilterKind[l_TabIndex][AccessoryEnvironmentVO.FILTER_KIND_LIMITOVER_MATERIAL];
        m_LimitOverMaterialCheckBox.SetOn(b);

        // Hiding everything first means a window shown for an earlier tab or list mode does not
        // stay visible after a switch.
        m_WindowEquipElementFilter.SetActive(false);
        m_WindowSkillRarityFilter.SetActive(false);                
		m_WindowEquipKagoAndRarityFilter.SetActive(false);                
        m_WindowSkillTypeFilter.SetActive(false);
        m_WindowOtherFilter.SetActive(false);
        m_OtherExpCheckBox.SetActive(false);
        m_OtherLimitOverCheckBox.SetActive(false);

        // Reads the same tab index as l_TabIndex above.
        int l_TabIndex2 = m_AccessoryEnvironmentVO_Temp.m_TabIndex;
        int l_TabMode = m_AccessoryEnvironmentVO_Temp.m_TabMode[l_TabIndex2];
        int l_ListMode = m_AccessoryEnvironmentVO_Temp.m_ListMode;

        // A skill tab shows the skill type and skill rarity windows, and an equipment tab shows
        // the element and Kago-and-rarity windows. Any other tab mode shows none of the four.
        if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_SKILL)
        {
            m_WindowSkillTypeFilter.SetActive(true);
            m_WindowSkillRarityFilter.SetActive(true);
        }
        else if (l_TabMode == AccessoryEnvironmentVO.TAB_MODE_EQUIPMENT)
        {
            m_WindowEquipElementFilter.SetActive(true);
            m_WindowEquipKagoAndRarityFilter.SetActive(true);
        }

        // Only the two material list modes show the other-filter window, each with one of its two
        // check boxes, and set m_ItemRoot to zero offset. Every other list mode keeps that window
        // hidden and moves m_ItemRoot to (0, -46).
        switch (l_ListMode)
        {
            // 強化
            case AccessoryEnvironmentVO.LIST_MODE_MATERIAL_POWER_UP:
                m_WindowOtherFilter.SetActive(true);
                m_ItemRoot.anchoredPosition = ITEMS_OFFSET_ON_MATERIAL_MODE;
                m_OtherExpCheckBox.SetActive(true);
                break;
            // 限界突破
            case AccessoryEnvironmentVO.LIST_MODE_MATERIAL_LIMIT_OVER:
                m_WindowOtherFilter.SetActive(true);
                m_ItemRoot.anchoredPosition = ITEMS_OFFSET_ON_MATERIAL_MODE;
                m_OtherLimitOverCheckBox.SetActive(true);
                break;
            default:
                m_ItemRoot.anchoredPosition = ITEMS_OFFSET_ON_NON_MATERIAL_MODE;
                break;
        }
    }
}
