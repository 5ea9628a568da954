/*
 * Carries the result of giving a present to a character: the success degree, the character
 * trust-growth response and opened-story data before and after care, the reward order, and the
 * returned, rewarded and after-care reward lists. Every constructor argument is optional, so a
 * caller can build an empty result with no arguments.
 */
using System.Collections.Generic;

public class GiftingResponseVo
{
    public GiftingResponseVo ( 
        string a_success_degree = "",
        CharaTrustGrowthPatternResponseVO a_chara = null,
        List<Dictionary<string,object>> a_chara_story_open = null,
        List<string> a_reward_order = null,
        List<RewardBase> a_return_gift = null,
        List<RewardBase> a_reward_gift = null,
        List<RewardBase> a_reward_gift_after = null,
        CharaTrustGrowthPatternResponseVO a_chara_after_care = null,
        List<Dictionary<string,object>> a_chara_story_open_after_care= null
    )
    {
        success_degree = a_success_degree;
        chara = a_chara;
        chara_story_open = a_chara_story_open;
        reward_order = a_reward_order;
        return_gift = a_return_gift;
        reward_gift = a_reward_gift;
        reward_gift_after = a_reward_gift_after;
        chara_after_care = a_chara_after_care;
        chara_story_open_after_care = a_chara_story_open_after_care;
    }

    //今回のプレゼントの成功度
    public string success_degree {get; private set;}
    /// <summary>
    /// Unlike success_degree and reward_order, this and the remaining properties have public
    /// setters and can be replaced after construction.
    /// </summary>
    public CharaTrustGrowthPatternResponseVO chara {get; set;}
    public List<Dictionary<string,object>> chara_story_open { get; set; }
    public List<string> reward_order {get; private set;}
    public List<RewardBase> return_gift {get; set;}
    public List<RewardBase> reward_gift {get;set;}
    public List<RewardBase> reward_gift_after {get; set;}
    public CharaTrustGrowthPatternResponseVO chara_after_care { get; set; }
    public List<Dictionary<string,object>> chara_story_open_after_care { get; set; }
}
