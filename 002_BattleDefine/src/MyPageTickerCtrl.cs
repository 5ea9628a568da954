/*
 * Fading news ticker that scrolls marquee messages from SVO.mypageDataVo.marqueeDatas right to
 * left across m_Back, using two text slots in turn. Update always advances the CanvasGroup fade,
 * and does nothing more while paused. The first unpaused frame with no width yet snapshots the
 * message list and loads the first one or two messages. Scrolling then needs full alpha and
 * StartScroll's 2 s delay to have passed. The display type cycles One, OneToTwo, Two, TwoToOne:
 * once a slot has moved past part of its width the other slot starts moving, and once a slot
 * leaves completely it takes the next message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MyPageTickerCtrl : MonoBehaviour
{
    public enum TickerDisplayType
    {
        One, //１つが流れてる
        OneToTwo, //１つが流れてる途中で次のが流れる
        Two, //２は流れてる
        TwoToOne, //１に戻る途中！
    }

    /// <summary>
    /// At 4 per second, a full fade from 0 to 1 takes about 0.25 s.
    /// </summary>
    private const float FADE_PER_SEC = 4f;
    /// <summary>
    /// Anchored x units moved per second by each moving text slot.
    /// </summary>
    private const float MOVE_PER_SEC = 100f;

    [SerializeField]
    public RectTransform m_Back;
    [SerializeField]
    private RectTransform[] m_TextRectTransform;
    [SerializeField]
    private Text[] m_Texts;
    [SerializeField]
    public GameObject m_TestButton;
    [SerializeField]
    public bool m_IsSample;
    [SerializeField]
    private Image m_TickerBGImage;
    [SerializeField]
    private Image m_IPhoneXTickerBGImage;


    private CanvasGroup m_CanvasGroup;

    private float m_alpha = 1;

    private bool m_OpenRq;

    private bool m_CloseRq;

    /// <summary>
    /// Width of m_Back, captured lazily; 0 means setup has not run yet, which triggers the setup
    /// block in Update.
    /// </summary>
    private float m_Width;

    private bool m_IsStartScroll;

    /// <summary>
    /// False until the first AddMessage. That first call places its slot at x 0; every later call
    /// places its slot at 3.5/4.5 of the back width.
    /// </summary>
    private bool m_IsInitialize;

    /// <summary>
    /// One position per text slot, with indexes matching m_Texts and m_TextRectTransform.
    /// </summary>
    private Vector3[] m_Positions = new Vector3[2];

    /// <summary>
    /// Index in shown_marquee_list of the most recently loaded message; it wraps to 0 at the list
    /// count.
    /// </summary>
    private int m_MessageDisplayCount;

    private TickerDisplayType m_TickerDisplayType;

    /// <summary>
    /// Starts paused, so Pause(false) is required before setup or scrolling happens.
    /// </summary>
    private bool m_isPause = true;

    /// <summary>
    /// Divisor of slot 0's width that sets how far it must scroll before slot 1 starts; 5 for short
    /// text, 3 otherwise.
    /// </summary>
    private float m_TextSizeRatioOne;

    private float m_TextSizeRatioTwo;

    // 表示されてる配列
    private List<MarqueeData> shown_marquee_list = new List<MarqueeData>();

    void Awake()
    {
        m_CanvasGroup = this.GetComponent<CanvasGroup>();
        // Raycasts stay blocked only in sample mode; otherwise the test button is destroyed and
        // the ticker lets pointer events through.
        m_CanvasGroup.blocksRaycasts = true;
        m_CanvasGroup.alpha          = m_alpha;
        if (!m_IsSample)
        {
            Destroy(m_TestButton);
            m_CanvasGroup.blocksRaycasts = false;
        }

        // Exactly one of the two backgrounds is enabled; here it is the normal one.
        SetEnabledTickerBG(true);
    }

    void Update()
    {
        if (m_OpenRq)
        {
            m_alpha += FADE_PER_SEC * Time.smoothDeltaTime;
            if (m_alpha >= 1)
            {
                m_alpha = 1;
                m_OpenRq = false;
            }
        }
        if(m_CloseRq)
        {
            m_alpha -= FADE_PER_SEC * Time.smoothDeltaTime;
            if(m_alpha <= 0)
            {
                m_alpha = 0;
                m_CloseRq = false;
            }
        }
        // Alpha is applied before the pause check, so fades keep running while scrolling is
        // paused.
        m_CanvasGroup.alpha = m_alpha;



        if(m_isPause)
        {
            return;
        }

        if (m_Width <= 0)
        {
            m_Width = m_Back.rect.width;
            shown_marquee_list.Clear();
            // Clears both texts, but only if the ticker is already fully open; otherwise
            // SetMessage returns without changing them.
            this.SetMessage(string.Empty);
            for (int i = 0; i < SVO.mypageDataVo.marqueeDatas.Count; i++)
            {
                shown_marquee_list.Add(SVO.mypageDataVo.marqueeDatas[i]);
            }

            m_MessageDisplayCount = 0;
            // Example with three messages: slot 0 gets index 0, slot 1 gets index 1, and the
            // counter ends at 1. With one message only slot 0 is loaded and the counter stays 0.
            if (shown_marquee_list.Count > 0)
            {
                this.AddMessage(shown_marquee_list[m_MessageDisplayCount].message, 0);
                if (shown_marquee_list.Count > 1)
                {
                    m_MessageDisplayCount++;
                    this.AddMessage(shown_marquee_list[m_MessageDisplayCount].message, 1);
                }
            }
            // Setup takes a whole frame, and scrolling begins on a later one.
            return;
        }
        else if (!IsOpen())
        {
            return;
        }

        //スクロール開始
        if (!m_IsStartScroll)
        {
            return;
        }

        //お知らせが一つの場合はスクロールしない
        if (shown_marquee_list.Count <= 1)
        {
            // A single message, or none, stays still while its text is narrower than the back.
            if (m_TextRectTransform[0].rect.width < m_Back.rect.width)
            {
                return;
            }
        }

        switch (m_TickerDisplayType)
        {
            // Each state moves only the slots meant to be visible, so the other slot's text stays
            // parked.
            case TickerDisplayType.One:
                m_Positions[0].x -= MOVE_PER_SEC * Time.smoothDeltaTime;
                m_TextRectTransform[0].anchoredPosition = m_Positions[0];
                break;
            case TickerDisplayType.OneToTwo:
                m_Positions[0].x -= MOVE_PER_SEC * Time.smoothDeltaTime;
                m_Positions[1].x -= MOVE_PER_SEC * Time.smoothDeltaTime;
                m_TextRectTransform[0].anchoredPosition = m_Positions[0];
                m_TextRectTransform[1].anchoredPosition = m_Positions[1];
                break;
            case TickerDisplayType.Two:
                m_Positions[1].x -= MOVE_PER_SEC * Time.smoothDeltaTime;
                m_TextRectTransform[1].anchoredPosition = m_Positions[1];
                break;
            case TickerDisplayType.TwoToOne:
                m_Positions[0].x -= MOVE_PER_SEC * Time.smoothDeltaTime;
                m_Positions[1].x -= MOVE_PER_SEC * Time.smoothDeltaTime;
                m_TextRectTransform[0].anchoredPosition = m_Positions[0];
                m_TextRectTransform[1].anchoredPosition = m_Positions[1];
                break;
        }

        //お知らせが一つの場合
        if (shown_marquee_list.Count==1)
        {
            // A single message wider than the back loops in slot 0. After it fully leaves, the
            // counter goes 0 to 1, equals the count and wraps to 0, so the same message is
            // reloaded.
            if (m_TextRectTransform[0].rect.width > m_Back.rect.width)
            {
                if(m_Positions[0].x < -m_TextRectTransform[0].rect.width)
                {
                    m_Positions[0].x = m_Width;
                    m_MessageDisplayCount++;
                    if(m_MessageDisplayCount == shown_marquee_list.Count)
                    {
                        m_MessageDisplayCount = 0;
                    }
                    
                    if (shown_marquee_list.Count > 0)
                    {
                        this.AddMessage(shown_marquee_list[m_MessageDisplayCount].message, 0);
                    }

                }
                return;
            }
        }

        // 1つ目の文字が小さい時は最後まで表示してくれないので間隔を小さくする
        if (m_TextRectTransform[0].rect.width < m_Back.rect.width / 2)
        {
            m_TextSizeRatioOne = 5;
        }
        else 
        {
            m_TextSizeRatioOne = 3;
        }
        if (m_Positions[0].x < -m_TextRectTransform[0].rect.width / m_TextSizeRatioOne && m_TickerDisplayType == TickerDisplayType.One)
        {
            m_TickerDisplayType = TickerDisplayType.OneToTwo;
        }

        // 2つ目の文字が小さい時は最後まで表示してくれないので間隔を小さくする
        if (m_TextRectTransform[1].rect.width < m_Back.rect.width / 2)
        {
            m_TextSizeRatioTwo = 5;
        }
        else
        {
            m_TextSizeRatioTwo = 3;
        }
        if (m_Positions[1].x < -m_TextRectTransform[1].rect.width / m_TextSizeRatioTwo && m_TickerDisplayType == TickerDisplayType.Two)
        {
            m_TickerDisplayType = TickerDisplayType.TwoToOne;
        }

        // Slot 0 has fully left, so it takes the next message and only slot 1 keeps moving.
        if (m_Positions[0].x < -m_TextRectTransform[0].rect.width)
        {
            // AddMessage below recomputes this x, so the reset value here is overwritten.
            m_Positions[0].x = m_Width;
            m_MessageDisplayCount++;
            if (m_MessageDisplayCount == shown_marquee_list.Count)
            {
                m_MessageDisplayCount = 0;
            }
            if (shown_marquee_list.Count > 0)
            {
                this.AddMessage(shown_marquee_list[m_MessageDisplayCount].message, 0);
            }
            m_TickerDisplayType = TickerDisplayType.Two;
        }
        // Slot 1 has fully left; it reloads with the next message and control returns to slot 0.
        if (m_Positions[1].x < -m_TextRectTransform[1].rect.width)
        {
            m_Positions[1].x = m_Width;
            m_MessageDisplayCount++;
            if(m_MessageDisplayCount == shown_marquee_list.Count)
            {
                m_MessageDisplayCount = 0;
            }
            
            if (shown_marquee_list.Count > 0) 
            {
                this.AddMessage(shown_marquee_list[m_MessageDisplayCount].message, 1);
            }
            m_TickerDisplayType = TickerDisplayType.One;
        }
    }

    /// <summary>
    /// Open and close requests cancel each other; the fade itself runs in Update.
    /// </summary>
    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }

    public bool IsOpen()
    {
        // Open only at full alpha, and closed only at zero, so both are false mid-fade.
        return m_alpha >= 1;
    }

    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    public bool IsClose()
    {
        return m_alpha <= 0;
    }

    //  ---OnClickFunc---------------------

    public void OnClickButton()
    {
        // Handler for the test button kept in sample mode; it writes into slot 0.
        this.AddMessage("テストテキスト");
    }

    //  ----------------------------------

    public void SetMessage(string a_text)
    {
        // Resets both slots to the right edge and sets the same text in both, but only when the
        // ticker is fully open.
        if (!IsOpen())
        {
            return;
        }
        m_Positions[0].x = m_Back.rect.width;
        m_Positions[1].x = m_Back.rect.width;
        m_Texts[0].text = a_text;
        m_Texts[1].text = a_text;
    }


    public void AddMessage(string a_text, int count = 0)
    {
        // Example with back width 900: the first call ever sets x to 0, and later calls set x to
        // 900 - 200 = 700.
        m_Positions[count].x = m_Back.rect.width;

        if (m_IsInitialize)
        {
            m_Positions[count].x -= m_Back.rect.width / 4.5f;
            m_TextRectTransform[count].anchoredPosition = m_Positions[count];
        }
        else
        {
            m_Positions[count].x -= m_Back.rect.width;
            m_TextRectTransform[count].anchoredPosition = m_Positions[count];
            m_IsInitialize = true;
        }

        // Clearing first and then appending leaves the text equal to a_text.
        m_Texts[count].text = string.Empty;
        m_Texts[count].text += a_text;
    }

    /// <summary>
    /// スクロール開始
    /// </summary>
    public void StartScroll()
    {
        // Scrolling is enabled 2 s after the call. Nothing in this class sets the flag back to
        // false.
        StartCoroutine(OutGameUtility.CoWaitTime(2f, () =>
        {
            m_IsStartScroll = true;
        }));

    }

    /// <summary>
    /// スクロール開始しているかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsStartScroll()
    {
        return m_IsStartScroll;
    }


    public void Pause(bool isPause)
    {
        m_isPause = isPause;
    }

    private void SetEnabledTickerBG(bool enabled)
    {
        // The second background is always the opposite of the first.
        m_TickerBGImage.enabled        = enabled;
        m_IPhoneXTickerBGImage.enabled = !enabled;
    }

}
