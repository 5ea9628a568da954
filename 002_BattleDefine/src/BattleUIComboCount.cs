/*
 * Shows the combo counter, its time gauge, a scale-up of the digits, particles and damage-rate
 * text, reading combo state from SQ_BattleCtrl.Instance. Init must be called before Update does
 * anything. Each frame, Update fills the gauge from ComboTimeRate. When that rate falls from above
 * zero to zero or below, Update plays the close animation, stops the particles and marks
 * IsCloseAnime. OnAddCombo is called per added combo: it reopens the display, advances the digit
 * displays, picks a count animation, rescales the digits and, at fixed combo counts, refreshes the
 * rate text through OnChangeComboRate.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <ingroup ui_battle_be>
/// バトルコンボカウントUI
/// </summary>
public class BattleUIComboCount : MonoBehaviour
{
    /// <summary>アニメーション</summary>
    [SerializeField]
    public Animator m_ComboAnim = null;

    /// <summary>数字UIのSprite</summary>
    [SerializeField]
    public SpriteNumber[] m_ComboNums = null;

    /// <summary>規定の値に達した時の倍率に必要、「追加でSpriteNumberを1増やした回数 単位」</summary>
    [SerializeField]
    public int m_ScaleStepCombo = 20;

    /// <summary>倍率を変化させる際の値</summary>
    [SerializeField]
    public float m_ScaleStepSize = 0.1f;

    /// <summary>倍率の最大値</summary>
    [SerializeField]
    public float m_ScaleMax = 1.1f;

    /// <summary>ゲージ</summary>
    [SerializeField]
    public Image m_ComboGauge = null;

    /// <summary>SpriteNumberまとめて倍率を上げる</summary>
    [SerializeField]
    public Transform m_ComboScale = null;

    /// <summary>パーティクル</summary>
    [SerializeField]
    public ParticleSystem[] m_Particles = null;

    /// <summary>
    /// パーティクル再生を開始するコンボ数
    /// </summary>
    [SerializeField]
    public int m_ParticleStartComboNnum = 100;

    /// <summary>ダメージ補正率</summary>
    [SerializeField]
    public Text[] m_DamageRate = null;

    /// <summary>
    /// 連斬効果再生Animator
    /// </summary>
    [SerializeField]
    public Animator m_RenzankouEffectAnim;

    /// <summary>最後に設定された制限時間割合</summary>
    float m_OldComboTimeRate = 0.0f;

    /// <summary>最後に設定されたコンボダメージ倍率</summary>
    float m_OldComboDamageRate = 0.0f;

    /// <summary>
    /// This flag gates Update until Init has run.
    /// </summary>
    bool m_IsInit = false;

    /// <summary>
    /// <para>閉じるアニメ中かどうか</para>
    /// <para>閉じるアニメ中には状態が更新されないので変数で判断。これがないと閉じるアニメ中に状態が更新され、閉じる処理がずっと入って更新されなくなる。</para>
    /// </summary>
    bool IsCloseAnime { get; set; }

    public void Init()
    {
        m_IsInit = true;

        // Particle gravity is multiplied by the UI parent's world y scale so falling particles
        // keep pace with the scaled canvas. Calling Init again multiplies it again.
        float scaleY = SQ_BattleCtrl.Instance.UIParent.lossyScale.y;
        for (int i = 0; i < m_Particles.Length; i++)
        {
            ParticleSystem ps = m_Particles[i];
            ps.gravityModifier *= scaleY;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_ComboNums.Length; i++)
        {
            m_ComboNums[i] = null;
        }
        m_ComboNums = null;

        if (m_ComboGauge != null)
        {
            m_ComboGauge.sprite = null;
            m_ComboGauge.material = null;
            m_ComboGauge = null;
        }
    }

    void Update()
    {
        if (!m_IsInit)
        {
            return;
        }

        // ゲージの値更新
        if (m_ComboGauge != null)
        {
            // ComboTimeRate is used directly as the gauge's fill fraction.
            m_ComboGauge.fillAmount = (SQ_BattleCtrl.Instance.ComboTimeRate);
        }

        // 時間切れ
        if (m_OldComboTimeRate > 0 && SQ_BattleCtrl.Instance.ComboTimeRate <= 0)
        {
            // This block fires only on the frame the rate crosses to zero, because
            // m_OldComboTimeRate holds the previous frame's rate. For example, going from 0.02 to
            // 0 fires it, but staying at 0 does not.
            m_ComboAnim.SetTrigger("Close");
            IsCloseAnime = true;
            if (m_Particles.Length > 0)
            {
                m_Particles[0].Stop();
            }
            // IsCloseAnime is already true, so when Combo is this component the call only records
            // the new rate and leaves the text and the DamageRate animation untouched.
            BattleUI.Instance.Combo.OnChangeComboRate(false);
        }

        m_OldComboTimeRate = SQ_BattleCtrl.Instance.ComboTimeRate;
    }

    /// <summary>
    /// コンボ増加
    /// </summary>
    public void OnAddCombo()
    {
        // A new combo ends any close state, so rate changes may update the text again.
        IsCloseAnime = false;

        if (m_ComboNums != null)
        {
            // 1コンボ目はコンボ数欄にしか表示しない
            if (SQ_BattleCtrl.Instance.ComboNum > 1)
            {
                // 「最低でも1以上」と「現在のコンボ」で最大値を取る。これがないと、一度でもコンボが途切れて2コンボ目のアニメーションが入ると、2→1→2のように値が変動していまう。
                m_ComboNums[0].Value = Mathf.Max(1, m_ComboNums[1].Value);
            }
            else
            {
                // 1コンボ目は1
                m_ComboNums[0].Value = 1;
            }

            // Slot 1 shows the current count, and slot 0 was just given slot 1's previous value.
            // For example, going to combo 5 leaves slot 0 = 4 and slot 1 = 5, so the animator can
            // roll from the old number to the new one.
            m_ComboNums[1].Value = SQ_BattleCtrl.Instance.ComboNum;
        }

        // 値表示
        if (SQ_BattleCtrl.Instance.ComboNum % 10 == 0)
        {
            // 10の倍数の場合
            m_ComboAnim.SetTrigger("Count10");
        }
        else if (!IsCount10Animate)
        {
            // 10コンボアニメーション再生中は上書きしない
            m_ComboAnim.SetTrigger("Count");
        }

        //倍率を設定
        float addScale = Mathf.Min(1.0f + (SQ_BattleCtrl.Instance.ComboNum / m_ScaleStepCombo) * m_ScaleStepSize, m_ScaleMax);
        // The scale steps up once per m_ScaleStepCombo combos through integer division and is
        // capped at m_ScaleMax. With defaults of 20, 0.1 and 1.1, combos 0 to 19 give 1.0 and 45
        // gives min(1.2, 1.1) = 1.1.
        m_ComboScale.localScale = Vector3.one * addScale;

        // Particles are only touched while BattleUI reports IsAlphaFade. The first particle object
        // is shown at or above the start count but is played only on the exact combo that reaches
        // it.
        if (BattleUI.Instance.IsAlphaFade && m_Particles.Length > 0)
        {
            m_Particles[0].gameObject.SetActive(SQ_BattleCtrl.Instance.ComboNum >= m_ParticleStartComboNnum);
            if (SQ_BattleCtrl.Instance.ComboNum == m_ParticleStartComboNnum)
            {
                m_Particles[0].Play();
            }
        }

        // The rate text is refreshed only at exactly 100 and 150 combos, not at every combo.
        if(SQ_BattleCtrl.Instance.ComboNum == 100 || SQ_BattleCtrl.Instance.ComboNum == 150)
        {
            OnChangeComboRate();
        }
    }


    /// <summary>
    /// ダメージ補正率の変更
    /// </summary>
    public void OnChangeComboRate(bool isOpenAnime = true)
    {
        float comboDamageAddRate = SQ_BattleCtrl.Instance.ComboDamageAddRate;
        // An unchanged rate does nothing. The new rate is stored before the close check, so a
        // change seen during the close animation is not shown again later.
        if (Mathf.Approximately(m_OldComboDamageRate, comboDamageAddRate)) { return; }
        m_OldComboDamageRate = comboDamageAddRate;

        // During the close animation only calls that request the open animation may rewrite the
        // text.
        if (IsCloseAnime && !isOpenAnime) {
            return;
        }

        // The text comes from the text master's format string with the rate as a rounded percent,
        // e.g. 0.25 becomes 25.
        StringBuilder sb = new StringBuilder(string.Format(text_mast_Proxy.Get_string("BATTLE_TEXT_UI_COMBO_DAMAGE_RATE"), Mathf.RoundToInt(comboDamageAddRate * 100)));
        for (int i = 0; i < m_DamageRate.Length; i++)
        {
            // Every damage-rate Text gets the same string.
            m_DamageRate[i].text = sb.ToString();
        }

        if (isOpenAnime)
        {
            // The DamageRate trigger is set only when isOpenAnime is true, so the text can be
            // updated without replaying that animation.
            m_ComboAnim.SetTrigger("DamageRate");
        }
    }

    /// <summary>
    /// This shows or hides the first particle object on fade. On fade-in it restarts only if the
    /// combo is already at or past the particle start count.
    /// </summary>
    public void OnFade(bool isIn)
    {
        m_Particles[0].gameObject.SetActive(isIn);
        if (isIn && SQ_BattleCtrl.Instance.ComboNum >= m_ParticleStartComboNnum)
        {
            m_Particles[0].Play();
        }
    }

    /// <summary>
    /// 連斬効果の開始
    /// </summary>
    public void StartRenzankouEffect()
    {
        // 初期化されてなければ弾く
        if (m_RenzankouEffectAnim == null || m_ComboNums.Length < 3) { return; }

        // コンボ数の表示処理
        m_ComboNums[2].Value = SQ_BattleCtrl.Instance.ComboNum;

        // トリガーをセットしてエフェクトを表示してもらう
        m_RenzankouEffectAnim.SetTrigger("Effect");
    }

    /// <summary>
    /// This is true only while layer 0's current state is named Count10. OnAddCombo uses it so a
    /// plain Count trigger does not cut off the ten-combo animation.
    /// </summary>
    public bool IsCount10Animate {
        get {
            if (m_ComboAnim == null) return false;
            if (m_ComboAnim.GetCurrentAnimatorStateInfo(0).IsName("Count10")) return true;
            return false;
        }
    }
}
