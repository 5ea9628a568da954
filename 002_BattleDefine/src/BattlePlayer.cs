/*
 * Runs a player-side battle character on top of BattleCharacterBase, covering both field and
 * benched states. The Init coroutine loads the award, buffs, animation, cut-ins and up to two
 * skills, then fills the super-skill gauge values; Update does nothing until that finishes and
 * sets m_IsInit. Each frame, Update can synthesize auto-play input, handle character switching,
 * recharge skills, drive charge-attack effects and tick invalid timers, all before base.Update.
 * While m_CurrentSkillIndex is 0 or 1, motion, attack and move lookups read that skill's master
 * data instead of the character's. Damage, hit, condition and buff callbacks feed the super-skill
 * gauge, the break and death flow, and the UI button state.
 */
using BattleDefine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattlePlayer : BattleCharacterBase
{
    /// <summary>
    /// Set only as the last step of Init or CopyInitForShadow. Update returns at once while it is
    /// false, so no per-frame logic touches a half-loaded character.
    /// </summary>
    private bool m_IsInit;
    /// <summary>
    /// Layer index resolved from the "BattleAttackToEnemy" layer name in Init and copied to shadow
    /// copies; returned by AttackTargetLayer.
    /// </summary>
    private int m_AttackTargetLayer;
    /// <summary>
    /// Switch cooldown in seconds. Init and retry set it to 10, switching out sets it to 0, and
    /// ChargeMax sets it to 20. UpdateBackGround raises it to a cap of 10 or 20. SwitchCoolTimeRate
    /// divides it by 10, and IsSwitchOver tests it against 20.
    /// </summary>
    private float m_SwitchCoolTime;
    /// <summary>
    /// True while the character is benched. Init sets it when backGroundIndex &gt;= 0 and
    /// SwitchBackGround toggles it. While set, it blocks input and auto play and turns any WAIT
    /// request in ModeChange into SWITCH_OUT.
    /// </summary>
    private bool m_IsSwitchOutFlag;
    /// <summary>
    /// Incremented each time the character enters the field: SetStartPlayer, switch-in, and retry
    /// when this is the current player. Retry first zeroes it.
    /// </summary>
    private int m_ActiveCount;
    private BattleCoopSpecialSkillLockCtrl m_CoopSpecialSkillLockCtrl;
    /// <summary>
    /// Always two slots after Init. Slot 0 comes from accessory_default. Slot 1 is filled only when
    /// the equipped accessory passes the checks in Init and otherwise stays null, which every
    /// accessor treats as "no skill".
    /// </summary>
    private BattleSkill[] m_Skills;
    /// <summary>
    /// Attack-button press time captured by ModeChange when entering a motion that has a charge
    /// effect; charge-effect timing in Update is measured from it.
    /// </summary>
    private float m_ChargeEffectStartPressTime;
    /// <summary>
    /// Press-time threshold that the attack button must exceed before charge effects play. It is
    /// reset to 0.2 whenever the button is up and advanced to the current press time when the
    /// charge-loop data runs out.
    /// </summary>
    private float m_ChargeEffectLastTime;
    /// <summary>
    /// The four charge fields remember the last effect or SE entry played. Update compares against
    /// them so each entry plays once rather than every frame.
    /// </summary>
    protected BattleEffectData m_BattleChargeEffectData;
    protected BattleEffectData m_BattleChargeLoopEffectData;
    protected BattleSeData m_BattleChargeSeData;
    protected BattleSeData m_BattleChargeLoopSeData;
    /// <summary>
    /// Coin count the next charge needs; written by SetNextChargeLimit and read by
    /// CheckExceptionsForCharge.
    /// </summary>
    private int m_NextChargeNeedCount;
    private BattleCopyOtherCharaAnim m_BattleCopyOtherCharaAnim;
    /// <summary>
    /// Damage data for which the reversal effect already played. It is cleared whenever the
    /// character is not in damage, so each new hit can trigger the effect once.
    /// </summary>
    private BattleAttackData m_ReversalAttackData;
    /// <summary>
    /// First attacker dodged in the current dodge motion. While it is non-null, OnDodge ignores
    /// further dodges; StartDodge clears it on each new dodge motion.
    /// </summary>
    private BattleCharacterBase m_DodgeAttacker;
    private BattleWoodenDummyCtrl m_WoodenDummyCtrl;
    private CharaVO m_CharacterVo;
    private Sprite m_SuperSkillCutInSprite;
    private BattleShadowAvater m_ShadowAvater;
    /// <summary>
    /// Set only on shadow copies by CopyInitForShadow; IsAttackEnable defers to this parent.
    /// </summary>
    private BattlePlayer m_ShadowAvaterParent;
    /// <summary>
    /// Counts frames while InvalidTime is positive; StatusColor uses its parity to blink the
    /// character.
    /// </summary>
    private int m_InvalidFrameCount;
    private BattleCommonThrow m_CommonThrow;
    private BattleContinueLimitTimeCtrl m_ContinueLimitTimeCtrl;
    private string m_MiniHpName;
    private string m_AwardName;
    private Sprite m_AwardIcon;
    /// <summary>
    /// The super-skill values sit behind GuardProperty wrappers. Reads cast them to float or int,
    /// and writes go through .Value.
    /// </summary>
    private GuardProperty.GuardFloat m_SuperSkillGaugeMax = new GuardProperty.GuardFloat();
    private GuardProperty.GuardFloat m_SuperSkillGauge = new GuardProperty.GuardFloat();
    private GuardProperty.GuardInt m_SuperSkillPower = new GuardProperty.GuardInt();
    private GuardProperty.GuardFloat m_SuperSkillRevision = new GuardProperty.GuardFloat();
    private GuardProperty.GuardFloat m_SuperSkillBuffTime = new GuardProperty.GuardFloat();
    /// <summary>
    /// -1 means the character's own master data; 0 or 1 selects the m_Skills entry whose master
    /// data overrides the motion lookups.
    /// </summary>
    private int m_CurrentSkillIndex = -1;
    private BattleElementAttackBuffCtrl m_ElementAttackBuffCtrl = new BattleElementAttackBuffCtrl();

    public long UserId { get; private set; }

    public bool IsSwitchOutFlag
    {
        get
        {
            return this.m_IsSwitchOutFlag;
        }
    }

    public Vector3 InitialStagePos { get; set; }

    public int SuperSkillPower
    {
        get
        {
            return (int)this.m_SuperSkillPower;
        }
    }

    public float SuperSkillRevision
    {
        get
        {
            return (float)this.m_SuperSkillRevision;
        }
    }

    public float SuperSkillBuffTime
    {
        get
        {
            return (float)this.m_SuperSkillBuffTime;
        }
    }

    public BattleCoopSpecialSkillLockCtrl SpecialSkillLockCtrl
    {
        get
        {
            return this.m_CoopSpecialSkillLockCtrl;
        }
    }

    /// <summary>
    /// Writes are accepted only for PHOTON_PLAYER, PHOTON_NPC and SHADOW_AVATER. Other types change
    /// the index only inside OnConditionChange and GetMotionAndAnyData.
    /// </summary>
    public int CurrentSkillindex
    {
        get
        {
            return this.m_CurrentSkillIndex;
        }
        set
        {
            if (((base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER) || (base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC)) || (base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER))
            {
                this.m_CurrentSkillIndex = value;
            }
        }
    }

    public int NextChargeNeedCount
    {
        get
        {
            return this.m_NextChargeNeedCount;
        }
    }

    public override BattleCopyOtherCharaAnim BattleCopyOtherCharaAnim
    {
        get
        {
            return this.m_BattleCopyOtherCharaAnim;
        }
    }

    public BattleCharacterBase DodgeAttacker
    {
        get
        {
            return this.m_DodgeAttacker;
        }
    }

    public BattleWoodenDummyCtrl WoodenDummyCtrl
    {
        get
        {
            return this.m_WoodenDummyCtrl;
        }
    }

    public BattleElementAttackBuffCtrl ElementAttackBuffCtrl
    {
        get
        {
            return this.m_ElementAttackBuffCtrl;
        }
    }

    public CharaVO CharacterVo
    {
        get
        {
            return this.m_CharacterVo;
        }
    }

    private Sprite SuperSkillCutInSprite
    {
        get
        {
            return this.m_SuperSkillCutInSprite;
        }
    }

    private SkeletonAnimation BreakCutInFacePrefab
    {
        get
        {
            return this.CutInParam.m_BreakCutIn;
        }
    }

    public BattleShadowAvater ShadowAvater
    {
        get
        {
            return this.m_ShadowAvater;
        }
    }

    /// <summary>
    /// True while the character is being thrown, or when Invalid reports
    /// UNAVAILABLE_SUPER_ARMER_AND_BLIND.
    /// </summary>
    public override bool IsNoArmor
    {
        get
        {
            return (BattleDefine.CHARA_MODE_Extension.IsThrown(this.m_Mode) || (this.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND));
        }
    }

    /// <summary>
    /// Slot 0 holds the character master, followed by the master of each non-null skill in slot
    /// order. Example: with slot 1 null the array has length 2, the character master plus skill 0.
    /// </summary>
    public override BattleMasterData[] AllMaster
    {
        get
        {
            BattleMasterData[] masters = new BattleMasterData[1 + this.EnableSkillNum];
            masters[0] = this.m_BattleMaster;
            int index = 1;
            int i = 0;
            while (i < this.m_Skills.Length)
            {
                if (this.m_Skills[i] != null)
                {
                    masters[index++] = this.m_Skills[i].m_BattleMaster;
                }
                i++;
            }
            return masters;
        }
    }

    public override int AttackTargetLayer
    {
        get
        {
            return this.m_AttackTargetLayer;
        }
    }

    /// <summary>
    /// Flashes between red and white while HP is at or below the pinch rate, the character is alive
    /// and it has neither BODY_BLACK nor FROST_BITE; otherwise it uses the base colour. In both
    /// cases alpha is dropped during invalid time.
    /// </summary>
    public override Color StatusColor
    {
        get
        {
            Color color;
            if ((this.IsPinch && !base.IsDead) && (!base.Buff.IsBuff(BattleDefine.BUFF_ID.BODY_BLACK) && !base.Buff.IsBuff(BattleDefine.BUFF_ID.FROST_BITE)))
            {
                // The pinch flash cycles every 0.4 s of game time. startSlot is the 0.4 s slot at the
                // start of this frame and slotPos the position now; their difference is the fade
                // fraction. It is clamped to 0..1 because a frame that crosses a slot edge yields
                // more than 1. Example: GameTime 1.0, delta 0.016 → startSlot 2, slotPos 2.5, fraction 0.5.
                int startSlot = (int) ((SQ_BattleCtrl.Instance.GameTime - SQ_BattleCtrl.Instance.GameDeltTime) / 0.4f);
                float slotPos = SQ_BattleCtrl.Instance.GameTime / 0.4f;
                float fade = slotPos - startSlot;
                fade = Mathf.Min(fade, 1f);
                fade = Mathf.Max(fade, 0f);
                // On even slots the colour fades from white at fraction 0 to red at 1; on odd
                // slots it fades back from red to white, so the colour alternates every 0.4 s.
                if ((startSlot % 2) == 0)
                {
                    color = (Color.red * fade) + (Color.white * (1f - fade));
                }
                else
                {
                    color = (Color.white * fade) + (Color.red * (1f - fade));
                }
                // Caps red and alpha at 1 so the weighted sum never exceeds full intensity.
                color.r = Mathf.Min(color.r, 1f);
                color.a = Mathf.Min(color.a, 1f);
            }
            else
            {
                color = base.StatusColor;
            }
            // m_InvalidFrameCount rises once per Update while InvalidTime runs, so alpha is 0 on
            // every other counted frame, giving a blink.
            if ((this.InvalidTime > 0f) && ((this.m_InvalidFrameCount % 2) == 0))
            {
                color.a = 0f;
            }
            return color;
        }
    }

    public override float MiniHpHeight
    {
        get
        {
            return this.ImageParam.m_MiniHpHeight;
        }
    }

    /// <summary>
    /// Only the setter is overridden. After the facing changes, the shadow avatar is told through
    /// OnReturn.
    /// </summary>
    public override bool IsLeft
    {
        set
        {
            base.IsLeft = value;
            if (this.m_ShadowAvater != null)
            {
                this.m_ShadowAvater.OnReturn();
            }
        }
    }

    public override BattleDefine.REGION TargetRegion
    {
        get
        {
            return (BattleDefine.REGION.ENEMY | BattleDefine.REGION.ENEMY_GIMMICK);
        }
    }

    /// <summary>
    /// A shadow copy attacks only when its parent may, so both stop together.
    /// </summary>
    public override bool IsAttackEnable
    {
        get
        {
            if ((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER) && (this.m_ShadowAvaterParent != null))
            {
                return this.m_ShadowAvaterParent.IsAttackEnable;
            }
            return base.IsAttackEnable;
        }
    }

    /// <summary>
    /// Checked in priority order. A running InvalidTime gives ALL. A dash with DashInvalidTime left
    /// also gives ALL, unless the base value is DODGE. SUPER_ARMER is upgraded to RAID_SUPER_ARMER.
    /// Anything else passes through.
    /// </summary>
    public override BattleDefine.INVALID_TYPE Invalid
    {
        get
        {
            if (this.InvalidTime > 0f)
            {
                return BattleDefine.INVALID_TYPE.ALL;
            }
            BattleDefine.INVALID_TYPE invalid = base.Invalid;
            if (((invalid != BattleDefine.INVALID_TYPE.DODGE) && BattleDefine.CHARA_MODE_Extension.IsDash(this.m_Mode)) && (this.DashInvalidTime > 0f))
            {
                return BattleDefine.INVALID_TYPE.ALL;
            }
            if (invalid == BattleDefine.INVALID_TYPE.SUPER_ARMER)
            {
                return BattleDefine.INVALID_TYPE.RAID_SUPER_ARMER;
            }
            return invalid;
        }
    }

    /// <summary>
    /// True once a charge effect entry with a non-empty EffectId has played in the current charge.
    /// </summary>
    public override bool IsChargeEnd
    {
        get
        {
            return ((this.m_BattleChargeEffectData != null) && !string.IsNullOrEmpty(this.m_BattleChargeEffectData.EffectId));
        }
    }

    /// <summary>
    /// Gauge divided by max. Example: 150 of 200 gives 0.75; IsSuperSkillEnable needs 1 or more.
    /// </summary>
    public float SuperSkillGaugeRate
    {
        get
        {
            return (((float)this.m_SuperSkillGauge) / ((float)this.m_SuperSkillGaugeMax));
        }
    }

    public float SuperSkillGauge
    {
        get
        {
            return (float) this.m_SuperSkillGauge;
        }
    }

    public float SuperSkillGaugeMax
    {
        get
        {
            return (float) this.m_SuperSkillGaugeMax;
        }
    }

    public bool IsPauseSuperSKillGauge { get; set; }

    /// <summary>
    /// Reaches 1 at 10 s of cooldown and stays capped there, so an extended 20 s cooldown still
    /// reads 1. Example: 5 s gives 0.5.
    /// </summary>
    public float SwitchCoolTimeRate
    {
        get
        {
            return Mathf.Min((float) (this.m_SwitchCoolTime / 10f), (float) 1f);
        }
    }

    public float SwitchCoolTime
    {
        get
        {
            return this.m_SwitchCoolTime;
        }
    }

    /// <summary>
    /// Only outside coop. The cooldown reaches 20 only when UpdateBackGround's long cap applies, or
    /// after ChargeMax. SwitchBackGround uses this to choose SWITCH_IN2.
    /// </summary>
    public bool IsSwitchOver
    {
        get
        {
            if (!SQ_BattleCtrl.Instance.IsCoop)
            {
                return (this.m_SwitchCoolTime >= 20f);
            }
            return false;
        }
    }

    public bool IsTutorialSwitch { get; set; }

    /// <summary>
    /// False when dead, when game time is paused (delta 0) or when a super skill is forced.
    /// Otherwise true only if the current chain offers a super-skill-button condition.
    /// </summary>
    public bool CanSwitch
    {
        get
        {
            if ((base.IsDead || (SQ_BattleCtrl.Instance.GameDeltTime <= 0f)) || this.IsForceSuperSkill())
            {
                return false;
            }
            if (this.m_BattleChainData != null)
            {
                for (int i = 0; i < this.m_BattleChainData.NextConditionTypes.Length; i++)
                {
                    BattleDefine.CONDITION condition = this.m_BattleChainData.NextConditionTypes[i];
                    if (condition.IsSuperSkillButton())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public int ActiveCount
    {
        get
        {
            return this.m_ActiveCount;
        }
    }

    public BattleCharacterImageParam ImageParam { get; private set; }

    public BattleCharacterCutInParam CutInParam { get; private set; }

    public BattleCharacterCutInParam_FormChange CutInParamFormChange { get; private set; }

    /// <summary>
    /// Counts non-null slots; AllMaster sizes its array from this.
    /// </summary>
    public int EnableSkillNum
    {
        get
        {
            int count = 0;
            for (int i = 0; i < this.m_Skills.Length; i++)
            {
                if (this.m_Skills[i] != null)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public BattleSkill[] Skills
    {
        get
        {
            return this.m_Skills;
        }
    }

    /// <summary>
    /// Slot 0 is always the character skill after Init; Skill returns slot 1, or null if the array
    /// has one entry.
    /// </summary>
    public BattleSkill CharacterSkill
    {
        get
        {
            return this.m_Skills[0];
        }
    }

    public BattleSkill Skill
    {
        get
        {
            return ((this.m_Skills.Length <= 1) ? null : this.m_Skills[1]);
        }
    }

    /// <summary>
    /// Null while the index is -1; otherwise the skill whose master data drives the current motion.
    /// </summary>
    public BattleSkill CurrentSkill
    {
        get
        {
            return ((this.CurrentSkillindex < 0) ? null : this.m_Skills[this.CurrentSkillindex]);
        }
    }

    public bool IsBreak { get; private set; }

    /// <summary>
    /// Compares the base HpBarRate with GameConstPinchHpRate; StatusColor flashing and the pinch
    /// voice depend on it.
    /// </summary>
    public bool IsPinch
    {
        get
        {
            return (base.HpBarRate <= SQ_BattleCtrl.Instance.GameConstPinchHpRate);
        }
    }

    public bool IsPinchVoice { get; private set; }

    private float InvalidTime { get; set; }

    private float DashInvalidTime { get; set; }

    /// <summary>
    /// True only when the current chain can lead to ATTACK1; false without a chain.
    /// </summary>
    public bool CanFirstAttack
    {
        get
        {
            BattleChainData mBattleChainData = this.m_BattleChainData;
            if (mBattleChainData == null)
            {
                return false;
            }
            foreach (BattleDefine.CHARA_MODE iD in mBattleChainData.NextMotionIds)
            {
                if (iD == BattleDefine.CHARA_MODE.ATTACK1)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public BattleCommonThrow CommonThrow
    {
        get
        {
            return this.m_CommonThrow;
        }
    }

    public bool IsNpc
    {
        get
        {
            return ((base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC) || (base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC));
        }
    }

    /// <summary>
    /// ORIGINAL_COMBO lets any character type use skills in auto play; without it only NPC and
    /// PHOTON_NPC may.
    /// </summary>
    public bool IsNpcSkillEnable
    {
        get
        {
            if (base.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO))
            {
                return true;
            }
            return ((base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC) || (base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC));
        }
    }

    /// <summary>
    /// Requires both ORIGINAL_COMBO and being in a skill; auto play checks this before pressing the
    /// super-skill button.
    /// </summary>
    public bool IsNpcSuperSkillEnable
    {
        get
        {
            return (base.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO) && base.IsSkill);
        }
    }

    public BattleContinueLimitTimeCtrl ContinueLimitTimeCtrl
    {
        get
        {
            return this.m_ContinueLimitTimeCtrl;
        }
    }

    /// <summary>
    /// Remote players always count as coop damage; PHOTON_NPC counts only when this client is not
    /// the coop master.
    /// </summary>
    public bool IsDamageFromCoop
    {
        get
        {
            return ((base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER) || ((base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC) && !SVO.battle_coop_party.IsMasterClient));
        }
    }

    public override string MiniHpName
    {
        get
        {
            return this.m_MiniHpName;
        }
    }

    /// <summary>
    /// Benched characters never take input, whatever the base allows.
    /// </summary>
    protected override bool InputEnable
    {
        get
        {
            return (!this.IsSwitchOutFlag && base.InputEnable);
        }
    }

    /// <summary>
    /// Enemy chosen by auto play. It is cleared by ResetAutoTarget on each switch and by OnDestroy.
    /// </summary>
    private BattleCharacterBase AutoTarget { get; set; }

    /// <summary>
    /// NPC pause between combos. AutoCoolTime and AutoCoolTimeCount are both set to a random 1–2 s
    /// at a combo start, and the count is decremented each frame. Pressing attack zeroes
    /// AutoCoolTime, which lets the next pause start.
    /// </summary>
    private float AutoCoolTime { get; set; }

    private float AutoCoolTimeCount { get; set; }

    private bool IsCoolTimeAndAttackEnd
    {
        get
        {
            return (this.AutoCoolTime <= 0f);
        }
    }

    /// <summary>
    /// Time spent walking toward the current auto target. Exceeding
    /// GameConstPlayerAutoMoveLimitTime forces a new target search, and the count resets on
    /// retarget and on attack.
    /// </summary>
    private float AutoMoveTimeCount { get; set; }

    /// <summary>
    /// Game time when an NPC last saw the field player more than 1 unit ahead; used to keep the NPC
    /// walking briefly after waves end.
    /// </summary>
    private float AutoNextMapMoveStartTime { get; set; }

    /// <summary>
    /// Circle built in InitAutoData from the first attack's move X plus shape offset and its size.
    /// Auto play walks toward the point on it nearest the target.
    /// </summary>
    private BattleShape AutoAttackStartShape { get; set; }

    private BattleAttackData FirstAttackData { get; set; }

    private BattleMoveData FirstMoveData { get; set; }

    /// <summary>
    /// True for a PLAYER under an auto mode, an NPC, or a PHOTON_NPC when there is no coop party or
    /// this client is master, with IsDebugAutoEnable (which returns true) also required. Any
    /// berserk character is auto regardless.
    /// </summary>
    private bool IsAuto
    {
        get
        {
            return (((((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER) && (SQ_BattleCtrl.Instance.AutoMode != SQ_BattleCtrl.AUTO_MODE.NON)) || ((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC) || ((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC) && ((SVO.battle_coop_party == null) || SVO.battle_coop_party.IsMasterClient)))) && this.IsDebugAutoEnable) || this.IsBerserk);
        }
    }

    private bool IsBerserk
    {
        get
        {
            return ((this.Buff != null) && this.Buff.IsBuff(BattleDefine.BUFF_ID.BERSERK));
        }
    }

    private bool IsDebugAutoEnable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Rolled at each NPC combo start with probability GameConstPlayerAutoGorillaProba. When set,
    /// auto play attacks without checking homing range.
    /// </summary>
    private bool IsAutoGorillaAttack { get; set; }

    /// <summary>
    /// IsDamage from the previous auto frame; going from damaged to not damaged forces a new target
    /// search.
    /// </summary>
    private bool OldIsDamage { get; set; }

    public float TotalDamage { get; set; }

    public int SuperSkillCount { get; private set; }

    public int UseHealItemCount { get; private set; }

    public override bool IsResetOnChangeAnim
    {
        get
        {
            return false;
        }
    }

    public string AwardName
    {
        get
        {
            return this.m_AwardName;
        }
    }

    public Sprite AwardIcon
    {
        get
        {
            return this.m_AwardIcon;
        }
    }

    /// <summary>
    /// Coroutine that must run to completion before the character is usable. Each asset load is
    /// awaited by yielding until its callback sets a flag or reference. Order: award, status and
    /// buffs with their effects, mini-character animation, cut-ins, skill pre-init, base Init,
    /// gauge values, optional controllers, skill Init coroutines, then WAIT mode and m_IsInit.
    /// </summary>
    public IEnumerator Init(MonoBehaviour coroutineRoot, BattleCharacterBase.CHARACTER_TYPE charType, ushort unitId, CharaVO characterVo, CharaVO leaderVo, CharaVO friendVo, string userName, string awardId, IBattleInput input, int backGroundIndex, string chapter_id, string quest_id, Action<BattleCharacterBase> OnDeadEndEvent, long userid, List<CoopPlayerVO> playerVoList = null)
    {
        this.m_AttackTargetLayer = LayerMask.NameToLayer("BattleAttackToEnemy");
        // An empty userName leaves m_MiniHpName unset.
        if (!string.IsNullOrEmpty(userName))
        {
            this.m_MiniHpName = userName;
        }
        // A missing award record only logs an error; name and icon then stay unset and loading
        // continues.
        if (!awardId.IsNullOrNullStringOrEmpty())
        {
            award_mast_VO awardVo = award_mast_proxy.Get_award_mast_VO_From_Id(awardId);
            if (awardVo == null)
            {
                m_BaseDebug.LogError("称号 " + awardId + " の読み込みに失敗しました。");
            }
            else
            {
                this.m_AwardName = awardVo.award_name;
                bool isLoadFinished = false;
                // The callback stores the sprite even when it is null, then releases the wait loop
                // below, so a failed icon load cannot stall Init.
                ResourceUtil.LoadAwardMiniIconImage(awardId, delegate (Sprite sprite)
                {
                    if (sprite == null)
                    {
                        m_BaseDebug.LogError("称号 " + awardId + " のアイコンの読み込みに失敗しました。");
                    }
                    this.m_AwardIcon = sprite;
                    isLoadFinished = true;
                });
                while (!isLoadFinished)
                {
                    yield return null;
                }
            }
        }
        this.m_CharacterVo = characterVo;
        chara_special_skill_level_mast_VO charaSpecialVo = characterVo.m_chara_special_skill_level_mast_VO;
        string characterId = characterVo.chara_id;
        // The chara_type key is the literal "chara_type" followed by the master's type value; it
        // is passed later as one of the master keys.
        string chara_type = "chara_type" + ((characterVo != null) ? characterVo.m_chara_mast_VO.chara_type : string.Empty);
        string superSkillMotionId = (characterVo != null) ? charaSpecialVo.motion_id : string.Empty;
        // BattleStatus.Create builds the buff set from the character, leader, friend and optional
        // coop list. Buff effects are loaded before the model so later steps can rely on them.
        BattleStatus status = new BattleStatus();
        BattleBuff buff = status.Create(characterVo, leaderVo, friendVo, this, playerVoList);
        yield return base.StartCoroutine(SQ_BattleCtrl.Instance.EffectManager.LoadBuff(this, buff, BattleDefine.CACHE_FLAG.PLAYER));
        // GURENGAN_SLAYER additionally needs the "ExGuard" effect, which is preloaded and awaited
        // here.
        if ((buff != null) && buff.IsBuff(BattleDefine.BUFF_ID.GURENGAN_SLAYER))
        {
            bool isLoadFinished = false;
            SQ_BattleCtrl.Instance.EffectManager.LoadOne("ExGuard", delegate (BattleEffectBase BattleEffectBase)
            {
                isLoadFinished = true;
            });
            while (!isLoadFinished)
            {
                yield return null;
            }
        }
        SkeletonAnimation animPrefab = null;
        // The displayed model can differ per chapter and quest. This view_chara_id is used for the
        // mini character and both cut-ins, while the real chara_id stays the character's identity.
        string view_chara_id = battle_quest_chara_set_mast_Proxy.GetChangeCharaId(chapter_id, quest_id, this.m_CharacterVo.chara_id);
        ResourceUtil.LoadMiniChara(view_chara_id, delegate (GameObject obj)
        {
            animPrefab = obj.GetComponent<SkeletonAnimation>();
        });
        // Yields until the load callback has assigned the animation component.
        while (animPrefab == null)
        {
            yield return null;
        }

        if (animPrefab == null)
        {
            m_BaseDebug.LogError(view_chara_id + " の読み込みに失敗しました");
        }
        this.ImageParam = animPrefab.GetComponent<BattleCharacterImageParam>();
        if (this.ImageParam == null)
        {
            m_BaseDebug.LogError(view_chara_id + " の読み込みに失敗しました。　BattleCharacterImageParamがない");
        }
        // Every BattleBoneTrace object under the loaded animation object is destroyed. The
        // following yield lets Unity carry out the deferred Destroy before base Init uses the
        // object.
        BattleBoneTrace[] cacheDust = animPrefab.GetComponentsInChildren<BattleBoneTrace>();
        var il = 0;
        while (il < cacheDust.Length)
        {
            UnityEngine.Object.Destroy(cacheDust[il].gameObject);
            il++;
        }
        yield return null;
        // Cut-ins load only for PLAYER, PHOTON_PLAYER and PHOTON_NPC; other types keep CutInParam
        // null and skip both waits.
        if ((charType == BattleCharacterBase.CHARACTER_TYPE.PLAYER) || (charType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER) || (charType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC))
        {
            ResourceUtil.LoadCharaCutin(view_chara_id, delegate (GameObject obj)
            {
                this.CutInParam = obj.GetComponent<BattleCharacterCutInParam>();
                if (this.CutInParam == null)
                {
                    m_BaseDebug.LogError(view_chara_id + " のカットインの読み込みに失敗しました");
                }
                this.CutInParamFormChange = obj.GetComponent<BattleCharacterCutInParam_FormChange>();
            });
            // Yields until the callback has found BattleCharacterCutInParam on the loaded cut-in
            // object.
            while (this.CutInParam == null)
            {
                yield return null;
            }
            bool isCutInLoadFinished = false;
            ResourceUtil.LoadCutinCharaImage(view_chara_id, delegate (Texture2D tex)
            {
                if (tex == null)
                {
                    m_BaseDebug.LogError(view_chara_id + " の奥義カットインの読み込みに失敗しました");
                }
                else
                {
                    // The sprite covers the whole texture with its pivot at the bottom-left
                    // corner.
                    this.m_SuperSkillCutInSprite = Sprite.Create(tex, new Rect(0f, 0f, (float) tex.width, (float) tex.height), Vector2.zero);
                    if (this.m_SuperSkillCutInSprite == null)
                    {
                        m_BaseDebug.LogError(view_chara_id + " の奥義カットインの読み込みに失敗しました");
                    }
                }
                isCutInLoadFinished = true;
            });
            while (!isCutInLoadFinished)
            {
                yield return null;
            }
        }
        // Slot 0 always exists. Slot 1 is created only when the equip check passes and, in coop,
        // the skill is also available for the coop beta.
        this.m_Skills = new BattleSkill[2];
        this.m_Skills[0] = new BattleSkill();
        this.m_Skills[0].PreInit(characterVo.accessory_default, this);
        bool enableSkill = true;
        if (!characterVo.IsEquipSkillCheck())
        {
            enableSkill = false;
        }
        else if (SQ_BattleCtrl.Instance.IsCoop && !characterVo.IsEquipSkillAvailableForCoopBeta())
        {
            enableSkill = false;
        }
        if (enableSkill)
        {
            this.m_Skills[1] = new BattleSkill();
            // For the local PLAYER the accessory is re-resolved through SVO.accessory_list by its
            // unique id. Other types, or a failed lookup, use the slot's own accessory_vo.
            AccessoryVO el = SVO.accessory_list.GetAccessoryVOByUqid(characterVo.slot[0].accessory_vo.accessory_uqid);
            if ((charType != BattleCharacterBase.CHARACTER_TYPE.PLAYER) || (el == null))
            {
                el = characterVo.slot[0].accessory_vo;
            }
            this.m_Skills[1].PreInit(el, this);
        }
        // Base Init runs only when the chara master exists. The capsule radius feeds several size
        // arguments, one as radius*6, and a flag that is true only for a positive radius. The
        // string array passes character id, super-skill motion id, the chara_type key and fixed
        // "player" and "null" entries.
        if (characterVo.m_chara_mast_VO != null)
        {
            float radius = (this.m_BodyCollider as CapsuleCollider).radius;
            CharacterBaseInitArg characterBaseInitArg = new CharacterBaseInitArg();
            characterBaseInitArg.SetAll(charType, BattleDefine.REGION.PLAYER, unitId, characterVo.m_chara_mast_VO.chara_name, characterVo.level, status, buff, input, animPrefab.gameObject, null, BattleDefine.SHADER_TYPE.NORMAL, new string[]
            {
                    characterId,
                    superSkillMotionId,
                    chara_type,
                    "player",
                    "null"
            }, characterVo.chara_id, radius, radius, radius > 0f, radius, radius * 6f, 1f, this.m_Shadow.transform.localScale.x, characterVo.damage_move_weight, 1f, OnDeadEndEvent);
            this.Init(characterBaseInitArg);
        }
        else
        {
            m_BaseDebug.LogError(characterId + " のマスター読み込みに失敗しました");
        }
        // Gauge values are set after base Init because the SHADOW_SUPER_SKILL check reads
        // base.Buff; with that buff the gauge starts full, otherwise empty.
        this.UserId = userid;
        this.m_SwitchCoolTime = 10f;
        this.m_SuperSkillGaugeMax.Value = (float) characterVo.current_super_skill_max_charge;
        if (base.Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SUPER_SKILL))
        {
            this.m_SuperSkillGauge.Value = this.m_SuperSkillGaugeMax.Value;
        }
        else
        {
            this.m_SuperSkillGauge.Value = 0f;
        }
        this.m_SuperSkillPower.Value = characterVo.current_super_skill_power;
        this.m_SuperSkillRevision.Value = characterVo.current_super_skill_revision;
        this.m_SuperSkillBuffTime.Value = characterVo.current_super_skill_buff_time;
        // The instance lock controller exists only for the local PLAYER in coop; CheckCondition
        // and OnConditionChange skip it when null.
        if (SQ_BattleCtrl.Instance.IsCoop && (charType == BattleCharacterBase.CHARACTER_TYPE.PLAYER))
        {
            this.m_CoopSpecialSkillLockCtrl = new BattleCoopSpecialSkillLockCtrl();
            this.m_CoopSpecialSkillLockCtrl.Init(this);
        }
        // Every character attack with id 40100 through 40900 inclusive gets one shared BattleSkill
        // built by InitBySuperSkill.
        List<BattleAttackData> attackDataList = this.m_BattleMaster.m_BattleAttack.GetAll();
        BattleSkill skillData = new BattleSkill();
        skillData.InitBySuperSkill(this);
        for (int j = 0; j < attackDataList.Count; j++)
        {
            BattleAttackData atackData = attackDataList[j];
            if ((40100 <= atackData.Id) && (atackData.Id <= 40900))
            {
                atackData.SkillData = skillData;
            }
        }
        // Only the first effect flagged IsCopyLeaderSkillCharaAnim is handled. With no copied
        // leader id the character copies its own id; otherwise the other character's animation is
        // loaded and awaited.
        List<BattleEffectData> effectDataList = this.m_BattleMaster.m_BattleEffect.GetAll();
        int iii = 0;
        while (iii < effectDataList.Count)
        {
            if (effectDataList[iii].IsCopyLeaderSkillCharaAnim)
            {
                this.m_BattleCopyOtherCharaAnim = new BattleCopyOtherCharaAnim();
                string copyCharaId = this.m_BattleCopyOtherCharaAnim.GetCopiedLeaderSkillCharaID(this.Id);
                if (copyCharaId.IsNullOrNullStringOrEmpty())
                {
                    this.m_BattleCopyOtherCharaAnim.CopyCharaID = this.Id;
                }
                else
                {
                    yield return this.m_BattleCopyOtherCharaAnim.LoadMiniCharaAnim(copyCharaId);
                }
                break;
            }
            iii++;
        }
        // Skill Init coroutines run on coroutineRoot, not on this component, and are awaited in
        // slot order; slot 0 passes true and slot 1 false.
        yield return coroutineRoot.StartCoroutine(this.m_Skills[0].Init(this, this.m_BattleMaster.m_BattleVoice, true));
        if (enableSkill)
        {
            yield return coroutineRoot.StartCoroutine(this.m_Skills[1].Init(this, this.m_BattleMaster.m_BattleVoice, false));
        }
        // The wooden dummy controller exists only with WOODEN_DUMMY; Damage and ChargeMax forward
        // to it when present.
        if (base.m_Buff.IsBuff(BattleDefine.BUFF_ID.WOODEN_DUMMY))
        {
            this.m_WoodenDummyCtrl = new BattleWoodenDummyCtrl();
            this.m_WoodenDummyCtrl.Init(this);
        }
        this.m_ElementAttackBuffCtrl.Init(this);
        // Every character gets a shadow avatar; many Update, ModeChange and time-scale hooks
        // forward to it.
        this.m_ShadowAvater = new BattleShadowAvater();
        this.m_ShadowAvater.Init(this);
        // Common throw exists only for the local PLAYER that passes CheckThrowable; the
        // COMMON_THROW condition in CheckCondition depends on it.
        if ((charType == BattleCharacterBase.CHARACTER_TYPE.PLAYER) && this.CheckThrowable())
        {
            this.m_CommonThrow = new BattleCommonThrow();
            this.m_CommonThrow.Init(this);
        }
        // Only remote coop characters get a continue time limit controller; Update ticks it with
        // unpaused delta time.
        if (SQ_BattleCtrl.Instance.IsCoop && ((charType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER) || (charType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC)))
        {
            this.m_ContinueLimitTimeCtrl = new BattleContinueLimitTimeCtrl();
            this.m_ContinueLimitTimeCtrl.Init(this);
        }
        // A character started on the bench is flagged here, so the WAIT below is turned into
        // SWITCH_OUT by ModeChange.
        if (backGroundIndex >= 0)
        {
            this.m_IsSwitchOutFlag = true;
        }
        this.ModeChange(BattleDefine.CHARA_MODE.WAIT);
        this.m_IsInit = true;
    }

    /// <summary>
    /// Must run after this instance's Init has finished, because it copies loaded state. The target
    /// shares the same m_Skills array, VO and ImageParam objects, while gauge and cooldown values
    /// are copied. The parent link is set before base Init, and m_IsInit last.
    /// </summary>
    public void CopyInitForShadow(CharacterBaseInitArg arg, BattlePlayer target)
    {
        target.m_AttackTargetLayer = this.m_AttackTargetLayer;
        target.m_MiniHpName = this.m_MiniHpName;
        target.m_AwardName = this.m_AwardName;
        target.m_AwardIcon = this.m_AwardIcon;
        target.m_CharacterVo = this.m_CharacterVo;
        target.ImageParam = this.ImageParam;
        target.m_Skills = this.m_Skills;
        target.m_SwitchCoolTime = this.m_SwitchCoolTime;
        target.m_SuperSkillGaugeMax.Value = (float)this.m_SuperSkillGaugeMax;
        target.m_SuperSkillGauge.Value = (float)this.m_SuperSkillGauge;
        target.m_ShadowAvaterParent = this;
        target.Init(arg);
        target.NoGameTimeScale = this.NoGameTimeScale;
        target.PostInitAfterEffect();
        target.m_IsInit = true;
    }

    /// <summary>
    /// Throwable when the COMMON_THROW_POWER_UP revise value is positive, or when DEFAULT_THORWABLE
    /// is active.
    /// </summary>
    private bool CheckThrowable()
    {
        return ((this.CharacterVo.GetReviseValue(CharaReviseType.COMMON_THROW_POWER_UP) > 0f) || ((this.Buff != null) && this.Buff.IsBuff(BattleDefine.BUFF_ID.DEFAULT_THORWABLE)));
    }

    /// <summary>
    /// Auto data is built after base post-init, with attack 20015 as the first auto attack.
    /// </summary>
    public override void PostInitAfterEffect()
    {
        base.PostInitAfterEffect();
        this.InitAutoData(20015);
    }

    /// <summary>
    /// Attack and move data are looked up by id. If either is missing, the effects at that id are
    /// scanned for bullets, and data is built from each bullet's motion 100, so the last bullet
    /// wins. Without bullets the shape keeps its earlier value. Example: move X 1.5 and offset 0.5
    /// give 2.0 as the circle's second argument.
    /// </summary>
    private void InitAutoData(int firstAttackId = 20015)
    {
        this.FirstAttackData = this.GetAttackData(firstAttackId);
        this.FirstMoveData = this.m_BattleMove.Get(firstAttackId, 0f, 0f, 0f, 0f, 0f, 0f, this);
        if ((this.FirstAttackData != null) && (this.FirstMoveData != null))
        {
            this.AutoAttackStartShape = new BattleShape(BattleDefine.ATTACK_SHAPE.CIRCLE, (float)this.FirstMoveData.X + this.FirstAttackData.Shape.OffsetX, this.FirstAttackData.Shape.Width, this.FirstAttackData.Shape.Height);
        }
        else
        {
            List<BattleEffectData> datas = this.m_BattleEffect.GetDatas(firstAttackId, 99f, null, !SQ_BattleCtrl.Instance.IsCoop);
            for (int j = 0; j < datas.Count; j++)
            {
                if (datas[j].IsBullet)
                {
                    string[] motionIdArray = BattleBullet.GetMotionIdArray(datas[j].EffectId);
                    BattleMasterData masterData = BattleMasterData.Load(motionIdArray, null, null);
                    BattleMotionData motionData = masterData.m_BattleMotion.Get(100, 0f);
                    this.FirstAttackData = masterData.m_BattleAttack.GetEnableAttackData(motionData.AttackId);
                    this.FirstMoveData = masterData.m_BattleMove.Get(motionData.MoveId, 0f, 0f, 0f, 0f, 0f, 0f, this);
                    this.AutoAttackStartShape = new BattleShape(BattleDefine.ATTACK_SHAPE.CIRCLE, (float)this.FirstMoveData.X + this.FirstAttackData.Shape.OffsetX, this.FirstAttackData.Shape.Width, this.FirstAttackData.Shape.Height);
                }
            }
        }
    }

    /// <summary>
    /// When the animation object is already active, toggling it off and on re-runs its own disable
    /// and enable callbacks each time this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        if ((this.m_Anim != null) && this.m_Anim.gameObject.GetActive())
        {
            this.m_Anim.gameObject.SetActive(false);
            this.m_Anim.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// PreFinalize runs before base.OnDestroy; references are dropped afterwards, the continue
    /// controller is cleared, and the award icon sprite is released through MemUtil.
    /// </summary>
    protected override void OnDestroy()
    {
        this.PreFinalize();
        base.OnDestroy();
        this.m_Skills = null;
        this.m_BattleChargeEffectData = null;
        this.m_BattleChargeLoopEffectData = null;
        this.m_BattleChargeSeData = null;
        this.m_BattleChargeLoopSeData = null;
        this.m_CharacterVo = null;
        this.ImageParam = null;
        this.CutInParam = null;
        this.m_SuperSkillCutInSprite = null;
        this.AutoTarget = null;
        if (this.m_ContinueLimitTimeCtrl != null)
        {
            this.m_ContinueLimitTimeCtrl.Clear();
            this.m_ContinueLimitTimeCtrl = null;
        }
        MemUtil.SafeReleaseSprite(ref this.m_AwardIcon);
    }

    /// <summary>
    /// Also releases throw children held by each of this character's bullets.
    /// </summary>
    public override void ReleaseThrowChild()
    {
        base.ReleaseThrowChild();
        for (int i = 0; i < this.m_BulletList.Count; i++)
        {
            this.m_BulletList[i].ReleaseThrowChild();
        }
    }

    /// <summary>
    /// Destroys the animation event object, restores the "normal" skin, then resets and nulls every
    /// colour controller so no colour state outlives the character.
    /// </summary>
    public void PreFinalize()
    {
        BattleBillboard animEventObj = base.AnimEventObject;
        if (animEventObj != null)
        {
            UnityEngine.Object.Destroy(animEventObj);
        }
        base.SetAnimSkin(this.m_Anim, "normal");

        if (m_AnimColor != null)
        {
            for (int i = 0; i < this.m_AnimColor.Length; ++i)
            {
                if (this.m_AnimColor[i] != null)
                {
                    this.m_AnimColor[i].Reset();
                    this.m_AnimColor[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Full restore used on continue: HP, break, deadly and pinch-voice flags, switch cooldown at
    /// 20, a full super-skill gauge and buff charge. The mini HP UI then opens at the origin if the
    /// character is on the field, or just has its gauge reset otherwise.
    /// </summary>
    public override void ChargeMax()
    {
        base.Hp = base.MaxHp;
        this.IsBreak = false;
        base.IsDeadly = false;
        this.IsPinchVoice = false;
        base.OverWriteVoiceKey = null;
        this.m_SwitchCoolTime = 20f;
        this.ChargeMaxSuperSkillForContinue();
        base.Buff.ChargeMax();
        if (this.m_WoodenDummyCtrl != null)
        {
            this.m_WoodenDummyCtrl.ChargeMax(this.m_Buff);
        }
        // COUNT_BUFF is rebuilt from the summed COUNT_LIMIT_BUFF value, with duration -1. This
        // runs both before and after SHISHIOU_GUTS_PARGE is re-attached from the master buff list.
        if (base.Buff.IsBuff(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF))
        {
            base.Buff.DetachBuff(BattleDefine.BUFF_ID.COUNT_BUFF);
            base.Buff.AttachBuffFromID(BattleDefine.BUFF_ID.COUNT_BUFF, base.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF, 1f), -1f);
        }
        base.Buff.AttachTargetBuffFromList(this.CharacterVo.m_chara_mast_VO.buff, BattleDefine.BUFF_ID.SHISHIOU_GUTS_PARGE);
        if (base.Buff.IsBuff(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF))
        {
            base.Buff.DetachBuff(BattleDefine.BUFF_ID.COUNT_BUFF);
            base.Buff.AttachBuffFromID(BattleDefine.BUFF_ID.COUNT_BUFF, base.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF, 1f), -1f);
        }
        bool isOnField = false;
        int i = 0;
        while (i < SQ_BattleCtrl.Instance.FieldPlayers.Count)
        {
            if (SQ_BattleCtrl.Instance.FieldPlayers[i] == this)
            {
                isOnField = true;
                break;
            }
            i++;
        }
        if (isOnField)
        {
            BattleUiMiniHp.Open();
            BattleUiMiniHp.Show(new Vector3?(Vector3.zero));
        }
        else
        {
            BattleUiMiniHp.m_HpGauge.Reset(this);
        }
    }

    /// <summary>
    /// Returns the character to its start-of-battle state for a retry. HP, counters, cooldown (10)
    /// and gauge (0) are reset, and every skill is charged.
    /// </summary>
    public void ParamResetForRetry()
    {
        base.Hp = base.MaxHp;
        this.IsBreak = false;
        base.IsDeadly = false;
        this.IsPinchVoice = false;
        base.OverWriteVoiceKey = null;
        this.m_ActiveCount = 0;
        this.SuperSkillCount = 0;
        this.UseHealItemCount = 0;
        this.TotalDamage = 0f;
        this.AutoNextMapMoveStartTime = 0f;
        this.m_SwitchCoolTime = 10f;
        this.m_SuperSkillGauge.Value = 0f;
        for (int i = 0; i < this.m_Skills.Length; i++)
        {
            if (this.m_Skills[i] != null)
            {
                this.m_Skills[i].ChargeMax();
            }
        }
        // Iterating a copy keeps the loop valid even if OnChildEffectDelete edits m_ChildEffects;
        // the original is cleared afterwards.
        List<BattleEffectBase> childEffects = new List<BattleEffectBase>(this.m_ChildEffects);
        for (int j = 0; j < childEffects.Count; j++)
        {
            if (childEffects[j] != null)
            {
                this.OnChildEffectDelete(childEffects[j]);
                childEffects[j] = null;
            }
        }
        this.m_ChildEffects.Clear();
        this.m_Buff.DetachBuffOnDeadEnd();
        // The current player re-enters with START_WAVE_IN, others with WAIT. This happens before
        // the buff list is cleared and rebuilt.
        if (this == SQ_BattleCtrl.Instance.Player)
        {
            this.ModeChange(BattleDefine.CHARA_MODE.START_WAVE_IN);
        }
        else
        {
            this.ModeChange(BattleDefine.CHARA_MODE.WAIT);
        }
        this.m_Buff.BuffList.Clear();
        // A new status and buff set are created from battle_party, its leader and the helper
        // character if any, with no coop list, and they replace m_Buff and m_Status.
        CharaVO chara = SVO.battle_party.GetByID(this.Id);
        CharaVO leaderChara = SVO.battle_party.leader_chara;
        CharaVO friendChara = (SVO.battle_helper != null) ? SVO.battle_helper.m_HelperChara : null;
        BattleStatus status = new BattleStatus();
        BattleBuff buff = status.Create(chara, leaderChara, friendChara, this, null);
        this.m_Buff = buff;
        this.m_Status = status;
        this.Buff.ChargeMax();
        BattleUiMiniHp.m_HpGauge.Reset(this);
        BattleUiMiniHp.m_Buff.ResetBuff();
        // Only the current player stays active; its active count becomes 1 after the reset above.
        // Others are hidden and close the mini HP UI.
        bool isPlayer = (this == SQ_BattleCtrl.Instance.Player);
        base.gameObject.SetActive(isPlayer);
        if (!isPlayer)
        {
            BattleUiMiniHp.Close();
        }
        else
        {
            this.m_ActiveCount++;
        }
        // The shadow avatar is ended and its player object hidden so no copy survives into the
        // retry.
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.End();
            if (this.m_ShadowAvater.ShadowPlayer != null)
            {
                this.m_ShadowAvater.ShadowPlayer.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Per-frame order: skip until init, then coop lock and shadow pre-update, auto input synthesis
    /// and switching. Next come skill recharge, NPC fall recovery, charge effects, controllers,
    /// reversal, invalid timers, base.Update, BODY_FRYING bob, charge reset and shadow post-update.
    /// A switch that fails returns early and skips the rest.
    /// </summary>
    public override void Update()
    {
        if (!this.m_IsInit)
        {
            return;
        }
        if (this.m_CoopSpecialSkillLockCtrl != null)
        {
            this.m_CoopSpecialSkillLockCtrl.Update();
        }
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.OnPreUpdate();
        }
        // Human input is cleared each frame for NPCs and berserk characters; the 999 last-press
        // time marks attack as not recently pressed. Only the auto logic below drives them.
        if (((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC) || (this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC)) || this.IsBerserk)
        {
            this.m_Input.IsAttackButtonPressNow = false;
            this.m_Input.AttackButtonLastPressTime = 999f;
            this.m_Input.StickInput = Vector2.zero;
        }
        // Auto play runs only for auto characters that are on the field, not switching in, not in
        // an event, and while game time advances.
        if (((this.IsAuto && !this.IsSwitchOutFlag) && (!base.IsSwitchIn && !SQ_BattleCtrl.Instance.IsEvent)) && (SQ_BattleCtrl.Instance.GameDeltTime > 0f))
        {
            bool isOriginalComboFlag = this.m_Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO);
            bool canAttack = false;
            bool canNextCommonAttack = false;
            bool canAttack_1_1 = true;
            bool canStickMoveChange = false;
            // Scans the current chain. An ON_ATTACK or HOLD_ATTACK condition sets canAttack, and
            // if it leads to ATTACK1 it also sets canNextCommonAttack. A STICK condition sets
            // canStickMoveChange. canAttack_1_1 is true, so the facing test below never blocks.
            if (this.m_BattleChainData != null)
            {
                for (int i = 0; i < this.m_BattleChainData.NextConditionTypes.Length; i++)
                {
                    BattleDefine.CONDITION condition = this.m_BattleChainData.NextConditionTypes[i];
                    if ((condition == BattleDefine.CONDITION.ON_ATTACK) || (condition == BattleDefine.CONDITION.HOLD_ATTACK))
                    {
                        canAttack = true;
                        if (this.m_BattleChainData.NextMotionIds[i] == BattleDefine.CHARA_MODE.ATTACK1)
                        {
                            canNextCommonAttack = true;
                        }
                    }
                    if (condition == BattleDefine.CONDITION.STICK)
                    {
                        canStickMoveChange = true;
                    }
                }
            }
            // NPCs skip enemies below GameConstPlayerAutoNoTargetHpRate; the 1.1 upper bound keeps
            // every rate up to full HP eligible.
            float minTargetHp = this.IsNpc ? SQ_BattleCtrl.Instance.GameConstPlayerAutoNoTargetHpRate : 0f;
            float maxTargetHp = this.IsNpc ? 1.1f : 1.1f;
            float minBossTargetHp = 0f;
            // Bosses below 10% HP are skipped by NPCs while any non-boss enemy is still alive.
            if (this.IsNpc)
            {
                for (int j = 0; j < SQ_BattleCtrl.Instance.Map.Enemies.Count; j++)
                {
                    if (!SQ_BattleCtrl.Instance.Map.Enemies[j].IsBossEnemy && !SQ_BattleCtrl.Instance.Map.Enemies[j].IsDead)
                    {
                        minBossTargetHp = 0.1f;
                        break;
                    }
                }
            }
            // Keeps the last hit wall that is valid and lies ahead in the move direction. Example:
            // wall at x 5, self at x 3, MoveSign 1 gives 2 >= 0, so it counts.
            BattleCharacterBase hittingWall = null;
            for (int w = 0; w < base.BodyCollider.HitWalls.Count; w++)
            {
                BattleCharacterBase wall = base.BodyCollider.HitWalls[w].Parent;
                if ((wall == null) || wall.IsAllInvalid || (((wall.transform.position.x - base.transform.position.x) * this.MoveSign) < 0f))
                {
                    continue;
                }
                hittingWall = wall;
            }
            // Retargets when there is no target, when the homing target is the last hit but not
            // the auto target, or on recovery from damage. It also retargets when the target is
            // dead, down or untargetable, or airborne in damage with only a common attack
            // available. HP thresholds, the move time limit and a blocking wall also trigger a new
            // search.
            if ((this.AutoTarget == null) ||
                ((this.m_HomingTarget != null) && (this.m_HomingTarget == this.m_LastTarget) && (this.AutoTarget != this.m_HomingTarget)) ||
                (this.OldIsDamage && !this.IsDamage) ||
                this.AutoTarget.IsDead || this.AutoTarget.IsDown || !this.AutoTarget.IsTargetable() ||
                (canNextCommonAttack && this.AutoTarget.IsDamage && this.AutoTarget.IsAir && (!this.IsNpcSkillEnable || (!this.IsSkillEnable(0) && !this.IsSkillEnable(1)))) ||
                ((this.AutoTarget.Hp / this.AutoTarget.MaxHp) < minTargetHp) ||
                (this.AutoTarget.IsBossEnemy && ((this.AutoTarget.Hp / this.AutoTarget.MaxHp) < minBossTargetHp)) ||
                (this.AutoMoveTimeCount > SQ_BattleCtrl.Instance.GameConstPlayerAutoMoveLimitTime) || (hittingWall != null))
            {
                // The filter rejects invalid, downed, untargetable or HYPER_ARMER enemies, and
                // ones outside the HP range. Airborne damaged enemies are rejected when attack is
                // chainable without ORIGINAL_COMBO. Plain gimmicks are rejected unless they are
                // the blocking wall, a fake clone or a battle-condition gimmick. Gimmicks must lie
                // inside the move area.
                this.AutoTarget = BattleUtili.FindTarget(base.transform.position, 99f, 0f, 180f, BattleDefine.REGION.ENEMY | BattleDefine.REGION.ENEMY_GIMMICK, false, delegate (BattleCharacterBase enemy)
                {
                    if (enemy.IsAllInvalid)
                    {
                        return false;
                    }
                    if (enemy.IsAir && enemy.IsDamage && canAttack && !isOriginalComboFlag)
                    {
                        return false;
                    }
                    if (enemy.IsDown)
                    {
                        return false;
                    }
                    if (!enemy.IsFakeClone && (hittingWall != enemy) && !enemy.IsBattleConditionGimmick && (enemy.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK))
                    {
                        return false;
                    }
                    if (!enemy.IsTargetable())
                    {
                        return false;
                    }
                    if ((enemy.Buff != null) && enemy.Buff.IsBuff(BattleDefine.BUFF_ID.HYPER_ARMER))
                    {
                        return false;
                    }
                    float hpRate = enemy.Hp / enemy.MaxHp;
                    if (!(minTargetHp <= hpRate))
                    {
                        return false;
                    }
                    if (enemy.IsBossEnemy && !(minBossTargetHp <= hpRate))
                    {
                        return false;
                    }
                    if (!(hpRate < maxTargetHp))
                    {
                        return false;
                    }
                    return !(enemy is BattleGimmick) || SQ_BattleCtrl.Instance.Map.IsInMoveArea(enemy.transform.position);
                });
                // A fresh search restarts the walk timer, even if the same enemy is picked again.
                this.AutoMoveTimeCount = 0f;
            }
            this.OldIsDamage = this.IsDamage;
            bool isAutoAttackFirstCommonAttackTiming = false;
            // An NPC whose cooldown is over and whose chain can start ATTACK1 begins a new pause
            // before its next combo.
            if ((this.IsCoolTimeAndAttackEnd && this.IsNpc) && (this.m_BattleChainData != null))
            {
                for (int k = 0; k < this.m_BattleChainData.NextMotionIds.Length; k++)
                {
                    if (this.m_BattleChainData.NextMotionIds[k] == BattleDefine.CHARA_MODE.ATTACK1)
                    {
                        isAutoAttackFirstCommonAttackTiming = true;
                        break;
                    }
                }
            }
            if (isAutoAttackFirstCommonAttackTiming)
            {
                // Both values get the same random draw; example: 1.4 gives a 1.4 s count and a
                // non-zero AutoCoolTime that blocks a new pause until attack is pressed.
                this.AutoCoolTimeCount = this.AutoCoolTime = UnityEngine.Random.Range(1f, 2f);
                this.IsAutoGorillaAttack = UnityEngine.Random.Range(0f, 1f) < SQ_BattleCtrl.Instance.GameConstPlayerAutoGorillaProba;
            }
            else if (((this.AutoCoolTimeCount > 0f) && this.IsNpc) && !SQ_BattleCtrl.Instance.Map.IsAllWaveEnd)
            {
                // Taking damage cuts the pause short. The count drops to 0 so the attack branch
                // runs next frame, while AutoCoolTime 1 stops a new pause until attack is pressed.
                this.AutoCoolTimeCount -= SQ_BattleCtrl.Instance.GameDeltTime;
                if (this.IsDamage)
                {
                    this.AutoCoolTime = 1f;
                    this.AutoCoolTimeCount = 0f;
                }
            }
            else if ((this.AutoTarget != null) && (this.m_BattleChainData != null))
            {
                // nearPos is the point on the attack-start circle nearest the target;
                // autoAttackStick is the x/z offset from the character to it.
                BattleShape shape = this.AutoAttackStartShape;
                Vector3 nearPos = BattleCollisionUtil.GetNearPos(base.transform.position, shape, this.AutoTarget.transform.position);
                Vector2 autoAttackStick = new Vector2((float)(nearPos.x - base.transform.position.x), (float)(nearPos.z - base.transform.position.z));
                // Nothing is synthesized on a frame that already has input.
                if (!this.m_Input.IsAnyInput)
                {
                    bool isSameDirection = ((this.AutoTarget.transform.position.x - base.transform.position.x) * ((float)this.MoveSign)) >= 0f;
                    bool isSkill = this.IsSkill;
                    if (isOriginalComboFlag)
                    {
                        isSkill = false;
                    }
                    // Attacks when not in a skill and either the gorilla roll is set or the first
                    // attack can home onto the target. A held throw child in a kogitune-throw mode
                    // also attacks.
                    if ((!isSkill && (this.IsAutoGorillaAttack || ((canAttack_1_1 || isSameDirection) && ((this.FirstMoveData != null) && this.CheckHomingRange(this.AutoTarget, this.FirstMoveData, this.FirstAttackData))))) ||
                        ((this.ThrowChild != null) && BattleDefine.CHARA_MODE_Extension.IsKogituneThrow(this.m_Mode)))
                    {
                        // With attack chainable it presses attack and clears the pause and walk
                        // timers; otherwise it tries the super skill, then the skill buttons.
                        if (canAttack)
                        {
                            this.m_Input.IsAttackButtonPressNow = true;
                            this.m_Input.AttackButtonLastPressTime = 0f;
                            this.AutoCoolTime = 0f;
                            this.AutoMoveTimeCount = 0f;
                        }
                        else
                        {
                            bool anyButtonPressed = false;
                            // The super skill is pressed only if the ORIGINAL_COMBO and skill
                            // conditions hold, the gauge allows it and the chain maps
                            // ON_SUPER_SKILL to something other than WAIT, which marks "absent".
                            if ((this.IsNpcSuperSkillEnable && this.IsSuperSkillEnable()) && (this.m_BattleChainData.GetContainsMotionId(BattleDefine.CONDITION.ON_SUPER_SKILL) != BattleDefine.CHARA_MODE.WAIT))
                            {
                                this.m_Input.SuperSkillButtonLastPressTime = 0f;
                                anyButtonPressed = true;
                            }
                            if (!anyButtonPressed)
                            {
                                // For each ON_SKILL_ANY condition, presses the button of the first
                                // slot with a count above 0; buttonIndex equals the slot index,
                                // null slots included.
                                for (int j = 0; j < this.m_BattleChainData.NextConditionTypes.Length; j++)
                                {
                                    BattleDefine.CONDITION condition = this.m_BattleChainData.NextConditionTypes[j];
                                    if (this.IsNpcSkillEnable && (condition == BattleDefine.CONDITION.ON_SKILL_ANY))
                                    {
                                        int buttonIndex = 0;
                                        for (int k = 0; k < this.m_Skills.Length; k++)
                                        {
                                            BattleSkill skill = this.m_Skills[k];
                                            if ((skill != null) && (skill.SkillCount > 0))
                                            {
                                                this.m_Input.SetSkillButton(buttonIndex);
                                                break;
                                            }
                                            buttonIndex++;
                                        }
                                    }
                                }
                            }
                        }
                        // When acting, the stick points straight at the target rather than at the
                        // near point.
                        autoAttackStick = new Vector2((float)(this.AutoTarget.transform.position.x - base.transform.position.x), (float)(this.AutoTarget.transform.position.z - base.transform.position.z));
                        this.m_Input.StickInput = autoAttackStick.normalized;
                    }
                    else if (autoAttackStick.sqrMagnitude < 0.64000005f)
                    {
                        // Within 0.8 units of the near point (0.64 is 0.8 squared), the character
                        // only turns toward the target instead of walking.
                        autoAttackStick = new Vector2((float)(this.AutoTarget.transform.position.x - base.transform.position.x), (float)(this.AutoTarget.transform.position.z - base.transform.position.z));
                        this.m_Input.StickInput = autoAttackStick.normalized;
                    }
                    else if (!this.IsSkill && !this.IsSuperSkill)
                    {
                        // Walks only outside common attacks, or when the chain accepts a stick
                        // change. It follows the nav mesh toward nearPos when one exists and adds
                        // to the walk timer.
                        if (!this.IsCommonAttack || canStickMoveChange)
                        {
                            this.AutoMoveTimeCount += SQ_BattleCtrl.Instance.GameDeltTime;
                            if (this.m_NavMesh != null)
                            {
                                this.m_Input.StickInput = this.m_NavMesh.UpdateAndGetAngle(nearPos);
                            }
                            else
                            {
                                this.m_Input.StickInput = autoAttackStick.normalized;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no target or chain, the character auto-walks in the scroll direction once
                // all waves are over, provided the stick is idle.
                bool isAutoWalk = (this.m_Input.StickInput == Vector2.zero) && SQ_BattleCtrl.Instance.Map.IsAllWaveEnd;
                bool isReverseScroll = SQ_BattleCtrl.Instance.Map.BattleStageParam.m_ReverseScroll;
                float sign = !isReverseScroll ? 1f : -1f;
                // An NPC keeps walking while the field player is more than 1 unit ahead and for
                // 0.5 s after. Example: the player comes within 1 unit at time 10, and the NPC
                // stops at 10.5.
                if (this.IsNpc && isAutoWalk)
                {
                    if (((SQ_BattleCtrl.Instance.Player.transform.position.x - base.transform.position.x) * sign) > 1f)
                    {
                        this.AutoNextMapMoveStartTime = SQ_BattleCtrl.Instance.GameTime;
                    }
                    float autoMoveElapsed = SQ_BattleCtrl.Instance.GameTime - this.AutoNextMapMoveStartTime;
                    isAutoWalk = autoMoveElapsed < 0.5f;
                }
                if (isAutoWalk)
                {
                    // Probes 1 unit ahead. If a wall blocks the way while facing forward, free
                    // lanes are searched upward, then downward, in 1-unit z steps inside MoveArea.
                    Vector3 checkPos = base.transform.position + new Vector3(sign, 0f, 0f);
                    bool isLaneFound = false;
                    if (this.MoveSign == ((int)sign))
                    {
                        if (((!isReverseScroll) ? this.IsRightWall : this.IsLeftWall) || (SQ_BattleCtrl.Instance.Map.SearchUnbreakableWall(checkPos, base.BodyCollider.BodySize) != null))
                        {
                            Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
                            for (float laneZ = base.transform.position.z + 1f; laneZ < moveArea.yMax; laneZ += 1f)
                            {
                                checkPos.z = laneZ;
                                if (SQ_BattleCtrl.Instance.Map.SearchUnbreakableWall(checkPos, base.BodyCollider.BodySize) == null)
                                {
                                    // Upward candidates always lie above the current z, so the
                                    // stick gets +1; downward ones give -1.
                                    this.m_Input.StickInput = new Vector2(0f, (float)((laneZ >= base.transform.position.z) ? 1 : -1));
                                    isLaneFound = true;
                                    break;
                                }
                            }
                            for (float laneZ = base.transform.position.z - 1f; (laneZ > moveArea.yMin) && !isLaneFound; laneZ -= 1f)
                            {
                                checkPos.z = laneZ;
                                if (SQ_BattleCtrl.Instance.Map.SearchUnbreakableWall(checkPos, base.BodyCollider.BodySize) == null)
                                {
                                    this.m_Input.StickInput = new Vector2(0f, (float)((laneZ >= base.transform.position.z) ? 1 : -1));
                                    isLaneFound = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!isLaneFound)
                    {
                        // With no blocking or no free lane found, it simply pushes forward.
                        this.m_Input.StickInput = new Vector2(sign, 0f);
                    }
                }
            }
        }
        // Switching applies only to the current field player. On force-lose maps, or when changes
        // are disabled, a dead-end character returns here and skips the rest of Update.
        if (this == SQ_BattleCtrl.Instance.Player)
        {
            if (this.IsDeadEnd && (SQ_BattleCtrl.Instance.Map.CurrentMapParam != null) && SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ForceLoseBattle)
            {
                return;
            }
            if (this.IsDeadEnd && SQ_BattleCtrl.Instance.IsDisableChange)
            {
                return;
            }
            // Checks both bench slots for a press within ScaledPreInputTime. A slot is taken only
            // when its rate has reached 1; a press on a slot that isn't ready plays se028 while
            // still held.
            if (this.CanSwitch || this.IsDeadEnd)
            {
                int switchIndex = -1;
                for (int slot = 0; slot < 2; slot++)
                {
                    if (this.m_Input.CharacterSwitchLastPressTime(slot) < SQ_BattleCtrl.Instance.ScaledPreInputTime)
                    {
                        if (SQ_BattleCtrl.Instance.BackGroundPlayers[slot].SwitchCoolTimeRate >= 1f)
                        {
                            switchIndex = slot;
                            SVO.m_QuestRegisterBattleVO.m_UseSwitchButtonCount++;
                            this.m_Input.ResetCharacterSwitchButtonLastPress(slot);
                            break;
                        }
                        if (this.m_Input.IsCharacterSwitchButtonPressNow(slot))
                        {
                            SQ_BattleCtrl.Instance.SoundManager.PlaySe2D("se028", 1f, 1f);
                        }
                    }
                }
                // A dead-end character calls SwitchPlayer even with index -1. A negative result
                // ends this Update before base.Update runs.
                if ((switchIndex >= 0) || this.IsDeadEnd)
                {
                    this.ReleaseThrowChild();
                    if (SQ_BattleCtrl.Instance.SwitchPlayer(switchIndex) < 0)
                    {
                        return;
                    }
                }
            }
        }
        // Skill recharge runs for the field player and NPCs, only while alive, with skills loaded
        // and outside events.
        if ((this == SQ_BattleCtrl.Instance.Player) || ((this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC) || (this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC)))
        {
            if (!this.IsDead && (this.m_Skills != null) && !SQ_BattleCtrl.Instance.IsEvent)
            {
                // In SKILL_RECOVERY_SPEED_UP mode, FLOWER_CHARGE stacks are popped once per frame
                // and divided by 100. Every skill gets the same charge; example: a sum of 50 adds
                // 0.5.
                float flowerCharge = 0f;
                if (base.Mode == BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP)
                {
                    flowerCharge = this.m_Buff.PopBuffIntervalStackParamSum(BattleDefine.BUFF_ID.FLOWER_CHARGE) / 100f;
                }
                for (int i = 0; i < this.m_Skills.Length; i++)
                {
                    BattleSkill skill = this.m_Skills[i];
                    if (skill != null)
                    {
                        float readBookRate = 1f;
                        if (base.Mode == BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP)
                        {
                            readBookRate = this.m_Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.READ_BOOK, 1f);
                        }
                        skill.ChargeNum(flowerCharge);
                        // Slot 0 scales by CHARACTER_SKILL_GAUGE_RATEUP and others by
                        // SKILL_GAUGE_RATEUP, both also by READ_BOOK. Example: delta 0.016, rate
                        // 1.5, book 1 advances 0.024.
                        if (skill == this.CharacterSkill)
                        {
                            float buffParamSumMul = this.m_Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.CHARACTER_SKILL_GAUGE_RATEUP, 1f);
                            skill.UpdateLocal(SQ_BattleCtrl.Instance.GameDeltTime * buffParamSumMul * readBookRate);
                        }
                        else
                        {
                            float skillRateUp = this.m_Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SKILL_GAUGE_RATEUP, 1f);
                            skill.UpdateLocal(SQ_BattleCtrl.Instance.GameDeltTime * skillRateUp * readBookRate);
                        }
                    }
                }
            }
        }
        // An NPC that has finished falling returns to InitialStagePos in WAIT, and its nav mesh
        // agent is warped there too.
        if (this.IsNpc && this.IsFallEnd)
        {
            ModeChange(BattleDefine.CHARA_MODE.WAIT);
            base.transform.position = this.InitialStagePos;
            if (this.m_NavMesh != null)
            {
                this.m_NavMesh.Warp(this.InitialStagePos, false);
            }
        }
        // A revise value of 0 or less means that charge stage is still locked.
        bool isChargeCancelable = this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_CHARGE_ATTACK) <= 0f;
        bool isChargeMode2Cancelable = this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_CHARGE_ATTACK2) <= 0f;
        bool isChargeEffectEnable = true;
        if (!this.CheckExceptionsForCharge())
        {
            isChargeEffectEnable = false;
        }
        // While the first charge stage is locked, a motion with charge effect 20012 or 20033 has
        // its held attack input erased, so no charge can build.
        if ((isChargeCancelable && (this.m_BattleMotionData != null)) && ((this.m_BattleMotionData.ChargeEffectId == 20012) || (this.m_BattleMotionData.ChargeEffectId == 20033)))
        {
            this.m_Input.AttackButtonPressTime = 0f;
            this.m_Input.AttackButtonLastPressTime = 999f;
            this.m_Input.IsAttackButtonPress = false;
            isChargeEffectEnable = false;
        }
        if ((isChargeMode2Cancelable && (this.m_BattleMotionData != null)) && (this.m_BattleMotionData.ChargeEffectId == 20036))
        {
            isChargeEffectEnable = false;
        }
        // Remote players never show charge effects locally.
        if (this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER)
        {
            isChargeEffectEnable = false;
        }
        // The loop effect is timed from m_ChargeEffectLastTime and does not check
        // isChargeEffectEnable. When no entry exists at that time, the threshold jumps to the
        // current press time and the played data is cleared, so the loop restarts.
        if ((this.m_Input.AttackButtonPressTime > this.m_ChargeEffectLastTime) && (this.m_BattleMotionData.ChargeLoopEffectId > 0))
        {
            float loopTime = this.m_Input.AttackButtonPressTime - this.m_ChargeEffectLastTime;
            List<BattleEffectData> datas = this.m_BattleEffect.GetDatas(this.m_BattleMotionData.ChargeLoopEffectId, loopTime, this.m_BattleChargeLoopEffectData, !SQ_BattleCtrl.Instance.IsCoop);
            for (int i = 0; i < datas.Count; i++)
            {
                BattleEffectData effectData = datas[i];
                if (this.m_BattleChargeLoopEffectData != effectData)
                {
                    this.PlayEffect(effectData, loopTime, false);
                    this.m_BattleChargeLoopEffectData = effectData;
                }
            }
            List<BattleSeData> seDatas = this.m_BattleSe.GetDatas(this.m_BattleMotionData.ChargeLoopEffectId, loopTime, this.m_BattleChargeLoopSeData);
            for (int i = 0; i < seDatas.Count; i++)
            {
                BattleSeData seData = seDatas[i];
                if (this.m_BattleChargeLoopSeData != seData)
                {
                    this.m_BattleChargeLoopSeData = seData;
                    this.PlaySe(seData);
                }
            }
            if (datas.Count <= 0)
            {
                this.m_ChargeEffectLastTime = this.m_Input.AttackButtonPressTime;
                this.m_BattleChargeLoopEffectData = null;
                this.m_BattleChargeLoopSeData = null;
            }
        }
        // The main charge effect is timed from the press time captured on entering the motion, and
        // each stage entry and its SE play once.
        if (((this.m_Input.AttackButtonPressTime > this.m_ChargeEffectLastTime) && (this.m_BattleMotionData.ChargeEffectId > 0)) && isChargeEffectEnable)
        {
            float chargeTime = this.m_Input.AttackButtonPressTime - this.m_ChargeEffectStartPressTime;
            List<BattleEffectData> effectDatas = this.m_BattleEffect.GetDatas(this.m_BattleMotionData.ChargeEffectId, chargeTime, this.m_BattleChargeEffectData, !SQ_BattleCtrl.Instance.IsCoop);
            for (int i = 0; i < effectDatas.Count; i++)
            {
                BattleEffectData item = effectDatas[i];
                if (this.m_BattleChargeEffectData != item)
                {
                    this.PlayEffect(item, chargeTime, false);
                    this.m_BattleChargeEffectData = item;
                }
            }
            List<BattleSeData> seDatas = this.m_BattleSe.GetDatas(this.m_BattleMotionData.ChargeEffectId, chargeTime, this.m_BattleChargeSeData);
            for (int i = 0; i < seDatas.Count; i++)
            {
                BattleSeData seData = seDatas[i];
                if (this.m_BattleChargeSeData != seData)
                {
                    this.PlaySe(seData);
                    this.m_BattleChargeSeData = seData;
                }
            }
        }
        if (this.m_CommonThrow != null)
        {
            this.m_CommonThrow.Update();
        }
        if (this.m_ContinueLimitTimeCtrl != null)
        {
            this.m_ContinueLimitTimeCtrl.Update(SQ_BattleCtrl.Instance.GameDeltTimeNoPause);
        }
        // Pressing attack while in damage plays effect 20300 once per damage data and consumes the
        // press by setting the last press to 999.
        if (this.IsDamage)
        {
            if (this.m_Input.IsAttackButtonPressNow && (this.m_ReversalAttackData != this.m_DamageData))
            {
                this.m_ReversalAttackData = this.m_DamageData;
                List<BattleEffectData> reversalEffectDatas = this.m_BattleEffect.GetDatas(20300, 0f, null, !SQ_BattleCtrl.Instance.IsCoop);
                for (int i = 0; i < reversalEffectDatas.Count; i++)
                {
                    BattleEffectData effectData = reversalEffectDatas[i];
                    this.PlayEffect(effectData, 0f, false);
                }
                this.m_Input.AttackButtonLastPressTime = 999f;
            }
        }
        else
        {
            this.m_ReversalAttackData = null;
        }
        // InvalidTime drains with the character's own delta, and each draining frame feeds the
        // StatusColor blink.
        if (this.InvalidTime > 0f)
        {
            this.InvalidTime -= base.GameDeltaTime;
            this.m_InvalidFrameCount++;
        }
        // Leaving a dash zeroes DashInvalidTime; inside a dash it drains only while the motion's
        // invalid type says the dash invalid has ended.
        if (this.DashInvalidTime > 0f)
        {
            if (!BattleDefine.CHARA_MODE_Extension.IsDash(this.m_Mode))
            {
                this.DashInvalidTime = 0f;
            }
            else if (BattleDefine.INVALID_TYPE_Extension.IsDashInvalidEnd(this.m_BattleMotionData.Invalid))
            {
                this.DashInvalidTime -= base.GameDeltaTime;
            }
        }
        // Runs after the auto and switch logic so synthesized input is seen by the base this
        // frame.
        base.Update();
        // While BODY_FRYING is active in a common mode, each 0.5 s boundary of the buff's
        // EffectTime shifts the body up alternately by 0.1 and 0.2. Example: EffectTime 0.49 and
        // delta 0.02 give next slot 1 and current slot 0, so it shifts 0.1.
        if (((base.Buff != null) && base.Buff.IsBuff(BattleDefine.BUFF_ID.BODY_FRYING)) && base.IsCommon)
        {
            BattleBuffData buffDataTimeMin = base.Buff.GetBuffDataTimeMin(BattleDefine.BUFF_ID.BODY_FRYING);
            int nextSlot = (int) ((buffDataTimeMin.EffectTime + SQ_BattleCtrl.Instance.GameDeltTime) / 0.5f);
            int slot = (int) (buffDataTimeMin.EffectTime / 0.5f);
            if ((nextSlot != slot) && (this.m_AnimShift != null))
            {
                if ((slot % 2) == 0)
                {
                    this.m_AnimShiftInv.ShiftToUpdate(new Vector3(0f, 0.1f, 0f), 0.5f, 0.95f);
                }
                else
                {
                    this.m_AnimShiftInv.ShiftToUpdate(new Vector3(0f, 0.2f, 0f), 0.5f, 0.95f);
                }
            }
        }
        // With the button up, the threshold returns to 0.2 and charge data clears, so the next
        // press needs more than 0.2 s before loop effects start.
        if (this.m_Input.AttackButtonPressTime <= 0f)
        {
            this.m_ChargeEffectLastTime = 0.2f;
            this.m_BattleChargeLoopEffectData = null;
            this.m_BattleChargeEffectData = null;
        }
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.OnPostUpdate();
        }
    }

    public override void UpdateAfterPos()
    {
        base.UpdateAfterPos();
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.OnUpdateAfterPos();
        }
    }

    /// <summary>
    /// The previous motion data is captured before base.ModeChange so entry into a charge motion
    /// and exit from a dodge motion can be detected afterwards.
    /// </summary>
    public override void ModeChange(BattleDefine.CHARA_MODE mode)
    {
        // Entering a common mode drops any throw child, except in kogitune-throw modes that keep
        // holding it.
        if ((BattleDefine.CHARA_MODE_Extension.IsCommon(mode) && this.ThrowChild) && !BattleDefine.CHARA_MODE_Extension.IsKogituneThrow(mode))
        {
            this.ReleaseThrowChild();
        }
        // IsDownMotion is read before the base switch, so leaving a down motion grants 1 s of full
        // invalidity.
        if (this.IsDownMotion)
        {
            this.InvalidTime = 1f;
        }
        // Entering a dash loads DashInvalidTime from the DASH_INVALID_TIME buff sum.
        if (BattleDefine.CHARA_MODE_Extension.IsDash(mode))
        {
            this.DashInvalidTime = base.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DASH_INVALID_TIME, 1f);
        }
        // Leaving common modes under BODY_FRYING snaps the bob offset back to zero at once.
        if (((base.Buff != null) && base.Buff.IsBuff(BattleDefine.BUFF_ID.BODY_FRYING)) && (base.IsCommon && !BattleDefine.CHARA_MODE_Extension.IsCommon(mode)))
        {
            this.m_AnimShiftInv.ShiftToUpdate(Vector3.zero, 0f, 1f);
        }
        // Any WAIT-type request from a benched character becomes SWITCH_OUT.
        if (BattleDefine.CHARA_MODE_Extension.IsWait(mode) && this.IsSwitchOutFlag)
        {
            mode = BattleDefine.CHARA_MODE.SWITCH_OUT;
        }
        BattleMotionData mBattleMotionData = this.m_BattleMotionData;
        base.ModeChange(mode);
        // Stale charge effect data is dropped when there is no motion or the new motion uses a
        // different charge effect id.
        if ((this.m_BattleMotionData == null) || ((this.m_BattleChargeEffectData != null) && (this.m_BattleMotionData.ChargeEffectId != this.m_BattleChargeEffectData.Id)))
        {
            this.m_BattleChargeEffectData = null;
        }
        // The charge start time is captured only when moving from a non-charge motion into a
        // charge motion, so chaining between charge motions keeps one continuous charge time.
        if ((this.m_BattleMotionData != null) && (this.m_BattleMotionData.ChargeEffectId > 0))
        {
            if ((mBattleMotionData == null) || (mBattleMotionData.ChargeEffectId <= 0))
            {
                this.m_ChargeEffectStartPressTime = this.m_Input.AttackButtonPressTime;
            }
        }
        // Leaving a dodge motion with an attacker recorded ends the dodge slow motion; entering a
        // dodge motion clears the attacker for the next dodge.
        if (((this.m_DodgeAttacker != null) && (mBattleMotionData != null)) && (mBattleMotionData.Invalid == BattleDefine.INVALID_TYPE.DODGE))
        {
            this.EndDodge();
        }
        if ((this.m_BattleMotionData != null) && (this.m_BattleMotionData.Invalid == BattleDefine.INVALID_TYPE.DODGE))
        {
            this.StartDodge();
        }
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.OnModeChange();
        }
    }

    public void SetBalloonPopup(GameObject balloonPopupRaw)
    {
        this.m_BattleUiMiniHp.SetBalloonPopup(balloonPopupRaw);
    }

    public void PlayBalloonPopup(string text, bool isSelf)
    {
        this.m_BattleUiMiniHp.PlayBalloonPopup(text, isSelf);
    }

    /// <summary>
    /// When a skill is active and its master has a motion for this id, every data kind comes from
    /// that skill, passing damage and move timing through. Otherwise the index falls back to -1 and
    /// the character's own data is used.
    /// </summary>
    protected override void GetMotionAndAnyData(int id, float time, ref BattleMotionData motionData, ref BattleChainData chainData, ref BattleMoveData moveData, BattleAttackData attackData, ref List<BattleAttackData> attackDatas, BattleEffectData effectData, ref List<BattleEffectData> effectDatas, ref BattleColorData colorData, ref BattleRotData rotData, ref BattleSeData seData, ref BattleSkill skill)
    {
        if (this.m_CurrentSkillIndex >= 0)
        {
            BattleMotionData skillMotionData = this.m_Skills[this.m_CurrentSkillIndex].m_BattleMotion.Get(id, time);
            if (skillMotionData != null)
            {
                motionData = skillMotionData;
                skill = this.m_Skills[this.m_CurrentSkillIndex];
                chainData = skill.m_BattleChain.Get(motionData.ChainId, time, chainData);
                moveData = skill.m_BattleMove.Get(motionData.MoveId, time, this.m_DamageTime, this.m_DamageTimeRevGround, this.m_DamageTimeRevAir, this.m_DamageTime * base.DamageMoveWeight, this.m_MoveStartTime, this);
                attackDatas = skill.m_BattleAttack.GetDatas(motionData.AttackId, time, attackData);
                effectDatas = skill.m_BattleEffect.GetDatas(motionData.EffectId, time, effectData, !SQ_BattleCtrl.Instance.IsCoop);
                colorData = skill.m_BattleColor.Get(motionData.EffectId, time);
                rotData = skill.m_BattleRot.Get(motionData.EffectId, time, rotData);
                seData = skill.m_BattleSe.Get(motionData.SeId, time);
                return;
            }
            this.m_CurrentSkillIndex = -1;
        }
        base.GetMotionAndAnyData(id, time, ref motionData, ref chainData, ref moveData, attackData, ref attackDatas, effectData, ref effectDatas, ref colorData, ref rotData, ref seData, ref skill);
    }

    /// <summary>
    /// Unlike GetMotionAndAnyData, a miss here leaves m_CurrentSkillIndex unchanged.
    /// </summary>
    public override BattleAttackData GetAttackData(int id)
    {
        if (this.m_CurrentSkillIndex >= 0)
        {
            BattleMotionData motionData = this.m_Skills[this.m_CurrentSkillIndex].m_BattleMotion.Get(id, 0f);
            if (motionData != null)
            {
                BattleSkill skill = this.m_Skills[this.m_CurrentSkillIndex];
                return skill.m_BattleAttack.GetEnableAttackData(motionData.AttackId);
            }
        }
        return base.GetAttackData(id);
    }

    public override BattleMoveData GetMoveData(int id)
    {
        if (this.m_CurrentSkillIndex >= 0)
        {
            BattleMotionData motionData = this.m_Skills[this.m_CurrentSkillIndex].m_BattleMotion.Get(id, 0f);
            if (motionData != null)
            {
                BattleSkill skill = this.m_Skills[this.m_CurrentSkillIndex];
                return skill.m_BattleMove.Get(motionData.MoveId, 0f, 0f, 0f, 0f, 0f, 0f, this);
            }
        }
        return base.GetMoveData(id);
    }

    /// <summary>
    /// Uses the active skill's move list whenever a skill index is set, without checking the
    /// motion.
    /// </summary>
    protected override BattleMoveData GetNextMove(BattleMoveData moveData)
    {
        if (this.m_CurrentSkillIndex >= 0)
        {
            BattleSkill skill = this.m_Skills[this.m_CurrentSkillIndex];
            return skill.m_BattleMove.GetNext(moveData);
        }
        return base.GetNextMove(moveData);
    }

    /// <summary>
    /// skillIndex -1 reads the character's own attack list; both lists are indexed directly, so
    /// attackDataIndex must be within range.
    /// </summary>
    public BattleAttackData GetAttackDataByIndex(int attackDataIndex, int skillIndex)
    {
        if (skillIndex >= 0)
        {
            return this.m_Skills[skillIndex].m_BattleAttack.GetAll()[attackDataIndex];
        }
        return this.m_BattleAttack.GetAll()[attackDataIndex];
    }

    public override void SetNoGameTimeScale(BattleCharacterBase.NO_TIME_SCALE_TYPE type)
    {
        base.SetNoGameTimeScale(type);
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.OnSetNoGameTimeScale(type);
        }
    }

    public override void OnChangeTimeScale(bool enableNoTimeScaleFlag = true)
    {
        base.OnChangeTimeScale(enableNoTimeScaleFlag);
        if (this.m_ShadowAvater != null)
        {
            this.m_ShadowAvater.OnChangeTimeScale(enableNoTimeScaleFlag);
        }
    }

    /// <summary>
    /// Needs at least one stored count; an empty or null slot gives 0 and so false.
    /// </summary>
    public override bool IsSkillEnable(int index)
    {
        return this.GetSkillCount(index) >= 1;
    }

    /// <summary>
    /// ORIGINAL_COMBO always allows the super skill; otherwise the gauge must be full.
    /// </summary>
    public override bool IsSuperSkillEnable()
    {
        if (this.m_Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO)) return true;

        return this.SuperSkillGaugeRate >= 1f;
    }

    /// <summary>
    /// Forced while ORIGINAL_COMBO is active without its time-limit buff; CanSwitch refuses in that
    /// state.
    /// </summary>
    public override bool IsForceSuperSkill()
    {
        return this.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO) && !this.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO_TIME_LIMIT);
    }

    /// <summary>
    /// The base check must pass first. Certain condition types then return their own unlock rule.
    /// Example: ON_JUST_ATTACK into JUST_ATTACK7 needs UNLOCK_JUST_ATTACK2 above 0, while other
    /// just-attack targets need UNLOCK_JUST_ATTACK1.
    /// </summary>
    public override bool CheckCondition(BattleChainData chainData, int index)
    {
        if (!base.CheckCondition(chainData, index))
        {
            return false;
        }
        if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.ON_JUST_ATTACK)
        {
            bool isLocked = true;
            if (chainData.NextMotionIds[index] == BattleDefine.CHARA_MODE.JUST_ATTACK7)
            {
                if (this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_JUST_ATTACK2) > 0f)
                {
                    isLocked = false;
                }
            }
            else if (this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_JUST_ATTACK1) > 0f)
            {
                isLocked = false;
            }
            return !isLocked;
        }
        if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.DUSH_ATTACK_ON_ATTACK)
        {
            bool isLocked = true;
            if (this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_DASH_ATTACK) > 0f)
            {
                isLocked = false;
            }
            return !isLocked;
        }
        // Every mode-change condition requires the MODE_CHANGE buff.
        if ((chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_ON_ATTACK) ||
            (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_2) || (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_4) ||
            (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_6) || (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_ON_FLICK_8) ||
            (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_BUFF_END_ANIME) || (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_BUFF_AUTO) ||
            (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_FLICK) || (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.MODE_CHANGE_STICK))
        {
            return ((this.Buff != null) && this.Buff.IsBuff(BattleDefine.BUFF_ID.MODE_CHANGE));
        }
        if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.ON_JUST_HOLD_ATTACK)
        {
            return this.CheckExceptionsForCharge();
        }
        // EX_ATTACK flicks open with either the first just-attack unlock or MODE_CHANGE.
        if ((chainData.NextConditionTypes[index] == BattleDefine.CONDITION.EX_ATTACK_FLICK_2) || (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.EX_ATTACK_FLICK_4) ||
            (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.EX_ATTACK_FLICK) || (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.EX_ATTACK_FLICK_6) ||
            (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.EX_ATTACK_FLICK_8))
        {
            bool isLocked = true;
            if (this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_JUST_ATTACK1) > 0f)
            {
                isLocked = false;
            }
            if ((this.Buff != null) && this.Buff.IsBuff(BattleDefine.BUFF_ID.MODE_CHANGE))
            {
                isLocked = false;
            }
            return !isLocked;
        }
        if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.EX_DASH_FLICK)
        {
            bool isLocked = true;
            if ((this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_DASH) > 0f) || this.Buff.IsBuff(BattleDefine.BUFF_ID.DASH_CANCEL))
            {
                isLocked = false;
            }
            return !isLocked;
        }
        if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.SKILL_DASH_FLICK)
        {
            bool isLocked = true;
            if (this.Buff.IsBuff(BattleDefine.BUFF_ID.SKILL_DASH_CANCEL))
            {
                isLocked = false;
            }
            return !isLocked;
        }
        // Recover conditions need DOWN_RECOVER or DOWN_RECOVER_COUNT.
        if (chainData.NextConditionTypes[index].IsRecoverBuffCondition())
        {
            return this.Buff.IsBuff(BattleDefine.BUFF_ID.DOWN_RECOVER) || this.Buff.IsBuff(BattleDefine.BUFF_ID.DOWN_RECOVER_COUNT);
        }
        if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.COMMON_THROW_ENABLE_HIT_ATTACK_AND_DAMAGE_MODE)
        {
            return (this.m_CommonThrow != null);
        }
        // The coop lock checks, the instance one and then the static coop one, apply only to
        // condition types not handled above.
        if ((this.m_CoopSpecialSkillLockCtrl != null) && !this.m_CoopSpecialSkillLockCtrl.CheckCondition(chainData, index))
        {
            return false;
        }
        if (SQ_BattleCtrl.Instance.IsCoop && !BattleCoopSpecialSkillLockCtrl.CheckCondition(this, chainData, index))
        {
            return false;
        }
        return base.CheckCondition(chainData, index);
    }

    /// <summary>
    /// Without COUNT_LIMIT_BUFF a charge is always allowed; with it, COUNT_BUFF must be present and
    /// hold enough coins for m_NextChargeNeedCount.
    /// </summary>
    private bool CheckExceptionsForCharge()
    {
        if (this.Buff.IsBuff(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF))
        {
            if (!this.Buff.IsBuff(BattleDefine.BUFF_ID.COUNT_BUFF))
            {
                return false;
            }
            if (!this.IsCoinEnough(this.m_NextChargeNeedCount))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The wooden dummy hears of the hit before base damage. Heal attacks count toward
    /// UseHealItemCount, and a local PLAYER gains gauge on real non-heal damage.
    /// </summary>
    public override BattleDamageUtili.DamageResult Damage(BattleCharacterBase.DamageArg arg)
    {
        bool isDamageOld = this.IsDamage;
        if (this.m_WoodenDummyCtrl != null)
        {
            this.m_WoodenDummyCtrl.Damage(this);
        }
        BattleDamageUtili.DamageResult result = base.Damage(arg);
        if ((arg.AttackData != null) && arg.AttackData.IsHeal)
        {
            this.UseHealItemCount++;
        }
        if ((base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER) && (result != null) && (result.m_Damage > 0f) && !arg.AttackData.IsHeal)
        {
            // 攻撃を受けたとき
            this.ChargeSuperSkillGauge(SQ_BattleCtrl.Instance.GameConstSuperSkillAddGaugeDamage, true);
            if (!result.m_IsMiss)
            {
                SVO.m_QuestRegisterBattleVO.m_TotalDamageCount++;
            }
        }
        // The red flash plays only on the transition into damage, for a hit that is not a miss and
        // whose attack has a damage mode, and only while alive.
        bool isDamageColor = false;
        if ((arg.AttackData != null) && (result != null) && !result.m_IsMiss)
        {
            isDamageColor = (arg.AttackData.DamageMode != BattleDefine.CHARA_MODE.NONE);
        }
        if (isDamageColor && !isDamageOld && ((this.m_AnimColor[0] != null) && !base.IsDead))
        {
            this.m_AnimColor[0].Set(Color.red, false);
            this.m_AnimColor[0].ColorToUpdate(Color.white, 0.4f, 1f);
        }
        return result;
    }

    /// <summary>
    /// Sets the pinch voice once per life, then checks the guts purge, break and death in that
    /// order before deferring to the base.
    /// </summary>
    public override bool DamageModeChange(BattleCharacterBase.DamageArg arg, out bool isUpperBlocked)
    {
        if (!this.IsPinchVoice && this.IsPinch)
        {
            this.IsPinchVoice = true;
            base.OverWriteVoiceKey = "Pinch";
        }
        isUpperBlocked = false;

        // Example: a buff value of 30 with HpRate 0.25 gives 25 < 30, so the character enters
        // SHORT_DEAD_FLY. The buff is detached so this fires once, and a local PLAYER reports the
        // break to SQ_BattleCtrl.
        if ((!arg.AttackData.IsNoKill && !IsDead) && ((this.HpRate * 100f) < this.m_Buff.GetBuffParamSum(BattleDefine.BUFF_ID.SHISHIOU_GUTS_PARGE, 1f)))
        {
            this.m_Buff.DetachBuff(BattleDefine.BUFF_ID.SHISHIOU_GUTS_PARGE);
            this.IsPinchVoice = true;
            base.OverWriteVoiceKey = null;
            this.ModeChange(BattleDefine.CHARA_MODE.SHORT_DEAD_FLY);
            if (base.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER)
            {
                SQ_BattleCtrl.Instance.OnBreakPlayer(this);
            }
            return true;
        }
        // IsBreak latches until ChargeMax or retry clear it. One branch plays BREAK_FLY; the other
        // plays effect 19030 and continues to the death handling.
        if (!this.IsBreak && ((this.Hp / this.MaxHp) <= 0f))
        {
            this.IsBreak = true;
            if (this.Hp > 0f)
            {
                this.ModeChange(BattleDefine.CHARA_MODE.BREAK_FLY);
                return true;
            }
            List<BattleEffectData> datas = this.m_BattleEffect.GetDatas(19030, 0f, null, !SQ_BattleCtrl.Instance.IsCoop);
            for (int j = 0; j < datas.Count; j++)
            {
                BattleEffectData effectData = datas[j];
                this.PlayEffect(effectData, 0f, false);
            }
        }
        // In single play with switching allowed, a non-NPC character that has a living non-NPC
        // teammate gets DEAD_FLY, unless the map forces a loss. Every other death gets
        // DEAD_FLY_LAST.
        if (base.IsDead)
        {
            if (!SQ_BattleCtrl.Instance.IsCoop && !SQ_BattleCtrl.Instance.IsDisableChange && (base.CharacterType != BattleCharacterBase.CHARACTER_TYPE.NPC))
            {
                if (((SQ_BattleCtrl.Instance.Map.CurrentMapParam == null) || !SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ForceLoseBattle) && (SQ_BattleCtrl.Instance.AllPlayer.Find(x => !x.IsDead && (x != this) && (x.CharacterType != BattleCharacterBase.CHARACTER_TYPE.NPC)) != null))
                {
                    ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY);
                    return true;
                }
            }

            ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY_LAST);
            return true;
        }
        return base.DamageModeChange(arg, out isUpperBlocked);
    }

    /// <summary>
    /// The base and the element buff controller see every change first; per-buff side effects
    /// follow, then UI gray-outs, and the bench UI is refreshed while benched.
    /// </summary>
    public override void ConditionChangeBuff(BattleBuffData buffData, bool enable, bool isWeekChange, bool isEffectTimeUp = false)
    {
        base.ConditionChangeBuff(buffData, enable, isWeekChange, isEffectTimeUp);
        this.m_ElementAttackBuffCtrl.OnConditionChangeBuff(this, buffData, enable);
        switch (buffData.BuffId)
        {
            case BattleDefine.BUFF_ID.KORYU_SHADOW:
                if (!enable && (this.m_ShadowAvater != null))
                {
                    this.m_ShadowAvater.End();
                }
                break;

            // On enable, the first auto attack becomes the motion after the MODE_CHANGE_ON_ATTACK
            // target. If that is absent (WAIT), the MODE_CHANGE_STICK target is used when it has
            // attack data, and otherwise ATTACK1_2_MODE_CHANGE. Disabling returns to 20015.
            case BattleDefine.BUFF_ID.MODE_CHANGE:
                if (enable)
                {
                    BattleChainData mainChainData = this.m_BattleChain.Get(100, 0f, null);
                    BattleDefine.CHARA_MODE containsMotionId = mainChainData.GetContainsMotionId(BattleDefine.CONDITION.MODE_CHANGE_ON_ATTACK);
                    BattleDefine.CHARA_MODE mode = BattleDefine.CHARA_MODE.ATTACK1_2_MODE_CHANGE;
                    if (containsMotionId != BattleDefine.CHARA_MODE.WAIT)
                    {
                        mode = containsMotionId + 1;
                    }
                    else
                    {
                        containsMotionId = mainChainData.GetContainsMotionId(BattleDefine.CONDITION.MODE_CHANGE_STICK);
                        if (this.GetAttackData((int)containsMotionId) != null)
                        {
                            mode = containsMotionId;
                        }
                    }
                    this.InitAutoData((int)mode);
                    break;
                }
                this.InitAutoData(20015);
                break;

            case BattleDefine.BUFF_ID.BODY_FRYING:
                if (enable)
                {
                    this.m_AnimShiftInv.ShiftToUpdate(new Vector3(0f, 0.1f, 0f), 0.5f, 0.95f);
                    break;
                }
                this.m_AnimShiftInv.ShiftToUpdate(Vector3.zero, 0.5f, 0.95f);
                break;

            case BattleDefine.BUFF_ID.COMBO_DAMAGE_RATE_UP:
                if (SQ_BattleCtrl.Instance.Player == this)
                {
                    BattleUI.Instance.Combo.OnChangeComboRate(enable);
                }
                break;

            // When ORIGINAL_COMBO ends for the field player with SHADOW_SUPER_SKILL still active,
            // the super-skill button is broken.
            case BattleDefine.BUFF_ID.ORIGINAL_COMBO:
                if ((!enable && (SQ_BattleCtrl.Instance.Player == this)) && (!this.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO) && this.Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SUPER_SKILL)))
                {
                    BattleUI.Instance.SuperSkilllButton.BreakButton();
                }
                break;
        }
        this.ConditionChangeOrSwitchBuff(buffData, enable);
        if (this.m_IsSwitchOutFlag)
        {
            BattleUI.Instance.BackGroundConditionChange(this);
        }
    }

    /// <summary>
    /// Affects only the local PLAYER's UI: each buff grays out and disables its buttons while
    /// enabled. SwitchBackGround replays every buff with the switch direction, so UI locks follow
    /// the character on the field.
    /// </summary>
    private void ConditionChangeOrSwitchBuff(BattleBuffData buffData, bool enable)
    {
        if (this.CharacterType != BattleCharacterBase.CHARACTER_TYPE.PLAYER)
        {
            return;
        }
        switch (buffData.BuffId)
        {
            case BattleDefine.BUFF_ID.BERSERK:
                for (int j = 0; j < BattleUI.Instance.SkillButtons.Length; j++)
                {
                    BattleUI.Instance.SkillButtons[j].SetGrayout(enable);
                }
                BattleUI.Instance.IsEnableSkillButton = !enable;
                BattleUI.Instance.SetAttackButtonGrayout(enable);
                BattleUI.Instance.IsEnableChangeButton = !enable;
                BattleUI.Instance.StickController.SetEnable(!enable);
                break;

            case BattleDefine.BUFF_ID.DISABLE_ANY_ATTACK:
                for (int l = 0; l < BattleUI.Instance.SkillButtons.Length; l++)
                {
                    BattleUI.Instance.SkillButtons[l].SetGrayout(enable);
                }
                BattleUI.Instance.IsEnableSkillButton = !enable;
                BattleUI.Instance.SuperSkilllButton.SetGrayout(enable);
                BattleUI.Instance.IsEnableSuperSkillButton = !enable;
                BattleUI.Instance.SetAttackButtonGrayout(enable);
                BattleUI.Instance.IsEnableAttackButton = !enable;
                break;

            case BattleDefine.BUFF_ID.DISABLE_SKILL:
                for (int k = 0; k < BattleUI.Instance.SkillButtons.Length; k++)
                {
                    BattleUI.Instance.SkillButtons[k].SetGrayout(enable);
                }
                BattleUI.Instance.IsEnableSkillButton = !enable;
                break;

            case BattleDefine.BUFF_ID.DISABLE_ATTACK:
                BattleUI.Instance.SetAttackButtonGrayout(enable);
                BattleUI.Instance.IsEnableAttackButton = !enable;
                break;
        }
    }

    /// <summary>
    /// Gauge gain skips super-skill hits and damage-attack hits. Damage adds to TotalDamage only
    /// while the hit target survives, and a kill gives a separate bonus. The nearest hit target
    /// replaces m_LastTarget.
    /// </summary>
    protected override void OnAttackHit(BattleCharacterBase target, BattleDamageUtili.DamageResult damageRes, bool isDamageAttack)
    {
        if (damageRes == null)
        {
            return;
        }
        bool isGaugeHit = !damageRes.m_IsSuperSkill && !isDamageAttack;
        if ((damageRes.m_Damage > 0f) && !damageRes.m_IsDead)
        {
            if (isGaugeHit)
            {
                this.ChargeSuperSkillGauge(SQ_BattleCtrl.Instance.GameConstSuperSkillAddGaugeAttackHit, true);
            }
            this.TotalDamage += damageRes.m_Damage;
        }
        if (damageRes.m_IsKilled && isGaugeHit)
        {
            this.ChargeSuperSkillGauge(SQ_BattleCtrl.Instance.GameConstSuperSkillAddGaugeKill, true);
        }
        if ((this.m_LastTarget == null) || this.m_LastTarget.IsDead || ((this.m_LastTarget.transform.position - base.transform.position).sqrMagnitude > (target.transform.position - base.transform.position).sqrMagnitude))
        {
            this.m_LastTarget = target;
        }
    }

    public void OnAttackHitByCoop(BattleCharacterBase target, BattleDamageUtili.DamageResult damageRes, bool isDamageAttack)
    {
        this.OnAttackHit(target, damageRes, isDamageAttack);
    }

    /// <summary>
    /// Clears the auto target in both directions and replays buff UI locks for the new state.
    /// </summary>
    public void SwitchBackGround(bool isIn, int index, Vector3 pos)
    {
        this.ResetAutoTarget();
        if (isIn)
        {
            this.m_IsSwitchOutFlag = false;
            // A tutorial switch keeps the current position instead of moving to pos.
            if (!this.IsTutorialSwitch)
            {
                base.transform.position = pos;
            }
            base.gameObject.SetActive(true);
            if (this.m_ShadowAvater != null)
            {
                this.m_ShadowAvater.OnSwitch();
            }
            this.m_ActiveCount++;
            for (int i = 0; i < this.m_ChildEffects.Count; i++)
            {
                this.m_ChildEffects[i].OnSwitchIn();
            }
            if (this.m_NavMesh != null)
            {
                this.m_NavMesh.Warp(base.transform.position, true);
                this.m_NavMesh.ResetDestination(base.transform.position);
            }
            // Entry motion: tutorial first, then SWITCH_IN2 when the extended cooldown was
            // reached, else APPEAR_END.
            if (this.IsTutorialSwitch)
            {
                this.ModeChange(BattleDefine.CHARA_MODE.SWITCH_IN_TUTO);
            }
            else if (this.IsSwitchOver)
            {
                this.ModeChange(BattleDefine.CHARA_MODE.SWITCH_IN2);
            }
            else
            {
                this.ModeChange(BattleDefine.CHARA_MODE.APPEAR_END);
            }
            BattleUiMiniHp.Open();
            if ((this.Buff != null) && this.Buff.IsBuff(BattleDefine.BUFF_ID.BG_COLOR))
            {
                SQ_BattleCtrl.Instance.Map.FieldParam.SetDefault(this, new BattleEventObjectStackColorCtrl.FunctionGetColor(this.GetBgColor), this.GetBgColor(), 0.2f);
            }
        }
        else
        {
            // Switching out restarts the cooldown at 0. A chain that accepts
            // ON_SUPER_SKILL_IN_AIR_DAMAGE changes mode only when the character is thrown.
            this.m_IsSwitchOutFlag = true;
            this.m_SwitchCoolTime = 0f;
            if (this.IsDead)
            {
                this.ModeChange(BattleDefine.CHARA_MODE.SWITCH_OUT_END);
            }
            else if (this.BattleChainData.Contains(BattleDefine.CONDITION.ON_SUPER_SKILL_IN_AIR_DAMAGE))
            {
                if (this.IsThrown)
                {
                    this.ModeChange(BattleDefine.CHARA_MODE.THROWN_END);
                }
            }
            else
            {
                this.ModeChange(BattleDefine.CHARA_MODE.SWITCH_OUT);
            }
            if ((this.Buff != null) && this.Buff.IsBuff(BattleDefine.BUFF_ID.BG_COLOR))
            {
                SQ_BattleCtrl.Instance.Map.FieldParam.ResetDefault(this, 0.2f);
            }
            this.StopVoice();
        }
        for (int i = 0; i < this.Buff.BuffList.Count; i++)
        {
            this.ConditionChangeOrSwitchBuff(this.Buff.BuffList[i], isIn);
        }
        this.IsTutorialSwitch = false;
    }

    /// <summary>
    /// Runs for benched, living characters. The cooldown rises by delta times
    /// SWITCH_COOL_DOWN_RATE_UP up to a cap of 10, or 20 when UNLOCK_SWITCH_ATTACK is unlocked and
    /// DISABLE_ANY_ATTACK is absent. Example: 9.99 + 0.016 clamps to 10.
    /// </summary>
    public void UpdateBackGround()
    {
        if (!base.IsDead)
        {
            bool isShortCoolTime = this.m_CharacterVo.GetReviseValue(CharaReviseType.UNLOCK_SWITCH_ATTACK) <= 0f;
            if (base.Buff.IsBuff(BattleDefine.BUFF_ID.DISABLE_ANY_ATTACK))
            {
                isShortCoolTime = true;
            }

            bool isOldSwitchCoolTimeEnough = this.SwitchCoolTimeRate >= 1f;
            float maxSwitchCoolTIme = isShortCoolTime ? 10f : 20f;

            // No cooldown progress while the field player has DISABLE_SWITCH.
            if (!SQ_BattleCtrl.Instance.Player.Buff.IsBuff(BattleDefine.BUFF_ID.DISABLE_SWITCH))
            {
                float coolTimeStep = SQ_BattleCtrl.Instance.GameDeltTime * base.Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SWITCH_COOL_DOWN_RATE_UP, 1f);
                if ((this.m_SwitchCoolTime + coolTimeStep) >= maxSwitchCoolTIme)
                {
                    m_SwitchCoolTime = maxSwitchCoolTIme;
                }
                else
                {
                    m_SwitchCoolTime += coolTimeStep;
                }
            }
            // The "SwitchOk" voice plays only on the frame the rate first reaches 1.
            if (!isOldSwitchCoolTimeEnough && (this.SwitchCoolTimeRate >= 1f))
            {
                string overWriteVoiceKey = base.GetVoiceKey("SwitchOk");
                if (!string.IsNullOrEmpty(overWriteVoiceKey))
                {
                    SQ_BattleCtrl.Instance.SoundManager.PlayVoice2D(overWriteVoiceKey, 1f, 1f);
                }
            }
            base.Buff.Update(true);
        }
    }

    /// <summary>
    /// The four slot accessors return 0 for a missing or out-of-range slot, so UI can query slot 1
    /// safely.
    /// </summary>
    public float GetSkillGaugeRate(int index)
    {
        if ((this.m_Skills.Length <= index) || (this.m_Skills[index] == null))
        {
            return 0f;
        }
        return this.m_Skills[index].CoolTimeRate;
    }

    public float GetSkillGaugeCountRate(int index)
    {
        if ((this.m_Skills.Length <= index) || (this.m_Skills[index] == null))
        {
            return 0f;
        }
        return this.m_Skills[index].CountCoolTimeRate;
    }

    public int GetSkillCount(int index)
    {
        if ((this.m_Skills.Length <= index) || (this.m_Skills[index] == null))
        {
            return 0;
        }
        return this.m_Skills[index].SkillCount;
    }

    public int GetSkillMaxCount(int index)
    {
        if ((this.m_Skills.Length <= index) || (this.m_Skills[index] == null))
        {
            return 0;
        }
        return this.m_Skills[index].SkillMaxCount;
    }

    /// <summary>
    /// Under ORIGINAL_COMBO the super-skill button starts NO_STOP_SUPER_SKILL_START. Otherwise the
    /// instance coop lock can consume the change, and the static coop hook can rewrite motionId.
    /// </summary>
    protected override void OnConditionChange(BattleDefine.CONDITION cond, ref BattleDefine.CHARA_MODE motionId)
    {
        if (cond.IsSuperSkillButton() && this.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO))
        {
            motionId = BattleDefine.CHARA_MODE.NO_STOP_SUPER_SKILL_START;
        }
        else
        {
            if (this.m_CoopSpecialSkillLockCtrl != null)
            {
                bool isLock = this.m_CoopSpecialSkillLockCtrl.OnConditionChange(cond, ref motionId);
                if (isLock)
                {
                    return;
                }
            }
            if (SQ_BattleCtrl.Instance.IsCoop)
            {
                BattleCoopSpecialSkillLockCtrl.OnConditionChange(this, cond, ref motionId);
            }
            if ((50 <= ((int) cond)) && (((int) cond) < 57))
            {
                // Condition values 50 through 56 select the skill at index value - 50 and use one
                // of its counts. Example: 51 selects slot 1.
                this.m_CurrentSkillIndex = ((int) cond) - 50;
                this.m_Skills[this.m_CurrentSkillIndex].UseCount(1);
            }
            else if (cond.IsSuperSkillButton() || (cond == BattleDefine.CONDITION.ON_SUPER_SKILL_COOP_LOCKED) || (cond == BattleDefine.CONDITION.NO_STOP_SUPER_SKILL_SUCCESS) || (cond == BattleDefine.CONDITION.NO_STOP_FORCE_SUPER_SKILL))
            {
                this.SuperSkillCount++;
                if ((this.m_Buff != null) && this.m_Buff.IsBuff(BattleDefine.BUFF_ID.COUNTER_OUGI))
                {
                    // With COUNTER_OUGI the gauge is refilled to (multiplier - 1) × max. Example:
                    // 1.3 with max 200 leaves 60.
                    this.m_SuperSkillGauge.Value = (this.m_Buff.GetBuffParamMul(BattleDefine.BUFF_ID.COUNTER_OUGI) - 1f) * ((float) this.m_SuperSkillGaugeMax);
                }
                else if (!(this.m_Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO) && (cond != BattleDefine.CONDITION.ON_SUPER_SKILL_COOP_LOCKED) && (cond != BattleDefine.CONDITION.NO_STOP_SUPER_SKILL_SUCCESS) && (cond != BattleDefine.CONDITION.NO_STOP_FORCE_SUPER_SKILL)))
                {
                    // SuperSkillSuccess runs unless ORIGINAL_COMBO is active and the condition is
                    // a plain super-skill button.
                    this.SuperSkillSuccess(motionId);
                }
                this.m_DodgeAttacker = null;
                if (cond == BattleDefine.CONDITION.ON_SUPER_SKILL_IN_AIR_DAMAGE)
                {
                    // An in-air super skill snaps the character to ground height.
                    Vector3 zero = base.transform.position;
                    zero.y = 0f;
                    this.SetPos(zero, zero - base.transform.position);
                }
            }
            else if (motionId == BattleDefine.CHARA_MODE.SUPER_SKILL_END)
            {
                // When the super skill ends, the time scale and fade are restored unless all
                // stages are over without a game over.
                this.NoGameTimeScale = false;
                if (!SQ_BattleCtrl.Instance.IsAllStageEnd || SQ_BattleCtrl.Instance.IsGameOver)
                {
                    SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, 1f, -1f);
                    SQ_BattleCtrl.Instance.ResetNoTimeScale = false;
                    BattleUI.Instance.Fade(true, 0.5f, false, false);
                }
            }
        }
    }

    public void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
    }

    /// <summary>
    /// Freezes game time on the SPECIAL_SKILL layer while this character runs unscaled, fades the
    /// UI and empties the gauge. Flagged bullets also go unscaled, and an NPC gets the camera.
    /// </summary>
    protected override void SuperSkillSuccess(BattleDefine.CHARA_MODE motion)
    {
        if (this.m_CoopSpecialSkillLockCtrl != null)
        {
            this.m_CoopSpecialSkillLockCtrl.OnSuperSkillSuccess(motion);
        }
        this.NoGameTimeScale = true;
        SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, 0f, -1f);
        BattleUI.Instance.Fade(false, 0.5f, false, false);
        this.m_SuperSkillGauge.Value = 0f;
        for (int i = 0; i < this.BulletList.Count; i++)
        {
            if (this.BulletList[i] != null)
            {
                BattleExtensionHandle component = this.BulletList[i].GetComponent<BattleExtensionHandle>();
                if ((component != null) && component.IsExceptionHandle(BattleExtensionHandle.ExceptionHandle.PARENT_SUPER_SKILL_SUCCESS_IS_NO_GAME_TIME_SCALE))
                {
                    this.BulletList[i].NoGameTimeScale = true;
                }
            }
        }
        if (this.IsNpc)
        {
            SQ_BattleCtrl.Instance.BattleCamera.LookTarget = this;
        }
    }

    protected override void SetNextChargeLimit(int a_coins)
    {
        this.m_NextChargeNeedCount = a_coins;
    }

    /// <summary>
    /// Needs at least one coin, then at least the requested count. Example: 3 coins against 5
    /// needed is false; 0 coins is false even when 0 are needed.
    /// </summary>
    protected override bool IsCoinEnough(int a_NextChargeNeedCoins = 0)
    {
        int coinCount = 0;
        if (this.Buff != null)
        {
            coinCount = (int) this.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_BUFF, 1f);
        }
        if (coinCount < 1)
        {
            return false;
        }
        return (coinCount >= a_NextChargeNeedCoins);
    }

    public void ChargeSuperSkillNum(float rate)
    {
        // rate is a fraction of the max and bypasses the rate-up buff. Example: 0.25 with max 200 →
        // +50.
        this.ChargeSuperSkillGauge(((float) this.m_SuperSkillGaugeMax) * rate, false);
    }

    /// <summary>
    /// The gauge is frozen under SHADOW_SUPER_SKILL or while paused, and a rate-up of 0 or less
    /// adds nothing. Example: 190 + 20 × 1.0 = 210 clamps to a max of 200.
    /// </summary>
    public void ChargeSuperSkillGauge(float gauge, bool enableBuff = true)
    {
        if (!this.m_Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SUPER_SKILL) && !this.IsPauseSuperSKillGauge)
        {
            float rateUp = enableBuff ? this.m_Buff.GetBuffParamSumMul(BattleDefine.BUFF_ID.SUPER_SKILL_GAUGE_RATEUP, 1f) : 1f;
            if (rateUp <= 0f) return;
            this.m_SuperSkillGauge.Value += gauge * rateUp;
            if (this.m_SuperSkillGauge > this.m_SuperSkillGaugeMax)
            {
                this.m_SuperSkillGauge.Value = (float)this.m_SuperSkillGaugeMax;
            }
        }
    }

    /// <summary>
    /// Fills the gauge and tells the super-skill button about the continue.
    /// </summary>
    public void ChargeMaxSuperSkillForContinue()
    {
        this.m_SuperSkillGauge.Value = (float)this.m_SuperSkillGaugeMax;
        BattleUI.Instance.SuperSkilllButton.OnContinue(this);
    }

    /// <summary>
    /// Ordinary cut-ins go to the base. Break cut-in 2 uses the face animation for 0.5 s, with the
    /// "02_Character" path key under FORM_CHANGE. Super cut-ins use the loaded sprite.
    /// </summary>
    protected override void PlayEffectCutin(BattleEffectCutIn cutIn, BattleEffectData effectData)
    {
        if (!effectData.IsBreakCutIn && !effectData.IsSuperCutIn)
        {
            base.PlayEffectCutin(cutIn, effectData);
        }
        else
        {
            SkeletonAnimation anim = null;
            Sprite sprite = null;
            Vector2 iconPos = Vector2.zero;
            float time = 0f;
            string pathKey = null;
            if (effectData.IsBreakCutIn2)
            {
                anim = this.BreakCutInFacePrefab;
                time = 0.5f;
                if (this.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE))
                {
                    pathKey = "02_Character";
                }
            }
            else if (effectData.IsSuperCutIn)
            {
                sprite = this.SuperSkillCutInSprite;
                chara_image_position_mast_VO chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(battle_quest_chara_set_mast_Proxy.GetChangeCharaId(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, this.Id));
                if (chara_image_position_mast_VO != null && sprite != null)
                {
                    // The icon anchor is the master offset divided by sprite size, plus 0.5.
                    // Example: offset (100, -50) on a 1000×500 sprite gives (0.6, 0.4).
                    iconPos = new Vector2(0.5f + (chara_image_position_mast_VO.battle_cutin_position[0] / sprite.rect.width), 0.5f + (chara_image_position_mast_VO.battle_cutin_position[1] / sprite.rect.height));
                }
                else if (chara_image_position_mast_VO == null)
                {
                    m_BaseDebug.LogError("chara_image_position_mastが定義されていません:" + this.Id);
                }
            }
            BattleUtili.ShowCutInEffect(cutIn, anim, sprite, iconPos, pathKey, time, true, false, false, new Action<BattleEffectBase>(this.OnCutInComplete));
            // Break cut-ins 1 and 2 start their SE sequences 19038 and 19039 in a coroutine.
            if (effectData.IsBreakCutIn1)
            {
                base.StartCoroutine(this.CoroutinePlayBreakSound(19038));
            }
            else if (effectData.IsBreakCutIn2)
            {
                base.StartCoroutine(this.CoroutinePlayBreakSound(19039));
            }
        }
    }

    /// <summary>
    /// Advances by unscaled delta, so the sounds progress while game time is frozen. It keeps
    /// looping while the last played entry has EndTime &gt;= 0 and stops after one frame if nothing
    /// plays.
    /// </summary>
    private IEnumerator CoroutinePlayBreakSound(int id)
    {
        float time = 0f;
        BattleSeData oldData = null;
        do
        {
            List<BattleSeData> seDatas = this.m_BattleSe.GetDatas(id, time, oldData);
            for (int i = 0; i < seDatas.Count; i++)
            {
                BattleSeData seData = seDatas[i];
                if (seData != oldData)
                {
                    this.PlaySe(seData);
                    oldData = seData;
                }
            }
            yield return null;
            time += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
        }
        while ((oldData != null) && (oldData.EndTime >= 0f));
    }

    public void ResetAutoTarget()
    {
        this.AutoTarget = null;
    }

    public void SetStartPlayer()
    {
        this.m_ActiveCount++;
    }

    private void StartDodge()
    {
        this.m_DodgeAttacker = null;
    }

    /// <summary>
    /// Only the local PLAYER in a dodge motion reacts, and only to the first attacker. Slow motion
    /// uses the motion's invalid parameters, defaulting to 0.2 each. Invalid time becomes at least
    /// duration × scale; example: 0.2 × 0.2 = 0.04.
    /// </summary>
    public override void OnDodge(BattleCharacterBase attacker)
    {
        if (((this.Invalid == BattleDefine.INVALID_TYPE.DODGE) && (this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER)) && (this.m_DodgeAttacker == null))
        {
            this.m_DodgeAttacker = attacker;
            float timeScale = this.BattleMotionData.TryGetFloatInvalidParam(0, 0.2f);
            float duration = this.BattleMotionData.TryGetFloatInvalidParam(1, 0.2f);
            SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.DODGE, timeScale, duration);
            this.m_EffectComboRing = BattleUI.Instance.ComboRing;
            this.m_EffectComboRing.Show(this, false, false, false, false, false, () => this.m_EffectComboRing = null);
            this.InvalidTime = Mathf.Max(duration * timeScale, this.InvalidTime);
        }
    }

    /// <summary>
    /// Restores the DODGE time-scale layer to 1 and closes the combo ring if it is still open.
    /// </summary>
    private void EndDodge()
    {
        SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.DODGE, 1f, -1f);
        if (m_EffectComboRing != null)
        {
            this.m_EffectComboRing.Close();
        }
    }

    /// <summary>
    /// Under FORM_CHANGE outside skills, the name is first mapped through motion_anim_mast. The
    /// "02_"-prefixed animation is used when the skeleton has one; otherwise the mapped name stays.
    /// </summary>
    protected override bool SetAnim(SkeletonAnimation anim, string name, BattleEventObjectColor eventObj)
    {
        if ((this.m_Buff != null) && (this.m_Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && !this.IsSkill))
        {
            if (!string.IsNullOrEmpty(name))
            {
                name = motion_anim_mast_Proxy.Get_anim(this.Id, name);
            }
            string formChangeName = "02_" + name;
            if (anim.state.Data.skeletonData.FindAnimation(formChangeName) != null)
            {
                name = formChangeName;
            }
        }
        return base.SetAnim(anim, name, eventObj);
    }
}
