/*
 * Renders one event-point reward cell: an item icon borrowed from the shared icon pool, a title,
 * the points text, and a dimmed look once the reward is received. On first use only, Init loads
 * the format strings and captures the cell's original colors. SetInfo then reads the first entry
 * of the reward list and takes the icon type, id, rarity and element from the matching master
 * data. Because the same cell can be reinitialized for different rewards, each SetInfo call sets
 * every visual from stored values rather than adjusting it in place. The pooled icon is returned
 * in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventRewardCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform m_PoolIconParentTransform;
    /// <summary>
    /// Borrowed from SA.m_ItemIconPoolCtrl on the first SetInfo and kept for reuse; OnDestroy hands
    /// it back.
    /// </summary>
    private cItemIconController m_PoolIconCtrl = null;
    [SerializeField]
    private Text m_RewardTitleText;
    [SerializeField]
    private Text m_RewardExplainText;
    [SerializeField]
    private Image m_ReceivedRewardImage;

    private bool m_Initialized = false;
    private string m_TitleFormatString;
    private string m_ExplainFormatString;

    /// <summary>
    /// Scales RGB for received entries while alpha is kept.
    /// </summary>
    [SerializeField]
    private float m_ReceivedColorRate = 0.5f;
    [SerializeField]
    private List<Image> m_ImageList = new List<Image>();
    [SerializeField]
    private List<Text> m_TextList = new List<Text>();
    /// <summary>
    /// Parallel to m_ImageList and m_TextList by index, filled once by InitColor.
    /// </summary>
    private List<Color> m_OriginalImageColors = new List<Color>();
    private List<Color> m_ReceivedImageColors = new List<Color>();
    private List<Color> m_OriginalTextColors = new List<Color>();
    private List<Color> m_ReceivedTextColors = new List<Color>();

    private ScenarioEventPointRewardVO m_RewardVO = new ScenarioEventPointRewardVO();

    void OnDestroy()
    {
        if (this.m_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(this.m_PoolIconCtrl);
            this.m_PoolIconCtrl = null;
        }
    }

    public void Init(ScenarioEventPointRewardVO vo)
    {
        // Colors must be captured before SetInfo ever darkens them. Running InitColor again on a
        // darkened cell would record the dimmed colors as originals and append duplicate entries.
        if (!this.m_Initialized)
        {
            this.InitColor();
            // The format strings come from the text master once per cell.
            this.m_TitleFormatString = text_mast_Proxy.Get_string("QUEST_EVENT_REWARD_TITLE_FORMAT");
            this.m_ExplainFormatString = text_mast_Proxy.Get_string("QUEST_EVENT_REWARD_EXPLAIN_FORMAT");
            this.m_Initialized = true;
        }

        this.m_RewardVO = vo;
        // An empty or missing reward list leaves the cell showing whatever it showed before.
        if (this.m_RewardVO.reward == null || this.m_RewardVO.reward.Count == 0)
        {
            return;
        }
        this.SetInfo();
    }

    private void InitColor()
    {
        for (int i = 0; i < this.m_ImageList.Count; i++)
        {
            this.m_OriginalImageColors.Add(this.m_ImageList[i].color);
            this.m_ReceivedImageColors.Add(this.GetReceivedColor(this.m_ImageList[i].color));
        }

        for (int i = 0; i < this.m_TextList.Count; i++)
        {
            this.m_OriginalTextColors.Add(this.m_TextList[i].color);
            this.m_ReceivedTextColors.Add(this.GetReceivedColor(this.m_TextList[i].color));
        }
    }

    private Color GetReceivedColor(Color color)
    {
        // Example: with rate 0.5, (1, 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 1).
        return new Color(color.r * this.m_ReceivedColorRate, color.g * this.m_ReceivedColorRate, color.b * this.m_ReceivedColorRate, color.a);
    }

    private void SetInfo()
    {
        // Only the first reward entry decides the icon and the title.
        RewardBase reward = this.m_RewardVO.reward[0];
        //アイコンの種類
        int item_type = 0;
        //アイコンの元になるID
        string item_id = string.Empty;
        // Currency rewards keep these defaults; character, accessory and item rewards overwrite
        // them from master data.
        uint rarity = 10u;
        uint element = 0u;
        string title = string.Empty;

        // Reward types not listed here leave item_type 0, an empty id and an empty title.
        switch (reward.m_RewardType)
        {
            //ゴールド
            case RewardType.GOLD_COIN:
                item_type = 8;
                item_id = OutGameConst.gold_coin;
                title = string.Format(this.m_TitleFormatString, text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME"), reward.m_RewardCount);
                break;
            //シルバー
            case RewardType.SILVER_COIN:
                item_type = 8;
                item_id = OutGameConst.silver_coin;
                title = string.Format(this.m_TitleFormatString, text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME"), reward.m_RewardCount);
                break;
            //カッパー
            case RewardType.COPPER_COIN:
                item_type = 8;
                item_id = OutGameConst.copper_coin;
                title = string.Format(this.m_TitleFormatString, text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME"), reward.m_RewardCount);
                break;
            //キャラ
            case RewardType.CHARA:
                item_id = reward.m_RewardId;
                chara_mast_VO charaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(item_id);
                rarity = charaVO.rarity;
                element = charaVO.element_type;
                item_type = 0;
                // A character reward always shows a count of 1.
                title = string.Format(this.m_TitleFormatString, charaVO.chara_name, 1);
                break;
            //アクセ
            case RewardType.ACCESSORY:
                item_id = reward.m_RewardId;
                accessory_mast_VO vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(item_id);
                rarity = vo.rarity;
                element = vo.element_type;
                // The accessory count shown is the number of entries in the reward list, not
                // m_RewardCount.
                title = string.Format(this.m_TitleFormatString, vo.accessory_name, this.m_RewardVO.reward.Count);
                if (vo.accessory_type == "skl")
                {
                    item_type = 1;
                }
                else
                {
                    item_type = 2;
                }
                break;
            //所持アイテム
            case RewardType.ITEM:
                item_id = reward.m_RewardId;
                item_mast_VO item_vo = item_mast_Proxy.GetItemMasterFromID(item_id);
                rarity = item_vo.rarity;
                element = item_vo.element_type;
                title = string.Format(this.m_TitleFormatString, item_vo.name, reward.m_RewardCount);
                // The item's icon_type selects the icon category; any type not listed falls
                // through to 3.
                if (item_vo.icon_type == OutGameConst.item_icon_costume)
                {
                    item_type = 5;
                }
                else if (item_vo.icon_type == OutGameConst.item_icon_bg)
                {
                    item_type = 6;
                }
                else if (item_vo.icon_type == OutGameConst.item_icon_gift)
                {
                    item_type = 4;
                }
                else if (item_vo.icon_type == OutGameConst.item_icon_consume)
                {
                    item_type = 7;
                }
                else
                {
                    item_type = 3;
                }
                break;
        }

        // The icon is requested once and reinitialized on later calls. If the pool returns null,
        // the cell has no icon and the later icon calls are skipped.
        if (this.m_PoolIconCtrl == null)
        {
            this.m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_PoolIconParentTransform);
            if (this.m_PoolIconCtrl != null)
            {
                this.m_PoolIconCtrl.Initialize(
                    a_ItemType: item_type,
                    a_ItemId: item_id,
                    a_LoadCompleteCallback: null,
                    a_Rarity: (RarityType)rarity,
                    a_Element: (Element)element,
                    a_CharaType: CharacterType.UNDEFINED,
                    a_CharaStatusType: CharacterStatusType.None,
                    a_CharaName: string.Empty,
                    a_CharaConditionStatus: "normal",
                    a_IsLoginBonus: false);
                this.m_PoolIconCtrl.SetActiveItemCountObject(false);
            }
        }
        else
        {
            this.m_PoolIconCtrl.Initialize(
                    a_ItemType: item_type,
                    a_ItemId: item_id,
                    a_LoadCompleteCallback: null,
                    a_Rarity: (RarityType)rarity,
                    a_Element: (Element)element,
                    a_CharaType: CharacterType.UNDEFINED,
                    a_CharaStatusType: CharacterStatusType.None,
                    a_CharaName: string.Empty,
                    a_CharaConditionStatus: "normal",
                    a_IsLoginBonus: false);
            this.m_PoolIconCtrl.SetActiveItemCountObject(false);
        }
        this.m_RewardTitleText.text = title;
        // The explain line is the format string filled with event_point.
        this.m_RewardExplainText.text = string.Format(this.m_ExplainFormatString, this.m_RewardVO.event_point);

        // received toggles the stamp image and the pooled icon's disabled look.
        this.m_ReceivedRewardImage.gameObject.SetActive(this.m_RewardVO.received);

        if (this.m_PoolIconCtrl != null)
        {
            this.m_PoolIconCtrl.SetDisabledColor(this.m_RewardVO.received);
        }

        // Each element is set from its stored original or dimmed color, so toggling received back
        // and forth never compounds the darkening.
        for (int i = 0; i < this.m_ImageList.Count; i++)
        {
            this.m_ImageList[i].color = this.m_RewardVO.received ? this.m_ReceivedImageColors[i] : this.m_OriginalImageColors[i];
        }

        for (int i = 0; i < this.m_TextList.Count; i++)
        {
            this.m_TextList[i].color = this.m_RewardVO.received ? this.m_ReceivedTextColors[i] : this.m_OriginalTextColors[i];
        }
    }

}
