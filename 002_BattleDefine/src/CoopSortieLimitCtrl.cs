/*
 * Shows and hides a countdown of seconds to forced sortie by switching a root object on and off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 共闘任務の強制出撃までの残り時間の表示
/// </summary>
public class CoopSortieLimitCtrl : MonoBehaviour
{
	[SerializeField] private GameObject	m_Root = null;		// 表示の親
	[SerializeField] private Text		m_TimeText = null;	// 残り秒数

	public void Open()
	{
		m_Root.SetActive(true);
	}

	public void Close()
	{
		m_Root.SetActive(false);
	}

	/// <summary>
	/// IsOpen and IsClose both read activeSelf, so they report the root's own flag even when a
	/// parent is hidden, and they always disagree.
	/// </summary>
	public bool IsOpen()
	{
		return m_Root.activeSelf;
	}

	public bool IsClose()
	{
		return !m_Root.activeSelf;
	}

	/// <summary>
	/// 残り秒数の表示
	/// </summary>
	public void UpdateTimeText(int a_RemainingSeconds)
	{
		m_TimeText.text = a_RemainingSeconds.ToString();
	}
}
