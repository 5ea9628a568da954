/*
 * Calls the daily mission endpoints and stores the results in SVO. The list call rebuilds
 * SVO.dailyMission_list. Both receive calls sync user data from the response and then store the
 * granted rewards in SVO.dailyMission_reward. Each endpoint has its own static BaseProxy.
 */
using System;
using System.Collections.Generic;
using static BaseProxy;

/// <summary>
/// デイリーミッションのAPI(一覧・報酬受け取り・まとめて受け取り)。
/// </summary>
public class DailyMissionProxy
{
	public static BaseProxy DailyMissionListProxy = new BaseProxy();
	public static BaseProxy DailyMissionReceiveProxy = new BaseProxy();
	public static BaseProxy DailyMissionReceiveAllProxy = new BaseProxy();

	/// <summary>
	/// 今日のミッションをSVO.dailyMission_listに入れる
	/// </summary>
	public static void DailyMissionListCall()
	{
		Call(DailyMissionListProxy, "DailyMissionList", new Dictionary<string, object>(), (response) =>
		{
			DailyMissionListVO list = new DailyMissionListVO();
			list.to_time = DictionaryUtil.GetLong(response, "to_time");
			list.banner_image_url = DictionaryUtil.GetString(response, "banner_image_url");
			list.moddt = DictionaryUtil.GetLong(response, "moddt");
			// This is read before the new list replaces the old one, so comparing moddt with
			// last_moddt shows whether the data changed since the previous fetch. The first fetch
			// gets 0.
			list.last_moddt = SVO.dailyMission_list != null ? SVO.dailyMission_list.moddt : 0;
			List<Dictionary<string, object>> missions = BaseProxy.List(response, "daily_mission");
			for (int i = 0; i < missions.Count; i++)
			{
				// Only the first reward entry is deserialized, with 1 as the count argument. A
				// missing or empty reward gives null.
				List<Dictionary<string, object>> rewards = DictionaryUtil.GetListDictionary(missions[i], "reward");
				list.mission_list.Add(new DailyMissionVO(
					DictionaryUtil.GetString(missions[i], "daily_mission_id"),
					DictionaryUtil.GetString(missions[i], "daily_mission_type"),
					DictionaryUtil.GetInt(missions[i], "target_times"),
					DictionaryUtil.GetInt(missions[i], "clear_times"),
					DictionaryUtil.GetLong(missions[i], "receive_time"),
					DictionaryUtil.GetListString(missions[i], "reward_order"),
					rewards != null && rewards.Count > 0 ? ItemBoxProxy.DeserializeReward(rewards[0], 1) : null));
			}
			SVO.dailyMission_list = list;
		});
	}

	/// <summary>
	/// ミッション1つの報酬を受け取る。受け取った報酬はSVO.dailyMission_rewardに入る。
	/// </summary>
	public static void DailyMissionReceiveRewardCall(string a_daily_mission_id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("daily_mission_id", a_daily_mission_id);
		Call(DailyMissionReceiveProxy, "DailyMissionReceive", parameters, (response) =>
		{
			SVO.dailyMission_reward = DeserializeReward(response);
		});
	}

	/// <summary>
	/// 受け取れるミッションの報酬をまとめて受け取る
	/// </summary>
	public static void DailyMissionReceiveAllRewardCall(List<string> a_daily_mission_ids)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// The key is the same as in the single call, but the value is the whole ID list.
		parameters.Add("daily_mission_id", a_daily_mission_ids);
		Call(DailyMissionReceiveAllProxy, "DailyMissionReceiveAll", parameters, (response) =>
		{
			SVO.dailyMission_reward = DeserializeReward(response);
		});
	}

	private static DailyMissionRewardVO DeserializeReward(Dictionary<string, object> a_response)
	{
		// User data is synced from the response before the reward object is built.
		ItemBoxProxy.SyncUserdataFromReward(a_response);
		List<Dictionary<string, object>> rewards = BaseProxy.List(a_response, "reward");
		// The first reward entry is deserialized with the total entry count as its second
		// argument, and the raw list is kept alongside it. An empty list gives null for the first
		// part.
		return new DailyMissionRewardVO(
			DictionaryUtil.GetListString(a_response, "reward_order"),
			rewards.Count > 0 ? ItemBoxProxy.DeserializeReward(rewards[0], rewards.Count) : null,
			rewards);
	}
}
