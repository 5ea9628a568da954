/*
 * Holds one marquee message with a start time, period and priority, and priority defaults to 1.
 * end_time is computed on each read, so start 1000 with period 500 gives 1500.
 */
using UnityEngine;

public class HomeMarqueeVO
{
	public HomeMarqueeVO ()
	{
		this.message = string.Empty;
		this.start_time = 0;
		this.message_period = 0;
		this.priority = 1;
	}
	
	public string message { get; set; }

	public long start_time { get; set; }
	
	public long message_period { get; set; }
	
	public int priority { get; set; }
	
	public long end_time {
		get {
			return start_time + message_period;
		}	
	}

	public int shown_flag { get; set; }
}
