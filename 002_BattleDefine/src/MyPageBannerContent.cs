/*
 * Shows one banner image and keeps the destination data it was given in Init, so a listener can
 * read it back through the getters. A press starts a timer that Update advances each frame. On
 * release, the callback set by SetOnClickCallback runs only if the press lasted at least
 * m_PressTimeMin and the pointer moved no more than m_PointerMoveMinX sideways. This lets a
 * horizontal swipe across the banner pass without counting as a tap. SetOnClickCallback must be
 * called before the first qualifying release, because the callback is invoked directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// マイページ広告の単体Pref
/// </summary>
public class MyPageBannerContent : MonoBehaviour,
	IPointerDownHandler,
	IPointerUpHandler
{

	[SerializeField]
	private Image m_Icon;

    /// スワイプ許容値
    [SerializeField]
    private float m_PointerMoveMinX = 10f;

    /// <summary>
    /// Minimum hold time in seconds before a release counts; with the default 0 every press passes,
    /// since m_PressTime is never negative.
    /// </summary>
    [SerializeField]
	private float m_PressTimeMin;

	/// <summary>
	/// Seconds held so far; reset on each accepted pointer down and grown in Update only while
	/// m_Pressed is true.
	/// </summary>
	private float m_PressTime;

	/// <summary>
	/// Screen position of the press, compared with the release position to tell a tap from a swipe.
	/// </summary>
	private Vector2 m_StartPos;

	private Action<MyPageBannerContent> m_OnClickCallback;

	private bool m_IsInteractive = true;

	private BaseDebug m_BaseDebug = new BaseDebug();

    //保持しているデータ
    private string        m_Id;
    private int           m_No;
    private string        m_MoveType;
    private string        m_Url;
    private string        m_QuestChapterID;
    private string        m_QuestChapterType;
    private int           m_Difficulty;
    private string        m_GachaControlId;

    private bool		  m_Pressed;

	/////////////////////////////////////////////
	// unity func

	private void OnDestroy()
	{
		m_Icon.sprite = null;
		m_Icon = null;
	}

	void Awake()
	{
		m_BaseDebug.on = false;
	}

	/////////////////////////////////////////////



	public void Init(MyPageBannerContentParam a_Param, Sprite sprite)
	{
        m_Id               = a_Param.m_Id;
        m_No               = a_Param.m_No;
        m_MoveType         = a_Param.m_MoveType;
        m_QuestChapterID   = a_Param.m_QuestChapterID;
        m_QuestChapterType = a_Param.m_QuestChapterType;
        m_Difficulty       = a_Param.m_Difficulty;
        m_GachaControlId   = a_Param.m_GachaControlId;
        m_Url              = a_Param.m_Url;


        m_Icon.sprite = sprite;
		// With no sprite the icon object is hidden instead of showing an empty image.
		m_Icon.gameObject.SetActive(sprite != null);
	}

	void Update()
	{
		if (m_Pressed)
		{
			m_PressTime += Time.deltaTime;
		}
	}

	public void SetOnClickCallback(Action<MyPageBannerContent> a_OnClickCallback)
	{
		m_OnClickCallback = a_OnClickCallback;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!m_IsInteractive)
		{
			return;
		}
		m_Pressed = true;
		m_PressTime = 0;
		m_StartPos = eventData.position;
		m_BaseDebug.Log("down");
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!m_IsInteractive)
		{
			return;
		}
		m_Pressed = false;

		// Example: with m_PressTimeMin 0.1, a 0.05 s tap returns here and no callback runs.
		if (m_PressTime < m_PressTimeMin)
		{
			return;
		}

		m_BaseDebug.Log(string.Format("up sx = {0}, ex = {1}", m_StartPos.x, eventData.position.x));

		// Only horizontal travel is checked. Example: start x 200, end x 215 gives 15, which is
		// above the default 10, so it counts as a swipe and is ignored.
		float diffX = Mathf.Abs(m_StartPos.x - eventData.position.x);

		if(diffX > m_PointerMoveMinX)
		{
			return;
		}

		// Passes itself so the listener can read the banner's destination through the getters.
		m_OnClickCallback(this);
	}

	/////////////////////////////////////////////////////////////////////

	/// <summary>
	/// インタラクティブ
	/// </summary>
	/// <param name="enabled"></param>
	public void SetInteractive(bool enabled)
	{
		// While false, both pointer handlers return at once, and the icon is tinted gray as a
		// visual cue.
		m_IsInteractive = enabled;
		if (m_IsInteractive)
		{
			m_Icon.color = Color.white;
		}
		else
		{
			m_Icon.color = Color.gray;
		}

	}

	// 広告ID  
	public string GetID() { return m_Id; }

	// 広告番号  
	public int GetNo() { return m_No; }

	// 遷移先種別  
	public string GetMoveType() { return m_MoveType; }

	// 遷移先章ID  
	public string GetChapterID() { return m_QuestChapterID; }

	// 遷移先URL  
	public string GetUrl() { return m_Url; }

	// 遷移先ガチャ管理ID  
	public string GetGachaControlId() { return m_GachaControlId; }

	// 遷移先章種別  
	public string GetChapterType() { return m_QuestChapterType; }

	// 遷移先難易度  
	public int GetDifficulty() { return m_Difficulty; }
}
