/*
 * Fills one entry of a boost-recovery currency list from a BoostCurrencyItem and routes its tap.
 * Init writes the texts and marks a shortfall. It decides by currency type whether the button is
 * usable, then loads the coin icon asynchronously behind a loading placeholder. Finally it
 * installs a click handler that either opens purchase or hands the entry back through the content
 * callback. Only types "S" and "G" get an icon and a button state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BoostCurrencyItem
{
    /// <summary>
    /// OwnCount is compared against UseCount to decide whether the entry can be paid for.
    /// </summary>
    public int OwnCount;
    public int UseCount;
    public int Amount;
    public string Type;
    public string ItemName;
    public string ItemDescription;
}

public class QuestBoostRecoverContentCtrl : MonoBehaviour
{
    [SerializeField]
    private Image m_ImageIcon;

    [SerializeField]
    private Image m_ImageLoadIcon;

    [SerializeField]
    private Text m_TextItemName;

    [SerializeField]
    private Text m_TextItemDescription;

    [SerializeField]
    private Text m_TextItemOwnParam;

    [SerializeField]
    private Text m_TextItemOwnValue;

    [SerializeField]
    private ButtonCtrl m_ButtonContent;

    [SerializeField]
    private GameObject m_ObjectDisable;

    private Action<QuestBoostRecoverContentCtrl, BoostCurrencyItem> m_CallbackContent;
    private Action m_CallbackPurchaseIap;

    private BoostCurrencyItem m_ItemVo;

    void OnDestroy()
    {
        // Releases the icon sprite reference when the entry is destroyed.
        if (this.m_ImageIcon != null)
        {
            this.m_ImageIcon.sprite = null;
        }
    }

    public void Init(BoostCurrencyItem itemVo, Action<QuestBoostRecoverContentCtrl, BoostCurrencyItem> callbackContent, Action callbackPurchaseIap)
    {
        // The stored item is what the content callback later receives.
        this.m_ItemVo = itemVo;
        this.m_CallbackContent = callbackContent;
        this.m_CallbackPurchaseIap = callbackPurchaseIap;

        this.m_TextItemName.text = itemVo.ItemName;
        this.m_TextItemDescription.text = itemVo.ItemDescription;
        this.m_TextItemOwnParam.text = text_mast_Proxy.Get_string("ACT_RECOVER_DIALOG_OWN_TEXT");
        // The held count is reset to white on each call so a reused entry does not keep an earlier
        // red.
        this.m_TextItemOwnValue.text = this.m_ItemVo.OwnCount.ToStringNumberDigit(6);
        this.m_TextItemOwnValue.color = Color.white;

        // A count below the cost turns the held amount red.
        bool isEnoughRecoverCurrency = this.m_ItemVo.OwnCount >= this.m_ItemVo.UseCount;
        if (!isEnoughRecoverCurrency)
        {
            this.m_TextItemOwnValue.color = Color.red;
        }

        // A silver entry is disabled below the cost; a gold entry stays pressable so it can lead to
        // purchase.
        if (itemVo.Type == "S")
        {
            this.m_ObjectDisable.SetActive(!isEnoughRecoverCurrency);
            this.m_ButtonContent.enabled = isEnoughRecoverCurrency;
        }
        else if (itemVo.Type == "G")
        {
            this.m_ObjectDisable.SetActive(false);
            this.m_ButtonContent.enabled = true;
        }

        // 画像読み込み中はロード中表示に切り替え.
        this.m_ImageIcon.gameObject.SetActive(false);
        this.m_ImageLoadIcon.gameObject.SetActive(true);

        if (itemVo.Type == "G")
        {
            ResourceUtil.LoadItemIconSprite(OutGameConst.gold_coin, (sprite) =>
            {
                // On a failed load the loading icon stays visible and the real icon stays hidden.
                if (sprite == null)
                {
                    return;
                }

                this.m_ImageIcon.sprite = sprite;

                // 画像読み込み終了後は画像表示に切り替え.
                this.m_ImageIcon.gameObject.SetActive(true);
                this.m_ImageLoadIcon.gameObject.SetActive(false);

            }, iconType: string.Empty, isPool: true);
        }
        else if (itemVo.Type == "S")
        {
            ResourceUtil.LoadItemIconSprite(OutGameConst.silver_coin, (sprite) =>
            {
                if (sprite == null)
                {
                    return;
                }

                this.m_ImageIcon.sprite = sprite;

                // 画像読み込み終了後は画像表示に切り替え.
                this.m_ImageIcon.gameObject.SetActive(true);
                this.m_ImageLoadIcon.gameObject.SetActive(false);

            }, iconType: string.Empty, isPool: true);
        }

        this.m_ButtonContent.SetOnPointerClickCallback(() =>
        {
            // A gold entry with none owned goes to purchase; any other tap goes to the content
            // callback, including gold that is held but below UseCount. Example: Type G, OwnCount
            // 3, UseCount 5 calls m_CallbackContent.
            if (itemVo.Type == "G" && itemVo.OwnCount == 0)
            {
                this.m_CallbackPurchaseIap();
            }
            else
            {
                this.m_CallbackContent(this, this.m_ItemVo);
            }
        });
    }

}
