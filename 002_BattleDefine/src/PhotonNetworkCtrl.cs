/*
 * Runs the Photon multiplayer session for a co-op battle. It connects, moves through lobby and
 * room, and reports each stage to one-shot callbacks stored in fields. Other clients learn about
 * party members, phases, readiness, quest data and radio chat through buffered or direct RPCs and
 * player custom properties, which update the shared party state in SVO.battle_coop_party. During
 * battle it relays map, wave, enemy, damage, bullet and super-skill events. A lock owned by the
 * master client lets one super skill run at a time, and networked core objects follow players and
 * bosses. Photon invokes the lifecycle handlers by message, so their order follows the connection
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Photon delivers RPCs through the PhotonView required here, so the component cannot work without
/// it.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class PhotonNetworkCtrl : Photon.MonoBehaviour
{
	// 通信のバージョン
	const string CONNECT_GAME_VERSION = "0.1";
	// マスターに接続したと判定するフレーム数
	const int CONNECTED_MASTER_CHECK_FRAME = 30;

	/// <summary>
	/// Starts with a fixed name, and OnJoinedRoom replaces it with the joined room's name;
	/// SetRoomNoAndNameEverywhere sends this value to the other clients.
	/// </summary>
	private string m_RoomName = "KendamaRoom0";
	public string RoomName
	{
		get { return m_RoomName; }
		private set { m_RoomName = value; }
	}
	/// <summary>
	/// Only OnFailedToConnectToPhoton sets this to true, and nothing here clears it except Awake.
	/// </summary>
	private bool m_ConnectFailed;					// 接続失敗が発生したか？
	public bool ConnectFailed { get { return m_ConnectFailed; } }
	private bool m_IsConnectedToMaster = false;
	/// <summary>マスターに接続したか</summary>
	public bool IsConnectedToMaster { get { return m_IsConnectedToMaster; } }
	/// <summary>
	/// Counts consecutive frames on the master server (raised in Update and capped at
	/// CONNECTED_MASTER_CHECK_FRAME), so rooms can be used even if OnConnectedToMaster was never
	/// received.
	/// </summary>
	private int m_CountOfConnectedMaster = 0;
	private bool m_JoinedLobby = false;
	/// <summary>ロビーにいるかどうか</summary>
	public bool JoinedLobby { get { return m_JoinedLobby; } }
	private bool m_SuccessConnectRoom = false;
	/// <summary>ルーム作成・入室成功したか</summary>
	public bool SuccessConnectRoom { get { return m_SuccessConnectRoom; } }
	private bool m_FailedConnectRoom = false;
	/// <summary>ルーム作成・入室失敗したか</summary>
	public bool FailedConnectRoom { get { return m_FailedConnectRoom; } }

	/// <summary>
	/// Holds the one-shot callback for UpdatePlayerPhaseAndCallBackAllUser; CheckAllUserPhase
	/// clears it before running it, so it fires at most once per request.
	/// </summary>
	private Action m_SetPhaseCallBack = null;

	// Photon接続時コールバック
	private Action m_OnConnectedPhotonCallback = null;
	// Photon切断時コールバック
	private Action m_OnDisonnectedPhotonCallback = null;
	// Photonロビー入室時コールバック
	private Action m_OnJoinLobbyPhotonCallback = null;
	// Photonロビー退室時コールバック
	private Action m_OnLeaveLobbyPhotonCallback = null;
	// Photonルーム作成時コールバック
	private Action m_OnCreateRoomPhotonCallback = null;
	// Photonルーム入室時コールバック
	private Action<int> m_OnJoinRoomPhotonCallback = null;
	// Photonルーム退出時コールバック
	private Action m_OnLeaveRoomPhotonCallback = null;
	// Photonマスタークライアント交代時コールバック
	private Action<bool> m_OnSwitchedMasterClientCallback = null;
	// Photonバトル開始リクエスト時コールバック
	private Action m_OnStartBattleSequenceRqCallback = null;
	// Photonクエスト情報更新リクエスト時コールバック
	private Action<long> m_OnRequestReadyApiRqCallback = null;
	// Photonエラー時コールバック
	private Action m_OnFailedPhotonCallback = null;
	// ラジオチャット受信時コールバック
	private Action<int, int> m_OnRecieveRadioChatMessageCallback = null;

	/// <summary>
	/// Exposes the same logger instance that the battle-event RPCs below write to.
	/// </summary>
	public CoopLogger CoopLogger { get { return m_CoopLogger; } }
	/// <summary>
	/// Is true from SendStartWave until GetStartWave runs on this client, marking a wave-start RPC
	/// that is still waiting to be handled.
	/// </summary>
	public bool IsStartWaveRPCStack { get; private set; }

	// マッチング画面の遷移用：エラーメッセージ
	private string errorDialog;
	/// <summary>
	/// Has no assignment in this class; only code outside it can set the value through the private
	/// setter.
	/// </summary>
	public string ErrorDialog { get { return errorDialog; } private set { errorDialog = value; } }

	/// <summary>
	/// Holds the networked player core objects in the order they arrive.
	/// AttachCoopCoreToBattleCharacter and OnPhotonPlayerDisconnected use list position + 1 as the
	/// party index, so this order must match the party order.
	/// </summary>
	List<GameObject> m_CoopPlayerCores = new List<GameObject>();

	/// <summary>
	/// Maps each map boss to the boss cores bound to it. It is created lazily in
	/// SetBossCoreObjectToMapEnemy and set back to null when boss objects are destroyed.
	/// </summary>
	private Dictionary<BattleMapEnemyParam, List<BattleCoopBoss>> m_BossCoresWithMapEnemey = null;

	// ログ
	CoopLogger m_CoopLogger = new CoopLogger(false);

	BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Registers this instance in SA.m_PhotonNetworkCtrl and resets all connection flags, so a new
	/// scene starts from a disconnected state.
	/// </summary>
	void Awake()
	{
		m_BaseDebug.on = true;

		SA.m_PhotonNetworkCtrl = this;

		m_ConnectFailed = false;
		m_SuccessConnectRoom = false;
		m_FailedConnectRoom = false;
		m_IsConnectedToMaster = false;
		m_CountOfConnectedMaster = 0;

		bool isSuccess = true;
		// Custom serializers let these VO types travel as RPC arguments. Each type code must be
		// unique within Photon's custom-type table and must be registered the same way on every
		// client, or arguments will not deserialize.
		isSuccess &= PhotonPeer.RegisterType(typeof(CoopResurrectionEventVO), (byte)82, CoopResurrectionEventVO.Serialize, CoopResurrectionEventVO.Deserialize);
		isSuccess &= PhotonPeer.RegisterType(typeof(CoopDamageEventVO), (byte)68, CoopDamageEventVO.Serialize, CoopDamageEventVO.Deserialize);

		isSuccess &= PhotonPeer.RegisterType(typeof(CharaSlotVO), (byte)83, CoopPartyVO.SerializeCharaSlotVO, CoopPartyVO.DeserializeCharaSlotVO);
	}

	/// <summary>
	/// Clears all per-room runtime state. It destroys player and boss cores, fires the failure
	/// callback of every lock entry so waiting callers are not left pending, and then empties the
	/// lock and super-skill-end lists.
	/// </summary>
	void AllDestroyGameObjectAndCtrl()
	{
		for (int i = 0; i < m_CoopPlayerCores.Count; i++)
		{
			Destroy(m_CoopPlayerCores[i]);
		}
		m_CoopPlayerCores.Clear();

		m_BaseDebug.LogFormat("m_CoopPlayerCores[{0}]", m_CoopPlayerCores.Count);

		AllDestroyGameObjectAndCtrl_Boss();

		// Fires each failure callback before Clear, because once the list is emptied nothing else
		// can reach those callbacks.
		if (m_LockDataList != null)
		{
			for (int i = 0; i < m_LockDataList.Count; ++i)
			{
				if (m_LockDataList[i].CallbackOnFailedLock != null)
				{
					m_LockDataList[i].CallbackOnFailedLock();
				}
			}
			m_LockDataList.Clear();
		}
		m_SuperSkillEndUsers.Clear();
	}
	/// <summary>
	/// Also removes the SA registration, so later lookups through SA.m_PhotonNetworkCtrl find no
	/// destroyed instance.
	/// </summary>
	void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
		SA.m_PhotonNetworkCtrl = null;
	}

	/// <summary>
	/// Disconnects whenever the app is paused or resumed while connected. OnDisconnectedFromPhoton
	/// then turns the remote players into NPCs and tears down the room state.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{

		if (pauseStatus)
		{
			if (IsConnected())
			{
				m_BaseDebug.Log("OnPause=>PhotonNetwork.Disconnect");
				PhotonNetwork.Disconnect();
			}
		}
		else
		{
			if (IsConnected())
			{
				m_BaseDebug.Log("OnResume=>PhotonNetwork.Disconnect");
				PhotonNetwork.Disconnect();
			}
		}
	}

	// ----- 共通処理 ---------------

	public bool IsConnected()
	{
		return PhotonNetwork.connected;
	}

	/// <summary>
	/// Returns true once OnConnectedToMaster has fired. It also returns true if the peer has stayed
	/// on the master server for at least CONNECTED_MASTER_CHECK_FRAME (30) frames, so with the
	/// callback missed the room calls unlock on the 30th frame.
	/// </summary>
	public bool IsReadyRoomFunction()
	{
		if (IsConnectedToMaster)
		{
			return true;
		}

		if (PhotonNetwork.networkingPeer.Server == ServerConnection.MasterServer && CONNECTED_MASTER_CHECK_FRAME <= m_CountOfConnectedMaster)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Called every frame from Update. The counter stays in 0..30: at 30 a further frame raises it
	/// to 31 and it is clamped back to 30, and any frame off the master server resets it to 0.
	/// </summary>
	private void UpdateConnectedToMaster()
	{
		// マスターに繋がってきているのかもしれない状態
		if (PhotonNetwork.networkingPeer.Server == ServerConnection.MasterServer)
		{
			++m_CountOfConnectedMaster;

			// 上限値を超えることがないように制御
			if (CONNECTED_MASTER_CHECK_FRAME < m_CountOfConnectedMaster)
			{
				m_CountOfConnectedMaster = CONNECTED_MASTER_CHECK_FRAME;
			}
		}
		// マスターに繋がっていない場合はカウントを0に
		else
		{
			m_CountOfConnectedMaster = 0;
		}
	}

	// ネットワークに接続する
	public void Run(Action successCallback = null, Action failedCallback = null)
	{
		// Turns scene syncing off so that each client loads battle scenes itself, not by following
		// the master client.
		PhotonNetwork.automaticallySyncScene = false;

		// ネットワークへ接続
		// まだ接続してない場合だけ接続させる
		if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
		{
			PhotonNetwork.ConnectUsingSettings(CONNECT_GAME_VERSION);
		}

		//ここはプレイヤー名が無い場合は名前を記載する
		// 同一Wifi内だとユーザー名が重複扱いされるのでランダム数字を付与

		if( string.IsNullOrEmpty( PhotonNetwork.playerName ) == true )
		{
			//自分の名前もってたらここでセットする
			if( string.IsNullOrEmpty( SVO.user_data.user_name ) == false )
			{
				PhotonNetwork.playerName = SVO.user_data.user_name;
			}
			else
			{
				// UnityEngine.Random.Range with int bounds excludes the upper bound, so the suffix
				// is between 1 and 9998.
				PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 9999);
			}
		}

		// With automatic cleanup off, objects a player instantiated stay in the room after they
		// leave, so OnPhotonPlayerDisconnected can hand their cores over to the master client.
		PhotonNetwork.autoCleanUpPlayerObjects = false;

		// The success callback is stored in whichever slot will fire first: OnJoinedLobby when
		// auto-join is on, otherwise OnConnectedToPhoton.
		if (PhotonNetwork.autoJoinLobby)
		{
			m_OnJoinLobbyPhotonCallback = successCallback;
		}
		else
		{
			m_OnConnectedPhotonCallback = successCallback;
		}
		// There is a single failure slot shared by connect, create, join and leave, so the most
		// recent call decides which callback any failure handler runs.
		m_OnFailedPhotonCallback = failedCallback;
	}

	/// <summary>
	/// The callback is stored before Disconnect is called, so OnDisconnectedFromPhoton can run and
	/// clear it even if the disconnect completes at once.
	/// </summary>
	public void Disconnect(Action successCallback = null)
	{
		SetOnDisconnectCallback(successCallback);
		PhotonNetwork.Disconnect();
	}

	public void SetOnDisconnectCallback(Action a_callback = null)
	{
		m_OnDisonnectedPhotonCallback = a_callback;
	}

	public void SetPlayerCustomProperties(ExitGames.Client.Photon.Hashtable customProperties)
	{
		PhotonNetwork.SetPlayerCustomProperties(customProperties);
	}

	// ルームを作って入る
	public bool CreateRoom(string roomName, Action successCallback = null, Action failedCallback = null)
	{
		m_OnCreateRoomPhotonCallback = successCallback;
		m_OnFailedPhotonCallback = failedCallback;
		m_SuccessConnectRoom = false;
		m_FailedConnectRoom = false;
		bool isSuccess = PhotonNetwork.CreateRoom(roomName, new RoomOptions() { MaxPlayers = 3 }, null);

		return isSuccess;
	}

	// ルームに入る
	public bool JoinRoom(string roomName, Action<int> successCallback = null, Action failedCallback = null)
	{
		m_OnJoinRoomPhotonCallback = successCallback;
		m_OnFailedPhotonCallback = failedCallback;

		m_SuccessConnectRoom = false;
		m_FailedConnectRoom = false;

		bool isSuccess = PhotonNetwork.JoinRoom(roomName);
		
		return isSuccess;
	}

	// ランダムルームに入る
	public void JoinRandomRoom(Action<int> successCallback = null, Action failedCallback = null)
	{
		m_OnJoinRoomPhotonCallback = successCallback;
		m_OnFailedPhotonCallback = failedCallback;

		m_SuccessConnectRoom = false;
		m_FailedConnectRoom = false;

		PhotonNetwork.JoinRandomRoom();
	}

	// 部屋から退出する
	public void LeaveRoom(Action successCallback = null, Action failedCallback = null)
	{
		m_BaseDebug.LogFormat("LeaveRoom({0},{1})", successCallback, failedCallback);
		m_OnLeaveRoomPhotonCallback = successCallback;
		m_OnFailedPhotonCallback = failedCallback;

		PhotonNetwork.LeaveRoom();
	}

	// 部屋から退出した時のコールバックを設定する
	public void SetLeaveRoomPhotonCallback(Action successCallback = null)
	{
		m_BaseDebug.LogFormat("SetLeaveRoomPhotonCallback({0})", successCallback);
		m_OnLeaveRoomPhotonCallback = successCallback;
	}

	/// <summary>
	/// Changes the local phase, publishes it as a custom property and checks at once whether all
	/// sub players already match. It then sends a buffered RPC carrying the local PhotonPlayer, so
	/// receivers and late joiners read the phase from its properties.
	/// </summary>
	public void UpdatePlayerPhaseEverywhere(int phase)
	{
		SVO.battle_coop_party.player.phase = phase;
		PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerPhaseHash());
		CheckAllUserPhase();
		if (PhotonNetwork.connected)
		{
			photonView.RPC("UpdatePlayerPhase", PhotonTargets.OthersBuffered, PhotonNetwork.player);
		}
	}

	/// <summary>
	/// Stores the callback before the phase update, so the CheckAllUserPhase call inside it can
	/// fire the callback right away if everyone is already at the phase.
	/// </summary>
	public void UpdatePlayerPhaseAndCallBackAllUser(int phase, Action callBack)
	{
		m_SetPhaseCallBack = callBack;
		UpdatePlayerPhaseEverywhere(phase);
	}

	[PunRPC]
	private void UpdatePlayerPhase(PhotonPlayer photonPlayer)
	{
		SVO.battle_coop_party.UpdatePlayerPhaseByHash(photonPlayer.ID, photonPlayer.CustomProperties);
		CheckAllUserPhase();
	}

	/// <summary>
	/// TrueForAll on an empty list is true, so with no sub players the callback fires as soon as it
	/// is checked. It is copied and cleared before being invoked, so a re-entrant call cannot run
	/// it twice.
	/// </summary>
	private void CheckAllUserPhase()
	{
		if (m_SetPhaseCallBack == null)
		{
			return;
		}
		if (SVO.battle_coop_party.sub_players.TrueForAll(x => x.BattlePhase == SVO.battle_coop_party.player.phase))
		{
			Action call = m_SetPhaseCallBack;
			m_SetPhaseCallBack = null;
			call();
		}
	}

	/// <summary>
	/// Sent buffered, so players who join later also receive this client's join properties.
	/// </summary>
	public void SetJoinPlayerPropertyEverywhere()
	{
		photonView.RPC("SetJoinPlayerProperty", PhotonTargets.OthersBuffered, PhotonNetwork.player);
	}

	[PunRPC]
	private void SetJoinPlayerProperty(PhotonPlayer photonPlayer)
	{
		// The player id and master flag are written to the last sub_players entry, so this relies
		// on UpdateHashToCoopPartyVO having appended the joining player at the end.
		SVO.battle_coop_party.UpdateHashToCoopPartyVO(photonPlayer.CustomProperties);

		// photon_player_id と master_client は別枠で入れる
		SVO.battle_coop_party.sub_players[SVO.battle_coop_party.sub_players.Count - 1].photon_player_id = photonPlayer.ID;
		SVO.battle_coop_party.sub_players[SVO.battle_coop_party.sub_players.Count - 1].master_client = photonPlayer.IsMasterClient;
		if(photonPlayer.IsMasterClient)
		{
			SVO.battle_coop_party.owner_user_id = SVO.battle_coop_party.sub_players[SVO.battle_coop_party.sub_players.Count - 1].user_id;
		}

		UpdatePlayerListLog();
	}

	private void UpdatePlayerListLog()
	{
		string m_AddLogText = string.Empty;
		List<CoopPlayerVO> playerlist = SVO.battle_coop_party.PlayerList;
		for (int i = 0; i < playerlist.Count; i++)
		{
			m_AddLogText += "\n" + playerlist[i].index + ". " + playerlist[i].user_name
				+ " : " + playerlist[i].chara.m_chara_mast_VO.chara_name +
				" LV." + playerlist[i].chara.level;
		}
	}

	/// <summary>
	/// Publishes the NPC helper as the local player's custom properties, and receivers read them
	/// back from the PhotonPlayer passed in the buffered RPC.
	/// </summary>
	public void SetJoinNpcPlayerPropertyEverywhere(CoopPlayerVO sub_player)
	{
		m_BaseDebug.LogFormat("SetJoinNpcPlayerPropertyEverywhere()");
		PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakeNpcHelperProperties(sub_player));
		photonView.RPC("SetJoinNpcPlayerProperty", PhotonTargets.OthersBuffered, PhotonNetwork.player);
	}

	[PunRPC]
	private void SetJoinNpcPlayerProperty(PhotonPlayer photonPlayer)
	{
		m_BaseDebug.Log("SetJoinNpcPlayerProperty()");
		SVO.battle_coop_party.GetHashToNpcCoopPartyVO(photonPlayer);
		m_BaseDebug.LogFormat("SVO.battle_coop_party.sub_players.Count:{0}", SVO.battle_coop_party.sub_players.Count);
	}

	public void UpdatePlayerCharaPropertyEverywhere()
	{
		photonView.RPC("UpdatePlayerCharaProperty", PhotonTargets.OthersBuffered, PhotonNetwork.player);
	}

	[PunRPC]
	private void UpdatePlayerCharaProperty(PhotonPlayer photonPlayer)
	{
		SVO.battle_coop_party.UpdateHashToCoopPartyPlayerVO(photonPlayer.CustomProperties, photonPlayer.ID);
	}

	/// <summary>ルーム名・番号の更新関数</summary>
	/// <param name="roomNo">部屋番号</param>
	public void SetRoomNoAndNameEverywhere(long roomNo)
	{
		photonView.RPC("SetRoomNoAndName", PhotonTargets.OthersBuffered, RoomName, roomNo);
	}

	/// <summary>ルーム名・部屋番号の更新関数（RPC）</summary>
	/// <param name="roomName">ルーム名</param>
	/// <param name="roomNo">部屋番号</param>
	[PunRPC]
	private void SetRoomNoAndName(string roomName, long roomNo)
	{
		m_BaseDebug.LogFormat("ルーム名・番号の設定呼ばれてます {0}, {1}" ,roomName , roomNo );
		SVO.battle_coop_party.room_name = roomName;
		SVO.battle_coop_party.room_no = roomNo;
	}

	/// <summary>
	/// Announces the local user as owner and sends room name and number with it. Each receiver
	/// clears its own master flag and sets master_client only on the sub player whose user_id
	/// matches.
	/// </summary>
	public void UpdateOwnerEverywhere()
	{
		photonView.RPC("UpdateOwner", PhotonTargets.OthersBuffered, SVO.battle_coop_party.player.user_id, SVO.battle_coop_party.room_name, SVO.battle_coop_party.room_no);
	}

	[PunRPC]
	private void UpdateOwner(long ownerId, string roomName, long roomNo)
	{
		m_BaseDebug.LogFormat("UpdateOwner({0},{1},{2})", ownerId, roomName, roomNo);
		SVO.battle_coop_party.owner_user_id = ownerId;

		SVO.battle_coop_party.room_name = roomName;
		SVO.battle_coop_party.room_no = roomNo;
		SVO.battle_coop_party.player.master_client = false;

		for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; i++)
		{
			if (SVO.battle_coop_party.sub_players[i].user_id == ownerId)
			{
				SVO.battle_coop_party.sub_players[i].master_client = true;
			}
			else
			{
				SVO.battle_coop_party.sub_players[i].master_client = false;
			}
		}
	}

	/// <summary>
	/// Sets phase 3 together with the exp-boost flag in a single property hash.
	/// OnPhotonPlayerDisconnected treats phase 3 or lower as a stage where a leaving player is
	/// removed from the party, not replaced by an NPC.
	/// </summary>
	public void SetMyReadyToSortieEverywhere(bool useExpBoost)
	{
		SVO.battle_coop_party.player.phase = 3;
		SVO.battle_coop_party.player.use_exp_boost = useExpBoost;
		PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerPhaseAndUseExpBoostHash());
		photonView.RPC("SetMyReadyToSortie", PhotonTargets.OthersBuffered, PhotonNetwork.player);
	}

	[PunRPC]
	private void SetMyReadyToSortie(PhotonPlayer photonPlayer)
	{
		SVO.battle_coop_party.UpdatePlayerPhaseAndUseExpBoostByHash(photonPlayer.ID, photonPlayer.CustomProperties);
	}

	/// <summary>
	/// Not buffered, so only players in the room at the time get the request. Each receiver hands
	/// the quest number to the callback set by SetRequestReadyApiCallback.
	/// </summary>
	public void RequestReadyApiEverywhere(long coop_quest_no)
	{
		m_BaseDebug.LogFormat("RequestReadyApiEverywhere({0})", coop_quest_no);
		photonView.RPC("RequestReadyApi", PhotonTargets.Others, coop_quest_no);
	}

	public void SetRequestReadyApiCallback(Action<long> callback)
	{
		m_OnRequestReadyApiRqCallback = callback;
	}

	[PunRPC]
	private void RequestReadyApi(long coopQuestNo)
	{
		m_BaseDebug.LogFormat("RequestReadyApi({0})", coopQuestNo);
		// Invokes the callback without a check, so SetRequestReadyApiCallback must have been
		// called on the receiving client before this RPC arrives.
		m_OnRequestReadyApiRqCallback(coopQuestNo);
	}

	public void FinishedReadyApiEverywhere()
	{
		m_BaseDebug.Log("FinishedReadyApiEverywhere()");
		photonView.RPC("FinishedReadyApi", PhotonTargets.Others, SVO.battle_coop_party.player.user_id);
	}

	[PunRPC]
	private void FinishedReadyApi(long user_id)
	{
		m_BaseDebug.LogFormat("FinishedReadyApi({0})", user_id);
		if (SQ_QuestPageCtrl.Instance != null && SQ_QuestPageCtrl.Instance.m_CoopReadyChecks != null)
		{
			for (int i = 0; i < SQ_QuestPageCtrl.Instance.m_CoopReadyChecks.Count; i++)
			{
				if (SQ_QuestPageCtrl.Instance.m_CoopReadyChecks[i].user_id == user_id)
				{
					SQ_QuestPageCtrl.Instance.m_CoopReadyChecks[i].is_ready = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only the master client sends quest data, so all clients share the master's drop table.
	/// </summary>
	public void UpdateQuestStartResponseVOEverywhere()
	{

		// マスタークライアントでなければ送らない
		if (!SVO.battle_coop_party.IsMasterClient)
		{
			return;
		}

		photonView.RPC("UpdateQuestStartResponseVO", PhotonTargets.Others, SVO.m_QuestStartResponseVO.coop_quest_no, SVO.m_QuestStartResponseVO.GetDropParamToCoopQuest());
	}

	[PunRPC]
	private void UpdateQuestStartResponseVO(long coopQuestNo, string[] dropParam)
	{
		List<DropVO> list = new List<DropVO>();

		if (dropParam != null)
		{
			// dropParam is read as pairs of rarity and id. For example, {"2","A","x","B","3"}
			// yields a drop (2,"A"); the pair ("x","B") is skipped because "x" does not parse; the
			// trailing "3" has no partner, so the loop stops when i = 4.
			for (int i = 0; i + 1 < dropParam.Length; i += 2)
			{
				int rarity;
				if (!int.TryParse(dropParam[i], out rarity))
				{
					continue;
				}
				list.Add(new DropVO((BoxRarity)rarity, dropParam[i + 1], String.Empty, String.Empty, String.Empty));
			}
		}

		// Replaces the whole response object, so any quest start data this client held is
		// discarded.
		SVO.m_QuestStartResponseVO = new QuestStartResponseVO(coopQuestNo, list);
	}

	/// <summary>
	/// Only the master client starts the battle, and receivers copy its chapter and quest ids
	/// before running their own start callback.
	/// </summary>
	public void StartBattleSequenceEverywhere()
	{
		if (!SVO.battle_coop_party.IsMasterClient)
		{
			return;
		}
		photonView.RPC("StartBattleSequence", PhotonTargets.Others, SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id);
	}

	public void SetStartBattleSequenceCallback(Action callback)
	{
		m_OnStartBattleSequenceRqCallback = callback;
	}

	[PunRPC]
	private void StartBattleSequence(string chapter_id , string quest_id )
	{
		SVO.battle_quest.chapter_id = chapter_id;
		SVO.battle_quest.quest_id = quest_id;

		// The ids are written before GetClientMaster, so it works on the master client's quest and
		// not on this client's earlier selection.
		SVO.battle_quest.GetClientMaster();
		m_OnStartBattleSequenceRqCallback();
	}

	public void SetRadioChatCallback(Action<int, int> callback)
	{
		m_OnRecieveRadioChatMessageCallback = callback;
	}

	public void DestroyRadioChatCallback()
	{
		m_OnRecieveRadioChatMessageCallback = null;
	}

	/// <summary>
	/// The sender's own callback runs at once with its own player ID, because the RPC goes to
	/// others only. It is sent buffered, so players who join later also replay these messages.
	/// </summary>
	public void SendRadioChatMessage(int messageId)
	{
		if (m_OnRecieveRadioChatMessageCallback != null)
		{
			m_OnRecieveRadioChatMessageCallback(PhotonNetwork.player.ID, messageId);
		}
		photonView.RPC("RecieveRadioChatMessage", PhotonTargets.OthersBuffered, PhotonNetwork.player.ID, messageId);
	}

	[PunRPC]
	private void RecieveRadioChatMessage(int characterId, int messageId)
	{
		if (m_OnRecieveRadioChatMessageCallback != null)
		{
			m_OnRecieveRadioChatMessageCallback(characterId, messageId);
		}
	}

	public void CreateCoopPlayerCoreObject()
	{
		// PhotonNetwork.Instantiate creates the core on every client in the room. Receivers are
		// expected to call AddCoopPlayerCoreObject, which fills m_CoopPlayerCores.
		PhotonNetwork.Instantiate("Coop/CoopBattleCharacterCorePrefab", Vector3.zero, Quaternion.identity, 0);
	}

	/// <summary>
	/// Yields each frame until exactly cnt cores are registered. It stops early if the connection
	/// drops, so a caller cannot tell a completed wait from an aborted one by the coroutine alone.
	/// </summary>
	public IEnumerator IsCreatedPlayerCores(int cnt)
	{
		while(m_CoopPlayerCores.Count != cnt)
		{
			if(!IsConnected())
			{
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Objects without a PhotonView are ignored. Accepted cores are parented under this controller
	/// until AttachCoopCoreToBattleCharacter moves them onto a character.
	/// </summary>
	public void AddCoopPlayerCoreObject(GameObject core)
	{
		if ((core.GetPhotonView()) != null)
		{
			m_CoopPlayerCores.Add(core);
			core.transform.SetParent(transform);
		}
	}

	public void AttachCoopCoreToBattleCharacter(List<BattlePlayer> characters)
	{
		if (!IsConnected())
		{
			return;
		}

		var playerlist = SVO.battle_coop_party.PlayerList;

		for (int i = 0; i < characters.Count; i++)
		{
			// Finds the party entry whose chara is the same object as the battle character's VO,
			// then uses that same index in m_CoopPlayerCores. With party entries A, B, C and a
			// character for B, core 1 is attached.
			int index = playerlist.FindIndex(x => x.chara == characters[i].CharacterVo);
			m_CoopPlayerCores[index].transform.SetParent(characters[i].transform, false);
			m_CoopPlayerCores[index].GetComponent<BattleCoopNpc>().Init();
		}
	}

	public void SetConnectedPhotonCallback(Action callback)
	{
		m_OnConnectedPhotonCallback = callback;
	}

	// -- callbacks(Captured by PhotonNetworkingMessage.cs from SendMessage)

	void OnConnectedToPhoton()
	{
		if (m_OnConnectedPhotonCallback != null)
		{
			m_OnConnectedPhotonCallback();
			m_OnConnectedPhotonCallback = null;
		}
	}

	/// <summary>
	/// Prepares the game to continue offline. It clears all connection flags, makes the local
	/// player the master client and turns every sub player and networked battle player into an NPC.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		m_BaseDebug.Log("Disconnected from Photon.");
		m_SuccessConnectRoom = false;
		m_FailedConnectRoom = false;
		m_IsConnectedToMaster = false;
		m_CountOfConnectedMaster = 0;
		m_JoinedLobby = false;

		if (m_OnDisonnectedPhotonCallback != null)
		{
			m_OnDisonnectedPhotonCallback();
			m_OnDisonnectedPhotonCallback = null;
		}

		if (SVO.battle_coop_party != null)
		{
			SVO.battle_coop_party.player.master_client = true;
			for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; i++)
			{
				SVO.battle_coop_party.sub_players[i].npc = true;
				SVO.battle_coop_party.sub_players[i].master_client = false;
			}
		}

		if (SQ_BattleCtrl.Instance != null)
		{
			for (int i = 0; i < SQ_BattleCtrl.Instance.AllPlayer.Count; i++)
			{
				var player = SQ_BattleCtrl.Instance.AllPlayer[i];
				if (player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER)
				{
					if (player.ContinueLimitTimeCtrl != null)
					{
						player.ContinueLimitTimeCtrl.Clear();
					}
					player.SetNpc();
				}
			}
			// Both calls run after the players become NPCs. With the room gone UpdateSuperSkillEnd
			// counts one player, so a super skill that is waiting on others ends right away.
			CheckAllUserPhase();
			UpdateSuperSkillEnd((short)SQ_BattleCtrl.Instance.Player.UnitId);
		}

		// Runs after the NPC conversion, so the cores are destroyed only once nothing still relies
		// on them for sync.
		AllDestroyGameObjectAndCtrl();
	}

	void OnConnectionFail()
	{
	}

	/// <summary>
	/// Shows an error dialog built from the status parameters. The stored failure callback runs
	/// only when that dialog is confirmed, not when the failure arrives.
	/// </summary>
	void OnFailedToConnectToPhoton(object parameters)
	{
		m_BaseDebug.Log("OnFailedToConnectToPhoton.");
		m_ConnectFailed = true;

		SA.m_APIErrorDialogCtrl.OpenErrorDialog(
			parameters.ToString(),
			(errorType) =>
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);	// 通常ボタンMXの音
				SA.m_APILoadingCtrl.CloseRq();
				if (m_OnFailedPhotonCallback != null)
				{
					m_OnFailedPhotonCallback();
				}
			},
			string.Empty,
			true);

		string str = "OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress;
		m_BaseDebug.Log(str);
	}

	/// <summary>
	/// Sets the flag and resets the frame counter, since IsReadyRoomFunction now relies on the
	/// flag.
	/// </summary>
	public void OnConnectedToMaster()
	{
		m_IsConnectedToMaster = true;
		m_CountOfConnectedMaster = 0;
		m_BaseDebug.Log("OnConnectedToMaster!");
	}

	/// <summary>
	/// The lobby callback is one-shot, so it is cleared after running.
	/// </summary>
	public void OnJoinedLobby()
	{
		m_JoinedLobby = true;
		if (m_OnJoinLobbyPhotonCallback != null)
		{
			m_OnJoinLobbyPhotonCallback();
			m_OnJoinLobbyPhotonCallback = null;
		}
		m_BaseDebug.Log("ロビー入室");
	}

	public void OnLeftLobby()
	{
		m_JoinedLobby = false;
		if (m_OnLeaveLobbyPhotonCallback != null)
		{
			m_OnLeaveLobbyPhotonCallback();
			m_OnLeaveLobbyPhotonCallback = null;
		}
		m_BaseDebug.Log("ロビー退室");
	}

	// ルームの開閉状態を設定する
	public void CloseRoom(bool isOpen = false)
	{
		m_BaseDebug.Log("CloseRoom()");
		Room room = PhotonNetwork.room;
		if (room == null)
		{
			m_BaseDebug.Log("room is none!");
			return;
		}
		m_BaseDebug.LogFormat("IsOpen:{0} => {1} ", room.IsOpen, isOpen);
		room.IsOpen = isOpen;
	}

	// ルームの現在人数を取得する
	public int GetRoomPlayerCount()
	{
		m_BaseDebug.Log("GetRoomPlayerCount()");
		Room room = PhotonNetwork.room;
		if (room == null)
		{
			m_BaseDebug.Log("room is none!");
			return 0;
		}
		m_BaseDebug.LogFormat("PlayerCount:{0}/{1} ", room.PlayerCount, room.maxPlayers);
		return room.PlayerCount;
	}

	/// <summary>
	/// Only logs the room list; no state changes here.
	/// </summary>
	public void OnReceivedRoomListUpdate()
	{
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		if (rooms == null || rooms.Length <= 0)
		{
			m_BaseDebug.Log("現在ルームはありません");
			return;
		}
		m_BaseDebug.LogFormat("***現在のルーム数:{0}***", rooms.Length);
		for (int i = 0; i < rooms.Length; i++)
		{
			m_BaseDebug.LogFormat("部屋番号:{0}, 部屋名:{1}", i, rooms[i].Name);
			m_BaseDebug.LogFormat("プレイヤー人数:{0}/{1}, オープン状態:{2}", rooms[i].PlayerCount, rooms[i].MaxPlayers, rooms[i].IsOpen);
		}
	}

	/// <summary>
	/// Sets the success flag first, so code that polls SuccessConnectRoom and code waiting on the
	/// callback see the same result. The create callback is not cleared and stays set until the
	/// next CreateRoom.
	/// </summary>
	public void OnCreatedRoom()
	{
		m_BaseDebug.Log("OnCreatedRoom");
		m_SuccessConnectRoom = true;
		m_FailedConnectRoom = false;

		if (m_OnCreateRoomPhotonCallback!=null)
		{
			m_OnCreateRoomPhotonCallback();
		}
	}

	/// <summary>
	/// Takes the room name from the joined room, so RoomName tracks the actual room even after a
	/// random join. The success callback receives the room's player count, which includes this
	/// client.
	/// </summary>
	public void OnJoinedRoom()
	{
		m_BaseDebug.Log("OnJoinedRoom");
		m_SuccessConnectRoom = true;
		m_FailedConnectRoom = false;
		m_RoomName = PhotonNetwork.room.Name;
		int roomPlayerCount = ( PhotonNetwork.room.PlayerCount );
		m_BaseDebug.LogFormat("JoinRoomName {0}", m_RoomName);
		m_BaseDebug.LogFormat("JoinRoomMemberCount {0}", roomPlayerCount);
		m_BaseDebug.LogFormat("SVO.battle_coop_party {0}人", SVO.battle_coop_party.sub_players.Count + 1);

		if (m_OnJoinRoomPhotonCallback != null)
		{
			m_OnJoinRoomPhotonCallback(roomPlayerCount);
		}
	}


	/// <summary>
	/// Sets the failure flag at once. The stored failure callback runs only when the dialog's OK
	/// button is pressed.
	/// </summary>
	public void OnPhotonCreateRoomFailed()
	{
		m_FailedConnectRoom = true;

		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("PHOTON_ERROR_FAILED_CREATE_ROOM_TITLE"),
			text_mast_Proxy.Get_string("PHOTON_ERROR_FAILED_CREATE_ROOM_TEXT"),
			false,
			string.Empty,
			() => { },
			true,
			text_mast_Proxy.Get_string("TEXT_OK"),
			() =>
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);	// 通常ボタンMXの音
				SA.m_CommonDialogCtrl.CloseRq();
				if (m_OnFailedPhotonCallback!=null)
				{
					m_OnFailedPhotonCallback();
				}
			},
			false,
			string.Empty,
			() => { },
			false);

		string str = "OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.";
		m_BaseDebug.Log(str);
	}

	/// <summary>
	/// cause[1] is Photon's error message. The master-connection flags are reset only if the peer
	/// has moved off the master server, since IsReadyRoomFunction would otherwise report ready in
	/// the wrong state.
	/// </summary>
	public void OnPhotonJoinRoomFailed(object[] cause)
	{
		m_BaseDebug.Log("OnPhotonJoinRoomFailed()");

		if (PhotonNetwork.networkingPeer.Server != ServerConnection.MasterServer)
		{
			m_IsConnectedToMaster = false;
			m_CountOfConnectedMaster = 0;
		}

		m_FailedConnectRoom = true;
		string str = "Error: Can't join room (full or unknown room name). "+ cause[1] +"\nOnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.";
		m_BaseDebug.Log(str);

		if (m_OnFailedPhotonCallback != null)
		{
			m_OnFailedPhotonCallback();
		}
	}

	/// <summary>
	/// Resets the master-connection state unconditionally, so IsReadyRoomFunction returns false
	/// until the peer has stayed on the master server for another 30 frames or OnConnectedToMaster
	/// fires.
	/// </summary>
	public void OnPhotonRandomJoinFailed()
	{
		m_BaseDebug.Log("OnPhotonRandomJoinFailed()");
		m_IsConnectedToMaster = false;
		m_CountOfConnectedMaster = 0;
		m_FailedConnectRoom = true;

		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL,
			text_mast_Proxy.Get_string("PHOTON_ERROR_FAILED_RANDOM_JOIN_TITLE"),
			text_mast_Proxy.Get_string("PHOTON_ERROR_FAILED_RANDOM_JOIN_TEXT"),
			false,
			string.Empty,
			() => { },
			true,
			text_mast_Proxy.Get_string("TEXT_OK"),
			() =>
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);	// 通常ボタンMXの音
				SA.m_CommonDialogCtrl.CloseRq();
				if (m_OnFailedPhotonCallback!=null)
				{
					m_OnFailedPhotonCallback();
				}
			},
			false,
			string.Empty,
			() => { },
			false);

		string str = "Error: Can't join random room (none found).\nOnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.";
		m_BaseDebug.Log(str);
	}

	/// <summary>
	/// Leaving a room drops the master-server state, so room functions wait until the peer is back
	/// on the master server. The leave callback runs only while still connected, so it does not
	/// fire during a full disconnect.
	/// </summary>
	public void OnLeftRoom()
	{
		m_BaseDebug.Log("OnLeftRoom (local)");
		m_IsConnectedToMaster = false;
		m_CountOfConnectedMaster = 0;
		m_SuccessConnectRoom = false;
		m_FailedConnectRoom = false;
		if (m_OnLeaveRoomPhotonCallback != null && IsConnected())
		{
			m_OnLeaveRoomPhotonCallback();
		}
		AllDestroyGameObjectAndCtrl();
	}

	public void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		m_BaseDebug.Log("OnPhotonPlayerConnected: " + player);
	}

	/// <summary>
	/// The leaving player's party index is read from its custom properties. How it is handled
	/// depends on the local phase: at phase 3 or lower the player is removed; at phases 4 to 30 it
	/// is turned into an NPC; above 30 only the log runs.
	/// </summary>
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		m_BaseDebug.LogFormat("OnPlayerDisconneced[{0}] master_client[{1}]", player, SVO.battle_coop_party.player.master_client);

		m_BaseDebug.LogFormat("SVO.battle_coop_party.player.phase[{0}]", SVO.battle_coop_party.player.phase);
		int newIndex = PhotonHashtableUtil.GetInt(player.CustomProperties, "index");

		// The player is still in matching, so its data and core are removed outright. The master
		// also removes the player's buffered RPCs so later joiners do not replay them.
		if (SVO.battle_coop_party.player.phase <= 3)
		{
			long userId = PhotonHashtableUtil.GetLong(player.CustomProperties, "user_id");
			SVO.battle_coop_party.RemoveSubPlayerInfoByUserId(userId);
			PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerIndexHash());

			if (SVO.battle_coop_party.player.master_client)
			{
				PhotonNetwork.RemoveRPCs(player);
			}

			m_BaseDebug.LogFormat("Count:{0} Before", m_CoopPlayerCores.Count);
			for (int i = 0; i < m_CoopPlayerCores.Count; i++)
			{
				// Party index is 1-based while the list is 0-based: index 2 removes
				// m_CoopPlayerCores[1]. Only the master client destroys the network object,
				// because only the owner can destroy it across the room.
				if (i + 1 == newIndex)
				{
					m_BaseDebug.LogFormat("index:{0}", newIndex);
					GameObject core = m_CoopPlayerCores[i];
					m_CoopPlayerCores.RemoveAt(i);
					if (SVO.battle_coop_party.player.master_client)
					{
						// 新しく生成されたCoreObjectを所有するのはマスタークライアントだから
						PhotonNetwork.Destroy(core);
					}
				}
			}
			m_BaseDebug.LogFormat("Count:{0} After", m_CoopPlayerCores.Count);
		}
		else if (SVO.battle_coop_party.player.phase <= 30)
		{
			// マッチング終わり数値修正しないよ

			CoopPlayerVO sub_player = SVO.battle_coop_party.GetPlayerVOByIndex(newIndex);

			sub_player.npc = true;
			sub_player.master_client = false;

			if (SQ_BattleCtrl.Instance != null)
			{
				BattlePlayer player2 = SQ_BattleCtrl.Instance.AllPlayer[newIndex - 1];
				if (player2.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER)
				{
					if (player2.ContinueLimitTimeCtrl != null)
					{
						player2.ContinueLimitTimeCtrl.Clear();
					}
					player2.SetNpc();
				}

				// Re-checks the phase and super-skill-end counts, since the player who left may
				// have been the one still holding up either of them.
				CheckAllUserPhase();
				UpdateSuperSkillEnd((short)player2.UnitId);
			}

			OnPhotonPlayerDisconnected_Boss(player);

			// Only the master client takes ownership of the leaving player's core, so the NPC that
			// now replaces them is driven from one client.
			if (SVO.battle_coop_party.player.master_client)
			{
				for (int i = 0; i < m_CoopPlayerCores.Count; i++)
				{
					if (i + 1 == newIndex)
					{
						if (m_CoopPlayerCores[i] == null)
						{
							continue;
						}
						m_CoopPlayerCores[i].GetPhotonView().TransferOwnership(PhotonNetwork.player);
					}
				}
			}
		}
		UpdatePlayerListLog();
	}

	public void SetSwitchedMasterClientCallback(Action<bool> callback = null)
	{
		m_OnSwitchedMasterClientCallback = callback;
	}

	/// <summary>
	/// Rebuilds every master_client flag from the new master's Photon ID. If that ID is not in the
	/// party, no one is flagged.
	/// </summary>
	public void OnMasterClientSwitched(PhotonPlayer player)
	{
		SVO.battle_coop_party.player.master_client = false;
		for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; i++)
		{
			SVO.battle_coop_party.sub_players[i].master_client = false;
		}

		CoopPlayerVO newMasterClient = SVO.battle_coop_party.GetPlayerVOByPhotonId(player.ID);

		if (newMasterClient != null)
		{
			newMasterClient.master_client = true;
		}

		// マスタークライアントが変わったので、スーパースキルのロック者を再抽選する
		if (player.IsLocal)
		{
			for (int i = 0; i < m_LockDataList.Count; i++)
			{
				if (m_LockDataList[i].LockState == LockState.WaitLock)
				{
					TryLock((byte)m_LockDataList[i].LockType, m_LockDataList[i].LockOwnerId);
				}

			}
		}



		if(m_OnSwitchedMasterClientCallback != null)
		{
			m_OnSwitchedMasterClientCallback(player.IsLocal);
		}

		m_BaseDebug.Log("OnMasterClientSwitched: " + player);
	}

	public void DispAllPlayerLog()
	{
		for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
		{
			m_BaseDebug.Log(string.Format("playerList[{0}] ID:{1} UserID:{2} IsMaster:{3}", i, PhotonNetwork.playerList[i].ID, PhotonNetwork.playerList[i].UserId, PhotonNetwork.playerList[i].IsMasterClient));
		}
		for (int i = 0; i < PhotonNetwork.otherPlayers.Length; ++i)
		{
			m_BaseDebug.Log(string.Format("otherPlayers[{0}] ID:{1} UserID:{2} IsMaster:{3}", i, PhotonNetwork.otherPlayers[i].ID, PhotonNetwork.otherPlayers[i].UserId, PhotonNetwork.otherPlayers[i].IsMasterClient));
		}
	}

	/// <summary>
	/// Each LockType has at most one LockData in m_LockDataList, created on first use by
	/// GetLockDataAtType.
	/// </summary>
	public enum LockType
	{
		Default,
		SuperSkill,
	}
	/// <summary>
	/// A lock moves from None to WaitLock when requested, from WaitLock to Locked when the master
	/// grants it, and back to None through Reset on unlock.
	/// </summary>
	public enum LockState
	{
		None,
		WaitLock,
		Locked
	}
	/// <summary>
	/// Holds one lock's state. LockTime counts seconds since the last change of state and is used
	/// by the timeout in Update, and both callbacks are one-shot.
	/// </summary>
	private class LockData
	{
		public LockData()
		{
		}

		public LockType LockType { get; set; }
		public LockState LockState { get; set; }
		public int LockOwnerId { get; set; }
		public float LockTime { get; set; }
		public Action CallbackOnSuccessLock { get; set; }
		public Action CallbackOnFailedLock { get; set; }
		/// <summary>
		/// An owner id of -1 means no owner. Clearing the callbacks here means a later Unlock
		/// cannot fire them again.
		/// </summary>
		public void Reset(LockType lockType)
		{
			LockType = lockType;
			LockOwnerId = -1;
			LockState = LockState.None;
			LockTime = 0;
			CallbackOnSuccessLock = null;
			CallbackOnFailedLock = null;
		}
	}
	private List<LockData> m_LockDataList = new List<LockData>();
	/// <summary>
	/// Holds the Photon IDs of players who declared the current super skill finished. Lock and a
	/// completed end clear it, so each super skill starts counting from zero.
	/// </summary>
	private List<int> m_SuperSkillEndUsers = new List<int>(); //カウント変数
	/// <summary>
	/// True while any lock entry is waiting or locked.
	/// </summary>
	public bool IsAnyLock
	{
		get
		{
			for (int i = 0; i < m_LockDataList.Count; i++)
			{
				if (m_LockDataList[i].LockState != LockState.None)
				{
					return true;
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Offline, or when this client owns the super-skill lock, the answer is yes. If the owner is
	/// not a known party member or is an NPC, the master client treats the lock as its own, so an
	/// NPC's super skill is driven by the master.
	/// </summary>
	public bool IsSelfLock
	{
		get
		{
			// Creates the entry if none exists, so the check also works before any lock has been
			// requested.
			LockData lockData = GetLockDataAtType(LockType.SuperSkill);
			if (!PhotonNetwork.connected || lockData.LockOwnerId == SVO.battle_coop_party.player.photon_player_id)
			{
				return true;
			}
			// ロック者がNPCなら
			CoopPlayerVO player = SVO.battle_coop_party.GetPlayerVOByPhotonId(lockData.LockOwnerId);
			if (player == null || player.npc)
			{
				// マスタークライアントならロックします
				if (SVO.battle_coop_party.IsMasterClient)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// True offline, or once at least one player has declared the super skill finished.
	/// </summary>
	public bool IsOwnerSuperSkillEnd
	{
		get
		{
			if (!PhotonNetwork.connected || m_SuperSkillEndUsers.Count >= 1)
			{
				return true;
			}
			return false;
		}
	}

	//ユーザーが生きているか調べて天使になった人のスーパースキルエンドを数える
	/// <summary>
	/// 現在のルームにいるプレイヤーのIDを確認、
	/// ルームにいるあるいは天使になったプレイヤーならば数を足す処理を行う
	/// （プレイヤー数が減ってしまった場合を考慮）
	/// </summary>
	public int SuperSkillEndUserNum
	{
		get
		{
			int SuperSkillEndUserNum = 0;

			for ( int j = 0; j < m_SuperSkillEndUsers.Count; ++j)
			{
				for ( int i = 0; i < PhotonNetwork.playerList.Length; ++i )
				{
					// Counts each declaring ID still found in the room. For example, if IDs 1 and
					// 2 have declared and the room holds 1 and 3, the result is 1. If any player
					// ID in the room is negative, every declared entry counts.
					if ( PhotonNetwork.playerList[i].ID == m_SuperSkillEndUsers[j] || PhotonNetwork.playerList[i].ID < 0 )
					{
						++SuperSkillEndUserNum;
						break;
					}
				}
			}
			return SuperSkillEndUserNum;
		}
	}

	/// <summary>
	/// Returns the entry for the type and appends a new reset entry if none exists, so the result
	/// is never null.
	/// </summary>
	private LockData GetLockDataAtType(LockType lockType)
	{
		LockData lockData = null;
		for (int i = 0; i < m_LockDataList.Count; ++i)
		{
			lockData = m_LockDataList[i];
			if (lockData.LockType == lockType)
			{
				break;
			}
			lockData = null;
		}
		if (lockData == null)
		{
			lockData = new LockData();
			lockData.Reset(lockType);
			m_LockDataList.Add(lockData);
		}
		return lockData;
	}

	/// <summary>
	/// Reports None for any owner other than the current one, so a caller only sees the lock state
	/// it owns.
	/// </summary>
	public LockState GetLockState(LockType lockType, int ownerId)
	{
		LockData lockData = GetLockDataAtType(lockType);
		if (lockData.LockOwnerId != ownerId)
		{
			return LockState.None;
		}
		return lockData.LockState;
	}

	public void SendLoadingRate(float rate)
	{
		m_CoopLogger.LogFormat("<color=red>SendLoadingRate</color>:rate={0}", rate);

		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetLoadingRate", PhotonTargets.Others, rate);
		}
	}

	[PunRPC]
	private void GetLoadingRate(float rate, PhotonMessageInfo info)
	{
		m_CoopLogger.LogFormat("<color=red>GetLoadingRate</color>:rate={0}", rate);

		CoopPlayerVO player = SVO.battle_coop_party.GetPlayerVOByPhotonId(info.sender.ID);
		player.loading_rate = rate;
		// Party index is 1-based, so index 1 updates loading UI slot 0. Slots beyond the UI list
		// are skipped.
		int index = player.index - 1;
		if (SQ_BattleCtrl.Instance != null
			&& SQ_BattleCtrl.Instance.BattleUILoading != null
			&& index < SQ_BattleCtrl.Instance.BattleUILoading.Count)
		{
			SQ_BattleCtrl.Instance.BattleUILoading[index].LoadingRate = rate;
		}
	}

	public void SendResurrection( CoopResurrectionEventVO arg )
	{
		m_CoopLogger.LogFormat("<color=red>SendResurrection</color>:attackerID({0})", arg.m_AttackerID );

		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetResurrection", PhotonTargets.Others, arg);
		}
	}

	/// <summary>
	/// The RPC is ignored unless the unit ID resolves to a BattlePlayer, because only players can
	/// be revived.
	/// </summary>
	[PunRPC]
	private void GetResurrection(CoopResurrectionEventVO arg)
	{
		m_CoopLogger.LogFormat("<color=red>GetResurrection</color>: attacker={0}", arg.m_AttackerID);

		BattleCharacterBase attacker = SQ_BattleCtrl.Instance.GetCharacterByUnitId(arg.m_AttackerID);
		if (attacker == null)
		{
			return;
		}

		BattlePlayer player = attacker as BattlePlayer;
		if (player == null)
		{
			return;
		}

		StartCoroutine(CoResurrection(player));
	}
	/// <summary>
	/// Refills the player's charge and every skill before the continue animation. After 1.3 seconds
	/// it returns the player to WAIT and clears the screen fade.
	/// </summary>
	IEnumerator CoResurrection(BattlePlayer player)
	{
		if (player.ContinueLimitTimeCtrl != null)
		{
			player.ContinueLimitTimeCtrl.Clear();
		}
		player.ChargeMax();
		for (int i = 0; i < player.Skills.Length; i++)
		{
			BattleSkill skill = player.Skills[i];
			if (skill == null)
			{
				continue;
			}
			skill.ChargeMax();
		}

		player.ModeChange(BattleDefine.CHARA_MODE.CONTINUE);
		yield return new WaitForSeconds(1.3f);
		player.ModeChange(BattleDefine.CHARA_MODE.WAIT);
		BattleUI.Instance.Screenfade.ColorToUpdate(Color.clear, Color.clear, 0);
	}

	public void SendDamage( CoopDamageEventVO arg )
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetDamage", PhotonTargets.Others, arg);
		}
	}

	/// <summary>
	/// Applies damage worked out on the sender to the local copy of the target. The hit position
	/// comes from the attacker, or the root attacker, or the target itself with move sign 0, in
	/// that order.
	/// </summary>
	[PunRPC]
	private void GetDamage(CoopDamageEventVO arg)
	{
		BattleCharacterBase target = SQ_BattleCtrl.Instance.GetCharacterByUnitId(arg.m_TargetID);
		if (target == null)
		{
			return;
		}

		BattleCharacterBase attacker = SQ_BattleCtrl.Instance.GetCharacterByUnitId(arg.m_AttackerID);
		BattleCharacterBase rootAttaker = SQ_BattleCtrl.Instance.GetCharacterByUnitId(arg.m_RootAttackerID);
		BattleAttackData attackData = SQ_BattleCtrl.Instance.FindAttackData(arg.m_AttackDataID);

		Vector3 pos = Vector3.zero;
		int moveSign = 0;
		if( attacker != null )
		{
			pos = attacker.transform.position;
			moveSign = attacker.MoveSign;
		}
		else if( rootAttaker != null )
		{
			pos = rootAttaker.transform.position;
			moveSign = rootAttaker.MoveSign;
		}
		else
		{
			pos = target.transform.position;
			moveSign = 0;
		}
		
		Vector3 damagePos = target.GetCoopDamagePos(pos, moveSign);

		BattlePlayer player = attacker as BattlePlayer;
		BattleSkill skill = null;
		// A skill is attached only when the attacker is a BattlePlayer and the skill ID is an
		// index inside its Skills array; a negative ID means the damage did not come from a skill.
		if (player != null && arg.m_SkillID >= 0)
		{
			if (player.Skills != null && arg.m_SkillID < player.Skills.Length)
			{
				skill = player.Skills[arg.m_SkillID];
			}
		}
		// ボスを撃破してゲームが終わるときできるだけ多くのオブジェクトをPhotonView親とするため
		// プレイヤーのスキルからダメージが発生しない場合は、当たり判定に関してはここで責任持つ
		else if( attacker != null && ( player != null || ( attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COOP_HIT_LIST ) == BattleDefine.ATTACK_CHARACTERISTIC.COOP_HIT_LIST ) )
		{
			attacker.AttackCollider.ClearHitListForCoop();
			attacker.AttackCollider.AddHitListForCoop( target );
		}

		BattleDamageUtili.DamageResult result =  target.Damage(new BattleCharacterBase.DamageArg(rootAttaker, attacker, attackData, skill, damagePos, arg.m_Result));
		BattlePlayer rootPlayer = rootAttaker as BattlePlayer;

		// Hit reactions run only when the root attacker is a player marked as receiving damage
		// from co-op. Total damage is shared with all members only for attacks flagged
		// COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE that did not kill the target.
		if (result != null && rootPlayer != null && rootPlayer.IsDamageFromCoop)
		{
			m_CoopLogger.LogFormat("<color=blue>DamageFromCoop!</color>");

			rootPlayer.OnAttackHitByCoop(target, result, attackData.IsBodyBullet);
			if( ( attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE ) == BattleDefine.ATTACK_CHARACTERISTIC.COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE && result.m_IsDead == false )
			{
				SQ_BattleCtrl.Instance.AddAllPlayerTotalDamage( rootPlayer, result );
			}

		}
		else
		{
			m_CoopLogger.LogFormat("<color=red>rootPlayer not found!</color>");
		}
		// HP管理や破壊可能オブジェクトは自信が持つあとはサーバーに委ねる

		BattleEnemy enemy = target as BattleEnemy;
		// Passes the target's mode after the damage to its boss core, so the core gets the state
		// this hit produced.
		if (enemy != null && enemy.CoopBossCore != null)
		{
			enemy.CoopBossCore.GetDamage(target.Mode);
		}
	}

	public void OnAddEnemy(BattleCharacterBase enemy)
	{
	}

	// ---------------------------マップステージイベント---------------------------
	// MapEnd時点で呼ぶのでindex+1動く事要注意
	public void SendStartMap( short mapIndex )
	{
		if (PhotonNetwork.connected)
		{
			//Master動く為Packetが走らない
			m_CoopLogger.LogFormat("<color=red>SendStartMap</color>:{0}", mapIndex);
			photonView.RPC("GetStartMap", PhotonTargets.AllBuffered, mapIndex );
		}
		else
		{
			GetStartMap(mapIndex);
		}
	}

	// MapEnd時点で呼ぶのでindex+1動く事要注意
	[PunRPC]
	private void GetStartMap(short mapIndex)
	{
		m_CoopLogger.LogFormat("<color=red>GetStartMap</color>:", mapIndex);

		SQ_BattleCtrl.Instance.StartNextMap();
	}

	/// <summary>
	/// Offline the wave is started here directly, since no RPC will come back to clear
	/// IsStartWaveRPCStack.
	/// </summary>
	public void SendStartWave( short waveIndex , float time )
	{
		if (PhotonNetwork.connected)
		{
			//Master動く為Packetが走らない
			IsStartWaveRPCStack = true;
			m_CoopLogger.LogFormat("<color=red>SendStartWave</color>:{0}", waveIndex );
			photonView.RPC("GetStartWave", PhotonTargets.AllBuffered, waveIndex , time );
		}
		else
		{
			SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams[waveIndex].SetActiveFromCoop( currentTime  : time);
		}
	}

	[PunRPC]
	private void GetStartWave(short waveIndex , float time )
	{	
		IsStartWaveRPCStack = false;
		m_CoopLogger.LogFormat("<color=red>GetStartWave</color>:{0}", waveIndex );
		if (SQ_BattleCtrl.Instance.Map != null && SQ_BattleCtrl.Instance.Map.CurrentMapParam != null)
		{
			// Validates the wave index, because buffered RPCs can arrive for a map whose wave list
			// does not match.
			if (!IsValidIndex(SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams, waveIndex))
			{
				m_BaseDebug.LogError( "waveIndex out of range: " + waveIndex );
				return;
			}
			SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams[waveIndex].SetActiveFromCoop( currentTime  : time) ;
		}
		else
		{
			m_BaseDebug.LogError( "SQ_BattleCtrl.Instance.Map is NULL!" );
		}
	}

	/// <summary>
	/// Sent to others only and buffered, so the sender has already added the enemy itself and
	/// players who join later replay the addition. Offline nothing is sent.
	/// </summary>
	public void SendAddEnemy(short waveIndex, short enemyIndex , short unitID , bool isAppear )
	{
		m_CoopLogger.LogFormat("<color=red>SendAddEnemy</color>:{0}", unitID );
		if (PhotonNetwork.connected)
		{
			//Master動く為Packetが走らない
			photonView.RPC("GetAddEnemy", PhotonTargets.OthersBuffered, waveIndex, enemyIndex, unitID , isAppear );
		}
	}

	[PunRPC]
	private void GetAddEnemy(short waveIndex, short enemyIndex , short unitID , bool isAppear )
	{
		m_CoopLogger.LogFormat("<color=red>GetAddEnemy</color>:{0}", unitID );

		if (SQ_BattleCtrl.Instance.Map != null && SQ_BattleCtrl.Instance.Map.CurrentMapParam != null)
		{
			if (!IsValidIndex(SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams, waveIndex))
			{
				m_BaseDebug.LogError( "waveIndex out of range: " + waveIndex );
				return;
			}
			// The short unit ID is cast to ushort, so a negative value becomes a large unsigned
			// one, for example -1 becomes 65535.
			SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams[waveIndex].UpdateAddEnemyForCoop(enemyIndex, (ushort)unitID, isAppear);
		}
		else
		{
			m_BaseDebug.LogError( "SQ_BattleCtrl.Instance.Map is NULL!" );
		}

	}

	public void SendAddEnemyAndPos(short waveIndex, short enemyIndex, short unitID , Vector3 pos )
	{
		m_CoopLogger.LogFormat("<color=red>SendAddEnemyAndPos</color>:{0}-{1} {2} {3}", waveIndex, enemyIndex, unitID, pos );
		if (PhotonNetwork.connected)
		{
			//Master動く為Packetが走らない
			photonView.RPC("GetAddEnemyAndPos", PhotonTargets.OthersBuffered, waveIndex, enemyIndex, unitID , pos );
		}
	}

	[PunRPC]
	private void GetAddEnemyAndPos(short waveIndex, short enemyIndex, short unitID , Vector3 pos )
	{
		m_CoopLogger.LogFormat("<color=red>GetAddEnemyAndPos</color>:{0}-{1} {2} {3}", waveIndex, enemyIndex, unitID, pos );

		if( SQ_BattleCtrl.Instance.Map != null && SQ_BattleCtrl.Instance.Map.CurrentMapParam != null )
		{
			if (!IsValidIndex(SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams, waveIndex))
			{
				m_BaseDebug.LogError( "waveIndex out of range: " + waveIndex );
				return;
			}
			SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams[waveIndex].UpdateAddEnemyForCoop(enemyIndex, (ushort)unitID, true, pos );
		}
		else
		{
			m_BaseDebug.LogError( "SQ_BattleCtrl.Instance.Map is NULL!" );
		}
	}

	/// <summary>
	/// Rejects null lists and indices outside 0..Count-1, so a buffered RPC with a bad index is
	/// logged and not thrown.
	/// </summary>
	private static bool IsValidIndex(IList list, int index)
	{
		return list != null && index >= 0 && index < list.Count;
	}

	public void SendClearStage( short stageIndex )
	{
		if (PhotonNetwork.connected)
		{
			//Master動く為Packetが走らない
			m_CoopLogger.LogFormat("<color=red>GetClearStage</color>:{0}", stageIndex);
			photonView.RPC("GetClearStage", PhotonTargets.AllBuffered, stageIndex );
		}
		else
		{
			GetClearStage(stageIndex);
		}
		
	}

	/// <summary>
	/// Releasing every lock after clearing the stage fires any pending failure callbacks, so a
	/// super skill started at the stage boundary does not keep a lock.
	/// </summary>
	[PunRPC]
	private void GetClearStage( short stageIndex )
	{
		m_CoopLogger.LogFormat("<color=red>GetClearStage</color>:{0}", stageIndex );

		SQ_BattleCtrl.Instance.ClearStage();
		UnlockAll();
	}

	public void SendMapEvent( BattleEffectData data )
	{
		if (PhotonNetwork.connected)
		{
			//Master動く為Packetが走らない
			m_CoopLogger.LogFormat("<color=red>GetMapEvent</color>");
			photonView.RPC("GetMapEvent", PhotonTargets.AllBuffered );
		}
		else
		{
			GetMapEvent();
		}
	}

	[PunRPC]
	private void GetMapEvent()
	{
		m_CoopLogger.LogFormat("<color=red>GetMapEvent</color>");
		SQ_BattleCtrl.Instance.Map.FieldParam.RunEvent(null);
	}



	/// <summary>
	/// Runs the handler locally first and then sends it to others, so the caster reacts without
	/// waiting for a network round trip.
	/// </summary>
	public void SendSuperSkill( int unitId , BattleDefine.CHARA_MODE beginMotion )
	{
		GetSuperSkill((short)unitId, (int)beginMotion);

		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetSuperSkill", PhotonTargets.Others, (short)unitId , (int)beginMotion );
		}
	}


	[PunRPC]
	private void GetSuperSkill(short unitId , int beginMotion )
	{
		m_CoopLogger.LogFormat("<color=red>GetSuperSkill</color>");
		BattleCharacterBase player = SQ_BattleCtrl.Instance.GetCharacterByUnitId(unitId);
		SQ_BattleCtrl.Instance.BattleCamera.LookTarget = player;
		BattleDefine.CHARA_MODE playerChara_Mode = (BattleDefine.CHARA_MODE)beginMotion;

		if (SQ_BattleCtrl.Instance.Player.UnitId != unitId)
		{
			player.ModeChange(playerChara_Mode);
		}
		SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL_COOP , 0.0f );
		player.NoGameTimeScale = true;
	}

	public void SendSuperSkillMotion(int unitId , Vector3 pos ,bool isLeft, BattleDefine.CHARA_MODE beginMotion )
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetSuperSkillMotion", PhotonTargets.Others, (short)unitId, pos, isLeft , (int)beginMotion );
		}
	}


	[PunRPC]
	private void GetSuperSkillMotion(short unitId, Vector3 pos , bool isLeft , int beginMotion)
	{
		m_CoopLogger.LogFormat("<color=red>GetSuperSkillMotion</color>");
		BattleCharacterBase player = SQ_BattleCtrl.Instance.GetCharacterByUnitId(unitId);


		BattleDefine.CHARA_MODE playerChara_Mode = (BattleDefine.CHARA_MODE)beginMotion;

		// Only remote copies are moved to the sender's position and facing; the local player
		// already has its own.
		if ( SQ_BattleCtrl.Instance.Player.UnitId != unitId )
		{
			player.IsLeft = isLeft;
			player.SetPos(pos, pos - player.transform.position);
			player.ModeChange(playerChara_Mode);
		}
	}

	/// <summary>
	/// AllViaServer delivers the declaration to every client, including the sender, in the server's
	/// order, so all clients count the same set of declarations. Offline the local Photon ID is
	/// used directly.
	/// </summary>
	public void SendSuperSkillEnd(int unitId)
	{
		if ( PhotonNetwork.connected == false )
		{
			DeclareSuperSkillEnd((short)unitId, SVO.battle_coop_party.player.photon_player_id);
			return;
		}

		photonView.RPC("DeclareSuperSkillEnd", PhotonTargets.AllViaServer, (short)unitId );
	}

	[PunRPC]
	private void DeclareSuperSkillEnd( short unitId ,PhotonMessageInfo info)
	{
		DeclareSuperSkillEnd(unitId, info.sender.ID);
	}
	/// <summary>
	/// Records who finished and then checks whether everyone has.
	/// </summary>
	private void DeclareSuperSkillEnd( short unitId , int photon_id)
	{
		m_CoopLogger.LogFormat("<color=red>DeclareSuperSkillEnd</color>");
		m_SuperSkillEndUsers.Add(photon_id);
		UpdateSuperSkillEnd(unitId);
	}
	/// <summary>
	/// The super skill ends once the declared count reaches the room's player count. For a 3-player
	/// room the third declaration clears the list, ends the owner's lock and restores time; outside
	/// a room the count is 1, so one declaration is enough.
	/// </summary>
	private void UpdateSuperSkillEnd(short unitId)
	{
		bool limitSuperSkillEnd = false;

		if( limitSuperSkillEnd == false )
		{
			int playerCount = 1;
			if (PhotonNetwork.room != null)
			{
				// ネットワーク接続していない場合は１を使用する
				playerCount = PhotonNetwork.room.PlayerCount;
			}
			limitSuperSkillEnd = SuperSkillEndUserNum >= playerCount;
		}

		// ルームにいる現在プレイヤー数と、スーパースキルが終わったプレイヤー数を
		// 現在スーパースキル中のプレイヤーIDと照らし合わせ
		// 実数の方が多かった場合スーパースキルを終了する

		if( limitSuperSkillEnd )
		{
			m_SuperSkillEndUsers.Clear();
			LockData lockData = GetLockDataAtType(LockType.SuperSkill);
			// Uses the current owner's ID, so EndLock always matches and the lock is released.
			EndLock(LockType.SuperSkill, lockData.LockOwnerId);

			GetSuperSkillEnd( unitId, false );
		}

	}
	/// <summary>
	/// Restores normal time on the co-op layer and resets the camera. After a timeout the
	/// per-player time-scale flags are left as they are.
	/// </summary>
	private void GetSuperSkillEnd( short unitId = -1  , bool isTimeOut = false)
	{
		m_CoopLogger.LogFormat("<color=red>GetSuperSkillEnd</color>");
		if( isTimeOut == false )
		{
			for (int i = 0; i < SQ_BattleCtrl.Instance.AllPlayer.Count; i++)
			{
				SQ_BattleCtrl.Instance.AllPlayer[i].NoGameTimeScale = false;
			}
		}

		SQ_BattleCtrl.Instance.BattleCamera.ResetOnCoopSuperSkillEnd();
		SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL_COOP, 1.0f);
	}


	/// <summary>
	/// Only remote clients spawn a synced bullet; the sender has already played its own.
	/// </summary>
	public void SendStartBullet( short playerUnitId , short bulletUnitId , int effectDataUqId , Vector3 position , bool isLeft )
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetStartBullet", PhotonTargets.Others, playerUnitId, bulletUnitId , effectDataUqId , position , isLeft );
		}
	}


	// SEND:RpcTarget.Others      RECEIVE:GetStartBullet
	[PunRPC]
	private void GetStartBullet(short playerUnitId, short bulletUnitId , int effectDataUqId , Vector3 position, bool isLeft )
	{
		m_CoopLogger.LogFormat("<color=red>GetStartBullet</color>");
		BattleCharacterBase player = SQ_BattleCtrl.Instance.GetCharacterByUnitId(playerUnitId);

		if (player != null)
		{
			player.PlaySyncBullet(bulletUnitId, effectDataUqId, position, isLeft);
		}
	}

	public void SendChangeModeBullet(short playerUnitId, short bulletUnitId, BattleDefine.CHARA_MODE mode )
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("GetChangeModeBullet", PhotonTargets.Others, playerUnitId, bulletUnitId, mode);
		}
	}


	// SEND:RpcTarget.Others      RECEIVE:GetChangeModeBullet
	[PunRPC]
	private void GetChangeModeBullet(short playerUnitId, short bulletUnitId, BattleDefine.CHARA_MODE mode )
	{
		m_CoopLogger.LogFormat("<color=red>GetChangeModeBullet</color>");
		BattleCharacterBase player = SQ_BattleCtrl.Instance.GetCharacterByUnitId(playerUnitId);

		if ( player )
		{
			// Finds the bullet by unit ID in the player's bullet list and changes its mode.
			player.BulletList.Find(x => x.UnitId == bulletUnitId).ModeChange(mode);
		}
	}

	// スーパースキル用ロック
	public void BeginLock( LockType lockType , int ownerId, Action callbackOnSuccessLock = null, Action callbackOnFailedLock = null )
	{
		LockData lockData = GetLockDataAtType(lockType);
		switch (lockData.LockState)
		{
		case LockState.None:
			{
				lockData.LockState = LockState.WaitLock;
				lockData.LockTime = 0.0f;
				lockData.LockOwnerId = ownerId;
				lockData.CallbackOnSuccessLock = callbackOnSuccessLock;
				lockData.CallbackOnFailedLock = callbackOnFailedLock;
				m_CoopLogger.LogFormat("<color=red>[CALL:AllViaServer]TryLock</color> lockType:{0} ownerId:{1}", (byte)lockType, ownerId);
				// リクエストからロック待ち状態にし、ロックを要請する
				if (PhotonNetwork.connected)
				{
					// AllViaServer gives every client the request in the same order, so non-master
					// clients also record it as WaitLock and can grant it if they become master.
					photonView.RPC("TryLock", PhotonTargets.AllViaServer, (byte)lockType, ownerId);
				}
				else
				{
					TryLock((byte)lockType, ownerId);
				}
				break;
			}
		case LockState.WaitLock:
			{
				m_CoopLogger.LogFormat("<color=red>BeginLock: already(WaitLock)</color>");
				if (callbackOnFailedLock != null)
				{
					callbackOnFailedLock();
				}
				break;
			}
		case LockState.Locked:
			{
				// ロックされている時に来ることはないから飛んでいたらNG
				m_CoopLogger.LogFormat("<color=red>BeginLock:Err(Locked)</color>");
				if (callbackOnFailedLock != null)
				{
					callbackOnFailedLock();
				}
				break;
			}
		}
	}

	// マスターが変わっていた時等にスーパースキルで正常に動かないのを防ぐため
	// ロックはされるまで待機できるように
	[PunRPC]
	private void TryLock( byte lockType, int ownerId )
	{
		m_CoopLogger.LogFormat("<color=red>[RPC]TryLock</color> lockType:{0} ownerId:{1}", lockType, ownerId);
		if (SQ_BattleCtrl.Instance.IsEvent)
		{
			m_CoopLogger.LogFormat("<color=red>ロックキャンセル:入退場イベント中");
			return;
		}
		LockData lockData = GetLockDataAtType((LockType)lockType);
		if (PhotonNetwork.player.IsMasterClient || !PhotonNetwork.connected)
		{
			if (lockData.LockState == LockState.Locked)
			{
				m_BaseDebug.LogFormat("{0}から要請がありましたが、既に{1}によってロック済みです : ", ownerId, lockData.LockOwnerId);
				m_BaseDebug.LogError("<color=red>TryLock:LockState.Locked</color>");
			}
			else
			{
				// The master applies the lock locally before telling the others, so its own state
				// changes first.
				Lock(lockType, ownerId);
				if (PhotonNetwork.connected)
				{
					m_CoopLogger.LogFormat("<color=red>[CALL:Others]Lock</color> lockType:{0} ownerId:{1}", lockType, ownerId);
					photonView.RPC("Lock", PhotonTargets.Others, lockType, ownerId);
				}
			}
		}
		else if (lockData.LockState == LockState.None)
		{
			lockData.LockState = LockState.WaitLock;
			lockData.LockOwnerId = ownerId;
			lockData.LockTime = 0;
		}
	}

	/// <summary>
	/// Marks the lock as held by ownerId on every client. Only the client that requested it and is
	/// the owner gets the success callback; every other waiting client gets its failure callback.
	/// Both are then cleared so nothing fires twice.
	/// </summary>
	[PunRPC]
	private void Lock(byte lockType, int ownerId)
	{
		m_CoopLogger.LogFormat("<color=red>[RPC]Lock</color> lockType:{0} ownerId:{1}", lockType, ownerId);

		LockData lockData = GetLockDataAtType((LockType)lockType);

		bool isRequestedLock = lockData.LockState == LockState.WaitLock && SVO.battle_coop_party.player.photon_player_id == ownerId;
		lockData.LockState = LockState.Locked;
		lockData.LockOwnerId = ownerId;
		lockData.LockTime = 0;
		if (isRequestedLock)
		{
			if (lockData.CallbackOnSuccessLock != null)
			{
				lockData.CallbackOnSuccessLock();
			}
		}
		else
		{
			if (lockData.CallbackOnFailedLock != null)
			{
				lockData.CallbackOnFailedLock();
			}
		}

		lockData.CallbackOnSuccessLock = null;
		lockData.CallbackOnFailedLock = null;

		// A new lock starts a new super skill, so the end declarations from the previous one are
		// discarded.
		m_SuperSkillEndUsers.Clear();
	}

	/// <summary>
	/// Only the current owner can release a held lock; other IDs and unheld locks are only logged.
	/// </summary>
	public void EndLock( LockType lockType, int ownerId)
	{
		m_CoopLogger.LogFormat("<color=red>EndLock</color>:{0}", ownerId);

		LockData lockData = GetLockDataAtType(lockType);
		if (lockData.LockState == LockState.Locked)
		{
			if (lockData.LockOwnerId == ownerId)
			{
				Unlock((byte)lockType);
			}
			else
			{
				// ロックした人では無いのでロックを解除することはできません
				m_BaseDebug.LogFormat("{0}によるロックなので解除できません", lockData.LockOwnerId);
			}
		}
		else
		{
			m_BaseDebug.LogFormat("ロックされていません");
		}
	}

	public void UnlockAll()
	{
		for (int i = 0; i < m_LockDataList.Count; i++)
		{
			Unlock((byte)m_LockDataList[i].LockType);
		}
	}

	/// <summary>
	/// Fires any failure callback still stored, meaning a request still waiting, then resets the
	/// entry to None with owner -1.
	/// </summary>
	private void Unlock(byte lockType)
	{
		m_CoopLogger.LogFormat("<color=red>[RPC]Unlock</color> lockType:{0}", lockType);
		LockData lockData = GetLockDataAtType((LockType)lockType);
		if( lockData.LockState == LockState.Locked )
		{
			m_BaseDebug.LogFormat("アンロックされました");
		}
		if (lockData.CallbackOnFailedLock != null)
		{
			lockData.CallbackOnFailedLock();
		}
		lockData.Reset((LockType)lockType);
	}


	/// <summary>
	/// Every lock entry's timer grows each frame. A super-skill lock that is waiting or held for
	/// more than 30 seconds disconnects, is reset and ends the super skill as a timeout, so a lost
	/// response cannot freeze the battle.
	/// </summary>
	void Update()
	{
		//　 スーパースキルのロックを監視
		for(int i = 0; i < m_LockDataList.Count; ++i)
		{
			m_LockDataList[i].LockTime += Time.deltaTime;
			if( m_LockDataList[i].LockTime > 30.0f && m_LockDataList[i].LockType == LockType.SuperSkill && m_LockDataList[i].LockState != LockState.None )
			{
				m_BaseDebug.LogError( "LockTimeOut: state=" + m_LockDataList[i].LockState + ":owner" + m_LockDataList[i].LockOwnerId );
				this.Disconnect();
				Unlock((byte)m_LockDataList[i].LockType);
				GetSuperSkillEnd( -1, true );
			}
		}

		// マスターに接続したか確認
		UpdateConnectedToMaster();
	}


	// -- BOSSコア

	private void AllDestroyGameObjectAndCtrl_Boss()
	{
		for (int i = 0; i < m_CoopBossCores.Count; i++)
		{
			Destroy(m_CoopBossCores[i]);
		}
		m_CoopBossCores.Clear();

		m_BossCoresWithMapEnemey = null;
	}

	List<BattleCoopBoss> m_CoopBossCores = new List<BattleCoopBoss>();

	/// <summary>
	/// The master client creates each boss core over the network and binds it to its boss at once;
	/// other clients bind their copies in CreateBossCores.
	/// </summary>
	private void CreateCoopBossCoreObject( BattleMapEnemyParam boss )
	{
		GameObject bossCore = PhotonNetwork.Instantiate("Coop/CoopBossCorePrefab", Vector3.zero, Quaternion.identity, 0);
		BattleCoopBoss bossCoop = bossCore.GetComponent<BattleCoopBoss>();
		m_CoopBossCores.Add(bossCoop);
		SetBossCoreObjectToMapEnemy(boss, bossCoop);
	}

	/// <summary>
	/// A boss can have more than one core, so each key holds a list and cores are appended in
	/// creation order.
	/// </summary>
	private void SetBossCoreObjectToMapEnemy( BattleMapEnemyParam boss , BattleCoopBoss core )
	{
		if (m_BossCoresWithMapEnemey == null)
		{
			m_BossCoresWithMapEnemey = new Dictionary<BattleMapEnemyParam, List<BattleCoopBoss>>();
		}

		if (!m_BossCoresWithMapEnemey.ContainsKey(boss))
		{
			m_BossCoresWithMapEnemey.Add(boss, new List<BattleCoopBoss>());
		}
		m_BossCoresWithMapEnemey[boss].Add(core);
	}

	/// <summary>
	/// The master instantiates one core per map boss. Other clients wait until as many cores have
	/// arrived through AddCoopBossCoreObject, then pair boss i with core i, so they rely on cores
	/// arriving in the order the master created them. The wait stops if the connection drops.
	/// </summary>
	public IEnumerator CreateBossCores()
	{
		if (!IsConnected())
		{
			yield break;
		}

		List<BattleMapEnemyParam> bosses = SQ_BattleCtrl.Instance.Map.GetMapBossEnemyParams();

		// マスタークライアントは生成する
		if (SVO.battle_coop_party.IsMasterClient)
		{
			for (int i = 0; i < bosses.Count; i++)
			{
				SA.m_PhotonNetworkCtrl.CreateCoopBossCoreObject(bosses[i]);
			}
		}
		// 他のクライアントは待機して
		else
		{
			// 自身も生成されるまで待つ
			while (m_CoopBossCores.Count != bosses.Count)
			{
				if (!IsConnected())
				{
					yield break;
				}
				yield return null;
			}

			// 生成されたものが順番に追加される状態だから、それ使って適用する
			for (int i = 0; i < bosses.Count; i++)
			{
				SetBossCoreObjectToMapEnemy(bosses[i], m_CoopBossCores[i]);
			}
		}
	}

	public void AddCoopBossCoreObject(GameObject core)
	{
		if ((core.GetPhotonView()) != null)
		{
			m_CoopBossCores.Add(core.GetComponent<BattleCoopBoss>());
		}
	}

	/// <summary>
	/// Binds the first uninitialized core for this boss to the spawned enemy and subscribes
	/// DetachBossCore to its death. Later spawns of the same boss then take the next free core.
	/// </summary>
	public void AttachBossCoreToEnemy(BattleMapEnemyParam mapParam, BattleEnemy bossEnemy)
	{
		if (m_BossCoresWithMapEnemey == null)
		{
			return;
		}

		if (!m_BossCoresWithMapEnemey.ContainsKey(mapParam) || m_BossCoresWithMapEnemey[mapParam].Count <= 0)
		{
			return;
		}

		List<BattleCoopBoss> bossCores = m_BossCoresWithMapEnemey[mapParam];
		for (int i = 0; i < bossCores.Count; ++i)
		{
			if (!bossCores[i].IsInit)
			{
				bossCores[i].transform.SetParent(bossEnemy.transform, false);
				bossCores[i].Init(bossEnemy);
				bossEnemy.OnDeadEndEvent += DetachBossCore;
				break;
			}
		}

	}

	/// <summary>
	/// Unsubscribes first so the handler runs once per enemy. The core is then unparented and
	/// deactivated, not destroyed, so it stays in m_CoopBossCores until the room state is cleared.
	/// </summary>
	private void DetachBossCore(BattleCharacterBase bossEnemy)
	{
		bossEnemy.OnDeadEndEvent -= DetachBossCore;
		BattleCoopBoss bossCore = bossEnemy.GetComponentInChildren<BattleCoopBoss>();
		if (bossCore != null)
		{
			bossCore.OnDetach();
			bossCore.transform.SetParent(null, false);
			bossCore.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the master client takes ownership of every boss core, so bosses keep syncing when their
	/// previous owner has left.
	/// </summary>
	private void OnPhotonPlayerDisconnected_Boss(PhotonPlayer player)
	{
		if (SVO.battle_coop_party.player.master_client)
		{
			foreach (var core in m_CoopBossCores)
			{
				if (core == null || core.gameObject == null)
				{
					continue;
				}
				core.gameObject.GetPhotonView().TransferOwnership(PhotonNetwork.player);
			}
		}
	}
}
