/*
 * One main-story part: its number, its banner image path and its chapters, which start as an empty
 * list.
 */
using System.Collections.Generic;

/// <summary>
/// 図鑑のメインストーリー1部と、そのチャプター。
/// </summary>
public class ArchivePartVO
{
	public int part_no;
	public string part_image_url;
	public List<ArchiveChapterVO> chapter_list = new List<ArchiveChapterVO>();
}
