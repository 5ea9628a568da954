/*
 * Drives the look of one skill button, chosen by m_Index, from the player's skill state. Init
 * builds the charge-lamp lists from a template object, so it must run before Reset. Reset sets the
 * icon, the number of lamps and the rarity frame, then forces a refresh. Update runs every frame:
 * it enables input from the gauge rate and animates the gauge fill through
 * BattleUtili.UpdateGauge. When the charge count changes, it refreshes the lamps, gauge sprite,
 * colors and lights, and may play the charge effect. SetDelay holds the gauge still for a while.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// バトルUIボタン 装飾的な要素を全てこちらにまとめる
/// </summary>
public class BattleUISkillButton : ScaleButton2D
{
	/// <summary> 
	/// インデックス
	/// </summary>
	[SerializeField]
	public int m_Index;

	[SerializeField]
	public Image		m_ImageFrame;

	[SerializeField]
	public Sprite[]		m_ImageFrameRarity;


	[SerializeField]
	public Image		m_ImageBase;
	
	[SerializeField]
	public Color[]		m_ImageBaseElements;
	
	[SerializeField]
	public Image		m_ImageIcon;
    [SerializeField]
	public Image		m_Flame;

	/// <summary>
	/// ゲージ
	/// </summary>
	[SerializeField]
	public Image		m_Gauge;
	
    [SerializeField]
	public Sprite[]		m_GaugeSprites;

    /// <summary>
    /// 五芒星
    /// </summary>
    [SerializeField]
	public Image[]		m_Lights;
	
    /// <summary>
    /// 五芒星のアニメーション
    /// </summary>
    [SerializeField]
	public Animator		m_LightAnimator;

    /// <summary>
    /// スキルの数表示
    /// </summary>
    [SerializeField]
	public GameObject		m_CountOrigine;

	/// <summary>
	/// チャージ時のエフェクト
	/// </summary>
	[SerializeField]
	public SkeletonAnimation		m_Charge;

	/// <summary> スキルの数表示 インスタンス </summary>
	private List<GameObject> m_CountLamps;
	/// <summary>
	/// Frames and lamps are kept index-aligned: entry i of m_CountLamps is the first child of entry
	/// i of m_CountFrames.
	/// </summary>
	private List<GameObject> m_CountFrames;

    /// <summary>
    /// Set to -1 by Reset, so the next Update treats the count as changed and refreshes everything
    /// without playing the charge effect.
    /// </summary>
    private int m_OldCount;         // 自分のチャージカウント
    /// <summary>
    /// Seconds left before the gauge starts moving; it counts down with the unscaled game delta.
    /// </summary>
    private float m_DelayTime;
	private bool  m_IsInit = false;

	/// <summary> ゲージ上昇速度 </summary>
	[SerializeField]
	public float m_MaxGaugeSpeed = 0.1f;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(BattleSkill skill) {
		// The template object is reused as lamp 0; later lamps are clones of it.
		m_CountFrames = new List<GameObject>();
		m_CountLamps = new List<GameObject>();
		m_CountFrames.Add(m_CountOrigine);
		m_CountLamps.Add(m_CountOrigine.transform.GetChild(0).gameObject);
		// With a null skill, nothing is configured, but Update still runs because m_IsInit becomes
		// true.
		if(skill != null) {
			Reset (skill);
		}
		m_IsInit = true;
	}

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset(BattleSkill skill)
    {
        //--------------------------
        //アイコン
        //--------------------------
        m_ImageIcon.enabled = true;
        m_ImageIcon.sprite = skill.ButtonIcon;
		m_IsInit = true;
		if(m_Charge != null && m_Charge.skeleton != null) {
			m_Charge.gameObject.SetActive(false);
		}
		//--------------------------
		//ゲージ
		//--------------------------
		int count = SQ_BattleCtrl.Instance.Player.GetSkillMaxCount(m_Index);
		--count;	// 5P一本ではなくて4P一本なので
        // Example: a max count of 5 gives 4 lamp slots, indices 0 to 3; any slot not yet built is
        // cloned.
        for (int i = 0; i < count; i++) {
			if (i < m_CountFrames.Count) {
				m_CountFrames [i].SetActive (true);
				m_CountLamps [i].SetActive (true);
			} else {
				// Clones go under the template's parent with local values kept, so they sit beside
				// it.
				GameObject original = Instantiate(m_CountOrigine);
				original.transform.SetParent(m_CountOrigine.transform.parent, false);
				m_CountFrames.Add (original);
				m_CountLamps.Add (original.transform.GetChild (0).gameObject);
			}
        }
		// Hides slots left over from a skill with more charges; for example, 4 built slots and a
		// new count of 2 hides indices 2 and 3.
		for (int i = count; i < m_CountFrames.Count; ++i) {
			m_CountFrames [i].SetActive (false);
			m_CountLamps [i].SetActive (false);
		}

		//--------------------------
		//レア度
		//--------------------------
		int rarityNo = 0;
		// Any rarity outside these four keeps index 0, the N frame.
		switch ((RarityType)skill.AccessoryMast.rarity) {
		case RarityType.N:
			rarityNo = 0;
			break;
		case RarityType.R:
			rarityNo = 1;
			break;
		case RarityType.SR:
			rarityNo = 2;
			break;
		case RarityType.UR:
			rarityNo = 3;
			break;
		default:
			break;
		}
		// The length check keeps a short sprite array from causing an out-of-range index; the
		// frame then keeps its old sprite.
		if (rarityNo < m_ImageFrameRarity.Length) {
			m_ImageFrame.sprite = m_ImageFrameRarity [rarityNo];
		}
		ResetAnimatorTime ();

        m_OldCount = -1;
		m_Gauge.fillAmount = 0f;
        m_DelayTime = 0;

        // Refreshes in the same call, so the new skill is drawn without waiting a frame.
        Update();
    }

	/// <summary>
	/// アニメータの時間をリセットして、五芒星のアニメを最初のアニメと同期させる
	/// </summary>
	public void ResetAnimatorTime ()
	{
		// Slot 0 is the reference; every other slot copies its light animator time, so all the
		// stars blink in step.
		if (m_Index > 0) {
			float time = BattleUI.Instance.SkillButtons [0].m_LightAnimator.GetTime ();
			m_LightAnimator.SetTime (time);
		}
	}

	void ResetBaseColor()
	{
		int skillCount = SQ_BattleCtrl.Instance.Player.GetSkillCount(m_Index);
		// With no charges, element 0 of the base colors is used and the icon is drawn at half
		// alpha; otherwise element 1 is used at full alpha.
		if (skillCount == 0) {
            //--------------------------
            //アイコン アルファを下げる
            //--------------------------
            m_ImageBase.color = m_ImageBaseElements [0];
			m_ImageIcon.color =  new Color(1, 1, 1, 0.5f);
		} else {
            //--------------------------
            //アイコン アルファを上げる
            //--------------------------
            m_ImageBase.color = m_ImageBaseElements [1];
			m_ImageIcon.color =  Color.white;
		}
	}

    /// <summary>
    /// 破棄
    /// </summary>
    private void OnDestroy()
	{
        // Drops the sprite and material references of every serialized image on destroy; every
        // field here must be assigned, or this will hit a null.
        m_ImageFrame.sprite = null;
		m_ImageFrame.material = null;
		m_ImageFrame = null;
		for (int i = 0;i < m_ImageFrameRarity.Length; i++) {
			m_ImageFrameRarity[i] = null;
		}
		m_ImageFrameRarity = null;
        m_ImageBase.sprite = null;
		m_ImageBase.material = null;
		m_ImageBase = null;
        m_ImageIcon.sprite = null;
		m_ImageIcon.material = null;
		m_ImageIcon = null;
        m_Flame.sprite = null;
		m_Flame.material = null;
		m_Flame = null;
        m_Gauge.sprite = null;
		m_Gauge.material = null;
		m_Gauge = null;

		for (int i = 0; i < m_GaugeSprites.Length; i++) {
			m_GaugeSprites[i] = null;
		}
		m_GaugeSprites = null;

		for (int i = 0; i < m_Lights.Length; i++) {
			m_Lights [i].sprite = null;
			m_Lights [i].material = null;
			m_Lights [i] = null;
		}
		m_Lights = null;

		m_CountOrigine = null;
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void Update()
	{
		// Before Init, nothing runs, not even base.Update, so key input is ignored as well.
		if (!m_IsInit || SQ_BattleCtrl.Instance == null || SQ_BattleCtrl.Instance.Player == null) {
			return;
		}
        base.Update();

        float rate = SQ_BattleCtrl.Instance.Player.GetSkillGaugeCountRate(m_Index);
		// Clickable only once the rate reaches 1.0 and the button is not grayed out; ButtonEnable
		// mirrors this so the base input handling follows.
		m_ImageFrame.raycastTarget = rate >= 1.0f && !IsGray;
		ButtonEnable = m_ImageFrame.raycastTarget;
		
			
		// During the delay, only the gauge and lamps freeze; base.Update has already run, so input
		// still works.
		if (m_DelayTime > 0) {
			m_DelayTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
			return;
		}
			
			
		// Passing the previous count and current fill lets the helper move the fill gradually and
		// report the new count and whether it changed.
		BattleUtili.UpdateGaugeResult result = BattleUtili.UpdateGauge(rate, m_OldCount, m_Gauge.fillAmount, SQ_BattleCtrl.Instance.Player.GetSkillMaxCount(m_Index));
		m_Gauge.fillAmount = result.rate;
			
		if (result.count == m_OldCount) {
			//しょり配かくのため変化がなければよばない
			return;
		}
		int count = SQ_BattleCtrl.Instance.Player.GetSkillMaxCount(m_Index);
		if (m_CountLamps != null) {
			// There is one lamp fewer than the max count, and lamp i is lit while i < count - 1.
			// Example: a max of 5 and a count of 3 lights lamps 0 and 1 and turns off lamps 2 and
			// 3.
			for (int i = 0; i < count - 1; i++) {
				m_CountLamps [i].gameObject.SetActive (i < result.count - 1);
			}
		}
		//-----------------------
		//へる ときは、チェンジ主旨の5Pしないように
		//-----------------------
		// ふえる ときは、チェンジ主旨の5P
		if (m_OldCount >= 0 && result.isCountChange && m_Charge != null && BattleUI.Instance.UICanvasGroup.alpha > 0 && !SQ_BattleCtrl.Instance.IsEvent) {
			m_Charge.gameObject.SetActive (true);
			m_Charge.Reset ();
			SQ_BattleCtrl.Instance.SoundManager.PlaySe2D ("s015", 1.0f, 1.0f);
		}

		// Sprite 0 is used while the gauge is below the max count and sprite 1 once it is full.
		m_Gauge.sprite = m_GaugeSprites[result.count < count ? 0 : 1];
			

		ResetBaseColor ();

		m_OldCount = result.count;

		for(int i = 0; i < m_Lights.Length; i++)
		{
			var light = m_Lights [i];
			// The star lights show as soon as at least one charge is held.
			light.enabled = result.count >= 1;		
		}
	}

	/// <summary>
	/// ゲージ開始までのディレイセット
	/// </summary>
	/// <param name="delay">Delay.</param>
	public void SetDelay(float delay)
	{
		m_DelayTime = delay;
	}
}
