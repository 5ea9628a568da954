/*
 * Holds one sound row, turning the text "null" into null for the voice key and the sound id.
 */
using UnityEngine ;
using System ;

public class BattleSeData
{
	public int									Id;
	public float								EndTime;
	public string								VoiceKey;
	public string								SeId;
	public float								Volume;
	public float								Pitch;
	public BattleDefine.SE_TYPE					Type;

	public BattleSeData( se_VO se_VO )
	{
		Id		= se_VO.id;
		EndTime = se_VO.end_time;
		VoiceKey = se_VO.voice_key;
		if( VoiceKey == "null" )
		{
			VoiceKey = null ;
		}
		SeId = se_VO.se_id;
		if( SeId == "null" )
		{
			SeId = null ;
		}
		Volume = se_VO.volume;
		Pitch = se_VO.pitch;
		Type = (BattleDefine.SE_TYPE)se_VO.type;
	}

	public float BattleSpeedPitch
	{
		get
		{
			// Only BATTLE_BGM is scaled by the battle's default time scale: pitch 1 with scale 1.5
			// gives 1.5, while other types keep their pitch.
			return Pitch * ( Type == BattleDefine.SE_TYPE.BATTLE_BGM ? SQ_BattleCtrl.Instance.DefaultTimeScale : 1f );
		}
	}

	public bool Loop
	{
		get{ return Type == BattleDefine.SE_TYPE.LOOP ; }
	}
}
