/// <summary>
/// お知らせ画面のタブ.
/// </summary>
public enum eNoticePage_TabCategory
{
	ALL = 0,
	NEWER = ALL,
	ADMIN,
	STORY,
	FOLLOW,
}
