/*
 * Holds one achievement list from the server, with event fields such as the banner and display
 * end, and counts the entries whose reward is still waiting.
 */
using System.Collections.Generic;

/// <summary>
/// アチーブメント(イベントミッション)の一覧。イベントの時はバナーと表示期限を持つ。
/// </summary>
public class AchievementListVO
{
	public AchievementListVO()
	{
		list = new List<AchievementVO>();
	}

	public string event_achievement_control_id { get; set; }
	public string event_id { get; set; }
	public long disp_end { get; set; }				// 表示終了時間
	public string banner_image_url { get; set; }
	public long moddt { get; set; }					// DB上のレコード更新日時
	public long last_moddt { get; set; }			// 前回たたいたときのレコード更新日時
	public List<AchievementVO> list { get; set; }

	/// <summary>
	/// 達成済みで報酬をまだ受け取っていない数
	/// </summary>
	public int GetClearedCount()
	{
		if (list == null) { return 0; }
		// Counts entries with a nonzero achievement time and a zero receive time. For example, one
		// entry achieved and received plus one entry achieved only gives 1.
		return list.FindAll(x => x.achievement_dt != 0 && x.incentive_receive_dt == 0).Count;
	}
}
