/*
 * Lists one chapter's quests for one difficulty in a recycling infinite scroll, showing either the
 * normal quests or the boss quests. UpdateList copies the chosen quests into m_QuestVOList.
 * OnUpdateItem, LevelUpEffectPlay and SetSlideContents then index that list by each row's
 * position, which rows store in their GameObject name. The level-up effect runs on the visible
 * boss rows that match the last battle, and IsLevelUpEffect and ResetLevelUpEffect act on that
 * saved set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章のクエストの一覧（通常クエストとボスクエスト、難易度の切り替え付き）
/// </summary>
public class QuestListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
	/// <summary>通常の難易度</summary>
	private const int DIFFICULTY_NORMAL = 1;

	[SerializeField] private RectTransform	m_HeaderRectTransform = null;		// ヘッダーを置く場所
	[SerializeField] private ButtonCtrl		m_SwitchDifficultyButton = null;	// 難易度の切り替えボタン
	[SerializeField][Header("難易度の切り替えボタン 0:通常を表示中 1:高難度を表示中")]
	private Sprite[]						m_DifficultyButtonSprites = new Sprite[2];
	[SerializeField] private GameObject		m_NormalDifficultyObject = null;	// 通常の難易度の表示
	[SerializeField] private GameObject		m_HardDifficultyObject = null;		// 高難度の表示

	private List<QuestVO>			m_QuestVOList = new List<QuestVO>();
	private QuestListVO				m_QuestListVO = null;
	private Action<QuestVO>			m_OnStartButtonClickCallback = null;
	private Action<QuestVO>			m_OnInfoButtonClickCallback = null;
	private List<QuestLineCtrl>		m_LevelUpLines = new List<QuestLineCtrl>();	// レベルアップ演出中の行

	/// <summary>ボスクエストの一覧を表示しているか</summary>
	public bool IsBossQuestList { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="a_BottomOffset">一覧の下側の余白（フッターの高さ）</param>
	public void Init(float a_BottomOffset)
	{
		RectTransform scrollRectTransform = m_ScrollRect.GetComponent<RectTransform>();
		// Only the bottom edge moves: a footer height of 120 puts the scroll view's lower edge 120
		// units above its anchor.
		scrollRectTransform.offsetMin = new Vector2(scrollRectTransform.offsetMin.x, a_BottomOffset);
	}

	/// <summary>
	/// クエストを押した時のコールバック設定
	/// </summary>
	public void SetOnStartButtonClickCallback(Action<QuestVO> a_Callback)
	{
		m_OnStartButtonClickCallback = a_Callback;
	}

	/// <summary>
	/// 難易度の切り替えボタンのコールバック設定
	/// </summary>
	public void SetSwitchDifficultyButtonCallback(Action a_Callback)
	{
		m_SwitchDifficultyButton.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 難易度の切り替えボタンの初期表示
	/// </summary>
	public void SetDifficultyButtons()
	{
		SwitchDifficultyView(DIFFICULTY_NORMAL);
	}

	/// <summary>
	/// 表示中の難易度の表示
	/// </summary>
	public void SwitchDifficultyView(int a_Difficulty)
	{
		bool isNormal = a_Difficulty == DIFFICULTY_NORMAL;
		// Any difficulty other than 1 counts as hard for the button image and the labels.
		m_SwitchDifficultyButton.SetImageSprite(m_DifficultyButtonSprites[isNormal ? 0 : 1]);
		m_NormalDifficultyObject.SetActive(isNormal);
		m_HardDifficultyObject.SetActive(!isNormal);
	}

	/// <summary>
	/// 一覧の作り直し
	/// </summary>
	/// <param name="a_QuestListVO">章</param>
	/// <param name="a_CategoryId">カテゴリ</param>
	/// <param name="a_ChapterType">章の種類</param>
	/// <param name="a_Difficulty">難易度</param>
	/// <param name="a_OnInfoButtonClickCallback">クエスト情報ボタン</param>
	/// <param name="a_IsBossQuestList">ボスクエストの一覧にするか</param>
	/// <param name="a_FocusQuestId">表示位置を合わせるクエスト（空なら先頭）</param>
	public void UpdateList(QuestListVO a_QuestListVO, int a_CategoryId, string a_ChapterType, int a_Difficulty, Action<QuestVO> a_OnInfoButtonClickCallback, bool a_IsBossQuestList, string a_FocusQuestId)
	{
		m_QuestListVO = a_QuestListVO;
		m_OnInfoButtonClickCallback = a_OnInfoButtonClickCallback;
		IsBossQuestList = a_IsBossQuestList;

		m_QuestVOList.Clear();
		// Boss lists read free_quest and normal lists read quest, both keyed by difficulty. A
		// missing map or difficulty leaves the list empty and shows the empty text.
		Dictionary<int, List<QuestVO>> quests = a_IsBossQuestList ? a_QuestListVO.free_quest : a_QuestListVO.quest;
		if (quests != null && quests.ContainsKey(a_Difficulty))
		{
			m_QuestVOList.AddRange(quests[a_Difficulty]);
		}

		m_NotExistListText.SetActive(m_QuestVOList.Count == 0);
		m_ScrollRect.gameObject.SetActive(m_QuestVOList.Count > 0);

		// The scroll is initialised only the first time; later calls just resize it through
		// UpdateList.
		if (!m_IsCreateList)
		{
			m_IsCreateList = true;
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_QuestVOList.Count);
		}
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_QuestVOList.Count, false);

		// FindIndex gives -1 when nothing matches, and index 0 is already at the top, so only a
		// match further down moves the view. For example, index 3 with an item scale of 150 sets
		// the content y to 450.
		int focusIndex = m_QuestVOList.FindIndex((QuestVO q) => q.quest_id == a_FocusQuestId);
		if (!string.IsNullOrEmpty(a_FocusQuestId) && focusIndex > 0)
		{
			m_ScrollRect.content.anchoredPosition = new Vector2(m_ScrollRect.content.anchoredPosition.x, m_InfiniteScroll.ItemScale * focusIndex);
		}
		// Stops leftover scroll velocity so the view stays at the position just set.
		m_ScrollRect.StopMovement();
	}

	/// <summary>
	/// 共通ヘッダーを一覧の上に置く
	/// </summary>
	public void ResetHeaderParent()
	{
		SA.m_HeaderCtrl.SetParent(m_HeaderRectTransform);
	}

	/// <summary>
	/// 前回遊んだボスクエストの行でレベルアップ演出を再生
	/// </summary>
	public void LevelUpEffectPlay()
	{
		m_LevelUpLines.Clear();
		if (!IsBossQuestList || SVO.battle_quest == null)
		{
			return;
		}
		foreach (RectTransform item in m_InfiniteScroll.m_ItemList)
		{
			QuestLineCtrl line = item.GetComponent<QuestLineCtrl>();
			// Row names are set to their data index in OnUpdateItem, so this parse depends on that
			// naming. Inactive rows and rows outside the data range are skipped.
			int index = int.Parse(item.name);
			if (!item.gameObject.activeSelf || index < 0 || index >= m_QuestVOList.Count)
			{
				continue;
			}
			QuestVO quest = m_QuestVOList[index];
			// A row plays the effect only when both its chapter id and quest id match the quest
			// from the last battle.
			if (quest.chapter_id == SVO.battle_quest.chapter_id && quest.quest_id == SVO.battle_quest.quest_id)
			{
				line.LevelUpEffectPlay();
				m_LevelUpLines.Add(line);
			}
		}
	}

	/// <summary>
	/// レベルアップ演出中か
	/// </summary>
	public bool IsLevelUpEffect()
	{
		foreach (QuestLineCtrl line in m_LevelUpLines)
		{
			if (line.IsLevelUpEffect())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// レベルアップ演出を戻す
	/// </summary>
	public void ResetLevelUpEffect()
	{
		foreach (QuestLineCtrl line in m_LevelUpLines)
		{
			line.ResetLevelUpEffect();
		}
		m_LevelUpLines.Clear();
	}

	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		QuestLineCtrl line = obj.GetComponent<QuestLineCtrl>();
		// Indices outside the data are spare pooled rows: their slide animation is forced to
		// finish before they are hidden.
		if (itemIndex < 0 || itemIndex >= m_QuestVOList.Count)
		{
			line.GetSlideContent().SetForceFinish();
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);
		obj.name = itemIndex.ToString();
		line.Set(m_QuestVOList[itemIndex], m_QuestListVO, m_QuestListVO.to_time, m_OnInfoButtonClickCallback);
		// The row's own index argument is dropped and only the quest is forwarded, with the stored
		// callback read at click time.
		line.SetOnStartButtonClickCallback((int index, QuestVO quest) =>
		{
			if (m_OnStartButtonClickCallback != null)
			{
				m_OnStartButtonClickCallback(quest);
			}
		});
	}

	protected override void SetSlideContents()
	{
		m_SlideContents.Clear();
		// With an empty list the scroll is hidden, so no rows take part in the slide.
		if (!m_ScrollRect.gameObject.activeSelf)
		{
			return;
		}
		foreach (RectTransform item in m_InfiniteScroll.m_ItemList)
		{
			if (item.gameObject.activeSelf)
			{
				m_SlideContents.Add(item.GetComponent<QuestLineCtrl>().GetSlideContent());
			}
		}
	}
}
