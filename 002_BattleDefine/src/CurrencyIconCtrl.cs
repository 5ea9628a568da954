/*
 * Loads an item icon sprite for a currency type into an Image, resizes it to a square and then
 * notifies the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CurrencyIconCtrl : MonoBehaviour
{
    [SerializeField] private Image m_Image;

    private Action m_LoadCompletedCallback;

    private void OnDestroy()
    {
        m_Image.sprite = null;
    }

    /// <summary>
    /// 初期化
    /// 指定のサイズ・位置に修正して使用してください
    /// </summary>
    /// <param name="a_CurrencyType">通貨タイプ</param>
    /// <param name="a_IconSize">アイコンサイズ</param>
    /// <param name="a_callback">読込完了時のコールバック</param>
    public void Init(string a_CurrencyType, float a_IconSize = 83.0f, Action a_callback = null)
    {
        m_LoadCompletedCallback = a_callback;
        // The lambda reads m_LoadCompletedCallback when the load finishes, so a second Init before
        // then replaces the callback for both loads.
        ResourceUtil.LoadItemIconSprite(a_CurrencyType, (sp) =>
        {
            if (sp != null)
            {
                m_Image.sprite = sp;
            }
            // A null sprite keeps the old one, but the size and callback still apply. The default
            // of 83 gives an 83 by 83 sizeDelta.
            m_Image.rectTransform.sizeDelta = new Vector2(a_IconSize, a_IconSize);
            if(m_LoadCompletedCallback != null)
            {
                m_LoadCompletedCallback();
            }
        });
    }
}
