/*
 * Notice dialog with two modes: SetDisplay shows a notice split into title and body, and
 * SetDisplayAllReadConfirm switches to the confirmation view and clears noticeVO. A null noticeVO
 * therefore tells callers which mode is showing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせの詳細ダイアログ
/// まとめて既読にする確認にも使う（確認の文言はプレハブ側の表示）
/// </summary>
public class cNoticeDetailDialogCtrl : StandardDialogCtrl
{
	[SerializeField] private GameObject	m_DetailObject = null;			// 詳細の表示
	[SerializeField] private GameObject	m_AllReadConfirmObject = null;	// まとめて既読にする確認の表示
	[SerializeField] private Text		m_TitleText = null;				// 件名
	[SerializeField] private Text		m_MessageText = null;			// 本文

	/// <summary>表示中のお知らせ（確認表示中はnull）</summary>
	public NoticeVO noticeVO { get; private set; }

	/// <summary>
	/// お知らせの内容を表示（1行目が件名、残りが本文）
	/// </summary>
	public void SetDisplay(NoticeVO a_NoticeVO)
	{
		noticeVO = a_NoticeVO;
		m_DetailObject.SetActive(true);
		m_AllReadConfirmObject.SetActive(false);

		string message = a_NoticeVO.message ?? string.Empty;
		int lineEnd = message.IndexOf('\n');
		m_TitleText.text = (lineEnd < 0) ? message : message.Substring(0, lineEnd);
		// The body starts after the first newline: "A\nB\nC" gives title "A" and body "B\nC";
		// without a newline the body is empty.
		m_MessageText.text = (lineEnd < 0) ? string.Empty : message.Substring(lineEnd + 1);
	}

	/// <summary>
	/// まとめて既読にする確認を表示
	/// </summary>
	public void SetDisplayAllReadConfirm()
	{
		noticeVO = null;
		m_DetailObject.SetActive(false);
		m_AllReadConfirmObject.SetActive(true);
	}
}
