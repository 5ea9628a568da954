/*
 * Turns a press-and-release on a carousel banner into a click. OnPointerDown records the start
 * position and Update adds up the held time. OnPointerUp fires the callback only if the pointer
 * moved at most 10 pixels horizontally, so a swipe of the carousel does not count as a tap.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopBannerContent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  [SerializeField] private Image m_BannerImage;

  private Action m_OnClickCallback;
  private Vector2 m_StartPos;
  private bool m_Pressed;
  private float m_PressTime;
  /// <summary>
  /// With a minimum of 0, the time check in OnPointerUp never rejects a release.
  /// </summary>
  static readonly float PRESS_MIN_TIME   = 0f;
  static readonly float POINTER_MOVE_MIN_PIXEL = 10f;
  bool m_IsInteractive = true;

  public void Initialize(ShopBannerParam param) {
    m_BannerImage.sprite = param.bannerSprite;
    SetInteractive(true);
  }

  void Update() {
    if (m_Pressed) {
      m_PressTime += Time.deltaTime;
    }
  }

  public void OnPointerDown(PointerEventData eventData) {
    if (!m_IsInteractive) {
      return;
    }

    m_Pressed = true;
    m_PressTime = 0;
    m_StartPos = eventData.position;
  }

  public void OnPointerUp(PointerEventData eventData) {
    if (!m_IsInteractive) {
      return;
    }

    m_Pressed = false;

    if (m_PressTime < PRESS_MIN_TIME) {
      return;
    }

    // Only horizontal movement counts: a start at x 100 and a release at x 112 differ by 12, which
    // exceeds 10, so no click fires.
    float valueX = Mathf.Abs(m_StartPos.x - eventData.position.x);
    if (valueX > POINTER_MOVE_MIN_PIXEL) {
      return;
    }

    if (null == m_OnClickCallback) {
      return;
    }

    m_OnClickCallback();
  }

  /// <summary>
  /// A gray tint marks the banner as disabled; while it is disabled, both pointer handlers ignore
  /// input.
  /// </summary>
  public void SetInteractive(bool enabled) {
    m_IsInteractive = enabled;

    if (m_IsInteractive) {
      m_BannerImage.color = Color.white;
    }
    else {
      m_BannerImage.color = Color.gray;
    }
  }

  public void SetOnClickCallback(Action onClickCallback) {
    m_OnClickCallback = onClickCallback;
  }
}
