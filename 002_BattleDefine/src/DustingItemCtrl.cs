/*
 * Controls the heart item's Animator through three queued requests, plus positioning. Update sets
 * the "Open" trigger for an open request once the animator is in CloseLoop, and for an open-loop
 * request whenever it is not in OpenLoop. A close request waits for OpenLoop. Open clears every
 * pending flag, so each open or open-loop request fires at most one trigger. Init must run first
 * to fetch the Animator and RectTransform.
 */
using UnityEngine;

/// <summary>
/// 図鑑キャラ強化演出：ハートアイテム制御クラス
/// </summary>
public class DustingItemCtrl : MonoBehaviour
{
	private Animator m_Animator;
	private RectTransform m_RectTransform;
	private bool m_OpenRq = false;
	private bool m_OpenLoopRq = false;
	private bool m_CloseRq = false;

	//デバック用
	private BaseDebug m_baseDebug = new BaseDebug();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		m_Animator = GetComponent<Animator>();
		m_RectTransform = GetComponent<RectTransform>();

		m_baseDebug.on = true;
	}

	void Update()
	{
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
		// This branch also calls Open, which sets the "Open" trigger, not the "OpenLoop" one.
		if (m_OpenLoopRq && !IsOpen())
		{
			Open();
			m_OpenRq = false;
		}
		if (m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq = false;
		}
	}
	//--------------------------------

	public void SetPosition(Vector2 newPosition)
	{
		// anchoredPosition is relative to the element's anchors, so the caller must pass
		// coordinates in that space.
		m_RectTransform.anchoredPosition = newPosition;
	}

	//--------------------------------

	// 開く要求
	public void OpenRq() {
		m_OpenRq = true;
		m_OpenLoopRq = false;
		m_CloseRq = false;
	}
	// 開く
	public void Open()
	{
		m_OpenRq = false;
		m_OpenLoopRq = false;
		m_CloseRq = false;

		m_Animator.SetTrigger("Open");
	}

	//--------------------------------

	public void OpenLoopRq()
	{
		m_OpenRq = false;
		m_OpenLoopRq = true;
		m_CloseRq = false;
	}
	public void OpenLoop()
	{
		m_Animator.SetTrigger("OpenLoop");
	}
	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}
	//--------------------------------

	public void CloseRq()
	{
		m_OpenRq = false;
		m_OpenLoopRq = false;
		m_CloseRq = true;
	}
	public void Close()
	{
		m_Animator.SetTrigger("Close");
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
}
