using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナス画面全体にかぶせるボタン
/// </summary>
public class LoginBonusScreenButtonCtrl : MonoBehaviour
{
    /// <summary>
    /// ボタンの背景
    /// </summary>
    [SerializeField]
    private Image m_ScreenBg = null;

    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ScreenButton = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Action action)
    {
        // Makes the background image receive raycasts, so a tap anywhere on the screen reaches the
        // button.
        m_ScreenBg.raycastTarget = true;
        m_ScreenButton.SetOnPointerClickCallback(action);
    }
}
