/*
 * Builds and drives a dialog that shows one accessory's details. Make fills the title, level,
 * experience bar, limit-over stars, the skill or equipment stat panel, the equipped character's
 * icon and the action buttons from an AccessoryVO, and picks a full or simple layout from a list
 * mode. Opening and closing are only requested by flags; Update performs them once the Animator
 * rests in the matching loop state, so a request made during a transition waits instead of being
 * lost. The protect and release buttons forward to an external callback, and ReleaseProtect
 * redraws the buttons from the VO's current protect flag. IsChangeData compares that flag with the
 * value captured in Make.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryDetailCtrl : BaseDialogCtrl
{
    /// <summary>
    /// NORMAL shows the power-up, limit-over and sell buttons, and SIMPLE hides them. Make picks
    /// NORMAL for list mode 0 and SIMPLE for every other mode.
    /// </summary>
    private enum DispType
    {
        NORMAL,
        SIMPLE
    }

    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private RectTransform m_ItemIconTrans;
    [SerializeField]
    public GameObject m_AccessoryPrefab;
    [SerializeField]
    private RectTransform m_Offseter;
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Text m_ItemDesc;
    [SerializeField]
    private RectTransform m_EquipIconRootTrans;
    [SerializeField]
    public GameObject m_CharaIconPrefab;
    [SerializeField]
    public RectTransform m_CharaIconTrans;
    [SerializeField]
    private GameObject m_LvGroup;
    [SerializeField]
    private RectTransform m_LvGroupSkillTrans;
    [SerializeField]
    private RectTransform m_LvGroupEquipTrans;
    [SerializeField]
    private GameObject m_ProtectionGroup;
    [SerializeField]
    private ButtonCtrl m_ReleaseButton;
    [SerializeField]
    private ButtonCtrl m_ProtectionButton;
    [SerializeField]
    private GameObject m_StarBack1;
    [SerializeField]
    private GameObject m_StarBack2;
    [SerializeField]
    private GameObject m_StarBack3;
    [SerializeField]
    private GameObject m_Star1;
    [SerializeField]
    private GameObject m_Star2;
    [SerializeField]
    private GameObject m_Star3;
    [SerializeField]
    private Text m_LevelNumber;
    [SerializeField]
    private Text m_LevelMaxNumber;
    [SerializeField]
    private Image m_ExpBarMask;
    [SerializeField]
    private Text m_ExpNumber;
    [SerializeField]
    private Text m_POWNumber;
    [SerializeField]
    private Text m_EffectiveTimeNumber;
    [SerializeField]
    private Text m_StockNumber;
    [SerializeField]
    private Text m_CoolTimeNumber;
    [SerializeField]
    private Text m_HPNumber;
    [SerializeField]
    private Text m_OffenceNumber;
    [SerializeField]
    private Text m_DefenseNumber;
    [SerializeField]
    private Text m_TechNumber;
    [SerializeField]
    private Text m_LuckNumber;
    [SerializeField]
    private Text m_SpeedNumber;
    [SerializeField]
    private Text m_PassivelDescription;
    [SerializeField]
    private Text m_EquippedMiturugiName;
    [SerializeField]
    private GameObject m_EquipmentStatus;
    [SerializeField]
    private GameObject m_SkillStatus;
    [SerializeField]
    public ButtonCtrl m_PowerUpButton;
    [SerializeField]
    private GameObject m_PowerUpButtonOn;
    [SerializeField]
    private GameObject m_PowerUpButtonOff;
    [SerializeField]
    public ButtonCtrl m_LimitButton;
    [SerializeField]
    private GameObject m_LimitButtonOn;
    [SerializeField]
    private GameObject m_LimitButtonOff;
    [SerializeField]
    public ButtonCtrl m_SellButton;
    [SerializeField]
    private GameObject m_SellButtonOn;
    [SerializeField]
    private GameObject m_SellButtonOff;
    [SerializeField]
    public ButtonCtrl m_CloseButton;
    [SerializeField]
    private Sprite m_BlueButtonSprite;
    [SerializeField]
    private Sprite m_WhiteButtonSprite;
    [SerializeField]
    private Text m_HP_TitleText;
    [SerializeField]
    private Text m_Attack_TitleText;
    [SerializeField]
    private Text m_Defense_TitleText;
    [SerializeField]
    private Text m_Tech_TitleText;
    [SerializeField]
    private Text m_Luck_TitleText;
    [SerializeField]
    private Text m_Speed_TitleText;
    [SerializeField]
    private Text m_Power_TitleText;
    [SerializeField]
    private Text m_EffectiveTime_TitleText;
    [SerializeField]
    private Text m_Count_TitleText;
    [SerializeField]
    private Text m_Cooltime_TitleText;
    [SerializeField]
    private Text m_Kago_TitleText;
    [SerializeField]
    private Image m_LvMaxText;

    private AccessoryDetailCtrl.DispType m_DispType;
    private Animator m_Animator;
    /// <summary>
    /// Pending animation requests that Update consumes. OpenRq and CloseRq each clear the other
    /// flag, so only the latest request stays pending.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;
    /// <summary>
    /// Make resets this to false. Update sets it to true once no character icon exists or the icon
    /// reports that it has loaded, and it stays true until the next Make.
    /// </summary>
    private bool m_IsLoadComplete = false;
    private AccessoryVO m_AccessoryVO;
    /// <summary>
    /// Instances that Make creates from the prefabs. They belong to this dialog, and
    /// AllDestroyGameObjectAndCtrl destroys them.
    /// </summary>
    private AccessoryCtrl m_AccessoryCtrl;
    private cCharaIconCtrl m_CharaIconCtrl;

    /// <summary>
    /// Both protection buttons call this without a null check, so it must be set before either
    /// button can be clicked. Release passes false and protect passes true.
    /// </summary>
    private Action<bool> m_OnReleaseProtectButtonCallback;
    /// <summary>
    /// Protect flag as it was when Make ran. IsChangeData compares against it.
    /// </summary>
    private bool m_IsProtectSrc;

    protected override void Awake()
    {
        base.Awake();
        // The open and close triggers and the IsOpen and IsClose state checks all use this
        // Animator on the same object.
        this.m_Animator = base.GetComponent<Animator>();

        // Buttons are wired once here, so Make can run many times without stacking handlers.
        this.m_ReleaseButton.SetOnPointerClickCallback(new Action(this.OnReleaseButtonCallback), null);
        this.m_ProtectionButton.SetOnPointerClickCallback(new Action(this.OnProtectionButtonCallback), null);

        // テキストからラベルを適用.
        if (text_mast_Proxy.isExist() == true)
        {
            // Each label changes only when its reference is assigned and the text master exists.
            // Otherwise it keeps the text from the prefab.
            if (m_HP_TitleText != null)             { m_HP_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_HP"); }
            if (m_Attack_TitleText != null)         { m_Attack_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_ATTACK"); }
            if (m_Defense_TitleText != null)        { m_Defense_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_DEFENSE"); }
            if (m_Tech_TitleText != null)           { m_Tech_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_TECH"); }
            if (m_Luck_TitleText != null)           { m_Luck_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_LUCK"); }
            if (m_Speed_TitleText != null)          { m_Speed_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SPEED"); }
            if (m_Power_TitleText != null)          { m_Power_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_POWER"); }
            if (m_EffectiveTime_TitleText != null)  { m_EffectiveTime_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_EFFECTIVE_TIME"); }
            if (m_Count_TitleText != null)          { m_Count_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SKILL_COUNT"); }
            if (m_Cooltime_TitleText != null)       { m_Cooltime_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_COOLTIME"); }
            if (m_Kago_TitleText != null)           { m_Kago_TitleText.text = text_mast_Proxy.Get_string("PROTECTION_CAPTION"); }
        }
    }

    private void OnDestroy()
    {
        // Destroys the icons Make created first, then destroys the serialized UI references.
        this.AllDestroyGameObjectAndCtrl();

        this.m_CharaIconPrefab = null;
        this.m_AccessoryPrefab = null;

        MemUtil.SafeDestroy<Text>(ref this.m_Title);
        MemUtil.SafeDestroyGameObject(ref this.m_AccessoryPrefab);
        MemUtil.SafeDestroy<Text>(ref this.m_ItemName);
        MemUtil.SafeDestroyGameObject(ref this.m_CharaIconPrefab);
        MemUtil.SafeDestroyGameObject(ref this.m_LvGroup);
        MemUtil.SafeDestroyGameObject(ref this.m_ProtectionGroup);
        MemUtil.SafeDestroy<ButtonCtrl>(ref this.m_ReleaseButton);
        MemUtil.SafeDestroy<ButtonCtrl>(ref this.m_ProtectionButton);
        MemUtil.SafeDestroyGameObject(ref this.m_StarBack1);
        MemUtil.SafeDestroyGameObject(ref this.m_StarBack2);
        MemUtil.SafeDestroyGameObject(ref this.m_StarBack3);
        MemUtil.SafeDestroyGameObject(ref this.m_Star1);
        MemUtil.SafeDestroyGameObject(ref this.m_Star2);
        MemUtil.SafeDestroyGameObject(ref this.m_Star3);
        MemUtil.SafeDestroy<Text>(ref this.m_LevelNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_LevelMaxNumber);
        MemUtil.SafeDestroyImage(ref this.m_ExpBarMask);
        MemUtil.SafeDestroy<Text>(ref this.m_ExpNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_POWNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_StockNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_CoolTimeNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_HPNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_OffenceNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_DefenseNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_TechNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_LuckNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_SpeedNumber);
        MemUtil.SafeDestroy<Text>(ref this.m_PassivelDescription);
        MemUtil.SafeDestroy<Text>(ref this.m_EquippedMiturugiName);
        MemUtil.SafeDestroyGameObject(ref this.m_EquipmentStatus);
        MemUtil.SafeDestroyGameObject(ref this.m_SkillStatus);
        MemUtil.SafeDestroy<ButtonCtrl>(ref this.m_PowerUpButton);
        MemUtil.SafeDestroyGameObject(ref this.m_PowerUpButtonOn);
        MemUtil.SafeDestroyGameObject(ref this.m_PowerUpButtonOff);
        MemUtil.SafeDestroy<ButtonCtrl>(ref this.m_LimitButton);
        MemUtil.SafeDestroyGameObject(ref this.m_LimitButtonOn);
        MemUtil.SafeDestroyGameObject(ref this.m_LimitButtonOff);
        MemUtil.SafeDestroy<ButtonCtrl>(ref this.m_SellButton);
        MemUtil.SafeDestroyGameObject(ref this.m_SellButtonOn);
        MemUtil.SafeDestroyGameObject(ref this.m_SellButtonOff);
        MemUtil.SafeDestroy<ButtonCtrl>(ref this.m_CloseButton);
        MemUtil.SafeDestroy<Text>(ref this.m_HP_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Attack_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Defense_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Tech_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Luck_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Speed_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Power_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Count_TitleText);
        MemUtil.SafeDestroy<Text>(ref this.m_Cooltime_TitleText);
        MemUtil.SafeDestroyImage(ref this.m_LvMaxText);

        this.m_AccessoryVO = null;
    }

    /// <summary>
    /// Destroys the accessory icon and the character icon created by the last Make and clears both
    /// references. Make calls this first, so a reused dialog never holds icons from a previous
    /// accessory.
    /// </summary>
    public void AllDestroyGameObjectAndCtrl()
    {
        if (this.m_AccessoryCtrl != null)
        {
            UnityEngine.Object.DestroyObject(this.m_AccessoryCtrl.gameObject);
            this.m_AccessoryCtrl = null;
        }
        if (this.m_CharaIconCtrl != null)
        {
            UnityEngine.Object.DestroyObject(this.m_CharaIconCtrl.gameObject);
            this.m_CharaIconCtrl = null;
        }
    }

    private void Update()
    {
        // The open request stays pending until layer 0 rests in CloseLoop. Once it is consumed,
        // the flag is cleared so the trigger fires only once.
        if (this.m_OpenRq && this.IsClose())
        {
            this.Open();
            this.m_OpenRq = false;
        }
        // The close request is handled the same way, but it waits for OpenLoop before firing the
        // Close trigger.
        if (this.m_CloseRq && this.IsOpen())
        {
            this.Close();
            this.m_CloseRq = false;
        }

        if (this.m_IsLoadComplete == false)
        {
            // Loading only has to wait when a character icon was created. With no equipped
            // character, loading completes on the first Update after Make.
            if (this.m_CharaIconCtrl != null && this.m_CharaIconCtrl.IsLoadCompleted == false)
            {
                return;
            }
            this.m_IsLoadComplete = true;
        }
    }

    public void OpenRq()
    {
        // Pushes a back-key handler that plays common sound 1 and requests a close. CloseRq pops
        // one handler, so open and close requests should alternate to keep the back-key stack
        // balanced.
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(() =>
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(1);
            this.CloseRq();
        });

        SA.m_SoundManagerCtrl.PlayCommonSE(5);
        this.m_OpenRq = true;
        this.m_CloseRq = false;
    }

    /// <summary>
    /// Returns true only when layer 0 is not transitioning and its current state is OpenLoop. While
    /// the Open transition plays it returns false.
    /// </summary>
    public bool IsOpen()
    {
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }

    private void Open()
    {
        // The Animator controller carries out the state change that this trigger starts. Update
        // calls this only after IsClose has returned true.
        this.m_Animator.SetTrigger("Open");
    }

    public void CloseRq()
    {
        // Removes the back-key handler that OpenRq pushed and cancels any open request that has
        // not yet been performed.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
        this.m_OpenRq = false;
        this.m_CloseRq = true;
    }

    /// <summary>
    /// Mirrors IsOpen, but checks for the CloseLoop state instead.
    /// </summary>
    public bool IsClose()
    {
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        return false;
    }

    private void Close()
    {
        this.m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// Rebuilds the whole dialog for one accessory. List mode 0 gives the NORMAL layout: the
    /// content is offset to y 43, and the close button sits at y 87 with the white sprite. Any
    /// other mode gives SIMPLE: no offset, and the close button sits at y 106 with the blue sprite.
    /// Mode 6 also hides the protection group. Other modes leave that group's active state as it
    /// was.
    /// </summary>
    public void Make(AccessoryVO a_AccessoryVO, int a_ListMode)
    {
        this.AllDestroyGameObjectAndCtrl();

        this.m_AccessoryVO = a_AccessoryVO;
        // Forces Update to check icon loading again for the new content.
        this.m_IsLoadComplete = false;

        if (a_ListMode == 0)
        {
            this.m_DispType = DispType.NORMAL;
            this.m_Offseter.anchoredPosition = new Vector2(0.0f, 43f);
            this.m_CloseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 87f);
            this.m_CloseButton.SetImageSprite(m_WhiteButtonSprite);
            this.m_CloseButton.SetTextOutlineColor(OutGameConst.WhiteButtonTitleColor);
        }
        else
        {
            this.m_DispType = DispType.SIMPLE;
            this.m_Offseter.anchoredPosition = Vector2.zero;
            this.m_CloseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 106f);
            this.m_CloseButton.SetImageSprite(m_BlueButtonSprite);
            this.m_CloseButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
        }

        // The accessory icon is parented with worldPositionStays false, so it keeps the prefab's
        // local layout inside m_ItemIconTrans. Its list-view decorations are then turned off.
        GameObject accessory = UnityEngine.Object.Instantiate<GameObject>(this.m_AccessoryPrefab);
        accessory.transform.SetParent(this.m_ItemIconTrans, false);
        this.m_AccessoryCtrl = accessory.GetComponent<AccessoryCtrl>();
        this.m_AccessoryCtrl.Make(this.m_AccessoryVO, true);
        this.m_AccessoryCtrl.DispSortRule(false, 0);
        this.m_AccessoryCtrl.SetActiveEquipment(false);
        this.m_AccessoryCtrl.SetActiveLock(false);
        this.m_AccessoryCtrl.SetActiveUnderWindow(false);
        this.m_AccessoryCtrl.SetActiveIconFrameShadow(false);

        // The icon prefab must carry a LongPressButtonCtrl. It is made non-interactive so the icon
        // inside the dialog does not react to presses.
        LongPressButtonCtrl component = accessory.GetComponent<LongPressButtonCtrl>();
        component.SetInteractive(false);

        if (a_ListMode == 6)
        {
            this.m_ProtectionGroup.SetActive(false);
        }

        // The original flag is captured before ReleaseProtect runs. ReleaseProtect is called with
        // false so no lock or unlock sound plays during setup.
        this.m_IsProtectSrc = this.m_AccessoryVO.is_protect;
        this.ReleaseProtect(false);

        this.m_ItemName.text = m_AccessoryVO.m_accessory_mast_VO.accessory_name;
        this.m_ItemDesc.text = m_AccessoryVO.accessory_desc;
        // The level text is a master format string that receives the level and maximum level as
        // strings, for example "5" and "20".
        this.m_LevelNumber.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_LEVEL_DISPLAY"), m_AccessoryVO.level.ToString(), m_AccessoryVO.max_level.ToString());
        // The maximum-level text is cleared because the level format above already contains the
        // maximum.
        this.m_LevelMaxNumber.text = string.Empty;

        this.UpdateExpBar();

        // All six star objects are switched off first because the dialog is reused. Otherwise
        // stars from a previous accessory could remain.
        this.m_StarBack1.SetActive(false);
        this.m_StarBack2.SetActive(false);
        this.m_StarBack3.SetActive(false);
        this.m_Star1.SetActive(false);
        this.m_Star2.SetActive(false);
        this.m_Star3.SetActive(false);

        // Star backgrounds show the limit-over capacity, capped at three. A value of 2 lights
        // backgrounds 1 and 2, and 0 or less shows none.
        if (this.m_AccessoryVO.max_limit_over == 1)
        {
            this.m_StarBack1.SetActive(true);
        }
        else if (this.m_AccessoryVO.max_limit_over == 2)
        {
            this.m_StarBack1.SetActive(true);
            this.m_StarBack2.SetActive(true);
        }
        else if (this.m_AccessoryVO.max_limit_over >= 3)
        {
            this.m_StarBack1.SetActive(true);
            this.m_StarBack2.SetActive(true);
            this.m_StarBack3.SetActive(true);
        }
        // Filled stars follow the unsigned limit_over the same way. A value of 4 lights all three,
        // and 0 lights none.
        if (this.m_AccessoryVO.limit_over == 1u)
        {
            this.m_Star1.SetActive(true);
        }
        else if (this.m_AccessoryVO.limit_over == 2u)
        {
            this.m_Star1.SetActive(true);
            this.m_Star2.SetActive(true);
        }
        else if (this.m_AccessoryVO.limit_over >= 3u)
        {
            this.m_Star1.SetActive(true);
            this.m_Star2.SetActive(true);
            this.m_Star3.SetActive(true);
        }

        // Skill accessories show power, buff time, count and cooldown. Equipment shows six stats
        // and a protection text. In either case the level group is moved under that panel's
        // anchor. An accessory that is neither keeps the title and panels from the previous Make.
        if (this.m_AccessoryVO.IsSkill())
        {
            this.m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_DETAIL_DIALOG_TITLE_SKILL");
            this.m_EquipmentStatus.SetActive(false);
            this.m_SkillStatus.SetActive(true);
            // When this flag is set, the power value is replaced by the master's placeholder text.
            if (this.m_AccessoryVO.is_no_display_effect_value == true)
            {
                this.m_POWNumber.text = text_mast_Proxy.Get_string("PARAM_NOTHING");
            }
            else
            {
                this.m_POWNumber.text = this.m_AccessoryVO.current_power.ToStringParam(true, true);
            }
            this.m_EffectiveTimeNumber.text = this.m_AccessoryVO.current_buff_time.ToStringSecondParam(true);
            this.m_StockNumber.text = this.m_AccessoryVO.current_count.ToStringParam(true, true);
            this.m_CoolTimeNumber.text = this.m_AccessoryVO.current_cooltime.ToStringSecondParam(true);
            this.m_LvGroup.transform.SetParent(this.m_LvGroupSkillTrans, false);
        }
        else if (this.m_AccessoryVO.IsEquip())
        {
            this.m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_DETAIL_DIALOG_TITLE_EQUIPMENT");
            this.m_EquipmentStatus.SetActive(true);
            this.m_SkillStatus.SetActive(false);
            this.m_HPNumber.text = this.m_AccessoryVO.current_hp.ToStringParam(true, true);
            this.m_OffenceNumber.text = this.m_AccessoryVO.current_attack.ToStringParam(true, true);
            this.m_DefenseNumber.text = this.m_AccessoryVO.current_defense.ToStringParam(true, true);
            this.m_TechNumber.text = this.m_AccessoryVO.current_tech.ToStringAcceTech(true, true);
            this.m_LuckNumber.text = this.m_AccessoryVO.current_luck.ToStringLuck(true, true);
            this.m_SpeedNumber.text = this.m_AccessoryVO.current_speed.ToStringParam(true, true);
            string protectionDesc = this.m_AccessoryVO.protection_desc;

            // A description that IsNullOrNullStringOrEmpty accepts is replaced by the master's
            // placeholder text.
            if (protectionDesc.IsNullOrNullStringOrEmpty() == true)
            {
                this.m_PassivelDescription.text = text_mast_Proxy.Get_string("PROTECTION_NOTHING");
            }
            else
            {
                this.m_PassivelDescription.text = protectionDesc;
            }
            this.m_LvGroup.transform.SetParent(this.m_LvGroupEquipTrans, false);
        }

        // For an equipped accessory, the owning character is looked up by group id. A new CharaVO
        // holding only chara_id is then filled from the client master and used for the icon and
        // the name.
        if (this.m_AccessoryVO.is_busy)
        {
            CharaVO charaVOByCharaGroupId = SVO.chara_list.GetCharaVOByCharaGroupId(this.m_AccessoryVO.equip_chara_group_id);
            chara_mast_VO m_chara_mast_VO = charaVOByCharaGroupId.m_chara_mast_VO;
            if (m_chara_mast_VO != null)
            {
                // The icon root is enabled only when master data is found. In the busy case with
                // no master data, its active state is left unchanged.
                this.m_EquipIconRootTrans.gameObject.SetActive(true);
                GameObject charaIcon = UnityEngine.Object.Instantiate<GameObject>(this.m_CharaIconPrefab);
                charaIcon.gameObject.SetActive(true);
                charaIcon.transform.SetParent(this.m_CharaIconTrans, false);
                CharaVO charaVO = new CharaVO();
                charaVO.chara_id = m_chara_mast_VO.chara_id;
                charaVO.GetClientMaster();
                // Update polls this icon's IsLoadCompleted before it reports the dialog as loaded.
                this.m_CharaIconCtrl = charaIcon.GetComponent<cCharaIconCtrl>();
                this.m_CharaIconCtrl.SetIconForAccessoryScene(charaVO);
                this.m_EquippedMiturugiName.text = charaVO.m_chara_mast_VO.chara_name;
            }
        }
        else
        {
            this.m_EquipIconRootTrans.gameObject.SetActive(false);
        }

        // In the NORMAL layout, each button is disabled when its action cannot apply. Power-up is
        // disabled at maximum level, for example level 20 of 20. Limit-over is disabled when
        // limit_over equals max_limit_over. Sell is disabled when the accessory is protected or
        // equipped.
        if (this.m_DispType == DispType.NORMAL)
        {
            this.SetActiveButtons(true);
            if (m_AccessoryVO.level == m_AccessoryVO.max_level)
            {
                this.SetProtectPowerUpButton(true);
            }
            else
            {
                this.SetProtectPowerUpButton(false);
            }
            if (this.m_AccessoryVO.limit_over == this.m_AccessoryVO.max_limit_over)
            {
                this.SetProtectLimitOverButton(true);
            }
            else
            {
                this.SetProtectLimitOverButton(false);
            }
            if (this.m_AccessoryVO.is_protect == true || this.m_AccessoryVO.is_busy)
            {
                this.SetProtectSellButton(true);
            }
            else
            {
                this.SetProtectSellButton(false);
            }
        }
        else
        {
            this.SetActiveButtons(false);
        }
    }

    /// <summary>
    /// The release button passes false to the external callback.
    /// </summary>
    public void OnReleaseButtonCallback()
    {
        this.m_OnReleaseProtectButtonCallback(false);
    }

    /// <summary>
    /// The protect button passes true to the external callback.
    /// </summary>
    public void OnProtectionButtonCallback()
    {
        this.m_OnReleaseProtectButtonCallback(true);
    }

    // 保護ボタンが押された時のコールバックを設定.
	public void SetOnReleaseProtectButtonCallback(Action<bool> a_OnReleaseProtectButtonCallback)
    {
        this.m_OnReleaseProtectButtonCallback = a_OnReleaseProtectButtonCallback;
    }

    // 保護の解除と保護状態の切り替えを行います.
	public void ReleaseProtect(bool _onClick = false)
    {
        // Reads the VO's current flag and never changes it. Only the button visibility, the
        // optional sound and the sell state follow that flag.
        bool isProtect = m_AccessoryVO.is_protect;

        // ボタンの表示切替.
		this.m_ReleaseButton.gameObject.SetActive(isProtect);
        this.m_ProtectionButton.gameObject.SetActive(!isProtect);

        // Plays the lock sound when the accessory is now protected and the unlock sound when it is
        // not.
        if(_onClick == true)
        {
            // 保護SE.
            SA.m_SoundManagerCtrl.PlaySE(isProtect ? OutGameConst.se_AccessoryItemLock : OutGameConst.se_AccessoryItemUnlock, 1f, 1f);
        }

		// Protection blocks selling, so the sell button is refreshed whenever the protect flag is
		// redrawn.
		this.SetProtectSellButton(m_AccessoryVO.is_protect);
	}

    /// <summary>
    /// Passing true disables the power-up button and swaps its On visual for the Off visual. Make
    /// also passes true for an accessory already at maximum level.
    /// </summary>
    public void SetProtectPowerUpButton(bool isProtect)
    {
        this.m_PowerUpButton.SetInteractive(!isProtect);
        this.m_PowerUpButtonOn.SetActive(!isProtect);
        this.m_PowerUpButtonOff.SetActive(isProtect);
    }

    /// <summary>
    /// Works the same way as the power-up helper. Make passes true when limit-over is already at
    /// its maximum.
    /// </summary>
    public void SetProtectLimitOverButton(bool isProtect)
    {
        this.m_LimitButton.SetInteractive(!isProtect);
        this.m_LimitButtonOn.SetActive(!isProtect);
        this.m_LimitButtonOff.SetActive(isProtect);
    }

    /// <summary>
    /// An equipped accessory can never be sold here, whatever isProtect says. Otherwise the button
    /// follows isProtect, like the other helpers.
    /// </summary>
    public void SetProtectSellButton(bool isProtect)
    {
        if (this.m_AccessoryVO.is_busy)
        {
            this.m_SellButton.SetInteractive(false);
            this.m_SellButtonOn.SetActive(false);
            this.m_SellButtonOff.SetActive(true);
        }
        else
        {
            this.m_SellButton.SetInteractive(!isProtect);
            this.m_SellButtonOn.SetActive(!isProtect);
            this.m_SellButtonOff.SetActive(isProtect);
        }
    }

    // 画面表示に必要な情報が整ったかどうかを判定.
	public bool IsLoadCompleted()
    {
        return this.m_IsLoadComplete;
    }

    // 保護ステータスが初期値から変更されたかどうかを判定.
	public bool IsChangeData()
    {
        return (this.m_AccessoryVO.is_protect != this.m_IsProtectSrc);
    }

    /// <summary>
    /// Only hides or shows the three action buttons. Their interactivity is set separately by the
    /// SetProtect helpers.
    /// </summary>
    public void SetActiveButtons(bool active)
    {
        this.m_PowerUpButton.gameObject.SetActive(active);
        this.m_LimitButton.gameObject.SetActive(active);
        this.m_SellButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// AccessoryUtil fills the progress, current experience and next-level experience. At or above
    /// maximum level, the bar is full, the number is hidden and the level-max image is shown.
    /// Otherwise the bar uses progress and the text shows the remaining experience, for example
    /// 1500 - 1200 = 300.
    /// </summary>
    private void UpdateExpBar()
    {
        float progress = 0f;
        long currentExp = 0L;
        long nextExp = 0L;
        AccessoryUtil.GetExpBarParam(this.m_AccessoryVO, ref progress, ref currentExp, ref nextExp);

        if (this.m_AccessoryVO.level >= this.m_AccessoryVO.max_level)
        {
            this.m_ExpNumber.gameObject.SetActive(false);
            this.m_LvMaxText.enabled = true;
            this.m_ExpBarMask.fillAmount = 1f;
            this.m_ExpNumber.text = string.Empty;
        }
        else
        {
            this.m_ExpNumber.gameObject.SetActive(true);
            // Image.fillAmount is clamped by Unity to the range 0 to 1, so a progress value
            // outside that range shows as an empty or full bar.
            this.m_ExpBarMask.fillAmount = progress;
            this.m_ExpNumber.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_DETAIL_DIALOG_EXP_TEXT"), (nextExp - currentExp).ToString());
            this.m_LvMaxText.enabled = false;
        }
    }
}
