using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 獲得アイテムの宝箱を並べる
/// </summary>
public class DropItemRewardCtrl : MonoBehaviour
{
	[SerializeField] protected DropItemCtrl	m_DropItemPrefab = null;	// 宝箱1つ
	[SerializeField] protected Transform	m_ItemParent = null;		// 宝箱を並べる親
	[SerializeField] private ButtonCtrl		m_SkipAllButton = null;		// 演出を全て飛ばす
	[SerializeField] private float			m_QuestResultScale = 1.0f;	// クエスト結果画面での宝箱の大きさ

	protected List<DropItemCtrl> m_DropItems = new List<DropItemCtrl>();
	private Action<DropItemCtrl> m_OnClickItem = null;
	private Action<DropItemCtrl> m_OnLongPressItem = null;

	/// <summary>全ての宝箱の中身を読み込み終わったか</summary>
	public bool m_IsLoadComplete
	{
		get
		{
			foreach (DropItemCtrl item in m_DropItems)
			{
				if (!item.IsLoadComplete)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// 演出を全て飛ばすボタンのコールバック設定
	/// </summary>
	public void SetCallBack(Action a_Callback)
	{
		m_SkipAllButton.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 獲得アイテムごとに閉じた宝箱を作る
	/// </summary>
	public void CreateRewardItems(List<RewardBase> a_Rewards)
	{
		foreach (DropItemCtrl item in m_DropItems)
		{
			Destroy(item.gameObject);
		}
		m_DropItems.Clear();

		foreach (RewardBase reward in a_Rewards)
		{
			DropItemCtrl item = Instantiate(m_DropItemPrefab, m_ItemParent, false);
			item.gameObject.SetActive(true);
			item.Init(reward, reward.m_RewardCount.GetValueOrDefault(1));
			item.Reset();
			item.SetOnClick(OnClickItem);
			item.SetOnLongPress(OnLongPressItem);
			m_DropItems.Add(item);
		}
	}

	/// <summary>
	/// クエスト結果画面に合わせた大きさにする
	/// </summary>
	public void AdjustWithQuestResult()
	{
		m_ItemParent.localScale = Vector3.one * m_QuestResultScale;
	}

	public void SetCallbackFinishedSpine(int a_Index, Action a_Callback)
	{
		m_DropItems[a_Index].SetOnOpenCompleteCallBack(a_Callback);
	}

	public void Open(int a_Index)
	{
		m_DropItems[a_Index].Open();
	}

	public void OpenNewItem(int a_Index)
	{
		m_DropItems[a_Index].OpenNewItem();
	}

	public bool IsOpen(int a_Index)
	{
		return m_DropItems[a_Index].IsOpen();
	}

	/// <summary>
	/// NEW演出が全て終わったか
	/// </summary>
	public bool IsFinishEffect()
	{
		foreach (DropItemCtrl item in m_DropItems)
		{
			if (!item.IsFinishEffect())
			{
				return false;
			}
		}
		return true;
	}

	public void DropItemAnimSkip(int a_Index)
	{
		m_DropItems[a_Index].Skip();
	}

	public void SetOnClickItem(Action<DropItemCtrl> a_Callback)
	{
		m_OnClickItem = a_Callback;
	}

	public void SetOnLongPressItem(Action<DropItemCtrl> a_Callback)
	{
		m_OnLongPressItem = a_Callback;
	}

	private void OnClickItem(DropItemCtrl a_Item)
	{
		if (m_OnClickItem != null)
		{
			m_OnClickItem(a_Item);
		}
	}

	private void OnLongPressItem(DropItemCtrl a_Item)
	{
		if (m_OnLongPressItem != null)
		{
			m_OnLongPressItem(a_Item);
		}
	}
}
