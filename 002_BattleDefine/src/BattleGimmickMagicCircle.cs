/*
 * Magic circle gimmick that waits in a wait mode until every wave of the current map is active and
 * no enemy other than itself is alive. It then switches to SKILL1 if the motion lookup for key
 * 30100 returns data. It always billboards. Its animation changes at index 0 are applied to every
 * Spine animation in m_Anims, each with its own name suffix.
 */
using UnityEngine;


public class BattleGimmickMagicCircle : BattleGimmick
{
	[SerializeField]
	protected SkeletonAnimation[] m_Anims;

	[SerializeField]
	protected string[] m_AnimName;

	public override void PreInit()
	{
		ResourceUtil.mfReSetSpineShader(gameObject);
	}
	
	// 初期化
	public override void Init(ushort unitId, BattleCharacterBase rootParent, string id, int lv, BattleBuff buff, BattleDefine.REGION region, bool isLeft, Vector3 angle, string gimmickParam, int attackLinkId, string territorySuffix, BattleDefine.CHARA_MODE motionId, System.Action<BattleCharacterBase> onDeadEnd = null)
	{
		UnitId = unitId;
		m_IsBillBoard = true;		// カメラ固定しろ
		m_IsEffectBillBoard = false;

		base.Init(unitId, rootParent, id, lv, buff, region, isLeft, angle, gimmickParam, attackLinkId, territorySuffix, motionId);
	}

	// 破棄
	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_Anims = null;
		m_AnimName = null;
	}

	public override void Update()
	{
		// 自身がWAIT状態かつ敵が存在していなければ発動させる
		if (BattleDefine.CHARA_MODE_Extension.IsWait(Mode))
		{
			bool generateAll = true;
			// 全ウェーブ生成済みか
			{
				// With no current map parameters, this check passes.
				if (SQ_BattleCtrl.Instance.Map.CurrentMapParam != null)
				{
					for (int i = 0; i < SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams.Length; ++i)
					{
						var waveParam = SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams[i];
						if (!waveParam.IsActive)
						{
							generateAll = false;
						}
					}
				}
			}

			if (generateAll)
			{
				// 生存している敵がいる場合は発動しない
				for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; ++i)
				{
					var enemy = SQ_BattleCtrl.Instance.Enemies[i];
					if (!enemy.IsDead)
					{
						// The circle itself may be in the enemy list; it is skipped so that it
						// does not block its own activation.
						if (enemy == this) continue;
						generateAll = false;
						break;
					}
				}
			}

			if (generateAll && m_BattleMotion.Get(30100, 0) != null)
			{
				ModeChange(BattleDefine.CHARA_MODE.SKILL1);
			}
		}

		base.Update();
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
		return false;
	}

	/// <summary>
	/// 最大ハイパーチャージ
	/// </summary>
	public override void ChargeMax()
	{
		base.ChargeMax();
		// Child effects are cleared after the inherited charge.
		ClearChildEffect();
	}

	protected override bool SetAnim(int index, string name, BattleEventObjectColor eventObj)
	{
		// 自身以外も遷移させる
		if (index == 0 && m_Anims != null)
		{
			// Each name gets the m_AnimName entry at the same position appended, so "open" with
			// suffix "_a" gives "open_a"; an empty name is passed unchanged. Only the animation
			// equal to m_Anim receives eventObj, and the result returned is that of the last call.
			int i = 0;
			bool ret = true;
			for (int j = 0; j < m_Anims.Length; j++)
			{
				var anim = m_Anims[j];
				var obj = m_Anims[j] == m_Anim ? eventObj : null;
				if (!string.IsNullOrEmpty(name))
				{
					ret = SetAnim(anim, name + m_AnimName[i], obj);
				}
				else
				{
					ret = SetAnim(anim, name, obj);
				}
				i++;
			}
			return ret;
		}
		return base.SetAnim(index, name, eventObj);
	}
}
