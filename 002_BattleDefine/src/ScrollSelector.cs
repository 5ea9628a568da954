/*
 * Runs a paged ScrollRect: the content is snapped to evenly spaced pages, and the current page
 * index is kept for each axis. Init or InitWithInfiniteScroll must run first, because it sets the
 * page count, the page step and the first target. Dragging pauses the snapping. OnEndDrag then
 * either turns a quick swipe into a call to OnHorizontalNext or OnHorizontalPrev, or works out the
 * page from where the drag stopped. Update then eases normalizedPosition toward targetPosition,
 * snaps it there, refreshes the arrow buttons and fires the end callback. An optional timer also
 * advances the page with wrap-around while no drag is in progress.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ScrollViewを使ったセレクタ。
/// </summary>
public class ScrollSelector : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	#region Field

	////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////
	//!< SerializeField
	/////////////////////////////////////////////////////////

	[SerializeField]
	private ScrollRect m_ScrollRect;					//!< スクロールさせるスクロールビューを事前に InspectorタブにてATTACHしておきます。
	/// <summary>
	/// When false, UpdateIndexRateSnap decides the page; when true, UpdateIndexJustSnap does.
	/// </summary>
	[SerializeField]
	private bool m_IsJustSnap;							//!< スクロールの動きを止める際の挙動を指定。 true:現在スクロールしている要素にぴったり止まる / false:指でスクロールした距離で次の要素の方まで進んでいるならば、もう一つ次の要素に自動的に動かす
	[SerializeField]
	private float m_Smooth = 10f;						//!< スクロールにかかる時間を指定(数値が大きいほどキビキビ動く)
	[SerializeField]
	private float m_MaxDistanceStop = 0.009f;			//!< どの程度の距離以下になったら停止するかを指定
	[SerializeField]
	private float m_NeedMoveSizeRate = 0.2f;			//!< 指でスクロールした距離がどの程度(ページ1ページ分に対して)過ぎたら強制的に次のページに送るかを設定。 0.2f=20%
	[SerializeField]
	public bool m_IsUseTimerScroll;						//!< 一定時間で次のページに移動させるか
	[SerializeField]
	private float m_TimerScrollInterval = 15f;			//!< (m_IsUseTimerScroll が true の場合)一定時間で次のページに移動させるまでの時間
	/// <summary>
	/// m_TimerFlick starts counting in OnBeginDrag, so this limit is measured from the start of the
	/// drag.
	/// </summary>
	[SerializeField]
	private float m_TimerFlickMax = 0.5f;				//!< フリック早送りの際に受け付ける時間
	/// <summary>
	/// Flick compares this value with the horizontal gap between the press position and the release
	/// position, which are both pointer positions in screen pixels.
	/// </summary>
	[SerializeField]
	private float m_FlickDistanceMin = 0.2f;			//!< フリック早送りの際に受け付けるスワイプ距離

	////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////
	//!< メンバ
	/////////////////////////////////////////////////////////

	private int hIndex;									//!< 横配置スクロールバーのインデックス
	private int vIndex;									//!< 縦配置スクロールバーのインデックス
	/// <summary>
	/// In non-infinite mode, Prev and Next step from this index rather than from hIndex. It is set
	/// at drag start, when a scroll settles, by SetSrcHIndex and before a timer step.
	/// </summary>
	private int m_SrcHIndex;							//!< 遷移前横配置スクロールバーのインデックス
	private	int m_HorizontalIndex;						//!< 横配置の要素の数
	private int m_VerticalIndex;						//!< 縦配置の要素の数
	private float m_TimerScroll;						//!< m_IsUseTimerScroll が true の場合のスクロールタイマー
	private Vector2 targetPosition;						//!< 移動させるポジション
	/// <summary>
	/// The normalized step between two adjacent pages: with 5 pages it is 1/(5-1) = 0.25, so page 3
	/// sits at x = 0.75. It is 0 when there is only one page.
	/// </summary>
	private float hPerPage;								//!< 1ページ当たりの横サイズ
	private float vPerPage;								//!< 1ページ当たりの縦サイズ
	private bool dragging;								//!< ドラッグ中か
	private ButtonCtrl m_ArrowLeftButton;
	private ButtonCtrl m_ArrowRightButton;
	private float m_TimerFlick;							//!< フリック早送りの際に使用するタイマー
	private Vector2 m_StartPos;							//!< フリック早送りの際に使用するスワイプの開始位置
	private bool m_IsInfiniteScroll;					//!< InitWithInfiniteScroll() で生成されたならば、無限スクロールがON
	private Action m_CallbackStartMove;					//!< 移動開始時のコールバック
	private Action m_CallbackEndMove;					//!< 移動完了時のコールバック
	/// <summary>
	/// While true, OnHorizontalPrev and OnHorizontalNext return without doing anything.
	/// </summary>
	private bool m_IsMoving;							//!< 移動中
	private float m_ScrollLimitTime;					//!< 移動時の最大時間
	/// <summary>
	/// Once true, Update stops easing even if the target has not been reached. Prev, Next and
	/// OnEndDrag clear it again.
	/// </summary>
	private bool m_IsEndScrollTime;						//!< スクロール完了
	private BaseDebug m_BaseDebug = new BaseDebug();

	#endregion Field
	//--------------------------------------------------
	#region Property

	/// <summary>現在の横配置スクロールビューインデックスのGetter</summary>
	public int m_CurrentHorizontalIndex { get { return hIndex; } }
	/// <summary>現在の縦配置スクロールビューインデックスのGetter</summary>
	public int m_CurrentVerticalIndex { get { return vIndex; } }
	/// <summary>ドラッグ中か</summary>
	public bool IsDragging { get { return dragging; } }
	/// <summary>移動中</summary>
	public bool moving { get { return m_IsMoving; } }
	/// <summary>スクロール完了</summary>
	public bool isEndScrollTime { get { return m_IsEndScrollTime; } }

	#endregion Property
	//--------------------------------------------------
	#region Method

	/// <summary>
	/// 初期化処理。スクロールビューコンポーネントスクリプト等をスクリプト経由でInitialize(初期化)する場合はこちらから。
	/// </summary>
	/// <param name="a_HorizontalIndex">生成させた横スクロールビューコンポーネントの数</param>
	/// <param name="a_VerticalIndex">生成させた縦スクロールビューコンポーネントの数</param>
	/// <param name="a_InitHorizontalIndex">初期化時の横スクロールビューコンポーネントのIndex</param>
	/// <param name="a_InitVerticalIndex">初期化時の縦スクロールビューコンポーネントのIndex</param>
	public void Init( int a_HorizontalIndex,					///< 生成させた横スクロールビューコンポーネントの数
					  int a_VerticalIndex,						///< 生成させた縦スクロールビューコンポーネントの数
					  ButtonCtrl a_arrowL = null,
					  ButtonCtrl a_arrowR = null,
					  int a_InitHorizontalIndex = 0,			///< (default = 0) 初期化時の横スクロールビューコンポーネントのIndex
					  int a_InitVerticalIndex = 0 )				///< (default = 0) 初期化時の縦スクロールビューコンポーネントのIndex
	{
		// 各種変数初期化
		m_TimerScroll = 0.0f;
		m_StartPos = Vector2.zero;
		m_IsMoving = false;
		// スクロールビューコンポーネントのスクリプトから読み取れる横幅を初期化
		hIndex = a_InitHorizontalIndex;	// 横配置スクロールビューのIndexを初期化。
		vIndex = a_InitVerticalIndex;	// 縦配置スクロールビューのIndexを初期化。
		dragging = false;	// ドラッグ中か
		m_IsInfiniteScroll	= false;	// InitWithInfiniteScroll() で生成されたならば、無限スクロールがON

		// スクロールビュー上のタブの数を初期化
		m_HorizontalIndex	= a_HorizontalIndex;
		m_VerticalIndex		= a_VerticalIndex;
		m_SrcHIndex			= 0;
		// 1ページ当たりのサイズを取得
		// タブの数が1ならば、0で除算回避する
		hPerPage			= ( m_HorizontalIndex > 1 ? 1f / ( m_HorizontalIndex - 1 ) : 0f );
		vPerPage			= ( m_VerticalIndex > 1 ? 1f / ( m_VerticalIndex - 1 ) : 0f );
		// The position is applied at once here, so the view opens on the initial page with no
		// animation.
		targetPosition		= GetSnapPosition();		// 移動させるポジションを初期化
		m_ScrollRect.normalizedPosition = targetPosition;
		m_ArrowLeftButton = a_arrowL;
		m_ArrowRightButton = a_arrowR;
		UpdateArrow();
	}

	/// <summary>
	/// 初期化処理(無限スクロール専用)。
	/// </summary>
	/// <param name="a_HorizontalIndex">生成させた横スクロールビューコンポーネントの数</param>
	/// <param name="a_VerticalIndex">生成させた縦スクロールビューコンポーネントの数</param>
	/// <param name="a_InitHorizontalIndex">初期化時の横スクロールビューコンポーネントのIndex</param>
	/// <param name="a_InitVerticalIndex">初期化時の縦スクロールビューコンポーネントのIndex</param>
	public void InitWithInfiniteScroll( int a_HorizontalIndex,		///< 生成させた横スクロールビューコンポーネントの数
										int a_VerticalIndex,		///< 生成させた縦スクロールビューコンポーネントの数
										ButtonCtrl a_arrowL = null,
										ButtonCtrl a_arrowR = null,
										int a_InitHorizontalIndex = 0,	///< (default = 0) 初期化時の横スクロールビューコンポーネントのIndex
										int a_InitVerticalIndex = 0 )	///< (default = 0) 初期化時の縦スクロールビューコンポーネントのIndex
	{
		Init(	a_HorizontalIndex,
				a_VerticalIndex,
				a_arrowL,
				a_arrowR,
				a_InitHorizontalIndex,
				a_InitVerticalIndex	);
		// The flag is set after Init, because Init always clears it.
		m_IsInfiniteScroll	= true;
		// The arrows are refreshed again because Init's own call ran with infinite mode off, which
		// hides the arrow at either end.
		UpdateArrow();
	}

	/// <summary> ScrollRectの横スクロールが開始した際に呼ばれるコールバックをセット </summary>
	public void SetCallbackStartMove( Action callbackStartMove )
	{
		m_CallbackStartMove = callbackStartMove;
	}

	/// <summary> ScrollRectの横スクロールが完了した際に呼ばれるコールバックをセット </summary>
	public void SetCallbackEndMove( Action callbackEndMove )
	{
		m_CallbackEndMove = callbackEndMove;
	}

	/// <summary>
	/// 遷移前のインデックスをセットする
	/// </summary>
	public void SetSrcHIndex()
	{
		// Lets a caller rebase the next Prev/Next step on the page that is shown now.
		m_SrcHIndex = hIndex;
	}

	/// <summary>
	/// [Event] Awake メソッド
	/// </summary>
	private void Awake()
	{
		// Applies whatever targetPosition holds at this point; it stays at zero until Init assigns
		// it.
		m_ScrollRect.normalizedPosition = targetPosition;
	}
	
	/// <summary>
	/// [Event] Update メソッド
	/// </summary>
	public void Update()
	{

		// フリック早送りの際に使用。
		if( dragging )
		{
			m_TimerFlick += Time.deltaTime;
		}

		// ドラッグ中でない かつ 値が変わっているならば値を補完する
		if( !dragging && m_ScrollRect.normalizedPosition != targetPosition && !m_IsEndScrollTime )
		{
			// m_ScrollLimitTime is reset by Prev, Next and OnEndDrag, so it measures the time
			// since the last new target.
			m_ScrollLimitTime += Time.deltaTime;
			// For any nonzero m_Smooth, m_Smooth / m_Smooth is 1. Easing therefore gives up after
			// about one second, and the position is snapped on this frame.
			if (m_ScrollLimitTime > m_Smooth / m_Smooth)
			{
				m_IsEndScrollTime = true;
				m_IsMoving = false;
			}

			// スクロール先に向かって補完する
			m_ScrollRect.normalizedPosition = Vector2.Lerp( m_ScrollRect.normalizedPosition, targetPosition, m_Smooth * Time.deltaTime );

			// 移動距離が一定距離以下か
			if ( Vector2.Distance( m_ScrollRect.normalizedPosition, targetPosition ) < m_MaxDistanceStop
				|| m_IsEndScrollTime
				 )
			{
				// Settling updates m_SrcHIndex, so the next Prev or Next steps from the page that
				// was reached.
				m_IsEndScrollTime = true;
				// 誤差を許してスクロールを停止
				m_ScrollRect.normalizedPosition = targetPosition;

				m_SrcHIndex = hIndex;
				UpdateArrow();
				if (m_CallbackEndMove != null)
				{
					m_CallbackEndMove();
				}

				// スクロールタイマー初期化
				if( m_IsUseTimerScroll ) m_TimerScroll = 0.0f;

				m_IsMoving = false;
			}
		}
		
		// スクロールタイマーを使用するか
		if( m_IsUseTimerScroll && !dragging )
		{
			// The timer only counts while no drag is in progress.
			m_TimerScroll += Time.deltaTime;
			// ドラッグ中でない かつ インターバルを超えたかどうか
			if( m_TimerScroll >= m_TimerScrollInterval )
			{
				m_SrcHIndex = hIndex;
				// Passing true makes the last page wrap around to page 0.
				OnHorizontalNext( true );
				m_TimerScroll = 0.0f;
				// m_IsMoving is cleared straight after the timer step, so a manual Prev or Next is
				// not blocked during a timer-driven move.
				m_IsMoving = false;
			}
		}
	}
	
	/// <summary>
	/// 横スクロールビューインデックス戻す
	/// </summary>
	public void OnHorizontalPrev( bool a_IsLoop = false )	///< ループフラグ
	{
		if (m_IsMoving)
		{
			return;
		}

		if( !m_IsInfiniteScroll )
		{
			// Example with 4 pages and m_SrcHIndex = 0: without looping hIndex stays 0, and with
			// looping it becomes 3. With m_SrcHIndex = 2 it becomes 1.
			if( m_SrcHIndex <= 0 )
			{
				if( a_IsLoop )
				{
					hIndex = m_HorizontalIndex - 1;
				}
				else
				{
					hIndex = 0;
				}
			}
			else
			{
				hIndex = m_SrcHIndex - 1;
			}
		}
		else
		{
			// In infinite mode hIndex is not clamped, so it can go below 0.
			hIndex--;
		}

		m_BaseDebug.Log( "OnHorizontalPrev" );
		m_BaseDebug.Log( "m_SrcHIndex = " + m_SrcHIndex );
		m_BaseDebug.Log( "hIndex = " + hIndex );

		// 右にずらす
		targetPosition		= GetSnapPosition();	// 移動させるポジションを初期化
		dragging			= false;
		m_TimerScroll = 0;
		m_IsEndScrollTime = false;
		m_ScrollLimitTime = 0.0f;
		m_IsMoving = true;
		// If the page did not change, nothing is moving and the start callback is skipped.
		// targetPosition has still been reset to the snap point of that page.
		if (m_SrcHIndex == hIndex)
		{
			m_IsMoving = false;
			return;
		}

		if (m_CallbackStartMove != null)
		{
			m_CallbackStartMove();
		}
	}

	/// <summary>
	/// 横スクロールビューインデックスを進める
	/// </summary>
	public void OnHorizontalNext( bool a_IsLoop = false )	///< ループフラグ	
	{
		if (m_IsMoving)
		{
			return;
		}
		if( !m_IsInfiniteScroll )
		{
			// Example with 4 pages and m_SrcHIndex = 3: without looping hIndex stays 3, and with
			// looping it becomes 0. Otherwise the index is m_SrcHIndex + 1.
			if( m_SrcHIndex >= m_HorizontalIndex - 1 )
			{
				if( a_IsLoop )
				{
					hIndex = 0;
				}
				else
				{
					hIndex = m_HorizontalIndex - 1;
				}
			}
			else
			{
				hIndex = m_SrcHIndex + 1;
			}
		}
		else
		{
			hIndex++;
		}

		m_BaseDebug.Log( "OnHorizontalNext" );
		m_BaseDebug.Log( "m_SrcHIndex = " + m_SrcHIndex );
		m_BaseDebug.Log( "hIndex = " + hIndex );

		// 左にずらす
		targetPosition		= GetSnapPosition();	// 移動させるポジションを初期化
		dragging			= false;
		m_TimerScroll = 0;
		m_IsEndScrollTime = false;
		m_ScrollLimitTime = 0.0f;
		m_IsMoving = true;
		if (m_SrcHIndex == hIndex)
		{
			m_IsMoving = false;
			return;
		}

		if (m_CallbackStartMove != null)
		{
			m_CallbackStartMove();
		}
	}

	/// <summary>
	/// [Event] ドラッグ開始時の挙動。IBeginDragHandler をImplementメソッド
	/// </summary>
	/// <param name="eventData"></param>
	public void OnBeginDrag( PointerEventData eventData )
	{
		// Setting dragging pauses Update's easing and timer, so ScrollRect follows the finger
		// freely.
		dragging = true;
		m_SrcHIndex = hIndex;
		m_BaseDebug.Log( string.Format( "OnBeginDrag m_SrcHIndex = {0}, hIndex = {1}", m_SrcHIndex, hIndex ) );

		// フリック
		StartCheckFlick( eventData.pressPosition );
	}

	/// <summary>
	/// [Event] ドラッグ終了時の挙動。IEndDragHandler をImplementメソッド
	/// </summary>
	/// <param name="eventData"></param>
	public void OnEndDrag( PointerEventData eventData )
	{
		m_BaseDebug.Log( "OnEndDrag dragging = " + dragging );

		// The logic only runs if OnBeginDrag has marked a drag.
		if ( dragging )
		{	
			// フリックした場合は早送り
			bool bFlick = Flick( eventData.position.x );
			// スクロールした結果がターゲットの位置と異なっているか
			if( !bFlick && m_ScrollRect.normalizedPosition != targetPosition )
			{
				// インデックス確定
				UpdateIndex();
				// スワイプ終了時のポジションを、スワイプの挙動が終了したときのインデックスから移動させるポジションに変更させる。
				targetPosition = GetSnapPosition();
			}
		}
		// The timeout state is cleared so that Update eases again toward the target, including a
		// target that was left unchanged.
		dragging			= false;
		m_IsEndScrollTime = false;
		m_ScrollLimitTime = 0.0f;

		// スクロールタイマー初期化
		// ドラッグ中、タイマーを使用する場合、ゼロに初期化
		if( m_IsUseTimerScroll ) m_TimerScroll = 0.0f;
	}

	/// <summary>
	/// フリックの始点設定
	/// </summary>
	private void StartCheckFlick( Vector2 startPos	)
	{
		// The timer is reset here and counted up in Update while dragging.
		m_TimerFlick	= 0.0f;
		m_StartPos	= startPos;
	}

	/// <summary>
	/// フリック早送りの処理
	/// </summary>
	/// <param name="endX"></param>
	/// <returns></returns>
	private bool Flick( float endX )
	{
		bool bFlick = false;
		float dis = Mathf.Abs( m_StartPos.x - endX );
		m_BaseDebug.Log( string.Format( "sx = {0}, ex = {1} time{2}",
										m_StartPos.x,
										endX,
										m_TimerFlick ) );
		// A flick needs both a release time within m_TimerFlickMax and a travel greater than
		// m_FlickDistanceMin.
		if( m_TimerFlick < m_TimerFlickMax && dis > m_FlickDistanceMin )
		{
			// A start x greater than the end x means the pointer moved left, which advances to the
			// next page.
			if( ( m_StartPos.x - endX ) > 0 )
			{
				OnHorizontalNext();
				m_BaseDebug.Log("Flick L");
			}
			else
			{
				OnHorizontalPrev();
				m_BaseDebug.Log("Flick R");
			}
			bFlick = true;
		}

		return ( bFlick );
	}

	/// <summary>
	/// インデックス更新
	/// </summary>
	private void UpdateIndex()
	{
		// Infinite mode leaves the index unchanged, so OnEndDrag sets the target back to the snap
		// point of the current page.
		if( m_IsInfiniteScroll )
		{
			return;
		}
		if( m_IsJustSnap )
		{
			UpdateIndexJustSnap();
		}
		else
		{
			UpdateIndexRateSnap();
		}
	}

	/// <summary>
	/// スクロールポジションをピッタリにしたインデックス更新
	/// </summary>
	private void UpdateIndexJustSnap()
	{
		int hTmpIndex = -1;
		int vTmpIndex = -1;
		if ( m_ScrollRect.horizontal && m_HorizontalIndex > 0 )
		{
			// ピッタリ止めるなら正体を丸めるだけ！
			hTmpIndex = Mathf.RoundToInt( m_ScrollRect.normalizedPosition.x / hPerPage );
			hTmpIndex = Mathf.Clamp( hTmpIndex, 0, m_HorizontalIndex - 1 );
			hIndex = hTmpIndex;
		}

		if ( m_ScrollRect.vertical && m_VerticalIndex > 0 )
		{
			// ピッタリ止めるなら正体を丸めるだけ！
			vTmpIndex = Mathf.RoundToInt( m_ScrollRect.normalizedPosition.y / vPerPage );
			vTmpIndex = Mathf.Clamp( vTmpIndex, 0, m_VerticalIndex - 1 );
			vIndex = vTmpIndex;
		}
	}
	
	/// <summary>
	/// スクロール割合調整したインデックス更新
	/// </summary>
	private void UpdateIndexRateSnap()
	{
		int hTmpIndex = -1;
		int vTmpIndex = -1;
		if ( m_ScrollRect.horizontal && m_HorizontalIndex > 0 )
		{
			// Example with 5 pages, step 0.25 and hIndex = 1 (old position 0.25), where the
			// threshold is 0.25 * 0.2 = 0.05. At x = 0.30 the move of 0.05 meets the threshold, so
			// Ceil(1.2) gives page 2. At x = 0.28 the move of 0.03 falls short, so Floor(1.12)
			// keeps page 1.
			float hOldPos = hIndex * hPerPage;
			if ( m_ScrollRect.normalizedPosition.x <= hOldPos )
			{
				float hRelatedPos = hOldPos - m_ScrollRect.normalizedPosition.x;
				if ( hRelatedPos >= hPerPage * m_NeedMoveSizeRate )
				{
					hTmpIndex = Mathf.FloorToInt( m_ScrollRect.normalizedPosition.x / hPerPage );
				}
				else
				{
					hTmpIndex = Mathf.CeilToInt( m_ScrollRect.normalizedPosition.x / hPerPage );
				}
			}
			else
			{
				float hRelatedPos = m_ScrollRect.normalizedPosition.x - hOldPos;
				if ( hRelatedPos >= hPerPage * m_NeedMoveSizeRate )
				{
					hTmpIndex = Mathf.CeilToInt( m_ScrollRect.normalizedPosition.x / hPerPage );
				}
				else
				{
					hTmpIndex = Mathf.FloorToInt( m_ScrollRect.normalizedPosition.x / hPerPage );
				}
			}
			// Clamping keeps an overscrolled position inside the range 0 to pageCount - 1.
			hTmpIndex = Mathf.Clamp( hTmpIndex, 0, m_HorizontalIndex - 1 );
			hIndex = hTmpIndex;
		}

		if ( m_ScrollRect.vertical && m_VerticalIndex > 0 )
		{
			float vOldPos = vIndex * vPerPage;
			if ( m_ScrollRect.normalizedPosition.y <= vOldPos )
			{
				float vRelatedPos = vOldPos - m_ScrollRect.normalizedPosition.y;
				if ( vRelatedPos >= vPerPage * m_NeedMoveSizeRate )
				{
					vTmpIndex = Mathf.FloorToInt( m_ScrollRect.normalizedPosition.y / vPerPage );
				}
				else
				{
					vTmpIndex = Mathf.CeilToInt( m_ScrollRect.normalizedPosition.y / vPerPage );
				}
			}
			else
			{
				float vRelatedPos = m_ScrollRect.normalizedPosition.y - vOldPos;
				if ( vRelatedPos >= vPerPage * m_NeedMoveSizeRate )
				{
					vTmpIndex = Mathf.CeilToInt( m_ScrollRect.normalizedPosition.y / vPerPage );
				}
				else
				{
					vTmpIndex = Mathf.FloorToInt( m_ScrollRect.normalizedPosition.y / vPerPage );
				}
			}
			vTmpIndex = Mathf.Clamp( vTmpIndex, 0, m_VerticalIndex - 1 );
			vIndex = vTmpIndex;
		}
	}

	/// <summary>
	/// 現在の横スクロールビューインデックス/縦スクロールビューインデックスをスクロールビュー座標へのスナップ座標を返す
	/// </summary>
	/// <returns>
	///横スクロールビューインデックス/縦スクロールビューインデックスをスクロールビュー座標へのスナップ座標
	/// </returns>
	private Vector2 GetSnapPosition()
	{
		// If an axis is disabled or has no pages, that coordinate keeps its current position and
		// is not snapped.
		return new Vector2(	( m_ScrollRect.horizontal && m_HorizontalIndex > 0 ? hIndex * hPerPage : m_ScrollRect.normalizedPosition.x ),
							( m_ScrollRect.vertical && m_VerticalIndex > 0 ? vIndex * vPerPage : m_ScrollRect.normalizedPosition.y ) );
	}
	
	/// <summary>
	/// 現在の横スクロールビューインデックスから矢印の表示状態を更新
	/// </summary>
	public void UpdateArrow()
	{
		// Both buttons must be present, otherwise neither is touched.
		if ( m_ArrowLeftButton == null || m_ArrowRightButton == null )
		{
			return;
		}
		if( m_HorizontalIndex == 1 )
		{
			m_ArrowLeftButton.gameObject.SetActive( false );
			m_ArrowRightButton.gameObject.SetActive( false );
			return;
		}
		m_ArrowLeftButton.gameObject.SetActive( true );
		m_ArrowRightButton.gameObject.SetActive( true );
		
		if( m_IsInfiniteScroll )
		{
			return;
		}

		// In finite mode the left arrow is hidden on the first page and the right arrow on the
		// last page.
		if( hIndex == 0 )
		{
			m_ArrowLeftButton.gameObject.SetActive( false );
		}
		else if( hIndex == m_HorizontalIndex - 1 )
		{
			m_ArrowRightButton.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// スクロールビューの有効/無効を切り替える。
	/// </summary>
	public void SetEnabledScrollRect( bool isEnabled )
	{
		m_ScrollRect.enabled	= isEnabled;
	}

	#endregion Method

} // ScrollSelector
