/*
 * Shows the result of an accessory sale: the number sold and the copper balance before and after,
 * both read from SVO.m_AccessorySaleResponseVO. Callers fill it with a Make overload, then use
 * OpenRq and CloseRq. These only set flags; Update sets the Animator's Open or Close trigger once
 * the dialog has settled in the opposite loop state. The close button and the Android back key
 * both route to OnCloseButtonCallback, which passes the press on only while the dialog rests in
 * OpenLoop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class AccessoryResultSellCtrl : BaseDialogCtrl
{
	[SerializeField]
	private Text m_SellNum;
	[SerializeField]
	private Text m_CopperBefore;
	[SerializeField]
	private Text m_CopperAfter;

	[SerializeField]
	private ButtonCtrl	m_CloseButton;

	[SerializeField]
	private Text	m_MainTitle;

	[SerializeField]
	private Text	m_Title;

	[SerializeField]
	private Text	m_StockCopperLabel;

	private Animator	m_Animator;
	

	/// <summary>
	/// Pending requests consumed by Update; OpenRq and CloseRq each set one flag and clear the
	/// other, so only the latest request is acted on.
	/// </summary>
	private bool		m_OpenRq = false;
	private bool		m_CloseRq = false;

	private Action		m_OnCloseButtonCallback = null;

	#region Initialize

	/// <summary>
	/// Caches the Animator that every open/close check reads, wires the close button, and sets
	/// default texts; Make later overwrites m_Title.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_Animator	 = GetComponent<Animator>();

		m_CloseButton.SetOnPointerClickCallback(OnCloseButtonCallback);

		m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_EQUIPSELL_RESULT_TITLE");

		m_StockCopperLabel.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_STOCK_COPPER");
	}

	#endregion

	#region Public Methods
	/// <summary>
	/// A request made mid-animation waits here: an open fires only once IsClose is true and a close
	/// only once IsOpen is true, and clearing the flag afterwards makes each trigger fire once.
	/// </summary>
	void Update()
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

	#region Open/Close

	//--------------------------------
	// Open
	//--------------------------------
	public void OpenRq()
	{
		// Activating first matters because Unity calls Update only on active objects, and Update
		// is what acts on the flag.
		gameObject.SetActive(true);

		// Each OpenRq pushes one back-key callback and each CloseRq pops one, so the two calls
		// have to be paired.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnCloseButtonCallback);

		m_OpenRq = true;
		m_CloseRq = false;
	}

	/// <summary>
	/// Returns false while layer 0 is in a transition, including the open animation itself, so
	/// presses are ignored until OpenLoop is reached.
	/// </summary>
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

	/// <summary>
	/// Unlike Close, this also plays the common open sound effect.
	/// </summary>
	public void Open()
	{
		m_Animator.SetTrigger("Open");
			
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
	}

	//--------------------------------
	// Close
	//--------------------------------
	public void CloseRq()
	{
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();

		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// An inactive object counts as closed without asking the Animator; otherwise layer 0 must rest
	/// in CloseLoop outside a transition.
	/// </summary>
	public bool IsClose()
	{
		if (!gameObject.activeSelf)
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

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	#endregion
	/// <summary>
	/// The Equip type gets the equipment titles and any other type gets the skill titles. The
	/// copper values come from the stored sale response, so that response must be set before this
	/// runs.
	/// </summary>
	public void Make(SQ_AccessoryCtrl.AccessoryType a_AccessoryType ,int a_SellNum)
	{
		if (a_AccessoryType == SQ_AccessoryCtrl.AccessoryType.Equip)
		{
			m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_EQUIPSELL_RESULT_TITLE");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_1_4");
		}
		else
		{
			m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_SKILLSELL_RESULT_TITLE");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_2_4");
		}

		m_SellNum.text				= a_SellNum.ToString();
		m_CopperBefore.text			= OutGameUtility.GetDispCopperCoin(SVO.m_AccessorySaleResponseVO.copper_coin_before).ToStringNumberDigit(OutGameConst.CopperStringLength);
		m_CopperAfter.text			= OutGameUtility.GetDispCopperCoin(SVO.m_AccessorySaleResponseVO.copper_coin_after).ToStringNumberDigit(OutGameConst.CopperStringLength);
	}

	/// <summary>
	/// If neither flag is set, both titles keep their previous text; right after Awake, m_Title
	/// holds the equipment result title.
	/// </summary>
	public void Make(int a_SellNum, bool isInSkill, bool isInEquip)
	{
		if (isInSkill && isInEquip)
		{
			m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_SKILL_EQUIP_SELL_RESULT_TITLE");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SKILL_EQUIP_SUB");
		}
		else if (isInSkill && !isInEquip)
		{
			m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_SKILLSELL_RESULT_TITLE");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_2_4");
		}
		else if (!isInSkill && isInEquip)
		{
			m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_EQUIPSELL_RESULT_TITLE");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_1_4");
		}

		m_SellNum.text				= a_SellNum.ToString();
		m_CopperBefore.text			= OutGameUtility.GetDispCopperCoin(SVO.m_AccessorySaleResponseVO.copper_coin_before).ToStringNumberDigit(OutGameConst.CopperStringLength);
		m_CopperAfter.text			= OutGameUtility.GetDispCopperCoin(SVO.m_AccessorySaleResponseVO.copper_coin_after).ToStringNumberDigit(OutGameConst.CopperStringLength);
	}


	#endregion

	#region Setter/Getter

	/// <summary>
	/// Changes only m_Title, and a later Make call replaces it again.
	/// </summary>
	public void SetText(string text)
	{
		m_Title.text = text;
	}

	public void SetOnCloseButtonCallback(Action a_OnCloseButtonCallback)
	{
		m_OnCloseButtonCallback = a_OnCloseButtonCallback;
	}

	/// <summary>
	/// Drops presses during the open and close animations; the handler from
	/// SetOnCloseButtonCallback must be set before the dialog can be closed this way.
	/// </summary>
	public void OnCloseButtonCallback()
	{
		if (!IsOpen())
		{
			return;
		}

		m_OnCloseButtonCallback.Invoke();
	}

	#endregion

	/// <summary>
	/// Releases the serialized UI references; m_Animator is not among them.
	/// </summary>
	void OnDestroy()
	{
		MemUtil.SafeDestroy(ref m_SellNum);
		MemUtil.SafeDestroy(ref m_CopperBefore);
		MemUtil.SafeDestroy(ref m_CopperAfter);
		MemUtil.SafeDestroy(ref m_CloseButton);
		MemUtil.SafeDestroy(ref m_MainTitle);
		MemUtil.SafeDestroy(ref m_Title);
		MemUtil.SafeDestroy(ref m_StockCopperLabel);
	}
}
