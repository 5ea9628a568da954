/// <summary>
/// お知らせの種類.
/// </summary>
public enum eNoticeCategory
{
	ADMIN = 0,
	STORY,
	FOLLOW,
	GACHA,
	REQUEST,
	COOP,
	ACHIEVEMENT,
}
