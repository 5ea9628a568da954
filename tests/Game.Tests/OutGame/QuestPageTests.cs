using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class QuestPageTests
	{
		/// <summary>
		/// SQ_QuestPage opened through SQManager for a player past the tutorials: it reads the quest, chara, helper, party and
		/// item lists, opens its lists (whose Animators start slid out) and shows the main chapter, and waits for a click.
		/// </summary>
		[Fact]
		public void TheQuestPageListsTheMainChapterAndWaitsForAClick()
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data);
			// The masters the main chapter c1 and its quest q1 read.
			ServerAnswer.Master("battle_chapter_mast_VOs", "[{\"chapter_id\":\"c1\"}]", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_party_mast_VOs", "[]", tutorial_party_mast_Proxy.mfLoadAsync, tutorial_party_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mast_VOs", """[{"chapter_id":"c1","quest_id":"q1","quest_name":"Field","battle_type":"normal"}]""",
				battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_dificality_mast_VOs", """[{"chapter_id":"c1","quest_id":"q1","dificality":1}]""",
				battle_quest_dificality_mast_Proxy.mfLoadAsync, battle_quest_dificality_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_rarity_mast_VOs", """[{"chapter_id":"c1","quest_id":"q1","dificality":1,"rarity":1}]""",
				battle_quest_rarity_mast_Proxy.mfLoadAsync, battle_quest_rarity_mast_Proxy.mfIsLoadFinish);

			ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
			SQ_QuestPageCtrl page = null;
			ScreenRun.RunUntil(() => (page = Object.FindObjectOfType<SQ_QuestPageCtrl>()) != null && page.m_Mode == SQ_QuestPageCtrl.MODE.CLICK_LOOP,
				(QuestProxy.m_List, """{"main":[{"part_no":1,"chapter":[{"chapter_id":"c1","quest":[{"quest_id":"q1","difficulty":1,"rarity":1}]}]}]}"""),
				(CharaProxy.m_List, ScreenRun.Charas),
				(QuestProxy.m_Helper, """{"helper":[]}"""),
				(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""),
				(ItemBoxProxy.m_List, """{"item":[]}"""));
			string error = ScreenRun.Errors();

			Assert.True(page != null && page.m_Mode == SQ_QuestPageCtrl.MODE.CLICK_LOOP, "no input loop (" + page?.m_Mode + "); errors:\n" + error);
			Assert.True(error.Length == 0, error);
			ScreenRun.Finish(data);
		}
	}
}
