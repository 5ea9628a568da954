/*
 * Fills a two-column accessory comparison dialog. Column 0 shows the accessory already in the slot
 * and column 1 the one being chosen, and either may be null. SetInformation is the entry point: it
 * stores both accessories, toggles each column's filled or empty objects, takes icons from the
 * shared pool through SetPoolIcon, and picks skill or equipment stat panels. It then lights stars
 * through SetStarIcon, fills each column with SetAccessoryInfo, and finally sets the confirmation
 * text and isAlreadyEquip. The three pooled icons are kept across calls and handed back to the
 * pool when the object is destroyed.
 */
using UnityEngine;

public class CharacterEquipChangeDialogCtrl : BaseDialogCtrl
{
    /// <summary>
    /// Index 0 holds the slot accessory icon, 1 the selected accessory icon, and 2 the icon of the
    /// character already wearing the selected accessory.
    /// </summary>
    [SerializeField] private Transform[] m_EquipIconParents;			// アイコンのを親になるゲームオブジェクト
    /// <summary>
    /// Index 0 is active when the slot accessory exists and index 1 when it is null;
    /// m_SelectObjects follows the same pattern for the selected accessory.
    /// </summary>
    [SerializeField] private GameObject[] m_SlotObjects;				// 装着済みのアクセサリーを保持してあるゲームオブジェクト
    [SerializeField] private GameObject[] m_SelectObjects;				// 選択済みのアクセサリーを保持してあるゲームオブジェクト
	[SerializeField] private UnityEngine.UI.Text[] m_NoEquipTexts;		// 装着していないと表示するテキスト
	[SerializeField] private ButtonCtrl m_DecisionButton;				// 決定ボタン
	[SerializeField] private ButtonCtrl m_CancelButton;					// キャンセルボタン
	[SerializeField] private UnityEngine.UI.Text m_TitleText;			// ダイアログのタイトルテキスト
	[SerializeField] private UnityEngine.UI.Text m_ConfirmText;			// 装着確認をするテキスト
	/// <summary>
	/// Indexed by column (0 slot, 1 selected); for each column only one of this array and
	/// m_SkillStatuses is active, depending on whether the dialog is in skill mode.
	/// </summary>
	[SerializeField] private GameObject[] m_EquipmentStatuses;			// 装備品のステータス
    [SerializeField] private GameObject[] m_SkillStatuses;				// スキルのステータス
    [SerializeField] private UnityEngine.UI.Text[] m_ItemNames;			// アイテムの名前
    [SerializeField] private UnityEngine.UI.Text[] m_LevelNumbers;		// アイテムの現在のレベル
    [SerializeField] private UnityEngine.UI.Image[] m_ExpBarMasks;		// アイテムの経験値バーのマスク
    [SerializeField] private UnityEngine.UI.Text[] m_ExpNumbers;		// アイテムの次のレベルまで必要な経験値数値
    /// <summary>
    /// Each star array is used with three entries; backs are always shown and stars are lit from
    /// index 0 up to the accessory's limit_over.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Image[] m_SlotStarBacks;	// アイテムの星の背景（装着済み）
    [SerializeField] private UnityEngine.UI.Image[] m_SlotStars;		// アイテムの星（装着済み）
    [SerializeField] private UnityEngine.UI.Image[] m_SelectStarBacks;	// アイテムの星の背景（選択済み）
    [SerializeField] private UnityEngine.UI.Image[] m_SelectStars;		// アイテムの星（選択済み）
    /// <summary>
    /// All per-item value arrays from here on are indexed by column: 0 for the slot accessory and 1
    /// for the selected one.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Text[] m_POWNumbers;		// アイテムのPOW数値
    [SerializeField] private UnityEngine.UI.Text[] m_EffectiveTimeNumbers;	// アイテムの効果時間数値
    [SerializeField] private UnityEngine.UI.Text[] m_StockNumbers;		// アイテムのスキル発動数値
    [SerializeField] private UnityEngine.UI.Text[] m_CoolTimeNumbers;		// アイテムのクールタイム数値
    [SerializeField] private UnityEngine.UI.Text[] m_Explains;			// アイテムの説明数値
    [SerializeField] private UnityEngine.UI.Text[] m_HPNumbers;			// アイテムのHPの数値
    [SerializeField] private UnityEngine.UI.Text[] m_OffenceNumbers;	// アイテムの攻撃力の数値
    [SerializeField] private UnityEngine.UI.Text[] m_DefenseNumbers;	// アイテムの防御力の数値
    [SerializeField] private UnityEngine.UI.Text[] m_TechNumbers;		// アイテムの技術力の数値
    [SerializeField] private UnityEngine.UI.Text[] m_LuckNumbers;		// アイテムの幸運の数値
    [SerializeField] private UnityEngine.UI.Text[] m_SpeedNumbers;		// アイテムの素早さの数値
    [SerializeField] private UnityEngine.UI.Text[] m_PassivelDescriptions;// アイテムの加護の文字列
    /// <summary>
    /// Each title array needs at least two entries, one per column; they are filled once in Awake.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Text[] m_HP_TitleTexts;		// HPのタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Attack_TitleTexts;	// 攻撃力のタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Defense_TitleTexts;// 防御力のタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Tech_TitleTexts;	// 技術力のタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Luck_TitleTexts;	// 幸運のタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Speed_TitleTexts;	// 素早さのタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Power_TitleTexts;	// POWのタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_EffectiveTime_TitleTexts;	// 発動時間のタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Stock_TitleTexts;	// スキル発動回数のタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Cooltime_TitleTexts;// クールタイムのタイトルテキスト
    [SerializeField] private UnityEngine.UI.Text[] m_Kago_TitleTexts;	// 加護のタイトルテキスト

    /// <summary>
    /// Set by SetInformation; null means that column is empty, as in a removal (selected null) or
    /// an empty slot.
    /// </summary>
    private AccessoryVO m_SlotAccessoryVO;                          // 装着済みのアクセサリーのvo
    private AccessoryVO m_SelectAccessoryVO;                        // 選択済みのアクセサリーのvo
    /// <summary>
    /// The pooled icons are requested lazily by SetPoolIcon and reused across SetInformation calls;
    /// ReturnPoolIcon nulls them, so a later SetPoolIcon requests fresh ones.
    /// </summary>
    private cItemIconController m_SlotPoolIconCtrl;                // アイコンのコントローラー
    private cItemIconController m_SelectPoolIconCtrl;              // アイコンのコントローラー
    private cItemIconController m_CharaPoolIconCtrl;               // キャラクターアイコンのコントローラー
    private BaseDebug m_BaseDebug = new BaseDebug();

	//====================================================================================================
	//プロパティ
	//====================================================================================================
	public ButtonCtrl decisionButton { get { return m_DecisionButton; } set { m_DecisionButton = value; } }
	public ButtonCtrl cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }
	/// <summary>
	/// Written by SetConfirmText; true only when the selected accessory is already worn by the
	/// character being viewed.
	/// </summary>
	public bool isAlreadyEquip { get; set; }

	//====================================================================================================
	//初期化
	//====================================================================================================
	protected override void Awake()
	{
		base.Awake();
		
		// When the text master is not loaded, the titles keep whatever text the scene objects
		// already have.
		if (text_mast_Proxy.isExist())
		{
			for (int i = 0; i < 2; i++)
			{
				m_HP_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_HP");
				m_Attack_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_ATTACK");
				m_Defense_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_DEFENSE");
				m_Tech_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_TECH");
				m_Luck_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_LUCK");
				m_Speed_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SPEED");
				m_Power_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_POWER");
				m_EffectiveTime_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_EFFECTIVE_TIME");
				m_Stock_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SKILL_COUNT");
				m_Cooltime_TitleTexts[i].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_COOLTIME");
				m_Kago_TitleTexts[i].text = text_mast_Proxy.Get_string("PROTECTION_CAPTION");

				// The no-equip message goes to both columns on every pass, whatever the value of
				// i.
				string text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_NO_EQUIP_MESSAGE");
				m_NoEquipTexts[0].text = text;
				m_NoEquipTexts[1].text = text;
			}
		}
	}

	//====================================================================================================
	/**
	 * ゲームオブジェクトの破棄時処理
	 */
	//====================================================================================================
	void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}
	/// <summary>
	/// Public so callers can release the pooled icons before the object is destroyed; because
	/// ReturnPoolIcon nulls each reference, the later OnDestroy call returns nothing twice.
	/// </summary>
	public void AllDestroyGameObjectAndCtrl()
	{
		ReturnPoolIcon();
	}
	private void ReturnPoolIcon()
	{
		// When the pool is unavailable, the reference is kept rather than cleared.
		if (m_SlotPoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_SlotPoolIconCtrl);
			m_SlotPoolIconCtrl = null;
		}
		if (m_SelectPoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_SelectPoolIconCtrl);
			m_SelectPoolIconCtrl = null;
		}
		if (m_CharaPoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_CharaPoolIconCtrl);
			m_CharaPoolIconCtrl = null;
		}
	}

	//====================================================================================================
	//情報の設定
	//====================================================================================================
	public void SetInformation(AccessoryVO slotAccessoryVo, AccessoryVO selectAccessoryVo)
	{
		m_SlotAccessoryVO = slotAccessoryVo;
		m_SelectAccessoryVO = selectAccessoryVo;

		m_SlotObjects[0].SetActive(m_SlotAccessoryVO != null);
		m_SlotObjects[1].SetActive(m_SlotAccessoryVO == null);

		m_SelectObjects[0].SetActive(m_SelectAccessoryVO != null);
		m_SelectObjects[1].SetActive(m_SelectAccessoryVO == null);

		// Icons are set before the stats; SetPoolIcon reads the two accessory fields stored just
		// above.
		SetPoolIcon();

		bool isSkill = false;
		// The panel type follows the selected accessory first and falls back to the slot accessory
		// when removing. For example, removing a skill accessory (selected null, slot IsSkill
		// true) shows skill panels in both columns.
		if (m_SelectAccessoryVO != null)
		{
			isSkill = m_SelectAccessoryVO.IsSkill() ? true : false;
		}
		else if (m_SlotAccessoryVO != null)
		{
			isSkill = m_SlotAccessoryVO.IsSkill() ? true : false;
		}
		else
		{
			m_BaseDebug.LogWarning("m_SelectAccessoryVO == null && m_SlotAccessoryVO == null");
			isSkill = false;
		}

		// Both columns use the same panel type so the selected accessory's values line up against
		// the slot accessory's.
		for (int i = 0; i < 2; i++)
		{
			m_EquipmentStatuses[i].SetActive(!isSkill);
			m_SkillStatuses[i].SetActive(isSkill);
		}

		m_TitleText.text = isSkill ? text_mast_Proxy.Get_string("CHARACTER_EQUIP_DIALOG_TITLE_SKILL") : text_mast_Proxy.Get_string("CHARACTER_EQUIP_DIALOG_TITLE_EQUIP");

		// SetStarIcon only turns stars on, so this reset is what keeps stars from an earlier call
		// from staying lit when the dialog is reused.
		for (int i = 0; i < 3; i++)
		{
			m_SlotStarBacks[i].enabled = true;
			m_SlotStars[i].enabled = false;
			m_SelectStarBacks[i].enabled = true;
			m_SelectStars[i].enabled = false;
		}
		SetStarIcon(slotAccessoryVo, true);
		SetStarIcon(selectAccessoryVo, false);

		// A null accessory returns early and leaves that column's texts untouched; its content is
		// hidden by the SetActive toggles above.
		SetAccessoryInfo(m_SlotAccessoryVO, isSkill, 0);
		SetAccessoryInfo(m_SelectAccessoryVO, isSkill, 1);

		// Runs last because it depends only on the selected accessory and sets isAlreadyEquip for
		// callers reading it after SetInformation.
		SetConfirmText();
	}

	//====================================================================================================
	//プールアイコンの設定
	//====================================================================================================
	private void SetPoolIcon()
	{
		// Each icon is requested under its own parent transform and only once; later calls
		// reinitialize the same instance.
		if (m_SlotPoolIconCtrl == null)
		{
			m_SlotPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_EquipIconParents[0]);
		}

		if (m_SelectPoolIconCtrl == null)
		{
			m_SelectPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_EquipIconParents[1]);
		}

		if (m_CharaPoolIconCtrl == null)
		{
			m_CharaPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_EquipIconParents[2]);
		}

		// Both accessory icons receive the same category: 2 when the deciding accessory IsEquip,
		// otherwise 1. For example, with no selected accessory and a null slot accessory, the
		// result is 1.
		int category_type = 0;
		// When removing, the slot accessory picks the category; with neither accessory set the
		// category is not used.
		if (m_SelectAccessoryVO == null)
		{
			if (m_SlotAccessoryVO != null && m_SlotAccessoryVO.IsEquip())
			{
				category_type = 2;	// 非装着 + 装着
			}
			else
			{
				category_type = 1;	// 非装着 + スキル
			}
		}
		else
		{
			if (m_SelectAccessoryVO.IsEquip())
			{
				category_type = 2;	// 装着 + 装着
			}
			else
			{
				category_type = 1;	// 装着 + スキル
			}
		}

		//装着済みアクセサリ
		if (m_SlotAccessoryVO != null)
		{
			m_EquipIconParents[0].gameObject.SetActive(true);

			CharacterType character_type = CharacterType.UNDEFINED;
			// A character type is applied only for the equipment category; a chara_type_group of 0
			// leaves it UNDEFINED.
			if (category_type == 2)
			{
				if (m_SlotAccessoryVO.m_accessory_mast_VO.chara_type_group != 0)
				{
					character_type = (CharacterType) m_SlotAccessoryVO.m_accessory_mast_VO.chara_type_group;
				}
			}

			m_SlotPoolIconCtrl.Initialize(
				category_type,
				m_SlotAccessoryVO.accessory_id,
				null,
				(RarityType) (int) m_SlotAccessoryVO.m_accessory_mast_VO.rarity,
				(Element) (int) m_SlotAccessoryVO.m_accessory_mast_VO.element_type,
				character_type,
				CharacterStatusType.None,
				string.Empty,
				"normal",
				false
				);
		}
		else
		{
			// Hiding the parent also hides any icon left initialized from an earlier call.
			m_EquipIconParents[0].gameObject.SetActive(false);
		}

		//選択したアクセサリ
		if (m_SelectAccessoryVO != null)
		{
			m_EquipIconParents[1].gameObject.SetActive(true);

			CharacterType character_type = CharacterType.UNDEFINED;
			if (category_type == 2)
			{
				if (m_SelectAccessoryVO.m_accessory_mast_VO.chara_type_group != 0)
				{
					character_type = (CharacterType) m_SelectAccessoryVO.m_accessory_mast_VO.chara_type_group;
				}
			}

			m_SelectPoolIconCtrl.Initialize(
				category_type,
				m_SelectAccessoryVO.accessory_id,
				null,
				(RarityType) (int) m_SelectAccessoryVO.m_accessory_mast_VO.rarity,
				(Element) (int) m_SelectAccessoryVO.m_accessory_mast_VO.element_type,
				character_type,
				CharacterStatusType.None,
				string.Empty,
				"normal",
				false
				);
		}
		else
		{
			m_EquipIconParents[1].gameObject.SetActive(false);
		}

		//装着キャラ
		if (m_SelectAccessoryVO != null && m_SelectAccessoryVO.is_busy)
		{
			// The wearer icon is shown only when the selected accessory is_busy, meaning it is
			// already on some character.
			m_EquipIconParents[2].gameObject.SetActive(true);

			// 装着キャラのIDよりマスタ情報取得
			string equip_chara_group_id = m_SelectAccessoryVO.equip_chara_group_id;
			// When the looked-up master is null, the parent stays active but the icon is not
			// initialized.
			global::chara_mast_VO chara_mast_VO = SVO.chara_list.GetCharaVOByCharaGroupId(equip_chara_group_id).m_chara_mast_VO;

			if (chara_mast_VO != null)
			{
				// A temporary CharaVO is built so that GetClientMaster can fill m_CharacterType
				// for the icon.
				CharaVO charaVO = new CharaVO();
				charaVO.chara_id = chara_mast_VO.chara_id;
				charaVO.GetClientMaster();

				// Category 0 together with CharacterStatusType.Equip and the character's name
				// marks this as an equipped-character icon rather than an accessory.
				m_CharaPoolIconCtrl.Initialize(
					0,
					charaVO.chara_id,
					null,
					(RarityType) (int) chara_mast_VO.rarity,
					(Element) (int) chara_mast_VO.element_type,
					charaVO.m_CharacterType,
					CharacterStatusType.Equip,
					chara_mast_VO.chara_name,
					"normal",
					false
					);
			}
		}
		else
		{
			m_EquipIconParents[2].gameObject.SetActive(false);
		}
	}

	//====================================================================================================
	//アクセサリーのステータスの情報を設定
	//====================================================================================================
	private void SetAccessoryInfo(AccessoryVO accessoryVO, bool isSkillStatus, int index)
	{
		// An empty column is left as it is; SetInformation has already hidden its content object.
		if (accessoryVO == null)
		{
			return;
		}

		// 名前
		m_ItemNames[index].text = accessoryVO.m_accessory_mast_VO.accessory_name;

		// レベル
		m_LevelNumbers[index].text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_LEVEL_DISPLAY"), accessoryVO.level.ToString(), accessoryVO.max_level.ToString());

		//経験値
		float exp_bar = 0f;
		long current_total_exp = 0L;
		long max_total_exp = 0L;
		// GetExpBarParam fills the bar fraction and the current and next-level total experience
		// through ref.
		AccessoryUtil.GetExpBarParam(accessoryVO, ref exp_bar, ref current_total_exp, ref max_total_exp);

		// At max level the bar is forced full and the label cleared, ignoring the computed values.
		// Otherwise the label shows the remaining experience; for example, current 1200 and max
		// 1500 displays 300.
		if (accessoryVO.level == accessoryVO.max_level)
		{
			m_ExpBarMasks[index].fillAmount = 1.0f;
			m_ExpNumbers[index].text = string.Empty;
		}
		else
		{
			m_ExpBarMasks[index].fillAmount = exp_bar;
			m_ExpNumbers[index].text = string.Format(text_mast_Proxy.Get_string("CHARACTER_INFO_BOARD_NEXT_LEVEL_LABEL"), (max_total_exp - current_total_exp).ToString());
		}

		//アクセサリーの説明
		string description = accessoryVO.accessory_desc;
		// The text is cleared rather than left alone so a previous accessory's description does
		// not remain.
		if(StringExtension.IsNullOrNullStringOrEmpty(description) == true)
		{
			m_Explains[index].text = string.Empty;
		}
		else
		{
			m_Explains[index].text = description;
		}

		//3パラメータ
		if (isSkillStatus)
		{
			//スキルの場合
			if (accessoryVO.m_accessory_mast_VO.accessory_skill_type == 2 || accessoryVO.m_accessory_mast_VO.accessory_skill_type == 3)
			{
				// Skill types 2 and 3 show the "nothing" placeholder instead of a power value.
				m_POWNumbers[index].text = text_mast_Proxy.Get_string("PARAM_NOTHING");
			}
			else
			{
				m_POWNumbers[index].text = accessoryVO.current_power.ToStringParam(true, true);
			}

			// Buff time and cooldown use the seconds formatter, while power and count use the
			// plain parameter formatter.
			m_EffectiveTimeNumbers[index].text	= accessoryVO.current_buff_time.ToStringSecondParam(true);
			m_StockNumbers[index].text			= accessoryVO.current_count.ToStringParam(true, true);
			m_CoolTimeNumbers[index].text		= accessoryVO.current_cooltime.ToStringSecondParam(true);
		}
		else
		{
			//装備品の場合
			m_HPNumbers[index].text				= accessoryVO.current_hp.ToStringParam(true, true);
			m_OffenceNumbers[index].text		= accessoryVO.current_attack.ToStringParam(true, true);
			m_DefenseNumbers[index].text		= accessoryVO.current_defense.ToStringParam(true, true);
			// Tech and luck use their own formatters, unlike the other four stats.
			m_TechNumbers[index].text			= accessoryVO.current_tech.ToStringAcceTech(true, true);
			m_LuckNumbers[index].text			= accessoryVO.current_luck.ToStringLuck(true, true);
			m_SpeedNumbers[index].text			= accessoryVO.current_speed.ToStringParam(true, true);

			//加護テキスト
			string protectionText = accessoryVO.protection_desc;
			if(StringExtension.IsNullOrNullStringOrEmpty(protectionText) == true)
			{
				// When there is no protection text, a placeholder is shown instead of an empty
				// field.
				m_PassivelDescriptions[index].text = text_mast_Proxy.Get_string("PROTECTION_NOTHING");
			}
			else
			{
				m_PassivelDescriptions[index].text = protectionText;
			}
		}
	}

	//====================================================================================================
	//星アイコンの設定
	//====================================================================================================
	private void SetStarIcon(AccessoryVO accessoryVO, bool isSlot)
	{
		if (accessoryVO == null)
		{
			return;
		}

		// limit_over cast to int is the number of stars lit, starting at index 0; for example, 2
		// lights stars 0 and 1.
		int star_num = (int) accessoryVO.limit_over;

		for (int i = 0; i < star_num; i++)
		{
			if (isSlot)
			{
				m_SlotStars[i].enabled = true;
			}
			else
			{
				m_SelectStars[i].enabled = true;
			}
		}
	}

	//====================================================================================================
	//装着確認のテキスト設定
	//====================================================================================================
	private void SetConfirmText()
	{
		// Reset on every call so the flag reflects only the current selection, including the
		// removal case.
		isAlreadyEquip = false;

		//装着を解除する場合
		if (m_SelectAccessoryVO == null)
		{
			// In the removal case the text color is left as it was.
			m_ConfirmText.text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_REMOVE_MESSAGE");
			return;
		}

		//他のキャラクターが装着している場合
		if (StringExtension.IsNullOrNullStringOrEmpty(m_SelectAccessoryVO.equip_chara_group_id) == false)
		{
			// Red is used whenever the selected accessory already has a wearer, whether that
			// wearer is this character or another.
			m_ConfirmText.color = Color.red;

			//すでに装着している場合
			if (m_SelectAccessoryVO.equip_chara_group_id == global::SVO.on_view_chara.chara_group_id)
			{
				// The wearer's group id is compared with the character being viewed.
				isAlreadyEquip = true;
				m_ConfirmText.text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_CONFORM_ALREADY_EQUIP");
			}
			else
			{
				m_ConfirmText.text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_CONFORM_SWAP_ACCESSORY");
			}

			return;
		}

		//なんでもない場合
		m_ConfirmText.color = Color.white;
		// White with the plain confirmation is used when nobody wears the selected accessory.
		m_ConfirmText.text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_DIALOG_CONFIRM_MESSAGE");

		return;
	}
}
