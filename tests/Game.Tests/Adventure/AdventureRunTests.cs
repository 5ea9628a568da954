using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Adventure
{
	[Collection("Unity frame loop")]
	public class AdventureRunTests
	{
		[Fact]
		public void TheControllerRunsAServedScriptThroughItsJumpsToTheEnd()
		{
			string data = Start();
			SQ_AdventureCtrl adventure = Open(data,
				"JUMP label=B\n" +
				"RETURN_VALUE return_value=5\n" +
				"END\n" +
				"LABEL label=B\n" +
				"RETURN_VALUE return_value=2\n" +
				"END\n");
			for (int i = 0; i < 60 && !adventure.IsFinish(); i++)
				Engine.RunFrame();

			Assert.True(adventure.IsFinish());
			Assert.Equal(2, SVO._AdventureSelectorReturnValue);
			Close(data);
		}

		[Fact]
		public void AStoryLoadsAnEmoteWaitsForItsMotionShowsAColouredMessageInTheBackLogAndSelects()
		{
			string data = Start();
			// The character's motion data: its "wave" and "nod" timelines last half a second.
			ServerAnswer.Bundle(data, "character/c00001", ("Assets/ExternalResources/character/c00001/motion_image/c00001psb.bytes", "{\"diff\": {\"wave\": 0.5, \"nod\": 0.5}}"));
			ServerAnswer.Master("chara_anime_mast_VOs", "[]", chara_anime_mast_Proxy.mfLoadAsync, chara_anime_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_image_position_mast_VOs", "[]", chara_image_position_mast_Proxy.mfLoadAsync, chara_image_position_mast_Proxy.mfIsLoadFinish);
			SVO.on_view_chara = new CharaVO();

			SQ_AdventureCtrl adventure = Open(data,
				"EMOTE_LOAD_WAIT chara=c00001 pos=left\n" +
				"EMOTE_SHOW_WAIT chara=c00001 pos=left label=wave\n" +
				"EMOTE_SHAKE chara=c00001 pos=left time=20 cycle=0.05\n" +
				"EMOTE_SHOW chara=c00001 pos=left label=nod switch=1\n" +
				"MESSAGE name=Kiyo text=\"ab[switch1][COLOR:BASE_red:OUTLINE_black:GRAD_yellow]c[/COLOR]d\"\n" +
				"MESSAGE talker=player text=\"twenty-one characters\"\n" +
				"SELECT\n" +
				"CASE opt=1 label=YES text=\"yes\"\n" +
				"CASE opt=2 label=NO text=\"no\"\n" +
				"LABEL label=NO\nEND\nLABEL label=YES\nEND\n");
			GameObject root = adventure.gameObject;
			AdventureUI ui = root.GetComponentInChildren<AdventureUI>();
			AdventureMessageCtrl window = ui.m_MessageCtrl;
			EmotePlayer player = null;
			for (int i = 0; i < 30 && (player == null || !player.IsTimelinePlaying("wave")); i++)
			{
				Engine.RunFrame();
				player = ui.m_CharEmoteBases[0].GetComponentInChildren<EmotePlayer>();
			}
			// The motion plays for the length its data gives, and the message waits for it.
			Assert.True(player.IsTimelinePlaying("wave"));
			Assert.Equal(string.Empty, window._textMessLinesNorm[0].text);
			// The shake pushes the emote to and fro for its 20 frames, turning each cycle (0.05 s, three frames).
			for (int i = 0; i < 60 && player.outerForce == Vector2.zero; i++)
				Engine.RunFrame();
			List<float> sway = new List<float>();
			for (int i = 0; i < 30 && player.outerForce != Vector2.zero; i++)
			{
				sway.Add(player.outerForce.x);
				Engine.RunFrame();
			}
			// Runs of one sign: none outlasts a cycle.
			List<int> runs = new List<int> { 1 };
			for (int i = 1; i < sway.Count; i++)
				if (Math.Sign(sway[i]) == Math.Sign(sway[i - 1])) runs[runs.Count - 1]++; else runs.Add(1);
			Assert.True(sway.Count >= 18 && runs.Count >= 5 && runs.All(r => r <= 4), string.Join(",", sway));
			// The emote with switch=1 plays once the message has sent the two characters before [switch1].
			for (int i = 0; i < 60 && !player.IsTimelinePlaying("nod"); i++)
				Engine.RunFrame();
			Assert.True(player.IsTimelinePlaying("nod"));
			Assert.StartsWith("ab", window._textMessLinesNorm[0].text);
			Engine.RunFrames(40);
			Assert.False(player.IsTimelinePlaying("wave"));
			Assert.Equal("Kiyo", window._textNameWindow.text);
			Assert.Equal(Vector2.zero, player.outerForce);
			Assert.Equal("ab<color=red>c</color>d", window._textMessLinesNorm[0].text);
			Assert.Equal(Color.black, (Color)window._textMessLinesNorm[0].GetComponent<UiOutline2D>().Color);
			Assert.Equal(Color.yellow, (Color)window._textMessLinesNorm[0].GetComponent<UiGradation2D>().ColorRight);
			Assert.Contains("abcd", ui.m_objBackLogBase.GetComponentInChildren<AdventureBackLogNode>().GetComponentsInChildren<Text>().Select(t => t.text));

			// The player's line of more than 20 characters takes the wider window.
			ButtonCtrl next = root.GetComponentsInChildren<ButtonCtrl>().First(b => b.name == "m_BtnCtrlNext");
			next.OnPointerClick(null);
			Engine.RunFrame();
			Assert.Equal(AdventureMessWindowSize._SIZE_WINDOW[1], window._rectWinAndMess.sizeDelta);
			next.OnPointerClick(null);
			Engine.RunFrame();
			next.OnPointerClick(null);
			Engine.RunFrame();
			AdventureSelectNode[] choices = ui.m_AdvSelectCtrl.GetComponentsInChildren<AdventureSelectNode>().Where(n => n.name != "m_obj_SelectCaseNode").ToArray();
			Assert.Equal(new[] { "yes", "no" }, choices.Select(c => c._txtName.text));
			choices[0].OnPointerClick(null);
			for (int i = 0; i < 10 && !adventure.IsFinish(); i++)
				Engine.RunFrame();
			Assert.True(adventure.IsFinish());
			Assert.Equal(1, SVO._AdventureSelectorReturnValue);
			Close(data);
		}

		[Fact]
		public void AStoryRunToStartOnLoadRunsAndWaitsForItsCallerToCloseItAsTheScriptViewerDoesTwice()
		{
			string data = Start();
			foreach (int value in new[] { 7, 8 })
			{
				// ScriptViewer.OnClickScriptStartButtonEx: Run(.., false), no StartAdv; once IsFinish, it unloads ADVENTURE itself.
				ServerAnswer.Bundle(data, "adventure_scriptdata/main", ("Assets/ExternalResources/Adventure_ScriptData/main/m000" + value + ".txt", "RETURN_VALUE return_value=" + value + "\nEND\n"));
				SVO._AdventureScriptParsed = null;
				SVO._AdventureScenarioID = "m000" + value;
				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, () => SQ_AdventureCtrl.Instance.Run(false, false, false));
				for (int i = 0; i < 60 && !(SQ_AdventureCtrl.Instance != null && SQ_AdventureCtrl.Instance.IsFinish()); i++)
					Engine.RunFrame();
				Assert.True(SQ_AdventureCtrl.Instance != null && SQ_AdventureCtrl.Instance.IsFinish());
				Assert.Equal(value, SVO._AdventureSelectorReturnValue);
				Engine.RunFrames(3);
				Assert.True(SQ_AdventureCtrl.Instance != null && SQ_AdventureCtrl.Instance.IsFinish());
				if (value == 7)
				{
					SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);
					Engine.RunFrame();
				}
			}
			Close(data);
		}

		/// <summary>The start's resident managers on a copy of the data folder, with the adventure screen cached.</summary>
		private static string Start()
		{
			string data = ScreenRun.Start();
			CacheAdventureUI();
			return data;
		}

		/// <summary>
		/// The story as the game's callers open it: the script served in the main scenario bundle, SVO naming it (no parsed
		/// script), ADVENTURE loaded additively, Run once loaded and StartAdv once its load is finished.
		/// </summary>
		private static SQ_AdventureCtrl Open(string data, string script)
		{
			ServerAnswer.Bundle(data, "adventure_scriptdata/main", ("Assets/ExternalResources/Adventure_ScriptData/main/m0001.txt", script));
			SVO._AdventureScriptParsed = null;
			SVO._AdventureIsReady = true;
			SVO._AdventureCharaID = string.Empty;
			SVO._AdventureScenarioID = "m0001";
			SVO._AdventureCallCsRead = false;
			SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, () => SQ_AdventureCtrl.Instance.Run(false, true, false));
			for (int i = 0; i < 30 && !(SQ_AdventureCtrl.Instance != null && SQ_AdventureCtrl.Instance.IsLoadFinish()); i++)
				Engine.RunFrame();
			Assert.True(SQ_AdventureCtrl.Instance.IsLoadFinish());
			SQ_AdventureCtrl.Instance.StartAdv(false);
			return SQ_AdventureCtrl.Instance;
		}

		/// <summary>The caller unloads the finished story; the start's objects and the data folder go.</summary>
		private static void Close(string data)
		{
			SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);
			ScreenRun.Finish(data);
		}

		/// <summary>
		/// The adventure screen as SQ_DataLoad leaves it: resident_resource_mast names it (type 3) and ResidentResourceManager
		/// loads it into its cache from the bundle the app ships in its own archive (the start's data, scene_ui/adventure).
		/// </summary>
		internal static void CacheAdventureUI()
		{
			ServerAnswer.Master("resident_resource_mast_VOs", "[{\"type\": 3, \"key\": \"AdventureUI\", \"level\": 0}]",
				resident_resource_mast_Proxy.mfLoadAsync, resident_resource_mast_Proxy.mfIsLoadFinish);
			SA.m_ResidentResourceManager.StartCoroutine(SA.m_ResidentResourceManager.LoadAll());
			for (int i = 0; i < 10 && SA.m_ResidentResourceManager.FindAdventureUI("AdventureUI") == null; i++)
				Engine.RunFrame();
		}
	}
}
