using System;
using System.Globalization;

/// <summary>
/// 日時の文字列化.
/// </summary>
public static class DateTimeExtensions
{
	/// <summary>"yyyy/MM/dd HH:mm:ss" の形にする.</summary>
	public static string ToPattern(this DateTime dateTime)
	{
		return dateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
	}
}
