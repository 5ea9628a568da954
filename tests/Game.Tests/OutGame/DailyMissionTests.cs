using System.Linq;
using BattleDefineStart;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class DailyMissionTests
	{
		/// <summary>
		/// The daily missions opened from the menu list the day's missions; a cleared one's button posts its receive and the
		/// row shows it received; a mission not yet cleared leads to the screen where it is played (main: the quest page).
		/// </summary>
		[Fact]
		public void AClearedMissionIsReceivedAndOneNotYetClearedLeadsToItsScreen()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ServerAnswer.Master("daily_mission_mast_VOs", """
					[{"daily_mission_id":"dm1","daily_mission_type":"gft","mission_name":"Gift","complete_cinditon":"Give a gift","times":1,"clear_item_info":"I:i01:1"},
					 {"daily_mission_id":"dm2","daily_mission_type":"main","mission_name":"Quest","complete_cinditon":"Clear 3 quests","times":3,"clear_item_info":"I:i01:1"}]
					""", daily_mission_mast_proxy.mfLoadAsync, daily_mission_mast_proxy.mfIsLoadFinish);
				ScreenRun.Open(SQManager.SQ.DAILY_MISSION);
				// In its input loop (its click lock's image off), the cleared mission's button posts its receive.
				cDailyMissionContentCtrl[] rows = null;
				ScreenRun.RunUntil(() => (rows = Rows()).Length == 2 && Unlocked(),
					(DailyMissionProxy.DailyMissionListProxy, """
						{"to_time":4102444800,"daily_mission":[
						{"daily_mission_id":"dm1","daily_mission_type":"gft","target_times":1,"clear_times":1,"receive_time":0,"reward":[{"reward_type":"gold_coin","cnt":50}]},
						{"daily_mission_id":"dm2","daily_mission_type":"main","target_times":3,"clear_times":1,"receive_time":0,"reward":[{"reward_type":"silver_coin","cnt":5}]}]}
						"""),
					(AchievementProxy.AchievementListProxy, """{"achievement":[]}"""),
					(AchievementProxy.EventAchievementListProxy, """{"event_achievement":[]}"""));
				bool tapped = rows.Length == 2 && ScreenRun.Tap(rows[0], "m_ButtonCtrl");
				ScreenRun.RunUntil(() => DailyMissionProxy.DailyMissionReceiveProxy.m_call);
				string error = ScreenRun.Errors();
				Assert.True(tapped && DailyMissionProxy.DailyMissionReceiveProxy.m_call, "no receive posted; rows " + rows.Length + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "dm1", "dm2" }, rows.Select(r => r.ThisMissionVO.daily_mission_id));
				Assert.Equal("dm1", DailyMissionProxy.DailyMissionReceiveProxy.m_APIProxy.m_param["daily_mission_id"]);

				// The reward dialog's close button, once it is open and the screen unlocked, shows the row received; then the
				// mission not yet cleared leads to the quest page.
				ScreenRun.KeepLog();
				ServerAnswer.Send(DailyMissionProxy.DailyMissionReceiveProxy, """{"reward_order":["gold_coin"],"reward":[{"reward_type":"gold_coin","cnt":50}]}""");
				cDailyMissionRewardDialogCtrl reward = null;
				ScreenRun.RunUntil(() => (reward = Object.FindObjectOfType<cDailyMissionRewardDialogCtrl>())?.IsOpen() == true && Unlocked());
				Assert.True(ScreenRun.Tap(reward, "m_CancellButton"));
				ScreenRun.RunUntil(() => rows[0].ThisMissionVO.clear_state == eDailyMissionContentClearState.RECEIVED && Unlocked());
				Assert.Equal(eDailyMissionContentClearState.RECEIVED, rows[0].ThisMissionVO.clear_state);
				Assert.True(ScreenRun.Tap(rows[1], "m_ButtonCtrl"));
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestPage");
				error = ScreenRun.Errors();
				Assert.Equal("SQ_QuestPage", Launcher.ActiveScene);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>The screen's click lock is open (its image, which blocks touches while a step runs, off).</summary>
		static bool Unlocked() => Object.FindObjectOfType<SQ_DailyMissionCtrl>()?.transform.Find("m_ClickLockImage")?.gameObject.activeSelf == false;

		static cDailyMissionContentCtrl[] Rows() =>
			Object.FindObjectsOfType(typeof(cDailyMissionContentCtrl)).Cast<cDailyMissionContentCtrl>().Where(r => !string.IsNullOrEmpty(r.ThisMissionVO?.daily_mission_id)).OrderBy(r => r.ThisMissionVO.daily_mission_id).ToArray();
	}
}
