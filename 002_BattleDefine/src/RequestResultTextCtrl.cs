/*
 * Shows the result banner, whose animation depends on the result string. Init accepts only
 * "excellent", "success" or "failure", stores it as the trigger name and colours the background.
 * Any other string leaves the trigger name empty, so Open and OpenComplete fire nothing. Closing
 * waits on m_IsOpen, which OpenComplete or OnOpenComplete set, instead of on an Animator state.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestResultTextCtrl : MonoBehaviour
{
	[SerializeField]
	private CanvasGroupTweenAlpha m_CanvasGroupAlpha;

	[SerializeField]
	private Color m_OnSuccessColor;
	[SerializeField]
	private Color m_OnFailureColor;

	[SerializeField]
	private Image m_BGImage;

	private Animator m_Animator;

	private string m_SuccessDegree = string.Empty;

	private bool m_OpenRq;
	private bool m_CloseRq;

	public bool m_IsOpen { get; private set; }

	public void Init(string success_degree)
	{
		m_Animator = GetComponent<Animator>();

		// 念の為クリア
		m_SuccessDegree = string.Empty;
		// Success colour is the default, so unrecognised strings still get it.
		m_BGImage.color = m_OnSuccessColor;

		if ( (success_degree == "excellent")
			|| (success_degree == "success")
			|| (success_degree == "failure") )
		{			
			m_SuccessDegree = success_degree;

			if (success_degree == "failure")
			{
				m_BGImage.color = m_OnFailureColor;
			}
			else
			{
				m_BGImage.color = m_OnSuccessColor;
			}
		}

		// 演出スキップのために初期化
		m_IsOpen = false;
		CanvasResetToVisible();
	}

	private void Update()
	{
		if (m_OpenRq == true)
		{
			if (IsClose() == true)
			{
				Open();
				m_OpenRq = false;
			}
		}

		if (m_CloseRq == true)
		{
			if (m_IsOpen == true)
			{
				Close();
				m_CloseRq = false;
			}
		}
	}

	public void OpenComplete()
	{
		if (!string.IsNullOrEmpty( m_SuccessDegree ))
		{
			// For example, "success" fires the trigger "successComplete".
			m_Animator.SetTrigger( m_SuccessDegree + "Complete" );
		}

		m_IsOpen = true;
	}

	/// <summary>
	/// オープンコンプリート（内部時刻の制御で呼び出し）(animationのeventから呼ぶ）
	/// </summary>
	public void OnOpenComplete()
	{
		m_IsOpen = true;
	}
	
	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}
	
	/// <summary>
	/// アニメーションイベントから呼ばれてる
	/// </summary>
	public void Open()
	{
		if (!string.IsNullOrEmpty(m_SuccessDegree))
		{
			m_Animator.SetTrigger(m_SuccessDegree);
		}
	}
	
	
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}
	
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
			return false;

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
			return true;

		return false;
	}
	
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	public void FadeOut()
	{
		m_CanvasGroupAlpha.CloseRq(null);
	}

	public bool IsFadedOut()
	{
		return m_CanvasGroupAlpha.IsClose();
	}

	public void CanvasResetToVisible()
	{
		m_CanvasGroupAlpha.ResetToVisible();
	}
}
