/*
 * Builds the attack table for the current party from the rows attack_Proxy supplies and answers
 * lookups on it. Load must run first, since it creates Datas: it keeps rows whose character is in
 * character_ids, registers each kept row with SQ_BattleCtrl in a coop battle, and attaches
 * follow-up rows to the base row before them. GetDatas then picks the rows of one attack id whose
 * time window applies, reusing one list across calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleAttack
{
    /// <summary>
    /// Kept rows in table order; null until Load runs, so every lookup needs Load first.
    /// </summary>
    private List<BattleAttackData> Datas = null;
    /// <summary>
    /// Returned by GetDatas and cleared at the start of each call, so a caller must copy it to keep
    /// it past the next call.
    /// </summary>
    private List<BattleAttackData> m_LastDataChache = new List<BattleAttackData>();

    public BattleAttack()
    {
    }

    public void Load(string[] character_ids, BattleSkill skillData)
    {
        var vos = attack_Proxy.Get_attack_VOs();
        if (vos == null)
        {
            new BaseDebug().LogError("BattleAttackの読み込みに失敗しました。");
        }

        Datas = new List<BattleAttackData>();

        var sortIndex = -1;
        // The last row not attached to another. A following row with the same Id that is a body
        // bullet or has EndTime -11, -12, -13, -14 or -15 fills one of its slots instead, so a run
        // of such rows all attach to the same base; the body-bullet test comes first. Attached
        // rows stay in Datas too.
        BattleAttackData beforeData = null;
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
            // Rows both before and after are checked, so the row that survives is the one whose
            // character sits furthest left in character_ids; among rows of that same character,
            // every one is kept.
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

            // Datas.Count is the row's position among kept rows, while i, its position in the full
            // table, keys the coop registration below.
            var data = new BattleAttackData(vo, Datas.Count, skillData, i);
            Datas.Add(data);

            //協力SQなら
            if (SQ_BattleCtrl.Instance != null && SQ_BattleCtrl.Instance.IsCoop == true)
            {
                SQ_BattleCtrl.Instance.AddAttackData(i, data);
            }

            //強化部分かどうかを判断
            if (beforeData != null && beforeData.Id == data.Id && data.IsBodyBullet)
            {
                beforeData.m_BodyBullet = data;
            }
            else if (beforeData != null && beforeData.Id == data.Id && data.EndTime == -11f)
            {
                beforeData.m_WallDamage = data;
            }
            else if (beforeData != null && beforeData.Id == data.Id && data.EndTime == -14f)//フィールドタイプ
            {
                beforeData.m_WallDamageFieldOn = data;
            }
            else if ((beforeData != null && beforeData.Id == data.Id) &&
                Mathf.Approximately(data.EndTime, -15f))
            {
                //プレーヤー専用の弾
                beforeData.m_WallDamage = data;
            }
            else if (beforeData != null && beforeData.Id == data.Id && data.EndTime == -12f)
            {
                beforeData.m_GroundDamage = data;
            }
            else if (beforeData != null && beforeData.Id == data.Id &&
                Mathf.Approximately(data.EndTime, -13f))
            {
                beforeData.m_CameraSideDamage = data;
            }
            else
            {
                beforeData = data;
            }

        }
    }

    /// <summary>
    /// Example for three rows of one id ending at 0.5, 1.0 and 2.0, beforeData the first, time 1.5:
    /// the first has passed and marks beforeData; the second has passed but lies after it, so it is
    /// added; the third has not ended, so it is added and ends the scan, giving [second, third].
    /// With beforeData null the result is [third].
    /// </summary>
    public List<BattleAttackData> GetDatas(int id, float time, BattleAttackData beforeData)
    {
        m_LastDataChache.Clear();

        //攻撃を行っている間であれば、変化してはいけない
        if (beforeData != null && beforeData.Id == id)
        {
            // EndTime -1 counts as never ending here.
            if (beforeData.EndTime == -1f || time < beforeData.EndTime)
            {
                m_LastDataChache.Add(beforeData);
                return m_LastDataChache;
            }
        }

        //必要なデータ以外は参照しない
        var isOverOldData = false;
        for (var i = 0; i < Datas.Count; i++)
        {
            var data = Datas[i];
            if (data.Id != id)
            {
                continue;
            }

            if (data.IsEndress || time <= data.EndTime)
            {
                m_LastDataChache.Add(data);
                break;
            }

            // Catch-up for rows that ended since beforeData, so none is skipped between calls;
            // rows with a negative EndTime, such as attached follow-ups, are left out.
            if (isOverOldData && data.EndTime >= 0f)
            {
                m_LastDataChache.Add(data);
            }

            if (data == beforeData)
            {
                isOverOldData = true;
            }

            if (isOverOldData && (data.IsEndress || time < data.EndTime))
            {
                break;
            }
        }

        return m_LastDataChache;
    }

    /// <summary>
    /// Returns the first row of this id whose Power is zero or more, skipping rows with negative
    /// Power; null if none qualifies.
    /// </summary>
    public BattleAttackData GetEnableAttackData(int id)
    {
        for (var i = 0; i < Datas.Count; i++)
        {
            var data = Datas[i];
            if (data.Id != id)
            {
                continue;
            }

            if (data.Power >= 0f)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy.
    /// </summary>
    public List<BattleAttackData> GetAll()
    {
        return Datas;
    }
}
