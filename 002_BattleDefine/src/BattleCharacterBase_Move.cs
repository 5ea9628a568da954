/*
 * Computes the per-frame velocity of a battle character from its current move setting, and also
 * repositions the character and finds homing destinations. GetSpeed picks a formula by move type.
 * Some types use fixed, added or damped speeds. Others interpolate from m_MoveStartPos toward
 * m_MoveEndPos, driven either by elapsed time or by m_MoveAccele's rate. The rest cover jump arcs,
 * stick or flick input, damage knockback, bone attachment, bezier curves, homing turns and
 * bouncing inside the screen. The interpolating cases turn a wanted position into velocity by
 * dividing the remaining offset by the frame delta. They rely on shared fields (m_Speed, the start
 * and end positions, m_BezierPoints, m_HomingTarget) being prepared beforehand; SetPos shifts
 * these by the same offset as the character so a running move keeps its shape. GetHomingPos clamps
 * a step toward a target to the move limits, and CheckHomingRange tests an attack shape from that
 * destination.
 */
using UnityEngine;
using System;

public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary>	
	/// 移動設定による移動量を取得
	/// </summary>
	/// <param name="type"></param>
	/// <param name="modeTime"> modeが進んだ時間 0～state時間 </param>
	/// <returns></returns>
	Vector3 GetSpeed(BattleDefine.BattleMoveType type, string param, float modeTime, float DeltTime)
	{
		// endTime is computed once per call, but only the time-driven interpolation cases
		// (warp/motion-center, jump and throw-parent) read it.
		float endTime = BattleMoveData.GetEndTime(m_DamageTime, m_DamageTimeRevGround, m_DamageTimeRevAir, m_DamageTimeRevUpper, m_MoveStartTime, this);
		Vector3 speed;
		switch (type) {
		case BattleDefine.BattleMoveType.SPEED:
			// Fixed velocity taken straight from the move data, with X mirrored by MoveSign so it
			// follows facing; the previous speed is ignored.
			speed = new Vector3 (this.BattleMoveData.X * this.MoveSign, this.BattleMoveData.Y, this.BattleMoveData.Z);
			break;
		case BattleDefine.BattleMoveType.ADD:
			// Acceleration is added onto the previous m_Speed in proportion to frame time, e.g.
			// X=3, MoveSign=-1 and DeltTime=0.5 add -1.5 to x.
			speed = m_Speed + new Vector3 (this.BattleMoveData.X*this.MoveSign, this.BattleMoveData.Y, this.BattleMoveData.Z) * DeltTime;
			break;
		case BattleDefine.BattleMoveType.MUL:
			speed = m_Speed;
			// Per-axis damping normalised to 30 steps per second so frame rate doesn't change the
			// decay: with X=0.5, one 1/30 s frame multiplies by 0.5, while two 1/60 s frames each
			// multiply by about 0.707, reaching the same 0.5.
			speed.x *= Mathf.Pow (this.BattleMoveData.X, DeltTime * 30);
			speed.y *= Mathf.Pow (this.BattleMoveData.Y, DeltTime * 30);
			speed.z *= Mathf.Pow (this.BattleMoveData.Z, DeltTime * 30);
			break;
		case BattleDefine.BattleMoveType.ENEMY_WARP_CURRENT_POS:
		case BattleDefine.BattleMoveType.ENEMY_WARP_POS:
		case BattleDefine.BattleMoveType.SPEED_TO_LOCK_ANGLE:
		case BattleDefine.BattleMoveType.MOVE_TO_MOTION_CENTER:
		case BattleDefine.BattleMoveType.MOVE_TO_MOTION_CENTER_GROUND:
		case BattleDefine.BattleMoveType.MOVE_TO_DAMAGE_POSITION_GROUND:
		case BattleDefine.BattleMoveType.DRAGOON_JUMP_WARP:
		case BattleDefine.BattleMoveType.DRAGOON_JUMP_HOMING:
		case BattleDefine.BattleMoveType.MOVE_TO_CAMERA_X_CENTER:
		case BattleDefine.BattleMoveType.MOVE_TO_ROOT_PARENT:      
			// Every branch below divides by DeltTime, so a zero or negative delta yields zero
			// speed instead.
			if (DeltTime > 0)//念のため
			{
				//移動終了時間を使って今の速度を求める
				//予め終了距離が決まっている場合(最大time)
				float moveRate = 0;
				// Progress through the move window, e.g. m_MoveStartTime 0.2, endTime 1.2 and
				// modeTime 0.7 give 0.5; an empty or negative window jumps straight to the end.
				if (endTime-m_MoveStartTime > 0){
					moveRate = (modeTime-m_MoveStartTime) / (endTime-m_MoveStartTime);
				} else {
					moveRate = 1;
				}
				// Once progress reaches 1, the velocity covers the whole remaining gap in one
				// frame, so the character lands on m_MoveEndPos and stays pinned there on later
				// frames.
				if ( moveRate >= 1 ){
					if (m_MoveEndPos != null){
						speed = (((Vector3)m_MoveEndPos) - transform.position)/ DeltTime;
					} else {
						speed = Vector3.zero;
					}
				} else {
					// Target position for this rate on the straight start-end line; taking
					// velocity from the current position means errors from earlier frames are
					// corrected rather than accumulated.
					Vector3 pos = ((Vector3)m_MoveEndPos - m_MoveStartPos) * moveRate + m_MoveStartPos;					
					speed = (pos - transform.position) / DeltTime;
				}
			} else {
				speed = Vector3.zero;
			}
			break;
		case BattleDefine.BattleMoveType.ACCELE_TO:
		case BattleDefine.BattleMoveType.ACCELE_TO_MID:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_PARAM:
		case BattleDefine.BattleMoveType.MUL_STICK_ACCELE:
		case BattleDefine.BattleMoveType.MUL_STICK_ACCELE_AND_HOMING:
		case BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO:
		case BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO_MID:
		case BattleDefine.BattleMoveType.MUL_FLICK_ACCELE_TO_LOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_STICK_ANGLE_LIMIT:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_TARGET:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_LIMIT:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_ROT_BOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_BOW:
		case BattleDefine.BattleMoveType.MUL_DAMAGE_ACCELE_TO:
		case BattleDefine.BattleMoveType.MUL_DAMAGE_ACCELE_TO_MID:
		case BattleDefine.BattleMoveType.MUL_DAMAGE_ACCELE_TO_LOW:
		case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_LIMIT_NO_ZERO:
        case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_GALTENIA:
        case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_KITSUNE:
        case BattleDefine.BattleMoveType.ACCELE_TO_MOTION_CENTER_BOW:
        case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET_ROT:
        case BattleDefine.BattleMoveType.ACCELE_TO_LOCK_ANGLE_BULLET:
        case BattleDefine.BattleMoveType.ACCELE_TO_BULLET:
			if (DeltTime > 0) {
				// Progress here comes from m_MoveAccele.CurrentRate rather than elapsed time, so
				// any easing lives in that object; the position-to-velocity conversion is the same
				// as above.
				float rate = m_MoveAccele.CurrentRate;
				if ( rate >= 1 ){
					//等速移動終了
					speed = (((Vector3)m_MoveEndPos) - transform.position)/ DeltTime;
				} else {
					Vector3 pos = ((Vector3)m_MoveEndPos - m_MoveStartPos) * rate + m_MoveStartPos;					
					speed = (pos - transform.position) / DeltTime;
				}
			} else {
				// At the very start with no frame time, a unit direction toward the end point is
				// returned instead of zero, giving a heading before any movement.
				if (modeTime <= 0 && DeltTime <= 0)
				{
					speed = ((Vector3)m_MoveEndPos - transform.position).normalized;
				}
				else
				{
					speed = Vector3.zero;
				}
			}
			break;
		case BattleDefine.BattleMoveType.JUMP_TO_GROUND:
		case BattleDefine.BattleMoveType.JUMP_TO_FIELD_GROUND:
		case BattleDefine.BattleMoveType.JUMP_TO_MUL_STICK_GROUND:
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
			if (DeltTime > 0)//念のため
			{
				//移動終了時間を使って今の速度を求める
				//予め終了距離が決まっている場合(最大time)
				float moveRate = 1;
				if (endTime-m_MoveStartTime > 0){
					moveRate = (modeTime-m_MoveStartTime) / (endTime-m_MoveStartTime);
				} else {
					moveRate = 1;
				}
				if ( DeltTime <= 0f ) { //動かさない
					speed = Vector2.zero;
				} else if ( moveRate >= 1 ){
					speed = (((Vector3)m_MoveEndPos) - transform.position)/ DeltTime;
				} else {
					// Horizontal motion is linear; y is replaced by y(r) = hStart + v0·r + a/2·r²,
					// and with a = 2(hEnd − hStart − v0) this gives y(1) = hEnd.
					Vector3 pos = ((Vector3)m_MoveEndPos - m_MoveStartPos) * moveRate + m_MoveStartPos;
					float height = m_MoveHeight;
					float hStart = m_MoveStartPos.y;
					float hEnd = ((Vector3)m_MoveEndPos).y;
					//高さ
					float v0;
					// When the peak height equals the start height, the general formula would
					// divide by zero, so v0 falls back to 2·(height − start), which is 0 here.
					if (height - hStart == 0) {
						v0 = 2 * (height - m_MoveStartPos.y);
					}else if ((hStart - hEnd) / (height - hStart) < 0){ //例外処理対策 敵の真下にあらかじめ待機していて、それとは違う場所でジャンプを開始した場合					
						v0 = 2 * (height - m_MoveStartPos.y);
					} else {
						// Worked example: hStart=hEnd=0 and height=2 give v0 = 4 + 2·√16/2 = 8 and
						// a = -16, so y(0.5) = 4 − 2 = 2, which peaks exactly at the set height.
						v0 = 2 * (height - m_MoveStartPos.y) + (height - hStart) * Mathf.Sqrt (16 + 16 * (hStart - hEnd) / (height - hStart)) / 2;
					}
					float a = 2 * (hEnd - hStart - v0);
					pos.y = v0 * moveRate + a / 2 * moveRate * moveRate + m_MoveStartPos.y;					
					speed = (pos - transform.position) / DeltTime;
				}
			} else {
				speed = Vector3.zero;
			}
			break;	
		case BattleDefine.BattleMoveType.MUL_STICK:
			// Raw stick vector scaled by X and Z into the ground plane; vertical speed is always
			// 0.
			Vector2 stick = m_Input.StickInput;
			speed = new Vector3 (stick.x*BattleMoveData.X, 0, stick.y*BattleMoveData.Z);
			break;
		case BattleDefine.BattleMoveType.MUL_STICK_SPEED:
		case BattleDefine.BattleMoveType.MUL_ANALOG_STICK_SPEED:
			Vector2 stickNormalized = m_Input.StickInput;
			// An axis pushing into a wall keeps its sign at ±0.01 rather than 0, and the
			// normalisation below weighs it against the other axis, e.g. (0.8, 0.6) at the top
			// wall becomes (0.8, 0.01), which normalises to about (0.9999, 0.0125).
			if(IsOldTopWall && stickNormalized.y > 0)
			{
				//移動しない設定。ただ、絶対値0だと継続ダメージ後に移動しなくなるので、0.01
				stickNormalized.y = 0.01f;
			}
			else if(IsOldBottomWall && stickNormalized.y < 0)
			{
				stickNormalized.y = -0.01f;
			}
			if(IsOldLeftWall && stickNormalized.x < 0)
			{
				stickNormalized.x = -0.01f;
			}
			else if(IsOldRightWall && stickNormalized.x > 0)
			{
				stickNormalized.x = 0.01f;
			}
			// After this step the vector is a unit direction; a zero stick stays zero because
			// Unity's normalized returns zero for near-zero vectors.
			stickNormalized = stickNormalized.normalized;
			// MUL_STICK_SPEED always moves at the full Spd·0.04 regardless of tilt, while the
			// analog variant also scales by stick magnitude, so a half tilt gives half speed.
			if(type == BattleDefine.BattleMoveType.MUL_STICK_SPEED)
			{
				stickNormalized *= Spd * 0.04f;
			}
			else
			{
				stickNormalized *= Spd * 0.04f * m_Input.StickInput.magnitude;
			}
			speed = new Vector3 (stickNormalized.x*BattleMoveData.X, 0, stickNormalized.y*BattleMoveData.Z);
			break;			
		case BattleDefine.BattleMoveType.MUL_FLICK:
			// Flick input is mapped into the ground plane the same way as the raw stick.
			Vector2 flick = m_Input.FlickInput;
			speed = new Vector3 (flick.x*BattleMoveData.X, 0, flick.y*BattleMoveData.Z);			
			break;
		case BattleDefine.BattleMoveType.MUL_DAMAGE:		
			// Without damage data there is no knockback to scale, so speed is zero; the error is
			// logged only outside SVO.battle_coop_party and for non-SHADOW_AVATER characters.
			if (m_DamageData == null) {
                //FC2発動のため抜け道を作る
                if(SVO.battle_coop_party == null && CharacterType != CHARACTER_TYPE.SHADOW_AVATER)
                {
                    m_BaseDebug.LogError("ダメージ情報が無いのに MUL_DAMAGE");
                }
				speed = Vector3.zero;
			} else {
				// Knockback m_DamageMove is scaled per axis by the move data and by
				// DamageMoveWeight, with X mirrored by MoveSign.
				speed = new Vector3(BattleMoveData.X * m_DamageMove.x * MoveSign * DamageMoveWeight, BattleMoveData.Y * m_DamageMove.y * DamageMoveWeight, BattleMoveData.Z * m_DamageMove.z * DamageMoveWeight);
			}
			break;
		case BattleDefine.BattleMoveType.MUL_DAMAGE_NO_WEIGHT:		
			if (m_DamageData == null) {
                //FC2発動のため抜け道を作る
                if(SVO.battle_coop_party == null && CharacterType != CHARACTER_TYPE.SHADOW_AVATER)
                {
                    m_BaseDebug.LogError("ダメージ情報が無いのに MUL_DAMAGE");
                }
				speed = Vector3.zero;
			} else {
				// Same as MUL_DAMAGE but without DamageMoveWeight.
				speed = new Vector3(BattleMoveData.X * m_DamageMove.x * MoveSign, BattleMoveData.Y * m_DamageMove.y, BattleMoveData.Z * m_DamageMove.z);
			}
			break;
		case BattleDefine.BattleMoveType.MUL_DAMAGE_POS_VECTOR:
		// Per-axis product of the move data, m_DamageMove and m_DamageVector; there is no
		// MoveSign, so the direction comes only from m_DamageVector.
		speed = new Vector3 (BattleMoveData.X * m_DamageMove.x * m_DamageVector.x, BattleMoveData.Y * m_DamageMove.y * m_DamageVector.y, BattleMoveData.Z * m_DamageMove.z * m_DamageVector.z);
			break;
		case BattleDefine.BattleMoveType.ATTACH_PARENT_BONE:
			// Bone-follow cases all go through GetAndUpdateSpeedBonePos. The parent variant reads
			// m_AttachParentBoneAnime with the flag set to true, the position variants read the
			// character's own Anim with it false, and END_Y passes a zero offset instead of XYZ.
			speed = GetAndUpdateSpeedBonePos (DeltTime, m_AttachParentBoneAnime, param, BattleMoveData.XYZ, true);
			break;
		case BattleDefine.BattleMoveType.ATTACH_POSITION_BONE:				
			speed = GetAndUpdateSpeedBonePos (DeltTime, Anim, param, BattleMoveData.XYZ, false);
			break;
		case BattleDefine.BattleMoveType.ATTACH_POSITION_BONE_END_Y:				
			speed = GetAndUpdateSpeedBonePos (DeltTime, Anim, param, Vector3.zero, false);
			break;
		case BattleDefine.BattleMoveType.ATTACH_BULLET_BONE:
			// String param 0 names the bullet (the last match in BulletList wins) and param 1
			// names its bone; with no match the speed is zero.
			BattleBullet bullet = BulletList.FindLast(x => x.CharaName == BattleMoveData.TryGetStringParam(0, string.Empty));
			if (bullet != null) {
				speed = GetAndUpdateSpeedBonePos(DeltTime, bullet.Anim, BattleMoveData.TryGetStringParam(1, string.Empty), BattleMoveData.XYZ, true);
			} else {
				speed = Vector3.zero;
			}
			break;
        case BattleDefine.BattleMoveType.ATTACH_ROOT_PARENT_GROUND_POSITION:
            if(RootParent != null && DeltTime > 0)
            {
                //地面より下に入らないように
                speed = RootParent.transform.position - transform.position;
                // The y target is 0 rather than the parent's height, so within one frame the
                // character reaches the parent's x/z at ground level.
                speed.y = -transform.position.y;
                speed /= DeltTime;
            }
            else
            {
                speed = Vector3.zero;
            }
            break;


		case BattleDefine.BattleMoveType.BEZIER_START_TO_LOCK_ANGLE:
        case BattleDefine.BattleMoveType.BEZIER_START_TO_LOCK_ANGLE_TARGET_GROUND:
        case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE:
        case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_MID:
        case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_LOW:
        case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_TARGET_CENTER:
        case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_PARAM:
        case BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_PARAM_INOUT:
        case BattleDefine.BattleMoveType.BEZIER_MOTION_CENTER:
        case BattleDefine.BattleMoveType.BEZIER_END_POS:
            if (type == BattleDefine.BattleMoveType.BEZIER_START_ACCELE_TO_LOCK_ANGLE_TARGET_CENTER && m_HomingTarget != null)
            {
                //当たり位置を変えてるんで最新化
                m_MoveEndPos = m_HomingTarget.transform.position + Vector3.up * m_HomingTarget.BodyHeight;
                // The last control point is overwritten so the curve ends at the target's current
                // body-height point.
                m_BezierPoints[m_BezierPoints.Count - 1] = (Vector3)m_MoveEndPos;
            }
            if (DeltTime > 0)//念のため
			{
                float rate = m_MoveAccele.CurrentRate;
                if (rate >= 1)
                {
                    //等速移動終了
                    speed = (((Vector3)m_MoveEndPos) - transform.position) / DeltTime;
                }
                else
                {
                    // The curve is sampled at the accele rate across all control points, and
                    // velocity is the step from the current position to that sample.
                    speed = GetBezierPoint(rate, m_BezierPoints.ToArray()) - transform.position;
                    speed /= DeltTime;
                }
            } else {
				if (modeTime <= 0 && DeltTime <= 0)
				{
                    // With no frame time at the start, the first control segment's direction (the
                    // curve's starting tangent) is returned as the heading.
                    speed = (m_BezierPoints[1] - m_BezierPoints[0]).normalized;
                }
				else
				{
					speed = Vector3.zero;
				}
			}
			break;
		case BattleDefine.BattleMoveType.BOOMERANG_TO_LOCK_TARGET:
			if (DeltTime > 0) {
				// Boomerang: the first half of the rate travels start→mid and the second half
				// mid→end, so a rate of 0.75 is halfway along mid→end.
				float rate = m_MoveAccele.CurrentRate;
				if (rate >= 1) {
					//等速移動終了
					speed = (((Vector3)m_MoveEndPos) - transform.position) / DeltTime;
				} else if (rate >= 0.5f) {
					Vector3 pos = ((Vector3)m_MoveEndPos - m_MoveMidPos) * ((rate - 0.5f) * 2) + m_MoveMidPos;
					speed = (pos - transform.position) / DeltTime;
				} else {
					Vector3 pos = (m_MoveMidPos - m_MoveStartPos) * (rate * 2) + m_MoveStartPos;
					speed = (pos - transform.position) / DeltTime;
				}
			} else {
				if (modeTime <= 0 && DeltTime <= 0) {
					speed = ((Vector3)m_MoveEndPos - transform.position).normalized;
				} else {
					speed = Vector3.zero;
				}
			}
			break;		
		case BattleDefine.BattleMoveType.SPEED_TO_CURRENT_LOCK_ANGLE:
			if ( m_HomingTarget != null) {
				// The move aims at the target's body-height point, and each axis is scaled by the
				// move data.
				Vector3 vec = m_HomingTarget.transform.position + (Vector3.up * m_HomingTarget.BodyHeight) - transform.position;
                Vector3 vecNor = vec.normalized;
                speed = new Vector3 (BattleMoveData.X * vecNor.x, BattleMoveData.Y * vecNor.y, BattleMoveData.Z * vecNor.z);//ターゲットと自分の方向に移動
                //敵に当てた後に元の位置に帰らないように調整
				if((speed.x / (vec.x/DeltTime)) > 1){
					speed.x = vec.x/DeltTime;
				}
				if((speed.y / (vec.y/DeltTime)) > 1){
					speed.y = vec.y/DeltTime;
				}
				if((speed.z / (vec.z/DeltTime)) > 1){
					speed.z = vec.z/DeltTime;
				}
			} else {
				speed = Vector3.zero;
			}			
			break;
		case BattleDefine.BattleMoveType.SPEED_TO_CURRENT_LOCK_LIMIT_ANGLE:
			//前の移動量
			Vector3 preVec = m_Speed;
			// The previous velocity is the heading being turned; when it is zero, it defaults to
			// the facing direction.
			if(m_Speed == Vector3.zero)
			{
				preVec = Vector3.right * MoveSign;
			}
			if ( m_HomingTarget != null) {
				//ターゲットとの方向
				Vector3 vec = m_HomingTarget.transform.position + (Vector3.up * m_HomingTarget.BodyHeight) - transform.position;
				if ( vec == Vector3.zero){
					vec = Vector3.right * MoveSign;
				}
				// When the target lies within 1° of straight behind on the ground plane, a
				// sideways perpendicular is added so the turn has a defined side.
				Vector3 nextVecNor = new Vector3(m_Speed.x, 0, m_Speed.z).normalized;
				float targetLenSq = Vector3.Angle(new Vector3(vec.x, 0, vec.z), nextVecNor);
				if(Mathf.Abs(targetLenSq - 180.0f) < 1.0f)
				{
					vec += new Vector3(-nextVecNor.z, 0, nextVecNor.x);
				}
				//移動方向とターゲット方向との角度
				float vecAngle = Vector3.Angle(vec, m_Speed);                
                //移動量を向いて欲しい方向へ回転させる			
				float rant = this.BattleMoveData.TryGetFloatParam(0, 3) * 30;
                Vector3 nextVec;                
                if ( vecAngle < rant*GameDeltaTime ){
                    nextVec = vec.normalized;                    
                } else {
					nextVec = Vector3.Slerp(preVec.normalized, vec.normalized, rant * GameDeltaTime / vecAngle);
                }
				// Only the direction comes from the turn; the magnitude per axis comes from X, Y
				// and Z.
				speed = new Vector3(BattleMoveData.X * nextVec.x, BattleMoveData.Y * nextVec.y, BattleMoveData.Z * nextVec.z);//ターゲットと自分の方向に移動
            } else {
				// With no target, the previous heading (or the default facing) is kept unchanged.
				speed = preVec;
			}			
			break;
		case BattleDefine.BattleMoveType.KARENENASHI_JUMP:
			//A地点
			Vector3 startPos = transform.position;
			//B地点
			Vector3 endPos;
			if (m_HomingTarget != null) {
				endPos = m_HomingTarget.transform.position;
			} else {
                //アクセル移動のスピードが毎次 ゼロ→傾きおかしい、となるのを防ぐ
                endPos = transform.position;
			}
			    
			//方向
			Vector3 dir = Vector3.Normalize(endPos - startPos);
			//距離
			float dis = Vector3.Distance(endPos, startPos);

			//移動量を出す
			speed = new Vector3(dir.x * BattleMoveData.X, dir.y * BattleMoveData.Y, dir.z * BattleMoveData.Z) * dis * 0.5f;

			//移動量の方が
			if (dis < speed.magnitude * DeltTime)
			{
				speed = Vector3.zero;
			}
			break;
		case BattleDefine.BattleMoveType.KARENENASHI_FALL:
			//出現した場所 からの距離と 場所からの距離を足して減速する給与にしてほしい
			//B地点 transform.position
			float startDis = (m_MoveStartPos - transform.position).sqrMagnitude;
			//C地点 -30
			float endDis = (m_MoveStartPos - (Vector3)m_MoveEndPos).sqrMagnitude;

			//そのままspeed
			if (startDis < endDis)
			{
				speed = m_Speed;
			}
			else
			{
				speed = Vector3.zero;
			}
			break;
        case BattleDefine.BattleMoveType.AYAKO_ACCELE:
            //加速。一定方向へ進んでいく

            speed = m_Speed;

            // Param 0 is the top speed and param0/param1 the acceleration per second, so the list
            // needs at least two entries, e.g. 10 and 2 give 5/s.
            var endSpeed = this.BattleMoveData.MoveParamCtrl.ParamFloatList[0];
            var speedTimes = this.BattleMoveData.MoveParamCtrl.ParamFloatList[0] / this.BattleMoveData.MoveParamCtrl.ParamFloatList[1];

            var motionSpeed = new Vector3(BattleMoveData.X * this.MoveSign, BattleMoveData.Y, BattleMoveData.Z);
            // Speed never starts below the motion's base speed; the base speed uses MoveSign for
            // X.
            if (speed.sqrMagnitude <= motionSpeed.sqrMagnitude)
            {
                speed = motionSpeed;
            }

            // Multiplying by (|v| + a·dt)/|v| lengthens the vector without turning it, e.g. 4 with
            // a=5 and dt=0.1 becomes 4.5.
            speed *= (speed.magnitude + speedTimes * DeltTime) / speed.magnitude;

            // Speed is capped at endSpeed while keeping its direction.
            if (speed.sqrMagnitude >= endSpeed * endSpeed)
            {
                speed = speed.normalized * endSpeed;
            }
            break;
        case BattleDefine.BattleMoveType.AYAKO_ACCELE2:
            //スティックへ移動。加速させる

            speed = m_Speed;

            endSpeed = this.BattleMoveData.MoveParamCtrl.ParamFloatList[0];
            speedTimes = this.BattleMoveData.MoveParamCtrl.ParamFloatList[0] / this.BattleMoveData.MoveParamCtrl.ParamFloatList[1];

            // Unlike AYAKO_ACCELE there is no floor here: speed over the cap is clamped, and
            // acceleration happens only above 0.1, so a stopped character stays stopped.
            if (speed.sqrMagnitude > endSpeed * endSpeed)
            {
                speed = speed.normalized * endSpeed;
            }
            else
            {
                var magni = speed.magnitude;

                if (magni > 0.1f)
                {
                    speed *= (speed.magnitude + speedTimes * DeltTime) / speed.magnitude;
                }
            }
            break;

        case BattleDefine.BattleMoveType.MOVE_TO_THROW_PARENT:

            if (DeltTime > 0)
            {
                //予め終了距離が決まっている場合(最大time)
                float moveRate = 0;
                // Same time-based rate as the warp branch.
                if (endTime - m_MoveStartTime > 0)
                {
                    moveRate = (modeTime - m_MoveStartTime) / (endTime - m_MoveStartTime);
                }
                else
                {
                    moveRate = 1;
                }
                // The destination is the point XYZ in m_ThrowParent's local space. Each frame
                // covers a fraction moveRate of the current remaining offset, reaching it exactly
                // at rate 1.
                Vector3 pos = (m_ThrowParent.transform.TransformPoint(BattleMoveData.XYZ) - this.transform.position) * moveRate;
                speed = pos / DeltTime;
            }
            else
            {
                speed = Vector3.zero;
            }

            break;

        case BattleDefine.BattleMoveType.BOUND_IN_SCREEN:
			// Param 0 equal to "WallBound" makes the wall flags reflect as well.
			bool bIsWall = (this.BattleMoveData.TryGetStringParam(0, string.Empty) == "WallBound");
            //画面外に出ない処理
            if (m_Speed.y < 0 && transform.position.y <= 0f)
            {
                m_Speed.y = -m_Speed.y;
            }
            else if (m_Speed.y > 0 && transform.position.y >= 3f)
            {
                m_Speed.y = -m_Speed.y;
            }
            Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
            //奥行き
            if (m_Speed.z < 0 && transform.position.z <= moveArea.yMin)
            {
                m_Speed.z = -m_Speed.z;
            }
            else if (m_Speed.z > 0 && transform.position.z >= moveArea.yMax)
            {
                m_Speed.z = -m_Speed.z;
            }
            if (bIsWall && m_Speed.z < 0f && IsOldBottomWall)
            {
                m_Speed.z = -m_Speed.z;
            }
            else if (bIsWall && m_Speed.z > 0f && IsOldTopWall)
            {
                m_Speed.z = -m_Speed.z;
            }
            //左右
            if (m_Speed.x < 0 && transform.position.x <= moveArea.xMin)
            {
                m_Speed.x = -m_Speed.x;
            }
            else if (m_Speed.x > 0 && transform.position.x >= moveArea.xMax)
            {
                m_Speed.x = -m_Speed.x;
            }
            //画面端も追加
            if (m_Speed.x < 0 && transform.position.x <= SQ_BattleCtrl.Instance.BattleCamera.GetScreenSide(-4f))
            {
                //左
                m_Speed.x = -m_Speed.x;
            }
            else if (m_Speed.x > 0 && transform.position.x >= SQ_BattleCtrl.Instance.BattleCamera.GetScreenSide(4f))
            {
                m_Speed.x = -m_Speed.x;
            }
            if (bIsWall && m_Speed.x < 0f && IsOldLeftWall)
            {
                m_Speed.x = -m_Speed.x;
            }
            else if (bIsWall && m_Speed.x > 0f && IsOldRightWall)
            {
                m_Speed.x = -m_Speed.x;
            }
            // This branch writes m_Speed directly, so the reflections persist into later frames.
            speed = m_Speed;
			break;

        case BattleDefine.BattleMoveType.MUL_STICK_SPEED_AUTO_ADVANCE_TAROBO_XMAS:
            //tarobo用。xマスタロボの低速と交互判定
            Vector2 stickNormalized2 = m_Input.StickInput;
            // With no stick input, the character auto-advances in its facing direction; otherwise
            // it follows the same wall handling and full speed as MUL_STICK_SPEED.
            if (!m_Input.IsStickInput)
            {
                stickNormalized2 = new Vector2(MoveSign, 0);
            }
            if (IsOldTopWall && stickNormalized2.y > 0)
            {
                //移動しない設定。ただ、絶対値0だと継続ダメージ後に移動しなくなるので、0.01
                stickNormalized2.y = 0.01f;
            }
            else if (IsOldBottomWall && stickNormalized2.y < 0)
            {
                stickNormalized2.y = -0.01f;
            }
            if (IsOldLeftWall && stickNormalized2.x < 0)
            {
                stickNormalized2.x = -0.01f;
            }
            else if (IsOldRightWall && stickNormalized2.x > 0)
            {
                stickNormalized2.x = 0.01f;
            }
            stickNormalized2 = stickNormalized2.normalized;
            stickNormalized2 *= Spd * 0.04f;
            speed = new Vector3(stickNormalized2.x * BattleMoveData.X, 0, stickNormalized2.y * BattleMoveData.Z);
            break;

        default:			
			// Any move type not listed produces zero speed.
			speed = Vector3.zero;
			break;
		}
		return speed;
	}

	/// <summary>
	/// 位置指定。キャラクターから直接呼ばない。
	/// </summary>
	/// <param name="pos"></param>
	public void SetPos(Vector3 pos)
    {
        // The shift vector is the difference from the current position, so move targets follow the
        // teleport.
        SetPos(pos, pos - transform.position);
    }
    public void SetPos(Vector3 pos, Vector3 moveVec)
	{
        transform.position = pos;
		// Start, end and bezier points move by the same offset, so a running interpolation
		// continues from the new place rather than pulling back, e.g. end (10,0,0) shifted by
		// (2,0,0) becomes (12,0,0).
		if (m_MoveEndPos != null) {
			m_MoveEndPos = (Vector3)m_MoveEndPos + moveVec;
			m_MoveStartPos = m_MoveStartPos + moveVec;
            if(m_BezierPoints != null)
            {
                for(var ii = 0; ii < m_BezierPoints.Count; ii++)
                {
                    m_BezierPoints[ii] = m_BezierPoints[ii] + moveVec;
                }
            }
        }
        // The bone-move center is shifted even when there is no move end position, and the nav
        // mesh is told the new position.
        m_BoneMoveAnimCenterPos = m_BoneMoveAnimCenterPos + moveVec;
		if (m_NavMesh != null) {
			m_NavMesh.SetNextPos(pos);
		}
	}

	/// <summary>
	/// ターゲットのいる方向
	/// </summary>
	private Vector3 GetHomingPos(BattleCharacterBase target, BattleMoveData data, BattleAttackData attackData, Vector3 notTargetOffset, bool isOverRun = false )
	{
		return GetHomingPos(target, data, data.XYZ, attackData, notTargetOffset, isOverRun);
	}
	private Vector3 GetHomingPos(BattleCharacterBase target, BattleMoveData data, Vector3 moveVec, BattleAttackData attackData, Vector3 notTargetOffset, bool isOverRun = false )
	{
		// A vertical limit of zero or less means the homing step ignores height differences.
		bool IsMoveVecYZero = moveVec.y <= 0;
		//対象がいる場合
		if (target != null)
		{
			//対象の位置
			Vector3 targetPos;
            if(!data.IsHomingReturn)
            {
                // IsHomingReturn passes 0 instead of MoveSign to GetHomingTargetPos.
                targetPos = target.GetHomingTargetPos(transform.position, MoveSign);
            }
            else
            {
                targetPos = target.GetHomingTargetPos(transform.position, 0);
            }
			//対象の自分との位置		
			Vector3 targetDif = targetPos - transform.position;
			//設定によって攻撃が最大リーチ当たった時の位置が変わるので、当たったX位置で検索
			if ( attackData != null ){
				// The aim stops short by the shape's OffsetX so the attack's reach lands on the
				// target, e.g. a difference of 5 with OffsetX 2 leaves 3; when already within
				// OffsetX, x stays at the current position.
				if ( Mathf.Abs(targetDif.x) > attackData.Shape.OffsetX ){
					targetPos.x += ((targetDif.x >=0?-1:1)) * attackData.Shape.OffsetX;
				} else {
					targetPos.x = transform.position.x;
				}
			}
			targetDif = targetPos - transform.position;
			//上に移動しない場合
			if (IsMoveVecYZero) {
				targetDif.y = 0;
			}
			Vector3 homingDif;
            if(moveVec.x != 0 && moveVec.z != 0)
            {
                // Weighting x by the z limit and z by the x limit, then multiplying by moveVec,
                // keeps the step pointing straight at the target on the ground plane: a difference
                // of (3,0,3) with moveVec (4,0,2) gives (1.79,0,1.79).
                homingDif = new Vector3(targetDif.x * moveVec.z, targetDif.y * moveVec.y, targetDif.z * moveVec.x).normalized;
            }
            else
            {
                homingDif = new Vector3(targetDif.x, targetDif.y, targetDif.z).normalized;
            }
            homingDif = new Vector3(homingDif.x * moveVec.x, homingDif.y * moveVec.y, homingDif.z * moveVec.z);
            //ターゲットがオーバーする時はオーバーした位置まで移動
            if ( !isOverRun ){
				if ( Mathf.Abs( targetDif.x ) < Mathf.Abs( homingDif.x ) ){
					homingDif.x = targetDif.x;
				}
				if ( moveVec.y > 0 && Mathf.Abs( targetDif.y ) < Mathf.Abs( homingDif.y ) ){
					homingDif.y = targetDif.y;
				}
				if ( Mathf.Abs( targetDif.z ) < Mathf.Abs( homingDif.z ) ){
					homingDif.z = targetDif.z;
				}
			}
			return transform.position + homingDif;
		}
		// With no target, the result is the current position plus the given fallback offset.
		return transform.position + notTargetOffset;
	}

    /// <summary>
    /// 相手キャラアニメオブジェクトにつけている モード移行可能位置スクリプトのparamを見て、優先して設定されている位置を返す
    /// </summary>
    private Vector3 GetHomingTargetDamageMovePosition()
    {
        if (HomingTarget == null)
        {
            // With no homing target, the character's own position is returned, so the move goes
            // nowhere.
            return transform.position;//nullが来たときに暴れないおまじない
        }
        // The fallback is the target's origin raised by its DamageBodyHeight.
        Vector3 DefaultReturnValue = new Vector3(m_HomingTarget.transform.position.x, m_HomingTarget.transform.position.y + m_HomingTarget.DamageBodyHeight, m_HomingTarget.transform.position.z);
        
        //現在再生中のモーションにBattleTargetMovePosition を持ってなくて、nullになるときがあるようなので ここがnullの時は現在の中心必定移動
        if (m_HomingTarget.Anim == null)
        {
            return DefaultReturnValue;
        }
        BattleTargetMovePosition enemyMovePosition = m_HomingTarget.Anim.gameObject.GetComponent<BattleTargetMovePosition>();
        if (enemyMovePosition == null)
        {
            return DefaultReturnValue;
        }
        
        string key = "null";
        int maxCnt = BattleMoveData.GetCountStringParam();
        // The loop scans for "TargetDamageCenter" and stops one entry early so the following key
        // can always be read; that key selects the position from BattleTargetMovePosition, and an
        // empty key logs an error and falls back to the default.
        for (int ii = 0; ii < maxCnt - 1; ii++)
        {
            key = BattleMoveData.TryGetStringParam(ii, key);
            if (key == "TargetDamageCenter")
            {
                //次のBattleAttackData.PARAM_STRINGの値の param
                key = BattleMoveData.TryGetStringParam(ii + 1, key);
                //もし、keyが入ってないなら、CriticalLogしたいが...
                if (key.IsNullOrNullStringOrEmpty())
                {
                    m_BaseDebug.LogErrorFormat("{0}の後にはkeyを設定してください", "TargetDamageCenter");
                    break;
                }
                //指定位置を取得
                return enemyMovePosition.GetTargetPositionFromString(key, m_HomingTarget);
            }
        }

        return DefaultReturnValue;
    }

    //ホーミング済み前提
    public bool CheckHomingRange(
		BattleCharacterBase target,
		BattleMoveData moveData,
		BattleAttackData attackData )
	{
		//移動固定なら当たらないはずはない
		if ( moveData.MoveType == BattleDefine.BattleMoveType.ACCELE_TO_LOCK_TARGET 
			|| moveData.MoveType == BattleDefine.BattleMoveType.JUMP_TO_LOCK_TARGET 
			|| moveData.MoveType == BattleDefine.BattleMoveType.JUMP_TO_LOCK_ANGLE 
			|| moveData.MoveType == BattleDefine.BattleMoveType.SPEED_TO_CURRENT_LOCK_ANGLE 
			|| moveData.MoveType == BattleDefine.BattleMoveType.SPEED_TO_CURRENT_LOCK_LIMIT_ANGLE 
			|| moveData.MoveType == BattleDefine.BattleMoveType.BEZIER_START_TO_LOCK_ANGLE_TARGET_GROUND)
		{
			// These move types are treated as always reaching the target, so no range test is
			// made.
			return true;
		}
		Vector3 targetDif = target.transform.position - transform.position;
		// The homing destination is computed with a zero fallback offset, and the range test below
		// is made from there.
		Vector3 homingDif = GetHomingPos( target,moveData, GetBattleMoveDataVec(moveData), attackData, Vector3.zero );
		//ターゲットの位置-自分の位置でマイナスになってて、攻撃一向きに最大移動量が -の場合 される ホーミング設定を移動が最大の時に
		//同じ向きにホーミングして当たった位置が微妙に違ってた...
		//最大距離に設定を変更した場合、どういう向きでも最大距離の位置に当たるように(対象が近いor距離設定が長いだと距離を敵までの距離に小さくすると期待通り)
		//最大距離設定の場合、CharDataでの判定位置が微妙に違ったのでいっそ最後のx位置まではOffsetX二合わせることにして...
		if ( attackData != null ){//falseなどがここに来ている
			// The attack shape is tested from the homing destination, facing toward the target's
			// side (1 when the target is at or right of the character); without attack data the
			// result is true.
			BattleCollisionUtil.CheckInRangeResult retData = BattleCollisionUtil.CheckInRangeWithPoint( this, target.transform.position, target.DamageBodySize, target.DamageBodyHeight, attackData.Shape, homingDif, transform.position, targetDif.x >= 0?1:-1);
			if ( retData.IsHit == false ){
				return false;
			}
		}
		
		return true;
	}
}
