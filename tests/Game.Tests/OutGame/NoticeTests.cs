using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class NoticeTests
	{
		[Fact]
		public void TheNewsListIsReadWithEachNoticesCategory()
		{
			ServerAnswer.Setup();
			NewsboxProxy.NoticeListCall();
			ServerAnswer.Send(NewsboxProxy.NoticeListProxy, """
				{"total_count":2,"news":[
				{"news_id":11,"news_info":"FG:g001","receive_time":1700000000,"read_time":0},
				{"news_id":12,"news_info":"CO","receive_time":1700000100,"read_time":1700000200}]}
				""");

			Assert.Equal(2, SVO.m_NewsVO.notice_list.Count);
			Assert.Equal(eNoticeCategory.GACHA, SVO.m_NewsVO.notice_list[0].NoticeCategory);
			Assert.Equal("g001", SVO.m_NewsVO.notice_list[0].notice_info[1]);
			Assert.Equal(eNoticeCategory.COOP, SVO.m_NewsVO.notice_list[1].NoticeCategory);
			Assert.Equal(1700000200, SVO.m_NewsVO.notice_list[1].read_time);
		}
	}
}
