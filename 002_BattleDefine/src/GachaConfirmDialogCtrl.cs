/*
 * Fills a purchase confirmation dialog with the currency amounts before and after, the spin count
 * and the cancel label, and wires a button that opens a web view; SetDisplay does all of this in
 * one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaConfirmDialogCtrl : StandardDialogCtrl
{
    [SerializeField]
    private MoneyDisplayCtrl m_BeforeMoneyDisplay;
    [SerializeField]
    private MoneyDisplayCtrl m_AfterMoneyDisplay;
    [SerializeField]
    private Text GachaCountText;

    [SerializeField]
    private ButtonCtrl m_ButtonCommercialLaw;

    public void SetDisplay(GachaButtonType a_GachaButtonType, string a_BeforeMoneyText, string a_AfterMoneyText,
                           int a_GachaCount, Sprite currencyIcon = null)
    {
        m_BeforeMoneyDisplay.Init(a_GachaButtonType, a_BeforeMoneyText, currencyIcon);
        m_AfterMoneyDisplay.Init(a_GachaButtonType, a_AfterMoneyText, currencyIcon);

        // The fetched text is used as a format string that receives a_GachaCount as its only
        // argument.
        GachaCountText.text = string.Format(text_mast_Proxy.Get_string("GACHA_SPIN_CHECK"), a_GachaCount);
        m_CancellButton.SetTitle(text_mast_Proxy.Get_string("TEXT_NO"));
        m_ButtonCommercialLaw.SetOnPointerClickCallback(()=>{
            SA.m_CommonMenuCtrl.LoadCommonWebView("tokusho_ho_android");
        }, text_mast_Proxy.Get_string("COMMERCIAL_LAW_TEXT"));

    }
}
