/*
 * Shows a floating number for one hit or heal. Init runs once to set up the two SpriteNumbers and
 * cache the parent RectTransform. Reset configures the object for each hit: value, gradient and
 * back colours, size from the damage-size setting, result badges and animation trigger. It then
 * runs Update once. Update uses WaitHitStopAnime: after the open animation finishes it counts down
 * the hit-stop time, triggers Close, and calls SetEnd once CloseLoop is reached.
 * LateUpdateAfterCamera positions the number by projecting the stored world position through the
 * battle camera.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <ingroup ui_battle_be>
/// ダメージ数字UI
/// </summary>
public class BattleUIDamageNumber : BattleEffectBase
{
    /// <summary>
    /// 演出の種類
    /// </summary>
    private enum Results
    {
        /// <summary>
        /// クリティカル
        /// </summary>
        Critical,

        /// <summary>
        /// ガード
        /// </summary>
        Guard,

        /// <summary>
        /// ふんずけ
        /// </summary>
        Fumble,

        /// <summary>
        /// 弱点
        /// </summary>
        Weakness,

        /// <summary>
        /// 耐性
        /// </summary>
        Resist,

        /// <summary>
        /// アーマー
        /// </summary>
        Armored,

        /// <summary>
        /// MISS
        /// </summary>
        Miss,

        /// <summary>
        /// 必殺
        /// </summary>
        Fatal
    }

    /// <summary>通常時のダメージ数値の設定</summary>
    private static readonly Color32 DEFAULT_BACK_COLOR = new Color32(68, 68, 68, 255);

    /// <summary>
    /// In each colour set, BACK tints the number's back images, TOP becomes the gradient's left
    /// colour and BOTTOM its right colour.
    /// </summary>
    private static readonly Color32 HEAL_BACK_COLOR = new Color32(0, 64, 6, 255);
    private static readonly Color32 HEAL_TOP_COLOR = new Color32(255, 245, 138, 255);
    private static readonly Color32 HEAL_BOTTOM_COLOR = new Color32(153, 177, 17, 255);

    private static readonly Color32 HEAL_SPE_BACK_COLOR = new Color32(100, 9, 26, 255);
    private static readonly Color32 HEAL_SPE_TOP_COLOR = new Color32(255, 245, 138, 255);
    private static readonly Color32 HEAL_SPE_BOTTOM_COLOR = new Color32(246, 94, 94, 255);

    private static readonly Color32 HEAL_SKILL_BACK_COLOR = new Color32(0, 51, 98, 255);
    private static readonly Color32 HEAL_SKILL_TOP_COLOR = new Color32(255, 245, 138, 255);
    private static readonly Color32 HEAL_SKILL_BOTTOM_COLOR = new Color32(75, 190, 201, 255);

    /// <summary>クリティカル時のダメージ数値の設定</summary>
    private static readonly Color32 CRITICAL_BACK_COLOR = new Color32(47, 23, 14, 255);
    private static readonly Color32 CRITICAL_TOP_COLOR = new Color32(204, 179, 78, 255);
    private static readonly Color32 CRITICAL_BOTTOM_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>弱点時のダメージ数値の設定</summary>
    private static readonly Color32 WEAKNESS_BACK_COLOR = new Color32(37, 31, 31, 255);
    private static readonly Color32 WEAKNESS_TOP_COLOR = new Color32(255, 174, 78, 255);
    private static readonly Color32 WEAKNESS_BOTTOM_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>耐性時のダメージ数値の設定</summary>
    private static readonly Color32 RESIST_BACK_COLOR = new Color32(37, 31, 31, 255);
    private static readonly Color32 RESIST_TOP_COLOR = new Color32(138, 215, 255, 255);
    private static readonly Color32 RESIST_BOTTOM_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>ガード時のダメージ数値の設定</summary>
    private static readonly Color32 GUARD_BACK_COLOR = new Color32(37, 31, 31, 255);
    private static readonly Color32 GUARD_TOP_COLOR = new Color32(213, 178, 239, 255);
    private static readonly Color32 GUARD_BOTTOM_COLOR = new Color32(175, 175, 175, 255);

    /// <summary>必殺時のダメージ数値の設定</summary>
    private static readonly Color32 FATAL_BACK_COLOR = new Color32(24, 0, 0, 255);
    private static readonly Color32 FATAL_TOP_COLOR = new Color32(255, 201, 194, 255);
    private static readonly Color32 FATAL_BOTTOM_COLOR = new Color32(255, 19, 34, 255);

    /// <summary>プレイヤーの桁数によるサイズ調整値</summary>
    private static readonly float[] DIG_NUM_POW = new float[] { 1f, 1.6f, 2.2f };

    /// <summary>プレイヤーのダメージの倍率</summary>
    private const float PLAYER_DAMAGE_SCALE = 1.5f;

    /// <summary>クリティカル時の倍率</summary>
    private const float CRITICAL_DAMAGE_SCALE = 1.5f;

    /// <summary>ダメージ数値の場所</summary>
    [SerializeField]
    private Transform m_HitPos;

    /// <summary>ダメージ数値の裏側</summary>
    [SerializeField]
    private SpriteNumber m_NumberBack;

    /// <summary>ダメージ数値必要</summary>
    [SerializeField]
    private SpriteNumber m_Number;

    /// <summary>ダメージ結果出力UIボタン</summary>
    [SerializeField]
    private Image m_ResultDisp;

    /// <summary>ダメージ結果出力UIボタン</summary>
    [SerializeField]
    private System.Collections.Generic.List<Image> m_ResultDispList;

    /// <summary>ダメージ結果出力UI画像</summary>
    [SerializeField]
    private Sprite[] m_ResultSprites;

    /// <summary>アニメ</summary>
    [SerializeField]
    private Animator m_Anim;

    /// <summary>ダメージ</summary>
    private int m_Damage;

    /// <summary>ダメージ表示を載せるのに必要</summary>
    private Vector3 m_BattlePos;

    /// <summary>ヒットストップ時間</summary>
    private float m_HitStopTime;

    /// <summary>親の座標</summary>
    private RectTransform m_ParentRectTransform;

    /// <summary>ダメージ座標</summary>
    public Vector3 BattlePos { get { return m_BattlePos; } }

    /// <summary>ディレイ時間</summary>
    public float DelayTime { private get; set; }

    // 標準ダメージ数値アニメーションのTrigger
    private const string NORMAL_DAMAGE_NUMBER_ANIMATION_TRIGGER = "Open";

    // 標準ダメージ数値アニメーションのTrigger
    private const string NORMAL_DAMAGE_NUMBER_ANIMATION_TRIGGER_NOT_EXPAND = "Open_NotExpand";

    // 標準ダメージ数値アニメーションのTrigger
    private string NomalDamageNumberAnimationTrigger { get { return SQ_BattleCtrl.Instance.SettingDamageSize == SettingDamageSizeCtrl.DamageSize.LARGE ? NORMAL_DAMAGE_NUMBER_ANIMATION_TRIGGER : NORMAL_DAMAGE_NUMBER_ANIMATION_TRIGGER_NOT_EXPAND; } }

    // ガードダメージ数値アニメーションのTrigger
    private const string GUARD_DAMAGE_ANIMATION_TRIGGER = "Guard";

    // ガードダメージ数値アニメーションのTrigger
    private const string GUARD_DAMAGE_ANIMATION_TRIGGER_NOT_EXPAND = "Guard_NotExpand";

    // ガードダメージ数値アニメーションのTrigger
    private string GuardDamageNumberAnimationTrigger { get { return SQ_BattleCtrl.Instance.SettingDamageSize == SettingDamageSizeCtrl.DamageSize.LARGE ? GUARD_DAMAGE_ANIMATION_TRIGGER : GUARD_DAMAGE_ANIMATION_TRIGGER_NOT_EXPAND; } }

    public void Init()
    {
        m_Number.Init();
        m_NumberBack.Init();
        // This parent RectTransform is the canvas space that LateUpdateAfterCamera converts into,
        // so the parent must have one.
        m_ParentRectTransform = transform.parent.GetComponent<RectTransform>();
    }

    public void Reset(BattleAttackData attackData, BattleDamageUtili.DamageResult result, Vector3 battlePos, BattleCharacterBase target, float delayTime)
    {
        // The damage is truncated to an int, and the same value goes to both the front and back
        // numbers.
        m_Damage = (int)result.m_Damage;
        m_Number.Value = m_Damage;
        m_NumberBack.Value = m_Damage;
        m_BattlePos = battlePos;
        DelayTime = delayTime;
        m_HitStopTime = Mathf.Max(attackData.HitStopTime, 0.1f); // 0を渡すと1フレーム分でヒットストップ停止になるので、最低時間を保障する
        m_CurrentDestroyTime = 0.0f;

        // デフォルトの色を設定
        Color32 top = Color.white;
        Color32 bottom = Color.white;
        Color32 numberBackColor = DEFAULT_BACK_COLOR;

        // The colour chain stops at the first match, so order matters. Heal flags take priority
        // over fatal, and fatal over guard. A hit on a player-side target that is not a miss shows
        // red even if it is critical, and a critical weakness hit shows critical colours.
        if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP)
        {
            // 回復
            top = HEAL_TOP_COLOR;
            bottom = HEAL_BOTTOM_COLOR;
            numberBackColor = HEAL_BACK_COLOR;
        }
        else if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE)
        {
            // SPE回復
            top = HEAL_SPE_TOP_COLOR;
            bottom = HEAL_SPE_BOTTOM_COLOR;
            numberBackColor = HEAL_SPE_BACK_COLOR;
        }
        else if (result.m_IsFatal)
        {
            // 必殺
            m_Damage = 99999;
            // A fatal result always displays 99999 whatever the real damage was. The digit sizing
            // below uses this value too.
            m_Number.Value = m_Damage;
            m_NumberBack.Value = m_Damage;

            // 必殺
            top = FATAL_TOP_COLOR;
            bottom = FATAL_BOTTOM_COLOR;
            numberBackColor = FATAL_BACK_COLOR;
        }
        else if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL)
        {
            // スキル回復
            top = HEAL_SKILL_TOP_COLOR;
            bottom = HEAL_SKILL_BOTTOM_COLOR;
            numberBackColor = HEAL_SKILL_BACK_COLOR;
        }
        else if (result.IsAnyGuard)
        {
            // ガード
            top = GUARD_TOP_COLOR;
            bottom = GUARD_BOTTOM_COLOR;
            numberBackColor = GUARD_BACK_COLOR;
        }
        else if (BattleDefine.REGION_Extension.IsFriend(target.Region, BattleDefine.REGION.PLAYER) && !result.m_IsMiss)
        {
            // 味方攻撃時
            top = bottom = Color.red;
        }
        else if (result.m_IsCritical)
        {
            // クリティカル
            top = CRITICAL_TOP_COLOR;
            bottom = CRITICAL_BOTTOM_COLOR;
            numberBackColor = CRITICAL_BACK_COLOR;
        }
        else if (result.m_IsGuard || result.m_IsArmor || result.m_IsMiss)
        {
            // アーマー・ガード
            top = GUARD_TOP_COLOR;
            bottom = GUARD_BOTTOM_COLOR;
            numberBackColor = GUARD_BACK_COLOR;
        }
        else if (result.m_IsWeakness)
        {
            // 弱点
            top = WEAKNESS_TOP_COLOR;
            bottom = WEAKNESS_BOTTOM_COLOR;
            numberBackColor = WEAKNESS_BACK_COLOR;
        }
        else if (result.m_IsResist)
        {
            // 耐性
            top = RESIST_TOP_COLOR;
            bottom = RESIST_BOTTOM_COLOR;
            numberBackColor = RESIST_BACK_COLOR;
        }
        else
        {
            // 通常
            top = bottom = Color.white;
        }

        // 数値の色を設定
        for (int i = 0; i < m_Number.NumberGrads.Length; i++)
        {
            UiGradation2D uiGradation2D = m_Number.NumberGrads[i];
            uiGradation2D.ColorLeft = top;
            uiGradation2D.ColorRight = bottom;
        }

        // 数値裏の色を設定
        for (int i = 0; i < m_NumberBack.Numbers.Length; i++)
        {
            Image img = m_NumberBack.Numbers[i];
            img.color = numberBackColor;
        }

        // サイズが大きい設定
        SettingDamageSizeCtrl.DamageSize settingDamageSize = SQ_BattleCtrl.Instance.SettingDamageSize;
        // LARGE sets a base scale and SMALL keeps it at 1.0. NON keeps 1.0 but hides the digits of
        // both numbers.
        float resultScale = 1.0f;
        if (settingDamageSize == SettingDamageSizeCtrl.DamageSize.LARGE)
        {
            if (result.m_IsMiss)
            {
                resultScale = 1.0f;
            }
            else if (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER)
            {
                resultScale = PLAYER_DAMAGE_SCALE;
            }
            else if (result.m_IsCritical)
            {
                // クリティカルの場合
                resultScale = CRITICAL_DAMAGE_SCALE;
            }

            // 桁数によるサイズ調整
            if (!attackData.IsHeal)
            {
                // Only non-heal numbers of 10 or more grow by digit count: 10 to 99 uses
                // DIG_NUM_POW[0], 100 to 999 uses [1], and 1000 and up uses [2]. For example, a
                // critical 1234 on an enemy gives 1.5 × 2.2 = 3.3, and 250 damage on a player
                // gives 1.5 × 1.6 = 2.4.
                if (m_Damage >= 1000)
                {
                    resultScale *= DIG_NUM_POW[2];
                }
                else if (m_Damage >= 100)
                {
                    resultScale *= DIG_NUM_POW[1];
                }
                else if (m_Damage >= 10)
                {
                    resultScale *= DIG_NUM_POW[0];
                }
            }// if
        }
        else if (settingDamageSize == SettingDamageSizeCtrl.DamageSize.SMALL)
        {
            resultScale = 1.0f;
        }
        else if (settingDamageSize == SettingDamageSizeCtrl.DamageSize.NON)
        {
            // 数値を非表示にする
            m_Number.AllNumberSetActive(false);
            m_NumberBack.AllNumberSetActive(false);
        }

        m_Number.transform.localScale = Vector3.one * resultScale;
        m_NumberBack.transform.localScale = Vector3.one * resultScale;

        // Badges fill m_ResultDispList from slot 0 in this fixed order, each present flag taking
        // the next slot. Critical plus weakness gives slot 0 Critical and slot 1 Weakness.
        int dispNum = 0;
        if (result.m_IsCritical)
        {
            dispNum = SetResultDisp(dispNum, Results.Critical);
        }
        if (result.IsAnyGuard)
        {
            dispNum = SetResultDisp(dispNum, Results.Guard);
        }
        if (result.m_IsArmor)
        {
            // An armor result is shown with the Fumble sprite.
            dispNum = SetResultDisp(dispNum, Results.Fumble);
        }
        if (result.m_IsWeakness)
        {
            dispNum = SetResultDisp(dispNum, Results.Weakness);
        }
        if (result.m_IsResist)
        {
            dispNum = SetResultDisp(dispNum, Results.Resist);
        }
        if (result.m_IsSuperArmor)
        {
            // プレイヤーか、スーパーアーマータフネスに切り替わっている場合はスーパーアーマー
            if (target is BattlePlayer || (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.ARMORED_ENABLE) == BattleDefine.ATTACK_CHARACTERISTIC.ARMORED_ENABLE)
            {
                dispNum = SetResultDisp(dispNum, Results.Armored);
            }
        }
        if (result.m_IsMiss)
        {
            dispNum = SetResultDisp(dispNum, Results.Miss);
        }
        if (result.m_IsFatal)
        {
            dispNum = SetResultDisp(dispNum, Results.Fatal);
        }
        // Slots left unused by this hit are disabled, so badges from an earlier use of this object
        // do not linger.
        for (; dispNum < m_ResultDispList.Count; dispNum++)
        {
            m_ResultDispList[dispNum].enabled = false;
        }

        // The base Init receives a callback that deactivates this game object.
        Init(me => gameObject.SetActive(false));


        // Heals use the Heal trigger, and guard or armor results use the guard trigger. Every
        // other hit uses the normal trigger, in its expand or not-expand variant depending on
        // whether the damage size setting is LARGE.
        if (attackData.IsHeal)
        {
            m_Anim.SetTrigger("Heal");
        }
        else if (result.IsAnyGuard || result.m_IsArmor)
        {
            m_Anim.SetTrigger(GuardDamageNumberAnimationTrigger);
        }
        else
        {
            m_Anim.SetTrigger(NomalDamageNumberAnimationTrigger);
        }

        // 処理の切り替えタイミングによって座標がずれるのを防ぐ
        Update();
    }

    /// <summary>
    /// 特殊結果の出力対象のワークにどの特殊結果かを設定
    /// </summary>
    /// <param name="index">出力対象のワークのインデックス</param>
    /// <param name="result">特殊結果の種類</param>
    /// <returns>次の出力対象のワークのインデックス</returns>
    private int SetResultDisp(int index, Results result)
    {
        // The sprite is picked by the Results value, so m_ResultSprites must follow the enum's
        // order. SetNativeSize then resizes the image to that sprite.
        m_ResultDispList[index].sprite = m_ResultSprites[(int)result];
        m_ResultDispList[index].SetNativeSize();
        m_ResultDispList[index].enabled = true;
        return index + 1;
    }

    public void OnDestroy()
    {
        m_ResultSprites = null;
    }

    protected override void Update()
    {
        base.Update();

        // Once the effect has ended, the hit-stop wait is no longer polled.
        if (IsEnd)
        {
            return;
        }

        // The hit-stop time is passed by ref so its countdown carries over between frames. SetEnd
        // runs once the close animation reaches its loop.
        if (WaitHitStopAnime(m_Anim, ref m_HitStopTime))
        {
            SetEnd();
        }
    }

    public void LateUpdateAfterCamera()
    {
        if (SQ_BattleCtrl.Instance.BattleCamera)
        {
            Vector2 offset = CameraUtil.WorldPosToCanvasLocalPosForBattle(SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, SQ_BattleCtrl.Instance.CanvasScaler, m_BattlePos, m_ParentRectTransform);
            // Only m_HitPos moves, to the canvas-local point of the stored hit position. The
            // object's own transform stays put.
            m_HitPos.localPosition = offset;
        }
    }

    /// <summary>
    /// Runs in two phases, chosen by the sign of hitStopTime. While it is zero or more, the
    /// function waits for layer 0 to finish its current state, then subtracts unscaled game delta
    /// each frame and sets Close once the time reaches zero or below. With 0.1 s and 0.033 s frames
    /// that is 0.067, 0.034, 0.001, then -0.032, so Close is set on the fourth frame. While
    /// negative, it returns true once the animator rests in CloseLoop outside a transition.
    /// </summary>
    public static bool WaitHitStopAnime(Animator anim, ref float hitStopTime)
    {
        if (hitStopTime >= 0)
        {
            // 遷移中であれば未到達
            if (anim.IsInTransition(0))
            {
                return false;
            }

            // アニメーションの再生が終わって規定時間が経過していなければまだ表示する
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                // normalizedTime below 1 means the open animation's first pass is still playing,
                // so the countdown has not started yet.
                return false;
            }
            
            // ヒットストップ時間待つ
            hitStopTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;

            if (hitStopTime <= 0)
            {
                anim.SetTrigger("Close");
            }
        }
        else
        {
            // 遷移中であれば未到達
            if (anim.IsInTransition(0))
            {
                return false;
            }

            // ループ位置に到達したら終了
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
            {
                return true;
            }
        }

        // Every other case, including any frame where Close was just triggered, reports not
        // finished.
        return false;
    }
}
