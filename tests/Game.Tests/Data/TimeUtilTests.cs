using System;
using Xunit;

[Collection("TimeUtil server time")]
public class TimeUtilTests
{
	[Fact]
	public void ServerTimesAreMillisecondsAndRemainingTimeFollowsTheServerClock()
	{
		Assert.Equal(new DateTime(1970, 1, 1, 5, 0, 0, DateTimeKind.Utc), TimeUtil.UnixTimeToDateTime(18000000));

		// A server clock one day ahead of the device: a time 90 s after the server's now is 90 s away.
		long serverNow = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds + 86400000L;
		TimeUtil.SetServerTime(serverNow);
		double remain = TimeUtil.GetRemainTimeFromNowTime(serverNow + 90000).TotalSeconds;
		Assert.InRange(remain, 85, 90);
		TimeUtil.SetServerTime((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
	}

	[Fact]
	public void SecondsAreShownAsHoursMinutesSeconds()
	{
		Assert.Equal("01:01:01", TimeUtil.ConvertSecondToTimeString(3661));
		Assert.Equal("00:00:00", TimeUtil.ConvertSecondToTimeString(-5));
		Assert.Equal("02:30:00", TimeUtil.ConvertMinuteToTimeString(150));
	}

	[Fact]
	public void PagesAreCountedUpAndAnEmptyListHasOnePage()
	{
		Assert.Equal(1, MathUtil.GetPageNum(0, 10));
		Assert.Equal(1, MathUtil.GetPageNum(10, 10));
		Assert.Equal(2, MathUtil.GetPageNum(11, 10));
	}
}
