using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class MyPageTests
	{
		[Fact]
		public void AfterTheDailyLoginMyPageReadsItsAnswerAndWaitsForATap()
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data, voices: """
				[{"chara_id":"c00001","voice_id":"myPageGozenVoiceKey","message":"Morning"},{"chara_id":"c00001","voice_id":"myPageGogoVoiceKey","message":"Afternoon"},
				 {"chara_id":"c00001","voice_id":"myPageYoruVoiceKey","message":"Evening"},{"chara_id":"c00001","voice_id":"myPageShinyaVoiceKey","message":"Night"}]
				""");
			// The background by day and by night.
			ServerAnswer.Bundle(data, "bg/mypagebackground_hiru", ("Assets/ExternalResources/bg/mypageBackground_hiru/Adventure/mypageBackground_hiru.png", string.Empty));
			ServerAnswer.Bundle(data, "bg/mypagebackground_yoru", ("Assets/ExternalResources/bg/mypageBackground_yoru/Adventure/mypageBackground_yoru.png", string.Empty));

			// The first visit of the day goes through SQ_LoginBonus (no sheet today), which then opens my page.
			ScreenRun.Open(SQManager.SQ.MY_PAGE);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_MyPageCtrl>()?.m_Mode == SQ_MyPageCtrl.MODE.CLICK_LOOP, new[] {
				("HalfMonthBoostSelect", """{"lastday":"19700101","limitday":"19700114"}"""), ("HalfMonthBoostUpdate", "{}"), ("HalfMonthBoostDelete", "{}"),
				("MonthLimitProductSelect", """{"buyday":"19700101"}"""), ("MonthLimitProductDelete", "{}"),
				("MitamaSelect", """{"buyday":"19700101"}"""), ("MitamaDelete", "{}"), ("DailyLogin", "{}"),
				("CharaList", Charas),
				// An opening event without its scenario is not played.
				("Mypage", """
					{"banner":[{"image_path":"b.png","priority":2}],"marquee":[{"message":"hello"}],
					"unread_opening_event":[{"event_id":"e1"}],"shop_banner":[{"shop_type":1,"text":"sale"}],
					"news_cnt":2,"achievement_not_receive_cnt":3,"awake_notification_flag":true}
					"""),
				("RequestCheck", """{"slots":[]}"""), ("RequestProposal", "{}") });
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
			ScreenRun.Finish(data);
		}

		/// <summary>The player's charas as my page has read them.</summary>
		internal const string Charas = """{"chara":[{"chara_id":"c00001","chara_group_id":"g001","chara_name":"Kiyo","costume_id":"c00001","level":10,"max_level":50}]}""";
	}
}
