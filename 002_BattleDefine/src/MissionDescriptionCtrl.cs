/*
 * Fills one mission row of the quest info dialog from a QuestVO.
 * MissionDetailCtrl.GetMissionTypeId turns the row index into a mission id, the master lookup
 * supplies the text, and the quest's mission_clear list decides the mark.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト情報ダイアログのミッション1行. ミッションの説明と達成済みかを出す.
/// </summary>
public class MissionDescriptionCtrl : MonoBehaviour
{
	[SerializeField, Header("ミッションの説明")]
	private Text m_DescriptionText;

	[SerializeField, Header("達成済みの印")]
	private GameObject m_ClearMark;

	/// <summary>表示の準備が終わったか</summary>
	public bool m_IsLoadCompleted { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="a_Index">何番目のミッションか (0から)</param>
	/// <param name="a_QuestVO">クエスト</param>
	public void Initialize(int a_Index, QuestVO a_QuestVO)
	{
		battle_quest_mission_mast_VO missionVo = battle_quest_mission_mast_Proxy.Get_VO_From_id(MissionDetailCtrl.GetMissionTypeId(a_QuestVO, a_Index));
		// A missing master row leaves the description empty instead of failing.
		m_DescriptionText.text = (missionVo != null) ? missionVo.mission_desc : string.Empty;
		// The index is checked against mission_clear first, so a list shorter than the rows shows
		// those rows as not cleared rather than throwing.
		m_ClearMark.SetActive(a_Index < a_QuestVO.mission_clear.Count && a_QuestVO.mission_clear[a_Index]);
		// Set only after text and mark are written, and nothing here resets it, so a caller
		// polling this sees true only once Initialize has finished.
		m_IsLoadCompleted = true;
	}
}
