/*
 * Decides how a battle character reacts to incoming hits, keeps the two-way throw link between a
 * thrower and the character it holds, and attaches or detaches buffs along with their visuals and
 * side effects. DamageModeChange picks the next CHARA_MODE from the attack's damage mode and the
 * character's state, and calls SetThrown when the attack is a throw. Buffs are attached through
 * AttachListBuff and AttachBuff into m_Buff, which calls back AttachBuffEffect to create start and
 * loop effects. Attaching and detaching (OnDetachBuff) both finish in ConditionChangeBuff, which
 * refreshes the UI and applies per-buff effects such as skins, time scales, shaders and background
 * colour. The file also covers damage collision, animation speed derived from motion data, and
 * smaller helpers.
 */
using BattleDefine;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary>
	/// Returns false only when the hit is guarded or absorbed by armor without a mode change; all
	/// other paths return true. isUpperBlocked is set only when a blow or upper attack is resisted
	/// on the ground and turned into CONST_GROUND_DAMAGE.
	/// </summary>
	public virtual bool DamageModeChange(DamageArg arg, out bool isUpperBlocked)
	{
		isUpperBlocked = false;
		BattleAttackData attackData = arg.AttackData;
		BattleDamageUtili.DamageResult damageRes = arg.DamageRes;

		// With no attack data the hit is treated as a plain DAMAGE_START.
		BattleDefine.CHARA_MODE DamageMode = attackData != null ? attackData.DamageMode : BattleDefine.CHARA_MODE.DAMAGE_START;
		bool isNormalDamage = (DamageMode == BattleDefine.CHARA_MODE.DAMAGE_START
				   || DamageMode == BattleDefine.CHARA_MODE.CONST_MOVE_DAMAGE
				   || DamageMode == BattleDefine.CHARA_MODE.Z_MOVE_DAMAGE
				   || DamageMode == BattleDefine.CHARA_MODE.EXTINCTION_WHEN_DEAD);

		bool isBlowDamage = DamageMode.IsBlowDamage();
		// A blow counts as resisted (local) only when the character is not held in a throw, the
		// attack is not armorless against it, and IsBlowInvalid holds.
		bool isLocalBlowDamage = isBlowDamage && m_ThrowParent == null && !attackData.CheckArmorless(this) && IsBlowInvalid;
		bool isLocalUpperDamage = (DamageMode == BattleDefine.CHARA_MODE.SIDE_BLOW_END
					   || DamageMode == BattleDefine.CHARA_MODE.UPPER_DAMAGE_UNLIMIT
					   || DamageMode == BattleDefine.CHARA_MODE.UPPER_DAMAGE_HANABI) && !attackData.CheckArmorless(this) && IsUpperInvalid;
		// Down-type modes (throws, short-dead and thrown end) stop a dead target from going
		// straight to the death flight unless a resisted blow applies.
		bool isLocalDownDamage = DamageMode == BattleDefine.CHARA_MODE.SHORT_DEAD_DAMAGE
						  || DamageMode == BattleDefine.CHARA_MODE.THROW_SIDE_BLOW
						  || DamageMode == BattleDefine.CHARA_MODE.THROW_PARABOLA_BLOW
						  || DamageMode.IsThrown()
						  || DamageMode == BattleDefine.CHARA_MODE.THROWN_END;
		bool isLocalPointDamage = DamageMode == BattleDefine.CHARA_MODE.SIDE_BOUND
						  || DamageMode == BattleDefine.CHARA_MODE.TOP_BOUND;
		bool isLocalKibakuDamage = DamageMode == BattleDefine.CHARA_MODE.DOWN;

		// Characteristic is only read when attackData is present, since DamageMode above allows
		// attackData to be null.
		bool isCantKillAttack = attackData != null && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL) == BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL;

		// The attack erases on death if either its characteristic flag or its damage mode says so,
		// unless the target holds an INVALID_EXTINCTION buff.
		bool isExtinctionAttack = ((attackData != null && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EXTINCTION_WHEN_DEAD) == BattleDefine.ATTACK_CHARACTERISTIC.EXTINCTION_WHEN_DEAD) || DamageMode == BattleDefine.CHARA_MODE.EXTINCTION_WHEN_DEAD) && (Buff == null || !Buff.IsBuff(BattleDefine.BUFF_ID.INVALID_EXTINCTION));

		if (DamageMode == BattleDefine.CHARA_MODE.SUIJINGIRI_DANCE)
		{
			// Random.Range with int bounds excludes the upper bound, so this picks mode value
			// 10400 or 10401.
			ModeChange((BattleDefine.CHARA_MODE)(10400 + UnityEngine.Random.Range(0, 2)));
		}
		else if (DamageMode == BattleDefine.CHARA_MODE.SUIJINGIRI_DANCE3
				 || DamageMode == BattleDefine.CHARA_MODE.SUIJINGIRI_DANCE2)
		{
			ModeChange(DamageMode);
		}
		else
		{
			// A dead target enters its death flight when the attack is a resisted blow or not a
			// blow at all, and is not a down, bound, DOWN or no-kill attack. It also does so under
			// raid super armor the attack cannot bypass, or on an extinction attack.
			if ((IsDead)
				&&
				(((!(isBlowDamage) || isLocalBlowDamage) &&
				  ((!(isLocalDownDamage) || isBlowDamage && isLocalBlowDamage) && (!(isLocalPointDamage) && !(isLocalKibakuDamage) && !(isCantKillAttack))))
				 ||
				 ((Invalid.IsRaidSuperArmer() && !attackData.CheckRaidArmorless(this)) || isExtinctionAttack)))
			{
				// Extinction removes the body at once only for small bodies; larger ones still fly
				// off.
				if (isExtinctionAttack && DamageBodySize < SQ_BattleCtrl.Instance.ExtinctionWhenDeadSize)
				{
					ModeChange(BattleDefine.CHARA_MODE.DEAD_END);
				}
				else
				{
					ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY);
				}
				return true;
			}
			else if (IsDead && DamageMode == BattleDefine.CHARA_MODE.DOWN)
			{
				ModeChange(BattleDefine.CHARA_MODE.DEAD_BOUND);
			}
			else if (DamageMode == BattleDefine.CHARA_MODE.FALL)
			{
				ModeChange(BattleDefine.CHARA_MODE.FALL);
			}
			else if (Buff != null && Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE))
			{
				ModeChange(BattleDefine.CHARA_MODE.FREEZE);
			}
			else if (Buff != null && Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE))
			{
				ModeChange(BattleDefine.CHARA_MODE.UPPER_DAMAGE_UNLIMIT_FREEZE);
			}
			else if (IsCountered && !isCantKillAttack)
			{
				// The counter flag is consumed, so only one hit triggers the COUNTER mode.
				IsCountered = false;

				ModeChange(BattleDefine.CHARA_MODE.COUNTER);
			}
			else if (damageRes != null && damageRes.IsAnyGuard)
			{
				if (Buff != null && Buff.IsBuff(BattleDefine.BUFF_ID.PAUSE_ON_GUARD))
				{
					ModeChange(BattleDefine.CHARA_MODE.DASH_END);
				}
				// Guarded hits never change mode apart from the PAUSE_ON_GUARD stop, and report
				// false to the caller.
				return false;
			}
			else if (damageRes != null && (damageRes.m_IsSuperArmor || damageRes.m_IsArmor) && !damageRes.m_IsKilled)
			{
				// Super armor is broken into AIR_DAMAGE only while already in a blow mode; plain
				// armor, or super armor on the ground, absorbs the hit with no mode change.
				if (Mode.IsBlowDamage() && damageRes.m_IsSuperArmor)
				{
					ModeChange(BattleDefine.CHARA_MODE.AIR_DAMAGE);
				}
				else
				{
					return false;
				}
			}
			else if (DamageMode.IsThrown())
			{
				// If the throw link cannot be formed, the target drops into THROWN_END rather than
				// the throw mode.
				bool isSuccess = SetThrown(arg);
				if (isSuccess)
				{
					ModeChange(DamageMode);
				}
				else
				{
					ModeChange(BattleDefine.CHARA_MODE.THROWN_END);
				}
			}
			else if (isNormalDamage && IsDown && (attackData == null || !attackData.CheckArmorless(this)) )
			{
				// Hits on a downed target stay in DOWN_DAMAGE unless the attack is armorless
				// against it.
				ModeChange(BattleDefine.CHARA_MODE.DOWN_DAMAGE);
			}
			else if (IsAir && isNormalDamage)
			{
				ModeChange(BattleDefine.CHARA_MODE.AIR_DAMAGE);
			}
			else if (DamageMode == BattleDefine.CHARA_MODE.CONST_MOVE_GROUND_AND_AIR_DAMAGE && IsAir)
			{
				ModeChange(BattleDefine.CHARA_MODE.CONST_MOVE_AIR_DAMAGE);
			}
			else if(((isLocalBlowDamage || isLocalUpperDamage) && IsAir)
			        || (DamageMode == BattleDefine.CHARA_MODE.SIDE_BLOW_END && (IsAir || IsHeavy)))
			{
				ModeChange(BattleDefine.CHARA_MODE.AIR_DAMAGE);
			}
			else
			{
				// Resisted upper and blow attacks on the ground both turn into
				// CONST_GROUND_DAMAGE; any other mode is applied unchanged.
				if (isLocalUpperDamage)
				{
					isUpperBlocked = true;
					ModeChange(BattleDefine.CHARA_MODE.CONST_GROUND_DAMAGE);
				}
				else if (isLocalBlowDamage)
				{
					isUpperBlocked = true;
					ModeChange(BattleDefine.CHARA_MODE.CONST_GROUND_DAMAGE);
				}
				else
				{
					ModeChange(DamageMode);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Forms the link between attacker and this target, breaking any earlier throw links on either
	/// side first. Returns false when there is no attacker, or when the attacker's current held
	/// target can attack and this one cannot, so that link wins.
	/// </summary>
	private bool SetThrown(DamageArg arg)
	{
		if (arg.Attacker == null)
		{
			return false;
		}
		if (arg.Attacker.m_ThrowChild != null && arg.Attacker.m_ThrowChild != this)
		{
		    if (arg.Attacker.m_ThrowChild.IsAttackEnable && !IsAttackEnable)
		    {
		        return false;
		    }
			// The attacker may hold only one target, so the previous one is sent to THROWN_END.
			arg.Attacker.ReleaseThrowChild();
		}
		// A target held by a different thrower is released from it first.
		if (m_ThrowParent != null && m_ThrowParent != arg.Attacker)
		{
			m_ThrowParent.ReleaseThrowChild();
		}

		Transform animParent = arg.Attacker.m_AnimParent.transform;
		// Ordinary throws snap the target to DamageMove in the thrower's animation space;
		// ATTRACT_THROWN keeps the current world position while reparenting.
		if (arg.AttackData.DamageMode != BattleDefine.CHARA_MODE.ATTRACT_THROWN)
		{
			this.transform.SetParent(animParent, false);
			this.transform.localPosition = arg.AttackData.DamageMove;
		}
		else
		{
			this.transform.SetParent(animParent);
		}
		// Facing is reset while held; ReleaseThrown later sets it opposite to the thrower.
		IsLeft = true;
		m_ThrowParent = arg.Attacker;
		m_ThrowParent.m_ThrowChild = this;
		return true;
	}

	private void ReleaseThrown()
	{
		// Undoes SetThrown: returns the target to the battle root at its current world position
		// and clears both link fields.
		if (m_ThrowParent == null)
		{
			return;
		}
		IsLeft = !m_ThrowParent.IsLeft;

		Vector3 pos = transform.position;
		// Reparenting with worldPositionStays false would move the body, so the saved world
		// position is restored right after.
		transform.SetParent(SQ_BattleCtrl.Instance.transform, false);
		transform.position = pos;
		if (m_Shadow != null)
		{
			m_Shadow.transform.rotation = Quaternion.identity;
		}
		m_ThrowParent.m_ThrowChild = null;
		m_ThrowParent = null;
	}

	public virtual void ReleaseThrowChild()
	{
		if (m_ThrowChild == null)
		{
			return;
		}
		// Only asks the held target to enter THROWN_END; this method does not clear the link
		// fields.
		m_ThrowChild.ModeChange(BattleDefine.CHARA_MODE.THROWN_END);
	}

	/// <summary>
	/// noEffectCount counts buffs that failed to attach and still want a "no effect" display. Every
	/// buff except the last is attached with isWeekChange true, so the UI only queues a refresh,
	/// and the last one refreshes it at once.
	/// </summary>
	private void AttachListBuff(BattleCharacterBase rootAttacker, BattleSkill rootBattleSkill, BattleCharacterBase attacker, List<BattleDamageUtili.DamageResult.Buff> buffs, out int noEffectCount, BattleAttackData attackData)
	{
		noEffectCount = 0;
		for (int i = 0; i < buffs.Count; i++)
		{
			BattleDamageUtili.DamageResult.Buff vo = buffs[i];
			battle_buff_mast_VO buffVo = battle_buff_mast_Proxy.Get_buff_mast_VO_From_hash(vo.m_BuffIdHash);
			bool showNoEffect;
			if (AttachBuff(rootAttacker, rootBattleSkill, attacker, buffVo, vo.m_BuffParam, vo.m_BuffTime, out showNoEffect, i != (buffs.Count - 1), attackData) == null && showNoEffect)
			{
				noEffectCount++;
			}
		}
	}

	/// <summary>
	/// Returns the new buff data, or null when the buff is blocked. isShowNoEffect tells the caller
	/// whether a failed attach should be shown.
	/// </summary>
	private BattleBuffData AttachBuff(BattleCharacterBase rootAttacker, BattleSkill rootBattleSkill, BattleCharacterBase attacker, battle_buff_mast_VO buffVo, float param, float time, out bool isShowNoEffect, bool isWeekChange, BattleAttackData attackData)
	{
		isShowNoEffect = true;
		var myPlayer = this as BattlePlayer;
		if (myPlayer != null && myPlayer.IsSwitchOutFlag)
		{
			isShowNoEffect = false;
		}
		// Blocking buffs only act against attackers from another Region; allies' buffs always get
		// past this check.
		if (rootAttacker != null && rootAttacker.Region != this.Region)
		{
			// INVALID_BUFF blocks every hostile buff unless the attack carries
			// IGNORE_INVALID_BUFF.
			if (Buff.IsBuff(BattleDefine.BUFF_ID.INVALID_BUFF) && (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.IGNORE_INVALID_BUFF) != BattleDefine.ATTACK_CHARACTERISTIC.IGNORE_INVALID_BUFF)
			{
				isShowNoEffect = false;
				return null;
			}
			if (Buff.IsBuff(BattleDefine.BUFF_ID.RESIST_BUFF))
			{
				// RESIST_BUFF absorbs one hostile buff by lowering its own parameter by 1; for
				// example a value of 3 blocks three buffs.
				Buff.SubBuffParam(BattleDefine.BUFF_ID.RESIST_BUFF, 1);
				return null;
			}
		}

		// From here the no-effect display depends only on the buff's condition type; the
		// switched-out value set above is kept only by the early returns.
		isShowNoEffect = ((BattleDefine.BUFF_CONDITION)buffVo.condition_type).IsShowNoEffect();
		if (!BattleBuff.CheckBuffAttachCondition(this, buffVo))
		{
			return null;
		}
		BattleBuffData buffData = m_Buff.AttachBuffFromVo(buffVo, param, time, AttachBuffEffect, true, rootAttacker, rootBattleSkill, attacker);
		// The buff data's own EnableCondition decides whether its effects start active right away.
		ConditionChangeBuff(buffData, buffData.EnableCondition, isWeekChange);

		return buffData;
	}

	private void AttachBuffEffect(BattleBuffData buffData)
	{
		battle_buff_mast_VO vo = buffData.BuffVo;

		var myPlayer = this as BattlePlayer;
		bool isSwitchOut = myPlayer != null ? myPlayer.IsSwitchOutFlag : false;
		// Switched-out players get no start effect, and their loop effect skips ahead to its next
		// loop animation.
		if (!isSwitchOut)
		{
			buffData.StartEffect = AttachBuffEffect(vo.start_effect_id, new Vector3(vo.start_x, vo.start_y, vo.start_z), (BattleDefine.BUFF_CENTER_POS)vo.start_center_center);
		}
		buffData.LoopEffect = AttachBuffEffect(vo.effect_id, new Vector3(vo.x, vo.y, vo.z), (BattleDefine.BUFF_CENTER_POS)vo.center_center);
		if (isSwitchOut && buffData.LoopEffect != null)
		{
			buffData.LoopEffect.SetNextLoopAnim();
		}
	}

	/// <summary>
	/// Returns null when there is no effect id. Each created effect is tracked in both
	/// m_ChildEffects and m_Effects, and OnChildEffectDelete is passed as the delete callback.
	/// </summary>
	private BattleEffectBase AttachBuffEffect(string effect_id, Vector3 offset, BattleDefine.BUFF_CENTER_POS centerType)
	{
		 BattleEffectBase effect = null;
		if (!StringExtension.IsNullOrNullStringOrEmpty(effect_id))
		{
			 effect = SQ_BattleCtrl.Instance.EffectManager.GetInstance(effect_id);
			effect.transform.SetParent(this.transform, false);

			// Base scale is 0.6. Body-sized effects multiply it by twice DamageBodySize; for
			// example a body size of 0.5 gives a scale of 0.6.
			Vector3 scale = Vector3.one * 0.6f;
			if (centerType == BattleDefine.BUFF_CENTER_POS.BODY_SIZE)
			{
				scale *= DamageBodySize * 2;
				offset.y += DamageBodyHeight;
			}
			else if (centerType == BattleDefine.BUFF_CENTER_POS.BODY_SIZE_FOOT)
			{
				scale *= DamageBodySize * 2;
			}
			else if (centerType == BattleDefine.BUFF_CENTER_POS.HEAD)
			{
				offset.y += MiniHpHeight;
			}
			// Each effect subtype has its own Init signature; only the generic branch passes no
			// owner.
			if (effect is BattleEffectAfterImage)
			{
				(effect as BattleEffectAfterImage).Init(this, OnChildEffectDelete);
			}
			else if (effect is BattleEffectBuff)
			{
				(effect as BattleEffectBuff).Init(this, null, 1f, 0, offset
						  , Vector3.zero, 1, BattleDefine.EFFECT_TURN_TYPE.NON, scale, Color.white, this, false, OnChildEffectDelete);
			}
			else
			{
				effect.Init(null, 1f, 0, offset, Vector3.zero, 1, BattleDefine.EFFECT_TURN_TYPE.NON, scale, Color.white, OnChildEffectDelete);
			}
			m_ChildEffects.Add(effect);
			m_Effects.Add(effect);
        }
        return effect;
	}

	/// <summary>
	/// Effects are cut off at once when the player is switched out, the effect object is inactive,
	/// or a fast delete is asked for. Otherwise SetEnd lets them play out.
	/// </summary>
	public void OnDetachBuff(BattleBuffData buffData, bool isSelf = false, bool isEffectTimeUp = false, bool isFastDelete = false)
	{
		var myPlayer = this as BattlePlayer;
		bool isSwitchOut = myPlayer != null ? myPlayer.IsSwitchOutFlag : false;
		if (buffData.StartEffect != null)
		{
			if (isSwitchOut || buffData.StartEffect.gameObject.GetActive() == false ||
				isFastDelete)
			{
				buffData.StartEffect.CompleteEffect();
			}
			else
			{
				buffData.StartEffect.SetEnd();
			}
			buffData.StartEffect = null;
		}
		if (buffData.LoopEffect != null)
		{
			if (isSwitchOut || buffData.LoopEffect.gameObject.GetActive() == false ||
				isFastDelete)
			{
				buffData.LoopEffect.CompleteEffect();
			}
			else
			{
				buffData.LoopEffect.SetEnd();
			}
			buffData.LoopEffect = null;
		}

		// Detaching always runs the disabled path with a deferred UI refresh.
		ConditionChangeBuff(buffData, false, true, isEffectTimeUp);
	}

	/// <summary>
	/// Runs on every attach and detach of buffData. enable tells whether the buff is now active,
	/// and isEffectTimeUp marks a detach caused by the buff's timer running out.
	/// </summary>
	public virtual void ConditionChangeBuff(BattleBuffData buffData, bool enable, bool isWeekChange = false, bool isEffectTimeUp = false)
	{
		if (m_BattleUiMiniHp != null)
		{
			// A deferred refresh lets several buff changes in a row share one UI rebuild.
			if (!isWeekChange)
			{
				m_BattleUiMiniHp.m_Buff.ResetBuff();
			}
			else
			{
				m_BattleUiMiniHp.m_Buff.RequestResetBuff();
			}
		}
		if (BattleUI.Instance.ShowDataEnemy == this)
		{
			if (!isWeekChange)
			{
				BattleUI.Instance.ShowDataEnemyBuff.ResetBuff();
			}
			else
			{
				BattleUI.Instance.ShowDataEnemyBuff.RequestResetBuff();
			}
		}
		if (m_Status != null && CharacterType != CHARACTER_TYPE.SHADOW_AVATER) m_Status.UpdateBuff(Buff, buffData, this is BattlePlayer);
		// The body tint is taken again from the whole buff set, not from this one buff.
		m_StatusColor = m_Buff != null ? m_Buff.BodyColor : Color.white;

		if (buffData.BuffId == BattleDefine.BUFF_ID.KAMEWARI_VOMIT)
		{
			// The vomit skin is only switched on here; this branch never switches it back.
			if (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.KAMEWARI_VOMIT))
			{
				SetAnimSkin(m_Anim, "buff");
				SetAnimSkin(m_EffectAnim, "buff");
			}
		}
		else if (buffData.BuffId == BattleDefine.BUFF_ID.CHANGE_BUFF_SKIN)
		{
			if (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.CHANGE_BUFF_SKIN))
			{
				SetAnimSkin(m_Anim, "buff");
				SetAnimSkin(m_EffectAnim, "buff");
			}
			else
			{
				SetAnimSkin(m_Anim, "normal");
				SetAnimSkin(m_EffectAnim, "normal");
			}
		}
		if (buffData.BuffId == BattleDefine.BUFF_ID.SQ_GAME_TIME_SCALE)
		{
			// The multiplier is read from the buff list after the change, so detaching one of
			// several time-scale buffs leaves the rest in effect.
			float mul = Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SQ_GAME_TIME_SCALE, 1);
			SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.DEFAULT, mul);
		}
		if (buffData.BuffId == BattleDefine.BUFF_ID.WORLD_MONOCHROME_AND_TIME_SCALE)
		{
			float mul = Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.WORLD_MONOCHROME_AND_TIME_SCALE, 1);
			SQ_BattleCtrl.Instance.Map.WorldEffectCtrl.SetMonoAndTime(buffData, enable, mul);
		}
		if (buffData.BuffId == BattleDefine.BUFF_ID.TIME_SCALE)
		{
			float mul = Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.TIME_SCALE, 1);
			SetTimeScaleSelf(mul);
		}
		if (buffData.BuffId == BattleDefine.BUFF_ID.BODY_MONOCHROME)
		{
			BattleDefine.SHADER_TYPE shaderMode = enable ? BattleDefine.SHADER_TYPE.MONOCHROME : BattleDefine.SHADER_TYPE.NORMAL;
			SetShaderWithChildren(shaderMode);
		}
		// Background colour is pushed with GetBgColor as a live source and a 0.2 transition, and
		// reset with the same duration when the buff goes off.
		if (buffData.BuffId.IsBgColorBuff())
		{
			if (enable)
			{
				SQ_BattleCtrl.Instance.Map.FieldParam.SetDefault(this, GetBgColor, GetBgColor(), 0.2f);
			}
			else
			{
				SQ_BattleCtrl.Instance.Map.FieldParam.ResetDefault(this, 0.2f);
			}
		}
		if (buffData.BuffId.IsSpdBuff() &&
		   m_BattleMotionData != null && m_BattleMotionData.IsAnimeSpeedStatus)
		{
			// Only animations that are running are resynced, so paused animations (timeScale 0)
			// stay paused.
			if (m_Anim != null && m_Anim.timeScale > 0)
			{
				m_Anim.timeScale = AnimeSpeed;
			}
			if (m_EffectAnim != null && m_EffectAnim.timeScale > 0)
			{
				m_EffectAnim.timeScale = AnimeSpeed;
			}
		}
		if (buffData.BuffId == BattleDefine.BUFF_ID.VIRTUAL_HP)
		{
			m_BattleUiMiniHp.Show(Vector3.zero);
		}
		// The bullet fires only when the buff ends because its time ran out, not on early removal.
		// This one is parented to the character; the next one to the world effect parent.
		if (buffData.BuffId == BattleDefine.BUFF_ID.DAMAGE_AFTER_DETACHED_BAFF_BY_TIME_UP && enable == false && isEffectTimeUp)
		{
			CreateBulletByBuff(buffData, buffData.RootAttacker, this.transform);
		}
		if (buffData.BuffId == BattleDefine.BUFF_ID.DAMAGE_AFTER_DETACHED_BUFF_BY_TIME_UP_IN_WORLD && enable == false && isEffectTimeUp)
		{
			CreateBulletByBuff(buffData, buffData.RootAttacker, SQ_BattleCtrl.Instance.EffectParent);
		}
	}

	/// <summary>
	/// Forwards a parameter change to both buff displays without rebuilding them.
	/// </summary>
	public void ChangeBuffParam(BattleBuffData buffData)
	{
		if (m_BattleUiMiniHp != null)
		{
			m_BattleUiMiniHp.m_Buff.ChangeBuffParam(buffData);
		}
		if (BattleUI.Instance.ShowDataEnemy == this)
		{
			BattleUI.Instance.ShowDataEnemyBuff.ChangeBuffParam(buffData);
		}
	}

	public virtual BattleCollisionUtil.CheckInRangeResult CheckDamageCollision(BattleCharacterBase attacker, BattleShape shape, Vector3 centerPos, int shapeSign)
	{
		// A dodging character is hit if either its current position or m_MoveStartPos falls in the
		// attack shape; the start-position result is returned when the current one misses.
		if (Invalid == BattleDefine.INVALID_TYPE.DODGE) 
		{
			var real = BattleCollisionUtil.CheckInRangeWithPoint(attacker, transform.position, DamageBodySize, DamageBodyHeight, shape, centerPos, attacker.LastAttackCenterPos, shapeSign);
			if (real.IsHit)
			{
				return real;
			}
			else
			{
				var virtualRes = BattleCollisionUtil.CheckInRangeWithPoint(attacker, m_MoveStartPos, DamageBodySize, DamageBodyHeight, shape, centerPos, attacker.LastAttackCenterPos, shapeSign);
				return virtualRes;
			}
		}
		else
		{
			return BattleCollisionUtil.CheckInRangeWithPoint(attacker, transform.position, DamageBodySize, DamageBodyHeight, shape, centerPos, attacker.LastAttackCenterPos, shapeSign);
		}
	}

	public virtual Vector3 GetCoopDamagePos(Vector3 attackerPos, int sign)
	{
		// Added height is capped at 0.6; for example a body height of 1.2 adds 0.6 and a height of
		// 0.4 adds 0.4.
		return GetHomingTargetPos(attackerPos, sign) + new Vector3(0, Mathf.Min(DamageBodyHeight, 0.6f), 0);
	}

	public virtual bool HasHomingTargetPos ()
	{
		return false;
	}
	public virtual Vector3 GetHomingTargetPos(Vector3 attackerPos, int sign = 0)
	{
		return transform.position;
	}

	protected virtual void OnAttackHit(BattleCharacterBase target, BattleDamageUtili.DamageResult damageRes, bool isDamageAttack)
	{
		m_LastTarget = target;
	}

	/// <summary>
	/// Returns the last hit target only while it is alive, so dead targets are forgotten without
	/// clearing the field.
	/// </summary>
	BattleCharacterBase LastTarget
	{
		get
		{
			if (m_LastTarget != null && m_LastTarget.IsDead == false)
			{
				return m_LastTarget;
			}
			return null;
		}
	}

	public virtual bool IsTargetable()
	{
		return true;
	}

	public void Suicide()
	{
		// Already-dead characters are left alone so the death mode does not restart.
		if (IsDead)
		{
			return;
		}
		Hp = 0;
		ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY);
	}

	/// <summary>
	/// Restores full HP, clears the deadly flag, reopens the mini HP bar and returns to WAIT.
	/// </summary>
	public virtual void ChargeMax()
	{
		Hp = MaxHp;
		IsDeadly = false;
		BattleUiMiniHp.Open();
		BattleUiMiniHp.Show(Vector3.zero);
		ModeChange(BattleDefine.CHARA_MODE.WAIT);
	}

	public virtual void OnDodge(BattleCharacterBase attacker)
	{
	}

	#region Buff
	public Color GetBgColor()
	{
		Color res = Color.white;
		if (Buff == null)
		{
			return res;
		}
		// Scans from the end, so the last background-colour buff in the list wins; missing channel
		// parameters default to 0.5.
		for (int i = Buff.BuffList.Count - 1; i >= 0; i--)
		{
			BattleBuffData buff = Buff.BuffList[i];
			if (!buff.BuffId.IsBgColorBuff())
			{
				continue;
			}

			res = new Color(buff.TryGetFloatParam(0, 0.5f), buff.TryGetFloatParam(1, 0.5f), buff.TryGetFloatParam(2, 0.5f));
			break;
		}
		return res;
	}
	#endregion

	/// <summary>
	/// Exact string match against Races; a null list means no race matches.
	/// </summary>
	public bool IsRace(string race)
	{
		if (Races == null)
		{
			return false;
		}
		foreach (string r in Races)
		{
			if (r == race)
			{
				return true;
			}
		}
		return false;
	}

	protected virtual void SuperSkillSuccess(BattleDefine.CHARA_MODE motion)
	{

	}

	protected virtual void SetNextChargeLimit(int a_coins)
	{

	}

	protected virtual bool IsCoinEnough(int a_NextChargeNeedCoins = 0)
	{
		return false;
	}

	/// <summary>
	/// Takes the head of m_RandomTable, shifts the rest forward one slot and puts the taken value
	/// at the end, so the table cycles. It needs at least one entry.
	/// </summary>
	public float PopRandomTable()
	{
		float ret = m_RandomTable[0];
		for (int i = 1; i < m_RandomTable.Length; i++)
		{
			m_RandomTable[i - 1] = m_RandomTable[i];
		}
		m_RandomTable[m_RandomTable.Length - 1] = (int)ret;
		return ret;
	}

	private void CreateBulletByBuff(BattleBuffData buff, BattleCharacterBase attacker, Transform bulletParent)
	{
		// Parameter 0 is read both as the effect id string and as the bullet id number, with 100
		// as the fallback id.
		string effect_id = buff.TryGetStringParam(0);
		int bullet_id = (int)buff.TryGetFloatParam(0, 100);
		if (!string.IsNullOrEmpty(effect_id))
		{
			BattleBullet bullet = null;
			if (m_BattleBulletPool != null)
			{
				bullet = m_BattleBulletPool.GetBullet(effect_id);
			}
			// With no pooled bullet a new instance is created, and PoolNum 0 marks it as not
			// coming from a pool.
			if (bullet == null)
			{
				BattleBullet effect = SQ_BattleCtrl.Instance.EffectManager.GetBulletPrefab(effect_id);
				bullet = UnityEngine.Object.Instantiate<BattleBullet>(effect);
				bullet.PoolNum = 0;
			}

			bullet.transform.SetParent(bulletParent, false);
			// Player-side attackers (IsAttackEnable) produce player bullets; all others produce
			// enemy bullets.
			bullet.InitByBuff(
				attacker.IsAttackEnable ? CHARACTER_TYPE.PLAYER_BULLET : CHARACTER_TYPE.ENEMY_BULLET,
				attacker,
				buff.RootBattleSkill,
				buff.IsRootSuperSkill,
				null,
				IsLeft,
				transform.position,
				effect_id,
				0,
				bullet_id,
				OnDeadEndBullet ,
				effect_id);
			// The bullet is tracked both by this character and by the battle controller.
			BulletList.Add(bullet);
			SQ_BattleCtrl.Instance.AddBullet(bullet);
		}
	}

	/// <summary>
	/// In co-op, returns the first other party member, in index order, whose first leader skill is
	/// not a copy skill. If all of them copy, it returns the last one seen. Outside co-op it
	/// returns the helper's character if it differs from this one, otherwise an empty string.
	/// </summary>
	public string GetCopiedLeaderSkillCharaID()
	{
		if (SQ_BattleCtrl.Instance.IsCoop)
		{
			string lastPlayerCharaId = string.Empty;
		    for (int i = 0; i < SVO.battle_coop_party.PlayerNum; i++)
		    {
		        // sub_players is searched by index, and the main player is checked only when no
		        // other sub player fills that slot.
		        var player = SVO.battle_coop_party.sub_players.Find( x => x.index == i );
		        if ( player != null && Id != player.chara.chara_id )
		        {
		        	if (!player.chara.IsCopyLeaderSkill(player.chara.m_chara_leader_skill_level_mast_VOs[0]))
		            {
		                return player.chara.chara_id;
		            }
		            else
					{
						lastPlayerCharaId = player.chara.chara_id;
					}
		        }
		        else if ( Id != SVO.battle_coop_party.player.chara.chara_id && SVO.battle_coop_party.player.index == i )
				{
					if (!SVO.battle_coop_party.player.chara.IsCopyLeaderSkill(SVO.battle_coop_party.player.chara.m_chara_leader_skill_level_mast_VOs[0]))
					{
						return SVO.battle_coop_party.player.chara.chara_id;
					}
					else
					{
						lastPlayerCharaId = SVO.battle_coop_party.player.chara.chara_id;
					}
				}
		    }
		    return lastPlayerCharaId;
		}
		if (SVO.battle_helper != null && Id != SVO.battle_helper.m_HelperChara.chara_id)
		{
		    return SVO.battle_helper.m_HelperChara.chara_id;
		}
		return string.Empty;
	}

	#region episodeTail

	/// <summary>
	/// Motion data picks the mode: Spd as a percentage (Spd 150 gives 1.5 times GameTimeScale),
	/// triple that, a fixed-length mode, or the raw AnimeSpeed factor.
	/// </summary>
	public float AnimeSpeed
	{
		get
		{
			if (m_BattleMotionData == null)
			{
				return GameTimeScale;
			}
			if (m_BattleMotionData.IsAnimeSpeedStatus)
			{
				return GameTimeScale * Spd / 100;
			}
			if (m_BattleMotionData.IsAnimeSpeedStatus3)
			{
				return GameTimeScale * Spd / 100 * 3;
			}
			// In the fixed-length mode the current track is stretched to last ConstAnimeSpeedTime;
			// for example endTime 2.5 with a time of 5 gives 0.5 times GameTimeScale.
			if (ConstAnimeSpeedTime > 0f)
			{
				float timeToEnd = ConstAnimeSpeedTime;
				if (m_Anim != null && m_Anim.state != null)
				{
					Spine.TrackEntry current = m_Anim.state.GetCurrent(0);
					if(current != null)
					{
						return GameTimeScale * current.endTime / timeToEnd;
					}
				}
				// Without a current track the speed falls back to 1, ignoring GameTimeScale.
				return 1;
			}
			else
			{
				return GameTimeScale * m_BattleMotionData.AnimeSpeed;
			}
		}
	}

	float ConstAnimeSpeedTime
	{
		get
		{
			// AnimeSpeed values from -20 up to but not including -10 encode a duration; for
			// example -15 becomes 5.
			if (m_BattleMotionData != null && -20f <= m_BattleMotionData.AnimeSpeed && m_BattleMotionData.AnimeSpeed < -10f)
			{
				return -m_BattleMotionData.AnimeSpeed - 10;
			}
			return 0f;
		}
	}

	static float GetAnimEndCount(SkeletonAnimation anim)
	{
		if (anim != null && anim.state != null)
		{
			Spine.TrackEntry current = anim.state.GetCurrent(0);
			if (current != null)
			{
				// Time left on track 0, clamped so it never goes below zero.
				return Mathf.Max(current.EndTime - current.Time, 0);
			}
		}
		return 0f;
	}
	public virtual bool IsResetOnChangeAnim
	{
		get
		{
			return true;
		}
	}
	public void PreInitAnim(GameObject animPrefab, string skin_name = null)
	{
		// The flag is set only after InitAnim returns.
		InitAnim(animPrefab, skin_name, BattleDefine.SHADER_TYPE.NORMAL, "null");
		m_IsPreInitAnim = true;
	}

	#endregion
}
