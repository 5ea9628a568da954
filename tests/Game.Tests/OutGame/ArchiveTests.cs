using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Tests.Adventure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ArchiveTests
	{
		/// <summary>
		/// SQ_Archive opened from the menu, on the shipped archive UI: the main story's one part opens its chapters straight
		/// away; a chapter with no cleared story does not open, the other lists its two cleared stories, and the one tapped
		/// replays its two scenarios (before and after the battle) through the adventure scene, back to the list.
		/// </summary>
		[Fact]
		public void AClearedStoryIsListedAndReplayedToItsEnd()
		{
			string data = ScreenRun.Start();
			try
			{
				AdventureRunTests.CacheAdventureUI();
				ServerAnswer.Master("battle_chapter_mast_VOs", """
					[{"chapter_id":"c1","chapter_no":"1","chapter_name":"Dawn"},{"chapter_id":"c2","chapter_no":"2","chapter_name":"Dusk"}]
					""", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("battle_quest_mast_VOs", """
					[{"chapter_id":"c1","quest_id":"q1","quest_name":"Gate","scenario_id":["m0101"]},
					 {"chapter_id":"c1","quest_id":"q2","quest_name":"Tower","scenario_id":["m0201","","","","","","","","m0202"]},
					 {"chapter_id":"c2","quest_id":"q3","quest_name":"Sea","scenario_id":["m0301"]}]
					""", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Bundle(data, "adventure_scriptdata/main",
					("Assets/ExternalResources/Adventure_ScriptData/main/m0201.txt", "RETURN_VALUE return_value=1\nEND\n"),
					("Assets/ExternalResources/Adventure_ScriptData/main/m0202.txt", "RETURN_VALUE return_value=2\nEND\n"));

				ArchiveUI ui = Open(data, """
					{"main":[{"part_no":1,"chapter":[{"chapter_id":"c1","quest":[{"quest_id":"q1","cleared":true},{"quest_id":"q2","cleared":true}]},
						{"chapter_id":"c2","quest":[{"quest_id":"q3","cleared":false}]}]}],"event":[]}
					""", "[]");

				Tap(ui.m_ArchiveMainListCtrl, "ARCHIVE_MAIN_STORY");
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Assert.Equal(new[] { "1 Dawn", "2 Dusk" }, Rows(ui.m_ArchiveChapterListCtrl));
				// Dusk holds no cleared story: its row does not open.
				Tap(ui.m_ArchiveChapterListCtrl, "Dusk");
				Engine.RunFrames(5);
				Assert.False(ui.m_ClickLockObject.activeSelf || ui.m_ArchiveQuestListCtrl.gameObject.activeSelf);
				Tap(ui.m_ArchiveChapterListCtrl, "Dawn");
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Assert.Equal(new[] { "Gate", "Tower" }, Rows(ui.m_ArchiveQuestListCtrl));

				// Each scenario of Tower plays to its end in the adventure scene, which goes once the last has.
				Tap(ui.m_ArchiveQuestListCtrl, "Tower");
				var played = new List<string>();
				ScreenRun.RunUntil(() =>
				{
					if (SQ_AdventureCtrl.Instance != null && SQ_AdventureCtrl.Instance.IsFinish() && !played.Contains(SVO._AdventureScenarioID))
						played.Add(SVO._AdventureScenarioID);
					return !ui.m_ClickLockObject.activeSelf;
				});
				string error = ScreenRun.Errors();

				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "m0201", "m0202" }, played);
				Assert.Equal(2, SVO._AdventureSelectorReturnValue);
				Assert.Null(SQ_AdventureCtrl.Instance);
				Assert.True(ui.m_ArchiveQuestListCtrl.IsOpen());
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The archive's media, on the shipped archive UI's content rows: the chara songs (sorted by their number) play as the BGM
		/// in turn, each tapped; the movie (served as the asset server's
		/// mov/NAME.usm) asks whether to download it: No downloads nothing, Yes downloads it, plays it and comes back to the list.
		/// </summary>
		[Fact]
		public void TwoSongsPlayInTurnAndAMovieIsDownloadedAfterItsQuestion()
		{
			string data = ScreenRun.Start();
			try
			{
				Directory.CreateDirectory(Path.Combine(data, "AssetServer/mov"));
				File.WriteAllText(Path.Combine(data, "AssetServer/mov/op01.usm"), string.Empty);
				ArchiveUI ui = Open(data, """{"main":[],"event":[]}""", """
					[{"resources_id":"r2","no":2,"sub_category_type":1,"filename":"song2","main_title_text":"Moon"},
					 {"resources_id":"r1","no":1,"sub_category_type":1,"filename":"song1","main_title_text":"Sun"},
					 {"resources_id":"r3","no":1,"sub_category_type":101,"filename":"op01","main_title_text":"Opening"}]
					""");
				Tap(ui.m_ArchiveMainListCtrl, "ARCHIVE_MAIN_CATEGORY_SOUND");
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Tap(ui.m_ArchiveMainListCtrl, "ARCHIVE_SOUND_SUB_CATEGORY_CHARA_SONG");
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Assert.Equal(new[] { "Sun", "Moon" }, Rows(ui.m_ArchiveContentListCtrl));
				// No sound bank is loaded here, so nothing sounds: each tap has the BGM player play its song in place of the last.
				var played = new List<string>();
				foreach (string song in new[] { "Sun", "Moon" })
				{
					Tap(ui.m_ArchiveContentListCtrl, song);
					Engine.RunFrames(5);
					played.Add(GameObject.Find("bgmObject").GetComponent<Adx2Player>().LastSoundName);
				}
				Assert.Equal(new[] { "song1", "song2" }, played);

				// Back to the main list (the sound categories, then the top) and on to the movie.
				Assert.True(ScreenRun.Tap("m_ReturnButton"));
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Assert.True(ScreenRun.Tap("m_ReturnButton"));
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Tap(ui.m_ArchiveMainListCtrl, "ARCHIVE_MAIN_CATEGORY_MOVIE");
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				string movie = Path.Combine(data, "Movies/op01.usm");
				Tap(ui.m_ArchiveContentListCtrl, "Opening");
				Assert.True(ScreenRun.DialogButton(yes: false));
				Engine.RunFrames(30);
				Assert.False(File.Exists(movie));
				// Yes: the download, then the movie player while it plays; the archive's view, switched off for the movie, comes back
				// with its lists' Animators at their start (closed), and the content list slides in again.
				Tap(ui.m_ArchiveContentListCtrl, "Opening");
				ScreenRun.RunUntil(() => SA.m_CommonDialogCtrl.IsOpen() && !SA.m_CommonDialogCtrl.IsOpenRq());
				Assert.True(StandInInput.Tap(SA.m_CommonDialogCtrl.GetComponentsInChildren<ButtonCtrl>().Last(b => b.name == "button").gameObject));
				bool shown = false;
				ScreenRun.RunUntil(() => (shown |= Object.FindObjectOfType<MoviePlayerCtrl>() != null) && Object.FindObjectOfType<MoviePlayerCtrl>() == null && !ui.m_ClickLockObject.activeSelf
					&& ui.m_ArchiveContentListCtrl.IsOpen());
				string error = ScreenRun.Errors();

				Assert.True(shown && File.Exists(movie));
				Assert.True(error.Length == 0, error);
				Assert.True(ui.m_ArchiveContentListCtrl.IsOpen());
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A movie that the asset server does not hold: its download, agreed to, ends in the error dialog, whose OK closes the
		/// loading screen and leaves the one archive view at its content list, which takes taps again.
		/// </summary>
		[Fact]
		public void AMovieMissingOnTheServerGoesBackToItsList()
		{
			string data = ScreenRun.Start();
			try
			{
				Directory.CreateDirectory(Path.Combine(data, "AssetServer/mov"));
				File.WriteAllText(Path.Combine(data, "AssetServer/mov/op01.usm"), string.Empty);
				ArchiveUI ui = Open(data, """{"main":[],"event":[]}""", """
					[{"resources_id":"r3","no":1,"sub_category_type":101,"filename":"op01","main_title_text":"Opening"},
					 {"resources_id":"r4","no":2,"sub_category_type":101,"filename":"ed01","main_title_text":"Ending"}]
					""");
				ExcelMasterUtil.mfLoadInternalAll();
				Tap(ui.m_ArchiveMainListCtrl, "ARCHIVE_MAIN_CATEGORY_MOVIE");
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Tap(ui.m_ArchiveContentListCtrl, "Ending");
				Assert.True(ScreenRun.DialogButton());
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf && SA.m_ChangeViewLoadingCtrl.IsClose());
				string error = ScreenRun.Errors();

				Assert.True(error.Length == 0, error);
				Assert.Single(Object.FindObjectsOfType(typeof(ArchiveUI)));
				Assert.True(SA.m_ChangeViewLoadingCtrl.IsClose() && !ui.m_ClickLockObject.activeSelf);
				Assert.True(ui.m_ArchiveContentListCtrl.IsOpen());

				// The list takes taps again: the other movie asks its question, whose No leaves it.
				Tap(ui.m_ArchiveContentListCtrl, "Opening");
				Assert.True(ScreenRun.DialogButton(yes: false));
				ScreenRun.RunUntil(() => !ui.m_ClickLockObject.activeSelf);
				Assert.False(ui.m_ClickLockObject.activeSelf);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// SQ_Archive opened from the menu for the player (ScreenRun.Player) with its background, given the cleared story list and
		/// the contents (their JSON rows), and run to its input loop.
		/// </summary>
		static ArchiveUI Open(string data, string cleared, string contents)
		{
			ScreenRun.Player(data);
			ServerAnswer.Bundle(data, "bg/bg_arcname", ("Assets/ExternalResources/bg/bg_ArcName/Adventure/bg_ArcName.png", string.Empty));
			ScreenRun.Open(SQManager.SQ.ARCHIVE);
			ArchiveUI ui = null;
			ScreenRun.RunUntil(() => (ui = Object.FindObjectOfType<ArchiveUI>()) != null && !ui.m_ClickLockObject.activeSelf,
				(QuestProxy.m_ArchiveCleardScenarioQuestListProxy, cleared), (ResourceProxy.m_ArchiveContentsList, "{\"picture_book_resource\":" + contents + "}"));
			if (ui == null || ui.m_ClickLockObject.activeSelf)
				Assert.Fail("no input loop; errors:\n" + ScreenRun.Errors());
			return ui;
		}

		/// <summary>The texts of the list's rows shown, each row's joined.</summary>
		static string[] Rows(QuestBaseListCtrl list) =>
			list.GetComponentsInChildren<ButtonCtrl>().Select(b => string.Join(" ", b.transform.parent.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0))).ToArray();

		/// <summary>Taps the button of the list's row that shows that text, a frame after the input loop starts.</summary>
		static void Tap(QuestBaseListCtrl list, string text)
		{
			Engine.RunFrame();
			StandInInput.Tap(list.GetComponentsInChildren<ButtonCtrl>().First(b => b.transform.parent.GetComponentsInChildren<Text>().Any(t => t.text == text)).gameObject);
		}
	}
}
