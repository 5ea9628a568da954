/*
 * Drives a small character display. It rotates a flash graphic at 30 degrees per second. Once a
 * Spine SkeletonAnimation is attached, it waits out an idle count and then plays ui_attack or
 * ui_clear, and returns to stand when Spine reports completion. Open and close requests wait for
 * the Animator to rest in CloseLoop or OpenLoop. Init must run before any request so that the
 * Animator is set.
 */
using UnityEngine;

public class CharacterListMiniCharaCtrl : MonoBehaviour
{
	private static string[] ANIMATION_NAME = new string[3] { "stand", "ui_attack", "ui_clear" };

	private const float ANIMATION_CHANGE_CNT = 5f;

	[SerializeField]
	private RectTransform m_FlashRectTransform;

	[SerializeField]
	private GameObject m_RenderGameObject;

	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private SkeletonAnimation m_SkeletonAnimation;

	private Vector3 m_localEulerAngles = new Vector3(0f, 0f, 0f);

	private float m_WaitCnt;

	private BaseDebug m_baseDebug = new BaseDebug();

	private bool m_IsPlayngAnimation;

	public void Init()
	{
		m_Animator = GetComponent<Animator>();
		m_IsPlayngAnimation = false;
		m_SkeletonAnimation = null;
		m_baseDebug.on = true;
	}

	public void SetSkeletonAnimation(SkeletonAnimation animation)
	{
		m_SkeletonAnimation = animation;
	}

	private void Update()
	{
		if (m_FlashRectTransform != null)
		{
			m_localEulerAngles.z += 30f * Time.smoothDeltaTime;
			m_localEulerAngles.z = Mathf.Repeat(m_localEulerAngles.z, 360f);
			m_FlashRectTransform.localEulerAngles = m_localEulerAngles;
		}
		if (m_SkeletonAnimation != null && !m_IsPlayngAnimation)
		{
			// This adds one fixed step per rendered frame. With a 0.02 step at 60 fps, it reaches
			// 5 after 250 frames, about 4.2 seconds.
			m_WaitCnt += Time.fixedDeltaTime;
			if (m_WaitCnt >= ANIMATION_CHANGE_CNT)
			{
				// Range(1, 100) yields 1 to 99, and %2 + 1 picks index 1 or 2. For example, 37
				// gives 2 (ui_clear). The stand animation is never chosen here.
				SetAnimation(ANIMATION_NAME[UnityEngine.Random.Range(1, 100) % 2 + 1]);
				m_SkeletonAnimation.state.Complete += AnimationCompleted;
				m_IsPlayngAnimation = true;
				m_WaitCnt = 0f;
			}
		}
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
		if (m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq = false;
		}
	}

	public void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCnt)
	{
		SetAnimation(ANIMATION_NAME[0]);
		// Clearing the flag lets Update count toward the next random animation; the count itself
		// was reset when this one started.
		m_IsPlayngAnimation = false;
	}

	private void SetAnimation(string name)
	{
		if (m_SkeletonAnimation != null && name != null)
		{
			// Names missing from the skeleton data are logged, and the current animation is left
			// playing.
			if (m_SkeletonAnimation.state.Data.skeletonData.FindAnimation(name) != null)
			{
				m_SkeletonAnimation.AnimationName = name;
				m_SkeletonAnimation.loop = true;
				m_SkeletonAnimation.Reset();
			}
			else
			{
				m_baseDebug.LogError("Error NotFound Anime=" + name);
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
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}

	public void Open()
	{
		base.gameObject.SetActive(true);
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
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}
}
