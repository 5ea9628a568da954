/*
 * Shows a currency icon and an amount. A sprite passed in is used first; otherwise the icon comes
 * from m_IconArry at the currency index converted from the button type. After the text is set, the
 * layout element is enabled only when the text's preferred width is at least the element's
 * preferred width.
 */
using UnityEngine.UI;
using UnityEngine;

public class MoneyDisplayCtrl : MonoBehaviour
{
    [SerializeField] private Image m_MoneyIcon;
    [SerializeField] private Text m_MoneyText;
    [SerializeField] private LayoutElement m_MoneyTextLayoutElement;

    [SerializeField] private Sprite[] m_IconArry;

    public void Init(GachaButtonType a_GachaButtonType, string a_MoneyText, Sprite currencyIcon = null)
    {
        var moneyIndex = GachaFunctionPresenter.ConvertGachaButtonTypeIntoCurrencyType(a_GachaButtonType);
        if (currencyIcon != null)
        {
            m_MoneyIcon.sprite = currencyIcon;
        }
        else
        {
            m_MoneyIcon.sprite = m_IconArry[(int)moneyIndex];
        }
        m_MoneyText.text = a_MoneyText;

        bool canLayoutChange = m_MoneyText.preferredWidth >= m_MoneyTextLayoutElement.preferredWidth;
        m_MoneyTextLayoutElement.enabled = canLayoutChange;
    }
}
