/*
 * Shows the active player's face portrait with an HP gauge, a rarity-dependent frame and a scaled
 * name. Init binds the first player, subscribes to its damage event and adds a BattleVib that
 * shakes the face on each damage motion. Reset moves that subscription to a new player and
 * refreshes the frame, name and gauge. Update switches the portrait every frame between normal and
 * break icons, using the form-change set when that buff is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleUICharacterFace : MonoBehaviour
{
	[SerializeField]
	public Image m_Frame;

	[SerializeField]
	public Sprite[] m_FrameSprites;

	[SerializeField]
	public Image m_Icon;

	[SerializeField]
	public Image m_FrameParts;

	[SerializeField]
	public Sprite[] m_FramePartsSprites;

	[SerializeField]
	public BattleUICharacterHp m_HpGauge;

	[SerializeField]
	public Text m_CharacterName;

	[SerializeField]
	public float m_CharacterNameScaleXMin;

	[SerializeField]
	public float m_CharacterNameScaleXMax;

	private BattlePlayer m_Player;

	private BattleVib m_BattleVib;

	private float m_DefaultCharacterNameBaseHeight;

	/// <summary>
	/// Call once: every call adds another BattleVib component and another event subscription. Use
	/// Reset to swap players.
	/// </summary>
	public void Init(BattlePlayer player)
	{
		this.m_Player = player;
		this.m_Icon.enabled = true;
		this.m_Icon.sprite = player.CutInParam.m_CharacterIcon;
		this.m_HpGauge.Init(player);
		this.m_Player.OnDamageMotionEvent += new Action<BattleCharacterBase>(this.OnPlayerDamage);
		this.m_BattleVib = base.gameObject.AddComponent<BattleVib>();
		this.m_BattleVib.IsAutoUpdate = true;
		this.ResetFrame();
		this.ResetName();
	}

	public void Reset(BattlePlayer player)
	{
		// Unsubscribing from the previous player first means only the current player's damage
		// events drive the shake.
		this.m_Player.OnDamageMotionEvent -= new Action<BattleCharacterBase>(this.OnPlayerDamage);
		player.OnDamageMotionEvent += new Action<BattleCharacterBase>(this.OnPlayerDamage);
		this.m_Player = player;
		this.m_Icon.sprite = player.CutInParam.m_CharacterIcon;
		this.ResetFrame();
		this.ResetName();
		this.m_HpGauge.Reset(player);
	}

	public void ResetFrame()
	{
		if (this.m_Frame == null)
		{
			return;
		}
		// Rarity 30 takes index 0 of both sprite arrays; any other rarity takes index 1.
		if (this.m_Player.CharacterVo.m_chara_mast_VO.rarity == 30u)
		{
			this.m_Frame.sprite = this.m_FrameSprites[0];
			this.m_FrameParts.sprite = this.m_FramePartsSprites[0];
		}
		else
		{
			this.m_Frame.sprite = this.m_FrameSprites[1];
			this.m_FrameParts.sprite = this.m_FramePartsSprites[1];
		}
	}

	public void ResetName()
	{
		if (this.m_CharacterName == null)
		{
			return;
		}
		this.m_CharacterName.text = this.m_Player.CharaName;
		int length = this.m_Player.CharaName.Length;
		// Names of six or more characters are narrowed to m_CharacterNameScaleXMin on X; shorter
		// names keep full scale.
		if (length < 6)
		{
			this.m_CharacterName.transform.localScale = Vector3.one;
		}
		else
		{
			this.m_CharacterName.transform.localScale = new Vector3(this.m_CharacterNameScaleXMin, 1f);
		}
	}

	private void OnDestroy()
	{
		this.m_FrameSprites = null;
		this.m_FramePartsSprites = null;
	}

	public void Update()
	{
		if (!this.m_Player)
		{
			return;
		}
		// Damage or pinch shows the break portrait. Form-change art is used only when that buff is
		// on and form-change data exists.
		if (this.m_Player.IsDamage || this.m_Player.IsPinch)
		{
			if (this.m_Player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && this.m_Player.CutInParamFormChange != null)
			{
				this.m_Icon.sprite = this.m_Player.CutInParamFormChange.m_CharacterBreakIcon;
			}
			else
			{
				this.m_Icon.sprite = this.m_Player.CutInParam.m_CharacterBreakIcon;
			}
		}
		else if (this.m_Player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && this.m_Player.CutInParamFormChange != null)
		{
			this.m_Icon.sprite = this.m_Player.CutInParamFormChange.m_CharacterIcon;
		}
		else
		{
			this.m_Icon.sprite = this.m_Player.CutInParam.m_CharacterIcon;
		}
	}

	private void OnPlayerDamage(BattleCharacterBase player)
	{
		this.m_BattleVib.SetVib(10f, 0.6f);
	}
}
