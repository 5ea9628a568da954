/*
 * Shows one lottery group on screen. It downloads each group's top image into a cache, builds
 * purchase buttons for the current step, places them under layout parents chosen by button type
 * and count, and shows the remaining-spin and remaining-time labels. LoadGachaImage should finish
 * before Init, because Init looks up the cached image by gacha_control_id and then rebuilds the
 * buttons, limits and countdowns in a fixed order. Update then counts whole minutes and raises
 * IsUpdateGacha once a countdown passes zero. Button clicks reach the delegate from
 * SetGachaButtonCallBack unless ClickLockGachaButton was called after the last Init.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GachaContent : BaseUI {
  // ボタンのPrefab
  [SerializeField, Header("ボタンオブジェクト")]
  private GameObject m_GachaButtonPrefab = null;
  // n連無料ガチャのボタンプレハブ
  [SerializeField, Header("n連無料ガチャのボタンオブジェクト")]
  private GameObject m_TimesFreeGachaButtonPrefab = null;

  [SerializeField, Header("ボタンの親オブジェクト")]
  private RectTransform m_GachaButtonGridsParent = null;

  /// <summary>
  /// Indexed both by the slots in the header and directly by the numeric value of a button type in
  /// SetParentActive and GetButtonParent. Index 9 takes zero-price coin buttons. Init and Reset
  /// touch every entry, so every slot must be assigned and each button type's value must match its
  /// slot.
  /// </summary>
  [SerializeField, Header("ボタンを格納する親オブジェクト[0:共通 1:金貨 2:銀貨 3:銅貨 4:銅貨連続 5:イベント 6:イベント連続 7:イベント3ボタン 8:BOXガチャではないチケットガチャ]")]
  private Transform[] m_GachaButtonGrids = new Transform[10];
  [SerializeField, Header("金貨が1連とN連両方ある場合の親オブジェクト")]
  private Transform m_GachaButtonMultiGoldGrid = null;
  [SerializeField, Header("輝桜石が1連とN連両方ある場合の親オブジェクト")]
  private Transform m_GachaButtonMultiSilverGrid = null;
  [SerializeField, Header("BOXガチャではない1連とN連両方ある場合の親オブジェクト")]
  private Transform m_NotBoxGachaButtonMultiTicketGrid = null;

  [SerializeField, Header("残り回数の親オブジェクト")]
  private GameObject m_RemainSpinParent = null;
  [SerializeField, Header("残り回数")]
  private Text m_RemainSpinText = null;
  [SerializeField, Header("ステップ数を管理しているオブジェクト")]
  private GameObject m_GachaStepInfoObject = null;

  [SerializeField, Header("Boxの抽選箱・ボタン周りを管理しているオブジェクト")]
  private GameObject m_GachaBoxInfoObject = null;

  [SerializeField, Header("ガチャの残り時間を表示するテキスト")]
  private Text m_GachaLimitTimeText = null;

  [SerializeField, Header("コンテンツの目玉キャライメージ")]
  private Image m_ContentCharaImage = null;

  [SerializeField, Header("コンテンツの目玉キャライメージのCanvasGroup")]
  private CanvasGroup m_CharaCanvasGroup = null;

  [SerializeField, Header("画像取得失敗時の仮画像")]
  private Sprite m_NonSprite = null;

  [SerializeField, Header("IPhoneX対応用")]
  private Material m_UIHorizontalAlphaGradation;

  /// <summary>
  /// Kept parallel to m_GachaButtonStructList: CreateGachaButton adds one controller per struct in
  /// the same order, and the ticket check compares entries at the same index in both lists.
  /// </summary>
  private List<GachaButtonCtrl> m_GachaButtonCtrlList = new List<GachaButtonCtrl>();
  private List<GachaButtonStruct> m_GachaButtonStructList = new List<GachaButtonStruct>();

  private bool m_IsGachaImageLoadCompleted = false;
  public CanvasGroup CharaCanvasGroup { get { return m_CharaCanvasGroup; } }
  public RectTransform GachaButtonGridsParent { get { return m_GachaButtonGridsParent; } }
  public bool IsGachaImageLoadCompleted { get { return m_IsGachaImageLoadCompleted; } }
  /// <summary>
  /// Keyed by gacha_control_id and filled once per id by LoadEndCallback, with m_NonSprite stored
  /// when a download gives no sprite. AllSpriteRelease releases and clears it.
  /// </summary>
  private Dictionary<string, Sprite> m_CharaImageDictionary = new Dictionary<string, Sprite>();
  private int m_ButtonTypeCount = 0;

  private string m_GachaLimitDaysString;
  private string m_GachaLimitHoursString;
  private string m_GachaLimitMinutesString;
  private string m_GachaSpinLimitString;

  /// <summary>
  /// These four heights come from the constant master in Awake. SetGachaStepInfoPosition picks one
  /// by button-row count and by whether the remaining-spin row is visible.
  /// </summary>
  private float m_GachaStepInfoSingleButtonPosition;
  private float m_GachaStepInfoMultiButtonPosition;
  private float m_GachaStepInfoSingleButtonActiveRemainPosition;
  private float m_GachaStepInfoMultiButtonActiveRemainPosition;


  /// <summary>
  /// m_ElapseTime gathers seconds toward the next minute tick. m_UpdateMinutes counts ticks since
  /// SetupRemainTime and is subtracted in UpdateRemainTime.
  /// </summary>
  private float m_ElapseTime;
  private int m_UpdateMinutes;

  /// <summary>
  /// Scratch state for one button: SetParentActive clears it and GetButtonParent may set it, and
  /// MakeGachaButton reads it right after to pick the prefab.
  /// </summary>
  private bool m_IsTimesFreeGacha;
  public bool IsUpdateGacha { get { return m_IsUpdateGacha; } }
  /// <summary>
  /// Becomes true when any countdown in UpdateRemainTime drops below zero; only Init clears it
  /// again.
  /// </summary>
  private bool m_IsUpdateGacha;

  /// <summary>
  /// Heights chosen by SetRemainSpinPosition: the multi value when m_ButtonTypeCount is 2 or more,
  /// the single value otherwise.
  /// </summary>
  private const float REMAIN_COUNT_SINGLE_BUTTON_TYPE_POSITION = 243.2f;
  private const float REMAIN_COUNT_MULTI_BUTTON_TYPE_POSITION = 343.3f;

  private Action m_Callback;

  private readonly float IPHONEX_GACHA_BUTTON_GRID_POSY_OFFSET = 22f;//アイフォンX対応

  // ガチャボタン起動用のデリゲート
  private Action<GachaGroupVO, GachaButtonStruct, bool> m_GachaButtonCallBack;

  private GachaGroupVO m_GachaGroupVO = null;
  public GachaGroupVO GachaGroupVO { get { return m_GachaGroupVO; } }

  /// <summary>
  /// Checked at click time inside the button lambda, so locking also blocks buttons created before
  /// the lock; Init clears it.
  /// </summary>
  private bool m_ClickLockGachaButton;
  /// <summary>
  /// Cleared at the start of each LoadGachaImage and filled by LoadEndCallback with every non-empty
  /// error string.
  /// </summary>
  private List<string> m_ErrorUrlList = new List<string>();
  public List<string> ErrorUrlList { get { return m_ErrorUrlList; } }

  private BaseDebug m_BaseDebug = new BaseDebug();

  public void SetGachaButtonCallBack(Action<GachaGroupVO, GachaButtonStruct, bool> gachaButtonCallBack) {
    m_GachaButtonCallBack = gachaButtonCallBack;
  }

  /// <summary>
  /// True as soon as any built button struct is a silver coin button; false for an empty list.
  /// </summary>
  private bool IsActiveSilverGachaButton() {
    for (int i = 0; i < m_GachaButtonStructList.Count; i++) {
      if(m_GachaButtonStructList[i].buttonType == GachaButtonType.SILVER_COIN_BUTTON) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Decides whether coin buttons share the combined grid. Zero or one struct gives false, two
  /// structs give true only when both have the same type (for example a single and an N-spin gold
  /// button), and three or more always give true.
  /// </summary>
  private bool IsMultiSpinButton() {
    if (m_GachaButtonStructList.Count <= 1) {
      return false;
    }
    if (m_GachaButtonStructList.Count == 2) {
      return m_GachaButtonStructList[0].buttonType == m_GachaButtonStructList[1].buttonType;
    }

    return true;
  }

  public void ClickLockGachaButton() {
    m_ClickLockGachaButton = true;
  }

  /// <summary>
  /// Format strings and layout heights are read once here, so later formatting and positioning
  /// never query the masters again.
  /// </summary>
  protected override void Awake() {
    base.Awake();

    m_GachaLimitDaysString = text_mast_Proxy.Get_string("GACHA_LIMIT_DAYS");
    m_GachaLimitHoursString = text_mast_Proxy.Get_string("GACHA_LIMIT_HOURS");
    m_GachaLimitMinutesString = text_mast_Proxy.Get_string("GACHA_LIMIT_MINUTES");
    m_GachaSpinLimitString = text_mast_Proxy.Get_string("GACHA_SPIN_LIMIT_COUNT");

    m_GachaStepInfoSingleButtonPosition = game_const_mast_Proxy.Get_float("GACHA_STEP_INFO_SINGLE_BUTTON_POSITION");
    m_GachaStepInfoMultiButtonPosition = game_const_mast_Proxy.Get_float("GACHA_STEP_INFO_MULTI_BUTTON_POSITION");
    m_GachaStepInfoSingleButtonActiveRemainPosition = game_const_mast_Proxy.Get_float("GACHA_STEP_INFO_SINGLE_BUTTON_ACTIVE_REMAIN_POSITION");
    m_GachaStepInfoMultiButtonActiveRemainPosition = game_const_mast_Proxy.Get_float("GACHA_STEP_INFO_MULTI_BUTTON_ACTIVE_REMAIN_POSITION");
  }

  protected override void Update() {
    base.Update();

    if (m_GachaGroupVO == null) {
      return;
    }

    // Counting only runs when at least one countdown can matter: a shown period end, a "Time"
    // step, a pending step reset, or a discount end. Otherwise the minute counter stays frozen.
    if (m_GachaGroupVO.term_display == false && m_GachaGroupVO.nowStepGacha.step_type.Equals("Time") == false
        && m_GachaGroupVO.current_step_reset_timing <= 0 && m_GachaGroupVO.nowStepGacha.isDiscountGacha == false) {
      return;
    }

    // smoothDeltaTime is added up, and each time it reaches 60 seconds it resets to zero, dropping
    // the overshoot. For example, 60.02 becomes 0, so ticks drift slightly behind real time.
    m_ElapseTime += Time.smoothDeltaTime;

    if (m_ElapseTime >= 60f) {
      m_ElapseTime = 0f;
      m_UpdateMinutes++;

      if (m_GachaGroupVO.term_display == true) {
        UpdateRemainTime(m_GachaLimitTimeText, m_GachaGroupVO.publish_todt);
      }
      // The step-reset countdown only passes a null text, so it can only raise IsUpdateGacha, not
      // redraw a label.
      if (m_GachaGroupVO.nowStepGacha.step_type.Equals("Time") == true && m_GachaGroupVO.current_step_reset_timing > 0) {
        UpdateRemainTime(null, m_GachaGroupVO.current_step_reset_timing);
      }

      GachaVO nowGacha = m_GachaGroupVO.nowStepGacha;
      // The discount end is checked the same way, so the flag also rises when a discount ends.
      if (nowGacha.isDiscountGacha) {
        UpdateRemainTime(null, nowGacha.discount_end_dt);
      }

    }
  }

  /// <summary>
  /// The completion flag and the error list are reset before the coroutine starts. If the server
  /// lottery list is null or empty, the coroutine stops early, so the flag stays false and the
  /// callback is never called.
  /// </summary>
  public void LoadGachaImage(Action callback) {
    m_IsGachaImageLoadCompleted = false;
    m_ErrorUrlList.Clear();
    StartCoroutine(LoadGachaImageForWeb(callback));
  }

  private IEnumerator LoadGachaImageForWeb(Action callback) {
    if (SVO.m_GachaList == null || SVO.m_GachaList.Count <= 0) {
      new BaseDebug().LogError("ガチャ一覧が見つかりません");
      yield break;
    }
    m_Callback = callback;

    for (int i = 0; i < SVO.m_GachaList.Count; i++) {
      // Ids already cached are skipped, so repeated loads only fetch new images. Each download is
      // awaited before the next, so a repeated id in the list is already cached by the time its
      // turn comes and never reaches Dictionary.Add twice.
      if (m_CharaImageDictionary.ContainsKey(SVO.m_GachaList[i].gacha_control_id)) continue;
      yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(
                                    SVO.m_GachaList[i].gacha_control_id,
                                    SVO.m_SakashoAssetBaseUrl + SVO.m_GachaList[i].top_image_url,
                                    "Server_Asset/Gacha/Top",
                                    LoadEndCallback));
    }

    m_BaseDebug.LogFormat("ガチャ目玉画像読み込み完了 count:{0}", m_CharaImageDictionary.Count);

    // The flag is set and the stored callback is run only after every download in the loop has
    // returned.
    m_IsGachaImageLoadCompleted = true;

    if (m_Callback != null) {
      m_Callback();
    }

  }


  /// <summary>
  /// Dictionary.Add throws on an id that is already present, so this relies on the skip in
  /// LoadGachaImageForWeb.
  /// </summary>
  private void LoadEndCallback(Sprite sprite, string id, string errorString) {
    if (sprite == null) {
      m_CharaImageDictionary.Add(id, m_NonSprite);
    } else {
      m_CharaImageDictionary.Add(id, sprite);
    }
    if (errorString != string.Empty) {
      m_ErrorUrlList.Add(errorString);
    }
  }


  /// <summary>
  /// The order matters. The group must be stored before the image lookup and the button build.
  /// CheckRemainCount needs the controllers that MakeGachaButtons creates, and SetRemainSpinCount
  /// needs the built struct list.
  /// </summary>
  public void Init(GachaGroupVO a_GachaGroupVO, GachaBoxResponseVO boxResponseVO = null) {
    m_ClickLockGachaButton = false;
    m_IsUpdateGacha = false;

    m_GachaGroupVO = a_GachaGroupVO;

    if (!m_CharaImageDictionary.ContainsKey(m_GachaGroupVO.gacha_control_id)) {
      m_BaseDebug.LogErrorFormat("ガチャ目玉画像が見つかりません gacha_control_id:{0}", m_GachaGroupVO.gacha_control_id);
    } else {
      m_ContentCharaImage.sprite = m_CharaImageDictionary[m_GachaGroupVO.gacha_control_id];
    }

    // Every grid background is reset to white tint on each Init.
    for (int i = 0; i < m_GachaButtonGrids.Length; i++) {
      Image img = m_GachaButtonGrids[i].GetComponent<Image>();
      if (img != null) {
        img.color = Color.white;
      }
    }

    MakeGachaButtons(boxResponseVO);

    CheckRemainCount();
    SetRemainSpinCount(a_GachaGroupVO);
    SetupRemainTime();
  }

  /// <summary>
  /// Shows "remaining of max" only for normal lotteries. With a group limit, for example max_time
  /// 30 and term_times 10, a single paid 10-spin button with times_n 10 turns this into 3 and 1 by
  /// integer division, so it shows 2 of 3.
  /// </summary>
  private void SetRemainSpinCount(GachaGroupVO a_GachaGroupVO) {
    if (a_GachaGroupVO.gacha_type.Equals("normal") && a_GachaGroupVO.max_time > 0) {
      m_RemainSpinParent.SetActive(true);

      int spinMaxValue = a_GachaGroupVO.max_time;
      int currentValue = a_GachaGroupVO.term_times;

      if (IsMakePaidManySpinButtonOnly()) {
        spinMaxValue = spinMaxValue / a_GachaGroupVO.nowStepGacha.times_n;
        currentValue = currentValue / a_GachaGroupVO.nowStepGacha.times_n;
      }

      int remainSpinValue = spinMaxValue - currentValue;
      m_RemainSpinText.text = string.Format(m_GachaSpinLimitString, remainSpinValue, spinMaxValue);
    } else if (a_GachaGroupVO.gacha_type.Equals("normal") && a_GachaGroupVO.nowStepGacha.k_gacha_max_time > 0 && a_GachaGroupVO.nowStepGacha.isFixedGacha) {
      //フロアガチャの残り回数表示
      m_RemainSpinParent.SetActive(true);
      int spinMaxValue = a_GachaGroupVO.nowStepGacha.k_gacha_max_time;
      int currentValue = a_GachaGroupVO.nowStepGacha.k_term_times;
      int remainSpinValue = spinMaxValue - currentValue;
      m_RemainSpinText.text = string.Format(m_GachaSpinLimitString, remainSpinValue, spinMaxValue);
    } else {
      m_RemainSpinParent.SetActive(false);
    }
  }

  /// <summary>
  /// 有料のN連ボタンのみで構成されているかどうか
  /// </summary>
  private bool IsMakePaidManySpinButtonOnly() {
    // True only for one paid, non-single button, or for two paid, non-single buttons of different
    // types, such as gold N-spin and silver N-spin. An empty list, a same-type pair or three or
    // more buttons give false.
    if (m_GachaButtonStructList == null || m_GachaButtonStructList.Count <= 0) {
      return false;
    }

    if (m_GachaButtonStructList.Count >= 3) {
      return false;
    }

    if (m_GachaButtonStructList.Count == 2) {
      if (m_GachaButtonStructList[0].buttonType == m_GachaButtonStructList[1].buttonType) {
        return false;
      }

      if (m_GachaButtonStructList[0].isOneSpin || m_GachaButtonStructList[1].isOneSpin) {
        return false;
      }

      if (m_GachaButtonStructList[0].IsPaidGacha() == false || m_GachaButtonStructList[1].IsPaidGacha() == false) {
        return false;
      }

    } else {
      if (m_GachaButtonStructList[0].isOneSpin || m_GachaButtonStructList[0].IsPaidGacha() == false) {
        return false;
      }
    }

    return true;
  }

  public override void AllDestroyGameObjectAndCtrl() {
    AllSpriteRelease();
  }

  /// <summary>
  /// After this the chara image, its material and the button prefab are set to null and the image
  /// object is destroyed, so the component cannot be initialised again.
  /// </summary>
  private void AllSpriteRelease() {
    MemUtil.SafeReleaseSprite(m_ContentCharaImage);
    if (m_ContentCharaImage != null) {
      Destroy(m_ContentCharaImage.gameObject);
      m_ContentCharaImage.material = null;
      m_ContentCharaImage.sprite = null;
      m_ContentCharaImage = null;
    }

    m_UIHorizontalAlphaGradation = null;

    for (int i = 0; i < m_GachaButtonCtrlList.Count; i++) {
      if (m_GachaButtonCtrlList[i] != null) {
        Destroy(m_GachaButtonCtrlList[i].gameObject);

        m_GachaButtonCtrlList[i] = null;
      }
    }

    m_GachaButtonCtrlList.Clear();

    m_GachaButtonPrefab = null;

    // Every cached sprite, including any placeholder stored for a failed id, is released before
    // the cache is cleared.
    List<string> keys = new List<string>(m_CharaImageDictionary.Keys);

    for (int i = 0; i < keys.Count; i++) {
      MemUtil.SafeReleaseSprite(m_CharaImageDictionary[keys[i]]);
    }

    m_CharaImageDictionary.Clear();
  }

  /// <summary>
  /// Rebuilds start from an empty state. Each controller releases its sprites and is destroyed,
  /// both lists are cleared, and every grid, including the three combined grids, is hidden.
  /// </summary>
  private void Reset() {
    for (int i = 0; i < m_GachaButtonCtrlList.Count; i++) {
      m_GachaButtonCtrlList[i].AllSpriteRelease();
      Destroy(m_GachaButtonCtrlList[i].gameObject);
      m_GachaButtonCtrlList[i] = null;
    }

    m_GachaButtonCtrlList.Clear();
    m_GachaButtonStructList.Clear();

    m_ButtonTypeCount = 0;
    m_GachaButtonMultiGoldGrid.gameObject.SetActive(false);
    m_GachaButtonMultiSilverGrid.gameObject.SetActive(false);
    m_NotBoxGachaButtonMultiTicketGrid.gameObject.SetActive(false);
    for (int i = 0; i < m_GachaButtonGrids.Length; i++) {
      m_GachaButtonGrids[i].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// These three methods forward to every current controller in creation order.
  /// </summary>
  public void UpdateButtonDisplay() {
    for (int i = 0; i < m_GachaButtonCtrlList.Count; i++) {
      m_GachaButtonCtrlList[i].UpdateButtonDisplay();
    }
  }

  public void SetItemCurrencyIcon(Sprite sprite) {
    for (int i = 0; i < m_GachaButtonCtrlList.Count; i++) {
      m_GachaButtonCtrlList[i].SetGachaButtonCurrencyIcon(sprite);
    }
  }

  public void SetActiveAllGachaButton(bool enable) {
    for (int i = 0; i < m_GachaButtonCtrlList.Count; i++) {
      m_GachaButtonCtrlList[i].SetActiveGachaButton(enable);
    }
  }

  /// <summary>
  /// Builds one struct per button type of the current step. preType carries the previous type so
  /// CheckGachaButtonOneSpin can mark the first of each same-type run as the single spin.
  /// </summary>
  private void MakeGachaButtons(GachaBoxResponseVO boxResponseVO=null) {
    Reset();
    GachaVO nowGacha = m_GachaGroupVO.nowStepGacha;
    List<GachaButtonType> buttonTypeList = nowGacha.m_GachaButtonTypeList(m_GachaGroupVO);

    GachaButtonType preType = GachaButtonType.UNDEFIND;
    for(int i = 0;i < buttonTypeList.Count; i++) {
      GachaButtonStruct gachaButtonStruct = new GachaButtonStruct();
      gachaButtonStruct.gachaVO = nowGacha;
      gachaButtonStruct.buttonType = buttonTypeList[i];
      gachaButtonStruct.isOneSpin = CheckGachaButtonOneSpin(nowGacha, preType, buttonTypeList[i]);
      // For box lotteries, index 0 becomes ONE, index 1 becomes TEN, and later entries become
      // HUNDRED only when more than 10 items remain. For example, remain_cnt 8 drops the third
      // button, and the skipped entry does not update preType.
      if(boxResponseVO != null)
      {
        //boxガチャ対応
        gachaButtonStruct.isBoxGacha = true;
        gachaButtonStruct.boxRemainCount = boxResponseVO.remain_cnt;
        if(i == 0)
        {
          //1回
          gachaButtonStruct.boxSpinType = GachaButtonStruct.BoxSpinButtonType.ONE;
        }
        else if(i == 1)
        {
          gachaButtonStruct.boxSpinType = GachaButtonStruct.BoxSpinButtonType.TEN;
        }
        else
        {
          if (boxResponseVO.remain_cnt <= 10)
          {
            continue;
          }

          gachaButtonStruct.boxSpinType = GachaButtonStruct.BoxSpinButtonType.HUNDRED;
        }
      }
      m_GachaButtonStructList.Add(gachaButtonStruct);
      preType = buttonTypeList[i];
    }

    m_BaseDebug.LogFormat("ガチャボタン数{0}", buttonTypeList.Count);

    if (nowGacha.step_disp) {
      m_GachaStepInfoObject.SetActive(true);
      // One or two buttons count as one row and three or more as two. A silver-and-gold pair also
      // counts as two.
      int gachaCount = buttonTypeList.Count <= 2 ? 1 : 2;
      if (gachaCount == 1 && buttonTypeList.Count == 2) {
        if (((buttonTypeList[0] == GachaButtonType.SILVER_COIN_BUTTON && buttonTypeList[1] == GachaButtonType.GOLD_COIN_BUTTON)
           || (buttonTypeList[0] == GachaButtonType.GOLD_COIN_BUTTON && buttonTypeList[1] == GachaButtonType.SILVER_COIN_BUTTON))) {
          gachaCount = 2;
        }
      }
      // This reads m_RemainSpinParent.activeSelf, so the remaining count is set up for the current
      // lottery first, using the button struct list built above.
      SetRemainSpinCount(m_GachaGroupVO);
      SetGachaStepInfoPosition(gachaCount);
    } else {
      m_GachaStepInfoObject.SetActive(false);
    }

    // Box lotteries always hide the step info, even when the step asks for it, and show the box
    // panel instead.
    if (m_GachaGroupVO.gacha_type.Equals("box")) {
      m_GachaStepInfoObject.SetActive(false);
      m_GachaBoxInfoObject.SetActive(true);
    } else {
      m_GachaBoxInfoObject.SetActive(false);
    }

    // All grids are hidden here. MakeGachaButton then activates only the parent each button lands
    // in.
    for (int i = 0; i < m_GachaButtonGrids.Length; i++) {
      m_GachaButtonGrids[i].gameObject.SetActive(false);
    }
    CreateGachaButton();
  }

  /// <summary>
  /// If a step has only single spins, every button is single; if it has only N-spins, none is. With
  /// both, a button is single when its type differs from the previous one. For example, GOLD, GOLD
  /// gives true, false, and GOLD, SILVER gives true, true.
  /// </summary>
  private bool CheckGachaButtonOneSpin(GachaVO gachaVO, GachaButtonType preType, GachaButtonType nowType) {
    if (gachaVO.count_one != 0 && gachaVO.count_n == 0) {
      return true;
    } else if (gachaVO.count_one == 0 && gachaVO.count_n != 0) {
      return false;
    }

    return (preType) != (nowType);
  }

  private void SetRemainSpinPosition(GachaButtonType current, GachaButtonType next) {
    // The current and next arguments are not read. Only m_ButtonTypeCount picks the height.
    float posY = m_ButtonTypeCount >= 2 ? REMAIN_COUNT_MULTI_BUTTON_TYPE_POSITION : REMAIN_COUNT_SINGLE_BUTTON_TYPE_POSITION;
    m_RemainSpinParent.transform.localPosition = new Vector3(m_RemainSpinParent.transform.localPosition.x, posY, m_RemainSpinParent.transform.localPosition.z);
  }

  /// <summary>
  /// Keeps x and z and sets only y. This reads activeSelf of the remaining-spin row, so that row
  /// must already be shown or hidden before the call.
  /// </summary>
  private void SetGachaStepInfoPosition(int gachaCount) {
    Vector3 targetPos = m_GachaStepInfoObject.transform.localPosition;
    if (gachaCount == 1) {
      if (m_RemainSpinParent.activeSelf) {
        targetPos.y = m_GachaStepInfoSingleButtonActiveRemainPosition;
      } else {
        targetPos.y = m_GachaStepInfoSingleButtonPosition;
      }
    } else {
      if (m_RemainSpinParent.activeSelf) {
        targetPos.y = m_GachaStepInfoMultiButtonActiveRemainPosition;
      } else {
        targetPos.y = m_GachaStepInfoMultiButtonPosition;
      }
    }
    m_GachaStepInfoObject.transform.localPosition = targetPos;
  }

  /// <summary>
  /// Nothing is built for an empty list. Otherwise each struct gets a controller placed by
  /// MakeGachaButton, and the ticket block below may move them afterwards.
  /// </summary>
  private void CreateGachaButton() {
    if (m_GachaButtonStructList.Count <= 0) {
      return;
    }

    for (int i = 0; i < m_GachaButtonStructList.Count; i++) {
      GachaButtonCtrl gachaButtonCtrl = MakeGachaButton(m_GachaButtonStructList[i]);
      m_GachaButtonCtrlList.Add(gachaButtonCtrl);
      // The delegate and the lock are read when the button is pressed, not when it is built.
      gachaButtonCtrl.SetGachaButtonCallback((buttonStruct, isGachaSpin) => {
        if (m_GachaButtonCallBack != null && m_ClickLockGachaButton == false) {
          m_GachaButtonCallBack(m_GachaGroupVO, buttonStruct, isGachaSpin);
        }
      });
    }

    //チケットガチャのボタンは3種類あるのでチケットガチャの場合は特殊処理でボタンの表示を対応する
    if (m_GachaButtonStructList.Count >= 2 &&
        m_GachaButtonStructList[0].buttonType == GachaButtonType.GACHA_TICKET_BUTTON &&
        m_GachaButtonStructList[1].buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON &&
        m_GachaButtonCtrlList[0].canGachaSpin && m_GachaButtonCtrlList[1].canGachaSpin) {
      // When the first two buttons are a spinnable ticket and many-ticket pair, every controller
      // is moved out of grid 5. With three buttons they go under grid 7's three-button parent;
      // otherwise they go to grid 6.
      for (int i = 0; i < m_GachaButtonStructList.Count; i++) {
        if (m_GachaButtonStructList.Count == 3) {
          //BOXガチャ：3つのボタンを押せるように
          var makeParent = m_GachaButtonGrids[7].GetComponent<GachaTicketThreeButtonParent>();
          m_GachaButtonCtrlList[i].gameObject.transform.SetParent(makeParent.ParentTransform);
          m_GachaButtonCtrlList[i].SetBoxGachaButtonToThreeButtons();
        } else {
          m_GachaButtonCtrlList[i].gameObject.transform.SetParent(m_GachaButtonGrids[6]);
        }
      }
      if (m_GachaButtonStructList.Count == 3) {
        //BOXガチャ：3つのボタンを押せるように
        m_GachaButtonGrids[6].gameObject.SetActive(false);
        m_GachaButtonGrids[7].gameObject.SetActive(true);
      } else {
        //他は2つ
        m_GachaButtonGrids[6].gameObject.SetActive(true);
        m_GachaButtonGrids[7].gameObject.SetActive(false);
      }
      m_GachaButtonGrids[5].gameObject.SetActive(false);
    }

  }

  /// <summary>
  /// SetParentActive must run first, because it sets m_IsTimesFreeGacha, which picks the free-spin
  /// prefab here.
  /// </summary>
  private GachaButtonCtrl MakeGachaButton(GachaButtonStruct buttonStruct) {
    Transform parent = SetParentActive(buttonStruct);
    parent.gameObject.SetActive(true);

    GameObject obj = m_GachaButtonPrefab;
    if (m_IsTimesFreeGacha) {
      obj = m_TimesFreeGachaButtonPrefab;
    }

    GachaButtonCtrl ctrl = PrefabHolder.InstantiatePrefabTo<GachaButtonCtrl>(obj, parent);
    ctrl.gameObject.SetActive(true);
    ctrl.Init(m_GachaGroupVO, buttonStruct);
    return ctrl;
  }

  /// <summary>
  /// Starts each button at grid 0 with the free flag cleared. Silver and gold pass their combined
  /// grid to GetButtonParent, and so do non-box tickets.
  /// </summary>
  private Transform SetParentActive(GachaButtonStruct buttonStruct) {
    Transform parent = m_GachaButtonGrids[0];
    m_IsTimesFreeGacha = false;
    switch (buttonStruct.buttonType) {
      case GachaButtonType.SILVER_COIN_BUTTON:
        for (int i = 0; i < m_GachaButtonGrids.Length; i++) {
          if (i == 2) {
            parent = GetButtonParent(GachaButtonType.SILVER_COIN_BUTTON, buttonStruct, m_GachaButtonMultiSilverGrid);
          }
        }
        break;
      case GachaButtonType.GOLD_COIN_BUTTON:
        for (int i = 0; i < m_GachaButtonGrids.Length; i++) {
          if (i == 1) {
            parent = GetButtonParent(GachaButtonType.GOLD_COIN_BUTTON, buttonStruct, m_GachaButtonMultiGoldGrid);
          }
        }
        break;
      case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
        parent = GetButtonParent(GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON, buttonStruct, m_NotBoxGachaButtonMultiTicketGrid);
        break;
      default:
        // Ticket buttons go to grid 5 and other types to the grid at their numeric value. The coin
        // grids are hidden here, so a later button of such a type hides grids opened for earlier
        // coin buttons.
        if (buttonStruct.buttonType == GachaButtonType.GACHA_TICKET_BUTTON || buttonStruct.buttonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON) {
          parent = m_GachaButtonGrids[5];
        } else {
          parent = m_GachaButtonGrids[(int)buttonStruct.buttonType];
        }
        m_GachaButtonGrids[1].gameObject.SetActive(false);
        m_GachaButtonGrids[2].gameObject.SetActive(false);
        m_GachaButtonMultiGoldGrid.gameObject.SetActive(false);
        m_GachaButtonMultiSilverGrid.gameObject.SetActive(false);
        break;
    }

    return parent;
  }

  /// <summary>
  /// Nothing happens without a group limit or for box lotteries. When the limit is used up, for
  /// example max_time 30 with term_times 30, every button is disabled.
  /// </summary>
  private void CheckRemainCount() {
    if (m_GachaGroupVO.max_time <= 0) {
      return;
    }
    if (m_GachaGroupVO.gacha_type.Equals("box")) {
      return;
    }

    if (m_GachaGroupVO.max_time - m_GachaGroupVO.term_times <= 0) {
      for (int i = 0; i < m_GachaButtonCtrlList.Count; i++) {
        m_GachaButtonCtrlList[i].SetActiveGachaButton(false);
      }
      for (int i = 0; i < m_GachaButtonGrids.Length; i++) {
        Image img = m_GachaButtonGrids[i].GetComponent<Image>();
        if (img != null) {
          img.color = Color.white;
        }

      }
    }
  }

  /// <summary>
  /// Zeroing the counters makes later minute ticks count from this call. The step-reset countdown
  /// here runs for any non-zero value, while Update only follows values above zero.
  /// </summary>
  private void SetupRemainTime() {
    m_ElapseTime = 0f;
    m_UpdateMinutes = 0;
    m_GachaLimitTimeText.gameObject.SetActive(m_GachaGroupVO.term_display);

    if (m_GachaLimitTimeText.gameObject.activeSelf) {
      UpdateRemainTime(m_GachaLimitTimeText, m_GachaGroupVO.publish_todt);
    }

    if (m_GachaGroupVO.nowStepGacha.step_type.Equals("Time") == true && m_GachaGroupVO.current_step_reset_timing != 0) {
      UpdateRemainTime(null, m_GachaGroupVO.current_step_reset_timing);
    }
  }

  /// <summary>
  /// Subtracts the minutes counted since setup. Below zero, it shows 0 minutes when a label is
  /// given and raises IsUpdateGacha. Otherwise the largest whole unit is shown: 2 days 5 hours
  /// shows 2 days, 3 hours 20 minutes shows 3 hours, and 45 minutes shows 45.
  /// </summary>
  private void UpdateRemainTime(Text timeText, long timeStamp) {
    TimeSpan remainTime = TimeUtil.GetRemainTimeFromNowTime(timeStamp);
    remainTime = remainTime.Add(new TimeSpan(0, -m_UpdateMinutes, 0));
    if (remainTime.TotalMinutes < 0) {
      if (timeText != null) {
        timeText.text = string.Format(m_GachaLimitMinutesString, 0);
      }
      m_IsUpdateGacha = true;
      return;
    }

    // A null label means the call was made only to raise the flag.
    if(timeText == null)
    {
      return;
    }

    if (remainTime.TotalDays >= 1) {
      timeText.text = string.Format(m_GachaLimitDaysString, (int)remainTime.TotalDays);
    } else if (remainTime.TotalHours >= 1) {
      timeText.text = string.Format(m_GachaLimitHoursString, (int)remainTime.TotalHours);
    } else {
      timeText.text = string.Format(m_GachaLimitMinutesString, (int)remainTime.TotalMinutes);
    }
  }

  /// <summary>
  /// Coin buttons whose first price is zero go to grid 9 and mark the free-spin prefab. Otherwise
  /// the combined grid is used when IsMultiSpinButton holds, hiding that type's single grid; if it
  /// does not hold, the type's single grid is used and the combined grid is hidden.
  /// </summary>
  private Transform GetButtonParent(GachaButtonType buttonType, GachaButtonStruct buttonStruct, Transform multiButtonGrid) {
    Transform parent = m_GachaButtonGrids[0];

    //0円ガチャの判定
    if (buttonStruct.gachaVO.IsFirstPriceZero() == true) {
      if (buttonType == GachaButtonType.SILVER_COIN_BUTTON || buttonType == GachaButtonType.GOLD_COIN_BUTTON) {
        m_IsTimesFreeGacha = true;
        return m_GachaButtonGrids[9];
      }
    }

    if (IsMultiSpinButton()) {
      parent = multiButtonGrid;
      m_GachaButtonGrids[(int)buttonType].gameObject.SetActive(false);
    } else {
      parent = m_GachaButtonGrids[(int)buttonStruct.buttonType];
      multiButtonGrid.gameObject.SetActive(false);
    }

    return parent;

  }
}
