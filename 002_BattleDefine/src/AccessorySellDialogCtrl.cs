/*
 * Asks the player to confirm selling a list of accessories, showing the count, the copper the sale
 * adds, and the copper balance before and after. The list-only Make computes these from each
 * item's sell price and the user's current copper. It shows the warning when any item reaches
 * AccessorySceneDefine.NEED_CONFIRM_RARITY; the other Make overloads call it first and then pick
 * the warning and title texts. OpenRq and CloseRq only set flags, and Update fires the Animator
 * trigger once the opposite loop state is reached. Yes and No presses reach the stored callbacks
 * only while the dialog rests in OpenLoop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AccessorySellDialogCtrl : BaseDialogCtrl
{
	[SerializeField]
	private Text m_SellNum;
	[SerializeField]
	private Text m_CopperAddNum;
	[SerializeField]
	private Text m_CopperBefore;
	[SerializeField]
	private Text m_CopperAfter;
	[SerializeField]
	private Text m_Warning;

	[SerializeField]
	private ButtonCtrl	m_YesButton;

	[SerializeField]
	private ButtonCtrl	m_NoButton;

	[SerializeField]
	private Text	m_MainTitle;

	[SerializeField]
	private Text	m_Title1;

	[SerializeField]
	private Text	m_Title2;

	[SerializeField]
	private Text	m_AddCopperLabel;

	[SerializeField]
	private Text	m_StockCopperLabel;

	private Animator	m_Animator;
	

	private bool		m_OpenRq = false;
	private bool		m_CloseRq = false;

	private Action		m_OnYesButtonCallback = null;
	private Action		m_OnNoButtonCallback = null;

	private List<AccessoryData> m_SellList = null;

	#region Initialize

	protected override void Awake()
	{
		base.Awake();

		m_Animator	 = GetComponent<Animator>();

		m_YesButton.SetOnPointerClickCallback(OnYesButtonCallback);
		m_NoButton.SetOnPointerClickCallback(OnNoButtonCallback);

		m_Title1.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_TITLE_1");
		m_Title2.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_TITLE_2");
		m_AddCopperLabel.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_ADD_COPPER");
		m_StockCopperLabel.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_STOCK_COPPER");
	}

	#endregion

	#region Public Methods
	/// <summary>
	/// Request flags are acted on only once the Animator has settled, and each is cleared so its
	/// trigger fires once.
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
		gameObject.SetActive(true);

		// The No callback's value at this moment is pushed, so SetOnNoButtonCallback must run
		// before OpenRq; the back key then calls it directly, without the IsOpen check in
		// OnNoButtonCallback.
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

	/// <summary>
	/// Private, so outside code opens and closes the dialog only through OpenRq and CloseRq; no
	/// sound is played here.
	/// </summary>
	private void Open()
	{
		m_Animator.SetTrigger("Open");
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
	/// An inactive object counts as closed; otherwise layer 0 must rest in CloseLoop outside a
	/// transition.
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

	private void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	#endregion
	/// <summary>
	/// Example: items selling for 100 and 250 give copperAdd 350, and with 1000 copper held the
	/// after value is based on 1350. An empty list shows 0 sold, adds 0 and hides the warning.
	/// </summary>
	public void Make(List<AccessoryData> a_SellList)
	{
		m_SellList = a_SellList;
		m_SellNum.text = m_SellList.Count.ToString();

		int copperAdd = 0;
		

		for (int i = 0; i < m_SellList.Count; i++)
		{
			copperAdd += m_SellList[i].AccessoryVo.m_accessory_mast_VO.sell_price;
		}
		m_CopperAddNum.text = copperAdd.ToStringNumberDigit(OutGameConst.CopperStringLength);

		
		// These figures are computed here from SVO.user_data.copper_coin, not taken from a sale
		// response.
		m_CopperBefore.text		= OutGameUtility.GetDispCopperCoin(SVO.user_data.copper_coin).ToStringNumberDigit(OutGameConst.CopperStringLength);
		long copperAfter		= SVO.user_data.copper_coin + copperAdd;
		m_CopperAfter.text		= OutGameUtility.GetDispCopperCoin(copperAfter).ToStringNumberDigit(OutGameConst.CopperStringLength);


		bool isNeedConfirm = false;
		for (int i = 0; i < m_SellList.Count; i++)
		{
			// Rarities are compared by their integer enum values, and the loop stops at the first
			// item that reaches the threshold.
			if ((int)m_SellList[i].AccessoryVo.m_accessory_mast_VO.rarity >= (int)AccessorySceneDefine.NEED_CONFIRM_RARITY)
			{
				isNeedConfirm = true;
				break;
			}
		}
		m_Warning.gameObject.SetActive(isNeedConfirm);

	}

	/// <summary>
	/// Runs the list Make first, then overwrites the warning and titles: Equip gets the equipment
	/// texts, any other type the skill texts. m_Title2 keeps its Awake text.
	/// </summary>
	public void Make(SQ_AccessoryCtrl.AccessoryType a_AccessoryType,List<AccessoryData> a_SellList)
	{
		Make(a_SellList);

		if (a_AccessoryType == SQ_AccessoryCtrl.AccessoryType.Equip)
		{
			m_Warning.text = text_mast_Proxy.Get_string("ACCESSORY_EQUIPSELL_DIALOG_WARNING");
			m_Title1.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_TITLE_3");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_1_4");
		}
		else
		{
			m_Warning.text = text_mast_Proxy.Get_string("ACCESSORY_SKILLSELL_DIALOG_WARNING");
			m_Title1.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_TITLE_1");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_2_4");
		}
	}

	/// <summary>
	/// With neither flag set, only the list part runs, and the warning and titles keep their
	/// previous text.
	/// </summary>
	public void Make(List<AccessoryData> a_SellList, bool isInSkill, bool isInEquip)
	{
		Make(a_SellList);

		if (isInSkill && isInEquip)
		{
			m_Warning.text = text_mast_Proxy.Get_string("ACCESSORY_SKILL_EQUIP_SELL_DIALOG_WARNING");
			m_Title1.text = text_mast_Proxy.Get_string("ACCESSORY_SKILL_EQUIP_SELL_DIALOG_TITLE");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SKILL_EQUIP_SUB");
		}
		else if (isInSkill && !isInEquip)
		{
			m_Warning.text = text_mast_Proxy.Get_string("ACCESSORY_SKILLSELL_DIALOG_WARNING");
			m_Title1.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_TITLE_1");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_2_4");
		}
		else if (!isInSkill && isInEquip)
		{
			m_Warning.text = text_mast_Proxy.Get_string("ACCESSORY_EQUIPSELL_DIALOG_WARNING");
			m_Title1.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_DIALOG_TITLE_3");
			m_MainTitle.text = text_mast_Proxy.Get_string("ACCESSORY_TOP_SUB_1_4");
		}
	}


	#endregion

	#region Setter/Getter

	public void SetOnYesButtonCallback(Action a_OnYesButtonCallback)
	{
		m_OnYesButtonCallback = a_OnYesButtonCallback;
	}

	public void SetOnNoButtonCallback(Action a_OnNoButtonCallback)
	{
		m_OnNoButtonCallback = a_OnNoButtonCallback;
	}

	/// <summary>
	/// Presses during the open or close animation are dropped.
	/// </summary>
	public void OnYesButtonCallback()
	{
		if (!IsOpen())
		{
			return;
		}

		m_OnYesButtonCallback.Invoke();
	}

	public void OnNoButtonCallback()
	{
		if (!IsOpen())
		{
			return;
		}

		m_OnNoButtonCallback.Invoke();
	}


	#endregion

	/// <summary>
	/// Releases the serialized UI references; m_Animator and the callbacks are not among them.
	/// </summary>
	void OnDestroy()
	{
		MemUtil.SafeDestroy(ref m_SellNum);
		MemUtil.SafeDestroy(ref m_CopperAddNum);
		MemUtil.SafeDestroy(ref m_CopperBefore);
		MemUtil.SafeDestroy(ref m_CopperAfter);
		MemUtil.SafeDestroy(ref m_Warning);
		MemUtil.SafeDestroy(ref m_YesButton);
		MemUtil.SafeDestroy(ref m_NoButton);
		MemUtil.SafeDestroy(ref m_MainTitle);
		MemUtil.SafeDestroy(ref m_Title1);
		MemUtil.SafeDestroy(ref m_Title2);
		MemUtil.SafeDestroy(ref m_AddCopperLabel);
		MemUtil.SafeDestroy(ref m_StockCopperLabel);
	}
}
