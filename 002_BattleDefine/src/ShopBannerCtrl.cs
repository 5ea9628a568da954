/*
 * Runs the shop's banner carousel. Initialize keys the given banners by list index, then a
 * coroutine downloads each image in turn and stores the sprite, or the fallback sprite, in its
 * param. After the downloads it sets up the infinite scroll, selector and pager. Once set up,
 * Update keeps the pager on the selector's index. OnUpdateItem maps each scroll slot to a banner
 * and wires its click by shop type, and download errors are gathered for GetErrorUrlList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopBannerCtrl : MonoBehaviour, IInfiniteScrollSetup {
  [SerializeField] private InfiniteScroll    m_InfiniteScroll = default;
  [SerializeField] private ScrollRect  m_ScrollRect = default;
  [SerializeField] private ScrollSelector    m_ScrollSelector = default;
  [SerializeField] private Sprite            m_LoadFailedSprite = default;
  [SerializeField] private Pager             m_Pager = default;

  /// <summary>
  /// Keys are "0", "1" and so on from Initialize; OnUpdateItem looks entries up by these strings.
  /// </summary>
  Dictionary<string, ShopBannerParam> m_ShopBannerParamTable = new Dictionary<string, ShopBannerParam>();
  /// <summary>
  /// False from Initialize until every download has been attempted.
  /// </summary>
  public bool m_IsLoadCompleted { get; private set; }
  bool m_IsInitialized = false;
  Action m_OnViewItemListCallback = null;
  Action m_OnViewIapListCallback = null;
  List<string> m_ErrorUrlList = new List<string>();

  void OnDestroy() {
    foreach (var keyValatePair in m_ShopBannerParamTable) {
      keyValatePair.Value.ReleaseSprite();
    }

    m_ShopBannerParamTable.Clear();

    MemUtil.SafeReleaseSprite(m_LoadFailedSprite);
  }

  public void Initialize(List<ShopBannerParam> shopBannerParams , Action onViewItemList, Action onViewIapList) {
    m_ErrorUrlList.Clear();
    m_ScrollRect.gameObject.SetActive(true);

    m_ShopBannerParamTable.Clear();
    for (int i = 0; i < shopBannerParams.Count; ++i) {
      m_ShopBannerParamTable.Add(i.ToString(), shopBannerParams[i]);
    }

    m_OnViewItemListCallback = onViewItemList;
    m_OnViewIapListCallback = onViewIapList;
    m_IsLoadCompleted = false;
    StartCoroutine(CoLoadBannerSprites());
  }

  IEnumerator CoLoadBannerSprites() {
    // Downloads run one after another, because each is awaited before the next starts.
    foreach (var keyValatePair in m_ShopBannerParamTable) {
      const string SHOP_BANNER_CATALOG_PATH = "Server_Asset";
      // Banner image paths are appended to SVO.m_SakashoAssetBaseUrl.
      string imageUrl = string.Format("{0}{1}", SVO.m_SakashoAssetBaseUrl, keyValatePair.Value.imageUrl);
      yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(keyValatePair.Value.id, imageUrl, SHOP_BANNER_CATALOG_PATH, OnLoadCompleteBanner));
    }

    m_IsLoadCompleted = true;

    SetUp();

    // Set last so Update reads the selector only after SetUp has initialized it.
    m_IsInitialized = true;
  }

  /// <summary>
  /// The table is keyed by list index, so this lookup requires each param's id to equal its index
  /// string.
  /// </summary>
  void OnLoadCompleteBanner(Sprite sprite, string id, string errorMsg) {
    if (null == sprite) {
      m_ShopBannerParamTable[id].isDownloadedBannerSprite = false;
      m_ShopBannerParamTable[id].bannerSprite = m_LoadFailedSprite;
    }
    else {
      m_ShopBannerParamTable[id].isDownloadedBannerSprite = true;
      m_ShopBannerParamTable[id].bannerSprite = sprite;
    }

    // Any non-empty message is kept, whether or not a sprite came back.
    if (errorMsg != string.Empty) {
      m_ErrorUrlList.Add(errorMsg);
    }
  }

  void SetUp() {
    int bannerSum = m_ShopBannerParamTable.Count;
    m_InfiniteScroll.InitForLimited(this, m_ScrollRect, bannerSum);

    m_ScrollSelector.InitWithInfiniteScroll(bannerSum, 1);
    // With a single banner, the selector component is disabled.
    m_ScrollSelector.enabled = bannerSum != 1;
    m_ScrollSelector.m_IsUseTimerScroll = true;

    m_Pager.Init(bannerSum, 0);

    m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_ShopBannerParamTable.Count, true);
  }

  /// <summary>
  /// As the IInfiniteScrollSetup hook, this subscribes OnUpdateItem. A single banner can only
  /// bounce elastically, while several banners scroll without limit so they can wrap.
  /// </summary>
  public void OnPostSetupItems() {
    m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

    if (m_ShopBannerParamTable.Count == 1) {
      m_ScrollRect.movementType = ScrollRect.MovementType.Elastic;    
    }
    else {
      m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;    
    }
  }

  void Update() {
    if (m_IsInitialized) {
      // Guards the modulo in CalcCurrentIndex against a zero count.
      if (m_ShopBannerParamTable.Count <= 0) {
        return;
      }

      int currentIndex = CalcCurrentIndex();
      m_Pager.SetPageDisplayFromIndex(currentIndex);
    }
  }

  public void OnUpdateItem(int itemCount, GameObject obj) {
    int bannerSum = m_ShopBannerParamTable.Count;
    // With one banner, only slot 0 is shown and every other slot is hidden.
    if (bannerSum == 1) {
      if (itemCount < 0 || itemCount >= bannerSum) {
        obj.SetActive(false);
        return;
      }
      else {
        obj.SetActive(true);
      }
    }
    else {
      if (itemCount < 0) {
        // Negative slots wrap from the end. With 3 banners, -1 gives 2 - (0 % 3) = 2, -3 gives 2 -
        // (2 % 3) = 0, and -4 gives 2 again.
        itemCount = (bannerSum - 1) - (Mathf.Abs(itemCount + 1) % bannerSum);
      }
      else {
        // Non-negative slots wrap by modulo; with 3 banners, slot 4 gives 1.
        itemCount = Mathf.Abs(itemCount) % bannerSum;
      }
    }

    ShopBannerContent shopBannerContent = obj.GetComponent<ShopBannerContent>();

    ShopBannerParam param = m_ShopBannerParamTable[itemCount.ToString()];
    shopBannerContent.Initialize(param);
    shopBannerContent.SetInteractive(true);

    //--- 指定画面へ遷移するボタン
    switch ((SQ_ShopCtrl.SHOP_TRANSITION_TYPE)param.shopType) {
      case SQ_ShopCtrl.SHOP_TRANSITION_TYPE.PURCHASE_ITEMS:
        shopBannerContent.SetOnClickCallback(m_OnViewItemListCallback);
        break;
      case SQ_ShopCtrl.SHOP_TRANSITION_TYPE.IAP:
        shopBannerContent.SetOnClickCallback(m_OnViewIapListCallback);
        break;
      case SQ_ShopCtrl.SHOP_TRANSITION_TYPE.NOT_TRANSITION:
      default:
        shopBannerContent.SetOnClickCallback(null);
        break;
    }
  }

  public List<string> GetErrorUrlList() {
    return m_ErrorUrlList;
  }

  /// <summary>
  /// Maps the selector's unbounded horizontal index to a page. For a negative index, the remainder
  /// r becomes r*(n-1)%n, which equals -r modulo n and so matches OnUpdateItem. With 3 banners, -1
  /// gives 1*2%3 = 2 and -2 gives 2*2%3 = 1.
  /// </summary>
  private int CalcCurrentIndex() {
    int bannerImageSum = m_ShopBannerParamTable.Count;
    int currentIndex = Math.Abs(m_ScrollSelector.m_CurrentHorizontalIndex % bannerImageSum);

    if (m_ScrollSelector.m_CurrentHorizontalIndex < 0) {
      currentIndex = currentIndex * (bannerImageSum - 1) % bannerImageSum;
    }

    return currentIndex;
  }
}
