/*
 * Breakable block gimmick that can carry drop items. Damage goes to the base code until a hit
 * kills the block; it then becomes unbreakable. If no motion data drives it, it plays its sound
 * and runs DestorySelf, which removes its wall collisions, waits out hit stop, swaps the model for
 * the animation and enters DEAD_END after a scaled delay. ChargeMax makes it breakable again. Hits
 * are tested against the configured capsules when any exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleGimmickBlock : BattleGimmick
{
	/// <summary>
	/// Capsule hit volume relative to the block: Offset is added to transform.position, and Radius
	/// and Height go to the point range check.
	/// </summary>
	[Serializable]
	private class CapsuleCollision
	{
		public float Radius;
		public float Height;

		public Vector3 Offset = Vector3.zero;
	}

	[SerializeField]
	private string m_SeId;

	[SerializeField]
	private bool m_NoDestroy;

	[SerializeField]
	CapsuleCollision[] m_Collisions;

	public bool NoDestroy { get { return m_NoDestroy; } }
	public bool Unbreakble { get; set; }

	private List<BattleMapEnemyParam.DropItem> m_DropItemList;
	public List<BattleMapEnemyParam.DropItem> DropItemList { get { return m_DropItemList; } }

	public override bool IsLeft
	{
		set
		{
			// With a model, the setter only stores the flag, sets the animation's x scale (1 when
			// left, -1 otherwise) and sets the billboard angle. The inherited setter runs only
			// when there is no model.
			if (m_Model != null)
			{
				m_IsLeft = value;

				if (SQ_BattleCtrl.Instance != null)
				{
					if (m_Anim != null)
					{
						m_Anim.transform.localScale = new Vector3(m_IsLeft ? 1 : -1, 1, 1);
						if (m_IsBillBoard)
						{
							m_Anim.transform.localEulerAngles = SQ_BattleCtrl.Instance.BattleCamera.Angle * ZSign;
						}

					}
				}
			}
			else
			{
				base.IsLeft = value;
			}
		}
	}

	/// <summary>
	/// あたれない状態
	/// </summary>
	public override BattleDefine.INVALID_TYPE Invalid { get { return Unbreakble ? BattleDefine.INVALID_TYPE.ALL : base.Invalid; } }

	public override void PreInit()
	{
		ResourceUtil.mfReSetSpineShader(gameObject);
	}

	// 初期化
	public void Init(List<BattleMapEnemyParam.DropItem> dropItemList, ushort unitId, BattleCharacterBase rootParent, string id, int lv, BattleBuff buff, BattleDefine.REGION region, bool isLeft, Vector3 angle, string gimmickParam, int attackLinkId, string territorySuffix, BattleDefine.CHARA_MODE motionId, Action<BattleCharacterBase> onDeadEnd = null)
	{
		m_DropItemList = dropItemList;

		// UnitId is set before the shared Init, and the angle is applied after it.
		UnitId = unitId;
		base.Init(unitId, rootParent, id, lv, buff, region, isLeft, angle, gimmickParam, attackLinkId, territorySuffix, motionId, null);
		transform.localEulerAngles = angle;
	}

	public override BattleDamageUtili.DamageResult Damage(DamageArg arg)
	{
		// While the block is unbreakable, every hit returns null without reaching the base damage
		// code.
		if (!Unbreakble)
		{
			var damageRes = base.Damage(arg);
			if (damageRes != null && damageRes.m_IsKilled)
			{
				// Set at once so that later hits are ignored until ChargeMax clears the flag.
				Unbreakble = true;
				// アニメーターでの開始でなければ閉じるアニメを再生する
				if (m_BattleMotionData == null)
				{
					SQ_BattleCtrl.Instance.SoundManager.PlaySe(m_SeId, transform.position);
					StartCoroutine(DestorySelf());
				}
			}
			return damageRes;
		}
		return null;
	}

	// ダメージがらみの演出に移るときモードチェンジし、ダメージ演出があるかどうかを返す
	public override bool DamageModeChange(DamageArg arg, out bool isUpperBlocked)
	{
		isUpperBlocked = false;
		if (arg.DamageRes != null && arg.DamageRes.m_IsKilled)
		{
			ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY);
			return true;
		}
		// 上から殴ってもダウンさせない
		if (arg.AttackData.DamageMode == BattleDefine.CHARA_MODE.NO_INVALID_THROWN)
		{
			// NO_INVALID_THROWN attacks run the inherited reaction but always report a motion,
			// whatever that reaction returned.
			base.DamageModeChange(arg, out isUpperBlocked);
			return true;
		}
		if (IsThrown)
		{
			// A thrown block is dropped to ground height: SetPos gets the grounded position and
			// its offset from the current one, and the block then returns to WAIT.
			Vector3 pos = transform.position;
			pos.y = 0;
			SetPos(pos, pos - transform.position);
			ModeChange(BattleDefine.CHARA_MODE.WAIT);
			return true;
		}
		return false;
	}

	public override BattleCollisionUtil.CheckInRangeResult CheckDamageCollision(BattleCharacterBase attacker, BattleShape shape, Vector3 centerPos, int shapeSign)
	{
		// Capsules are checked in order and the first hit wins. If none hits, a miss is returned
		// without the inherited body check, which runs only when the list is empty.
		if (m_Collisions.Length > 0)
		{
			for (int i = 0; i < m_Collisions.Length; ++i)
			{
				var pos = transform.position + m_Collisions[i].Offset;
				var radius = m_Collisions[i].Radius;
				var height =  m_Collisions[i].Height;

				var res = BattleCollisionUtil.CheckInRangeWithPoint(attacker, pos, radius, height, shape, centerPos, attacker.LastAttackCenterPos, shapeSign);

				if (res.IsHit) { return res; }
			}
			
			return new BattleCollisionUtil.CheckInRangeResult(false);
		}
		return base.CheckDamageCollision(attacker, shape, centerPos, shapeSign);
	}

	/// <summary>
	/// 最大ハイパーチャージ
	/// </summary>
	public override void ChargeMax()
	{
		if (m_BattleMotionData == null &&
			m_Model != null && m_Anim != null)
		{
			// 箱演出を表示する
			m_Model.gameObject.SetActive(true);
			m_Anim.gameObject.SetActive(false);
		}
		// Clears Unbreakble so a block killed earlier can take damage again.
		Unbreakble = false;
		base.ChargeMax();
	}

	IEnumerator DestorySelf()
	{
		// StageOutなどで消えたら除去
		if (!m_NoDestroy)
		{
			var list = GetComponentsInChildren<BattleWallCollision>();
			for (int i = 0; i < list.Length; ++i)
			{
				SQ_BattleCtrl.Instance.Map.RemoveWall(list[i]);
			}
		}

		// 硬直中まで待つ
		while (m_HitStopTime > 0.0f)
		{
			yield return null;
		}

		// モデル非表示(演出する場合はイベント処理になっているはず)
		m_Model.gameObject.SetActive(false);
		m_Anim.gameObject.SetActive(true);
		transform.localEulerAngles = Vector3.zero;
		m_Anim.Reset();

		// The delay is one second divided by the game time scale, with the scale floored at 0.1. A
		// scale of 0.5 waits 2 seconds, and a scale of 0 waits 10.
		var waitTime = 1.0f / Mathf.Max(GameTimeScale, 0.1f);
		yield return new WaitForSeconds(waitTime);

		// With m_NoDestroy set, the block stays after the wait and never enters DEAD_END.
		if (!m_NoDestroy)
		{
			ModeChange(BattleDefine.CHARA_MODE.DEAD_END);
		}
	}
}
