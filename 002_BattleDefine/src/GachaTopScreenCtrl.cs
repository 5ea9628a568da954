// ================================================
//
//          ガチャのTOP画面クラス
//      (ソシャゲでいうカードスキャン画面的な立ち位置)
//
// ================================================
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the coin totals and the gacha carousel. If any gacha is paid with item tickets, the ticket
/// icons are loaded before the carousel is initialized.
/// </summary>
public class GachaTopScreenCtrl : BaseUI
{
    [SerializeField] private GachaCarouselScroll m_GachaCarouselScroll;
    [SerializeField] private Transform m_GachaScrollEmitter;

    // 各種ボタン
    [SerializeField] private ButtonCtrl m_SpecificSaleButton;
    [SerializeField] private ButtonCtrl m_ProbabilityButton;

    // 所持金貨
    [SerializeField] private ButtonCtrl m_AddGoldCoinButton;

    // 毎回ボタンのレイアウトが変わるので、ヘッダーの名称は備忘録として残しておく
    // 座標、サイズは、なるべく同じにすること
    [Header("有料ガチャヘッダー")]
    [SerializeField] private GameObject m_PaidHeader;
    [Header("無料ガチャヘッダー")]
    [SerializeField] private GameObject m_FreeHeader;
    [Header("チケットガチャヘッダー")]
    [SerializeField] private GameObject m_TicketHeader;

    [Header("アイテム通貨のImage")]
    [SerializeField] private Image m_TicketIconImage;


    // 所持数テキスト
    [Header("所持金貨数")]
    [SerializeField] private Text m_GoldCoin;
    [Header("所持輝桜石数")]
    [SerializeField] private Text m_SilverCoin;
    [Header("所持銅貨数")]
    [SerializeField] private Text m_CopperCoin;

    [Header("所持チケット数")]
    [SerializeField] private Text m_TicketNum;

    [Header("すべてのImageコンポーネント")]
    [SerializeField] private Image[] m_AllImage;
    [Header("ベース背景")]
    [SerializeField] private RectTransform m_BaseBackground;  // リサイズ用にするのは背景のみ
    [Header("背景")]
    [SerializeField] private RectTransform m_Background;      // リサイズ用にするのは背景のみ

    /// <summary>
    /// Init sets this to false at its start and to true after the carousel's Init. That can be
    /// several frames later when ticket icons have to be loaded first.
    /// </summary>
    private bool m_IsLoadCompleted = false;

    /// <summary>
    /// アイテム通貨のものを使用するガチャが含まれているか、使用するアイテムのIDと、対応した画像を格納する辞書
    /// </summary>
    private Dictionary<string, Sprite> m_ItemCurrencyIconList = new Dictionary<string, Sprite>();

    /// <summary>
    /// The null check comes first, so after AllDestroyGameObject has cleared the carousel this
    /// returns false instead of throwing. The screen counts as loaded only when both this screen
    /// and the carousel report that they have finished loading.
    /// </summary>
    public bool IsLoadCompleted => (m_GachaCarouselScroll != null) && m_IsLoadCompleted && m_GachaCarouselScroll.IsLoadCompleted;

    private void Awake()
    {
    }

    /// <summary>
    /// アイテム通貨で実行するガチャが含まれているかを判定
    /// </summary>
    /// <returns></returns>
    private bool CheckUseItemCurrencyGacha()
    {
        // Only the currency at index 0 of each gacha's current step is checked. Each gacha whose
        // currency there is GACHA_TICKET adds its item id to the dictionary with a null sprite,
        // which LoadItemCurrencyIcon fills in later.
        for (int i = 0; i < SVO.m_GachaList.Count; i++)
        {
            //現在のガチャ履歴からガチャ消費通貨を取得し、ガチャ制御データを見る
            GachaVO nowStepGacha = SVO.m_GachaList[i].nowStepGacha;
            if (nowStepGacha.GetGachaCurrencyType(0) != CurrencyType.GACHA_TICKET)
            {
                //ガチャ消費通貨がアイテムのガチャチケットじゃない場合
                continue;
            }

            string useItemId = nowStepGacha.use_item_id_one;       //回転1回分に必要なアイテムのID
            // The one-spin item id is used first and the n-spin id is the fallback. If a ticket
            // gacha has neither id, the method returns false at once, even when earlier gachas
            // already added keys. Init then skips icon loading, and those keys keep null sprites.
            if (useItemId.IsNullOrNullStringOrEmpty())
            {
                useItemId = nowStepGacha.use_item_id_n;     //回転n回分に必要なアイテムのID
                if (useItemId.IsNullOrNullStringOrEmpty())
                {
                    //回転1回分、n回分両方のアイテムのIDがnull、又は""だったら
                    new BaseDebug().LogErrorFormat("アイテムIDが見つかりません gacha_control_id:{0}, nowStep:{1}, consume_one:{2}, consume_n{3}", nowStepGacha.gacha_control_id, nowStepGacha.step_no, nowStepGacha.consume_item_info_one, nowStepGacha.consume_item_info_n);
                    return false;
                }
            }

            // すでに使用するアイテムのIDが辞書に保存されていたらスルー
            if (m_ItemCurrencyIconList.ContainsKey(useItemId)) continue;

            // アイテムIDを紐づけて保管する辞書に追加
            m_ItemCurrencyIconList.Add(useItemId, null);
        }

        // The dictionary is cleared only in AllDestroyGameObject. Keys kept from an earlier Init
        // call therefore also make this return true.
        return m_ItemCurrencyIconList.Count > 0;
    }

    /// <summary>
    /// 通貨として使用するアイテムの画像を読み込む
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    private IEnumerator LoadItemCurrencyIcon(System.Action callback)
    {
        //高速化のためにあえてforで回す
        var idList = new List<string>(m_ItemCurrencyIconList.Keys);
        // The loop runs over a copy of the keys because the load callback writes into the
        // dictionary while the loop is running.
        for (int i = 0; i < idList.Count; i++)
        {
            // キーに対応した画像がすでに読み込み済みならスルー
            if (m_ItemCurrencyIconList[idList[i]] != null) continue;

            bool isLoaded = false;
            string itemId = idList[i];
            // Loads run one after another. After each request the coroutine yields every frame
            // until this callback has fired, and only then moves on to the next id.
            ResourceUtil.LoadItemIconSprite(itemId,
                  (sprite) =>
                  {
                      // The flag is set before the null check, so a failed load still ends the
                      // wait. The entry stays null and a later call retries it.
                      isLoaded = true;

                      if (sprite == null)
                      {
                          //画像がnullだったらエラー表記で、return返す
                          new BaseDebug().LogErrorFormat("アイコン画像がnullです!! itemId:{0}", itemId);
                          return;
                      }

                      // 対応するキーの画像が存在しなければ保存
                      if (m_ItemCurrencyIconList[itemId] == null)
                          m_ItemCurrencyIconList[itemId] = sprite;
                  }, string.Empty, true);

            while (!isLoaded) yield return true;
        }

        // Runs once every id has been tried, including ids whose load failed.
        callback?.Invoke();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="a_GachaBoxItemList"></param>
    /// <param name="callbackAddGoldCoin"></param>
    /// <param name="callbackGachaHistory"></param>
    /// <param name="callbackProbabilityWeb"></param>
    /// <param name="callbackGachaInfoButton"></param>
    /// <param name="callbackGachaStepInfoButton"></param>
    /// <param name="callbackBoxGachaInfoButton"></param>
    /// <param name="callbackBoxGachaResetButton"></param>
    /// <param name="callbackBoxItemListButton"></param>
    public void Init(List<GachaBoxResponseVO> a_GachaBoxItemList, System.Action callbackAddGoldCoin, System.Action callbackGachaHistory, System.Action<GachaVO> callbackProbabilityWeb, System.Action callbackGachaInfoButton, System.Action callbackGachaStepInfoButton, System.Action callbackBoxGachaInfoButton, System.Action callbackBoxGachaResetButton, System.Action callbackBoxItemListButton)
    {
        m_IsLoadCompleted = false;

        // The coin texts are written here and again in UpdateMoneyText. Copper goes through
        // GetDispCopperCoin before it is formatted, while gold and silver are formatted directly.
        m_GoldCoin.text = SVO.user_data.gold_coin.ToStringNumberDigit(OutGameConst.GoldStringLength);
        m_SilverCoin.text = SVO.user_data.silver_coin.ToStringNumberDigit(OutGameConst.SilverStringLength);
        m_CopperCoin.text = OutGameUtility.GetDispCopperCoin(SVO.user_data.copper_coin).ToStringNumberDigit(OutGameConst.CopperStringLength);

        // No label is passed here.
        m_AddGoldCoinButton.SetOnPointerClickCallback(callbackAddGoldCoin, null);

        //アイテム通貨を使用するガチャがあれば、アイテム画像を読み込みます
        if (CheckUseItemCurrencyGacha())
        {
            // The carousel's Init and the completion flag both wait for the icon coroutine, so
            // IsLoadCompleted stays false while icons load and the carousel only starts once the
            // dictionary is filled.
            StartCoroutine(LoadItemCurrencyIcon(() =>
            {
                m_GachaCarouselScroll.Init(this, a_GachaBoxItemList, callbackGachaHistory, callbackProbabilityWeb, callbackGachaInfoButton, callbackGachaStepInfoButton, callbackBoxGachaInfoButton, callbackBoxGachaResetButton, callbackBoxItemListButton);
                m_IsLoadCompleted = true;
            }));
        }
        else
        {
            // With no ticket gacha, loading finishes within this call.
            m_GachaCarouselScroll.Init(this, a_GachaBoxItemList, callbackGachaHistory, callbackProbabilityWeb, callbackGachaInfoButton, callbackGachaStepInfoButton, callbackBoxGachaInfoButton, callbackBoxGachaResetButton, callbackBoxItemListButton);
            m_IsLoadCompleted = true;
        }
    }

    public void SetTicketNum(int ticketNum)
    {
        m_TicketNum.text = ticketNum.ToString();
    }

    /// <summary>
    /// 特定排出ボタン取得
    /// </summary>
    /// <returns></returns>
    public ButtonCtrl GetSpecificSaleButton()
    {
        return m_SpecificSaleButton;
    }
    /// <summary>
    /// 排出確率ボタン取得
    /// </summary>
    /// <returns></returns>
    public ButtonCtrl GetProbabilityButton()
    {
        return m_ProbabilityButton;
    }

    /// <summary>
    /// 　金貨ボタン取得
    /// </summary>
    /// <returns></returns>
    public ButtonCtrl GetAddGoldCoinButton()
    {
        return m_AddGoldCoinButton;
    }

    /// <summary>
    /// ガチャ画像の通貨コンテンツ表示更新をまとめました。
    /// </summary>
    /// <param name="itemId"></param>
    public void UpdateGachaContentDisplays(string itemId = "")
    {
        // For now this only refreshes the money and ticket texts.
        UpdateMoneyText(itemId); // 所持金、チケット数の更新
    }

    /// <summary>
    /// 通貨、無料かどうかでボタンのレイアウトを決める
    /// </summary>
    /// <param name="currencyType"></param>
    /// <param name="itemId"></param>
    public void SwitchRightHeader(CurrencyType currencyType, string itemId = "")
    {
        // Each listed currency type turns on exactly one header and turns off the other two. Any
        // other type leaves all headers as they were.
        switch (currencyType)
        {
            case CurrencyType.COPPER_COIN:
                m_FreeHeader.SetActive(true);
                m_PaidHeader.SetActive(false);
                m_TicketHeader.SetActive(false);
                break;

            case CurrencyType.GACHA_TICKET:
                m_TicketHeader.SetActive(true);
                m_FreeHeader.SetActive(false);
                m_PaidHeader.SetActive(false);
                // itemId must be a key collected by CheckUseItemCurrencyGacha, or the indexer
                // throws KeyNotFoundException. If that icon's load failed, the sprite assigned is
                // null.
                m_TicketIconImage.sprite = m_ItemCurrencyIconList[itemId];
                break;

            case CurrencyType.GOLD_COIN:
            case CurrencyType.SILVER_COIN:
                m_PaidHeader.SetActive(true);
                m_FreeHeader.SetActive(false);
                m_TicketHeader.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// ガチャボタン押下時の処理をセットする
    /// </summary>
    /// <param name="gachaButtonCallBack"></param>
    public void SetGachaButtonCallBack(System.Action<GachaGroupVO, GachaButtonStruct, bool> gachaButtonCallBack)
    {
        m_GachaCarouselScroll.SetGachaButtonCallBack(gachaButtonCallBack);
    }


    /// <summary>
    /// ボタンを押した後に、貯金表示更新
    /// </summary>
    public void UpdateMoneyText(string itemId = "")
    {
        m_GoldCoin.text = SVO.user_data.gold_coin.ToStringNumberDigit(OutGameConst.GoldStringLength);
        m_SilverCoin.text = SVO.user_data.silver_coin.ToStringNumberDigit(OutGameConst.SilverStringLength);
        m_CopperCoin.text = OutGameUtility.GetDispCopperCoin(SVO.user_data.copper_coin).ToStringNumberDigit(OutGameConst.CopperStringLength);

        // With an empty itemId, only the coin texts are updated and the ticket count keeps its
        // last value.
        if (itemId.IsNullOrNullStringOrEmpty()) return;

        var itemData = SVO.item_list.GetItemVoFromId(itemId);
        SetTicketNum(itemData.cnt);
    }

    /// <summary>
    /// 　ボタンの表示を更新(BOX系ガチャのボタン表示の更新に使います)
    /// </summary>
    public void UpdateButtonDisplay()
    {
        m_GachaCarouselScroll.UpdateButtonDisplay();
    }

    /// <summary>
    /// 指定したIDのアイコンを返す
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public Sprite GetItemCurrencyIcon(string itemId)
    {
        // Unlike SwitchRightHeader, an unknown id is logged and returns null. A known id whose
        // load failed also returns null, but without a log.
        if (m_ItemCurrencyIconList.ContainsKey(itemId))
        {
            return m_ItemCurrencyIconList[itemId];
        }

        new BaseDebug().LogErrorFormat("指定されたIDのアイコンが見つかりません {0}", itemId);
        return null;
    }

    public void AllDestroyGameObject()
    {
        // Each image's sprite is released before its GameObject is destroyed. The slot is then set
        // to null, so a second call skips it.
        for (int i = 0; i < m_AllImage.Length; i++)
        {
            if (m_AllImage[i] != null)
            {
                MemUtil.SafeReleaseSprite(m_AllImage[i].sprite);
                Destroy(m_AllImage[i].gameObject);
                m_AllImage[i] = null;
            }
        }

        // Setting the field to null makes IsLoadCompleted return false from now on.
        if (m_GachaCarouselScroll != null)
        {
            Destroy(m_GachaCarouselScroll.gameObject);
            m_GachaCarouselScroll = null;
        }

        // All cached icon sprites are released and the dictionary is cleared, so the next Init
        // loads every icon again.
        var arry = new List<string>(m_ItemCurrencyIconList.Keys);
        for (int i = 0; i < arry.Count; i++)
        {
            MemUtil.SafeReleaseSprite(m_ItemCurrencyIconList[arry[i]]);
        }

        m_ItemCurrencyIconList.Clear();
    }
}
