/*
 * Runs the tutorial guide window. Open sizes the window to the text, activates one character
 * object and at most one extra image with its caption, and sets the text. It also restarts the
 * auto-close timer and triggers the open animation only when the window is not already open.
 * Update advances the timer while the window is open and calls Close once displayTime has passed,
 * as long as displayTime is above zero. Open and Close share m_IsOpened, so each open and close
 * sound and animator trigger fires once per change of state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルの時表示される説明ウィンドウを振る舞い操る.
/// </summary>
public class TutorialGuideWindowCtrl : MonoBehaviour
{
    /// <summary>
    /// 説明ウィンドウ１行だけしかないときのサイズ.
    /// </summary>
    private static readonly float WINDOW_SIZE_LINE_1 = 110f;

    /// <summary>
    /// 説明ウィンドウ4行あるときのサイズ.
    /// </summary>
    private static readonly float WINDOW_SIZE_LINE_4 = 132.5f + 120f;

    /// <summary>
    /// 説明ウィンドウの行増えるときのサイズの増やし方.
    /// </summary>
    private static readonly float WINDOW_DELTA_SIZE_ONCE_LINE = (WINDOW_SIZE_LINE_4 - WINDOW_SIZE_LINE_1) / 3;

    /// <summary>
    /// gamemain.prefabで配置された「このボタン」のアンカーを原点とした座標。.
    /// </summary>
    public static readonly Vector2 ANCHOR_BUTTON_CENTER_WHEN_OF_COORDINATE = new Vector2(-100, 655);

    /// <summary>
    /// 説明ウィンドウのテキストの表示最大幅
    /// </summary>
    private static readonly int MAX_LENGTH_DISPLAYABLE_NORMAL = 16;

    /// <summary>
    /// 1文字あたりの拡張幅
    /// </summary>
    private static readonly float WINDOW_EXTENDED_VALUE = 35f;

    /// <summary>
    /// ウィンドウのX軸のデフォルト値
    /// </summary>
    private static readonly float WINDOW_X_AXIS_DEFAULT_VALUE = 714;

    /// <summary>
    /// ガイド画面に表示するキャラ.
    /// </summary>
    public enum Chara
    {
        /// <summary>
        /// Each value is the index of the matching object in m_CharaList, and Open activates only
        /// that one.
        /// </summary>
        C00570 = 0,
        C01630,
        C00010,
        C02350,
        C01000,
    };

    /// <summary>
    /// ガイド画面内に追加で表示する画像一覧
    /// </summary>
    public enum AddImage
    {
        /// <summary>
        /// Values index m_AddImageList directly. None is 0, so Open never shows element 0 of that
        /// list, and AttackButton uses element 1.
        /// </summary>
        None = 0,
        AttackButton,
    }

    [SerializeField]
    private Text m_GuideText;       // text_guide

    [SerializeField]
    private Text m_GuideAddText;    // text_guide

    [SerializeField]
    private GameObject[] m_CharaList;    // チュートリアルでの会話に登場するキャラ.

    [SerializeField]
    private GameObject[] m_AddImageList;    // 追加で表示する画像一覧

    [SerializeField]
    private RectTransform m_Window;     // 説明ウィンドウそのもの.

    [SerializeField]
    private Animator m_WindowAnimator;     // 説明ウィンドウのアニメータ.

    [SerializeField]
    private CanvasGroup m_WindowCanvasGroup;     // 説明ウィンドウのキャンバスグループ.

    private float m_ElapsedTime;    // 説明ウィンドウ表示し始めてからの経過時間.

    private float m_EndTime;    // この時間が経過したら、説明ウィンドウを小さくて、消える。 負の場合、消えない.

    private bool m_IsOpened;    // 説明ウィンドウ表示中かどうか.

    /// <summary>
    /// 説明ウィンドウがオープン中かどうか.
    /// </summary>
    public bool IsOpened { get { return m_IsOpened; } }

    /// <summary>
    /// 説明ウィンドウを開く.
    /// </summary>
    /// <param name="text">表示されるテキスト</param>
    /// <param name="displayTime">何秒後に自動的に、消えて、下がって行くか。0のとき、自動的に、消えて、下がって行く機能が無効中。</param>
    public void Open(string text, Chara chara, AddImage addImage, string addText, float displayTime, bool isExtend = false)
    {
        AdjustWindow(text, isExtend);

        for (int i = 0; i < m_CharaList.Length; i++)
        {
            m_CharaList[i].SetActive(i == (int)chara);
        }

        m_GuideAddText.gameObject.SetActive(false);

        // 追加で表示する画像を出すか判定し、決まっているテキストと画像を出す.
        for (int i = 0; i < m_AddImageList.Length; i++)
        {
            // At most one extra image is activated. The loop stops at the match, so any entries
            // after it keep their previous active state.
            var isDisplay = (addImage != AddImage.None && (int)addImage == i);
            m_AddImageList[i].SetActive(isDisplay);

            // 追加画像を表示に設定した場合は、後続の処理はスキップする.
            if (isDisplay)
            {
                m_GuideAddText.text = addText;
                m_GuideAddText.gameObject.SetActive(true);
                break;
            }
        }

        // Literal backslash-n sequences in the text become real line breaks, matching the two
        // separators that AdjustWindow splits on.
        m_GuideText.text = text.Replace (@"\n", "\n");
        // The timer restarts on every call, so calling Open while the window is already open
        // extends the display without replaying the open animation.
        m_ElapsedTime = 0;
        m_EndTime = displayTime;

        if (!m_IsOpened)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN); // 説明ウィンドウを開くSE.
            m_WindowAnimator.SetTrigger("Open");
            m_IsOpened = true;
        }
    }

    /// <summary>
    /// 説明ウィンドウを閉じる.
    /// </summary>
    public void Close()
    {
        if (m_IsOpened)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE); // 説明ウィンドウを閉じるSE.
            m_WindowAnimator.SetTrigger("Close");
            m_IsOpened = false;
        }
    }

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // The timer only advances while the window is open. With a displayTime of 0 or less, the
        // window stays until Close is called.
        if (m_EndTime > 0 && m_IsOpened)
        {
            // m_EndTimeで何秒後に自動的に、消えて、下がって行くか。0,負の場合、自動的に、消えて、下がって行く機能が無効。

            m_ElapsedTime += Time.deltaTime;
            if (m_ElapsedTime >= m_EndTime)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// ウィンドウの縦・横幅調整
    /// </summary>
    /// <param name="text">文言</param>
    private void AdjustWindow(string text, bool isExtend)
    {
        // 表示行数の計算  敵が、～ \n ～ のように改行している場合をケアする.
        string[] convertedTextArray = text.Split(new string[] { "\n", @"\n" }, System.StringSplitOptions.None);
        int lineNum = convertedTextArray.Length;
        
        //改行文字で終わる場合、0文字の文字列を含むため除いておく.
        if (convertedTextArray.Length > 0 && string.IsNullOrEmpty(convertedTextArray[convertedTextArray.Length - 1]))
        {
            // A text ending in a line break yields an empty last element, which is not counted. An
            // empty text yields a single empty element, so lineNum becomes 0.
            lineNum = convertedTextArray.Length - 1;
        }
        
        Vector2 size = m_Window.sizeDelta;
        // Each extra line adds (252.5 - 110) / 3 = 47.5. One line gives 110, two give 157.5, four
        // give 252.5, and zero lines give 62.5.
        size.y = WINDOW_SIZE_LINE_1 + ((lineNum - 1) * WINDOW_DELTA_SIZE_ONCE_LINE);
                
        //ウィンドウ幅拡張しないなら、ここまで.
        size.x = WINDOW_X_AXIS_DEFAULT_VALUE;
        if (!isExtend) {
            m_Window.sizeDelta = size;
            return;
        }
        
        // ウィンドウ幅の数値入力.
        int maxLength = 0;
        // Only lines longer than 16 characters are considered, so maxLength stays 0 when none
        // exceeds the limit and the width stays 714.
        for (int lineCnt = 0; lineCnt < convertedTextArray.Length; lineCnt++)
        {
            if (convertedTextArray[lineCnt].Length > MAX_LENGTH_DISPLAYABLE_NORMAL
                && maxLength < convertedTextArray[lineCnt].Length)
            {
                //最大行長更新.
                maxLength = convertedTextArray[lineCnt].Length;
            }
        }
        
        //最大行として表示可能な文字数を超えていたら、幅拡張.
        if (maxLength > MAX_LENGTH_DISPLAYABLE_NORMAL)
        {
            // Example: a longest line of 20 characters widens 714 to 714 + 35 * (20 - 16) = 854.
            size.x = size.x + (WINDOW_EXTENDED_VALUE * (maxLength - MAX_LENGTH_DISPLAYABLE_NORMAL));
        }
        m_Window.sizeDelta = size;
    }
    
    public void SetWindowPosition(Vector3 pos)
    {
        m_Window.transform.localPosition = pos;
    }

    /// <summary>
    /// Turns off pointer-event blocking on the window's CanvasGroup so clicks pass through to UI
    /// behind it, or turns it back on.
    /// </summary>
    public void SetBlocksRaycasts(bool isBlock)
    {
        m_WindowCanvasGroup.blocksRaycasts = isBlock;
    }
}
