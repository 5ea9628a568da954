using System;
using System.Linq;
using System.Text.Json;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class BattleResultTests
	{
		/// <summary>
		/// The quest page by taps only: its chapter, its first quest (a story quest), a helper out of three (the helper tabs list
		/// each helper whose favourite for that slot is set, with its total power; an empty tab none) and the sortie. QuestStart is posted with the
		/// quest, the party and the helper's token; the story before the battle plays, the battle (a map with no enemy) is
		/// cleared, SQ_QuestResult posts QuestResult with the party's HP maps and forms, shows the exp, the leader's level-up
		/// and the drops (a coin and a new item, whose dialog opens and closes; both boxes opened) and plays the story after; Next brings the page back with the chapter's quests open.
		/// </summary>
		[Fact]
		public void AQuestPickedOnThePageWithAHelperIsClearedRegisteredAndThePageComesBack()
		{
			string data = ScreenRun.Start();
			try
			{
				Give(data);
				ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
				SQ_QuestPageCtrl page = null;
				Func<bool> clickLoop = () => (page = UnityEngine.Object.FindObjectOfType<SQ_QuestPageCtrl>()) != null && page.m_Mode == SQ_QuestPageCtrl.MODE.CLICK_LOOP;
				ScreenRun.RunUntil(clickLoop, s_Answers);
				Assert.True(ScreenRun.Tap("m_ChapterButton"));
				ScreenRun.RunUntil(clickLoop, s_Answers);
				Tap<QuestLineCtrl>("0");
				ScreenRun.RunUntil(clickLoop, s_Answers);
				// The first tab (the main favourite) lists all three helpers, the tab of Rei's slot none (no row shown, none to tap),
				// the tab of Jin's slot only t1's favourite there.
				Assert.Equal(new[] { "900", "800", "500" }, HelperPowers());
				TapTab(FavoriteCharaIndex.SUB_REI);
				ScreenRun.RunUntil(clickLoop, s_Answers);
				Assert.Empty(Active<QuestHelperCtrl>());
				TapTab(FavoriteCharaIndex.SUB_JIN);
				ScreenRun.RunUntil(clickLoop, s_Answers);
				Assert.Equal(new[] { "700" }, HelperPowers());
				TapTab(FavoriteCharaIndex.MAIN);
				ScreenRun.RunUntil(clickLoop, s_Answers);
				Tap<QuestHelperCtrl>("1");
				ScreenRun.RunUntil(clickLoop, s_Answers);
				Assert.True(ScreenRun.Tap("m_SortieButton"));

				// The battle runs to its end (FINALIZE_WAIT). Its change to FINISH calls its own OnDestroy (SQ_BattleCtrl.2.cs:71),
				// whose teardown leaves its UI and players, still updating that frame, without the battle: null references in an
				// Update are the only errors let through until the result scene is in.
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, s_Answers);
				string error = ScreenRun.Errors();
				Assert.True(SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, "battle " + SQ_BattleCtrl.Instance?.m_Mode + ", page " + page?.m_Mode + "; errors:\n" + error);
				Assert.Equal(1, SVO._AdventureSelectorReturnValue);
				JsonElement start = JsonSerializer.SerializeToElement(QuestProxy.m_QuestStart.m_APIProxy.m_param);
				Assert.Equal(("ch001", "q001", 1, "t2"), (start.GetProperty("chapter_id").GetString(), start.GetProperty("quest_id").GetString(),
					start.GetProperty("party_no").GetInt32(), start.GetProperty("helper_token").GetString()));
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult");
				LastFrameErrorsOnly();

				// The result registers the battle and shows it; the level-up dialog opens for the leader.
				ScreenRun.KeepLog();
				CharaLevelUpDialogCtrl levelUp = null;
				ScreenRun.RunUntil(() => (levelUp = UnityEngine.Object.FindObjectOfType<CharaLevelUpDialogCtrl>()) != null, s_Answers);
				Assert.Equal("c00001", levelUp?.character_Id);
				// The item is new (its box rare): the new-item dialog opens, keeps it as got and closes on its button.
				NewItemDialogCtrl newItem = null;
				ScreenRun.RunUntil(() => (newItem = UnityEngine.Object.FindObjectOfType<NewItemDialogCtrl>()) != null && newItem.IsOpen(), s_Answers);
				if (newItem == null || !newItem.IsOpen())
					Assert.Fail("no new-item dialog; errors:\n" + ScreenRun.Errors());
				Assert.Equal(new[] { false, true }, SVO.m_IsNewRewardItems);
				Assert.True(LocalDataManager.IsGotUserReward("i01"));
				Assert.True(ScreenRun.Tap(newItem, "m_DecisionButton"));
				ScreenRun.RunUntil(() => GameObject.Find("nextButton") != null, s_Answers);
				Assert.True(newItem.IsClose());
				JsonElement register = JsonSerializer.SerializeToElement(QuestProxy.m_QuestRegister.m_APIProxy.m_param);
				Assert.Equal("clear", register.GetProperty("result").GetString());
				foreach (string map in new[] { "party_rest_hp", "party_max_hp", "party_chara_form" })
					Assert.Equal(new[] { "c00001", "c00011" }, register.GetProperty(map).EnumerateObject().Select(p => p.Name).OrderBy(k => k));
				Assert.True(register.GetProperty("score").GetInt32() > 0);
				Assert.Equal(("11", "+100"), (GameObject.Find("m_LevelText").GetComponent<Text>().text, GameObject.Find("m_ExpText").GetComponent<Text>().text));
				Assert.Equal(new[] { "gold_coin", "item" }, Active<DropItemCtrl>().Where(d => d.IsOpen()).Select(d => d.DisplayRewardBase.reward_type).OrderBy(t => t));

				Assert.True(ScreenRun.Tap("nextButton"));
				ScreenRun.RunUntil(clickLoop, s_Answers);
				error += ScreenRun.Errors();
				Assert.True(page != null && page.m_Mode == SQ_QuestPageCtrl.MODE.CLICK_LOOP, "page " + page?.m_Mode + ", scene " + Launcher.ActiveScene + "; errors:\n" + error);
				Assert.Equal(2, SVO._AdventureSelectorReturnValue);
				Assert.Equal(new[] { "0", "1" }, Active<QuestLineCtrl>().Select(l => l.name));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// What the quest page, the battle and the result read: the player (ScreenRun.Player) with the battle's constants, the
		/// masters and bundles below, the adventure screen and q001's stories before and after its battle (each leaves its own
		/// return value).
		/// </summary>
		internal static void Give(string data)
		{
			ScreenRun.Player(data, consts: BattleConstants, items: """[{"item_id":"i01","name":"Key","rarity":30}]""");
			GiveMasters();
			GiveBundles(data);
			Adventure.AdventureRunTests.CacheAdventureUI();
			ServerAnswer.Bundle(data, "adventure_scriptdata/main", ("Assets/ExternalResources/Adventure_ScriptData/main/m0001.txt", "RETURN_VALUE return_value=1\nEND\n"),
				("Assets/ExternalResources/Adventure_ScriptData/main/m0002.txt", "RETURN_VALUE return_value=2\nEND\n"));
		}

		/// <summary>The battle's constants beside the player's (a missing one reads as 0).</summary>
		const string BattleConstants = """
			{"id":"BATTLE_DAMAGE_POWER_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ATK_RATE","param":"1"},
			{"id":"BATTLE_DAMAGE_PLAYER_DEF_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ENEMY_DEF_RATE","param":"1"},{"id":"BATTLE_COMBO_TIME","param":"2"},
			{"id":"ENEMY_MAX_NUM","param":"10"},{"id":"DAMAGE_NUMBER_MAX_NUM","param":"10"},{"id":"BATTLE_PINCH_HP_RATE","param":"0.3"},
			{"id":"ARMORED_MAX_NUM","param":"5"},{"id":"NO_EFFECT_MAX_NUM","param":"5"},{"id":"LUCKY_EFFECT_MAX_NUM","param":"5"},{"id":"HAVE_ONLY_UI_CHARALIST","param":"c00099"}
			""";

		/// <summary>
		/// The server's answers on the way: chapter ch001's two quests and the co-op event ev1's chapter ch002 (open now from rank 1),
		/// the player's charas (Kiyo c00001 and Jin c00011 in the party), three helpers (favourites by slot:
		/// main, default sub, Jin, Gi ...), a party of two, the items, the sortie and the registered result (the leader's
		/// level-up, a gold and an item drop), and for co-op no room found, room 7 made, co-op quest 9 started, ready and
		/// registered.
		/// </summary>
		internal static readonly (BaseProxy, string)[] s_Answers =
		{
			(QuestProxy.m_List, """
				{"challengeable_level":1,"main":[{"part_no":1,"chapter":[{"chapter_id":"ch001","quest":[{"quest_id":"q001","difficulty":1,"rarity":1},{"quest_id":"q002","difficulty":1,"rarity":1}]}]}],
				 "event":[{"event_id":"ev1","event_type":"U","from_time":0,"to_time":4102444800,"chapter":[{"chapter_id":"ch002","quest":[{"quest_id":"q003","difficulty":1,"rarity":1}]}]}]}
				"""),
			(CharaProxy.m_List, ScreenRun.Charas),
			(QuestProxy.m_Helper, """
				{"helper":[{"helper_token":"t1","user_name":"A","relation":1,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":20,"total_power":900},
						null,{"chara_id":"c00011","chara_group_id":"g002","costume_id":"c00011","level":20,"total_power":700}]},
					{"helper_token":"t2","user_name":"B","relation":2,"favorite_chara":[{"chara_id":"c00011","chara_group_id":"g002","costume_id":"c00011","level":20,"total_power":800},
						null,null,{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":20,"total_power":600}]},
					{"helper_token":"t3","user_name":"C","relation":3,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":20,"total_power":500}]}]}
				"""),
			(PartyProxy.m_List, """
				{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001",
					"sub1_chara_id":"c00011","sub1_chara_group_id":"g002"}]}
				"""),
			(ItemBoxProxy.m_List, """{"item":[]}"""),
			(QuestProxy.m_QuestStart, """{"quest_no":"1","rarity":1,"drop":[]}"""),
			(CoopQuestProxy.m_SearchRoomList, """{"room_name":[]}"""),
			(CoopQuestProxy.m_CreateRoom, """{"room_no":7}"""),
			(CoopQuestProxy.m_CoopQuestStart, """{"coop_quest_no":9,"drop":[]}"""),
			(CoopQuestProxy.m_CoopQuestReady, "{}"),
			(CoopQuestProxy.m_CoopQuestRegister, """
				{"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,100],"rank_before":10,"rank_after":10,"chara_story_open":[],
				 "party":[{"chara_id":"c00001","chara_group_id":"g001","level_before":10,"level_after":10,"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,50,150]}],
				 "drop_reward":[{"reward_type":"gold_coin","cnt":100,"box_rarity":1}]}
				"""),
			(QuestProxy.m_QuestRegister, """
				{"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,100],"rank_before":10,"rank_after":10,"chara_story_open":[],
				 "party":[{"chara_id":"c00001","chara_group_id":"g001","level_before":10,"level_after":11,"exp":100,"exp_before":0,"exp_after":100,"exp_table":[0,50,150]},
					{"chara_id":"c00011","chara_group_id":"g002","level_before":30,"level_after":30,"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,50,150]}],
				 "drop_reward":[{"reward_type":"gold_coin","cnt":100,"box_rarity":1},{"reward_type":"item","item_id":"i01","cnt":1,"box_rarity":3}]}
				"""),
		};

		/// <summary>The run's errors since the log was kept are the battle's last frame's: null references in an Update.</summary>
		internal static void LastFrameErrorsOnly() =>
			Assert.All(ScreenRun.Errors().Split('\n', StringSplitOptions.RemoveEmptyEntries), e => Assert.Matches("^Exception: System.NullReferenceException: .* at [A-Za-z0-9_]+\\.(Late)?Update\\(\\)", e));

		/// <summary>The list's active rows of that kind (a row is named by its index).</summary>
		static T[] Active<T>() where T : Component =>
			UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(r => r.name).ToArray();

		/// <summary>Taps the button of the list's row <paramref name="row"/>.</summary>
		internal static void Tap<T>(string row) where T : Component =>
			Assert.True(ScreenRun.Tap(Active<T>().First(r => r.name == row), "m_ButtonCtrl"));

		static void TapTab(FavoriteCharaIndex tab) =>
			Assert.True(ScreenRun.Tap(Active<QuestHelperTabContentCtrl>().First(t => t.ContentID == tab), "m_ButtonCtrl"));

		/// <summary>The total power each helper row of the list shows.</summary>
		static string[] HelperPowers() =>
			Active<QuestHelperCtrl>().Select(h => h.transform.Find("m_TextTotlaPowerValue").GetComponent<Text>().text).ToArray();

		/// <summary>
		/// The master tables the quest page, the battle's load and the result screen read beside the player's (ScreenRun.Player),
		/// as the bundled assets hold them.
		/// </summary>
		static void GiveMasters()
		{
			ServerAnswer.Master("chara_soul_sheet_mast_VOs", "[]", chara_soul_sheet_mast_Proxy.mfLoadAsync, chara_soul_sheet_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_chara_set_mast_VOs", "[]", battle_quest_chara_set_mast_Proxy.mfLoadAsync, battle_quest_chara_set_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mission_mast_VOs", "[]", battle_quest_mission_mast_Proxy.mfLoadAsync, battle_quest_mission_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("motion_anim_mast_VOs", "[]", motion_anim_mast_Proxy.mfLoadAsync, motion_anim_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_mast_VOs", "[]", enemy_mast_Proxy.mfLoadAsync, enemy_mast_Proxy.mfIsLoadFinish);
			// The battle's own tables (motions, attacks, effects ...), none of which this party needs rows of.
			ServerAnswer.Master("motion_VOs", "[]", motion_Proxy.mfLoadAsync, motion_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chain_VOs", "[]", chain_Proxy.mfLoadAsync, chain_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("move_VOs", "[]", move_Proxy.mfLoadAsync, move_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("attack_VOs", "[]", attack_Proxy.mfLoadAsync, attack_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("effect_VOs", "[]", effect_Proxy.mfLoadAsync, effect_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("color_VOs", "[]", color_Proxy.mfLoadAsync, color_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("rot_VOs", "[]", rot_Proxy.mfLoadAsync, rot_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("se_VOs", "[]", se_Proxy.mfLoadAsync, se_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("voice_group_VOs", "[]", voice_group_Proxy.mfLoadAsync, voice_group_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_ai_VOs", "[]", enemy_ai_Proxy.mfLoadAsync, enemy_ai_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_group_ai_VOs", "[]", enemy_group_ai_Proxy.mfLoadAsync, enemy_group_ai_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_resist_mast_VOs", "[]", enemy_resist_mast_Proxy.mfLoadAsync, enemy_resist_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("buff_cap_mast_VOs", "[]", buff_cap_mast_Proxy.mfLoadAsync, buff_cap_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_effect_mast_VOs", "[]", chara_effect_mast_Proxy.mfLoadAsync, chara_effect_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_battle_mast_VOs", "[]", tutorial_battle_mast_Proxy.mfLoadAsync, tutorial_battle_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("event_control_mast_VOs", "[{\"event_id\":\"ev1\",\"chapter_id\":\"ch002\",\"event_type\":\"U\"}]", event_control_mast_Proxy.mfLoadAsync, event_control_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("event_special_effect_mast_VOs", "[]", event_special_effect_mast_Proxy.mfLoadAsync, event_special_effect_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_party_mast_VOs", "[]", tutorial_party_mast_Proxy.mfLoadAsync, tutorial_party_mast_Proxy.mfIsLoadFinish);
			// Chapter ch001's two quests and the co-op event's chapter ch002 (its event of type U) with q003; q001 takes a helper
			// and has a story before and after its battle (scenario_id by the scenario's AdventureConst.enBattleScenario: 0 before,
			// 8 after).
			ServerAnswer.Master("battle_chapter_mast_VOs", "[{\"chapter_id\":\"ch001\"},{\"chapter_id\":\"ch002\"}]", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","quest_name":"Field","battle_type":"normal","is_helper":1,"scenario_id":["m0001","","","","","","","","m0002"]},
				 {"chapter_id":"ch001","quest_id":"q002","quest_name":"Hill","battle_type":"normal"},{"chapter_id":"ch002","quest_id":"q003","quest_name":"Den","battle_type":"normal"}]
				""", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_dificality_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1},{"chapter_id":"ch001","quest_id":"q002","dificality":1},{"chapter_id":"ch002","quest_id":"q003","dificality":1}]
				""", battle_quest_dificality_mast_Proxy.mfLoadAsync, battle_quest_dificality_mast_Proxy.mfIsLoadFinish);
			// One map each: the battle is cleared when that map's waves are over.
			ServerAnswer.Master("battle_quest_rarity_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000},
				 {"chapter_id":"ch001","quest_id":"q002","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000},
				 {"chapter_id":"ch002","quest_id":"q003","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000}]
				""", battle_quest_rarity_mast_Proxy.mfLoadAsync, battle_quest_rarity_mast_Proxy.mfIsLoadFinish);
		}

		/// <summary>The asset bundles the server serves for the party and the stage, in the data folder's bundle layout.</summary>
		static void GiveBundles(string data)
		{
			// The stage (rarity master's map_file, map 1): one map whose one wave holds no enemy.
			ServerAnswer.Bundle(data, "battle_map/st001_00001", ("Assets/ExternalResources/Battle_Map/st001_00001/Map/st001_00001.prefab",
				"{\"components\":[\"BattleStageParam\",\"BattleMapParam\",\"BattleWave\"]}"));
			// Its field (the stage's field id 0), with a start point for each of the party and the helper.
			ServerAnswer.Bundle(data, "battle_field/field00000", ("Assets/ExternalResources/Battle_Field/Field00000/Field00000.prefab",
				"{\"components\":[\"BattleFieldParam\"],\"lists\":{\"m_StartPos\":3}}"));
			// The effects every battle loads (BattleEffectManager.LoadOne).
			foreach (var (effect, component) in new[] { ("RoundCall", "BattleEffectCutIn"), ("Focus_line", "BattleEffectCutIn"), ("SpineGuard", "BattleEffectBase"),
				("CriticalHit", "BattleEffectBase"), ("GrabGuide", "BattleEffectGrab"), ("Drop", "BattleEffectItemDrop") })
				ServerAnswer.Bundle(data, "battle_effect/" + effect.ToLowerInvariant(), ("Assets/ExternalResources/battle_Effect/" + effect + ".prefab",
					"{\"components\":[\"" + component + "\"]}"));
			// The charas' own skill's battle icon.
			ServerAnswer.Bundle(data, "accessory/a00001", ("Assets/ExternalResources/accessory/a00001/battle_icon/a00001.png", string.Empty));
			foreach (string chara in new[] { "c00001", "c00011" })
			{
				// The character bundle: its mini chara (Spine skeleton with the motions the battle and the result play), cut-in, cut-in
				// picture and bust-up picture (the level-up dialog's).
				string assets = "Assets/ExternalResources/character/" + chara + "/";
				ServerAnswer.Bundle(data, "character/" + chara, new (string, string)[]
				{
					(assets + "MiniChar/" + chara + ".prefab", "{\"components\":[\"SkeletonAnimation\",\"BattleCharacterImageParam\"],"
						+ "\"assets\":{\"skeletonDataAsset\":\"" + chara + "_SkeletonData.asset\"}}"),
					(assets + "MiniChar/" + chara + "_SkeletonData.asset", "{\"skeletonJSON\":\"" + chara + ".json\"}"),
					(assets + "MiniChar/" + chara + ".json", """
						{"bones":[{"name":"root"}],"skins":{"default":{},"normal":{}},
						 "animations":{"idle":{},"run":{},"walk":{},"damage":{},"dead":{},"win":{},"start":{},"stand":{},"ui_clear":{}}}
						"""),
					(assets + "CutIn/" + chara + "_CutIn.prefab", "{\"components\":[\"BattleCharacterCutInParam\"]}"),
					(assets + "Cutin/" + chara + ".png", string.Empty),
					(assets + "Bustup/" + chara + ".png", string.Empty),
				});
			}
		}
	}
}
