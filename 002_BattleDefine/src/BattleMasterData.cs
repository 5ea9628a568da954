/*
 * Bundles one set of battle tables (motion, chain, move, attack, effect, color, rotation, sound
 * effects and optionally voice), each filtered by the same priority-ordered character id list.
 * Load caches the result per first character id in SQ_BattleCtrl.Instance.BattleMasterChash, so
 * later calls with the same leading id return that same instance.
 */
using UnityEngine ;
using System.Collections.Generic ;


public class BattleMasterData
{
	public BattleMotion					m_BattleMotion ;
	public BattleChain					m_BattleChain ;
	public BattleMove					m_BattleMove ;
	public BattleAttack					m_BattleAttack ;
	public BattleEffect					m_BattleEffect ;
	public BattleColor					m_BattleColor ;
	public BattleRot					m_BattleRot ;
	public BattleSe						m_BattleSe ;
	public BattleVoice					m_BattleVoice ;

	public BattleMasterData()
	{
		m_BattleMotion	= new	BattleMotion() ;
		m_BattleChain	= new	BattleChain() ;
		m_BattleMove	= new	BattleMove() ;
		m_BattleAttack	= new	BattleAttack() ;
		m_BattleEffect	= new	BattleEffect() ;
		m_BattleColor	= new	BattleColor() ;
		m_BattleRot		= new	BattleRot() ;
		m_BattleSe		= new	BattleSe() ;
	}

	/// <summary>
	/// character_ids needs at least one element. A cache hit is returned as is, whatever the other
	/// ids, voice_path or skillData are now.
	/// </summary>
	public static BattleMasterData Load( string[] character_ids, string voice_path, BattleSkill skillData=null )
	{
		if(SQ_BattleCtrl.Instance.BattleMasterChash == null )
		{
			SQ_BattleCtrl.Instance.BattleMasterChash = new Dictionary<string, BattleMasterData>();
		}
		if( SQ_BattleCtrl.Instance.BattleMasterChash.ContainsKey( character_ids[0] ) )
		{
			return SQ_BattleCtrl.Instance.BattleMasterChash[ character_ids[0] ] ;
		}

		BattleMasterData masterData = new BattleMasterData() ;

		masterData = new BattleMasterData() ;
		masterData.m_BattleMotion.Load( character_ids ) ;
		masterData.m_BattleChain.Load( character_ids ) ;
		masterData.m_BattleMove.Load( character_ids ) ;
		masterData.m_BattleAttack.Load( character_ids, skillData ) ;
		masterData.m_BattleEffect.Load( character_ids ) ;
		masterData.m_BattleColor.Load( character_ids ) ;
		masterData.m_BattleRot.Load( character_ids ) ;
		masterData.m_BattleSe.Load( character_ids ) ;

		if( ! string.IsNullOrEmpty( voice_path ) )
		{
			// Voice is built only for a non-empty voice_path; otherwise m_BattleVoice stays null,
			// because the constructor does not create it.
			masterData.m_BattleVoice = new BattleVoice() ;
			masterData.m_BattleVoice.Load( character_ids, voice_path ) ;
		}

		SQ_BattleCtrl.Instance.BattleMasterChash.Add( character_ids[ 0 ], masterData ) ;

		return masterData ;
	}
}
