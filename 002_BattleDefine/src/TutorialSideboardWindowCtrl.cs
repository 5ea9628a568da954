using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルの立て札の窓.
/// 立て札の範囲に入ると開き (Open)、範囲にいる間は Hold で開いたままにする. Hold が途切れて一定時間で閉じる.
/// </summary>
public class TutorialSideboardWindowCtrl : MonoBehaviour
{
	/// <summary> Hold が途切れてから閉じるまでの時間 (秒) </summary>
	private const float HOLD_TIME = 0.5f;

	// 窓の根元
	[SerializeField]
	private GameObject m_Window;

	// 立て札の文
	[SerializeField]
	private Text m_MessageText;

	// クエストの説明
	[SerializeField]
	private Text m_DescText;

	private float m_HoldTime;

	/// <summary> 開いているか </summary>
	public bool IsOpened { get; private set; }

	private void Awake()
	{
		m_Window.SetActive(false);
	}

	public void Open(string message, string desc)
	{
		m_MessageText.text = message;
		m_DescText.text = desc;
		m_Window.SetActive(true);
		IsOpened = true;
		Hold();
	}

	/// <summary>
	/// 開いたままにする
	/// </summary>
	public void Hold()
	{
		m_HoldTime = HOLD_TIME;
	}

	private void Update()
	{
		if (!IsOpened)
		{
			return;
		}
		m_HoldTime -= Time.unscaledDeltaTime;
		if (m_HoldTime <= 0f)
		{
			m_Window.SetActive(false);
			IsOpened = false;
		}
	}
}
