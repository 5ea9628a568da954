/*
 * Builds one DropItemCtrl per reward under a shared parent and drives each one by list index to
 * open, skip and query it. Item taps and long presses pass through private forwarders to the
 * callbacks set here. Update polls the items until every reward image has loaded, then fires the
 * load callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 報酬の宝箱を並べる.
/// 報酬ごとに m_DropItemPrefab を m_ItemParent の下に複製し、番号で開く・飛ばす.
/// </summary>
public class DropItemRewardCtrl : MonoBehaviour
{
	[SerializeField]
	protected DropItemCtrl m_DropItemPrefab;

	[SerializeField]
	protected Transform m_ItemParent;

	protected List<DropItemCtrl> m_DropItems = new List<DropItemCtrl>();

	private Action m_LoadCompleteCallback;
	private Action<DropItemCtrl> m_OnClickItem;
	private Action<DropItemCtrl> m_OnLongPressItem;

	/// <summary>
	/// 全ての報酬の読み込みが終わったか
	/// </summary>
	public bool m_IsLoadComplete
	{
		get
		{
			// TrueForAll is true for an empty list, which is why Update also checks that items
			// exist.
			return m_DropItems.TrueForAll(x => x.IsLoadComplete);
		}
	}

	/// <summary>
	/// 全ての報酬の読み込みが終わった時
	/// </summary>
	public void SetCallBack(Action callback)
	{
		m_LoadCompleteCallback = callback;
	}

	/// <summary>
	/// 報酬の宝箱を作る
	/// </summary>
	public void CreateRewardItems(List<RewardBase> rewards)
	{
		// Earlier items are destroyed, so a repeated call rebuilds the row instead of appending to
		// it.
		foreach (DropItemCtrl item in m_DropItems)
		{
			Destroy(item.gameObject);
		}
		m_DropItems.Clear();

		for (int i = 0; i < rewards.Count; i++)
		{
			DropItemCtrl item = Instantiate(m_DropItemPrefab);
			item.transform.SetParent(m_ItemParent, false);
			item.gameObject.SetActive(true);
			// A missing m_RewardCount counts as 1. Init must come before Reset, because Reset
			// reads the stored reward to decide what to show.
			item.Init(rewards[i], rewards[i].m_RewardCount ?? 1);
			// Because items call the forwarders, callbacks set later with SetOnClickItem also
			// apply to items already created.
			item.SetOnClick(OnClickItem);
			item.SetOnLongPress(OnLongPressItem);
			item.Reset();
			m_DropItems.Add(item);
		}
	}

	/// <summary>
	/// クエスト結果に合わせて閉じた宝箱を出し直す
	/// </summary>
	public void AdjustWithQuestResult()
	{
		foreach (DropItemCtrl item in m_DropItems)
		{
			item.Reset();
		}
	}

	public void SetCallbackFinishedSpine(int iIndex, Action callback)
	{
		// These index methods go through the list indexer, so an index outside the created items
		// throws.
		m_DropItems[iIndex].SetCallbackFinishedSpine(callback);
	}

	public void Open(int iIndex)
	{
		m_DropItems[iIndex].Open();
	}

	public void OpenNewItem(int iIndex)
	{
		m_DropItems[iIndex].OpenNewItem();
	}

	public bool IsOpen(int iIndex)
	{
		return m_DropItems[iIndex].IsOpen();
	}

	/// <summary>
	/// 新しい報酬の演出が全て終わったか
	/// </summary>
	public bool IsFinishEffect()
	{
		return m_DropItems.TrueForAll(x => x.IsFinishNewEffect());
	}

	public void DropItemAnimSkip(int iIndex)
	{
		m_DropItems[iIndex].Skip();
	}

	public void SetOnClickItem(Action<DropItemCtrl> callback)
	{
		m_OnClickItem = callback;
	}

	public void SetOnLongPressItem(Action<DropItemCtrl> callback)
	{
		m_OnLongPressItem = callback;
	}

	private void Update()
	{
		if (m_LoadCompleteCallback != null && m_DropItems.Count > 0 && m_IsLoadComplete)
		{
			// The callback is cleared before it runs, so it fires once and may register a new one.
			Action callback = m_LoadCompleteCallback;
			m_LoadCompleteCallback = null;
			callback();
		}
	}

	private void OnClickItem(DropItemCtrl item)
	{
		if (m_OnClickItem != null)
		{
			m_OnClickItem(item);
		}
	}

	private void OnLongPressItem(DropItemCtrl item)
	{
		if (m_OnLongPressItem != null)
		{
			m_OnLongPressItem(item);
		}
	}
}
