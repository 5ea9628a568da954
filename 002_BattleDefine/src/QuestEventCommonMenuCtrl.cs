/*
 * Wires the event quest screen's menu buttons to caller callbacks and hides the ones that do not
 * apply. Init hides the info button, and SwitchActiveUI hides the mission and destination buttons
 * for coop events.
 */
using System;
using UnityEngine;

/// <summary>
/// イベントクエスト画面のメニュー（ミッション・ヘルプ・情報・遷移先ページへのボタン）
/// </summary>
public class QuestEventCommonMenuCtrl : BaseUI
{
	/// <summary>共闘任務のイベント種別</summary>
	private const string EVENT_TYPE_COOP = "U";

	[SerializeField] private ButtonCtrl			m_ToMissionPageButton = null;	// ミッションへ
	[SerializeField] private ButtonCtrl			m_HelpButton = null;			// ヘルプ
	[SerializeField] private ButtonCtrl			m_InfoButton = null;			// イベント情報
	[SerializeField] private MenuButtonParent	m_DeliveryPageButton = null;	// 遷移先ページへ

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		SwitchActiveInfoButton(false);
	}

	public void SetToMissionPageButtonCallback(Action a_Callback)
	{
		m_ToMissionPageButton.SetOnPointerClickCallback(a_Callback);
	}

	public void SetHelpButtonCallback(Action a_Callback)
	{
		m_HelpButton.SetOnPointerClickCallback(a_Callback);
	}

	public void SwitchActiveInfoButton(bool a_IsActive)
	{
		m_InfoButton.gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// 遷移先ページへのボタンの設定
	/// </summary>
	public void SetToDeliveryPageButtonCallback(Action a_Callback, MenuButtonParent.DeliveryPageButtonImageType a_ImageType)
	{
		m_DeliveryPageButton.SetDeliveryPageButton(a_Callback, a_ImageType);
	}

	/// <summary>
	/// イベント種別に合わせてボタンを出し分ける（共闘任務はミッションと遷移先ページが無い）
	/// </summary>
	public void SwitchActiveUI(string a_EventType)
	{
		// Only an exact match with the coop type hides the two buttons; any other type, including
		// null, keeps them visible. The help and info buttons are left unchanged.
		bool isCoop = a_EventType == EVENT_TYPE_COOP;
		m_ToMissionPageButton.gameObject.SetActive(!isCoop);
		m_DeliveryPageButton.gameObject.SetActive(!isCoop);
	}
}
