/*
 * Reveals a message one character at a time while keeping the layout fixed: every character is
 * always emitted, and unsent ones are wrapped in a transparent rich-text colour. Callers run
 * Initialize, then optionally SetColor and SetText, then StartSending. Update advances a
 * fractional counter by characters per second times frame time and rebuilds the string through
 * CreateText. Colour ranges set each character's base colour and also retint the attached outline
 * and gradation, whose original colours Initialize restores.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テキストのアルファ送り（1文字ずつ表示していく）
/// 未表示の文字は透明色のリッチテキストで置いておくので、文字の配置は最初から変わらない。
/// </summary>
[RequireComponent( typeof( Text ) )]
public class TextAlphaSendCtrl : MonoBehaviour
{
	/// <summary>
	/// 文字範囲の色指定（StartIndex～EndIndexは1始まり、両端を含む）
	/// 色は"red"や"#ff0000"のようなリッチテキストの色
	/// </summary>
	public class TextColorParameter
	{
		/// <summary>
		/// Both ends are 1-based and inclusive: StartIndex 2 and EndIndex 4 cover string indices 1
		/// to 3.
		/// </summary>
		public int		StartIndex;
		public int		EndIndex;
		public string	BaseColor;
		public string	OutLineColor;
		public string	GradationColor;

		public TextColorParameter( int a_StartIndex, int a_EndIndex, string a_BaseColor, string a_OutLineColor, string a_GradationColor )
		{
			StartIndex		= a_StartIndex;
			EndIndex		= a_EndIndex;
			BaseColor		= a_BaseColor;
			OutLineColor	= a_OutLineColor;
			GradationColor	= a_GradationColor;
		}
	}

	/// <summary>未表示の文字の色</summary>
	private const string HIDE_COLOR = "#00000000";

	/// <summary>1秒に送る文字数</summary>
	[SerializeField]
	private float m_SendCharPerSec = 30f;

	private Text						m_Text			= null;
	private string						m_Message		= string.Empty;
	private List<TextColorParameter>	m_Colors		= new List<TextColorParameter>();
	/// <summary>
	/// Fractional count of revealed characters, truncated to int when the text is built; at 30 per
	/// second, a 0.05 s frame adds 1.5.
	/// </summary>
	private float						m_SendCount		= 0f;
	private bool						m_IsSending		= false;
	private StringBuilder				m_StringBuilder	= new StringBuilder();

	// Textに付いている縁取り・グラデーションと、その元の色（色指定の縁取り色・グラデーション色を付ける）
	private UiOutline2D					m_Outline		= null;
	private UiGradation2D				m_Gradation		= null;
	private Color32						m_OutlineColor;
	private Color32[]					m_GradationColors;

	/// <summary>
	/// 初期化（文字と色指定を消す）
	/// </summary>
	public void Initialize()
	{
		// 初回の呼び出し（元の縁取り色・グラデーション色をここで覚えておく）
		if ( m_Text == null )
		{
			// Components are looked up only on the first call, detected by m_Text still being
			// null, so later colours from SetColor never replace the captured originals.
			m_Outline	= GetComponent<UiOutline2D>();
			m_Gradation	= GetComponent<UiGradation2D>();
			if ( m_Outline != null )
			{
				m_OutlineColor = m_Outline.Color;
			}
			if ( m_Gradation != null )
			{
				m_GradationColors = new Color32[] { m_Gradation.ColorLeft, m_Gradation.ColorRight };
			}
		}
		// Every call restores the captured colours, which undoes the tint from earlier SetColor
		// calls.
		if ( m_Outline != null )
		{
			m_Outline.Color = m_OutlineColor;
		}
		if ( m_Gradation != null )
		{
			m_Gradation.ColorLeft	= m_GradationColors[0];
			m_Gradation.ColorRight	= m_GradationColors[1];
		}
		m_Text		= GetComponent<Text>();
		m_Message	= string.Empty;
		m_Colors.Clear();
		m_SendCount	= 0f;
		m_IsSending	= false;
		m_Text.text	= string.Empty;
	}

	/// <summary>
	/// 文字範囲の色指定を追加（縁取り色・グラデーション色はTextの縁取り・グラデーションに付ける）
	/// </summary>
	public void SetColor( TextColorParameter a_Color )
	{
		m_Colors.Add( a_Color );
		Color color;
		// Only a parsable outline colour retints the outline, and each call overwrites the last,
		// so the most recently added range sets the tint for the whole Text.
		if ( m_Outline != null && ColorUtility.TryParseHtmlString( a_Color.OutLineColor, out color ) )
		{
			m_Outline.Color = color;
		}
		// The gradation runs from the base colour on the left to the gradation colour on the
		// right; the left side changes only if the base colour also parses.
		if ( m_Gradation != null && ColorUtility.TryParseHtmlString( a_Color.GradationColor, out color ) )
		{
			Color baseColor;
			if ( ColorUtility.TryParseHtmlString( a_Color.BaseColor, out baseColor ) )
			{
				m_Gradation.ColorLeft = baseColor;
			}
			m_Gradation.ColorRight = color;
		}
	}

	/// <summary>
	/// 送る文字の設定
	/// </summary>
	public void SetText( string a_Text )
	{
		m_Message = a_Text;
	}

	/// <summary>
	/// 送り開始
	/// </summary>
	public void StartSending()
	{
		m_SendCount	= 0f;
		m_IsSending	= true;
		ApplyText();
	}

	/// <summary>
	/// 1秒に送る文字数の設定
	/// </summary>
	public void SetSendCharPerSec( float a_CharPerSec )
	{
		m_SendCharPerSec = a_CharPerSec;
	}

	/// <summary>
	/// 送り中か
	/// </summary>
	public bool IsSending()
	{
		return m_IsSending;
	}

	/// <summary>
	/// 送った文字数
	/// </summary>
	public int GetSendCount()
	{
		return (int)m_SendCount;
	}

	/// <summary>
	/// 残りを全部表示して送りを終える
	/// </summary>
	public void SendAll()
	{
		m_SendCount	= m_Message.Length;
		m_IsSending	= false;
		ApplyText();
	}

	void Update()
	{
		if ( !m_IsSending )
		{
			return;
		}

		m_SendCount += m_SendCharPerSec * Time.deltaTime;
		if ( m_SendCount >= m_Message.Length )
		{
			m_SendCount	= m_Message.Length;
			m_IsSending	= false;
		}
		ApplyText();
	}

	private void ApplyText()
	{
		m_Text.text = CreateText( m_Message, (int)m_SendCount, m_Colors, m_StringBuilder );
	}

	/// <summary>
	/// 送った文字数までを表示、残りを透明にしたテキストを作る
	/// </summary>
	public static string CreateText( string a_Message, int a_SendCount, List<TextColorParameter> a_Colors, StringBuilder a_StringBuilder )
	{
		a_StringBuilder.Length = 0;
		for ( int i = 0; i < a_Message.Length; i++ )
		{
			// Sent characters take their range colour, looked up by 1-based number; the rest get
			// the hidden colour. For "abc" with count 1 and no ranges, 'a' is appended bare, and
			// 'b' and 'c' are each wrapped in a hidden colour tag.
			string color = ( i < a_SendCount ) ? GetBaseColor( a_Colors, i + 1 ) : HIDE_COLOR;
			// Null means a sent character with no range colour, so it is appended untagged and
			// uses the Text's own colour.
			if ( color != null )
			{
				a_StringBuilder.Append( "<color=" ).Append( color ).Append( ">" ).Append( a_Message[i] ).Append( "</color>" );
			}
			else
			{
				a_StringBuilder.Append( a_Message[i] );
			}
		}
		return a_StringBuilder.ToString();
	}

	/// <summary>
	/// 文字（1始まり）の色指定
	/// </summary>
	private static string GetBaseColor( List<TextColorParameter> a_Colors, int a_CharNo )
	{
		for ( int i = 0; i < a_Colors.Count; i++ )
		{
			// The first range in insertion order that contains the character and has a non-empty
			// base colour wins; ranges that hold only outline or gradation colours are skipped.
			if ( a_Colors[i].StartIndex <= a_CharNo && a_CharNo <= a_Colors[i].EndIndex && !string.IsNullOrEmpty( a_Colors[i].BaseColor ) )
			{
				return a_Colors[i].BaseColor;
			}
		}
		return null;
	}
}
