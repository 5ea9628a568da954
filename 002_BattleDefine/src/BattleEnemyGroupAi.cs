/*
 * Coordinates enemies that share one parameter record: one countdown hands out attack turns
 * through a fixed set of slots, and a second periodically sends one idle member into a wait move.
 * Init must run before Update, which runs each frame; a slot is freed when its enemy raises
 * OnAttackEnd, whose handler unsubscribes, clears the slot and restarts the attack cool time.
 */
using BattleDefine;
using System;
using UnityEngine;

public class BattleEnemyGroupAi
{
	private enemy_group_ai_VO			m_Param;
	private float						m_TimeCount;
	private float						m_WaitCount;
	private BattleEnemy[]				m_AttackEnemies;
	private BattleTerritoryCtrl			m_TerritoryCtrl = new BattleTerritoryCtrl();

	public float TimeCount					{ get{ return m_TimeCount; } }
	public float WaitCount					{ get{ return m_WaitCount; } }
	public float PutAttackTime				{ get{ return m_Param.put_attack_cool_time; } }
	public BattleEnemy[] AttackEnemies		{ get{ return m_AttackEnemies; } }
	public BattleDefine.REGION AiTargetRegion
	{
		get
		{
			// A nonzero attack_target is cast straight to REGION; otherwise gimmicks only when the
			// map clears by keeping gimmicks alive, else both flags combined.
			if( m_Param.attack_target != 0 ) {
				return (BattleDefine.REGION)m_Param.attack_target;
			} 
			else if(
				SQ_BattleCtrl.Instance.Map.CurrentMapParam != null &&
				SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition == CLEAR_CONDITION.GIMMICK_ALIVE
			) {
				return BattleDefine.REGION.PLAYER_GIMMICK;
			}
			return BattleDefine.REGION.PLAYER | BattleDefine.REGION.PLAYER_GIMMICK;
		}
	}
	public BattleTerritoryCtrl TerritoryCtrl { get { return m_TerritoryCtrl; } }

	public void Init( enemy_group_ai_VO param )
	{
		m_Param					= param;
		// m_WaitCount starts at 0, so the first Update with positive delta already runs a wait
		// move.
		m_TimeCount				= m_Param.attack_cool_time;

		if( param.attacker_num >= 0 ) {
			m_AttackEnemies		= new BattleEnemy[param.attacker_num];
		} else {
			// 1体1体制御だと　%16なので
			m_AttackEnemies		= new BattleEnemy[16];
		}
	}
	
	public void Update()
	{
		if( SQ_BattleCtrl.Instance.GameDeltTime <= 0.0f ) {
			return;
		}
	
		// damage_wait packs two settings as decimal digits: a ones digit of 1 stops this countdown
		// while the player is damaged, unless in coop with the player dead, and a nonzero tens
		// digit withholds a new attacker while any living enemy was just damaged; 11 sets both, 10
		// only the second.
		if( m_Param.damage_wait % 10 != 1 || !SQ_BattleCtrl.Instance.Player.IsDamage || ( SQ_BattleCtrl.Instance.IsCoop && SQ_BattleCtrl.Instance.Player.IsDead ) ) {
			m_TimeCount				-= SQ_BattleCtrl.Instance.GameDeltTime;
		}
	
		//-------------------------------
		// 攻撃
		if( m_TimeCount < 0.0f ) {
			// At most one empty slot is filled per pass, because of the break; among this group's
			// undamaged members waiting for an attack signal, the one with the smallest attack
			// range wins.
			for( int atk_count = 0; atk_count < m_AttackEnemies.Length; atk_count++ ) {
				if( m_AttackEnemies[atk_count] == null ) {
					BattleEnemy		attacker = null;
					float			min_dis  = 999.0f;
					bool			is_dmg   = false;
					for( int enmCount = 0; enmCount < SQ_BattleCtrl.Instance.Enemies.Count; enmCount++ ) {
						BattleEnemy enemy = SQ_BattleCtrl.Instance.Enemies[enmCount];
						is_dmg				|= ( !enemy.IsDead && enemy.IsJustDamage );

						if( enemy.GroupAi != this || enemy.IsDamage || !enemy.CheckWaitAttackSignal() ) {
							continue;
						}
	
						float dis		= enemy.GetAttackRange();
						if( min_dis > dis ) {
							min_dis		= dis;
							attacker	= enemy;
						}
					}
					if( attacker != null ) {
						if( !is_dmg || m_Param.damage_wait / 10 == 0 ) {
							attacker.OnAttackEnd	+= OnEnemyAttackCallBack;
							m_AttackEnemies[atk_count] = attacker;
							m_TimeCount		= m_Param.attack_cool_time;
							break;
						}
					}
				} else if( m_AttackEnemies[atk_count].IsDamage ) {
					// A damaged attacker loses its slot and returns to waiting; zeroing the timer
					// lets slots be refilled without waiting out a full cool time.
					m_AttackEnemies[atk_count].ChangeAI(ENEMY_AI.WAIT_START);
					if( m_AttackEnemies[atk_count] != null) {
						m_AttackEnemies[atk_count].OnAttackEnd -= OnEnemyAttackCallBack;
						m_AttackEnemies[atk_count] = null;
					}
					m_TimeCount		= 0.0f;
				}
			}
		}
	
		//-------------------------------
		// 待機移動
		m_WaitCount					-= SQ_BattleCtrl.Instance.GameDeltTime;
		if( m_WaitCount < 0.0f ) {
			BattleEnemy		moveEnemy = null;
			float			minCheckValue = 999.0f;
			for( int enmCount = 0; enmCount < SQ_BattleCtrl.Instance.Enemies.Count; enmCount++ ) {
				BattleEnemy	enemy = SQ_BattleCtrl.Instance.Enemies[enmCount];
				if( enemy.GroupAi != this || enemy.IsDead || !enemy.IsWaitMoveSignal ) {
					continue;
				}
	
				bool		bDontUse		= false;
				for( int i = 0; i < m_AttackEnemies.Length; i++ ) {
					BattleEnemy	atkEnemy = m_AttackEnemies[i];
					if( enemy == atkEnemy ) {
						bDontUse	= true;
						break;
					}
				}
				if( bDontUse ) {
					continue;
				}
	
				// Keeping the lowest random draw picks one eligible member at random; members
				// holding attack slots are skipped.
				int checkValue = UnityEngine.Random.Range( 0, 1000 );
				if( minCheckValue > checkValue ) {
					minCheckValue	= checkValue;
					moveEnemy		= enemy;
				}
			}
			if( moveEnemy != null ) {
				moveEnemy.ChangeAI( moveEnemy.SelectWaitMoveAi() );
			}
			m_WaitCount				= m_Param.wait_cool_time;
		}
	}
	
	private void OnEnemyAttackCallBack(BattleEnemy enemy)
	{
		enemy.OnAttackEnd		-= OnEnemyAttackCallBack;
		m_TimeCount				= m_Param.attack_cool_time;
		for( int i = 0; i < m_AttackEnemies.Length; i++ ) {
			if( m_AttackEnemies[i] == enemy ) {
				m_AttackEnemies[i] = null;
				break;
			}
		}
	}
}
