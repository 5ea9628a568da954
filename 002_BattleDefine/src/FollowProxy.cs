/*
 * Sends the follow, search, block and list requests to the server, turns each JSON reply into
 * value objects stored on SVO, and keeps the follow and search sort settings in PlayerPrefs. Each
 * call builds a body dictionary and passes it to its own static BaseProxy. The success handler,
 * when SVO.IsDummyProxy is set, swaps the reply for the matching parsed constant, then
 * deserializes it and writes the result to SVO. Both the success and error handlers set that
 * proxy's m_callback_task_finish, so a caller waiting on the flag resumes on either outcome.
 * Follow and Unfollow also copy the new follow count into SVO.user_data.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;
using System.Linq.Expressions;
using System.Linq;

public class FollowProxy
{
	/// <summary>
	/// When SVO.IsDummyProxy is true, MiniJSON parses this constant and each of the *_DummyResponse
	/// constants below, and the success handler of the matching call uses that dictionary in place
	/// of the server reply.
	/// </summary>
	private const string Search_DummyResponse = "{"
				             + "\"user_id\": 12345,"
				             + "\"relation\": \"follow\","
				             + "\"user_name\": \"けんだま\","
				             + "\"user_profile\": \"フレンド申請大歓迎！（ひとこと）\","
				             + "\"user_base\": \"東京（拠点名）\","
				             + "\"last_play_time\": 123456789,"
				             + "\"rank\": 10,"
				             + "\"favorite_chara\": {/*include(他人キャラインスタンス)*/}"
				             + "}";
	
	private const string FollowList_DummyResponse = 
												"{\"max_follow_cnt\": 100,\"curr_follow_cnt\": 1,\"curr_block_cnt\": 1,\"follow_list\": [{\"user_id\": 12345,\"friend\": true,\"user_name\": \"けんだま\",\"user_profile\": \"フレンド申請大歓迎！（ひとこと）\",\"user_base\": \"東京（拠点名）\",\"last_play_time\": 123456789,\"rank\": 10,\"favorite_chara\": {/*include(他人キャラインスタンス)*/}}],\"block_list\": [{\"user_id\": 12345,\"user_name\": \"けんだま\",\"user_profile\": \"フレンド申請大歓迎！（ひとこと）\",\"user_base\": \"東京（拠点名）\",\"last_play_time\": 123456789,\"rank\": 10,\"favorite_chara\": {/*include(他人キャラインスタンス)*/}}]}";

	private const string Follow_DummyResponse =
												"{\"curr_follow_cnt_before\": 1,\"curr_follow_cnt_after\": 2}";

	private const string Unfollow_DummyResponse =
                                                "{\"curr_follow_cnt_before\": 2,\"curr_follow_cnt_after\": 1}";

	private const string Followerlist_DummyResponse =
												"{\"curr_follower_cnt\": 1,\"follower_list\": [{\"user_id\": 12345,\"friend\": true,\"user_name\": \"けんだま\",\"user_profile\": \"フレンド申請大歓迎！（ひとこと）\",\"user_base\": \"東京（拠点名）\",\"last_play_time\": 123456789,\"rank\": 10,\"favorite_chara\": {/*include(他人キャラインスタンス)*/}}],\"block_list\": [{\"user_id\": 12345,\"user_name\": \"けんだま\",\"user_profile\": \"フレンド申請大歓迎！（ひとこと）\",\"user_base\": \"東京（拠点名）\",\"last_play_time\": 123456789,\"rank\": 10,\"favorite_chara\": {/*include(他人キャラインスタンス)*/}}]}";

	private const string Blocklist_DummyResponse =
												"{\"curr_block_cnt\": 1,\"block_list\": [{\"user_id\": 12345,\"user_name\": \"けんだま\",\"user_profile\": \"フレンド申請大歓迎！（ひとこと）\",\"user_base\": \"東京（拠点名）\",\"last_play_time\": 123456789,\"rank\": 10,\"favorite_chara\": {/*include(他人キャラインスタンス)*/}}]}";

	private const string Block_DummyResponse =
												"{\"curr_block_cnt_before\": 1,\"curr_block_cnt_after\": 2}";

	private const string Unblock_DummyResponse =
                                                "{\"curr_block_cnt_before\": 1,\"curr_block_cnt_after\": 2}";

	private const int SORT_TYPE = 0;
	private const int SORT_ORDER = 1;
	private const int BLACKLIST_VIEW = 2;
	
	/// <summary>
	/// There is one proxy per endpoint, so each request has its own m_callback_task_finish flag. A
	/// caller polls the flag of the call it started, and concurrent calls to different endpoints do
	/// not share a flag.
	/// </summary>
	public static BaseProxy m_Search = new BaseProxy();
	public static BaseProxy m_FollowList = new BaseProxy();
	public static BaseProxy m_Follow = new BaseProxy();
	public static BaseProxy m_Unfollow = new BaseProxy();
	public static BaseProxy m_Followerlist = new BaseProxy();
	public static BaseProxy m_Blocklist = new BaseProxy();
	public static BaseProxy m_Block = new BaseProxy();
	public static BaseProxy m_Unblock = new BaseProxy();
    /// <summary>
    /// The enum starts at 1 and counts up, so SearchName is 2 and Helper is 7. Follow sends the
    /// value as an int under "follow_by", so changing the order changes what the server receives.
    /// </summary>
    public enum FollowBy {
        SearchId = 1,
        SearchName,
        SearchLv,
        Recommend,
        FollowFollower,
        Notice,//通知から
        Helper,//ヘルパー申請中
	}

	#region フォロー送信

	/// <summary>
	/// Every filter is optional and is sent only when set. A rank of zero or below is left out, so
	/// the default of -1 sends nothing. For example, Search_Call(rank: 10) sends {"rank": 10}, and
	/// a call with no arguments sends an empty body.
	/// </summary>
	public static void Search_Call(string user_uqid = null, int rank = -1, string name = null)
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		if (!string.IsNullOrEmpty(user_uqid)) {
			body_data.Add ("user_uqid", user_uqid);
		}
		if (rank > 0) {
			body_data.Add ("rank", rank);
		}
		if (!string.IsNullOrEmpty(name)) {
			body_data.Add ("name", name);
		}

		m_Search.Call ("Search", body_data, response =>
		{
			if (SVO.IsDummyProxy) {
				response = Json.Deserialize(Search_DummyResponse) as Dictionary<string, object>;
			}
			// DeserializeSearch reads the "result" array. On the error path SVO.m_FollowUserSearch
			// is not touched and keeps the previous search result.
			SVO.m_FollowUserSearch = DeserializeSearch(response);
			m_Search.m_callback_task_finish = true;
		}
		, response =>
		{
			//通信エラー退避
			m_Search.m_callback_task_finish = true;
		}
		);
	}

	#endregion

	#region フォローリスト取得

	/// <summary>
	/// The request sends an empty body. On success the parsed list replaces SVO.m_Followlist.
	/// </summary>
	public static void FollowList_Call()
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		m_FollowList.Call ("Followlist", body_data, response =>
		{
			//success case

			if (SVO.IsDummyProxy) {
				response = Json.Deserialize(FollowList_DummyResponse) as Dictionary<string, object>;
			}
			SVO.m_Followlist = DeserializeFollowlist(response);

			// The list's follow count is copied into the shared result-count object that Follow
			// and Unfollow also write. This step assumes SVO.m_FollowReleaseResultCount already
			// holds an object, because only a field of it is assigned here.
			SVO.m_FollowReleaseResultCount.curr_follow_cnt_after 
				= SVO.m_Followlist.curr_follow_cnt;

			m_FollowList.m_callback_task_finish = true;
		}
		, response =>
		{
			//Error かーらーの〜
			m_FollowList.m_callback_task_finish = true;
		}
		);
	}

	/// <summary>
	/// The body carries the target id and the enum value as an int. For example, Follow(42,
	/// FollowBy.Recommend) sends {"user_id": 42, "follow_by": 4}.
	/// </summary>
	public static void Follow(long a_user_id, FollowBy followBy) {

		Dictionary<string, object> body_data = new Dictionary<string, object>();
		body_data.Add("user_id", a_user_id);
		body_data.Add("follow_by", (int)followBy);

		m_Follow.Call("Follow", body_data, response =>
              {
				if(SVO.IsDummyProxy) {
	                response = Json.Deserialize(Follow_DummyResponse) as Dictionary<string, object>;
				}

				// The response is deserialized before user_data is updated, because the new count
				// comes from the object built here. On error, neither
				// SVO.m_FollowReleaseResultCount nor user_data changes.
				SVO.m_FollowReleaseResultCount = DeserializeFollow(response);

				SVO.user_data.curr_follow_cnt
					= SVO.m_FollowReleaseResultCount.curr_follow_cnt_after;
				m_Follow.m_callback_task_finish = true;
			}, response =>
              {
				//Error
				m_Follow.m_callback_task_finish = true;
			}
		);
	}

	/// <summary>
	/// This mirrors Follow without a follow_by field. On success it replaces
	/// SVO.m_FollowReleaseResultCount and copies curr_follow_cnt_after into
	/// SVO.user_data.curr_follow_cnt.
	/// </summary>
	public static void Unfollow_Call(long user_id)
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		body_data.Add("user_id", user_id);
		
		m_Unfollow.Call ("Unfollow", body_data, response =>
		{
			if(SVO.IsDummyProxy) {
				response = Json.Deserialize(Unfollow_DummyResponse) as Dictionary<string, object>;
			}
			
			//success case
			SVO.m_FollowReleaseResultCount = DeserializeFollow(response);
			
			SVO.user_data.curr_follow_cnt
				= SVO.m_FollowReleaseResultCount.curr_follow_cnt_after;
			m_Unfollow.m_callback_task_finish = true;
		}
		, response =>
		{
			//Error かーらーの〜
			m_Unfollow.m_callback_task_finish = true;
		}
		);
	}
	#endregion

	#region フォロワー表示API
	/// <summary>
	/// The request sends an empty body. The followers arrive in "follower_list" and are stored in
	/// the follow_list field of the FollowlistVO assigned to SVO.m_Followerlist.
	/// </summary>
	public static void Followerlist_Call()
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		m_Followerlist.Call ("Followerlist", body_data, response =>
		{
			//success case
			if(SVO.IsDummyProxy) {
				response = Json.Deserialize(Followerlist_DummyResponse) as Dictionary<string, object>;
			}

			SVO.m_Followerlist = DeserializeFollowerlist(response);

			m_Followerlist.m_callback_task_finish = true;
		}
		, response =>
		{
			//Error かーらーの〜
			m_Followerlist.m_callback_task_finish = true;
		}
		);
	}
	#endregion

	#region ブラックリスト取得

	/// <summary>
	/// The request sends an empty body. The parsed block list, with its counts, replaces
	/// SVO.m_Blocklist on success.
	/// </summary>
	public static void Blocklist_Call()
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		m_Blocklist.Call ("Blocklist", body_data, response =>
		{
			//success case
			
			if(SVO.IsDummyProxy) {
				response = Json.Deserialize(Blocklist_DummyResponse) as Dictionary<string, object>;
			}
			SVO.m_Blocklist = DeserializeBlocklist(response);
			
			m_Blocklist.m_callback_task_finish = true;
		}
		, response =>
		{
			//Error かーらーの〜
			m_Blocklist.m_callback_task_finish = true;
		}
		);
	}
	#endregion

	#region ブロック送信

	/// <summary>
	/// Either outcome only sets the finish flag, and the block counts in the reply are not written
	/// to SVO here.
	/// </summary>
	public static void Block_Call(long user_id)
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		body_data.Add("user_id", user_id);
		
		m_Block.Call ("Block", body_data, response =>
		{
			//success case
			
			if(SVO.IsDummyProxy) {
				response = Json.Deserialize("{\"curr_block_cnt_before\": 1,\"curr_block_cnt_after\": 2}") as Dictionary<string, object>;
			}
			
			m_Block.m_callback_task_finish = true;
		}
		, response =>
		{
			//Error かーらーの〜
			m_Block.m_callback_task_finish = true;
		}
		);
	}
	#endregion

	#region ブロック解除

	/// <summary>
	/// On success the block counts are stored in SVO.m_FollowReleaseResultCount through
	/// DeserializeBlock. SVO.user_data is not updated by this call.
	/// </summary>
	public static void Unblock_Call(long user_id)
	{
		Dictionary<string, object> body_data = new Dictionary<string, object>();
		body_data.Add("user_id", user_id);
		
		m_Unblock.Call ("Unblock", body_data, response =>
		{
			//success case
			
			if(SVO.IsDummyProxy) {
				response = Json.Deserialize("{\"curr_block_cnt_before\": 1,\"curr_block_cnt_after\": 2}") as Dictionary<string, object>;
			}

			SVO.m_FollowReleaseResultCount = DeserializeBlock(response);

			m_Unblock.m_callback_task_finish = true;
		}
		, response =>
		{
			//Error かーらーの〜
			m_Unblock.m_callback_task_finish = true;
		}
		);
	}
	#endregion	

	/// <summary>
	/// This builds one user entry from a single JSON object. The server key "block" fills
	/// is_blacklisted_user. The nested "favorite_chara" object is handed to
	/// CharaProxy.ListDeserialize_chara with true. The relation read here is kept by
	/// DeserializeSearch and DeserializeBlocklist, but the list deserializers overwrite it.
	/// </summary>
	private static FollowDataVO DeserializeUserData(Dictionary<string, object> l_userData)
	{
		FollowDataVO cFollowDataVO = new FollowDataVO();

		cFollowDataVO.user_id = DictionaryUtil.GetLong(l_userData, "user_id");
		cFollowDataVO.friend = DictionaryUtil.GetBool(l_userData, "friend");
		cFollowDataVO.user_name = DictionaryUtil.GetString(l_userData, "user_name");
		cFollowDataVO.user_profile = DictionaryUtil.GetString(l_userData, "user_profile");
		cFollowDataVO.user_base = DictionaryUtil.GetString(l_userData, "user_base");
		cFollowDataVO.last_login_dt = DictionaryUtil.GetLong(l_userData, "last_login_dt");
		cFollowDataVO.rank = DictionaryUtil.GetInt(l_userData, "rank");
		cFollowDataVO.is_blacklisted_user = DictionaryUtil.GetBool(l_userData, "block");
        cFollowDataVO.relation = DictionaryUtil.GetInt(l_userData, "relation");

		cFollowDataVO.follow_dt = DictionaryUtil.GetLong(l_userData, "follow_dt");
		
		Dictionary<string, object> favorite_chara = DictionaryUtil.GetDictionary(l_userData, "favorite_chara");
		
		cFollowDataVO.favorite_chara = CharaProxy.ListDeserialize_chara(favorite_chara, true);
		cFollowDataVO.award_id = DictionaryUtil.GetString(l_userData, "award_id");

		return cFollowDataVO;
	}

	/// <summary>
	/// Only the "result" array is read, and each element becomes one FollowDataVO in the same
	/// order. The relation value stays as the server sent it.
	/// </summary>
	private static FollowlistVO DeserializeSearch(Dictionary<string, object> l_search)
	{
		FollowlistVO cFollowlistVO = new FollowlistVO();

		//配列オブジェクトでリスト化。
		List<Dictionary<string, object>> follow_list = DictionaryUtil.GetListDictionary(l_search, "result");

		cFollowlistVO.search_result_list = new List<FollowDataVO>();

		for (int i = 0; i < follow_list.Count; ++ i) {
			FollowDataVO cFollowDataVO = DeserializeUserData(follow_list[i]);
			cFollowlistVO.search_result_list.Add (cFollowDataVO);
		}		

		return cFollowlistVO;
	}

	/// <summary>
	/// Besides the three counts, each "follow_list" element is deserialized. An element whose
	/// user_id already appears in the list is skipped, so the first occurrence wins. For example,
	/// ids 5, 7, 5 produce two entries.
	/// </summary>
	private static FollowlistVO DeserializeFollowlist(Dictionary<string, object> l_followlist)
	{
		FollowlistVO cFollowlistVO = new FollowlistVO();

		cFollowlistVO.max_follow_cnt = DictionaryUtil.GetInt(l_followlist, "max_follow_cnt");
		cFollowlistVO.curr_follow_cnt = DictionaryUtil.GetInt(l_followlist, "curr_follow_cnt");
		cFollowlistVO.curr_block_cnt = DictionaryUtil.GetInt(l_followlist, "curr_block_cnt");

		// Followlist deserialize to FollowlistVO
			
		//配列オブジェクトでリスト化。
		List<Dictionary<string, object>> follow_list = DictionaryUtil.GetListDictionary(l_followlist, "follow_list");

		for (int i = 0; i < follow_list.Count; ++ i) {
			FollowDataVO cFollowDataVO = DeserializeUserData(follow_list[i]);
			bool isDeserialize = false;

			// This scans the whole list built so far without breaking early. The cost is quadratic
			// in the list length, and the only result is whether the id was already added.
			for(int j = 0; j < cFollowlistVO.follow_list.Count; ++j) {
				if(cFollowlistVO.follow_list[j].user_id == cFollowDataVO.user_id) {
					isDeserialize = true;
				}
			}

			if(isDeserialize)
				continue;

			// The relation is set from the friend flag and replaces the value read from
			// "relation": 3 when friend is true, 1 otherwise. DeserializeFollowerlist uses 2 for
			// the non-friend case.
			cFollowDataVO.relation = cFollowDataVO.friend ? 3 : 1;

			cFollowlistVO.follow_list.Add (cFollowDataVO);

			cFollowlistVO.follow_list.Reverse();
		}
		
		return cFollowlistVO;
	}

	private static FollowVO DeserializeFollow(Dictionary<string, object> l_follow)
	{
		FollowVO cFollowVO = new FollowVO();

		cFollowVO.curr_follow_cnt_before = DictionaryUtil.GetInt(l_follow, "curr_follow_cnt_before");
		cFollowVO.curr_follow_cnt_after = DictionaryUtil.GetInt(l_follow, "curr_follow_cnt_after");
		
		return cFollowVO;
	}

	/// <summary>
	/// This has the same de-duplication by user_id as DeserializeFollowlist, but reads
	/// "follower_list" and sets relation to 3 for friends and 2 otherwise. Followers go into
	/// follow_list, because FollowlistVO has no separate follower field here.
	/// </summary>
	private static FollowlistVO DeserializeFollowerlist(Dictionary<string, object> l_followerlist)
	{
		FollowlistVO cFollowlistVO = new FollowlistVO();

		cFollowlistVO.curr_follower_cnt = DictionaryUtil.GetInt(l_followerlist, "curr_follower_cnt");
		cFollowlistVO.curr_block_cnt = DictionaryUtil.GetInt(l_followerlist, "curr_block_cnt");

		List<Dictionary<string, object>> follow_list = DictionaryUtil.GetListDictionary(l_followerlist, "follower_list");
		
		for (int i = 0; i < follow_list.Count; ++ i) {
			FollowDataVO cFollowDataVO = DeserializeUserData(follow_list[i]);
			bool isDeserialize = false;

			for(int j = 0; j < cFollowlistVO.follow_list.Count; ++j) {
				if(cFollowlistVO.follow_list[j].user_id == cFollowDataVO.user_id) {
					isDeserialize = true;
				}
			}

			if(isDeserialize)
				continue;

			cFollowDataVO.relation = cFollowDataVO.friend ? 3 : 2;
			cFollowlistVO.follow_list.Add (cFollowDataVO);
			cFollowlistVO.follow_list.Reverse();
		}
		return cFollowlistVO;
	}

	/// <summary>
	/// Unlike the follow and follower lists, entries are not de-duplicated, and relation keeps the
	/// value read by DeserializeUserData.
	/// </summary>
	private static FollowlistVO DeserializeBlocklist(Dictionary<string, object> l_blocklist)
	{
		FollowlistVO cFollowlistVO = new FollowlistVO();
		
		cFollowlistVO.max_block_cnt = DictionaryUtil.GetInt(l_blocklist, "max_block_cnt");
		cFollowlistVO.curr_block_cnt = DictionaryUtil.GetInt(l_blocklist, "curr_block_cnt");
		
		List<Dictionary<string, object>> follow_list = DictionaryUtil.GetListDictionary(l_blocklist, "block_list");
		
		for (int i = 0; i < follow_list.Count; ++ i) {
			FollowDataVO cFollowDataVO = DeserializeUserData(follow_list[i]);
			
			cFollowlistVO.block_list.Add (cFollowDataVO);
			cFollowlistVO.block_list.Reverse();
		}

		return cFollowlistVO;
	}

	/// <summary>
	/// The block counts are read into FollowVO's follow-count fields, so anything reading
	/// SVO.m_FollowReleaseResultCount after Unblock_Call sees block counts under the follow names.
	/// </summary>
	private static FollowVO DeserializeBlock(Dictionary<string, object> l_block)
	{
		FollowVO cFollowVO = new FollowVO();

		cFollowVO.curr_follow_cnt_before = DictionaryUtil.GetInt(l_block, "curr_block_cnt_before");
		cFollowVO.curr_follow_cnt_after = DictionaryUtil.GetInt(l_block, "curr_block_cnt_after");
		
		return cFollowVO;
	}

	public static FollowSortVO LoadFollowSortVO_Follow()
	{
		return LoadFollowSortVO(FollowSortVO.FollowSortVOSaveType.FOLLOW);
	}

	public static FollowSortVO LoadFollowSortVO_Search()
	{
		return LoadFollowSortVO(FollowSortVO.FollowSortVOSaveType.SEARCH);
	}

	/// <summary>
	/// The stored format is "kind;order;filters", with filters a comma list of 1 and 0, as written
	/// by SaveFollowSortVO. If no value is stored yet, the defaults of a new FollowSortVO are saved
	/// first and read back, so the later split always has the three parts that format guarantees.
	/// </summary>
	private static FollowSortVO LoadFollowSortVO(FollowSortVO.FollowSortVOSaveType type)
	{
		FollowSortVO followSortVO = new FollowSortVO();

		string prefs_key = String.Empty;
		if(type == FollowSortVO.FollowSortVOSaveType.FOLLOW) {
			prefs_key = OutGameConst.followsortvo_follow_pprefs_key;
		} else if(type == FollowSortVO.FollowSortVOSaveType.SEARCH) {
			prefs_key = OutGameConst.followsortvo_search_pprefs_key;
		}

		string stored_datum = PlayerPrefs.GetString(prefs_key, string.Empty);
		if (string.IsNullOrEmpty(stored_datum)) {
			SaveFollowSortVO(followSortVO,type);
			stored_datum = PlayerPrefs.GetString(prefs_key, string.Empty);
		}
		if (stored_datum == null) {
			stored_datum = string.Empty;
		}
		string[] split_data = stored_datum.Split(';');
		int num = 0;
		// A part that does not parse as an int falls back to 0. For example, "abc;1;1" gives
		// m_SortKind 0 and m_SortOrderMode 1.
		if(int.TryParse(split_data[0], out num)) {
			followSortVO.m_SortKind = num;
		} else {
			followSortVO.m_SortKind = 0;
		}

		if(int.TryParse(split_data[1], out num)) {
			followSortVO.m_SortOrderMode = num;
		} else {
			followSortVO.m_SortOrderMode = 0;
		}

		// Only the first view filter is restored. It becomes false only for the exact text "0",
		// and it defaults to true if the filter part has no entry. For example, "2;1;0,1" gives
		// kind 2, order 1 and m_ViewFilter[0] false.
		string[] viewFilter_array = split_data[2].Split(',');
		for (int j = 0; j < 1; j++) { //履歴をやめたので決め打ちにする
			if (j >= viewFilter_array.Length) {
				followSortVO.m_ViewFilter[j] = true;
			} else {
				followSortVO.m_ViewFilter[j] = viewFilter_array[j] != "0";
			}
		}
		return followSortVO;
	}

	public static void SaveFollowSortVO_Follow(FollowSortVO _followSortVO)
	{
		SaveFollowSortVO(_followSortVO, FollowSortVO.FollowSortVOSaveType.FOLLOW);
	}

	public static void SaveFollowSortVO_Search(FollowSortVO _followSortVO)
	{
		SaveFollowSortVO(_followSortVO, FollowSortVO.FollowSortVOSaveType.SEARCH);
	}

	/// <summary>
	/// Copy moves the caller's values into a fresh FollowSortVO, and the string is built from that
	/// copy. For example, kind 2, order 1 and filters [true, false] are written as "2;1;1,0".
	/// </summary>
	private static void SaveFollowSortVO(FollowSortVO _followSortVO, FollowSortVO.FollowSortVOSaveType type)
	{

			
		string outputVal = String.Empty;
		string prefs_key = String.Empty;
		FollowSortVO followSortVO = new FollowSortVO();

		if(type == FollowSortVO.FollowSortVOSaveType.FOLLOW) {
			prefs_key = OutGameConst.followsortvo_follow_pprefs_key;
		} else if(type == FollowSortVO.FollowSortVOSaveType.SEARCH) {
			prefs_key = OutGameConst.followsortvo_search_pprefs_key;
		}
		followSortVO.Copy(_followSortVO);
		string viewFilterStr = String.Empty;
		for(int i = 0; i < followSortVO.m_ViewFilter.Count; ++i) {
			// Every filter except the last gets a trailing comma, so the list never ends in one.
			// An empty filter list leaves the third part empty.
			if (i != followSortVO.m_ViewFilter.Count - 1) {
				viewFilterStr = viewFilterStr + (followSortVO.m_ViewFilter[i] ? "1," : "0,");
			} else {
				viewFilterStr = viewFilterStr + (followSortVO.m_ViewFilter[i] ? "1" : "0");
			}
		}
		outputVal = followSortVO.m_SortKind.ToString() + ";" + followSortVO.m_SortOrderMode.ToString() + ";" + viewFilterStr;

		// PlayerPrefs.Save writes to storage at once, rather than waiting for the application to
		// quit.
		PlayerPrefs.SetString(prefs_key, outputVal);
		PlayerPrefs.Save();

	}
}
