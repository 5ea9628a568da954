/*
 * Finds an enemy's trigger-motion master record and maps a character mode to a trigger type. The
 * constructor tries the enemy_id first, then the enemy's motion_id through the same lookup, and
 * then DefaultVo. GetTriggerType scans the record's paired lists, and the first matching mode
 * wins. An unmatched damage mode gives END_MOTION and any other unmatched mode gives NON.
 * IsStartTrigger holds for every type except END_MOTION, START_FORMATION and NON.
 */
using BattleDefine;
public class EnemyCoopTriggerMotionVo
{
	public enum TriggerType : int
	{
		NON			    = 00,
		START_MOTION  	= 10,
		START_EXCLUSIVE_MOTION  	= 12,
		RAND_MOTION   	= 15,
		TERRITORY	  	= 20,
		STICK_MOTION  	= 30,
		AI_MOTION  		= 40,
		COUNTER_DAMAGE  = 50,
		START_FORMATION = 60,
		END_MOTION		= 90,
	}
	
	private enemy_coop_trigger_motion_mast_VO	m_TriggerMastVo;
	
	
	public EnemyCoopTriggerMotionVo( enemy_mast_VO enemy )
	{
		m_TriggerMastVo = enemy_coop_trigger_motion_mast_Proxy.Get_From_enemy_id( enemy.enemy_id );
		if( m_TriggerMastVo == null ) {
			// ユニークなトリガーモーションが無いなら、モーションIDで検索
			m_TriggerMastVo = enemy_coop_trigger_motion_mast_Proxy.Get_From_enemy_id( enemy.motion_id );
		}
		if( m_TriggerMastVo == null ) {
			// 無いならデフォルト
			m_TriggerMastVo = enemy_coop_trigger_motion_mast_Proxy.DefaultVo;
		}
	}
	
	
	public TriggerType GetTriggerType( BattleDefine.CHARA_MODE mode )
	{
		// motion_id and trigger_type are read at the same index, so trigger_type needs at least as
		// many entries as motion_id.
		for( int i = 0; i < m_TriggerMastVo.motion_id.Count; i++ ) {
			if( m_TriggerMastVo.motion_id[i] != (int)mode ) continue;
			return (TriggerType)m_TriggerMastVo.trigger_type[i];
		}
		
		// 被ダメージ系は設定無しでENDトリガー
		if( mode.IsDamage() ) {
			
			return TriggerType.END_MOTION;
		}
		
		return TriggerType.NON;
	}
}

public static class TriggerType_Extension
{
	public static bool IsStartTrigger( this EnemyCoopTriggerMotionVo.TriggerType me )
	{
		return ( me != EnemyCoopTriggerMotionVo.TriggerType.END_MOTION
			 && me != EnemyCoopTriggerMotionVo.TriggerType.START_FORMATION
			 && me != EnemyCoopTriggerMotionVo.TriggerType.NON );
	}
}
