/*
 * Starts a new movement step from a BattleMoveData record by setting up the per-move fields that
 * frame updates read: m_MoveEndPos, m_MoveHeight, m_MoveMidPos, m_MoveAccele, m_Speed and the
 * facing flag IsLeft. The work runs in a fixed order. It stores the data, sets up the start time
 * and position, and runs a first facing pass driven by input or map bounds. It then picks a homing
 * target from the move's shape and fills the end position, height and curve per MoveType. After
 * that it recomputes m_Speed per MoveType and snaps some MOVE_TO types at once when their end time
 * is zero. A second facing pass runs last, because it reads the new m_Speed and the chosen target.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// バトルキャラクター
/// </summary>
public partial class BattleCharacterBase : MonoBehaviour
{
	// ========================================================================================================
	/// <summary>
	/// 移動データの開始
	/// </summary>
	/// <param name="data"></param>
	/// <param name="hasPrevMoveTime"></param>
	protected virtual void StartMoveData( BattleMoveData data, bool hasPrevMoveTime )
	{
		// Shadow avatars return before any field is written, so they keep the previous move's end
		// position, speed and target.
		if ( CharacterType == CHARACTER_TYPE.SHADOW_AVATER )
		{
			return;
		}
		
		// Later steps read both this field and the data parameter directly, for example
		// data.TargetType in the homing search and m_BattleMoveData.move_VO for the fan angle
		// range.
		m_BattleMoveData = data;
		// Continuing keeps m_MoveStartTime, so every Init duration (endTime - m_MoveStartTime)
		// covers only what is left. For example, endTime 0.5 with a kept start of 0.2 gives 0.3,
		// while a fresh start gives 0.5.
		if ( hasPrevMoveTime == true )
		{
			// ベースの時間から再開
		}
		else
		{
			// 新たに開始
			m_MoveStartTime = 0.0f;
		}

		// 親の参照を解除
		m_AttachParentBone = null;
		// The handler is removed before the reference is dropped so the old parent's animation
		// stops calling OnParentBoneAnimationReset. ATTACH_PARENT_BONE below stores a new
		// animation reference but does not subscribe here.
		if ( m_AttachParentBoneAnime != null )
		{
			m_AttachParentBoneAnime.OnReset -= OnParentBoneAnimationReset;
			m_AttachParentBoneAnime = null;
		}
					
		// 開始時間
		float endTime = BattleMoveData.GetEndTime( m_DamageTime, m_DamageTimeRevGround, m_DamageTimeRevAir, m_DamageTimeRevUpper, m_MoveStartTime, this );
		// 開始座標
		m_MoveStartPos = transform.position;

		// 切り返し
		switch ( BattleMoveData.Return )
		{
		// Applies the first facing pass before any end position is computed. For the stick types,
		// the facing flips when the stick's x opposes MoveSign. For example, MoveSign 1 with stick
		// x -0.8 gives -0.8 < 0 and flips, while a zero stick never flips. START_TARGET_AND_STICK
		// gets a second chance in the final facing pass.
		case BattleDefine.RETURN_TYPE.START_STICK_ONLY:
		case BattleDefine.RETURN_TYPE.START_TARGET_AND_STICK:
			if ( MoveSign * m_Input.StickInput.x < 0.0f )
			{
				IsLeft = ! IsLeft;
			}
			break;
		// Same rule as the stick cases but driven by the flick input's x.
		case BattleDefine.RETURN_TYPE.START_FLICK_ONLY:
			if ( MoveSign * m_Input.FlickInput.x < 0.0f )
			{
				IsLeft = ! IsLeft;
			}
			break;
			
		// これはコマンドデータのXに左右の移動量を入力するのと前方範囲を広げるためのフラグです。
		case BattleDefine.RETURN_TYPE.FORCE_RETURN:
		{
			// Flips with no condition every time this return type starts a move.
			IsLeft = ! IsLeft;
		}
			break;
		
		// 壁519固有です。
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_1:
		// The nine BACK_WALL values share one branch, and their distance comes from their position
		// after BACK_WALL_RETURN_1.
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_2:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_3:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_4:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_5:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_6:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_7:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_8:
		case BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_9:
		{
			// rightCount relies on the nine values being consecutive, so RETURN_1 gives 1 and
			// RETURN_9 gives 9. Reordering the enum would change these distances.
			int rightCount = ((int)BattleMoveData.Return) - ( int )BattleDefine.RETURN_TYPE.BACK_WALL_RETURN_1 + 1;
			// The rectangle's x range is compared with world x here, and the map cases below treat
			// the rectangle's y as world z.
			Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
			
			// Probes a point rightCount units behind the facing direction and flips if that point
			// lies outside the map's x range. For example, x 2, MoveSign 1 and RETURN_3 probe x
			// -1; with xMin 0 that is outside, so the character turns.
			if ( ( transform.position.x - ( rightCount * MoveSign) < moveArea.xMin ) || 
			     ( moveArea.xMax < transform.position.x - ( rightCount * MoveSign) ) 
			   )
			{
				IsLeft = ! IsLeft;
			}
		}
			break;
			
		case BattleDefine.RETURN_TYPE.FORCE_LIGHT_ANGLE:
		{
			// Saves the current facing before forcing IsLeft to false, so a later
			// FORCE_BEFORE_ANGLE move can restore it.
			BeforeForceAngleLeft = IsLeft;
			IsLeft = false;
		}
			break;
		case BattleDefine.RETURN_TYPE.FORCE_BEFORE_ANGLE:
		{
			// Restores the saved facing and clears the saved value to false. If no
			// FORCE_LIGHT_ANGLE ran before, this sets IsLeft to false.
			IsLeft = BeforeForceAngleLeft;
			BeforeForceAngleLeft = false;
		}
			break;
		}
		
		// プレイヤーがめり込まないように、起動時のコリジョン状態を戻します。
		if ( m_BodyCollider != null )
		{
			// Runs on every move start, so the collider is re-enabled exactly when the character
			// is not wall-through.
			m_BodyCollider.enabled = ( IsWallThrough == false );
		}
		
		// 移動範囲の設定
		if ( BattleMoveData.Shape != null )
		{
			// When the move has no shape, this block is skipped and m_HomingTarget keeps whatever
			// the previous move left in it. isFind starts true, and only the extern shape types
			// turn off the search.
			BattleShape shape = BattleMoveData.Shape;
			bool isFind = true;
			if ( shape.ShapeType == BattleDefine.ATTACK_SHAPE.FAN_INPUT_AGNLE3D )
			{
				if ( m_Input.IsStickInput == true )
				{
					// The fan is aimed along the stick, with x mirrored by MoveSign. Stick (0,1)
					// gives 90 degrees; stick (1,0) gives 0 with MoveSign 1 and 180 with MoveSign
					// -1. The fan's width comes from size_x of the move's move_VO.
					shape.AngleOffset = Mathf.Atan2( m_Input.StickInput.y, MoveSign * m_Input.StickInput.x ) * Mathf.Rad2Deg;
					shape.AngleRange  = m_BattleMoveData.move_VO.size_x;
				}
				else
				{
					// With no stick input, the fan points straight ahead at 0 degrees and opens to
					// 180.
					shape.AngleOffset =   0.0f;
					shape.AngleRange  = 180.0f;
				}
			}
			else if ( shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN || shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN_OFFSET_POS )
			{
				// 拡張なので、ホーミングする必要がない
				isFind = false;
				
				// 当たった相手から強制的にロックします
				if ( AttackCollider.HitList.Count > 0 )
				{
					// Locks onto the first entry of this character's attack hit list. An empty
					// list clears the target.
					m_HomingTarget = AttackCollider.HitList[0];
				}
				else
				{
					m_HomingTarget = null;
				}
			}
			else if ( shape.ShapeType == BattleDefine.ATTACK_SHAPE.ATTACKER_EXTERN )
			{
				// 拡張なので、ホーミングする必要がない
				isFind = false;
				
				// 当たった相手から強制的にロックします
				if ( RootParent.AttackCollider.HitList.Count > 0 )
				{
					// Same lock rule, but it reads the root parent's hit list instead of this
					// character's own.
					m_HomingTarget = RootParent.AttackCollider.HitList[0];
				}
				else
				{
					m_HomingTarget = null;
				}
			}
			
			if ( isFind == true )
			{
				// The sort comparer is built from the attack data for the current motion's
				// AttackId and from the last target. The search region is TargetRegion unless the
				// move targets gimmick block boxes. Later cases test m_HomingTarget for null
				// before using it.
				BattleAttackData attackData = GetAttackData( m_BattleMotionData.AttackId );
				BattleFindTargetSort sort = new BattleFindTargetSort( this, BattleMoveData, attackData, m_LastTarget );
				BattleDefine.REGION region = TargetRegion;
				if ( data.TargetType == BattleDefine.ENEMY_AI_TARGET.GIMMICK_BLOCK_BOX )
				{
					region = BattleDefine.REGION.ENEMY_GIMMICK;
				}
				m_HomingTarget = BattleUtili.FindTargetOrder( region, data.TargetOrder, data.TargetOrderType, sort.HomingCompare );
			}
		}

		// 移動量
		switch ( BattleMoveData.MoveType )
		{
		// 速度の移動
		case BattleDefine.BattleMoveType.ACCELE_TO:
		{
			// End position is the start plus the data offset, with only X mirrored by MoveSign.
			// For example, start (1,0,0), X 2 and MoveSign -1 give end x -1. The TO, MID and LOW
			// variants differ only in Init's first argument: 0.5, 0.7 or 0.95.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_MID:
		{
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
			m_MoveAccele.Init( 0.7f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOW:
		{
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
			m_MoveAccele.Init( 0.95f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_PARAM:
		{
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
			// Init's first argument comes from the first float move parameter and falls back to
			// 1.0 when that parameter is absent.
			m_MoveAccele.Init( BattleMoveData.MoveParamCtrl.TryGetFloatParam( 0, 1.0f ), 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_FIND_TARGET_AREA:
		{
			if ( BattleMoveData.Shape != null )
			{
				// With a shape, the end point is a random position inside it. Without one, it is
				// the start dropped to y 0 plus the mirrored X and Z. The arc's peak height is the
				// start y plus Y.
				m_MoveEndPos = BattleCollisionUtil.GetRandomPos( m_MoveStartPos, BattleMoveData.Shape, MoveSign );
			}
			else
			{
				m_MoveEndPos = new Vector3( m_MoveStartPos.x, 0.0f, m_MoveStartPos.z ) + new Vector3( BattleMoveData.X * MoveSign, 0.0f, BattleMoveData.Z );
			}
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_FIND_TARGET_AREA_GROUND:
		{
			// Xを左右で反転します。
			if ( BattleMoveData.Shape != null )
			{
				// The coop random position is used only in coop battles, for a boss root parent
				// that has a random table; every other case uses the plain random position.
				if ( SQ_BattleCtrl.Instance.IsCoop == true && RootParent.IsBossEnemy == true && RootParent.RandomTable != null )
				{
					m_MoveEndPos = BattleCollisionUtil.GetRandomPosForCoop( RootParent, m_MoveStartPos, BattleMoveData.Shape, MoveSign );
				}
				else
				{
					m_MoveEndPos = BattleCollisionUtil.GetRandomPos( m_MoveStartPos, BattleMoveData.Shape, MoveSign );
				}
			}
			else
			{
				m_MoveEndPos = new Vector3( m_MoveStartPos.x, 0.0f, m_MoveStartPos.z ) + new Vector3( BattleMoveData.X * MoveSign, 0.0f, BattleMoveData.Z );
			}
			// Flattens the end y to 0 whichever branch produced the end point, which is what
			// separates this type from the non-ground variant above.
			m_MoveEndPos = new Vector3( m_MoveEndPos.Value.x, 0.0f, m_MoveEndPos.Value.z );
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_MOTION_CENTER:
		{
			// Targets the motion center plus the mirrored offset, keeping the center's own height.
			m_MoveEndPos = new Vector3( m_MotionCenterPos.x, m_MotionCenterPos.y, m_MotionCenterPos.z ) + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_MOTION_CENTER_GROUND:
		{
			// The center's y is replaced by 0 but the data's Y is still added, so the end height
			// equals Y.
			m_MoveEndPos = new Vector3( m_MotionCenterPos.x, 0.0f, m_MotionCenterPos.z ) + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_SET_POS:
		{
			// The offset comes from float parameters 0 to 2, each defaulting to 0, with parameter
			// 0 mirrored. The data's Y sets only the arc height here, not the end point.
			m_MoveEndPos = TempPos + new Vector3( BattleMoveData.TryGetFloatParam( 0, 0.0f ) * MoveSign, BattleMoveData.TryGetFloatParam( 1, 0.0f ), BattleMoveData.TryGetFloatParam( 2, 0.0f ) );
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_MOTION_CENTER_BOW:
		{
			// The offset comes from GetBattleMoveDataVec instead of the raw X, Y and Z; only its x
			// is mirrored.
			Vector3 offset = GetBattleMoveDataVec( BattleMoveData );
			m_MoveEndPos = new Vector3( m_MotionCenterPos.x, m_MotionCenterPos.y, m_MotionCenterPos.z ) + new Vector3( offset.x * MoveSign, offset.y, offset.z );
			m_MoveAccele.Init( 0.95f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_MAP_CENTER:
		{
			Vector2 center = SQ_BattleCtrl.Instance.Map.MoveArea.center;
			// The rectangle center's y becomes world z, and X is not mirrored here, unlike
			// MAP_CENTER_SIGN. For example, xMin 0 with width 10 and yMin -2 with height 4 give
			// center (5,0); X 1 and Z 0 then give end (6, Y, 0).
			m_MoveEndPos = new Vector3( BattleMoveData.X + center.x, BattleMoveData.Y, BattleMoveData.Z + center.y );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_MAP_Z_CENTER:
		{
			Rect mapArea         = SQ_BattleCtrl.Instance.Map.MoveArea;
			BattleCamera camera  = SQ_BattleCtrl.Instance.BattleCamera;
			float x              = transform.position.x;
			// Clamps the current x inside the map shrunk by the camera limit offsets. For example,
			// map x 0 to 20, offsets 3 and 3, and x 1 give 3. Max runs first and Min second, so if
			// the limits cross, the upper limit wins.
			x                    = Mathf.Max( x, mapArea.xMin + camera.LimitOffsetTopLeft.x     );
			x                    = Mathf.Min( x, mapArea.xMax - camera.LimitOffsetButtomRight.x );
			// z goes to the middle of the rectangle's y range, and then the mirrored data offset
			// is added.
			m_MoveEndPos         = new Vector3( x, 0.0f, ( mapArea.yMin + mapArea.yMax ) * 0.5f  );
			m_MoveEndPos         = m_MoveEndPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_SET_POS:
		{
			// TempPos plus the unmirrored XYZ vector, so facing has no effect on this target.
			m_MoveEndPos = TempPos + BattleMoveData.XYZ;
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_MAP_CENTER_SIGN:
		{
			Vector2 center = SQ_BattleCtrl.Instance.Map.MoveArea.center;
			// Same as MOVE_TO_MAP_CENTER except that X is mirrored by MoveSign.
			m_MoveEndPos = new Vector3( BattleMoveData.X * MoveSign + center.x, BattleMoveData.Y, BattleMoveData.Z + center.y );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_CURRENT_X_MAP_Z_CENTER:
		{
			Vector2 center = SQ_BattleCtrl.Instance.Map.MoveArea.center;
			// Keeps the current x shifted by the mirrored X, and takes z from the map center.
			m_MoveEndPos = new Vector3( transform.position.x + BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z + center.y );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_CAMERA_X_CENTER:
		{
			// Takes the camera's x and this character's own z at height 0, then adds the mirrored
			// data offset.
			m_MoveEndPos = new Vector3( SQ_BattleCtrl.Instance.BattleCamera.transform.position.x, 0.0f, transform.position.z );
			m_MoveEndPos = m_MoveEndPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_GROUND:
		{
			// Offset from the start as in ACCELE_TO, but with the end flattened to y 0. Y goes
			// only into the arc height.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
			m_MoveEndPos = new Vector3( m_MoveEndPos.Value.x, 0.0f, m_MoveEndPos.Value.z );
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_FIELD_GROUND:
		{
			// X and Z are absolute world coordinates, neither relative to the start nor mirrored.
			m_MoveEndPos = new Vector3( BattleMoveData.X, 0.0f, BattleMoveData.Z );
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_MUL_STICK_GROUND:
		{
			// X and Z are scaled by the stick axes rather than MoveSign, so a neutral stick gives
			// no horizontal travel and the character jumps in place.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * m_Input.StickInput.x, BattleMoveData.Y, BattleMoveData.Z * m_Input.StickInput.y );
			m_MoveEndPos = new Vector3( m_MoveEndPos.Value.x, 0.0f, m_MoveEndPos.Value.z );
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.ENEMY_WARP_CURRENT_POS:
		case BattleDefine.BattleMoveType.ENEMY_WARP_POS:
		{
			// Only enemies have a warp target. Other characters log an error, and m_MoveEndPos
			// keeps its value from the previous move.
			if ( this is BattleEnemy )
			{
				Vector3 warpPos = ( this as BattleEnemy ).MoveTargetPos;
				m_MoveEndPos    = new Vector3( warpPos.x, warpPos.y, warpPos.z );
			}
			else
			{
				// エネミー以外は未対応です
				m_BaseDebug.LogError( "エネミー以外は未対応" );
			}
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_INITIAL_POS:
		{
			// Only players have a stage start position. For other types, neither the end point nor
			// the height is written.
			if ( this is BattlePlayer )
			{
				Vector3 warpPos = ( this as BattlePlayer ).InitialStagePos;
				m_MoveEndPos    = new Vector3( warpPos.x, warpPos.y, warpPos.z );
				m_MoveHeight    = m_MoveStartPos.y + BattleMoveData.Y;
			}
			else
			{
				// プレイヤー以外は未対応です
				m_BaseDebug.LogError( "プレイヤー以外は未対応" );
			}
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_FORMATION_BASE_POS:
		{
			Vector3 warpPos;
		// A bullet uses its root parent's formation base; other characters use their own. The
		// base's y is dropped in both cases.
		if ( this is BattleBullet )
		{
			warpPos = ( this as BattleBullet ).RootParent.FormationBasePos;
		}
		else
		{
			warpPos = FormationBasePos;
		}
		m_MoveEndPos = new Vector3( warpPos.x, 0f, warpPos.z ); ;
		m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		case BattleDefine.BattleMoveType.MUL_STICK_ACCELE:
		{
			// Stick-scaled like JUMP_TO_MUL_STICK_GROUND without flattening; Init gets 0.6 and
			// 1/30 instead of the 0.0625 used elsewhere.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * m_Input.StickInput.x, BattleMoveData.Y, BattleMoveData.Z * m_Input.StickInput.y );
			m_MoveAccele.Init( 0.6f, 1.0f/30.0f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.MUL_STICK_ACCELE_AND_HOMING:
		{
			// With stick input, the end point is the stick-scaled offset. Without it, the end
			// point falls back to the homing position for the attack data enabled for this move
			// id.
			if ( m_Input.IsStickInput == true )
			{
				m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * m_Input.StickInput.x, BattleMoveData.Y, BattleMoveData.Z * m_Input.StickInput.y );
			}
			else
			{
				m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, m_BattleAttack.GetEnableAttackData( BattleMoveData.Id ), Vector3.zero, false );
			}
			m_MoveAccele.Init( 0.6f, 1.0f/30.0f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO:
		case BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO_MID:
		case BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO_LOW:
		{
			// The DASH_CANCEL buff sum, which defaults to 1.0, scales the X and Z reach; the
			// string "NORANGE" in the first parameter cancels the buff. For example, X 4, flick x
			// 0.5 and buff 1.5 give 3 units of x travel.
			float buffValue = Buff.GetBuffParamSum( BattleDefine.BUFF_ID.DASH_CANCEL, 1.0f );
			if ( BattleMoveData.TryGetStringParam( 0, string.Empty ) == "NORANGE" )
			{
				buffValue   = 1.0f;
			}
			m_MoveEndPos    = m_MoveStartPos + new Vector3( BattleMoveData.X * m_Input.FlickInput.x * buffValue, BattleMoveData.Y, BattleMoveData.Z * m_Input.FlickInput.y * buffValue );
			// The three flick types share the end point and differ only in Init's first argument,
			// 0.5, 0.7 or 0.95, which matches ACCELE_TO, MID and LOW.
			if ( BattleMoveData.MoveType == BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO )
			{
				m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
			}
			else if ( BattleMoveData.MoveType == BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO_MID )
			{
				m_MoveAccele.Init( 0.7f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
			}
			else if ( BattleMoveData.MoveType == BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO_LOW )
			{
				m_MoveAccele.Init( 0.95f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
			}
		}
			break;
			
		// ロック＆スティック移動
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_STICK_ANGLE_LIMIT:
		{
			// The stick-scaled offset is passed into the homing calculation, so the stick shifts
			// the locked destination.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, m_BattleAttack.GetEnableAttackData( BattleMoveData.Id ), new Vector3( BattleMoveData.X * m_Input.StickInput.x, BattleMoveData.Y, BattleMoveData.Z * m_Input.StickInput.y ), false );
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		
		// ロック移動
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_TARGET:
		{
			// AutoOffset needs the whole move parameter string to equal "AutoOffset".
			// TargetDamageCenter only checks the first string parameter. Both checks require a
			// non-empty parameter.
			bool isAutoOffset = ( ( StringExtension.IsNullOrNullStringOrEmpty( BattleMoveData.MoveParam ) == false ) && ( BattleMoveData.MoveParam == "AutoOffset" ) );
			bool isTargetDamageCenter = ( ( StringExtension.IsNullOrNullStringOrEmpty( BattleMoveData.MoveParam ) == false ) && ( BattleMoveData.TryGetStringParam( 0, string.Empty ) == "TargetDamageCenter" ) );
			if ( m_HomingTarget != null )
			{
				if ( isAutoOffset == true )
				{
					m_MoveEndPos = new Vector3( m_HomingTarget.transform.position.x, 0.0f, m_HomingTarget.transform.position.z );
					
					// ターゲットのちょっとだけ手前を指定するように座標をずらす
					float offsetValue = 0.0f;
					// The half body size comes from the body collider when the target has one, and
					// from DamageBodySize otherwise; it is signed by facing.
					if( m_HomingTarget.BodyCollider != null ){
						offsetValue = m_HomingTarget.BodyCollider.BodySize / 2.0f * MoveSign;
					} else {
						offsetValue = m_HomingTarget.DamageBodySize / 2.0f * MoveSign;
					}
					
					// parm1が1の場合は、+方向にオフセットする
					if ( BattleMoveData.X > 0.0f ){
						// A positive X flips the half-size shift to the far side. With body size 2
						// and MoveSign 1, X 0 ends one unit short of the target, while X 0.5 ends
						// one unit past it and then another 0.5 further when X is added below.
						offsetValue *= -1.0f;
					}
					m_MoveEndPos = new Vector3( m_HomingTarget.transform.position.x - offsetValue, 0.0f, m_HomingTarget.transform.position.z );
				}
				else if ( isTargetDamageCenter == true )
				{
					// ダメージを食らう地点の中央
					m_MoveEndPos = GetHomingTargetDamageMovePosition();
				}
				else
				{
					// 普通で
					m_MoveEndPos = new Vector3( m_HomingTarget.transform.position.x, 0.0f, m_HomingTarget.transform.position.z );
				}
				
				// All three target branches share this final mirrored offset, so X both picks the
				// side and adds distance in the AutoOffset branch.
				m_MoveEndPos = m_MoveEndPos + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
			}
			else
			{
				// ターゲットが居ない場合はパラメータ通りの位置に移動
				m_MoveEndPos = new Vector3( BattleMoveData.TryGetFloatParam( 0, 0.0f ) * MoveSign, BattleMoveData.TryGetFloatParam( 1, 0.0f ), BattleMoveData.TryGetFloatParam( 2, 0.0f ) );
				// With no target, float parameters 0 to 2 (default 0, parameter 0 mirrored) are
				// taken relative to the start, so missing parameters leave the character in place.
				m_MoveEndPos = m_MoveEndPos + m_MoveStartPos;
			}
			// Runs whether or not a target exists, so the duration is always set up for this type.
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		// ロック移動
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE:
		{
			// Passes no attack data, and true as the last argument, unlike
			// ACCELE_TO_LOCK_ANGLE_LIMIT.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, null, Vector3.zero, true );
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.SPEED_TO_LOCK_ANGLE:
		{
			// No Init here; this type's motion is carried by m_Speed, which the speed switch
			// computes with an extra 1/16 of time.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f ), true );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_BULLET:
		{
			BattleBullet bullet = null;
			// Looks up a bullet by the name in string parameter 0. A missing list or missing name
			// leaves bullet null.
			if ( m_BulletList != null )
			{
				string findName = BattleMoveData.TryGetStringParam( 0, null );
				if ( findName != null )
				{
					for ( int i = 0; i < m_BulletList.Count; i++ )
					{
						// The loop does not stop at the first match, so when names repeat, the
						// last matching bullet wins.
						if ( m_BulletList[i].CharaName == findName )
						{
							bullet = m_BulletList[i];
						}
					}
				}
			}

			if ( bullet != null )
			{
				Vector3 add = BattleMoveData.XYZ;
				add.x = add.x * MoveSign;
				// Prefers the bullet's own pending end position and uses its current position only
				// when none is set.
				if ( bullet.MoveEndPos != null )
				{
					m_MoveEndPos = bullet.MoveEndPos.Value + add;
				}
				else
				{
					m_MoveEndPos = bullet.transform.position + add;
				}
			}
			else
			{
				// Without a bullet, the end point is float parameter 1 ahead along x from the
				// current position, mirrored by facing.
				m_MoveEndPos     = transform.position + new Vector3( BattleMoveData.TryGetFloatParam( 1, 0.0f ) * MoveSign, 0.0f );
			}

			// Index 0 is read here as a float with default 0.5, while the lookup above reads the
			// same index as the bullet name.
			m_MoveAccele.Init( BattleMoveData.TryGetFloatParam( 0, 0.5f ), 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_ROOT_PARENT:
		{
			// プレイヤー座標が基準に成るようにします
			Vector3 pos = m_MotionCenterPos;
			// Starts from the motion center with the mirrored XYZ offset. Each axis whose float
			// parameter is 0 or missing snaps to the root parent's coordinate plus the offset,
			// while a non-zero parameter keeps the motion center's coordinate. For example,
			// parameters (0,1,0) follow the parent in x and z only. With no root parent, the
			// motion center is used unchanged and the offset is ignored.
			Vector3 vec = BattleMoveData.XYZ;
			vec.x       = vec.x * MoveSign;
			if ( RootParent != null ) {
				Vector3 playerPos = RootParent.transform.position;
				
				// X座標
				if ( BattleMoveData.TryGetFloatParam( 0, 0.0f ) == 0.0f ) {
					pos.x = playerPos.x + vec.x;
				}
				
				// Y座標
				if ( BattleMoveData.TryGetFloatParam( 1, 0.0f ) == 0.0f ) {
					pos.y = playerPos.y + vec.y;
				}
				
				// Z座標
				if ( BattleMoveData.TryGetFloatParam( 2, 0.0f ) == 0.0f ) {
					pos.z = playerPos.z + vec.z;
				}
			}
			m_MoveEndPos  = pos;
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_ROT:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET:
		{
			// Same homing call as SPEED_TO_LOCK_ANGLE, but with an Init curve; the ROT variant is
			// also rotated in the speed switch.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f ), true );
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_ROT_BOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_BOW:
		{
			Vector3 offset = GetBattleMoveDataVec( BattleMoveData );
			// This overload also receives the GetBattleMoveDataVec offset; Init's first argument
			// comes from float parameter 0, defaulting to 0.5.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, offset, GetAttackData( BattleMotionData.Id ), new Vector3( offset.x * MoveSign, 0.0f ), true );
			m_MoveAccele.Init( BattleMoveData.TryGetFloatParam( 0, 0.5f ), 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		
		case BattleDefine.BattleMoveType.JUMP_TO_LOCK_TARGET:
		{
			// The arc height starts as Y and may grow when AutoOffset or TargetDamageCenter adds
			// the target's body height.
			float moveHeight  = BattleMoveData.Y;
			bool isTargetDamageCenter = ( ( StringExtension.IsNullOrNullStringOrEmpty( BattleMoveData.MoveParam ) == false ) && ( BattleMoveData.TryGetStringParam( 0, string.Empty ) == "TargetDamageCenter" ) );
			if ( m_HomingTarget != null )
			{
				Vector3 moveOffset = Vector3.zero;
				float yValue = 0.0f;
				if ( StringExtension.IsNullOrNullStringOrEmpty( BattleMoveData.MoveParam ) == false )
				{
					// A move parameter that parses as an invariant-culture number becomes the y
					// offset on the target, for example "1.5" raises the end point by 1.5.
					if ( float.TryParse( BattleMoveData.MoveParam, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out yValue ) )
					{
						moveOffset.y = yValue;
					}
					
					// ターゲットのちょっとだけ手前を指定するように座標をずらす
					if ( BattleMoveData.MoveParam == "AutoOffset" || isTargetDamageCenter == true )
					{
						// AutoOffset and TargetDamageCenter replace the offset with the mirrored X
						// and Z, dropping any parsed y, and cap the height at 4. For example, Y
						// 1.5 plus body height 3 gives 4.5, which is capped to 4.
						moveOffset = new Vector3( BattleMoveData.X * MoveSign, 0.0f, BattleMoveData.Z );
						moveHeight = moveHeight + m_HomingTarget.BodyHeight;
						moveHeight = Mathf.Min( 4.0f, moveHeight );
					}
				}
				
				// "EndPositionYZero" leaves the offset at zero or at a parsed y, and this line
				// ignores y, so the end point sits on the target's x and z at height 0.
				if ( BattleMoveData.MoveParam == "AutoOffset" || BattleMoveData.MoveParam == "EndPositionYZero" )
				{
					m_MoveEndPos = new Vector3( m_HomingTarget.transform.position.x + moveOffset.x, 0.0f, m_HomingTarget.transform.position.z + moveOffset.z );
				}
				else if ( isTargetDamageCenter == true )
				{
					// ダメージを食らう地点の中央
					m_MoveEndPos = GetHomingTargetDamageMovePosition();
					
					// Float parameters 0 to 2 shift the damage center, with parameter 0 mirrored.
					Vector3 paramLocalPos = new Vector3( BattleMoveData.TryGetFloatParam( 0, 0.0f ) * MoveSign, BattleMoveData.TryGetFloatParam( 1, 0.0f ), BattleMoveData.TryGetFloatParam( 2, 0.0f ) );
					m_MoveEndPos = m_MoveEndPos + paramLocalPos;
				}
				else if ( BattleMoveData.TryGetStringParam( 0, string.Empty ) == "HomingTargetPos" )
				{
					// Uses the target's homing point as seen from this character, plus the full
					// mirrored XYZ offset.
					m_MoveEndPos = m_HomingTarget.GetHomingTargetPos ( transform.position, MoveSign ) + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
				}
				else
				{
					// Falls back to the target's raw position plus whatever offset the parse left,
					// which is zero or a y only.
					m_MoveEndPos = m_HomingTarget.transform.position + moveOffset;
				}
			}
			else
			{
				// With no target, the jump lands one unit ahead in the facing direction.
				m_MoveEndPos = m_MoveStartPos + new Vector3( 1.0f * MoveSign, 0.0f, 0.0f );
			}
			// Set for every branch, so the height is written even when there is no target.
			m_MoveHeight = m_MoveStartPos.y + moveHeight;
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_LIMIT:
		{
			// Without a target the end point is the start, so the move stays in place while still
			// running its Init curve.
			if ( m_HomingTarget != null )
			{
				m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, this.m_BattleAttack.GetEnableAttackData( BattleMoveData.Id ), Vector3.zero, false );
			}
			else
			{
				m_MoveEndPos = m_MoveStartPos;
			}
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_LIMIT_NO_ZERO:
		{
			// GetHomingPos is called even with a null target here, unlike
			// ACCELE_TO_LOCK_ANGLE_LIMIT; Init's first argument comes from float parameter 0,
			// defaulting to 0.5.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f ), false );
			m_MoveAccele.Init( BattleMoveData.TryGetFloatParam( 0, 0.5f ), 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_TSUDA:
		{
			// TSUDA and KITSUNE make the same homing call and differ only in Init's first
			// argument, 0.5 versus 1.5.
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, new Vector3( 999.0f, 0.0f, 999.0f ), GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f ), false );
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_KITSUNE:
		{
			m_MoveEndPos = GetHomingPos( m_HomingTarget, BattleMoveData, new Vector3( 999.0f, 0.0f, 999.0f ), GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f ), false );
			m_MoveAccele.Init( 1.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_LOCK_ANGLE:
		{
			// The homing result's y is zeroed so the jump lands at ground level; Y sets only the
			// arc height.
			Vector3 dir = GetHomingPos( m_HomingTarget, BattleMoveData, new Vector3( BattleMoveData.X, 0.0f, BattleMoveData.Z ), GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f ), false );
			dir.y = 0.0f;
			m_MoveEndPos = dir;
			m_MoveHeight = m_MoveStartPos.y + BattleMoveData.Y;
		}
			break;
		
		case BattleDefine.BattleMoveType.MUL_DAMAGE_ACCELE_TO:
		{
			// Each axis is scaled by the matching m_DamageMove component and by DamageMoveWeight,
			// so a zero damage component cancels travel on that axis. MID and LOW differ only in
			// Init's first argument.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign * m_DamageMove.x * DamageMoveWeight, BattleMoveData.Y * m_DamageMove.y * DamageMoveWeight, BattleMoveData.Z * m_DamageMove.z * DamageMoveWeight );
			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.MUL_DAMAGE_ACCELE_TO_MID:
		{
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign * m_DamageMove.x * DamageMoveWeight, BattleMoveData.Y * m_DamageMove.y * DamageMoveWeight, BattleMoveData.Z * m_DamageMove.z * DamageMoveWeight );
			m_MoveAccele.Init( 0.7f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.MUL_DAMAGE_ACCELE_TO_LOW:
		{
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign * m_DamageMove.x * DamageMoveWeight, BattleMoveData.Y * m_DamageMove.y * DamageMoveWeight, BattleMoveData.Z * m_DamageMove.z * DamageMoveWeight );
			m_MoveAccele.Init( 0.95f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}
			break;
		case BattleDefine.BattleMoveType.AIR_DAMAGE:
		{
			// Horizontal knockback is scaled by the weight and flattened to y 0.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign * DamageMoveWeight, 0.0f, BattleMoveData.Z * DamageMoveWeight );
			m_MoveEndPos = new Vector3( m_MoveEndPos.Value.x, 0.0f, m_MoveEndPos.Value.z );
			// dmgTime shrinks as total damage time and height grow. For example, total 2, start y
			// 1 and weight 1 give (8 - 4) / 8 = 0.5. Once total + 2y reaches 8, it becomes 0 and
			// the arc adds no height.
			float dmgTime = Mathf.Max( ( 8.0f - ( m_DamageTotalTime + m_MoveStartPos.y * 2.0f ) ) / 8.0f, 0.0f ) * DamageMoveWeight;
			if ( this.m_DamageMove == Vector3.zero )
			{
				// When there is no damage move vector, the upward push is a quarter of Y;
				// otherwise the full Y is used.
				m_MoveHeight      = m_MoveStartPos.y + BattleMoveData.Y / 4.0f * dmgTime;
			}
			else
			{
				m_MoveHeight      = m_MoveStartPos.y + BattleMoveData.Y         * dmgTime;
			}
		}
			break;
		case BattleDefine.BattleMoveType.AIR_DAMAGE_MUL_DAMAGE:
		{
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign * m_DamageMove.x * DamageMoveWeight, 0.0f, BattleMoveData.Z * m_DamageMove.z * DamageMoveWeight );
			m_MoveEndPos = new Vector3( m_MoveEndPos.Value.x, 0.0f, m_MoveEndPos.Value.z );
			float dmgTime = Mathf.Max( ( 8.0f - ( m_DamageTotalTime + m_MoveStartPos.y * 2.0f ) ) / 8.0f, 0.0f ) * DamageMoveWeight;
			// Y is scaled by the damage move's y instead of using the quarter rule, so a zero
			// damage vector gives no rise.
			float yPower  = BattleMoveData.Y * m_DamageMove.y;
			m_MoveHeight  = m_MoveStartPos.y + yPower * dmgTime;
		}
			break;
		case BattleDefine.BattleMoveType.AIR_DAMAGE_MUL_DAMAGE_NO_WEIGHT:
		{
			// Same as AIR_DAMAGE_MUL_DAMAGE but without DamageMoveWeight, both in the horizontal
			// travel and in dmgTime.
			m_MoveEndPos = m_MoveStartPos + new Vector3( BattleMoveData.X * MoveSign * m_DamageMove.x, 0.0f, BattleMoveData.Z * m_DamageMove.z );
			m_MoveEndPos = new Vector3( m_MoveEndPos.Value.x, 0.0f, m_MoveEndPos.Value.z );
			float dmgTime = Mathf.Max( ( 8.0f - ( m_DamageTotalTime + m_MoveStartPos.y * 2.0f ) ) / 8.0f, 0.0f );
			float yPower  = BattleMoveData.Y * m_DamageMove.y;
			m_MoveHeight  = m_MoveStartPos.y + yPower * dmgTime;
		}
			break;
		case BattleDefine.BattleMoveType.MOVE_TO_DAMAGE_POSITION_GROUND:
		{
			// Starts from the ground point under the start and adds per-axis damage-scaled offsets
			// without weight. This type has no Init and can snap at once below.
			m_MoveEndPos = new Vector3( m_MoveStartPos.x, 0.0f, m_MoveStartPos.z ) + new Vector3( BattleMoveData.X * MoveSign * m_DamageMove.x, BattleMoveData.Y * m_DamageMove.y, BattleMoveData.Z * m_DamageMove.z );
		}
			break;
		case BattleDefine.BattleMoveType.ATTACH_PARENT_BONE:
		{
			// The parent comes from the transform hierarchy, with m_ThrowParent as a fallback.
			// Only its animation is stored; no end position is written for this type.
			BattleCharacterBase parent = transform.parent.GetComponent<BattleCharacterBase>();
			if ( parent == null && m_ThrowParent != null )
			{
				// ワープデバッグ時
				parent = m_ThrowParent;
			}
			if ( parent != null )
			{
				m_AttachParentBoneAnime      = parent.Anim;
			}
		}
			break;
		
		case BattleDefine.BattleMoveType.BEZIER_START_TO_LOCK_ANGLE:
		case BattleDefine.BattleMoveType.BEZIER_START_TO_LOCK_ANGLE_TARGET_GROUND:
		{
			// Bezier start types hand off to StartMoveData_Bezier with endTime and two factors.
			// MID and LOW pass reciprocals of the ACCELE values, for example 1 / 0.7 ≈ 1.43.
			this.StartMoveData_Bezier( data, endTime, 1.0f, 1.0f );
		}
			break;
		case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE:
		case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_TARGET_CENTER:
		{
			this.StartMoveData_Bezier( data, endTime, 2.0f, 0.0625f );
		}
			break;
		case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_MID:
		{
			this.StartMoveData_Bezier( data, endTime, 1.0f / 0.7f, 0.0625f );
		}
			break;
		case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_LOW:
		{
			this.StartMoveData_Bezier( data, endTime, 1.0f / 0.95f, 0.0625f );
		}
			break;
		case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_PARAM:
		case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_PARAM_INOUT:
		{
			// Uses the reciprocal of float move parameter 0, which defaults to 1.0 and so gives a
			// factor of 1 when the parameter is absent.
			this.StartMoveData_Bezier( data, endTime, 1.0f / BattleMoveData.MoveParamCtrl.TryGetFloatParam( 0, 1.0f ), 0.0625f );
		}
			break;

		// These Bezier types set nothing here and are also skipped in the speed switch, so neither
		// the end point nor m_Speed changes at start.
		case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER:
		case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER_FLICK_STICK:
		case BattleDefine.BattleMoveType.BEZIER_END_POS:
		case BattleDefine.BattleMoveType.BEZIER_END_POS_MAP_CENTER:
		case BattleDefine.BattleMoveType.BEZIER_END_POS_MAP_CENTER_SIGN:
		case BattleDefine.BattleMoveType.BEZIER_END_POS_CAMERA_X_CENTER_SIGN:
		{}
			break;

		case BattleDefine.BattleMoveType.BOOMERANG_TO_LOCK_TARGET:
		{
			// 戻る地点を計算します
			// ここで計算をしてしまうと、ロックが終了したときに位置の補正が効かなくなってしまいます
			m_MoveEndPos = m_MoveStartPos;	// 一度行った場所に返りますよ、と勘違いさせる
			// The end point is the start itself, while the homing point goes into m_MoveMidPos.
			// Init uses the INOUT curve, so the move runs out to the mid point and back.
			m_MoveMidPos = GetHomingPos( m_HomingTarget, BattleMoveData, new Vector3( 999.0f, 0.0f, 999.0f ), GetAttackData( BattleMotionData.Id ), new Vector3( BattleMoveData.X * MoveSign, 0.0f, BattleMoveData.Z ), false );

			m_MoveAccele.Init( 0.5f, 0.0625f, endTime - m_MoveStartTime, BattleAcceleFlip.ACCELE_TYPE.INOUT );
		}
			break;
		case BattleDefine.BattleMoveType.KARENENASHI_FALL:
			{
				// m_Speed is still the previous move's speed here, because the speed switch runs
				// later.
				Vector3 start = transform.position;
				Vector3 target;
				if ( m_HomingTarget != null )
				{
					target = m_HomingTarget.GetHomingTargetPos( transform.position, 0 );
				}
				else
				{
					target = transform.position;
				}
				// Expected travel is the old speed times the duration. For example, speed
				// (0,-10,0) over 0.5 gives (0,-5,0), a squared length of 25.
				Vector3 speed = m_Speed * ( endTime - m_MoveStartTime );
				
				float lengthSpeed = ( target - start ).sqrMagnitude;
				float lengthSpeed2 = speed.sqrMagnitude;

				// If the target is nearer than that travel, the move stops at the target's
				// distance but keeps the speed's direction. For example, a target 3 away gives 9 <
				// 25, so the character moves 3 units along the speed, not toward the target.
				if ( lengthSpeed < lengthSpeed2 )
				{
					m_MoveEndPos = m_MoveStartPos + Vector3.Normalize( speed ) * Mathf.Sqrt( lengthSpeed );
				}
				else
				{
					m_MoveEndPos = m_MoveStartPos + speed;
				}
			}
			break;
		case BattleDefine.BattleMoveType.DRAGOON_JUMP_WARP:
			{
				// The character stays in place unless the target is lower and on the facing side.
				// In that case it moves to the target's x minus the mirrored X, keeping its own y
				// and z.
				m_MoveEndPos = transform.position;
				// 下向き
				if ( m_HomingTarget != null )
				{
					float offset = 0.0f;
					if ( m_HomingTarget.transform.position.y < transform.position.y )
					{
						// ターゲットが下にいる
						if ( ( MoveSign > 0 && transform.position.x < m_HomingTarget.transform.position.x ) || 
						     ( MoveSign < 0 && transform.position.x > m_HomingTarget.transform.position.x ) 
						   )
						{
							// ターゲットが右にいて右を向いている、ターゲットが左にいて左を向いている場合
							offset = m_BattleMoveData.X * MoveSign;
							m_MoveEndPos = new Vector3( m_HomingTarget.transform.position.x - offset, transform.position.y, transform.position.z );
						}
					}
				}
			}
			break;
		case BattleDefine.BattleMoveType.DRAGOON_JUMP_HOMING:
			{
				// The default end point is the ground point under the motion center plus the
				// mirrored offset.
				m_MoveEndPos = new Vector3( m_MotionCenterPos.x, 0.0f, m_MotionCenterPos.z ) + new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );

				if ( m_HomingTarget != null )
				{
					if ( m_HomingTarget.transform.position.y < transform.position.y )
					{
						// ターゲットが下にいる
						if ( ( MoveSign > 0 && transform.position.x < m_HomingTarget.transform.position.x ) || 
						     ( MoveSign < 0 && transform.position.x > m_HomingTarget.transform.position.x ) 
						   )
						{
							// ターゲットが右にいて右を向いている、ターゲットが左にいて左を向いている場合
							Vector3 vec = Vector3.Normalize( m_HomingTarget.GetHomingTargetPos( transform.position, 0 ) - transform.position );
							// rad is the angle between straight down and the aim, and l stretches
							// the aim until it falls by the current height, so the end point lands
							// on y 0. For example, height 4 at 60 degrees from down gives cos 0.5
							// and l 8.
							float rad = Mathf.Acos( Vector3.Dot( Vector3.down, vec ) / 1.0f );
							float l = transform.position.y / Mathf.Cos( rad );
							m_MoveEndPos = transform.position + vec * l;
						}
					}
				}
			}
			break;
		case BattleDefine.BattleMoveType.AYAKO_ACCELE2:
			{
				// Float parameters 0 and 1 are read without defaults, so both must exist.
				// Parameter 0 is the top speed and parameter 1 the time to reach it from rest,
				// which gives the acceleration.
				float vel0 = BattleMoveData.MoveParamCtrl.ParamFloatList[ 0 ];
				float velAcc = vel0 / BattleMoveData.MoveParamCtrl.ParamFloatList[ 1 ];
				float tDiff = endTime - m_MoveStartTime;
				// Acceleration time is shortened by the current speed and clamped to the duration.
				// For example, top speed 10, ramp 0.5 and speed 5 give 0.25 s at acceleration 20,
				// so 1.875 units. Over a duration of 1, 0.75 s of cruising at 10 adds 7.5, for
				// 9.375 units in total.
				float tAcc = ( 1 - m_Speed.magnitude / vel0 ) * BattleMoveData.MoveParamCtrl.ParamFloatList[ 1 ];
				tAcc = Mathf.Min( tAcc, tDiff );
				float posDiff = m_Speed.magnitude * tAcc + velAcc * tAcc * tAcc * 0.5f;
				// Travel runs along the current speed's direction, so a character at rest gets a
				// zero direction and stays at the start.
				m_MoveEndPos = m_MoveStartPos + m_Speed.normalized * ( ( tDiff - tAcc ) * vel0 + posDiff );
			}
			break;

		default:
		break;
		}
		
		// 内部で速度の再計算を行う
		switch ( BattleMoveData.MoveType )
		{
		// The default also covers the ACCELE, MUL_STICK, lock-angle and Bezier start types, with
		// no extra time added.
		default :
		{
			// 32Fで到達するように計算
			m_Speed         = GetSpeed( BattleMoveData.MoveType, BattleMoveData.MoveParam, m_ModeTime, 0.0f );
		}
			break;

		// These jump, warp and air-damage types get an extra 1/16 both in the time and in the last
		// argument.
		case BattleDefine.BattleMoveType.JUMP_TO_GROUND:
		case BattleDefine.BattleMoveType.JUMP_TO_FIELD_GROUND:
		case BattleDefine.BattleMoveType.JUMP_TO_MUL_STICK_GROUND:
		case BattleDefine.BattleMoveType.ENEMY_WARP_CURRENT_POS:
		case BattleDefine.BattleMoveType.ENEMY_WARP_POS:
		case BattleDefine.BattleMoveType.JUMP_TO_INITIAL_POS:
		case BattleDefine.BattleMoveType.JUMP_TO_FORMATION_BASE_POS:
		case BattleDefine.BattleMoveType.JUMP_TO_LOCK_TARGET:
		case BattleDefine.BattleMoveType.AIR_DAMAGE:
		case BattleDefine.BattleMoveType.AIR_DAMAGE_MUL_DAMAGE:
		case BattleDefine.BattleMoveType.AIR_DAMAGE_MUL_DAMAGE_NO_WEIGHT:
		case BattleDefine.BattleMoveType.JUMP_TO_FIND_TARGET_AREA:
		case BattleDefine.BattleMoveType.JUMP_TO_FIND_TARGET_AREA_GROUND:
		case BattleDefine.BattleMoveType.JUMP_TO_LOCK_ANGLE:
		case BattleDefine.BattleMoveType.JUMP_TO_SET_POS:
		case BattleDefine.BattleMoveType.DRAGOON_JUMP_WARP:
		case BattleDefine.BattleMoveType.MOVE_TO_ROOT_PARENT:
		{
			// 2F続ける
			m_Speed         = GetSpeed( BattleMoveData.MoveType, BattleMoveData.MoveParam, m_ModeTime + 1.0f/16.0f, 1.0f/16.0f );
		}
			break;

		case BattleDefine.BattleMoveType.ONCE:
		{
			// パラメータのまま速度
			m_Speed = new Vector3( BattleMoveData.X * MoveSign, BattleMoveData.Y, BattleMoveData.Z );
		}
			break;

		// SPEED_TO_LOCK_ANGLEだけは1F伸ばす
		case BattleDefine.BattleMoveType.SPEED_TO_LOCK_ANGLE:
		// Only SPEED_TO_LOCK_ANGLE gets the extra 1/16; the other three use the plain time and
		// share only the rotation step.
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_ROT_BOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_MOTION_CENTER_BOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_ROT:
		{
			if ( this.BattleMoveData.MoveType == BattleDefine.BattleMoveType.SPEED_TO_LOCK_ANGLE )
			{
				m_Speed = GetSpeed( BattleMoveData.MoveType, BattleMoveData.MoveParam, m_ModeTime + 1.0f/16.0f, 1.0f/16.0f );
			}
			else
			{
				m_Speed = GetSpeed( BattleMoveData.MoveType, BattleMoveData.MoveParam, m_ModeTime, 0.0f );
			}
			
			// 回転調整
			float rot = BattleUtili.GetScreenAngle( transform.position, transform.position + m_Speed.normalized, MoveSign, SPEED_TO_LOCK_ANGLE_MIN, false );
			// The rotation goes through the rotation helper when one exists, else onto AnimParent,
			// else onto this transform; only z changes and x and y are kept.
			if ( m_AnimParentRot != null )
			{
				Vector3 v = AnimParent.transform.localEulerAngles;
				v.z = rot;
				m_AnimParentRot.SetRotate( v );
			}
			else if ( AnimParent != null )
			{
				Vector3 v = AnimParent.transform.localEulerAngles;
				v.z = rot;
				AnimParent.transform.localEulerAngles = v;
			}
			else
			{
				Vector3 v = transform.localEulerAngles;
				v.z = rot;
				transform.localEulerAngles = v;
			}
		}
			break;

		// These Bezier types leave m_Speed unchanged at start.
		case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER:
		case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER_FLICK_STICK:
		case BattleDefine.BattleMoveType.BEZIER_END_POS:
		case BattleDefine.BattleMoveType.BEZIER_END_POS_MAP_CENTER:
		case BattleDefine.BattleMoveType.BEZIER_END_POS_MAP_CENTER_SIGN:
		case BattleDefine.BattleMoveType.BEZIER_END_POS_CAMERA_X_CENTER_SIGN:
		{}
			break;
		}
		

		// 移動終了時は即時対応
		if ( BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_MOTION_CENTER
			|| BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_MOTION_CENTER_GROUND
		    || BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_DAMAGE_POSITION_GROUND
		    || BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_MAP_CENTER
			|| BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_MAP_Z_CENTER
			|| BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_SET_POS
			|| BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_MAP_CENTER_SIGN
			|| BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_CURRENT_X_MAP_Z_CENTER 
		    || BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_CAMERA_X_CENTER 
		    || BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_SET_POS
		    || BattleMoveData.MoveType == BattleDefine.BattleMoveType.MOVE_TO_ROOT_PARENT
		)
		{
			// With a zero end time, these MOVE_TO types jump straight to the end point. The end is
			// then cleared to null, so no gradual move remains pending.
			if ( endTime == 0.0f )
			{
				transform.localPosition = m_MoveEndPos.Value;
				m_MoveEndPos            = null;
			}
		}
		// 切り返し
		switch ( BattleMoveData.Return )
		{
		// Flips when the new speed runs against the facing and its normalized x is above 0.125.
		// For example, speed (-1,0,10) gives about -0.0995 and keeps the facing, while (-1,0,1)
		// gives -0.707 and flips.
		case BattleDefine.RETURN_TYPE.START_MOVE:
		case BattleDefine.RETURN_TYPE.ANY_TIME_MOVE:
			if ( MoveSign * m_Speed.x < 0.0f )
			{
				// 少し切り替えを鈍く
				if ( Mathf.Abs( m_Speed.normalized.x ) > 0.125f )
				{
					IsLeft = ! IsLeft;
				}
			}
			break;
		// Turns toward the target's homing point when that point lies behind the current facing.
		case BattleDefine.RETURN_TYPE.START_HORMING_TARGET:
			if ( m_HomingTarget != null )
			{
				Vector3 homingPos = m_HomingTarget.GetHomingTargetPos( transform.position, 0 );
				if ( MoveSign * ( homingPos.x - transform.position.x ) < 0.0f )
				{
					IsLeft = ! IsLeft;
				}
			}
			break;
			
		// The stick-and-target type flips here only when there is stick x and a target, after the
		// stick flip in the first pass.
		case BattleDefine.RETURN_TYPE.START_TARGET_AND_STICK:
			if ( m_Input.StickInput.x != 0.0f && m_HomingTarget != null )
			{
				Vector3 homingPos = m_HomingTarget.GetHomingTargetPos( transform.position, 0 );
				if ( MoveSign * ( homingPos.x - transform.position.x ) < 0.0f )
				{
					IsLeft = ! IsLeft;
				}
			}
			break;
		
		
		// JIF3用の親に合わせて切り替えし
		case BattleDefine.RETURN_TYPE.PARENT_ANGLE:
		{
			// Copies the root parent's facing so attached parts face the same way.
			BattleCharacterBase parent = RootParent;
			if ( parent != null && IsLeft != parent.IsLeft )
			{
				IsLeft = parent.IsLeft;
			}
		}
			break;
		
		
		// 敵の終了した時のロックオン地点に向かせる
		case BattleDefine.RETURN_TYPE.START_AI_TARGET:
		case BattleDefine.RETURN_TYPE.ANY_AI_TARGET:
		{
			// Reads the AI target through a BattleEnemy cast and turns toward it when it is behind
			// the facing.
			BattleCharacterBase target = ( this as BattleEnemy ).m_AiTarget;
			if ( target != null )
			{
				if ( MoveSign * ( target.transform.position.x - transform.position.x ) < 0.0f )
				{
					IsLeft = ! IsLeft;
				}
			}
		}
			break;

		case BattleDefine.RETURN_TYPE.START_MOVE_REVERSE:
		{
			// The reverse of START_MOVE: flips when the speed runs along the facing, with no 0.125
			// threshold.
			if ( MoveSign * m_Speed.x > 0.0f )
			{
				IsLeft = ! IsLeft;
			}
		}
			break;
			
		// JIF3用の陣形 ターゲットに向かせる
		case BattleDefine.RETURN_TYPE.START_FORMATION_BASE_POS:
			// Turns toward the formation base x when it lies behind the current facing.
			if ( MoveSign * ( FormationBasePos.x - transform.position.x ) < 0.0f )
			{
				IsLeft = ! IsLeft;
			}
			break;

		// 常時ロックオンのターゲット位置に向かせる
		case BattleDefine.RETURN_TYPE.START_HORMING_TARGET_CENTER:
			if ( m_HomingTarget != null )
			{
				// Uses the target's raw position rather than its homing point.
				Vector3 homingPos = m_HomingTarget.transform.position;
				if ( MoveSign * ( homingPos.x - transform.position.x ) < 0.0f )
				{
					IsLeft = ! IsLeft;
				}
			}
			break;
		// ステージの上に設置されたデフォルトの角度を反映させる
		case BattleDefine.RETURN_TYPE.START_STAGE_DEFAULT_ANGLE:
		{
			// Enemies take the facing stored in their stage parameters; other character types are
			// left as they are.
			if ( this is BattleEnemy )
			{
				BattleEnemy enemy = this as BattleEnemy;
				
				// ステージの角度はデフォルトで右
				if ( IsLeft != enemy.EnemyParam.IsLeft )
				{
					IsLeft = enemy.EnemyParam.IsLeft;
				}
			}
			else
			{
				// アタックリスト、バレットは保証しません
			}
		}
			break;
		// 親消失パーツ用
		case BattleDefine.RETURN_TYPE.TRANSFORM_PARENT_ANGLE:
		{
			// Follows the transform parent's facing and does nothing when the parent has no
			// BattleCharacterBase.
			BattleCharacterBase parent = transform.parent.GetComponent<BattleCharacterBase>();
			if ( parent != null && IsLeft != parent.IsLeft )
			{
				IsLeft = parent.IsLeft;
			}
		}
			break;
		}
	}
}
