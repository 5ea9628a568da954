using System;
using System.IO;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class BattleResultTests
	{
		[Fact(Skip = "issue 23: the battle's load does not yet run through on the stand-ins; the failure message lists where it stops")]
		public void ASoloQuestWithAPartyOfTwoIsClearedAndItsPartyRecorded()
		{
			string data = ServerAnswer.CopyOfStartData();
			Launcher.Setup(data, "Empty");
			Engine.RunFrame();
			ServerAnswer.Setup();
			Engine.DataPath = data;
			GiveMasters();
			GiveBundles(data);

			// What the quest page has read before its start button: the player's charas, parties and quests.
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, """
				{"chara":[{"chara_id":"c00001","chara_group_id":"g001","level":10,"max_level":50},
					{"chara_id":"c00002","chara_group_id":"g002","level":10,"max_level":50}]}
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

			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				for (int i = 0; i < 3000 && !(SQ_BattleCtrl.Instance != null && SVO.m_QuestRegisterBattleVO?.m_QuestResult == QuestRegisterBattleVO.RESULT_CLEAR); i++)
					Engine.RunFrame();
			}
			finally
			{
				Console.SetOut(console);
			}
			// Each exception the run logged, once, with the frame that threw it.
			string[] lines = log.ToString().Split('\n');
			string error = string.Join("\n", lines.Select((line, i) => (line, i)).Where(l => l.line.StartsWith("Exception:"))
				.GroupBy(l => lines[l.i].Trim() + lines[l.i + 1].Trim()).Select(g => string.Join(" ", lines.Skip(g.First().i).Take(4).Select(t => t.Trim()))));

			Assert.True(SVO.m_QuestRegisterBattleVO?.m_QuestResult == QuestRegisterBattleVO.RESULT_CLEAR,
				"mode " + (SQ_BattleCtrl.Instance != null ? SQ_BattleCtrl.Instance.m_Mode.ToString() : "no battle") + "; errors:\n" + error);
			Assert.Equal(new[] { "c00001", "c00002" }, SVO.m_QuestRegisterBattleVO.m_PartyRestHP.Keys.OrderBy(k => k));
			Assert.Equal(new[] { "c00001", "c00002" }, SVO.m_QuestRegisterBattleVO.m_PartyMaxHP.Keys.OrderBy(k => k));
			Assert.True(SVO.m_QuestRegisterBattleVO.m_Score > 0);

			UnityEngine.Object.Destroy(SA.m_SQManager.transform.parent.gameObject);
			Engine.RunFrame();
			Directory.Delete(data, true);
		}

		/// <summary>The master tables the quest page and the battle's load read, as the bundled assets hold them.</summary>
		static void GiveMasters()
		{
			ServerAnswer.Master("chara_mast_VOs", """
				[{"chara_id":"c00001","chara_group_id":"g001","rarity":4,"accessory_default_id":"a00001","costume_id":"c00001",
				  "hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g"},
				 {"chara_id":"c00002","chara_group_id":"g002","rarity":4,"accessory_default_id":"a00001","costume_id":"c00002",
				  "hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g"}]
				""", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_mast_VOs", "[{\"accessory_id\":\"a00001\"}]", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_special_skill_level_mast_VOs", "[{\"chara_id\":\"c00001\"},{\"chara_id\":\"c00002\"}]", chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_leader_skill_level_mast_VOs", "[{\"chara_id\":\"c00001\",\"chara_rank\":0,\"buff_id\":\"b001\"},{\"chara_id\":\"c00002\",\"chara_rank\":0,\"buff_id\":\"b001\"}]", chara_leader_skill_level_mast_Proxy.mfLoadAsync, chara_leader_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_image_position_mast_VOs", "[]", chara_image_position_mast_Proxy.mfLoadAsync, chara_image_position_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_touch_rect_mast_VOs", "[]", chara_touch_rect_mast_Proxy.mfLoadAsync, chara_touch_rect_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_zoom_rect_mast_VOs", "[]", chara_zoom_rect_mast_Proxy.mfLoadAsync, chara_zoom_rect_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_voice_mast_VOs", "[]", chara_voice_mast_Proxy.mfLoadAsync, chara_voice_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_attack_rate_mast_VOs", "[]", chara_attack_rate_mast_Proxy.mfLoadAsync, chara_attack_rate_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_mast_VOs", "[]", chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_bgm_mast_VOs", "[]", chara_bgm_mast_Proxy.mfLoadAsync, chara_bgm_mast_Proxy.mfIsLoadFinish);
			// The battle's constants (a missing one reads as 0).
			ServerAnswer.Master("game_const_mast_VOs", """
				[{"id":"PARAM_TECH_UNIT","param":"100"},{"id":"BATTLE_DAMAGE_POWER_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ATK_RATE","param":"1"},
				 {"id":"BATTLE_DAMAGE_PLAYER_DEF_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ENEMY_DEF_RATE","param":"1"},{"id":"BATTLE_COMBO_TIME","param":"2"},
				 {"id":"ENEMY_MAX_NUM","param":"10"},{"id":"DAMAGE_NUMBER_MAX_NUM","param":"10"},{"id":"BATTLE_PINCH_HP_RATE","param":"0.3"}]
				""", game_const_mast_Proxy.mfLoadAsync, game_const_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_buff_mast_VOs", "[{\"id\":\"b001\",\"type\":0}]", battle_buff_mast_Proxy.mfLoadAsync, battle_buff_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_chara_set_mast_VOs", "[]", battle_quest_chara_set_mast_Proxy.mfLoadAsync, battle_quest_chara_set_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mission_mast_VOs", "[]", battle_quest_mission_mast_Proxy.mfLoadAsync, battle_quest_mission_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("motion_anim_mast_VOs", "[]", motion_anim_mast_Proxy.mfLoadAsync, motion_anim_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_mast_VOs", "[]", enemy_mast_Proxy.mfLoadAsync, enemy_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_party_mast_VOs", "[]", tutorial_party_mast_Proxy.mfLoadAsync, tutorial_party_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_battle_mast_VOs", "[]", tutorial_battle_mast_Proxy.mfLoadAsync, tutorial_battle_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_chapter_mast_VOs", "[{\"chapter_id\":\"ch001\"}]", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","quest_name":"Field","battle_type":"normal"}]
				""", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_dificality_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1}]
				""", battle_quest_dificality_mast_Proxy.mfLoadAsync, battle_quest_dificality_mast_Proxy.mfIsLoadFinish);
			// The stage's enemies' group AIs (the map has no enemy).
			ServerAnswer.Master("enemy_group_ai_VOs", "[]", enemy_group_ai_Proxy.mfLoadAsync, enemy_group_ai_Proxy.mfIsLoadFinish);
			// One map: the battle is cleared when that map's waves are over.
			ServerAnswer.Master("battle_quest_rarity_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000}]
				""", battle_quest_rarity_mast_Proxy.mfLoadAsync, battle_quest_rarity_mast_Proxy.mfIsLoadFinish);
		}

		/// <summary>The asset bundles the server serves for the party and the stage, in the data folder's bundle layout.</summary>
		static void GiveBundles(string data)
		{
			// The quest's one stage (map_file st001, stage 1): one map with one wave that holds no enemy, and its field.
			string archive = Path.Combine(data, "StreamingAssets/Android/Tutorial/Archive");
			GiveBundle(archive, "battle_map/st001_00001", "Assets/ExternalResources/Battle_Map/st001_00001/Map/st001_00001.prefab",
				"""{"components": ["BattleStageParam", "BattleMapParam", "BattleWave"]}""");
			GiveBundle(archive, "battle_field/field00000", "Assets/ExternalResources/Battle_Field/Field00000/Field00000.prefab",
				"""{"components": ["BattleFieldParam"]}""");
			GiveEffectBundles(archive);
		}

		/// <summary>One asset bundle in the data folder's layout: the bundle's file and, in the folder of its name, its asset.</summary>
		static void GiveBundle(string archive, string bundle, string asset, string text)
		{
			string dir = Path.Combine(archive, bundle);
			Directory.CreateDirectory(Path.Combine(dir, Path.GetDirectoryName(asset)));
			File.WriteAllText(dir + ".bytes", string.Empty);
			File.WriteAllText(Path.Combine(dir, asset), text);
		}

		/// <summary>The common effects the battle's load reads (BattleEffectManager.LoadOne), each in its own bundle.</summary>
		static void GiveEffectBundles(string archive)
		{
			foreach (var (effect, component) in new[] { ("RoundCall", "BattleEffectCutIn"), ("Focus_line", "BattleEffectCutIn"),
				("SpineGuard", "BattleEffectBase"), ("CriticalHit", "BattleEffectBase"), ("GrabGuide", "BattleEffectGrab"), ("Drop", "BattleEffectItemDrop") })
				GiveBundle(archive, "battle_effect/" + effect.ToLowerInvariant(), "Assets/ExternalResources/battle_Effect/" + effect + ".prefab",
					"{\"components\": [\"" + component + "\"]}");
		}
	}
}
