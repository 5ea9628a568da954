/*
 * Runs the present box screen. It keeps the unreceived present list and the receive history,
 * builds the current view from them by filtering, sorting and splitting into pages of ten, and
 * fills a pool of slot controllers with slide-in and slide-out animations. Callers do not act on
 * the UI directly: they raise request flags through the various Rq methods and UpdateContentsRq,
 * and Update handles them the next frame, firing animator triggers only once the panel's animator
 * rests in the opposite loop state. Receive and sell results come back as present IDs, which are
 * removed from presentList and animated away. The sell view is handed to a PresentBoxSellListCtrl
 * that is loaded separately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using Firebase.Analytics;

/// <summary>
/// Expects an Animator on the same GameObject, fetched in Awake, whose base layer has OpenLoop and
/// CloseLoop states. SetupContent must run before the first refresh, because UpdateItemInfo indexes
/// ten pooled slots directly.
/// </summary>
public class PresentBoxUICtrl : MonoBehaviour
{
    /// <summary>
    /// ボタンの状態
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// OFF (0) and ON (1) are used as indexes into the two-element sprite arrays, such as
        /// m_PageButtonSprites, m_ReceiveAllButtonImage and m_SortSprite. MAX only marks the count.
        /// </summary>
        BUTTON_TYPE_OFF,
        BUTTON_TYPE_ON,
        BUTTON_TYPE_MAX
    }

    /// <summary>
    /// One button toggles between the receive history and the unreceived list. SwitchPresentWindow
    /// swaps its sprite, using the BLUE and RED indexes into m_ReceiveHistoryImage, and its title
    /// text.
    /// </summary>
    [SerializeField][Header("受取履歴ボタン")]
    private ButtonCtrl m_HistoryButton;
    /// <summary>
    /// 受取履歴ボタン
    /// </summary>
    public ButtonCtrl historyButton { get { return m_HistoryButton; } set { m_HistoryButton = value; } }

    // 受取履歴タブスプライト
    [SerializeField][Header("受取履歴タブスプライト")]
    private Sprite[] m_ReceiveHistoryImage = new Sprite[2];

    /// <summary>
    /// SwitchPresentWindow sets its alpha to 0 and turns off raycasts while the history button is
    /// relabelled, then makes it visible and clickable again.
    /// </summary>
    [SerializeField][Header("ウィンドウ")]
    private CanvasGroup m_Window;

    /// <summary>
    /// Parent of the pooled slots that SetupContent instantiates. RemoveItems also reorders their
    /// sibling positions under it.
    /// </summary>
    [SerializeField][Header("全てのコンテンツを格納する")]
    private RectTransform m_AllContentsTransform;

    /// <summary>
    /// Must carry a PresentContentCtrl component, because SetupContent reads it from each instance.
    /// OnDestroy clears this reference.
    /// </summary>
    [SerializeField][Header("プレゼントコンテンツオブジェクト")]
    private GameObject m_PresentContentPrefab;
    public GameObject presentContentPrefab { get { return m_PresentContentPrefab; } set { m_PresentContentPrefab = value; } }

    /// <summary>
    /// This single button serves both as receive-all and, on the sell tab, as sell.
    /// SwitchReceiveAllAndSellButton changes its label, and SetAllButtonImage changes its look and
    /// interactivity.
    /// </summary>
    [SerializeField][Header("一括受取ボタン")]
    private ButtonCtrl m_ReceiveAllButton;
    public ButtonCtrl receiveAllButton { get { return m_ReceiveAllButton; } set { m_ReceiveAllButton = value; } }

    [SerializeField][Header("一括受取ボタンのテキスト")]
    private Text m_ReceiveAllButtonText;

    // 一括受取ボタンスプライト
    [SerializeField][Header("一括受取ボタンスプライト")]
    private Sprite[] m_ReceiveAllButtonImage = new Sprite[2];

    /// <summary>
    /// Written by SetPageNumberText from the per-view page arrays. The sell list overwrites it
    /// directly through SetPageNowNumberText.
    /// </summary>
    [SerializeField][Header("現在のページテキスト")]
    private Text m_PageNowNumberText;

    [SerializeField][Header("最大ページテキスト")]
    private Text m_PageMaxNumberText;

    /// <summary>
    /// Enabled only while the current page is below the maximum. SetSelectViewChangeButton and
    /// SetForwardButtonInteractable decide this.
    /// </summary>
    [SerializeField][Header("ページ前進ボタン")]
    private ButtonCtrl m_ForwardPageButton;
    public ButtonCtrl forwardPageButton { get { return m_ForwardPageButton; } set { m_ForwardPageButton = value; } }

    [SerializeField][Header("ページ後退ボタン")]
    private ButtonCtrl m_BackPageButton;
    public ButtonCtrl backPageButton { get { return m_BackPageButton; } set { m_BackPageButton = value; } }

    [SerializeField][Header("HeaderTransform")]
    private Transform m_HeadTransform;
    /// <summary>
    /// Headerの親Transform
    /// </summary>
    public Transform headTransform { get { return m_HeadTransform; } set { m_HeadTransform = value; } }

    /// <summary>
    /// SetDefaultNormalizedPosition resets it to the top before each refresh, unless a removal
    /// asked to keep the scroll position.
    /// </summary>
    [SerializeField][Header("スクロール位置リセット用")]
    private ScrollRect m_ScrollRect;

    /// <summary>
    /// Shown by SetNothingText when the current view has nothing to list. OpenPresentBoxSellList
    /// hides it.
    /// </summary>
    [SerializeField][Header("プレゼント無し表示用")]
    private GameObject m_Nothing;
    public GameObject nothing { get { return m_Nothing; } set { m_Nothing = value; } }

    [SerializeField][Header("プレゼント無しテキスト")]
    private Text m_NothingText;

    /// <summary>
    /// Indexed with the VIEWTYPE constants. SetSelectViewChangeButton(int) walks the array's actual
    /// length, so entries beyond the inspector-assigned length are simply not visited.
    /// </summary>
    [SerializeField][Header("表示切り替えボタン群 0:全て 1:巫剣 2:技 3:装備 4:その他 5:受取期限")]
    private ButtonCtrl[] m_ViewChangeButtons = new ButtonCtrl[5];
    public ButtonCtrl[] viewChangeButtons { get { return m_ViewChangeButtons;} }

    // 表示切り替えボタンアクティブ画像
    [SerializeField][Header("表示切り替えボタンアクティブ画像")]
    private Sprite[] m_ViewChangeEnableSprites = new Sprite[5];

    // 表示切り替えボタン非アクティブ画像
    [SerializeField][Header("表示切り替えボタン非アクティブ画像")]
    private Sprite[] m_ViewChangeDisableSprites = new Sprite[5];

    // 受取表示切り替えボタン画像
    [SerializeField][Header("受取表示切り替えボタン画像")]
    private Sprite[] m_TabReceiveSprites;

    // 売却表示切り替えボタン画像
    [SerializeField][Header("売却表示切り替えボタン画像")]
    private Sprite[] m_TabSellSprites;

    //昇順降順の画像
    [SerializeField][Header("昇順降順の画像")]
    private Sprite[] m_SortSprite = new Sprite[2];
    /// <summary>
    /// Its interactivity follows the list: it is disabled when the page is empty, during
    /// SetInitTab, and by DisableInteractableSortAndAllButton.
    /// </summary>
    [SerializeField][Header("昇順降順ボタン")]
    public ButtonCtrl m_SortButton;

    //ページ矢印の画像
    [SerializeField][Header("ページ矢印の画像")]
    private Sprite[] m_PageButtonSprites = new Sprite[2];

    //受取期限の画像
    [SerializeField][Header("受取期限の画像")]
    private Sprite[] m_ExpireSprite = new Sprite[2];

    //ソートボタン
    [SerializeField][Header("ソートボタン")]
    private Image m_SortButtonImage;
 
    //閉じるボタンの画像
    [SerializeField][Header("閉じるボタンの画像")]
    private Sprite m_DialogCloseSprite;
    public Sprite dialogCloseSprite { get { return m_DialogCloseSprite; } }

    //プレゼントの最大件数
    [SerializeField][Header("プレゼントの最大件数")]
    private Text m_MaxPresentCountText;

    /// <summary>
    /// Each animator below is driven only through its request flags in Update. FrameIn, FrameOut,
    /// Open and Close triggers are set only after the animator is resting in the opposite loop
    /// state.
    /// </summary>
    [SerializeField][Header("受取履歴と未受取一覧のアニメーター")]
    private Animator m_LeftHistoryUIAnim;
    [SerializeField][Header("表示切り替えボタンのアニメーター")]
    private Animator m_LeftUIAnim;
    [SerializeField][Header("プレゼント合計数のアニメーター")]
    private Animator m_LeftTotalCountUIAnim;
    [SerializeField][Header("右側のUIのアニメーター")]
    private Animator m_RightUIAnim;
    [SerializeField][Header("一括受取/売却ボタンアニメーター")]
    private Animator m_ReceiveAllButtonAnim;
    [SerializeField][Header("ページ数のアニメーター")]
    private Animator m_RightPageNumUIAnim;

    /// <summary>
    /// Its interactivity is switched off by sorting, by filter changes and by SetInitTab. It is
    /// switched back on when a non-history refresh finishes. SetSelectViewChangeButton(int) also
    /// reads it to colour the history button.
    /// </summary>
    [SerializeField][Header("フィルタボタン")]
    private ButtonCtrl m_FilterButton;
    public ButtonCtrl filterButton { get { return m_FilterButton; } }

    [SerializeField][Header("プレゼントを表示する親")]
    private RectTransform m_ScrollView;

    /// <summary>
    /// Update fades this CanvasGroup in or out according to whether the last refresh produced any
    /// presents.
    /// </summary>
    [SerializeField][Header("Scrollbar")]
    private Scrollbar m_Scrollbar;

    [SerializeField][Header("ScrollbarCanvasGroup")]
    private CanvasGroup m_ScrollbarCanvasGroup;

    /// <summary>
    /// Top and bottom scroll fade objects. SetNothingText hides them whenever the empty-state panel
    /// is shown.
    /// </summary>
    [SerializeField] private GameObject m_ScrollTopAplha;
    [SerializeField] private GameObject m_ScrollBottomAplha;

    /// <summary>
    /// Receive and sell tab buttons. UpdateReceiveSellTabButtonActive shows one of them as selected
    /// and makes it non-interactive.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ReceiveTabButton;
    public ButtonCtrl ReceiveTabButton { get { return m_ReceiveTabButton; } }

    [SerializeField]
    private ButtonCtrl m_SellTabButton;
    public ButtonCtrl SellTabButton { get { return m_SellTabButton; } }

    [SerializeField][Header("タイトルテキスト")]
    private Text m_TitleText;

    /// <summary>
    /// These values index m_PageNum and m_PageNumMax and select the filtering branch in
    /// CreateTypeItemList. VIEWTYPE_MAX sizes the page arrays and bounds the range checks.
    /// </summary>
    public const int VIEWTYPE_ALL        = 0;
    public const int VIEWTYPE_CHARACTER  = 1;
    public const int VIEWTYPE_SKILL      = 2;
    public const int VIEWTYPE_EQUIP      = 3;
    public const int VIEWTYPE_OTHERITEMS = 4;
    public const int VIEWTYPE_GETHISTORY = 5;
    public const int VIEWTYPE_MAX        = 6;

    /// <summary>
    /// Indexes into m_ReceiveHistoryImage that choose the history button's colour.
    /// </summary>
    const int BLUE = 0;
    const int RED = 1;

    /// <summary>
    /// SetScrollBarActive turns this whole object on or off.
    /// </summary>
    [SerializeField][Header("スクロールの大元。スクロールバーを消す為")]
    private GameObject m_ScrollObjectRoot;

    /// <summary>
    /// 現在のプレゼント表示タイプ
    /// </summary>
    public int m_ViewType;
    /// <summary>
    /// The setter does no range check. The page getters index m_PageNum with this value, which is
    /// why SwitchPresentWindow and SetContentsParameter reject anything outside 0 to VIEWTYPE_MAX -
    /// 1 before using it.
    /// </summary>
    public int viewType { get { return m_ViewType; } set { m_ViewType = value; } }

    /// <summary>
    /// 受け取ったら送る用のコールバック
    /// </summary>
    public System.Action<long> receivePresentCallback { get { return m_ReceivePresentCallback; } set { m_ReceivePresentCallback = value; } }
    /// <summary>
    /// OnReceiveButtonCallback invokes this without a null check, so it must be assigned before any
    /// slot's receive button can be pressed.
    /// </summary>
    private System.Action<long> m_ReceivePresentCallback;

    // 各ビューの現在ページ
    public int[] m_PageNum = new int[VIEWTYPE_MAX];
    // 各ビューの最大ページ数
    public int[] m_PageNumMax = new int[VIEWTYPE_MAX];

    /// <summary>
    /// プレゼントの一覧
    /// </summary>
    private PresentListVO m_PresentList = new PresentListVO();
    /// <summary>
    /// The unreceived presents. It is filtered for the non-history views, trimmed by the remove
    /// coroutines, and its count is saved in OnDestroy.
    /// </summary>
    public PresentListVO presentList { get { return m_PresentList; } set { m_PresentList = value; } }

    /// <summary>
    /// プレゼントの受取履歴一覧
    /// </summary>
    private PresentListVO m_PresentHistoryList = new PresentListVO();
    /// <summary>
    /// Source for VIEWTYPE_GETHISTORY. It is listed without filters or sorting, and its total_count
    /// drives the page count and the empty-state check.
    /// </summary>
    public PresentListVO presentHistoryList { get { return m_PresentHistoryList; } set { m_PresentHistoryList = value; } }

    /// <summary>
    /// 報酬リスト
    /// </summary>
    private List<RewardBase> m_RewardList = new List<RewardBase>();
    public List<RewardBase> rewardList { get { return m_RewardList; } set { m_RewardList = value; } }

    /// <summary>
    /// 便利機能で受け取る用の親プレゼントコンテンツ達
    /// </summary>
    private List<PresentContentCtrl> m_ContentList = new List<PresentContentCtrl>();

    /// <summary>
    /// ページ送りのリスト
    /// </summary>
    private List<List<PresentVO>> m_PageItemList = new List<List<PresentVO>>();

    /// <summary>
    /// サーバーから受け取ったエラーメッセージ
    /// </summary>
    private string m_Message;
    public string message { get { return m_Message; } set { m_Message = value; } }

    /// <summary>
    /// サーバーから受け取った、受け取りが成功したプレゼントID
    /// </summary>
    private List<long> m_Success_present_id;
    /// <summary>
    /// CoRemoveReceivedContent and RemoveItems read this list, so it must hold the server's
    /// successful IDs before either runs.
    /// </summary>
    public List<long> success_present_id { get { return m_Success_present_id; } set { m_Success_present_id = value; } }

    /// <summary>
    /// サーバーから受け取った、受け取りが失敗したプレゼントID
    /// </summary>
    private List<long> m_Fail_present_id;
    public List<long> fail_present_id { get { return m_Fail_present_id; } set { m_Fail_present_id = value; } }

    /// <summary>
    /// アクセサリリスト
    /// </summary>
    AccessoryListVO m_AccessoryList = new AccessoryListVO();
    public AccessoryListVO accessoryList { get { return m_AccessoryList; } set { m_AccessoryList = value; } }

    /// <summary>
    /// ロードが完了したかのフラグ
    /// </summary>
    bool m_IsLoadComplete = false;
    public bool isLoadComplete { get { return m_IsLoadComplete; } set { m_IsLoadComplete = value; } }

    /// <summary>
    /// 昇順か降順かのフラグ
    /// </summary>
    bool m_IsAscendingOrder = true;

    /// <summary>
    /// ビューに表示する用のプレゼントVO
    /// </summary>
    private List<PresentVO> m_ViewPresents = new List<PresentVO>();
    /// <summary>
    /// The slice of at most ten presents that the last UpdateItemInfo placed into slots.
    /// SetNothingText and SetSelectViewChangeButton use its count.
    /// </summary>
    public List<PresentVO> viewPresents { get { return m_ViewPresents; } }

    /// <summary>
    /// デバッグログ出力用
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// 一括受け取りか
    /// </summary>
    private bool m_IsReceiveAll = false;
    public bool isReceiveAll { get { return m_IsReceiveAll; } set { m_IsReceiveAll = value; } }

    /// <summary>
    /// ソート用のコピー
    /// </summary>
    List<PresentVO> m_CopyPresentList = new List<PresentVO>();

    /// <summary>
    /// スクロールのデフォルトサイズ
    /// </summary>
    private float m_DefaultScrollSizeY = 0.0f;

    /// <summary>
    /// 左端から下にスクロールバーが表示されるまでの距離
    /// </summary>
    private readonly float m_ScrollDisplaceY = 59.56f;

    /// <summary>
    /// スクロールバーをフェードイン/アウトさせる為のフラグ
    /// </summary>
    private bool m_ScrollbarFadeInRequest = false;

    /// <summary>
    /// スクロールバーをフェードイン/アウトさせる為の速度
    /// </summary>
    private readonly float m_ScrollbarFadeSpeed = 0.33f;

    /// <summary>
    /// スクロール位置を保持するかどうか
    /// </summary>
    private bool m_IsContentScrollKeep = false;

    /// <summary>
    /// Set by UpdateContentsRq and restored to true when UpdateItemInfo finishes, so a request
    /// without animation affects only one refresh.
    /// </summary>
    private bool m_IsContentPlayAnimaton = true;

    private const string m_VERTICAL_ANCHOR = "verticalAnchor";

    /// <summary>
    /// 一括受取ボタンのテキスト
    /// </summary>
    private string m_AllReceiveText = string.Empty;

    /// <summary>
    /// 売却ボタンのテキスト
    /// </summary>
    private string m_SellText = string.Empty;

    /// <summary>
    /// プレゼントスライドリストのコントローラー
    /// </summary>
    private SQ_PresentBoxCtrl m_SQ_PresentBoxCtrl;

    void Awake()
    {
        // The popup animator must be fetched here, because IsOpen and IsClose dereference it from
        // the first Update.
        m_Animator = GetComponent<Animator>();

        m_ContentUpdated = false;

        // Every view starts on page 1 of 1, so the page texts show valid numbers before any data
        // arrives.
        for ( int i = 0; i < VIEWTYPE_MAX; ++i )
        {
            m_PageNum[i] = 1;
            m_PageNumMax[i] = 1;
        }

        SetPageNumberText();

        // Restores the view type and the sort direction from SVO. SetInitTab and
        // SwitchSortButtonImage write these same fields back.
        m_ViewType = SVO.m_PresentBoxViewType;
        m_IsAscendingOrder = SVO.m_PresentBoxIsAscendingOrder;

        SetAscendingOrderImage();

        // Captured before SwitchScrollViewSize can change it, so non-history views can return to
        // the inspector height.
        m_DefaultScrollSizeY = m_ScrollView.offsetMax.y;

        //各ボタンをグレーにする
        forwardPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
        forwardPageButton.SetInteractiveExceptColor(false);
        backPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
        backPageButton.SetInteractiveExceptColor(false);

        // ボタンの名称を設定
        m_ReceiveTabButton.GetComponentsInChildren<Text>()[0].text = text_mast_Proxy.Get_string("RECEIVE_TEXT");
        m_SellTabButton.GetComponentsInChildren<Text>()[0].text = text_mast_Proxy.Get_string("SELL_TEXT");

        // Cached so SwitchReceiveAllAndSellButton can swap labels without looking them up again.
        m_AllReceiveText = text_mast_Proxy.Get_string("PRESENT_RECEIVE_ALL_PAGE");
        m_SellText = text_mast_Proxy.Get_string("PRESENTBOX_SELL_TEXT");
    }

    /// <summary>
    /// プレゼントボックスUIコントローラーをセットする
    /// </summary>
    /// <param name="a_SQ_PresentBoxCtrl"></param>
    public void Init(SQ_PresentBoxCtrl a_SQ_PresentBoxCtrl)
    {
        // The controller's m_ClickLock is set in OnReceiveButtonCallback, so Init must come before
        // any receive press.
        m_SQ_PresentBoxCtrl = a_SQ_PresentBoxCtrl;
    }

    /// <summary>
    /// 初期タブの設定
    /// </summary>
    public void SetInitTab()
    {
        // Forces descending order and saves it to SVO. It also disables the sort, filter and
        // receive-all buttons and greys both page arrows. They stay off until a non-history
        // refresh finishes and SetSelectViewChangeButton enables what the content allows.
        m_IsAscendingOrder = false;
        SVO.m_PresentBoxIsAscendingOrder = m_IsAscendingOrder;
        m_SortButtonImage.sprite = m_SortSprite[(int)ButtonType.BUTTON_TYPE_OFF];
        m_SortButton.SetInteractive(false);

        UpdateFilterButtonInteractable(false);

        SetAllButtonImage(ButtonType.BUTTON_TYPE_OFF);

        //各ボタンをグレーにする
        forwardPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
        forwardPageButton.SetInteractiveExceptColor(false);
        backPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
        backPageButton.SetInteractiveExceptColor(false);
    }

    /// <summary>
    /// False while UpdateItemInfo is running and true once it has finished. Callers poll it through
    /// IsFinishContentsCreated.
    /// </summary>
    private bool m_ContentUpdated;

    /// <summary>
    /// コンテンツの基本パラメータを設定
    /// </summary>
    public void SetContentsParameter()
    {
        // Takes a snapshot of viewType for the coming refresh. An out-of-range value leaves the
        // previous snapshot in place.
        if ( viewType < 0 || viewType >= VIEWTYPE_MAX ) { return; }
        m_ContentCreatedViewType = viewType;
    }

    /// <summary>
    /// UpdateItemInfo indexes the page arrays with this snapshot, while the getters use the live
    /// viewType. The two agree unless viewType changes mid-refresh.
    /// </summary>
    private int m_ContentCreatedViewType;

    private bool m_UpdateRq = false;

    /// <summary>
    /// コンテンツを生成するリクエスト
    /// </summary>
    public void UpdateContentsRq(bool isPlayAnimation = true)
    {
        // Only raises flags. Update calls SetDefaultNormalizedPosition and SetContentsParameter
        // and starts UpdateItemInfo on the next frame, then clears the request.
        m_UpdateRq = true;
        m_IsContentPlayAnimaton = isPlayAnimation;
    }

    /// <summary>
    /// アイテムのコンテンツが出来上がるまで待っていますか？
    /// falseだった場合は、待機して下さい
    /// </summary>
    public bool IsFinishContentsCreated()
    {
        return m_ContentUpdated;
    }

    /// <summary>
    /// 現在アイテムコンテンツベースを生成しているViewType確認用
    /// </summary>
    public int GetContentCreatedViewType()
    {
        return m_ContentCreatedViewType;
    }

    /// <summary>
    /// ベースUIを先に生成しておく
    /// </summary>
    public void SetupContent()
    {
        // Creates ten slots, which matches the page size of ten in CreatePageItemList and the
        // fixed ten-step loop in UpdateItemInfo. Each call adds another ten instances to
        // m_ContentList.
        m_BaseDebug.Log("アイテムのベースUIを生成");
        // とりあえず画面に表示される分だけ生成しておく
        for (int i = 0; i < 10; i++)
        {
            GameObject instance = GameObject.Instantiate(presentContentPrefab) as GameObject;
            instance.transform.SetParent(m_AllContentsTransform, false);

            PresentContentCtrl ctrl = instance.GetComponent<PresentContentCtrl>();
            m_ContentList.Add(ctrl);
        }
    }

    /// <summary>
    /// 画面に表示する分だけのベースを生成する
    /// </summary>
    public IEnumerator UpdateItemInfo()
    {
        // Rebuilds the current page and reconciles the slot pool with it. The history view counts
        // its whole history list, while other views count the filtered result. The page number is
        // clamped to the new maximum: for example, page 4 becomes 3 when only three pages remain.
        // Slots past the page length slide out, and filled slots are re-initialised and slide in
        // 0.05 seconds apart. After a fixed 0.4 second pause the buttons are updated and
        // m_ContentUpdated becomes true.
        m_BaseDebug.Log("Update CreateContemts");

        m_ContentUpdated = false;
        // CreatePageItemList also rebuilds m_PageItemList, so GetPageItemList reads this same data
        // afterwards.
        PresentListVO list = CreatePageItemList();

        m_ViewPresents = list.presents;

        var count = viewType == VIEWTYPE_GETHISTORY ? presentHistoryList.total_count : list.total_count;
        // Stored under the snapshot view type, so a view switch during the coroutine cannot write
        // another view's maximum.
        m_PageNumMax[m_ContentCreatedViewType] = MathUtil.GetPageNum(count, 10);
        if (m_PageNum[m_ContentCreatedViewType] > m_PageNumMax[m_ContentCreatedViewType]) m_PageNum[m_ContentCreatedViewType] = m_PageNumMax[m_ContentCreatedViewType];

        // Must follow the m_ViewPresents assignment above, because SetNothingText tests that
        // list's count for non-history views.
        SetNothingText();

        SetPageNumberText();

        //プレゼントの保持件数を表示する
        m_MaxPresentCountText.text = count.ToString();

        //10件ずつ表示
        for (int i = 0; i < 10; i++)
        {
            //非表示にする
            if (m_ViewPresents.Count <= i)
            {
                // With animation, each empty slot is cleared and the loop waits until it reports
                // IsSlideOut before moving to the next, so the slots leave one after another.
                if (m_IsContentPlayAnimaton)
                {
                    // クリア
                    m_ContentList[i].Clear();

                    // スライドアウト
                    StartCoroutine(m_ContentList[i].SlideOut());
                    while ( ! m_ContentList[i].IsSlideOut() )
                    {
                        // スライドアウト完了待ち
                        yield return null;
                    }
                }
                else
                {
                    // Without animation, the slot is hidden at once and its animator is pointed at
                    // SlideOutLoop instead of being played through SlideOut.
                    m_ContentList[i].animator.enabled = false;
                    m_ContentList[i].gameObject.SetActive(false);

                    m_ContentList[i].animator.Play("SlideOutLoop");

                    // クリア
                    m_ContentList[i].Clear();
                }
            }
            else
            {
                // 更新フラグを立てる
                m_ContentList[i].isNeedUpdate = true;

                // リストにプレゼントの情報を設定
                SetupContents(m_ViewPresents, i);

                // スライドアニメーションの前に、やや時間差
                if (m_IsContentPlayAnimaton)
                {
                    // This 0.05 second pause per slot produces the staggered slide-in. It is
                    // skipped when animation is off.
                    yield return new WaitForSeconds(0.05f);
                }

                // アニメーションの準備を行う
                m_ContentList[i].animator.enabled = true;
                // Must come before SlideIn or Play, because the no-animation branch may have left
                // this slot hidden with its animator disabled.
                m_ContentList[i].gameObject.SetActive(true);

                if (m_IsContentPlayAnimaton)
                {
                    // スライドイン
                    StartCoroutine(m_ContentList[i].SlideIn());
                }
                else
                {
                    // スライドインしたことにする
                    m_ContentList[i].animator.Play("SlideInLoop");
                }
            }
        }

        // Second pass over the whole pool. It hides any slot past the page length once its
        // slide-out has had a frame to finish, and it waits at most one frame per slot for
        // slide-ins.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            // 切り替え後のアイテム一覧に余りがある場合、スロットを非表示にする
            if (m_ViewPresents.Count <= i)
            {
                if (m_IsContentPlayAnimaton)
                {
                    // スライドアウトしていなければ1フレーム待つ
                    if (!m_ContentList[i].IsSlideOut())
                    {
                        yield return null;
                    }
                    m_ContentList[i].gameObject.SetActive(false);
                }
            }

            //待ち
            if(m_ViewPresents.Count > 0)
            {
                if (!m_ContentList[i].IsSlideIn())
                { yield return null; }
            }
        }

        // An empty page fades the scrollbar out and anything else fades it in. Update applies the
        // fade each frame.
        if (m_ViewPresents.Count <= 0)
        {
            m_ScrollbarFadeInRequest = false;
        }
        else
        {
            m_ScrollbarFadeInRequest = true;
        }

        yield return new WaitForSeconds(0.4f);

        // The button states depend on m_ViewPresents and the fresh page maximum, so they are set
        // only after all slots have settled.
        SetSelectViewChangeButton();

        // Marks the refresh as finished and restores animation as the default for the next
        // request.
        m_ContentUpdated = true;
        m_IsContentPlayAnimaton = true;
    }

    /// <summary>
    /// フィルターボタンの外見を設定する
    /// </summary>
    public void SetFilterButtonImageFirst()
    {
        // Sets the expiry sprite and blue outline only. SetFilterButtonImage below also resets the
        // text colour to white.
        m_FilterButton.SetImageSprite(m_ExpireSprite[(int)ButtonType.BUTTON_TYPE_OFF]);
        m_FilterButton.SetTextOutlineColor(NormalBlueButtonColor);
    }

    /// <summary>
    /// フィルターボタンの外見を設定する
    /// </summary>
    public void SetFilterButtonImage()
    {
        m_FilterButton.SetImageSprite(m_ExpireSprite[(int)ButtonType.BUTTON_TYPE_OFF]);
        m_FilterButton.SetTextOutlineColor(NormalBlueButtonColor);
        m_FilterButton.SetTextColor(NormalButtonTextColor);
    }

    /// <summary>
    /// ソートボタンの画像変更
    /// </summary>
    public void SetAscendingOrderImage()
    {
        // Ascending order shows the ON sprite and descending shows OFF. SwitchSortButtonImage
        // applies the same rule after toggling.
        Sprite thisSprite = m_IsAscendingOrder ? m_SortSprite[(int)ButtonType.BUTTON_TYPE_ON] : m_SortSprite[(int)ButtonType.BUTTON_TYPE_OFF];
        m_SortButtonImage.sprite = thisSprite;
    }

    /// <summary>
    /// 一括受け取りボタン画像の変更
    /// </summary>
    /// <param name="type">The type.</param>
    public void SetAllButtonImage(ButtonType type)
    {
        // OFF applies the invalid outline and text colours and disables the button. ON applies the
        // valid colours and enables it. Any other value only sets the sprite.
        receiveAllButton.SetImageSprite(m_ReceiveAllButtonImage[(int)type]);

        if(type == ButtonType.BUTTON_TYPE_OFF)
        {
            receiveAllButton.SetTextOutlineColor(OutGameConst.InvalidCollectivelyReceiveColorOutline);
            receiveAllButton.SetTextColor(OutGameConst.InvalidCollectivelyReceiveColorText);
            receiveAllButton.SetInteractiveExceptColor(false);
        }
        else if(type == ButtonType.BUTTON_TYPE_ON)
        {
            receiveAllButton.SetTextOutlineColor(OutGameConst.ValidCollectivelyReceiveColorOutline);
            receiveAllButton.SetTextColor(OutGameConst.ValidCollectivelyReceiveColorText);
            receiveAllButton.SetInteractive(true);
        }
    }

    private void SetNothingText()
    {
        // The history view decides emptiness from the whole history total_count. Other views use
        // the current page slice, which is empty only when the filtered result is empty, because
        // the page index is clamped to an existing page.
        if(viewType == VIEWTYPE_GETHISTORY)
        {
            if (m_PresentHistoryList.total_count == 0)
            {
                //プレゼントが何もないことを表示する
                nothing.SetActive(true);
                m_NothingText.text = text_mast_Proxy.Get_string("PRESENT_BOX_NOTHING_HISTORY");
                m_ScrollTopAplha.SetActive(false);
                m_ScrollBottomAplha.SetActive(false);
            }
            else
            {
                nothing.SetActive(false);
                m_ScrollTopAplha.SetActive(true);
                m_ScrollBottomAplha.SetActive(true);
            }
        }
        else
        {
            if (m_ViewPresents.Count == 0)
            {
                //プレゼントが何もないことを表示する
                nothing.SetActive(true);
                m_NothingText.text = text_mast_Proxy.Get_string("PRESENT_BOX_NOTHING_PRESENT");
                m_ScrollTopAplha.SetActive(false);
                m_ScrollBottomAplha.SetActive(false);
            }
            else
            {
                nothing.SetActive(false);
                m_ScrollTopAplha.SetActive(true);
                m_ScrollBottomAplha.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 選択されてる表示切り替えボタンの設定
    /// </summary>
    private void SetSelectViewChangeButton()
    {
        // For non-history views, the sort and receive-all buttons follow whether the page has
        // presents, and the filter button is re-enabled. The history view leaves all of these
        // untouched.
        if(viewType != VIEWTYPE_GETHISTORY)
        {
            if (m_ViewPresents.Count == 0)
            {
                m_SortButton.SetInteractive(false);
                SetAllButtonImage(ButtonType.BUTTON_TYPE_OFF);
            }
            else
            {
                m_SortButton.SetInteractive(true);
                SetAllButtonImage(ButtonType.BUTTON_TYPE_ON);
            }

            UpdateFilterButtonInteractable(true);

            //ソートボタンの切り替え
            SetAscendingOrderImage();
        }

        //ページ移動ボタンの活性非活性
        if (GetPageNumberMaxOnView() - GetPageNumberOnView() <= 0)
        {
            //活性時不活性化
            forwardPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
            forwardPageButton.SetInteractiveExceptColor(false);
        }
        else
        {
            //不活性時活性化
            forwardPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_ON]);
            forwardPageButton.SetInteractive(true);
        }

        // The back arrow is enabled from page 2 upward. Page 1 gives 1 - 1 = 0, so it stays
        // disabled.
        if (GetPageNumberOnView() - 1 <= 0)
        {
            //活性時不活性化
            backPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
            backPageButton.SetInteractiveExceptColor(false);
        }
        else
        {
            //不活性時活性化
            backPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_ON]);
            backPageButton.SetInteractive(true);
        }
    }

    /// <summary>
    /// リストにプレゼントの情報を設定
    /// </summary>
    /// <param name="presents">The presents.</param>
    private void SetupContents(List<PresentVO> presents, int index)
    {
        // History entries show open_time with the appearance-time flag set. All other views show
        // expire_time.
        long endTime;              //プレゼントの終了時間
        bool isShowAppearanceTime; //appearanceTimeを表示しますか？

        if( m_ContentCreatedViewType != VIEWTYPE_GETHISTORY)
        {
            endTime = presents[index].expire_time;
            isShowAppearanceTime = false;
        }
        else
        {
            endTime = presents[index].open_time;
            isShowAppearanceTime = true;
        }

        // Only slots flagged by UpdateItemInfo are re-initialised. Only the first reward entry,
        // present[0], of each present is shown.
        if (m_ContentList[index].IsNeedUpdate())
        {
            PresentContentCtrl ctrl = m_ContentList[index];

            // 報酬IDかタイトルが無い場合は表示しない
            if (string.IsNullOrEmpty(presents[index].present[0].m_RewardId) || string.IsNullOrEmpty(presents[index].present[0].m_RewardTitle))
            {
                ctrl.Clear();
                return;
            }

            // The slot receives OnReceiveButtonCallback, so its receive button leads back into
            // this class with the present's ID.
            ctrl.Init(m_ContentCreatedViewType, presents[index].present_id, presents[index].receive_status, presents[index].present[0].reward_type, presents[index].present[0].m_RewardId, presents[index].present[0].m_RewardTitle, presents[index].message, endTime, isShowAppearanceTime, OnReceiveButtonCallback);
        }
    }

    /// <summary>
    /// プレゼントのリストをページ数で分割したものを、受け取ったビューごとに作成する
    /// </summary>
    /// <returns>The page item list.</returns>
    private PresentListVO CreatePageItemList()
    {
        //このページ数番目
        int pageNum = 0;

        //初期化
        m_PageItemList.Clear();
        // Starts with one empty page, so even an empty result gives m_PageItemList[0] as an empty
        // list and the index below can fall back to 0.
        m_PageItemList.Add(new List<PresentVO>());

        //受け取ったビューごとのプレゼントリストを作成
        var uniPresentlist = CreateTypeItemList();

        for (int itemNum = 0; itemNum < uniPresentlist.Count; ++itemNum)
        {
            //ページごとにわける︿(￣︶￣)︿
            if (itemNum != 0 && itemNum % 10 == 0)
            {
                pageNum++;
                m_PageItemList.Add(new List<PresentVO>());
            }

            m_PageItemList[pageNum].Add(uniPresentlist[itemNum]);
        }

        var showPresentBoxListVO = new PresentListVO();
        // Stored page numbers are 1-based, so subtract one. The history view always uses the first
        // chunk.
        var index = GetPageNumberOnView() - 1;
        if (viewType == VIEWTYPE_GETHISTORY)
            index = 0;
        // When removals leave fewer pages than the stored page number, the last page is shown and
        // MovePageNumberOnView(false) steps the stored number back by one.
        if (m_PageItemList.Count <= index)
        {
            index = m_PageItemList.Count - 1;
            MovePageNumberOnView(false);
        }

        showPresentBoxListVO.presents = m_PageItemList[index];
        // total_count here is the filtered count across all pages, not the size of the returned
        // page.
        showPresentBoxListVO.total_count = uniPresentlist.Count;
        return showPresentBoxListVO;
    }

    /// <summary>
    /// Reads m_PageItemList as the last CreatePageItemList left it, without rebuilding. Unlike
    /// CreatePageItemList, its total_count is only that page's size, and the stored page number is
    /// never moved.
    /// </summary>
    public PresentListVO GetPageItemList()
    {
        var showPresentBoxListVO = new PresentListVO();
        var index = GetPageNumberOnView() - 1;
        if (viewType == VIEWTYPE_GETHISTORY)
            index = 0;
        if (m_PageItemList.Count <= index)
        {
            index = m_PageItemList.Count - 1;
        }

        showPresentBoxListVO.presents = m_PageItemList[index];
        showPresentBoxListVO.total_count = m_PageItemList[index].Count;
        return showPresentBoxListVO;
    }

    /// <summary>
    /// Rebuilds with the current filters and flattens every page back into one list in sorted
    /// order.
    /// </summary>
    public PresentListVO GetAllItemList()
    {
        CreatePageItemList();

        var inventoryListVO = new PresentListVO();
        for (int i = 0; i < m_PageItemList.Count; i++)
        {
            inventoryListVO.presents.AddRange(m_PageItemList[i]);
        }
        inventoryListVO.total_count = inventoryListVO.presents.Count;
        return inventoryListVO;
    }

    /// <summary>
    /// 受け取ったビューごとのプレゼントリストを作成
    /// </summary>
    /// <returns>The type item list.</returns>
    private List<PresentVO> CreateTypeItemList()
    {
        // History views return a copy of the whole history list, unfiltered and unsorted, because
        // the early return skips the sort below. Other views pass each present through the expiry,
        // material, non-material and rarity filters in that order, then keep it only if its first
        // reward matches the view type.
        List<PresentVO> list = new List<PresentVO>();

        if(viewType == VIEWTYPE_GETHISTORY)
        {
            m_CopyPresentList = new List<PresentVO>(presentHistoryList.presents);
            list = presentHistoryList.presents;
            return list.ToList();
        }
        else    //アイテム全て
        {
            m_CopyPresentList = new List<PresentVO>(presentList.presents);

            for(int i = 0; i < m_CopyPresentList.Count; i++)
            {
                //受取期限フィルター
                if (m_ReceiveLimitFiltering && m_CopyPresentList[i].expire_time == 0)
                {
                    continue;
                }

                var rewardId = m_CopyPresentList[i].present[0].m_RewardId;

                //強化素材アイテムフィルター
                if (!m_PowerUpFiltering)
                {
                    rewardId = m_CopyPresentList[i].present[0].m_RewardId;
                    var accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardId);
                    if (accessoryVO != null)
                    {

                        if (accessoryVO.accessory_sub_type == "exp")
                        {
                            continue;
                        }
                    }
                }

                //その他アイテムフィルター
                if (!m_NonPowerUpFiltering)
                {
                    rewardId = m_CopyPresentList[i].present[0].m_RewardId;
                    var accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardId);
                    if (accessoryVO != null)
                    {

                        if (accessoryVO.accessory_sub_type != "exp")
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

                //レアリティフィルター
                bool rarityFlag = CheckRarityFiltering(m_CopyPresentList[i]);
                if (!rarityFlag)
                {
                    continue;
                }

                // VIEWTYPE_ALL keeps every present that passed the filters. Skill and equip views
                // need an accessory reward with type "skl" or "equ". The other-items view accepts
                // items and the three coin types.
                if(viewType == VIEWTYPE_ALL)
                {
                    list.Add(m_CopyPresentList[i]);
                }
                else if(viewType == VIEWTYPE_CHARACTER) //巫剣
                {
                    if (m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_chara)
                    {
                        rewardId = m_CopyPresentList[i].present[0].m_RewardId;
                        var charaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(rewardId);
                        list.Add(m_CopyPresentList[i]);
                    }
                }
                else if(viewType == VIEWTYPE_SKILL) //技
                {
                    if (m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_accessory)
                    {
                        rewardId = m_CopyPresentList[i].present[0].m_RewardId;
                        accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardId);
                        if (accessoryVO.accessory_type == "skl")
                        {
                            list.Add(m_CopyPresentList[i]);
                        }
                    }
                }
                else if(viewType == VIEWTYPE_EQUIP) //装備
                {
                    if (m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_accessory)
                    {
                        rewardId = m_CopyPresentList[i].present[0].m_RewardId;
                        accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardId);
                        if (accessoryVO.accessory_type == "equ")
                        {
                            list.Add(presentList.presents[i]);
                        }
                    }
                }
                else if(viewType == VIEWTYPE_OTHERITEMS) //アイテム
                {
                    if (m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_item ||
                        m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_gold_coin ||
                        m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_silver_coin ||
                        m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_copper_coin)
                    {
                        rewardId = m_CopyPresentList[i].present[0].m_RewardId;
                        if(m_CopyPresentList[i].present[0].reward_type == OutGameConst.rewardtype_item)
                        {
                            item_mast_VO item = item_mast_Proxy.GetItemMasterFromID(rewardId);
                        }
                        list.Add(m_CopyPresentList[i]);
                    }
                }
            }
        }

        //受取期限の降順に並べる
        if (m_ReceiveLimitFiltering)
        {
            // Sorted only while expiry filtering is on: latest expire_time first, with ties
            // ordered by present_id descending. Otherwise the server's order is kept.
            list = list.OrderByDescending(item => item.expire_time).ThenByDescending(item => item.present_id).ToList();
        }

        // Ascending order simply reverses the result. For example, expire times 300, 100, 200 sort
        // to 300, 200, 100 and then become 100, 200, 300.
        if(m_IsAscendingOrder)
        {
            //昇順の場合は反転
            list.Reverse();
        }

        return list.ToList();
    }

    /// <summary>
    /// レアリティフィルターを通過するかどうか
    /// </summary>
    /// <param name="presentVO"></param>
    private bool CheckRarityFiltering(PresentVO presentVO)
    {
        // Rarity is looked up only for character and accessory rewards. Everything else keeps
        // rarity 0 and uses the first checkbox. Only 0, 10, 20, 30 and 40 map to a bucket; any
        // other value leaves filterId at -1 and the present is rejected.
        bool result = false;

        uint rarity = 0;

        if (presentVO.present[0].reward_type == OutGameConst.rewardtype_chara)
        {
            chara_mast_VO charaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(presentVO.present[0].m_RewardId);
            rarity = charaVO.rarity;
        }

        if (presentVO.present[0].reward_type == OutGameConst.rewardtype_accessory)
        {
            accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(presentVO.present[0].m_RewardId);
            rarity = accessoryVO.rarity;
        }

        int filterId = -1;

        if(rarity == 0)
        {
            filterId = ConvertRarityValue(0);
        }
        else if(rarity == 10)
        {
            filterId = ConvertRarityValue(10);
        }
        else if(rarity == 20)
        {
            filterId = ConvertRarityValue(20);
        }
        else if(rarity == 30)
        {
            filterId = ConvertRarityValue(30);
        }
        else if(rarity == 40)
        {
            filterId = ConvertRarityValue(40);
        }

        // For example, rarity 30 maps to 30 / 10 = 3, the fourth entry of m_RarityFilteringList,
        // which SetFiltering fills from RARITY_SR.
        if(filterId != -1 && m_RarityFilteringList[filterId])
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// フィルタリング用に int型 の整数値に変換する
    /// </summary>
    /// <returns></returns>
    private int ConvertRarityValue(uint rarityValue)
    {
        // Integer division turns a rarity step of 10 into a list index: 0 gives 0, 40 gives 4.
        return (int)rarityValue / 10;
    }

    /// <summary>
    /// 現在表示しているビューのページ最大値を取得する
    /// </summary>
    public int GetPageNumberMaxOnView()
    {
        return m_PageNumMax[viewType];
    }

    /// <summary>
    /// 現在表示しているビューのページ数を設定する
    /// </summary>
    public void SetPageNumberOnView(int value)
    {
        m_PageNum[viewType] = value;
    }

    /// <summary>
    /// 現在表示しているビューのページ数を取得する
    /// </summary>
    public int GetPageNumberOnView()
    {
        return m_PageNum[viewType];
    }

    /// <summary>
    /// 現在表示しているビューのページ数を進める
    /// <para>1ページ以下に下がらない様になっている</para>
    /// </summary>
    public bool MovePageNumberOnView(bool toForward)
    {
        // 売却ページ表示
        if (m_PresentBoxSellListCtrl.IsOpen())
        {
            // While the sell list is open, paging belongs to its controller. Because
            // m_PresentBoxSellListCtrl is dereferenced first, CreatePresentBoxSellListController
            // must have finished before any call here.
            return m_PresentBoxSellListCtrl.MovePageNumberOnView(toForward);
        }

        // Moves one page and clamps to the range 1 to max. Page 3 of 3 moved forward becomes 4 and
        // then returns to 3 with false, and page 1 moved back becomes 0 and then returns to 1 with
        // false. The page text is refreshed only on a real move.
        if (toForward)
        {
            m_PageNum[viewType]++;
            if (m_PageNum[viewType] > m_PageNumMax[viewType])
            {
                m_PageNum[viewType] = m_PageNumMax[viewType];
                return false;
            }
        }
        else
        {
            m_PageNum[viewType]--;
            if (m_PageNum[viewType] <= 0)
            {
                m_PageNum[viewType] = 1;
                return false;
            }
        }

        SetPageNumberText();

        return true;
    }

    /// <summary>
    /// スライドリストのUIを切り替える。
    /// </summary>
    public void SwitchPresentWindow(int viewType)
    {
        // Out-of-range types are ignored. A valid switch relabels the history button, changes
        // viewType, resets only this view's page to 1 (other views keep theirs) and sends a view
        // log entry.
        if (viewType < 0 || VIEWTYPE_MAX <= viewType) { return; }

        m_Window.alpha = 0;
        m_Window.blocksRaycasts = false;

        historyButton.SetImageSprite(m_ReceiveHistoryImage[BLUE]);
        historyButton.SetTextOutlineColor(NormalBlueButtonColor);

        // Outside the history view the button offers the history with a blue look. Inside it, the
        // button offers the unreceived list with a red look.
        if (viewType != VIEWTYPE_GETHISTORY)
        {
            // 受取履歴ボタンに設定
            historyButton.SetImageSprite(m_ReceiveHistoryImage[BLUE]);
            historyButton.SetTextOutlineColor(NormalBlueButtonColor);
            historyButton.SetTitle(text_mast_Proxy.Get_string("PRESENTBOX_HISTORY_TEXT"));
        }
        else
        {
            // 未受取一覧ボタンに設定
            historyButton.SetImageSprite(m_ReceiveHistoryImage[RED]);
            historyButton.SetTextOutlineColor(NormalRedButtonColor);
            historyButton.SetTitle(text_mast_Proxy.Get_string("PRESENT_BOX_NOT_RECEIVE_HISTORY"));
        }

        m_Window.alpha = 1;
        m_Window.blocksRaycasts = true;

        this.viewType = viewType;
        SetPageNumberOnView(1);
        SetPageNumberText();

        //表示切り替えのログを送る
        SA.m_HadoopLogManager.Add("PRESENT_BOX_VIEW", "view_id", viewType.ToString());
    }

    /// <summary>
    /// 全てのコンテンツを無効にしていく
    /// </summary>
    public IEnumerator CoDisableAllContents(Action onFinish = null)
    {
        // スライドアニメーションの前に、やや時間差
        int index = 0;
        // Starts SlideOut on each slot 0.05 seconds apart, in pool order.
        while (index < m_ContentList.Count)
        {
            yield return new WaitForSeconds(0.05f);
            // スライドアウト
            StartCoroutine(m_ContentList[index].SlideOut());
            index++;
        }

        index = 0;
        // Advances to the next slot only when the current one reports IsFinishedSlideOut, checking
        // once per frame, so onFinish runs after every slot has finished.
        while (index < m_ContentList.Count)
        {
            // アニメーション完了
            if (m_ContentList[index].IsFinishedSlideOut())
            {
                index++;
            }
            yield return null;
        }

        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// 受け取ったコンテンツを削除する
    /// </summary>
    /// <param name="isAllReceive"></param>
    public IEnumerator CoRemoveReceivedContent(bool isAllReceive, Action onFinish = null)
    {
        // As an iterator, nothing here runs until it is enumerated, for example by StartCoroutine.
        // It collects the presents whose IDs are in success_present_id, and with no match it calls
        // onFinish and stops.
        List<PresentVO> removeList = new List<PresentVO>();

        for (int i = 0; i < presentList.presents.Count; i++)
        {
            for (int j = 0; j < success_present_id.Count; j++)
            {
                if (presentList.presents[i].present_id == success_present_id[j])
                {
                    removeList.Add(presentList.presents[i]);
                }
            }
        }

        if (removeList.Count <= 0)
        {
            if (onFinish != null)
            {
                onFinish();
            }

            yield break;
        }

        for (int i = 0; i < removeList.Count; i++)
        {
            // The received presents leave presentList before the slot animations start.
            // RemoveItems then calls onFinish once the last matching slot has finished animating.
            presentList.presents.Remove(removeList[i]);
        }

        // 表示用のリストから削除
        RemoveItems(isAllReceive, onFinish);

        // 個数の減算
        presentList.total_count = presentList.presents.Count;

        // Makes the next SetDefaultNormalizedPosition keep the scroll position instead of jumping
        // to the top.
        m_IsContentScrollKeep = true;
    }

    /// <summary>
    /// Works like CoRemoveReceivedContent for sold presents, but hands the animation to the sell
    /// list controller and calls onFinish right after the removal instead of waiting for slot
    /// animations.
    /// </summary>
    public IEnumerator CoRemoveSoldContent(List<long> presentIdList, Action onFinish = null)
    {
        List<PresentVO> removeList = new List<PresentVO>();

        for (int i = 0; i < presentList.presents.Count; i++)
        {
            for (int j = 0; j < presentIdList.Count; j++)
            {
                if (presentList.presents[i].present_id == presentIdList[j])
                {
                    removeList.Add(presentList.presents[i]);
                }
            }
        }

        if (removeList.Count <= 0)
        {
            if (onFinish != null)
            {
                onFinish();
            }

            yield break;
        }

        //削除のアニメーション

        m_PresentBoxSellListCtrl.RemoveSoldContent(removeList);

        for (int i = 0; i < removeList.Count; i++)
        {
            presentList.presents.Remove(removeList[i]);
        }

        if (onFinish != null)
        {
            onFinish();
        }

        // 個数の減算
        presentList.total_count = presentList.presents.Count;

        m_IsContentScrollKeep = true;

    }

    /// <summary>
    /// 受け取ったコンテンツを削除する
    /// </summary>
    private void RemoveItems(bool isAllReceive, Action onFinish = null)
    {
        // remaining starts at the number of slots showing a successful ID. For example, with three
        // such slots, onFinish runs inside the third animation callback. If no slot matches,
        // onFinish runs at once.
        bool isRemove = false;

        // onFinish runs once, after the last matching slot has finished its animation.
        int remaining = m_ContentList.Count(c => success_present_id.Contains(c.presentId));

        for (int i = 0; i < m_ContentList.Count; i++)
        {
            for (int j = 0; j < success_present_id.Count; j++)
            {
                if (m_ContentList[i].presentId == success_present_id[j])
                {
                    isRemove = true;

                    PresentContentCtrl ctrl = m_ContentList[i];

                    ctrl.ReceiveAnimation(isAllReceive, () =>
                    {

                        // Each finished slot moves to the end of both the sibling order and
                        // m_ContentList, so the pool order matches the on-screen order. Its alpha
                        // returns to 1 for reuse.
                        ctrl.transform.SetAsLastSibling();
                        ctrl.canvas.alpha = 1;

                        m_ContentList.Remove(ctrl);
                        m_ContentList.Add(ctrl);

                        remaining--;
                        if (remaining == 0 && onFinish != null)
                        {
                            onFinish();
                        }
                    });
                }
            }
        }

        if (!isRemove)
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    /// <summary>
    /// 役割：リストの中身がすべて開いているかを返します
    ///       以下の場合falsにします
    ///       リストに存在するスロットが一つでもIsActiveしない場合
    /// </summary>
    public bool IsAllContentOpen()
    {
        // Returns false as soon as any pooled slot reports it is not active. An empty pool returns
        // true.
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            if (!m_ContentList[i].IsActive())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 受取、売却ボタンのUI切替
    /// </summary>
    public void UpdateReceiveSellTabButtonActive(bool isReceiveActive)
    {
        // The active tab gets its ON sprite and a red outline and becomes non-interactive. The
        // other tab gets its OFF sprite and a blue outline and stays clickable.
        if (isReceiveActive)
        {
            //受取
            m_ReceiveTabButton.SetImageSprite(m_TabReceiveSprites[(int)ButtonType.BUTTON_TYPE_ON]);
            m_ReceiveTabButton.SetInteractiveNoChangeColor(false);
            m_ReceiveTabButton.SetTextOutlineColor(NormalRedButtonColor);

            //売却
            m_SellTabButton.SetImageSprite(m_TabSellSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
            m_SellTabButton.SetInteractiveNoChangeColor(true);
            m_SellTabButton.SetTextOutlineColor(NormalBlueButtonColor);
        }
        else
        {
            //受取
            m_ReceiveTabButton.SetImageSprite(m_TabReceiveSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
            m_ReceiveTabButton.SetInteractiveNoChangeColor(true);
            m_ReceiveTabButton.SetTextOutlineColor(NormalBlueButtonColor);

            //売却
            m_SellTabButton.SetImageSprite(m_TabSellSprites[(int)ButtonType.BUTTON_TYPE_ON]);
            m_SellTabButton.SetInteractiveNoChangeColor(false);
            m_SellTabButton.SetTextOutlineColor(NormalRedButtonColor);
        }
    }

    //一括受け取りボタンの切替
    public void SwitchReceiveAllAndSellButton(bool isReceive)
    {
        // The receive side only restores the label. The sell side also disables the button, until
        // UpdateSelectUIDisplaySellListCtrl or ApplyFilterForSellListContent find at least one
        // selected item.
        if (isReceive)
        {
            m_ReceiveAllButtonText.text = m_AllReceiveText;

        }
        else
        {
            SetAllButtonImage(ButtonType.BUTTON_TYPE_OFF);
            m_ReceiveAllButtonText.text = m_SellText;
        }
    }
    /// <summary>
    /// 選択されてる表示切り替えボタンの設定
    /// </summary>
    public void SetSelectViewChangeButton(int viewType)
    {
        // The selected entry becomes non-interactive with a red outline. The history entry only
        // changes sprite and outline, dark blue while the filter button is not interactive. The
        // rest become clickable with a blue outline.
        for (int i = 0; i < m_ViewChangeButtons.Length; ++i)
        {
            if (i == viewType)
            {
                m_ViewChangeButtons[i].SetImageSprite(m_ViewChangeEnableSprites[i]);
                m_ViewChangeButtons[i].SetInteractiveNoChangeColor(false);
                m_ViewChangeButtons[i].SetTextOutlineColor(NormalRedButtonColor);
            }
            else if (i == VIEWTYPE_GETHISTORY)
            {
                m_ViewChangeButtons[i].SetImageSprite(m_ViewChangeDisableSprites[i]);
                m_ViewChangeButtons[i].SetTextOutlineColor(m_FilterButton.Interactive ? NormalBlueButtonColor : InvalidBlueButtonColor);
            }
            else
            {
                m_ViewChangeButtons[i].SetImageSprite(m_ViewChangeDisableSprites[i]);
                m_ViewChangeButtons[i].SetInteractiveNoChangeColor(true);
                m_ViewChangeButtons[i].SetTextOutlineColor(NormalBlueButtonColor);
            }
        }
    }

    /// <summary>
    /// ソートボタンの切替
    /// </summary>
    public void SwitchSortButtonImage()
    {
        // Toggles and saves the direction. The filter button stays disabled until the next
        // non-history UpdateItemInfo finishes.
        UpdateFilterButtonInteractable(false);

        m_IsAscendingOrder = !m_IsAscendingOrder;

        SVO.m_PresentBoxIsAscendingOrder = m_IsAscendingOrder;

        Sprite thisSprite = m_IsAscendingOrder ? m_SortSprite[(int)ButtonType.BUTTON_TYPE_ON] : m_SortSprite[(int)ButtonType.BUTTON_TYPE_OFF];
        m_SortButtonImage.sprite = thisSprite;
    }

    /// <summary>
    /// 受け取りボタンを押した時に各プレゼントののコールバックでここを通る
    /// <para>やることはプレゼントを受け取ったときをプレゼントの一覧から消し、
    /// 受け取り履歴の一覧に追加する</para>
    /// </summary>
    public void OnReceiveButtonCallback(long presentId)
    {
        // Stored first so that GetReceivePresentIds can return it while the result is awaited.
        // Then the external callback runs, and clicks and header buttons are locked.
        m_ReceivePresentId = presentId;

        receivePresentCallback(presentId);

        m_SQ_PresentBoxCtrl.m_ClickLock = true;

        SA.m_HeaderCtrl.SetInteractiveHeaderButtons(false);
    }

    public void UpdateExpireButtonInteractableFromPushReceiveAllButton(bool interactable)
    {
        UpdateFilterButtonInteractable(interactable);
    }

    /// <summary>
    /// フィルターボタンのインタラクティブを更新する
    /// </summary>
    private void UpdateFilterButtonInteractable(bool interactable)
    {
        m_FilterButton.SetInteractiveExceptColor(interactable);
    }

    /// <summary>
    /// サーバーとの結果を待つためにプレゼントのIDを保存しておく
    /// ようはここでプレゼントのIDを取得する
    /// </summary>
    private long m_ReceivePresentId;

    public int GetViewType()
    {
        return viewType;
    }

    /// <summary>
    /// サーバーとの結果を待っているプレゼントのIDを返す
    /// </summary>
    public List<long> GetReceivePresentIds()
    {
        // Always a single-element list holding the last ID passed to OnReceiveButtonCallback.
        return new List<long> { m_ReceivePresentId };
    }

    /// <summary>
    /// 現在選択されているページのプレゼントIDは
    /// </summary>
    /// <returns></returns>
    public List<long> GetPageItemIds()
    {
        // Rebuilds the pages with the current filters, which may also step the stored page back,
        // and returns only the IDs on the current page.
        var uniPresentlist = CreatePageItemList();
        List<long> uniPresentIds = new List<long>();
        for (int i = 0; i < uniPresentlist.presents.Count; i++)
        {
            uniPresentIds.Add(uniPresentlist.presents[i].present_id);
        }
        return uniPresentIds;
    }

    /// <summary>
    /// 一括受け取りのページごとにいま作成したプレゼントIDを返す
    /// </summary>
    public List<long> GetAllItemIds()
    {
        // Returns the filtered IDs across all pages in display order, capped at
        // RECEIVE_ALL_MAX_NUM. If the cap were 100 and 250 presents matched, only the first 100
        // would be returned.
        CreatePageItemList();

        var presentsListVO = new PresentListVO();
        for (int i = 0; i < m_PageItemList.Count; i++)
        {
            presentsListVO.presents.AddRange(m_PageItemList[i]);
        }

        List<long> uniPresentIds = new List<long>();
        for (int i = 0; i < Mathf.Min(presentsListVO.presents.Count, PresentBoxProxy.RECEIVE_ALL_MAX_NUM); i++)
        {
            uniPresentIds.Add(presentsListVO.presents[i].present_id);
        }
        return uniPresentIds;
    }

    /// <summary>
    /// フィルタリングしているアイテムの全てのIDリストを取得
    /// </summary>
    public List<long> GetFilteringItemIds()
    {
        // The same capped, filtered and sorted ID list as GetAllItemIds.
        CreatePageItemList();

        var presentsListVO = new PresentListVO();
        for (int i = 0; i < m_PageItemList.Count; i++)
        {
            presentsListVO.presents.AddRange(m_PageItemList[i]);
        }

        List<long> uniPresentIds = new List<long>();
        for (int i = 0; i < Mathf.Min(presentsListVO.presents.Count, PresentBoxProxy.RECEIVE_ALL_MAX_NUM); i++)
        {
            uniPresentIds.Add(presentsListVO.presents[i].present_id);
        }
        return uniPresentIds;
    }

    /// <summary>
    /// 指定PresentIDのPresentVOを取得する
    /// </summary>
    /// <param name="iID"></param>
    /// <returns></returns>
    private PresentVO GetPresentVOFromID(long iID)
    {
        // Linear search of the unreceived list only. History entries are never found, and a
        // missing ID returns null.
        for(int i=0; i<presentList.presents.Count; i++)
        {
            if(presentList.presents[i].present_id == iID)
            {
                return presentList.presents[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 指定PresentIDのRewardBaseを取得する
    /// </summary>
    /// <param name="iID"></param>
    /// <returns></returns>
    public RewardBase GetRewardFromPresentID(long iID)
    {
        // A missing present gives null rather than throwing.
        PresentVO targetVO = GetPresentVOFromID(iID);
        if(targetVO == null)
        {
            return null;
        }

        //1件しか設定できないので0番目を取得
        return targetVO.present[0];
    }

    /// <summary>
    /// ページのUIの設定
    /// </summary>
    private void SetPageNumberText()
    {
        // Shows the page numbers of the live viewType, not the refresh snapshot.
        m_PageNowNumberText.text = m_PageNum[viewType].ToString();
        m_PageMaxNumberText.text = m_PageNumMax[viewType].ToString();
    }

    /// <summary>
    /// Defaults to false, which CreateTypeItemList treats as excluding. SetFiltering must therefore
    /// run before a non-history view can list anything.
    /// </summary>
    private bool m_PowerUpFiltering;

    private bool m_NonPowerUpFiltering;

    /// <summary>
    /// Only disables the filter button. A later non-history refresh turns it back on.
    /// </summary>
    public void SwitchFilterButton()
    {
        UpdateFilterButtonInteractable(false);
    }

    /// <summary>
    /// スクロールViewのサイズの変更
    /// </summary>
    public void SwitchScrollViewSize()
    {
        // The history view uses the fixed m_ScrollDisplaceY offset. Every other view restores the
        // height captured in Awake.
        if (m_ViewType == VIEWTYPE_GETHISTORY)
        {
            m_ScrollView.offsetMax = new Vector2(m_ScrollView.offsetMax.x, m_ScrollDisplaceY);
        }
        else
        {
            m_ScrollView.offsetMax = new Vector2(m_ScrollView.offsetMax.x, m_DefaultScrollSizeY);
        }
    }

    /// <summary>
    /// ScrollRectの相対位置を初期化する
    /// </summary>
    public void SetDefaultNormalizedPosition()
    {
        // スクロール位置の初期設定
        if (!m_IsContentScrollKeep)
        {
            // The keep flag is used up once, so only the refresh right after a removal keeps its
            // scroll position.
            m_ScrollRect.verticalNormalizedPosition = 1;
        }
        else
        {
            m_IsContentScrollKeep = false;
        }
    }

    /// <summary>
    /// Each pair works as last-request-wins: every Rq method sets its own flag and clears the
    /// opposite one, and Update clears a flag only after it fires.
    /// </summary>
    private bool m_OpenRq = false;        //オープンするリクエスト
    private bool m_CloseRq = false;       //閉じるリクエスト

    private bool m_LeftHistoryOpenRq = false;        //左からオープンする
    private bool m_LeftHistoryCloseRq = false;       //左から閉じるリクエスト
    private bool m_LeftOpenRq = false;        //左からオープンする
    private bool m_LeftCloseRq = false;       //左から閉じるリクエスト
    private bool m_LeftTotalCountOpenRq = false;        //持ってるアイテムの個数オープン
    private bool m_LeftTotalCountCloseRq = false;       //持ってるアイテムの個数クローズ

    private bool m_RightUIOpenRq = false;        //右のUIのオープンするリクエスト
    private bool m_RightUICloseRq = false;       //右のUIの閉じるリクエスト

    /// <summary>
    /// Has no close counterpart. Update fires it without checking the animator's state.
    /// </summary>
    private bool m_RightPageNumOpenRq = false;   //右のページUIのオープンするリクエスト

    private bool m_ReceiveAllButtonOpenRq = false;      //一括受取/売却ボタンオープンリクエスト
    private bool m_ReceiveAllButtonCloseRq = false;     //一括受取/売却ボタンクローズリクエスト

    private Animator m_Animator;            //アニメーター

    void OnDestroy()
    {
        // Saves the remaining unreceived count to SVO before the screen is destroyed.
        SVO.user_data.present_cnt = m_PresentList.presents.Count;
        //プレファブを削除
        m_PresentContentPrefab = null;
    }

    /// <summary>
    /// 毎フレームの処理
    /// </summary>
    void Update()
    {
        // A request fires only once its animator rests in the opposite loop state, outside a
        // transition. A request made mid-transition waits frame by frame until the state settles.
        if ( this.m_OpenRq && this.IsClose() )
        {
            this.Open();
            this.m_OpenRq = false;
        }

        if ( this.m_CloseRq && this.IsOpen() )
        {
            this.Close();
            this.m_CloseRq = false;
        }

        if(m_LeftHistoryOpenRq && IsLeftHistoryClose())
        {
            LeftHistoryOpen();
            m_LeftHistoryOpenRq = false;
        }

        if (m_LeftHistoryCloseRq && IsLeftHistoryOpen())
        {
            LeftHistoryClose();
            m_LeftHistoryCloseRq = false;
        }

        if (m_LeftOpenRq && IsLeftClose())
        {
            LeftOpen();
            m_LeftOpenRq = false;
        }

        if (m_LeftCloseRq && IsLeftOpen())
        {
            LeftClose();
            m_LeftCloseRq = false;
        }

        if(m_LeftTotalCountOpenRq && IsLeftTotalCountClose())
        {
            LeftTotalCountOpen();
            m_LeftTotalCountOpenRq = false;
        }

        if (m_LeftTotalCountCloseRq && IsLeftTotalCountOpen())
        {
            LeftTotalCountClose();
            m_LeftTotalCountCloseRq = false;
        }

        if (m_RightUIOpenRq && IsRightUIClose())
        {
            RightUIOpen();
            m_RightUIOpenRq = false;
        }

        if (m_RightUICloseRq && IsRightUIOpen())
        {
            RightUIClose();
            m_RightUICloseRq = false;
        }

        // Triggered on the next frame with no state check.
        if (m_RightPageNumOpenRq)
        {
            RightPageNumUIOpen();
            m_RightPageNumOpenRq = false;
        }

        if (m_ReceiveAllButtonOpenRq && IsReceiveAllButtonClose())
        {
            ReceiveAllButtonOpen();
            m_ReceiveAllButtonOpenRq = false;
        }

        if(m_ReceiveAllButtonCloseRq && IsReceiveAllButtonOpen())
        {
            ReceiveAllButtonClose();
            m_ReceiveAllButtonCloseRq = false;
        }

        //リクエストが出されたら
        if (m_UpdateRq)
        {
            // Order matters: the scroll position resets first, then the view type snapshot that
            // UpdateItemInfo reads is taken, then the coroutine starts.
            SetDefaultNormalizedPosition();

            SetContentsParameter();
            StartCoroutine(UpdateItemInfo());
            m_UpdateRq = false;
        }

        //スクロールバーのアニメーション処理
        if(m_ScrollbarFadeInRequest)
        {
            // Fades by 0.33 alpha per frame rather than per second, so a fade-in from 0 takes four
            // frames: 0.33, 0.66, 0.99, then full.
            if (m_ScrollbarCanvasGroup.alpha >= 1)
            {
                return;
            }
            m_ScrollbarCanvasGroup.alpha += m_ScrollbarFadeSpeed;
        }

        if(!m_ScrollbarFadeInRequest)
        {
            if (m_ScrollbarCanvasGroup.alpha <= 0)
            {
                return;
            }
            m_ScrollbarCanvasGroup.alpha -= m_ScrollbarFadeSpeed;
        }
    }

    //-------------------------------------------------------------------------
    //ポップアップ

    public void OpenRq()
    {
        this.m_OpenRq = true;
        this.m_CloseRq = false;
    }

    /// <summary>
    /// Returns false during any base-layer transition and true only in OpenLoop. Update uses this
    /// to hold a close request until opening has finished.
    /// </summary>
    public bool IsOpen()
    {
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }

        return false;
    }

    public void Open()
    {
        // Update calls this only after IsClose, so the trigger is not set while the popup is
        // already open.
        this.m_Animator.SetTrigger("Open");
    }

    public void CloseRq()
    {
        this.m_OpenRq = false;
        this.m_CloseRq = true;
    }

    public bool IsClose()
    {
        if (this.m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }

        return false;
    }

    public void Close()
    {
        this.m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// 状態遷移を要求
    /// </summary>
    public void LeftHistoryOpenRq()
    {
        // The left history, left, total-count and right panels use the same pattern as the popup,
        // with FrameInLoop and FrameOutLoop as resting states and FrameIn and FrameOut as
        // triggers.
        this.m_LeftHistoryOpenRq = true;
        this.m_LeftHistoryCloseRq = false;
    }

    /// <summary>
    /// 遷移状態を確認
    /// </summary>
    public bool IsLeftHistoryOpen()
    {
        if(this.m_LeftHistoryUIAnim.IsInTransition(0))
        {
            return false;
        }

        if(this.m_LeftHistoryUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }

    private void LeftHistoryOpen()
    {
        this.m_LeftHistoryUIAnim.SetTrigger("FrameIn");
    }

    public void LeftHistoryCloseRq()
    {
        this.m_LeftHistoryOpenRq = false;
        this.m_LeftHistoryCloseRq = true;
    }

    public bool IsLeftHistoryClose()
    {
        if (this.m_LeftHistoryUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_LeftHistoryUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    private void LeftHistoryClose()
    {
        this.m_LeftHistoryUIAnim.SetTrigger("FrameOut");
    }

    /// <summary>
    /// 状態遷移を要求
    /// </summary>
    public void LeftOpenRq()
    {
        this.m_LeftOpenRq = true;
        this.m_LeftCloseRq = false;
    }

    /// <summary>
    /// 遷移状態を確認
    /// </summary>
    public bool IsLeftOpen()
    {
        if (this.m_LeftUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_LeftUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }

    private void LeftOpen()
    {
        this.m_LeftUIAnim.SetTrigger("FrameIn");
    }

    public void LeftCloseRq()
    {
        this.m_LeftOpenRq = false;
        this.m_LeftCloseRq = true;
    }

    public bool IsLeftClose()
    {
        if (this.m_LeftUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_LeftUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    private void LeftClose()
    {
        this.m_LeftUIAnim.SetTrigger("FrameOut");
    }

    /// <summary>
    /// 状態遷移を要求
    /// </summary>
    public void LeftTotalCountOpenRq()
    {
        this.m_LeftTotalCountOpenRq = true;
        this.m_LeftTotalCountCloseRq = false;
    }

    /// <summary>
    /// 遷移状態を確認
    /// </summary>
    public bool IsLeftTotalCountOpen()
    {
        if (this.m_LeftTotalCountUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_LeftTotalCountUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }

    private void LeftTotalCountOpen()
    {
        this.m_LeftTotalCountUIAnim.SetTrigger("FrameIn");
    }

    public void LeftTotalCountCloseRq()
    {
        this.m_LeftTotalCountOpenRq = false;
        this.m_LeftTotalCountCloseRq = true;
    }

    public bool IsLeftTotalCountClose()
    {
        if (this.m_LeftTotalCountUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_LeftTotalCountUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    private void LeftTotalCountClose()
    {
        this.m_LeftTotalCountUIAnim.SetTrigger("FrameOut");
    }

    /// <summary>
    /// 状態遷移を要求
    /// </summary>
    public void RightUIOpenRq()
    {
        this.m_RightUIOpenRq = true;
        this.m_RightUICloseRq = false;
    }

    /// <summary>
    /// 遷移状態を確認
    /// </summary>
    public bool IsRightUIOpen()
    {
        if (this.m_RightUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_RightUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }

    private void RightUIOpen()
    {
        this.m_RightUIAnim.SetTrigger("FrameIn");
    }

    public void RightUICloseRq()
    {
        this.m_RightUIOpenRq = false;
        this.m_RightUICloseRq = true;
    }

    public bool IsRightUIClose()
    {
        if (this.m_RightUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_RightUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    private void RightUIClose()
    {
        this.m_RightUIAnim.SetTrigger("FrameOut");
    }

    /// <summary>
    /// 状態遷移を要求
    /// </summary>
    public void ReceiveAllButtonOpenRq()
    {
        this.m_ReceiveAllButtonOpenRq = true;
        this.m_ReceiveAllButtonCloseRq = false;
    }

    /// <summary>
    /// 遷移状態を確認
    /// </summary>
    public bool IsReceiveAllButtonOpen()
    {
        // The receive-all/sell button animator uses OpenLoop and CloseLoop, like the popup,
        // instead of the FrameIn states.
        if (this.m_ReceiveAllButtonAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_ReceiveAllButtonAnim.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }

        return false;
    }

    private void ReceiveAllButtonOpen()
    {
        this.m_ReceiveAllButtonAnim.SetTrigger("Open");
    }

    public void ReceiveAllButtonCloseRq()
    {
        this.m_ReceiveAllButtonOpenRq = false;
        this.m_ReceiveAllButtonCloseRq = true;
    }

    public bool IsReceiveAllButtonClose()
    {
        if (this.m_ReceiveAllButtonAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_ReceiveAllButtonAnim.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }

        return false;
    }

    private void ReceiveAllButtonClose()
    {
        this.m_ReceiveAllButtonAnim.SetTrigger("Close");
    }

    /// <summary>
    /// 状態遷移を要求
    /// </summary>
    public void RightPageNumUIOpenRq()
    {
        this.m_RightPageNumOpenRq = true;
    }

    /// <summary>
    /// 遷移状態を確認
    /// </summary>
    public bool IsRightPageNumUIOpen()
    {
        if (this.m_RightPageNumUIAnim.IsInTransition(0))
        {
            return false;
        }

        if (this.m_RightPageNumUIAnim.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }

    private void RightPageNumUIOpen()
    {
        this.m_RightPageNumUIAnim.SetTrigger("FrameIn");
    }

    /// <summary>
    /// ソートボタンとすべてのボタンを無効化する
    /// </summary>
    public void DisableInteractableSortAndAllButton()
    {
        // Greys the sort and receive-all/sell buttons together. SetSelectViewChangeButton
        // re-enables them after a refresh when the page has presents.
        m_SortButton.SetInteractive(false);

        SetAllButtonImage(ButtonType.BUTTON_TYPE_OFF);
    }

    //-------------------------------------------------------------------------
    //フィルタリング

    List<bool> m_RarityFilteringList = new List<bool> { true, true, true, true, true};  //レアリティが拒絶不拒絶
    
    /// <summary>
    /// Starts as true, so until SetFiltering runs, only presents with an expiry are listed and they
    /// are sorted by expiry.
    /// </summary>
    bool m_ReceiveLimitFiltering = true;    //受取期限があるかどうか

    /// <summary>
    /// フィルタリングを更新する
    /// </summary>
    /// <param name="flag"></param>
    public void SetFiltering(PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG flag)
    {
        // Rebuilds the rarity list in the order NONE, N, R, SR, UR, which matches the
        // ConvertRarityValue indexes 0 to 4. The list is replaced rather than edited.
        List<bool> currentRarityFilteringList = new List<bool>();

        currentRarityFilteringList.Add(PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_NONE));
        currentRarityFilteringList.Add(PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_N));
        currentRarityFilteringList.Add(PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_R));
        currentRarityFilteringList.Add(PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_SR));
        currentRarityFilteringList.Add(PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_UR));

        m_RarityFilteringList = currentRarityFilteringList;

        m_ReceiveLimitFiltering = PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.HAS_RECEIVE_LIMIT);

        m_PowerUpFiltering = PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.IS_MATERIAL);

        m_NonPowerUpFiltering = PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.NON_MATERIAL);
    }

    //-------------------------------------------------------------------------
    //売却コンテンツ

    /// <summary>
    /// 売却リストの親Object
    /// </summary>
    [SerializeField] private RectTransform m_PresentBoxSellListParent;

    /// <summary>
    /// 売却リストのコントローラー
    /// </summary>
    private PresentBoxSellListCtrl m_PresentBoxSellListCtrl;

    /// <summary>
    /// 売却リストコントローラーを生成する
    /// </summary>
    public void CreatePresentBoxSellListController()
    {
        // The controller exists only after the load callback runs. Callers can poll
        // IsPresentBoxSellListCreated before using any of the sell methods below, which all
        // dereference it.
        ResourceUtil.LoadUIPrefab("PresentBox/PresentBoxSellListPrefab", (prefab) =>
        {
            m_PresentBoxSellListCtrl = PrefabHolder.InstantiatePrefabTo<PresentBoxSellListCtrl>(prefab, m_PresentBoxSellListParent);

            m_PresentBoxSellListCtrl.SetPresentBoxUICtrl(this);

            m_PresentBoxSellListCtrl.UpdateAllSkillEquipTabButtonActive(PresentBoxSellListCtrl.TabType.All);
        });
    }

    /// <summary>
    /// 売却リストコントローラーを生成したかチェック
    /// </summary>
    public bool IsPresentBoxSellListCreated()
    {
        bool isCreated = false;

        if (m_PresentBoxSellListCtrl != null)
        {
            isCreated = true;
        }

        return isCreated;
    }

    /// <summary>
    /// 売却リストコントローラーを開く
    /// </summary>
    public void OpenPresentBoxSellList()
    {
        // The empty-state panel belongs to the receive view, so it is hidden. The sell list is
        // given the full unfiltered presentList.
        m_Nothing.SetActive(false);

        SetPresentBoxSellCtrlActive(true);

        m_PresentBoxSellListCtrl.OpenRq(m_PresentList);
    }

    /// <summary>
    /// 売却リストコントローラーのスロットがすべて開いているか
    /// </summary>
    public bool IsOpenPresentBoxSellList()
    {
        return m_PresentBoxSellListCtrl.IsOpen();
    }

    /// <summary>
    /// 売却リストコントローラーを閉じる
    /// </summary>
    public void ClosePresentBoxSellList()
    {
        m_PresentBoxSellListCtrl.CloseRq();
    }

    /// <summary>
    /// 売却リストコントローラーのスロットがすべて閉じているか
    /// </summary>
    public bool IsClosePresentBoxSellList()
    {
        return m_PresentBoxSellListCtrl.IsClose();
    }

    /// <summary>
    /// プレゼント一覧から売却リストを生成する
    /// </summary>
    public void MakePresentBoxSellList()
    {
        m_PresentBoxSellListCtrl.Make(SVO.m_AccessoryEnvironmentVO_Sell, null, 0);
    }

    public void SetMaxPresentCountText(string text)
    {
        m_MaxPresentCountText.text = text;
    }

    public void SetPageNowNumberText(string text)
    {
        m_PageNowNumberText.text = text;
    }

    public void SetPageMaxNumberText(string text)
    {
        m_PageMaxNumberText.text = text;
    }

    public void UpdateSellListContent()
    {
        m_PresentBoxSellListCtrl.UpdateContent();
    }

    public void ApplyFilterForSellListContent(PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG flag)
    {
        // After the sell list applies the filter, the sell button is enabled only while at least
        // one item remains selected.
        m_PresentBoxSellListCtrl.UpdateSelectNumberByFilter(flag);

        var selectSellItems = GetSelectAccessoryData();
        
        if (selectSellItems.Count <= 0) SetAllButtonImage(ButtonType.BUTTON_TYPE_OFF);
        else SetAllButtonImage(ButtonType.BUTTON_TYPE_ON);
    }

    /// <summary>
    /// Used by sell-list paging, with the same sprites and interactivity rules as
    /// SetSelectViewChangeButton.
    /// </summary>
    public void SetForwardButtonInteractable(bool isInteractable)
    {
        if (isInteractable)
        {
            forwardPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_ON]);
            forwardPageButton.SetInteractive(true);
        }
        else
        {
            forwardPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
            forwardPageButton.SetInteractiveExceptColor(false);
        }
    }

    public void SetBackButtonInteractable(bool isInteractable)
    {
        if (isInteractable)
        {
            backPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_ON]);
            backPageButton.SetInteractive(true);
        }
        else
        {
            backPageButton.SetImageSprite(m_PageButtonSprites[(int)ButtonType.BUTTON_TYPE_OFF]);
            backPageButton.SetInteractiveExceptColor(false);
        }
    }

    public void SetScrollBarActive(bool isActive)
    {
        m_ScrollObjectRoot.SetActive(isActive);
    }

    public ButtonCtrl GetSellTabAllButton()
    {
        return m_PresentBoxSellListCtrl.TabAllButton;
    }

    public ButtonCtrl GetSellTabSkillButton()
    {
        return m_PresentBoxSellListCtrl.TabSkillButton;
    }

    public ButtonCtrl GetSellTabEquipButton()
    {
        return m_PresentBoxSellListCtrl.TabEquipButton;
    }

    /// <summary>
    /// 売却コンテンツのスロットワクのタブ表示を更新する
    /// </summary>
    /// <param name="tabType"></param>
    public void UpdateAllSkillEquipTabButtonActive(PresentBoxSellListCtrl.TabType tabType)
    {
        m_PresentBoxSellListCtrl.UpdateAllSkillEquipTabButtonActive(tabType);
    }

    public void SetPresentBoxSellCtrlActive(bool active)
    {
        m_PresentBoxSellListCtrl.gameObject.SetActive(active);
    }

    public void SwitchSellListSortButton()
    {
        m_PresentBoxSellListCtrl.SwitchSortType();
    }
    public ButtonCtrl GetSellListSortButton()
    {
        return m_PresentBoxSellListCtrl.GetSortButton();
    }

    public ButtonCtrl GetSellListAutoSelectButton()
    {
        return m_PresentBoxSellListCtrl.AutoSelectButton;
    }
    public ButtonCtrl GetSellListAutoSettingButton()
    {
        return m_PresentBoxSellListCtrl.AutoSettingButton;
    }

    public void ClearSelectItemListSellListCtrl()
    {
        m_PresentBoxSellListCtrl.ClearSelectItemList();
    }

    /// <summary>
    /// 売却リストのコントローラーから選択個数を更新する
    /// </summary>
    public void UpdateSelectNumberSellListCtrl()
    {
        m_PresentBoxSellListCtrl.UpdateSelectNumber();
    }

    /// <summary>
    /// 売却リストのアイテムをクリックした時のコールバックを設定する
    /// </summary>
    public void SetOnAccessoryClickCallback(Action<AccessoryData> onAccessoryClickCallback)
    {
        m_PresentBoxSellListCtrl.SetOnAccessoryClickCallback(onAccessoryClickCallback);
    }

    /// <summary>
    /// 選択表示を更新し、選択数に応じて一括ボタンを切り替える
    /// </summary>
    public void UpdateSelectUIDisplaySellListCtrl(AccessoryData item)
    {
        // As with filtering, every selection change re-checks the selected count and enables the
        // sell button only when it is above zero.
        m_PresentBoxSellListCtrl.UpdateSelectUIDisplay(item);

        var selectSellItems = GetSelectAccessoryData();
        if (selectSellItems.Count <= 0) SetAllButtonImage(ButtonType.BUTTON_TYPE_OFF);
        else SetAllButtonImage(ButtonType.BUTTON_TYPE_ON);
    }

    public List<AccessoryData> GetSelectAccessoryData()
    {
        return m_PresentBoxSellListCtrl.SelectSellItemList;
    }

    public bool ExistsURRarityInSelectItemList()
    {
        // Rarity 40 is the bucket that SetFiltering fills from RARITY_UR.
        bool isExist = m_PresentBoxSellListCtrl.SelectSellItemList.Exists(x => x.AccessoryVo.m_accessory_mast_VO.rarity == 40);
        return isExist;
    }
    public bool ExistsSkillInSelectItemList()
    {
        bool isExist = m_PresentBoxSellListCtrl.SelectSellItemList.Exists(x => x.AccessoryVo.m_accessory_mast_VO.accessory_type == "skl");
        return isExist;
    }
    public bool ExistsEquipInSelectItemList()
    {
        bool isExist = m_PresentBoxSellListCtrl.SelectSellItemList.Exists(x => x.AccessoryVo.m_accessory_mast_VO.accessory_type == "equ");
        return isExist;
    }

    //定数ボタン文字用カラー
    private static readonly UnityEngine.Color32 NormalBlueButtonColor = new UnityEngine.Color32(18, 77, 81, 255);

    //定数非活性ボタン文字用カラー
    private static readonly UnityEngine.Color32 InvalidBlueButtonColor = new UnityEngine.Color32(9, 38, 41, 255);

    //定数ボタン文字用カラー
    private static readonly UnityEngine.Color32 NormalRedButtonColor = new UnityEngine.Color32(205, 36, 36, 255);

    //非活性赤ボタン文字用カラー
    private static readonly UnityEngine.Color32 InvalidRedButtonColor = new UnityEngine.Color32(103, 18, 18, 255);

    //定数ボタン文字用カラー
    private static readonly UnityEngine.Color32 NormalButtonTextColor = new UnityEngine.Color32(255, 255, 255, 255);

    //非活性青ボタン文字用カラー
    private static readonly UnityEngine.Color32 InvalidBlueButtonTextColor = new UnityEngine.Color32(128, 128, 128, 255);
}
