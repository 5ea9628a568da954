/*
 * Shows one in-app purchase entry in a sliding list. Init loads the gold coin icon asynchronously
 * into m_ImageGold, OnDestroy releases that sprite, and a click plays common sound effect 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaltavexShopIapContentCtrl : MonoBehaviour {
  [SerializeField] private SlideContentCtrl m_SlideContentCtrl = default; //スライドするコンテンツのルート
  [SerializeField] private Image m_ImageGold = default;
  [SerializeField] private Text m_TextTitle = default;
  [SerializeField] private Text m_TextGetCount = default;
  [SerializeField] private Text m_TextCost = default;

  void OnDestroy() {
    MemUtil.SafeReleaseSprite(m_ImageGold);
  }

  public void Init() {
    ResourceUtil.LoadItemIconSprite(OutGameConst.gold_coin, (obj) => {
      // Unity reports a destroyed Image as null, so this check skips the assignment when the load
      // finishes after the object is gone.
      if (null != m_ImageGold) {
        m_ImageGold.sprite = obj;
      }
    });
  }

  public SlideContentCtrl GetSlideContent() {
    return m_SlideContentCtrl;
  }

  void OnClickButton() {
    SA.m_SoundManagerCtrl.PlayCommonSE(0);
  }
}
