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
			GiveMasters("[]");
			// The background by day and by night, and the favourite's motion data.
			ServerAnswer.Bundle(data, "bg/mypagebackground_hiru", ("Assets/ExternalResources/bg/mypageBackground_hiru/Adventure/mypageBackground_hiru.png", string.Empty));
			ServerAnswer.Bundle(data, "bg/mypagebackground_yoru", ("Assets/ExternalResources/bg/mypageBackground_yoru/Adventure/mypageBackground_yoru.png", string.Empty));
			ServerAnswer.Bundle(data, "character/c00001", ("Assets/ExternalResources/character/c00001/motion_image/c00001psb.bytes", "{\"main\": {}, \"diff\": {}}"));
			GiveUser();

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

		/// <summary>What SQ_DataLoad has read: a player past every tutorial, whose favourite is c00001.</summary>
		internal static void GiveUser()
		{
			MemberProxy.GetUserData();
			ServerAnswer.Send(MemberProxy.m_GetUserData, """
				{"user":{"user_id":1,"rank":10,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001"}],
				"tutorial_progress":{"1001":99,"2001":99,"3001":99,"4001":99,"5001":99,"6001":99,"7001":99,"8001":99,"9001":99,"10001":99,"11001":99}}}
				""");
		}

		/// <summary>The player's charas as my page has read them.</summary>
		internal const string Charas = """{"chara":[{"chara_id":"c00001","chara_group_id":"g001","chara_name":"Kiyo","costume_id":"c00001","level":10,"max_level":50}]}""";

		/// <summary>The master tables the menu screens read for the player's chara c00001 (with a greeting for each time of day),
		/// and the game constants (<paramref name="gameConsts"/>, its rows as JSON).</summary>
		internal static void GiveMasters(string gameConsts)
		{
			ServerAnswer.Master("chara_mast_VOs", """
				[{"chara_id":"c00001","chara_group_id":"g001","chara_name":"Kiyo","rarity":4,"accessory_default_id":"a00001","costume_id":"c00001"}]
				""", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_mast_VOs", """[{"accessory_id":"a00001"}]""", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_special_skill_level_mast_VOs", """[{"chara_id":"c00001"}]""",
				chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_voice_mast_VOs", """
				[{"chara_id":"c00001","voice_id":"myPageGozenVoiceKey","message":"Morning"},{"chara_id":"c00001","voice_id":"myPageGogoVoiceKey","message":"Afternoon"},
				 {"chara_id":"c00001","voice_id":"myPageYoruVoiceKey","message":"Evening"},{"chara_id":"c00001","voice_id":"myPageShinyaVoiceKey","message":"Night"}]
				""", chara_voice_mast_Proxy.mfLoadAsync, chara_voice_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("growth_mast_VOs", "[]", growth_mast_Proxy.mfLoadAsync, growth_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("game_const_mast_VOs", gameConsts, game_const_mast_Proxy.mfLoadAsync, game_const_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_leader_skill_level_mast_VOs", "[]", chara_leader_skill_level_mast_Proxy.mfLoadAsync, chara_leader_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.EmptyCharaMasters();
			ServerAnswer.Master("chara_soul_mast_VOs", "[]", chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_anime_mast_VOs", "[]", chara_anime_mast_Proxy.mfLoadAsync, chara_anime_mast_Proxy.mfIsLoadFinish);
		}
	}
}
