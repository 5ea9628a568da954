// Stand-in for RoomInfo, Room, RoomOptions and TypedLobby (Photon Unity Networking): the room the local player created, with its settings.
public class RoomInfo
{
	public string Name { get; private set; }
	public int PlayerCount { get; internal set; }
	public byte MaxPlayers { get; protected set; }
	public bool IsOpen { get; set; }

	internal RoomInfo(string name, byte maxPlayers)
	{
		Name = name;
		MaxPlayers = maxPlayers;
		IsOpen = true;
	}
}

public class Room : RoomInfo
{
	internal int masterClientId;

	public int maxPlayers { get { return MaxPlayers; } }

	internal Room(string name, RoomOptions options) : base(name, options != null ? options.MaxPlayers : (byte)0)
	{
	}
}

public class RoomOptions
{
	public byte MaxPlayers;
}

public class TypedLobby
{
}
