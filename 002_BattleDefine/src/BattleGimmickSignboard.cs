/*
 * Signboard gimmick that opens the side board with the BATTLE_SIGNBOARD text when the player
 * stands near it. It reacts outside events, or during the two named event modes, and calls Hold on
 * every frame the player stays in range while the board is open.
 */
using System;
using UnityEngine;

public class BattleGimmickSignboard : BattleGimmick
{
	const float RANGE = 4.0f;

	string m_Text;

	// 初期化
	public override void Init(ushort unitId, BattleCharacterBase rootParent, string id, int lv, BattleBuff buff, BattleDefine.REGION region, bool isLeft, Vector3 angle, string gimmickParam, int attackLinkId, string territorySuffix, BattleDefine.CHARA_MODE motionId, System.Action<BattleCharacterBase> onDeadEnd = null)
	{
		m_Text = text_mast_Proxy.Get_string("BATTLE_SIGNBOARD");

		base.Init(unitId, rootParent, id, lv, buff, region, isLeft, angle, gimmickParam, attackLinkId, territorySuffix, motionId);
	}

	public override void Update()
	{
		base.Update();

		//　プレイヤーが範囲内に入ってる場合は起動する
		if (SQ_BattleCtrl.Instance.Player == null || BattleUI.Instance.SideBoardCtrl == null) return;
		var isTargetMode = !SQ_BattleCtrl.Instance.IsEvent || SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.STAGE_OUT_GUID_INIT || SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.WAVE_IN_LOOP;
		var distance = SQ_BattleCtrl.Instance.Player.transform.position - transform.position;
		// RANGE is compared with the squared distance, so the board reacts within 2 units. A
		// player 1.5 units away gives 2.25, which is below 4.
		if (isTargetMode && distance.sqrMagnitude < RANGE)
		{
			if (BattleUI.Instance.SideBoardCtrl.IsOpened == false)
			{
				BattleUI.Instance.SideBoardCtrl.Open(m_Text, SVO.battle_quest.Desc);
			}
			else
			{
				BattleUI.Instance.SideBoardCtrl.Hold();
			}
		}
	}
}
