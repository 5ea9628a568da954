/*
 * Builds a battler's final stats from base character values, accessory values and the buffs held
 * in a BattleBuff. For a player, Create first gathers leader-skill, released-soul, accessory,
 * resonance and character-master buffs into one new BattleBuff, then calls the private Init. For
 * an enemy, the public Init derives level-scaled stats from its master and calls the same private
 * Init. That Init stores the base values and runs each Reset method, which folds additive and
 * multiplicative buffs into the derived fields read through the accessors. UpdateBuff later
 * re-runs only the Reset method that matches a changed buff ID.
 */
using UnityEngine;
using GuardProperty;

/// <summary>
/// キャラクターステータス
/// </summary>
public class BattleStatus
{
	//-----------------------------------------------------------------------------
	// const
	//-----------------------------------------------------------------------------
	/// <summary>初期化後のメンバ変数</summary>
	
	// HP
	private GuardFloat m_MaxHp = new GuardFloat(100);
	// 攻撃力
	private GuardFloat m_Atk = new GuardFloat(100);
	// 防御力
	private GuardFloat m_Def = new GuardFloat(100);
	// 装甲力
	private GuardFloat m_Armor = new GuardFloat(0);
	// 超装甲力
	private GuardFloat m_SuperArmor = new GuardFloat(0);
	// スピード
	private GuardFloat m_Spd = new GuardFloat(100);
	// クリティカル
	private GuardFloat m_Critical = new GuardFloat(100);
	// キャラクターHP
	private GuardFloat m_CharHp = new GuardFloat(100);
	// キャラクター攻撃力
	private GuardFloat m_CharAtk = new GuardFloat(100);
	// キャラクター防御力
	private GuardFloat m_CharDef = new GuardFloat(100);
	// キャラクター装甲力
	private GuardFloat m_CharArmor = new GuardFloat(0);
	// キャラクター超装甲力
	private GuardFloat m_CharSuperArmor = new GuardFloat(0);
	// キャラクタースピード
	private GuardFloat m_CharSpd = new GuardFloat(100);
	// キャラクタークリティカル
	private GuardFloat m_CharCritical = new GuardFloat(0);
	// アクセサリHP
	private GuardFloat m_AccessoryHp = new GuardFloat(0);
	// アクセサリ攻撃力
	private GuardFloat m_AccessoryAtk = new GuardFloat(0);
	// アクセサリ防御力
	private GuardFloat m_AccessoryDef = new GuardFloat(0);
	// アクセサリ装甲力
	private GuardFloat m_AccessoryArmor = new GuardFloat(0);
	// アクセサリ超装甲力
	private GuardFloat m_AccessorySuperArmor = new GuardFloat(0);
	// アクセサリスピード
	private GuardFloat m_AccessorySpd = new GuardFloat(0);
	// アクセサリクリティカル
	private GuardFloat m_AccessoryCriticalRate = new GuardFloat(0);

	//-----------------------------------------------------------------------------
	// methods
	//-----------------------------------------------------------------------------
	public BattleStatus() {}

	/// <summary>プレイヤーのステータスを初期化</summary>
	public BattleBuff Create( CharaVO characterVo, CharaVO leaderVo, CharaVO friendVo, BattleCharacterBase parent, System.Collections.Generic.List<CoopPlayerVO> playerVoList = null )
	{
		// アクセサリのリーダースキル時のために先にbuffインスタンスだけ作っておく
		var buff = new BattleBuff( parent );

		// Reused for each leader skill looked up below; each lookup result goes straight to
		// SetLeaderSkill, which attaches its buffs to the shared buff.
		chara_leader_skill_level_mast_VO leaderSkillLevelVo = null;

		// ソウルバトルの時の処理
		if( SVO.battle_coop_party == null )
		{
			// リーダースキルを追加
			if( leaderVo != null )
			{
				// Without a coop party, the own leader's skill is added. A friend leader's skill
				// is added only when an own leader also exists, and the isFriend flag tells the
				// lookup which of the two it is resolving.
				leaderSkillLevelVo = leaderVo.GetLeaderSkillByCharacterRankInBattle(isFriend: false);
				SetLeaderSkill(buff, leaderSkillLevelVo);
				
				// フレンドリーダーの場合リーダースキルを追加
				if( friendVo != null )
				{
					leaderSkillLevelVo = friendVo.GetLeaderSkillByCharacterRankInBattle(isFriend: true);
					SetLeaderSkill(buff, leaderSkillLevelVo);
				}
			}
		}
		else
		{
			// In a coop party, each CoopPlayerVO supplies its own character and leader skill
			// level, so every listed player's leader skill stacks onto this one buff; a null list
			// adds none.
			CharaVO charaVo = null;
			int      skillLv;
			
			if( playerVoList != null )
			{
				for( int i = 0; i < playerVoList.Count; i++ )
				{
					charaVo  = playerVoList[ i ].chara;
					skillLv  = playerVoList[ i ].leader_skill_level;
					// This overload takes the player's leader skill level instead of the friend
					// flag.
					leaderSkillLevelVo = charaVo.GetLeaderSkillByCharacterRankInBattle(skillLv);
					SetLeaderSkill(buff, leaderSkillLevelVo);
				}
			}
		}

		//-----------
		// ソウルマスタの状態異常バフ追加
		if( characterVo.release_soul_id != null )
		{
			// Each released soul ID is resolved to its release master and then, through soul_type,
			// to the soul master; a missing record at either step skips that soul.
			for( int i = 0; i < characterVo.release_soul_id.Count; ++i )
			{
				string soul_id = characterVo.release_soul_id[ i ];

				// リリース済みのソウルを一つずつ確認
				chara_soul_release_mast_VO releaseSoulMasterVo = chara_soul_release_mast_Proxy.Get_chara_soul_release_mast_VO_From_soul_id( soul_id );
				if( releaseSoulMasterVo == null ) continue;

				// リリース済みソウルIDからマスタを参照
				chara_soul_mast_VO soulMasterVo = chara_soul_mast_Proxy.Get_chara_soul_mast_VO_From_soul_type( releaseSoulMasterVo.soul_type );
				if( soulMasterVo == null ) continue;

				// 状態異常バフを見つけたらバフ追加
				if( !StringExtension.IsNullOrNullStringOrEmpty( soulMasterVo.type ) &&
					soulMasterVo.type.StartsWith( "buf" )
				)
				{
					// Only soul types whose type string starts with "buf" attach a buff, with the
					// type itself used as the buff master ID and value as its parameter.
					buff.AttachBuffFromBuffMasterId( soulMasterVo.type, soulMasterVo.value );
				}
			}
		}
		//-----------

		if( characterVo.slot != null )
		{
			//アクセサリのバフ追加
			for( int i = 0; i < characterVo.slot.Count; i++ )
			{
				// Slots are handled in index order, and slots without an accessory master are
				// skipped.
				CharaSlotVO charaSlotVo = characterVo.slot[ i ];

				// アクセサリが装備されていなければ処理しない
				if( charaSlotVo?.accessory_vo?.m_accessory_mast_VO == null )
				{
					continue;
				}

				// 1体につき1回まで
				bool once = false;
				// With buff_once set to 1, an accessory whose ID already appeared in an earlier
				// slot is skipped whole, including its type and resonance buffs. For example,
				// slots A, B, A give A's buffs once, from slot 0.
				if( charaSlotVo.accessory_vo.m_accessory_mast_VO.buff_once == 1 )
				{
					for( int j = 0; j < i; j++ )
					{
						if( characterVo.slot[ j ] != null &&
							characterVo.slot[ j ].accessory_id == charaSlotVo.accessory_id
						)
						{
							once = true;
							break;
						}
					}
				}
				if( once )
				{
					continue;
				}

				//バフ追加
				for( int j = 0; j < AccessoryVO.PASSIVE_BUFF_NUM; j++ )
				{
					// Every passive buff index below PASSIVE_BUFF_NUM is tried, and empty IDs are
					// skipped.
					string buf  = charaSlotVo.accessory_vo.GetPassiveBuffID( j );
					float  prm  = charaSlotVo.accessory_vo.GetCurrentBuffParams( j );
					if(!buf.IsNullOrNullStringOrEmpty())
					{
						buff.AttachBuffFromBuffMasterId( buf, prm );
					}
				}

				// Type buffs need both the element and the character type to match the character;
				// one match alone adds nothing.
				if( characterVo.element == charaSlotVo.accessory_vo.element && characterVo.m_CharacterType == charaSlotVo.accessory_vo.character_type )
				{
					// 属性タイプもしくは同種タイプが合致していたら追加
					for( int j = 0; j < AccessoryVO.PASSIVE_BUFF_NUM; j++ )
					{
						string buf  = charaSlotVo.accessory_vo.GetCharaTypeBuffID( j );
						float  prm  = charaSlotVo.accessory_vo.GetCurrentCharaTypeBuffParam( j );
						if( !buf.IsNullOrNullStringOrEmpty() )
						{
							buff.AttachBuffFromBuffMasterId( buf, prm );
						}
					}
				}

				// アクセサリ共鳴
				if( charaSlotVo.accessory_vo.IsPassiveBuffEnable( characterVo.chara_id ) )
				{
					// When the accessory reports resonance enabled for this character's chara_id,
					// the buff of every resonance master record is attached, with no empty-ID
					// check.
					for( int j = 0; j < charaSlotVo.accessory_vo.m_accessory_resonance_mast_VOs.Count; j++ )
					{
						accessory_resonance_mast_VO accessory_resonance_mast_Vo = charaSlotVo.accessory_vo.m_accessory_resonance_mast_VOs[ j ];
						string buff_id      = accessory_resonance_mast_Vo.buff_id;
						float  buff_param   = accessory_resonance_mast_Vo.buff_param;
						buff.AttachBuffFromBuffMasterId( buff_id, buff_param );
					}
				}

			}
		}

		// キャラのマスタで設定されているバフ追加
		buff.AttachBuffFromList( characterVo.m_chara_mast_VO.buff );

		// Init runs last so each Reset sees every buff attached above. Armor and super armor enter
		// as 0, char_tech becomes the critical base, and accessory_tech_rate is passed as a
		// multiplier rather than an addend.
		Init( (float)characterVo.char_hp,
				(float)characterVo.accessory_hp,
				(float)characterVo.char_attack,
				(float)characterVo.accessory_attack,
				(float)characterVo.char_defense,
				(float)characterVo.accessory_defense,
				0,//char_armor
				0,//accessory_armor
				0,//char_super_armor
				0,//accessory_super_armor
				(float)characterVo.char_tech,
				characterVo.accessory_tech_rate,
				(float)characterVo.char_speed,
				(float)characterVo.accessory_speed,
				buff
		);
		
		// The caller receives the filled buff, the same instance the stats were just computed
		// from.
		return buff;
	}

	/// <summary>
	/// Attaches up to three buffs per leader skill, each with its guarded parameter. The first buff
	/// master is always looked up and attached; the second and third only when their IDs are
	/// non-empty.
	/// </summary>
	private void SetLeaderSkill(BattleBuff buff, chara_leader_skill_level_mast_VO leaderSkill)
	{
		// リーダースキルを追加
		battle_buff_mast_VO buffMaster = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(leaderSkill.buff_id, true);
		buff.AttachBuffFromVo(buffMaster, leaderSkill.buff_param_guard, -1, null, false);
		if (!StringExtension.IsNullOrNullStringOrEmpty(leaderSkill.buff_id2))
		{
			buffMaster = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(leaderSkill.buff_id2, true);
			buff.AttachBuffFromVo(buffMaster, leaderSkill.buff_param2_guard, -1, null, false);
		}
		if (!StringExtension.IsNullOrNullStringOrEmpty(leaderSkill.buff_id3))
		{
			buffMaster = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(leaderSkill.buff_id3, true);
			buff.AttachBuffFromVo(buffMaster, leaderSkill.buff_param3_guard, -1, null, false);
		}
	}

	/// <summary>エネミーのステータスを初期化</summary>
	public void Init( enemy_mast_VO vo, int lv, BattleBuff buff )
	{
		// Each enemy stat is derived by GrowthUtil from its default value, max value and growth ID
		// at level lv.
		float hp	= GrowthUtil.CalcParamByGrowthId( vo.hp_default_guard                 , vo.hp_max_guard                 , vo.hp_growth_id                 , lv );
		float atk	= GrowthUtil.CalcParamByGrowthId( vo.attack_default_guard             , vo.attack_max_guard             , vo.attack_growth_id             , lv );
		float def	= GrowthUtil.CalcParamByGrowthId( vo.defense_default_guard            , vo.defense_max_guard            , vo.defense_growth_id            , lv );
		float armor	= GrowthUtil.CalcParamByGrowthId( vo.armor_default_guard              , vo.armor_max_guard              , vo.armor_growth_id              , lv );
		float sarmor= GrowthUtil.CalcParamByGrowthId( vo.super_armor_default_guard        , vo.super_armor_max_guard        , vo.super_armor_growth_id        , lv );
		float spd   = GrowthUtil.CalcParamByGrowthId( vo.speed_default_guard              , vo.speed_max_guard              , vo.speed_growth_id              , lv );
		float tech	= GrowthUtil.CalcParamByGrowthId( vo.tech_default_guard               , vo.tech_max_guard               , vo.tech_growth_id               , lv );

		// HP is cast to int, so a result such as 1234.7 becomes 1234. Accessory parts are all 0
		// and isPlayer is false, so speed can fall to 0 rather than 10.
		Init( (int)hp, 0, atk, 0, def, 0, armor, 0, sarmor, 0, tech, 0, spd, 0, isPlayer: false, buff: buff );
	}

	
	/// <summary>ステータスを初期化</summary>
	private void Init(float char_hp, float accessory_hp, float char_attack, float accessory_attack, float char_defense, float accessory_defense, float char_armor, float accessory_armor, float char_super_armor, float accessory_super_armor, float char_tech, float accessory_tech_rate, float char_speed, float accessory_speed, BattleBuff buff, bool isPlayer = true)
	{
		// キャラクターの基礎ステータスを計算
		m_CharHp.Value = char_hp;
		// Character and accessory parts are kept apart because the Reset methods apply separate
		// buff groups to each part before summing.
		m_CharAtk.Value = char_attack;
		m_CharDef.Value = char_defense;
		m_CharArmor.Value = char_armor;
		m_CharSuperArmor.Value = char_super_armor;
		m_CharSpd.Value = char_speed;
		m_CharCritical.Value = char_tech;
		
		// アクセサリの基礎ステータスを計算
		m_AccessoryHp.Value = accessory_hp;
		m_AccessoryAtk.Value = accessory_attack;
		m_AccessoryDef.Value = accessory_defense;
		m_AccessoryArmor.Value = accessory_armor;
		m_AccessorySuperArmor.Value = accessory_super_armor;
		m_AccessorySpd.Value = accessory_speed;
		
		// Kept as a rate; ResetCritical adds it, less 1, to the final multiplier.
		m_AccessoryCriticalRate.Value = accessory_tech_rate;

		// Each Reset reads only its own base fields and writes only its own result, so their order
		// does not change the results.
		ResetHp(buff);
		ResetAtk(buff);
		ResetDef(buff);
		ResetArmor(buff);
		ResetSuperArmor(buff);
		ResetSpd(buff, isPlayer);
		ResetCritical(buff);
	}

	/// <summary>
	/// Computes max HP as ((char + charAdd) × charRate + (accessory + accAdd) × accRate + fixedAdd)
	/// × fixedRate, with parameter sums feeding the add terms and products feeding the rate terms.
	/// Example: char 1000, accessory 200, charAdd 100 and charRate 1.1, with the other factors
	/// neutral, give 1100 × 1.1 + 200 = 1410.
	/// </summary>
	public void ResetHp(BattleBuff buff)
	{
		// Neutral factors, 0 for adds and 1 for rates, keep the formula valid when buff is null,
		// giving just char + accessory.
		float charAdd               = 0;
		float charRate              = 1;
		float accAdd                = 0;
		float accRate               = 1;
		float fixedAdd              = 0;
		float fixedRate             = 1;
		
		// バフ取得
		if( buff != null )
		{
			charAdd     = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.CHARACTER_HP_ADDUP,   1);
			charRate    = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.CHARACTER_HP_RATEUP,  1);
			accAdd      = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.ACCESSORY_HP_ADDUP,   1);
			accRate     = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.ACCESSORY_HP_RATEUP,  1);
			fixedAdd    = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.HP_ADDUP,             1);
			fixedRate   = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.HP_RATEUP,            1);
		}
		
		m_MaxHp.Value = ( ( (m_CharHp + charAdd) * charRate + (m_AccessoryHp + accAdd) * accRate + fixedAdd ) * fixedRate );
		// Floored at 1, so negative rate buffs cannot leave max HP at zero or below.
		m_MaxHp.Value = Mathf.Max(m_MaxHp, 1f);//[#33039] 乗算バフで負の数にならないように対応
	}
	
	/// <summary>
	/// Same formula as ResetHp with the attack buff IDs; the result is floored at 0 instead of 1.
	/// </summary>
	public void ResetAtk( BattleBuff buff )
	{
		float charAdd				= 0;
		float charRate				= 1;
		float accAdd				= 0;
		float accRate				= 1;
		float fixedAdd				= 0;
		float fixedRate				= 1;
		
		// バフ取得
		if( buff != null )
		{
			charAdd     = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.CHARACTER_ATK_ADDUP,   1);
			charRate    = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.CHARACTER_ATK_RATEUP,  1);
			accAdd      = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.ACCESSORY_ATK_ADDUP,   1);
			accRate     = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.ACCESSORY_ATK_RATEUP,  1);
			fixedAdd    = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.ATK_ADDUP,             1);
			fixedRate   = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.ATK_RATEUP,            1);
		}
		
		m_Atk.Value = ( ( (m_CharAtk + charAdd) * charRate + (m_AccessoryAtk + accAdd) * accRate + fixedAdd ) * fixedRate );
		m_Atk.Value = Mathf.Max(m_Atk, 0f);//[#33039] 乗算バフで負の数にならないように対応
	}
	
	/// <summary>
	/// Same formula with the defense buff IDs; the result is stored without a floor.
	/// </summary>
	public void ResetDef( BattleBuff buff )
	{
		float charAdd				= 0;
		float charRate				= 1;
		float accAdd				= 0;
		float accRate				= 1;
		float fixedAdd				= 0;
		float fixedRate				= 1;
		
		// バフ取得
		if( buff != null )
		{
			charAdd     = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.CHARACTER_DEF_ADDUP,   1);
			charRate    = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.CHARACTER_DEF_RATEUP,  1);
			accAdd      = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.ACCESSORY_DEF_ADDUP,   1);
			accRate     = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.ACCESSORY_DEF_RATEUP,  1);
			fixedAdd    = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.DEF_ADDUP,             1);
			fixedRate   = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.DEF_RATEUP,            1);
		}
		
		m_Def.Value = ( ( (m_CharDef + charAdd) * charRate + (m_AccessoryDef + accAdd) * accRate + fixedAdd ) * fixedRate );
	}
	
	/// <summary>
	/// The factors stay at 0 and 1, so armor equals m_CharArmor + m_AccessoryArmor, which Create
	/// sets to 0 + 0.
	/// </summary>
	public void ResetArmor( BattleBuff buff )
	{
		float charAdd				= 0;
		float charRate				= 1;
		float accAdd				= 0;
		float accRate				= 1;
		float fixedAdd				= 0;
		float fixedRate				= 1;
		
		m_Armor.Value = ( ( (m_CharArmor + charAdd) * charRate + (m_AccessoryArmor + accAdd) * accRate + fixedAdd ) * fixedRate );
	}
	
	/// <summary>
	/// As in ResetArmor, the value is m_CharSuperArmor + m_AccessorySuperArmor with neutral
	/// factors.
	/// </summary>
	public void ResetSuperArmor( BattleBuff buff )
	{
		float charAdd				= 0;
		float charRate				= 1;
		float accAdd				= 0;
		float accRate				= 1;
		float fixedAdd				= 0;
		float fixedRate				= 1;
		
		m_SuperArmor.Value = ( ( (m_CharSuperArmor + charAdd) * charRate + (m_AccessorySuperArmor + accAdd) * accRate + fixedAdd ) * fixedRate );
	}
	
	/// <summary>
	/// Applies the shared formula, then caps only the gain above the base character speed at
	/// ADDITIVE_SPEED_CAP from the game constant master. Finally it floors the value at 10 for
	/// players and at 0 otherwise.
	/// </summary>
	public void ResetSpd( BattleBuff buff , bool isPlayer )
	{
		float charAdd				= 0;
		float charRate				= 1;
		float accAdd				= 0;
		float accRate				= 1;
		float fixedAdd				= 0;
		float fixedRate				= 1;
		
		// バフ取得
		if( buff != null )
		{
			charAdd     = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.CHARACTER_SPD_ADDUP,   1);
			charRate    = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.CHARACTER_SPD_RATEUP,  1);
			accAdd      = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.ACCESSORY_SPD_ADDUP,   1);
			accRate     = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.ACCESSORY_SPD_RATEUP,  1);
			fixedAdd    = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.SPD_ADDUP,             1);
			fixedRate   = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.SPD_RATEUP,            1);
		}
		
		m_Spd.Value = ( ( (m_CharSpd + charAdd) * charRate + (m_AccessorySpd + accAdd) * accRate + fixedAdd ) * fixedRate );

		// マスタから加算スピードの上限を取得して、上限を超えないように調整
		float subAdd = m_Spd - m_CharSpd;
		// Example: base 100, computed 180 and cap 50 give a gain of 80, which is cut to 50, so
		// speed becomes 150. A negative gain passes Min unchanged, so slowdowns are not limited
		// here.
		subAdd = Mathf.Min( subAdd, game_const_mast_Proxy.ADDITIVE_SPEED_CAP );
		// Rebuilt from the base, so accessory speed and every speed buff together share the one
		// cap; an accessory adding 20 already uses 20 of it.
		m_Spd.Value = m_CharSpd + subAdd;

		// プレイヤーの場合はスピードが下がる効果で動けなくならないように調整
		if(isPlayer)
		{
			// [#30535] 0だと段違いで動けなくなるので値を10まで増やした
			m_Spd.Value = Mathf.Max(m_Spd, 10f);
		}
		else
		{
			// エネミー、連携相手の場合は0にする
			// [#33039] マイナスにならなくしました。行動停止とセットで使われているので速度0が適切
			m_Spd.Value = Mathf.Max(m_Spd, 0f);
		}
	}
	
	/// <summary>
	/// Uses the shared formula, except the accessory term is accAdd × accRate alone, with no stored
	/// accessory base added in.
	/// </summary>
	public void ResetCritical( BattleBuff buff )
	{
		float charAdd				= 0;
		float charRate				= 1;
		float accAdd				= 0;
		float accRate				= 1;
		float fixedAdd				= 0;
		float fixedRate				= 1;
		
		// バフ取得
		if( buff != null )
		{
			charAdd     = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.CHARACTER_TECH_ADDUP,   1 );
			charRate    = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.CHARACTER_TECH_RATEUP,  1 );
			accAdd      = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.ACCESSORY_TECH_ADDUP,   1 );
			accRate     = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.ACCESSORY_TECH_RATEUP,  1 );
			fixedAdd    = buff.GetBuffParamSum   ( BattleDefine.BUFF_ID.TECH_ADDUP,             1 );
			fixedRate   = buff.GetBuffParamSumMul( BattleDefine.BUFF_ID.TECH_RATEUP,            1 );
		}

		// クリティカルレート
		fixedRate += m_AccessoryCriticalRate - 1;

		// The accessory rate is added to the multiplier, not multiplied in. A TECH_RATEUP product
		// of 1.5 with rate 1.2 makes fixedRate 1.7; a product of 1 with rate 1.2 turns base 50
		// into 50 × 1.2 = 60.
		m_Critical.Value = ( ( (m_CharCritical + charAdd) * charRate + accAdd * accRate + fixedAdd ) * fixedRate );
		// Floored at 0 because the adjusted multiplier can be negative when the accessory rate is
		// below 1.
		m_Critical.Value = Mathf.Max( m_Critical, 0f );
	}
	
	/// <summary>
	/// Recomputes one stat after a buff change. Only IDs strictly above STATUS_BEGIN and up to
	/// STATUS_END are considered; IDs outside that range are ignored without a log.
	/// </summary>
	public void UpdateBuff( BattleBuff buff, BattleBuffData data, bool isPlayer )
	{
		if( BattleDefine.BUFF_ID.STATUS_BEGIN < data.BuffId && data.BuffId <= BattleDefine.BUFF_ID.STATUS_END )
		{
			switch( data.BuffId )
			{
				// Any of a stat's six add or rate IDs triggers a full recompute of that stat from
				// all of its buffs, not only the changed one.
				case BattleDefine.BUFF_ID.CHARACTER_HP_ADDUP:
				case BattleDefine.BUFF_ID.ACCESSORY_HP_ADDUP:
				case BattleDefine.BUFF_ID.HP_ADDUP:
				case BattleDefine.BUFF_ID.CHARACTER_HP_RATEUP:
				case BattleDefine.BUFF_ID.ACCESSORY_HP_RATEUP:
				case BattleDefine.BUFF_ID.HP_RATEUP:
					ResetHp(buff);
					break;
				
				case BattleDefine.BUFF_ID.CHARACTER_ATK_ADDUP:
				case BattleDefine.BUFF_ID.ACCESSORY_ATK_ADDUP:
				case BattleDefine.BUFF_ID.ATK_ADDUP:
				case BattleDefine.BUFF_ID.CHARACTER_ATK_RATEUP:
				case BattleDefine.BUFF_ID.ACCESSORY_ATK_RATEUP:
				case BattleDefine.BUFF_ID.ATK_RATEUP:
					ResetAtk(buff);
					break;
				
				case BattleDefine.BUFF_ID.CHARACTER_DEF_ADDUP:
				case BattleDefine.BUFF_ID.ACCESSORY_DEF_ADDUP:
				case BattleDefine.BUFF_ID.DEF_ADDUP:
				case BattleDefine.BUFF_ID.CHARACTER_DEF_RATEUP:
				case BattleDefine.BUFF_ID.ACCESSORY_DEF_RATEUP:
				case BattleDefine.BUFF_ID.DEF_RATEUP:
					ResetDef(buff);
					break;
				
				case BattleDefine.BUFF_ID.CHARACTER_SPD_ADDUP:
				case BattleDefine.BUFF_ID.ACCESSORY_SPD_ADDUP:
				case BattleDefine.BUFF_ID.SPD_ADDUP:
				case BattleDefine.BUFF_ID.CHARACTER_SPD_RATEUP:
				case BattleDefine.BUFF_ID.ACCESSORY_SPD_RATEUP:
				case BattleDefine.BUFF_ID.SPD_RATEUP:
					ResetSpd(buff , isPlayer);
					break;
				
				case BattleDefine.BUFF_ID.CHARACTER_TECH_ADDUP:
				case BattleDefine.BUFF_ID.ACCESSORY_TECH_ADDUP:
				case BattleDefine.BUFF_ID.TECH_ADDUP:
				case BattleDefine.BUFF_ID.CHARACTER_TECH_RATEUP:
				case BattleDefine.BUFF_ID.ACCESSORY_TECH_RATEUP:
				case BattleDefine.BUFF_ID.TECH_RATEUP:
					ResetCritical(buff);
					break;
				
				// 防御属性倍率バフ
				case BattleDefine.BUFF_ID.DARKNESS_DEF_ADDUP:
				// Element defense buffs lie in the status range but change no stat stored here, so
				// they are accepted without a recompute.
				case BattleDefine.BUFF_ID.SOIL_DEF_ADDUP:
				case BattleDefine.BUFF_ID.THUNDER_DEF_ADDUP:
				case BattleDefine.BUFF_ID.FIRE_DEF_ADDUP:
				case BattleDefine.BUFF_ID.TREE_DEF_ADDUP:
				case BattleDefine.BUFF_ID.ICE_DEF_ADDUP:
				case BattleDefine.BUFF_ID.LIGHT_DEF_ADDUP:
				case BattleDefine.BUFF_ID.METAL_DEF_ADDUP:
				case BattleDefine.BUFF_ID.WATER_DEF_ADDUP:
				case BattleDefine.BUFF_ID.WIND_DEF_ADDUP:
					break;
				
				// Any other ID inside the range is logged as unknown, and the stats stay as they
				// were.
				default:
					Debug.LogError( "unknown buff:" + data.BuffId );
					break;
			}
		}
	}
	
	
	//-----------------------------------------------------------------------------
	// accessors
	//-----------------------------------------------------------------------------
	public float MaxHp{ get { return m_MaxHp; } }
	/// <summary>
	/// Each accessor returns its guarded field through that type's conversion to float.
	/// </summary>
	public float Atk { get { return m_Atk; } }
	public float Def { get { return m_Def; } }
	public float Armor { get { return m_Armor; } }
	public float SuperArmor { get { return m_SuperArmor; } }
	public float Critical { get { return m_Critical; } }
	public float Spd { get { return m_Spd; } }
}
