/*
 * One archive event: its id, its banner image address and its chapters, which start as an empty
 * list.
 */
using System.Collections.Generic;

/// <summary>
/// 図鑑のイベントストーリー1つ(バナー画像つき)と、そのチャプター。
/// </summary>
public class ArchiveEventVO
{
	public string event_id;
	public string image_url;
	public List<ArchiveChapterVO> chapter_list = new List<ArchiveChapterVO>();
}
