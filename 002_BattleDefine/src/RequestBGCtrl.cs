using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Background image holder with the same deferred open/close logic as the portrait, plus async
/// loading.
/// </summary>
public class RequestBGCtrl : MonoBehaviour {
	#region UI
	/// <summary>
	/// BG
	/// </summary>
	[SerializeField]
	private Image m_RequestBGImage;
	#endregion

	#region 定数
	/// <summary>
	/// BGタイプ  - クエスト一覧
	/// </summary>
	public const string BG_TYPE_LIST = "type_list";
	#endregion

	#region Private
	/// <summary>
	/// アニメーター
	/// </summary>
	private Animator m_Animator;

	/// <summary>
	/// 開くリクエストしたか
	/// </summary>
	private bool m_OpenRq = false;

	/// <summary>
	/// 閉じるリクエストしたか
	/// </summary>
	private bool m_CloseRq = false;

	/// <summary>
	/// 読み込み中か
	/// </summary>
	private bool m_IsLoading = false;

	/// <summary>
	/// 現在読み込んでいるファイル名
	/// </summary>
	private string m_FileName;
	#endregion

	#region Get/Set
	/// <summary>
	/// 読み込み中か
	/// </summary>
	public bool IsLoading {
		get {
			return this.m_IsLoading;
		}
	}
	#endregion

	#region Cache method
	/// <summary>
	/// Unity method
	/// </summary>
	void Awake() {
		// コンポーネント取得
		this.m_Animator = gameObject.GetComponent<Animator>();
	}

	/// <summary>
	/// 全ゲームオブジェクト、状態の破棄
	/// </summary>
	private void AllDestroyGameObjectAndCtrl () {
		this.Clear();
		this.m_RequestBGImage = null;
	}

	/// <summary>
	/// Unity method
	/// </summary>
	void OnDestroy() {
		this.AllDestroyGameObjectAndCtrl();
	}
	#endregion

	/// <summary>
	/// BGファイル名から画像を取得して指定のオブジェクトにセットする
	/// </summary>
	/// <param name="filename">ファイル名</param>
	public void LoadBGImage(string filename)
	{
		// 同じImageは読み込まない
		if(this.m_FileName == filename) {

			// Same name as the current one is a no-op, including a repeat call while that image is
			// still loading.
			return;
		}
		// ファイル名記憶
		this.m_FileName = filename;

		// クリア
		this.Clear();

		// 読み込み中
		this.m_IsLoading = true;

		// The image is hidden until the callback arrives so no empty sprite is drawn.
		this.m_RequestBGImage.enabled = false;

		// The name is stored before loading, so a second request for it during loading is skipped.
		ResourceUtil.LoadRequestBGImage(this.m_FileName, this.LoadCompleteCallback);
	}

	/// <summary>
	/// クリア
	/// </summary>
	private void Clear()
	{
		this.m_RequestBGImage.sprite = null;
	}

	/// <summary>
	/// BG画像読み込み完了を受け取る
	/// </summary>
	private void LoadCompleteCallback(Texture2D tex)
	{
		// On a null texture the image stays hidden but loading still ends, so IsLoading never
		// sticks at true.
		if (tex != null) {
			Sprite sp = Sprite.Create (tex, new Rect (0f, 0f, tex.width, tex.height), Vector2.zero);

			// 画像をはめ込む
			this.m_RequestBGImage.sprite = sp;
			this.m_RequestBGImage.enabled = true;
		}

		// 読み込み完了
		this.m_IsLoading = false;
	}

	/// <summary>
	/// Unity method
	/// </summary>
	void Update() {
		// 開くリクエスト時、待機中アニメーションに切り替わっている
		if (this.m_OpenRq && this.IsClose()) {
			// Same rule as the portrait: open is applied only once the animator rests in
			// CloseLoop.
			this.Open();
			this.m_OpenRq = false;
		}

		// 閉じるリクエスト時、開閉アニメーションに切り替わっている
		if (this.m_CloseRq && this.IsOpen()) {
			this.Close();
			this.m_CloseRq = false;
		}
	}

	/// <summary>
	/// 開くリクエスト
	/// </summary>
	public void OpenRq() {
		this.m_OpenRq = true;
		this.m_CloseRq = false;
	}

	/// <summary>
	/// 開いているか
	/// </summary>
	public bool IsOpen() {
		// アニメ遷移中は次の状態に変化するタイミングが不明のため開いているかは特定出来ない
		if ( this.m_Animator.IsInTransition(0) ) {
			return false;
		}

		// 遷移中では無い場合
		if ( this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open() {
		this.m_Animator.SetTrigger ("Open");
	}

	/// <summary>
	/// 閉じるリクエスト
	/// </summary>
	public void CloseRq() {
		this.m_OpenRq = false;
		this.m_CloseRq = true;
	}

	/// <summary>
	/// 閉じているか
	/// </summary>
	public bool IsClose() {
		// アニメ遷移中は次の状態に変化するタイミングが不明のため閉じているかは特定出来ない
		if ( this.m_Animator.IsInTransition(0) ) {
			return false;
		}

		// 遷移中では無い場合
		if ( this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		this.m_Animator.SetTrigger ("Close");
	}
}
