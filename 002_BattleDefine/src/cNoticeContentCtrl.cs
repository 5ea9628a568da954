/*
 * One row in the notice list: Set stores the notice, shows its first line as the title and
 * refreshes the unread and gacha marks. SetOnClickCallback passes the row itself to the caller on
 * tap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせ一覧の1件
/// </summary>
public class cNoticeContentCtrl : MonoBehaviour
{
	[SerializeField] private ButtonCtrl			m_ButtonCtrl = null;		// お知らせボタン
	[SerializeField] private Text				m_TitleText = null;			// 件名
	[SerializeField] private GameObject			m_NewIcon = null;			// 未読マーク
	[SerializeField] private GameObject			m_GachaIcon = null;			// ガチャのお知らせのマーク
	[SerializeField] private SlideContentCtrl	m_SlideContentCtrl = null;	// スライド演出

	/// <summary>表示中のお知らせ</summary>
	public NoticeVO ThisNoticeVO { get; private set; }

	/// <summary>スライド演出</summary>
	public SlideContentCtrl SlideContentCtrl { get { return m_SlideContentCtrl; } }

	/// <summary>
	/// お知らせを表示
	/// </summary>
	public void Set(NoticeVO a_NoticeVO)
	{
		ThisNoticeVO = a_NoticeVO;
		m_TitleText.text = GetTitle();
		// The gacha mark is derived from the category here, but ForceUpdateContent can also be
		// called directly with any flag.
		ForceUpdateContent(a_NoticeVO.NoticeCategory == eNoticeCategory.GACHA);
	}

	/// <summary>
	/// 件名（本文の1行目）
	/// </summary>
	public string GetTitle()
	{
		if (ThisNoticeVO == null || string.IsNullOrEmpty(ThisNoticeVO.message))
		{
			return string.Empty;
		}
		// "Sale\nDetails" gives "Sale"; a message without a newline is used whole, and a missing
		// notice or message gives an empty title.
		int lineEnd = ThisNoticeVO.message.IndexOf('\n');
		return (lineEnd < 0) ? ThisNoticeVO.message : ThisNoticeVO.message.Substring(0, lineEnd);
	}

	/// <summary>
	/// 既読・未読の表示を更新
	/// </summary>
	/// <param name="a_IsGacha">ガチャのお知らせのマークを出すか</param>
	public void ForceUpdateContent(bool a_IsGacha)
	{
		// 受け取った後に読んでいれば既読
		m_NewIcon.SetActive(ThisNoticeVO.read_time < ThisNoticeVO.receive_time);
		m_GachaIcon.SetActive(a_IsGacha);
	}

	/// <summary>
	/// クリック時のコールバック設定
	/// </summary>
	public void SetOnClickCallback(Action<cNoticeContentCtrl> a_Callback)
	{
		m_ButtonCtrl.SetOnPointerClickCallback(() =>
		{
			if (a_Callback != null)
			{
				// Passing this lets one handler serve every row and tell which one was tapped.
				a_Callback(this);
			}
		});
	}
}
