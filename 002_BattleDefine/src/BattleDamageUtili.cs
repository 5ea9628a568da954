/*
 * Turns one hit into a DamageResult. Damage first runs the guard, armor and miss checks, then sums
 * DamageOnce over a run of critical rolls. It then clamps or overrides that total for the no-kill,
 * HP-floor, block-box and fatal rules, and derives kill, overkill and death from the target's HP
 * plus any virtual HP. Last it attaches the attack's buffs and the counter and lucky-hit flags.
 * DamageOnce builds each number from attack power, skill scaling, an additive bonus rate, averaged
 * attack and resist rates, defense, a random factor and a soft cap. Every method is static and
 * reads battle constants from the SQ_BattleCtrl singleton, and the steps share state only through
 * the DamageResult passed by reference, filled in a fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using GuardProperty;

/// <summary>
/// Stateless helpers: no fields, so all data flows through parameters, the DamageResult and the
/// singleton's constants.
/// </summary>
public static class BattleDamageUtili
{
	/// <summary>
	/// Outcome of one hit as filled by Damage and its helpers. Flags start false, numbers 0 and
	/// m_Buffs null until DamageFromAttachBuff creates the list, so readers must accept a null buff
	/// list on blocked, missed or buffless hits.
	/// </summary>
	[System.Serializable]
	public class DamageResult
	{
		public float m_Damage;
		/// <summary>
		/// Amount by which m_Damage exceeds the target's HP plus virtual HP, floored at 0 and
		/// always 0 for heals; a cancelled COMBO_NO_KILL kill adds 1 to it.
		/// </summary>
		public float m_DamageOverKill;
		/// <summary>
		/// Buffs the hit applies to the target, one entry per attack buff plus an optional extra
		/// frost entry, in the order DamageFromAttachBuff adds them.
		/// </summary>
		public List<Buff> m_Buffs;
		public Vector3? m_DamagePos;		// デフォルトのダメージ表示位置を変更する場合に指定

		/// <summary>
		/// Element attack buff from the last critical pass that reported one, with the hash of its
		/// id string; the hash stays 0 when no pass found one.
		/// </summary>
		public BattleBuffData m_ElementBuff;
		public int m_ElementBuffIdHash;
		public bool m_IsCritical;
		public bool m_IsGuard;
		public bool m_IsSuperArmor;
		public bool m_IsArmor;
		public bool m_IsKilled;
		public bool m_IsDead;
		public bool m_IsWeakness;
		public bool m_IsResist;
		public bool m_IsExGuard;
		public bool m_IsBulletGuard;
		public bool m_IsSuperSkill;
		public bool m_IsMiss;
		public bool m_IsCounter;
		public bool m_IsFatal;
		public bool m_IsLuckyHit;

		public DamageResult()
		{

		}

		/// <summary>
		/// Packs the fifteen booleans into bits 0 to 14 in declaration order, so the value stays
		/// within short's positive range; a critical hit that kills gives 1 + 16 = 17. The setter
		/// reads the same bits back and ignores bit 15, so a get followed by a set restores every
		/// flag.
		/// </summary>
		public short Flags
		{
			get
			{
				return (short)((m_IsCritical ? (1 << 0) : 0) +
							(m_IsGuard ? (1 << 1) : 0) +
							(m_IsSuperArmor ? (1 << 2) : 0) +
							(m_IsArmor ? (1 << 3) : 0) +
							(m_IsKilled ? (1 << 4) : 0) +
							(m_IsDead ? (1 << 5) : 0) +
							(m_IsWeakness ? (1 << 6) : 0) +
							(m_IsResist ? (1 << 7) : 0) +
							(m_IsExGuard ? (1 << 8) : 0) +
							(m_IsBulletGuard ? (1 << 9) : 0) +
							(m_IsSuperSkill ? (1 << 10) : 0) +
							(m_IsMiss ? (1 << 11) : 0) +
							(m_IsCounter ? (1 << 12) : 0) +
							(m_IsFatal ? (1 << 13) : 0) +
							(m_IsLuckyHit ? (1 << 14) : 0));
			}
			set
			{
				this.m_IsCritical = (value & (1 << 0)) != 0;
				this.m_IsGuard = (value & (1 << 1)) != 0;
				this.m_IsSuperArmor = (value & (1 << 2)) != 0;
				this.m_IsArmor = (value & (1 << 3)) != 0;
				this.m_IsKilled = (value & (1 << 4)) != 0;
				this.m_IsDead = (value & (1 << 5)) != 0;
				this.m_IsWeakness = (value & (1 << 6)) != 0;
				this.m_IsResist = (value & (1 << 7)) != 0;
				this.m_IsExGuard = (value & (1 << 8)) != 0;
				this.m_IsBulletGuard = (value & (1 << 9)) != 0;
				this.m_IsSuperSkill = (value & (1 << 10)) != 0;
				this.m_IsMiss = (value & (1 << 11)) != 0;
				this.m_IsCounter = (value & (1 << 12)) != 0;
				this.m_IsFatal = (value & (1 << 13)) != 0;
				this.m_IsLuckyHit = (value & (1 << 14)) != 0;
			}
		}

		/// <summary>
		/// True for any of the three guard outcomes that CheckGuard and CheckElementPillarGuard can
		/// set; Damage uses it to rule out counters.
		/// </summary>
		public bool IsAnyGuard
		{
			get
			{
				return (this.m_IsGuard || this.m_IsExGuard || this.m_IsBulletGuard);
			}
		}

		// バフ定義
		public struct Buff
		{
			/// <summary>
			/// m_BuffIdHash is the hash code of the buff's id string as built in
			/// DamageFromAttachBuff, m_BuffParam the signed effect amount and m_BuffTime the
			/// duration after skill or super-skill extensions.
			/// </summary>
			public int m_BuffIdHash;
			public float m_BuffParam;
			public float m_BuffTime;
		}
	}

	// ダメージ情報を作成
	public static DamageResult Damage(BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skillData, BattleCharacterBase target, float finalDamageRate)
	{
		// 戻り値の初期化
		DamageResult res = new DamageResult();

		// ヒール
		bool isNoDamage = attackData.IsNoDamage;
		// Attacks that deal no damage, carry buffs and have no damage mode only apply buffs; like
		// heals they skip the guard, armor and miss checks below.
		bool isAddBuff = isNoDamage && attackData.Buffs != null && attackData.DamageMode == BattleDefine.CHARA_MODE.NONE;
		bool isHeal = attackData.IsHeal;

		// どちらを向いて攻撃しているか
		bool isFrontAttack = (target.MoveSign * (BattleUtili.IsDamageReturnLeft(attacker, attackData, target, true) ? 1 : -1) < 0);

		// isFrontAttack, just above, is true when the target's MoveSign and the sign chosen by
		// IsDamageReturnLeft multiply to a negative number; MoveSign 1 with IsDamageReturnLeft
		// true gives 1, so the hit counts as from behind and DamageOnce gets the back-attack
		// bonus. rootParentPlayer is the player at the root of the attacker's parent chain, or
		// null.
		BattlePlayer battlePlayer = attacker as BattlePlayer;
		BattlePlayer rootParentPlayer = attacker != null ? attacker.RootParent as BattlePlayer : null;

		BattleBullet battleBullet = attacker as BattleBullet;

		// 超必時誰のスキルか
		BattlePlayer superSkillPlayer = null;
		// The super-skill owner is found two ways: the attack id, cast to a character mode, names
		// a super skill and the attacker is a player, or a super-skill bullet has a player root. A
		// non-null owner switches DamageOnce and DamageFromAttachBuff to super-skill scaling and
		// sets m_IsSuperSkill.
		if (BattleDefine.CHARA_MODE_Extension.IsSuperSkillAndEnd((BattleDefine.CHARA_MODE)attackData.Id) ||
			BattleDefine.CHARA_MODE_Extension.IsNoStopSuperSkill((BattleDefine.CHARA_MODE)attackData.Id))
		{
			if (battlePlayer != null)
			{
				superSkillPlayer = battlePlayer;
			}
		}
		if (superSkillPlayer == null && battleBullet != null && battleBullet.IsSuperSkillBullet)
		{
			BattlePlayer superSkillPlayerBullet = battleBullet.RootParent as BattlePlayer;
			if (superSkillPlayerBullet != null)
			{
				superSkillPlayer = superSkillPlayerBullet;
			}
		}

		// ガードや防御ダメージチェック
		if (!isAddBuff && !isHeal)
		{
			// CheckGuardOrArmor returns false when the hit is blocked, and res then carries only
			// the guard flags. An attack with the INVALID_GURAD_ATTACH_BUFF characteristic still
			// gets its attached buffs, added with the guard argument forced to false.
			if (!CheckGuardOrArmor(attacker, attackData, target, isFrontAttack, ref res))
			{
				// #3641 ガード付随バフを付ける判定追加
				if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVALID_GURAD_ATTACH_BUFF) == BattleDefine.ATTACK_CHARACTERISTIC.INVALID_GURAD_ATTACH_BUFF)
				{
					DamageFromAttachBuff(attacker, attackData, rootParentPlayer, skillData, superSkillPlayer, target, false, ref res);
				}

				// A blocked hit ends here, so no damage, kill, counter or lucky-hit work is done.
				return res;
			}

			// ミス処理
			if (target.Buff != null && !attackData.IsNoMiss && !target.Buff.IsBuff(BattleDefine.BUFF_ID.HYPER_ARMER) && target.Invalid != BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND)
			{
				// Misses apply only when the target has a buff container, the attack can miss, and
				// the target has neither hyper armor nor the invalid state that also disables
				// guard. The hit chance is (1 − target MISS_RATE sum / 100) × the attacker root's
				// ATTACK_MISS_RATE product. For example, 20 and 1 give 0.8, so a roll above 0.8
				// misses about one time in five, and a chance of 1 or more never misses.
				float missRateRegist = target.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.MISS_RATE, 1f) / 100f;
				float missRateGranted = attacker.RootParent.Buff.GetBuffParamMul(BattleDefine.BUFF_ID.ATTACK_MISS_RATE);
				float probability = (1f - missRateRegist) * missRateGranted;
				if ((probability < 1f) && (probability < Random.Range(0f, 1f)))
				{
					res.m_IsMiss = true;
					return res;
				}
			}
		}

		// ダメージ計算
		if (!isNoDamage)
		{
			// Each pass rolls a critical and adds one DamageOnce result, and the loop goes on only
			// while the pass was critical, up to GameConstCriticalRoolNum passes. With a limit of
			// 3, two crits followed by a normal hit sum three values. Heals never crit, so they
			// stop after one pass, and a limit of 0 leaves m_Damage at 0.
			for (int i = 0; i < SQ_BattleCtrl.Instance.GameConstCriticalRoolNum; i++)
			{
				bool isCritical = isHeal ? false : CheckCritical(attacker, attackData, target);
				bool isArmor;
				bool isSuperArmor;
				float addCompatibilityRate;
				BattleBuffData elementAttackBuff;
				res.m_Damage += DamageOnce(attacker, attackData, skillData, superSkillPlayer, target, isCritical, !isFrontAttack, out isArmor, out isSuperArmor, out addCompatibilityRate, out elementAttackBuff, finalDamageRate);
				// m_IsArmor is reassigned on every pass, so it ends true only when the loop
				// stopped after an armored first pass; the other flags accumulate with |=. A
				// positive compatibility rate marks weakness and a negative one marks resistance.
				res.m_IsArmor = (i == 0 && isArmor);
				res.m_IsSuperArmor |= (i == 0 && isSuperArmor);
				res.m_IsCritical |= isCritical;
				res.m_IsWeakness |= (addCompatibilityRate > 0);
				res.m_IsResist |= (addCompatibilityRate < 0);
				// A later pass that reports an element buff replaces an earlier one; a pass
				// reporting none keeps the previous buff.
				if (elementAttackBuff != null)
				{
					res.m_ElementBuffIdHash = elementAttackBuff.BuffVo.id.GetHashCode();
					res.m_ElementBuff = elementAttackBuff;
				}
				res.m_IsSuperSkill = (superSkillPlayer != null);

				// クリティカルでなくなったら終了処理
				if (!isCritical) 
				{
					break;
				}
			}

		}

		// プレイヤー
		BattlePlayer targetPlayer = target as BattlePlayer ;
		// 戦闘不能にしないキャラか？
		if (((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_KILL) == BattleDefine.ATTACK_CHARACTERISTIC.NO_KILL) ||
			(((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.FRIEND_ATTACK) == BattleDefine.ATTACK_CHARACTERISTIC.FRIEND_ATTACK) &&
				BattleDefine.REGION_Extension.IsFriend(attacker.Region, target.Region)) ||
				(targetPlayer != null && targetPlayer.IsSwitchOutFlag))
		{
			// 必ずHPを残す
			if (res.m_Damage >= target.Hp)
			{
				// NO_KILL attacks, friendly fire between allies and player targets that are
				// switching out leave at least 1 HP. With Hp 50 and 80 damage the damage becomes
				// 49, and with Hp 0 it becomes 0.
				res.m_Damage = Mathf.Max(0, target.Hp - 1);
			}
		}

		// HP多ければ多いほどダメージが増えるバフ
		res.m_Damage = DamageAtHpRateGuts(target, res.m_Damage, attackData.IsHeal);

		// 破壊床を壊す
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX) == BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX)
		{
			// チェイサー
			if (target.Buff.IsBuff(BattleDefine.BUFF_ID.IS_GIMMICK_BLOCK_BOX))
			{
				// DESTROY_BLOCK_BOX attacks deal exactly the remaining HP to a target carrying the
				// block-box buff and nothing to any other target, replacing what the critical loop
				// computed.
				res.m_Damage = target.Hp;
			}
			// 二段目以降
			else
			{
				res.m_Damage = 0;
			}
		}

		// 即死
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.FATAL) == BattleDefine.ATTACK_CHARACTERISTIC.FATAL)
		{
			// FATAL comes after the NO_KILL and HP-floor clamps and so overrides them: damage
			// becomes the current HP, and the critical flag is cleared so only the fatal mark
			// shows.
			res.m_Damage = target.Hp;
			res.m_IsFatal = true;
			res.m_IsCritical = false;
		}

		// バトル終了時判定用(VirtualHpを考慮する)
		float nowBattleEndHp = target.Hp;
		// Virtual HP counts toward the kill threshold except for slip damage; with Hp 100 and a
		// virtual HP sum of 50, a 120 hit does not kill but a 150 hit does.
		if (target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.VIRTUAL_HP) && ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) != BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE))
		{
			nowBattleEndHp += target.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.VIRTUAL_HP);
		}

		// 撃破
		res.m_IsKilled = !isHeal && (nowBattleEndHp > 0) && (res.m_Damage >= nowBattleEndHp);
		// Overkill is whatever exceeds that threshold and is 0 for heals. A target already at 0 or
		// less counts as dead and is never reported as killed by this hit.
		res.m_DamageOverKill = isHeal ? 0 : Mathf.Max(res.m_Damage - nowBattleEndHp , 0f);

		// 戦闘不能
		res.m_IsDead = nowBattleEndHp <= 0;

		// チュートリアルやイベントなら撃破しない
		if (!SQ_BattleCtrl.Instance.IsTutorialBattle && SQ_BattleCtrl.Instance.IsEvent)
		{
			// In an event battle that is not a tutorial, no hit is reported as a kill.
			res.m_IsKilled = false;
		}

		// 撃破されたときに耐えるバフを持っていた場合はキャンセル
		if (res.m_IsKilled && target.Buff != null)
		{
			// Any of the three guts buffs turns a lethal hit into a non-kill. The damage is left
			// unchanged, so surviving is up to whoever consumes the buff.
			if (target.Buff.IsBuff(BattleDefine.BUFF_ID.GUTS) || target.Buff.IsBuff(BattleDefine.BUFF_ID.GUTS_NO_COUNT) || target.Buff.IsBuff(BattleDefine.BUFF_ID.ONIMARU_SKILL_GUTS))
			{
				res.m_IsKilled = false;
			}
		}

		//チュートリアルダミー
		if (res.m_IsKilled && target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.WOODEN_DUMMY))
		{
			// Targets carrying the wooden-dummy buff are never reported as killed.
			res.m_IsKilled = false;
		}

		// コンボ終了判定が必ず設定されている攻撃で撃破判定が出て居た場合は撃破しないようにする
		if (res.m_IsKilled &&
			(attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL) == BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL)
		{
			// A COMBO_NO_KILL attack cancels the kill and adds 1 to overkill, so a later combo-end
			// step can still see that the hit was lethal.
			res.m_IsKilled = false;
			res.m_DamageOverKill += 1;
		}

		//------------------------------
		// 付与バフ
		//------------------------------
		DamageFromAttachBuff(attacker, attackData, rootParentPlayer, skillData, superSkillPlayer, target, res.m_IsGuard, ref res);

		// カウンター
		bool isTypeMelee = attackData != null && attackData.DamageMode != BattleDefine.CHARA_MODE.NONE;
		// A counter needs the target's chain data to react to ON_COUNTER, and the hit must be
		// unarmored, unguarded, non-lethal and from an attack with a damage mode.
		// NO_GROUND_COUNTER attacks can be countered only while the target is airborne.
		bool isNoGroundCounter = attackData != null &&
			(attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_GROUND_COUNTER) == BattleDefine.ATTACK_CHARACTERISTIC.NO_GROUND_COUNTER &&
			!target.IsAir;
		if (target.BattleChainData != null && target.BattleChainData.Contains(BattleDefine.CONDITION.ON_COUNTER) &&
			!res.m_IsArmor && !res.IsAnyGuard && !res.m_IsKilled && isTypeMelee && !isNoGroundCounter)//空中のみカウンター可能な判定(つよえも)
		{
			res.m_IsCounter = true;
		}

		// 死亡プレイヤー(戦闘での死亡にかかわらず)の状態で生存プレイヤーのスキルであれば幸運
		bool IsLuckyHit = (superSkillPlayer == null) &&
						(rootParentPlayer != null && !rootParentPlayer.Buff.IsBuff(BattleDefine.BUFF_ID.SUPER_SKILL_BUTTON_TIME_COUNT) && !attackData.IsBodyBullet);
		// Lucky hits are rolled only for player-rooted, non-super-skill, non-body-bullet attacks
		// while the root lacks the super-skill button timer buff. The hit must also deal damage to
		// a living target or kill it.
		if (IsLuckyHit)
		{
			if ( ( !isNoDamage && !res.m_IsDead ) || res.m_IsKilled){
				res.m_IsLuckyHit = CheckLuckyHit(rootParentPlayer);
			}
		}
		return res;
	}

	/// <summary>
	/// Blocks fully when the attacker's root is a player or NPC whose master element matches one of
	/// the target's per-element guard flags; attackers without a root are never blocked here.
	/// </summary>
	private static bool CheckElementPillarGuard(BattleCharacterBase a_attacker, BattleCharacterBase a_target)
	{
		if (a_attacker.RootParent == null)
		{
			return false;
		}

		if(a_attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER ||
			a_attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC) 
		{
			if (IsAttackFromMatchElement(a_attacker.RootParent, a_target))
			{
				return true;
			}
		}

		return false;
	}

	private static bool IsAttackFromMatchElement(BattleCharacterBase attacker, BattleCharacterBase target)
	{
		// Looks up the character master row by the root's Id, and an unknown id gives no match.
		// Each element_type value from 1 to 5 pairs with exactly one target guard flag, and &&
		// binds tighter than || so each pair is tested on its own.
		chara_mast_VO charaVo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(attacker.Id);
		if(charaVo != null)
        {
			if (target.IsGuardJinAttack && charaVo.element_type == 1 ||
			    target.IsGuardGIAttack && charaVo.element_type == 2 ||
				target.IsGuardReiAttack && charaVo.element_type == 3 ||
				target.IsGuardChiAttack && charaVo.element_type == 4 ||
				target.IsGuardShinAttack && charaVo.element_type == 5)
			{
				return true;
			}
		}
		return false;
	}

	// ガードや防御ダメージチェック
	public static bool CheckGuardOrArmor(BattleCharacterBase attacker, BattleAttackData attackData, BattleCharacterBase target, bool isFrontAttack, ref DamageResult res)
	{
		// Order matters: the element-pillar block wins, then CheckGuard, then CheckArmor. False
		// means the hit is blocked and res already holds zero damage and a guard flag. CheckArmor
		// returns true on every path, so it only sets m_IsSuperArmor and the hit goes on.
		BattleBullet attackerBullet = attacker as BattleBullet;

		if(CheckElementPillarGuard(attacker, target))
		{
			res.m_Damage = 0;
			res.m_IsCritical = false;
			res.m_IsGuard = true;
			return false;
		}

		// ガードブレイク判定
		BattleDefine.INVALID_TYPE invalid = target.Invalid;

		// ガード判定
		if (!BattleDamageUtili.CheckGuard(attacker, attackerBullet, attackData, target, invalid, isFrontAttack, ref res))
		{
			return false;
		}

		// アーマー判定
		if (!BattleDamageUtili.CheckArmor(attacker, attackerBullet, attackData, target, invalid, isFrontAttack, ref res))
		{
			return false;
		}
		return true;
	}

	private static bool CheckGuard(BattleCharacterBase attacker, BattleBullet attackerBullet, BattleAttackData attackData, BattleCharacterBase target, BattleDefine.INVALID_TYPE targetInvalid, bool isFrontAttack, ref BattleDamageUtili.DamageResult res)
	{
		// Returns true when the hit gets through; when blocked it returns false with damage
		// zeroed, crit cleared and one guard flag set. Checks run in priority order and the first
		// match decides. This invalid state, the GUARD_INVALID buff or characteristic, and a
		// target already being blown away, launched or thrown all let the hit through before any
		// guard rule is tried.
		if (target.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND)
		{
			return true;
		}
		// ガード無効バフにより無効、またはガード無効（固定技用）の場合、強制ガードでないならここで終了
		if ((target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.GUARD_INVALID)) ||
			(attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.GUARD_INVALID) == BattleDefine.ATTACK_CHARACTERISTIC.GUARD_INVALID)
        {
			return true;
		}

		// バトル開始演出強制ガード無効判定
		if (BattleDefine.CHARA_MODE_Extension.IsBlowDamage(target.Mode) || BattleDefine.CHARA_MODE_Extension.IsUpperBlowDamage(target.Mode) || BattleDefine.CHARA_MODE_Extension.IsThrown(target.Mode))
		{
			return true;
		}

		// 弾カウンター
		if (target.CanGuardBulletCounter && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.GUARDLESS) != BattleDefine.ATTACK_CHARACTERISTIC.GUARDLESS)
		{
			// A target ready for a bullet counter blocks anything that is not GUARDLESS. The
			// forced-guard states below block even GUARDLESS attacks.
			res.m_Damage = 0;
			res.m_IsCritical = false;
			res.m_IsGuard = true;
			return false;
		}

		// 強制ガード
		if (targetInvalid == BattleDefine.INVALID_TYPE.FORCE_GUARD ||
			targetInvalid == BattleDefine.INVALID_TYPE.FORCE_GUARD_AND_FLYING ||
			targetInvalid == BattleDefine.INVALID_TYPE.FORCE_GUARD_NO_DAMAGE_RETURN)
		{
			res.m_Damage = 0;
			res.m_IsCritical = false;
			res.m_IsGuard = true;
			return false;
		}

		// 正面ガード
		if (targetInvalid == BattleDefine.INVALID_TYPE.FRONT_GUARD || targetInvalid == BattleDefine.INVALID_TYPE.MUSASHI_GUARD)
		{
			// Front guard blocks only hits from the front, so the same attack landing from behind
			// falls through to the later checks.
			if (isFrontAttack && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.GUARDLESS) != BattleDefine.ATTACK_CHARACTERISTIC.GUARDLESS)
			{
				res.m_Damage = 0;
				res.m_IsCritical = false;
				res.m_IsGuard = true;
				return false;
			}
		}

		// #1653 グレンガンガトリング封印用バフを持っていたらガードと同じにする
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.GURENGAN_GATLING) == BattleDefine.ATTACK_CHARACTERISTIC.GURENGAN_GATLING &&
			target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.GURENGAN_SLAYER))
		{
			// A GURENGAN_GATLING attack against a target with the slayer buff counts as an extra
			// guard and is reported through m_IsExGuard, not m_IsGuard.
			res.m_Damage = 0.0f;
			res.m_IsCritical = false;
			res.m_IsExGuard = true;
			return false;
		}

		// 秘伝比良坂で弾を跳ね返し
		if (attackerBullet != null || (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.BULLET) == BattleDefine.ATTACK_CHARACTERISTIC.BULLET)
		{
			// Attacks that are bullets, by attacker type or by characteristic, are reflected
			// unless also MELEE. The target's GUARD_FROM_BULLET buff must match the attacker root
			// per CheckRaceTarget, and the block sets m_IsBulletGuard.
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.MELEE) != BattleDefine.ATTACK_CHARACTERISTIC.MELEE &&
				target.Buff != null && target.Buff.CheckRaceTarget(attacker.RootParent, BattleDefine.BUFF_ID.GUARD_FROM_BULLET, 1))
			{
				res.m_Damage = 0.0f;
				res.m_IsCritical = false;
				res.m_IsBulletGuard = true;
				return false;
			}
		}

		return true;
	}

	private static bool CheckArmor(BattleCharacterBase attacker, BattleBullet attackerBullet, BattleAttackData attackData, BattleCharacterBase target, BattleDefine.INVALID_TYPE targetInvalid, bool isFrontAttack, ref BattleDamageUtili.DamageResult res)
	{
		// First match wins. A Suijin dance damage mode ends the chain with no flag, so it beats
		// every armor rule below. All-invalid targets, stun-only attacks on stun-immune targets,
		// the super-armor and raid-armor invalid types, and the down state each set super armor
		// unless the attack's matching armorless check passes.
		if (target.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND)
		{
			return true;
		}
		// 水神のスーパーアーマークラッシュ無効化
		if (BattleDefine.CHARA_MODE_Extension.IsSuijinDance(attackData.DamageMode))
		{

		}
		// スーパーアーマー
		else if (target.IsAllInvalid)
		{
			res.m_IsSuperArmor = true;
		}
		// ぶっ飛び無効
		else if((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.STUN_ONLY) == BattleDefine.ATTACK_CHARACTERISTIC.STUN_ONLY && target.IsStunInvalid)
		{
			res.m_IsSuperArmor = true;
        }
		// スーパーアーマー
		else if (targetInvalid == BattleDefine.INVALID_TYPE.SUPER_ARMER && !attackData.CheckLightArmorless(target))
		{
			res.m_IsSuperArmor = true;
		}
		else if(BattleDefine.INVALID_TYPE_Extension.IsRaidSuperArmer(targetInvalid) && !attackData.CheckRaidArmorless(target))
		{
			res.m_IsSuperArmor = true;
		}
		// ダウン中
		else if (targetInvalid == BattleDefine.INVALID_TYPE.DOWN && !attackData.CheckArmorless(target, true))
		{
			res.m_IsSuperArmor = true;
		}
		// 投げ吹っ飛ばしは防御を貫通する
		else if (BattleDefine.CHARA_MODE_Extension.IsThrown(attackData.DamageMode))
		{
			// Throw damage modes set super armor only on throw-immune targets the attack cannot
			// pierce, or on targets whose chain data reacts to damage or to elemental weakness
			// damage.
			if (target.IsThrowInvalid && !attackData.CheckArmorless(target, true))
			{
				res.m_IsSuperArmor = true;
			}
			else if (target.BattleChainData != null && (target.BattleChainData.Contains(BattleDefine.CONDITION.ON_DAMAGE) || target.BattleChainData.Contains(BattleDefine.CONDITION.ON_WEEK_ELEMENT_DAMAGE) || target.BattleChainData.Contains(BattleDefine.CONDITION.ON_WEEK_ELEMENT_DAMAGE2)))
			{
				res.m_IsSuperArmor = true;
			}
		}
		return true;
	}
	/// <summary>
	/// Computes one pass of damage or healing for Damage's critical loop and returns it truncated
	/// to a whole number, so 123.9 becomes 123. finalDamageRate is a value parameter, so the buff
	/// multipliers folded into it here apply to this pass only, and each pass starts again from the
	/// caller's rate.
	/// </summary>
	private static float DamageOnce(BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skillData, BattlePlayer superSkillPlayer, BattleCharacterBase target, bool isCritical, bool isBackAttack, out bool isArmor, out bool isSuperArmor, out float addCompatibilityRate, out BattleBuffData elementAttackBuff, float finalDamageRate)
	{
		bool isHeal = attackData.IsHeal;				// ヒール

		// 戻り値
		isArmor = false;
		// All outputs are set first because several early returns follow.
		isSuperArmor = false;
		elementAttackBuff = null;
		addCompatibilityRate = 0f;

		// 威力を考慮しない定数ダメージ
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.CONST_DAMAGE) == BattleDefine.ATTACK_CHARACTERISTIC.CONST_DAMAGE &&
			attackData.Power == 0)
		{
			// Pure constant damage skips armor, defense, randomness and caps: the result is
			// ConstPower raised to at least the minimum-damage constant.
			return Mathf.Max(attackData.ConstPower, SQ_BattleCtrl.Instance.GameConstMinDamage);
		}

		// 硬くぬライダー
		if (target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.HYPER_ARMER))
		{
			// Hyper armor absorbs the whole pass and reports armor, matching CheckCritical's
			// refusal to crit against it.
			isArmor = true;
			return 0f;
		}

		// 固定対象が味方だった場合
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.FRIEND_ATTACK) == BattleDefine.ATTACK_CHARACTERISTIC.FRIEND_ATTACK &&
			BattleDefine.REGION_Extension.IsFriend(attacker.Region, target.Region))
		{
			// Fixed friendly fire on an ally always deals exactly 1.
			return 1.0f;
		}

		// Power bonuses, attack-rate entries and element attack buffs exist only for player-rooted
		// attacks; enemy attackers keep the raw attack power.
		BattlePlayer rootPlayer = attacker.RootParent as BattlePlayer;
		BattleElementAttackBuffCtrl attackerBuff = rootPlayer != null ? rootPlayer.ElementAttackBuffCtrl : null;
		BattleEnemy battleEnemy = target as BattleEnemy;

		// 技の威力
		float power = attackData.Power;

		// 攻撃時に威力が上がる(目押し等)
		if (rootPlayer != null)
		{
			// Each characteristic bit adds its own revise value from the player's character data.
			// EX_ATK1 adds both the shared EX bonus and its own, so power 100 with revise values
			// 10 and 5 becomes 115.
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.SWITCH_ATTACK) == BattleDefine.ATTACK_CHARACTERISTIC.SWITCH_ATTACK)
			{
				power += rootPlayer.CharacterVo.GetReviseValue(CharaReviseType.SWITCH_ATTACK_POWER_UP);
			}
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EX_ATK1) == BattleDefine.ATTACK_CHARACTERISTIC.EX_ATK1)
			{
				power += rootPlayer.CharacterVo.GetReviseValue(CharaReviseType.EX_ATTACK_POWER_UP);
				power += rootPlayer.CharacterVo.GetReviseValue(CharaReviseType.EX_ATTACK1_POWER_UP);
			}
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EX_ATK2) == BattleDefine.ATTACK_CHARACTERISTIC.EX_ATK2)
			{
				power += rootPlayer.CharacterVo.GetReviseValue(CharaReviseType.EX_ATTACK_POWER_UP);
			}
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW_BOOST) == BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW_BOOST)
			{
				power += rootPlayer.CharacterVo.GetReviseValue(CharaReviseType.COMMON_THROW_POWER_UP);
			}

			// 攻撃力アッププレート
			if (rootPlayer.Buff != null && rootPlayer.Buff.IsBuff(BattleDefine.BUFF_ID.ATTACK_POWER_BOOST) &&
				(attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.BOOST_ATTACK) == BattleDefine.ATTACK_CHARACTERISTIC.BOOST_ATTACK)
			{
				// The boost plate multiplies power only for attacks marked BOOST_ATTACK while the
				// root holds the boost buff.
				power *= rootPlayer.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.ATTACK_POWER_BOOST, 1f);
			}
		}
		// 基礎ダメージ計算
		float damage = attacker.Atk * SQ_BattleCtrl.Instance.GameConstAtkRate;
		// damage starts as Atk times the attack-rate constant. Skill and super-skill attacks then
		// scale it by their revision and add their flat power, and each branch sets the flat and
		// rate bonuses applied after it.
		float skillPowerAdd = 0;
		float skillPowerRate = 1;
		string[] skillElements = null;
		if (skillData != null && skillData.m_AccessoryVo != null)	// スキル攻撃
		{
			damage *= skillData.Revision * SQ_BattleCtrl.Instance.GameConstRevisionRate;
			damage += skillData.Power;
			skillElements = skillData.m_AccessoryVo.attack_elements;

			if (attacker.RootParent.Buff != null && rootPlayer != null)
			{
				// Skill bonuses apply only when the skill is the player's accessory skill or
				// character skill; any other skill keeps add 0 and rate 1.
				if (skillData == rootPlayer.Skill)
				{
					skillPowerAdd = attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.SKILL_POWER_ADD_UP, 1f);
					skillPowerRate = attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SKILL_POWER_UP, 1f);
					// The attenuation-rate and active multipliers combine additively around 1, so
					// 1.2 and 1.3 give 1.2 + 1.3 − 1 = 1.5 rather than 1.56. The per-element skill
					// bonus then multiplies in.
					skillPowerRate *= attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SKILL_POWER_ATTENUATION_RATE_UP, 0.5f)
						+ attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SKILL_POWER_UP_ACTIVE) - 1;					
					skillPowerRate *= CalcElementSkillPowerUpBuffBonus(skillElements, attackData.attack_elements, attacker.RootParent.Buff);
				}
				else if(skillData == rootPlayer.CharacterSkill)
				{
					skillPowerAdd = attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.CHARACTER_SKILL_POWER_ADD_UP, 1f);
					skillPowerRate = attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.CHARACTER_SKILL_POWER_UP, 1f);
					skillPowerRate *= attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.CHARACTER_SKILL_POWER_UP_ACTIVE);
					skillPowerRate *= CalcElementSkillPowerUpBuffBonus(skillElements, attackData.attack_elements, attacker.RootParent.Buff);
				}
			}
		}
		else if (superSkillPlayer != null)	// 超必攻撃
		{
			damage *= superSkillPlayer.SuperSkillRevision * SQ_BattleCtrl.Instance.GameConstRevisionRate;
			damage += superSkillPlayer.SuperSkillPower;
			skillElements = superSkillPlayer.CharacterVo.super_skill_attack_elements;

			// Super skills use the same add-then-combine scheme with their own buff ids but get no
			// per-element bonus.
			skillPowerAdd = attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.SUPER_SKILL_POWER_ADD_UP, 1f);
			skillPowerRate = attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SUPER_SKILL_POWER_UP, 1f);
			skillPowerRate *= attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SUPER_SKILL_POWER_ATTENUATION_RATE_UP, 0.5f)
				+ attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SUPER_SKILL_POWER_UP_ACTIVE) - 1;
		}
		else // 通常攻撃
		{
			// Normal attacks get no flat bonus, only the combined attenuation and active
			// multiplier.
			skillPowerRate *= attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.COMMON_POWER_ATTENUATION_RATE_UP, 0.5f)
				+ attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.COMMON_POWER_UP_ACTIVE) - 1;
		}

		// The flat skill bonus is added first, then the skill rate and the attack power scale the
		// total. Base 1000, add 200, rate 1.5 and power 2 with a power constant of 1 give (1000 +
		// 200) × 1.5 × 2 = 3600.
		damage += skillPowerAdd;
		damage *= skillPowerRate;

		damage *= power * SQ_BattleCtrl.Instance.GameConstPowerRate;

		// 属性熟練と形態(属性と種族の相性、加算)
		addCompatibilityRate = CalcCompatibility(attacker, attackData, skillData, superSkillPlayer, skillElements, attackData.attack_elements, attackerBuff, target.Races, target.Buff, out elementAttackBuff);

		// クリティカル、コンパチビリティ、背後ダメージの合計(乗算率)
		float adjustRate = 1f;

		// クリティカル
		if (isCritical)
		{
			// クリティカルはステータスに依存する
			float crt = attacker.Critical + attackData.Critical;
			// The critical bonus is a base constant plus a status-scaled part, and when the
			// CRITICAL buff is present its sum / 100 replaces it entirely; an enemy
			// critical_resist of 50 then halves it. adjustRate starts at 1 and sums this and every
			// bonus below, so a 0.5 crit bonus and a 0.3 weakness give 1.8.
			float critRate = SQ_BattleCtrl.Instance.GameConstCriticalDamageBaseRate + SQ_BattleCtrl.Instance.GameConstCriticalDamageStatusRate * crt * SQ_BattleCtrl.Instance.GameConstCtrRate;
			if (attacker.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.CRITICAL))
			{
				critRate = attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.CRITICAL) / 100f;
			}

			// 敵の場合はクリティカル耐性を使用してクリティカル率を下げる
			if (battleEnemy != null && battleEnemy.EnemyResistMastVo.critical_resist != 0)
			{
				critRate *= (1 - battleEnemy.EnemyResistMastVo.critical_resist / 100f);
			}

			adjustRate += critRate;
		}

		// 属性と種族の相性関係
		adjustRate += addCompatibilityRate;

		// コンボダメージアップ
		if (attacker.RootParent is BattlePlayer)
		{
			// The shared combo bonus applies to every player-rooted pass.
			adjustRate += SQ_BattleCtrl.Instance.ComboDamageAddRate;
		}

		// 後ろから攻撃
		if (isBackAttack)
		{
			// isBackAttack is the inverse of Damage's front-attack test.
			adjustRate += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.BACK_ATTACK_DAMAGE_RATE_UP) / 100f;
		}

		// 空中
		if (target.IsAir || target.IsFlyingBuff)
		{
			// Airborne targets, or targets with the flying buff, raise the rate by the attacker
			// root's air-attack buff.
			adjustRate += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.AIR_ATTACK_DAMAGE_RATE_UP) / 100f;
		}

		// 凍結中の敵にダメージアップ
		if (attacker.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.TARGET_FREEZE_STATE_POWER_RATEUP))
		{
			// The freeze bonus also counts the frost-bite buff that DamageFromAttachBuff can add,
			// so a later hit on a frozen target gets the bonus.
			if (target.Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE)
			|| target.Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE)
			|| target.Buff.IsBuff(BattleDefine.BUFF_ID.FROST_BITE))
			{
				adjustRate += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.TARGET_FREEZE_STATE_POWER_RATEUP) / 100f;
			}
		}

		// チェインダメージアップ(攻撃力バフ、味方目押しは攻撃技判定ではなく演出としての判定を採用している為ここ)
		adjustRate += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.CHAIN_ATTACK_DAMAGE_RATE_UP) / 100f;

		// 威力補正
		float statusElementDamage = damage * adjustRate;

		// 攻撃技属性の補正率
		float elementRate = 0f;
		// Attack-type rates from the player's character data are averaged into elementRate, and
		// enemy resists into resistElementRate. Each entry is divided by 100 and counts once, and
		// zero entries are skipped so they don't pull the average down.
		int elementCount = 0;

		// 防御技属性の補正率
		float resistElementRate = 0f;
		int resistElementCount = 0;

		// 致命攻撃(技)
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.THROW) == BattleDefine.ATTACK_CHARACTERISTIC.THROW)
		{
			if (rootPlayer != null && rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.throw_attack_rate != 0)
			{
				elementRate += rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.throw_attack_rate / 100f;
				elementCount += 1;
			}

			// Body bullets are excluded from throw resist because they are checked against
			// throw_bullet_resist below.
			if (battleEnemy != null && !attackData.IsBodyBullet && battleEnemy.EnemyResistMastVo.throw_resist != 0)
			{
				resistElementRate += battleEnemy.EnemyResistMastVo.throw_resist / 100f;
				resistElementCount += 1;
			}
		}

		// 弓攻撃(シスカムクリア条件の為、キャラ側の耐性値とはしない)
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.BOW_ATTACK) == BattleDefine.ATTACK_CHARACTERISTIC.BOW_ATTACK)
		{
			if (battleEnemy != null && battleEnemy.EnemyResistMastVo.bow_attack_resist != 0)
			{
				resistElementRate += battleEnemy.EnemyResistMastVo.bow_attack_resist / 100f;
				resistElementCount += 1;
			}
		}

		// 致命攻撃(弾)
		if (attackData.IsBodyBullet)
		{
			if (battleEnemy != null && battleEnemy.EnemyResistMastVo.throw_bullet_resist != 0)
			{
				resistElementRate += battleEnemy.EnemyResistMastVo.throw_bullet_resist / 100f;
				resistElementCount += 1;
			}
		}

		// 高所攻撃(ストーリー高所以外ジルコフクリア条件の為、キャラ側の耐性値とはしない)
		if (target.transform.position.y >= SQ_BattleCtrl.Instance.GameConstHighAttack)
		{
			// Height is read from the target's world y position against the high-attack constant.
			if (battleEnemy != null && battleEnemy.EnemyResistMastVo.high_attack_resist != 0)
			{
				resistElementRate += battleEnemy.EnemyResistMastVo.high_attack_resist / 100f;
				resistElementCount += 1;
			}
		}

		// 致命技(例外)
		if (rootPlayer != null && battleEnemy != null)
		{
			// Extra named characteristics are matched against the enemy's ExResist table, only for
			// player-rooted attacks on enemies; unknown or zero entries are skipped.
			for (int i = 0; i < attackData.OtherCharacteristic.Count; i++)
			{
				string characteristic = attackData.OtherCharacteristic[i];
				if (battleEnemy.ExResist.ContainsKey(characteristic) && battleEnemy.ExResist[characteristic] != 0)
				{
					resistElementRate += battleEnemy.ExResist[characteristic] / 100f;
					resistElementCount += 1;
				}
			}
		}

		// その他属性
		if (skillData != null && skillData.m_AccessoryVo != null)	// スキル攻撃
		{
			if (rootPlayer != null)
			{
				if (rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.skill_attack_rate != 0)
				{
					elementRate += rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.skill_attack_rate / 100f;
					elementCount += 1;
				}

				if (battleEnemy != null && battleEnemy.EnemyResistMastVo.skill_attack_resist != 0)
				{
					resistElementRate += battleEnemy.EnemyResistMastVo.skill_attack_resist / 100f;
					resistElementCount += 1;
				}
			}
		}
		else if (superSkillPlayer != null)	// 超必攻撃
		{
			if (rootPlayer != null)
			{
				if (rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.spe_skill_attack_rate != 0)
				{
					elementRate += rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.spe_skill_attack_rate / 100f;
					elementCount += 1;
				}

				if (battleEnemy != null && battleEnemy.EnemyResistMastVo.spe_skill_attack_resist != 0)
				{
					resistElementRate += battleEnemy.EnemyResistMastVo.spe_skill_attack_resist / 100f;
					resistElementCount += 1;
				}
			}
		}
		else // 通常攻撃
		{
			// かつ、スキル属性が1つも無い場合にのみ考慮する
			if (rootPlayer != null && elementCount <= 0)
			{
				// The common-attack rate counts only when no attack rate was added yet, which here
				// means the throw rate was absent.
				if (rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.common_attack_rate != 0)
				{
					elementRate += rootPlayer.CharacterVo.m_chara_attack_rate_mast_VO.common_attack_rate / 100f;
					elementCount += 1;
				}

				if (battleEnemy != null && battleEnemy.EnemyResistMastVo.common_attack_resist != 0)
				{
					resistElementRate += battleEnemy.EnemyResistMastVo.common_attack_resist / 100f;
					resistElementCount += 1;
				}
			}
		}

		// 平均値を取る(なかった場合は1)
		if (elementCount > 0)
		{
			// Throw rate 120 and skill rate 110 give (1.2 + 1.1) / 2 = 1.15; with no entries the
			// rate is a neutral 1.
			elementRate /= elementCount;
		}
		else
		{
			elementRate = 1;
		}

		// 平均値を取る(なかったら0)
		if (resistElementCount > 0)
		{
			// Resists of 20 and 40 average to 0.3, so with the example above the scaled value is
			// multiplied by 1.15 × (1 − 0.3) = 0.805; no resists means a factor of 1.
			resistElementRate /= resistElementCount;
		}
		else
		{
			resistElementRate = 0;
		}

		// 技属性、防御属性の補正
		statusElementDamage *= elementRate * (1 - resistElementRate);

		// 攻撃力がアーマーを下回っている場合はアーマー発動(クリティカルではキャンセルされない)
		if (!target.IsNoArmor && !isCritical && !isHeal && statusElementDamage < target.Armor && !attackData.CheckArmorless(target, false))
		{
			// Armor triggers when the scaled value is below the target's Armor, unless the target
			// has no armor, the pass is critical or a heal, or the attack pierces it. The value is
			// then forced to 1, and the random factor below is fixed at 1.
			isArmor = true;
			statusElementDamage = 1.0f;
		}

		// 攻撃力がスーパーアーマーを下回っている場合はスーパーアーマー発動(クリティカルではキャンセルされない)
		if (!target.IsNoArmor && !isCritical && !isHeal && statusElementDamage < target.SuperArmor && !attackData.CheckArmorless(target, true))
		{
			// This check comes after the armor one, so an armored pass compares 1 against
			// SuperArmor and nearly always also gets super armor.
			isSuperArmor = true;
		}

		// ダメージ変換を行う為の倍率
		float damageRate;

		// 敵に対するダメージ増減
		float constDef = 0f;

		// ダメージ計算用定義修正値
		float constDefRate = target.Def;

		// 貫通(技)
		if (((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.PENETRATION) == BattleDefine.ATTACK_CHARACTERISTIC.PENETRATION && constDefRate > 0) || isHeal)
		{
			// Penetration and heals zero the defense, but penetration only when defense is
			// positive, so a negative defense still raises damage.
			constDefRate = 0;
		}
		// クリティカル時の貫通
		else if (isCritical && constDefRate > 0)
		{
			if (battleEnemy != null && battleEnemy.EnemyResistMastVo.critical_resist != 0)
			{
				// A critical pass ignores defense unless the enemy has a critical_resist, in which
				// case that percentage of defense remains: Def 200 with resist 30 keeps 60.
				constDefRate *= battleEnemy.EnemyResistMastVo.critical_resist / 100f;
			}
			else
			{
				constDefRate = 0;
			}
		}

		// 定義が0、もしくは貫通属性だった場合
		if (constDefRate <= 0)
		{
			// Zero or negative defense becomes a plain multiplier: 0 gives 1 and −20 gives 1.2.
			damageRate = (100 - constDefRate) / 100;
		}
		// 敵じゃない場合(プレイヤー)
		else if (target as BattlePlayer)
		{
			// Player targets use a diminishing ratio: Def 50 with a player rate constant of 1
			// gives 100 / 150 ≈ 0.67. The cast result is tested as a boolean, which is false when
			// the target is not a player.
			damageRate = 100 / (100 + constDefRate * SQ_BattleCtrl.Instance.GameConstPlayerDefRate);
		}
		// 敵とボスの場合(大人しく低い時は別の計算でええよとかあるかもしれないので分けておく)
		else
		{
			// Other targets subtract a flat amount, defense times the enemy constant, before
			// scaling, and keep a rate of 1.
			constDef = constDefRate * SQ_BattleCtrl.Instance.GameConstEnemyDefRate;
			damageRate = 1;
		}

		// ダメージ補正
		damageRate *= SQ_BattleCtrl.Instance.GameConstDamageRate;
		if (target.Buff != null && !isHeal)
		{
			// The target's DAMAGE_CONST_SUB buff adds to that subtraction for non-heals, and the
			// difference is floored at 0 so large defense yields 0 before the constant part.
			constDef += target.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_CONST_SUB);
		}

		// 威力を小数点以下切り捨てて防御計算
		float defenseDamage = Mathf.Max((statusElementDamage - constDef) * damageRate, 0);

		float rand = 0;
		
		// ランダムダメージ係数調整
		if(isArmor || isHeal)
		{
			// Armored passes and heals skip randomness. Other passes draw a uniform factor between
			// the min and max random-rate constants.
			rand = 1;
		}
		else
		{
			rand = SQ_BattleCtrl.Instance.GameConstRandDamageRateMin + Random.Range(0f, 1f) * (SQ_BattleCtrl.Instance.GameConstRandDamageRateMax - SQ_BattleCtrl.Instance.GameConstRandDamageRateMin);
		}

		// The attack's constant part and the root's DAMAGE_CONST_ADD buff are added after the
		// random factor, so they are not randomized; heals get none.
		float constDamage = attackData.ConstPower;
		if (isHeal)
		{
			constDamage = 0;
		}
		else if(attacker.RootParent.Buff != null)
		{
			constDamage += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_CONST_ADD, 1f);
		}
		float adjustedDamage = defenseDamage * rand + constDamage;



		// バフ含めた倍率計算
		if (attacker.RootParent.Buff != null)	
		{
			// Attacker damage-rate and target damage-taken-rate buffs multiply into this pass's
			// copy of finalDamageRate.
			finalDamageRate *= attacker.RootParent.Buff.GetBuffParamMulZeroStart(BattleDefine.BUFF_ID.DAMAGE_RATE);
		}
		if (target.RootParent.Buff != null)		
		{
			finalDamageRate *= target.RootParent.Buff.GetBuffParamMulZeroStart(BattleDefine.BUFF_ID.DAMAGE_TAKEN_RATE);

			// #3432 画面外ダメージダウン
			if( Mathf.Abs(target.transform.position.x - attacker.RootParent.transform.position.x) > 6f)
			{
				// The screen-out reduction applies when the target is more than 6 world units from
				// the attacker root horizontally.
				finalDamageRate *= target.RootParent.Buff.GetBuffParamMulZeroStart(BattleDefine.BUFF_ID.DAMAGE_TAKEN_RATE_SCREEN_OUT);
			}
		}

		adjustedDamage *= finalDamageRate;
		
		//　攻撃対象のダメージを定数で減らすバフチェック
		float damageConstSub = 0;
		// Non-critical, non-heal hits lose the target's flat DAMAGE_CONST_SUB_AND_ARMOR amount. If
		// fewer than 2 would remain, damage becomes 1 and super armor is set unless the attack
		// pierces it: 10 − 9 = 1 gives 1, while 20 − 9 gives 11.
		if (target.Buff != null && !isCritical && !isHeal)
		{
			damageConstSub = target.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_CONST_SUB_AND_ARMOR, 1f);
			if (damageConstSub > 0)
			{
				if ((adjustedDamage - damageConstSub) < 2)
				{
					if (!target.IsNoArmor && !attackData.CheckArmorless(target, true))
					{
						isSuperArmor = true;
					}
					adjustedDamage = 1;
				}
				else
				{
					adjustedDamage -= damageConstSub;
				}
			}
		}

		// アーマー継続
		if (isArmor && adjustedDamage <= 1)
		{
			// An armored pass keeps at least 1. Reaching the else branch means the damage rose
			// above 1 after the constant additions, so armor no longer holds and the decay below
			// applies.
			adjustedDamage = 1;
		}
		// アーマー終了
		else if(isArmor && adjustedDamage > 0)
		{
			isArmor = false;
		}

		// MaxLimit用の値を用意
		int maxLimitStartValue = SQ_BattleCtrl.Instance.GameConstMaxLimitStartDamage;
		// The soft cap starts decaying above the start value and approaches the end value.
		int maxLimitEndValue = SQ_BattleCtrl.Instance.GameConstMaxDamage;
		
		// アーマー取得してる場合ダメージ逓減はしない
		if (!isArmor)
		{
			// 連続攻撃ダメージ逓減回避
			if(rootPlayer != null && rootPlayer.Buff != null && rootPlayer.Buff.IsBuff(BattleDefine.BUFF_ID.DAMAGE_MAX_LIMIT_BOOST) &&
			(attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.BOOST_ATTACK) == BattleDefine.ATTACK_CHARACTERISTIC.BOOST_ATTACK)
			{
				maxLimitStartValue += (int)rootPlayer.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_MAX_LIMIT_BOOST, 1f);
			}

			// ダメージ逓減回避
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_LIMITBREAK_ONCE) == BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_LIMITBREAK_ONCE)
			{
				// DAMAGE_LIMITBREAK_ONCE replaces both limits, discarding any boost added just
				// before it.
				maxLimitStartValue = SQ_BattleCtrl.Instance.GameMaxDamageOnceDeclineLine;
				maxLimitEndValue = SQ_BattleCtrl.Instance.GameMaxDamageOnceValue;
			}

			if (rootPlayer != null && rootPlayer.Buff != null)
			{
				int damageExtendVal = 0;
				if (skillData != null && skillData.m_AccessoryVo != null)	// スキル攻撃
				{
					if (skillData == rootPlayer.CharacterSkill)
					{
						damageExtendVal = (int)rootPlayer.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_MAX_LIMIT_CHARA_SKILL);
					}
					else
					{
						damageExtendVal = (int)rootPlayer.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_MAX_LIMIT_ACCE_SKILL);
					}
				}
				else if (superSkillPlayer != null)	// 超必攻撃
				{
					damageExtendVal = (int)rootPlayer.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_MAX_LIMIT_SPECIAL);
				}
				else // 通常攻撃
				{
					damageExtendVal = (int)rootPlayer.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_MAX_LIMIT_COMMON_ATTACK);
				}
				// The per-attack-type extension raises both limits by the same amount, so the
				// decay curve shifts up without changing its width.
				maxLimitStartValue += damageExtendVal;
				maxLimitEndValue += damageExtendVal;
			}

			// DecayWithGomperz leaves values at or below the start unchanged and compresses larger
			// ones toward the end value.
			adjustedDamage = DecayWithGomperz(adjustedDamage, maxLimitStartValue, maxLimitEndValue);

			// Results under the minimum-damage constant become a random integer from 1 upward when
			// that constant exceeds 1, or the constant itself otherwise; armored passes skip this
			// and keep their 1.
			if (adjustedDamage < SQ_BattleCtrl.Instance.GameConstMinDamage)
			{
				if (SQ_BattleCtrl.Instance.GameConstMinDamage > 1)
				{
					adjustedDamage = Random.Range(1, SQ_BattleCtrl.Instance.GameConstMinDamage);
				}
				else
				{
					adjustedDamage = SQ_BattleCtrl.Instance.GameConstMinDamage;
				}
			}
		}

		// 攻撃力が残りダメージを下回っている場合はスーパーアーマー発動(クリティカルではキャンセルされない)
		if (target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.DAMAGE_SUPER_ARMOR) && !target.IsNoArmor && !isCritical && !isHeal && adjustedDamage < target.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_SUPER_ARMOR) && !attackData.CheckArmorless(target, true))
		{
			// The DAMAGE_SUPER_ARMOR buff grants super armor when the final value is below its
			// sum, under the same exclusions as the other armor checks.
			isSuperArmor = true;
		}

		// ダメージ調整と修正値の反映
		return (int)adjustedDamage;
	}

	// クリティカル
	private static bool CheckCritical(BattleCharacterBase attacker, BattleAttackData attackData, BattleCharacterBase target)
	{
		// 絶対にクリティカルが出ない
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) == BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH)
		{
			// The rules are tested in order: attacks that never crit, block-box attacks and
			// hyper-armored targets refuse; the CRITICAL buff and stun-targeting attacks guarantee
			// a crit; otherwise the chance is rolled.
			return false;
		}

		// 「１３Ｑ」同様、床は絶対クリティカルが出ない
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX) == BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX)
		{
			return false;
		}

		// 硬くぬライダー
		if (target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.HYPER_ARMER))
		{
			return false;
		}

		// The same CRITICAL buff also replaces the critical damage bonus in DamageOnce.
		if(attacker.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.CRITICAL))
        {
			return true;
        }

		// 覚醒キャラ専用確定クリホ
		if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.CRITICAL_FOR_STUN) == BattleDefine.ATTACK_CHARACTERISTIC.CRITICAL_FOR_STUN &&
			target.Buff.IsBuff(BattleDefine.BUFF_ID.STUN))
		{
			return true;
		}

		//クリティカル計算
		float ctr = attacker.Critical + attackData.Critical;	// ステータスのクリティカル値
		// The chance is the critical status times the rate constant, and any value above 0.8 is
		// squeezed toward 1. A raw 1.5 gives an exponent of about 0.99997, so 0.8 + 0.01 × 0.2 ≈
		// 0.802, and high critical stats barely pass 80%.
		float rand = ctr * SQ_BattleCtrl.Instance.GameConstCtrRate;

		// クリティカルが出そうな時はあまり出ないようにする(Mathfが時間かかるかもしれないのでどうかもしれない)
		rand = DecayWithGomperz(rand, 0.8f, 1f);

		// 乱数がクリティカル値以下ならクリティカル発生
		return (rand > Random.Range(0f, 1f));
	}

	// 幸運の確定ヒット
	private static bool CheckLuckyHit(BattleCharacterBase attackerLuckyHit)
	{
		// With no attacker or no lucky-hit buff the result is false; otherwise the buff sum is a
		// percentage, so 25 succeeds when the roll is under 0.25.
		if (attackerLuckyHit == null || !attackerLuckyHit.Buff.IsBuff(BattleDefine.BUFF_ID.SUPER_SKILL_GAUGE_UP_LUCKYHIT_RATE))
		{
			return false;
		}

		float rate = attackerLuckyHit.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.SUPER_SKILL_GAUGE_UP_LUCKYHIT_RATE) / 100;
		return (rate > Random.Range(0f, 1f));
	}

	// 属性と種族の相性(技属性、攻撃属性、属性攻撃バフ)
	private static float CalcCompatibility(BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skillData, BattlePlayer superSkillPlayer, string[] attackElements, string[] attackElements2, BattleElementAttackBuffCtrl attackerBuff, string[] targetRaces, BattleBuff targetBuff, out BattleBuffData elementAttackBuff)
	{
		elementAttackBuff = null;

		// 種族がない場合は相性なし
		if (targetRaces == null || targetRaces.Length <= 0)
		{
			// Targets without races get no compatibility bonus at all, so element resist buffs are
			// ignored too and elementAttackBuff stays null.
			return 0f;
		}

		float rate = 0f;
		// The skill elements and the attack's own elements are summed separately, so an element
		// listed in both counts twice.
		rate += CalcCompatiblityBonus(attackElements, targetRaces, targetBuff);
		rate += CalcCompatiblityBonus(attackElements2, targetRaces, targetBuff);

		// 属性攻撃バフ
		if (attackerBuff != null)
		{
			// The attacker's element-attack controller supplies an extra bonus and the buff that
			// produced it; Damage reports that buff on the result.
			KeyValuePair<BattleBuffData, float> bonus = attackerBuff.GetCompatiblityBonus(attacker, attackData, skillData, superSkillPlayer, targetRaces, targetBuff);
			rate += bonus.Value;
			elementAttackBuff = bonus.Key;
		}

		return rate;
	}

	/// <summary>
	/// Sums the compatibility of each element string. Suffixed normal-attack elements are first
	/// converted to their base element and count at half weight, so a converted fire element with a
	/// 0.4 race bonus contributes 0.2.
	/// </summary>
	private static float CalcCompatiblityBonus(string[] attackElements, string[] targetRaces, BattleBuff targetBuff)
	{
		if (attackElements == null)
		{
			return 0f;
		}

		float rate = 0f;
		for (var i = 0; i < attackElements.Length; ++i)
		{
			var bonusRate = 0f;
			var attackElement = AttackElementConversion(attackElements[i]);

			// 技属性が変換されたかどうか
			if (attackElement.Equals(attackElements[i]))	// から変換されてない場合
			{
				bonusRate = 1f;
			}
			else	// から変換された場合(固定相性爆上がりをしない防止)
			{
				bonusRate = 0.5f;	// 変換後の属性相性が、変換前の50%有効になる
			}

			rate += CalcCompatibility(attackElement, targetRaces, targetBuff) * bonusRate;
		}

		return rate;
	}

	/// <summary>
	/// 相性計算
	/// </summary>
	/// <param name="attackElement">攻撃の属性</param>
	/// <param name="targetRaces">対象の種族</param>
	/// <returns>被ダメ増減率 100%被弾を1とした場合の割合 +で増加 -で減少</returns>
	public static float CalcCompatibility(string attackElement, string[] targetRaces, BattleBuff targetBuff)
	{
		// Returns a signed rate where 1 equals 100% damage taken: the element's race bonus for
		// each target race that has one, plus the target's element resist buff converted to a
		// negative rate. targetRaces must not be null when the element has a bonus table.
		float constDamageDegree = 0;

		// バフチェック(赤火耐性バフなど)
		if (targetBuff != null)
		{
			constDamageDegree += CalcCompatibilityForBuff(attackElement, targetBuff);
		}

		// An element with no table returns only the buff part; races missing from a table add
		// nothing.
		Dictionary<string, GuardProperty.GuardFloat> races = compatibility_mast_Proxy.GetRaceBonusList(attackElement);
		if (races == null)
		{
			return constDamageDegree;
		}

		float rate = 0f;
		for (var i = 0; i < targetRaces.Length; ++i)
		{
			var targetRace = targetRaces[i];
        
			GuardProperty.GuardFloat value = new GuardProperty.GuardFloat(0f);
			if(races.TryGetValue(targetRace, out value))
			{
				rate += (float)value;
			}
		}

		return rate + constDamageDegree;
	}

	/// <summary>
	/// Multiplies the per-element skill power buffs over both lists, starting from 1. An element in
	/// both lists is applied twice, and unknown elements contribute 1.
	/// </summary>
	private static float CalcElementSkillPowerUpBuffBonus(string[] attackElements, string[] attackElements2, BattleBuff attackerBuff)
	{
		float skillPowerRate = 1f;

		if (attackElements != null)
		{
			for (var i = 0; i < attackElements.Length; ++i)
			{
				skillPowerRate *=  CalcElementSkillPowerUp(attackElements[i], attackerBuff);
			}
		}

		if (attackElements2 != null)
		{
			for (var i = 0; i < attackElements2.Length; i++)
			{
				skillPowerRate *= CalcElementSkillPowerUp(attackElements2[i], attackerBuff);
			}
		}

		return skillPowerRate;
	}

	private static float CalcCompatibilityForBuff(string attackElement, BattleBuff targetBuff)
	{
		float constDamageDegree = 0;

		switch (attackElement)
		{
			case "darkness":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.DARKNESS_DEF_ADDUP);
				break;
			case "soil":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.SOIL_DEF_ADDUP);
				break;
			case "thunder":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.THUNDER_DEF_ADDUP);
				break;
			case "fire":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.FIRE_DEF_ADDUP);
				break;
			case "tree":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.TREE_DEF_ADDUP);
				break;
			case "ice":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.ICE_DEF_ADDUP);
				break;
			case "light":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.LIGHT_DEF_ADDUP);
				break;
			case "metal":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.METAL_DEF_ADDUP);
				break;
			case "water":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.WATER_DEF_ADDUP);
				break;
			case "wind":
				constDamageDegree = targetBuff.GetBuffParamSum(BattleDefine.BUFF_ID.WIND_DEF_ADDUP);
				break;
		}
		// Resist buffs are percentages turned into a negative rate: a FIRE_DEF_ADDUP sum of 30
		// gives −0.3, and an unlisted element gives 0.
		return -1 * constDamageDegree / 100f;
	}

	private static string AttackElementConversion(string attackElement)
	{
		switch (attackElement)
		{
			case "darkness_normalattack":	return "darkness";
			case "soil_normalattack":		return "soil";
			case "thunder_normalattack":	return "thunder";
			case "fire_normalattack":		return "fire";
			case "tree_normalattack":		return "tree";
			case "ice_normalattack":		return "ice";
			case "light_normalattack":		return "light";
			case "metal_normalattack":		return "metal";
			case "water_normalattack":		return "water";
			case "wind_normalattack":		return "wind";
		}

		// Only the ten suffixed normal-attack names map to a base element; any other string is
		// returned as is, which CalcCompatiblityBonus treats as unconverted.
		return attackElement;
	}

	/// <summary>
	/// Unlisted elements return a neutral 1, so they don't change the product.
	/// </summary>
	private static float CalcElementSkillPowerUp(string attackElement, BattleBuff attackerBuff)
	{
		float skillPowerUp = 1f;

		switch (attackElement)
		{
			case "darkness":	skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.DARKNESS_SKILL_POWER_UP); break;
			case "soil":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SOIL_SKILL_POWER_UP); break;
			case "thunder":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.THUNDER_SKILL_POWER_UP); break;
			case "fire":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.FIRE_SKILL_POWER_UP); break;
			case "tree":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.TREE_SKILL_POWER_UP); break;
			case "ice":			skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.ICE_SKILL_POWER_UP); break;
			case "light":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.LIGHT_SKILL_POWER_UP); break;
			case "metal":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.METAL_SKILL_POWER_UP); break;
			case "water":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.WATER_SKILL_POWER_UPP); break;
			case "wind":		skillPowerUp = attackerBuff.GetBuffParamSumMul(BattleDefine.BUFF_ID.WIND_SKILL_POWER_UP ); break;
        }
		return skillPowerUp;
	}

	// HP多ければ多いほどダメージが増えるバフ
	public static float DamageAtHpRateGuts(BattleCharacterBase target, float damage , bool isHeal)
	{
		// ヒール判定
		if(target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.HP_RATE_GUTS) && !isHeal)
		{
			float lastDamageHpRate = target.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.HP_RATE_GUTS) * 0.01f;
			// The buff sum is a percentage of MaxHp that a hit may not cross. With MaxHp 1000 and
			// a sum of 30, Hp 500 and a 400 hit would leave 100, under 300, so the damage becomes
			// 200; when Hp is already under the floor the damage becomes 0.
			if(target.Hp - damage < target.MaxHp * lastDamageHpRate)
			{
				//一人で死ぬ場合はほっといたらダメージ無強くなるのでピッタリ止める
				return Mathf.Max(0.0f, target.Hp - target.MaxHp * lastDamageHpRate);
			}
		}
		return damage;
	}

	/// <summary>
	/// Returns param unchanged at or below limitStart, and returns at most limitEnd when the limits
	/// are inverted or equal. Above the start it uses a Gompertz-shaped curve: start 10000, end
	/// 20000 and param 60000 give w = e^-2 ≈ 0.135 and 0.01^w ≈ 0.536, so 10000 + 0.536 × 10000 ≈
	/// 15363.
	/// </summary>
	private static float DecayWithGomperz(float param, float limitStart, float limitEnd)
	{
		if (limitEnd <= limitStart)
		{
			param = Mathf.Min(param, limitEnd);
		}
		else if (limitStart < param)
		{
			float paramOffset = param - limitStart;
			float endOffset = limitEnd - limitStart;
			float w = Mathf.Exp(-0.00004f * paramOffset);
			float dampedParam = Mathf.Pow(0.01f, w);
			param = limitStart + dampedParam * endOffset;
		}

		return  param;
	}
	
	/// <summary>
	/// Appends one buff entry per attack buff unless the hit was guarded or the attack has none,
	/// then may add a frost-bite entry. Damage calls it both for blocked hits with guard-attached
	/// buffs and at the end of a normal hit.
	/// </summary>
	private static void DamageFromAttachBuff(BattleCharacterBase attacker, BattleAttackData attackData, BattlePlayer rootAttackerPlayer, BattleSkill skillData, BattlePlayer superSkillPlayer, BattleCharacterBase target, bool IsGuard, ref DamageResult res)
	{
		if (IsGuard == false && attackData.Buffs != null)
		{
			// バフのリストが生成されていなかったら生成
			if (res.m_Buffs == null)
			{
				// The list is created only here, so results whose attack has no buffs keep a null
				// list.
				res.m_Buffs = new List<DamageResult.Buff>();
			}

			bool IsFreeze = false;
			float maxBuffTime = 0f;

			// ダメージに紐づくバフの全てを回す
			for (int i = 0; i < attackData.Buffs.Count; ++i)
			{
				//　ダメージに紐づくバフを取得
				BattleAttackData.BattleAttackBuffData attackBuffData = attackData.Buffs[i];

				// バフ情報作成
				DamageResult.Buff buffData;
				buffData = new DamageResult.Buff();

				// Hashing the id string lets consumers match entries against other buffs hashed
				// the same way.
				buffData.m_BuffIdHash = attackBuffData.BuffVo.id.GetHashCode();	// バフ遷移先と相互に使用する文字列ハッシュ
				buffData.m_BuffTime = attackBuffData.EffectTime;

				// バフ効果値種別を判定
				switch (attackBuffData.ParamType)
				{
					case BattleAttackData.BattleAttackBuffData.BUFF_PARAM_TYPE.CHARACTER_ATTACK:	// 攻撃力に対する割合
					// Attack-relative buffs scale the attacker's own Atk, so a 0.2 param on Atk
					// 500 gives 100, and they get no skill extension or sign flip.
					buffData.m_BuffParam = attacker.Atk * attackBuffData.Param;
					break;

					case BattleAttackData.BattleAttackBuffData.BUFF_PARAM_TYPE.MINUS_NORMAL:		// マイナス効果値
					case BattleAttackData.BattleAttackBuffData.BUFF_PARAM_TYPE.NORMAL:				// 通常効果値
					default:	// 設定なし・値指定は通常効果値として処理
					{
						buffData.m_BuffParam = attackBuffData.Param;

						// 効果量を別途計算する
						// スキル
						if (skillData != null && skillData.m_AccessoryVo != null)
						{
							// バフ効果量が0の場合スキル攻撃力で代用
							if (Mathf.Approximately(buffData.m_BuffParam, 0f))
							{
								// A zero param is replaced by the skill's power with the matching
								// skill buffs, mirroring DamageOnce's bonuses. rootAttackerPlayer
								// is dereferenced here, so it must be non-null whenever skillData
								// has accessory data.
								float skillPowerAdd = skillData.Power;

								// バフ効果量に加算
								if (skillData == rootAttackerPlayer.Skill)
								{
									skillPowerAdd += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.SKILL_POWER_ADD_UP, 1f);
									skillPowerAdd *= attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SKILL_POWER_UP, 1f);
									skillPowerAdd *= CalcElementSkillPowerUpBuffBonus(skillData.m_AccessoryVo.attack_elements, attackData.attack_elements, attacker.RootParent.Buff);
								}
								else if (skillData == rootAttackerPlayer.CharacterSkill)
								{
									skillPowerAdd += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.CHARACTER_SKILL_POWER_ADD_UP, 1f);
									skillPowerAdd *= attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.CHARACTER_SKILL_POWER_UP, 1f);
									skillPowerAdd *= CalcElementSkillPowerUpBuffBonus(skillData.m_AccessoryVo.attack_elements, attackData.attack_elements, attacker.RootParent.Buff);
								}

								buffData.m_BuffParam += skillPowerAdd;
							}

							// バフ効果時間に加算
							buffData.m_BuffTime += skillData.BuffTime;
						}
						// 超必
						else if (superSkillPlayer != null)
						{
							// バフ効果量が0の場合スキル攻撃力で代用
							if (Mathf.Approximately(buffData.m_BuffParam, 0f))
							{
								// For super skills a zero param becomes the super-skill power plus
								// its flat buff, and the duration always gains the super-skill
								// buff time.
								float superSkillPowerAdd = superSkillPlayer.SuperSkillPower;
								superSkillPowerAdd += attacker.RootParent.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.SUPER_SKILL_POWER_ADD_UP, 1f);

								// バフ効果量に加算
								buffData.m_BuffParam += superSkillPowerAdd;
							}

							// バフ効果時間に加算
							buffData.m_BuffTime += superSkillPlayer.SuperSkillBuffTime;
						}

						// マイナス効果値ならマイナス効果量に変更
						if (attackBuffData.ParamType == BattleAttackData.BattleAttackBuffData.BUFF_PARAM_TYPE.MINUS_NORMAL)
						{
							// The sign is flipped last, after any skill power substitution, so the
							// substituted amount becomes negative too.
							buffData.m_BuffParam = -buffData.m_BuffParam;
						}
					}
					break;
				}

				// バフ種類別にフラグ設定
				{
					switch ((BattleDefine.BUFF_ID)attackBuffData.BuffVo.type)
					{
						// 冷凍か強制冷凍バフの場合
						case BattleDefine.BUFF_ID.FREEZE:
						case BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE:
							// maxBuffTime is overwritten, not maximized, so the last freeze entry
							// in the list sets the frost-bite duration to its time plus 5.
							IsFreeze = true;
							maxBuffTime = attackBuffData.EffectTime + 5f;
							break;

						// 火炎の場合
						case BattleDefine.BUFF_ID.BURNING:
							// Burning strength is scaled by the attacker root's burning-up buff
							// after the param is settled.
							buffData.m_BuffParam = buffData.m_BuffParam * attacker.RootParent.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.ATTACH_BURNING_UP, 1f);
							break;
					}
				}

				res.m_Buffs.Add(buffData);
			}

			// 冷凍をかけていたら凍結バフを対象にかける(このままだと凍結がかかった状態での攻撃が出来ない)
			if (IsFreeze && attacker.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.TARGET_FREEZE_STATE_POWER_RATEUP) && !target.Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE_INVALID))
			{
				// The frost-bite entry is added only when this hit applied a freeze, the attacker
				// root has the frozen-target damage buff and the target is not freeze-immune;
				// DamageOnce checks frost bite for that damage bonus.
				DamageResult.Buff buffData = new DamageResult.Buff();
				buffData.m_BuffIdHash = "frost_bite".GetHashCode();
				buffData.m_BuffTime = maxBuffTime;
				buffData.m_BuffParam = 1f;
				res.m_Buffs.Add(buffData);
			}
		}
	}
}
