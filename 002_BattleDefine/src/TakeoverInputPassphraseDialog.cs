/*
 * Input dialog for a takeover user ID and passphrase. Init binds the decide and cancel buttons to
 * caller actions, which can then read the typed values through GetInputtedUserId and
 * GetInputtedPassphrase. Open and Close play the common open or close sound before the base
 * behaviour unless SetPlaySe(false) was called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引き継ぎ：ユーザーIDとパスフレーズの入力ダイアログ
/// </summary>
public class TakeoverInputPassphraseDialog : BaseUI
{
	[SerializeField] private InputField	m_InputUserId = null;		// ユーザーIDの入力
	[SerializeField] private InputField	m_InputPassphrase = null;	// パスフレーズの入力
	[SerializeField] private ButtonCtrl	m_ButtonDecide = null;		// 決定
	[SerializeField] private ButtonCtrl	m_ButtonCancel = null;		// キャンセル

	/// <summary>
	/// Starts true, so the sounds play until a caller turns them off; the flag is kept across later
	/// opens and closes.
	/// </summary>
	private bool m_IsPlaySe = true;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Action callbackDecide, Action callbackCancel)
	{
		m_ButtonDecide.SetOnPointerClickCallback(callbackDecide);
		m_ButtonCancel.SetOnPointerClickCallback(callbackCancel);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// 開閉のSEを鳴らすか
	/// </summary>
	public void SetPlaySe(bool isPlaySe)
	{
		m_IsPlaySe = isPlaySe;
	}

	public override void Open()
	{
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		}
		base.Open();
	}

	public override void Close()
	{
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		}
		base.Close();
	}

	public string GetInputtedUserId()
	{
		return m_InputUserId.text;
	}

	public string GetInputtedPassphrase()
	{
		return m_InputPassphrase.text;
	}
}
