/*
 * Lets the player choose which accessories an automatic selection should take, stores that choice
 * as a bit set, and offers IsFilter so other code can test one accessory against it. The working
 * choice lives in m_SelectedAutoFlag. GetKey picks one of four PlayerPrefsEx keys from the
 * accessory type and list mode, and the choice is loaded from and saved to that key. Six check
 * boxes are kept in step with the choice by UpdateCheckButtons. SetMode and SetAccessoryType must
 * be called before OpenRq, because OpenRq reloads the flags from the key they select. Update then
 * plays the open and close animations once the animator is at rest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryAutoSelectDialog : BaseDialogCtrl
{
	/// <summary>
	/// Bits combine, so one int holds any mix; IsFilter reads only RANK_0, LEVEL_1 and
	/// SPECIAL_MATERIAL, so N, R and SR are not tested there.
	/// </summary>
	[FlagsAttribute]
	public enum AUTO_FLAG
	{
		NONE = 0,
		N = 1,
		R = 2,
		SR = 4,
		RANK_0 = 8,
		LEVEL_1 = 0x10,
		SPECIAL_MATERIAL = 0x20
	}

	/// <summary>
	/// When this key exists, Init copies its value into the four keys below and then deletes it.
	/// </summary>
	private readonly string KEY_SAVE_AUTO_FLAG = "KEY_SAVE_AUTO_FLAG";

	private readonly string KEY_SAVE_AUTO_POWER_UP_SKILL_FLAG = "KEY_SAVE_AUTO_POWER_UP_SKILL_FLAG";

	private readonly string KEY_SAVE_AUTO_POWER_UP_EQIPMENT_FLAG = "KEY_SAVE_AUTO_POWER_UP_EQIPMENT_FLAG";

	private readonly string KEY_SAVE_AUTO_SELL_SKILL_FLAG = "KEY_SAVE_AUTO_SELL_SKILL_FLAG";

	private readonly string KEY_SAVE_AUTO_SELL_EQIPMENT_FLAG = "KEY_SAVE_AUTO_SELL_EQIPMENT_FLAG";

	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private AccessorySortCheckBoxCtrl m_NCheckBox;

	[SerializeField]
	private AccessorySortCheckBoxCtrl m_RCheckBox;

	[SerializeField]
	private AccessorySortCheckBoxCtrl m_SRCheckBox;

	[SerializeField]
	private AccessorySortCheckBoxCtrl m_RankZeroCheckBox;

	[SerializeField]
	private AccessorySortCheckBoxCtrl m_Level1CheckBox;

	[SerializeField]
	private AccessorySortCheckBoxCtrl m_SpecialMaterialCheckBox;

	[SerializeField]
	private Text m_TextTitle;

	[SerializeField]
	private Text m_TextMessage;

	[SerializeField]
	private ButtonCtrl m_ButtonClose;

	[SerializeField]
	private ButtonCtrl m_ButtonReset;

	[SerializeField]
	private ButtonCtrl m_ButtonSetting;

	private Action m_CallbackClose;

	private Action m_CallbackSetting;

	private bool m_OpenRq;

	private bool m_CloseRq;

	/// <summary>
	/// Working selection; check box changes stay here and are written out only by
	/// OnClickButtonSetting.
	/// </summary>
	private AUTO_FLAG m_SelectedAutoFlag;

	/// <summary>
	/// GetKey checks only for 3: that value selects the ..._SELL_... keys, and any other value
	/// selects the ..._POWER_UP_... keys.
	/// </summary>
	private int m_ListMode = 3;

	private SQ_AccessoryCtrl.AccessoryType m_AccessoryType = SQ_AccessoryCtrl.AccessoryType.Equip;

	/// <summary>
	/// True only when every bit of compareFlag is set in sourceFlag, e.g. source 27
	/// (N|R|RANK_0|LEVEL_1) against RANK_0 gives 27 &amp; 8 = 8, so true; against SR it gives 0, so
	/// false. Comparing against NONE is always true.
	/// </summary>
	public static bool IsHasFlag(AUTO_FLAG sourceFlag, AUTO_FLAG compareFlag)
	{
		return (sourceFlag & compareFlag) == compareFlag;
	}

	/// <summary>
	/// Returns false as soon as one enabled condition fails, and true when all enabled conditions
	/// pass or none is enabled: RANK_0 needs limit_over 0, LEVEL_1 needs level 1, SPECIAL_MATERIAL
	/// needs the master sub type "exp". The master record is looked up on every call, even when
	/// SPECIAL_MATERIAL is off.
	/// </summary>
	public static bool IsFilter(AUTO_FLAG sourceFlag, AccessoryData accessoryData)
	{
		string accessory_id = accessoryData.AccessoryVo.accessory_id;
		accessory_mast_VO accessory_mast_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(accessory_id);
		if (IsHasFlag(sourceFlag, AUTO_FLAG.RANK_0) && accessoryData.AccessoryVo.limit_over != 0)
		{
			return false;
		}
		if (IsHasFlag(sourceFlag, AUTO_FLAG.LEVEL_1) && accessoryData.AccessoryVo.level != 1)
		{
			return false;
		}
		if (IsHasFlag(sourceFlag, AUTO_FLAG.SPECIAL_MATERIAL) && accessory_mast_VO.accessory_sub_type != "exp")
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Binds the check boxes and buttons, sets their labels, moves the shared key's value, then
	/// loads and shows the flags for the current key; the click handlers respond only after this
	/// has run.
	/// </summary>
	public void Init()
	{
		m_NCheckBox.m_Button.SetOnPointerClickCallback(OnNButtonCallback);
		m_RCheckBox.m_Button.SetOnPointerClickCallback(OnRButtonCallback);
		m_SRCheckBox.m_Button.SetOnPointerClickCallback(OnSRButtonCallback);
		m_RankZeroCheckBox.m_Button.SetOnPointerClickCallback(OnRankZeroButtonCallback);
		m_Level1CheckBox.m_Button.SetOnPointerClickCallback(OnLevelOneButtonCallback);
		m_SpecialMaterialCheckBox.m_Button.SetOnPointerClickCallback(OnSpecialMaterialButtonCallback);
		m_RankZeroCheckBox.SetLabel(text_mast_Proxy.Get_string("ACCESSORY_SORT_NO_LIMIT_OVER"));
		m_Level1CheckBox.SetLabel(text_mast_Proxy.Get_string("ACCESSORY_SORT_LV1"));
		m_SpecialMaterialCheckBox.SetLabel(text_mast_Proxy.Get_string("ACCESSORY_SORT_EXP_MATERIAL"));
		m_TextTitle.text = text_mast_Proxy.Get_string("ACCESSORY_AUTO_SELECT_TITLE");
		m_TextMessage.text = text_mast_Proxy.Get_string("ACCESSORY_AUTO_SELECT_MESSAGE");
		m_ButtonClose.SetOnPointerClickCallback(OnClickButtonClose, text_mast_Proxy.Get_string("TEXT_OK"));
		m_ButtonReset.SetOnPointerClickCallback(OnClickButtonReset, text_mast_Proxy.Get_string("RESET_BUTTON_CAPTION"));
		m_ButtonSetting.SetOnPointerClickCallback(OnClickButtonSetting, text_mast_Proxy.Get_string("DECIDE_BUTTON_CAPTION"));
		// Copying before deleting keeps the earlier choice for every type and mode, and once the
		// key is deleted this branch no longer runs.
		if (PlayerPrefsEx.HasKey(KEY_SAVE_AUTO_FLAG))
		{
			int savedAutoFlag = PlayerPrefsEx.GetInt(KEY_SAVE_AUTO_FLAG, -1);
			PlayerPrefsEx.SetInt(KEY_SAVE_AUTO_POWER_UP_SKILL_FLAG, savedAutoFlag);
			PlayerPrefsEx.SetInt(KEY_SAVE_AUTO_POWER_UP_EQIPMENT_FLAG, savedAutoFlag);
			PlayerPrefsEx.SetInt(KEY_SAVE_AUTO_SELL_SKILL_FLAG, savedAutoFlag);
			PlayerPrefsEx.SetInt(KEY_SAVE_AUTO_SELL_EQIPMENT_FLAG, savedAutoFlag);
			PlayerPrefsEx.Save();
			PlayerPrefsEx.DeleteKey(KEY_SAVE_AUTO_FLAG);
		}
		LoadFlag();
		UpdateCheckButtons();
	}

	public void SetCallbackClose(Action callbackSetting)
	{
		m_CallbackClose = callbackSetting;
	}

	public void SetCallbackSetting(Action callbackSetting)
	{
		m_CallbackSetting = callbackSetting;
	}

	public void LoadFlag()
	{
		// -1 marks a missing key, so an unsaved key falls back to the defaults; a stored -1 is
		// treated the same way.
		int savedAutoFlag = PlayerPrefsEx.GetInt(GetKey(), -1);
		if (savedAutoFlag == -1)
		{
			ResetFlag();
		}
		else
		{
			m_SelectedAutoFlag = (AUTO_FLAG)savedAutoFlag;
		}
	}

	/// <summary>
	/// Each mix of accessory type and list mode keeps its own saved flags; any type other than
	/// Skill or Equip uses the equipment sell key.
	/// </summary>
	private string GetKey()
	{
		switch (m_AccessoryType)
		{
		case SQ_AccessoryCtrl.AccessoryType.Skill:
			if (m_ListMode == 3)
			{
				return KEY_SAVE_AUTO_SELL_SKILL_FLAG;
			}
			return KEY_SAVE_AUTO_POWER_UP_SKILL_FLAG;
		case SQ_AccessoryCtrl.AccessoryType.Equip:
			if (m_ListMode == 3)
			{
				return KEY_SAVE_AUTO_SELL_EQIPMENT_FLAG;
			}
			return KEY_SAVE_AUTO_POWER_UP_EQIPMENT_FLAG;
		default:
			return KEY_SAVE_AUTO_SELL_EQIPMENT_FLAG;
		}
	}

	/// <summary>
	/// Default selection is N|R|RANK_0|LEVEL_1 = 1 + 2 + 8 + 16 = 27, with SR and SPECIAL_MATERIAL
	/// off. Only memory changes; nothing is saved until OnClickButtonSetting.
	/// </summary>
	private void ResetFlag()
	{
		m_SelectedAutoFlag = AUTO_FLAG.NONE;
		AddFlag(AUTO_FLAG.N);
		AddFlag(AUTO_FLAG.R);
		AddFlag(AUTO_FLAG.RANK_0);
		AddFlag(AUTO_FLAG.LEVEL_1);
	}

	private void UpdateCheckButtons()
	{
		m_NCheckBox.SetOn(IsHasFlag(m_SelectedAutoFlag, AUTO_FLAG.N));
		m_RCheckBox.SetOn(IsHasFlag(m_SelectedAutoFlag, AUTO_FLAG.R));
		m_SRCheckBox.SetOn(IsHasFlag(m_SelectedAutoFlag, AUTO_FLAG.SR));
		m_RankZeroCheckBox.SetOn(IsHasFlag(m_SelectedAutoFlag, AUTO_FLAG.RANK_0));
		m_Level1CheckBox.SetOn(IsHasFlag(m_SelectedAutoFlag, AUTO_FLAG.LEVEL_1));
		m_SpecialMaterialCheckBox.SetOn(IsHasFlag(m_SelectedAutoFlag, AUTO_FLAG.SPECIAL_MATERIAL));
	}

	private void AddFlag(AUTO_FLAG rarityFlag)
	{
		m_SelectedAutoFlag |= rarityFlag;
	}

	private void RemoveFlag(AUTO_FLAG rarityFlag)
	{
		// Clears the bits through int, e.g. 27 with R removed gives 27 & ~2 = 25.
		m_SelectedAutoFlag = (AUTO_FLAG)((int)m_SelectedAutoFlag & ~(int)rarityFlag);
	}

	public AUTO_FLAG GetFlag()
	{
		return m_SelectedAutoFlag;
	}

	public void SetMode(int mode)
	{
		m_ListMode = mode;
	}

	public void SetAccessoryType(SQ_AccessoryCtrl.AccessoryType accessory_type)
	{
		m_AccessoryType = accessory_type;
	}

	/// <summary>
	/// A request waits until the animator sits in a loop state and is not in a transition, so an
	/// open requested mid-close starts only after CloseLoop is reached.
	/// </summary>
	private void Update()
	{
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
		if (m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq = false;
		}
	}

	/// <summary>
	/// Reloads the flags because the mode or type may have changed since the last open; toggles
	/// that were never saved are dropped. Activating the object lets Update run, and clearing
	/// m_CloseRq cancels a pending close.
	/// </summary>
	public void OpenRq()
	{
		LoadFlag();
		UpdateCheckButtons();
		base.gameObject.SetActive(value: true);
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}

	public void Open()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(5);
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// Plays the sound and calls back only when a callback is set; the dialog does not close itself
	/// here.
	/// </summary>
	public void OnClickButtonClose()
	{
		if (m_CallbackClose != null)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(6);
			m_CallbackClose();
		}
	}

	public void OnClickButtonReset()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		ResetFlag();
		UpdateCheckButtons();
	}

	/// <summary>
	/// Writes and flushes the selection under the key for the current type and mode, then calls
	/// back; the dialog does not close itself here.
	/// </summary>
	public void OnClickButtonSetting()
	{
		PlayerPrefsEx.SetInt(GetKey(), (int)m_SelectedAutoFlag);
		PlayerPrefsEx.Save();
		if (m_CallbackSetting != null)
		{
			m_CallbackSetting();
		}
	}

	/// <summary>
	/// Toggles one bit and redraws every check box, e.g. 27 with SR clicked becomes 31, and a
	/// second click returns it to 27.
	/// </summary>
	private void OnClickFlagButton(AUTO_FLAG clickFlag)
	{
		if (!IsHasFlag(m_SelectedAutoFlag, clickFlag))
		{
			AddFlag(clickFlag);
		}
		else
		{
			RemoveFlag(clickFlag);
		}
		UpdateCheckButtons();
	}

	public void OnNButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		OnClickFlagButton(AUTO_FLAG.N);
	}

	public void OnRButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		OnClickFlagButton(AUTO_FLAG.R);
	}

	public void OnSRButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		OnClickFlagButton(AUTO_FLAG.SR);
	}

	public void OnRankZeroButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		OnClickFlagButton(AUTO_FLAG.RANK_0);
	}

	public void OnLevelOneButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		OnClickFlagButton(AUTO_FLAG.LEVEL_1);
	}

	public void OnSpecialMaterialButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		OnClickFlagButton(AUTO_FLAG.SPECIAL_MATERIAL);
	}
}
