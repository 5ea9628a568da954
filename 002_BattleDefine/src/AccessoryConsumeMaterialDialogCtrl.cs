/*
 * Confirmation dialog shown before accessories are consumed. Callers test a list with the three
 * IsNeedWarning methods, fill the texts with the matching MakeWarning method, set the yes and no
 * callbacks, and call OpenRq. Update then plays the open or close animation once the animator is
 * at rest, and CloseRq ends the dialog. Yes and no pass through only while the dialog is fully
 * open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryConsumeMaterialDialogCtrl : BaseDialogCtrl
{
	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_PowerUpText;

	[SerializeField]
	private Text m_WarningText;

	[SerializeField]
	private Text m_LimitOverText;

	[SerializeField]
	private ButtonCtrl m_YesButton;

	[SerializeField]
	private ButtonCtrl m_NoButton;

	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private Action m_OnYesButtonCallback;

	private Action m_OnNoButtonCallback;

	/// <summary>
	/// The warning text starts as the skill rarity warning until a MakeWarning method replaces it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_Animator = GetComponent<Animator>();
		m_YesButton.SetOnPointerClickCallback(OnYesButtonCallback);
		m_NoButton.SetOnPointerClickCallback(OnNoButtonCallback);
		m_PowerUpText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_CONFIRM_POWERUP");
		m_LimitOverText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_CONFIRM_LIMITOVER");
		m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_SKILL");
	}

	/// <summary>
	/// A request waits for a resting loop state, so an open requested during the close animation
	/// starts only after CloseLoop is reached.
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

	private void OnDestroy()
	{
		MemUtil.SafeDestroy(ref m_Title);
		MemUtil.SafeDestroy(ref m_PowerUpText);
		MemUtil.SafeDestroy(ref m_LimitOverText);
		MemUtil.SafeDestroy(ref m_YesButton);
		MemUtil.SafeDestroy(ref m_NoButton);
	}

	/// <summary>
	/// The back key receives the delegate held at this moment, so SetOnNoButtonCallback must be
	/// called first; a later set does not reach the back key. The back key gets the raw callback
	/// rather than OnNoButtonCallback, so IsOpen does not hold it back.
	/// </summary>
	public void OpenRq()
	{
		base.gameObject.SetActive(value: true);
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(m_OnNoButtonCallback);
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

	private void Open()
	{
		m_Animator.SetTrigger("Open");
	}

	/// <summary>
	/// Pops the back key entry that OpenRq pushed, so each close should follow one open.
	/// </summary>
	public void CloseRq()
	{
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// An inactive dialog counts as closed, so a dialog that was never shown reads as shut before
	/// its animator runs.
	/// </summary>
	public bool IsClose()
	{
		if (!base.gameObject.activeSelf)
		{
			return true;
		}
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

	private void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// List mode 5 shows the limit-over line and hides the power-up line; any other mode does the
	/// reverse. Equip picks the equipment warning and every other type keeps the skill one.
	/// MakeWarningLevel and MakeWarningLimitOver follow the same steps with their own text keys.
	/// </summary>
	public void MakeWarningRarity(int a_ListMode, string a_Title, SQ_AccessoryCtrl.AccessoryType a_AccessoryType)
	{
		m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_SKILL");
		if (a_AccessoryType == SQ_AccessoryCtrl.AccessoryType.Equip)
		{
			m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_EQUIP");
		}
		if (a_ListMode == 5)
		{
			m_LimitOverText.gameObject.SetActive(value: true);
			m_PowerUpText.gameObject.SetActive(value: false);
		}
		else
		{
			m_LimitOverText.gameObject.SetActive(value: false);
			m_PowerUpText.gameObject.SetActive(value: true);
		}
		m_Title.text = a_Title;
	}

	public void MakeWarningLevel(int a_ListMode, string a_Title, SQ_AccessoryCtrl.AccessoryType a_AccessoryType)
	{
		m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_LEVEL_SKILL");
		if (a_AccessoryType == SQ_AccessoryCtrl.AccessoryType.Equip)
		{
			m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_LEVEL_EQUIP");
		}
		if (a_ListMode == 5)
		{
			m_LimitOverText.gameObject.SetActive(value: true);
			m_PowerUpText.gameObject.SetActive(value: false);
		}
		else
		{
			m_LimitOverText.gameObject.SetActive(value: false);
			m_PowerUpText.gameObject.SetActive(value: true);
		}
		m_Title.text = a_Title;
	}

	public void MakeWarningLimitOver(int a_ListMode, string a_Title, SQ_AccessoryCtrl.AccessoryType a_AccessoryType)
	{
		m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_LIMITOVER_SKILL");
		if (a_AccessoryType == SQ_AccessoryCtrl.AccessoryType.Equip)
		{
			m_WarningText.text = text_mast_Proxy.Get_string("ACCESSORY_CONSUME_WARNING_LIMITOVER_EQUIP");
		}
		if (a_ListMode == 5)
		{
			m_LimitOverText.gameObject.SetActive(value: true);
			m_PowerUpText.gameObject.SetActive(value: false);
		}
		else
		{
			m_LimitOverText.gameObject.SetActive(value: false);
			m_PowerUpText.gameObject.SetActive(value: true);
		}
		m_Title.text = a_Title;
	}

	/// <summary>
	/// True at the first accessory whose master rarity is at least NEED_CONFIRM_RARITY and whose
	/// sub type is neither "exp" nor "rnk"; an empty list gives false.
	/// </summary>
	public bool IsNeedWarningRarityDialog(List<AccessoryData> a_AccessoryList)
	{
		for (int i = 0; i < a_AccessoryList.Count; i++)
		{
			if ((int)a_AccessoryList[i].AccessoryVo.m_accessory_mast_VO.rarity >= (int)AccessorySceneDefine.NEED_CONFIRM_RARITY && a_AccessoryList[i].AccessoryVo.m_accessory_mast_VO.accessory_sub_type != "exp" && a_AccessoryList[i].AccessoryVo.m_accessory_mast_VO.accessory_sub_type != "rnk")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any accessory has level 2 or more, or any exp at all, e.g. level 1 with exp 5 still
	/// warns; an empty list gives false.
	/// </summary>
	public bool IsNeedWarningLevelDialog(List<AccessoryData> a_AccessoryList)
	{
		for (int i = 0; i < a_AccessoryList.Count; i++)
		{
			if (a_AccessoryList[i].AccessoryVo.level >= 2)
			{
				return true;
			}
			if (a_AccessoryList[i].AccessoryVo.exp > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any accessory has limit_over 1 or more; an empty list gives false.
	/// </summary>
	public bool IsNeedWarningLimitOverDialog(List<AccessoryData> a_AccessoryList)
	{
		for (int i = 0; i < a_AccessoryList.Count; i++)
		{
			if (a_AccessoryList[i].AccessoryVo.limit_over >= 1)
			{
				return true;
			}
		}
		return false;
	}

	public void SetOnYesButtonCallback(Action a_OnYesButtonCallback)
	{
		m_OnYesButtonCallback = a_OnYesButtonCallback;
	}

	public void SetOnNoButtonCallback(Action a_OnNoButtonCallback)
	{
		m_OnNoButtonCallback = a_OnNoButtonCallback;
	}

	/// <summary>
	/// Both buttons are ignored unless the animator sits in OpenLoop, so taps during the animations
	/// or while closed do nothing.
	/// </summary>
	public void OnYesButtonCallback()
	{
		if (IsOpen() && m_OnYesButtonCallback != null)
		{
			m_OnYesButtonCallback();
		}
	}

	public void OnNoButtonCallback()
	{
		if (IsOpen() && m_OnNoButtonCallback != null)
		{
			m_OnNoButtonCallback();
		}
	}
}
