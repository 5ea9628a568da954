/*
 * A MonoBehaviour that shows the sell list of a present box as accessory icons and keeps the
 * player's sell selection. Each present is turned into accessory data for the active tab mode,
 * which is then sorted, filtered by the All/Skill/Equip tab and cut into pages of 100 before it
 * goes to that tab's scroll control. Selection holds at most 50 items, numbered 1..n in click
 * order, and icons stop taking touches once the limit is reached. Opening and closing are requests
 * that Update turns into Animator triggers once the current state allows it. SetPresentBoxUICtrl
 * must run before Make, because building the content writes page and count texts through that
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 売却画面の表示を行います.
/// </summary>
public class PresentBoxSellListCtrl : MonoBehaviour
{
    /// <summary>
    /// 表示種別
    /// </summary>
    public enum NoDispBaseType
    {
        SHORT_1 = 0,
        SHORT_2 = 1,
        NORMAL_1 = 2,
        NORMAL_2 = 3,
    }

    /// <summary>
    /// ソートの種別
    /// </summary>
    public enum SortType
    {
        /// <summary> 昇順 </summary>
        Ascend,
        /// <summary> 降順 </summary>
        Descend,
    }

    /// <summary>
    /// Which items AccessorySet keeps: All keeps every item, Skill only items whose IsSkill() is
    /// true, Equip only items whose IsEquip() is true.
    /// </summary>
    public enum TabType
    {
        All,    // 全てのアイテム
        Skill,  // 技のみ
        Equip,  // 刀装のみ
    }

    /// <summary>
    /// 装飾の非選択中の色
    /// </summary>
    private static readonly Color32 NormalBlueButtonColor = new Color32(18, 77, 81, 255);

    /// <summary>
    /// 装飾の選択中の色
    /// </summary>
    private static readonly Color32 NormalRedButtonColor = new Color32(205, 36, 36, 255);

    /// <summary> 装備表示モード： 通常 </summary>
    public const int OPEN_MODE_NORMAL = 0;

    /// <summary> 装備表示モード </summary>
    private int m_OpenMode;

    private const int BLUE = 0;
    private const int RED = 1;

    /// <summary> アクセサリ親 </summary>
    [SerializeField]
    private RectTransform m_AccessoryParent = null;

    /// <summary> アクセサリスクロール生成Prefab </summary>
    [SerializeField]
    public GameObject m_AccessoryScrollPrefab = null;

    /// <summary> アクセサリ生成Prefab </summary>
    [SerializeField]
    public GameObject m_AccessoryPrefab = null;

    /// <summary> 装飾なし表示Prefab </summary>
    [SerializeField]
    public GameObject m_AccessoryNoDispPrefab = null;

    /// <summary> スクロール親 </summary>
    [SerializeField]
    private RectTransform m_ScrollParent = null;

    /// <summary> 装飾なし表示 </summary>
    [SerializeField]
    private GameObject m_NoDisp = null;

    /// <summary>
    /// Gets the text PRESENT_BOX_NO_DISPLAY_TEXT each time the empty-page display is shown.
    /// </summary>
    [SerializeField]
    private Text m_NoDispText = null;

    /// <summary> 自動選択ボタン </summary>
    [SerializeField]
    private ButtonCtrl m_AutoSelectButton = null;

    /// <summary>
    /// Label of the auto-select button, set from the text master in Make.
    /// </summary>
    [SerializeField]
    private Text m_TextAutoSelect = null;

    /// <summary> 自動設定ボタン </summary>
    [SerializeField]
    private ButtonCtrl m_AutoSettingButton = null;

    /// <summary> 技刀装タブ左側の画像 </summary>
    [SerializeField][Header("タブ左側画像")]
    private Sprite[] m_TabLeftSprites = null;

    /// <summary> 技刀装タブ中央の画像 </summary>
    [SerializeField][Header("タブ中央画像")]
    private Sprite[] m_TabCenterSprites = null;

    /// <summary> 技刀装タブ右側の画像 </summary>
    [SerializeField][Header("タブ右側画像")]
    private Sprite[] m_TabRightSprites = null;

    /// <summary> 技刀装タブの全て ボタン </summary>
    [SerializeField][Header("タブ全てボタン")]
    private ButtonCtrl m_TabAllButton = null;

    /// <summary> 技刀装タブの技 ボタン </summary>
    [SerializeField][Header("タブ技ボタン")]
    private ButtonCtrl m_TabSkillButton = null;

    /// <summary> 技刀装タブの刀装 ボタン </summary>
    [SerializeField][Header("タブ刀装ボタン")]
    private ButtonCtrl m_TabEquipButton = null;

    /// <summary> 昇順降順ボタンの画像 </summary>
    [SerializeField][Header("昇順降順の画像")]
    private Sprite[] m_SortSprite = null;

    /// <summary> 昇順降順ボタン ボタン </summary>
    [SerializeField][Header("昇順降順ボタン")]
    public ButtonCtrl m_SortButton = null;

    /// <summary> 昇順降順ボタンのイメージ </summary>
    [SerializeField][Header("昇降ボタン画像")]
    private Image m_SortButtonImage = null;

    /// <summary>
    /// PresentBoxUI制御クラス
    /// </summary>
    private PresentBoxUICtrl m_PresentBoxUICtrl = null;

    /// <summary>
    /// 描画アイテム数
    /// </summary>
    int m_ContentItemNum = 0;

    /// <summary>
    /// 決定した買取対象のアイテム
    /// </summary>
    private List<AccessoryData> m_SelectSellItemList = new List<AccessoryData>();
    /// <summary>
    /// Returns the field's current list instance. UpdateSelectNumberByFilter swaps in a new list,
    /// so a reference fetched earlier goes on pointing at the old selection.
    /// </summary>
    public List<AccessoryData> SelectSellItemList{ get { return m_SelectSellItemList; } }

    /// <summary>
    /// Animator.
    /// </summary>
    private Animator m_Animator;

    /// <summary>
    /// 開く.
    /// </summary>
    private bool m_OpenRq = false;

    /// <summary>
    /// 閉じる.
    /// </summary>
    private bool m_CloseRq = false;

    /// <summary>
    /// アクセサリスクロールコントロール.
    /// </summary>
    private List<AccessoryScrollCtrl> m_AccessoryScrollCtrl;

    /// <summary>
    /// アクセサリデータ.
    /// </summary>
    private List<List<AccessoryData>> m_AllAccessoryListEachTab;

    /// <summary>
    /// Items on the current page, in display order. AccessorySet rebuilds it, and both filter-based
    /// auto-selection and touch enabling read only this list, so items on other pages are never
    /// touched by them.
    /// </summary>
    private List<AccessoryData> m_OnViewAccessoryDatas = new List<AccessoryData>();

    /// <summary>
    /// 装飾なし表示.
    /// </summary>
    private List<GameObject> m_NoDispIcons;

    /// <summary>
    /// アクセサリクリック時のコールバック
    /// </summary>
    private System.Action<AccessoryData> m_OnAccessoryClickCallback = null;

    /// <summary>
    /// アクセサリ状態.
    /// </summary>
    private AccessoryEnvironmentVO m_AccessoryEnvironmentVO;

    //!< プレゼントボックスのリストデータ
    private PresentListVO m_PresentList = new PresentListVO();


    //!< 表示している現在のページ番号
    private int m_CurrentPageNum = 0;

    //!< 表示できる最大ページ数
    private int m_MaxPageNum = 0;

    /// <summary>
    /// The tab filter and sort direction only take effect when AccessorySet next runs. Changing
    /// them alone does not refresh the icons.
    /// </summary>
    private TabType m_CurrentTabType = TabType.All;
    private SortType m_CurrentSortType = SortType.Descend;
    public ButtonCtrl AutoSelectButton { get { return m_AutoSelectButton; } }
    public ButtonCtrl AutoSettingButton { get { return m_AutoSettingButton; } }
    public ButtonCtrl TabAllButton { get { return m_TabAllButton; } }
    public ButtonCtrl TabSkillButton { get { return m_TabSkillButton; } }
    public ButtonCtrl TabEquipButton { get { return m_TabEquipButton; } }


    /// <summary>
    /// 全てのアイコン解放
    /// </summary>
    public void ReturnAllPoolIcon()
    {
        // Indexes by the active tab, so m_AccessoryEnvironmentVO must already be set. Make does
        // this before it creates the scroll controls. If the controls were cleared, the list is
        // null and this call does nothing.
        if (m_AccessoryScrollCtrl != null)
        {
            m_AccessoryScrollCtrl[m_AccessoryEnvironmentVO.m_TabIndex].ReturnAllPoolIcon();
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
    {
        // Page numbers are 1-based. Both start at 1 so the page buttons have a valid state before
        // any content is built.
        m_Animator = GetComponent<Animator>();
        m_CurrentPageNum = 1;
        m_MaxPageNum = 1;
        m_NoDisp.SetActive(false);
        m_CurrentTabType = TabType.All;
    }

    /// <summary>
    /// リクエスト処理.
    /// </summary>
    private void Update()
    {
        // 開く.
        if (m_OpenRq == true)
        {
            // Opening waits until the Animator settles in the closed state. The request flag stays
            // set across frames until the trigger has been fired.
            if (IsClose() == true)
            {
                Open();
                m_OpenRq = false;
            }
        }

        // 閉じる.
        if (m_CloseRq == true)
        {
            // Closing likewise waits for the settled open state. Requests made during a transition
            // are only delayed.
            if (IsOpen() == true)
            {
                Close();
                m_CloseRq = false;
            }
        }
    }

    /// <summary>
    /// 開くリクエスト.
    /// </summary>
    public void OpenRq(PresentListVO presentList)
    {
        // The object is activated first so that Update runs and can service the request. A pending
        // close request is dropped.
        gameObject.SetActive(true);
        m_OpenRq = true;
        m_CloseRq = false;
        // Only stored here. Icons are built from this list when UpdateContent (or Make) runs next.
        m_PresentList = presentList;
    }

    /// <summary>
    /// 開いているか？
    /// </summary>
    public bool IsOpen()
    {
        // Any transition on layer 0 counts as not open, even one heading into OpenLoop.
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open()
    {
        m_Animator.SetTrigger("Open");
        return;
    }

    /// <summary>
    /// 閉じるリクエスト.
    /// </summary>
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    /// <summary>
    /// 閉じているか？
    /// </summary>
    public bool IsClose()
    {
        // An inactive object counts as closed, so OpenRq's activation followed by Update goes on
        // to check the Animator state.
        if (gameObject.activeSelf == false)
        {
            return true;
        }

        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public void Close()
    {
        m_Animator.SetTrigger("Close");
        return;
    }

    /// <summary>
    /// アクセサリスクロールコントローラー消去.
    /// </summary>
    public void ClearAccessoryScrollCtrl()
    {
        if (m_AccessoryScrollCtrl != null)
        {
            for (int i = 0; i < m_AccessoryScrollCtrl.Count; i++)
            {
                // The scroll objects are instantiated by Make, so they are destroyed here rather
                // than pooled. Setting the list to null makes ReturnAllPoolIcon do nothing until
                // Make runs again.
                Destroy(m_AccessoryScrollCtrl[i].gameObject);
                m_AccessoryScrollCtrl[i] = null;
            }

            m_AccessoryScrollCtrl.Clear();
            m_AccessoryScrollCtrl = null;
        }
    }

    /// <summary>
    /// 作成する.
    /// </summary>
    /// <param name="a_AccessoryEnvironmentVO">アクセサリ環境データ.</param>
    /// <param name="a_OpenMode">アクセサリ装備表示モード.</param>
    public void Make(AccessoryEnvironmentVO a_AccessoryEnvironmentVO, AccessoryVO a_SelectAccessoryVO, int a_OpenMode)
    {
        // The environment is stored first because everything later in Make (content building, tab
        // change) reads the active tab index and tab-mode count from it.
        m_OpenMode = a_OpenMode;
        m_AccessoryEnvironmentVO = a_AccessoryEnvironmentVO;

        // 一旦全て消去

        // アクセサリスクロールコントローラー消去.
        ClearAccessoryScrollCtrl();

        // アクセサリスクロールコントローラー作成.
        m_AccessoryScrollCtrl = new List<AccessoryScrollCtrl>();
        // One scroll control per tab mode, all made from the same prefab, so the indexes of
        // m_AccessoryScrollCtrl match those of m_TabMode. Parenting with worldPositionStays false
        // keeps the prefab's local layout.
        for (int i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++)
        {
            GameObject l_AccessoryScrollObject = null;

            l_AccessoryScrollObject = m_AccessoryScrollPrefab;

            GameObject l_Object = GameObject.Instantiate<GameObject>(l_AccessoryScrollObject);
            AccessoryScrollCtrl l_AccessoryCtrl = l_Object.GetComponent<AccessoryScrollCtrl>();
            l_Object.transform.SetParent(m_ScrollParent, false);

            m_AccessoryScrollCtrl.Add(l_AccessoryCtrl);
        }

        // Text書き換え
        m_TextAutoSelect.text = text_mast_Proxy.Get_string("ACCESSORY_AUTO_SELECT_BUTTON");
        m_TabAllButton.SetTitle(text_mast_Proxy.Get_string("PRESENT_BOX_SELL_TAB_ALL"));
        m_TabSkillButton.SetTitle(text_mast_Proxy.Get_string("PRESENT_BOX_SELL_TAB_SKILL"));
        m_TabEquipButton.SetTitle(text_mast_Proxy.Get_string("PRESENT_BOX_SELL_TAB_EQUIP"));
        // UpdateContent has to run before TabChange, because TabChange's empty check reads the
        // content list that AccessorySet gives the active scroll control.
        UpdateContent();
        TabChange();
    }

    /// <summary>
    /// 自動選択を設定
    /// </summary>
    public void SetOnAutoSelectCallback(System.Action callback)
    {
        // Replaces the auto-select button's click handler. The second argument is passed as null.
        m_AutoSelectButton.SetOnPointerClickCallback(
            callback,
            null);
    }

    /// <summary>
    /// 自動設定を設定
    /// </summary>
    public void SetOnAutoSettingCallback(System.Action callback)
    {
        m_AutoSettingButton.SetOnPointerClickCallback(
            callback,
            null);
    }

    /// <summary>
    /// タブ毎のアクセサリアイコンクラス群の破棄
    /// </summary>
    private void ClearAccesssoryCtrl()
    {
        // AccessoryData entries are plain objects, so they are only dropped from the lists, not
        // destroyed.
        if (m_AllAccessoryListEachTab != null)
        {
            for (int i = 0; i < m_AllAccessoryListEachTab.Count; i++)
            {
                for (int j = 0; j < m_AllAccessoryListEachTab[i].Count; j++)
                {
                    m_AllAccessoryListEachTab[i][j] = null;
                }
                m_AllAccessoryListEachTab[i].Clear();
                m_AllAccessoryListEachTab[i] = null;
            }

            m_AllAccessoryListEachTab.Clear();
            m_AllAccessoryListEachTab = null;
        }

        // The no-display icons are GameObjects and are destroyed. Slots of inactive tabs stay
        // null, so they are skipped.
        if (m_NoDispIcons != null)
        {
            for (int i = 0; i < m_NoDispIcons.Count; i++)
            {
                if (m_NoDispIcons[i] == null)
                {
                    continue;
                }

                Destroy(m_NoDispIcons[i]);
                m_NoDispIcons[i] = null;
            }

            m_NoDispIcons.Clear();
            m_NoDispIcons = null;
        }
    }

    /// <summary>
    /// 装飾管理クラス群を作成
    /// </summary>
    private void MakeAccessory()
    {
        int i, j;

        // 表示すべきタブ
        int l_TabActiveIdx = m_AccessoryEnvironmentVO.m_TabIndex;

        // 破棄対応
        ClearAccesssoryCtrl();

        // Every tab mode gets an empty list and a null icon slot so that indexes stay in line with
        // m_TabMode and the scroll controls. Only the active tab is filled.
        m_AllAccessoryListEachTab = new List<List<AccessoryData>>();
        m_NoDispIcons = new List<GameObject>();

        List<AccessoryVO> l_AccessoryVOs = ConvertPresentVoToAccessoryVoList();

        for (i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++)
        {
            m_AllAccessoryListEachTab.Add(new List<AccessoryData>());
            m_NoDispIcons.Add(null);

            if (i != l_TabActiveIdx)
            {
                continue;
            }

            for (j = 0; j < l_AccessoryVOs.Count; j++)
            {
                //装飾状態を取得
                AccessoryData l_buffer = new AccessoryData();
                // Every converted present becomes a touchable, multi-selectable entry with its New
                // mark hidden.
                l_buffer.Setup(l_AccessoryVOs[j]);
                l_buffer.SetEnableTouch(true);

                //複数選択が可能な状態にする
                l_buffer.SetEnableMultiSelect(true);
                l_buffer.SetActiveNewMark(false); //Newは消しておく

                m_AllAccessoryListEachTab[i].Add(l_buffer);
            }

            // 装飾が無い表示を作成
            MakeNoDispIcon(i);
        }
    }

    /// <summary>
    /// 装飾マネージャで装飾がない場合の表示を生成
    /// </summary>
    private void MakeNoDispIcon(int idx)
    {
        // Created hidden under the accessory parent. AccessorySet re-parents it, hides it again
        // and passes it to the scroll control.
        GameObject l_buffer = Instantiate(m_AccessoryNoDispPrefab);
        l_buffer.transform.SetParent(m_AccessoryParent, false);
        l_buffer.SetActive(false);
        m_NoDispIcons[idx] = l_buffer;
    }

    /// <summary>
    /// 装飾の更新をかける(装飾強化などで)
    /// </summary>
    public void UpdateInfoAccessory(AccessoryVO a_AccessoryVO)
    {
        // Only the active tab's list is searched. Its first entry with the same accessory_uqid
        // gets the new VO and is made touchable again, and the search stops there. MakeAccessory
        // must have run first, because the list of lists is read without a null check.
        int l_TabActiveIdx = m_AccessoryEnvironmentVO.m_TabIndex;

        for (int i = 0; i < m_AllAccessoryListEachTab.Count; i++)
        {
            if (i != l_TabActiveIdx)
            {
                continue;
            }

            for (int j = 0; j < m_AllAccessoryListEachTab[i].Count; j++)
            {
                if (a_AccessoryVO.accessory_uqid == m_AllAccessoryListEachTab[i][j].AccessoryVo.accessory_uqid)
                {
                    AccessoryData l_AccessoryData = m_AllAccessoryListEachTab[i][j];
                    l_AccessoryData.SetEnableTouch(true);
                    l_AccessoryData.SetAccessoryVO(a_AccessoryVO);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 装飾の準備を行う(データの設定等がかかります)
    /// </summary>
    public void AccessorySet()
    {
        // 表示すべきタブ
        int l_TabActiveIdx = m_AccessoryEnvironmentVO.m_TabIndex;

        int i, j;

        // Only the active tab index is processed. Every other index is skipped, so those tabs'
        // scroll controls keep whatever content they had.
        bool[] l_EnableIcon = new bool[m_AccessoryEnvironmentVO.m_TabMode.Count];

        for (i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++)
        {
            if (i != l_TabActiveIdx)
            {
                continue;
            }

            List<AccessoryScrollCtrl.ContentData> l_ContentDataList = new List<AccessoryScrollCtrl.ContentData>();

            l_EnableIcon[i] = false;

            m_NoDispIcons[i].transform.SetParent(m_AccessoryParent, false);
            m_NoDispIcons[i].SetActive(false);

            // タブごとのアクセサリ情報をそのタブの編集モードに合わせたソートモードでソートする
            AccessorySortMethods.IgnoreSortKindSort(m_AllAccessoryListEachTab[i], m_AccessoryEnvironmentVO.m_SortOrderMode[i], m_AccessoryEnvironmentVO.m_ListMode == 0);

            // The sort uses the tab's sort-order mode, and passes true when the list mode is 0.
            List<bool> l_NeedFilter = m_AccessoryEnvironmentVO.m_FilterKind[i];

            bool l_NoneFilter = true;
            for (j = 0; j < l_NeedFilter.Count; j++)
            {
                if (l_NeedFilter[j] == true)
                {
                    l_NoneFilter = false;
                }
            }

            List<AccessoryData> l_NeedDataList = new List<AccessoryData>();
            for (j = 0; j < m_AllAccessoryListEachTab[i].Count; j++)
            {
                if ((m_CurrentTabType == TabType.Skill) && (m_AllAccessoryListEachTab[i][j].AccessoryVo.IsSkill() == false))
                {
                    continue;
                }
                else if ((m_CurrentTabType == TabType.Equip) && (m_AllAccessoryListEachTab[i][j].AccessoryVo.IsEquip() == false))
                {
                    continue;
                }
                l_NeedDataList.Add(m_AllAccessoryListEachTab[i][j]);
            }
            // Counts only the items that passed the tab filter, so the page count matches the
            // filtered list.
            m_ContentItemNum =  l_NeedDataList.Count;

            // 最大ページ数
            m_MaxPageNum = MathUtil.GetPageNum(m_ContentItemNum , 100);

            // currentPageがMaxを上回っていたらMaxにする
            if (m_CurrentPageNum >= m_MaxPageNum)
            {
                // Clamps the page after the filtered count changes. For example, on page 3 when
                // only 150 items remain, the page drops to the new maximum.
                m_CurrentPageNum = m_MaxPageNum;
            }

            // 昇順の場合は配列を逆転させる
            if (m_CurrentSortType == SortType.Ascend)
            {
                // The sorted list is treated as the descending order. Ascending is made simply by
                // reversing it after filtering.
                l_NeedDataList.Reverse();
            }

            int count = 0;
            int l_ItemDataIndex = 0;
            m_OnViewAccessoryDatas.Clear();
            // Takes one page of at most 100 items starting at (page - 1) * 100. With 250 items,
            // page 2 covers indexes 100..199, and page 3 covers 200..249 and then stops at the end
            // of the list.
            while (count < 100)
            {
                int l_DataIndex = l_ItemDataIndex + (m_CurrentPageNum - 1) * 100;
                l_ItemDataIndex ++;
                // データが存在しない場合は処理を抜ける
                if(l_DataIndex >= l_NeedDataList.Count)
                {
                    break;
                }
                l_ContentDataList.Add(new AccessoryScrollCtrl.ContentData()
                {
                    AccessoryData = l_NeedDataList[l_DataIndex],
                    NoDispIcon = false
                });
                m_OnViewAccessoryDatas.Add(l_NeedDataList[l_DataIndex]);

                count ++;
            }

            // OnUpdateItemIcon is handed over so the scroll control can set up each icon it shows.
            m_AccessoryScrollCtrl[i].SetList(l_ContentDataList, m_NoDispIcons[i], OnUpdateItemIcon);
        }

        // The page UI, the empty display and the scroll bar all read the content list that was
        // just set, so they must follow SetList.
        UpdateUiDisplay();

        // 装飾を未設定表示する
        UpdateNoDisp();

        // スクロールバーを行うか
        UpdateScrollBar();
    }

    /// <summary>
    /// ボタンの表示を更新する
    /// </summary>
    private void UpdateUiDisplay()
    {
        // 表示すべきタブ
        int l_TabActiveIdx = m_AccessoryEnvironmentVO.m_TabIndex;

        // 表示アイテム数
        int l_ItemNum = m_AccessoryScrollCtrl[l_TabActiveIdx].GetContentList().Count;

        // The count shown is the number of items on the current page (at most 100), not the total
        // after filtering.
        m_PresentBoxUICtrl.SetMaxPresentCountText(l_ItemNum.ToString());
        m_PresentBoxUICtrl.SetPageNowNumberText(m_CurrentPageNum.ToString());
        m_PresentBoxUICtrl.SetPageMaxNumberText(m_MaxPageNum.ToString());

        // The sprite index is the enum value: Ascend is 0, Descend is 1.
        m_SortButtonImage.sprite = m_SortSprite[(int)m_CurrentSortType];

        // 次へ・戻るの表示切替
        if (m_CurrentPageNum >= m_MaxPageNum)
        {
            // Forward is disabled on the last page and back is disabled on page 1. With one page,
            // both are disabled.
            m_PresentBoxUICtrl.SetForwardButtonInteractable(false);
        }
        else
        {
            m_PresentBoxUICtrl.SetForwardButtonInteractable(true);
        }

        // 次へ・戻るの表示切替
        if (m_CurrentPageNum == 1)
        {
            m_PresentBoxUICtrl.SetBackButtonInteractable(false);
        }
        else
        {
            m_PresentBoxUICtrl.SetBackButtonInteractable(true);
        }
    }

    /// <summary>
    /// タブを切り替える
    /// </summary>
    private void TabChange()
    {
        int l_TabActiveIdx = m_AccessoryEnvironmentVO.m_TabIndex;

        for (int i = 0; i < m_AccessoryScrollCtrl.Count; i++)
        {
            // Only the active tab's scroll control stays visible. The others stay alive but
            // hidden.
            m_AccessoryScrollCtrl[i].gameObject.SetActive(false);
        }
        m_AccessoryScrollCtrl[l_TabActiveIdx].gameObject.SetActive(true);
        UpdateNoDisp();
        UpdateScrollBar();
    }

    /// <summary>
    /// 未選択表示を更新します.
    /// </summary>
    private void UpdateNoDisp()
    {
        // 表示すべきタブ
        int l_TabActiveIdx = m_AccessoryEnvironmentVO.m_TabIndex;

        // An empty current page shows the shared no-display object with its text. Any content
        // hides it.
        if (m_AccessoryScrollCtrl[l_TabActiveIdx].GetContentList().Count > 0)
        {
            // 未選択表示しない
            m_NoDisp.SetActive(false);
        }
        else
        {
            string l_AccessoryBaseName = string.Empty;
            // 0: スキル 1: 刀装
            // 未選択表示する
            {
                l_AccessoryBaseName = text_mast_Proxy.Get_string("ACCESSORY_TYPE_SKILL");
                // Tab mode value 1 picks the equip type name. Any other value keeps the skill
                // name.
                if (m_AccessoryEnvironmentVO.m_TabMode[m_AccessoryEnvironmentVO.m_TabIndex] == 1)
                {
                    l_AccessoryBaseName = text_mast_Proxy.Get_string("ACCESSORY_TYPE_EQUIP");
                }
            }
            m_NoDispText.text = text_mast_Proxy.Get_string("PRESENT_BOX_NO_DISPLAY_TEXT");

            // 未選択表示する
            m_NoDisp.SetActive(true);
        }
    }

    /// <summary>
    /// スクロールバーを更新します.
    /// </summary>
    public void UpdateScrollBar()
    {
        int l_NowTab = m_AccessoryEnvironmentVO.m_TabIndex;
        int l_ActiveIndex = m_AccessoryEnvironmentVO.m_TabIndex;

        // The scroll bar is shown only when the active page has at least one item.
        bool l_IsNowActive = (m_AccessoryScrollCtrl[l_ActiveIndex].GetContentList().Count > 0);

        if (l_IsNowActive == false)
        {
            m_AccessoryScrollCtrl[l_NowTab].SetActiveScrollBar(false);
        }
        else
        {
            m_AccessoryScrollCtrl[l_NowTab].SetActiveScrollBar(true);
        }
    }

    /// <summary>
    /// アクセサリスロットクリック時.
    /// </summary>
    public void SetOnAccessoryClickCallback(System.Action<AccessoryData> a_OnAccessoryClickCallback)
    {
        // Icons are wired to OnAccessoryClickCallback and not to this delegate directly, so the
        // delegate can be replaced later without rewiring the icons.
        m_OnAccessoryClickCallback = a_OnAccessoryClickCallback;
    }

    public void OnAccessoryClickCallback(AccessoryData a_AccessoryData)
    {
        // SetOnAccessoryClickCallback must have been called first. Invoking a null delegate throws
        // a NullReferenceException.
        m_OnAccessoryClickCallback.Invoke(a_AccessoryData);
    }

    /// <summary>
    /// アイテムのアイコンを作成、更新
    /// </summary>
    /// <param name="ctrl"></param>
    private void OnUpdateItemIcon(AccessoryCtrl ctrl)
    {
        // Called by the scroll control for each icon it sets up: it attaches the click forwarder
        // and shows the sort value for the active tab's sort kind.
        ctrl.SetOnAccessoryClickCallback(OnAccessoryClickCallback);

        int sortKind = m_AccessoryEnvironmentVO.m_SortKind[m_AccessoryEnvironmentVO.m_TabIndex];
        ctrl.DispSortRule(true ,sortKind);

        // オリジナル表記に
        ctrl.SetDefaultLevel();

        ctrl.SetActiveName(true);
        ctrl.SyncNumberSprite();
    }
    private List<AccessoryVO> ConvertPresentVoToAccessoryVoList()
    {
        List<AccessoryVO> result = new List<AccessoryVO>();
        // Works on a copy of the present list taken at call time, so later changes to
        // m_PresentList do not affect this pass.
        List<PresentVO> presentVos = new List<PresentVO>( m_PresentList.presents );
        for( int count = 0 ; count < presentVos.Count ; count++ )
        {
            //--- Present の１個目だけ ForSaleResult に入れてあります
            string reward = presentVos[count].present[0].m_RewardId;
            // A present whose first reward id has no matching accessory master entry is skipped,
            // so the icon count can be lower than the present count.
            accessory_mast_VO accessoryMast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id( reward );
            if( accessoryMast != null )
            {
                AccessoryVO accessor = new AccessoryVO();
                accessor.accessory_id = accessoryMast.accessory_id;
                accessor.GetClientMaster();

                // present_id keeps the link from the accessory back to its present.
                // has_expire_time is true for any expire_time other than 0.
                accessor.present_id = presentVos[count].present_id;
                accessor.has_expire_time = presentVos[count].expire_time == 0 ? false : true;

                result.Add( accessor );
            }
        }
        return result;
    }

    /// <summary> PresentBoxUI制御クラス設定 </summary>
    public void SetPresentBoxUICtrl( PresentBoxUICtrl ctrl )
    {
        // Must be called before Make, since UpdateUiDisplay writes through this controller without
        // a null check.
        m_PresentBoxUICtrl = ctrl;
    }

    /// <summary>
    /// ページ番号を移動する 成功時はtrue 失敗時はfalseを返す
    /// 最大値と最大値以下を超える場合は失敗
    /// </summary>
    public bool MovePageNumberOnView( bool toForward )
    {
        if( toForward )
        {
            // For example, with 3 pages on page 3, going forward makes 4, which is clamped back to
            // 3 and returns false. Going back from page 1 makes 0, which is reset to 1 and also
            // returns false.
            m_CurrentPageNum ++;
            if( m_CurrentPageNum > m_MaxPageNum )
            {
                // 最大数より大きい値を算出していたら失敗
                m_CurrentPageNum = m_MaxPageNum;
                return false;
            }
        }
        else
        {
            m_CurrentPageNum --;
            if( m_CurrentPageNum <= 0 )
            {
                // 最小値より下回っているなら失敗
                m_CurrentPageNum = 1;
                return false;
            }
        }

        // ボタンを更新
        UpdateUiDisplay();

        // Only the page texts and buttons are refreshed. The icons for the new page appear only
        // after AccessorySet (via UpdateContent) runs again.
        return true;
    }

    public int GetPageNumberMaxOnView()
    {
        return m_MaxPageNum;
    }

    public int GetPageNumberOnView()
    {
        return m_CurrentPageNum;
    }

    public void UpdateContent()
    {
        // MakeAccessory rebuilds the data and no-display icons from the stored present list, and
        // AccessorySet then sorts, filters and pages them. The order matters, because AccessorySet
        // reads what MakeAccessory creates.
        MakeAccessory();
        AccessorySet();
    }

    public void UpdateAllSkillEquipTabButtonActive(TabType type)
    {
        // Stores the tab filter and changes only the button visuals. The content is filtered again
        // only on the next AccessorySet.
        m_CurrentTabType = type;

        if (type == TabType.All)
        {
            // 全てのアイテムの選択状態
            m_TabAllButton.SetImageSprite(m_TabLeftSprites[1]);
            m_TabAllButton.SetInteractiveNoChangeColor(false);
            m_TabAllButton.SetTextOutlineColor(NormalRedButtonColor);

            m_TabSkillButton.SetImageSprite(m_TabCenterSprites[0]);
            m_TabSkillButton.SetInteractiveNoChangeColor(true);
            m_TabSkillButton.SetTextOutlineColor(NormalBlueButtonColor);

            m_TabEquipButton.SetImageSprite(m_TabRightSprites[0]);
            m_TabEquipButton.SetInteractiveNoChangeColor(true);
            m_TabEquipButton.SetTextOutlineColor(NormalBlueButtonColor);
        }
        else if (type == TabType.Skill)
        {
            // 技装備の選択状態
            m_TabAllButton.SetImageSprite(m_TabLeftSprites[0]);
            m_TabAllButton.SetInteractiveNoChangeColor(true);
            m_TabAllButton.SetTextOutlineColor(NormalBlueButtonColor);

            m_TabSkillButton.SetImageSprite(m_TabCenterSprites[1]);
            m_TabSkillButton.SetInteractiveNoChangeColor(false);
            m_TabSkillButton.SetTextOutlineColor(NormalRedButtonColor);

            m_TabEquipButton.SetImageSprite(m_TabRightSprites[0]);
            m_TabEquipButton.SetInteractiveNoChangeColor(true);
            m_TabEquipButton.SetTextOutlineColor(NormalBlueButtonColor);
        }
        else if (type == TabType.Equip)
        {
            // 刀装備の選択状態
            m_TabAllButton.SetImageSprite(m_TabLeftSprites[0]);
            m_TabAllButton.SetInteractiveNoChangeColor(true);
            m_TabAllButton.SetTextOutlineColor(NormalBlueButtonColor);

            m_TabSkillButton.SetImageSprite(m_TabCenterSprites[0]);
            m_TabSkillButton.SetInteractiveNoChangeColor(true);
            m_TabSkillButton.SetTextOutlineColor(NormalBlueButtonColor);

            m_TabEquipButton.SetImageSprite(m_TabRightSprites[1]);
            m_TabEquipButton.SetInteractiveNoChangeColor(false);
            m_TabEquipButton.SetTextOutlineColor(NormalRedButtonColor);
        }
    }

    public void SwitchSortType()
    {
        // Only toggles the stored direction. The list is reversed, and same-subtype ordering
        // changes, only when AccessorySet or the filter selection next run.
        if (m_CurrentSortType == SortType.Ascend)
        {
            m_CurrentSortType = SortType.Descend;
        }
        else if (m_CurrentSortType == SortType.Descend)
        {
            m_CurrentSortType = SortType.Ascend;
        }
    }

    public ButtonCtrl GetSortButton()
    {
        return m_SortButton;
    }

    public void UpdateSelectUIDisplay(AccessoryData item)
    {
        // Numbers are cleared before the toggle so that a removed item drops to 0. For example,
        // with [A, B, C] selected, clicking B gives B 0, then A 1 and C 2.
        ClearSelectItemListSelectNumber();
        SwitchSelectItem(item);
        UpdateSelectNumber();
        UpdateEnableIcon();
    }

    public void ClearSelectItemList()
    {
        // 売却選択中のアイテムリストの番号をクリア
        ClearSelectItemListSelectNumber();
        // 売却予定のアイテムリストをクリア
        m_SelectSellItemList.Clear();
    }

    private void ClearSelectItemListSelectNumber()
    {
        // 売却選択中のアイテムリストの番号をクリア
        for (int i = 0; i < m_SelectSellItemList.Count; i++)
        {
            m_SelectSellItemList[i].SetSelectNumber(0);
        }
    }

    public void UpdateSelectNumber()
    {
        for (int i = 0; i < m_SelectSellItemList.Count; i++)
        {
            // Numbers are 1-based in list order, and an unselected item has number 0.
            m_SelectSellItemList[i].SetSelectNumber(i + 1);
        }
    }

    private void SwitchSelectItem(AccessoryData item)
    {
        if (m_SelectSellItemList.Contains(item))
        {
            // 選んだものリストから削除
            m_SelectSellItemList.Remove(item);
        }
        else
        {
            // Once 50 items are selected, further additions are ignored without notice. Removal is
            // always allowed.
            if (m_SelectSellItemList.Count < 50)
            {
                // 選んだものリストに追加
                m_SelectSellItemList.Add(item);
            }
        }
    }

    public void UpdateSelectNumberByFilter(PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG flag)
    {
        ClearSelectItemListSelectNumber();
        // Replaces the whole selection with the filter result (at most 50). Earlier selections are
        // unnumbered first, so none of them keeps its number.
        m_SelectSellItemList = GetAccessoryListByFilter(flag);
        UpdateSelectNumber();

        UpdateEnableIcon();
    }

    private void UpdateEnableIcon()
    {
        // 上限に達しているなら残りは押せなくする
        bool isMax = m_SelectSellItemList.Count >= 50;
        for (int i = 0; i < m_OnViewAccessoryDatas.Count; i++)
        {
            bool isEnable = !isMax;
            if (m_OnViewAccessoryDatas[i].IsSelected())
            {
                // 選択中のアイコンは押せるようにしておく
                isEnable = true;
            }
            m_OnViewAccessoryDatas[i].SetEnableTouch(isEnable);
        }
    }

    private List<AccessoryData> GetAccessoryListByFilter(PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG flag)
    {
        List<AccessoryData> result = new List<AccessoryData>();
        List<AccessoryData> sortedList = new List<AccessoryData>();
        // Rarities are concatenated in the order N, R, SR, UR, and each group is already sorted by
        // subtype. Each item has a single master rarity, so it appears at most once.
        if (PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_N))
        {
            // Nレアリティの技を抽出
            result.AddRange(GetSelectedListByRarity(RarityType.N));
        }

        if (PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_R))
        {
            // Rレアリティの技を抽出
            result.AddRange(GetSelectedListByRarity(RarityType.R));
        }

        if (PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_SR))
        {
            // SRレアリティの技を抽出
            result.AddRange(GetSelectedListByRarity(RarityType.SR));
        }

        if (PresentBoxFilteringDialogCtrl.IsHasFlag(flag, PresentBoxFilteringDialogCtrl.CHECKBOX_FLAG.RARITY_UR))
        {
            // URレアリティの技を抽出
            result.AddRange(GetSelectedListByRarity(RarityType.UR));
        }

        // The other filter conditions are applied in that order and the result is capped at 50.
        // For example, if 30 N and 40 R items pass, the result is all 30 N items and the first 20
        // R items.
        for (int i = 0; i < result.Count; i++)
        {
            if (sortedList.Count >= 50)
            {
                break;
            }

            if (PresentBoxFilteringDialogCtrl.IsFilter(flag, result[i]))
            {
                sortedList.Add(result[i]);
            }
        }
        return sortedList;
    }

    private List<AccessoryData> GetSelectedListByRarity(RarityType rarityType)
    {
        List<AccessoryData> result = new List<AccessoryData>();
        // Only the current page's items are candidates, so auto-selection never reaches items on
        // other pages.
        List<AccessoryData> dataList = m_OnViewAccessoryDatas;
        accessory_mast_VO accessoryMastVO = null;

        // 売却可能な技の抽出を行う
        for (int i = 0; i < dataList.Count; i++)
        {
            // 保護中の技除外
            if (dataList[i].AccessoryVo.is_protect)
            {
                // Protected items cannot be sold and are left out.
                continue;
            }

            // 装着中の技除外
            if (dataList[i].AccessoryVo.is_busy)
            {
                // Items in use are left out as well.
                continue;
            }

            // 指定したレアリティのアクセサリ
            string accessoryID = dataList[i].AccessoryVo.accessory_id;
            accessoryMastVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(accessoryID);

            // The master rarity is compared with the RarityType value cast to uint.
            if (accessoryMastVO.rarity == (uint)rarityType)
            {
                result.Add(dataList[i]);
            }
        }
        // サブタイプ順に並べ、同じサブタイプ内は昇順、降順ソートをかける
        result.Sort(SortByAccessorySubType);
        return result;
    }

    public void RemoveSoldContent(List<PresentVO> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Each sold present is removed from the stored list. An entry that is not found is
            // ignored. The icons are rebuilt only by a later UpdateContent.
            m_PresentList.presents.Remove(list[i]);
        }
    }

    private int SortByAccessorySubType(AccessoryData first, AccessoryData second)
    {
        // Subtypes are ordered nor, then exp, then rnk. Two items of the same subtype, or a known
        // first subtype against any other second subtype, fall through to the direction-based
        // comparison.
        if (first.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "nor")
        {
            if (second.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp")
            {
                return -1;
            }
            else if (second.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk")
            {
                return -1;
            }
            else
            {
                return SortBySameSubType(first, second);
            }
        }
        else if (first.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp")
        {
            if (second.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "nor")
            {
                return 1;
            }
            else if (second.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk")
            {
                return -1;
            }
            else
            {
                return SortBySameSubType(first, second);
            }
        }
        else if (first.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk")
        {
            if (second.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "nor")
            {
                return 1;
            }
            else if (second.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp")
            {
                return 1;
            }
            else
            {
                return SortBySameSubType(first, second);
            }
        }
        else
        {
            // Any other subtype on the first item compares as equal, whatever the second item is.
            return 0;
        }
    }

    private int SortBySameSubType(AccessoryData first, AccessoryData second)
    {
        // Ascend uses SORT_BY_IGNORE_SORT_KIND and Descend uses D_SORT_BY_IGNORE_SORT_KIND, so the
        // order within a subtype follows the sort button.
        if (m_CurrentSortType == SortType.Ascend)
        {
            return AccessorySortMethods.SORT_BY_IGNORE_SORT_KIND(first, second);
        }
        else
        {
            return AccessorySortMethods.D_SORT_BY_IGNORE_SORT_KIND(first, second);
        }
    }
}
