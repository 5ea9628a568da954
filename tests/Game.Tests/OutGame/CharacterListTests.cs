using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterListTests
	{
		/// <summary>
		/// SQ_CharacterList opened through the start lists the player's charas by level; its order switch reverses them, the
		/// sort dialog's SR button takes Jin out (kept for the next visit), and a tap on a row opens SQ_CharacterInfo on it.
		/// </summary>
		[Fact]
		public void TheCharacterListSortsFiltersAndOpensTheTappedChara()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				SQ_CharacterListCtrl list = Open();
				string error = ScreenRun.Errors();
				Assert.True(list.m_ClickLock == false, "no input loop (" + list.CurrentMode + "); errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "c00011", "c00021", "c00001" }, ScreenRun.ListRows());

				ScreenRun.KeepLog();
				Assert.True(ScreenRun.Tap("m_DescendingSwitchButton"));
				Assert.Equal(new[] { "c00001", "c00021", "c00011" }, ScreenRun.ListRows());

				// The sort dialog: SR off, decided.
				Assert.True(ScreenRun.Tap("m_SortButton"));
				ScreenRun.RunUntil(() => list.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap("m_RarityButton"));
				Assert.True(ScreenRun.Tap("m_DecisionButton"));
				ScreenRun.RunUntil(() => list.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.Equal(new[] { "c00001", "c00021" }, ScreenRun.ListRows());

				// Rei's row opens her info.
				Assert.True(ScreenRun.TapListRow("c00021"));
				SQ_CharacterInfoCtrl info = null;
				ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP,
					(ItemBoxProxy.m_List, """{"item":[]}"""), (CharaProxy.m_Visit, """{"chara":{"chara_id":"c00021","chara_group_id":"g003","costume_id":"c00021","background_id":"bg001","level":20,"exp_table":[0,100]}}"""),
					(CharaProxy.m_List, ScreenRun.Charas));
				error = ScreenRun.Errors();
				Assert.True(info?.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, "no info input loop (" + info?.mode + "); errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal("c00021", SVO.on_view_chara.chara_id);

				// The next visit keeps the order and the filter.
				list = Open();
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "c00001", "c00021" }, ScreenRun.ListRows());
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A new player, the character info tutorial not yet finished, holding Navi and Kiyo: the list greys out Kiyo, whose tap
		/// opens nothing, and Navi's row opens her info on its tutorial: its tips paged and closed, the burnish guide (the burnish
		/// button, the release view tapped to its hint and closed), the gift guide's three messages, and the gift given, which posts
		/// TutorialProgress 4001 finished.
		/// </summary>
		[Fact]
		public void ANewPlayersListOpensOnlyTheTutorialsCharaWhoseInfoRunsTheTutorialToItsEnd()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"ITEM_TYPE_GIFT","param":"gift"}""", items: """[{"item_id":"i10","rarity":10,"item_type":"gift","name":"Flower","description":""}]""",
					voices: """[{"chara_id":"c00570","voice_id":"commonBadmoodVoiceKey","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Hmph"}]""", newPlayer: true);
				ServerAnswer.Master("chara_gift_mast_VOs", """[{"chara_id":"c00570","item_id":"i10","gift_reaction_face":"1,2,3","gift_reaction_voice":",,","gift_reaction_message":"Thanks\\Glad\\Love"}]""",
					chara_gift_mast_Proxy.mfLoadAsync, chara_gift_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("tutorial_outgame_mast_VOs", """[{"category":4001,"image":"ci1"},{"category":4001,"image":"ci2"}]""",
					tutorial_outgame_mast_Proxy.mfLoadAsync, tutorial_outgame_mast_Proxy.mfIsLoadFinish);
				foreach (string page in new[] { "ci1", "ci2" })
					ServerAnswer.Bundle(data, "tutorial/" + page, ("Assets/ExternalResources/tutorial/" + page + ".png", string.Empty));
				const string navi = """
					{"chara_id":"c00570","chara_group_id":"g570","costume_id":"c00570","background_id":"bg001","status":"normal","burnish_flg":true,"level":1,"max_level":50,"exp_table":[0,100],
					 "trust_level":1,"trust_exp_table":[0,100]}
					""";
				string list = "{\"chara\":[" + navi + """,{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"max_level":50,"exp_table":[0,100]}]}""";
				ScreenRun.Open(SQManager.SQ.CHARACTER_LIST);
				ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_CharacterListCtrl>()?.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP, (CharaProxy.m_List, list));
				Assert.Equal(new[] { ("c00001", true), ("c00570", false) }, Object.FindObjectsOfType(typeof(cCharaIconCtrl)).Cast<cCharaIconCtrl>().Where(row => row.gameObject.activeInHierarchy && row.CharaVO != null)
					.Select(row => (row.CharaVO.chara_id, row.transform.Find("m_NonSelectableImage").gameObject.activeSelf)).OrderBy(row => row.chara_id));
				Assert.True(ScreenRun.TapListRow("c00001"));
				Engine.RunFrames(60);
				Assert.Null(Object.FindObjectOfType<SQ_CharacterInfoCtrl>());

				// Navi's info opens on the tutorial's tips, paged and closed; then the burnish guide waits for the burnish button.
				Assert.True(ScreenRun.TapListRow("c00570"));
				SQ_CharacterInfoCtrl info = null;
				TutorialScrollCtrl tips = null;
				ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && (tips = Object.FindObjectOfType<TutorialScrollCtrl>()) != null && tips.IsOpen(),
					(ItemBoxProxy.m_List, """{"item":[{"item_id":"i10","item_type":"gift","cnt":3}]}"""), (CharaProxy.m_Visit, "{\"chara\":" + navi + "}"), (CharaProxy.m_List, list));
				// The tutorial's touch screen waits, switched off, for a guide that asks for it.
				Assert.False(SA.m_TutorialManager.TutorialTouchScreenCtrl.gameObject.activeSelf);
				Assert.True(ScreenRun.Tap(tips, "m_ButtonNext"));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				CharacterInfoTests.Tap(info, tips, "m_CloseButton");
				// The release view, once it asks for a tap, shows the guide's hint on a tap and closes on the next.
				ScreenRun.KeepLog();
				Assert.True(ScreenRun.Tap("m_BurnishButton"));
				ScreenRun.RunUntil(() => GameObject.Find("m_TapScreenUIObject") != null);
				CharacterViewInputCtrl view = Object.FindObjectOfType<CharacterViewInputCtrl>();
				Assert.True(ScreenRun.Tap(view, view.name));
				Engine.RunFrames(30);
				Assert.Contains(SA.m_TutorialManager.GuideWindow.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "TUTORIAL_CHARA_WORD_BURNISH_CANCEL");
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				CharacterInfoTests.Tap(info, view, view.name);

				// The gift guide's three messages on the touch screen it switches on, then the gift board and a Flower given.
				ScreenRun.KeepLog();
				for (int i = 0; i < 3; i++)
					Assert.True(ScreenRun.Tap("m_TutorialTouchScreenCtrl"));
				ScreenRun.RunUntil(() => info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				CharacterInfoTests.Tap(info, "m_GiftButton");
				CharacterInfoTests.Tap(info, Object.FindObjectsOfType(typeof(cCharacterGiftIconCtrl)).Cast<cCharacterGiftIconCtrl>().Single(icon => icon.m_ItemVo?.item_id == "i10"), "m_ButtonCtrl",
					CharacterInfo_Common.MODE.DIALOG_LOOP, (CharaProxy.m_MaxGiftCnt, """{"max_gift_cnt":5}"""));
				CharacterInfoTests.Tap(info, Object.FindObjectOfType<CharacterGiftingDialogCtrl>(), "m_YesButton", (CharaProxy.m_Gifting, """
					{"success_degree":"great","chara":{"chara_id":"c00570","trust_level_before":1,"trust_level_after":1,"trust_exp_before":0,"trust_exp_after":50,"trust_exp_table":[0,100]}}
					"""), (MemberProxy.m_TutorialProgress, "{}"));
				Assert.Equal((4001, 99), ((int)MemberProxy.m_TutorialProgress.m_APIProxy.m_param["category"], (int)MemberProxy.m_TutorialProgress.m_APIProxy.m_param["progress"]));
				Assert.True(SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.CHARAINFO));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		static SQ_CharacterListCtrl Open()
		{
			ScreenRun.Open(SQManager.SQ.CHARACTER_LIST);
			SQ_CharacterListCtrl list = null;
			ScreenRun.RunUntil(() => (list = Object.FindObjectOfType<SQ_CharacterListCtrl>()) != null && list.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP,
				(CharaProxy.m_List, ScreenRun.Charas));
			return list;
		}
	}
}
