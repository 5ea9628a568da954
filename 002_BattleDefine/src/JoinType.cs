/// <summary>
/// ネットワーク処理で、どの種類のルーム入室処理をしているか管理する
/// </summary>
internal enum JoinType
{
	/// <summary>
	/// Values are explicit, so reordering members keeps each stored number unchanged.
	/// </summary>
	CreateRoom = 0,
	JoinRoom = 1,
	JoinRandomRoom = 2,
	JoinOrCreateRoom = 3
}
