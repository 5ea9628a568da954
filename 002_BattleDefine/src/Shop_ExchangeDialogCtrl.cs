/*
 * Drives the dialog in which the player picks how many units of one exchange entry to trade and
 * sees the materials that trade costs. Awake caches the RectTransforms, InitDialog wires the
 * buttons to the caller's actions, and SetInformation loads an entry, parses its consume_item_info
 * into material slots and works out how many units the materials can cover. Each counter press
 * goes through OnDown to CountItemNumber or CountNumberPlus, which change countNumber and call
 * SetItemCountDisplay. That call pushes the change into every material slot and refreshes the
 * buttons and message. countNumber, m_ExchangerVo, m_MaterialCount and m_OverLimitCount are shared
 * by all these steps, so SetInformation must run before any counter press takes effect.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
///交換所の個数決定ダイアログコントローラー
/// </summary>
public class Shop_ExchangeDialogCtrl : StandardDialogCtrl
{
	#region Public Variable
	/// <summary>
	/// 個数
	/// </summary>
	public int countNumber
	{
		// The setter is private, so only SetInformation, Reset and the counter steps change the
		// count.
		private set;
		get;
	}

	/// <summary>
	/// Returns the entry last passed to SetInformation. It is null until then and is kept after
	/// Reset or SetInformation(null), because neither of them clears it.
	/// </summary>
	public ExchangerVO selectedExchangerVo
	{
		get
		{
			return m_ExchangerVo;
		}
	}
	#endregion
	#region Private Variable
	/// <summary>
	/// Every serialized reference is assigned in the inspector. Awake and InitDialog dereference
	/// all of them except m_ItemConfirmDetailsButton, which has null checks.
	/// </summary>
	[SerializeField]
	private Text m_ItemNumber = null;
	[SerializeField]
	private Text m_TitleText = null;
	[SerializeField]
	private Text m_ExchangeMessageText = null;

	[SerializeField]
	private Shop_ExchangerItem m_ExchangerItem = null;

	/// <summary>
	/// Only one of the on/off pair is active at a time. Reset and UpdateExchangeButtonAndText
	/// always set them opposite to each other.
	/// </summary>
	[SerializeField]
	private ButtonCtrl m_ExchangeButtonOn = null;
	[SerializeField]
	private ButtonCtrl m_ExchangeButtonOff = null;
	[SerializeField]
	private ButtonCtrl m_CloseButton = null;
	[SerializeField]
	private ButtonCtrl m_ItemConfirmDetailsButton = null;

	[SerializeField]
	private ExchangerCounterButtonCtrl m_PlusButton = null;
	[SerializeField]
	private ExchangerCounterButtonCtrl m_PlusTenButton = null;
	[SerializeField]
	private ExchangerCounterButtonCtrl m_MinusButton = null;
	[SerializeField]
	private ExchangerCounterButtonCtrl m_MinusTenButton = null;
	/// <summary>
	/// Slot i shows the i-th ';' entry of consume_item_info, so this array needs at least as many
	/// slots as an entry has materials.
	/// </summary>
	[SerializeField]
	private ExchangerMaterialItem[] m_MaterialItems = null;
	/// <summary>
	/// Parallel to m_MaterialItems by index. SetPositionMaterialItem addresses indices up to 5, so
	/// six transforms are needed when six materials are used.
	/// </summary>
	[SerializeField]
	private RectTransform[] m_MaterialItemRectTransforms = null;

	/// <summary>
	/// Used slots are reparented under this root and unused ones under the inactive root; Reset
	/// moves them all to the inactive root.
	/// </summary>
	[SerializeField]
	private Transform m_MaterialItemActiveRoot = null;
	[SerializeField]
	private Transform m_MaterialItemInactiveRoot = null;

	// 素材を交換できる数
	private int m_OverLimitCount;

    private ExchangerVO m_ExchangerVo;

    /// <summary>
    /// Number of ';'-separated entries in consume_item_info. It is at least 1 after SetInformation,
    /// since Split always returns at least one element.
    /// </summary>
    private int m_MaterialCount;

    /// <summary>
    /// Set in InitDialog and invoked without a null check by the exchange and close buttons.
    /// </summary>
    private Action m_ExchangeAction;
	private Action m_CloseAction;
	private Action m_OnClickItemDetailsButtonCallback;

	private float m_WaitTime;
    /// <summary>
    /// Scratch arrays, overwritten by both SetInformation and UpdateExchangeMaterialNum.
    /// </summary>
    private string[] m_ConsumeItemArray;
    private string[] m_MaterialItemSplits;
    /// <summary>
    /// Icon names gathered by SetInformation. Their count decides how many slots LoadIcons loads
    /// and how many Reset unloads.
    /// </summary>
    private List<string> m_MaterialIcons = new List<string>();
    /// <summary>
    /// False while no entry is set; OnDown and OnUp return early then.
    /// </summary>
    private bool m_IsSetItem = false;
    /// <summary>
    /// These transforms are cached in Awake, so that UpdateExchangeButtonAndText can move the
    /// elements on every refresh.
    /// </summary>
    private RectTransform m_ExchangeMessageRectTransform;
    private RectTransform m_ExchangeButtonOnRectTransform;
    private RectTransform m_ExchangeButtonOffRectTransform;
    private RectTransform m_CloseButtonRectTransform;
    private RectTransform m_ItemConfirmDetailsButtonRectTransform;

    /// <summary>
    /// Up to this many materials, the message uses CONFIRM_TEXT_POSITION_Y_1 and the buttons use
    /// BUTTON_POSITION_Y_1. Four or more materials switch to the _Y_2 values.
    /// </summary>
    private static readonly int LAYOUT_ADJUST_MATERIAL_COUNT = 3;
	private static readonly float CONFIRM_TEXT_POSITION_Y_1 = -75;
	private static readonly float CONFIRM_TEXT_POSITION_Y_2 = -45;
	private static readonly float BUTTON_POSITION_Y_1 = -265;
	private static readonly float BUTTON_POSITION_Y_2 = -290;
	#endregion

	/// <summary>
	/// 初期化
	/// 
	/// WARNING:SetActive(false)中に呼ばれます
	/// </summary>
	protected override void Awake()
	{
		// The base setup runs before the component lookups.
		base.Awake();
        // The message text and the three buttons must be assigned, or GetComponent fails here.
        m_ExchangeMessageRectTransform = m_ExchangeMessageText.GetComponent<RectTransform>();
        m_ExchangeButtonOnRectTransform = m_ExchangeButtonOn.GetComponent<RectTransform>();
        m_ExchangeButtonOffRectTransform = m_ExchangeButtonOff.GetComponent<RectTransform>();
        m_CloseButtonRectTransform = m_CloseButton.GetComponent<RectTransform>();
		if (m_ItemConfirmDetailsButton != null)
		{
			// The details button is optional. Its transform stays null when it is missing, and the
			// layout code then skips it.
			m_ItemConfirmDetailsButtonRectTransform = m_ItemConfirmDetailsButton.GetComponent<RectTransform>();
		}
    }

	/// <summary>
	/// Must run before SetInformation and OpenRq, since the button handlers and the back-key
	/// callback read the actions stored here. detailsComfirmAction may be null.
	/// </summary>
	public void InitDialog(Action exchangeAction, Action closeAction, Action detailsComfirmAction)
	{
		// タイトルを設定する
        m_TitleText.text = text_mast_Proxy.Get_string("EXCHANGE_DIALOG_TITLE");

		// 交換ボタンを登録する
        m_ExchangeAction = exchangeAction;
        // The off button gets no click callback, so pressing it does nothing here.
        m_ExchangeButtonOn.SetOnPointerClickCallback(OnClickExchangeButton);
        m_ExchangeButtonOff.SetOnPointerClickCallback(null);
		m_ExchangeButtonOff.SetInteractiveExceptColor(false);

		// 閉じるボタンを登録する
		m_CloseAction = closeAction;
		m_CloseButton.SetOnPointerClickCallback(OnClickCloseButton);

		// 個数＋ボタンを登録する
		m_PlusButton.SetOnPointerCallbacks(ExchangerCountType.Plus, OnDown, OnUp);
		// All four counters share OnDown and OnUp. The ExchangerCountType registered with each
		// button tells the handler which one was pressed.
		m_PlusTenButton.SetOnPointerCallbacks(ExchangerCountType.PlusTen, OnDown, OnUp);
		m_MinusButton.SetOnPointerCallbacks(ExchangerCountType.Minus, OnDown, OnUp);
		m_MinusTenButton.SetOnPointerCallbacks(ExchangerCountType.MinusTen, OnDown, OnUp);

		// 詳細ボタンを登録する
		m_OnClickItemDetailsButtonCallback = detailsComfirmAction;
		if (m_ItemConfirmDetailsButton != null)
		{
			m_ItemConfirmDetailsButton.SetOnPointerClickCallback(OnClickItemDetailsButton);
		}
	}

    /// <summary>
    /// 情報をセットする
    /// </summary>
    /// <param name="exchangerVo">アイテム情報</param>
    public void SetInformation(ExchangerVO exchangerVo, Action<ItemVO> OnMaterialClickCallback)
    {
        // A null entry hides the item and clears m_IsSetItem, so counter presses are ignored.
        // Reset then clears the material display.
        m_ExchangerItem.gameObject.SetActive(exchangerVo != null);
		m_IsSetItem = (exchangerVo != null);
        if (exchangerVo == null)
        {
            Reset();
            return;
        }

        // 交換所カウンター
        countNumber = OutGameConst.exchangerSelectCountlowerLimit;

        // アイテムを初期化
        m_ExchangerItem.SetInformation(exchangerVo, false, false);
        m_ExchangerVo = exchangerVo;

		// 個数
		if ((int)m_ExchangerVo.goods_type == (int)ExchangerItemType.Charactor)
		{
			// Character entries use a different count text key from other goods.
			m_ItemNumber.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_DIALOG_COUNT_NUM_CHARA"), countNumber);
		}
		else
		{
			m_ItemNumber.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_DIALOG_COUNT_NUM"), countNumber);
		}

        // 素材の個数
        m_ConsumeItemArray = exchangerVo.consume_item_info.Split(';');
        // Entries are separated by ';' and fields by ':'. For example, "x:y:3;x:y:5" gives two
        // materials that cost 3 and 5 per unit.
        m_MaterialCount = m_ConsumeItemArray.Length;

        // 　交換素材
        m_MaterialIcons.Clear();
        for (int i = 0; i < m_MaterialCount; i++)
        {
            // An entry with fewer than three fields throws IndexOutOfRangeException. A non-numeric
            // third field makes int.Parse throw FormatException.
            m_MaterialItemSplits = m_ConsumeItemArray[i].Split(':');
			m_MaterialIcons.Add(m_MaterialItemSplits[(int)CommonExchangerValueIndex.Icon]);

			int consumeNum = int.Parse(m_MaterialItemSplits[2]);

			// Each slot gets its icon, its per-unit cost and the click callback passed in by the
			// caller.
			m_MaterialItems[i].Init(m_MaterialItemSplits[(int)CommonExchangerValueIndex.Icon], consumeNum, OnMaterialClickCallback);
        }

        // 素材の個数に合わせてUIのバランスを調整
        SetPositionMaterialItem(m_MaterialCount);

        // 素材の交換できる数
        m_OverLimitCount = GetOverLimitCountNumber();

        // リミットの数を各素材に通知
        for (int i = 0; i < m_MaterialItems.Length; i++)
        {
            // Only used slots receive the limit; unused slots are left untouched.
            if (i < m_MaterialCount)
            {
                m_MaterialItems[i].SetOverLimitNum(m_OverLimitCount);
            }
        }

        // 交換とキャンセルの表示非表示
        UpdateExchangeButtonAndText();
    }

    /// <summary>
    /// アイコンをロード
    /// </summary>
    public void LoadIcons()
    {
        // Call after SetInformation, because the loop covers exactly the icons that SetInformation
        // collected.
        for (int i = 0; i < m_MaterialIcons.Count; i++)
        {
            m_MaterialItems[i].LoadImage(m_MaterialIcons[i]);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Reset()
    {
        // アイコンを開放
        for (int i = 0; i < m_MaterialIcons.Count; i++)
        {
            // Images are unloaded before m_MaterialIcons is cleared, because that list decides how
            // many slots are released.
            m_MaterialItems[i].UnLoadImage();
        }

        // 交換所カウンター
        countNumber = OutGameConst.exchangerSelectCountlowerLimit;

        // アイテムを初期化
        if (m_ExchangerVo != null && (int)m_ExchangerVo.goods_type == (int)ExchangerItemType.Charactor)
		{
			// m_ExchangerVo still holds the previous entry here, so a former character entry picks
			// the character text key.
			m_ItemNumber.text = string.Format(text_mast_Proxy.Get_string("CHARA_TITLE_COUNT"), countNumber);
		}
		else
		{
			m_ItemNumber.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_DIALOG_COUNT_NUM"), countNumber);
		}

        // リストをクリア
        m_MaterialIcons.Clear();
        m_ExchangerItem.Reset();

        // 交換素材を初期化
        for (int i = 0; i < m_MaterialItemRectTransforms.Length; i++)
        {
            // Every slot is parked under the inactive root, whether or not it was in use.
            m_MaterialItemRectTransforms[i].SetParent(m_MaterialItemInactiveRoot, false);
        }

        // 交換ボタンとテキストを初期化
        m_ExchangeButtonOn.gameObject.SetActive(false);
        // With no entry set, the dialog shows the disabled exchange button and the warning
        // message.
        m_ExchangeButtonOff.gameObject.SetActive(true);
        m_ExchangeMessageText.text = text_mast_Proxy.Get_string("EXCHANGE_DIALOG_MESSAGE_WARNING");
    }

	public override void OpenRq(Action a_CalleBackAfterOpening = null)
	{
		// Pops the current top back-key callback and pushes m_CloseAction in its place, so the
		// back key closes this dialog. InitDialog must run first, or whatever m_CloseAction holds
		// at that moment is pushed.
		base.OpenRq(a_CalleBackAfterOpening);
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(m_CloseAction);
	}

    #region Private Methodd

    /// <summary>
    /// 個数ボタンの表示非表示を切り替える
    /// </summary>
    private void SetDisplayCountButton()
    {
        
		// One unit left in the term, for example stock 5 with 4 already used, leaves nothing to
		// choose, so all four counters are disabled.
		if (m_ExchangerVo.stock_num_per_term - m_ExchangerVo.term_times == 1)
		{
			m_PlusButton.EnableButtonActive(false);
			m_PlusTenButton.EnableButtonActive(false);
			m_MinusButton.EnableButtonActive(false);
			m_MinusTenButton.EnableButtonActive(false);
			return;
			
		}
        
        // All counters are enabled first, and the checks below then disable only the ones that
        // apply.
        m_PlusButton.EnableButtonActive(true);
        m_PlusTenButton.EnableButtonActive(true);
        m_MinusButton.EnableButtonActive(true);
        m_MinusTenButton.EnableButtonActive(true);

        // At a count of 1, the minus counters are disabled because the count cannot drop further.
        if (countNumber == 1)
        {
            m_MinusButton.EnableButtonActive(false);
            m_MinusTenButton.EnableButtonActive(false);
        }
        // If any used material cannot cover the current count, both plus counters are disabled.
        if (!IsOverlimitMaterialItem())
        {
            m_PlusButton.EnableButtonActive(false);
            m_PlusTenButton.EnableButtonActive(false);
        }
        // The combination of a zero stock and zero term_times is handled as having no per-term
        // cap, so the stock checks below are skipped.
        if (m_ExchangerVo.stock_num_per_term == 0 && m_ExchangerVo.term_times == 0)
        {
            return;
        }
        // The count has reached the remaining stock; for example, stock 10 with 7 used and a count
        // of 3 disables plus.
        if (m_ExchangerVo.stock_num_per_term - m_ExchangerVo.term_times == countNumber)
        {
            m_PlusButton.EnableButtonActive(false);
            m_PlusTenButton.EnableButtonActive(false);
        }

		// All stock for the term is used up, so plus stays disabled.
		if (m_ExchangerVo.stock_num_per_term == m_ExchangerVo.term_times)
		{
			m_PlusButton.EnableButtonActive(false);
			m_PlusTenButton.EnableButtonActive(false);
		}
    }

    /// <summary>
    /// 交換所に表示する個数を合算（減産）する
    /// </summary>
    /// <param name="type">カウンター</param>
    /// <param name="num">合算する数</param>
    private void CountItemNumber(ExchangerCountType type, int num)
    {
        // プラスの場合
        if (type == ExchangerCountType.Plus || type == ExchangerCountType.PlusTen)
        {
            // Plus presses are handled entirely by CountNumberPlus; everything below handles only
            // minus presses.
            CountNumberPlus(type, num);
            return;
        }

        // 最大値or最小値になった場合
        if (!IsOverOrLowerNum(type))
        {
            // A minus press at a count of 1 or less changes nothing and skips the display refresh.
            return;
        }

        int before_num = countNumber;

        // 個数
        countNumber += (type == ExchangerCountType.Plus || type == ExchangerCountType.PlusTen) ? num : (num * -1);

        // 下限を超えた時の処理
        if (countNumber < OutGameConst.exchangerSelectCountlowerLimit)
        {
            // With a count of 4, MinusTen gives -6, which is raised to
            // exchangerSelectCountlowerLimit. The units actually removed, before_num -
            // countNumber, are then passed on.
            countNumber = OutGameConst.exchangerSelectCountlowerLimit;
        }

        // 交換所に表示する数を更新
        SetItemCountDisplay(type, before_num - countNumber);
    }

    /// <summary>
    /// プラス時の個数を加算
    /// </summary>
    /// <param name="type">カウンターの種類</param>
    /// <param name="num">１回のクリックで加算する数</param>
    private void CountNumberPlus(ExchangerCountType type, int num)
    {
        // 現在の個数
        int before_num = countNumber;

        // 個数
        countNumber += (type == ExchangerCountType.Plus || type == ExchangerCountType.PlusTen) ? num : (num * -1);

        // 交換数の上限と交換できる残りの数を超えた時
        if (m_ExchangerVo.stock_num_per_term != 0 && countNumber > (m_ExchangerVo.stock_num_per_term - m_ExchangerVo.term_times))
        {
            // A stock of 0 means no cap here. Otherwise the count is clamped to the remaining
            // stock; for example, stock 10 with 4 used and a count of 3 plus 10 gives 13, which
            // becomes 6.
            countNumber = m_ExchangerVo.stock_num_per_term - m_ExchangerVo.term_times;

            // マイナスで交換できる数になったとき
            if (countNumber == 0)
            {
                // When the remaining stock is 0, the count is held at 1 rather than 0.
                countNumber = 1;
            }

            // 素材の交換限界値を超えた時の処理
            if (countNumber > m_OverLimitCount)
            {
                // The clamp to remaining stock is then capped again at the number of units the
                // materials can cover.
                countNumber = m_OverLimitCount;
            }
            // The delta passed on is the number of units actually added after both clamps.
            SetItemCountDisplay(type, countNumber - before_num);
            return;
        }

        // マイナスで交換できる数になったとき
        if (countNumber == 0)
        {
            countNumber = 1;
        }

        // 素材の交換限界値を超えた時の処理
        if (countNumber > m_OverLimitCount)
        {
            // 何も変化しなかったら
            if (before_num == m_OverLimitCount)
            {
                // With a limit of 5, a count of 5 and a +1 press give 6. Since nothing changed,
                // the count returns to 5 and the method exits without refreshing the display.
                countNumber = m_OverLimitCount;
                return;
            }
            else
            {
                // With a limit of 5, a count of 3 and PlusTen give 13. The count becomes 5 and a
                // delta of 2 is displayed.
                countNumber = m_OverLimitCount;
            }
        }

        // 交換所に表示する数を更新
        SetItemCountDisplay(type, countNumber - before_num);
    }

    /// <summary>
    /// 交換所に表示する個数を更新する
    /// </summary>
    /// <param name="type">カウンターの種類</param>
    /// <param name="num">１回のクリックで加算する数</param>
    private void SetItemCountDisplay(ExchangerCountType type, int num)
    {
		// 個数
		if ((int)m_ExchangerVo.goods_type == (int)ExchangerItemType.Charactor)
		{
			// num here is the change in units, not the new total; only the count text uses the
			// total.
			m_ItemNumber.text = string.Format(text_mast_Proxy.Get_string("CHARA_TITLE_COUNT"), countNumber);
		}
		else
		{
			m_ItemNumber.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_DIALOG_COUNT_NUM"), countNumber);
		}

        // 交換素材の個数を更新
        UpdateExchangeMaterialNum(type, num);

        // 交換とキャンセルの表示非表示
        UpdateExchangeButtonAndText();
    }

    /// <summary>
    /// 素材を交換できる数を取得する
    /// </summary>
    /// <returns>交換できる数</returns>
    private int GetOverLimitCountNumber()
    {
        // For i = 1, 2, and so on, each used slot is asked whether IsFullMaterialOverLimit(i)
        // holds. At the first slot that fails, the result is i, or i + 1 when
        // IsSameFullMaterial(i) is true for that slot. If no slot fails below
        // exchangerMaxChangeCount, that constant is returned.
        for (int i = 1; i < OutGameConst.exchangerMaxChangeCount; i++)
        {
            for (int j = 0; j < m_MaterialItems.Length; j++)
            {
                // Slots beyond the entry's material count are skipped.
                if (j >= m_MaterialCount)
                {
                    continue;
                }
                if (!m_MaterialItems[j].IsFullMaterialOverLimit(i))
                {
                    if (m_MaterialItems[j].IsSameFullMaterial(i))
                    {
                        return i + 1;
                    }
                    return i;
                }
            }
        }

        return OutGameConst.exchangerMaxChangeCount;
    }

    /// <summary>
    /// 素材が交換できる数になっているかをチェック
    /// </summary>
    /// <returns></returns>
    private bool IsOverlimitMaterialItem()
    {
        // Returns true only when every used slot reports IsFullMaterial; unused slots are ignored.
        for (int i = 0; i < m_MaterialItems.Length; i++)
        {
            if (i < m_MaterialCount && !m_MaterialItems[i].IsFullMaterial())
            {
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// 個数の上限値・下限値をチェック
	/// </summary>
	/// <param name="type">カウンター</param>
	/// <returns>true:個数を合算 / false:個数そのまま</returns>
	private bool IsOverOrLowerNum(ExchangerCountType type)
	{
		// カウントの値が交換出来ないとき
		if (type == ExchangerCountType.Plus || type == ExchangerCountType.PlusTen)
		{
			if (!IsOverlimitMaterialItem())
			{
				return false;
			}
		}

		// カウントの値が１個以下の場合
		if (type == ExchangerCountType.Minus || type == ExchangerCountType.MinusTen)
		{
			// Minus presses are refused at a count of 1 or less.
			if (countNumber <= 1)
			{
				return false;
			}
		}

		return true;
	}

    /// <summary>
    /// 交換素材の個数を更新
    /// </summary>
    /// <param name="type">カウンター</param>
    private void UpdateExchangeMaterialNum(ExchangerCountType type, int num)
    {
        for (int i = 0; i < m_MaterialItems.Length; i++)
        {
            if (i < m_MaterialCount)
            {
                // consume_item_info is split again on every pass, and the scratch arrays are
                // overwritten each time.
                m_ConsumeItemArray = m_ExchangerVo.consume_item_info.Split(';');
                m_MaterialItemSplits = m_ConsumeItemArray[i].Split(':');
				// The per-unit cost is negated for minus presses and then multiplied by the delta.
				// For example, a cost of 3 with a delta of 2 gives UpdateNum(6) on plus and
				// UpdateNum(-6) on minus.
				int tmpNum = (type == ExchangerCountType.Plus || type == ExchangerCountType.PlusTen) ? int.Parse(m_MaterialItemSplits[2]) : (int.Parse(m_MaterialItemSplits[2]) * -1);
                tmpNum = tmpNum * num;
                m_MaterialItems[i].UpdateNum(tmpNum);
            }
        }
    }

    /// <summary>
    /// 交換とキャンセルの表示非表示を更新
    /// </summary>
    private void UpdateExchangeButtonAndText()
    {
        // ボタンやテキストの位置を更新
        if (m_MaterialCount <= LAYOUT_ADJUST_MATERIAL_COUNT)
        {
            // 素材が３つ以内の場合
            Vector2 tmpVector2 = m_ExchangeMessageRectTransform.anchoredPosition;
            // Only y is replaced; each element keeps its x position.
            tmpVector2.y = CONFIRM_TEXT_POSITION_Y_1;
            m_ExchangeMessageRectTransform.anchoredPosition = tmpVector2;

            tmpVector2 = m_ExchangeButtonOnRectTransform.anchoredPosition;
            tmpVector2.y = BUTTON_POSITION_Y_1;
            m_ExchangeButtonOnRectTransform.anchoredPosition = tmpVector2;

            tmpVector2 = m_ExchangeButtonOffRectTransform.anchoredPosition;
            tmpVector2.y = BUTTON_POSITION_Y_1;
            m_ExchangeButtonOffRectTransform.anchoredPosition = tmpVector2;

            tmpVector2 = m_CloseButtonRectTransform.anchoredPosition;
            tmpVector2.y = BUTTON_POSITION_Y_1;
            m_CloseButtonRectTransform.anchoredPosition = tmpVector2;

			if (m_ItemConfirmDetailsButtonRectTransform != null)
			{
				// The optional details button moves with the other buttons when it exists.
				tmpVector2 = m_ItemConfirmDetailsButtonRectTransform.anchoredPosition;
				tmpVector2.y = BUTTON_POSITION_Y_1;
				m_ItemConfirmDetailsButtonRectTransform.anchoredPosition = tmpVector2;
			}
        }
        else
        {
            // 素材が４以上の場合
            Vector2 tmpVector2 = m_ExchangeMessageRectTransform.anchoredPosition;
            // With four or more materials, the text and buttons use the _Y_2 positions instead.
            tmpVector2.y = CONFIRM_TEXT_POSITION_Y_2;
            m_ExchangeMessageRectTransform.anchoredPosition = tmpVector2;

            tmpVector2 = m_ExchangeButtonOnRectTransform.anchoredPosition;
            tmpVector2.y = BUTTON_POSITION_Y_2;
            m_ExchangeButtonOnRectTransform.anchoredPosition = tmpVector2;

            tmpVector2 = m_ExchangeButtonOffRectTransform.anchoredPosition;
            tmpVector2.y = BUTTON_POSITION_Y_2;
            m_ExchangeButtonOffRectTransform.anchoredPosition = tmpVector2;

            tmpVector2 = m_CloseButtonRectTransform.anchoredPosition;
            tmpVector2.y = BUTTON_POSITION_Y_2;
            m_CloseButtonRectTransform.anchoredPosition = tmpVector2;

			if (m_ItemConfirmDetailsButtonRectTransform != null)
			{
				tmpVector2 = m_ItemConfirmDetailsButtonRectTransform.anchoredPosition;
				tmpVector2.y = BUTTON_POSITION_Y_2;
				m_ItemConfirmDetailsButtonRectTransform.anchoredPosition = tmpVector2;
			}
        }

        // リミット値に達している場合は交換ボタンを表示する
        if (IsOverlimitMaterialItem())
        {
            // When every material covers the count, the active exchange button and the exchange
            // message are shown; otherwise the disabled button and the warning are shown.
            m_ExchangeButtonOn.gameObject.SetActive(true);
            m_ExchangeButtonOff.gameObject.SetActive(false);
            m_ExchangeMessageText.text = text_mast_Proxy.Get_string("EXCHANGE_DIALOG_MESSAGE_EXCHANGE");
        }
        else
        {
            m_ExchangeButtonOn.gameObject.SetActive(false);
            m_ExchangeButtonOff.gameObject.SetActive(true);
            m_ExchangeMessageText.text = text_mast_Proxy.Get_string("EXCHANGE_DIALOG_MESSAGE_WARNING");
        }

        // 交換数無限の場合は、カウンターの表示を更新して終了する
        if (m_ExchangerVo.stock_num_per_term == 0 && m_ExchangerVo.term_times == 0)
        {
            // With no per-term cap, the used-up check is skipped and only the counters are
            // refreshed.
            SetDisplayCountButton();
            return;
        }

        // 交換回数を越えた場合は交換ボタンにしない 
        if (m_ExchangerVo.stock_num_per_term == m_ExchangerVo.term_times)
        {
            // Used-up stock overrides the material check, so even fully covered materials show the
            // disabled button and the no-exchange message.
            m_ExchangeButtonOn.gameObject.SetActive(false);
            m_ExchangeButtonOff.gameObject.SetActive(true);
            m_ExchangeMessageText.text = text_mast_Proxy.Get_string("EXCHANGE_DIALOG_NO_EXCAHNGEABLE_MESSAGE");
        }

        // The counter buttons are refreshed last, after the exchange button state has been
        // decided.
        SetDisplayCountButton();
    }

    /// <summary>
    /// 素材アイテムの表示位置を変更する
    /// </summary>
    /// <param name="count">素材の個数</param>
    private void SetPositionMaterialItem(int count)
    {
        // Slots below count go under the active root; the rest go under the inactive root.
        for (int i = 0; i < m_MaterialItemRectTransforms.Length; i++)
        {
            if (i < count)
            {
                m_MaterialItemRectTransforms[i].SetParent(m_MaterialItemActiveRoot, false);
            }
            else
            {
                m_MaterialItemRectTransforms[i].SetParent(m_MaterialItemInactiveRoot, false);
            }
        }

        // Counts 1 to 6 get their layouts from OutGameConst, and six materials reuse the five-slot
        // layout plus a sixth position. Any other count leaves the positions as they were.
        switch (count)
        {
            case 1:
                m_MaterialItemRectTransforms[0].anchoredPosition = OutGameConst.exchangerMaterialItemLayout1;
                break;

            case 2:
                m_MaterialItemRectTransforms[0].anchoredPosition = OutGameConst.exchangerMaterialItemLayout2_1;
                m_MaterialItemRectTransforms[1].anchoredPosition = OutGameConst.exchangerMaterialItemLayout2_2;
                break;

            case 3:
                m_MaterialItemRectTransforms[0].anchoredPosition = OutGameConst.exchangerMaterialItemLayout3_1;
                m_MaterialItemRectTransforms[1].anchoredPosition = OutGameConst.exchangerMaterialItemLayout3_2;
                m_MaterialItemRectTransforms[2].anchoredPosition = OutGameConst.exchangerMaterialItemLayout3_3;
                break;

            case 4:
                m_MaterialItemRectTransforms[0].anchoredPosition = OutGameConst.exchangerMaterialItemLayout4_1;
                m_MaterialItemRectTransforms[1].anchoredPosition = OutGameConst.exchangerMaterialItemLayout4_2;
                m_MaterialItemRectTransforms[2].anchoredPosition = OutGameConst.exchangerMaterialItemLayout4_3;
                m_MaterialItemRectTransforms[3].anchoredPosition = OutGameConst.exchangerMaterialItemLayout4_4;
                break;

            case 5:
            case 6:
                m_MaterialItemRectTransforms[0].anchoredPosition = OutGameConst.exchangerMaterialItemLayout5_1;
                m_MaterialItemRectTransforms[1].anchoredPosition = OutGameConst.exchangerMaterialItemLayout5_2;
                m_MaterialItemRectTransforms[2].anchoredPosition = OutGameConst.exchangerMaterialItemLayout5_3;
                m_MaterialItemRectTransforms[3].anchoredPosition = OutGameConst.exchangerMaterialItemLayout5_4;
                m_MaterialItemRectTransforms[4].anchoredPosition = OutGameConst.exchangerMaterialItemLayout5_5;

                if (count == 6)
                {
                    m_MaterialItemRectTransforms[5].anchoredPosition = OutGameConst.exchangerMaterialItemLayout5_6;
                }
                break;
        }
    }
    #endregion

    #region CallBack Method

    /// <summary>
    /// 交換ボタンを押した時のコールバック
    /// </summary>
    private void OnClickExchangeButton()
    {
        // InitDialog must have supplied a non-null exchange action; Invoke on null throws.
        m_ExchangeAction.Invoke();
    }

    /// <summary>
    /// キャンセルボタンを押した時のコールバック
    /// </summary>
    private void OnClickCloseButton()
    {
        // Also registered as the back-key callback by OpenRq.
        m_CloseAction.Invoke();
    }

	/// <summary>
	/// The null check makes the details action optional.
	/// </summary>
	private void OnClickItemDetailsButton()
	{
		if (m_OnClickItemDetailsButtonCallback != null)
		{
			m_OnClickItemDetailsButtonCallback();
		}
	}

	/// <summary>
	/// Replaces the details action set by InitDialog.
	/// </summary>
	public void RegisterDetailsComfirmDialogCallback(Action onClickItemDetailsButton)
	{
		m_OnClickItemDetailsButtonCallback = onClickItemDetailsButton;
	}

    /// <summary>
    /// カウンターボタンを押してる時
    /// </summary>
    /// <param name="type">カウンター</param>
    private void OnDown(ExchangerCountType type)
    {
		// Presses are ignored until SetInformation has set a non-null entry.
		if (!m_IsSetItem)
		{
			return;
		}

		// The sound plays on every accepted press, even when the count ends up unchanged.
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CLOSE );

        switch (type)
        {
            case ExchangerCountType.Plus:
			case ExchangerCountType.PlusTen:
				// Plus moves by exchangerSelectCountOne or exchangerSelectCountTen, but only while
				// the materials cover the current count.
				if (IsOverlimitMaterialItem())
				{
					CountItemNumber(type, (type == ExchangerCountType.Plus) ? OutGameConst.exchangerSelectCountOne : OutGameConst.exchangerSelectCountTen);
				}
				break;
            case ExchangerCountType.Minus:
			case ExchangerCountType.MinusTen:
				// A count above 0 passes this check, but CountItemNumber still refuses a minus
				// press at a count of 1 or less.
				if (countNumber > 0)
				{
					CountItemNumber(type, (type == ExchangerCountType.Minus) ? OutGameConst.exchangerSelectCountOne : OutGameConst.exchangerSelectCountTen);
				}
				break;
        }
    }

    /// <summary>
    /// カウンターボタンを離した時
    /// </summary>
    private void OnUp()
    {
		// Nothing happens on release beyond this check.
		if (!m_IsSetItem)
		{
			return;
		}

        // Up時は何もすることが無い
    }

    #endregion
}
