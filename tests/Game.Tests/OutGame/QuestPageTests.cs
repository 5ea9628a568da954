using System;
using System.IO;
using System.Linq;
using BattleDefineStart;
using Game.Tests.Battle;
using UnityEngine;
using UnityEngine.StandIn;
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

		/// <summary>
		/// The quest page's main chapter shows no reset button, and a quest's info dialog closes by its close button; then, by taps,
		/// an E1 event from the event category's list: its chapter page (its chapters but the last, the boss's; no reset button)
		/// posts QuestEventRewardList, opens its two-page help the first time (closed from its last page), its reward list lists
		/// the event point rewards, its boss list refuses its quest for want of keys, and its mission button goes to SQ_DailyMission.
		/// </summary>
		[Fact]
		public void AnE1EventShowsItsChaptersHelpRewardsAndBossesAndItsMissionButtonLeadsToTheMissions()
		{
			string data = ScreenRun.Start();
			try
			{
				var answers = Event(data, E1, (QuestProxy.m_EventRewardListCall, """
					{"total_event_point":5,"event_point_reward":[{"event_point":10,"reward":[{"reward_type":"gold_coin","cnt":1}]},{"event_point":20,"reward":[{"reward_type":"silver_coin","cnt":2}]}]}
					"""));
				Assert.Equal(new[] { "0%" }, Chapters());
				Assert.True(ScreenRun.Tap("m_ChapterButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.Tap(Active<QuestLineCtrl>()[0], "m_InfoButtonCtrl"));
				QuestInfoDialogCtrl info = null;
				ScreenRun.RunUntil(() => (info = UnityEngine.Object.FindObjectOfType<QuestInfoDialogCtrl>()) != null && info.IsOpen());
				Assert.True(ScreenRun.Tap(info, "m_CloseButton"));
				ScreenRun.RunUntil(() => info.IsClose());
				Assert.True(info.IsClose());
				Assert.True(ScreenRun.Tap("m_ReturnButton"));
				ScreenRun.RunUntil(PageLoop, answers);

				TapEvent(answers);
				Assert.Equal("ev12", QuestProxy.m_EventRewardListCall.m_APIProxy.m_param["event_id"]);
				Assert.Equal(new[] { "0%", "0%" }, Chapters());
				// The help opened by itself shows its close button on its last page, a marker a page.
				QuestEventHelpCtrl help = Active<QuestEventHelpCtrl>().Single();
				Assert.True(ScreenRun.Tap(help, "m_ButtonNext"));
				Engine.RunFrames(30);
				Assert.Equal(new[] { "m_InActiveSprite", "m_ActiveSprite" }, help.GetComponentsInChildren<Pointer>().Select(p => p.GetComponentInChildren<UnityEngine.UI.Image>().sprite.name));
				Assert.True(ScreenRun.Tap(help, "m_CloseButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.False(help.gameObject.activeSelf);
				Assert.True(ScreenRun.Tap("m_RewardListButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.Equal(2, Active<QuestEventRewardCtrl>().Length);
				Assert.True(ScreenRun.Tap("m_ReturnButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				// The boss list's quest takes two keys (i01), of which the player holds none: its start is refused.
				Assert.True(ScreenRun.Tap("m_BossQuestButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				BattleResultTests.Tap<QuestLineCtrl>("0");
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.False(QuestProxy.m_QuestStart.m_call);
				Assert.True(ScreenRun.Tap("m_ReturnButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.Tap("m_ToMissionPageButton"));
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_DailyMission", answers);
				string error = ScreenRun.Errors();

				Assert.Equal("SQ_DailyMission", Launcher.ActiveScene);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>The E1 event's exchange button (its menu's delivery page, the event having no gacha) goes to the shop's exchange view.</summary>
		[Fact]
		public void AnEventsExchangeButtonLeadsToTheShop()
		{
			string data = ScreenRun.Start();
			try
			{
				var answers = Event(data, E1, (QuestProxy.m_EventRewardListCall, """{"total_event_point":0,"event_point_reward":[]}"""));
				ShopPurchaseTests.Backgrounds(data);
				ShopPurchaseTests.Exchange(data);
				TapEvent(answers);
				Assert.True(ScreenRun.Tap(Active<QuestEventHelpCtrl>().Single(), "m_ButtonNext"));
				Engine.RunFrames(30);
				Assert.True(ScreenRun.Tap(Active<QuestEventHelpCtrl>().Single(), "m_CloseButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(TapDelivery());
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_Shop", answers);
				ScreenRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<SQ_ShopCtrl>()?.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP,
					ShopPurchaseTests.Answers().Concat(ShopPurchaseTests.ExchangeAnswers).ToArray());
				string error = ScreenRun.Errors();

				Assert.True(Active<Shop_ExchangeItemListCtrl>().Length == 1, "mode " + UnityEngine.Object.FindObjectOfType<SQ_ShopCtrl>()?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				SVO.m_TransformShopToExchange = false;
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// An E6 event's two rooms (each with its reset button): its sortie history lists the
		/// first room's quest, a room's reset posts ContinuousBattleResetStatus for it after its question, and a room's quest opens the
		/// room's own party (PartyList's party 10), which refuses a sortie with no leader; Rei picked as its leader, the sortie posts
		/// PartySetParty and then QuestStart.
		/// </summary>
		[Fact]
		public void AnE6EventsRoomsShowTheirHistoryResetAndSortieWithTheirOwnParty()
		{
			string data = ScreenRun.Start();
			try
			{
				var answers = Event(data, """
					{"event_id":"ev16","event_type":"E6","from_time":0,"to_time":4102444800000,"help_image_urls":["HELP1.png"],
					 "chapter":[{"chapter_id":"r11","chapter_no":1,"from_time":0,"to_time":4102444800000,"quest":[{"quest_id":"q021","difficulty":1,"rarity":1}]},
						{"chapter_id":"r12","chapter_no":2,"from_time":0,"to_time":4102444800000,"quest":[{"quest_id":"q022","difficulty":1,"rarity":1}]}]}
					""", (QuestProxy.m_ContinuousBattleStatus, """{"locked_accessory":[],"last_party":{"r11":{"r11-q021":["c00001","c00011",""]}},"clear_party":{}}"""),
					(QuestProxy.m_ContinuousBattleResetStatus, """{"locked_accessory":[],"last_party":{},"clear_party":{}}"""),
					// The room's party (party 10, the first of the room's list) is empty.
					(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":10},{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""),
					(PartyProxy.m_SetParty, "{}"));
				TapEvent(answers);
				Assert.Equal(new[] { "0% reset", "0% reset" }, Chapters());
				Assert.True(ScreenRun.Tap(Active<QuestEventHelpCtrl>().Single(), "m_CloseButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(TapDelivery());
				ScreenRun.RunUntil(PageLoop, answers);
				SortieHistoryDialogCtrl history = UnityEngine.Object.FindObjectOfType<SortieHistoryDialogCtrl>();
				Assert.Equal(new[] { "Hall" }, Active<SortieHistoryContentCtrl>().Select(c => c.GetComponentsInChildren<UnityEngine.UI.Text>().First().text));
				Assert.Equal(new[] { true, true, false }, history.transform.Cast<Transform>().Where(t => t.name == "m_AreaButtons").Select(t => t.gameObject.activeSelf));
				Assert.True(ScreenRun.Tap(history, "m_CloseButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.Tap(Active<QuestChapterCtrl>()[0], "m_ResetButton"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.Equal("r11", QuestProxy.m_ContinuousBattleResetStatus.m_APIProxy.m_param["chapter_id"]);

				Assert.True(ScreenRun.Tap(Active<QuestChapterCtrl>()[0], "m_ChapterButton"));
				ScreenRun.RunUntil(PageLoop, answers);
				BattleResultTests.Tap<QuestLineCtrl>("0");
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.Tap("m_SortieButton"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.False(PartyProxy.m_SetParty.m_call || QuestProxy.m_QuestStart.m_call);
				Assert.True(ScreenRun.Tap(Active<QuestPartyCharaCtrl>()[0], "m_CharaSelectButtonCtrl"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.TapListRow("c00021"));
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.Tap("m_SortieButton"));
				ScreenRun.RunUntil(() => QuestProxy.m_QuestStart.m_call, answers);
				string error = ScreenRun.Errors();

				Assert.Equal((10L, "g003"), (Convert.ToInt64(PartyProxy.m_SetParty.m_APIProxy.m_param["party_no"]), PartyProxy.m_SetParty.m_APIProxy.m_param["leader_chara_group_id"]));
				Assert.Equal(("r11", "q021"), (QuestProxy.m_QuestStart.m_APIProxy.m_param["chapter_id"], QuestProxy.m_QuestStart.m_APIProxy.m_param["quest_id"]));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The boost bought from a quest's party (the quest and a helper picked): its button lists the gold shop's boost for silver and for
		/// gold (GoldShopList); silver asked and answered no posts nothing and lists them again, answered yes posts GoldShopExpBoost for
		/// silver, whose answer (the coins left, three boosts) the page takes back at its input loop.
		/// </summary>
		[Fact]
		public void TheBoostIsBoughtForSilverAfterItsQuestion()
		{
			string data = ScreenRun.Start();
			try
			{
				BattleResultTests.Give(data, BattleResultTests.Stage());
				BattleResultTests.OpenQuest("0", BattleResultTests.s_Answers);
				BattleResultTests.Tap<QuestHelperCtrl>("1");
				ScreenRun.RunUntil(PageLoop, BattleResultTests.s_Answers);
				var shop = new[] { ("GoldShopList", """{"goldshop":[{"category":"continuegame","gold_coin":10,"silver_coin":100},{"category":"expboost","gold_coin":20,"silver_coin":150,"apply_num":3}]}"""),
					("GoldShopExpBoost", """{"gold_coin_after":5,"silver_coin_after":150,"exp_boost":{"curr":3,"max":3}}""") };
				Func<bool> listed = () => UnityEngine.Object.FindObjectOfType<QuestBoostRecoverDialogCtrl>()?.IsOpen() == true;
				Assert.True(ScreenRun.Tap("m_BuyBoostButton"));
				ScreenRun.RunUntil(listed, shop);
				Assert.Equal(2, Active<QuestBoostRecoverContentCtrl>().Length);

				Assert.True(ScreenRun.Tap(Active<QuestBoostRecoverContentCtrl>()[0], "m_ButtonContent"));
				Assert.True(ScreenRun.DialogButton(false));
				ScreenRun.RunUntil(listed, shop);
				Assert.Null(GameObject.Find("GoldShopExpBoostAPIProxy"));
				Assert.True(ScreenRun.Tap(Active<QuestBoostRecoverContentCtrl>()[0], "m_ButtonContent"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => GameObject.Find("GoldShopExpBoostAPIProxy") != null, shop);
				Assert.Equal("silver_coin", GameObject.Find("GoldShopExpBoostAPIProxy").GetComponent<APIProxy>().m_param["coin_type"]);
				ScreenRun.RunUntil(PageLoop, shop);
				string error = ScreenRun.Errors();
				Assert.True(PageLoop(), "no input loop; errors:\n" + error);
				Assert.Equal((150, 3), (SVO.user_data.silver_coin, SVO.user_data.exp_boost.curr));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The main story in two parts (part 2 listed first): the page opens on its part list; part 2 tapped shows its two chapters,
		/// the return goes back to the parts, and part 1 tapped shows its one chapter.
		/// </summary>
		[Fact]
		public void EachPartShowsItsChaptersAfterAReturnToTheParts()
		{
			string data = ScreenRun.Start();
			try
			{
				BattleResultTests.Give(data, BattleResultTests.Stage());
				var answers = BattleResultTests.s_Answers.Where(a => a.Item1 != QuestProxy.m_List).Append((QuestProxy.m_List, """
					{"challengeable_level":1,"main":[{"part_no":1,"chapter":[{"chapter_id":"ch001","quest":[{"quest_id":"q001","difficulty":1,"rarity":1}]}]},
						{"part_no":2,"chapter":[{"chapter_id":"c21","quest":[{"quest_id":"q003","difficulty":1,"rarity":1}]},{"chapter_id":"c22","quest":[{"quest_id":"q004","difficulty":1,"rarity":1}]}]}],"event":[]}
					""")).ToArray();
				ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
				ScreenRun.RunUntil(PageLoop, answers);
				foreach (var (part, chapters) in new[] { ("0", 2), ("1", 1) })
				{
					Assert.True(ScreenRun.Tap(Active<QuestPartCtrl>().First(p => p.name == part), "m_ButtonCtrl"));
					ScreenRun.RunUntil(PageLoop, answers);
					Assert.Equal((true, chapters), (PageLoop(), Active<QuestChapterCtrl>().Length));
					Assert.True(ScreenRun.Tap("m_ReturnButton"));
					ScreenRun.RunUntil(PageLoop, answers);
				}
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Chapter ch001's second quest (Hill) for normal charas only (limit type 1): its party's leader Kiyo is one (t1, sort id
		/// CH01) and Jin not (t3, CH03), so the sortie asks to go without him; asked yes, it posts QuestStart with Kiyo alone.
		/// </summary>
		[Fact]
		public void AQuestForNormalCharasAsksToGoWithoutTheOthersAndStarts()
		{
			string data = ScreenRun.Start();
			try
			{
				// The quest table given before Give's, which is then not read (a table is read once).
				ServerAnswer.Master("battle_quest_mast_VOs", """
					[{"chapter_id":"ch001","quest_id":"q001","quest_name":"Field","battle_type":"normal"},
					 {"chapter_id":"ch001","quest_id":"q002","quest_name":"Hill","battle_type":"normal","limit_chara_type_group":1}]
					""", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
				BattleResultTests.Give(data, BattleResultTests.Stage());
				BattleResultTests.OpenQuest("1", BattleResultTests.s_Answers);
				Assert.True(ScreenRun.Tap("m_SortieButton"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => QuestProxy.m_QuestStart.m_call);
				string error = ScreenRun.Errors();

				Assert.True(QuestProxy.m_QuestStart.m_call, "no QuestStart; scene " + Launcher.ActiveScene + "; errors:\n" + error);
				Assert.Equal(("q002", "c00001", null), (SVO.battle_quest.quest_id, SVO.battle_party.leader_chara_id, SVO.battle_party.sub1_chara_id));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// An E1 event (ev12) of three chapters, the last its boss's; the first holds a boss quest (free) that takes two keys (i01).
		/// </summary>
		const string E1 = """
			{"event_id":"ev12","event_type":"E1","from_time":0,"to_time":4102444800000,"help_image_urls":["HELP1.png","HELP2.png"],
			 "chapter":[{"chapter_id":"e11","chapter_no":1,"from_time":0,"to_time":4102444800000,"quest":[{"quest_id":"q011","difficulty":1,"rarity":1},
					{"quest_id":"q014","quest_type":"free","difficulty":1,"rarity":1,"consume_item_id":"i01","consume_item_cnt":2}]},
				{"chapter_id":"e12","chapter_no":2,"from_time":0,"to_time":4102444800000,"quest":[{"quest_id":"q012","difficulty":1,"rarity":1}]},
				{"chapter_id":"e13","chapter_no":3,"from_time":0,"to_time":4102444800000,"quest":[{"quest_id":"q013","difficulty":1,"rarity":1}]}]}
			""";

		/// <summary>
		/// The quest page opened (as BattleResultTests gives it) to its input loop, its quest list holding main chapter ch001 and
		/// the event given (its help pictures h1.png and h2.png served from the data folder), answered as BattleResultTests answers
		/// but for <paramref name="more"/> (and QuestStart, left unanswered): the answers.
		/// </summary>
		static (BaseProxy, string)[] Event(string data, string ev, params (BaseProxy, string)[] more)
		{
			BattleResultTests.Give(data, BattleResultTests.Stage());
			File.WriteAllText(Path.Combine(data, "h1.png"), string.Empty);
			File.WriteAllText(Path.Combine(data, "h2.png"), string.Empty);
			var answers = BattleResultTests.s_Answers.Where(a => a.Item1 != QuestProxy.m_QuestStart && a.Item1 != QuestProxy.m_List && !more.Any(m => m.Item1 == a.Item1)).Concat(more).Append((QuestProxy.m_List,
				"""{"challengeable_level":1,"main":[{"part_no":1,"chapter":[{"chapter_id":"ch001","quest":[{"quest_id":"q002","difficulty":1,"rarity":1}]}]}],"event":[""" + ev.Replace("HELP", new Uri(data).AbsoluteUri + "/h") + "]}")).ToArray();
			ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
			ScreenRun.RunUntil(PageLoop, answers);
			return answers;
		}

		/// <summary>Taps the event category and then its one event.</summary>
		static void TapEvent((BaseProxy, string)[] answers)
		{
			Transform events = UnityEngine.Object.FindObjectOfType<QuestCategoryButtonListCtrl>().transform.Cast<Transform>()
				.Where(t => t.name == "m_CategoryButtons").ElementAt((int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT);
			Assert.True(ScreenRun.Tap(events, events.name));
			ScreenRun.RunUntil(PageLoop, answers);
			Assert.True(ScreenRun.Tap(Active<QuestChapterCtrl>().Single(), "m_ChapterButton"));
			ScreenRun.RunUntil(PageLoop, answers);
		}

		static bool PageLoop() => UnityEngine.Object.FindObjectOfType<SQ_QuestPageCtrl>() is { m_Mode: SQ_QuestPageCtrl.MODE.CLICK_LOOP };

		/// <summary>Taps the event menu's button to its delivery page (below the menu's part of the same name).</summary>
		static bool TapDelivery()
		{
			Engine.RunFrame();
			return UnityEngine.EventSystems.StandInInput.Tap(UnityEngine.Object.FindObjectOfType<MenuButtonParent>().transform.Find("m_DeliveryPageButton").gameObject);
		}

		/// <summary>The chapter rows shown: each one's clear rate, and "reset" where its reset button shows.</summary>
		static string[] Chapters() => Active<QuestChapterCtrl>().Select(c => c.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "m_ClearRateText").text + (c.transform.Find("m_ResetButton").gameObject.activeSelf ? " reset" : "")).ToArray();

		static T[] Active<T>() where T : Component =>
			UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => c.gameObject.activeInHierarchy).OrderBy(r => r.name).ToArray();
	}
}
