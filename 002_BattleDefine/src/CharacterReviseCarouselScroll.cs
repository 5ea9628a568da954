/*
 * Builds a horizontally scrolling carousel of sheet views from a SoulSheetVO list, with a pager
 * and left/right arrow buttons, and plays the frame's open and close animations. Init creates one
 * CharacterReviseSheetCtrl per sheet, sizes the grid to fit them and sets up the ScrollSelector
 * and Pager. The later Add, Update, callback and scroll methods all work on that same m_Contents
 * list, so they expect Init to have run first. Each frame, Update copies the selector's horizontal
 * index into the pager. It also carries out a queued open or close request once the Animator rests
 * in the matching loop state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 忠誠心改築画面のカルーセルスクロールのスクリプトです
/// </summary>
public class CharacterReviseCarouselScroll : MonoBehaviour
{
	/// <summary>
	/// ページャーのPrefab
	/// </summary>
	[SerializeField]
	GameObject m_PagerPrefab;

	/// <summary>
	/// コンテンツシートのPrefab
	/// </summary>
	[SerializeField]
	GameObject m_ContantPrefab;

	/// <summary>
	/// コンテンツシート生成をするコンテンツの親
	/// </summary>
	[SerializeField]
	RectTransform m_ContentsGrid;

	/// <summary>
	/// ページャの親
	/// </summary>
	[SerializeField]
	Transform m_PagerEmitter;

	/// <summary>
	/// コンテンツシートのスクロール
	/// </summary>
	[SerializeField]
	ScrollRect m_ScrollRect;
	
	/// <summary>
	/// コンテンツシート左ボタン
	/// </summary>
	[SerializeField]
	ButtonCtrl m_ArrowLeftButton;

	/// <summary>
	/// コンテンツシート右ボタン
	/// </summary>
	[SerializeField]
	ButtonCtrl m_ArrowRightButton;

	/// <summary>
	/// コンテンツシート左右ボタンのRoot
	/// </summary>
	[SerializeField]
	GameObject m_ArrowsRoot;

	/// <summary>
	/// スクロールセレクター
	/// </summary>
	[SerializeField]
	ScrollSelector m_ScrollSelector;

	/// <summary>
	/// コンテンツシートグリッド
	/// </summary>
	[SerializeField]
	GridLayoutGroup m_GridLaoutGroup;

	/// <summary>
	/// 生成されたコンテンツシートControllerの配列
	/// </summary>
	List<CharacterReviseSheetCtrl> m_Contents;

	/// <summary>
	/// 生成されたページャーのController
	/// </summary>
	Pager m_PagerCtrl;

	/// <summary>
	/// コンテンツシート1枚あたりのサイズ
	/// </summary>
	Vector2 m_ContentSize = Vector2.zero;

	/// <summary>
	/// アニメーション
	/// </summary>
	Animator m_Animator = null;

	/// <summary>
	/// OpenのRq
	/// </summary>
	bool m_OpenRq = false;

	/// <summary>
	/// CloseのRq
	/// </summary>
	bool m_CloseRq = false;

	/// <summary>
	/// True only after Init has built m_Contents and no sheet still reports IsMakingContent; it is
	/// false before Init and after AllDestroyGameObjectAndCtrl. An empty list gives true, because
	/// All over no elements is true.
	/// </summary>
	public bool m_IsLoadCompleted
	{
		get
		{
			if( m_Contents == null )
			{
				return false;
			}
			return m_Contents.All( c => !c.IsMakingContent() );
		}
	}

	/// <summary>
	/// 初期化フラグ
	/// </summary>
	public bool isInitialize
	{
		get; set;
	}

	/// <summary>
	/// スクロールセレクター
	/// </summary>
	public ScrollSelector scrollSelector
	{
		get
		{
			return m_ScrollSelector;
		}
	}

	/// <summary>
	/// コンテンツシートスクロール
	/// </summary>
	public ScrollRect scrollRect
	{
		get
		{
			return m_ScrollRect;
		}
	}

	/// <summary>
	///
	/// 起き抜けに呼ばれる
	///
	/// </summary>
	void Awake()
	{
		// The Animator on this object drives the open and close states that IsOpen and IsClose
		// check.
		m_Animator = GetComponent<Animator>();
		isInitialize = false;
		// The arrows stay hidden until the first Open; Close hides them again.
		m_ArrowsRoot.SetActive( false );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( List<SoulSheetVO> soulSheetVOs, Action leftButtonCallback, Action rightButtonCallback )
	{
		// Repeated calls are ignored while the flag is set. Because isInitialize has a public
		// setter, a caller can clear it to rebuild the carousel from a new list.
		if( isInitialize ) return;
		// 全消し
		AllDestroyGameObjectAndCtrl();

		// 初期化
		m_ContentSize = m_ContantPrefab.GetComponent<CharacterReviseSheetCtrl>().SheetSize;
		// Index i of the VO list no longer matches index i of m_Contents once a sheet below is
		// skipped.
		m_Contents = new List<CharacterReviseSheetCtrl>();
		for( int i = 0; i < soulSheetVOs.Count; i++ )
		{
			// A special (evolve) sheet is built only when open. A closed one is left out of the
			// selector count, the pager and the grid width. Normal sheets are built whether open
			// or not.
			var isEvolveSheet = soulSheetVOs[i].IsSpecialSheet();
			if( isEvolveSheet && !soulSheetVOs[i].open )
			{
				continue;
			}
			// インスタンスを生成
			var contentSheetCtrl = PrefabHolder.InstantiatePrefabTo<CharacterReviseSheetCtrl>( m_ContantPrefab, m_ContentsGrid );
			// 中身を生成
			contentSheetCtrl.Make( soulSheetVOs[i], isEvolveSheet );
			m_Contents.Add( contentSheetCtrl );
		}

		// スクロールセレクターの初期化
		m_ScrollSelector.Init( m_Contents.Count, 1, m_ArrowLeftButton, m_ArrowRightButton, 0, 0 );

		// ページャーの初期化
		if( m_PagerCtrl == null )
		{
			// The pager is made on the first Init only. On a rebuild, the existing instance is
			// reset instead, so no second pager appears.
			m_PagerCtrl = PrefabHolder.InstantiatePrefabTo<Pager>( m_PagerPrefab, m_PagerEmitter );
		}
		else
		{
			m_PagerCtrl.Reset();
		}
		m_PagerCtrl.Init( m_Contents.Count );

		// 矢印ボタンにコールバックを登録
		m_ArrowLeftButton.SetOnPointerClickCallback( leftButtonCallback );
		// The arrow callbacks are set here, while the ScrollSelector got the same buttons above
		// for its own paging.
		m_ArrowRightButton.SetOnPointerClickCallback( rightButtonCallback );

		// コンテンツシートのグリッドの幅を変える
		m_ContentsGrid.sizeDelta = new Vector2( m_ContentSize.x * m_Contents.Count, m_ContentsGrid.sizeDelta.y );

		// The grid was widened to one SheetSize.x per sheet (3 sheets of width 800 give 2400,
		// height unchanged) so the ScrollRect can reach every page. Setting this flag last enables
		// Update, which reads m_PagerCtrl and m_ScrollSelector.
		isInitialize = true;
	}

	/// <summary>
	/// 追加
	/// </summary>
	public void AddReviseCarouselScroll( List<SoulSheetVO> soulSheetVOs )
	{
		// Only special sheets in the list are appended; the other entries are ignored. Nothing
		// checks for a sheet that is already shown, so passing one again adds a second copy.
		var soulSheetVOsCount = soulSheetVOs.Count;
		for( int i = 0; i < soulSheetVOsCount; i++ )
		{
			var isEvolveSheet = soulSheetVOs[i].IsSpecialSheet();
			if( isEvolveSheet )
			{
				// インスタンスを生成
				var contentSheetCtrl =
					PrefabHolder.InstantiatePrefabTo<CharacterReviseSheetCtrl>( m_ContantPrefab, m_ContentsGrid );
				// 中身を生成
				contentSheetCtrl.Make( soulSheetVOs[i], isEvolveSheet );
				m_Contents.Add( contentSheetCtrl );
			}
		}

		// ページャーを再生成
		var currentIndex = m_PagerCtrl.currentIndex;
		m_PagerCtrl.Reset();
		m_PagerCtrl.Init( m_Contents.Count, currentIndex );

		// コンテンツシートのグリッドの幅を変える
		m_ContentsGrid.sizeDelta = new Vector2( m_ContentSize.x * soulSheetVOsCount, m_ContentsGrid.sizeDelta.y );
	}

	/// <summary>
	/// 進化シートのスクロール位置の設定（スクロールさせるならTrue）
	/// </summary>
	/// <param name="isScroll"></param>
	public void SetSpecialSheetScrollPos( bool isScroll = false )
	{
		// Acts on the first evolve sheet only and does nothing when there is none.
		var specialSheetIndex = m_Contents.FindIndex( content => content.isEvolveSheet );
		if( specialSheetIndex < 0 )
		{
			return;
		}

		if( !isScroll )
		{
			// The selector is re-initialised with the special sheet as the current page, and the
			// ScrollRect jumps there directly. Its position is index / (count - 1): with 4 sheets,
			// index 3 gives 1.0 (right end) and index 1 gives about 0.333.
			m_ScrollSelector.Init( m_Contents.Count, 1, m_ArrowLeftButton, m_ArrowRightButton, specialSheetIndex, 0 );
			m_ScrollSelector.SetSrcHIndex();
			var offset = ( 1f / ( m_Contents.Count - 1 ) );
			m_ScrollRect.normalizedPosition =
				new Vector2( specialSheetIndex * offset, m_ScrollRect.normalizedPosition.y );
		}
		else
		{
			// The selector starts one page to the left, and OnHorizontalNext then moves one page
			// right, so the view scrolls onto the special sheet instead of jumping.
			m_ScrollSelector.Init( m_Contents.Count, 1, m_ArrowLeftButton, m_ArrowRightButton, specialSheetIndex - 1,
				0 );
			m_ScrollSelector.SetSrcHIndex();
			m_ScrollSelector.OnHorizontalNext( false );
		}
	}

	/// <summary>
	/// 進化シートの改築アイコンの表示
	/// </summary>
	public void SpecialSheetReviseIconsSetActive( bool isActive )
	{
		// Does nothing before Init, when m_Contents is null, or when there is no evolve sheet.
		var index = m_Contents != null ? m_Contents.FindIndex( x => x.isEvolveSheet ) : -1;
		if( index < 0 )
		{
			return;
		}

		var content = m_Contents[index];
		content.ReviseIconsSetActive( isActive );
	}

	/// <summary>
	/// 終了時に呼ばれます
	/// </summary>
	void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
		m_ContantPrefab = null;
		m_PagerPrefab = null;
	}

	/// <summary>
	/// 全GameObjectのDestroy
	/// </summary>
	void AllDestroyGameObjectAndCtrl()
	{
		// Destroys each sheet's GameObject and then drops the list itself, so m_IsLoadCompleted
		// reads false afterwards.
		if( m_Contents != null )
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				if( m_Contents[i] != null )
				{
					Destroy( m_Contents[i].gameObject );
					m_Contents[i] = null;
				}
			}
			m_Contents = null;
		}
	}

	/// <summary>
	/// ページャーのカレントインデックスを取得
	/// </summary>
	public int GetCurrentPageIndex()
	{
		// Needs the pager that Init creates.
		return m_PagerCtrl.currentIndex;
	}

	/// <summary>
	/// 表示情報の更新
	/// </summary>
	public void UpdateContentDisplays( List<SoulSheetVO> soulSheetVOs )
	{
		// Sheets and VOs are paired by position. VOs beyond the number of built sheets are
		// ignored.
		for( int i = 0; i < soulSheetVOs.Count; i++ )
		{
			if( i >= m_Contents.Count )
				break;
			m_Contents[i].UpdateInfo( soulSheetVOs[i] );
		}
	}

	/// <summary>
	/// アイコンの更新
	/// </summary>
	public void UpdateContentIcon( List<SoulSheetVO> soulSheetVOs )
	{
		// Same positional pairing as UpdateContentDisplays, but only the icons are refreshed.
		for( int i = 0; i < soulSheetVOs.Count; i++ )
		{
			if( i >= m_Contents.Count )
				break;
			m_Contents[i].UpdateInfoIcon( soulSheetVOs[i] );
		}
	}

	/// <summary>
	/// シートの更新
	/// </summary>
	public void UpdateContentSheet( List<SoulSheetVO> soulSheetVOs )
	{
		// Same positional pairing again, refreshing only the sheet part.
		for( int i = 0; i < soulSheetVOs.Count; i++ )
		{
			if( i >= m_Contents.Count )
				break;
			m_Contents[i].UpdateInfoSheet( soulSheetVOs[i] );
		}
	}

	/// <summary>
	/// 改築アイコンクリックコールバックの設定をします
	/// </summary>
	/// <param name="a_OnReviseIconClickCallback"></param>
	public void SetOnReviseIconClickCallback( Action<CharacterReviseIconCtrl> a_OnReviseIconClickCallback )
	{
		// Only sheets that exist now receive the callback. Sheets appended later by
		// AddReviseCarouselScroll get it only if this is called again.
		foreach( var content in m_Contents )
		{
			content.SetOnReviseIconClickCallback( a_OnReviseIconClickCallback );
		}
	}

	/// <summary>
	/// 改築解放タブの開放ボタン押下時コールバックを設定します
	/// </summary>
	public void SetOnUnlockButtonClickCallback( Action<int> cb )
	{
		// Like the icon callback, this reaches only the sheets present at call time.
		foreach( var content in m_Contents )
		{
			content.SetOnUnlockButtonClickCallback( cb );
		}
	}

	/// <summary>
	///
	/// フレームの呼び出し
	///
	/// </summary>
	void Update()
	{
		// Does nothing until Init finishes, since the pager does not exist before then.
		if( !isInitialize ) return;

		// ページャーの更新
		m_PagerCtrl.SetPageDisplayFromIndex( m_ScrollSelector.m_CurrentHorizontalIndex );

		// A request waits until the Animator rests in the opposite loop state. One made
		// mid-transition stays pending and runs on a later frame.
		if( m_OpenRq && IsClose() )
		{
			Open();
			m_OpenRq = false;
		}
		if( m_CloseRq && IsOpen() )
		{
			Close();
			m_CloseRq = false;
		}
	}

	/// <summary>
	/// Openのリクエスト
	/// </summary>
	public void OpenRq()
	{
		// Clears any pending close, so whichever request came last wins.
		m_OpenRq = true;
		m_CloseRq = false;
	}

	/// <summary>
	/// 開いている状態か
	/// </summary>
	public bool IsOpen()
	{
		// True only when layer 0 is outside a transition and in "FrameInLoop". In any other state,
		// both IsOpen and IsClose return false.
		if( m_Animator.IsInTransition( 0 ) )    // 遷移中
		{
			return false;
		}
		else
		{
			if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "FrameInLoop" ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		m_Animator.SetTrigger( "FrameIn" );
		// The arrows are shown together with the open trigger, not at the end of the animation.
		m_ArrowsRoot.SetActive( true );
	}

	/// <summary>
	/// Closeのリクエスト
	/// </summary>
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// 閉じている状態か
	/// </summary>
	public bool IsClose()
	{
		if( m_Animator.IsInTransition( 0 ) )    // 遷移中
		{
			return false;
		}
		else
		{
			if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "FrameOutLoop" ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		m_Animator.SetTrigger( "FrameOut" );
		m_ArrowsRoot.SetActive( false );
	}
}
