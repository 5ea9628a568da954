using System.IO;
using System.Linq;
using BattleDefineStart;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Adventure
{
	[Collection("Unity frame loop")]
	public class EmoteViewerTests
	{
		/// <summary>
		/// The viewer with the adventure screen resident (as SQ_DataLoad leaves it when the master names it) or, when it is not,
		/// loaded from its downloaded bundle, which ends a frame or more after the request.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheEmoteViewerLoadsAChosenCharacterAndWaitsForInputAgain(bool resident)
		{
			string data = ScreenRun.Start();
			if (resident)
				AdventureRunTests.CacheAdventureUI();
			ServerAnswer.Master("chara_anime_mast_VOs", "[]", chara_anime_mast_Proxy.mfLoadAsync, chara_anime_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_image_position_mast_VOs", "[]", chara_image_position_mast_Proxy.mfLoadAsync, chara_image_position_mast_Proxy.mfIsLoadFinish);

			// A character this device has downloaded: the server's lists of the character bundles, the same lists as downloaded,
			// and the bundle in the archive folder (its motion data: "wave" and "nod" timelines). The viewer names a file by its
			// listed asset less "assets/externalresources/character/", so the entry reads as the name its load takes. The
			// adventure screen's bundle is downloaded too, as the app ships it.
			string jsons = LocalFileManager.getFilePath("Archive/jsons");
			Directory.CreateDirectory(jsons);
			string dirs = """
				{"_sAssetVersionName":"v1","_sDate":"2026-01-01","_lAssetBundleDirLists":[{"_sDirName":"character","_sHashCode":"h1"},{"_sDirName":"scene_ui","_sHashCode":"h2"}]}
				""";
			string ui = """{"_sHashCode":"h2","_sName":"scene_ui","_lAssetBundleFileLists":[{"_sName":"adventure.bytes","_sPath":"scene_ui/adventure.bytes","_sHashCode":"f2"}]}""";
			File.WriteAllText(Path.Combine(jsons, "new_scene_ui.json"), ui);
			File.WriteAllText(Path.Combine(jsons, "scene_ui.json"), ui);
			string shipped = Path.Combine(data, "StreamingAssets/Android/Tutorial/Archive/scene_ui");
			foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
			{
				string copy = LocalFileManager.getFilePath("Archive/scene_ui/" + Path.GetRelativePath(shipped, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string files = """
				{"_sHashCode":"h1","_sName":"character","_lAssetBundleFileLists":[{"_sName":"c00009.bytes","_sPath":"character/c00009.bytes","_sHashCode":"f1",
					"_lsInAssets":["assets/externalresources/character/c00009psb"]}]}
				""";
			File.WriteAllText(Path.Combine(jsons, "new_BaseAssetList.json"), dirs);
			File.WriteAllText(Path.Combine(jsons, "new_character.json"), files);
			File.WriteAllText(Path.Combine(jsons, "BaseAssetList.json"), dirs);
			File.WriteAllText(Path.Combine(jsons, "character.json"), files);
			string bundle = LocalFileManager.getFilePath("Archive/character/c00009");
			Directory.CreateDirectory(bundle + "/Assets/ExternalResources/character/c00009/motion_image");
			File.WriteAllText(bundle + ".bytes", string.Empty);
			File.WriteAllText(bundle + "/Assets/ExternalResources/character/c00009/motion_image/c00009psb.bytes", "{\"main\": {\"wave\": 0.5}, \"diff\": {\"nod\": 0.5}}");
			// The server's answers: the player has finished the battle tutorial (so bundles are no longer taken from the
			// tutorial's archive), and the list version; the asset bundle manager takes the lists.
			SVO.user_data.tutorial_progress[(int)TutorialManager.CATEGORY.BATTLE] = (int)TutorialManager.PROGRESS.FINISHED;
			SVO.fileListName = "v1";
			SA.m_AssetBundleManager.mfUpdateAssetVersion();
			ScreenRun.RunUntil(SA.m_AssetBundleManager.mfIsStandby);

			ScreenRun.KeepLog();
			try
			{
				SA.m_SQManager.LoadAsync(SQManager.SQ.DEBUG_EMOTE);
				SQ_Debug_EmoteCtrl viewer = null;
				ScreenRun.RunUntil(() => (viewer = UnityEngine.Object.FindObjectOfType<SQ_Debug_EmoteCtrl>()) != null && viewer.m_Mode == SQ_Debug_EmoteCtrl.MODE.INPUT_WAIT);
				// The character menu lists the downloaded character; it is chosen and loaded.
				bool menu = Launcher.Tap("m_CharaSelectButton");
				ButtonCtrl[] listed = viewer.GetComponentsInChildren<ButtonCtrl>().Where(b => b.GetComponentInChildren<UnityEngine.UI.Text>()?.text == "c00009psb").ToArray();
				bool loaded = listed.Length == 1 && StandInInput.Tap(listed[0].gameObject) && Launcher.Tap("m_LoadButton");
				ScreenRun.RunUntil(() => viewer.m_Mode == SQ_Debug_EmoteCtrl.MODE.INPUT_WAIT);
				string[] labels = viewer.GetComponentInChildren<AdventureUI>().m_CharEmoteBases[0].GetComponentInChildren<EmotePlayer>()?.mainTimelineLabels;
				// Back in the main menu, the input is switched off and on again.
				bool back = Launcher.Tap("m_CloseButton") && Launcher.Tap("m_SetInputEnableButton") && Launcher.Tap("m_SetInputEnableButton");
				Engine.RunFrames(5);
				string error = ScreenRun.Errors();

				Assert.True(menu && loaded, "not listed or loaded; errors:\n" + error);
				Assert.Equal(new[] { "wave" }, labels);
				Assert.True(back && viewer.m_Mode == SQ_Debug_EmoteCtrl.MODE.INPUT_WAIT, viewer.m_Mode + "\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				SVO.fileListName = string.Empty;
				ScreenRun.Finish(data);
			}
		}
	}
}
