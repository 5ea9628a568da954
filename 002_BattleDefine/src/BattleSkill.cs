/*
 * Holds one equipped skill's master data, stats and charge state. PreInit loads the master data
 * from the accessory's motion id. The Init coroutine then fills in the stats, sets the charge to
 * full and waits for the button icon to load. Uses are stored as one pooled charge time: each use
 * costs one cooldown, the cap is the use count times that cooldown, and the derived properties
 * read counts and progress from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleSkill
{
    public AccessoryVO m_AccessoryVo;

    /// <summary>
    /// Stats are kept in GuardProperty.GuardFloat wrappers; they are read through a float cast and
    /// written through Value.
    /// </summary>
    private GuardProperty.GuardFloat m_Power = new GuardProperty.GuardFloat();

    private GuardProperty.GuardFloat m_Revision = new GuardProperty.GuardFloat();

    private GuardProperty.GuardFloat m_BuffTime = new GuardProperty.GuardFloat();

    private GuardProperty.GuardFloat m_ChargeTime = new GuardProperty.GuardFloat();

    private GuardProperty.GuardFloat m_OneCoolTime = new GuardProperty.GuardFloat();

    private GuardProperty.GuardFloat m_MaxChargeTime = new GuardProperty.GuardFloat();

    private int m_MaxCount;

    public BattleMasterData m_BattleMaster;

    private List<string> m_OtherCharacteristic;

    public BattleMotion m_BattleMotion
    {
        get
        {
            return this.m_BattleMaster.m_BattleMotion;
        }
    }

    public BattleChain m_BattleChain
    {
        get
        {
            return this.m_BattleMaster.m_BattleChain;
        }
    }

    public BattleMove m_BattleMove
    {
        get
        {
            return this.m_BattleMaster.m_BattleMove;
        }
    }

    public BattleAttack m_BattleAttack
    {
        get
        {
            return this.m_BattleMaster.m_BattleAttack;
        }
    }

    public BattleEffect m_BattleEffect
    {
        get
        {
            return this.m_BattleMaster.m_BattleEffect;
        }
    }

    public BattleColor m_BattleColor
    {
        get
        {
            return this.m_BattleMaster.m_BattleColor;
        }
    }

    public BattleRot m_BattleRot
    {
        get
        {
            return this.m_BattleMaster.m_BattleRot;
        }
    }

    public BattleSe m_BattleSe
    {
        get
        {
            return this.m_BattleMaster.m_BattleSe;
        }
    }

    public float Power
    {
        get
        {
            return (float)this.m_Power;
        }
    }

    public float Revision
    {
        get
        {
            return (float)this.m_Revision;
        }
    }

    public float BuffTime
    {
        get
        {
            return (float)this.m_BuffTime;
        }
    }

    public float CoolTimeRate
    {
        get
        {
            // Gives progress toward the next use, from 0 to 1, or exactly 1 when full. Example: a
            // cooldown of 10, three uses and a charge of 25 give a SkillCount of 2 and a rate of
            // 0.5.
            return (this.m_ChargeTime == this.m_MaxChargeTime) ? 1f : ((float)this.m_ChargeTime / (float)this.m_OneCoolTime - (float)this.SkillCount);
        }
    }

    public float CoolTime
    {
        get
        {
            // Gives the time left until the next use. With a cooldown of 10 and a charge of 25
            // that is 10 * 3 - 25 = 5.
            return (float)this.m_OneCoolTime * (float)(this.SkillCount + 1) - (float)this.m_ChargeTime;
        }
    }

    public float CountCoolTimeRate
    {
        get
        {
            // Counts whole and partial uses together, which is 2.5 in the example above.
            return (float)this.m_ChargeTime / (float)this.m_OneCoolTime;
        }
    }

    public int SkillCount
    {
        get
        {
            // Truncates toward zero, so 25 / 10 gives 2 ready uses.
            return (int)((float)this.m_ChargeTime / (float)this.m_OneCoolTime);
        }
    }

    public int SkillMaxCount
    {
        get
        {
            return this.m_MaxCount;
        }
    }

    public bool IsPauseCharge { get; set; }

    public BattleDefine.ATTACK_CHARACTERISTIC Characteristic { get; private set; }

    public List<string> OtherCharacteristic
    {
        get
        {
            return this.m_OtherCharacteristic;
        }
    }

    public Sprite ButtonIcon { get; private set; }

    public string AccessoryId
    {
        get
        {
            return this.m_AccessoryVo.accessory_id;
        }
    }

    public string MotionId
    {
        get
        {
            return this.m_AccessoryVo.m_accessory_mast_VO.motion_id;
        }
    }

    public accessory_mast_VO AccessoryMast
    {
        get
        {
            return this.m_AccessoryVo.m_accessory_mast_VO;
        }
    }

    public void PreInit(AccessoryVO accessoryVo, BattlePlayer player)
    {
        this.m_AccessoryVo = accessoryVo;
        // Both the character-specific key and the plain motion id are passed to
        // BattleMasterData.Load. PreInit must run before Init, which reads m_AccessoryVo and
        // m_BattleMaster.
        string s = this.MotionId + "-" + player.CharacterVo.chara_id;
        string[] texts = new string[]
        {
            s,
           MotionId
        };
        this.m_BattleMaster = BattleMasterData.Load(texts, null, this);
    }

    public IEnumerator Init(BattlePlayer player, BattleVoice voice, bool isCharaSkill)
    {      
        this.m_Power.Value = (float)this.m_AccessoryVo.current_power;
        this.m_Revision.Value = (float)this.m_AccessoryVo.current_revision;
        this.m_BuffTime.Value = this.m_AccessoryVo.current_buff_time;
        this.m_OneCoolTime.Value = this.m_AccessoryVo.current_cooltime;
        this.m_MaxCount = this.m_AccessoryVo.current_count;
        // A use count of zero or less is logged and raised to 1, so the cap below is not zero.
        if (this.m_MaxCount <= 0)
        {
            var baseDebug = new BaseDebug();
            baseDebug.LogError("弾数が0の技:" + this.m_AccessoryVo.accessory_id);
            this.m_MaxCount = 1;
        }
        if (isCharaSkill)
        {
            // Character skills get extra uses from the CHARACTER_SKILL_NUM_UP buff sum. This is
            // added before the cap is computed, and the cap is set only here.
            this.m_MaxCount += (int)player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.CHARACTER_SKILL_NUM_UP, 1f);
        }
        this.m_MaxChargeTime.Value = (float)this.m_MaxCount * (float)this.m_OneCoolTime;
        // The skill starts fully charged.
        this.ChargeMax();
        this.m_BattleMaster.m_BattleVoice = voice;
        this.Characteristic = BattleUtili.ConvCharacteristic(this.AccessoryMast.characteristic, out this.m_OtherCharacteristic);
        bool isEnd = false;
        ResourceUtil.LoadAccessoryBattleIconImage(m_AccessoryVo.m_accessory_mast_VO.battle_icon_id, sprite =>
        {
            this.ButtonIcon = sprite;
            isEnd = true;
        });
        // The coroutine ends only after the load callback runs, so a caller that runs it to
        // completion has ButtonIcon set.
        while (!isEnd)
        {
            yield return null;
        }
        yield break;
    }

    public void InitBySuperSkill(BattlePlayer player)
    {
        // Only Characteristic is set here; stats and charge are left as they are.
        this.Characteristic = BattleUtili.ConvCharacteristic(player.CharacterVo.m_chara_special_skill_level_mast_VO.characteristic, out this.m_OtherCharacteristic);
    }

    public void ChargeMax()
    {
        this.m_ChargeTime.Value = (float)this.m_MaxChargeTime;
    }

    public void ChargeEmpty()
    {
        this.m_ChargeTime.Value = 0f;
    }

    public void ChargeNum(float num)
    {
        // Adds num uses' worth of time: ChargeNum(1.5) with a cooldown of 10 adds 15, still
        // subject to the pause and the cap.
        this.ChargeTime((float)this.m_OneCoolTime * num);
    }

    public void ChargeTime(float deltTime)
    {
        if (!this.IsPauseCharge)
        {
            // While paused, nothing is added; otherwise the charge is capped at the maximum.
            if ((float)this.m_ChargeTime + deltTime < (float)this.m_MaxChargeTime)
            {
                this.m_ChargeTime.Value += deltTime;
            }
            else
            {
                this.m_ChargeTime.Value = (float)this.m_MaxChargeTime;
            }
        }
    }

    public void UseCount(int count)
    {
        // Spending ignores IsPauseCharge. The charge is floored at zero, so spending more uses
        // than are ready simply empties it.
        this.m_ChargeTime.Value -= (float)this.m_OneCoolTime * (float)count;
        if (this.m_ChargeTime < 0f)
        {
            this.m_ChargeTime.Value = 0f;
        }
    }

    public void UpdateLocal(float deltTime)
    {
        this.ChargeTime(deltTime);
    }
}
