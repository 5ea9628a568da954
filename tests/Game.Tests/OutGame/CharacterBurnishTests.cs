using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterBurnishTests
	{
		[Fact]
		public void TheBurnishGreetsIsDustedByPatsOnTheCharaShowsTheResultAndReturnsWithTheAnsweredChara()
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterBurnishCtrl burnish = Open(data);
				// The greeting is tapped through; the dusting waits for a pat.
				bool greeted = ScreenRun.Tap("m_CharacterBurnishInputCtrl");
				ScreenRun.RunUntil(() => burnish.m_Mode == SQ_CharacterBurnishCtrl.MODE.INPUT_WAIT_LOOP);
				// A tap beside the chara counts nothing; a pat on it starts the dusting.
				bool besideTapped = ScreenRun.Tap("m_CharacterBurnishInputCtrl");
				Engine.RunFrames(30);
				SQ_CharacterBurnishCtrl.MODE beside = burnish.m_Mode;
				bool patted = ScreenRun.Tap("BurnishInputImage");
				// The skip went with the greeting; the go-next mark waits for the result's end.
				bool hidden = GameObject.Find("m_SkipButtonCtrl") == null && GameObject.Find("m_GoNextObject") == null;
				ScreenRun.RunUntil(() => burnish.m_Mode == SQ_CharacterBurnishCtrl.MODE.RESULT_MESSAGE_LOOP);
				string result = Object.FindObjectOfType<CharacterViewMessageCtrl>().GetComponentInChildren<Text>().text;
				// The last tap returns to the info screen.
				bool ended = ScreenRun.Tap("m_CharacterBurnishInputCtrl");
				Returned();

				Assert.True(greeted && besideTapped && patted && ended, "taps " + greeted + besideTapped + patted + ended);
				Assert.Equal(new Dictionary<string, object> { ["chara_id"] = "c00001" }, CharaProxy.m_Burnish.m_APIProxy.m_param);
				Assert.Equal(SQ_CharacterBurnishCtrl.MODE.INPUT_WAIT_LOOP, beside);
				Assert.True(hidden);
				// The result voice of the trust the Burnish answer raised (Kiyo's visit answered trust 1).
				Assert.Equal("Shining again", result);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void ASkipInTheGreetingReturnsToTheInfoScreenAtOnce()
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterBurnishCtrl burnish = Open(data);
				bool skipped = ScreenRun.Tap("m_SkipButtonCtrl");
				SQ_CharacterBurnishCtrl.MODE after = burnish.m_Mode;
				Returned();

				Assert.True(skipped, "no skip button");
				Assert.Equal(SQ_CharacterBurnishCtrl.MODE.BURNISH_SKIP, after);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Kiyo's table holds no result line for her: the result opens blank and unvoiced, its go-next mark shows, and a tap
		/// returns to the info screen.
		/// </summary>
		[Fact]
		public void ACharaWithoutAResultLineIsBurnishedToABlankResult()
		{
			string data = ScreenRun.Start();
			try
			{
				SQ_CharacterBurnishCtrl burnish = Open(data, """
					[{"chara_id":"c00001","voice_id":"burnishStartVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Dusty?"},
					 {"chara_id":"c00001","voice_id":"burnishDustingVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":""},
					 {"chara_id":"c00001","voice_id":"burnishWipeVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":""}]
					""");
				bool greeted = ScreenRun.Tap("m_CharacterBurnishInputCtrl");
				ScreenRun.RunUntil(() => burnish.m_Mode == SQ_CharacterBurnishCtrl.MODE.INPUT_WAIT_LOOP);
				bool patted = ScreenRun.Tap("BurnishInputImage");
				ScreenRun.RunUntil(() => GameObject.Find("m_GoNextObject") != null);
				string result = Object.FindObjectOfType<CharacterViewMessageCtrl>().GetComponentsInChildren<Text>(true)[0].text;
				bool ended = ScreenRun.Tap("m_CharacterBurnishInputCtrl");
				Returned();

				Assert.True(greeted && patted && ended, "taps " + greeted + patted + ended);
				Assert.Equal("", result);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Kiyo already polished: her burnish button posts nothing and shows her bad mood (its line, not the greeting's), then the
		/// tap prompt once the line is over; a tap brings the info board back.
		/// </summary>
		[Fact]
		public void APolishedCharaRefusesTheBurnishAndATapReturnsToTheBoard()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, voices: """
					[{"chara_id":"c00001","voice_id":"burnishStartVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Dusty?"},
					 {"chara_id":"c00001","voice_id":"commonBadmoodVoiceKey","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Not again"}]
					""");
				SQ_CharacterInfoCtrl info = CharacterInfoTests.Open(Kiyo.Replace("dirty", "normal"));
				ScreenRun.KeepLog();
				bool tapped = ScreenRun.Tap("m_BurnishButton");
				bool prompt() => info.mode == CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_INPUT_WAIT && GameObject.Find("m_TapScreenUIObject") != null;
				ScreenRun.RunUntil(prompt);
				string error = ScreenRun.Errors();
				Assert.True(tapped && prompt(), "no tap prompt (" + info.mode + "); errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal("Not again", Object.FindObjectOfType<CharacterViewMessageCtrl>().GetComponentInChildren<Text>().text);
				CharacterInfoTests.Tap(info, "m_CharacterViewInputCtrl");
				Assert.False(CharaProxy.m_Burnish.m_call);
				Assert.Null(GameObject.Find("m_TapScreenUIObject"));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		// Kiyo, picked on the character list, wants polishing (burnish_flg, not "normal"); the Burnish answer polishes her and raises her trust.
		const string Kiyo = """
			{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","status":"dirty","burnish_flg":true,"trust_level":1,"level":10,"exp_table":[0,100]}
			""";
		const string Polished = """
			{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","status":"normal","trust_level":2,"user_trust_state":1,"level":10,"exp_table":[0,100]}
			""";

		/// <summary>
		/// Runs until the info screen, opened again, waits for input, its posts answered with the polished Kiyo the server then
		/// holds, without an error logged.
		/// </summary>
		static void Returned()
		{
			SQ_CharacterInfoCtrl info = null;
			ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP,
				(CharaProxy.m_List, "{\"chara\":[" + Polished + "]}"), (ItemBoxProxy.m_List, """{"item":[]}"""), (CharaProxy.m_Visit, "{\"chara\":" + Polished + "}"));
			string error = ScreenRun.Errors();
			Assert.True(info != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, "no info input loop (" + info?.mode + "); errors:\n" + error);
			Assert.True(error.Length == 0, error);
		}

		/// <summary>
		/// The info screen's burnish button, answered, opens the burnish screen, which greets with the voice of the chara's trust
		/// (as the answer raised it): the screen in its greeting. <paramref name="voices"/>, if given, are the voice table's rows instead.
		/// </summary>
		static SQ_CharacterBurnishCtrl Open(string data, string voices = null)
		{
			ScreenRun.Player(data, voices: voices ?? """
				[{"chara_id":"c00001","voice_id":"burnishStartVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Dusty?"},
				 {"chara_id":"c00001","voice_id":"burnishDustingVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":""},
				 {"chara_id":"c00001","voice_id":"burnishWipeVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":""},
				 {"chara_id":"c00001","voice_id":"burnishResultVoiceKeys_1","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Thanks"},
				 {"chara_id":"c00001","voice_id":"burnishResultVoiceKeys_2","emote_id":1,"apple_flg":1,"trust_level":2,"message":"Shining again"}]
				""");
			CharacterInfoTests.Open(Kiyo);
			ScreenRun.KeepLog();
			ScreenRun.Tap("m_BurnishButton");
			SQ_CharacterBurnishCtrl burnish = null;
			ScreenRun.RunUntil(() => (burnish = Object.FindObjectOfType<SQ_CharacterBurnishCtrl>()) != null && burnish.m_Mode == SQ_CharacterBurnishCtrl.MODE.BEFORE_MESSAGE_LOOP,
				(CharaProxy.m_Burnish, "{\"chara\":" + Polished + "}"));
			return burnish;
		}
	}
}
