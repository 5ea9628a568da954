/*
 * Runs a modal dialog where the player enters a name. Init fills in the texts, shows the default
 * name as the placeholder and wires the register button to the caller's callback. As the user
 * types, OnValueChanged stores a corrected copy of the text, and OnEndEdit writes that copy back
 * into the field. GetInputtedUserName falls back to the default name, and IsInputtedName validates
 * the result with TextChecker. Opening and closing go straight to Animator triggers, and IsOpen
 * and IsClose report the loop states.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モーダルダイアログ(プレイヤー名入力)
/// </summary>
public class InputUserNameDialogCtrl : BaseDialogCtrl
{
	/*========================================================================================
	 * SerializeField
	 *========================================================================================*/
	[SerializeField]	private Animator	m_Animator;					// アニメーター
	
	[SerializeField]	private Text		m_TextTitle;				// テキスト(タイトル)
	[SerializeField]	private Text		m_TextMessage;				// テキスト(メッセージ)
	[SerializeField]	private Text		m_TextSubMessage;			// テキスト(サブメッセージ)
	[SerializeField]	private Text		m_TextPlaceHolder;			// テキスト(P H)
	[SerializeField]	private CustomInputField	m_InputUserName;			// 入力フォーム(名前)
	
	[SerializeField]	private ButtonCtrl	m_ButtonRegister;			// ボタン(登録)

	/*========================================================================================
	 * メンバ変数
	 *========================================================================================*/
	private string	m_DefaultPlayerName;					// デフォルトのプレイヤー名
	/// <summary>
	/// Holds the corrected text between OnValueChanged and OnEndEdit. It starts as the field's
	/// current text in Init.
	/// </summary>
	private string	m_TmpInputString;						// 修正前の入力文字列
	private bool	m_IsPlaySe = true;


	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init( System.Action callbackRegister )
	{
		m_DefaultPlayerName = game_const_mast_Proxy.Get_string( "DEFAULT_PLAYER_NAME" );
		// Seeded here so that ending an edit before any change writes back the existing text, not
		// null.
		m_TmpInputString = m_InputUserName.text;

		m_TextTitle.text      = text_mast_Proxy.Get_string( "INPUT_USER_NAME_DIALOG_TITLE"        );
		m_TextMessage.text    = "플레이어 이름을 입력해주세요";
		m_TextSubMessage.text = text_mast_Proxy.Get_string( "INPUT_USER_NAME_DIALOG_SUB_MESSAGE" );
		m_TextPlaceHolder.text = m_DefaultPlayerName;

		m_ButtonRegister.SetOnPointerClickCallback( callbackRegister, null );
	}

	public bool IsInputtedName()
	{
		// The name counts as valid when TextChecker.Check returns false. An empty field is checked
		// as the default name.
		return TextChecker.Check( GetInputtedUserName() ) == false;	//入力した名前が正しいかどうか
	}

	public string GetInputtedUserName()
	{
		// A null or empty field returns the default name.
		if( string.IsNullOrEmpty( m_InputUserName.text ) == true )
		{
			return m_DefaultPlayerName;
		}
		return m_InputUserName.text;
	}

	/// <summary>
	/// オープン時の効果音を再生するかどうか切り替える
	/// </summary>
	public void SetPlayOpenSe( bool isPlaySe )
	{
		m_IsPlaySe = isPlaySe;
	}

	/// <summary>
	/// 開くリクエスト
	/// </summary>
	public void OpenRq()
	{
		// The trigger fires whatever the current state, and the opening sound plays unless
		// SetPlayOpenSe(false) was called.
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
		// The trigger fires without checking IsOpen first.
		m_Animator.SetTrigger( "Close" );
	}

	/// <summary>
	/// 閉じてるか判定
	/// </summary>
	public bool IsClose()
	{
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

	/// <summary>
	/// 値が変更された
	/// </summary>
	public void OnValueChanged()
	{
		// Only the corrected copy changes here. The visible field keeps the raw input until
		// OnEndEdit.
		m_TmpInputString = RegexUtil.GetCorrectionUserName( m_InputUserName.text );
	}

	/// <summary>
	/// 入力終了
	/// </summary>
	public void OnEndEdit()
	{
		// Replaces the field's text with the corrected name and plays the OK sound each time
		// editing ends.
		m_InputUserName.text = m_TmpInputString;
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
	}
}
