/*
 * Battle geometry helpers that pick targets by region flags and test whether they fall inside
 * attack shapes, plus helpers that pick random points within those shapes. FindNearTarget and
 * FindTargets walk the players, enemies and gimmicks held by the SQ_BattleCtrl singleton.
 * FindTargets runs each candidate through FindTargets_One's filters and then the target's own
 * CheckDamageCollision. FindNearTarget instead calls CheckInRange, which hands off to
 * CheckInRangeWithPoint. The random-position helpers draw through GetTableRandomRange, from either
 * UnityEngine.Random or a character's random table.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BattleCollisionUtil {
	/// <summary>
	/// Result of a shape test. The one-argument constructor leaves Pos at zero, and the code uses
	/// it for misses; hits carry the contact point.
	/// </summary>
	public struct CheckInRangeResult {
		public bool IsHit;
		public Vector3 Pos;

		public CheckInRangeResult (bool isHit) {
			IsHit = isHit;
			Pos = Vector3.zero;
		}

		public CheckInRangeResult (bool isHit, Vector3 pos) {
			IsHit = isHit;
			Pos = pos;
		}
	}

	/// <summary>
	/// Caller-supplied predicate that FindTargets_One applies to each candidate before the
	/// collision test; returning false drops the candidate. It is invoked without a null check.
	/// </summary>
	public delegate bool FindTargetsFunction (BattleCharacterBase enemy);

	/// <summary>
	/// One found target and the point where the shape met it; entries appended directly (MY_PET,
	/// SELF, BACK_GROUND_PLAYERS, ROOT_PARENT_ONLY) carry the target's transform position instead.
	/// </summary>
	public struct FindTargetsResult {
		public BattleCharacterBase	Target;
		public Vector3				Pos;

		public FindTargetsResult (BattleCharacterBase Target, Vector3 Pos) {
			this.Target = Target;
			this.Pos = Pos;
		}
	}

	/// <summary>
	/// ターゲット探し
	/// </summary>
	/// <returns>見つからなかった場合はnull</returns>
	public static BattleCharacterBase FindNearTarget (BattleCharacterBase attacker, BattleShape shape, BattleDefine.REGION targetRegion, BattleCharacterBase beforeTarget) {
		// Picks the closest in-range candidate by squared distance from the attacker, scanning
		// players, then enemies, then gimmicks. The 999 start value never filters anything,
		// because distance is only compared once ret is set. A later candidate at equal distance
		// replaces an earlier one, since only strictly greater distances are skipped.
		BattleCharacterBase	ret = null;
		float				dis = 999.0f;
		// SELF wins outright: the attacker is returned with no range test and no search.
		if ((targetRegion & BattleDefine.REGION.SELF) == BattleDefine.REGION.SELF) {
			ret = attacker;
			dis = 0.0f;
			return ret;
		}

		if ((targetRegion & BattleDefine.REGION.PLAYER) == BattleDefine.REGION.PLAYER) {
			for (int i = 0; i < SQ_BattleCtrl.Instance.FieldPlayers.Count; i++) {
				BattlePlayer	player = SQ_BattleCtrl.Instance.FieldPlayers[i];
				if (player.IsAllInvalid) {
					continue;
				}
				float dis2;
				// Giving the previous target -1 makes it beat every real squared distance, so it
				// is kept while it stays in range and later candidates cannot displace it.
				if (player == beforeTarget) {
					dis2 = -1.0f;
				} else {
					dis2 = (attacker.transform.position - player.transform.position).sqrMagnitude;

				}
				// The distance check comes before CheckInRange, so farther candidates skip the
				// shape test.
				if (ret != null && dis2 > dis) {
					continue;
				}

				if (!CheckInRange(attacker, shape, player).IsHit) {
					continue;
				}

				ret = player;
				dis = dis2;
			}
		}
		if ((targetRegion & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY) {
			for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++) {
				BattleEnemy	enemy = SQ_BattleCtrl.Instance.Enemies[i];
				if (enemy.IsAllInvalid) {
					continue;
				}
				float dis2;
				if (enemy == beforeTarget) {
					dis2 = -1.0f;
				} else {
					dis2 = (attacker.transform.position - enemy.transform.position).sqrMagnitude;

				}
				if (ret != null && dis2 > dis) {
					continue;
				}

				if (!CheckInRange(attacker, shape, enemy).IsHit) {
					continue;
				}

				ret = enemy;
				dis = dis2;
			}
		}
		for (int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; i++) {
			BattleGimmick	gimmicks = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
			// Gimmicks have no region branch of their own; each is kept when any bit of its own
			// Region overlaps the requested flags.
			if ((gimmicks.Region & targetRegion) == 0) {
				continue;
			}
			if (gimmicks.IsAllInvalid) {
				continue;
			}
			float dis2;
			if (gimmicks == beforeTarget) {
				dis2 = -1.0f;
			} else {
				dis2 = (attacker.transform.position - gimmicks.transform.position).sqrMagnitude;

			}
			if (ret != null && dis2 > dis) {
				continue;
			}

			if (!CheckInRange(attacker, shape, gimmicks).IsHit) {
				continue;
			}

			ret = gimmicks;
			dis = dis2;
		}
		return ret;
	}

	public static List<FindTargetsResult> FindTargets (BattleCharacterBase attacker, BattleDefine.SHAPE_TARGET shapeTarget, BattleShape shape, BattleDefine.REGION targetRegion, FindTargetsFunction func) {
		// Fills and returns the shared BattleFindTargetsCache list, so a later call through this
		// overload clears the previous result; copy it if it must outlive the next search.
		List<FindTargetsResult>	ret = SQ_BattleCtrl.Instance.BattleFindTargetsCache;
		return FindTargets(attacker, shapeTarget, shape, targetRegion, func, ref ret);
	}

	public static List<FindTargetsResult> FindTargets (BattleCharacterBase attacker, BattleDefine.SHAPE_TARGET shapeTarget, BattleShape shape, BattleDefine.REGION targetRegion, FindTargetsFunction func, ref List<FindTargetsResult> list, FindTargetsFunction selfTargetFunc = null) {
		// Results accumulate in the given list in the order of the region blocks below. The enemy,
		// gimmick, player, homing and hit-list blocks go through FindTargets_One. MY_PET, SELF,
		// BACK_GROUND_PLAYERS and ROOT_PARENT_ONLY are appended without the shape test or func.
		// AI_HEAL_TARGET runs only the collision test.
		int		shapeSign = attacker.MoveSign;
		Vector3	centerPos = BattleUtili.GetShapeTargetPos(attacker, shapeTarget);

		list.Clear();

		if ((targetRegion & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY) {
			for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++) {
				BattleEnemy	enemy = SQ_BattleCtrl.Instance.Enemies[i];
				FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, enemy);
			}
		}
		if ((targetRegion & BattleDefine.REGION.ENEMY_GIMMICK) == BattleDefine.REGION.ENEMY_GIMMICK) {
			for (int i = 0; i < SQ_BattleCtrl.Instance.Map.EnemyGimmicks.Count; i++) {
				BattleGimmick	gimmick = SQ_BattleCtrl.Instance.Map.EnemyGimmicks[i];
				FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, gimmick);
			}
		}
		if ((targetRegion & BattleDefine.REGION.PLAYER) == BattleDefine.REGION.PLAYER ||
			(targetRegion & BattleDefine.REGION.CRTL_PLAYER_ONLY) == BattleDefine.REGION.CRTL_PLAYER_ONLY) {
			for (int i = 0; i < SQ_BattleCtrl.Instance.FieldPlayers.Count; i++) {
				BattlePlayer	player = SQ_BattleCtrl.Instance.FieldPlayers[i];

				// With CRTL_PLAYER_ONLY set, only the controlled player,
				// SQ_BattleCtrl.Instance.Player, survives from the field players.
				if ((targetRegion & BattleDefine.REGION.CRTL_PLAYER_ONLY) == BattleDefine.REGION.CRTL_PLAYER_ONLY) {
					if (player != SQ_BattleCtrl.Instance.Player) {
						continue;
					}
				}

				FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, player);
			}
		}
		if ((targetRegion & BattleDefine.REGION.PLAYER_GIMMICK) == BattleDefine.REGION.PLAYER_GIMMICK) {
			for (int i = 0; i < SQ_BattleCtrl.Instance.Map.PlayerGimmicks.Count; i++) {
				BattleGimmick	gimmick = SQ_BattleCtrl.Instance.Map.PlayerGimmicks[i];
				FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, gimmick);
			}
		}
		if ((targetRegion & BattleDefine.REGION.MY_PET) == BattleDefine.REGION.MY_PET) {
			BattlePlayer	player = attacker as BattlePlayer;
			// The shadow player is added only when it has not already been listed by an earlier
			// block.
			if (player != null && player.ShadowAvater != null && !list.Exists(x => (x.Target == player.ShadowAvater.ShadowPlayer))) {
				list.Add(new FindTargetsResult(player.ShadowAvater.ShadowPlayer, player.ShadowAvater.ShadowPlayer.transform.position));
			}
		}
		if ((targetRegion & BattleDefine.REGION.SELF) == BattleDefine.REGION.SELF) {
			if (!list.Exists(x => (x.Target == attacker))) {
				// selfTargetFunc, not func, gates SELF, BACK_GROUND_PLAYERS and ROOT_PARENT_ONLY;
				// null means accept.
				if (selfTargetFunc == null || selfTargetFunc(attacker)) {
					list.Add(new FindTargetsResult(attacker, attacker.transform.position));
				}
			}
		}
		if ((targetRegion & BattleDefine.REGION.BACK_GROUND_PLAYERS) == BattleDefine.REGION.BACK_GROUND_PLAYERS) {
			// Background players are appended without checking the list for an existing entry.
			for (int i = 0; i < SQ_BattleCtrl.Instance.BackGroundPlayers.Count; i++) {
				BattlePlayer	player = SQ_BattleCtrl.Instance.BackGroundPlayers[i];
				if (selfTargetFunc == null || selfTargetFunc(player)) {
					list.Add(new FindTargetsResult(player, player.transform.position));
				}
			}
		}
		if ((targetRegion & BattleDefine.REGION.ONLY_HOMING_TARGET) == BattleDefine.REGION.ONLY_HOMING_TARGET && attacker.HomingTarget != null) {
			// The homing target is not checked against existing entries, so it can appear again if
			// an earlier block already added it.
			FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, attacker.HomingTarget);
		}
		if ((targetRegion & BattleDefine.REGION.AI_HEAL_TARGET) == BattleDefine.REGION.AI_HEAL_TARGET) {
			BattleEnemy	enemy = attacker as BattleEnemy;
			// Only an enemy attacker qualifies, and only when its current TargetCharacter carries
			// the ENEMY region bit; the collision uses the same center and sign as the other
			// blocks.
			if (enemy != null && enemy.TargetCharacter != null && (enemy.TargetCharacter.Region & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY) {
				BattleCollisionUtil.CheckInRangeResult	colResult = enemy.TargetCharacter.CheckDamageCollision(attacker, shape, centerPos, shapeSign);
				if (colResult.IsHit) {
					list.Add(new FindTargetsResult(enemy.TargetCharacter, colResult.Pos));
				}
			}
		}
		if ((targetRegion & BattleDefine.REGION.PARENT_HIT_TARGET) == BattleDefine.REGION.PARENT_HIT_TARGET) {
			// Candidates come from the root parent's attack collider hit list; nulls and targets
			// already listed are skipped before the usual filters run.
			List<BattleCharacterBase>	hitList = attacker.RootParent.AttackCollider.HitList;
			for (int i = 0; i < hitList.Count; i++) {
				BattleCharacterBase	chara = hitList[i];
				if (chara == null) {
					continue;
				}
				bool	bExist = false;
				for (int j = 0; j < list.Count; j++) {
					if (list[j].Target == chara) {
						bExist = true;
						break;
					}
				}
				if (bExist) {
					continue;
				}
				FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, chara);
			}
		}
		if ((targetRegion & BattleDefine.REGION.PLAYER_HIT_TARGET) == BattleDefine.REGION.PLAYER_HIT_TARGET) {
			// Same as the parent block, but reads the attacker's own collider OldHitList.
			List<BattleCharacterBase>	hitList = attacker.AttackCollider.OldHitList;
			for (int i = 0; i < hitList.Count; i++) {
				BattleCharacterBase	chara = hitList[i];
				if (chara == null) {
					continue;
				}
				bool	bExist = false;
				for (int j = 0; j < list.Count; j++) {
					if (list[j].Target == chara) {
						bExist = true;
						break;
					}
				}
				if (bExist) {
					continue;
				}
				FindTargets_One(attacker, shapeTarget, shape, targetRegion, func, ref list, shapeSign, centerPos, chara);
			}
		}
		if ((targetRegion & BattleDefine.REGION.ROOT_PARENT_ONLY) == BattleDefine.REGION.ROOT_PARENT_ONLY) {
			// The root parent is appended at its own position, with no shape test and no duplicate
			// check.
			if (selfTargetFunc == null || selfTargetFunc(attacker.RootParent)) {
				list.Add(new FindTargetsResult(attacker.RootParent, attacker.RootParent.transform.position));
			}
		}
		return list;
	}

	static void FindTargets_One (	BattleCharacterBase attacker, BattleDefine.SHAPE_TARGET shapeTarget, BattleShape shape, BattleDefine.REGION targetRegion,
									FindTargetsFunction func, ref List<FindTargetsResult> list, int shapeSign, Vector3 centerPos, BattleCharacterBase target) {
		// Each flag-based exclusion returns early without adding anything. func runs only after
		// all of them pass, and the collision test runs only after func accepts.
		if ((targetRegion & BattleDefine.REGION.NOT_SELF) == BattleDefine.REGION.NOT_SELF && target == attacker) {
			return;
		}
		if ((targetRegion & BattleDefine.REGION.NOT_THROWN) == BattleDefine.REGION.NOT_THROWN && target.IsThrown) {
			return;
		}
		if ((targetRegion & BattleDefine.REGION.NOT_PARENT) == BattleDefine.REGION.NOT_PARENT && target == attacker.RootParent) {
			return;
		}
		// Skips a target whose SAME_ATTACK_INVALID buff (the entry chosen by GetBuffDataTimeMin)
		// names this attacker in its first string parameter.
		if ((targetRegion & BattleDefine.REGION.NOT_SAME_ATTACK_INVALID_OTHER_ONLY) == BattleDefine.REGION.NOT_SAME_ATTACK_INVALID_OTHER_ONLY
			&& target.Buff != null
			&& target.Buff.IsBuff(BattleDefine.BUFF_ID.SAME_ATTACK_INVALID)
			&& target.Buff.GetBuffDataTimeMin(BattleDefine.BUFF_ID.SAME_ATTACK_INVALID).TryGetStringParam(0, string.Empty) == attacker.name) {
			return;
		}
		if (!func(target)) {
			return;
		}
		BattleCollisionUtil.CheckInRangeResult	colResult = target.CheckDamageCollision(attacker, shape, centerPos, shapeSign);
		if (!colResult.IsHit) {
			return;
		}

		// COMMON_MODE is checked after the hit test, so CheckDamageCollision still runs for
		// targets this check then rejects.
		if ((targetRegion & BattleDefine.REGION.COMMON_MODE) == BattleDefine.REGION.COMMON_MODE && !target.IsCommon) {
			return;
		}
		list.Add(new FindTargetsResult(target, colResult.Pos));
	}

	public static CheckInRangeResult CheckInRange (BattleCharacterBase attacker, BattleShape shape, BattleCharacterBase target) {
		// Unlike FindTargets, the shape is centered on the attacker's transform rather than on
		// GetShapeTargetPos, and the target's damage body size and height are used.
		int		shapeSign = attacker.MoveSign;
		Vector3	centerPos = attacker.transform.position;
		return CheckInRangeWithPoint(attacker, target.transform.position, target.DamageBodySize, target.DamageBodyHeight, shape, centerPos, attacker.LastAttackCenterPos, shapeSign);
	}

	public static CheckInRangeResult CheckInRangeWithPoint (BattleCharacterBase attacker, Vector3 targetPos, float targetSize, float targetHeight, BattleShape shape, Vector3 centerPos, Vector3 lastAttackCenterPos, int shapeSign) {
		// The switches below are independent stages, and a shape type only faces the stages that
		// list it. A type matched by none of them is reported as a hit. colPos is set only by the
		// line sweep; otherwise the overlap-midpoint fallback at the end fills it.
		Vector3?	colPos = null;
		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.CIRCLE:
		case BattleDefine.ATTACK_SHAPE.TARGET_DOUGHNUT:
		case BattleDefine.ATTACK_SHAPE.TARGET_CIRCLE:
		case BattleDefine.ATTACK_SHAPE.FAN:
		case BattleDefine.ATTACK_SHAPE.FAN_INPUT_AGNLE3D:
			// Rounded-box test. The box has half-extents Size (x), Height (y) and SizeZ (z), and
			// its corners are rounded with radius innerSize, the smallest of the three. Shrinking
			// each axis by its slack and clamping at zero gives the distance to the core box.
			// Example: Size 3, SizeZ 3, Height 1 give innerSize 1 and an x slack of 2. A target
			// 3.2 away on x with size 0.5 gives dis 1.2 ≤ 1.5, a hit; at 4 away it gives 2 > 1.5,
			// a miss.
			Vector3	shapePos = centerPos + new Vector3(shape.OffsetX * shapeSign, shape.OffsetY, shape.OffsetZ);
			// The target point is raised by targetHeight, and the y slack below subtracts
			// targetHeight - targetSize. So the target reaches targetHeight vertically but only
			// targetSize horizontally.
			Vector3	pos = targetPos + new Vector3(0.0f, targetHeight, 0.0f) - shapePos;
			float	innerSize = Mathf.Min(Mathf.Min(shape.SizeZ, shape.Size), shape.Height);
			pos.x = Mathf.Abs(pos.x) - (shape.Size - innerSize);
			pos.x = Mathf.Max(pos.x, 0.0f);
			pos.y = Mathf.Abs(pos.y) - (shape.Height - innerSize) - (targetHeight - targetSize);
			pos.y = Mathf.Max(pos.y, 0.0f);
			pos.z = Mathf.Abs(pos.z) - (shape.SizeZ - innerSize);
			pos.z = Mathf.Max(pos.z, 0.0f);
			float	dis = pos.magnitude;
			if (dis > innerSize + targetSize) {
				return new CheckInRangeResult(false);
			}
			// shape.InnerSize, not the local innerSize, is the hole. A target lying wholly inside
			// it is a miss, which is what makes the doughnut.
			if (dis + targetSize < shape.InnerSize) {
				return new CheckInRangeResult(false);
			}
			break;
		}

		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.FAN:
		case BattleDefine.ATTACK_SHAPE.FAN_INPUT_AGNLE3D:
			// The angle is measured in the XZ plane from centerPos, ignoring the offset and the
			// height. Multiplying x by shapeSign makes angle 0 face the move direction for either
			// sign.
			Vector3	targetTestPos = targetPos - centerPos;
			float	angle = Mathf.Atan2(targetTestPos.z, shapeSign * targetTestPos.x) * Mathf.Rad2Deg;
			float	shapeAngle = angle - shape.AngleOffset;
			// Wrapping into -180..180 lets AngleRange act as a half-angle on each side of
			// AngleOffset.
			while (shapeAngle > 180) {
				shapeAngle -= 360;
			}
			while (shapeAngle < -180) {
				shapeAngle += 360;
			}
			if (Mathf.Abs(shapeAngle) > shape.AngleRange) {
				if (Mathf.Abs(shapeAngle) > 90) {
					return new CheckInRangeResult(false);
				}
				targetTestPos.y = 0;
				// Outside the arc but within 90 degrees, the target still hits if its radius
				// reaches the arc edge. The gap is sin(excess angle) times the horizontal
				// distance. Example: AngleRange 30, a target at 40 degrees and 2 away gives a
				// limit of about 0.35, so size 0.5 hits and size 0.3 misses.
				float	limit = Mathf.Sin((Mathf.Abs(shapeAngle) - shape.AngleRange) * Mathf.Deg2Rad) * targetTestPos.magnitude;
				if (targetSize < limit) {
					return new CheckInRangeResult(false);
				}
			}
			break;
		}
		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.FRONT_RECT:
		case BattleDefine.ATTACK_SHAPE.TARGET_FRONT_RECT:
			Vector3	shapePos = centerPos + new Vector3(shape.OffsetX * shapeSign, shape.OffsetY, shape.OffsetZ);
			Vector3	pos = targetPos + new Vector3(0.0f, targetHeight, 0.0f) - shapePos;
			// Box with half-extents Width, Height and Depth around the sign-mirrored offset,
			// widened by targetSize horizontally and by targetHeight vertically.
			if (Mathf.Abs(pos.x) > shape.Width + targetSize || Mathf.Abs(pos.y) > shape.Height + targetHeight || Mathf.Abs(pos.z) > shape.Depth + targetSize) {
				return new CheckInRangeResult(false);
			}
			break;
		case BattleDefine.ATTACK_SHAPE.ABS_RECT:
			// ABS_RECT ignores centerPos and shapeSign: the offset is a world position, and Width,
			// Height and Depth are full lengths, halved here.
			Vector3	pos2 = targetPos + new Vector3(0.0f, targetHeight, 0.0f) - new Vector3(shape.OffsetX, shape.OffsetY, shape.OffsetZ);
			if (Mathf.Abs(pos2.x) > shape.Width / 2f + targetSize || Mathf.Abs(pos2.y) > shape.Height / 2f + targetHeight || Mathf.Abs(pos2.z) > shape.Depth / 2f + targetSize) {
				return new CheckInRangeResult(false);
			}
			break;
		}

		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.LINE_TO_MOVE_3D: {
			// Sweeps the box along the segment from the previous attack center to the current one,
			// with both ends shifted by the mirrored offset.
			Vector3	offset = new Vector3((shape.OffsetX * shapeSign), shape.OffsetY, shape.OffsetZ);
			Vector3	startPos = lastAttackCenterPos + offset;
			Vector3	proj_line_point = startPos;
			Vector3	endPos = centerPos + offset;
			Vector3	targetPosWk = targetPos + new Vector3(0.0f, targetHeight, 0.0f);
			Vector3	to_pos = targetPosWk - proj_line_point;
			Vector3	line_vec = endPos - proj_line_point;
			// dot is the projection parameter along the segment. At or below 0 the start point is
			// used, at or above 1 the end point, otherwise the interpolated point. Example: start
			// (0,0,0), end (4,0,0) and a target at x 1 give dot 0.25 and the nearest point
			// (1,0,0).
			float	dot = Vector3.Dot(to_pos, line_vec) / line_vec.sqrMagnitude;
			Vector3	dis_vec;
			if (dot <= 0.0f) {
				dis_vec = to_pos;
			} else if (1.0f > dot) {
				proj_line_point = proj_line_point + line_vec * dot;
				dis_vec = targetPosWk - proj_line_point;
			} else {
				proj_line_point = endPos;
				dis_vec = targetPosWk - endPos;
			}
			// Distance from the box around the nearest point, with the same vertical allowance as
			// the rounded-box stage; a hit needs it to be within targetSize.
			dis_vec.x = Mathf.Max(0.0f, Mathf.Abs(dis_vec.x) - shape.Width);
			dis_vec.y = Mathf.Max(0.0f, Mathf.Abs(dis_vec.y) - shape.Height - (targetHeight - targetSize));
			dis_vec.z = Mathf.Max(0.0f, Mathf.Abs(dis_vec.z) - shape.Depth);
			if (dis_vec.magnitude - targetSize > 0.0f) {
				return new CheckInRangeResult(false);
			}

			// The contact point is the midpoint of the overlap between the shape box and the
			// target box on each axis. Example: box center x 0, Width 1, target x 1.5, size 1 give
			// min(1, 2.5) = 1 and max(-1, 0.5) = 0.5, so x = 0.75.
			colPos = new Vector3(
				(Mathf.Min(proj_line_point.x + shape.Width, targetPosWk.x + targetSize) + Mathf.Max(proj_line_point.x - shape.Width, targetPosWk.x - targetSize)) / 2.0f,
				(Mathf.Min(proj_line_point.y + shape.Height, targetPosWk.y + targetHeight) + Mathf.Max(proj_line_point.y - shape.Height, targetPosWk.y - targetHeight)) / 2.0f,
				(Mathf.Min(proj_line_point.z + shape.Depth, targetPosWk.z + targetSize) + Mathf.Max(proj_line_point.z - shape.Depth, targetPosWk.z - targetSize)) / 2.0f);
			} break;
		}
		if (colPos == null) {
			// Every shape other than the line sweep takes its contact point from the same overlap
			// midpoint around the mirrored-offset position, using Width, Height and Depth whatever
			// the shape type.
			Vector3	shapePos = centerPos + new Vector3(shape.OffsetX * shapeSign, shape.OffsetY, shape.OffsetZ);
			Vector3	targetPosWk = targetPos + new Vector3(0.0f, targetHeight, 0.0f);
			colPos = new Vector3(
				(Mathf.Min(shapePos.x + shape.Width, targetPosWk.x + targetSize) + Mathf.Max(shapePos.x - shape.Width, targetPosWk.x - targetSize)) / 2.0f,
				(Mathf.Min(shapePos.y + shape.Height, targetPosWk.y + targetHeight) + Mathf.Max(shapePos.y - shape.Height, targetPosWk.y - targetHeight)) / 2.0f,
				(Mathf.Min(shapePos.z + shape.Depth, targetPosWk.z + targetSize) + Mathf.Max(shapePos.z - shape.Depth, targetPosWk.z - targetSize)) / 2.0f);
		}
		return new CheckInRangeResult(true, (Vector3)colPos);
	}

	public static Vector3 GetNearPos (Vector3 attackerPos, BattleShape shape, Vector3 targetPos) {
		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.TARGET_DOUGHNUT: {
			Vector3	targetDir = targetPos - attackerPos;
			// Inside the doughnut hole, the target is reflected through the attacker, giving the
			// point at the same distance on the opposite side.
			if (targetDir.sqrMagnitude < shape.InnerSize * shape.InnerSize) {
				return attackerPos - targetDir;
			}
			return targetPos;
		}
		case BattleDefine.ATTACK_SHAPE.FAN: {
			Rect	moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
			// && binds tighter than ||. The left point (half Size toward -x) is used when the
			// attacker is at or left of the target and target.x - OffsetX is still past xMin. It
			// is also used whenever target.x + OffsetX passes xMax. Otherwise the right point is
			// returned.
			if (attackerPos.x <= targetPos.x && moveArea.xMin < targetPos.x - shape.OffsetX || moveArea.xMax < targetPos.x + shape.OffsetX) {
				return targetPos + new Vector3(-shape.Size / 2f, 0f, 0f);
			} else {
				return targetPos + new Vector3(shape.Size / 2f, 0f, 0f);
			}
		}
		default: {
			// With a positive OffsetX, the side facing the attacker is tried first, then the other
			// side. If neither is inside the move area and outside walls, it falls back to the
			// first. Example: attacker at x 0, target at x 5, OffsetX 2 tries x 3, then x 7.
			int	funcSign = attackerPos.x <= targetPos.x ? -1 : 1;
			if (SQ_BattleCtrl.Instance.Map.IsInMoveAreaAndOutWall(targetPos + new Vector3(shape.OffsetX * funcSign, 0f, 0f))) {
				return targetPos + new Vector3(shape.OffsetX * funcSign, 0f, 0f);
			} else if (SQ_BattleCtrl.Instance.Map.IsInMoveAreaAndOutWall(targetPos + new Vector3(-shape.OffsetX * funcSign, 0f, 0f))) {
				return targetPos + new Vector3(-shape.OffsetX * funcSign, 0f, 0f);
			} else {
				return targetPos + new Vector3(shape.OffsetX * funcSign, 0f, 0f);
			}
		}
		}
	}

	public static Vector3 GetRandomPos (BattleCharacterBase attacker, BattleShape shape, BattleCharacterBase target) {
		// Target-based shapes center on the target; with a null target they return the attacker's
		// position unchanged. All other types, FRONT_RECT included, center on the attacker.
		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.CIRCLE: {
			Vector3	pos = GetRandomPos(attacker.transform.position, shape, attacker.MoveSign);
			return pos;
		}
		case BattleDefine.ATTACK_SHAPE.TARGET_DOUGHNUT:
		case BattleDefine.ATTACK_SHAPE.TARGET_CIRCLE:
		case BattleDefine.ATTACK_SHAPE.TARGET_FRONT_RECT: {
			if (target != null) {
				Vector3	pos = GetRandomPos(target.transform.position, shape, target.MoveSign);
				return pos;
			}
		} break;
		case BattleDefine.ATTACK_SHAPE.ABS_RECT:
		default: {
			Vector3	pos = GetRandomPos(attacker.transform.position, shape, attacker.MoveSign);
			return pos;
		}
		}
		return attacker.transform.position;
	}

	public static Vector3 GetRandomPos (Vector3 centerPos, BattleShape shape, int shapeSign) {
		// Passing null sends every draw through UnityEngine.Random.
		return GetRandomPosForCoop(null, centerPos, shape, shapeSign);
	}

	public static Vector3 GetRandomPosForCoop (BattleCharacterBase randTableChara, Vector3 centerPos, BattleShape shape, int shapeSign) {
		switch (shape.ShapeType) {
		case BattleDefine.ATTACK_SHAPE.CIRCLE: {
			// The radius is drawn uniformly between InnerSize and Size, so points cluster toward
			// the center rather than spreading evenly by area.
			float		size = GetTableRandomRange(shape.InnerSize, shape.Size, randTableChara);
			float		angle = GetTableRandomRange(0, 2f * Mathf.PI, randTableChara);
			Vector3		startPos = centerPos + new Vector3(shape.OffsetX * shapeSign, 0.0f, 0.0f);
			Vector3		pos = startPos + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * size;
			// Circle-type results are flattened to y 0, dropping the center's height.
			pos.y = 0;
			return pos;
		}
		// TARGET_DOUGHNUT centers on centerPos with no x offset.
		case BattleDefine.ATTACK_SHAPE.TARGET_DOUGHNUT: {
			float		size = GetTableRandomRange(shape.InnerSize, shape.Size, randTableChara);
			float		angle = GetTableRandomRange(0, 2f * Mathf.PI, randTableChara);
			Vector3		pos = centerPos + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * size;
			pos.y = 0;
			return pos;
		}
		case BattleDefine.ATTACK_SHAPE.TARGET_CIRCLE: {
			float		size = GetTableRandomRange(shape.InnerSize, shape.Size, randTableChara);
			float		angle = GetTableRandomRange(0, 2f * Mathf.PI, randTableChara);
			Vector3		startPos = centerPos + new Vector3(shape.OffsetX * shapeSign, 0.0f, 0.0f);
			Vector3		pos = startPos + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * size;
			pos.y = 0;
			return pos;
		}
		case BattleDefine.ATTACK_SHAPE.ABS_RECT: {
			// Matching its hit test, ABS_RECT ignores centerPos and shapeSign: the result is the
			// world offset plus a point in a full-size rectangle.
			float	x = GetTableRandomRange(-shape.Width / 2.0f, shape.Width / 2.0f, randTableChara);
			float	z = GetTableRandomRange(-shape.Depth / 2.0f, shape.Depth / 2.0f, randTableChara);
			return new Vector3(x + shape.OffsetX, 0.0f, z + shape.OffsetZ);
		}
		case BattleDefine.ATTACK_SHAPE.FRONT_RECT:
		case BattleDefine.ATTACK_SHAPE.TARGET_FRONT_RECT: {
			// Here Width and Depth are half-extents, and shapeSign flips the offset together with
			// the random x.
			float	x = GetTableRandomRange(-shape.Width, shape.Width, randTableChara);
			float	z = GetTableRandomRange(-shape.Depth, shape.Depth, randTableChara);
			return centerPos + new Vector3((x + shape.OffsetX) * shapeSign, 0.0f, z + shape.OffsetZ);
		}
		// FAN and any other unlisted type get no spread.
		default:
			return centerPos;
		}
	}

	public static float GetTableRandomRange (float min, float max, BattleCharacterBase randTableChara) {
		// With a character, values come from its random table, so the result depends only on the
		// table and how many entries have already been popped. The popped value is divided by
		// Length - 1, so 0 maps to min and Length - 1 maps to max. Example: Length 101, value 50
		// and range 0..10 give 5.
		if (randTableChara != null) {
			float	randTableVal		= randTableChara.PopRandomTable();
			float	randTableRepVal		= (min + (randTableVal / (randTableChara.RandomTable.Length - 1)) * (max - min));
			return	randTableRepVal;
		} else {
			// Unity's float Random.Range includes both ends.
			return Random.Range(min, max);
		}
	}
}
