/*
 * One size button: shows the label it is given and runs the given callback on click, with the
 * press color change turned off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダメージサイズを切り替える為の部品
/// </summary>
public class SettingDamageSizeElement : MonoBehaviour
{
    /// <summary>
    /// サイズ表示テキスト
    /// </summary>
    [SerializeField]
    private Text m_SizeText = null;

    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(string text, Action callback)
    {
        m_SizeText.text = text;

        m_ButtonCtrl.enableDownUpChangeColor = false;
        m_ButtonCtrl.SetOnPointerClickCallback(callback);
    }
}
