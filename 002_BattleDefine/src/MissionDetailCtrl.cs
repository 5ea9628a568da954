using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト結果のミッション（初クリアとサブミッション3つ）
/// 結果を1つずつ開き、達成したものに達成印を出す
/// </summary>
public class MissionDetailCtrl : MonoBehaviour
{
	[SerializeField] private GameObject		m_FirstClearMark = null;		// 初クリアの印
	[SerializeField] private Text[]			m_MissionTexts = null;			// サブミッションの内容
	[SerializeField] private GameObject[]	m_MissionClearMarks = null;		// サブミッションの達成印

	private List<bool>	m_MissionClear = new List<bool>();
	private bool		m_IsFirstClearOpened = false;
	private bool[]		m_IsOpened = new bool[0];

	/// <summary>
	/// 初期化：ミッションの内容を表示し、印は全て隠す
	/// </summary>
	/// <param name="a_QuestVO">遊んだクエスト</param>
	/// <param name="a_MissionClear">今回達成したミッション</param>
	/// <param name="a_IsMissionNone">ミッションが無いクエストか</param>
	public void Init(QuestVO a_QuestVO, List<bool> a_MissionClear, bool a_IsMissionNone)
	{
		m_MissionClear = (a_MissionClear != null) ? a_MissionClear : new List<bool>();
		m_IsFirstClearOpened = false;
		m_IsOpened = new bool[m_MissionTexts.Length];
		m_FirstClearMark.SetActive(false);

		string[] missionIds = new string[]
		{
			a_QuestVO.m_battle_quest_dificality_VO.mission_type_1,
			a_QuestVO.m_battle_quest_dificality_VO.mission_type_2,
			a_QuestVO.m_battle_quest_dificality_VO.mission_type_3,
		};
		for (int i = 0; i < m_MissionTexts.Length; i++)
		{
			battle_quest_mission_mast_VO missionVo = (!a_IsMissionNone && i < missionIds.Length) ? battle_quest_mission_mast_Proxy.Get_VO_From_id(missionIds[i]) : null;
			m_MissionTexts[i].text = (missionVo != null) ? missionVo.mission_desc : string.Empty;
			m_MissionClearMarks[i].SetActive(false);
		}
	}

	/// <summary>
	/// 初クリアを開く（初クリアならtrue）
	/// </summary>
	public bool FirstClearOpen()
	{
		m_IsFirstClearOpened = true;
		bool isFirstClear = SVO.m_QuestRegisterResponseVO.first_clear;
		m_FirstClearMark.SetActive(isFirstClear);
		return isFirstClear;
	}

	public bool IsFirstClearOpen()
	{
		return m_IsFirstClearOpened;
	}

	/// <summary>
	/// サブミッションを開く（達成していればtrue）
	/// </summary>
	public bool Open(int a_Index)
	{
		if (a_Index < 0 || a_Index >= m_IsOpened.Length)
		{
			return false;
		}
		m_IsOpened[a_Index] = true;
		bool isClear = a_Index < m_MissionClear.Count && m_MissionClear[a_Index];
		m_MissionClearMarks[a_Index].SetActive(isClear);
		return isClear;
	}

	/// <summary>
	/// サブミッションを開き終わったか（範囲外は開き終わったとみなす）
	/// </summary>
	public bool IsOpen(int a_Index)
	{
		return a_Index < 0 || a_Index >= m_IsOpened.Length || m_IsOpened[a_Index];
	}

	/// <summary>
	/// 全て開く
	/// </summary>
	public void Skip()
	{
		FirstClearOpen();
		for (int i = 0; i < m_IsOpened.Length; i++)
		{
			Open(i);
		}
	}
}
