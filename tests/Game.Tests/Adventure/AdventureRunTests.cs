using System;
using System.IO;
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
		public void TheControllerRunsAParsedScriptThroughItsJumpsToTheEnd()
		{
			SVO._AdventureScriptParsed = SQ_AdventureCtrl.mfParseScript(
				"JUMP label=B\n" +
				"RETURN_VALUE return_value=5\n" +
				"END\n" +
				"LABEL label=B\n" +
				"RETURN_VALUE return_value=2\n" +
				"END\n");
			GiveAdventureUI();
			SQ_AdventureCtrl adventure = new GameObject("SQ_AdventureCtrl", typeof(RectTransform)).AddComponent<SQ_AdventureCtrl>();

			adventure.Run(false, true);
			Assert.True(adventure.IsLoadFinish());
			adventure.StartAdv(false);
			for (int i = 0; i < 60 && !adventure.IsFinish(); i++)
				Engine.RunFrame();

			Assert.True(adventure.IsFinish());
			Assert.Equal(2, SVO._AdventureSelectorReturnValue);
			SVO._AdventureScriptParsed = null;
			UnityEngine.Object.Destroy(adventure.gameObject);
		}

		[Fact]
		public void AStoryLoadsAnEmoteWaitsForItsMotionShowsAColouredMessageInTheBackLogAndSelects()
		{
			GiveAdventureUI();
			// The character's motion data: its "wave" and "nod" timelines last half a second.
			string data = Path.Combine(Path.GetTempPath(), "adventure-test-" + Guid.NewGuid().ToString("N"));
			ServerAnswer.Bundle(data, "character/c00001", ("Assets/ExternalResources/character/c00001/motion_image/c00001psb.bytes", "{\"diff\": {\"wave\": 0.5, \"nod\": 0.5}}"));
			string savedData = Engine.DataPath;
			Engine.DataPath = ServerAnswer.DataPath;
			ServerAnswer.Master("chara_anime_mast_VOs", "[]", chara_anime_mast_Proxy.mfLoadAsync, chara_anime_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_image_position_mast_VOs", "[]", chara_image_position_mast_Proxy.mfLoadAsync, chara_image_position_mast_Proxy.mfIsLoadFinish);
			Engine.DataPath = data;
			if (SA.m_AssetBundleManager == null)
				new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			SVO.on_view_chara = new CharaVO();

			SVO._AdventureScriptParsed = SQ_AdventureCtrl.mfParseScript(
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
			GameObject root = new GameObject("SQ_AdventureCtrl", typeof(RectTransform));
			SQ_AdventureCtrl adventure = root.AddComponent<SQ_AdventureCtrl>();

			adventure.Run(false, true);
			adventure.StartAdv(false);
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
			// The shake pushes the emote to and fro for its 20 frames.
			for (int i = 0; i < 30 && player.outerForce == Vector2.zero; i++)
				Engine.RunFrame();
			Assert.NotEqual(Vector2.zero, player.outerForce);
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

			SVO._AdventureScriptParsed = null;
			Engine.DataPath = savedData;
			UnityEngine.Object.Destroy(root);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// The adventure screen as SQ_DataLoad leaves it: resident_resource_mast names it (type 3) and ResidentResourceManager
		/// loads it from the Adventure bundle into its cache. The prefab, loaded once a run, holds the emote and effect bases,
		/// message lines (with outline and gradation), the parts of an emote, a back log line and a choice.
		/// </summary>
		private static void GiveAdventureUI()
		{
			if (SA.m_ResidentResourceManager != null && SA.m_ResidentResourceManager.FindAdventureUI("AdventureUI") != null)
				return;
			string savedData = Engine.DataPath;
			Engine.DataPath = ServerAnswer.DataPath;
			ServerAnswer.Bundle(Engine.DataPath, "scene_ui/adventure", ("Assets/ExternalResources/scene_ui/Adventure/prefab/AdventureUI.prefab", """
				{"components": ["UnityEngine.RectTransform", "AdventureUI"],
				 "lists": {"m_CharEmoteBases": 3, "m_CharEffectBases": 3,
					"m_MessageCtrl._objMessLinesNorm": 3, "m_MessageCtrl._textMessLinesNorm": 3,
					"m_MessageCtrl._objMessLinesRuby": 3, "m_MessageCtrl._textMessLinesRuby": 3, "m_MessageCtrl._objNameWindows": 2,
					"m_obj_BackLogNode.m_MessageTexts": 3, "m_obj_BackLogNode.m_RubyTexts": 3},
				 "children": {"m_MessageCtrl._textMessLinesNorm[]": ["TextAlphaSendCtrl", "UiOutline2D", "UiGradation2D"],
					"m_obj_EmoteRenderImagePrefab01": ["UnityEngine.Animator", "EmoteRenderImageCtrl"],
					"m_obj_EmoteRenderImagePrefab01.m_ImageRectTransform": ["UnityEngine.UI.RawImage"],
					"m_obj_BackLogNode": ["AdventureBackLogNode"],
					"m_AdvSelectCtrl.m_obj_SelectCaseNode": ["AdventureSelectNode"]}}
				"""));
			ServerAnswer.Master("resident_resource_mast_VOs", "[{\"type\": 3, \"key\": \"AdventureUI\", \"level\": 0}]",
				resident_resource_mast_Proxy.mfLoadAsync, resident_resource_mast_Proxy.mfIsLoadFinish);
			if (SA.m_ResidentResourceManager == null)
				new GameObject("ResidentResourceManager").AddComponent<ResidentResourceManager>();
			SA.m_ResidentResourceManager.StartCoroutine(SA.m_ResidentResourceManager.LoadAll());
			for (int i = 0; i < 10 && SA.m_ResidentResourceManager.FindAdventureUI("AdventureUI") == null; i++)
				Engine.RunFrame();
			Engine.DataPath = savedData;
		}
	}
}
