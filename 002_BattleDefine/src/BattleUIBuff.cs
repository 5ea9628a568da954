/*
 * Lays out a character's active buffs as a fixed pool of icons, in one of three layouts chosen by
 * m_Mode. Init clones the template icon into a pool and records its position. Reset binds a
 * character, and ResetBuff fills pool slots in buff-list order, positions them by mode and hides
 * the rest. ResetBuff is postponed while an icon is still triggering for a buff that has left the
 * list, and UpdateManual retries it once no icon is triggering.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleUIBuff : MonoBehaviour
{
	private enum MODE
	{
		MINI_CHARA_HEAD,
		BACK_CHARA,
		BOSS_ENEMY
	}

	[SerializeField]
	public BattleUIBuffIcon m_BuffOrigin;

	[SerializeField]
	private float m_IconAlignCenterPosX;

	[SerializeField]
	private BattleUIBuff.MODE m_Mode;

	[SerializeField]
	private GameObject m_ScaleRootObject;

	private float m_PosX;

	private float m_PosY;

	[SerializeField]
	private int m_OffsetX = 32;

	[SerializeField]
	private int m_NameOffsetY = 54;

	/// <summary>
	/// True when the bound character has a non-empty MiniHpName; DefaultPosY then uses
	/// m_NameOffsetY as the row's Y instead of the template's Y.
	/// </summary>
	private bool m_IsNameOffsetY;

	[SerializeField]
	private int m_IconHeight = 40;

	[SerializeField]
	private int m_IconAlignThreshold = 10;

	private List<BattleUIBuffIcon> m_Buffs;

	/// <summary>
	/// Set when a rebuild was deferred or requested; UpdateManual runs ResetBuff once no icon
	/// reports IsTrigger.
	/// </summary>
	private bool m_IsResetWait;

	private bool m_IsInit;

	private float DefaultPosX
	{
		get
		{
			return this.m_PosX;
		}
	}

	private float DefaultPosY
	{
		get
		{
			return (float)((!this.m_IsNameOffsetY) ? this.m_PosY : this.m_NameOffsetY);
		}
	}

	private BattleCharacterBase Character
	{
		get;
		set;
	}

	private void OnDestroy()
	{
		this.m_BuffOrigin = null;
		this.Character = null;
		if (this.m_Buffs != null)
		{
			for (int i = 0; i < this.m_Buffs.Count; i++)
			{
				this.m_Buffs[i] = null;
			}
			this.m_Buffs = null;
		}
	}

	/// <summary>
	/// Builds the pool only on the first call: the template plus 11 clones under the same parent,
	/// so at most 12 buffs can show. The template's local position is captured before any layout
	/// moves it and is the base for every mode. Must run before the other methods, which use
	/// m_Buffs.
	/// </summary>
	public void Init(BattleCharacterBase character)
	{
		if (!this.m_IsInit)
		{
			this.m_Buffs = new List<BattleUIBuffIcon>();
			this.m_Buffs.Add(this.m_BuffOrigin);
			int i = 1;
			while (i < 12)
			{
				BattleUIBuffIcon battleUIBuffIcon = UnityEngine.Object.Instantiate<GameObject>(this.m_BuffOrigin.gameObject).GetComponent<BattleUIBuffIcon>();
				battleUIBuffIcon.transform.SetParent(this.m_BuffOrigin.transform.parent, false);
				this.m_Buffs.Add(battleUIBuffIcon);
				i++;
			}
			this.m_PosX = this.m_BuffOrigin.transform.localPosition.x;
			this.m_PosY = this.m_BuffOrigin.transform.localPosition.y;
			this.m_IsInit = true;
		}
		this.Reset(character);
	}

	public void Reset(BattleCharacterBase character)
	{
		this.Character = character;
		this.m_IsNameOffsetY = (character != null && !string.IsNullOrEmpty(character.MiniHpName));
		this.ResetBuff();
	}

	public void Show()
	{
		this.ResetBuff();
	}

	public void SetActiveIcon(bool isShow)
	{
		this.m_ScaleRootObject.transform.localScale = ((!isShow) ? Vector3.zero : Vector3.one);
	}

	public void ResetBuff()
	{
		if (this.Character == null)
		{
			return;
		}
		List<BattleBuffData> buffList = this.Character.Buff.BuffList;
		// If any icon is still triggering for a buff no longer in the list, the rebuild is skipped
		// and flagged, and UpdateManual retries it once no icon reports IsTrigger.
		for (int i = 0; i < this.m_Buffs.Count; i++)
		{
			BattleUIBuffIcon uiBuff = this.m_Buffs[i];
			if (uiBuff.IsTrigger && !buffList.Exists((BattleBuffData x) => x == uiBuff.BuffData))
			{
				this.m_IsResetWait = true;
				return;
			}
		}
		this.m_IsResetWait = false;
		// First pass counts displayable buffs (BuffVo set, EnableCondition true, icon_id not
		// rejected by the string check), capped at the pool size; the layouts centre on this
		// count.
		int shownCount = 0;
		int iconCount = 0;
		int j = 0;
		while (j < buffList.Count)
		{
			BattleBuffData battleBuffData = buffList[j];
			if (battleBuffData.BuffVo != null)
			{
				if (battleBuffData.EnableCondition)
				{
					if (!StringExtension.IsNullOrNullStringOrEmpty(battleBuffData.BuffVo.icon_id))
					{
						iconCount++;
						if (iconCount >= this.m_Buffs.Count)
						{
							break;
						}
					}
				}
			}
			j++;
		}
		// Second pass binds each displayable buff to the next free slot, in list order.
		for (int k = 0; k < buffList.Count; k++)
		{
			BattleBuffData battleBuffData = buffList[k];
			int slot = shownCount;
			if (battleBuffData.BuffVo != null)
			{
				if (battleBuffData.EnableCondition)
				{
					if (!StringExtension.IsNullOrNullStringOrEmpty(battleBuffData.BuffVo.icon_id))
					{
						if (slot >= this.m_Buffs.Count)
						{
							break;
						}
						this.m_Buffs[slot].gameObject.SetActive(true);
						this.m_Buffs[slot].Reset(battleBuffData, SQ_BattleCtrl.Instance.EffectManager.GetBuffIcon(battleBuffData.BuffVo.icon_id));
						switch (this.m_Mode)
						{
						case BattleUIBuff.MODE.MINI_CHARA_HEAD:
						{
							float posX = this.DefaultPosX;
							float posY = this.DefaultPosY;
							int column = slot;
							int rowCount = iconCount;
							// More than six icons split into two rows of six: slots 6 and up get
							// +m_IconHeight on Y and centre on the leftover count. For 8 icons,
							// slot 7 has column 1 and rowCount 2, so X = base + 32 × (1 − 0.5) =
							// base + 16. Slot 2 in the first row gets X = base + 32 × (2 − 2.5) =
							// base − 16.
							if (iconCount > 6)
							{
								rowCount = 6;
								if (slot >= 6)
								{
									posY = this.DefaultPosY + (float)this.m_IconHeight;
									column = slot - 6;
									rowCount = iconCount - 6;
								}
							}
							posX = this.DefaultPosX + (float)this.m_OffsetX * ((float)column - (float)(rowCount - 1) / 2f);
							this.m_Buffs[slot].transform.localPosition = new Vector3(posX, posY, 0f);
							break;
						}
						case BattleUIBuff.MODE.BACK_CHARA:
							// Order is reversed: slot 0 goes furthest right. With 3 icons, slot 0
							// sits at base + 64 and slot 2 at base.
							this.m_Buffs[slot].transform.localPosition = new Vector3(this.DefaultPosX + (float)this.m_OffsetX * (float)(iconCount - 1 - slot), this.DefaultPosY, 0f);
							break;
						case BattleUIBuff.MODE.BOSS_ENEMY:
							// Above m_IconAlignThreshold icons the row is centred on
							// m_IconAlignCenterPosX; otherwise it grows rightward from the
							// template position.
							if (iconCount > this.m_IconAlignThreshold)
							{
								this.m_Buffs[slot].transform.localPosition = new Vector3(this.m_IconAlignCenterPosX + (float)this.m_OffsetX * ((float)slot - (float)(iconCount - 1) / 2f), this.DefaultPosY, 0f);
							}
							else
							{
								this.m_Buffs[slot].transform.localPosition = new Vector3(this.DefaultPosX + (float)this.m_OffsetX * (float)slot, this.DefaultPosY, 0f);
							}
							break;
						}
						shownCount++;
					}
				}
			}
		}
		// Unused slots are hidden and unbound, so UpdateManual skips them and they match no buff.
		while (shownCount < this.m_Buffs.Count)
		{
			this.m_Buffs[shownCount].gameObject.SetActive(false);
			this.m_Buffs[shownCount].Reset(null, null);
			shownCount++;
		}
	}

	public void RequestResetBuff()
	{
		this.m_IsResetWait = true;
	}

	public void ChangeBuffParam(BattleBuffData buffData)
	{
		// Matches by reference; a buff that is not currently shown is ignored.
		BattleUIBuffIcon battleUIBuffIcon = this.m_Buffs.Find((BattleUIBuffIcon x) => x.BuffData == buffData);
		if (battleUIBuffIcon != null)
		{
			battleUIBuffIcon.ChangeBuffParam();
		}
	}

	public void Close()
	{
		for (int i = 0; i < this.m_Buffs.Count; i++)
		{
			BattleUIBuffIcon battleUIBuffIcon = this.m_Buffs[i];
			battleUIBuffIcon.gameObject.SetActive(false);
			battleUIBuffIcon.Reset(null, null);
		}
	}

	/// <summary>
	/// Called once per frame. Only active, bound icons are updated, which is also where they clear
	/// IsTrigger.
	/// </summary>
	public void UpdateManual()
	{
		if (this.m_IsResetWait)
		{
			if (!this.m_Buffs.Exists((BattleUIBuffIcon x) => x.IsTrigger))
			{
				this.ResetBuff();
			}
		}
		for (int i = 0; i < this.m_Buffs.Count; i++)
		{
			BattleUIBuffIcon battleUIBuffIcon = this.m_Buffs[i];
			if (battleUIBuffIcon.gameObject.activeSelf)
			{
				if (battleUIBuffIcon.BuffData != null)
				{
					battleUIBuffIcon.UpdateManual();
				}
			}
		}
	}

	public void OnMiniHpEntTime()
	{
	}
}
