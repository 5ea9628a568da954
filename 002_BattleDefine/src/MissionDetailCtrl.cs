/*
 * Drives the stamp sequence of the quest result mission panel. Init reads the first-clear flag
 * from the register response, stores this run's clear list, writes every description and hides
 * every mark. The caller then opens marks one at a time with FirstClearOpen and Open, and polls
 * IsFirstClearOpen and IsOpen until each is done. Skip sets every mark to its final state at once.
 * All index checks go through mfIsClear, so Open, IsOpen and Skip share the same bounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストリザルトのミッション欄.
/// 初クリアとミッションごとの達成を、演出の順に1つずつ開いて (スタンプを押して) 見せる.
/// </summary>
public class MissionDetailCtrl : MonoBehaviour
{
	[SerializeField, Header("初クリアの印")]
	private GameObject m_FirstClearMark;

	[SerializeField, Header("ミッションの説明")]
	private Text[] m_MissionTexts;

	[SerializeField, Header("ミッション達成の印")]
	private GameObject[] m_MissionClearMarks;

	// 今回の初クリアか
	private bool m_IsFirstClear;

	// 今回ミッションを達成したか
	private List<bool> m_MissionClear = new List<bool>();

	/// <summary>
	/// ミッションの番号 (0から) に当たる難易度マスターのミッションID
	/// </summary>
	public static string GetMissionTypeId(QuestVO a_QuestVO, int a_Index)
	{
		// Only indices 0 to 2 map to the three mission_type columns of the difficulty row. Any
		// other index returns an empty string.
		switch (a_Index)
		{
			case 0: return a_QuestVO.m_battle_quest_dificality_VO.mission_type_1;
			case 1: return a_QuestVO.m_battle_quest_dificality_VO.mission_type_2;
			case 2: return a_QuestVO.m_battle_quest_dificality_VO.mission_type_3;
		}
		return string.Empty;
	}

	/// <summary>
	/// 初期化. 印はまだ押さない
	/// </summary>
	/// <param name="a_QuestVO">クリアしたクエスト</param>
	/// <param name="a_MissionClear">今回達成したミッション</param>
	/// <param name="a_IsMissionNone">ミッションが無いクエストか</param>
	public void Init(QuestVO a_QuestVO, List<bool> a_MissionClear, bool a_IsMissionNone)
	{
		// The flag comes from the global SVO register response, not from a_QuestVO, so that
		// response must already be set when Init runs.
		m_IsFirstClear = SVO.m_QuestRegisterResponseVO.first_clear;
		// With no missions the list is replaced by an empty one, so mfIsClear is false for every
		// index: Open never stamps and IsOpen reports finished at once.
		m_MissionClear = a_IsMissionNone ? new List<bool>() : a_MissionClear;
		m_FirstClearMark.SetActive(false);

		// The loop runs over the text array, not over the clear list, so every slot gets its
		// description even when no missions were cleared.
		for (int i = 0; i < m_MissionTexts.Length; i++)
		{
			battle_quest_mission_mast_VO missionVo = battle_quest_mission_mast_Proxy.Get_VO_From_id(GetMissionTypeId(a_QuestVO, i));
			m_MissionTexts[i].text = (missionVo != null) ? missionVo.mission_desc : string.Empty;
		}
		for (int i = 0; i < m_MissionClearMarks.Length; i++)
		{
			m_MissionClearMarks[i].SetActive(false);
		}
	}

	/// <summary>
	/// 初クリアなら印を押す
	/// </summary>
	/// <returns>押したか</returns>
	public bool FirstClearOpen()
	{
		// The mark is set to the flag itself, so a call when it is not a first clear also hides
		// the mark.
		m_FirstClearMark.SetActive(m_IsFirstClear);
		return m_IsFirstClear;
	}

	/// <summary>
	/// 初クリアの印の演出が終わったか (初クリアでなければ終わっている)
	/// </summary>
	public bool IsFirstClearOpen()
	{
		// activeSelf reads only this object's own flag, so the mark counts as opened even while a
		// parent object is inactive.
		return !m_IsFirstClear || m_FirstClearMark.activeSelf;
	}

	/// <summary>
	/// 番号のミッションを達成していれば印を押す
	/// </summary>
	/// <returns>押したか</returns>
	public bool Open(int a_Index)
	{
		// Nothing changes when the mission was not cleared or the index is out of range.
		if (!mfIsClear(a_Index))
		{
			return false;
		}
		m_MissionClearMarks[a_Index].SetActive(true);
		return true;
	}

	/// <summary>
	/// 番号のミッションの印の演出が終わったか (達成していなければ終わっている)
	/// </summary>
	public bool IsOpen(int a_Index)
	{
		// A mission that was not cleared counts as already finished, so a caller waiting on it
		// moves on at once.
		return !mfIsClear(a_Index) || m_MissionClearMarks[a_Index].activeSelf;
	}

	/// <summary>
	/// 演出を飛ばして全ての印を押す
	/// </summary>
	public void Skip()
	{
		m_FirstClearMark.SetActive(m_IsFirstClear);
		for (int i = 0; i < m_MissionClearMarks.Length; i++)
		{
			// Each mark is set to exactly its cleared state, so marks that Open already turned on
			// stay on and the others stay off.
			m_MissionClearMarks[i].SetActive(mfIsClear(i));
		}
	}

	private bool mfIsClear(int a_Index)
	{
		// The index must lie inside both the clear list and the mark array. For example, with 3
		// marks and a 2-entry list, index 2 counts as not cleared.
		return a_Index >= 0 && a_Index < m_MissionClear.Count && a_Index < m_MissionClearMarks.Length && m_MissionClear[a_Index];
	}
}
