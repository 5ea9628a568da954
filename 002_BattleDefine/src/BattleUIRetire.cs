/*
 * Fills the retire confirmation dialog's label with the quest name from SVO.battle_quest when Init
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リタイア確認ダイアログの中身 (リタイアするクエスト名)
/// </summary>
public class BattleUIRetire : MonoBehaviour
{
	// クエスト名
	[SerializeField]
	private Text m_QuestNameText;

	public void Init()
	{
		m_QuestNameText.text = SVO.battle_quest.m_battle_quest_mast_VO.quest_name;
	}
}
