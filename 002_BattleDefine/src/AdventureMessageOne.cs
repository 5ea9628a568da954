/*
 * Runs a message window with a single Animator for open, close and shake. Frames are chosen by
 * list index, and lines are filled into normal, ruby and large text slots. Public calls only set
 * request flags. UpdateMessageWindow, run every frame, fires the Animator triggers: open once the
 * window rests in the closed loop, close once it rests in the open loop, and shake on or off
 * according to the _tIsShake flag. Awake and mfReset clear all text and hide every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AdventureMessageOne : MonoBehaviour
{
//	Anim Const sName
	private const string sStateCloseLoop	= "MessageWindow_CloseLoop";
	private const string sStateOpenLoop		= "MessageWindow_OpenLoop";
	private const string sStateShakeLoop	= "MessageWindow_ShakeOn";
	private const string sTriggerOpen		= "Open";
	private const string sTriggerClose		= "Close";
	private const string sTriggerShakeOn	= "ShakeOn";
	private const string sTriggerShakeOff	= "ShakeOff";

//----------------------------------------------------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳ図柄
	[SerializeField]
	public List<GameObject> _objWindows;

	// ﾒｯｾｰｼﾞ表示窓（通常文字）
	[SerializeField]
	public List<GameObject> _objMessBases;

	// ﾒｯｾｰｼﾞ表示窓（ルビ文字）
	[SerializeField]
	public List<GameObject> _objMessRubys;

	// ﾒｯｾｰｼﾞ表示窓（大文字）
	[SerializeField]
	public List<GameObject> _objMessBigs;

	// ﾒｯｾｰｼﾞ表示窓（通常文字）
	[SerializeField]
	public List<Text> _textMessBases;

	// ﾒｯｾｰｼﾞ表示窓（ルビ文字）
	[SerializeField]
	public List<Text> _textMessRubys;

	// ﾒｯｾｰｼﾞ表示窓（大文字）
	[SerializeField]
	public List<Text> _textMessBigs;

	// ﾒｯｾｰｼﾞ開閉ｱﾆﾒｰｼｮﾝの窓
	[SerializeField]
	public Animator _AnmMessWindow;

	// 表示依頼
	private bool	_OpenRq = false;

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


//----------------------------------------------------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳﾀｲﾌﾟ
	public enum	eMwinType
	{
		/// <summary>
		/// These values are indices into _objWindows, as used by mfSetWindowEnable.
		/// </summary>
		eType01 = 0,	///< ﾌﾟﾚﾔｰ主観
		eType02,		///< ｷｬﾗ文章
		eType03,		///< ｽﾞｰﾑお客様
		eType04,		///< ｽﾞｰﾑお客様+

		_MAX
	};

//----------------------------------------------------------------------------
	// このｸﾗｽのAwake関数
	void Awake ()
	{
		// Starts with empty text and every frame hidden.
		mfClearMessageAll();

		mfSetWindowDisable();
	}

//----------------------------------------------------------------------------
	// このｸﾗｽのSTART関数
	void Start ()
	{
	}

	void Update()
	{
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
			// There is no null check here, so every list entry must be assigned.
			_objWindows[iLp].SetActive( false );
		}

		return;
	}

	//----------------------------------------------------------------------------
	/// Windowの表示Objectを引数によってEnable化
	public void
		mfSetWindowEnable(
			int	iWinType
		)
	{
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			// Only the entry whose index equals iWinType is shown. An out-of-range type hides
			// every frame.
			_objWindows[iLp].SetActive( (iWinType == iLp) ? true : false );
		}

		return;
	}

	//----------------------------------------------------------------------------
	/// Windowの表示Objectのどれか1つだけEnable状態であるか？
	public bool
		mfIsWindowEnableAny()
	{
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			// Returns true on the first self-active frame, and does not check parent activity.
			if( _objWindows[iLp].gameObject.activeSelf )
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
		// All six lists are used without null checks.
		for( int iLp = 0; iLp < _textMessBases.Count; iLp++ )
		{
			_textMessBases[iLp].text = string.Empty;
		}

		for( int iLp = 0; iLp < _textMessRubys.Count; iLp++ )
		{
			_textMessRubys[iLp].text = string.Empty;
		}

		for( int iLp = 0; iLp < _textMessBigs.Count; iLp++ )
		{
			_textMessBigs[iLp].text = string.Empty;
		}

		for( int iLp = 0; iLp < _objMessBases.Count; iLp++ )
		{
			_objMessBases[iLp].SetActive( false );
		}

		for( int iLp = 0; iLp < _objMessRubys.Count; iLp++ )
		{
			_objMessRubys[iLp].SetActive( false );
		}

		for( int iLp = 0; iLp < _objMessBigs.Count; iLp++ )
		{
			_objMessBigs[iLp].SetActive( false );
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
		// iTgtLen indexes the parallel lists. sRuby must be non-null, and an empty ruby leaves the
		// ruby slot as it was.
		_objMessBases[iTgtLen].SetActive( true );
		_textMessBases[iTgtLen].text = sMess;

		if( 0 <sRuby.Length )
		{
			_objMessRubys[iTgtLen].SetActive( true );
			_textMessRubys[iTgtLen].text = sRuby;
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
		// The large layout puts the main text in the big slot and the ruby in the base slot.
		_objMessBigs[iTgtLen].SetActive( true );
		_textMessBigs[iTgtLen].text = sMess;

		if( 0 <sRuby.Length )
		{
			_objMessBases[iTgtLen].SetActive( true );
			_textMessBases[iTgtLen].text = sRuby;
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
		_objMessRubys[iTgtLen].SetActive( true );
		_textMessRubys[iTgtLen].text = sMess;
	}

	//----------------------------------------------------------------------------
	/// このｸﾗｽのUPDATE関数
	private void UpdateMessageWindow()
	{
		//----------------------------------
		// 振動ﾌﾚｰﾑ
		if( _tIsShake && 0 < _iShakeFrame )
		{
			// Counts down once per Update call while shaking. A shake started with 0 or fewer
			// frames never stops on its own. When the count reaches 0, the stop request is handled
			// later in this same call.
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
			// The open request stays pending until the window rests in the closed loop, and any
			// transition defers it.
			mfAnmOpen();
			_OpenRq = false;
		}

		// Close依頼
		if( _CloseRq && mfIsOpen() )
		{
			// The close request waits for the open loop.
			mfAnmClose();
			_CloseRq = false;
		}

		// 振動On依頼
		if( _ShakeOnRq  && !_tIsShake )
		{
			// The shake triggers go to the same Animator as open and close, gated only by
			// _tIsShake.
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

	//----------------------------------
	// 表示依頼
	public void mfOpenRq()
	{
		// The latest request wins: opening cancels a pending close.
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
		_ShakeOnRq = true;
		_ShakeOffRq = false;
		// Sets a fresh countdown and cancels a pending stop.
		_iShakeFrame = iFrame;
	}

	//----------------------------------
	// 振動Off依頼
	public void mfShakeStopRq()
	{
		_ShakeOffRq = true;
		_ShakeOnRq = false;
		// Zeroing the counter stops the countdown.
		_iShakeFrame = 0;
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ Open
	private void mfAnmOpen()
	{
		_AnmMessWindow.SetTrigger( sTriggerOpen );
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ Close
	private void mfAnmClose()
	{
		_AnmMessWindow.SetTrigger( sTriggerClose );
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ ShakeOn
	private void mfAnmShakeOn()
	{
		_AnmMessWindow.SetTrigger( sTriggerShakeOn );
	}

	//----------------------------------
	// ﾒｯｾｰｼﾞｳｨﾝﾄﾞｳｱﾆﾒ ShakeOff
	private void mfAnmShakeOff()
	{
		_AnmMessWindow.SetTrigger( sTriggerShakeOff );
	}

	private bool mfIsOpen()
	{
		// ﾄﾗﾝｼﾞｼｮﾝ中か？
		if( _AnmMessWindow.IsInTransition(0) )
		{
			// Returns false during any layer-0 transition, so requests wait for the animation to
			// settle.
			return false;
		}

		if( _AnmMessWindow.GetCurrentAnimatorStateInfo(0).IsName (sStateOpenLoop) )
		{
			return true;
		}
		
		return false;
	}

	private bool mfIsClose()
	{
		// ﾄﾗﾝｼﾞｼｮﾝ中か？
		if( _AnmMessWindow.IsInTransition(0) )
		{
			return false;
		}

		if( _AnmMessWindow.GetCurrentAnimatorStateInfo(0).IsName (sStateCloseLoop) )
		{
			return true;
		}
		
		return false;
	}

	// 振動ｱﾆﾒﾁｪｯｸ
	private bool mfIsShake()
	{
		// ﾄﾗﾝｼﾞｼｮﾝ中か？
		if( _AnmMessWindow.IsInTransition(0) )
		{
			return false;
		}

		if( _AnmMessWindow.GetCurrentAnimatorStateInfo(0).IsName (sStateShakeLoop) )
		{
			// Checks only the current layer-0 state name, on the same Animator used for open and
			// close.
			return true;
		}
		
		return false;
	}
}
