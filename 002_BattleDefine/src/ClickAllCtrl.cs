/*
 * Forwards UI pointer clicks on its GameObject to a single callback set through
 * SetOnPointerClickCallback. A later call replaces the earlier callback.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 触ったどこでもボタン
/// </summary>
public class ClickAllCtrl : MonoBehaviour , IPointerClickHandler
{
    private Action m_OnPointerClickCallback;

    /// <summary>
    /// コールバック処理セットアップ
    /// </summary>
    /// <param name="a_OnPointerClickCallback"></param>
    public void SetOnPointerClickCallback(Action a_OnPointerClickCallback)
    {
        this.m_OnPointerClickCallback = a_OnPointerClickCallback;
    }

    /// <summary>
    /// クリック時処理
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // With no callback registered, the click is ignored.
        if (this.m_OnPointerClickCallback != null)
        {
            this.m_OnPointerClickCallback();
        }
    }
}
