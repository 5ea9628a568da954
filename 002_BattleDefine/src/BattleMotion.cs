/*
 * Keeps the motion rows of the given characters, where for each id only rows of the
 * earliest-listed character survive, and finds the row active at a given time within a motion.
 */
using UnityEngine ;
using System ;
using System.Collections.Generic ;


public class BattleMotion
{
	private List<BattleMotionData> Datas ;

	public BattleMotion()
	{
	}

	public void Load( string[] character_ids )
	{
		motion_VOs vos = motion_Proxy.Get_motion_VOs() ;
		if( vos == null )
		{
			new BaseDebug().LogError( "BattleMotionの読み込みに失敗しました。" ) ;
		}

		Datas = new List<BattleMotionData>() ;
		int i = -1 ;
		for( int j = 0 ; j < vos.elements.Count ; j++ )
		{
			motion_VO vo = vos.elements[ j ] ;
			i++ ;
			int idnum = Array.IndexOf( character_ids, vo.chara_id ) ;
			if( idnum < 0 )
			{
				continue ;
			}
			bool is_master_skip = false ;
			for( int k = 0 ; k < vos.elements.Count ; k++ )
			{
				motion_VO nextVo = vos.elements[ k ] ;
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

			Datas.Add( new BattleMotionData( vo ) ) ;
		}
	}

	/// <summary>
	/// Rows sharing an id act as time segments in table order, and the first whose EndTime is -1 or
	/// not below time wins. With end times 0.5 and 1.2, time 0.8 gets the second row and 1.5 gets
	/// null.
	/// </summary>
	public BattleMotionData Get( int id, float time )
	{
		for( int i = 0 ; i < Datas.Count ; i++ )
		{
			BattleMotionData data = Datas[ i ] ;
			if( data.Id == id )
			{
				if( data.EndTime == -1 || time <= data.EndTime )
				{
					return data ;
				}
			}
		}
		return null ;
	}

	/// <summary>
	/// Returns the internal list itself, so a caller's changes affect later Get calls.
	/// </summary>
	public List<BattleMotionData> GetAll()
	{
		return Datas ;
	}
}
