/*
 * Plays an overview panel's open and close through its Animator. OpenRq or CloseRq stores one
 * pending direction. Update fires the matching trigger only when the Animator rests in CloseLoop
 * or OpenLoop, outside any transition. Init must run first to fetch the Animator.
 */
using UnityEngine;

public class CharacterListOverViewCtrl : MonoBehaviour
{
	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private BaseDebug m_baseDebug = new BaseDebug();

	public void Init()
	{
		m_Animator = GetComponent<Animator>();
		m_baseDebug.on = true;
	}

	private void Update()
	{
		if (m_OpenRq && IsClose())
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

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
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

	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// A transition in progress counts as neither open nor closed.
	/// </summary>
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

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}
}
