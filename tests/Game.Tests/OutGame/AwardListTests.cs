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
				SQ_AwardList list = OpenList(data, """
					[{"award_id":"aw01","award_name":"Slayer","rarity":2,"award_category":0,"description":""},
					 {"award_id":"aw02","award_name":"Traveller","rarity":0,"award_category":0,"description":""}]
					""", """
					{"award":[{"award_id":"aw01","rarity":2,"category":0,"get_time":1700000000,"is_set":false},
					{"award_id":"aw02","rarity":0,"category":0,"get_time":1700000100,"is_set":true}]}
					""");
				AwardContentCtrl[] awards = Icons();
				Assert.Equal(new[] { "aw01", "aw02" }, awards.Select(a => a.m_AwardVo.award_id).OrderBy(id => id));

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
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(string.Empty, SVO.user_data.award_id);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Of fifteen awards of four rarities, gold (1) switched off in the sort dialog hides the same awards in the icon view
		/// and in the banner view, whose second page shows the eleventh; its banner opens its info.
		/// </summary>
		[Fact]
		public void ARarityOffHidesTheSameAwardsInTheBannerViewWhichPages()
		{
			string data = ScreenRun.Start();
			try
			{
				// The banners' icons (a page waits for them): each rarity's of the chara category.
				ServerAnswer.Bundle(data, "award_icon/chara", new[] { "platinum", "gold", "silver", "bronze" }.Select(r => ($"Assets/ExternalResources/Award_Icon/chara/{r}/icon/award_chara_{r}.png", "")).ToArray());
				string[] ids = Enumerable.Range(1, 15).Select(i => "aw" + i.ToString("00")).ToArray();
				SQ_AwardList list = OpenList(data, "[" + string.Join(",", ids.Select((id, i) => $$"""{"award_id":"{{id}}","award_name":"A{{i}}","rarity":{{i % 4}},"award_category":0,"description":""}""")) + "]",
					"{\"award\":[" + string.Join(",", ids.Select((id, i) => $$"""{"award_id":"{{id}}","rarity":{{i % 4}},"category":0,"get_time":{{1700000000 + i}},"is_set":false}""")) + "]}");
				Assert.True(ScreenRun.Tap("m_SortOrderButtonCtrl"));
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.DIALOG_LOOP);
				AwardSortDialogCtrl sort = Object.FindObjectOfType<AwardSortDialogCtrl>();
				Assert.True(ScreenRun.Tap(sort.GetComponentsInChildren<CheckBoxCtrl>().First(c => c.name == "m_GoldFilterCheckBox"), "m_Button") && ScreenRun.Tap(sort, "m_DecisionButton"));
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP);
				string[] shown = ids.Where((id, i) => i % 4 != 1).ToArray();
				Assert.Equal(shown, Icons().Select(a => a.m_AwardVo.award_id).OrderBy(id => id));

				Assert.True(ScreenRun.Tap("m_ViewChangeButtonCtrl"));
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP);
				string[] first = Banners().Select(b => Name(b)).ToArray();
				Assert.True(ScreenRun.Tap("m_ForwardPageButtonCtrl"));
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP);
				AwardBannerTypeContentCtrl[] second = Banners();
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(10, first.Length);
				Assert.Equal(shown.Select(id => "A" + (int.Parse(id[2..]) - 1)).OrderBy(n => n), first.Concat(second.Select(b => Name(b))).OrderBy(n => n));
				Assert.True(ScreenRun.Tap(second[0], "m_ButtonCtrl"));
				ScreenRun.RunUntil(() => list.m_Mode == SQ_AwardList.MODE.DIALOG_LOOP);
				Assert.Equal(Name(second[0]), Name(list.GetComponentInChildren<AwardInfoDialogCtrl>()));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The award list opened from the player's own page, given the award master's rows and the list's answer, in its input loop.
		/// </summary>
		static SQ_AwardList OpenList(string data, string master, string awards)
		{
			ScreenRun.Player(data);
			ServerAnswer.Master("award_mast_VOs", master, award_mast_proxy.mfLoadAsync, award_mast_proxy.mfIsLoadFinish);
			// The common menu's user info button names the player's own page.
			SVO.m_TargetUserId = SVO.user_data.user_id;
			ScreenRun.Open(SQManager.SQ.USER_INFO);
			ScreenRun.UserInfoOpen();
			Assert.True(ScreenRun.Tap("m_AwardListButtonCtrl"));
			SQ_AwardList list = null;
			ScreenRun.RunUntil(() => (list = Object.FindObjectOfType<SQ_AwardList>())?.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP, (AwardProxy.m_List, awards));
			string error = ScreenRun.Errors();
			Assert.True(list?.m_Mode == SQ_AwardList.MODE.INPUT_WAIT_LOOP, "mode " + list?.m_Mode + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			ScreenRun.KeepLog();
			return list;
		}

		static AwardContentCtrl[] Icons() => Object.FindObjectsOfType(typeof(AwardContentCtrl)).Cast<AwardContentCtrl>().Where(a => a.m_AwardVo != null && a.gameObject.activeInHierarchy).ToArray();

		static AwardBannerTypeContentCtrl[] Banners() => Object.FindObjectsOfType(typeof(AwardBannerTypeContentCtrl)).Cast<AwardBannerTypeContentCtrl>().Where(b => b.gameObject.activeInHierarchy).ToArray();

		/// <summary>The award name shown by a banner or the info dialog.</summary>
		static string Name(Component view) => view.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "m_AwardNameText").text;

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
