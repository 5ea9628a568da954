/*
 * Drives a looping carousel of mission banners. Init rebuilds the banner list in a fixed order:
 * daily at 0, achievement at 1, then one per event achievement from 2. It picks the starting index
 * from the requested category and event id, then starts LoadBannerForWeb. That coroutine downloads
 * the images one after another, and LoadEndCallback stores each result by id. After the download
 * loop, SetScrollAndSelector sets up the scroll and selector and raises IsLoadCompleted, and
 * Update ignores input until then. Update and OnUpdateItem both wrap unbounded scroll positions
 * into list indices.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class cDailyMissionBannerScrollerCtrl : MonoBehaviour, IInfiniteScrollSetup
{
    #region MissionBannerStruct.
    /// <summary>
    /// One banner's data. Its list position decides which download id it uses and which slot
    /// LoadEndCallback fills.
    /// </summary>
    private class MissionBannerStruct
    {
        // Tab category.
        public eDailyMission_TabCategory category ;
        // Image(Sprite).
        public Sprite sprite ;
        // Url.
        public string imageUrl ;

        // UpdateTime.
        public long updateTime ;
        // LastUpdateTime.
        public long lastUpdateTime ;

        // EventAchievementControlId.
        public string eventAchievementControlId ;

        // Container of ItemCount.
        public int itemCount ;


        // Instance.
        public MissionBannerStruct(
            eDailyMission_TabCategory arg_category ,
            Sprite arg_sprite ,
            string arg_imageUrl ,
            long arg_updateTime ,
            long arg_lastUpdateTime ,
            string arg_eventAchievementControlId = "" ,
            int arg_itemCount = 0)
        {
            this.category       = arg_category ;
            this.sprite         = arg_sprite ;
            this.imageUrl       = arg_imageUrl ;

            this.updateTime     = arg_updateTime ;
            this.lastUpdateTime = arg_lastUpdateTime ;

            this.eventAchievementControlId = arg_eventAchievementControlId ;

            // Init sets this to the banner's own list position (0, 1, then i + 2).
            this.itemCount      = arg_itemCount ;
        }
    }
    #endregion

    // Container for banner-image.
    [SerializeField,Header("無限スクロール")]
    private InfiniteScroll m_InfiniteScroll = default ;
    // ScrollRect.
    [SerializeField,Header("スクロール領域")]
    private ScrollRect m_ScrollRect = default ;

    // Back-button.
    [SerializeField,Header("左矢印ボタン")]
    private ButtonCtrl m_ArrowLeftButton = default ;
    // Next-button.
    [SerializeField,Header("右矢印ボタン")]
    private ButtonCtrl m_ArrowRightButton = default ;
    // ScrollSelector.
    [SerializeField,Header("スナップ用")]
    private ScrollSelector m_ScrollSelector = default ;

    // バナー画像が読み込めない時の画像.
    [SerializeField,Header("バナー画像読み込み失敗時の画像")]
    private Sprite m_NonSprite = null ;

    // バナーたち.
    private List<MissionBannerStruct> m_MissionBannerStructList = new List<MissionBannerStruct>() ;
    // バナーの枚数.
    private int m_BannerCount = - 1 ;

    // 現在のindex.
    private int m_CurrentIndex = 0 ;


    // 一つ前のフレームでドラッグ中かどうか.
    private bool m_IsPreFrameDragging = false ;

    // ロード完了したかどうか.
    private bool m_IsLoadCompleted = false ;

    // ロードに失敗したURLのログ.
    private List<string> m_ErrorUrlList = new List<string>() ;

    // バナーをドラッグした時のコールバック.
    Action m_BannerDragBeginCallback ;

    #region Banner-ID Macro.
    /// <summary>
    /// Fixed download ids for the first two banners, also matched by LoadEndCallback. Event banners
    /// use their control id instead, so an event id equal to one of these would land in slot 0 or
    /// 1.
    /// </summary>
    private const string DAILY_MISSION_BANNER_NAME = "mission_daily" ;
    private const string ACHIEVEMENT_BANNER_NAME = "mission_achievement" ;
    #endregion

    // Debug.
    private BaseDebug m_BaseDebug = new BaseDebug() ;



    #region Public functions.
    // ButtonCtrl(Left).
    public ButtonCtrl ArrowLeftButton
    {
        get { return m_ArrowLeftButton ; }
    }
    // ButtonCtrl(Right).
    public ButtonCtrl ArrowRightButton
    {
        get { return m_ArrowRightButton ; }
    }
    // ScrollSelector.
    public ScrollSelector ScrollSelector
    {
        get { return m_ScrollSelector ; }
    }

    // 現在のIndex.
    public int CurrentIndex
    {
        get{ return this.m_CurrentIndex ; }
    }
    // 現在のタブカテゴリ.
    public eDailyMission_TabCategory CurrentTabCategory
    {
        // Valid only after Init has filled the list; before that the list is empty and this
        // indexer throws.
        get { return m_MissionBannerStructList[ m_CurrentIndex ].category ; }
    }
    // CurrentEventAchievementControlId.
    public string CurrentEventAchievementControlId
    {
        get { return m_MissionBannerStructList[ m_CurrentIndex ].eventAchievementControlId ; }
    }

    // ロード完了したかどうか.
    public bool IsLoadCompleted
    {
        get { return this.m_IsLoadCompleted ; }
    }
    // ロード失敗したURLリスト.
    public List<string> ErrorUrlList
    {
        get { return this.m_ErrorUrlList ; }
    }
    #endregion



    #region Private functions.
    // Bannerの読み込み(Web).
    private IEnumerator LoadBannerForWeb()
    {
        // Check for banner and mission-list.
        if( this.m_BannerCount != this.m_MissionBannerStructList.Count )
        {
            m_BaseDebug.LogErrorFormat( "バナー数とミッション数が違います！！ banner:{0}, mission:{1}" ,
              this.m_BannerCount ,
              this.m_MissionBannerStructList.Count ) ;

            // Leaving here skips SetScrollAndSelector, so IsLoadCompleted stays false and Update
            // keeps returning early.
            yield break ;
        }


        // ファイル名を指定.
        int i = 0 ;
        // Each yield waits for one banner's download coroutine before the next starts, so
        // SetScrollAndSelector runs only after every download coroutine has returned.
        for( i = 0 ; i < this.m_BannerCount ; ++ i )
        {
            // Fix file-name and convert to ServerPath.
            string fileId = string.Empty ;
            // The callback finds the slot by this id rather than by position, so the id chosen
            // here must match what LoadEndCallback tests.
            if( i == 0 )
            {
                // Daily missions.
                fileId = DAILY_MISSION_BANNER_NAME ;
            }
            else if( i == 1 )
            {
                // Achievement.
                fileId = ACHIEVEMENT_BANNER_NAME ;
            }
            else
            {
                // Event achievement.
                fileId = this.m_MissionBannerStructList[ i ].eventAchievementControlId ;
            }

            // The relative image path is appended to the base URL, and fileId comes back to
            // LoadEndCallback as its id argument.
            yield return StartCoroutine( SA.m_ServerResourceManager.DownloadBanner(
              fileId ,
              SVO.m_SakashoAssetBaseUrl + this.m_MissionBannerStructList[ i ].imageUrl ,
              "Server_Asset/Mission/Banner" ,
              LoadEndCallback ) ) ;
        }


        // スクロールとセレクター設定.
        this.SetScrollAndSelector() ;
    }
    // 読み込み終了時のコールバック.
    private void LoadEndCallback( Sprite sprite , string id , string errorString )
    {
        // Set banner image and check for id.

        Sprite loadSprite = null ;

        // Load error?
        if( sprite == null )
        {
            // Set sprite to non-image.
            loadSprite = this.m_NonSprite ;
        }
        else
        {
            // Set sprite to banner
            loadSprite = sprite ;
        }

        // A null sprite has already been swapped for m_NonSprite, so a failed banner still shows
        // the fallback image.
        if( id == DAILY_MISSION_BANNER_NAME )
        {
            // Daily missions.
            this.m_MissionBannerStructList[ 0 ].sprite = loadSprite ;
        }
        else if( id == ACHIEVEMENT_BANNER_NAME )
        {
            // Achievement.
            this.m_MissionBannerStructList[ 1 ].sprite = loadSprite ;
        }
        else
        {
            // Event achievement.
            for( int i = 2 ; i < this.m_MissionBannerStructList.Count ; ++ i )
            {
                // Only the first event banner with this control id gets the sprite; a later
                // duplicate keeps null.
                if( this.m_MissionBannerStructList[ i ].eventAchievementControlId == id )
                {
                    this.m_MissionBannerStructList[ i ].sprite = loadSprite ;
                    break ;
                }
            }
        }

        // Urlに書かれているidエラーの時.
        if( errorString != string.Empty )
        {
            // Any non-empty error string is recorded, whether or not a sprite arrived. Only Init
            // clears the list.
            this.m_ErrorUrlList.Add( errorString ) ;
        }
    }

    // スクロールとセレクターの設定.
    private void SetScrollAndSelector()
    {
        // InfiniteScrollを初期化.
        m_InfiniteScroll.InitForLimited( this , m_ScrollRect , this.m_BannerCount ) ;
        // セレクターの設定.
        m_ScrollSelector.InitWithInfiniteScroll( this.m_BannerCount , 1 , m_ArrowLeftButton , m_ArrowRightButton , m_CurrentIndex , 0 ) ;


        // ロード完了.
        this.m_IsLoadCompleted = true ;
    }
    #endregion



    #region Public functions.
    // 初期化.
    public void Init( eDailyMission_TabCategory initCategory , string initEventMissionId )
    {
        // ロード完了フラグをリセットしておく.
        this.m_IsLoadCompleted = false ;


        // 書き換え予定のリストをリセットしておく.
        this.m_ErrorUrlList.Clear() ;

        // Releases images of banners.
        for( int i = 0 ; i < this.m_MissionBannerStructList.Count ; ++ i )
        {
            // The sprites from the previous Init are released before the list is rebuilt, so a
            // repeated Init does not keep the old images.
            MemUtil.SafeReleaseSprite( this.m_MissionBannerStructList[ i ].sprite ) ;
        }
        // Clear contained banner.
        this.m_MissionBannerStructList.Clear() ;


        // デイリーミッション.
        this.m_MissionBannerStructList.Add( new MissionBannerStruct(
          eDailyMission_TabCategory.DAILY_MISSION ,
          null ,
          SVO.dailyMission_list.banner_image_url ,
          SVO.dailyMission_list.moddt ,
          SVO.dailyMission_list.last_moddt ,
          string.Empty ,
          0 ) ) ;


        // 実績.
        this.m_MissionBannerStructList.Add( new MissionBannerStruct(
          eDailyMission_TabCategory.ACHIEVEMENT ,
          null ,
          SVO.achievement_list.banner_image_url ,
          SVO.achievement_list.moddt ,
          SVO.achievement_list.last_moddt ,
          string.Empty ,
          1 ) ) ;


        // イベント実績.
        List<AchievementListVO> tEventList = SVO.event_achievement_list ;
        // Event banners follow in source order, so event i sits at list index i + 2.
        for( int i = 0 ; i < tEventList.Count ; ++ i )
        {
            this.m_MissionBannerStructList.Add( new MissionBannerStruct(
              eDailyMission_TabCategory.EVENT_MISSION ,
              null ,
              tEventList[ i ].banner_image_url ,
              tEventList[ i ].moddt ,
              tEventList[ i ].last_moddt ,
              tEventList[ i ].event_achievement_control_id ,
              i + 2 ) ) ;
        }


        // バナーの枚数.
        this.m_BannerCount = this.m_MissionBannerStructList.Count ;


        // 指定されたカテゴリのバナーを探す.
        for( int i = 0 ; i < this.m_BannerCount ; ++ i )
        {
            // The first banner of the requested category wins. If none matches, m_CurrentIndex
            // keeps its previous value (0 before the first Init).
            if( m_MissionBannerStructList[ i ].category != initCategory )
            {
                continue ;
            }

            // いれた値によってIndexを決める.
            // ミッションICからミッションタブに遷移した時以外は必ずここに入る.
            if( ( m_MissionBannerStructList[ i ].category != eDailyMission_TabCategory.EVENT_MISSION )
                ||
                ( m_MissionBannerStructList[ i ].category == eDailyMission_TabCategory.EVENT_MISSION
                  && m_MissionBannerStructList[ i ].eventAchievementControlId.Equals( initEventMissionId ) ) )
            {
                // 該当するバナーに切り替える.
                this.m_CurrentIndex = i ;

                m_BaseDebug.LogFormat( "index:{0}, category:{1}, id:{2}", i ,
                  initCategory , initEventMissionId ) ;

                break ;
            }
        }

        // バナーの読み込み.
        StartCoroutine( this.LoadBannerForWeb() ) ;
    }

    // 更新.
    void Update()
    {
        // バナーが1枚以下だったら常に終了.
        if( m_BannerCount <= 1 || ! this.m_IsLoadCompleted )
        {
            // With a single banner, or before loading ends, the index stays where Init put it and
            // the drag callback never fires.
            return ;
        }

        // 今ドラッグしていて前フレームドラッグしていなかったとき
        if( !m_IsPreFrameDragging && m_ScrollSelector.IsDragging )
        {
            // ドラッグした時コールバックを呼ぶ
            m_BannerDragBeginCallback() ;
        }
        // ドラッグ中の状態を保存.
        m_IsPreFrameDragging = m_ScrollSelector.IsDragging ;

        // スクロールの位置から現在のインデックスを取得.
        m_CurrentIndex = Mathf.Abs( m_ScrollSelector.m_CurrentHorizontalIndex % m_BannerCount ) ;
        // The selector index is unbounded. A negative value is mapped by multiplying by (count -
        // 1), which equals -1 modulo count. For example, with 4 banners: -1 gives 1 * 3 % 4 = 3,
        // -2 gives 6 % 4 = 2, and -3 gives 9 % 4 = 1.
        if( m_ScrollSelector.m_CurrentHorizontalIndex < 0 )
        {
            m_CurrentIndex = m_CurrentIndex * ( m_BannerCount - 1 ) % m_BannerCount ;
        }
    }

    // バナーのドラッグ開始時のコールバックを登録する
    public void SetBeginBannerDragCallback( Action callback )
    {
        m_BannerDragBeginCallback = callback ;
    }

    // 全てのアイテムを生成し終わった直後に呼ばれる
    // コンテンツ初期化後にコールバックを登録
    public void OnPostSetupItems()
    {
        m_InfiniteScroll.onUpdateItem.AddListener( OnUpdateItem ) ;

        // バナーが一枚だけなら移動停止
        if( m_BannerCount <= 1 )
        {
            // A single banner only springs back when dragged. More banners allow unbounded
            // movement so the carousel can loop.
            m_ScrollRect.movementType = ScrollRect.MovementType.Elastic ;
        }
        else
        {
            m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted ;
        }
    }

    // アイテムを更新(バナー)
    public void OnUpdateItem( int itemCount , GameObject obj )
    {
        // バナー毎にボタンに設定するID.
        if( m_BannerCount == 1 )
        {   // バナーが一枚だけのとき
            // With one banner, only item 0 is shown, and neighbouring item slots are hidden
            // instead of repeating it.
            if( itemCount < 0 || itemCount >= m_BannerCount )
            {
                obj.SetActive( false ) ;
                return ;
            }
            else
            {
                obj.SetActive( true ) ;
            }
        }
        else
        {
            if( itemCount < 0 )
            {   // 小数点になる為、１足して０始まりのIDにしてから１引く
                // Shifting by one keeps -1 on the last banner. With 3 banners: -1 gives 2 - 0 = 2,
                // -3 gives 2 - 2 = 0, and -4 gives 2 - (3 % 3) = 2.
                itemCount = m_BannerCount - 1 -
                  Mathf.Abs( itemCount + 1 ) % m_BannerCount ;
            }
            else
            {
                itemCount = Mathf.Abs( itemCount ) % m_BannerCount ;
            }
        }

        m_BaseDebug.LogFormat( "{0}/{1}" , m_BannerCount , itemCount ) ;



        // Assign.
        cDailyMissionBannerCtrl tControl = obj.GetComponent<cDailyMissionBannerCtrl>() ;
        // The sprite may still be null if its download callback never assigned it.
        tControl.BannerImage.sprite = this.m_MissionBannerStructList[ itemCount ].sprite ;
    }
    #endregion


    // Destroy.
    private void OnDestroy()
    {
        // Releases each banner's sprite before the list is cleared. The ref call on the fallback
        // sprite lets the helper reset the field itself.
        for( int i = 0 ; i < this.m_MissionBannerStructList.Count ; ++ i )
        {
            MemUtil.SafeReleaseSprite( this.m_MissionBannerStructList[ i ].sprite ) ;
        }

        MemUtil.SafeReleaseSprite( ref this.m_NonSprite ) ;

        this.m_MissionBannerStructList.Clear() ;
    }
}
