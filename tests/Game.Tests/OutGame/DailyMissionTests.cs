using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class DailyMissionTests
	{
		/// <summary>
		/// The daily missions opened from the menu list the day's missions, no reward dialog shown; a cleared one's button posts
		/// its receive and the reward dialog's close shows the row received; a mission not yet cleared leads to the screen where
		/// it is played (main: the quest page).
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
						{"to_time":4102444800000,"daily_mission":[
						{"daily_mission_id":"dm1","daily_mission_type":"gft","target_times":1,"clear_times":1,"receive_time":0,"reward":[{"reward_type":"gold_coin","cnt":50}]},
						{"daily_mission_id":"dm2","daily_mission_type":"main","target_times":3,"clear_times":1,"receive_time":0,"reward":[{"reward_type":"silver_coin","cnt":5}]}]}
						"""),
					(AchievementProxy.AchievementListProxy, """{"achievements":[],"awards":[]}"""),
					(AchievementProxy.EventAchievementListProxy, """{"event_achievement":[]}"""));
				// No reward dialog is shown before a receive (one shown empty would close into the list's update with no row and lock it).
				cDailyMissionRewardDialogCtrl reward = Object.FindObjectOfType<cDailyMissionRewardDialogCtrl>();
				Assert.True(reward != null && reward.IsClose() && !reward.IsOpen(), "the reward dialog is shown at the start");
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
				ScreenRun.RunUntil(() => reward.IsOpen() && Unlocked());
				Assert.True(ScreenRun.Tap(reward, "m_CancellButton"));
				ScreenRun.RunUntil(() => rows[0].ThisMissionVO.clear_state == eDailyMissionContentClearState.RECEIVED && reward.IsClose() && Unlocked());
				Assert.Equal(eDailyMissionContentClearState.RECEIVED, rows[0].ThisMissionVO.clear_state);
				Assert.True(reward.IsClose() && Unlocked());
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

		/// <summary>
		/// A flick of the banner changes to the achievements, which list their rows; a row's info opens and closes, and receive-all
		/// posts the ids of those reached and not yet received (refused once by the server, the error dialog goes back to the list).
		/// </summary>
		[Fact]
		public void TheBannerFlickedTheAchievementsReceiveAll()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ServerAnswer.Master("achievement_mast_VOs", """
					[{"achievement_id":"ac1","achievement_category":"quest","level":1,"desc":"Clear a quest"},
					 {"achievement_id":"ac2","achievement_category":"gacha","level":1,"desc":"Draw twice"},
					 {"achievement_id":"ac3","achievement_category":"gift","level":1,"desc":"Give three gifts"}]
					""", achievement_mast_proxy.mfLoadAsync, achievement_mast_proxy.mfIsLoadFinish);
				ScreenRun.Open(SQManager.SQ.DAILY_MISSION);
				SQ_DailyMissionCtrl screen = null;
				ScreenRun.RunUntil(() => (screen = Object.FindObjectOfType<SQ_DailyMissionCtrl>()) != null && Unlocked(),
					(DailyMissionProxy.DailyMissionListProxy, """{"to_time":4102444800000,"daily_mission":[]}"""),
					(AchievementProxy.AchievementListProxy, """
						{"achievements":[
						{"achievement_id":"ac1","current_times":1,"times":1,"incentive":"G:100","achievement_dt":1700000000,"incentive_receive_dt":0},
						{"achievement_id":"ac2","current_times":2,"times":2,"incentive":"S:5;G:10","achievement_dt":1700000100,"incentive_receive_dt":0},
						{"achievement_id":"ac3","current_times":1,"times":3,"incentive":"G:30","achievement_dt":0,"incentive_receive_dt":0}],"awards":[]}
						"""),
					(AchievementProxy.EventAchievementListProxy, """{"event_achievement":[]}"""));
				Assert.Equal(eDailyMission_TabCategory.DAILY_MISSION, screen.CurrentTabCategory);
				Engine.RunFrame();
				GameObject banner = Object.FindObjectsOfType(typeof(cDailyMissionBannerCtrl)).Cast<cDailyMissionBannerCtrl>().First(b => b.gameObject.activeInHierarchy).gameObject;
				Assert.True(StandInInput.Drag(banner, new Vector2(-200, 0)));
				Engine.RunFrame();
				StandInInput.Release();
				ScreenRun.RunUntil(() => screen.CurrentTabCategory == eDailyMission_TabCategory.ACHIEVEMENT && Unlocked() && Achievements().Length == 3);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(eDailyMission_TabCategory.ACHIEVEMENT, screen.CurrentTabCategory);
				cDailyMissionContentCtrl[] rows = Achievements();
				Assert.Equal(new[] { "ac1", "ac2", "ac3" }, rows.Select(r => r.ThisAchievementVO.achievement_id));

				// The second's info shows its two rewards; closed, receive-all posts the two reached.
				ScreenRun.KeepLog();
				Assert.True(ScreenRun.Tap(rows[1], "m_InfoButtonCtrl"));
				cDailyMissionRewardInfoDialogCtrl info = screen.GetComponentInChildren<cDailyMissionRewardInfoDialogCtrl>();
				ScreenRun.RunUntil(() => info.IsOpen() && Unlocked());
				Assert.Equal(2, info.GetComponentsInChildren<cDailyMissionRewardInfoContentCtrl>().Length);
				Assert.True(ScreenRun.Tap(info, "m_CancellButton"));
				ScreenRun.RunUntil(() => info.IsClose() && Unlocked());
				ExcelMasterUtil.mfLoadInternalAll();
				for (int refused = 1; refused >= 0; refused--)
				{
					Assert.True(ScreenRun.Tap("m_ReceiveAllMissionButton"));
					ScreenRun.RunUntil(() => AchievementProxy.AchievementReceiveAllProxy.m_call);
					Assert.Equal(new[] { "ac1", "ac2" }, (System.Collections.Generic.List<string>)AchievementProxy.AchievementReceiveAllProxy.m_APIProxy.m_param["achievement_ids"]);
					ServerAnswer.Send(AchievementProxy.AchievementReceiveAllProxy, refused == 1 ? "errors.achievement.notreached" : """{"incentive":[{"reward_type":"gold_coin","cnt":110},{"reward_type":"silver_coin","cnt":5}],"chara_story_open":[]}""");
					if (refused == 1)
						Assert.True(ScreenRun.DialogButton());
					ScreenRun.RunUntil(Unlocked);
				}
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { true, true, false }, rows.Select(r => r.ThisAchievementVO.incentive_receive_dt != 0));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Daily missions whose time is over when their tab is flicked back to are fetched again alone: the list slides out and
		/// back in, and the achievements are not asked for again.
		/// </summary>
		[Fact]
		public void ExpiredDailyMissionsAreFetchedAgainAloneWhenTheirTabComesBack()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ScreenRun.Open(SQManager.SQ.DAILY_MISSION);
				SQ_DailyMissionCtrl screen = null;
				ScreenRun.RunUntil(() => (screen = Object.FindObjectOfType<SQ_DailyMissionCtrl>()) != null && Unlocked(),
					(DailyMissionProxy.DailyMissionListProxy, """{"to_time":1000000000000,"daily_mission":[]}"""),
					(AchievementProxy.AchievementListProxy, """{"achievements":[],"awards":[]}"""),
					(AchievementProxy.EventAchievementListProxy, """{"event_achievement":[]}"""));
				foreach (float x in new[] { -200f, 200f })
				{
					Engine.RunFrame();
					GameObject banner = Object.FindObjectsOfType(typeof(cDailyMissionBannerCtrl)).Cast<cDailyMissionBannerCtrl>().First(b => b.gameObject.activeInHierarchy).gameObject;
					Assert.True(StandInInput.Drag(banner, new Vector2(x, 0)));
					Engine.RunFrame();
					StandInInput.Release();
					ScreenRun.RunUntil(() => screen.CurrentTabCategory == (x < 0 ? eDailyMission_TabCategory.ACHIEVEMENT : eDailyMission_TabCategory.DAILY_MISSION) && Unlocked(),
						(DailyMissionProxy.DailyMissionListProxy, """{"to_time":4102444800000,"daily_mission":[]}"""));
				}
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.False(AchievementProxy.AchievementListProxy.m_call, "the achievements are asked for again");
				Assert.Equal(4102444800000, SVO.dailyMission_list.to_time);
				Assert.True(Unlocked());
				Assert.Equal(eDailyMission_TabCategory.DAILY_MISSION, screen.CurrentTabCategory);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		static cDailyMissionContentCtrl[] Achievements() =>
			Object.FindObjectsOfType(typeof(cDailyMissionContentCtrl)).Cast<cDailyMissionContentCtrl>().Where(r => r.gameObject.activeInHierarchy && !string.IsNullOrEmpty(r.ThisAchievementVO?.achievement_id)).OrderBy(r => r.ThisAchievementVO.achievement_id).ToArray();

		/// <summary>The screen's click lock is open (its image, which blocks touches while a step runs, off).</summary>
		static bool Unlocked() => Object.FindObjectOfType<SQ_DailyMissionCtrl>()?.transform.Find("m_ClickLockImage")?.gameObject.activeSelf == false;

		static cDailyMissionContentCtrl[] Rows() =>
			Object.FindObjectsOfType(typeof(cDailyMissionContentCtrl)).Cast<cDailyMissionContentCtrl>().Where(r => !string.IsNullOrEmpty(r.ThisMissionVO?.daily_mission_id)).OrderBy(r => r.ThisMissionVO.daily_mission_id).ToArray();
	}
}
