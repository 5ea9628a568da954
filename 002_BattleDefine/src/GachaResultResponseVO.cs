/*
 * Holds the outcome of a gacha draw as read-only properties. These are the rewards from the draw
 * itself, any bonus rewards, the reward order list, a reward application response, and the spent
 * currency with its balance before and after. They also include the current and maximum skill and
 * equipment accessory counts with their limits. The constructor assigns every property, and
 * nothing changes them afterward because all setters are private. m_AddSoul and HasRewardBonus
 * read the two reward lists, and m_EmptyGachaResultResponseVO builds a placeholder with null lists
 * and zeroed numbers.
 */
using System.Collections.Generic;

public class GachaResultResponseVO
{
    public GachaResultResponseVO(
        List<string> a_reward_order,
        List<RewardBase> a_gacha,
        List<RewardBase> a_bonus,
        RewardApplicationResponseVO a_RewardApplicationResponseVO,
        string a_currency,
        int a_currency_before,
        int a_currency_after,
        int a_curr_skl_accessory_cnt,
        int a_max_skl_accessory_cnt,
        int a_max_skl_accessory_cnt_limit,
        int a_curr_equ_accessory_cnt,
        int a_max_equ_accessory_cnt,
        int a_max_equ_accessory_cnt_limit
    )
    {
        reward_order = a_reward_order;
        gacha = a_gacha;
        bonus = a_bonus;
        m_RewardApplicationResponseVO = a_RewardApplicationResponseVO;
        currency = a_currency;
        currency_before = a_currency_before;
        currency_after = a_currency_after;
        curr_skl_accessory_cnt = a_curr_skl_accessory_cnt;
        max_skl_accessory_cnt = a_max_skl_accessory_cnt;
        max_skl_accessory_cnt_limit = a_max_skl_accessory_cnt_limit;
        curr_equ_accessory_cnt = a_curr_equ_accessory_cnt;
        max_equ_accessory_cnt = a_max_equ_accessory_cnt;
        max_equ_accessory_cnt_limit = a_max_equ_accessory_cnt_limit;
    }

    public List<string> reward_order { get; private set; }
    public List<RewardBase> gacha { get; private set; }
    public List<RewardBase> bonus { get; private set; }
    public RewardApplicationResponseVO m_RewardApplicationResponseVO{ get; private set; }

    public string currency { get; private set; }
    public int currency_before { get; private set; }
    public int currency_after { get; private set; }
    public int curr_skl_accessory_cnt { get; private set; }
    public int max_skl_accessory_cnt { get; private set; }
    public int max_skl_accessory_cnt_limit { get; private set; }
    public int curr_equ_accessory_cnt { get; private set; }
    public int max_equ_accessory_cnt { get; private set; }
    public int max_equ_accessory_cnt_limit { get; private set;}

    //ガチャの排出ソウルの取得 ボーナス排出分も含む
    public int m_AddSoul {
        get {
            int soul = 0;
            // A null gacha or bonus list adds nothing, so the empty placeholder yields 0; e.g.
            // gacha souls 3 and 5 plus a bonus soul of 2 give 10.
            for (int ii = 0; gacha != null && ii < gacha.Count; ii++)
            {
                soul += gacha[ii].m_Soul;
            }
            for (int ii = 0; bonus != null && ii < bonus.Count; ii++)
            {
                soul += bonus[ii].m_Soul;
            }
            return soul;
        }
    }

    public bool HasRewardBonus()
    {
        return !(bonus == null || bonus.Count == 0);
    }

    //空のリソースの取得
    public static GachaResultResponseVO m_EmptyGachaResultResponseVO {
        get {
            // Each access builds a new instance, so callers never share one placeholder object.
            return new GachaResultResponseVO (null, null, null, null, string.Empty, 0, 0, 0 , 0, 0, 0, 0, 0);
        }
    }
}
