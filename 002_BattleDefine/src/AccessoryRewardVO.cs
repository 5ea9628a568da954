/*
 * Reward of kind "accessory" whose id comes from the "accessory_id" entry of the reward dictionary
 * and is copied into accessory_id. The rarity is looked up in the accessory master on every read.
 */
using System.Collections.Generic;

/// <summary>
/// 装備(アクセサリー)の報酬。
/// </summary>
public class AccessoryRewardVO : RewardBase
{
	public AccessoryRewardVO(Dictionary<string, object> a_reward, int? a_count)
		: base("accessory", DictionaryUtil.GetString(a_reward, "accessory_id"), a_count)
	{
		accessory_id = m_RewardId;
	}

	public string accessory_id;

	/// <summary>マスターのレアリティ</summary>
	public RarityType m_Rarity
	{
		get
		{
			accessory_mast_VO mast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(accessory_id);
			// An id missing from the master gives RarityType.NON instead of failing.
			return mast == null ? RarityType.NON : (RarityType)mast.rarity;
		}
	}
}
