/*
 * Shows an element icon by indexing a sprite list with the element value. On the first Init it
 * also derives a normal color and a dimmed color from the image's current color, which
 * SetDisabledColor then switches between. Init must run before SetDisabledColor, or the colors
 * still hold their initial values, and before SetSize, which does nothing until Init has cached
 * the RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 属性アイコン用。
/// </summary>
public class ElementIconCtrl : MonoBehaviour
{
    [SerializeField]
    Sprite[] m_ElementSprites;  // スプライトリスト

    [SerializeField]
    Image m_Image;  //属性アイコンプレファブ

    RectTransform m_RectTransform;
    [SerializeField]
    float m_DisableColorRate = 0.5f;    // 無効時の色変更レート
    public Color m_OriginalImageColor = new Color(255, 255, 0);
    public Color m_DisabledImageColor = new Color(255, 255, 0);

    #region Public

    /// <summary>
    /// 初期化用
    /// </summary>
    /// <param name="a_Element">属性</param>
    public void Init(Element a_Element)
    {
        // The element's integer value is the index into m_ElementSprites, so the serialized list
        // must be ordered like the Element values and hold one entry for each.
        m_Image.sprite = m_ElementSprites[(int)a_Element];

        if (m_RectTransform == null)
        {
            m_RectTransform = GetComponent<RectTransform>();
        }

        _setColors();
    }

    /// <summary>
    /// 外部から属性アイコンの大きさを変更する
    /// </summary>
    /// <param name="size">変更したいサイズ</param>
    public void SetSize(Vector2 size)
    {
        if (m_RectTransform != null)
        {
            m_RectTransform.sizeDelta = size;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_ElementSprites.Length; ++i)
        {
            m_ElementSprites[i] = null;
        }

        m_Image.sprite = null;
    }

    void _setColors()
    {
        // The colors are derived only while both still equal their initializer value, so later
        // Init calls keep the first result. Example: image color (1,1,1,1) with rate 0.5 gives
        // (1,1,1,1) as the normal color and (0.5,0.5,0.5,1) as the disabled one, with alpha
        // unchanged.
        if (m_OriginalImageColor == new Color(255, 255, 0)
            && m_DisabledImageColor == new Color(255, 255, 0))
        {
            m_OriginalImageColor = _createColorFade(m_Image.color, 1.0f);
            m_DisabledImageColor = _createColorFade(m_Image.color, m_DisableColorRate);
        }
    }

    public void SetDisabledColor(bool _isDisabled)
    {
        m_Image.color = _isDisabled ? m_DisabledImageColor : m_OriginalImageColor;
    }

    Color _createColorFade(Color color, float rate)
    {
        return new Color(color.r * rate, color.g * rate, color.b * rate, color.a);
    }
    #endregion
}
