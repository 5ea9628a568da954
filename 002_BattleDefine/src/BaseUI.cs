/*
 * Base for animated dialogs. OpenRq and CloseRq only record a request and its callback, and Update
 * carries the request out over later frames. An open request waits for the Animator to settle in
 * CloseLoop before firing Open, then waits for OpenLoop before clearing the request and calling
 * back once. Closing mirrors this, so a request made mid-animation lets the current animation
 * finish first. Subclasses overriding Awake or Update must call the base versions, or the Animator
 * lookup or this request handling is lost.
 */
using System;
using UnityEngine;

/// <summary>
/// 開閉するUI（ダイアログ等）の基底クラス
/// OpenRq/CloseRqで開閉を要求し、Updateで閉じ（開き）切るのを待ってから開閉して、
/// 開き（閉じ）切ったらコールバックを呼ぶ。
/// Animatorは"Open"/"Close"のトリガーで開閉し、"OpenLoop"/"CloseLoop"ステートで開き（閉じ）切ったとみなす。
/// </summary>
public class BaseUI : MonoBehaviour
{
	/// <summary>開閉アニメーション</summary>
	[SerializeField]
	protected Animator m_Animator = null;

	/// <summary>開くリクエスト中（開き切るまで立っている）</summary>
	protected bool m_OpenRq = false;

	/// <summary>閉じるリクエスト中（閉じ切るまで立っている）</summary>
	protected bool m_CloseRq = false;

	/// <summary>開いているか（Open()でtrue、Close()でfalse）</summary>
	private bool m_IsOpened = false;

	/// <summary>開き切った後のコールバック</summary>
	private Action m_CalleBackAfterOpening = null;

	/// <summary>閉じ切った後のコールバック</summary>
	private Action m_CalleBackAfterCloseing = null;

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake()
	{
		if (m_Animator == null)
		{
			m_Animator = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// 開くリクエスト
	/// </summary>
	public virtual void OpenRq(Action a_CalleBackAfterOpening = null)
	{
		m_OpenRq = true;
		// A new open request cancels any pending close, and a close cancels any pending open, so
		// the last request wins. The cancelled side's callback is not called.
		m_CloseRq = false;
		m_CalleBackAfterOpening = a_CalleBackAfterOpening;
	}

	/// <summary>
	/// 閉じるリクエスト
	/// </summary>
	public virtual void CloseRq(Action a_CalleBackAfterCloseing = null)
	{
		m_CloseRq = true;
		m_OpenRq = false;
		m_CalleBackAfterCloseing = a_CalleBackAfterCloseing;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public virtual void Open()
	{
		m_IsOpened = true;
		m_Animator.SetTrigger("Open");
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public virtual void Close()
	{
		m_IsOpened = false;
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// 開き切っているか
	/// </summary>
	public bool IsOpen()
	{
		// Returns false during any transition, so a state counts only once the Animator has fully
		// entered it.
		if (m_Animator.IsInTransition(0)) return false;
		return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop");
	}

	/// <summary>
	/// 閉じ切っているか
	/// </summary>
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0)) return false;
		return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop");
	}

	/// <summary>
	/// 開閉中か（開き切った開くリクエスト、閉じ切った閉じるリクエストは開閉中ではない）
	/// </summary>
	public bool IsAnimate()
	{
		// True while a request is unfinished, even before its trigger fires. For example, it is
		// true while an open request is still waiting for CloseLoop.
		if ((m_OpenRq && !IsOpen()) || (m_CloseRq && !IsClose())) return true;
		return m_Animator.IsInTransition(0);
	}

	/// <summary>
	/// 全ての子反映以下のインスタンスにDestroyGameObject()をコールして破棄
	/// 基底では破棄するものは無い
	/// </summary>
	public virtual void AllDestroyGameObjectAndCtrl()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected virtual void Update()
	{
		if (m_OpenRq)
		{
			// m_IsOpened changes only in Open and Close, so it tells whether the trigger has been
			// fired, not whether the animation has finished.
			if (!m_IsOpened)
			{
				// 閉じ切るのを待ってから開く
				if (IsClose())
				{
					Open();
				}
			}
			else if (IsOpen())
			{
				m_OpenRq = false;
				// The callback is cleared before it runs, so it fires only once, and a new
				// callback set by a request made inside it is kept.
				Action callback = m_CalleBackAfterOpening;
				m_CalleBackAfterOpening = null;
				if (callback != null)
				{
					callback();
				}
			}
		}

		// Handled after the open branch in the same frame, so a close requested from inside an
		// open callback starts being processed straight away.
		if (m_CloseRq)
		{
			if (m_IsOpened)
			{
				// 開き切るのを待ってから閉じる
				if (IsOpen())
				{
					Close();
				}
			}
			else if (IsClose())
			{
				m_CloseRq = false;
				Action callback = m_CalleBackAfterCloseing;
				m_CalleBackAfterCloseing = null;
				if (callback != null)
				{
					callback();
				}
			}
		}
	}
}
