/*
 * Builds and drives the scrolling list of exchange rows that give soul-type goods, along with its
 * open and close animation and the exchange enable button. CheckExistsSoulTypeGoodsInExchangeList
 * must run before Make or UpdateList, because until it finds a 'sol' entry both of them show the
 * empty-list object. Make and UpdateList rebuild m_SelectList from SVO.m_ExchangerList, filtered
 * by goods type and, unless the display type is All, by whether the player holds enough of each
 * material. The InfiniteScroll then calls OnUpdateItem to bind each visible row. OpenRq and
 * CloseRq queue animator triggers that Update fires once the current animation has settled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/**
 * 交換リスト(交換アイテムや素材を表示するリスト)用
 **/
public class AccessoryDropExchangeListCtrl : MonoBehaviour, IInfiniteScrollSetup
{
    [SerializeField] protected InfiniteScroll m_InfiniteScroll = null; // InfiniteScrollコンポーネント
    [SerializeField] protected CustomScrollRect m_ScrollRect = null;

    [SerializeField]
    private GameObject m_ObjectEmptyList = null;

    // 交換有効化ボタン
    [SerializeField]
    private ButtonCtrl m_ExchangeEnableButton = null;   // 交換有効化ボタン

    [SerializeField]
    private Image m_ExchangeEnableButtonImage = null;   // 交換有効化ボタンの画像

    [SerializeField]
    private Sprite m_ExchangeEnableButtonSprite_Selected = null;  // 選択中の場合の画像

    [SerializeField]
    private Sprite m_ExchangeEnableButtonSprite_Unselected = null;  // 未選択の場合の画像

    private List<ExchangerVO> m_SelectList = new List<ExchangerVO>();   // 表示リスト

    private Action m_CallbackContent = null;               // 交換リストのボタンイベントが押されたらコール

    /// <summary>
    /// Set by the row click closure in OnUpdateItem and kept until another row is clicked.
    /// </summary>
    public AccessoryDropExchangeContentCtrl m_SelectedContentCtrl { get; private set; }   //  選択中のコンテンツアイテム
    private Animator m_Animator = null;                                                                                      // アニメーター

    // 素材の情報を集めるのに使う
    private string[] m_ConsumeItemArray = null;  // 消費アイテムリスト
    /// <summary>
    /// Scratch state for IsExchangeMaterial, overwritten on every call.
    /// </summary>
    private int m_MaterialCount = 0;   // 素材数
    private string[] m_MaterialItemSplits = null;   // csvを分割した素材アイテム
    [SerializeField]
    private Animator m_DropExchangeButtonAnimator = null;    //ドロップ交換画面全体のアニメーター

    private bool m_OpenRq = false;                                                                            // オープンリクエストフラグ
    private bool m_CloseRq = false;                                                                           // クローズリクエストフラグ
    /// <summary>
    /// Lets OpenDropEnableButton fire the Open trigger once; Make clears it, while UpdateList
    /// leaves it as it is.
    /// </summary>
    private bool m_IsDispEnableButton = false;                                                                // 交換有効化ボタンを表示しているか
    private ExchangerVO m_SelectedExchangerVO = null;                                        // 選択中のexchangeリスト
    private bool m_IsNotExistExchangeItems = true;    // 魂タイプの交換対象が存在していない場合True
    /// <summary>
    /// 初期に1度だけ呼ばれる処理
    /// </summary>
    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    /**
     * リストの作成
     **/
    public void Make(Action callbackContent, Action exchangeEnableCallBack, ExchangerDisplayType displayType)
    {
        m_CallbackContent = callbackContent;
        // The enable button callback is bound before the empty check, so it is set even when no
        // list is shown.
        m_ExchangeEnableButton.SetOnPointerClickCallback(exchangeEnableCallBack);

        if (SVO.m_ExchangerList == null || this.m_IsNotExistExchangeItems)
        {
            // リストがなかった場合はリストの表示を行わない
            m_InfiniteScroll.gameObject.SetActive(false);
            m_ObjectEmptyList.SetActive(true);
            m_IsDispEnableButton = false;
            return;
        }

        // 交換リストにIDを登録
        CreateExchangeList(displayType);

        m_ObjectEmptyList.SetActive(m_SelectList.Count == 0);
        m_InfiniteScroll.gameObject.SetActive(m_SelectList.Count != 0);

        // ScrollRectへ初期化
        m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_SelectList.Count);
        m_IsDispEnableButton = false;
    }

    /**
     * リストの更新
     **/
    public void UpdateList(ExchangerDisplayType displayType)
    {
        if (SVO.m_ExchangerList == null || this.m_IsNotExistExchangeItems)
        {
            // リストがなかった場合はリストの表示を行わない
            m_InfiniteScroll.gameObject.SetActive(false);
            m_ObjectEmptyList.SetActive(true);
            return;
        }

        CreateExchangeList(displayType);

        m_ObjectEmptyList.SetActive(m_SelectList.Count == 0);
        m_InfiniteScroll.gameObject.SetActive(m_SelectList.Count != 0);

        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_SelectList.Count);
    }

    /**
     * 交換有効化ボタンを表示する.
     **/
    public void OpenDropEnableButton()
    {
        if (m_IsDispEnableButton)
        {
            return;
        }

        m_IsDispEnableButton = true;

        m_DropExchangeButtonAnimator.SetTrigger("Open");
    }

    /// <summary>
    /// リストアイテム更新時
    /// </summary>
    public virtual void OnPostSetupItems()
    {
        // Called by the InfiniteScroll after its items are set up; each call adds one more
        // listener to onUpdateItem.
        m_InfiniteScroll.onUpdateItem.AddListener(this.OnUpdateItem);
    }

    /// <summary>
    /// リストアイテム更新時
    /// </summary>
    public virtual void OnUpdateItem(int itemIndex, GameObject obj)
    {
        AccessoryDropExchangeContentCtrl content = obj.GetComponent<AccessoryDropExchangeContentCtrl>();

        // Pooled objects whose index falls outside the current list are stopped and hidden instead
        // of bound. For example, after the list shrinks from 10 to 6, an object at index 8 is
        // hidden.
        if (itemIndex < 0 || itemIndex >= m_SelectList.Count)
        {
            content.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }

        obj.SetActive(true);

        // The closure records the clicked row and its VO before calling the callback from Make, so
        // that callback can read them through m_SelectedContentCtrl and GetSelectedItemVO.
        content.Init(m_SelectList[itemIndex], (AccessoryDropExchangeContentCtrl ctrl, ExchangerVO selectedItemVO) =>
        {
            m_SelectedContentCtrl = ctrl;
            m_SelectedExchangerVO = selectedItemVO;
            if (m_CallbackContent != null)
            {
                m_CallbackContent();
            }
            return;
        });
    }

    /**
     * 毎フレーム呼ばれる処理
     * オープンリクエスト
     * クローズリクエスト
     **/
    void Update()
    {
        // Requests stay queued across frames until the animator rests in the opposite loop state,
        // so a request made during an animation waits rather than being dropped.
        if (m_OpenRq == true && IsClose() == true)
        {
            Open();
            m_OpenRq = false;
        }

        if (m_CloseRq == true && IsOpen() == true)
        {
            Close();
            m_CloseRq = false;
        }
    }

    /**
     * オープンリクエスト
     **/
    public void OpenRq()
    {
        // The object is activated first so that Update runs and can fire the Open trigger; any
        // pending close request is cancelled.
        gameObject.SetActive(true);
        m_OpenRq = true;
        m_CloseRq = false;
    }

    /**
     * オープン状態か？
     **/
    public bool IsOpen()
    {
        // During a transition neither IsOpen nor IsClose returns true, so queued requests wait for
        // the transition to end.
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }

        // オープンアニメーションをしているか
        if ((m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")))
        {
            return true;
        }

        return false;
    }

    /**
     * オープンする
     **/
    public void Open()
    {
        m_Animator.SetTrigger("Open");
    }

    /**
     * クローズリクエスト
     **/
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    /**
     * クローズ状態か？
     **/
    public bool IsClose()
    {
        // An inactive object counts as closed without the animator being read.
        if (gameObject.activeSelf == false)
        {
            return true;
        }

        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }

        //クローズアニメーションをしているか
        if ((m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")))
        {
            return true;
        }

        return false;
    }

    /**
     * 選択中のアイテムVOを取得する
     **/
    public ExchangerVO GetSelectedItemVO()
    {
        return m_SelectedExchangerVO;
    }

    /**
     * 選択中のアイテムVOを更新する
     **/
    public void UpdateSelectedItemVO(ExchangerVO vo)
    {
        m_SelectedExchangerVO = vo;
    }

    /**
     * クローズする
     **/
    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// 交換有効化ボタンのスプライトを変更する
    /// </summary>
    public void ChangeSpriteDisplayButton(bool enabled)
    {
        m_ExchangeEnableButtonImage.sprite = enabled ? this.m_ExchangeEnableButtonSprite_Selected : this.m_ExchangeEnableButtonSprite_Unselected;
    }

    /// <summary>
    /// 交換リスト作成
    /// </summary>
    private void CreateExchangeList(ExchangerDisplayType displayType)
    {
        m_SelectList.Clear();
        for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
        {
            var item = SVO.m_ExchangerList[i];

            // Only entries whose goods type is sol are listed; all others are skipped before the
            // material check.
            if (item.goods_type != ExchangerVO.GoodsType.sol)
            {
                continue;
            }

            if (!IsAddableIntoList(item, displayType))
            {
                continue;
            }

            m_SelectList.Add(item);
        }
    }

    /**
     * リストに追加してよいかを判別する
     ***/
    private bool IsAddableIntoList(ExchangerVO item, ExchangerDisplayType displayType)
    {
        // With ExchangerDisplayType.All every soul entry is listed; any other display type keeps
        // only the entries the player can pay for.
        if (displayType == ExchangerDisplayType.All)
        {
            return true;
        }

        return IsExchangeMaterial(item.consume_item_info);
    }

    /**
     * 素材を持っていて交換できるかを調べる
     ***/
    private bool IsExchangeMaterial(string consume_item_info)
    {
        // Returns false at the first material the player lacks or holds too few of; for example,
        // needing 3 of an item held 2 times gives 2 < 3 and false. Each entry needs at least three
        // ':'-separated fields, with the id in field 1 and the count in field 2.
        m_ConsumeItemArray = consume_item_info.Split(';');
        m_MaterialCount = m_ConsumeItemArray.Length;

        int targetGameItemIndex = 0;

        for (int i = 0; i < m_MaterialCount; i++)
        {
            m_MaterialItemSplits = m_ConsumeItemArray[i].Split(':');

            // 現在登録されているGameItemのitem_idと一致するか
            bool hasMatch = false;
            // The owned item list is scanned to the end without breaking, so if an id appears more
            // than once, the last matching entry's count is the one compared.
            for (int j = 0; j < SVO.item_list.items.Count; j++)
            {
                if (SVO.item_list.items[j].item_id != m_MaterialItemSplits[1])
                {
                    continue;
                }
                targetGameItemIndex = j;
                hasMatch = true;
            }

            if (hasMatch)
            {
                if (SVO.item_list.items[targetGameItemIndex].cnt < int.Parse(m_MaterialItemSplits[2]))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 魂タイプの交換対象が存在しているかチェック
    /// </summary>
    public void CheckExistsSoulTypeGoodsInExchangeList()
    {
        if(SVO.m_ExchangerList == null)
        {
            this.m_IsNotExistExchangeItems = true;
            return;
        }

        // A null list counts as having no soul-type entries.
        this.m_IsNotExistExchangeItems = !SVO.m_ExchangerList.Exists(exchangeItem => exchangeItem.goods_type == ExchangerVO.GoodsType.sol);
    }
}
