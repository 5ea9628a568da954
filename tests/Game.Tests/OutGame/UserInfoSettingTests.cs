using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class UserInfoSettingTests
	{
		[Fact]
		public void TheUserInfoPageOpensAFriendsProfileAndItsRecordButtonReadsTheRecordAnswerIntoItsRecordWindow()
		{
			string data = ScreenRun.Start();
			try
			{
				// The masters a favourite character's card reads.
				ServerAnswer.Master("chara_mast_VOs", """
					[{"chara_id":"c00001","rarity":4,"accessory_default_id":"a00001","costume_id":"c00001","hp_growth_id":"g","attack_growth_id":"g",
					  "defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g"}]
					""", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("accessory_mast_VOs", "[{\"accessory_id\":\"a00001\"}]", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("chara_special_skill_level_mast_VOs", "[{\"chara_id\":\"c00001\"}]", chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("chara_leader_skill_level_mast_VOs", "[]", chara_leader_skill_level_mast_Proxy.mfLoadAsync, chara_leader_skill_level_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.EmptyCharaMasters();
				ServerAnswer.Master("chara_voice_mast_VOs", "[]", chara_voice_mast_Proxy.mfLoadAsync, chara_voice_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("chara_soul_mast_VOs", "[]", chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
				// The friend's public data, which the screen that opens the page fetches first.
				MemberProxy.GetFriendData(7);
				ServerAnswer.Send(MemberProxy.m_GetFriendData, "{\"user_id\":7,\"user_name\":\"Kiyo\",\"favorite_chara\":[{\"chara_id\":\"c00001\"}]}");
				SVO.m_TargetUserId = 7;
				ScreenRun.Open(SQManager.SQ.USER_INFO);
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_UserInfo");
				// Past OPEN_INIT: the favourite cards are made, then the friend's profile is shown; its input loop takes the record
				// button, which asks for the friend's record.
				ScreenRun.RunUntil(() => Launcher.Tap("m_RecordButton") && MemberProxy.m_Record.m_call);
				Assert.Equal("Kiyo", GameObject.Find("m_UserNameText").GetComponent<CustomInputField>().text);
				ServerAnswer.Send(MemberProxy.m_Record, "{\"play_days\":12,\"gift_cnt\":3}");
				Engine.RunFrame();
				string error = ScreenRun.Errors();

				Assert.True(error.Length == 0, error);
				Assert.Equal("12", GameObject.Find("m_PlayDays").GetComponent<Text>().text);
				Assert.Equal("3", GameObject.Find("m_GiftCnt").GetComponent<Text>().text);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// One's own page: a card a favourite slot and no follow or block button; a name typed after its change button and ended posts
		/// SetName, the same name again posts nothing, and a comment typed after its button posts SetProfile.
		/// </summary>
		[Fact]
		public void OnesOwnPagePostsANewNameButNotTheSameAndAComment()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				SVO.m_TargetUserId = SVO.user_data.user_id;
				ScreenRun.Open(SQManager.SQ.USER_INFO);
				ScreenRun.UserInfoOpen();
				Assert.Equal(6, Object.FindObjectsOfType(typeof(UserInfoFavoriteContentCtrl)).Cast<Component>().Count(c => c.gameObject.activeInHierarchy));
				UserInfoPageDialog page = Object.FindObjectOfType<UserInfoPageDialog>();
				Assert.DoesNotContain(new[] { page.followButton, page.unFollowButton, page.blockButton, page.unBlockButton }, b => b.gameObject.activeInHierarchy);

				GameObject name = GameObject.Find("m_UserNameText"), comment = GameObject.Find("m_ProfileText");
				Assert.True(ScreenRun.Tap("m_UserNameChangeButton"));
				Assert.True(StandInInput.Type(name, "Kiyoshi") && StandInInput.EndEdit(name));
				ScreenRun.RunUntil(() => MemberProxy.m_SetName.m_call);
				Assert.Equal("Kiyoshi", MemberProxy.m_SetName.m_APIProxy.m_param["user_name"]);
				ServerAnswer.Send(MemberProxy.m_SetName, "{}");
				Engine.RunFrames(3);
				Assert.True(ScreenRun.Tap("m_UserNameChangeButton"));
				Assert.True(StandInInput.Type(name, "Kiyoshi") && StandInInput.EndEdit(name));
				Engine.RunFrames(3);
				Assert.False(MemberProxy.m_SetName.m_call);
				Assert.True(ScreenRun.Tap("m_ProfileChangeButton"));
				Assert.True(StandInInput.Type(comment, "Hello") && StandInInput.EndEdit(comment));
				ScreenRun.RunUntil(() => MemberProxy.m_SetProfile.m_call);
				Assert.Equal("Hello", MemberProxy.m_SetProfile.m_APIProxy.m_param["user_profile"]);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The setting's E-mote animation switch turns off and on (the saved switch, the label and the E-mote's step update
		/// follow); a saved "off" holds after a restart (the title's), whose E-mote then steps, and the switch turns it on.
		/// </summary>
		[Fact]
		public void TheEmoteSwitchTurnsOffAndOnAndASavedOffHoldsAfterARestart()
		{
			string data = ScreenRun.Start();
			try
			{
				SettingEmoteAnimationConfigCtrl emote = OpenSetting();
				Assert.Equal((0, true, TextAnchor.MiddleRight), Switch(emote));
				Assert.Equal((1, false, TextAnchor.MiddleLeft), Switch(emote));
				Assert.Equal((0, true, TextAnchor.MiddleRight), Switch(emote));

				// A new launch starts with the step update off; the title reads the saved switch.
				SVO.m_EmoteStepUpdate = false;
				SA.m_SQManager.LoadAsync(SQManager.SQ.GAME_START);
				ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_GameStartCtrl>()?.m_Mode > SQ_GameStartCtrl.MODE.START);
				Assert.True(SVO.m_EmoteStepUpdate);
				Assert.Equal((1, false, TextAnchor.MiddleLeft), Switch(OpenSetting()));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Opens the setting (its log kept) and gives its E-mote switch.</summary>
		static SettingEmoteAnimationConfigCtrl OpenSetting()
		{
			ScreenRun.KeepLog();
			SA.m_SQManager.LoadAsync(SQManager.SQ.SETTING);
			ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_Setting");
			Engine.RunFrames(3);
			return Object.FindObjectOfType<SettingEmoteAnimationConfigCtrl>();
		}

		/// <summary>Taps the switch: the saved switch, the E-mote's step update and the label's side.</summary>
		static (int, bool, TextAnchor) Switch(SettingEmoteAnimationConfigCtrl emote)
		{
			Assert.True(ScreenRun.Tap(emote, "m_Button"));
			return (PlayerPrefs.GetInt("SETTING_EMOTE_ANIMATION_SWITCH", 1), SVO.m_EmoteStepUpdate, emote.transform.Find("m_OnOffText").GetComponent<Text>().alignment);
		}

		[Fact]
		public void TheSettingsDownloadButtonLeadsToSQ_DataLoad()
		{
			string data = ScreenRun.Start();
			try
			{
				SA.m_SQManager.LoadAsync(SQManager.SQ.SETTING);
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_Setting");
				Engine.RunFrames(3);
				Assert.True(Launcher.Tap("m_DownloadButton"));

				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_DataLoad");
				Assert.Equal("SQ_DataLoad", Launcher.ActiveScene);
				Assert.Equal(SQManager.SQ.SETTING, SA.m_SQManager.PreviousSQ);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}
	}
}
