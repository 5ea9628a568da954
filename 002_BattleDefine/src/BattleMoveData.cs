/*
 * Wraps one move row and decodes its packed columns. shape_type carries target ordering, target
 * type and the attack shape, and through is a small bit set with two special negative values. The
 * position can be replaced after construction through XYZ. End time markers resolve to damage
 * frame values, and optional parameters come from a BattleParamCtrl built from the param column.
 */
using UnityEngine;

public class BattleMoveData
{
	/// <summary>
	/// 1 and 2 are bits and 3 combines them; the properties below also test bits 4 and 8 directly.
	/// Both negative values are checked by equality before any bit test.
	/// </summary>
	enum THROUGH
	{
		NONE							= 0,
		WALL_ONLY						= 1,
		CHARA_ONLY						= 2,
		WALL_AND_CHARA					= 3,
		WALL_AND_CHARA_EXCEPT_OUTERWALL	= -1,
		EXCEPT_GROUND					= -2,
	}

	private move_VO						m_move_VO;
	public BattleShape					Shape;
	public BattleDefine.ENEMY_AI_TARGET	TargetType;
	public int							TargetOrder; 	// 何番目順か
	public int							TargetOrderType; 	// 抽出順番
	private BattleParamCtrl				m_ParamCtrl;

	public															BattleMoveData( move_VO m_move_VO, BattleMoveData prevData )
	{
		this.m_move_VO = m_move_VO;
		// shapeをありがたく使わせてもらう

		if( m_move_VO.shape_type != 0 )
		{
			// shape_type is split by place value, so 302050003 gives TargetOrderType 3,
			// TargetOrder 2, TargetType 5 and attack shape 3. When shape_type is 0, Shape stays
			// null and these fields keep their defaults.
			TargetOrderType = m_move_VO.shape_type / 100000000;
			int target_orderAndTargetAndApplyType = m_move_VO.shape_type % 100000000;
			TargetOrder = target_orderAndTargetAndApplyType / 1000000;
			int targetAndApplyType = m_move_VO.shape_type % 1000000;
			TargetType = (BattleDefine.ENEMY_AI_TARGET)(targetAndApplyType / 10000);
			// A target type of NONE is replaced by LOW_RANGE.
			if( TargetType == BattleDefine.ENEMY_AI_TARGET.NONE )
			{
				TargetType = BattleDefine.ENEMY_AI_TARGET.LOW_RANGE ;
			}
			Shape = new BattleShape( (BattleDefine.ATTACK_SHAPE)(m_move_VO.shape_type % 10000), m_move_VO.shape_x, m_move_VO.shape_y, m_move_VO.shape_z, m_move_VO.size_x, m_move_VO.size_y, m_move_VO.size_z );
		}
		XYZ = new Vector3( m_move_VO.x, m_move_VO.y, m_move_VO.z );
		if( !StringExtension.IsNullOrNullStringOrEmpty( m_move_VO.param ) )
		{
			m_ParamCtrl = new BattleParamCtrl() ;
			m_ParamCtrl.Init( m_move_VO.param ) ;
		}
	}

	public move_VO		move_VO							{ get{ return m_move_VO ; } }
	public bool			IsTargetTypeSortAscending		{ get{ return TargetType == BattleDefine.ENEMY_AI_TARGET.HIGH_HP || TargetType == BattleDefine.ENEMY_AI_TARGET.HIGH_RANGE ; } }
	public BattleParamCtrl MoveParamCtrl				{ get{ return m_ParamCtrl ; } }

	public int			Id								{ get{ return m_move_VO.id; } }
	private float		EndTime							{ get{ return m_move_VO.end_time; } }
	/// <summary>
	/// Inertia is fixed at 1 on every axis, whatever the row holds.
	/// </summary>
	public float		InertiaX						{ get{ return 1; } }
	public float		InertiaY						{ get{ return 1; } }
	public float		InertiaZ						{ get{ return 1; } }
	public float		X								{ get{ return this.XYZ.x; } }
	public float		Y								{ get{ return this.XYZ.y; } }
	public float		Z								{ get{ return this.XYZ.z; } }
	public Vector3		XYZ								{ get;set; }	// ミサイルで上書きするので
	public BattleDefine.BattleMoveType	MoveType		{ get { return (BattleDefine.BattleMoveType)m_move_VO.type; } }
	public bool			IsBoneTrace						{ get { return MoveType == BattleDefine.BattleMoveType.ATTACH_PARENT_BONE || MoveType == BattleDefine.BattleMoveType.ATTACH_POSITION_BONE || MoveType == BattleDefine.BattleMoveType.ATTACH_POSITION_BONE_END_Y || MoveType == BattleDefine.BattleMoveType.ATTACH_BULLET_BONE; } }
	public bool			IsTerritory						{ get { return MoveType == BattleDefine.BattleMoveType.ENEMY_WARP_POS || MoveType == BattleDefine.BattleMoveType.ENEMY_WARP_CURRENT_POS ; } }
	public string		MoveParam						{ get { return m_move_VO.param ; } }

	/// <summary>
	/// For -1 and -2 the answer is fixed; otherwise bit 1 decides. With through 3, wall, outer
	/// wall, ground and character pass-through are all true and gravity pass-through is false.
	/// </summary>
	public bool			IsWallThrough
	{
		get
		{
			if( m_move_VO.through == (int)THROUGH.WALL_AND_CHARA_EXCEPT_OUTERWALL )
			{
				return true;
			}
			if( m_move_VO.through == (int)THROUGH.EXCEPT_GROUND )
			{
				return true;
			}
			return ( ( m_move_VO.through & (int)THROUGH.WALL_ONLY ) != 0 );
		}
	}
	/// <summary>
	/// Differs from IsWallThrough only for -1, which keeps the outer wall solid.
	/// </summary>
	public bool			IsOuterWallThrough
	{
		get
		{
			if( m_move_VO.through == (int)THROUGH.WALL_AND_CHARA_EXCEPT_OUTERWALL )
			{
				return false;
			}
			if( m_move_VO.through == (int)THROUGH.EXCEPT_GROUND )
			{
				return true;
			}
			return ( ( m_move_VO.through & (int)THROUGH.WALL_ONLY ) != 0 );
		}
	}
	/// <summary>
	/// Both negative values keep ground collision; otherwise the same wall bit 1 decides.
	/// </summary>
	public bool			IsGroundThrough
	{
		get
		{
			if( m_move_VO.through == (int)THROUGH.WALL_AND_CHARA_EXCEPT_OUTERWALL )
			{
				return false;
			}
			if( m_move_VO.through == (int)THROUGH.EXCEPT_GROUND )
			{
				return false;
			}
			return ( ( m_move_VO.through & (int)THROUGH.WALL_ONLY ) != 0 );
		}
	}
	/// <summary>
	/// Reads bit 4, and both negative values turn it off.
	/// </summary>
	public bool			IsOuterWallHitWithBodySize
	{
		get
		{
			if( m_move_VO.through == (int)THROUGH.WALL_AND_CHARA_EXCEPT_OUTERWALL )
			{
				return false;
			}
			if( m_move_VO.through == (int)THROUGH.EXCEPT_GROUND )
			{
				return false;
			}
			return ( ( m_move_VO.through & 4 ) != 0 );
		}
	}
	/// <summary>
	/// Both negative values pass through characters; otherwise bit 2 decides, so through 2 or 3
	/// gives true.
	/// </summary>
	public bool			IsCharacterThrough
	{
		get
		{
			if( m_move_VO.through == (int)THROUGH.WALL_AND_CHARA_EXCEPT_OUTERWALL )
			{
				return true;
			}
			if( m_move_VO.through == (int)THROUGH.EXCEPT_GROUND )
			{
				return true;
			}
			return ( ( m_move_VO.through & (int)THROUGH.CHARA_ONLY ) != 0 );
		}
	}
	/// <summary>
	/// Reads bit 8, so through 9 passes walls and ignores gravity but still collides with
	/// characters.
	/// </summary>
	public bool			IsGravityThrough
	{
		get
		{
			if( m_move_VO.through == (int)THROUGH.WALL_AND_CHARA_EXCEPT_OUTERWALL )
			{
				return false;
			}
			if( m_move_VO.through == (int)THROUGH.EXCEPT_GROUND )
			{
				return false;
			}
			return ( ( m_move_VO.through & 8 ) != 0 );
		}
	}

	public BattleDefine.RETURN_TYPE	Return			{ get { return (BattleDefine.RETURN_TYPE)m_move_VO.return_type; } }
	public bool				IsHomingReturn		{ get { return Return == BattleDefine.RETURN_TYPE.START_HORMING_TARGET || Return == BattleDefine.RETURN_TYPE.START_HORMING_TARGET_CENTER || Return == BattleDefine.RETURN_TYPE.BACKWARD_SEARCH_WITHOUT_RETURN ; } }
	public BattleDefine.HOMING_TARGET_FILTER HomingTargetFilter	{ get { return (BattleDefine.HOMING_TARGET_FILTER)m_move_VO.shape_filter ; } }
	/// <summary>
	/// True only when every bit of INVALID_ENABLE is set in shape_filter.
	/// </summary>
	public bool				IsTargetingInvalidEnable	{ get { return ( HomingTargetFilter & BattleDefine.HOMING_TARGET_FILTER.INVALID_ENABLE ) == BattleDefine.HOMING_TARGET_FILTER.INVALID_ENABLE ; } }


	/// <summary>
	/// EndTime values -2 to -5 select the damage, ground damage, air damage and upper damage frames
	/// passed in, and any other value, including -1, is returned unchanged. An EndTime of -3 with a
	/// damageGroundFrame of 0.7 returns 0.7.
	/// </summary>
	public float			GetEndTime( float damageFrame, float damageGroundFrame, float damageAirFrame, float damageUpperFrame, float moveStartTime, BattleCharacterBase parent )
	{
		float bufferTimer = EndTime;
		if( bufferTimer == -2 )
		{
			bufferTimer = damageFrame;
		}
		else if( bufferTimer == -3 )
		{
			bufferTimer = damageGroundFrame;
		}
		else if( bufferTimer == -4 )
		{
			bufferTimer = damageAirFrame;
		}
		else if( bufferTimer == -5 )
		{
			bufferTimer = damageUpperFrame;
		}

		return bufferTimer;
	}

	/// <summary>
	/// Needs a non-empty param column, because m_ParamCtrl is only created then; the TryGet methods
	/// below fall back to the default instead.
	/// </summary>
	public int			GetCountFloatParam()
	{
		return m_ParamCtrl.GetCountFloatParam() ;
	}
	
	public int			GetCountStringParam()
	{
		return m_ParamCtrl.GetCountStringParam() ;
	}

	public float TryGetFloatParam( int index, float defaultParam )
	{
		if( m_ParamCtrl == null )
		{
			return defaultParam ;
		}

		return m_ParamCtrl.TryGetFloatParam( index, defaultParam ) ;
	}

	public string TryGetStringParam( int index, string defaultParam )
	{
		if( m_ParamCtrl == null )
		{
			return defaultParam ;
		}

		return m_ParamCtrl.TryGetStringParam( index, defaultParam ) ;
	}
}
