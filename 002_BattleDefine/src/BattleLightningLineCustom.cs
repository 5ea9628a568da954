/*
 * Lightning line that bends through four control points: start, half of a scaled second offset,
 * half of the scaled mid offset, and end. Tracked endpoints also shift by a correction vector
 * mirrored by the root bullet owner's facing sign.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleLightningLineCustom : BattleLightningLine
{
	[SerializeField]
	private BattleBullet m_RootBullet;

	private List<Vector3> m_CornerPoints = new List<Vector3>();

	[SerializeField]
	private Vector3 m_OdentaMidPoint = default(Vector3);

	[SerializeField]
	private Vector3 m_PositionOffsetcorrection = Vector3.zero;

	/// <summary>
	/// The corner list is padded to four before base.Init because base.Init calls the overridden
	/// UpdateManual, which writes all four slots. Padding only up to four keeps repeated Init calls
	/// from growing the list.
	/// </summary>
	public override void Init(Transform startTarget, Vector3 startTargetOffset, Transform endTarget, Vector3 endTargetOffset, Vector3 endPos)
	{
		for (int i = this.m_CornerPoints.Count; i < 4; i++)
		{
			this.m_CornerPoints.Add(Vector3.zero);
		}
		base.Init(startTarget, startTargetOffset, endTarget, endTargetOffset, endPos);
	}

	public override void UpdateManual()
	{
		// The facing sign defaults to 1 without a bullet or owner. With -1, a correction of
		// (0.2,0,0) moves tracked endpoints by -0.2 on x. Untracked endpoints get no correction.
		int moveSign = 1;
		if (this.m_RootBullet != null && this.m_RootBullet.RootParent != null)
		{
			moveSign = this.m_RootBullet.RootParent.MoveSign;
		}
		Vector3 startPos = this.m_StartTargetOffset;
		if (this.m_StartTarget != null)
		{
			startPos = this.m_StartTarget.position + this.m_StartTargetOffset + this.m_PositionOffsetcorrection * (float)moveSign;
		}
		Vector3 endPos = this.m_EndTargetOffset;
		if (this.m_EndTarget != null)
		{
			endPos = this.m_EndTarget.transform.position + this.m_EndTargetOffset + this.m_PositionOffsetcorrection * (float)moveSign;
		}
		Vector3 lossyScale = base.transform.lossyScale;
		this.m_CornerPoints[0] = startPos;
		// Both middle points are halved: with world scale 2 and an offset of (1,0,0), the point
		// lies one unit from start.
		this.m_CornerPoints[1] = startPos + Vector3.Scale(lossyScale, this.m_OdentaMidPoint) / 2f;
		this.m_CornerPoints[2] = startPos + Vector3.Scale(lossyScale, this.m_MidPoint) / 2f;
		this.m_CornerPoints[3] = endPos;
		if (Application.isPlaying)
		{
			BattleCharacterBase.SetBezierPosLimitAngle(ref this.m_CornerPoints, 155f);
		}
		Vector3[] points = this.m_CornerPoints.ToArray();
		// The point layout and end stubs match the base line: two stub points, start, samples,
		// end, two stub points.
		for (int i = 0; i < this.m_LinePoints.Length - 6; i++)
		{
			float t = (float)(i + 1) / (float)(this.m_LinePoints.Length - 6 + 1);
			this.m_LinePoints[i + 2 + 1] = BattleCharacterBase.GetBezierPoint(t, points);
		}
		this.m_LinePoints[2] = this.m_CornerPoints[0];
		this.m_LinePoints[this.m_LinePoints.Length - 1 - 2] = this.m_CornerPoints[this.m_CornerPoints.Count - 1];
		Vector3 startDir = (this.m_LinePoints[3] - this.m_CornerPoints[0]).normalized;
		Vector3 endDir = (this.m_LinePoints[this.m_LinePoints.Length - 2 - 2] - this.m_CornerPoints[this.m_CornerPoints.Count - 1]).normalized;
		for (int j = 0; j < 2; j++)
		{
			this.m_LinePoints[j] = this.m_LinePoints[2] - startDir * ((float)(2 - j) * 0.125f);
			this.m_LinePoints[this.m_LinePoints.Length - 2 + j] = this.m_LinePoints[this.m_LinePoints.Length - 1 - 2] - endDir * ((float)(j + 1) * 0.125f);
		}
		for (int k = 0; k < this.m_LineRenderer.Length; k++)
		{
			LineRenderer lineRenderer = this.m_LineRenderer[k];
			Vector3 rendererOffset = Vector3.Scale(lossyScale, this.m_LineRendererOffset[k]);
			for (int l = 0; l < this.m_LinePoints.Length; l++)
			{
				lineRenderer.SetPosition(l, this.m_LinePoints[l] + rendererOffset);
			}
		}
	}
}
