/*
 * Gates a player's super skill in co-op play behind a network lock held through
 * SA.m_PhotonNetworkCtrl. When a super skill condition fires, OnConditionChange starts the lock
 * and rewrites the motion, and the lock callbacks then move Mode to LOCKED or FAILED_LOCK. The
 * CheckCondition overloads refuse chain branches while a lock or a super skill is active. Sends
 * tell the other clients when a super skill starts, branches or ends.
 */
using UnityEngine;

//-----------------------------------------------------------------------
// BattleCoopSpecialSkillLockCtrl
//-----------------------------------------------------------------------
public class BattleCoopSpecialSkillLockCtrl
{
    public enum MODE
    {
        NONE,
        WAIT_LOCK,
        FAILED_LOCK,
        LOCKED,
        END_WAIT,
    }

    private BattlePlayer m_Parent;

    public BattleCoopSpecialSkillLockCtrl() { }

    /// <summary>
    /// Set to WAIT_LOCK by BeginLock, then to LOCKED or FAILED_LOCK by the lock callbacks.
    /// </summary>
    public MODE Mode { get; set; }

    public bool IsAnyLocked { get { return SA.m_PhotonNetworkCtrl.IsAnyLock; } }
    
    public void Init(BattlePlayer parent)
    {
        m_Parent = parent;
    }

    bool BeginLock()
    {
        Mode = MODE.WAIT_LOCK;
        // The lock is requested under this client's photon player id, even when m_Parent is an
        // NPC. The result arrives later through the callbacks, and the return value is always
        // false.
        SA.m_PhotonNetworkCtrl.BeginLock(PhotonNetworkCtrl.LockType.SuperSkill, SVO.battle_coop_party.player.photon_player_id, OnSuccessLock, OnFailedLock);
        return false;
    }

    void OnSuccessLock()
    {
        Mode = MODE.LOCKED;
    }

    void OnFailedLock()
    {
        Mode = MODE.FAILED_LOCK;
    }

    public void OnSuperSkillSuccess(BattleDefine.CHARA_MODE motionID)
    {
        // モーションを始めたキャラが発動権を持っていれば
        if(SQ_BattleCtrl.Instance.Player == m_Parent || (m_Parent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC && SVO.battle_coop_party.IsMasterClient))
        {
            // Sent only from the client that owns the character: either the local player itself,
            // or the master client when the character is a PHOTON_NPC.
            SA.m_PhotonNetworkCtrl.SendSuperSkill(m_Parent.UnitId, motionID);
        }
    }

    private static void SendSuperSkillEnd(ushort UnitId)
    {
        SA.m_PhotonNetworkCtrl.SendSuperSkillEnd(UnitId);
    }

    public void Update()
    {
    }

    public bool CheckCondition(BattleChainData chainData, int index)
    {
        // A super skill branch is refused while anyone holds the lock; every other condition
        // passes.
        if(chainData.NextConditionTypes[index] == BattleDefine.CONDITION.ON_SUPER_SKILL
            || chainData.NextConditionTypes[index] == BattleDefine.CONDITION.ON_SUPER_SKILL_IN_AIR_DAMAGE)
        {
            // 誰かがロックしていたら発動しない
            if (IsAnyLocked == true)
            {
                return false;
            }
        }
        return true;
    }

    public static bool CheckCondition(BattlePlayer parent, BattleChainData chainData, int index)
    {
        //必殺技中に必殺技以外になろうとしたら却下
        if(parent.IsSuperSkill == true && BattleDefine.CHARA_MODE_Extension.IsSuperSkill(chainData.NextMotionIds[index]) == false)
        {
            // Inside a super skill, a move to a non-super-skill motion passes only when this
            // client holds the lock or the owner's super skill has ended.
            if(SA.m_PhotonNetworkCtrl.IsSelfLock == false && SA.m_PhotonNetworkCtrl.IsOwnerSuperSkillEnd == false)
            {
                return false;
            }
        }
        // 必殺技中かつ自分のロックじゃない場合かつ分岐条件のモーション中は拒否する
        if(parent.IsSuperSkill == true && SA.m_PhotonNetworkCtrl.IsSelfLock == false && BattleDefine.CONDITION_Extension.IsMotionDivergeCondition(chainData.NextConditionTypes[index]))
        {
            return false;
        }
        return true;
    }

    // 必殺技の成功に入る時の予備処理
    public bool OnConditionChange(BattleDefine.CONDITION cond, ref BattleDefine.CHARA_MODE motionId)
    {
        //必殺技はIDを書き換えて発動可能
        var chgMot = BattleDefine.CONDITION_Extension.IsSuperSkillButton(cond);

        // オリジナルコンボ中はSUPER_SKILL_PRE_ATTACK -> SUPER_SKILL_SUCCESSに直で行く処理を省く
        if (chgMot == true)
        {
            // With the ORIGINAL_COMBO buff, the button condition no longer rewrites the motion, so
            // unless cond is also a no-stop condition it falls through to the branch handling
            // below.
            if (m_Parent.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO) == true) { chgMot = false; }
        }

        var noStop = cond == BattleDefine.CONDITION.NO_STOP_SUPER_SKILL_SUCCESS || cond == BattleDefine.CONDITION.NO_STOP_FORCE_SUPER_SKILL;

        if (chgMot || noStop)
        {
            BeginLock();
            // Button conditions become SUPER_SKILL_PRE_ATTACK and no-stop ones become
            // SUPER_SKILL_SUCCESS. The character is then put on y = 0: e.g. from a height of 1.5,
            // SetPos gets the grounded position and an offset of (0, -1.5, 0).
            motionId = chgMot ? BattleDefine.CHARA_MODE.SUPER_SKILL_PRE_ATTACK : BattleDefine.CHARA_MODE.SUPER_SKILL_SUCCESS;
            
            UnityEngine.Vector3 pos = m_Parent.transform.position;
            pos.y = 0f;
            m_Parent.SetPos(pos,pos-m_Parent.transform.position);
            return true;
        }

        // 分岐中カウンター奥義をキャンセルした場合はここを通る
        if ((m_Parent.IsSuperSkill && BattleDefine.CONDITION_Extension.IsMotionDivergeCondition(cond))
            || ((m_Parent.Buff.IsBuff(BattleDefine.BUFF_ID.COUNTER_OUGI) || m_Parent.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO))
            && cond == BattleDefine.CONDITION.ON_SUPER_SKILL_COOP_LOCKED))
        {
            //ここに入った場合は分岐条件を満たせなかったことを意味する
            SA.m_PhotonNetworkCtrl.SendSuperSkillMotion(m_Parent.UnitId, m_Parent.transform.position, m_Parent.IsLeft, motionId);
        }


        return false;
    }

    /// <summary>
    /// Runs on a motion change: leaving a super skill for any other motion sends SuperSkillEnd for
    /// this unit.
    /// </summary>
    public static void OnConditionChange(BattlePlayer parent, BattleDefine.CONDITION cond, ref BattleDefine.CHARA_MODE motionId)
    {
        //必殺技中かつ奥義じゃないIDになる場合は
        if (parent.IsSuperSkill && BattleDefine.CHARA_MODE_Extension.IsSuperSkill(motionId) == false)
        {
            //必殺技終了が呼ばれるケース
            SendSuperSkillEnd(parent.UnitId);
        }
    }
}
