/*
 * Fills one in-app purchase row from an IapItemVO and reports taps by item id. Init writes the
 * title, gold amount and price texts, and shows the remaining purchases when a limit is set. It
 * starts async loads for an optional bonus image and the gold icon, then wires the button.
 * OnDestroy releases both loaded sprites.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ShopIapContentCtrl : MonoBehaviour {
  [SerializeField] private SlideContentCtrl m_SlideContentCtrl = default; //スライドするコンテンツのルート
  [SerializeField] private ButtonCtrl m_ButtonCtrl = null;
  [SerializeField] private Image m_ImageGold = default;
  [SerializeField] private Text m_TextTitle = default;
  [SerializeField] private Text m_TextGetCount = default;
  [SerializeField] private Text m_TextCost = default;
  [SerializeField] private GameObject m_ObjBuyLimit = null;
  [SerializeField] private Text m_TextBuyLimit = null;
  [SerializeField] private GameObject m_ObjOmakeMess = null;
  [SerializeField] private Image m_ImageOmakeMess = null;

  /// <summary>
  /// Copied from the VO in Init, so a click can pass the id back without keeping the VO.
  /// </summary>
  int m_IapItemId = 0;
  private Action<int> m_CallbackContent;

  void OnDestroy() {
    MemUtil.SafeReleaseSprite(m_ImageGold);
    MemUtil.SafeReleaseSprite(m_ImageOmakeMess);
  }

  public void Init(ShopIapListVO.IapItemVO iapItemVO, Action<int> callbackContent) {
    m_IapItemId = iapItemVO.id;
    m_TextTitle.text = text_mast_Proxy.Get_string("SHOP_IAP_CONTENT_TITLE");
    m_TextGetCount.text = string.Format(text_mast_Proxy.Get_string("SHOP_IAP_CONTENT_GOLD_LABEL"), iapItemVO.label);
    m_TextCost.text = string.Format(text_mast_Proxy.Get_string("SHOP_IAP_CONTENT_COST_LABEL"), iapItemVO.price);
    m_CallbackContent = callbackContent;
    m_ButtonCtrl.SetOnPointerClickCallback(OnClickButton);

    if (null != m_ObjBuyLimit) {
      // A buy_limit of 0 or less hides the panel. Otherwise the remaining count is buy_limit -
      // bought_quantity; for example, 5 and 2 shows 3.
      if (0 < iapItemVO.buy_limit) {
        m_ObjBuyLimit.SetActive(true);
        int iRest = iapItemVO.buy_limit - iapItemVO.bought_quantity;
        m_TextBuyLimit.text = string.Format(text_mast_Proxy.Get_string("SHOP_BUY_LIMIT_BASE"),
          iRest
        );
      }
      else {
        m_ObjBuyLimit.SetActive(false);
      }
    }
    if (null != m_ObjOmakeMess) {
      // Hidden first and shown only once the bonus sprite arrives. A group_key below the
      // SUP_TICKET_GROUP_KEY constant never starts the load, so the message stays hidden.
      m_ObjOmakeMess.SetActive(false);
      if (iapItemVO.group_key >= game_const_mast_Proxy.Get_int("SUP_TICKET_GROUP_KEY")) {
        ResourceUtil.LoadItemOmakeSprite(iapItemVO.group_key, (obj) => {
          // Skips the assignment when the image was destroyed before the load finished.
          if (null != m_ImageOmakeMess) {
            m_ImageOmakeMess.sprite = obj;
            m_ObjOmakeMess.SetActive(true);
          }
        });
      }
    }

    ResourceUtil.LoadItemIconSprite(OutGameConst.gold_coin, (obj) => {
      m_ImageGold.sprite = obj;
    });
  }

  public SlideContentCtrl GetSlideContent() {
    return m_SlideContentCtrl;
  }

  void OnClickButton() {
    if (null == m_CallbackContent) {
      // Without a callback, the click plays no sound either.
      return;
    }

    m_CallbackContent(m_IapItemId);
    SA.m_SoundManagerCtrl.PlayCommonSE(0);
  }
}
