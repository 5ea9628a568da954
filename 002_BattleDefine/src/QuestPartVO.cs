/*
 * Groups a part number, an image URL, two update timestamps and a list of QuestListVO entries, all
 * zero or empty on construction.
 */
using System.Collections.Generic;

public class QuestPartVO
{
	public QuestPartVO()
	{
		this.part_no = 0;
		this.part_image_url = string.Empty;
		this.data_update_time = 0L;
		this.data_last_update_time = 0L;
		this.quests = new List<QuestListVO>();
	}

	public int part_no { get; set; }

	public string part_image_url { get; set; }

	public long data_update_time { get; set; }

	public long data_last_update_time { get; set; }

	public List<QuestListVO> quests { get; set; }
}
