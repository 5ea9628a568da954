using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 獲得アイテムの宝箱を並べる（数が多い時のスクロールする一覧）
/// 演出中はスクロールさせず、開く宝箱の位置までスクロールする
/// </summary>
public class DropItemRewardListCtrl : DropItemRewardCtrl
{
	[SerializeField] private ScrollRect	m_ScrollRect = null;	// 一覧のスクロール
	[SerializeField] private ButtonCtrl	m_ScrollMask = null;	// 演出中に一覧を覆うマスク

	/// <summary>
	/// 宝箱が見える位置までスクロール（飛ばし中は位置だけ合わせる）
	/// </summary>
	public void SetScrollPos(int a_Index, bool a_IsSkip)
	{
		m_ScrollRect.enabled = false;
		float position = (m_DropItems.Count <= 1) ? 1f : 1f - (float)a_Index / (m_DropItems.Count - 1);
		m_ScrollRect.verticalNormalizedPosition = Mathf.Clamp01(position);
		if (a_IsSkip)
		{
			m_ScrollRect.StopMovement();
		}
	}

	/// <summary>
	/// 演出中のマスクを押した時のコールバック設定
	/// </summary>
	public void SetOnClickScrollMask(Action a_Callback)
	{
		m_ScrollMask.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 演出が終わったのでスクロールできるようにする
	/// </summary>
	public void ScrollEnable()
	{
		m_ScrollRect.enabled = true;
		m_ScrollMask.gameObject.SetActive(false);
	}
}
