/*
 * Dims or restores a quest row. Inspector images get the lock colour or white, and registered item
 * icons and reward views are told to use their disabled colour. Icons and rewards must be added
 * before a colour change for it to reach them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト行が制圧（ロック）されている時に、行の画像・アイコンを暗い色にする
/// </summary>
public class QuestLineLockChangeColorCtrl : MonoBehaviour
{
	/// <summary>暗くする画像</summary>
	[SerializeField] private Image[] m_Images = null;
	/// <summary>ロック中の色</summary>
	[SerializeField] private Color m_LockColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	private List<cItemIconController>	m_ItemIconCtrlList = new List<cItemIconController>();
	private List<QuestRewardPrefabCtrl>	m_QuestRewardPrefabCtrlList = new List<QuestRewardPrefabCtrl>();

	/// <summary>
	/// 一緒に暗くするアイテムアイコンを追加
	/// </summary>
	public void AddItemIconCtrlList(cItemIconController[] a_IconCtrls)
	{
		foreach (cItemIconController iconCtrl in a_IconCtrls)
		{
			// Null entries and ones already registered are skipped, so adding the same array twice
			// never causes double calls.
			if (iconCtrl != null && !m_ItemIconCtrlList.Contains(iconCtrl))
			{
				m_ItemIconCtrlList.Add(iconCtrl);
			}
		}
	}

	/// <summary>
	/// 一緒に暗くする報酬アイテムを追加
	/// </summary>
	public void AddQuestRewardPrefabCtrl(QuestRewardPrefabCtrl[] a_RewardCtrls)
	{
		foreach (QuestRewardPrefabCtrl rewardCtrl in a_RewardCtrls)
		{
			if (rewardCtrl != null && !m_QuestRewardPrefabCtrlList.Contains(rewardCtrl))
			{
				m_QuestRewardPrefabCtrlList.Add(rewardCtrl);
			}
		}
	}

	/// <summary>
	/// ロック中の色にする
	/// </summary>
	public void AllChangeLockColor()
	{
		SetColor(true);
	}

	/// <summary>
	/// 元の色に戻す
	/// </summary>
	public void AllChangeUnlockColor()
	{
		SetColor(false);
	}

	private void SetColor(bool a_IsLock)
	{
		foreach (Image image in m_Images)
		{
			// Unlocking sets pure white rather than each image's earlier colour, so any tint set
			// in the inspector is lost.
			image.color = a_IsLock ? m_LockColor : Color.white;
		}
		foreach (cItemIconController iconCtrl in m_ItemIconCtrlList)
		{
			iconCtrl.SetDisabledColor(a_IsLock);
		}
		foreach (QuestRewardPrefabCtrl rewardCtrl in m_QuestRewardPrefabCtrlList)
		{
			rewardCtrl.SetDisabledColor(a_IsLock);
		}
	}
}
