/*
 * Holds one banner's settings and its sprite. Apart from the sprite and the downloaded flag, every
 * value is fixed by the constructor; ShopBannerCtrl replaces both after each download.
 * ReleaseSprite chooses how to free the sprite from isDownloadedBannerSprite, so the flag must
 * match where the current sprite came from.
 */
using UnityEngine;

public class ShopBannerParam {
  public ShopBannerParam(string _id, int _shop_type, int _priority, string _text, string _image_url, long _validation_from_time, Sprite _bannerSprite, bool _isDownloadBanner) {
    this.id                   = _id;
    this.shopType             = _shop_type;
    this.priority             = _priority;
    this.text                 = _text;
    this.imageUrl             = _image_url;
    this.validationFromTime   = _validation_from_time;
    this.m_BannerSprite       = _bannerSprite;
    this.isDownloadedBannerSprite = _isDownloadBanner;
  }

  public string id { get; private set; }
  public int    shopType { get; private set; }
  public int    priority { get; private set; }
  public string text { get; private set; }
  public string imageUrl { get; private set; }
  public long   validationFromTime { get; private set; }
  public bool   isDownloadedBannerSprite { get; set; }

  Sprite m_BannerSprite;
  public Sprite bannerSprite  {
    get {
      return m_BannerSprite;
    }
    set {
      m_BannerSprite = value;
    }
  }

  public void ReleaseSprite() {
    // A downloaded sprite is destroyed together with its texture. Any other sprite, such as the
    // fallback set by ShopBannerCtrl, goes through SafeReleaseSprite.
    if (isDownloadedBannerSprite) {
      MemUtil.SafeDestroySpriteAndTexture2D(ref m_BannerSprite);
    }
    else {
      MemUtil.SafeReleaseSprite(m_BannerSprite);
    }
  }
}
