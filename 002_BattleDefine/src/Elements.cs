/*
 * Data objects for co-op party state, daily missions and item drop locations, plus the conversions
 * that carry party members over Photon. CoopPartyVO holds the local player and up to two sub
 * players as CoopPlayerVO entries. It turns them into Photon hashtables for other clients and
 * rebuilds sub players from hashtables received from them. Several readers and writers set
 * is_update_party_info and is_entry_sub_player so other code can notice party changes. CharaSlotVO
 * and CoopResurrectionEventVO get byte-level serializers built on Photon's Protocol helpers, and
 * the daily mission classes work out clear and reward state from target, clear and receive counts.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Party model for one co-op room: the local player is kept apart from sub_players, and every
/// member carries an index that orders the party and is renumbered when a sub player leaves.
/// </summary>
public class CoopPartyVO { // CoopPartyVO.cs

	/// <summary>
	/// サブプレイヤーの最大人数
	/// </summary>
	public const int MAX_SUB_PLAYER_NUM = 2;

	/// <summary> 最大待機時間 </summary>
	public const double MAX_WAIT_TIME = 60.0d;

	/// <summary>
	/// owner_user_id is not set here and keeps the default 0 until assigned, so CheckOwnerUserId(0)
	/// is true on a fresh party.
	/// </summary>
	public CoopPartyVO() {
		room_name = string.Empty;
		room_no = 0;
		player = new CoopPlayerVO();
		sub_players = new List<CoopPlayerVO>();
		is_update_party_info = false;
		is_entry_sub_player = false;
	}

	/// <summary>
	/// 部屋名
	/// </summary>
	public string room_name {
		get;
		set;
	}

	/// <summary>
	/// 部屋番号
	/// </summary>
	public long room_no {
		get;
		set;
	}

	/// <summary>
	/// マスターユーザーID
	/// </summary>
	public long owner_user_id {
		get;
		set;
	}

	/// <summary>
	/// プレイヤー自身
	/// </summary>
	public CoopPlayerVO player {
		get;
		set;
	}

	/// <summary>
	/// サブプレイヤーに当たる同行者（ユーザーとNPC）
	/// </summary>
	public List<CoopPlayerVO> sub_players {
		get;
		set;
	}

	/// <summary>
	/// パーティ情報を更新したか
	/// </summary>
	public bool is_update_party_info {
		get;
		set;
	}

	/// <summary>
	/// サブプレイヤーが参加したかのフラグ 使ったらfalseでクリアすること
	/// </summary>
	public bool is_entry_sub_player {
		get;
		set;
	}

	/// <summary>
	/// 自分がマスタークライアントかどうか
	/// </summary>
	public bool IsMasterClient {
		get {
			// Reads only the local player's flag; the sub players' flags are ignored here.
			return player.master_client;
		}
	}

	/// <summary>
	/// マスタークライアントを返すアクセッサ
	/// </summary>
	public CoopPlayerVO MasterClient {
		// When the local player is not master, the first sub player flagged master_client is
		// returned, or null if none is flagged, which callers such as BattlePhase must allow for.
		get {
			if( IsMasterClient ) {
				return player;
			} else {
				for( int i = 0; i < sub_players.Count; i++ ) {
					if( sub_players[i].master_client ) {
						return sub_players[ i ];
					}
				}
				return null;
			}

		}
	}

	/// <summary>
	/// 現在の部屋の人数
	/// </summary>
	public int PlayerNum {
		get {
			// Counts the local player plus every sub player, NPCs included; with two sub players
			// this gives 3.
			return 1 + sub_players.Count;
		}
	}

	/// <summary>
	/// プレイヤー全員をindex順にソートしたリスト
	/// </summary>
	public List<CoopPlayerVO> PlayerList {
		// Builds a new list on each call, sorted by index ascending. The elements are the party's
		// own CoopPlayerVO objects, so changing an index through this list changes the party
		// member itself.
		get {
			List<CoopPlayerVO> list = new List<CoopPlayerVO>();
			list.Add( player );
			for( int i = 0; i < sub_players.Count; i++ ) {
				list.Add( sub_players[ i ] );
			}
			list.Sort( ( CoopPlayerVO a, CoopPlayerVO b ) => 
				a.index-b.index
			);
			return list;
		}
	}


	/// <summary>
	/// 合計戦力=現在レベルによる合計戦力
	/// </summary>
	public int TotalStrength {
		// Only the player and the first two sub players are summed, and a null chara adds 0; for
		// example a player at 1000 and one sub at 800 gives 1800.
		get {
			int num = 0;

			// プレイヤー
			num += player.chara != null ? player.chara.current_total : 0;
			// サブ先頭
			num += sub_players.Count > 0 && sub_players[ 0 ].chara != null ? sub_players[ 0 ].chara.current_total : 0;
			// サブ後方
			num += sub_players.Count > 1 && sub_players[ 1 ].chara != null ? sub_players[ 1 ].chara.current_total : 0;

			return num;
		}
	}

	/// <summary>
	/// 全員準備OKか
	/// </summary>
	public bool IsAllPlayerPhaseMatchingReady {
		// True only when the player and every sub player are at PHASE_MATCHING_READY (3). NPCs
		// built from HelperVO start at that phase, so they never hold this back.
		get {
			if( player.phase != CoopPlayerVO.PHASE_MATCHING_READY ) {
				return false;
			}
			for( int i = 0; i < sub_players.Count; i++ ) {
				if( sub_players[ i ].phase != CoopPlayerVO.PHASE_MATCHING_READY ) {
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// 一人で遊んでいるかどうか（サブユーザーとNPCのみ判定）
	/// </summary>
	public bool IsOnlyPlayer {
		get {
			// Unlike the other members, this one tolerates a null sub_players list and treats it
			// as empty.
			return sub_players == null || sub_players.Count <= 0;
		}
	}

	// マスターユーザーIDチェック
	public bool CheckOwnerUserId( long userId ) {
		return userId == owner_user_id;
	}

	// サブプレイヤーにNPCを補充追加する処理
	public void SetNPCSubPlayers( List<HelperVO> helperList ) {
		if( helperList == null ) {
			return;
		}

		// 足りないサブキャラ人数を算出
		int needSubSlot = MAX_SUB_PLAYER_NUM - sub_players.Count;
		if( needSubSlot <= 0 ) {
			return;
		}

		// すでにパーティ内にいる人を排除
		if( sub_players != null ) {
			for( int iLoop1 = 0; iLoop1 < sub_players.Count; iLoop1++ ) {
				// Drops helpers whose user_id is already in the party so the same user cannot be
				// added twice.
				helperList.RemoveAll( x => x.user_id == sub_players[ iLoop1 ].user_id );
			}
		}

		// 足りない人数に対し同行者が足りていない
		if( helperList.Count < needSubSlot ) {
			new BaseDebug().LogError( "引数の同行者リストがnull、もしくは異常値です" );
			return;
		}

		// 現在のインデックスを取ってくる
		int lastindex = player.index;
		if( sub_players != null && 0 < sub_players.Count ) {
			lastindex = sub_players[ sub_players.Count - 1 ].index;
		}

		// プレイヤー人数に満たない分を補充してくれる
		for( int iLoop1 = 0; iLoop1 < needSubSlot; iLoop1++ ) {

			// 補充するべきNPCを選択する
			HelperVO npc = null;
			npc = helperList.GetAndRemoveAtRandom<HelperVO>();
			// サブ用のお気に入りキャラインデックスを設定
			npc.m_HelperFavoriteCharaIndex = FavoriteCharaIndex.SUB_DEFAULT;

			// coopPlayerに入れる
			CoopPlayerVO nextPlayer = new CoopPlayerVO( npc );
			nextPlayer.index = ( lastindex + ( iLoop1 + 1 ) );
			nextPlayer.npc = true;
			nextPlayer.master_client = false;
			// The NPC takes the local client's Photon id, so other clients link it to the client
			// that created it.
			nextPlayer.photon_player_id = PhotonNetwork.player.ID;
			sub_players.Add( nextPlayer );

			// コアオブジェクト発行
			SA.m_PhotonNetworkCtrl.CreateCoopPlayerCoreObject();

			// 補充が1人のみの場合
			if( needSubSlot == 1 ) {
				// NPCのプレイヤープロパティを全体に設定
				SA.m_PhotonNetworkCtrl.SetJoinNpcPlayerPropertyEverywhere( nextPlayer );
				break;
			}
		}
	}

	/// <summary>
	/// 対象のindexのプレイヤー情報を返す
	/// </summary>
	public CoopPlayerVO GetPlayerVOByIndex( int index ) {
		// The player is checked before the sub players, and the first match wins; null means no
		// member has that index.
		if( player.index == index ) {
			return player;
		}
		for( int i = 0; i < sub_players.Count; i++ ) {
			if( sub_players[ i ].index == index ) {
				return sub_players[ i ];
			}
		}
		return null;

	}

	/// <summary>
	/// 対象のphotonIDのプレイヤー情報を返す
	/// </summary>
	public CoopPlayerVO GetPlayerVOByPhotonId( int id ) {
		// Returns the first match. NPCs share the Photon id of the client that created them, so a
		// lookup by that id returns whichever of those members comes first.
		if( player.photon_player_id == id ) {
			return player;
		}
		for( int i = 0; i < sub_players.Count; i++ ) {
			if( sub_players[ i ].photon_player_id == id ) {
				return sub_players[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// サブプレイヤーをクリアする
	/// </summary>
	public void RemoveSubPlayerInfo() {
		sub_players.Clear();
	}

	//サブプレイヤー削除
	public void RemoveSubPlayerInfoByUserId( long user_id ) {
		// If several sub players share user_id, the last one found is removed and the others stay.
		// An unknown user_id leaves the party untouched.
		int removePlayerIndex = 0;
		int subPlayerIndex = -1;
		for( int iLoop1 = 0; iLoop1 < sub_players.Count; iLoop1++ ) {
			// ユーザーが抜けた
			if( sub_players[ iLoop1 ].user_id == user_id ) {
				subPlayerIndex = iLoop1;
				removePlayerIndex = sub_players[ iLoop1 ].index;
			}
		}


		if( 0 <= subPlayerIndex ) {
			sub_players.RemoveAt( subPlayerIndex );
		} else {
			// そんなプレイヤーは存在しないよ
			return;
		}
		// A removed index of 0 skips the renumbering and also leaves is_update_party_info
		// unchanged.
		if( removePlayerIndex == 0 ) {
			// インデックスは0始まり
			return;
		}
		// 削除したプレイヤーよりもインデックスが大きいメンバーのindexを詰める
		foreach( CoopPlayerVO playerItem in PlayerList ) {
			if( playerItem.index > removePlayerIndex ) {
				playerItem.index--;
			}
		}
		is_update_party_info = true;
	}

	/// <summary>
	/// プレイヤーのプロパティを作成
	/// </summary>
	public ExitGames.Client.Photon.Hashtable MakeMyPlayerProperties() {
		// Writes the local player's full profile under plain keys, which UpdateHashToCoopPartyVO
		// reads back on the receiving side. player.chara must be set, and the leader skill level
		// comes from the chara, not from player.leader_skill_level.
		ExitGames.Client.Photon.Hashtable voHash = new ExitGames.Client.Photon.Hashtable();
		voHash.Add("index", player.index );
		voHash.Add("user_id", player.user_id );
		voHash.Add("user_name", player.user_name );
		voHash.Add("user_profile", player.user_profile );
		voHash.Add("user_base", player.user_base );
		voHash.Add("user_rank", player.user_rank );
		voHash.Add("award_id", player.award_id );
		voHash.Add("chara_id", player.chara.chara_id );
		voHash.Add("chara_group_id", player.chara.chara_group_id );
		voHash.Add("costume_id", player.chara.costume_id );
		voHash.Add("chara_rank", player.chara.chara_rank );
		voHash.Add("chara_level", player.chara.level );
		voHash.Add("trust_level", player.chara.trust_level );
		voHash.Add("leader_skill_level", player.chara.GetLeaderSkillLevel() );
		voHash.Add("slot", MakeCharaSlotVOsDictionary( player.chara.slot ) );
		voHash.Add("phase", player.phase );
		return voHash;
	}

	/// <summary>
	/// CharaSlotVOをHashtableに入れるため、変換するメソッド
	/// </summary>
	public CharaSlotVO[] MakeCharaSlotVOsDictionary( List<CharaSlotVO> slots ) {
		// Copies only accessory_id, level and limit_over into new CharaSlotVO objects, the same
		// three fields that SerializeCharaSlotVO writes out.
		CharaSlotVO[] charaSlotCustomProperties = new CharaSlotVO[ slots.Count ];
		for( int i = 0; i < slots.Count; i++ ) {
			CharaSlotVO slot = new CharaSlotVO();
			slot.accessory_id = slots[ i ].accessory_id;
			slot.level = slots[ i ].level;
			slot.limit_over = slots[ i ].limit_over;
			charaSlotCustomProperties[ i ] = slot;
		}
		return charaSlotCustomProperties;
	}

	/// <summary>
	/// RoomProperty用のHashをCoopPartyVOに変換する
	/// </summary>
	public void UpdateHashToCoopPartyVO( ExitGames.Client.Photon.Hashtable voHash ) {
		// Appends a new sub player from a hash made by MakeMyPlayerProperties on another client.
		// photon_player_id and master_client are left at 0 and false, and the same hash applied
		// twice adds the member twice.
		CoopPlayerVO newPlayer = new CoopPlayerVO();
		newPlayer.index = PhotonHashtableUtil.GetInt( voHash, "index" );
		newPlayer.self = false;
		newPlayer.user_id = PhotonHashtableUtil.GetLong( voHash, "user_id" );
		newPlayer.user_name = PhotonHashtableUtil.GetString( voHash, "user_name" );
		newPlayer.user_profile = PhotonHashtableUtil.GetString( voHash, "user_profile" );
		newPlayer.user_base = PhotonHashtableUtil.GetString( voHash, "user_base" );
		newPlayer.user_rank = PhotonHashtableUtil.GetInt( voHash, "user_rank" );
		newPlayer.award_id = PhotonHashtableUtil.GetString( voHash, "award_id" );
		newPlayer.chara.chara_id = PhotonHashtableUtil.GetString( voHash, "chara_id" );
		newPlayer.chara.chara_group_id = PhotonHashtableUtil.GetString( voHash, "chara_group_id" );
		newPlayer.chara.costume_id = PhotonHashtableUtil.GetString( voHash, "costume_id" );
		newPlayer.chara.chara_rank = PhotonHashtableUtil.GetInt( voHash, "chara_rank" );
		newPlayer.chara.level = PhotonHashtableUtil.GetInt( voHash, "chara_level" );
		newPlayer.chara.trust_level = PhotonHashtableUtil.GetInt( voHash, "trust_level" );
		newPlayer.leader_skill_level = PhotonHashtableUtil.GetInt( voHash, "leader_skill_level" );
		// The as cast gives null when the key is missing or holds another type, and the converter
		// then returns an empty slot list.
		newPlayer.chara.slot = ConvertCharaSlotVOPlayerProperties( voHash[ "slot" ] as CharaSlotVO[] );
		newPlayer.phase = PhotonHashtableUtil.GetInt( voHash, "phase" );
		// Runs after every id and level on the chara has been assigned from the hash.
		newPlayer.chara.GetClientMaster();
		is_update_party_info = true;
		// Consumers are expected to reset is_entry_sub_player to false after reacting to it.
		is_entry_sub_player = true;
		new BaseDebug().LogFormat( "sub_players.Count:{0} newPlayer:{1},{2}", sub_players.Count, newPlayer.user_id, newPlayer.user_name );
		sub_players.Add( newPlayer );
	}

	/// <summary>
	/// NPCサブプレイヤーをHashに変換する
	/// </summary>
	public ExitGames.Client.Photon.Hashtable MakeNpcHelperProperties( CoopPlayerVO sub_player ) {
		// Same content as MakeMyPlayerProperties, but every key has an npc_ prefix, so an NPC's
		// data can sit in a player's custom properties without overwriting that player's own keys.
		ExitGames.Client.Photon.Hashtable voHash = new ExitGames.Client.Photon.Hashtable();
		voHash.Add( "npc_index", sub_player.index );
		voHash.Add( "npc_user_id", sub_player.user_id );
		voHash.Add( "npc_user_name", sub_player.user_name );
		voHash.Add( "npc_user_profile", sub_player.user_profile );
		voHash.Add( "npc_user_base", sub_player.user_base );
		voHash.Add( "npc_user_rank", sub_player.user_rank );
		voHash.Add( "npc_award_id", sub_player.award_id );
		voHash.Add( "npc_chara_id", sub_player.chara.chara_id );
		voHash.Add( "npc_chara_group_id", sub_player.chara.chara_group_id );
		voHash.Add( "npc_costume_id", sub_player.chara.costume_id );
		voHash.Add( "npc_chara_rank", sub_player.chara.chara_rank );
		voHash.Add( "npc_chara_level", sub_player.chara.level );
		voHash.Add( "npc_trust_level", sub_player.chara.trust_level );
		voHash.Add( "npc_leader_skill_level", sub_player.chara.GetLeaderSkillLevel() );
		voHash.Add( "npc_slot", MakeCharaSlotVOsDictionary( sub_player.chara.slot ) );
		voHash.Add( "npc_phase", sub_player.phase );

		return voHash;
	}

	/// <summary>
	/// NPCサブプレイヤーをHashをCoopPartyVOに変換する
	/// </summary>
	public void GetHashToNpcCoopPartyVO( PhotonPlayer photonPlayer ) {
		// Reads the npc_ keys written by MakeNpcHelperProperties from the owning player's custom
		// properties. It marks the member as a non-master NPC with that player's Photon id, which
		// mirrors what SetNPCSubPlayers sets on the creating client.
		ExitGames.Client.Photon.Hashtable npcHash = photonPlayer.CustomProperties;

		CoopPlayerVO newPlayer = new CoopPlayerVO();
		newPlayer.index = PhotonHashtableUtil.GetInt( npcHash, "npc_index" );
		newPlayer.self = false;
		newPlayer.user_id = PhotonHashtableUtil.GetLong( npcHash, "npc_user_id" );
		newPlayer.user_name = PhotonHashtableUtil.GetString( npcHash, "npc_user_name" );
		newPlayer.user_profile = PhotonHashtableUtil.GetString( npcHash, "npc_user_profile" );
		newPlayer.user_base = PhotonHashtableUtil.GetString( npcHash, "npc_user_base" );
		newPlayer.user_rank = PhotonHashtableUtil.GetInt( npcHash, "npc_user_rank" );
		newPlayer.award_id = PhotonHashtableUtil.GetString( npcHash, "npc_award_id" );
		newPlayer.chara.chara_id = PhotonHashtableUtil.GetString( npcHash, "npc_chara_id" );
		newPlayer.chara.chara_group_id = PhotonHashtableUtil.GetString( npcHash, "npc_chara_group_id" );
		newPlayer.chara.costume_id = PhotonHashtableUtil.GetString( npcHash, "npc_costume_id" );
		newPlayer.chara.chara_rank = PhotonHashtableUtil.GetInt( npcHash, "npc_chara_rank" );
		newPlayer.chara.level = PhotonHashtableUtil.GetInt( npcHash, "npc_chara_level" );
		newPlayer.chara.trust_level = PhotonHashtableUtil.GetInt( npcHash, "npc_trust_level" );
		newPlayer.leader_skill_level = PhotonHashtableUtil.GetInt( npcHash, "npc_leader_skill_level" );
		newPlayer.chara.slot = ConvertCharaSlotVOPlayerProperties( npcHash[ "npc_slot" ] as CharaSlotVO[] );
		newPlayer.phase = PhotonHashtableUtil.GetInt( npcHash, "npc_phase" );
		newPlayer.chara.GetClientMaster();

		newPlayer.npc = true;
		newPlayer.master_client = false;
		newPlayer.photon_player_id = photonPlayer.ID;
		new BaseDebug().LogFormat( "sub_players.Count:{0} newPlayer:{1},{2}", sub_players.Count, newPlayer.user_id, newPlayer.user_name );
		sub_players.Add( newPlayer );
	}

	/// <summary>
	/// RoomProperty用のHashをCoopPartyVOのcharaに変換する
	/// </summary>
	public void UpdateHashToCoopPartyPlayerVO( ExitGames.Client.Photon.Hashtable voHash, int photonPlayerID ) {
		// Builds a fresh CharaVO from a MakePlayerCharaHash payload and swaps it into the first
		// sub player whose Photon id matches. If none matches, the chara is discarded and
		// is_update_party_info stays unchanged.
		CharaVO newchara = new CharaVO();
		newchara.chara_id = PhotonHashtableUtil.GetString( voHash, "chara_id" );
		newchara.chara_group_id = PhotonHashtableUtil.GetString( voHash, "chara_group_id" );
		newchara.costume_id = PhotonHashtableUtil.GetString( voHash, "costume_id" );
		newchara.chara_rank = PhotonHashtableUtil.GetInt( voHash, "chara_rank" );
		newchara.level = PhotonHashtableUtil.GetInt( voHash, "chara_level" );
		newchara.trust_level = PhotonHashtableUtil.GetInt( voHash, "trust_level" );
		newchara.slot = ConvertCharaSlotVOPlayerProperties( voHash[ "slot" ] as CharaSlotVO[] );
		newchara.GetClientMaster();

		for( int i = 0; i < sub_players.Count; i++ ) {
			if( sub_players[ i ].photon_player_id == photonPlayerID ) {
				is_update_party_info = true;
				sub_players[ i ].chara = newchara;
				sub_players[ i ].leader_skill_level = PhotonHashtableUtil.GetInt( voHash, "leader_skill_level" );
				return;
			}
		}
	}

	/// <summary>
	/// プレイヤーのキャラのHashを作成
	/// </summary>
	public ExitGames.Client.Photon.Hashtable MakePlayerCharaHash() {
		// Uses the same key names as MakeMyPlayerProperties, so a character change can be sent
		// without resending the rest of the profile.
		ExitGames.Client.Photon.Hashtable voHash = new ExitGames.Client.Photon.Hashtable();
		voHash.Add( "chara_id", player.chara.chara_id );
		voHash.Add( "chara_group_id", player.chara.chara_group_id );
		voHash.Add( "costume_id", player.chara.costume_id );
		voHash.Add( "chara_rank", player.chara.chara_rank );
		voHash.Add( "chara_level", player.chara.level );
		voHash.Add( "trust_level", player.chara.trust_level );
		voHash.Add( "leader_skill_level", player.chara.GetLeaderSkillLevel() );
		voHash.Add( "slot", MakeCharaSlotVOsDictionary( player.chara.slot ) );
		return voHash;
	}

	/// <summary>
	/// プレイヤーのインデックスのHashを作成
	/// </summary>
	public ExitGames.Client.Photon.Hashtable MakePlayerIndexHash() {
		// A single-key hash so an index change can be pushed on its own.
		ExitGames.Client.Photon.Hashtable voHash = new ExitGames.Client.Photon.Hashtable();
		voHash.Add( "index", player.index );
		return voHash;
	}

	/// <summary>
	/// プレイヤーのフェイズのHashを作成
	/// </summary>
	public ExitGames.Client.Photon.Hashtable MakePlayerPhaseHash() {
		// A single-key hash so a phase change can be pushed on its own.
		ExitGames.Client.Photon.Hashtable voHash = new ExitGames.Client.Photon.Hashtable();
		voHash.Add( "phase", player.phase );
		return voHash;
	}

	public ExitGames.Client.Photon.Hashtable MakePlayerPhaseAndUseExpBoostHash() {
		ExitGames.Client.Photon.Hashtable voHash = new ExitGames.Client.Photon.Hashtable();
		voHash.Add( "phase", player.phase );
		// The flag is sent as an int, 1 for true and 0 for false, and
		// UpdatePlayerPhaseAndUseExpBoostByHash decodes it the same way.
		voHash.Add( "use_exp_boost", player.use_exp_boost ? 1 : 0 );
		return voHash;
	}


	/// <summary>
	/// 対象のプレイヤーのフェイズを切り替える
	/// </summary>
	public void UpdatePlayerPhaseByHash( int photonId, ExitGames.Client.Photon.Hashtable voHash ) {
		// Updates only sub players; the local player's phase is never changed here, and an unknown
		// Photon id is ignored.
		for( int i = 0; i < sub_players.Count; i++ ) {
			if( sub_players[ i ].photon_player_id == photonId ) {
				sub_players[ i ].phase = PhotonHashtableUtil.GetInt(voHash, "phase" );
				return;
			}
		}
	}

	public void UpdatePlayerPhaseAndUseExpBoostByHash( int photonId, ExitGames.Client.Photon.Hashtable voHash ) {
		for( int i = 0; i < sub_players.Count; i++ ) {
			if( sub_players[ i ].photon_player_id == photonId ) {
				sub_players[ i ].phase = PhotonHashtableUtil.GetInt( voHash, "phase" );
				// Only the value 1 counts as true; 0, a missing key or any other number gives
				// false.
				sub_players[ i ].use_exp_boost = ( PhotonHashtableUtil.GetInt( voHash, "use_exp_boost" ) == 1 ? true : false );
				return;
			}
		}
	}

	/// <summary>
	/// CharaSlotVOの配列からList<CharaSlotVO>に変換する
	/// </summary>
	public List<CharaSlotVO> ConvertCharaSlotVOPlayerProperties( CharaSlotVO[] slotList ) {
		// A null array gives an empty list. Each slot is rebuilt from its three transferred fields
		// and then completed through GetClientMaster.
		List<CharaSlotVO> slots = new List<CharaSlotVO>();
		if( slotList == null ) {
			return slots;
		}

		for( int i = 0; i < slotList.Length; i++ ) {
			CharaSlotVO slot = new CharaSlotVO();
			slot.accessory_id = slotList[ i ].accessory_id;
			slot.level = slotList[ i ].level;
			slot.limit_over = slotList[ i ].limit_over;
			slot.GetClientMaster();
			slots.Add( slot );
		}

		return slots;
	}


	/// <summary>
	/// CharaSlotVOをSerializeする
	/// </summary>
	public static byte[] SerializeCharaSlotVO( object o ) {
		// Layout: level (4 bytes), limit_over (4 bytes), the byte length of the serialized
		// accessory_id (4 bytes), then those bytes. A 7-byte accessory id gives 7 + 12 = 19 bytes.
		// level and limit_over are nullable and must hold values, since .Value on an empty
		// nullable throws.
		CharaSlotVO vo = (CharaSlotVO)o;
		byte[] _accId = ExitGames.Client.Photon.Protocol.Serialize( vo.accessory_id );
		byte[] res = new byte[ _accId.Length + 4 * 3 ];
		int off = 0;

		ExitGames.Client.Photon.Protocol.Serialize( vo.level.Value, res, ref off );
		ExitGames.Client.Photon.Protocol.Serialize( vo.limit_over.Value, res, ref off );
		ExitGames.Client.Photon.Protocol.Serialize( _accId.Length, res, ref off );
		System.Array.Copy( _accId, 0, res, off, _accId.Length );
		off += _accId.Length;
		return res;
	}

	/// <summary>
	/// CharaSlotVOをDeserializeする
	/// </summary>
	public static object DeserializeCharaSlotVO( byte[] bytes ) {
		// Arrays shorter than the 12-byte header return a default CharaSlotVO. Otherwise the three
		// ints are read in the order SerializeCharaSlotVO wrote them.
		CharaSlotVO vo = new CharaSlotVO();
		int off = 0;
		int l, lo;
		int uL;

		if( bytes == null || bytes.Length < 4 * 3 ) {
			return vo;
		}

		ExitGames.Client.Photon.Protocol.Deserialize( out l, bytes, ref off );
		vo.level = l;

		ExitGames.Client.Photon.Protocol.Deserialize( out lo, bytes, ref off );
		vo.limit_over = lo;

		ExitGames.Client.Photon.Protocol.Deserialize( out uL, bytes, ref off );
		// The stored length must fit in the bytes left after the header: for 19 bytes, off is 12
		// and a length up to 7 passes. A negative or too-large length returns level and limit_over
		// without an accessory_id.
		if( uL < 0 || uL > bytes.Length - off ) {
			return vo;
		}
		byte[] _s = new byte[ uL ];
		System.Array.Copy( bytes, off, _s, 0, uL );

		vo.accessory_id = (string)ExitGames.Client.Photon.Protocol.Deserialize( _s );
		off += _s.Length;
		return vo;
	}
}

/// <summary>
/// One party member, the local player, a remote user or an NPC helper. The phase constants rise
/// from matching (0 to 3) through battle loading and battle (11 to 20) to game over (30).
/// </summary>
public class CoopPlayerVO {

	/// <summary> 同行者選択 </summary>
	public const int PHASE_MATCHING_DEFAULT = 0;
	/// <summary> ルームに入った </summary>
	public const int PHASE_MATCHING_IN_ROOM = 1;
	/// <summary> 準備中 </summary>
	public const int PHASE_MATCHING_ORGANAZING = 2;
	/// <summary> 準備完了 </summary>
	public const int PHASE_MATCHING_READY = 3;
	/// <summary> 読み込み中 </summary>
	public const int PHASE_BATTLE_LOADING = 11;
	/// <summary> バトルスタートOK </summary>
	public const int PHASE_BATTLE_READY_START = 12;
	/// <summary> バトル中 </summary>
	public const int PHASE_BATTLE_CALL = 19;
	/// <summary> バトル中 </summary>
	public const int PHASE_BATTLE_LOOP = 20;
	/// <summary> ゲームオーバー </summary>
	public const int PHASE_BATTLE_DEAD = 30;

	/// <summary>
	/// Blank member used when rebuilding from a hashtable; award_id is left null and
	/// leader_skill_level starts at 1.
	/// </summary>
	public CoopPlayerVO() {
		photon_player_id = 0;
		index = 0;
		master_client = false;
		npc = false;
		self = false;
		user_id = 0;
		user_name = string.Empty;
		user_profile = string.Empty;
		user_base = string.Empty;
		user_rank = 0;
		use_exp_boost = false;
		chara = new CharaVO();
		leader_skill_level = 1;
		phase = 0;
	}

	/// <summary>
	/// Builds the local player from its own user data, with self set to true. The given CharaVO is
	/// stored by reference, not copied.
	/// </summary>
	public CoopPlayerVO( UserDataVO userVo, CharaVO charaVo ) {
		photon_player_id = 0;
		index = 0;
		master_client = false;
		npc = false;
		self = true;
		user_id = userVo.user_id;
		user_name = userVo.user_name;
		user_profile = userVo.user_profile;
		user_base = userVo.user_base;
		user_rank = userVo.rank;
		award_id = userVo.award_id;
		use_exp_boost = false;
		chara = charaVo;
		leader_skill_level = charaVo.GetLeaderSkillLevel();
		phase = 0;
	}

	/// <summary>
	/// 協力同行者のHelperからコンストラクト　初期値はnpc = true self = false
	/// </summary>
	/// <param name="helperVo"></param>
	public CoopPlayerVO( HelperVO helperVo ) {
		// Range(0, 5) with int arguments excludes 5, so the profile key runs from
		// COOP_RESULT_MVP_MESS_00 to _04. The helper's CharaVO is shared by reference, and phase
		// starts at PHASE_MATCHING_READY.
		photon_player_id = 0;
		index = 0;
		master_client = false;
		npc = true;
		self = false;
		user_id = helperVo.user_id;
		user_name = helperVo.user_name;
		int randCoopMvpMess = UnityEngine.Random.Range(0, 5);
		user_profile = text_mast_Proxy.Get_string(string.Format( "COOP_RESULT_MVP_MESS_{0:00}", randCoopMvpMess) );
		user_base = helperVo.user_base;
		user_rank = helperVo.rank;
		award_id = helperVo.award_id;
		use_exp_boost = false;
		chara = helperVo.m_HelperChara;
		leader_skill_level = chara.GetLeaderSkillLevel();
		phase = PHASE_MATCHING_READY;
	}

	/// <summary>
	/// PhotonプレイヤーID
	/// </summary>
	public int photon_player_id {
		get;
		set;
	}

	/// <summary>
	/// 協力プレイインデックス
	/// </summary>
	public int index {
		get;
		set;
	}

	/// <summary>
	/// マスタークライアントかどうか
	/// </summary>
	public bool master_client {
		get;
		set;
	}

	/// <summary>
	/// NPC同行者かどうか
	/// </summary>
	public bool npc {
		get;
		set;
	}

	/// <summary>
	/// プレイヤー自身かどうか
	/// </summary>
	public bool self {
		get;
		set;
	}

	/// <summary>
	/// ユーザーID
	/// </summary>
	public long user_id {
		get;
		set;
	}

	/// <summary>
	/// ユーザー名
	/// </summary>
	public string user_name {
		get;
		set;
	}


	/// <summary>
	/// 協力出撃ひとこと
	/// </summary>
	public string user_profile {
		get;
		set;
	}

	/// <summary>
	/// ユーザーの初期キャラデータ
	/// </summary>
	public string user_base {
		get;
		set;
	}

	/// <summary>
	/// プレイヤーのランク
	/// </summary>
	public int user_rank {
		get;
		set;
	}

	/// <summary>
	/// 現在装備中の称号
	/// </summary>
	public string award_id {
		get;
		set;
	}

	/// <summary>
	/// 経験値ブーストを使用しているか
	/// </summary>
	public bool use_exp_boost {
		get;
		set;
	}

	/// <summary>
	/// 使用しているキャラvo
	/// </summary>
	public CharaVO chara {
		get;
		set;
	}

	/// <summary>
	/// リーダースキルレベル
	/// </summary>
	public int leader_skill_level {
		get;
		set;
	}

	/// <summary>
	/// フェイズ
	/// </summary>
	public int phase {
		get;
		set;
	}

	/// <summary>
	/// 協力クエスト同行者のローディング率
	/// </summary>
	public float loading_rate {
		get;
		set;
	}

	/// <summary>
	/// CharaVOから適応するリーダースキルレベルのMAST_VOを返すアクセサ　キャラ情報が抜けてないかどうかをチェックして使う
	/// </summary>
	public chara_leader_skill_level_mast_VO leader_skill_mast_vo {
		// A null chara gives null instead of throwing; otherwise the lookup uses this member's
		// leader_skill_level.
		get {
			if( chara == null ) {
				return null;
			} else {
				return chara.GetLeaderSkillByCharacterRank( leader_skill_level );
			}
		}
	}



	/// <summary>
	/// バトル中のフェイズ（NPCはマスタークライアントのフェイズ）
	/// </summary>
	public int BattlePhase {
		// An NPC has no phase of its own during battle, so it follows the master of the global
		// SVO.battle_coop_party, which must have a master client at that point.
		get {
			if( npc ) {
				return SVO.battle_coop_party.MasterClient.phase;
			} else {
				return phase;
			}
		}
	}

}

/// <summary>
/// Event payload holding the attacker's unit id, sent as a 16-bit value.
/// </summary>
public class CoopResurrectionEventVO {//CoopResurrectionEventVO.cs

	/// <summary>
	/// Shared scratch buffer for Serialize; only the bytes written are copied out, so callers never
	/// receive the whole 256 bytes.
	/// </summary>
	private static byte[] m_Buffer = new byte[256];

	public short m_AttackerID;

	/// <summary>
	/// Parameterless constructor kept private so that only Deserialize can create an empty instance
	/// to fill.
	/// </summary>
	private CoopResurrectionEventVO() {
	}

	public CoopResurrectionEventVO( BattleCharacterBase attacker ) {
		// UnitId is narrowed to short, so ids outside the range -32768 to 32767 do not keep their
		// value.
		m_AttackerID = ( short )attacker.UnitId;
	}

	/// <summary>
	/// 引数のオブジェクトをエンコードを通して byte[] に変換する
	/// </summary>
	/// <param name="o">エンコード変換を行う CoopResurrectionEventVO</param>
	/// <returns>エンコード済みのbyte配列</returns>
	public static byte[] Serialize( object o ) {
		CoopResurrectionEventVO cre = ( CoopResurrectionEventVO )o;
		int off = 0;
		// off advances by the size Photon writes for a short, and result is sized to exactly that
		// count.
		ExitGames.Client.Photon.Protocol.Serialize( cre.m_AttackerID, m_Buffer, ref off );
		byte[] result = new byte[ off ];
		Array.Copy( m_Buffer, 0, result, 0, off );
		return result;
	}

	/// <summary>
	/// バイト配列からデシリアライズ
	/// </summary>
	/// <param name="bytes">バイト配列のデータ</param>
	/// <returns>メモリ再展開済みのオブジェクト</returns>
	public static object Deserialize( byte[] bytes ) {
		CoopResurrectionEventVO cre = new CoopResurrectionEventVO();
		int off = 0;
		// Reads the short straight back into the field, matching the single value written by
		// Serialize.
		ExitGames.Client.Photon.Protocol.Deserialize( out cre.m_AttackerID, bytes, ref off );
		return cre;
	}
}

/// <summary>
/// One day's mission set along with its end time and record timestamps.
/// </summary>
public class DailyMissionListVO { // DailyMissionListVO.cs

	// コンストラクタ
	public DailyMissionListVO() {
		to_time = 0;
		mission_list = new List<DailyMissionVO>();
	}

	//============ プロパティ定義 ============================
	public long		to_time			{ get; set; }		// 終了時間
	public string	banner_image_url{ get; set; }
	public long		moddt			{ get; set; }		// DB上のレコード更新日時
	public long		last_moddt		{ get; set; }		// 前回たたいたときのレコード更新日時
	public List<DailyMissionVO> mission_list { get; set; }	// デイリーミッションのミッションリスト

	//============ publicメソッド定義 =========================
	// クリアして、報酬申請可能な（クリアずみかつ未申請）のミッション数を返す
	public int GetClearedCount() {
		// Counts missions that have reached their target (clear_times >= target_times) and whose
		// reward is not yet received (receive_time == 0). Target 3 with 3 or 4 clears counts; with
		// 2 clears it does not.
		int result = 0;
		for (int i = 0; i < mission_list.Count; i++) {
			if (mission_list [i].clear_times >= mission_list [i].target_times && mission_list [i].receive_time == 0) {
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same test as GetClearedCount, so the list length always equals that count.
	/// </summary>
	public List<string> GetCleardMissionIdList() {
		List<string> result = new List<string>();
		for (int i = 0; i < mission_list.Count; i++) {
			if (mission_list [i].clear_times >= mission_list [i].target_times && mission_list [i].receive_time == 0) {
				result.Add(mission_list[i].daily_mission_id);
			}
		}
		return result;
	}
}

/// <summary>
/// デイリーミッション報酬VO
/// mission_receiveのレスポンスメッセージを格納する
/// </summary>
public class DailyMissionRewardVO {
	/// <summary>
	/// Default state is empty lists and no reward, unlike EmptyDailyMissionRewardVO, where all
	/// three members are null.
	/// </summary>
	public DailyMissionRewardVO() {
		reward_order = new List<string>();
		daily_mission_reward = null;
		reward_List = new List<Dictionary<string, object>>();
	}

	public DailyMissionRewardVO(List<string> _reward_order, RewardBase _daily_mission_reward, List<Dictionary<string, object>> _reward_List) {
		this.reward_order = _reward_order;
		this.daily_mission_reward = _daily_mission_reward;
		this.reward_List = _reward_List;
	}

	public List<string> reward_order { get; private set; }
	public RewardBase daily_mission_reward { get; private set; }
	public List<Dictionary<string, object>> reward_List { get; private set; }

	/// <summary>
	/// Returns a new instance on each access, with every member null.
	/// </summary>
	public static DailyMissionRewardVO EmptyDailyMissionRewardVO { get { return new DailyMissionRewardVO(null, null, null); } }
}

public class DailyMissionVO { // DailyMissionVO.cs

	// コンストラクタ
	public DailyMissionVO() {}

	// クリアしているかあらかじめ判定してクリア状態enumをセットする
	public DailyMissionVO(string _daily_mission_id, string _daily_mission_type, int _target_times, int _clear_times, long _receive_time, List<string> _reward_order, RewardBase _daily_mission_reward) {
		this.daily_mission_id    = _daily_mission_id;
		this.daily_mission_type  = _daily_mission_type;
		this.target_times		 = _target_times;
		this.clear_times	     = _clear_times;
		this.receive_time		 = _receive_time;
		this.reward_order		 = _reward_order;
		this.daily_mission_reward    = _daily_mission_reward;

		// Example: target 5 with 5 clears and receive_time 0 gives ATTAINED; a positive
		// receive_time gives RECEIVED; 4 clears gives NOATTAIN.
		bool isClear = (clear_times >= target_times);

		// A cleared mission with a negative receive_time matches no branch, so clear_state keeps
		// its default enum value.
		if (isClear && receive_time > 0) {
			this.clear_state = eDailyMissionContentClearState.RECEIVED;
		} else if (isClear && receive_time == 0) {
			this.clear_state = eDailyMissionContentClearState.ATTAINED;
		} else if (!isClear) {
			this.clear_state = eDailyMissionContentClearState.NOATTAIN;
		}
	}

	//============ プロパティ定義 ============================
	public string	  daily_mission_id			{ get; private set; } // プロダクション上のミッション固有ID
	public string	  daily_mission_type		{ get; private set; } // ミッションの判定タイミング
	public eDailyMissionType DailyMissionType { // ミッション判定別　enum型
		get
		{
			// Matching is exact and case-sensitive; any other string, or null, falls to NONE.
			switch(this.daily_mission_type)
			{
				case "main"://メインクエスト
					return eDailyMissionType.MAIN_QUEST;
				case "pwrup"://育成をしたか
					return eDailyMissionType.ACC_LEVEL_UP;
				case "slv"://リクエストクリア
					return eDailyMissionType.REQUEST;
				case "gft"://ギフト開封
					return eDailyMissionType.GIFTING;
				case "fgch"://無料ガチャしたか
					return eDailyMissionType.FREE_GACHA;
				case "coop"://協力プレイ
					return eDailyMissionType.COOP;
				default://オーバー値
					return eDailyMissionType.NONE;
			}
		}
	}
	public int		  target_times				{ get; private set; } // 目標回数
	public int		  clear_times				{ get; private set; } // 実績回数
	public long		  receive_time				{ get; private set; } // 報酬受け取りタイミング
	public List<string> reward_order			{ get; private set; } // 任務達成したときの報酬の並び順
	public RewardBase daily_mission_reward		{ get; private set; } // 任務達成したときの報酬
	public eDailyMissionContentClearState clear_state { get; set; } // クリア状態

	//============ publicメソッド定義 =========================
	// 報酬受け取りタイミング受信日時をレスポンスから格納するメソッド
	public void UpdateReceiveDt(long _dt) {
		receive_time = _dt;
	}

}
/// <summary>
/// One quest where an item drops, with the difficulty and rarity it drops at.
/// </summary>
public class DropLocationListToQuestVO {// DropLocationVO.cs
	public string chapter_id;
	public string quest_id;
	public int dificality;
	public int rarity;

	public DropLocationListToQuestVO() {
		chapter_id = string.Empty;
		quest_id = string.Empty;
		dificality = 0;
		rarity = 0;
	}
	public DropLocationListToQuestVO( string a_chapter_id, string a_quest_id,int a_dificality,int a_rarity ) {
		chapter_id = a_chapter_id;
		quest_id = a_quest_id;
		dificality = a_dificality;
		rarity = a_rarity;
	}
}

/// <summary>
/// ドロップリクエスト情報VO
/// </summary>
public class DropLocationListToRequestVO {//DropLocationVO.cs
	/// <summary>リクエストタイプID</summary>
	public string request_type_id;
	/// <summary>リクエストID</summary>
	public string request_id;

	/// <summary>
	/// Starts with empty ids rather than null.
	/// </summary>
	public DropLocationListToRequestVO() {
		request_type_id = string.Empty;
		request_id = string.Empty;
	}

	public DropLocationListToRequestVO( string a_request_type_id, string a_request_id ) {
		request_type_id = a_request_type_id;
		request_id = a_request_id;
	}
}

/// <summary>
/// ドロップ場所情報VO
/// </summary>
public class DropLocationVO {
	/// <summary>アイテムID/スクロールID/パーツID/マテリアルID</summary>
	public string drop_id;
	/// <summary>ドロップクエスト情報リスト</summary>
	public List<DropLocationListToQuestVO> drop_quest_location_list;
	/// <summary>ドロップリクエスト情報リスト</summary>
	public List<DropLocationListToRequestVO> drop_request_location_list;

	public DropLocationVO() {
		drop_id = string.Empty;
		drop_quest_location_list = new List<DropLocationListToQuestVO>();
		drop_request_location_list = new List<DropLocationListToRequestVO>();
	}

	/// <summary>
	/// The lists are stored as given and may be null, which GetDropLocationCount allows for.
	/// </summary>
	public DropLocationVO(
		string a_drop_id,
		List<DropLocationListToQuestVO> a_drop_quest_location_list,
		List<DropLocationListToRequestVO> a_drop_request_location_list
	) {
		drop_id = a_drop_id;
		drop_quest_location_list = a_drop_quest_location_list;
		drop_request_location_list = a_drop_request_location_list;
	}

	/// <summary>
	/// ドロップ場所の件数取得処理
	/// </summary>
	public int GetDropLocationCount() {
		// A null list counts as zero; two quest entries with a null request list give 2.
		int questCnt = drop_quest_location_list == null ? 0 : drop_quest_location_list.Count;
		int requestCnt = drop_request_location_list == null ? 0 : drop_request_location_list.Count;
		return questCnt + requestCnt;
	}
}
