/*
 * Drives one quest row of the debug quest list. Init stores the chapter and quest ids and the
 * callback, shows the quest id and name, loads that quest's difficulty rows and shows the first
 * one. The difficulty button steps through the rows and wraps around. The two action buttons pass
 * the ids and the selected difficulty value to the callback, with true for the battle button and
 * false for the API button. Init has to run before any button is pressed, because every button
 * reads the difficulty list it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// テスト進行クエスト 進行のボタンコントローラー
/// </summary>
public class BattleQuestContentDebugCtrl : MonoBehaviour
{
	/// <summary>
	/// クエストのテキスト
	/// </summary>
	[SerializeField]
	private Text m_Text;

	/// <summary>
	/// 難易度のテキスト
	/// </summary>
	[SerializeField]
	private Text m_TextDificality;

	/// <summary>
	/// Apiで進めるときコールバック
	/// </summary>
	private System.Action<bool, string, string, int> m_CallbackContent;

	/// <summary>
	/// 章ID
	/// </summary>
	private string m_ChapterId;

	/// <summary>
	/// クエストのID
	/// </summary>
	private string m_QuestId;

	/// <summary>
	/// 難易度
	/// </summary>
	private List<battle_quest_dificality_mast_VO> m_DificalityList;
	private int m_DificalityIndex;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="mast"></param>
	/// <param name="callbackContent"></param>
	public void Init( battle_quest_mast_VO mast, System.Action<bool, string, string, int> callbackContent )
	{
		m_ChapterId = mast.chapter_id;
		m_QuestId = mast.quest_id;
		m_CallbackContent = callbackContent;

		m_Text.text = mast.quest_id + "\n" + mast.quest_name;

		m_DificalityIndex = 0;
		// At least one row is expected, since UpdateDificality reads element 0 right away.
		m_DificalityList = battle_quest_dificality_mast_Proxy.Get_battle_quest_dificality_VOs( mast.chapter_id, mast.quest_id );

		UpdateDificality( m_DificalityIndex );
	}

	/// <summary>
	/// 難易度の文言更新
	/// </summary>
	/// <param name="index"></param>
	public void UpdateDificality( int index )
	{
		// The label comes from the entry at m_DificalityIndex. Values 1 to 5 get fixed names, and
		// any other value is shown as its number under a 難易度 heading.
		var dificality = m_DificalityList[m_DificalityIndex].dificality;
		switch( dificality )
		{
			case 1:
				m_TextDificality.text = "初級";
				break;
			case 2:
				m_TextDificality.text = "中級";
				break;
			case 3:
				m_TextDificality.text = "上級";
				break;
			case 4:
				m_TextDificality.text = "超級";
				break;
			case 5:
				m_TextDificality.text = "獄級";
				break;
			default:
				m_TextDificality.text = string.Format( "難易度\n{0}", dificality );
				break;
		}
	}

	/// <summary>
	/// Apiで進めるときコールバック
	/// </summary>
	public void OnClickApiButton()
	{
		if( m_CallbackContent == null ){ return; }
		m_CallbackContent.Invoke( false, m_ChapterId, m_QuestId, m_DificalityList[m_DificalityIndex].dificality );
	}

	/// <summary>
	/// バトルで進めるときコールバック
	/// </summary>
	public void OnClickBattleButton()
	{
		if( m_CallbackContent == null ){ return; }
		m_CallbackContent.Invoke( true, m_ChapterId, m_QuestId, m_DificalityList[m_DificalityIndex].dificality );
	}

	/// <summary>
	/// 難易度を切り替える
	/// </summary>
	public void OnClickDificalityButton()
	{
		++m_DificalityIndex;
		// Wraps back to the first entry, e.g. with three rows, index 2 becomes 3 and then 0.
		if( m_DificalityIndex >= m_DificalityList.Count )
		{
			m_DificalityIndex = 0;
		}

		UpdateDificality( m_DificalityIndex );
	}
}
