/*
 * Moves the local position through each waypoint in turn. Play sums the segment times and has
 * iTween drive a value from 0 to that total; OnUpdate maps the value to a segment and interpolates
 * within it. OnComplete runs the caller's callback once.
 */
using System;
using UnityEngine;

/// <summary>
/// ローカル座標を Datas の位置へ順に動かすトゥイーン.
/// iTween の値を 0 から時間の合計まで進め、値から今の区間の位置を決める.
/// </summary>
public class TweenMove : TweenInterface
{
	[Serializable]
	public struct MoveData
	{
		public Vector3 pos;		// 移動先 (ローカル座標)
		public float time;		// 移動にかける時間
	}

	[SerializeField]
	private MoveData[] datas = new MoveData[0];

	private Vector3 startPos;
	private bool isPlay;
	private Action onComplete;

	public MoveData[] Datas { get { return datas; } }

	public override void Play(Action onComplete)
	{
		this.onComplete = onComplete;
		isPlay = true;
		startPos = transform.localPosition;

		float time = 0f;
		foreach (MoveData data in datas)
		{
			time += data.time;
		}

		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", 0f,
			"to", time,
			"delay", delay,
			"time", time,
			"looptype", loopType,
			"onupdate", "OnUpdate",
			"oncomplete", "OnComplete"
			));
	}

	void OnComplete()
	{
		if (!isPlay) return;

		isPlay = false;

		Action p = onComplete;
		onComplete = null;
		if (p != null) p();
	}

	void OnUpdate(float value)
	{
		Vector3 from = startPos;
		float time = 0f;
		foreach (MoveData data in datas)
		{
			// 時間 0 の区間はその位置に置くだけ
			if (value < time + data.time || data.time <= 0f)
			{
				float rate = data.time > 0f ? (value - time) / data.time : 1f;
				transform.localPosition = Vector3.Lerp(from, data.pos, Mathf.Clamp01(rate));
				if (data.time > 0f) return;
			}
			time += data.time;
			from = data.pos;
		}
		// Once every segment is passed, the object rests on the final waypoint.
		transform.localPosition = from;
	}
}
