/*
 * Drives the result screen's retry and close buttons. Init must run first, because it caches the
 * Animator used by the open and close checks. For a "failure" result it disables the retry button
 * with the invalid sprite and grey colours; any other result enables it with the normal sprite.
 * Update fires the open or close trigger once the Animator rests in the opposite loop state.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestResultButtonCtrl : MonoBehaviour
{
	/// <summary>
	/// 閉じるボタンの画像
	/// </summary>
	public enum CLOSE_BUTTON_IMAGE
	{
		CLOSE,
	}

	[SerializeField]
	public ButtonCtrl m_OnceMoreButton;
	[SerializeField]
	public ButtonCtrl m_CloseButton;

	/// <summary>
	/// 「もう一度挑戦ボタン」無効時の文字色
	/// </summary>
	private static readonly Color32 BLACK_BUTTON_TEXT_COLOR = new Color32(69, 68, 68, 255);
	/// <summary>
	/// 「もう一度挑戦ボタン」無効時の縁取り色
	/// </summary>
	private static readonly Color32 BLACK_BUTTON_OUTLINE_COLOR = new Color32(137, 137, 137, 255);

	[SerializeField]
	private Sprite m_NormalButtonSprite;
	[SerializeField]
	private Sprite m_InvalidButtonSprite;

	private Animator m_Animator;

	private bool m_OpenRq;
	private bool m_CloseRq;


	/// <summary>
	/// Init must be called before OpenRq or CloseRq, since m_Animator is only assigned here.
	/// </summary>
	public void Init(string successDegree)
	{
		m_Animator = GetComponent<Animator>();

		m_CloseButton.SetInteractiveWithText();

		// 失敗時は、もう1回挑戦するボタンは無効にする.
		if(successDegree == "failure")
		{
			SetOnceMoreButtonToInactive();
		}
		else
		{
			// The sprite is set explicitly because an earlier failure result may have left the
			// invalid sprite on the button.
			m_OnceMoreButton.SetImageSprite (m_NormalButtonSprite);
			m_OnceMoreButton.SetInteractiveWithText (true);
		}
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
	/// <summary>
	/// Sets the interactive all button.
	/// </summary>
	public void SetInteractiveAllButton( bool active )
	{
		m_OnceMoreButton.SetInteractiveWithText( true, active );
		m_CloseButton.SetInteractiveWithText( true, active );
	}

	public void SetOnceMoreButtonToInactive( )
	{
		// After interaction is disabled, the text and outline colours are set by hand below.
		m_OnceMoreButton.SetInteractiveExceptColor( false );
		m_OnceMoreButton.SetImageSprite (m_InvalidButtonSprite);
		m_OnceMoreButton.SetTextColor(BLACK_BUTTON_TEXT_COLOR);
		m_OnceMoreButton.SetTextOutlineColor(BLACK_BUTTON_OUTLINE_COLOR);
	}
}
