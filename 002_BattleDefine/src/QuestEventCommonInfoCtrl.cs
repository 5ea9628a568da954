/*
 * Fills the event quest screen's info panel, where the remaining-time window and the event-item
 * window replace each other, plus the coop button group. The end time is kept in m_ToTime, so
 * SetupRemainTime can be called repeatedly to refresh the countdown. The item icon is taken from
 * the shared pool once and reused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントクエスト画面の情報（残り時間・イベントアイテムの所持数・共闘任務のボタン）
/// </summary>
public class QuestEventCommonInfoCtrl : BaseUI
{
	[SerializeField] private GameObject	m_RemainTimeWindow = null;		// 残り時間の表示
	[SerializeField] private Text		m_RemainTimeText = null;		// 残り時間
	[SerializeField] private GameObject	m_EventItemWindow = null;		// イベントアイテムの表示
	[SerializeField] private Transform	m_EventItemIconParent = null;	// イベントアイテムのアイコンの親
	[SerializeField] private Text		m_EventItemCountText = null;	// イベントアイテムの所持数
	[SerializeField] private GameObject	m_CoopUI = null;				// 共闘任務のボタン類
	[SerializeField] private ButtonCtrl	m_JoinRoomToOtherMutualFollowButton = null;	// 相互フォローの部屋に入るか
	[SerializeField][Header("相互フォローの部屋に入るかのボタン 0:入る 1:入らない")]
	private Sprite[]					m_JoinRoomToOtherMutualFollowSprites = new Sprite[2];

	private long				m_ToTime = 0;			// 終了日時（Unix時間）
	private cItemIconController	m_EventItemIcon = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		ResetView();
	}

	/// <summary>
	/// 表示を全て消す
	/// </summary>
	public void ResetView()
	{
		m_RemainTimeWindow.SetActive(false);
		m_EventItemWindow.SetActive(false);
		m_CoopUI.SetActive(false);
	}

	/// <summary>
	/// 残り時間の表示
	/// </summary>
	public void SetupRemainTimeWindow(long a_ToTime)
	{
		m_ToTime = a_ToTime;
		m_RemainTimeWindow.SetActive(true);
		m_EventItemWindow.SetActive(false);
		SetupRemainTime();
	}

	/// <summary>
	/// 残り時間を今の時間で更新
	/// </summary>
	public void SetupRemainTime()
	{
		TimeSpan remain = TimeUtil.GetRemainTimeFromNowTime(m_ToTime);
		// After the end time passes the remaining seconds turn negative and are clamped to 0, so
		// -30 shows the same as 0. The int cast also truncates, so 59.9 seconds shows as 59.
		m_RemainTimeText.text = TimeUtil.ConvertSecondToTimeString(Mathf.Max(0, (int)remain.TotalSeconds));
	}

	/// <summary>
	/// イベントアイテムの所持数の表示
	/// </summary>
	public void SetupEventItemWindow(string a_ItemId, int a_Count)
	{
		m_RemainTimeWindow.SetActive(false);
		m_EventItemWindow.SetActive(true);
		// The pooled icon is requested once and re-initialised on later calls, so repeated setups
		// take no further icons from the pool.
		if (m_EventItemIcon == null)
		{
			m_EventItemIcon = SA.m_ItemIconPoolCtrl.Request(m_EventItemIconParent);
		}
		item_mast_VO itemMast = item_mast_Proxy.GetItemMasterFromID(a_ItemId);
		// The master lookup result is used without a null check, so the item id must exist in the
		// item master.
		m_EventItemIcon.Initialize(cItemIconController.GetIconType(itemMast.icon_type), a_ItemId, null, (RarityType)itemMast.rarity);
		m_EventItemCountText.text = a_Count.ToString();
	}

	public void SetActiveEventItemWindow(bool a_IsActive)
	{
		m_EventItemWindow.SetActive(a_IsActive);
	}

	/// <summary>
	/// 共闘任務のボタン類の表示
	/// </summary>
	public void SetupCoopUIButton(bool a_IsCoop)
	{
		m_CoopUI.SetActive(a_IsCoop);
	}

	public void SetJoinRoomToOtherMutualFollowButtonCallback(Action a_Callback)
	{
		m_JoinRoomToOtherMutualFollowButton.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 相互フォローの部屋に入るかのボタンの表示
	/// </summary>
	public void ChangeJoinRoomToOtherMutualFollowButtonImage(bool a_IsJoin)
	{
		// Index 0 is the join sprite and 1 the no-join sprite, matching the inspector header.
		m_JoinRoomToOtherMutualFollowButton.SetImageSprite(m_JoinRoomToOtherMutualFollowSprites[a_IsJoin ? 0 : 1]);
	}
}
