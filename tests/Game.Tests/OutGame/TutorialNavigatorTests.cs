using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class TutorialNavigatorTests
	{
		[Fact]
		public void TheNavigatorOpensItsFirstMessageAndClosesOnATapAsTheNewPlayerScreenDrivesIt()
		{
			string data = ScreenRun.Start();
			ExcelMasterUtil.mfLoadInternalAll();
			GiveMasters();
			// The navigator's chara (c00570): its E-mote motion data, and its background bg010500.
			ServerAnswer.Bundle(data, "character/c00570", ("Assets/ExternalResources/character/c00570/motion_image/c00570psb.bytes", """{"main": {"idle": 1}, "diff": {}}"""));
			ServerAnswer.Bundle(data, "bg/bg010500", ("Assets/ExternalResources/bg/bg010500/Adventure/bg010500.png", string.Empty));

			ScreenRun.KeepLog();
			// SQ_NewPlayer's TUTORIAL_NAVI modes: the tutorial manager and the navigator scene loaded beside it, then the
			// introduction opened, its message shown, and the navigator closed on the tap after the last message.
			ResourceUtil.LoadUIPrefab("Tutorial/TutorialManager", prefab => PrefabHolder.InstantiatePrefabTo<TutorialManager>(prefab, SA.m_SQManager.transform));
			SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.TUTORIAL_NAVIGATOR, null);
			ScreenRun.RunUntil(() => SA.m_TutorialManager != null && SQ_TutorialNavigatorCtrl.Instance != null && SQ_TutorialNavigatorCtrl.Instance.IsSetupComplete);
			SQ_TutorialNavigatorCtrl navi = SQ_TutorialNavigatorCtrl.Instance;
			navi.MessageSetup(SQ_TutorialNavigatorCtrl.MESSAGE_TYPE.INTRODUCTION);
			navi.SetOnTouchScreenCallback(() =>
			{
				if (navi.IsExistNextMessage()) navi.NextMessage();
				else navi.UICloseRq();
			});
			navi.UIOpenRq();
			ScreenRun.RunUntil(() => !navi.IsUIOpenRq());
			bool opened = !navi.IsUIOpenRq();
			navi.NextMessage();
			Engine.RunFrames(30);
			bool tapped = Launcher.Tap("m_TouchScreen");
			ScreenRun.RunUntil(() => !navi.IsUICloseRq());
			// Closed: the message, shadow and touch screen are put away.
			bool closed = !navi.IsUICloseRq() && !navi.IsMessageOpen() && GameObject.Find("m_TouchScreen") == null;
			string error = ScreenRun.Errors();

			Assert.True(opened, "not opened; errors:\n" + error);
			Assert.True(tapped, "no touch screen to tap; errors:\n" + error);
			Assert.True(closed, "not closed; errors:\n" + error);
			Assert.True(error.Length == 0, error);

			ScreenRun.Finish(data);
		}

		/// <summary>The navigator chara's tables, which CharaVO.GetClientMaster and its E-mote read.</summary>
		static void GiveMasters()
		{
			ServerAnswer.Master("chara_mast_VOs", """
				[{"chara_id":"c00570","chara_group_id":"g570","chara_name":"Navi","rarity":4,"accessory_default_id":"a00570","costume_id":"c00570"}]
				""", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_mast_VOs", """[{"accessory_id":"a00570"}]""", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_special_skill_level_mast_VOs", """[{"chara_id":"c00570"}]""", chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_leader_skill_level_mast_VOs", "[]", chara_leader_skill_level_mast_Proxy.mfLoadAsync, chara_leader_skill_level_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.EmptyCharaMasters();
			ServerAnswer.Master("chara_voice_mast_VOs", "[]", chara_voice_mast_Proxy.mfLoadAsync, chara_voice_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_mast_VOs", "[]", chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_anime_mast_VOs", "[]", chara_anime_mast_Proxy.mfLoadAsync, chara_anime_mast_Proxy.mfIsLoadFinish);
		}
	}
}
