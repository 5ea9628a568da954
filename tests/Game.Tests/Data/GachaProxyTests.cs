using System.Collections.Generic;
using Xunit;

public class GachaProxyTests
{
	[Fact]
	public void TheRewardApplicationKeepsOnlyTheCurrenciesTheAnswerNames()
	{
		// GachaProxy builds this from the draw's answer; a currency the answer leaves out stays null
		// so that applying it does not zero the player's coins.
		var applied = new RewardApplicationResponseVO(new Dictionary<string, object>
		{
			{ "gold_coin_after", 1050L }, { "copper_coin_after", "20137" },
		});
		Assert.Equal(1050, applied.gold_coin);
		Assert.Null(applied.silver_coin);
		Assert.Equal(20137L, applied.copper_coin);
	}
}
