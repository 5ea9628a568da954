/*
 * Forwards animation changes from a parent to a set of BattleSpineAnimator targets. When the
 * parent plays an animation named in m_Datas, every target jumps to that entry's phase index.
 * SetEnd uses the "end" mapping if one exists and otherwise ends each target directly, which fires
 * its OnComplete.
 */
using System;
using UnityEngine;

public class BattleEffectSyncParentAnim : MonoBehaviour
{
    [Serializable]
    private struct Data
    {
        [SerializeField]
        private string m_AnimName;
        [SerializeField]
        private int m_AnimIndex;

        public string AnimName { get { return m_AnimName; } }
        public int AnimIndex { get { return m_AnimIndex; } }
    }

    const string END_ANIM_NAME = "end";

    [SerializeField]
    private BattleSpineAnimator[] m_Targets;
    [SerializeField]
    private Data[] m_Datas;

    public BattleSpineAnimator[] Targets { get { return m_Targets; } }

    public void SetEnd()
    {        
        // Without an "end" mapping every target is finished at once instead of jumping to an
        // ending phase.
        if(OnParentSetAnim(END_ANIM_NAME) == false)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                var target = Targets[i];
                target.SetEnd();
            }
        }
    }

    /*
        親が対象のAnimationを再生した時に呼ばれる
    */
    public bool OnParentSetAnim(string animName)
    {
        // The first entry whose name matches wins. False means no entry matched, including when
        // m_Datas is empty, and no target was touched.
        for(int i = 0;i < m_Datas.Length;i++)
        {
            if(m_Datas[i].AnimName != animName)
            {
                continue;
            }
            for (int j = 0; j < Targets.Length; j++)
            {
                var target = Targets[j];
                target.SetIndex(m_Datas[i].AnimIndex);
            }
            return true;
        }
        return false;
    }
}
