/// <summary>
/// 図鑑のシナリオクエスト1件。
/// </summary>
public class ArchiveQuestVO
{
	public string chapter_id;
	public string quest_id;
	public bool is_cleared;
}
