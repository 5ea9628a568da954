/*
 * Exposes one rotation row read-only and decodes its type column into a rotation mode and one
 * angle flag.
 */
using UnityEngine;


public class BattleRotData
{
	public enum ROT_TYPE
	{
		SHFT_ROT_SHIFT,		// 現状の回転とずらし
		SHFT_ROT,			// 独自画面中央の回転補正（攻撃の判定が拡散する為、ずらし強攻撃系に専用）
		BODY_CENTER_SHFT_ROT,	// 独自画面中央の回転補正(ｚはキャラの胸を基準に回転する)
	}
	private rot_VO	rot_VO;

	public BattleRotData( rot_VO rot_VO )
	{
		this.rot_VO		= rot_VO;
	}

	public int			Id					{ get{ return rot_VO.id; } }
	public float		EndTime				{ get{ return rot_VO.end_time; } }
	/// <summary>
	/// Reads the same column as EndTime.
	/// </summary>
	public float		RotTime				{ get{ return rot_VO.end_time; } }
	/// <summary>
	/// type packs two digits: the units give RotType and the tens select at most one angle flag, so
	/// 41 means SHFT_ROT with IsScreenCenterAngle set.
	/// </summary>
	public ROT_TYPE		RotType				{ get{ return (ROT_TYPE)(rot_VO.type % 10); } }
	public bool			IsSpeedAngle		{ get{ return (rot_VO.type / 10) == 1 ; } }
	public bool			IsNoResetAngle		{ get{ return (rot_VO.type / 10) == 2 ; } }
	public bool			IsParentBoneAngle	{ get{ return (rot_VO.type / 10) == 3 ; } }
	public bool			IsScreenCenterAngle	{ get{ return (rot_VO.type / 10) == 4 ; } }
	public bool			IsNoResetAllAngle	{ get{ return (rot_VO.type / 10) == 5 ; } }
	
	/// <summary>
	/// A row counts as a rotation when any angle is non-zero or the speed, parent bone or
	/// screen-center flag is set; either no-reset flag alone does not count.
	/// </summary>
	public bool			IsRot				{ get {return AngleX != 0 || AngleY != 0 || AngleZ != 0 || IsSpeedAngle || IsParentBoneAngle || IsScreenCenterAngle; } }
	public float		AngleX				{ get{ return rot_VO.angle_x; } }
	public float		AngleY				{ get{ return rot_VO.angle_y; } }
	public float		AngleZ				{ get{ return rot_VO.angle_z; } }
	public Vector3		Angle				{ get{ return new Vector3( rot_VO.angle_x, rot_VO.angle_y, rot_VO.angle_z ); } }
	public Vector3		Offset				{ get{ return new Vector3( rot_VO.x, rot_VO.y, rot_VO.z ); } }
	public bool			IsReset				{ get{ return rot_VO.reset == 1; } }
}
