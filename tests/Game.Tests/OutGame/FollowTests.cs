using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class FollowTests
	{
		/// <summary>
		/// The follow list opened from the menu lists the players followed; a search for an unknown user id says nothing was
		/// found, a search for a name lists them, and their profile's follow button posts the follow.
		/// </summary>
		[Fact]
		public void ASearchedUserIsFollowedAndAnUnknownIdFindsNoOne()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"SAKASHO_GET_PLAYER_DATA_MAX_COUNT","param":"10"}""");
				ScreenRun.Open(SQManager.SQ.FOLLOW);
				SQ_FollowCtrl follow = null;
				ScreenRun.RunUntil(() => (follow = Object.FindObjectOfType<SQ_FollowCtrl>())?.m_Mode == SQ_FollowCtrl.MODE.INPUT_WAIT_LOOP, (FollowProxy.m_FollowList, """
					{"max_follow_cnt":30,"curr_follow_cnt":2,"follow_list":[
					{"user_id":21,"user_name":"Ann","rank":12,"last_login_dt":1700000000,"follow_dt":1690000000},
					{"user_id":22,"user_name":"Ben","rank":30,"last_login_dt":1700000100,"follow_dt":1690000100}]}
					"""));
				string error = ScreenRun.Errors();
				Assert.True(follow?.m_Mode == SQ_FollowCtrl.MODE.INPUT_WAIT_LOOP, "mode " + follow?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal(new long[] { 21, 22 }, SVO.m_Followlist.follow_list.Select(f => f.user_id).OrderBy(id => id));

				// The search window, on its user id tab.
				ScreenRun.KeepLog();
				FollowUICtrl ui = follow.followUICtrl;
				Assert.True(StandInInput.Tap(ui.searchButton.gameObject));
				ScreenRun.RunUntil(() => follow.m_Mode == SQ_FollowCtrl.MODE.SEARCH_WINDOW_LOOP && !follow.clockLock);
				Search(follow, "99999", "[]");
				Assert.Equal("99999", FollowProxy.m_Search.m_APIProxy.m_param["user_uqid"]);
				// Its close button goes back to the search window, whose name tab finds a name; the row opens their profile, loaded
				// beside the list, whose follow button posts the follow.
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => follow.m_Mode == SQ_FollowCtrl.MODE.SEARCH_WINDOW_LOOP && !follow.clockLock);
				Assert.Equal(SQ_FollowCtrl.ViewState.SearchWindow, follow.viewState);
				Assert.True(StandInInput.Tap(ui.GetTabButton(FollowUICtrl.FollowViewType.Name).gameObject));
				ScreenRun.RunUntil(() => follow.m_Mode == SQ_FollowCtrl.MODE.SEARCH_WINDOW_LOOP && !follow.clockLock);
				Search(follow, "Cid", """[{"user_id":31,"user_name":"Cid","rank":40,"last_login_dt":1700000200,"relation":0}]""");
				Assert.Equal("Cid", FollowProxy.m_Search.m_APIProxy.m_param["name"]);
				ScreenRun.RunUntil(() => follow.m_Mode == SQ_FollowCtrl.MODE.INPUT_WAIT_LOOP && ui.ContentUpdateComplete);
				Assert.Equal(SQ_FollowCtrl.ViewState.SearchResult, follow.viewState);
				Assert.True(ScreenRun.Tap(ui.contentList[0], "m_Button"));
				ScreenRun.UserInfoOpen((MemberProxy.m_GetFriendData, """{"user_id":31,"user_name":"Cid","rank":40,"favorite_chara":[{"chara_id":"c00011"}]}"""));
				Assert.True(ScreenRun.Tap("m_FollowButton"));
				ScreenRun.RunUntil(() => FollowProxy.m_Follow.m_call);
				Assert.Equal(31L, FollowProxy.m_Follow.m_APIProxy.m_param["user_id"]);
				ServerAnswer.Send(FollowProxy.m_Follow, """{"curr_follow_cnt_before":2,"curr_follow_cnt_after":3}""");
				Engine.RunFrames(3);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(3, SVO.user_data.curr_follow_cnt);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Twelve players followed, the eleventh by level blocked: with the sort dialog's blacklist box turned off and its enter
		/// tapped, the first page lists the ten highest players, the blocked one hidden and the lowest left to the next page.
		/// </summary>
		[Fact]
		public void HidingABlockedPlayerKeepsTenPlayersAPage()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"SAKASHO_GET_PLAYER_DATA_MAX_COUNT","param":"10"}""");
				ScreenRun.Open(SQManager.SQ.FOLLOW);
				SQ_FollowCtrl follow = null;
				string users = string.Join(",", Enumerable.Range(21, 12).Select(id =>
					"{\"user_id\":" + id + ",\"user_name\":\"P" + id + "\",\"rank\":" + id + ",\"last_login_dt\":1700000000,\"follow_dt\":1690000000" + (id == 22 ? ",\"block\":true}" : "}")));
				ScreenRun.RunUntil(() => (follow = Object.FindObjectOfType<SQ_FollowCtrl>())?.m_Mode == SQ_FollowCtrl.MODE.INPUT_WAIT_LOOP && follow.followUICtrl.ContentUpdateComplete,
					(FollowProxy.m_FollowList, "{\"max_follow_cnt\":30,\"curr_follow_cnt\":12,\"follow_list\":[" + users + "]}"));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				FollowUICtrl ui = follow.followUICtrl;

				// The sort dialog: its blacklist box off, then its enter.
				ScreenRun.KeepLog();
				Assert.True(StandInInput.Tap(ui.sortButton.gameObject));
				FollowSortDialogCtrl dialog = Object.FindObjectOfType<FollowSortDialogCtrl>();
				ScreenRun.RunUntil(() => follow.m_Mode == SQ_FollowCtrl.MODE.INPUT_WAIT_LOOP && dialog.IsOpen());
				Assert.True(ScreenRun.Tap(dialog, "m_SwitchViewCheckBoxButtons"));
				Engine.RunFrame();
				Assert.True(StandInInput.Tap(dialog.enterButton.gameObject));
				ScreenRun.RunUntil(() => follow.m_Mode == SQ_FollowCtrl.MODE.INPUT_WAIT_LOOP && ui.ContentUpdateComplete);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.True(ui.ContentUpdateComplete);
				Assert.Equal(Enumerable.Range(23, 10).Reverse().Select(id => "P" + id), ui.contentList.Where(row => row.gameObject.activeSelf)
					.Select(row => row.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "m_UserName").text));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Types into the search window's field, lets frames pass and taps its search button, answering the search.</summary>
		static void Search(SQ_FollowCtrl follow, string typed, string result)
		{
			GameObject input = follow.followUICtrl.searchWindowInput.gameObject;
			Assert.True(StandInInput.Tap(input) && StandInInput.Type(input, typed) && StandInInput.EndEdit(input));
			Engine.RunFrames(3);
			Assert.True(StandInInput.Tap(follow.followUICtrl.conditionwSearchButton.gameObject));
			ScreenRun.RunUntil(() => FollowProxy.m_Search.m_call);
			ServerAnswer.Send(FollowProxy.m_Search, "{\"result\":" + result + "}");
		}
	}
}
