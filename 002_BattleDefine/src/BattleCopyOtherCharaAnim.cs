/*
 * Loads a mini character animation for a character ID, first mapped through the quest's chara set
 * table, and hands it back to the mini character manager when done. It also picks another party
 * member's character ID as a leader skill source: from coop players in coop, or from the helper
 * otherwise. LoadMiniCharaAnim must finish before AnimPrefab or ReturnCharaAnim is used.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattleCopyOtherCharaAnim
{
    public string CopyCharaID { get; set; }

    private SkeletonAnimation m_AnimPrefab;
    private BaseDebug m_BaseDebug = new BaseDebug();

    public SkeletonAnimation AnimPrefab
    {
        get { return m_AnimPrefab; }
    }

    public IEnumerator LoadMiniCharaAnim(string charaId)
    {
        CopyCharaID = charaId;

        string view_chara_id = battle_quest_chara_set_mast_Proxy.GetChangeCharaId(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, charaId);
        ResourceUtil.LoadMiniChara(view_chara_id, (obj) => {
            m_AnimPrefab = obj.GetComponent<SkeletonAnimation>();
            m_AnimPrefab.transform.SetParent(null);
        });
        // Waits one frame at a time until the load callback has set the prefab.
        while (m_AnimPrefab == null)
        {
            yield return null;
        }

        var cacheDust = m_AnimPrefab.GetComponentsInChildren<BattleBoneTrace>();
        for (int i = 0; i < cacheDust.Length; ++i)
        {
            UnityEngine.Object.Destroy(cacheDust[i].gameObject);
        }

        yield return null;
    }

    public void ReturnCharaAnim()
    {
        MiniCharaManagerCtrl.Instance.Return(m_AnimPrefab.gameObject);
        m_AnimPrefab = null;
    }

    public string GetCopiedLeaderSkillCharaID(string id)
    {
        if (SQ_BattleCtrl.Instance.IsCoop)
        {
            return this.GetCoopCopiedLeaderSkillCharaIDOrDifferentCharaID(id);
        }

        // Outside coop, an empty string means there is no helper or the helper is the same
        // character as id.
        if (SVO.battle_helper == null || id == SVO.battle_helper.m_HelperChara.chara_id)
        {
            return string.Empty;
        }

        return SVO.battle_helper.m_HelperChara.chara_id;
    }

    public string GetCoopCopiedLeaderSkillCharaIDOrDifferentCharaID(string id)
    {
        string res = string.Empty;

        // For each talker number from 1 to PlayerNum, a sub player with that index, or else the
        // main player whose index matches, is checked when its character differs from id. A member
        // whose first leader skill level entry is not a copy is returned at once; a copying member
        // is only remembered, so the last one is returned when no such member exists, and an empty
        // string when none differs.
        for (int talkerNo = 1; talkerNo <= SVO.battle_coop_party.PlayerNum; talkerNo++)
        {
            var t = SVO.battle_coop_party.sub_players.Find(
		    (CoopPlayerVO x) => {
			return x.index == talkerNo; 
                    });

            if (t != null && id != t.chara.chara_id)
            {
                // リーダースキルを借りていないときと借りているときがあるかもしれないので
                // どっちでも使えるように考えておく。

                if (!t.chara.IsCopyLeaderSkill(t.chara.m_chara_leader_skill_level_mast_VOs[0]))
                {
                    return t.chara.chara_id;
                }
                else
                {
                    res = t.chara.chara_id;
                }
            }
            else if (id != SVO.battle_coop_party.player.chara.chara_id &&
                        SVO.battle_coop_party.player.index == talkerNo)
            {
                if (!SVO.battle_coop_party.player.chara.IsCopyLeaderSkill(SVO.battle_coop_party.player.chara.m_chara_leader_skill_level_mast_VOs[0]))
                {
                    return SVO.battle_coop_party.player.chara.chara_id;
                }
                else
                {
                    res = SVO.battle_coop_party.player.chara.chara_id;
                }
            }
        }

        return res;
    }
}
