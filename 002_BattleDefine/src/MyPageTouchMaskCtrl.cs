/*
 * Forwards open and close requests and open or closed state queries to the serialized
 * CanvasGroupTweenAlpha, and toggles the mask's GameObject directly.
 */
using System;
using UnityEngine;


public class MyPageTouchMaskCtrl : MonoBehaviour
{
	//=========================================================================
	// Field
	//=========================================================================

	[SerializeField]
	CanvasGroupTweenAlpha m_CanvasGroupAlpha;

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void OpenRq(System.Action callbackFinished = null)
	{
		m_CanvasGroupAlpha.OpenRq(callbackFinished);
	}

	public void CloseRq()
	{
		// Passes null as the callback, so unlike OpenRq, a close request offers callers no
		// completion notification.
		m_CanvasGroupAlpha.CloseRq(null);
	}

	public bool IsOpen()
	{
		return m_CanvasGroupAlpha.IsOpen();
	}

	public bool IsClose()
	{
		return m_CanvasGroupAlpha.IsClose();
	}
}
