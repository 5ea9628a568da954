/*
 * Drives the message panel's Animator through queued requests. Each request method sets its own
 * flag and clears the others, so only the latest request is pending. Update fires the matching
 * trigger once the animator allows it: every open request waits for the CloseLoop state, and a
 * close request waits for TapLoop. All state checks return false while layer 0 is mid-transition.
 * Init must assign the Animator before Update or any check runs.
 */
using UnityEngine;

/// <summary>
/// 図鑑キャラ強化演出：メッセージ制御クラス
/// </summary>
public class CharacterBurnishTextCtrl : MonoBehaviour
{
	private Animator m_Animator;
	private bool m_StartOpenRq = false;
	private bool m_ResultOpenRq = false;
	private bool m_TapLoopOpenRq = false;
	private bool m_CloseRq = false;

	//デバックツール使用
	private BaseDebug m_baseDebug = new BaseDebug();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		m_Animator = GetComponent<Animator>();

		m_baseDebug.on = true;
	}

	void Update()
	{
		if (m_StartOpenRq && IsClose())
		{
			StartOpen();
			m_StartOpenRq = false;
		}

		if (m_TapLoopOpenRq && IsClose())
		{
			TapLoopOpen();
			m_TapLoopOpenRq = false;
		}

		if (m_ResultOpenRq && IsClose())
		{
			ResultOpen();
			m_ResultOpenRq = false;
		}

		// A pending close stays queued while the panel is in any state other than TapLoop.
		if (m_CloseRq && IsTapLoopOpen())
		{
			Close();
			m_CloseRq = false;
		}
	}

	public void StartOpenRq()
	{
		m_StartOpenRq = true;
		m_ResultOpenRq = false;
		m_TapLoopOpenRq = false;
		m_CloseRq = false;
	}

	public void ResultOpenRq()
	{
		m_StartOpenRq = false;
		m_ResultOpenRq = true;
		m_TapLoopOpenRq = false;
		m_CloseRq = false;
	}

	public void TapLoopOpenRq()
	{
		m_StartOpenRq = false;
		m_ResultOpenRq = false;
		m_TapLoopOpenRq = true;
		m_CloseRq = false;
	}
	//--------------------------------

	public bool IsStartOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		// "Open" here means the request has been consumed and the animator is out of CloseLoop;
		// the Result check below uses the same rule, so neither names a specific state.
		return (!m_StartOpenRq && !IsClose());
	}

	public bool IsResultOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		return (!m_ResultOpenRq && !IsClose());
	}

	public bool IsTapLoopOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		// Unlike the two checks above, this one requires the TapLoop state by name.
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("TapLoop"))
		{
			return true;
		}
		return false;
	}
	//--------------------------------

	public void StartOpen()
	{
		m_Animator.SetTrigger("Start");
	}

	public void ResultOpen()
	{
		m_Animator.SetTrigger("Result");
	}

	public void TapLoopOpen()
	{
		m_Animator.SetTrigger("TapLoop");
	}
	//--------------------------------

	/// <summary>
	/// 閉じる要求
	/// </summary>
	public void CloseRq()
	{
		m_StartOpenRq = false;
		m_ResultOpenRq = false;
		m_TapLoopOpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	//--------------------------------

	/// <summary>
	/// 閉じる処理
	/// </summary>
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

}
