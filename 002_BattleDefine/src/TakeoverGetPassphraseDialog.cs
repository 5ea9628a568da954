/*
 * Shows an issued user ID and passphrase: Init writes both strings into their Text fields and
 * binds the close button to the caller's action, and SetActive toggles the whole object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引き継ぎ：発行したユーザーIDとパスフレーズを表示するダイアログ
/// </summary>
public class TakeoverGetPassphraseDialog : BaseUI
{
	[SerializeField] private Text		m_TextUserId = null;		// ユーザーID
	[SerializeField] private Text		m_TextPassphrase = null;	// パスフレーズ
	[SerializeField] private ButtonCtrl	m_ButtonClose = null;		// 閉じる

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(string userId, string passphrase, Action callbackClose)
	{
		m_TextUserId.text = userId;
		m_TextPassphrase.text = passphrase;
		m_ButtonClose.SetOnPointerClickCallback(callbackClose);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
