/*
 * Horizontal pager of character-info cards on a loading screen, shown and hidden through Animator
 * triggers. Init runs once: it reads the item count from internal_chara_info_load_Proxy, sizes the
 * InfiniteScroll to it, links the ScrollSelector to the prev and next buttons and fills every item
 * by index. The scroll calls back into OnPostSetupItems and OnUpdateItem through
 * IInfiniteScrollSetup. Open and close only count as finished once the base layer rests in
 * OpenLoop or CloseLoop.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaInfoLoadingCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	#region SerializeField
    [SerializeField]
	private Animator         m_Animator;
	[SerializeField]
	private InfiniteScroll   m_InfiniteScroll = null;	// 無限スクロール
	[SerializeField]
	private ScrollRect       m_ScrollRect = null;		// 手動スクロール
	[SerializeField]
	private ScrollSelector   m_ScrollSelector = null;	// スクロールセレクト
	[SerializeField]
	private ButtonCtrl m_ButtonPrev = null;				// 左ボタン
	[SerializeField]
	private ButtonCtrl m_ButtonNext = null;				// 右ボタン
    #endregion

	#region Field
	/// <summary>
	/// Guards Init so the scroll, selector and button listeners are wired only once.
	/// </summary>
	private bool m_IsFirstInit = false;
	private int m_ListCount;
	/// <summary>
	/// Read inside the start-move callback on every move, so SetPlaySe takes effect on later page
	/// changes without rewiring anything.
	/// </summary>
	private bool m_IsPlaySe = false;
	#endregion

	#region Function
    public void Init()
    {
        if( m_IsFirstInit ) { return; }
        m_IsFirstInit = true;
        m_IsPlaySe = true;
        
        m_ListCount = 0;
        // ログインマスターから表示要素取得
        m_ListCount = internal_chara_info_load_Proxy.GetCount();

        m_InfiniteScroll.SetInstantateCount(m_ListCount);
        
        // 無限スクロールにアイテム情報設定の受け渡し
        m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_ListCount);

        //スクロールセレクトのボタンセットアップ
        m_ScrollSelector.InitWithInfiniteScroll( m_ListCount, 1, m_ButtonPrev, m_ButtonNext );

        // The page-change sound is played when the selector starts a move, by button or by drag,
        // only while m_IsPlaySe is true.
        m_ScrollSelector.SetCallbackStartMove( () =>
        {
            //脂音の再生
            if( m_IsPlaySe )
            {
                SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_PAGE_CHANGE );
            }
        });
        m_ButtonPrev.SetOnPointerClickCallback( () => { m_ScrollSelector.OnHorizontalPrev( false ); }, null );
        m_ButtonNext.SetOnPointerClickCallback( () => { m_ScrollSelector.OnHorizontalNext( false ); }, null );

		// Every item is set up here by index, so the scroll must already hold m_ListCount
		// instantiated items, which SetInstantateCount above asks for.
		for( int i = 0; i < m_ListCount; ++i )
		{
			var dataLoadCharaInfoCtrl = m_InfiniteScroll.m_ItemList[ i ].GetComponent<DataLoadCharaInfoCtrl>();
			dataLoadCharaInfoCtrl.Init();
			dataLoadCharaInfoCtrl.UpdateInfomationByIndex( i );
		}
    }

    public void SetPlaySe( bool isPlaySe )
    {
        m_IsPlaySe = isPlaySe;
    }

    /// <summary>
    /// 無限スクロールにアイテムを受け渡す前の初期化処理の終了に実行されるコールバック
    /// </summary>
    public void OnPostSetupItems()
    {
        m_InfiniteScroll.onUpdateItem.AddListener( this.OnUpdateItem );
        // Unrestricted removes ScrollRect's clamping at the content ends, so the view can move
        // past either end.
        m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;//移動範囲の制限なし

    }

    /// <summary>
    /// itemを再利用するときコールされるコールバック
    /// スクロール一回読み込み後再利用時に、読み込み後update処理をタップしたときはいつもコールされる
    /// </summary>
    public void OnUpdateItem(int itemIndex, GameObject obj )
    {}

	public void OpenRq()
	{
		m_Animator.SetTrigger( "Open" );
	}

	public bool IsOpen()
	{
		// A layer still in transition counts as neither open nor closed, so pollers wait until the
		// Animator settles.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "OpenLoop" ))
		{
			return true;
		}

		return false;
	}

	public void CloseRq()
	{
		m_Animator.SetTrigger( "Close" );
	}

	/// <summary>
	/// Mirrors IsOpen: true only when settled in CloseLoop, false during the closing transition.
	/// </summary>
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "CloseLoop" ))
		{
			return true;
		}

		return false;
	}
    #endregion
}
