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
