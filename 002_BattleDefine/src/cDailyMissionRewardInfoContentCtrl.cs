/*
 * Fills one reward row of the mission detail dialog with a pooled item icon, a name and a count
 * text. The reward arrives either as a RewardBase plus a count string, or as a colon-separated
 * string of type letter, ID and count. Both Set overloads get rarity, element, character type and
 * an icon type number from the matching master data, write the localized name and count, then
 * initialize the icon and shrink it to ICON_SCALE. The icon is requested from the shared pool on
 * the first Set and reused by later calls; OnDestroy restores its scale and returns it to the
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デイリーミッション詳細ダイアログコンテンツクラス
/// </summary>
public class cDailyMissionRewardInfoContentCtrl : MonoBehaviour {

	/// <summary>
	/// アイコンの親オブジェクト
	/// </summary>
	[SerializeField, Header("アイコンの親オブジェクト")]
	private Transform m_PoolIconParentTransform;

	/// <summary> アイテム名 </summary>
	[SerializeField, Header("アイテム名")]
	private Text m_NameText;

	/// <summary> アイテム個数 </summary>
	[SerializeField, Header("個数")]
	private Text m_CountText;

	/// <summary>
	/// Used only to log malformed strings passed to Set(string).
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();
	/// <summary>
	/// Pooled icon held from the first Set until OnDestroy returns it.
	/// </summary>
	private cItemIconController m_PoolIconCtrl;
	/// <summary>
	/// Applied after every Initialize; OnDestroy resets the scale to 1 before the icon goes back to
	/// the pool.
	/// </summary>
	private const float ICON_SCALE = 0.5f;

	/// <summary>
	/// 設定処理
	/// </summary>
	/// <param name="rewardBase">報酬情報</param>
	/// <param name="count">報酬数</param>
	public void Set(RewardBase rewardBase, string count)
	{
		string item_id = rewardBase.m_RewardId;
		// 3 is the icon type left for a RewardType that none of the branches below handles, and in
		// that case the name and count texts keep their previous values.
		int item_type = 3;

		uint rarity = 10;
		uint element = 0;
		CharacterType char_type = CharacterType.UNDEFINED;

		if (rewardBase.m_RewardType == RewardType.CHARA)
		{
			chara_mast_VO chara_mast_vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(item_id);
			rarity = chara_mast_vo.rarity;
			element = chara_mast_vo.element_type;
			char_type = chara_sort_mast_Proxy.GetMainTypeFromCharaType(chara_mast_vo.chara_type);
			item_type = 0;
			m_NameText.text = chara_mast_vo.chara_name;

			// count is inserted as given into the localized template, so any number formatting
			// must already be in the string.
			m_CountText.text = string.Format(text_mast_Proxy.Get_string("CHARA_TITLE_COUNT"), count);
		}
		else if (rewardBase.m_RewardType == RewardType.ACCESSORY)
		{
			accessory_mast_VO accessory_mast_vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(item_id);
			rarity = accessory_mast_vo.rarity;
			element = accessory_mast_vo.element_type;
			// Accessories of type "skl" get type 1; all others get 2 and pass chara_type_group as
			// the character type.
			if (accessory_mast_vo.accessory_type == "skl")
			{
				item_type = 1;
			}
			else	//refine_chip
			{
				item_type = 2;
				char_type = (CharacterType)accessory_mast_vo.chara_type_group;
			}
			m_NameText.text = accessory_mast_vo.accessory_name;

			m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), count);
		}
		else if (rewardBase.m_RewardType == RewardType.ITEM)
		{
			item_mast_VO item_mast_vo = item_mast_Proxy.GetItemMasterFromID(item_id);
			rarity = item_mast_vo.rarity;
			element = item_mast_vo.element_type;

			// icon_type maps to a type number, and unlisted icon types fall back to 3.
			if (item_mast_vo.icon_type == OutGameConst.item_icon_costume)
			{
				item_type = 5;
			}
			else if (item_mast_vo.icon_type == OutGameConst.item_icon_bg)
			{
				item_type = 6;
			}
			else if (item_mast_vo.icon_type == OutGameConst.item_icon_gift)
			{
				item_type = 4;
			}
			else if (item_mast_vo.icon_type == OutGameConst.item_icon_consume)
		    {
			    item_type = 7;
			}
			else
			{
				item_type = 3;
			}
			m_NameText.text = item_mast_vo.name;

			m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), count);
		}
		else if (rewardBase.m_RewardType == RewardType.GOLD_COIN
				|| rewardBase.m_RewardType == RewardType.SILVER_COIN
				|| rewardBase.m_RewardType == RewardType.COPPER_COIN)
		{
			// For coins, the icon ID comes from the reward's reward_type rather than m_RewardId.
			item_id = rewardBase.reward_type;
			item_type = 8;

			// Copper and gold counts use the literal "{0}枚" format, while silver uses the
			// localized ITEM_TITLE_COUNT template.
			switch (rewardBase.m_RewardType)
			{
				case RewardType.COPPER_COIN:
					m_NameText.text = text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME");

					m_CountText.text = string.Format("{0}枚", count);
					break;
				case RewardType.SILVER_COIN:
					m_NameText.text = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");

					m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), count);
					break;
				case RewardType.GOLD_COIN:
					m_NameText.text = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");

					m_CountText.text = string.Format("{0}枚", count);
					break;
			}
		}
		else if (rewardBase.m_RewardType == RewardType.AWARD)
		{
			item_type = 9;
			// Award rows keep the default rarity, element and character type; only the name comes
			// from the award master.
			award_mast_VO award = award_mast_proxy.Get_award_mast_VO_From_Id(item_id);

			m_NameText.text = award.award_name;
			m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), count);
		}

		if (m_PoolIconCtrl == null)
		{
			// No null check follows, so the Initialize call below needs the pool to return an
			// icon.
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
		}

		m_PoolIconCtrl.Initialize(item_type,
			item_id,
			null,
			(RarityType)rarity,
			(Element)element,
			char_type,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);

		// Scaling after Initialize keeps this row's icon at half size on every Set.
		m_PoolIconCtrl.transform.SetLocalScale(ICON_SCALE, ICON_SCALE, ICON_SCALE);
	}

	/// <summary>
	/// 文字列を分解して設定
	/// </summary>
	/// <param name="itemInfo">アイテム情報文字列</param>
	public void Set(string itemInfo)
	{
		// 種別:ID:数
		string[] itemInfoSplit = itemInfo.Split(':');
		// A string with no ':' is logged and the row is left as it was. Split never returns null,
		// so only the length test can fail here.
		if (itemInfoSplit == null || itemInfoSplit.Length <= 1)
		{
			m_BaseDebug.LogErrorFormat("itemInfoが異常値です {0}", itemInfo);
			return;
		}

		string itemType = itemInfoSplit[0];
		string itemCount = itemInfoSplit[itemInfoSplit.Length - 1];

		// These defaults stay for an unknown type letter: the icon is still initialized with type
		// 0 and an empty ID, while the texts keep their previous values.
		int item_type = 0;
		string item_id = string.Empty;
		uint rarity = 10;
		uint element = 0;
		CharacterType char_type = CharacterType.UNDEFINED;


		switch (itemType)
		{
			// Coins take a fixed ID from OutGameConst instead of the string. Gold and copper use
			// the COIN_UNIT template, while silver uses ITEM_TITLE_COUNT.
			case "G":	// ゴールドコイン
				item_type = 8;
				item_id = OutGameConst.gold_coin;
				m_NameText.text = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");
				m_CountText.text = string.Format(text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_INFO_DIALOG_COIN_UNIT"), itemCount);
				break;
			case "S":
				item_type = 8;
				item_id = OutGameConst.silver_coin;
				m_NameText.text = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");
				m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), itemCount);
				break;
			case "C":
				item_type = 8;
				item_id = OutGameConst.copper_coin;
				m_NameText.text = text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME");
				m_CountText.text = string.Format(text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_INFO_DIALOG_COIN_UNIT"), itemCount);
				break;
			case "H":
				item_id = itemInfoSplit[1];
				chara_mast_VO chara_mast_vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(item_id);
				rarity = chara_mast_vo.rarity;
				element = chara_mast_vo.element_type;
				char_type = chara_sort_mast_Proxy.GetMainTypeFromCharaType(chara_mast_vo.chara_type);
				item_type = 0;
				m_NameText.text = chara_mast_vo.chara_name;

				m_CountText.text = string.Format(text_mast_Proxy.Get_string("CHARA_TITLE_COUNT"), itemCount);

				break;
			case "A":
				item_id = itemInfoSplit[1];
				accessory_mast_VO accessory_mast_vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(item_id);
				rarity = accessory_mast_vo.rarity;
				element = accessory_mast_vo.element_type;
				// Accessories of type "skl" get type 1; all others get 2 plus their
				// chara_type_group.
				if (accessory_mast_vo.accessory_type == "skl")
				{
					item_type = 1;
				}
				else //refine_chip
				{
					item_type = 2;
					char_type = (CharacterType)accessory_mast_vo.chara_type_group;
				}
				m_NameText.text = accessory_mast_vo.accessory_name;

				m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), itemCount);
				break;
			case "I":
				item_id = itemInfoSplit[1];

				item_mast_VO item_mast_vo = item_mast_Proxy.GetItemMasterFromID(item_id);
				rarity = item_mast_vo.rarity;
				element = item_mast_vo.element_type;

				// icon_type maps to a type number, and unlisted icon types fall back to 3.
				if (item_mast_vo.icon_type == OutGameConst.item_icon_costume)
				{
					item_type = 5;
				}
				else if (item_mast_vo.icon_type == OutGameConst.item_icon_bg)
				{
					item_type = 6;
				}
				else if (item_mast_vo.icon_type == OutGameConst.item_icon_gift)
				{
					item_type = 4;
				}
				else if (item_mast_vo.icon_type == OutGameConst.item_icon_consume)
				{
					item_type = 7;
				}
				else
				{
					item_type = 3;
				}
				m_NameText.text = item_mast_vo.name;
				m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), itemCount);
				break;
			case "W":
				item_type = 9;
				item_id = itemInfoSplit[1];
				// Award rows keep the default rarity, element and character type.
				award_mast_VO award = award_mast_proxy.Get_award_mast_VO_From_Id(item_id);

				m_NameText.text = award.award_name;
				m_CountText.text = string.Format(text_mast_Proxy.Get_string("ITEM_TITLE_COUNT"), itemCount);
				break;
		}


		// The icon is requested once and reused, with no null check before Initialize.
		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
		}

		m_PoolIconCtrl.Initialize(item_type,
			item_id,
			null,
			(RarityType)rarity,
			(Element)element,
			char_type,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);

		m_PoolIconCtrl.transform.SetLocalScale(ICON_SCALE, ICON_SCALE, ICON_SCALE);
	}

	/// <summary>
	/// 破棄時
	/// </summary>
	private void OnDestroy()
	{
		if (m_PoolIconCtrl != null)
		{
			// The scale is reset before the icon is returned, so the next user of the pooled icon
			// does not get the half size.
			m_PoolIconCtrl.transform.SetLocalScale(1f, 1f, 1f);

			// If the pool no longer exists, the icon is not returned and the reference is kept.
			if (SA.m_ItemIconPoolCtrl != null)
			{
				SA.m_ItemIconPoolCtrl.Return(m_PoolIconCtrl);
				m_PoolIconCtrl = null;
			}
		}
	}
}
