using BattleDefineStart;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class NewPlayerTests
	{
		[Fact]
		public void ANewPlayerIsIntroducedByTheNavigatorNamedToldOfTheBattleAndMovesOnToTheQuestPage()
		{
			string data = ScreenRun.Start();
			try
			{
				GiveMasters(data);
				// The title logs in (its Sakasho player, whose data the name is saved to); given a new player's data (tutorial
				// step 0), its tap to start loads SQ_NewPlayer, which then loads every master and the navigator.
				bool started = ScreenRun.Title("""{"user":{"user_id":7,"tutorial_progress":{"8001":0}}}""") != null && ScreenRun.Tap("m_ButtonScreen");
				SQ_NewPlayerCtrl screen = null;
				ScreenRun.RunUntil(() => (screen = Object.FindObjectOfType<SQ_NewPlayerCtrl>()) != null && screen.m_Mode == SQ_NewPlayerCtrl.MODE.TERMS_OF_SERVICE_CONFIRM_LOOP);

				// The terms agreed (step 21 posted), the navigator's introduction opens and a tap after its message closes it.
				bool agreed = ScreenRun.Tap("m_ButtonAgree");
				bool introduced = TapNavigator(screen);
				ScreenRun.RunUntil(() => screen.m_Mode == SQ_NewPlayerCtrl.MODE.INPUT_USER_NAME_LOOP);
				bool askedName = screen.m_Mode == SQ_NewPlayerCtrl.MODE.INPUT_USER_NAME_LOOP;
				// The name is saved and posted (step 23 posted), the navigator tells of the battle, and its tap leads to the
				// quest page.
				if (GameObject.Find("m_InputUserName") is GameObject name)
					name.GetComponent<CustomInputField>().text = "Me";
				bool registered = ScreenRun.Tap("m_ButtonRegister");
				bool told = TapNavigator(screen, (MemberProxy.m_SetName, "{}"));
				ScreenRun.RunUntil(() => SA.m_SQManager.CurrectSQ == SQManager.SQ.QUEST_PAGE);
				string error = ScreenRun.Errors();

				Assert.True(started && agreed && introduced && askedName, "not introduced; errors:\n" + error);
				Assert.True(registered && told, "not told of the battle; errors:\n" + error);
				Assert.Equal(("Me", 23), (SVO.user_data.user_name, SVO.user_data.tutorial_progress[8001]));
				// The name accepted, the new player's chara (Navi) is marked new.
				Assert.Equal(new[] { "c00570" }, CharaProxy.LoadNewCharaIds());
				Assert.Equal(SQManager.SQ.QUEST_PAGE, SA.m_SQManager.CurrectSQ);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Back from the tutorial battle (step 25), the new player's start goes through SQ_NewPlayer (the asset lists reloaded)
		/// to the gacha's tutorial: the navigator's two talks tapped through, its one draw (the tutorial's gacha of the list) is
		/// drawn (GachaSpin, then step 26 posted) and skipped to its result, and the talk after it brings SQ_NewPlayer back.
		/// </summary>
		[Fact]
		public void BackFromTheBattleTheNewPlayerDrawsTheGachasTutorialDrawAndComesBack()
		{
			string data = ScreenRun.Start();
			try
			{
				ServerAnswer.Master("game_const_mast_VOs", """
					[{"id":"TUTORIAL_NEW_PLAYER_GACHA_KEY","param":"p17"},{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"},{"id":"GACHA_SILVER_DEFAULT_CONSUME","param":"25"},{"id":"GACHA_GOLD_DEFAULT_CONSUME","param":"300"}]
					""", game_const_mast_Proxy.mfLoadAsync, game_const_mast_Proxy.mfIsLoadFinish);
				Battle.GachaRenditionTests.GiveMasters(false);
				Battle.GachaRenditionTests.GiveBundles(data);
				GiveMasters(data);
				DataLoadTests.AssetFolder(data);
				bool started = ScreenRun.Title("""{"user":{"user_id":7,"copper_coin":5000,"tutorial_progress":{"8001":25}}}""") != null && ScreenRun.Tap("m_ButtonScreen");
				// The title's Sakasho start named the https asset base, which is not reached: the gacha's banners go without it (as
				// ServerAnswer.Setup leaves it).
				SVO.m_SakashoAssetBaseUrl = string.Empty;
				SQ_GachaCtrl gacha = null;
				(BaseProxy, string)[] answers = { (GachaProxy.m_GachaList, List), (ItemBoxProxy.m_List, """{"item":[]}"""), (MemberProxy.m_TutorialProgress, "{}") };
				ScreenRun.RunUntil(() => (gacha = Object.FindObjectOfType<SQ_GachaCtrl>()) != null);
				// The talk after the battle, then the one before the draw, which greys the add-gold button: only the draw is pressed.
				string[] talks = { TapTalk(gacha, answers), TapTalk(gacha) };
				ScreenRun.RunUntil(() => gacha?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				string error = ScreenRun.Errors();
				Assert.True(started && gacha?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, "mode " + gacha?.m_Mode + "; errors:\n" + error);
				Assert.Equal(new[] { "TUTORIAL_CHARA_WORD_3", "TUTORIAL_CHARA_WORD_4" }, talks);
				Assert.Equal(Color.gray, Object.FindObjectOfType<GachaTopScreenCtrl>().GetAddGoldCoinButton().GetComponent<UnityEngine.UI.Image>().color);
				Assert.True(error.Length == 0, error);

				ScreenRun.KeepLog();
				// The tutorial's draw (the other gacha of the list dropped) through its confirm dialog; step 26 is posted before the rendition.
				Assert.True(ScreenRun.Tap("m_GachaButtonPrefab"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<GachaConfirmDialogCtrl>(), "m_DecisionButton"));
				ScreenRun.RunUntil(() => GachaProxy.m_GachaSpin.m_call);
				string drawn = (string)GachaProxy.m_GachaSpin.m_APIProxy.m_param["gacha_control_id"];
				ServerAnswer.Send(GachaProxy.m_GachaSpin, """{"chara_got":[],"accessory_got":[],"item_got":[],"chara_story_open":[],"gacha":[{"reward_type":"copper_coin","copper_coin":"100"}]}""");
				ScreenRun.RunUntil(() => MemberProxy.m_TutorialProgress.m_call);
				var posted = (MemberProxy.m_TutorialProgress.m_APIProxy.m_param["category"], MemberProxy.m_TutorialProgress.m_APIProxy.m_param["progress"]);
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance?.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP, answers);
				GachaRenditionCtrl rendition = Object.FindObjectOfType<GachaRenditionCtrl>();
				Assert.True(ScreenRun.Tap(rendition, "m_RenditionNextButton"));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.OPEN_RENDITION_LOOP);
				Assert.True(UnityEngine.EventSystems.StandInInput.Tap(rendition.GetGachaRenditionSkipButton().gameObject));
				ScreenRun.RunUntil(() => GachaRenditionResultCtrl.Instance.IsOpen() && rendition.GetGachaRenditionFinishButton().gameObject.activeSelf);
				// The result closed, the navigator's last talk; its tap brings SQ_NewPlayer back.
				Assert.True(ScreenRun.Tap(rendition, "m_RenditionFinishButton"));
				string last = TapTalk(gacha, answers);
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_NewPlayer");
				error = ScreenRun.Errors();

				Assert.Equal("TUTORIAL_CHARA_WORD_5", last);
				Assert.Equal("p1721", drawn);
				Assert.Equal(((object)8001, (object)26), posted);
				Assert.Equal("SQ_NewPlayer", Launcher.ActiveScene);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Answers the gacha's posts until the navigator's line is shown, and taps its touch screen: the line (null if it was not
		/// shown or tapped).
		/// </summary>
		static string TapTalk(SQ_GachaCtrl gacha, params (BaseProxy proxy, string data)[] answers)
		{
			ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.TUTORIAL_NAVI_LOOP && SQ_TutorialNavigatorCtrl.Instance?.IsMessageOpen() == true, answers);
			string line = SQ_TutorialNavigatorCtrl.Instance?.IsMessageOpen() == true ? SQ_TutorialNavigatorCtrl.Instance.GetComponentInChildren<CharacterViewMessageCtrl>().GetComponentInChildren<UnityEngine.UI.Text>().text : null;
			return ScreenRun.Tap("m_TouchScreen") ? line : null;
		}

		/// <summary>The gacha list's answer: the tutorial's copper draw (its id starts with the key the constants name) and another.</summary>
		const string List = """
			{"gacha_control":[{"gacha_control_id":"p1721","gacha_type":"normal","current_step_no":1,"max_time":30,"term_times":0,"publish_fromdt":1499687799000,"publish_todt":4102444800000,
				"gacha":[{"step_no":1,"step_type":"Return","count_n":1,"consume_item_info_n":"C:100","gacha_weight_id_n":"ax10","discount_type":"normal"}]},
				{"gacha_control_id":"n0001","gacha_type":"normal","current_step_no":1,"max_time":30,"term_times":0,"publish_fromdt":1499687799000,"publish_todt":4102444800000,
				"gacha":[{"step_no":1,"step_type":"Return","count_n":1,"consume_item_info_n":"C:100","gacha_weight_id_n":"ax10","discount_type":"normal"}]}]}
			""";

		/// <summary>Answers the screen's posts until the navigator's message waits for a tap, and taps its touch screen.</summary>
		static bool TapNavigator(SQ_NewPlayerCtrl screen, params (BaseProxy proxy, string data)[] answers)
		{
			ScreenRun.RunUntil(() => screen.m_Mode == SQ_NewPlayerCtrl.MODE.TUTORIAL_NAVI_LOOP, [(MemberProxy.m_TutorialProgress, "{}"), .. answers]);
			return ScreenRun.Tap("m_TouchScreen");
		}

		/// <summary>
		/// The masters the tutorial's archive holds for SQ_NewPlayer's load of them all: the navigator chara's (c00570) tables,
		/// which CharaVO.GetClientMaster and its E-mote read, the others empty; its E-mote motion data and background bg010500.
		/// </summary>
		static void GiveMasters(string data)
		{
			ServerAnswer.EmptyCharaMasters();
			ServerAnswer.Master("chara_mast_VOs", """
				[{"chara_id":"c00570","chara_group_id":"g570","chara_name":"Navi","rarity":4,"accessory_default_id":"a00570","costume_id":"c00570"}]
				""", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_mast_VOs", """[{"accessory_id":"a00570"}]""", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_special_skill_level_mast_VOs", """[{"chara_id":"c00570"}]""", chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.EmptyMasters(data);
			ServerAnswer.Bundle(data, "character/c00570", ("Assets/ExternalResources/character/c00570/motion_image/c00570psb.bytes", """{"main": {"idle": 1}, "diff": {}}"""));
			ServerAnswer.Bundle(data, "bg/bg010500", ("Assets/ExternalResources/bg/bg010500/Adventure/bg010500.png", string.Empty));
		}
	}
}
