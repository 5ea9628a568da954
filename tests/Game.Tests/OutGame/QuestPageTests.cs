using System;
using System.Linq;
using BattleDefineStart;
using Game.Tests.Battle;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class QuestPageTests
	{
		/// <summary>
		/// A co-op quest from the quest page's co-op category, by taps only: the category, the chara list's order switch, the chara to take (Kiyo), the co-op
		/// event's quest and the sortie, started alone. The page finds no room, makes one through the Photon stand-in, posts
		/// CoopQuestStart for it and CoopQuestReady for the quest started, and the co-op battle loads (its tip loading with
		/// the other players' two slots) to its battle loop and, its wave holding no enemy, on to its result and back to the page.
		/// </summary>
		[Fact]
		public void ACoopQuestFromItsCategoryIsPlayedThroughPhotonToItsResultAndBackToThePage()
		{
			string data = ScreenRun.Start();
			try
			{
				BattleResultTests.Give(data, BattleResultTests.Stage());
				ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
				SQ_QuestPageCtrl page = null;
				Func<bool> clickLoop = () => (page = UnityEngine.Object.FindObjectOfType<SQ_QuestPageCtrl>()) != null && page.m_Mode == SQ_QuestPageCtrl.MODE.CLICK_LOOP;
				ScreenRun.RunUntil(clickLoop, BattleResultTests.s_Answers);
				Transform coop = UnityEngine.Object.FindObjectOfType<QuestCategoryButtonListCtrl>().transform.Cast<Transform>()
					.Where(t => t.name == "m_CategoryButtons").ElementAt((int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP);
				Assert.True(ScreenRun.Tap(coop, coop.name));
				ScreenRun.RunUntil(clickLoop, BattleResultTests.s_Answers);
				// The list's order switch reverses it, as on the other chara lists.
				string[] rows = ScreenRun.ListRows();
				Assert.True(ScreenRun.Tap("m_DescendingSwitchButton"));
				Assert.Equal(rows.Reverse(), ScreenRun.ListRows());
				Assert.True(ScreenRun.TapListRow("c00001"));
				ScreenRun.RunUntil(clickLoop, BattleResultTests.s_Answers);
				BattleResultTests.Tap<QuestLineCtrl>("0");
				ScreenRun.RunUntil(clickLoop, BattleResultTests.s_Answers);
				Assert.True(ScreenRun.Tap("m_SortieButton"));
				// Alone in the room: the dialog asks whether to start anyway (its yes).
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP, BattleResultTests.s_Answers);
				string error = ScreenRun.Errors();

				Assert.True(SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP && SQ_BattleCtrl.Instance.IsCoop,
					"battle " + SQ_BattleCtrl.Instance?.m_Mode + ", page " + page?.m_Mode + "; errors:\n" + error);
				Assert.Equal(7L, Convert.ToInt64(CoopQuestProxy.m_CoopQuestStart.m_APIProxy.m_param["room_no"]));
				Assert.Equal(9L, Convert.ToInt64(CoopQuestProxy.m_CoopQuestReady.m_APIProxy.m_param["coop_quest_no"]));
				Assert.True(error.Length == 0, error);

				// The battle runs on to the result (its last frame's null references let through, as in BattleResultTests), which
				// posts CoopQuestResult (no solo QuestResult, left unanswered here), plays the MVP's cut-in, closed on its button,
				// shows the rewards, and Next brings the quest page back.
				var answers = BattleResultTests.s_Answers.Where(a => a.Item1 != QuestProxy.m_QuestRegister).ToArray();
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult", answers);
				BattleResultTests.LastFrameErrorsOnly();
				ScreenRun.KeepLog();
				CharaMvpCutinCtrl mvp = null;
				ScreenRun.RunUntil(() => (mvp = UnityEngine.Object.FindObjectOfType<CharaMvpCutinCtrl>()) != null && mvp.IsOpen(), answers);
				if (mvp == null || !mvp.IsOpen())
					Assert.Fail("no MVP cut-in; errors:\n" + ScreenRun.Errors());
				// The other players' slots (no exp table) show no exp.
				Assert.Equal(new[] { "+10" }, UnityEngine.Object.FindObjectsOfType(typeof(QuestResultCharacterInfoCtrl)).Cast<Component>()
					.Select(c => c.transform.Find("m_ExpText")).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<UnityEngine.UI.Text>().text));
				Assert.True(ScreenRun.Tap(mvp, "m_DecisionButton"));
				ScreenRun.RunUntil(() => GameObject.Find("nextButton") != null, answers);
				Assert.Equal(9L, Convert.ToInt64(CoopQuestProxy.m_CoopQuestRegister.m_APIProxy.m_param["coop_quest_no"]));
				Assert.False(QuestProxy.m_QuestRegister.m_call);
				Assert.Contains("gold_coin", UnityEngine.Object.FindObjectsOfType(typeof(DropItemCtrl)).Cast<DropItemCtrl>().Where(d => d.IsOpen()).Select(d => d.DisplayRewardBase.reward_type));
				Assert.True(ScreenRun.Tap("nextButton"));
				ScreenRun.RunUntil(clickLoop, answers);
				error = ScreenRun.Errors();
				Assert.True(page != null && page.m_Mode == SQ_QuestPageCtrl.MODE.CLICK_LOOP, "page " + page?.m_Mode + ", scene " + Launcher.ActiveScene + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}
	}
}
