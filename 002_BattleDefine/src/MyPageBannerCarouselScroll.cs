/*
 * Runs a looping banner carousel. Init stores the banner parameters and click callback, then a
 * coroutine downloads each banner image in turn and caches a sprite per id, using the default
 * sprite when none arrives. It also collects error strings. After the last download, Set sizes the
 * infinite scroll, scroll selector, arrow buttons and pager to the banner count and marks the
 * carousel initialized. The infinite scroll then fills each cell through OnUpdateItem, which wraps
 * the cell index into the list, while Update keeps the pager on the selector's current banner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyPageBannerCarouselScroll : MonoBehaviour, IInfiniteScrollSetup
{
    [SerializeField] private InfiniteScroll m_InfiniteScroll = null;
	[SerializeField] private ScrollRect m_ScrollRect = null;

	/// <summary>
	/// Banner count, set only in Set; it stays zero until all downloads end, and Update and
	/// OnUpdateItem index with it.
	/// </summary>
	int m_ListCount;

	/// <summary>
	/// Moves NONE to CREATED in Init and to INITIALIZED in Set; Update does nothing before
	/// INITIALIZED.
	/// </summary>
	private enum eInitSteps
	{
		NONE,		//!< 未初期化
		CREATED,	//!< 生成をしてる
		INITIALIZED	//!< 初期化済み
	}

    private eInitSteps m_InitSteps = eInitSteps.NONE;

    // サーバからとってくるバナー情報
    List<MyPageBannerContentParam> m_MyPageBannerContentParams = new List<MyPageBannerContentParam>();

    // ページャー
    [SerializeField] private Transform m_PagerEmitter = null;

    // ページャークラス
    [SerializeField] Pager m_PagerCtrl = null;

	//! スクロールボタン左
    [SerializeField] private ButtonCtrl m_ArrowLeftButton = null;

	//! スクロールボタン右
    [SerializeField] private ButtonCtrl m_ArrowRightButton = null;

    // バナーのデフォルト画像
    [SerializeField] private Sprite m_NonSprite = null;

    [SerializeField] private ScrollSelector m_ScrollSelector = null;

    private System.Action< MyPageBannerContent > m_BannerClickCallBack;

    // キャッシュした画像を保存
    private Dictionary< string, Sprite > m_CacheBannerSprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Becomes true when every download has ended, or at once when Init gets an empty list.
    /// </summary>
    private bool  m_IsLoadCompleted = false;
    private List< string > m_ErrorUrlList = new List<string>();
    private bool m_IsInteractive = true;
    private BaseDebug m_BaseDebug = new BaseDebug();

    void OnDestroy()
    {
        // Only drops the cache's references to the sprites.
        m_CacheBannerSprites.Clear();
        m_CacheBannerSprites = null;
    }

    public void Init( List< MyPageBannerContentParam > a_Params, System.Action< MyPageBannerContent > a_BannerClickCallBack )
    {
        // Init runs once per object: after CREATED, later calls return here.
        if ( m_InitSteps != eInitSteps.NONE ) { return; }

        m_IsLoadCompleted = false;

        this.m_ErrorUrlList.Clear();

        // With no banners the scroll is hidden and the step stays NONE, so a later Init can still
        // run.
        if ( a_Params.Count == 0 )
        {
            m_IsLoadCompleted = true;
            m_ScrollRect.gameObject.SetActive( false );

            return;
        }
        else
        {
            m_ScrollRect.gameObject.SetActive( true );
        }

        m_MyPageBannerContentParams = a_Params;
        m_BannerClickCallBack = a_BannerClickCallBack;
        m_IsLoadCompleted = false;

        m_InitSteps = eInitSteps.CREATED;

        StartCoroutine( CoGetWebServerBanner() );
    }

    private IEnumerator CoGetWebServerBanner()
    {
        for ( int i = 0; i < m_MyPageBannerContentParams.Count; i++ )
        {
            // Each download is awaited before the next starts, so images load one at a time in
            // list order.
            yield return StartCoroutine(
                SA.m_ServerResourceManager.DownloadBanner( m_MyPageBannerContentParams[ i ].m_Id, m_MyPageBannerContentParams[ i ].m_BannerImageUrl, "Server_Asset", LoadEndCallback ) );
        }

        m_IsLoadCompleted = true;

        Set();
    }

    private void LoadEndCallback( Sprite sprite, string id, string errorString )
    {
        if ( sprite == null )
        {
            // Ids must be unique, since Dictionary.Add throws on a repeated key.
            m_CacheBannerSprites.Add( id, m_NonSprite );
        }
        else
        {
            m_CacheBannerSprites.Add( id, sprite );
        }

        // The error is recorded whether or not a sprite arrived.
        if ( errorString != string.Empty )
        {
            this.m_ErrorUrlList.Add( errorString );
        }
    }

    private void Set()
    {
        m_ListCount = m_MyPageBannerContentParams.Count;

        m_InfiniteScroll.InitForLimited( this, m_ScrollRect, m_ListCount );

        m_ScrollSelector.InitWithInfiniteScroll( m_ListCount, 1, m_ArrowLeftButton, m_ArrowRightButton, 0, 0 );

        // With one banner the selector is disabled, so it does not step between pages.
        m_ScrollSelector.enabled = ( m_ListCount != 1 );

        if ( m_ArrowLeftButton != null )
        {
            m_ArrowLeftButton.SetOnPointerClickCallback( () =>
            {
                m_ScrollSelector.OnHorizontalPrev( false );
            } );
        }

        if ( m_ArrowRightButton != null )
        {
            m_ArrowRightButton.SetOnPointerClickCallback( () =>
            {
                m_ScrollSelector.OnHorizontalNext( false );
            } );
        }

        m_PagerCtrl.Init( m_ListCount, 0 );

        m_InitSteps = eInitSteps.INITIALIZED;
    }

    public void SetActive( bool isActive )
    {
        this.gameObject.SetActive( isActive );
    }

    void Awake()
    {
        m_BaseDebug.on = true;
    }

    void Update()
    {
        if ( m_InitSteps >= eInitSteps.INITIALIZED )
        {
            // The pager is not updated while the web view is open.
            if ( SA.m_WebViewCtrl.IsOpen() == true )
            {
                return;
            }

            if ( m_ListCount <= 0 )
            {
                return;
            }

            int index = System.Math.Abs( m_ScrollSelector.m_CurrentHorizontalIndex % m_ListCount );

            if ( m_ScrollSelector.m_CurrentHorizontalIndex < 0 )
            {
                // Maps a negative index to its wrapped position, because multiplying by count
                // minus one acts as negation modulo the count. With 5 banners and index -2: abs(-2
                // % 5) is 2, and 2 * 4 % 5 is 3.
                index = index * ( m_ListCount - 1 ) % m_ListCount;
            }

            m_PagerCtrl.SetPageDisplayFromIndex( index );
        }
    }

    public bool IsLoadCompleted()
    {
        return m_IsLoadCompleted;
    }

    public List< string > GetErrorUrlList()
    {
        return this.m_ErrorUrlList;
    }

    public void SetTimerScroll( bool isTimerScroll )
    {
        m_ScrollSelector.m_IsUseTimerScroll = isTimerScroll;
    }

    public void OnUpdateItem( int itemIndex, GameObject obj )
    {
        // With a single banner only index 0 is shown, and copies at other positions are hidden.
        if ( m_ListCount == 1 )
        {
            if ( itemIndex < 0 || itemIndex >= m_ListCount )
            {
                obj.SetActive( false );
                return;
            }

            obj.SetActive( true );
        }
        else
        {
            if ( itemIndex < 0 )
            {
                // Wraps negative indices from the end: with 5 banners, -1 gives 4 and -6 gives 4 -
                // (5 % 5) = 4.
                itemIndex = m_ListCount - 1 - ( Mathf.Abs( itemIndex + 1 ) % m_ListCount );
            }
            else
            {
                itemIndex = Mathf.Abs( itemIndex ) % m_ListCount;
            }
        }

        MyPageBannerContent banner = obj.GetComponent< MyPageBannerContent >();

        string id = m_MyPageBannerContentParams[ itemIndex ].m_Id;

        if ( m_CacheBannerSprites.ContainsKey( id ) )
        {
            banner.Init( m_MyPageBannerContentParams[ itemIndex ], m_CacheBannerSprites[ id ] );
        }
        else
        {
            // A banner whose id was never cached gets a null sprite.
            banner.Init( m_MyPageBannerContentParams[ itemIndex ], null );
        }

        // The callback and interactivity are set again each time a cell is filled, so reused cells
        // take the current values.
        banner.SetOnClickCallback( m_BannerClickCallBack );
        banner.SetInteractive( m_IsInteractive );
    }

    public void OnPostSetupItems()
    {
        // The listener is added here, so cells are filled by OnUpdateItem from then on.
        m_InfiniteScroll.onUpdateItem.AddListener( OnUpdateItem );

        if ( m_ListCount == 1 )
        {
            // A single banner springs back when dragged; several banners can scroll without limit
            // for looping.
            m_ScrollRect.movementType = ScrollRect.MovementType.Elastic;
        }
        else
        {
            m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        }
    }

    public void SetBannerInteractive( bool enabled )
    {
        m_IsInteractive = enabled;

        // The flag is only read in OnUpdateItem, so the list is updated for the new value to reach
        // the cells.
        m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_ListCount, true );
    }
}
