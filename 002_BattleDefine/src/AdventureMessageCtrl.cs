/*
 * Drives a message window. It picks a frame from several AdventureMessWindowSize groups, positions
 * and sizes the window, fills up to three lines of normal, ruby and large text, shows a speaker
 * name plate, and animates open, close and shake. Callers never fire animations directly.
 * mfOpenRq, mfCloseRq, mfShakeRq and mfShakeStopRq only set request flags. UpdateMessageWindow
 * runs each frame and turns open and close requests into Animator triggers once layer 0 rests in
 * the matching loop state. PlayMessage is the complete path: clear the text, hide the name, split
 * and wrap the text, size and position the frame, fill the lines, then request a falling open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//----------------------------------------------------------------------------
public class AdventureMessageCtrl
    : MonoBehaviour
{
//	Anim Const sName
	private const string sStateCloseLoop	= "CloseLoop";
	/// <summary>
	/// State names must match the _AnmInOut state machine, because mfIsOpen and mfIsClose compare
	/// the current layer-0 state by name. The trigger constants below must match Animator parameter
	/// names.
	/// </summary>
	private const string sStateOpenLoop		= "OpenLoop";
	/// <summary>
	/// Names the state checked by mfIsShake. sTriggerShakeOn holds the same text but names a
	/// trigger parameter on _AnmShake.
	/// </summary>
	private const string sStateShakeLoop	= "Shake";
	private const string sTriggerOpen_Rise	= "Open_Rise";
	private const string sTriggerOpen_Fall	= "Open_Fall";
	private const string sTriggerClose		= "Close";
	private const string sTriggerShakeOn	= "Shake";
	private const string sTriggerShakeOff	= "Stop";

//----------------------------------------------------------------------------
	// ﾒｯｾｰｼﾞ全体を窓
	[SerializeField]
	public GameObject _objWinAndMess;

	// ﾒｯｾｰｼﾞ全体を窓
	[SerializeField]
	public RectTransform _rectWinAndMess;

	// ｳｨﾝﾄﾞｳ図柄
	[SerializeField]
	public List<AdventureMessWindowSize> _objWindows;

	// ﾒｯｾｰｼﾞ表示窓（通常文字）
	[SerializeField]
	public List<GameObject> _objMessLinesNorm;

	// ﾒｯｾｰｼﾞ表示窓（通常文字）
	[SerializeField]
	public List<Text> _textMessLinesNorm;

	// ﾒｯｾｰｼﾞ表示窓（ルビ文字）
	[SerializeField]
	public List<GameObject> _objMessLinesRuby;

	// ﾒｯｾｰｼﾞ表示窓（ルビ文字）
	[SerializeField]
	public List<Text> _textMessLinesRuby;

	// ﾒｯｾｰｼﾞ表示窓（大文字）
	[SerializeField]
	public List<GameObject> _objMessLinesBig;

	// ﾒｯｾｰｼﾞ表示窓（大文字）
	[SerializeField]
	public List<Text> _textMessLinesBig;

	// メッセージ全体を窓
	[SerializeField]
	public RectTransform _objMessageBase;

	// 開閉ｱﾆﾒｰｼｮﾝの窓
	[SerializeField]
	public Animator _AnmInOut;

	// 振動ｱﾆﾒｰｼｮﾝの窓
	[SerializeField]
	public Animator _AnmShake;

	// 文字名表示窓
	[SerializeField]
	public List<GameObject> _objNameWindows;

    // 名前表示ウィンドウ
    [SerializeField]
    public UnityEngine.UI.Text _textNameWindow;

	// 文字名表示窓
	[SerializeField]
	public RectTransform _objNameBase;

    /// <summary>
    /// Anchored offsets for the name plate. Index 0 is used for the two-line indent and index 1 for
    /// any other indent, chosen in mfSetTalkName.
    /// </summary>
    private static Vector2[] fNameBaseOfs = new Vector2[]{
		new Vector2(36.0f, -24.0f),
		new Vector2(36.0f,   6.0f)
	};

	/// <summary>
	/// Width per character for name-plate sizing. The plate width is the character budget times
	/// this value.
	/// </summary>
	private static float fNameFontSize = 30.0f;

//----------------------------------------------------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳﾀｲﾌﾟ
	public enum	eMwinType
	{
		/// <summary>
		/// These values are indices into _objWindows in mfSetWindowEnable. PlayMessage always
		/// passes eType01.
		/// </summary>
		eType01 = 0,	///< ｷｬﾗ文章
		eType02,		///< ﾌﾟﾚﾔｰ主観
		eType03,

		_MAX
	};

	// インデント１なら色んなからMessageWindowsの位置を修正する
	bool	m_IsIndent1Display = false;

	// 表示依頼
	private bool	_OpenRq = false;
	// 表示ｱﾆﾒﾀｲﾌﾟ
	private int		_OpenType = 0;
	/// <summary>
	/// Selects the trigger in UpdateMessageWindow. Any other value still clears the open request
	/// once the window is closed, but fires no trigger.
	/// </summary>
	public const int OPENTYPE_RISE = 0;
	public const int OPENTYPE_FALL = 1;

	// 消去依頼
	private bool	_CloseRq = false;

	// 振動On依頼
	private bool	_ShakeOnRq = false;

	// 振動Off依頼
	private bool	_ShakeOffRq = false;

	// 振動中
	private bool	_tIsShake = false;

	// 振動ﾌﾚｰﾑ
	private int		_iShakeFrame = 0;

	// 自身のRectTransform
	private RectTransform	m_rectTransform;

	// 位置調整用
	[SerializeField]
	private Vector2	m_defaultMessagePosition = new Vector2(0, 110);

	// 位置調整用
	[SerializeField]
	private Vector2	m_charaMessagePosition = new Vector2(0, 200);

	// インデント１座標
	[SerializeField]
	private Vector2	m_Idt1AnchoredPositionOffset = new Vector2(32, 70);

	// インデント２座標
	[SerializeField]
	private Vector2	m_Idt2AnchoredPositionOffset = new Vector2(32, 100);

	// インデント３座標
	[SerializeField]
	private Vector2	m_Idt3AnchoredPositionOffset = new Vector2(32, 130);

//----------------------------------------------------------------------------
	// このｸﾗｽのSTART関数
	void Awake ()
	{
		// Cached for mfSetWindowEnable, which moves this object's anchoredPosition.
		m_rectTransform = GetComponent<RectTransform>();

		// Clears all text and hides every frame, so the window starts empty.
		mfClearMessageAll();

		mfSetWindowDisable();
	}

	void Update()
	{
		// This is the only place where pending requests become Animator triggers.
		UpdateMessageWindow();
	}

//----------------------------------------------------------------------------
	/// 初期化
	public void mfReset()
	{
		mfSetWindowDisable();
		mfClearMessageAll();
	}

	//----------------------------------------------------------------------------
	/// Windowの表示Objectを全Disable化
	public void mfSetWindowDisable()
	{
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			if( null != _objWindows[iLp] )
			{
				// Each group hides its own frames, so every frame in every group ends up inactive.
				_objWindows[iLp].mfSetWindowDisable();
			}
		}

		return;
	}

	//----------------------------------------------------------------------------
	/// Windowの表示Objectを引数によってEnable化
	public void
		mfSetWindowEnable(
			int							iWinType,
			AdventureMessWindowSize.eMwinSize	eWinSize,
			AdventureMessWindowSize.eMwinIdt	eWinIdt,
			AdventureMessWindowSize.eMwinPos	eWinPos
		)
	{
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			// Only the group whose list index equals iWinType gets the size, indent and position.
			// Every other non-null group is hidden entirely, and an out-of-range type hides them
			// all.
			bool tIs = ((iWinType == iLp) ? true : false);

			if( null != _objWindows[iLp] )
			{
				if( tIs )
				{
					_objWindows[iLp].mfSetWindowEnable( eWinSize, eWinIdt, eWinPos );
				}
				else
				{
					_objWindows[iLp].mfSetWindowDisable();
				}
			}
		}


		// ウィンドウ位置を調整する
		if( eWinPos == AdventureMessWindowSize.eMwinPos.ePosP )
		{
			// ePosP and ePosT use m_defaultMessagePosition, (0,110) unless overridden in the
			// Inspector. ePosC, ePosL and ePosR use m_charaMessagePosition, (0,200) by default.
			m_rectTransform.anchoredPosition = m_defaultMessagePosition;
		}
		else if( eWinPos == AdventureMessWindowSize.eMwinPos.ePosT )
		{
			m_rectTransform.anchoredPosition = m_defaultMessagePosition;
		}
		else
		{
			m_rectTransform.anchoredPosition = m_charaMessagePosition;
		}

		// インデント座標
		if( eWinIdt == AdventureMessWindowSize.eMwinIdt.eIdt2 )
		{
			// eMwinIdt has only eIdt2 and eIdt3, so a valid value always sets one of these
			// offsets.
			_objMessageBase.anchoredPosition = m_Idt2AnchoredPositionOffset;
		}
		else if( eWinIdt == AdventureMessWindowSize.eMwinIdt.eIdt3 )
		{
			_objMessageBase.anchoredPosition = m_Idt3AnchoredPositionOffset;
		}

		
		// This runs after the indent branch so the indent-1 offset overrides it. PlayMessage sets
		// the flag for messages without a line break, and it keeps its last value for direct
		// callers of this method.
		if( m_IsIndent1Display )
		{
			_objMessageBase.anchoredPosition = m_Idt1AnchoredPositionOffset;
		}
	}

	//----------------------------------------------------------------------------
	/// Windowの表示Objectのどれか1つだけEnable状態であるか？
	public bool
		mfIsWindowEnableAny()
	{
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			// Parses as (x == null) == false, that is, the entry is not null.
			if( _objWindows[iLp] == null == false && _objWindows[iLp].mfIsWindowEnableAny() )
			{
				return true;
			}
		}

		return false;
	}

	//----------------------------------------------------------------------------
	/// Message Windowの表示Objectを全Disable化
	public void mfClearMessageAll()
	{
		// None of these lists are null-checked, so every entry in all six must be assigned.
		for( int iLp = 0; iLp < _textMessLinesNorm.Count; iLp++ )
		{
			_textMessLinesNorm[iLp].text = string.Empty;
		}

		for( int iLp = 0; iLp < _textMessLinesRuby.Count; iLp++ )
		{
			_textMessLinesRuby[iLp].text = string.Empty;
		}

		for( int iLp = 0; iLp < _textMessLinesBig.Count; iLp++ )
		{
			_textMessLinesBig[iLp].text = string.Empty;
		}

		for( int iLp = 0; iLp < _objMessLinesNorm.Count; iLp++ )
		{
			_objMessLinesNorm[iLp].SetActive( false );
		}

		for( int iLp = 0; iLp < _objMessLinesRuby.Count; iLp++ )
		{
			_objMessLinesRuby[iLp].SetActive( false );
		}

		for( int iLp = 0; iLp < _objMessLinesBig.Count; iLp++ )
		{
			_objMessLinesBig[iLp].SetActive( false );
		}
	}

	//----------------------------------------------------------------------------
	/// Messageの表示
	public void
		mfSetMessage(
			int	iTgtLen,
			string	sMess,
			string	sRuby
		)
	{
		// iTgtLen indexes the parallel object and text lists for one line. sRuby must be non-null;
		// pass string.Empty for no ruby. An empty ruby leaves the ruby slot as it was, so call
		// mfClearMessageAll first to drop old ruby text.
		_objMessLinesNorm[iTgtLen].SetActive( true );
		_textMessLinesNorm[iTgtLen].text = sMess;
		if( 0 <sRuby.Length )
		{
			_objMessLinesRuby[iTgtLen].SetActive( true );
			_textMessLinesRuby[iTgtLen].text = sRuby;
		}
	}
	
	//----------------------------------------------------------------------------
	/// Bigｻｲｽﾞ文章表示
	public void
		mfSetBigMessage(
			int	iTgtLen,
			string	sMess,
			string	sRuby
		)
	{
		// In the large layout the main text goes in the big slot and the ruby goes in the normal
		// slot.
		_objMessLinesBig[iTgtLen].SetActive( true );
		_textMessLinesBig[iTgtLen].text = sMess;

		if( 0 <sRuby.Length )
		{
			_objMessLinesNorm[iTgtLen].SetActive( true );
			_textMessLinesNorm[iTgtLen].text = sRuby;
		}
	}

	//----------------------------------------------------------------------------
	/// Smallｻｲｽﾞの文章表示
	public void
		mfSetSmallMessage(
			int	iTgtLen,
			string	sMess
		)
	{
		// Small text uses the ruby slot.
		_objMessLinesRuby[iTgtLen].SetActive( true );
		_textMessLinesRuby[iTgtLen].text = sMess;
	}

	//----------------------------------------------------------------------------
	/// Messageの表示
	public void
		mfSetMessageActive(
			int	iTgtLen,
			bool	tIsActiveNorm,
			bool	tIsActiveRuby
		)
	{
		// This only ever activates slots. A false argument leaves that slot's current state
		// unchanged.
		if( tIsActiveNorm )
		{
			_objMessLinesNorm[iTgtLen].SetActive( true );
		}

		if( tIsActiveRuby )
		{
			_objMessLinesRuby[iTgtLen].SetActive( true );
		}
	}

	//----------------------------------------------------------------------------
	/// Bigｻｲｽﾞの文章表示
	public void
		mfSetBigMessageActive(
			int	iTgtLen,
			bool	tIsActiveNorm,
			bool	tIsActiveRuby
		)
	{
		if( tIsActiveNorm )
		{
			_objMessLinesBig[iTgtLen].SetActive( true );
		}

		if( tIsActiveRuby )
		{
			// Mirrors mfSetBigMessage: the ruby flag turns on the normal slot.
			_objMessLinesNorm[iTgtLen].SetActive( true );
		}
	}

	//----------------------------------------------------------------------------
	/// Smallｻｲｽﾞの文章表示
	public void
		mfSetSmallMessageActive(
			int	iTgtLen,
			bool	tIsActiveNorm
		)
	{
		if( tIsActiveNorm  )
		{
			// Small text lives in the ruby slot, as in mfSetSmallMessage.
			_objMessLinesRuby[iTgtLen].SetActive( true );
		}
	}

	//----------------------------------------------------------------------------
	/// 文字名の表示
	public void mfSetTalkName( string sTalkName, AdventureMessWindowSize.eMwinIdt eWinIdt = AdventureMessWindowSize.eMwinIdt.eIdt2,  bool IsTalkNamePlayer=false, ScriptCommandConst.WindowType eWinType = ScriptCommandConst.WindowType.normal )
	{
		//--------------------------------------------------------------------
		if( string.IsNullOrEmpty( sTalkName ) )
		{
			//	文字列が無い場合は去る
			if( _objNameWindows != null )
			{
				// A null or empty name hides every plate and clears the name text.
				for( int iLp = 0; iLp < _objNameWindows.Count; iLp++ )
				{
					if( _objNameWindows[iLp] != null )
					{
						_objNameWindows[iLp].SetActive( false );
					}
				}
			}

			if( _textNameWindow != null )
			{
				_textNameWindow.text = string.Empty;
			}

			return;
		}

		//--------------------------------------------------------------------
		//	名前が入っていたら
		if( _objNameBase != null )
		{
			// eIdt2 uses (36,-24). Any other indent uses (36,6).
			if( eWinIdt == AdventureMessWindowSize.eMwinIdt.eIdt2 )
			{
				// 2行
				_objNameBase.anchoredPosition = fNameBaseOfs[0];
			}
			else
			{
				// 3行
				_objNameBase.anchoredPosition = fNameBaseOfs[1];
			}
		}

		//--------------------------------------------------------------------
		//	名前を表示する
		if( _objNameWindows != null )
		{
			// All plates are hidden first so that only the one chosen below is visible.
			for( int iLp = 0; iLp < _objNameWindows.Count; iLp++ )
			{
				if( null != _objNameWindows[iLp] )
				{
					_objNameWindows[iLp].SetActive( false );
				}
			}
		}

		// The character budget is 7 for names shorter than 5, otherwise length + 2. Example: a
		// 3-character name gives 7 * 30 = 210 wide, and an 8-character name gives 10 * 30 = 300.
		int len = (5 > sTalkName.Length) ? 7 : sTalkName.Length + 2;
		// A player name uses entry 1 and any other name uses entry 0, so the list needs two
		// entries whenever IsTalkNamePlayer is true.
		GameObject goTarget = IsTalkNamePlayer ? _objNameWindows[1] : _objNameWindows[0];
		if( null != goTarget )
		{
			RectTransform rcTf = goTarget.GetComponent( typeof( RectTransform ) ) as RectTransform;
			if( null != rcTf )
			{
				Vector2 pos = rcTf.sizeDelta;
				// Only the width changes. The height set in the prefab is kept.
				pos.x =  len * fNameFontSize;
				rcTf.sizeDelta = pos;
			}

			goTarget.SetActive( true );
		}

		if( null != _textNameWindow )
		{
			// The text rect gets the same width as the plate.
			RectTransform rcTf = _textNameWindow.GetComponent( typeof( RectTransform ) ) as RectTransform;
			if( null != rcTf )
			{
				Vector2 pos = rcTf.sizeDelta;
				pos.x =  len * fNameFontSize;
				rcTf.sizeDelta = pos;
			}

			_textNameWindow.text = sTalkName;
		}
	}

	//----------------------------------------------------------------------------
	/// このｸﾗｽのUPDATE関数
	private void UpdateMessageWindow()
	{
		//----------------------------------
		// 振動ﾌﾚｰﾑ
		if( _tIsShake && 0 < _iShakeFrame )
		{
			// Counts down once per Update call, and only while a shake is active. A shake
			// requested with 0 or fewer frames is never stopped here and runs until mfShakeStopRq.
			// When the count reaches 0, the stop request set here is handled further down in this
			// same call.
			_iShakeFrame--;
			if( _iShakeFrame <= 0 )
			{
				// 振動Off依頼
				mfShakeStopRq();
			}
		}

		// Open依頼
		if( _OpenRq && mfIsClose() )
		{
			// The open request stays pending across frames until the window rests in CloseLoop,
			// and any transition defers it.
			if( _OpenType == OPENTYPE_RISE )
			{
				mfAnmOpen_Rise();
			}
			else if( _OpenType == OPENTYPE_FALL )
			{
				mfAnmOpen_Fall();
			}
			_OpenRq = false;
		}

		// Close依頼
		if( _CloseRq && mfIsOpen() )
		{
			// Likewise, the close request waits for OpenLoop.
			mfAnmClose();
			_CloseRq = false;
		}

		// 振動On依頼
		if( _ShakeOnRq  && !_tIsShake )
		{
			// Shake on and off are gated only by _tIsShake, not by the _AnmShake state.
			mfAnmShakeOn();
			_ShakeOnRq = false;
			_tIsShake = true;
		}

		// 振動Off依頼
		if( _ShakeOffRq  && _tIsShake )
		{
			mfAnmShakeOff();
			_ShakeOffRq = false;
			_tIsShake = false;
		}
	}


	/// メッセージ表示
	public void PlayMessage(string message)
	{
		mfClearMessageAll();
		mfSetTalkName( string.Empty );

		// Turns literal backslash-n sequences from script text into real line breaks.
		message = message.Replace (@"\n", "\n");
		char[] Newline = "\n".ToCharArray();

		// Without a line break only work[0] is filled and the other two stay null and are skipped
		// unless text carries into them.
		// Split returns at most 3 lines; any further line breaks stay inside the third line.
		string[] work = new string[3];

		// インデント１判定
		m_IsIndent1Display = false;
		if( message.Contains("\n") )
		{
			// With one line break, Split returns only two elements, so the loops below run twice
			// and the indent stays eIdt2.
			work = message.Split( Newline, 3 );
		}
		else
			
		{
			work[0] = message;
			m_IsIndent1Display = true;
		}

		AdventureMessWindowSize.eMwinSize	iSizeTmp = AdventureMessWindowSize.eMwinSize.eSize20;
		AdventureMessWindowSize.eMwinIdt	eIdtTmp  = AdventureMessWindowSize.eMwinIdt.eIdt2;
		string	sSaveTmp = string.Empty;

		for( int iLp=0; iLp<work.Length; iLp++ )
		{
			// Skips a slot that has no text and no carried-over overflow.
			if( string.IsNullOrEmpty( work[iLp] ) && string.IsNullOrEmpty( sSaveTmp ) )
			{
				continue;
			}

			string	sTmp = sSaveTmp + work[iLp];
			// Wraps at 25 characters and carries the remainder into the next slot. Example: a
			// 30-character line keeps the first 25, carries 5 to the next slot and switches to
			// eSize25. Text still carried after the last slot is not shown.
			if( sTmp.Length > 25 )
			{
				sSaveTmp = sTmp.Substring( 25 );	// Save文字切り出し
				work[iLp] = sTmp.Substring( 0, 25 );	//	今回文字切り出し
				iSizeTmp = AdventureMessWindowSize.eMwinSize.eSize25;
			}
			else
			{
				sSaveTmp = string.Empty;
				work[iLp] = sTmp;
			}

			// 3行目なら
			if( iLp == 2 )
			{
				// Three-line indent is chosen only when slot 2 actually gets text.
				eIdtTmp = AdventureMessWindowSize.eMwinIdt.eIdt3;
			}

			{
				// Activates the normal and ruby slots for each non-skipped line. The ruby text
				// stays empty from mfClearMessageAll.
				mfSetMessageActive( iLp, true, true );
			}
		}

		// Window左右配置
		mfSetWindowAside( ScriptCommandConst.WindowPosition.center, iSizeTmp, eIdtTmp );

		// Window表示
		mfSetWindowEnable(
			(int)AdventureMessageCtrl.eMwinType.eType01,
			iSizeTmp,
			eIdtTmp,
			AdventureMessWindowSize.eMwinPos.ePosC );

		// 文章表示
		for( int iLp=0; iLp<work.Length; iLp++ )
		{
				// Every slot is written, including skipped ones, each with empty ruby.
				mfSetMessage( iLp, work[iLp], string.Empty );
		}

		// 表示
		mfOpenRq(OPENTYPE_FALL);
	}


	//----------------------------------
	// 表示依頼
	public void mfOpenRq( int open_type )
	{
		// The latest request wins: opening cancels a pending close.
		_OpenType = open_type;
		_OpenRq = true;
		_CloseRq = false;
	}

	//----------------------------------
	// 消去依頼
	public void mfCloseRq()
	{
		// Closing cancels a pending open.
		_CloseRq = true;
		_OpenRq = false;
	}

	//----------------------------------
	// 振動On依頼
	public void mfShakeRq( int iFrame )
	{
		// Sets a fresh countdown and cancels a pending stop.
		_ShakeOnRq = true;
		_ShakeOffRq = false;
		_iShakeFrame = iFrame;
	}

	//----------------------------------
	// 振動Off依頼
	public void mfShakeStopRq()
	{
		// Zeroing the counter stops the countdown in UpdateMessageWindow.
		_ShakeOffRq = true;
		_ShakeOnRq = false;
		_iShakeFrame = 0;
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ Open
	private void mfAnmOpen_Rise()
	{
		_AnmInOut.SetTrigger( sTriggerOpen_Rise );
	}

	private void mfAnmOpen_Fall()
	{
		_AnmInOut.SetTrigger( sTriggerOpen_Fall );
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ Close
	private void mfAnmClose()
	{
		_AnmInOut.SetTrigger( sTriggerClose );
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ ShakeOn
	private void mfAnmShakeOn()
	{
		_AnmShake.SetTrigger( sTriggerShakeOn );
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ ShakeOff
	private void mfAnmShakeOff()
	{
		_AnmShake.SetTrigger( sTriggerShakeOff );
	}

	public bool mfIsOpen()
	{
		// ﾄﾗﾝｼﾞｼｮﾝ中か？
		if( _AnmInOut.IsInTransition(0) )
		{
			return false;
		}

		if( _AnmInOut.GetCurrentAnimatorStateInfo(0).IsName (sStateOpenLoop) )
		{
			return true;
		}
		
		return false;
	}

	public bool mfIsClose()
	{
		// ﾄﾗﾝｼﾞｼｮﾝ中か？
		if( _AnmInOut.IsInTransition(0) )
		{
			return false;
		}

		if( _AnmInOut.GetCurrentAnimatorStateInfo(0).IsName (sStateCloseLoop) )
		{
			return true;
		}
		
		return false;
	}

	// 振動ｱﾆﾒﾁｪｯｸ
	private bool mfIsShake()
	{
		// ﾄﾗﾝｼﾞｼｮﾝ中か？
		if( _AnmShake.IsInTransition(0) )
		{
			return false;
		}

		// This is a state check against the shake Animator, distinct from the shake trigger.
		if( _AnmShake.GetCurrentAnimatorStateInfo(0).IsName (sStateShakeLoop) )
		{
			return true;
		}
		
		return false;
	}

	//----------------------------------------------------------------------------
	/// ｳｨﾝﾄﾞｳ左右配置設定
	public void
		mfSetWindowAside(
			ScriptCommandConst.WindowPosition		ePos,
			AdventureMessWindowSize.eMwinSize	eSize,
			AdventureMessWindowSize.eMwinIdt	eIdt
		)
	{
		Vector2	vSize = Vector2.zero;
		// Table index is indent * 2 + size. Example: eIdt3 with eSize25 reads entry 3, (944,216).
		// Any other combination leaves vSize at zero.
		if( eIdt == AdventureMessWindowSize.eMwinIdt.eIdt2 )
		{
			// 2行
			if( eSize == AdventureMessWindowSize.eMwinSize.eSize20 )
			{
				vSize = AdventureMessWindowSize._SIZE_WINDOW[0];
			}
			if( eSize == AdventureMessWindowSize.eMwinSize.eSize25 )
			{
				vSize = AdventureMessWindowSize._SIZE_WINDOW[1];
			}
		}
		else if( eIdt == AdventureMessWindowSize.eMwinIdt.eIdt3 )
		{
			// 3行
			if( eSize == AdventureMessWindowSize.eMwinSize.eSize20 )
			{
				vSize = AdventureMessWindowSize._SIZE_WINDOW[2];
			}
			if( eSize == AdventureMessWindowSize.eMwinSize.eSize25 )
			{
				vSize = AdventureMessWindowSize._SIZE_WINDOW[3];
			}
		}
				
		// Center is (0,0), left is (-128,0) and right is (128,0). Any other WindowPosition leaves
		// both position and size untouched.
		if( ePos == ScriptCommandConst.WindowPosition.center )
		{
			_rectWinAndMess.anchoredPosition = new Vector2( 0, 0 );
            _rectWinAndMess.sizeDelta = vSize;

		}
		else if( ePos == ScriptCommandConst.WindowPosition.left )
		{
			_rectWinAndMess.anchoredPosition = new Vector2( -128, 0 );
            _rectWinAndMess.sizeDelta = vSize;
		}
		else if( ePos == ScriptCommandConst.WindowPosition.right )
		{
			_rectWinAndMess.anchoredPosition = new Vector2( 128, 0 );
            _rectWinAndMess.sizeDelta = vSize;
		}
	}
}	
