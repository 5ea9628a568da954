/*
 * Spawns and drives a mirrored copy of a player character. Start builds the copy from the parent's
 * data and buffs, and the parent then forwards its update, mode, turn and time-scale hooks to this
 * class. Each frame the copy is placed by reflecting the parent across a centre point, which
 * follows a target while one is alive and is otherwise shifted to keep the copy inside the map's
 * move area. Once the copy enters SUPER_SKILL_KORYU_SHADOW_END, most hooks leave it alone; when
 * its dead-end callback fires, it is hidden and destroyed later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleShadowAvater
{
    private BattlePlayer m_Parent;

    private BattlePlayer m_ShadowPlayer;

    /// <summary>
    /// This is the mirror point. It starts at the midpoint of the spawn position and the parent,
    /// then either tracks the centre target or is shifted by the clamping in OnPostUpdate.
    /// </summary>
    private Vector3 m_CenterPos;

    private BattleCharacterBase m_CenterTarget;

    /// <summary>
    /// Holds shadows whose dead-end callback has fired. Each is kept until its BulletList is empty
    /// and is then destroyed in OnPreUpdate.
    /// </summary>
    private List<BattleCharacterBase> DeadEndTargets = new List<BattleCharacterBase>();

    public BattlePlayer ShadowPlayer
    {
        get
        {
            return this.m_ShadowPlayer;
        }
    }

    public void Init(BattlePlayer parent)
    {
        this.m_Parent = parent;
    }

    public void Start(BattleCharacterBase centerTarget, Vector3 pos, BattleDefine.CHARA_MODE mode)
    {
        // Any existing shadow is retired through the same dead-end path before a new one is made,
        // so this class keeps at most one live shadow.
        if (this.m_ShadowPlayer != null)
        {
            this.OnDeadEndEvent(this.m_ShadowPlayer);
        }
        this.m_CenterTarget = centerTarget;
        // Example: a parent at x=0 and pos at x=4 give a centre at x=2, so the shadow spawned at
        // pos is already the parent's mirror image on x.
        this.m_CenterPos = (pos + this.m_Parent.transform.position) / 2f;

        this.m_ShadowPlayer = UnityEngine.Object.Instantiate<BattlePlayer>(SQ_BattleCtrl.Instance.PlayerPrefab);
        this.m_ShadowPlayer.transform.SetParent(this.m_Parent.transform.parent, false);
        var charaInitArg = new CharacterBaseInitArg();
        var chara_special_skill_level_mast_VO = this.m_Parent.CharacterVo.m_chara_special_skill_level_mast_VO;
        string characterId = this.m_Parent.CharacterVo.chara_id;
        string charaType = "chara_type" + ((this.m_Parent.CharacterVo != null) ? this.m_Parent.CharacterVo.m_chara_mast_VO.chara_type : string.Empty);
        string superSkillMotionId = (this.m_Parent.CharacterVo != null) ? chara_special_skill_level_mast_VO.motion_id : string.Empty;

        float inBodySize = this.m_Parent.DamageBodySize;


        // The shadow starts with the parent's buffs cloned onto it, minus KORYU_SHADOW.
        BattleBuff buff = this.m_Parent.Buff.Clone(this.m_ShadowPlayer);
        buff.DetachBuff(BattleDefine.BUFF_ID.KORYU_SHADOW);

        // OnDeadEndEvent is passed as the callback that retires this shadow. The parent's image
        // object is instantiated so the shadow gets its own copy.
        charaInitArg.Set(BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER, BattleDefine.REGION.PLAYER, 9999, m_Parent.CharacterVo.m_chara_mast_VO.chara_name, m_Parent.CharacterVo.level, m_Parent.Status, buff,
            new BattleInputDummy(), GameObject.Instantiate(this.m_Parent.ImageParam.gameObject), null,
            new string[] { characterId, superSkillMotionId, charaType, "player", "null" },
            m_Parent.CharacterVo.chara_id, inBodySize, inBodySize, inBodySize, inBodySize * 6, 1f, m_Parent.ShadowSize, m_Parent.CharacterVo.damage_move_weight, OnDeadEndEvent);

        this.m_Parent.CopyInitForShadow(charaInitArg, this.m_ShadowPlayer);
        this.m_ShadowPlayer.transform.position = pos;
        this.m_ShadowPlayer.InitialStagePos = pos;
        // The shadow faces the opposite way to the parent. OnReturn reapplies this whenever the
        // parent turns.
        this.m_ShadowPlayer.IsLeft = !this.m_Parent.IsLeft;
        // With the component disabled, Unity does not call its Update; OnPreUpdate calls it
        // instead.
        this.m_ShadowPlayer.enabled = false;
        if (this.m_ShadowPlayer.BattleUiMiniHp != null)
        {
            this.m_ShadowPlayer.BattleUiMiniHp.ShowBuffIcon(false);
        }
        this.m_ShadowPlayer.ModeChange(mode);
    }

    public void OnPreUpdate()
    {
        for (int i = 0; i < this.DeadEndTargets.Count; i++)
        {
            // The i-- keeps the index on the element that slid into the removed slot.
            if (this.DeadEndTargets[i].BulletList.Count <= 0)
            {
                UnityEngine.Object.Destroy(this.DeadEndTargets[i].gameObject);
                this.DeadEndTargets.Remove(this.DeadEndTargets[i]);
                i--;
            }
        }
        if (this.m_ShadowPlayer != null)
        {
            this.m_ShadowPlayer.Update();
        }
    }

    public void OnPostUpdate()
    {
        if (this.m_ShadowPlayer != null && this.m_ShadowPlayer.Mode != BattleDefine.CHARA_MODE.SUPER_SKILL_KORYU_SHADOW_END)
        {
            if (this.m_CenterTarget != null)
            {
                if (this.m_CenterTarget.IsDead)
                {
                    this.m_CenterTarget = null;
                }
                else
                {
                    this.m_CenterPos = this.m_CenterTarget.transform.position;
                }
            }
            // Only x is reflected; y and z keep the parent's offset. Example: centre (2,0,0) and
            // parent (0,0,1) give offset (-2,0,1), which flips to (2,0,1), so the shadow goes to
            // (4,0,1).
            Vector3 offset = this.m_Parent.transform.position - this.m_CenterPos;
            offset.x = -offset.x;
            Vector3 shadowPos = this.m_CenterPos + offset;
            if (this.m_CenterTarget == null)
            {
                Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
                // In this mode the centre is reset to the middle of the move area. This takes
                // effect from the next frame, because shadowPos has already been computed.
                if (SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.WAVE_IN_LOOP)
                {
                    Vector2 center = SQ_BattleCtrl.Instance.Map.MoveArea.center;
                    this.m_CenterPos.Set(center.x, 0f, center.y);
                }
                else if (!this.m_Parent.IsOuterWallThrough)
                {
                    // The rect's y range bounds world z. An overshoot clamps the shadow to the
                    // edge and moves the centre by half the overshoot, so on the next frame the
                    // reflection lands on the edge. Example: with xMin=-5 and shadow x=-7, the
                    // centre moves by +1, and if the parent has not moved the shadow comes out at
                    // -5.
                    if (shadowPos.x < moveArea.xMin)
                    {
                        this.m_CenterPos.x = this.m_CenterPos.x + (moveArea.xMin - shadowPos.x) / 2f;
                        shadowPos.x = moveArea.xMin;
                    }
                    else if (moveArea.xMax < shadowPos.x)
                    {
                        this.m_CenterPos.x = this.m_CenterPos.x - (shadowPos.x - moveArea.xMax) / 2f;
                        shadowPos.x = moveArea.xMax;
                    }
                    if (shadowPos.z < moveArea.yMin)
                    {
                        this.m_CenterPos.z = this.m_CenterPos.z + (moveArea.yMin - shadowPos.z) / 2f;
                        shadowPos.z = moveArea.yMin;
                    }
                    else if (moveArea.yMax < shadowPos.z)
                    {
                        this.m_CenterPos.z = this.m_CenterPos.z - (shadowPos.z - moveArea.yMax) / 2f;
                        shadowPos.z = moveArea.yMax;
                    }
                }
            }
            // Passes the new position along with its displacement from the shadow's current
            // position.
            this.m_ShadowPlayer.SetPos(shadowPos, shadowPos - this.m_ShadowPlayer.transform.position);
        }
    }

    public void OnUpdateAfterPos()
    {
        if (this.m_ShadowPlayer != null && this.m_ShadowPlayer.Mode != BattleDefine.CHARA_MODE.SUPER_SKILL_KORYU_SHADOW_END)
        {
            this.m_ShadowPlayer.UpdateAfterPos();
            if (this.m_Parent.IsBoneTrace)
            {
                // Unlike OnPostUpdate, this reflects the animation root through the centre on
                // every axis: position = 2 * centre - parent root.
                Vector3 a = this.m_Parent.AnimParent.position - this.m_CenterPos;
                Vector3 position = this.m_CenterPos - a;
                this.m_ShadowPlayer.AnimParent.position = position;
            }
        }
    }

    public void HomingFinish()
    {
        // With no target, the centre stays where it last was and the move-area clamping applies.
        this.m_CenterTarget = null;
    }

    public void OnReturn()
    {
        if (this.m_ShadowPlayer != null && this.m_ShadowPlayer.Mode != BattleDefine.CHARA_MODE.SUPER_SKILL_KORYU_SHADOW_END)
        {
            this.m_ShadowPlayer.IsLeft = !this.m_Parent.IsLeft;
        }
    }

    public void OnModeChange()
    {
        if (this.m_ShadowPlayer != null)
        {
            // The shadow copies the parent's mode and skill index, except while the parent is in a
            // super skill or the shadow has ended.
            if (!this.m_Parent.IsSuperSkill && this.m_ShadowPlayer.Mode != BattleDefine.CHARA_MODE.SUPER_SKILL_KORYU_SHADOW_END)
            {
                this.m_ShadowPlayer.CurrentSkillindex = this.m_Parent.CurrentSkillindex;
                this.m_ShadowPlayer.ModeChange(this.m_Parent.Mode);
            }
        }
    }

    public void OnSwitch()
    {
        if (this.m_ShadowPlayer != null && this.m_ShadowPlayer.Mode != BattleDefine.CHARA_MODE.SUPER_SKILL_KORYU_SHADOW_END)
        {
            // Without a target, the centre is moved to the middle of the move area before the
            // shadow is shown again.
            if (this.m_CenterTarget == null)
            {
                Vector2 center = SQ_BattleCtrl.Instance.Map.MoveArea.center;
                this.m_CenterPos.Set(center.x, 0f, center.y);
            }
            this.m_ShadowPlayer.gameObject.SetActive(true);
        }
    }

    public void End()
    {
        if (this.m_ShadowPlayer != null)
        {
            this.m_ShadowPlayer.Buff.DetachBuff(BattleDefine.BUFF_ID.KORYU_SHADOW_AVATER);
            this.m_ShadowPlayer.Buff.ShowBuffEffect(false);
            // Switching to the end mode stops OnPostUpdate, OnUpdateAfterPos, OnReturn,
            // OnModeChange and OnSwitch from touching the shadow.
            this.m_ShadowPlayer.ModeChange(BattleDefine.CHARA_MODE.SUPER_SKILL_KORYU_SHADOW_END);
        }
    }

    private void OnDeadEndEvent(BattleCharacterBase me)
    {
        // The shadow is hidden at once but destroyed only in a later OnPreUpdate. Clearing the
        // field makes every hook skip it and lets Start make a new one.
        this.DeadEndTargets.Add(this.m_ShadowPlayer);
        this.m_ShadowPlayer.gameObject.SetActive(false);
        this.m_ShadowPlayer = null;
    }

    public void OnSetNoGameTimeScale(BattleCharacterBase.NO_TIME_SCALE_TYPE type)
    {
        if (this.m_ShadowPlayer != null)
        {
            this.m_ShadowPlayer.SetNoGameTimeScale(type);
        }
    }

    public void OnChangeTimeScale(bool enableNoTimeScaleFlag)
    {
        if (this.m_ShadowPlayer != null)
        {
            this.m_ShadowPlayer.OnChangeTimeScale(enableNoTimeScaleFlag);
        }
    }
}
