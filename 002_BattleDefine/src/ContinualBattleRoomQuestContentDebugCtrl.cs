/*
 * Shows one quest of a chapter in the debug battle-room quest list and reports the choice back.
 * Init stores the chapter and quest IDs, loads that quest's difficulty rows and shows the first
 * one. The difficulty button steps through the rows. The select and reset buttons pass the same
 * IDs and the current row's dificality value to the callback, with true for select and false for
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ用回廊バトルルーム選択クエストの1配置用
/// </summary>
public class ContinualBattleRoomQuestContentDebugCtrl : MonoBehaviour
{
	[SerializeField]
	private Text				m_Text;
	[SerializeField]
	private Text				m_TextDifficulty;

	/// <summary>
	/// Receives the select flag, chapter ID, quest ID and difficulty value; when it is null, both
	/// buttons do nothing.
	/// </summary>
	System.Action<bool, string, string, int>
						m_CallbackContent;
	string				m_ChapterId;
	string				m_QuestId;
	List<battle_quest_dificality_mast_VO>
						m_DifficultyList;
	int					m_DifficultyIndex;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( battle_quest_mast_VO mast, System.Action<bool, string, string, int> callbackContent )
	{
		m_ChapterId			= mast.chapter_id;
		m_QuestId			= mast.quest_id;
		m_CallbackContent	= callbackContent;

		m_Text.text = mast.quest_id + "\n" + mast.quest_name;
		m_DifficultyIndex = 0;
		// Index 0 is read right after this, so the quest needs at least one difficulty row.
		m_DifficultyList	= battle_quest_dificality_mast_Proxy.Get_battle_quest_dificality_VOs( mast.chapter_id, mast.quest_id );
		
		UpdateDificality( m_DifficultyIndex );
	}

	/// <summary>
	/// 難易度表示更新
	/// </summary>
	public void UpdateDificality( int index )
	{
		// Reads the row at m_DifficultyIndex. Values 1 to 5 get named labels; any other value is
		// shown as a number, so 7 gives the prefix text with 7 on the next line.
		var diff = m_DifficultyList[ m_DifficultyIndex ].dificality;
		
		switch( diff )
		{
		case 1:		m_TextDifficulty.text = "初級";	break;
		case 2:		m_TextDifficulty.text = "中級";	break;
		case 3:		m_TextDifficulty.text = "上級";	break;
		case 4:		m_TextDifficulty.text = "超級";	break;
		case 5:		m_TextDifficulty.text = "獄級";	break;
		default:	m_TextDifficulty.text = string.Format( "難易度\n{0}", diff );	break;
		}
	}
	
	/// <summary>
	/// 選択ボタンタップ
	/// </summary>
	public void OnClickApiButton()
	{
		if( m_CallbackContent == null )
		{
			return;
		}
		m_CallbackContent( true, m_ChapterId, m_QuestId, m_DifficultyList[ m_DifficultyIndex ].dificality );
	}
	
	/// <summary>
	/// リセットボタンタップ
	/// </summary>
	public void OnClickResetButton()
	{
		if( m_CallbackContent == null )
		{
			return;
		}
		m_CallbackContent( false, m_ChapterId, m_QuestId, m_DifficultyList[ m_DifficultyIndex ].dificality );
	}
		
	/// <summary>
	/// 難易度変更ボタン
	/// </summary>
	public void OnClickDificalityButton()
	{
		// Wraps past the last row, so with three rows the index goes 0, 1, 2, 0.
		m_DifficultyIndex++;
		if( m_DifficultyIndex >= m_DifficultyList.Count )
		{
			m_DifficultyIndex = 0;
		}
		
		UpdateDificality( m_DifficultyIndex );
	}
}
