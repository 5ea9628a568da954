/*
 * Drives the award list screen. It shows how many awards the player holds per category and per
 * rarity, and lists the awards of the selected tab in one of two views: an icon grid built in an
 * instantiated AwardScrollCtrl, or pages in AwardBannerTypeScrollCtrl. m_listType decides which
 * view every build, open, close and icon-return call goes to. Init must run before Make, which
 * counts the awards, creates the icon scroll and builds the first list. Later tab, view or sort
 * changes rebuild from the full award list passed in again, and OpenRq and CloseRq are carried out
 * by Update only once the opposite animation has settled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/*=================================================================
  Description: 表彰一覧画面クラス
===============================================================*/
public class AwardUICtrl : MonoBehaviour
{
	// ボタンスプライトタイプ
	private const int CATEGORY_BUTTON_SPRITE_TYPE_OFF = 0;
	/// <summary>
	/// Index into each two-entry tab sprite array: OFF is the normal look, ON the look of the
	/// selected tab, and MAX sizes the arrays.
	/// </summary>
	private const int CATEGORY_BUTTON_SPRITE_TYPE_ON = 1;
	private const int CATEGORY_BUTTON_SPRITE_TYPE_MAX = 2;

	// オープン気泡の暗闇背景
	[SerializeField] private Transform m_BGTransfrom;
	// ヘッダ
	[SerializeField] private Transform m_HeaderTransform;
	// 0件時表示物
	[SerializeField] private GameObject m_NoDispGameObject;
	[SerializeField] private Text m_NoDispText;
	// キャラタブボタン
	[SerializeField] private Sprite[] m_CharaCategoryButtonSprite = new Sprite[CATEGORY_BUTTON_SPRITE_TYPE_MAX];
	[SerializeField] private ButtonCtrl m_CharaCategoryButtonCtrl;
	// エネミータブボタン
	[SerializeField] private Sprite[] m_EnemyCategoryButtonSprite = new Sprite[CATEGORY_BUTTON_SPRITE_TYPE_MAX];
	[SerializeField] private ButtonCtrl m_EnemyCategoryButtonCtrl;
	// クエストタブボタン
	[SerializeField] private Sprite[] m_QuestCategoryButtonSprite = new Sprite[CATEGORY_BUTTON_SPRITE_TYPE_MAX];
	[SerializeField] private ButtonCtrl m_QuestCategoryButtonCtrl;
	// 特別タブボタン
	[SerializeField] private Sprite[] m_SpecialCategoryButtonSprite = new Sprite[CATEGORY_BUTTON_SPRITE_TYPE_MAX];
	[SerializeField] private ButtonCtrl m_SpecialCategoryButtonCtrl;
	// リストタイプ変更
	[SerializeField] private ButtonCtrl m_ViewChangeButtonCtrl;
	// ソート順ボタン
	[SerializeField] private ButtonCtrl m_SortOrderButtonCtrl;
	// ソートボタン
	[SerializeField] private Sprite[] m_SortTypeSprite = new Sprite[2];
	/// <summary>
	/// Its image is swapped by ChangeSortButtonSprite, which picks from m_SortTypeSprite by the
	/// current sort order.
	/// </summary>
	[SerializeField] private ButtonCtrl m_SortButtonCtrl;
	// タブテキスト
	[SerializeField] private Text m_CharaCategoryButtonText;
	[SerializeField] private Text m_EnemyCategoryButtonText;
	[SerializeField] private Text m_QuestCategoryButtonText;
	[SerializeField] private Text m_SpecialCategoryButtonText;
	// 取得数テキスト
	[SerializeField] private Text m_HaveAwardTextFromChara;
	[SerializeField] private Text m_HaveAwardTextFromEnemy;
	[SerializeField] private Text m_HaveAwardTextFromQuest;
	[SerializeField] private Text m_HaveAwardTextFromSpecial;
	// 取得数テキスト 数
	[SerializeField] private Text m_HaveAwardTextFromPlatinum;
	[SerializeField] private Text m_HaveAwardTextFromGold;
	[SerializeField] private Text m_HaveAwardTextFromSilver;
	[SerializeField] private Text m_HaveAwardTextFromCopper;
	/// <summary>
	/// Shows the length of the list given to Make, so it ignores the tab, the filter and the sort.
	/// </summary>
	[SerializeField] private Text m_HaveAwardText;
	// __AwardUI__/MaskPanel/ScrollViewPrefabの_AwardScrollに子要素として生成する表彰スクロールのプレハブ
	[SerializeField] private GameObject m_AwardScrollPrefab;
	// 表彰スクロールの親
	[SerializeField] private Transform m_ScrollParent;
	// 表彰スクロールのコントローラ
	private AwardScrollCtrl m_AwardScrollCtrl;
	// バナー型リストのスクロール処理クラス
	[SerializeField] private AwardBannerTypeScrollCtrl m_BannerTypeScrollCtrl;
	// Animatorオブジェクトの参照
	[SerializeField] private Animator m_Animator;
	// リストで使用するコールバック関数
	private System.Action<string> m_IconClickCallback;
	// 頭割りカテゴリ保管用	 * 並び順はAwardVO.CATEGORYに依存
	private int[] m_HaveAwardByCategory = new int[4];
	// 頭割りレアリティ保管用	 * 並び順はAwardVO.RARITY_TYPEに依存
	private int[] m_HaveAwardByRarity = new int[4];
	// 現在選択中のカテゴリ
	public AwardVO.CATEGORY m_SelectCategory { get; private set; }
	// ソート順タイプ
	private AwardConst.SORT_TYPE m_SortType = AwardConst.SORT_TYPE.DESCEND;
	// ソート種類
	public AwardConst.SORT_KIND m_SortKind { get; set; }
	// フィルタフラグ
	public AwardSortDialogCtrl.CHECKBOX_FLAG m_FilterFlg { get; set; }
	// レイアウト表示タイプ列挙型
	private enum LIST_TYPE
	{
		/// <summary>
		/// First member, so a fresh m_listType is ICON_TYPE; only ChangeListType switches it to
		/// BANNER_TYPE and back.
		/// </summary>
		ICON_TYPE,
		BANNER_TYPE,
		MAX
	}
	// 現在のレイアウト表示タイプ
	private LIST_TYPE m_listType;
	// 良い子は真似しない　下敷きにオブジェクトを挟む用
	public Transform HeaderTransform()
	{
		// Hands the header transform out so other code can place objects relative to it.
		return m_HeaderTransform;
	}

	// 初期化
	void Awake()
	{
		// Labels are read from the text master by key once, when the component wakes.
		m_NoDispText.text = text_mast_Proxy.Get_string("NO_DISP_AWARD_TEXT");
		m_CharaCategoryButtonText.text = text_mast_Proxy.Get_string("AWARD_CHARA_CATEGORY_BUTTON_TEXT");
		m_EnemyCategoryButtonText.text = text_mast_Proxy.Get_string("AWARD_SUBJUGATION_CATEGORY_BUTTON_TEXT");
		m_QuestCategoryButtonText.text = text_mast_Proxy.Get_string("AWARD_QUEST_CATEGORY_BUTTON_TEXT");
		m_SpecialCategoryButtonText.text = text_mast_Proxy.Get_string("AWARD_SPECIAL_CATEGORY_BUTTON_TEXT");
		// Starting on CHARA means the first Make lists character awards and highlights that tab.
		m_SelectCategory = AwardVO.CATEGORY.CHARA;
	}

	// UI初期化
	public void Init()
	{
		// ベース生成
		GameObject basePrefab = Instantiate(Resources.Load("CommonUI/CommonBGPrefab")) as GameObject;
		// Passing false keeps the prefab's local layout instead of preserving its world position
		// under the new parent.
		basePrefab.transform.SetParent(m_BGTransfrom, false);

		// 表示を切っとく
		m_NoDispGameObject.SetActive(false);
	}

	// オープンクローズ一時的な処理
	private bool m_OpenRq = false;
	private bool m_CloseRq = false;
	/// <summary>
	/// Requests are applied here rather than at once: an open starts only after the closed state is
	/// reached, and a close only after the open state, so a request made mid-animation waits until
	/// the current animation settles.
	/// </summary>
	void Update()
	{
		// オープン処理
		if (m_OpenRq && IsClose())
		{
			// オープンリクエスト
			Open();
			// オープンフラグOFF
			m_OpenRq = false;
		}
		// クローズ処理
		if (m_CloseRq && IsOpen())
		{
			// クローズリクエスト
			Close();
			// クローズフラグOFF
			m_CloseRq = false;
		}
	}

	// オープンしたい時に呼ぶやつ
	public void OpenRq()
	{
		// Clearing the close request makes the most recent of OpenRq and CloseRq the one that
		// Update acts on.
		m_OpenRq = true;
		m_CloseRq = false;
	}

	// ＵＩのオープンアニメーション再生
	public void Open()
	{
		// The icon view animates through the Animator trigger, while the banner view slides its
		// contents in through a coroutine and also gets its own open request.
		if (m_listType == LIST_TYPE.ICON_TYPE)
		{
			m_Animator.SetTrigger("Open");
		}
		else if(m_listType == LIST_TYPE.BANNER_TYPE)
		{
			StartCoroutine(m_BannerTypeScrollCtrl.AllContentSlideInRq());
			m_BannerTypeScrollCtrl.OpenRq();
		}
	}

	// オープンアニメーションが終了したかを返す
	public bool IsOpen()
	{
		if (m_listType == LIST_TYPE.ICON_TYPE)
		{
			// While the base layer is transitioning, the reported state may still be the previous
			// one, so it is not treated as open yet.
			if (m_Animator.IsInTransition(0)) return false;
			if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")) return true;
			return false;
		}
		else if(m_listType == LIST_TYPE.BANNER_TYPE)
		{
			// The banner view counts as open only when every content has slid in and the banner
			// controller itself reports open.
			return (m_BannerTypeScrollCtrl.IsAllContentSlindIn() && m_BannerTypeScrollCtrl.IsOpen()) ? true : false;
		}
		return false;
	}

	// クローズ処理したい時に呼ぶやつ
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	// ＵＩのクローズアニメーション再生
	public void Close()
	{
		if (m_listType == LIST_TYPE.ICON_TYPE)
		{
			m_Animator.SetTrigger("Close");
		}
		else if(m_listType == LIST_TYPE.BANNER_TYPE)
		{
			StartCoroutine(m_BannerTypeScrollCtrl.AllContentSlideOutRq());
			m_BannerTypeScrollCtrl.CloseRq();
		}
	}

	// クローズアニメーションが終了したかを返す
	public bool IsClose()
	{
		if (m_listType == LIST_TYPE.ICON_TYPE)
		{
			// An inactive object counts as closed without asking the Animator.
			if (!gameObject.activeSelf) return true;
			if (m_Animator.IsInTransition(0)) return false;
			if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) return true;
			return false;
		}
		else if(m_listType == LIST_TYPE.BANNER_TYPE)
		{
			return (m_BannerTypeScrollCtrl.IsAllContentSlideOut() && m_BannerTypeScrollCtrl.IsClose()) ? true : false;
		}
		// Any other list type reports neither open nor closed.
		return false;
	}




	///////////////////////////
	// 生成まわり
	///////////////////////////
	// 表彰一覧の作成
	// リスト作成のタイミングでカテゴリを変更すればカテゴリ切り替え時のリスト作成処理と同じ処理で作成出来るように作っています
	public void Make(List<AwardVO> awardList)
	{
		// 既に作られていれば参照を外す
		m_AwardScrollCtrl = null;
		// 表彰スクロールのプレハブを設定する
		GameObject awardPrefab = null;
		// Each call instantiates a fresh scroll under m_ScrollParent and replaces the stored
		// reference; the new scroll starts hidden and MakeAward shows it only if the filtered list
		// has entries.
		awardPrefab = m_AwardScrollPrefab;
		GameObject awardGo = (GameObject)Instantiate(awardPrefab);
		AwardScrollCtrl awardSctl = awardGo.GetComponent<AwardScrollCtrl>();
		// 表彰スクロールを親transformにparentする。
		awardGo.transform.SetParent(m_ScrollParent, false);
		m_AwardScrollCtrl = awardSctl;
		// 表彰スクロールを非表示にしておく
		m_AwardScrollCtrl.gameObject.SetActive(false);

		// カテゴリ・レアリティの頭割り
		for (int i = 0; i < awardList.Count; i++)
		{
			// category and rarity are used directly as indexes into four-slot arrays, so each must
			// lie in 0 to 3. Example: two CHARA awards and one QUEST award raise the CHARA slot by
			// 2 and the QUEST slot by 1.
			m_HaveAwardByCategory[awardList[i].category]++;
			m_HaveAwardByRarity[awardList[i].rarity]++;
		}

		// 頭割りテキスト
		m_HaveAwardTextFromChara.text = m_HaveAwardByCategory[(int)AwardVO.CATEGORY.CHARA].ToString();
		m_HaveAwardTextFromEnemy.text = m_HaveAwardByCategory[(int)AwardVO.CATEGORY.ENEMY].ToString();
		m_HaveAwardTextFromQuest.text = m_HaveAwardByCategory[(int)AwardVO.CATEGORY.QUEST].ToString();
		m_HaveAwardTextFromSpecial.text = m_HaveAwardByCategory[(int)AwardVO.CATEGORY.SPECIAL].ToString();
		m_HaveAwardTextFromPlatinum.text = m_HaveAwardByRarity[(int)AwardVO.RARITY_TYPE.PLATINUM].ToString();
		m_HaveAwardTextFromGold.text = m_HaveAwardByRarity[(int)AwardVO.RARITY_TYPE.GOLD].ToString();
		m_HaveAwardTextFromSilver.text = m_HaveAwardByRarity[(int)AwardVO.RARITY_TYPE.SILVER].ToString();
		m_HaveAwardTextFromCopper.text = m_HaveAwardByRarity[(int)AwardVO.RARITY_TYPE.COPPER].ToString();
		m_HaveAwardText.text = awardList.Count.ToString();

		// リスト作成
		UpdateContent(awardList);


		// カテゴリによって表彰一覧ボタンを青色　ボタンテキストをダークブルーにします
		ChangeCategoryButtonSprite();
	}

	// バナー型リスト作成
	// awardList：表彰リスト全項目
	public void MakeListFromListType(List<AwardVO> awardList)
	{
		// Rebuilds only the active view; the banner view receives the current category, sort
		// order, sort kind and filter, so m_SortKind and m_FilterFlg must already hold the wanted
		// values.
		if(m_listType == LIST_TYPE.ICON_TYPE)
			UpdateContent(awardList);
		else if(m_listType == LIST_TYPE.BANNER_TYPE)
			m_BannerTypeScrollCtrl.Init(awardList, m_SelectCategory, m_SortType, m_SortKind, m_FilterFlg);;
	}


	// カテゴリ選択用表彰リスト更新処理
	private void UpdateContent(List<AwardVO> awardList)
	{
		// カテゴリ分け、ソートを行いリスト生成
		MakeAward(awardList);
	}

	// スクロールの作成（icon型）
	// awardList：表彰リスト全項目
	private void MakeAward(List<AwardVO> awardList)
	{
		// ソート処理
		List<AwardVO> sortAwardList = CreateListFormSortFilter(awardList);

		// 0件以外はリスト生成
		List<AwardScrollCtrl.ContentData> list = new List<AwardScrollCtrl.ContentData>();
		// Every entry is wrapped with IsShowNoDisp false; the empty case is handled below by
		// toggling m_NoDispGameObject instead.
		for (int i = 0; i < sortAwardList.Count; i++)
		{
			list.Add(new AwardScrollCtrl.ContentData()
			{
				content = sortAwardList[i],
				IsShowNoDisp = false																		// 項目0件時の要素を持たせない
			});
		}

		// When the filter leaves nothing, the scroll is hidden and
		// only the empty-state object is shown.
		if (list.Count > 0)
		{
			m_AwardScrollCtrl.gameObject.SetActive(true);
			// OnUpdateItemIcon is passed so each icon content the scroll sets up gets
			// m_IconClickCallback attached.
			m_AwardScrollCtrl.SetList(list, null, OnUpdateItemIcon);					// リスト生成開始（項目大文字設定・アイテムイコンコールバック設定）
			m_NoDispGameObject.gameObject.SetActive(false);					// 0件表示切る
		}
		else
		{
			m_AwardScrollCtrl.gameObject.SetActive(false);
			m_NoDispGameObject.gameObject.SetActive(true);					// 0件表示
		}
	}

	// 表彰イコンのコールバックセット ( スクロールリストクラスから呼ばれる )
	private void OnUpdateItemIcon(AwardContentCtrl contentCtrl)
	{
		// スクロールリスト用の押下時コールバックをここで設定する
		contentCtrl.SetOnButtonCallback(m_IconClickCallback);
	}

	// リストの表示タイプ切り替え
	// awardList：表彰リスト全項目
	public void ChangeListType(List<AwardVO> awardList)
	{
		// icon型切り替え　⇒　バナー型設定
		if(m_listType == LIST_TYPE.ICON_TYPE)
		{
			// Switching to banner: the icon pool is returned, the icon scroll parent hidden, and
			// the banner list shown and built from the current category, sort and filter state.
			m_listType = LIST_TYPE.BANNER_TYPE;

			// 作られているアイコンプールを解放（リサイズのため）
			m_AwardScrollCtrl.ReturnAllPoolIcon();

			// スクロールリスト非アクティブ
			m_ScrollParent.gameObject.SetActive(false);
			// バナー型リストスクロールをアクティブ
			m_BannerTypeScrollCtrl.gameObject.SetActive(true);
			// 表彰リストを非同期生成（初期化過程で使用する変数は、呼び出し側で必ず更新すること）
			m_BannerTypeScrollCtrl.Init(awardList, m_SelectCategory, m_SortType, m_SortKind, m_FilterFlg);
		}
		// バナー型切り替え　⇒　icon型設定
		else if(m_listType == LIST_TYPE.BANNER_TYPE)
		{
			// Switching back: the icon list is rebuilt from awardList before its parent is
			// reactivated and the banner list hidden.
			m_listType = LIST_TYPE.ICON_TYPE;
			UpdateContent(awardList);

			// icon型リストスクロールをアクティブ
			m_ScrollParent.gameObject.SetActive(true);
			 // バナー型リストスクロール非アクティブ
			m_BannerTypeScrollCtrl.gameObject.SetActive(false);
		}

		// Both branches end with an open request, which also cancels any pending close, so the
		// newly shown view plays its opening once the closed state is reached.
		OpenRq();				// リスト画面オープンリクエスト
	}

	// キャラクタータブボタンのコールバックセット
	public void SetOnCharaTabButtonCallback(System.Action callback)
	{
		m_CharaCategoryButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// エネミータブボタンのコールバックセット
	public void SetOnEnemyTabButtonCallback(System.Action callback)
	{
		m_EnemyCategoryButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// クエストボタンのコールバックセット
	public void SetOnQuestTabButtonCallback(System.Action callback)
	{
		m_QuestCategoryButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// 特別ボタンのコールバックセット
	public void SetOnSpecialTabButtonCallback(System.Action callback)
	{
		m_SpecialCategoryButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// ビュー切り替えボタンのコールバックセット
	public void SetOnViewChangeButtonCallback(System.Action callback)
	{
		m_ViewChangeButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// ソート順ボタンコールバック
	public void SetOnSortOrderButtonCallback(System.Action callback)
	{
		m_SortOrderButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// ソート設定ボタンコールバック
	public void SetOnSortButtonCallback(System.Action callback)
	{
		m_SortButtonCtrl.SetOnPointerClickCallback(callback, null);
	}

	// 表彰画面の押下ボタンを設定する
	public void SetOnAwardIconButtonCallback(System.Action<string> callback)
	{
		// Only stored here; it reaches icons when the scroll invokes OnUpdateItemIcon for them.
		m_IconClickCallback = callback;
	}

	// 表彰画面の押下ボタンを設定する（ バナー型リスト用コールバック ）
	public void SetOnAwardBannerButtonCallback(System.Action<string> callback)
	{
		// Unlike the icon callback, this one is passed straight to the banner controller.
		m_BannerTypeScrollCtrl.SetOnContentButtnCallback(callback);
	}

	// バナー型リスト表示ページ一つ先へ
	public void BannerTypeListForwardPage()
	{
		m_BannerTypeScrollCtrl.ListUpadateFromForwardPage();
	}

	// バナー型リスト表示ページ一つ前へ
	public void BannerTypeListBackPage()
	{
		m_BannerTypeScrollCtrl.ListUpadateFromBackPage();
	}

	// バナー型リスト全イコン表示終了チェック
	public bool AllFinishedIconLoad()
	{
		return m_BannerTypeScrollCtrl.AllFinishedIconLoad();
	}

	// 上下ページ送りボタン コールバック　セット
	public void SetOnForwardPageButtonCallback(System.Action callback)
	{
		m_BannerTypeScrollCtrl.SetOnPageForwardButtonCallback(callback);
	}

	public void SetOnBackPageButtonCallback(System.Action callback)
	{
		m_BannerTypeScrollCtrl.SetOnPageBackButtonCallback(callback);
	}

	// カテゴリーを切り替える際の処理
	// changeCategory：変更後のカテゴリー
	// awardList：表彰リスト全項目
	public void ChangeListFromCategory(AwardVO.CATEGORY changeCategory, List<AwardVO> awardList)
	{
		// カテゴリーを更新
		m_SelectCategory = changeCategory;

		// 切り替え先カテゴリにあったリストの生成
		switch (m_listType)
		{
			// The icon view filters and sorts locally, while the banner view gets the same state
			// through Init.
			case LIST_TYPE.ICON_TYPE	:

				UpdateContent(awardList);
				break;

			case LIST_TYPE.BANNER_TYPE	:
				m_BannerTypeScrollCtrl.Init(awardList, m_SelectCategory, m_SortType, m_SortKind, m_FilterFlg);
				break;
		}


		// カテゴリによって表彰一覧ボタンを青色　ボタンテキストをダークブルーにします
		ChangeCategoryButtonSprite();
	}
	/// <summary>
	/// Resets all four tabs to the OFF sprite, the normal outline color and clickable, then gives
	/// only the tab of m_SelectCategory the ON sprite, the red outline and
	/// SetInteractiveNoChangeColor(false). A category outside the four cases leaves every tab in
	/// the OFF state.
	/// </summary>
	private void ChangeCategoryButtonSprite()
	{
		// 全カテゴリボタンを青 テキスト通常カラーへ
		m_CharaCategoryButtonCtrl.SetImageSprite(m_CharaCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_OFF]);
		m_EnemyCategoryButtonCtrl.SetImageSprite(m_EnemyCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_OFF]);
		m_QuestCategoryButtonCtrl.SetImageSprite(m_QuestCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_OFF]);
		m_SpecialCategoryButtonCtrl.SetImageSprite(m_SpecialCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_OFF]);
		m_CharaCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_EnemyCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_QuestCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		m_SpecialCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
		// カテゴリボタンを押下可能に
		m_CharaCategoryButtonCtrl.SetInteractiveExceptColor(true);
		m_EnemyCategoryButtonCtrl.SetInteractiveExceptColor(true);
		m_QuestCategoryButtonCtrl.SetInteractiveExceptColor(true);
		m_SpecialCategoryButtonCtrl.SetInteractiveExceptColor(true);

		// 現在選択中のカテゴリのみ赤ボタンに
		switch (m_SelectCategory)
		{
			case AwardVO.CATEGORY.CHARA:
				m_CharaCategoryButtonCtrl.SetImageSprite(m_CharaCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_ON]);
				m_CharaCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
				// ボタンを赤に
				m_CharaCategoryButtonCtrl.SetInteractiveNoChangeColor(false);
				break;

			case AwardVO.CATEGORY.ENEMY:
				m_EnemyCategoryButtonCtrl.SetImageSprite(m_EnemyCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_ON]);
				m_EnemyCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
				// ボタンを赤に
				m_EnemyCategoryButtonCtrl.SetInteractiveNoChangeColor(false);
				break;

			case AwardVO.CATEGORY.QUEST:
				m_QuestCategoryButtonCtrl.SetImageSprite(m_QuestCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_ON]);
				m_QuestCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
				// ボタンを赤に
				m_QuestCategoryButtonCtrl.SetInteractiveNoChangeColor(false);
				break;

			case AwardVO.CATEGORY.SPECIAL:
				m_SpecialCategoryButtonCtrl.SetImageSprite(m_SpecialCategoryButtonSprite[CATEGORY_BUTTON_SPRITE_TYPE_ON]);
				m_SpecialCategoryButtonCtrl.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
				// ボタンを赤に
				m_SpecialCategoryButtonCtrl.SetInteractiveNoChangeColor(false);
				break;
		}
	}


	// ソート順切り替え
	public void ChangeSortType()
	{
		// Only the stored order changes; neither the list nor the button sprite is updated here,
		// that takes ChangeSortButtonSprite and a list rebuild.
		switch (m_SortType)
		{
			case AwardConst.SORT_TYPE.DESCEND	:		// 降順
				m_SortType = AwardConst.SORT_TYPE.ASCEND;	// 昇順に変更
				break;

			case AwardConst.SORT_TYPE.ASCEND	:			// 昇順
				m_SortType = AwardConst.SORT_TYPE.DESCEND;	// 降順に変更
				break;
		}
	}

	// ソート順切り替えに合わせてボタンスプライトを変更する
	public void ChangeSortButtonSprite()
	{
		// The order value is cast straight to an index into the two-entry sprite array, so it must
		// be 0 or 1.
		m_SortButtonCtrl.SetImageSprite(m_SortTypeSprite[(int)m_SortType]);
	}

	// ソート、フィルタリングを行って新しいリスト作成
	// awardList：表彰リスト全項目
	private List<AwardVO> CreateListFormSortFilter(List<AwardVO> awardList)
	{
		// Keeps awards of the selected category whose rarity checkbox is set in m_FilterFlg; each
		// award has one rarity, so it is added at most once. The result is sorted by m_SortKind
		// and reversed for ASCEND, so ascending is the exact reverse of the order
		// AwardSortMethods.Sort gives. Example: tab QUEST with only the GOLD flag set keeps just
		// gold quest awards, and with no rarity flag set the list comes back empty.
		List<AwardVO> new_List = new List<AwardVO>();
		for (int i = 0; i < awardList.Count; i++)
		{
			// カテゴリによる振り分け
			if (awardList[i].category == (int)m_SelectCategory)
			{
				// レアリティによる振り分け
				if(AwardSortDialogCtrl.IsHasFlag(m_FilterFlg, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_PLATINUM) && awardList[i].rarity == (int)AwardVO.RARITY_TYPE.PLATINUM)
				{
					new_List.Add(awardList[i]);
				}
				if(AwardSortDialogCtrl.IsHasFlag(m_FilterFlg, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_GOLD) && awardList[i].rarity == (int)AwardVO.RARITY_TYPE.GOLD)
				{
					new_List.Add(awardList[i]);
				}
				if(AwardSortDialogCtrl.IsHasFlag(m_FilterFlg, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_SILVER) && awardList[i].rarity == (int)AwardVO.RARITY_TYPE.SILVER)
				{
					new_List.Add(awardList[i]);
				}
				// The RARITY_BRONZE checkbox selects awards whose rarity is COPPER.
				if(AwardSortDialogCtrl.IsHasFlag(m_FilterFlg, AwardSortDialogCtrl.CHECKBOX_FLAG.RARITY_BRONZE) && awardList[i].rarity == (int)AwardVO.RARITY_TYPE.COPPER)
				{
					new_List.Add(awardList[i]);
				}
			}
		}

		// 分類した表彰リストをソートする
		AwardSortMethods.Sort(new_List, m_SortKind);

		// 並び順が昇順 or 降順
		if (m_SortType == AwardConst.SORT_TYPE.ASCEND)		new_List.Reverse();

		return new_List;
	}

	// 表彰イコンの回収 ( アイコン型リストの全表彰イコンとバナー型リストの全表彰イコンを回収する )
	public void ReturnAllPoolIcon()
	{
		// Returns only the icons of the view currently in use.
		switch (m_listType)
		{
			case LIST_TYPE.ICON_TYPE	:
				m_AwardScrollCtrl.ReturnAllPoolIcon();
				break;

			case LIST_TYPE.BANNER_TYPE	:
				m_BannerTypeScrollCtrl.ReturnAllPoolIcon();
				break;
		}
	}

	// スプライトの全解放
	public void AllSpriteRelease()
	{
		// Releases the sprites of all four tab buttons and those of the sort button.
		MemUtil.SafeReleaseSprite(m_CharaCategoryButtonSprite);
		MemUtil.SafeReleaseSprite(m_EnemyCategoryButtonSprite);
		MemUtil.SafeReleaseSprite(m_QuestCategoryButtonSprite);
		MemUtil.SafeReleaseSprite(m_SpecialCategoryButtonSprite);
		MemUtil.SafeReleaseSprite(m_SortTypeSprite);
	}
}
