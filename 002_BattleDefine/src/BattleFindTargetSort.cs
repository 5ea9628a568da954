/*
 * Filters and ranks candidate targets for the parent character's homing move by comparing one
 * candidate against the best found so far. HomingCompare returns 1 to reject a candidate. It
 * returns -1 only if the candidate passes the state, buff, facing, map-area, shape and
 * homing-range checks and FindTargetCompare prefers it. FindTargetCompare first limits candidates
 * to the character that the target type names. It then ranks plain gimmicks below others and
 * breaks ties by HP or squared distance. One instance serves one search: once the previous target
 * is accepted under LOW_RANGE, m_IsLastTarget makes every later call return 1.
 */
using BattleDefine;
public class BattleFindTargetSort
{
	private BattleCharacterBase m_Parent;

	private BattleMoveData m_BattleMoveData;

	private BattleAttackData m_EnableAttackData;

	private bool m_IsLastTarget;

	private BattleCharacterBase m_LastTarget;

	public BattleFindTargetSort(BattleCharacterBase parent, BattleMoveData battleMoveData, BattleAttackData enableAttackData, BattleCharacterBase lastTarget)
	{
		this.m_Parent = parent;
		this.m_BattleMoveData = battleMoveData;
		this.m_EnableAttackData = enableAttackData;
		this.m_IsLastTarget = false;
		this.m_LastTarget = lastTarget;
	}

	/// <summary>
	/// Returns -1 when target should replace currentTarget, 1 when it should not, and 0 only when
	/// both are null. A tie from FindTargetCompare also gives 1, so the earlier candidate wins.
	/// </summary>
	public int HomingCompare(BattleCharacterBase target, BattleCharacterBase currentTarget)
	{
		if (target == null && currentTarget == null)
		{
			return 0;
		}
		if (target == null && currentTarget != null)
		{
			return 1;
		}
		// Lock-on jumps reject only dead candidates here. Other moves reject all-invalid
		// candidates that are dead or that the move may not target.
		if (this.m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.JUMP_TO_LOCK_TARGET)
		{
			if (target.IsDead || this.m_IsLastTarget)
			{
				return 1;
			}
		}
		else if ((target.IsAllInvalid && (target.IsDead || !this.m_BattleMoveData.IsTargetingInvalidEnable)) || this.m_IsLastTarget)
		{
			return 1;
		}
		if (target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.INVALID_MELEE))
		{
			return 1;
		}
		// Unless the move may turn back, candidates behind the facing direction are dropped. With
		// MoveSign -1, parent x 5 and homing point x 2, (2-5)*-1 = 3 is ahead and kept.
		if (!this.m_BattleMoveData.IsHomingReturn && (target.GetHomingTargetPos(this.m_Parent.transform.position, this.m_Parent.MoveSign).x - this.m_Parent.transform.position.x) * (float)this.m_Parent.MoveSign < 0f)
		{
			return 1;
		}
		bool isLastTarget = false;
		// Under LOW_RANGE the previous target skips ranking so it stays preferred, but it must
		// still pass the area, shape and range checks below.
		if (target == this.m_LastTarget && this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.LOW_RANGE)
		{
			isLastTarget = true;
		}
		else if (this.FindTargetCompare(target, currentTarget) >= 0)
		{
			return 1;
		}
		// The first string parameter can limit targets to the move area, either excluding or
		// including walls. The SERCH_TARGET_OUT_MAP_AREA buff exempts a candidate.
		if (this.m_BattleMoveData.TryGetStringParam(0, string.Empty) == "InBattleMapAreaOnly" && !target.Buff.IsBuff(BattleDefine.BUFF_ID.SERCH_TARGET_OUT_MAP_AREA) && !SQ_BattleCtrl.Instance.Map.IsInMoveAreaAndOutWall(target.transform.position, 0f))
		{
			return 1;
		}
		if (this.m_BattleMoveData.TryGetStringParam(0, string.Empty) == "InBattleMapAreaContainWall" && !target.Buff.IsBuff(BattleDefine.BUFF_ID.SERCH_TARGET_OUT_MAP_AREA) && !SQ_BattleCtrl.Instance.Map.IsInMoveArea(target.transform.position))
		{
			return 1;
		}
		BattleShape shape = this.m_BattleMoveData.Shape;
		if (!BattleCollisionUtil.CheckInRangeWithPoint(this.m_Parent, target.transform.position, target.DamageBodySize, target.DamageBodyHeight, shape, this.m_Parent.transform.position, this.m_Parent.transform.position, this.m_Parent.MoveSign).IsHit)
		{
			return 1;
		}
		if (!this.m_Parent.CheckHomingRange(target, this.m_BattleMoveData, this.m_EnableAttackData))
		{
			return 1;
		}
		// Set only after every check passed, so a previous target that left range does not lock
		// the search.
		if (isLastTarget)
		{
			this.m_IsLastTarget = true;
		}
		return -1;
	}

	/// <summary>
	/// Returns 1 to reject target, -1 to prefer it, or 0 on a tie. The first checks filter by
	/// target type, and the later ones rank against currentTarget.
	/// </summary>
	private int FindTargetCompare(BattleCharacterBase target, BattleCharacterBase currentTarget)
	{
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.DAMAGE_TARGET)
		{
			BattleCharacterBase damageRootAttacker = this.m_Parent.DamageRootAttacker;
			if (target != damageRootAttacker)
			{
				return 1;
			}
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.DAMAGE_ROOT_PARENT_TARGET && this.m_Parent.RootParent != null)
		{
			BattleCharacterBase damageRootAttacker = this.m_Parent.RootParent.DamageRootAttacker;
			if (target != damageRootAttacker)
			{
				return 1;
			}
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.DODGE_TARGET)
		{
			BattlePlayer battlePlayer = this.m_Parent as BattlePlayer;
			if (battlePlayer != null && battlePlayer.DodgeAttacker != null && target != battlePlayer.DodgeAttacker)
			{
				return 1;
			}
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.DAMAGE_TARGET_DUMMY)
		{
			BattleCharacterBase battleCharacterBase = this.m_Parent.DamageRootAttacker;
			if (this.m_Parent.DamageAttacker != null && this.m_Parent.DamageAttacker.IsFakeClone)
			{
				battleCharacterBase = this.m_Parent.DamageAttacker;
			}
			if (target != battleCharacterBase)
			{
				return 1;
			}
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.DAMAGE_ROOT_PARENT_TARGET_DUMMY && this.m_Parent.RootParent != null)
		{
			BattleCharacterBase rootParent = this.m_Parent.RootParent;
			BattleCharacterBase battleCharacterBase;
			if (rootParent.DamageAttacker != null && rootParent.DamageAttacker.IsFakeClone)
			{
				battleCharacterBase = rootParent.DamageAttacker;
			}
			else
			{
				battleCharacterBase = rootParent.DamageRootAttacker;
			}
			if (target != battleCharacterBase)
			{
				return 1;
			}
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.GIMMICK_BLOCK_BOX && target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK && !target.Buff.IsBuff(BattleDefine.BUFF_ID.IS_GIMMICK_BLOCK_BOX))
		{
			return 1;
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.DAMAGE_TARGET_DOWN && !target.Mode.IsNotWakeDown())
		{
			return 1;
		}
		// With nothing chosen yet, any candidate that passed the filters wins.
		if (currentTarget == null)
		{
			return -1;
		}
		// Plain gimmicks, meaning neither battle-condition gimmicks nor fake clones, lose to any
		// other kind; the check after the next one is the mirror case.
		if (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK && !target.IsBattleConditionGimmick && !target.IsFakeClone && currentTarget != null && (currentTarget.CharacterType != BattleCharacterBase.CHARACTER_TYPE.GIMMICK || currentTarget.IsBattleConditionGimmick || currentTarget.IsFakeClone))
		{
			return 1;
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.HIGH_HP && !target.IsBossEnemy && !target.IsBattleConditionGimmick && !target.IsFakeClone && currentTarget != null && (currentTarget.IsBossEnemy || currentTarget.IsBattleConditionGimmick || currentTarget.IsFakeClone))
		{
			return 1;
		}
		if ((target.CharacterType != BattleCharacterBase.CHARACTER_TYPE.GIMMICK || target.IsBattleConditionGimmick || target.IsFakeClone) && currentTarget != null && currentTarget.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK && !currentTarget.IsBattleConditionGimmick && !currentTarget.IsFakeClone)
		{
			return -1;
		}
		if (this.m_BattleMoveData.TargetType == BattleDefine.ENEMY_AI_TARGET.HIGH_HP && (target.IsBossEnemy || target.IsBattleConditionGimmick || target.IsFakeClone) && currentTarget != null && !currentTarget.IsBossEnemy && !currentTarget.IsBattleConditionGimmick && !currentTarget.IsFakeClone)
		{
			return -1;
		}
		// Remaining ties are broken per target type. Types not listed return -1, so the latest
		// candidate wins.
		switch (this.m_BattleMoveData.TargetType)
		{
		case BattleDefine.ENEMY_AI_TARGET.LOW_RANGE:
		case BattleDefine.ENEMY_AI_TARGET.GIMMICK_BLOCK_BOX:
		case BattleDefine.ENEMY_AI_TARGET.DAMAGE_TARGET_DOWN:
			return this.CompareRange(target, currentTarget);
		case BattleDefine.ENEMY_AI_TARGET.HIGH_RANGE:
			return this.CompareRange(target, currentTarget) * -1;
		case BattleDefine.ENEMY_AI_TARGET.HIGH_HP:
		{
			// Negated so that higher HP ranks first: target 80 against current 50 gives 1, then
			// -1, so the target is preferred. Equal HP and MaxHp fall back to nearest.
			int hpOrder = this.CompareHp(target, currentTarget) * -1;
			if (hpOrder != 0)
			{
				return hpOrder;
			}
			return this.CompareRange(target, currentTarget);
		}
		case BattleDefine.ENEMY_AI_TARGET.LOW_HP:
		{
			int hpOrder = this.CompareHp(target, currentTarget);
			if (hpOrder != 0)
			{
				return hpOrder;
			}
			return this.CompareRange(target, currentTarget);
		}
		}
		return -1;
	}

	/// <summary>
	/// Fake clones are compared by their root parent's Hp and MaxHp. MaxHp only breaks ties on Hp.
	/// </summary>
	private int CompareHp(BattleCharacterBase target, BattleCharacterBase currentTarget)
	{
		if (target.IsFakeClone && target.RootParent != null)
		{
			target = target.RootParent;
		}
		if (currentTarget.IsFakeClone && currentTarget.RootParent != null)
		{
			currentTarget = currentTarget.RootParent;
		}
		if (target.Hp < currentTarget.Hp)
		{
			return -1;
		}
		if (target.Hp > currentTarget.Hp)
		{
			return 1;
		}
		if (target.MaxHp < currentTarget.MaxHp)
		{
			return -1;
		}
		if (target.MaxHp > currentTarget.MaxHp)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Squared distances keep the order without a square root: 3 units away (9) beats 4 units away
	/// (16) with -1.
	/// </summary>
	private int CompareRange(BattleCharacterBase target, BattleCharacterBase currentTarget)
	{
		float targetSqrDistance = (target.transform.position - this.m_Parent.transform.position).sqrMagnitude;
		float currentSqrDistance = (currentTarget.transform.position - this.m_Parent.transform.position).sqrMagnitude;
		if (targetSqrDistance < currentSqrDistance)
		{
			return -1;
		}
		if (targetSqrDistance > currentSqrDistance)
		{
			return 1;
		}
		return 0;
	}
}
