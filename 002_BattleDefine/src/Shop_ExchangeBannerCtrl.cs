/*
 * Runs a looping horizontal banner carousel in one of two modes: event banners, led by an
 * all-events entry and with sprites downloaded one at a time, or summon banners shown as given.
 * Initialize fills an ordered ID list and an ID-keyed table, then loading ends in SetUp, which
 * sizes InfiniteScroll, ScrollSelector and Pager. InfiniteScroll receives this object as its setup
 * target, and OnUpdateItem maps its unbounded item indices onto the ID list. Once initialized,
 * Update keeps the pager on the selector's page, and OpenRq/CloseRq block input for a fixed wait
 * while the animator plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 交換所バナーの管理クラス
/// </summary>
public class Shop_ExchangeBannerCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	//
	// Fields
	//
	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;

	[SerializeField]
	private ScrollRect m_ScrollRect;

	[SerializeField]
	private ScrollSelector m_ScrollSelector;

	[SerializeField]
	private Sprite m_AllEventBanner;

	[SerializeField]
	private Sprite m_LoadFailedSprite;

	[SerializeField]
	private Pager m_Pager;

	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	[SerializeField]
	private Image m_ExchangeableIcon;

	/// <summary>バナーのセットアップ完了フラグ</summary>
	private	bool m_IsInitialized = false;

	/// <summary>
	/// 表示する交換バナー一覧
	/// </summary>
	private Dictionary<string, ExchangerBannerParam> m_EventBannerParamTable = new Dictionary<string, ExchangerBannerParam>();
	/// <summary>
	/// Filled only in summon mode, keyed by BannerId; for a repeated ID the first param is kept.
	/// </summary>
	private Dictionary<string, ExchangerSummonBannerParam> m_SummonBannerParamTable = new Dictionary<string, ExchangerSummonBannerParam>();

	/// <summary>
	/// 実際に表示に利用する交換バナー一覧
	/// </summary>
	private List<string> m_EventBannerIdList = new List<string>();

	/// <summary>
	/// Error messages from banner downloads, cleared on each Initialize.
	/// </summary>
	private List<string> m_ErrorUrlList = new List<string>();

	//
	// Properties
	//
	public bool m_IsLoadCompleted { get; private set; }

	public bool m_IsAnimationCompleted { get; private set; }

	public bool m_IsClosed { get; set; }

	/// <summary>召喚バナーフラグ.イベントとは別のパターン</summary>
	private bool m_isSummonBanner { get; set; }

	//
	// Methods
	// 
	private void OnDestroy() {
		// Event params release their sprites before the table is cleared; the summon table is only
		// cleared.
		foreach (var bannerParam in m_EventBannerParamTable) {
			bannerParam.Value.ReleaseSprite();
		}
		m_EventBannerParamTable.Clear();

		if(m_SummonBannerParamTable != null)
			m_SummonBannerParamTable.Clear();

		MemUtil.SafeReleaseSprite(m_LoadFailedSprite);
		MemUtil.SafeReleaseSprite(m_AllEventBanner);
	}

	/// <summary>
	/// Builds the ID list in the given order, duplicates included, while the table keeps only the
	/// first param per ID plus the all-events entry.
	/// </summary>
	public void Initialize(List<ExchangerBannerParam> eventBannerParams, Action<string> onUpdateBannerContent) {
		m_ScrollSelector.SetCallbackStartMove(() => {
			int idIndex = CalcCurrentIndex();
			onUpdateBannerContent(m_EventBannerIdList[idIndex]);
		});
		// One event param already makes two pages, because the all-events entry is added as well.
		m_ScrollSelector.SetEnabledScrollRect(eventBannerParams.Count > 0);

		m_ErrorUrlList.Clear();

		m_ScrollRect.gameObject.SetActive(true);
		m_EventBannerIdList.Clear();
		// The all-events ID sits at index 0, so N params give N+1 pages and the first page shown
		// is the all-events banner.
		m_EventBannerIdList.Add(SQ_ShopCtrl.ALL_EVENT_BANNER_ID);
		foreach (ExchangerBannerParam param in eventBannerParams) {
			m_EventBannerIdList.Add(param.eventAchievementControlId);
		}
		m_EventBannerParamTable.Clear();
		for (int i = 0;i < eventBannerParams.Count;i++) {
			if (m_EventBannerParamTable.ContainsKey(eventBannerParams[i].eventAchievementControlId)) {
				continue;
			}

			m_EventBannerParamTable.Add(eventBannerParams[i].eventAchievementControlId, eventBannerParams[i]);
		}
		m_EventBannerParamTable.Add(SQ_ShopCtrl.ALL_EVENT_BANNER_ID, new ExchangerBannerParam(SQ_ShopCtrl.ALL_EVENT_BANNER_ID, string.Empty, m_AllEventBanner, false));
		m_IsLoadCompleted = false;
		m_IsAnimationCompleted = true;
		m_IsClosed = false;

		m_isSummonBanner = false;
		// SetUp and the initialized flag wait until every sprite download has finished.
		StartCoroutine(CoLoadBannerSprites());
	}

	public void Initialize(List<ExchangerSummonBannerParam> summonBannerParams, Action<string> onUpdateBannerContent) {
		m_ScrollSelector.SetCallbackStartMove(() => {
			int idIndex                   = CalcCurrentIndex();
			string eventId                = m_EventBannerIdList[idIndex];
			onUpdateBannerContent(eventId);
		});
		// Summon mode has no extra entry, so scrolling needs at least two banners.
		m_ScrollSelector.SetEnabledScrollRect(summonBannerParams.Count > 1);

		m_ErrorUrlList.Clear();

		m_ScrollRect.gameObject.SetActive(true);
		m_EventBannerIdList.Clear();
		foreach (ExchangerSummonBannerParam param in summonBannerParams) {
			m_EventBannerIdList.Add(param.BannerId);
		}
		m_SummonBannerParamTable.Clear();
		for (int i = 0;i < summonBannerParams.Count;i++) {
			ExchangerSummonBannerParam p = summonBannerParams[i];
			if (m_SummonBannerParamTable.ContainsKey(p.BannerId)) {
				continue;
			}
			m_SummonBannerParamTable.Add(p.BannerId, p);
		}
		m_IsLoadCompleted       = false;
		m_IsAnimationCompleted  = true;
		m_IsClosed              = false;

		m_isSummonBanner = true;
		// No download step: load completion and setup happen at once, inside this call.
		CoLoadSummonBanner();
	}

	/// <summary>
	/// Each download is awaited before the next starts; the all-events entry is skipped because it
	/// uses the serialized sprite.
	/// </summary>
	private IEnumerator CoLoadBannerSprites() {
		foreach (KeyValuePair<string, ExchangerBannerParam> pair in m_EventBannerParamTable) {
			if (pair.Key.Equals(SQ_ShopCtrl.ALL_EVENT_BANNER_ID)) {
				continue;
			}

			string imageUrl = string.Format("{0}{1}", SVO.m_SakashoAssetBaseUrl, pair.Value.bannerUrl);
			yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(
				pair.Value.eventAchievementControlId,
				imageUrl,
				"Server_Asset/Mission/Banner",
				OnLoadCompleteBanner
			));
		}

		m_IsLoadCompleted = true;
		SetUp();
		m_IsInitialized = true;
	}

	private void CoLoadSummonBanner() {
		m_IsLoadCompleted = true;
		// An empty summon list skips SetUp but still sets m_IsInitialized; Update's count check
		// then keeps CalcCurrentIndex from taking a modulo by zero.
		if (m_EventBannerIdList.Count > 0) {
			SetUp();
		}
		m_IsInitialized = true;
	}

	/// <summary>
	/// id must be a key of the event table; a null sprite is replaced by the load-failed sprite and
	/// flagged as not downloaded.
	/// </summary>
	private void OnLoadCompleteBanner(Sprite sprite, string id, string errorMsg) {
		if (sprite == null) {
			m_EventBannerParamTable[id].isDownloadedBannerSprite = false;
			m_EventBannerParamTable[id].SetBannerSprite(m_LoadFailedSprite);
		} else {
			m_EventBannerParamTable[id].isDownloadedBannerSprite = true;
			m_EventBannerParamTable[id].SetBannerSprite(sprite);
		}

		// A non-empty message is recorded even when a sprite did arrive.
		if (errorMsg != string.Empty) {
			m_ErrorUrlList.Add(errorMsg);
		}
	}

	private void SetUp() {
		// Counts unique IDs in the table of the active mode.
		int eventBannerCount = m_isSummonBanner ? m_SummonBannerParamTable.Count : m_EventBannerParamTable.Count;
		m_InfiniteScroll.InitForLimited(this, m_ScrollRect, eventBannerCount);

		m_ScrollSelector.InitWithInfiniteScroll(
			a_HorizontalIndex: eventBannerCount,
			a_VerticalIndex: 1,
			a_arrowL: null,
			a_arrowR: null,
			a_InitHorizontalIndex: 0,
			a_InitVerticalIndex: 0
		);
		// A single banner leaves the selector disabled, so it cannot be swiped.
		m_ScrollSelector.enabled = (eventBannerCount != 1);
		m_ScrollSelector.m_IsUseTimerScroll = false;//無限スクロールの場合、タイマースクロール OFF
       
		m_Pager.Init(eventBannerCount, 0);
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_EventBannerIdList.Count, true);
	}

	// 開くアニメーション再生
	public void OpenRq() {
		m_Animator.enabled = true;
		m_Animator.Play("Open");
		m_IsAnimationCompleted = false;
		SetInteractive(false);

		StartCoroutine(CoAnimation(() => {
			m_IsClosed = false;
			SetInteractive(true);
		}));
	}

	// 閉じるアニメーション再生
	public void CloseRq() {
		// Also hides the exchangeable icon; m_IsClosed becomes true only after the wait.
		m_Animator.enabled = true;
		m_Animator.Play("Close");
		m_IsAnimationCompleted = false;
		SetInteractive(false);
		SetExchangeableIconActive(false);

		StartCoroutine(CoAnimation(() => {
			m_IsClosed = true;
			SetInteractive(true);
		}));
	}

	// アニメーションが完了するまで待つ
	private IEnumerator CoAnimation(Action onCompleted) {
		// Completion is timed by this shared wait value, not by checking the animator state.
		yield return OutGameConst.shopTopButtonsAnimationTimeFast;

		m_IsAnimationCompleted = true;
		m_Animator.enabled = false;
		onCompleted();
	}

	public void OnPostSetupItems() {
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

		var eventBannerCount = m_isSummonBanner ? m_SummonBannerParamTable.Count : m_EventBannerParamTable.Count;
		// One banner uses Elastic so it springs back; more banners need Unrestricted so the
		// content can move without end.
		if (eventBannerCount == 1) {
			m_ScrollRect.movementType = ScrollRect.MovementType.Elastic;
		} else {
			m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		}
	}

	void Update() 
	{
		// セットアップ完了後、現在位置をページャーに反映
		if (m_IsInitialized) {
			if ( m_EventBannerIdList.Count <= 0)
			{
				return;
			}

			int idIndex = CalcCurrentIndex();
			m_Pager.SetPageDisplayFromIndex(idIndex);
		}
	}

	/// <summary>
	/// 個々の切り替えリストが変更された時に呼ばれる
	/// アイテムが生成されてからも1度呼ばれる
	/// </summary>
	public void OnUpdateItem(int itemCount, GameObject obj) {
		// With one entry there is no wrapping and out-of-range items are hidden; otherwise any
		// index wraps, e.g. with 3 entries -1→2, -2→1, -4→2 and 4→1.
		var listCount = m_EventBannerIdList.Count;

		if (listCount == 1) {
			if (itemCount < 0 || itemCount >= listCount) {
				obj.SetActive(false);
				return;
			} else {
				obj.SetActive(true);
			}
		} else if (itemCount < 0) {
			itemCount = listCount - 1 - (Mathf.Abs(itemCount + 1) % listCount);
		} else {
			itemCount = Mathf.Abs(itemCount) % listCount;
		}

		// The wrapped ID is looked up in the table of the active mode.
		ExchangerBannerContent  ctrl = obj.GetComponent<ExchangerBannerContent>();
		if (!m_isSummonBanner) {
			var eventId     = m_EventBannerIdList[itemCount];
			var param       = m_EventBannerParamTable[eventId];
			ctrl.Initialize(param);
		} else {
			var summonId = m_EventBannerIdList[itemCount];
			var param    = m_SummonBannerParamTable[summonId];
			ctrl.Initialize(param);
		}
		ctrl.SetInteractive(true);
	}

	public void SetInteractive(bool enabled) {
		m_CanvasGroup.blocksRaycasts = enabled;
	}

	public void SetExchangeableIconActive(bool enabled) {
		m_ExchangeableIcon.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Returns the live list, so callers see later additions and the clearing done by Initialize.
	/// </summary>
	public List<string> GetErrorUrlList() {
		return m_ErrorUrlList;
	}

	/// <summary>
	/// Maps the selector's unbounded index onto the ID list the same way OnUpdateItem does. For
	/// negative h, k=|h%n| and k*(n-1)%n equals (n-k)%n, e.g. n=3: h=-1 gives 1*2%3=2, h=-2 gives
	/// 2*2%3=1, h=-3 gives 0.
	/// </summary>
	private int CalcCurrentIndex() {
		int idIndex = Math.Abs(m_ScrollSelector.m_CurrentHorizontalIndex % m_EventBannerIdList.Count);
		if (m_ScrollSelector.m_CurrentHorizontalIndex < 0) {
			idIndex = idIndex * (m_EventBannerIdList.Count - 1) % m_EventBannerIdList.Count;
		}
		return idIndex;
	}
}
