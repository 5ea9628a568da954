// Stand-in for UnityEngine.UI.Text (Unity UI): text, font, size, colour and alignment held as values; the preferred size is worked out from the characters, nothing is rendered.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds a label's text and style, marking the mesh dirty on each real change, and measures
    /// preferred size from the characters rather than from font glyphs as Unity does: a character
    /// at or above U+1100 counts the font size, any other half, so "ab" at 14 is 14 wide; height is
    /// lines times font size, after rich-text tags are removed.
    /// </summary>
    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;
        private Font m_Font;
        private int m_FontSize = 14;
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private bool m_RichText = true;

        public Text()
        {
            color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v)
                    return;
                m_Text = v;
                SetVerticesDirty();
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value)
                    return;
                m_Font = value;
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                    return;
                m_FontSize = value;
                SetVerticesDirty();
            }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set
            {
                if (m_Alignment == value)
                    return;
                m_Alignment = value;
                SetVerticesDirty();
            }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set
            {
                if (m_RichText == value)
                    return;
                m_RichText = value;
                SetVerticesDirty();
            }
        }

        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;

        // Called when the font's glyph texture was rebuilt: the text's mesh is made again.
        public void FontTextureChanged()
        {
            SetVerticesDirty();
        }

        // Width of the longest line: a full-width character takes the font size, any other half of it.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in Lines())
                {
                    float w = 0f;
                    foreach (char ch in line)
                        w += ch >= '\u1100' ? m_FontSize : m_FontSize * 0.5f;
                    if (w > widest)
                        widest = w;
                }
                return widest;
            }
        }

        // One font size per line.
        public virtual float preferredHeight
        {
            get { return m_Text.Length == 0 ? 0f : Lines().Length * (float)m_FontSize; }
        }

        private static readonly Regex s_Tag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        private string[] Lines()
        {
            string shown = m_RichText ? s_Tag.Replace(m_Text, string.Empty) : m_Text;
            return shown.Split('\n');
        }
    }
}
