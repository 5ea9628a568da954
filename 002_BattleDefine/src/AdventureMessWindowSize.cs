/*
 * Keeps a flat list of window-frame GameObjects and shows at most one of them, picked by turning a
 * size, an indent and a position option into a single list index. Awake hides every frame.
 * mfSetWindowEnable activates the frame at the computed index and deactivates all the others.
 * mfIsWindowEnableAny reports whether any non-null frame is self-active. The static _SIZE_WINDOW
 * table is read by AdventureMessageCtrl.mfSetWindowAside, indexed as indent * 2 + size.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------------------------------------------------------
public class AdventureMessWindowSize
    : MonoBehaviour
{
	/// <summary>
	/// ｳｨﾝﾄﾞｳｻｲｽﾞ
	/// </summary>
	public enum eMwinSize
	{
		/// <summary>
		/// The integer values of these three enums feed the index arithmetic in mfSetWindowEnable,
		/// so reordering or inserting members changes which frame gets chosen.
		/// </summary>
		eSize20 = 0,	///< 20文字
		eSize25,		///< 25文字
		_MAX
	};

	/// <summary>
	/// ｳｨﾝﾄﾞｳ行ｲﾝﾃﾞﾝﾄ設定
	/// </summary>
	public enum eMwinIdt
	{
		eIdt2 = 0,		///< 2行ｲﾝﾃﾞﾝﾄ
		eIdt3,			///< 3行ｲﾝﾃﾞﾝﾄ
		_MAX
	};

	/// <summary>
	/// ｳｨﾝﾄﾞｳ位置設定
	/// </summary>
	public enum eMwinPos
	{
		ePosC = 0,		///< 中央
		ePosL,			///< 左
		ePosR,			///< 右
		ePosP,			///< ﾌﾟﾚｲﾔｰ
		ePosT,			///< 上下中央
		_MAX
	};

//----------------------------------------------------------------------------
	// 736×208  944×208  736×216  944×216

	public static Vector2[] _SIZE_WINDOW = new Vector2[]
	{
		new Vector2 (736.0f, 208.0f),
		new Vector2 (944.0f, 208.0f),
		new Vector2 (736.0f, 216.0f),
		new Vector2 (944.0f, 216.0f),
	};

//----------------------------------------------------------------------------
	// ｳｨﾝﾄﾞｳ表示対象
	[SerializeField]
	public List<GameObject> _objWindows;

//----------------------------------------------------------------------------
	// このｸﾗｽのAwake関数
	void Awake ()
	{
		// Starts with every frame hidden, so nothing shows until mfSetWindowEnable picks one.
		mfSetWindowDisable();
	}

//----------------------------------------------------------------------------
	// このｸﾗｽのSTART関数
	void Start ()
	{
	}

//----------------------------------------------------------------------------
	// このｸﾗｽのUPDATE関数
	void Update ()
	{
	}

//----------------------------------------------------------------------------
	/// Windowの表示Objectを全Disable化
	public void mfSetWindowDisable()
	{
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			if( null != _objWindows[iLp] )
			{
				_objWindows[iLp].SetActive( false );
			}
		}

		return;
	}

//----------------------------------------------------------------------------
	/// Windowの表示Objectを引数によってEnable化
	public void
		mfSetWindowEnable(
			eMwinSize	eWinSize,
			eMwinIdt	eWinIdt,
			eMwinPos	eWinPos
		)
	{
		int	iTgtNum = 0;
		// Indent is the outermost block, then size, then position, so the list is expected in that
		// order with 2 * 2 * 5 = 20 entries. Example: eIdt3 (1), eSize25 (1), ePosR (2) gives
		// 1*2*5 + 1*5 + 2 = 17.
		iTgtNum += ((int)eWinIdt * (int)eMwinSize._MAX * (int)eMwinPos._MAX);
		iTgtNum += ((int)eWinSize * (int)eMwinPos._MAX);
		iTgtNum += (int)eWinPos;
		for( int iLp = 0; iLp < _objWindows.Count; iLp++ )
		{
			if( null != _objWindows[iLp] )
			{
				// Every frame is compared against the target index, so an index past the end of
				// the list leaves all frames hidden.
				_objWindows[iLp].SetActive( (iTgtNum == iLp) ? true : false);
			}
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
			// activeSelf reads only the object's own flag, not whether its parents are active. The
			// method returns on the first active frame, so it does not check that exactly one is
			// on.
			if( null != _objWindows[iLp] && _objWindows[iLp].gameObject.activeSelf )
			{
				return true;
			}
		}

		return false;
	}
}
