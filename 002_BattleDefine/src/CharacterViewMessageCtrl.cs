/*
 * Drives a speech balloon that opens with a falling or rising animation and closes through
 * Animator triggers. SetMessageText sets the text and counts lines and their lengths to size the
 * background from the OutGameConst tables. It then resets the background sprite and text offsets
 * through AdjustMessage. The request methods only set flags, and Update fires the matching trigger
 * once the animator rests in CloseLoop or OpenLoop. In auto-close mode Update also requests a
 * close after three seconds of accumulated time open. m_IsShield is true from the moment an open
 * trigger fires until Close runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクターのメッセージ吹き出しのコントローラ.
/// </summary>
public class CharacterViewMessageCtrl : MonoBehaviour
{
	/// <summary>
	/// Indices into m_BackgroundSprites for AdjustMessage.
	/// </summary>
	public const int SPRITE_BG_ID_DEFAULT = 0;
	public const int SPRITE_BG_ID_PINK = 1;
	/// <summary>
	/// Indices into the OutGameConst balloon size, font and interval tables.
	/// </summary>
	private const int SIZE_TYPE_NORMAL = 0;
	private const int SIZE_TYPE_LARGE = 1;

	[SerializeField]
	private Sprite[] m_BackgroundSprites;
	[SerializeField]
	private Image m_Bg;
	[SerializeField]
	private RectTransform m_Background;
	[SerializeField]
	private Text m_MessageText;

	private Animator m_Animator;
	private bool m_RiseOpenRq;
	private bool m_FallOpenRq;
	private bool m_CloseRq;
	// 自動で閉じるかどうか.
	private bool m_AutoClose;
	// 開いてからの時間.
	private float m_OpenTime;
	private BaseDebug m_BaseDebug = new BaseDebug();

	public bool m_IsShield { get; private set; }

	private void OnDestroy()
	{
		m_Background = null;
		m_Animator = null;
		if( m_Bg != null )
		{
			m_Bg.sprite = null;
			m_Bg = null;
		}
		if( m_BackgroundSprites != null )
		{
			for( int i = 0; i < m_BackgroundSprites.Length; i++ )
			{
				m_BackgroundSprites[ i ] = null;
			}
		}
	}

	protected virtual void Awake()
	{
		m_Animator = GetComponent<Animator>();
		m_BaseDebug.on = true;
		if( m_Bg != null )
		{
			m_Bg.enabled = true;
		}
	}

	public virtual void Init( bool a_AutoClose = false )
	{
		m_AutoClose = a_AutoClose;
	}

	public void SetWindowPosition( Vector3 pos )
	{
		m_Background.localPosition = pos;
	}

	private void Update()
	{
		// The fall request is checked before the rise request; FallOpenRq and RiseOpenRq each
		// clear the other flag, so at most one is set.
		if( m_FallOpenRq && IsClose() )
		{
			FallOpen();
			m_FallOpenRq = false;
		}
		if( m_RiseOpenRq && IsClose() )
		{
			RiseOpen();
			m_RiseOpenRq = false;
		}
		if( m_CloseRq && IsOpen() )
		{
			Close();
			m_CloseRq = false;
		}
		// 自動で閉じる場合は3秒で閉じる.
		if( IsOpen() && m_AutoClose )
		{
			// Each frame adds Time.fixedDeltaTime, so the limit is reached after 3 /
			// fixedDeltaTime frames, e.g. 150 frames with a 0.02 step.
			m_OpenTime += Time.fixedDeltaTime;
			if( m_OpenTime >= 3f )
			{
				CloseRq();
			}
		}
	}

	/// <summary>
	/// メッセージを設定し、行数と文字数から吹き出しの大きさを決める.
	/// </summary>
	public void SetMessageText( string message, bool isLarge = false, bool isCorrectionRichText = false )
	{
		int sizeType = SIZE_TYPE_NORMAL;
		if( isLarge )
		{
			sizeType = SIZE_TYPE_LARGE;
		}
		// Literal backslash-n pairs become real line breaks for display; the counting below works
		// on the unconverted message unless the correction flag is set.
		m_MessageText.text = message.Replace( "\\n", "\n" );
		m_MessageText.fontSize = OutGameConst.MessageBalloonFontSize[ sizeType ];
		if( isCorrectionRichText )
		{
			// With the flag set, counting uses the corrected form of the already converted text
			// instead of the raw message.
			message = RegexUtil.GetCorrectionRichText( m_MessageText.text );
		}

		// 各行の文字数を数える.
		char[] chars = message.ToCharArray();
		int lineCount = 0;
		// There is room for three lines only; further separators are counted as characters of the third line.
		int[] lineLengths = new int[ 3 ];
		int charCount = 0;
		for( int i = 0; i < chars.Length; i++ )
		{
			// A backslash or newline ends a line and the next character is skipped, which consumes
			// the n of a literal pair; only two breaks are taken, so lineCount stays at most 2.
			if( ( chars[ i ] == '\\' || chars[ i ] == '\n' ) && lineCount < lineLengths.Length - 1 )
			{
				lineLengths[ lineCount ] = charCount;
				lineCount++;
				i++;
				charCount = 0;
			}
			else
			{
				charCount++;
			}
			// The last line's length is stored when the loop reaches the final character, e.g. raw
			// "ab\ncd" stores 2 and 2 with lineCount 1, which picks the two-line height.
			if( i == chars.Length - 1 && lineLengths[ lineCount ] == 0 )
			{
				lineLengths[ lineCount ] = charCount;
			}
		}
		m_BaseDebug.Log( "メッセージウィンドウ 行：" + lineCount );

		float width = 0f;
		float height = 0f;
		// Since lineCount is 0 to 2, one of the three heights is always chosen.
		switch( lineCount )
		{
		case 0:
			height = OutGameConst.MessageBalloonSizeY1Line[ sizeType ];
			break;
		case 1:
			height = OutGameConst.MessageBalloonSizeY2Line[ sizeType ];
			break;
		case 2:
			height = OutGameConst.MessageBalloonSizeY3Line[ sizeType ];
			break;
		}
		width = OutGameConst.MessageBalloonSizeX12[ sizeType ];

		// 基準より長い行があれば横幅を広げる.
		int maxLength = -1;
		for( int i = 0; i < lineLengths.Length; i++ )
		{
			if( lineLengths[ i ] > OutGameConst.MessageBalloonBaseCharLength && lineLengths[ i ] > maxLength )
			{
				maxLength = lineLengths[ i ];
			}
			m_BaseDebug.Log( "メッセージウィンドウ 文字数 " + i + "：" + lineLengths[ i ] );
		}
		if( maxLength > -1 )
		{
			width += OutGameConst.MessageBalloonInterval[ sizeType ] * ( maxLength - OutGameConst.MessageBalloonBaseCharLength );
		}
		m_Background.sizeDelta = new Vector2( width, height );
		// Every new message resets the default sprite and text offsets.
		AdjustMessage( SPRITE_BG_ID_DEFAULT );
	}

	public void FallOpenRq()
	{
		// Each open request moves the window back to the local origin.
		SetWindowPosition( Vector3.zero );
		m_FallOpenRq = true;
		m_RiseOpenRq = false;
		m_CloseRq = false;
	}

	public void RiseOpenRq()
	{
		SetWindowPosition( Vector3.zero );
		m_FallOpenRq = false;
		m_RiseOpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		if( m_Animator.IsInTransition( 0 ) ) return false;
		return m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" );
	}

	private void FallOpen()
	{
		m_Animator.SetTrigger( "FallOpen" );
		m_IsShield = true;
		m_OpenTime = 0f;
	}

	private void RiseOpen()
	{
		m_Animator.SetTrigger( "RiseOpen" );
		m_IsShield = true;
		m_OpenTime = 0f;
	}

	public void CloseRq()
	{
		m_FallOpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if( m_Animator.IsInTransition( 0 ) ) return false;
		return m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" );
	}

	public virtual void Close()
	{
		m_IsShield = false;
		m_Animator.SetTrigger( "Close" );
	}

	/// <summary>
	/// 背景スプライトに合わせてメッセージの位置を調整する.
	/// </summary>
	public void AdjustMessage( int id )
	{
		// Ids outside the sprite array are ignored, leaving the current sprite and offsets
		// unchanged.
		if( m_BackgroundSprites == null ) return;
		if( m_BackgroundSprites.Length <= id ) return;

		m_Bg.sprite = m_BackgroundSprites[ id ];
		if( id == SPRITE_BG_ID_DEFAULT )
		{
			// The text keeps a 9.5 inset on each side; the default sprite shifts it down by 20,
			// other sprites shift it up by 20.
			m_MessageText.rectTransform.offsetMax = new Vector2( -9.5f, -20f );
			m_MessageText.rectTransform.offsetMin = new Vector2( 9.5f, -20f );
		}
		else
		{
			m_MessageText.rectTransform.offsetMax = new Vector2( -9.5f, 20f );
			m_MessageText.rectTransform.offsetMin = new Vector2( 9.5f, 20f );
		}
	}
}
