/*
 * One clickable choice. A UI pointer click calls the callback given to SetOnPointerClickCallback
 * with the number stored alongside it, and does nothing until a callback is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 選択肢1つ分 (タップで番号を返す)
/// </summary>
public class AdventureSelectNode : MonoBehaviour, IPointerClickHandler
{
	// 選択肢の番号
	public int _iCaseNo;

	// 選択肢の文
	[SerializeField]
	public Text _txtName;

	private Action<int> m_OnPointerClickCallback;
	private int m_CallbackArg;

	public void SetOnPointerClickCallback(Action<int> callback, int arg)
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
