/*
 * Turns pointer input over the list into either a scroll or a content click. A press records the
 * start point and stops any coasting. Each drag event turns the movement since the last event into
 * a speed scaled by the panel's shorter side. Update feeds that speed to the scroll callback and
 * decays it. A release without a drag raycasts under the pointer and passes the resolved character
 * id to the click callback. Init must run first to find the EventSystem and store both callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterListInputCtrl : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
	private EventSystem m_EventSystem;

	public RectTransform m_RectTransform;

	public float m_minSize;

	public Vector3 m_inputBeginPosition;

	public Vector3 m_inputBeginCanvasPosition;

	public Vector3 m_inputDragPosition;

	public Vector3 m_inputDragCanvasPosition;

	public Vector3 m_inputMoveCanvasPosition;

	public Vector3 m_inputOldCanvasPosition;

	private Vector2 m_inputVector;

	private bool m_OnDrag;

	private float m_ScrollSpeed;

	private Action<float> m_ScrollCallback;

	private const float m_BasePower = 480f;

	private const float m_Attenuation = 0.96f;

	private Action<string> m_ContentClickCallback;

	public void Init(Action<float> scrollCallback, Action<string> contentClickCallback)
	{
		GameObject gameObject = GameObject.Find("EventSystem");
		m_EventSystem = gameObject.GetComponent<EventSystem>();
		m_ScrollCallback = scrollCallback;
		m_ContentClickCallback = contentClickCallback;
		m_RectTransform = GetComponent<RectTransform>();
		GetCanvasValue();
		m_inputBeginPosition = Vector3.zero;
		m_inputBeginCanvasPosition = Vector3.zero;
		m_inputDragPosition = Vector3.zero;
		m_inputDragCanvasPosition = Vector3.zero;
		m_inputMoveCanvasPosition = Vector3.zero;
		m_inputOldCanvasPosition = Vector3.zero;
		m_inputVector = Vector2.zero;
		m_OnDrag = false;
		m_ScrollSpeed = 0f;
	}

	/// <summary>
	/// Example: a 1920x1080 rect at scale 1 gives 1080, so movement is measured against the shorter
	/// side.
	/// </summary>
	public void GetCanvasValue()
	{
		if (m_RectTransform.rect.width > m_RectTransform.rect.height)
		{
			m_minSize = m_RectTransform.rect.height * m_RectTransform.localScale.y;
		}
		else
		{
			m_minSize = m_RectTransform.rect.width * m_RectTransform.localScale.x;
		}
	}

	private void Update()
	{
		if (m_ScrollSpeed != 0f)
		{
			SetScrollSpeed();
		}
	}

	public void OnPointerDown(PointerEventData e)
	{
		GetCanvasValue();
		// A single touch uses the touch position; otherwise the mouse position is used.
		if (Input.touchCount == 1)
		{
			m_inputBeginPosition.x = Input.touches[0].position.x;
			m_inputBeginPosition.y = Input.touches[0].position.y;
		}
		else
		{
			m_inputBeginPosition.x = Input.mousePosition.x;
			m_inputBeginPosition.y = Input.mousePosition.y;
		}
		m_inputBeginCanvasPosition = m_RectTransform.InverseTransformPoint(m_inputBeginPosition);
		m_inputOldCanvasPosition = m_inputBeginCanvasPosition;
		m_inputVector = Vector2.zero;
		m_ScrollSpeed = 0f;
	}

	public void OnPointerUp(PointerEventData e)
	{
		// A drag consumes the release, so a swipe is never treated as a click.
		if (m_OnDrag)
		{
			m_OnDrag = false;
			return;
		}
		List<RaycastResult> list = new List<RaycastResult>();
		string clickedCharacterId = string.Empty;
		m_EventSystem.RaycastAll(e, list);
		foreach (RaycastResult item in list)
		{
			// The panel's own hit is skipped so that it does not count as content.
			if (item.gameObject == base.gameObject)
			{
				continue;
			}
			CharacterListContentCtrl componentInParent = item.gameObject.GetComponentInParent<CharacterListContentCtrl>();
			if (!(componentInParent == null))
			{
				clickedCharacterId = componentInParent.OnClick(e.position);
				// Each content hit overwrites the result, even with an empty string. The id
				// therefore comes from the last content checked, unless a FrontContent hit with a
				// non-empty id ends the search first.
				if (!string.IsNullOrEmpty(clickedCharacterId) && item.gameObject.tag == "FrontContent")
				{
					break;
				}
			}
		}
		if (!string.IsNullOrEmpty(clickedCharacterId))
		{
			m_ContentClickCallback(clickedCharacterId);
		}
		m_OnDrag = false;
		m_inputVector = Vector2.zero;
	}

	public void OnDrag(PointerEventData e)
	{
		m_OnDrag = true;
		GetCanvasValue();
		if (Input.touchCount == 1)
		{
			m_inputDragPosition.x = Input.touches[0].position.x;
			m_inputDragPosition.y = Input.touches[0].position.y;
		}
		else
		{
			m_inputDragPosition.x = Input.mousePosition.x;
			m_inputDragPosition.y = Input.mousePosition.y;
		}
		m_inputDragCanvasPosition = m_RectTransform.InverseTransformPoint(m_inputDragPosition);
		m_inputMoveCanvasPosition = m_inputDragCanvasPosition - m_inputOldCanvasPosition;
		m_inputOldCanvasPosition = m_inputDragCanvasPosition;
		// Example: a move of 108 units with m_minSize 1080 gives 0.1, and a speed of 480 × 0.1 =
		// 48. Only the horizontal part drives scrolling.
		m_inputVector.x = m_inputMoveCanvasPosition.x / m_minSize;
		m_inputVector.y = m_inputMoveCanvasPosition.y / m_minSize;
		m_ScrollSpeed = m_BasePower * m_inputVector.x;
	}

	private void SetScrollSpeed()
	{
		m_ScrollCallback(m_ScrollSpeed);
		// Each frame applies the speed and then keeps 96% of it, so after 60 frames about 8.6%
		// remains.
		m_ScrollSpeed *= m_Attenuation;
	}
}
