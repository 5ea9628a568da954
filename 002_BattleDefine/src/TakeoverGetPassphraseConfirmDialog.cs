/*
 * Confirmation dialog asking whether to issue a takeover passphrase; Init binds the yes and no
 * buttons to the caller's actions, and SetActive shows or hides the whole object.
 */
using System;
using UnityEngine;

/// <summary>
/// 引き継ぎ：パスフレーズを発行するかの確認ダイアログ
/// </summary>
public class TakeoverGetPassphraseConfirmDialog : BaseUI
{
	[SerializeField] private ButtonCtrl m_ButtonYes = null;	// 発行する
	[SerializeField] private ButtonCtrl m_ButtonNo = null;	// 発行しない

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Action callbackYes, Action callbackNo)
	{
		m_ButtonYes.SetOnPointerClickCallback(callbackYes);
		m_ButtonNo.SetOnPointerClickCallback(callbackNo);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
