/*
 * Fades a background image in and out by stepping a CanvasGroup alpha each frame. OpenRq and
 * CloseRq set one direction and cancel the other. IsOpen and IsClose report when the alpha has
 * reached 1 or 0. The image is hidden in Awake and re-enabled only when an open starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterListBGCtrl : MonoBehaviour
{
	private const float FADE_PER_SEC = 1f;

	[SerializeField]
	public Image m_Image;

	private CanvasGroup m_CanvasGroup;

	private bool m_OpenRq;

	private bool m_CloseRq;

	/// <summary>
	/// Starts at 1, so IsOpen reports true before any request.
	/// </summary>
	private float m_alpha = 1f;

	private void Awake()
	{
		m_CanvasGroup = GetComponent<CanvasGroup>();
		m_Image.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (m_OpenRq)
		{
			m_Image.gameObject.SetActive(true);
			// At one unit per second, a full fade from 0 to 1 takes about one second of smoothed
			// frame time.
			m_alpha += FADE_PER_SEC * Time.smoothDeltaTime;
			if (m_alpha >= 1f)
			{
				m_alpha = 1f;
				m_OpenRq = false;
			}
		}
		if (m_CloseRq)
		{
			m_alpha -= FADE_PER_SEC * Time.smoothDeltaTime;
			if (m_alpha <= 0f)
			{
				m_alpha = 0f;
				m_CloseRq = false;
				m_Image.gameObject.SetActive(false);
			}
		}
		m_CanvasGroup.alpha = m_alpha;
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		return m_alpha >= 1f;
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		return m_alpha <= 0f;
	}
}
