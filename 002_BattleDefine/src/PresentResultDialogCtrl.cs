/*
 * Shows the result dialog after presents are received. Init has to run before OpenRq; it builds
 * either a single-reward view with an icon and message or a multi-reward view with a count
 * message. Opening and closing are Animator triggers with sound effects, and IsOpen and IsClose
 * poll layer 0 for the looping end states. OpenRq registers a back-key callback that closes the
 * dialog and clears the present-box controller's isOpenDialog flag.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PresentResultDialogCtrl : BaseDialogCtrl
{
	[SerializeField] private Animator m_Animator;

	[SerializeField] private Transform m_IconParentTransform;


	[SerializeField]private Text m_TextMessage;
	[SerializeField]private Text m_TextMessageForAll;
	[SerializeField]private ButtonCtrl m_ButtonOk;
	
	[SerializeField] private GameObject m_GetOneParent;
	[SerializeField] private GameObject m_GetAllParent;
	[SerializeField] private Text m_CloseButtonCaption;

	/// <summary>
	/// Requested from the pool on the first Init, reused by later calls, and returned to the pool
	/// in OnDestroy.
	/// </summary>
	private cItemIconController m_ItemIconController;
	
	/// <summary>
	/// Kept from Init so the back-key callback pushed in OpenRq can clear its isOpenDialog flag.
	/// </summary>
	private SQ_PresentBoxCtrl m_SQ_PresentBoxCtrl;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_CloseButtonCaption.text = text_mast_Proxy.Get_string("TEXT_CLOSE");
	}
	
	void OnDestroy()
	{
		if (m_ItemIconController != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_ItemIconController);
			m_ItemIconController = null;
		}
	}
	
	/// <summary>
	/// ダイアログをOpenにする前に一度呼んで初期化する
	/// </summary>
	public void Init(SQ_PresentBoxCtrl sq_PresentBoxCtrl, System.Collections.Generic.List<RewardBase> items, bool isReceiveAll, System.Action callbackButton)
	{
		m_SQ_PresentBoxCtrl = sq_PresentBoxCtrl;

		if (m_ItemIconController == null)
		{
			m_ItemIconController = SA.m_ItemIconPoolCtrl.Request(m_IconParentTransform);
		}

		// Exactly one reward gets the single view with an icon. Zero or several rewards get the
		// multi view showing the count.
		if (items.Count == 1)
		{
			//1個もらった際の処理
			m_GetOneParent.SetActive(true);
			m_GetAllParent.SetActive(false);
			SetupIcon(items[0].reward_type, items[0].m_RewardId);
			m_ItemIconController.gameObject.SetActive(true);

			// The message defaults to the reward title. Coins replace it with the currency name
			// plus the amount formatted with the unit text, accessories append a count of 1, and
			// characters keep the title but may switch the message key.
			string rewardName = items[0].m_RewardTitle;
			string text_key = "PRESENT_BOX_SINGLE_GET_MESSAGE_FORMAT";
			switch (items[0].m_RewardType)
			{
				case RewardType.GOLD_COIN:
					rewardName = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME") + string.Format(text_mast_Proxy.Get_string("CURRENCY_GOLD_UNIT"), items[0].m_RewardCount);
					break;
				case RewardType.SILVER_COIN:
					rewardName = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME") + string.Format(text_mast_Proxy.Get_string("CURRENCY_SILVER_UNIT"), items[0].m_RewardCount);
					break;
				case RewardType.COPPER_COIN:
					rewardName = text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME") + string.Format(text_mast_Proxy.Get_string("CURRENCY_COPPER_UNIT"), items[0].m_RewardCount);
					break;
				case RewardType.ACCESSORY:
					string count = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), 1);
					rewardName += string.Format(" {0}", count);
					break;
				case RewardType.CHARA:
					CharaRewardVO charaRewardVO = items[0] as CharaRewardVO;
					// When a character reward is both limit-over and a soul, the rank-up message
					// wins.
					if (charaRewardVO.isLimitOver)
					{
						text_key = "PRESENT_BOX_CHARA_RANK_UP_TEXT";
					}
					else if (charaRewardVO.isSoul)
					{
						text_key = "PRESENT_BOX_GET_SOUL";	
					}
					break;
			}

			m_TextMessage.text = string.Format(text_mast_Proxy.Get_string(text_key), rewardName);
		}
		else
		{
			m_GetOneParent.SetActive(false);
			m_GetAllParent.SetActive(true);
			m_ItemIconController.gameObject.SetActive(false);

			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(text_mast_Proxy.Get_string("PRESENT_BOX_MULTY_GET_MESSAGE_FORMAT"), items.Count);
			// The extra note is added only when receive-all returned exactly RECEIVE_ALL_MAX_NUM
			// items.
			if (isReceiveAll && items.Count == PresentBoxProxy.RECEIVE_ALL_MAX_NUM)
			{
				stringBuilder.Append("\n\n");
				stringBuilder.AppendFormat(text_mast_Proxy.Get_string("PRESENT_BOX_RECEIVE_ALL"),
					PresentBoxProxy.RECEIVE_ALL_MAX_NUM);
			}
			m_TextMessageForAll.text = stringBuilder.ToString();
		}

		// Replaces the OK button's click callback on every Init.
		m_ButtonOk.SetOnPointerClickCallback(callbackButton);
	}

	/// <summary>
	/// Maps reward type to icon kind, rarity, element and character type in the same way as the
	/// list rows. The icon is hidden until its load callback shows it.
	/// </summary>
	private void SetupIcon(string rewardtype, string rewardid)
	{
		m_ItemIconController.SwitchItemIconActive(false);

		int icon_type = 3;
		uint rare = 10;
		uint element = 0;
		CharacterType type = CharacterType.UNDEFINED;

		if (rewardtype == OutGameConst.gold_coin || rewardtype == OutGameConst.silver_coin || rewardtype == OutGameConst.copper_coin)
		{
			icon_type = 8;
			rewardid = rewardtype;
		}
		else if (rewardtype == OutGameConst.rewardtype_chara)
		{
			chara_mast_VO vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(rewardid);
			icon_type = 0;
			rare = vo.rarity;
			element = vo.element_type;
			type = chara_sort_mast_Proxy.GetMainTypeFromCharaType(vo.chara_type);
		}
		else if (rewardtype == OutGameConst.rewardtype_accessory)
		{
			accessory_mast_VO vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardid);
			if (vo.accessory_type == "skl")
			{
				icon_type = 1;
			}
			else
			{
				icon_type = 2;

				type = (CharacterType)vo.chara_type_group;
			}
			rare = vo.rarity;
			element = vo.element_type;
		}
		else if (rewardtype == OutGameConst.rewardtype_item)
		{
			item_mast_VO vo = item_mast_Proxy.GetItemMasterFromID(rewardid);
			if (vo.icon_type == OutGameConst.item_icon_costume)
			{
				icon_type = 5;
			}
			else if (vo.icon_type == OutGameConst.item_icon_bg)
			{
				icon_type = 6;
			}
			else if (vo.icon_type == OutGameConst.item_icon_gift)
			{
				icon_type = 4;
			}
			else if (vo.icon_type == OutGameConst.item_icon_consume)
			{
				icon_type = 7;
			}
			rare = vo.rarity;
		}

		m_ItemIconController.Initialize(icon_type, rewardid, () =>
		{
			m_ItemIconController.SwitchItemIconActive(true);
		}, (RarityType)rare, (Element)element, type, CharacterStatusType.None, string.Empty, "normal", false);
	}

	public void OpenRq()
	{
		m_Animator.SetTrigger("Open");
		SA.m_SoundManagerCtrl.PlayCommonSE(5);
		// The Android back key closes the dialog and also clears the controller's isOpenDialog
		// flag.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(() =>
		{
			CloseRq();
			m_SQ_PresentBoxCtrl.isOpenDialog = false;
		});
	}
	
	public bool IsOpen()
	{
		// Returns false during any transition, so the dialog only counts as open once OpenLoop has
		// settled.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo animatorStateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		if (animatorStateInfo.IsName("OpenLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only plays the close sound and sets the trigger. IsClose reports when the animator has
	/// reached CloseLoop.
	/// </summary>
	public void CloseRq()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(6);
		m_Animator.SetTrigger("Close");
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
        
		AnimatorStateInfo animatorStateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		if (animatorStateInfo.IsName("CloseLoop"))
		{
			return true;
		}

		return false;
	}
}
