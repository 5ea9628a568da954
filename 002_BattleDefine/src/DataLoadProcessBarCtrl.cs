/*
 * Drives an animated loading bar. Callers set a percentage range for the current stage and report
 * progress inside it, and Update eases the shown fill toward that target each frame, snapping to
 * full near the end. Opening and closing are Animator triggers, and IsOpen and IsClose poll for
 * the settled loop states.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataLoadProcessBarCtrl : MonoBehaviour
{
	/// <summary>
	/// A fill at or above this value counts as finished; Update snaps to 1.0 here because Lerp only
	/// approaches its target and never reaches it.
	/// </summary>
	private const float MAX_LERP_RATIO = 0.99f;

	[SerializeField] private Image m_ImageProgressBar;
	[SerializeField] private Text m_TextStatus;
	[SerializeField] private Text m_TextProgressPercentage;
	[SerializeField] private Text m_TextMessage;

	private Animator m_Animator;
	private float m_StartPercentage;
	private float m_EndPercentage;
	private float m_CurRatio;
	private float m_Endratio;

	void Awake()
	{
		m_Animator = GetComponent<Animator>();

		ResetBar();
	}

	public void SetMessage(string message)
	{
		m_TextMessage.text = message;
	}

	public void ResetBar()
	{
		m_StartPercentage = 0.0f;
		m_EndPercentage = 0.0f;
		m_CurRatio = 0;
		m_Endratio = 0;
		SetProgress(0, 0);

		SetMessage(internal_text_mast_Proxy.Get_string("DATA_DOWNLOADING_TIME_MESSAGE"));
	}

	public void SetRangePercentage(float start, float end)
	{
		m_StartPercentage = start;
		m_EndPercentage = end;
	}

	/// <summary>
	/// Chains stages so the new range starts where the previous one ended.
	/// </summary>
	public void SetContinueRangePercentage(float end)
	{
		m_StartPercentage = m_EndPercentage;
		m_EndPercentage = end;
	}

	public bool IsFirst()
	{
		return m_ImageProgressBar.fillAmount == 0.0f;
	}

	public bool IsFinished()
	{
		return m_ImageProgressBar.fillAmount >= MAX_LERP_RATIO;
	}

	public void SetTextStatus(string text)
	{
		m_TextStatus.text = text;
	}

	/// <summary>
	/// Maps cur/max into the current range in 0-1 units. With range 20-60 and 3 of 4 done, the
	/// target is 0.2 + 0.75 * 0.4 = 0.5. A max of zero or less counts as complete and gives the end
	/// of the range.
	/// </summary>
	public void SetProgress(int cur, int max)
	{
		float ratio = 0.0f;

		if (max > 0)
		{
			ratio = (float)cur / (float)max;
		}
		else
		{
			ratio = 1.0f;
		}

		ratio = Mathf.Clamp01(ratio);

		var startRatio = m_StartPercentage * 0.01f;
		var endRatio = m_EndPercentage * 0.01f;
		m_Endratio = startRatio + ratio * (endRatio - startRatio);
	}

	public void SetProgress(float ratio)
	{
		ratio = Mathf.Clamp01(ratio);

		var startRatio = m_StartPercentage * 0.01f;
		var endRatio = m_EndPercentage * 0.01f;
		m_Endratio = startRatio + ratio * (endRatio - startRatio);
	}

	void Update()
	{
		// Each frame closes a fraction of the remaining gap, scaled by frame time, so the bar
		// slows as it nears the target.
		m_CurRatio = Mathf.Lerp(m_CurRatio, m_Endratio, Time.deltaTime * 2.0f);
		if (m_CurRatio >= MAX_LERP_RATIO)
		{
			m_CurRatio = 1.0f;
		}
		m_ImageProgressBar.fillAmount = m_CurRatio;
		m_TextProgressPercentage.text = string.Format("{0:f1}%", m_CurRatio * 100.0f);
	}

	#region Animation

	public void OpenRq()
	{
		m_Animator.SetTrigger("Open");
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

	public void CloseRq()
	{
		m_Animator.SetTrigger("Close");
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

	#endregion
}
