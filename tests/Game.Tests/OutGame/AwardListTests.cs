using System.Collections.Generic;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class AwardListTests
	{
		[Fact]
		public void TheAwardListIsReadAndAnAttachedAwardBecomesThePlayers()
		{
			ServerAnswer.Setup();
			List<AwardVO> awards = null;
			AwardProxy.AwardList(list => awards = list);
			ServerAnswer.Send(AwardProxy.m_List, """
				{"award":[{"award_id":"aw01","rarity":2,"category":1,"get_time":1700000000,"is_set":false},
				{"award_id":"aw02","rarity":0,"category":3,"get_time":1700000100,"is_set":true}]}
				""");

			Assert.Equal(new[] { "aw01", "aw02" }, awards.ConvertAll(a => a.award_id));
			Assert.Equal((int)AwardVO.CATEGORY.ENEMY, awards[0].category);
			Assert.True(awards[1].is_set);

			AwardProxy.AwardAttach("aw01");
			ServerAnswer.Send(AwardProxy.m_Attach, "{}");
			Assert.Equal("aw01", SVO.user_data.award_id);
		}
	}
}
