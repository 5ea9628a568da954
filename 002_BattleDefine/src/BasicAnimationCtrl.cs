/*
 * Defers open and close requests on the sibling Animator until it rests in the matching loop
 * state. OpenRq and CloseRq set a pending flag, and Update fires the Open trigger only from
 * CloseLoop and the Close trigger only from OpenLoop, and only when the Animator is not in a
 * transition.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BasicAnimationCtrl : MonoBehaviour
{
	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void Update()
	{
		if (m_OpenRq)
		{
			if (IsClose())
			{
				Open();
				m_OpenRq = false;
			}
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
		// Clearing the opposite flag keeps only the latest request pending.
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

	private void Open()
	{
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		m_OpenRq = false;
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

	private void Close()
	{
		m_Animator.SetTrigger("Close");
	}
}
