/*
 * Holds one event's schedule as unix from and to times, its chapters as a QuestListVO list, its
 * image URLs with their update times, and its event point total and rewards. The default
 * constructor builds a placeholder with empty strings, zero times and empty lists, but it leaves
 * help_image_urls and actPointCampaignVO null. GetClientMaster has to run after event_id is set to
 * fill the event control master. IsInEventTime compares the server's current time with the window,
 * and the chapter lookups scan the chapter list in order.
 */
using System;
using System.Collections.Generic;

public class EventChapterListVO  {

	/// <summary>
	/// chapter and event_point_rewards start as empty lists, so lookups on a default instance
	/// simply find nothing. help_image_urls stays null and must be checked before use.
	/// </summary>
	public EventChapterListVO() {
		// Default提示用ダミー
		this.event_type		= string.Empty;
		this.event_id		= string.Empty;
		this.from_time = 0;
		this.to_time = 0;
		this.chapter = new List<QuestListVO>();
		this.webview_url	= string.Empty;
		this.chapter_image_url = string.Empty;
		this.bg_image_url	= string.Empty;
		this.help_image_urls = null;
		this.boss_image_url = string.Empty;
		this.total_event_point = 0;
		this.event_point_rewards = new List<ScenarioEventPointRewardVO>();
		this.actPointCampaignVO = null;
		this.data_update_time = 0;
		this.chapter_data_last_update_time = 0;
		this.bg_data_last_update_time = 0;
		this.help_data_last_update_time = 0;
		this.boss_data_last_update_time = 0;
		this.is_unlock_continual_battle_room_chapter = false;
	}

	public string event_type { get;set; }

	public string event_id { get;set; }

	public long from_time { get;set; }

	public long to_time { get;set; }

	/* Proxyから挿入 */
	public List<QuestListVO> chapter { get;set; }

	// イベントページで使う汎用WEBView用
	public string	webview_url				{ get;set; }

	public string chapter_image_url { get; set; }

	public string bg_image_url { get; set; }

	public string[] help_image_urls { get; set; }

	public string boss_image_url { get; set; }

	public long data_update_time { get; set; }

	public long chapter_data_last_update_time { get; set; }

	public long bg_data_last_update_time { get; set; }

	public long help_data_last_update_time { get; set; }

	public long boss_data_last_update_time { get; set; }

	public int total_event_point { get; set; }

	public List<ScenarioEventPointRewardVO> event_point_rewards { get; set; }

	public QuestCampaignVO actPointCampaignVO{ get; set;}

	public bool is_unlock_continual_battle_room_chapter { get; set; }

	/// <summary>
	/// Stays null until GetClientMaster looks it up by event_id. The default constructor does not
	/// set it.
	/// </summary>
	public event_control_mast_VO m_event_control_mast_VO{ get; set; }

	/// <summary>
	/// クライアントマスターをプロパティに挿入する
	/// </summary>
	public void GetClientMaster()
	{
		// ここから挿入
		this.m_event_control_mast_VO = event_control_mast_Proxy.GetEventControlMastFromEventId( this.event_id );
	}

	/// <summary>
	/// Both times are converted from unix time to local time, and both bounds are exclusive. If now
	/// equals from_time or to_time the result is false, and it is true only strictly between them.
	/// </summary>
	public bool IsInEventTime()
	{
		DateTime now = TimeUtil.GetNowDateTimeForSv();
		DateTime from = TimeUtil.UnixTimeToDateTime( this.from_time ).ToLocalTime();
		DateTime to = TimeUtil.UnixTimeToDateTime( this.to_time ).ToLocalTime();

		if( 0 < (now - from).TotalSeconds
			&& 0 < (to - now).TotalSeconds )
		{
			return true;
		}

		return false;
	}

	public bool IsExistQuestListByChapterId( string chapter_id)
	{
		// chapter must not be null. Replacing it through the public setter with null would make
		// both Exists checks throw.
		return this.chapter.Exists(
				delegate( QuestListVO x ) {
				return x.chapter_id == chapter_id;
			});
	}

	public bool IsExistQuestListByChapterNo( int chapter_no )
	{
		return this.chapter.Exists( delegate (QuestListVO x) {
			return x.chapter_no == chapter_no;
		});
	}

	/// <summary>
	/// 指定のチャプターIDのチャプター索引を返す
	/// 見つからなかった場合はnullを返す
	/// </summary>
	/// <returns>The quest list VO by chapter identifier.</returns>
	/// <param name="chapter_id">Chapter identifier.</param>
	public QuestListVO GetQuestListVOByChapterId(string chapter_id)
	{
		// Returns the first chapter whose id matches. A later chapter with a duplicate id is never
		// returned.
		for( int num=0; num < this.chapter.Count; ++num )
		{
			if ( this.chapter[num].chapter_id == chapter_id ) {
				return this.chapter[num];
			}
		}
		return null;
	}

	/// <summary>
	/// 指定のチャプターNoのチャプター索引を返す
	/// 見つからなかった場合はnullを返す
	/// </summary>
	/// <returns>The quest list VO by chapter no.</returns>
	/// <param name="chapter_no">Chapter number.</param>
	public QuestListVO GetQuestListVOByChapterNo(int chapter_no)
	{
		for( int num=0; num < this.chapter.Count; ++num )
		{
			if ( this.chapter[num].chapter_no == chapter_no ) {
				return this.chapter[num];
			}
		}
		return null;
	}

	/// <summary>
	/// True only when every chapter's QuestClearRate is 100 or more. An empty chapter list also
	/// returns true.
	/// </summary>
	public bool IsAllQuestClear() {
		for( int i = 0; i < this.chapter.Count; ++i ) {
			if( this.chapter[i].QuestClearRate < 100 ) return false;
		}
		return true;
	}
}
