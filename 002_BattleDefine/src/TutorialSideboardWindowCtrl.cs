using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル中の立て看板のウィンドウ
/// 看板の範囲にいる間はHoldで開いたままにし、呼ばれなくなって一定時間で閉じる
/// </summary>
public class TutorialSideboardWindowCtrl : MonoBehaviour
{
	/// <summary>Holdが途切れてから閉じるまでの秒数</summary>
	[SerializeField] private float	m_HoldTime = 0.5f;
	[SerializeField] private GameObject	m_Window = null;		// ウィンドウ
	[SerializeField] private Text		m_TitleText = null;		// 見出し
	[SerializeField] private Text		m_DescText = null;		// 説明

	private float m_HoldRemainTime = 0f;

	/// <summary>開いているか</summary>
	public bool IsOpened { get; private set; }

	/// <summary>
	/// 開く
	/// </summary>
	public void Open(string a_Title, string a_Desc)
	{
		m_TitleText.text = a_Title;
		m_DescText.text = a_Desc;
		m_Window.SetActive(true);
		IsOpened = true;
		Hold();
	}

	/// <summary>
	/// 開いたままにする
	/// </summary>
	public void Hold()
	{
		m_HoldRemainTime = m_HoldTime;
	}

	void Update()
	{
		if (!IsOpened)
		{
			return;
		}
		m_HoldRemainTime -= Time.deltaTime;
		if (m_HoldRemainTime <= 0f)
		{
			m_Window.SetActive(false);
			IsOpened = false;
		}
	}
}
