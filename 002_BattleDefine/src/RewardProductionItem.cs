/*
 * Shows one reward entry: up to m_Messages.Length text lines and an optional item icon borrowed
 * from the shared icon pool. SetText fills the lines in order, using m_SetCount as a cursor.
 * SetInactiveMessage blanks the lines and resets the cursor, so it must run before a new set of
 * texts, and no more than m_Messages.Length SetText calls may follow it. SetIcon chooses the icon
 * parameters through CreateIcon from the reward type and its master data.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardProductionItem : BaseUI
{
	[SerializeField]
	private Text[] m_Messages;

	[SerializeField]
	private Transform m_Parent;

	/// <summary>
	/// The pooled icon is kept across SetIcon calls and returned to the pool in OnDestroy.
	/// </summary>
	private cItemIconController m_Icon;
	private int m_SetCount;

	void OnDestroy()
	{
		if (this.m_Icon != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(this.m_Icon);
			this.m_Icon = null;
		}
	}

	public void SetInactiveMessage()
	{
		for (var i = 0; i < this.m_Messages.Length; i++)
		{
			this.m_Messages[i].text = string.Empty;
		}

		this.m_SetCount = 0;
	}

	public void SetDisplay(bool isIcon)
	{
		this.m_Parent.gameObject.SetActive(isIcon);
	}

	public void SetIcon(RewardBase reward)
	{
		if (this.m_Icon == null)
		{
			this.m_Icon = SA.m_ItemIconPoolCtrl.Request(this.m_Parent);
		}

		// A reward without a count is passed on as 0, which CreateIcon shows as 1.
		int itemCount = 0;
		if (reward.m_RewardCount != null)
		{
			itemCount = reward.m_RewardCount.Value;
		}

		this.CreateIcon(reward.reward_type, reward.m_RewardId, itemCount);
	}

	public void SetText(string message)
	{
		// Null-like or empty text still uses up a slot, so the lines after it keep their
		// positions.
		if (message.IsNullOrNullStringOrEmpty())
		{
			this.m_Messages[this.m_SetCount].text = string.Empty;
		}
		else
		{
			this.m_Messages[this.m_SetCount].text = message;
		}

		this.m_SetCount++;
	}

	private void CreateIcon(string iRewardType, string iRewardID, int count)
	{
		int iTipe = 3;

		// Coin rewards use the reward type itself as the icon id, together with their own icon
		// type.
		if (iRewardType == OutGameConst.gold_coin || iRewardType == OutGameConst.silver_coin || iRewardType == OutGameConst.copper_coin)
		{
			iRewardID = iRewardType;
			iTipe = 8;
		}

		//色々取得
		uint iRareType = 10;
		uint iElementType = 0;
		CharacterType iCharType = CharacterType.UNDEFINED;
		// Reward types other than chara, accessory and item keep the default rarity, element and
		// type set above.
		if (iRewardType == "chara")
		{
			chara_mast_VO tmp = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(iRewardID);
			iRareType = tmp.rarity;
			iElementType = tmp.element_type;
			iTipe = 0;
			iCharType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(tmp.chara_type);
		}
		else if (iRewardType == "accessory")
		{
			accessory_mast_VO tmp = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(iRewardID);
			iRareType = tmp.rarity;
			iElementType = tmp.element_type;
			if (tmp.accessory_type == "skl")
			{
				iTipe = 1;
			}
			else
			{
				iTipe = 2;
			}
		}
		else if (iRewardType == "item")
		{
			item_mast_VO tmp = item_mast_Proxy.GetItemMasterFromID(iRewardID);
			iRareType = tmp.rarity;
			iElementType = tmp.element_type;
			// An icon_type string not listed here keeps the default type 3.
			switch (tmp.icon_type)
			{
				case "gft":
					iTipe = 4;
					break;
				case "oth":
					iTipe = 3;
					break;
				case "bg":
					iTipe = 6;
					break;
				case "cos":
					iTipe = 5;
					break;
				case "con":
					iTipe = 7;
					break;
			}
		}

		this.m_Icon.Initialize(iTipe, iRewardID, null, (RarityType)iRareType, (Element)iElementType, iCharType, CharacterStatusType.None, string.Empty, "normal");

		//TXアニメーション再生(赤枠出現)対策
		if (count == 0)
		{
			count = 1;
		}

		this.m_Icon.SetItemCount(count);
	}
}
