/*
 * Scrolls a single-line Text leftward at a fixed speed, but only when its preferred width exceeds
 * the view width. Setup measures the text and resets it to x = 0. Update then moves it every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 枠に収まらない1行テキストを横にループスクロールさせる
/// </summary>
public class ScrollLoopTextCtrl : MonoBehaviour
{
	/// <summary>スクロールさせるテキスト</summary>
	[SerializeField]
	private Text m_Text = null;

	/// <summary>表示枠（この幅を超えたらスクロール）</summary>
	[SerializeField]
	private RectTransform m_ViewRect = null;

	/// <summary>1秒に進む距離</summary>
	[SerializeField]
	private float m_ScrollSpeed = 50f;

	private float m_TextWidth = 0f;
	private bool m_IsScroll = false;

	/// <summary>
	/// テキストを設定して先頭から表示
	/// </summary>
	public void Setup(string a_Text)
	{
		m_Text.text = a_Text;
		m_TextWidth = m_Text.preferredWidth;
		// Text that fits is left still at x = 0, and Update returns at once.
		m_IsScroll = m_TextWidth > m_ViewRect.rect.width;
		m_Text.rectTransform.anchoredPosition = new Vector2(0f, m_Text.rectTransform.anchoredPosition.y);
	}

	void Update()
	{
		if (!m_IsScroll)
		{
			return;
		}

		Vector2 pos = m_Text.rectTransform.anchoredPosition;
		// Speed is scaled by frame time, so at 50 the text moves 50 units per second regardless of
		// frame rate.
		pos.x -= m_ScrollSpeed * Time.deltaTime;
		// 全部流れ切ったら枠の右端から入り直す
		if (pos.x < -m_TextWidth)
		{
			// Example: with a view 300 wide and text 500 wide, once x drops below -500 the text
			// restarts at x = 300, the view width, and flows in again.
			pos.x = m_ViewRect.rect.width;
		}
		m_Text.rectTransform.anchoredPosition = pos;
	}
}
