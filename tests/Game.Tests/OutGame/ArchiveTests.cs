using System.Collections.Generic;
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
				ScreenRun.Player(data);
				AdventureRunTests.CacheAdventureUI();
				ServerAnswer.Bundle(data, "bg/bg_arcname", ("Assets/ExternalResources/bg/bg_ArcName/Adventure/bg_ArcName.png", string.Empty));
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

				ScreenRun.Open(SQManager.SQ.ARCHIVE);
				ArchiveUI ui = null;
				ScreenRun.RunUntil(() => (ui = Object.FindObjectOfType<ArchiveUI>()) != null && !ui.m_ClickLockObject.activeSelf,
					(QuestProxy.m_ArchiveCleardScenarioQuestListProxy, """
						{"main":[{"part_no":1,"chapter":[{"chapter_id":"c1","quest":[{"quest_id":"q1","cleared":true},{"quest_id":"q2","cleared":true}]},
							{"chapter_id":"c2","quest":[{"quest_id":"q3","cleared":false}]}]}],"event":[]}
						"""),
					(ResourceProxy.m_ArchiveContentsList, """{"picture_book_resource":[]}"""));
				if (ui == null || ui.m_ClickLockObject.activeSelf)
					Assert.Fail("no input loop; errors:\n" + ScreenRun.Errors());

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
