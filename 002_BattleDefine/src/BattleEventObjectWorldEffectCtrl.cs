/*
 * Stacks the buffs that turn the whole battle world monochrome and set a time scale. It applies
 * the newest entry's scale, or normal rendering when no entry remains, to the field, gimmicks,
 * bullets and players through the battle controller. Each call either pushes an entry for a buff
 * or removes every entry for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEventObjectWorldEffectCtrl {

    private class StackMonoData {
        public BattleBuffData BuffData;
        public float Scale;
    }
    private List<StackMonoData> m_StackData = new List<StackMonoData>();


    public void SetMonoAndTime(BattleBuffData buffData, bool enable, float scale) {

        bool  is_both_end = false;
        if(m_StackData.Count > 0) {
            // Records whether the buff was the newest entry before the change. Removing a buff
            // that is not on top leaves the world as it is.
            is_both_end = (m_StackData[m_StackData.Count - 1].BuffData == buffData);
        }

        // 追加処理
        if(enable) {
            StackMonoData data = new StackMonoData();
            data.BuffData = buffData;
            data.Scale = scale;
            m_StackData.Add(data);
        } else {        //解除処理

            m_StackData.RemoveAll((x) => {
                return x.BuffData == buffData;
            });
        }
        // Example: with A at 0.5 under B at 0.2, disabling B reapplies mono at 0.5. Disabling A
        // returns here, and B stays in effect.
        if(enable == false) {
            if(is_both_end == false) {
                return;
            }
        }

        // Disabling returns everything to normal only once no entries remain in the stack;
        // otherwise the newest remaining entry is applied again.
        if(enable == false && m_StackData.Count > 0) {
            enable = true;
            scale = m_StackData[m_StackData.Count - 1].Scale;
        }
        BattleDefine.SHADER_TYPE shaderType = enable ? BattleDefine.SHADER_TYPE.MONO:BattleDefine.SHADER_TYPE.NONE;

        SQ_BattleCtrl.Instance.ShaderManager.WorldShaderType = shaderType;
        SQ_BattleCtrl.Instance.Map.FieldParam.SetShader(shaderType);
        SQ_BattleCtrl.Instance.Map.FieldParam.SetTimeScale(scale);

        // シェーダー影響想定しているギミック
        List<BattleGimmick> gimmicks = SQ_BattleCtrl.Instance.Map.Gimmicks;
        for(int i = 0 ; i < gimmicks.Count; ++i) {
            // Only root objects, and children whose root is IsDeadEnd, are set here; other
            // children are skipped.
            if(gimmicks[i].RootParent != gimmicks[i]  && gimmicks[i].RootParent.IsDeadEnd == false) {
                continue;
            }

            // Gimmicks that have the NO_TIME_SCALE buff keep their shader and speed.
            if(gimmicks[i].Buff != null && gimmicks[i].Buff.IsBuff(BattleDefine.BUFF_ID.NO_TIME_SCALE)) {
                continue;
            }

            gimmicks[i].SetShaderWithChildren(shaderType);
            gimmicks[i].SetTimeScaleSelf(scale);
        }


        // シェーダー影響想定している弾
        List<BattleBullet> bullets = SQ_BattleCtrl.Instance.Bullets;
        for(int i = 0 ; i < bullets.Count; ++i) {
            if(bullets[i].RootParent != bullets[i] && bullets[i].RootParent.IsDeadEnd == false) {
                continue;
            }

            bullets[i].SetShaderWithChildren(shaderType);
            bullets[i].SetTimeScaleSelf(scale);
        }

        // タイムスケール影響を受けないプレイヤーを更新
        List<BattlePlayer> players = SQ_BattleCtrl.Instance.AllPlayer;
        for(int i = 0 ; i < players.Count; ++i) {
            if(players[i].TimeScaleCtrl == null)
                continue;
            // Players get the scale through their own TimeScaleCtrl rather than through a shader
            // change. Players without one are skipped.
            players[i].TimeScaleCtrl.OnMapTimeScale(scale);
        }
    }
}
