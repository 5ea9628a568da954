/*
 * Builds an item reward from a server reward dictionary, taking the id from its "item_id" entry.
 */
using System.Collections.Generic;

/// <summary>
/// アイテムの報酬。
/// </summary>
public class ItemRewardVO : RewardBase
{
	public ItemRewardVO(Dictionary<string, object> a_reward, int? a_count)
		: base("item", DictionaryUtil.GetString(a_reward, "item_id"), a_count)
	{
		item_id = m_RewardId;
	}

	public string item_id;
}
