/*
 * Fills one row of an exchange list from an ExchangerVO and reports taps on it. Init stores the VO
 * and callback, then SetInformation parses the consume_item_info string into material
 * requirements. Those requirements are checked against the owned item list. SetInformation then
 * fills the name, stock count, count color, time title, time text and pooled icon in that order,
 * and SetShield's result decides whether SetTime shows the reset time or the validity end. The
 * icon is taken from the shared pool once and handed back in OnDestroy. SetNewIcon toggles the new
 * badge, and IsNew reads that state back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Shop_ExchangerItem : MonoBehaviour {
  [SerializeField] private SlideContentCtrl m_SlideContentCtrl = default; //スライドするコンテンツのルート
  [SerializeField] private ButtonCtrl m_ButtonCtrl = null;
  [SerializeField] Text m_NameText = null;
  [SerializeField] Text m_DescriptionText = null;
  [SerializeField] Image m_NoLimitChangeNumImage = null;
  [SerializeField] Text m_ChangeNumTitleText = null;
  [SerializeField] Text m_ChangeNumText = null;
  [SerializeField] Text m_ChangeTimeTitleText = null;
  [SerializeField] Text m_ChangeTimeText = null;
  [SerializeField] Image m_Shield = null;
  [SerializeField] Image m_NewIconImage = null;
  [SerializeField] Animator m_NewIconAnimator = null;
  [SerializeField] Transform m_Parent = null;
  /// <summary>
  /// Set by Init, or by the first SetInformation call while still null. Later SetInformation calls
  /// keep this first VO for material parsing but use their own vo argument for everything else.
  /// </summary>
  public ExchangerVO exchangerVO { get; private set; }
  private Action<Shop_ExchangerItem, ExchangerVO> m_CallbackIntent = null;
  /// <summary>
  /// The date parts are cached as zero-padded strings by SetTime(DateTime) and then read by
  /// SetTime(ExchangerVO, bool) to build the time text.
  /// </summary>
  private string m_Month = string.Empty;
  private string m_Day = string.Empty;
  private string m_Hour = string.Empty;
  private string m_Minute = string.Empty;
  private string m_Time = string.Empty;
  /// <summary>
  /// Requested once in SetIcon and handed back to SA.m_ItemIconPoolCtrl in OnDestroy.
  /// </summary>
  private cItemIconController m_ExchangerIcon;
  /// <summary>
  /// Rebuilt on every SetInformation call, with one entry per ';'-separated part of
  /// consume_item_info.
  /// </summary>
  private List<ExchangerMaterialItemData> m_MaterialItems = new List<ExchangerMaterialItemData>();
  /// <summary>
  /// Scratch arrays for parsing consume_item_info; they are only read inside SetInformation.
  /// </summary>
  string[] m_ConsumeItemArray;
  string[] m_MaterialItemSplits;

  void OnDestroy() {
    if (m_ExchangerIcon != null && SA.m_ItemIconPoolCtrl != null) {
      SA.m_ItemIconPoolCtrl.Return(m_ExchangerIcon);
      // Clearing the field after the return stops the same icon from being handed back twice.
      m_ExchangerIcon = null;
    }
  }

  void Awake() {
    exchangerVO = null;
  }

  /// <summary>
  /// Blanks every text and hides the no-limit image. The icon, shield, count color and new badge
  /// are left as they are.
  /// </summary>
  public void Reset() {
    m_ChangeNumTitleText.text = string.Empty;
    m_ChangeNumText.text = string.Empty;
    m_ChangeTimeTitleText.text = string.Empty;
    m_ChangeTimeText.text = string.Empty;
    m_NameText.text = string.Empty;
    m_DescriptionText.text = string.Empty;
    m_NoLimitChangeNumImage.enabled = false;
  }

  public void Init(ExchangerVO vo, Action<Shop_ExchangerItem, ExchangerVO> callbackIntent) {
    exchangerVO = vo;
    m_CallbackIntent = callbackIntent;

    // Fills the row before the click callback is wired to the button.
    SetInformation(exchangerVO, true);

    m_CallbackIntent = callbackIntent;
    m_ButtonCtrl.SetOnPointerClickCallback(OnClickContent);
  }

  public void SetInformation(ExchangerVO vo, bool enabledButton = true, bool isIconUpdate = false) {
    if (null == exchangerVO) exchangerVO = vo;

    // Each ';' part is split on ':'; field 1 is the item id and field 2 the needed count. For
    // example "x:a:3;x:b:1" yields two requirements: 3 of a and 1 of b. A part with fewer than
    // three fields makes the indexing throw, and a non-integer count makes int.Parse throw.
    m_MaterialItems.Clear();
    m_ConsumeItemArray = exchangerVO.consume_item_info.Split(';');
    for (int i = 0; i < m_ConsumeItemArray.Length; ++i) {
      m_MaterialItemSplits = m_ConsumeItemArray[i].Split(':');
      int necessaryNum = int.Parse(m_MaterialItemSplits[2]);
      ExchangerMaterialItemData materialItemData = new ExchangerMaterialItemData(m_MaterialItemSplits[1], necessaryNum);
      m_MaterialItems.Add(materialItemData);
    }

    // Disabling also makes the button non-interactive without the disabled color. Passing true
    // does not restore interactivity here.
    m_ButtonCtrl.enabled = enabledButton;
    if (!enabledButton) m_ButtonCtrl.SetInteractiveNoChangeColor(enabledButton);

    SetItem(vo.exchange_id);
    SetStock(vo.term_times, vo.stock_num_per_term);
    // Must follow SetStock, because SetShield checks whether SetStock left the count text empty,
    // which is the no-limit case.
    bool isReset = SetShield(vo.term_times, vo.stock_num_per_term);
    SetTime(vo , isReset);
    // Passing isIconUpdate as true keeps the icon already shown.
    if (!isIconUpdate) {
      SetIcon(vo.exchange_id, vo.goods_info, vo.goods_type_string);
    }
  }

  public SlideContentCtrl GetSlideContent() {
    return m_SlideContentCtrl;
  }

  void SetItem(string exchange_id) {
    exchange_mast_VO vo = ExchangerProxy.Get_exchange_mast_VO(exchange_id);

    m_NameText.text = vo.name;
    m_DescriptionText.text = vo.description.ToCorrectLine();
  }

  /// <summary>
  /// Formats term_times and then stock_num_per_term into the EXCHANGE_ITEM_STOCK text. When both
  /// are 0, the text is cleared and the no-limit image is shown instead.
  /// </summary>
  void SetStock(int term_times, int stock_num_per_term) {
    m_ChangeNumTitleText.text = text_mast_Proxy.Get_string("EXCHANGE_ITEM_COUNT_LABEL");
    m_ChangeNumText.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_ITEM_STOCK"),
                                                    term_times.ToString(),
                                                    stock_num_per_term.ToString()
    );

    //--- 限界値なしの場合
    m_NoLimitChangeNumImage.enabled = false;
    if (term_times == 0 && stock_num_per_term == 0) {
      m_ChangeNumText.text = string.Empty;
      m_NoLimitChangeNumImage.enabled = true;
    }
  }

  /// <summary>
  /// Returns true only when materials are sufficient and term_times equals stock_num_per_term while
  /// a count is shown. Every branch disables the shield and its raycasts; the branches differ in
  /// count color, time title and return value. Example: term 3 and stock 3 with enough materials
  /// gives the warning color, the reset title and true. The same with a missing material gives the
  /// reset title but false.
  /// </summary>
  bool SetShield(int term_times, int stock_num_per_term) {
    // The non-empty check keeps the 0/0 no-limit case from getting the warning color.
    if (term_times == stock_num_per_term && m_ChangeNumText.text != string.Empty) {
      m_ChangeNumText.color = OutGameConst.exchangeWarningColor;
    }
    else m_ChangeNumText.color = Color.white;

    if (!IsEnoughMaterialItem()) {
      m_Shield.enabled = false;
      m_Shield.raycastTarget = false;

      if (term_times == stock_num_per_term && m_ChangeNumText.text != string.Empty) {
        m_ChangeTimeTitleText.text = text_mast_Proxy.Get_string("EXCHANGE_CHANGE_TIME_TITLE_RESET");
      }
      else m_ChangeTimeTitleText.text = text_mast_Proxy.Get_string("EXCHANGE_CHANGE_TIME_TITLE");

      return false;
    }

    if (term_times == stock_num_per_term && m_ChangeNumText.text != string.Empty) {
      m_Shield.enabled = false;
      m_Shield.raycastTarget = false;
      m_ChangeTimeTitleText.text = text_mast_Proxy.Get_string("EXCHANGE_CHANGE_TIME_TITLE_RESET");

      return true;
    }

    m_Shield.enabled = false;
    m_Shield.raycastTarget = false;
    m_ChangeTimeTitleText.text = text_mast_Proxy.Get_string("EXCHANGE_CHANGE_TIME_TITLE");

    return false; 
  }

  /// <summary>
  /// With isReset true, this shows term_reset_time; otherwise it shows validation_to_time. A 0 in
  /// the chosen field shows a fixed text instead of a date. The reset format receives month and day
  /// and has m_Time appended; the other receives month, day and time as three arguments.
  /// </summary>
  void SetTime(ExchangerVO vo, bool isReset) {
    if (isReset) {
      //--- 交換回数が0回の時の表示
      if (vo.term_reset_time == 0) {
        m_ChangeTimeText.text = text_mast_Proxy.Get_string("EXCHANGE_CHANGE_TIME_NO_EXCHANGE");
        return;
      }

      // The Unix time is converted to local time before it is split into parts.
      DateTime timeDateTime = TimeUtil.ConvertUnixtimeToLocalDateTime(vo.term_reset_time);
      SetTime(timeDateTime);

      m_ChangeTimeText.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_ITEM_TERM_TIME"), m_Month, m_Day) + m_Time;
    }
    else {
      if (vo.validation_to_time == 0) {
        m_ChangeTimeText.text = text_mast_Proxy.Get_string("EXCHANGE_ITEM_NO_LIMIT_TIME");
        return;
      }

      DateTime timeDateTime = TimeUtil.ConvertUnixtimeToLocalDateTime(vo.validation_to_time);
      SetTime(timeDateTime);

      m_ChangeTimeText.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_ITEM_TERM_RESET_TIME"), m_Month, m_Day, m_Time);
    }
  }

  /// <summary>
  /// For 09:05 on March 7, the parts are "03", "07", "09" and "05"; m_Time is then built from the
  /// hour and minute.
  /// </summary>
  void SetTime(DateTime time) {
    m_Month = time.Month.ToString("D2");
    m_Day = time.Day.ToString("D2");
    m_Hour = time.Hour.ToString("D2");
    m_Minute = time.Minute.ToString("D2");
    m_Time = string.Format(text_mast_Proxy.Get_string("EXCHANGE_ITEM_TIME_FORMAT"), m_Hour, m_Minute);
  }

  /// <summary>
  /// Chooses icon type, rarity and element by goods_type from the master entry for exchangeVO.icon.
  /// An unknown goods_type keeps type 0, rarity 10 and element 0.
  /// </summary>
  void SetIcon(string exchange_id, string goods_info, string goods_type) {
    int type = 0;
    uint rarity = 10;
    uint element = 0;
    exchange_mast_VO exchangeVO = ExchangerProxy.Get_exchange_mast_VO(exchange_id);

    // Only the first call requests an icon; later calls reinitialize the same pooled icon under
    // m_Parent.
    if (null == m_ExchangerIcon) m_ExchangerIcon = SA.m_ItemIconPoolCtrl.Request(m_Parent);

    //--- 各アイコンタイプのアイコン設定方法
    switch (goods_type) {
      case "cha"://キャラ
        chara_mast_VO charaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(exchangeVO.icon);
        rarity = charaVO.rarity;
        element = charaVO.element_type;
        type = 0;
        break;
      case "skl"://スキル
        // Skill goods are looked up in the accessory master as well.
        accessory_mast_VO skillVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(exchangeVO.icon);
        rarity = skillVO.rarity;
        element = skillVO.element_type;
        type = 1;
        break;
      case "acc"://あくせさり
        accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(exchangeVO.icon);
        rarity = accessoryVO.rarity;
        element = accessoryVO.element_type;
        type = 2;
        break;
      case "gft"://ギフト
        item_mast_VO preVO = item_mast_Proxy.GetItemMasterFromID(exchangeVO.icon);
        rarity = preVO.rarity;
        element = preVO.element_type;
        type = 4;
        break;
      case "bg"://背景
        item_mast_VO bgVO = item_mast_Proxy.GetItemMasterFromID(exchangeVO.icon);
        rarity = bgVO.rarity;
        element = bgVO.element_type;
        type = 6;
        break;
      case "oth"://アイテム
        item_mast_VO itemVO = item_mast_Proxy.GetItemMasterFromID(exchangeVO.icon);
        rarity = itemVO.rarity;
        element = itemVO.element_type;
        // For "oth", icon_type refines the type: costume gives 5, background 6, gift 4, consume 7
        // and anything else 3.
        if (itemVO.icon_type == OutGameConst.item_icon_costume) {
          type = 5;
        }
        else if (itemVO.icon_type == OutGameConst.item_icon_bg) {
          type = 6;
        }
        else if (itemVO.icon_type == OutGameConst.item_icon_gift) {
          type = 4;
        }
        else if (itemVO.icon_type == OutGameConst.item_icon_consume) {
          type = 7;
        }
        else {
          type = 3;
        }
        break;
      case "sol"://ソウル
        item_mast_VO soulVO = item_mast_Proxy.GetItemMasterFromID(exchangeVO.icon);
        rarity = soulVO.rarity;
        element = soulVO.element_type;
        type = 7;
        break;
    }

    m_ExchangerIcon.Initialize(
      type,//type
      exchangeVO.icon,//ID
      null,//スプライト
      (RarityType)rarity,//レアリティ
      (Element)element,//属性
      CharacterType.UNDEFINED,
      CharacterStatusType.None,//ステータス
      string.Empty,//プレミアムコマンド
      "normal"//アニメ名
    );
  }

  /// <summary>
  /// Hides the badge and its animation when this row's exchange_id is in newItemIds and shows them
  /// otherwise. A null list leaves them unchanged. exchangerVO must already be set.
  /// </summary>
  public void SetNewIcon(List<string> newItemIds) {
    if (newItemIds != null) {
      if ( newItemIds.Contains( exchangerVO.exchange_id ) ) {
        m_NewIconAnimator.enabled = false;
        m_NewIconImage.enabled = false;
      }
      else {
        m_NewIconAnimator.enabled = true;
        m_NewIconImage.enabled = true;
      }
    }
  }

  public bool IsNew() {
    return m_NewIconImage.enabled;
  }

  void OnClickContent() {
    // Without a callback from Init, a tap does nothing, not even the sound.
    if (null == m_CallbackIntent) return;

    m_CallbackIntent(this, exchangerVO);
    SA.m_SoundManagerCtrl.PlayCommonSE(0);
  }

  bool IsEnoughMaterialItem() {
    for (int i = 0; i < m_MaterialItems.Count; ++i) {
      if (!m_MaterialItems[i].IsFullMaterial()) return false;
    }
    return true;
  }
}

/// <summary>
/// One requirement from consume_item_info, paired with the owned count read from SVO.item_list when
/// it is constructed.
/// </summary>
public class ExchangerMaterialItemData {
  int m_NecessaryNum;
  int m_PosessionNum;

  public ExchangerMaterialItemData(string id, int necessaryNum) {
    m_NecessaryNum = necessaryNum;

    List<ItemVO> itemVOs = SVO.item_list.items;

    // Scans every item. If the id appears more than once, the last match wins; if it never
    // appears, the owned count stays 0.
    for (int i = 0; i < itemVOs.Count; ++i) {
      if (id == itemVOs[i].item_id) {
        m_PosessionNum = itemVOs[i].cnt;
      }
    }
  }

  /// <summary>
  /// Example: needing 3 while owning 2 gives false, and owning 3 gives true.
  /// </summary>
  public bool IsFullMaterial() {
    return m_PosessionNum >= m_NecessaryNum;
  }
}
