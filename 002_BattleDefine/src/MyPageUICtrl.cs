/*
 * Drives the My Page main buttons and count badges, and opens and closes the panel with an
 * Animator. SetButtonCallbacks wires each button to a caller action. It also reads SVO flags and
 * counters to set the badges and the daily mission sprite and effect. Awake clears three badges
 * first, so SetButtonCallbacks must run after it. OpenRq and CloseRq only queue a request; Update
 * fires the trigger once the animator rests in the opposite loop state. The position and
 * GameObject getters expose individual buttons to other code.
 */
using System;
using UnityEngine;

public class MyPageUICtrl : MonoBehaviour
{
	// メニューボタン切り替え用スプライト
	private enum MISSION_BUTTON_SPRITE
	{
		/// <summary>
		/// Values index m_DailyMissionButtonSprites, so that array needs index 0 for the default
		/// sprite and index 1 for the awake one.
		/// </summary>
		DEFAULT,	// 起きてない
		AWAKE,		// 起きてる
	}

//-------------NoticeButton----------------------------
    [SerializeField]
    private ButtonCtrl m_GachaButtonCtrl;

	[SerializeField]
	private ButtonCtrl m_DailyMissionButtonCtrl;

	[SerializeField]
	private ImageCtrl m_DailyMissionButtonImage;

	[SerializeField]
	private Sprite[] m_DailyMissionButtonSprites;

	[SerializeField]
	private SkeletonAnimation m_AwakeNotificationEffect;

	[SerializeField]
	private NewCtrl m_DailyMissionNewCtrl;

	[SerializeField]
	private ButtonCtrl m_NoticeButtonCtrl;

	[SerializeField]
	private NewCtrl m_NoticeNewCtrl;

	[SerializeField]
	private ButtonCtrl m_PresentBoxButtonCtrl;

	[SerializeField]
	private NewCtrl m_PresentBoxNewCtrl;

	[SerializeField]
	private ButtonCtrl m_RequestButtonCtrl;

	[SerializeField]
	private NewCtrl m_CompletedRequestBadgeCtrl;

	[SerializeField]
	private ButtonCtrl m_MissionButtonCtrl;

	[SerializeField]
	private CampaignNoticeCtrl m_CampaignNoticeCtrl;

	[SerializeField]
	private RectTransform m_BannerParent;

	private Animator m_Animator;

	private CanvasGroup m_CanvasGroup;

	private bool m_OpenRq;

	private bool m_CloseRq;

    public RectTransform bannerParent
    {
        get
        {
            return m_BannerParent;
        }
    }

	public void SetButtonCallbacks(
        Action gachaButtonCallback, 
        Action dailyMissionButtonCallback, 
        Action noticeButtonCallback, 
        Action presentBoxButtonCallback, 
        Action searchButtonCallback,
		Action missionButtonCallback)
	{
		m_GachaButtonCtrl.SetOnPointerClickCallback(gachaButtonCallback);
		m_DailyMissionButtonCtrl.SetOnPointerClickCallback(dailyMissionButtonCallback);
		// The awake flag picks both the button sprite and, below, whether the spine effect is
		// shown.
		m_DailyMissionButtonImage.sprite = SVO.m_AwakeNotificationFlag ? 
			m_DailyMissionButtonSprites[(int)MISSION_BUTTON_SPRITE.AWAKE] : 
			m_DailyMissionButtonSprites[(int)MISSION_BUTTON_SPRITE.DEFAULT];
		// Color changes on the button image are forwarded to the spine effect so it tints together
		// with the button.
		m_DailyMissionButtonImage.SetOnChangeColor(OnChangeDailyMissionButtonImageColor);
		m_AwakeNotificationEffect.gameObject.SetActive(SVO.m_AwakeNotificationFlag);
		// NewCtrl.Set hides a badge when its count is 0.
		m_DailyMissionNewCtrl.Set(SVO.m_AchievementNotReceiveCnt);
		m_NoticeButtonCtrl.SetOnPointerClickCallback(noticeButtonCallback);
		m_NoticeNewCtrl.Set(SVO.m_NewsCnt);
		m_PresentBoxButtonCtrl.SetOnPointerClickCallback(presentBoxButtonCallback);
		m_RequestButtonCtrl.SetOnPointerClickCallback(searchButtonCallback);		// 探す
		m_MissionButtonCtrl.SetOnPointerClickCallback(missionButtonCallback);
		m_PresentBoxNewCtrl.Set(SVO.user_data.present_cnt);
		// The badge shows how many completed requests are held in SVO.
		m_CompletedRequestBadgeCtrl.Set(SVO.complete_request_no.Count);
		m_CampaignNoticeCtrl.SetCampaignNotice(m_MissionButtonCtrl, m_RequestButtonCtrl);
	}

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
		m_CanvasGroup = GetComponent<CanvasGroup>();
		// Badges start hidden until SetButtonCallbacks supplies real counts.
		m_DailyMissionNewCtrl.Set(0);
		m_PresentBoxNewCtrl.Set(0);
		m_CompletedRequestBadgeCtrl.Set(0);
	}

	// Update is called once per frame
	private void Update()
	{
		// Example: OpenRq while the animator rests in "CloseLoop" fires "Open" on the next frame
		// and clears the request. If it is still open or in transition, the request waits.
		if (m_OpenRq)
		{
			if (IsClose())
			{
				Open();
				m_OpenRq = false;
			}
		}
		// A close request likewise waits until the animator rests in "OpenLoop".
		if (m_CloseRq)
		{
			if (IsOpen())
			{
				Close();
				m_CloseRq = false;
			}
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		// Any transition on layer 0 counts as not open.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}

	private void Open()
	{
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	private void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	public void SetBlockRaycasts(bool isBlock)
	{
		// Lets the caller stop the whole panel from taking pointer input without changing its
		// look.
		m_CanvasGroup.blocksRaycasts = isBlock;
	}

	/// <summary>
	/// マイページボタンの有効無効
	/// </summary>
	/// <param name="enabled"></param>
	public void SetButtonsInteractive(bool enabled)
	{
		// Badges are included so they gray out together with their buttons.
		m_NoticeButtonCtrl.SetInteractive(enabled);
		m_DailyMissionButtonCtrl.SetInteractive(enabled);
		m_PresentBoxButtonCtrl.SetInteractive(enabled);
		m_MissionButtonCtrl.SetInteractive(enabled);
		m_RequestButtonCtrl.SetInteractive(enabled);
		m_GachaButtonCtrl.SetInteractive(enabled);
		m_NoticeNewCtrl.SetInteractive(enabled);
		m_DailyMissionNewCtrl.SetInteractive(enabled);
		m_PresentBoxNewCtrl.SetInteractive(enabled);
		m_CompletedRequestBadgeCtrl.SetInteractive(enabled);
	}

	/// <summary>
	/// 背景エフェクト切り替え 
	/// </summary>
	/// <param name="isActive"></param>
	public void SetCampaignEffectActive(bool isActive)
	{
		m_CampaignNoticeCtrl.SetEffectActive(isActive);
	}

	public void OnChangeDailyMissionButtonImageColor(Color color)
	{
		// Tints the awake notification spine skeleton with the button image's new color.
		m_AwakeNotificationEffect.Skeleton.SetColor(color);
	}

	/// <summary>
	/// World position of the button's transform, not an anchored UI position.
	/// </summary>
	public Vector3 GetMissionButtonPosition()
	{
		return m_MissionButtonCtrl.transform.position;
	}

	public Vector3 GetDailyMissionButtonPosition()
	{
		return m_DailyMissionButtonCtrl.transform.position;
	}

	public Vector3 GetGachaButtonPosition()
	{
		return m_GachaButtonCtrl.transform.position;
	}

	public Vector3 GetRequestButtonPosition()
	{
		return m_RequestButtonCtrl.transform.position;
	}

	public GameObject GetObjectWithMissionButton()
	{
		return m_MissionButtonCtrl.gameObject;
	}

	public GameObject GetObjectWithDailyMissionButton()
	{
		return m_DailyMissionButtonCtrl.gameObject;
	}

	public GameObject GetObjectWithGachaButton()
	{
		return m_GachaButtonCtrl.gameObject;
	}

	public GameObject GetObjectWithRequestButton()
	{
		return m_RequestButtonCtrl.gameObject;
	}
}
