/*
 * Shows one page of gacha history, with one row per prize, plus the page text and prev/next
 * buttons. The caller fetches data and passes it in through SetHistoryData. A pager press only
 * records m_RequestPage and calls back to the caller, which fetches that page and passes it back.
 * When the dialog is closed, SetHistoryData resets to page 1 and builds the rows at once. When it
 * is open, it only adopts the requested page, so the caller then calls UpdateHistory to rebuild
 * the rows, the page text and the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ履歴ダイアログ.
/// サーバーから1ページずつ受け取った履歴を、排出物1件1行で並べる. ページ送りはコールバックで呼び出し元に頼む.
/// 開閉はBaseUIのOpenRq/CloseRqで行う.
/// </summary>
public class GachaHistoryCtrl : BaseUI
{
	/// <summary>
	/// 1ページの履歴の件数 (サーバーが1回に返す件数)
	/// </summary>
	private const int HISTORY_COUNT_PER_PAGE = 10;

	[SerializeField, Header("閉じるボタン")]
	private ButtonCtrl m_CloseButton;

	[SerializeField, Header("前のページボタン")]
	private ButtonCtrl m_PrevButton;

	[SerializeField, Header("次のページボタン")]
	private ButtonCtrl m_NextButton;

	[SerializeField, Header("ページ表示")]
	private Text m_PageText;

	[SerializeField, Header("履歴が無い時の表示")]
	private GameObject m_NoHistoryObject;

	[SerializeField, Header("履歴の行を並べる親")]
	private Transform m_ContentParent;

	[SerializeField, Header("履歴の行")]
	private GachaHistoryContentCtrl m_ContentPrefab;

	/// <summary>
	/// 履歴の全件数
	/// </summary>
	private int m_TotalCount;

	/// <summary>
	/// 今のページの履歴
	/// </summary>
	private List<GachaHistoryVO> m_HistoryList = new List<GachaHistoryVO>();

	/// <summary>
	/// 今のページ (1から)
	/// </summary>
	private int m_CurrentPage = 1;

	/// <summary>
	/// ページ送りで頼んだページ
	/// </summary>
	private int m_RequestPage = 1;

	/// <summary>
	/// 並べている行
	/// </summary>
	private List<GachaHistoryContentCtrl> m_ContentList = new List<GachaHistoryContentCtrl>();

	/// <summary>
	/// ページ送りボタン. 押されたら頼むページ番号 (1から) を渡す
	/// </summary>
	public void SetPagerButtonCallback(Action<int> a_Callback)
	{
		m_PrevButton.SetOnPointerClickCallback(() =>
		{
			// The handler applies the same bound that UpdateHistory uses for interactivity, so no
			// request ever goes below page 1.
			if (m_CurrentPage <= 1) { return; }
			// The requested page is remembered so that SetHistoryData, called with the answer,
			// knows which page the new data belongs to.
			m_RequestPage = m_CurrentPage - 1;
			a_Callback(m_RequestPage);
		});
		m_NextButton.SetOnPointerClickCallback(() =>
		{
			if (m_CurrentPage >= mfGetMaxPage()) { return; }
			m_RequestPage = m_CurrentPage + 1;
			a_Callback(m_RequestPage);
		});
	}

	public void SetCloseButtonCallback(Action a_Callback)
	{
		m_CloseButton.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 受け取った履歴を置く. 閉じている時は最初のページとして、開く前に並べておく
	/// </summary>
	public void SetHistoryData(int a_TotalCount, List<GachaHistoryVO> a_HistoryList)
	{
		m_TotalCount = a_TotalCount;
		m_HistoryList = a_HistoryList;
		// While open, the data answers a pager request. While closed, it is a fresh first page.
		if (IsOpen())
		{
			m_CurrentPage = m_RequestPage;
		}
		else
		{
			m_CurrentPage = 1;
			m_RequestPage = 1;
			UpdateHistory();
		}
	}

	/// <summary>
	/// 今のページの履歴を並べ直す
	/// </summary>
	public void UpdateHistory()
	{
		// Rows are destroyed and rebuilt on every call rather than reused.
		for (int i = 0; i < m_ContentList.Count; i++)
		{
			Destroy(m_ContentList[i].gameObject);
		}
		m_ContentList.Clear();

		for (int i = 0; i < m_HistoryList.Count; i++)
		{
			GachaHistoryVO historyVO = m_HistoryList[i];
			// 排出物1件につき1行. 何連目かは1から数える
			for (int prizeIndex = 0; prizeIndex < historyVO.prize_list.Count; prizeIndex++)
			{
				GachaHistoryContentCtrl content = Instantiate(m_ContentPrefab, m_ContentParent, false);
				content.SetContentParam(historyVO, prizeIndex, (prizeIndex + 1).ToString());
				m_ContentList.Add(content);
			}
		}

		// The empty message depends on the total count, not on how many rows this page produced.
		m_NoHistoryObject.SetActive(m_TotalCount == 0);
		m_PageText.text = string.Format("{0}/{1}", m_CurrentPage, mfGetMaxPage());
		m_PrevButton.SetInteractive(m_CurrentPage > 1);
		m_NextButton.SetInteractive(m_CurrentPage < mfGetMaxPage());
	}

	/// <summary>
	/// 全ページ数 (履歴が無くても1)
	/// </summary>
	private int mfGetMaxPage()
	{
		// This is ceiling division with a floor of 1. For example, 25 items give (25+9)/10 = 3
		// pages and 20 give 29/10 = 2. Zero items give 0, which is raised to 1 so the text reads
		// "1/1".
		return Math.Max(1, (m_TotalCount + HISTORY_COUNT_PER_PAGE - 1) / HISTORY_COUNT_PER_PAGE);
	}
}
