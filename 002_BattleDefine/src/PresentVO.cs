/*
 * Holds one present: an id, a message, three long timestamps, a reward_order list of strings, a
 * present list of RewardBase rewards and a receive_status string that starts empty. The two
 * constants hold "N" and "S".
 */
using System.Collections.Generic;

public class PresentVO
{
	public const string RECEIVE_STATUS_N = "N";

	public const string RECEIVE_STATUS_S = "S";

	public PresentVO()
	{
		this.present_id = 0L;
		this.message = string.Empty;
		this.receive_time = 0L;
		this.expire_time = 0L;
		this.open_time = 0L;
		this.reward_order = new List<string>();
		this.present = new List<RewardBase>();
		this.receive_status = string.Empty;
	}

	public long present_id { get; set; }

	public string message { get; set; }

	public long receive_time { get; set; }

	public long expire_time { get; set; }

	public long open_time { get; set; }

	public List<string> reward_order { get; set; }

	public List<RewardBase> present { get; set; }

	public string receive_status { get; set; }
}
