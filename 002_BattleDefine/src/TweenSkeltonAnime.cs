/*
 * Plays named skeleton animations in sequence by tweening a value from 0 to the sum of their times
 * over that same duration, so the value tracks elapsed seconds; OnComplete then runs the stored
 * callback once.
 */
using System;
using UnityEngine;

public class TweenSkeltonAnime : TweenInterface
{
	[Serializable]
	public struct SpriteData
	{
		public string animeName;
		public float time;
	}
	
	[SerializeField]
	private SkeletonAnimation skeltonAnime;
	[SerializeField]
	private SpriteData[] datas;

	private bool isPlay;
	private Action onComplete;
	
	public override void Play (Action onComplete)
	{
		Play(onComplete, null);
	}
	
	public void Play(Action onComplete, Action<int> onSubComplete)
	{
		this.onComplete = onComplete;
		
		isPlay = true;
		
		float time = 0f;
		foreach(SpriteData data in datas)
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
		if(!isPlay) return;
		
		isPlay = false;
		
		Action p = onComplete;
		onComplete = null;
		if(p != null) p();
	}
	
	void OnUpdate(float value)
	{
		float time = 0;
		foreach(SpriteData data in datas)
		{
			time += data.time;
			// Picks the first entry whose running end time exceeds the value: with times 0.5 and
			// 1.0, a value of 0.7 selects the second.
			if(value < time)
			{
				if(skeltonAnime.AnimationName != data.animeName)
					skeltonAnime.AnimationName = data.animeName;
				break;
			}
		}
	}
}
