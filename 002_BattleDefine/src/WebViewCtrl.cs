/*
 * Web page screen that registers itself in the global SA holder on Awake. OpenRq opens it,
 * optionally with a close callback, and Open pushes a back-key handler. The close button or back
 * key pops that handler and passes the one-shot callback to CloseRq.
 */
using System;
using UnityEngine;

/// <summary>
/// ウェブページを表示する画面（お知らせ、規約、確率表示など）
/// SetUrlで表示するページを決めてからOpenRqで開く。閉じるボタンで閉じる。
/// </summary>
public class WebViewCtrl : BaseUI
{
	/// <summary>閉じるボタン</summary>
	[SerializeField]
	private ButtonCtrl m_CloseButton = null;

	/// <summary>表示するページ</summary>
	private string m_Url = string.Empty;

	/// <summary>閉じ切った後のコールバック</summary>
	private Action m_CloseCallback = null;

	protected override void Awake()
	{
		base.Awake();
		SA.m_WebViewCtrl = this;
		m_CloseButton.SetOnPointerClickCallback(OnCloseButton);
	}

	/// <summary>
	/// 表示するページの設定
	/// </summary>
	public void SetUrl(string a_Url)
	{
		m_Url = a_Url;
	}

	/// <summary>
	/// 開く（閉じ切った時のコールバック付き）
	/// </summary>
	public void OpenReqWithCloseCallback(Action a_CloseCallback)
	{
		OpenRq();
		m_CloseCallback = a_CloseCallback;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public override void Open()
	{
		base.Open();
		Debug.Log("WebView : " + m_Url);
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnCloseButton);
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	private void OnCloseButton()
	{
		// Returns early unless IsOpen, so the back-key handler is popped only for an open screen.
		if (!IsOpen())
		{
			return;
		}
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		// Cleared before closing so the callback runs for this close only.
		Action callback = m_CloseCallback;
		m_CloseCallback = null;
		CloseRq(callback);
	}
}
