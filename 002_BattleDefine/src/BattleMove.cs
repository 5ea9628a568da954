/*
 * Keeps the move rows for the given characters in table order, using the same priority filtering
 * as the other tables. Rows that share an id form a step sequence. GetNext walks that sequence,
 * Get picks the step active at a given time, and GetEndTime returns the end time of the last step.
 * End times come from BattleMoveData.GetEndTime, which replaces negative markers with damage frame
 * values.
 */
using UnityEngine ;
using System ;
using System.Linq ;
using System.Collections.Generic ;


public class BattleMove
{
	private List<BattleMoveData> Datas ;
	public BattleMove()
	{
	}

	/// <summary>
	/// 配置系が無いか確認する
	/// </summary>
	public bool IsTerritory
	{
		// Needs Load to have run first, because Datas is only created there.
		get
		{
			for( int i = 0 ; i < Datas.Count ; i++ )
			{
				if( Datas[ i ].IsTerritory )
				{
					return true ;
				}
			}
			return false ;
		}
	}

	public void Load( string[] character_ids )
	{
		move_VOs vos = move_Proxy.Get_move_VOs() ;
		if( vos == null )
		{
			new BaseDebug().LogError( "BattleMoveの読み込みに失敗しました。" ) ;
		}

		Datas = new List<BattleMoveData>() ;
		int i = -1 ;
		BattleMoveData moveData = null ;
		for( int j = 0 ; j < vos.elements.Count ; j++ )
		{
			move_VO vo = vos.elements[ j ] ;
			i++ ;
			int idnum = Array.IndexOf( character_ids, vo.chara_id ) ;
			if( idnum < 0 )
			{
				continue ;
			}
			bool is_master_skip = false ;
			for( int k = 0 ; k < vos.elements.Count ; k++ )
			{
				move_VO nextVo = vos.elements[ k ] ;
				if( nextVo.id != vo.id )
				{
					continue ;
				}
				int idnumNext = Array.IndexOf( character_ids, nextVo.chara_id ) ;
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
			// moveData hands the previous kept row to the next constructor only while ids match,
			// so the first row of each id gets null as prevData.
			if( moveData != null && moveData.Id != vo.id )
			{
				moveData = null ;
			}
			moveData = new BattleMoveData( vo, moveData ) ;

			Datas.Add( moveData ) ;
		}
	}

	public BattleMoveData			Get( int id, float time, float damageFrame, float damageGroundFrame, float damageAirFrame, float damageUpperFrame, float motionStartTime, BattleCharacterBase parent )
	{
		for( int i = 0 ; i < Datas.Count ; i++ )
		{
			BattleMoveData data = Datas[ i ] ;
			// The end time is resolved for every row, but only rows with the requested id are
			// tested; a result of -1 means the step never expires.
			float endTime = data.GetEndTime( damageFrame, damageGroundFrame, damageAirFrame, damageUpperFrame, motionStartTime, parent ) ;
			if( data.Id == id )
			{
				if( endTime == -1 || time <= endTime )
				{
					return data ;
				}
			}
		}
		return null ;
	}

	/// <summary>
	/// Returns the following row only when it has the same id, so the last step of a sequence, or a
	/// row not in the list, gives null.
	/// </summary>
	public BattleMoveData			GetNext( BattleMoveData current )
	{
		int index = Datas.FindIndex( x => x == current ) ;
		if( 0 <= index && index + 1 < Datas.Count )
		{
			if( Datas[ index + 1 ].Id == current.Id )
			{
				return Datas[ index + 1 ] ;
			}
		}
		return null ;
	}
	
	/// <summary>
	/// The last row with this id wins: with steps ending at 0.3 and -2 and a damageFrame of 0.9 the
	/// result is 0.9, and an unknown id gives 0.
	/// </summary>
	public float			GetEndTime( int id, float damageFrame, float damageGroundFrame, float damageAirFrame, float damageUpperFrame, BattleCharacterBase parent )
	{
		float motionStartTime = 0 ;
		for( int i = 0 ; i < Datas.Count ; i++ )
		{
			BattleMoveData data = Datas[ i ] ;
			if( data.Id == id )
			{
				float endTime = data.GetEndTime( damageFrame, damageGroundFrame, damageAirFrame, damageUpperFrame, motionStartTime, parent ) ;
				motionStartTime = endTime ;
			}
		}
		return motionStartTime ;
	}
}
