/*
 * Reward of kind "award" whose id comes from the "award_id" entry; it passes no count to the base.
 */
using System.Collections.Generic;

/// <summary>
/// 称号の報酬。
/// </summary>
public class AwardRewardVO : RewardBase
{
	public AwardRewardVO(Dictionary<string, object> a_reward)
		: base("award", DictionaryUtil.GetString(a_reward, "award_id"), null)
	{
		award_id = m_RewardId;
	}

	public string award_id;
}
