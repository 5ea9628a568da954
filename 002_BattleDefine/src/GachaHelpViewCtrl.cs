/*
 * Shows a gacha's help images as a paged horizontal scroll that fades in and out. Init finds the
 * gacha group by control id in SVO.m_GachaList, resets the page state and starts a coroutine. The
 * coroutine splits the group's detail_image_url on ':' and downloads each image not already in
 * m_HelpSpriteList. It then sets up the infinite scroll, snap selector and pager and marks
 * IsCompletedLoad. After that, Update tracks the current page every frame and reveals the close
 * button on the last page. Downloaded sprites stay cached across Init calls and are released only
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaHelpViewCtrl : MonoBehaviour, IInfiniteScrollSetup {
	/// <summary>
	/// ダイアログの開閉用透過スクリプト
	/// </summary>
	[SerializeField, Header("ダイアログの開閉用透過スクリプト")]
	private CanvasGroupTweenAlpha m_TweenAlpha;

	/// <summary>
	/// 外部から無限スクロールへのスプライトの受け渡し用
	/// </summary>
	[SerializeField, Header("無限スクロール")]
	private InfiniteScroll m_InfiniteScroll;

	/// <summary>
	/// スクロールView用
	/// </summary>
	[SerializeField, Header("スクロールレクト")]
	private ScrollRect m_ScrollRect;

	/// <summary>
	/// スナップ用
	/// </summary>
	[SerializeField, Header("スナップ用")]
	private ScrollSelector m_ScrollSelector;

	/// <summary>
	/// ページャー
	/// </summary>
	[SerializeField, Header("ページャー")]
	private Pager m_Pager;

	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField, Header("戻るボタン")]
	private ButtonCtrl m_ButtonPrev;

	/// <summary>
	/// 進むボタン
	/// </summary>
	[SerializeField, Header("進むボタン")]
	private ButtonCtrl m_ButtonNext;

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField, Header("閉じるボタン")]
	private ButtonCtrl m_CloseButton;

	/// <summary>
	/// スプライトの読み込みに失敗したときに入れる画像
	/// </summary>
	[SerializeField, Header("読み込み失敗時に表示する画像")]
	private Sprite m_NonSprite;

	/// <summary>
	/// 無限スクロールの初期化を済ませたかどうか
	/// </summary>
	private bool m_IsSetupInfiniteScroll;

	/// <summary>
	///  現在のインデックス値
	/// </summary>
	private int m_CurrentIndex;

	/// <summary>
	/// 取得し終わったスプライトの情報
	/// </summary>
	private List<string> m_SpriteNameList = new List<string>();

	/// <summary>
	/// 取得し終わったスプライト達
	/// </summary>
	private Dictionary<string, Sprite> m_HelpSpriteList = new Dictionary<string, Sprite>();

	/// <summary>
	/// 現在どのガチャグループを扱っているか
	/// </summary>
	private GachaGroupVO m_GachaGroupVO;

	/// <summary>
	/// 現在扱っているガチャグループ
	/// </summary>
	public GachaGroupVO CurrentGachaGroupVO {
		get { return m_GachaGroupVO; }
	}

	/// <summary>
	/// 画像を読み込み終わったかどうか
	/// trueのときは勝手に進む
	/// </summary>
	private bool m_IsCompletedLoad;

	/// <summary>
	/// 画像を読み込み終わったかどうか
	/// </summary>
	public bool IsCompletedLoad {
		get { return m_IsCompletedLoad; }
	}

	/// <summary>
	/// 読み込みに失敗したアドレスらを格納する。
	/// </summary>
	private List<string> m_ErrorUrlList = new List<string> ();

	/// <summary>
	/// 読み込みに失敗したURLをエラーに出力する
	/// </summary>
	public List<string> ErrorUrlList {
		get { return m_ErrorUrlList; }
	}

	/// <summary>
	/// フェード速度
	/// </summary>
	private const float FADE_SPEED = 5.0f;

	/// <summary>
	/// デバッグコンポーネント
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// The Prev/Next buttons are wired once here and only forward to the snap selector, which moves
	/// the page.
	/// </summary>
	private void Start() {
		// フェード速度を決める
		m_TweenAlpha.SetSpeed(FADE_SPEED);

		m_ButtonPrev.SetOnPointerClickCallback(() => {
			m_ScrollSelector.OnHorizontalPrev();
		});
		m_ButtonNext.SetOnPointerClickCallback(() => {
			m_ScrollSelector.OnHorizontalNext();
		});
	}

	private void Update() {
		// なにも格納されていないときは帰る
		if(m_SpriteNameList.Count <= 0 || m_IsCompletedLoad == false) {
			// Until the coroutine finishes, the name list may be half filled, so the selector
			// index is not read yet.
			return;
		}
		// 現在のインデックス値を取得
		m_CurrentIndex = Mathf.Abs(m_ScrollSelector.m_CurrentHorizontalIndex % m_SpriteNameList.Count);
		// マイナスのときは数値を変える
		if(m_ScrollSelector.m_CurrentHorizontalIndex < 0) {
			// C# % keeps the sign of the left operand, so a negative scroll index is wrapped here;
			// idx*(n-1) mod n equals n-idx. With 3 images, index -1 gives |-1 % 3| = 1, then 1*2 %
			// 3 = 2, the last page; index -2 gives 2, then 4 % 3 = 1.
			m_CurrentIndex = m_CurrentIndex * (m_SpriteNameList.Count - 1) % m_SpriteNameList.Count;
		}
		// ページャーをここで割り出す
		m_Pager.SetPageDisplayFromIndex(m_CurrentIndex);
		
		// 最後のスプライトを表示していて、閉じるボタンが非表示だったら見せる
		if(m_CloseButton.gameObject.activeSelf == false
				&& m_CurrentIndex == m_SpriteNameList.Count - 1) {
			// The button is only switched on here, never off, so once the last page has been seen
			// it stays visible until the next Init sets it again.
			m_CloseButton.gameObject.SetActive(true);
		}
	} // func end

	/// <summary>
	/// 指定されたガチャのヘルプ画像を読み込む
	/// </summary>
	/// <param name="gachaControlId"></param>
	/// <param name="activeCloseButton"></param>
	public void Init(string gachaControlId, bool activeCloseButton) {
		// 指定されたIDからgachaGroupVOを取得。
		m_GachaGroupVO = null;
		// Linear search; the first group with a matching control id is used.
		for (int i = 0; i < SVO.m_GachaList.Count; i++) {
			if (SVO.m_GachaList[i].gacha_control_id.Equals (gachaControlId)) {
				m_GachaGroupVO = SVO.m_GachaList [i];
				break;
			}
		}
		// 見つからなかった場合にエラーをだす。
		if (m_GachaGroupVO == null) {
			m_BaseDebug.LogErrorFormat ("指定されたIDのGachaGroupVOが見つかりません id:{0}", gachaControlId);
			// Marked complete even when no group is found, so callers polling IsCompletedLoad stop
			// waiting. The name list and scroll keep their earlier contents, and
			// CurrentGachaGroupVO returns null.
			m_IsCompletedLoad = true;
			return;
		}
		// Cleared before the lists are reset so Update skips its index math while the new images
		// load.
		m_IsCompletedLoad = false;

		m_ErrorUrlList.Clear();
		// 現在のインデックスを内部保存
		m_CurrentIndex = 0;
		// スプライト名を格納していたリストをクリア
		m_SpriteNameList.Clear();
		// ページのリセット
		m_Pager.Reset();
		// クローズボタンの表示設定
		m_CloseButton.gameObject.SetActive(activeCloseButton);
		// 内部ではここで一回処理をはさむ
		StartCoroutine( LoadGachaBoxHelpSprites() );
	}

	/// <summary>
	/// ここで実際コンテンツをセットする
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadGachaBoxHelpSprites() {
		// スプライトを格納するリストに、スプライトを読み込む
		string[] imageUrls = m_GachaGroupVO.detail_image_url.Split (':');
		// スプライト画像の読み込みが終わるまで待機
		for (int i = 0; i < imageUrls.Length; i++) {
			// スプライト名の切り出し
			string[] splitSlash = imageUrls [i].Split ('/');
			// The name is the last path segment up to its first dot, so "a/b/help_01.png" gives
			// "help_01". This name is both the cache key and the download id.
			string[] splitDot = splitSlash[splitSlash.Length - 1].Split ('.');
			m_SpriteNameList.Add (splitDot [0]);

			// キーが含まれていなかったら読み込みへ入る。
			// 含まれていたなら、スキップして次へ進む。
			if (m_HelpSpriteList.ContainsKey(m_SpriteNameList[i]) == false) {
				// Each download is awaited before the next URL, so images load one at a time in
				// URL order. Indexing the name list by i works because Init cleared it, making
				// entry i the name just added.
				yield return StartCoroutine (
					SA.m_ServerResourceManager.DownloadBanner (
						m_SpriteNameList [i],
						SVO.m_SakashoAssetBaseUrl + imageUrls [i],
						"Server_Asset/Gacha/Detail",
						LoadEndCallback
					)
				);
			}
		}
		// スクロールに値をセットする
		SetScrollAndSelector();
		// 準備OK
		m_BaseDebug.Log("GachaBoxHelpViewCtrl準備完了");
		// Set only after the scroll, selector and pager are configured, so Update sees a
		// consistent page count.
		m_IsCompletedLoad = true;
	} // func end

	/// <summary>
	/// ロードが終わったらここで判断して入れる
	/// </summary>
	/// <param name="sprite"></param>
	/// <param name="id"></param>
	/// <param name="errorString"></param>
	private void LoadEndCallback(Sprite sprite, string id, string errorString) {
		// A failed download still stores m_NonSprite under the id, so every name has a key and
		// OnUpdateItem shows the fallback image instead of logging an error.
		if (sprite == null) {
			m_HelpSpriteList.Add (id, m_NonSprite);
		} else {
			m_HelpSpriteList.Add (id, sprite);
		}

		// 読み込みに失敗したURLの格納
		if (errorString != string.Empty) {
			// Only non-empty error strings are kept; the list is cleared in Init, so ErrorUrlList
			// reflects only the latest load.
			m_ErrorUrlList.Add (errorString);
		}
	}

	/// <summary>
	/// スクロールとセレクターの設定をここでやっとく。
	/// </summary>
	private void SetScrollAndSelector() {
		// 無限スクロール初期化
		if (m_IsSetupInfiniteScroll == false) {
			// The first load builds the scroll; later loads update the item count and keep the
			// current item index.
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_SpriteNameList.Count);
			m_IsSetupInfiniteScroll = true;
		} else {
			// 初期化済みなら更新
			m_InfiniteScroll.UpdateList (this, m_ScrollRect.content, m_SpriteNameList.Count, keepItemIndex: true);
		}
		// スナップ機能を使えるようにする
		m_ScrollSelector.InitWithInfiniteScroll(
			m_SpriteNameList.Count,
			1,
			m_ButtonPrev,
			m_ButtonNext,
			m_CurrentIndex
		);
		// ページャー初期化
		m_Pager.Init(m_SpriteNameList.Count, m_CurrentIndex);

		// スプライトの数が1枚以下だったら機能を切る。
		bool isActive = m_SpriteNameList.Count > 1;
		// With zero or one image, scrolling, snapping and dragging are turned off so the single
		// page stays put.
		m_InfiniteScroll.enabled = isActive;
		m_ScrollSelector.enabled = isActive;
		m_ScrollRect.enabled = isActive;
		// 最後にスクロールレクトを表示させる
		m_ScrollRect.gameObject.SetActive(true);
	}

	/// <summary>
	/// 閉じるボタンに必要なコールバック関数の登録
	/// </summary>
	/// <param name="callback"></param>
	public void SetCloseButtonCallback(System.Action callback) {
		m_CloseButton.SetOnPointerClickCallback(callback);
	}

	#region InfiniteScroll関連

	/// <summary>
	/// 無限スクロールの初期化の合図に入るやつ
	/// </summary>
	public void OnPostSetupItems() {
		// Each item refresh from the infinite scroll is routed to OnUpdateItem once setup is
		// reported.
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	/// <summary>
	/// 無限スクロールで格納されているスプライトを入れた回数分呼ばれる
	/// 範囲外のitemIndexのときは非表示にする。
	/// </summary>
	/// <param name="itemIndex"></param>
	/// <param name="obj"></param>
	public void OnUpdateItem(int itemIndex, GameObject obj) {
		// スプライトのリストの範囲外だったら非表示にする
		if (itemIndex < 0 || itemIndex >= m_SpriteNameList.Count) {
			// Indexes outside the list hide the item; with 3 images, -1 and 3 are hidden.
			obj.SetActive(false);
			return;
		}
		// キーを確認してあるか
		string str = m_SpriteNameList[itemIndex];
		if (m_HelpSpriteList.ContainsKey(str) == false) {
			// 含まれていなかったときはエラーを出して返す
			m_BaseDebug.LogErrorFormat("画像が格納されていません index:{0}, Id:{1}", itemIndex, m_SpriteNameList[itemIndex]);
			// With no sprite for the name, the item keeps whatever active state and image it had.
			return;
		}
		// 表示する
		obj.SetActive(true);
		// テクスチャをコンポーネントに格納
		GachaScrollImage image = obj.GetComponent<GachaScrollImage>();
		image.Image.sprite = m_HelpSpriteList[str];
	}

	#endregion
	

	#region 外部から呼ばれる処理

	/// <summary>
	/// 外部から要求される表示
	/// </summary>
	public void OpenRq() {
		// 表示処理
		m_TweenAlpha.OpenRq();
	}

	/// <summary>
	/// 表示し終わったときはtrue
	/// </summary>
	/// <returns></returns>
	public bool IsOpen() {
		return m_TweenAlpha.IsOpen();
	}

	/// <summary>
	/// 隠れる処理
	/// </summary>
	public void CloseRq() {
		// A close request is ignored unless the dialog is fully open, so a close during the
		// fade-in does nothing.
		if(m_TweenAlpha.IsOpen() == false) {
			return;
		}
		// 非表示処理
		m_TweenAlpha.CloseRq();
	}

	/// <summary>
	/// 隠れているときはtrue
	/// </summary>
	/// <returns></returns>
	public bool IsClose() {
		return m_TweenAlpha.IsClose();
	}

	#endregion

	/// <summary>
	/// 終わるときに呼ばれる
	/// </summary>
	private void OnDestroy() {
		// 格納していたスプライト名の取り出し
		m_SpriteNameList.Clear();
		// The keys are copied first so each stored sprite can be released before the dictionary is
		// cleared.
		List<string> nameList = new List<string>(m_HelpSpriteList.Keys);
		// ゲームオブジェクトに付けられたスプライトを解放
		for (int i = 0; i < nameList.Count; i++) {
			MemUtil.SafeReleaseSprite(m_HelpSpriteList[nameList[i]]);
		}
		// 格納していたスプライトの取り出し
		m_HelpSpriteList.Clear();

		// 非常用スプライトの解放
		MemUtil.SafeReleaseSprite(ref m_NonSprite);
	}

}
