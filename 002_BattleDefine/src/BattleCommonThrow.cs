/*
 * Each Update looks for a throw target using attack data 20010 and keeps a GrabGuide effect
 * attached to the first target found, ending the effect when no target is found. Init must run
 * first to set the parent player and fetch that attack data. The effect reference is the state
 * carried from one frame to the next.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主人公と王子(召喚有り)で共通の投げ処理
/// </summary>
public class BattleCommonThrow
{
	private BattlePlayer m_Parent;

	public BattleCommonThrow()
	{
	}

	private BattleAttackData ThrowAttackData { get; set; }		// 投げ
	private BattleEffectGrab ThrowGrabEffect { get; set; }

	public bool IsCommonThrowEnable
	{
		get{ return BattleUI.Instance.IsStickInputWithoutAi; }
	}

	public void Init( BattlePlayer parent )
	{
		m_Parent = parent;
		// If the parent has no data for 20010, ThrowAttackData stays null and Update only ends any
		// existing effect.
		ThrowAttackData = m_Parent.GetAttackData( 20010 );
	}

	//-----------------------------------------------------------------------------------------
	// 共通の投げ

	public void Update()
	{
		// 共通の投げ
		bool isGrabOn = false;
		if( ThrowAttackData != null && !SQ_BattleCtrl.Instance.IsEvent )
		{
			BattleCharacterBase hit_target = null;
			// Targets are searched only when the parent can make a first attack and stick input
			// without AI is on; otherwise no target is found and the effect is ended.
			if( m_Parent.CanFirstAttack && IsCommonThrowEnable )
			{
				// 対象キャラ存在チェック
				List<BattleCollisionUtil.FindTargetsResult> result_list = SQ_BattleCtrl.Instance.BattleFindTargetsCache;
				BattleDefine.REGION region = ThrowAttackData.GetTargetRegion( m_Parent );
				m_Parent.AttackCollider.FindTargets(
					m_Parent, m_Parent, ThrowAttackData, region, false, ref result_list );
				if( result_list.Count > 0 )
				{
					hit_target = result_list[0].Target;
				}
			}

			if( hit_target != null )
			{
				isGrabOn = true;
				if( ThrowGrabEffect == null )
				{
					// 共通の投げ掴みエフェクト
					BattleEffectBase last_grab_effect = SQ_BattleCtrl.Instance.EffectManager.GetLastPool( "GrabGuide" );
					// The last pooled GrabGuide, if any, is destroyed before a new instance is
					// taken.
					if( last_grab_effect != null )
					{
						last_grab_effect.DestroySelf( false );
					}

					ThrowGrabEffect = SQ_BattleCtrl.Instance.EffectManager.GetInstance( "GrabGuide" ) as BattleEffectGrab;
				}

				BattleEffectGrab grab_effect = ThrowGrabEffect;
				// 生成時のキャラを見続けるようにしておく(生成時からキャラは入れ替わらない想定)
				if( grab_effect.IsEnd || grab_effect.transform.parent != hit_target.transform )
				{
					grab_effect.transform.SetParent( hit_target.transform, false );
					float polar_angle = Random.Range( 0, 360 );
					grab_effect.Init( hit_target,
						Vector3.up * hit_target.DamageBodySize,
						Vector3.up * polar_angle,
						Vector3.one * hit_target.DamageBodySize );
				}
			}
		}
		if( isGrabOn == false )
		{
			BattleEffectGrab grab_effect = ThrowGrabEffect;
			if( grab_effect != null )
			{
				// 掴みキャラ消失
				grab_effect.SetEnd();
				ThrowGrabEffect = null;
			}
		}
	}
}
