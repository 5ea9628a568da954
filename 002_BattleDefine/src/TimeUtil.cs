using System;

/// <summary>
/// 時刻の変換. サーバーの時刻はミリ秒の Unix 時刻.
/// 「サーバーの今」は SetServerTime で受け取った時刻に, 受け取ってから端末で経った時間を足したもの.
/// </summary>
public static class TimeUtil
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// サーバー時刻 - 端末時刻 (ミリ秒).
	private static long m_ServerTimeDiff = 0;

	//=========================================================================
	//  変換.
	//=========================================================================

	/// <summary>ミリ秒の Unix 時刻を UTC の DateTime にする.</summary>
	public static DateTime UnixTimeToDateTime(long unixTime)
	{
		return UNIX_EPOCH.AddMilliseconds(unixTime);
	}

	/// <summary>ミリ秒の Unix 時刻を端末の地方時の DateTime にする.</summary>
	public static DateTime ConvertUnixtimeToLocalDateTime(long unixTime)
	{
		return UnixTimeToDateTime(unixTime).ToLocalTime();
	}

	//=========================================================================
	//  現在時刻.
	//=========================================================================

	/// <summary>サーバーから受け取った時刻 (ミリ秒) で端末時刻とのずれを取り直す.</summary>
	public static void SetServerTime(long serverTime)
	{
		m_ServerTimeDiff = serverTime - (long)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
	}

	/// <summary>サーバーの今 (ミリ秒の Unix 時刻).</summary>
	public static long GetNowUnixTimeStamp()
	{
		return (long)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds + m_ServerTimeDiff;
	}

	/// <summary>サーバーの今 (地方時).</summary>
	public static DateTime GetNowDateTimeForSv()
	{
		return ConvertUnixtimeToLocalDateTime(GetNowUnixTimeStamp());
	}

	/// <summary>サーバーの今から unixTime (ミリ秒) までの残り時間. 過ぎていれば負.</summary>
	public static TimeSpan GetRemainTimeFromNowTime(long unixTime)
	{
		return TimeSpan.FromMilliseconds(unixTime - GetNowUnixTimeStamp());
	}

	//=========================================================================
	//  表示.
	//=========================================================================

	/// <summary>秒を "HH:MM:SS" にする. 負は 0 とする.</summary>
	public static string ConvertSecondToTimeString(int second)
	{
		if (second < 0)
		{
			second = 0;
		}
		return string.Format("{0:00}:{1:00}:{2:00}", second / 3600, second / 60 % 60, second % 60);
	}

	/// <summary>分を "HH:MM:SS" にする.</summary>
	public static string ConvertMinuteToTimeString(int minute)
	{
		return ConvertSecondToTimeString(minute * 60);
	}

	/// <summary>最終ログインからの経過時間を 日 / 時間 / 分 のいちばん大きい単位で表す.</summary>
	public static string GetLoginTimeString(TimeSpan pastTime)
	{
		if (pastTime.TotalDays >= 1.0)
		{
			return (int)pastTime.TotalDays + text_mast_Proxy.Get_string("HELPER_LAST_LOGIN_TIME_DAY");
		}
		if (pastTime.TotalHours >= 1.0)
		{
			return (int)pastTime.TotalHours + text_mast_Proxy.Get_string("HELPER_LAST_LOGIN_TIME_HOUR");
		}
		return Math.Max((int)pastTime.TotalMinutes, 0) + text_mast_Proxy.Get_string("HELPER_LAST_LOGIN_TIME_MINUTES");
	}
}
