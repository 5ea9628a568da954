using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Data
{
	// Each proxy's call as a screen makes it (its API name a key of APIProxy's URL table, so the call is posted),
	// then the server's answer through ServerAnswer.Send.
	[Collection("Unity frame loop")]
	public class QuestProxyAnswerTests
	{
		public QuestProxyAnswerTests()
		{
			ServerAnswer.Setup();
			ServerAnswer.Master("battle_chapter_mast_VOs", "[]", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("event_control_mast_VOs", "[]", event_control_mast_Proxy.mfLoadAsync, event_control_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("item_mast_VOs", """[{"item_id":"i01","name":"Key"}]""", item_mast_Proxy.mfLoadAsync, item_mast_Proxy.mfIsLoadFinish);
		}

		[Fact]
		public void TheQuestPageListFillsTheMainPartsAndTheEventsFields()
		{
			SVO.main_quests = null;
			int level = 0;
			QuestProxy.List((l, s) => level = l, null);
			Assert.NotNull(GameObject.Find("QuestListCallPrefab"));
			ServerAnswer.Send(QuestProxy.m_List, """
				{"challengeable_level":20,"main":[{"part_no":1,"chapter":[{"chapter_id":"c1"}]}],
				"event":[{"event_id":"e1","help_image_urls":["h1.png"],"act_point_campaign":{"apply_value":0.5},"is_unlock_continual_battle_room_chapter":true}]}
				""");

			Assert.Equal(20, level);
			Assert.Equal("c1", SVO.main_quests[0].quests[0].chapter_id);
			EventChapterListVO e = SVO.event_chapters[0];
			Assert.Equal(new[] { "h1.png" }, e.help_image_urls);
			Assert.Equal(0.5, e.actPointCampaignVO.apply_value);
			Assert.True(e.is_unlock_continual_battle_room_chapter);
		}

		[Fact]
		public void TheQuestResultReadsTheDropsAndMarksTheNewOnes()
		{
			SVO.item_list.items.Clear();
			SVO.m_QuestRegisterBattleVO = new QuestRegisterBattleVO();
			QuestProxy.QuestRegister();
			Assert.NotNull(GameObject.Find("QuestResultCallPrefab"));
			ServerAnswer.Send(QuestProxy.m_QuestRegister, """
				{"drop_reward":[{"reward_type":"item","item_id":"i01","box_rarity":3},{"reward_type":"copper_coin","cnt":5}],
				"drop_copper_coin":120,"helper_can_follow":true,"exp_after":90}
				""");

			QuestRegisterResponseVO result = SVO.m_QuestRegisterResponseVO;
			Assert.Equal(new[] { "Key", "Copper" }, result.drop_reward.Select(x => x.m_RewardTitle));
			Assert.Equal("copper_coin", result.drop_reward[1].m_RewardId);
			Assert.Equal(3, result.drop_reward[0].box_rarity);
			Assert.Equal(new[] { true, false }, SVO.m_IsNewRewardItems);
			Assert.Equal(120, result.drop_copper_coin);
			Assert.True(result.helper_can_follow);
			Assert.Equal(90, result.exp_after);

			// The result screen puts the shown item in the got list; the next quest's same drop is not new.
			LocalDataManager.SaveGotUserRewardList("i01");
			QuestProxy.m_QuestRegister.Reset();
			QuestProxy.QuestRegister();
			ServerAnswer.Send(QuestProxy.m_QuestRegister, """{"drop_reward":[{"reward_type":"item","item_id":"i01"}]}""");
			Assert.Equal(new[] { false }, SVO.m_IsNewRewardItems);
		}
	}

	[Collection("Unity frame loop")]
	public class MemberProxyAnswerTests
	{
		public MemberProxyAnswerTests()
		{
			ServerAnswer.Setup();
		}

		[Fact]
		public void TheLoginBonusAnswerFillsTheDaysTheTextAndTheCampaignRewards()
		{
			MemberProxy.DailyLogin();
			Assert.NotNull(GameObject.Find("DailyLoginCallPrefab"));
			ServerAnswer.Send(MemberProxy.m_DailyLogin, """
				{"login_bonus":{"sheet_id":"s1","text":"a;b","item_info_day2":[{"reward_type":"item","id":"i01","cnt":3}],
				"add_reward":[{"reward_type":"gold_coin"}]}}
				""");

			LoginBonusVO bonus = SVO.user_data.loginBonusVo;
			Assert.Equal("a;b", bonus.loginBonusSheet.text);
			Assert.Empty(bonus.loginBonusSheet.item_info_day1);
			Assert.Equal(3, bonus.loginBonusSheet.item_info_day2[0].cnt);
			Assert.Equal(1, bonus.loginBonusAddReward[0].cnt);
		}
	}
}
