/*
 * Shows the reward dialog for a cleared mission. Awake loads one localized message for each
 * RewardTextType and the title. A caller then calls SetMissionRewardItem or SetMissionRewardAward
 * to fill in one reward. Both setters resize the dialog, switch between the message text and the
 * award block, and pass the reward to LoadIcon. LoadIcon draws it with one pooled item icon, held
 * in m_PoolIconCtrl and reused on later calls. SetMissionRewardItem picks the message from the
 * present flags in the reward list and the two character flags, and gets the icon's type number,
 * rarity, element and character type from master data for the reward's RewardType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デイリーミッション報酬ダイアログのコントローラー
/// </summary>
public class cDailyMissionRewardDialogCtrl : StandardDialogCtrl
{
    /// <summary>
    /// 報酬文言の種別
    /// </summary>
    public enum RewardTextType
    {
        ITEM,				//アイテム報酬
        COIN,				//通貨報酬
        MIX,				//アイテム報酬＆通貨報酬
        CHARA_STORY,		//キャラストーリー報酬
		AWAKE_CHARA,		//覚醒キャラ報酬
	}

	[SerializeField] private Transform m_PoolIconParentTransform;
	/// <summary>
	/// Pooled icon that LoadIcon requests on first use and reuses for every later reward this
	/// dialog shows.
	/// </summary>
	private cItemIconController m_PoolIconCtrl;

	[SerializeField] private Text m_DialogMessage;
	[SerializeField] private Text m_DialogTitle;

    [SerializeField] private GameObject m_AwardObj;
    [SerializeField] private Text m_AwardName;
    [SerializeField] private Text m_AwardDescription;

    [SerializeField] private RectTransform m_ModalBGRectTransform;

    ///報酬の種類別の文言
    private Dictionary<RewardTextType, string> m_RewardTextList = new Dictionary<RewardTextType, string>();

    /// <summary>
    /// ダイアログの初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Filled once here. Dictionary.Add throws on a repeated key, so these five entries rely on
        // Awake running only once per instance.
        m_RewardTextList.Add(RewardTextType.ITEM, text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_ITEM_DIALOG_MESSAGE"));
        m_RewardTextList.Add(RewardTextType.COIN, text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_COIN_DIALOG_MESSAGE"));
        m_RewardTextList.Add(RewardTextType.MIX, text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_MIX_DIALOG_MESSAGE"));
        m_RewardTextList.Add(RewardTextType.CHARA_STORY, text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_CHARA_STORY_DIALOG_MESSAGE"));
		m_RewardTextList.Add(RewardTextType.AWAKE_CHARA, text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_AWAKE_CHARA_DIALOG_MESSAGE"));

        // Until one of the setters runs, the message shows the ITEM text.
        m_DialogMessage.text = m_RewardTextList[RewardTextType.ITEM];
        m_DialogTitle.text = text_mast_Proxy.Get_string("AWARD_MISSION_REWARD_TITLE_TEXT");
    }

    /// <summary>
    /// デイリーミッションの報酬がアイテムだった場合にセットする値
    /// </summary>
    /// <param name="_dailyMissionRewardBase">報酬ベースクラス</param>
    /// <param name="_rewardList">報酬リストクラス</param>
    /// <param name="_isCharaStory">キャラクターストーリーかどうか</param>
    /// <param name="_isAwakeChara">覚醒キャラかどうか</param>
    public void SetMissionRewardItem(RewardBase _dailyMissionRewardBase, List<Dictionary<string, object>> _rewardList, bool _isCharaStory, bool _isAwakeChara)
    {
        // Item rewards use the S size and the plain message; the award setter uses S_PLUS and the
        // award block instead.
        m_AutoResizer.Resize(DialogAutoResizer.ResizeType.S);
        m_DialogMessage.enabled = true;
        m_AwardObj.SetActive(false);

        string item_id = _dailyMissionRewardBase.m_RewardId;
        // 3 stays as the icon type when the reward's RewardType matches none of the branches
        // below.
        int item_type = 3;
        RewardTextType type = RewardTextType.ITEM;

        // _rewardList must hold at least one entry, because index 0 is read unconditionally and an
        // empty list throws here.
        bool is_present = DictionaryUtil.GetBool(_rewardList[0], "present");

        if(_rewardList.Count > 1)
        {
            // Compares each entry's present flag with the one before it and stops at the first
            // change. For example, flags true, true, false become MIX at i = 2. If no change is
            // found, is_present holds the value shared by all entries.
            for (int i = 1; i < _rewardList.Count; i++)
            {
                bool before_is_present = is_present;
                is_present = DictionaryUtil.GetBool(_rewardList[i], "present");
                if(is_present != before_is_present)
                {
                    type = RewardTextType.MIX;
                    break;
                }
            }
        }
		
        // A uniform list chooses ITEM when every entry is present and COIN when none is.
        if(type != RewardTextType.MIX)
        {
            if (is_present)
            {
                type = RewardTextType.ITEM;
            }
            else
            {
                type = RewardTextType.COIN;
            }
        }

        // The character flags override the list-based choice, and AWAKE_CHARA wins when both flags
        // are true.
        if (_isAwakeChara)
        {
			type = RewardTextType.AWAKE_CHARA;
        }
        else if (_isCharaStory)
        {
            type = RewardTextType.CHARA_STORY;
        }
        
        m_DialogMessage.text = m_RewardTextList[type];

        // These defaults reach the icon unchanged for coin and award rewards, whose branches set
        // only the type number.
        uint rarity = 10;
        uint element = 0;
        CharacterType char_type = CharacterType.UNDEFINED;

        if (_dailyMissionRewardBase.m_RewardType == RewardType.CHARA)
        {
            var chara_mast_vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(item_id);
            rarity = chara_mast_vo.rarity;
            element = chara_mast_vo.element_type;
            char_type = chara_sort_mast_Proxy.GetMainTypeFromCharaType(chara_mast_vo.chara_type);
            item_type = 0;
        }
        else if (_dailyMissionRewardBase.m_RewardType == RewardType.ACCESSORY)
        {
            var accessory_mast_vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(item_id);
            rarity = accessory_mast_vo.rarity;
            element = accessory_mast_vo.element_type;
            // Accessories of type "skl" get icon type 1; every other accessory gets 2 and also
            // passes its chara_type_group as the character type.
            if (accessory_mast_vo.accessory_type == "skl")
            {
                item_type = 1;
            }
            else   	//refine_chip
            {
                item_type = 2;
                char_type = (CharacterType)accessory_mast_vo.chara_type_group;
            }
        }
        else if (_dailyMissionRewardBase.m_RewardType == RewardType.ITEM)
        {
            var item_mast_vo = item_mast_Proxy.GetItemMasterFromID(item_id);
            rarity = item_mast_vo.rarity;
            element = item_mast_vo.element_type;

            // The master's icon_type chooses the icon type number, and icon types not listed here
            // fall back to 3.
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
        }
        else if (_dailyMissionRewardBase.m_RewardType == RewardType.GOLD_COIN || _dailyMissionRewardBase.m_RewardType == RewardType.SILVER_COIN || _dailyMissionRewardBase.m_RewardType == RewardType.COPPER_COIN)
        {
            item_type = 8;
        }
        else if (_dailyMissionRewardBase.m_RewardType == RewardType.AWARD)
        {
            item_type = 9;
        }
        
        // rarity and element are plain uint values from master data, cast directly to their enums.
        LoadIcon(_dailyMissionRewardBase, item_type, null, (RarityType)rarity, (Element)element, char_type);
    }

    /// <summary>
    /// 報酬がアワードだった場合にセットする情報
    /// </summary>
    public void SetMissionRewardAward(AwardRewardVO _reward)
    {
        // The award layout hides the plain message and shows the name and description block
        // instead.
        m_AutoResizer.Resize(DialogAutoResizer.ResizeType.S_PLUS);
        m_DialogMessage.enabled = false;
        m_AwardObj.SetActive(true);

        // The award's name and description come from the award master, looked up by award_id.
        award_mast_VO award = award_mast_proxy.Get_award_mast_VO_From_Id(_reward.award_id);

        m_AwardName.text = award.award_name;
        m_AwardDescription.text = award.description;

        // Type 9 is the same number SetMissionRewardItem uses for RewardType.AWARD; rarity,
        // element and character type fall back to LoadIcon's defaults.
        LoadIcon(_reward, 9, null);
    }

	/// <summary>
	/// アイコン生成
	/// </summary>
	private void LoadIcon(RewardBase a_Reward, int a_ItemType, System.Action a_LoadCompleteCallback, RarityType a_Rarity = RarityType.N, Element a_Element = Element.NON, CharacterType a_CharaType = CharacterType.UNDEFINED)
	{
		// The icon is requested from the pool once and then reused. If the pool returns null, the
		// next call asks again, and no icon is drawn until one is obtained.
		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
		}

		if (m_PoolIconCtrl != null)
		{
			m_PoolIconCtrl.Initialize(a_ItemType,
										a_Reward.m_RewardId,
										null,
										a_Rarity,
										a_Element,
										a_CharaType,
										CharacterStatusType.None,
										string.Empty,
										"normal",
										false);

			// A null count leaves the count display as the pooled icon already had it, zero hides
			// it, and any other value is shown.
			if (a_Reward.m_RewardCount != null)
			{
				if (a_Reward.m_RewardCount == 0)
				{
					m_PoolIconCtrl.SetActiveItemCountObject(false);
				}
				else
				{
					m_PoolIconCtrl.SetItemCount(a_Reward.m_RewardCount.Value, false);
				}
			}
		}
	}

	/// <summary>
	/// ダイアログを開く時の初期化処理
	/// </summary>
	public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// ダイアログを閉じる時の初期化処理
    /// </summary>
    public override void Close()
    {
        base.Close();
    }
}
