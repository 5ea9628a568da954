/*
 * Edge-positioned button that passes its clicks to one registered action and swaps its sprite
 * between the normal image and the AR camera image. Its placement, including the shift while
 * system buttons show, comes from CharacterViewEdgeUIBase.
 */
using System;
using UnityEngine;

/// <summary>
/// ARカメラ切り替えボタンの移動・回転
/// </summary>
public class CharacterViewARButtonCtrl : CharacterViewEdgeUIBase
{
    [SerializeField, Tooltip("ARカメラ切り替えボタン")]
    private ButtonCtrl m_ARButton;
    [SerializeField, Tooltip("ARカメラ切り替えボタンの画像 0:通常 1:ARカメラ中")]
    private Sprite[] m_ARModeSprites = new Sprite[2];

    /// <summary>
    /// ARカメラ切り替えボタンに登録
    /// </summary>
    public void SetARButtonCallback(Action callback)
    {
        m_ARButton.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// ARカメラ中かでボタンの画像を切り替える
    /// </summary>
    public void SetARMode(bool isARMode)
    {
        m_ARButton.SetImageSprite(m_ARModeSprites[isARMode ? 1 : 0]);
    }
}
