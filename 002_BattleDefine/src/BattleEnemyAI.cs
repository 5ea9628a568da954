using UnityEngine ;
using System ;
using System.Collections.Generic ;

/// <summary>
/// AI table for a set of characters; rows of the same ai keep table order so GetNext can walk them.
/// </summary>
public class BattleEnemyAI
{
	private List<BattleEnemyAiData> Datas ;

	public BattleEnemyAI()
	{
	}

	/// <summary>
	/// character_ids is a priority list, lower index winning. A row is dropped if another row with
	/// the same ai belongs to a higher-priority character, so for each ai only the rows of the best
	/// listed character remain.
	/// </summary>
	public void Load( string[] character_ids )
	{
		enemy_ai_VOs vos = enemy_ai_Proxy.Get_enemy_ai_VOs() ;
		if( vos == null )
		{
			new BaseDebug().LogError( "BattleMotionの読み込みに失敗しました。" ) ;
		}

		Datas = new List<BattleEnemyAiData>() ;
		int i = -1 ;
		for( int j = 0 ; j < vos.elements.Count ; j++ )
		{
			enemy_ai_VO vo = vos.elements[ j ] ;
			i++ ;
			int idnum = Array.IndexOf( character_ids, vo.enemy_id ) ;
			if( idnum < 0 )
			{
				continue ;
			}
			bool is_master_skip = false ;
			for( int k = 0 ; k < vos.elements.Count ; k++ )
			{
				enemy_ai_VO nextVo = vos.elements[ k ] ;
				if( nextVo.ai != vo.ai )
				{
					continue ;
				}
				int idnumNext = Array.IndexOf( character_ids, nextVo.enemy_id ) ;
				if( idnumNext < 0 )
				{
					continue ;
				}
				if( idnumNext < idnum )
				{
					is_master_skip = true ;
					break ;
				}
			}
			if( is_master_skip )
			{
				continue ;
			}

			Datas.Add( new BattleEnemyAiData( vo ) ) ;
		}
	}

	public BattleEnemyAiData Get( BattleDefine.ENEMY_AI ai )
	{
		for( int i = 0 ; i < Datas.Count ; i++ )
		{
			BattleEnemyAiData data = Datas[ i ] ;
			if( data.Ai == ai )
			{
				return data ;
			}
		}
		return null ;
	}

	/// <summary>
	/// Returns the entry right after prev if it has the same ai, else null; null when prev is not
	/// in the list.
	/// </summary>
	public BattleEnemyAiData GetNext( BattleEnemyAiData prev )
	{
		bool prevFlag = false ;
		for( int i = 0 ; i < Datas.Count ; i++ )
		{
			BattleEnemyAiData data = Datas[ i ] ;
			if( !prevFlag && data != prev )
			{
				continue ;
			}
			if( !prevFlag )
			{
				prevFlag = true ;
				continue ;
			}
			if( data.Ai == prev.Ai )
			{
				return data ;
			}
			else
			{
				break ;
			}
		}
		return null ;
	}
}
