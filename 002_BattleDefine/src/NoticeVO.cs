using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Notice値オブジェクト
/// </summary>
public class NoticeVO
{
    /// <summary>
    /// notice_info starts null, so NoticeCategory throws on a notice that has no info array.
    /// </summary>
    public NoticeVO()
    {
        this.notice_id = 0;
        this.notice_info = null;
        this.message = string.Empty;
        this.receive_time = 0;
        this.read_time = 0;
		this.expire_time = 0;
    }

    /// <summary>
    /// 通知ID
    /// </summary>
    /// <value>The notice_id.</value>
    public long notice_id { get; set; }

    /// <summary>
    /// 対象のガチャControlID
    /// </summary>
    /// <value>The gacha_control_id.</value>
    public string gacha_control_id { get; set; }

    /// <summary>
    /// メッセージ
    /// </summary>
    /// <value>The message.</value>
    public string message { get; set; }

    /// <summary>
    /// 通知受取日時(Unixtimestamp形式。ミリ秒単位)
    /// </summary>
    /// <value>The receive_time.</value>
    public long receive_time { get; set; }

    /// <summary>
    /// 未読であればNull。読取済みであれば値がセットされている。(Unixtimestamp形式。ミリ秒単位)
    /// </summary>
    /// <value>The read_time.</value>
    public long read_time { get; set; }

    /// <summary>
    /// 閲覧(一覧から削除)期限
    /// </summary>
    /// <value>The expire_time.</value>
    public long expire_time { get; set; }

    /// <summary>
    /// バナー遷移情報用配列
    /// </summary>
    public string[] notice_info { get; set; }

	/// <summary>
	/// お知らせ種別を { ADMIN, STORY, ACHIEVEMENT, FOLLOW, COOP, REQUEST, GACHA } で返す
	/// </summary>
	public eNoticeCategory NoticeCategory
	{
		get{
			// The first element of notice_info is the category code. NC and any unknown code count
			// as ADMIN.
			switch( this.notice_info[0] ){
				case "CS": return eNoticeCategory.STORY;
				case "AC": return eNoticeCategory.ACHIEVEMENT;
				case "FL": return eNoticeCategory.FOLLOW;
				case "CO": return eNoticeCategory.COOP;
				case "RQ": return eNoticeCategory.REQUEST;
				case "FG": return eNoticeCategory.GACHA;
				case "NC":
				default: return eNoticeCategory.ADMIN;
			}
		}
	}
    private static Dictionary<string, int> noticeActionCodeTable = null;
}
