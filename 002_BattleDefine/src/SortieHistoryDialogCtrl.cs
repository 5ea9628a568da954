/*
 * Sortie history dialog. Init collects every chapter of the given event from SVO.event_chapters
 * into an area list, shows one area button per area and selects the first. Area buttons only
 * report their index to the caller, which then calls ChangeAreaButtonSprite and ChangeViewArea.
 * ChangeViewArea destroys the previous rows and instantiates one row per quest of that area.
 * AllSpriteRelease clears the rows and drops the sprite references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 出撃履歴ダイアログ
/// イベントのエリア（章）ごとに、各クエストの前回編成とクリア編成を並べる。
/// エリアはボタンで切り替える。
/// </summary>
public class SortieHistoryDialogCtrl : BaseUI
{
	[SerializeField] private ButtonCtrl					m_CloseButton = null;			// 閉じる
	[SerializeField] private ButtonCtrl[]				m_AreaButtons = null;			// エリアの切り替えボタン
	[SerializeField][Header("エリアボタンのスプライト 0:選択中 1:非選択")]
	private Sprite[]									m_AreaButtonSprites = new Sprite[2];
	[SerializeField] private ScrollRect					m_ScrollRect = null;			// 履歴のスクロール
	[SerializeField] private SortieHistoryContentCtrl	m_ContentPrefab = null;			// クエスト1つ分の履歴
	[SerializeField] private Transform					m_ContentParent = null;			// 履歴を並べる親

	private List<QuestListVO>				m_AreaList = new List<QuestListVO>();				// イベントのエリア
	private List<SortieHistoryContentCtrl>	m_ContentList = new List<SortieHistoryContentCtrl>();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="a_EventId">イベントID</param>
	/// <param name="a_OnClose">閉じるボタン</param>
	/// <param name="a_OnAreaButton">エリアボタン（引数はエリアの番号）</param>
	public void Init(string a_EventId, Action a_OnClose, Action<int> a_OnAreaButton)
	{
		m_CloseButton.SetOnPointerClickCallback(a_OnClose);

		m_AreaList.Clear();
		foreach (EventChapterListVO eventChapter in SVO.event_chapters)
		{
			if (eventChapter.event_id == a_EventId && eventChapter.chapter != null)
			{
				// Chapters from several matching entries are appended in order, so area indices
				// run across all of them.
				m_AreaList.AddRange(eventChapter.chapter);
			}
		}

		for (int i = 0; i < m_AreaButtons.Length; i++)
		{
			// Copied on each iteration so each lambda captures its own index rather than the
			// shared loop variable.
			int index = i;
			// Buttons beyond the area count are hidden; areas beyond the button count get no
			// button.
			bool isActive = i < m_AreaList.Count;
			m_AreaButtons[i].gameObject.SetActive(isActive);
			if (isActive)
			{
				string title = (m_AreaList[i].m_battle_area_mast_VO != null) ? m_AreaList[i].m_battle_area_mast_VO.chapter_name : string.Empty;
				m_AreaButtons[i].SetOnPointerClickCallback(() => a_OnAreaButton(index), title);
			}
		}

		SetActiveFromScrollRect(true);
		ChangeAreaButtonSprite(0);
		ChangeViewArea(0);
	}

	/// <summary>
	/// 選択中のエリアのボタンの表示
	/// </summary>
	public void ChangeAreaButtonSprite(int a_Index)
	{
		for (int i = 0; i < m_AreaButtons.Length; i++)
		{
			m_AreaButtons[i].SetImageSprite(m_AreaButtonSprites[i == a_Index ? 0 : 1]);
		}
	}

	/// <summary>
	/// エリアのクエストの履歴を並べる
	/// </summary>
	public void ChangeViewArea(int a_Index)
	{
		ClearContents();
		// An out-of-range index, or an area without quests, leaves the list empty instead of
		// failing.
		if (a_Index < 0 || a_Index >= m_AreaList.Count || m_AreaList[a_Index].quest == null)
		{
			return;
		}

		QuestListVO area = m_AreaList[a_Index];
		foreach (List<QuestVO> questList in area.quest.Values)
		{
			foreach (QuestVO quest in questList)
			{
				SortieHistoryContentCtrl content = Instantiate(m_ContentPrefab, m_ContentParent, false);
				content.gameObject.SetActive(true);
				content.Make(area.chapter_id, quest.quest_id);
				m_ContentList.Add(content);
			}
		}
		// A value of 1.0 scrolls back to the top of the new list.
		m_ScrollRect.verticalNormalizedPosition = 1.0f;
	}

	/// <summary>
	/// 履歴のスクロールの表示・非表示
	/// </summary>
	public void SetActiveFromScrollRect(bool a_IsActive)
	{
		m_ScrollRect.gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// 画像の解放（アイコンをプールに戻す）
	/// </summary>
	public void AllSpriteRelease()
	{
		ClearContents();
		for (int i = 0; i < m_AreaButtonSprites.Length; i++)
		{
			m_AreaButtonSprites[i] = null;
		}
	}

	private void ClearContents()
	{
		foreach (SortieHistoryContentCtrl content in m_ContentList)
		{
			// Icons go back to the pool before their row is destroyed.
			content.ReturnPoolIcon();
			Destroy(content.gameObject);
		}
		m_ContentList.Clear();
	}
}
