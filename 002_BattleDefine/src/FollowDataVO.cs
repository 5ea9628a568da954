/// <summary>
/// GetFollowList API用
/// </summary>
public class FollowDataVO
{
	/// <summary>
	/// Not set by the constructor, so it stays 0 until assigned.
	/// </summary>
	public long follow_dt;

	/// <summary>
	/// These relation codes are the values that relation holds; GetFollowType adds 4 to them for
	/// blacklisted users.
	/// </summary>
	public const int RELATION_NON = 0;
	public const int RELATION_FOLLOW = 1;
	public const int RELATION_FOLLOWER = 2;
	public const int RELATION_MUTUAL_FOLLOW = 3;
	public const int RELATION_BLOCK = 4;

	public FollowDataVO()
	{
		user_id = 0;
		friend = false;
		user_name = string.Empty;
		user_profile = string.Empty;
		user_base = string.Empty;
		last_login_dt = 0;
		rank = 0;
		// favorite_chara starts as a new CharaVO rather than null. award_id is not set and stays
		// null.
		favorite_chara = new CharaVO();
		is_blacklisted_user = false;
		relation = RELATION_NON;
	}

	public long user_id
	{
		get;
		set;
	}
	public bool friend
	{
		get;
		set;
	}
	public string user_name
	{
		get;
		set;
	}
	public string user_profile
	{
		get;
		set;
	}
	public string user_base
	{
		get;
		set;
	}
	public long last_login_dt
	{
		get;
		set;
	}
	public int rank
	{
		get;
		set;
	}
	public CharaVO favorite_chara
	{
		get;
		set;
	}
	public bool is_blacklisted_user
	{
		get;
		set;
	}
	public string award_id
	{
		get;
		set;
	}
	public int relation
	{
		get;
		set;
	}

	public eFollowType GetFollowType()
	{
		// For example, relation 3 with is_blacklisted_user true casts 7 to eFollowType, and
		// relation 1 without the blacklist flag casts 1.
		return (eFollowType)(this.relation + (this.is_blacklisted_user ? 4 : 0));
	}
}
