/*
 * Drives one character-switch button in the party list: portrait, HP gauge, buff row, switch
 * cool-down fill, ready lights, and dead and NPC markers. Init binds a player and, for co-op
 * members, a CoopPlayerVO that turns the entry into a display that cannot be pressed. Reset
 * rebinds the player and picks portrait and frame art. Update tracks death, the cool-down and the
 * DISABLE_SWITCH buff every frame, decides whether the button takes input, and plays a charge
 * effect with a sound when readiness rises, before running ScaleButton2D's own Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUICharacterSwitchButton : ScaleButton2D
{
	[SerializeField]
	public Image m_Button;

	[SerializeField]
	public Image m_Image;

	[SerializeField]
	public Image m_CoolGauge;

	[SerializeField]
	public BattleUICharacterHp m_HpGauge;

	[SerializeField]
	public BattleUIBuff m_Buff;

	[SerializeField]
	public Image m_Flame;

	[SerializeField]
	public Image[] m_Lights;

	[SerializeField]
	public Text m_PlayerNo;

	[SerializeField]
	public Text m_PlayerName;

	[SerializeField]
	public GameObject m_IsNpc;

	[SerializeField]
	public Image[] m_DeadEndImage;

	[SerializeField]
	public Material m_MonoMat;

	[SerializeField]
	public SkeletonAnimation m_Charge;

	[SerializeField]
	public Text m_IsDead;

	[SerializeField]
	public GameObject m_Disable;

	[SerializeField]
	public Sprite[] m_FlameSpts = new Sprite[3];

	private BattlePlayer m_Player;

	private CoopPlayerVO m_CoopPlayer;

	private bool m_OldIsDead;

	/// <summary>
	/// Readiness from the last frame: 1 when the cool-down is full, plus 1 when IsSwitchOver is
	/// true. An increase fires the charge effect.
	/// </summary>
	private int m_OldCount;

	public BattlePlayer Player
	{
		get
		{
			return this.m_Player;
		}
	}

	/// <summary>
	/// Runs HpGauge.Init and Buff.Init, then Reset; later rebinding goes through Reset alone.
	/// </summary>
	public void Init(BattlePlayer player, CoopPlayerVO coopPlayer)
	{
		this.m_CoopPlayer = coopPlayer;
		this.m_HpGauge.Init(player);
		this.m_Buff.Init(player);
		this.Reset(player);
		if (this.m_PlayerNo != null)
		{
			this.m_PlayerNo.text = coopPlayer.index.ToString();
		}
		if (this.m_PlayerName != null)
		{
			this.m_PlayerName.text = coopPlayer.user_name;
		}
		if (coopPlayer != null)
		{
			base.ButtonEnable = false;
		}
		this.m_IsDead.text = text_mast_Proxy.Get_string("BATTLE_TEXT_UI_DEAD");
	}

	public void Reset(BattlePlayer player)
	{
		this.m_Player = player;
		this.m_HpGauge.Reset(player);
		this.m_Buff.Reset(player);
		this.m_Image.enabled = true;
		this.m_CoolGauge.enabled = true;
		// Pinch picks the break icon, and form-change art is used only when that buff is on and
		// form-change data exists. The image and the cool gauge share one sprite.
		if (this.m_Player.IsPinch)
		{
			if (this.m_Player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && this.m_Player.CutInParamFormChange != null)
			{
				this.m_Image.sprite = player.CutInParamFormChange.m_SwitchBreakIcon;
				this.m_CoolGauge.sprite = player.CutInParamFormChange.m_SwitchBreakIcon;
			}
			else
			{
				this.m_Image.sprite = player.CutInParam.m_SwitchBreakIcon;
				this.m_CoolGauge.sprite = player.CutInParam.m_SwitchBreakIcon;
			}
		}
		else if (this.m_Player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && this.m_Player.CutInParamFormChange != null)
		{
			this.m_Image.sprite = player.CutInParamFormChange.m_SwitchIcon;
			this.m_CoolGauge.sprite = player.CutInParamFormChange.m_SwitchIcon;
		}
		else
		{
			this.m_Image.sprite = player.CutInParam.m_SwitchIcon;
			this.m_CoolGauge.sprite = player.CutInParam.m_SwitchIcon;
		}
		if (this.m_Charge != null)
		{
			if (this.m_Charge.skeleton != null)
			{
				this.m_Charge.gameObject.SetActive(false);
			}
		}
		// Seeding m_OldCount from the current rate means a gauge that is already full is not
		// counted as newly charged on the Update call at the end of Reset.
		this.m_OldCount = (int)Mathf.Max(this.m_Player.SwitchCoolTimeRate, 0f);
		// Co-op entries use frame sprite 2; otherwise rarity 30 uses sprite 0 and any other rarity
		// uses sprite 1.
		if (this.m_CoopPlayer != null)
		{
			this.m_Flame.sprite = this.m_FlameSpts[2];
		}
		else if (player.CharacterVo.m_chara_mast_VO.rarity == 30u)
		{
			this.m_Flame.sprite = this.m_FlameSpts[0];
		}
		else
		{
			this.m_Flame.sprite = this.m_FlameSpts[1];
		}
		this.m_IsNpc.gameObject.SetActive(false);
		this.m_IsDead.gameObject.SetActive(false);
		this.Update();
	}

	private void OnDestroy()
	{
		this.m_FlameSpts = null;
	}

	protected override void Update()
	{
		if (this.m_Player == null)
		{
			return;
		}
		// Materials are swapped only when the dead state changes: the mono material while dead,
		// none otherwise.
		if (this.m_Player.IsDead != this.m_OldIsDead)
		{
			for (int i = 0; i < this.m_DeadEndImage.Length; i++)
			{
				Image image = this.m_DeadEndImage[i];
				if (this.m_Player.IsDead)
				{
					image.material = this.m_MonoMat;
				}
				else
				{
					image.material = null;
				}
			}
			this.m_IsDead.gameObject.SetActive(this.m_Player.IsDead);
		}
		this.m_OldIsDead = this.m_Player.IsDead;
		if (this.m_CoopPlayer != null)
		{
			this.m_IsNpc.gameObject.SetActive(this.m_CoopPlayer.npc);
		}
		float coolTimeRate = this.m_Player.SwitchCoolTimeRate;
		// When BattleUI disallows changing, the rate is treated as 0, so a local entry's gauge
		// empties and it stops taking taps.
		if (!BattleUI.Instance.IsEnableChangeButton)
		{
			coolTimeRate = 0f;
		}
		float coolFill = Mathf.Max(Mathf.Min(coolTimeRate, 1f), 0f);
		// For example, a rate of 0.7 gives 0. When the rate reaches 1.0 the count becomes 1, which
		// exceeds the previous 0, so the charge effect plays.
		int readyCount = (int)coolFill;
		readyCount += ((!this.m_Player.IsSwitchOver) ? 0 : 1);
		if (this.m_OldCount < readyCount)
		{
			if (this.m_Charge != null)
			{
				// The effect and sound play only for non-co-op entries, while the battle UI is
				// visible and no event is running.
				if (this.m_CoopPlayer == null)
				{
					if (BattleUI.Instance.UICanvasGroup.alpha > 0f)
					{
						if (!SQ_BattleCtrl.Instance.IsEvent)
						{
							this.m_Charge.gameObject.SetActive(true);
							this.m_Charge.Reset();
							SQ_BattleCtrl.Instance.SoundManager.PlaySe2D("s015", 1f, 1f);
						}
					}
				}
			}
		}
		if (this.m_CoopPlayer != null)
		{
			this.m_Disable.SetActive(false);
			this.m_Button.raycastTarget = false;
			this.m_CoolGauge.fillAmount = 1f;
			base.ButtonEnable = false;
		}
		else
		{
			// DISABLE_SWITCH is checked on SQ_BattleCtrl's Player, not on this entry's player, so
			// it locks every local entry with an empty gauge.
			if (SQ_BattleCtrl.Instance.Player.Buff.IsBuff(BattleDefine.BUFF_ID.DISABLE_SWITCH))
			{
				this.m_Disable.SetActive(true);
				this.m_Button.raycastTarget = false;
				this.m_CoolGauge.fillAmount = 0f;
			}
			else
			{
				this.m_Disable.SetActive(false);
				// Taps are accepted only when the gauge is full; ButtonEnable then mirrors
				// raycastTarget.
				this.m_Button.raycastTarget = (coolFill >= 1f);
				this.m_CoolGauge.fillAmount = coolFill;
			}
			base.ButtonEnable = this.m_Button.raycastTarget;
		}
		for (int j = 0; j < this.m_Lights.Length; j++)
		{
			Image lightImage = this.m_Lights[j];
			lightImage.enabled = this.m_Player.IsSwitchOver;
		}
		this.m_OldCount = readyCount;
		// Only co-op entries refresh the portrait every frame; local entries get theirs from
		// Reset.
		if (this.m_CoopPlayer != null)
		{
			this.UpdateFaceForCoop();
		}
		base.Update();
	}

	/// <summary>
	/// Uses the same sprite choice as Reset: pinch and form-change state decide between the normal
	/// and break icons.
	/// </summary>
	private void UpdateFaceForCoop()
	{
		if (!this.m_Player)
		{
			return;
		}
		if (this.m_Player.IsPinch)
		{
			if (this.m_Player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && this.m_Player.CutInParamFormChange != null)
			{
				this.m_Image.sprite = this.m_Player.CutInParamFormChange.m_SwitchBreakIcon;
				this.m_CoolGauge.sprite = this.m_Player.CutInParamFormChange.m_SwitchBreakIcon;
			}
			else
			{
				this.m_Image.sprite = this.m_Player.CutInParam.m_SwitchBreakIcon;
				this.m_CoolGauge.sprite = this.m_Player.CutInParam.m_SwitchBreakIcon;
			}
		}
		else if (this.m_Player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && this.m_Player.CutInParamFormChange != null)
		{
			this.m_Image.sprite = this.m_Player.CutInParamFormChange.m_SwitchIcon;
			this.m_CoolGauge.sprite = this.m_Player.CutInParamFormChange.m_SwitchIcon;
		}
		else
		{
			this.m_Image.sprite = this.m_Player.CutInParam.m_SwitchIcon;
			this.m_CoolGauge.sprite = this.m_Player.CutInParam.m_SwitchIcon;
		}
	}
}
