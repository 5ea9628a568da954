/*
 * Rotates and shifts the AnimParent to follow the active rotation data, and provides movement
 * helpers for wall clamping, turning, bone following and Bezier paths. InitRot must run first,
 * because StartRotData and UpdateRot return early while m_AnimParentRot is null. StartRotData
 * swaps in new data and starts a timed rotation. Each frame UpdateRot advances that rotation,
 * overrides z for angle-tracking data, and calls UpdateRotShift, which applies only the change
 * from the shift kept in m_RotShift. Bone following caches the parent bone in m_AttachParentBone
 * and clears it when the parent skeleton resets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 回転データ (AnimParent の回転)、移動の補助 (壁、向き、ベジェ、ボーン追従)
/// </summary>
public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary> 速度の向きに傾ける時の最大角度 </summary>
	private const float SPEED_TO_LOCK_ANGLE_MIN = 90.0f;

	/// <summary> 向きを変える速度の横成分 (少し切り替えを鈍く) </summary>
	private const float RETURN_SPEED_X_MIN = 0.125f;

	/// <summary> 回転データのずらしで AnimParent の位置に足している量 </summary>
	private Vector3 m_RotShift;

	//================================================================
	//		回転
	//================================================================

	/// <summary>
	/// 回転可能なオブジェクトに対しての初期化 (InitAnim の後)
	/// </summary>
	private void InitRot()
	{
		m_AnimParentRot = new BattleEventObjectRot();
		m_AnimParentRot.Init(m_AnimParent);
		m_BattleRotData = null;
		m_RotShift = Vector3.zero;
	}

	/// <summary>
	/// 回転データの切り替え
	/// </summary>
	private void StartRotData(BattleRotData lastRotData, BattleRotData newRotData)
	{
		// The data is stored before the early return, so UpdateRot and UpdateRotShift follow it
		// even when no rotation is started. Passing the same data twice only stores it again.
		m_BattleRotData = newRotData;
		if (m_AnimParentRot == null || lastRotData == newRotData)
		{
			return;
		}

		if (newRotData != null && newRotData.IsReset)
		{
			m_AnimParentRot.SetRotate(Vector3.zero);
		}

		if (newRotData != null && newRotData.IsRot)
		{
			m_AnimParentRot.RotateToUpdate(newRotData.Angle, newRotData.RotTime, 1.0f);
		}
		else if (lastRotData != null && !lastRotData.IsNoResetAngle && !lastRotData.IsNoResetAllAngle)
		{
			// 回転の終わったモーションは元の向きに戻す
			m_AnimParentRot.RotateToUpdate(Vector3.zero, 0.0f, 1.0f);
		}
	}

	/// <summary>
	/// 回転の更新 (速度・親のボーン・画面中央の向きは毎フレーム z を合わせる)
	/// </summary>
	private void UpdateRot(float deltTime)
	{
		if (m_AnimParentRot == null)
		{
			return;
		}
		m_AnimParentRot.UpdateManual(deltTime);
		float angleZ;
		// Only z is replaced, so x and y keep following the timed rotation begun in StartRotData.
		// z is written after UpdateManual, so the tracking angle wins this frame.
		if (m_BattleRotData != null && GetRotDataAngleZ(m_BattleRotData, out angleZ))
		{
			Vector3 v = m_AnimParentRot.CurrentRot;
			v.z = angleZ;
			m_AnimParentRot.SetRotate(v);
		}
		UpdateRotShift();
	}

	/// <summary>
	/// 向きを合わせる回転データの z の角度. 合わせる先が無い時は false
	/// </summary>
	private bool GetRotDataAngleZ(BattleRotData data, out float angleZ)
	{
		angleZ = 0.0f;
		if (data.IsParentBoneAngle)
		{
			// 親 (掴んでいるキャラ) の追従しているボーンの向き
			if (m_AttachParentBone == null)
			{
				return false;
			}
			angleZ = m_AttachParentBone.WorldRotationX;
			return true;
		}
		if (!SQ_BattleCtrl.Instance.BattleCamera)
		{
			return false;
		}
		Vector3 target;
		// With zero speed the speed case is skipped and the screen-centre case is tried next. A
		// stopped character whose data has both flags therefore faces the centre.
		if (data.IsSpeedAngle && m_Speed.sqrMagnitude > 0.0f)
		{
			// 速度の向きに傾ける
			target = transform.position + m_Speed.normalized;
		}
		else if (data.IsScreenCenterAngle)
		{
			// 画面中央 (キャラと同じ奥行き) に向ける
			Camera camera = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera;
			float depth = camera.WorldToScreenPoint(transform.position).z;
			target = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth * 0.5f, camera.pixelHeight * 0.5f, depth));
		}
		else
		{
			return false;
		}
		angleZ = BattleUtili.GetScreenAngle(transform.position, target, MoveSign, data.IsSpeedAngle ? SPEED_TO_LOCK_ANGLE_MIN : 180.0f, false);
		return true;
	}

	/// <summary>
	/// 回転データのずらし (Offset) を AnimParent の位置に足す. 回転データが終われば元に戻す
	/// </summary>
	private void UpdateRotShift()
	{
		Vector3 shift = Vector3.zero;
		if (m_BattleRotData != null)
		{
			Quaternion rot = Quaternion.Euler(m_AnimParentRot.CurrentRot);
			switch (m_BattleRotData.RotType)
			{
			case BattleRotData.ROT_TYPE.SHFT_ROT_SHIFT:
				// 今の回転のまま、ずらす
				shift = m_BattleRotData.Offset;
				break;
			case BattleRotData.ROT_TYPE.SHFT_ROT:
				// ずらしも回転に合わせて回す
				shift = rot * m_BattleRotData.Offset;
				break;
			case BattleRotData.ROT_TYPE.BODY_CENTER_SHFT_ROT:
			{
				// 足元でなく胸 (体の高さの半分) を中心に回す
				Vector3 center = new Vector3(0.0f, BodyHeight / 2f, 0.0f);
				// Rotating about center instead of the feet adds center minus its rotated image.
				// For example, BodyHeight 2 and 180° about z give center (0,1,0) and rotated
				// (0,-1,0), so shift is Offset plus (0,2,0).
				shift = m_BattleRotData.Offset + center - rot * center;
				break;
			}
			}
		}
		// Only the change since the last frame is added, so other writes to localPosition survive.
		// For example, an Offset going from (0,1,0) to (0,0.5,0) moves the AnimParent by
		// (0,-0.5,0).
		m_AnimParent.localPosition += shift - m_RotShift;
		m_RotShift = shift;
	}

	//================================================================
	//		移動
	//================================================================

	/// <summary>
	/// アニメ更新後の移動 (ボーン追従はアニメの後の位置に合わせる)
	/// </summary>
	private void LateUpdateMove()
	{
		if (m_BattleMoveData != null && m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.ATTACH_PARENT_BONE)
		{
			UpdateAfterPos();
		}
	}

	/// <summary>
	/// 移動データのずらし量
	/// </summary>
	private Vector3 GetBattleMoveDataVec(BattleMoveData data)
	{
		return data.XYZ;
	}

	/// <summary>
	/// 移動範囲の外に向かう速度を止める. 止めたら true
	/// </summary>
	private bool CheckUpdateSpdVector(Vector3 speed, out Vector3 result)
	{
		result = speed;
		if (SQ_BattleCtrl.Instance == null || SQ_BattleCtrl.Instance.Map == null)
		{
			return false;
		}
		Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
		Vector3 pos = transform.position;
		bool isHit = false;
		// An axis is zeroed only when the character is at or past that edge and still moving
		// outward. Speed back into the area is kept.
		if ((pos.x <= moveArea.xMin && result.x < 0.0f) || (pos.x >= moveArea.xMax && result.x > 0.0f))
		{
			result.x = 0.0f;
			isHit = true;
		}
		// 移動範囲の y は奥行き (z)
		if ((pos.z <= moveArea.yMin && result.z < 0.0f) || (pos.z >= moveArea.yMax && result.z > 0.0f))
		{
			result.z = 0.0f;
			isHit = true;
		}
		return isHit;
	}

	/// <summary>
	/// 移動中ずっと向きを変える設定で、向きを変えるか
	/// </summary>
	private bool CheckUpdateRetrun()
	{
		if (BattleMoveData == null)
		{
			return false;
		}
		switch (BattleMoveData.Return)
		{
		case BattleDefine.RETURN_TYPE.ANY_TIME_MOVE:
			// For example, speed (-0.1, 0, 1) with MoveSign 1 has a normalized x of about -0.0995.
			// That is under RETURN_SPEED_X_MIN, so the character does not turn.
			return MoveSign * m_Speed.x < 0.0f && Mathf.Abs(m_Speed.normalized.x) > RETURN_SPEED_X_MIN;
		case BattleDefine.RETURN_TYPE.ANY_AI_TARGET:
		{
			BattleEnemy enemy = this as BattleEnemy;
			BattleCharacterBase target = enemy != null ? enemy.m_AiTarget : null;
			return target != null && MoveSign * (target.transform.position.x - transform.position.x) < 0.0f;
		}
		}
		return false;
	}

	//================================================================
	//		ボーン追従
	//================================================================

	/// <summary>
	/// ボーンの位置 (+ずらし) に1フレームで着く速度を返す
	/// </summary>
	private Vector3 GetAndUpdateSpeedBonePos(float deltTime, SkeletonAnimation anim, string boneName, Vector3 offset, bool isParentBone)
	{
		if (anim == null || anim.Skeleton == null || deltTime <= 0.0f)
		{
			return Vector3.zero;
		}

		Spine.Bone bone = isParentBone ? m_AttachParentBone : null;
		if (bone == null)
		{
			bone = anim.Skeleton.Bones.Find(x => x.Data.name == boneName);
			if (bone == null)
			{
				return Vector3.zero;
			}
			if (isParentBone && anim == m_AttachParentBoneAnime)
			{
				// 親のスケルトンが作り直されたらボーンを探し直す
				m_AttachParentBone = bone;
				// The handler is subscribed each time the bone is cached.
				// OnParentBoneAnimationReset removes it and clears the cache, so the next call
				// searches by name again.
				anim.OnReset += OnParentBoneAnimationReset;
			}
		}

		Vector3 bonePos = anim.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0.0f));
		Vector3 targetPos = bonePos + new Vector3(offset.x * MoveSign, offset.y, offset.z);
		// Dividing the gap by the frame time gives a speed that covers it in exactly one frame of
		// that length. This is why zero or negative time returns early.
		return (targetPos - transform.position) / deltTime;
	}

	private void OnParentBoneAnimationReset(SkeletonAnimation skeletonRenderer)
	{
		if (m_AttachParentBoneAnime != null)
		{
			m_AttachParentBoneAnime.OnReset -= OnParentBoneAnimationReset;
		}
		m_AttachParentBone = null;
	}

	//================================================================
	//		ベジェ
	//================================================================

	/// <summary>
	/// ベジェ曲線上の点 (t は 0～1、points は始点・制御点・終点)
	/// </summary>
	public static Vector3 GetBezierPoint(float t, Vector3[] points)
	{
		// Each pass lerps neighbours and drops one point. For example, t 0.5 with
		// (0,0),(1,2),(2,0) gives (0.5,1),(1.5,1) and then (1,1). The clone leaves the caller's
		// array unchanged.
		Vector3[] work = (Vector3[])points.Clone();
		for (int n = work.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
			{
				work[i] = Vector3.LerpUnclamped(work[i], work[i + 1], t);
			}
		}
		return work[0];
	}

	/// <summary>
	/// 制御点で曲がる角度が limitAngle を超えないように、制御点を前後の点の中点へ寄せる
	/// </summary>
	public static void SetBezierPosLimitAngle(ref List<Vector3> points, float limitAngle)
	{
		// 前後の点とのなす角がこれより小さいと limitAngle より大きく曲がる
		float minCornerAngle = 180.0f - limitAngle;
		for (int i = 1; i < points.Count - 1; i++)
		{
			Vector3 prev = points[i - 1];
			Vector3 next = points[i + 1];
			Vector3 center = (prev + next) * 0.5f;
			Vector3 point = points[i];
			float rate = 1.0f;
			// 寄せる量を半分ずつにして角度を満たす所を探す
			for (int k = 0; k < 16 && Vector3.Angle(prev - point, next - point) < minCornerAngle; k++)
			{
				rate *= 0.5f;
				point = Vector3.Lerp(center, points[i], rate);
			}
			points[i] = point;
		}
	}
}
