/// <summary>
/// 相手との関係. relation (0 ～ 3) にブロック中なら 4 を足した値.
/// </summary>
public enum eFollowType
{
	Non = 0,
	Follow = 1,
	Follower = 2,
	MutualFollow = 3,
	NonBlock = 4,
	FollowBlock = 5,
	FollowerBlock = 6,
	MutualFollowBlock = 7,
}
