/*
 * Creates one button per effect number, from 0 to m_EffectCount minus 1, and passes the pressed
 * number to a callback.
 */
using System;
using UnityEngine;

/// <summary>
/// エモート確認デバッグ画面のエフェクト選択メニュー
/// エフェクト番号のボタンを並べ、押された番号をコールバックに渡す
/// </summary>
public class DebugEmoteEffectSelectCtrl : MonoBehaviour
{
	public ButtonCtrl m_ClearButton;	// エフェクトを消す
	public ButtonCtrl m_CloseButton;	// 閉じる

	[SerializeField]
	private ButtonCtrl m_EffectButtonPrefab = null;	// エフェクト番号のボタン
	[SerializeField]
	private Transform m_ListParent = null;			// ボタンを並べる親
	[SerializeField]
	private int m_EffectCount = 10;					// エフェクトの数

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Action<int> a_OnSelect)
	{
		// With the default of 10, buttons 0 to 9 are made. Init adds buttons without removing any
		// that exist.
		for (int i = 0; i < m_EffectCount; i++)
		{
			// The copy lets each closure keep its own number rather than the loop's final value.
			int effectNo = i;
			ButtonCtrl button = Instantiate(m_EffectButtonPrefab, m_ListParent, false);
			button.gameObject.SetActive(true);
			button.SetOnPointerClickCallback(() => a_OnSelect(effectNo), effectNo.ToString());
		}
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
