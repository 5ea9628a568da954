/*
 * Edge-positioned button for switching between the front and back device cameras. It forwards
 * clicks to one action and can hide itself entirely.
 */
using System;
using UnityEngine;

/// <summary>
/// 端末カメラ（前面・背面）切り替えボタンの移動・回転
/// </summary>
public class CharacterViewDeviceCameraSwitchButtonCtrl : CharacterViewEdgeUIBase
{
    [SerializeField, Tooltip("端末カメラ切り替えボタン")]
    private ButtonCtrl m_SwitchButton;

    /// <summary>
    /// 端末カメラ切り替えボタンに登録
    /// </summary>
    public void SetCallback(Action callback)
    {
        m_SwitchButton.SetOnPointerClickCallback(callback, null);
    }

    public void SetActive(bool isActive)
    {
        // Deactivating the object also stops its MonoBehaviour updates.
        gameObject.SetActive(isActive);
    }
}
