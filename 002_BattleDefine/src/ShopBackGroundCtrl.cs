/*
 * Loads the shop background, or the exchange background when SVO.m_TransformShopToExchange is set,
 * into this object's Image. It reports when the load has ended, so callers can poll IsFinishedLoad
 * after Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBackGroundCtrl : MonoBehaviour {
  Image m_BackGround;

  private bool m_IsFinishedLoad = false;

  void OnDestroy() {
    if (null != m_BackGround) {
      m_BackGround.sprite = null;
    }
  }

  public void Init() {
    m_IsFinishedLoad = false;

    m_BackGround = this.GetComponent<Image>();
    if (SVO.m_TransformShopToExchange) {
      ResourceUtil.LoadBackground(OutGameConst.bg_ExchangeName, (sprite) => {
        if (null != sprite) {
          m_BackGround.sprite = sprite;
        }

        // Set even when the sprite is null, so a failed load still counts as finished.
        m_IsFinishedLoad = true;
      });
    }
    else {
      ResourceUtil.LoadBackground(OutGameConst.bg_ShopName, (sprite) => {
        if (null != sprite) {
          m_BackGround.sprite = sprite;
        }

        m_IsFinishedLoad = true;
      });
    }
  }

  public bool IsFinishedLoad() {
    return m_IsFinishedLoad;
  }
}
