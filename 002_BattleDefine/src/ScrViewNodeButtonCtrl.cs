/*
 * Scenario entry button for the script viewer that passes its stored string argument to its stored
 * callback on each pointer click, and does nothing until SetOnPointerClickCallback has set a
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// スクリプトビューアのシナリオの項目のボタン (タップでシナリオ名を渡す)
/// </summary>
public class ScrViewNodeButtonCtrl : MonoBehaviour, IPointerClickHandler
{
	private Action<string> m_OnPointerClickCallback;
	private string m_CallbackArg;

	public void SetOnPointerClickCallback(Action<string> callback, string arg)
	{
		m_OnPointerClickCallback = callback;
		m_CallbackArg = arg;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_OnPointerClickCallback != null)
		{
			m_OnPointerClickCallback(m_CallbackArg);
		}
	}
}
