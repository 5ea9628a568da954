/*
 * Reveals a message one character per timer tick, passing each piece to a callback and calling a
 * finish callback after the last one. Start schedules UpdateMessage to repeat every
 * OutGameConst.messageCaptionSpeed seconds. Setup loads a message and starts playback, but nothing
 * is emitted until SetCallback has supplied both callbacks. Each character inside a rich-text tag
 * pair is sent wrapped in the full opening and closing tags, so the partial text stays valid
 * markup; the tag characters themselves are not sent.
 */
using UnityEngine;
using System;

public class MessageCaption : MonoBehaviour
{
    private Action<string> m_Callback;
    private Action m_FinishCallback;
    private char[] m_Captions;
    private int m_MessageCount;
    private string m_StartChangeType = string.Empty;
    private string m_EndChangeType = string.Empty;
    private bool m_IsChangeColor;
    private int m_SkipCount;

    public bool isPlay { private set; get; }

    void Start()
    {
        InvokeRepeating("UpdateMessage", 0f, OutGameConst.messageCaptionSpeed );
    }

    public void SetCallback(Action<string> callback, Action finishCallback)
    {
        m_Callback = callback;
        m_FinishCallback = finishCallback;
    }

    public void Setup(string message)
    {
        m_Captions = message.ToCharArray();
        // Colour state is reset here, so a caption skipped in the middle of a tag
        // does not carry m_IsChangeColor and the tag strings into the next message.
        m_IsChangeColor = false;
        m_StartChangeType = string.Empty;
        m_EndChangeType = string.Empty;
        m_SkipCount = 0;
        isPlay = true;
        m_MessageCount = 0;
    }

    public void SkipCaption()
    {
        // Stops playback without calling the finish callback.
        isPlay = false;
        m_MessageCount = 0;
    }

    void UpdateMessage()
    {
        if (isPlay == false)
        {
            return;
        }

        if (m_Callback == null)
        {
            return;
        }

        if (m_FinishCallback == null)
        {
            return;
        }

        if (m_Captions.Length == 0)
        {//文字数が0個の時は終了
            isPlay = false;
            m_FinishCallback();
            return;
        }

        m_Callback(AnalysisMessage());
        m_MessageCount++;

        if (m_Captions.Length <= m_MessageCount)
        {//文字数を上回ったら終了
            isPlay = false;
            m_FinishCallback();
        }
    }

    private string AnalysisMessage()
    {
        // 最終文字の場合は、既存処理させる必要がない
        if (m_MessageCount + 1 == m_Captions.Length)
        {
            // Returning here also keeps the lookahead at m_MessageCount + 1 below inside the
            // array.
            return m_Captions[m_MessageCount].ToString();
        }

        if (m_Captions[m_MessageCount] != '<' && m_IsChangeColor == false)//カラーチェンジの途中ではない
        {
            return m_Captions[m_MessageCount].ToString();
        }

        if (m_Captions[m_MessageCount] == '<' && m_IsChangeColor == true && m_Captions[m_MessageCount + 1] == '/')
        {//色変更を終了しなければならないタイミングだった
            // Trace for "a<color=red>b</color>": the closing '<' is at index 13. Adding
            // "color".Length + 2 = 7 lands on the final '>' at 20, and the increment in
            // UpdateMessage then steps to 21, the message length, which finishes playback.
            m_MessageCount += m_EndChangeType.Length + 2;
            m_SkipCount = 0;
            m_StartChangeType = string.Empty;
            m_EndChangeType = string.Empty;
            m_IsChangeColor = false;
            return string.Empty;
        }

        if (m_IsChangeColor == false)
        {//新しく色変更ならば、文字を取る
            m_IsChangeColor = true;
            MakeChangeType();
            // In the same example, MakeChangeType counts the 11 characters of <color=red>, so the
            // index moves from 1 to 12, the 'b'. m_SkipCount must start at 0 for this to land
            // correctly.
            m_MessageCount += m_SkipCount;
        }

        return "<" + m_StartChangeType + ">" + m_Captions[m_MessageCount].ToString() + "</" + m_EndChangeType + ">";
    }

    private void MakeChangeType()
    {
        // Only the text before '=' is copied into the closing tag, so color=red opens as
        // <color=red> and closes as </color>.
        bool isEndContinue = true;
        for (int i = m_MessageCount; i < m_Captions.Length; i++)
        {
            if (m_Captions[i] == '<')
            {//タグ開始文字のチェック
                m_SkipCount++;
                continue;
            }

            if (m_Captions[i] == '>')
            {//タグ終了文字のチェック
                m_SkipCount++;
                break;
            }

            if (m_Captions[i] == '=')
            {//終了タグに含める範囲の判定
                isEndContinue = false;
            }
            m_StartChangeType += m_Captions[i];
            if (isEndContinue)
            {
                m_EndChangeType += m_Captions[i];
            }

            m_SkipCount++;
        }
    }
}
