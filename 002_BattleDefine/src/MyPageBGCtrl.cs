/*
 * Switches the my-page background between day and night images based on the time from
 * TimeUtil.GetNowDateTimeForSv, cross-fading the night image during the first second of each
 * boundary hour. It also fades the whole group through a CanvasGroup alpha on OpenRq and CloseRq.
 * m_BackImage needs at least three entries: day, night and a character-event image. LoadBackground
 * shows the event image and suspends Update until ReturnNormalBackground, and isLoadedBackground
 * tells callers when loading has finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MyPageBGCtrl : MonoBehaviour {
    private const float FADE_PER_SEC = 1f;

    private MyPageTimespan m_MyPageTimeSpan;

    [SerializeField]
    private Image[] m_BackImage;

    private enum MyPageTimespan {
        hiru,
        yoru,
        chara_event
    }
    private CanvasGroup m_CanvasGroup;
    private bool m_OpenRq;
    private bool m_CloseRq;
    /// <summary>
    /// The alpha starts at 1, so the background is fully shown and IsOpen is true before any
    /// request.
    /// </summary>
    private float m_alpha = 1f;

    private Color m_Back02Color = new Color(1, 1, 1, 1);//←アルファで調整
    public bool isLoadedBackground { get; private set; }

    bool isCharaEvent { get; set; }

    void OnDestroy()
    {
        for (int i = 0; i < m_BackImage.Length; i++)
        {
            if (m_BackImage[i] != null)
            {
                MemUtil.SafeDestroyImage(ref m_BackImage[i]);
            }
        }
    }

    private void Awake()
    {
        //ロード完了のチェック用
        isLoadedBackground = false;
        isCharaEvent = false;
        //キャラストーリー用は消して置く
        m_BackImage[2].gameObject.SetActive(false);
            
        m_CanvasGroup = GetComponent<CanvasGroup>();
        // Load backgrounds
        ResourceUtil.LoadBackground(OutGameConst.mypageBackground_hiru, (Sprite sprite) =>
        {
            m_BackImage[0].sprite = sprite;
            m_BackImage[0].gameObject.SetActive(false);
            // The night image loads only after the day image, so isLoadedBackground turns true
            // once both are set.
            ResourceUtil.LoadBackground(OutGameConst.mypageBackground_yoru, (Sprite sprite2) =>
            {
                m_BackImage[1].sprite = sprite2;
                m_BackImage[1].gameObject.SetActive(false);
                isLoadedBackground = true;
            }, true);
        }, true);

    }
    public void LoadBackground(string bg_id)
    {
        //ロード完了のチェック用
        isLoadedBackground = false;
        isCharaEvent = true;
        ResourceUtil.LoadBackground(bg_id,
            (Sprite sprite) =>
            {
                m_BackImage[0].gameObject.SetActive(false);
                m_BackImage[1].gameObject.SetActive(false);
                m_BackImage[2].sprite = sprite;
                m_BackImage[2].gameObject.SetActive(true);
                isLoadedBackground = true;
            }, true
        );
    }
    public void ReturnNormalBackground()
    {
        isCharaEvent = false;
        isLoadedBackground = true;
        m_BackImage[2].gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
		// While the event image is shown, both the fade and the day/night switching are suspended.
		if (isCharaEvent)
			return;

        if (m_OpenRq)
        {
            // With FADE_PER_SEC at 1, a full fade from 0 to 1 takes about one second.
            m_alpha += FADE_PER_SEC * Time.smoothDeltaTime;
            if (m_alpha >= 1f)
            {
                m_alpha = 1f;
                m_OpenRq = false;
            }
        }
        if (m_CloseRq)
        {
            m_alpha -= FADE_PER_SEC * Time.smoothDeltaTime;
            if (m_alpha <= 0f)
            {
                m_alpha = 0f;
                m_CloseRq = false;
            }
        }
        m_CanvasGroup.alpha = m_alpha;
        //時間帯に寄って考える
        DateTime time = TimeUtil.GetNowDateTimeForSv();
        // During the one second at the boundary hour's :00:00, both images are shown and the night
        // image fades out; for example, at 250 ms its alpha is 0.75.
        if (time.Hour == OutGameConst.gozen1.Hours && time.Minute == 0 && time.Second == 0)
        {
            m_BackImage[0].gameObject.SetActive(true);
            m_BackImage[1].gameObject.SetActive(true);
            float free = 1f - (time.Millisecond / 1000f);
            m_Back02Color.a = free;
        }
        else if (time.Hour == OutGameConst.yoru1.Hours && time.Minute == 0 && time.Second == 0)
        {
            m_BackImage[0].gameObject.SetActive(true);
            m_BackImage[1].gameObject.SetActive(true);
            // At the night boundary the night image fades in instead, reaching alpha 0.25 at 250
            // ms.
            float free = (time.Millisecond / 1000f);
            m_Back02Color.a = free;
        }
        else if (time.Hour >= OutGameConst.gozen1.Hours && time.Hour < OutGameConst.yoru1.Hours)
        {
            // Hours from gozen1 up to, but not including, yoru1 count as day. All other hours,
            // including those after midnight and before gozen1, count as night.
            m_BackImage[0].gameObject.SetActive(true);
            m_BackImage[1].gameObject.SetActive(false);
        }
        else//夜
        {
            m_BackImage[0].gameObject.SetActive(false);
            m_BackImage[1].gameObject.SetActive(true);
        }
        m_BackImage[1].color = m_Back02Color;
    }

    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }

    public bool IsOpen()
    {
        return (m_alpha >= 1f);
    }

    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    public bool IsClose()
    {
        return (m_alpha <= 0);
    }
}
