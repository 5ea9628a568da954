/*
 * Quest-result dialog that switches between the earned event points and the point rewards. Both
 * views read the quest register response held in SVO, so SetPoint and SetReward must run after
 * that response is stored. The close button's callback is supplied by the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト結果のイベントポイントダイアログ
/// 獲得したイベントポイントの表示（ACQUISITION）と、ポイント報酬の表示（MISSION）を切り替えて使う。
/// </summary>
public class EventPointRewardDialogCtrl : BaseUI
{
	/// <summary>
	/// 表示の種類
	/// </summary>
	public enum ViewMode
	{
		ACQUISITION,	// 獲得ポイント
		MISSION,		// ポイント報酬
	}

	[SerializeField] private GameObject			m_AcquisitionObject = null;		// 獲得ポイントの表示
	[SerializeField] private GameObject			m_MissionObject = null;			// ポイント報酬の表示
	[SerializeField] private Text				m_PointBeforeText = null;		// 獲得前のポイント
	[SerializeField] private Text				m_PointAfterText = null;		// 獲得後のポイント
	[SerializeField] private Text				m_GeneralPointText = null;		// 汎用ポイントの増加量
	[SerializeField] private Text				m_SpecialEffectPointText = null;// 特効ポイントの増加量
	[SerializeField] private GameObject			m_AllReceivedObject = null;		// 報酬を全て受け取った表示
	[SerializeField] private RewardPrefabCtrl[]	m_RewardCtrls = null;			// 報酬の表示枠
	[SerializeField] private ButtonCtrl			m_CloseButton = null;			// 閉じる

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Starts on the earned-points view. The two views are never shown together.
		SetViewMode(ViewMode.ACQUISITION);
	}

	/// <summary>
	/// 閉じるボタンのコールバック設定
	/// </summary>
	public void SetCloseButtonCallback(Action a_Callback)
	{
		m_CloseButton.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 表示の切り替え
	/// </summary>
	public void SetViewMode(ViewMode a_ViewMode)
	{
		m_AcquisitionObject.SetActive(a_ViewMode == ViewMode.ACQUISITION);
		m_MissionObject.SetActive(a_ViewMode == ViewMode.MISSION);
	}

	/// <summary>
	/// 獲得したイベントポイントを表示
	/// </summary>
	/// <param name="a_IsAllRewardReceived">ポイント報酬を全て受け取り済みか</param>
	public void SetPoint(bool a_IsAllRewardReceived)
	{
		QuestRegisterResponseVO response = SVO.m_QuestRegisterResponseVO;
		m_PointBeforeText.text = response.event_point_before.ToString();
		m_PointAfterText.text = response.event_point_after.ToString();
		m_GeneralPointText.text = response.general_event_point.ToString();
		m_SpecialEffectPointText.text = response.special_effect_event_point.ToString();
		// Only this marker depends on the argument. All the numbers come from the response.
		m_AllReceivedObject.SetActive(a_IsAllRewardReceived);
	}

	/// <summary>
	/// 一度に表示できる報酬の数
	/// </summary>
	public int MaxViewRewardCount()
	{
		return m_RewardCtrls.Length;
	}

	/// <summary>
	/// ポイント報酬を表示（start番目からcount個、残りの枠は隠す）
	/// </summary>
	public void SetReward(int a_StartIndex, int a_Count)
	{
		for (int i = 0; i < m_RewardCtrls.Length; i++)
		{
			// Slots from a_Count on are hidden, and a count above the number of slots is cut to
			// the slots. With 5 slots, start 5 and count 3 fill slots 0 to 2 with rewards 5 to 7
			// and hide slots 3 and 4.
			bool isActive = i < a_Count;
			m_RewardCtrls[i].gameObject.SetActive(isActive);
			if (isActive)
			{
				// The slot index, not the reward index, is passed to the reward view. Start plus
				// count must stay within the reward list.
				m_RewardCtrls[i].Init(SVO.m_QuestRegisterResponseVO.event_point_reward[a_StartIndex + i], i);
			}
		}
	}
}
