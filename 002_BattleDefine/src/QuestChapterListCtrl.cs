/*
 * Builds and shows a scrollable list of quest chapters in one of several modes, and slides the
 * panel in and out from the left or the right. The UpdateListWith* methods fill m_QuestListVO and
 * hand its count to m_InfiniteScroll, which calls OnUpdateItem back for each visible row. Init
 * builds the list once and starts CoSetEventSpriteDictionary, which downloads one banner per entry
 * into m_EventSpriteDictionary before the scroll is initialised. Open and close requests only set
 * flags; Update fires the animator trigger once the animator has settled in the matching loop
 * state. The visible rows' slide components are collected before each slide and then driven from
 * the animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestChapterListCtrl : MonoBehaviour, IInfiniteScrollSetup
{

	[SerializeField]
	private InfiniteScroll			m_InfiniteScroll;		//	InfiniteScroll.
	[SerializeField]
	private CustomScrollRect		m_ScrollRect;			//	FanceyScrollView.
	[SerializeField]
	private GameObject				m_NotExistListText;		//	対象2つが無い場合のテキスト.
	[SerializeField]
	private GameObject				m_LeftObject;			//	左側の背景.

	[SerializeField]
	private Sprite					m_NonSprite;			//	先頭に表示するスプライト.

	private Animator				m_Animator;				//	各クエスト章パネルのアニメーター.

	private bool					m_OpenRq;				//	開くフラグ.
	private bool					m_CloseRq;				//	閉じるフラグ.
	private bool					m_RightOpenRq;			//	右から開くフラグ.
	private bool					m_RightCloseRq;			//	右から閉じるフラグ.

	private RectTransform			m_ScrollRectTransform;	//	スクロールする箱RectTransform.
	/// <summary>
	/// Index of the row last clicked, set in OnChapterClickCallback; -1 until a row is clicked.
	/// </summary>
	public int						m_SelectQuestListIndex	= -1;
	public QuestListVO				m_SelectQuestListVO;	//	最終的に選択した対象の一覧情報.
	private Action					m_OnChapterClickCallback;//	対象をクリックした時の通知.

	private List<String> 			m_ErrorUrlList = new List<string> ();	//	読み込みに失敗したURL.

	private List<SlideContentCtrl> 	m_SlideContents;		//	スライド項目.
	private List<QuestListVO>		m_QuestListVO { set; get; }			//	一覧情報.
	private List<int>				m_QuestChapterIndexList;	//	一覧の枚数.
	private int						m_ListMode;				//	リストのタイプ.
	private Dictionary<string, Sprite> m_EventSpriteDictionary = new Dictionary<string, Sprite>();		//	イベント対象にあったスプライトを設定する為のディクショナリー.
	/// <summary>
	/// Set on the first Init call so the list and the banner downloads happen only once; later Init
	/// calls only report the images as loaded.
	/// </summary>
	private bool					m_IsCreateList;			//	リスト生成フラグ（フレーム数0からの描画避け）

	private Action<string>			m_OnResetButtonCallback; //	リセットボタンの処理.
	private string					m_ResetButtonText;		//	リセットボタンのテキスト.
	private bool					m_IsUnlockChapter;		//	章が解禁された.
	private Action					m_OnUnlockFinishCallback; //	章が解禁された演出終了後処理.

	public bool 					m_IsCollecttion {
		get;
		private set;
	}

	public bool						m_IsLoadCompletedWebImage {
		get;
		set;
	}

	//	読み込みに失敗したURL一覧取得.
	public List<string>				ErrorUrlList
	{
		get { return m_ErrorUrlList; }
	}

	//	リストを取得.
	public List<QuestListVO>		QuestList
	{
		get { return m_QuestListVO; }
	}
	//	リスト種別取得.
	public int						ListMode
	{
		get { return m_ListMode; }
	}
	//	リスト種別（ListModeの値）.
	public static class LIST_MODE
	{
		public const int NORMAL		= 0;	//	メインストーリー.
		public const int SELECTED	= 1;	//	特殊・イベントの一覧（選ぶ一覧）.
		public const int COLLECTION	= 2;	//	選択したイベントの章（収集ページ）.
	}
	public bool						IsUnlockChapter
	{
		get { return m_IsUnlockChapter; }
		set { m_IsUnlockChapter = value; }
	}

	/// <summary>
	/// Caches components and reads the reset button label; m_ScrollRect must be assigned in the
	/// inspector, or GetComponent fails here.
	/// </summary>
	private void Awake()
	{
		m_Animator		= GetComponent <Animator>();
		m_SlideContents	= new List<SlideContentCtrl>();
		m_ScrollRectTransform	= m_ScrollRect.GetComponent<RectTransform>();
		m_IsLoadCompletedWebImage = false;
		m_ErrorUrlList.Clear();
		m_ResetButtonText		= text_mast_Proxy.Get_string( "RESET_BUTTON_TEXT" );
	}

	public void SetScrollViewBottomOffset(float bottomOffset)
	{
		// Guards against calls made before Awake has cached the RectTransform.
		if (m_ScrollRectTransform == null)
		{
			return;
		}
		var offsetMin	= m_ScrollRectTransform.offsetMin;
		// offsetMin.y is the bottom edge inset, so a larger value raises the bottom of the scroll
		// view.
		offsetMin.y		= bottomOffset;
		m_ScrollRectTransform.offsetMin = offsetMin;
	}

	//	更新.
	private void Update()
	{
		if(m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq	= false;
		}

		if(m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq	= false;
		}

		if(m_RightOpenRq && IsRightClose())
		{
			RightOpen();
			m_RightOpenRq = false;
		}

		if(m_RightCloseRq && IsOpen())
		{
			RightClose();
			m_RightCloseRq	= false;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		// Repeated calls keep the cached list and sprites and only mark the images as loaded.
		if( m_IsCreateList )
		{
			m_IsLoadCompletedWebImage	= true;
			return;
		}
		m_IsLoadCompletedWebImage	= false;
		m_ErrorUrlList.Clear();
		m_NotExistListText.gameObject.SetActive( false );
		m_IsCreateList	= true;
		List<QuestListVO>QuestList = new List<QuestListVO>();
		// Takes the first chapter of every event except type "S", one row per event.
		for( int i = 0; i < SVO.event_chapters.Count; i++ )
		{
			if( SVO.event_chapters[i].event_type != "S" )	//	特殊イベント以外.
			{
				QuestList.Add( SVO.event_chapters[i].chapter[0] );
			}
		}
		m_QuestListVO = new List<QuestListVO>( QuestList );
		// Sorts by the number after the first character of chapter_id, largest first: tails 12 and
		// 3 give 3 - 12 = -9, so 12 comes first. int.Parse throws if the rest is not a number.
		m_QuestListVO.Sort ( (QuestListVO a,QuestListVO b) =>
							 {
			return	int.Parse( b.chapter_id.Remove(0, 1) ) - int.Parse( a.chapter_id.Remove(0, 1) );
		} );
		StartCoroutine( CoSetEventSpriteDictionary() );//	対象が選択されていたらそのイベント画像が欲しいのでここで読み込む.
	}

	/// <summary>
	/// 選択クエストを更新（通常の一覧）.
	/// </summary>
	public void UpdateListWithNormal( int partNo )
	{
		m_LeftObject.SetActive( true );

		m_ListMode = LIST_MODE.NORMAL;
		m_QuestListVO    = new List<QuestListVO>( SVO.main_quests.Find( x => x.part_no == partNo ).quests );

		m_QuestListVO.Sort ( (QuestListVO a,QuestListVO b) =>
							 {
				return	int.Parse( b.chapter_id.Remove(0, 1) ) - int.Parse( a.chapter_id.Remove(0, 1) );
			} );

		for( int i = 0; i < m_QuestListVO.Count; i++ )
		{
			// After each removal the index is reset to -1 so the loop restarts at 0 and rescans
			// the list.
			if( tutorial_party_mast_Proxy.IsTutorialChapter( m_QuestListVO[ i ].chapter_id ) )
			{
				m_QuestListVO.RemoveAt( i );
				i = -1;
			}
		}



		// An empty list hides the scroll view and shows the empty-list text instead.
		m_NotExistListText.SetActive( ( m_QuestListVO.Count == 0 ) );
		m_ScrollRect.gameObject.SetActive( !( m_QuestListVO.Count == 0 ) );
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_QuestListVO.Count, true );
	}

	/// <summary>
	/// 選択クエストを更新（特殊：イベント限定の一覧）.
	/// </summary>
	public void UpdateListWithSpecial()
	{
		m_LeftObject.SetActive( true );

		m_ListMode	= LIST_MODE.SELECTED;
		var questChapter	= new List<QuestListVO>();
		for ( var i = 0; i < SVO.event_chapters.Count; ++i )
		{
			if ( SVO.event_chapters[i].event_type == "S" )//	Sのみ.
			{
				questChapter.Add( SVO.event_chapters[i].chapter[0] );
			}
		}
		m_QuestListVO	= new List<QuestListVO>(questChapter);

		m_QuestListVO.Sort(	(QuestListVO a,QuestListVO b) =>
											{
				return	int.Parse( b.chapter_id.Remove(0, 1) ) - int.Parse( a.chapter_id.Remove(0, 1) );
			} );

		for ( var i = 0 ; i < m_QuestListVO.Count ; ++i )
		{
			var evc = SVO.event_chapters.Find( x => x.event_id == m_QuestListVO[i].event_id );
			if( !evc.IsInEventTime() )
			{
				m_QuestListVO.RemoveAt( i );
				i = -1;
			}
		}

		m_NotExistListText.SetActive( ( m_QuestListVO.Count == 0 ) );
		m_ScrollRect.gameObject.SetActive( !( m_QuestListVO.Count == 0 ) );
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_QuestListVO.Count, true );
	}

	/// <summary>
	/// 選択クエストを更新（イベント一覧）.
	/// </summary>
	public void UpdateListWithEvent()
	{
		m_LeftObject.SetActive( true );

		m_ListMode	= LIST_MODE.SELECTED;
		List<QuestListVO> QuestList = new List<QuestListVO>();
		for( int i = 0; i < SVO.event_chapters.Count; i++ )
		{
			if( SVO.event_chapters[ i ].event_type != "S" && SVO.event_chapters[ i ].event_type != "U" )//	SとU以外.
			{
				QuestList.Add( SVO.event_chapters[i].chapter[0] );
			}
		}
		m_QuestListVO    = new List<QuestListVO>( QuestList );

		m_QuestListVO.Sort( (QuestListVO a,QuestListVO b) => { return	int.Parse( b.event_id.Remove(0, 2) ) - int.Parse( a.event_id.Remove(0, 2) ); } );

		//	開催期間外のものを除外.
		for( var i = 0; i < m_QuestListVO.Count; i++ )
		{
			var evc = SVO.event_chapters.Find( x => x.event_id == m_QuestListVO[i].event_id );
			if( !evc.IsInEventTime() )
			{
				m_QuestListVO.RemoveAt( i );
				i = -1;
			}
		}

		m_NotExistListText.SetActive( ( m_QuestListVO.Count == 0 ) );
		m_ScrollRect.gameObject.SetActive( !( m_QuestListVO.Count == 0 ) );
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_QuestListVO.Count, true );
	}

	/// <summary>
	/// 選択クエスト（特定のイベント）を更新.
	/// </summary>
	public void UpdateListWithSelectedEvent( string event_id )
	{
		m_LeftObject.SetActive( false );

		m_ListMode	= LIST_MODE.COLLECTION;
		m_QuestListVO = new List<QuestListVO>();
		for( int i = 0; i < SVO.event_chapters.Count; i++ )
		{
			if( SVO.event_chapters[ i ].event_id == event_id )
			{
				m_QuestListVO.AddRange( SVO.event_chapters[ i ].chapter );
				break;
			}
		}

		m_QuestListVO.Sort ( (QuestListVO a,QuestListVO b) => {
			return	int.Parse( b.chapter_id.Remove(0, 1) ) - int.Parse( a.chapter_id.Remove(0, 1) ); } );

		//	E6（ヒーロークエスト）は逆順.
		//	E1（習得クエスト）は最後を削る.
		if( m_QuestListVO.Count > 0 && m_QuestListVO[0].event_type == "E6" )
		{
			m_QuestListVO.Reverse();
		}
		if( m_QuestListVO.Count > 0 && m_QuestListVO[ 0 ].event_type == "E1" )
		{
			m_QuestListVO.RemoveAt( m_QuestListVO.Count - 1 );
		}

		//	開催期間外のものを除外.
		for( var i = 0; i < m_QuestListVO.Count; i++ )
		{
			if( !m_QuestListVO[i].IsInHeldTime() )
			{
				m_QuestListVO.RemoveAt( i );
				i = -1;
			}
		}

		m_NotExistListText.SetActive( ( m_QuestListVO.Count == 0 ) );
		m_ScrollRect.gameObject.SetActive( !( m_QuestListVO.Count == 0 ) );
		// While an unlock is pending, the content is moved to the last row before the scroll is
		// rebuilt, so the row that plays the unlock effect is in view.
		if( m_IsUnlockChapter )
		{
			SetScrollLastPosition();
			m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_QuestListVO.Count, false );
			return;
		}
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_QuestListVO.Count, true );
	}

	public void UpdateListWithCoop()
	{
		m_ListMode	= 3;
	}

	public void OnPostSetupItems( )
	{
		m_InfiniteScroll.onUpdateItem.AddListener( OnUpdateItem );
		return;
	}

	/// <summary>
	/// Binds one scroll row to the entry at itemIndex. Rows outside the list are force-finished and
	/// hidden so that no slide or data is shown for them.
	/// </summary>
	public void OnUpdateItem( int itemIndex, GameObject obj )
	{
		if ( m_QuestListVO == null ) return;
		if ( m_QuestListVO.Count == 0 ) return;

		var	QuestChapterInfo		= obj.GetComponent<QuestChapterCtrl>();

		if ( itemIndex < 0 || itemIndex >= m_QuestListVO.Count )
		{
			//	データがないのに表示処理をしない.
			QuestChapterInfo.GetSlideContent().SetForceFinish();
			obj.SetActive( false );
			return;
		}

		var EventImage	= ( Sprite )null;

		//	辞書でゲット.
		if ( m_EventSpriteDictionary.ContainsKey( m_QuestListVO[itemIndex].event_id ) )
		{
			EventImage	= m_EventSpriteDictionary[ m_QuestListVO[itemIndex].event_id ];
		}
		else
		{
			//	画像が見つからないのでデフォルトのものを使用.
			EventImage	= m_NonSprite;
		}

		//	英雄クエストで最後の行に解放演出があるなら解放ボタンを変更する.
		if( 0 < m_QuestListVO.Count
		&& m_QuestListVO[ 0 ].event_type == "E6" && m_ListMode == LIST_MODE.COLLECTION )
		{
			// The button is unlocked first and then locked again when needed, because rows are
			// reused and may still hold the lock from an earlier item.
			QuestChapterInfo.UnlockChapterBannerButton();
			if( m_QuestListVO[ itemIndex ].IsChapterLocked() || ( itemIndex == m_QuestListVO.Count - 1 && m_IsUnlockChapter ) )
			{
				QuestChapterInfo.LockChapterBannerButton();
			}

			// Every row switches to the all-suppressed text only when the last chapter is unlocked
			// and cleared 100 percent.
			if( !m_QuestListVO[ m_QuestListVO.Count - 1 ].IsChapterLocked()
				&& m_QuestListVO[ m_QuestListVO.Count - 1 ].QuestClearRate == 100 )
			{
				QuestChapterInfo.ChangeAllSuppressitonText();//	制圧率が満たされた.
			}
			else
			{
				QuestChapterInfo.ChangeSuppressitonText();
			}

			// The unlock effect plays once: the flag is cleared when the last row is bound while
			// the panel is fully open, and m_OnUnlockFinishCallback runs when the effect ends.
			if( m_IsUnlockChapter && itemIndex == m_QuestListVO.Count - 1 && IsOpen() )
			{
				obj.SetActive( true );
				m_IsUnlockChapter = false;
				StartCoroutine( QuestChapterInfo.UnlockAnimPlay( m_OnUnlockFinishCallback ) );
			}
		}
		else
		{
			QuestChapterInfo.UnlockChapterBannerButton();
		}
		obj.SetActive( true );
		QuestChapterInfo.SetVO( itemIndex, m_QuestListVO[ itemIndex ], m_ListMode, EventImage );
		QuestChapterInfo.SetOnChapterClickCallback( OnChapterClickCallback );
		QuestChapterInfo.SetOnResetButtonClickCallback( m_OnResetButtonCallback, m_ResetButtonText );
	}

	//	対象が選択されていたらそのイベント画像が欲しいのでここで読み込む.
	private IEnumerator CoSetEventSpriteDictionary()
	{
		for( int i = 0; i < m_QuestListVO.Count; i++ )
		{
			EventChapterListVO eventChapterList	= SVO.event_chapters.Find( x => x.event_id == m_QuestListVO[ i ].event_id );
			yield return StartCoroutine( SA.m_ServerResourceManager.DownloadBanner( m_QuestListVO[ i ].event_id, SVO.m_SakashoAssetBaseUrl + eventChapterList.chapter_image_url, "Server_Asset/Event/Chapter", LoadEndCallback ) );
		}
		//	リストの情報を取得したら更新.
		m_IsLoadCompletedWebImage	= true;
		m_InfiniteScroll.InitForLimited( this, m_ScrollRect, 0 );
	}

	//	対象となるスプライトが見つかったとき.
	private void LoadEndCallback( Sprite a_Sprite, string a_ID, string a_ErrorString )
	{
		//	空だったときはデフォルトのものを使用する.
		if( a_Sprite == null )
		{
			m_EventSpriteDictionary.Add( a_ID, m_NonSprite );
		}
		else
		{
			m_EventSpriteDictionary.Add( a_ID, a_Sprite );
		}

		//	読み込みに失敗したURLを保存.
		if (a_ErrorString != string.Empty)
		{
			m_ErrorUrlList.Add(a_ErrorString);
		}
	}

	//	章が解禁された.
	public void StartChapterUnlock()
	{
		// Rebuilds the rows with the current list so OnUpdateItem reaches the last row and starts
		// the pending unlock effect.
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_QuestListVO.Count, false );
	}

	/// <summary>
	/// 開きます.
	/// モーダル表示から左から開く.
	/// </summary>
	public void OpenRq()
	{
		m_OpenRq		= true;
		m_CloseRq		= false;

		SlideInSetUp();
	}

	/// <summary>
	/// 開きます.
	/// ヒーローメニューから右から開く.
	/// </summary>
	public void RightOpenRq()
	{
		m_RightOpenRq	= true;
		m_RightCloseRq	= false;

		SlideInSetUp();
	}

	/// <summary>
	/// トランジションが開き終わっているかチェック.
	/// </summary>
	public bool IsOpen()
	{
		if(m_Animator.IsInTransition(0))
		{
			return false;
		}

		if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 開く処理.
	/// 左から.
	/// </summary>
	public void Open()
	{
		m_Animator.SetTrigger("FrameIn");
		OnStartSlide();
	}

	/// <summary>
	/// 開く処理.
	/// 右から.
	/// </summary>
	public void RightOpen()
	{
		m_Animator.SetTrigger( "RightIn" );
		OnStartSlide();
	}

	/// <summary>
	/// 閉じます.
	/// モーダル表示を左に閉じる.
	/// </summary>
	public void CloseRq()
	{
		// Scroll movement is stopped so rows do not shift while they slide out.
		m_ScrollRect.StopMovement();

		m_OpenRq		= false;
		m_CloseRq		= true;

		SlideOutSetUp();
	}

	/// <summary>
	/// 右に閉じます.
	/// ヒーローメニューを開く処理.
	/// </summary>
	public void RightCloseRq()
	{
		m_ScrollRect.StopMovement();

		m_RightOpenRq	= false;
		m_RightCloseRq	= true;

		SlideOutSetUp();
	}

	/// <summary>
	/// トランジションが閉じ終わっているかチェック.
	/// </summary>
	public bool IsClose()
	{
		if(m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName ("FrameOutLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 右にトランジションが閉じ終わっているかチェック.
	/// </summary>
	public bool IsRightClose()
	{
		if(m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName ("RightFrameOutLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 閉じる処理.
	/// </summary>
	public void Close()
	{
		m_Animator.SetTrigger("FrameOut");
		OnStartSlide();
	}

	/// <summary>
	/// 右に閉じる処理.
	/// </summary>
	public void RightClose()
	{
		m_Animator.SetTrigger("RightOut");
		OnStartSlide();
	}

	/// <summary>
	/// スライド完了チェック.
	/// </summary>
	public bool IsCompleteSlide()
	{
		//	再生中のスライドが無いか探す.
		for(int i=0;i<m_SlideContents.Count;i++)
		{
			//	まだ再生中の要素が見つかる.
			if(!m_SlideContents[i].IsFInish())
			{
				return false;
			}
		}

		//	再生中のものはなかった.
		return true;
	}

	/// <summary>
	/// スライドコンポーネントを格納.
	/// </summary>
	private void SetSlideContents()
	{
		if(m_SlideContents != null)
		{
			m_SlideContents.Clear();
		}

		//	クエスト章パネルが非表示になっている場合は処理をしない.
		if(!m_ScrollRect.gameObject.activeSelf)
		{
			return;
		}

		//	表示されている要素すべてにSlideContentCtrlコンポーネントを設定.
		for(int i=0;i<m_InfiniteScroll.m_ItemList.Count;i++)
		{
			QuestChapterCtrl InfoCtrl	= m_InfiniteScroll.m_ItemList[i].GetComponent<QuestChapterCtrl>();

			if(m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
			{
				m_SlideContents.Add(InfoCtrl.GetSlideContent());
			}
		}
	}

	/// <summary>
	/// 開く準備.
	/// </summary>
	public void SlideInSetUp()
	{
		//	スライドコンポーネントを格納.
		SetSlideContents();

		//	スライド設定.
		for(int i=0;i<m_SlideContents.Count;i++)
		{
			// The row's position in the collected list is passed, so rows can be set up in order.
			m_SlideContents[i].SlideInSetUp(i);
		}
	}

	/// <summary>
	/// 閉じる準備.
	/// </summary>
	private void SlideOutSetUp()
	{
		//	スライドコンポーネントを格納.
		SetSlideContents();

		//	スライド設定.
		for(int i=0;i<m_SlideContents.Count;i++)
		{
			m_SlideContents[i].SlideOutSetUp(i);
		}
	}

	/// <summary>
	/// アニメーション開始通知.
	/// Animatorのイベントで通知される.
	/// </summary>
	public void OnStartSlide()
	{
		//	アニメーション開始通知.
		for(int i=0;i<m_SlideContents.Count;i++)
		{
			m_SlideContents[i].OnStartSlide();
		}
	}

	/// <summary>
	/// 時間制御.
	/// </summary>
	/// <param name="iTime">アニメーション時間.</param>
	public void SetTime(float iTime)
	{
		//	アニメーション時間を設定.
		for(int i=0;i<m_SlideContents.Count;i++)
		{
			// Passes the same time to every collected row so they move together.
			m_SlideContents[i].SetTime(iTime);
		}
	}

	/// <summary>
	/// 章平面クリック時に親側へ通知する.
	/// </summary>
	/// <param name="a_Index">a_Index.</param>
	/// <param name="a_QuestListVO">a_QuestListVO.</param>
	public void	OnChapterClickCallback( int a_Index, QuestListVO a_QuestListVO )
	{
		m_SelectQuestListIndex		= a_Index;
		m_SelectQuestListVO			= a_QuestListVO;
		m_OnChapterClickCallback();
	}

	/// <summary>
	/// 選択されていた一覧を保存(通常一覧の章が解禁時に必要) ListMode変更前に呼び出すこと.
	/// </summary>
	/// <param name="iListVO">Quest info.</param>
	public	void	SetListVO( QuestListVO iListVO )
	{
		m_SelectQuestListVO	= iListVO;
		// Event entries switch the mode to COLLECTION; other entries keep the current mode.
		if( m_SelectQuestListVO.IsEvent() )
		{
			m_ListMode	= LIST_MODE.COLLECTION;
		}
	}

	/// <summary>
	/// 章平面をタップされた時のコールバックを設定.
	/// </summary>
	public	void	SetOnChapterClickCallback( Action a_OnOnChapterClickCallback )
	{
		m_OnChapterClickCallback = a_OnOnChapterClickCallback;
	}

	/// <summary>
	/// リセットボタンをタップされた時のコールバックを設定.
	/// </summary>
	public	void	SetOnResetButtonClickCallback( Action< string > a_Callback )
	{
		m_OnResetButtonCallback		= a_Callback;
	}

	/// <summary>
	/// 章が解禁された演出終了後処理.
	/// </summary>
	public	void	SetOnUnlockFinishCallback( Action callback )
	{
		m_OnUnlockFinishCallback	= callback;
	}

	//	スクロール位置を最後に合わせる.
	private	void	SetScrollLastPosition()
	{
		// Clamping keeps the index at 0 for an empty list. With 5 rows and ItemScale 100, the
		// content moves to y = 400.
		var	ClampItemIndex		= Mathf.Clamp( m_QuestListVO.Count - 1, 0, m_QuestListVO.Count - 1 );
		var	ItemScale			= m_InfiniteScroll.ItemScale;
		m_ScrollRect.content.anchoredPosition	= new Vector2( m_ScrollRect.content.anchoredPosition.x, ItemScale * ClampItemIndex );
	}
}
