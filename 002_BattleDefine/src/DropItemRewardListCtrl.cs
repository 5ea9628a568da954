/*
 * Puts the reward boxes in a vertical scroll list. SetOnClickScrollMask shows a tap mask and
 * disables scrolling while boxes open, and ScrollEnable reverses both. SetScrollPos moves the list
 * so that a given box is in view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬の宝箱をスクロールのリストに並べる (報酬が多い時).
/// 開いている間はマスクでスクロールを止め、全て開いたらスクロールできるようにする.
/// </summary>
public class DropItemRewardListCtrl : DropItemRewardCtrl
{
	[SerializeField]
	private ScrollRect m_ScrollRect;

	// 開いている間スクロールを止めるマスク
	[SerializeField]
	private ButtonCtrl m_ScrollMask;

	/// <summary>
	/// iIndex の宝箱が見えるようにスクロールする (isSkip なら最後まで)
	/// </summary>
	public void SetScrollPos(int iIndex, bool isSkip)
	{
		if (m_DropItems.Count <= 1)
		{
			return;
		}
		// With 5 boxes, index 2 gives 2/4 = 0.5, and index 4 gives 1, which becomes normalized
		// position 0, the bottom. The early return for one box or fewer also avoids dividing by
		// zero.
		float rate = isSkip ? 1f : Mathf.Clamp01((float)iIndex / (m_DropItems.Count - 1));
		// 縦のリストは上から下
		m_ScrollRect.verticalNormalizedPosition = 1f - rate;
	}

	public void SetOnClickScrollMask(Action callback)
	{
		m_ScrollMask.gameObject.SetActive(true);
		m_ScrollMask.SetOnPointerClickCallback(callback);
		m_ScrollRect.enabled = false;
	}

	/// <summary>
	/// スクロールできるようにする
	/// </summary>
	public void ScrollEnable()
	{
		m_ScrollMask.gameObject.SetActive(false);
		m_ScrollRect.enabled = true;
	}
}
