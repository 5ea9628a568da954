/*
 * Models one owned accessory: its unique and master ids, level, experience, limit-over count,
 * flags and equipping character, plus master data that GetClientMaster loads by accessory_id. The
 * name, description, element, type and skill-kind members read that master record directly, so
 * GetClientMaster must run first. CalculateParameterByLevel returns 0 until then. The current_*
 * properties all go through CalculateParameterByLevel, which uses the equipping character's level
 * and rank, and adds its revise values, when this object is that character's default accessory.
 */
using GuardProperty;
using System;
using System.Collections.Generic;

public class AccessoryVO
{
	/// <summary>
	/// Compared with the master accessory_type in IsSkill and IsEquip.
	/// </summary>
	public const string TYPE_EQU = "equ" ;
	public const string TYPE_SKL = "skl" ;
	public const string SUB_TYPE_NOR = "nor";        //通常
	public const string SUB_TYPE_EXP = "exp" ;              //経験値用
	public const string SUB_TYPE_RNK = "rnk" ;              //ランクアップ用

	/// <summary>
	/// Rarity values step by 10 from N to UR.
	/// </summary>
	public const int RARITY_N = 10;
	public const int RARITY_R = 20;
	public const int RARITY_SR = 30;
	public const int RARITY_UR = 40;
	//パラメータ種類
	public const int PARAM_HP = 0;
	public const int PARAM_ATTACK = 1;
	public const int PARAM_DEFENSE = 2;
	public const int PARAM_SPEED = 3;
	public const int PARAM_TECH = 4;
	public const int PARAM_LUCK = 5;
	public const int PARAM_COOL_TIME = 6;
	public const int PARAM_POWER = 7;
	public const int PARAM_CRITICAL = 8;
	public const int PARAM_REVISION = 9;
	public const int PARAM_COUNT = 10;
	public const int PARAM_BUFF_TIME = 11;
	public const int PARAM_PASSIVE_BUFF_PARAM1 = 12;
	public const int PARAM_PASSIVE_BUFF_PARAM2 = 13;
	public const int PARAM_PASSIVE_BUFF_PARAM3 = 14;
	public const int PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM1 = 15;
	public const int PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM2 = 16;
	public const int PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM3 = 17;

	/// <summary>
	/// Matches the three index cases, 0 to 2, handled by the passive buff getters.
	/// </summary>
	public const int PASSIVE_BUFF_NUM = 3;

	// ワザ…0、自動発動(敵に対して)
	public const int SKILL_TYPE_ATTACK = 0;
	// アシスト…1、自動発動(自陣左右キャラ)
	public const int SKILL_TYPE_SUPPORT = 1;
	// ワザ…2、自動発動(敵に対して・演出無し)
	public const int SKILL_TYPE_ATTACK_NO_DISPLAY_EFFECT = 2;
	// アシスト…3、自動発動(自陣左右キャラ・演出無し)
	public const int SKILL_TYPE_SUPPORT_NO_DISPLAY_EFFECT = 3;

	/// <summary>
	/// level and limit_over are stored in these GuardInt and GuardUint objects instead of
	/// auto-properties, and their getters cast the stored value back to int or uint. Field
	/// initializers run for both constructors, so both values start at 0.
	/// </summary>
	private GuardInt level_guard_param = new GuardInt(0);
	private GuardUint limit_over_param = new GuardUint(0);
	
	public AccessoryVO()
	{
		accessory_uqid = 0;
		accessory_id = string.Empty;
		is_protect = false;
		is_busy = false;
		// With no other data, the acquisition time defaults to the Unix epoch in UTC.
		get_time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		level = 0;
		max_level = 0;
		exp = 0;
		exp_table = new List<long>();
		material_exp = 0;
		sale_price = 0;
		m_AccessoryPowerUpCheckVO = new AccessoryPowerUpCheckVO();
		m_AccessoryLimitOverCheckVO = new AccessoryLimitOverCheckVO();
		limit_over = 0;
		max_limit_over = 0;
		equip_chara_group_id = null;
		evolution_accessory_id = string.Empty;
		m_accessory_mast_VO = null;
		m_accessory_resonance_mast_VOs = null;
		count = 0;
	}

	/// <summary>
	/// Builds a light entry from an id and a count, and a count of 0 becomes 1. Unlike the
	/// parameterless constructor, it leaves exp_table, both check objects and every string other
	/// than accessory_id at their type defaults, which is null for references.
	/// </summary>
	public AccessoryVO(string id, int cnt)
	{
		accessory_id = id;
		count = cnt;

		if (count == 0)
		{
			count = 1;
		}
	}

	/// <summary>
	/// アクセサリUQID
	/// </summary>
	public long accessory_uqid
	{
		get;
		set;
	}

	/// <summary>
	/// アクセサリID
	/// </summary>
	public string accessory_id
	{
		get;
		set;
	}

	// 保護している場合はtrue
	public bool is_protect
	{
		get;
		set;
	}

	// 他の機能でビジー状態の場合はtrue
	public bool is_busy
	{
		get;
		set;
	}

	/// <summary>
	/// 入手日時
	/// </summary>
	public DateTime get_time
	{
		get;
		set;
	}

	/// <summary>
	/// アクセサリのレベル
	/// </summary>
	public int level
	{
		get
		{
			return (int)level_guard_param;
		}
		set
		{
			level_guard_param.Value = value;
		}
	}

	/// <summary>
	/// アクセサリの最大レベル
	/// </summary>
	public int max_level
	{
		get;
		set;
	}
	
	/// <summary>
	/// アクセサリの経験値
	/// </summary>
	public long exp
	{
		get;
		set;
	}

	/// <summary>
	/// 経験値テーブル
	/// </summary>
	public List<long> exp_table
	{
		get;
		set;
	}

	/// <summary>
	/// 強化素材の経験値
	/// </summary>
	public ulong material_exp
	{
		get;
		set;
	}

	/// <summary>
	/// アクセサリの売却価格
	/// </summary>
	public int sale_price
	{
		get;
		set;
	}

	/// <summary>
	/// 装備しているキャラクター
	/// </summary>
	public CharaVO chara_VO
	{
		get;
		set;
	}

	/// <summary>
	/// 個数
	/// </summary>
	public int count
	{
		get;
		set;
	}

	/// <summary>
	/// パワーアップチェック情報
	/// </summary>
	public AccessoryPowerUpCheckVO m_AccessoryPowerUpCheckVO
	{
		get;
		set;
	}

	/// <summary>
	/// 限界突破チェック情報
	/// </summary>
	public AccessoryLimitOverCheckVO m_AccessoryLimitOverCheckVO
	{
		get;
		set;
	}

	/// <summary>
	/// プレゼントID
	/// </summary>
	public long present_id
	{
		get;
		set;
	}

	/// <summary>
	/// 更新日時が存在するかどうか
	/// </summary>
	public bool has_expire_time
	{
		get;
		set;
	}

	// 限界突破した回数
	public uint limit_over
	{
		get
		{
			return (uint)limit_over_param;
		}
		set
		{
			limit_over_param.Value = value;
		}
	}

	// 限界突破できる回数の最大値
	public int max_limit_over
	{
		get;
		set;
	}

	/// <summary>
	/// 装備しているキャラクター
	/// </summary>
	public string equip_chara_group_id
	{
		get;
		set;
	}

	/// <summary>
	/// 進化したアクセサリID
	/// </summary>
	public string evolution_accessory_id
	{
		get;
		set;
	}

	/// <summary>
	/// Set only by GetClientMaster and null before that, so CalculateParameterByLevel returns 0 and
	/// the master-reading properties throw NullReferenceException.
	/// </summary>
	public accessory_mast_VO m_accessory_mast_VO
	{
		get;
		private set;
	}

	/// <summary>
	/// Resonance entries for this accessory_id, also filled by GetClientMaster; protection_desc,
	/// HasPassiveBuff and IsPassiveBuffEnable read it directly, so they need GetClientMaster first.
	/// </summary>
	public List<accessory_resonance_mast_VO> m_accessory_resonance_mast_VOs
	{
		get;
		private set;
	}

	////////////////// アクセサリマスター
	public string accessory_name
	{
		get
		{
			return m_accessory_mast_VO.accessory_name;
		}
	}

	public string accessory_desc
	{
		get
		{
			// Turns each two-character backslash-n sequence in the master text into a real line
			// break.
			return m_accessory_mast_VO.accessory_desc.Replace("\\n", "\n");
		}
	}

	public string protection_desc
	{
		get
		{
			//共鳴アクセサリの場合は専用文言をだす
			if(m_accessory_resonance_mast_VOs.Count > 0)
			{
				// When any resonance entry exists, the master's protection text is replaced by the
				// text that text_mast_Proxy returns for a fixed key.
				return text_mast_Proxy.Get_string ( "ACCESSORY_RESONANCE_PROTECTION_DESC" );
			}
			return m_accessory_mast_VO.protection_desc.Replace("\\n", "\n");
		}
	}

	public Element element
	{
		get
		{
			// The master element_type is converted to int before the cast to Element.
			return (Element)(int)m_accessory_mast_VO.element_type;
		}
	}

	/// <summary>
	/// GetClientMaster fills this by splitting the master attack_elements string on commas, so
	/// "a,b" gives two entries; it stays null when that string fails the
	/// StringExtension.IsNullOrNullStringOrEmpty check.
	/// </summary>
	public string[] attack_elements
	{
		get;
		private set;
	}

	public CharacterType character_type
	{
		get
		{
			return (CharacterType)m_accessory_mast_VO.chara_type_group;
		}
	}
	
	public bool is_attack_skill
	{
		get
		{
			// Skill types 0 and 2 count as attack, and 1 and 3 count as support in
			// is_support_skill; 2 and 3 are the no-display variants tested by
			// is_no_display_effect_value.
			return m_accessory_mast_VO.accessory_skill_type == SKILL_TYPE_ATTACK || 
				m_accessory_mast_VO.accessory_skill_type == SKILL_TYPE_ATTACK_NO_DISPLAY_EFFECT;
		}
	}

	public bool is_support_skill
	{
		get
		{
			return m_accessory_mast_VO.accessory_skill_type == SKILL_TYPE_SUPPORT || 
				m_accessory_mast_VO.accessory_skill_type == SKILL_TYPE_SUPPORT_NO_DISPLAY_EFFECT;
		}
	}

	public bool is_no_display_effect_value
	{
		get
		{
			return m_accessory_mast_VO.accessory_skill_type == SKILL_TYPE_ATTACK_NO_DISPLAY_EFFECT ||
					m_accessory_mast_VO.accessory_skill_type == SKILL_TYPE_SUPPORT_NO_DISPLAY_EFFECT;
		}
	}
	// 現在の攻撃力
	public int current_attack
	{
		get
		{
			// Each integer stat truncates the float result toward zero, so 12.9 becomes 12.
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_ATTACK);
		}
	}

	// 現在の防御力
	public int current_defense
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_DEFENSE);
		}
	}

	// 現在のHP
	public int current_hp
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_HP);
		}
	}
	
	// 現在の技
	public int current_tech
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_TECH);
		}
	}

	// 現在の速さ
	public int current_speed
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_SPEED);
		}
	}

	// 現在の運
	public int current_luck
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_LUCK);
		}
	}

	// 現在の総合力
	public int current_total
	{
		// Adds three stats that were each truncated already, so attack 10.7, defense 5.6 and HP
		// 100.9 give 10 + 5 + 100 = 115.
		get
		{
			// 総合力はATK + DEF + HP
			return this.current_attack + this.current_defense + this.current_hp;
		}
	}

	// 現在のクールタイム
	public float current_cooltime
	{
		get
		{
			// Cool time stays a float and, unlike the integer stats, is not truncated.
			return this.CalculateParameterByLevel(AccessoryVO.PARAM_COOL_TIME);
		}
	}

	// 現在のパワー値
	public int current_power
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_POWER);
		}
	}
	// 現在のリビジョン値
	public int current_revision
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_REVISION);
		}
	}

	// 現在のクリティカル値
	public int current_critical
	{
		get
		{
			return (int)this.CalculateParameterByLevel(AccessoryVO.PARAM_CRITICAL);
		}
	}
	// 現在バフ時間
	public float current_buff_time
	{
		get
		{
			return this.CalculateParameterByLevel(AccessoryVO.PARAM_BUFF_TIME);
		}
	}

	// 現在の同時攻撃数
	public int current_count
	{
		get
		{
			return (int)this.CalculateParameterByLevel(PARAM_COUNT);
		}
	}

	public void GetClientMaster()
	{
		// Loads the master record and the resonance list for the current accessory_id. Call this
		// again after changing accessory_id, because no other member refreshes them.
		m_accessory_mast_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(this.accessory_id);
		m_accessory_resonance_mast_VOs = accessory_resonance_mast_Proxy.Get(this.accessory_id);

		if (!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.attack_elements))
		{
			this.attack_elements = m_accessory_mast_VO.attack_elements.Split(new char[]{','});
		}
	}

	/// <summary>
	/// レベルをもとにパラメータを割り出す
	/// </summary>
	/// <param name="parameterType">パラメータ種類</param>
	/// <param name="a_level">レベル(負数なら現在のレベル)</param>
	/// <param name="a_limit_over">限界突破回数(負数なら現在の回数)</param>
	/// <returns>パラメータの割り出した結果</returns>
	public float CalculateParameterByLevel(int parameterType, int a_level = -1, int a_limit_over = -1)
	{
		// Without master data every parameter is 0, and so is any parameterType the switch below
		// does not handle.
		if (m_accessory_mast_VO == null)
		{
			return 0.0f;
		}

		float returnValue = 0.0f;
		int target_level = this.level;

		// A non-negative a_level is used as given, which lets callers preview another level. A
		// negative one picks the character's level for a default accessory and this accessory's
		// own level otherwise.
		if (a_level >= 0)
		{
			target_level = a_level;
		}
		else
		{
			if (IsCharaDefaultAccessory())
			{
				target_level = this.chara_VO.level;
			}
			else
			{
				target_level = this.level;
			}
		}
	
		int target_limit_over;
		// The same rule picks the limit-over count, taking the character's chara_rank for a
		// default accessory.
		if (a_limit_over >= 0)
		{
			target_limit_over = a_limit_over;
		}
		else
		{
			if (IsCharaDefaultAccessory())
			{
				target_limit_over = this.chara_VO.chara_rank;
			}
			else
			{
				target_limit_over = (int)this.limit_over;
			}
		}

		switch (parameterType)
		{
			case PARAM_HP:
				// Growth stats come from GrowthUtil.CalcParamByGrowthId with the master default,
				// max, growth id and target level; limit-over does not affect them.
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.hp_default, m_accessory_mast_VO.hp_max, m_accessory_mast_VO.hp_growth_id, target_level);
				break;
			case PARAM_ATTACK:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.attack_default, m_accessory_mast_VO.attack_max, m_accessory_mast_VO.attack_growth_id, target_level);
				break;
			case PARAM_DEFENSE:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.defense_default, m_accessory_mast_VO.defense_max, m_accessory_mast_VO.defense_growth_id, target_level);
				break;
			case PARAM_TECH:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.tech_default, m_accessory_mast_VO.tech_max, m_accessory_mast_VO.tech_growth_id, target_level);
				break;
			case PARAM_SPEED:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.speed_default, m_accessory_mast_VO.speed_max, m_accessory_mast_VO.speed_growth_id, target_level);
				break;
			case PARAM_LUCK:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.luck_default, m_accessory_mast_VO.luck_max, m_accessory_mast_VO.luck_growth_id, target_level);
				break;
			case PARAM_COOL_TIME:
				// Cool time falls linearly with limit-over: default 10, add 0.5 and limit-over 2
				// give 10 minus 1, which is 9. A default accessory then subtracts the character's
				// cool-time revise value.
				returnValue = m_accessory_mast_VO.cooltime_default - (m_accessory_mast_VO.cooltime_add * target_limit_over);
				if (IsCharaDefaultAccessory())
				{
					returnValue -= chara_VO.GetReviseValue(CharaReviseType.CHAR_SKILL_COOL_TIME_DOWN);
				}
				break;
			case PARAM_POWER:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.power_default, m_accessory_mast_VO.power_max, m_accessory_mast_VO.power_growth_id, target_level);
				// キャラが装備している場合は、その補正値を計算する
				if (IsCharaDefaultAccessory())
				{
					// The revise value is a percentage, so power 200 with a revise of 10 becomes
					// 200 + 200 times 10 / 100, which is 220.
					returnValue += returnValue * chara_VO.GetReviseValue(CharaReviseType.CHAR_SKILL_POWER_UP) / 100f;
				}
				break;
			case PARAM_CRITICAL:
				returnValue = GrowthUtil.CalcParamByGrowthId(m_accessory_mast_VO.critical_default, m_accessory_mast_VO.critical_max, m_accessory_mast_VO.critical_growth_id, target_level);
				break;
			case PARAM_REVISION:
				// The float master values are scaled by 10000 into ints for the growth call and
				// then scaled back, keeping four decimal places. For example, 0.15 goes in as
				// 1500, and a result of 1725 comes back as 0.1725.
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.revision_default * 10000f), (int)(m_accessory_mast_VO.revision_max * 10000f), 
				                                                       m_accessory_mast_VO.revision_growth_id, target_level) / 10000f;

				// As with power, a default accessory gets the character's percentage boost on top.
				if (IsCharaDefaultAccessory())
				{
					// キャラが装備している場合は、その補正値を計算する
					returnValue += returnValue * chara_VO.GetReviseValue(CharaReviseType.CHAR_SKILL_POWER_UP) / 100f;
				}
				break;
			case PARAM_COUNT:
				// Count grows by count_add per limit-over and is truncated to int: default 1, add
				// 1 and limit-over 3 give 4. A default accessory then adds the character's revise
				// value.
				returnValue = (int)(m_accessory_mast_VO.count_default + (m_accessory_mast_VO.count_add * target_limit_over));
				if (IsCharaDefaultAccessory())
				{
					returnValue += chara_VO.GetReviseValue(CharaReviseType.CHAR_SKILL_NUM);
				}
				break;
			case PARAM_BUFF_TIME:
				// Uses the same scaling by 10000 as revision, and the character's buff-time revise
				// is added directly, not as a percentage.
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.buff_time_default * 10000f), (int)(m_accessory_mast_VO.buff_time_max * 10000f), m_accessory_mast_VO.buff_time_growth_id, target_level) / 10000f;
				if (IsCharaDefaultAccessory())
				{
					returnValue += chara_VO.GetReviseValue(CharaReviseType.CHAR_SKILL_BUFF_TIME_ADD_UP);
				}
				break;
			case PARAM_PASSIVE_BUFF_PARAM1:
				// Each passive value is the scaled growth result plus limit_add per limit-over, so
				// a growth result of 0.2 with limit_add 0.05 and limit-over 2 gives 0.3. The five
				// cases below follow the same pattern.
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.buff_param * 10000f), (int)(m_accessory_mast_VO.buff_param_max * 10000f),  m_accessory_mast_VO.buff_param_growth_id, target_level) / 10000f + (m_accessory_mast_VO.buff_param_limit_add * target_limit_over);
				break;
			case PARAM_PASSIVE_BUFF_PARAM2:
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.buff_param2 * 10000f), (int)(m_accessory_mast_VO.buff_param2_max * 10000f),  m_accessory_mast_VO.buff_param2_growth_id, target_level) / 10000f + (m_accessory_mast_VO.buff_param2_limit_add * target_limit_over);
				break;
			case PARAM_PASSIVE_BUFF_PARAM3:
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.buff_param3 * 10000f), (int)(m_accessory_mast_VO.buff_param3_max * 10000f),  m_accessory_mast_VO.buff_param3_growth_id, target_level) / 10000f + (m_accessory_mast_VO.buff_param3_limit_add * target_limit_over);
				break;
			case PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM1:
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.chara_type_buff_param * 10000f), (int)(m_accessory_mast_VO.chara_type_buff_param_max * 10000f),  m_accessory_mast_VO.chara_type_buff_param_growth_id, target_level) / 10000f + (m_accessory_mast_VO.chara_type_buff_param_limit_add * target_limit_over);
				break;
			case PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM2:
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.chara_type_buff_param2 * 10000f), (int)(m_accessory_mast_VO.chara_type_buff_param2_max * 10000f),  m_accessory_mast_VO.chara_type_buff_param2_growth_id, target_level) / 10000f + (m_accessory_mast_VO.chara_type_buff_param2_limit_add * target_limit_over);
				break;
			case PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM3:
				returnValue = (float)GrowthUtil.CalcParamByGrowthId((int)(m_accessory_mast_VO.chara_type_buff_param3 * 10000f), (int)(m_accessory_mast_VO.chara_type_buff_param3_max * 10000f),  m_accessory_mast_VO.chara_type_buff_param3_growth_id, target_level) / 10000f + (m_accessory_mast_VO.chara_type_buff_param3_limit_add * target_limit_over);
				break;
		}

		return returnValue;
	}

	private bool IsCharaDefaultAccessory()
	{
		// Casting both sides to object forces a reference comparison, so only this exact instance
		// set as the character's accessory_default counts.
		return this.chara_VO != null && (object)this.chara_VO.accessory_default == (object)this;
	}

	/// <summary>
	/// スキルかどうか
	/// </summary>
	/// <returns>trueならスキル</returns>
	public bool IsSkill()
	{
		return (m_accessory_mast_VO.accessory_type == AccessoryVO.TYPE_SKL);
	}

	public bool IsEquip()
	{
		return (m_accessory_mast_VO.accessory_type == AccessoryVO.TYPE_EQU);
	}
	
	/// <summary>
	/// 各種パッシブバフを持つかどうか
	/// 全てのアクセサリーは共鳴する可能性があるのでこの条件を通す
	/// </summary>
	/// <returns>バフがあるならtrue</returns>
	public bool HasPassiveBuff()
	{
		// True when any of the six master buff ids passes StringExtension's non-empty check, or
		// when at least one resonance entry exists.
		if(!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.buff_id) ||
			!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.buff_id2) ||
			!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.buff_id3) ||
			!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.chara_type_buff_id) ||
			!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.chara_type_buff_id2) ||
			!StringExtension.IsNullOrNullStringOrEmpty(m_accessory_mast_VO.chara_type_buff_id3) ||
            m_accessory_resonance_mast_VOs.Count > 0)
		{
			return true;
		} 

		return false;
	}

	/// <summary>
	/// 共鳴条件にあったキャラクターかどうかを返す
	/// </summary>
	/// <returns><c>true</c>, if passive buff enable was ised, <c>false</c> otherwise.</returns>
	/// <param name="charaID">Chara I.</param>
	public bool IsPassiveBuffEnable(string charaID)
	{
        // Matches charaID exactly against each resonance entry's chara_id; an empty resonance list
        // gives false.
        return m_accessory_resonance_mast_VOs.Exists((x) => { return x.chara_id == charaID; });
    }

	/// <summary>
	/// 指定したパッシブバフIDを返す
	/// </summary>
	/// <returns>The passive buff ID.</returns>
	/// <param name="index">Index.</param>
	public string GetPassiveBuffID(int index)
	{
		// Indices 0 to 2 select buff_id, buff_id2 and buff_id3; any other index falls back to
		// buff_id.
		switch(index)
		{
			case 0:
				return m_accessory_mast_VO.buff_id;
			case 1:
				return m_accessory_mast_VO.buff_id2;
			case 2:
				return m_accessory_mast_VO.buff_id3;
		}

		return m_accessory_mast_VO.buff_id;
	}

	/// <summary>
	/// 現在のパッシブバフパラメーターを計算
	/// </summary>
	/// <returns>The current buff params.</returns>
	/// <param name="index">Index.</param>
	public float GetCurrentBuffParams(int index)
	{
		// Uses the same index mapping as GetPassiveBuffID, so an index outside 0 to 2 gives the
		// first buff's value.
		switch(index)
		{
			case 0:
				return CalculateParameterByLevel(PARAM_PASSIVE_BUFF_PARAM1);
			case 1:
				return CalculateParameterByLevel(PARAM_PASSIVE_BUFF_PARAM2);
			case 2:
				return CalculateParameterByLevel(PARAM_PASSIVE_BUFF_PARAM3);
		}

		return CalculateParameterByLevel(PARAM_PASSIVE_BUFF_PARAM1);
	}
	
	/// <summary>
	/// 指定したパッシブバフキャラタイプIDを返す
	/// </summary>
	/// <returns>The passive buff ID.</returns>
	/// <param name="index">Index.</param>
	public string GetCharaTypeBuffID(int index)
	{
		// Indices 0 to 2 select the three chara-type buff ids.
		switch(index)
		{
		case 0:
			return m_accessory_mast_VO.chara_type_buff_id;
		case 1:
			return m_accessory_mast_VO.chara_type_buff_id2;
		case 2:
			return m_accessory_mast_VO.chara_type_buff_id3;
		}
		
		return m_accessory_mast_VO.buff_id;
	}
	
	/// <summary>
	/// 現在のキャラタイプパッシブバフパラメーターを計算
	/// </summary>
	/// <returns>The current buff params.</returns>
	/// <param name="index">Index.</param>
	public float GetCurrentCharaTypeBuffParam(int index)
	{
		// Same index mapping as GetCurrentBuffParams, applied to the chara-type buff values; other
		// indices give the first value.
		switch(index)
		{
			case 0:
				return CalculateParameterByLevel(PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM1);
			case 1:
				return CalculateParameterByLevel(PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM2);
			case 2:
				return CalculateParameterByLevel(PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM3);
		}
		
		return CalculateParameterByLevel(PARAM_PASSIVE_CHARA_TYPE_BUFF_PARAM1);
	}
}
