/*
 * Drives a battle character's scripted movement. Bezier setup picks a homing position, initialises
 * the acceleration curve and builds a control-point list from the move entries that follow the
 * current one. It stores the curve's last point in m_MoveEndPos, which EndMoveData later consumes
 * and clears. UpdateMove integrates speed each frame, clips it against walls and may flip the
 * facing side.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleCharacterBase : MonoBehaviour
{
	//================================================================
	//		ベジェ
	//================================================================
	
	private void StartMoveData_Bezier( BattleMoveData data , float moveEndTime , float accele , float step )
	{
		//相手のポジションを取得
		Vector3 homingPos;
		// The ground-target variant aims at the homing target's foot position, not its body
		// centre.
		if(data.MoveType == BattleDefine.BattleMoveType.BEZIER_START_TO_LOCK_ANGLE_TARGET_GROUND)
		{
			//タイマー攻撃用の指定位置であればそのポジション
			if(m_HomingTarget != null)
			{
				homingPos = m_HomingTarget.transform.position;
			}
			//なければ指定線距離から
			else
			{
				homingPos = transform.position + BattleMoveData.XYZ;
			}
		}
		else if(data.MoveType == BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_TARGET_CENTER )
		{
			if(m_HomingTarget != null)
			{
				// Lifting the target position by its BodyHeight aims the curve at the target's
				// body centre.
				homingPos = m_HomingTarget.transform.position + ( Vector3.up * m_HomingTarget.BodyHeight );
			}
			else
			{
				// With no target, this falls back to the same GetHomingPos call as the general
				// case, with the X offset mirrored by MoveSign.
				homingPos = GetHomingPos( m_HomingTarget , BattleMoveData , GetAttackData( this.BattleMotionData.Id ) , new Vector3( BattleMoveData.X * MoveSign , 0 ) , false );
			}
		}
		else
		{
			//近接攻撃の場合は指定座標に
			homingPos = GetHomingPos( m_HomingTarget , BattleMoveData , GetAttackData( this.BattleMotionData.Id ) , new Vector3( BattleMoveData.X * MoveSign , 0 ) , false );
		}

		//ベジェの加速度の設定
		if(data.MoveType == BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_PARAM_INOUT)
		{
			// The acceleration spans from m_MoveStartTime to moveEndTime; only the INOUT variant
			// eases, and every other type is linear.
			m_MoveAccele.Init( accele , step , moveEndTime - m_MoveStartTime , BattleAcceleFlip.ACCELE_TYPE.INOUT );
		}
		else
		{
			m_MoveAccele.Init( accele , step , moveEndTime - m_MoveStartTime , BattleAcceleFlip.ACCELE_TYPE.LINEAR );
		}

		//ベジェ用のポイントの作成
		if(m_BezierPoints == null)
		{
			// The list is reused across moves, and clearing it keeps points from a previous curve
			// out of the new one.
			m_BezierPoints = new List<Vector3>();
		}
		else
		{
			m_BezierPoints.Clear();
		}

		//開始ポジションを追加
		m_BezierPoints.Add( m_MoveStartPos );

		//アタック中の次の移動分のポイントを追加
		for(BattleMoveData nextMove = GetNextMove( data ); nextMove != null; nextMove = GetNextMove( nextMove ))
		{
			// Each following move entry adds one control point, in chain order, until GetNextMove
			// returns null; entry types not listed here add nothing.
			switch(nextMove.MoveType)
			{
				case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER:
				{
					m_BezierPoints.Add( m_MotionCenterPos + new Vector3( nextMove.X * MoveSign , nextMove.Y , nextMove.Z ) );
				}
				break;
				case BattleDefine.BattleMoveType.BEZIER_END_POS:
				{
					// X offsets are multiplied by MoveSign so the curve mirrors with facing; with
					// MoveSign -1, X = 2 lands 2 units on the other side.
					m_BezierPoints.Add( homingPos + new Vector3( nextMove.X * MoveSign , nextMove.Y , nextMove.Z ) );
				}
				break;
				case BattleDefine.BattleMoveType.BEZIER_END_POS_MAP_CENTER:
				{
					// The map area's centre is two-dimensional, so its y feeds world z, while Y is
					// used as an absolute height; X is not mirrored here, unlike the _SIGN
					// variant.
					Vector2 v = SQ_BattleCtrl.Instance.Map.MoveArea.center;
					m_BezierPoints.Add( new Vector3( v.x + nextMove.X , nextMove.Y , v.y + nextMove.Z ) );
					break;
				}
				case BattleDefine.BattleMoveType.BEZIER_END_POS_MAP_CENTER_SIGN:
				{
					Vector2 v = SQ_BattleCtrl.Instance.Map.MoveArea.center;
					m_BezierPoints.Add( new Vector3( v.x + nextMove.X * MoveSign , nextMove.Y , v.y + nextMove.Z ) );
				}
				break;
				case BattleDefine.BattleMoveType.BEZIER_END_POS_CAMERA_X_CENTER_SIGN:
				{
					// The camera supplies the x, and the character's own position supplies the z.
					Vector3 v = new Vector3( SQ_BattleCtrl.Instance.BattleCamera.transform.position.x , 0 , transform.position.z );
					m_BezierPoints.Add( new Vector3( v.x + nextMove.X * MoveSign , nextMove.Y , v.z + nextMove.Z ) );
				}
				break;
				case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER_FLICK_STICK:
				{
					// Flick stick input scales X and Z in place of MoveSign, so the stick
					// direction steers this point.
					m_BezierPoints.Add( m_MotionCenterPos + new Vector3( nextMove.X * m_Input.FlickInput.x , nextMove.Y , nextMove.Z * m_Input.FlickInput.y ) );
				}
				break;
			}
		}

		//角度の制限があればポイントの修正
		if(data.MoveType == BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_TARGET_CENTER)
		{
			// Only the target-centre variant has its points adjusted by the angle limit.
			SetBezierPosLimitAngle( ref m_BezierPoints , 155 );
		}

		//終了ポジションを記憶
		m_MoveEndPos = m_BezierPoints[m_BezierPoints.Count - 1];
	}


	//------------------------------------------------------------------------
	//  @brief  終了
	//  @param  oldMoveData 前回の移動データ ,  isTimeOut = 時間をきたせいで終了の場合はtrue まだ途中で奪われたの場合はfalse
	//------------------------------------------------------------------------
	protected virtual bool EndMoveData( BattleMoveData oldMoveData , bool isTimeOut )
	{
		bool ret = false;
		// m_MoveEndPos is nullable; null means no Bezier end position is pending.
		if(m_MoveEndPos != null)
		{
			if(isTimeOut)
			{
				//移動が速すぎると終了ポジションまでいかないので強制でセット
				transform.position = (Vector3)m_MoveEndPos;
				// On timeout, the next move's start time advances to the old move's end time; an
				// interrupted move resets it to 0 instead.
				m_MoveStartTime = oldMoveData.GetEndTime( m_DamageTime , m_DamageTimeRevGround , m_DamageTimeRevAir , m_DamageTimeRevUpper , m_MoveStartTime , this );
				//斬り込み時に吹っ飛ばす
				ret = true;
			}
			else
			{
				m_MoveStartTime = 0;
			}
			m_MoveEndPos = null;
		}

		//ボーン追従終了時
		if(m_BattleMoveData != null && m_BattleMoveData != null)
		{
			if(m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.ATTACH_POSITION_BONE)
			{
				// Ending a bone attachment drops the character to height 0 and resets the
				// animation parent's offset.
				transform.position = new Vector3( transform.position.x , 0 , transform.position.z );
				if(m_AnimParent != null)
				{
					m_AnimParent.transform.localPosition = Vector3.zero;
				}
			}
			else
			if(m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.ATTACH_POSITION_BONE_END_Y)
			{
				if(isTimeOut)
				{
					// The END_Y variant lands at the move's Y only when the move ran to its end.
					transform.position = new Vector3( transform.position.x , m_BattleMoveData.Y , transform.position.z );
				}

				if(m_AnimParent != null)
				{
					m_AnimParent.transform.localPosition = Vector3.zero;
				}
			}
		}

		if(isTimeOut == false && oldMoveData != null && oldMoveData.IsBoneTrace)
		{
			// Interrupted bone tracing caps speed at 8 while keeping its direction; a speed of
			// magnitude 12 becomes 8.
			if(m_Speed.magnitude > 8.0f)
			{
				m_Speed = m_Speed.normalized * 8.0f;
			}
		}

		// The data is cleared last so the checks above still see the outgoing move.
		m_BattleMoveData = null;

		return ret;
	}

	//------------------------------------------------------------------------
	//  @brief  更新
	//------------------------------------------------------------------------
	private void UpdateMove( float deltaTime) {
		
		//移動前の座標
		Vector3 movePos = transform.position;
		// moveSpeedPos stays the unclipped target and is later compared with the wall-corrected
		// position.
		Vector3 moveSpeedPos = transform.position;
		bool isHit = false;

		//------------------------
		//実際移動する位置を求める
		if(BattleMoveData != null)
		{
			m_MoveAccele.Update( deltaTime );
			//現在対する移動スピード
			m_Speed = GetSpeed( BattleMoveData.MoveType , BattleMoveData.MoveParam , m_ModeTime , deltaTime );
			moveSpeedPos = transform.position + m_Speed * deltaTime;

			//壁があるかどうかを判定
			isHit = CheckUpdateSpdVector( m_Speed , out m_Speed );

			//移動値
			movePos = transform.position + m_Speed * deltaTime;
		}

		//壁との判定
		if(BodyCollider != null)
		{
			// A hit reported by either check counts as a wall hit.
			isHit |=  BodyCollider.UpdateWallHit( transform.position , movePos , out movePos  , true );
		}

		//------------------------
		//移動
		if(isHit == false)
		{
			SetPos( movePos , Vector3.zero );
		}
		else
		{
			//壁とぶつかった場合は、今の移動方向が重要なので差を見て移動する
			Vector3 spDiff = movePos - moveSpeedPos;
			// Only the horizontal push from the wall is passed on.
			spDiff.y = 0;
			SetPos( movePos , spDiff );
		}

		//------------------------
		//左右の向きを変えるかどうか
		if(CheckUpdateRetrun())
		{
			IsLeft = !IsLeft;
		}
	}
}
