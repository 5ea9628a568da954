using System.Collections.Generic;
using Xunit;

public class RequestProxyTests
{
	[Fact]
	public void TheTrustLevelUpCharaIsNamedOnlyWhenTheTrustLevelRose()
	{
		var result = new RequestResultVO();
		Assert.Equal(string.Empty, result.GetTrustLevelupCharaId());

		result.grown_chara = Growth("c00190", 1, 2);
		Assert.Equal("c00190", result.GetTrustLevelupCharaId());

		result.grown_chara = Growth("c00190", 2, 2);
		Assert.Equal(string.Empty, result.GetTrustLevelupCharaId());
	}

	private static CharaGrowthPatternResponseVO Growth(string charaId, int trustBefore, int trustAfter)
	{
		return new CharaGrowthPatternResponseVO(charaId, "g001", 10, 10, 0, 0, 0, 0, 0, 0, new List<long>(),
			trustBefore, trustAfter, 0, 38, new List<long> { 0, 22, 55 });
	}
}
