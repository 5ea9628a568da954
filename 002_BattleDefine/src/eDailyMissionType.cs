/// <summary>
/// デイリーミッションの種類.
/// </summary>
public enum eDailyMissionType
{
	NONE = 0,
	MAIN_QUEST,
	ACC_LEVEL_UP,
	REQUEST,
	GIFTING,
	FREE_GACHA,
	COOP,
}
