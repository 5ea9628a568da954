/*
 * Shop top menu with item and IAP buttons. OpenRq and CloseRq fire the frame Animator trigger, set
 * up each slide content with its list index, then start all slides together. IsOpen and IsClose
 * read only the settled Animator state, while IsCompleteSlide tracks the button slides separately,
 * so waiting for a full open or close means checking both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップのトップメニュー（アイテム購入・課金の2つのボタン）
/// 開閉はAnimatorの"FrameIn"/"FrameOut"トリガーで行い、
/// "FrameInLoop"/"FrameOutLoop"ステートで開き（閉じ）切ったとみなす。
/// </summary>
public class ShopTopCtrl : MonoBehaviour
{
	[SerializeField] private Animator				m_Animator = null;
	[SerializeField] private ButtonCtrl				m_ItemButton = null;			// アイテム購入へ
	[SerializeField] private ButtonCtrl				m_IapButton = null;				// 課金へ
	[SerializeField] private ButtonBalloonCtrl		m_ItemButtonBalloon = null;		// アイテム購入ボタンの吹き出し
	[SerializeField] private ButtonBalloonCtrl		m_IapButtonBalloon = null;		// 課金ボタンの吹き出し
	[SerializeField] private List<SlideContentCtrl>	m_SlideContentCtrls = new List<SlideContentCtrl>();	// スライドするボタン

	public void SetCallbackItemButton(Action callback)
	{
		m_ItemButton.SetOnPointerClickCallback(callback);
	}

	public void SetCallbackIapButton(Action callback)
	{
		m_IapButton.SetOnPointerClickCallback(callback);
	}

	/// <summary>
	/// ボタンの吹き出しの文字（空なら吹き出しを消す）
	/// </summary>
	public void SetButtonBalloonText(string itemText, string iapText)
	{
		// Both balloons are set on every call.
		m_ItemButtonBalloon.SetTextMessage(itemText);
		m_IapButtonBalloon.SetTextMessage(iapText);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// 展開要求
	/// </summary>
	public void OpenRq()
	{
		m_Animator.SetTrigger("FrameIn");
		// Each content is given its position in the list, and every setup finishes before
		// StartSlide begins any slide.
		for (int i = 0; i < m_SlideContentCtrls.Count; i++)
		{
			m_SlideContentCtrls[i].SlideInSetUp(i);
		}
		StartSlide();
	}

	/// <summary>
	/// 格納要求
	/// </summary>
	public void CloseRq()
	{
		m_Animator.SetTrigger("FrameOut");
		for (int i = 0; i < m_SlideContentCtrls.Count; i++)
		{
			m_SlideContentCtrls[i].SlideOutSetUp(i);
		}
		StartSlide();
	}

	public bool IsOpen()
	{
		// Returns false during any transition, so a state counts only once the Animator has
		// settled in it.
		if (m_Animator.IsInTransition(0)) return false;
		return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop");
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0)) return false;
		return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop");
	}

	/// <summary>
	/// 経過時間を設定
	/// </summary>
	public void SetTime(float iTime)
	{
		// Forwards the same time value to every slide content.
		foreach (SlideContentCtrl slideContent in m_SlideContentCtrls)
		{
			slideContent.SetTime(iTime);
		}
	}

	/// <summary>
	/// スライドが全て終わったか
	/// </summary>
	public bool IsCompleteSlide()
	{
		foreach (SlideContentCtrl slideContent in m_SlideContentCtrls)
		{
			// One unfinished slide is enough to return false; an empty list returns true.
			if (slideContent.IsFInish() == false)
			{
				return false;
			}
		}
		return true;
	}

	private void StartSlide()
	{
		foreach (SlideContentCtrl slideContent in m_SlideContentCtrls)
		{
			slideContent.OnStartSlide();
		}
	}
}
