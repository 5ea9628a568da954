using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class NoticeTests
	{
		/// <summary>
		/// The notices opened from the menu list the player's news; a notice tapped is marked read and its text fetched, and
		/// its detail dialog opens (refused, the list is back); the All tab's twelve notices page to page 2.
		/// </summary>
		[Fact]
		public void ANoticeTappedIsReadAndItsDetailOpens()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ScreenRun.Open(SQManager.SQ.NOTICE);
				SQ_NoticeCtrl notice = null;
				ScreenRun.RunUntil(() => (notice = Object.FindObjectOfType<SQ_NoticeCtrl>())?.CurrentMode == SQ_NoticeCtrl.MODE.CLICK_LOOP, (NewsboxProxy.NoticeListProxy, """
					{"total_count":12,"news":[
					{"news_id":11,"news_info":"NC","title":"Maintenance","receive_time":1700000000,"read_time":0},
					{"news_id":12,"news_info":"NC","title":"Campaign","receive_time":1700000100,"read_time":0},
					""" + string.Join(",", Enumerable.Range(1, 10).Select(i => $$"""{"news_id":{{i}},"news_info":"NC","title":"Old","receive_time":1600000000,"read_time":0}""")) + "]}"));
				string error = ScreenRun.Errors();
				Assert.True(notice?.CurrentMode == SQ_NoticeCtrl.MODE.CLICK_LOOP, "mode " + notice?.CurrentMode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				cNoticeContentCtrl[] rows = Shown();
				Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6, 7, 11, 12 }, rows.Select(r => r.ThisNoticeVO.notice_id).OrderBy(id => id));

				// Its detail refused by the server (the notice gone), the error dialog (of the app's own texts, read as SQ_Intro
				// reads them) goes back to the list, no detail open; a second tap opens it.
				ExcelMasterUtil.mfLoadInternalAll();
				ScreenRun.KeepLog();
				cNoticeContentCtrl second = rows.First(r => r.ThisNoticeVO.notice_id == 12);
				Assert.True(ScreenRun.Tap(second, "m_ButtonCtrl"));
				ScreenRun.RunUntil(() => notice.CurrentMode == SQ_NoticeCtrl.MODE.ERROR_DIALOG_WAIT, (NewsboxProxy.NoticeReadProxy, "{}"), (NewsboxProxy.NoticeDetailProxy, "errors.news.deleted"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => notice.CurrentMode == SQ_NoticeCtrl.MODE.CLICK_LOOP);
				cNoticeDetailDialogCtrl detail = Object.FindObjectOfType<cNoticeDetailDialogCtrl>();
				Assert.False(detail.IsOpen());
				Assert.True(ScreenRun.Tap(second, "m_ButtonCtrl"));
				ScreenRun.RunUntil(() => notice.CurrentMode == SQ_NoticeCtrl.MODE.CLICK_LOOP && detail.IsOpen(),
					(NewsboxProxy.NoticeReadProxy, "{}"), (NewsboxProxy.NoticeDetailProxy, """{"message":"Back at noon.","read_time":1700000300}"""));
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(new long[] { 12 }, (long[])NewsboxProxy.NoticeReadProxy.m_APIProxy.m_param["news_id"]);
				Assert.Equal(12L, NewsboxProxy.NoticeDetailProxy.m_APIProxy.m_param["news_id"]);
				Assert.Equal("Back at noon.", second.ThisNoticeVO.message);
				Assert.True(detail.IsOpen());

				// Closed, the All tab's next page shows the two notices past the first ten.
				Assert.True(ScreenRun.Tap(detail, "m_CancellButton"));
				ScreenRun.RunUntil(() => notice.CurrentMode == SQ_NoticeCtrl.MODE.CLICK_LOOP && !detail.IsOpen());
				Assert.True(ScreenRun.Tap("m_NextPageButton"));
				ScreenRun.RunUntil(() => notice.CurrentPageNumber == 2 && notice.CurrentMode == SQ_NoticeCtrl.MODE.CLICK_LOOP);
				Assert.Equal(new long[] { 9, 10 }, Shown().Select(r => r.ThisNoticeVO.notice_id).OrderBy(id => id));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		static cNoticeContentCtrl[] Shown() => Object.FindObjectsOfType(typeof(cNoticeContentCtrl)).Cast<cNoticeContentCtrl>().Where(r => r.gameObject.activeInHierarchy && r.ThisNoticeVO != null).ToArray();
	}
}
