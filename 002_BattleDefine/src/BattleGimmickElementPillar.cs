/*
 * Element pillar gimmick that removes its debuff groups from all players once the last pillar with
 * its id is gone. DetachDebuff runs from Update after death and from OnDestroy. m_DebuffDetachFlg
 * is set only after a detach actually happens, so a call that finds another pillar leaves the work
 * to a later call.
 */
using UnityEngine;

// 属性柱
public class BattleGimmickElementPillar : BattleGimmick
{
	protected bool m_DebuffDetachFlg;

	[SerializeField]
	private int[] m_DebuffGroupIds; // 全部なくなったら付与しているバフを削除

	protected void DetachDebuff()
	{
		if (SQ_BattleCtrl.Instance == null || SQ_BattleCtrl.Instance.Map == null)
		{
			return;
		}

		// 同じギミックが残ってるので削除しない
		for (int i = 0; i < SQ_BattleCtrl.Instance.Map.EnemyGimmicks.Count; i++)
		{
			// Entries that are null or share this UnitId are skipped; any other enemy gimmick with
			// the same Id stops the detach.
			if (SQ_BattleCtrl.Instance.Map.EnemyGimmicks[i] == null || SQ_BattleCtrl.Instance.Map.EnemyGimmicks[i].UnitId == UnitId)
			{
				continue;
			}

			if (SQ_BattleCtrl.Instance.Map.EnemyGimmicks[i].Id == Id)
			{
				return;
			}
		}

		// このギミックが最後のギミックなら付与しているバフを削除
		for (int i = 0; i < SQ_BattleCtrl.Instance.AllPlayer.Count; i++)
		{
			if (SQ_BattleCtrl.Instance.AllPlayer[i].Buff != null)
			{
				for (int j = 0; j < m_DebuffGroupIds.Length; j++)
				{
					SQ_BattleCtrl.Instance.AllPlayer[i].Buff.DetachBuff(m_DebuffGroupIds[j], BattleDefine.BUFF_CANCEL_CONDITION.NORMAL);
				}
			}
		}

		m_DebuffDetachFlg = true;
	}

	protected override void OnDestroy()
	{
		if (!m_DebuffDetachFlg)
		{
			DetachDebuff();
		}

		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();

		// バフを剥がす
		if (!m_DebuffDetachFlg && IsDead)
		{
			DetachDebuff();
		}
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
		// Only a killing hit gets a motion (DEAD_FLY); other hits show none.
		return false;
	}
}
