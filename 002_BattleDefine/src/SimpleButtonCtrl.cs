/*
 * Passes each pointer click on this object to one stored callback, which SetOnPointerClickCallback
 * sets or replaces; clicks do nothing until it is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 見た目を変えず、クリックでコールバックを呼ぶだけのボタン
/// </summary>
public class SimpleButtonCtrl : MonoBehaviour, IPointerClickHandler
{
	/// <summary>クリック時のコールバック</summary>
	private Action m_OnPointerClickCallback = null;

	/// <summary>
	/// クリック時のコールバック設定
	/// </summary>
	public void SetOnPointerClickCallback( Action a_OnPointerClickCallback )
	{
		// Keeps only the latest callback, and passing null turns later clicks into no-ops.
		m_OnPointerClickCallback = a_OnPointerClickCallback;
	}

	/// <summary>
	/// クリック時に呼ばれる
	/// </summary>
	public void OnPointerClick( PointerEventData eventData )
	{
		if ( m_OnPointerClickCallback != null )
		{
			m_OnPointerClickCallback();
		}
	}
}
