using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterReviseTests
	{
		[Fact]
		public void ASoulWithItsMaterialsIsStrengthenedAndOneWithoutIsRefused()
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterInfoCtrl info = Open(data, specialSouls: 10);
				// Defense wants three oils and Kiyo holds one: its dialog lists the one material and only closes, and nothing is posted.
				CharacterReviseReviseDialogCtrl dialog = Object.FindObjectOfType<CharacterReviseReviseDialogCtrl>();
				CharacterInfoTests.Tap(info, Icon("Defense"), "m_ButtonCtrl");
				Assert.False(Shown(dialog, "m_YesButton"));
				Assert.Single(dialog.GetComponentsInChildren<CharacterReviseItemIconCtrl>());
				CharacterInfoTests.Tap(info, dialog, "m_CloseButton");
				Assert.False(CharaProxy.m_Revise.m_call);
				// Attack wants two whetstones of her three: its revise is posted, and the server answers it with one left.
				CharacterInfoTests.Tap(info, Icon("Attack"), "m_ButtonCtrl");
				CharacterInfoTests.Tap(info, dialog, "m_YesButton", (CharaProxy.m_Revise, """
					{"chara":{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"exp_table":[0,100]},
					 "item_got":[{"item_id":"i01","item_type":"I","cnt_after":1}]}
					"""), (CharaProxy.m_ReviseCheck, Sheets(attack: true, second: false)));
				Assert.Equal(new Dictionary<string, object> { ["chara_id"] = "c00001", ["soul_id"] = "s1" }, CharaProxy.m_Revise.m_APIProxy.m_param);
				CharacterInfoProductionDialogCtrl result = Result();
				Assert.True(result != null, "no revise result");
				CharacterInfoTests.Tap(info, result, "m_NextButton");

				Assert.True(Icon("Attack").m_SoulRelease.release);
				Assert.False(Icon("Defense").m_SoulRelease.release);
				Assert.Equal(1, SVO.item_list.GetItemVoFromId("i01").cnt);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// At level 4, below the level 5 her souls want, Defense's dialog (wanting three oils, of which she holds one) shows the level
		/// warning alone, only closes, and nothing is posted.
		/// </summary>
		[Fact]
		public void ASoulAboveHerLevelWithTooFewMaterialsShowsTheLevelWarning()
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterInfoCtrl info = Open(data, specialSouls: 10, level: 4);
				CharacterReviseReviseDialogCtrl dialog = Object.FindObjectOfType<CharacterReviseReviseDialogCtrl>();
				CharacterInfoTests.Tap(info, Icon("Defense"), "m_ButtonCtrl");
				Assert.False(Shown(dialog, "m_YesButton"));
				Assert.Equal(new[] { "CHARACETR_REVISE_WARING_CHARA_LEVEL" }, dialog.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.StartsWith("CHARACETR_REVISE_")));
				CharacterInfoTests.Tap(info, dialog, "m_CloseButton");
				Assert.False(CharaProxy.m_Revise.m_call);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The second sheet's unlock opens its dialog: with too few special souls it offers no yes and nothing is posted; with
		/// enough, its yes ranks Kiyo up (CharaRankUp), the result is shown and the sheet opens.
		/// </summary>
		[Theory]
		[InlineData(10)]
		[InlineData(30)]
		public void TheNextSheetIsRefusedWithTooFewSpecialSoulsAndRanksUpWithEnough(int specialSouls)
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterInfoCtrl info = Open(data, specialSouls);
				CharacterReviseSheetDialogCtrl dialog = Object.FindObjectOfType<CharacterReviseSheetDialogCtrl>();
				CharacterInfoTests.Tap(info, Sheet("Second"), "m_UnlockButton");
				Assert.Equal(specialSouls >= 30, Shown(dialog, "m_YesButton"));
				if (specialSouls >= 30)
				{
					CharacterInfoTests.Tap(info, dialog, "m_YesButton", (CharaProxy.m_RankUp, """
						{"chara":{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"chara_rank":2,"exp_table":[0,100]},
						 "item_got":[{"item_id":"charaSpecialSoulID","item_type":"I","cnt_after":0}]}
						"""), (CharaProxy.m_ReviseCheck, Sheets(attack: false, second: true)));
					Assert.Equal(new Dictionary<string, object> { ["chara_id"] = "c00001", ["soul_id"] = "charaSpecialSoulID" }, CharaProxy.m_RankUp.m_APIProxy.m_param);
					CharacterInfoTests.Tap(info, Result(), "m_NextButton");
				}
				else
					Assert.False(CharaProxy.m_RankUp.m_call); // with too few, no CharaRankUp at all
				Assert.Equal(specialSouls >= 30, Sheet("Second").GetComponentsInChildren<Transform>(true).First(t => t.name == "m_ActiveObject").gameObject.activeSelf);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Jin, an SR, unlocks the second sheet through the soul choice: with his SR souls, too few, the sheet dialog offers no yes
		/// and nothing is posted; with the UR souls its yes ranks him up (CharaRankUp with the UR soul).
		/// </summary>
		[Fact]
		public void AnSRsSheetIsRefusedWithTooFewSRSoulsAndRanksUpWithURSouls()
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterInfoCtrl info = Open(data, specialSouls: 30, jin: true);
				CharacterReviseRankupSRDialogCtrl choice = Object.FindObjectOfType<CharacterReviseRankupSRDialogCtrl>();
				CharacterReviseSheetDialogCtrl dialog = Object.FindObjectOfType<CharacterReviseSheetDialogCtrl>();
				CharacterInfoTests.Tap(info, Sheet("Second"), "m_UnlockButton");
				CharacterInfoTests.Tap(info, choice, "m_SRCharaSoulButtonCtrl");
				Assert.False(Shown(dialog, "m_YesButton"));
				CharacterInfoTests.Tap(info, dialog, "m_CloseButton");
				Assert.False(CharaProxy.m_RankUp.m_call);

				CharacterInfoTests.Tap(info, Sheet("Second"), "m_UnlockButton");
				CharacterInfoTests.Tap(info, choice, "m_URCharaSoulButtonCtrl");
				CharacterInfoTests.Tap(info, dialog, "m_YesButton", (CharaProxy.m_RankUp, """
					{"chara":{"chara_id":"c00011","chara_group_id":"g002","costume_id":"c00011","background_id":"bg001","level":10,"chara_rank":2,"exp_table":[0,100]},
					 "item_got":[{"item_id":"charaSpecialSoulID","item_type":"I","cnt_after":0}]}
					"""), (CharaProxy.m_ReviseCheck, Sheets(attack: false, second: true)));
				Assert.Equal(new Dictionary<string, object> { ["chara_id"] = "c00011", ["soul_id"] = "charaSpecialSoulID" }, CharaProxy.m_RankUp.m_APIProxy.m_param);
				CharacterInfoTests.Tap(info, Result(), "m_NextButton");
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The revise part of Kiyo's info screen, opened on her revise button: an open first sheet of two souls (Attack, wanting
		/// two whetstones, of which she holds three; Defense, wanting three oils, of which she holds one) and a closed second
		/// sheet, opened by thirty special souls (she holds <paramref name="specialSouls"/>, and ten SR souls), at level 10 or <paramref name="level"/>;
		/// or the same of Jin's (c00011, SR).
		/// </summary>
		static SQ_CharacterInfoCtrl Open(string data, int specialSouls, bool jin = false, int level = 10)
		{
			string id = jin ? "c00011" : "c00001";
			ScreenRun.Player(data, souls: """
				[{"soul_type":"atk1","name":"Attack","desc":"","type":"sta","set":1,"value":10},{"soul_type":"def1","name":"Defense","desc":"","type":"sta","set":1,"value":5}]
				""", items: """
				[{"item_id":"i01","name":"Whetstone","item_type":"I","rarity":1},{"item_id":"i02","name":"Oil","item_type":"I","rarity":1},
				 {"item_id":"charaSpecialSoulID","name":"Special soul","item_type":"I","rarity":4},{"item_id":"charaSoulID","name":"SR soul","item_type":"I","rarity":3}]
				""");
			ServerAnswer.Master("chara_soul_release_mast_VOs", """
				[{"soul_id":"s1","soul_type":"atk1","release_rank":1,"release_level":5,"item_info":"I:i01:2"},
				 {"soul_id":"s2","soul_type":"def1","release_rank":1,"release_level":5,"item_info":"I:i02:3"},
				 {"soul_id":"s3","soul_type":"atk1","release_rank":2,"release_level":5,"item_info":"I:i01:5"}]
				""", chara_soul_release_mast_Proxy.mfLoadAsync, chara_soul_release_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_sheet_mast_VOs", """
				[{"chara_id":"c00001","sheet_id":1,"sheet_name":"First","release_sheet_rank":1,"release_sheet_rank_soul_point":0,"soul_id":"s1"},
				 {"chara_id":"c00001","sheet_id":1,"sheet_name":"First","release_sheet_rank":1,"release_sheet_rank_soul_point":0,"soul_id":"s2"},
				 {"chara_id":"c00001","sheet_id":2,"sheet_name":"Second","release_sheet_rank":2,"release_sheet_rank_soul_point":30,"soul_id":"s3"}]
				""".Replace("c00001", id), chara_soul_sheet_mast_Proxy.mfLoadAsync, chara_soul_sheet_mast_Proxy.mfIsLoadFinish);
			// The revise icons' pictures.
			ServerAnswer.Bundle(data, "chara_revise/icon", ("Assets/ExternalResources/chara_revise/icon/sta001.png", string.Empty));
			SQ_CharacterInfoCtrl info = CharacterInfoTests.Open($$"""{"chara_id":"{{id}}","chara_group_id":"{{(jin ? "g002" : "g001")}}","costume_id":"{{id}}","background_id":"bg001","level":{{level}},"exp_table":[0,100]}""",
				"""[{"item_id":"i01","item_type":"I","cnt":3},{"item_id":"i02","item_type":"I","cnt":1},{"item_id":"charaSoulID","item_type":"I","cnt":10},{"item_id":"charaSpecialSoulID","item_type":"I","cnt":""" + specialSouls + "}]", id);
			CharacterInfoTests.Tap(info, "m_SoulReviceButton", (CharaProxy.m_ReviseCheck, Sheets(attack: false, second: false)));
			return info;
		}

		/// <summary>The CharaReviseCheck answer: the first sheet open, Attack strengthened or not, the second sheet open or not.</summary>
		static string Sheets(bool attack, bool second) => $$"""
			{"soul_sheet":[{"sheet_id":1,"sheet_type":"normal","open":true,"soul_release":[
			  {"soul_group_id":"g1","soul_id":"s1","release":{{(attack ? "true" : "false")}},"release_order":1},{"soul_group_id":"g1","soul_id":"s2","release":false,"release_order":2}]},
			 {"sheet_id":2,"sheet_type":"normal","open":{{(second ? "true" : "false")}},"soul_release":[{"soul_group_id":"g2","soul_id":"s3","release":false,"release_order":1}]}]}
			""";

		/// <summary>The result dialog open (the revise part's, not the gift's), or null.</summary>
		static CharacterInfoProductionDialogCtrl Result() => Object.FindObjectsOfType(typeof(CharacterInfoProductionDialogCtrl)).Cast<CharacterInfoProductionDialogCtrl>().FirstOrDefault(d => d.IsOpen());

		/// <summary>Whether the dialog shows its button of that name.</summary>
		static bool Shown(Component dialog, string button) => dialog.GetComponentsInChildren<ButtonCtrl>().Any(b => b.name == button);

		/// <summary>The revise sheet shown under that name.</summary>
		static CharacterReviseSheetCtrl Sheet(string name) => Object.FindObjectsOfType(typeof(CharacterReviseSheetCtrl)).Cast<CharacterReviseSheetCtrl>()
			.First(s => s.GetComponentsInChildren<Text>().Any(text => text.text == name));

		/// <summary>The first sheet's icon of that soul.</summary>
		static CharacterReviseIconCtrl Icon(string soul) => Sheet("First").GetComponentsInChildren<CharacterReviseIconCtrl>().First(icon => icon.charaSoulMastVO?.name == soul);
	}
}
