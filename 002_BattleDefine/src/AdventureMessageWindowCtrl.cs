/*
 * Message window that stores each line's text and color ranges and reveals them using one running
 * character count shared across all lines. mfSetMessage and mfClearMessageAll reset the count to
 * zero. Each TextSending call adds one character, or jumps to the end when skipping. mfUpdateLines
 * then spends the count over the lines in order, so a line starts appearing only after the line
 * before it is complete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// メッセージ窓 (話し手の名前と、行ごとの本文・ルビ).
/// 本文は TextSending を呼ぶ毎に送り速度の文字数ずつ表示する (未表示の文字と色の範囲は TextAlphaSendCtrl と同じく色で付ける).
/// </summary>
public class AdventureMessageWindowCtrl : MonoBehaviour
{
	// 話し手の名前
	[SerializeField]
	private Text m_TalkName;

	// 話し手の名前の枠 (モノローグでは消す)
	[SerializeField]
	private GameObject m_objTalkNameBase;

	// 本文 (行ごと)
	[SerializeField]
	private Text[] m_MessageLines = new Text[0];

	// ルビ (行ごと)
	[SerializeField]
	private Text[] m_RubyLines = new Text[0];

	/// <summary>
	/// Lines can be set in any order. The arrays grow to fit the highest line index set, and any
	/// gaps are left null.
	/// </summary>
	private string[] m_Messages = new string[0];
	private List<TextAlphaSendCtrl.TextColorParameter>[] m_Colors = new List<TextAlphaSendCtrl.TextColorParameter>[0];
	private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();
	private int m_SendCount;

	/// <summary>
	/// 全ての行を空にする
	/// </summary>
	public void mfClearMessageAll()
	{
		m_Messages = new string[0];
		m_Colors = new List<TextAlphaSendCtrl.TextColorParameter>[0];
		// Ruby text is cleared at once here; it is never revealed character by character.
		for (int i = 0; i < m_RubyLines.Length; i++)
		{
			m_RubyLines[i].text = string.Empty;
		}
		m_SendCount = 0;
		mfUpdateLines();
	}

	/// <summary>
	/// 話し手の名前 (モノローグは名前を出さない、プレイヤーはユーザー名)
	/// </summary>
	public void mfSetTalkName(ScriptCommandConst.Talker eTalker, string sName)
	{
		if (eTalker == ScriptCommandConst.Talker.player)
		{
			// For the player, the passed name is replaced by the user name. The frame is hidden
			// for monologue or when the name is empty.
			sName = SVO.user_data.user_name;
		}
		bool tIsShow = eTalker != ScriptCommandConst.Talker.monologue && !string.IsNullOrEmpty(sName);
		m_objTalkNameBase.SetActive(tIsShow);
		m_TalkName.text = tIsShow ? sName : string.Empty;
	}

	/// <summary>
	/// 行の本文とルビを表示するか
	/// </summary>
	public void mfSetMessageActive(int iLine, bool tIsMessage, bool tIsRuby)
	{
		if (iLine < m_MessageLines.Length)
		{
			m_MessageLines[iLine].gameObject.SetActive(tIsMessage);
		}
		if (iLine < m_RubyLines.Length)
		{
			m_RubyLines[iLine].gameObject.SetActive(tIsRuby);
		}
	}

	/// <summary>
	/// 行の本文とルビと色の範囲を設定して送りをやり直す
	/// </summary>
	public void mfSetMessage(int iLine, string sMessage, string sRuby, List<TextAlphaSendCtrl.TextColorParameter> textColors = null)
	{
		if (iLine >= m_Messages.Length)
		{
			System.Array.Resize(ref m_Messages, iLine + 1);
			System.Array.Resize(ref m_Colors, iLine + 1);
		}
		m_Messages[iLine] = sMessage ?? string.Empty;
		// The color list is copied, so later changes to the caller's list do not affect this line.
		m_Colors[iLine] = textColors != null ? new List<TextAlphaSendCtrl.TextColorParameter>(textColors) : new List<TextAlphaSendCtrl.TextColorParameter>();
		if (iLine < m_RubyLines.Length)
		{
			m_RubyLines[iLine].text = sRuby ?? string.Empty;
		}
		m_SendCount = 0;
		mfUpdateLines();
	}

	/// <summary>
	/// 文字送り (isSkip で全部出す). 全部出したら true
	/// </summary>
	public bool TextSending(bool isSkip)
	{
		int total = 0;
		for (int i = 0; i < m_Messages.Length; i++)
		{
			// The total covers every stored line. For example, lines of 5 and 3 characters give 8,
			// so eight non-skip calls reach the end.
			total += m_Messages[i] != null ? m_Messages[i].Length : 0;
		}
		// Mathf.Min holds the count at the total, so calls made after the end keep returning true.
		m_SendCount = isSkip ? total : Mathf.Min(m_SendCount + 1, total);
		mfUpdateLines();
		return m_SendCount >= total;
	}

	private void mfUpdateLines()
	{
		int rest = m_SendCount;
		for (int i = 0; i < m_MessageLines.Length; i++)
		{
			string sMessage = i < m_Messages.Length && m_Messages[i] != null ? m_Messages[i] : string.Empty;
			int count = Mathf.Min(rest, sMessage.Length);
			// A line with no stored colors gets an empty list.
			m_MessageLines[i].text = TextAlphaSendCtrl.CreateText(sMessage, count, i < m_Colors.Length ? m_Colors[i] : new List<TextAlphaSendCtrl.TextColorParameter>(), m_StringBuilder);
			rest -= count;
		}
	}
}
