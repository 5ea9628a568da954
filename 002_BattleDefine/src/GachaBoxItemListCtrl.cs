/*
 * Drives the box gacha item list panel. It merges the server's per-entry item data into one row
 * per item, fills an infinite scroll with those rows, and plays a two-phase slide between the main
 * gacha UI and the list. UpdateBoxItemList must run before OpenBoxItemList, because the row count
 * it computes is what the scroll receives on opening. Opening and closing only set a state and a
 * phase length. Update then advances the shared elapsed time, moves the transforms each frame, and
 * chains one phase to the next once the completion flags are raised. The scroll calls back through
 * OnUpdateItem to fill or hide each row object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//! Boxガチャのアイテム一覧の処理クラス
//! 
public class GachaBoxItemListCtrl : MonoBehaviour , IInfiniteScrollSetup 
{
    //! アイテム一覧が出現／退場途中の場合の状態
    private enum SlideState 
    {
        /// <summary>
        /// Opening runs SLIDE_OUT_UI then SLIDE_IN_BOX_ITEM_LIST, closing runs
        /// SLIDE_OUT_BOX_ITEM_LIST then SLIDE_IN_UI, and both chains end back in WAIT.
        /// </summary>
        WAIT,                       //!< 待機中
        SLIDE_OUT_UI,               //!< メインUIをスライドさせてアイテム一覧を表示する状態
        SLIDE_IN_BOX_ITEM_LIST,     //!< アイテム一覧をスライドさせて表示する状態
        SLIDE_OUT_BOX_ITEM_LIST,    //!< アイテム一覧をスライドさせて退出する状態
        SLIDE_IN_UI                 //!< メインUIをスライドさせてアイテム一覧を退出する状態
    }

    //! アイテム一覧のソート用のデータ
    //! 
    private class BoxItemListSortStruct
    {
        /// <summary>
        /// Merge key: server entries whose GetInfo() strings are equal are folded into a single
        /// instance of this class.
        /// </summary>
        public string id = string.Empty;            //!< アイテムのid
        public string rewardType = string.Empty;    //!< リワードタイプ
        /// <summary>
        /// include and remain are running sums over every merged entry, not the value of one entry.
        /// </summary>
        public int include = 0;                     //!< 封入数
        public int remain = 0;                      //!< 残り数
    }

    //! オブジェクト配置用の座標

    private Vector2 m_OtherUIBackgroundPos = new Vector2(-130.0f, 20.0f);              //!< メインUI用の抽選箱背景画像座標
    /// <summary>
    /// These position defaults, like the one above and the timing values below, are all overwritten
    /// from game constants in Awake.
    /// </summary>
    private Vector2 m_InfoObjectBackgroundPos = new Vector2(25.0f, -5.0f);             //!< Box情報表示用の抽選箱背景画像座標
    private Vector2 m_OtherUIResetButtonPos = new Vector2(180.0f, 21.5f);              //!< メインUI用の閉じるボタン座標
    private Vector2 m_InfoObjectResetButtonPos = new Vector2(300.0f, -5.0f);           //!< Box情報表示用の閉じるボタン座標
    private float m_NormalPosX = 700.0f;                            //!< アイテム一覧 非表示状態のX座標
    private float m_SlideInTargetPosX = 0.0f;                       //!< アイテム一覧 表示状態のX座標
    /// <summary>
    /// Both header values are applied to the header's sizeDelta.y, its height, not to its position.
    /// </summary>
    private float m_NormalHeaderPosY = -841.0f;                     //!< ヘッダー 通常状態のY座標
    private float m_SlideOutHeaderPosY = -750.0f;                   //!< ヘッダー アイテム一覧が表示状態の時のY座標
    private float m_NormalMainUIPosX = 0.0f;                        //!< メインUIのX座標 通常状態
    private float m_SlideOutMainUIPosX = 700.0f;                    //!< メインUIのX座標 アイテム一覧が表示状態の時

    //! アニメーション時間
    private float m_SlideInTime = 0.3f;                               //!< 表示率時間
    /// <summary>
    /// Times are in seconds. m_SlideOutTime times the first phase of both opening and closing, and
    /// m_SlideInTime times the second phase of each.
    /// </summary>
    private float m_SlideOutTime = 0.3f;                              //!< 退場の時間

    [SerializeField]
    [Header("自分のRectTransform")]
    private RectTransform m_RectTransform = null;                        //!< スライドさせるアイテム一覧のRectTransform

    [SerializeField]
    [Header("Boxガチャで表示するUI群のTransform")]
    private RectTransform m_GachaBoxInfoTransform = null;               //!< スライドさせる抽選BOX ガチャごとのTransform

    /// <summary>
    /// Reparented together with the reset button: under m_OtherUIParent while the list is open, and
    /// back under m_GachaBoxInfoTransform after it closes.
    /// </summary>
    [SerializeField]
    [Header("第N抽選箱のオブジェクト")]
    private GameObject m_GachaBoxInfoBackground = null;           //!< 抽選箱背景画像オブジェクト

    [SerializeField]
    [Header("リセットボタンオブジェクト")]
    private GameObject m_GachaBoxInfoResetButton = null;          //!< 閉じるボタンのオブジェクト

    [SerializeField]
    [Header("リスト以外のUIの親オブジェクト")]
    private RectTransform m_OtherUIParent = null;                        //!< 第N抽選箱などの位置が変わるオブジェクトの親オブジェクト

    [SerializeField]
    [Header("メイン画面のUI群のRectTransform")]
    private RectTransform m_MainUITransform = null;                      //!< スライドさせるメインUIのRectTransform

    [SerializeField]
    [Header("ヘッダーのRectTransform")]
    private RectTransform m_HeaderTransform = null;                      //!< スライドさせるヘッダーのRectTransform

    [SerializeField]
    [Header("GachaBoxInfoCtrlのテンプレートテキスト")]
    private Text m_GachaBoxInfoLimitText = null;                  //!< 全アイテム上限テキスト

    /// <summary>
    /// Filled in UpdateBoxItemList with the same formatted string as m_OtherParentRemainText.
    /// </summary>
    [SerializeField]
    [Header("GachaBoxInfoCtrlの残りアイテム数テキスト")]
    private Text m_GachaBoxInfoRemainText = null;                 //!< 全アイテム残り数テキスト

    [SerializeField]
    [Header("「第」のテキスト")]
    private Text m_TheText = null;                                //!< 「第」のテキスト

    [SerializeField]
    [Header("「抽選箱」のテキスト")]
    private Text m_LotteryBoxText = null;                         //!< 「抽選箱」のテキスト

    [SerializeField]
    [Header("OtherParentのテンプレートテキスト")]
    private Text m_OtherParentLimitText = null;                   //!< 全アイテム上限テキスト

    [SerializeField]
    [Header("OtherParentの残りアイテム数テキスト")]
    private Text m_OtherParentRemainText = null;                  //!< 全アイテム残り数テキスト

    [SerializeField]
    [Header("スクロール処理スクリプト")]
    private InfiniteScroll m_InfiniteScroll = null;                      //!< スクロール処理スクリプト

    [SerializeField]
    [Header("スクロール領域")]
    private CustomScrollRect m_ScrollRect = null;                        //!< スクロールを行う領域

    //! テキスト
    //! 
    private string m_TheString = string.Empty;                      //!< 第
    private string m_LotteryBoxString = string.Empty;               //!< 抽選箱
    /// <summary>
    /// Handed to every row's SetContent together with the two remain strings.
    /// </summary>
    private string m_ContentLimitString = string.Empty;             //!< アイテム上限文字
    private string m_AllItemLimitString = string.Empty;             //!< 全アイテム限界値文字列
    private string m_RemainString = string.Empty;                   //!< 残り文字
    /// <summary>
    /// Chosen over m_RemainString when the box's remain_cnt is zero or less. Both are formatted
    /// with the remain count as {0} and the max include count as {1}.
    /// </summary>
    private string m_ExitRemainString = string.Empty;               //!< 在庫切れ時の残り文字


    //! その他必要なやつ
    //! 
    private List<GachaBoxItemVO> m_ItemList = new List<GachaBoxItemVO>();             //!< 表示用アイテム一覧
    private SlideState m_SlideState = SlideState.WAIT;          //!< アイテム一覧の状態
    /// <summary>
    /// Seconds since the current phase began. Both slides in a phase read it, so they reach the end
    /// on the same frame.
    /// </summary>
    private float m_CurrentTime = 0.0f;                         //!< アイテム一覧の状態経過時間
    /// <summary>
    /// Length of the current phase. ResetParameter zeroes it, so each phase switch sets it again
    /// before the next Update divides by it.
    /// </summary>
    private float m_EndTime = 0.0f;                             //!< アイテム一覧終了時間
    /// <summary>
    /// Raised by HorizontalSlide when its target is reached, and cleared only by ResetParameter.
    /// </summary>
    private bool m_IsExitUISlide = false;                       //!< UIスライドアニメーションが抜ける事が出来るか
    private bool m_IsExitHeaderSlide = false;                   //!< ヘッダースライドアニメーションが抜ける事が出来るか
    private GachaBoxResponseVO m_GachaBoxResponseVO = null;                    //!< Boxガチャのレスポンス情報
    private bool m_IsShow = false;                              //!< スライドアニメーションが完了して、かつ表示中か
    /// <summary>
    /// Row count given to the scroll. It starts at 10 and becomes the merged item count after
    /// UpdateBoxItemList succeeds.
    /// </summary>
    private int m_MaxViewContentNum = 10;                       //!< UI描画数
    private BaseDebug m_BaseDebug = new BaseDebug();            //!< デバッグログクラス

    //! アイテム一覧の状態
    //! 
    public bool IsShow
    {
        get
        {
            // Becomes true only when the list has finished sliding in, and false only when the
            // main UI has slid back, so it stays true throughout closing.
            return m_IsShow;
        }
    }

    //! アイテム一覧のスライド処理が終了したか
    //! 
    public bool IsExitSlideAnimation
    {
        get
        {
            // True only in WAIT, so it is false during every phase of both opening and closing.
            return (m_SlideState == SlideState.WAIT);
        }
    }

    // Awake
    // 
    void Awake()
    {
        // ゲーム定数の取得
        m_OtherUIBackgroundPos = new Vector2(game_const_mast_Proxy.Get_float("GACHA_BOX_OTHER_UI_BACKGROUND_POS_X"), game_const_mast_Proxy.Get_float("GACHA_BOX_OTHER_UI_BACKGROUND_POS_Y"));
        m_InfoObjectBackgroundPos = new Vector2(game_const_mast_Proxy.Get_float("GACHA_BOX_INFO_OBJECT_BACKGROUND_POS_X"), game_const_mast_Proxy.Get_float("GACHA_BOX_INFO_OBJECT_BACKGROUND_POS_Y"));
        m_OtherUIResetButtonPos = new Vector2(game_const_mast_Proxy.Get_float("GACHA_BOX_OTHER_UI_RESET_BUTTON_POS_X"), game_const_mast_Proxy.Get_float("GACHA_BOX_OTHER_UI_RESET_BUTTON_POS_Y"));
        m_InfoObjectResetButtonPos = new Vector2(game_const_mast_Proxy.Get_float("GACHA_BOX_INFO_OBJECT_RESET_BUTTON_POS_X"), game_const_mast_Proxy.Get_float("GACHA_BOX_INFO_OBJECT_RESET_BUTTON_POS_Y"));
        m_NormalPosX = game_const_mast_Proxy.Get_float("GACHA_BOX_NORMAL_POS_X");
        m_SlideInTargetPosX = game_const_mast_Proxy.Get_float("GACHA_BOX_SLIDE_IN_TARGET_POS_X");
        m_NormalHeaderPosY = game_const_mast_Proxy.Get_float("GACHA_BOX_NORMAL_HEADER_POS_Y");
        m_SlideOutHeaderPosY = game_const_mast_Proxy.Get_float("GACHA_BOX_SLIDE_OUT_HEADER_POS_Y");
        m_NormalMainUIPosX = game_const_mast_Proxy.Get_float("GACHA_BOX_NORMAL_MAIN_UI_POS_X");
        m_SlideOutMainUIPosX = game_const_mast_Proxy.Get_float("GACHA_BOX_SLIDE_OUT_MAIN_UI_POS_X");
        m_SlideInTime = game_const_mast_Proxy.Get_float("GACHA_BOX_SLIDE_IN_TIME");
        m_SlideOutTime = game_const_mast_Proxy.Get_float("GACHA_BOX_SLIDE_OUT_TIME");
        
        // テキストの取得
        m_TheString = text_mast_Proxy.Get_string("GACHA_BOX_COUNT_TEXT_0");
        m_LotteryBoxString = text_mast_Proxy.Get_string("GACHA_BOX_COUNT_TEXT_1");
        m_ContentLimitString = text_mast_Proxy.Get_string("GACHA_BOX_CONTENT_LIMIT");
        m_AllItemLimitString = text_mast_Proxy.Get_string("GACHA_BOX_REMAIN_ITEM_COUNT");
        m_RemainString = text_mast_Proxy.Get_string("GACHA_BOX_REMAIN");
        m_ExitRemainString = text_mast_Proxy.Get_string("GACHA_BOX_EXIT_REMAIN");        

        // テンプレートテキスト登録(隠し)
        m_GachaBoxInfoLimitText.text = m_AllItemLimitString;
        m_OtherParentLimitText.text = m_AllItemLimitString;

        m_TheText.text = m_TheString;
        m_LotteryBoxText.text = m_LotteryBoxString;

        // スクロールの初期設定
        m_InfiniteScroll.InitForLimited(this, m_ScrollRect, 0);
        // The scroll is set up with zero items and auto creation disabled, so rows appear only
        // when OpenBoxItemList passes the count to UpdateList.
        m_InfiniteScroll.m_IsAutoCreate = false;

        // Stays hidden until OpenBoxItemList, and is hidden again when the closing chain finishes.
        m_ScrollRect.gameObject.SetActive(false);
    }

    // Update
    // 
    void Update()
    {
        // 待機中は経過時間をカウントしない
        if (m_SlideState != SlideState.WAIT)
        {
            // Time is added before the switch, so a phase's first slide call already sees a
            // positive elapsed time. With a zero phase length the ratio is then infinite, is
            // clamped to 1, and the phase ends on its first frame.
            m_CurrentTime += Time.smoothDeltaTime;
        }

        // アイテム一覧の状態
        switch (m_SlideState)
        {
            // 待機中
            case SlideState.WAIT:
                return;

            // メインUIを退出
            case SlideState.SLIDE_OUT_UI:
                // The main UI and the header share one timer, so they finish together, and the
                // check below waits for both flags.
                HorizontalSlide(m_MainUITransform, m_NormalMainUIPosX, m_SlideOutMainUIPosX, true);     // スライド処理
                HeaderSlide(m_NormalHeaderPosY, m_SlideOutHeaderPosY, true);

                // スライド処理完了時
                if (m_IsExitUISlide && m_IsExitHeaderSlide)
                {
                    // 各種情報リセット
                    ResetParameter();

                    // 自分の子にする
                    SetMyChildToBackgroundAndResetButton();

                    // 中身のアイテム一覧をスライドインする状態に切替
                    m_EndTime = m_SlideInTime;
                    // Clearing the flags in ResetParameter first matters: a flag left true would
                    // end this new phase on its first frame.
                    m_SlideState = SlideState.SLIDE_IN_BOX_ITEM_LIST;
                    m_BaseDebug.Log(m_SlideState);
                }
                break;

            // アイテム一覧を導入
            case SlideState.SLIDE_IN_BOX_ITEM_LIST:
                // Only the UI flag is checked in this phase, because HeaderSlide is not called
                // here.
                HorizontalSlide(m_RectTransform, m_NormalPosX, m_SlideInTargetPosX, false);           // スライド処理

                // スライド処理完了時
                if (m_IsExitUISlide)
                {
                    // 各種情報リセット
                    ResetParameter();

                    // アイテム一覧表示中に切替
                    m_IsShow = true;

                    // 待機中に切替
                    m_SlideState = SlideState.WAIT;
                    m_BaseDebug.Log(m_SlideState);
                }
                break;

            // アイテム一覧をスライドアウトする状態
            case SlideState.SLIDE_OUT_BOX_ITEM_LIST:
                // Reverses the slide-in by moving the list from the shown X back to the hidden X.
                HorizontalSlide(m_RectTransform, m_SlideInTargetPosX, m_NormalPosX, true);          // スライド処理

                // スライド処理完了時
                if (m_IsExitUISlide)
                {
                    // 各種情報リセット
                    ResetParameter();

                    // 第N抽選箱等をカスタムスクロールレクトへ
                    SetInfoObjectChildToBackgroundAndResetButton();

                    // メインUIをスライドインする状態に切替
                    m_EndTime = m_SlideInTime;
                    // The background and reset button are reparented while the list is off screen
                    // and before the main UI starts returning.
                    m_SlideState = SlideState.SLIDE_IN_UI;
                    m_BaseDebug.Log(m_SlideState);
                }
                break;


            // メインUIをスライドインする状態
            case SlideState.SLIDE_IN_UI:
                // Reverses SLIDE_OUT_UI: the main UI returns to its normal X and the header height
                // returns to its normal value.
                HorizontalSlide(m_MainUITransform, m_SlideOutMainUIPosX, m_NormalMainUIPosX, false);     // スライド処理
                HeaderSlide(m_SlideOutHeaderPosY, m_NormalHeaderPosY, false);

                // スライド処理完了時
                if (m_IsExitUISlide && m_IsExitHeaderSlide)
                {
                    // 各種情報リセット
                    ResetParameter();

                    // アイテム一覧を非表示に切替
                    m_ScrollRect.gameObject.SetActive(false);
                    m_IsShow = false;

                    // 待機中に切替
                    m_SlideState = SlideState.WAIT;
                    m_BaseDebug.Log(m_SlideState);
                }
                break;

            default:
                // Reached only if m_SlideState holds a value outside the five declared ones.
                m_BaseDebug.LogErrorFormat("ステートが異常です {0}", m_SlideState);
                break;
        }
    }

    //! 子要素のスライド移動処理
    //! 
    //! @ param RectTransform 移動させるオブジェクトのRectTransform
    //! @ param fromPos 移動開始座標
    //! @ param targetPos 移動終了座標
    //! @ param isSlideOut スライドアウト中かフラグ
    //!
    private void HorizontalSlide(RectTransform rectTransform, float fromPos, float targetPos, bool isSlideOut)
    {
        // Starting from anchoredPosition carries the y component over; only x is interpolated, and
        // the result goes to localPosition. Example: from 700 to 0 over 0.3 s, at 0.15 s per is
        // 0.5 and x = 700 - 700 * 0.5 = 350.
        Vector2 posOffset = rectTransform.anchoredPosition;

        // スライド割合
        float per = Mathf.Min(m_CurrentTime / m_EndTime, 1.0f);

        // スライド終了
        if (per >= 1.0f)
        {
            // Because per is clamped to 1, x snaps exactly to targetPos once the elapsed time
            // reaches the phase length, and only then is the completion flag raised.
            posOffset.x = targetPos;
            m_IsExitUISlide = true;
        }
        // スライド中
        else
        {
            // スライドアイテム引き渡し中
            posOffset.x = fromPos - ((fromPos - targetPos) * per);
        }

        // 移動
        rectTransform.localPosition = posOffset;
    }

    //! ヘッダースライド移動処理
    //! 
    //! @ param fromPos 移動開始座標
    //! @ param targetPos 移動終了座標
    //! @ param isSlideOut スライドアウト中かフラグ
    //!
    private void HeaderSlide(float fromPos, float targetPos, bool isSlideOut)
    {
        // Interpolates height, not position. Example: from -841 to -750 at per 0.25 gives -841 -
        // (-91 * 0.25) = -818.25.
        Vector2 posOffset = m_HeaderTransform.sizeDelta;

        // スライド割合
        float per = Mathf.Min(m_CurrentTime / m_EndTime, 1.0f);

        // スライド終了
        if (per >= 1.0f)
        {
            posOffset.y = targetPos;
            // Kept as a separate flag, so phases that move both the UI and the header wait for
            // both.
            m_IsExitHeaderSlide = true;
        }
        // スライド中
        else
        {
            // スライドアイテム引き渡し中
            posOffset.y = (fromPos - ((fromPos - targetPos) * per));
        }

        // 移動
        m_HeaderTransform.sizeDelta = posOffset;
    }

    //! パラメータ系初期化処理
    //! 
    private void ResetParameter()
    {
        // Called at every phase change, so no completion flag or elapsed time carries over into
        // the next phase.
        m_IsExitUISlide = false;
        m_IsExitHeaderSlide = false;
        m_CurrentTime = 0.0f;
        m_EndTime = 0.0f;
    }

    //! 抽選BOXにある表示オブジェクトを本体の子要素にする
    //! 
    private void SetMyChildToBackgroundAndResetButton()
    {
        // 第N抽選箱を本体の子にして、座標を変更する
        m_GachaBoxInfoBackground.transform.SetParent(m_OtherUIParent);
        // localPosition is assigned after SetParent because SetParent keeps the world position by
        // default. Assigning afterwards puts the object at fixed coordinates inside the new
        // parent.
        m_GachaBoxInfoBackground.transform.localPosition = m_OtherUIBackgroundPos;

        // 閉じるボタンを本体の子にして、座標を変更する
        m_GachaBoxInfoResetButton.transform.SetParent(m_OtherUIParent);
        m_GachaBoxInfoResetButton.transform.localPosition = m_OtherUIResetButtonPos;
    }

    //! BOX情報表示中のオブジェクトをカスタムスクロールレクトの子要素にする
    //! 
    private void SetInfoObjectChildToBackgroundAndResetButton()
    {
        // 第N抽選箱を親に対して親であり、座標を変更する
        m_GachaBoxInfoBackground.transform.SetParent(m_GachaBoxInfoTransform);
        // Reverses SetMyChildToBackgroundAndResetButton, returning both objects under
        // m_GachaBoxInfoTransform at the info-view coordinates.
        m_GachaBoxInfoBackground.transform.localPosition = m_InfoObjectBackgroundPos;

        // 閉じるボタンを親に対して親であり、座標を変更する
        m_GachaBoxInfoResetButton.transform.SetParent(m_GachaBoxInfoTransform);
        m_GachaBoxInfoResetButton.transform.localPosition = m_InfoObjectResetButtonPos;
    }

    //! サーバーから送られるアイテム一覧をUI表示用にソートする
    //! 
    private void ItemListSort()
    {
        // The list is rebuilt from scratch on each call, so no rows from an earlier response
        // remain.
        m_ItemList.Clear();

        // Merging keeps first-seen order and uses a linear search per entry. For example, entries
        // A(include 2, remain 1), B(3, 3), A(1, 0) become A(3, 1), B(3, 3).
        List<BoxItemListSortStruct> itemList = new List<BoxItemListSortStruct>();


        // ソート作業
        for(int i = 0; i < m_GachaBoxResponseVO.m_GachaBoxItemVO.Count; i++)
        {
            GachaBoxItemVO gachaBoxItemVO = m_GachaBoxResponseVO.m_GachaBoxItemVO[i];

            bool isAdd = false;

            // 既に登録済みのものなら、加算する。
            for (int j = 0; j < itemList.Count; j++)
            {
                // A merged row keeps the reward type of its first entry; later matching entries
                // add only their counts.
                if (gachaBoxItemVO.GetInfo().Equals(itemList[j].id))
                {
                    // 在庫数と封入数を加算
                    itemList[j].include += gachaBoxItemVO.include_cnt;
                    itemList[j].remain += gachaBoxItemVO.remain_cnt;
                    isAdd = true;
                    break;
                }
            }

            // 新規でリストに登録
            if (isAdd == false)
            {
                itemList.Add(new BoxItemListSortStruct());

                itemList[itemList.Count - 1].id = gachaBoxItemVO.GetInfo();
                itemList[itemList.Count - 1].rewardType = gachaBoxItemVO.reward_type;
                itemList[itemList.Count - 1].include = gachaBoxItemVO.include_cnt;
                itemList[itemList.Count - 1].remain = gachaBoxItemVO.remain_cnt;
            }
        }

        // アイテム一覧に登録
        for (int k = 0; k < itemList.Count; k++)
        {
            // Each merged row becomes a new GachaBoxItemVO, with the merged id in three argument
            // positions and null as the last argument.
            m_ItemList.Add(new GachaBoxItemVO(itemList[k].rewardType, itemList[k].include, itemList[k].remain, itemList[k].id, itemList[k].id, itemList[k].id, null));
        }
    }

    //! 引数で渡されたリストの内容を切り替える
    //! 
    public void UpdateBoxItemList(GachaBoxResponseVO responseVO)
    {
        // On a null response, m_ItemList and m_MaxViewContentNum keep their earlier values, and
        // OnUpdateItem leaves rows unfilled because the stored response is null.
        m_GachaBoxResponseVO = null;
        m_GachaBoxResponseVO = responseVO;

        // レスポンス情報がnullなら表示しない
        if (m_GachaBoxResponseVO == null)
        {
            m_BaseDebug.LogError("レスポンス情報がnullです");
            return;
        }

        // リストが空の場合も表示しない
        if (m_GachaBoxResponseVO.m_GachaBoxItemVO == null || m_GachaBoxResponseVO.m_GachaBoxItemVO.Count == 0)
        {
            m_BaseDebug.LogErrorFormat("アイテム一覧情報が空です id:{0}", m_GachaBoxResponseVO.gacha_control_id);
            return;
        }

        // 残り文字列
        if (m_GachaBoxResponseVO.remain_cnt <= 0)
        {
            // A zero or negative remain_cnt switches both texts to the sold-out format. Both texts
            // get identical strings in either branch.
            m_GachaBoxInfoRemainText.text = string.Format(m_ExitRemainString, m_GachaBoxResponseVO.remain_cnt, m_GachaBoxResponseVO.max_include_cnt);
            m_OtherParentRemainText.text = string.Format(m_ExitRemainString, m_GachaBoxResponseVO.remain_cnt, m_GachaBoxResponseVO.max_include_cnt);
        }
        else
        {
            m_GachaBoxInfoRemainText.text = string.Format(m_RemainString, m_GachaBoxResponseVO.remain_cnt, m_GachaBoxResponseVO.max_include_cnt);
            m_OtherParentRemainText.text = string.Format(m_RemainString, m_GachaBoxResponseVO.remain_cnt, m_GachaBoxResponseVO.max_include_cnt);
        }

        // The row count is taken from the merged list, not the raw entries, so duplicate items
        // give one row.
        ItemListSort();

        // 描画数
        m_MaxViewContentNum = m_ItemList.Count;
    }
    
    //! BOX情報を開く処理
    //! 
    public void OpenBoxItemList()
	{
        // 退場用パラメータ初期化
        m_CurrentTime = 0;
        // The first phase moves the main UI out, so it is timed with m_SlideOutTime. The state is
        // set whatever phase is currently running.
        m_EndTime = m_SlideOutTime;

        m_ScrollRect.gameObject.SetActive(true);

        // ラップスクロール登録
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_MaxViewContentNum, true);

        // アニメーションへ
        m_SlideState = SlideState.SLIDE_OUT_UI;
        m_BaseDebug.Log(m_SlideState);
	}

    //! BOX情報を閉じる処理
    //! 
	public void CloseBoxItemList()
	{
        // 退場用パラメータ初期化
        m_CurrentTime = 0;
        // This only starts the chain; the scroll rect stays active and IsShow stays true until
        // SLIDE_IN_UI completes in Update.
        m_EndTime = m_SlideOutTime;

        // アニメーションへ
        m_SlideState = SlideState.SLIDE_OUT_BOX_ITEM_LIST;
        m_BaseDebug.Log(m_SlideState);
	}

    //! スクロールアイコン初期化
    public void ResetItemListIcon()
    {
        // リストが空か、ラップス九六－申請溜まっていない場合はキャンセル
        if (m_InfiniteScroll == null || m_InfiniteScroll.m_ItemList == null || m_InfiniteScroll.m_ItemList.Count == 0)
        {
            // Returns with nothing released when the scroll or its item list is missing or empty.
            return;
        }

        for (int i = 0; i < m_InfiniteScroll.m_ItemList.Count; i++)
        {
            // アイコン解放
            GachaBoxContentCtrl contentCtrl = m_InfiniteScroll.m_ItemList[i].gameObject.GetComponent<GachaBoxContentCtrl>();

            // Every created row object needs a GachaBoxContentCtrl, because the GetComponent
            // result is used without a null check.
            contentCtrl.ReleaseIcon();
        }
    }

    //! IInfiniteScrollSetupのメソッド
    //!
    public void OnPostSetupItems()
    {
        // Routes each row update from the scroll to OnUpdateItem.
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    //! スクロール更新処理
    //! 
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // 描画範囲外なら非表示にする
        if (itemCount < 0 || itemCount >= m_MaxViewContentNum)
        {
            // Indices outside 0 to m_MaxViewContentNum - 1 are hidden. With 5 merged items, index
            // 5 and above are deactivated.
            obj.SetActive(false);
        }
		else
        {
            obj.SetActive(true);

            // アイテムが存在しなければ処理しない
            if (m_GachaBoxResponseVO == null || m_ItemList.Count <= 0)
            {
                // The object has already been activated, so on this early return it stays visible
                // with whatever content it last had.
                return;
            }

            // GachaBoxItemVOを取得
            GachaBoxItemVO gachaBoxItemVO = m_ItemList[itemCount];
            // itemCount is below m_MaxViewContentNum, which UpdateBoxItemList sets to
            // m_ItemList.Count, so the index is in range after a successful update.
            if (gachaBoxItemVO == null)
            {
                m_BaseDebug.LogErrorFormat("GachaBoxItemVOがリスト内にありません itemCount:{0}", itemCount);
                return;
            }

            // スクロール用コンテンツ取得
            GachaBoxContentCtrl contentCtrl = obj.GetComponent<GachaBoxContentCtrl>();
            contentCtrl.SetContent(gachaBoxItemVO, m_ContentLimitString, m_RemainString, m_ExitRemainString);
        }
    }
}
