
/// <summary>
/// マイページバナーコンテンツパラメータ.
/// </summary>
public class MyPageBannerContentParam
{
	/// <summary>
	/// Ten distinct codes, "1" to "10", are held as strings, so any comparison against them has to
	/// be a string comparison, not a numeric one.
	/// </summary>
	public const string GACHA						= "1";
	public const string QUEST						= "2";
	public const string REQUEST						= "3";
	public const string COOP						= "4";
	public const string SCENARIO_MISSION			= "5";
	public const string MARATHON_MISSION			= "6";
	public const string WEBVIEW						= "7";
	public const string WEBVIEW_SAKASHO				= "8";
	public const string WEB_BROWSER					= "9";
	public const string SHOP						= "10";

	/// <summary>
	/// These fields are public and writable, so any holder of the object can change the values set
	/// by the constructor.
	/// </summary>
	public string	m_Id;
	public int		m_No;
	public string	m_MoveType;
	public string	m_Url;
	public string	m_QuestChapterID;
	public string	m_QuestChapterType;
	public int		m_Difficulty;
	public string	m_GachaControlId;
	// バナー画像URL
	public string	m_BannerImageUrl;
	// ファイル名
	public string	m_FileName;
	// 更新日時
	public long		m_UpdateTime;
	// 最終更新日時
	public long		m_LastUpdateTime;

	/// <summary>
	/// Copies each argument into the field of the same role without validation; null strings are
	/// stored as given.
	/// </summary>
	public MyPageBannerContentParam(string id, int no, string moveType, string url, string questChapterID, string questChapterType,
		int difficulty, string gachaControlId, string bannerImageUrl, string fileName, long updateTime, long lastUpdateTime){
		m_Id = id;
		m_No = no;
		m_MoveType = moveType;
		m_Url = url;
		m_QuestChapterID = questChapterID;
		m_QuestChapterType = questChapterType;
		m_Difficulty = difficulty;
		m_GachaControlId = gachaControlId;
		m_BannerImageUrl = bannerImageUrl;
		m_FileName = fileName;
		m_UpdateTime = updateTime;
		m_LastUpdateTime = lastUpdateTime;
	}
}
