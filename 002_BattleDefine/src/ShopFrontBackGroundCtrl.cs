/*
 * Loads the shop front background into this object's Image and exposes the end of the load through
 * IsFinishedLoad. In exchange mode, the image is hidden and marked finished at once, yet the load
 * still runs and sets the sprite on the hidden image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopFrontBackGroundCtrl : MonoBehaviour {
  Image m_BackGround;
  readonly float IPHONEX_FRONT_DESK_POSY_OFFSET = -30;
  private bool m_IsFinishedLoad = false;

  void OnDestroy() {
    if (null != m_BackGround) {
      m_BackGround.sprite = null;
    }
  }

  void Awake() {
  }

  public void Init() {
    m_IsFinishedLoad = false;

    m_BackGround = this.GetComponent<Image>();
      if (SVO.m_TransformShopToExchange) {
        m_IsFinishedLoad = true;
        m_BackGround.enabled = false;
      }

    ResourceUtil.LoadBackground(OutGameConst.bg_ShopFrontName, (sprite) => {
      if (null != sprite) {
        m_BackGround.sprite = sprite;
      }

      m_IsFinishedLoad = true;
    });
  }

  public bool IsFinishedLoad() {
    return m_IsFinishedLoad;
  }
}
