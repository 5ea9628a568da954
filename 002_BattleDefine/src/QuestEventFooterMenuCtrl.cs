/*
 * Drives the quest event footer menu: it switches between a top view and a reward-list view, shows
 * the event point total in both, and registers callbacks on the boss quest and reward list
 * buttons. Opening and closing run through requests. OpenRq or CloseRq sets a pending flag, and
 * Update fires the Animator trigger only once the animator rests in the opposite loop state. Init
 * must run first, because it caches the Animator and the point format.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventFooterMenuCtrl : MonoBehaviour {
	public const int MODE_EVENT_TOP = 0;
	public const int MODE_EVENT_REWARD_LIST = 1;

	[SerializeField] private ButtonCtrl m_BossQuestButton;
	[SerializeField] private float m_ChapterListBottomOffset;

	[SerializeField] private GameObject m_EventTopUI;
	[SerializeField] private Text m_EventPointPrefixText_Top;
	[SerializeField] private Text m_EventPointText_Top;
	[SerializeField] private ButtonCtrl m_RewardListButton;

	[SerializeField] private GameObject m_EventRewardListUI;
	[SerializeField] private Text m_EventPointPrefixText_List;
	[SerializeField] private Text m_EventPointText_List;
	
	private Animator m_Animator;
	
	/// <summary>
	/// Pending open and close requests. Each request method clears the other flag, so at most one
	/// is set at a time.
	/// </summary>
	private bool m_OpenRq = false;
	private bool m_CloseRq = false;
	
	public float ChapterListBottomOffset {
		get {
			return m_ChapterListBottomOffset;
		}
	}

	private string m_PointTextFormat;

	public void Init() {
		m_Animator = GetComponent<Animator>();

		{
			var prefixText = text_mast_Proxy.Get_string("QUEST_EVENT_POINT_PREFIX_TEXT");
			m_EventPointPrefixText_Top.text = prefixText;
			m_EventPointPrefixText_List.text = prefixText;

			// Used by SetTotalEventPoint, so that method only works after Init.
			m_PointTextFormat = text_mast_Proxy.Get_string("QUEST_EVENT_POINT_TEXT");
		}

		{
			var rewardListButtonText = text_mast_Proxy.Get_string("QUEST_EVENT_REWARD_LIST_BUTTON");
			m_RewardListButton.SetTitle(rewardListButtonText);
		}

		// Init leaves the menu in the top view showing zero points.
		SetViewMode(MODE_EVENT_TOP);
		SetTotalEventPoint(0);
	}

	/// <summary>
	/// 保持しているイベントポイントをセットする
	/// </summary>
	public void SetTotalEventPoint(int eventPoint) {
		// Both views get the same text, so switching modes needs no refresh.
		m_EventPointText_Top.text = string.Format(m_PointTextFormat, eventPoint);
		m_EventPointText_List.text = string.Format(m_PointTextFormat, eventPoint);
	}

	public void SetViewMode(int mode) {
		// A mode other than the two constants is ignored and the current view stays.
		switch(mode) {
			case MODE_EVENT_TOP: {
				m_EventTopUI.SetActive(true);
				m_EventRewardListUI.SetActive(false);
				break;
			}
			case MODE_EVENT_REWARD_LIST: {
				m_EventTopUI.SetActive(false);
				m_EventRewardListUI.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// ボスクエストへのボタンの有効状態をセット
	/// </summary>
	public void SetActiveBossQuestButton(bool active) {
		m_BossQuestButton.gameObject.SetActive(active);
	}

	/// <summary>
	/// ボスクエストへのボタンのコールバック登録
	/// </summary>
	public void SetBossQuestButtonCallback(Action callback) {
		m_BossQuestButton.SetOnPointerClickCallback(callback, null);
	}

	/// <summary>
	/// 報酬一覧へのボタンのコールバック登録
	/// </summary>
	public void SetRewardListButtonCallback(Action callback) {
		m_RewardListButton.SetOnPointerClickCallback(callback, null);
	}

	void Update () {
		// For example, an OpenRq made while the close animation plays stays pending until
		// CloseLoop is reached. Then Open fires and the flag clears.
		if (m_OpenRq) {
			if (IsClose()) {
				Open();
				m_OpenRq = false;
			}
		}
		if (m_CloseRq) {
			if (IsOpen()) {
				Close();
				m_CloseRq = false;
			}
		}
	}
	
	public void OpenRq() {
		m_OpenRq = true;
		m_CloseRq = false;
	}
	
	public bool IsOpen() {
		// Only layer 0 is checked. While it is transitioning, neither IsOpen nor IsClose is true.
		if ( m_Animator.IsInTransition(0) ) {
			return false;
		}

		if ( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") ) {
			return true;
		}
		
		return false;
	}
	
	public void Open() {
		m_Animator.SetTrigger("Open");
	}
	
	public void CloseRq() {
		m_OpenRq = false;
		m_CloseRq = true;
	}
	
	public bool IsClose() {
		if ( m_Animator.IsInTransition(0) ) {
			return false;
		}

		if ( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") ) {
			return true;
		}
		
		return false;
	}
	
	public void Close() {
		m_Animator.SetTrigger("Close");
	}
}
