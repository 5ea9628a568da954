/*
 * Keeps the rotation rows for the given characters, filtered by the same character priority as the
 * other tables. It also reports whether any row rotates, shifts or uses the screen-center angle.
 * Get finds the row active for a rotation id at a given time, taking into account the row used
 * before.
 */
using UnityEngine ;
using System ;
using System.Collections.Generic ;


public class BattleRot
{
	private List<BattleRotData> Datas ;
	public BattleRot()
	{
	}

	/// <summary>
	/// These three checks scan every loaded row and need Load to have run first.
	/// </summary>
	public bool IsRot
	{
		get
		{
			for( int i = 0 ; i < Datas.Count ; i++ )
			{
				if( Datas[ i ].IsRot )
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool IsShift
	{
		get
		{
			for( int i = 0 ; i < Datas.Count ; i++ )
			{
				if( Datas[ i ].Offset != Vector3.zero )
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool IsScreenRot
	{
		get
		{
			for( int i = 0 ; i < Datas.Count ; i++ )
			{
				if( Datas[ i ].IsScreenCenterAngle )
				{
					return true;
				}
			}
			return false;
		}
	}

	public void Load( string[] character_ids )
	{
		rot_VOs vos = rot_Proxy.Get_rot_VOs() ;
		if( vos == null )
		{
			new BaseDebug().LogError( "BattleRotの読み込みに失敗しました。" ) ;
		}

		Datas = new List<BattleRotData>() ;
		int i = -1 ;
		for( int j = 0 ; j < vos.elements.Count ; j++ )
		{
			rot_VO vo = vos.elements[ j ] ;
			i++ ;
			int idnum = Array.IndexOf( character_ids, vo.chara_id ) ;
			if( idnum < 0 )
			{
				continue ;
			}
			bool is_master_skip = false ;
			for( int k = 0 ; k < vos.elements.Count ; k++ )
			{
				rot_VO nextVo = vos.elements[ k ] ;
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

			Datas.Add( new BattleRotData( vo ) ) ;
		}
	}

	/// <summary>
	/// Returns the first row with the id whose EndTime is -1 or not below time; once beforeData has
	/// been passed, any row with a non-negative EndTime also qualifies. For id 7 rows ending at 0.2
	/// and 0.5, with beforeData as the first and time 0.9, the second row is returned.
	/// </summary>
	public BattleRotData Get( int id, float time, BattleRotData beforeData )
	{
		bool prevFlag = false ;
		for( int i = 0 ; i < Datas.Count ; i++ )
		{
			BattleRotData data = Datas[ i ] ;
			if( data.Id == id )
			{
				if( data.EndTime == -1 || (prevFlag && data.EndTime >= 0) || time <= data.EndTime )
				{
					return data ;
				}
			}
			// The flag is set only after beforeData itself has been tested, so beforeData can
			// match only through time.
			if( beforeData == data)
			{
				prevFlag =true;
			}
		}
		return null ;
	}
}
