// Stand-in for PhotonNetwork (Photon Unity Networking) with no server: holds the local player and the room it creates; the callbacks follow on later frames, sent by name to every script as PUN does.
using System;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Stubs;

public static class PhotonNetwork
{
	// The peer's server side.
	public class NetworkingPeer
	{
		public ServerConnection Server { get; internal set; }

		internal NetworkingPeer()
		{
			Server = ServerConnection.NameServer;
		}
	}

	const short ErrorGameDoesNotExist = 32758;

	static readonly PhotonPlayer s_player = new PhotonPlayer(true, -1, string.Empty);
	static readonly NetworkingPeer s_peer = new NetworkingPeer();
	static ClientState s_state = ClientState.PeerCreated;
	static bool s_connecting;
	static Room s_room;
	static int s_lastViewId;

	public static bool automaticallySyncScene { get; set; }
	public static bool autoJoinLobby = true;
	public static bool autoCleanUpPlayerObjects { get; set; }

	public static bool connected { get { return s_state != ClientState.PeerCreated && !s_connecting; } }
	public static ClientState connectionStateDetailed { get { return s_state; } }
	public static NetworkingPeer networkingPeer { get { return s_peer; } }
	/// <summary>
	/// Always empty here; PUN gives the address of the server the client is connected to.
	/// </summary>
	public static string ServerAddress { get { return string.Empty; } }
	public static PhotonPlayer player { get { return s_player; } }
	public static Room room { get { return s_room; } }

	public static string playerName
	{
		get { return s_player.NickName; }
		set { s_player.NickName = value; }
	}

	public static PhotonPlayer[] playerList { get { return new[] { s_player }; } }
	public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }

	// The local "server" is there at once: connected on the next frame, then in the lobby when autoJoinLobby is set.
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (s_state != ClientState.PeerCreated || s_connecting)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'PeerCreated'. Current state: " + s_state);
			return false;
		}
		s_connecting = true;
		s_state = ClientState.ConnectingToNameServer;
		LibraryFrames.Later(() =>
		{
			if (!s_connecting) return;
			s_connecting = false;
			s_state = ClientState.ConnectedToMaster;
			s_peer.Server = ServerConnection.MasterServer;
			SendMonoMessage("OnConnectedToPhoton");
			ArriveOnMaster();
		});
		return true;
	}

	static void ArriveOnMaster()
	{
		if (autoJoinLobby)
		{
			LibraryFrames.Later(() =>
			{
				if (s_state != ClientState.ConnectedToMaster) return;
				s_state = ClientState.JoinedLobby;
				SendMonoMessage("OnJoinedLobby");
				SendMonoMessage("OnReceivedRoomListUpdate");
			});
		}
		else
		{
			SendMonoMessage("OnConnectedToMaster");
		}
	}

	public static void Disconnect()
	{
		if (s_state == ClientState.PeerCreated && !s_connecting) return;
		LibraryFrames.Later(() =>
		{
			bool wasInRoom = s_room != null;
			s_connecting = false;
			s_room = null;
			s_player.ID = -1;
			s_state = ClientState.PeerCreated;
			s_peer.Server = ServerConnection.NameServer;
			if (wasInRoom) SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	static bool OnMaster(string call)
	{
		if (s_state == ClientState.ConnectedToMaster || s_state == ClientState.JoinedLobby) return true;
		Debug.LogError(call + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!OnMaster("CreateRoom()")) return false;
		string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
		s_state = ClientState.Joined;
		LibraryFrames.Later(() =>
		{
			if (s_state != ClientState.Joined || s_room != null) return;
			s_room = new Room(name, roomOptions);
			s_player.ID = 1;
			s_room.masterClientId = 1;
			s_room.PlayerCount = 1;
			s_peer.Server = ServerConnection.GameServer;
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	// Only the room this client is in exists, so a join from the lobby finds none.
	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster("JoinRoom()")) return false;
		LibraryFrames.Later(() => SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { new object[] { ErrorGameDoesNotExist, "Game does not exist" } }));
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!OnMaster("JoinRandomRoom()")) return false;
		LibraryFrames.Later(() => SendMonoMessage("OnPhotonRandomJoinFailed"));
		return true;
	}

	public static bool LeaveRoom()
	{
		if (s_room == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return false;
		}
		LibraryFrames.Later(() =>
		{
			if (s_room == null) return;
			s_room = null;
			s_player.ID = -1;
			s_state = ClientState.ConnectedToMaster;
			s_peer.Server = ServerConnection.MasterServer;
			SendMonoMessage("OnLeftRoom");
			ArriveOnMaster();
		});
		return true;
	}

	/// <summary>
	/// Always empty here, while PUN returns the room list it received in the lobby.
	/// </summary>
	public static RoomInfo[] GetRoomList()
	{
		return new RoomInfo[0];
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		s_player.SetCustomProperties(customProperties);
	}

	// Nobody else is in the room, so no buffered RPC is kept.
	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
	}

	/// <summary>
	/// group is ignored here; PUN sends the instantiation in that interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (s_room == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + s_state);
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder");
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
		{
			view.viewID = s_player.ID * 1000 + (++s_lastViewId);
			view.ownerId = s_player.ID;
		}
		PhotonMessageInfo info = new PhotonMessageInfo(s_player);
		foreach (UnityEngine.MonoBehaviour behaviour in go.GetComponents<UnityEngine.MonoBehaviour>())
			Invoke(behaviour, "OnPhotonInstantiate", new object[] { info });
		return go;
	}

	/// <summary>
	/// Only the local object is destroyed here; PUN's Destroy also removes it on the other clients
	/// and refuses an object this client neither owns nor controls as master client.
	/// </summary>
	public static void Destroy(GameObject targetGo)
	{
		UnityEngine.Object.Destroy(targetGo);
	}

	// Calls the method of that name on every script of the loaded scenes, as PUN's callbacks are sent.
	static void SendMonoMessage(string methodName, params object[] args)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			UnityEngine.MonoBehaviour behaviour = o as UnityEngine.MonoBehaviour;
			if (behaviour != null) Invoke(behaviour, methodName, args);
		}
	}

	static void Invoke(UnityEngine.MonoBehaviour behaviour, string methodName, object[] args)
	{
		for (Type type = behaviour.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name != methodName) continue;
				int count = method.GetParameters().Length;
				if (count == 0) method.Invoke(behaviour, null);
				else if (count == args.Length) method.Invoke(behaviour, args);
				else continue;
				return;
			}
		}
	}
}
