/*
 * Lays out a character name and its rubi as text whose height grows with the character count.
 * SetNameText sets this instance's text with a font size picked from the full name's length and
 * sizes the layout. It then passes the rubi to the RubiNameText held in m_Rubi, which applies a
 * smaller size from its own length table. Both use the same layout rule: each character takes its
 * font size plus 10 percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class RubiNameText : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private LayoutElement m_LayoutElement;

    [SerializeField]
    private HorizontalLayoutGroup m_HorizontalLayoutGroup;

    [SerializeField]
    private RubiNameText m_Rubi;

    //フォントサイズがいくつで表示するか（名前）
    private static readonly int m_nameCountFiveSize = 96;
    private static readonly int m_nameCountSixSize = 80;
    private static readonly int m_nameCountSevenSize = 70;
    private static readonly int m_nameCountEightSize = 60;

    //フォントサイズがいくつで表示するか（ルビ）
    private static readonly int m_rubiCountFiveSize = 40;
    private static readonly int m_rubiCountSixSize = 32;
    private static readonly int m_rubiCountSevenSize = 28;
    private static readonly int m_rubiCountEightSize = 26;
    private static readonly int m_nameCountNineSize = 40;
    private static readonly int m_rubiCountNineSize = 15;

    public void SetNameText(string fullName, string name, string rubi)
    {
        //オブジェクト名（名前）を設定
        gameObject.name = name;

        // The size comes from fullName, not name, so every part of one full name gets the same
        // size.
        int fontSize = GetNameFontSize(fullName);

        if (!name.IsNullOrNullStringOrEmpty())
        {
            m_Text.text = name;
            m_Text.fontSize = fontSize;
        }

        //文字が増えて行っても大丈夫なようにレイアウトを設定する
        m_LayoutElement.minHeight = fontSize * name.Length + (fontSize * 0.1f * name.Length);
        m_LayoutElement.minWidth = fontSize + (fontSize * 0.1f);
        m_HorizontalLayoutGroup.padding.left = fontSize + (int)(fontSize * 0.1f);

        // The rubi is set on the other instance only when given; otherwise that instance keeps its
        // previous text.
        if (!rubi.IsNullOrNullStringOrEmpty())
        {
            //ルビの文字を設定
            m_Rubi.SetRubiText(fullName, rubi);
        }
    }

    private void SetRubiText(string fullName, string rubi)
    {
        //オブジェクト名（ルビ）を設定
        gameObject.name = rubi;

        //文字を設定
        m_Text.text = rubi;

        // For a 7-character full name this is 28, so a 3-character rubi gets min height 84 + 8.4 =
        // 92.4 and min width 30.8.
        int fontSize = GetRubiFontSize(fullName);

        m_Text.fontSize = fontSize;

        //文字が増えて行っても大丈夫なようにレイアウトを設定する
        m_LayoutElement.minHeight = fontSize * rubi.Length + (fontSize * 0.1f * rubi.Length);
        m_LayoutElement.minWidth = fontSize + (fontSize * 0.1f);
    }

    /// <summary>
    /// fullNameの文字数により名前のフォントサイズを変更する
    /// </summary>
    /// <returns>fullName文字数にあったフォントsize</returns>
    /// <param name="str">full name</param>
    private int GetNameFontSize(string str)
    {
        // Full names under 11 characters use 50 and longer ones 35; for example a 12-character
        // name gets 35.
        if (str.Length < 11)
        {
            return 50;
        }

		return 35;
    }

    /// <summary>
    /// fullNameの文字数によりルビのフォントサイズを変更する
    /// </summary>
    /// <returns>fullName文字数にあったフォントsize</returns>
    /// <param name="str">full name</param>
    private int GetRubiFontSize(string str)
    {
        //文字数が五文字の場合
        if (str.Length <= 5)
        {
            // Lengths up to 5 give 40, lengths 6 to 8 step down to 32, 28 and 26, and 9 or more
            // drop to 15.
            return m_rubiCountFiveSize;
        }
        //文字数が六文字の場合
        else if (str.Length == 6)
        {
            return m_rubiCountSixSize;
        }
        //文字数が七文字の場合
        else if (str.Length == 7)
        {
            return m_rubiCountSevenSize;
        }
        //文字数が八文字の場合
        else if (str.Length == 8)
        {
            return m_rubiCountEightSize;
        }

        //文字数が九文字以上の場合
        return m_rubiCountNineSize;
    }
}
