/*
 * Shows the reward list of a login bonus campaign: a description text broken into fixed-width
 * lines, and a row of preassigned icon slots filled one per reward. Each InitIcons call looks up
 * the reward id as an item, accessory, character or other reward, fills the slot at the current
 * counter, shows it, and advances the counter. Slots therefore fill in call order from index 0.
 * EnabledAllIcons toggles every slot at once, and OnDestroy destroys the slots' game objects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナスの報酬一覧表示
/// </summary>
public class LoginBonusCampaignCtrl : MonoBehaviour
{
    [SerializeField] private Text m_Description;
    /// <summary>
    /// Pool of slots filled in order; its length must be at least the number of InitIcons calls,
    /// since m_IconsCount indexes it directly.
    /// </summary>
    [SerializeField] private LoginBonusIcon[] m_Icons;

    /// <summary>
    /// Index of the next slot to fill; starts at 0 and is only ever increased, once by each
    /// InitIcons call.
    /// </summary>
    private int m_IconsCount;
    private BaseDebug m_BaseDebug = new BaseDebug();

    private void OnDestroy()
    {
        if (m_Icons != null)
        {
            for (int i = 0; i < m_Icons.Length; i++)
            {
                // Destroys each slot's game object together with this component and drops the
                // reference; the array itself is released afterwards.
                Destroy(m_Icons[i].gameObject);
                m_Icons[i] = null;
            }
        }

        m_Icons = null;
    }

    /// <summary>
    /// 説明文を設定
    /// </summary>
    public void InitDesc(string sheetId)
    {
        m_Description.text = AnalysisText(MemberProxy.GetLoginBonusCampaignDesc(sheetId));
    }

    /// <summary>
    /// 文章を指定された文字数で改行する
    /// </summary>
    /// <param name="text">改行する文章</param>
    /// <returns>改行後の文章</returns>
    private string AnalysisText(string text)
    {
        // Breaks by character count with no regard to words. charNum is 0 for the first character
        // and reaches 19 at index 19, so a break follows the 20th character. It is then reset to 0
        // and incremented to 1, so the next break follows index 38, and later lines hold 19
        // characters. A text of exactly 20 characters ends with a trailing break.
        char[] chars = text.ToCharArray();
        string analysedText = string.Empty;
        int charNum = 0;

        for (int i = 0; i < chars.Length; i++)
        {
            analysedText += chars[i].ToString();

            if (charNum == 19)
            {
                analysedText += "\n";
                charNum = 0;
            }

            charNum++;
        }

        return analysedText;
    }

    /// <summary>
    /// 最大列数を用意する
    /// </summary>
    /// <param name="vo"></param>
    public void InitIcons(loginBonusRewardItemVO vo)
    {
        // Both overloads forward to SetInformation for the slot at m_IconsCount and then advance
        // the counter, so the order of calls decides the slot order.
        SetInformation(vo.id, vo.cnt, vo.reward_type);
        m_IconsCount++;
    }

    public void InitIcons(RewardBase reward)
    {
        SetInformation(reward.m_RewardId, reward.m_RewardCount.Value, reward.reward_type);
        m_IconsCount++;
    }

    private void SetInformation(string id, int cnt, string rewardType)
    {
        // The id alone chooses the branch; rewardType is used only as the shown id for other
        // rewards and in the error logs.
        IconType reward_icon_type = OutGameUtility.GetIconType(id);
        switch (reward_icon_type)
        {
            case IconType.Item:
                item_mast_VO nextItemMastVO = null;
                ItemVO nextItemVO = null;
                // This starting value is replaced by the icon type looked up from the item master
                // before it is used.
                int itemIconType = 7;

                nextItemMastVO = item_mast_Proxy.GetItemMasterFromID(id);
                if (nextItemMastVO == null)
                {
                    m_BaseDebug.LogErrorFormat("item_mastがnullです reward_type:{0}, id:{1}, cnt:{2}", rewardType, id, cnt);
                    break;
                }

                // The slot receives the id and count of the value built from the master, not the
                // raw arguments.
                nextItemVO = ItemBoxProxy.GetItemVo(nextItemMastVO, cnt);
                itemIconType = cItemIconController.GetIconType(nextItemMastVO.icon_type, false);

                m_Icons[m_IconsCount].MakeItem(nextItemVO.item_id, nextItemVO.cnt, itemIconType);
                break;

            case IconType.Accessory:
                accessory_mast_VO next_accessory_mast_VO = null;
                AccessoryVO next_accessory_vo = null;

                next_accessory_mast_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(id);
                if (next_accessory_mast_VO == null)
                {
                    m_BaseDebug.LogErrorFormat("accessory_mastがnullです reward_type:{0}, id:{1}, cnt:{2}", rewardType, id, cnt);
                    break;
                }

                next_accessory_vo = AccessoryProxy.GetAccessoryVO(next_accessory_mast_VO, cnt);
                next_accessory_vo.GetClientMaster();

                // The icon type passed to the slot depends on whether the accessory value reports
                // itself as equipped.
                int accessory_type = cItemIconController.GetIconType(OutGameConst.rewardtype_accessory, next_accessory_vo.IsEquip());

                m_Icons[m_IconsCount].MakeItem(next_accessory_vo.accessory_id, next_accessory_vo.count, accessory_type);
                break;

            case IconType.Character:
                chara_mast_VO next_chara_mast_VO = null;
                CharaVO next_chara_vo = null;

                next_chara_mast_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(id);
                if (next_chara_mast_VO == null)
                {
                    m_BaseDebug.LogErrorFormat("chara_mastがnullです reward_type:{0}, id:{1}, cnt:{2}", rewardType, id, cnt);
                    break;
                }

                next_chara_vo = CharaProxy.GetCharaVO(next_chara_mast_VO, cnt);
                next_chara_vo.GetClientMaster();

                int chara_type = 0;
                m_Icons[m_IconsCount].MakeItem(next_chara_vo.chara_id, next_chara_vo.count, chara_type);
                break;

            case IconType.Etc:
                int etc_type = 8;

                // For rewards that are not items, accessories or characters, the reward type
                // string itself is passed as the slot's id.
                m_Icons[m_IconsCount].MakeItem(rewardType, cnt, etc_type);
                break;

            default:
                break;
        }

        // Runs after every branch of the switch, so the current slot is always reset with
        // EnabledTookItem(false, -1) and made visible.
        m_Icons[m_IconsCount].EnabledTookItem(false, -1);
        m_Icons[m_IconsCount].gameObject.SetActive(true);
    }

    public void EnabledAllIcons(bool enabled)
    {
        // Affects every slot regardless of m_IconsCount, so enabling also shows slots that were
        // never filled.
        for (int i = 0; i < m_Icons.Length; i++)
        {
            m_Icons[i].gameObject.SetActive(enabled);
        }
    }
}
