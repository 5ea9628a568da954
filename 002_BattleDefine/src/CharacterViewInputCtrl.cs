/*
 * Turns pointer, touch and scroll events on a UI Image into a normalized move vector, a per-event
 * scale value, and single-click and double-click callbacks. Init must run first, because it caches
 * the Image and RectTransform that every handler uses. OnPointerDown records the start positions
 * and the pinch length. OnDrag and OnScroll convert later positions into canvas-local deltas
 * divided by the canvas's shorter side. Update runs two timers: one fires a deferred single click
 * when no second click arrives in time, and the other sends a zero move vector when a held drag
 * stops producing events. While the optional message view is open, drags and scrolls are ignored
 * and clicks go straight to the click callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterViewInputCtrl : MonoBehaviour, IDragHandler ,IPointerDownHandler, IPointerUpHandler,IPointerClickHandler,IScrollHandler{
	private Image m_Image;		// 画像
	public RectTransform m_RectTransform;
	/// <summary>
	/// Shorter side of the rect multiplied by the matching localScale axis; every move and scale
	/// offset is divided by it, so 1.0 means one full short side.
	/// </summary>
	public float m_minSize;

	public Vector2 m_inputVector;

	private const float MAX_SCALE = 10f;

    /// <summary>
    /// Scale value from the latest event only, not a running total; SetScale overwrites it and
    /// pointer down and up reset it to 0.
    /// </summary>
    public float m_Scale;

	public Vector3 m_CanvasCenterPos;

	public Vector3 m_ScaleCanvasPos;
	public Vector3 m_ScaleVec;
	public Vector3 m_0To1Vec;

	/// <summary>
	/// Distance between the two pointers at the previous event, used by OnDrag to get a relative
	/// change per event.
	/// </summary>
	private float m_PinchLength;

	private const float DOUBLE_CLICK_DELAY_TIME = 0.200f;
	private bool m_OneClick = false;
	private float m_ClickTime = 0f;

	public bool m_OnDrag{ get; private set; }
	private float m_DragTime = 0f;

	private const int MODE_MOVE = 0;
	private const int MODE_SCALE = 1;
	private int m_Inputmode;
	public Vector3[] m_inputBeginPosition = new Vector3[2];
	public Vector3[] m_inputBeginCanvasPosition = new Vector3[2];
	public Vector3[] m_inputDragPosition = new Vector3[2];
	public Vector3[] m_inputDragCanvasPosition = new Vector3[2];
	public Vector3[] m_inputMoveCanvasPosition = new Vector3[2];
	public Vector3[] m_inputOldCanvasPosition = new Vector3[2];

	private System.Action<PointerEventData> m_ClickCallback;
	private System.Action m_DoubleClickCallback;
	private System.Action<PointerEventData> m_PointerUpCallback;
	private System.Action<Vector2> m_MoveCallback;
	private System.Action<float> m_ScaleCallback;
	/// <summary>
	/// Event of the first click, kept so Update can pass it to the click callback when the
	/// double-click window expires.
	/// </summary>
	private PointerEventData m_PointEventData;

	BaseDebug m_BaseDebug = new BaseDebug();

	private AdventureMessageCtrl m_CharacterViewMessageCtrl;
	/// <summary>
	/// With no view passed to Init, this is always false, so every click uses the double-click
	/// logic.
	/// </summary>
	private bool IsMessageOpen()
	{
		return m_CharacterViewMessageCtrl != null && m_CharacterViewMessageCtrl.mfIsOpen();
	}

	public void Init(AdventureMessageCtrl view = null)
	{
		m_Image = GetComponent<Image> ();

		m_CharacterViewMessageCtrl = view;

		for ( int i = 0; i < 2; i++ ) {
			m_inputBeginPosition[i] = Vector3.zero;
			m_inputBeginCanvasPosition[i] = Vector3.zero;
			m_inputDragPosition[i] = Vector3.zero;
			m_inputDragCanvasPosition[i] = Vector3.zero;
			m_inputMoveCanvasPosition[i] = Vector3.zero;
			m_inputOldCanvasPosition[i] = Vector3.zero;
		}

		m_inputVector = Vector3.zero;
		m_CanvasCenterPos = Vector3.zero;

		m_RectTransform = GetComponent<RectTransform> ();
		GetCanvasValue ();

		m_OneClick = false;
		m_ClickTime = 0f;

		m_OnDrag = false;
		m_DragTime = 0f;

		m_Scale = 0;
		m_ScaleCanvasPos = Vector3.zero;
		m_0To1Vec = Vector3.zero;

		m_BaseDebug.on = false;
	}

	public void SetClickCallback(System.Action<PointerEventData> callback)
	{
		m_ClickCallback = callback;
	}

	public void SetDoubleClickCallback(System.Action callback)
	{
		m_DoubleClickCallback = callback;
	}

	public void SetPointerUpCallback(System.Action<PointerEventData> callback)
	{
		m_PointerUpCallback = callback;
	}

	public void SetMoveCallback(System.Action<Vector2> callback)
	{
		m_MoveCallback = callback;
	}

	public void SetScaleCallback(System.Action<float> callback)
	{
		m_ScaleCallback = callback;
	}

	/// <summary>
	/// The stored center is half the width to the right and half the height down, which matches the
	/// rect's center when its pivot is at the top-left. Example: a 800x600 rect at scale 1 gives
	/// m_minSize 600 and a center of (400, -300).
	/// </summary>
	public void GetCanvasValue()
	{
		if ( m_RectTransform.rect.width > m_RectTransform.rect.height ) {
			m_minSize = m_RectTransform.rect.height * m_RectTransform.localScale.y;
		}
		else {
			m_minSize =  m_RectTransform.rect.width * m_RectTransform.localScale.x;
		}
		m_CanvasCenterPos.x = m_RectTransform.rect.width * 0.5f;
		m_CanvasCenterPos.y = m_RectTransform.rect.height * -0.5f;
	}

	private void Update()
	{
		// m_ClickTime only counts up while a first click waits. Once it passes 0.2 s, the stored
		// event goes to the click callback and the wait ends.
		if (m_OneClick == true) {
			// シングル歌ダブルのチェック中
			if (m_ClickTime > DOUBLE_CLICK_DELAY_TIME) {
				// タイムアウト.シングルクリック
				if (m_ClickCallback != null && m_PointEventData != null) {
					m_ClickCallback(m_PointEventData);
				}
				m_OneClick = false;
				m_ClickTime = 0f;
			}
			m_ClickTime += Time.deltaTime;
		}

		// OnDrag sets m_DragTime back to 0 on every event, so exceeding one frame's delta means at
		// least a frame passed with no drag event.
		if (m_OnDrag == true) {
			if (m_DragTime > Time.deltaTime) {
				// OnDragが来ているがタップしっぱなしで移動してない時はOnDragで値が飛んでくるのでここでゼロに
				m_inputVector = Vector2.zero;
				if (m_MoveCallback != null) {
					m_MoveCallback(m_inputVector);
				}
				m_BaseDebug.Log("NonDragMove");

			}
			m_DragTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Samples the device input directly rather than the event data. Two or more touches set scale
	/// mode; one touch, or the mouse, uses the same point for both slots.
	/// </summary>
	public void OnPointerDown(PointerEventData e)
	{
		GetCanvasValue ();

		m_Scale = 0f;
		if ( Input.touchCount == 1 ) {
			m_inputBeginPosition[0].x = Input.touches[0].position.x;
			m_inputBeginPosition[0].y = Input.touches[0].position.y;

			m_inputBeginPosition[1].x = Input.touches[0].position.x;
			m_inputBeginPosition[1].y = Input.touches[0].position.y;

			m_Inputmode = MODE_MOVE;
		}
		else if ( Input.touchCount >= 2 ) {
			m_inputBeginPosition[0].x = Input.touches[0].position.x;
			m_inputBeginPosition[0].y = Input.touches[0].position.y;

			m_inputBeginPosition[1].x = Input.touches[1].position.x;
			m_inputBeginPosition[1].y = Input.touches[1].position.y;

			m_Inputmode = MODE_SCALE;
		}
		else {
			m_inputBeginPosition[0].x = Input.mousePosition.x;
			m_inputBeginPosition[0].y = Input.mousePosition.y;

			m_inputBeginPosition[1].x = Input.mousePosition.x;
			m_inputBeginPosition[1].y = Input.mousePosition.y;
		}

		for ( int i = 0; i < 2; i++ ) {
			m_inputBeginCanvasPosition[i] = m_RectTransform.InverseTransformPoint(m_inputBeginPosition[i]);
			m_inputOldCanvasPosition[i] = m_inputBeginCanvasPosition[i];
		}

		m_inputVector = Vector3.zero;
		// Halving the vector between the two pointers gives the pinch midpoint. m_ScaleVec is that
		// midpoint's offset from the canvas center in short-side units: with m_minSize 600 and
		// center (400, -300), a midpoint of (700, -300) gives x = 0.5.
		m_0To1Vec = m_inputBeginCanvasPosition[1] - m_inputBeginCanvasPosition[0];
		m_PinchLength = m_0To1Vec.magnitude;
		m_0To1Vec *= 0.5f;
		m_ScaleCanvasPos = m_inputBeginCanvasPosition[0] + m_0To1Vec;

		m_ScaleVec.x = ( m_ScaleCanvasPos.x - m_CanvasCenterPos.x ) / m_minSize;
		m_ScaleVec.y = ( m_ScaleCanvasPos.y - m_CanvasCenterPos.y ) / m_minSize;
	}

	/// <summary>
	/// m_OnDrag is not cleared here. The click that follows a drag's release clears it instead, so
	/// that click is swallowed.
	/// </summary>
	public void OnPointerUp(PointerEventData e)
	{
		GetCanvasValue ();

		m_Scale = 0f;
		m_inputVector = Vector3.zero;
		m_DragTime = 0;

        if (m_PointerUpCallback != null)
        {
            m_PointerUpCallback(e);
        }
    }

	public void OnPointerClick(PointerEventData e)
	{
        // The first click after a drag only clears the drag flag, so ending a drag never counts as
        // a click.
        if(m_OnDrag)
        {
            m_OnDrag = false;
            return;
        }

		m_BaseDebug.Log("OnClick1");

		int touch_cnt = Input.touchCount;
		if ( !Input.multiTouchEnabled ) {
			// マルチタッチ出来ないデバイスはタッチをＭＡＸ１にします
			if ( touch_cnt > 1 ) {
				touch_cnt = 1;
			}
		}
			
		if ( touch_cnt == 1 ) { 
			// シングルタッチ
			m_BaseDebug.Log("OnClick2");

			// メッセージ画面出てたら即クリックコールバックを呼ぶ
			if (IsMessageOpen())
			{
				if (m_ClickCallback != null)
				{
					m_ClickCallback(e);
				}

				m_OneClick = false;
				m_ClickTime = 0f;


			}
			else
			{
				// 会話中以外のクリック
				// dobule click 制御
				if (m_OneClick == false) {
					// クリックの受け付け開始
					m_PointEventData = e;
					m_OneClick = true;
				}
				else {
					// ダブルクリック
					if (m_ClickTime < DOUBLE_CLICK_DELAY_TIME) {
						if (m_DoubleClickCallback != null) {
							m_DoubleClickCallback();
						}
					}
					m_OneClick = false;
					m_ClickTime = 0f;
				}
			}

			m_inputBeginPosition[0].x = Input.touches[0].position.x;
			m_inputBeginPosition[0].y = Input.touches[0].position.y;
			m_inputBeginPosition[1].x = Input.touches[0].position.x;
			m_inputBeginPosition[1].y = Input.touches[0].position.y;

			m_Inputmode = MODE_MOVE;
		}
		else if ( touch_cnt >= 2 ) {
			// ２本タッチ
			m_BaseDebug.Log("OnClick3");
			m_OneClick = false;
			m_ClickTime = 0f;

			m_inputBeginPosition[0].x = Input.touches[0].position.x;
			m_inputBeginPosition[0].y = Input.touches[0].position.y;
			m_inputBeginPosition[1].x = Input.touches[1].position.x;
			m_inputBeginPosition[1].y = Input.touches[1].position.y;

			m_Inputmode = MODE_SCALE;
		}
		else {
			m_BaseDebug.Log("OnClick4");
			//マウスクリック
			if (IsMessageOpen())
			{
				if (m_ClickCallback != null)
				{
					m_ClickCallback(e);
				}

				m_OneClick = false;
				m_ClickTime = 0f;
			}else {
				// 会話中以外のクリック
				// dobule click 制御
				if (m_OneClick == false) {
					// クリックの受け付け開始
					m_BaseDebug.Log("OnClick5");
					m_PointEventData = e;
					m_OneClick = true;
				}else {
					// ダブルクリック
					if (m_ClickTime < DOUBLE_CLICK_DELAY_TIME && m_DoubleClickCallback != null) {
						m_BaseDebug.Log("OnClick6");
						m_DoubleClickCallback();
					}
					m_OneClick = false;
					m_ClickTime = 0f;
				}
			}

			m_inputBeginPosition[0].x = Input.mousePosition.x;
			m_inputBeginPosition[0].y = Input.mousePosition.y;
			m_inputBeginPosition[1].x = Input.mousePosition.x;
			m_inputBeginPosition[1].y = Input.mousePosition.y;

		}

		// Converts the last drag positions to canvas space and stores them as the old positions,
		// so the next OnDrag delta is measured from there.
		for ( int i = 0; i < 2; i++ ) {
			m_inputDragCanvasPosition[i] = m_RectTransform.InverseTransformPoint(m_inputDragPosition[i]);
			m_inputMoveCanvasPosition[i] = m_inputDragCanvasPosition[i] - m_inputOldCanvasPosition[i];
			m_inputOldCanvasPosition[i] = m_inputDragCanvasPosition[i];
		}

	}

	public void OnDrag(PointerEventData e)
	{
		if (IsMessageOpen())
		{
			return;
		}

		GetCanvasValue ();
		m_DragTime = 0;


		if ( Input.touchCount == 1 ) {
			m_inputDragPosition[0].x = Input.touches[0].position.x;
			m_inputDragPosition[0].y = Input.touches[0].position.y;

			m_inputDragPosition[1].x = Input.touches[0].position.x;
			m_inputDragPosition[1].y = Input.touches[0].position.y;

			m_Inputmode = MODE_MOVE;
		}
		else if ( Input.touchCount >= 2 ) {
			m_inputDragPosition[0].x = Input.touches[0].position.x;
			m_inputDragPosition[0].y = Input.touches[0].position.y;

			m_inputDragPosition[1].x = Input.touches[1].position.x;
			m_inputDragPosition[1].y = Input.touches[1].position.y;

			m_Inputmode = MODE_SCALE;
		}
		else {
			m_inputDragPosition[0].x = Input.mousePosition.x;
			m_inputDragPosition[0].y = Input.mousePosition.y;

			m_inputDragPosition[1].x = Input.mousePosition.x;
			m_inputDragPosition[1].y = Input.mousePosition.y;

			m_Inputmode = MODE_MOVE;
		}

		for ( int i = 0; i < 2; i++ ) {
			m_inputDragCanvasPosition[i] = m_RectTransform.InverseTransformPoint(m_inputDragPosition[i]);
			m_inputMoveCanvasPosition[i] = m_inputDragCanvasPosition[i] - m_inputOldCanvasPosition[i];
			m_inputOldCanvasPosition[i] = m_inputDragCanvasPosition[i];
		}

		// Example: a 30-unit horizontal move of the first pointer with m_minSize 600 gives an x of
		// 0.05.
		m_inputVector.x = m_inputMoveCanvasPosition[0].x / m_minSize;
		m_inputVector.y = m_inputMoveCanvasPosition[0].y / m_minSize;
		// A single event must move at least 10 canvas units, or two touches must be down, before
		// the gesture is marked as a drag.
		if ( m_inputMoveCanvasPosition[0].magnitude >= 10.0f ) {
			m_OnDrag = true;
		}

		if ( Input.touchCount >= 2 ) {
			m_OnDrag = true;
			m_Inputmode = MODE_SCALE;
		}

		// The else branch also runs in move mode when no move callback is set, so the pinch math
		// and the scale callback still run.
		if ( m_Inputmode == MODE_MOVE && m_MoveCallback != null ) {
			m_MoveCallback(m_inputVector);
		}
		else {

			m_0To1Vec = m_inputDragCanvasPosition[1] - m_inputDragCanvasPosition[0];

			// The 1.0 floor skips the ratio when the previous length is near zero, as it is after
			// a one-pointer press where both slots hold the same point.
			if ( m_PinchLength >= 1.0f ) {

				// Relative change, halved. Example: going from 200 to 220 gives 1 - 1.1 = -0.1, so
				// SetScale(-0.05). Spreading the fingers gives negative values and pinching them
				// together gives positive ones.
				float scale = 1f - m_0To1Vec.magnitude / m_PinchLength;

				SetScale(scale * 0.5f);
			}
			// Storing the current length makes the next event measure its change against this one,
			// not against the press.
			m_PinchLength = m_0To1Vec.magnitude;

			if ( m_ScaleCallback != null ) {
				m_ScaleCallback(m_Scale);
			}

		}


	}

	public void OnScroll(PointerEventData e)
	{
		if (IsMessageOpen())
		{
			return;
		}

		GetCanvasValue ();

		m_inputDragPosition[0].x = Input.mousePosition.x;
		m_inputDragPosition[0].y = Input.mousePosition.y;

		// The zoom anchor is the mouse position in canvas space, offset from the center in
		// short-side units as in OnPointerDown.
		m_ScaleCanvasPos.x = m_RectTransform.InverseTransformPoint(m_inputDragPosition[0]).x;
		m_ScaleCanvasPos.y = m_RectTransform.InverseTransformPoint(m_inputDragPosition[0]).y;

		m_ScaleVec.x = ( m_ScaleCanvasPos.x - m_CanvasCenterPos.x ) / m_minSize;
		m_ScaleVec.y = ( m_ScaleCanvasPos.y - m_CanvasCenterPos.y ) / m_minSize;

		// One scroll step (delta y = 1) gives a scale of 0.05.
		SetScale(e.scrollDelta.y * 0.05f);

		if ( m_ScaleCallback != null ) {
			m_ScaleCallback(m_Scale);
		}

	}

	/// <summary>
	/// Only the upper bound is enforced; values below zero pass through unchanged.
	/// </summary>
	public void SetScale(float org_scale)
	{
		// スケールはスクロールで値をもらうかもしれないのでここで上限を１０に制限します
		m_Scale = org_scale;
		if (m_Scale >= MAX_SCALE) {
			m_Scale = MAX_SCALE;
		}
	}

	/// <summary>
	/// Open and Close switch raycastTarget, which decides whether the Image receives any of the
	/// pointer events above; IsTouchable reports that state.
	/// </summary>
	public void Open()
	{
		m_Image.raycastTarget = true;
	}

	public void Close()
	{
		m_Image.raycastTarget = false;
	}

	public bool IsTouchable()
	{
		return m_Image.raycastTarget;
	}
		
}
