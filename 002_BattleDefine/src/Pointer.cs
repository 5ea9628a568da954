/*
 * A single page dot that swaps its Image between an active and an inactive sprite. Pager calls
 * SetActive on the current page's dot and SetInActive on every other dot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// googlePlayの購入画面みたいなページングに使用するオブジェクト
/// </summary>
public class Pointer : MonoBehaviour
{
    [SerializeField]
    private Sprite      m_ActiveSprite     = null;  //!< アクティブ時に表示するスプライト
    [SerializeField]
    private Sprite      m_InActiveSprite   = null;  //!< 非アクティブ時に表示するスプライト
    [SerializeField]
    private Image       m_Image            = null;  //!< 操作対象になるボタン用Image

    /// <summary>
    /// ActiveStateになるのです
    /// </summary>
    public void SetActive()
    {
        m_Image.sprite = m_ActiveSprite;
    }

    /// <summary>
    /// InActiveStateになるのです
    /// </summary>
    public void SetInActive()
    {
        m_Image.sprite = m_InActiveSprite;
    }
}
