/*
 * Holds another user's public profile: ids and name, rank and experience with its table, character
 * and accessory counts and limits, follow counts, favorite characters and their relation to the
 * viewer. relation holds one of the RELATION_ codes and is moved by SetFollow and SetUnfollow.
 * Blocking is a separate flag toggled by SetBlock and SetUnblock. GetFollowType folds the relation
 * and the blocking flag into one eFollowType value.
 */
using System.Collections.Generic;

/// <summary>
/// GetPublicUserInfo API用
/// </summary>
public class FriendDataVO
{
	public const int RELATION_NON = 0;							// 関係なし
	public const int RELATION_FOLLOW = 1;                       // フォロー
	public const int RELATION_FOLLOWER = 2;                     // フォロワー
	public const int RELATION_MUTUAL_FOLLOW = 3;                // フォロー + フォロワー
	public const int RELATION_BLOCK = 4;                        // ブロック

	public FriendDataVO()
	{
		user_id = 0;
		user_uqid = string.Empty;
		user_name = string.Empty;
		user_profile = string.Empty;
		user_base = string.Empty;
		last_play_time = 0;
		rank = 0;
		max_rank = 0;
		exp = 0;
		exp_table = new List<long>();
		curr_chara_cnt = 0;
		curr_accessory_cnt = 0;
		max_accessory_cnt = 0;
		curr_skl_accessory_cnt = 0;
		max_skl_accessory_cnt_limit = 0;
		curr_equ_accessory_cnt = 0;
		max_equ_accessory_cnt_limit = 0;
		curr_follow_cnt = 0;
		max_follow_cnt = 0;
		curr_follower_cnt = 0;
		last_login_dt = 0;
		// favorite starts with seven empty slots and no main character. award_id is not set and
		// stays null.
		favorite = new FavoriteVO( null );
		relation = RELATION_NON;
		is_blacklisted_user = false;
	}

	public long user_id
	{
		get;
		set;
	}
	public string user_uqid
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
	public long last_play_time
	{
		get;
		set;
	}
	public int rank
	{
		get;
		set;
	}
	public int max_rank
	{
		get;
		set;
	}
	public long exp
	{
		get;
		set;
	}
	public List<long> exp_table
	{
		get;
		set;
	}
	public int curr_chara_cnt
	{
		get;
		set;
	}
	public int curr_accessory_cnt
	{
		get;
		set;
	}
	public int max_accessory_cnt
	{
		get;
		set;
	}
	public int curr_skl_accessory_cnt
	{
		get;
		set;
	}
	public int max_skl_accessory_cnt_limit
	{
		get;
		set;
	}
	public int curr_equ_accessory_cnt
	{
		get;
		set;
	}
	public int max_equ_accessory_cnt_limit
	{
		get;
		set;
	}
	public int curr_follow_cnt
	{
		get;
		set;
	}
	public int max_follow_cnt
	{
		get;
		set;
	}
	public int curr_follower_cnt
	{
		get;
		set;
	}
	public FavoriteVO favorite
	{
		get;
		set;
	}
	public long last_login_dt
	{
		get;
		set;
	}
	public int relation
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

	public void SetFollow()
	{
		// None becomes follow and follower becomes mutual. Follow, mutual and block stay as they
		// are, so calling this twice has the same effect as calling it once.
		switch (relation)
		{
			case RELATION_NON://ノーリレーション
				relation = RELATION_FOLLOW;
				break;
			case RELATION_FOLLOWER://フォロワー
				relation = RELATION_MUTUAL_FOLLOW;//相互フォローに変更
				break;
			default:
				break;
		}
	}
	public void SetUnfollow()
	{
		
		// Reverses SetFollow: follow becomes none and mutual becomes follower. For example, a
		// follower who is followed and then unfollowed ends as a follower again.
		switch (relation)
		{
			case RELATION_FOLLOW://フォロー
				relation = RELATION_NON;//ノーリレーション
				break;
			case RELATION_MUTUAL_FOLLOW://相互フォロー
				relation = RELATION_FOLLOWER;//フォロワーに変更
				break;
			default:
				break;
		}
	}
	public void SetBlock()
	{
		// Blocking leaves relation untouched, so the prior relation is still there after
		// SetUnblock.
		this.is_blacklisted_user = true;
	}
	public void SetUnblock()
	{
		this.is_blacklisted_user = false;
	}
	public eFollowType GetFollowType()
	{
		// For example, relation 1 gives 5 while blocked and 1 once unblocked.
		return (eFollowType)(this.relation + (this.is_blacklisted_user ? 4 : 0));
	}
}
