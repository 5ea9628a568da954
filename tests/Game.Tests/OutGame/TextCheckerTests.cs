using Xunit;

namespace Game.Tests.OutGame
{
	public class TextCheckerTests
	{
		[Fact]
		public void PlainNameIsAccepted()
		{
			Assert.False(TextChecker.Check("ナナシ"));
		}

		[Fact]
		public void BlankControlAndEmojiNamesAreRejected()
		{
			Assert.True(TextChecker.Check("  "));
			Assert.True(TextChecker.Check("a\nb"));
			Assert.True(TextChecker.Check("a\U0001F600"));
		}
	}
}
