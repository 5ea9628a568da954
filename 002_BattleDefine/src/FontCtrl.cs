/*
 * Replaces the Text's font at Awake with the font the font manager returns for the serialized
 * type. If the manager does not exist yet, the font set in the editor stays.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フォントセットが出来るように、ラッパーにする
/// </summary>
[RequireComponent(typeof(Text))]
public class FontCtrl : MonoBehaviour
{
    [SerializeField] Text m_Text;
    [SerializeField] FontManager.TYPE m_Type;
    #region Public API

    public FontManager.TYPE FontType { get { return m_Type; } }

    #endregion

    #region MonoBehaviour
    void Awake()
    {
        if (SA.m_FontManager != null)
        {
            m_Text.font = SA.m_FontManager.GetFont(m_Type);
        }
    }
    #endregion
}
