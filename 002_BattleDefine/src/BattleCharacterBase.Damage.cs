/*
 * Applies one hit to this character and returns its damage result, or null when the hit is
 * ignored. The method works top to bottom. It gets or computes the result, then applies buffs and
 * HP loss or healing, then runs the survival checks and the combo count. After that it records the
 * hit for damage state, picks effects and sounds, sets hit stop and camera shake, and updates the
 * mini HP gauge. A result computed here is written back into arg.DamageRes, and the HP step reads
 * its kill flags from there. The damage record fields and the damage timing fields are filled
 * before DamageModeChange is called.
 */
using BattleDefine;
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary>
	/// A caller may pass a precomputed DamageRes in arg. Otherwise one is computed from AttackData.
	/// Null is returned for a damageless hit with no mode change and no buffs, and for a corpse hit
	/// by a NO_HIT_CORPSE attack.
	/// </summary>
	public virtual BattleDamageUtili.DamageResult Damage (BattleCharacterBase.DamageArg arg)
	{
		BattleCharacterBase attacker = arg.Attacker;
		BattleCharacterBase rootAttacker = arg.RootAttacker;
		BattleAttackData attackData = arg.AttackData;
		BattleDamageUtili.DamageResult damageRes = arg.DamageRes;
		
		string effectName = string.Empty;
		string effectFrameName = null;
		float effectRotation = 0f;
		Vector3 effectOffset = Vector3.zero;
		int effectDir = 0;
		Vector3 effectScale = Vector3.one;
		
		bool	isNoDamageAttack	= false;
		bool	isNoDamageBuff		= false;
		bool	isDamageMode		= false;
		
		// Null unless the root attacker is a BattlePlayer. Lucky-hit charging and element hit
		// effects use it.
		BattlePlayer player = rootAttacker as BattlePlayer;
		
		Vector3 effectDispPos = arg.HitPos;
		// Defaults to this character's own position. The mini HP gauge is later placed relative to
		// this point.
		Vector3 hommingTargetPos = this.transform.position;
		if (attackData != null && HasHomingTargetPos() && (attacker != null)) {
			Vector3 castPos = attacker.transform.position;
			Vector3 offsetPos = attackData.Shape.OffsetPos;
			// Mirrors the shape offset to the attacker's facing, e.g. an offset x of 0.5 with
			// MoveSign -1 becomes -0.5.
			offsetPos.x *= attacker.MoveSign;
			castPos += offsetPos;
			
			hommingTargetPos = GetHomingTargetPos (castPos);
			// Only hit points below y = 1 are moved. X and z are taken from the homing target and
			// y is kept, e.g. hit (2, 0.5, 0) with target (3, 1.2, 0.4) gives (3, 0.5, 0.4).
			if (effectDispPos.y < 1f) {
				effectDispPos.x = hommingTargetPos.x;
				effectDispPos.z = hommingTargetPos.z;
			}
		}
		
		if (attackData != null) {
			isNoDamageAttack = attackData.IsNoDamage;
			// True only for an attack that deals no damage but carries buffs, so buff-only attacks
			// still go through the rest of the method.
			isNoDamageBuff = isNoDamageAttack && (attackData.Buffs != null);
			isDamageMode = attackData.DamageMode != BattleDefine.CHARA_MODE.NONE; //やられ状態にする攻撃か
		}
		
		// Hyper armor turns any hit damageless. isNoDamageBuff was set from the attack alone, so a
		// damaging hit on a hyper-armored target returns null below unless it changes mode.
		isNoDamageAttack |= Buff.IsBuff (BattleDefine.BUFF_ID.HYPER_ARMER);
		
		if (attackData != null) {
			if (isNoDamageAttack && !isDamageMode && !isNoDamageBuff) {
				//ダメージなし攻撃かつモード変更なし攻撃かつダメージなしバフなし攻撃はダメージ処理をしない
				return null;
			} else if (IsDead && ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_HIT_CORPSE) == BattleDefine.ATTACK_CHARACTERISTIC.NO_HIT_CORPSE)) {
				//死後状態攻撃当たらない
				return null;
			}
		}
		
		//ダメージ計算
		if (damageRes == null && attackData != null) {
			// Stored back into arg so the kill checks that read arg.DamageRes, and the caller, see
			// the same result.
			damageRes = BattleDamageUtili.Damage (attacker, attackData, arg.Skill, this, arg.DamageRate);
			arg.DamageRes = damageRes;
		}
		
		//ダメージ処理
		if (damageRes.m_IsMiss) {
			//ミス時
			if (attackData.IsShowDamage) BattleUI.Instance.ShowDamageNumber (attackData, damageRes, this, effectDispPos);
			// A miss only shows its number and plays a sound. It returns before any buff, HP,
			// effect or hit stop processing.
			SQ_BattleCtrl.Instance.SoundManager.PlaySe ("se451", effectDispPos, 1f, attackData.HitSePitch);
			return damageRes;
		}
		
		// Normal armor counts for any target. Super armor counts as armor only when this character
		// is a player. isArmor suppresses the hit effect, the facing change and camera shake, and
		// selects the armor sound.
		bool isArmor = (damageRes != null) && ((damageRes.m_IsArmor) || (damageRes.m_IsSuperArmor && (this is BattlePlayer)));
		bool isModeChange = false;
		if (isDamageMode) {
			//ダメージモーション
			if (!damageRes.IsAnyGuard) {
				// The damage motion event fires only for unguarded hits that put the target into
				// damage state.
				if (OnDamageMotionEvent != null) {
					OnDamageMotionEvent (this);
				}
			}
		}
		
		if (isDamageMode) {
			// A damage-state hit releases both freeze buffs so the new damage motion is not held
			// frozen.
			Buff.DetachBuff (BattleDefine.BUFF_ID.FREEZE);
			Buff.DetachBuff (BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE);
		}
		
		//デバフを含むバフクリアあり攻撃ならバフ解除
		bool isClearBuff = false;
		// isClearBuff is true only if the clear actually removed something. A clear attack that
		// removed nothing later gets neither a hit effect nor a hit sound.
		if (attackData != null && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF) == BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF) { isClearBuff = Buff.DetachBuffOnClearSkill (); }
		
		//Add Buff
		int buffCount = 0;
		if (damageRes != null && damageRes.m_Buffs != null) {
			// buffCount comes back as the number of attached buffs. It drives the staggered popups
			// further down and suppresses the armored popup.
			AttachListBuff (rootAttacker, arg.Skill, attacker, damageRes.m_Buffs, out buffCount, attackData);
			//敵からバフを受けたらボイスキーをWeakに上書き
			if (attacker != null && !attacker.Region.IsFriend (this.Region) ) this.OverWriteVoiceKey = "Weak";
		}
		
		// Lets guard-triggered buffs react before HP is processed.
		if (damageRes != null && damageRes.m_IsGuard && m_Buff != null) { //ガードに反応するバフはNotifyを
			m_Buff.OnConditionChangeFromChara (BattleDefine.BUFF_CONDITION.GUARD );
		}
		
		//HP
		if (!isNoDamageAttack) {
			if (attackData.IsShowDamage) BattleUI.Instance.ShowDamageNumber (attackData, damageRes, this, effectDispPos);
			
			// Sampled before HP changes, so the survival check further down uses the state from
			// before this hit.
			bool oldIsAfter30Second = Buff.IsBuff (BattleDefine.BUFF_ID.GUTS_NO_COUNT);
			bool isHeal = attackData.IsHeal;
			
			float damage = damageRes.m_Damage;
			// Virtual HP absorbs the hit first. SubBuffParam's return value becomes the damage
			// that reaches real HP. Heals and slip damage bypass it.
			if (!isHeal && Buff.IsBuff (BattleDefine.BUFF_ID.VIRTUAL_HP)
				&& ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) != BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) ) 
			{
				damage = Buff.SubBuffParam (BattleDefine.BUFF_ID.VIRTUAL_HP, damage);
			}
			
			// A killing result zeroes HP directly and skips the heal and subtract branches and the
			// 1-HP floor.
			if (arg.DamageRes.m_IsKilled || arg.DamageRes.m_IsDead) {
				Hp = 0.0f;
				IsDeadly = true;
			} else {
				// HP already at zero before this hit. In that case the 1-HP floor below is not
				// applied.
				bool oldIsDead = m_Hp == 0;
				// The heal characteristics are tested in order: HP, then special gauge, then
				// skills. Only the first match applies. With none of them set, the value is
				// subtracted as damage.
				if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP) {
					Hp += damage;
					if (this == SQ_BattleCtrl.Instance.Player) { //絶対居るよね
						BattleUI.Instance.BattleUIGaugeUp.PlayGaugeUp (BattleUIGaugeUp.UP_TYPE.HP, damage, arg.HitPos);
					}
				} else if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE) { //必殺トリガーを増やす
					BattlePlayer player2 = this as BattlePlayer;
					if (this == SQ_BattleCtrl.Instance.Player) { //絶対居るよね
						// The value is scaled by 1/100, e.g. 250 charges 2.5.
						player2.ChargeSuperSkillNum (damage / 100f);
						BattleUI.Instance.BattleUIGaugeUp.PlayGaugeUp (BattleUIGaugeUp.UP_TYPE.SPECIAL, damage, arg.HitPos);
					}
				} else if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL) {
					BattlePlayer player2 = this as BattlePlayer;
					if (this == SQ_BattleCtrl.Instance.Player) { //絶対居るよね
						BattleSkill[] skills = player2.Skills;
						for (int i = 0; i < skills.Length; i++) {
							if (skills[i] != null) {
								skills [i].ChargeNum (damage / 100f);
								// Skill slot 0 shows the character-skill gauge. Every other slot
								// shows the accessory-skill gauge.
								BattleUI.Instance.BattleUIGaugeUp.PlayGaugeUp ((i == 0) ? BattleUIGaugeUp.UP_TYPE.CHAR_SKILL : BattleUIGaugeUp.UP_TYPE.ACCE_SKILL, damage, arg.HitPos);
							}
						}
					}
				} else {
					Hp -= damage;
				}
				
				// A hit that takes a living character to 0 or below leaves it at 1 HP. Only
				// non-slip damage marks it deadly, e.g. HP 30 and damage 50 gives HP 1 with
				// IsDeadly set, while slip damage gives HP 1 and the character survives.
				// Overhealing is clamped to MaxHp.
				if(Hp <= 0 && !oldIsDead)
				{
					Hp = 1;
					if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) != BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) {
						IsDeadly = true;
					}
				} else if (Hp > MaxHp) {
					Hp = MaxHp;
				}
			}
			
			// COMBO_NO_KILL attacks skip every survival rule below. The survival rules run in
			// order and stop at the first one that clears IsDeadly, so later ones are not
			// consumed. A survivor keeps the 1 HP set above.
			bool isComboNoKill = (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL) == BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL;
			if (!isComboNoKill && IsDeadly && Buff.IsBuff(BattleDefine.BUFF_ID.ONIMARU_SKILL_GUTS) ) {
				// Consumes one count of this guts buff to survive.
				Buff.SubBuffParam (BattleDefine.BUFF_ID.ONIMARU_SKILL_GUTS, 1);
				IsDeadly = false;
			}
			if (!isComboNoKill && IsDeadly) {
				// These two conditions save the character without consuming anything.
				if (oldIsAfter30Second || Buff.IsBuff (BattleDefine.BUFF_ID.HP_RATE_GUTS)) {
					IsDeadly = false;
				}
			}
			//死亡チェック
			//無双、ステージギミックで殺せないキャラ判定
			if(!isComboNoKill && IsDeadly && (this is BattlePlayer)) {
				BattlePlayer player2 = (BattlePlayer) this;
				// The wooden-dummy controller may take over the death. A true return cancels it.
				if (player2.WoodenDummyCtrl != null && player2.WoodenDummyCtrl.CheckAndSetOnDead(m_Buff) ) {
					IsDeadly = false;		
				}
			}
			// Consumes one count of the generic guts buff. It is checked last.
			if (!isComboNoKill && IsDeadly && Buff.IsBuff (BattleDefine.BUFF_ID.GUTS)) {
				Buff.SubBuffParam (BattleDefine.BUFF_ID.GUTS, 1);
				IsDeadly = false;
			}
			if (Buff.IsBuff (BattleDefine.BUFF_ID.HP_LESS_THAN_DELETE)) {
				// Each enabled HP_LESS_THAN_DELETE buff is removed once HpRate falls below Param /
				// 100, e.g. Param 30 removes it below 30% HP. FindAll returns a separate list, so
				// detaching does not disturb the loop.
				List<BattleBuffData> deleteBuffList = Buff.BuffList.FindAll (x => x.BuffId == BattleDefine.BUFF_ID.HP_LESS_THAN_DELETE && x.EnableCondition);
				for (int i = 0; i < deleteBuffList.Count; ++i) {
					if (HpRate < (deleteBuffList[i].Param / 100f)) {
						Buff.DetachBuff (deleteBuffList [i]);
					}
				}
			}
			
			//コンボ数の制御。
			if ((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER
				|| this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER)
				&& isHeal == false) {
				// For player targets hit by a non-heal, the shared combo is reset. A guard or slip
				// damage sets the flag, and then the combo is left as is.
				bool isResetCombo = false;
				
				if (damageRes.IsAnyGuard
					|| ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) == BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE) ) {
					isResetCombo = true;
				}
				
				if (isResetCombo == false) {
					SQ_BattleCtrl.Instance.ResetCombo (); 
				}
			} else {
				//コンボを増やす。
				if ( attacker != null ) {
					// For other targets, only hits whose root attacker is one of these character
					// types count toward the combo. Armor, guard, dead, INVISIBLE_FINISH and
					// DESTROY_BLOCK_BOX cases add 0, and every other hit adds 1.
					if (attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER
						|| attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER
						|| attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC
						|| attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC
						|| attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER) {
						if(damageRes != null && ( damageRes.m_IsArmor 
												|| damageRes.IsAnyGuard 
												|| damageRes.m_IsDead
						                        || ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) == BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH)  )
						|| ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX) == BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX)
						) {
							//ヒットカウントを増やさない。
							SQ_BattleCtrl.Instance.AddCombo (0);
						} else {
							//ヒットカウントを増やす。
							SQ_BattleCtrl.Instance.AddCombo (1);
						}
					}
				}
			}
		}
		
		// The counter flag accumulates across hits and is cleared once the character is dead.
		IsCountered |= damageRes.m_IsCounter;
		if (IsDead) {
			IsCountered = false;
		}
		
		for (int i = 0; i < buffCount; i++) {
			// One popup per attached buff, delayed 0, 0.2, 0.4 and so on.
			BattleUI.Instance.ShowNoEffect (attackData, this, i * 0.2f);
		}
		
		if (damageRes != null && damageRes.m_IsLuckyHit) {
			//絶対いる
			float luchHitUpVal = attacker.RootParent.Buff.GetBuffParamSum (BattleDefine.BUFF_ID.SUPER_SKILL_GAUGE_UP_LUCKYHIT_UP_RATE);
			player.ChargeSuperSkillNum (luchHitUpVal / 100f);
			
			// The gauge animation and lucky effect are only shown for the local player.
			if (player == SQ_BattleCtrl.Instance.Player) {
				BattleUI.Instance.BattleUIGaugeUp.PlayGaugeUp (BattleUIGaugeUp.UP_TYPE.SPECIAL, luchHitUpVal, arg.HitPos);
				//SE start
				StartCoroutine (BattleUI.Instance.ShowLuckyEffect (attackData, 0.6f, () => {
					BattleBuffData checkData = null;
					// Inside the callback, the sound comes from the shortest-time lucky-hit buff's
					// first string parameter. Nothing plays when that buff or its parameter is
					// missing.
					checkData = attacker.RootParent.Buff.GetBuffDataTimeMin (BattleDefine.BUFF_ID.SUPER_SKILL_GAUGE_UP_LUCKYHIT_RATE);
					if (checkData != null && checkData.BuffVo != null && !checkData.BuffVo.param.IsNullOrNullStringOrEmpty ()) {
						string setSE = null;
						setSE = checkData.TryGetStringParam (0);
						if (!string.IsNullOrEmpty (setSE)) {
							SQ_BattleCtrl.Instance.SoundManager.PlaySe (setSE, effectDispPos);
						}
					}
				} ));
			}
		}
		
		//エフェクト
		BattleCharacterBase effectAttacker = attacker;
		// In co-op, a hit with no direct attacker uses the root attacker as the effect source.
		if (effectAttacker == null && (SQ_BattleCtrl.Instance.IsCoop)) {
			effectAttacker = rootAttacker;
		}
		// Effect choice by priority: a switching-out player gets none, then guard or bullet guard,
		// then ex guard, then armor (none). Otherwise the attack's hit effect is used, unless a
		// clear-debuff attack cleared nothing.
		if (effectAttacker != null) {
			//デバフ貰った時は防御側のエフェクト再生しない
			if (this is BattlePlayer && ((this as BattlePlayer).IsSwitchOutFlag)) {
			}
			else if(damageRes != null && damageRes.m_IsGuard || damageRes.m_IsBulletGuard)
			{
				effectName = "SpineGuard";
				if(m_Buff != null)
				{
					BattleBuffData setGuardBuffData = null;
					if(damageRes.m_IsGuard ){
						setGuardBuffData = m_Buff.GetBuffDataTimeMin(BattleDefine.BUFF_ID.GUARD);
					}else if(damageRes.m_IsBulletGuard){
						setGuardBuffData = m_Buff.GetBuffDataTimeMin(BattleDefine.BUFF_ID.GUARD_FROM_BULLET);
					}
					if(setGuardBuffData != null && setGuardBuffData.BuffVo != null && !setGuardBuffData.BuffVo.param.IsNullOrNullStringOrEmpty()){
						// A guard buff with a parameter can replace the default guard effect name.
						// The default is kept when its first string parameter is absent.
						effectName = setGuardBuffData.TryGetStringParam(0,"SpineGuard");	
					}
				}
				effectRotation = 0f;
				// Faces the effect against the attacker's direction. The scale x takes the same
				// sign to mirror it.
				effectDir = effectAttacker.MoveSign * -1;
				effectOffset = new Vector3(0f, 0.2f, -1);
				effectScale = new Vector3(effectDir, 1, 1); //プレイヤー側のエフェクトが逆向きになってたので反転
			} else if (damageRes != null && damageRes.m_IsExGuard) {
				effectName = "ExGuard";
				// The integer Random.Range excludes its upper bound, so this picks slice1 to
				// slice4.
				effectFrameName = string.Format("slice{0}", Random.Range(1, 5));
				effectOffset = new Vector3( UnityEngine.Random.Range( -0.1f, 0.1f), UnityEngine.Random.Range( 0.15f, 0.25f), -1 );
				effectRotation = 0f;
				effectDir = effectAttacker.MoveSign * -1;
				effectScale = new Vector3(effectDir, 1, 1); //プレイヤー側のエフェクトが逆向きになってたので反転
			} else {
				if (isArmor) {
				} else if (isClearBuff || attackData == null || (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF) != BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF) {
					// A heal effect is later parented to this character. It is placed at that
					// character's local origin with unit scale.
					if (attackData != null && attackData.IsHeal) {
						effectName = attackData.HitEffect;
						effectDir = 1;
						effectRotation = MoveSign;
						effectOffset = Vector3.zero;
						effectScale = Vector3.one;
						effectDispPos = Vector3.zero;
					} else if (attackData != null) {
						effectName = attackData.HitEffect;
						effectDir = effectAttacker.MoveSign;
						// A HitEffectAngle equal to 999 picks a random rotation. Any other angle
						// is used as given, mirrored by the effect direction.
						if (Mathf.Approximately (attackData.HitEffectAngle, 999f))
							effectRotation = Random.Range (0f, 360f) * effectDir;
						else
							effectRotation = attackData.HitEffectAngle * effectDir;
						effectOffset = new Vector3 (0, 0.2f, -1);
						effectScale = new Vector3 (effectDir, 1, 1); //プレイヤー側のエフェクトが逆向きになってたので反転
					}
				}
			}
		}
		
		if(!string.IsNullOrEmpty( effectName ))
		{
			BattleEffectBase effectBase;
			
			// The heal effect follows the target and runs at the attacker's own time scale. Every
			// other effect goes under the shared effect parent at time scale 1.
			effectBase = SQ_BattleCtrl.Instance.EffectManager.GetInstance (effectName);
			
			float timeScale = 1f;
			if (attackData != null && attackData.IsHeal) {
				effectBase.transform.SetParent (this.transform, false);
				timeScale = effectAttacker.GameTimeScaleSelf;
			} else {
				effectBase.transform.SetParent (SQ_BattleCtrl.Instance.EffectParent, false);
			}

			effectBase.Init (effectFrameName, 1f, timeScale, 0, effectDispPos + effectOffset, new Vector3 (0, 0, effectRotation), effectDir, BattleDefine.EFFECT_TURN_TYPE.NON, effectScale, Color.white, effectAttacker, false, false);

			MeshRenderer renderer = effectBase.GetComponent<MeshRenderer> ();
			if (renderer) {
				// Hit effects draw at order 1. The critical effect below uses 2 so it appears on
				// top.
				renderer.sortingOrder = 1;
			}
			// The element hit effect needs a player root attacker, a non-zero element hash and a
			// damaging hit. String parameter 0 names the particle and parameter 1 names the sound.
			if (player != null && damageRes.m_ElementBuffIdHash != 0 && !isNoDamageAttack) {
				string particleName = string.Empty;
				string hitSaveSeName = string.Empty;
				if (damageRes.m_ElementBuff != null) {
					particleName = damageRes.m_ElementBuff.TryGetStringParam (0);
					hitSaveSeName = damageRes.m_ElementBuff.TryGetStringParam(1);
				} else {
					// Without a buff instance on the result, the parameters are read from the buff
					// master data for that hash.
					battle_buff_mast_VO vo = battle_buff_mast_Proxy.Get_buff_mast_VO_From_hash(damageRes.m_ElementBuffIdHash);
					BattleParamCtrl setParamCtrl = new BattleParamCtrl();
					setParamCtrl.Init(vo.param);
					particleName = setParamCtrl.TryGetStringParam (0);
					hitSaveSeName = setParamCtrl.TryGetStringParam(1);
				}
				if (!particleName.IsNullOrNullStringOrEmpty()) {
					effectBase = SQ_BattleCtrl.Instance.EffectManager.GetInstance (particleName);
					timeScale = 1f;
					effectBase.transform.SetParent (SQ_BattleCtrl.Instance.EffectParent, false);
					effectBase.Init (effectFrameName, 1f, timeScale, 0, effectDispPos + effectOffset, new Vector3 (0, 0, effectRotation), effectDir, BattleDefine.EFFECT_TURN_TYPE.NON, effectScale, Color.white, effectAttacker, false, false);
					
					renderer = effectBase.GetComponent<MeshRenderer> ();
					if (renderer) {
						renderer.sortingOrder = 1;
					}
				}
				if (!hitSaveSeName.IsNullOrNullStringOrEmpty()){
					SQ_BattleCtrl.Instance.SoundManager.PlaySe(hitSaveSeName, effectDispPos);
				}
			}
		}
		// Critical and fatal hits add a spark with a random rotation. It reuses the position
		// offset and direction chosen for the hit effect.
		if (effectAttacker != null && damageRes != null && (damageRes.m_IsCritical || damageRes.m_IsFatal)) {
			effectName = "CriticalHit";
			effectRotation = Random.Range(0f, 360f);
			BattleEffectBase effectBase = SQ_BattleCtrl.Instance.EffectManager.GetInstance( effectName );
			effectBase.transform.SetParent( SQ_BattleCtrl.Instance.EffectParent, false );
			effectBase.Init( null, 1f, 0f, effectDispPos + effectOffset, new Vector3(0,0,effectRotation), effectDir, BattleDefine.EFFECT_TURN_TYPE.NON, Vector3.one, Color.white );
			
			MeshRenderer renderer = effectBase.GetComponent<MeshRenderer>();
			if ( renderer ) { renderer.sortingOrder = 2; }
		}
		
		// A guard bullet counter needs a real guard, not a bullet guard, and the character's
		// counter ability.
		bool canGuardBulletCounter = damageRes.m_IsGuard && CanGuardBulletCounter;
		
		//ダメージを受けた方向へ向きを変える
		if (attackData != null && damageRes != null && !damageRes.m_IsSuperArmor) {
			if (Buff == null ||  !Buff.IsBuff (BattleDefine.BUFF_ID.NO_DAMAGE_RETURN)) {
				if (!canGuardBulletCounter && !isArmor && !damageRes.m_IsBulletGuard && !Invalid.IsNoDamageReturn()) {
					IsLeft = BattleUtili.IsDamageReturnLeft (attacker, attackData, this );
				}
			}
		}
		
		// True when the character is already in damage state for the same mode and this hit was
		// guarded or super-armored. The stored attacker record is then left untouched.
		bool isFinishDamage = IsDamageAttack && m_DamageData.DamageMode == m_Mode && damageRes != null && (damageRes.IsAnyGuard || damageRes.m_IsSuperArmor);
		if (isDamageMode || damageRes.m_IsGuard) {
			if (!isFinishDamage) {
				// Records who hit, with which skill, attack and result. The record is stored only
				// for damage-state hits and guards.
				m_DamageRootAttacker = attacker != null ? attacker.RootParent : rootAttacker;
				m_DamageAttacker = attacker;
				m_DamageAttackerSkill = arg.Skill;
				m_DamageData = attackData;
				m_DamageResult = damageRes;
			}
		}
		
		//ガード弾発生
		if (canGuardBulletCounter) {
			BattleBuffData createGuardBulletBuff = Buff.GetBuffDataTimeMin (BattleDefine.BUFF_ID.GUARD_BULLET_COUNTER);
			CreateBulletByBuff (createGuardBulletBuff, this, SQ_BattleCtrl.Instance.EffectParent);
			// The counter buff that spawned the bullet is detached, so one buff spawns one bullet.
			Buff.DetachBuff (createGuardBulletBuff, false, true);
		}

		if (isDamageMode) {
			if(attackData != null){
				if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.RESET_COMBO_TIME) == BattleDefine.ATTACK_CHARACTERISTIC.RESET_COMBO_TIME) {
					m_DamageTotalTime = 0;
				}
				// Worked example: with weight 0.5, adjust is max(2, 1.5) = 2. A total time of 10
				// gives rythmTime (10 - 2) / 16 = 0.5. At y = 0 the air time is 0.5 * 0.707 - 0.5,
				// clamped to 0. With DamageTime 1, ground is 1 - 0.5 / 0.5 = 0 and upper is 0.707
				// - 0.5 = 0.207.
				m_DamageTime = m_DamageCount = attackData.DamageTime;
				float damageWeight = DamageMoveWeight;
				if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_WEIGHT) == BattleDefine.ATTACK_CHARACTERISTIC.NO_WEIGHT) {
					damageWeight = 1;
				}
				//キャラのやられ表示時間(調整値)
				float damageTimeAdjust = 4f * damageWeight;
				//表示最低時間1.5f
				damageTimeAdjust = Mathf.Max(damageTimeAdjust, 1.5f);
				// The longer the accumulated damage time beyond the adjustment, the more all three
				// recovery times shrink. RESET_COMBO_TIME zeroes that total first.
				float rythmTime = Mathf.Max( (m_DamageTotalTime - damageTimeAdjust) / 16f, 0);
				//空中時(UFOキャッチャー下がり切る時間)
				m_DamageTimeRevAir = (0.5f + transform.position.y / 16f) * Mathf.Sqrt(damageWeight) - rythmTime;
				m_DamageTimeRevAir = Mathf.Max(m_DamageTimeRevAir, 0);
				//払い時(地上)
				
				if (damageWeight > 0)
				{
					m_DamageTimeRevGround = m_DamageTime - (rythmTime) / damageWeight;
				}
				else if (rythmTime > 0) 
				{
					m_DamageTimeRevGround = 0;
				}
				else 
				{
					m_DamageTimeRevGround = m_DamageTime;
				}
				m_DamageTimeRevGround = Mathf.Max(m_DamageTimeRevGround, 0);
				//払い時(UFOキャッチャー上がる時間)
				
				m_DamageTimeRevUpper = m_DamageTime * Mathf.Sqrt(damageWeight) - rythmTime;
				m_DamageTimeRevUpper = Mathf.Max(m_DamageTimeRevUpper, 0);

				m_DamageMove = attackData.DamageMove;
				if (attacker != null ) {
					// Points from this character toward the attacker's position shifted by the
					// shape offset.
					m_DamageVector = (attacker.transform.position + attackData.Shape.OffsetPos - transform.position).normalized;
					if (attacker.RootParent.Buff != null) {
						// Knockback distance is scaled by the root attacker's DAMAGE_MOVE_RATEUP
						// buffs, with 1 as the default.
						m_DamageMove = attackData.DamageMove * attacker.RootParent.Buff.GetBuffParamSumMul (BattleDefine.BUFF_ID.DAMAGE_MOVE_RATEUP , 1);
					}
				} else {
					m_DamageVector = RootParent.transform.forward;
				}
			}
			
			bool isExgrantia = false;
			// Returns whether the mode changed. The out flag triggers the armored popup, but only
			// when no buffs were attached.
			isModeChange = DamageModeChange (arg, out isExgrantia);
			
			if (attacker != null) {
				// 必殺は何故かbothTimeScaleの時にも平気でタイムスケール変更されて効果的大きに見えてしまうので、特別に切る
				if (attacker.RootParent.IsSuperSkill || (attacker.IsDamageAttack && attacker.DamageAttacker.IsSuperSkill)) { 
					// When the game time scale is zero or below, a mode change caused by a super
					// skill excludes this character from the time scale for its damage.
					if (SQ_BattleCtrl.Instance.GameTimeScale <= 0 && isModeChange) {
						SetNoGameTimeScale (NO_TIME_SCALE_TYPE.DAMAGE);
					}
				}
			}
			
			//アーマー表示
			if(isExgrantia && buffCount <= 0){
				BattleUI.Instance.ShowArmored (attackData, this, 0);
			}
			isExgrantia = false;
			
			if (isModeChange) {
				ReleaseThrowChild ();
			}
			if (damageRes != null && damageRes.m_IsKilled) {
				// Death handling runs only for killing results that also put the target into
				// damage state.
				OnDead ();
			}
			if (damageRes != null && damageRes.m_IsSuperArmor && !isArmor && !damageRes.m_IsKilled) {
				// Flashes every anim color red, then fades it back to white.
				for (int i = 0; i < m_AnimColor.Length; i++) {
					BattleEventObjectColor animColor = m_AnimColor [i];
					if (animColor != null) {
						animColor.Set (Color.red);
						animColor.ColorToUpdate (Color.white, 0.4f, 1f);
					}
				}
			}
		}
		
		if (attackData != null && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.TARGET_BLACK) == BattleDefine.ATTACK_CHARACTERISTIC.TARGET_BLACK) {
			if (AnimEventObjectColor != null) {
				AnimEventObjectColor.ColorToUpdate (Color.black, 0f, 1f);
			}
		}
		
		// A counter-mode character whose mode time has run out gets a heavier hit stop of at least
		// 0.75 and a camera shake of at least 0.7 for 1.25.
		bool isHeatHoldDamage = (m_Mode == BattleDefine.CHARA_MODE.COUNTER && m_ModeTime <= 0);

		//HitStop
		Vector3 hitStopVibe = Vector3.zero;
		// Guards give no vibration. Super armor without armor vibrates at a fixed 0.1. Every other
		// hit uses the attack's CharaVib times the debug multiplier.
		if (damageRes != null && damageRes.IsAnyGuard) {
			hitStopVibe = Vector3.zero;
		} else if (attackData != null && (damageRes != null && damageRes.m_IsSuperArmor && !isArmor)) {
			float vibeRotate = Random.Range(0f, 360f);
			hitStopVibe = new Vector3(Mathf.Sin(vibeRotate) * 0.1f, Mathf.Cos(vibeRotate) * 0.1f);
		} else if (attackData != null) {
			float vibeRotate = Random.Range(0f, 360f);
			hitStopVibe = new Vector3(Mathf.Sin(vibeRotate) * attackData.CharaVib, Mathf.Cos(vibeRotate) * attackData.CharaVib);
			hitStopVibe *= SQ_BattleCtrl.Instance.DebugCharaVib;
		}
		if (attackData != null) {
			float hitStopTime = attackData.HitStopTime;
			if (isHeatHoldDamage) {
				hitStopTime = Mathf.Max(hitStopTime, 0.75f);
			} else if (damageRes != null && (damageRes.m_IsExGuard || damageRes.m_IsBulletGuard )) {
				hitStopTime = 0;
			}
			
			// Armored or super-armored hits on a character not already in damage state get the
			// extra super armor hit stop.
			if (damageRes != null && (!damageRes.m_IsSuperArmor && !damageRes.m_IsArmor) || IsDamage) {
				SetHitStop (hitStopTime, hitStopVibe);
			} else {
				SetHitStop (hitStopTime + SQ_BattleCtrl.Instance.GameConstSuperArmerHitStop, hitStopVibe);
			}
			
			if (attacker != null && !attackData.IsHitStopTargetOnly) {
				float attackerHitStopTime	= hitStopTime;
				if (damageRes.IsAnyGuard) {
					// Under a guard, the attacker's stop comes from motion data parameter 0,
					// falling back to the target's stop time.
					attackerHitStopTime	= BattleMotionData.TryGetFloatInvalidParam(0, hitStopTime);
				}
				// A player attacker, or a bullet during a heat hold, freezes itself and every
				// enemy not already stopped. Other bullets never stop, and all other attackers
				// stop only themselves.
				if (attacker.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER
				    || (attacker.CharacterType == BattleCharacterBase.CHARACTER_TYPE.BULLET
				    && isHeatHoldDamage)) {
					attacker.SetHitStop (attackerHitStopTime, Vector3.zero);
					if (attacker.CharacterType == BattleCharacterBase.CHARACTER_TYPE.BULLET
					    && isHeatHoldDamage) {
						BattleExtensionHandle attackerExtensionHandle = attacker.GetComponent<BattleExtensionHandle>();
						if(attackerExtensionHandle != null
						   && attackerExtensionHandle.IsExceptionHandle(BattleExtensionHandle.ExceptionHandle.COUNTER_HITSTOP_AND_PARENT)){
							attacker.RootParent.SetHitStop (hitStopTime, Vector3.zero);
						}
					}
					foreach (BattleEnemy enemy in SQ_BattleCtrl.Instance.Enemies) {
						if (enemy.IsHitStop)
							continue;
						
						enemy.SetHitStop (hitStopTime, Vector3.zero);
					}
				} else if (attacker.CharacterType != BattleCharacterBase.CHARACTER_TYPE.BULLET) {
					attacker.SetHitStop (attackerHitStopTime, Vector3.zero);
				}
			}
		}
		
		//ガード時はリワインドする
		if (Buff != null && m_Anim != null && m_Anim.state != null && damageRes.m_IsGuard && Buff.IsBuff( BattleDefine.BUFF_ID.REWIND_ON_GUARD ) ) {
			// Restarts animation track 0 from its beginning.
			Spine.TrackEntry trackEntry = m_Anim.state.GetCurrent (0);
			if( trackEntry != null ) trackEntry.Time = 0f;
		}
		
		//カメラ演出
		if(attacker != null)
		{
			// Camera shake is used only when a player is the attacker's root or the target. With
			// damageDir 0 the vector is (0, vibPow).
			if ( attacker.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER || this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER)
			{
				if (attackData != null && (isHeatHoldDamage || attackData.CameraVib > 0 && attackData.CameraVibTime > 0))
				{
					if(!isArmor && arg.IsCameraVib )
					{
						float damageDir = 0;
						float vibPow = attackData.CameraVib;
						float vibTime = attackData.CameraVibTime;
						if (isHeatHoldDamage) {
							vibPow = Mathf.Max(vibPow, 0.7f);
							vibTime = Mathf.Max(vibTime, 1.25f);
						}
						hitStopVibe = new Vector3(Mathf.Sin(damageDir) * vibPow, Mathf.Cos(damageDir) * vibPow);
						hitStopVibe *= SQ_BattleCtrl.Instance.DebugCameraVib;
						
						SQ_BattleCtrl.Instance.BattleCamera.SetVib(hitStopVibe, vibTime);
					}
				}
			}
		}
		
		//アーマー演出
		if (damageRes != null && damageRes.m_IsArmor && !Buff.IsBuff (BattleDefine.BUFF_ID.RAID_SA) && !Buff.IsBuff(BattleDefine.BUFF_ID.HYPER_ARMER))
		{
			// Armor pushes the target back 0.1 against its facing. Raid super armor and hyper
			// armor skip the push.
			this.transform.position += new Vector3(-0.1f * MoveSign, 0 , 0);
		}
		
		//共通演出 処理
		if (attackData != null) {
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.WALL_KNOCK_BACK) == BattleDefine.ATTACK_CHARACTERISTIC.WALL_KNOCK_BACK) {
				// When the target is against the wall on the side it is knocked toward, the
				// attacker is pushed 0.1 back against its own facing instead.
				bool isKnockBackPos = (IsLeft) && (IsOldRightWall);
				if (!isKnockBackPos)
					 isKnockBackPos = (!IsLeft) && (IsOldLeftWall);
				if (isKnockBackPos) {
					Vector3 KnockBackPos = new Vector3 (-0.1f * attacker.MoveSign, 0, 0);
					attacker.SetPos (attacker.transform.position + KnockBackPos, KnockBackPos);
				}
			}
		}
		
		//SE
		string effectSeName = null;
		// The sound starts as the attack's hit sound. It is then cleared for a switching-out
		// player or an empty clear, or replaced by the guard, ex guard or armor sound.
		if (attackData != null && !string.IsNullOrEmpty(attackData.HitSe)) {
			effectSeName = attackData.HitSe;
		}
		if (this is BattlePlayer && ((this as BattlePlayer).IsSwitchOutFlag)) {
			effectSeName = null;
		}
		else if (attackData != null && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF) == BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF && !isClearBuff) {
			effectSeName = null;
		} else if (damageRes != null && damageRes.m_IsGuard || damageRes.m_IsBulletGuard) {
			effectSeName = "se011";
		} else if (damageRes != null && damageRes.m_IsExGuard) {
			effectSeName = "se289_1";
		} else if (damageRes != null && isArmor) {
			effectSeName = "Armor";
		}
		if( !string.IsNullOrEmpty( effectSeName ) ){
			SQ_BattleCtrl.Instance.SoundManager.PlaySe( effectSeName, effectDispPos, 1f, attackData.HitSePitch );
		}
		
		if (damageRes != null) {
			if (damageRes.m_IsCritical || damageRes.m_IsFatal) {
				// Critical and fatal hits add their own sound on top of the hit sound.
				SQ_BattleCtrl.Instance.SoundManager.PlaySe("se017", effectDispPos );
			}
		}
		
		//簡易HP
		if (!isNoDamageAttack) {
			// The mini gauge is shown only for damaging hits and is closed once dead. It sits at
			// its default spot with no attacker, at the origin while thrown, and otherwise at the
			// homing point relative to the character.
			if (m_BattleUiMiniHp != null) {
				//死亡時オフ
				if(!IsDead)
				{
					//攻撃者がいない時は既定の位置に表示
					if(attacker == null){
						m_BattleUiMiniHp.Show();
					}else if (IsThrown) {
						//投げられている時は原点に表示
						m_BattleUiMiniHp.Show (Vector3.zero);
					} else {
						//簡易ゲージはキャラ決まった位置ではなくて攻撃でキャラのConditionBoxぐらいの位置に出す
						m_BattleUiMiniHp.Show (hommingTargetPos - transform.position );
					}
				}else{
					m_BattleUiMiniHp.Close();
				}
			}
		}
		// Returns the same result object that was stored in arg.DamageRes, or the one passed in.
		return damageRes;
	}
}
