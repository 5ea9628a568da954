/*
 * Review-request dialog driven by an Animator. Init fills the message texts from the text master
 * and wires the review, inquiry and close buttons to the caller's actions. OpenRq fires the "Open"
 * trigger and, unless SetPlaySe(false) was called, plays common SE 5; CloseRq fires "Close".
 * Update deactivates the GameObject once the animator settles in "CloseLoop". IsOpen and IsClose
 * both report false during any transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マイページレビュー確認ダイアログ
/// </summary>
public class MyPageConfirmReviewDialog : BaseDialogCtrl {
	
	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private Text m_TextMessage;	// 説明文

	[SerializeField]
	private Text m_TextSubMessage;	// 説明文 小

	[SerializeField]
	private ButtonCtrl m_ButtonReview;	// レビューボタン

	[SerializeField]
	private ButtonCtrl m_ButtonClose;	// クローズボタン

	[SerializeField]
	private ButtonCtrl m_ButtonInquiry;	// お問い合わせ

	private bool m_IsPlaySe = true;		// seを鳴らすか

	/// <summary>
	/// イベント等セット
	/// </summary>
	public void Init(Action callbackReview, Action callbackClose, Action callbackInquiry)
	{
		m_TextMessage.text = text_mast_Proxy.Get_string("REVIEW_DIALOG_MESSAGE");
		m_TextSubMessage.text = text_mast_Proxy.Get_string("REVIEW_DIALOG_SUB_MESSAGE");
		m_ButtonReview.SetOnPointerClickCallback(callbackReview, text_mast_Proxy.Get_string("REVIEW_DIALOG_YES_BUTTON"));
		m_ButtonInquiry.SetOnPointerClickCallback(callbackInquiry, text_mast_Proxy.Get_string("REVIEW_DIALOG_INQUIRY_BUTTON"));
		// The close button gets a null label, unlike the other two, which take text-master
		// strings.
		m_ButtonClose.SetOnPointerClickCallback(callbackClose, null);
	}

	/// <summary>
	/// Seを鳴らすかを設定します
	/// </summary>
	public void SetPlaySe(bool isPlaySe)
	{
		// Read only in OpenRq, so it must be set before opening to affect that open.
		m_IsPlaySe = isPlaySe;
	}

	private void Update()
	{
		if (IsClose())
		{
			// Deactivating stops this Update as well, so the dialog stays hidden until some caller
			// activates it again.
			gameObject.SetActive(false);
		}

	}

	public void OpenRq()
	{
		m_Animator.SetTrigger("Open");
		if(m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(5);
		}
	}

	public bool IsOpen()
	{
		// Mid-transition counts as not open, even when the transition is heading into "OpenLoop".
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
		AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}
}	// class MyPageConfirmReviewDialog
