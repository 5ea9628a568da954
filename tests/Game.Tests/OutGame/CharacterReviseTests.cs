using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterReviseTests
	{
		[Fact]
		public void TheCharacterInfoScreenOpensItsReviseSheetFromTheAnswerWithItsIcons()
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data, souls: """[{"soul_type":"atk1","name":"Attack","desc":"","type":"sta","set":1,"value":10}]""");
			ServerAnswer.Master("chara_soul_release_mast_VOs", """
				[{"soul_id":"s1","soul_type":"atk1","release_rank":1,"release_level":5,"item_info":"I:i01:2"}]
				""", chara_soul_release_mast_Proxy.mfLoadAsync, chara_soul_release_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_sheet_mast_VOs", """
				[{"chara_id":"c00001","sheet_id":1,"sheet_name":"First","release_sheet_rank":1,"release_sheet_rank_soul_point":30,"soul_id":"s1"}]
				""", chara_soul_sheet_mast_Proxy.mfLoadAsync, chara_soul_sheet_mast_Proxy.mfIsLoadFinish);
			// The revise icons' pictures.
			ServerAnswer.Bundle(data, "chara_revise/icon", ("Assets/ExternalResources/chara_revise/icon/sta001.png", string.Empty));
			// Kiyo, picked on the character list.
			SVO.on_view_chara = new CharaVO { chara_id = "c00001" };
			(BaseProxy, string)[] answers =
			{
				(CharaProxy.m_List, """
					{"chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"max_level":50,"exp_table":[0,100]}]}
					"""),
				(ItemBoxProxy.m_List, """{"item":[]}"""),
				(CharaProxy.m_Visit, """{"chara":{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"exp_table":[0,100]}}"""),
				(CharaProxy.m_ReviseCheck, """
					{"soul_sheet":[{"sheet_id":1,"sheet_type":"normal","open":true,"soul_release":[
					{"soul_group_id":"g1","soul_id":"s1","release":false,"release_order":1}]}]}
					"""),
			};

			ScreenRun.Open(SQManager.SQ.CHARACTER_INFO);
			SQ_CharacterInfoCtrl info = null;
			ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, answers);
			bool tapped = Launcher.Tap("m_SoulReviceButton");
			CharacterReviseSheetCtrl sheet = null;
			// The sheet made from the answer (among the carousel's template), named as its master names it.
			ScreenRun.RunUntil(() => (sheet = Object.FindObjectsOfType(typeof(CharacterReviseSheetCtrl)).Cast<CharacterReviseSheetCtrl>()
				.FirstOrDefault(s => s.GetComponentsInChildren<Text>().Any(text => text.text == "First"))) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, answers);
			string error = ScreenRun.Errors();

			// The info screen's input loop, then the revise part's: its sheet made from the answer, with the soul's icon.
			Assert.True(tapped, "no input loop on the info screen (" + info?.mode + "); errors:\n" + error);
			Assert.True(sheet != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, "no revise input loop (" + info.mode + "); errors:\n" + error);
			Assert.True(error.Length == 0, error);
			Assert.Contains(sheet.GetComponentsInChildren<CharacterReviseIconCtrl>(), icon => icon.charaSoulMastVO?.name == "Attack");
			ScreenRun.Finish(data);
		}
	}
}
