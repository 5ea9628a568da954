/*
 * Holds one motion row: animation names and speed, loop mode, the ids of the chain, move, attack,
 * effect, charge effect and sound rows it uses, and optional parameters read through
 * TryGetFloatInvalidParam.
 */
using UnityEngine ;


public class BattleMotionData
{
	public int					Id;
	public float				EndTime;
	public string				AnimeId;
	public string				AnimeId2;
	public float				AnimeSpeed;
	public float				Anime2Offset;
	public BattleDefine.LOOP_TYPE		Loop;
	public int					ChainId;
	public int					MoveId;
	public int					AttackId;
	public int					EffectId;
	public int					ChargeLoopEffectId;
	public int					ChargeEffectId;
	public int					SeId;

	public BattleDefine.INVALID_TYPE	Invalid;

	private BattleParamCtrl		m_ParamCtrl ;

	public BattleMotionData( motion_VO vo )
	{
		Id = vo.id;
		EndTime = vo.end_time;
		AnimeId = vo.anime_id;
		// The literal text "null" in the table means no animation.
		if( AnimeId == "null" )
		{
			AnimeId = null ;
		}
		AnimeId2 = vo.anime_id2;
		if( AnimeId2 == "null" )
		{
			AnimeId2 = null ;
		}
		Loop = (BattleDefine.LOOP_TYPE)vo.anime_loop;
		AnimeSpeed = vo.anime_speed;
		Anime2Offset = vo.anime2_z_offset;
		// A negative sub-id means the linked row shares this motion's id, so chain_id -1 on motion
		// 50 gives ChainId 50.
		ChainId = vo.chain_id < 0 ? vo.id : vo.chain_id;
		MoveId = vo.move_id < 0 ? vo.id : vo.move_id;
		AttackId = vo.attack_id < 0 ? vo.id : vo.attack_id;
		EffectId = vo.effect_id < 0 ? vo.id : vo.effect_id;
		ChargeLoopEffectId = vo.charge_loop_effect_id < 0 ? vo.id : vo.charge_loop_effect_id;
		ChargeEffectId = vo.charge_effect_id < 0 ? vo.id : vo.charge_effect_id;
		SeId = vo.se_id < 0 ? vo.id : vo.se_id;

		Invalid = (BattleDefine.INVALID_TYPE)vo.invalid;
		// The parameter controller exists only for a non-empty value, which is why
		// TryGetFloatInvalidParam checks it for null.
		if( !StringExtension.IsNullOrNullStringOrEmpty( vo.invalid_param ) )
		{
			m_ParamCtrl = new BattleParamCtrl() ;
			m_ParamCtrl.Init( vo.invalid_param ) ;
		}
	}

	public bool IsAnimeSpeedStatus
	{
		get
		{
			// -10 here, and -9 below, are marker values rather than speeds; they are compared with
			// tolerance because AnimeSpeed is a float.
			return Mathf.Approximately( AnimeSpeed, -10f ) ;
		}
	}

	public bool IsAnimeSpeedStatus3
	{
		get
		{
			return Mathf.Approximately( AnimeSpeed, -9f ) ;
		}
	}

	public bool Anim1Loop
	{
		get
		{
			return Loop == BattleDefine.LOOP_TYPE.LOOP ;
		}
	}

	public float TryGetFloatInvalidParam( int index, float defaultParam )
	{
		if( m_ParamCtrl == null )
		{
			return defaultParam ;
		}

		return m_ParamCtrl.TryGetFloatParam( index, defaultParam ) ;
	}
}
