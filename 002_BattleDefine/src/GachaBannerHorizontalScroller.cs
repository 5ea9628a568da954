/*
 * Shows the server's gacha list as an endlessly wrapping row of banner images, with a pager and
 * arrow buttons. Init compares the list with the one it last loaded and stops if nothing changed;
 * otherwise it rebuilds a position-to-gacha-id map and starts a coroutine that downloads each
 * uncached banner in turn into a sprite cache keyed by gacha id. When the downloads finish,
 * SetScrollAndSelector configures the infinite scroll and snapping selector and sets the
 * load-complete flag. After that, Update turns the selector's unbounded index into a banner index
 * for the pager, and OnUpdateItem maps each recycled scroll item onto a cached sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
#pragma warning disable 414 //勧告Warning(未使用/代入のみ)の抑制

/// <summary>
/// ガチャバナーの水平スクロールクラス
/// </summary>
public class GachaBannerHorizontalScroller : MonoBehaviour, IInfiniteScrollSetup
{
	/// <summary>
	/// 無限スクロールクラス
	/// </summary>
	[SerializeField, Header("無限スクロール")]
	private InfiniteScroll m_InfiniteScroll = null;
	/// <summary>
	/// スクレールRect
	/// </summary>
	[SerializeField, Header("スクロール領域")]
	private ScrollRect m_ScrollRect = null;
	/// <summary>
	/// 左矢印ボタン
	/// </summary>
	[SerializeField, Header("左矢印ボタン")]
	private ButtonCtrl m_ArrowLeftButton = null;
	/// <summary>
	/// 右矢印ボタン
	/// </summary>
	[SerializeField, Header("右矢印ボタン")]
	private ButtonCtrl m_ArrowRightButton = null;
	/// <summary>
	/// スクロールセレクター
	/// </summary>
	[SerializeField, Header("スナップ用")]
	private ScrollSelector m_ScrollSelector = null;
	/// <summary>
	/// ページャー
	/// </summary>
	[SerializeField, Header("ページャー")]
	private Pager m_Pager = null;

	/// <summary>
	/// webから画像取得失敗時の仮画像
	/// </summary>
	[SerializeField, Header("画像取得失敗時の仮画像")]
	private Sprite m_NonSprite = null;

	/// <summary>
	/// ガチャGroupIdEnumリスト
	/// </summary>
	private Dictionary<int, string> m_GachaGroupIdList = new Dictionary<int, string>();
	/// <summary>
	/// ガチャ画像リスト
	/// </summary>
	private Dictionary<string, Sprite> m_GachaBannerSpriteList = new Dictionary<string, Sprite>();

	/// <summary>
	/// 総バナー数
	/// </summary>
	private int m_BannerCount = -1;
	/// <summary>
	/// 現在のインデックス
	/// </summary>
	private int m_CurrentIndex = -1;
	/// <summary>
	/// DiscountBetGacha
	/// </summary>
	private List<int> m_DiscountGachaNumber = new List<int>();

	/// <summary>
	/// ロード済みフラグを取得
	/// </summary>
	public bool IsLoadCompleted { get { return m_IsLoadCompleted; } }

	/// <summary>
	/// 読み込み完了フラグ
	/// </summary>
	bool m_IsLoadCompleted = false;
	/// <summary>
	/// InfiniteScroll設定済みフラグ
	/// </summary>
	bool m_IsSetupInfiniteScroll = false;
	/// <summary>
	/// エラー発生時のURLリスト
	/// </summary>
	List<string> m_ErrorUrlList = new List<string>();

	/// <summary>
	/// 現在のバナーインデックス
	/// </summary>
	public int CurrentIndex { get { return m_CurrentIndex; } }

	/// <summary>
	/// バナースクロール中か
	/// </summary>
	public bool IsMovingBanner { get { return m_ScrollSelector.IsDragging || m_ScrollSelector.moving; } }

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// エラー発生時のURLリストを取得
	/// </summary>
	public List<string> ErrorUrlList { get { return m_ErrorUrlList; } }

	/// <summary>
	/// ページめくりSEを鳴らすか
	/// </summary>
	/// <param name="flag">めくりSE再生フラグ</param>
	public void SetPlayPageChangeSE(bool flag)
	{
		m_Pager.SetPlaySEFlag(flag);
	}

	/// <summary>
	/// ボタンのコールバック設定
	/// </summary>
	/// <param name="isClickLock">クリック制御を行うチェック</param>
	/// <param name="clickLock">クリック処理中のコールバック</param>
	/// <param name="clickUnLock">クリック終了後</param>
	public void SetArrowButtonCallback(Func<bool> isClickLock, Action clickLock, Action clickUnLock)
	{
		// The selector runs the lock callback when a move starts and the unlock callback when it
		// ends, so the caller's isClickLock can block arrow clicks during a slide.
		m_ScrollSelector.SetCallbackStartMove(clickLock);
		m_ScrollSelector.SetCallbackEndMove(clickUnLock);

		m_ArrowLeftButton.SetOnPointerClickCallback(() =>
		{
			if (isClickLock() == true) return;
			m_ScrollSelector.OnHorizontalPrev();
		});
		m_ArrowRightButton.SetOnPointerClickCallback(() =>
		{
			if (isClickLock() == true) return;
			m_ScrollSelector.OnHorizontalNext();
		});
	}

	/// <summary>
	/// ガチャバナーのスクロール情報をセット
	/// </summary>
	void SetScrollAndSelector()
	{
		if (m_IsSetupInfiniteScroll == false)
		{
			// The first setup binds the scroll to the ScrollRect; later reloads only resize the
			// existing list to the new banner count.
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_BannerCount);
			m_IsSetupInfiniteScroll = true;
		}
		else
		{
			m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_BannerCount);
		}

		m_ScrollSelector.InitWithInfiniteScroll(m_BannerCount, 1, m_ArrowLeftButton, m_ArrowRightButton, m_CurrentIndex);
		// With zero or one banner, the scroll, snapping and drag are switched off so that a single
		// banner stays fixed.
		bool isEnabled = m_BannerCount > 1;
		m_InfiniteScroll.enabled = isEnabled;
		m_ScrollSelector.enabled = isEnabled;
		m_ScrollRect.enabled = isEnabled;

		m_IsLoadCompleted = true;
		m_BaseDebug.Log("GachaBannerHorizontalScroller初期化完了");
	}

	/// <summary>
	/// ガチャ一覧が変更されているか
	/// </summary>
	bool IsChangedGachaList()
	{
		// Reports a change when the count differs, when a gacha at the same position has a
		// different control id, when a recorded discount has ended, or when a discount appears
		// where none was recorded.
		List<GachaGroupVO> gachaGroupAllList = SVO.m_GachaList;

		// ガチャの数が違う
		if (gachaGroupAllList.Count != m_GachaGroupIdList.Count)
		{
			return true;
		}

		// 既にあるディスカウントガチャのガチャが終了していたらBool
		if (m_DiscountGachaNumber.Count > 0)
		{
			for (int i = 0; i < m_DiscountGachaNumber.Count; i++)
			{
				if(gachaGroupAllList[m_DiscountGachaNumber[i]].nowStepGacha.isDiscountGacha == false)
				{
					// Empties the sprite cache so the reload downloads the normal banner again
					// instead of skipping the id, which is still cached with its discount image.
					OnDestroy();
					return true;
				}
			}
		}

		// Reached only when the counts match, so every position in the id map is a valid index
		// into the current list.
		for (int i = 0; i < m_GachaGroupIdList.Count; i++)
		{
			if (gachaGroupAllList[i].gacha_control_id != m_GachaGroupIdList[i])
			{
				return true;
			}
			if (m_DiscountGachaNumber.Count == 0 && gachaGroupAllList[i].nowStepGacha.isDiscountGacha == true)
			{
				OnDestroy();
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="initIndex">初期化時のインデックス</param>
	public void Init(int initIndex = 0)
	{
		// ロード済みかチェック
		if (IsChangedGachaList() == false)
		{
			return;
		}

		// Cleared before the coroutine starts so that IsLoadCompleted reads false during the
		// reload.
		m_IsLoadCompleted = false;
		m_ErrorUrlList.Clear();
		m_DiscountGachaNumber.Clear();
		m_GachaGroupIdList.Clear();
		m_Pager.Reset();

		// ガチャ一覧情報を基に、ガチャ情報のコンテナを設置
		m_BannerCount = SVO.m_GachaList.Count;
		m_CurrentIndex = initIndex;

		// ページャー初期化
		m_Pager.Init(m_BannerCount, m_CurrentIndex);

		for (int i = 0; i < m_BannerCount; i++)
		{
			// Keys run from 0 to count-1, so a banner's list position finds its gacha id and then
			// its sprite.
			m_GachaGroupIdList.Add(i, SVO.m_GachaList[i].gacha_control_id);
		}

		// Only the download is started here; the scroll is set up later, when the coroutine ends.
		StartCoroutine(LoadGachaImageForWeb());
	}

	/// <summary>
	/// webから画像を取得
	/// </summary>
	IEnumerator LoadGachaImageForWeb()
	{
		if (SVO.m_GachaList == null)
		{
			BaseDebug log = new BaseDebug();
			log.LogError("ガチャ一覧が見つかりません");
			// On an empty or missing list the coroutine stops before SetScrollAndSelector, so the
			// load-complete flag stays false.
			yield break;
		}

		if (SVO.m_GachaList.Count <= 0)
		{
			BaseDebug log = new BaseDebug();
			log.LogError("ガチャ一覧が見つかりません");
			yield break;
		}

		for (int i = 0; i < SVO.m_GachaList.Count; i++)
		{
			// Banners already cached by gacha id are not downloaded again on a reload.
			if (m_GachaBannerSpriteList.ContainsKey(SVO.m_GachaList[i].gacha_control_id)) continue;
			
			string bannerImageUrl = SVO.m_GachaList[i].banner_image_url;
			var currentGacha = SVO.m_GachaList[i].nowStepGacha;
			// A non-empty discount banner URL replaces the normal one, and the position is
			// recorded so that IsChangedGachaList can tell when the discount ends.
			if (currentGacha.discount_banner_url.IsNullOrNullStringOrEmpty() == false)
			{
				bannerImageUrl = currentGacha.discount_banner_url;
				m_DiscountGachaNumber.Add(i);
			}
			// Each download is awaited before the next one starts. The gacha id is passed through
			// so the callback can store the sprite under it.
			yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(SVO.m_GachaList[i].gacha_control_id, SVO.m_SakashoAssetBaseUrl + bannerImageUrl, "Server_Asset/Gacha/Banner", LoadEndCallback));
		}

		m_BaseDebug.LogFormat("GachaGroupIDListCount:{0}", m_GachaGroupIdList.Count);
		m_BaseDebug.LogFormat("SpriteListCount:{0}", m_GachaBannerSpriteList.Count);
		SetScrollAndSelector();
	}

	/// <summary>
	/// ロード終了コールバック(img)
	/// </summary>
	/// <param name="sprite">img</param>
	/// <param name="id">ガチャID</param>
	/// <param name="errorString">エラー情報</param>
	void LoadEndCallback(Sprite sprite, string id, string errorString)
	{
		if (sprite == null)
		{
			// A failed load stores the placeholder, so OnUpdateItem still finds a sprite for that
			// gacha id.
			m_GachaBannerSpriteList.Add(id, m_NonSprite);
		}
		else
		{
			m_GachaBannerSpriteList.Add(id, sprite);
		}

		// Non-empty error strings are kept for callers to read through ErrorUrlList.
		if (errorString != string.Empty)
		{
			m_ErrorUrlList.Add(errorString);
		}
	}

	void Update()
	{
		// バナー１種以下の場合は更新不要
		if (m_BannerCount <= 1 || m_IsLoadCompleted == false)
		{
			return;
		}

		//[メモ]
		//現在のインデックスを取得.
		//指定したindexの左右にspriteがある為、現在のインデックス表示時は現在の値を%m_BannerCountする
		//例:バナー2枚で(0,1,0,1,0,1,0,1,0・・・)と指定される為
		//現在のインデックスが1の場合は左右が0,2となる。現在のインデックス2の場合は左右が1,3.

		m_CurrentIndex = Mathf.Abs(m_ScrollSelector.m_CurrentHorizontalIndex % m_BannerCount);

		// C# % keeps the sign of the left operand, so negative indices need remapping. With 3
		// banners, index -1 gives |-1%3|=1, then 1*2%3=2, and -2 gives 2, then 2*2%3=1, which
		// matches true modular order.
		if (m_ScrollSelector.m_CurrentHorizontalIndex < 0)
		{
			m_CurrentIndex = m_CurrentIndex * (m_BannerCount - 1) % m_BannerCount;
		}

		// ページング更新処理
		m_Pager.SetPageDisplayFromIndex(m_CurrentIndex);
	}

	void OnDestroy()
	{
		//Sprite解放
		List<string> keyList = new List<string>(m_GachaBannerSpriteList.Keys);
		for (int i = 0; i < keyList.Count; i++)
		{
			MemUtil.SafeReleaseSprite(m_GachaBannerSpriteList[keyList[i]]);
		}

		m_GachaBannerSpriteList.Clear();
		m_DiscountGachaNumber.Clear();
	}

	/// <summary>
	/// アイテム設置完了時のコールバック
	/// </summary>
	public void OnPostSetupItems()
	{
		//スクロールが動いた時のコールバック登録
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

		//スクロールが1枚以下の時は弾性移動
		if (m_BannerCount <= 1)
		{
			// A single banner springs back after a drag. Multiple banners need unbounded movement
			// so the list can keep wrapping in either direction.
			m_ScrollRect.movementType = ScrollRect.MovementType.Elastic;
		}
		else
		{
			m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		}
	}

	/// <summary>
	/// アイテム更新コールバック
	/// </summary>
	/// <param name="itemCount">アイテムカウント取得</param>
	/// <param name="obj">GameObject</param>
	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// With one banner, only item 0 is shown and every other recycled item is hidden.
		if (m_BannerCount == 1)
		{
			if (itemCount < 0 || itemCount >= m_BannerCount)
			{
				obj.SetActive(false);
				return;
			}
			obj.SetActive(true);
		}
		else if (itemCount < 0)
		{
			//マイナスの時のズレレ調整
			itemCount = m_BannerCount - 1 - Mathf.Abs(itemCount + 1) % m_BannerCount;
		}
		else
		{
			// Non-negative item numbers simply wrap: with 3 banners, item 5 shows banner 2.
			itemCount = System.Math.Abs(itemCount) % m_BannerCount;
		}

		if (false == m_GachaGroupIdList.ContainsKey(itemCount))
		{
			m_BaseDebug.LogErrorFormat("バナーの数とオブジェクトの数が合っていません itemCount:{0}", itemCount);
			return;
		}

		if (false == m_GachaBannerSpriteList.ContainsKey(m_GachaGroupIdList[itemCount]))
		{
			m_BaseDebug.LogErrorFormat("ガチャバナー画像が格納されていません itemCount:{0}, gacha_banner_id:{1}", itemCount, m_GachaGroupIdList[itemCount]);
			return;
		}

		m_BaseDebug.LogFormat("{0}/{1}", m_BannerCount, itemCount);
		// The recycled item object must carry a GachaScrollImage component.
		GachaScrollImage image = obj.GetComponent<GachaScrollImage>();
		image.Image.sprite = m_GachaBannerSpriteList[m_GachaGroupIdList[itemCount]];
	}
}
