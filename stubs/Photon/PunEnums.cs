// Stand-in for the PUN enums PhotonTargets, ClientState and ServerConnection (Photon Unity Networking).
public enum PhotonTargets
{
	All,
	Others,
	AllBuffered,
	OthersBuffered,
	AllViaServer,
}

public enum ClientState
{
	PeerCreated,
	ConnectingToNameServer,
	ConnectedToMaster,
	JoinedLobby,
	Joined,
}

public enum ServerConnection
{
	MasterServer,
	GameServer,
	NameServer,
}
