/*
 * Keeps locked and unlocked colour sets for the text, outline and gold-gradation parts of a
 * chapter banner and applies them to every part or to a single one. Each enum value is an index
 * into the inspector arrays, and MAX gives the number of parts.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestChapterLockChangeColorCtrl : MonoBehaviour {

	//	変更項目.
	public enum CHANGE_COLOR_TYPE
	{
		CHAPTER = 0,			//	章の名前.
		CHAPTER_DESC,			//	章の説明.
		RESET_BUTTON,			//	リセットボタン.
		SUPPRESSION_NAME,		//	制圧度.
		SUPPESSION_RATE,		//	〇％.
		MAX,					//	終端.
	};

	//	グラデのもの.
	public enum CHANGE_GRADATION_GOLD_COLOR
	{
		CHAPTER = 0,			//	章の名前.
		SUPPESSION_TEXT,		//	制圧度.
		MAX,					//	終端.
	}

	/// <summary>
	/// These arrays are indexed by CHANGE_COLOR_TYPE, so the inspector order must match the header
	/// and each array needs at least MAX entries.
	/// </summary>
	[ SerializeField ][ Header( "0:章の名前,1:章の説明,2:リセットボタン,3:制圧度,4:〇％" ) ]
	private Text[]		m_Texts				= new Text[(int)CHANGE_COLOR_TYPE.MAX];
	[ SerializeField ][ Header( "0:章の名前,1:章の説明,2:リセットボタン,3:制圧度,4:〇％" ) ]
	private UiOutline2D[] m_TextOutLines	= new UiOutline2D[(int)CHANGE_COLOR_TYPE.MAX];

	/// <summary>
	/// Indexed by CHANGE_GRADATION_GOLD_COLOR; both gradations take the same left and right
	/// colours.
	/// </summary>
	[ SerializeField ][ Header( "0:章の名前,1:制圧度" ) ]
	private UiGradation2D[] m_GoldGradations  = new UiGradation2D[(int)CHANGE_GRADATION_GOLD_COLOR.MAX];

	[SerializeField]	private Color[]		m_LockTextColors			= new Color[(int)CHANGE_COLOR_TYPE.MAX];
	[SerializeField]	private Color[]		m_UnlockTextColors			= new Color[(int)CHANGE_COLOR_TYPE.MAX];
	[SerializeField]	private Color[]		m_LockTextOutlineColors		= new Color[(int)CHANGE_COLOR_TYPE.MAX];
	[SerializeField]	private Color[]		m_UnlockTextOutlineColors	= new Color[(int)CHANGE_COLOR_TYPE.MAX];
	/// <summary>
	/// Index 0 sets ColorLeft and index 1 sets ColorRight, here and in m_UnlockGradationTextColors.
	/// </summary>
	[ SerializeField ][ Header( "0:ColorLeftの色,1:ColorRightの色" )  ]
	private Color[]		m_LockGradationTextColors	= new Color[2];
	[SerializeField]	private Color[]		m_UnlockGradationTextColors	= new Color[2];

	/// <summary>
	/// 全項目にロック時の色を設定する.
	/// </summary>
	public void AllChangeLockColor()
	{
		for( int i = 0; i < (int)CHANGE_COLOR_TYPE.MAX; i++ )
		{
			m_Texts[ i ].color		= m_LockTextColors[ i ];
			m_TextOutLines[ i ].Color	= m_LockTextOutlineColors[ i ];
		}

		for( int i = 0; i < (int)CHANGE_GRADATION_GOLD_COLOR.MAX; i++ )
		{
			m_GoldGradations[ i ].ColorLeft	= m_LockGradationTextColors[ 0 ];
			m_GoldGradations[ i ].ColorRight	= m_LockGradationTextColors[ 1 ];
		}
	}

	/// <summary>
	/// 全項目にアンロック時の色を設定する.
	/// </summary>
	public void AllChangeUnlockColor()
	{
		for( int i = 0; i < (int)CHANGE_COLOR_TYPE.MAX; i++ )
		{
			m_Texts[ i ].color			= m_UnlockTextColors[ i ];
			m_TextOutLines[ i ].Color	= m_UnlockTextOutlineColors[ i ];
		}

		for( int i = 0; i < (int)CHANGE_GRADATION_GOLD_COLOR.MAX; i++ )
		{
			m_GoldGradations[ i ].ColorLeft	= m_UnlockGradationTextColors[ 0 ];
			m_GoldGradations[ i ].ColorRight	= m_UnlockGradationTextColors[ 1 ];
		}
	}

	/// <summary>
	/// 指定した項目にロック時の色を設定する.
	/// </summary>
	/// <param name="changeType"></param>
	public void ChangeLockColor( CHANGE_COLOR_TYPE changeType )
	{
		// The enum value picks the same slot in the text, outline and colour arrays, so a value of
		// MAX or above throws.
		m_Texts[ (int)changeType ].color			= m_LockTextColors[ (int)changeType ];
		m_TextOutLines[ (int)changeType ].Color	= m_LockTextOutlineColors[ (int)changeType ];
	}

	/// <summary>
	/// 指定したグラデーション項目にロック時の色を設定する.
	/// </summary>
	/// <param name="changeType"></param>
	public void ChangeLockGoldGradationColor( CHANGE_GRADATION_GOLD_COLOR changeType )
	{
		m_GoldGradations[ (int)changeType ].ColorLeft	= m_LockGradationTextColors[ 0 ];
		m_GoldGradations[ (int)changeType ].ColorRight	= m_LockGradationTextColors[ 1 ];
	}

	/// <summary>
	/// 指定した項目にアンロック時の色を設定する.
	/// </summary>
	/// <param name="changeType"></param>
	public void ChangeUnlockColor( CHANGE_COLOR_TYPE changeType )
	{
		m_Texts[ (int)changeType ].color			= m_UnlockTextColors[ (int)changeType ];
		m_TextOutLines[ (int)changeType ].Color	= m_UnlockTextOutlineColors[ (int)changeType ];
	}

	/// <summary>
	/// 指定したグラデーション項目にアンロック時の色を設定する.
	/// </summary>
	/// <param name="changeType"></param>
	public void ChangeUnlockGoldGradationColor( CHANGE_GRADATION_GOLD_COLOR changeType )
	{
		m_GoldGradations[ (int)changeType ].ColorLeft	= m_UnlockGradationTextColors[ 0 ];
		m_GoldGradations[ (int)changeType ].ColorRight	= m_UnlockGradationTextColors[ 1 ];
	}
}
