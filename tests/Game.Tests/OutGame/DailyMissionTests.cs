using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class DailyMissionTests
	{
		[Fact]
		public void TheListOffersOnlyClearedUnreceivedMissionsAndAReceiveKeepsItsRewards()
		{
			ServerAnswer.Setup();
			// a reward's title is read from the item master, loaded by then
			ServerAnswer.Master("item_mast_VOs", """[{"item_id":"i01","name":"Key"}]""", item_mast_Proxy.mfLoadAsync, item_mast_Proxy.mfIsLoadFinish);
			DailyMissionProxy.DailyMissionListCall();
			ServerAnswer.Send(DailyMissionProxy.DailyMissionListProxy, """
				{"to_time":1700000000,"daily_mission":[
				{"daily_mission_id":"dm1","daily_mission_type":"main","target_times":3,"clear_times":3,"receive_time":0},
				{"daily_mission_id":"dm2","daily_mission_type":"coop","target_times":2,"clear_times":1,"receive_time":0},
				{"daily_mission_id":"dm3","daily_mission_type":"gft","target_times":1,"clear_times":1,"receive_time":1699990000}]}
				""");

			Assert.Equal(new[] { "dm1" }, SVO.dailyMission_list.GetCleardMissionIdList());
			Assert.Equal(eDailyMissionContentClearState.RECEIVED, SVO.dailyMission_list.mission_list[2].clear_state);

			DailyMissionProxy.DailyMissionReceiveRewardCall("dm1");
			ServerAnswer.Send(DailyMissionProxy.DailyMissionReceiveProxy, """
				{"reward_order":["gold_coin"],"reward":[{"reward_type":"gold_coin","cnt":50}]}
				""");

			Assert.Equal(new[] { "gold_coin" }, SVO.dailyMission_reward.reward_order);
			Assert.Single(SVO.dailyMission_reward.reward_List);
		}
	}
}
