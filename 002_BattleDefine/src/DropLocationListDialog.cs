/*
 * Shows a dialog that lists where a drop can be obtained, with quest locations first and request
 * locations after them, filled row by row through an infinite scroll. Init caches the localized
 * labels and five difficulty names. UpdateScrollList stores the data and the row count, and the
 * scroll then asks OnUpdateItem to fill each visible row. OpenRq and CloseRq only set flags.
 * Update fires the matching animator trigger once the animator has settled in the opposite loop
 * state, then runs the one-shot callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DropLocationListDialog : BaseDialogCtrl, IInfiniteScrollSetup
{
	[SerializeField]
	[Header("アニメーター")]
	private Animator m_Animator;

	[SerializeField]
	[Header("無限スクロール")]
	private InfiniteScroll m_InfiniteScroll;

	[SerializeField]
	[Header("スクロール領域")]
	private CustomScrollRect m_ScrollRect;

	[SerializeField]
	[Header("タイトル")]
	private Text m_DialogTitle;

	[SerializeField]
	[Header("何もない時に表示するオブジェクト")]
	private GameObject m_NoDropLocationObject;

	[SerializeField]
	[Header("何もない時のテキスト")]
	private Text m_NoDropLocationText;

	[SerializeField]
	[Header("閉じるボタン")]
	private ButtonCtrl m_CloseButton;

	/// <summary>
	/// Data for the current list; it is null until UpdateScrollList gets a value, and OnUpdateItem
	/// draws nothing while it is null.
	/// </summary>
	private DropLocationVO m_DropLocationVO;

	/// <summary>
	/// Quest rows plus request rows; it stays 0 until a list is loaded, which makes OpenRq show the
	/// empty-state object.
	/// </summary>
	private int m_TotalCount;

	/// <summary>
	/// Difficulty labels indexed by difficulty minus one, so difficulty 3 reads index 2.
	/// </summary>
	private List<string> m_QuestDifficultyNameList = new List<string>();

	private string m_NormalQuestName;

	private string m_TransitionButtonName;

	private Action m_GoToQuestPageCallback;

	private Action m_GoToRequestPageCallback;

	private bool m_OpenRq;

	private bool m_CloseRq;

	/// <summary>
	/// One-shot callback from the latest OpenRq or CloseRq; a newer request replaces one still
	/// pending.
	/// </summary>
	private Action m_RequestCallback;

	private BaseDebug m_BaseDebug = new BaseDebug();

	public string DropID
	{
		get
		{
			return (m_DropLocationVO != null) ? m_DropLocationVO.drop_id : string.Empty;
		}
	}

	private void RequestCallback()
	{
		if (m_RequestCallback != null)
		{
			m_RequestCallback();
			// Cleared after it runs so a finished open or close fires its callback only once.
			m_RequestCallback = null;
		}
	}

	public void Init(Action goToQuestPageCallback, Action goToRequestPageCallback)
	{
		m_GoToQuestPageCallback = goToQuestPageCallback;
		m_GoToRequestPageCallback = goToRequestPageCallback;
		m_DialogTitle.text = text_mast_Proxy.Get_string("DROP_LOCATION_DIALOG_TITLE");
		m_NormalQuestName = text_mast_Proxy.Get_string("DROP_LOCATION_NORMAL_QUEST");
		m_TransitionButtonName = text_mast_Proxy.Get_string("DROP_LOCATION_TRANSITION_BUTTON");
		m_NoDropLocationText.text = text_mast_Proxy.Get_string("DROP_LOCATION_NO_LOCATION");
		for (int i = 1; i <= 5; i++)
		{
			m_QuestDifficultyNameList.Add(text_mast_Proxy.Get_string(string.Format("QUEST_DIFFICULTY_{0}", i)));
		}
		// The row count starts at 0; UpdateScrollList supplies the real count later.
		m_InfiniteScroll.InitForLimited(this, m_ScrollRect, 0);
		m_ScrollRect.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (m_OpenRq)
		{
			// While an open is pending, the list is held at the top (normalized position 1) every
			// frame, so it opens on its first row.
			if (m_ScrollRect.gameObject.activeSelf)
			{
				m_ScrollRect.verticalNormalizedPosition = 1f;
			}
			// Open is only triggered once the close state has settled, so a request made during a
			// close animation takes effect after it.
			if (IsClose())
			{
				Open();
				m_OpenRq = false;
				RequestCallback();
			}
		}
		// Close likewise waits until the open loop state is reached, so it never cuts into the
		// opening animation.
		if (m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq = false;
			RequestCallback();
		}
	}

	public void SetCloseButtonCallback(Action callback)
	{
		m_CloseButton.SetOnPointerClickCallback(callback, null);
	}

	public void UpdateScrollList(DropLocationVO dropLocationVO)
	{
		m_DropLocationVO = dropLocationVO;
		if (m_DropLocationVO == null)
		{
			m_BaseDebug.LogError("ドロップ場所情報が空です");
			return;
		}
		m_ScrollRect.gameObject.SetActive(true);
		m_TotalCount = m_DropLocationVO.GetDropLocationCount();
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_TotalCount, true);
		m_BaseDebug.LogFormat("ドロップ場所一覧更新成功 数:{0}", m_TotalCount);
	}

	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		if (m_DropLocationVO == null)
		{
			return;
		}
		// Rows outside the count are hidden; with 3 rows, index 3 is hidden.
		if (itemCount < 0 || itemCount >= m_TotalCount)
		{
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);
		int count = m_DropLocationVO.drop_quest_location_list.Count;
		DropLocationListContentCtrl component = obj.GetComponent<DropLocationListContentCtrl>();
		// Indices past the quest list map into the request list: with 2 quests, index 3 reads
		// request entry 1.
		if (itemCount >= count)
		{
			component.UpdateContent(m_DropLocationVO.drop_request_location_list[itemCount - count], m_GoToRequestPageCallback, m_TransitionButtonName);
		}
		else
		{
			DropLocationListToQuestVO dropLocationListToQuestVO = m_DropLocationVO.drop_quest_location_list[itemCount];
			// Only difficulties 1 to 5 have a label; other values are logged and the row is left
			// unchanged.
			if (dropLocationListToQuestVO.dificality < 1 || dropLocationListToQuestVO.dificality > 5)
			{
				m_BaseDebug.LogErrorFormat("難易度が異常値です 難易度:{0}, 章ID:{1}, クエストID:{2}, 検索ドロップID:{3}", dropLocationListToQuestVO.dificality, dropLocationListToQuestVO.chapter_id, dropLocationListToQuestVO.quest_id, m_DropLocationVO.drop_id);
				return;
			}
			component.UpdateContent(dropLocationListToQuestVO, m_GoToQuestPageCallback, m_TransitionButtonName, m_NormalQuestName, m_QuestDifficultyNameList[dropLocationListToQuestVO.dificality - 1]);
		}
	}

	public void OpenRq(Action callback = null)
	{
		// Chooses between the list and the empty-state object from the count of the last loaded
		// list.
		if (m_TotalCount <= 0)
		{
			m_ScrollRect.gameObject.SetActive(false);
			m_NoDropLocationObject.SetActive(true);
		}
		else
		{
			m_ScrollRect.gameObject.SetActive(true);
			m_NoDropLocationObject.SetActive(false);
		}
		// The back key closes the dialog with a sound; CloseRq pops this callback again.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(delegate
		{
			CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(6);
		});
		m_OpenRq = true;
		m_CloseRq = false;
		m_RequestCallback = callback;
	}

	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}

	private void Open()
	{
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq(Action callback = null)
	{
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		m_OpenRq = false;
		m_CloseRq = true;
		m_RequestCallback = callback;
	}

	public bool IsClose()
	{
		// An inactive dialog counts as closed, so the first open does not wait on an animator that
		// is not running.
		if (!base.gameObject.activeSelf)
		{
			return true;
		}
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	private void Close()
	{
		m_Animator.SetTrigger("Close");
		// The list is hidden as soon as the close starts.
		m_ScrollRect.gameObject.SetActive(false);
	}
}
