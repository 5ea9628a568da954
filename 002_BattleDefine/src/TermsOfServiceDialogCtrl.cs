/*
 * Runs the terms-of-service modal dialog. Init fills the title, message and three button labels
 * from text_mast_Proxy, and wires each button to the callback the caller passes in. OpenRq and
 * CloseRq set Animator triggers without checking the current state. IsOpen and IsClose report true
 * only while the OpenLoop or CloseLoop state is current and the layer is not in transition. The
 * opening sound can be switched off with SetPlaySe.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モーダルダイアログ(利用規約)
/// </summary>
public class TermsOfServiceDialogCtrl : BaseDialogCtrl
{
	/*========================================================================================
	 * SerializeField
	 *========================================================================================*/
	[SerializeField]	private Animator	m_Animator;					// アニメーター
	
	[SerializeField]	private Text		m_TextTitle;				// テキスト(タイトル)
	[SerializeField]	private Text		m_TextMessage;				// テキスト(メッセージ)
	
	[SerializeField]	private Text		m_TextTermsOfServiceButton;	// テキスト(利用規約)
	[SerializeField]	private Text		m_TextAgreeButton;			// テキスト(同意する)
	[SerializeField]	private Text		m_TextNotAgreeButton;		// テキスト(同意しない)
	
	[SerializeField]	private ButtonCtrl	m_ButtonTermsOfService;		// ボタン(利用規約)
	[SerializeField]	private ButtonCtrl	m_ButtonAgree;				// ボタン(同意する)
	[SerializeField]	private ButtonCtrl	m_ButtonNotAgree;			// ボタン(同意しない)

	/*========================================================================================
	 * メンバ変数
	 *========================================================================================*/
	private bool	m_IsPlaySe = true;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init( System.Action callbackTermsOfService, System.Action callbackAgree, System.Action callbackNotAgree )
	{
		m_TextTitle.text              = text_mast_Proxy.Get_string( "TERMS_OF_SERVICE_TITLE"              );
		m_TextMessage.text            = text_mast_Proxy.Get_string( "TERMS_OF_SERVICE_MESSAGE"            );
		m_TextTermsOfServiceButton.text = text_mast_Proxy.Get_string( "TERMS_OF_SERVICE_BUTTON_TEXT"      );
		m_TextAgreeButton.text        = text_mast_Proxy.Get_string( "TERMS_OF_SERVICE_AGREE_BUTTON_TEXT"    );
		m_TextNotAgreeButton.text     = text_mast_Proxy.Get_string( "TERMS_OF_SERVICE_NOT_AGREE_BUTTON_TEXT" );
		
		// Each button gets its own callback. The dialog itself does nothing on click beyond
		// calling it.
		m_ButtonTermsOfService.SetOnPointerClickCallback( callbackTermsOfService, null );
		m_ButtonAgree.SetOnPointerClickCallback( callbackAgree, null );
		m_ButtonNotAgree.SetOnPointerClickCallback( callbackNotAgree, null );
	}

	/// <summary>
	/// オープン時の効果音を再生するかどうか切り替える
	/// </summary>
	public void SetPlaySe( bool isPlaySe )
	{
		m_IsPlaySe = isPlaySe;
	}

	/// <summary>
	/// 開くリクエスト
	/// </summary>
	public void OpenRq()
	{
		// The trigger fires whatever the current state, and the opening sound follows unless
		// SetPlaySe(false) was called.
		m_Animator.SetTrigger( "Open" );

		if( m_IsPlaySe == true )
		{
			SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OPEN );
		}
	}

	/// <summary>
	/// 開いているか判定
	/// </summary>
	public bool IsOpen()
	{
		// A layer that is in transition counts as neither open nor closed.
		if( m_Animator.IsInTransition( 0 ) == true )
		{
			return false;
		}
		else if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" ) == true )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 閉じるリクエスト
	/// </summary>
	public void CloseRq()
	{
		// The trigger fires without checking IsOpen, and no sound plays.
		m_Animator.SetTrigger( "Close" );
	}

	/// <summary>
	/// 閉じてるか判定
	/// </summary>
	public bool IsClose()
	{
		// Returns true only once the close animation has reached CloseLoop.
		if( m_Animator.IsInTransition( 0 ) == true )
		{
			return false;
		}
		else if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" ) == true )
		{
			return true;
		}
		return false;
	}
}
