/*
 * Drives one gacha spin button. Init stores the gacha group and the button data, records where the
 * currency icon and price text start, and calls UpdateButtonDisplay. That redraw resets the labels
 * and draws the spin count from digit sprites. It then runs SetGachaButtonType, which either hides
 * the whole object or passes a price and a balance to SetGachaButtonActive, and finally
 * SetGachaPriceText, which writes the free, discounted, fixed or plain price and shifts the text
 * and icon to fit its length. Enabling and disabling go through ChangeButtonInterractive, which
 * recolours the labels and stores the flag that canGachaSpin reports. A click hands the button
 * data and an affordability check made at click time to the registered callback, and OnDestroy
 * releases the images and sprites.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  ガチャ画面のボタン管理
/// </summary>
public class GachaButtonCtrl : ButtonCtrl
{
    /// <summary>
    /// Indexed by (int)CurrencyType in UpdateButtonDisplay and again when ChangeButtonInterractive
    /// enables the button, so the entry order must follow the CurrencyType enum.
    /// </summary>
    [SerializeField]
    Sprite[] m_GachaButtonSprite;
    /// <summary>
    /// Indexed by (int)CurrencyType for the currency icon. CreateDiscountButtonDetail also uses it
    /// for the first-price icon, so the order must match the enum.
    /// </summary>
    [SerializeField]
    Sprite[] m_CurrencyTypeIconSprite;
    [SerializeField]
    Sprite[] m_InActiveCurrencyTypeIconSprite;
    /// <summary>
    /// Indexed by k_gacha_icon_type minus one. Only icon types from 1 up to the array length select
    /// a label; any other value shows none.
    /// </summary>
    [SerializeField]
    Sprite[] m_FixedGachaLabelSprite;
    /// <summary>
    /// Indexed by the digit value itself. Split counts use indices 0 to 9, and counts from 1 to 10
    /// use one image at index spinCount, which is why eleven entries are needed.
    /// </summary>
    [SerializeField, Header("数字素材画像")]
    Sprite[] m_NumberSprite = new Sprite[11];

    /// <summary>
    /// Indexed by FreeGachaButtonSpriteType: FIRST_FREE for a copper button whose first price is
    /// zero, TIMES_FREE for every other currency in that case.
    /// </summary>
    [SerializeField, Header("無料ガチャボタン画像")]
    private Sprite[] m_FreeGachaButtonSprite;

    [SerializeField, Header("初回割引のアイコン画像")]
    Image m_FirstPriceIconImage;

    /// <summary>
    /// Its sprite is set by currency in each redraw, replaced by a free sprite in
    /// SetGachaPriceText, and switched to Sliced in the three-button layout.
    /// </summary>
    [SerializeField, Header("枕イメージ")]
    Image m_ButtonImage;
    [SerializeField, Header("レイアウト調整用")]
    private LayoutElement m_LayoutElement;
    /// <summary>
    /// Several steps write this text, and the last write in SetGachaPriceText is the one shown. Its
    /// character count also drives SetPriceCentering.
    /// </summary>
    [SerializeField, Header("ユーザーが消費するコイン数を表示するテキスト")]
    private Text m_PriceText;
    [SerializeField, Header("消費コイン数の割引前のテキスト")]
    private Text m_PriceDiscountText;
    /// <summary>
    /// Its right offset grows with each digit of the struck-through price in
    /// CreateDiscountButtonDetail.
    /// </summary>
    [SerializeField, Header("割引時の×アイコン")]
    private RectTransform m_NegationMark;
    [SerializeField, Header("初回割引UIを表示させるため")]
    GameObject m_DiscountObj;
    [SerializeField]
    private Image m_CurrencyTypeIcon;
    [SerializeField, Header("xx回ガチャを引く画像")]
    private Image m_SingleSpinLabel;
    [SerializeField, Header("xx回+1ガチャ画像")]
    private Image m_MultiSpinLabel;
    /// <summary>
    /// Re-anchored only for the HUNDRED box button in SetBoxGachaButtonToThreeButtons.
    /// </summary>
    [SerializeField, Header("ガチャ回数数字の親オブジェクト")]
    private RectTransform m_NumbersRectTransform;
    /// <summary>
    /// Holds the ones digit of a split count, and also shows counts from 1 to 10 alone as a single
    /// image.
    /// </summary>
    [SerializeField, Header("ガチャ回数数字(1桁目)")]
    private Image m_Number;
    [SerializeField, Header("ガチャ回数数字(2桁目)")]
    private Image m_TenNumber;
    [SerializeField, Header("ガチャ回数数字(3桁目)")]
    private Image m_HundredNumber;
    [SerializeField]
    private Sprite m_Spacer;
    [SerializeField, Header("1日1回画像")]
    private Image m_OneDayOnceLabel;
    [SerializeField, Header("n連確定の確定枠で表示する画像")]
    private Image m_FixedGachaLabel;

    [Space(3), Header("以下はSprite解放のためのシリアライズ")]
    [SerializeField]
    private Image m_DiscountLabel;
    [SerializeField]
    private Image m_NegationMarkLabel;

    /// <summary>
    /// アイテムガチャのガチャデータ
    /// ガチャグループに属したデータしか現状使用
    /// ガシャテキ等は必要に応じて追加する
    /// </summary>
    private GachaGroupVO m_GachaGroupVO;

    /// <summary>
    /// ガチャボタンの情報が格納された構造体
    /// </summary>
    private GachaButtonStruct m_ButtonStruct;

    /// <summary>
    /// ボタンの支払いの種別
    /// </summary>
    private CurrencyType m_CurrencyType;

    /// <summary>
    /// ガチャできるかどうか判断する
    /// </summary>
    private bool m_CanGachaSpin;

    /// <summary>
    /// 通貨アイコンの初期位置
    /// </summary>
    private Vector3 m_CurrencyTypeIconInitPos;

    /// <summary>
    /// 通貨の価値初期位置
    /// </summary>
    private Vector3 m_PriceTextInitPos;

    /// <summary>
    /// 無料ガチャボタン画像
    /// </summary>
    private enum FreeGachaButtonSpriteType
    {
        /// <summary>
        /// Index into m_FreeGachaButtonSprite for a copper button whose first price is zero.
        /// </summary>
        FIRST_FREE,
        /// <summary>
        /// Index into m_FreeGachaButtonSprite for a free first price on any non-copper currency.
        /// </summary>
        TIMES_FREE,
        MAX
    }

    /// <summary>
    /// The largest count drawn with a single digit image, the divisor for splitting counts into
    /// tens and ones, and the cap for the copper many-spin button.
    /// </summary>
    private const int GACHA_MAX_COUNT = 10;
    /// <summary>
    /// A spin count of exactly this value, when the first price is not zero, shows m_MultiSpinLabel
    /// instead of digit images.
    /// </summary>
    private const int GACHA_MULTI_LABEL_COUNT = 11;

    /// <summary>
    /// The highest spin count drawn. A count of 100 is built from the sprites 1, 0, 0, and larger
    /// counts log an error and hide the button.
    /// </summary>
    private const int BOX_GACHA_MAX_COUNT = 100;

    /// <summary>
    /// ガチャの回転数が1桁のときの座標
    /// </summary>
    private const float TEXT_POSITION_TO_LESS_THAN_TEN_BOX_SPIN = 21f;
    /// <summary>
    /// ガチャの回転数が2桁のときの座標
    /// </summary>
    private const float TEXT_POSITION_TO_TEN_OVER_BOX_SPIN = 37f;

    /// <summary>
    /// ガチャ×アイコンの初期表示の長さ
    /// </summary>
    private const float NEGATION_MARK_DEFAULT_LENGTH = 24f;

    /// <summary>
    /// ガチャ×アイコン1桁増加分の変動量
    /// </summary>
    private const float NEGATION_MARK_INCREACE_AMOUNT = 12.4f;

    /// <summary>
    /// ガチャコインの通貨１文字分の幅
    /// </summary>
    private const float PRICE_TEXT_LENGTH = 9f;

    /// <summary>
    /// ガチャコイン割引分の幅
    /// </summary>
    private const float DISCOUNT_TEXT_LENGTH = 6f;

    /// <summary>
    /// ガチャコイン割引時のアイコンのデフォルトのローカル位置x
    /// </summary>
    private const float DISCOUNT_ICON_DEFAULT_POSITION = 30f;

    /// <summary>
    /// ガチャコイン割引時のテキストのデフォルトのローカル位置x
    /// </summary>
    private const float DISCOUNT_TEXT_DEFAULT_POSITION = 95f;
    /// <summary>
    /// レイアウトのWIdthMin
    /// </summary>
    private const float LAYOUT_MIN_WIDTH = 180f;
    /// <summary>
    /// もう一度引くボタンのスケール設定
    /// </summary>
    private const float SINGLE_SPIN_LAEL_SCALE = 0.75f;
    /// <summary>
    /// ボックスガチャのリングで回転数を10回回したときの＋1画像のx座標
    /// </summary>
    private const float BOX_GACHA_TEN_SPIN_POS_X = 32.5f;
    /// <summary>
    /// ボックスガチャのリングで回転数を100回回したときの＋1画像のx座標
    /// </summary>
    private const float BOX_GACHA_HUNDRED_SPIN_POS_X = 46f;
    /// <summary>
    /// BoxSpin100でのボタン回転数がPostion値
    /// </summary>
    private const float BOX_GACHA_HUNDRED_SPIN_NUMBERS_POS_X = -60f;
    /// <summary>
    /// BoxSpin100でのボタン回転数が表示れするWidth
    /// </summary>
    private const float BOX_GACHA_HUNDRED_SPIN_NUMBERS_WIDTH = 120f;

    // Sprite全体のサイズ
    private readonly Vector2 BUTTON_IMAGE_SIZE_DELTA = new Vector2(197.5f, 95f);
    /// <summary>
    /// Pivot at the right edge and vertical centre, so the widened number area grows leftward from
    /// its anchored x.
    /// </summary>
    private readonly Vector2 BOX_GACHA_HUNDRED_SPIN_NUMBERS_PIVOT = new Vector2(1f, 0.5f);

    /// <summary>
    /// Half-intensity grey with full alpha. It serves as the disabled tint for labels and as the
    /// grey price colour on disabled paths.
    /// </summary>
    static readonly Color INACTIVE_BUTTON_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// Used to log bad spin counts and digit counts.
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Read-only view of the last enable state. It is true only after an enabling pass through
    /// ChangeButtonInterractive and is cleared whenever a setup path hides the button.
    /// </summary>
    public bool canGachaSpin
    {
        get { return m_CanGachaSpin; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(GachaGroupVO gachaGroupVO, GachaButtonStruct buttonStruct)
    {
        m_GachaGroupVO = gachaGroupVO;
        m_ButtonStruct = buttonStruct;

        // The currency derived from the button type selects the button and icon sprites in every
        // redraw and is checked for the gold shortcut in SetGachaButtonActive.
        m_CurrencyType = GachaFunctionPresenter.ConvertGachaButtonTypeIntoCurrencyType(m_ButtonStruct.buttonType);
        // Both start positions are captured before the first redraw. SetPriceCentering always
        // offsets from these stored values rather than from the current position, so repeated
        // redraws do not drift.
        m_CurrencyTypeIconInitPos = m_CurrencyTypeIcon.transform.localPosition;
        m_PriceTextInitPos = m_PriceText.transform.localPosition;
        // Init must run before any other method here, since every redraw reads the stored group,
        // button data and start positions.
        UpdateButtonDisplay();
    }

    /// <summary>
    /// ガチャボタンにコールバックを設定する
    /// </summary>
    public void SetGachaButtonCallback(System.Action<GachaButtonStruct, bool> callBack)
    {
        // The lambda runs IsEnoughMoney on each click, so the callback sees the balance at that
        // moment rather than at setup.
        SetOnPointerClickCallback(
            () =>
            {
                callBack(m_ButtonStruct, IsEnoughMoney());
            }, null);
    }

    /// <summary>
    /// BoxSpinをThreeボタンに変更する
    /// </summary>
    public void SetBoxGachaButtonToThreeButtons()
    {
        // Three-button layout: minimum width 180, a sliced 197.5×95 button image and the
        // single-spin label at 0.75 scale.
        m_LayoutElement.minWidth = LAYOUT_MIN_WIDTH;
        m_ButtonImage.type = Image.Type.Sliced;
        m_SingleSpinLabel.transform.localScale = new Vector3(SINGLE_SPIN_LAEL_SCALE,
                                                SINGLE_SPIN_LAEL_SCALE);
        m_ButtonImage.GetComponent<RectTransform>().sizeDelta = BUTTON_IMAGE_SIZE_DELTA;
        // Only the HUNDRED button needs the wider number area for three digits.
        if (m_ButtonStruct.boxSpinType
            == GachaButtonStruct.BoxSpinButtonType.HUNDRED)
        {
            // With the right-middle pivot, a width of 120 at x -60 extends the digits leftward so
            // the third digit fits.
            m_NumbersRectTransform.pivot = BOX_GACHA_HUNDRED_SPIN_NUMBERS_PIVOT;
            m_NumbersRectTransform.sizeDelta = new Vector2(BOX_GACHA_HUNDRED_SPIN_NUMBERS_WIDTH,
                                                                  m_NumbersRectTransform.sizeDelta.y);
            m_NumbersRectTransform.anchoredPosition = new Vector2(BOX_GACHA_HUNDRED_SPIN_NUMBERS_POS_X,
                                                                  m_NumbersRectTransform.anchoredPosition.y);
        }
    }

    /// <summary>
    /// ガチャに必要なコインがあるかの判定を行う
    /// </summary>
    private bool IsEnoughMoney()
    {
        // Starts at zero, so a button type not handled in the switch, such as
        // GACHA_TICKET_THREE_BUTTON, is compared with a balance of 0.
        long userCoin = 0;
        string currentItemId = string.Empty;

        ItemVO currentItem = null;

        switch (m_ButtonStruct.buttonType)
        {
            // An undefined button can never pay, so it returns false before any price lookup.
            case GachaButtonType.UNDEFIND:
                return false;
            case GachaButtonType.GOLD_COIN_BUTTON:
                userCoin = SVO.user_data.gold_coin;
                break;
            case GachaButtonType.SILVER_COIN_BUTTON:
                userCoin = SVO.user_data.silver_coin;
                break;
            // Both copper buttons compare against the same copper balance; the price getter below
            // takes the whole button data and so can tell them apart.
            case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
            case GachaButtonType.COPPER_COIN_MANY_BUTTON:
                userCoin = SVO.user_data.copper_coin;
                break;
            case GachaButtonType.GACHA_TICKET_BUTTON:
            case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
            case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
                // The item to spend depends on whether this is the one-spin or the n-spin button.
                currentItemId = m_ButtonStruct.isOneSpin ? m_ButtonStruct.gachaVO.use_item_id_one : m_ButtonStruct.gachaVO.use_item_id_n;
                currentItem = SVO.item_list.GetItemVoFromId(currentItemId);
                // An item absent from the user's list counts as zero held.
                userCoin = currentItem == null ? 0 : currentItem.cnt;
                break;
        }
        long price = m_ButtonStruct.gachaVO.GetGachaPriceToCheck(m_ButtonStruct);
        // The comparison is strict, so an exact balance is enough: a price of 300 with 300 coins
        // returns true, and with 299 coins returns false.
        if (userCoin < price)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ガチャボタンに紐づいているガチャVOを返却する
    /// </summary>
    /// <returns></returns>
    public GachaVO GetGachaVO()
    {
        return m_ButtonStruct.gachaVO;
    }

    /// <summary>
    /// 再表示する場合に使う
    /// 無料ガチャのボタン表示を切り替える
    /// </summary>
    public void UpdateButtonDisplay()
    {
        // 初期化
        m_DiscountObj.gameObject.SetActive(false);
        // Every redraw starts from a known state, because later steps only switch on the labels
        // their case needs.
        m_SingleSpinLabel.gameObject.SetActive(false);
        m_MultiSpinLabel.gameObject.SetActive(false);
        m_OneDayOnceLabel.gameObject.SetActive(false);
        m_FixedGachaLabel.gameObject.SetActive(false);
        m_CurrencyTypeIcon.gameObject.SetActive(true);

        // These currency sprites can be replaced later in the same redraw, by
        // ChangeButtonInterractive or by the free-price sprites in SetGachaPriceText.
        m_ButtonImage.sprite = m_GachaButtonSprite[(int)m_CurrencyType];
        m_CurrencyTypeIcon.sprite = m_CurrencyTypeIconSprite[(int)m_CurrencyType];

        // flip数をm_Numberにもさせる
        int flipCount = m_ButtonStruct.isOneSpin
            ? m_ButtonStruct.gachaVO.times_one
            : m_ButtonStruct.gachaVO.times_n; // 回転数
        // The multi label is used only when the count is exactly 11 and the first price is not
        // zero. For example, times_n of 11 on a paid button shows the multi label, while 11 on a
        // free-first button draws the digits 1 and 1.
        if (flipCount != GACHA_MULTI_LABEL_COUNT
            || m_ButtonStruct.gachaVO.IsFirstPriceZero()) // flipCount==11 && 初回ガチャがゼロ でない
        {
            // イレギュラーな値を弾く
            if (flipCount < 0 || flipCount > BOX_GACHA_MAX_COUNT)
            {
                // A count below 0 or above 100 stops the redraw here, so no button type setup or
                // price text is applied.
                m_BaseDebug.LogErrorFormat("回転数が異常値です。times:{0}, gachaId:{1}, stepNo:{2}", flipCount, m_ButtonStruct.gachaVO.gacha_control_id, m_ButtonStruct.gachaVO.step_no);
                return;
            }

            // Positions and shows the single-spin label next to the digits, which
            // DrawGachaSpinNumber also switches on.
            DrawGachaSpinNumber(flipCount);
            // ここを呼び終わった段階で、回数表示が x回！まで表示された状態
            m_SingleSpinLabel.gameObject.SetActive(true);
            m_MultiSpinLabel.gameObject.SetActive(false);
        }
        else
        {
            m_BaseDebug.Log(m_GachaGroupVO.gacha_type);
            m_SingleSpinLabel.gameObject.SetActive(false);
            // The multi label replaces the digit images, and SpinCountTenPosition skips its move
            // while this label is active.
            m_MultiSpinLabel.gameObject.SetActive(true);
        }

        // The type setup runs before the price text. This order matters because enabling reassigns
        // the currency button sprite, and a free-price sprite chosen afterwards in
        // SetGachaPriceText must win.
        SetGachaButtonType();
        SetGachaPriceText(m_CurrencyType);
    }

    /// <summary>
    /// 通貨アイコンと初回割引アイコンの画像を設定する
    /// </summary>
    /// <param name="sprite"></param>
    public void SetGachaButtonCurrencyIcon(Sprite sprite)
    {
        // ChangeButtonInterractive resets the currency icon sprite from m_CurrencyTypeIconSprite,
        // so this must be called after a redraw for its sprite to remain.
        m_CurrencyTypeIcon.sprite = sprite;
        m_FirstPriceIconImage.sprite = sprite;
    }

    /// <summary>
    /// ガチャボタンの種別に応じてセットアップ処理
    /// </summary>
    private void SetGachaButtonType()
    {
        // The result is -1 for types that have no count here. SpinCountTenPosition ignores -1, and
        // the copper many case multiplies its price by this count.
        int spinCount = GachaButtonSpinCount();
        // Runs after UpdateButtonDisplay has already placed the single-spin label, so for a count
        // of 10 or more it overrides that position with x 37.
        SpinCountTenPosition(spinCount);

        switch (m_ButtonStruct.buttonType)
        {
            // An undefined button is only disabled and keeps its display.
            case GachaButtonType.UNDEFIND:
                {
                    SetActiveGachaButton(false);
                    break;
                }
            // Gold and silver price by one or n spins. SetGachaButtonActive then decides whether
            // the button is enabled.
            case GachaButtonType.GOLD_COIN_BUTTON:
                {
                    SetGachaButtonActive(m_ButtonStruct.gachaVO.GetGachaPrice("G", m_ButtonStruct.isOneSpin),
                                        SVO.user_data.gold_coin,
                                        CurrencyType.GOLD_COIN);
                    break;
                }
            case GachaButtonType.SILVER_COIN_BUTTON:
                {
                    SetGachaButtonActive(m_ButtonStruct.gachaVO.GetGachaPrice("S", m_ButtonStruct.isOneSpin),
                                        SVO.user_data.silver_coin,
                                        CurrencyType.SILVER_COIN);
                    break;
                }
            case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
                {
                    // The copper once button always uses the one-spin copper price.
                    SetGachaButtonActive(m_ButtonStruct.gachaVO.GetGachaPrice("C", true),
                                            SVO.user_data.copper_coin,
                                            CurrencyType.COPPER_COIN);
                    break;
                }
            case GachaButtonType.COPPER_COIN_MANY_BUTTON:
                {
                    // The total is the one-spin copper price times the rounded count. For example,
                    // 30 × 5 gives 150, so a user holding 149 copper hides the button.
                    long price = m_ButtonStruct.gachaVO.GetGachaPrice("C", true) * spinCount;

                    // A zero or negative total also hides the button. The early return only leaves
                    // this method, so SetGachaPriceText still runs on the hidden object.
                    if (price <= 0
                        || SVO.user_data.copper_coin < price)
                    {
                        m_CanGachaSpin = false;
                        gameObject.SetActive(false);
                        return;
                    }

                    m_PriceText.text = price.ToString();
                    m_MultiSpinLabel.gameObject.SetActive(false);
                    // Counts from 1 to 10 have a single sprite at index spinCount.
                    if (spinCount <= GACHA_MAX_COUNT)
                    {
                        m_Number.gameObject.SetActive(true);
                        m_Number.sprite = m_NumberSprite[spinCount];
                        m_Number.SetNativeSize();
                        m_SingleSpinLabel.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Counts above GACHA_MAX_COUNT have no single digit sprite, so the button
                        // is hidden.
                        m_BaseDebug.LogErrorFormat("銅貨ガチャの最大回転数を超えています!! {0}回", spinCount);
                        gameObject.SetActive(false);
                    }

                    // Passes the multiplied total, which SetGachaButtonActive may replace with a
                    // discounted many-spin price.
                    SetGachaButtonActive(price,
                                            SVO.user_data.copper_coin,
                                            CurrencyType.COPPER_COIN);
                    break;
                }
            case GachaButtonType.GACHA_TICKET_BUTTON:
            case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
            case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
                {
                    // The item to spend depends on whether this is the one-spin or the n-spin
                    // button.
                    string itemId = m_ButtonStruct.isOneSpin ? m_ButtonStruct.gachaVO.use_item_id_one : m_ButtonStruct.gachaVO.use_item_id_n;
                    ItemVO itemVo = SVO.item_list.GetItemVoFromId(itemId);
                    // An item absent from the user's list counts as zero held.
                    long userCoin = itemVo == null ? 0 : itemVo.cnt;
                    long price = 0;
                    // The ticket and many buttons price a single spin here; the many button
                    // multiplies it by a rounded count further down.
                    if (m_ButtonStruct.buttonType != GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON)
                    {
                        price = m_ButtonStruct.gachaVO.GetGachaPrice("I", true);
                    }
                    else
                    {
                        // NOTE: チケットガシャテキ nボタンが押されたときGetGachaPrice に対する対処
                        price = m_ButtonStruct.gachaVO.GetGachaPrice("I", m_ButtonStruct.isOneSpin);
                    }

                    if (m_ButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_BUTTON)
                    {
                        SetGachaButtonActive(price,
                                             userCoin,
                                             CurrencyType.GACHA_TICKET);
                    }
                    else if (m_ButtonStruct.buttonType == GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON)
                    {
                        // The n-spin button gets drawn digits; the one-spin button keeps the
                        // display from UpdateButtonDisplay.
                        int currentSpin = m_ButtonStruct.isOneSpin ? m_ButtonStruct.gachaVO.times_one : m_ButtonStruct.gachaVO.times_n;

                        if (!m_ButtonStruct.isOneSpin)
                        {
                            DrawGachaSpinNumber(currentSpin);
                        }

                        SetGachaButtonActive(price,
                                             userCoin,
                                             CurrencyType.GACHA_TICKET);
                    }
                    else
                    {
                        // The count comes from the box's remaining items and the box spin type,
                        // and the one-spin ticket price is multiplied by it.
                        int roundSpinCount = GachaUtil.RoundSpinCount(m_ButtonStruct.buttonType, m_GachaGroupVO, m_ButtonStruct.gachaVO, m_ButtonStruct.boxRemainCount, m_ButtonStruct.boxSpinType);
                        price *= roundSpinCount;

                        // 回数制限を設定した段階で、残回数が0かもしれないので表示しない
                        if (price <= 0
                        || userCoin < price)
                        {
                            // #850 [Box月間]
                            m_CanGachaSpin = false;
                            gameObject.SetActive(false);
                            return;
                        }

                        // A rounded count of 1 hides this many-spin button.
                        if (roundSpinCount == 1)
                        {
                            m_CanGachaSpin = false;
                            gameObject.SetActive(false);
                            return;
                        }

                        // Writes the multiplied total; SetGachaPriceText later recomputes the
                        // visible price text.
                        m_PriceText.text = price.ToString();
                        m_MultiSpinLabel.gameObject.SetActive(false);

                        DrawGachaSpinNumber(roundSpinCount);

                        SetGachaButtonActive(price,
                                            userCoin,
                                            CurrencyType.GACHA_TICKET);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// ガチャボタンの有効無効切り替え
    /// </summary>
    private void SetGachaButtonActive(long price, long coin, CurrencyType type)
    {
        // ガシャテキ全体が最大回数に到達したならボタンを有効をしない
        if (m_GachaGroupVO.gacha_type.Equals("normal") && m_GachaGroupVO.max_time > 0)
        {
            // The cap check runs only for the group type "normal" with a positive max_time.
            int currentSpin = 0;
            if (type == CurrencyType.COPPER_COIN) //銅貨は 1 * spin
            {
                // Copper counts come from the rounded spin count; gold and silver use the gacha's
                // configured times.
                currentSpin = GachaUtil.RoundSpinCount(m_ButtonStruct.buttonType, m_GachaGroupVO, m_ButtonStruct.gachaVO, -1, GachaButtonStruct.BoxSpinButtonType.ONE);
            }
            else
            {
                currentSpin = m_ButtonStruct.isOneSpin ? m_ButtonStruct.gachaVO.times_one : m_ButtonStruct.gachaVO.times_n; //金銀は term_times * spin
            }
            // Example: max_time 20 and a spin count of 10 leave 10. With term_times 10 the button
            // stays enabled; with 11 it is disabled.
            int remainSpin = m_GachaGroupVO.max_time - currentSpin;
            // 残時間を回すと超過するなら(残り5回転で5連なら引けるし、残り5回転で10連は引けないってこと)
            if (remainSpin < m_GachaGroupVO.term_times)
            {
                SetActiveGachaButton(false);
                m_PriceText.color = INACTIVE_BUTTON_COLOR;
                return;
            }
        }

        // Reads the field set in Init, not the type argument, and enables gold buttons without
        // comparing the balance to the price.
        if (m_CurrencyType == CurrencyType.GOLD_COIN)
        {
            SetActiveGachaButton(true);
            return;
        }

        // When the first price is zero, no balance check applies and the button is enabled at the
        // end.
        if (!m_ButtonStruct.gachaVO.IsFirstPriceZero())
        {
            if (m_ButtonStruct.gachaVO.IsFirstPriceDiscount())
            {
                // nCopperガシャはDiscountPriceから計算する
                if (m_ButtonStruct.buttonType == GachaButtonType.COPPER_COIN_MANY_BUTTON)
                {
                    // A discounted copper many button is priced from its own getter, and a result
                    // of -1 disables it.
                    price = m_ButtonStruct.gachaVO.GetDiscountAndManyRollCopperGachaPrice();
                    if (price == -1)
                    {
                        SetActiveGachaButton(false);
                        // Set after SetActiveGachaButton, so the grey replaces the
                        // half-transparent red that the disabled path gives the price text.
                        m_PriceText.color = INACTIVE_BUTTON_COLOR;
                        return;
                    }
                }

                // nTicketガシャはDiscountPriceから計算する
                if (m_ButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON)
                {
                    price = m_ButtonStruct.gachaVO.GetDiscountAndManyRollTicketGachaPrice();
                    if (price == -1)
                    {
                        SetActiveGachaButton(false);
                        m_PriceText.color = INACTIVE_BUTTON_COLOR;
                        return;
                    }
                }

                if (coin < price)
                {
                    SetActiveGachaButton(false);
                    m_PriceText.color = INACTIVE_BUTTON_COLOR;
                    return;
                }
            }
            else
            {
                // Undiscounted case: a balance below the price disables the button, for example 99
                // coins against 100.
                if (coin < price)
                {
                    SetActiveGachaButton(false);
                    m_PriceText.color = INACTIVE_BUTTON_COLOR;
                    return;
                }
            }
        }

        SetActiveGachaButton(true);
    }

    /// <summary>
    /// BOXガチャの各ボタンの回数を返します
    /// </summary>
    /// <returns></returns>
    private int GachaButtonSpinCount()
    {
        var currentButtonType = m_ButtonStruct.buttonType;
        // These types return -1, which tells SpinCountTenPosition to leave the label where it is.
        if (currentButtonType == GachaButtonType.GACHA_TICKET_BUTTON
            || currentButtonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON
            || currentButtonType == GachaButtonType.GACHA_TICKET_THREE_BUTTON
            || currentButtonType == GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON
            || currentButtonType == GachaButtonType.COPPER_COIN_ONCE_BUTTON)
        {
            return -1;
        }
        else if (m_ButtonStruct.buttonType == GachaButtonType.COPPER_COIN_MANY_BUTTON)
        {
            // The copper many count is rounded with no box remainder (-1) and the ONE box spin
            // type.
            return GachaUtil.RoundSpinCount(currentButtonType, m_GachaGroupVO, m_ButtonStruct.gachaVO, -1, GachaButtonStruct.BoxSpinButtonType.ONE);
        }
        else if (currentButtonType == GachaButtonType.GOLD_COIN_BUTTON
            || currentButtonType == GachaButtonType.SILVER_COIN_BUTTON)
        {
            // Gold and silver use the configured one or n spin count.
            return m_ButtonStruct.isOneSpin ? m_ButtonStruct.gachaVO.times_one : m_ButtonStruct.gachaVO.times_n;
        }
        return -1;
    }

    /// <summary>
    /// 回転数が10以上のとき回数画像の位置を調整する
    /// </summary>
    /// <param name="spinCount"></param>
    private void SpinCountTenPosition(int spinCount)
    {
        // Moves the label only for counts of 10 or more while the multi label is hidden. For
        // example, a gold n-spin of 10 moves the label to x 37.
        if (spinCount >= GACHA_MAX_COUNT
            && spinCount != -1
            && !m_MultiSpinLabel.gameObject.activeSelf)
        {
            m_SingleSpinLabel.transform.SetLocalPositionX(TEXT_POSITION_TO_TEN_OVER_BOX_SPIN);
        }
    }

    public void SetActiveGachaButton(bool enable)
    {
        if (enable)
        {
            // An enabled button shows all labels and the price in plain white.
            ChangeButtonInterractive(true, Color.white, Color.white);
        }
        else
        {
            // A disabled button tints its labels grey and its price text translucent red.
            Color baseColor = new Color(Color.red.r, Color.red.g, Color.red.b, 0.5f);
            ChangeButtonInterractive(false, INACTIVE_BUTTON_COLOR, baseColor);
        }
    }


    /// <summary>
    /// 通貨種別に応じて価格表示を設定する
    /// </summary>
    /// <param name="currencyType"></param>
    private void SetGachaPriceText(CurrencyType currencyType)
    {
        // 残価格
        // ガチャページリロード時は回数に関わらずFirstPriceが設定されているので普通に回数で分岐するだけで良い。
        long price = m_ButtonStruct.gachaVO.GetGachaPriceToDraw(currencyType, m_ButtonStruct.isOneSpin);

        // 残価格ゼロ画像と数値の切り替え表示処理
        int roundSpinCount = 0; // 回転数
        // The discount flag is copied onto the button data, which the click callback passes on.
        m_ButtonStruct.isDiscount = m_ButtonStruct.gachaVO.isDiscountGacha;
        // A free first price hides the price and currency icon and uses a free-button sprite,
        // while the button stays enabled.
        if (m_ButtonStruct.gachaVO.IsFirstPriceZero())
        {
            // 銅貨１回引き or チケット１回引きの場合は無料ゲージ
            if (currencyType == CurrencyType.COPPER_COIN)
            {
                // A free copper button also hides both spin labels, so only the free sprite
                // remains.
                m_PriceText.gameObject.SetActive(false);
                m_CurrencyTypeIcon.gameObject.SetActive(false);
                m_SingleSpinLabel.gameObject.SetActive(false);
                m_MultiSpinLabel.gameObject.SetActive(false);
                m_ButtonImage.sprite = m_FreeGachaButtonSprite[(int)FreeGachaButtonSpriteType.FIRST_FREE];
            }
            else
            {
                // Other free buttons keep the single-spin label visible.
                m_PriceText.gameObject.SetActive(false);
                m_CurrencyTypeIcon.gameObject.SetActive(false);
                m_SingleSpinLabel.gameObject.SetActive(true);
                m_ButtonImage.sprite = m_FreeGachaButtonSprite[(int)FreeGachaButtonSpriteType.TIMES_FREE];
            }
        }
        else if (m_ButtonStruct.gachaVO.IsFirstPriceDiscount())
        {
            // The discount object holds the struck-through normal price and its cross mark.
            m_DiscountObj.gameObject.SetActive(true);
            m_PriceText.gameObject.SetActive(true);
            // The price is cast to int before its digits are laid out.
            CreateDiscountButtonDetail((int)price, currencyType);
            SetPriceCentering(true);
        }
        else
        {
            // 表示価格がガチャに必要な価格なのでこのまま
            m_PriceText.gameObject.SetActive(true);

            // 回転数に応じて価格があるので、表示価格計算を行う
            if (m_ButtonStruct.buttonType == GachaButtonType.COPPER_COIN_MANY_BUTTON)
            {
                // The copper many-spin price is shown as unit price times rounded count, e.g. 30 ×
                // 5 shows 150.
                roundSpinCount = GachaUtil.RoundSpinCount(m_ButtonStruct.buttonType, m_GachaGroupVO, m_ButtonStruct.gachaVO, -1, GachaButtonStruct.BoxSpinButtonType.ONE);

                m_PriceText.text = (price * roundSpinCount).ToString();
                // 計算なしの場合、表示価格は残価格
            }
            else if (m_ButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON)
            {
                // The ticket many-spin total uses the box remainder and box spin type, matching
                // SetGachaButtonType.
                roundSpinCount = GachaUtil.RoundSpinCount(m_ButtonStruct.buttonType, m_GachaGroupVO, m_ButtonStruct.gachaVO, m_ButtonStruct.boxRemainCount, m_ButtonStruct.boxSpinType);

                m_PriceText.text = (price * roundSpinCount).ToString();
            }
            else
            {
                m_PriceText.text = price.ToString();
            }
            SetPriceCentering(false);
        }

        // 確定演出の場合
        if (m_ButtonStruct.gachaVO.isFixedGacha)
        {
            // A value other than -1 marks this button as fixed, and that value becomes the
            // displayed price.
            long itemId = m_ButtonStruct.gachaVO.GetFixedPrice(currencyType, m_ButtonStruct.isOneSpin);
            if (itemId != -1)
            {
                m_ButtonStruct.isFixed = true;

                // Bounds check before indexing. For example, with three label sprites, types 1 to
                // 3 are accepted and type 2 uses index 1.
                if (m_ButtonStruct.gachaVO.k_gacha_icon_type > 0 && m_ButtonStruct.gachaVO.k_gacha_icon_type <= m_FixedGachaLabelSprite.Length)
                {
                    m_FixedGachaLabel.gameObject.SetActive(true);
                    m_FixedGachaLabel.sprite = m_FixedGachaLabelSprite[m_ButtonStruct.gachaVO.k_gacha_icon_type - 1];
                }

                // Replaces the price so the fixed value is shown, and the discount check below
                // tests this value.
                price = itemId;
            }

            // This runs after the branches above, so it re-shows the price text and replaces any
            // text they wrote with price.
            m_PriceText.gameObject.SetActive(true);
            m_PriceText.text = price.ToString();
            SetPriceCentering(false);
        }

        if (m_ButtonStruct.gachaVO.isDiscountGacha)
        {
            // Reads whether m_FixedGachaLabel is active, so it depends on the fixed block above
            // having already run.
            if (m_ButtonStruct.gachaVO.IsDiccountOneDayGacha(1, 1)
                && m_ButtonStruct.gachaVO.IsDiscountPrice(price, currencyType)
                && !m_FixedGachaLabel.IsActive()) // n回確定ガシャのボタンに1日1回割引演出が乗っかると台無しなのでカットする
            {
                m_OneDayOnceLabel.gameObject.SetActive(true);
            }
            // The last write to the price text in a redraw.
            m_PriceText.gameObject.SetActive(true);
            m_PriceText.text = price.ToString();
            SetPriceCentering(false);
        }
    }

    /// <summary>
    /// <paramref name="isDiscount"/>
    /// 枠幅に合わせて座標を変更
    /// </summary>
    /// <param name="isDiscount"></param>
    private void SetPriceCentering(bool isDiscount)
    {
        // 使用コインの桁数を取得
        int chileDigit = m_PriceText.text.Length;

        // 幅
        float width = 0;
        // The shift grows with the number of characters, e.g. "1500" has 4 and moves 36 units, or
        // 24 in the discount layout.
        if (!isDiscount)
        {
            width = PRICE_TEXT_LENGTH * chileDigit;
        }
        else
        {
            width = DISCOUNT_TEXT_LENGTH * chileDigit;

            m_CurrencyTypeIcon.transform.localPosition = new Vector3(DISCOUNT_ICON_DEFAULT_POSITION, m_CurrencyTypeIcon.transform.localPosition.y, m_CurrencyTypeIcon.transform.localPosition.z);
            m_PriceText.transform.localPosition = new Vector3(DISCOUNT_TEXT_DEFAULT_POSITION, m_PriceText.transform.localPosition.y, m_PriceText.transform.localPosition.z);
        }

        // Both positions are rebuilt from the Init positions, so each call sets an absolute
        // position rather than adding to the previous one.
        m_CurrencyTypeIcon.transform.localPosition =
        new Vector3(m_CurrencyTypeIconInitPos.x - width, m_CurrencyTypeIconInitPos.y, m_CurrencyTypeIconInitPos.z);

        m_PriceText.transform.localPosition =
            new Vector3(m_PriceTextInitPos.x - width, m_PriceTextInitPos.y, m_PriceTextInitPos.z);
    }

    /// <summary>
    /// 初回割引時の価格表示を設定する
    /// 引数：割引後の価格
    /// </summary>
    private void CreateDiscountButtonDetail(int firstPrice, CurrencyType currencyType)
    {
        // priceLength is the digit count minus one, e.g. 300 gives 2, and it sets how far the
        // cross mark extends.
        int normalPrice = (int)m_ButtonStruct.gachaVO.m_NormalGachaPrice(m_ButtonStruct.buttonType, m_ButtonStruct.isOneSpin);
        // 基準値の桁を返却
        int priceLength = normalPrice.ToString().Length - 1;

        // Many-spin buttons strike through the full normal total for their maximum count.
        if (m_ButtonStruct.buttonType == GachaButtonType.COPPER_COIN_MANY_BUTTON)
        {
            var discountManySpinCount = m_ButtonStruct.gachaVO.m_MaxGachaCopperCount;
            int nmlPrice = normalPrice * discountManySpinCount;

            // Example: a normal price of 100 with a count of 10 gives 1000. With firstPrice 300,
            // the price text shows 700 and the struck text shows 1000.
            int prccPrice = nmlPrice - firstPrice;

            m_PriceDiscountText.text = (normalPrice * discountManySpinCount).ToString();
            m_PriceText.text = prccPrice.ToString();
            priceLength = (normalPrice * discountManySpinCount).ToString().Length - 1;

            // The mark's right offset grows by 12.4 per extra digit. With 1000, priceLength is 3,
            // giving 24 + 37.2 = 61.2, and y is kept from the rect's max.
            m_NegationMark.offsetMax = new Vector2(NEGATION_MARK_DEFAULT_LENGTH + (NEGATION_MARK_INCREACE_AMOUNT * priceLength), m_NegationMark.rect.max.y);
        }
        else if (m_ButtonStruct.buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON)
        {
            var discountManySpinCount = m_ButtonStruct.gachaVO.m_MaxGachaTicketCount;
            int nmlPrice = normalPrice * discountManySpinCount;

            int prccPrice = nmlPrice - firstPrice;

            m_PriceDiscountText.text = (normalPrice * discountManySpinCount).ToString();
            m_PriceText.text = prccPrice.ToString();
            priceLength = (normalPrice * discountManySpinCount).ToString().Length - 1;

            m_NegationMark.offsetMax = new Vector2(NEGATION_MARK_DEFAULT_LENGTH + (NEGATION_MARK_INCREACE_AMOUNT * priceLength), m_NegationMark.rect.max.y);

        }
        else
        {
            // A single spin strikes through the normal price and shows firstPrice. For example, a
            // normal price of 300 gives a mark width of 24 + 24.8 = 48.8.
            m_PriceDiscountText.text = normalPrice.ToString();
            m_PriceText.text = firstPrice.ToString();

            m_NegationMark.offsetMax = new Vector2(NEGATION_MARK_DEFAULT_LENGTH + (NEGATION_MARK_INCREACE_AMOUNT * priceLength), m_NegationMark.rect.max.y);
        }

        // The first-price icon follows the currency passed in, which is the same index scheme as
        // the currency icon.
        m_FirstPriceIconImage.sprite = m_CurrencyTypeIconSprite[(int)currencyType];
    }

    /// <summary>
    /// ガチャ回数数字の桁ごとの表示切り替え
    /// </summary>
    /// <param name="hundred"></param>
    /// <param name="ten"></param>
    /// <param name="one"></param>
    private void IsActivedGachaSpinNumber(bool hundred = true, bool ten = true, bool one = true)
    {
        // Each flag controls one digit image independently.
        m_HundredNumber.gameObject.SetActive(hundred);
        m_TenNumber.gameObject.SetActive(ten);
        m_Number.gameObject.SetActive(one);
    }

    /// <summary>
    /// GachaSpinNumber画像の回転数に応じて座標計算を行う
    /// </summary>
    /// <param name="spinNum"></param>
    /// <returns></returns>
    private float GetGachaSpinPosition(int spinNum)
    {
        // 回転数から桁数割り出し
        int digit = spinNum == 0 ? 1 : (int)Mathf.Log10(spinNum) + 1;

        // Example: 100 gives Log10 of 2, so 3 digits and x 46; 37 gives 2 digits and x 32.5; 0 is
        // treated as one digit because Log10(0) is negative infinity.
        if (digit == 3)
        {
            return BOX_GACHA_HUNDRED_SPIN_POS_X;
        }
        else if (digit == 2)
        {
            return BOX_GACHA_TEN_SPIN_POS_X;
        }
        else if (digit == 1)
        {
            return TEXT_POSITION_TO_LESS_THAN_TEN_BOX_SPIN;
        }
        else
        {
            m_BaseDebug.LogErrorFormat("桁数が異常です 回転数:{0} 桁数:{1}", spinNum, digit);
            return -1;
        }
    }

    /// <summary>
    /// ボタンの色と、draw数の色の変更をおこなう
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="baseColor"></param>
    /// <param name="priceColor"></param>
    private void ChangeButtonInterractive(bool enable, Color baseColor, Color priceColor)
    {
        // The currency is recomputed from the button type here, not read from the stored field.
        CurrencyType currencyType = GachaFunctionPresenter.ConvertGachaButtonTypeIntoCurrencyType(m_ButtonStruct.buttonType);
        m_CurrencyTypeIcon.sprite = m_CurrencyTypeIconSprite[(int)currencyType];

        // Only enabling restores the currency button sprite. Disabling leaves the current sprite,
        // such as a free sprite, unchanged.
        if (enable)
        {
            m_ButtonImage.sprite = m_GachaButtonSprite[(int)currencyType];
        }

        // The base class call sets interactivity before the labels are recoloured.
        SetInteractive(enable);

        // 有効無効状態　通貨周りのテキスト
        m_Number.color = baseColor;
        m_TenNumber.color = baseColor;
        m_HundredNumber.color = baseColor;
        m_SingleSpinLabel.color = baseColor;
        m_MultiSpinLabel.color = baseColor;
        m_PriceDiscountText.color = baseColor;
        m_PriceText.color = priceColor;
        m_FirstPriceIconImage.color = baseColor;
        m_CurrencyTypeIcon.color = baseColor;

        // Updated on every enable or disable; the hide paths in SetGachaButtonType clear it
        // directly.
        m_CanGachaSpin = enable;
    }

    /// <summary>
    /// ガチャ回数の数字画像を描画する
    /// </summary>
    /// <param name="spinCount"></param>
    private void DrawGachaSpinNumber(int spinCount)
    {
        // Counts above 100 hide the whole object.
        if (spinCount <= BOX_GACHA_MAX_COUNT)
        {
            m_MultiSpinLabel.gameObject.SetActive(false);

            // A return value of -1 means the digit count was outside 1 to 3, and the label is left
            // as it was.
            float pos = GetGachaSpinPosition(spinCount);
            // 不正な値の場合は処理を戻す
            if (pos == -1)
            {
                return;
            }

            // Counts from 1 to 10 use one image. A count of 0 gets a position but no digit sprite.
            if (spinCount <= GACHA_MAX_COUNT && spinCount > 0)
            {
                IsActivedGachaSpinNumber(false, false, true);
                m_Number.sprite = m_NumberSprite[spinCount];
                m_Number.SetNativeSize();
            }
            else if (spinCount > GACHA_MAX_COUNT)
            {
                // 100 is built from the sprites 1, 0, 0.
                if (spinCount == BOX_GACHA_MAX_COUNT)
                {
                    IsActivedGachaSpinNumber(true, true, true);
                    m_Number.sprite = m_NumberSprite[0];
                    m_TenNumber.sprite = m_NumberSprite[0];
                    m_HundredNumber.sprite = m_NumberSprite[1];
                    m_Number.SetNativeSize();
                    m_TenNumber.SetNativeSize();
                    m_HundredNumber.SetNativeSize();
                }
                else
                {
                    // Two digits, e.g. 37 splits into 3 for tens and 7 for ones.
                    IsActivedGachaSpinNumber(false, true, true);
                    // 16回ガチャなら数は1と6に分けて計算する
                    int num10 = spinCount / GACHA_MAX_COUNT; // 十の位
                    int num1 = spinCount % GACHA_MAX_COUNT; // 一の位

                    m_Number.sprite = m_NumberSprite[num1];
                    m_TenNumber.sprite = m_NumberSprite[num10];
                    m_Number.SetNativeSize();
                    m_TenNumber.SetNativeSize();
                }
            }
            // 回数画像の桁数に合わせた座標に配置する
            m_SingleSpinLabel.transform.SetLocalPositionX(pos);
            // The label is shown only after it has been positioned for the digit count.
            m_SingleSpinLabel.gameObject.SetActive(true);
        }
        else
        {
            m_BaseDebug.LogErrorFormat("チケットガチャの最大回転数を超えています!! {0}回", spinCount);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callable directly and also from OnDestroy. Image fields are passed by ref so the helper can
    /// reassign the fields themselves.
    /// </summary>
    public void AllSpriteRelease()
    {
        MemUtil.SafeDestroyImage(ref m_ButtonImage);
        MemUtil.SafeDestroyImage(ref m_CurrencyTypeIcon);
        MemUtil.SafeDestroyImage(ref m_SingleSpinLabel);
        MemUtil.SafeDestroyImage(ref m_MultiSpinLabel);
        MemUtil.SafeDestroyImage(ref m_Number);
        MemUtil.SafeDestroyImage(ref m_DiscountLabel);
        MemUtil.SafeDestroyImage(ref m_NegationMarkLabel);
        MemUtil.SafeDestroyImage(ref m_OneDayOnceLabel);
        MemUtil.SafeDestroyImage(ref m_FixedGachaLabel);

        MemUtil.SafeReleaseSprite(m_GachaButtonSprite);
        MemUtil.SafeReleaseSprite(m_CurrencyTypeIconSprite);
        MemUtil.SafeReleaseSprite(m_InActiveCurrencyTypeIconSprite);
        MemUtil.SafeReleaseSprite(m_FreeGachaButtonSprite);
        MemUtil.SafeReleaseSprite(m_NumberSprite);
        MemUtil.SafeReleaseSprite(ref m_Spacer);
        MemUtil.SafeReleaseSprite(m_FixedGachaLabelSprite);
    }

    /// <summary>
    /// Unity calls this when the component or its GameObject is destroyed, so the sprites are
    /// released with the button.
    /// </summary>
    private void OnDestroy()
    {
        AllSpriteRelease();
    }
}
