/*
 * Drives the super-skill button. The gauge and icon follow the player's super-skill rate, and an
 * integer "State" sent to the Animator picks the button animation. Init stores the default gauge
 * sprite, then Reset picks normal or shadow mode from the player's buffs. Update normally animates
 * the fill and chooses OPEN, FULL or SHADOW_OPEN, and plays the charge effect when the count
 * changes. While the time-count buff is active, the fill instead shows the buff's time rate.
 * BreakButton is called from outside and locks the state to BREAK. One Spine object is shared by
 * the charge and break effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUISuperSkillButton : ScaleButton2D
{
	/// <summary>
	/// The numbers are sent to the animator as they are, so the explicit 10 and 20 must match the
	/// animator's transition conditions.
	/// </summary>
	enum ANIM_STATE
	{
		OPEN,
		ORIGINAL_COMBO,
		BREAK,
		CLOSE,
		SHADOW_OPEN = 10,
		FULL = 20,
	}

    /// <summary>
    /// /アニメーター
    /// </summary>
    [SerializeField]
	private Animator 	m_Animator;

    /// <summary>
    /// 枠
    /// </summary>
    [SerializeField]
	public Image  		m_Image;

    /// <summary>
    /// アイコン
    /// </summary>
    [SerializeField]
	public Image 		m_ImageIcon;

    /// <summary>
    /// ゲージ
    /// </summary>
    [SerializeField]
	public Image  		m_Gauge;

	/// <summary>
	/// 影用ゲージ
	/// </summary>
	[SerializeField]
	private Sprite 		m_ShadowGaugeSprite;

	/// <summary>
	/// ゲージのデフォルトスプライト.
	/// </summary>
	private Sprite 		m_DefaultGaugeSprite;

    /// <summary>
    /// 五稜星
    /// </summary>
    [SerializeField]
	public Image[] 		m_Lights;

    /// <summary>
    /// カウント上昇時エフェクトアニメーション
    /// </summary>
    [SerializeField]
	private SkeletonAnimation		m_Charge;

    /// <summary>
    /// チャージアニメーション名
    /// </summary>
    [SerializeField]
	private string		m_ChargeAnimeName;

    /// <summary>
    /// オリジナルコンボの時に出るエフェクト
    /// </summary>
    [SerializeField]
	private string		m_BreakAnimeName;

	/// <summary>
	/// EFの描画順.
	/// </summary>
	[SerializeField]
	private int			m_ChargeOrder;

	/// <summary>
	/// EF描画順.
	/// </summary>
	[SerializeField]
	private int			m_BreakOrder;

    /// <summary>
    /// ステータス
    /// </summary>
    private readonly int ANIM_HASH_STATE = Animator.StringToHash("State");
	/// <summary>
	/// The last state that was sent, kept so Update can tell whether BREAK or CLOSE must be left
	/// alone.
	/// </summary>
	private ANIM_STATE           m_State;

	private int      			 m_OldCount;

	private float 				 m_DelayTime;

	/// <summary> ゲージ上昇速度 </summary>
	[SerializeField]
	private float m_MaxGaugeSpeed = 0.1f;

	private bool IsShadow
	{
		// Shadow mode is recognized by the gauge currently holding the shadow sprite.
		get { return m_Gauge.sprite == m_ShadowGaugeSprite; }
	}
			
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="player">Player.</param>
	public void Init(BattlePlayer player)
	{
		// Stored before Reset can swap in the shadow sprite, so a later non-shadow Reset can put
		// the default back.
		m_DefaultGaugeSprite = m_Gauge.sprite;

		Reset(player);
	}

	/// <summary>
	/// リセットする.
	/// </summary>
	/// <param name="player">Player.</param>
	public void Reset(BattlePlayer player)
	{
		m_OldCount = -1;
		m_DelayTime = 0.0f;

		// In shadow mode the icon is mirrored by a -1 X scale, and the button shows only if the
		// super skill can be used right now.
		if( player.Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SUPER_SKILL) )
		{
			m_Gauge.sprite = m_ShadowGaugeSprite;
			m_ImageIcon.transform.localScale = new Vector3(-1, 1, 1);

			if( player.IsSuperSkillEnable() )
			{
				gameObject.SetActive(true);
				SetState(ANIM_STATE.SHADOW_OPEN);
			}
			else
			{
				gameObject.SetActive(false);
				SetState(ANIM_STATE.CLOSE);
			}
		}
		else
		{
			m_Gauge.sprite = m_DefaultGaugeSprite;
			m_ImageIcon.transform.localScale = Vector3.one;
			SetState(ANIM_STATE.OPEN);
			gameObject.SetActive(true);
		}
		if(m_State == ANIM_STATE.BREAK) {
			m_Charge.gameObject.SetActive (false);
		}
		ResetAnimatorTime ();

		// Refreshes at once, so the fill and state match the player in the same frame.
		Update();
	}

	/// <summary>
	/// アニメータの時間をリセットして、五芒星のアニメを最初のアニメと同期させる
	/// </summary>
	public void ResetAnimatorTime ()
	{
		// Matches the first skill button's light animator time, so the super button's stars blink
		// in step with it.
		float time = BattleUI.Instance.SkillButtons [0].m_LightAnimator.GetTime ();
		m_Animator.SetTime (time);
	}

	/// <summary>
	///コンティニューする.
	/// </summary>
	/// <param name="player">Player.</param>
	public void OnContinue(BattlePlayer player)
	{
		// Outside shadow mode this does nothing; the button keeps its current state.
		if( player.Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SUPER_SKILL) )
		{
			gameObject.SetActive(true);
			SetState(ANIM_STATE.SHADOW_OPEN);
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void Update()
	{
		if(SQ_BattleCtrl.Instance == null || SQ_BattleCtrl.Instance.Player == null)
		{
			return;
		}
		
		// Clamped so an overfilled rate still reads as exactly full.
		float rate = Mathf.Min(SQ_BattleCtrl.Instance.Player.SuperSkillGaugeRate, 1.0f);

		m_Image.raycastTarget = SQ_BattleCtrl.Instance.Player.IsSuperSkillEnable() && !IsGray;
		ButtonEnable = m_Image.raycastTarget;

		//Time count
		if( SQ_BattleCtrl.Instance.Player.Buff.IsBuff(BattleDefine.BUFF_ID.SUPER_SKILL_BUTTON_TIME_COUNT))
		{
			// While this buff lasts, the fill shows the buff's lowest time rate, and the normal
			// gauge animation, delay and count tracking are skipped.
			float  timeRate = SQ_BattleCtrl.Instance.Player.Buff.GetBuffTimeRateMin(BattleDefine.BUFF_ID.SUPER_SKILL_BUTTON_TIME_COUNT);
			m_Gauge.fillAmount = timeRate;
			
			if( SQ_BattleCtrl.Instance.Player.Buff.IsBuff(BattleDefine.BUFF_ID.ORIGINAL_COMBO) )
			{
				SetState(ANIM_STATE.ORIGINAL_COMBO);
				for(int i = 0; i < m_Lights.Length; i++)
				{
					var light = m_Lights [i];
					light.enabled = true;		
				}
			}
			else
			{
				SetState(ANIM_STATE.FULL);
				for(int i = 0; i < m_Lights.Length; i++)
				{
					var light = m_Lights [i];
					light.enabled = false;		
				}
			}
			// base.Update still runs on this path, so the button takes input while the timer
			// shows.
			base.Update();
			return;
		}
			
		if(m_DelayTime > 0)
		{
			m_DelayTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
			// Returns before base.Update, so key input and press counting also pause during the
			// delay.
			return;
		}
			
		// A max count of 1 makes the gauge a single charge: the count changes only when it fills
		// or empties.
		BattleUtili.UpdateGaugeResult result = BattleUtili.UpdateGauge(rate, m_OldCount, m_Gauge.fillAmount, 1);
		m_Gauge.fillAmount = result.rate;
		if (result.rate < 1.0f) {
			// Below full, BREAK and CLOSE are kept, so a broken or closed button does not pop back
			// to OPEN.
			if( m_State != ANIM_STATE.BREAK && m_State != ANIM_STATE.CLOSE ) {
				SetState( ANIM_STATE.OPEN );
			}
			
		} else {
			// When full, the shadow variant turns the object back on, since Reset may have hidden
			// it.
			if( SQ_BattleCtrl.Instance.Player.Buff.IsBuff(BattleDefine.BUFF_ID.SHADOW_SUPER_SKILL) ) {
				gameObject.SetActive(true);
				SetState( ANIM_STATE.SHADOW_OPEN );
			} else {
				SetState( ANIM_STATE.FULL );
			}
		}
			

		// These are the same rules as for the regular skill buttons: not on the first refresh,
		// only on a real count change, only with the UI visible and no event running.
		if (m_OldCount >= 0 && result.isCountChange && m_Charge != null && BattleUI.Instance.UICanvasGroup.alpha > 0 && !SQ_BattleCtrl.Instance.IsEvent)
		{
			ChargeButton();
		}
			
		if( result.rate < 1.0f )
		{
			// The icon stays at half alpha until the gauge is full.
			m_ImageIcon.color = new Color(1, 1, 1, 0.5f);
		}
		else
		{
			m_ImageIcon.color = Color.white;
		}
			
		m_OldCount = result.count;
			
		for(int i = 0; i < m_Lights.Length; i++)
		{
			var light = m_Lights [i];
			light.enabled = result.count >= 1;		
		}

		base.Update();
	}

	/// <summary>
	/// ゲージ開始までのディレイセット
	/// </summary>
	/// <param name="delay">Delay.</param>
	public void SetDelay(float delay)
	{
		m_DelayTime = delay;
	}

	/// <summary>
	/// ステートアニメーション セット
	/// </summary>
	/// <param name="state"></param>
	private void SetState(ANIM_STATE state)
	{
		m_State = state;
		// The stored value and the animator parameter are always updated together.
		m_Animator.SetInteger(ANIM_HASH_STATE, (int)state);
	}

	/// <summary>
	/// ボタンを満タンにする
	/// </summary>
	private void ChargeButton()
	{
		SetButtonAnime (m_ChargeAnimeName, m_ChargeOrder, "se074");
	}

	/// <summary>
	/// ボタンが満タンにならずにおわる
	/// </summary>
	public void BreakButton()
	{
		SetButtonAnime (m_BreakAnimeName, m_BreakOrder, "se513");
		// Setting BREAK after the effect keeps Update from switching back to OPEN while the gauge
		// is below full.
		SetState(ANIM_STATE.BREAK);
	}

	/// <summary>
	/// アニメ付けパラメータセット uguiは0120なので、エフェクト側で４では通常の描画より手前になってしまい表示がおかしくなる
	/// </summary>
	private void SetButtonAnime(string animName, int order, string se)
	{
		// The object is turned on first, because Reset has hidden it in some cases.
		m_Charge.gameObject.SetActive (true);
		m_Charge.AnimationName = animName;
		Renderer r = m_Charge.GetComponent<Renderer> ();
		if(r != null) {
			// The sorting order comes from the caller, so the charge and break effects can be
			// layered differently against the UI.
			r.sortingOrder = order;
		}
		// Resetting the skeleton rebuilds it with the new animation name, so the effect plays from
		// the start.
		m_Charge.Reset ();
		SQ_BattleCtrl.Instance.SoundManager.PlaySe2D (se, 1.0f, 1.0f);
	}
}
