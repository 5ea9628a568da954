/*
 * Fades a background in and out through its CanvasGroup alpha. Update drives the fade each frame
 * from the open and close request flags, and each request clears the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoPageBGCtrl : MonoBehaviour
{
	/// <summary>
	/// Alpha changes by 1 per second, so a full fade from 0 to 1 takes about one second.
	/// </summary>
	private const float FADE_PER_SEC = 1f;

	[SerializeField]
	public Image m_Image;

	private CanvasGroup m_CanvasGroup;

	private float m_alpha;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private void Awake()
	{
		this.m_CanvasGroup = base.GetComponent<CanvasGroup>();
		// The image starts hidden with alpha 0. It is shown when a fade-in begins and hidden only
		// once a fade-out reaches 0.
		this.m_Image.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (this.m_OpenRq)
		{
			this.m_Image.gameObject.SetActive(true);
			this.m_alpha += FADE_PER_SEC * Time.smoothDeltaTime;
			if (this.m_alpha >= 1f)
			{
				this.m_alpha = 1f;
				this.m_OpenRq = false;
			}
		}
		if (this.m_CloseRq)
		{
			this.m_alpha -= FADE_PER_SEC * Time.smoothDeltaTime;
			if (this.m_alpha <= 0f)
			{
				this.m_alpha = 0f;
				this.m_CloseRq = false;
				this.m_Image.gameObject.SetActive(false);
			}
		}
		// Written every frame, even with no request pending, so the group always matches m_alpha.
		this.m_CanvasGroup.alpha = this.m_alpha;
	}

	public void OpenRq()
	{
		this.m_OpenRq = true;
		this.m_CloseRq = false;
	}

	public bool IsOpen()
	{
		return this.m_alpha >= 1f;
	}

	public void CloseRq()
	{
		this.m_OpenRq = false;
		this.m_CloseRq = true;
	}

	public bool IsClose()
	{
		return this.m_alpha <= 0f;
	}
}
