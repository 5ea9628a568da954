/*
 * Spawns a one-shot Spine animation as a child of this effect and reports its end through IsEnd.
 * Init builds the child, hooks the animation's Complete event, then hands position, angle, scale,
 * sign and the callback to the base Init.
 */
using UnityEngine;
using System;

public class BattleAnimeEffect : BattleEffectBase
{
	private SkeletonAnimation m_Anim;
	private bool              m_IsEnd;

	public BattleAnimeEffect()
	{
	}

	public SkeletonAnimation Anim { get{ return m_Anim; }}
	public override bool IsEnd { get{ return m_IsEnd; }}

	public void Init( BattleCharacterBase rootParent, SkeletonAnimation animPrefab, string name, Vector3 pos, Vector3 angle, Vector3 scale, int sign, Action<BattleEffectBase> onComplete )
	{
		m_Anim = GameObject.Instantiate<SkeletonAnimation>( animPrefab );
		m_Anim.transform.SetParent( this.transform, false );
		m_Anim.transform.localPosition = Vector3.zero;
		m_Anim.transform.localEulerAngles = Vector3.zero;
		m_Anim.loop = false;
		m_Anim.AnimationName = name;
		m_Anim.Reset();
		// Attached after Reset(). With loop off, the first completion on any track sets IsEnd, and
		// nothing here clears it again.
		m_Anim.state.Complete += delegate( Spine.AnimationState state, int trackIndex, int loopCount )
		{
			m_IsEnd = true;
		};

		Init( (string)null, 1f, rootParent.GameTimeScaleSelf, 0f, pos, angle, sign, BattleDefine.EFFECT_TURN_TYPE.NON, scale, Color.white, rootParent, false, false, onComplete );
	}
}
