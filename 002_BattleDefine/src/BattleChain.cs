/*
 * Holds the chain table for the current party: each BattleChainData row pairs up to ten input
 * conditions with the motion each one leads to, and applies to one chain id until its EndTime.
 * BattleChain.Load filters the rows chain_Proxy supplies the same way as the other battle tables
 * and must run before Get or AllDatas, since it creates the list. Callers then ask a row whether a
 * condition is present, which motion it triggers, or which flick and just-timing marks apply to
 * the slots a delegate accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleChainData
{
    public int Id;
    public float EndTime;
    /// <summary>
    /// Slot i of NextConditionTypes pairs with slot i of NextMotionIds; both always have exactly
    /// ten entries, filled from the numbered columns 1 to 10.
    /// </summary>
    public BattleDefine.CONDITION[] NextConditionTypes;
    public BattleDefine.CHARA_MODE[] NextMotionIds;

    public BattleChainData(chain_VO vo)
    {
        Id = vo.id;
        EndTime = vo.end_time;

        NextConditionTypes = new BattleDefine.CONDITION[10];
        NextConditionTypes[0] = (BattleDefine.CONDITION)vo.next_condition_type_1;
        NextConditionTypes[1] = (BattleDefine.CONDITION)vo.next_condition_type_2;
        NextConditionTypes[2] = (BattleDefine.CONDITION)vo.next_condition_type_3;
        NextConditionTypes[3] = (BattleDefine.CONDITION)vo.next_condition_type_4;
        NextConditionTypes[4] = (BattleDefine.CONDITION)vo.next_condition_type_5;
        NextConditionTypes[5] = (BattleDefine.CONDITION)vo.next_condition_type_6;
        NextConditionTypes[6] = (BattleDefine.CONDITION)vo.next_condition_type_7;
        NextConditionTypes[7] = (BattleDefine.CONDITION)vo.next_condition_type_8;
        NextConditionTypes[8] = (BattleDefine.CONDITION)vo.next_condition_type_9;
        NextConditionTypes[9] = (BattleDefine.CONDITION)vo.next_condition_type_10;

        NextMotionIds = new BattleDefine.CHARA_MODE[10];
        NextMotionIds[0] = (BattleDefine.CHARA_MODE)vo.next_motion_id_1;
        NextMotionIds[1] = (BattleDefine.CHARA_MODE)vo.next_motion_id_2;
        NextMotionIds[2] = (BattleDefine.CHARA_MODE)vo.next_motion_id_3;
        NextMotionIds[3] = (BattleDefine.CHARA_MODE)vo.next_motion_id_4;
        NextMotionIds[4] = (BattleDefine.CHARA_MODE)vo.next_motion_id_5;
        NextMotionIds[5] = (BattleDefine.CHARA_MODE)vo.next_motion_id_6;
        NextMotionIds[6] = (BattleDefine.CHARA_MODE)vo.next_motion_id_7;
        NextMotionIds[7] = (BattleDefine.CHARA_MODE)vo.next_motion_id_8;
        NextMotionIds[8] = (BattleDefine.CHARA_MODE)vo.next_motion_id_9;
        NextMotionIds[9] = (BattleDefine.CHARA_MODE)vo.next_motion_id_10;
    }

    public bool Contains(BattleDefine.CONDITION checkCondition)
    {
        // Linear scan over all ten slots; true as soon as one holds checkCondition.
        for (var i = 0; i < NextConditionTypes.Length; i++)
        {
            if (NextConditionTypes[i] == checkCondition)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the motion paired with the first slot holding checkCondition, or CHARA_MODE.NONE
    /// when no slot holds it; if a condition appears in two slots, the later slot's motion is never
    /// returned.
    /// </summary>
    public BattleDefine.CHARA_MODE GetContainsMotionId(BattleDefine.CONDITION checkCondition)
    {
        for (var i = 0; i < NextConditionTypes.Length; i++)
        {
            if (NextConditionTypes[i] == checkCondition)
            {
                return NextMotionIds[i];
            }
        }

        return BattleDefine.CHARA_MODE.NONE;
    }

    /// <summary>
    /// Ors together, over every slot the delegate accepts, whether it is a just-timing condition
    /// and which of the 2, 4, 6 or 8 flick directions it uses; a flag set by one slot stays set, so
    /// several flags can be true at once. With no accepted slot all flags are false.
    /// </summary>
    public ArrowResult GetJustArrow(CheckCondition checkCondition)
    {
        ArrowResult result;
        result.IsJust = false;
        result.Is2Arrow = false;
        result.Is4Arrow = false;
        result.Is6Arrow = false;
        result.Is8Arrow = false;
        var chainIndex = -1;
        for (var i = 0; i < NextConditionTypes.Length; i++)
        {
            var condition = NextConditionTypes[i];
            // chainIndex always equals i; it is the slot number handed to the delegate.
            chainIndex++;

            if (!checkCondition(this, chainIndex))
            {
                continue;
            }

            result.IsJust |= condition == BattleDefine.CONDITION.ON_JUST_ATTACK || condition == BattleDefine.CONDITION.ON_JUST_RELEASE_ATTACK;
            result.Is2Arrow |= (condition == BattleDefine.CONDITION.FLICK_2
                || condition == BattleDefine.CONDITION.EX_ATTACK_FLICK_2
                || condition == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_2);
            result.Is4Arrow |= (condition == BattleDefine.CONDITION.FLICK_4
                || condition == BattleDefine.CONDITION.EX_ATTACK_FLICK_4
                || condition == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_4);
            result.Is6Arrow |= (condition == BattleDefine.CONDITION.FLICK_6
                || condition == BattleDefine.CONDITION.EX_ATTACK_FLICK_6
                || condition == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_6);
            result.Is8Arrow |= (condition == BattleDefine.CONDITION.FLICK_8
                || condition == BattleDefine.CONDITION.EX_ATTACK_FLICK_8
                || condition == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_8);
        }

        return result;
    }

    /// <summary>
    /// Receives the chain row and a slot number from 0 to 9, and decides whether GetJustArrow
    /// counts that slot.
    /// </summary>
    public delegate bool CheckCondition(BattleChainData chainData, int index);

    public struct ArrowResult
    {
        public bool IsJust;
        public bool Is2Arrow;
        public bool Is4Arrow;
        public bool Is6Arrow;
        public bool Is8Arrow;

        /// <summary>
        /// True only when all five flags match.
        /// </summary>
        public bool IsEqueal(ArrowResult a)
        {
            return a.IsJust == IsJust && a.Is2Arrow == Is2Arrow && a.Is4Arrow == Is4Arrow && a.Is6Arrow == Is6Arrow && a.Is8Arrow == Is8Arrow;
        }
    }
}

public class BattleChain
{
    /// <summary>
    /// Null until Load runs.
    /// </summary>
    private List<BattleChainData> Datas;

    public BattleChain()
    {
    }

    public List<BattleChainData> AllDatas
    {
        get { return this.Datas; }
    }

    /// <summary>
    /// Same party filtering as the other tables: a row is dropped if its character is not in the
    /// party, or if another row with the same id belongs to a character listed further left.
    /// </summary>
    public void Load(string[] character_ids)
    {
        var vos = chain_Proxy.Get_chain_VOs();
        if (vos == null)
        {
            new BaseDebug().LogError("BattleChainの読み込みに失敗しました。");
        }

        Datas = new List<BattleChainData>();

        var sortIndex = -1;
        for (var i = 0; i < vos.elements.Count; i++)
        {
            var vo = vos.elements[i];
            sortIndex++;

            //リーダーIDの左から判断する
            //キャラIDが存在しない場合は読み込まない。
            var leaderIndex = System.Array.IndexOf(character_ids, vo.chara_id);
            if (leaderIndex < 0)
            {
                continue;
            }

            //キャラIDが重複している場合は、より優先順位の高い物を読み込む。
            var cancel = false;
            for (var j = 0; j < vos.elements.Count; j++)
            {
                var other = vos.elements[j];
                if (other.id != vo.id)
                {
                    continue;
                }

                var otherLeaderIndex = System.Array.IndexOf(character_ids, other.chara_id);
                if (otherLeaderIndex < 0)
                {
                    continue;
                }

                if (otherLeaderIndex < leaderIndex)
                {
                    cancel = true;
                    break;
                }
            }

            //キャンセル
            if (cancel)
            {
                continue;
            }

            var data = new BattleChainData(vo);
            Datas.Add(data);
        }
    }

    /// <summary>
    /// Returns the chain row for id at time. A row of that id is taken when its EndTime is -1, when
    /// its time has not passed, or when it comes after beforeData in the table. Example with rows
    /// of id 7 ending at 0.5 and 1.0, beforeData the first, time 3: the first has passed, then
    /// beforeData is reached, so the second is returned although its time has passed too. With
    /// beforeData null the same call returns null.
    /// </summary>
    public BattleChainData Get(int id, float time, BattleChainData beforeData)
    {
        var isOverOldData = false;

        for (var i = 0; i < Datas.Count; i++)
        {
            var data = Datas[i];

            if (data.Id == id)
            {
                if (data.EndTime == -1f || isOverOldData || time <= data.EndTime)
                {
                    return data;
                }
            }

            // Checked after the id test, so beforeData itself is not returned through this flag;
            // the flag is set even when beforeData has a different id.
            if (beforeData == data)
            {
                isOverOldData = true;
            }

        }

        return null;
    }
}
