using UnityEngine;

/// <summary>
/// <para>ロビータイプ</para>
/// </summary>
public enum LobbyType : byte
{
	/// <summary>
	/// Byte-backed with explicit values, and 1 is skipped between Default and SqlLobby.
	/// </summary>
	Default = 0,
	SqlLobby = 2,
	AsyncRandomLobby = 3
}
