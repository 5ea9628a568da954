/*
 * Requests achievement lists and claims achievement rewards through four shared BaseProxy
 * instances, then writes the parsed results into static SVO state. Each public call method builds
 * a parameter dictionary and passes it to BaseProxy.Call with a success lambda and an error
 * lambda. Both lambdas set that proxy's m_callback_task_finish before invoking the optional caller
 * callback. When SVO.IsDummyProxy is set, the success lambda replaces the server response with the
 * matching constant, unwrapped from its "data" key. List calls fill SVO.achievement_list,
 * SVO.gpgs_achievement_list or SVO.event_achievement_list, and the two receive calls share
 * AchievementReceiveDeserialize to rebuild SVO.achievement_reward.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class AchievementProxy
{
	/// <summary>
	/// The regular list request and the gpgs list request share this proxy and its finish flag.
	/// </summary>
	private static BaseProxy m_AchievementListProxy = new BaseProxy();

	private const string List_DummyResponse = "test";
	private const string EventList_DummyResponse = "test";
	private const string Receive_DummyResponse = "test";

	private const string AchievementReceive_SingleDummyResponse = "{\"chara_story_open\": [{\"chara_id\": \"c00570\",\"scenario_type\": \"main\",\"scenario_id\": \"c00570001\",\"costume_id\": \"null\"}]}";
	private const string AchievementReceive_MultiDummyResponse = "{\"chara_story_open\": [{\"chara_id\": \"c00570\",\"scenario_type\": \"main\",\"scenario_id\": \"c00570001\",\"costume_id\": \"null\"},{\"chara_id\": \"c01630\",\"scenario_type\": \"main\",\"scenario_id\": \"c01630001\",\"costume_id\": \"null\"}]}";
	private const string AchievementReceive_NewCharaDummyResponse = "{\"reward_type\": \"chara\",\"present\": \"false\",\"chara_id\": \"c00570\",\"got_method\": \"new\", \"chara_rank_before\": \"1\"}";
	private const string AchievementReceive_LimitOverCharaDummyResponse = "{\"reward_type\": \"chara\",\"present\": \"false\",\"chara_id\": \"c00570\",\"chara_rank_before\": \"1\", \"chara_rank_after\": \"2\"}";
	private const string AchievementReceive_SoulCharaDummyResponse = "{\"reward_type\": \"chara\",\"present\": \"false\",\"chara_id\": \"c00570\",\"got_method\": \"soul\", \"chara_rank_before\": \"1\"}";
	private const string ReceiveAll_DummyResponse = "test";
	public static BaseProxy AchievementListProxy { get { return m_AchievementListProxy; } }
	/// <summary>
	/// _isGpgs is sent to the server as "gpgs" and also picks which deserializer runs and which SVO
	/// list receives the result.
	/// </summary>
	public static void AchievementListCall(bool _isGpgs = false, Action callback = null, Action error_callbak = null)
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("gpgs", _isGpgs);

		m_AchievementListProxy.Call("AchievementList", parameter, response =>
		{
			if (SVO.IsDummyProxy)
			{
				response = Json.Deserialize(AchievementProxy.List_DummyResponse) as Dictionary<string, object>;
				response = DictionaryUtil.GetDictionary(response, "data");
			}
			if (!_isGpgs)
			{
				DeserializeAchievementList(response);
			}
			else
			{
				DeserializeGpgsAchievementList(response);
			}
			// The flag is set only after deserialization, so anything waiting on it sees the
			// updated SVO list; the error path sets it too, so a waiter is released either way.
			m_AchievementListProxy.m_callback_task_finish = true;

			if (callback != null)
			{
				callback();
			}
		}, response =>
		{
			m_AchievementListProxy.m_callback_task_finish = true;

			if (error_callbak != null)
			{
				error_callbak();
			}
		});
	}

	/// <summary>
	/// Rebuilds SVO.achievement_list from the response. Header fields come first, then one
	/// AchievementVO per "achievements" entry, then one per "awards" entry, so achievements precede
	/// awards in server order. A missing "achievements" key sets the list to null and leaves awards
	/// unread, while banner_image_url and moddt are still overwritten.
	/// </summary>
	private static void DeserializeAchievementList(Dictionary<string, object> iResponse)
	{
		SVO.achievement_list.banner_image_url = DictionaryUtil.GetString(iResponse, "banner_image_url");
		SVO.achievement_list.moddt = DictionaryUtil.GetLong(iResponse, "moddt");
		var achievementListData = DictionaryUtil.GetListDictionary(iResponse, "achievements");
		if (achievementListData == null)
		{
			SVO.achievement_list.list = null;
			return;
		}
		// A list left null by an earlier response is recreated before Clear.
		if (SVO.achievement_list.list == null)
		{
			SVO.achievement_list.list = new List<AchievementVO>();
		}
		// Clear empties the existing list object instead of replacing it, so any reference already
		// held to SVO.achievement_list.list sees the new contents.
		SVO.achievement_list.list.Clear();
		for (int achievementListIndex = 0; achievementListIndex < achievementListData.Count; achievementListIndex++)
		{
			var textData = new AchievementVO(achievementListData[achievementListIndex]);
			SVO.achievement_list.list.Add(textData);
		}

		// Awards go into the same list, built by AchievementVO.InstanceAward and appended after
		// every achievement.
		var awardListDatas = DictionaryUtil.GetListDictionary(iResponse, "awards");
		for (int awardListIndex = 0; awardListIndex < awardListDatas.Count; awardListIndex++)
		{
			var awardData = AchievementVO.InstanceAward(awardListDatas[awardListIndex]);
			SVO.achievement_list.list.Add(awardData);
		}
	}

	/// <summary>
	/// Does the same rebuild as DeserializeAchievementList, but targets SVO.gpgs_achievement_list
	/// and reads no banner or moddt fields.
	/// </summary>
	private static void DeserializeGpgsAchievementList(Dictionary<string, object> iResponse)
	{
		var achievementListData = DictionaryUtil.GetListDictionary(iResponse, "achievements");
		if (achievementListData == null)
		{
			SVO.gpgs_achievement_list.list = null;
			return;
		}
		if (SVO.gpgs_achievement_list.list == null)
		{
			SVO.gpgs_achievement_list.list = new List<AchievementVO>();
		}
		SVO.gpgs_achievement_list.list.Clear();
		for (int achievementListIndex = 0; achievementListIndex < achievementListData.Count; achievementListIndex++)
		{
			var textData = new AchievementVO(achievementListData[achievementListIndex]);
			SVO.gpgs_achievement_list.list.Add(textData);
		}

		var awardListDatas = DictionaryUtil.GetListDictionary(iResponse, "awards");
		for (int awardListIndex = 0; awardListIndex < awardListDatas.Count; awardListIndex++)
		{
			var awardData = AchievementVO.InstanceAward(awardListDatas[awardListIndex]);
			SVO.gpgs_achievement_list.list.Add(awardData);
		}
	}

	private static BaseProxy m_EventAchievementListProxy = new BaseProxy();
	public static BaseProxy EventAchievementListProxy { get { return m_EventAchievementListProxy; } }
	/// <summary>
	/// Sends an empty parameter set, so nothing from the client narrows the returned event list.
	/// </summary>
	public static void EventAchievementListCall(Action callback = null, Action error_callbak = null)
	{
		var parameter = new Dictionary<string, object>();

		m_EventAchievementListProxy.Call("EventAchievementList", parameter, response =>
		{
			if (SVO.IsDummyProxy)
			{
				response = Json.Deserialize(AchievementProxy.EventList_DummyResponse) as Dictionary<string, object>;
				response = DictionaryUtil.GetDictionary(response, "data");
			}

			DeserializeEventAchievementList(response);
			m_EventAchievementListProxy.m_callback_task_finish = true;

			if (callback != null)
			{
				callback();
			}
		}, response =>
		{
			m_EventAchievementListProxy.m_callback_task_finish = true;

			if (error_callbak != null)
			{
				error_callbak();
			}
		});
	}
	/// <summary>
	/// Replaces SVO.event_achievement_list with one AchievementListVO per event entry. If
	/// "event_achievement_list" is absent, the previous contents stay untouched, whereas a missing
	/// regular list is set to null.
	/// </summary>
	private static void DeserializeEventAchievementList(Dictionary<string, object> iResponse)
	{
		var list = DictionaryUtil.GetListDictionary(iResponse, "event_achievement_list");
		if (list == null)
		{
			return;
		}
		SVO.event_achievement_list.Clear();
		for (int listIndex = 0; listIndex < list.Count; listIndex++)
		{
			// Each event gets its own AchievementListVO whose list is filled with achievements
			// first and then awards, the same order as the regular list.
			var achievementList = new AchievementListVO();
			achievementList.event_achievement_control_id = DictionaryUtil.GetString(list[listIndex], "event_achievement_control_id");
			achievementList.event_id = DictionaryUtil.GetString(list[listIndex], "event_id");
			achievementList.disp_end = DictionaryUtil.GetLong(list[listIndex], "disp_end");
			achievementList.banner_image_url = DictionaryUtil.GetString(list[listIndex], "banner_image_url");
			achievementList.moddt = DictionaryUtil.GetLong(list[listIndex], "moddt");
			var achievementListData = DictionaryUtil.GetListDictionary(list[listIndex], "achievements");
			for (int achievementListIndex = 0; achievementListIndex < achievementListData.Count; achievementListIndex++)
			{
				var textData = new AchievementVO(achievementListData[achievementListIndex]);
				achievementList.list.Add(textData);
			}

			var awardListDatas = DictionaryUtil.GetListDictionary(list[listIndex], "awards");
			for (int awardListIndex = 0; awardListIndex < awardListDatas.Count; awardListIndex++)
			{
				var awardData = AchievementVO.InstanceAward(awardListDatas[awardListIndex]);
				achievementList.list.Add(awardData);
			}

			SVO.event_achievement_list.Add(achievementList);
		}
	}

	private static BaseProxy m_AchievementReceiveProxy = new BaseProxy();
	public static BaseProxy AchievementReceiveProxy { get { return m_AchievementReceiveProxy; } }
	/// <summary>
	/// Claims one achievement's reward by id. On success it syncs user data from the response
	/// first, then parses the rewards with accessory counting on (isAllReceive false).
	/// </summary>
	public static void AchievementReceiveRewardCall(string _achievementID, Action callback = null, Action error_callbak = null)
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("achievement_id", _achievementID);

		m_AchievementReceiveProxy.Call("AchievementReceive", parameter, response =>
		{
			if (SVO.IsDummyProxy)
			{
				response = Json.Deserialize(AchievementProxy.Receive_DummyResponse) as Dictionary<string, object>;
				response = DictionaryUtil.GetDictionary(response, "data");
			}

			// Unlike the list calls, the finish flag is set here before the reward sync and parse
			// steps rather than after them.
			m_AchievementReceiveProxy.m_callback_task_finish = true;
			ItemBoxProxy.SyncUserdataFromReward(response);
			AchievementReceiveDeserialize(response, false);

			if (callback != null)
			{
				callback();
			}
		}, response =>
		{
			m_AchievementReceiveProxy.m_callback_task_finish = true;

			if (error_callbak != null)
			{
				error_callbak();
			}
		});
	}

	/// <summary>
	/// Turns the "incentive" array into SVO.achievement_reward. Chara and award entries are
	/// collected into typed lists, and for a single claim the remaining entries are scanned to
	/// count how many repeat the first accessory id found. A missing "incentive" key sets the
	/// reward to null and skips every later step, including the present count update.
	/// </summary>
	private static void AchievementReceiveDeserialize(Dictionary<string, object> iResponse, bool isAllReceive)
	{
		var incentiveList = DictionaryUtil.GetListDictionary(iResponse, "incentive");

		if (incentiveList == null)
		{
			SVO.achievement_reward = null;
			return;
		}

		// accessory_id holds the first accessory id found, and consecutive_count holds how many
		// entries carry it.
		string accessory_id = string.Empty;
		int consecutive_count = 0;
		RewardBase item = null;
		List<CharaRewardVO> charaRewardList = new List<CharaRewardVO>();
		List<AwardRewardVO> awardRewardList = new List<AwardRewardVO>();

		for (int index = 0; index < incentiveList.Count; index++)
		{
			// キャラがあったら、キャラフラグとかを見つつ入れ込む。
			var chara_id = DictionaryUtil.GetString(incentiveList[index], "chara_id");
			if (!string.IsNullOrEmpty(chara_id))
			{
				charaRewardList.Add(ItemBoxProxy.DeserializeReward(incentiveList[index], 1) as CharaRewardVO);
				continue;
			}

			var award_id = DictionaryUtil.GetString(incentiveList[index], "award_id");
			if (!string.IsNullOrEmpty(award_id))
			{
				awardRewardList.Add(ItemBoxProxy.DeserializeReward(incentiveList[index], 1) as AwardRewardVO);
				continue;
			}

			// すべて受け取るなら、アイテムのチェックは行わない。
			if (isAllReceive)
				continue;

			var accessory_id_tmp = DictionaryUtil.GetString(incentiveList[index], "accessory_id");
			// If the very first entry has no accessory id, the scan stops there and
			// consecutive_count stays 0.
			if ((StringExtension.IsNullOrNullStringOrEmpty(accessory_id_tmp)) && index == 0)
			{
				break;
			}
			else if (StringExtension.IsNullOrNullStringOrEmpty(accessory_id_tmp))
			{
				continue;
			}
			else if (consecutive_count == 0)
			{
				// The first non-empty accessory id starts the count at 1. Example: ids A, A, B
				// give 1 at index 0 and 2 at index 1, and B leaves the count at 2, because a
				// different id neither counts nor stops the loop.
				consecutive_count++;
				accessory_id = accessory_id_tmp;
				continue;
			}
			else if (accessory_id_tmp == accessory_id)
			{
				// Matching ids add to the count even when other ids sit between them, so A, B, A
				// also gives 2.
				consecutive_count++;
			}
		}

		if (!isAllReceive)
		{
			// The single item reward is always built from the first incentive entry, using the
			// accumulated count as its quantity.
			item = ItemBoxProxy.DeserializeReward(incentiveList[0], consecutive_count);
		}
		int present_count = incentiveList.Count;
		new BaseDebug().LogFormat("受け取り個数チェック {0}", present_count);
		// present_cnt grows by the total number of incentive entries, charas and awards included;
		// three entries add 3 whatever the accessory count is.
		SVO.user_data.present_cnt += incentiveList.Count;
		var chara_story_openList = DictionaryUtil.GetListDictionary(iResponse, "chara_story_open");
		// reward_order, the built item, the raw incentive list, chara_story_open and both typed
		// lists are passed to AchievementRewardVO. When its reward_chara_story_List is not null,
		// that list is then handed to PresentBoxProxy.
		SVO.achievement_reward = new AchievementRewardVO(DictionaryUtil.GetListString(iResponse, "reward_order"), item, incentiveList, chara_story_openList, charaRewardList, awardRewardList);
		if (SVO.achievement_reward.reward_chara_story_List != null)
		{
			PresentBoxProxy.CharaStoryListDeserialize(SVO.achievement_reward.reward_chara_story_List);
		}
	}

	private static BaseProxy m_AchievementReceiveAllProxy = new BaseProxy();
	public static BaseProxy AchievementReceiveAllProxy { get { return m_AchievementReceiveAllProxy; } }
	/// <summary>
	/// Claims several achievements in one request, sending the ids as "achievement_ids". The
	/// response is parsed with isAllReceive true, so accessory entries are skipped and item stays
	/// null.
	/// </summary>
	public static void AchievementReceiveAllRewardCall(List<string> _achievementIDList, Action callback = null, Action error_callbak = null)
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("achievement_ids", _achievementIDList);

		m_AchievementReceiveAllProxy.Call("AchievementReceiveAll", parameter, response =>
		{
			if (SVO.IsDummyProxy)
			{
				response = Json.Deserialize(AchievementProxy.ReceiveAll_DummyResponse) as Dictionary<string, object>;
				response = DictionaryUtil.GetDictionary(response, "data");
			}

			m_AchievementReceiveAllProxy.m_callback_task_finish = true;
			ItemBoxProxy.SyncUserdataFromReward(response);
			AchievementReceiveDeserialize(response, true);

			if (callback != null)
			{
				callback();
			}
		}, response =>
		{
			m_AchievementReceiveAllProxy.m_callback_task_finish = true;

			if (error_callbak != null)
			{
				error_callbak();
			}
		});
	}
}
