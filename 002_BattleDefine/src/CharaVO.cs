/*
 * Holds one character's state (rank, level, experience tables, trust, released souls, accessory
 * slots, costume) together with the master records looked up for it, and derives its displayed and
 * battle values from both. Callers fill the state fields and then call GetClientMaster, which
 * resolves the master records by chara_id and costume_id and rebuilds the released-soul list. Most
 * computed properties dereference m_chara_mast_VO or the skill records, so they need that call
 * first. Stats add a level-based growth value, soul bonuses summed by GetReviseValue, and
 * accessory values from the slot list with an element bonus. Leader-skill lookups may borrow
 * another character's skill table from the shared SVO battle state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チャラVO
/// </summary>
public class CharaVO
{
	/// <summary>ステータス定義：通常</summary>
	public const string STATUS_NORMAL = "normal";
	/// <summary>ステータス定義：疲労</summary>
	public const string STATUS_FATIGUE = "fatigue";
	/// <summary>ステータス定義：失踪</summary>
	public const string STATUS_LEFT = "left";

	/// <summary>スロットが増える絆レベル</summary>
	public const int TRUST_LEVEL_RELEASE_SLOT4 = 10;
	/// <summary>スロットが増える絆レベル</summary>
	public const int TRUST_LEVEL_RELEASE_SLOT5 = 20;
	/// <summary>スロットが増える絆レベル</summary>
	public const int TRUST_LEVEL_RELEASE_SLOT6 = 45;

	/// <summary>
	/// Rank and level are stored only in these GuardInt wrappers; the chara_rank and level
	/// properties read them through an int cast and write them through Value, so there is no
	/// separate backing field to keep in sync.
	/// </summary>
	private GuardProperty.GuardInt chara_rank_guard_param = new GuardProperty.GuardInt(0);
	private GuardProperty.GuardInt level_guard_param = new GuardProperty.GuardInt(0);

	/// <summary>コンストラクタ</summary>
	public CharaVO()
	{
		// Every collection starts empty and every master reference starts null, so slot and soul
		// loops run zero times until data is loaded. trust_state, user_trust_state, burnish_flg,
		// count, total_power and bgm_dictionary keep their defaults; bgm_dictionary stays null
		// until GetClientMaster or GetCostumeSongName builds it.
		chara_id = string.Empty;
		chara_group_id = string.Empty;
		chara_rank = 0;
		max_chara_rank = 0;
		chara_rank_exp = 0;
		chara_rank_exp_table = new List<long>();
		is_busy = false;
		is_salvage = false;
		get_time = 0;
		level = 0;
		max_level = 0;
		exp = 0;
		exp_table = new List<long>();
		trust_level = 0;
		max_trust_level = 0;
		trust_exp = 0;
		trust_exp_table = new List<long>();
		release_soul_id = new List<string>();
		soulSheet = new List<SoulSheetVO>();
		status = string.Empty;
		slot = new List<CharaSlotVO>();
		accessory_default = new AccessoryVO();
		chara_story = new CharaStoryListVO();
		costume_id = string.Empty;
		background_id = string.Empty;
		m_chara_mast_VO = null;
		m_chara_special_skill_level_mast_VO = null;
		m_chara_leader_skill_level_mast_VOs = new List<chara_leader_skill_level_mast_VO>();
		m_chara_default_skill_mast_VO = null;
		m_chara_image_position_mast_VO = null;
		m_chara_touch_rect_mast_VOs = new List<chara_touch_rect_mast_VO>();
		m_chara_zoom_rect_mast_VOs = new List<chara_zoom_rect_mast_VO>();
		m_chara_voice_mast_VOs = new List<chara_voice_mast_VO>();
		m_chara_attack_rate_mast_VO = null;
		m_release_soul_vos = new List<chara_soul_mast_VO>();
		IsLeader = false;
		IsNew = false;
	}

	/// <summary>コピーコンストラクタ</summary>
	/// <param name="origin">コピー元</param>
	public CharaVO(CharaVO origin)
	{
		// The lists and VO objects are assigned by reference, so the copy and origin share the
		// same slot, soul and table instances, and changing one of them is seen through both.
		// bgm_dictionary, count, total_power and super_skill_attack_elements are not assigned here
		// and keep their defaults in the copy.
		chara_id = origin.chara_id;
		chara_group_id = origin.chara_group_id;
		chara_rank = origin.chara_rank;
		max_chara_rank = origin.max_chara_rank;
		chara_rank_exp = origin.chara_rank_exp;
		chara_rank_exp_table = origin.chara_rank_exp_table;
		is_busy = origin.is_busy;
		is_salvage = origin.is_salvage;
		get_time = origin.get_time;
		level = origin.level;
		max_level = origin.max_level;
		exp = origin.exp;
		exp_table = origin.exp_table;
		user_trust_state = origin.user_trust_state;
		trust_state = origin.trust_state;
		trust_level = origin.trust_level;
		max_trust_level = origin.max_trust_level;
		trust_exp = origin.trust_exp;
		trust_exp_table = origin.trust_exp_table;
		release_soul_id = origin.release_soul_id;
		soulSheet = origin.soulSheet;
		status = origin.status;
		slot = origin.slot;
		accessory_default = origin.accessory_default;
		chara_story = origin.chara_story;
		costume_id = origin.costume_id;
		background_id = origin.background_id;
		burnish_flg = origin.burnish_flg;
		m_chara_mast_VO = origin.m_chara_mast_VO;
		m_chara_special_skill_level_mast_VO = origin.m_chara_special_skill_level_mast_VO;
		m_chara_leader_skill_level_mast_VOs = origin.m_chara_leader_skill_level_mast_VOs;
		m_chara_default_skill_mast_VO = origin.m_chara_default_skill_mast_VO;
		m_chara_image_position_mast_VO = origin.m_chara_image_position_mast_VO;
		m_chara_touch_rect_mast_VOs = origin.m_chara_touch_rect_mast_VOs;
		m_chara_zoom_rect_mast_VOs = origin.m_chara_zoom_rect_mast_VOs;
		m_chara_voice_mast_VOs = origin.m_chara_voice_mast_VOs;
		m_chara_attack_rate_mast_VO = origin.m_chara_attack_rate_mast_VO;
		m_release_soul_vos = origin.m_release_soul_vos;
		IsLeader = origin.IsLeader;
		IsNew = origin.IsNew;
	}

	/// <summary>キャラクターID</summary>
	public string chara_id { get; set; }
	/// <summary>種類ID</summary>
	public string chara_group_id { get; set; }
	/// <summary>凸レベル</summary>
	public int chara_rank
	{
		get
		{
			return (int)chara_rank_guard_param;
		}
		set
		{
			chara_rank_guard_param.Value = value;
		}
	}
	/// <summary>凸MAX</summary>
	public int max_chara_rank { get; set; }
	/// <summary>凸経験値</summary>
	public long chara_rank_exp { get; set; }
	/// <summary>凸経験値テーブル</summary>
	public List<long> chara_rank_exp_table { get; set; }
	/// <summary>クエスト中かどうか</summary>
	public bool is_busy { get; set; }
	/// <summary>回収済みか</summary>
	public bool is_salvage { get; set; }
	/// <summary>入手時間</summary>
	public long get_time { get; set; }
	/// <summary>レベル</summary>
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
	/// <summary>MAXレベル</summary>
	public int max_level { get; set; }
	/// <summary>経験値</summary>
	public long exp { get; set; }
	/// <summary>経験値テーブル</summary>
	public List<long> exp_table { get; set; }
	/// <summary>絆レベル</summary>
	public int trust_level { get; set; }
	/// <summary>信頼ステータス</summary>
	public int trust_state { get; set; }
	/// <summary>ユーザー側の信頼ステータス</summary>
	public int user_trust_state { get; set; }
	/// <summary>絆レベルMAX</summary>
	public int max_trust_level { get; set; }
	/// <summary>絆経験値</summary>
	public long trust_exp { get; set; }
	/// <summary>絆経験値テーブル</summary>
	public List<long> trust_exp_table { get; set; }
	/// <summary>解放された魂ID</summary>
	public List<string> release_soul_id { get; set; }
	/// <summary>ステータス</summary>
	public string status { get; set; }
	/// <summary>デフォルトアクセサリー</summary>
	public AccessoryVO accessory_default { get; set; }
	/// <summary>アクセサリースロット</summary>
	public List<CharaSlotVO> slot { get; set; }
	/// <summary>物語状態</summary>
	public CharaStoryListVO chara_story { get; set; }
	/// <summary>costume_id</summary>
	public string costume_id { get; set; }
	/// <summary>背景id（マイページ、ボイス。旧コスチュームお礼）</summary>
	public string background_id { get; set; }
	/// <summary>ボイスキャラ曲情報</summary>
	public Dictionary<string, string> bgm_dictionary { get; set; }
	/// <summary>登場人数</summary>
	public int count { get; set; }
	/// <summary>魂シート情報</summary>
	public List<SoulSheetVO> soulSheet { get; set; }
	/// <summary>合計戦闘力</summary>
	public int total_power { get; set; }
	/// <summary>超えフラグ</summary>
	public bool burnish_flg { get; set; }

	/// <summary>キャラ属性名</summary>
	public string m_CharacterTypeString { get { return chara_sort_mast_Proxy.GetTypeNameByID(m_chara_mast_VO.chara_type); } }
	/// <summary>キャラ属性</summary>
	public CharacterType m_CharacterType { get { return chara_sort_mast_Proxy.GetMainTypeFromCharaType(m_chara_mast_VO.chara_type); } }
	/// <summary>キャラ属性のインデックス</summary>
	public int m_CharacterTypeIndex { get { return ((int)chara_sort_mast_Proxy.GetMainTypeFromCharaType(m_chara_mast_VO.chara_type)); } }
	/// <summary>キャラ属性名</summary>
	public Element element
	{
		// Scans every Element value for the one whose integer equals the master element_type;
		// Element.NON is returned when none matches. Needs m_chara_mast_VO loaded.
		get
		{
			foreach (Element type in Enum.GetValues(typeof(Element)))
			{
				if ((int)type == m_chara_mast_VO.element_type) { return type; }
			}
			return Element.NON;
		}
	}

	/// <summary>キャラクターマスタVO</summary>
	public chara_mast_VO m_chara_mast_VO { get; set; }
	/// <summary>武器スキルマスタVO</summary>
	public chara_special_skill_level_mast_VO m_chara_special_skill_level_mast_VO { get; private set; }
	/// <summary>晶殻スキルマスタVO</summary>
	public List<chara_leader_skill_level_mast_VO> m_chara_leader_skill_level_mast_VOs { get; set; }
	/// <summary>晶殻スキルマスタVO</summary>
	public accessory_mast_VO m_chara_default_skill_mast_VO { get; set; }
	/// <summary>表示座標マスタVO</summary>
	public chara_image_position_mast_VO m_chara_image_position_mast_VO { get; set; }
	/// <summary>タッチ判定範囲マスタVO</summary>
	public List<chara_touch_rect_mast_VO> m_chara_touch_rect_mast_VOs { get; set; }
	/// <summary>ズーム判定範囲マスタVO</summary>
	public List<chara_zoom_rect_mast_VO> m_chara_zoom_rect_mast_VOs { get; set; }
	/// <summary>ボイスマスタVO</summary>
	public List<chara_voice_mast_VO> m_chara_voice_mast_VOs { get; set; }
	/// <summary>キャラ別属性別倍率マスタVO</summary>
	public chara_attack_rate_mast_VO m_chara_attack_rate_mast_VO { get; set; }
	/// <summary>解放された魂マスタVO</summary>
	public List<chara_soul_mast_VO> m_release_soul_vos { get; set; }
	/// <summary>リーダーキャラかどうか</summary>
	public bool IsLeader { get; set; }
	/// <summary>新入手キャラかどうか</summary>
	public bool IsNew { get; set; }

	/// <summary>
	/// A non-empty costume_id takes priority, so voices follow the worn costume and fall back to
	/// chara_id otherwise.
	/// </summary>
	public string voice_key_id
	{
		get
		{
			if (string.IsNullOrEmpty(costume_id) == false) { return costume_id; }
			return chara_id;
		}
	}

	/// <summary> チャラの移動スピードの値をUIに表示できる値に変換する </summary>
	public static string GetCharaCalculationSpeedText(int a_speed)
	{
		const int m_MinCharaMoveSpeed = 59; //	チャラの移動スピード最低値
		const int m_MaxCharaMoveSpeed = 120;//	チャラの移動スピード最大値
		const int m_AdjustedSpeedMin = 50;  //	調整可変の最低値
		const int m_AdjustedSpeedMax = 100; //	調整可変の最大値
		const int m_RangeDiff = 61; //	最大値から最小値を引いた値

		// Maps a raw speed linearly onto the 50..100 display range using integer division.
		// Example: 59 gives 50, 120 gives 61*50/61+50 = 100, and 90 gives 1550/61 = 25, plus 50 =
		// 75. Inputs outside 59..120 are not clamped, so 30 gives -1450/61 = -23, plus 50 = 27.
		return ((a_speed - m_MinCharaMoveSpeed) * m_AdjustedSpeedMin / m_RangeDiff
				+ m_AdjustedSpeedMin).ToString();
	}

	#region ステータス計算
	/// <summary>現在の攻撃</summary>
	public int current_attack { get { return Mathf.Max(char_attack + accessory_attack, 0); } }
	/// <summary>キャラの攻撃</summary>
	public int char_attack { get { return CalculateCharStatus(ParamType.Attack); } }
	/// <summary>アクセサリー全部の攻撃</summary>
	public int accessory_attack { get { return CalculateAccessoryStatus(ParamType.Attack); } }
	/// <summary>現在の防御</summary>
	public int current_defense { get { return Mathf.Max(char_defense + accessory_defense, 0); } }
	/// <summary>キャラの防御</summary>
	public int char_defense { get { return CalculateCharStatus(ParamType.Defence); } }
	/// <summary>アクセサリー全部の防御</summary>
	public int accessory_defense { get { return CalculateAccessoryStatus(ParamType.Defence); } }
	/// <summary>現在のHP</summary>
	public int current_hp { get { return Mathf.Max(char_hp + accessory_hp, 1); } }
	/// <summary>キャラのHP</summary>
	public int char_hp { get { return CalculateCharStatus(ParamType.Hp); } }
	/// <summary>アクセサリー全部のHP</summary>
	public int accessory_hp { get { return CalculateAccessoryStatus(ParamType.Hp); } }
	/// <summary>現在の技攻撃</summary>
	public int current_tech { get { return Mathf.Max(char_tech + char_tech * accessory_tech / game_const_mast_Proxy.Get_int("PARAM_TECH_UNIT"), 0); } }
	/// <summary>キャラの技攻撃</summary>
	public int char_tech { get { return CalculateCharStatus(ParamType.Tech); } }
	/// <summary>アクセサリー全部の技攻撃</summary>
	public int accessory_tech { get { return CalculateAccessoryStatus(ParamType.Tech); } }
	/// <summary>キャラの技攻撃最大値</summary>
	public int char_max_lv_tech { get { return m_chara_mast_VO.tech_max; } }
	/// <summary>アクセサリー技攻撃全部倍率</summary>
	public float accessory_tech_rate { get { return (1 + (accessory_tech / game_const_mast_Proxy.Get_float("PARAM_TECH_UNIT"))); } }
	/// <summary>総合力</summary>
	public int current_total { get { return (current_attack + current_defense + current_hp); } }
	/// <summary>現在の移動速度</summary>
	public int current_speed { get { return Mathf.Max(char_speed + accessory_speed, 0); } }
	/// <summary>キャラの移動速度</summary>
	public int char_speed { get { return CalculateCharStatus(ParamType.Speed); } }
	/// <summary>アクセサリー全部の移動速度</summary>
	public int accessory_speed { get { return CalculateAccessoryStatus(ParamType.Speed); } }
	/// <summary>現在の運</summary>
	public int current_luck { get { return Mathf.Max(char_luck + accessory_luck, 0); } }
	/// <summary>キャラの運</summary>
	public int char_luck { get { return CalculateCharStatus(ParamType.Luck); } }
	/// <summary>アクセサリー全部の運</summary>
	public int accessory_luck { get { return CalculateAccessoryStatus(ParamType.Luck); } }
	/// <summary>限界突破回数</summary>
	public int limit_over_count
	{
		get
		{
			// Rank 1 counts as zero limit breaks, so rank 3 gives 2.
			return chara_rank - 1;
		}
	}
	#endregion

	#region スーパースキル（武器スキル）
	/// <summary>現在のスーパースキルの攻撃力</summary>
	public int current_super_skill_power
	{
		get
		{
			// The base power grows with the current level from the default and max values of the
			// weapon-skill record, then the soul percentage is added and truncated: base 1000 with
			// a revise value of 20 gives 1000 + 200 = 1200.
			int power = (int)GrowthUtil.CalcParamByGrowthId(
				m_chara_special_skill_level_mast_VO.power_default_guard,
				m_chara_special_skill_level_mast_VO.power_max_guard,
				m_chara_special_skill_level_mast_VO.power_growth_id,
				this.level);
			
			power += (int)(power * GetReviseValue(CharaReviseType.SUPER_SKILL_POWER_UP) / 100.0f);
			
			return power;
		}
	}
	/// <summary>現在のスーパースキルのゲージ増加量</summary>
	public float current_super_skill_revision
	{
		get
		{
			// The float default and max are scaled by 10000 so the integer growth routine keeps
			// four decimal places, then scaled back; 0.25 passes as 2500. The same
			// SUPER_SKILL_POWER_UP percentage as the power is then applied.
			float revision = GrowthUtil.CalcParamByGrowthId(
				(int)(m_chara_special_skill_level_mast_VO.revision_default * 10000),
				(int)(m_chara_special_skill_level_mast_VO.revision_max * 10000),
				m_chara_special_skill_level_mast_VO.revision_growth_id,
				this.level) / 10000.0f;
			revision += revision * GetReviseValue(CharaReviseType.SUPER_SKILL_POWER_UP) / 100.0f;
			return revision;
		}
	}
	/// <summary>現在のスーパースキルのバフ時間</summary>
	public float current_super_skill_buff_time
	{
		get
		{
			float buff_time = GrowthUtil.CalcParamByGrowthId(
				(int)(m_chara_special_skill_level_mast_VO.buff_time_default * 10000),
				(int)(m_chara_special_skill_level_mast_VO.buff_time_max * 10000),
				m_chara_special_skill_level_mast_VO.buff_time_growth_id,
				this.level) / 10000.0f;
			// Unlike power, this soul bonus is added as an absolute amount, not as a percentage.
			buff_time += GetReviseValue(CharaReviseType.SUPER_SKILL_BUFF_TIME_ADD_UP);
			return buff_time;
		}
	}
	/// <summary>現在のスーパースキルの最大チャージ量</summary>
	public int current_super_skill_max_charge
	{
		get
		{
			int max_charge = (int)m_chara_special_skill_level_mast_VO.max_charge;
			// The soul value is a percentage cut from the max charge, truncated to int: 100 with a
			// revise value of 10 gives 100 - 10 = 90.
			max_charge -= (int)(max_charge * GetReviseValue(CharaReviseType.SUPER_SKILL_GAUGE_MAX_DOWN) / 100.0f);
			return max_charge;
		}
	}

	/// <summary>
	/// Set only by GetClientMaster, and only when the weapon-skill record has a non-empty
	/// attack_elements string; otherwise it keeps its previous value, which is null on a new
	/// instance.
	/// </summary>
	public string[] super_skill_attack_elements {get; private set;}
	#endregion
	#region ミニキャラ（トロフィー・QuestHistoryで使用）
	/// <summary>ミニキャラの画像名を返します</summary>
	public string MiniCharaFileName
	{
		get
		{
			return m_chara_mast_VO.minichara_filename_normal;
		}
	}
	#endregion

	/// <summary>
	/// 与ダメ時の移動量の重み
	/// </summary>
	public float damage_move_weight
	{
		get
		{
			// The master weight is reduced by the soul value, then converted from percent and
			// floored at 0: 80 - 30 gives 0.5, and 80 - 100 gives 0.
			var val = GetReviseValue(CharaReviseType.MOVE_WEIGHT);
			return Mathf.Max((m_chara_mast_VO.damage_weight_default - val) / 100.0f, 0.0f);
		}
	}

	/// <summary>別のキャラかどうか</summary>
	public bool is_another_char
	{
		// True when the id differs from its group id, meaning this entry is a variant rather than
		// the base character of its group.
		get { return this.chara_group_id != this.chara_id; }
	}

	#region ユーティリティ系
	/// <summary>
	/// キャラIDからキャラをサーチ
	/// </summary>
	/// <param name="a_chara_id">キャラID</param>
	/// <returns></returns>
	public static CharaVO SerchFrom_chara_id(string a_chara_id)
	{
		// Linear scan of the global owned-character list; the first entry with an equal chara_id
		// is returned, and null is returned when none matches.
		List<CharaVO> charaList = SVO.chara_list.chara;
		for (int i = 0; i < charaList.Count; ++i)
		{
			if (charaList[i].chara_id == a_chara_id)
			{
				return charaList[i];
			}
		}
		return null;
	}
	/// <summary>
	/// マスタデータ取得し、各プロパティにセットする
	/// </summary>
	public void GetClientMaster()
	{
		// キャラクター
		m_chara_mast_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id);

		// chara_id and costume_id must be set before this call. When the character master lookup
		// finds nothing, every other master reference, the slots and the soul list are left as
		// they were.
		if (m_chara_mast_VO != null)
		{
			// デフォルトアクセサリー
			accessory_default.accessory_id	= m_chara_mast_VO.accessory_default_id;
			// The default accessory gets its id, a back-reference to this character and level 1
			// before its own GetClientMaster, which runs after these fields are filled.
			accessory_default.chara_VO		= this;
			accessory_default.level			= 1;
			accessory_default.GetClientMaster();
			// アクセサリースロット
			foreach (CharaSlotVO cs in slot) { cs.GetClientMaster(); }
			// キャラクター武器スキル
			m_chara_special_skill_level_mast_VO = chara_special_skill_level_mast_Proxy.Get_chara_special_skill_level_mast_VO_From_chara_id(chara_id);
			// Only a non-empty comma list is split; the leader-skill records that follow are
			// looked up by chara_id, while the image position, touch, zoom and voice records that
			// follow are looked up by costume_id.
			if (m_chara_special_skill_level_mast_VO.attack_elements.IsNullOrNullStringOrEmpty() == false)
			{
				super_skill_attack_elements = m_chara_special_skill_level_mast_VO.attack_elements.Split(',');
			}
			// キャラクター凸スキル
			m_chara_leader_skill_level_mast_VOs = chara_leader_skill_level_mast_Proxy.Get_chara_leader_skill_level_mast_VOs_From_chara_id(chara_id);
			// キャラクタースキル
			m_chara_default_skill_mast_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(m_chara_mast_VO.accessory_default_id);
			// 表示座標
			m_chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(costume_id);
			// タッチ判定範囲
			m_chara_touch_rect_mast_VOs = chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id(costume_id);
			// ズーム判定範囲
			m_chara_zoom_rect_mast_VOs = chara_zoom_rect_mast_Proxy.Get_chara_zoom_rect_mast_VOs_From_chara_id(costume_id);
			// ボイス
			m_chara_voice_mast_VOs = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id(costume_id);
			// キャラ別属性別倍率
			m_chara_attack_rate_mast_VO = chara_attack_rate_mast_Proxy.GetOrDefault(chara_id);
			// 解放済みの魂
			List<chara_soul_mast_VO> list = chara_soul_mast_Proxy.Get_From_soul_ids(this.release_soul_id);
			// The existing list is cleared and refilled in place, so copies that share this list
			// also see the refreshed souls. GetReviseValue reads only this list, so soul bonuses
			// reflect release_soul_id only after this step. The BGM dictionary is built last
			// because it needs the master costume ids and chara_group_id.
			m_release_soul_vos.Clear();
			m_release_soul_vos.AddRange(list);
			// ボイスキャラBGMリスト
			bgm_dictionary = GetBGMIntoDictionary();
		}
	}
	/// <summary>
	/// クエストで必要なマスタデータだけ取得し、プロパティにセットする
	/// </summary>
	public void GetClientMasterWithQuest()
	{
		// キャラクター
		m_chara_mast_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id);
		// キャラクター凸スキル
		m_chara_leader_skill_level_mast_VOs = chara_leader_skill_level_mast_Proxy.Get_chara_leader_skill_level_mast_VOs_From_chara_id(chara_id);
	}
	/// <summary>
	/// レベルに対するパラメータを計算
	/// </summary>
	/// <param name="parameterType">パラメータの種類</param>
	/// <param name="levelFor">計算するレベル</param>
	/// <returns></returns>
	public int CalculateParameterByLevel(ParamType parameterType, int levelFor = -1)
	{
		// -1 is a sentinel meaning "use the current level", so callers can ask for another level
		// without changing this object.
		if (levelFor == -1)
		{
			levelFor = this.level;
		}

		switch (parameterType)
		{
			// ParamType values without a case give 0 rather than throwing. Each listed case needs
			// m_chara_mast_VO to be loaded.
			default:
				return 0;
			case ParamType.Hp:
				return (int)GrowthUtil.CalcParamByGrowthId(m_chara_mast_VO.hp_default, m_chara_mast_VO.hp_max, m_chara_mast_VO.hp_growth_id, levelFor);
			case ParamType.Attack:
				return (int)GrowthUtil.CalcParamByGrowthId(m_chara_mast_VO.attack_default, m_chara_mast_VO.attack_max, m_chara_mast_VO.attack_growth_id, levelFor);
			case ParamType.Defence:
				return (int)GrowthUtil.CalcParamByGrowthId(m_chara_mast_VO.defense_default, m_chara_mast_VO.defense_max, m_chara_mast_VO.defense_growth_id, levelFor);
			case ParamType.Speed:
				return (int)GrowthUtil.CalcParamByGrowthId(m_chara_mast_VO.speed_default, m_chara_mast_VO.speed_max, m_chara_mast_VO.speed_growth_id, levelFor);
			case ParamType.Tech:
				return (int)GrowthUtil.CalcParamByGrowthId(m_chara_mast_VO.tech_default, m_chara_mast_VO.tech_max, m_chara_mast_VO.tech_growth_id, levelFor);
			case ParamType.Luck:
				return (int)GrowthUtil.CalcParamByGrowthId(m_chara_mast_VO.luck_default, m_chara_mast_VO.luck_max, m_chara_mast_VO.luck_growth_id, levelFor);
		}
	}
    /// <summary>
    /// リーダースキルのレベル
	/// </summary>
	public int GetLeaderSkillLevel()
    {
		// The leader skill starts at level 1 and each LEADER_SKILL_LV_UP soul raises it; a summed
		// revise value of 2 gives level 3.
		return 1 + (int)GetReviseValue(CharaReviseType.LEADER_SKILL_LV_UP);
    }

    /// <summary>
	/// 覚醒値から適正なリーダースキルマスタVOを返す
	/// </summary>
	public chara_leader_skill_level_mast_VO GetLeaderSkillByCharacterRank()
    {
		// Uses this character's own table, with no substitution from party members.
		return GetLeaderSkill(m_chara_leader_skill_level_mast_VOs, GetLeaderSkillLevel());
    }
	/// <summary>
	/// Keeps this character's computed skill level but may use another character's table, chosen by
	/// CopyChangeLeaderSkillLevelMast in the non-coop path; isFriend selects the party leader
	/// instead of the helper.
	/// </summary>
	public chara_leader_skill_level_mast_VO GetLeaderSkillByCharacterRankInBattle(bool isFriend = false)
	{
		int lv = this.GetLeaderSkillLevel();
		// Must run after the party, helper and coop state in SVO is set up, since the substitution
		// reads those objects.
		var leaderSkillLevelMast = CopyChangeLeaderSkillLevelMast(false, isFriend);
		return GetLeaderSkill(leaderSkillLevelMast, lv);
	}

	/// <summary>
	/// 任意の覚醒値から適正なリーダースキルマスタVOを返す
	/// </summary>
	public chara_leader_skill_level_mast_VO GetLeaderSkillByCharacterRank(int lv)
	{
		return GetLeaderSkill(m_chara_leader_skill_level_mast_VOs, lv);
	}

	/// <summary>
	/// Uses the coop path of CopyChangeLeaderSkillLevelMast, so the table may come from a coop
	/// party member.
	/// </summary>
	public chara_leader_skill_level_mast_VO GetLeaderSkillByCharacterRankInBattle(int lv)
	{
		var leaderSkillLevelMast = CopyChangeLeaderSkillLevelMast(true, false);
		return GetLeaderSkill(leaderSkillLevelMast, lv);
	}
	private chara_leader_skill_level_mast_VO GetLeaderSkill(List<chara_leader_skill_level_mast_VO> leaderSkillLevelMast, int lv)
	{
		// Scans from the end and returns the last entry whose chara_rank is at most lv. With ranks
		// ascending [1, 3, 5] and lv 4, index 1 (rank 3) is returned.
		for (int i = leaderSkillLevelMast.Count - 1; i >= 0; i--)
		{
			// キャラランクになるとスキル変化のテーブル
			if (leaderSkillLevelMast[i].chara_rank <= lv)
			{
				return leaderSkillLevelMast[i];
			}
		}

		// When no entry qualifies, the first entry of this character's own table is returned even
		// if a different table was passed in, so this character must have at least one
		// leader-skill record.
		return m_chara_leader_skill_level_mast_VOs[0];
	}
	/// <summary>
	/// クエストで使用するリーダースキルが変化しないように同期
	/// </summary>
	public List<chara_leader_skill_level_mast_VO> CopyChangeLeaderSkillLevelMast(bool isCoop = false, bool isFriend = false)
	{
		// 自分がリーダーじゃない場合は自分のスキル以外を指定して戦闘開始するので、自分とリーダーのスキルが一致するようにする
		if (IsCopyLeaderSkill(m_chara_leader_skill_level_mast_VOs[0])) 
		{
			// Substitution only happens when this character's first leader-skill entry is the
			// invisible type checked by IsCopyLeaderSkill; it then borrows a table that is not of
			// that type.
			if (!isCoop)
			{			
				// Outside coop and not as a friend, the helper's table is used when a helper
				// exists and its skill is not of the invisible type.
				if (!isFriend && (SVO.battle_helper != null && !IsCopyLeaderSkill(SVO.battle_helper.m_HelperChara.m_chara_leader_skill_level_mast_VOs[0])))
				{
					return SVO.battle_helper.m_HelperChara.m_chara_leader_skill_level_mast_VOs;
				}
				else if(isFriend && !IsCopyLeaderSkill(SVO.battle_party.leader_chara.m_chara_leader_skill_level_mast_VOs[0])){
					// As a friend, the battle party leader's table is used instead;
					// SVO.battle_party and its leader must exist on this path.
					return SVO.battle_party.leader_chara.m_chara_leader_skill_level_mast_VOs;
				}
			}
			else
			{
				// In coop, the first player in list order whose skill is not of the invisible type
				// supplies the table.
				var players = SVO.battle_coop_party.PlayerList;
				for (int i = 0; i < players.Count; i++)
				{
					if (!IsCopyLeaderSkill(players[i].chara.m_chara_leader_skill_level_mast_VOs[0]))
					{
						return players[i].chara.m_chara_leader_skill_level_mast_VOs;
					}
				}
			}
		}

		// Also reached when no candidate qualifies. The list instance itself is returned in every
		// path, so callers must not modify it.
		return m_chara_leader_skill_level_mast_VOs;
	}
	/// <summary>
	/// 変化するリーダースキルかどうか
	/// </summary>
	public bool IsCopyLeaderSkill(chara_leader_skill_level_mast_VO leaderSkillMast)
	{
		// Only the buff type of the record's buff is compared. The buff master lookup must return
		// a record, because its type is read right away.
		battle_buff_mast_VO buffMast = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(leaderSkillMast.buff_id, true);
		return buffMast.type == (int)BattleBuffMasterType.NVISIBLE_LEADER_SKILL_BUFF;
	}
	/// <summary>
	/// 開いているスロットの数を返す
	/// </summary>
	/// <returns></returns>
	public int GetReleasedSlotCount()
	{
		// Trust thresholds unlock slots in steps: below 10 gives FIRST, 10..19 gives SECOND,
		// 20..44 gives THIRD, and 45 or more gives FOURTH; trust 25 gives THIRD.
		if (trust_level < TRUST_LEVEL_RELEASE_SLOT4) { return (int)ReleaseSlotMax.FIRST; }
		else if (trust_level < TRUST_LEVEL_RELEASE_SLOT5) { return (int)ReleaseSlotMax.SECOND; }
		else if (trust_level < TRUST_LEVEL_RELEASE_SLOT6) { return (int)ReleaseSlotMax.THIRD; }
		return (int)ReleaseSlotMax.FOURTH;
	}

	/// <summary>
	/// 魂の復元値を計算して返す
	/// </summary>
	/// <returns></returns>
	public float GetReviseValue(CharaReviseType reviseType)
	{
		// Each revise type maps to one pair of type code and set number, and the result is the
		// summed value of released souls with that pair. Types without a case return 0.
		// CalculateCharStatus and GetAccessoryElementBonus cast ParamType-based numbers into this
		// enum, so those numbers must land on matching members.
		float a = 0;

		switch (reviseType)
		{
			case CharaReviseType.ATTACK:
				a += GetReviseValueFromType("sta", 1);
				break;
			case CharaReviseType.DEFENCE:
				a += GetReviseValueFromType("sta", 2);
				break;
			case CharaReviseType.HP:
				a += GetReviseValueFromType("sta", 3);
				break;
			case CharaReviseType.TECH:
				a += GetReviseValueFromType("sta", 4);
				break;
			case CharaReviseType.LUCK:
				a += GetReviseValueFromType("sta", 5);
				break;
			case CharaReviseType.SPEED:
				a += GetReviseValueFromType("sta", 6);
				break;
			case CharaReviseType.LEADER_SKILL_LV_UP:
				a += GetReviseValueFromType("sta", 100);
				break;
			case CharaReviseType.MOVE_WEIGHT:
				a += GetReviseValueFromType("sta", 400);
				break;
			case CharaReviseType.SWITCH_ATTACK_POWER_UP:
				a += GetReviseValueFromType("chg", 100);
				break;
			case CharaReviseType.CHAR_SKILL_POWER_UP:
				a += GetReviseValueFromType("fav", 1);
				break;
			case CharaReviseType.CHAR_SKILL_COOL_TIME_DOWN:
				a += GetReviseValueFromType("fav", 2);
				break;
			case CharaReviseType.CHAR_SKILL_NUM:
				a += GetReviseValueFromType("fav", 3);
				break;
			case CharaReviseType.SUPER_SKILL_POWER_UP:
				a += GetReviseValueFromType("fav", 4);
				break;
			case CharaReviseType.SUPER_SKILL_GAUGE_MAX_DOWN:
				a += GetReviseValueFromType("fav", 5);
				break;
			case CharaReviseType.CHAR_SKILL_BUFF_TIME_ADD_UP:
				a += GetReviseValueFromType("fav", 6);
				break;
			case CharaReviseType.SUPER_SKILL_BUFF_TIME_ADD_UP:
				a += GetReviseValueFromType("fav", 7);
				break;
			case CharaReviseType.UNLOCK_SWITCH_ATTACK:
				a += GetReviseValueFromType("chg", 1);
				break;
			case CharaReviseType.UNLOCK_CHARGE_ATTACK:
				a += GetReviseValueFromType("chr", 1);
				break;
			case CharaReviseType.UNLOCK_CHARGE_ATTACK2:
				a += GetReviseValueFromType("chr", 3);
				break;
			case CharaReviseType.UNLOCK_DASH_ATTACK:
				a += GetReviseValueFromType("dsh", 1);
				break;
			case CharaReviseType.UNLOCK_DASH:
				a += GetReviseValueFromType("dsh", 3);
				break;
			case CharaReviseType.UNLOCK_JUST_ATTACK1:
				a += GetReviseValueFromType("atk", 1);
				break;
			case CharaReviseType.UNLOCK_JUST_ATTACK2:
				a += GetReviseValueFromType("atk", 2);
				break;
			case CharaReviseType.BOW_MOVE_UP:
				a += GetReviseValueFromType("atk", 100);
				break;
			case CharaReviseType.EX_ATTACK1_POWER_UP:
				a += GetReviseValueFromType("atk", 200);
				break;
			case CharaReviseType.EX_ATTACK_POWER_UP:
				a += GetReviseValueFromType("atk", 201);
				break;
			case CharaReviseType.COMMON_THROW_POWER_UP:
				a += GetReviseValueFromType("atk", 210);
				break;
			case CharaReviseType.ACCESSORY_ELEMENT_BONUS_ATK:
				a += GetReviseValueFromType("equ", 1);
				break;
			case CharaReviseType.ACCESSORY_ELEMENT_BONUS_DEF:
				a += GetReviseValueFromType("equ", 2);
				break;
			case CharaReviseType.ACCESSORY_ELEMENT_BONUS_START:
				a += GetReviseValueFromType("equ", 3);
				break;
		}

		return a;
	}

	/// <summary>
	/// Sums the status-type souls with set 4 from every soul returned for this character by
	/// GetAllSoul, not only the released ones.
	/// </summary>
	public float GetReviseCommonSheetMaxTech()
	{
		float a = 0;
		List<chara_soul_mast_VO> rsmList = chara_soul_mast_Proxy.GetAllSoul(this.chara_id,4);
		for (int i = 0; i < rsmList.Count; i++)
		{
			if(rsmList[i].type == SoulSheetVO.SOUL_TYPE_STATUS && rsmList[i].set == 4)
			a += rsmList[i].value;
		}

		// The sum is truncated to an integer before it is returned as a float: 12.5 + 3 gives 15.
		return (int)a;
	}
	/// <summary>
	/// A linear pass over the released soul records; each record matching both type and set adds
	/// its value, so duplicated records are counted once per copy.
	/// </summary>
	private float GetReviseValueFromType(string type, uint set)
	{
		float a = 0;
		for (int i = 0; i < m_release_soul_vos.Count; ++i)
		{
			chara_soul_mast_VO rsm = m_release_soul_vos[i];
			if (rsm.type == type && rsm.set == set)
			{
				a += rsm.value;
			}
		}
		return a;
	}
	/// <summary>
	/// 魂IDを渡して解除済み一覧に追加
	/// </summary>
	/// <param name="id"></param>
	public void AddReleaseSoulID(string id)
	{
		// Duplicates are not checked. The full GetClientMaster reload is what rebuilds
		// m_release_soul_vos, so the new soul affects stats only after it returns.
		this.release_soul_id.Add(id);
		GetClientMaster();
	}

	/// <summary>
	/// 魂シートのパネル総数と開放済み数を返す
	/// </summary>
	/// <returns> [0]：パネル総数, [1]：開放済み数 </returns>
	public int[] GetOpenReviseCnt()
	{
		// The released count is the raw length of release_soul_id, not a count per sheet.
		int releaseCount = this.release_soul_id.Count;
		List<chara_soul_sheet_mast_VO> sheets = chara_soul_sheet_mast_Proxy.Get_chara_soul_sheet_mast_VOs(this.chara_id);

		int sheetCount = 0;
		foreach (chara_soul_sheet_mast_VO sheet in sheets)
		{
			// Each sheet lists its panels as a comma-separated soul_id string: sheets "a,b,c" and
			// "d,e" give a total of 5.
			sheetCount += sheet.soul_id.Split(',').Length;
		}

		return new int[] { sheetCount, releaseCount };
	}
	/// <summary>
	/// 開放順番を求める
	/// </summary>
	/// <param name="sheetIndex"> シート番号 </param>
	/// <param name="panelIndex"> パネル番号 </param>
	/// <returns></returns>
	public int GetReviseOpenOrder(int sheetIndex, int panelIndex)
	{
		// Out-of-range sheet or panel indexes give 0 instead of throwing.
		if (this.soulSheet.Count <= sheetIndex
			|| this.soulSheet[sheetIndex].soul_release.Count <= panelIndex)
		{
			return 0;
		}

		// The result is 1 for an opened panel and 0 for a closed one; no order number is computed.
		bool isOpen = soulSheet[sheetIndex].soul_release[panelIndex].release;

        if (isOpen == true)
        {
            return 1;
        }
        else
        {
            return 0;
        }
		
      
	}

    /// <summary>
    /// キャラをセットアップする
    /// </summary>
    /// <param name="charaId">キャラID</param>
    /// <param name="lv">キャラレベル</param>
    /// <param name="slots">装備中の晶殻</param>
    public void SetupForTutorial(string charaId, int lv, List<KeyValuePair<string, int>> slots)
    {
        // ダミーキャラの作成
        chara_id = charaId;
        // The id, level and rank are set before GetClientMaster because the master lookups read
        // chara_id and costume_id.
        level = lv;
        costume_id = string.Empty;
        chara_rank = 1;
        // This runs over the slot list that exists before the replacement below; on a new instance
        // that list is empty.
        GetClientMaster();
        
        // Each tutorial slot loads its own master data as it is built, since the earlier
        // GetClientMaster did not see these slots.
        slot = new List<CharaSlotVO>();
        foreach (KeyValuePair<string, int> c in slots)
        {
            CharaSlotVO cs = new CharaSlotVO();
            cs.accessory_uqid = 1;//userIDに対して0が返ってきたらまずいため適当な数字を割り当てておく。
            cs.accessory_id   = c.Key;
            cs.level          = c.Value;
            cs.limit_over     = 0;
            cs.GetClientMaster();
            slot.Add(cs);
        }
        
        // キャラ選択画面はグループIDをみて該当キャラを選択しているため、グループIDをセットしてあげる。
        chara_group_id = m_chara_mast_VO.chara_group_id;
    }

	/// <summary>
	/// トライアルクエストのキャラをセットアップする
	/// </summary>
	/// <param name="charaId">キャラID</param>
	public void SetupForTrialQuest(string charaId)
	{
		// ダミーキャラの作成
		chara_id = charaId;
		costume_id = string.Empty;
		// Rank and level come from game constants and are set both as current value and as
		// maximum.
		max_chara_rank = game_const_mast_Proxy.Get_int("TRIAL_QUEST_CHARA_RANK");
		chara_rank = max_chara_rank;
		max_level = game_const_mast_Proxy.Get_int("TRIAL_QUEST_CHARA_LV");
		level = max_level;

		// The trial character has no accessory slots; its strength comes from level, rank and
		// souls.
		slot = new List<CharaSlotVO>();
		// Every soul id on sheets 1 through the configured sheet count is marked released, before
		// GetClientMaster turns those ids into soul records.
		for (int i = 1; i <= game_const_mast_Proxy.Get_int("TRIAL_QUEST_CHARA_REVISE_SHEET"); i++)
		{
			chara_soul_sheet_mast_VO sheet = chara_soul_sheet_mast_Proxy.Get_chara_soul_sheet_mast_VO(chara_id, i);
			string[] ids = sheet.soul_id.Split(',');

			for (int j = 0; j < ids.Length; j++)
			{
				release_soul_id.Add(ids[j]);
			}
		}

		GetClientMaster();

		// charaId must exist in the character master, because m_chara_mast_VO is dereferenced here
		// with no null check.
		chara_group_id = m_chara_mast_VO.chara_group_id;
	}

	/// <summary>
	/// キャラのステータスを計算
	/// </summary>
	/// <param name="levelFor">計算するレベル</param>
	/// <returns></returns>
	public int CalculateCharStatus(ParamType parameterType, int levelFor = -1)
	{
		
		// The growth value for the level plus the soul bonus for the same stat: base 1000 with 50
		// from souls gives 1050. The cast relies on the stat members of ParamType and
		// CharaReviseType sharing numbers.
		return CalculateParameterByLevel(parameterType, levelFor) + (int)GetReviseValue((CharaReviseType)parameterType);
	}

	/// <summary>
	/// 装備品の変更を考慮した、キャラのステータスの増減数計算
	/// CalculateCurrentParamEquipDelta(ParamType parameterType, int levelFor, List<long?> prev, List<long?> after)のAccessoryVOversion
	/// </summary>
	/// <param name="parameterType">パラメータの種類</param>
	/// <param name="levelFor">計算するレベル</param>
	/// <param name="prev">装備をはずす晶殻のアクセサリーVO</param>
	/// <param name="after">装備させる晶殻のアクセサリーVO</param>
	/// <returns></returns>
	public int CalculateCurrentParamEquipDelta(ParamType parameterType, int levelFor, AccessoryVO prev, AccessoryVO after)
	{
		// Each accessory is wrapped as a one-item list of its unique id, with null standing for
		// "no accessory", so the list overload can handle both cases.
		List<long?> prev_list = new List<long?>();
		List<long?> after_list = new List<long?>();

		if (prev == null)
		{
			prev_list.Add(null);
		}
		else
		{
			prev_list.Add(prev.accessory_uqid);
		}

		if (after == null)
		{
			after_list.Add(null);
		}
		else
		{
			after_list.Add(after.accessory_uqid);
		}

		return CalculateCurrentParamEquipDelta(parameterType, levelFor, prev_list, after_list);

    }
    /// <summary>
    /// 装備品の変更を考慮した、キャラのステータスの増減数計算
    /// </summary>
    /// <param name="parameterType">パラメータの種類</param>
    /// <param name="levelFor">計算するレベル</param>
    /// <param name="prev">装備をはずす晶殻のアクセサリーユーニークID一覧</param>
    /// <param name="after">装備させる晶殻のアクセサリーユーニークID一覧</param>
    /// <returns></returns>
	public int CalculateCurrentParamEquipDelta(ParamType parameterType, int levelFor, List<long?> prev, List<long?> after)
	{
		// The base includes soul bonuses. The accessory total starts from the equipped slots and
		// leaves out any accessory listed in prev (being removed) or in after (added once in the
		// second loop).
		int main_param = CalculateCharStatus(parameterType, levelFor);
		int item_diff_param = 0;

		for (int i = 0; i < this.slot.Count; ++i)
		{
			CharaSlotVO acce = this.slot[i];

			if (null != acce.accessory_vo)
            {
				// A null prev or after list excludes nothing; null entries inside the lists never
				// match.
				if (prev == null || prev.Exists( x => x.HasValue && (x.Value == acce.accessory_vo.accessory_uqid)) == false)
				{
					if (after == null || after.Exists(x => x.HasValue && (x.Value == acce.accessory_vo.accessory_uqid)) == false)
					{
						float value = acce.accessory_vo.CalculateParameterByLevel((int)parameterType);
						// The element bonus applies only when the accessory element equals the
						// character element, that element is not NON, and the value is positive;
						// negative values are added unchanged.
						if (acce.accessory_vo.element == this.element && this.element != Element.NON && value > 0)
						{
							item_diff_param += (int)(value * GetAccessoryElementBonus(parameterType));
						}
						else
						{
							item_diff_param += (int)value;
						}
					}
				}
			}
		}

		// Each incoming accessory is looked up by unique id in the global accessory list; ids not
		// found there are skipped.
		if (after != null && after.Count > 0)
		{
			for (int i = 0; i < after.Count; ++i)
			{
				if (false == after[i].HasValue) { continue; }

				AccessoryVO vo = SVO.accessory_list.GetAccessoryVOByUqid(after[i].Value);
				if (null == vo) { continue; }

				float value = vo.CalculateParameterByLevel((int)parameterType);
				if (vo.element == this.element && this.element != Element.NON && value > 0)
				{
					item_diff_param += (int)(value * GetAccessoryElementBonus(parameterType));
				}
				else
				{
					item_diff_param += (int)value;
				}
			}
		}

		// For Tech the accessories act as a rate, so only the accessory share is returned: main
		// 200 with items 50 and PARAM_TECH_UNIT 100 gives 100. Other stats return the base plus
		// the accessory total.
		if(parameterType == ParamType.Tech)
		{
			return main_param * item_diff_param / game_const_mast_Proxy.Get_int("PARAM_TECH_UNIT");
		}else
		{
			return main_param + item_diff_param;
		}
	}

	/// <summary>
	/// アクセサリーが全部ついているときの合計ステータス
	/// </summary>
	/// <param name="parameterType"></param>
	/// <returns></returns>
	int CalculateAccessoryStatus(ParamType parameterType)
	{
		// Empty slots are skipped, and an empty slot list gives 0.
		int sum = 0;

		for (int i = 0; i < slot.Count; ++i)
		{
			var acce = slot[i];
			if (null != acce.accessory_vo)
			{
				// The value is truncated to int before the bonus is applied: 40 with a bonus of
				// 1.5 gives 60.
				int value = (int)acce.accessory_vo.CalculateParameterByLevel((int)parameterType);
				if (acce.accessory_vo.element == this.element && this.element != Element.NON && value > 0)
				{
					sum += (int)(value * GetAccessoryElementBonus(parameterType));
				}
				else
				{
					sum += value;
				}
			}
		}

		return sum;
	}

	/// <summary>アクセサリースロット属性補正値を計算</summary>
	public float GetAccessoryElementBonus(ParamType parameterType)
	{
		// The stat number plus 27 is cast to a CharaReviseType, so the result depends on that
		// enum's numbering; only members handled in GetReviseValue add anything. A summed revise
		// value of 20 gives a multiplier of 1.5 + 0.2 = 1.7.
		float a = GetReviseValue((CharaReviseType)(27 + (int)parameterType));
		// 属性補正値は50%で固定
		return 1.5f + (a / 100.0f);
	}
	/// <summary>すべての魂の専用以外のシートパネルが開いているか</summary>
	public bool IsSoulSheetsNormalComplete()
	{
		// Special sheets are ignored, and an empty sheet list counts as complete.
		for (int i = 0; i < soulSheet.Count; i++)
		{
			// skip特別シート
			if (soulSheet[i].IsSpecialSheet()) { continue; }
			// シートが完了してない
			if (!soulSheet[i].IsSheetComplete()) { return false; }
		}
		return true;
	}
	/// <summary>すべての魂が開いている</summary>
	public bool IsSoulSheetsAllComplete()
	{
		// Special sheets count here too; an empty list is also complete.
		for (int i = 0; i < soulSheet.Count; i++)
		{
			if (!soulSheet[i].IsSheetComplete()) { return false; }
		}
		return true;
	}
	/// <summary>必殺魂シートが開いているか</summary>
	public bool IsSpecialSheetOpen()
	{
		// 魂シートが開放されている、かつ全パネルが開放されている
		return soulSheet.Exists(x => x.IsSpecialSheet()) && IsSoulSheetsNormalComplete();
	}
	/// <summary>
	/// 覚醒済み、かつ魂が1つも強化されていないならTRUE
	/// </summary>
	public bool IsSpecialSheetSoulReleaseNonRevise()
	{
		// Only the first special sheet found is checked, and it is known to exist because
		// IsSpecialSheetOpen passed.
		if (!IsSpecialSheetOpen()) { return false; }

		SoulSheetVO ssVO = soulSheet.Find(x => x.IsSpecialSheet());

		// True when no panel of that sheet has been released.
		return !(ssVO.soul_release.Exists(x => x.release== true));
	}
	#endregion

	// costume_id配列を返す
	public string[] GetMasterCostumeIds()
	{
		// Returns null before master data is loaded; otherwise it splits the master's
		// comma-separated costume list.
		if(null == m_chara_mast_VO){return null;}
		return m_chara_mast_VO.costume_id.Split(',');
	}

	/// <summary> キャラIDからオリジナルのキャラIDを返す </summary>
	public string GetOriginCharaId()
	{
		// The origin id is the first five characters, so chara_id must have at least five
		// characters or Substring throws.
		return chara_id.Substring(0, 5);
	}

	/// <summary> キャラIDからオリジナルのキャラIDを返す </summary>
	private string GetOriginCharaId(string charaId)
	{
		// The same five-character prefix rule applies to the argument, which must be non-null.
		return charaId.Substring(0, 5);
	}

	/// <summary> 比較対象のキャラIDの基ともいえるオリジナルIDが一致しているか確認 </summary>
	public bool IsSameOriginCharaId(string charaId)
	{
		return GetOriginCharaId() == GetOriginCharaId(charaId);
	}

	/// <summary> 比較対象のキャラIDと基ともいえるオリジナルIDの一致をチェック </summary>
	public bool IsSameOriginCharaId(CharaVO charaVO)
	{
		// A null character never matches; a null string passed to the other overload is not
		// guarded.
		if (charaVO == null)
			return false;

		return GetOriginCharaId() == charaVO.GetOriginCharaId();
	}

	/// <summary> 武器スキルを装備しているか確認 </summary>
	public bool IsEquipSkillCheck()
	{
		//武器スキルが設定されているか
		if (slot != null
			&& (slot.Count > 0)
			&& string.IsNullOrEmpty(slot[0].accessory_id) == false)
		{
			//設定あり
			return true;
		}
		// Only the first slot is checked for an accessory id.
		return false;
	}

	/// <summary> 武器スキルを装備しているか確認しつつ使用禁止スキルだったならフラグを切る </summary>
	public bool IsEquipSkillAvailableForCoopBeta()
	{
		//デフォルトでは失敗
		bool result = false;

		//武器スキルが設定されているか
		if (IsEquipSkillCheck()
			&& (BattleUtili.IsEquipSkillFilterForCoopBeta(slot[0].accessory_id) == false))
		{
			//設定あり&&使用禁止じゃないことを確認
			result = true;
		}

		// The check order matters: IsEquipSkillCheck must pass before slot[0] is read for the coop
		// filter.
		return result;
	}

	/// <summary> キャラだけ（コスチューム込みで）のBGMリストをディクショナリに格納する </summary>
	public Dictionary<string, string> GetBGMIntoDictionary()
	{
		Dictionary<string, string> songDic = new Dictionary<string, string>();
		string[] costumeIds = GetMasterCostumeIds();
		// Both loops need m_chara_mast_VO loaded, since a null costume array would throw on
		// Length.
		List<string> groupIds = chara_mast_Proxy.Get_chara_ids_From_chara_group_id(chara_group_id);

		//表示コスチュームの名前をディクショナリに格納
		chara_bgm_mast_VO bgm_vo;
		// Dictionary.Add throws on duplicate keys, so no costume_id may come from both the costume
		// list and the group list.
		for (int i = 0; i < costumeIds.Length; i++)
		{
			bgm_vo = chara_bgm_mast_Proxy.GetCostumeBgmMast(costumeIds[i]);
			if (bgm_vo != null)
				songDic.Add(bgm_vo.costume_id, bgm_vo.bgm_name);
		}

		//同じキャラのキャラBGMも格納する
		for (int i = 0; i < groupIds.Count; i++)
		{
			// Records found for the group's other chara ids are added too, so every variant's song
			// is reachable from this character.
			bgm_vo = chara_bgm_mast_Proxy.GetCostumeBgmMast(groupIds[i]);
			if (bgm_vo != null)
				songDic.Add(bgm_vo.costume_id, bgm_vo.bgm_name);
		}

		return songDic;
	}

	/// <summary> 引数でcostumeIdを渡して楽曲名を返す </summary>
	public string GetCostumeSongName(string costumeId)
	{
		// Built on demand for objects whose GetClientMaster has not run.
		if(this.bgm_dictionary == null)
			bgm_dictionary = GetBGMIntoDictionary();

		if (bgm_dictionary.ContainsKey(costumeId))
			return bgm_dictionary[costumeId];

		// Costumes without a song give an empty string rather than null.
		return string.Empty;
	}
}
