using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class AwardListTests
	{
		/// <summary>
		/// The award list opened from the player's own page lists their awards; an award's icon opens its info, whose attach
		/// button posts it and makes it the player's, and, the award attached, removes it.
		/// </summary>
		[Fact]
		public void AnAwardOpenedFromTheListIsAttached()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ServerAnswer.Master("award_mast_VOs", """
					[{"award_id":"aw01","award_name":"Slayer","rarity":2,"award_category":0,"description":""},
					 {"award_id":"aw02","award_name":"Traveller","rarity":0,"award_category":0,"description":""}]
					""", award_mast_proxy.mfLoadAsync, award_mast_proxy.mfIsLoadFinish);
				// The common menu's user info button names the player's own page.
				SVO.m_TargetUserId = SVO.user_data.user_id;
				ScreenRun.Open(SQManager.SQ.USER_INFO);
				ScreenRun.UserInfoOpen();
				Assert.True(ScreenRun.Tap("m_AwardListButtonCtrl"));
				SQ_AwardList list = null;
				ScreenRun.RunUntil(() => (list = Object.FindObjectOfType<SQ_AwardList>())?.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP, (AwardProxy.m_List, """
					{"award":[{"award_id":"aw01","rarity":2,"category":0,"get_time":1700000000,"is_set":false},
					{"award_id":"aw02","rarity":0,"category":0,"get_time":1700000100,"is_set":true}]}
					"""));
				string error = ScreenRun.Errors();
				Assert.True(list?.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP, "mode " + list?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				AwardContentCtrl[] awards = Object.FindObjectsOfType(typeof(AwardContentCtrl)).Cast<AwardContentCtrl>().Where(a => a.m_AwardVo != null).ToArray();
				Assert.Equal(new[] { "aw01", "aw02" }, awards.Select(a => a.m_AwardVo.award_id).OrderBy(id => id));

				ScreenRun.KeepLog();
				AwardContentCtrl slayer = awards.First(a => a.m_AwardVo.award_id == "aw01");
				TapAttachOrRemove(list, slayer);
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.DIALOG_LOOP && AwardProxy.m_Attach.m_callback_task_finish, (AwardProxy.m_Attach, "{}"));
				Assert.Equal("aw01", AwardProxy.m_Attach.m_APIProxy.m_param["award_id"]);
				Assert.Equal("aw01", SVO.user_data.award_id);
				// Once attached (its message closed), the same button removes it.
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP);
				TapAttachOrRemove(list, slayer);
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.DIALOG_LOOP && AwardProxy.m_Remove.m_callback_task_finish, (AwardProxy.m_Remove, "{}"));
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(string.Empty, SVO.user_data.award_id);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Taps the award's icon in the list's input loop and, once its info is open, its attach (or remove) button.</summary>
		static void TapAttachOrRemove(SQ_AwardList list, AwardContentCtrl award)
		{
			Assert.Equal(SQ_AwardList.MODE.INPUT_WAIT_LOOP, list.m_Mode);
			Assert.True(ScreenRun.Tap(award, "m_ButtonCtrl"));
			ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.DIALOG_LOOP);
			Assert.True(ScreenRun.Tap("m_AttachOrRemoveButtonCtrl"));
		}
	}
}
