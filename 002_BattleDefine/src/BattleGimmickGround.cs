/*
 * Floor gimmick that cannot be hit or damaged and instead applies one configured buff to
 * characters standing in its shape. Init sets the target side, builds the buff data and shape from
 * serialized fields, and sets the animation name. Each Update attaches the buff to hittable,
 * non-flying targets inside the shape and detaches it from those that left since the previous
 * frame. ResetGimmickBuff detaches the buff from everyone hit last and clears the list.
 */
using UnityEngine;

using System.Collections.Generic;

// 地面
public class BattleGimmickGround : BattleGimmick
{
	/// <summary>
	/// あたれない状態
	/// </summary>
	public override BattleDefine.INVALID_TYPE Invalid { get { return BattleDefine.INVALID_TYPE.ALL; } }

	List<BattleCharacterBase> m_OldHitList = new List<BattleCharacterBase>();

	[SerializeField]
	BattleDefine.ATTACK_SHAPE m_ShapeType;
	[SerializeField]
	float m_ShapeParam1;
	[SerializeField]
	float m_ShapeParam2;
	[SerializeField]
	float m_ShapeParam3;
	[SerializeField]
	string m_BuffId;
	[SerializeField]
	float m_BuffParam = 0.3f;

	BattleBuffData m_OnBuff;
	BattleShape m_Shape;
	float m_Time;
	BattleDefine.REGION m_TargetRegion;
	public override BattleDefine.REGION TargetRegion { get { return m_TargetRegion; } }

	// 初期化
	public override void Init(ushort unitId, BattleCharacterBase rootParent, string id, int lv, BattleBuff buff, BattleDefine.REGION region, bool isLeft, Vector3 angle, string gimmickParam, int attackLinkId, string territorySuffix, BattleDefine.CHARA_MODE motionId, System.Action<BattleCharacterBase> onDeadEnd = null)
	{
		UnitId = unitId;
		m_IsBillBoard = false;
		m_IsEffectBillBoard = false;
		// Floors never billboard and always face one way, whatever isLeft was passed.
		isLeft = false;
		// Unlike the base rule, gimmicks are never targeted: enemy floors affect PLAYER, player
		// floors affect ENEMY, and any other floor affects both.
		if (region == BattleDefine.REGION.ENEMY_GIMMICK)
		{
			m_TargetRegion = BattleDefine.REGION.PLAYER;
		}
		else if (region == BattleDefine.REGION.PLAYER_GIMMICK)
		{
			m_TargetRegion = BattleDefine.REGION.ENEMY;
		}
		else
		{
			m_TargetRegion = BattleDefine.REGION.PLAYER | BattleDefine.REGION.ENEMY;
		}

		base.Init(unitId, rootParent, id, lv, buff, region, isLeft, angle, gimmickParam, attackLinkId, territorySuffix, motionId);
		transform.localEulerAngles = angle;

		if (!string.IsNullOrEmpty(m_BuffId))
		{
			m_OnBuff = new BattleBuffData();
			m_OnBuff.Init(battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(m_BuffId), this);
			m_OnBuff.BuffId = (BattleDefine.BUFF_ID)m_OnBuff.BuffVo.type;
			m_OnBuff.Param = m_BuffParam;

			// The shape is built only when a buff id is set, so a non-null m_Shape also means
			// m_OnBuff exists.
			m_Shape = new BattleShape(m_ShapeType, m_ShapeParam1, m_ShapeParam2, m_ShapeParam3);
		}

		// gimmickパラメータは演出名として設定
		if (m_Anim != null)
		{
			if (!string.IsNullOrEmpty(gimmickParam))
			{
				m_Anim.AnimationName = gimmickParam;
			}

			// 重なる場合
			if (((int)transform.position.x + (int)transform.position.z) % 2 == 1)
			{
				// Tiles whose truncated x plus z is odd move from sorting order -5 to -6, and
				// other orders are kept. For example, x 3 and z 4 give 7, and 7 % 2 = 1.
				var meshRenderer = m_Anim.GetComponent<MeshRenderer>();
				if (meshRenderer.sortingOrder == -5)
				{
					meshRenderer.sortingOrder = -6;
				}
			}
		}
	}

	public override void Update()
	{
		if (m_Shape != null)
		{
			var list = BattleCollisionUtil.FindTargets(this, BattleDefine.SHAPE_TARGET.SELF, m_Shape, TargetRegion,
				(enemy) =>
				{
					// 攻撃殴り抜け
					if (enemy.IsAllInvalid) return false;

					// 飛んでるキャラは踏まない
					if (enemy.IsFlying) return false;
					return true;
				});

			// 重複しても効果が上がらないようにします
			for (int i = 0; i < list.Count; ++i)
			{
				var target = list[i].Target;
				if (target.Buff != null)
				{
					// IsBuff is checked against the buff record, so a target that already carries
					// it is skipped.
					if (!target.Buff.IsBuff(m_OnBuff.BuffVo))
					{
						target.Buff.AttachGroundBuff(m_OnBuff);
					}
				}
			}

			// リストから除外されたプレイヤーのリセット処理
			if (m_OldHitList != null)
			{
				for(int i = 0; i < m_OldHitList.Count; ++i)
				{
					var player = m_OldHitList[i];

					// Characters hit last frame but missing from this frame's list lose the buff.
					if (list.FindIndex(x => x.Target == player) < 0)
					{
						player.Buff.DetachBuff(m_OnBuff, false, true, false);
					}
				}
			}
			// The old list is rebuilt from this frame's targets only after the detach pass.
			m_OldHitList.Clear();
			for (int i = 0; i < list.Count; ++i)
			{
				m_OldHitList.Add(list[i].Target);
			}
		}

		base.Update();
	}

	// ダメージを失う
	public override BattleDamageUtili.DamageResult Damage(DamageArg arg)
	{
		// Always returns null, so no hit ever damages a floor.
		return null;
	}

	// ダメージがらみの演出に移るときモードチェンジし、ダメージ演出があるかどうかを返す
	public override bool DamageModeChange(DamageArg arg, out bool isUpperBlocked)
	{
		isUpperBlocked = false;
		return false;
	}

	public override void ResetGimmickBuff()
	{
		if (m_Shape != null)
		{
			// バフを解除します
			foreach (var player in m_OldHitList)
			{
				player.Buff.DetachBuff(m_OnBuff, false, true, false);
			}
			m_OldHitList.Clear();
		}
	}
}
