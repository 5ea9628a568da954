/*
 * Drives a battle character's motion timeline for its current mode. ModeChange takes a requested
 * mode, overrides it from death and buff state, ends the current motion's move, attack, effect and
 * sound data, and then runs UpdateMotion at zero delta so the new mode starts in the same call.
 * UpdateMotion advances the mode clock and looks up the motion, chain, move, attack, effect,
 * colour, rotation and sound entries active at that time. It compares each with the previous
 * frame's entry by reference to end the old one and start the new one, and damage data can swap in
 * a replacement attack. OnDeadEnd releases buffs, effects and models once a death finishes, and
 * LateUpdate and UpdateAfterPos keep the shadow, mini HP bar and bone-attached animation in step
 * with the position.
 */
using BattleDefine;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーやキャラクターの基本親
/// PUBLIC：現在のBattleMotionData／m_BattleChainData／mode／Buff／BattleMove、UpdateAfterPos、ModeChange
/// PROTECTED：状態（ダメ、死など）、モデル表示（Animator+Shader）、
/// </summary>
public partial class BattleCharacterBase : MonoBehaviour
{
    #region バトル補助φ(..)
    /// <summary>
    /// バフのチェック。自分以外のパーティキャラクター
    /// </summary>
    private bool IsPartyBuffCheck(BattleDefine.BUFF_ID buffId)
    {
        // Walks every player in the battle controller's list and skips null slots and this
        // character itself, so a buff on this character alone never counts. The first other player
        // carrying buffId returns true; an empty list or no match returns false.
        List<BattlePlayer> players = SQ_BattleCtrl.Instance.AllPlayer;
        for (int i = 0; i < players.Count; i++)
        {
            BattlePlayer target = players[i];
            if (target == null)
            {
                continue;
            }

            // The `as` cast yields null for non-player characters, so for an enemy this test never
            // matches and every non-null player is checked.
            if (target == this as BattlePlayer)
            {
                continue;
            }

            if (target.m_Buff != null && target.m_Buff.IsBuff(buffId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 指定属性がフィールドに出ているか
    /// </summary>
    private bool CheckElementInFieldPlayers(Element targetElement)
    {
        BattlePlayer player  = SQ_BattleCtrl.Instance.Player;
        BattlePlayer friend  = SQ_BattleCtrl.Instance.Friend;
        // Only the main player and friend slots are checked. Element types are compared as ints
        // across the two enums, and a dead character in the slot does not count as being on the
        // field.
        if ((player != null && (int)player.CharacterVo.m_chara_mast_VO.element_type == (int)targetElement && !player.IsDead)
         || (friend != null && (int)friend.CharacterVo.m_chara_mast_VO.element_type == (int)targetElement && !friend.IsDead))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// スイッチで入ってきたキャラ＝先頭キャラがswitch-inしているか
    /// </summary>
    private bool CheckElementForSwitchInPlayer(Element targetElement)
    {
        // With no switched-out player recorded there was no switch, so the result is false.
        // Otherwise it is true only when this character's current unit id differs from the lead
        // player's and the lead player's element equals targetElement.
        if (SQ_BattleCtrl.Instance.SwitchOutPlayer == null)
        {
            return false;
        }
        else if (((this.m_CurrentplayerUnitId != SQ_BattleCtrl.Instance.Player.UnitId)
            && (SQ_BattleCtrl.Instance.Player.CharacterVo.element == targetElement)))
        {
            return true;
        }

        return false;
    }
    #endregion バトル補助φ(..)

    #region 人繰り上げ処理φ(..)

    /// <summary>
    /// 繰り上げ
    /// </summary>
    protected virtual void LateUpdate()
    {
        // Runs the move step in Unity's LateUpdate, which comes after every Update of the frame,
        // so it sees the positions and modes set during Update.
        LateUpdateMove();
    }

    /// <summary>
    /// 繰り上げ関係への影響(AnimParent変更、影と同期、HPの位置）
    /// </summary>
    public virtual void UpdateAfterPos()
    {
        // Called after the position has changed; the mini HP bar is repositioned before the shadow
        // and animation parent are synced.
        if(m_BattleUiMiniHp!=null)
        {
            m_BattleUiMiniHp.UpdatePos();
        }
        if (m_Shadow != null)
        {
            Vector3 pos = transform.position;
            // The shadow stays on the ground plane at y = 0 under the character, keeping only x
            // and z.
            m_Shadow.transform.position = new Vector3(pos.x, 0, pos.z);

            // The shadow shrinks linearly with height. It is ShadowSize at y = 0 and zero at y =
            // ShadowHideHeight. For example, ShadowSize 2, hide height 4 and y 1 give 2 * 3 / 4 =
            // 1.5.
            float dis = ShadowSize * (ShadowHideHeight - pos.y) / ShadowHideHeight;
            if (m_ThrowParent!= null)
            {
                // While a throw parent is set, the shadow's rotation is reset to identity on every
                // call.
                m_Shadow.transform.rotation = Quaternion.identity;
            }
            // 1 - 1 is zero, so the scale is clamped at zero and never goes negative once the
            // character rises above the hide height.
            m_Shadow.transform.localScale = Vector3.one * Mathf.Max(dis, 1 - 1);
        }

        if (m_AnimParent != null)
        {
            if (m_BattleMoveData != null)
            {
                //ボーン追従系
                if ((int)m_BattleMoveData.MoveType == (int)BattleDefine.BattleMoveType.ATTACH_POSITION_BONE
                    || (int)m_BattleMoveData.MoveType == (int)BattleDefine.BattleMoveType.ATTACH_POSITION_BONE_END_Y)
                {
                    // For the two bone-attach move types, the animation parent is placed at
                    // m_BoneMoveAnimCenterPos instead of following the transform. UpdateMotion
                    // records that position when a motion with a different id starts.
                    m_AnimParent.transform.position = m_BoneMoveAnimCenterPos;
                }
            }
        }
    }

    /// <summary>
    /// モードの切り替え
    /// </summary>
    public virtual void ModeChange(BattleDefine.CHARA_MODE mode)
    {
        // 子エフェクトの
        if (m_ChildEffects != null)
        {
            // Child effects are told the requested mode before any of the overrides below change
            // it. The loop runs backward with i - 1 indexing and skips destroyed entries.
            for (int i = m_ChildEffects.Count; i > 0; i--)
            {
                if (m_ChildEffects[i - 1] == null)
                {
                    continue;
                }
                m_ChildEffects[i - 1].OnParentModeChange(mode);
            }
        }

        // A dead character asked to wait, or whose chain data has the given id, is redirected to
        // DEAD_BOUND. In coop, a player already at dead end goes to DEAD_END_LAST instead.
        if (this.IsDead)
        {
            //すでに死んでいて待機に指定された時は、死亡モードへ
            if (mode.IsWait() || (this.m_BattleChainData != null && this.m_BattleChainData.Id == 10044))
            {
                mode = BattleDefine.CHARA_MODE.DEAD_BOUND;
                if (this as BattlePlayer && SQ_BattleCtrl.Instance.IsCoop && this.IsDeadEnd)
                {
                    // The log prints m_Mode, which still holds the previous mode at this point.
                    this.m_BaseDebug.LogError("<color=red>" + m_Mode.ToString() + " <= CHARA_MODE.DEAD_END_LAST</color>");
                    mode = BattleDefine.CHARA_MODE.DEAD_END_LAST;
                }
            }
        }

        //例外
        if (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.STUN))
        {
            // Stun replaces only wait modes; any other requested mode passes through unchanged.
            if (mode.IsWait())
            {
                mode = BattleDefine.CHARA_MODE.STUN;
            }
        }
        //例外2
        //凍結バフが有効ならば、凍結モードへ変更になる
        if (m_Buff != null)
        {
            // FREEZE overrides whatever mode was requested and picks the air variant when
            // airborne. The unlimited freeze buff is checked only when FREEZE is absent, and it
            // leaves a requested DOWN_UPPER_DAMAGE_UNLIMIT_FREEZE as is.
            if (m_Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE))
            {
                if (this.IsAir)
                {
                    mode = BattleDefine.CHARA_MODE.AIR_FREEZE;
                }
                else
                {
                    mode = BattleDefine.CHARA_MODE.FREEZE;
                }
            }
            else if (m_Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE))
            {
                if (mode != BattleDefine.CHARA_MODE.DOWN_UPPER_DAMAGE_UNLIMIT_FREEZE)
                {
                    mode = BattleDefine.CHARA_MODE.UPPER_DAMAGE_UNLIMIT_FREEZE;
                }
            }
        }

        //例外3
        //待機、走り、起き上がり、攻撃1の時は、カメ割り解除のモーションへ変更する
        if (mode.IsWait()
            || mode == BattleDefine.CHARA_MODE.RUN
            || mode == BattleDefine.CHARA_MODE.WAKE_2
            || mode == BattleDefine.CHARA_MODE.ATTACK1
            )
        {
            // A pending kamewari detach count is consumed here, reset to zero, so KAMEWARI_GERO is
            // taken once. Without the vomit buff, both animators' skins go back to normal.
            if (m_Buff != null && m_Buff.KamewariDetachBuffCount > 0)
            {
                m_Buff.KamewariDetachBuffCount = 0;
                mode = BattleDefine.CHARA_MODE.KAMEWARI_GERO;

                //ゲロをはいていない場合はスキンを通常に戻す
                if (m_Buff != null && !m_Buff.IsBuff(BattleDefine.BUFF_ID.KAMEWARI_VOMIT))
                {
                    SetAnimSkin(m_Anim, "normal");
                    SetAnimSkin(m_EffectAnim, "normal");
                }
            }
        }

        //例外4
        //待機、移動、通常攻撃の間、強制モーションチェンジを検索する
        if (IsCommon || IsCommonAttack || mode == BattleDefine.CHARA_MODE.WAKE_2)
        {
            // The force-motion flag is one-shot: it is cleared in the same step that selects
            // FORCE_MOTIONCHANGE_START.
            if (m_Buff != null && m_Buff.IsForceMotionChange)
            {
                m_Buff.IsForceMotionChange = false;
                mode = BattleDefine.CHARA_MODE.FORCE_MOTIONCHANGE_START;
            }
        }

        // Subscribers receive the final mode after every override, while m_Mode still holds the
        // previous mode.
        if (OnMotionChanged != null)
        {
            OnMotionChanged(mode);
        }

        // Leaving a thrown mode for a non-thrown one releases the throw, except for shadow
        // avatars. this.Mode is still the old mode here because m_Mode is assigned just after.
        if (BattleDefine.CHARA_MODE_Extension.IsThrown(this.Mode) && !BattleDefine.CHARA_MODE_Extension.IsThrown(mode))
        {
            if (this.CharacterType != BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER)
            {
                ReleaseThrown();
            }
        }
        BattleDefine.CHARA_MODE lastMode = m_Mode;
        m_Mode = mode;
        m_DebugMode = (int)mode;
        // Mode time restarts at zero, so the UpdateMotion(0) call at the end looks up the timeline
        // entries at time zero.
        m_ModeTime = 0;
        if (SQ_BattleCtrl.Instance.IsCoop)
        {
            // In coop, a bullet unit broadcasts its mode change with its root parent's unit id and
            // its own, both cast to short, and only while the root parent is attack-enabled.
            if (BattleDefine.UnitId_Extension.IsBulletUnitId(this.UnitId))
            {
                if(RootParent.IsAttackEnable)
                {
                    SA.m_PhotonNetworkCtrl.SendChangeModeBullet((short)RootParent.UnitId, (short)this.UnitId, mode);
                }
            } 
        }

        //影のサイズをbuffによって変更
        if (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SIZE))
        {
            // The shadow size is recomputed on every mode change. It comes from the SHADOW_SIZE
            // buff entry returned by GetBuffDataTimeMin, or goes back to the default when that
            // buff is absent.
            BattleBuffData buff = m_Buff.GetBuffDataTimeMin(BattleDefine.BUFF_ID.SHADOW_SIZE);
            ShadowSize = buff.Param;
        }
        else
        {
            ShadowSize = this.DefaultShadowSize;
        }

        //ダメージ時のピヨリを解除
        if (m_Buff != null && IsDamage)
        {
            // While IsDamage is true, any PIYORI buff is detached on the mode change.
            m_Buff.DetachBuff(BattleDefine.BUFF_ID.PIYORI);
        }

        //攻撃時に解除されるバフ
        if (BattleDefine.CHARA_MODE_Extension.IsAttack(mode))
        {
            // Entering any attack mode removes ATTACK_DELETE_BUFF if it is present.
            if(m_Buff != null)
            {
                if (m_Buff.IsBuff(BattleDefine.BUFF_ID.ATTACK_DELETE_BUFF))
                {
                    m_Buff.DetachBuff(BattleDefine.BUFF_ID.ATTACK_DELETE_BUFF);
                }
            }
        }

        // The current move, attack, time-scale and effect data are ended, and the cached entries
        // are cleared. UpdateMotion(0) then sees every entry as new and starts each of them.
        // PlaySe(null) stops any remembered loop SE.
        EndMoveData(this.BattleMoveData, false);
        if (this.IsAttackEnable && m_AttackCollider != null)
        {
            m_AttackCollider.EndAttackData(m_BattleAttackData);
        }
        if (m_TimeScaleCtrl!=null)
        {
            m_TimeScaleCtrl.OnEndMotionData(m_BattleMotionData);
        }
        this.m_BattleMotionData = null;
        this.m_BattleChainData = null;
        this.m_BattleAttackData = null;
        EndEffectData(this.m_BattleEffectData, false);
        this.m_BattleSeData = null;
        PlaySe(null);

        //待機の時の初期化
        if (mode.IsWait())
        {
            // Entering a wait mode forgets the last target and the countered flag. The random
            // table is reshuffled only outside coop.
            m_LastTarget = null;
            IsCountered = false;

            if (!SQ_BattleCtrl.Instance.IsCoop)
            {
                m_RandomTable.Shuffle();
            }
        }
        else if (mode == BattleDefine.CHARA_MODE.DEAD_END
              || mode == BattleDefine.CHARA_MODE.DEAD_END_LAST)
        {
            // The value OnDeadEnd returns is ignored here, and the mini HP bar is closed
            // afterwards for both end modes.
            OnDeadEnd();

            if (this.m_BattleUiMiniHp != null)
            {
                this.m_BattleUiMiniHp.Close();
            }
        }
        else if (mode == BattleDefine.CHARA_MODE.SWITCH_IN_END
              || mode == BattleDefine.CHARA_MODE.SWITCH_IN2_END
              || mode == BattleDefine.CHARA_MODE.SWITCH_IN_TUTO_END
              )
        {
            if (this.m_NavMesh != null)
            {
                // At switch-in end, the NavMesh agent is warped to the current transform position
                // before the switch-in handlers run.
                this.m_NavMesh.Warp(transform.position);
            }

            if (OnSwitchInEndEvent != null)
            {
                OnSwitchInEndEvent(this);
            }
        }
        else if (mode == BattleDefine.CHARA_MODE.SWITCH_OUT_END)
        {
            if (OnSwitchOutEndEvent != null)
            {
                OnSwitchOutEndEvent(this);
            }
            if (this.m_BattleUiMiniHp != null)
            {
                this.m_BattleUiMiniHp.Close();
            }
            // Switch-out end clears IsLeft, deactivates the object and returns early, so
            // UpdateMotion(0) is not run for this mode.
            this.IsLeft = false;

            gameObject.SetActive(false);

            //親が非表示にならない時の処理
            for (int i = 0; i < m_ChildEffects.Count; i++)
            {
                m_ChildEffects[i].OnSwitchOut();
            }

            return;
        }
        else if(mode == BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP)
        {
            // Entering SKILL_RECOVERY_SPEED_UP resets the FLOWER_CHARGE buff effect.
            this.m_Buff.EffectReset(BattleDefine.BUFF_ID.FLOWER_CHARGE);
        }
        // A zero delta starts the new mode's timeline immediately, and colour data is reapplied
        // because time == 0.
        this.UpdateMotion(0);
    }

    /// <summary>
    /// 死亡処理
    /// </summary>
    protected virtual void OnDead()
    {
        // DEAD_DELETE_BUFF is detached before OnDeadEvent is raised, so handlers already see the
        // buff removed.
        Buff.DetachBuff(BattleDefine.BUFF_ID.DEAD_DELETE_BUFF);

        if (OnDeadEvent != null)
        {
            OnDeadEvent(this);
        }
    }

    /// <summary>
    /// 死亡処理完了
    /// </summary>
    public virtual bool OnDeadEnd()
    {
        // A thrown child is released first, before buffs and effects are torn down.
        if (m_ThrowChild != null)
        {
            this.ReleaseThrowChild();
        }

        // Enemies raise OnDeadEvent again at dead end, in addition to the call made in OnDead.
        if (this as BattleEnemy)
        {
            if (OnDeadEvent != null)
            {
                OnDeadEvent(this);
            }
        }

        //無期限バフのループエフェクトは解除しない
        List<BattleEffectBase> bufflist = new List<BattleEffectBase>();
        if (m_Buff != null)
        {
            // Loop effects of buffs with a negative default effect time are kept alive. For
            // non-players the loop breaks on its first pass, so the list stays empty and every
            // child effect is destroyed.
            for (int i = 0; i < m_Buff.BuffList.Count; i++)
            {
                if (!(this as BattlePlayer))
                {
                    break;
                }

                BattleBuffData buffData = m_Buff.BuffList[i];
                if (buffData.BuffVo != null && buffData.DefaultEffectTime < 0)
                {
                    bufflist.Add(buffData.LoopEffect);
                }
            }

            // The kamewari state is read before DetachBuffOnDeadEnd, which may remove the vomit
            // buff that this check depends on.
            bool isKamewariVomit = (Buff.KamewariDetachBuffCount > 0 || m_Buff.IsBuff(BattleDefine.BUFF_ID.KAMEWARI_VOMIT));
            if(this as BattlePlayer)
            {
                m_Buff.DetachBuffOnDeadEnd();
            }
            Buff.IsForceMotionChange = false;

            if (isKamewariVomit)
            {
                Buff.KamewariDetachBuffCount = 0;
                SetAnimSkin(m_Anim, "normal");
                SetAnimSkin(m_EffectAnim, "normal");
            }
        }

        // Non-player, non-bullet characters destroy both animator objects and drop their
        // references to animation event, shift, rotation and shader objects. Players and bullets
        // keep their models.
        if (!(this as BattlePlayer) && !(this as BattleBullet))
        {
            if (m_Anim != null)
            {
                GameObject.Destroy(m_Anim.gameObject);
                m_Anim = null;
            }

            if (m_EffectAnim != null)
            {
                GameObject.Destroy(m_EffectAnim.gameObject);
                m_EffectAnim = null;
            }
            m_AnimEventObject = null;
            m_EffectAnimEventObject = null;
            m_AnimParentRot = null;
            m_AnimShift = null;
            m_AnimShiftInv = null;
            m_AnimShader = null;
        }

        if (m_ChildEffects != null)
        {
            // Child effects not kept for buffs are destroyed. If every child was destroyed, the
            // list is cleared; otherwise only entries that already compare null are removed, and
            // the kept buff effects remain.
            bool isClearDone = true;
            for (int i = 0; i < m_ChildEffects.Count; i++)
            {
                BattleEffectBase child = m_ChildEffects[i];
                if (bufflist.Contains(child))
                {
                    isClearDone = false;
                    continue;
                }

                child.DestroySelf();
            }
            if (isClearDone)
            {
                m_ChildEffects.Clear();
            }
            else
            {
                m_ChildEffects.RemoveAll(
                (BattleEffectBase effect) =>
                {
                    return (effect == null);
                });
            }
        }

        //消しますからコールバックは必要無し
        if (m_Effects != null)
        {
            for (int j = 0; j < m_Effects.Count; j++)
            {
                BattleEffectBase effect = m_Effects[j];
                // Delegate equality compares target and method, so this matches effects whose
                // completion callback is this character's own OnEffectDelete.
                if (effect != null && effect.OnComplete == new Action<BattleEffectBase>(OnEffectDelete))
                {
                    effect.ResetComplete();
                }
            }
        }
        if (m_AttachParentBoneAnime != null)
        {
            // Unsubscribes from the parent bone animation's reset event before dropping the
            // reference.
            m_AttachParentBoneAnime.OnReset -= OnParentBoneAnimationReset;
            m_AttachParentBoneAnime = null;
        }

        // Returns true when a dead-end handler exists. Without one, a non-player's GameObject is
        // destroyed. Non-players are deactivated in either case, while players stay active.
        bool isFadeOut = (OnDeadEndEvent != null);
        if (OnDeadEndEvent != null)
        {
            OnDeadEndEvent(this);
        }
        else if((this as BattlePlayer) == null)
        {
            GameObject.Destroy(this.gameObject);
        }

        if ((this as BattlePlayer) == null)
        {
            gameObject.SetActive(false);
        }

        return isFadeOut;
    }
    #endregion

    #region モーションφ(..)
    /// <summary>
    /// データの取得
    /// </summary>
    protected virtual void GetMotionAndAnyData(
        int                          id,
        float                        time,
    ref BattleMotionData             motionData,
    ref BattleChainData              chainData,
    ref BattleMoveData               moveData,

        BattleAttackData             attackData,
    ref List<BattleAttackData>       attackDatas,
        BattleEffectData             effectData,
    ref List<BattleEffectData>       effectDatas,
    ref BattleColorData              colorData,
    ref BattleRotData                rotData,
    ref BattleSeData                 seData,
    ref BattleSkill                  skill
   )
    {
        //基本
        motionData = this.m_BattleMotion.Get(id, time);
        // Every other table is keyed by ids on the motion found for this mode and time. Colour and
        // rotation both use EffectId. Chain and rotation lookups receive the previous value, and
        // skill is always set to null.
        if (motionData != null)
        {
            chainData = this.m_BattleChain.Get(motionData.ChainId, time, chainData);
            // The move lookup receives the damage timers, the move start time and this character
            // along with the time.
            moveData = this.m_BattleMove.Get(
                motionData.MoveId,
                time,
                this.m_DamageTime,
                this.m_DamageTimeRevGround,
                this.m_DamageTimeRevAir,
                this.m_DamageTimeRevUpper,
                this.m_MoveStartTime,
                this);

            // The previous attack and effect entries are passed to the list lookups along with the
            // time.
            attackDatas = this.m_BattleAttack.GetDatas(motionData.AttackId, time, attackData);
            effectDatas = this.m_BattleEffect.GetDatas(motionData.EffectId, time, effectData, true);
            colorData = this.m_BattleColor.Get(motionData.EffectId, time);
            rotData = this.m_BattleRot.Get(motionData.EffectId, time, rotData);
            seData = this.m_BattleSe.Get(motionData.SeId, time);
            skill = null;
        }
        else
        {
            // When no motion matches this mode and time, the outputs are nulled so that callers
            // see every entry end.
            chainData = null;
            moveData = null;
            attackData = null;
            effectDatas = null;
            colorData = null;
            rotData = null;
            seData = null;
            skill = null;
        }
    }
    
    /// <summary>
    /// 有効直接のAttackDataを取得
    /// </summary>
    public virtual BattleAttackData GetAttackData(int id)
    {
        // Looks up the motion for id at time 0 and returns the enable attack data for its
        // AttackId, or null when there is no such motion.
        BattleMotionData temp = this.m_BattleMotion.Get(id,0);
        if (temp != null)
        {
            BattleAttackData atkTemp = this.m_BattleAttack.GetEnableAttackData(temp.AttackId);
            return atkTemp;
        }
        return null;
    }
    
    /// <summary>
    /// 移動データの取得
    /// </summary>
    public virtual BattleMoveData GetMoveData(int id)
    {
        BattleMotionData temp = this.m_BattleMotion.Get(id, 0);
        if (temp != null)
        {
            // A static lookup at time 0 with every damage and move timer set to zero.
            BattleMoveData moveTemp = this.m_BattleMove.Get(temp.MoveId, 0,0,0,0,0,0,this);    //非動的なので全部0
            return moveTemp;
        }
        return null;
    }
    protected virtual BattleMoveData GetNextMove(BattleMoveData data)
    {
        return this.m_BattleMove.GetNext(data); ;
    }
    
    /// <summary>
    /// AttackDataIndexからBattleAttackDataを取得
    /// エフェクトの同期に使われます
    /// </summary>
    public BattleAttackData GetAttackDataByIndex(int attackDataIndex)
    {
        // The index goes straight into the full list, so an out-of-range index throws
        // ArgumentOutOfRangeException.
        return this.m_BattleAttack.GetAll()[attackDataIndex];
    }
    public BattleEffectData GetEffectkDataByIndex(int index)
    {
        return this.m_BattleEffect.GetAll()[index];
    }

    /// <summary>
    /// モーション、アタック、エフェクト、アニメーション、エフェクトの継続判断、等の直接更新
    /// </summary>
    public void UpdateMotion(float time)
    {
        // time is a delta: the mode clock and the damage timers advance before any lookup, even
        // when the early return below is taken.
        m_ModeTime += time;

        UpdateDamageTime(time);

        // With no master data or an empty motion table, only the timers advance.
        if (m_BattleMaster == null
            || m_BattleMaster.m_BattleMotion.GetAll().Count <= 0)
        {
            return;
        }

        //前回のデータを保存
        BattleMotionData lastMotionData = this.m_BattleMotionData;
        // The previous entries are captured so that the reference comparisons below decide what
        // ends and what starts. The previous move comes from the BattleMoveData property.
        BattleChainData lastChainData = this.m_BattleChainData;
        BattleMoveData lastMoveData = this.BattleMoveData;
        BattleAttackData lastAttackData = this.m_BattleAttackData;
        BattleEffectData lastEffectData = this.m_BattleEffectData;
        BattleColorData lastColorData = this.m_BattleColorData;
        BattleRotData lastRotData = this.m_BattleRotData;
        BattleSeData lastSeData = this.m_BattleSeData;

        //一時データ(※必要な場合はコピーします)
        List<BattleEffectData> multipleEffectData = null;
        List<BattleAttackData> multipleAttackData = null;
        // The new move and rotation are held in locals and applied through StartMoveData and
        // StartRotData instead of being written straight to the fields.
        BattleMoveData newMoveData = null;
        BattleRotData newRotData = null;

        //取得
        this.GetMotionAndAnyData(
          (int)m_Mode,
          m_ModeTime,
        ref m_BattleMotionData,
        ref m_BattleChainData,
        ref newMoveData,
            m_BattleAttackData,
        ref multipleAttackData,
            m_BattleEffectData,
        ref multipleEffectData,
        ref m_BattleColorData,
        ref newRotData,
        ref m_BattleSeData,
        ref m_BattleSkill
       );

        BattleAttackData defaultAttack = null;
        // Damage substitution needs a positive mode time, so it never happens in the zero-delta
        // call made by ModeChange. In coop it is also off while the root attacker is not
        // attack-enabled.
        bool isPositiveTime = (m_ModeTime > 0);
        if (SQ_BattleCtrl.Instance.IsCoop && m_DamageRootAttacker != null && !m_DamageRootAttacker.IsAttackEnable)
        {
            isPositiveTime = false;//マルチで攻撃者が非表示なら、ダメージはない
        }

        //何らかの原因でデフォルトのアタックを強制的にを上書き差し替え
        if (m_DamageData != null && m_DamageData.DamageMode == m_Mode && isPositiveTime)
        {
            //移動方向の壁に衝突した場合
            if (m_DamageData.WallDamage2 != null && m_ModeTime > GameDeltaTime
             && (m_BattleMoveData == null
              || (m_DamageData.DamageMoveX * m_BattleMoveData.X * this.MoveSign > 0 && (this.IsOldRightWall || this.IsOldCaughtWall))
              || (m_DamageData.DamageMoveX * m_BattleMoveData.X * this.MoveSign < 0 && (this.IsOldLeftWall || this.IsOldCaughtWall))
              || (m_DamageData.DamageMoveZ * m_BattleMoveData.Z > 0 && (this.IsOldBottomWall || this.IsOldCaughtWall))
              || (m_DamageData.DamageMoveZ * m_BattleMoveData.Z < 0 && (this.IsOldTopWall || this.IsOldCaughtWall))))
            {
                // Taken after the first frame when there is no move data, or when the damage push
                // and the move share a direction toward a wall hit last frame. For example,
                // DamageMoveX 1, move X 2 and MoveSign 1 give a positive product, which tests the
                // right wall or the caught flag.
                defaultAttack = m_DamageData.WallDamage2;
            }
            //壁判定
            else if (m_DamageData.WallDamageOld != null && this.OldIsWall)
            {
                // The else-if chain sets the priority: moving into a wall, last-frame wall, wall
                // with the field shown, off-screen, ground after the first frame, then body
                // bullet. The first non-null match wins.
                defaultAttack = m_DamageData.WallDamageOld;
            }
            else if(m_DamageData.m_WallDamageFieldOn != null && this.OldIsWall && SQ_BattleCtrl.Instance.Map.FieldDisp)
            {
                defaultAttack = m_DamageData.m_WallDamageFieldOn;
            }
            else if (m_DamageData.m_CameraSideDamage != null && !SQ_BattleCtrl.Instance.BattleCamera.IsInScreen(this))
            {
                defaultAttack = m_DamageData.m_CameraSideDamage;
            }
            else if (m_DamageData.m_GroundDamage != null && this.OldIsGround && m_ModeTime>GameDeltaTime)
            {
                defaultAttack = m_DamageData.m_GroundDamage;
            }
            else if(m_DamageData.m_BodyBullet != null)
            {
                defaultAttack = m_DamageData.m_BodyBullet;
            }
        }

        if (this.m_BattleMotionData == null
         && this as BattleGimmick == null
         && this.m_Mode != BattleDefine.CHARA_MODE.DEAD_END
         && this.m_Mode != BattleDefine.CHARA_MODE.DEAD_END_LAST
         && this.m_Mode != BattleDefine.CHARA_MODE.SWITCH_OUT_END)
        {            
            // A missing motion is logged except for gimmicks and the dead-end and switch-out-end
            // modes.
            this.m_BaseDebug.LogError("Motion is null:"+this.name + ":" + this.m_Mode + "(" + (int)this.m_Mode + ")");
        }

        bool isNowAirPos = false;
        Vector3 effAttackCenter = this.transform.position;
        //移動データの終了
        if (lastMoveData != newMoveData)
        {
            // The old move is ended first; its result tells StartMoveData whether the character is
            // airborne.
            isNowAirPos = this.EndMoveData(lastMoveData, true);
        }
        // アタックの再生処理
        if (this.IsAttackEnable && lastAttackData != null)
        {
            if (defaultAttack != null && defaultAttack != lastAttackData)
            {
                // The old attack is ended with its replacement passed in: the default attack, or
                // else the first timeline entry.
                this.m_AttackCollider.EndAttackData(lastAttackData, defaultAttack);
            }
            else
            {
                BattleAttackData attackData = null;
                if (multipleAttackData != null && multipleAttackData.Count > 0)
                {
                    attackData = multipleAttackData[0];
                }

                if (attackData != lastAttackData)
                {
                    this.m_AttackCollider.EndAttackData(lastAttackData, attackData);
                }
            }
        }

        //モーションの開始と
        if (lastMotionData != m_BattleMotionData)
        {
            //モーションのゲーム内中心点を位置を記録
            m_MotionCenterPos = this.transform.position;
            // m_MotionCenterPos is updated on any change of motion entry. The bone centre is
            // updated only when the motion id changes, so entries sharing an id keep the same bone
            // anchor.
            if (lastMotionData == null || m_BattleMotionData == null || lastMotionData.Id != m_BattleMotionData.Id)
            {
                m_BoneMoveAnimCenterPos = this.transform.position;
            }
            if (m_TimeScaleCtrl!=null)
            {
                m_TimeScaleCtrl.OnChangeMotion(lastMotionData,m_BattleMotionData);
            }
        }
        //モーションのチェイン
        if (lastChainData != m_BattleChainData)
        {
            // A new chain entry draws a fresh random value in 0..1 and re-enables chaining. Its
            // start time continues from the previous entry's end when the chain id is unchanged.
            m_ChainDataRandom = UnityEngine.Random.Range(0.0f, 1.0f);
            m_ChainEnable = true;
            //次のチェインの計算
            m_ChainStartTime = 0.0f;
            if (lastChainData != null)
            {
                if (this.m_BattleChainData != null && lastChainData.Id == this.m_BattleChainData.Id)
                {
                    m_ChainStartTime = lastChainData.EndTime;
                }
            }
           
            //ジャスト
            if (this.CharacterType == CHARACTER_TYPE.MINE && this.m_BattleChainData != null)
            {
                // For the MINE character, the new chain's arrow result is compared with the
                // previous chain's. The combo ring is shown when any arrow or just flag is set,
                // closed otherwise, and left alone when the two results are equal.
                BattleChainData.ArrowResult oldResult = m_BattleChainData.GetJustArrow(CheckCondition);

                //矢印の設定
                bool isEqual = false;
                if (lastChainData != null)
                {
                    BattleChainData.ArrowResult lastResult = lastChainData.GetJustArrow(CheckCondition);
                    isEqual = oldResult.IsEqueal(lastResult);
                }

                //矢印の条件
                if (!isEqual)
                {
                    if (oldResult.IsJust || oldResult.Is2Arrow || oldResult.Is4Arrow || oldResult.Is6Arrow || oldResult.Is8Arrow)
                    {
                        m_EffectComboRing = BattleUI.Instance.ComboRing;
                        // The close callback clears m_EffectComboRing, so a later close is skipped
                        // once the ring has ended.
                        m_EffectComboRing.Show(this, oldResult.Is2Arrow, oldResult.Is4Arrow, oldResult.Is6Arrow, oldResult.Is8Arrow, oldResult.IsJust, () => m_EffectComboRing=null);
                    }
                    else if (m_EffectComboRing != null && !m_EffectComboRing.IsEnd)
                    {
                        m_EffectComboRing.Close();
                    }
                }

            }
        }


        //移動データの開始
        if (lastMoveData != newMoveData)
        {
            if (newMoveData != null)
            {
                this.StartMoveData(newMoveData, isNowAirPos);
            }
        }
        //今当てているamationとeffectの再生
        if (this.m_BattleMotionData != lastMotionData && this.m_BattleMotionData != null)
        {
            // Both animator layers are switched to the new motion's animations, and IsEndAnime
            // comes from layer 0 only.
            IsEndAnime = SetAnim(0, m_BattleMotionData.AnimeId, this.m_AnimColor[0]);
            SetAnim(1, m_BattleMotionData.AnimeId2, this.m_AnimColor[1]);
            if (m_EffectAnim != null && m_EffectAnim.gameObject.activeSelf)
            {
                // The effect animator is offset along z by the master offset for AnimeId2, and the
                // shift component is told the new offset.
                float effAxis2Offset = motion_anim_mast_Proxy.Get_anim_offset(this.Id, m_BattleMotionData.AnimeId2, m_BattleMotionData.Anime2Offset);
                m_EffectAnim.transform.localPosition = new Vector3(0, 0, effAxis2Offset);
                if (m_AnimShift != null) { m_AnimShift.SetOffset(1, m_EffectAnim.transform.localPosition); };
            }

            //更新速度を上書きする
            if (this.ConstAnimeSpeedTime > 0.0f)
            {
                // The end countdown comes from ConstAnimeSpeedTime when positive. A non-looping
                // motion uses the clip end count divided by speed, with a minimum of 0.03, and a
                // speed of 0 or below counts as 1. For example, 1.2 / 2 = 0.6. Looping motions use
                // -1.
                this.m_IsEndAnimCount = ConstAnimeSpeedTime;
                this.IsEndAnime = false;
            }
            else if (m_BattleMotionData.Loop!=BattleDefine.LOOP_TYPE.LOOP)
            {
                float speed = m_BattleMotionData.AnimeSpeed;
                if(speed <= 0){ speed = 1;}
                this.m_IsEndAnimCount = Mathf.Max(GetAnimEndCount(m_Anim)/speed,0.03f);
            }
            else
            {
                this.m_IsEndAnimCount = -1.0f;
            }

            //バフの一定のエフェクトを強制的に再生
            if(m_IsShowBuffInNextMotion && !m_BattleMotionData.AnimeId.IsNullOrNullStringOrEmpty())
            {
                // The buff effect is shown once, on the first new motion that has a non-empty
                // animation id.
                this.ShowBuffEffect(true);
                m_IsShowBuffInNextMotion = false;
            }
        }
        else if (lastMotionData != null || m_ModeTime == 0)
        {
            //モーションが無い場合はアニメーションを外す
            if (this.m_BattleMotionData == null)
            {
                // Runs when a motion has just ended or at mode start; with no motion, both layers
                // are cleared and the end countdown is disabled.
                IsEndAnime = SetAnim(0, null, this.m_AnimColor[0]);
                SetAnim(1, null, this.m_AnimColor[1]);
                this.m_IsEndAnimCount = -1.0f;
            }
        }
        
        //エフェクトのアップデート予約
        UpdateEffectData(lastEffectData, multipleEffectData);

        //色の変更
        if (lastColorData != this.m_BattleColorData || time == 0)
        {
            // Colour is reapplied when the entry changes or on a zero-delta call. A negative
            // TargetAnim applies to each animator present, 1 to the first and 2 to the second. A
            // zero alpha on the first animator also hides the shadow.
            if (this.m_BattleColorData != null)
            {
                if ((this.m_AnimColor[0] != null && this.m_BattleColorData.TargetAnim < 0)
                    || this.m_BattleColorData.TargetAnim == 1)
                {
                    m_AnimColor[0].ColorToUpdate(
                        this.m_BattleColorData.Color,
                        this.m_BattleColorData.FadeTime);

                    //影も変更
                    if (m_Shadow != null)
                    {
                        m_Shadow.gameObject.SetActive(this.m_BattleColorData.Color.a != 0.0f);
                    }
                }
                if ((this.m_AnimColor[1] != null && this.m_BattleColorData.TargetAnim < 0)
                    || this.m_BattleColorData.TargetAnim == 2)
                {
                    m_AnimColor[1].ColorToUpdate(
                        this.m_BattleColorData.Color,
                        this.m_BattleColorData.FadeTime);
                }
            }
            //色データが無い場合は白に戻す
            else
            {
                // Without colour data, each animator not already white fades back to white
                // instantly and re-shows the shadow.
                for (int i = 0; i < m_AnimColor.Length; i++)
                {
                    var colors = m_AnimColor[i];
                    if( colors != null && colors.Current != Color.white )
                    {
                        colors.ColorToUpdate(Color.white,0.0f);

                        //影も変更
                        if (m_Shadow != null)
                        {
                            m_Shadow.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        //回転の変更
        this.StartRotData(lastRotData, newRotData);

        //SEの再生
        if (lastSeData != m_BattleSeData)
        {
            // Sound plays only when the entry changes, so a held entry does not restart its sound
            // every frame.
            PlaySe(m_BattleSeData);
        }

        // アタックの開始処理
        if (this.m_AttackCollider != null)
        {
            int lastMotionId = (lastMotionData != null) ? lastMotionData.Id : 0;
            int motionId = (m_BattleMotionData != null) ? m_BattleMotionData.Id : 0;
            //マルチアタックのデータ列
            int loopMax = (multipleAttackData != null) ? multipleAttackData.Count : 0;
            // The loop runs at least once, so a null attack can still reset the collider. It
            // covers every timeline entry and then one extra pass for defaultAttack, which is
            // cleared when used. For example, two entries plus a default give i = 0, 1, 2, and
            // then the loop stops.
            for (int i = 0; (i < loopMax) || (defaultAttack != null) || i == 0; i++)
            {
                BattleCharacterBase battleBody = this;
                BattleSkill attackSkillData = m_BattleSkill;
                if (i < loopMax)
                {
                    m_BattleAttackData = multipleAttackData[i];
                }
                else if (defaultAttack != null)
                {
                    m_BattleAttackData = defaultAttack;
                    defaultAttack = null;

                    // A substituted attack belongs to the damager. The body is the direct
                    // attacker, or else the root attacker, and the skill is the damager's.
                    battleBody = m_DamageAttacker;
                    if (m_DamageAttacker == null)
                    {
                        battleBody = this.m_DamageRootAttacker;
                    }
                    attackSkillData = this.m_DamageAttackerSkill;
                }
                else
                {
                    m_BattleAttackData = null;
                }

                //表示されない場合はダメージはない(ターゲット回避は自分）
                if(this.IsAttackEnable==false)
                {
                    // While not attack-enabled, a MY_PET-targeted collider with no timeline
                    // entries is reset with a null attack. Any other attack that does not target
                    // MY_PET is skipped.
                    if (this.m_AttackCollider.AttackData != null &&
                        this.m_AttackCollider.AttackData.GetTargetRegion(this) == BattleDefine.REGION.MY_PET &&
                        loopMax==0)
                    {
                        this.m_AttackCollider.Reset(this, battleBody, null, attackSkillData, this.AttackTargetLayer, RootParent.OnAttackHit);
                        continue;
                    }

                    if (this.m_BattleAttackData != null &&
                        this.m_BattleAttackData.GetTargetRegion(this) != BattleDefine.REGION.MY_PET)
                    {
                        continue;
                    }
                }

                // The collider is reset only when the attack entry or the motion id changed, so an
                // unchanged attack keeps its hit state.
                if (lastAttackData != m_BattleAttackData || lastMotionId != motionId)
                {
                    //一度計算した中心を再利用する
                    if(m_BattleAttackData!=null &&
                        m_BattleAttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.LINE_TO_MOVE_3D)
                    {
                        // LINE_TO_MOVE_3D attacks use the motion's start position, a null attack
                        // uses the current position, and every other attack uses the bone centre.
                        m_LastAttackCenterPos = m_MotionCenterPos;
                    }
                    else if (m_BattleAttackData == null)
                    {
                        m_LastAttackCenterPos = effAttackCenter;
                    }
                    else
                    {
                        m_LastAttackCenterPos = m_BoneMoveAnimCenterPos;
                    }

                    BattleAttackData defenceAttack = m_BattleAttackData;
                    Action<BattleCharacterBase, BattleDamageUtili.DamageResult, bool> attackHit = RootParent.OnAttackHit;
                    if (m_BattleAttackData != null)
                    {
                        if (m_BattleAttackData.IsBodyBullet
                         || m_BattleAttackData.IsBoundAttackData)
                        {
                            if (battleBody != null)
                            {
                                // Body-bullet and bound attacks report hits to the battle body's
                                // root parent instead of this character's root parent.
                                attackHit = new Action<BattleCharacterBase, BattleDamageUtili.DamageResult, bool>(battleBody.RootParent.OnAttackHit);
                            }
                        }
                    }

                    this.m_AttackCollider.Reset(this, battleBody, defenceAttack, attackSkillData, this.AttackTargetLayer, attackHit);
                }
            }

            //情報は保存
            if (m_BattleAttackData != null && m_BattleAttackData == lastAttackData)
            {
                // When the attack entry is unchanged, the stored centre follows the current
                // position.
                m_LastAttackCenterPos = effAttackCenter;
            }
        }
    }

    /// <summary>
    /// ダメージ時間の処理
    /// </summary>
    protected virtual void UpdateDamageTime(float time)
    {
        // m_DamageCount drops by the delta on every call. m_DamageTotalTime grows only while
        // damaged and not stunned, dizzy or dancing, and is reset to zero otherwise.
        m_DamageCount -= time;

        if (this.IsDamage)
        {
            //スタン・ピヨリ中は加算しない
            if (this.Buff != null && (this.Buff.IsBuff(BattleDefine.BUFF_ID.STUN) || this.Buff.IsBuff(BattleDefine.BUFF_ID.PIYORI)))
            {
                m_DamageTotalTime = 0.0f;
            }
            //ダンス時は加算しない
            else if (this.Mode == BattleDefine.CHARA_MODE.SUIJINGIRI_DANCE)
            {
                m_DamageTotalTime = 0.0f;
            }
            else
            {
                m_DamageTotalTime += time;                
            }
        }
        else
        {
            m_DamageTotalTime = 0.0f;
        }
    }

    /// <summary>
    /// SEの再生
    /// </summary>
    protected void PlaySe(BattleSeData seData)
    {
        if (seData != null && !string.IsNullOrEmpty(seData.SeId))
        {
            // BATTLE_BGM entries play in 2D through the sound manager, ANIME_TRIGGER entries are
            // not played here, and every other type goes through PlayAudio with its loop flag.
            if (seData.Type == BattleDefine.SE_TYPE.BATTLE_BGM)
            {
                SQ_BattleCtrl.Instance.SoundManager.PlaySe2D(seData.SeId,seData.Volume, seData.BattleSpeedPitch);
            }
            else if(seData.Type != BattleDefine.SE_TYPE.ANIME_TRIGGER)
            {
                this.PlayAudio(Adx2Const.CATEGORY.SE, seData.SeId, seData.Volume, seData.BattleSpeedPitch,seData.Loop);
            }
        }

        // ボイスの再生
        if (seData != null && !string.IsNullOrEmpty(seData.VoiceKey))
        {
            // NPCs get no voice. For others, the previous voice is stopped only when the key
            // resolves to a non-null value.
            if(this.CharacterType != CHARACTER_TYPE.NPC)
            {
                string playVoiceKey = GetVoiceKey(seData.VoiceKey);
                if (playVoiceKey != null)
                {
                    // 前回のモーション再生してたら止める
                    StopVoice();
                }

                //モーション模倣の上書き
                if (seData.Type == BattleDefine.SE_TYPE.COPIED_LEADER_SKILL_CHARA_VOICE)
                {
                    if(playVoiceKey != null && this.BattleCopyOtherCharaAnim!=null
                        && this.BattleCopyOtherCharaAnim.CopyCharaID != Id && !string.IsNullOrEmpty(Id))
                    {
                        // For copied leader-skill voices, each occurrence of this character's Id
                        // in the key is replaced by the copied character's id. For example, a key
                        // containing 100 with copy id 200 becomes one containing 200.
                        playVoiceKey = playVoiceKey.Replace(Id, this.BattleCopyOtherCharaAnim.CopyCharaID);
                    }
                }
                // 次のボイス再生
                if (playVoiceKey != null)
                {
                    this.PlayAudio(Adx2Const.CATEGORY.VOICE, playVoiceKey, 1, 1, false);
                }
            }
        }

        // SEデータが無い場合はループSEを止める
        if (seData == null && !string.IsNullOrEmpty(m_LastPlayLoopSe))
        {
            // A null entry with a remembered loop SE stops that sound and forgets it; ModeChange's
            // PlaySe(null) call depends on this.
            SA.m_SoundManagerCtrl.StopSound(Adx2Const.CATEGORY.SE, m_LastPlayLoopSe);
            m_LastPlayLoopSe = string.Empty;
        }
    }
    #endregion
}
