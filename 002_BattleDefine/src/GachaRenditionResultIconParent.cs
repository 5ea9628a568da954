/*
 * One cell of a scroll row, showing a character, accessory, item or coin reward. Set first hides
 * every kind of icon and then shows the one matching the reward type. Character icons are existing
 * objects moved in from the result controller, while the accessory and item icons are fixed
 * children refilled on each call, so a recycled cell can switch between kinds.
 */
using UnityEngine;

/// <summary>
/// ガチャ排出結果アイコンの子オブジェクト
/// </summary>
public class GachaRenditionResultIconParent : MonoBehaviour
{
    //アクセサリーアイコン
    [SerializeField,Header("刀装アイコン")]
    private AccessoryCtrl m_AccessoryIcon = null;

    //アイテムアイコン
    [SerializeField, Header("アイテムアイコン")]
    private GachaRenditionResultItemIconCtrl m_ItemIcon = null;

    private GameObject m_CharaIconObj = null;
    
	private void Reset()
    {
        if (m_CharaIconObj != null)
        {
            m_CharaIconObj.SetActive(false);
        }

        m_AccessoryIcon.gameObject.SetActive(false);
        m_ItemIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// キャラアイコンの生成
    /// </summary>
    /// <param name="iconStruct"></param>
    private void MakeCharaIcon(GachaRenditionResultIconStruct iconStruct)
    {
        // Holds the character icon built earlier by the result controller; it is reparented here,
        // and Reset hides it when the cell is refilled. SetParent keeps the world position, so
        // local position and scale are set afterwards.
        m_CharaIconObj = iconStruct.charaIcon.gameObject;
        m_CharaIconObj.SetActive(true);
        m_CharaIconObj.transform.SetParent(this.gameObject.transform);
        m_CharaIconObj.transform.localPosition = Vector3.zero;
        m_CharaIconObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// アクセサリーアイコンの生成
    /// </summary>
    /// <param name="iconStruct"></param>
    private void MakeAccessoryIcon(GachaRenditionResultIconStruct iconStruct)
    {
        AccessoryVO accData = new AccessoryVO();
        accData.accessory_id = iconStruct.rewardBase.m_RewardId;
        accData.GetClientMaster();

        // The NEW mark follows the getType stored in the struct; saved ids are not checked again
        // here.
        m_AccessoryIcon.gameObject.SetActive(true);

        //刀装リストのID種類表示無しの状態でセット
        m_AccessoryIcon.Make(accData, false);
        m_AccessoryIcon.DispSortRule(false);

        //NewMarkが表示設定されているなら表示
        if (iconStruct.getType == GachaRenditionResultIconStruct.GetType.NEW)
        {
            m_AccessoryIcon.Data.SetActiveNewMark(true);
        }
        else
        {
            m_AccessoryIcon.Data.SetActiveNewMark(false);
        }
    }

    /// <summary>
    /// アイテムとお金アイコンの生成
    /// </summary>
    /// <param name="iconStruct"></param>
    /// <param name="isCurrency"></param>
    private void MakeItemIcon(GachaRenditionResultIconStruct iconStruct, bool isCurrency)
    {
        //アイテム
        RewardBase reward = iconStruct.rewardBase;
        m_ItemIcon.gameObject.SetActive(true);
        // Coins use the short Set overload with no master data or NEW flag.
        if (isCurrency)
        {
            m_ItemIcon.Set(reward.m_RewardId, reward.m_RewardCount);
        }
        else
        {
            item_mast_VO currItemMasterQO = item_mast_Proxy.GetItemMasterFromID(reward.m_RewardId);
            m_ItemIcon.Set(reward.m_RewardId, reward.m_RewardCount, currItemMasterQO, iconStruct.getType == GachaRenditionResultIconStruct.GetType.NEW);
        }
    }

    public void Set(GachaRenditionResultIconStruct iconStruct)
    {
        Reset();
        
        //受け取り種類によって生成するオブジェクトを分ける
        switch (iconStruct.rewardBase.m_RewardType)
        {
            case RewardType.CHARA:
                MakeCharaIcon(iconStruct);
                break;

            case RewardType.ACCESSORY:
                MakeAccessoryIcon(iconStruct);
                break;

            case RewardType.ITEM:
                MakeItemIcon(iconStruct, false);
                break;

            case RewardType.GOLD_COIN:
            case RewardType.COPPER_COIN:
            case RewardType.SILVER_COIN:
                MakeItemIcon(iconStruct, true);
                break;

            // Other reward types leave the cell empty after Reset.
            default:
                break;
        }
    }
}
