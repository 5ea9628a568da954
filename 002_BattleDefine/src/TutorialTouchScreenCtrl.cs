using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// チュートリアル中に画面全体のタッチを受けるスクリーン.
/// タップされるたびにInitで渡されたコールバックを呼ぶ (次のメッセージへ進める等).
/// </summary>
public class TutorialTouchScreenCtrl : MonoBehaviour, IPointerClickHandler
{
	// 「タップしてね」の表示
	[SerializeField]
	private GameObject m_TapObject;

	// タップされた時のコールバック
	private Action m_OnTapCallback;

	/// <summary>
	/// 初期化. タップ表示は ActiveTapObject で出すまで隠しておく
	/// </summary>
	/// <param name="a_OnTapCallback">タップされた時のコールバック</param>
	public void Init(Action a_OnTapCallback)
	{
		m_OnTapCallback = a_OnTapCallback;
		m_TapObject.SetActive(false);
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	/// <summary>
	/// タップ表示を出す
	/// </summary>
	public void ActiveTapObject()
	{
		m_TapObject.SetActive(true);
	}

	/// <summary>
	/// タップ時処理
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_OnTapCallback != null)
		{
			m_OnTapCallback();
		}
	}
}
