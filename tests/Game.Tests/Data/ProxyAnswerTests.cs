using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BattleDefineStart;
using MiniJSON;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Data
{
	// Sends a proxy's call as a screen does, then hands its APIProxy the server's answer the way the
	// posted request's reply comes back (status "0" and the answer under "data").
	internal static class ProxyAnswer
	{
		public static void Answer(BaseProxy proxy, Action call, Dictionary<string, object> data)
		{
			Engine.DataPath = ServerAnswer.DataPath;
			if (SA.m_APIErrorDialogCtrl == null) { new GameObject("APIErrorDialog").AddComponent<APIErrorDialogCtrl>(); }
			proxy.Reset();
			call();
			// APIProxy posts (makes its call object) only for a name its URL table holds.
			string api = proxy.m_APIProxy.gameObject.name.Replace("APIProxy", string.Empty);
			Assert.NotNull(GameObject.Find(api + "CallPrefab"));
			ServerAnswer.Send(proxy, Json.Serialize(data));
			Assert.True(proxy.m_callback_task_finish);
		}

		// Gives a master proxy a loaded table holding the given rows (none: an empty table).
		public static void Master(Type proxy, params object[] rows)
		{
			const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo single = proxy.GetField("singletonInstance", any | BindingFlags.Static);
			object owner = single == null ? null : Activator.CreateInstance(proxy, true);
			FieldInfo table = proxy.GetFields(any | (owner == null ? BindingFlags.Static : BindingFlags.Instance))
				.First(f => typeof(ScriptableObject).IsAssignableFrom(f.FieldType));
			ScriptableObject vos = ScriptableObject.CreateInstance(table.FieldType);
			System.Collections.IList elements = (System.Collections.IList)table.FieldType.GetField("elements").GetValue(vos);
			foreach (object row in rows) { elements.Add(row); }
			table.SetValue(owner, vos);
			if (single != null) { single.SetValue(null, owner); }
		}

		public static Dictionary<string, object> D(params object[] pairs)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i < pairs.Length; i += 2) { d.Add((string)pairs[i], pairs[i + 1]); }
			return d;
		}
	}

	[Collection("Unity frame loop")]
	public class QuestProxyAnswerTests
	{
		public QuestProxyAnswerTests()
		{
			ServerAnswer.Setup();
			ProxyAnswer.Master(typeof(battle_chapter_mast_Proxy));
			ProxyAnswer.Master(typeof(event_control_mast_Proxy));
			ProxyAnswer.Master(typeof(item_mast_Proxy), new item_mast_VO { item_id = "i01", name = "Key" });
		}

		[Fact]
		public void TheQuestPageListFillsTheMainPartsAndTheEventsFields()
		{
			SVO.main_quests = null;
			int level = 0;
			ProxyAnswer.Answer(QuestProxy.m_List, () => QuestProxy.List((l, s) => level = l, null), ProxyAnswer.D(
				"challengeable_level", 20,
				"main", new List<object> { ProxyAnswer.D("part_no", 1, "chapter", new List<object> { ProxyAnswer.D("chapter_id", "c1") }) },
				"event", new List<object> { ProxyAnswer.D("event_id", "e1", "help_image_urls", new List<object> { "h1.png" },
					"act_point_campaign", ProxyAnswer.D("apply_value", 0.5), "is_unlock_continual_battle_room_chapter", true) }));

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
			ProxyAnswer.Answer(QuestProxy.m_QuestRegister, QuestProxy.QuestRegister, ProxyAnswer.D(
				"drop_reward", new List<object> { ProxyAnswer.D("reward_type", "item", "item_id", "i01", "box_rarity", 3), ProxyAnswer.D("reward_type", "copper_coin", "cnt", 5) },
				"drop_copper_coin", 120, "helper_can_follow", true, "exp_after", 90));

			QuestRegisterResponseVO result = SVO.m_QuestRegisterResponseVO;
			Assert.Equal(new[] { "Key", "Copper" }, result.drop_reward.Select(x => x.m_RewardTitle));
			Assert.Equal("copper_coin", result.drop_reward[1].m_RewardId);
			Assert.Equal(3, result.drop_reward[0].box_rarity);
			Assert.Equal(new[] { true, false }, SVO.m_IsNewRewardItems);
			Assert.Equal(120, result.drop_copper_coin);
			Assert.True(result.helper_can_follow);
			Assert.Equal(90, result.exp_after);
		}

		[Fact]
		public void TheCoopResultReadsTheSameResultAsTheSoloOne()
		{
			SVO.m_QuestRegisterBattleVO = new QuestRegisterBattleVO();
			ProxyAnswer.Answer(CoopQuestProxy.m_CoopQuestRegister, CoopQuestProxy.CoopQuestRegister, ProxyAnswer.D(
				"exp_before", 10, "exp_after", 30, "event_point_after", 7));
			Assert.Equal(30, SVO.m_QuestRegisterResponseVO.exp_after);
			Assert.Equal(7, SVO.m_QuestRegisterResponseVO.event_point_after);
		}

		[Fact]
		public void TheArchiveListHandsOnTheClearedQuestsByPart()
		{
			List<ArchivePartVO> parts = null;
			ProxyAnswer.Answer(QuestProxy.m_ArchiveCleardScenarioQuestListProxy, () => QuestProxy.ArchiveCleardScenarioQuestListCall((p, e) => parts = p), ProxyAnswer.D(
				"main", new List<object> { ProxyAnswer.D("part_no", 2, "chapter", new List<object> { ProxyAnswer.D("chapter_id", "c1", "quest", new List<object> { ProxyAnswer.D("quest_id", "q1", "cleared", true) }) }) }));
			Assert.Equal(2, parts[0].part_no);
			Assert.True(parts[0].chapter_list[0].quest_list[0].is_cleared);
		}
	}

	[Collection("Unity frame loop")]
	public class MemberProxyAnswerTests
	{
		[Fact]
		public void TheMyPageAnswerFillsBannersTickerOpeningEventsAndCounts()
		{
			ProxyAnswer.Answer(MemberProxy.m_GetMypage, MemberProxy.GetMypageData, ProxyAnswer.D(
				"banner", new List<object> { ProxyAnswer.D("image_path", "b.png", "priority", 2) },
				"marquee", new List<object> { ProxyAnswer.D("message", "hello") },
				"unread_opening_event", new List<object> { ProxyAnswer.D("event_id", "e1", "opening_scenario_id", "s1") },
				"shop_banner", new List<object> { ProxyAnswer.D("shop_type", 1, "text", "sale") },
				"news_cnt", 2, "achievement_not_receive_cnt", 3, "awake_notification_flag", true));

			Assert.Equal("b.png", SVO.mypageDataVo.bannerDatas[0].image_path);
			Assert.Equal("hello", SVO.mypageDataVo.marqueeDatas[0].message);
			Assert.Equal("s1", SVO.mypageDataVo.UnReadOpeningEventDatas[0].opening_scenario_id);
			Assert.Equal("sale", SVO.m_ShopBannerList[0].text);
			Assert.Equal(2, SVO.m_NewsCnt);
			Assert.Equal(3, SVO.m_AchievementNotReceiveCnt);
			Assert.True(SVO.m_AwakeNotificationFlag);
		}

		[Fact]
		public void TheLoginBonusAnswerFillsTheDaysTheTextAndTheCampaignRewards()
		{
			ProxyAnswer.Answer(MemberProxy.m_DailyLogin, MemberProxy.DailyLogin, ProxyAnswer.D("login_bonus", ProxyAnswer.D(
				"sheet_id", "s1", "text", "a;b",
				"item_info_day2", new List<object> { ProxyAnswer.D("reward_type", "item", "id", "i01", "cnt", 3) },
				"add_reward", new List<object> { ProxyAnswer.D("reward_type", "gold_coin") })));

			LoginBonusVO bonus = SVO.user_data.loginBonusVo;
			Assert.Equal("a;b", bonus.loginBonusSheet.text);
			Assert.Empty(bonus.loginBonusSheet.item_info_day1);
			Assert.Equal(3, bonus.loginBonusSheet.item_info_day2[0].cnt);
			Assert.Equal(1, bonus.loginBonusAddReward[0].cnt);
		}

		[Fact]
		public void TheUserInfoAnswerFillsWhatTheUserInfoPageReads()
		{
			ProxyAnswer.Master(typeof(chara_mast_Proxy));
			ProxyAnswer.Answer(MemberProxy.m_GetFriendData, () => MemberProxy.GetFriendData(5), ProxyAnswer.D(
				"user_id", 5, "relation", FriendDataVO.RELATION_MUTUAL_FOLLOW, "is_blacklisted_user", true, "last_login_dt", 1700000000,
				"award_id", "a1", "curr_skl_accessory_cnt", 4, "favorite_chara", new List<object> { ProxyAnswer.D("chara_id", "c001") }));

			FriendDataVO friend = SVO.friend_data;
			Assert.Equal("c001", friend.favorite.GetCharaVO(FavoriteCharaIndex.MAIN).chara_id);
			Assert.Equal(FriendDataVO.RELATION_MUTUAL_FOLLOW, friend.relation);
			Assert.True(friend.is_blacklisted_user);
			Assert.Equal(1700000000, friend.last_login_dt);
			Assert.Equal("a1", friend.award_id);
			Assert.Equal(4, friend.curr_skl_accessory_cnt);
		}
	}

	[Collection("Unity frame loop")]
	public class CharaItemProxyAnswerTests
	{
		[Fact]
		public void TheCharacterVisitReplacesTheViewedCharacter()
		{
			ProxyAnswer.Master(typeof(chara_mast_Proxy));
			SVO.on_view_chara = new CharaVO { chara_id = "c001", chara_group_id = "g1" };
			SVO.chara_list.chara.Clear();
			SVO.chara_list.chara.Add(SVO.on_view_chara);
			ProxyAnswer.Answer(CharaProxy.m_Visit, CharaProxy.Visit, ProxyAnswer.D(
				"chara", ProxyAnswer.D("chara_id", "c001", "chara_group_id", "g1", "trust_level", 4)));
			Assert.Equal(4, SVO.on_view_chara.trust_level);
		}

		[Fact]
		public void UsingARecoveryItemSetsTheQuestKeyAndTheItemCount()
		{
			ProxyAnswer.Master(typeof(item_mast_Proxy));
			SVO.item_list.items.Clear();
			ProxyAnswer.Answer(ItemBoxProxy.m_QuestKeyRecovery, () => ItemBoxProxy.QuestKeyRecovery("i01", 1, null, null), ProxyAnswer.D(
				"quest_key", ProxyAnswer.D("curr", 40, "max", 50), "item_got", new List<object> { ProxyAnswer.D("item_id", "i01", "cnt_after", 2) }));
			Assert.Equal(40, SVO.user_data.quest_key.curr);
			Assert.Equal(2, SVO.item_list.GetItemVoFromId("i01").cnt);
		}
	}
}
