/*
 * Drives the in-game IAP gold shop dialog. Init shows the player's gold, wires the close,
 * commercial-law and settlement buttons, and builds or refreshes an infinite scroll list sized to
 * the server's item list. OnPostSetupItems hooks OnUpdateItem so that each row is switched on and
 * initialised as it is shown. OpenRq and CloseRq fire Animator triggers, play sounds and push or
 * pop the Android back-key handler. Callers poll IsOpen and IsClose to learn when the animation
 * has settled, and Update keeps the list pinned to the top whenever the dialog is not fully open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム内 IAP ショップ
/// </summary>
public class ShopIapListDialogCtrl : BaseDialogCtrl, IInfiniteScrollKoreaSetup, IInfiniteScrollSetup {

    // 1画面に15個

    [SerializeField]
    private InfiniteScrollKorea m_InfiniteScroll;

    [SerializeField]
    private UnityEngine.UI.ScrollRect m_ScrollRect;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private Text m_TextOwnGoldValue;

    [SerializeField]
    private Text m_TextGoldBuy;

    [SerializeField]
    private ButtonCtrl m_ButtonClose;

    [SerializeField]
    private ButtonCtrl m_ButtonCommercialLaw;
    [SerializeField]
    private ButtonCtrl m_ButtonSettlementFund;


    // 閉じられた場合のコールバック
    private System.Action m_CallbackClose;

    // 金貨詳細のコールバック
    // このdialogを非表示（Elementをdestroyされる）ため必要
    private System.Action m_CallbackIapContent;


    // スクロールリストを再生成するか
    private bool m_IsCreateList;

    // ユーザが選択したIAP_ID.
    private int m_PurchaseIapId;

    private bool m_IsPlaySe;

    // =========================================================================
    /// <summary>
    /// 毎フレーム
    /// </summary>
    private void Update () {
        // シーン直接遷移では駄目。
        // ダイアログの遷移の滑らかダイアログ遷移に対応しないと駄目。
        if(!IsOpen())
        {
            // Whenever the dialog is not settled in OpenLoop (closed, opening or mid-transition),
            // scrolling is halted and the content is reset to y = 0, so the next open starts at
            // the top of the list.
            m_ScrollRect.StopMovement();
            var pos = m_ScrollRect.content.anchoredPosition;
            pos.y = 0;
            m_ScrollRect.content.anchoredPosition = pos;
        }
    }

    // =========================================================================
    /// <summary>
    /// 初期化(public関数）
    /// </summary>
    ///
    /// <param name="callbackIapContent"> 金貨詳細
    /// </param>
    public void Init(System.Action callbackIapContent, System.Action callbackClose, System.Action callbackCommercial, System.Action callackSettlement) {
        // Sound effects are switched back on at every Init. SetPlaySe can turn them off
        // afterwards, which affects only the open and close sounds.
        m_IsPlaySe = true;

        // 所有ゴールドの表示
        m_TextOwnGoldValue.text =
            NumberExtension.ToStringNumberDigit(SVO.user_data.gold_coin, 6);

        // 金貨の詳細
        m_CallbackIapContent = callbackIapContent;

        // 閉じられた場合のコールバック.
        m_CallbackClose = callbackClose;

        // ゴールド詳細ボタンのラベル
        m_TextGoldBuy.text = text_mast_Proxy.Get_string("GOLD_BUY_TEXT");

        // 閉じるボタン
        m_ButtonClose.SetOnPointerClickCallback (this.OnClickCloseButton, text_mast_Proxy.Get_string("TEXT_CLOSE"));

        // These clicks are forwarded straight to the caller's callbacks, and the dialog does
        // nothing else with them.
        m_ButtonCommercialLaw.SetOnPointerClickCallback(callbackCommercial, text_mast_Proxy.Get_string("COMMERCIAL_LAW_TEXT"));
        
        // 決済手段
        m_ButtonSettlementFund.SetOnPointerClickCallback(callackSettlement, text_mast_Proxy.Get_string("SATTLEMENT_FUND_LAW_TEXT"));
        
        // 金貨データの取得に失敗
        if(SVO.shop_iap_list == null)
        {
            // Missing data returns before the scroll list is touched, so any rows built earlier
            // are left as they were.
            return;
        }

        if(SVO.shop_iap_list.List == null)
        {
            return;
        }

        // 0件表示にしたい。
        if(SVO.shop_iap_list.List.Count == 0)
        {
            // The empty case still initialises 15 slots. m_IsCreateList stays false, so a later
            // non-empty Init goes through InitForLimited again.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect, 15);
            m_ScrollRect.StopMovement();
            return;
        }

        // リストアイテムのインスタンス
        if(m_IsCreateList)
        {
            // AddressableのLoad
            // 破棄&再生成ができない。
            m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, SVO.shop_iap_list.List.Count, true);
        }
        else
        {
            // The first build sizes the rows to the item count. The flag set next makes every
            // later Init refresh those rows through UpdateList instead.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect, SVO.shop_iap_list.List.Count);
            m_IsCreateList = true;
        }

        m_ScrollRect.StopMovement();
    }

    public void UpdateGold()
    {
        // 所有ゴールドの表示
        m_TextOwnGoldValue.text =
            NumberExtension.ToStringNumberDigit(SVO.user_data.gold_coin, 6);
    }

    /// <summary>
    /// リストを更新する
    /// </summary>
    public void UpdateList()
    {
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, 15, true);
    }

    public void OnPostSetupItems()
    {
        // From here on, every row refresh raised by the scroll view is routed to OnUpdateItem.
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    /// <summary>
    /// UpdateItemイベント発生時に呼び出す関数
    /// </summary>
    /// <param name="itemIndex">アイテムの番号</param>
    /// <param name="obj">更新時のアイテムのオブジェクト</param>
    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        // A negative index means the slot has no entry, so it is hidden instead of initialised.
        if(itemIndex < 0) {
            obj.SetActive(false);
            return;
        }

        // リストボタンをアクティブにして
        obj.SetActive(true);
        var shop_iap_content_ctrl = obj.GetComponent<CaltavexShopIapContentCtrl>();
        // Init receives no index, so the row is not told here which list entry it shows.
        shop_iap_content_ctrl.Init();
    }

    public void OnUpdateItemKorea(int itemIndex, GameObject obj)
    {
    }

    /// <summary>
    /// ユーザが選択したIAP_ID
    /// </summary>
    public int GetSelectedIapId()
    {
        return m_PurchaseIapId;
    }

    /// <summary>
    /// ダイアログ開閉しながらも、強制的に非表示
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetPlaySe(bool isPlaySe)
    {
        m_IsPlaySe = isPlaySe;
    }

    public void OpenRq() {
        // The trigger only starts the animation. IsOpen turns true once the animator has finished
        // transitioning and sits in OpenLoop.
        m_Animator.SetTrigger("Open");

        if(m_IsPlaySe)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(5);
        }

        // Outside additive scenes, earlier back-key handlers are cleared first, so the Android
        // back key reaches only this dialog.
        if(! SVO.m_IsSceneAdditive)
        {
            SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
        }
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickCloseButton);
    }

    public bool IsOpen() {
        // Only layer 0 is checked. Any transition in progress counts as not open, so callers that
        // poll wait for the animation to settle.
        if(m_Animator.IsInTransition(0))
        {
            return false;
        }

        if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }

        return false;
    }

	public void CloseRq() {

        if(m_IsPlaySe)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(6);
        }

        // This pops the handler pushed in OpenRq. Pairing each OpenRq with a CloseRq keeps the
        // back-key stack balanced.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
        m_Animator.SetTrigger("Close");
    }

    public bool IsClose() {
        if(m_Animator.IsInTransition(0))
        {
            return false;
        }

        if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// 閉じるボタンを押下した時の動作
    /// </summary>
    void OnClickCloseButton() {
        // Without a close callback, the button does nothing: no animation and no sound. Closing
        // the dialog is left to the callback.
        if(m_CallbackClose == null)
        {
            return;
        }

        // dialogを閉じる.
        m_CallbackClose();

        // The click sound plays after the callback, whatever m_IsPlaySe is set to.
        SA.m_SoundManagerCtrl.PlayCommonSE(1);
    }
}
