/*
 * Animator-driven cut-in. Init puts the face sprite on every image, pivoted and anchored at the
 * given center. Update raises OnFadeInStart once the animator passes m_FadeStartNomalizedTime,
 * then ends the effect on reaching the OpenLoop state.
 */
using UnityEngine;
using System;

public class BattleEffectAnimatorCutIn : BattleEffectCutIn
{
	[SerializeField]
	private Animator				m_Animator;
	[SerializeField]
	private UnityEngine.UI.Image[]	m_FaceImages;
	[SerializeField]
	private float					m_FadeStartNomalizedTime;

	public System.Action<BattleEffectBase> OnFadeInStart { get; set; }

	public override void Init( SkeletonAnimation faceAnimPrefab, Sprite faceSprite, Vector2 faceSpriteCenter, string name, float startTime, bool isLeft, bool isVib, System.Action<BattleEffectBase> onComplete )
	{
		Init( onComplete );
		// Cleared so that a callback left from an earlier use cannot fire; assign it after Init.
		OnFadeInStart = null;

		Vector2 center = faceSpriteCenter;
		for( int i=0 ; i<m_FaceImages.Length ; ++i ) {
			m_FaceImages[i].sprite = faceSprite;
			m_FaceImages[i].rectTransform.pivot     = center;
			m_FaceImages[i].rectTransform.anchorMin = center;
			m_FaceImages[i].rectTransform.anchorMax = center;
		}
	}

	protected override void Update()
	{
		if( m_Animator.GetTime() >= m_FadeStartNomalizedTime ) {
			if( OnFadeInStart != null ){
				OnFadeInStart( this );
				OnFadeInStart = null;
			}
		}
		// During a layer-0 transition, base.Update is skipped too.
		if( m_Animator.IsInTransition( 0 ) ) {
			return;
		}
		if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" ) ) {
			SetEnd();
		}
		base.Update();
	}
}
