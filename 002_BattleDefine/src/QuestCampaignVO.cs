/*
 * Holds a campaign's apply_value and its from/to times. The dictionary constructor reads these
 * through DictionaryUtil under keys with the same names, and the private setters mean code outside
 * the class cannot change them afterwards.
 */
using System.Collections.Generic;

public class QuestCampaignVO
{
	public QuestCampaignVO()
	{
		this.apply_value = 0.0;
		this.campaign_from_time = 0L;
		this.campaign_to_time = 0L;
	}

	public QuestCampaignVO(Dictionary<string, object> dict)
	{
		this.apply_value = DictionaryUtil.GetDouble(dict, "apply_value");
		this.campaign_from_time = DictionaryUtil.GetLong(dict, "campaign_from_time");
		this.campaign_to_time = DictionaryUtil.GetLong(dict, "campaign_to_time");
	}

	public double apply_value { get; private set; }

	public long campaign_from_time { get; private set; }

	public long campaign_to_time { get; private set; }
}
