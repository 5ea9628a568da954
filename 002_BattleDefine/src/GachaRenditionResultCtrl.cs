/*
 * Builds and plays the gacha result panel from a GachaResultResponseVO. Make clears the previous
 * icons and loads the saved NEW id lists. It then lays out at most eleven rewards in an upper grid
 * of five and a lower grid of six, or, for more, fills m_ResultIconStructList and lets
 * InfiniteScroll fill rows of five through OnUpdateItem; MakeBonus builds bonus rewards the same
 * way as the grid path. OpenRq and CloseRq only set flags: Update turns them into Animator
 * triggers and runs the stored callback once the animator settles in OpenLoop or CloseLoop. One
 * second after opening or fading in, a mode sequence in Update closes the soul character icons,
 * swaps their images and reopens them. Awake keeps a single static Instance and tears down the
 * icons of any earlier one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
/// <summary>
/// ガチャ排出画面制御
/// </summary>
public class GachaRenditionResultCtrl : MonoBehaviour, IInfiniteScrollSetup
{

    // 実行モード
    private enum MODE
    {
        /// <summary>
        /// NONE means no soul sequence is running; Update walks the other modes in the order
        /// CLOSE_INIT, CLOSE_LOOP, OPEN_INIT, OPEN_LOOP and back to NONE, each INIT case running
        /// for one frame and each LOOP case waiting frame by frame until its icons finish.
        /// </summary>
        NONE = 0,
        ICONS_CLOSE_INIT = 1,
        ICONS_CLOSE_LOOP = 2,
        ICONS_OPEN_INIT = 3,
        ICONS_OPEN_LOOP = 4,
    }

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    private Animator m_Animator = null;

    #region アイコンプレハブ

    /// <summary>
    /// アイコンプレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_CharaIconPrefab = null;

    /// <summary>
    /// アクセサリーアイコンプレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_AccessoryIconPrefab = null;

    /// <summary>
    /// アイテムアイコンプレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_ItemIconPrefab = null;

    #endregion
    #region アイコンコントロール

    /// <summary>
    /// アイコンを表示しているオブジェクト
    /// </summary>
    [SerializeField,Header("アイコンを表示しているオブジェクトの親オブジェクト")]
    private GachaRenditionResultIconViewCtrl m_IconViewCtrl = null;

    #endregion

    #region スクロールなし設定
    #region Spacing制御
    /// <summary>
    /// おまけ表示時にSpacingを変更するGridLayoutGroup
    /// </summary>
    [SerializeField,Header("おまけ表示時にSpacingを変更するGridLayoutGroup")]
    private GridLayoutGroup m_DropItemGridLayout = null;

    /// <summary>
    /// 下グリッドのつまり
    /// </summary>
    private const float UPPER_LOWER_GRID_SPACE_TO_BONUS = 30f;
    #endregion
    #region アイコンのセット

    /// <summary>
    /// 上グリッドのTransform
    /// </summary>
    [SerializeField]
    private Transform m_DropItemUpperGrid = null;

    /// <summary>
    /// 下グリッドのTransform
    /// </summary>
    [SerializeField]
    private Transform m_DropItemLowerGrid = null;

    /// <summary>
    /// 上グリッドのセル数
    /// </summary>
    private const int UPPER_CELL_NUM = 5;

    /// <summary>
    /// 下グリッドのセル数
    /// </summary>
    private const int LOWER_CELL_NUM = 6;

    #endregion
    #endregion

    #region スクロールあり設定
    #region スクロール
    /// <summary>
    /// Boxガチャの100連ボタン時に使用するオブジェクト
    /// </summary>
    [SerializeField,Header("Boxガチャの100連ボタン時に使用するオブジェクト")]
    private CustomScrollRect m_BoxGachaScrollView = null;

    /// <summary>
    /// Boxガチャのスクロールリスト
    /// </summary>
    [SerializeField,Header("Boxガチャのスクロールリスト")]
    private InfiniteScroll m_InfiniteScroll = null;
    #endregion

    #endregion
    #region テキスト

    /// <summary>
    /// 技ストック用のキャプションテキスト
    /// </summary>
    [SerializeField]
    private Text m_SkillStockCaptionText = null;

    /// <summary>
    /// 技ストックの数用テキスト
    /// </summary>
    [SerializeField]
    private Text m_SkillStockNumText = null;
 
    /// <summary>
    /// 技ストックの数の最大値用のテキスト
    /// </summary>
    [SerializeField]
    private Text m_SkillStockNumMaxText = null;
 
    /// <summary>
    /// 装備ストック用のキャプションテキスト
    /// </summary>
    [SerializeField]
    private Text m_EquipStockCaptionText = null;

    /// <summary>
    /// 装備ストックの数用テキスト
    /// </summary>
    [SerializeField]
    private Text m_EquipStockNumText = null;
 
    /// <summary>
    /// 装備ストックの数の最大値用のテキスト
    /// </summary>
    [SerializeField]
    private Text m_EquipStockNumMaxText = null;

    #endregion

    /// <summary>
    /// タップで次へ進むボタン(OnPointerClickCallbackにメソッドをセットすることでセットできる)
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_TapNextButton = null;

    /// <summary>
    /// Stored by Make only when the result is non-null and has at least one reward; MakeBonus reads
    /// its bonus list later, so MakeBonus logs an error and builds nothing until Make has stored a
    /// result.
    /// </summary>
    private GachaResultResponseVO m_GachaResultResponseVO = null;
    /// <summary>
    /// Chosen in Make: true when the result has more than UPPER_CELL_NUM + LOWER_CELL_NUM (11)
    /// rewards. It selects the scroll layout, makes Update keep the scroll view shown, and decides
    /// whether SetGachaRenditionFinishCallBack hooks the tap button.
    /// </summary>
    private bool m_IsUseScrollList = false;

    /// <summary>
    /// True from OpenRq until the wrapper callback built in CloseRq runs after the close animation
    /// settles.
    /// </summary>
    private bool m_IsShowResult = false;
    public bool isShowResult { get { return m_IsShowResult; } }
    /// <summary>
    /// Requests consumed by Update: the trigger fires on a frame when the animator is not already
    /// settled in the target loop state, then the flag clears and m_CallbackRq is set.
    /// </summary>
    private bool m_OpenRq = false;
    private bool m_CloseRq = false;
    /// <summary>
    /// Set once a trigger has fired, so m_OnFinished runs on the first frame the animator settles
    /// in OpenLoop or CloseLoop, whichever was requested.
    /// </summary>
    private bool m_CallbackRq = false;
    /// <summary>
    /// True when m_OnFinished waits for OpenLoop, false when it waits for CloseLoop.
    /// </summary>
    private bool m_CallbackOnOpen = false;
    /// <summary>
    /// True once any character reward built by Make or MakeBonus is not new and is a soul; the
    /// delayed callbacks started in OpenRq and FadeInToIconList read it to start the soul sequence.
    /// Make and MakeBonus reset it before building.
    /// </summary>
    private bool m_HasSoul = false;
    /// <summary>
    /// Runs at most once per request: Update calls it when the animator reaches the awaited loop
    /// state and then sets it to null. OpenRq stores the caller's action as given, while CloseRq
    /// stores a wrapper that also clears m_IsShowResult.
    /// </summary>
    private Action m_OnFinished = null;

    /// <summary>
    /// 排出キャラアイコン
    /// </summary>
    private List<GachaRenditionResultCharaIconCtrl> m_CharaIconCtrls = new List<GachaRenditionResultCharaIconCtrl>();
    /// <summary>
    /// 排出したアクセサリーのアイコンCtrl
    /// </summary>
    private List<GachaRenditionResultAccessoryIconCtrl> m_AccessoryIconCtrls = new List<GachaRenditionResultAccessoryIconCtrl>();
    /// <summary>
    /// 排出したアイテムのアイコンCtrl
    /// </summary>
    private List<GachaRenditionResultItemIconCtrl> m_ItemIconCtrls = new List<GachaRenditionResultItemIconCtrl>();

    /// <summary>
    /// NEWアイコン表示用のNEWキャラへのID
    /// </summary>
    private List<string> m_NewCharaIds = new List<string>();
    /// <summary>
    /// NEWアイコン表示用のNEWアクセサリーへのID
    /// </summary>
    private List<string> m_NewAccessoryIds = new List<string>();
    /// <summary>
    /// NEWアイコン表示用のNEWアイテムへのID
    /// </summary>
    private List<string> m_NewItemIds = new List<string>();

    /// <summary>
    /// 1行内のアイコン数
    /// </summary>
    private const int MAX_ONE_LINE_ICON_NUM = 5;
    /// <summary>
    /// Number of scroll rows, each holding up to MAX_ONE_LINE_ICON_NUM icons; computed as a
    /// rounded-up division in MakeGachaResultUseScrollList.
    /// </summary>
    private int m_MaxViewContentNum = 0;
    /// <summary>
    /// One entry per reward in result order, filled only in scroll mode; OnUpdateItem slices it
    /// into rows by index.
    /// </summary>
    private List<GachaRenditionResultIconStruct> m_ResultIconStructList = new List<GachaRenditionResultIconStruct>();
	private BaseDebug m_BaseDebug = new BaseDebug();

    private MODE m_Mode;

    /// <summary>
    /// Set in Awake to the newest instance; the older instance's icons are torn down first.
    /// </summary>
    public static GachaRenditionResultCtrl Instance { get; private set; }

    public bool IsUseScrollList { get { return m_IsUseScrollList; } }

    /// <summary>
    /// 全てのキャラのアイコンCtrlの読み込みが完了しているか
    /// </summary>
    private bool IsLoadFinishedAllCharaIconCtrls
    {
        // An empty list counts as finished because the loop never runs; only a null list yields
        // false.
        get
        {
            if (m_CharaIconCtrls == null)
            {
                return false;
            }
            for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
            {
                if (!m_CharaIconCtrls[i].IsLoadCompleted)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 全てのアクセサリーのアイコンCtrlの読み込みが完了しているか
    /// </summary>
    private bool IsLoadFinishedAllAccessoryIconCtrls
    {
        get
        {
            if(m_AccessoryIconCtrls == null)
            {
                return false;
            }
            for (int i = 0; i < m_AccessoryIconCtrls.Count; ++i)
            {
                // Accessory icons report loading through their AccessoryPrefab rather than through
                // a property on the control itself.
                if(!m_AccessoryIconCtrls[i].AccessoryPrefab.IsLoadCompleted())
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 全てのアイテムのアイコンCtrlの読み込みが完了しているか
    /// </summary>
    private bool IsLoadFinishedAllItemIconCtrls
    {
        get
        {
            if (m_ItemIconCtrls == null)
            {
                return false;
            }
            for (int i = 0; i < m_ItemIconCtrls.Count; ++i)
            {
                if (!m_ItemIconCtrls[i].IsLoadCompleted)
                {
                    return false;
                }
            }
            return true;
        }
    }

    private void Awake()
    {
        // A second panel replacing the first destroys the first panel's icon objects before taking
        // over Instance.
        if (Instance != null)
        {
            Instance.AllDestroyGameObjectAndCtrl();
        }
        Instance = this;
    }

    /// <summary>
    /// Destroys the icon objects this panel created and then drops the prefab references.
    /// </summary>
    private void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();

        m_CharaIconPrefab = null;
        m_AccessoryIconPrefab = null;
        m_ItemIconPrefab = null;
    }
    
    /// <summary>
    /// キャラやアイテムが読み込み終わったか
    /// </summary>
    /// <returns></returns>
    public bool IsLoadFinished()
    {
        // Checks characters, then accessories, then items, returning false at the first list with
        // an icon still loading; with no icons at all it returns true.
        if (!IsLoadFinishedAllCharaIconCtrls)
        {
            return false;
        }
        if(!IsLoadFinishedAllAccessoryIconCtrls)
        {
            return false;
        }
        if (!IsLoadFinishedAllItemIconCtrls)
        {
            return false;
        }
        return true;
    }

    private void ModeChange(MODE mode)
    {
        m_Mode = mode;
        return;
    }

	private void Update()
    {
		// Runs every frame while the scroll layout is in use and the panel is not settled in
		// OpenLoop, including during the open transition, keeping the scroll view active and its
		// content at the top so the list appears from its first row.
		if( m_IsUseScrollList && !IsOpen() )
		{
            // スクロールビューを表示し、最上段へ
            m_BoxGachaScrollView.gameObject.SetActive ( true );
            // Both the normalized position and the content's anchored y are reset;
            // anchoredPosition is a struct value, so it is copied, edited and assigned back.
            m_BoxGachaScrollView.verticalNormalizedPosition = 1.0f;
            var pos = m_BoxGachaScrollView.content.anchoredPosition;
            pos.y = 0;
            m_BoxGachaScrollView.content.anchoredPosition = pos;
		}
        if(m_OpenRq)
        {
            // Open is skipped while the animator already reports OpenLoop; in that case the
            // request flag stays set.
            if(!IsOpen())
            {
                Open();
                m_OpenRq = false;
                m_CallbackRq = true;
            }
        }
        if(m_CloseRq)
        {
            if(!IsClose())
            {
                Close();
                m_CloseRq = false;
                m_CallbackRq = true;
            }
        }
        // m_CallbackOnOpen picks which settled state ends the wait. Example: after CloseRq, the
        // wrapper runs on the first frame IsClose is true and is then set to null, so it runs only
        // once.
        if( m_CallbackRq && m_OnFinished != null )
        {
            if( ( m_CallbackOnOpen && IsOpen() == true ) ||
                ( !m_CallbackOnOpen && IsClose() == true ) )
            {
                m_OnFinished ();
                m_OnFinished = null;
            }
        }

        // モード制御
        switch( m_Mode )
        {
        case MODE.NONE:
            break;

        // Starts the close animation only on icons flagged IsSoul, plays one sound effect, and
        // moves to the waiting mode so the loop check begins on the next frame.
        case MODE.ICONS_CLOSE_INIT:
            // 全デフォルトキャラアイコンにクローズ演出を開始させる
            for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
            {
                if (m_CharaIconCtrls[i].IsSoul)
                {
                    m_CharaIconCtrls[i].CloseRq();
                }
            }
            // SE
            SA.m_SoundManagerCtrl.PlaySE("se276");
            ModeChange(MODE.ICONS_CLOSE_LOOP);
            break;

        case MODE.ICONS_CLOSE_LOOP:
            // 全デフォルトキャラアイコンにクローズ演出が終了するまで待機
            for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
            {
                if (m_CharaIconCtrls[i].IsSoul &&
                    !m_CharaIconCtrls[i].IsClose())
                {
                    // Returning leaves Update for this frame while any soul icon has not closed;
                    // everything above the switch has already run, and the mode stays CLOSE_LOOP
                    // for the next check.
                    return;
                }
            }
            ModeChange(MODE.ICONS_OPEN_INIT);
            break;

        case MODE.ICONS_OPEN_INIT:
            // 全デフォルトキャラアイコンをソウルアイコンへ変更開始し、オープン演出を開始させる
            for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
            {
                // Icons without master data, or not flagged as soul, are left unchanged.
                if (m_CharaIconCtrls[i].CharaMastVO == null ||
                    !m_CharaIconCtrls[i].IsSoul)
                {
                    continue;
                }
                // スロット別　ソウルアイコンID
                string soul_icon_id = string.Empty;
                // A rarity value of exactly 30 takes the icon id from the CHARA_SR_SOUL_ICON_ID
                // constant; any other rarity takes CHARA_UR_SOUL_ICON_ID.
                if (m_CharaIconCtrls[i].CharaMastVO.rarity == 30)
                {
                    soul_icon_id = game_const_mast_Proxy.Get_string("CHARA_SR_SOUL_ICON_ID");
                }
                else
                {
                    soul_icon_id = game_const_mast_Proxy.Get_string("CHARA_UR_SOUL_ICON_ID");
                }
                // The image is swapped while the icon is closed and then reopened, so the change
                // happens between the two animations.
                m_CharaIconCtrls[i].ChangeCharaIconToSoul(soul_icon_id);
                m_CharaIconCtrls[i].OpenRq();
            }
            ModeChange(MODE.ICONS_OPEN_LOOP);
            break;

        case MODE.ICONS_OPEN_LOOP:
            // 全デフォルトキャラアイコンの演出が終了するまで待機
            for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
            {
                if (m_CharaIconCtrls[i].IsSoul &&
                    !m_CharaIconCtrls[i].IsOpen())
                {
                    return;
                }
            }
            // All soul icons are open again; the sequence ends and the switch does nothing on
            // later frames.
            ModeChange(MODE.NONE);
            break;
        }
    }

    #region スクロール設定

    /// <summary>
    /// こんてんつ生成直後に呼ばれる
    /// </summary>
    public void OnPostSetupItems()
    {
        // Registers OnUpdateItem with InfiniteScroll so that each row object receives its slice of
        // results.
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);        
    }

    #region Event
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // Before MakeGachaResultUseScrollList has filled the list, the row object is left
        // untouched.
        if(m_ResultIconStructList == null || m_ResultIconStructList.Count <= 0)
        {
            return;
        }

        // itemCount is the row index; rows outside 0 to m_MaxViewContentNum − 1 are hidden.
        if (itemCount < 0 || itemCount >= m_MaxViewContentNum)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
            //アイコンをセット
            int stIndex = itemCount * MAX_ONE_LINE_ICON_NUM;
            //表示数
            int viewNum = MAX_ONE_LINE_ICON_NUM;
            // Only the last row may be short. Example with 23 results: 5 rows; row 2 takes indices
            // 10 to 14, and row 4 starts at 20 and takes 23 − 4 × 5 = 3 icons, so GetRange stays
            // inside the list.
            if(itemCount == m_MaxViewContentNum - 1)
            {
                viewNum = m_ResultIconStructList.Count - (m_MaxViewContentNum - 1) * MAX_ONE_LINE_ICON_NUM;
            }
            
            GachaRenditionResultIconLineObject lineObj = obj.GetComponent<GachaRenditionResultIconLineObject>();
            lineObj.SetIcon(m_ResultIconStructList.GetRange(stIndex, viewNum));
        }
    }
    #endregion

    /// <summary>
    /// ガチャ排出演出終了時のコールバックをセットする
    /// </summary>
    public void SetGachaRenditionFinishCallBack(Action callback)
    {
        // コールバックを設定
        if(m_IsUseScrollList)
        {
			// Only the scroll layout finishes the rendition through the tap button.
			// m_IsUseScrollList is set by Make, so this must be called after Make to pick the
			// right branch.
			m_BaseDebug.Log("***********コールバック登録されています*************");
            m_TapNextButton.SetOnPointerClickCallback(callback);
        }
        else
        {
            // In the grid layout any earlier callback is removed from the button.
            m_TapNextButton.SetOnPointerClickCallback(null);
        }
    }

    #endregion
    #region 切り替え演出

    /// <summary>
    /// おまけ欄からアイコンリストに切り替える際のフェードアウト
    /// (演出前に処理落ちしてしまうため、演出開始のContinueDropシステムコールより先に呼ばれる必要がある)
    /// </summary>
    public void FadeOutToIconList(Action callback = null)
    {
        // Delegates to the icon view control and passes the callback through unchanged.
        m_IconViewCtrl.StartFadeOut(callback);
    }
    public bool IsFadeOutToIconList()
    {
        return m_IconViewCtrl.IsFadeOut();
    }
    /// <summary>
    /// おまけ演出が終了してアイコンリストに切り替える際のフェードイン
    /// </summary>
    public void FadeInToIconList(Action callback = null)
    {
        m_IconViewCtrl.StartFadeIn(callback);
        // 1秒後にソウル演出を実行
        StartCoroutine( OutGameUtility.CoWaitTime(1.0f, () => 
        {
            // m_HasSoul is read when the one-second timer fires, not when the fade starts, so a
            // Make or MakeBonus in between decides the outcome.
            if( m_HasSoul == true )
            {
                ModeChange(MODE.ICONS_CLOSE_INIT);
            }
        }));
    }
    public bool IsFadeInToIconList()
    {
        return m_IconViewCtrl.IsFadeIn();
    }
    #endregion

    #region Open
    public void OpenRq( Action onFinished = null )
    {
        // Only flags the request; Update fires the Open trigger on a later frame. The tap button
        // is shown here and hidden again in CloseRq.
        m_OpenRq = true;
        m_CallbackOnOpen = true;
        m_OnFinished = onFinished;
        m_TapNextButton.gameObject.SetActive(true);
        m_IsShowResult = true;
        // 1秒後にソウル演出を実行
        StartCoroutine( OutGameUtility.CoWaitTime(1.0f, () => 
        {
            if( m_HasSoul == true )
            {
                ModeChange(MODE.ICONS_CLOSE_INIT);
            }
        }));
    }
    public bool IsOpen()
    {
        // A missing animator counts as open; during any transition on layer 0 the panel counts as
        // not open, even when it is heading into OpenLoop.
        if (m_Animator == null)
        {
            return true;
        }
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }
    private void Open()
    {
        // SetTrigger only requests the transition; IsOpen stays false until the transition ends in
        // the OpenLoop state.
        m_Animator.SetTrigger("Open");
    }
    #endregion

    #region Close
    public void CloseRq( Action onFinished = null )
    {
        m_CloseRq = true;
        m_CallbackOnOpen = false;
        // The caller's action runs first and then the result flag is cleared; a null onFinished
        // still clears the flag.
        Action callback = ()=>
        {
            if( onFinished != null )
            {
                onFinished();
            }
            m_IsShowResult = false;
        };
        m_OnFinished = callback;
        // Hidden as soon as closing is requested, before the animation starts.
        m_TapNextButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Mirrors IsOpen for the CloseLoop state: a missing animator counts as closed and any
    /// transition counts as not closed.
    /// </summary>
    public bool IsClose()
    {
        if (m_Animator == null)
        {
            return true;
        }
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        return false;
    }
    private void Close()
    {
        m_Animator.SetTrigger("Close");
    }
    #endregion

    /// <summary>
    /// 演出開始時に呼ばれる必要がある
    /// </summary>
    public void Make(GachaResultResponseVO a_GachaResultResponseVO)
    {
        // Both flags are reset before the null and empty checks, so an empty result leaves grid
        // mode with no soul sequence while keeping the previous icons and the previously stored
        // result.
        m_HasSoul = false;
        m_IsUseScrollList = false;
        if (a_GachaResultResponseVO == null)
        {
            return;
        }
        if (a_GachaResultResponseVO.gacha.Count == 0)
        {
            return;
        }

        m_GachaResultResponseVO = a_GachaResultResponseVO;

        // NEW state is decided against these saved id lists; the Check methods add to them and
        // save them back as icons are built.
        m_NewCharaIds = CharaProxy.LoadNewCharaIds();
        m_NewAccessoryIds = AccessoryProxy.LoadNewAccessoryIds();
        m_NewItemIds = ItemBoxProxy.LoadNewItemIds();

        // Icons of the previous draw are cleared before the new ones are made.
        ClearCharaIcons();
        ClearAccessoryIcons();
        ClearItemIcons();

		// Example: 11 rewards fit the 5 + 6 grids; 12 or more switch to the scroll list.
		m_IsUseScrollList = m_GachaResultResponseVO.gacha.Count > LOWER_CELL_NUM + UPPER_CELL_NUM;
		if ( m_IsUseScrollList == true )
		{
            MakeGachaResultUseScrollList();
		}
		else
		{
            MakeGachaResultUseUpperAndLower( m_GachaResultResponseVO.gacha );
		}

		// [dolg用]倉庫上限数
		m_BaseDebug.Log("before");
		m_BaseDebug.LogFormat("技所持数：{0}", SVO.user_data.curr_skl_accessory_cnt);
		m_BaseDebug.LogFormat("装備所持数：{0}", SVO.user_data.curr_equ_accessory_cnt);

        // ガチャ結果で受け取ったカウントとマックス値を、ユーザーデータにセット(キャップアニメーション：ph3後用)
        SVO.user_data.curr_skl_accessory_cnt = m_GachaResultResponseVO.curr_skl_accessory_cnt;
        // The counts and limits from the result overwrite the user data held in SVO, so later
        // readers of SVO.user_data see the values after this draw.
        SVO.user_data.max_skl_accessory_cnt = m_GachaResultResponseVO.max_skl_accessory_cnt;
        SVO.user_data.max_skl_accessory_cnt_limit = m_GachaResultResponseVO.max_skl_accessory_cnt_limit;
        SVO.user_data.curr_equ_accessory_cnt = m_GachaResultResponseVO.curr_equ_accessory_cnt;
        SVO.user_data.max_equ_accessory_cnt = m_GachaResultResponseVO.max_equ_accessory_cnt;
        SVO.user_data.max_equ_accessory_cnt_limit = m_GachaResultResponseVO.max_equ_accessory_cnt_limit;

		m_BaseDebug.Log("after");
		m_BaseDebug.LogFormat("技所持数：{0}", SVO.user_data.curr_skl_accessory_cnt);
		m_BaseDebug.LogFormat("装備所持数：{0}", SVO.user_data.curr_equ_accessory_cnt);

		// 技ストック用テキスト
        m_SkillStockCaptionText.text = text_mast_Proxy.Get_string("GACHA_RESULT_SKILL_STOCK");
        // The {0,3} format right-aligns to three characters, so 7 becomes "  7"; the max text uses
        // the same width after the slash string.
        m_SkillStockNumText.text = string.Format("{0,3}",(object)m_GachaResultResponseVO.curr_skl_accessory_cnt);
        m_SkillStockNumMaxText.text = $"{text_mast_Proxy.Get_string("ACCESSORY_SLASH")}{m_GachaResultResponseVO.max_skl_accessory_cnt,3}";

        // 装備ストック用テキスト
        m_EquipStockCaptionText.text = text_mast_Proxy.Get_string("GACHA_RESULT_EQUIP_STOCK");
        m_EquipStockNumText.text = string.Format("{0,3}",(object)m_GachaResultResponseVO.curr_equ_accessory_cnt);
        m_EquipStockNumMaxText.text = $"{text_mast_Proxy.Get_string("ACCESSORY_SLASH")}{m_GachaResultResponseVO.max_equ_accessory_cnt,3}";
    }

    /// <summary>
    /// おまけ欄を作成する
    /// </summary>
	public void MakeBonus()
	{
        // Both flags are reset before the checks; the main draw's icon lists are kept, and the
        // bonus icons are appended to them.
        m_HasSoul = false;
        m_IsUseScrollList = false;
        if (m_GachaResultResponseVO == null)
        {
            m_BaseDebug.LogError("GachaResultResponseVOがありません！！");
            return;
        }
        if(!m_GachaResultResponseVO.HasRewardBonus())
        {
            m_BaseDebug.LogErrorFormat("おまけ情報がありません！！ 通常景品数:{0}, おまけ景品数:{1}", m_GachaResultResponseVO.gacha.Count, m_GachaResultResponseVO.bonus.Count);
            return;
        }

        // With more than 5 bonus rewards the lower grid is used, so the spacing's y is set to
        // UPPER_LOWER_GRID_SPACE_TO_BONUS while x is kept.
        if (m_GachaResultResponseVO.bonus.Count > UPPER_CELL_NUM)
		{
			m_DropItemGridLayout.spacing = new Vector2( m_DropItemGridLayout.spacing.x, UPPER_LOWER_GRID_SPACE_TO_BONUS );
		}

        // isBonus true is passed down to each icon's Set or Make call.
        MakeGachaResultUseUpperAndLower(m_GachaResultResponseVO.bonus, true);
    }

    /// <summary>
    /// 上下にアイコンをセットする方法でガチャ結果を生成
    /// </summary>
    private void MakeGachaResultUseUpperAndLower(List<RewardBase> rewardList, bool isBonus = false)
    {
        // The scroll view is hidden and both grids are shown before filling; the lower grid is
        // hidden again at the end when it is unused.
        m_BoxGachaScrollView.gameObject.SetActive(false);
        m_DropItemUpperGrid.gameObject.SetActive(true);
        m_DropItemLowerGrid.gameObject.SetActive(true);

        for (int i = 0; i < rewardList.Count; ++i)
        {
            RewardBase reward = rewardList[i];
            Transform tTransform = m_DropItemLowerGrid;
            // Indexes 0 to 4 go to the upper grid and the rest to the lower one; for example, 8
            // rewards give 5 upper and 3 lower.
            if (i < UPPER_CELL_NUM)
            {
                tTransform = m_DropItemUpperGrid;
            }
            MakeIcon(reward, tTransform, isBonus);
        }

        // With 5 or fewer rewards the lower grid stays inactive.
        if (rewardList.Count <= UPPER_CELL_NUM)
        {
            m_DropItemLowerGrid.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// スクロールビュー内にアイコンをセットする方法でガチャ結果を生成
    /// </summary>
    private void MakeGachaResultUseScrollList()
    {
        m_DropItemUpperGrid.gameObject.SetActive(false);
        m_DropItemLowerGrid.gameObject.SetActive(false);

        // InfiniteScroll is set up against the scroll view with automatic creation turned off; the
        // row count is supplied by UpdateList at the end.
        m_InfiniteScroll.InitForLimited( this , m_BoxGachaScrollView, 0 );
        m_InfiniteScroll.m_IsAutoCreate = false;

        int maxCount = m_GachaResultResponseVO.gacha.Count;
        // Cleared each time so a repeated call does not append a second copy of the results.
        m_ResultIconStructList.Clear();
        for (int i = 0; i < maxCount; ++i)
        {
            RewardBase reward = m_GachaResultResponseVO.gacha[i];

            // getType stays NONE for accessories and items that are not new, and for coin rewards,
            // which no case here handles.
            GachaRenditionResultIconStruct.GetType getType = GachaRenditionResultIconStruct.GetType.NONE;
            GachaRenditionResultCharaIconCtrl charaIcon = null;

            switch (reward.m_RewardType)
            {
                case RewardType.CHARA:
                    {
                        chara_mast_VO charaMastVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(reward.m_RewardId);
                        
                        //アイコン生成
                        GameObject iconObj = GameObject.Instantiate(m_CharaIconPrefab);
                        // Character icons are created now under the upper grid and carried in the
                        // struct; the row cells later move these objects under themselves instead
                        // of making new ones.
                        iconObj.transform.SetParent(m_DropItemUpperGrid);
                        iconObj.transform.localPosition = Vector3.zero;
                        iconObj.transform.localScale = Vector3.one;
                        charaIcon = iconObj.GetComponent<GachaRenditionResultCharaIconCtrl>();
                        charaIcon.Set(charaMastVO, false);
                        
                        var charaRewardBaseVO = (object)reward as CharaRewardVO;
                        // Same order as MakeCharaIcon (NEW, then soul, then rank-up), with getType
                        // recording which branch was taken.
                        if (CheckNewChara(charaRewardBaseVO, reward.m_RewardId))
                        {
                            getType = GachaRenditionResultIconStruct.GetType.NEW;
                            charaIcon.SetNewIcon();
                        }
                        else if (charaRewardBaseVO.isSoul)
                        {
                            getType = GachaRenditionResultIconStruct.GetType.SOUL;
                            m_HasSoul = true;
                            charaIcon.SetSoulIcon();
                        }
                        else
                        {
                            getType = GachaRenditionResultIconStruct.GetType.RANKUP;
                            charaIcon.SetRankUpIcon();
                        }
                        m_CharaIconCtrls.Add(charaIcon);
                    }
                    break;

                case RewardType.ACCESSORY:
                    {
                        // No object is made for accessories or items here; only the NEW check
                        // runs, which also saves the id, and the row cell builds the icon from the
                        // struct later.
                        AccessoryVO model = new AccessoryVO();
                        model.accessory_id = reward.m_RewardId;
                        model.GetClientMaster();

                        if (CheckNewAccessory(model.accessory_id))
                        {
                            getType = GachaRenditionResultIconStruct.GetType.NEW;
                        }
                    }
                    break;

                case RewardType.ITEM:
                    {
                        item_mast_VO itemMastVO = item_mast_Proxy.GetItemMasterFromID(reward.m_RewardId);
                        if (CheckNewItem(itemMastVO.item_id))
                        {
                            getType = GachaRenditionResultIconStruct.GetType.NEW;
                        }
                    }
                    break;
            }

            m_ResultIconStructList.Add(new GachaRenditionResultIconStruct(reward, getType, charaIcon));
        }

		m_BaseDebug.LogFormat("格納数チェック {0}", m_ResultIconStructList.Count);

        // Rows are the count divided by five and rounded up: 12 results give 2 full rows plus 1
        // for the remaining 2, so 3 rows.
        m_MaxViewContentNum = maxCount / MAX_ONE_LINE_ICON_NUM;

        if (maxCount % MAX_ONE_LINE_ICON_NUM != 0)
        {
            ++m_MaxViewContentNum;
        }

		m_BaseDebug.LogFormat("リストの最大表示数 {0}", m_MaxViewContentNum);
        // Hands the row count and content transform to InfiniteScroll; OnUpdateItem hides any row
        // index outside that count.
        m_InfiniteScroll.UpdateList(this, m_BoxGachaScrollView.content, m_MaxViewContentNum);
	}

    /// <summary>
    /// ガチャ結果のアイコンを作成
    /// </summary>
    /// <param name="current">ガチャ結果1件の情報</param>
    /// <param name="parentTransform">親となるトランスフォーム</param>
    private void MakeIcon(RewardBase current, Transform parentTransform, bool isBonus = false)
    {
        // Routes by reward type; gold, copper and silver coins share the item prefab with
        // isCurrency true, and any other type produces no icon.
        switch (current.m_RewardType)
        {
            case RewardType.CHARA:
                {
                    MakeCharaIcon(current, parentTransform, isBonus);
                }
                break;

            case RewardType.ACCESSORY:
                {
                    MakeAccessoryIcon(current, parentTransform, isBonus);
                }
                break;

            case RewardType.ITEM:
                {
                    MakeItemIcon(current, parentTransform, false, isBonus);
                }
                break;

            case RewardType.GOLD_COIN:
            case RewardType.COPPER_COIN:
            case RewardType.SILVER_COIN:
                {
                    MakeItemIcon(current, parentTransform, true, isBonus);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// キャラアイコン生成処理
    /// </summary>
    private void MakeCharaIcon(RewardBase reward, Transform parentTransform, bool isBonus = false)
    {
        GameObject newObj = GameObject.Instantiate(m_CharaIconPrefab);
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // grid.
        newObj.transform.SetParent(parentTransform, false);
        var charaIcon = newObj.GetComponent<GachaRenditionResultCharaIconCtrl>();

        chara_mast_VO masterData = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(reward.m_RewardId);
        charaIcon.Set(masterData, isBonus);

        var charaRewardBaseVO = (object)reward as CharaRewardVO;
        // NEW takes priority: a reward flagged both new and soul shows the NEW mark and does not
        // set m_HasSoul.
        if (CheckNewChara(charaRewardBaseVO, reward.m_RewardId))
        {
            charaIcon.SetNewIcon();
        }
        else if (charaRewardBaseVO.isSoul)
        {
            m_HasSoul = true;
            charaIcon.SetSoulIcon();
        }
        else
        {
            charaIcon.SetRankUpIcon();
        }
        m_CharaIconCtrls.Add(charaIcon);
    }

    /// <summary>
    /// 新キャラチェック
    /// </summary>
    /// <param name="charaRewardVo"></param>
    private bool CheckNewChara(CharaRewardVO charaRewardVo, string charaId)
    {
        // The result depends only on the reward's isNew flag; the saved list gains each id once,
        // so duplicates of a new character in one draw all show NEW.
        if (charaRewardVo.isNew)
        {
            //まだリストに追加されていない場合、保存用のリストに追加
            if (!m_NewCharaIds.Contains(charaId))
            {
                m_NewCharaIds.Add(charaId);
                CharaProxy.SaveNewCharaIds(m_NewCharaIds);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// アクセサリーアイコン生成処理
    /// </summary>
    private void MakeAccessoryIcon(RewardBase reward, Transform parentTransform, bool isBonus = false)
    {
        AccessoryVO model = new AccessoryVO();
        model.accessory_id = reward.m_RewardId;
        model.GetClientMaster();

        GameObject newObj = GameObject.Instantiate(m_AccessoryIconPrefab);
        newObj.transform.SetParent(parentTransform, false);
        var accessoryIcon = newObj.GetComponent<GachaRenditionResultAccessoryIconCtrl>();
        accessoryIcon.Make(model, CheckNewAccessory(model.accessory_id), isBonus);

        m_AccessoryIconCtrls.Add(accessoryIcon);
    }

    /// <summary>
    /// アイテムアイコン生成処理
    /// </summary>
    private void MakeItemIcon(RewardBase reward, Transform parentTransform, bool isCurrency, bool isBonus = false)
    {
        // Items and coins share this prefab; coins use the shorter Set overload, which takes no
        // master data or NEW flag.
        GameObject newObj = GameObject.Instantiate(m_ItemIconPrefab);
        newObj.transform.SetParent(parentTransform, false);
        GachaRenditionResultItemIconCtrl itemIcon = newObj.GetComponent<GachaRenditionResultItemIconCtrl>();

        if (isCurrency)
        {
            itemIcon.Set(reward.m_RewardId, reward.m_RewardCount, isBonus);
        }
        else
        {
            item_mast_VO itemMastVO = item_mast_Proxy.GetItemMasterFromID(reward.m_RewardId);
            itemIcon.Set(reward.m_RewardId, reward.m_RewardCount, itemMastVO, CheckNewItem(itemMastVO.item_id), isBonus);
        }
        m_ItemIconCtrls.Add(itemIcon);
    }

    /// <summary>
    /// NEWマークを表示するかチェック(true:表示する)
    /// </summary>
    private bool CheckNewAccessory(string itemId)
    {
        // Unlike CheckNewChara, the saved list decides: an unsaved id is added, saved and reported
        // new, so when one draw holds the same new accessory twice only the first shows NEW.
        if (!m_NewAccessoryIds.Contains(itemId))
        {
            m_NewAccessoryIds.Add(itemId);
            AccessoryProxy.SaveNewAccessoryIds(m_NewAccessoryIds);
            return true;
        }
        return false;
    }

    /// <summary>
    /// NEWマークを表示するかチェック(true:表示する)
    /// </summary>
    private bool CheckNewItem(string itemId)
    {
        // Same rule as CheckNewAccessory, applied to the saved item id list.
        if (!m_NewItemIds.Contains(itemId))
        {
            m_NewItemIds.Add(itemId);
            ItemBoxProxy.SaveNewItemIds(m_NewItemIds);
            return true;
        }
        return false;
    }

    #region アイコンのクリア

    /// <summary>
    /// キャラのアイコンをクリアする
    /// </summary>
    private void ClearCharaIcons()
    {
        //確実に呼ばれるかわからないため、初期化も含める
        for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
        {
            // Null entries are skipped; each destroyed entry is nulled and the list is emptied,
            // and Destroy removes the objects at the end of the frame.
            if (m_CharaIconCtrls[i] != null)
            {
                GameObject.Destroy(m_CharaIconCtrls[i].gameObject);
                m_CharaIconCtrls[i] = null;
            }
        }
        m_CharaIconCtrls.Clear();
    }

    /// <summary>
    /// アクセサリーのアイコンをクリアする
    /// </summary>
    private void ClearAccessoryIcons()
    {
        //確実に呼ばれるかわからないため、初期化も含める
        for (int i = 0; i < m_AccessoryIconCtrls.Count; ++i)
        {
            if (m_AccessoryIconCtrls[i] != null)
            {
                GameObject.Destroy(m_AccessoryIconCtrls[i].gameObject);
                m_AccessoryIconCtrls[i] = null;
            }
        }
        m_AccessoryIconCtrls.Clear();
    }

    /// <summary>
    /// アイテムのアイコンをクリアする
    /// </summary>
    private void ClearItemIcons()
    {
        //確実に呼ばれるかわからないため、初期化も含める
        for (int i = 0; i < m_ItemIconCtrls.Count; ++i)
        {
            if (m_ItemIconCtrls[i] != null)
            {
                GameObject.Destroy(m_ItemIconCtrls[i].gameObject);
                m_ItemIconCtrls[i] = null;
            }
        }
        m_ItemIconCtrls.Clear();
    }

    #endregion

    public void AllDestroyGameObjectAndCtrl()
    {
        // Re-enables the lower grid, which is hidden for short result lists, before the icons are
        // released.
        m_DropItemLowerGrid.gameObject.SetActive(true);

        AllSpriteRelease();
    }

    private void AllSpriteRelease()
    {
        // Calls ReturnAll on the item icon pool, then destroys the objects of all three icon lists
        // and empties them.
        SA.m_ItemIconPoolCtrl.ReturnAll();

        ClearCharaIcons();
        ClearAccessoryIcons();
        ClearItemIcons();        
    } 
}
