/// <summary>
/// Campaign kinds numbered from 1, so zero matches no member.
/// </summary>
public enum CampaignType
{
	ActPoint = 1,
	Loveness
}
