/*
 * Shows one part's banner. Set fills the sprite and binds the button so that a tap passes that
 * part's number to a_OnClick, and the tap is ignored when no handler was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインストーリーの部の選択ボタン（部のバナー）
/// </summary>
public class QuestPartCtrl : MonoBehaviour
{
	[SerializeField] private ButtonCtrl			m_ButtonCtrl = null;		// 部のボタン
	[SerializeField] private Image				m_PartImage = null;			// 部のバナー
	[SerializeField] private SlideContentCtrl	m_SlideContentCtrl = null;	// スライド演出

	public SlideContentCtrl GetSlideContent()
	{
		return m_SlideContentCtrl;
	}

	/// <summary>
	/// 部を表示（押されたら部の番号を返す）
	/// </summary>
	public void Set(int a_PartNo, Sprite a_Sprite, Action<int> a_OnClick)
	{
		m_PartImage.sprite = a_Sprite;
		m_ButtonCtrl.SetOnPointerClickCallback(() =>
		{
			if (a_OnClick != null)
			{
				a_OnClick(a_PartNo);
			}
		});
	}
}
