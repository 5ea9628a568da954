/*
 * Shows one exchange banner. One Initialize overload sets the banner sprite and hides the image
 * when the sprite is null, and the other creates a ticket item from the param's master item id.
 * While the banner is interactive, a pointer press records its start position and resets a timer
 * that Update advances until the pointer is released. SetInteractive tints the banner gray when it
 * is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExchangerBannerContent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
	private static readonly float PointerMoveMinPixel = 10f;

	[SerializeField]
	private Image m_BannerImage;

	[SerializeField]
	private Shop_ExchangeTicketItem m_summonTicketItem;

	private Vector2 m_StartPos;

	private bool m_Pressed;

	private float m_PressTime;

	private static readonly float PressMinTime;

	private bool m_IsInteractive = true;

	private void OnDestroy()
	{
		MemUtil.SafeReleaseSprite(m_BannerImage);
	}

	public void Initialize(ExchangerBannerParam param)
	{
		m_BannerImage.sprite = param.bannerSprite;
		m_BannerImage.gameObject.SetActive(param.bannerSprite != null);
	}

	public void Initialize(ExchangerSummonBannerParam param)
	{
		// Nothing happens when either the ticket item reference or the param is null.
		if (m_summonTicketItem != null && param != null)
		{
			m_summonTicketItem.Create(param.Master.item_id);
		}
	}

	private void Update()
	{
		if (m_Pressed)
		{
			m_PressTime += Time.deltaTime;
		}
	}

	public void SetInteractive(bool enabled)
	{
		m_IsInteractive = enabled;
		if (m_IsInteractive)
		{
			m_BannerImage.color = Color.white;
		}
		else
		{
			m_BannerImage.color = Color.gray;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (m_IsInteractive)
		{
			m_Pressed = true;
			m_PressTime = 0f;
			m_StartPos = eventData.position;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (m_IsInteractive)
		{
			m_Pressed = false;
		}
	}
}
