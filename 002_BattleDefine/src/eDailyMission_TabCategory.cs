/// <summary>
/// ミッション画面のタブ.
/// </summary>
public enum eDailyMission_TabCategory
{
	NONE = 0,
	DAILY_MISSION,
	ACHIEVEMENT,
	EVENT_MISSION,
}
