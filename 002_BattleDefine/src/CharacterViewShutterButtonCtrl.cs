/*
 * Edge-positioned shutter button whose clicks are forwarded to one registered action. Its
 * placement comes from CharacterViewEdgeUIBase.
 */
using System;
using UnityEngine;

/// <summary>
/// 撮影ボタンの移動・回転
/// </summary>
public class CharacterViewShutterButtonCtrl : CharacterViewEdgeUIBase
{
    [SerializeField, Tooltip("撮影ボタン")]
    private ButtonCtrl m_ShutterButton;

    /// <summary>
    /// 撮影ボタンに登録
    /// </summary>
    public void SetCallback(Action callback)
    {
        m_ShutterButton.SetOnPointerClickCallback(callback, null);
    }
}
