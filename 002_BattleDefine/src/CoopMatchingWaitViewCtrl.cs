/*
 * Shows or hides a recruiting view. Inside it, a countdown of seconds to forced sortie is written
 * as plain integer text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 協力クエストの救援スロットが空いている間の「募集中」表示.
/// 強制出撃までの残り時間 (秒) も出せる.
/// </summary>
public class CoopMatchingWaitViewCtrl : MonoBehaviour
{
	[SerializeField, Header("強制出撃までの残り時間の表示")]
	private GameObject m_ForcedSortieLimitTimeObject;

	[SerializeField, Header("強制出撃までの残り時間")]
	private Text m_TimeText;

	/// <summary>
	/// 強制出撃までの残り時間を出しているか
	/// </summary>
	public bool IsActiveForcedSortieLimitTime { get { return m_ForcedSortieLimitTimeObject.activeSelf; } }

	public void SetActive(bool a_IsActive)
	{
		gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// This is independent of SetActive: the countdown keeps its own flag through hiding and
	/// showing the view. IsActiveForcedSortieLimitTime reads that flag through activeSelf, not
	/// actual visibility.
	/// </summary>
	public void SetActiveForcedSortieLimitTime(bool a_IsActive)
	{
		m_ForcedSortieLimitTimeObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// 残り時間 (秒) を表示する
	/// </summary>
	public void UpdateTimeText(int a_Time)
	{
		// The integer is shown as is, so 5 becomes "5", with no padding or unit.
		m_TimeText.text = a_Time.ToString();
	}
}
