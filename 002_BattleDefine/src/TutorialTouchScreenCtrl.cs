using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// チュートリアルで画面全体のタップを受けるスクリーン
/// タップでコールバックを呼ぶ。「タップ」の表示はActiveTapObjectで出す。
/// </summary>
public class TutorialTouchScreenCtrl : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private GameObject m_TapObject = null;	// 「タップ」の表示

	private Action m_Callback = null;

	/// <summary>
	/// タップされた時のコールバック設定（「タップ」の表示は消す）
	/// </summary>
	public void Init(Action a_Callback)
	{
		m_Callback = a_Callback;
		m_TapObject.SetActive(false);
	}

	public void SetActive(bool a_IsActive)
	{
		gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// 「タップ」の表示を出す
	/// </summary>
	public void ActiveTapObject()
	{
		m_TapObject.SetActive(true);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_Callback != null)
		{
			m_Callback();
		}
	}
}
