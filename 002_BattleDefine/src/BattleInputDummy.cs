/// <summary>
/// 外部から操作することを想定したダミーの入力
/// </summary>
public class BattleInputDummy : IBattleInput
{


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BattleInputDummy()
    {
        // Times start at 999, the same value SkillButtonLastPressTime returns for an unpressed
        // skill. An index of -1 keeps skill buttons 0 and 1 unpressed.
        this.LastFlickTime = 999;
        this.LastStickPressTime = 999;
        this.AttackButtonLastPressTime = 999;
        this.SuperSkillButtonLastPressTime = 999;
        this.SkillButtonPressIndex = -1;
    }

    /// <summary>
    /// Copies stick, flick, attack and super-skill state. IsStickPress, AttackButtonPressTime,
    /// AttackButtonLastHoldTime and the skill index are not copied.
    /// </summary>
    public void CopyParam(IBattleInput target)
    {
        this.StickInput = target.StickInput;
        this.FlickInput = target.FlickInput;
        this.LastStickPressTime = target.LastStickPressTime;
        this.LastFlickTime = target.LastFlickTime;
        this.IsAttackButtonPressNow = target.IsAttackButtonPressNow;
        this.IsAttackButtonPress = target.IsAttackButtonPress;
        this.AttackButtonLastPressTime = target.AttackButtonLastPressTime;
        this.IsSuperSkillButtonPress = target.IsSuperSkillButtonPress;
        this.SuperSkillButtonLastPressTime = target.SuperSkillButtonLastPressTime;
    }

    public UnityEngine.Vector2 StickInput
    {
        get;
        set;
    }

    /// <summary>
    /// 移動スティック入力がされているか
    /// </summary>
    public bool IsStickInput
    {
        get
        {
            // The threshold is on squared length: (0.1, 0.1) gives 0.02 and counts as no input,
            // while (0.2, 0) gives 0.04 and counts.
            return StickInput.sqrMagnitude > 0.025f;
        }
    }

    /// <summary>
    /// 何か入力がされている
    /// </summary>
    public bool IsAnyInput
    {
        get
        {
            // Only skill indexes 0 and 1 count as input here.
            return IsStickInput || IsAttackButtonPress || IsSkillButtonPress(0) || IsSkillButtonPress(1);
        }
    }

    public UnityEngine.Vector2 FlickInput
    {
        get;
        set;
    }

    public float LastFlickTime
    {
        get;
        set;
    }

    public bool IsStickPress
    {
        get;
        set;
    }

    public float LastStickPressTime
    {
        get;
        set;
    }

    public bool IsAttackButtonPressNow
    {
        get;
        set;
    }

    public bool IsAttackButtonPress
    {
        get;
        set;
    }

    public float AttackButtonPressTime
    {
        get;
        set;
    }

    public float AttackButtonLastHoldTime
    {
        get;
        set;
    }

    public float AttackButtonLastPressTime
    {
        get;
        set;
    }

    public int AttackButtonRepeatNum
    {
        get
        {
            // The dummy never reports repeated attack presses.
            return 0;
        }
    }

    /// <summary>
    /// Character switching is never pressed in this input: the checks return false, the press time
    /// is 999 and the reset does nothing.
    /// </summary>
    public bool IsCharacterSwitchButtonPressNow(int index)
    {
        return false;
    }

    public bool IsCharacterSwitchButtonPress(int index)
    {
        return false;
    }

    public float CharacterSwitchLastPressTime(int index)
    {
        return 999;
    }

    public void ResetCharacterSwitchButtonLastPress(int index)
    {
    }

    public bool IsSkillButtonPressNow(int index)
    {
        // One index models the only pressed skill, so "press now" and "press" give the same
        // answer.
        return this.SkillButtonPressIndex == index;
    }

    public bool IsSkillButtonPress(int index)
    {
        return this.SkillButtonPressIndex == index;
    }

    public float SkillButtonLastPressTime(int index)
    {
        // Reports 0 for the pressed skill and 999 for every other index.
        return this.SkillButtonPressIndex == index ? 0 : 999;
    }

    public void ResetSkillButtonLastPress(int index)
    {
        // Clears the pressed skill whatever index is passed.
        this.SkillButtonPressIndex = -1;
    }

    public void SetSkillButton(int index)
    {
        this.SkillButtonPressIndex = index;
    }

    public int SkillButtonPressIndex
    {
        get;
        set;
    }

    public bool IsSuperSkillButtonPress
    {
        get;
        set;
    }


    public float SuperSkillButtonLastPressTime
    {
        get;
        set;
    }

}
