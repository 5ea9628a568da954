/*
 * One chapter and its quests. IsQuestsAllNotCleared is true when no quest is cleared, which
 * includes an empty list.
 */
using System.Collections.Generic;

/// <summary>
/// 図鑑のチャプター1つと、そのシナリオクエスト。
/// </summary>
public class ArchiveChapterVO
{
	public string chapter_id;
	public List<ArchiveQuestVO> quest_list = new List<ArchiveQuestVO>();

	/// <summary>
	/// クリア済みのクエストが1つも無いか
	/// </summary>
	public bool IsQuestsAllNotCleared()
	{
		return !quest_list.Exists(x => x.is_cleared);
	}
}
