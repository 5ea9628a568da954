/*
 * Builds one row per story of the viewed character inside a scroll view and keeps the rows grouped
 * by story type. It shows either the sub rows or the main and costume rows together. Make rebuilds
 * everything from SVO.on_view_chara.chara_story, and the update methods refresh the rows and the
 * tab NEW marks from that same data. A short eased scroll can bring the first open unread row into
 * view. Row clicks are forwarded to one callback that is set from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ情報の秘話一覧.
/// 表示中のキャラ (SVO.on_view_chara) のストーリーを、メイン (コスチュームを含む) とサブに分けて行で並べる.
/// </summary>
public class CharacterStoryListCtrl : MonoBehaviour
{
	/// <summary>
	/// 新規ストーリーへのスクロールにかける時間 (秒)
	/// </summary>
	private const float FOCUS_ANIMATION_TIME = 0.5f;

	[SerializeField]
	private GameObject m_StatusObject;

	[SerializeField]
	private ScrollRect m_ScrollRect;

	[SerializeField]
	private CharacterStoryLineCtrl m_LinePrefab;

	[SerializeField, Header("メインのNEWマーク")]
	private GameObject m_MainNewMark;

	[SerializeField, Header("サブのNEWマーク")]
	private GameObject m_SubNewMark;

	public GameObject statusObject { get { return m_StatusObject; } }

	/// <summary>
	/// 行を作っている最中か
	/// </summary>
	public bool m_IsMakingContents { get; private set; }

	/// <summary>
	/// 種類ごとの行
	/// </summary>
	private Dictionary<CharaStoryListVO.STORY_TYPE, List<CharacterStoryLineCtrl>> m_Lines = new Dictionary<CharaStoryListVO.STORY_TYPE, List<CharacterStoryLineCtrl>>();

	/// <summary>
	/// 表示中の一覧 (MAINはコスチュームも出す)
	/// </summary>
	private CharaStoryListVO.STORY_TYPE m_DispMode = CharaStoryListVO.STORY_TYPE.MAIN;

	private Action<CharacterStoryLineCtrl> m_OnLineClickCallback;

	// 新規ストーリーへのスクロール
	private bool m_IsPlayingAnimation;
	private float m_AnimationStartPos;
	private float m_AnimationTargetPos;
	private float m_AnimationTime;

	/// <summary>
	/// 表示中のキャラのストーリーの行を作り直す
	/// </summary>
	public void Make()
	{
		// m_IsMakingContents is true only while this call runs, because Make finishes in a single
		// call.
		m_IsMakingContents = true;
		// Old rows are removed first, so a rebuild never leaves duplicate rows behind.
		mfDestroyLines();

		CharaStoryListVO storyList = SVO.on_view_chara.chara_story;
		// Rows are created in the order main, costume, sub, so they stack in that order in the
		// content. mfGetDispLines joins main and costume in the same order, which keeps its
		// indexes matching the order on screen.
		mfMakeLines(CharaStoryListVO.STORY_TYPE.MAIN, storyList.main);
		mfMakeLines(CharaStoryListVO.STORY_TYPE.COSTUME, storyList.costume);
		mfMakeLines(CharaStoryListVO.STORY_TYPE.SUB, storyList.sub);

		UpdateInfomation();
		// This returns the list to the main view, with the sub rows hidden and the scroll at the
		// top.
		ChangeDispMode(CharaStoryListVO.STORY_TYPE.MAIN);
		m_IsMakingContents = false;
	}

	private void mfMakeLines(CharaStoryListVO.STORY_TYPE a_Type, List<CharaStoryVO> a_StoryList)
	{
		List<CharacterStoryLineCtrl> lines = new List<CharacterStoryLineCtrl>();
		for (int i = 0; i < a_StoryList.Count; i++)
		{
			// Passing false places the copy by its local layout under the content rather than
			// keeping its world position.
			CharacterStoryLineCtrl line = Instantiate(m_LinePrefab, m_ScrollRect.content, false);
			line.Make(a_StoryList[i], a_Type);
			line.SetOnClickCallback(mfOnLineClick);
			lines.Add(line);
		}
		// Any earlier list for this type is replaced.
		m_Lines[a_Type] = lines;
	}

	private void mfDestroyLines()
	{
		foreach (List<CharacterStoryLineCtrl> lines in m_Lines.Values)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				lines[i].AllDestroyGameObjectAndCtrl();
				// Destroy takes effect at the end of the frame, so the objects linger until then,
				// but the dictionary is cleared right away.
				Destroy(lines[i].gameObject);
			}
		}
		m_Lines.Clear();
	}

	private void mfOnLineClick(CharacterStoryLineCtrl a_Line)
	{
		// When no callback has been set, clicks are ignored.
		if (m_OnLineClickCallback != null)
		{
			m_OnLineClickCallback(a_Line);
		}
	}

	public void SetOnCharacterStoryLineClickCallback(Action<CharacterStoryLineCtrl> a_Callback)
	{
		m_OnLineClickCallback = a_Callback;
	}

	/// <summary>
	/// シナリオIDの行のNEWマークを切り替える
	/// </summary>
	public void SetActiveNewMark(string a_ScenarioId, bool a_Active)
	{
		foreach (List<CharacterStoryLineCtrl> lines in m_Lines.Values)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				// Every row with this ID is switched, across all types.
				if (lines[i].GetScenarioID() == a_ScenarioId)
				{
					lines[i].SetActiveNewMark(a_Active);
				}
			}
		}
		// The tab marks are recomputed from the story data, not from the row marks. They change
		// only if the data's read flags have changed too.
		UpdateInfomation();
	}

	/// <summary>
	/// 未読があるかをメイン・サブの切り替えのNEWマークに出す
	/// </summary>
	public void UpdateInfomation()
	{
		CharaStoryListVO storyList = SVO.on_view_chara.chara_story;
		// The main tab also covers costume stories, so an open unread story in either list lights
		// it.
		m_MainNewMark.SetActive(storyList.IsExistNewStory(CharaStoryListVO.STORY_TYPE.MAIN) || storyList.IsExistNewStory(CharaStoryListVO.STORY_TYPE.COSTUME));
		m_SubNewMark.SetActive(storyList.IsExistNewStory(CharaStoryListVO.STORY_TYPE.SUB));
	}

	/// <summary>
	/// 種類の行の開放・既読を今のデータで更新する (MAINはコスチュームも)
	/// </summary>
	public void UpdateLines(CharaStoryListVO.STORY_TYPE a_Type)
	{
		CharaStoryListVO storyList = SVO.on_view_chara.chara_story;
		switch (a_Type)
		{
			case CharaStoryListVO.STORY_TYPE.SUB:
				mfUpdateLines(CharaStoryListVO.STORY_TYPE.SUB, storyList.sub);
				break;
			// Any type other than SUB refreshes both main and costume rows, since those are shown
			// together.
			default:
				mfUpdateLines(CharaStoryListVO.STORY_TYPE.MAIN, storyList.main);
				mfUpdateLines(CharaStoryListVO.STORY_TYPE.COSTUME, storyList.costume);
				break;
		}
	}

	private void mfUpdateLines(CharaStoryListVO.STORY_TYPE a_Type, List<CharaStoryVO> a_StoryList)
	{
		List<CharacterStoryLineCtrl> lines;
		if (!m_Lines.TryGetValue(a_Type, out lines))
		{
			// Before the first Make there are no entries, so nothing is refreshed.
			return;
		}
		for (int i = 0; i < lines.Count; i++)
		{
			// Rows are matched to stories by scenario ID, and a row with no matching story keeps
			// its current state.
			CharaStoryVO storyVo = a_StoryList.Find(x => x.scenario_id == lines[i].GetScenarioID());
			if (storyVo != null)
			{
				lines[i].UpdateLine(storyVo);
			}
		}
	}

	/// <summary>
	/// サブを表示中か
	/// </summary>
	public bool IsSubStory()
	{
		return m_DispMode == CharaStoryListVO.STORY_TYPE.SUB;
	}

	/// <summary>
	/// メイン (コスチューム込み) とサブを切り替える
	/// </summary>
	public void ChangeDispMode(CharaStoryListVO.STORY_TYPE a_Type)
	{
		// COSTUME maps to MAIN because costume rows appear in the main view.
		m_DispMode = (a_Type == CharaStoryListVO.STORY_TYPE.SUB) ? CharaStoryListVO.STORY_TYPE.SUB : CharaStoryListVO.STORY_TYPE.MAIN;
		foreach (KeyValuePair<CharaStoryListVO.STORY_TYPE, List<CharacterStoryLineCtrl>> pair in m_Lines)
		{
			// A row is shown when being a SUB row matches the current mode. In sub mode only SUB
			// rows show; otherwise MAIN and COSTUME rows show.
			bool isDisp = (pair.Key == CharaStoryListVO.STORY_TYPE.SUB) == IsSubStory();
			for (int i = 0; i < pair.Value.Count; i++)
			{
				pair.Value[i].gameObject.SetActive(isDisp);
			}
		}
		// Any running scroll is dropped, and the view jumps to the top.
		m_IsPlayingAnimation = false;
		m_ScrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// 表示中の一覧で最初の新規ストーリーの所までスクロールする
	/// </summary>
	public void PlayNewContentFocusAnimationRq()
	{
		List<CharacterStoryLineCtrl> dispLines = mfGetDispLines();
		// This finds the first row, in on-screen order, that is open and unread.
		int newIndex = dispLines.FindIndex(x => !x.IsLock() && !x.IsRead());
		// With one row or fewer, the divisor below would be zero. With no new row, there is
		// nowhere to scroll to.
		if (newIndex < 0 || dispLines.Count <= 1)
		{
			return;
		}
		// Example: with 5 rows and the new one at index 2, the target is 1 - 2/4 = 0.5, the middle
		// of the range. Index 0 gives 1 and the last index gives 0.
		m_AnimationStartPos = m_ScrollRect.verticalNormalizedPosition;
		// 上端が1、下端が0
		m_AnimationTargetPos = 1f - (float)newIndex / (dispLines.Count - 1);
		m_AnimationTime = 0f;
		m_IsPlayingAnimation = true;
	}

	public bool IsPlayingAnimation()
	{
		return m_IsPlayingAnimation;
	}

	private List<CharacterStoryLineCtrl> mfGetDispLines()
	{
		List<CharacterStoryLineCtrl> dispLines = new List<CharacterStoryLineCtrl>();
		// Sub mode gives only SUB rows; otherwise the result is MAIN then COSTUME, the same order
		// Make creates them in.
		CharaStoryListVO.STORY_TYPE[] types = IsSubStory()
			? new CharaStoryListVO.STORY_TYPE[] { CharaStoryListVO.STORY_TYPE.SUB }
			: new CharaStoryListVO.STORY_TYPE[] { CharaStoryListVO.STORY_TYPE.MAIN, CharaStoryListVO.STORY_TYPE.COSTUME };
		for (int i = 0; i < types.Length; i++)
		{
			List<CharacterStoryLineCtrl> lines;
			if (m_Lines.TryGetValue(types[i], out lines))
			{
				dispLines.AddRange(lines);
			}
		}
		return dispLines;
	}

	private void Update()
	{
		if (m_IsPlayingAnimation)
		{
			m_AnimationTime += Time.deltaTime;
			// The scroll moves linearly over 0.5 seconds, so after 0.25 seconds it sits halfway
			// between the start and the target.
			float rate = Mathf.Clamp01(m_AnimationTime / FOCUS_ANIMATION_TIME);
			m_ScrollRect.verticalNormalizedPosition = Mathf.Lerp(m_AnimationStartPos, m_AnimationTargetPos, rate);
			if (rate >= 1f)
			{
				m_IsPlayingAnimation = false;
			}
		}
	}

	private void OnDestroy()
	{
		// Rows are destroyed along with this object, so each row's AllDestroyGameObjectAndCtrl
		// still runs.
		mfDestroyLines();
	}
}
