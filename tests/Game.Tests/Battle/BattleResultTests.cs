using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class BattleResultTests
	{
		[Fact]
		public void ASoloQuestWithAPartyOfTwoIsClearedAndRegisteredWithItsParty()
		{
			string data = ScreenRun.Start();
			GiveMasters();
			GiveBundles(data);

			// What the quest page has read before its start button: the player's charas, parties and quests.
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, """
				{"chara":[{"chara_id":"c00001","chara_group_id":"g001","chara_name":"Kiyo","level":10,"max_level":50},
					{"chara_id":"c00002","chara_group_id":"g002","chara_name":"Jin","level":10,"max_level":50}]}
				""");
			PartyProxy.List();
			ServerAnswer.Send(PartyProxy.m_List, """
				{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001",
					"sub1_chara_id":"c00002","sub1_chara_group_id":"g002"}]}
				""");
			QuestProxy.List(null, null);
			ServerAnswer.Send(QuestProxy.m_List, """
				{"main":[{"part_no":1,"chapter":[{"chapter_id":"ch001","chapter_type":"N","flag":"new",
					"quest":[{"quest_id":"q001","difficulty":1,"rarity":1,"flag":"new"}]}]}]}
				""");

			// The start button (SQ_QuestPageCtrl.OnSortieButtonClickCallback): the selected quest, party and no helper,
			// then QuestStart, and once the header is closed the battle scene.
			SVO.battle_quest = SVO.main_quests[0].quests[0].quest[1][0];
			SVO.battle_party = SVO.party_list.party[0];
			SVO.battle_helper = null;
			QuestProxy.QuestStart(false, string.Empty, null);
			ServerAnswer.Send(QuestProxy.m_QuestStart, """{"quest_no":"1","rarity":1,"drop":[]}""");
			SA.m_SQManager.LoadAsync(SQManager.SQ.BATTLE);

			// The battle runs to its result, and SQ_QuestResult registers it (QuestProxy.QuestRegister, API QuestResult).
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				for (int i = 0; i < 3000 && !log.ToString().Contains("/api/quest/register"); i++)
					Engine.RunFrame();
			}
			finally
			{
				Console.SetOut(console);
			}
			string run = log.ToString();
			int finish = run.IndexOf("\nFINISH\n"), result = run.IndexOf("[scene] SQ_QuestResult"), post = run.IndexOf("/api/quest/register");
			// Each distinct exception logged, with the line after it (where it was thrown): the battle's run up to its FINISH,
			// and the result screen up to its post (which then stops at KendamaCrypt's placeholder key, as expected).
			string[] lines = (finish < 0 ? run : run.Substring(0, finish) + (result < 0 ? "" : run.Substring(result, Math.Max(post, result) - result))).Split('\n');
			string error = string.Join("\n", lines.Zip(lines.Skip(1).Append(string.Empty), (line, next) => line.StartsWith("Exception:") ? line.Trim() + " " + next.Trim() : null)
				.Where(e => e != null).Distinct());

			Assert.True(post >= 0, "mode " + (SQ_BattleCtrl.Instance != null ? SQ_BattleCtrl.Instance.m_Mode.ToString() : "no battle") + ", scene " + Launcher.ActiveScene + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			string posted = run.Substring(post).Split('\n')[1];
			using JsonDocument json = JsonDocument.Parse(posted.Substring(posted.IndexOf("{\"data\"")));
			JsonElement register = json.RootElement.GetProperty("data");
			Assert.Equal("clear", register.GetProperty("result").GetString());
			foreach (string map in new[] { "party_rest_hp", "party_max_hp", "party_chara_form" })
				Assert.Equal(new[] { "c00001", "c00002" }, register.GetProperty(map).EnumerateObject().Select(p => p.Name).OrderBy(k => k));
			Assert.True(register.GetProperty("score").GetInt32() > 0);

			ScreenRun.Finish(data);
		}

		/// <summary>The master tables the quest page, the battle's load and the result screen read, as the bundled assets hold them.</summary>
		static void GiveMasters()
		{
			ServerAnswer.Master("chara_mast_VOs", """
				[{"chara_id":"c00001","chara_group_id":"g001","chara_name":"Kiyo","rarity":4,"accessory_default_id":"a00001","costume_id":"c00001","minichara_filename_normal":"c00001","hp_default":1000,"hp_max":2000,"attack_default":100,"attack_max":200,
				  "hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g"},
				 {"chara_id":"c00002","chara_group_id":"g002","chara_name":"Jin","rarity":4,"accessory_default_id":"a00001","costume_id":"c00002","minichara_filename_normal":"c00002","hp_default":1000,"hp_max":2000,"attack_default":100,"attack_max":200,
				  "hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g"}]
				""", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("growth_mast_VOs", "[{\"growth_id\":\"g\",\"level\":1,\"rate\":0},{\"growth_id\":\"g\",\"level\":50,\"rate\":100}]",
				growth_mast_Proxy.mfLoadAsync, growth_mast_Proxy.mfIsLoadFinish);
			// The charas' own skill, each value growing by the one table.
			ServerAnswer.Master("accessory_mast_VOs", """
				[{"accessory_id":"a00001","battle_icon_id":"a00001","power_growth_id":"g","critical_growth_id":"g","buff_time_growth_id":"g","revision_growth_id":"g","hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g","buff_param_growth_id":"g","buff_param2_growth_id":"g","buff_param3_growth_id":"g","chara_type_buff_param_growth_id":"g","chara_type_buff_param2_growth_id":"g","chara_type_buff_param3_growth_id":"g"}]
				""", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_special_skill_level_mast_VOs", """
				[{"chara_id":"c00001","power_growth_id":"g","revision_growth_id":"g","buff_time_growth_id":"g","max_charge":100},
				 {"chara_id":"c00002","power_growth_id":"g","revision_growth_id":"g","buff_time_growth_id":"g","max_charge":100}]
				""", chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_leader_skill_level_mast_VOs", "[{\"chara_id\":\"c00001\",\"chara_rank\":0,\"buff_id\":\"b001\"},{\"chara_id\":\"c00002\",\"chara_rank\":0,\"buff_id\":\"b001\"}]", chara_leader_skill_level_mast_Proxy.mfLoadAsync, chara_leader_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.EmptyCharaMasters();
			ServerAnswer.Master("chara_voice_mast_VOs", "[]", chara_voice_mast_Proxy.mfLoadAsync, chara_voice_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_sheet_mast_VOs", "[]", chara_soul_sheet_mast_Proxy.mfLoadAsync, chara_soul_sheet_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_mast_VOs", "[]", chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
			// The battle's constants (a missing one reads as 0).
			ServerAnswer.Master("game_const_mast_VOs", """
				[{"id":"PARAM_TECH_UNIT","param":"100"},{"id":"BATTLE_DAMAGE_POWER_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ATK_RATE","param":"1"},
				 {"id":"BATTLE_DAMAGE_PLAYER_DEF_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ENEMY_DEF_RATE","param":"1"},{"id":"BATTLE_COMBO_TIME","param":"2"},
				 {"id":"ENEMY_MAX_NUM","param":"10"},{"id":"DAMAGE_NUMBER_MAX_NUM","param":"10"},{"id":"BATTLE_PINCH_HP_RATE","param":"0.3"},
				 {"id":"ARMORED_MAX_NUM","param":"5"},{"id":"NO_EFFECT_MAX_NUM","param":"5"},{"id":"LUCKY_EFFECT_MAX_NUM","param":"5"},{"id":"HAVE_ONLY_UI_CHARALIST","param":"c00099"}]
				""", game_const_mast_Proxy.mfLoadAsync, game_const_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_buff_mast_VOs", "[{\"id\":\"b001\",\"type\":0}]", battle_buff_mast_Proxy.mfLoadAsync, battle_buff_mast_Proxy.mfIsLoadFinish);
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
			ServerAnswer.Master("tutorial_party_mast_VOs", "[]", tutorial_party_mast_Proxy.mfLoadAsync, tutorial_party_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_battle_mast_VOs", "[]", tutorial_battle_mast_Proxy.mfLoadAsync, tutorial_battle_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("event_control_mast_VOs", "[]", event_control_mast_Proxy.mfLoadAsync, event_control_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_chapter_mast_VOs", "[{\"chapter_id\":\"ch001\"}]", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","quest_name":"Field","battle_type":"normal"}]
				""", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_dificality_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1}]
				""", battle_quest_dificality_mast_Proxy.mfLoadAsync, battle_quest_dificality_mast_Proxy.mfIsLoadFinish);
			// One map: the battle is cleared when that map's waves are over.
			ServerAnswer.Master("battle_quest_rarity_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000}]
				""", battle_quest_rarity_mast_Proxy.mfLoadAsync, battle_quest_rarity_mast_Proxy.mfIsLoadFinish);
		}

		/// <summary>The asset bundles the server serves for the party and the stage, in the data folder's bundle layout.</summary>
		static void GiveBundles(string data)
		{
			// The stage (rarity master's map_file, map 1): one map whose one wave holds no enemy.
			ServerAnswer.Bundle(data, "battle_map/st001_00001", ("Assets/ExternalResources/Battle_Map/st001_00001/Map/st001_00001.prefab",
				"{\"components\":[\"BattleStageParam\",\"BattleMapParam\",\"BattleWave\"]}"));
			// Its field (the stage's field id 0), with one start point.
			ServerAnswer.Bundle(data, "battle_field/field00000", ("Assets/ExternalResources/Battle_Field/Field00000/Field00000.prefab",
				"{\"components\":[\"BattleFieldParam\"],\"lists\":{\"m_StartPos\":1}}"));
			// The effects every battle loads (BattleEffectManager.LoadOne).
			foreach (var (effect, component) in new[] { ("RoundCall", "BattleEffectCutIn"), ("Focus_line", "BattleEffectCutIn"), ("SpineGuard", "BattleEffectBase"),
				("CriticalHit", "BattleEffectBase"), ("GrabGuide", "BattleEffectGrab"), ("Drop", "BattleEffectItemDrop") })
				ServerAnswer.Bundle(data, "battle_effect/" + effect.ToLowerInvariant(), ("Assets/ExternalResources/battle_Effect/" + effect + ".prefab",
					"{\"components\":[\"" + component + "\"]}"));
			// The charas' own skill's battle icon.
			ServerAnswer.Bundle(data, "accessory/a00001", ("Assets/ExternalResources/accessory/a00001/battle_icon/a00001.png", string.Empty));
			foreach (string chara in new[] { "c00001", "c00002" })
			{
				// The character bundle: its mini chara (Spine skeleton with the motions the battle plays), cut-in and cut-in picture.
				string assets = "Assets/ExternalResources/character/" + chara + "/";
				ServerAnswer.Bundle(data, "character/" + chara, new (string, string)[]
				{
					(assets + "MiniChar/" + chara + ".prefab", "{\"components\":[\"SkeletonAnimation\",\"BattleCharacterImageParam\"],"
						+ "\"assets\":{\"skeletonDataAsset\":\"" + chara + "_SkeletonData.asset\"}}"),
					(assets + "MiniChar/" + chara + "_SkeletonData.asset", "{\"skeletonJSON\":\"" + chara + ".json\"}"),
					(assets + "MiniChar/" + chara + ".json", """
						{"bones":[{"name":"root"}],"skins":{"default":{},"normal":{}},
						 "animations":{"idle":{},"run":{},"walk":{},"damage":{},"dead":{},"win":{},"start":{}}}
						"""),
					(assets + "CutIn/" + chara + "_CutIn.prefab", "{\"components\":[\"BattleCharacterCutInParam\"]}"),
					(assets + "Cutin/" + chara + ".png", string.Empty),
				});
			}
		}
	}
}
