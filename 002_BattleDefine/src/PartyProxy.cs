/*
 * Loads and updates the player's party formations on the server and mirrors the results into the
 * shared SVO.party_list. List fetches all parties, or only party number 10 in continuous-battle
 * mode, and sets SVO.m_CallPartyProxyList so that later normal List calls reuse the cached list.
 * SetParty sends one party's group ids, copies the party into the matching cached entry and
 * recomputes each character's is_busy flag; SetDefault changes the default party number. Each API
 * has a public static BaseProxy whose m_callback_task_finish flag is set before the caller's
 * callback runs, on success and on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/** @defgroup PartyAPI パーティ系
@{
*/
/// パーティ関係のAPI群
public class PartyProxy
{
	/// <summary>
	/// listのAPI実行用(see #List())
	/// </summary>
	public static BaseProxy m_List = new BaseProxy();

	/// <summary>
	/// SetPartyのAPI実行用(see #SetParty())
	/// </summary>	
	public static BaseProxy m_SetParty = new BaseProxy();
	
	/// <summary>
	/// SetDefaultのAPI実行用(see #SetDefault())
	/// </summary>
	public static BaseProxy m_SetDefault = new BaseProxy();
	
	public PartyProxy()
	{
		// 何もしない
	}

	/// <summary>
	/// List送り
	/// </summary>
	/// <param name="callback">通信成功時処理</param>
	/// <param name="error_callbak">通信失敗時処理</param>
	/// <param name="isContinualBattleRoom">連続戦闘ルームの編成一覧を撮るかどうか</param>
	public static void List(Action callback=null,Action error_callbak=null, bool isContinualBattleRoom=false)
	{
		// Once a list has been loaded, later normal List calls skip the server: they set the
		// finish flag and return without invoking callback.
		if(SVO.m_CallPartyProxyList && !isContinualBattleRoom)
		{
			new BaseDebug().Log("Party List API is Called");
			m_List.m_callback_task_finish = true;
			
			//編成番号１０がある時は削除する
			int index = SVO.party_list.party.FindIndex(x => x.party_no == 10);
			// FindIndex returns -1 when party 10 is absent; the test index > 0 removes the party
			// only when it sits after the first entry.
			if(index > 0)
			{
				SVO.party_list.party.RemoveAt(index);
			}
			return;
		}
		
		var request = new Dictionary<string, object>();
		// The server is told which mode is wanted, and the same flag later chooses the
		// deserializer.
		request.Add("is_continuous_battle", isContinualBattleRoom);
		m_List.Call("PartyList", request
			, 
			(response) =>
			{
				// In dummy mode the server response is replaced by List_DummyResponse parsed with
				// MiniJSON, so the rest of the lambda runs on that fixed data.
				if (SVO.IsDummyProxy) response = MiniJSON.Json.Deserialize(List_DummyResponse) as Dictionary<string, object>;
				if(!isContinualBattleRoom)
				{
					ListDeserialize(response);
				}
				else
				{
					ContinualBattleRoomListDeserialize(response);
				}
				m_List.m_callback_task_finish = true;
				// This is set after either mode succeeds, so a continuous-battle list also turns
				// on the cache shortcut for later normal calls.
				SVO.m_CallPartyProxyList = true;
				if (callback != null) callback();
			},
			(response) =>
			{ 
				m_List.m_callback_task_finish = true;
				if (error_callbak != null) error_callbak();
			}
		);
	}
	
	/// <summary>
	/// リストのAPIのレスポンス(see #List())のデシリアルライズ
	/// </summary>
	/// <param name="a_response">The response</param>
	private static void ListDeserialize(Dictionary<string, object> a_response)
	{
		SVO.party_list.last_use_party_no = DictionaryUtil.GetInt(a_response, "last_use_party_no");
		SVO.party_list.default_party_no = DictionaryUtil.GetInt(a_response, "default_party_no");
		List<Dictionary<string, object>> l_json_party = DictionaryUtil.GetListDictionary(a_response, "party");
		int i = 0;
		// The cached list is cleared and rebuilt in response order, so parties missing from the
		// response disappear locally; SetReference runs once, after all parties are added.
		SVO.party_list.party.Clear();
		for(i = 0; i < l_json_party.Count; i++)
		{
			SVO.party_list.party.Add(ListDeserialize_party(l_json_party[i]));
		}
		SVO.party_list.SetReference();
	}
	
	/// <summary>
	/// 連続戦闘ルームのパーティだけをパーティリストに反映
	/// </summary>
	/// <param name="a_response">The response</param>
	private static void ContinualBattleRoomListDeserialize(Dictionary<string, object> a_response)
	{
		List<Dictionary<string, object>> l_json_party_list = DictionaryUtil.GetListDictionary(a_response, "party");
		
		//ａｒｇ0はすでに編成を取得してることが前提
		int index = SVO.party_list.party.FindIndex(x => x.party_no == 10);
		// Only the first element of "party" is used, so the response must hold at least one party.
		// It replaces the cached party 10, or is appended when there is none.
		PartyVO party_vo = ListDeserialize_party (l_json_party_list [0]);
		if(index < 0)
		{
			SVO.party_list.party.Add(party_vo);
		}
		else
		{
			SVO.party_list.party[index] = party_vo;
		}
		
		SVO.party_list.SetReference();
	}
	
	/// <summary>
	/// リストのAPIのレスポンス・パーティ部分(see #List())のデシリアルライズ
	/// </summary>
	/// <returns>The deserialize_party.</returns>
	/// <param name="a_party">A_party.</param>
	private static PartyVO ListDeserialize_party(Dictionary<string, object> a_party)
	{
		PartyVO l_PartyVo = new PartyVO();
		// Reads the party number plus the ids and group ids for leader, sub1 and sub2; nothing
		// else in the response entry is kept.
		l_PartyVo.party_no = DictionaryUtil.GetInt(a_party, "party_no");
		l_PartyVo.leader_chara_id = DictionaryUtil.GetString(a_party, "leader_chara_id");
		l_PartyVo.leader_chara_group_id = DictionaryUtil.GetString(a_party, "leader_chara_group_id");
		l_PartyVo.sub1_chara_id = DictionaryUtil.GetString(a_party, "sub1_chara_id");
		l_PartyVo.sub1_chara_group_id = DictionaryUtil.GetString(a_party, "sub1_chara_group_id");
		l_PartyVo.sub2_chara_id = DictionaryUtil.GetString(a_party, "sub2_chara_id");
		l_PartyVo.sub2_chara_group_id = DictionaryUtil.GetString(a_party, "sub2_chara_group_id");
		return l_PartyVo;
	}
	
	/// <summary>
	/// パーティ反映送り
	/// </summary>
	/// <param name="to_PartyVO">反映するパーティ</param>
	/// <param name="callback">通信成功時処理</param>
	/// <param name="error_callbak">通信失敗時処理</param>
	public static void SetParty(PartyVO to_PartyVO,Action callback=null,Action error_callbak=null)
	{
		// A null party makes no request: the flag is set and neither callback is called.
		if(to_PartyVO == null)
		{
			m_SetParty.m_callback_task_finish = true;
			return;
		}

		var request = new Dictionary<string, object>();
		int l_party_no = to_PartyVO.party_no;
		string l_leader_chara_group_id = to_PartyVO.leader_chara_group_id;
		// Each group id that IsNullOrNullStringOrEmpty flags is sent as string.Empty.
		if(l_leader_chara_group_id.IsNullOrNullStringOrEmpty())
		{
			l_leader_chara_group_id = string.Empty;
		}
		string l_sub1_chara_group_id = to_PartyVO.sub1_chara_group_id;
		if(l_sub1_chara_group_id.IsNullOrNullStringOrEmpty())
		{
			l_sub1_chara_group_id = string.Empty;
		}
		string l_sub2_chara_group_id = to_PartyVO.sub2_chara_group_id;
		if(l_sub2_chara_group_id.IsNullOrNullStringOrEmpty())
		{
			l_sub2_chara_group_id = string.Empty;
		}
		request.Add("party_no", l_party_no);
		request.Add("leader_chara_group_id", l_leader_chara_group_id);
		request.Add("sub1_chara_group_id", l_sub1_chara_group_id);
		request.Add("sub2_chara_group_id", l_sub2_chara_group_id);
		// A fixed strength value is always sent, whatever the party.
		request.Add("strength", 9999);
		
		m_SetParty.Call("PartySetParty", request
			, 
			(response) =>
			{ 
				// ローカルのパーティーの内容も更新
				PartyVO l_find_partyvo = SVO.party_list.party.Find(x => x.party_no == to_PartyVO.party_no);
				// The cached entry with the same party_no is overwritten from to_PartyVO, so that
				// party number must already exist in SVO.party_list.
				l_find_partyvo.Copy(to_PartyVO);
				l_find_partyvo.SetReference();
				
				// 10以外の編成番号のパーティーの場合
				if (l_find_partyvo.party_no != 10)
				{
					for (int i = 0; i < SVO.chara_list.chara.Count; i++) 
					{
						SVO.chara_list.chara [i].is_busy = false;
						// A character becomes busy on its first match as leader, sub1 or sub2 of
						// any party; for example, "c00019" as sub1 of party 1 sets the flag to
						// true and stops the scan.
						for (int j = 0; j < SVO.party_list.party.Count; j++) 
						{
							PartyVO l_party_vo = SVO.party_list.party [j];
							if(SVO.chara_list.chara [i].chara_id == l_party_vo.leader_chara_id)
							{
								SVO.chara_list.chara [i].is_busy = true;
								break;
							}
							else if(SVO.chara_list.chara [i].chara_id == l_party_vo.sub1_chara_id)
							{
								SVO.chara_list.chara [i].is_busy = true;
								break;
							}
							else if(SVO.chara_list.chara [i].chara_id == l_party_vo.sub2_chara_id)
							{
								SVO.chara_list.chara [i].is_busy = true;
								break;
							}
						}
					}
				}
				m_SetParty.m_callback_task_finish = true;
				if (callback != null) callback();
			},
			(response) =>
			{ 
				m_SetParty.m_callback_task_finish = true;
				if (error_callbak != null) error_callbak();
			}
		);
	}
	
	/// <summary>
	/// パーティ設定変更送り
	/// </summary>
	/// <param name="a_PartyVO">変更するパーティ</param>
	/// <param name="callback">通信成功時処理</param>
	/// <param name="error_callbak">通信失敗時処理</param>
	public static void SetDefault(PartyVO a_PartyVO, Action callback=null,Action error_callbak=null)
	{
		var request = new Dictionary<string, object>();
		
		// Only the party number is sent, so a_PartyVO must be non-null.
		request.Add("party_no", a_PartyVO.party_no);
		
		m_SetDefault.Call("SetDefault", request
			, 
			(response) =>
			{ 
				// The local default changes only after the server confirms, and then SetReference
				// is run again on the list.
				SVO.party_list.default_party_no = a_PartyVO.party_no;
				SVO.party_list.SetReference();
				m_SetDefault.m_callback_task_finish = true;
				if (callback != null) callback();
			},
			(response) =>
			{
				m_SetDefault.m_callback_task_finish = true;
				if (error_callbak != null) error_callbak();
			}
		);
	}
	
	/** @} */ // PartyAPI
	#region ダミーレスポンス
	/// <summary>
	/// パーティーのリストのダミーレスポンスです。
	/// </summary>
	private const string List_DummyResponse = @"{ ""last_use_party_no"": 1, ""default_party_no"": 2, ""party"": [ { ""party_no"": 1, ""leader_chara_id"" : ""c00001"", ""sub1_chara_id"": ""c00019"", ""sub2_chara_id"": ""c00021"" }, { ""party_no"": 2, ""leader_chara_id"" : ""a10001"", ""sub1_chara_id"": ""c00019"", ""sub2_chara_id"": ""c00021"" }, { ""party_no"": 3, ""leader_chara_id"" : ""a10001"", ""sub1_chara_id"": ""c00019"", ""sub2_chara_id"": ""c00021"" }, { ""party_no"": 4, ""leader_chara_id"" : ""a10001"", ""sub1_chara_id"": ""c00019"", ""sub2_chara_id"": ""c00021"" }, { ""party_no"": 5, ""leader_chara_id"" : ""a10001"", ""sub1_chara_id"": ""c00019"", ""sub2_chara_id"": ""c00021"" } ] }";
    #endregion
}
