/*
 * Shows a message through the attached TextAlphaSendCtrl after ScriptCommandMessageAction parses
 * it, so message markup becomes plain text plus per-segment color parameters. SetText resets the
 * sender, parses, rebuilds the text, applies the colors, sets the text and starts sending, in that
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ビギナーのアルファ送りを利用して改行コードを解釈する処理
/// とりあえず改行のみに対応
/// </summary>
[RequireComponent( typeof( Text ) )]
[RequireComponent( typeof( TextAlphaSendCtrl ) )]
public class CustomAlphaText : MonoBehaviour
{
	/// <summary>
	/// 親に持っているTextAlphaSendCtrl;
	/// ゲームオブジェクトに対して、アタッチされているものであればどれでも対応する。
	/// </summary>
	[SerializeField]
	private TextAlphaSendCtrl m_TextAlphaSendCtrl;

	private ScriptCommandMessageAction m_AdvScriptMessage = new ScriptCommandMessageAction();
	private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();
	private List<TextAlphaSendCtrl.TextColorParameter> m_TextColors = new List<TextAlphaSendCtrl.TextColorParameter>();

	/// <summary>
	/// テキストの表示
	/// </summary>
	public void SetText( string text )
	{
		m_TextAlphaSendCtrl.Initialize();

		m_AdvScriptMessage.SetMessage( text );

		// Only the first parsed text line is used; any later entries in _TextLineList are ignored.
		string changeText = GetTextLineByAdventureMessageFormat( m_AdvScriptMessage._TextLineList[ 0 ]._BaseList );

		if( m_TextColors != null )
		{
			for( int i = 0; i < m_TextColors.Count; i++ )
			{
				// Colors are applied before SetText and StartSending. The rebuild call above must
				// run first, because it clears and refills m_TextColors.
				this.m_TextAlphaSendCtrl.SetColor( this.m_TextColors[i] );
			}
		}

		m_TextAlphaSendCtrl.SetText( changeText );
		m_TextAlphaSendCtrl.StartSending();
	}

	/// <summary>
	/// アドベンチャーテキストから取得したテキストで文章を作る。
	/// </summary>
	private string GetTextLineByAdventureMessageFormat( List<ScriptCommandMessageAction.SubText> subTexts )
	{
		m_TextColors.Clear();

		m_StringBuilder.Length = 0;

		for( int i = 0; i < subTexts.Count; i++ )
		{
			// Null segments are skipped. Every other segment's text is appended in order, and its
			// color is kept only when it has one.
			if( subTexts[i] == null )
			{
				continue;
			}

			m_StringBuilder.Append( subTexts[i].Text );

			if( subTexts[i].TextColor != null )
			{
				m_TextColors.Add( subTexts[i].TextColor );
			}
		}

		return m_StringBuilder.ToString();
	}
}
