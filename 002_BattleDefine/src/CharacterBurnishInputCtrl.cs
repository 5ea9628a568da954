/*
 * Turns pointer events on one UI element into callbacks for three modes: message skip, dusting
 * taps and wipe drags. Init must run before any event, because it finds the parent Canvas and the
 * object named "EventSystem" and measures the element's shorter side. OnPointerDown records a
 * start point in local space. OnDrag then measures movement per event and fires the drag callback
 * on sharp reversals. OnPointerClick and OnPointerUp gate clicks and end wipes, while Update
 * clears the click flag after a short span so repeated clicks are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 図鑑キャラ強化演出：入力制御クラス
/// </summary>
public class CharacterBurnishInputCtrl : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	// メインCanvas
	private Canvas m_MainCanvas;

	// イベントシステム
	private EventSystem m_EventSystem;

	// 入力対象となるオブジェクトのRectTransform
	public RectTransform m_RectTransform;

	// 一番小さい辺の大きさを入れておくフィールド（入力の基準値として使うため）
	public float m_minSize;

	// 入力値が始まったときの一時変数
	public Vector3 m_inputBeginPosition;
	/// <summary>
	/// Local-space copy of the press point, produced by InverseTransformPoint on the screen
	/// coordinates.
	/// </summary>
	public Vector3 m_inputBeginCanvasPosition;

	// 入力値が進んだときの一時変数
	public Vector3 m_inputDragPosition;
	/// <summary>
	/// Local-space copy of the latest drag point; OnDrag measures movement from it.
	/// </summary>
	public Vector3 m_inputDragCanvasPosition;

	// 入力値が動いた量を計算して格納しておいく用の一時変数
	public Vector3 m_inputMoveCanvasPosition;
	/// <summary>
	/// Previous drag point in local space, so each OnDrag measures movement since the last event
	/// rather than since the press.
	/// </summary>
	public Vector3 m_inputOldCanvasPosition;
	/// <summary>
	/// Per-event movement divided by m_minSize; e.g. a 30-unit move on an element whose shorter
	/// side is 600 gives 0.05.
	/// </summary>
	private Vector2 m_inputVector;

	// 風化ワイプ入力用
	public static readonly Vector3 WIPE_VECTOR = Vector3.Normalize(new Vector3(100f, 36f, 0f));

	/// <summary>ページをめくるモード</summary>
	public const int MODE_MESSAGE_SKIP = 0;
	/// <summary>はたく入力のモード</summary>
	public const int MODE_DUSTING = 1;
	/// <summary>風化ワイプ入力のモード</summary>
	public const int MODE_WIPE = 2;
	/// <summary>
	/// Chooses which branch runs in click and drag handling, and which target name IsTouchedImage
	/// accepts.
	/// </summary>
	private int m_Inputmode = MODE_MESSAGE_SKIP;

	/// <summary>クリック後の経過時間</summary>
	private float m_ElapseClickTime = 0.0f;
	/// <summary>
	/// Seconds after an accepted click during which further clicks are dropped; Update adds up
	/// smoothDeltaTime against it.
	/// </summary>
	private const float CLICK_SPAN = 0.03f;

	/// <summary>外部から渡されるコールバック関数（クリック）</summary>
	private System.Action<Vector2> m_ClickCallback;
	/// <summary>外部から渡されるコールバック関数（ドラッグ）</summary>
	private System.Action<float> m_DragCallback;

	/// <summary>
	/// Compared against the names of raycast hits in IsTouchedImage; being serialized, they can be
	/// changed per instance.
	/// </summary>
	[SerializeField] string DUSTING_TARGET_NAME = "BurnishInputImage";
	[SerializeField] string WIPE_TARGET_NAME = "PaperFrontImage";
	/// <summary>
	/// Set by a wipe click or drag that hits the target; OnPointerUp only sends the wipe-release
	/// callback while it is true.
	/// </summary>
	private bool m_Dragable = true;
	/// <summary>
	/// True from an accepted click until CLICK_SPAN has passed.
	/// </summary>
	public bool m_OnClick { get; private set; }
	/// <summary>
	/// True while a drag is in progress; a click or release clears it.
	/// </summary>
	public bool m_OnDrag { get; private set; }

	//--------------------------------
	//	初期化
	//--------------------------------
	public void Init()
	{
		//	メインCanvas。Canvasが子オブジェクトにあるときは、親からとってくる
		m_MainCanvas = GetComponentInParent<Canvas>();
		//	EventSystemは生成されてから使い回しされるため、
		//	名前で探索して取得する
		GameObject aGameObj = GameObject.Find("EventSystem");
		//	コンポーネント取得
		m_EventSystem = aGameObj.GetComponent<EventSystem>();
		//	RectTransformをスロットに取ってくる
		m_RectTransform = GetComponent<RectTransform>();
		//	画面サイズを取得
		GetCanvasValue();
		//	始点終点
		m_inputBeginPosition = Vector3.zero;
		m_inputBeginCanvasPosition = Vector3.zero;
		m_inputDragPosition = Vector3.zero;
		m_inputDragCanvasPosition = Vector3.zero;
		//	移動量
		m_inputMoveCanvasPosition = Vector3.zero;
		m_inputOldCanvasPosition = Vector3.zero;
		m_inputVector = Vector2.zero;
	}

	/// <summary>
	/// 入力モードを更新する
	/// </summary>
	public void SetInputMode(int mode)
	{
		m_Inputmode = mode;
	}

	/// <summary>
	/// クリックイベント用のコールバック関数を登録する
	/// </summary>
	public void SetClickCallback(System.Action<Vector2> callback)
	{
		m_ClickCallback = callback;
	}

	/// <summary>
	/// スワイプイベント用のコールバック関数を登録する
	/// </summary>
	public void SetSwipeCallback(System.Action<float> callback)
	{
		m_DragCallback = callback;
	}

	/// <summary>
	/// CanvasのRectTransformの情報を取得する
	/// </summary>
	public void GetCanvasValue()
	{
		//	一番小さい辺の値を取得する
		if (m_RectTransform.rect.width > m_RectTransform.rect.height ) {
			// The shorter side, scaled by the matching localScale axis; e.g. 800x600 at scale 1
			// gives 600. When width equals height, width is used.
			m_minSize = m_RectTransform.rect.height * m_RectTransform.localScale.y;
		} else {
			m_minSize = m_RectTransform.rect.width * m_RectTransform.localScale.x;
		}
	}

	void Update()
	{
		// 連続でクリックが発生しないように一定間隔をあける
		if (m_OnClick)
		{
			// At about 60 fps each frame adds roughly 0.0167, so the flag clears on the second
			// frame (0.033 > 0.03).
			m_ElapseClickTime += Time.smoothDeltaTime;
			if (m_ElapseClickTime > CLICK_SPAN)
			{
				m_OnClick = false;
				m_ElapseClickTime = 0.0f;
			}
		}
	}

	////////////////////////////////
	//	入力イベント
	//	ドラッグ開始時、ドラッグ中、ドラッグ終了時
	////////////////////////////////

	//--------------------------------
	//	ドラッグ開始イベント
	//--------------------------------
	public void OnPointerDown( PointerEventData e )
	{
		//	Canvas情報更新
		GetCanvasValue();
		//	ドラッグした時の継続入力情報が変化しないように
		//	ここだけはローカル情報で欲しい
		//	Canvasのローカル座標に変換
		if (Input.touchCount > 0) {
			// Uses the first touch when any touch exists, otherwise the mouse. Only x and y are
			// written, so z keeps the zero set in Init.
			m_inputBeginPosition.x = Input.touches[0].position.x;
			m_inputBeginPosition.y = Input.touches[0].position.y;
		} else {
			m_inputBeginPosition.x = Input.mousePosition.x;
			m_inputBeginPosition.y = Input.mousePosition.y;
		}
		// Seeding the old position with the press point makes the first OnDrag measure from where
		// the press began.
		m_inputBeginCanvasPosition =  m_RectTransform.InverseTransformPoint( m_inputBeginPosition );
		m_inputOldCanvasPosition = m_inputBeginCanvasPosition;
		m_inputVector = Vector2.zero;
	}

	//--------------------------------
	//	クリックイベント
	//--------------------------------
	public void OnPointerClick( PointerEventData e )
	{
		// A click ends the drag state even when the click itself is then ignored by the throttle.
		m_OnDrag = false;
		if (m_OnClick)
		{
			return;
		}
		m_OnClick = true;

		if (Input.touchCount > 0) {
			m_inputBeginPosition.x = Input.touches[0].position.x;
			m_inputBeginPosition.y = Input.touches[0].position.y;
		} else {
			m_inputBeginPosition.x = Input.mousePosition.x;
			m_inputBeginPosition.y = Input.mousePosition.y;
		}

		// In dusting mode, only a hit on the dusting target fires the callback, and it passes the
		// point converted to local space.
		if (m_Inputmode == MODE_DUSTING)
		{
			// はたくとき
			// 判定対象かどうかを判定
			if (IsTouchedImage(e))
			{
				Vector2 targetPosition = GetTargetPositionByCameraMode(m_inputBeginPosition);
				if (m_ClickCallback != null)
				{
					m_ClickCallback(targetPosition);
				}
			}
		}
		else if (m_Inputmode == MODE_WIPE)
		{
			// 風化ワイプのとき
			if (!IsTouchedImage(e))
			{
				// A wipe click off the target blocks the release callback until a later drag or
				// click hits the target again.
				m_Dragable = false;
				return;
			}
			m_Dragable = true;
		}

		// Message skip passes the raw screen position, unconverted; the other modes never reach
		// this call.
		if (m_Inputmode == MODE_MESSAGE_SKIP && m_ClickCallback != null)
		{
			// メッセージスキップ
			m_ClickCallback(m_inputBeginPosition);
		}
	}

	//--------------------------------
	//	ドラッグ中イベント
	//--------------------------------
	public void OnDrag( PointerEventData e )
	{
		//	ここでもCanvas情報を最新の状態に
		GetCanvasValue();
		// Reads the touch only when exactly one finger is down; with two or more touches it reads
		// the mouse position instead.
		if (Input.touchCount == 1) {
			m_inputDragPosition.x = Input.touches[0].position.x;
			m_inputDragPosition.y = Input.touches[0].position.y;
		} else {
			m_inputDragPosition.x = Input.mousePosition.x;
			m_inputDragPosition.y = Input.mousePosition.y;
		}
		//	Canvasのローカル座標に変換
		m_inputDragCanvasPosition = m_RectTransform.InverseTransformPoint( m_inputDragPosition );
		//	Drag開始座標-Dragmoveのキャンバス座標を取る
		//	初回呼び出し時は増減方向等が計算できないので移動量一時変数の値を記憶しておく

		Vector3 aOldInputMove = m_inputMoveCanvasPosition;
		// Movement since the previous event; the previous step stays in aOldInputMove for the
		// reversal test below.
		m_inputMoveCanvasPosition = m_inputDragCanvasPosition - m_inputOldCanvasPosition;
		m_inputOldCanvasPosition = m_inputDragCanvasPosition;
		//	その移動量を、一番小さい辺の基準値で除算して入力値に直す
		m_inputVector.x = m_inputMoveCanvasPosition.x / m_minSize;
		m_inputVector.y = m_inputMoveCanvasPosition.y / m_minSize;

		// Set before the target check, so a drag off the target still counts as dragging.
		m_OnDrag = true;
		if (m_Inputmode != MODE_MESSAGE_SKIP)
		{
			// はたく or 風化ワイプのとき
			// 判定対象かどうかを判定
			if (!IsTouchedImage(e))
			{
				// In dusting and wipe modes, drags off the target skip the swipe check, although
				// the movement fields are already updated.
				return;
			}
			m_Dragable = true;
		}

		// スワイプ
		if (Vector3.Dot(aOldInputMove, m_inputMoveCanvasPosition) < 0 && 50.0f <= m_inputMoveCanvasPosition.magnitude)
		{
			// Fires only when this step points against the previous one (negative dot product) and
			// is at least 50 local units long; e.g. previous (40,0) and current (-60,0) give a dot
			// of -2400 and a magnitude of 60, so the callback receives 60.
			if (m_DragCallback != null)
			{
				m_DragCallback(m_inputMoveCanvasPosition.magnitude);
			}
		}
	}

	//--------------------------------
	//	ドラッグ終了イベント
	//--------------------------------
	public void OnPointerUp( PointerEventData e )
	{
		m_OnDrag = false;
		// Release matters only in wipe mode, and only after the target was hit.
		if (!m_Dragable || m_Inputmode != MODE_WIPE)
		{
			return;
		}

		// 風化ワイプのとき
		m_inputMoveCanvasPosition = Vector3.zero;
		if (m_DragCallback != null)
		{
			// A value of 0 tells the drag callback that the wipe finger was lifted.
			m_DragCallback(0f);
		}
	}

	/// <summary>
	/// Unityのバグで、Canvas.RenderMode = ScreenSpace-Overlay時にRectTransformUtility.ScreenPointToLocalPointInRectangle()で正しい結果が得られないので正しいかどうかを自分で判別
	/// </summary>
	private Vector2 GetTargetPositionByCameraMode(Vector3 pos)
	{
		// With ScreenSpaceCamera the screen point is mapped through Camera.main; any other render
		// mode applies InverseTransformPoint directly to the screen point.
		if (m_MainCanvas.renderMode == RenderMode.ScreenSpaceCamera)
		{
			Vector2 ret = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), pos, Camera.main, out ret);
			return ret;
		}
		else
		{
			return m_RectTransform.InverseTransformPoint(pos);
		}
	}

	/// <summary>
	/// 指定したオブジェクト上でタッチされたか
	/// </summary>
	private bool IsTouchedImage(PointerEventData eddata)
	{
		// Raycasts all UI under the pointer and skips this element's own object. Returns true on
		// the first hit whose name matches the current mode's target, so message-skip mode always
		// gives false.
		var raycastResults = new System.Collections.Generic.List<RaycastResult>();
		m_EventSystem.RaycastAll(eddata, raycastResults);
		foreach (var i in raycastResults)
		{
			if (i.gameObject.gameObject == this.gameObject)
			{
				continue;
			}

			if (m_Inputmode == MODE_DUSTING && i.gameObject.name == DUSTING_TARGET_NAME)
			{
				return true;
			}
			if (m_Inputmode == MODE_WIPE && i.gameObject.name == WIPE_TARGET_NAME)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ドラッグしている座標を取得する
	/// </summary>
	public Vector2 GetDragPosition()
	{
		// Converts the last recorded drag screen point with the same render-mode rule as click
		// positions.
		return GetTargetPositionByCameraMode(m_inputDragPosition);
	}
}
