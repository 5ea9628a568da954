/*
 * Holds the rewards of one achievement: an order list of strings, a RewardBase, two lists of
 * key-value dictionaries, and lists of character and award rewards, all set only by the
 * constructors.
 */
using System.Collections.Generic;

public class AchievementRewardVO
{
    public AchievementRewardVO()
    {
        // Three lists start empty and achievement_reward starts null; reward_chara_list and
        // reward_award_list are never assigned here, so they stay null.
        this.reward_order = new List<string>();
        this.achievement_reward = null;
        this.reward_List = new List<Dictionary<string, object>>();
        this.reward_chara_story_List = new List<Dictionary<string, object>>();
        return;
    }

    public AchievementRewardVO(List<string> _reward_order, RewardBase _achievement_reward, List<Dictionary<string, object>> _reward_List, List<Dictionary<string, object>> _reward_adv_List, List<CharaRewardVO> _reward_chara_list, List<AwardRewardVO> _reward_award_list)
    {
        // Each argument reference is stored as given, so a caller holding these lists sees any
        // later changes to them.
        this.reward_order = _reward_order;
        this.achievement_reward = _achievement_reward;
        this.reward_List = _reward_List;
        // The _reward_adv_List argument is stored as reward_chara_story_List.
        this.reward_chara_story_List = _reward_adv_List;
        this.reward_chara_list = _reward_chara_list;
        this.reward_award_list = _reward_award_list;
        return;
    }

    public List<string> reward_order { get; private set; }

    public RewardBase achievement_reward { get; private set; }

    public List<Dictionary<string, object>> reward_List { get; private set; }

    public List<Dictionary<string, object>> reward_chara_story_List { get; private set; }

    public List<CharaRewardVO> reward_chara_list { get; private set; }

    public List<AwardRewardVO> reward_award_list { get; private set; }

    public static AchievementRewardVO EmptyAchievementRewardVO
    {
        get
        {
            // Each read builds a new instance with all six properties null, unlike the
            // parameterless constructor, which gives three of them empty lists.
            return new AchievementRewardVO(null, null, null, null, null, null);
        }
    }
}
