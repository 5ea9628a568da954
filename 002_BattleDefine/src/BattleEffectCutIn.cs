/*
 * Screen cut-in that runs the base Init at the origin with neutral settings. It can instantiate a
 * face skeleton under itself, and plays the named animation with completion routed to
 * AnimationCompleted. The object is then mirrored for left-side cut-ins and scaled by the canvas
 * reference pixels per unit. In LateUpdate, vibrating cut-ins are repositioned from the battle
 * camera's shake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleEffectCutIn : BattleEffectBase
{
	[SerializeField] private List<SkeletonAnimation> m_SpineAnims;
    private bool m_IsVib;

    public virtual void Init(
        SkeletonAnimation faceAnimPrefab, Sprite faceSprite, Vector2 faceCenter,
        string name, float startTime, bool isLeft, bool isVib, Action<BattleEffectBase> onComplete)
	{
		base.Init(null, 1.0f, 1.0f, 0.0f, Vector3.zero, Vector3.zero, 1, BattleDefine.EFFECT_TURN_TYPE.NON, Vector3.one, Color.white, null, false, false, onComplete);

		if(faceAnimPrefab != null)
		{
			// An instantiated face skeleton does not loop, so its completion event fires, and it
			// draws at sorting order 11.
			m_Spine = Instantiate<SkeletonAnimation>(faceAnimPrefab);
			m_Spine.transform.SetParent(transform, false);
			m_Spine.loop = false;
			MeshRenderer rend = m_Spine.GetComponent<MeshRenderer>();
			rend.sortingOrder = 11;
		}
		if(m_Spine == null)
		{
			m_Spine = GetComponentInChildren<SkeletonAnimation>();
		}
		if(m_Spine != null)
		{
			// An unknown or empty name keeps the skeleton's default animation.
			if(!string.IsNullOrEmpty(name) && m_Spine.state.Data.skeletonData.FindAnimation(name) != null)
			{
				m_Spine.AnimationName = name;
			}
			m_Spine.Reset();
			m_Spine.state.Complete += AnimationCompleted;
		}
        // A positive startTime needs m_Spine; the extra Spine list jumps to the same time.
        if(startTime > 0)
        {
            m_Spine.state.GetCurrent(0).Time = startTime;
            if(m_SpineAnims != null)
            {
                for(int cnt = 0; cnt < m_SpineAnims.Count; cnt++)
                {
                    var spine = m_SpineAnims[cnt];
                    spine.state.GetCurrent(0).Time = startTime;
                }
            }
        }

        if(isLeft == true)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        m_IsVib = isVib;

        float pixel = SQ_BattleCtrl.Instance.CanvasScaler.referencePixelsPerUnit;
        // Converts unit-sized effects to canvas space; a reference of 100 turns a scale of 1 into
        // 100.
        transform.localScale *= pixel;
    }

    private void LateUpdate()
    {
        if(SQ_BattleCtrl.Instance != null)
        {
            if(SQ_BattleCtrl.Instance.BattleCamera.IsVib && m_IsVib == true)
            {
                float pixel = SQ_BattleCtrl.Instance.CanvasScaler.referencePixelsPerUnit;
                // The position is set from the current shake vector each frame rather than
                // accumulated.
                transform.localPosition = -SQ_BattleCtrl.Instance.BattleCamera.VibVector * pixel;
            }
        }
    }
}
