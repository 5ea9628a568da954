/// <summary>
/// Holds a character id with start and end times, defaulting to empty and zero.
/// </summary>
public class TitleEventVO
{
	public string chara_id { get; set; }

	public long start_time { get; set; }

	public long end_time { get; set; }

	public TitleEventVO()
	{
		this.chara_id = string.Empty;
		this.start_time = 0L;
		this.end_time = 0L;
	}
}
