/*
 * Works out an elemental attack bonus from the player's element buffs. Init derives a clamped
 * element rate from the character's tech values. It then sends every current buff through
 * OnConditionChangeBuff, which keeps only element buffs whose condition is enabled.
 * GetCompatiblityBonus scores each kept buff against the target and returns the single best buff
 * with its bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleElementAttackBuffCtrl
{
    private float m_ElementRate;
    private List<BattleBuffData> m_BuffDatas = new List<BattleBuffData>();

    public BattleElementAttackBuffCtrl()
    {
    }

    public List<BattleBuffData> BuffDatas
    {
        get { return m_BuffDatas; }
    }

    public float ElementRate
    {
        get { return m_ElementRate; }
    }

    public void Init(BattlePlayer parent)
    {
        // Higher tech lowers the rate. For example, max tech 500 and revised max tech 250 give
        // (6250 − (3000 + 1000)) / 1000 = 2.25 before clamping.
        float tempElementRate = (6250f - (parent.CharacterVo.char_max_lv_tech * 6 + parent.CharacterVo.GetReviseCommonSheetMaxTech() * 4f)) / 1000f;
        m_ElementRate = Mathf.Min(Mathf.Max(tempElementRate, SQ_BattleCtrl.Instance.GameConstElementRateMin), SQ_BattleCtrl.Instance.GameConstElementRateMax);

        for (int i = 0; i < parent.Buff.BuffList.Count; i++)
        {
            BattleBuffData tempBuffData = parent.Buff.BuffList[i];
            OnConditionChangeBuff(parent, tempBuffData, tempBuffData.EnableCondition);
        }
    }

    /// <summary>
    /// Common-attack element buffs apply only to a normal attack. The attacker and attack data must
    /// be present, the attack must not heal, the skill must not come from an accessory, and no
    /// super-skill player may be involved.
    /// </summary>
    public bool IsEnableCommonAttack(BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skillData, BattlePlayer superSkillPlayer)
    {
        bool isAccessory = skillData != null && skillData.m_AccessoryVo != null;
        return attacker != null && !isAccessory && superSkillPlayer == null && attackData != null && !attackData.IsHeal;
    }

    public KeyValuePair<BattleBuffData, float> GetCompatiblityBonus(BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skillData, BattlePlayer superSkillPlayer, string[] targetRaces, BattleBuff targetBuff)
    {
        // This starts with a null buff and a bonus of 0. With no usable buffs, the method returns
        // (null, 0).
        KeyValuePair<BattleBuffData, float> result = new KeyValuePair<BattleBuffData, float>();

        bool isEnableCommonAttack = IsEnableCommonAttack(attacker, attackData, skillData, superSkillPlayer);
        for (int i = 0; i < m_BuffDatas.Count; i++)
        {
            if (!isEnableCommonAttack && BattleDefine.BUFF_ID_Extension.IsElementCommonAttackBuff(m_BuffDatas[i].BuffId))
            {
                continue;
            }

            BattleDefine.ATTACK_ELEMENT attackElement = BattleDefine.BUFF_ID_Extension.GetElement(m_BuffDatas[i].BuffId);
            if ((int)attackElement == (int)BattleDefine.ATTACK_ELEMENT.NON)
            {
                continue;
            }
            
            // For example, compatibility 1.5, rate 2.25 and Param 20 give 1.5 × 2.25 × 20 / 100 =
            // 0.675.
            float rateBonus = BattleDamageUtili.CalcCompatibility(BattleDefine.ATTACK_ELEMENT_Extension.ToAttackElementString(attackElement), targetRaces, targetBuff) * m_ElementRate * m_BuffDatas[i].Param / 100.0f;
            // The null-key test makes the first eligible buff win even when its bonus is negative,
            // so later buffs are compared against it.
            if (result.Key == null || result.Value < rateBonus)
            {
                result = new KeyValuePair<BattleBuffData, float>(m_BuffDatas[i], rateBonus);
            }
        }
        // A best bonus of zero or less is reported with no buff, but the value itself is kept.
        if (result.Value <= 0.0f)
        {
            result = new KeyValuePair<BattleBuffData, float>(null, result.Value);
        }
        return result;
    }

    public void OnConditionChangeBuff(BattleCharacterBase parent, BattleBuffData buff, bool enable)
    {
        // Buffs that are neither common-attack nor all-attack element buffs are ignored, so only
        // element buffs enter the list.
        if(!BattleDefine.BUFF_ID_Extension.IsElementCommonAttackBuff(buff.BuffId) && 
            !BattleDefine.BUFF_ID_Extension.IsElementAllAttackBuff(buff.BuffId))
        {
            return;
        }

        if (enable)
        {
            m_BuffDatas.Add(buff);
        }
        else
        {
            // List.Remove removes only the first matching entry. A buff that was added twice keeps
            // one copy.
            m_BuffDatas.Remove(buff);
        }
    }
}
