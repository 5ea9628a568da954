/*
 * Runs the per-frame update of a battle character. Audio pause, status colour and the chain timer
 * are handled first. Then one of three branches runs: a frozen branch, a hit-stop shake-or-restore
 * branch, or the normal branch. The normal branch advances motion, animation, rotation, colours
 * and buffs, then scans the current chain data for the next motion. Each entry is gated by
 * CheckCondition and a switch on its condition kind, and many kinds consume buffered input times
 * in m_Input by writing 999. A matching entry goes through OnConditionChange and ModeChange, and
 * movement and the attack collider update last.
 */
using BattleDefine;
using System;
using System.Linq;
using UnityEngine;

public partial class BattleCharacterBase : MonoBehaviour
{
    /// <summary>
    /// Unity calls this once per frame. Until IsInit is set nothing here runs: audio is not paused,
    /// timers do not advance, and no chain entry can fire for a character still being set up.
    /// </summary>
    public virtual void Update()
    {
        if (!IsInit)
        {
            return;
        }

        // Zero or negative game delta, or a root-parent cut-in, counts as a frozen frame for this
        // update.
        bool isHitStopTime = false;
        if (GameDeltaTime <= 0f || RootParent.IsCutIn)
        {
            isHitStopTime = true;
        }

        // The delta is tested again instead of reusing isHitStopTime. A cut-in with a positive
        // delta sets that flag but must leave audio running, so only the delta decides whether
        // audio may be paused at all.
        if (GameDeltaTime <= 0f)
        {
            // Audio is paused only when the game is frozen without a cut-in, so cut-in sound keeps
            // playing.
            if(RootParent.IsCutIn == false) { PauseAudio(true); }
            else { PauseAudio(false); }
        }
        else
        {
            PauseAudio(false);
        }

        // StatusColor is pushed into the first colour controller before any freeze check, so it is
        // applied even on frozen and hit-stop frames. The controllers themselves only advance in
        // the normal branch further down.
        if (m_AnimColor[0] != null)
        {
            m_AnimColor[0].SecondCurrent = StatusColor;
        }

        // The timer sits outside the freeze branch. During a cut-in with a positive delta it keeps
        // counting while motion is frozen, and with a zero delta it adds nothing. TIMER_OVER_LIMIT
        // below compares the total with m_DurationTimeLimit.
        if (m_IsTimerActive)
        {
            // The chain timer advances with scaled game time only while it is armed.
            m_DurationTime += GameDeltaTime;
        }

		// enemyDeltTime is the step passed to navigation, motion, rotation, the colour controllers
		// and UpdateMove. deltaTimeNoScale is read once and used for both the hit-stop countdown
		// and the shake counter below.
		float enemyDeltTime = GameDeltaTime;
		float deltaTimeNoScale = SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
        // On a frozen frame nothing else in this method runs. Hit stop does not count down, motion
        // and animation do not advance, the chain is not scanned and UpdateMove is not called, so
        // the character holds its exact state until the freeze ends.
        if (isHitStopTime)
        {
            // While frozen, only buffs that count down on the root attacker's special still tick.
            if (m_Buff != null)
            {
                // Only the presence of a buff with this countdown type is tested. When one exists,
                // the same Update(false) call as in the normal branch runs, and what it advances
                // is left to the buff list.
                if (m_Buff.GetBuffByCountDownType(BattleDefine.BUFF_COUNT_DOWN.ROOT_ATTACKER_SPECIAL))
                {
                    m_Buff.Update(false);
                }
            }
        }
        else
        {
            // Hit stop outranks the normal update. While m_HitStopTime is positive, the frame
            // either shakes or restores the body, and motion, animation, the chain scan and
            // movement all wait. A hit stop started during the scan therefore delays the next
            // chain decision until it runs out.
            if (m_HitStopTime > 0f)
            {
                // Hit stop counts down in unscaled time, so slow motion does not stretch it.
                m_HitStopTime -= deltaTimeNoScale;
                // The frame on which the countdown reaches zero or less takes the restore path,
                // once. From the next frame m_HitStopTime is not positive and the normal branch
                // runs. For example, 0.05 s left with 0.02 s steps leaves 0.03 and 0.01, two
                // shaking frames, then -0.01, which restores on the third frame.
                if (m_HitStopTime > 0f)
                {
                    if (m_Anim != null)
                    {
                        // The body is placed at the shake offset rather than moved by it. The sign
                        // flips below therefore alternate its position between +v and -v about the
                        // rest point instead of letting it drift.
                        m_Anim.transform.localPosition = m_VibVector;
                    }
                    // When the effect animation or the motion data is missing, only the body
                    // shakes. The effect animation keeps whatever local position it already had.
                    if (m_EffectAnim != null && m_BattleMotionData != null)
                    {
                        // The z offset is looked up again on every shaking frame from the
                        // character Id and the current motion's second-animation data. It is
                        // computed once more on the restore frame, so a motion change during the
                        // stop uses the new data.
                        float offset = motion_anim_mast_Proxy.Get_anim_offset(Id, m_BattleMotionData.AnimeId2, m_BattleMotionData.Anime2Offset);
                        // The effect animation keeps its configured z offset, mirrored by ZSign,
                        // while it shakes with the body.
                        m_EffectAnim.transform.localPosition = m_VibVector + new Vector3(0f, 0f, ZSign * offset);
                    }

                    // The counter uses unscaled time like the countdown, so the flip rate stays
                    // the same under slow motion.
                    m_VibCount += deltaTimeNoScale;
                    // The shake vector flips sign every 1/30 s, so the body jitters around its
                    // rest position.
                    if (m_VibCount >= 1f / 30f)
                    {
                        // For example, with m_VibVector (0.05, 0, 0) the body sits at +0.05 for
                        // about two frames at 60 fps, then at -0.05. The counter resets to zero
                        // rather than subtracting 1/30, so time past the threshold is dropped and
                        // a flip can come a little later than 1/30 s.
                        m_VibVector *= -1f;
                        m_VibCount = 0f;
                    }
                }
                else
                {
                    if (m_Anim != null)
                    {
                        // When hit stop ends, the animation speed and rest positions are restored.
                        m_Anim.timeScale = AnimeSpeed;
                        m_Anim.transform.localPosition = Vector3.zero;
                    }

                    // The effect animation gets the same AnimeSpeed and only its configured z
                    // offset, so the x and y shake is dropped along with the body's.
                    if (m_EffectAnim != null && m_BattleMotionData != null)
                    {
                        m_EffectAnim.timeScale = AnimeSpeed;
                        float offset2 = motion_anim_mast_Proxy.Get_anim_offset(Id, m_BattleMotionData.AnimeId2, m_BattleMotionData.Anime2Offset);
                        m_EffectAnim.transform.localPosition = new Vector3(0f, 0f, ZSign * offset2);
                    }

                    if (m_ChildEffects != null)
                    {
                        // Null entries are stepped over, not removed, so the list keeps its
                        // length. The index advances on both paths, which keeps the while loop
                        // from stalling on a null entry.
                        int i = 0;
                        while (i < m_ChildEffects.Count)
                        {
                            var effect = m_ChildEffects[i];
                            if (effect == null)
                            {
                                i++;
                                continue;
                            }
                            // Child effects get their time scales only on the restore frame,
                            // because this loop sits inside the restore path. During the shaking
                            // frames their time scales are not written here.
                            effect.TimeScale = GameTimeScale;
                            // Effects flagged to stop on time scale get the game delta as their
                            // time scale instead.
                            if (effect.IsTimeScaleStop)
                            {
                                effect.TimeScale = SQ_BattleCtrl.Instance.GameDeltTime;
                            }
                            i++;
                        }
                    }
                }

                //これを怠ると攻撃で止めただけの時に復帰が遅れる
                BattleUI ui = m_Input as BattleUI;
                // StopCount is set on every hit-stop frame, shaking or restoring, and only when
                // the input source is a BattleUI. Any other input source is left as it is.
                if (ui != null)
                {
                    ui.StopCount = true;
                }

            }
            else
            {
                // The parent update, navigation, motion, animation and rotation all use this
                // frame's game delta before the chain decision is made.
                if(BodyCollider != null) BodyCollider.StartParentUpdate();
                // These steps run in a fixed order with the same delta: parent update, navigation,
                // motion, animation, rotation, then colours and buffs. Reordering them changes
                // which state each step sees from the others within the frame. The chain scan
                // after them reads the state they leave.
                if (m_NavMesh != null)
                {
                    m_NavMesh.Update(enemyDeltTime);
                }
                UpdateMotion(enemyDeltTime);
                UpdateAnim();
                UpdateRot(enemyDeltTime);

                // Every colour controller advances by the game delta, including slot 0, which
                // received StatusColor above. Null slots are skipped, so the array may have gaps.
                for (int i = 0; i < m_AnimColor.Length; i++)
                {
                    BattleEventObjectColor battleEventObjectColor = m_AnimColor[i];
                    if (battleEventObjectColor != null)
                    {
                        battleEventObjectColor.UpdateManual(enemyDeltTime);
                    }
                }

                if (m_Buff != null)
                {
                    // The mini HP bar is refreshed only for characters that have buffs.
                    m_Buff.Update(false);
                    // The mini HP bar refresh sits inside the buff check, so a character with a
                    // bar but no buff list never refreshes it from here.
                    if (m_BattleUiMiniHp != null)
                    {
                        m_BattleUiMiniHp.UpdateManual();
                    }
                }

                // In co-op, bullets whose root parent cannot attack skip the chain check. Their
                // motion is not driven by this loop.
                bool isCoopEnemyBullet = SQ_BattleCtrl.Instance.IsCoop && !this.RootParent.IsAttackEnable && BattleDefine.UnitId_Extension.IsBulletUnitId(this.UnitId);

                // No chain decision is made during hit stop or a cut-in, so buffered inputs
                // survive until the freeze ends.
                if (!IsHitStop && !IsCutIn && !isCoopEnemyBullet && m_BattleChainData != null && m_BattleChainData.NextConditionTypes != null)
                {
                    // The flag is declared outside the loop because the blow-damage fallback after
                    // the loop reads it. There it is false unless an entry fired this frame.
                    bool isConditionSuccess = false;
                    // Chain entries are scanned from the last index down to 0, so a later entry
                    // wins over an earlier one whose condition also holds. The loop breaks on the
                    // first success, so at most one motion change happens per frame.
                    int j = m_BattleChainData.NextConditionTypes.Length - 1;

                    while (j >= 0)
                    {
                        // The flag is reset for each entry, so a success on one entry never
                        // carries over to the next. After the loop it holds only the result of the
                        // entry that broke the loop, or false.
                        isConditionSuccess = false;
                        // condition is a local copy. Rewriting it in ON_SKILL_ANY changes what
                        // OnConditionChange receives but leaves the chain data itself unchanged
                        // for later frames.
                        BattleDefine.CONDITION condition = m_BattleChainData.NextConditionTypes[j];
                        // CheckCondition gates entry j before its kind is looked at. When it
                        // fails, the switch and both override blocks are skipped, so even a forced
                        // motion change cannot take that entry. Anything a case would consume,
                        // such as a buffered press, also stays untouched.
                        if (CheckCondition(m_BattleChainData, j))
                        {
                            // The target motion is copied before the switch so that
                            // OnConditionChange can replace the copy by ref without touching the
                            // chain data.
                            var nextMotionId = m_BattleChainData.NextMotionIds[j];
                            switch (condition)
                            {
                                // AUTO kinds fire as soon as CheckCondition lets the entry
                                // through. The scan runs from the top index down, so an AUTO entry
                                // at a high index shadows every entry below it, and any input
                                // entries below never get to consume their buffers.
                                case BattleDefine.CONDITION.MODE_CHANGE_BUFF_AUTO:
                                case BattleDefine.CONDITION.AUTO:
                                    isConditionSuccess = true;
                                    break;
                                // AUTO_COOP_SAFE needs IsCoopChainEnable as well. Where that is
                                // false, the entry is passed over and the lower entries are tried,
                                // instead of the chain stopping here.
                                case BattleDefine.CONDITION.AUTO_COOP_SAFE:
                                    // This is an automatic transition that only fires where co-op
                                    // chaining is enabled.
                                    if (IsCoopChainEnable)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // END_ANIME and its MODE_CHANGE variant behave the same here and
                                // wait for IsEndAnime. They differ only in the condition passed on
                                // to OnConditionChange.
                                case BattleDefine.CONDITION.MODE_CHANGE_BUFF_END_ANIME:
                                case BattleDefine.CONDITION.END_ANIME:
                                    if (IsEndAnime)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // END_MOVE fires once the move data is cleared. A motion that
                                // never had move data fires on the first frame its entry passes
                                // CheckCondition.
                                case BattleDefine.CONDITION.END_MOVE:
                                    if (BattleMoveData == null)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // END_DAMAGE holds while the damage counter is zero or less.
                                // ON_DAMAGE, ON_GUARD_AND_ATTACK and both weakness cases set the
                                // counter to zero when they fire, so after any of them an
                                // END_DAMAGE entry becomes true too.
                                case BattleDefine.CONDITION.END_DAMAGE:
                                    if (m_DamageCount <= 0f)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // The off-screen test does not use speed, so a character outside
                                // the view fires even when standing still. A zero x speed can only
                                // fire through that test, because both wall tests need a signed
                                // speed.
                                case BattleDefine.CONDITION.END_SIDE_BOUND:
                                    // This uses the previous frame's wall flags in the direction
                                    // of travel, or fires when the character is off-screen.
                                    if ((m_Speed.x < 0f && this.IsOldLeftWall) || (m_Speed.x > 0f && this.IsOldRightWall) || (!SQ_BattleCtrl.Instance.BattleCamera.IsInScreen(this)))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.END_TOP_BOUND:
                                    // Speed in z is checked against the bottom and top walls.
                                    if ((m_Speed.z < 0f && this.IsOldBottomWall) || (m_Speed.z > 0f && this.IsOldTopWall))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.END_GROUND_BOUND:
                                    // The character must be falling and already grounded.
                                    if (m_Speed.y < 0f && !IsAir)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.END_STUN:
                                    // With no buff list this counts as not stunned.
                                    isConditionSuccess = (m_Buff == null || !m_Buff.IsBuff(BattleDefine.BUFF_ID.STUN));
                                    break;
                                case BattleDefine.CONDITION.END_FREEZE:
                                    // The ground variant needs the character not airborne and
                                    // neither freeze buff active. END_FREEZE_AIR is its airborne
                                    // counterpart.
                                    isConditionSuccess = (!IsAir && (m_Buff == null || (!m_Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE) && !m_Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE))));
                                    break;
                                case BattleDefine.CONDITION.END_FREEZE_AIR:
                                    isConditionSuccess = (IsAir && (m_Buff == null || (!m_Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE) && !m_Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE))));
                                    break;
                                // Both the cleared move data and IsDead are needed. A dead
                                // character that is still moving, or a living one that has
                                // stopped, keeps waiting.
                                case BattleDefine.CONDITION.END_MOVE_ADN_DEAD:
                                    if ((this.BattleMoveData == null) && this.IsDead)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // STICK kinds need stick input to be enabled. With it disabled,
                                // both STICK and NO_STICK stay false here, so a neutral stick is
                                // not assumed. Only the buff overrides after the switch can still
                                // take such an entry.
                                case BattleDefine.CONDITION.STICK:
                                case BattleDefine.CONDITION.MODE_CHANGE_STICK:
                                    if (InputStickEnable == true)
                                    {
                                        if (m_Input.IsStickInput)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.NO_STICK:
                                    if (InputStickEnable == true)
                                    {
                                        if (!m_Input.IsStickInput)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.FLICK_2:
                                case BattleDefine.CONDITION.FLICK_4:
                                case BattleDefine.CONDITION.FLICK:
                                case BattleDefine.CONDITION.FLICK_6:
                                case BattleDefine.CONDITION.FLICK_8:
                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_2:
                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_4:
                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_6:
                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_8:
                                case BattleDefine.CONDITION.MODE_CHANGE_FLICK:
                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_2:
                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_4:
                                case BattleDefine.CONDITION.EX_ATTACK_FLICK:
                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_6:
                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_8:
                                case BattleDefine.CONDITION.EX_DASH_FLICK:
                                case BattleDefine.CONDITION.SKILL_DASH_FLICK:
                                    // All flick kinds share the single LastFlickTime buffer. The
                                    // first entry in the downward scan that accepts a flick
                                    // consumes it for every other flick entry. A flick that
                                    // matches no direction stays buffered until it leaves the
                                    // pre-input window.
                                    if (InputStickEnable == true)
                                    {
                                        // LastFlickTime is compared as time since the flick. A
                                        // value under the scaled pre-input window means the flick
                                        // is recent enough to buffer into this chain.
                                        if (m_Input.LastFlickTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            // The kind is switched on again because the outer case
                                            // merged all of them. For example, a flick of (0.5,
                                            // -0.866) has y below -0.383 and counts as down. With
                                            // MoveSign 1 its x of 0.5 also passes the test for 6,
                                            // so whichever of those entries has the higher index
                                            // takes it.
                                            switch (m_BattleChainData.NextConditionTypes[j])
                                            {
                                                case BattleDefine.CONDITION.FLICK_2:
                                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_2:
                                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_2:
                                                    // Sin(π/8) is about 0.383. A flick counts as down
                                                    // only when its y is below -0.383, so diagonal
                                                    // flicks up to about 67.5° away from straight down
                                                    // still match.
                                                    isConditionSuccess = (m_Input.FlickInput.y < -Mathf.Sin(Mathf.PI / 8f));
                                                    break;
                                                case BattleDefine.CONDITION.FLICK_4:
                                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_4:
                                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_4:
                                                    // X is mirrored by MoveSign, so 4 means away from
                                                    // the facing direction and 6 means toward it,
                                                    // whichever way the character looks.
                                                    isConditionSuccess = (MoveSign * m_Input.FlickInput.x < -Mathf.Sin(Mathf.PI / 8f));
                                                    break;
                                                case BattleDefine.CONDITION.FLICK_6:
                                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_6:
                                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_6:
                                                    isConditionSuccess = (MoveSign * m_Input.FlickInput.x > Mathf.Sin(Mathf.PI / 8f));
                                                    break;
                                                case BattleDefine.CONDITION.FLICK_8:
                                                case BattleDefine.CONDITION.EX_ATTACK_FLICK_8:
                                                case BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_8:
                                                    isConditionSuccess = (m_Input.FlickInput.y > Mathf.Sin(Mathf.PI / 8f));
                                                    break;
                                                // The plain FLICK, MODE_CHANGE_FLICK and EX/SKILL
                                                // dash flick kinds accept a flick in any direction.
                                                default:
                                                    isConditionSuccess = true;
                                                    break;
                                            }
                                            if (isConditionSuccess)
                                            {
                                                // Setting the time to 999 consumes the buffered
                                                // flick, because 999 is outside the pre-input window
                                                // as long as that window stays below 999. One flick
                                                // therefore triggers only one chain.
                                                m_Input.LastFlickTime = 999f;
                                                // Only the directional and special flick kinds show
                                                // the "just" ring, not the plain FLICK.
                                                if ((m_BattleChainData.NextConditionTypes[j] != BattleDefine.CONDITION.FLICK) && (m_EffectComboRing != null))
                                                {
                                                    m_EffectComboRing.SetJust();
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // A tap needs a stick press inside the pre-input window that has
                                // already been released. While the stick is still held the tap
                                // waits. Writing 999 consumes it the same way as a flick.
                                case BattleDefine.CONDITION.ON_STICK_TAP:
                                    if (InputStickEnable == true)
                                    {
                                        if (m_Input.LastStickPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime && !m_Input.IsStickPress)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.LastStickPressTime = 999f;
                                        }
                                    }
                                    break;

                                // マッチング情報
                                case BattleDefine.CONDITION.TYPE_JIN_MATCH_FOUND:
                                    // During events all element matching conditions stay false.
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    // FOUND takes the result of CheckElementInFieldPlayers for the
                                    // element and LOST takes its negation. Outside events exactly
                                    // one of each pair holds, and during events neither does.
                                    isConditionSuccess = CheckElementInFieldPlayers(Element.JIN);
                                    break;

                                case BattleDefine.CONDITION.TYPE_JIN_MATCH_LOST:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = !CheckElementInFieldPlayers(Element.JIN);
                                    break;

                                case BattleDefine.CONDITION.TYPE_GI_MATCH_FOUND:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementInFieldPlayers(Element.GI);
                                    break;

                                case BattleDefine.CONDITION.TYPE_GI_MATCH_LOST:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = !CheckElementInFieldPlayers(Element.GI);
                                    break;

                                case BattleDefine.CONDITION.TYPE_REI_MATCH_FOUND:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementInFieldPlayers(Element.REI);
                                    break;

                                case BattleDefine.CONDITION.TYPE_REI_MATCH_LOST:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = !CheckElementInFieldPlayers(Element.REI);
                                    break;

                                case BattleDefine.CONDITION.TYPE_CHI_MATCH_FOUND:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementInFieldPlayers(Element.CHI);
                                    break;

                                case BattleDefine.CONDITION.TYPE_CHI_MATCH_LOST:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = !CheckElementInFieldPlayers(Element.CHI);
                                    break;

                                case BattleDefine.CONDITION.TYPE_SHIN_MATCH_FOUND:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementInFieldPlayers(Element.SHIN);
                                    break;

                                case BattleDefine.CONDITION.TYPE_SHIN_MATCH_LOST:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = !CheckElementInFieldPlayers(Element.SHIN);
                                    break;



                                case BattleDefine.CONDITION.TYPE_JIN_MATCH_FOUND_WHEN_CHANGED:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    // Unlike the plain FOUND cases, every WHEN_CHANGED case stores
                                    // the current player's UnitId in m_CurrentplayerUnitId after
                                    // its check, whatever the result. During events the early
                                    // break skips that store as well, so the stored ID keeps its
                                    // older value.
                                    isConditionSuccess = CheckElementForSwitchInPlayer(Element.JIN);
                                    // 判定後にプレイヤーIDを送り付ける
                                    m_CurrentplayerUnitId = SQ_BattleCtrl.Instance.Player.UnitId;
                                    break;

                                case BattleDefine.CONDITION.TYPE_GI_MATCH_FOUND_WHEN_CHANGED:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementForSwitchInPlayer(Element.GI);
                                    // 判定後にプレイヤーIDを送り付ける
                                    m_CurrentplayerUnitId = SQ_BattleCtrl.Instance.Player.UnitId;
                                    break;

                                case BattleDefine.CONDITION.TYPE_REI_MATCH_FOUND_WHEN_CHANGED:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementForSwitchInPlayer(Element.REI);
                                    // 判定後にプレイヤーIDを送り付ける
                                    m_CurrentplayerUnitId = SQ_BattleCtrl.Instance.Player.UnitId;
                                    break;

                                case BattleDefine.CONDITION.TYPE_CHI_MATCH_FOUND_WHEN_CHANGED:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementForSwitchInPlayer(Element.CHI);
                                    // 判定後にプレイヤーIDを送り付ける
                                    m_CurrentplayerUnitId = SQ_BattleCtrl.Instance.Player.UnitId;
                                    break;

                                case BattleDefine.CONDITION.TYPE_SHIN_MATCH_FOUND_WHEN_CHANGED:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = CheckElementForSwitchInPlayer(Element.SHIN);
                                    // 判定後にプレイヤーIDを送り付ける
                                    m_CurrentplayerUnitId = SQ_BattleCtrl.Instance.Player.UnitId;
                                    break;

                                case BattleDefine.CONDITION.ALL_WAVE_END:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    // The wave end is ignored on maps without parameters or with
                                    // gimmicks only.
                                    if (SQ_BattleCtrl.Instance.Map.CurrentMapParam == null || SQ_BattleCtrl.Instance.Map.CurrentMapParam.IsGimmickOnly)
                                    {
                                        break;
                                    }
                                    isConditionSuccess = SQ_BattleCtrl.Instance.Map.IsAllWaveEnd;
                                    break;
                                case BattleDefine.CONDITION.MOVE_OUT_MAP:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    // The character must be more than 5 units past the move-area
                                    // edge it is heading toward. A MoveSign of 0 never fires.
                                    if (MoveSign > 0)
                                    {
                                        // For example, with xMax 30 and MoveSign 1 the character
                                        // must pass x 35. With xMin -30 and MoveSign -1 it must
                                        // pass x -35.
                                        if (transform.position.x > SQ_BattleCtrl.Instance.Map.MoveArea.xMax + 5f)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    else if (MoveSign < 0)
                                    {
                                        if (transform.position.x < SQ_BattleCtrl.Instance.Map.MoveArea.xMin - 5f)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // With xMax 30 and MoveSign 1, x 30.01 already fires but x 30 does
                                // not, because the test is strict. Facing the other way while past
                                // that edge never fires.
                                case BattleDefine.CONDITION.MOVE_HIT_WALL:
                                    if (SQ_BattleCtrl.Instance.IsEvent)
                                    {
                                        break;
                                    }
                                    // Unlike MOVE_OUT_MAP, this has no margin: any distance past
                                    // the edge in the direction of travel counts.
                                    if (((MoveSign > 0) && (transform.position.x > SQ_BattleCtrl.Instance.Map.MoveArea.xMax)) ||
                                        ((MoveSign < 0) && (transform.position.x < SQ_BattleCtrl.Instance.Map.MoveArea.xMin)))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.INSIDE_MAP_WIHDTH:
                                    Rect moveAreaWidth = SQ_BattleCtrl.Instance.Map.MoveArea;
                                    Vector3 so_pos = this.transform.position;
                                    // Both edges are inclusive. MoveArea's Rect y axis maps to
                                    // world z for the height checks below.
                                    if (moveAreaWidth.xMin <= so_pos.x && so_pos.x <= moveAreaWidth.xMax)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.INSIDE_MAP_HEIGHT:
                                    Rect moveAreaHeight = SQ_BattleCtrl.Instance.Map.MoveArea;
                                    Vector3 com_pos = this.transform.position;
                                    if (moveAreaHeight.yMin <= com_pos.z && com_pos.z <= moveAreaHeight.yMax)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.OUTSIDE_MAP_WIHDTH:
                                    Rect outsideMapWidth = SQ_BattleCtrl.Instance.Map.MoveArea;
                                    Vector3 overtakeLimit = this.transform.position;
                                    // Both edges are exclusive, so this is the exact complement of
                                    // INSIDE_MAP_WIHDTH.
                                    if (overtakeLimit.x < outsideMapWidth.xMin || outsideMapWidth.xMax < overtakeLimit.x)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // The height cases read world z against the Rect's y range, just
                                // as the width cases read x. OUTSIDE_MAP_HEIGHT is the exact
                                // complement of INSIDE_MAP_HEIGHT because its bounds are
                                // exclusive.
                                case BattleDefine.CONDITION.OUTSIDE_MAP_HEIGHT:
                                    Rect outsideMapHeight = SQ_BattleCtrl.Instance.Map.MoveArea;
                                    Vector3 overtakePass = this.transform.position;
                                    if (overtakePass.z < outsideMapHeight.yMin || outsideMapHeight.yMax < overtakePass.z)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.TIMER_OVER_LIMIT:
                                    if (IsCoopChainEnable)
                                    {
                                        // On expiry the timer is cleared and stopped, so it must
                                        // be re-armed elsewhere before it can fire again. It needs
                                        // co-op chaining enabled, like the random conditions.
                                        if (m_DurationTime > m_DurationTimeLimit)
                                        {
                                            m_DurationTime = 0f;
                                            m_DurationTimeLimit = 0f;
                                            m_IsTimerActive = false;
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // MoveArea.center.x is the midpoint of xMin and xMax. For example,
                                // an area from -10 to 30 has its centre at 10, so a character at
                                // 9.9 is on the left side and one at 10 is not.
                                case BattleDefine.CONDITION.MAP_LEFT_SIDE:

                                    // マップ左側いるかどうか判定
                                    float mapCenterPositionX = SQ_BattleCtrl.Instance.Map.MoveArea.center.x;
                                    // Standing exactly on the centre counts as not on the left
                                    // side.
                                    if (transform.position.x < mapCenterPositionX)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.COUNT_BUFF_GREATER_100:
                                    // The count buff must total 100 or more, with 1 passed as the
                                    // buff parameter.
                                    if (Buff != null && Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_BUFF, 1f) >= 100f)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // The parent variant reads the root parent's own buff list with
                                // the same threshold of 100, so a bullet or child can branch on
                                // its owner's count.
                                case BattleDefine.CONDITION.PARENT_COUNT_BUFF_GREATER_100:
                                    if (RootParent.m_Buff != null && RootParent.m_Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_BUFF, 1f) >= 100f)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.IS_AIR:
                                    if (IsAir)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // The block box state is taken from the previous frame. When the
                                // box is at or to the right of the character, success needs a
                                // positive MoveSign; when it is to the left, a negative one. The
                                // character must therefore face the box, and MoveSign 0 never
                                // fires. For example, box x 5 and own x 3 give a difference of 2
                                // and need MoveSign 1.
                                case BattleDefine.CONDITION.PLAYER_HIT_BLOCK_BOX:
                                    if (OldIsBlockBox)
                                    {
                                        if (Mathf.Approximately(OldBlockBoxPosition.y, 0f))
                                        {
                                            if (OldBlockBoxPosition.x - transform.position.x < 0f)
                                            {
                                                isConditionSuccess = (MoveSign * -1) > 0;
                                            }
                                            else
                                            {
                                                isConditionSuccess = (MoveSign * +1) > 0;
                                            }
                                        }
                                    }
                                    break;
                                // Every branch here is the negation of the matching branch in
                                // PLAYER_HIT_BLOCK_BOX, including MoveSign 0, which succeeds here.
                                // On any frame exactly one of the two conditions holds.
                                case BattleDefine.CONDITION.PLAYER_NO_HIT_BLOCK_BOX:
                                    // This is the inverse of PLAYER_HIT_BLOCK_BOX. It also
                                    // succeeds when there is no block box or the box is not at y ≈
                                    // 0.
                                    if (OldIsBlockBox && Mathf.Approximately(OldBlockBoxPosition.y, 0f))
                                    {
                                        if (OldBlockBoxPosition.x - transform.position.x < 0f)
                                        {
                                            isConditionSuccess = (MoveSign * -1) <= 0;
                                        }
                                        else
                                        {
                                            isConditionSuccess = (MoveSign * +1) <= 0;
                                        }
                                    }
                                    else
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // For example, an area 20 wide fires and one 19.9 wide does not.
                                // If SQ_BattleCtrl.Instance is null the condition stays false.
                                case BattleDefine.CONDITION.MAP_WIDTH_OVER:
                                    if (SQ_BattleCtrl.Instance != null)
                                    {
                                        // The move area must be at least 20 units wide.
                                        if (SQ_BattleCtrl.Instance.Map.MoveArea.width >= 20f)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_ATTACK:
                                case BattleDefine.CONDITION.MODE_CHANGE_ON_ATTACK:
                                case BattleDefine.CONDITION.DUSH_ATTACK_ON_ATTACK:
                                    // All attack kinds are gated on InputAttackEnable. With it
                                    // false, neither a new nor a buffered press counts, and the
                                    // buffered time is left untouched for a later frame.
                                    if (InputAttackEnable == true)
                                    {
                                        // A new press or a buffered press within the pre-input
                                        // window both count. Writing 999 consumes the buffer so
                                        // that one press drives one chain step.
                                        if (m_Input.IsAttackButtonPressNow || m_Input.AttackButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.AttackButtonLastPressTime = 999f;
                                        }
                                    }
                                    break;
                                // This is END_ANIME restricted to characters that hold the
                                // ONIMARU_SKILL_GUTS buff. A character without a buff list never
                                // fires it.
                                case BattleDefine.CONDITION.ONIMARU_BUFF_END_ANIME:
                                    if (IsEndAnime && Buff != null && Buff.IsBuff(BattleDefine.BUFF_ID.ONIMARU_SKILL_GUTS))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // The result comes from the battle controller alone, so every
                                // character with this entry sees the same value on a frame, and
                                // nothing is consumed.
                                case BattleDefine.CONDITION.FINISHED_ADV_EVENT:
                                    if (SQ_BattleCtrl.Instance.IsFinishedAdvFromExternal())
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                // 乱数
                                case BattleDefine.CONDITION.RANDOM_0:
                                // Every RANDOM entry in the chain compares against the same
                                // m_ChainDataRandom within this scan. For example, with RANDOM_3
                                // and RANDOM_7 entries and a value of 0.5, only RANDOM_7 passes.
                                case BattleDefine.CONDITION.RANDOM_1:
                                case BattleDefine.CONDITION.RANDOM_2:
                                case BattleDefine.CONDITION.RANDOM_3:
                                case BattleDefine.CONDITION.RANDOM_4:
                                case BattleDefine.CONDITION.RANDOM_5:
                                case BattleDefine.CONDITION.RANDOM_6:
                                case BattleDefine.CONDITION.RANDOM_7:
                                case BattleDefine.CONDITION.RANDOM_8:
                                case BattleDefine.CONDITION.RANDOM_9:
                                    // The threshold is the entry's offset from RANDOM_0 divided by
                                    // 10. For example, RANDOM_3 fires when m_ChainDataRandom <
                                    // 0.3, and RANDOM_0 fires only for values below 0. Co-op
                                    // chaining must also be enabled, so that only the side allowed
                                    // to chain takes random branches.
                                    if ((m_ChainDataRandom < (condition - BattleDefine.CONDITION.RANDOM_0) / 10f) && (this.IsCoopChainEnable))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.FORM_0:
                                case BattleDefine.CONDITION.FORM_1:
                                case BattleDefine.CONDITION.FORM_2:
                                case BattleDefine.CONDITION.FORM_3:
                                case BattleDefine.CONDITION.FORM_4:
                                case BattleDefine.CONDITION.FORM_5:
                                case BattleDefine.CONDITION.FORM_6:
                                case BattleDefine.CONDITION.FORM_7:
                                case BattleDefine.CONDITION.FORM_8:
                                case BattleDefine.CONDITION.FORM_9:

                                    var enemy = this as BattleEnemy;
                                    // The form number is the offset from FORM_0. For example,
                                    // FORM_2 matches an enemy whose Form is 2. Non-enemies never
                                    // match.
                                    if (enemy != null && enemy.Form == condition - BattleDefine.CONDITION.FORM_0)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.BULLET_ROOT_PARENT_MODE_CHANGE:
                                    // A mode time of zero or less means the root parent's mode has
                                    // just changed.
                                    if (this.RootParent.m_ModeTime <= 0f)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                // The world buffs are read from the root parent's list, not this
                                // character's, so a bullet follows its owner's state.
                                case BattleDefine.CONDITION.BULLET_ROOT_PARENT_NO_WORLD_BUFF:
                                    if (!(this.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.WORLD_MONOCHROME_AND_TIME_SCALE) || this.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.WORLD_COLOR)))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                // The creator variant reads CreatorObject's mode time instead of
                                // the root parent's. With no creator the condition stays false.
                                case BattleDefine.CONDITION.BULLET_CREATOR_MODE_CHANGE:
                                    if (this.CreatorObject != null && this.CreatorObject.m_ModeTime <= 0f)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                // Fires whenever the root parent holds no thrown child, including
                                // when it never held one.
                                case BattleDefine.CONDITION.BULLET_ROOT_PARENT_RELEASE_THROW_CHILD:
                                    if (this.RootParent.m_ThrowChild == null)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                // This case and QUEST_CLEAR both test the root parent's mode, one
                                // through m_Mode and the other through the Mode property.
                                case BattleDefine.CONDITION.BULLET_ROOT_PARENT_CLEAR:
                                    if (RootParent.m_Mode.IsClear())
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.CHARACTER_TYPE_NO_PLAYER:
                                    // Fires for any character type other than PLAYER, on every
                                    // frame its entry is checked.
                                    if (this.CharacterType != BattleCharacterBase.CHARACTER_TYPE.PLAYER)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                // Needs copied animation data whose CopyCharaID differs from this
                                // character's own Id. Without copied data it stays false.
                                case BattleDefine.CONDITION.COPIED_LEADER_SKILL:
                                    if (this.BattleCopyOtherCharaAnim != null && this.BattleCopyOtherCharaAnim.CopyCharaID != this.Id)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.COPY_ANIME_NOW:
                                    if (this.BattleCopyOtherCharaAnim == null)
                                    {
                                        // The trailing j-- at the end of the loop body is skipped
                                        // by this continue, so the index has to step down here.
                                        // Without it the loop would test the same entry forever.
                                        j--;
                                        continue;
                                    }
                                    // Every bullet is scanned without an early exit. A match sets
                                    // success and later bullets cannot clear it, so one bullet
                                    // carrying the ID is enough.
                                    for (int k = 0; k < m_BulletList.Count; k++)
                                    {
                                        if (m_BulletList[k] == null || m_BulletList[k].Anim == null)
                                        {
                                            continue;
                                        }
                                        // Any live bullet whose animation name contains the copied
                                        // character ID satisfies this.
                                        if (m_BulletList[k].Anim.name.IndexOf(this.BattleCopyOtherCharaAnim.CopyCharaID) >= 0)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;

                                case BattleDefine.CONDITION.QUEST_CLEAR:
                                    if (RootParent.Mode.IsClear())
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // 1/1024 is about 0.000977, so this branch is far rarer than
                                // RANDOM_1. It also needs co-op chaining enabled.
                                case BattleDefine.CONDITION.RANDOM_1_1024:
                                    if (m_ChainDataRandom < 1f / 1024f && (this.IsCoopChainEnable))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;


                                case BattleDefine.CONDITION.HOLD_ATTACK:
                                case BattleDefine.CONDITION.RECOVER_BUFF_HOLD_ATTACK:
                                case BattleDefine.CONDITION.RECOVER_BUFF_HOLD_ATTACK_AND_GROUND:
                                    if (InputAttackEnable == true)
                                    {
                                        // The ground variant bails out on the first frame of a
                                        // mode, when m_ModeTime is at most one frame's delta, and
                                        // while airborne. The break leaves the switch, so success
                                        // stays false and no press is consumed.
                                        if (condition == BattleDefine.CONDITION.RECOVER_BUFF_HOLD_ATTACK_AND_GROUND)
                                        {
                                            // 渡り際すり抜け防止
                                            if (m_ModeTime <= GameDeltaTime || IsAir)
                                            {
                                                break;
                                            }
                                        }
                                        // Unlike ON_ATTACK, a button still held down also counts
                                        // here, and the buffered press is consumed.
                                        if (m_Input.IsAttackButtonPressNow || m_Input.IsAttackButtonPress || m_Input.AttackButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.AttackButtonLastPressTime = 999f;
                                            // Recover-buff variants spend one DOWN_RECOVER_COUNT
                                            // each time they fire.
                                            if (condition.IsRecoverBuffCondition())
                                            {
                                                Buff.SubBuffParam(BattleDefine.BUFF_ID.DOWN_RECOVER_COUNT, 1f);
                                            }
                                        }
                                    }
                                    break;
                                // This is ON_STICK_TAP with the WOODEN_DUMMY buff also required.
                                // It shares LastStickPressTime with ON_STICK_TAP, so whichever
                                // entry the scan reaches first takes the tap.
                                case BattleDefine.CONDITION.ON_STICK_TAP_WHEN_CAN_WOODEN_DUMMY:
                                    if (InputStickEnable == true)
                                    {
                                        if (m_Input.LastStickPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime && !m_Input.IsStickPress && Buff.IsBuff(BattleDefine.BUFF_ID.WOODEN_DUMMY))
                                        {
                                            // Only a BattlePlayer runs the dummy process. Any
                                            // other character with the buff still consumes the tap
                                            // and succeeds.
                                            if (this is BattlePlayer) (this as BattlePlayer).WoodenDummyCtrl.WoodenDummyProcess(this);
                                            m_Input.LastStickPressTime = 999f;
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_DEAD_WHEN_CAN_WOODEN_DUMMY:
                                    // Only players can fire this, and WoodenDummyCtrl decides
                                    // based on this character. For other kinds success stays
                                    // false.
                                    if (this is BattlePlayer) isConditionSuccess = (this as BattlePlayer).WoodenDummyCtrl.CheckConditionOnDead(this);
                                    break;

                                // This is a level check: it holds on every frame the button is up,
                                // not only on the frame of release, and it consumes nothing.
                                case BattleDefine.CONDITION.RELEASE_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if (m_Input.IsAttackButtonPress == false)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // Releasing before IsChargeEnd does not fire this. Like
                                // RELEASE_ATTACK, it reads the button as a level.
                                case BattleDefine.CONDITION.CHARGE_RELEASE_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if ((m_Input.IsAttackButtonPress == false) && IsChargeEnd)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_JUST_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        // diffTime is how long the current mode has run since
                                        // m_ChainStartTime. Both values are on the m_ModeTime
                                        // clock, so the windows follow game time rather than real
                                        // time.
                                        float diffTime = m_ModeTime - m_ChainStartTime;
                                        // The time since the chain opened decides the outcome. A
                                        // press before the start is too early: it shows the fast
                                        // ring and disables the chain, so a later press in the
                                        // window no longer counts. A press inside [start, end)
                                        // while the chain is still enabled succeeds and consumes
                                        // the press. A press at or after the end only shows the
                                        // slow ring. For example, with start 0.1 and end 0.3,
                                        // presses at 0.05, 0.2 and 0.35 give fast, just and slow.
                                        if (diffTime < SQ_BattleCtrl.Instance.GameConstJustInputTimeStart && m_Input.IsAttackButtonPressNow)
                                        {
                                            if (m_EffectComboRing != null)
                                            {
                                                m_EffectComboRing.SetFast();
                                            }
                                            m_ChainEnable = false;
                                        }
                                        else if (m_ChainEnable && SQ_BattleCtrl.Instance.GameConstJustInputTimeStart <= diffTime && diffTime < SQ_BattleCtrl.Instance.GameConstJustInputTimeEnd && m_Input.IsAttackButtonPressNow)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.AttackButtonLastPressTime = 999f;
                                            if (m_EffectComboRing != null)
                                            {
                                                m_EffectComboRing.SetJust();
                                            }
                                        }
                                        else if (SQ_BattleCtrl.Instance.GameConstJustInputTimeEnd <= diffTime && m_Input.IsAttackButtonPressNow)
                                        {
                                            //出したら遅れを出す.
                                            if (m_EffectComboRing != null)
                                            {
                                                // A late press only shows the slow ring. It neither
                                                // fires nor consumes the press, so a lower entry
                                                // that reads the buffered attack time may still take
                                                // it this frame.
                                                m_EffectComboRing.SetSlow();
                                            }
                                        }
                                    }
                                    break;
                                // Fires on IsChargeEnd alone while attack input is enabled. The
                                // button state is not read.
                                case BattleDefine.CONDITION.CHARGE_HOLD_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if (IsChargeEnd)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // Accepts a new or held press with no timing window and does not
                                // read the buffered time. It still writes 999, so it consumes the
                                // buffer.
                                case BattleDefine.CONDITION.ON_JUST_HOLD_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if (m_Input.IsAttackButtonPressNow || m_Input.IsAttackButtonPress)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.AttackButtonLastPressTime = 999f;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_REPEAT_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        // The attack needs three or more repeats.
                                        if (m_Input.AttackButtonRepeatNum > 2)
                                        {
                                            // AttackButtonRepeatNum is not reset here, so the
                                            // condition keeps holding as long as the count stays
                                            // above 2.
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // Only a BattlePlayer with a DodgeAttacker set can fire this. The
                                // press is then read and consumed as in ON_ATTACK.
                                case BattleDefine.CONDITION.ON_DODGE_AND_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if (this is BattlePlayer)
                                        {
                                            var battlePlayer = this as BattlePlayer;
                                            if( battlePlayer.DodgeAttacker != null)
                                            {
                                                if (m_Input.IsAttackButtonPressNow || m_Input.AttackButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                                {
                                                    isConditionSuccess = true;
                                                    m_Input.AttackButtonLastPressTime = 999f;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_NEUTRAL_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        // The press is consumed only when the stick is neutral.
                                        // Otherwise it stays buffered for other entries.
                                        if (m_Input.IsAttackButtonPressNow || m_Input.AttackButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            if (!m_Input.IsStickInput)
                                            {
                                                isConditionSuccess = true;
                                                m_Input.AttackButtonLastPressTime = 999f;
                                            }
                                        }
                                    }
                                    break;
                                // A stick x of exactly 0 gives a product of 0 and never counts as
                                // back, so releasing the button with a centred stick is not
                                // enough.
                                case BattleDefine.CONDITION.RELEASE_ATTACK_AND_BACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if (m_Input.IsAttackButtonPress == false)
                                        {
                                            // The button must be released while the stick points
                                            // away from the facing direction.
                                            if (MoveSign * m_Input.StickInput.x < 0f)
                                            {
                                                isConditionSuccess = true;
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_JUST_RELEASE_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        float diffTime = m_ModeTime - m_ChainStartTime;
                                        // This uses the same early/just/late windows as
                                        // ON_JUST_ATTACK, but it is keyed on the button being
                                        // released rather than newly pressed.
                                        if (diffTime < SQ_BattleCtrl.Instance.GameConstJustInputTimeStart && m_Input.IsAttackButtonPress == false)
                                        {
                                            if (m_EffectComboRing != null)
                                            {
                                                m_EffectComboRing.SetFast();
                                            }
                                            m_ChainEnable = false;
                                        }
                                        else if (m_ChainEnable && SQ_BattleCtrl.Instance.GameConstJustInputTimeStart <= diffTime && diffTime < SQ_BattleCtrl.Instance.GameConstJustInputTimeEnd && m_Input.IsAttackButtonPress == false)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.AttackButtonLastPressTime = 999f;
                                            if (m_EffectComboRing != null)
                                            {
                                                m_EffectComboRing.SetJust();
                                            }
                                        }
                                        else if (SQ_BattleCtrl.Instance.GameConstJustInputTimeEnd <= diffTime && m_Input.IsAttackButtonPress == false && m_EffectComboRing != null)
                                        {
                                            // A late release only shows the slow ring. Nothing is
                                            // consumed, and m_ChainEnable is left as it is.
                                            m_EffectComboRing.SetSlow();
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_GUARD_AND_ATTACK:
                                    if (InputAttackEnable == true)
                                    {
                                        if (m_DamageCount > 0f)
                                        {
                                            // This fires only while damage is pending and attack
                                            // is pressed or buffered. It clears both, so the same
                                            // hit cannot trigger another damage-based entry.
                                            if (m_Input.IsAttackButtonPressNow || m_Input.AttackButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                            {
                                                isConditionSuccess = true;
                                                m_DamageCount = 0f;
                                                m_Input.AttackButtonLastPressTime = 999f;
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_SKILL_ANY:
                                    if (InputSkillEnable == true)
                                    {
                                        for (int i = 0; i < 4; i++)
                                        {
                                            if (IsSkillEnable(i) && m_Input.SkillButtonLastPressTime(i) < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                            {
                                                isConditionSuccess = true;
                                                // The generic condition is rewritten to the specific
                                                // skill that fired, so OnConditionChange sees which
                                                // slot it was. Only slots 0 to 3 are tried, and the
                                                // lowest pressed slot wins. For example, with slots
                                                // 1 and 2 both buffered, condition becomes ON_SKILL2
                                                // and only slot 1 is reset.
                                                condition = BattleDefine.CONDITION.ON_SKILL1 + i;
                                                m_Input.ResetSkillButtonLastPress(i);
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_SKILL1:
                                case BattleDefine.CONDITION.ON_SKILL2:
                                case BattleDefine.CONDITION.ON_SKILL3:
                                case BattleDefine.CONDITION.ON_SKILL4:
                                case BattleDefine.CONDITION.ON_SKILL5:
                                case BattleDefine.CONDITION.ON_SKILL6:
                                case BattleDefine.CONDITION.ON_SKILL7:
                                case BattleDefine.CONDITION.ON_SKILL8:
                                    if (InputSkillEnable == true)
                                    {
                                        // The skill slot is the enum's offset from ON_SKILL1, so
                                        // ON_SKILL1 to ON_SKILL8 must stay contiguous and in
                                        // order. For example, ON_SKILL3 gives slot 2.
                                        int skillIndex = condition - BattleDefine.CONDITION.ON_SKILL1;
                                        if (IsSkillEnable(skillIndex) && m_Input.SkillButtonLastPressTime(skillIndex) < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            isConditionSuccess = true;
                                            m_Input.ResetSkillButtonLastPress(skillIndex);
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_SUPER_SKILL:
                                case BattleDefine.CONDITION.ON_SUPER_SKILL_IN_AIR_DAMAGE:
                                    if (InputSuperSkillEnable == true)
                                    {
                                        // Both checks run, so a forced super skill with a buffered
                                        // press still consumes the press. Either check alone is
                                        // enough to fire.
                                        if (this.IsForceSuperSkill())
                                        {
                                            isConditionSuccess = true;
                                        }
                                        // A forced super skill succeeds without touching the
                                        // button buffer. A pressed one needs the skill to be
                                        // enabled and consumes the press.
                                        if (this.IsSuperSkillEnable() && this.m_Input.SuperSkillButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            isConditionSuccess = true;
                                            this.m_Input.SuperSkillButtonLastPressTime = 999f;
                                        }
                                    }
                                    break;
                                // The lock cases read this player's special skill lock controller.
                                // LOCKED fires only on MODE.LOCKED, while the next case fires on
                                // FAILED_LOCK or when no controller exists.
                                case BattleDefine.CONDITION.ON_SUPER_SKILL_COOP_LOCKED:
                                    BattleCoopSpecialSkillLockCtrl skillLockCtrl = (this as BattlePlayer).SpecialSkillLockCtrl;
                                    if (skillLockCtrl != null && skillLockCtrl.Mode == BattleCoopSpecialSkillLockCtrl.MODE.LOCKED)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_SUPER_SKILL_COOP_LOCK_FAILED:
                                    BattleCoopSpecialSkillLockCtrl skillLockCtrl_Fail = (this as BattlePlayer).SpecialSkillLockCtrl;
                                    // A missing lock controller is treated as a failed lock.
                                    if (skillLockCtrl_Fail == null || skillLockCtrl_Fail.Mode == BattleCoopSpecialSkillLockCtrl.MODE.FAILED_LOCK)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // Outside events, this fires on every frame that super skill input
                                // is enabled, with no button check. The next case adds
                                // IsForceSuperSkill on top of that.
                                case BattleDefine.CONDITION.NO_STOP_SUPER_SKILL_SUCCESS:
                                    if (InputSuperSkillEnable == true)
                                    {
                                        if (!SQ_BattleCtrl.Instance.IsEvent)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;

                                case BattleDefine.CONDITION.NO_STOP_FORCE_SUPER_SKILL:
                                    if (InputSuperSkillEnable == true)
                                    {
                                        if ((!SQ_BattleCtrl.Instance.IsEvent) && this.IsForceSuperSkill())
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.STICK_BACK_DOWN:
                                case BattleDefine.CONDITION.STICK_DOWN:
                                case BattleDefine.CONDITION.STICK_FRONT_DOWN:
                                case BattleDefine.CONDITION.STICK_BACK:
                                case BattleDefine.CONDITION.STICK_FRONT:
                                case BattleDefine.CONDITION.STICK_BACK_UP:
                                case BattleDefine.CONDITION.STICK_UP:
                                case BattleDefine.CONDITION.STICK_FRONT_UP:
                                    if (InputStickEnable == true)
                                    {
                                        if (m_Input.IsStickInput)
                                        {
                                            // X is multiplied by MoveSign so that angle 0 always
                                            // points to the character's front. Negative angles are
                                            // wrapped into [0, 2π).
                                            float stickAngle = Mathf.Atan2(m_Input.StickInput.y, m_Input.StickInput.x * MoveSign);
                                            if (stickAngle < 0f)
                                            {
                                                stickAngle += Mathf.PI * 2f;
                                            }
                                            // Each of the eight directions owns a π/4 sector
                                            // centred on its axis. For example, with MoveSign -1
                                            // the stick (-1, 0) becomes (1, 0), angle 0, which is
                                            // STICK_FRONT. The stick (0, -1) gives 3π/2, which
                                            // lies in [11π/8, 13π/8) and is STICK_DOWN.
                                            switch (condition)
                                            {
                                                case BattleDefine.CONDITION.STICK_FRONT_UP:
                                                    // For example, stick (1, 1) with MoveSign 1 gives
                                                    // π/4 and falls here. With MoveSign -1 the same
                                                    // stick becomes (-1, 1), which gives 3π/4 and is
                                                    // STICK_BACK_UP.
                                                    isConditionSuccess = (Mathf.PI / 8f <= stickAngle && stickAngle < Mathf.PI / 8f * 3f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_UP:
                                                    isConditionSuccess = (Mathf.PI / 8f * 3f <= stickAngle && stickAngle < Mathf.PI / 8f * 5f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_BACK_UP:
                                                    isConditionSuccess = (Mathf.PI / 8f * 5f <= stickAngle && stickAngle < Mathf.PI / 8f * 7f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_BACK:
                                                    isConditionSuccess = (Mathf.PI / 8f * 7f <= stickAngle && stickAngle < Mathf.PI / 8f * 9f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_BACK_DOWN:
                                                    isConditionSuccess = (Mathf.PI / 8f * 9f <= stickAngle && stickAngle < Mathf.PI / 8f * 11f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_DOWN:
                                                    isConditionSuccess = (Mathf.PI / 8f * 11f <= stickAngle && stickAngle < Mathf.PI / 8f * 13f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_FRONT_DOWN:
                                                    isConditionSuccess = (Mathf.PI / 8f * 13f <= stickAngle && stickAngle < Mathf.PI / 8f * 15f);
                                                    break;
                                                case BattleDefine.CONDITION.STICK_FRONT:
                                                    // STICK_FRONT is the only sector that straddles the
                                                    // wrap point, so it is tested as a union of [0, π/8)
                                                    // and [15π/8, 2π).
                                                    isConditionSuccess = (stickAngle < Mathf.PI / 8f || Mathf.PI / 8f * 15f <= stickAngle);
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.LEVER_ROUND:
                                    if (InputAttackEnable == true)
                                    {
                                        // The lever rotation time is read from the global BattleUI
                                        // stick controller, not from m_Input. Its buffer is
                                        // therefore shared by every character that checks this
                                        // condition.
                                        if (BattleUI.Instance.StickController.LastLeverRoundTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                        {
                                            // This needs both a lever rotation and an attack press
                                            // within the pre-input window, and it consumes both.
                                            if (m_Input.IsAttackButtonPressNow || m_Input.AttackButtonLastPressTime < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                                            {
                                                isConditionSuccess = true;
                                                m_Input.AttackButtonLastPressTime = 999f;
                                                BattleUI.Instance.StickController.LastLeverRoundTime = 999f;
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.HIT_BULLET_ATTACK:
                                    // When the last bullet slot is null the whole check is
                                    // skipped. Otherwise the newest bullet of the current skill
                                    // that has an attack collider decides the result, and older
                                    // ones are ignored.
                                    if (m_BulletList != null && m_BulletList.Count > 0 && m_BulletList[m_BulletList.Count - 1] != null)
                                    {
                                        for (int i = m_BulletList.Count - 1; i >= 0; i--)
                                        {
                                            if (m_BulletList[i] == null || m_BulletList[i].BattleSkill != this.BattleSkill) continue;

                                            if (m_BulletList[i].AttackCollider != null)
                                            {
                                                if (m_BulletList[i].AttackCollider.HitNum > 0)
                                                {
                                                    isConditionSuccess = true;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                // Both kinds read this character's own attack collider. No
                                // collider, or a HitNum of 0, keeps them false, and the shadow
                                // avatar is not consulted here.
                                case BattleDefine.CONDITION.HIT_ATTACK:
                                case BattleDefine.CONDITION.BOW_HIT_ATTACK:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.HitNum > 0)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_DAMAGE:
                                    if (m_DamageCount > 0f)
                                    {
                                        // The pending damage is consumed. END_DAMAGE
                                        // (m_DamageCount <= 0) then holds from the next frame.
                                        isConditionSuccess = true;
                                        m_DamageCount = 0f;
                                    }
                                    break;
                                // This reads the collider's IsAttackEnableHit flag rather than
                                // HitNum.
                                case BattleDefine.CONDITION.ENABLE_HIT_ATTACK:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.IsAttackEnableHit)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_COUNTER:
                                    // 未使用
                                    break;
                                // Fires once this character holds no thrown child.
                                case BattleDefine.CONDITION.RELEASE_THROW_CHILD:
                                    if (m_ThrowChild == null)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.ROOT_PARENT_DAMAGE:
                                    // Fires while the root parent reports IsDamage, so a bullet or
                                    // child can react to its owner being hit.
                                    if (RootParent.IsDamage)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                // Fires whenever m_HomingTarget is null. The HOMING_TARGET cases
                                // below need it to be set.
                                case BattleDefine.CONDITION.NO_HOMING_TARGET:
                                    if (m_HomingTarget == null)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.HOMING_TARGET_KUNOHERAI:
                                    if (m_HomingTarget != null)
                                    {
                                        // && binds tighter than ||. The size test therefore passes
                                        // when the body collider exists and is smaller than 0.8,
                                        // or when DamageBodySize alone is smaller than 0.8.
                                        if (m_HomingTarget.BodyCollider != null && m_HomingTarget.BodyCollider.BodySize < 0.8f || m_HomingTarget.DamageBodySize < 0.8f)
                                        {
                                            // The point checked is one unit past the target in
                                            // this character's MoveSign direction. It must lie in
                                            // the move area and clear of walls with a 0.5 margin.
                                            if (SQ_BattleCtrl.Instance.Map.IsInMoveAreaAndOutWall(m_HomingTarget.transform.position + new Vector3(MoveSign, 0), 0.5f))
                                            {
                                                isConditionSuccess = true;
                                                break;
                                            }
                                        }
                                    }
                                    break;

                                case BattleDefine.CONDITION.ENABLE_HIT_ATTACK_AND_DAMAGE_MODE:
                                case BattleDefine.CONDITION.COMMON_THROW_ENABLE_HIT_ATTACK_AND_DAMAGE_MODE:
                                    // If this character has no damage-mode hit, a player also
                                    // checks its shadow avatar's attack collider.
                                    if (m_AttackCollider != null && m_AttackCollider.HasEnableDamageModeHit)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    else if (this is BattlePlayer)
                                    {
                                        var playerShadowAvater = (this as BattlePlayer).ShadowAvater;
                                        if (playerShadowAvater != null && playerShadowAvater.ShadowPlayer != null && playerShadowAvater.ShadowPlayer.AttackCollider != null)
                                        {
                                            if (playerShadowAvater.ShadowPlayer.AttackCollider.HasEnableDamageModeHit)
                                            {
                                                isConditionSuccess = true;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.HIT_ATTACK_ON_ENEMY:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.HitNum > 0)
                                        {
                                            // Only the first HitNum entries of HitList are current
                                            // hits.
                                            for (int i = 0; i < m_AttackCollider.HitNum; i++)
                                            {
                                                // A hit that is not a BattleEnemy, such as a
                                                // BattlePlayer, does not count. The first enemy
                                                // found ends the scan.
                                                if (m_AttackCollider.HitList[i] as BattleEnemy != null)
                                                {
                                                    isConditionSuccess = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.HP_UNDER_00PAR:
                                case BattleDefine.CONDITION.HP_UNDER_10PAR:
                                case BattleDefine.CONDITION.HP_UNDER_20PAR:
                                case BattleDefine.CONDITION.HP_UNDER_30PAR:
                                case BattleDefine.CONDITION.HP_UNDER_40PAR:
                                case BattleDefine.CONDITION.HP_UNDER_50PAR:
                                case BattleDefine.CONDITION.HP_UNDER_60PAR:
                                case BattleDefine.CONDITION.HP_UNDER_70PAR:
                                case BattleDefine.CONDITION.HP_UNDER_80PAR:
                                case BattleDefine.CONDITION.HP_UNDER_90PAR:
                                    {
                                        // The threshold is the offset from HP_UNDER_00PAR divided
                                        // by 10, with the bound included. For example,
                                        // HP_UNDER_30PAR fires at HpRate <= 0.3, and
                                        // HP_UNDER_00PAR only at 0 or below. The enum values must
                                        // stay contiguous.
                                        if (HpRate <= (condition - BattleDefine.CONDITION.HP_UNDER_00PAR) / 10f)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.ON_WEEK_ELEMENT_DAMAGE:
                                    if (m_DamageCount > 0f)
                                    {
                                        // This reacts only to weakness-element damage, and
                                        // consumes it the same way.
                                        if (m_DamageResult.m_IsWeakness)
                                        {
                                            isConditionSuccess = true;
                                            m_DamageCount = 0f;
                                        }
                                    }
                                    break;
                                // This variant does not check for pending damage. It fires when
                                // the damage counter is one frame from reaching m_DamageTime, with
                                // Approximately absorbing float error. For example, m_DamageTime
                                // 0.5, m_DamageCount 0.484 and a delta of 0.0167 sum to 0.5007 and
                                // fire.
                                case BattleDefine.CONDITION.ON_WEEK_ELEMENT_DAMAGE2:

                                    // 強制的に追加した1pxずれをごまかす.
                                    if (
                                        ((m_DamageCount + GameDeltaTime >= m_DamageTime) || Mathf.Approximately(m_DamageCount + GameDeltaTime, m_DamageTime)) &&
                                        m_DamageResult.m_IsWeakness)
                                    {
                                        isConditionSuccess = true;
                                        m_DamageCount = 0f;
                                    }
                                    break;
                                // NO_HIT_ATTACK needs a collider. Without one it stays false, so
                                // it is not the plain negation of HIT_ATTACK.
                                case BattleDefine.CONDITION.NO_HIT_ATTACK:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.HitNum <= 0)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // Any current hit flagged IsFakeClone fires, whatever its type.
                                // The first one found ends the scan.
                                case BattleDefine.CONDITION.HIT_ATTACK_ON_FAKE_CLONE:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.HitNum > 0)
                                        {
                                            for (int i = 0; i < m_AttackCollider.HitNum; i++)
                                            {
                                                if (m_AttackCollider.HitList[i].IsFakeClone)
                                                {
                                                    isConditionSuccess = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.COMBO_OVER_00:
                                case BattleDefine.CONDITION.COMBO_OVER_10:
                                case BattleDefine.CONDITION.COMBO_OVER_20:
                                case BattleDefine.CONDITION.COMBO_OVER_30:
                                case BattleDefine.CONDITION.COMBO_OVER_40:
                                case BattleDefine.CONDITION.COMBO_OVER_50:
                                case BattleDefine.CONDITION.COMBO_OVER_60:
                                case BattleDefine.CONDITION.COMBO_OVER_70:
                                case BattleDefine.CONDITION.COMBO_OVER_80:
                                case BattleDefine.CONDITION.COMBO_OVER_90:
                                case BattleDefine.CONDITION.COMBO_OVER_100:
                                    {
                                        // The threshold is the offset from COMBO_OVER_00 times 10.
                                        // For example, COMBO_OVER_40 needs ComboNum >= 40, and
                                        // COMBO_OVER_100 needs 100, as long as the enum stays
                                        // contiguous.
                                        if (SQ_BattleCtrl.Instance.ComboNum >= (condition - BattleDefine.CONDITION.COMBO_OVER_00) * 10)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.PARENT_DEAD:
                                    if (transform.parent != null)
                                    {
                                        BattleCharacterBase parent = transform.parent.GetComponent<BattleCharacterBase>();
                                        // The parent is taken as the transform parent's
                                        // BattleCharacterBase component.
                                        if (parent.IsDead)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                // Only index 0 of HitList is checked, so later hits are ignored.
                                // The condition fires when nothing has been hit or when that first
                                // target is not thrown.
                                case BattleDefine.CONDITION.LAST_HIT_TARGET_UNTHROWN:
                                    if (m_AttackCollider.HitNum <= 0 || !m_AttackCollider.HitList[0].IsThrown)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.HIT_ATTACK_OR_SHADOW:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.HitNum > 0)
                                        {
                                            isConditionSuccess = true;
                                            break;
                                        }
                                    }

                                    // This is reached only when this character's own collider has
                                    // no hits. The shadow avatar's hits then count as well.
                                    if (this is BattlePlayer)
                                    {
                                        var playerShadowAvater = (this as BattlePlayer).ShadowAvater;
                                        if (playerShadowAvater != null && playerShadowAvater.ShadowPlayer != null && playerShadowAvater.ShadowPlayer.AttackCollider != null)
                                        {
                                            if (playerShadowAvater.ShadowPlayer.AttackCollider.HitNum > 0)
                                            {
                                                isConditionSuccess = true;
                                                break;
                                            }
                                        }
                                    }

                                    break;

                                case BattleDefine.CONDITION.ENABLE_HIT_ATTACK_ON_NPC:
                                    if (m_AttackCollider != null)
                                    {
                                        if (m_AttackCollider.HitNum > 0)
                                        {
                                            for (int i = 0; i < m_AttackCollider.HitNum; i++)
                                            {
                                                var player = m_AttackCollider.HitList[i] as BattlePlayer;
                                                // Only NPC players that are currently damaged and
                                                // can be thrown count.
                                                if (player != null && player.IsNpc && player.IsDamage && !player.IsThrowInvalid)
                                                {
                                                    isConditionSuccess = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;


                                // Fires when the homing target exists and IsDown. With no target
                                // it stays false.
                                case BattleDefine.CONDITION.HOMING_TARGET_DOWN_MODE:
                                    if (m_HomingTarget != null && m_HomingTarget.IsDown)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.HOMING_TARGET_HP_ZERO:
                                    // An HP of zero or less counts as zero.
                                    if (m_HomingTarget != null && m_HomingTarget.Hp <= 0)
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.STICK_AND_SKILL1_AND_TARGET_REV:
                                case BattleDefine.CONDITION.STICK_AND_SKILL1_AND_TARGET_FRONT:
                                    if (InputSkillEnable == true)
                                    {
                                        // Enemies aim at their AI target instead of the homing
                                        // target. With no target the condition stays false.
                                        BattleCharacterBase TARGET = m_HomingTarget;
                                        if ((this as BattleEnemy) != null)
                                        {
                                            TARGET = (this as BattleEnemy).m_AiTarget;
                                        }

                                        if (TARGET == null)
                                        {
                                            break;
                                        }

                                        int sign = condition == BattleDefine.CONDITION.STICK_AND_SKILL1_AND_TARGET_FRONT ? 1 : -1;
                                        // targetSign is +1 when this character is at or to the
                                        // right of the target. With FRONT, sign is +1, and success
                                        // needs the target's MoveSign to point toward this
                                        // character. REV needs it to point away. For example, a
                                        // target on the left facing right (+1) gives +1·+1·+1 > 0,
                                        // which is FRONT.
                                        int targetSign = transform.position.x - TARGET.transform.position.x >= 0f ? +1 : -1;

                                        // Only a fresh press of skill slot 0 counts, through
                                        // IsSkillButtonPressNow. Buffered skill presses are
                                        // ignored, and nothing is consumed.
                                        if (m_Input.IsStickInput && m_Input.IsSkillButtonPressNow(0) && TARGET.MoveSign * targetSign * sign > 0)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.STICK_FRONT_TARGET_AND_SKILL1_AND:
                                case BattleDefine.CONDITION.STICK_BACK_TARGET_AND_SKILL1_AND:
                                    if (InputSkillEnable == true)
                                    {
                                        BattleCharacterBase TARGET = m_HomingTarget;
                                        if ((this as BattleEnemy) != null)
                                        {
                                            TARGET = (this as BattleEnemy).m_AiTarget;
                                        }

                                        if (TARGET == null)
                                        {
                                            break;
                                        }

                                        int sign = condition == BattleDefine.CONDITION.STICK_FRONT_TARGET_AND_SKILL1_AND ? 1 : -1;
                                        // Here targetSign is measured from this character toward
                                        // the target, the opposite of the previous case, and is +1
                                        // when the target is at or to the right of this character.
                                        int targetSign = TARGET.transform.position.x - transform.position.x >= 0f ? +1 : -1;
                                        // A centred stick x counts as pointing right. FRONT needs
                                        // the stick to point toward the target and BACK away from
                                        // it. Both variants also need the stick held and skill 1
                                        // newly pressed.
                                        int sig = m_Input.StickInput.x >= 0f ? 1 : -1;

                                        // For example, a target at x 5 and this character at x 0
                                        // with stick x 0.7 give targetSign +1 and sig +1. FRONT
                                        // fires and BACK does not.
                                        if (m_Input.IsStickInput && m_Input.IsSkillButtonPressNow(0) && sig * targetSign * sign > 0)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                                case BattleDefine.CONDITION.BACK_TARGET:
                                    BattleCharacterBase Target = m_HomingTarget;
                                    if ((this as BattleEnemy) != null)
                                    {
                                        Target = (this as BattleEnemy).m_AiTarget;
                                    }

                                    if (Target == null)
                                    {
                                        break;
                                    }

                                    // Equal x counts as the target being on the +x side. The
                                    // target is behind when it lies opposite to MoveSign.
                                    int diff = Target.transform.position.x - transform.position.x >= 0f ? +1 : -1;

                                    // For example, MoveSign 1 and a target at x -3 relative to
                                    // this character give diff -1 and a product of -1, so the
                                    // target is behind.
                                    isConditionSuccess = MoveSign * diff < 0;
                                    break;

                                case BattleDefine.CONDITION.THIS_SIDE_TARGE:
                                    {
                                        BattleCharacterBase target = m_HomingTarget;

                                        if ((this as BattleEnemy) != null)
                                        {
                                            target = (this as BattleEnemy).m_AiTarget;
                                        }

                                        if (target == null)
                                        {
                                            break;
                                        }

                                        // The target is on this side when its z is greater. Equal
                                        // z satisfies neither this nor OTHER_SIDE_TARGE.
                                        int diff1 = (target.transform.position.z > transform.position.z) ? +1 : -1;
                                        isConditionSuccess = (diff1 == 1);
                                        break;
                                    }
                                case BattleDefine.CONDITION.OTHER_SIDE_TARGE:
                                    {
                                        BattleCharacterBase target = m_HomingTarget;

                                        if ((this as BattleEnemy) != null)
                                        {
                                            target = (this as BattleEnemy).m_AiTarget;
                                        }

                                        if (target == null)
                                        {
                                            break;
                                        }

                                        // The target is on the other side only when its z is
                                        // strictly smaller.
                                        int diff2 = (target.transform.position.z < transform.position.z) ? -1 : +1;
                                        isConditionSuccess = (diff2 == -1);
                                        break;
                                    }

                                case BattleDefine.CONDITION.DIR_BACK_TARGET_ON_MOVE:
                                    if (InputStickEnable == true)
                                    {
                                        BattleCharacterBase target = m_HomingTarget;
                                        if ((this as BattleEnemy) != null)
                                        {
                                            target = (this as BattleEnemy).m_AiTarget;
                                        }

                                        if (target == null)
                                        {
                                            break;
                                        }

                                        // Only the size of the stick's x share is tested, not its
                                        // sign. For example, a stick of (-0.2, 0.98) has a
                                        // normalized x of about -0.2 and passes, whichever side
                                        // the target is on.
                                        if (m_Input.IsStickInput)
                                        {
                                            // The target lies behind this character relative to
                                            // its facing.
                                            if (MoveSign * (target.transform.position.x - transform.position.x) < 0f)
                                            {
                                                // Normalized |x| > 0.125 means the stick is tilted
                                                // more than about 7.2° off the vertical axis, so a
                                                // near-pure up or down input does not count as
                                                // movement.
                                                if (Mathf.Abs(m_Input.StickInput.normalized.x) > 0.125f)
                                                {
                                                    isConditionSuccess = true;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // This is the previous case without the stick test, though stick
                                // input must still be enabled. A target at exactly the same x is
                                // never behind.
                                case BattleDefine.CONDITION.DIR_BACK_TARGET:
                                    if (InputStickEnable == true)
                                    {
                                        BattleCharacterBase target = m_HomingTarget;
                                        if ((this as BattleEnemy) != null)
                                        {
                                            target = (this as BattleEnemy).m_AiTarget;
                                        }

                                        if (target == null)
                                        {
                                            break;
                                        }

                                        if (MoveSign * (target.transform.position.x - transform.position.x) < 0f)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;

                                case BattleDefine.CONDITION.DIR_BACK_TARGET_POSITION_ON_MOVE:
                                    if (InputStickEnable == true)
                                    {
                                        BattleEnemy moveEnemy = this as BattleEnemy;
                                        if (moveEnemy == null)
                                        {
                                            break;
                                        }

                                        if (m_Input.IsStickInput)
                                        {
                                            // Only enemies can use this. It tests the enemy's move
                                            // destination rather than a character.
                                            if (MoveSign * (moveEnemy.MoveTargetPos.x - transform.position.x) < 0f)
                                            {
                                                if (Mathf.Abs(m_Input.StickInput.normalized.x) > 0.125f)
                                                {
                                                    isConditionSuccess = true;
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Only enemies can fire this. It reads m_AiTarget and never the
                                // homing target used by the other target cases.
                                case BattleDefine.CONDITION.TARGET_DEAD:
                                    BattleEnemy enemyCondition = this as BattleEnemy;
                                    if (enemyCondition != null)
                                    {
                                        BattleCharacterBase enemyTarget = enemyCondition.m_AiTarget;
                                        if (enemyTarget != null && enemyTarget.IsDead)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;

                                // Only enemies can fire this. The result is whatever
                                // IsCommonFakeClones reports on this frame.
                                case BattleDefine.CONDITION.END_FAKE_CLONE_ATTACK:
                                    BattleEnemy isFakeCloneEnd = this as BattleEnemy;
                                    if (isFakeCloneEnd != null && isFakeCloneEnd.IsCommonFakeClones())
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_20:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_30:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_40:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_50:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_60:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_70:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_80:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_90:
                                case BattleDefine.CONDITION.OUGI_COIN_PARTTERN_100:
                                    // The coin amount is the offset from OUGI_COIN_PARTTERN_20
                                    // times 10. For example, PARTTERN_20 passes 0 and PARTTERN_50
                                    // passes 30 to IsCoinEnough.
                                    if (IsCoinEnough((condition - BattleDefine.CONDITION.OUGI_COIN_PARTTERN_20) * 10))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.HOSHITUKI_FATAL_COMMON:
                                case BattleDefine.CONDITION.HOSHITUKI_FATAL_ELITE:
                                case BattleDefine.CONDITION.HOSHITUKI_FATAL_BOSS:
                                case BattleDefine.CONDITION.HOSHITUKI_FATAL_SCENARIO:
                                case BattleDefine.CONDITION.HOSHITUKI_FATAL_NAMED:
                                    // The rank is cast straight from the offset to
                                    // HOSHITUKI_FATAL_COMMON. The five conditions must therefore
                                    // stay in the same order as the first five ENEMY_RANK values.
                                    BattleDefine.ENEMY_RANK enemyRank = (BattleDefine.ENEMY_RANK)(condition - BattleDefine.CONDITION.HOSHITUKI_FATAL_COMMON);
                                    // Only a thrown enemy whose rank category matches the
                                    // condition qualifies. CanFatal then decides, with 0.2 as its
                                    // parameter.
                                    if (m_ThrowChild != null && m_ThrowChild is BattleEnemy && enemyRank == BattleUtili.GetEnemyRankCategory(m_ThrowChild.Id))
                                    {
                                        // The result of CanFatal replaces success directly, so a
                                        // thrown enemy of the right rank can still fail.
                                        isConditionSuccess = BattleUtili.CanFatal(m_ThrowChild, 0.2f);
                                    }
                                    break;

                                // The condition name and the checked buff ID deliberately differ
                                // as written. Go by the buff ID.
                                case BattleDefine.CONDITION.BUFF_CHECK_NANAKA:
                                    if (this.IsPartyBuffCheck(BattleDefine.BUFF_ID.SET_ACCESSORY_YAYOI))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;
                                case BattleDefine.CONDITION.BUFF_CHECK_YAYOI:
                                    if (this.IsPartyBuffCheck(BattleDefine.BUFF_ID.SET_ACCESSORY_NANAKA))
                                    {
                                        isConditionSuccess = true;
                                    }
                                    break;

                                case BattleDefine.CONDITION.ATTACKER_IS_KUWANAGO:
                                    if (this is BattlePlayer)
                                    {
                                        string playerId = (this as BattlePlayer).CharacterVo.chara_group_id;
                                        // This matches only a player whose character group ID
                                        // equals this fixed string.
                                        if (playerId == "c02350")
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                    break;
                            }

                            // These overrides run after the switch and only for entries whose
                            // CheckCondition already passed. They can force a success the switch
                            // itself rejected.
                            if (m_Buff != null)
                            {
                                if (m_Buff.KamewariDetachBuffCount > 0 || m_Buff.IsForceMotionChange)
                                {
                                    // While the Kamewari detach count is positive or a forced
                                    // motion change is active, a STICK or NO_STICK entry leading
                                    // to a wait or RUN motion is taken whatever the stick state
                                    // is.
                                    if (m_BattleChainData.NextConditionTypes[j] == BattleDefine.CONDITION.STICK || m_BattleChainData.NextConditionTypes[j] == BattleDefine.CONDITION.NO_STICK)
                                    {
                                        if (m_BattleChainData.NextMotionIds[j].IsWait() || m_BattleChainData.NextMotionIds[j] == BattleDefine.CHARA_MODE.RUN)
                                        {
                                            isConditionSuccess = true;
                                        }
                                    }
                                }
                            }

                            if (m_Buff != null && m_Buff.IsForceMotionChange)
                            {
                                // A forced motion change also takes any entry while the current
                                // motion is common or a common attack, and any entry leading to
                                // WAKE_2.
                                if (IsCommon || IsCommonAttack || m_BattleChainData.NextMotionIds[j] == BattleDefine.CHARA_MODE.WAKE_2)
                                {
                                    isConditionSuccess = true;
                                }
                            }

                            if (isConditionSuccess)
                            {
                                // OnConditionChange gets the condition that finally matched, which
                                // may be the rewritten ON_SKILLn from ON_SKILL_ANY. It may also
                                // replace the target motion by ref before ModeChange uses it.
                                this.OnConditionChange(condition, ref nextMotionId);
                                // ModeChange runs inside the scan and the break then ends it.
                                // Lower entries of the old chain data are not checked this frame,
                                // and the new mode's chain is first scanned on the next frame.
                                this.ModeChange(nextMotionId);
                                break;
                            }
                        }
                        // j steps down for entries that fail CheckCondition and for entries whose
                        // result stays false.
                        j--;
                    }


                    // This is a fallback for enemies stuck in a blow-damage mode. Once no entry
                    // fired and the mode has run for more than 4 seconds of m_ModeTime, the enemy
                    // is forced into AIR_DAMAGE.
                    if (!isConditionSuccess && (this is BattleEnemy) && m_Mode.IsBlowDamage() && m_ModeTime > 4f )
                    {
                        isConditionSuccess = true;
                        // For example, an enemy in a blow-damage mode with m_ModeTime 4.02 and no
                        // entry firing is moved to AIR_DAMAGE on this frame.
                        this.ModeChange(BattleDefine.CHARA_MODE.AIR_DAMAGE);
                    }

                }

                // Movement and the attack collider update only after the chain check, so they run
                // against the mode chosen this frame. Motion, animation and rotation were updated
                // before the check, still in the old mode.
                UpdateMove(enemyDeltTime);
                // The collider update sits outside the chain block, so it also runs when there is
                // no chain data or the scan was skipped. It gets the same false flag as the buff
                // update.
                if (m_AttackCollider != null)
                {
                    m_AttackCollider.UpdateManual(false);
                }
            }
        }
    }
}
