/// <summary>
/// ミッション画面のタブ.
/// </summary>
public enum eDailyMission_TabCategory
{
	DAILY_MISSION = 0,
	ACHIEVEMENT,
	EVENT_MISSION,
	NONE,
}
