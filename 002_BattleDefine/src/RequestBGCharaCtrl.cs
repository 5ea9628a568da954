using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the portrait's open/close animation; requests are held until the animator is idle in the
/// opposite loop state.
/// </summary>
public class RequestBGCharaCtrl : MonoBehaviour {
	#region UI
	/// <summary>
	/// 立ち絵
	/// </summary>
	[SerializeField]
	private Image m_CharaImage;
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
	/// 立ち絵が読み込み完了したか
	/// </summary>
	private bool m_IsLoaded = false;
	#endregion

	#region Cache
	/// <summary>
	/// 立ち絵テクスチャ
	/// </summary>
	private Texture2D m_Texture = null;
	#endregion

	#region Get/Set
	/// <summary>
	/// 立ち絵が読み込み完了したか
	/// </summary>
	public bool IsLoadComplete {
		get { return this.m_IsLoaded; }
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
		this.m_CharaImage.sprite = null;
		this.m_Texture = null;
	}

	/// <summary>
	/// Unity method
	/// </summary>
	void OnDestroy() {
		this.AllDestroyGameObjectAndCtrl();
	}
	#endregion

	/// <summary>
	/// ポートレートリクエスト
	/// </summary>
	/// <param name="chara_id">キャラID</param>
	public void MakeCharaImageRq(string chara_id)
	{
		this.m_IsLoaded = false;
		if (string.IsNullOrEmpty(chara_id)) {
		}
		else {
			// An empty id leaves m_IsLoaded false, so IsLoadComplete stays false until a later
			// request loads.
			ResourceUtil.LoadBustupCharaImage(chara_id, LoadCompleteCallback);
		}
	}

	/// <summary>
	/// 立ち絵読み込みを受け取る
	/// </summary>
	private void LoadCompleteCallback(Texture2D tex)
	{
		this.m_Texture = tex;
		this.SetCharaImage();
		// The flag is set only after the sprite is assigned, so callers polling IsLoadComplete see
		// the image in place.
		this.m_IsLoaded = true;
	}

	/// <summary>
	/// 立ち絵をセットする
	/// </summary>
	public void SetCharaImage()
	{
		// Throws if no texture has been loaded yet, since m_Texture is dereferenced for its size.
		this.m_CharaImage.sprite = Sprite.Create(this.m_Texture, new Rect(0f, 0f, this.m_Texture.width, this.m_Texture.height), Vector2.zero);
	}

	/// <summary>
	/// Unity method
	/// </summary>
	void Update() {
		// 開くリクエスト時、待機中アニメーションに切り替わっている
		if (this.m_OpenRq && this.IsClose()) {
			// The trigger is sent only from CloseLoop outside a transition, so a trigger never
			// queues mid-animation.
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
		// Open and close requests are exclusive; the latest call wins.
		this.m_CloseRq = false;
	}

	/// <summary>
	/// 開いているか
	/// </summary>
	public bool IsOpen() {
		// アニメ遷移中は次の状態に変化するタイミングが不明のため開いているかは特定出来ない
		if ( this.m_Animator.IsInTransition(0) ) {
			// During a transition the target state is not yet current, so neither IsOpen nor
			// IsClose reports true.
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
