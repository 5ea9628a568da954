/*
 * Drives the tutorial UI. It holds the windows and icons wired in the inspector, exposes them
 * through read-only properties, and puts itself in SA.m_TutorialManager for the lifetime of the
 * object. Three first-in-first-out queues hold my page messages, my page rewards and guide
 * messages. Callers fill a queue first, then drain it with the matching Get method, which returns
 * null once the queue is empty. For my page, the helpers attach Canvas components with override
 * sorting to chosen objects so they draw in a set order, and the Remove methods take those
 * components off again. Scroll tutorials are filled from master data looked up by CATEGORY.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake assigns SA.m_TutorialManager without checking it first, so the most recently awakened
/// instance replaces any earlier one.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public TutorialWindowCtrl TutorialWindow { get { return m_TutorialWindow; } }
    public TutorialGuideWindowCtrl GuideWindow { get { return m_GuideWindow; } }
    public TutorialScrollCtrl ScrollWindow { get { return m_ScrollWindow; } }
    public TutorialTapIcon TutorialTapIcon { get { return m_TutorialTapIcon; } }
    public RectTransform TutorialMiniTapIcon { get { return m_TutorialMiniTapIcon; } }
    public RectTransform TutorialVirtualPadIcon { get { return m_TutorialVirtualPadIcon; } }
    public RectTransform TutorialDashIcon { get { return m_TutorialDashIcon; } }
    public RectTransform TutorialDangerIcon { get { return m_TutorialDangerIcon; } }
    public TutorialTouchScreenCtrl TutorialTouchScreenCtrl { get { return m_TutorialTouchScreenCtrl; } }
    public TutorialRewardWindowCtrl TutorialRewardWindowCtrl { get { return m_TutorialRewardWindowCtrl; } }
    /// <summary>
    /// InitScrollWindow casts these values to int and uses them as the category id for the master
    /// data lookup. IsNotEndGiftingTutorial also tests CHARAINFO against the user's finished
    /// tutorials.
    /// </summary>
    public enum CATEGORY
    {
        NONE = 0,

        REQUEST = 1001,         //依頼チュートリアル
        ACCESSORY = 2001,       //アクセサリーチュートリアル
        EXCHANGER = 3001,       //交換所チュートリアル
        CHARAINFO = 4001,       //キャラ情報チュートリアル
        CHARAINFO_REVISE = 5001,//キャラ情報改修チュートリアル  
        QUEST_PAGE = 6001,       //依頼出発ガイダンス
        QUEST_RESULT = 7001,    //依頼結果ガイダンス
        BATTLE = 8001,          //戦闘中ガイダンス
        MY_PAGE = 9001,         //マイページガイダンス
        BUNIRSH = 10001,        //バーニッシュチュートリアル
        REQUEST_WARNING = 11001,//囮依頼     

    }

    public enum PROGRESS
    {
        START = 0,
        FINISHED = 99,
    }

    /// <summary>
    /// Steps 1 to 7 are numbered in flow order. FINISHED is 99, so it is larger than every step
    /// value.
    /// </summary>
    public enum PROGRESS_MYPAGE
    {
        //　全体のフローチャート
        //  報酬→クエスト→
        //  デイリーミッション→ガチャ→キャラ→デイリーミッション→ガチャ→ツンデロ→デイリーミッション
        NONE = 0,

        REWARD = 1,         // 報酬

        BATTLE = 2,         // クエスト

        DAILY_MISSION = 3,  // デイリーミッション説明

        GACHA = 4,          // ガチャ

        CHARACTER = 5,      // キャラクター

        ACCESSORY = 6,      // チュンデレア

        REQUEST = 7,        // 囮

        FINISHED = 99,
    }

    /// <summary>
    /// None of these layout constants is read inside this class. They are public static so that the
    /// screens running each tutorial step can place icons and messages.
    /// </summary>
    public static readonly Vector3 COMMONMENU_CHARACTER_BUTTON_OFFSET = new Vector3(-450f, 150f, 0f);
    public static readonly Vector3 COMMONMENU_ACCESSORY_BUTTON_OFFSET = new Vector3(-280f, 150f, 0f);
    public static readonly Vector3 MYPAGE_MISSION_BUTTON_OFFSET = new Vector3(50f, -50f, 0f);
    public static readonly Vector3 MYPAGE_DAILYMISSION_BUTTON_OFFSET = new Vector3(110f, 0f, 0f);    // ミッションボタンとデイリー
    public static readonly Vector3 MYPAGE_GACHA_BUTTON_OFFSET = new Vector3(-100f, -43f, 0f);
    public static readonly Vector3 MYPAGE_REQUEST_BUTTON_OFFSET = new Vector3(25f, -100f, 0f);
    public static readonly Vector3 MYPAGE_COMMONMENU_BUTTON_OFFSET = new Vector3(-30f, -80f, 0f);

    public static readonly Vector3 MYPAGE_MESSAGE_DEFAULT_POS = new Vector3(395f, 300f, 0f);
    public static readonly Vector3 MYPAGE_MESSAGE_CHARACTER_POS = new Vector3(395f, 220f, 0f);
    public static readonly Vector3 MYPAGE_MESSAGE_ACCESSORY_POS = new Vector3(395f, 220f, 0f);
    public static readonly Vector3 MYPAGE_MESSAGE_REQUEST_POS = new Vector3(395f, 370f, 0f);

    public static readonly Vector3 MYPAGE_TAP_MESSAGE_DEFAULT_POS = new Vector3(10f, -110f, 0f);
    public static readonly Vector3 MYPAGE_TAP_MESSAGE_GACHA_POS = new Vector3(-30f, 120f, 0f);
    public static readonly Vector3 MYPAGE_TAP_MESSAGE_COMMONMENU_POS = new Vector3(-10f, -110f, 0f);

    public const float MYPAGE_FINGER_DEFAULT_ANGLE = 0f;
    public const float MYPAGE_FINGER_GACHA_ANGLE = -95f;
    public const float MYPAGE_FINGER_COMMONMENU_ANGLE = -65f;

    public static readonly Vector3 CHARA_INFO_BURNISH_BUTTON_OFFSET = new Vector3(-40f, 0, 0);
    /// <summary>
    /// Quaternion.Euler takes degrees, so this is a -120 degree turn about the z axis, built once
    /// when the class is loaded.
    /// </summary>
    public static readonly Quaternion CHARA_INFO_BURNISH_BUTTON_ROTATION = Quaternion.Euler(0f, 0f, -120f);

    public static readonly Vector3 CHARA_INFO_GIFT_ITEM_BUTTON_OFFSET = new Vector3(25f, -50f, 0);

    public static readonly Vector3 CHARA_INFO_TUTORIAL_GUID_WINDOW_POSITION = new Vector3(-100f, -400f, 0f);
    public static readonly Vector3 CHARA_BURNISH_TUTORIAL_GUID_WINDOW_POSITION = new Vector3(150f, -400f, 0f);
    public static readonly Vector3 REQUEST_TRAP_TUTORIAL_GUID_WINDOW_POSITION = new Vector3(400f, -90f, 0f);
    public static readonly Vector3 REQUEST_TRAP_TUTORIAL_GUID_WINDOW_POSITION_2 = new Vector3(400f, -100f, 0f);

    public const string TUTORIAL_VIEW_CHARA_ID = "c01000";
    public const string TUTORIAL_START_CHARA_VOICE = "v8002";

    /// <summary>
    /// These are plain ints, the same type as the motionId parameter of AddMessageWithMyPage and
    /// MessageData.MotionId.
    /// </summary>
    public static readonly int EMOTE_MOTION_ID_SMILE = 4;               //微笑
    public static readonly int EMOTE_MOTION_ID_FAINT_SMILE = 3;         //微笑(照れ)
    public static readonly int EMOTE_MOTION_ID_FAINT_HAPPY1 = 18;       //微笑（照れ〜喜）
    public static readonly int EMOTE_MOTION_ID_FAINT_HAPPY2 = 19;       //微笑（照れ〜喜）
    public static readonly int EMOTE_MOTION_ID_FAINT_CONSENT = 2;       //微笑（照れ）了解＋微笑
    public static readonly int EMOTE_MOTION_ID_DELIGHT = 5;             //喜
    public static readonly int EMOTE_MOTION_ID_NORMAL = 1;              //通常
    public static readonly int EMOTE_MOTION_ID_SERIOUS = 8;             //真剣
    /// <summary>
    /// Holds one queued my page line: the motion, the text, the voice key and the screen position,
    /// all in public mutable fields set by the constructor.
    /// </summary>
    public class MessageData
    {
        public int MotionId;
        public string Message;
        public string VoiceKey;
        public Vector3 Position;

        public MessageData(int motionId, string message, string voiceKey, Vector3 position)
        {
            MotionId = motionId;
            Message = message;
            VoiceKey = voiceKey;
            Position = position;
        }
    }

    /// <summary>
    /// Each serialized reference defaults to null and must be assigned on the prefab. The init,
    /// open and query methods dereference these fields without a null check.
    /// </summary>
    [SerializeField]
    private TutorialWindowCtrl m_TutorialWindow = null;

    [SerializeField]
    private TutorialGuideWindowCtrl m_GuideWindow = null;

    [SerializeField]
    private TutorialScrollCtrl m_ScrollWindow = null;

    [SerializeField]
    private TutorialTapIcon m_TutorialTapIcon = null;

    [SerializeField]
    private RectTransform m_TutorialMiniTapIcon = null;

    [SerializeField]
    private RectTransform m_TutorialVirtualPadIcon = null;

    [SerializeField]
    private RectTransform m_TutorialDashIcon = null;

    [SerializeField]
    private RectTransform m_TutorialDangerIcon = null;

    [SerializeField]
    private TutorialTouchScreenCtrl m_TutorialTouchScreenCtrl = null;

    [SerializeField]
    private TutorialRewardWindowCtrl m_TutorialRewardWindowCtrl = null;

    // マイページのメッセージ一時保存用
    private Queue<MessageData> m_MyPageMessageList = new Queue<MessageData>();

    // マイページの報酬一時保存用
    private Queue<RewardBase> m_MyPageRewardList = new Queue<RewardBase>();

    // ガイドのメッセージ保存用
    private Queue<string> m_GuideMessageQueue = new Queue<string>();

    private void Awake()
    {
        // Registration happens in Awake, so SA.m_TutorialManager is set before any Start method
        // runs on the instantiated objects.
        SA.m_TutorialManager = this;
    }

    private void OnDestroy()
    {
        // Clears the slot without checking whether it still points to this instance, so destroying
        // an older manager would also clear a newer one.
        SA.m_TutorialManager = null;
    }

    /// <summary>
    /// チュートリアル初期化
    /// </summary>
    public void InitScrollWindow(CATEGORY category)
    {
        // Hides the plain window, the guide window and the tap icon. The scroll window is left to
        // its own Init call below.
        m_TutorialWindow.gameObject.SetActive(false);
        m_GuideWindow.gameObject.SetActive(false);
        m_TutorialTapIcon.gameObject.SetActive(false);

        // For example, CATEGORY.EXCHANGER becomes 3001 here, and every tutorial row with that
        // category id is handed to the scroll window.
        List<tutorial_outgame_mast_VO> tutorialList = tutorial_outgame_mast_Proxy.GetTutorialsByCategoryId((int)category);
        m_ScrollWindow.Init(tutorialList);
    }

    //--------------------------------
    // マイページ

    /// <summary>
    /// マイページ用初期化
    /// </summary>
    public void InitWithMyPage()
    {
        // Unlike InitScrollWindow, this also hides the scroll window, so every tutorial panel
        // starts hidden until a my page step opens one.
        m_TutorialWindow.gameObject.SetActive(false);
        m_GuideWindow.gameObject.SetActive(false);
        m_ScrollWindow.gameObject.SetActive(false);
        m_TutorialTapIcon.gameObject.SetActive(false); // チュートリアル画面を隠しておく
    }

    /// <summary>
    /// マイページ用Canvas構成
    /// </summary>
    /// <param name="root">root</param>
    /// <param name="message">メッセージ</param>
    public void AddCanvasWithMyPage(GameObject root, GameObject message)
    {
        if (root != null)
        {
            // Reuses a Canvas if one is already there, so calling this twice on the same object
            // does not stack components.
            Canvas canvas = GetCanvasWithAddCanvas(root);
            // overrideSorting is what lets sortingOrder take effect regardless of the parent
            // canvas. Without it the value below would be ignored.
            canvas.overrideSorting = true;
            // -100 pushes the root behind other canvases. The message, at 0, draws above it.
            canvas.sortingOrder = -100;
        }

        if (message != null)
        {
            Canvas canvas = GetCanvasWithAddCanvas(message);
            canvas.overrideSorting = true;

            //　掲示板などの要素よりもメッセージを前面に出す　吹き出し
            canvas.sortingOrder = 0;
        }
    }

    /// <summary>
    /// マイページ用Canvasボタン構成
    /// </summary>
    /// <param name="button">ボタン</param>
    public void AddCanvasButtonWithMyPage(GameObject button)
    {
        if (button != null)
        {
            // The button gets the same override sorting as the message, so it sits at the same
            // layer, above the root at -100.
            Canvas canvas = GetCanvasWithAddCanvas(button);
            canvas.overrideSorting = true;
            // 戻るのメッセージが先頭にくるため、メッセージの前にくるように調整する
            canvas.sortingOrder = 0;

            // ボタンの場合
            GetGraphicRaycaster(button);
        }
    }

    /// <summary>
    /// マイページ用Canvas破棄
    /// </summary>
    /// <param name="root">root</param>
    /// <param name="message">メッセージ</param>
    /// <param name="button">ボタン</param>
    public void RemoveCanvasWithMyPage(GameObject root, GameObject message, GameObject button)
    {
        // Only the added components are destroyed, not the GameObjects. Destruction is deferred to
        // the end of the frame.
        if (root != null)
        {
            GameObject.Destroy(GetCanvasWithAddCanvas(root));
        }

        if (message != null)
        {
            GameObject.Destroy(GetCanvasWithAddCanvas(message));
        }

        if (button != null)
        {
            // The raycaster depends on the Canvas, so it is queued for destruction before the
            // Canvas it sits on.
            GameObject.Destroy(GetGraphicRaycaster(button));
            GameObject.Destroy(GetCanvasWithAddCanvas(button));
        }
    }

    /// <summary>
    /// 共通メニュー用のCanvasを破棄する
    /// </summary>
    /// <param name="obj">GameObjec</param>
    public void RemoveCanvasWithCommonMenu(GameObject obj)
    {
        if (obj != null)
        {
            // Unlike the my page removal, this only looks up the Canvas and never adds one, so an
            // object without a Canvas is left as it is.
            Canvas canvas = GetCanvas(obj);
            if (canvas != null)
            {
                GameObject.Destroy(GetCanvas(obj));
            }
        }
    }

    /// <summary>
    /// マイページ用オブジェクトへCanvasをアタッチ
    /// </summary>
    /// <param name="obj">GameObjec</param>
    /// <returns>canvas</returns>
    private Canvas GetCanvasWithAddCanvas(GameObject obj)
    {
        // Get-or-add: this returns the existing Canvas, or attaches a new one the first time and
        // returns that.
        Canvas canvas = obj.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = obj.AddComponent<Canvas>();
        }
        return canvas;
    }

    /// <summary>
    /// マイページ用オブジェクトからCanvasを取得
    /// </summary>
    /// <param name="obj">GameObjec</param>
    /// <returns>canvas</returns>
    private Canvas GetCanvas(GameObject obj)
    {
        return obj.GetComponent<Canvas>();
    }

    /// <summary>
    /// グラフィックレイキャスト
    /// </summary>
    /// <param name="obj">GameObjec</param>
    /// <returns>m_GraphicRaycaster</returns>
    private GraphicRaycaster GetGraphicRaycaster(GameObject obj)
    {
        // The same get-or-add pattern, applied to GraphicRaycaster, so repeated calls keep a
        // single raycaster per object.
        GraphicRaycaster m_GraphicRaycaster = obj.GetComponent<GraphicRaycaster>();
        if (m_GraphicRaycaster == null)
        {
            m_GraphicRaycaster = obj.AddComponent<GraphicRaycaster>();
        }
        return m_GraphicRaycaster;
    }

    //--------------------------------

    /// <summary>
    /// チュートリアルが終了したか
    /// </summary>
    public bool IsFinished()
    {
        // Finished here simply means the tutorial window reports itself closed. The scroll window
        // is checked separately below.
        return m_TutorialWindow.IsClose();
    }

    /// <summary>
    /// チュートリアルが終了したか
    /// </summary>
    public bool IsFinishedScrollTutorial()
    {
        return m_ScrollWindow.IsClose();
    }

    public void AddMessageWithMyPage(int motionId, string message, Vector3 position)
    {
        // Forwards string.Empty as the voice key, so callers without a voice still produce a full
        // MessageData.
        AddMessageWithMyPage(motionId, message, string.Empty, position);
    }

    public void AddMessageWithMyPage(int motionId, string message, string voiceKey, Vector3 position)
    {
        // The field initializer already creates the queue. This guard only rebuilds it if
        // something has set the field to null.
        if (m_MyPageMessageList == null)
        {
            m_MyPageMessageList = new Queue<MessageData>();
        }

        MessageData data = new MessageData(motionId, message, voiceKey, position);
        m_MyPageMessageList.Enqueue(data);
    }

    public MessageData GetNextMessageWithMyPage()
    {
        // Returns null once the queue is drained, so a caller can loop until null. Messages come
        // out in the order they were added.
        if (m_MyPageMessageList.Count == 0)
        {
            return null;
        }

        return m_MyPageMessageList.Dequeue();
    }

    public bool IsExistNextMessageWithMyPage()
    {
        // A null queue and an empty queue both report false, so this is the guard to check before
        // calling GetNextMessageWithMyPage.
        if (m_MyPageMessageList == null)
        {
            return false;
        }

        if (m_MyPageMessageList.Count == 0)
        {
            return false;
        }

        return true;
    }

    public int GetMessageCount()
    {
        // A null queue counts as zero messages.
        if (m_MyPageMessageList == null)
        {
            return 0;
        }

        return m_MyPageMessageList.Count;
    }

    public void AddRewardWithMyPage(RewardBase rewardBase)
    {
        // Rewards use the same lazy-creation pattern as messages.
        if (m_MyPageRewardList == null)
        {
            m_MyPageRewardList = new Queue<RewardBase>();
        }

        m_MyPageRewardList.Enqueue(rewardBase);
    }

    public RewardBase GetNextRewardMyPage()
    {
        // Returns null when no reward is queued, and otherwise the oldest reward.
        if (m_MyPageRewardList.Count == 0)
        {
            return null;
        }

        return m_MyPageRewardList.Dequeue();
    }

    public bool IsExistNextRewardWithMyPage()
    {
        if (m_MyPageRewardList == null)
        {
            return false;
        }

        if (m_MyPageRewardList.Count == 0)
        {
            return false;
        }

        return true;
    }

    //--------------------------------

    /// <summary>
    /// ガイドに出すメッセージを追加する
    /// </summary>
    /// <param name="message">メッセージ</param>
    public void AddTutorialGuideMessage(string message)
    {
        // Queue<string> accepts null, and a queued null looks the same as an empty queue to
        // GetGuideMessage. IsEmptyGuideMessage is the way to tell the two apart.
        m_GuideMessageQueue.Enqueue(message);
    }

    /// <summary>
    /// ガイドに表示するメッセージを取得する
    /// </summary>
    /// <returns>メッセージ</returns>
    public string GetGuideMessage()
    {
        // Returns null when empty, otherwise the oldest message. Each message is handed out only
        // once.
        if (m_GuideMessageQueue.Count == 0)
        {
            return null;
        }

        return m_GuideMessageQueue.Dequeue();
    }

    /// <summary>
    /// ガイドに登録されているmessageがなくなったかどうか
    /// </summary>
    /// <returns>true:メッセージなし false:メッセージあり</returns>
    public bool IsEmptyGuideMessage()
    {
        return m_GuideMessageQueue.Count == 0;
    }
    //--------------------------------

    /// <summary>
    /// チュートリアルガイドウインドウを開く 注：リフレクション使って呼ぶ対象なのでメソッド名の変更禁止
    /// </summary>
    /// <param name="chara">チュートリアルガイドウインドウキャラ</param>
    /// <param name="guidStr">ガイド部分に表示する文字列</param>
    /// <param name="windowPosition">ウィンドウ位置</param>
    /// <param name="openTime">ウィンドウが開いている秒数</param>
    /// <param name="isExtend">領域を拡張する機能(!)</param>
    public void TutorialGuidWindowOpen(TutorialGuideWindowCtrl.Chara chara, string guidStr, Vector3 windowPosition, int openTime = -1, bool isExtend = false)
    {
        // The window is activated before it is positioned and opened. The default openTime of -1
        // and isExtend are passed straight through to Open, which always gets AddImage.None and
        // null for the extra image.
        m_GuideWindow.gameObject.SetActive(true);
        m_GuideWindow.SetWindowPosition(windowPosition);
        //引数 喋り内容　立ち絵情報
        m_GuideWindow.Open(guidStr, chara, TutorialGuideWindowCtrl.AddImage.None, null, openTime, isExtend);
    }

    /// <summary>
    /// チュートリアルスクロールウインドウが開いている
    /// </summary>
    public bool TutorialScrollIsOpen()
    {
        // Reads through the public property, which returns the same serialized field.
        return ScrollWindow.IsOpen();
    }

    /// <summary>
    /// チュートリアルスクロールを閉じるリクエスト
    /// </summary>
    public bool TutorialScrollIsCloseRq()
    {
        // Reports whether the scroll window has a close request pending, as opposed to being fully
        // closed, which is what IsFinishedScrollTutorial checks.
        return ScrollWindow.IsCloseRq();
    }

    //-------------------------------
    // 総合的にチュートリアルを担当しているこのクラスでギフティング可能かどうかを判定する。
    // チュンデレアの贈り物チュートリアルをやってないときギフティングが出来ない制約がある。
    /// <summary>
    /// キャラ情報チュートリアルが終わっておらず、キャラクター一覧にいるときtrue
    /// </summary>
    /// <returns></returns>
    public static bool IsNotEndGiftingTutorial()
    {
        // The && short-circuits, so the current SQ is only read while the CHARAINFO tutorial is
        // unfinished. For example, a user who has finished CHARAINFO gets false on any screen.
        return !SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.CHARAINFO)
            && SA.m_SQManager.CurrectSQ == SQManager.SQ.CHARACTER_LIST;
    }

    public static void LoadUIPrefab(Transform _parent, System.Action _loadCompCallback = null)
    {
        // The prefab is fetched by its resource path, and the rest of the work runs inside the
        // completion lambda.
        ResourceUtil.LoadUIPrefab("Tutorial/TutorialManager", (prefab) =>
        {
            PrefabHolder.InstantiatePrefabTo<TutorialManager>(prefab, _parent);
            // The optional callback runs only after InstantiatePrefabTo returns, and passing null
            // skips it.
            if (_loadCompCallback != null) _loadCompCallback();
        });
    }
}
