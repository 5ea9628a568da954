using GuardProperty;
using Xunit;

public class GuardPropertyTests
{
	[Fact]
	public void ReadsBackTheValueSetThroughCastsAndValue()
	{
		GuardInt level = new GuardInt(0);
		level.Value = 42;
		Assert.Equal(42, (int)level);

		// The masters cast a GuardFloat to int for their cheat log; the fraction is dropped.
		GuardFloat power = new GuardFloat(12.75f);
		Assert.Equal(12, (int)power);
		Assert.Equal(12.75f, (float)power);

		GuardUint limitOver = new GuardUint(3);
		Assert.Equal(3u, (uint)limitOver);

		GuardBool dead = new GuardBool(false);
		dead.Value = true;
		Assert.True(dead ? true : false);
	}
}
