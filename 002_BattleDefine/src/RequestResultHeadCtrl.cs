/*
 * Shows the type and quest title at the top of the result screen. It hides in two independent
 * ways. One is the Animator's Open and Close triggers, gated by request flags in Update. The other
 * is a CanvasGroup alpha fade through FadeOut and IsFadedOut, which CanvasResetToVisible undoes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestResultHeadCtrl : MonoBehaviour
{
	[SerializeField]
	private CanvasGroupTweenAlpha m_CanvasGroupAlpha;
	[SerializeField]
	private Text m_TypeNameText;
	[SerializeField]
	private Text m_QuestNameText;
		
	private Animator m_Animator;
	private bool m_OpenRq;
	private bool m_CloseRq;

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	public void SetTitleName(string typeName, string questName)
	{
		m_TypeNameText.text = typeName;
		m_QuestNameText.text = questName;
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
			if (IsOpen() == true)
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
		if (m_Animator.IsInTransition(0))
			return false;

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
			return true;

		return false;
	}

	public void Open()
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
		// No completion callback is passed, so callers poll IsFadedOut to learn when the fade is
		// done.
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
