using System.Collections.Generic;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class MyPageTests
	{
		[Fact]
		public void AfterTheDailyLoginMyPageReadsItsAnswerAndWaitsForATap()
		{
			// The first visit of the day goes through SQ_LoginBonus (no sheet today), which then opens my page.
			string data = Open();
			try
			{
				ScreenRun.RunUntil(InClickLoop, Answers("{}"));
				string error = ScreenRun.Errors();

				SQ_MyPageCtrl myPage = Object.FindObjectOfType<SQ_MyPageCtrl>();
				Assert.True(myPage?.m_Mode == SQ_MyPageCtrl.MODE.CLICK_LOOP, "mode " + myPage?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal("b.png", SVO.mypageDataVo.bannerDatas[0].image_path);
				Assert.Equal("hello", SVO.mypageDataVo.marqueeDatas[0].message);
				Assert.Equal("e1", SVO.mypageDataVo.UnReadOpeningEventDatas[0].event_id);
				Assert.Equal("sale", SVO.m_ShopBannerList[0].text);
				Assert.Equal(2, SVO.m_NewsCnt);
				Assert.Equal(3, SVO.m_AchievementNotReceiveCnt);
				Assert.True(SVO.m_AwakeNotificationFlag);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void TheDaysLoginBonusSheetAndItsNextSheetAreTappedThroughToMyPage()
		{
			// Day 2 of a sheet of three days' rewards (the day's 500 copper coins given); the next sheet holds one.
			string data = Open();
			try
			{
				var answers = Answers("""
					{"login_bonus":{"sheet_id":"s1","progress":"day2","item_info_day1":[{"reward_type":"gold_coin","cnt":3}],
					 "item_info_day2":[{"reward_type":"copper_coin","cnt":500}],"item_info_day3":[{"reward_type":"silver_coin","cnt":20}],
					 "next_sheet":{"sheet_id":"s2","item_info_day1":[{"reward_type":"gold_coin","cnt":10}]}},"copper_coin_after":1500}
					""");
				SQ_LoginBonusCtrl bonus = null;
				ScreenRun.RunUntil(() => (bonus = Object.FindObjectOfType<SQ_LoginBonusCtrl>())?.mode == SQ_LoginBonusBase.MODE.MESSAGE_LOOP, answers);
				string sheet = Sheet();
				// The first tap ends the typing of the message, the second closes the sheet and shows the next.
				bool tapped = TapSheet(bonus) && TapSheet(bonus);
				ScreenRun.RunUntil(() => bonus.mode == SQ_LoginBonusBase.MODE.MESSAGE_LOOP && Sheet() != sheet);
				string next = Sheet();
				tapped &= TapSheet(bonus) && TapSheet(bonus);
				ScreenRun.RunUntil(InClickLoop, answers);
				string error = ScreenRun.Errors();

				// Day 1 is stamped as taken; day 2 is the day's reward; then the next sheet, none stamped.
				Assert.Equal("First: 1 x3 stamped, 2 x500, 3 x20", sheet);
				Assert.Equal(1500, SVO.user_data.copper_coin);
				Assert.Equal("Second: 1 x10", next);
				Assert.True(tapped && InClickLoop(), "not at my page; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void TheShopBannerOpensTheShopAfterAnExchangeVisitAndMyPageShowsAgainOnTheReturn()
		{
			// The common menu's exchange entry opens the exchange view; its return shows my page again, which greets with a line
			// of the favourite's trust; then the banner of type 10 opens the shop's top.
			string data = Open();
			try
			{
				ShopPurchaseTests.Exchange(data);
				ScreenRun.RunUntil(InClickLoop, Answers("{}"));
				// The menu's buttons as the data load wires them before my page.
				SA.m_CommonMenuCtrl.Init();
				Assert.True(ScreenRun.Tap("m_MenuButton"));
				Assert.True(ScreenRun.Tap(SA.m_CommonMenuCtrl, "m_ExchangeButton"));
				SQ_ShopCtrl shop = null;
				ScreenRun.RunUntil(() => (shop = Object.FindObjectOfType<SQ_ShopCtrl>())?.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP, ShopPurchaseTests.Answers().Concat(ShopPurchaseTests.ExchangeAnswers).ToArray());
				Assert.True(shop?.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP, "mode " + shop?.m_Mode);
				Assert.True(ScreenRun.Tap("m_ReturnButton"));
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_MyPage" && InClickLoop(), Answers("{}"));
				Assert.True(InClickLoop());
				Assert.StartsWith("Trust", Object.FindObjectOfType<CharacterViewMessageCtrl>().GetComponentInChildren<Text>().text);

				MyPageBannerContent banner = Object.FindObjectsOfType(typeof(MyPageBannerContent)).Cast<MyPageBannerContent>().First(b => b.GetMoveType() == "10");
				Assert.True(ScreenRun.Tap(banner, banner.name));
				ScreenRun.RunUntil(() => (shop = Object.FindObjectOfType<SQ_ShopCtrl>())?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, ShopPurchaseTests.Answers());
				string error = ScreenRun.Errors();
				Assert.True(shop?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP && !SVO.m_TransformShopToExchange, "mode " + shop?.m_Mode + "; errors:\n" + error);
				Assert.True(Object.FindObjectOfType<ShopTopCtrl>().gameObject.activeInHierarchy);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				SVO.m_TransformShopToExchange = false;
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void TheComebackParallelDayAndCampaignSheetsAreTappedThroughToMyPage()
		{
			// Comeback rewards first (the campaign panel's icons, the coins'), then a parallel sheet (Side), day 1 of the first sheet and its
			// campaign's extra reward; each sheet tapped through.
			string data = Open();
			try
			{
				var answers = Answers("""
					{"login_bonus":{"sheet_id":"s1","progress":"day1","item_info_day1":[{"reward_type":"copper_coin","cnt":500}],"add_reward":[{"reward_type":"gold_coin","cnt":5}],
					 "comeback_bonus":[{"reward_type":"silver_coin","cnt":30},{"reward_type":"gold_coin","cnt":2},{"reward_type":"copper_coin","cnt":100}]},
					 "parallel_login_bonus":[{"sheet_id":"s3","progress":"day1","item_info_day1":[{"reward_type":"silver_coin","cnt":7}]}]}
					""");
				SQ_LoginBonusCtrl bonus = null;
				ScreenRun.RunUntil(() => (bonus = Object.FindObjectOfType<SQ_LoginBonusCtrl>())?.mode == SQ_LoginBonusBase.MODE.MESSAGE_LOOP, answers);
				// Each tap ends the message's typing or closes the sheet.
				var sheets = new List<string>();
				bool tapped = true;
				for (int taps = 0; tapped && !InClickLoop() && taps < 12; taps++)
				{
					if (sheets.LastOrDefault() != Sheet())
						sheets.Add(Sheet());
					tapped = TapSheet(bonus);
					ScreenRun.RunUntil(() => InClickLoop() || bonus.mode == SQ_LoginBonusBase.MODE.MESSAGE_LOOP, answers);
				}
				string error = ScreenRun.Errors();

				Assert.Equal(new[] { "LOGIN_BONUS_TITLE_COMEBACK: x100, x2, x30", "Side: 1 x7", "First: 1 x500", "Double: x5" }, sheets);
				Assert.True(tapped && InClickLoop(), "not at my page; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void TheFirstVisitsTutorialShowsItsRewardsOneAtATimeAndItsMissionGuidePostsTheNextStep()
		{
			// A player who has not begun my page's tutorial (9001 at 0): its rewards come from GetTutorialSkipReward and its next step
			// (9001/2) is posted; after the navigator's three lines each tap shows one reward, added to the coins, then the mission
			// guide's two lines lead to the mission button, which posts the step after (9001/5).
			string data = Open(newPlayer: true);
			try
			{
				var answers = Answers("{}").Append(("GetTutorialSkipReward", """{"reward":[{"reward_type":"gold_coin","cnt":10},{"reward_type":"silver_coin","cnt":50}]}"""))
					.Append(("TutorialProgress", "{}")).ToArray();
				ScreenRun.RunUntil(() => InClickLoop() && GameObject.Find("m_TutorialTouchScreenCtrl") != null, answers);
				int step = SVO.user_data.tutorial_progress[9001];
				var shown = new List<string>();
				for (int tap = 0; tap < 5; tap++)
				{
					Assert.True(ScreenRun.Tap("m_TutorialTouchScreenCtrl"));
					Engine.RunFrame();
					if (tap >= 2)
						shown.Add(string.Join(" ", SA.m_TutorialManager.TutorialRewardWindowCtrl.GetComponentsInChildren<Text>().Where(t => t.name == "m_RewardCntText").Select(t => t.text))
							+ $" {SVO.user_data.gold_coin}/{SVO.user_data.silver_coin}");
				}
				ScreenRun.RunUntil(() => InClickLoop() && GameObject.Find("m_TutorialTouchScreenCtrl") != null, answers);
				bool guided = ScreenRun.Tap("m_TutorialTouchScreenCtrl") && GameObject.Find("m_TutorialTouchScreenCtrl") == null && ScreenRun.Tap("m_MissionButtonCtrl");
				ScreenRun.RunUntil(() => SVO.user_data.tutorial_progress[9001] != 2, answers);
				string error = ScreenRun.Errors();

				Assert.Equal((2, true, 5), (step, guided, SVO.user_data.tutorial_progress[9001]));
				Assert.Equal(new[] { "x10 10/0", "x50 10/50", " 10/50" }, shown);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void ARequestProposalsStoryShowsItsRequestChoicesAndLaterBringsMyPageBackWithoutIt()
		{
			// The server proposes Jin for Wood, the Forest's second request; its story asks with the request's choices.
			string data = Open();
			try
			{
				ServerAnswer.Master("request_type_mast_VOs", """[{"request_type_id":"rt01","request_type_name":"Forest"},{"request_type_id":"rt02","request_type_name":"Sea"}]""",
					request_type_mast_Proxy.mfLoadAsync, request_type_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("request_mast_VOs", """[{"request_type_id":"rt01","request_id":"r1","request_name":"Herbs"},{"request_type_id":"rt01","request_id":"r2","request_name":"Wood"}]""",
					request_mast_Proxy.mfLoadAsync, request_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Bundle(data, "adventure_scriptdata/c00011", ("Assets/ExternalResources/Adventure_ScriptData/c00011/c00011301.txt",
					"SELECT ui_type=request\nCASE opt=1 label=YES text=\"Go\"\nCASE opt=2 label=NO text=\"Later\"\nLABEL label=YES\nEND\nLABEL label=NO\nEND\n"));
				Adventure.AdventureRunTests.CacheAdventureUI();
				var answers = Answers("{}").Select(a => a.api != "RequestProposal" ? a : (a.api, """
					{"proposal":{"request_proposal_no":5,"slot_no":1,"request_type_id":"rt01","request_id":"r2","scenario_id":"c00011301","chara":{"chara_id":"c00011","chara_group_id":"g002"}}}
					""")).ToArray();
				AdventureSelectRequestCtrl select = null;
				AdventureSelectNode[] choices = [];
				ScreenRun.RunUntil(() => (select = Object.FindObjectOfType<AdventureSelectRequestCtrl>()) != null
					&& (choices = select.GetComponentsInChildren<AdventureSelectNode>().Where(c => c.name != "m_obj_SelectCaseNode").ToArray()).Length > 0, answers);
				if (choices.Length == 0)
					Assert.Fail("no choice; errors:\n" + ScreenRun.Errors());
				Assert.Equal(new[] { "Go", "Later" }, choices.Select(c => c._txtName.text));
				Assert.Equal("Wood", select.GetComponentsInChildren<Text>().First(t => t.name == "m_RequestQuestNameText").text);
				Assert.Equal(SQ_MyPageCtrl.MODE.ADV_EVENT_LOOP, Object.FindObjectOfType<SQ_MyPageCtrl>().m_Mode);
				Assert.True(StandInInput.Tap(choices[1].gameObject));
				ScreenRun.RunUntil(InClickLoop);
				string error = ScreenRun.Errors();

				Assert.True(InClickLoop() && SVO.request_proposal == null, "mode " + Object.FindObjectOfType<SQ_MyPageCtrl>()?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The player of <see cref="ScreenRun.Player"/> (Jin the login bonus's navigator), my page's backgrounds by day and
		/// by night, the login bonus sheets' names and the shop's backgrounds (for its banner), and my page opened; a
		/// <paramref name="newPlayer"/> as ScreenRun.Player gives one.
		/// </summary>
		static string Open(bool newPlayer = false)
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data, voices: """
				[{"chara_id":"c00001","voice_id":"myPageGozenVoiceKey","message":"Morning"},{"chara_id":"c00001","voice_id":"myPageGogoVoiceKey","message":"Afternoon"},
				 {"chara_id":"c00001","voice_id":"myPageYoruVoiceKey","message":"Evening"},{"chara_id":"c00001","voice_id":"myPageShinyaVoiceKey","message":"Night"}
				""" + string.Concat(Enumerable.Range(1, 9).Select(i => $$""",{"chara_id":"c00001","voice_id":"trustLevelVoiceArray_{{i}}","message":"Trust {{i}}"}""")) + "]", consts: """{"id":"NAVI_CHARA_ID","param":"c00011"}""", newPlayer: newPlayer);
			ServerAnswer.Bundle(data, "bg/mypagebackground_hiru", ("Assets/ExternalResources/bg/mypageBackground_hiru/Adventure/mypageBackground_hiru.png", string.Empty));
			ServerAnswer.Bundle(data, "bg/mypagebackground_yoru", ("Assets/ExternalResources/bg/mypageBackground_yoru/Adventure/mypageBackground_yoru.png", string.Empty));
			foreach (string bg in new[] { "loginBonusBackgroundId", "loginBonusFrontBackgroundId" })
				ServerAnswer.Bundle(data, "bg/" + bg.ToLowerInvariant(), ("Assets/ExternalResources/bg/" + bg + "/Adventure/" + bg + ".png", string.Empty));
			ServerAnswer.Master("login_bonus_mast_VOs", """
				[{"sheet_id":"s1","bonus_name":"First","campaign_name":"Double","campaign_desc":"Twice"},{"sheet_id":"s2","bonus_name":"Second"},{"sheet_id":"s3","bonus_name":"Side"}]
				""",
				MemberProxy.mfLoadAsync, MemberProxy.mfIsLoadFinish);
			ShopPurchaseTests.Backgrounds(data);
			ScreenRun.Open(SQManager.SQ.MY_PAGE);
			return data;
		}

		static bool InClickLoop() => Object.FindObjectOfType<SQ_MyPageCtrl>()?.m_Mode == SQ_MyPageCtrl.MODE.CLICK_LOOP;

		/// <summary>Taps the login bonus's screen once it waits for a tap (its message shown, or still typing).</summary>
		static bool TapSheet(SQ_LoginBonusCtrl bonus)
		{
			ScreenRun.RunUntil(() => bonus.mode == SQ_LoginBonusBase.MODE.MESSAGE_LOOP);
			return ScreenRun.Tap("m_ScreenButton");
		}

		/// <summary>The login bonus sheet's title and each day shown: its number, its reward's count and whether it is stamped.</summary>
		static string Sheet() => Object.FindObjectOfType<LoginBonusUICtrl>().GetComponentsInChildren<Text>().First(t => t.name == "m_Title").text + ": "
			+ string.Join(", ", Object.FindObjectsOfType(typeof(LoginBonusIcon)).Cast<LoginBonusIcon>().Where(day => day.gameObject.activeInHierarchy)
				.Select(day => string.Join(" ", day.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text.Length > 0).Select(t => t.text))
					+ (day.GetComponentsInChildren<Image>().Any(i => i.name == "m_LoginBonusMark" && i.enabled) ? " stamped" : "")).Order());

		/// <summary>The answers my page's visit posts for: the login bonus's checks, its daily login, my page's.</summary>
		internal static (string api, string data)[] Answers(string dailyLogin) => new[] {
			("HalfMonthBoostSelect", """{"lastday":"19700101","limitday":"19700114"}"""), ("HalfMonthBoostUpdate", "{}"), ("HalfMonthBoostDelete", "{}"),
			("MonthLimitProductSelect", """{"buyday":"19700101"}"""), ("MonthLimitProductDelete", "{}"),
			("MitamaSelect", """{"buyday":"19700101"}"""), ("MitamaDelete", "{}"), ("DailyLogin", dailyLogin),
			("CharaList", ScreenRun.Charas),
			// An opening event without its scenario is not played.
			("Mypage", """
				{"banner":[{"image_path":"b.png","priority":2,"banner_type":"10"}],"marquee":[{"message":"hello"}],
				"unread_opening_event":[{"event_id":"e1"}],"shop_banner":[{"shop_type":1,"text":"sale"}],
				"news_cnt":2,"achievement_not_receive_cnt":3,"awake_notification_flag":true}
				"""),
			("RequestCheck", """{"slots":[]}"""), ("RequestProposal", "{}") };
	}
}
