/*
 * Buff effect whose bone traces follow the buffed character, while the author is handed to the
 * base as root parent and speed follows the parent's own time scale. SetEnd hands the ending to
 * the buff animators, the particle stops and the parent-animation sync. It falls back to the base
 * timed end only when there are neither animators nor particles. DestroySelf reattaches the traces
 * before the base pools or destroys the object.
 */
using UnityEngine;
using System;
//-----------------------------------
/// <summary>
/// バトルバフ
/// </summary>
public class BattleEffectBuff : BattleEffectBase
{
    //-------------------------------------
    // private 変数
    [SerializeField] private BattleSpineAnimator[] m_BuffAnims;
    [SerializeField] private BattleBoneTrace[] m_BoneTraceList;

    //-------------------------------------
    // public 関数
    public void Init(BattleCharacterBase parent, string animeName, float animeSpeed, float animeOffsetTime, Vector3 pos, Vector3 angle, int sign, BattleDefine.EFFECT_TURN_TYPE turnType, Vector3 scale, Color color, BattleCharacterBase author, bool isEndWithAuthorDamage, Action<BattleEffectBase> onComplete)
    {
        // Traces follow the buffed character; author becomes the root parent used for
        // damage-linked ending and shader choice.
        for(int cnt = 0; cnt < m_BoneTraceList.Length; cnt++)
        {
            m_BoneTraceList[cnt].Init(parent.Anim);
        }
        base.Init(animeName, animeSpeed, parent.GameTimeScaleSelf, animeOffsetTime, pos, angle, sign, turnType, scale, color, author, isEndWithAuthorDamage, false, onComplete);
    }

    /// <summary>
    /// Resets every buff animator without re-running the base Init.
    /// </summary>
    public void Init()
    {
        for (int cnt = 0; cnt < m_BuffAnims.Length; cnt++)
        {
            m_BuffAnims[cnt].ResetAnim();
        }
    }

    public override void SetEnd()
    {
        if (m_BuffAnims.Length > 0)
        {
            for (int cnt = 0; cnt < m_BuffAnims.Length; cnt++)
            {
                var buffAnim = m_BuffAnims[cnt];
                buffAnim.SetTrigger();
            }
        }
        // playOnAwake is cleared so reactivating the object does not restart the stopped
        // particles.
        if(m_ParticleList.Count > 0)
        {
            for(int cnt = 0; cnt < m_ParticleList.Count; cnt++)
            {
                var particle = m_ParticleList[cnt];
                particle.Stop();
                particle.playOnAwake = false;
            }
        }
        if(m_SyncParentAnim != null)
        {
            m_SyncParentAnim.SetEnd();
        }
        if(m_BuffAnims.Length == 0 && m_ParticleList.Count == 0)
        {
            base.SetEnd();
            return;
        }
    }

    public override void SetNextLoopAnim()
    {
        for (int cnt = 0; cnt < m_BuffAnims.Length; cnt++)
        {
            var buffAnim = m_BuffAnims[cnt];
            buffAnim.SetNextLoopAnim();
        }
    }

    public override void DestroySelf(bool fromComplete = false)
    {
        for(int cnt = 0; cnt < m_BoneTraceList.Length; cnt++)
        {
            if(m_BoneTraceList[cnt] != null)
            {
                // Passing false keeps each trace's local transform values.
                m_BoneTraceList[cnt].transform.SetParent(transform, false);
            }
        }
        base.DestroySelf(false);
    }

    public override void ShowEffect(bool isShow)
    {
        base.ShowEffect(isShow);

        if (m_BoneTraceList != null)
        {
            for (int cnt = 0; cnt < m_BoneTraceList.Length; cnt++)
            {
                // Bone traces can sit outside this hierarchy, so each one is toggled separately.
                m_BoneTraceList[cnt].gameObject.SetActive(isShow);
            }
        }
    }
}
