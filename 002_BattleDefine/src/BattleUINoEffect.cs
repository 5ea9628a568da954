/*
 * Shows a short text effect above a battle character. Reset sets the target, the delay and the
 * hit-stop duration, and chooses whether finishing hides the object for reuse or destroys it.
 * Update runs after the base class update: it waits out the delay using unscaled battle time, then
 * shows the text, fires the Open trigger, follows the target each frame and ends the effect once
 * BattleUIDamageNumber.WaitHitStopAnime reports that it is done.
 */
using UnityEngine;

/// <summary>
/// キャラの上に出す文字の演出 (ノーエフェクト・アーマー・ラッキー).
/// delay 秒後にアニメを開き、ヒットストップの時間だけ出して閉じる. キャラが無い時は置いた場所に出す.
/// </summary>
public class BattleUINoEffect : BattleEffectBase
{
    // 開くアニメの Trigger
    private const string OPEN_ANIMATION_TRIGGER = "Open";

    [SerializeField]
    private Animator m_Anim;

    // 表示位置 (キャラの位置に合わせる)
    [SerializeField]
    private RectTransform m_HitPos;

    /// <summary>
    /// Canvas space used for positioning; Reset fetches it if Init was not called first.
    /// </summary>
    private RectTransform m_ParentRectTransform;
    /// <summary>
    /// With a null target, m_HitPos stays where it was placed.
    /// </summary>
    private BattleCharacterBase m_Target;
    private float m_DelayTime;
    private float m_HitStopTime;

    public void Init()
    {
        m_ParentRectTransform = transform.parent.GetComponent<RectTransform>();
    }

    /// <summary>
    /// 表示を始める (isPool はプールの物か、プールの物は終わったら隠し、そうでない物は消す)
    /// </summary>
    public void Reset(BattleAttackData attackData, BattleCharacterBase characterBase, float delay, bool isPool)
    {
        if (m_ParentRectTransform == null)
        {
            Init();
        }
        m_Target = characterBase;
        m_DelayTime = delay;
        // 0を渡すと1フレーム分で閉じるので、最低時間を保障する
        m_HitStopTime = Mathf.Max(attackData != null ? attackData.HitStopTime : 0f, 0.1f);
        m_CurrentDestroyTime = 0.0f;
        if (isPool)
        {
            Init(me => gameObject.SetActive(false));
        }
        else
        {
            Init(me => Destroy(gameObject));
        }
        // With no delay the text is shown and opened at once; otherwise it stays hidden until the
        // countdown in Update reaches zero.
        m_HitPos.gameObject.SetActive(m_DelayTime <= 0f);
        if (m_DelayTime <= 0f)
        {
            m_Anim.SetTrigger(OPEN_ANIMATION_TRIGGER);
        }
        // Places the text before the first frame.
        UpdatePos();
    }

    protected override void Update()
    {
        base.Update();

        // Nothing more runs once the base class reports that the effect has finished.
        if (IsEnd)
        {
            return;
        }

        if (m_DelayTime > 0f)
        {
            // For example, a 0.2 s delay with 0.05 s ticks opens on the fourth tick; any overshoot
            // below zero is not carried over.
            m_DelayTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
            if (m_DelayTime > 0f)
            {
                return;
            }
            m_HitPos.gameObject.SetActive(true);
            m_Anim.SetTrigger(OPEN_ANIMATION_TRIGGER);
        }

        UpdatePos();

        // The hit-stop time is passed by reference, so the helper can change it from frame to
        // frame.
        if (BattleUIDamageNumber.WaitHitStopAnime(m_Anim, ref m_HitStopTime))
        {
            SetEnd();
        }
    }

    private void UpdatePos()
    {
        if (m_Target != null && SQ_BattleCtrl.Instance.BattleCamera)
        {
            // Anchors at the target's position raised by its BodyHeight.
            Vector2 offset = CameraUtil.WorldPosToCanvasLocalPosForBattle(SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, SQ_BattleCtrl.Instance.CanvasScaler, m_Target.transform.position + new Vector3(0, m_Target.BodyHeight, 0), m_ParentRectTransform);
            m_HitPos.localPosition = offset;
        }
    }
}
