using BattleDefineStart;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterBurnishTests
	{
		[Fact]
		public void TheBurnishButtonPostsTheBurnishWhoseAnswerReplacesTheViewedCharaAndTheBurnishScreenWaitsForInput()
		{
			string data = ScreenRun.Start();
			// The voices the burnish screen opens and closes with.
			ScreenRun.Player(data, voices: """
				[{"chara_id":"c00001","voice_id":"burnishStartVoiceKeys_1","emote_id":1,"apple_flg":1,"message":""},
				 {"chara_id":"c00001","voice_id":"burnishResultVoiceKeys_1","emote_id":1,"apple_flg":1,"message":""}]
				""");
			// Kiyo, picked on the character list, wants polishing (burnish_flg, not "normal").
			SVO.on_view_chara = new CharaVO { chara_id = "c00001" };
			const string kiyo = """
				{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","status":"dirty","burnish_flg":true,"trust_level":1,"level":10,"exp_table":[0,100]}
				""";
			(BaseProxy, string)[] answers =
			{
				(CharaProxy.m_List, "{\"chara\":[" + kiyo + "]}"),
				(ItemBoxProxy.m_List, """{"item":[]}"""),
				(CharaProxy.m_Visit, "{\"chara\":" + kiyo + "}"),
				(CharaProxy.m_Burnish, """
					{"chara":{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","status":"normal","trust_level":2,"user_trust_state":1}}
					"""),
			};

			ScreenRun.Open(SQManager.SQ.CHARACTER_INFO);
			SQ_CharacterInfoCtrl info = null;
			ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, answers);
			bool tapped = Launcher.Tap("m_BurnishButton");
			SQ_CharacterBurnishCtrl burnish = null;
			ScreenRun.RunUntil(() => (burnish = Object.FindObjectOfType<SQ_CharacterBurnishCtrl>()) != null && burnish.m_Mode == SQ_CharacterBurnishCtrl.MODE.INPUT_WAIT_LOOP, answers);
			string error = ScreenRun.Errors();

			Assert.True(tapped, "no input loop on the info screen (" + info?.mode + "); errors:\n" + error);
			Assert.True(burnish != null && burnish.m_Mode == SQ_CharacterBurnishCtrl.MODE.INPUT_WAIT_LOOP,
				"no burnish input loop (" + Launcher.ActiveScene + " " + burnish?.m_Mode + "); errors:\n" + error);
			Assert.True(error.Length == 0, error);
			Assert.Equal(2, SVO.on_view_chara.trust_level);
			Assert.Equal(1, SVO.on_view_chara.user_trust_state);
			Assert.Same(SVO.on_view_chara, Assert.Single(SVO.chara_list.chara));
			ScreenRun.Finish(data);
		}
	}
}
