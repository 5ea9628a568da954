/// <summary>
/// Holds follow and block counts before and after a change. The block counts start at int's default
/// of 0.
/// </summary>
public class FollowVO
{
	public FollowVO()
	{
		curr_follow_cnt_before = 0;
		curr_follow_cnt_after = 0;
	}


	public int curr_follow_cnt_before
	{
		get;
		set;
	}
	public int curr_follow_cnt_after
	{
		get;
		set;
	}
	public int curr_block_cnt_before
	{
		get;
		set;
	}
	public int curr_block_cnt_after
	{
		get;
		set;
	}
}
