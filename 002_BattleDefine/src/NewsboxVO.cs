/*
 * Keeps the notice list and answers count and delete requests on it. A notice counts as read when
 * read_time is at least receive_time, and DeleteAllNotice and GetCountByUnread both use this test.
 * GetCountByUnread also refreshes the four new_ counters, so those fields are current only after
 * it runs. GetCountByCategory ignores read state.
 */
using System.Collections.Generic;

/// <summary>
/// お知らせViewModel
/// </summary>
public class NewsboxVO
{
    public NewsboxVO()
    {
        this.total_count = 0;
        this.notice_list = new List<NoticeVO>();
    }

    /// <summary>
    /// お知らせ件数
    /// </summary>
    /// <value>The total_count.</value>
    public int total_count { get; set; }

    /// <summary>
    /// お知らせ一覧
    /// </summary>
    /// <value>The notice_list.</value>
    public List<NoticeVO> notice_list { get; set; }

	/// <summary>
	/// [クライアント内で使用]全未読件数
	/// </summary>
	public int new_all { get; set; }
	
	/// <summary>
	/// [クライアント内で使用]未読件数(運営)
	/// </summary>
	public int new_admin { get; set; }
	
	/// <summary>
	/// [クライアント内で使用]未読件数(フォロー)
	/// </summary>
	public int new_follow { get; set; }
	
	/// <summary>
	/// [クライアント内で使用]未読件数(ストーリー)
	/// </summary>
	public int new_story { get; set; }

    /// <summary>
    /// 既読のお知らせを削除
    /// </summary>
    public void DeleteAllNotice()
    {
        // Removing shifts later items down, so i steps back to recheck the same index. With [read,
        // unread], index 0 is removed, i returns to 0, and the unread notice is kept.
        for (int i = 0; i < this.notice_list.Count; i++)
        {
            // read_time defaults to 0, so a notice with a positive receive_time stays unread until
            // read_time is set.
            if (this.notice_list[i].read_time >= this.notice_list[i].receive_time)
            {
                this.notice_list.Remove(this.notice_list[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// 指定のお知らせを削除
    /// </summary>
    /// <param name="_selectedNotice"></param>
    /// <returns></returns>
    public bool DeleteNotice(NoticeVO _selectedNotice)
    {
        // Returns false, leaving the list unchanged, when the notice is not in it.
        return this.notice_list.Remove(_selectedNotice);
    }

    /// <summary>
    /// 未読通知数を返す
    /// </summary>
    /// <returns>The count by unread.</returns>
    public int GetCountByUnread()
    {
		int res = 0;
		// The counters are zeroed first so repeated calls don't accumulate; res always ends equal
		// to new_all.
		this.new_story = 0;
		this.new_follow = 0;
		this.new_admin = 0;
		this.new_all = 0;

        for (int i = 0; i < this.notice_list.Count; i++)
        {
            if (this.notice_list[i].read_time >= this.notice_list[i].receive_time) {
                // 既読は数えない
                continue;
            }
			
			res += 1;
			this.new_all += 1;
			// NoticeCategory reads notice_info[0], so each unread notice needs a non-empty
			// notice_info. Categories other than these three count only toward the totals.
			switch( this.notice_list[i].NoticeCategory ){
				case eNoticeCategory.ADMIN:
					this.new_admin += 1;
					break;
				case eNoticeCategory.FOLLOW:
					this.new_follow += 1;
					break;
				case eNoticeCategory.STORY:
					this.new_story += 1;
					break;
			}
        }

        return res;
    }


    /// <summary>
    /// カテゴリ別の通知数を返す
    /// </summary>
    /// <returns>The count by category index.</returns>
    /// <param name="_category">Category.</param>
    public int GetCountByCategory(eNoticePage_TabCategory _category)
    {
        int res = 0;

        for (int i = 0; i < this.notice_list.Count; i++)
        {
            
			// A tab value other than these four leaves res at 0.
			switch(_category){
				case eNoticePage_TabCategory.NEWER:
					// NEWER なら常に合計. すなわちカテゴリ振り分け処理へ行かない
					res += 1;
					break;
				case eNoticePage_TabCategory.ADMIN:
					if( this.notice_list[i].NoticeCategory == eNoticeCategory.ADMIN ){
						res += 1;
					}
					break;
				case eNoticePage_TabCategory.FOLLOW:
					if( this.notice_list[i].NoticeCategory == eNoticeCategory.FOLLOW ){
						res += 1;
					}
					break;
				case eNoticePage_TabCategory.STORY:
					if( this.notice_list[i].NoticeCategory == eNoticeCategory.STORY ){
						res += 1;
					}
					break;
			}
        }

        return res;
    }
}
