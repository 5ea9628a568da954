/*
 * Draws a lightning line between two optionally tracked points. It samples a curve built from
 * start, a scaled mid offset and end, then pads both ends with short straight stubs. Init stores
 * the targets and allocates the buffers, and it must run before Update, which recomputes the
 * points every frame through UpdateManual. Each LineRenderer gets the same points shifted by its
 * own scaled offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleLightningLine : MonoBehaviour
{
	[SerializeField]
	protected LineRenderer[] m_LineRenderer;

	[SerializeField]
	protected Vector3[] m_LineRendererOffset;

	[SerializeField]
	protected Vector3 m_MidPoint;

	protected Transform m_StartTarget;

	[SerializeField]
	protected Vector3 m_StartTargetOffset;

	[SerializeField]
	protected int m_PointLength = 7;

	protected Transform m_EndTarget;

	[SerializeField]
	protected Vector3 m_EndTargetOffset;

	protected Vector3[] m_LinePoints;

	protected List<Vector3> m_BezierPoints = new List<Vector3>(3);

	public virtual void Init(Transform startTarget, Vector3 startTargetOffset, Transform endTarget, Vector3 endTargetOffset, Vector3 endPos)
	{
		this.m_StartTarget = startTarget;
		this.m_StartTargetOffset = startTargetOffset;
		this.m_EndTarget = endTarget;
		this.m_EndTargetOffset = endTargetOffset;
		for (int i = 0; i < 3; i++)
		{
			this.m_BezierPoints.Add(Vector3.zero);
		}
		this.m_LinePoints = new Vector3[this.m_PointLength];
		this.UpdateManual();
	}

	private void Update()
	{
		this.UpdateManual();
	}

	public virtual void UpdateManual()
	{
		// Without a start target the offset alone is the world position, and the end is handled
		// the same way.
		Vector3 startPos = this.m_StartTargetOffset;
		if (this.m_StartTarget != null)
		{
			startPos = this.m_StartTarget.position + this.m_StartTargetOffset;
		}
		Vector3 endPos = this.m_EndTargetOffset;
		if (this.m_EndTarget != null)
		{
			endPos = this.m_EndTarget.transform.position + this.m_EndTargetOffset;
		}
		Vector3 lossyScale = base.transform.lossyScale;
		this.m_BezierPoints[0] = startPos;
		// The mid control point is relative to start and follows the object's world scale.
		this.m_BezierPoints[1] = startPos + Vector3.Scale(lossyScale, this.m_MidPoint);
		this.m_BezierPoints[2] = endPos;
		if (Application.isPlaying)
		{
			BattleCharacterBase.SetBezierPosLimitAngle(ref this.m_BezierPoints, 155f);
		}
		Vector3[] points = this.m_BezierPoints.ToArray();
		// For N points the layout is 0-1 lead stub, 2 start, 3 to N-4 curve samples, N-3 end and
		// N-2 to N-1 tail stub. N must be at least six for the slots not to overlap. With the
		// default seven, one sample is taken at t = 1/2.
		for (int i = 0; i < this.m_LinePoints.Length - 6; i++)
		{
			float t = (float)(i + 1) / (float)(this.m_LinePoints.Length - 6 + 1);
			this.m_LinePoints[i + 2 + 1] = BattleCharacterBase.GetBezierPoint(t, points);
		}
		this.m_LinePoints[2] = this.m_BezierPoints[0];
		this.m_LinePoints[this.m_LinePoints.Length - 1 - 2] = this.m_BezierPoints[this.m_BezierPoints.Count - 1];
		Vector3 startDir = (this.m_LinePoints[3] - this.m_BezierPoints[0]).normalized;
		Vector3 endDir = (this.m_LinePoints[this.m_LinePoints.Length - 2 - 2] - this.m_BezierPoints[this.m_BezierPoints.Count - 1]).normalized;
		// The stubs extend 0.125 and 0.25 units past each end, pointing away from the neighbouring
		// curve sample.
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
