/*
 * Lists file names as buttons and passes the pressed name to a callback. The load and close
 * buttons are public so they can be wired from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エモート確認デバッグ画面のキャラ選択メニュー
/// ファイル名のボタンを並べ、押されたファイル名をコールバックに渡す
/// </summary>
public class DebugEmoteLoadCtrl : MonoBehaviour
{
	public ButtonCtrl m_LoadButton;		// 選択したキャラを読み込む
	public ButtonCtrl m_CloseButton;	// 閉じる

	[SerializeField]
	private ButtonCtrl m_FileButtonPrefab = null;	// ファイル名のボタン
	[SerializeField]
	private Transform m_ListParent = null;			// ボタンを並べる親

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(List<string> a_FileNames, Action<string> a_OnSelect)
	{
		// Each name becomes a button titled with that name. Init only adds, so existing buttons
		// stay.
		foreach (string fileName in a_FileNames)
		{
			// The copy lets each closure keep its own name.
			string name = fileName;
			ButtonCtrl button = Instantiate(m_FileButtonPrefab, m_ListParent, false);
			button.gameObject.SetActive(true);
			button.SetOnPointerClickCallback(() => a_OnSelect(name), name);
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
