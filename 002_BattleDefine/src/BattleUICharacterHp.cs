/*
 * Draws a character's HP as three fill gauges: current HP, a trailing back bar, and a virtual-HP
 * bar from the VIRTUAL_HP buff. Reset snaps all three to the character's state. Update then eases
 * them toward it each frame by fixed steps. It also lets heals wait on a delay set through
 * SetHealDelay, and tints the frame images with the character's status color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleUICharacterHp : MonoBehaviour
{
	[SerializeField]
	protected BattleUICharacterHp.GaugeData m_Hp;

	[SerializeField]
	protected BattleUICharacterHp.GaugeData m_BackHp;

	[SerializeField]
	protected BattleUICharacterHp.GaugeData m_VirtualHp;

	[SerializeField]
	private Image[] m_Frames;

	protected bool m_IsInit;

	protected BattleCharacterBase m_Character;

	protected float m_OldHpRate;

	protected float m_OldBackHpRate;

	protected float m_OldVirtualHpRate;

	/// <summary>
	/// Time left before a large heal starts rising; counted down by SQ_BattleCtrl's
	/// GameDeltTimeNoScale.
	/// </summary>
	private float m_HealDelayTime;

	public BattleCharacterBase Character
	{
		get
		{
			return this.m_Character;
		}
		private set
		{
			this.m_Character = value;
		}
	}

	public void Init(BattleCharacterBase character)
	{
		this.m_IsInit = true;
		this.Reset(character);
	}

	public virtual void Reset(BattleCharacterBase character)
	{
		if (character != null)
		{
			// Only the fractional part of HpBarRate is shown, and a positive whole number shows as
			// full: 2.3 gives 0.3, 2.0 gives 1, and 0 gives 0.
			this.m_OldBackHpRate = Mathf.Max(Mathf.Min(character.HpBarRate - (float)((int)character.HpBarRate), 1f), 0f);
			if (this.m_OldBackHpRate == 0f && character.HpBarRate > 0f)
			{
				this.m_OldBackHpRate = 1f;
			}
			this.m_OldHpRate = this.m_OldBackHpRate;
			this.m_Hp.GaugeRate = this.m_OldBackHpRate;
			this.m_BackHp.GaugeRate = this.m_OldBackHpRate;
			this.m_OldVirtualHpRate = 0f;
			if (character.Buff.IsBuff(BattleDefine.BUFF_ID.VIRTUAL_HP))
			{
				// Virtual HP fill is the current sum of the VIRTUAL_HP buff params divided by
				// their default sum.
				this.m_OldVirtualHpRate = character.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.VIRTUAL_HP, 1f) / character.Buff.GetBuffDefaultParamSum(BattleDefine.BUFF_ID.VIRTUAL_HP);
			}
			this.m_VirtualHp.GaugeRate = this.m_OldVirtualHpRate;
		}
		this.m_Character = character;
	}

	public virtual void Update()
	{
		// The frame is skipped only when Init has not run and no character is set.
		if (!this.m_IsInit)
		{
			if (this.m_Character == null)
			{
				return;
			}
		}
		float hpRate = Mathf.Max(Mathf.Min(this.m_Character.HpBarRate - (float)((int)this.m_Character.HpBarRate), 1f), 0f);
		if (hpRate == 0f && this.m_Character.HpBarRate > 0f)
		{
			hpRate = 1f;
		}
		float virtualHpRate = 0f;
		if (this.m_Character.Buff.IsBuff(BattleDefine.BUFF_ID.VIRTUAL_HP))
		{
			virtualHpRate = this.m_Character.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.VIRTUAL_HP, 1f) / this.m_Character.Buff.GetBuffDefaultParamSum(BattleDefine.BUFF_ID.VIRTUAL_HP);
		}
		// Rises of more than 0.1 climb by 0.1 per frame once the heal delay has run out; drops and
		// small rises snap. Going from 0.2 to 0.6 after the delay gives 0.3, 0.4 and so on until
		// the gap is 0.1 or less, then 0.6.
		if (hpRate - this.m_OldHpRate > 0.1f)
		{
			if (this.m_HealDelayTime > 0f)
			{
				this.m_HealDelayTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
			}
			else
			{
				this.m_OldHpRate += 0.1f;
			}
		}
		else
		{
			this.m_OldHpRate = hpRate;
		}
		// The back bar holds still while the character is taking damage, unless it is dead, down
		// or all-invalid. Otherwise it closes on the HP bar at 0.05 per frame and snaps once
		// within 0.05.
		if ((!this.m_Character.IsJustDamage && !this.m_Character.IsDamage) || (this.m_Character.IsDead || this.m_Character.IsDown || this.m_Character.IsAllInvalid))
		{
			if (Mathf.Abs(this.m_OldBackHpRate - this.m_OldHpRate) > 0.05f)
			{
				if (this.m_OldBackHpRate > this.m_OldHpRate)
				{
					this.m_OldBackHpRate -= 0.05f;
				}
				else
				{
					this.m_OldBackHpRate += 0.05f;
				}
			}
			else
			{
				this.m_OldBackHpRate = this.m_OldHpRate;
			}
		}
		// Virtual HP eases the same way, whatever the damage state.
		if (Mathf.Abs(this.m_OldVirtualHpRate - virtualHpRate) > 0.05f)
		{
			if (this.m_OldVirtualHpRate > virtualHpRate)
			{
				this.m_OldVirtualHpRate -= 0.05f;
			}
			else
			{
				this.m_OldVirtualHpRate += 0.05f;
			}
		}
		else
		{
			this.m_OldVirtualHpRate = virtualHpRate;
		}
		this.m_BackHp.GaugeRate = this.m_OldBackHpRate;
		this.m_Hp.GaugeRate = this.m_OldHpRate;
		if (this.m_VirtualHp != null)
		{
			this.m_VirtualHp.GaugeRate = this.m_OldVirtualHpRate;
		}
		if (this.m_Frames != null)
		{
			// While any of these four buffs is active the frames are left untouched; otherwise
			// they take StatusColor at full alpha.
			if (!this.m_Character.Buff.IsBuff(BattleDefine.BUFF_ID.BODY_BLACK))
			{
				if (!this.m_Character.Buff.IsBuff(BattleDefine.BUFF_ID.FROST_BITE))
				{
					if (!this.m_Character.Buff.IsBuff(BattleDefine.BUFF_ID.FREEZE))
					{
						if (!this.m_Character.Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE))
						{
							Color statusColor = this.m_Character.StatusColor;
							statusColor.a = 1f;
							for (int i = 0; i < this.m_Frames.Length; i++)
							{
								Image image = this.m_Frames[i];
								image.color = statusColor;
							}
						}
					}
				}
			}
		}
	}

	public void SetHealDelay(float delay)
	{
		this.m_HealDelayTime = delay;
	}

	[Serializable]
	protected class GaugeData
	{
		[SerializeField]
		public Image m_Gauge;

		[SerializeField]
		public Image m_GaugeLight;

		[SerializeField]
		public Image m_GaugeMask;

		public Image Gauge
		{
			get
			{
				return this.m_Gauge;
			}
		}

		public Image GaugeLight
		{
			get
			{
				return this.m_GaugeLight;
			}
		}

		public Image GaugeMask
		{
			get
			{
				return this.m_GaugeMask;
			}
		}

		public float GaugeRate
		{
			// Prefers the mask's fill. Without a mask it fills the gauge and its light together;
			// with neither, the value is dropped.
			set
			{
				if (this.GaugeMask != null)
				{
					this.GaugeMask.fillAmount = value;
				}
				else if (this.Gauge != null)
				{
					this.Gauge.fillAmount = value;
					if (this.GaugeLight != null)
					{
						this.GaugeLight.fillAmount = value;
					}
				}
			}
		}
	}
}
